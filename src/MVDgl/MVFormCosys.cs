/*
 * Lets the user edit a coordinate system and copy it to one or more graphics pages. The editable
 * values are the origin, the axis ranges, linear or log scale per axis, a y dB flag, grid start
 * and step per axis, and the axis labels. The constructor loads the current page's coordinate
 * system into the controls through fillData. The OK handler runs getDataItem to parse the fields,
 * then validationCheck to test ranges. It then copies the result into every page named in
 * checkedGraphicsList whose coordinate system differs. That list starts with the current page
 * only, and the graphics button passes it to the page-selection dialog.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MVDgl {
    public partial class MVFormCosys : Form {
        /// <summary>
        /// Applied as MaxLength to both hosted Greek label boxes.
        /// </summary>
        private const int Const_maxLabelLength = 16;
        /// <summary>
        /// Caller-supplied model. Its mvGraphics supplies the initial values and its mvGraphicsList
        /// is searched by name on OK.
        /// </summary>
        private MVModel pOrgModel = null;
        /// <summary>
        /// Only read by fillData at construction. OK writes through each found page's cs, not
        /// through this reference.
        /// </summary>
        private MVCoordSys csOrg = null;

        /// <summary>
        /// Lets field text be evaluated against the model's scalar list. getDataItem passes it to
        /// every parse call.
        /// </summary>
        private SelvaVel.MCExpressionEval mcExpressionEval = null;

        /// <summary>
        /// Names of the pages that receive the edited coordinate system on OK. Matched against
        /// MVGraphics.name.
        /// </summary>
        private List<string> checkedGraphicsList = null;

        /// <summary>
        /// Dialog des Koordinatensystems zum Editieren aller Achsen, Grenzwerte etc.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pOM"></param>
        public MVFormCosys(object sender, MVModel pOM) {
            // Must come first: the Greek label boxes and all other controls used below are created
            // here.
            InitializeComponent();

            // Loads the icon from a resource embedded next to this type.
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            pOrgModel = pOM;
            csOrg     = pOrgModel.mvGraphics.cs;

            // Only the scalar list is supplied; the other two arguments are null.
            mcExpressionEval = new SelvaVel.MCExpressionEval(pOrgModel.mcScalarList, null, null);

            // Both small and capital Greek letters are added, so either case is available in the x
            // label.
            this.textBoxLabelxGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxLabelxGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxLabelxGreek.MaxLength = Const_maxLabelLength;
            // The hosted box raises WPF key events. They are routed to greekUserControl_KeyDown,
            // which repeats the form's F1 and Escape handling.
            this.textBoxLabelxGreek.KeyDown += this.greekUserControl_KeyDown;

            this.textBoxLabelyGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.textBoxLabelyGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.textBoxLabelyGreek.MaxLength = Const_maxLabelLength;
            this.textBoxLabelyGreek.KeyDown += this.greekUserControl_KeyDown;

            // By default only the page the dialog was opened from is updated.
            checkedGraphicsList = new List<string> { pOrgModel.mvGraphics.name};

            // Runs after the label boxes are configured, so the stored labels land in fully set-up
            // controls.
            fillData(csOrg);
        }
        /// <summary>
        /// Objektdaten in Dialogfelder kopieren
        /// </summary>
        /// <param name="cp"></param>
        private void fillData(MVCoordSys cp) {
            // Each number is turned back into text with getValueString, giving the same kind of
            // text the OK parse reads.
            textBoxX0x.Text         = MVExpression.getValueString(cp.x0[0], null);
            textBoxX0y.Text         = MVExpression.getValueString(cp.x0[1], null);
            textBoxXmin.Text        = MVExpression.getValueString(cp.xmin, null);
            textBoxXmax.Text        = MVExpression.getValueString(cp.xmax, null);
            textBoxYmin.Text        = MVExpression.getValueString(cp.ymin, null);
            textBoxYmax.Text        = MVExpression.getValueString(cp.ymax, null);
            textBoxXstart.Text      = MVExpression.getValueString(cp.grid_xstart, null);
            textBoxXdelta.Text      = MVExpression.getValueString(cp.grid_xdelta, null);
            textBoxYstart.Text      = MVExpression.getValueString(cp.grid_ystart, null);
            textBoxYdelta.Text      = MVExpression.getValueString(cp.grid_ydelta, null);

            textBoxLabelxGreek.Text = cp.labelx;       
            textBoxLabelyGreek.Text = cp.labely;

            // Any style other than LOGARITHM is shown as linear.
            if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                radioButtonXlog.Checked   = true;
            else
                radioButtonXlinear.Checked= true;

            if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                radioButtonYlog.Checked   = true;
            else
                radioButtonYlinear.Checked= true;

            // Set after the radio buttons on purpose. radioButtonYlinear_CheckedChanged clears dB
            // whenever linear becomes checked, so this order keeps the stored flag.
            checkBoxYdB.Checked = cp.yStyle_dB;

            checkBoxGridLines.Checked = cp.grid_LinesVisible;
        }
        /// <summary>
        /// Aus den Dialogfeldern die Daten holen
        /// </summary>
        /// <param name="rc_Str"></param>
        /// <returns></returns>
        private MVCoordSys getDataItem(out string rc_Str) {
            // New instance filled from the controls. The model is untouched until buttonOk_Click
            // copies it.
            MVCoordSys cp = new MVCoordSys();
            // Fehlermeldung aufbauen      
            string strInfo = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            // Stays empty when every field parses; callers test its Length.
            rc_Str = "";
            //
            // Editierbare Felder einlesen
            //
            MVExpression.RCDouble status;
            // Every field is parsed even after one fails, so the message lists all bad fields. For
            // example, bad x_min and y_max give two lines, each with its RCDouble code.
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxX0x.Text, out cp.x0[0], mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- x0.x " + "\t\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxX0y.Text, out cp.x0[1], mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- x0.y " + "\t\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxXmin.Text, out cp.xmin, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- x_min " + "\t\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxXmax.Text, out cp.xmax, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- x_max " + "\t\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxYmin.Text, out cp.ymin, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- y_min " + "\t\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxYmax.Text, out cp.ymax, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- y_max " + "\t\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxXstart.Text, out cp.grid_xstart, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- Gitter x_start " + "\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxXdelta.Text, out cp.grid_xdelta, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- Gitter x_delta " + "\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxYstart.Text, out cp.grid_ystart, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- Gitter y_start " + "\t- ErrorCode [" + status.ToString() + "]\r\n";
            if ((status = MVExpression.getDoubleFromStringWithErrorCode(textBoxYdelta.Text, out cp.grid_ydelta, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                rc_Str += "- Gitter y_delta " + "\t- ErrorCode [" + status.ToString() + "]\r\n"; 

            // Check boxes and radio buttons cannot fail, so they are read without error handling.
            cp.grid_LinesVisible = checkBoxGridLines.Checked;

            cp.xStyle = (radioButtonXlog.Checked) ? MVCoordSys.mvCSStyle.LOGARITHM : MVCoordSys.mvCSStyle.LINEAR;
            cp.yStyle = (radioButtonYlog.Checked) ? MVCoordSys.mvCSStyle.LOGARITHM : MVCoordSys.mvCSStyle.LINEAR;
            cp.yStyle_dB = checkBoxYdB.Checked;

            cp.labelx = textBoxLabelxGreek.Text;
            cp.labely = textBoxLabelyGreek.Text;

            // The header is prepended only when at least one field failed.
            if (rc_Str.Length > 0)
                rc_Str = strInfo + rc_Str;
            // Returned even when rc_Str reports errors. Fields that failed hold whatever the parse
            // left in them.
            return cp;
        }
        /// <summary>
        /// Validierung von Min, Max, x0 der x- und y-Achse
        /// </summary>
        /// <param name="cp"></param>
        /// <param name="rc_Str"></param>
        /// <returns></returns>
        private bool validationCheck(MVCoordSys cp, out string rc_Str) {
            // All checks run and their messages accumulate, so several problems are shown
            // together.
            rc_Str = "";
            //
            // min < max?
            //
            if (cp.xmin >= cp.xmax)
                rc_Str += "- x_min größer oder gleich x_max!\r\n";
            if (cp.ymin >= cp.ymax)
                rc_Str += "- y_min größer oder gleich y_max!\r\n";
            //
            // x0 im Bereich min/max?
            //
            if ((cp.x0[0] > cp.xmax) || (cp.x0[0] < cp.xmin))
                rc_Str += "- x-Ursprung (x0.x) nicht im Bereich x_min, x_max!\r\n";
            if ((cp.x0[1] > cp.ymax) || (cp.x0[1] < cp.ymin))
                rc_Str += "- y-Ursprung (x0.y) nicht im Bereich y_min, y_max!\r\n";
            //
            // Logarithmische Skala - zulässige min-Werte?
            //
            if ((cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM) && (cp.xmin <= 0.0))
                rc_Str += "- x-Achsen log-Skala und x_min kleiner oder gleich 0!\r\n";
            if ((cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM) && (cp.ymin <= 0.0))
                rc_Str += "- y-Achsen log-Skala und y_min kleiner oder gleich 0!\r\n";
            //
            // Logarithmische Skala - zulässige Anfangswerte der Gitter?
            //
            if ((cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM) && (cp.grid_xstart <= 0.0) && (cp.grid_xdelta > 0.0))
                rc_Str += "- x-Achsen log-Skala und Gitter x_start kleiner oder gleich 0!\r\n";
            if ((cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM) && (cp.grid_ystart <= 0.0) && (cp.grid_ydelta > 0.0))
                rc_Str += "- y-Achsen log-Skala und Gitter y_start kleiner oder gleich 0!\r\n";
            //
            // Wiederholungsrate von Gitter, Markierungen gewünscht, aber Anfangsindex zu groß (ausserhalb des Bereichs?
            //
            if ((cp.grid_xstart > cp.xmax) && (cp.grid_xdelta > 0.0))
                rc_Str += "- Gitter x_start größer als x_max!\r\n";
            if ((cp.grid_ystart > cp.ymax) && (cp.grid_ydelta > 0.0))
                rc_Str += "- Gitter y_start größer als y_max!\r\n";
            //
            // Zu viele Linien?
            //
            if (cp.getNrOfGrid_xLines() > 400.0)
                rc_Str += "- Anzahl der x-Gitterlinien oder x-Achsenmarkierungen größer als [" + 400.0.ToString() + "]!\r\n";
            if (cp.getNrOfGrid_yLines() > 400.0)
                rc_Str += "- Anzahl der y-Gitterlinien oder y-Achsenmarkierungen größer als [" + 400.0.ToString() + "]!\r\n";
            if (rc_Str.Length > 0) {
                // Shows its own message box; the caller only receives the bool.
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
            }
            return (rc_Str.Length == 0);
        }
        /// <summary>
        /// Opens the page-selection dialog modally with the full page list and checkedGraphicsList.
        /// Its result is not read here; OK later reads the list.
        /// </summary>
        private void buttonGraphics_Click(object sender, EventArgs e) {
            try {
                string rc_Str = string.Empty;
                MVFormPlotGraphics dlg = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, rc_Str, checkedGraphicsList) {
                    Text = "Auswahl der Grafikseiten"
                };
                dlg.ShowDialog();
            }
            catch (Exception ex) {
                System.Windows.Forms.MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\nMessage: [ " + ex.Message + " ]" + "\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
                // On an exception this dialog stays open with its inputs unchanged.
                return;
            }
        }
        /// <summary>
        /// Dialogfenster beenden ohne zu speichern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e) {
            // Nothing has been written to any page at this point, so closing discards all edits.
            Close();
        }
        /// <summary>
        /// Dialogfenster beenden mit Speichern der Werte in das Koordinatensystem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, EventArgs e) {
            try {
                //
                // Daten vom Dialogfenster holen
                //
                string strReturn = "";
                // Parse errors stop here, before validationCheck, so range messages never mix with
                // parse messages.
                MVCoordSys csNew = getDataItem(out strReturn);

                // Aufgetretene Fehler?
                if (strReturn.Length > 0) {
                    System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + strReturn, "Fehler");
                    return;
                }
                // besondere Validierung durchführen
                if (validationCheck(csNew, out strReturn)) {
                    //
                    // in alle gewünschten Grafiken übertragen
                    //
                    foreach (string grName in checkedGraphicsList) {
                        // Looks the page up by name with a case-sensitive string.Compare.
                        MVGraphics grFound = this.pOrgModel.mvGraphicsList.Find(delegate (MVGraphics x) { return string.Compare(x.name, grName) == 0; });
                        // Returning here leaves the dialog open. Pages earlier in the list have
                        // already been updated.
                        if (grFound == null) {
                            MessageBox.Show("Interner Datenfehler: Grafik [ " + grName + " ] nicht gefunden!" + "\r\n\r\n" + "Wählen Sie die Grafik-Seiten, in denen diese Koordinatensystem-Definition übernommen werden soll, erneut aus!", "Hinweis");
                            return;
                        }
                        // Nur bei tatsächlicher Änderung weiter
                        if (csNew.differsFrom(grFound.cs)) {
                            csNew.copyTo(grFound.cs);
                            DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                    }
                    // Closes after all pages are handled, whether or not any changed.
                    Close();
                }
            }
            catch (Exception ex) {
                // Any exception during parsing or copying is reported and the dialog stays open.
                System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\nMessage: [" + ex.Message + "]", "Fehler", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Reached for keys typed in child controls as well, because KeyPreview is set on the form.
        /// </summary>
        private void MVCosysForm_KeyDown(object sender, KeyEventArgs e) {
            //
            // Hilfe via F1
            //
            if (e.KeyCode == Keys.F1) {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Koordinatensystem");
            }
            //
            // Escape Key
            //
            else if (e.KeyCode == Keys.Escape) {
                // Escape behaves exactly like the cancel button; the null event args are not used
                // there.
                buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Switching the y axis to linear clears dB. Switching to log leaves the check box as it
        /// is.
        /// </summary>
        private void radioButtonYlinear_CheckedChanged(object sender, EventArgs e) {
            if (radioButtonYlinear.Checked) {
                checkBoxYdB.Checked = false;
            }
        }

        /// <summary>
        /// Handles WPF key events from the hosted label boxes, mirroring MVCosysForm_KeyDown for F1
        /// and Escape.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            //
            // Hilfe via F1
            //
            if (e.Key == System.Windows.Input.Key.F1) {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Koordinatensystem");
            }
            //
            // Escape Key
            //
            else if (e.Key == System.Windows.Input.Key.Escape) {
                buttonCancel_Click(sender, null);
            }
        }
    }
}
