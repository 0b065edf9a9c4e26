using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl
{
    /// <summary>
    /// Zur Konfigurierung der Legende für MVGraphics-Darstellungen.
    ///
    /// Jede Legenden-Definition ist je einer Funktion (MVSinglePlot) oder einem Numerikverfahren einer
    /// Differentialgleichung ( MVDglGew ) zugeordnet. Da ein 'MVSinglePlot'-Objekt auf mehrere Grafik-
    /// Seiten wirken kann, kommen Sichtbarkeit und Rahmen der Legende nur innerhalb der ausgewählten
    /// Grafik-Seiten zur Wirkung. Dazu dient der Button 'in Grafiken...'.
    /// 
    /// Ist eine Differentialgleichung ausgewählt, so ist parallel dazu noch die Auswahl-Box für ein
    /// Lösungsverfahren verfügbar. Wird dort eine additive Funktion ausgewählt, erscheint neben der
    /// Auswahl-Box ein Hinweis zur Definition der entsprechenden Legenden-Daten.
    /// </summary>
    public partial class MVFormLegend : Form
    {
        private MVModel           pOrgModel;                                        // Zeiger auf das aufrufende Organigramm (MVModel)
        private List<MVSinglePlot> localPlotList;                                   // Lokale Kopie aller Funktionen, Datenreihen, DGL's
        private List<MVSinglePlot> pOrgPlotList;                                    // Zeiger auf Typlisten der DGL's im Organigramm (MVModel)
        private MVSettings         pOrgSettings;                                    // Zeiger auf das Settings-Objekt im Organigramm (MVModel)
        private List<MVAddDglFct>  localAddFctList;                                 // Lokale Kopie alle zum Verfahren gehörenden Additive Gleichungen, die Solver-Bestimmen
        private int                separatorIndex;                                  // Zeigt auf verschiedene Arten von Lösungsmethoden (Solver und andere Fct's)
        private bool               dialogDataChanged;                               // Dient der Suche nach Änderungen in den Legenden-Daten
        private List<String>       checkedGraphicsList;                             // Liste der ausgewählten Grafik-Seiten
        private MCExpressionEval   mcExpressionEval;                                // Zur Berechnung der beliebigen Eingabeausdrücke in den Feldern

        public const int Const_maxLegendTextLength = 32;

        /// <summary>
        /// Konstruktor legt alle wichtigen Instanzvariablen fest.
        /// </summary>
        /// <param name="sender">das aufrufende Fenster</param>
        /// <param name="pOM">Zeiger auf das von diesem Fenster zu bearbeitende MVModel-Objekt</param>
        public MVFormLegend(Object sender, MVModel pOM)
        {
            InitializeComponent();
            this.Icon              = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.comboBoxName.MaxLength = 48;

            this.pOrgModel    = pOM;
            // Kept as a reference to the model's list; OK replaces its contents with the edited
            // copies instead of assigning a new list.
            pOrgPlotList      = this.pOrgModel.mvSinglePlotList;
            pOrgSettings      = this.pOrgModel.mvGraphics.mvSettings;
            localPlotList     = new List<MVSinglePlot>();
            localAddFctList   = new List<MVAddDglFct>();
            separatorIndex    = -1;

            mcExpressionEval  = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            if (pOrgPlotList != null) {
                foreach(MVSinglePlot sPt in pOrgPlotList) {
                    // All editing works on copies, so Cancel leaves the model untouched; only OK
                    // hands the copies over.
                    localPlotList.Add(sPt.getCopy());
                }
            }

            // Kleine Buchstaben des griechischen Alphabets der Steuerungstaste zuordnen
            this.textBoxTextGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);

            // Große Buchstaben des griechischen Alphabets der Steuerungstaste zuordnen
            this.textBoxTextGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

            // Max. Länge des Textfeldes einrichten
            this.textBoxTextGreek.MaxLength = Const_maxLegendTextLength;

            // ...schließlich, Control-Eingabefelder auf F1 prüfen
            this.textBoxTextGreek.KeyDown += new System.Windows.Input.KeyEventHandler(this.greekUserControl_KeyDown);

            // Sichtbarkeit und Rahmen gelten zunächst nur auf der aktuellen Grafik-Seite
            this.checkedGraphicsList = new List<String>(); this.checkedGraphicsList.Add(pOrgModel.mvGraphics.name);

            // Alle Check-Boxes auf ihre initialen Werte setzen
            this.checkBoxLegendVisible.Checked = pOrgSettings.legendVisible;
            this.checkBoxFrame.Checked         = pOrgSettings.legendFrameDraw;

            // Reset after the check boxes are filled so that setting the start values does not
            // count as a change.
            dialogDataChanged = false;

            // Beim initialen Aufruf (noch ohne Auswahl einer Funktion, Datenreihe oder DGL)
            // muss der Hilfe-Hinweis der AddFct-Typ-Anzeige gelöscht werden!
            labelAddFctType.Text = String.Empty;

            // ComboBox für Funktionsnamen, Datenreihennamen, DGL-Namen aufbauen
            this.updateComboBoxName();
            // Selects the first real entry. When no plot is on the current page, row 0 is the
            // separator, so the first entry after it is taken.
            if (this.comboBoxName.Items.Count > 0) {
                // This text must match the separator added in updateComboBoxName exactly, or the
                // separator could become the first selection.
                if (String.Compare(this.comboBoxName.Items[0].ToString(), "--------------------") != 0) {

                    // Initiale Auswahl von Funktion, Datenreihe oder DGL-Name
                    this.comboBoxName.SelectedIndex = 0;

                } else {

                    if (this.comboBoxName.Items.Count > 1) {

                        this.comboBoxName.SelectedIndex = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Namens-Auswahl-Liste (ComboBoxName) neu aufbauen.
        /// </summary>
        private void updateComboBoxName()
        {
            // The current choice is remembered before Clear so it can be selected again
            // afterwards; if the name is no longer present, SelectedItem ends up with no
            // selection.
            String name = (String) this.comboBoxName.SelectedItem;

            this.comboBoxName.Items.Clear();

            // Erstmal alle Funktionen und Datenreihen, die in der ausgewählten Grafikseite überhaupt angezeigt werden
            foreach (MVSinglePlot sPt in localPlotList) {

                // Membership is checked only against the page the dialog was opened for, not
                // against the pages chosen with the 'in Grafiken...' button.
                if (sPt.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {

                    this.comboBoxName.Items.Add(sPt.name);
                }
            }

            this.comboBoxName.Items.Add("--------------------");

            // Jetzt alle Funktionen und Datenreihen, die in der ausgewählten Grafikseite nicht angezeigt werden
            foreach (MVSinglePlot sPt in localPlotList) {

                if (! sPt.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {

                    this.comboBoxName.Items.Add(sPt.name);
                }
            }

            // schließlich wird noch der 'name' des SelectedItem gesetzt
            this.comboBoxName.SelectedItem = name;
        }

        /// <summary>
        /// Prüft die Legenden-Eingabe-Felder und fertigt nach ihrem Inhalt ein MVLegendData-Objekt an.
        /// </summary>
        /// <param name="rc_Str">ErrorCode in Textform</param>
        /// <returns>gefülltes Legendendaten-Objekt</returns>
        private MVLegendData getDataItem(out String rc_Str)
        {
            MVLegendData legend = new MVLegendData();

            String   strErrorMsg = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
            rc_Str = String.Empty;

            legend.active = this.checkBoxActive.Checked;

            legend.text   = this.textBoxTextGreek.Text.Trim(); 

            double position;
            // On a parse error, position keeps whatever the call wrote into it, but the caller
            // throws the whole object away once rc_Str is not empty.
            MVExpression.RCDouble rcGetDouble = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxPosition.Text, out position, mcExpressionEval);
            if (rcGetDouble != MVExpression.RCDouble.NO_ERROR) {

                rc_Str = rc_Str + "- Position \t- ErrorCode [" + rcGetDouble.ToString() + "]\r\n";
            }
            // The cast cuts off the fractional part toward zero, so an entry of 2.7 is stored as 2
            // and -2.7 as -2.
            legend.position = (int) position;

            // The header is put in front only when at least one field failed, so an empty rc_Str
            // still means all fields were read without error.
            if (rc_Str.Length > 0) {
                rc_Str = strErrorMsg + rc_Str;
            }

            return legend;
        }

        /// <summary>
        /// Die Legenden-Eingabe-Felder und deren Check-Boxen werden mit den Werten aus dem Datei-Legenden-Objekt 
        /// gefüllt bzw. gesetzt.
        /// </summary>
        /// <param name="mvLegend">aus der Datei oder der Liste eingelesene Plot-Daten</param>
        private void fillData(MVLegendData mvLegend)
        {
            if (mvLegend == null) { return; }

            this.checkBoxActive.Checked = mvLegend.active;

            this.textBoxTextGreek.Text = mvLegend.text;

            this.textBoxPosition.Text = mvLegend.position.ToString(); 
        }

        /// <summary>
        /// Führt eine Validation-Check über alle Daten mit Rückgabe des ersten Fehlerfalles durch.
        /// </summary>
        /// <param name="rc_Str">ErrorCode in Textform</param>
        /// <returns>true, wenn alle Felder korrekt belegt sind</returns>
        private bool validationCheck(out String rc_Str)
        {
            // Nothing is checked here yet, so this always returns true.
            rc_Str = String.Empty;

            return (rc_Str.Length == 0);
        }

        /// <summary>
        /// Verfahrens-Name der Differential-Gleichung und Add-Fct-Name sind sehr ähnlich. Um falsche
        /// Bezüge zu vermeiden, wird dieser Menüzeile ein Hinweis (AddFct) angehängt.
        /// </summary>
        /// <param name="pt">MVSinglePlot-Objekt unter Funktion, Datenreihe, DGL</param>
        /// <param name="addFctName">Name der additiven Gleichung</param>
        /// <returns>Text der Menüzeile</returns>
        String getAddFctMethodBoxString(MVSinglePlot pt, String addFctName)
        {
            // The "(AddFct)" suffix is added only when an add-function has the same name as one of
            // the methods, so the two rows can be told apart.
            if (pt.isDglGew()) {

                foreach (MVDglMethod dglMethod in ((MVDglGew) pt).mvMethodList) {

                    if (String.Compare(dglMethod.typeName, addFctName) == 0) {

                        return addFctName + " (AddFct)";
                    }
                }
            }

            return addFctName;
        }

        /// <summary>
        /// Legenden-Eingabefelder füllen.
        /// 
        /// Versucht das Funktion/Datenreihen/DGL-SinglePlot-Legenden-Objekt zu finden und ruft damit fillData(MVLegendData) auf.
        /// </summary>
        /// <param name="sender">u.a.: Objekt der ComboBox</param>
        /// <param name="e">unbenuzt</param>
        private void comboBoxName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try {
                String selectedName = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                MVSinglePlot sPt = localPlotList.Find(x => string.Compare(x.name, selectedName) == 0);
                if (sPt == null) { return; }

                MVLegendData legend = sPt.mvLegend;

                // bestimmt den Bereich des DGL-Numerikverfahren/additive Fct-Auswahl-Bereichs
                localAddFctList.Clear();
                // Reset before every new name selection so that a plain function or data series
                // never keeps the method boundary of a previously chosen differential equation.
                separatorIndex = -1;

                if (sPt.isDglGew()) {

                    this.comboBoxMethod.SelectedIndex = -1;
                    this.comboBoxMethod.Items.Clear();

                    foreach (MVDglMethod dglMethod in ((MVDglGew) sPt).mvMethodList) {

                        this.comboBoxMethod.Items.Add(dglMethod.typeName);
                    }

                    // Marks the row right after the last method. With no drawable add-functions
                    // this equals Items.Count and no row ever has this index, so every selectable
                    // row counts as a method.
                    separatorIndex = this.comboBoxMethod.Items.Count;

                    // The separator and the add-function rows are added only when at least one
                    // add-function is drawable; localAddFctList gets exactly the rows shown, in
                    // the same order, which the index arithmetic relies on.
                    if (((MVDglGew) sPt).mvAddFctList.Count(x => x.isDrawable()) > 0) {

                        this.comboBoxMethod.Items.Add("--------------------");

                        foreach (MVAddDglFct addFct in ((MVDglGew) sPt).mvAddFctList) {

                            if (addFct.isDrawable()) {

                                this.comboBoxMethod.Items.Add(getAddFctMethodBoxString(sPt, addFct.name));
                                localAddFctList.Add(addFct);
                            }
                        }
                    }

                    // Versuchen im nun korrekt gefüllten Menü ein initiales Verfahren auszuwählen
                    if (this.comboBoxMethod.Items.Count > 0) {

                        this.comboBoxMethod.SelectedIndex = 0;

                    } else {

                        this.comboBoxMethod.SelectedIndex = -1;
                    }

                } else {

                    this.comboBoxMethod.SelectedIndex = -1;
                    this.comboBoxMethod.Items.Clear();

                    // Einfache Fct oder Datenreihe
                    this.fillData(legend);
                }

            } catch(Exception eX) {

                // Unerwarteten Fehler oder Programmierfehler abfangen
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\nMessage: [ " + eX.Message + " ]\r\n", "Exception!", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Vom angeklickten Menüeintrag im der ComboBoxMethod holen wir das Lösungsverfahren 'method', aus der Plot-Liste finden wir den SinglePlot 'sPt' und zu dem kann jetzt der 'mvLegend' 
        /// gefunden werden. Dazu bekommen wir aus dem 'method'-Zugriff über den Typnamen 'mvMethod' (Index is i) und schließlich auf 'mvLegend'.
        ///
        /// Also, sPt -->  method -> mvLegend
        /// </summary>
        /// <param name="sender">u.a.: Objekt der ComboBox</param>
        /// <param name="e">unbenutzt</param>
        private void comboBoxMethod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try {
                String selectedName = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                MVSinglePlot sPt = localPlotList.Find(x => string.Compare(x.name, selectedName) == 0);
                if (sPt == null) { return; }

                MVLegendData legend = sPt.mvLegend;
                this.labelAddFctType.Text = String.Empty;

                // bestimmt den Bereich des DGL-Numerikverfahren/additive Fct-Auswahl-Bereichs
                if (sPt.isDglGew()) {

                    // The separator row holds no legend, so selecting it leaves the input fields
                    // unchanged.
                    if (this.comboBoxMethod.SelectedIndex == separatorIndex) { return; }

                    // Method rows are matched by their type name, not by index; a name that
                    // matches no method leaves legend null and fillData then keeps the fields
                    // unchanged.
                    if (this.comboBoxMethod.SelectedIndex < separatorIndex) {

                        String selectedMethod = this.comboBoxMethod.SelectedItem?.ToString() ?? string.Empty;
                        MVDglMethod dglMethod = ((MVDglGew) sPt).mvMethodList.Find(x => string.Compare(x.typeName, selectedMethod) == 0);
                        legend = dglMethod?.mvLegend;

                    } else {

                        // Es muss ein Offset-1 im AddFct-Bereich der Auswahl-ComboBox addiert werden, weil von dort Last im Auswahl-Fenster
                        // nur noch der SingleLineCount des Lösungsverfahrens (> 1) bleibt!
                        //
                        // -----------------------
                        // |       /\            |
                        // | Trapez -> Simpson   |
                        // |----------------     |
                        // |       /\            | <--- Aufgrund des Sinnzusammenhangs muss ein Offset-1 berücksichtigt werden
                        // |    Trapez           |      weil im Auswahl-Fenster ab hier erst die AddFct's anstehen.
                        // |-----------------    |
                        // |       \/            |
                        // | - empty -           |
                        // -----------------------

                        MVAddDglFct addFct = this.localAddFctList[this.comboBoxMethod.SelectedIndex - separatorIndex - 1];
                        legend = addFct.mvLegend;
                        this.labelAddFctType.Text = addFct.getAddFctTypeInfoString(); // Hinweis, was für eine Additiven Fct's in der Legende zu Verfügung stehen
                    }
                }

                // In jedem Falle die Legenden-Eingabe-Felder mit prüfwürdigen Daten füllen
                this.fillData(legend);

            } catch(Exception eX) {

                // Unerwarteten Fehler oder Programmierfehler abfangen
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\nMessage: [ " + eX.Message + " ]\r\n", "Exception!", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Auf der linken Seite gibt es 'buttonGraphics' für die Auswahl 
        /// der Grafikseiten, in welchen die Legenden-Definition gelten soll.
        /// </summary>
        /// <param name="sender">u.a.: Button-Graphics</param>
        /// <param name="e">unbenutzt</param>
        private void buttonGraphics_Click(object sender, System.EventArgs e)
        {
            try {

                String prefixKeyString = String.Empty;

                // 'checkedGraphicsList' nimmt die Liste der ausgewählten Grafik-Seiten auf
                MVFormPlotGraphics formPlotGraphics = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, prefixKeyString, checkedGraphicsList);
                formPlotGraphics.Text = "Auswahl der Grafikseiten";
                formPlotGraphics.ShowDialog();

            } catch(Exception eX) {

                // Unerwarteten Fehler oder Programmierfehler abfangen
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\nMessage: [ " + eX.Message + " ]\r\n", "Exception!", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Legenden-Daten der ausgewählten Funktion, Datenreihe oder des DGL-Verfahrens setzen.
        /// .
        /// Prüft zuerst, ob die aktuellen Eingaben Fehler enthalten,
        /// unter einem Warn-Text werden im Fehlerfall die betroffenen Felder aufgeführt.
        /// .
        /// Wenn keine Fehler bei der Syntax-Prüfung der Eingabefelder festgestellt wurden,
        /// erfolgt die Prüfung aller Felder auf ihre Korrektheit in einem zweiten Schritt.
        /// Wenn auch diese Prüfung erfolgreich war, werden die neuen Legenden-Daten in das
        /// ausgewählte Legenden-Objekt übernommen, falls sie sich von den bisherigen unterscheiden.
        /// </summary>
        /// <param name="sender">u.a.: Button-Set</param>
        /// <param name="e">unbenutzt</param>
        private void buttonSet_Click(object sender, System.EventArgs e)
        {
            try {
                // A single item can only be the separator line, because updateComboBoxName always
                // adds it, so there is no plot whose legend could be set.
                if (this.comboBoxName.Items.Count == 1)
                    return;

                // Prüfen, ob der Eingabebereich syntaktisch korrekt ist (keine logische Prüfung der Berechenbarkeit)
                String rc_Str;
                MVLegendData legendNeu = this.getDataItem(out rc_Str);

                if (rc_Str.Length > 0) {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Fehler");
                    return;
                }

                // Prüfung aller Feldinhalte auf Plausibilität
                if (!this.validationCheck(out rc_Str)) {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!");
                    return;
                }

                // Im MVSinglePlot-Objekt Array die zu bearbeitende Funktion/Datenreihe/DGL finden
                MVSinglePlot sPt = localPlotList.Find(x => string.Compare(x.name, comboBoxName.Text) == 0);
                MVLegendData legend = sPt?.mvLegend;

                // bestimmt den Bereich des DGL-Numerikverfahren/additive Fct-Auswahl-Bereichs
                if (sPt?.isDglGew() == true) {

                    // Uses the same row layout as comboBoxMethod_SelectedIndexChanged; both
                    // methods must map rows to legends in the same way, or Set writes to a
                    // different legend than the one shown.
                    if (comboBoxMethod.SelectedIndex == separatorIndex) { return; }
                    
                    if (comboBoxMethod.SelectedIndex < separatorIndex) {

                        // Uses comboBoxMethod.Text instead of SelectedItem; both give the same
                        // name as long as the method list can only be chosen from.
                        MVDglMethod dglMethod = ((MVDglGew) sPt).mvMethodList.Find(x => string.Compare(x.typeName, comboBoxMethod.Text) == 0);
                        legend = dglMethod?.mvLegend; 
                        
                    } else {

                        // Es muss ein Offset-1 im AddFct-Bereich der Auswahl-ComboBox addiert werden, weil von dort Last im Auswahl-Fenster
                        // nur noch der SingleLineCount des Lösungsverfahrens (> 1) bleibt!
                        //
                        // -----------------------
                        // |       /\            | <--- Berechnung: 'comboBoxMethod.SelectedIndex - separatorIndex - 1' ...
                        // | Trapez -> Simpson   |      ... daher ein Offset-1, weil im ComboBox die Separatorline angezeigt wird
                        // |----------------     |
                        // |       /\            |
                        // |    Trapez           |
                        // |-----------------    |
                        // |       \/            |
                        // | - empty -           |
                        // -----------------------

                        MVAddDglFct addFct = this.localAddFctList[this.comboBoxMethod.SelectedIndex - separatorIndex - 1];
                        legend = addFct.mvLegend;
                    }
                }

                // ... der Datenbereich wird gesetzt ...
                //
                if (legend != null && legendNeu.isDifferentFrom(legend)) {

                    // ... durch Bulk-Kopie des neuen Datenfeldes
                    legendNeu.copyTo(legend);

                    this.dialogDataChanged = true;
                }
                else if (legend == null) {

                    // Hilfestellung für den Anwender, was auszuführen wäre
                    MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Legenden-Auswahl erkannt werden!");
                }

                return;

            } catch(Exception eX) {

                // Unerwarteten Fehler oder Programmierfehler abfangen
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + eX.Message + "]", "Fehler", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Schließt das Eingabe-Fenster ohne Änderungen an MVModelEdit.
        /// </summary>
        /// <param name="sender">u.a.: Button-Cancel</param>
        /// <param name="e">unbenutzt</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try {

                // Throws away the copies; the model's list has not been touched, because edits
                // only ever went to the copies.
                this.localPlotList.Clear();
                this.localAddFctList.Clear();

                this.Close();

            } catch(Exception eX) {

                // Unerwarteten Fehler oder Programmierfehler abfangen
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\nMessage: [ " + eX.Message + " ]\r\n", "Exception!", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Übergibt localplotList an das Organigramm (MVModel) und schließt das Fenster.
        /// (Sichtbarkeit und Rahmen der Legende werden in alle ausgewählten Grafikseiten übertragen.)
        /// </summary>
        /// <param name="sender">u.a.: Button-Ok</param>
        /// <param name="e">unbenutzt</param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try {

                // If a selected page is missing, the method returns before the plot list is copied
                // back, so no plot edits are applied; pages handled earlier in the loop have
                // already had their settings changed.
                foreach(String grName in this.checkedGraphicsList) {

                    MVGraphics mvGr = pOrgModel.mvGraphicsList.Find(x => string.Compare(x.name, grName) == 0);
                    if (mvGr == null) {

                        MessageBox.Show("Interner Datenfehler: Grafik [ " + grName + " ] nicht gefunden!\r\n" +
                                        "\nWählen Sie die Grafik-Seiten, in denen diese Legenden-Definition übernommen werden soll, erneut aus!", "Hinweis");
                        return;
                    }

                    // Bestimmen, ob die Sichtbarkeit oder der Rahmen-Draw geändert wurden
                    if (mvGr.mvSettings.legendVisible != this.checkBoxLegendVisible.Checked ||
                        mvGr.mvSettings.legendFrameDraw != this.checkBoxFrame.Checked) {

                        this.dialogDataChanged = true;
                    }

                    mvGr.mvSettings.legendVisible   = this.checkBoxLegendVisible.Checked;
                    mvGr.mvSettings.legendFrameDraw = this.checkBoxFrame.Checked;
                }

                // localPlotList wird zurück in pOrgPlotList kopiert; bei Änderungen wird ein DialogResult.OK abgesetzt
                this.pOrgPlotList.Clear();
                foreach(MVSinglePlot sPt in this.localPlotList) {
                    this.pOrgPlotList.Add(sPt);
                }

                // Only the local list is cleared; the plot objects now belong to the model's list.
                this.localPlotList.Clear();
                this.localAddFctList.Clear();

                // DialogResult is set only when something changed, so callers can skip redrawing
                // after an OK without edits.
                if (this.dialogDataChanged == true) { DialogResult = DialogResult.OK; }

                this.Close();


            } catch(Exception eX) {

                // Unerwarteten Fehler oder Programmierfehler abfangen
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\nMessage: [ " + eX.Message + " ]\r\n", "Exception!", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Verwaltet Tastatur-Shortkeys:
        ///     F1 => ruft die Hilfe auf
        ///     Escape => ruft buttonCancel_Click() auf
        /// </summary>
        /// <param name="sender">u.a.: Objekt des Fenster</param>
        /// <param name="e">u.a.: ein Tastaturereignis</param>
        private void MVLegendForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F1) {

                System.Windows.Forms.Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Legende");

            } else if (e.KeyCode == System.Windows.Forms.Keys.Escape) {

                // The WPF text box has its own handler because its key events do not reach this
                // form handler as Windows Forms KeyDown events.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Verwaltet Tastatur-Shortkeys:
        ///     F1 => ruft die Hilfe auf
        ///     Escape => ruft buttonCancel_Click() auf
        /// </summary>
        /// <param name="sender">u.a.: Objekt des Fenster</param>
        /// <param name="e">u.a.: ein Tastaturereignis</param>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1) {

                System.Windows.Forms.Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Legende");

            } else if (e.Key == System.Windows.Input.Key.Escape) {

                this.buttonCancel_Click(sender, null);
            }
        }
    }
}
