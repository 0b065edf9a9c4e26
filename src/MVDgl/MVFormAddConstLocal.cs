/*
 * Creates a new named scalar constant, or edits one, directly in the list the caller passes in.
 * The constructor builds an expression evaluator over the local constants plus any global
 * constants whose names no local one uses, so a value may be written as an expression over other
 * constants. If selectedName matches a local constant, the constructor preloads that constant's
 * name and value into the fields. On OK, getDataItem parses the input and validationCheck checks
 * the name; the constant is then appended or overwritten in the caller's list and the dialog
 * closes with DialogResult.OK. Enter, F1 and Escape are handled both on the form and inside the
 * hosted WPF text boxes.
 */
using System;
using System.Windows;

namespace MVDgl
{
    public partial class MVFormAddConstLocal : System.Windows.Forms.Form
    {
        private MVModel pOrgModel;
        private System.Collections.Generic.List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// This is the caller's own list: buttonOk_Click adds to it or overwrites its entries in
        /// place, so the caller sees the change without getting anything back.
        /// </summary>
        private System.Collections.Generic.List<SelvaVel.MCScalar> pOrgScalarList;
        /// <summary>
        /// May be null, in which case the evaluator sees only the local constants.
        /// </summary>
        private System.Collections.Generic.List<SelvaVel.MCScalar> pOrgGlobalScalarList;
        private SelvaVel.MCExpressionEval mcExpressionEval;

        public MVFormAddConstLocal(object sender, 
                                   MVModel pOM,
                                   System.Collections.Generic.List<MVSinglePlot> pOSPL,
                                   System.Collections.Generic.List<SelvaVel.MCScalar> pOSL,
                                   string selectedName,
                                   System.Collections.Generic.List<SelvaVel.MCScalar> pOGSL)
        {
            InitializeComponent();

            Icon = new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");

            pOrgModel = pOM;
            pOrgPlotList = pOSPL;
            pOrgScalarList = pOSL;
            pOrgGlobalScalarList = pOGSL;

            // Erzeuge neue Liste um die Inhalte aller verfügbaren MCScalare zu speichern
            var localGlobalScalarList = new System.Collections.Generic.List<SelvaVel.MCScalar>(pOrgScalarList);
            if (pOrgGlobalScalarList != null)
            {
                foreach (var pt in pOrgGlobalScalarList)
                {
                    // Local names win over global ones: with a local "a" = 1 and a global "a" = 2,
                    // only the local "a" reaches the evaluator. The comparison is case-sensitive.
                    if (pOrgScalarList.Find(x => (string.Compare(x.name, pt.name) == 0)) == null)
                        localGlobalScalarList.Add(pt);
                }
            }

            mcExpressionEval = new SelvaVel.MCExpressionEval(localGlobalScalarList, null, null);

            // FormDesigner geht nicht. Ich vermute, dass dafür die Methode fillGreek() mit Gewalt im 
            // Konstruktor von MVControlTextBoxGreek aufgerufen haben müsste. Böser Hack!!!
            textBoxNameGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxNameGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // The name is limited to 16 characters, while the value field allows 32767 characters
            // so that long expressions fit.
            textBoxNameGreek.MaxLength = 16;
            textBoxNameGreek.KeyDown += this.greekUserControl_KeyDown;
            // FormDesigner geht nicht. Ich vermute, dass dafür die Methode fillGreek() mit Gewalt im 
            // Konstruktor von MVControlTextBoxGreek aufgerufen haben müsste. Böser Hack!!!
            textBoxValueGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxValueGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxValueGreek.MaxLength = 32767;
            textBoxValueGreek.KeyDown += this.greekUserControl_KeyDown;

            // test ob selectedName in Datenliste enthalten ist. Wenn ja, 
            // dann dieses Element als Eingabe-Vorgabe nehmen
            if (selectedName.Length > 0)
            {
                // selectedName must not be null, because Length is read before this loop. An empty
                // string opens blank fields for a new constant.
                foreach (var it in pOrgScalarList)
                {
                    if (string.Compare(it.name, selectedName) == 0)
                    {
                        // Only the first constant with a matching name is loaded.
                        fillData(it);
                        return;
                    }
                }
            }
        }

        #region Msgs

        private void fillData(SelvaVel.MCScalar mcScalar)
        {
            textBoxNameGreek.Text = mcScalar.name;
            textBoxValueGreek.Text = MVExpression.getValueString(mcScalar, null);
        }

        /// <summary>
        /// Builds a fresh scalar from the text boxes, with the name normalized by
        /// getPreparedNameString. The value is read through mcExpressionEval, so expressions over
        /// other constants are resolved. Errors are returned in rc_Str, and the returned scalar is
        /// only usable when rc_Str is empty.
        /// </summary>
        private SelvaVel.MCScalar getDataItem(out string rc_Str)
        {
            var var = new SelvaVel.MCScalar();
            var err_str = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            rc_Str = string.Empty;

            // get name
            var.name = MVExpression.getPreparedNameString(textBoxNameGreek.Text);

            // Sonderfall: alle Felder die "sonst" einen double Wert enthalten!
            {
                var r_c = MVExpression.getDoubleFromStringWithErrorCode(textBoxValueGreek.Text, out var.d_value, mcExpressionEval);
                if (r_c != MVExpression.RCDouble.NO_ERROR)
                    rc_Str += "- Wert nicht korrekt formuliert! \t- ErrorCode [" + r_c.ToString() + "]\r\n";
            }

            // The header is prepended only when an error line exists, so an empty rc_Str means
            // success.
            if (rc_Str.Length > 0)
                rc_Str = err_str + rc_Str;

            return var;
        }

        /// <summary>
        /// Returns false if the name is invalid; the message is shown here. If the name collides
        /// with plot usage, the user's answer decides: Yes keeps it, while No or Cancel rejects it.
        /// With no collision it returns true.
        /// </summary>
        private bool validationCheck(SelvaVel.MCScalar mvConstDef, out string rc_Str)
        {
            var opt_out = true;
            rc_Str = string.Empty;

            MVExpression.isValidName(mvConstDef.name, ref rc_Str, "");
            if (rc_Str.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str,
                                                     "Fehler");
                // rc_Str is non-empty at this point, so this always returns false.
                return rc_Str.Length == 0;
            }

            // A temporary model that holds only the caller's plot list lets checkForUsedVariable
            // search those plots; a false result means the name is in use, and rc_Str then lists
            // where.
            if (!new MVModel() { mvSinglePlotList = pOrgPlotList }.checkForUsedVariable(mvConstDef.name, ref rc_Str))
                if (System.Windows.Forms.MessageBox.Show("Die Konstante [" + mvConstDef.name + "]" +
                                                         " ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n" + rc_Str +
                                                         "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!" +
                                                         "\r\n\r\nSoll die Konstante dennoch unter diesem Namen definiert werden?",
                                                         "Warnung",
                                                         System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                                                         System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    return opt_out;
                else
                    return !opt_out;

            return opt_out;
        }

        #endregion Msgs

        #region Events

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            SelvaVel.MCScalar mcScalar;
            try
            {
                // An empty name is silently ignored and the dialog stays open.
                if (textBoxNameGreek.Text.Length == 0)
                    return;

                // get inputs
                string strErrMsg;
                mcScalar = getDataItem(out strErrMsg);

                // When the input cannot be parsed, the message is shown and the dialog stays open
                // so the user can correct it.
                if (strErrMsg.Length > 0)
                {
                    System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + strErrMsg, "Error");
                    return;
                }

                // validation checks - names ok? used?
                if (validationCheck(mcScalar, out strErrMsg))
                {
                    // Eintrag schon vorhanden?
                    var it = pOrgScalarList.Find(x => (string.Compare(x.name, mcScalar.name) == 0));
                    // An existing name is overwritten through copyTo, so editing never hits the
                    // limit; only new names are checked against Const_MaxConstantsCount. For
                    // example, with a full list, editing an existing constant still works but
                    // adding another is refused.
                    if (it == null)
                    { // nein, einfach hinten im Scalaren-Vector anhängen!
                        if (pOrgScalarList.Count >= MVModel.Const_MaxConstantsCount)
                        {
                            System.Windows.Forms.MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxConstantsCount.ToString() + "]" +
                                                                 " von Konstanten ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!",
                                                                 "Hinweis",
                                                                 System.Windows.Forms.MessageBoxButtons.OKCancel,
                                                                 System.Windows.Forms.MessageBoxIcon.Warning);
                            // The dialog stays open whichever button the user picks in the message
                            // box.
                            return;
                        }
                        else
                            pOrgScalarList.Add(mcScalar);
                    }
                    else // copy data sets
                        mcScalar.copyTo(it);

                    // Form schließen
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    // DialogResult is set before Close so the caller can tell a save from a
                    // cancel; the cancel and Escape paths leave it at its default.
                    Close();
                }
            }
            catch (Exception xmsg)
            {
                // Any exception from parsing, validation or updating the list ends here, and the
                // dialog stays open.
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!" +
                                                     "\r\nMessage: [" + xmsg.Message + "]",
                                                     "Fehler",
                                                     System.Windows.Forms.MessageBoxButtons.OKCancel,
                                                     System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// KeyPreview is enabled in the designer, so F1 opens the help keyword "Konstanten" and
        /// Escape cancels even while a WinForms control has focus.
        /// </summary>
        private void MVAddConstForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F1)
                System.Windows.Forms.Help.ShowHelp(this, "MVDglHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Konstanten");
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// Handles WPF key events from the two hosted text boxes. Enter with no modifier moves
        /// focus from the name field to the value field's inner text box, and in the value field it
        /// submits like OK. Enter with a modifier does nothing here.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                if (sender == textBoxNameGreek)
                    textBoxValueGreek.textBox.Focus();
                else if (sender == textBoxValueGreek)
                    buttonOk_Click(sender, null);
            }
            else if (e.Key == System.Windows.Input.Key.F1)
                System.Windows.Forms.Help.ShowHelp(this, "MVDglHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Konstanten");
            else if (e.Key == System.Windows.Input.Key.Escape)
                buttonCancel_Click(sender, null);
        }

        #endregion Events
    }
}
