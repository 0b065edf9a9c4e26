/*
 * Edits the second-order linear differential equations of a model and keeps every change in
 * working copies until OK. The constructor copies the model's scalars and plots into local lists,
 * picks a default method and fills the name box. Choosing a name loads that plot through fillData
 * into the fields and into the three editable lists. "setzen" then runs getDataItem,
 * validationCheck and setDataItem in that order. "löschen" works on the working list, and OK hands
 * that list to the caller through takeOverPlotList. dialogDataChanged records whether anything was
 * set or deleted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl
{
    /// <summary>
    /// Dialog for linear ordinary differential equations of 2nd order s(x)*y''+p(x)*y'+q(x)*y=r(x).
    /// All edits go to copies of the model's plots and scalars. The caller's plot list is only
    /// rewritten on OK, so Cancel or Escape leaves the originals untouched.
    /// </summary>
    public class MVFormDgl2Gew : Form
    {
        /// <summary>
        /// Supplies the scalar list, the name of the current graphics page and the list of all
        /// graphics pages.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// The caller's own list object. Only takeOverPlotList changes its contents.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// Read once in the constructor to build the local copies. It may be null, which the copy
        /// loop allows for.
        /// </summary>
        private List<MCScalar> pOrgScalarList;

        /// <summary>
        /// Working copies that the name box, setDataItem and the delete button act on.
        /// takeOverPlotList hands them to the caller.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// Copies of the model's constants, used only by validationCheck to find names that clash.
        /// </summary>
        private List<MCScalar> localScalarList;

        /// <summary>
        /// Set by setDataItem and by the delete button. takeOverPlotList returns it, and it decides
        /// whether OK closes with DialogResult.OK.
        /// </summary>
        private Boolean dialogDataChanged;

        /// <summary>
        /// Additional functions, graphics pages and methods of the definition being edited.
        /// fillData replaces them, the sub-dialogs change them, getDataItem copies them.
        /// </summary>
        private List<MVAddDglFct> checkedAddFctList;
        /// <summary>
        /// Starts as the current page only. It is passed to MVFormPlotGraphics, which changes this
        /// same list object.
        /// </summary>
        private List<String> checkedGraphicsList;
        /// <summary>
        /// Copies of the numeric methods. buttonMethods_Click replaces the whole list when that
        /// dialog ends with OK.
        /// </summary>
        private List<MVDglMethod> mvMethodList;

        /// <summary>
        /// Inclusive bounds for the step count that validationCheck enforces. For example, 5000
        /// steps pass and 5001 fail.
        /// </summary>
        private const Int32 MVSTEPS_MIN = 1;
        private const Int32 MVSTEPS_MAX = 5000;

        /// <summary>
        /// Built on the model's own scalar list, not on the local copies, and shared by every
        /// number field of the dialog.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// plotName, when given, picks the definition shown first. Otherwise the first entry that
        /// is not the separator is picked.
        /// </summary>
        public MVFormDgl2Gew(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, String plotName = null)
        {
            // Must run first, because the code below writes into the controls and
            // InitializeComponent wires the TextChanged handlers that these writes fire.
            InitializeComponent();

            // Loads the icon as an embedded resource found through this type.
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            // Kept as a reference. Only the copies in localScalarList are compared against during
            // validation.
            this.pOrgScalarList = this.pOrgModel.mcScalarList;

            this.localPlotList = new List<MVSinglePlot>();
            this.localScalarList = new List<MCScalar>();

            this.dialogDataChanged = false;

            // Number fields may use the model's constants, e.g. "g*sqrt(3)/2".
            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            // getCopy keeps later edits away from the model's originals.
            if (this.pOrgScalarList != null)
                foreach (MCScalar sc in this.pOrgScalarList) this.localScalarList.Add(sc.getCopy());

            if (this.pOrgPlotList != null)
                foreach (MVSinglePlot sp in this.pOrgPlotList) this.localPlotList.Add(sp.getCopy());

            this.checkedAddFctList = new List<MVAddDglFct>();
            // A new dialog assigns new definitions to the page currently shown.
            this.checkedGraphicsList = new List<String> { this.pOrgModel.mvGraphics.name };

            // The default method comes from the options. If none matches, the list stays empty.
            this.mvMethodList = new List<MVDglMethod>();
            // The type comes from the main options and is looked up in the global method list.
            MVDglMethod.MVMethodType defaultType = MVOptions.getMainOptionElement().mvDgl2MethodType;
            MVDglMethod tMethod = MVVarious.mvDglMethodList.Find(x => x.mvMethodType == defaultType);
            // A copy is stored, so editing methods never changes the global list.
            if (tMethod != null) this.mvMethodList.Add(tMethod.getCopy());

            // Fills the name box before anything is selected, so nothing is restored at this
            // point.
            this.updateComboBoxName();

            // These writes fire textBoxXorY_TextChanged, which brings the labels in step with the
            // default names.
            this.textBoxVariableX.Text = "x"; // Default
            this.textBoxFunctionY.Text = "y"; // Default

            // Selecting an item loads the plot into the fields. Index 0 is the separator when no
            // definition belongs to the current page; then the first one of another page is taken.
            if (this.comboBoxName.Items.Count > 0)
            {
                // A null plotName gives a null length, and the comparison is then false.
                // updateComboBoxName always adds the separator, so the Items.Count check above
                // always passes.
                if (plotName?.Length > 0)
                    this.comboBoxName.SelectedItem = plotName;
                else if (String.Compare(this.comboBoxName.Items[0].ToString(), MVExpression.Const_ComboBoxSeparator) != 0)
                    this.comboBoxName.SelectedIndex = 0;
                else if (this.comboBoxName.Items.Count > 1)
                    this.comboBoxName.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// First the definitions on the current graphics page, then the separator, then those on
        /// other pages. Only plots where isDgl2Gew is true are listed.
        /// </summary>
        private void updateComboBoxName()
        {
            // Saved so the same name is selected again after the rebuild. Setting it back fires
            // the selection handler.
            String currentText = (String)this.comboBoxName.SelectedItem;

            this.comboBoxName.Items.Clear();
            // First group: 2nd-order definitions already assigned to the page shown.
            foreach (MVSinglePlot sp in this.localPlotList)
                if (sp.isDgl2Gew() && sp.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                    this.comboBoxName.Items.Add(sp.name);

            // Added even when both groups are empty, which keeps at least one item in the box.
            this.comboBoxName.Items.Add(MVExpression.Const_ComboBoxSeparator);

            // Second group: 2nd-order definitions assigned only to other pages.
            foreach (MVSinglePlot sp in this.localPlotList)
                if (sp.isDgl2Gew() && !sp.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                    this.comboBoxName.Items.Add(sp.name);

            // Restoring the selection reloads the fields through
            // comboBoxName_SelectedIndexChanged.
            this.comboBoxName.SelectedItem = currentText;
        }

        /// <summary>
        /// Loads a stored definition into the fields. The list members are copied, so the
        /// sub-dialogs do not change the stored plot before "setzen".
        /// </summary>
        private void fillData(MVDgl2Gew mvDgl2Def)
        {
            // A missing function object shows as an empty field.
            this.textBox_sx.Text = mvDgl2Def.mcDglFct_sx?.fctStr ?? String.Empty;
            this.textBox_px.Text = mvDgl2Def.mcDglFct_px?.fctStr ?? String.Empty;
            this.textBox_qx.Text = mvDgl2Def.mcDglFct_qx?.fctStr ?? String.Empty;
            this.textBox_rx.Text = mvDgl2Def.mcDglFct_rx?.fctStr ?? String.Empty;
            // Writing the names fires textBoxXorY_TextChanged, and writing xmin, xmax, h and x0
            // below fires the step count update.
            this.textBoxFunctionY.Text = mvDgl2Def.mcYFct?.name ?? String.Empty;
            this.textBoxVariableX.Text = mvDgl2Def.variable;

            this.textBox_xmin.Text = MVExpression.getValueString(mvDgl2Def.xmin);
            this.textBox_xmax.Text = MVExpression.getValueString(mvDgl2Def.xmax);
            this.textBox_h.Text = MVExpression.getValueString(mvDgl2Def.h);
            this.textBox_x0.Text = MVExpression.getValueString(mvDgl2Def.x0);
            // Index 0 holds y(x0) and index 1 holds y'(x0), the same layout getDataItem writes. A
            // short or missing array leaves the field empty.
            this.textBox_y0.Text = mvDgl2Def.y0?.Length > 0 && mvDgl2Def.y0[0] != null ? MVExpression.getValueString(mvDgl2Def.y0[0]) : String.Empty;
            this.textBox_yd0.Text = mvDgl2Def.y0?.Length > 1 && mvDgl2Def.y0[1] != null ? MVExpression.getValueString(mvDgl2Def.y0[1]) : String.Empty;

            this.checkBoxVisible.Checked = mvDgl2Def.visible;

            this.checkedAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct af in mvDgl2Def.mvAddFctList) this.checkedAddFctList.Add(af.getCopy() as MVAddDglFct);

            // A new list, so the graphics dialog edits the dialog's copy and not the stored plot's
            // list.
            this.checkedGraphicsList = new List<String>(mvDgl2Def.mvGraphicNamesList);

            // Copied for the same reason, so the methods dialog cannot reach the stored plot.
            this.mvMethodList = new List<MVDglMethod>();
            foreach (MVDglMethod m in mvDgl2Def.mvMethodList) this.mvMethodList.Add(m.getCopy());
        }

        /// <summary>
        /// Reads every field and collects all parse errors in rc_Str. The object is returned even
        /// when rc_Str is not empty, so callers must check rc_Str first.
        /// </summary>
        private MVDgl2Gew getDataItem(out String rc_Str)
        {
            // The code below writes straight into mcYFct, the four function objects and y0. It
            // therefore depends on a fresh MVDgl2Gew already holding them.
            MVDgl2Gew localMVDef = new MVDgl2Gew();
            rc_Str = String.Empty;

            // The name comes from the editable box text, so a typed new name leads setDataItem to
            // add a plot instead of updating one.
            localMVDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
            // Must be set before the start values are built, because getDiff_N_name forms their
            // names from the function name.
            localMVDef.mcYFct.name = MVExpression.getPreparedNameString(this.textBoxFunctionY.Text);
            localMVDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableX.Text);

            localMVDef.mcDglFct_sx.fctStr = MVExpression.prepareForProcessing(this.textBox_sx.Text);
            localMVDef.mcDglFct_px.fctStr = MVExpression.prepareForProcessing(this.textBox_px.Text);
            localMVDef.mcDglFct_qx.fctStr = MVExpression.prepareForProcessing(this.textBox_qx.Text);
            localMVDef.mcDglFct_rx.fctStr = MVExpression.prepareForProcessing(this.textBox_rx.Text);

            MVExpression.RCDouble rc;
            // Every field is parsed even after an earlier one fails, and each failure adds one
            // line. For example, an invalid xmin and an empty h give two lines naming xMin and
            // Schrittweite h.
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out localMVDef.xmin, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- xMin \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out localMVDef.xmax, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- xMax \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out localMVDef.h, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- Schrittweite h \t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out localMVDef.x0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- x0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            // The start values go into locals first and become scalars below.
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_y0.Text, out Double dY0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- y(x0) \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_yd0.Text, out Double dYd0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- y'(x0) \t\t- ErrorCode [" + rc.ToString() + "]\r\n";

            // The start values carry the names of y and y' under the current function name.
            localMVDef.y0[0] = new MCScalar(localMVDef.getDiff_N_name(0), dY0, MCScalar.MCScalarType.INTERMEDIATE);
            localMVDef.y0[1] = new MCScalar(localMVDef.getDiff_N_name(1), dYd0, MCScalar.MCScalarType.INTERMEDIATE);

            localMVDef.visible = this.checkBoxVisible.Checked;

            // Copied again, so the stored definition and the dialog never share list objects.
            localMVDef.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct af in this.checkedAddFctList) localMVDef.mvAddFctList.Add(af.getCopy() as MVAddDglFct);

            localMVDef.mvGraphicNamesList = new List<String>(this.checkedGraphicsList);

            localMVDef.mvMethodList = new List<MVDglMethod>();
            foreach (MVDglMethod m in this.mvMethodList) localMVDef.mvMethodList.Add(m.getCopy());

            // The heading is added only when at least one field failed.
            if (rc_Str.Length > 0) rc_Str = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n" + rc_Str;

            return localMVDef;
        }

        /// <summary>
        /// The methods dialog only needs the names; empty fields fall back to "tmp", "y" and "x".
        /// </summary>
        private MVDgl2Gew getOnlyNecessaryDataForMethods()
        {
            // Nothing numeric is parsed here, so the methods dialog opens even while number fields
            // are invalid.
            MVDgl2Gew localMVDef = new MVDgl2Gew();
            String name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
            String yName = MVExpression.getPreparedNameString(this.textBoxFunctionY.Text);
            String xName = MVExpression.getPreparedNameString(this.textBoxVariableX.Text);
            localMVDef.name = name.Length > 0 ? name : "tmp";
            localMVDef.mcYFct.name = yName.Length > 0 ? yName : "y";
            localMVDef.variable = xName.Length > 0 ? xName : "x";
            return localMVDef;
        }

        /// <summary>
        /// Checks in two stages. Hard errors are shown and return false. Afterwards, name clashes
        /// with constants are only warnings, and the user may go on by answering Yes.
        /// </summary>
        private Boolean validationCheck(MVDgl2Gew mvDgl2Def, out String rc_Str)
        {
            rc_Str = String.Empty;

            // The isValid helpers append their messages to rc_Str through ref.
            MVExpression.isValidPlotName(mvDgl2Def.name, ref rc_Str);

            // Tested after prepareForProcessing, so the test applies to the prepared text.
            if (mvDgl2Def.mcDglFct_sx.fctStr.Length == 0) rc_Str += "- Keine Funktion s(x)!\r\n";
            if (mvDgl2Def.mcDglFct_px.fctStr.Length == 0) rc_Str += "- Keine Funktion p(x)!\r\n";
            if (mvDgl2Def.mcDglFct_qx.fctStr.Length == 0) rc_Str += "- Keine Funktion q(x)!\r\n";
            if (mvDgl2Def.mcDglFct_rx.fctStr.Length == 0) rc_Str += "- Keine Funktion r(x)!\r\n";

            MVExpression.isValidName(mvDgl2Def.mcYFct.name, ref rc_Str, "Funktion y");
            MVExpression.isValidName(mvDgl2Def.variable, ref rc_Str, "Variable x");

            // String.Compare without options is case-sensitive, so "x" and "X" do not clash.
            if (String.Compare(mvDgl2Def.mcYFct.name, mvDgl2Def.variable) == 0)
                rc_Str += "- Funktions- und Variablen-Name [" + mvDgl2Def.variable + "] sind identisch!\r\n";

            // Starts at 1 because index 0, the function name itself, is checked just above.
            for (Int32 i = 1; i <= mvDgl2Def.nth_order; i++)
                if (String.Compare(mvDgl2Def.getDiff_N_name(i), mvDgl2Def.variable) == 0)
                    rc_Str += "- Ableitungs- und Variablen-Name [" + mvDgl2Def.variable + "] sind identisch!\r\n";

            // Equal bounds are not flagged here.
            if (mvDgl2Def.xmin > mvDgl2Def.xmax)
                rc_Str += "- Minimum xmin größer als Maximum xmax!\r\n";

            if (mvDgl2Def.h <= 0)
                rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";

            // steps is derived by MVDgl2Gew from h, x0, xmin and xmax.
            if (mvDgl2Def.steps < MVSTEPS_MIN || mvDgl2Def.steps > MVSTEPS_MAX)
                rc_Str += "- Schritte (mit h, x0, xmin und xmax definiert) nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";

            if (mvDgl2Def.mvGraphicNamesList == null)
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";

            // Hard errors end the check before any clash warnings are gathered.
            if (rc_Str.Length > 0)
            {
                // Bei "Hard-Error" aussteigen...
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                return false;
            }

            // Stehen schon global definierte Konstanten im Weg?
            MCScalar localScalar = new MCScalar(mvDgl2Def.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            if (this.localScalarList.Contains(localScalar))
                rc_Str += "- Die Variable [" + localScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";

            // Covers nth_order + 1 names: the function at index 0 and each of its derivatives.
            for (Int32 i = 0; i < mvDgl2Def.nth_order + 1; i++)
            {
                localScalar.name = mvDgl2Def.getDiff_N_name(i);
                if (this.localScalarList.Contains(localScalar))
                    rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + localScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
            }

            // No, Cancel or closing the box all return false. Only Yes goes on.
            if (rc_Str.Length > 0)
                if (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str + "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?",
                    "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                    return false;

            return true;
        }

        /// <summary>
        /// Puts a checked definition into the working list: a 2nd-order equation of the same name
        /// is updated in place (keeping its pen and legend), a plot of another type with that name
        /// is replaced, otherwise it is added while fewer than 300 plots exist. Returns false only
        /// when the limit stops it.
        /// </summary>
        private Boolean setDataItem(MVDgl2Gew localMVDef)
        {
            // Matches the exact name against plots of any type.
            MVSinglePlot tmpPlot = this.localPlotList.Find(x => String.Compare(x.name, localMVDef.name) == 0);
            if (tmpPlot?.isDgl2Gew() == true)
            {
                // The old pen and legend go into the new definition before it is copied onto the
                // stored plot. Reversing the order would overwrite the look with defaults.
                tmpPlot.mvPen.copyTo(localMVDef.mvPen);
                tmpPlot.mvLegend.copyTo(localMVDef.mvLegend);
                // Updates the stored object in place, so it keeps its position in the list.
                localMVDef.copyTo((MVDgl2Gew)tmpPlot);
            }
            else
            {
                if (tmpPlot != null)
                {
                    // A plot of another type is removed, and the new definition is appended at the
                    // end below.
                    this.localPlotList.Remove(tmpPlot);
                }
                else if (this.localPlotList.Count >= MVModel.Const_MaxPlotsCount)
                {
                    // The button pressed in this message box is not evaluated.
                    MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount.ToString() + "] von Plots ist bereits erreicht! Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    return false;
                }

                // A new definition starts without additional functions and only on the current
                // graphics page.
                localMVDef.mvAddFctList = new List<MVAddDglFct>();
                // Resets the dialog's page selection as well, so pages picked in the graphics
                // dialog before the first "setzen" are dropped.
                this.checkedGraphicsList = new List<String> { this.pOrgModel.mvGraphics.name };
                localMVDef.mvGraphicNamesList = new List<String>(this.checkedGraphicsList);

                // Adds the object itself. getDataItem built it fresh, so nothing else refers to
                // it.
                this.localPlotList.Add(localMVDef);
            }

            // Rebuilds the name box so a new or retyped name shows up in its group.
            this.updateComboBoxName();
            this.dialogDataChanged = true;
            return true;
        }

        /// <summary>
        /// The work of OK: the caller's list object is kept but its contents are replaced by the
        /// working list. Returns true if anything was set or deleted, i.e. the caller must redraw.
        /// </summary>
        private Boolean takeOverPlotList()
        {
            // Clearing and refilling keeps the caller's list instance, so any holder of that
            // reference sees the new contents.
            this.pOrgPlotList.Clear();
            foreach (MVSinglePlot sp in this.localPlotList) this.pOrgPlotList.Add(sp);
            // From here on, the plots belong to the caller's list only.
            this.localPlotList.Clear();
            return this.dialogDataChanged;
        }

        /// <summary>
        /// Keeps the labels in step with the current function and variable names.
        /// </summary>
        private void textBoxXorY_TextChanged(object sender, EventArgs e)
        {
            String y = this.textBoxFunctionY.Text;
            String x = this.textBoxVariableX.Text;
            // For example, y = "u" and x = "t" give "s(t)*u'' + p(t)*u' + q(t)*u = r(t)".
            this.labelEquation.Text = "s(" + x + ")*" + y + "'' + p(" + x + ")*" + y + "' + q(" + x + ")*" + y + " = r(" + x + ")";
            this.label_sx.Text = "s(" + x + ")=";
            this.label_px.Text = "p(" + x + ")=";
            this.label_qx.Text = "q(" + x + ")=";
            this.label_rx.Text = "r(" + x + ")=";
            this.labelY0.Text = y + "(" + x + "0):";
            this.labelYd0.Text = y + "'(" + x + "0):";
        }

        /// <summary>
        /// Recomputes the step count on every edit of xmin, xmax, h or x0. The field stays empty
        /// as long as any of them does not evaluate.
        /// </summary>
        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first, so any return below leaves the field empty.
                this.textBoxSteps.Text = String.Empty;
                // A throwaway object, used only to let MVDgl2Gew compute steps from the four
                // values.
                MVDgl2Gew tmp = new MVDgl2Gew();
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out tmp.xmin, this.mcExpressionEval) != MVExpression.RCDouble.NO_ERROR) return;
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out tmp.xmax, this.mcExpressionEval) != MVExpression.RCDouble.NO_ERROR) return;
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out tmp.h, this.mcExpressionEval) != MVExpression.RCDouble.NO_ERROR) return;
                if (MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out tmp.x0, this.mcExpressionEval) != MVExpression.RCDouble.NO_ERROR) return;
                this.textBoxSteps.Text = tmp.steps.ToString();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null selection becomes an empty name.
                String name = this.comboBoxName.SelectedItem?.ToString() ?? String.Empty;
                // The isDgl2Gew condition is what the cast depends on.
                MVDgl2Gew tmp = (MVDgl2Gew)this.localPlotList.Find(x => String.Compare(x.name, name) == 0 && x.isDgl2Gew());
                if (tmp != null)
                    this.fillData(tmp);
                else if (String.Compare(name, MVExpression.Const_ComboBoxSeparator) != 0)
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog edits checkedGraphicsList itself; "setzen" takes it over.
                String plotName = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
                // Gets the full page list and the current plot name alongside checkedGraphicsList.
                MVFormPlotGraphics grapF = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, plotName, this.checkedGraphicsList);
                grapF.ShowDialog();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void buttonMethods_Click(object sender, EventArgs e)
        {
            try
            {
                // The methods dialog writes into this temporary definition; taken over only on OK.
                MVDgl2Gew localMVDef = this.getOnlyNecessaryDataForMethods();
                // Gets the current method list, and on OK its result is read back from
                // localMVDef.mvMethodList. Cancel keeps the previous list.
                MVFormDglGewVerfahren vF = new MVFormDglGewVerfahren(this.pOrgModel, localMVDef, this.mvMethodList);
                if (vF.ShowDialog() == DialogResult.OK)
                    this.mvMethodList = localMVDef.mvMethodList;
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Deletes the selected definition from the working copy only.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.comboBoxName.SelectedItem == null) return;
                // The probe carries only the name, so the removal relies on MVSinglePlot's
                // equality to find the entry.
                this.localPlotList.Remove(new MVSinglePlot(this.comboBoxName.SelectedItem.ToString()));
                this.updateComboBoxName();
                this.dialogDataChanged = true;
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Parse errors stop the process before validationCheck runs, so its messages only
                // ever describe cleanly read values.
                MVDgl2Gew localMVDef = this.getDataItem(out String rc_Str);
                if (rc_Str.Length > 0)
                {
                    // Bei "Hard-Error" aussteigen...
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }
                // setDataItem runs only after validation passes, or after the user confirms the
                // warnings.
                if (this.validationCheck(localMVDef, out rc_Str))
                    this.setDataItem(localMVDef);
            }
            catch (Exception er)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\nMessage: [" + er.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Kein DialogResult.OK...
            this.localPlotList.Clear();
            this.Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // If nothing was set or deleted, the dialog closes without OK, so the caller can
                // skip redrawing.
                if (this.takeOverPlotList()) this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// KeyPreview is set, so F1 and Escape work from every field.
        /// </summary>
        private void MVFormDgl2Gew_KeyDown(object sender, KeyEventArgs e)
        {
            // Opens the help file's keyword index at this dialog's entry.
            if (e.KeyCode == Keys.F1)
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. 2.Ordnung");
            else if (e.KeyCode == Keys.Escape)
                this.buttonCancel_Click(sender, null);
        }

        #region designer
        private System.ComponentModel.IContainer components = null;
        private Label labelName;
        private ComboBox comboBoxName;
        private Button buttonAdd;
        private Button buttonDelete;
        private Label labelEquation;
        private Label label_sx;
        private TextBox textBox_sx;
        private Label label_px;
        private TextBox textBox_px;
        private Label label_qx;
        private TextBox textBox_qx;
        private Label label_rx;
        private TextBox textBox_rx;
        private Label labelFunction;
        private TextBox textBoxFunctionY;
        private Label labelVariable;
        private TextBox textBoxVariableX;
        private Label labelXMin;
        private TextBox textBox_xmin;
        private Label labelXMax;
        private TextBox textBox_xmax;
        private Label labelH;
        private TextBox textBox_h;
        private Label labelSteps;
        private TextBox textBoxSteps;
        private Label labelX0;
        private TextBox textBox_x0;
        private Label labelY0;
        private TextBox textBox_y0;
        private Label labelYd0;
        private TextBox textBox_yd0;
        private Button buttonMethods;
        private CheckBox checkBoxVisible;
        private Button buttonGraphics;
        private Button buttonCancel;
        private Button buttonOk;

        /// <summary>
        /// Standard designer disposal of the components container.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private static Label newLabel(String text, Int32 x, Int32 y)
        {
            return new Label { AutoSize = true, Location = new System.Drawing.Point(x, y), Text = text };
        }

        private static TextBox newTextBox(Int32 x, Int32 y, Int32 width, Int32 tabIndex)
        {
            // Every text box defaults to 64 characters. InitializeComponent raises this for the
            // four function fields and lowers it for the two name fields.
            return new TextBox { Location = new System.Drawing.Point(x, y), MaxLength = 64, Size = new System.Drawing.Size(width, 20), TabIndex = tabIndex };
        }

        private static Button newButton(String text, Int32 x, Int32 y, Int32 width, Int32 tabIndex, EventHandler click)
        {
            Button b = new Button { Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(width, 23), TabIndex = tabIndex, Text = text, UseVisualStyleBackColor = true };
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Builds the controls in tab order and wires every event handler. The Steps box is
        /// disabled because it only shows the computed count, and KeyPreview lets the form see F1
        /// and Escape first.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.labelName = newLabel("Name:", 30, 32);
            this.comboBoxName = new ComboBox { FormattingEnabled = true, Location = new System.Drawing.Point(97, 29), MaxLength = 48, Size = new System.Drawing.Size(224, 21), TabIndex = 0 };
            this.comboBoxName.SelectedIndexChanged += new EventHandler(this.comboBoxName_SelectedIndexChanged);
            this.buttonAdd = newButton("setzen", 368, 29, 75, 22, this.buttonAdd_Click);
            this.buttonDelete = newButton("löschen", 368, 58, 75, 23, this.buttonDelete_Click);

            this.labelEquation = newLabel("s(x)*y'' + p(x)*y' + q(x)*y = r(x)", 97, 92);
            this.label_sx = newLabel("s(x)=", 30, 120);
            this.textBox_sx = newTextBox(97, 117, 346, 1);
            this.label_px = newLabel("p(x)=", 30, 146);
            this.textBox_px = newTextBox(97, 143, 346, 2);
            this.label_qx = newLabel("q(x)=", 30, 172);
            this.textBox_qx = newTextBox(97, 169, 346, 3);
            this.label_rx = newLabel("r(x)=", 30, 198);
            this.textBox_rx = newTextBox(97, 195, 346, 4);
            foreach (TextBox tb in new[] { this.textBox_sx, this.textBox_px, this.textBox_qx, this.textBox_rx }) tb.MaxLength = 32767;

            this.labelFunction = newLabel("Funktion y:", 30, 238);
            this.textBoxFunctionY = newTextBox(97, 235, 148, 5);
            this.textBoxFunctionY.MaxLength = 13;
            this.labelVariable = newLabel("Variable x:", 30, 264);
            this.textBoxVariableX = newTextBox(97, 261, 148, 6);
            this.textBoxVariableX.MaxLength = 16;
            this.textBoxFunctionY.TextChanged += new EventHandler(this.textBoxXorY_TextChanged);
            this.textBoxVariableX.TextChanged += new EventHandler(this.textBoxXorY_TextChanged);

            this.labelXMin = newLabel("x_min:", 30, 303);
            this.textBox_xmin = newTextBox(97, 300, 108, 7);
            this.labelXMax = newLabel("x_max:", 30, 329);
            this.textBox_xmax = newTextBox(97, 326, 108, 8);
            this.labelH = newLabel("h:", 30, 355);
            this.textBox_h = newTextBox(97, 352, 108, 9);
            this.labelSteps = newLabel("Schritte:", 30, 381);
            this.textBoxSteps = newTextBox(97, 378, 108, 10);
            this.textBoxSteps.Enabled = false;
            this.labelX0 = newLabel("x0:", 250, 303);
            this.textBox_x0 = newTextBox(320, 300, 108, 11);
            this.labelY0 = newLabel("y(x0):", 250, 329);
            this.textBox_y0 = newTextBox(320, 326, 108, 12);
            this.labelYd0 = newLabel("y'(x0):", 250, 355);
            this.textBox_yd0 = newTextBox(320, 352, 108, 13);
            foreach (TextBox tb in new[] { this.textBox_xmin, this.textBox_xmax, this.textBox_h, this.textBox_x0 })
                tb.TextChanged += new EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);

            this.buttonMethods = newButton("Verfahren...", 65, 423, 110, 14, this.buttonMethods_Click);
            this.checkBoxVisible = new CheckBox { AutoSize = true, Checked = true, Location = new System.Drawing.Point(318, 400), TabIndex = 15, Text = "Visible", UseVisualStyleBackColor = true };
            this.buttonGraphics = newButton("in Grafiken...", 318, 423, 110, 16, this.buttonGraphics_Click);
            this.buttonCancel = newButton("abbrechen", 50, 466, 140, 24, this.buttonCancel_Click);
            this.buttonOk = newButton("ok", 303, 466, 140, 25, this.buttonOk_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(487, 515);
            this.Controls.AddRange(new Control[] {
                this.labelName, this.comboBoxName, this.buttonAdd, this.buttonDelete,
                this.labelEquation, this.label_sx, this.textBox_sx, this.label_px, this.textBox_px,
                this.label_qx, this.textBox_qx, this.label_rx, this.textBox_rx,
                this.labelFunction, this.textBoxFunctionY, this.labelVariable, this.textBoxVariableX,
                this.labelXMin, this.textBox_xmin, this.labelXMax, this.textBox_xmax, this.labelH, this.textBox_h,
                this.labelSteps, this.textBoxSteps, this.labelX0, this.textBox_x0, this.labelY0, this.textBox_y0,
                this.labelYd0, this.textBox_yd0, this.buttonMethods, this.checkBoxVisible, this.buttonGraphics,
                this.buttonCancel, this.buttonOk });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.KeyPreview = true;
            this.Name = "MVFormDgl2Gew";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gewöhnliche Dgl. 2.Ordnung";
            this.KeyDown += new KeyEventHandler(this.MVFormDgl2Gew_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
