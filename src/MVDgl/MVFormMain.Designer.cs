namespace MVDgl
{
    partial class MVFormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components, such as the context menu. The picture boxes
            // created at run time are owned by their tab pages.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.importMVs2MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.commentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editExportEmfMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCopyEmfMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defConstantsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.defFunctionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defParameterFctMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defDatasetsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defOrdinaryDglMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defOrdinaryDgl1OrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defOrdinaryDgl2OrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defOrdinaryDglnOrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defOrdinaryDglSystemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.defPlotOverviewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calcMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calcDataAndExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.calcCalculatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphicsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphicsApperanceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphicsLegendMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphicsCosysMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.graphicsManagementMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog2 = new System.Windows.Forms.OpenFileDialog();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.contextMenuStripMainWindow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemPlotOverview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCoordSys = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemGraphicsAdmin = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.contextMenuStripMainWindow.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.defMenuItem,
            this.calcMenuItem,
            this.graphicsMenuItem,
            this.helpMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1080, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newMenuItem,
            this.toolStripMenuItem1,
            this.openMenuItem,
            this.loadMenuItem,
            this.saveMenuItem,
            this.saveAsMenuItem,
            this.toolStripSeparator1,
            this.importMVs2MenuItem,
            this.toolStripSeparator5,
            this.commentMenuItem,
            this.toolStripMenuItem2,
            this.exitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Size = new System.Drawing.Size(46, 20);
            this.fileMenuItem.Text = "Datei";
            // 
            // newMenuItem
            // 
            this.newMenuItem.Name = "newMenuItem";
            this.newMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newMenuItem.Size = new System.Drawing.Size(220, 22);
            this.newMenuItem.Text = "Neu";
            this.newMenuItem.Click += new System.EventHandler(this.FileNewMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(217, 6);
            // 
            // openMenuItem
            // 
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openMenuItem.Size = new System.Drawing.Size(220, 22);
            this.openMenuItem.Text = "Öffnen...";
            this.openMenuItem.Click += new System.EventHandler(this.FileOpenMenuItem_Click);
            // 
            // loadMenuItem
            // 
            this.loadMenuItem.Name = "loadMenuItem";
            this.loadMenuItem.Size = new System.Drawing.Size(220, 22);
            this.loadMenuItem.Text = "Laden...";
            this.loadMenuItem.Click += new System.EventHandler(this.FileLoadMenuItem_Click);
            // 
            // saveMenuItem
            // 
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveMenuItem.Size = new System.Drawing.Size(220, 22);
            this.saveMenuItem.Text = "Speichern";
            this.saveMenuItem.Click += new System.EventHandler(this.FileSaveMenuItem_Click);
            // 
            // saveAsMenuItem
            // 
            this.saveAsMenuItem.Name = "saveAsMenuItem";
            this.saveAsMenuItem.Size = new System.Drawing.Size(220, 22);
            this.saveAsMenuItem.Text = "Speichern unter...";
            this.saveAsMenuItem.Click += new System.EventHandler(this.FileSaveAsMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(217, 6);
            // 
            // importMVs2MenuItem
            // 
            this.importMVs2MenuItem.Name = "importMVs2MenuItem";
            this.importMVs2MenuItem.Size = new System.Drawing.Size(220, 22);
            this.importMVs2MenuItem.Text = "Import *.mvs2-Datei...";
            this.importMVs2MenuItem.Click += new System.EventHandler(this.FileImportMVs2MenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(217, 6);
            // 
            // commentMenuItem
            // 
            this.commentMenuItem.Name = "commentMenuItem";
            this.commentMenuItem.Size = new System.Drawing.Size(220, 22);
            this.commentMenuItem.Text = "Kommentare und Notizen...";
            this.commentMenuItem.Click += new System.EventHandler(this.FileCommentMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(217, 6);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.exitMenuItem.Size = new System.Drawing.Size(220, 22);
            this.exitMenuItem.Text = "Beenden";
            this.exitMenuItem.Click += new System.EventHandler(this.FileExitMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editExportEmfMenuItem,
            this.editCopyEmfMenuItem});
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Size = new System.Drawing.Size(75, 20);
            this.editMenuItem.Text = "Bearbeiten";
            // 
            // editExportEmfMenuItem
            // 
            this.editExportEmfMenuItem.Name = "editExportEmfMenuItem";
            this.editExportEmfMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.editExportEmfMenuItem.Size = new System.Drawing.Size(165, 22);
            this.editExportEmfMenuItem.Text = "Export...";
            this.editExportEmfMenuItem.Click += new System.EventHandler(this.EditExportEmfMenuItem_Click_Start);
            // 
            // editCopyEmfMenuItem
            // 
            this.editCopyEmfMenuItem.Name = "editCopyEmfMenuItem";
            this.editCopyEmfMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.editCopyEmfMenuItem.Size = new System.Drawing.Size(165, 22);
            this.editCopyEmfMenuItem.Text = "Kopieren";
            this.editCopyEmfMenuItem.Click += new System.EventHandler(this.EditCopyEmfMenuItem_Click_Start);
            // 
            // defMenuItem
            // 
            this.defMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.defConstantsMenuItem,
            this.toolStripSeparator8,
            this.defFunctionsMenuItem,
            this.defParameterFctMenuItem,
            this.defDatasetsMenuItem,
            this.defOrdinaryDglMenuItem,
            this.toolStripSeparator3,
            this.defPlotOverviewMenuItem});
            this.defMenuItem.Name = "defMenuItem";
            this.defMenuItem.Size = new System.Drawing.Size(84, 20);
            this.defMenuItem.Text = "Definitionen";
            // 
            // defConstantsMenuItem
            // 
            this.defConstantsMenuItem.Name = "defConstantsMenuItem";
            this.defConstantsMenuItem.Size = new System.Drawing.Size(195, 22);
            this.defConstantsMenuItem.Text = "Konstanten...";
            this.defConstantsMenuItem.Click += new System.EventHandler(this.DefConstantsMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(192, 6);
            // 
            // defFunctionsMenuItem
            // 
            this.defFunctionsMenuItem.Name = "defFunctionsMenuItem";
            this.defFunctionsMenuItem.Size = new System.Drawing.Size(195, 22);
            this.defFunctionsMenuItem.Text = "Funktionen...";
            this.defFunctionsMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defParameterFctMenuItem
            // 
            this.defParameterFctMenuItem.Name = "defParameterFctMenuItem";
            this.defParameterFctMenuItem.Size = new System.Drawing.Size(195, 22);
            this.defParameterFctMenuItem.Text = "Parameterfunktionen...";
            this.defParameterFctMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defDatasetsMenuItem
            // 
            this.defDatasetsMenuItem.Name = "defDatasetsMenuItem";
            this.defDatasetsMenuItem.Size = new System.Drawing.Size(195, 22);
            this.defDatasetsMenuItem.Text = "Datenreihen...";
            this.defDatasetsMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDglMenuItem
            // 
            this.defOrdinaryDglMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.defOrdinaryDgl1OrderMenuItem,
            this.defOrdinaryDgl2OrderMenuItem,
            this.defOrdinaryDglnOrderMenuItem,
            this.defOrdinaryDglSystemMenuItem});
            this.defOrdinaryDglMenuItem.Name = "defOrdinaryDglMenuItem";
            this.defOrdinaryDglMenuItem.Size = new System.Drawing.Size(195, 22);
            this.defOrdinaryDglMenuItem.Text = "gewöhnliche Dgl.\'s";
            // 
            // defOrdinaryDgl1OrderMenuItem
            // 
            this.defOrdinaryDgl1OrderMenuItem.Name = "defOrdinaryDgl1OrderMenuItem";
            this.defOrdinaryDgl1OrderMenuItem.Size = new System.Drawing.Size(201, 22);
            this.defOrdinaryDgl1OrderMenuItem.Text = "1. Ordnung...";
            this.defOrdinaryDgl1OrderMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDgl2OrderMenuItem
            // 
            this.defOrdinaryDgl2OrderMenuItem.Name = "defOrdinaryDgl2OrderMenuItem";
            this.defOrdinaryDgl2OrderMenuItem.Size = new System.Drawing.Size(201, 22);
            this.defOrdinaryDgl2OrderMenuItem.Text = "2. Ordnung...";
            this.defOrdinaryDgl2OrderMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDglnOrderMenuItem
            // 
            this.defOrdinaryDglnOrderMenuItem.Name = "defOrdinaryDglnOrderMenuItem";
            this.defOrdinaryDglnOrderMenuItem.Size = new System.Drawing.Size(201, 22);
            this.defOrdinaryDglnOrderMenuItem.Text = "n-ter Ordnung...";
            this.defOrdinaryDglnOrderMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // defOrdinaryDglSystemMenuItem
            // 
            this.defOrdinaryDglSystemMenuItem.Name = "defOrdinaryDglSystemMenuItem";
            this.defOrdinaryDglSystemMenuItem.Size = new System.Drawing.Size(201, 22);
            this.defOrdinaryDglSystemMenuItem.Text = "System n-ter Ordnung...";
            this.defOrdinaryDglSystemMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(192, 6);
            // 
            // defPlotOverviewMenuItem
            // 
            this.defPlotOverviewMenuItem.Name = "defPlotOverviewMenuItem";
            this.defPlotOverviewMenuItem.Size = new System.Drawing.Size(195, 22);
            this.defPlotOverviewMenuItem.Text = "Plot-Übersicht...";
            this.defPlotOverviewMenuItem.Click += new System.EventHandler(this.DefPlotMenuItem_Click);
            // 
            // calcMenuItem
            // 
            this.calcMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calcDataAndExportMenuItem,
            this.toolStripSeparator7,
            this.calcCalculatorMenuItem});
            this.calcMenuItem.Name = "calcMenuItem";
            this.calcMenuItem.Size = new System.Drawing.Size(96, 20);
            this.calcMenuItem.Text = "Berechnungen";
            // 
            // calcDataAndExportMenuItem
            // 
            this.calcDataAndExportMenuItem.Name = "calcDataAndExportMenuItem";
            this.calcDataAndExportMenuItem.Size = new System.Drawing.Size(242, 22);
            this.calcDataAndExportMenuItem.Text = "Datenauswertung und -Export...";
            this.calcDataAndExportMenuItem.Click += new System.EventHandler(this.CalcDataAndExportMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(239, 6);
            // 
            // calcCalculatorMenuItem
            // 
            this.calcCalculatorMenuItem.Name = "calcCalculatorMenuItem";
            this.calcCalculatorMenuItem.Size = new System.Drawing.Size(242, 22);
            this.calcCalculatorMenuItem.Text = "Online-Rechner...";
            this.calcCalculatorMenuItem.Click += new System.EventHandler(this.CalcCalculatorMenuItem_Click);
            // 
            // graphicsMenuItem
            // 
            this.graphicsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.graphicsApperanceMenuItem,
            this.graphicsLegendMenuItem,
            this.graphicsCosysMenuItem,
            this.toolStripSeparator6,
            this.graphicsManagementMenuItem});
            this.graphicsMenuItem.Name = "graphicsMenuItem";
            this.graphicsMenuItem.Size = new System.Drawing.Size(50, 20);
            this.graphicsMenuItem.Text = "Grafik";
            // 
            // graphicsApperanceMenuItem
            // 
            this.graphicsApperanceMenuItem.Name = "graphicsApperanceMenuItem";
            this.graphicsApperanceMenuItem.Size = new System.Drawing.Size(209, 22);
            this.graphicsApperanceMenuItem.Text = "Zeichenstile...";
            this.graphicsApperanceMenuItem.Click += new System.EventHandler(this.GraphicsSomeMenuItems_Click);
            // 
            // graphicsLegendMenuItem
            // 
            this.graphicsLegendMenuItem.Name = "graphicsLegendMenuItem";
            this.graphicsLegendMenuItem.Size = new System.Drawing.Size(209, 22);
            this.graphicsLegendMenuItem.Text = "Legende...";
            this.graphicsLegendMenuItem.Click += new System.EventHandler(this.GraphicsSomeMenuItems_Click);
            // 
            // graphicsCosysMenuItem
            // 
            this.graphicsCosysMenuItem.Name = "graphicsCosysMenuItem";
            this.graphicsCosysMenuItem.Size = new System.Drawing.Size(209, 22);
            this.graphicsCosysMenuItem.Text = "Koordinatensystem...";
            this.graphicsCosysMenuItem.Click += new System.EventHandler(this.GraphicsSomeMenuItems_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(206, 6);
            // 
            // graphicsManagementMenuItem
            // 
            this.graphicsManagementMenuItem.Name = "graphicsManagementMenuItem";
            this.graphicsManagementMenuItem.Size = new System.Drawing.Size(209, 22);
            this.graphicsManagementMenuItem.Text = "Grafikseiten-Verwaltung...";
            this.graphicsManagementMenuItem.Click += new System.EventHandler(this.GraphicsManagementMenuItem_Click);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpHelpMenuItem,
            this.helpAboutMenuItem});
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpMenuItem.Text = "Hilfe";
            // 
            // helpHelpMenuItem
            // 
            this.helpHelpMenuItem.Name = "helpHelpMenuItem";
            this.helpHelpMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.helpHelpMenuItem.Size = new System.Drawing.Size(127, 22);
            this.helpHelpMenuItem.Text = "Hilfe...";
            this.helpHelpMenuItem.Click += new System.EventHandler(this.HelpHelpMenuItem_Click);
            // 
            // helpAboutMenuItem
            // 
            this.helpAboutMenuItem.Name = "helpAboutMenuItem";
            this.helpAboutMenuItem.Size = new System.Drawing.Size(127, 22);
            this.helpAboutMenuItem.Text = "Über...";
            this.helpAboutMenuItem.Click += new System.EventHandler(this.HelpAboutMenuItem_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPage3);
            this.tabControlMain.Controls.Add(this.tabPage4);
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 24);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.Padding = new System.Drawing.Point(24, 3);
            this.tabControlMain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(1080, 557);
            this.tabControlMain.TabIndex = 1;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(1072, 531);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(1072, 531);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // contextMenuStripMainWindow
            // 
            this.contextMenuStripMainWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemPlotOverview,
            this.toolStripSeparator2,
            this.contextMenuItemAppearance,
            this.contextMenuItemLegend,
            this.contextMenuItemCoordSys,
            this.toolStripSeparator4,
            this.contextMenuItemGraphicsAdmin});
            this.contextMenuStripMainWindow.Name = "contextMenuStrip";
            this.contextMenuStripMainWindow.Size = new System.Drawing.Size(210, 126);
            // 
            // contextMenuItemPlotOverview
            // 
            this.contextMenuItemPlotOverview.Name = "contextMenuItemPlotOverview";
            this.contextMenuItemPlotOverview.Size = new System.Drawing.Size(209, 22);
            this.contextMenuItemPlotOverview.Text = "Plot-Übersicht...";
            this.contextMenuItemPlotOverview.Click += new System.EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(206, 6);
            // 
            // contextMenuItemAppearance
            // 
            this.contextMenuItemAppearance.Name = "contextMenuItemAppearance";
            this.contextMenuItemAppearance.Size = new System.Drawing.Size(209, 22);
            this.contextMenuItemAppearance.Text = "Zeichenstile...";
            this.contextMenuItemAppearance.Click += new System.EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // contextMenuItemLegend
            // 
            this.contextMenuItemLegend.Name = "contextMenuItemLegend";
            this.contextMenuItemLegend.Size = new System.Drawing.Size(209, 22);
            this.contextMenuItemLegend.Text = "Legende...";
            this.contextMenuItemLegend.Click += new System.EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // contextMenuItemCoordSys
            // 
            this.contextMenuItemCoordSys.Name = "contextMenuItemCoordSys";
            this.contextMenuItemCoordSys.Size = new System.Drawing.Size(209, 22);
            this.contextMenuItemCoordSys.Text = "Koordinatensystem...";
            this.contextMenuItemCoordSys.Click += new System.EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(206, 6);
            // 
            // contextMenuItemGraphicsAdmin
            // 
            this.contextMenuItemGraphicsAdmin.Name = "contextMenuItemGraphicsAdmin";
            this.contextMenuItemGraphicsAdmin.Size = new System.Drawing.Size(209, 22);
            this.contextMenuItemGraphicsAdmin.Text = "Grafikseiten-Verwaltung...";
            this.contextMenuItemGraphicsAdmin.Click += new System.EventHandler(this.contextMenuItemMainWindow_Click);
            // 
            // MVFormMain
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1080, 581);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "MVFormMain";
            this.Text = "MVDgl Start";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MVMainForm_FormClosing);
            this.Load += new System.EventHandler(this.MVMainForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MVFormMain_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.MVFormMain_DragOver);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControlMain.ResumeLayout(false);
            this.contextMenuStripMainWindow.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

            /// <summary>
            /// Its height is passed to the graphics layout in drawingSetup.
            /// </summary>
            private System.Windows.Forms.MenuStrip menuStrip1;
            private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
            private System.Windows.Forms.ToolStripMenuItem newMenuItem;
            private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
            private System.Windows.Forms.ToolStripMenuItem openMenuItem;
            private System.Windows.Forms.ToolStripMenuItem loadMenuItem;
            private System.Windows.Forms.ToolStripMenuItem saveAsMenuItem;
            private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
            private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
            private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
            private System.Windows.Forms.ToolStripMenuItem helpHelpMenuItem;
            private System.Windows.Forms.ToolStripMenuItem helpAboutMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editExportEmfMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog2;
        /// <summary>
        /// Ctrl+C is bound to copying the graphic as EMF, not to text copying.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem editCopyEmfMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defConstantsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defOrdinaryDglMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defOrdinaryDgl1OrderMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defOrdinaryDgl2OrderMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defOrdinaryDglnOrderMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem defPlotOverviewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calcMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphicsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphicsManagementMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calcDataAndExportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defFunctionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defDatasetsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphicsApperanceMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphicsLegendMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem calcCalculatorMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphicsCosysMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem importMVs2MenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog2;
        /// <summary>
        /// Its pages are created at run time from the model's graphics list. Tab text equals the
        /// graphics name, which is what selection uses for lookup.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlMain;
        /// <summary>
        /// This page and the next are removed by the first tab build in the constructor and never
        /// shown with content.
        /// </summary>
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem defParameterFctMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defOrdinaryDglSystemMenuItem;
        /// <summary>
        /// One context menu is shared by every picture box. Its handlers act on the current model
        /// and graphics, not on the box that was clicked.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStripMainWindow;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemPlotOverview;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemCoordSys;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemGraphicsAdmin;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemAppearance;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemLegend;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem commentMenuItem;
    }
}
