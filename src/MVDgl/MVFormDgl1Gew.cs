/*
 * A modal dialog for editing first-order ordinary differential equation plots (y'=f(x,y)) against
 * working copies of the caller's plots and scalars. The constructor deep-copies both lists;
 * choosing a name in the combo box loads that plot into the fields through fillData, and
 * getDataItem plus validationCheck turn the fields back into a new MVDgl1Gew that buttonAdd merges
 * into the working list. Sub-dialogs for calculator, graphics pages and solving methods get their
 * input from the current fields and write back through shared lists or objects. Only buttonOk
 * moves the working list into the caller's list; cancel discards it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MVDgl;
using SelvaVel;

namespace MVDgl
{
    public partial class MVFormDgl1Gew : Form
    {
        /// <summary>
        /// Model the dialog was opened for; it supplies the scalar list for expression evaluation,
        /// the current graphic's name and the graphics list.
        /// </summary>
        private MVModel pOrgModel;

        /// <summary>
        /// The caller's plot list; it is only modified in buttonOk, where its contents are replaced
        /// in place by the working copies.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        private List<MCScalar> pOrgScalarList;

        /// <summary>
        /// Working copies built in the constructor; add and delete act only on these, so the caller
        /// sees nothing until OK.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        private List<MCScalar> localScalarList;

        /// <summary>
        /// Set by a successful add or by delete; decides whether OK reports DialogResult.OK to the
        /// caller.
        /// </summary>
        private Boolean dialogDataChanged;

        /// <summary>
        /// Additional functions carried along from the loaded plot into the next plot built by
        /// getDataItem; a newly added plot starts with an empty list instead.
        /// </summary>
        private List<MVAddDglFct> checkedAddFctList;

        /// <summary>
        /// Names of the graphic pages the plot is shown on; handed to the graphics dialog as the
        /// same list object, so whatever that dialog leaves in it goes into plots built afterwards.
        /// </summary>
        private List<String> checkedGraphicsList;

        /// <summary>
        /// Solving methods for the plot, starting with the default method from the options and
        /// replaced by fillData or by an OK in the methods dialog.
        /// </summary>
        private List<MVDglMethod> mvMethodList;

        /// <summary>
        /// Direction-field grid counts in x and y, taken from the options, a loaded plot or the
        /// methods dialog.
        /// </summary>
        private Int32 nrOfX;
        private Int32 nrOfY;

        /// <summary>
        /// Allowed range for the step count that MVDgl1Gew derives from h, x0, xmin and xmax;
        /// validationCheck rejects counts outside 1 to 5000.
        /// </summary>
        private const Int32 MVSTEPS_MIN = 1;
        private const Int32 MVSTEPS_MAX = 5000;

        /// <summary>
        /// Evaluator over the model's scalars, so numeric fields may hold expressions that use
        /// defined constants rather than plain numbers.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        private MVOptions mvOpt;

        /// <summary>
        /// sender is not used here; plotName, when given, is selected first so the dialog opens on
        /// that plot, otherwise the first real entry is chosen.
        /// </summary>
        public MVFormDgl1Gew(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, String plotName = null)
        {
            InitializeComponent();

            // Loads the icon from a resource embedded alongside this form's type.
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.comboBoxName.MaxLength = 48;

            this.pOrgModel = pOM;

            this.pOrgPlotList = pOSPL;
            // The scalar list is shared with the model; the evaluator built below uses the model's
            // list directly, while validation uses the local copies.
            this.pOrgScalarList = this.pOrgModel.mcScalarList;

            this.localPlotList = new List<MVSinglePlot>();
            this.localScalarList = new List<MCScalar>();

            this.dialogDataChanged = false;

            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            this.mvOpt = MVOptions.getMainOptionElement();

            // Each scalar and plot is copied with getCopy so edits made in this dialog never touch
            // the caller's objects until OK.
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar sc in this.pOrgScalarList) this.localScalarList.Add(sc.getCopy() as MCScalar);
            }

            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot sp in this.pOrgPlotList) this.localPlotList.Add(sp.getCopy() as MVSinglePlot);
            }

            // Each of the three hosted WPF text boxes gets both small and capital Greek letters;
            // the lengths limit the equation to 32767, the variable to 16 and the function name to
            // 13 characters.
            this.textBoxDglFctGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxDglFctGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxDglFctGreek.MaxLength = 32767;
            this.textBoxDglFctGreek.TextWrapping = System.Windows.TextWrapping.Wrap;
            // The hosted WPF controls raise WPF key events that do not go through the form's own
            // KeyDown, so F1 and Escape are wired separately for them.
            this.textBoxDglFctGreek.KeyDown += this.greekUserControl_KeyDown;

            this.textBoxVariableXGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxVariableXGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxVariableXGreek.MaxLength = 16;
            this.textBoxVariableXGreek.KeyDown += this.greekUserControl_KeyDown;

            this.textBoxFunctionYGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxFunctionYGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFunctionYGreek.MaxLength = 13;
            this.textBoxFunctionYGreek.KeyDown += this.greekUserControl_KeyDown;

            this.checkedAddFctList = new List<MVAddDglFct>();

            // A new plot starts out shown only on the model's current graphic.
            this.checkedGraphicsList = new List<String> { this.pOrgModel.mvGraphics.name };

            this.mvMethodList = new List<MVDglMethod>();

            // Only the method whose type matches the options is copied in; if none matches, the
            // list stays empty.
            MVDglMethod tMethod = MVVarious.mvDglMethodList.Find(x => x.mvMethodType == this.mvOpt.mvDgl1MethodType);
            if (tMethod != null) this.mvMethodList.Add(tMethod.getCopy() as MVDglMethod);

            this.nrOfX = this.mvOpt.mvDgl1NrOfDirFieldX;
            this.nrOfY = this.mvOpt.mvDgl1NrOfDirFieldY;

            // Filling the list before setting defaults matters, because the selection made below
            // fires comboBoxName_SelectedIndexChanged and fillData overwrites these defaults with
            // the stored plot.
            this.updateComboBoxName();

            this.textBoxVariableXGreek.Text = "x"; // Default
            this.textBoxFunctionYGreek.Text = "y"; // Default

            if (this.comboBoxName.Items.Count > 0)
            {
                // Nach neuer Grafik aufrufen...
                if (plotName?.Length > 0)
                {
                    // Selecting by value; if plotName is not in the list, the selection stays as
                    // it was.
                    this.comboBoxName.SelectedItem = plotName;
                }
                else
                {
                    // Die erste Auswahl ist nicht der separate Trenner...
                    if (String.Compare(this.comboBoxName.Items[0].ToString(), "--------------------") != 0)
                    {
                        // When no plot belongs to the current graphic, the separator is the first
                        // item, so the item after it is chosen instead; with only the separator
                        // present, nothing is selected.
                        this.comboBoxName.SelectedIndex = 0;
                    }
                    else
                    {
                        // Die erste Auswahl ist der separate Trenner...
                        if (this.comboBoxName.Items.Count > 1)
                        {
                            // Besser der 1. Eintrag...
                            this.comboBoxName.SelectedIndex = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list with plots of the current graphic first, then the separator, then Dgl1
        /// plots that live only on other graphics. Plots of other kinds are skipped.
        /// </summary>
        private void updateComboBoxName()
        {
            // Kept so the previously selected name is selected again after the rebuild;
            // re-selecting it fires SelectedIndexChanged and reloads the fields from the stored
            // plot.
            String currentText = (String)this.comboBoxName.SelectedItem;

            this.comboBoxName.Items.Clear();

            foreach (MVSinglePlot sp in this.localPlotList)
            {
                if (sp.isDgl1Gew() && sp.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                {
                    this.comboBoxName.Items.Add(sp.name);
                }
            }

            this.comboBoxName.Items.Add("--------------------");

            foreach (MVSinglePlot sp in this.localPlotList)
            {
                if (sp.isDgl1Gew() && !sp.mvGraphicNamesList.Contains(this.pOrgModel.mvGraphics.name))
                {
                    this.comboBoxName.Items.Add(sp.name);
                }
            }

            this.comboBoxName.SelectedItem = currentText;
        }

        /// <summary>
        /// Copies every field of a stored plot into the form; the lists are copied so later edits
        /// in the dialog do not change the stored plot until it is saved again with buttonAdd.
        /// </summary>
        private void fillData(MVDgl1Gew mvDgl1Def)
        {
            // A missing equation or function object shows as an empty field instead of throwing.
            this.textBoxDglFctGreek.Text = mvDgl1Def.mcDglFct?.fctStr ?? String.Empty;
            this.textBoxFunctionYGreek.Text = mvDgl1Def.mcYFct?.name ?? String.Empty;
            this.textBoxVariableXGreek.Text = mvDgl1Def.variable;

            this.textBox_xmin.Text = MVExpression.getValueString(mvDgl1Def.xmin);
            this.textBox_xmax.Text = MVExpression.getValueString(mvDgl1Def.xmax);
            this.textBox_h.Text = MVExpression.getValueString(mvDgl1Def.h);
            this.textBox_x0.Text = MVExpression.getValueString(mvDgl1Def.x0);
            this.textBox_y0.Text = MVExpression.getValueString(mvDgl1Def.y0);

            this.checkBoxVisible.Checked = mvDgl1Def.visible;

            this.checkedAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct addDglFct in mvDgl1Def.mvAddFctList) this.checkedAddFctList.Add(addDglFct.getCopy() as MVAddDglFct);

            this.checkedGraphicsList = new List<String>(mvDgl1Def.mvGraphicNamesList);

            this.mvMethodList = new List<MVDglMethod>();
            foreach (MVDglMethod methodItem in mvDgl1Def.mvMethodList) this.mvMethodList.Add(methodItem.getCopy() as MVDglMethod);

            this.nrOfX = mvDgl1Def.nrOfDirFieldX;
            this.nrOfY = mvDgl1Def.nrOfDirFieldY;
        }

        /// <summary>
        /// Builds a plot from all fields. Any numeric field that fails to parse adds one line with
        /// its error code to rc_Str, and the message gets a prefix only if there is at least one
        /// line; the object is returned either way, so callers must test rc_Str first.
        /// </summary>
        private MVDgl1Gew getDataItem(out String rc_Str)
        {
            const String PREFIX_TEXT = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            MVDgl1Gew localMVDef = new MVDgl1Gew();
            rc_Str = String.Empty;

            // Werte aus den Formularen holen...

            localMVDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);

            // Only the text is prepared here; whether it is valid is checked in validationCheck.
            localMVDef.mcDglFct.fctStr = MVExpression.prepareForProcessing(this.textBoxDglFctGreek.Text);
            localMVDef.mcYFct.name = MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text);
            localMVDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text);

            // Für die Substution kann in den Strings auch auf voherige Berechnungen zurückgegriffen werden. 
            // z.B. "e^1","e^2", "sqrt(3)/2", "g*sqrt(3)/2" etc.

            MVExpression.RCDouble rc;
            // Each field is parsed with the model's scalars, e.g. "sqrt(3)/2" or "g*sqrt(3)/2"
            // when g is a defined constant; all five are tried, so several errors can be reported
            // at once.
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out localMVDef.xmin, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- xMin \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out localMVDef.xmax, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- xMax \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out localMVDef.h, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- Schrittweite h \t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out localMVDef.x0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- x0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";
            if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_y0.Text, out localMVDef.y0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str += "- y0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";

            localMVDef.visible = this.checkBoxVisible.Checked;

            // Lists are copied, so the returned plot does not share its entries with the dialog's
            // state.
            localMVDef.mvAddFctList = new List<MVAddDglFct>();
            foreach (MVAddDglFct dglFct in this.checkedAddFctList) localMVDef.mvAddFctList.Add(dglFct.getCopy() as MVAddDglFct);

            localMVDef.mvGraphicNamesList = new List<String>(this.checkedGraphicsList);

            localMVDef.mvMethodList = new List<MVDglMethod>();
            foreach (MVDglMethod methodItem in this.mvMethodList) localMVDef.mvMethodList.Add(methodItem.getCopy() as MVDglMethod);

            localMVDef.nrOfDirFieldX = this.nrOfX;
            localMVDef.nrOfDirFieldY = this.nrOfY;

            if (rc_Str.Length > 0)
            {
                rc_Str = PREFIX_TEXT + rc_Str;
            }

            return localMVDef;
        }

        /// <summary>
        /// Minimal definition so the calculator can open even with empty fields: a missing name
        /// becomes "tmp", a missing variable "x", and the function string stays empty.
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            MVFctDefinition localMVDef = new MVFctDefinition();

            // Werte aus den Formularen holen...
            // Wenn leer, dann Dummy-Werte eintragen (z.B. für RechnerFormular)

            localMVDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp";

            localMVDef.mcFct.fctStr = String.Empty;
            localMVDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text) : "x";

            // xmin is parsed with the same evaluator as the other fields.
            MVExpression.RCDouble rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out localMVDef.xmin, this.mcExpressionEval);

            return localMVDef;
        }

        /// <summary>
        /// Minimal plot for the methods dialog, with dummy names "tmp", "y" and "x" for empty
        /// fields; numeric ranges are not read.
        /// </summary>
        private MVDgl1Gew getOnlyNecessaryDataForMethods()
        {
            MVDgl1Gew localMVDef = new MVDgl1Gew();

            // Werte aus den Formularen holen...
            // Wenn leer, dann Dummy-Werte eintragen (z.B. für Aufrufe aus Formularen, wo bisher nicht alle Felder ausgefüllt sind...)

            localMVDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp";

            localMVDef.mcDglFct.fctStr = MVExpression.prepareForProcessing(this.textBoxDglFctGreek.Text);
            localMVDef.mcYFct.name = MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text) : "y";
            localMVDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text) : "x";

            localMVDef.nrOfDirFieldX = this.nrOfX;
            localMVDef.nrOfDirFieldY = this.nrOfY;

            return localMVDef;
        }

        /// <summary>
        /// Two stages: hard errors (bad names, empty equation, xmin &gt; xmax, h &lt;= 0, steps out
        /// of range, no graphics list) show one message and return false; after that, name clashes
        /// with defined constants are warnings, and only answering Yes lets the method return true.
        /// </summary>
        private Boolean validationCheck(MVDgl1Gew mvDgl1Def, out String rc_Str)
        {
            Boolean ret = true;
            rc_Str = String.Empty;

            // Überprüfe Plot-Daten...

            MVExpression.isValidPlotName(mvDgl1Def.name, ref rc_Str);

            // Hard checks append to rc_Str instead of returning early, so the message lists all
            // problems found.
            if (mvDgl1Def.mcDglFct.fctStr.Length == 0)
            {
                rc_Str += "- Keine Differentialgleichungs-Funktion!\r\n";
            }

            MVExpression.isValidName(mvDgl1Def.mcYFct.name, ref rc_Str, "Funktion y");
            MVExpression.isValidName(mvDgl1Def.variable, ref rc_Str, "Variable x");

            // E.g. function "x" with variable "x" is rejected, as x could not stand for both.
            if (String.Compare(mvDgl1Def.mcYFct.name, mvDgl1Def.variable) == 0)
            {
                rc_Str += "- Funktions- und Variablen-Name [" + mvDgl1Def.variable + "] sind identisch!\r\n";
            }

            // Derivative names from order 1 to nth_order must differ from the variable name too.
            for (Int32 i = 1; i <= mvDgl1Def.nth_order; i++)
            {
                if (String.Compare(mvDgl1Def.getDiff_N_name(i), mvDgl1Def.variable) == 0)
                {
                    rc_Str += "- Ableitungs- und Variablen-Name [" + mvDgl1Def.variable + "] sind identisch!\r\n";
                }
            }

            // Überprüfe Funktionswerte...

            if (mvDgl1Def.xmin > mvDgl1Def.xmax)
            {
                rc_Str += "- Minimum xmin größer als Maximum xmax!\r\n";
            }

            if (mvDgl1Def.h <= 0)
            {
                rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";
            }

            // Steps are computed from h, x0, xmin and xmax by MVDgl1Gew, so e.g. a tiny h over a
            // wide range exceeds 5000 and is refused.
            if (mvDgl1Def.steps < MVSTEPS_MIN || mvDgl1Def.steps > MVSTEPS_MAX)
            {
                rc_Str += "- Schritte (mit h, x0, xmin und xmax definiert) nicht im gültigen Bereich [" +
                    MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
            }

            if (mvDgl1Def.mvGraphicNamesList == null)
            {
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            }

            if (rc_Str.Length > 0)
            {
                // Bei "Hard-Error" aussteigen...
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                // ret is still true here, so this returns false.
                return !ret;
            }

            MCScalar localScalar;

            // Built once and renamed in the loop; Contains matches according to how MCScalar
            // defines equality.
            localScalar = new MCScalar(mvDgl1Def.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            if (this.localScalarList.Contains(localScalar))
            {
                rc_Str += "- Die Variable [" + localScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
            }

            // Checks the function itself (order 0) and every derivative up to nth_order against
            // the constant names.
            for (Int32 i = 0; i < (mvDgl1Def.nth_order+1); i++)
            {
                localScalar.name = mvDgl1Def.getDiff_N_name(i);
                if (this.localScalarList.Contains(localScalar))
                {
                    rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + localScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
                }
            }

            // Bei "Soft-Error" ohne Rückfahrt aussteigen...

            if (rc_Str.Length > 0)
            {
                // Cancel and No both abort the add, so nothing is stored unless Yes is chosen.
                if (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str + "Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?",
                    "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                {
                    return !ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the label from the current names, e.g. function "u" and variable "t" give
        /// "u'=f(t,u)=".
        /// </summary>
        private void textBoxXorYGreek_TextChanged(object sender, EventArgs e)
        {
            // Plotnamen setzen...
            try
            {
                this.labelDglFct.Text = this.textBoxFunctionYGreek.Text + "\'" + "=f(" + this.textBoxVariableXGreek.Text + "," + this.textBoxFunctionYGreek.Text + ")=";
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shared by the xmin, xmax, h and x0 boxes; y0 does not affect the step count.
        /// </summary>
        private void textBoxXMinXMaxHOrX0_TextChanged(object sender, EventArgs e)
        {
            // Neu-Berechnung der Schrititzahl...
            try
            {
                // Cleared first, so any field that fails to parse leaves the step box empty rather
                // than showing a stale count.
                this.textBoxSteps.Text = String.Empty;

                MVDgl1Gew tmpDgl1Gew = new MVDgl1Gew();

                MVExpression.RCDouble rc;
                if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out tmpDgl1Gew.xmin, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) return;
                if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out tmpDgl1Gew.xmax, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) return;
                if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out tmpDgl1Gew.h, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) return;
                if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out tmpDgl1Gew.x0, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) return;

                // steps comes from the temporary MVDgl1Gew built from the four parsed values.
                this.textBoxSteps.Text = tmpDgl1Gew.steps.ToString();
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Loads the selected plot into the form; the lookup also requires the Dgl1 kind, so a
        /// same-named plot of another type is not loaded.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                String name = this.comboBoxName.SelectedItem?.ToString() ?? String.Empty;
                MVDgl1Gew tmp = (MVDgl1Gew)this.localPlotList.Find(x => String.Compare(x.name, name) == 0 && x.isDgl1Gew());
                if (tmp != null)
                {
                    this.fillData(tmp);
                }
                else
                {
                    // Selecting the separator finds no plot, which is expected and therefore not
                    // reported.
                    if (String.Compare(name, "--------------------") != 0)
                    {
                        MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                    }
                }
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The calculator gets the working scalar list and a one-element plot list holding the
        /// minimal definition; the list is cleared once the modal dialog returns.
        /// </summary>
        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                MVFctDefinition localMVDef = this.getOnlyNecessaryDataForCalculator();

                var calcPlotList = new List<MVSinglePlot>() { localMVDef };
                MVFormCalculator cF = new MVFormCalculator(this, this.pOrgModel, this.localScalarList, calcPlotList);
                cF.ShowDialog();
                calcPlotList.Clear();
                calcPlotList = null;
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!\r\nMessage: [" + exp.Message + "]",
                    "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The graphics dialog receives checkedGraphicsList itself, so its choices stay in the
        /// dialog's state for the next add.
        /// </summary>
        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                String plotName = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
                MVFormPlotGraphics grapF = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, plotName, this.checkedGraphicsList);
                grapF.ShowDialog();
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The methods dialog gets the minimal plot and the current method list; on OK the methods
        /// and grid counts are read back from localMVDef, so the dialog's result arrives through
        /// that object.
        /// </summary>
        private void buttonMethods_Click(object sender, EventArgs e)
        {
            try
            {
                MVDgl1Gew localMVDef = this.getOnlyNecessaryDataForMethods();

                MVFormDglGewVerfahren vF = new MVFormDglGewVerfahren(this.pOrgModel, localMVDef, this.mvMethodList);
                if (vF.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.mvMethodList = localMVDef.mvMethodList;
                    this.nrOfX = localMVDef.nrOfDirFieldX;
                    this.nrOfY = localMVDef.nrOfDirFieldY;
                }
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Removal goes through MVSinglePlot equality for a new instance carrying only the name,
        /// then the list is rebuilt and the change flag set.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing selected, e.g. a name typed but not chosen, means nothing is deleted.
                if (this.comboBoxName.SelectedItem == null) return;
                String name = this.comboBoxName.SelectedItem.ToString();
                this.localPlotList.Remove(new MVSinglePlot(name));
                this.updateComboBoxName();
                this.dialogDataChanged = true;
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Stores the fields as a plot: parse errors stop first, then validationCheck; an existing
        /// Dgl1 plot of the same name is updated in place, a same-named plot of another kind is
        /// replaced, and otherwise a new plot is appended if the limit allows.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            MVDgl1Gew localMVDef;
            MVSinglePlot tmpPlot = null;
            try
            {
                String rc_Str;
                localMVDef = this.getDataItem(out rc_Str);
                if (rc_Str.Length > 0)
                {
                    // Bei "Hard-Error" aussteigen...
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }

                if (this.validationCheck(localMVDef, out rc_Str) == true)
                {
                    tmpPlot = this.localPlotList.Find(x => String.Compare(x.name, localMVDef.name) == 0);
                    // Pen and legend are copied from the stored plot into the new definition
                    // before copyTo, so updating the equation keeps the plot's look.
                    if (tmpPlot?.isDgl1Gew() == true)
                    {
                        // Alles beim Vorhanden schon da?...
                        tmpPlot.mvPen.copyTo(localMVDef.mvPen);
                        tmpPlot.mvLegend.copyTo(localMVDef.mvLegend);
                        
                        localMVDef.copyTo((MVDgl1Gew)tmpPlot);
                    }
                    else
                    {
                        // Replacing a same-named plot frees its slot, so the plot-count limit
                        // applies only when a plot is really appended.
                        if (tmpPlot != null)
                        {
                            this.localPlotList.Remove(tmpPlot);
                        }
                        else if (this.localPlotList.Count >= MVModel.Const_MaxPlotsCount)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount.ToString() + "] von Plots ist bereits erreicht! Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }

                        // A new plot starts without additional functions and only on the current
                        // graphic, and the dialog's graphics list is reset to match.
                        localMVDef.mvAddFctList = new List<MVAddDglFct>();
                        this.checkedGraphicsList = new List<String> { this.pOrgModel.mvGraphics.name };
                        localMVDef.mvGraphicNamesList = new List<String>(this.checkedGraphicsList);

                        this.localPlotList.Add(localMVDef);
                    }

                    // The rebuild re-selects the stored name, which reloads the form from the plot
                    // just saved.
                    this.updateComboBoxName();
                    this.dialogDataChanged = true;
                }
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\nMessage: [" + exp.Message + "]",
                    "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The caller's list was never changed, so clearing the working copies and closing without
        /// DialogResult.OK discards all edits.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Kein DialogResult.OK...

                this.localPlotList.Clear();
                this.Close();
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The caller's list object is kept and its contents replaced by the working plots, so
        /// references held elsewhere see the new set.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                this.pOrgPlotList.Clear();
                foreach (MVSinglePlot sp in this.localPlotList) this.pOrgPlotList.Add(sp);
                this.localPlotList.Clear();

                // Without an add or delete, DialogResult stays unset even though the list was
                // refilled.
                if (this.dialogDataChanged == true)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }

                this.Close();
            }
            catch (System.Exception exp)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + exp.Message + "]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// KeyPreview is set in the designer, so the form sees these keys before the focused
        /// Windows Forms control.
        /// </summary>
        private void MVDgl1GewForm_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. 1.Ordnung");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // The event args are passed as null; buttonCancel_Click does not read them.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Same keys as MVDgl1GewForm_KeyDown, for the WPF Greek text boxes, whose key events carry
        /// WPF key codes.
        /// </summary>
        private void greekUserControl_KeyDown(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Weiterleitung an das Parentformular...

            if (e.Key == System.Windows.Input.Key.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. 1.Ordnung");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Cancel...
                this.buttonCancel_Click(sender, null);
            }
        }
    }
}
