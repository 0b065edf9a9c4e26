using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MVDgl
{
    partial class MVFormPlotOverview
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private DataGridView dataGridViewPlots;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelTabelOverview;
        private Button buttonApply;
        private ContextMenuStrip contextMenuStripPlotOverview;
        private ToolStripMenuItem contextMenuItemPlotDefinition;
        private ToolStripMenuItem contextMenuItemPlotData;
        private ToolStripSeparator toolStripSeparatorPlot;
        private ToolStripMenuItem contextMenuItemPlotConstants;
        private ToolStripMenuItem contextMenuItemPlotCopy;
        private DataGridView dataGridViewAddFcts;
        private Label labelAddFctOverview;
        private ContextMenuStrip contextMenuStripAddFctOverview;
        private ToolStripMenuItem contextMenuItemAddFctEdit;
        private ToolStripMenuItem contextMenuItemAddFctCopy;
        private ToolStripMenuItem contextMenuItemAddFctLocalConstants;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem contextMenuItemAddFctGlobalConstants;
        private DataGridViewTextBoxColumn ColPlotName;
        private DataGridViewCheckBoxColumn ColVisible;
        private DataGridViewTextBoxColumn ColPlotType;
        private DataGridViewTextBoxColumn ColFctString;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Button buttonAddFct;
        private Button buttonComputeSolutions;
        private Button buttonMoveUpPlot;
        private Button buttonMoveDownPlot;
        private Button buttonMoveDownAddFct;
        private Button buttonMoveUpAddFct;
        private Button buttonDglSolutionTest;
        private ToolStripMenuItem contextMenuItemPlotInGraphics;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem contextMenuItemPlotAppearance;
        private ToolStripMenuItem contextMenuItemPlotLegend;
        private ToolStripMenuItem contextMenuItemAddFctAppearance;
        private ToolStripMenuItem contextMenuItemAddFctLegend;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridViewPlots = new System.Windows.Forms.DataGridView();
            this.ColPlotName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColPlotType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColFctString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripPlotOverview = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemPlotDefinition = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotInGraphics = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPlotCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemPlotData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorPlot = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemPlotConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelTabelOverview = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.dataGridViewAddFcts = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripAddFctOverview = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemAddFctEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAddFctLocalConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemAddFctGlobalConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.labelAddFctOverview = new System.Windows.Forms.Label();
            this.buttonAddFct = new System.Windows.Forms.Button();
            this.buttonComputeSolutions = new System.Windows.Forms.Button();
            this.buttonMoveUpPlot = new System.Windows.Forms.Button();
            this.buttonMoveDownPlot = new System.Windows.Forms.Button();
            this.buttonMoveDownAddFct = new System.Windows.Forms.Button();
            this.buttonMoveUpAddFct = new System.Windows.Forms.Button();
            this.buttonDglSolutionTest = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPlots)).BeginInit();
            this.contextMenuStripPlotOverview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).BeginInit();
            this.contextMenuStripAddFctOverview.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewPlots
            // 
            this.dataGridViewPlots.AllowDrop = true;
            this.dataGridViewPlots.AllowUserToAddRows = false;
            this.dataGridViewPlots.AllowUserToDeleteRows = false;
            this.dataGridViewPlots.AllowUserToResizeColumns = false;
            this.dataGridViewPlots.AllowUserToResizeRows = false;
            this.dataGridViewPlots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPlots.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColPlotName,
            this.ColVisible,
            this.ColPlotType,
            this.ColFctString});
            this.dataGridViewPlots.ContextMenuStrip = this.contextMenuStripPlotOverview;
            this.dataGridViewPlots.Location = new System.Drawing.Point(12, 44);
            this.dataGridViewPlots.MultiSelect = false;
            this.dataGridViewPlots.Name = "dataGridViewPlots";
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewPlots.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewPlots.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPlots.Size = new System.Drawing.Size(736, 288);
            this.dataGridViewPlots.TabIndex = 2;
            this.dataGridViewPlots.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPlots_CellDoubleClick);
            this.dataGridViewPlots.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPlots_CellEndEdit);
            this.dataGridViewPlots.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewPlots_CellMouseDown);
            this.dataGridViewPlots.SelectionChanged += new System.EventHandler(this.dataGridViewPlots_SelectionChanged);
            this.dataGridViewPlots.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridViewPlots_DragDrop);
            this.dataGridViewPlots.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridViewPlots_DragOver);
            this.dataGridViewPlots.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotOverview_KeyDown);
            // 
            // ColPlotName
            // 
            this.ColPlotName.HeaderText = "Plot";
            this.ColPlotName.MaxInputLength = MVFormPlotOverview.Const_MaxFctStringLength;
            this.ColPlotName.Name = "ColPlotName";
            this.ColPlotName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotName.Width = 190;
            // 
            // ColVisible
            // 
            this.ColVisible.HeaderText = "Visible";
            this.ColVisible.Name = "ColVisible";
            this.ColVisible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColVisible.Width = 50;
            // 
            // ColPlotType
            // 
            this.ColPlotType.HeaderText = "Typ";
            this.ColPlotType.MaxInputLength = MVFormPlotOverview.Const_MaxFctStringLength;
            this.ColPlotType.Name = "ColPlotType";
            this.ColPlotType.ReadOnly = true;
            this.ColPlotType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotType.Width = 120;
            // 
            // ColFctString
            // 
            this.ColFctString.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColFctString.HeaderText = "Funktion";
            this.ColFctString.MaxInputLength = 512;
            this.ColFctString.Name = "ColFctString";
            this.ColFctString.ReadOnly = true;
            this.ColFctString.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColFctString.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStripPlotOverview
            // 
            this.contextMenuStripPlotOverview.AccessibleName = "";
            this.contextMenuStripPlotOverview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemPlotDefinition,
            this.contextMenuItemPlotInGraphics,
            this.contextMenuItemPlotAppearance,
            this.contextMenuItemPlotLegend,
            this.contextMenuItemPlotCopy,
            this.toolStripSeparator2,
            this.contextMenuItemPlotData,
            this.toolStripSeparatorPlot,
            this.contextMenuItemPlotConstants});
            this.contextMenuStripPlotOverview.Name = "contextMenuStrip1";
            this.contextMenuStripPlotOverview.Size = new System.Drawing.Size(216, 170);
            // 
            // contextMenuItemPlotDefinition
            // 
            this.contextMenuItemPlotDefinition.Name = "contextMenuItemPlotDefinition";
            this.contextMenuItemPlotDefinition.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotDefinition.Text = "Definition...";
            this.contextMenuItemPlotDefinition.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotInGraphics
            // 
            this.contextMenuItemPlotInGraphics.Name = "contextMenuItemPlotInGraphics";
            this.contextMenuItemPlotInGraphics.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotInGraphics.Text = "in Grafiken...";
            this.contextMenuItemPlotInGraphics.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotAppearance
            // 
            this.contextMenuItemPlotAppearance.Name = "contextMenuItemPlotAppearance";
            this.contextMenuItemPlotAppearance.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotAppearance.Text = "Zeichenstile...";
            this.contextMenuItemPlotAppearance.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotLegend
            // 
            this.contextMenuItemPlotLegend.Name = "contextMenuItemPlotLegend";
            this.contextMenuItemPlotLegend.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotLegend.Text = "Legende...";
            this.contextMenuItemPlotLegend.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // contextMenuItemPlotCopy
            // 
            this.contextMenuItemPlotCopy.Name = "contextMenuItemPlotCopy";
            this.contextMenuItemPlotCopy.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotCopy.Text = "Kopie anlegen";
            this.contextMenuItemPlotCopy.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(212, 6);
            // 
            // contextMenuItemPlotData
            // 
            this.contextMenuItemPlotData.Name = "contextMenuItemPlotData";
            this.contextMenuItemPlotData.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotData.Text = "Datenexport und Ansicht...";
            this.contextMenuItemPlotData.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // toolStripSeparatorPlot
            // 
            this.toolStripSeparatorPlot.Name = "toolStripSeparatorPlot";
            this.toolStripSeparatorPlot.Size = new System.Drawing.Size(212, 6);
            // 
            // contextMenuItemPlotConstants
            // 
            this.contextMenuItemPlotConstants.Name = "contextMenuItemPlotConstants";
            this.contextMenuItemPlotConstants.Size = new System.Drawing.Size(215, 22);
            this.contextMenuItemPlotConstants.Text = "Konstanten...";
            this.contextMenuItemPlotConstants.Click += new System.EventHandler(this.contextMenuItemPlotOverview_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(107, 554);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(148, 32);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(499, 554);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(148, 32);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelTabelOverview
            // 
            this.labelTabelOverview.AutoSize = true;
            this.labelTabelOverview.Location = new System.Drawing.Point(13, 25);
            this.labelTabelOverview.Name = "labelTabelOverview";
            this.labelTabelOverview.Size = new System.Drawing.Size(89, 13);
            this.labelTabelOverview.TabIndex = 1;
            this.labelTabelOverview.Text = "Tabelle der Plots:";
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(305, 554);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(148, 32);
            this.buttonApply.TabIndex = 4;
            this.buttonApply.Text = "übernehmen";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // dataGridViewAddFcts
            // 
            this.dataGridViewAddFcts.AllowDrop = true;
            this.dataGridViewAddFcts.AllowUserToAddRows = false;
            this.dataGridViewAddFcts.AllowUserToDeleteRows = false;
            this.dataGridViewAddFcts.AllowUserToResizeColumns = false;
            this.dataGridViewAddFcts.AllowUserToResizeRows = false;
            this.dataGridViewAddFcts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAddFcts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewCheckBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            this.dataGridViewAddFcts.ContextMenuStrip = this.contextMenuStripAddFctOverview;
            this.dataGridViewAddFcts.Location = new System.Drawing.Point(12, 368);
            this.dataGridViewAddFcts.MultiSelect = false;
            this.dataGridViewAddFcts.Name = "dataGridViewAddFcts";
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewAddFcts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAddFcts.Size = new System.Drawing.Size(736, 120);
            this.dataGridViewAddFcts.TabIndex = 6;
            this.dataGridViewAddFcts.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAddFcts_CellEndEdit);
            this.dataGridViewAddFcts.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewAddFcts_CellMouseDown);
            this.dataGridViewAddFcts.SelectionChanged += new System.EventHandler(this.dataGridViewAddFcts_SelectionChanged);
            this.dataGridViewAddFcts.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridViewAddFcts_DragDrop);
            this.dataGridViewAddFcts.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridViewAddFcts_DragOver);
            this.dataGridViewAddFcts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotOverview_KeyDown);
            this.dataGridViewAddFcts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridViewAddFcts_MouseDoubleClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Funktions-Name";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 64;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 190;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.HeaderText = "Visible";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCheckBoxColumn1.Width = 50;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Typ";
            this.dataGridViewTextBoxColumn2.MaxInputLength = MVFormPlotOverview.Const_MaxFctStringLength;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 120;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.HeaderText = "Funktion";
            this.dataGridViewTextBoxColumn3.MaxInputLength = 512;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStripAddFctOverview
            // 
            this.contextMenuStripAddFctOverview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemAddFctEdit,
            this.contextMenuItemAddFctAppearance,
            this.contextMenuItemAddFctLegend,
            this.contextMenuItemAddFctCopy,
            this.contextMenuItemAddFctLocalConstants,
            this.toolStripSeparator1,
            this.contextMenuItemAddFctGlobalConstants});
            this.contextMenuStripAddFctOverview.Name = "contextMenuStrip1";
            this.contextMenuStripAddFctOverview.Size = new System.Drawing.Size(188, 142);
            // 
            // contextMenuItemAddFctEdit
            // 
            this.contextMenuItemAddFctEdit.Name = "contextMenuItemAddFctEdit";
            this.contextMenuItemAddFctEdit.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctEdit.Text = "Bearbeiten...";
            this.contextMenuItemAddFctEdit.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctAppearance
            // 
            this.contextMenuItemAddFctAppearance.Name = "contextMenuItemAddFctAppearance";
            this.contextMenuItemAddFctAppearance.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctAppearance.Text = "Zeichenstile...";
            this.contextMenuItemAddFctAppearance.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctLegend
            // 
            this.contextMenuItemAddFctLegend.Name = "contextMenuItemAddFctLegend";
            this.contextMenuItemAddFctLegend.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctLegend.Text = "Legende...";
            this.contextMenuItemAddFctLegend.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctCopy
            // 
            this.contextMenuItemAddFctCopy.Name = "contextMenuItemAddFctCopy";
            this.contextMenuItemAddFctCopy.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctCopy.Text = "Kopie anlegen";
            this.contextMenuItemAddFctCopy.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // contextMenuItemAddFctLocalConstants
            // 
            this.contextMenuItemAddFctLocalConstants.Name = "contextMenuItemAddFctLocalConstants";
            this.contextMenuItemAddFctLocalConstants.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctLocalConstants.Text = "Konstanten (lokal)...";
            this.contextMenuItemAddFctLocalConstants.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(184, 6);
            // 
            // contextMenuItemAddFctGlobalConstants
            // 
            this.contextMenuItemAddFctGlobalConstants.Name = "contextMenuItemAddFctGlobalConstants";
            this.contextMenuItemAddFctGlobalConstants.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAddFctGlobalConstants.Text = "Konstanten (global)...";
            this.contextMenuItemAddFctGlobalConstants.Click += new System.EventHandler(this.contextMenuItemAddFctOverview_Click);
            // 
            // labelAddFctOverview
            // 
            this.labelAddFctOverview.AutoSize = true;
            this.labelAddFctOverview.Location = new System.Drawing.Point(12, 349);
            this.labelAddFctOverview.Name = "labelAddFctOverview";
            this.labelAddFctOverview.Size = new System.Drawing.Size(195, 13);
            this.labelAddFctOverview.TabIndex = 7;
            this.labelAddFctOverview.Text = "Zusatzfunktionen (additional Functions):";
            // 
            // buttonAddFct
            // 
            this.buttonAddFct.Location = new System.Drawing.Point(305, 504);
            this.buttonAddFct.Name = "buttonAddFct";
            this.buttonAddFct.Size = new System.Drawing.Size(148, 32);
            this.buttonAddFct.TabIndex = 8;
            this.buttonAddFct.Text = "Zusatzfunktionen...";
            this.buttonAddFct.UseVisualStyleBackColor = true;
            this.buttonAddFct.Click += new System.EventHandler(this.buttonAddFct_Click);
            // 
            // buttonComputeSolutions
            // 
            this.buttonComputeSolutions.Location = new System.Drawing.Point(499, 504);
            this.buttonComputeSolutions.Name = "buttonComputeSolutions";
            this.buttonComputeSolutions.Size = new System.Drawing.Size(148, 32);
            this.buttonComputeSolutions.TabIndex = 11;
            this.buttonComputeSolutions.Text = "Lösungsfkt. berechnen";
            this.buttonComputeSolutions.UseVisualStyleBackColor = true;
            this.buttonComputeSolutions.Click += new System.EventHandler(this.buttonActionSolveDgl_Click);
            // 
            // buttonMoveUpPlot
            // 
            this.buttonMoveUpPlot.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveUpPlot.Location = new System.Drawing.Point(754, 154);
            this.buttonMoveUpPlot.Name = "buttonMoveUpPlot";
            this.buttonMoveUpPlot.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveUpPlot.TabIndex = 12;
            this.buttonMoveUpPlot.Text = "^";
            this.buttonMoveUpPlot.UseVisualStyleBackColor = true;
            this.buttonMoveUpPlot.Click += new System.EventHandler(this.buttonMovePlotUpOrDown_Click);
            // 
            // buttonMoveDownPlot
            // 
            this.buttonMoveDownPlot.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveDownPlot.Location = new System.Drawing.Point(754, 190);
            this.buttonMoveDownPlot.Name = "buttonMoveDownPlot";
            this.buttonMoveDownPlot.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveDownPlot.TabIndex = 13;
            this.buttonMoveDownPlot.Text = "v";
            this.buttonMoveDownPlot.UseVisualStyleBackColor = true;
            this.buttonMoveDownPlot.Click += new System.EventHandler(this.buttonMovePlotUpOrDown_Click);
            // 
            // buttonMoveDownAddFct
            // 
            this.buttonMoveDownAddFct.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveDownAddFct.Location = new System.Drawing.Point(754, 440);
            this.buttonMoveDownAddFct.Name = "buttonMoveDownAddFct";
            this.buttonMoveDownAddFct.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveDownAddFct.TabIndex = 15;
            this.buttonMoveDownAddFct.Text = "v";
            this.buttonMoveDownAddFct.UseVisualStyleBackColor = true;
            this.buttonMoveDownAddFct.Click += new System.EventHandler(this.buttonMoveAddFctUpOrDown_Click);
            // 
            // buttonMoveUpAddFct
            // 
            this.buttonMoveUpAddFct.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveUpAddFct.Location = new System.Drawing.Point(754, 404);
            this.buttonMoveUpAddFct.Name = "buttonMoveUpAddFct";
            this.buttonMoveUpAddFct.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveUpAddFct.TabIndex = 14;
            this.buttonMoveUpAddFct.Text = "^";
            this.buttonMoveUpAddFct.UseVisualStyleBackColor = true;
            this.buttonMoveUpAddFct.Click += new System.EventHandler(this.buttonMoveAddFctUpOrDown_Click);
            // 
            // buttonDglSolutionTest
            // 
            this.buttonDglSolutionTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.buttonDglSolutionTest.Location = new System.Drawing.Point(137, 509);
            this.buttonDglSolutionTest.Name = "buttonDglSolutionTest";
            this.buttonDglSolutionTest.Size = new System.Drawing.Size(100, 23);
            this.buttonDglSolutionTest.TabIndex = 16;
            this.buttonDglSolutionTest.Text = "openTestDialog";
            this.buttonDglSolutionTest.UseVisualStyleBackColor = false;
            this.buttonDglSolutionTest.Click += new System.EventHandler(this.buttonDglSolutionTest_Click);
            // 
            // MVFormPlotOverview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 611);
            this.Controls.Add(this.buttonDglSolutionTest);
            this.Controls.Add(this.buttonMoveDownAddFct);
            this.Controls.Add(this.buttonMoveUpAddFct);
            this.Controls.Add(this.buttonMoveDownPlot);
            this.Controls.Add(this.buttonMoveUpPlot);
            this.Controls.Add(this.buttonComputeSolutions);
            this.Controls.Add(this.buttonAddFct);
            this.Controls.Add(this.labelAddFctOverview);
            this.Controls.Add(this.dataGridViewAddFcts);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.labelTabelOverview);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridViewPlots);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(821, 650);
            this.MinimumSize = new System.Drawing.Size(821, 650);
            this.Name = "MVFormPlotOverview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Übersicht";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MVFormPlotOverview_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotOverview_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPlots)).EndInit();
            this.contextMenuStripPlotOverview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).EndInit();
            this.contextMenuStripAddFctOverview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
