/*
 * Lets the user define a new named constant or change an existing one. The form works directly on
 * the scalar list the caller passes in, not on a copy. The constructor sets up two input boxes
 * that accept Greek letters, and when a name is given it fills them from the list entry with that
 * name. On OK, getDataItem reads the name and evaluates the value against that same list.
 * validationCheck then tests the name and warns about clashes with plot variables. The result is
 * either added to the list or copied onto the existing entry, and only that path sets DialogResult
 * to OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Windows.Input;
using SelvaVel;

namespace MVDgl
{
    public class MVFormAddConstGlobal : Form
    {
        private MVModel pOrgModel;
        /// <summary>
        /// These are the caller's own lists. A successful OK adds to or overwrites entries in
        /// pOrgScalarList, while pOrgPlotList is only read for the clash check in validationCheck.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// Built over pOrgScalarList so the value field may be an expression that uses other
        /// constants. The matrix and function lists are passed as null.
        /// </summary>
        private MCExpressionEval mcExpressionEval;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelValue;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxNameGreek;
        private ElementHost elementHost2;
        private MVControlTextBoxGreek textBoxValueGreek;

        public MVFormAddConstGlobal(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCScalar> pOSL, string selectedName)
        {
            this.InitializeComponent();
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");
            pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            this.pOrgScalarList = pOSL;
            this.mcExpressionEval = new MCExpressionEval(this.pOrgScalarList, null, null);
            textBoxNameGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxNameGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // Names are capped at 16 characters, while the value box allows 32767 so that long
            // expressions fit.
            textBoxNameGreek.MaxLength = 16;
            textBoxNameGreek.KeyDown += this.greekUserControl_KeyDown;

            textBoxValueGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxValueGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxValueGreek.MaxLength = 32767;
            textBoxValueGreek.KeyDown += this.greekUserControl_KeyDown;
            // If selectedName is empty or not in the list, both boxes stay empty and OK creates a
            // new entry. The first matching entry fills the boxes and ends the search.
            if (selectedName.Length > 0)
            {
                foreach (MCScalar mcScalar in this.pOrgScalarList)
                {
                    if (string.Compare(mcScalar.name, selectedName) == 0)
                    {
                        this.fillData(mcScalar);
                        return;
                    }
                }
            }
        }
        private void fillData(MCScalar mcScalar)
        {
            this.textBoxNameGreek.Text = mcScalar.name;
            this.textBoxValueGreek.Text = MVExpression.getValueString(mcScalar);
        }

        /// <summary>
        /// Returns the parsed constant together with rc_Str, which stays empty on success. On
        /// failure rc_Str holds a header line plus one line per failed field, and only the value is
        /// checked here. For example, a value text the evaluator cannot turn into a number gives
        /// the header plus a line naming the returned RCDouble code.
        /// </summary>
        private MCScalar getDataItem(out string rc_Str)
        {
            MCScalar rcDef = new MCScalar();
            string errMessage = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str = string.Empty;

            // The name is normalised before any check, so the validation and the duplicate lookup
            // both work on the prepared name, not the raw text.
            rcDef.name = MVExpression.getPreparedNameString(this.textBoxNameGreek.Text);

            MVExpression.RCDouble rcDoub;
            // The value is written straight into rcDef.d_value through the out parameter. On
            // failure the caller still receives the object but ignores it, because rc_Str is not
            // empty.
            if ((rcDoub = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxValueGreek.Text, out rcDef.d_value, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
            {
                rc_Str += "- Wert nicht korrekt formuliert! \t- ErrorCode [" + rcDoub.ToString() + "]\r\n";
            }

            if (rc_Str.Length > 0)
            {
                rc_Str = errMessage + rc_Str;
            }
            return rcDef;
        }

        /// <summary>
        /// Shows an error and returns false when the name is invalid. If the name is valid but
        /// already used in a plot, the user is warned, and only Yes keeps the result true; No and
        /// Cancel both return false.
        /// </summary>
        private bool validationCheck(MCScalar mvConstDef, out string rc_Str)
        {
            bool yesOrNo = true; ;
            rc_Str = string.Empty;

            //
            // nur wenn der Name fehlerfrei ist, soll hier noch auf DoppelDef. getestet werden
            //
            MVExpression.isValidName(mvConstDef.name, ref rc_Str);
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                yesOrNo = false;
            }
            else
            {
                // A temporary MVModel wraps the original plot list so the model's usage search can
                // run. rc_Str collects the plots that use the name, for the warning text.
                MVModel interimModel = new MVModel();
                interimModel.mvSinglePlotList = this.pOrgPlotList;
                if (!interimModel.checkForUsedVariable(mvConstDef.name, ref rc_Str))
                {
                    if (MessageBox.Show("Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n" + rc_Str +
                        "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!" +
                        "\r\n\r\nSoll die Konstante dennoch unter diesem Namen definiert werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        // yesOrNo is still true at this point, so negating it sets it to false.
                        yesOrNo = !yesOrNo;
                    }
                }
            }
            return yesOrNo;
        }

        //
        // hier beginnen die Eventhandler
        //

        // Cancel wird gedrückt
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        //
        // der OK-Knopf wird gedrückt und durchgearbeitet
        //
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            MCScalar mcScalar;
            try
            {
                // An empty name ignores the click without a message and leaves the dialog open.
                if (this.textBoxNameGreek.Text.Length == 0)
                {
                    return;
                }
                else
                {
                    string rc_str;
                    mcScalar = this.getDataItem(out rc_str);
                    if (rc_str.Length > 0)
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_str, "Error");
                    }
                    else
                    {
                        if (this.validationCheck(mcScalar, out rc_str))
                        {
                            // Names are matched with string.Compare, which is case-sensitive, so
                            // "a" and "A" are treated as two different constants.
                            MCScalar mcExists = this.pOrgScalarList.Find(x => string.Compare(x.name, mcScalar.name) == 0);
                            if (mcExists == null)
                            {
                                // The count limit applies only to new names. Overwriting an
                                // existing constant keeps the list length the same, so an entry
                                // can still be edited when the list is full.
                                if (this.pOrgScalarList.Count >= MVModel.Const_MaxConstantsCount)
                                {
                                    MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxConstantsCount.ToString() + "] von Konstanten ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    return;
                                }
                                else
                                {
                                    this.pOrgScalarList.Add(mcScalar);
                                }
                            }
                            else
                            {
                                // Copying onto the found instance keeps the same object in the
                                // list, so every holder of that reference sees the new value.
                                mcScalar.copyTo(mcExists);
                            }
                            this.DialogResult = DialogResult.OK;
                            this.Close();
                        }
                    }
                }
            }
            catch (Exception eV)
            {
                // Any exception while reading or checking ends in this warning, and the dialog
                // stays open whichever button is pressed.
                if (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\nMessage: [" + eV.Message + "]",
                    "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    return;
                }
            }
        }

        ///
        ///  Eventhandler für Key-Rückmeldung auf die Form
        ///  hier für F1, return, escape
        ///
        private void MVAddConstForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
                return;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// beim Drücken einer Taste im Kontext des MVControlTextBoxGreek-Objects wird hier gecheckt,
        /// ob die ENTER-Taste gedrückt wurde; wenn ja, soll der Cursor an die nächste Inputbox springen - dies soll ohne Modifier gehen,
        /// wenn SHIFT+ENTER oder STRG+ENTER gedrückt wurde, dann passiert nichts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // These events come from the hosted Greek text boxes as WPF key events. F1 and Escape
            // are handled here with the same effect as in MVAddConstForm_KeyDown.
            if (e.Key == Key.Return)
            {
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                {
                    // Enter in the name box moves focus to the value box's inner textBox, and
                    // Enter in the value box runs the OK logic. The user can type the name, press
                    // Enter, type the value and press Enter.
                    if (sender == this.textBoxNameGreek)
                    {
                        this.textBoxValueGreek.textBox.Focus();
                        return;
                    }
                    else if (sender == this.textBoxValueGreek)
                    {
                        this.buttonOk_Click(sender, null);
                        return;
                    }
                }
            }
            else if (e.Key == Key.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
                return;
            }
            else if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }
        #region code by windows form designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The equal minimum and maximum sizes keep the window from being resized. KeyPreview lets
        /// the form's KeyDown handler see keys before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.labelValue = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxNameGreek = new MVControlTextBoxGreek();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxValueGreek = new MVControlTextBoxGreek();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(43, 40);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(43, 74);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(33, 13);
            this.labelValue.TabIndex = 1;
            this.labelValue.Text = "Wert:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(46, 116);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(91, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(181, 116);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(91, 23);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(112, 37);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(160, 23);
            this.elementHost1.TabIndex = 2;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxNameGreek;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(112, 71);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(160, 23);
            this.elementHost2.TabIndex = 3;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxValueGreek;
            // 
            // MVAddConstForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 177);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelName);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(340, 216);
            this.MinimumSize = new System.Drawing.Size(340, 216);
            this.Name = "MVAddConstForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Konstanten definieren";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVAddConstForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
