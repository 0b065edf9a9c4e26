/*
 * Lets the user edit the model's graphics pages on working copies: rename, insert, delete and
 * reorder pages in the left grid, and tick which plots each page shows in the right grid. The
 * constructor fills localGraphicsList with what getCopy returns for each page, and Load fills the
 * plot grid before the page grid, selecting the model's current page. On every page selection
 * change, getPlotData writes the check marks into the previously selected page's name list before
 * localCheckedPlotNamesList is pointed at the newly selected page. On OK, if the copies differ
 * from the originals, they replace the contents of the model's own list in place. A left-button
 * click on a row header of either grid starts a drag of a one-item MVModel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MVDgl
{
    public partial class MVFormGraphicsAdmin : Form
    {
        // - data -:
        #region Variablen

        MVModel pOrgModel;
        /// <summary>
        /// The model's own list object, not a copy; buttonOk clears and refills this same instance,
        /// so the model sees the result without reassignment.
        /// </summary>
        List<MVGraphics> pOrgGraphicsList;
        /// <summary>
        /// Plot names of the model's current page; used only to seed localCheckedPlotNamesList in
        /// the constructor.
        /// </summary>
        List<string> pOrgCheckedPlotNamesList;
        List<MVGraphics> localGraphicsList;
        /// <summary>
        /// Starts as a copy of the current page's plot names; after the first selection change it
        /// references the selected page's mvPlotNamesList, so getPlotData edits that page directly.
        /// Set to null during a delete.
        /// </summary>
        List<string> localCheckedPlotNamesList;
        /// <summary>
        /// Set by individual edits, but buttonOk overwrites it with the result of
        /// areDifferentOrgAndLocalGraphicsLists, so only that comparison decides whether data is
        /// saved.
        /// </summary>
        bool dialogDataChanged;

        // -- constants --:
        private const int Const_ColumnRowHeader = -1;
        private const int Const_ColumnGraphicName = 0;
        /// <summary>
        /// Same value as Const_ColumnGraphicName but refers to the plot grid, where the check box
        /// is the first column and the plot name the second.
        /// </summary>
        private const int Const_ColumnCheckBox = 0;
        private const int Const_ColumnPlotName = 1;
        /// <summary>
        /// Upper limit on the number of pages; generateNewGraphicsName refuses to add more and also
        /// uses it as the retry bound for name generation.
        /// </summary>
        private const int Const_MaxGraphicsPages = 200;
        #endregion

        // - Initialization:
        #region Konstruktor

        public MVFormGraphicsAdmin(object sender, MVModel pOM)
        {

            InitializeComponent();

            // Loads the icon as an embedded resource located relative to this type's namespace.
            this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.pOrgModel = pOM;
            this.pOrgGraphicsList = pOrgModel.mvGraphicsList;
            // With no current page the null-conditional yields null and the error branch below
            // substitutes an empty list.
            this.pOrgCheckedPlotNamesList = pOrgModel.mvGraphics?.mvPlotNamesList;
            this.dialogDataChanged = false;
            if (pOrgCheckedPlotNamesList == null)
            {
                MessageBox.Show("graphicsPlotNameList ist null! - interner Datenfehler!", "Fehler");
                pOrgCheckedPlotNamesList = new List<string>();
            }
            // A separate list, so changes to it during load do not alter pOrgCheckedPlotNamesList.
            this.localCheckedPlotNamesList = new List<string>(pOrgCheckedPlotNamesList);
            if (pOrgModel.mvGraphicsList != null)
            {
                this.localGraphicsList = new List<MVGraphics>();
                // All later edits act on these copies; pOrgGraphicsList is only touched in
                // buttonOk.
                foreach (MVGraphics grDef in pOrgModel.mvGraphicsList)
                {
                    this.localGraphicsList.Add(grDef.getCopy());
                }
            }
            else
            {
                MessageBox.Show("graphicsList ist null! - interner Datenfehler!", "Fehler");
                this.localGraphicsList = new List<MVGraphics>();
            }
            buttonMoveUpGraphics.Text = "Ý"; // für Schriftart Symbol: "Ý"
            buttonMoveDownGraphics.Text = "ß"; // für Schriftart Symbol: "ß"
        }

        /// <summary>
        /// The plot grid is filled first because fillDataGridViewGraphics ends with a
        /// selection-change call that reads and updates the plot grid rows.
        /// </summary>
        private void MVFormGraphicsAdmin_Load(object sender, EventArgs e)
        {
            try
            {
                fillDataGridViewPlots();
                // Passes the current page's name so its row becomes selected; a null name selects
                // nothing explicitly.
                fillDataGridViewGraphics(pOrgModel.mvGraphics?.name);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n" + "",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Fill the table with the current graphics pages.
        /// </summary>
        ///
        private void fillDataGridViewGraphics(string grNameToSelect)
        {
            // - Fill new values -:
            dataGridViewGraphics.Rows.Clear();

            foreach (MVGraphics grDef in localGraphicsList)
            {
                int newRowsIndex = dataGridViewGraphics.Rows.Add(new object[] { grDef.name });
                // A null or empty name never matches, leaving the grid's default current cell in
                // place.
                if (grNameToSelect?.Length > 0 && string.Compare(grDef.name, grNameToSelect) == 0)
                {
                    dataGridViewGraphics.CurrentCell = dataGridViewGraphics.Rows[newRowsIndex].Cells[Const_ColumnGraphicName]; // set current cell at appropriate row
                }
            }
            // Called explicitly so the plot check marks are synced to whichever row ended up
            // current after the refill.
            dataGridViewGraphics_SelectionChanged(null, null);
        }

        private void fillDataGridViewPlots()
        {
            // - Fill new values -:
            dataGridViewPlots.Rows.Clear();
            // Every plot of the model gets a row; the check state comes from
            // localCheckedPlotNamesList, which at load is the current page's copied name list.
            foreach (MVSinglePlot plot in pOrgModel.mvSinglePlotList)
            {
                dataGridViewPlots.Rows.Add(new object[] { localCheckedPlotNamesList.Contains(plot.name), plot.name });
            }
        }
        #endregion

        // - Methods (callbacks) --: -
        #region Datagridview Grafiken/Plots

        private void dataGridViewGraphics_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == Const_ColumnGraphicName)
                { // name of graphics-page edited:
                    // A null cell value becomes an empty string before MVExpression prepares the
                    // name, so the checks below always receive a string.
                    string newGrName = MVExpression.getPreparedGraphicsNameString((string)(dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty));
                    string errorText = string.Empty;

                    // An unchanged name is written back from the list so the cell shows the stored
                    // form instead of the raw typed text; this early exit also keeps the duplicate
                    // check below from matching the edited page itself.
                    if (string.Compare(newGrName, localGraphicsList[(int)e.RowIndex].name) == 0)
                    { // no actual change, don't need to ask for it:
                        dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localGraphicsList[(int)e.RowIndex].name;
                        return;
                    }
                    else if (!MVExpression.isValidGraphicsName(newGrName, ref errorText))
                    { // prepared name invalid: reset the old value:
                        // Invalid name: the message carries the error text from
                        // isValidGraphicsName, and the cell reverts to the stored name.
                        _ = MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! " +
                                            "Der eingegebene Bezeichner [" + newGrName + "] entspricht nicht den Vorgaben:\r\n\r\n" +
                                             errorText + "\n" +
                                             "Der Bezeichner wird wieder zurückgesetzt.",
                                            "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

                        dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localGraphicsList[(int)e.RowIndex].name;
                    }
                    else if (localGraphicsList.Contains(new MVGraphics(newGrName)))
                    { // variable name is a duplicate, but must be uniqe: reset the old value:
                        // Duplicate found through List.Contains with a fresh MVGraphics built from
                        // the name, which depends on MVGraphics equality; the cell reverts to the
                        // stored name.
                        _ = MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!" + "\r\n" + "\r\n" +
                                            "Der eingegebene Bezeichner [" + newGrName + "] ist bereits vergeben und kann nur einmal benutzt werden. " +
                                            "Der Bezeichner wird wieder zurückgesetzt.",
                                            "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localGraphicsList[(int)e.RowIndex].name;
                    }
                    else
                    { // valid new graphics name: accept it:
                        // Only this branch changes the working list; the cell receives the
                        // prepared form of the name.
                        localGraphicsList[(int)e.RowIndex].name = newGrName;
                        dataGridViewGraphics.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newGrName;
                        dialogDataChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\r\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void dataGridViewGraphics_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Must run before the reference switch below: localCheckedPlotNamesList still
                // points at the previously selected page, so its check marks are saved there;
                // reversing the order would write them into the new page.
                getPlotData();
                // With no current row the name is empty, no page matches and the message below is
                // shown.
                string mvGrName = (string)(dataGridViewGraphics.CurrentRow?.Cells[Const_ColumnGraphicName].Value ?? string.Empty);
                MVGraphics graphics = localGraphicsList.Find(x => string.Compare(x.name, mvGrName) == 0);

                if (graphics != null)
                {
                    // Aliases the page's own list rather than copying it, so later getPlotData
                    // calls modify this page directly.
                    localCheckedPlotNamesList = graphics.mvPlotNamesList;
                    updateDataGridViewPlots();
                }
                else
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void dataGridViewGraphics_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Column -1 is the row header; clicks in data cells fall through to normal editing
                // and check-box handling.
                if (e.ColumnIndex != Const_ColumnRowHeader)
                { // only if row header clicked on:
                    return;
                }
                if (e.Button == MouseButtons.Right)
                { // no right mouse button:
                    return;
                }
                if ((e.RowIndex < 0) || (e.RowIndex >= dataGridViewGraphics.Rows.Count))
                { // only for valid row entry:
                    return;
                }
                // The page is looked up by the name shown in the row, so row text and list entries
                // must stay in sync.
                string mvGrName = (string)dataGridViewGraphics.Rows[e.RowIndex].Cells[Const_ColumnGraphicName].Value;
                MVGraphics graphics = localGraphicsList.Find(x => string.Compare(mvGrName, x.name) == 0);
                if (graphics == null)
                {
                    _ = MessageBox.Show("Ausgewählte Grafik [" + mvGrName + "] nicht vorhanden bzw. nicht gefunden!",
                                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                // A fresh MVModel carrying only the clicked page's working copy is handed to
                // MVFormMain.dragMVModel with this grid as the drag source.
                MVModel outputData = new MVModel();
                outputData.mvGraphicsList.Add(graphics); // fügt i.d.R. nur jene Grafik ein.
                MVFormMain.dragMVModel(dataGridViewGraphics, outputData);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void dataGridViewPlots_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.ColumnIndex != Const_ColumnRowHeader)
                { // only if row header clicked on:
                    return;
                }
                if (e.Button == MouseButtons.Right)
                { // no right mouse button:
                    return;
                }
                if ((e.RowIndex < 0) || (e.RowIndex >= dataGridViewPlots.Rows.Count))
                { // only for valid row entry:
                    return;
                }
                // The plot is looked up by name in the model's own plot list, so the dragged
                // object is the model's instance, not a copy.
                string plotName = (string)dataGridViewPlots.Rows[e.RowIndex].Cells[Const_ColumnPlotName].Value;
                MVSinglePlot plot = pOrgModel.mvSinglePlotList.Find(x => string.Compare(plotName, x.name) == 0);
                if (plot == null)
                {
                    _ = MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                                        "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                MVModel outputData = new MVModel();
                outputData.mvSinglePlotList.Add(plot); // just this instance of plot
                MVFormMain.dragMVModel(dataGridViewPlots, outputData);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }
        #endregion

        // - services: --
        #region Hilfsfunktionen

        private void updateDataGridViewPlots()
        {
            // Repaints check marks from localCheckedPlotNamesList without changing any data; a
            // name missing from the list shows as unchecked.
            foreach (DataGridViewRow row in dataGridViewPlots.Rows)
            {
                string plotName = (string)row.Cells[Const_ColumnPlotName].Value;
                row.Cells[Const_ColumnCheckBox].Value = localCheckedPlotNamesList.Contains(plotName);
            }
        }

        private void getPlotData()
        {
            // Null only between the list reset in buttonDelete_Click and the next selection
            // change, so check marks are not written into the page being removed.
            if (localCheckedPlotNamesList == null)
            {
                return; // important after Delete button
            }
            foreach (DataGridViewRow row in dataGridViewPlots.Rows)
            {
                // The cast relies on fillDataGridViewPlots having stored a bool in each check-box
                // cell.
                bool isChecked = (bool)row.Cells[Const_ColumnCheckBox].Value; // !!! must exist!!!
                string plotName = (string)row.Cells[Const_ColumnPlotName].Value;
                List<string> plotNamesListLoc = localCheckedPlotNamesList;

                // Adds only missing names and removes only present ones, so repeated calls with
                // unchanged check marks leave the list and dialogDataChanged untouched.
                if (isChecked && !plotNamesListLoc.Contains(plotName))
                {
                    plotNamesListLoc.Add(plotName);
                    dialogDataChanged = true;
                }
                else if (!isChecked && plotNamesListLoc.Contains(plotName))
                {
                    _ = plotNamesListLoc.Remove(plotName);
                    dialogDataChanged = true;
                }
            }
        }

        private bool generateNewGraphicsName(out string mvGrName)
        {
            bool dataOK = true;
            mvGrName = string.Empty;

            // Count 200 or more: refuse, show a message and return false.
            if (localGraphicsList.Count >= Const_MaxGraphicsPages)
            {
                _ = MessageBox.Show("Die maximale Anzahl von ["+ $"{Const_MaxGraphicsPages}"+ "] Grafikseiten ist bereits erreicht! Eine weitere kann nicht hinzugefügt werden!", "Hinweis", MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Exclamation);
                return !dataOK;
            }

            // One object is reused for every candidate name, since only its name is compared.
            MVGraphics graphics = new MVGraphics();

            // loop with generated variant index is a fallback, in case there is already an object with new name:
            for (int idx = 0; idx < Const_MaxGraphicsPages; ++idx)
            {
                // With 3 pages the candidates are Grafik_4, Grafik_5 and so on, up to 200 tries;
                // the first name not yet in use is returned.
                graphics.name = "Grafik_" + (localGraphicsList.Count + idx + 1);
                if (!localGraphicsList.Contains(graphics))
                {
                    mvGrName = graphics.name;
                    return dataOK;
                }
            }

            // Reached only if all 200 candidates clash; returns false with an empty name.
            _ = MessageBox.Show("Es ist ein (anscheinend interner) Fehler aufgetreten! Es konnte kein neuer Datensatz generiert werden!", "Hinweis");
            return !dataOK;
        }

        #endregion

        // - Methods (callbacks) for buttons: --
        #region buttons Global:
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // With one or no rows nothing is deleted, so the grid never loses its last page.
                if ((dataGridViewGraphics.Rows.Count <= 1) || (dataGridViewGraphics.CurrentRow == null))
                {
                    return; // actual row to delete not found
                }
                int delIndex = dataGridViewGraphics.CurrentRow.Index;

                // Nulls the list so the selection change fired by the row removal skips
                // getPlotData; that call then points the list at the newly current page.
                localCheckedPlotNamesList = null; // avoid refilling due to SelectionChanged-Call
                // The page is removed from the list before its grid row, so the selection change
                // triggered by the row removal searches the already shortened list.
                localGraphicsList.RemoveAt(delIndex);
                dataGridViewGraphics.Rows.RemoveAt(delIndex);

                dialogDataChanged = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\r\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void buttonInsert_Click(object sender, EventArgs e)
        {
            try
            {
                // The name is generated before the current-row check, so the page-limit message
                // can appear even when nothing is inserted.
                if (!generateNewGraphicsName(out string newMVGrName))
                {
                    return;
                }

                MVGraphics graphics = new MVGraphics(newMVGrName);
                if (dataGridViewGraphics.CurrentRow == null)
                {
                    return; // current row not found
                }
                // The new page goes directly below the current row: with row 2 current, it lands
                // at index 3 in both the grid and the list.
                int newIndex = dataGridViewGraphics.CurrentRow.Index + 1;
                dataGridViewGraphics.Rows.Insert(newIndex, new object[] { newMVGrName });
                localGraphicsList.Insert(newIndex, graphics);

                dialogDataChanged = true;
                // Making the new row current and then syncing gives the new page an empty check
                // set in the plot grid.
                dataGridViewGraphics.CurrentCell = dataGridViewGraphics.Rows[newIndex].Cells[Const_ColumnGraphicName]; // set current cell at appropriate row
                dataGridViewGraphics_SelectionChanged(null, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\r\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void buttonMoveGraphicsUpOrDown_Click(object sender, EventArgs e)
        {
            try
            {
                MVGraphics graphics;
                int newIndex = 0;
                // -1 when no row is current, which both bound checks below reject.
                int currentGraphicsIndex = dataGridViewGraphics.CurrentRow?.Index ?? -1;

                if (sender == buttonMoveDownGraphics)
                {
                    // Moving down needs a row below: with 5 rows, only indices 0 to 3 qualify.
                    if ((currentGraphicsIndex < 0) || (currentGraphicsIndex >= dataGridViewGraphics.Rows.Count - 1))
                    {
                        return;
                    }
                    newIndex = currentGraphicsIndex + 1;
                }
                else if (sender == buttonMoveUpGraphics)
                {
                    // Moving up needs a row above, so index 0 is rejected.
                    if ((currentGraphicsIndex <= 0) || (currentGraphicsIndex > dataGridViewGraphics.Rows.Count - 1))
                    {
                        return;
                    }
                    newIndex = currentGraphicsIndex - 1;
                }
                else
                {
                    return;
                }
                // Swaps the two list entries; example, moving index 2 up exchanges entries 1 and
                // 2.
                graphics = localGraphicsList[currentGraphicsIndex];
                localGraphicsList[currentGraphicsIndex] = localGraphicsList[newIndex];
                localGraphicsList[newIndex] = graphics;

                // The grid mirrors the swap by removing the moved row and reinserting its name at
                // the target index.
                dataGridViewGraphics.Rows.RemoveAt(currentGraphicsIndex);
                dataGridViewGraphics.Rows.Insert(newIndex, new object[] { graphics.name });

                dataGridViewGraphics.CurrentCell = dataGridViewGraphics.Rows[newIndex].Cells[Const_ColumnGraphicName]; // set current cell at appropriate row
                // Re-syncs the plot grid to the moved page, which is current again at its new
                // position.
                dataGridViewGraphics_SelectionChanged(null, null);
                dialogDataChanged = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears the working copies only; nothing is written to the model and DialogResult
                // stays as it was.
                localCheckedPlotNamesList.Clear();
                localGraphicsList.Clear();
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n" +
                                "\r\n" +
                                "Message: [ " + ex.Message + " ]" + "\r\n",
                                "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Compares page by page in order, so a pure reordering counts as a difference; plot names
        /// within a page are compared by count and containment, so their order within a page does
        /// not.
        /// </summary>
        private bool areDifferentOrgAndLocalGraphicsLists()
        {
            // checks all graphics and assigned plots, even if not actually displayed.
            if (pOrgGraphicsList.Count != localGraphicsList.Count)
            {
                return true; // different grafics, not ordering
            }

            for (int idx = 0; idx < pOrgGraphicsList.Count; ++idx)
            {
                if (string.Compare(pOrgGraphicsList[idx].name, localGraphicsList[idx].name) != 0)
                {
                    return true; // different name of grafics
                }
                if (pOrgGraphicsList[idx].mvPlotNamesList.Count != localGraphicsList[idx].mvPlotNamesList.Count)
                {
                    return true; // different nr of plots
                }
                foreach (string plotName in pOrgGraphicsList[idx].mvPlotNamesList)
                {
                    if (!localGraphicsList[idx].mvPlotNamesList.Contains(plotName))
                    {
                        return true; // different plot names
                    }
                }
            }
            return false; // identical lists
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Saves the check marks of the currently shown page, which no selection change has
                // yet written back.
                getPlotData();
                // The comparison result replaces the flag, so edits that were undone again do not
                // count as changes.
                dialogDataChanged = areDifferentOrgAndLocalGraphicsLists();
                if (dialogDataChanged)
                { // save new data as org data:
                    // The selected row's page becomes the model's current page; example, with row
                    // 1 selected localGraphicsList[1] is used, and with no selection the first
                    // page.
                    int idx = dataGridViewGraphics.CurrentRow?.Index ?? -1;
                    if ((idx >= 0) && (idx < localGraphicsList.Count))
                    { // is in newest graphics list, select it when drawing more than one grafic:
                        pOrgModel.mvGraphics = localGraphicsList[idx];
                    }
                    else
                    {
                        pOrgModel.mvGraphics = localGraphicsList[0];
                    }
                    // Refills the model's own list instance with the working copies, so anything
                    // holding a reference to that list sees the new pages.
                    pOrgGraphicsList.Clear();
                    foreach (MVGraphics grDef in localGraphicsList)
                    {
                        pOrgGraphicsList.Add(grDef);
                    }
                    // Only the working list is cleared; the page objects remain in
                    // pOrgGraphicsList.
                    localGraphicsList.Clear();
                    // OK is reported only when data actually changed; otherwise DialogResult is
                    // left unchanged.
                    DialogResult = DialogResult.OK;
                }
                else
                { // clear local lists anyway:
                    // No differences: the working copies are discarded and the model stays
                    // untouched.
                    localCheckedPlotNamesList.Clear();
                    localGraphicsList.Clear();
                }

                Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" +
                                "\r\n" +
                                "Message: [" + ex.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void MVFormGraphicsPlots_KeyDown(object sender, KeyEventArgs e)
        {
            // Wired to both the page grid and the form; with KeyPreview on, the form also sees
            // keys typed in the grids. Delete acts only when the page grid raised the event.
            if (sender == dataGridViewGraphics && e.KeyCode == Keys.Delete)
            {
                buttonDelete_Click(null, null);
            }
            else if (sender == this && e.KeyCode == Keys.F1)
            {
                // F1 opens the help file's keyword index at this dialog's entry.
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Grafikseiten-Verwaltung");
            }
            else if (sender == this && e.KeyCode == Keys.Escape)
            {
                // Escape behaves like the cancel button.
                buttonCancel_Click(sender, null);
            }
        }
        #endregion

    }
}
