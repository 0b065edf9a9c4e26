/*
 * A dialog evaluates a function expression, optionally with one variable set to a value, against
 * the model's scalars and shows the result as a real or complex number. The constructor fills
 * local plot and scalar lists with getCopy results of the passed elements, and all evaluation runs
 * on these local lists. The combo box offers function plots: those whose graphic names include the
 * model's current graphic come first, then a separator, then the rest. Picking an entry fills the
 * expression, variable and value fields. The calculate button reads and checks the fields, puts
 * the variable into the local scalar list for the evaluation only, and undoes that change in a
 * finally block. F1, Escape and Return behave the same on the form and inside the hosted Greek
 * text boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;


using SelvaVel;

namespace MVDgl
{
    public class MVFormCalculator : Form
    {
        /// <summary>
        /// Supplies the current graphic name used to group the combo box entries, and the scalar
        /// list against which the variable's value is evaluated.
        /// </summary>
        private MVModel                     pOrgModel;
        private List<MVSinglePlot>          pOrgPlotList;
        private List<MCScalar>              pOrgScalarList;
        /// <summary>
        /// Local lists built from getCopy results of the passed lists; buttonDoCalculation_Click
        /// changes localScalarList only for the duration of one evaluation.
        /// </summary>
        private List<MVSinglePlot>          localPlotList;
        private List<MCScalar>              localScalarList;

        private IContainer components = (IContainer) null;
        private Label labelFunction;
        private ComboBox comboBoxName;
        private Label labelExpression;
        private Button buttonDoCalculation;
        private Label labelResultTag;
        private Label labelResultRe;
        private Button buttonOk;
        private Label labelSetVariable;
        private TextBox textBoxVariableValue;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private MVControlTextBoxGreek textBoxVariableGreek;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxFctGreek;
        private Label labelResultIm;


        /// <summary>
        /// A null scalar or plot list is accepted and leaves the matching local list empty.
        /// </summary>
        public MVFormCalculator(Object sender, MVModel pOM, List<MCScalar> pOSL, List<MVSinglePlot> pOSPL)
        {
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.comboBoxName.MaxLength = 48;

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            this.pOrgScalarList = pOSL;
            this.localPlotList = new List<MVSinglePlot>();
            this.localScalarList = new List<MCScalar>();

            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar mvScalar in pOrgScalarList)
                {
                    localScalarList.Add(mvScalar.getCopy());
                }
            }

            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot mvSinglePlot in pOrgPlotList)
                {
                    localPlotList.Add(mvSinglePlot.getCopy());
                }
            }

            // The function box gets small and capital Greek letters, a length limit of 32767
            // characters and word wrapping; the variable box below gets the same letters but a
            // limit of 16.
            this.textBoxFctGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxFctGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxFctGreek.MaxLength = 32767;
            this.textBoxFctGreek.TextWrapping = System.Windows.TextWrapping.Wrap;

            // The hosted WPF boxes report keys through their own KeyDown, so the same F1, Escape
            // and Return handling is attached to them here.
            this.textBoxFctGreek.KeyDown += new System.Windows.Input.KeyEventHandler(greekUserControl_KeyDown);

            this.textBoxVariableGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxVariableGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxVariableGreek.MaxLength = 16;

            this.textBoxVariableGreek.KeyDown += new System.Windows.Input.KeyEventHandler(greekUserControl_KeyDown);

            updateComboBoxName();

            // Selects the first entry, or the second if the first is the separator text; setting
            // SelectedIndex raises comboBoxName_SelectedIndexChanged, which fills the input
            // fields.
            if (this.comboBoxName.Items.Count > 0)
            {
                if (!String.Equals(this.comboBoxName.Items[0].ToString(), "--------------------"))
                {
                    this.comboBoxName.SelectedIndex = 0;
                }
                else if (this.comboBoxName.Items.Count > 1)
                {
                    this.comboBoxName.SelectedIndex = 1;
                }
            }
        }


        /// <summary>
        /// Klasse überschreibt das Löschen - Event des Fensters
        /// </summary>
        /// <param name="disposing">true, wenn gelöscht wird</param>
        #region public_ConstDest
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))        // Datamembers und sonstige Löschroutinen
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion public_ConstDest

 
        /// <summary>
        /// Rebuilds the list of function plots in two groups. Example: function plots f and h
        /// belong to the current graphic and g does not, so the items become f, h, separator, g.
        /// The separator is added only when both groups are non-empty.
        /// </summary>
        private void updateComboBoxName()
        {
            // Remembers the current name so it can be selected again after the items are cleared
            // and refilled.
            string currentSelection = (string)this.comboBoxName.SelectedItem ;

            this.comboBoxName.Items.Clear();

            foreach (MVSinglePlot mvPlot in this.localPlotList)
            {
                if (mvPlot.isFunction())
                {
                    if (mvPlot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                    {
                        this.comboBoxName.Items.Add(mvPlot.name);
                    }
                }
            }

            if ((this.comboBoxName.Items.Count > 0) && (this.localPlotList.Count((MVSinglePlot x) => (x.isFunction() && (!(x.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)))) ) > 0))
            {
                this.comboBoxName.Items.Add("--------------------");
            }

            foreach (MVSinglePlot mvPlot in this.localPlotList)
            {
                if (mvPlot.isFunction())
                {
                    if (!mvPlot.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                    {
                        this.comboBoxName.Items.Add(mvPlot.name);
                    }
                }
            }

            this.comboBoxName.SelectedItem = currentSelection;
        }

        /// <summary>
        /// Shows the stored expression and variable name, and uses the definition's xmin as the
        /// variable's value.
        /// </summary>
        private void fillData(MVFctDefinition mvFctDef)
        {
            this.textBoxFctGreek.Text = mvFctDef.mcFct.fctStr;
            this.textBoxVariableGreek.Text = mvFctDef.variable;
            this.textBoxVariableValue.Text = MVExpression.getValueString(mvFctDef.xmin , null);
        }
        /// <summary>
        /// True only when both the prepared variable name and the prepared value text are
        /// non-empty; if either is empty, the expression is evaluated without a variable.
        /// </summary>
        private bool isWithVariable()
        {
            return ((MVExpression.getPreparedNameString(this.textBoxVariableGreek.Text).Length > 0) && (MVExpression.prepareForProcessing(this.textBoxVariableValue.Text).Length > 0)) ;
        }

        /// <summary>
        /// Builds a definition from the input fields. x0 is set only when a variable is given and
        /// its value evaluates to a scalar. The value is evaluated against the model's own scalar
        /// list, not the local copy. An empty rc_Str means success; otherwise it is prefixed with
        /// the header in errStr. The function text itself is not evaluated here.
        /// </summary>
        private MVFctDefinition getDataItem(out MCScalar x0, out string rc_Str)
        {
            MVFctDefinition mvFctDef = new MVFctDefinition();
            string errStr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str = string.Empty;

            x0 = null;

            MCExpressionEval mcScalarCalculator = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(this.textBoxFctGreek.Text);
            mvFctDef.variable = MVExpression.getPreparedNameString(this.textBoxVariableGreek.Text);

            if (isWithVariable())
            {
                try
                {
                    MCSymTab symTab = mcScalarCalculator.eval(MVExpression.prepareForProcessing(this.textBoxVariableValue.Text));
                    if (symTab.isScalar())
                    {
                        x0 = symTab.mcScalar; 
                        // The scalar takes the variable's name so buttonDoCalculation_Click can
                        // match it by name against the local scalar list.
                        x0.name = mvFctDef.variable;
                    }
                    else
                    {
                        rc_Str += "- Wert der Variablen! - Message: [\"kein Skalar\"]";
                    }
                }
                catch (Exception e)
                {
                    rc_Str += "- Wert der Variablen! - Message: [\"" + e.Message + "\"]";
                }
            }

            if (rc_Str.Length > 0)
            {
                rc_Str = errStr + rc_Str;
            }

            return mvFctDef;
        }

        /// <summary>
        /// Fails on an empty function string, and, when a variable is in use, on any message that
        /// MVExpression.isValidName appends for its name. It returns true only when nothing was
        /// appended.
        /// </summary>
        private bool validationCheck(MVFctDefinition mvFctDef, out string rc_Str)
        {
            rc_Str = string.Empty;

            if ((mvFctDef.mcFct.fctStr.Length == 0))
            {
                rc_Str += "- Keine Funktion eingegeben!\r\n";
            }

            if (isWithVariable())
            {
                MVExpression.isValidName(mvFctDef.variable, ref rc_Str, "");
            }

            return (rc_Str.Length == 0);
        }

        /// <summary>
        /// Finds a function plot with the selected name in the local list and treats it as an
        /// MVFctDefinition. Selecting the separator finds nothing and is ignored without a message.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string strName = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty;

                MVFctDefinition mvFctDef = (MVFctDefinition)this.localPlotList.Find((MVSinglePlot x) => (String.Compare(x.name, strName) == 0) && (x.isFunction()));
                if (mvFctDef != null)
                {
                    this.fillData(mvFctDef) ;
                }
                else if (!String.Equals(strName, "--------------------"))
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + er.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// The sequence is read fields, validate, apply the variable, evaluate on localScalarList,
        /// and show the result. Any exception shows a message and sets the result to "kein
        /// Ergebnis".
        /// </summary>
        private void buttonDoCalculation_Click(object sender, EventArgs e)
        {
            MVFctDefinition mvFctDef;
            string rc_Str;
            // These are declared outside the try so the finally block can undo the variable change
            // on every path.
            MCScalar changeScalar = null, backupScalar = null;

            try
            {
                MCScalar x0;
                mvFctDef = getDataItem(out x0, out rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\n\r\n" + rc_Str, "Error");
                    return;
                }

                if (!this.validationCheck(mvFctDef, out rc_Str))
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\nMathematischer Ausdruck oder Variable ungültig.\r\n" + rc_Str, "Error");
                    return;
                }

                // If a local scalar already has the variable's name, it is backed up and
                // overwritten; otherwise x0 is appended. Example: local a = 2 and the user sets a
                // = 5, so a holds 5 during evaluation and the finally block copies 2 back. A new
                // variable t is appended and then removed again.
                if (x0 != null)
                {
                    MCScalar findChangeScalar = this.localScalarList.Find((MCScalar x) => (String.Compare(x.name, x0.name) == 0));

                    if (findChangeScalar != null)
                    {
                        backupScalar = findChangeScalar.getCopy();
                        x0.copyTo(findChangeScalar);

                        changeScalar = findChangeScalar;
                    }
                    else
                    {
                        changeScalar = x0;
                        this.localScalarList.Add(changeScalar);
                    }
                }

                // Built on localScalarList so the evaluation sees the variable's value alongside
                // the copied scalars.
                MCExpressionEval mcScalarCalculator = new MCExpressionEval(this.localScalarList, null, null);

                MCSymTab rcObject;

                rcObject = mcScalarCalculator.eval(mvFctDef.mcFct);
                if (rcObject.isScalar())
                {
                    if (rcObject.isRealScalar())
                    {
                        this.labelResultRe.Text = MVExpression.getValueString(rcObject.mcScalar.d_value, null);
                        this.labelResultIm.Text = string.Empty;
                    }
                    else if (rcObject.isComplexScalar())
                    {
                        // The sign and the absolute value are written separately. Example: 3 - 4i
                        // is shown as "  3" on the first line and "-  i * 4" on the second, with
                        // the numbers formatted by getValueString.
                        this.labelResultRe.Text = (MCScalar.Re(rcObject.mcScalar) >= 0.0 ? "  " : "- ") + MVExpression.getValueString(Math.Abs(MCScalar.Re(rcObject.mcScalar)), null);
                        this.labelResultIm.Text = (MCScalar.Im(rcObject.mcScalar) >= 0.0 ? "+  " : "-  ") + "i * " +  MVExpression.getValueString(Math.Abs(MCScalar.Im(rcObject.mcScalar)), null);
                    }
                    else
                    {
                        // Non-scalar results are thrown into the catch below, so they are reported
                        // the same way as evaluation errors.
                        throw new Exception("Das Ergebnis der Funktion ist weder ein reeller noch ein komplexer Skalar!");
                    }
                }
                else
                {
                    throw new Exception("Das Ergebnis der Funktion ist kein Skalar!");
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n[ " + er.Message + " ]", "Fehler");
                this.labelResultRe.Text = "kein Ergebnis";
                this.labelResultIm.Text = string.Empty;
            }
            finally
            {
                // Undoes the change made above: it restores the backed-up value or removes the
                // appended scalar. The early returns happen before changeScalar is set, so they
                // leave nothing to undo.
                if (changeScalar != null)
                {
                    if (backupScalar != null)
                    {
                        backupScalar.copyTo(changeScalar);
                    }
                    else
                    {
                        this.localScalarList.Remove(changeScalar);
                    }
                }
            }
        }


        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// KeyPreview is true, so the form sees keys before the focused control does. Return with
        /// no modifier calculates, and SuppressKeyPress keeps that key from reaching the control;
        /// Return with a modifier passes through.
        /// </summary>
        private void MVCalculatorForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp((Control)this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, (object)"Online-Rechner");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.buttonOk_Click(sender, null);
            }
            else if (e.KeyCode == Keys.Return)
            {
                if (e.Modifiers == Keys.None)
                {
                    this.buttonDoCalculation_Click(sender, null);
                    e.SuppressKeyPress = true;
                }
            }
        }

        /// <summary>
        /// Return with any modifier in the function box inserts a line break. AcceptsReturn is
        /// switched on only for the EnterLineBreak command and then set back to its previous value.
        /// In the variable box, a modified Return does nothing.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                Help.ShowHelp((Control)this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, (object)"Online-Rechner");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.buttonOk_Click(sender, null);
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                {
                    this.buttonDoCalculation_Click(sender, null);
                }
                else
                {
                    if (sender == this.textBoxFctGreek)
                    {
                        bool acceptsReturn = this.textBoxFctGreek.textBox.AcceptsReturn;
                        this.textBoxFctGreek.textBox.AcceptsReturn = true;
                        System.Windows.Documents.EditingCommands.EnterLineBreak.Execute(null, this.textBoxFctGreek.textBox);
                        this.textBoxFctGreek.textBox.AcceptsReturn = acceptsReturn;
                    }
                }
            }
        }
        #region Vom Windows Form Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFunction = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelExpression = new System.Windows.Forms.Label();
            this.buttonDoCalculation = new System.Windows.Forms.Button();
            this.labelResultTag = new System.Windows.Forms.Label();
            this.labelResultRe = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelSetVariable = new System.Windows.Forms.Label();
            this.textBoxVariableValue = new System.Windows.Forms.TextBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxFctGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxVariableGreek = new MVDgl.MVControlTextBoxGreek();
            this.labelResultIm = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelFunction
            // 
            this.labelFunction.AutoSize = true;
            this.labelFunction.Location = new System.Drawing.Point(42, 41);
            this.labelFunction.Name = "labelFunction";
            this.labelFunction.Size = new System.Drawing.Size(51, 13);
            this.labelFunction.TabIndex = 0;
            this.labelFunction.Text = "Funktion:";
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(112, 38);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(239, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelExpression
            // 
            this.labelExpression.AutoSize = true;
            this.labelExpression.Location = new System.Drawing.Point(42, 86);
            this.labelExpression.Name = "labelExpression";
            this.labelExpression.Size = new System.Drawing.Size(55, 13);
            this.labelExpression.TabIndex = 2;
            this.labelExpression.Text = "Ausdruck:";
            // 
            // buttonDoCalculation
            // 
            this.buttonDoCalculation.Location = new System.Drawing.Point(45, 243);
            this.buttonDoCalculation.Name = "buttonDoCalculation";
            this.buttonDoCalculation.Size = new System.Drawing.Size(124, 23);
            this.buttonDoCalculation.TabIndex = 7;
            this.buttonDoCalculation.Text = "berechnen";
            this.buttonDoCalculation.UseVisualStyleBackColor = true;
            this.buttonDoCalculation.Click += new System.EventHandler(this.buttonDoCalculation_Click);
            // 
            // labelResultTag
            // 
            this.labelResultTag.AutoSize = true;
            this.labelResultTag.Location = new System.Drawing.Point(209, 248);
            this.labelResultTag.Name = "labelResultTag";
            this.labelResultTag.Size = new System.Drawing.Size(60, 13);
            this.labelResultTag.TabIndex = 8;
            this.labelResultTag.Text = "Ergebnis = ";
            // 
            // labelResultRe
            // 
            this.labelResultRe.Location = new System.Drawing.Point(264, 248);
            this.labelResultRe.Name = "labelResultRe";
            this.labelResultRe.Size = new System.Drawing.Size(171, 13);
            this.labelResultRe.TabIndex = 9;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(315, 292);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 11;
            this.buttonOk.Text = "Schließen";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelSetVariable
            // 
            this.labelSetVariable.AutoSize = true;
            this.labelSetVariable.Location = new System.Drawing.Point(173, 198);
            this.labelSetVariable.Name = "labelSetVariable";
            this.labelSetVariable.Size = new System.Drawing.Size(13, 13);
            this.labelSetVariable.TabIndex = 5;
            this.labelSetVariable.Text = "=";
            // 
            // textBoxVariableValue
            // 
            this.textBoxVariableValue.Location = new System.Drawing.Point(202, 195);
            this.textBoxVariableValue.MaxLength = 128;
            this.textBoxVariableValue.Name = "textBoxVariableValue";
            this.textBoxVariableValue.Size = new System.Drawing.Size(102, 20);
            this.textBoxVariableValue.TabIndex = 6;
            // 
            // elementHost1
            // 
            this.elementHost1.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.elementHost1.Location = new System.Drawing.Point(112, 83);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(278, 85);
            this.elementHost1.TabIndex = 3;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxFctGreek;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(45, 194);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(108, 23);
            this.elementHost2.TabIndex = 4;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxVariableGreek;
            // 
            // labelResultIm
            // 
            this.labelResultIm.Location = new System.Drawing.Point(264, 268);
            this.labelResultIm.Name = "labelResultIm";
            this.labelResultIm.Size = new System.Drawing.Size(171, 13);
            this.labelResultIm.TabIndex = 10;
            // 
            // MVFormCalculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(447, 338);
            this.Controls.Add(this.labelResultIm);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.textBoxVariableValue);
            this.Controls.Add(this.labelSetVariable);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.labelResultRe);
            this.Controls.Add(this.labelResultTag);
            this.Controls.Add(this.buttonDoCalculation);
            this.Controls.Add(this.labelExpression);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelFunction);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(463, 377);
            this.MinimumSize = new System.Drawing.Size(463, 377);
            this.Name = "MVFormCalculator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Online-Rechner";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVCalculatorForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
