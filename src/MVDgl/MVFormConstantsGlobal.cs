/*
 * Edits a model's global scalar constants in a modal grid dialog. It works on copies, so the
 * caller's lists change only when OK is pressed. The constructor deep-copies the passed plots and
 * scalars into local lists and points a scratch MVModel at the local plot copies; every usage and
 * name-conflict check queries that model. updateDataGridView rebuilds the grid from the fixed
 * built-in constants followed by the local scalars, and colours each user row by whether any plot
 * uses it, with those flags cached in mvDataColorList. Renames in the grid, the add/change dialog,
 * file drops and deletions all modify the local lists and set dialogDataChanged, and
 * buttonOk_Click then writes the local lists back into the caller's list objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl
{
    public partial class MVFormConstantsGlobal : Form
    {
        /// <summary>
        /// Caches, per constant name, whether any local plot uses that constant, so grid rebuilds
        /// can colour rows without rerunning the usage check. Entries are matched by exact,
        /// case-sensitive name comparison and are replaced when a constant is renamed.
        /// </summary>
        private class MVDataColor
        {
            public string scalarName;
            public bool isInUse;
            public MVDataColor(string n, bool iIU)
            {
                scalarName = n;
                isInUse = iIU;
            }
        }

        /// <summary>
        /// Caller's model: its graphics settings are read when loading dropped files, and it is
        /// handed to the add/change dialog.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// The caller's plot and scalar lists stay untouched until OK, when their contents are
        /// replaced in place with the local objects, so the caller's references see the result.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// Working copies edited by this dialog and by MVFormAddConstGlobal; grid rows after the
        /// built-in constants map to localScalarList by position.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        private List<MCScalar> localScalarList;
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// Set by any accepted change; it decides whether OK reports DialogResult.OK.
        /// </summary>
        private Boolean dialogDataChanged;
        /// <summary>
        /// Scratch model whose plot list is the same object as localPlotList, so usage checks
        /// always see the current local plots, including renames applied across plots.
        /// </summary>
        private MVModel tmpModel;
        private List<MVDataColor> mvDataColorList;

        // Position of look-out columns inside the dataGridView
        private const int Const_ColumnRowHeader = (-1);
        /// <summary>
        /// Column indices of the name and value cells; -1 is the index DataGridView reports for the
        /// row header, which is where drags start.
        /// </summary>
        private const int Const_ColumnScalarName = (0);
        private const int Const_ColumnScalarValue = (1);

        /// <summary>
        /// Built-in constants shown as the first rows. Their count is the offset between a grid row
        /// index and a localScalarList index; with these two, grid row 3 is localScalarList[1].
        /// </summary>
        private MCScalar[] scalarInternalSystemArray = {
                                                        new MCScalar("pi, π", Math.PI, MCScalar.MCScalarType.INTERMEDIATE),
                                                        new MCScalar("e",     Math.E, MCScalar.MCScalarType.INTERMEDIATE)
                                                     };

        // Position of control entries inside the single plots list (entry "Add Function" with index 0 and entry "Add Host Dgl" with index 1)
        private const int Const_AddFctIndex  = 0;
        /// <summary>
        /// Used only in the constructor to recognise a plot list shaped like the local-constants
        /// dialog's input.
        /// </summary>
        private const int Const_HostDglIndex = 1; 

        /// <summary>
        /// Row background colours: light gray for the read-only built-ins, white for constants some
        /// plot uses, cornsilk for unused ones.
        /// </summary>
        private Color ColorForInternalConstants = Color.Gainsboro;
        private Color ColorForUsedConstants     = Color.White; 
        private Color ColorForNotUsedConstants  = Color.Cornsilk;

        /// <summary>
        /// Takes the caller's model, plot list and scalar list; sender is not used. Either list may
        /// be null, in which case the matching local list starts empty.
        /// </summary>
        public MVFormConstantsGlobal(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCScalar> pOSL)
        {
            this.InitializeComponent();

            // Loads the window icon from an embedded resource stored alongside this type.
            this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.pOrgModel      = pOM;

            this.pOrgPlotList   = pOSPL;
            this.localPlotList  = new List<MVSinglePlot>();

            this.pOrgScalarList  = pOSL;
            this.localScalarList = new List<MCScalar>();


            this.dialogDataChanged = false;
            this.mvDataColorList   = new List<MVDataColor>();

            // Plausibility check of input list: Must be a dialog for global constants only
            if ((this.pOrgPlotList?.Count == 2) && this.pOrgPlotList[Const_AddFctIndex].isDglAddFct() && this.pOrgPlotList[Const_HostDglIndex].isDglGew())
            {
                // A list of exactly two plots, an add-function entry followed by a host entry, is
                // the input shape of the local-constants dialog, so it is rejected here before any
                // copying.
                throw new Exception("Der Dialog für globale Konstanten wurde mit falschen Übergabeparametern aufgerufen! Die Daten entsprechen einem Aufruf des lokalen Konstanten Dialogs!");
            }

            // Store copies of the data in class local list for modification
            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot pl in this.pOrgPlotList)
                {
                    // Each plot is copied with getCopy so edits such as symbol renames stay local
                    // until OK.
                    this.localPlotList.Add(pl.getCopy());
                }
            }

            // Store copies of the data in class local list for modification
            if (this.pOrgScalarList != null)
            {
                foreach (MCScalar mcS in this.pOrgScalarList)
                {
                    // Fully independent copy
                    this.localScalarList.Add(mcS.getCopy());
                }
            }

            // Model used for checking the usage of constants inside the plots
            this.tmpModel = new MVModel();
            // Shares the list object rather than copying it, so later changes to localPlotList are
            // seen here without resetting.
            this.tmpModel.mvSinglePlotList = this.localPlotList;
        }


        /// <summary>
        /// Fills the usage cache once for every local constant before the first grid build. Any
        /// exception is reported in a message box, and the grid stays as far as it got.
        /// </summary>
        private void MVConstantsForm_Load(Object sender, EventArgs e)
        {
            try
            {
                // Set up list with const names and check if they are used inside any function, derivation or diff.-equation
                foreach (MCScalar mcSc in this.localScalarList)
                {
                    bool isinUse = !this.tmpModel.isUnusedConstant(mcSc);
                    this.mvDataColorList.Add(new MVDataColor(mcSc.name, isinUse));
                }

                this.updateDataGridView();
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }

        }


        /// <summary>
        /// Rebuilds all rows from scratch and restores the selection, first by name so the same
        /// constant stays selected, otherwise by the previous row index if it is still in range.
        /// The background colour is set on RowTemplate before each Rows.Add because new rows take
        /// their style from the template at the moment they are added.
        /// </summary>
        private void updateDataGridView()
        {
           // Keep name of current selected row
           string currentRow = (string)this.dataGridView.CurrentRow?.Cells[Const_ColumnScalarName]?.Value ?? string.Empty;
           // -1 when no row is current, as on the first build, which skips the index fallback
           // below.
           int currentRowIndex = this.dataGridView.CurrentRow?.Index ?? -1;

           this.dataGridView.Rows.Clear();
           bool currentRowFound = false;

           // Intrinsic constants first, read-only
           this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = this.ColorForInternalConstants;
           for (int i = 0; i < scalarInternalSystemArray.Length; i++)
           {
               int rowIdx = this.dataGridView.Rows.Add(scalarInternalSystemArray[i].name, MVExpression.getValueString(scalarInternalSystemArray[i], null));

               if (String.Compare(scalarInternalSystemArray[i].name, currentRow) == 0)
               {
                   this.dataGridView.CurrentCell = dataGridView.Rows[rowIdx].Cells[Const_ColumnScalarName];
                   currentRowFound = true;
               }

               // Prevent users from changing the strings of internal constants
               this.dataGridView.Rows[rowIdx].ReadOnly = true;
           }

           // List of user defined constants
           foreach (MCScalar mcSc in this.localScalarList)
           {
               // Check if the constants belongs to a variable, a function, a derivation or an diff.-term and if this constants is in use
               bool isinUse = true;
               // Uses the cached flag if present. A constant added since the last build, for
               // example from the add dialog or a drop, has no entry yet, so it is checked now and
               // cached.
               var entry = this.mvDataColorList.Find
               (
                 delegate (MVDataColor x)
                 {
                     if (String.Compare(x.scalarName, mcSc.name) == 0)
                     {
                         return true;
                     }
                     return false;
                 }
               );

               if (entry != null)
               {
                   isinUse = entry.isInUse;
               }
               else
               {
                   isinUse = !this.tmpModel.isUnusedConstant(mcSc);
                   this.mvDataColorList.Add(new MVDataColor(mcSc.name, isinUse));
               }

               if (isinUse)
               {
                   this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = this.ColorForUsedConstants;
               }
               else
               {
                   this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = this.ColorForNotUsedConstants;
               }

               int newRowIndex = this.dataGridView.Rows.Add(mcSc.name, MVExpression.getValueString(mcSc, null));

               if (String.Compare(mcSc.name, currentRow) == 0)
               {
                   this.dataGridView.CurrentCell = dataGridView.Rows[newRowIndex].Cells[Const_ColumnScalarName];
                   currentRowFound = true;
               }
           }

           // Index fallback when the previously selected name no longer exists: if row 4 was
           // current and the grid now has 5 rows, row 4 becomes current again.
           if (!currentRowFound && (currentRowIndex >= 0) && (currentRowIndex < this.dataGridView.Rows.Count))
           {
                 this.dataGridView.CurrentCell = dataGridView.Rows[currentRowIndex].Cells[Const_ColumnScalarName];
           }
        }


        /// <summary>
        /// Called with rowIndex == -1 for the creation of a new line (plus add-ons)
        /// Called with rowIndex >=  0 for changing the properties an already existing entry (plus add-ons)
        /// </summary>
        private void callDefinitionsDialog(int rowIndex)
        {
            string currVarName;

            // Built-in rows, the -1 passed when no row is current, and out-of-range indices all
            // yield an empty name, which opens the dialog for a new constant; a user row passes
            // its name for editing.
            if ((rowIndex < scalarInternalSystemArray.Length) || (rowIndex >= this.dataGridView.Rows.Count))
            {
                currVarName = string.Empty;
            }
            else
            {
                currVarName = (string)this.dataGridView.Rows[rowIndex].Cells[Const_ColumnScalarName].Value ?? string.Empty;
            }

            // The add/change dialog works directly on the local lists, so they may already be
            // changed when it returns; only an OK result marks the data changed and rebuilds the
            // grid.
            MVFormAddConstGlobal mvMForm = new MVFormAddConstGlobal(this, this.pOrgModel, this.localPlotList, this.localScalarList, currVarName);
            if (mvMForm.ShowDialog() == DialogResult.OK)
            {
                this.dialogDataChanged = true;
                this.updateDataGridView();
            }
        }

        /// <summary>
        /// A double-click on any cell opens the add/change dialog; built-in rows open it empty.
        /// </summary>
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                this.callDefinitionsDialog(e.RowIndex);
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }


        /// <summary>
        /// React on direct modification inside the plot list like rename plot variable and invokes a rename in all plots and expression strings
        /// </summary>
        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only edits to the name column are handled; the value column is read-only.
                if (e.ColumnIndex == Const_ColumnScalarName)
                {
                    // The typed name is normalised by getPreparedNameString before every
                    // comparison; a null cell value counts as empty.
                    string newName = MVExpression.getPreparedNameString((string)this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty);
                    string subStrInfoText = string.Empty;

                    // Built-in rows are read-only, but if an edit ends on one, its original name
                    // is written back.
                    if (e.RowIndex < scalarInternalSystemArray.Length)
                    {
                        this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = scalarInternalSystemArray[e.RowIndex].name;
                        return;
                    }
                    else
                    {
                        // Grid row minus built-in count gives the list index; this relies on the
                        // grid showing localScalarList in order after the built-ins.
                        int mcArrayRowIndex = e.RowIndex - scalarInternalSystemArray.Length;
                        MCScalar mcScO = this.localScalarList[mcArrayRowIndex];

                        // Unchanged name: the stored name is written back so the cell shows it
                        // exactly, and nothing is marked as changed.
                        if (String.Compare(newName, mcScO.name) == 0)
                        {
                            this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScO.name;
                            return;
                        }


                        // Every rejection path below writes the old name back into the cell before
                        // returning, so grid and list keep the same name.
                        if (!MVExpression.isValidName(newName, ref subStrInfoText, ""))
                        {
                            MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + newName + "] entspricht nicht den Vorgaben:" + "\r\n\n" + subStrInfoText + "\nDer Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                            this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScO.name;
                            return;
                        }


                        // Duplicate check by Contains on a fresh INTERMEDIATE REAL scalar that
                        // carries only the new name; a hit means another constant already holds
                        // that name.
                        if (localScalarList.Contains((new MCScalar(newName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL))))
                        {
                            MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!" + "\r\n" + "\nDer eingegebene Bezeichner [" + newName + "] ist bereits vergeben und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                            this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScO.name;
                            return;
                        }


                        // Is a variable used as a constant inside a function
                        string VarStr  = string.Empty;
                        string oldVarName = mcScO.name;

                        // Usage of the old name is taken before anything is renamed, to decide
                        // whether to offer renaming in the plots.
                        bool oldUsedInSomePlot = !this.tmpModel.isUnusedConstant(mcScO);

                        // checkForUsedVariable returns false when the new name is already a
                        // variable, function or derivation in some plot, with those plots listed
                        // in VarStr. The user must answer Yes to keep the clashing name, and in
                        // that case no rename in the plots is offered.
                        if (!this.tmpModel.checkForUsedVariable(newName, ref VarStr))
                        {
                             if (MessageBox.Show("Die Konstante [" + newName + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:" + "\r\n\n" + VarStr + "\r\n" + "Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer nochmaligen Umbenennung führen!" + "\r\n\n" + "Soll die Konstante dennoch zu [" + newName + "] umbenannt werden?" , "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)  != DialogResult.Yes)
                             {
                                 this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScO.name;
                                 return;
                             }
                        }
                        else
                        {
                            // Name of a global constant or a local constant in use?
                            if (oldUsedInSomePlot)
                            {
                                // Yes renames the symbol in every local plot. No renames only the
                                // constant and leaves plot expressions on the old name. Cancel
                                // reverts the edit.
                                DialogResult dres = MessageBox.Show("Die Konstante [" + oldVarName + "] auch gleich automatisch in allen Plots zu [" + newName + "] umbenennen?", "Question!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                if (dres == DialogResult.Cancel)
                                {
                                   this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mcScO.name;
                                   return;
                                }

                                if (dres == DialogResult.Yes)
                                {
                                    int overallCount = 0;
                                    int plotCount    = 0;

                                    foreach (MVSinglePlot pl in this.localPlotList)
                                    {
                                        // Returns how many occurrences were replaced in that plot;
                                        // counts of 3, 0 and 2 over three plots report 5
                                        // occurrences in 2 of 3 plots.
                                        int retSwitchCount = pl.exchangeSymbolFromTo(oldVarName, newName);

                                        if (retSwitchCount > 0)
                                        {
                                            overallCount += retSwitchCount;
                                            plotCount++;
                                        }
                                    }
                                    MessageBox.Show("\r\nEs wurden [" + overallCount.ToString() + "] Vorkommen in [" + plotCount.ToString() + "] Plots von insgesamt [" + (this.localPlotList.Count).ToString() + "] Plots umbenannt!" + "\r\n", "Information!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                        }

                        // The constant object itself is renamed, so its entry in localScalarList
                        // changes without a list update.
                        mcScO.name = newName;
                        this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newName;


                        // Does the entry exist ... yet
                        this.mvDataColorList.RemoveAll(delegate (MVDataColor x) { return (String.Compare(x.scalarName, oldVarName) == 0); });
                        // Cache entries for both the old and the new name are removed before a
                        // fresh one is added, so at most one entry per name remains.
                        this.mvDataColorList.RemoveAll(delegate (MVDataColor x) { return (String.Compare(x.scalarName, mcScO.name) == 0); });

                        // Check if the constants belongs to a variable, a function, a derivation or an diff.-term and if this constants is in use
                        bool isinUse = !this.tmpModel.isUnusedConstant(mcScO);
                        this.mvDataColorList.Add(new MVDataColor(mcScO.name, isinUse));

                        // The row already exists, so its own style is set instead of RowTemplate.
                        if (isinUse)
                        {
                            this.dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = this.ColorForUsedConstants;
                        }
                        else
                        {
                            this.dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = this.ColorForNotUsedConstants;
                        }

                        this.dialogDataChanged = true;
                    }
                }
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }

        }

        /// <summary>
        /// Starts a drag of a single user constant when a non-right mouse button goes down on a row
        /// header; cell clicks, right clicks and built-in rows are ignored. The constant is found
        /// in localScalarList by the name shown in the row and wrapped in a new MVModel holding
        /// only that scalar, which is passed with the grid to MVFormMain.dragMVModel.
        /// </summary>
        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.ColumnIndex != Const_ColumnRowHeader)
                {
                    return;
                }

                if (e.Button == MouseButtons.Right)
                {
                    return;
                }

                if ((e.RowIndex < scalarInternalSystemArray.Length) || (e.RowIndex >= this.dataGridView.Rows.Count))
                {
                    return;
                }

                string scalarName = (string)this.dataGridView.Rows[e.RowIndex].Cells[Const_ColumnScalarName].Value;
                var entry = this.localScalarList.Find
                (
                   delegate (MCScalar x)
                   {
                        if (String.Compare(scalarName, x.name) == 0)
                        {
                            return true;
                        }
                        return false;
                   }
                );

                if (entry == null)
                {
                    // Reached when the row's name matches no local constant.
                    MessageBox.Show("Ausgewählter Skalar [" + scalarName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
                    return;
                }

                MVModel mvModel = new MVModel();
                mvModel.mcScalarList.Add(entry);
                MVFormMain.dragMVModel(this.dataGridView, mvModel);
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }

        /// <summary>
        /// Drops are refused by default; MVFormMain.dragOver may set an allowed effect.
        /// </summary>
        private void dataGridView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                e.Effect = DragDropEffects.None;
                MVFormMain.dragOver(this, e);
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [" + pEx.Message + "]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }

        /// <summary>
        /// Returns true when a dropped constant may be taken over. Its name must pass isValidName,
        /// and if it clashes with a variable, function or derivation in a local plot, the user must
        /// confirm with Yes. rc_Str carries the validation text or the list of clashing plots. Both
        /// failure returns give false, since the expressions written there evaluate to false at
        /// that point.
        /// </summary>
        private Boolean validationCheck(MCScalar mvConstDef, out string rc_Str)
        {
            bool retFlag = true;
            rc_Str = string.Empty;

            // Name of global/local variable using to less or too many characters?
            MVExpression.isValidName(mvConstDef.name, ref rc_Str, "");
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\r\n" + rc_Str, "Fehler");
                return (rc_Str.Length == 0);
            }

            // Local model over the local plots, shadowing the field of the same name, which
            // already points at the same list.
            MVModel tmpModel = new MVModel();
            tmpModel.mvSinglePlotList = this.localPlotList;
            if (tmpModel.checkForUsedVariable(mvConstDef.name, ref rc_Str) == false)
            {
                if (MessageBox.Show("Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:" + "\r\n\r\n" + rc_Str + "\r\n" + "Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!" + "\r\n\r\n" + "Soll die Konstante dennoch unter diesem Namen definiert werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return (retFlag == false);
                }
            }

            return retFlag;
        }

        /// <summary>
        /// Takes constants from a dropped file. Only the first of several dropped files is loaded,
        /// using the caller model's graphics settings. Each constant in it that passes
        /// validationCheck is added when its name is new, or copied onto the existing constant of
        /// that name. The grid is rebuilt once at the end if anything was taken.
        /// </summary>
        private void dataGridView_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                string[] fileName = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                if ((fileName == null) || (fileName.Length <= 0))
                {
                    return;
                }

                // The discard takes the loader's second output, which is not needed here.
                if (MVFormMain.dragAndDrop_FileLoad(fileName[0], pOrgModel.mvGraphics, out MVModel mvMod, out _))
                {
                    int cnt = 0;

                    // A file without constants is rejected as a whole with a hint.
                    if (!mvMod.hasConstants())
                    {
                        MessageBox.Show("Hierher können nur skalare Konstanten gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        foreach (MCScalar mcScalar in mvMod.mcScalarList)
                        {
                             bool retFlag = this.validationCheck(mcScalar, out string rc_Str);
                             if (retFlag == false)
                            {
                                continue;
                            }


                            var entry = this.localScalarList.Find
                            (
                                delegate (MCScalar x)
                                {
                                    if (String.Compare(x.name, mcScalar.name) == 0)
                                    {
                                        return true;
                                    }
                                    return false;
                                }
                            );

                            // New variable called arrived
                            if (entry == null)
                            {
                                // The limit applies only to new names. The break stops the rest of
                                // the drop, but constants already taken stay and still count;
                                // overwrites of existing names never reach the limit.
                                if (this.localScalarList.Count >= MVModel.Const_MaxConstantsCount)
                                {
                                    MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxConstantsCount.ToString() + "] von Konstanten ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    break;
                                }

                                // The loaded object itself is added, not a copy.
                                this.localScalarList.Add(mcScalar);
                            }
                            else
                            {
                                // Overwrite existing variable/constant
                                mcScalar.copyTo(entry);
                            }

                            // Counts both additions and overwrites.
                            cnt++;
                        }

                        if (cnt > 0)
                        {
                            this.dialogDataChanged = true;
                            this.updateDataGridView();
                        }
                    }
                }
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [" + pEx.Message + "]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }


        /// <summary>
        /// Deletes the current user constant from both the list and the grid directly, without a
        /// rebuild, so row and list positions stay aligned; for example, grid row 2 removes
        /// localScalarList[0]. No current row (-1) or a built-in row does nothing.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {
                int selectedRowIndex = this.dataGridView.CurrentRow?.Index ?? -1;
                if (selectedRowIndex < scalarInternalSystemArray.Length)
                {
                    return;
                }

                this.localScalarList.RemoveAt(selectedRowIndex - scalarInternalSystemArray.Length);
                this.dataGridView.Rows.RemoveAt(selectedRowIndex);
                this.dialogDataChanged = true;
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }
        
        /// <summary>
        /// Opens the add/change dialog for the current row, or for a new constant when no row is
        /// current.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                this.callDefinitionsDialog(this.dataGridView.CurrentRow?.Index ?? -1);
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }


        /// <summary>
        /// Closes without writing back; the local copies are simply dropped.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Replaces the contents of the caller's plot and scalar lists with the local objects,
        /// keeping the caller's list instances. The local lists are cleared afterwards, which also
        /// empties tmpModel's plot list since it is the same object. DialogResult is set to OK only
        /// when something changed; otherwise the form just closes.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                this.pOrgPlotList.Clear();
                foreach (MVSinglePlot pl in this.localPlotList)
                {
                    this.pOrgPlotList.Add(pl);
                }

                this.pOrgScalarList.Clear();
                foreach (MCScalar mcS in this.localScalarList)
                {
                     this.pOrgScalarList.Add(mcS);
                }

                this.localPlotList.Clear();
                this.localScalarList.Clear();

                if (this.dialogDataChanged)
                {
                    DialogResult = DialogResult.OK;
                }

                this.Close();
            }
            catch (Exception pEx) { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + pEx.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning); }
        }

        /// <summary>
        /// Shared KeyDown handler for the grid and the form; with KeyPreview on, the form also
        /// receives keys typed in the grid. Delete acts only when raised by the grid, F1 only when
        /// raised by the form, and Escape from either closes the dialog.
        /// </summary>
        private void MVFormConstants_KeyDown(object sender, KeyEventArgs e)
        {
            if ((sender == this.dataGridView) && (e.KeyCode == Keys.Delete))
            {
                this.buttonDelete_Click(null, null);
                return;
            }

            if ((sender == this) && (e.KeyCode == Keys.F1))
            {
                // Opens the help file's keyword index at the 'Konstanten' entry.
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
                return;
            }

            if (e.KeyCode == Keys.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }


        #region Vom Windows Form-Designer generierter Code

        private IContainer components;

        /// <summary>
        /// Releases the components container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht im Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelEqualSign = new System.Windows.Forms.Label();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.LabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(330, 38);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(99, 23);
            this.buttonAdd.TabIndex = 4;
            this.buttonAdd.Text = "neu/ändern...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(330, 67);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(99, 23);
            this.buttonDelete.TabIndex = 5;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(39, 345);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(155, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(274, 345);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(155, 23);
            this.buttonOk.TabIndex = 7;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelEqualSign
            // 
            this.labelEqualSign.AutoSize = true;
            this.labelEqualSign.Location = new System.Drawing.Point(205, 139);
            this.labelEqualSign.Name = "labelEqualSign";
            this.labelEqualSign.Size = new System.Drawing.Size(13, 13);
            this.labelEqualSign.TabIndex = 8;
            this.labelEqualSign.Text = "=";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowDrop = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LabelColumn,
            this.ValueColumn});
            this.dataGridView.Location = new System.Drawing.Point(39, 38);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(280, 286);
            this.dataGridView.TabIndex = 11;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
            this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellEndEdit);
            this.dataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseDown);
            this.dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridView_DragDrop);
            this.dataGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridView_DragOver);
            this.dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormConstants_KeyDown);
            // 
            // LabelColumn
            // 
            this.LabelColumn.HeaderText = "Konstante";
            this.LabelColumn.MaxInputLength = 24;
            this.LabelColumn.MinimumWidth = 80;
            this.LabelColumn.Name = "LabelColumn";
            this.LabelColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.LabelColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ValueColumn
            // 
            this.ValueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ValueColumn.HeaderText = "Wert";
            this.ValueColumn.MinimumWidth = 60;
            this.ValueColumn.Name = "ValueColumn";
            this.ValueColumn.ReadOnly = true;
            this.ValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MVFormConstantsGlobal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(468, 396);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.labelEqualSign);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(484, 435);
            this.MinimumSize = new System.Drawing.Size(484, 435);
            this.Name = "MVFormConstantsGlobal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Übersicht globaler Konstanten";
            this.Load += new System.EventHandler(this.MVConstantsForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormConstants_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private Button buttonAdd;
        private Button buttonDelete;
        private Button buttonCancel;
        private Button buttonOk;

        private Label labelEqualSign;

        /// <summary>
        /// Column 0 holds names, editable up to 24 characters; column 1 shows values and is
        /// read-only.
        /// </summary>
        private DataGridView dataGridView;
        private DataGridViewTextBoxColumn LabelColumn;
        private DataGridViewTextBoxColumn ValueColumn;
        #endregion

    }
}
