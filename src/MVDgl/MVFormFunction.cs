/*
 * Edits the function plots of a model on working copies and writes them back to the caller's list
 * only when OK is pressed. The constructor copies the model's scalars and the given plot list into
 * local lists, fills the name combo box and selects an entry; selecting a name loads that function
 * into the fields through fillData. "setzen" reads the fields with getDataItem, checks them with
 * validationCheck, then either updates the function of that name in place or adds a new one, while
 * "löschen" removes by name. Cancel discards the local list, and OK replaces the contents of the
 * caller's list with the local plots. Functions assigned to the current graphics page are listed
 * above a separator line, all other functions below it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvaVel;
using static SelvaVel.MCExpression.MCGreekSymbolLetter;

namespace MVDgl
{
    //
    // Diese Klasse setzt (einzelne) Funktionen.
    //
    public class MVFormFunction : Form
    {
        /// <summary>
        /// References to the caller's objects; pOrgPlotList is only written in buttonOk_Click,
        /// after the user confirms.
        /// </summary>
        private MVModel pOrgModel = null;
        private List<MVSinglePlot> pOrgPlotList = null;
        private List<MCScalar> pOrgScalarList = null;

        /// <summary>
        /// Working copies that every edit acts on, so the caller's data stays untouched until OK.
        /// </summary>
        private List<MVSinglePlot> localPlotList = null;
        private List<MCScalar> localScalarList = null;
        /// <summary>
        /// Set by adding and deleting; decides whether OK reports DialogResult.OK.
        /// </summary>
        private Boolean dialogDataChanged;
        /// <summary>
        /// Names of the graphics pages the edited function belongs to; starts with the current page
        /// and is replaced on each selection by fillData.
        /// </summary>
        private List<String> checkedGraphicsList;
        /// <summary>
        /// Reads the min, max and step fields against the model's own scalar list, not against
        /// localScalarList.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        //
        // Konstanten
        //
        private const int MVSTEPS_MAX = 5000;   // Darf nicht zu groß gewählt werden, da sonst die Anzahl der Pixel für die Ablage der Werte zu klein wird (<=0)! 
        /// <summary>
        /// validationCheck accepts step counts from MVSTEPS_MIN to MVSTEPS_MAX inclusive, e.g. 1
        /// and 5000 pass, 0 and 5001 fail.
        /// </summary>
        private const int MVSTEPS_MIN = 1;

        /// <summary>
        /// plotName, if given, is selected directly; otherwise the first entry is chosen, skipping
        /// the separator.
        /// </summary>
        public MVFormFunction(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, String plotName = null)
        {
            InitializeComponent();

            // The icon is read from an embedded resource looked up relative to this type.
            Icon = new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");
            comboBoxName.MaxLength = 48;

            //
            //  Kopien anlegen!
            //  
            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            // The evaluator below uses this same original list, so expressions in min and max see
            // the caller's scalars.
            this.pOrgScalarList = this.pOrgModel.mcScalarList;
            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCScalar>();
            dialogDataChanged = false;

            mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);     // ScalarList, MatrixList, FctList

            // A null list leaves the matching local list empty rather than failing.
            if (pOrgScalarList != null)
            {
                foreach (MCScalar s in pOrgScalarList)
                {
                    localScalarList.Add(s.getCopy());
                }
            }

            if (pOrgPlotList != null)
            {
                foreach (MVSinglePlot pl in pOrgPlotList)
                {
                    localPlotList.Add(pl.getCopy());
                }
            }

            // Both Greek letter sets are loaded into each box; the KeyDown hooks give these boxes
            // the same F1 and Escape handling as the form.
            textBoxFctGreek.fillGreek(MCGreekLetterType.SMALL);
            textBoxFctGreek.fillGreek(MCGreekLetterType.CAPITAL);
            textBoxFctGreek.MaxLength = 32767;
            textBoxFctGreek.TextWrapping = System.Windows.TextWrapping.Wrap;
            textBoxFctGreek.KeyDown += new System.Windows.Input.KeyEventHandler(greekUserControl_KeyDown);

            textBoxVariableGreek.fillGreek(MCGreekLetterType.SMALL);
            textBoxVariableGreek.fillGreek(MCGreekLetterType.CAPITAL);
            textBoxVariableGreek.MaxLength = 16;
            // Keeps the label "f( variable ) =" in step with the variable name as it is typed.
            textBoxVariableGreek.textBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(textBoxVariableGreek_TextChanged);
            textBoxVariableGreek.KeyDown += new System.Windows.Input.KeyEventHandler(greekUserControl_KeyDown);

            // Until a function is selected, a function is assigned to the current graphics page
            // only.
            checkedGraphicsList = new List<String>() { pOrgModel.mvGraphics.name };

            // The list must be filled before selecting, and setting the selection raises
            // SelectedIndexChanged, which loads the fields.
            updateComboBoxName();

            if (comboBoxName.Items.Count > 0)
            {
                if (plotName?.Length > 0)
                {
                    comboBoxName.SelectedItem = plotName;
                }
                else
                {
                    // This string must match the separator added in updateComboBoxName exactly.
                    // Example: when no function is on the current page, item 0 is the separator,
                    // so index 1 is chosen if it exists.
                    if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                    {   // Separator nicht auswählen
                        comboBoxName.SelectedIndex = 0;
                    }
                    else
                    {
                        if (comboBoxName.Items.Count > 1)
                        {
                            comboBoxName.SelectedIndex = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the name list from localPlotList and then tries to reselect the name that was
        /// selected before.
        /// </summary>
        private void updateComboBoxName()
        {
            String savedString = (String)comboBoxName.SelectedItem;
            comboBoxName.Items.Clear();

            foreach (MVSinglePlot plot in localPlotList)
            {
                // First group: functions on the current page. Example: page "G1", plots A on G1
                // and B on G2 give "A", separator, "B".
                if (plot.isFunction() && plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(plot.name);
                }
            }
            // The separator is added even when both groups are empty, so the list has at least one
            // item afterwards.
            comboBoxName.Items.Add("--------------------");

            foreach (MVSinglePlot plot in localPlotList)
            {
                if (plot.isFunction() && !plot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(plot.name);
                }
            }

            comboBoxName.SelectedItem = savedString;
        }


        /// <summary>
        /// Copies one stored definition into the fields; min and max are turned back into text with
        /// getValueString.
        /// </summary>
        private void fillData(MVFctDefinition mvFctDef)
        {
            textBoxFctGreek.Text = mvFctDef.mcFct.fctStr;
            textBoxVariableGreek.Text = mvFctDef.variable;
            textBoxMin.Text = MVExpression.getValueString(mvFctDef.xmin, null);
            textBoxMax.Text = MVExpression.getValueString(mvFctDef.xmax, null);
            textBoxSteps.Text = mvFctDef.steps.ToString();
            checkBoxVisible.Checked = mvFctDef.visible;

            // A copy, so later edits to checkedGraphicsList do not change the stored plot's list.
            checkedGraphicsList = new List<string>(mvFctDef.mvGraphicNamesList);
        }

        /// <summary>
        /// Reads all fields into a new definition and collects a line per unreadable number in
        /// rc_Str. The definition is returned even when rc_Str is not empty, so the caller must
        /// check rc_Str first.
        /// </summary>
        private MVFctDefinition getDataItem(out String rc_Str)
        {
            MVFctDefinition mvFctDef = new MVFctDefinition();
            MVExpression.RCDouble retVal;
            double steps;
            String strAllgErrors = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            rc_Str = String.Empty;

            // Name and variable pass through the preparing helpers, so validationCheck sees the
            // prepared strings, not the raw text.
            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctGreek.Text);    // Resultiert z.B. in "Exp²(x2² * PI) + 1" in "Exp^{2}(x2^{2} * PI) + 1"
            mvFctDef.variable = MVExpression.getPreparedNameString(textBoxVariableGreek.Text);

            if (((retVal = MVExpression.getDoubleFromStringWithErrorCode(textBoxMin.Text, out mvFctDef.xmin, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR))
            {
                rc_Str += "- xMin \t\t- ErrorCode [" + retVal + "]\r\n";
            }

            if (((retVal = MVExpression.getDoubleFromStringWithErrorCode(textBoxMax.Text, out mvFctDef.xmax, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR))
            {
                rc_Str += "- xMax \t\t- ErrorCode [" + retVal + "]\r\n";
            }

            // Steps are read as a double and then cut toward zero by the int cast, e.g. "12.7"
            // gives 12 and "0.5" gives 0, which validationCheck then rejects.
            if (((retVal = MVExpression.getDoubleFromStringWithErrorCode(textBoxSteps.Text, out steps, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR))
            {
                rc_Str += "- Schritte \t- ErrorCode [" + retVal + "]\r\n";
            }
            mvFctDef.steps = (int)steps;

            mvFctDef.visible = checkBoxVisible.Checked;
            // A copy again, so the stored definition keeps its own list.
            mvFctDef.mvGraphicNamesList = new List<string>(checkedGraphicsList);

            // The header is added only when at least one field failed.
            if (rc_Str.Length > 0)
            {
                rc_Str = strAllgErrors + rc_Str;
            }

            return mvFctDef;
        }

        /// <summary>
        /// Lenient read for the calculator: empty name becomes "tmp", empty variable becomes "x",
        /// and only min is read, with its error code not checked. Max, steps, visibility and pages
        /// are not set here.
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            MVFctDefinition mvFctDef = new MVFctDefinition();

            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? 
                            MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctGreek.Text);    // Resultiert z.B. in "Exp²(x2² * PI) + 1" in "Exp^{2}(x2^{2} * PI) + 1"
            mvFctDef.variable = MVExpression.getPreparedNameString(textBoxVariableGreek.Text).Length > 0 ? 
                                MVExpression.getPreparedNameString(textBoxVariableGreek.Text) : "x";

            MVExpression.getDoubleFromStringWithErrorCode(textBoxMin.Text, out mvFctDef.xmin, mcExpressionEval);

            return mvFctDef;
        }


        //
        // Prüfe den Daten auf Validität
        //
        private bool validationCheck(MVFctDefinition mvFctDef, out String rc_Str)
        {
            // Collects every problem into rc_Str first and shows them in one message, returning
            // false; the name helpers append their own lines through the ref parameter.
            Boolean retVal = true;

            rc_Str = String.Empty;

            MVExpression.isValidPlotName(mvFctDef.name, ref rc_Str);

            if (mvFctDef.mcFct.fctStr.Length == 0)
            {
                rc_Str += "- Keine Funktion!\r\n";
            }

            MVExpression.isValidName(mvFctDef.variable, ref rc_Str, "Variable");

            if (mvFctDef.xmin > mvFctDef.xmax)
            {
                rc_Str += "- Minimum größer als Maximum!\r\n";
            }

            if ((mvFctDef.steps < MVSTEPS_MIN) || (mvFctDef.steps > MVSTEPS_MAX))
            {
                rc_Str += "- Schritte nicht im gültigen Bereich [" + MVSTEPS_MIN + ", " + MVSTEPS_MAX + "]!\r\n";
            }

            if (mvFctDef.mvGraphicNamesList == null)
            {
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
            }

            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                return retVal = false;
            }

            // Contains uses MCScalar's equality to look for a local scalar matching this one. If
            // one is found, only Yes lets the function through; No and Cancel both return false
            // without further message.
            MCScalar s = new MCScalar(mvFctDef.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            if (localScalarList.Contains(s) &&
                (MessageBox.Show("Die Variable [" + s.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n" +
                                 "\r\nSoll die Funktion dennoch mit dieser Variablen definiert werden?",
                                 "Warnung",
                                 MessageBoxButtons.YesNoCancel,
                                 MessageBoxIcon.Question)
                                 != DialogResult.Yes))
            {
                return retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Runs on each change of the variable text box to rewrite the formula label.
        /// </summary>
        private void textBoxVariableGreek_TextChanged(object sender, EventArgs e)
        {
            try
            {
                labelFct.Text = "f( " + textBoxVariableGreek.Text + " )" + " =";
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Loads the selected function into the fields; the separator finds no plot and is silently
        /// ignored, any other missing name shows a message.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string selectedPlotName = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // Find plot by name where IsFunction() is true
                MVFctDefinition mvFctDef = (MVFctDefinition)localPlotList.Find(x => string.Compare(x.name, selectedPlotName) == 0 && x.isFunction() == true);
                if (mvFctDef != null)
                {
                    fillData(mvFctDef);
                }
                else if (String.Compare(selectedPlotName, "--------------------") != 0)
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The graphics dialog receives the checkedGraphicsList instance itself, so changes it
        /// makes to that list are picked up by the next "setzen". Its DialogResult is not examined.
        /// </summary>
        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                String twpName = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
                MVFormPlotGraphics mvFPGForm = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, twpName, checkedGraphicsList);

                DialogResult dr = mvFPGForm.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Removes by name through MVSinglePlot's equality, then rebuilds the list.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (comboBoxName.SelectedItem == null)
                {
                    return;
                }

                String twpName = comboBoxName.SelectedItem.ToString();

                localPlotList.Remove(new MVSinglePlot(twpName));

                updateComboBoxName();
                dialogDataChanged = true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Parse errors are reported first and stop the add; only fully read data reaches
        /// validationCheck.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            MVSinglePlot twpSP = null;

            try
            {
                MVFctDefinition mvFctDef = getDataItem(out String sErrors);

                if (sErrors.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + sErrors, "Fehler");
                    return;
                }

                if (validationCheck(mvFctDef, out String strExceptions))
                {
                    // Looks up any plot of this name, function or not.
                    twpSP = localPlotList.Find(x => string.Compare(x.name, mvFctDef.name) == 0);
                    // Same name and a function: update the existing object in place so references
                    // to it stay valid.
                    if (twpSP?.isFunction() == true)
                    {
                        // Achtung: twpSP wird indirekt verändert, da aufgrund der unterschiedlichen Polymorphie
                        // hier keine einfache Zuweisung wie in den vorhergenden Zeilen verwenden werden kann!
                        // (Die im Default-Konstruktor zugewiesenen default-Werte sollen ja auch nicht gelöscht werden.)

                        twpSP.mvPen.copyTo(mvFctDef.mvPen);              // Wichtig! Sonst werden beim Kopieren(s.u.) ungültige Paramter wegkopiert!
                        twpSP.mvLegend.copyTo(mvFctDef.mvLegend);        // Wichtig! Sonst werden beim Kopieren(s.u.) ungültige Paramter wegkopiert!
                        mvFctDef.copyTo((MVFctDefinition)twpSP);
                    }
                    else
                    {
                        // Same name but not a function: it is replaced, so the count limit is not
                        // checked because one plot leaves first.
                        if (twpSP != null)
                        {
                            localPlotList.Remove(twpSP);
                        }
                        else if (localPlotList.Count >= MVModel.Const_MaxPlotsCount)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount + "] von Plots ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!",
                                "Hinweis",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
                            return;
                        }

                        // A newly added function is assigned only to the current graphics page,
                        // whatever checkedGraphicsList held before.
                        checkedGraphicsList = new List<String>() { pOrgModel.mvGraphics.name };
                        mvFctDef.mvGraphicNamesList = new List<string>(checkedGraphicsList);
                        localPlotList.Add(mvFctDef);
                    }

                    // Rebuilding the list makes a new name appear in the right group.
                    updateComboBoxName();
                    dialogDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + ex.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens the calculator with the current, possibly incomplete, function and the local
        /// scalar copies; nothing is stored in localPlotList.
        /// </summary>
        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                MVFctDefinition mvFctDef = getOnlyNecessaryDataForCalculator();

                List<MVSinglePlot> calculatorPlotList = new List<MVSinglePlot>() { mvFctDef };
                MVFormCalculator mvCForm = new MVFormCalculator(this, pOrgModel, localScalarList, calculatorPlotList);
                DialogResult dr = mvCForm.ShowDialog();

                calculatorPlotList.Clear();
                calculatorPlotList = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Clearing the local list drops all edits; the caller's list was never touched.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                localPlotList.Clear();
                Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// The caller's list is emptied and refilled with the local objects themselves, so the
        /// local copies become the model's plots. Without a change, DialogResult is not set to OK,
        /// so the caller does not see OK.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                pOrgPlotList.Clear();
                foreach (MVSinglePlot pl in localPlotList)
                {
                    pOrgPlotList.Add(pl);
                }
                localPlotList.Clear();

                if (dialogDataChanged)
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// KeyPreview is on, so the form sees F1 and Escape before its WinForms controls; Escape
        /// behaves like the Cancel button.
        /// </summary>
        private void MVFunctionForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Funktionen");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }
        /// <summary>
        /// Same keys for the hosted Greek text boxes, whose key events reach this handler through
        /// the hooks set in the constructor.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Funktionen");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }


        #region Vom Designer generierter Code
        /// <summary>
        /// Standard designer disposal of the components container and the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the fixed layout; minimum and maximum size are equal, so the dialog cannot be
        /// resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelFct = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.labelVariable = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.labelMax = new System.Windows.Forms.Label();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.labelSteps = new System.Windows.Forms.Label();
            this.textBoxSteps = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxVariableGreek = new MVControlTextBoxGreek();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxFctGreek = new MVControlTextBoxGreek();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(32, 32);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(97, 29);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(171, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelFct
            // 
            this.labelFct.AutoSize = true;
            this.labelFct.Location = new System.Drawing.Point(32, 112);
            this.labelFct.Name = "labelFct";
            this.labelFct.Size = new System.Drawing.Size(36, 13);
            this.labelFct.TabIndex = 2;
            this.labelFct.Text = "f( x ) =";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(300, 29);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(90, 23);
            this.buttonAdd.TabIndex = 11;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(300, 58);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(90, 23);
            this.buttonDelete.TabIndex = 12;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // labelVariable
            // 
            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(32, 258);
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(48, 13);
            this.labelVariable.TabIndex = 6;
            this.labelVariable.Text = "Variable:";
            // 
            // labelMin
            // 
            this.labelMin.AutoSize = true;
            this.labelMin.Location = new System.Drawing.Point(32, 298);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(26, 13);
            this.labelMin.TabIndex = 8;
            this.labelMin.Text = "min:";
            // 
            // textBoxMin
            // 
            this.textBoxMin.Location = new System.Drawing.Point(97, 295);
            this.textBoxMin.MaxLength = 64;
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(93, 20);
            this.textBoxMin.TabIndex = 5;
            // 
            // labelMax
            // 
            this.labelMax.AutoSize = true;
            this.labelMax.Location = new System.Drawing.Point(32, 338);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(29, 13);
            this.labelMax.TabIndex = 10;
            this.labelMax.Text = "max:";
            // 
            // textBoxMax
            // 
            this.textBoxMax.Location = new System.Drawing.Point(97, 335);
            this.textBoxMax.MaxLength = 64;
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(93, 20);
            this.textBoxMax.TabIndex = 6;
            // 
            // labelSteps
            // 
            this.labelSteps.AutoSize = true;
            this.labelSteps.Location = new System.Drawing.Point(239, 298);
            this.labelSteps.Name = "labelSteps";
            this.labelSteps.Size = new System.Drawing.Size(46, 13);
            this.labelSteps.TabIndex = 12;
            this.labelSteps.Text = "Schritte:";
            // 
            // textBoxSteps
            // 
            this.textBoxSteps.Location = new System.Drawing.Point(300, 295);
            this.textBoxSteps.MaxLength = 64;
            this.textBoxSteps.Name = "textBoxSteps";
            this.textBoxSteps.Size = new System.Drawing.Size(90, 20);
            this.textBoxSteps.TabIndex = 8;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(75, 384);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(125, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(275, 384);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(125, 23);
            this.buttonOk.TabIndex = 14;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(242, 339);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 9;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            this.buttonCalculator.Location = new System.Drawing.Point(300, 253);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(90, 23);
            this.buttonCalculator.TabIndex = 7;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(300, 335);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(90, 23);
            this.buttonGraphics.TabIndex = 10;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(97, 255);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(133, 23);
            this.elementHost2.TabIndex = 4;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxVariableGreek;
            // 
            // elementHost1
            // 
            this.elementHost1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.elementHost1.Location = new System.Drawing.Point(97, 107);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(323, 121);
            this.elementHost1.TabIndex = 3;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxFctGreek;
            // 
            // MVFormFunction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 448);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxSteps);
            this.Controls.Add(this.labelSteps);
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.labelFct);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelName);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(483, 487);
            this.MinimumSize = new System.Drawing.Size(483, 487);
            this.Name = "MVFormFunction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Funktionen";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFunctionForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private IContainer components = null;
        private Label labelName;
        private ComboBox comboBoxName;
        private Label labelFct;
        private Button buttonAdd;
        private Button buttonDelete;
        private Label labelVariable;
        private Label labelMin;
        private TextBox textBoxMin;
        private Label labelMax;
        private TextBox textBoxMax;
        private Label labelSteps;
        private TextBox textBoxSteps;
        private Button buttonCancel;
        private Button buttonOk;
        private CheckBox checkBoxVisible;
        private Button buttonCalculator;
        private Button buttonGraphics;
        /// <summary>
        /// elementHost1 hosts the function text box, elementHost2 the variable text box.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private MVControlTextBoxGreek textBoxVariableGreek;
        private MVControlTextBoxGreek textBoxFctGreek;

        #endregion
    }
}
