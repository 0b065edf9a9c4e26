/*
 * Edits a set of ordinary differential-equation systems in a WinForms dialog, working on copies of
 * the model's plot and scalar lists that are written back to the caller's plot list only when ok
 * is pressed. Choosing a name in the combo box loads a stored system into the fields through
 * fillData. The function-name text drives the order grid, and the per-function orders in that grid
 * add up to the system order n. Matrix A, vector r(t), initial values, methods and graphics pages
 * are edited in child dialogs and kept in form fields. On "setzen", getDataItem collects every
 * field, validationCheck checks it, and the result either overwrites a local plot entry of the
 * same name or is appended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using SelvaVel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace MVDgl {
    /// <summary>
    /// Modal dialog whose state is split between the controls and the private lists at the end of
    /// the class; the event handlers read the controls on demand rather than caching them.
    /// </summary>
    public class MVFormDglSystemGew : System.Windows.Forms.Form {

        /// <summary>
        /// mvDGL FormDglSystemGew.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="pOM">Pointer Model-Objekt.</param>
        /// <param name="pOSPL">Pointer Plot-Liste.</param>
        /// <param name="plotName">Name der Plot-Funktion</param>
        public MVFormDglSystemGew(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null) {

            // Must run first, because every following line sets properties on or subscribes to
            // controls that this call creates.
            InitializeComponent();
            // The icon is read from an embedded resource located relative to this form's type.
            this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.comboBoxName.MaxLength = 48;
            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            // Keeps a reference to the model's own scalar list; edits happen on localScalarList,
            // which is filled with copies below.
            this.pOrgScalarList = this.pOrgModel.mcScalarList;
            this.localPlotList = new List<MVSinglePlot>();
            this.localScalarList = new List<MCScalar>();
            // Stays false until an add or a delete; buttonOk_Click sets DialogResult.OK only when
            // it is true.
            this.dialogDataChanged = false;
            // The evaluator is bound to the model's original scalar list, so numeric text fields
            // may contain expressions over those scalars rather than over the local copies.
            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);
            this.mvOpt = MVOptions.getMainOptionElement();

            // A null model list leaves the local list empty instead of failing.
            if(this.pOrgScalarList != null) {
                foreach(MCScalar pO in this.pOrgScalarList)
                    this.localScalarList.Add(pO.getCopy());
            }

            // Working on copies lets cancel discard every change; only buttonOk_Click pushes
            // localPlotList back into pOrgPlotList.
            if(this.pOrgPlotList != null) {
                foreach(MVSinglePlot pO in this.pOrgPlotList)
                    this.localPlotList.Add(pO.getCopy());
            }

            // Both small and capital Greek letters are offered in the function-name control, and
            // the same two sets are offered for the variable control below.
            this.textBoxFunctionsYGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxFunctionsYGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // Caps the space-separated list of function names at 2048 characters.
            this.textBoxFunctionsYGreek.MaxLength = MVFormDglSystemGew.Const_greekFunctionsFieldMaxLength;
            // Hooks the inner WPF text box, so every edit of the function names rebuilds the order
            // grid through updateDataGridViewOrdersN.
            this.textBoxFunctionsYGreek.textBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.textBoxYsGreek_TextChanged);
            // Sends F1 and Escape from the hosted WPF control to the same help and cancel actions
            // that the form's own KeyDown handler uses.
            this.textBoxFunctionsYGreek.KeyDown += new System.Windows.Input.KeyEventHandler(this.greekUserControl_KeyDown);
            this.textBoxVariableTGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxVariableTGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxVariableTGreek.MaxLength = 16;
            this.textBoxVariableTGreek.KeyDown += new System.Windows.Input.KeyEventHandler(this.greekUserControl_KeyDown);
            this.checkedAddFctList = new List<MVAddDglFct>();
            // A new system starts out attached only to the model's current graphics page.
            this.checkedGraphicsList = new List<string>() { this.pOrgModel.mvGraphics.name };
            // Name-keyed memory of function settings, so that an order typed for a name survives
            // when the name list is retyped.
            this.mvMemDglSysFctList = new List<MVDglSysGew.MVDglSysFct>();
            this.correspondingADglSysFctList = new List<MVDglSysGew.MVDglSysFct>();
            this.ydStartList = new List<MVDglSysGew.MVDglSysFct>();
            this.mvMethodList = new List<MVDglMethod>();
            // Preselects the method whose type matches the options' default; if no method matches,
            // the list stays empty.
            MVDglMethod mv = MVVarious.mvDglMethodList.Find(x => x.mvMethodType == this.mvOpt.mvDglSysMethodType);
            if(mv != null)
                this.mvMethodList.Add(mv.getCopy());

            // Fills the combo box before any default text is set; there is no previous selection
            // yet, so none is restored.
            this.updateComboBoxName();
            this.textBoxVariableTGreek.Text = "t";
            // Default names; selecting a stored system below overwrites these through fillData.
            this.textBoxFunctionsYGreek.Text = "x1 x2";

            // Selection order: an explicit plotName wins; otherwise index 0 is taken if it is a
            // system on the current page; if index 0 is the separator, index 1 is taken when it
            // exists. Example: items ["--------------------", "sysA"] select index 1.
            if(this.comboBoxName.Items.Count > 0) { 
                if(plotName?.Length > 0) {
                    // Changing the selection raises comboBoxName_SelectedIndexChanged, which loads
                    // the chosen system into the fields.
                    this.comboBoxName.SelectedItem = plotName;
                }
                else if(string.Compare(this.comboBoxName.Items[0].ToString(), "--------------------") != 0)
                    this.comboBoxName.SelectedIndex = 0;
                else {
                    if(this.comboBoxName.Items.Count > 1)
                        this.comboBoxName.SelectedIndex = 1;
                }
            }
        }
        #region Define and Run

        /// <summary>
        /// mvDGL FormDglSystemGew updateComboBoxName.
        /// </summary>
        private void updateComboBoxName() {
            // Remembers the selected name so it can be selected again by value once the items have
            // been rebuilt.
            string sTmp = (string)this.comboBoxName.SelectedItem;
            this.comboBoxName.Items.Clear();
            foreach(MVSinglePlot pO in this.localPlotList) {
                // Systems attached to the current graphics page are listed first, then the
                // separator, then systems on other pages; plots of other kinds never appear.
                if(pO.isDglSysGew() && pO.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                    this.comboBoxName.Items.Add(pO.name);
            }
            // The separator text is compared literally in the constructor and in
            // comboBoxName_SelectedIndexChanged, so all three places must keep the same string.
            this.comboBoxName.Items.Add("--------------------");
            foreach(MVSinglePlot pO in this.localPlotList) {
                if(pO.isDglSysGew() && !pO.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                    this.comboBoxName.Items.Add(pO.name);
            }
            this.comboBoxName.SelectedItem = sTmp;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew updateTextBoxNthOrder.
        /// </summary>
        private void updateTextBoxNthOrder() {
            // Sums the orders of all rows and ignores the parse return code; (int) truncates each
            // value. Example: rows holding "2" and "3" give n = 5, and "2.7" counts as 2.
            int n = 0;
            foreach(DataGridViewRow r in this.dataGridViewOrdersN.Rows) {
                // The cell value is cast to string; rows built by updateDataGridViewOrdersN hold
                // string.Empty for names that have no stored order.
                MVExpression.getDoubleFromStringWithErrorCode((string)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctOrderN].Value, out double nth_order, this.mcExpressionEval);
                n += (int)nth_order;
            }
            this.textBoxOrderN.Text = n.ToString();
        }

        /// <summary>
        /// mvDGL FormDglSystemGew updateDataGridViewOrdersN.
        /// </summary>
        /// <param name="inStr">Eingabe-String.</param>
        private void updateDataGridViewOrdersN(string inStr) {

            // rxUserSymbol splits the text into name tokens; for example, "x1 x2" yields two
            // matches.
            MatchCollection mColl = MVExpression.rxUserSymbol.Matches(inStr);

            // With no tokens, the grid keeps its previous rows, so emptying the text does not
            // empty the grid.
            if(mColl.Count < 1)
                return;
            // The grid is rebuilt from scratch, and orders and visibility are restored by name
            // from mvMemDglSysFctList, so a name that is retyped recovers its earlier order.
            this.dataGridViewOrdersN.Rows.Clear();
            for(int i = 0; i < mColl.Count; i++) {
                MVDglSysGew.MVDglSysFct mv = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, mColl[i].Value) == 0);
                // Unknown names get an empty order cell and a checked visible box; known names
                // show their stored order and are checked only when their coordinate system is
                // LEFT.
                this.dataGridViewOrdersN.Rows.Add(mColl[i].Value, mv?.nth_order.ToString() ?? string.Empty, mv == null || mv.visibleInCoordSys == MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.LEFT);
            }
            this.updateTextBoxNthOrder();
        }

        /// <summary>
        /// mvDGL FormDglSystemGew fillData.
        /// </summary>
        /// <param name="mvDglSysDef">DGL-Objekt.</param>
        private void fillData(MVDglSysGew mvDglSysDef) {
            // Builds a space-separated name string; the trailing space does not matter, because
            // the names are read back through the token regex.
            string sTmp = string.Empty;
            this.textBoxFunctionsYGreek.Text = sTmp;
            // ydStartList receives the stored initial values and correspondingADglSysFctList
            // receives the layout that A was built for; isMatrixAUpToDate later compares the grid
            // against that layout.
            this.ydStartList.Clear();
            this.correspondingADglSysFctList.Clear();
            if(mvDglSysDef.mvDglSysFctList != null) {
                foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDef.mvDglSysFctList) {
                    sTmp += sysFct.name + " ";
                    this.ydStartList.Add(sysFct.getCopy());
                    this.correspondingADglSysFctList.Add(sysFct.getCopy());
                    MVDglSysGew.MVDglSysFct mv = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, sysFct.name) == 0);
                    if(mv == null)
                        this.mvMemDglSysFctList.Add(sysFct.getCopy());
                    else
                        sysFct.copyTo(mv);
                }
            }
            this.textBoxFunctionsYGreek.Text = sTmp;
            this.textBoxVariableTGreek.Text = mvDglSysDef.variable;
            // The null-conditional keeps A and rt null when the stored system has none, which
            // makes isMatrixAUpToDate report them as out of date.
            this.A = mvDglSysDef.A?.getCopy();
            this.rt = mvDglSysDef.rt?.getCopy();
            this.textBox_xmin.Text = MVExpression.getValueString(mvDglSysDef.xmin);
            this.textBox_xmax.Text = MVExpression.getValueString(mvDglSysDef.xmax);
            this.textBox_h.Text = MVExpression.getValueString(mvDglSysDef.h);
            this.textBox_x0.Text = MVExpression.getValueString(mvDglSysDef.x0);
            // Shows the stored total order; updateTextBoxNthOrder replaces it with the grid sum
            // whenever the grid is rebuilt.
            this.textBoxOrderN.Text = MVExpression.getValueString(mvDglSysDef.nth_order);
            this.checkBoxVisible.Checked = mvDglSysDef.visible;
            // Fresh copies are taken so that edits in child dialogs do not touch the stored plot
            // until "setzen".
            this.checkedAddFctList = new List<MVAddDglFct>();
            foreach(MVAddDglFct pO in mvDglSysDef.mvAddFctList)
                this.checkedAddFctList.Add((MVAddDglFct)pO.getCopy());
            this.checkedGraphicsList = new List<string>(mvDglSysDef.mvGraphicNamesList);
            this.mvMethodList = new List<MVDglMethod>();
            foreach(MVDglMethod mv in mvDglSysDef.mvMethodList)
                this.mvMethodList.Add(mv.getCopy());
        }

        /// <summary>
        /// mvDGL FormDglSystemGew comboBoxName_SelectedIndexChanged.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                string strTmp = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // The isDglSysGew condition restricts matches to entries that are then cast to
                // MVDglSysGew; choosing the separator matches nothing and is ignored without a
                // message.
                MVDglSysGew mvDglSysDef = (MVDglSysGew)this.localPlotList.Find(x => (String.Compare(x.name, strTmp) == 0) && x.isDglSysGew());
                if(mvDglSysDef != null) {
                    this.fillData(mvDglSysDef);
                }
                else if(String.Compare(strTmp, "--------------------") != 0)
                    System.Windows.Forms.MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew dataGridViewOrdersN_CellEndEdit.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void dataGridViewOrdersN_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            try {
                // Only edits in the order column are handled here; the visibility checkbox is read
                // later by getOnlyNecessaryDataForInitialConditions.
                if(e.ColumnIndex != MVFormDglSystemGew.Const_ColumnSysFctOrderN)
                    return;
                string rc_Str = string.Empty;
                DataGridViewRow r = this.dataGridViewOrdersN.Rows[e.RowIndex];
                string strName = (string)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctName].Value ?? string.Empty;
                string strOrder = (string)r.Cells[e.ColumnIndex].Value ?? string.Empty;
                // Parsing goes through the evaluator, so an order may be typed as an expression
                // over the model's scalars.
                MVExpression.RCDouble rc1 = MVExpression.getDoubleFromStringWithErrorCode(strOrder, out double result, this.mcExpressionEval);
                if(rc1 != MVExpression.RCDouble.NO_ERROR) {
                    rc_Str += "- Die Ordnung der Dgl.-Funktion [" + strName + "] [" + strOrder + "] ist nicht lesbar! \t- ErrorCode [" + rc1.ToString() + "]\r\n";
                }
                else {
                    if(result < MVFormDglSystemGew.Const_MinSingleDglOrderN || result > MVFormDglSystemGew.Const_MaxSingleDglOrderN)
                        rc_Str += "- Die Ordnung der Dgl.-Funktion [" + strName + "] ist nicht im gültigen Bereich [" + MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString() +
                            ", " + MVFormDglSystemGew.Const_MaxSingleDglOrderN.ToString() + "]!\r\n";
                    else {
                        // Creates the memory entry when it is missing, so the order survives the
                        // next rebuild of the grid.
                        MVDglSysGew.MVDglSysFct mv = this.mvMemDglSysFctList.Find(x => string.Compare(x.name, strName) == 0);
                        if(mv == null) {
                            mv = new MVDglSysGew.MVDglSysFct(strName);
                            this.mvMemDglSysFctList.Add(mv);
                        }
                        mv.resizeOrder((int)result);
                    }
                }
                // On any error, the message is shown and the cell is reset to "1", the minimum
                // single order.
                if(rc_Str.Length > 0) {
                    rc_Str += "\r\nDer Wert des Feldes wird auf [" + MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString() + "] zurückgesetzt!\r\n";
                    System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    r.Cells[e.ColumnIndex].Value = MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString();
                }
                // The total order is recomputed both after a valid entry and after a reset.
                this.updateTextBoxNthOrder();
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + excep.Message + " ]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew getOnlyNecessaryDataForCalculator.
        /// </summary>
        /// <returns>Mathematische Funktion aus DGL-Lösungsfunktion.</returns>
        private MVFctDefinition getOnlyNecessaryDataForCalculator() {
            // The calculator needs only a name, an empty function string, the variable and t_min;
            // the fallbacks are "tmp" for the name and "x" for the variable when the prepared
            // strings are empty.
            MVFctDefinition px = new MVFctDefinition {
                name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0? MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp",
                mcFct = { fctStr = string.Empty },
                variable = MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text).Length > 0? MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text) : "x"
            };
            // The return code is ignored, so an unreadable t_min leaves px.xmin at whatever value
            // the parser writes on failure.
            MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out px.xmin, this.mcExpressionEval);
            return px;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew getOnlyNecessaryDataForMethods.
        /// </summary>
        /// <returns>Dgl.-Sys.-Objekt mit Informationen gem. Anforderung für Verfahren.</returns>
        private MVDglSysGew getOnlyNecessaryDataForMethods() {
            MVDglSysGew mc = new MVDglSysGew {
                name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp",
                variable = MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text) : "x"
            };
            // Reads the names from the text box, not from the grid, and returns null when there
            // are none.
            MatchCollection mColl = MVExpression.rxUserSymbol.Matches(this.textBoxFunctionsYGreek.Text);
            if(mColl.Count < 1)
                return null;
            for(int i = 0; i < mColl.Count; i++) {
                MVDglSysGew.MVDglSysFct mv = this.mvMemDglSysFctList.Find(x => String.Compare(x.name, mColl[i].Value) == 0);
                if(mv == null) {
                    mv = new MVDglSysGew.MVDglSysFct(mColl[i].Value);
                    this.mvMemDglSysFctList.Add(mv);
                }
                // The memory entries themselves are added, not copies, so the system built here
                // shares its function objects with mvMemDglSysFctList.
                mc.mvDglSysFctList.Add(mv);
            }
            return mc;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew getNewPen.
        /// </summary>
        /// <param name="sysFctList">Liste aller mathematischen Dgl.-Funktionen.</param>
        /// <returns>neuer mvDGL-Pen.</returns>
        private MVPen getNewPen(List<MVDglSysGew.MVDglSysFct> sysFctList) {
            // Searches style-major and then color for the first (color, style) pair that no
            // function in sysFctList uses yet; 7 colors by 3 styles give 21 pairs. Example: with
            // Blue/Solid and Green/Solid already taken, Red/Solid is returned.
            bool bFound = false;
            MVPen newPen = new MVPen();
            string[] plotColors = { "Blue", "Green", "Red", "LightBlue", "LightGreen", "OrangeRed", "DarkGray" };
            DashStyle[] plotStyle = { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot };
            for(int j = 0; j < plotStyle.Length && !bFound; j++) {
                for(int i = 0; i < plotColors.Length && !bFound; i++) {
                    if(sysFctList.Find(x => (String.Compare(x.mvPen.color, plotColors[i]) == 0) && (x.mvPen.dashStyle == plotStyle[j])) == null) {
                        newPen.color = plotColors[i];
                        newPen.dashStyle = plotStyle[j];
                        newPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;
                        newPen.width = 1.0f;
                        bFound = true;
                    }
                }
            }
            // When all 21 pairs are taken, the pen comes back with only the MVPen constructor
            // defaults.
            return newPen;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew getOnlyNecessaryDataForInitialConditions.
        /// </summary>
        /// <param name="cp">Dgl.-Sys.-Objekt.</param>
        /// <param name="rc_Str">Ergebnis-String.</param>
        /// <returns>Information falls alle Informationen eingelesen wurden = true.</returns>
        private bool getOnlyNecessaryDataForInitialConditions(out MVDglSysGew cp, out string rc_Str) {

            // Works in two passes: the first only validates every row, so no function object is
            // built while any order is unreadable or out of range.
            rc_Str = string.Empty;
            cp = new MVDglSysGew();
            MVExpression.RCDouble rc1;
            foreach(DataGridViewRow r in this.dataGridViewOrdersN.Rows) {
                string strName = (string)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctName].Value;
                if((rc1 = MVExpression.getDoubleFromStringWithErrorCode((string)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctOrderN].Value, out double result, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                    rc_Str += "- Ordnung von " + strName + ". \t- ErrorCode [" + rc1.ToString() + "]\r\n";
                else {
                    // Here the value is truncated before the range check, so 10.9 passes as order
                    // 10, whereas dataGridViewOrdersN_CellEndEdit rejects it.
                    if((int)result < MVFormDglSystemGew.Const_MinSingleDglOrderN || (int)result > MVFormDglSystemGew.Const_MaxSingleDglOrderN)
                        rc_Str += "- Die Ordnung der Dgl. [" + strName + "] ist nicht im gültigen Bereich [" + MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString() +
                            ", " + MVFormDglSystemGew.Const_MaxSingleDglOrderN.ToString() + "]!\r\n";
                }
            }

            if(rc_Str.Length == 0) {
                // i counts the scalar components across all functions, and that count is what is
                // held against Const_MaxSystemOrderN (200).
                int i = 0;
                foreach(DataGridViewRow r in this.dataGridViewOrdersN.Rows) {
                    MVDglSysGew.MVDglSysFct sysFct = new MVDglSysGew.MVDglSysFct((string)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctName].Value);
                    if((rc1 = MVExpression.getDoubleFromStringWithErrorCode((string)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctOrderN].Value, out double result, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) {
                        rc_Str += "- Ordnung von " + sysFct.name + ". \t- ErrorCode [" + rc1.ToString() + "]\r\n";
                        break;
                    }
                    // One initial-value scalar is created per order, each named by
                    // getDiff_N_name(j).
                    sysFct.y0 = new MCScalar[(int)result];
                    // Stored initial values are reused by name for the indices that exist.
                    // Example: x1 stored with order 2 and the order raised to 3 keeps y0[0] and
                    // y0[1] and creates a fresh REAL scalar for y0[2].
                    MVDglSysGew.MVDglSysFct mv = this.ydStartList.Find(x => String.Compare(x.name, sysFct.name) == 0);
                    for(int j = 0; j < sysFct.y0.Length; j++) {
                        if(mv != null && j < mv.y0.Length)
                            sysFct.y0[j] = new MCScalar(sysFct.getDiff_N_name(j), mv.y0[j].d_value, MCScalar.MCScalarType.INTERMEDIATE);
                        else
                            sysFct.y0[j] = new MCScalar(sysFct.getDiff_N_name(j), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                        i++;
                        if(i > MVFormDglSystemGew.Const_MaxSystemOrderN) {
                            rc_Str += "- Die Ordnung des Dgl.-Systems ist nicht im gültigen Bereich [" + MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString() +
                                ", " + MVFormDglSystemGew.Const_MaxSystemOrderN.ToString() + "]!\r\n";
                            break;
                        }
                    }
                    // Checkbox value true shows the function (LEFT coordinate system), false hides it.
                    sysFct.visibleInCoordSys = (bool)r.Cells[MVFormDglSystemGew.Const_ColumnSysFctVisible].Value ? MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.LEFT : MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.NONE;
                    // A stored pen is kept; otherwise a new pen is chosen that differs from the
                    // pens of the rows already built in this pass.
                    sysFct.mvPen = mv?.mvPen ?? this.getNewPen(cp.mvDglSysFctList);
                    sysFct.mvLegend = null;
                    cp.mvDglSysFctList.Add(sysFct);
                    if(rc_Str.Length > 0)
                        break;
                }
            }
            // The method succeeds only when no error text was collected in either pass.
            return rc_Str.Length == 0;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew textBoxYsGreek_TextChanged.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void textBoxYsGreek_TextChanged(object sender, EventArgs e) {
            try {
                this.updateDataGridViewOrdersN(this.textBoxFunctionsYGreek.Text);
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew textBoxXMinXMaxHOrX0_TextChanged.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e) {
            try {
                // Clears the step count first, so no stale count is shown while any of the four
                // fields fails to parse.
                this.textBoxSteps.Text = string.Empty;
                // This temporary object exists only so its steps value can be computed from t_min,
                // t_max, h and t0.
                MVDglSysGew mvDglSysDef = new MVDglSysGew();
                MVExpression.RCDouble rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out mvDglSysDef.xmin, this.mcExpressionEval);
                if(rc1 != MVExpression.RCDouble.NO_ERROR)
                    return;
                rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out mvDglSysDef.xmax, this.mcExpressionEval);
                if(rc1 != MVExpression.RCDouble.NO_ERROR)
                    return;
                rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out mvDglSysDef.h, this.mcExpressionEval);
                if(rc1 != MVExpression.RCDouble.NO_ERROR)
                    return;
                rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out mvDglSysDef.x0, this.mcExpressionEval);
                if(rc1 != MVExpression.RCDouble.NO_ERROR)
                    return;
                this.textBoxSteps.Text = mvDglSysDef.steps.ToString();
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew IsMatrixAUpToDate.
        /// </summary>
        /// <param name="mvDglSysDef">out: DGL-Objekt.</param>
        /// <param name="rc_Str">out: rc-String.</param>
        /// <returns>Information falls Fct.-Vektor und Matrix A (Umschreibung der Systemordnung) aktuell ist = true.</returns>
        private bool isMatrixAUpToDate(out MVDglSysGew mvDglSysDef, out string rc_Str) {

            // When the inputs themselves are bad, the method returns false with a non-empty
            // message; callers use that non-empty message to tell input errors apart from an A
            // that is only out of date.
            if(!this.getOnlyNecessaryDataForInitialConditions(out mvDglSysDef, out rc_Str)) {
                rc_Str = "Es müssen vorher einige Datenfelder korrekt eingegeben werden! Dazu gehören die einzelnen Funktionsnamen und die Ordnungen der einzelnen Dgl.-Funktionen.\r\n\r\n" + rc_Str;
                return false;
            }
            // A counts as current only if the function count and each order, position by position,
            // match the layout A was built for; names are not compared, so renaming a function
            // keeps A.
            if(this.correspondingADglSysFctList.Count != mvDglSysDef.mvDglSysFctList.Count)
                return false;
            for(int i = 0; i < this.correspondingADglSysFctList.Count; i++) {
                if(this.correspondingADglSysFctList[i].nth_order != mvDglSysDef.mvDglSysFctList[i].nth_order)
                    return false;
            }
            int n = mvDglSysDef.nth_order;
            // A must be an n by n matrix and rt an n by 1 vector, where n is the system's total
            // order.
            if(this.A == null || !this.A.isQuadratic() || this.A.rows != n || this.rt == null || !this.rt.isVector() || this.rt.rows != n)
                return false;
            return true;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonMatrixA_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonMatrixA_Click(object sender, EventArgs e) {
            try {
                // An empty message means the inputs are fine but A or rt is stale, so both are
                // rebuilt before the editor opens.
                if(!this.isMatrixAUpToDate(out MVDglSysGew mvDglSysDef, out string rc_Str)) {
                    if(rc_Str.Length > 0) {
                        System.Windows.Forms.MessageBox.Show(rc_Str, "Hinweis!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }
                    int n = mvDglSysDef.nth_order;
                    // Fresh matrices replace the old ones, so changing any order discards
                    // coefficients that were entered earlier.
                    this.A = new MCMat("A", n, n, false);
                    MCMat.emptyFill(this.A);
                    this.rt = new MCMat("rt", n, 1, false);
                    MCMat.emptyFill(this.rt);
                    this.correspondingADglSysFctList.Clear();
                    int i0 = 0;
                    // Writes a 1 on the superdiagonal inside each function's block. Example: x1
                    // with order 2 and x2 with order 3 give n = 5 and ones at (0,1), (2,3) and
                    // (3,4); rows 1 and 4 stay empty for the user.
                    foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDef.mvDglSysFctList) {
                        for(int j = 0; j < sysFct.nth_order - 1; j++) {
                            // Guards against writing past n if the orders and the total disagree.
                            if(i0 + j + 1 >= n) {
                                rc_Str = "Es wurde ein Datenfehler festgestellt! Prüfen Sie die Eingaben zu den Funktionen und deren einzelnen Ordnungen!\r\n\r\n" +
                                    "Die Gesamtordnung wurde mit [" + n.ToString() + "] berechnet!";
                                System.Windows.Forms.MessageBox.Show(rc_Str, "Hinweis!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Error);
                                return;
                            }
                            this.A.m[i0 + j, i0 + j + 1].d_value = 1.0;
                        }
                        i0 += sysFct.nth_order;
                        // Records the layout that A now matches, for later isMatrixAUpToDate
                        // checks.
                        this.correspondingADglSysFctList.Add(sysFct.getCopy());
                    }
                }
                // The raw variable text is used here, not the prepared name.
                mvDglSysDef.variable = this.textBoxVariableTGreek.Text;
                MVFormDglSystemGewAypr mvFormDglSystemGewAypr = new MVFormDglSystemGewAypr(this, this.pOrgModel, mvDglSysDef, this.A, this.rt);
                mvFormDglSystemGewAypr.ShowDialog();
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonCalculator_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonCalculator_Click(object sender, EventArgs e) {
            try {
                
                // The calculator gets a throwaway one-plot list and localScalarList, the dialog's
                // working copy, rather than the model's scalar list.
                MVFctDefinition cd = this.getOnlyNecessaryDataForCalculator();
                List<MVSinglePlot> PL = new List<MVSinglePlot>() { cd };
                MVFormCalculator FormCalculator = new MVFormCalculator(this, this.pOrgModel, this.localScalarList, PL);
                FormCalculator.ShowDialog();
                PL.Clear();
                PL = null;
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]", "Fehler",
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonGraphics_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonGraphics_Click(object sender, EventArgs e) {
            try {

                string strName = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
                // Passes the form's checkedGraphicsList, which getDataItem later copies into the
                // saved system.
                MVFormPlotGraphics PlotGraphics = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, strName, this.checkedGraphicsList);
                PlotGraphics.ShowDialog();
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonMethods_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonMethods_Click(object sender, EventArgs e) {
            try {
                MVDglSysGew mvDglSysDef = this.getOnlyNecessaryDataForMethods();
                // The dialog receives a system built from the current names, which shares its
                // function objects with mvMemDglSysFctList.
                MVFormDglGewVerfahren mvFormDglGewVerfahren = new MVFormDglGewVerfahren(this.pOrgModel, mvDglSysDef, this.mvMethodList);
                DialogResult dialogResult = mvFormDglGewVerfahren.ShowDialog();
                // On OK, the form takes over the method list of that temporary system object; any
                // other result keeps the previous list.
                if(dialogResult == DialogResult.OK)
                    this.mvMethodList = mvDglSysDef.mvMethodList;
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonInitialConditions_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonInitialConditions_Click(object sender, EventArgs e) {
            try {
                // Initial values are flattened into one array in function order. Example: x1 with
                // order 2 and x2 with order 1 fill y0[0] and y0[1] from x1 and y0[2] from x2.
                if(!this.getOnlyNecessaryDataForInitialConditions(out MVDglSysGew mvDglSysDef, out string rc_Str)) {
                    rc_Str = "Zur Eingabe der Anfangsbedingungen: Es müssen vorher einige Datenfelder korrekt eingegeben werden! Dazu gehören die einzelnen Funktionsnamen und die Ordnungen der einzelnen Dgl.-Funktionen.\r\n\n" + rc_Str;
                    System.Windows.Forms.MessageBox.Show(rc_Str, "Hinweis!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                MCScalar[] y0 = new MCScalar[mvDglSysDef.nth_order];
                int k = 0;
                foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDef.mvDglSysFctList) {
                    // Stops with a message if the functions hold more values than the total order
                    // allows.
                    if(k >= y0.Length) {
                        System.Windows.Forms.MessageBox.Show("Fehler in der Initialisierung und Zuweisung der Anfangsbedingungen!\r\nEs ist eine Unstimmigkeit in den Daten augetreten!" +
                            "\r\nArray-Länge (und damit Ordnung n): [" + y0.Length.ToString() + "]",
                            "Datenfehler!", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        return;
                    }
                    for(int i = 0; i < sysFct.nth_order; i++)
                        y0[k++] = new MCScalar(sysFct.y0[i]);
                }

                // Builds the label for the initial point: "var=value" when both are known,
                // "t=value" without a variable name, "var0" when t0 is unreadable, and "t0" when
                // neither is known.
                string strXAssignment = string.Empty;
                string varName = MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text);
                string x0Str = string.Empty;
                MVExpression.RCDouble rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out double x0, this.mcExpressionEval);
                if(rc1 == MVExpression.RCDouble.NO_ERROR)
                    x0Str = MVExpression.getValueString(x0);
                if(varName.Length > 0 && x0Str.Length > 0)
                    strXAssignment = varName + "=" + x0Str;
                else if(x0Str.Length > 0)
                    strXAssignment = "t=" + x0Str;
                else if(varName.Length > 0)
                    strXAssignment = varName + "0";
                else
                    strXAssignment = "t0";
                MVFormDglNGewInitialConditions mvFormDglNGewInitialConditions = new MVFormDglNGewInitialConditions(this.pOrgModel, y0, strXAssignment);
                DialogResult dialogResult = mvFormDglNGewInitialConditions.ShowDialog();
                // On OK, the edited array is split back per function in the same order it was
                // built; on any other result, ydStartList is left unchanged.
                if(dialogResult == DialogResult.OK) {
                    k = 0;
                    this.ydStartList = new List<MVDglSysGew.MVDglSysFct>();
                    foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDef.mvDglSysFctList) {
                        // Each function is copied before its y0 entries are replaced with copies
                        // of the edited values.
                        MVDglSysGew.MVDglSysFct sysFctTmp = new MVDglSysGew.MVDglSysFct(sysFct);
                        for(int i = 0; i < sysFct.nth_order; i++)
                            sysFctTmp.y0[i] = y0[k++].getCopy();
                        this.ydStartList.Add(sysFctTmp);
                    }
                }
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonDelete_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonDelete_Click(object sender, EventArgs e) {
            try {
                // With nothing selected, delete does nothing.
                if(this.comboBoxName.SelectedItem == null)
                    return;
                string sTmp = this.comboBoxName.SelectedItem.ToString();

                // List.Remove matches by Equals, so this relies on MVSinglePlot equality to find
                // the stored entry through a new object that carries only the name.
                this.localPlotList.Remove(new MVSinglePlot(sTmp));
                this.updateComboBoxName();
                // The change flag is set whether or not an entry was actually removed.
                this.dialogDataChanged = true;
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew getDataItem.
        /// </summary>
        /// <param name="rc_Str">Out: Return-String.</param>
        /// <returns>DGL-Gew.-Sys.-Objekt aus den Eingaben.</returns>
        private MVDglSysGew getDataItem(out string rc_Str) {
            #region Fill
            MVDglSysGew mvDglSysDef = new MVDglSysGew();
            // The header is prefixed only if at least one error line was collected, so an empty
            // rc_Str means every field was read.
            string strMsg = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str = string.Empty;
            mvDglSysDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
            mvDglSysDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableTGreek.Text);
            MVExpression.RCDouble rc1;
            // Each unreadable numeric field adds one line with its error code, and reading
            // continues, so all failures are reported together.
            if((rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out mvDglSysDef.xmin, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- t_min \t\t- ErrorCode [" + rc1.ToString() + "]\r\n";
            if((rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out mvDglSysDef.xmax, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- t_max \t\t- ErrorCode [" + rc1.ToString() + "]\r\n";
            if((rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out mvDglSysDef.h, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- Schrittweite h \t- ErrorCode [" + rc1.ToString() + "]\r\n";
            if((rc1 = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out mvDglSysDef.x0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- t0 \t\t- ErrorCode [" + rc1.ToString() + "]\r\n";
            // Functions and initial values come from the grid, and mcYFctSys gets one MCFct per
            // function, in grid order.
            if(!this.getOnlyNecessaryDataForInitialConditions(out MVDglSysGew mvDglSysDefWork, out string sTmp))
                rc_Str = rc_Str + sTmp;
            else {
                mvDglSysDef.mcYFctSys = new MCFct[mvDglSysDefWork.mvDglSysFctList.Count];
                int i = 0;
                foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDefWork.mvDglSysFctList) {
                    mvDglSysDef.mvDglSysFctList.Add(sysFct.getCopy());
                    mvDglSysDef.mcYFctSys[i++] = new MCFct(sysFct.name);
                }
                // Cross-checks the grid against the current text, because the grid can lag behind
                // it; for example, clearing the text leaves the old rows in place.
                MatchCollection mColl = MVExpression.rxUserSymbol.Matches(this.textBoxFunctionsYGreek.Text);
                if(mColl.Count != mvDglSysDef.mvDglSysFctList.Count)
                    rc_Str = rc_Str + "- Die Anfangsbedingungen sind nicht aktuell und müssen angepasst werden!\r\n";
                else {
                    for(int i1 = 0; i1 < mColl.Count; i1++) {
                        if(String.Compare(mColl[i1].Value, mvDglSysDef.mvDglSysFctList[i1].name) != 0)
                            rc_Str = rc_Str + "- Abweichung der Anfangsbedingungen von den Funktionsdefinitionen!\r\n";
                    }
                }
            }
            // A and rt are copied only while they are current and are set to null otherwise; the
            // extra message is added only when sTmp is empty, because input errors were already
            // reported above.
            if(!this.isMatrixAUpToDate(out MVDglSysGew mvDglSysDefWorkMat, out sTmp)) {
                if(sTmp.Length == 0)
                    rc_Str = rc_Str + "- Matrix A und Funktions-Vektor r(t) sind nicht aktuell und passen nicht zu den anderen Daten. A und r(t) müssen neu definiert werden!\r\n";
                mvDglSysDef.A = null;
                mvDglSysDef.rt = null;
            }
            else {
                mvDglSysDef.A = this.A.getCopy();
                mvDglSysDef.rt = this.rt.getCopy();
            }
            mvDglSysDef.visible = this.checkBoxVisible.Checked;
            mvDglSysDef.mvAddFctList = new List<MVAddDglFct>();
            foreach(MVAddDglFct pO in this.checkedAddFctList)
                mvDglSysDef.mvAddFctList.Add((MVAddDglFct)pO.getCopy());
            mvDglSysDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);
            mvDglSysDef.mvMethodList = new List<MVDglMethod>();
            foreach(MVDglMethod mv in this.mvMethodList)
                mvDglSysDef.mvMethodList.Add(mv.getCopy());
            if(rc_Str.Length > 0)
                rc_Str = strMsg + rc_Str;
            #endregion Fill
            // The object is returned even when errors were found; the caller must check rc_Str
            // first.
            return mvDglSysDef;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew validationCheck.
        /// </summary>
        /// <param name="mvDglSysDef">DGL-Gew.-Sys.-Objekt.</param>
        /// <param name="rc_Str">Out: Return-String.</param>
        /// <returns>Informationen falls Eingaben valide waren = true.</returns>
        private bool validationCheck(MVDglSysGew mvDglSysDef, out string rc_Str) {
            #region Validation
            // Runs in two stages: hard errors show a message and return false, then name clashes
            // with existing scalars are only warnings, which the user may accept with Yes.
            bool bRc = true;
            rc_Str = string.Empty;
            MVExpression.isValidPlotName(mvDglSysDef.name, ref rc_Str);
            foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDef.mvDglSysFctList) {
                MVExpression.isValidName(sysFct.name, ref rc_Str, "Funktion");
                if(String.Compare(sysFct.name, mvDglSysDef.variable) == 0)
                    rc_Str = rc_Str + "- Funktions- und Variablen-Name [" + mvDglSysDef.variable + "] sind identisch!\r\n";
                // Compares derivative names 1 to order against the variable name.
                for(int i = 1; i < sysFct.nth_order + 1; i++) {
                    if(String.Compare(sysFct.getDiff_N_name(i), mvDglSysDef.variable) == 0)
                        rc_Str = rc_Str + "- Ableitungs- und Variablen-Name [" + mvDglSysDef.variable + "] sind identisch!\r\n";
                }
                // Order 0 is reported as missing initial conditions, in addition to the range
                // message below.
                if(sysFct.nth_order == 0)
                    rc_Str = rc_Str + "- Fehlende Anfangsbedingungen bei [" + sysFct.name + "]!\r\n";
                if(sysFct.nth_order < MVFormDglSystemGew.Const_MinSingleDglOrderN || sysFct.nth_order > MVFormDglSystemGew.Const_MaxSingleDglOrderN)
                    rc_Str = rc_Str + "- Die Ordnung n=[" + sysFct.nth_order.ToString() + "] der Dgl.-Funktion [" + sysFct.name + "] ist nicht im gültigen Bereich [" + MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString() +
                            ", " + MVFormDglSystemGew.Const_MaxSingleDglOrderN.ToString() + "]!\r\n";
            }
            MVExpression.isValidName(mvDglSysDef.variable, ref rc_Str, "Veränderliche t");
            // Equal t_min and t_max are allowed; only a reversed range is an error.
            if(mvDglSysDef.xmin > mvDglSysDef.xmax)
                rc_Str = rc_Str + "- Minimum t_min größer als Maximum t_max!\r\n";
            if(mvDglSysDef.h <= 0.0)
                rc_Str = rc_Str + "- Schrittweite h ist negativ oder 0!\r\n";
            // The system order must lie between 1 and 200; the lower bound reuses the
            // single-equation minimum.
            if(mvDglSysDef.nth_order < MVFormDglSystemGew.Const_MinSingleDglOrderN || mvDglSysDef.nth_order > MVFormDglSystemGew.Const_MaxSystemOrderN)
                rc_Str = rc_Str + "- Die Ordnung des Dgl.-Systems ist nicht im gültigen Bereich [" + MVFormDglSystemGew.Const_MinSingleDglOrderN.ToString() +
                            ", " + MVFormDglSystemGew.Const_MaxSystemOrderN.ToString() + "]!\r\n";
            // A and rt must both have as many rows as the system order n.
            if(mvDglSysDef.nth_order != mvDglSysDef.A.rows)
                rc_Str = rc_Str + "- Die Dimension der Matrix A stimmt nicht mit der Ordnung des Dgl.-Systems überein!\r\n";
            if(mvDglSysDef.nth_order != mvDglSysDef.rt.rows)
                rc_Str = rc_Str + "- Die Dimension des Vektors r stimmt nicht mit der Ordnung des Dgl.-Systems überein!\r\n";
            // The step count from h, t0, t_min and t_max must lie between 1 and 5000.
            if(mvDglSysDef.steps < MVFormDglSystemGew.MVSTEPS_MIN || mvDglSysDef.steps > MVFormDglSystemGew.MVSTEPS_MAX)
                rc_Str = rc_Str + "- Schritte (mit h, t0, t_min und t_max definiert) nicht im gültigen Bereich [" + MVFormDglSystemGew.MVSTEPS_MIN.ToString() +
                            ", " + MVFormDglSystemGew.MVSTEPS_MAX.ToString() + "]!\r\n";
            if(mvDglSysDef.mvGraphicNamesList == null)
                rc_Str = rc_Str + "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            if(mvDglSysDef.mcYFctSys == null)
                rc_Str = rc_Str + "- Die symbolischen Lösungsfunktionen sind nicht definiert (==null)!\r\n";
            else {
                for(int i = 0; i < mvDglSysDef.mcYFctSys.Length; i++) {
                    if(mvDglSysDef.mcYFctSys[i] == null)
                        rc_Str = rc_Str + "- Die symbolische Lösungsfunktion nr.: [" + i.ToString() + "] ist nicht definiert (==null)!\r\n";
                }
            }
            for(int i = 0; i < mvDglSysDef.mvDglSysFctList.Count; i++) {
                MVDglSysGew.MVDglSysFct sysOrgFct = mvDglSysDef.mvDglSysFctList[i];
                // This loop starts at j = 0, so index 0 from getDiff_N_name is compared with the
                // variable as well.
                for(int j = 0; j < (sysOrgFct.nth_order + 1); j++) {
                    if(String.Compare(mvDglSysDef.variable, sysOrgFct.getDiff_N_name(j)) == 0) {
                        rc_Str = rc_Str + "Die Dgl.-Veränderliche [" + mvDglSysDef.variable + "] wird ebenfalls als Ableitung einer Dgl.-Funktion definiert. Dieser Namens-Konflikt führt zu fehlerhaften Berechnungen!\r\n\n";
                    }
                }
                // Each function is compared with every function, including itself, against that
                // function's derivative names 1 to order, and with every other function for
                // duplicate names.
                for(int k = 0; k < mvDglSysDef.mvDglSysFctList.Count; k++) {
                    if(String.Compare(sysOrgFct.name, mvDglSysDef.mvDglSysFctList[k].name) == 0 && k != i)
                        rc_Str = rc_Str + "- Die Dgl.-Funktion [" + sysOrgFct.name + "] wird mehrmals definiert!\r\n\n";
                    for(int j = 1; j < (mvDglSysDef.mvDglSysFctList[k].nth_order + 1); j++) {
                        if(String.Compare(sysOrgFct.name, mvDglSysDef.mvDglSysFctList[k].getDiff_N_name(j)) == 0) {
                            rc_Str = rc_Str + "- Die Dgl.-Funktion [" + sysOrgFct.name + "] wird ebenfalls als Ableitung einer Dgl.-Funktion definiert. Dieser Namens-Konflikt führt zu fehlerhaften Berechnungen!\r\n\n";
                        }
                    }
                }
            }
            if(rc_Str.Length > 0) {
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                // Returns false after the hard-error message.
                return !bRc;
            }
            // One temporary scalar is reused with a changing name; Contains relies on MCScalar
            // equality to find a clash in the local scalar list.
            MCScalar csTmp = new MCScalar(mvDglSysDef.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            if(this.localScalarList.Contains(csTmp))
                rc_Str = rc_Str + "- Die Variable [" + csTmp.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
            foreach(MVDglSysGew.MVDglSysFct sysFct in mvDglSysDef.mvDglSysFctList) {
                for(int i = 0; i < sysFct.nth_order + 1; i++) {
                    csTmp.name = sysFct.getDiff_N_name(i);
                    if(this.localScalarList.Contains(csTmp))
                        rc_Str = rc_Str + "- Die Dgl.-Funktion oder ihre Ableitung [" + csTmp.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
                }
            }
            // Any answer other than Yes, including No and Cancel, aborts the add.
            if(rc_Str.Length > 0 && (System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + 
                "\r\n\r\n" + rc_Str + "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?", "Warnung",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)) {
                return !bRc;
            }
            #endregion Validation
            return bRc;
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonAdd_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonAdd_Click(object sender, EventArgs e) {
            MVDglSysGew mvDglSysDef;
            MVSinglePlot localPlot = null;
            try {
                // Errors found while reading the fields stop the add before validation runs.
                mvDglSysDef = this.getDataItem(out string rc_Str);
                if(rc_Str.Length > 0) {
                    System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }
                if(this.validationCheck(mvDglSysDef, out rc_Str)) {
                    // The lookup is by name only; the branch below decides whether to overwrite in
                    // place or to replace.
                    localPlot = this.localPlotList.Find(x => String.Compare(x.name, mvDglSysDef.name) == 0);
                    if(localPlot != null && localPlot.isDglSysGew()) {
                        // Pen and legend are first copied from the existing plot into the new
                        // definition, so they survive the copyTo that overwrites the existing
                        // object and keeps its place in the list.
                        localPlot.mvPen.copyTo(mvDglSysDef.mvPen);
                        localPlot.mvLegend.copyTo(mvDglSysDef.mvLegend);
                        mvDglSysDef.copyTo((MVDglSysGew)localPlot);
                    }
                    else {
                        // A plot of another kind with the same name is removed and replaced; the
                        // maximum-count check applies only when nothing was removed.
                        if(localPlot != null)
                            this.localPlotList.Remove(localPlot);
                        else if(this.localPlotList.Count >= MVModel.Const_MaxPlotsCount) {
                            System.Windows.Forms.MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount.ToString() +
                                "] von Plots ist bereits erreicht! Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis",
                                System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
                            return;
                        }
                        // A newly added system starts with no added functions and only the current
                        // graphics page, and checkedGraphicsList is reset too, which drops pages
                        // chosen earlier through buttonGraphics_Click.
                        mvDglSysDef.mvAddFctList = new List<MVAddDglFct>();
                        this.checkedGraphicsList = new List<string>() { this.pOrgModel.mvGraphics.name };
                        mvDglSysDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);
                        this.localPlotList.Add(mvDglSysDef);
                    }
                    // Rebuilds the combo box so the new or changed name is listed, and marks the
                    // dialog as changed.
                    this.updateComboBoxName();
                    this.dialogDataChanged = true;
                }
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + excep.Message + "]", "Fehler",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonCancel_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonCancel_Click(object sender, EventArgs e) {
            try {
                // Discards the working copy and leaves the model untouched; DialogResult is not
                // set here, so a modal form closed this way reports Cancel.
                this.localPlotList.Clear();
                this.Close();
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew buttonOk_Click.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void buttonOk_Click(object sender, EventArgs e) {
            try {
                // The caller's list is cleared in place and refilled with the local plot objects
                // themselves, so holders of pOrgPlotList see the result; the later Clear empties
                // only the local list.
                this.pOrgPlotList.Clear();
                foreach(MVSinglePlot pO in this.localPlotList)
                    this.pOrgPlotList.Add(pO);
                this.localPlotList.Clear();
                // OK is reported only after an add or a delete; otherwise the modal form closes
                // with Cancel even though the list was written back.
                if(this.dialogDataChanged)
                    this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch(Exception excep) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excep.Message + "]\r\n", "Exception!",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// mvDGL FormDglSystemGew MVDglSystemGewForm_KeyDown.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void MVDglSystemGewForm_KeyDown(object sender, KeyEventArgs e) {
            // F1 opens the help index under the given keyword; Escape behaves like the cancel
            // button, and the null event argument is never read there.
            if(e.KeyCode == Keys.F1)
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl.-Systeme");
            else if(e.KeyCode == Keys.Escape)
                this.buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// mvDGL FormDglSystemGew greekUserControl_KeyDown.
        /// </summary>
        /// <param name="sender">Senderobjekt.</param>
        /// <param name="e">Ereignisargument.</param>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Gives the hosted WPF controls the same F1 and Escape behaviour as the form's own
            // handler.
            if(e.Key == System.Windows.Input.Key.F1)
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl.-Systeme");
            else if(e.Key == System.Windows.Input.Key.Escape)
                this.buttonCancel_Click(sender, null);
        }
        #endregion Define and Run

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {

            if(disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MVFormDglSystemGew));
            this.textBoxSteps = new System.Windows.Forms.TextBox();
            this.labelSteps = new System.Windows.Forms.Label();
            this.buttonMethods = new System.Windows.Forms.Button();
            this.textBox_h = new System.Windows.Forms.TextBox();
            this.label_h = new System.Windows.Forms.Label();
            this.labelFunctions = new System.Windows.Forms.Label();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBox_x0 = new System.Windows.Forms.TextBox();
            this.label_t0 = new System.Windows.Forms.Label();
            this.textBox_xmax = new System.Windows.Forms.TextBox();
            this.label_tmax = new System.Windows.Forms.Label();
            this.textBox_xmin = new System.Windows.Forms.TextBox();
            this.label_tmin = new System.Windows.Forms.Label();
            this.labelVariable = new System.Windows.Forms.Label();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelName = new System.Windows.Forms.Label();
            this.label_ys0 = new System.Windows.Forms.Label();
            this.label_orderN = new System.Windows.Forms.Label();
            this.textBoxOrderN = new System.Windows.Forms.TextBox();
            this.buttonInitialConditions = new System.Windows.Forms.Button();
            this.dataGridViewOrdersN = new System.Windows.Forms.DataGridView();
            this.FctNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maxOrderColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visibilityColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.labelFctOrdersN = new System.Windows.Forms.Label();
            this.buttonMatrixA = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxFunctionsYGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxVariableTGreek = new MVDgl.MVControlTextBoxGreek();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOrdersN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxSteps
            // 
            this.textBoxSteps.Enabled = false;
            this.textBoxSteps.Location = new System.Drawing.Point(126, 433);
            this.textBoxSteps.MaxLength = 64;
            this.textBoxSteps.Name = "textBoxSteps";
            this.textBoxSteps.Size = new System.Drawing.Size(108, 20);
            this.textBoxSteps.TabIndex = 17;
            // 
            // labelSteps
            // 
            this.labelSteps.AutoSize = true;
            this.labelSteps.Location = new System.Drawing.Point(28, 436);
            this.labelSteps.Name = "labelSteps";
            this.labelSteps.Size = new System.Drawing.Size(46, 13);
            this.labelSteps.TabIndex = 16;
            this.labelSteps.Text = "Schritte:";
            // 
            // buttonMethods
            // 
            this.buttonMethods.Location = new System.Drawing.Point(94, 501);
            this.buttonMethods.Name = "buttonMethods";
            this.buttonMethods.Size = new System.Drawing.Size(110, 23);
            this.buttonMethods.TabIndex = 25;
            this.buttonMethods.Text = "Verfahren...";
            this.buttonMethods.UseVisualStyleBackColor = true;
            this.buttonMethods.Click += new System.EventHandler(this.buttonMethods_Click);
            // 
            // textBox_h
            // 
            this.textBox_h.Location = new System.Drawing.Point(126, 407);
            this.textBox_h.MaxLength = 64;
            this.textBox_h.Name = "textBox_h";
            this.textBox_h.Size = new System.Drawing.Size(108, 20);
            this.textBox_h.TabIndex = 15;
            this.textBox_h.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // label_h
            // 
            this.label_h.AutoSize = true;
            this.label_h.Location = new System.Drawing.Point(28, 410);
            this.label_h.Name = "label_h";
            this.label_h.Size = new System.Drawing.Size(16, 13);
            this.label_h.TabIndex = 14;
            this.label_h.Text = "h:";
            // 
            // labelFunctions
            // 
            this.labelFunctions.AutoSize = true;
            this.labelFunctions.Location = new System.Drawing.Point(28, 129);
            this.labelFunctions.Name = "labelFunctions";
            this.labelFunctions.Size = new System.Drawing.Size(63, 13);
            this.labelFunctions.TabIndex = 3;
            this.labelFunctions.Text = "Funktionen:";
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(347, 501);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(110, 23);
            this.buttonGraphics.TabIndex = 27;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // buttonCalculator
            // 
            this.buttonCalculator.Location = new System.Drawing.Point(382, 353);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(75, 23);
            this.buttonCalculator.TabIndex = 18;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(347, 478);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 26;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(332, 546);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(140, 23);
            this.buttonOk.TabIndex = 31;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(79, 546);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(140, 23);
            this.buttonCancel.TabIndex = 30;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // textBox_x0
            // 
            this.textBox_x0.Location = new System.Drawing.Point(370, 407);
            this.textBox_x0.MaxLength = 64;
            this.textBox_x0.Name = "textBox_x0";
            this.textBox_x0.Size = new System.Drawing.Size(87, 20);
            this.textBox_x0.TabIndex = 22;
            this.textBox_x0.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // label_t0
            // 
            this.label_t0.AutoSize = true;
            this.label_t0.Location = new System.Drawing.Point(302, 411);
            this.label_t0.Name = "label_t0";
            this.label_t0.Size = new System.Drawing.Size(19, 13);
            this.label_t0.TabIndex = 21;
            this.label_t0.Text = "t0:";
            // 
            // textBox_xmax
            // 
            this.textBox_xmax.Location = new System.Drawing.Point(126, 381);
            this.textBox_xmax.MaxLength = 64;
            this.textBox_xmax.Name = "textBox_xmax";
            this.textBox_xmax.Size = new System.Drawing.Size(108, 20);
            this.textBox_xmax.TabIndex = 13;
            this.textBox_xmax.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // label_tmax
            // 
            this.label_tmax.AutoSize = true;
            this.label_tmax.Location = new System.Drawing.Point(28, 384);
            this.label_tmax.Name = "label_tmax";
            this.label_tmax.Size = new System.Drawing.Size(38, 13);
            this.label_tmax.TabIndex = 12;
            this.label_tmax.Text = "t_max:";
            // 
            // textBox_xmin
            // 
            this.textBox_xmin.Location = new System.Drawing.Point(126, 355);
            this.textBox_xmin.MaxLength = 64;
            this.textBox_xmin.Name = "textBox_xmin";
            this.textBox_xmin.Size = new System.Drawing.Size(108, 20);
            this.textBox_xmin.TabIndex = 11;
            this.textBox_xmin.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // label_tmin
            // 
            this.label_tmin.AutoSize = true;
            this.label_tmin.Location = new System.Drawing.Point(28, 358);
            this.label_tmin.Name = "label_tmin";
            this.label_tmin.Size = new System.Drawing.Size(35, 13);
            this.label_tmin.TabIndex = 10;
            this.label_tmin.Text = "t_min:";
            // 
            // labelVariable
            // 
            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(28, 158);
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(81, 13);
            this.labelVariable.TabIndex = 5;
            this.labelVariable.Text = "Veränderliche t:";
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(397, 57);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 29;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(397, 28);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 28;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(126, 28);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(224, 21);
            this.comboBoxName.TabIndex = 2;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(28, 31);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Name:";
            // 
            // label_ys0
            // 
            this.label_ys0.AutoSize = true;
            this.label_ys0.Location = new System.Drawing.Point(302, 437);
            this.label_ys0.Name = "label_ys0";
            this.label_ys0.Size = new System.Drawing.Size(30, 13);
            this.label_ys0.TabIndex = 23;
            this.label_ys0.Text = "y(t0):";
            // 
            // label_orderN
            // 
            this.label_orderN.AutoSize = true;
            this.label_orderN.Location = new System.Drawing.Point(302, 383);
            this.label_orderN.Name = "label_orderN";
            this.label_orderN.Size = new System.Drawing.Size(60, 13);
            this.label_orderN.TabIndex = 19;
            this.label_orderN.Text = "Ordnung n:";
            // 
            // textBoxOrderN
            // 
            this.textBoxOrderN.Enabled = false;
            this.textBoxOrderN.Location = new System.Drawing.Point(370, 380);
            this.textBoxOrderN.MaxLength = 64;
            this.textBoxOrderN.Name = "textBoxOrderN";
            this.textBoxOrderN.Size = new System.Drawing.Size(87, 20);
            this.textBoxOrderN.TabIndex = 20;
            // 
            // buttonInitialConditions
            // 
            this.buttonInitialConditions.Location = new System.Drawing.Point(370, 431);
            this.buttonInitialConditions.Name = "buttonInitialConditions";
            this.buttonInitialConditions.Size = new System.Drawing.Size(87, 23);
            this.buttonInitialConditions.TabIndex = 24;
            this.buttonInitialConditions.Text = "Anfangsbed.";
            this.buttonInitialConditions.UseVisualStyleBackColor = true;
            this.buttonInitialConditions.Click += new System.EventHandler(this.buttonInitialConditions_Click);
            // 
            // dataGridViewOrdersN
            // 
            this.dataGridViewOrdersN.AllowUserToAddRows = false;
            this.dataGridViewOrdersN.AllowUserToDeleteRows = false;
            this.dataGridViewOrdersN.AllowUserToResizeColumns = false;
            this.dataGridViewOrdersN.AllowUserToResizeRows = false;
            this.dataGridViewOrdersN.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewOrdersN.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FctNameColumn,
            this.maxOrderColumn,
            this.visibilityColumn});
            this.dataGridViewOrdersN.Location = new System.Drawing.Point(126, 183);
            this.dataGridViewOrdersN.MultiSelect = false;
            this.dataGridViewOrdersN.Name = "dataGridViewOrdersN";
            this.dataGridViewOrdersN.RowHeadersVisible = false;
            this.dataGridViewOrdersN.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewOrdersN.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewOrdersN.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewOrdersN.RowTemplate.Height = 20;
            this.dataGridViewOrdersN.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewOrdersN.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewOrdersN.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewOrdersN.Size = new System.Drawing.Size(206, 98);
            this.dataGridViewOrdersN.TabIndex = 8;
            this.dataGridViewOrdersN.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOrdersN_CellEndEdit);
            this.dataGridViewOrdersN.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVDglSystemGewForm_KeyDown);
            // 
            // FctNameColumn
            // 
            this.FctNameColumn.FillWeight = 96.55173F;
            this.FctNameColumn.HeaderText = "Funktion";
            this.FctNameColumn.MaxInputLength = 48;
            this.FctNameColumn.Name = "FctNameColumn";
            this.FctNameColumn.ReadOnly = true;
            this.FctNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.FctNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.FctNameColumn.Width = 75;
            // 
            // maxOrderColumn
            // 
            this.maxOrderColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.maxOrderColumn.FillWeight = 103.4483F;
            this.maxOrderColumn.HeaderText = "Ordnung";
            this.maxOrderColumn.MaxInputLength = 12;
            this.maxOrderColumn.Name = "maxOrderColumn";
            this.maxOrderColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.maxOrderColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // visibilityColumn
            // 
            this.visibilityColumn.HeaderText = "visible";
            this.visibilityColumn.Name = "visibilityColumn";
            this.visibilityColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.visibilityColumn.Width = 50;
            // 
            // labelFctOrdersN
            // 
            this.labelFctOrdersN.AutoSize = true;
            this.labelFctOrdersN.Location = new System.Drawing.Point(28, 186);
            this.labelFctOrdersN.Name = "labelFctOrdersN";
            this.labelFctOrdersN.Size = new System.Drawing.Size(88, 13);
            this.labelFctOrdersN.TabIndex = 7;
            this.labelFctOrdersN.Text = "max. Ordnungen:";
            // 
            // buttonMatrixA
            // 
            this.buttonMatrixA.Image = ((System.Drawing.Image)(resources.GetObject("buttonMatrixA.Image")));
            this.buttonMatrixA.Location = new System.Drawing.Point(126, 304);
            this.buttonMatrixA.Name = "buttonMatrixA";
            this.buttonMatrixA.Size = new System.Drawing.Size(108, 25);
            this.buttonMatrixA.TabIndex = 9;
            this.buttonMatrixA.UseVisualStyleBackColor = true;
            this.buttonMatrixA.Click += new System.EventHandler(this.buttonMatrixA_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(31, 307);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(56, 25);
            this.pictureBox2.TabIndex = 68;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(126, 77);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(265, 30);
            this.pictureBox1.TabIndex = 56;
            this.pictureBox1.TabStop = false;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(126, 125);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(169, 23);
            this.elementHost3.TabIndex = 4;
            this.elementHost3.Text = "elementHost3";
            this.elementHost3.Child = this.textBoxFunctionsYGreek;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(126, 154);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(169, 23);
            this.elementHost2.TabIndex = 6;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxVariableTGreek;
            // 
            // MVFormDglSystemGew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 591);
            this.Controls.Add(this.buttonMatrixA);
            this.Controls.Add(this.labelFctOrdersN);
            this.Controls.Add(this.dataGridViewOrdersN);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.buttonInitialConditions);
            this.Controls.Add(this.textBoxOrderN);
            this.Controls.Add(this.label_orderN);
            this.Controls.Add(this.label_ys0);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxSteps);
            this.Controls.Add(this.labelSteps);
            this.Controls.Add(this.buttonMethods);
            this.Controls.Add(this.textBox_h);
            this.Controls.Add(this.label_h);
            this.Controls.Add(this.elementHost3);
            this.Controls.Add(this.labelFunctions);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBox_x0);
            this.Controls.Add(this.label_t0);
            this.Controls.Add(this.textBox_xmax);
            this.Controls.Add(this.label_tmax);
            this.Controls.Add(this.textBox_xmin);
            this.Controls.Add(this.label_tmin);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelName);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(533, 630);
            this.MinimumSize = new System.Drawing.Size(533, 630);
            this.Name = "MVFormDglSystemGew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gewöhnliche Dgl.-Systeme";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVDglSystemGewForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOrdersN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code

        #region Variables

        /// <summary>
        /// Shared with the caller and not copied; used for the graphics page, the scalar list and
        /// child dialogs.
        /// </summary>
        private MVModel pOrgModel;                  //Pointer-Ziel für Model
        /// <summary>
        /// Caller's plot list, overwritten only in buttonOk_Click.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;    //Pointer-Ziel für PlotList
        private List<MCScalar> pOrgScalarList;      //Pointer-Ziel ScalarList

        /// <summary>
        /// Working copies of the plots; everything shown and edited in the dialog lives here until
        /// ok.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// Working copies of the model scalars, used by the calculator and by the name-clash
        /// warnings.
        /// </summary>
        private List<MCScalar> localScalarList;
        /// <summary>
        /// Set by add and delete; decides whether ok reports DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged;
        private List<MVAddDglFct> checkedAddFctList;    //Liste der überlagerten Plot-Funktionen
        private List<string> checkedGraphicsList;   //Liste der Grafiken

        /// <summary>
        /// Outlives grid rebuilds so that orders and visibility can be restored by function name.
        /// </summary>
        private List<MVDglSysGew.MVDglSysFct> mvMemDglSysFctList;   //Memory-List
        /// <summary>
        /// Function and order layout at the moment A was built; isMatrixAUpToDate compares it
        /// position by position.
        /// </summary>
        private List<MVDglSysGew.MVDglSysFct> correspondingADglSysFctList; //Kopie für Unterscheidung, ob Änderungen gemacht wurden.
        /// <summary>
        /// n by n matrix created by buttonMatrixA_Click with ones on the superdiagonal inside each
        /// function block.
        /// </summary>
        private MCMat A;  // Art y1(n) -> 0*y1(n-1) + 1*y1(n) + 0*y1(n+1) etc. (banded matrix)
        /// <summary>
        /// n by 1 vector, rebuilt together with A.
        /// </summary>
        private MCMat rt;   //r(t)
        /// <summary>
        /// Per-function initial values, set by fillData or the initial-conditions dialog and reused
        /// by name when y0 arrays are rebuilt.
        /// </summary>
        private List<MVDglSysGew.MVDglSysFct> ydStartList;
        private List<MVDglMethod> mvMethodList;         //Liste der Gew. Dgl. Verfahren.

        //Hilfsobjekte
        private MCExpressionEval mcExpressionEval;      //für Expression.
        /// <summary>
        /// Supplies the default method type preselected in the constructor.
        /// </summary>
        private MVOptions mvOpt;                        //mvDgl-Options-Objekt.
        //Konstanten
        private const int Const_ColumnSysFctName = 0;       //DataGridView-Spaltbezeichnung.
        /// <summary>
        /// Column indexes must match the column order added in InitializeComponent: name, order,
        /// visible.
        /// </summary>
        private const int Const_ColumnSysFctOrderN = 1;     //DataGridView-Spaltbezeichnung.
        private const int Const_ColumnSysFctVisible = 2;    //DataGridView-Spaltbezeichnung.
        /// <summary>
        /// Maximum text length of the function-name field.
        /// </summary>
        private const int Const_greekFunctionsFieldMaxLength = 2048; //Anzahl der validen Zeichen.

        private const int MVSTEPS_MIN = 1;      //Schritte-Minimum.
        /// <summary>
        /// Bounds on the step count checked in validationCheck.
        /// </summary>
        private const int MVSTEPS_MAX = 5000;   //Schritte-Maximum.
        private const int Const_MinSingleDglOrderN = 1;     //Minimum Ordnung Einzel-Dgl.
        /// <summary>
        /// Allowed order of a single function, checked in the grid edit handler, in both
        /// validations and as the reset value.
        /// </summary>
        private const int Const_MaxSingleDglOrderN = 10;    //Maximum Ordnung Einzel-Dgl.
        private const int Const_MinSystemOrderN = 1;        //Minimum Ordnung Dgl.-System-Dgl.
        /// <summary>
        /// Upper bound on the total number of components, checked while building initial values and
        /// in validationCheck.
        /// </summary>
        private const int Const_MaxSystemOrderN = 200;      //Maximum Ordnung Dgl.-System-Dgl.
        #endregion Variables

        #region MyControls
        /// <summary>
        /// Read-only display of the step count computed in textBoxXMinXMaxHOrX0_TextChanged.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSteps;
        private System.Windows.Forms.Label labelSteps;
        private System.Windows.Forms.Button buttonMethods;
        private System.Windows.Forms.TextBox textBox_h;
        private System.Windows.Forms.Label label_h;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        /// <summary>
        /// Hosted WPF control whose text is the only source of function names parsed by
        /// rxUserSymbol.
        /// </summary>
        private MVControlTextBoxGreek textBoxFunctionsYGreek;
        private System.Windows.Forms.Label labelFunctions;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        /// <summary>
        /// Hosted WPF control holding the independent variable name, limited to 16 characters.
        /// </summary>
        private MVControlTextBoxGreek textBoxVariableTGreek;
        private Button buttonGraphics;
        private Button buttonCalculator;
        private CheckBox checkBoxVisible;
        private Button buttonOk;
        private Button buttonCancel;
        private TextBox textBox_x0;
        private Label label_t0;
        private TextBox textBox_xmax;
        private Label label_tmax;
        private TextBox textBox_xmin;
        private Label label_tmin;
        private Label labelVariable;
        private Button buttonDelete;
        private Button buttonAdd;
        private ComboBox comboBoxName;
        private Label labelName;
        private System.ComponentModel.IContainer components;
        #endregion
        private PictureBox pictureBox1;
        private Label label_ys0;
        private Label label_orderN;
        /// <summary>
        /// Read-only display of the total order, that is, the sum of the grid orders.
        /// </summary>
        private TextBox textBoxOrderN;
        private Button buttonInitialConditions;
        private PictureBox pictureBox2;
        /// <summary>
        /// One row per function name, holding its name (read-only), its order and its visibility
        /// flag.
        /// </summary>
        private DataGridView dataGridViewOrdersN;
        private Label labelFctOrdersN;
        private Button buttonMatrixA;
        private DataGridViewTextBoxColumn FctNameColumn;
        private DataGridViewTextBoxColumn maxOrderColumn;
        private DataGridViewCheckBoxColumn visibilityColumn;
    }
}
