/*
 * Dialog for editing the matrix A and the vector r(t) of an ordinary differential equation system
 * of the form A y'(t) + r(t), using two grids. The constructor keeps references to the caller's
 * objects and works on copies of A, r(t) and the system functions. It also builds a local scalar
 * list and an expression evaluator from the model scalars, the derivative names of each function
 * and the independent variable. The two fill methods lay out the grids from those copies. On OK
 * the grid strings are written back into the copies, test-evaluated, and only then copied into the
 * caller's A and r(t), while Cancel or Escape discards the copies.
 */
using SelvaVel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MVDgl
{
    using MVDglSysFct = MVDglSysGew.MVDglSysFct;

    /// <summary>
    /// Ein WinForm um ein  Dgl.-System (implizite Gewöhnliche Differentialgleichung) der Art  A y'(t)+ r(t)  einzugeben!
    /// </summary>
    public class MVFormDglSystemGewAypr : System.Windows.Forms.Form
    {
        /// <summary>
        /// References to the caller's objects; of these, only pOrgA and pOrgRt are changed by this
        /// form, and only through copyTo once OK succeeds.
        /// </summary>
        private MVModel pOrgModel;
        private List<MCScalar> pOrgScalarList;
        private List<MVDglSysFct> pOrgSysFctList;
        private MCMat pOrgA;
        private MCMat pOrgRt;
        private string pOrgVariable;

        // Hier beginnen die Arbeitskopien der Eingabe
        /// <summary>
        /// Liste der Funktionen des Differentialgleichungssystems Ay'(t)+ r(t) .
        /// </summary>
        private List<MVDglSysFct> sysFctList;
        /// <summary>
        /// A-Matrix der Gewöhnliche Differentialgleichung
        /// </summary>
        private MCMat A;
        /// <summary>
        /// r-Vektor (rechte Seite)  der Gewöhnliche Differentialgleichung
        /// </summary>
        private MCMat rt;
        /// <summary>
        /// nth-order der Nartrix A und des Vektors r
        /// </summary>
        private int nth_order;
        /// <summary>
        /// lokale Liste der Skalare in der man Formye anwenden kann
        /// </summary>
        private List<MCScalar> localScalarList;
        /// <summary>
        /// lokaller Formelevaluerer
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        #region Allgemeine-Darstellungs-Steuerungs-Constanten DataGridView A und Rt
        /// <summary>
        /// max. 5 Felder anzeigen
        /// </summary>
        const int Const_MaxPlotErrorsToShow = 5;

        #region  --------------------Matrix A---------------------------------------
        /// <summary>
        /// Breite einer Spalte im DataGridView A (0=braucht nicht vorhanden zu sein)
        /// </summary>
        const int Const_A_ColWidth = 110;
        /// <summary>
        /// false: Cells im DataGridView A können READONLY=true oder READONLY=false sein
        /// </summary>
        const bool Const_A_ColReadOnly = false;
        /// <summary>
        /// Resizable einer Spalte im DataGridView A
        /// </summary>
        const DataGridViewTriState Const_A_ColResizable = DataGridViewTriState.True;
        /// <summary>
        /// SortMode einer Spalte im DataGridView A
        /// </summary>
        const DataGridViewColumnSortMode Const_A_ColSortMode = DataGridViewColumnSortMode.NotSortable;
        /// <summary>
        /// max input length of A-Columns
        /// </summary>
        const int Const_A_MaxInputLength = 1024;
        #endregion-------------Matrix A---------------------------------------

        #region  --------------------Vektor r(t)---------------------------------------
        /// <summary>
        /// Breite einer Spalte im DataGridView rt (0=braucht nicht vorhanden zu sein)
        /// </summary>
        const int Const_Rt_ColWidth = 110;
        /// <summary>
        /// false: Cells im DataGridView rt können READONLY=true oder READONLY=false sein
        /// </summary>
        const bool Const_Rt_ColReadOnly = false;
        /// <summary>
        /// Resizable einer Spalte im DataGridView rt
        /// </summary>
        const DataGridViewTriState Const_Rt_ColResizable = DataGridViewTriState.False;
        /// <summary>
        /// SortMode einer Spalte im DataGridView rt
        /// </summary>
        const DataGridViewColumnSortMode Const_Rt_ColSortMode = DataGridViewColumnSortMode.NotSortable;
        /// <summary>
        /// max input length of RT-Columns
        /// </summary>
        const int Const_Rt_MaxInputLength = 1024;
        #endregion-------------Vektor r(t)---------------------------------------

        #endregion------------Allgemeine-Darstellungs-Steuerungs-Constanten DataGridView A und Rt

        /// <summary>
        /// Ein WinForm um ein Dgl.-System  (implizite Gewöhnliche Differentialgleichung) der Art  A y'(t)+ r(t)  einzugeben!
        /// </summary>
        /// <param name="sender">Aufrufer</param>
        /// <param name="pOM">Das Modell</param>
        /// <param name="pODSG">Die Dgl.</param>
        /// <param name="pOA">Die Eingabe für die A-Matrix aus pODSG!</param>
        /// <param name="pORt">Die Eingabe für den r(t)-Vektor aus pODSG!</param>
        public MVFormDglSystemGewAypr(Object sender, MVModel pOM, MVDglSysGew pODSG, MCMat pOA, MCMat pORt)
        {
            InitializeComponent();

            // The icon is loaded as a manifest resource located relative to this type's namespace.
            Icon = new System.Drawing.Icon(
                        this.GetType(), "MVDgl_Icon17.ico");

            pOrgModel = pOM;
            // A null model is allowed; the local scalar list then holds only the derivative names
            // and the variable added below.
            pOrgScalarList = ((pOM != null) ? pOM.mcScalarList : null);
            // pODSG supplies the function list and the name of the independent variable, which
            // feeds the derivative names and the r(...) column header.
            pOrgSysFctList = pODSG.mvDglSysFctList;
            pOrgA = pOA;
            pOrgRt = pORt;
            pOrgVariable = pODSG.variable;

            // A, r(t) and the function list are required, because the fill methods and getData
            // methods read all three.
            if (pOrgSysFctList == null || pOA == null || pORt == null)
            {
                throw new Exception("Mindestens ein Übergabeparameter ist null! - interner Datenfehler!");
            }

            #region lokale Skalarliste erzeugen
            localScalarList = new List<MCScalar>();

            // Vorhandene Skalare kopieren
            if (pOrgScalarList != null)
                foreach (MCScalar mcs in pOrgScalarList)
                {
                    // Each model scalar is added via getCopy, and the evaluator below works on
                    // this local list rather than on the model's list.
                    localScalarList.Add(mcs.getCopy());
                }

            // Ableitungsvektoren der Systemfunktionen hinzufügen
            if (pOrgSysFctList != null)
            {
                foreach (MVDglSysFct sysFct in pOrgSysFctList)
                {
                    for (int i = 0; i < (sysFct.nth_order + 1); i++)
                    {
                        // For every function, orders 0 through nth_order are registered, so a
                        // function of order 2 contributes three names: getDiff_N_name(0), (1) and
                        // (2). Each gets the value 1.0 so that the test evaluation on OK has a
                        // number for it.
                        MCScalar scalar = new MCScalar(sysFct.getDiff_N_name(i), 1.0, MCScalar.MCScalarType.INTERMEDIATE);

                        // Nur hinzufügen, wenn nicht vorhanden
                        if (localScalarList.Find(x => String.Compare(x.name, scalar.name) == 0) == null)
                        {
                            // A name that already exists, for example a model scalar with the same
                            // name, is kept as it is and not added a second time.
                            localScalarList.Add(scalar);
                        }
                    }
                }
            }

            // Variable füg der localen Skaliste hinzu
            if (localScalarList.Find(x => String.Compare(x.name, pOrgVariable) == 0) == null)
                localScalarList.Add(new MCScalar(pOrgVariable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL));
            #endregion lokale Skalarliste erzeugen

            #region Formel-Evaluierer erzeugen
            // The evaluator sees only the local list, which is why the derivative names and the
            // variable had to be added first. It is used only for the test evaluation in
            // buttonOk_Click.
            mcExpressionEval = new MCExpressionEval(localScalarList, null, null);
            #endregion Formel-Evaluierer erzeugen

            // The grids are filled from and written into these copies; the caller's objects change
            // only in buttonOk_Click.
            A = pOA.getCopy();
            rt = pORt.getCopy();

            // Taken from the row count of the incoming A.
            nth_order = pOA.rows;

            sysFctList = new List<MVDglSysFct>();
            foreach (MVDglSysFct sysFct in pOrgSysFctList)
                sysFctList.Add(sysFct.getCopy());

            // Both small and capital Greek letters are offered in the hosted text box, whose input
            // is limited to 16 characters.
            textBoxGreekSymbols.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxGreekSymbols.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxGreekSymbols.MaxLength = 16;
            // The hosted control raises WPF key events, so F1 and Escape are wired here in
            // addition to the form's own KeyDown.
            textBoxGreekSymbols.KeyDown += greekUserControl_KeyDown;

            // Must run after the copies above exist, since both fill methods read sysFctList, A
            // and rt.
            fillDataGridViewA();
            fillDataGridViewRt();
        }

        /// <summary>
        /// A-Daten fürs DataGridView holen
        /// </summary>
        private void fillDataGridViewA()
        {
            // Zunächst löschen
            dataGridViewA.Rows.Clear();
            // Clearing the columns also removes the designer column "Matrix A", so the grid shows
            // only the columns built below.
            dataGridViewA.Columns.Clear();

            #region Spaltenheader
            {
                // One column per derivative order 0 to nth_order-1 of each function, numbered
                // across all functions. With two functions of order 2 and 1 this yields
                // Col_0..Col_2, headed getDiff_N_name(0) and (1) of the first function and
                // getDiff_N_name(0) of the second.
                Int32 columnIndex = 0;
                foreach (MVDglSysFct sysFct in sysFctList)
                {
                    for (Int32 rowIndex = 0; rowIndex < sysFct.nth_order; rowIndex++)
                    {
                        dataGridViewA.Columns.Add(columnName: "Col_" + columnIndex.ToString(),
                                                  headerText: sysFct.getDiff_N_name(rowIndex));
                        columnIndex++;
                    };
                }

                // Spalteneigenschaften setzen
                foreach (DataGridViewTextBoxColumn dataGridViewTextBoxColumn in dataGridViewA.Columns)
                {
                    // The cast in the foreach holds because Columns.Add(name, header) creates
                    // DataGridViewTextBoxColumn instances.
                    dataGridViewTextBoxColumn.Width = Const_A_ColWidth;
                    dataGridViewTextBoxColumn.ReadOnly = Const_A_ColReadOnly;
                    dataGridViewTextBoxColumn.Resizable = Const_A_ColResizable;
                    dataGridViewTextBoxColumn.SortMode = Const_A_ColSortMode;
                    dataGridViewTextBoxColumn.MaxInputLength = Const_A_MaxInputLength;
                }
            }
            #endregion

            #region Alle Zeilen werden mit Ao-Skalaren gefüllt
            // One grid row per row of A; every cell is first set to an empty string so the array
            // is complete before being filled.
            for (Int32 i = 0; i < A.rows; i++)
            {
                String[] rowColValues = new String[dataGridViewA.Columns.Count];

                for (Int32 columnIndex = 0; columnIndex < rowColValues.Length; columnIndex++)
                    rowColValues[columnIndex] = String.Empty;

                {
                    Int32 columnIndex = 0;
                    foreach (MVDglSysFct sysFct in sysFctList)
                    {
                        for (Int32 ndx = 0; ndx < sysFct.nth_order; ndx++)
                        {
                            // The running columnIndex maps grid column k directly to A column k,
                            // so A needs at least as many columns as the summed orders of all
                            // functions.
                            rowColValues[columnIndex] = A.m[i, columnIndex].getStringValue(MCOptions.MCPrecision.HIGH);

                            columnIndex++;
                        }
                    }
                }

                // und dann die Matrix in die Grid eintragen!
                dataGridViewA.Rows.Add(rowColValues);
            }
            #endregion

            #region Zeilen-Namen beschriftung
            {         
                // Row headers are one order above the column at the same position. In the example
                // above the rows read getDiff_N_name(1) and (2) of the first function and
                // getDiff_N_name(1) of the second. The running index addresses grid rows, so A
                // needs at least that many rows.
                Int32 ndxCol = 0;
                foreach (MVDglSysFct sysFct in sysFctList)
                {
                    for (Int32 ndx = 0; ndx < sysFct.nth_order; ndx++)
                    {
                        dataGridViewA.Rows[ndxCol].HeaderCell.Value = sysFct.getDiff_N_name(ndx+1);
                        ndxCol++;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// r-Vektor-Daten fürs DataGridView holen
        /// </summary>
        private void fillDataGridViewRt()
        {
            // Zunächst löschen
            dataGridViewRt.Rows.Clear();
            // Removes the designer column "Funktion r(t)"; the replacement header uses the actual
            // variable name, giving r(t) when the variable is t.
            dataGridViewRt.Columns.Clear();

            #region Header-Columns
            // Sicherstellen, dass die eine Column auch immer angezeigt wird!
            dataGridViewRt.Columns.Add(columnName: "Col_0",
                                                  headerText: "r(" + pOrgVariable + ")");

            // Spalteneigenschaften setzen
            foreach (DataGridViewTextBoxColumn dataGridViewTextBoxColumn in dataGridViewRt.Columns)
            {
                dataGridViewTextBoxColumn.Width = Const_Rt_ColWidth;
                dataGridViewTextBoxColumn.ReadOnly = Const_Rt_ColReadOnly;
                dataGridViewTextBoxColumn.Resizable = Const_Rt_ColResizable;
                dataGridViewTextBoxColumn.SortMode = Const_Rt_ColSortMode;
                // Fill makes the single column take the full width of the grid.
                dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataGridViewTextBoxColumn.MaxInputLength = Const_Rt_MaxInputLength;
            }
            #endregion

            #region Zeilen-Daten und Namen
            {
                // Rows follow the same order and headers as the rows of grid A, so row k of r(t)
                // lines up with row k of A; values come from column 0 of rt.
                Int32 rowIndex = 0;
                foreach (MVDglSysFct sysFct in sysFctList)
                {
                    for (Int32 nth = 0; nth < sysFct.nth_order; nth++)
                    {
                        dataGridViewRt.Rows.Add(rt.m[rowIndex, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                        dataGridViewRt.Rows[rowIndex].HeaderCell.Value = sysFct.getDiff_N_name(nth + 1);
                        rowIndex++;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// DataGridView A auslesen
        /// </summary>
        /// <exception cref="Exception"></exception>
        void getDataA()
        {
            // Evalierung in "A"
            for (int row = 0; row < dataGridViewA.Rows.Count; row++)
            {
                // Grid row and column indices are used directly as indices into A, matching the
                // layout from fillDataGridViewA. Only str_value is set here; the evaluation
                // follows in buttonOk_Click.
                DataGridViewRow dataGridViewRow = dataGridViewA.Rows[row];
                for (int col = 0; col < dataGridViewRow.Cells.Count; col++)
                {
                    // An empty cell aborts with a message giving the 1-based position plus the row
                    // and column headers. buttonOk_Click shows it and the form stays open.
                    if (dataGridViewRow.Cells[col].Value == null)
                    {
                        throw new Exception("" +
                        "In der Matrix A fehlt noch die Eingabe des Felds A[" + (row + 1).ToString() + "," + (col + 1).ToString() + "], also:\r\n" +
                        "Reihe [" + dataGridViewRow.HeaderCell.Value.ToString() + "], Spalte [" + dataGridViewA.Columns[col].HeaderText + "]");
                    }
                    else
                        A.m[row, col].str_value = (string)dataGridViewRow.Cells[col].Value;
                }
            }
        }

        /// <summary>
        /// DataGridView rt auslesen
        /// </summary>
        /// <exception cref="Exception"></exception>
        void getDataRt() 
        {
            // Evalierung in "rt"
            for (int row = 0; row < dataGridViewRt.Rows.Count; row++)
            {
                DataGridViewRow dataGridViewRow = dataGridViewRt.Rows[row];
                // Same rule as in getDataA for the single r(t) column: a null cell throws with the
                // 1-based row and its header; otherwise its text becomes rt.m[row, 0].str_value.
                if (dataGridViewRow.Cells[0].Value == null)
                {
                    throw new Exception("In der Matrix r(t) fehlt noch die Eingabe des Felds r[" + (row + 1).ToString() + "], also:\r\n" +
                    "Reihe [" + dataGridViewRow.HeaderCell.Value.ToString() + "]");
                }
                else
                    rt.m[row, 0].str_value = (string)dataGridViewRow.Cells[0].Value;
            }
        }

        #region Ereignisroutinen

        /// <summary>
        /// Anwendern wurde durch Knopfdruck signalisiertw, dass die Änderung zu verwerfen ist!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Aufräumen, später muss Daten nicht mehr wieder verwendet werden (der MVForm muss die Daten bekommen)
                sysFctList.Clear();
                // Dropping the copies discards all edits. DialogResult is not set to OK here, so
                // the caller's A and r(t) stay as they were.
                A = null;
                rt = null;

                Close();
            }
            catch (Exception ee)
            {
                // A failure during cleanup or Close is only reported, and the form remains open.
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                        "\r\nMessage: [ " + ee.Message + " ]\r\n"
                                        , "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Anwendern wurde durch Knopfdruck signalisiertw, dass die Änderung zu übernehmen ist!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Either read throws on the first empty cell, and the outer catch reports it; at
                // that point nothing has been copied to the caller yet.
                getDataA();
                getDataRt();

                #region ggf. Simulierten Auswerung (Test-Berechnung)
                try
                {
                    // Test evaluation of A and then rt with the local evaluator, in which the
                    // derivative names carry the 1.0 assigned in the constructor.
                    MCMatSymbolic.evalMat(mcExpressionEval, A, 0);
                    MCMatSymbolic.evalMat(mcExpressionEval, rt, 0);
                }
                catch (Exception ex)
                {
                    // Only an explicit Yes accepts formulas that failed the test. No or Cancel
                    // return early, leaving the form open with the entered text and the caller's
                    // data unchanged.
                    if (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" +
                                        "Eine Test-Berechnung führte zu einem Fehler:\r\n" +
                                        "\r\n" + ex.Message +
                                        "\r\n\r\n" +
                                        "Sollen die Matrix A und der Vektor r (vorerst) dennoch mit dieser Definition übernommen werden?", "Warnung",
                                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }
                }
                #endregion ggf. Simulierten Auswerung (Test-Berechnung)

                // Aufräumen, später muss Daten nicht mehr wieder verwendet werden (der MVForm muss die Daten bekommen)
                sysFctList.Clear();

                // Copies the edited matrices into the objects the caller passed in; these two
                // calls are the only way results leave the form.
                A.copyTo(pOrgA);
                rt.copyTo(pOrgRt);

                // Set before Close so that a caller using ShowDialog sees OK; no other handler
                // here sets it.
                DialogResult = DialogResult.OK;

                Close();
            }
            catch (Exception ee)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" +
                                    "\r\nMessage: [" + ee.Message + "]", "Fehler",
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void MVFormAypr_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form receives keys before the
            // focused control. F1 opens help only when the form itself is the sender.
            if (sender == this && e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Dgl.-System Matrix");
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                // Escape behaves like the Cancel button. The EventArgs is passed as null, and
                // buttonCancel_Click does not read it.
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Counterpart for the WPF key events of the hosted Greek text box, with the same F1 and
        /// Escape behavior as the form handler.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Dgl.-System Matrix");
                return;
            }
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }
        #endregion Ereignisroutinen

        #region Vom Designer generiert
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
            // Standard designer disposal: the container's components are disposed only when
            // disposing is true, then the base form releases its own resources.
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
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MVFormDglSystemGewAypr));
            dataGridViewRt = new DataGridView();
            ColumnRt = new DataGridViewTextBoxColumn();
            buttonCancel = new Button();
            buttonOk = new Button();
            dataGridViewA = new DataGridView();
            GraphicPage = new DataGridViewTextBoxColumn();
            labelAyprPlus = new Label();
            pictureBoxYp = new PictureBox();
            pictureBoxAy = new PictureBox();
            pictureBoxR = new PictureBox();
            elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            textBoxGreekSymbols = new MVControlTextBoxGreek();
            ((ISupportInitialize)dataGridViewRt).BeginInit();
            ((ISupportInitialize)dataGridViewA).BeginInit();
            ((ISupportInitialize)pictureBoxYp).BeginInit();
            ((ISupportInitialize)pictureBoxAy).BeginInit();
            ((ISupportInitialize)pictureBoxR).BeginInit();
            SuspendLayout();
            // 
            // dataGridViewRt
            // 
            dataGridViewRt.AllowUserToAddRows = false;
            dataGridViewRt.AllowUserToDeleteRows = false;
            dataGridViewRt.AllowUserToResizeColumns = false;
            dataGridViewRt.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.ButtonShadow;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dataGridViewRt.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewRt.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewRt.Columns.AddRange(new DataGridViewColumn[] { ColumnRt });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dataGridViewRt.DefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewRt.Location = new Point(605, 53);
            dataGridViewRt.MultiSelect = false;
            dataGridViewRt.Name = "dataGridViewRt";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.ButtonShadow;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dataGridViewRt.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewRt.RowHeadersWidth = 67;
            dataGridViewRt.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            dataGridViewRt.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            dataGridViewRt.RowTemplate.Height = 27;
            dataGridViewRt.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridViewRt.Size = new Size(220, 328);
            dataGridViewRt.TabIndex = 3;
            // 
            // ColumnRt
            // 
            ColumnRt.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnRt.HeaderText = "Funktion r(t)";
            ColumnRt.MaxInputLength = 1024;
            ColumnRt.MinimumWidth = 50;
            ColumnRt.Name = "ColumnRt";
            ColumnRt.Resizable = DataGridViewTriState.False;
            ColumnRt.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(109, 428);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(150, 35);
            buttonCancel.TabIndex = 4;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new Point(354, 428);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(150, 35);
            buttonOk.TabIndex = 5;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // dataGridViewA
            // 
            dataGridViewA.AllowUserToAddRows = false;
            dataGridViewA.AllowUserToDeleteRows = false;
            dataGridViewA.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.ButtonShadow;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dataGridViewA.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dataGridViewA.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewA.Columns.AddRange(new DataGridViewColumn[] { GraphicPage });
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = SystemColors.Window;
            dataGridViewCellStyle5.Font = new Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle5.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.False;
            dataGridViewA.DefaultCellStyle = dataGridViewCellStyle5;
            dataGridViewA.Location = new Point(62, 53);
            dataGridViewA.MultiSelect = false;
            dataGridViewA.Name = "dataGridViewA";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = SystemColors.ButtonShadow;
            dataGridViewCellStyle6.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle6.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.True;
            dataGridViewA.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dataGridViewA.RowHeadersWidth = 67;
            dataGridViewA.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            dataGridViewA.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            dataGridViewA.RowTemplate.Height = 27;
            dataGridViewA.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridViewA.Size = new Size(488, 328);
            dataGridViewA.TabIndex = 1;
            // 
            // GraphicPage
            // 
            GraphicPage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            GraphicPage.HeaderText = "Matrix A";
            GraphicPage.MaxInputLength = 48;
            GraphicPage.Name = "GraphicPage";
            GraphicPage.Resizable = DataGridViewTriState.False;
            GraphicPage.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // labelAyprPlus
            // 
            labelAyprPlus.AutoSize = true;
            labelAyprPlus.Location = new Point(570, 199);
            labelAyprPlus.Name = "labelAyprPlus";
            labelAyprPlus.Size = new Size(13, 13);
            labelAyprPlus.TabIndex = 2;
            labelAyprPlus.Text = "+";
            // 
            // pictureBoxYp
            // 
            pictureBoxYp.Image = (Image)resources.GetObject("pictureBoxYp.Image");
            pictureBoxYp.Location = new Point(12, 189);
            pictureBoxYp.Name = "pictureBoxYp";
            pictureBoxYp.Size = new Size(40, 25);
            pictureBoxYp.TabIndex = 69;
            pictureBoxYp.TabStop = false;
            // 
            // pictureBoxAy
            // 
            pictureBoxAy.Image = (Image)resources.GetObject("pictureBoxAy.Image");
            pictureBoxAy.Location = new Point(62, 22);
            pictureBoxAy.Name = "pictureBoxAy";
            pictureBoxAy.Size = new Size(44, 25);
            pictureBoxAy.TabIndex = 70;
            pictureBoxAy.TabStop = false;
            // 
            // pictureBoxR
            // 
            pictureBoxR.Image = (Image)resources.GetObject("pictureBoxR.Image");
            pictureBoxR.Location = new Point(605, 22);
            pictureBoxR.Name = "pictureBoxR";
            pictureBoxR.Size = new Size(39, 25);
            pictureBoxR.TabIndex = 71;
            pictureBoxR.TabStop = false;
            // 
            // elementHost1
            // 
            elementHost1.Location = new Point(589, 433);
            elementHost1.Name = "elementHost1";
            elementHost1.Size = new Size(150, 23);
            elementHost1.TabIndex = 6;
            elementHost1.Text = "elementHost1";
            elementHost1.Child = textBoxGreekSymbols;
            // 
            // MVFormDglSystemGewAypr
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(849, 498);
            Controls.Add(elementHost1);
            Controls.Add(pictureBoxR);
            Controls.Add(pictureBoxAy);
            Controls.Add(pictureBoxYp);
            Controls.Add(labelAyprPlus);
            Controls.Add(dataGridViewA);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(dataGridViewRt);
            KeyPreview = true;
            MaximumSize = new Size(865, 537);
            MinimumSize = new Size(865, 537);
            Name = "MVFormDglSystemGewAypr";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Eingabe des Differentialgleichungssystems Ay+r";
            KeyDown += MVFormAypr_KeyDown;
            ((ISupportInitialize)dataGridViewRt).EndInit();
            ((ISupportInitialize)dataGridViewA).EndInit();
            ((ISupportInitialize)pictureBoxYp).EndInit();
            ((ISupportInitialize)pictureBoxAy).EndInit();
            ((ISupportInitialize)pictureBoxR).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Designer fields; GraphicPage and ColumnRt are the designer columns that the fill methods
        /// remove with Columns.Clear.
        /// </summary>
        private DataGridView dataGridViewRt;
        private Button buttonCancel;
        private Button buttonOk;
        private DataGridView dataGridViewA;
        private DataGridViewTextBoxColumn GraphicPage;
        private Label labelAyprPlus;
        private DataGridViewTextBoxColumn ColumnRt;
        private PictureBox pictureBoxYp;
        private PictureBox pictureBoxAy;
        private PictureBox pictureBoxR;
        /// <summary>
        /// Hosts the WPF Greek-symbol text box inside this WinForms form.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxGreekSymbols;
        #endregion Vom Designer generiert
    }
}
