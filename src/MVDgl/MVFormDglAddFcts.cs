/*
 * Runs a modal editor for the additional functions attached to one differential-equation host
 * plot, working on copies of the caller's plot and scalar lists until Apply or OK writes them
 * back. The constructor copies the lists, finds the host inside the copy and binds localAddFctList
 * to that host's own list, so grid edits, moves, copies, deletes, drops and sub-dialog results all
 * change the copy. Row i of dataGridViewAddFcts must stay in step with element i of
 * localAddFctList. Solving runs on a background task whose result is posted back to the UI thread,
 * and almost every handler first calls questionForCancellation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using system2 = System.Collections.Generic;
using system3 = System.Threading.Tasks;
using sysWind = System.Windows;
using sysWindInput = System.Windows.Input;
using SelvaVel;

namespace MVDgl
{
    public class MVFormDglAddFcts: Form
    {
        /// <summary>
        /// Display texts for comboBoxFctType. Their order defines the combo index, which
        /// fillEditControls and getDataItem map to MVAddFctType values, from 0 for the symbolic
        /// user function to 4 for the full solution. Reordering this array means changing both
        /// switches to match.
        /// </summary>
        readonly string[] mvFctTypeArray = new string[] { "symbolische Zusatzfunktion", "numerische Zusatzfunktion", "homogene Lösung", "partikuläre Lösung", "vollständige Lösung" };
        /// <summary>
        /// The caller's model. Its mcScalarList is redirected to localScalarList while the dialog
        /// is open, and MVFormDglAddFcts_FormClosing sets it back to pOrgScalarList.
        /// </summary>
        private MVModel pOrgModel;
        private string dglName;
        /// <summary>
        /// pOrgPlotList is the caller's list and is written only by Apply and OK. localPlotList
        /// holds the working copies. localAddFctList is not a copy: it is the mvAddFctList of the
        /// host found in localPlotList.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList, localPlotList;
        private List<MVAddDglFct> localAddFctList;
        /// <summary>
        /// The same split applies to scalars. pOrgScalarList is the model's list at open time, and
        /// localScalarList holds the editable copies handed to the solvers and the constant
        /// dialogs.
        /// </summary>
        private List<MCScalar> pOrgScalarList, localScalarList;
        /// <summary>
        /// dialogDataChanged marks edits made since the last Apply. appliedDataDifferent records
        /// that some Apply carried edits, so a later close still reports DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged, appliedDataDifferent;

        /// <summary>
        /// The value -1 serves two purposes. It is the row-header column index checked in
        /// dataGridViewAddFcts_CellMouseDown, and it is the "no current row" marker in
        /// updateDataGridViewAddFcts and the move handler.
        /// </summary>
        private const int Const_ColumnRowHeader = -1;
        /// <summary>
        /// Column indices 0 to 3 follow the order of Columns.AddRange in InitializeComponent: name,
        /// visible check box, type, function text.
        /// </summary>
        private const int Const_ColumnAddFctName = 0;
        private const int Const_ColumnAddFctVisible = 1;
        private const int Const_ColumnAddFctType = 2;
        private const int Const_ColumnAddFctString = 3;
        /// <summary>
        /// Display limit passed to MVExpression.limitedOnEPSL for the function column; it is also
        /// the MaxInputLength of the type column.
        /// </summary>
        private const int Const_MaxFctStringLength = 128;
        /// <summary>
        /// Inserted between the headline and the solver's detail text in the result message boxes.
        /// </summary>
        private const string Const_MessageSeparator = "\r\n\n------------------------\r\n\n";

        // Multitasking Operations
        private class MCObjPassedSolveDgl
        {
            /// <summary>
            /// Carrier shared between the UI thread and the solving task. The click handler sets
            /// mvSP, actionWorkerSolvingDgl fills the result fields, and
            /// showActionWorkerResultOfSolvedDgl reads them only after the worker has posted the
            /// carrier back with BeginInvoke.
            /// </summary>
            public List<MCAddDglFct> mcAddFctList;
            public MVSinglePlot mvSP;
            public MCDglGew.MCSolutionError rc;
            public string rcStr, excStr;

            public MCObjPassedSolveDgl()
            {
                mcAddFctList = null;
                mvSP = null;
                // UNDEF is what the result handler sees when the host is neither a single equation
                // nor a system, because in that case the worker assigns no result.
                rc = MCDglGew.MCSolutionError.UNDEF;
                rcStr = String.Empty;
                excStr = String.Empty;
            }
        }

        /// <summary>
        /// Signature used to marshal the finished carrier back onto the UI thread through
        /// BeginInvoke.
        /// </summary>
        private delegate void showActionWorkerResultOfSolvedDgl_Delegate(MCObjPassedSolveDgl objPassed);

        /// <summary>
        /// Handle of the most recent solve task, consulted by questionForCancellation and by
        /// MCTask.waitForTask.
        /// </summary>
        private Task actionWorkerSolvingDgl_Task = null;
        /// <summary>
        /// Cursor at construction time, restored by dialogIsEnabled(true) after the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// Throws from attachLocalAddFctList when no Dgl plot named mvHostDgl.name exists in pOSPL,
        /// so the form never opens in that case. addFctName optionally preselects a row and fills
        /// the edit controls.
        /// </summary>
        public MVFormDglAddFcts(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, MVDglGew mvHostDgl, string addFctName = null)
        {
            string sCaption;

            InitializeComponent();

            Icon = new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");

            sCaption = "Übersicht über Zusatzfunktionen der  Dgl.";
            Text = sCaption + " \"" + mvHostDgl.name + "\"";

            actionWorkerSolvingDgl_Task = null;
            orgCursor = this.Cursor;

            // display the selected functions from DataGridView
            pOrgModel = pOM;
            // The host is looked up by name from here on, so the name ties the dialog to its host.
            // All edits land on the copy inside localPlotList, not on the passed mvHostDgl object.
            dglName = mvHostDgl.name;

            pOrgScalarList = pOrgModel?.mcScalarList;

            pOrgPlotList = pOSPL;

            // generate a local list for modification --> .. if everything is ok, then take over the data!
            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCScalar>();
            dialogDataChanged = false;
            appliedDataDifferent = false;

            // The plot copies must exist before attachLocalAddFctList runs, because it searches
            // localPlotList. Binding to the copy is what keeps the caller's host untouched until
            // Apply or OK.
            if (pOrgPlotList != null)
                foreach (var item in pOrgPlotList)
                    localPlotList.Add(item.getCopy());

            attachLocalAddFctList(dglName);

            if (pOrgScalarList != null)
                foreach (var item in pOrgScalarList)
                    localScalarList.Add(item.getCopy());

            // Elementhost configuration - at first, it needs to be generated outside the "Designer"!
            // Configure both greek user control on the form!
            textBoxGreekFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxGreekFct.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // Int16.MaxValue allows up to 32767 characters in the function editor.
            textBoxGreekFct.MaxLength = Int16.MaxValue;
            textBoxGreekFct.TextWrapping = sysWind.TextWrapping.Wrap;
            // The greek text box is a WPF control inside elementHost1. Its keys arrive as WPF
            // KeyEventArgs, so a separate handler is needed for F1 and Escape.
            textBoxGreekFct.KeyDown += new sysWindInput.KeyEventHandler(greekUserControl_KeyDown);
            //----------

            // Configure the selectable fct types!
            for (int i = 0; i < mvFctTypeArray.Length; i++)
                comboBoxFctType.Items.Add(mvFctTypeArray[i]);
            //----------

            // for command direction only the unicode arrow
            buttonMoveUpAddFct.Text = "Ý"; // "↑";
            buttonMoveDownAddFct.Text = "ß"; // "↓";

            // From here on the model exposes the editable scalars, so sub-dialogs that receive
            // pOrgModel see the same list as localScalarList.
            pOrgModel.mcScalarList = localScalarList;

            // Builds the rows in list order and selects addFctName if it is present.
            updateDataGridViewAddFcts(addFctName);

            if (addFctName != null)
            {
                // The name comparison is case-sensitive; an unknown name leaves the edit controls
                // empty.
                MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);
                if (mvAddDglFct != null)
                    fillEditControls(mvAddDglFct);
            }
        }

        #region Services for dataGridViewAddFcts
        //-----------------------------------
        //-- Hilfsdienste dataGridViewAddFcts
        //-----------------------------------

        // Die lokale AddFctList wird vom Host-Teil abgeholt
        private void attachLocalAddFctList(string dglHostName)
        {
            // Throws instead of returning, so every caller fails with a message if the named host
            // has vanished or is not a Dgl host. The callers are the constructor and the
            // global-constants, appearance and legend dialogs after OK.
            MVSinglePlot mvSP = localPlotList.Find(x => String.Compare(x.name, dglHostName) == 0);
            if ((mvSP == null) || !mvSP.isDglGew())
            {
                string sErrMsg = mvSP == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglHostName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglHostName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(sErrMsg));
            }

            // Aliases the host's list, so every later Add, Insert, RemoveAt or swap on
            // localAddFctList changes the host copy directly. The alias must be refreshed whenever
            // that host object is replaced in localPlotList.
            localAddFctList = ((MVDglGew)mvSP).mvAddFctList;
        }

        // the dataGridView must be filled with the current data "first time" 
        private void updateDataGridViewAddFcts(string name)
        {
            bool bSetCell = false;
            // The selected name and row are saved before Rows.Clear wipes them. The name is the
            // first choice for reselection; the index is the fallback.
            string sSelAddFctName = (string)dataGridViewAddFcts.CurrentRow?.Cells[Const_ColumnAddFctName]?.Value ?? String.Empty;
            int prevSelIndex = dataGridViewAddFcts.CurrentRow?.Index ?? Const_ColumnRowHeader;

            dataGridViewAddFcts.Rows.Clear();

            contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);

            // Rows are appended in list order. This sets up the rule "row i shows element i" that
            // CellEndEdit, the Delete key and the move buttons depend on.
            foreach (var item in localAddFctList)
            {
                int rowIndex = dataGridViewAddFcts.Rows.Add(new object[] { item.name, item.visible, item.getAddFctTypeInfoString(), MVExpression.limitedOnEPSL(item.mcFct?.fctStr, Const_MaxFctStringLength) });

                // to fix and show the current selection given by "name"
                if (((name != null) && (String.Compare(item.name, name) == 0)) || ((name == null) && (String.Compare(item.name, sSelAddFctName) == 0)))
                {
                    // An explicit name wins; with name null, the previously selected name is
                    // reselected. Example: f2 was selected at row 1 and still exists, so f2 is
                    // selected again wherever it now sits. If f2 was renamed or deleted, the
                    // fallback below selects row 1 again, provided at least two rows remain.
                    dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName];
                    bSetCell = true;
                }
            }

            // wenn der vorherige Name vorher nicht gefunden wurde, dann den aktuellen Zeilenindex anzeigen, 
            // da dieser eventuell beim Iterieren über die Daten verdreht worden ist!
            if (!bSetCell && (prevSelIndex != Const_ColumnRowHeader) && (prevSelIndex < dataGridViewAddFcts.Rows.Count))
                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[prevSelIndex].Cells[Const_ColumnAddFctName];
        }
        //----------

        private void fillEditControls(MVAddDglFct mvAddDglFct)
        {
            // Copies one entry into the edit controls. The switch maps each MVAddFctType to the
            // position of its text in mvFctTypeArray; any other type clears the combo selection
            // with -1.
            textBoxName.Text = mvAddDglFct.name;
            checkBoxVisible.Checked = mvAddDglFct.visible;
            textBoxGreekFct.Text = mvAddDglFct.mcFct.fctStr;

            switch (mvAddDglFct.mvAddFctType)
            {
                case MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT:
                    comboBoxFctType.SelectedIndex = 0;
                    break;

                case MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT:
                    comboBoxFctType.SelectedIndex = 1;
                    break;

                case MVAddDglFct.MVAddFctType.COMPUTED_HOM_SOL:
                    comboBoxFctType.SelectedIndex = 2;
                    break;

                case MVAddDglFct.MVAddFctType.COMPUTED_NONHOM_SOL:
                    comboBoxFctType.SelectedIndex = 3;
                    break;

                case MVAddDglFct.MVAddFctType.COMPUTED_FULL_SOL:
                    comboBoxFctType.SelectedIndex = 4;
                    break;

                default:
                    comboBoxFctType.SelectedIndex = -1;
                    break;
            }
        }

        /// <summary>
        /// Builds a fresh entry from the edit controls without validating it; rc_str is only
        /// initialised here. Name and function text pass through the MVExpression preparation
        /// helpers, and the combo index maps back to MVAddFctType in the reverse of
        /// fillEditControls, with no selection giving UNDEF.
        /// </summary>
        private MVAddDglFct getDataItem(out string rc_str)
        {
            rc_str = String.Empty;

            MVAddDglFct mvDglAddFct = new MVAddDglFct();

            mvDglAddFct.name = MVExpression.getPreparedPlotNameString(textBoxName.Text);
            mvDglAddFct.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxGreekFct.Text);

            switch (comboBoxFctType.SelectedIndex)
            {
                case 0:
                    mvDglAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT;
                    break;

                case 1:
                    mvDglAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT;
                    break;

                case 2:
                    mvDglAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_HOM_SOL;
                    break;

                case 3:
                    mvDglAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_NONHOM_SOL;
                    break;

                case 4:
                    mvDglAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_FULL_SOL;
                    break;

                default:
                    mvDglAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.UNDEF;
                    break;
            }

            mvDglAddFct.visible = checkBoxVisible.Checked;

            // set pen and other stuff by constructud it new ... otherwise the same addFct would have the same settings which is not eligible
            MVDglMethod mvDglMethod = null;
            // Only symbolic, numeric and full-solution entries get a template method. Its pen and
            // legend are copied so the new entry owns separate objects; homogeneous and particular
            // entries keep whatever the MVAddDglFct constructor set up.
            if (mvDglAddFct.isSymbolicUserFct())
                mvDglMethod = MVVarious.mvDglMethodList.Find(x => x.isSymbolic());
            else if (mvDglAddFct.isNumericUserFct())
                mvDglMethod = MVVarious.mvDglMethodList.Find(x => x.isNumericAddFct());
            else if (mvDglAddFct.isFullSolution())
                mvDglMethod = MVVarious.mvDglMethodList.Find(x => x.isSymbolicFullSolution());

            if (mvDglMethod != null)
            {
                mvDglAddFct.mvPen = mvDglMethod.mvPen.getCopy();
                mvDglAddFct.mvLegend = mvDglMethod.mvLegend.getCopy();
            }

            return mvDglAddFct;
        }

        /// <summary>
        /// Checks only the name. The result depends on whether isValidPlotName left a message, and
        /// a failure is reported to the user here, so callers simply return on false.
        /// </summary>
        private bool validationCheck(MVAddDglFct mvAddDglFct, out string rc_Str)
        {
            bool rc = true;

            rc_Str = String.Empty;

            MVExpression.isValidPlotName(mvAddDglFct.name, ref rc_Str);

            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\n" + rc_Str, "Fehler");

                return !rc;
            }

            return rc;
        }

        private void prepareEditingAndFillControls(int rowIndex)
        {
            // Ignores indices outside the grid, such as -1 from a click on the column header.
            if ((rowIndex < 0) || (rowIndex >= dataGridViewAddFcts.Rows.Count))
                return;

            string mvNewAddFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;
            // The row is resolved to its entry by name rather than by index. A name missing from
            // the list shows a data-error box and leaves the controls as they were.
            MVAddDglFct mvAddDglFct = localAddFctList.Find(x => (String.Compare(mvNewAddFctName, x.name) == 0));
            if (mvAddDglFct == null)
            {
                MessageBox.Show("Ausgewählter Datensatz [" + mvNewAddFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return;
            }

            fillEditControls(mvAddDglFct);
        }

        /// <summary>
        /// Builds a throwaway function definition for the calculator from the unsaved edit fields,
        /// so localAddFctList is not touched.
        /// </summary>
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            // only name, mcFct and variable is required for the calculator dialog
            MVFctDefinition mvSP = new MVFctDefinition();
            MVSinglePlot mvDglHost = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);

            // An empty prepared name falls back to "tmp". The host's variable and x0 become the
            // calculator's variable and xmin, defaulting to an empty string and 0.0 when no host
            // is found.
            mvSP.name = (MVExpression.getPreparedPlotNameString(textBoxName.Text).Length > 0) ? MVExpression.getPreparedPlotNameString(textBoxName.Text) : "tmp";
            mvSP.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxGreekFct.Text);
            mvSP.variable = ((MVDglGew)mvDglHost)?.variable ?? String.Empty; // take over any variable
            mvSP.xmin = ((MVDglGew)mvDglHost)?.x0 ?? 0.0;

            return mvSP;
        }

        #endregion

        #region Eventhandler DataGridViewAddFcts
        //----------

        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                MVFctDefinition mvSP = getOnlyNecessaryDataForCalculator();

                List<MVSinglePlot> mvSPList = new List<MVSinglePlot> { mvSP };
                // Local constants are taken from the entry whose name equals the name box text as
                // typed.
                string addFctName = textBoxName.Text;
                MVAddDglFct mvAddDglFct = localAddFctList.Find(x => String.Compare(addFctName, x.name) == 0);
                // Works on a copy, so the overrides below do not change localScalarList.
                List<MCScalar> locScalars = new List<MCScalar>(localScalarList);

                if (mvAddDglFct != null)
                    foreach (var mcSc in mvAddDglFct.mcScalarList)
                    {
                        // Each local constant replaces a global constant of the same name.
                        // Example: globals a=1, b=2 and local a=5 give b=2, a=5, with the local a
                        // moved to the end.
                        locScalars.RemoveAll(x => String.Compare(x.name, mcSc.name) == 0);
                        locScalars.Add(mcSc);
                    }

                MVFormCalculator mvCalcDialog = new MVFormCalculator(this, pOrgModel, locScalars, mvSPList);

                mvCalcDialog.ShowDialog();

                mvSPList.Clear();
                mvSPList = null;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!\r\n\r\n" + "Message: [" + exc.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void dataGridViewAddFcts_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                string mvOldSelectedAddFctName = String.Empty;

                if (questionForCancellation())
                    return;

                if (dataGridViewAddFcts.SelectedRows?.Count > 0)
                {
                    mvOldSelectedAddFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;

                    MVAddDglFct mvAddDglFct = localAddFctList.Find(x => (String.Compare(mvOldSelectedAddFctName, x.name) == 0));
                    if (mvAddDglFct == null)
                    {
                        MessageBox.Show("Ausgewählte Zusatzfunktion [" + mvOldSelectedAddFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                        return;
                    }

                    // The appearance and legend items follow whether the selected entry is
                    // drawable; the other items keep the state set by
                    // contextMenuItemsAddFctsSetEnable.
                    contextMenuItemAppearance.Enabled = mvAddDglFct.isDrawable();
                    contextMenuItemLegend.Enabled = mvAddDglFct.isDrawable();
                }
            }
            catch (Exception exc)
            {
                _ = MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        // Edit mode via double-click
        private void dataGridViewAddFcts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // A double-click on the visible check-box column is left to the check box and does
                // not load the edit controls.
                if (e.ColumnIndex == Const_ColumnAddFctVisible)
                    return;

                prepareEditingAndFillControls(e.RowIndex);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        // Edit mode via mouse-wheel or Enter!
        private void dataGridViewAddFcts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // take over the changed data directly to the lists
                if (e.ColumnIndex == Const_ColumnAddFctVisible) // is Boolean ...
                {
                    // A null cell value counts as false. The change goes straight into the entry
                    // found by the row's name, so no press of the Set button is needed.
                    bool bAddFctVisible = ((bool?)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctVisible].Value).GetValueOrDefault();
                    string mvNewAddFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value ?? String.Empty;

                    MVAddDglFct mvAddDglFct = localAddFctList.Find(x => (String.Compare(mvNewAddFctName, x.name) == 0));
                    if (mvAddDglFct == null)
                        return;

                    mvAddDglFct.visible = bAddFctVisible;
                    dialogDataChanged = true;

                    return;
                }

                // case of changing the plot name -- the AddFctName
                else if (e.ColumnIndex == Const_ColumnAddFctName)
                {
                    // The typed name is normalised before every comparison. An unchanged name is
                    // still written back, so the cell shows the normalised text.
                    string mvNewAddFctName = MVExpression.getPreparedPlotNameString((string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? String.Empty);
                    string tmp = String.Empty;

                    // if contents of cell are identical of prev input --> nothing todo
                    if (String.Compare(mvNewAddFctName, localAddFctList[e.RowIndex].name) == 0)
                    {
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;

                        return;
                    }

                    // Invalid or duplicate names are reverted to the stored name in the cell,
                    // which keeps grid and list consistent.
                    if (!MVExpression.isValidPlotName(mvNewAddFctName, ref tmp))
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!" + " " + "Der eingegebene Bezeichner [" + mvNewAddFctName + "]" + " " + "entspricht nicht den Vorgaben:" + "\r\n\r\n" + tmp + "\n" + "Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;

                        return;
                    }

                    if (localAddFctList.Contains(new MVSinglePlot(mvNewAddFctName)))
                    {
                        MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!" + "\r\n\r\n" + "Der eingegebene Bezeichner [" + mvNewAddFctName + "]" + " ist bereits vergeben und kann nur einmal benutzt werden." + " " + "Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;

                        return;
                    }

                    // at this time the value is changed by rather editing or own procedure (-- take online/over changes into View)
                    localAddFctList[e.RowIndex].name = mvNewAddFctName;
                    // The list entry at the same index is renamed, which relies on row i showing
                    // element i; the cell receives the normalised name.
                    dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = mvNewAddFctName;
                    dialogDataChanged = true;
                }
                //----------
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Services - contextMenuItemAddFctsOverview_Eventlisteners
        /// <summary>
        /// Switches all row-specific menu items together. The global-constants item is not included
        /// and stays available even when the list is empty.
        /// </summary>
        private void contextMenuItemsAddFctsSetEnable(bool en)
        {
            contextMenuItemEdit.Enabled = en;
            contextMenuItemAppearance.Enabled = en;
            contextMenuItemLegend.Enabled = en;
            contextMenuItemCopy.Enabled = en;
            contextMenuItemLocalConstants.Enabled = en;
        }

        private void copyAddFctInDataGridViewAddFcts(int rowIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= dataGridViewAddFcts.Rows.Count))
                return;

            // The name is read from the cell because rows may have moved since the last rebuild.
            string mvOldAddFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value; // due to move operatins
            MVAddDglFct mvAddDglFct = localAddFctList.Find(x => (String.Compare(mvOldAddFctName, x.name) == 0));
            if (mvAddDglFct == null)
            {
                MessageBox.Show("Ausgewählter Datensatz [" + mvOldAddFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return;
            }

            // append Suffix to the name and add an new mvAddFctDglFct after mvOldDglHostName
            string sSuffix = " - Kopie";
            string mvName = String.Empty;

            // Caps the copy's name at 36 characters. The suffix has 8 characters, so names longer
            // than 28 are cut. Example: a 30-character name keeps its first 28 and ends up 36
            // long; a 10-character name becomes 18.
            if (mvOldAddFctName.Length > 36 - sSuffix.Length)
                mvName = mvOldAddFctName.Substring(0, 36 - sSuffix.Length) + sSuffix;
            else
                mvName = mvOldAddFctName + sSuffix;

            // Only one copy per name can exist; a second copy attempt is refused until the
            // existing copy is renamed.
            if (localAddFctList.Find(x => (String.Compare(mvName, x.name) == 0)) != null)
            {
                MessageBox.Show("Die Kopie des ausgewählten Datensatzes [" + mvOldAddFctName + "] ist bereits vorhanden!" + "\r\n\n" + "Für ein erneutes Kopieren des Datensatzes benennen Sie erst die vorhandene Kopie [" + mvName + "] um!" + "\r\n", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                return;
            }

            MVAddDglFct mvNewAddDglFct = (MVAddDglFct)mvAddDglFct.getCopy();

            mvNewAddDglFct.name = mvName;
            // The copy goes directly below its source, and the rebuild then selects it by its new
            // name.
            localAddFctList.Insert(rowIndex + 1, mvNewAddDglFct);

            dialogDataChanged = true;

            updateDataGridViewAddFcts(mvName);
        }

        private void callLocalFctConstantsDefinitionsDialog(int rowIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= dataGridViewAddFcts.Rows.Count))
                return;

            string addFctName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            // this MVAddDglFct must exists, because the dialog was started with an existing MVAddDglFct, but with test it was tested again
            MVAddDglFct mvAddDglFct = localAddFctList.Find(x => (String.Compare(addFctName, x.name) == 0));
            if (mvAddDglFct == null)
            {
                MessageBox.Show("Ausgewählter Datensatz [" + addFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return;
            }

            // The host is passed along so the constants dialog sees the equation's context. A
            // missing or wrong host throws, and contextMenuItemAddFctsOverview_Click catches it.
            MVSinglePlot mvDglHostPlot = localPlotList.Find(x => (String.Compare(x.name, dglName) == 0));
            if ((mvDglHostPlot == null) || !mvDglHostPlot.isDglGew())
            {
                string sErrMsg = mvDglHostPlot == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(sErrMsg));
            }

            List<MVSinglePlot> locSinglePlotList = new List<MVSinglePlot> { mvAddDglFct, mvDglHostPlot };

            // The entry's own scalar list and the dialog-wide localScalarList are handed over
            // separately.
            MVFormConstantsLocal mvOverView = new MVFormConstantsLocal(this, pOrgModel, locSinglePlotList, mvAddDglFct.mcScalarList, localScalarList);

            if (mvOverView.ShowDialog() == DialogResult.OK)
            {
                // only the MVAddDglFct has changed and not the prev mcScalarList
                List<MCScalar> m = mvAddDglFct.mcScalarList; // Save the old mcScalarList
                ((MVAddDglFct)locSinglePlotList[0]).copyTo(mvAddDglFct);
                // Any object the dialog left in slot 0 is copied into the existing entry. The
                // entry then gets back its original scalar-list object, the one the dialog
                // received as a parameter.
                mvAddDglFct.mcScalarList = m; // Restore

                dialogDataChanged = true;

                updateDataGridViewAddFcts(null);
            }
        }

        private void callGlobalConstantsDefinitionsDialog()
        {
            // The global dialog edits localPlotList and localScalarList as a whole.
            MVFormConstantsGlobal mvDialog = new MVFormConstantsGlobal(this, pOrgModel, localPlotList, localScalarList);

            if (mvDialog.ShowDialog() == DialogResult.OK)
            {
                // Rebinding picks up the host's list in case the dialog replaced plot objects in
                // localPlotList.
                attachLocalAddFctList(dglName);

                dialogDataChanged = true;

                updateDataGridViewAddFcts(null);
            }
        }

        private void callAddFctsAppearanceDialog(int rowIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= dataGridViewAddFcts.Rows.Count))
                return;

            string mvOldDglHostName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            // The appearance dialog works on the host plot and receives the row's function name.
            MVSinglePlot mvDialogCurrentObject = localPlotList.Find(x => (String.Compare(x.name, dglName) == 0)); // the host of the curr. AddFct is the requested Input
            if ((mvDialogCurrentObject == null) || !mvDialogCurrentObject.isDglGew())
            {
                string sErrMsg = mvDialogCurrentObject == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(sErrMsg));
            }

            // Set a reference for all following changes
            MVSinglePlot[] mvSinglePlotArray = new MVSinglePlot[] { mvDialogCurrentObject }; // Trick
            // The one-element array lets the dialog put a replacement host object into slot 0. The
            // index recorded here is where that object is written back.
            int currentMVSinglePlotListIndex = localPlotList.IndexOf(mvDialogCurrentObject);

            MVFormAppearancePlot mvDialog = new MVFormAppearancePlot(this, pOrgModel, mvSinglePlotArray, mvOldDglHostName);

            if (mvDialog.ShowDialog() == DialogResult.OK)
            {
                // After the write-back the alias must be rebuilt; otherwise localAddFctList would
                // still point at the old host's list.
                localPlotList[currentMVSinglePlotListIndex] = mvSinglePlotArray[0]; // Reference!
                attachLocalAddFctList(dglName);
                dialogDataChanged = true;
            }
        }

        //----------

        private void callAddFctsLegendDialog(int rowIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= dataGridViewAddFcts.Rows.Count))
                return;

            string mvOldDglHostName = (string)dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName].Value;

            MVSinglePlot mvDialogCurrentObject = localPlotList.Find(x => String.Compare(x.name, dglName) == 0); // the host of the curr. AddFct is the requested Input
            if ((mvDialogCurrentObject == null) || !mvDialogCurrentObject.isDglGew())
            {
                string sErrMsg = mvDialogCurrentObject == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                throw (new Exception(sErrMsg));
            }

            // Set a reference for all following changes
            MVSinglePlot[] mvSinglePlotArray = new MVSinglePlot[] { mvDialogCurrentObject }; // Trick
            // Same slot-and-write-back scheme as callAddFctsAppearanceDialog, applied to the
            // legend dialog.
            int currentMVSinglePlotListIndex = localPlotList.IndexOf(mvDialogCurrentObject);

            MVFormLegendPlot mvDialog = new MVFormLegendPlot(this, pOrgModel, mvSinglePlotArray, mvOldDglHostName);

            if (mvDialog.ShowDialog() == DialogResult.OK)
            {
                localPlotList[currentMVSinglePlotListIndex] = mvSinglePlotArray[0]; // Reference!
                attachLocalAddFctList(dglName);
                dialogDataChanged = true;
            }
        }

        private void contextMenuItemAddFctsOverview_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // Global constants need no selected row, so they are handled before the row check.
                if (sender == contextMenuItemGlobalConstants)
                {
                    callGlobalConstantsDefinitionsDialog();

                    return;
                }

                if (!(dataGridViewAddFcts.SelectedRows?.Count > 0))
                    return;

                // MultiSelect is false, so the first selected row is the only one.
                int rowIndex = dataGridViewAddFcts.SelectedRows[0].Index;

                // Dispatches on the clicked menu item. Exceptions thrown by the helpers for a
                // missing host end up in the catch below.
                if (sender == contextMenuItemEdit)
                    prepareEditingAndFillControls(rowIndex);
                else if (sender == contextMenuItemCopy)
                    copyAddFctInDataGridViewAddFcts(rowIndex);
                else if (sender == contextMenuItemLocalConstants)
                    callLocalFctConstantsDefinitionsDialog(rowIndex);
                else if (sender == contextMenuItemAppearance)
                    callAddFctsAppearanceDialog(rowIndex);
                else if (sender == contextMenuItemLegend)
                    callAddFctsLegendDialog(rowIndex);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        // move selected SinglePlot up and down
        private void buttonMoveAddFctUpOrDown_Click(object sender, EventArgs e)
        {
            try
            {
                MVAddDglFct tmpAddFct;
                int newIndex = 0;
                // Read before the cancellation question; it is -1 when no row is current.
                int currIndex = dataGridViewAddFcts.CurrentRow?.Index ?? Const_ColumnRowHeader;

                if (questionForCancellation())
                    return;

                if (sender == buttonMoveDownAddFct)
                {
                    // Moving down needs a following row. With 4 rows, indices 0 to 2 can move and
                    // index 3 cannot.
                    if ((currIndex < 0) || (currIndex >= dataGridViewAddFcts.Rows.Count - 1)) // is possible only for intermediate items, first and last not possible
                        return;

                    newIndex = currIndex + 1;
                }
                else if (sender == buttonMoveUpAddFct)
                {
                    // Moving up needs a preceding row, so index 0 cannot move.
                    if ((currIndex <= 0) || (currIndex > dataGridViewAddFcts.Rows.Count - 1)) // is not possible for first item
                        return;

                    newIndex = currIndex - 1;
                }
                else
                    return;

                // The list swap and the grid's remove-and-insert must produce the same order.
                // Example: rows A B C D, with B moving down. The list becomes A C B D. Removing
                // row 1 gives A C D, and inserting B at index 2 gives A C B D.
                tmpAddFct = localAddFctList[currIndex];
                localAddFctList[currIndex] = localAddFctList[newIndex];
                localAddFctList[newIndex] = tmpAddFct;

                dataGridViewAddFcts.Rows.RemoveAt(currIndex);
                dataGridViewAddFcts.Rows.Insert(newIndex,
                    new object[] { tmpAddFct.name, tmpAddFct.visible, tmpAddFct.getAddFctTypeInfoString(), MVExpression.limitedOnEPSL(tmpAddFct.mcFct?.fctStr, Const_MaxFctStringLength) });

                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[newIndex].Cells[Const_ColumnAddFctName];
                dialogDataChanged = true;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Drag and Drop Me! mechanism for dataGridViewAddFcts
        //--------------
        // Drag and Drop me! for dataGridViewAddFcts
        //--------------

        private void dataGridViewAddFcts_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // no drag and drop!
                if (e.ColumnIndex != Const_ColumnRowHeader)    // equivalent to RowHeader
                    return;

                if (e.Button == MouseButtons.Right)    // use pop-up-menu
                    return;

                if ((e.RowIndex < 0) || (e.RowIndex >= dataGridViewAddFcts.Rows.Count))
                    return;

                if (questionForCancellation())
                    return;

                // All data are managed in the host of this AddFct
                MVSinglePlot mvDialogCurrentObject = localPlotList.Find(x => String.Compare(x.name, dglName) == 0); // the host of the curr. AddFct is the requested Input
                if ((mvDialogCurrentObject == null) || !mvDialogCurrentObject.isDglGew())
                {
                    string sErrMsg = mvDialogCurrentObject == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                    throw (new Exception(sErrMsg));
                }

                // all modifications take place in this AddFct list
                localAddFctList = ((MVDglGew)mvDialogCurrentObject).mvAddFctList;

                // localAddFctList was just rebound to the host's list, so the row name is resolved
                // against the current host.
                string mvOldAddFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value;

                MVAddDglFct mvAddDglFct = localAddFctList.Find(x => (String.Compare(mvOldAddFctName, x.name) == 0));
                if (mvAddDglFct == null)
                {
                    MessageBox.Show("Ausgewählter Datensatz [" + mvOldAddFctName + "] nicht vorhanden bzw. nicht gefunden!", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                    return;
                }

                // The drag payload is a small model holding the entry itself plus a function
                // definition built from host and entry under a fixed internal name;
                // MVFormMain.dragMVModel then performs the drag.
                MVModel mvDragDropModel = new MVModel();
                mvDragDropModel.mvSinglePlotList.Add(mvAddDglFct); // add a new element and pass it as DropNewItem operation
                mvDragDropModel.mvSinglePlotList.Add(new MVFctDefinition("MVAddDglInternalName_jfd7kj3w", (MVDglGew)mvDialogCurrentObject, mvAddDglFct)); // add it for inplace updating

                MVFormMain.dragMVModel(dataGridViewAddFcts, mvDragDropModel);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void dataGridViewAddFcts_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                // The effect starts at None, so a refused drag or a pending solve allows no drop.
                // MVFormMain.dragOver sets the actual effect.
                e.Effect = DragDropEffects.None;

                if (questionForCancellation())
                    return;

                MVFormMain.dragOver(this, e);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [" + exc.Message + "]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void dataGridViewAddFcts_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                _ = sender;
                // Only file drops are handled; other data leaves files null and the drop does
                // nothing.
                string[] files = (string[])e.Data?.GetData(DataFormats.FileDrop, true);

                if ((files != null) && (files.Length != 0))
                {
                    // Only the first dropped file is loaded.
                    if (MVFormMain.dragAndDrop_FileLoad(files[0], pOrgModel.mvGraphics, out MVModel mvModel, out int[] dragAssignResult) && (mvModel != null))
                    {
                        int noOfTakenOver = 0;
                        MVSinglePlot mvDialogCurrentObject = null; // default

                        // Load only single plots and complete Dgl items?
                        if (!mvModel.hasSinglePlots())
                        {
                            MessageBox.Show("Hierher können nur Zusatzfunktionen und Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }

                        // Take over single plots
                        mvDialogCurrentObject = localPlotList.Find(x => String.Compare(x.name, dglName) == 0); // the host of the curr. AddFct is the requested Input
                        if ((mvDialogCurrentObject == null) || !mvDialogCurrentObject.isDglGew())
                        {
                            string sErrMsg = mvDialogCurrentObject == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                            throw (new Exception(sErrMsg));
                        }
                        // even if only the first is accepted only, the filter is more general

                        MVSinglePlot mvSP = mvModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);

                        // Convert Function to AddFct when this case is encountered in a file!
                        if (mvSP == null)
                        {
                            // When the file holds no additional function, its first plain function
                            // is converted into one, so a drop takes over at most one item.
                            MVSinglePlot mvFct = mvModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);

                            if (mvFct != null)
                                mvSP = new MVAddDglFct(mvFct.name, (MVFctDefinition)mvFct);
                        }

                        if (mvSP == null)
                        {
                            MessageBox.Show("Hierher können nur Zusatzfunktionen oder Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }

                        List<MVAddDglFct> hostAddFctList = ((MVDglGew)mvDialogCurrentObject).mvAddFctList;
                        // The name decides between replacing and appending. An existing entry is
                        // replaced in place and keeps its row position, but pen, legend and local
                        // constants all come from the file. A new name is appended only while the
                        // list is below MVModel.Const_MaxAddFctsCount.
                        MVAddDglFct mvAddFctFind = hostAddFctList.Find(x => String.Compare(x.name, mvSP.name) == 0); // look for existing identifier in this list

                        int sourcePlotListindex = 0; // for message
                        if (mvAddFctFind != null)
                        {
                            sourcePlotListindex = hostAddFctList.IndexOf(mvAddFctFind);
                            hostAddFctList[sourcePlotListindex] = (MVAddDglFct)mvSP; // Replace it! (Replicate it ...)
                        }
                        else
                        {
                            if (hostAddFctList.Count >= MVModel.Const_MaxAddFctsCount)
                            {
                                MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxAddFctsCount.ToString() + "] von Zusatzfunktionen ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                return;
                            }

                            hostAddFctList.Add((MVAddDglFct)mvSP);    // Add it!
                            sourcePlotListindex = hostAddFctList.Count - 1;
                        }

                        noOfTakenOver++;

                        if (noOfTakenOver > 0)
                        {
                            dialogDataChanged = true; // because of the last drag and drop block

                            updateDataGridViewAddFcts(null);
                        }

                        return;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [" + exc.Message + "]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Dialog related Services for buttonComputeSolutions_Click and buttonSetFct_Click
        /// <summary>
        /// Locks the controls that could start another edit or solve while a task runs, and swaps
        /// the cursor. Each call also resets the shared cancellation source, so the task started
        /// right after disabling gets a fresh token.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            dataGridViewAddFcts.Enabled = isEn;
            buttonComputeSolutions.Enabled = isEn;
            buttonSetFct.Enabled = isEn;
            buttonCalculator.Enabled = isEn;

            Cursor = isEn ? orgCursor : Cursors.WaitCursor;

            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Guard used at the start of almost every handler. A true result makes the handler return,
        /// or cancels the close, while a solve may be running.
        /// </summary>
        private bool questionForCancellation()
        {
            return (MCTask.questionForCancellation(actionWorkerSolvingDgl_Task, String.Empty));
        }

        private void buttonActionSolveDgl_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                // A missing host is reported here with a message box, where the menu helpers throw
                // instead.
                MVSinglePlot mvSP = localPlotList.Find(x => String.Compare(x.name, dglName) == 0);
                if ((mvSP == null) || !mvSP.isDglGew())
                {
                    string sErrMsg = mvSP == null ? "Fehler in der Parameterübergabe!: DglHostPlot [" + dglName + "] konnte nicht gefunden werden!" : "Fehler in der Parameterübergabe!: [" + dglName + "] ist kein HostPlot vom Typ Dgl.!";

                    MessageBox.Show(sErrMsg, "Fehler!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    return;
                }

                MCObjPassedSolveDgl mcObjPassed = new MCObjPassedSolveDgl()
                {
                    mvSP = mvSP
                };

                // start answer in answerWorkerStart_Reponse
                dialogIsEnabled(false);
                // The worker runs off the UI thread and shares only the carrier object; its result
                // arrives through showActionWorkerResultOfSolvedDgl.
                actionWorkerSolvingDgl_Task = Task.Factory.StartNew(() => actionWorkerSolvingDgl(mcObjPassed), MCTask.cancellationToken);
            }
            catch (Exception exc)
            {
                // Re-enables the dialog if starting failed, because no result handler would ever
                // do so.
                dialogIsEnabled(true);

                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void showActionWorkerResultOfSolvedDgl(MCObjPassedSolveDgl mcObjPassed)
        {
            try
            {
                // Waits for the task to finish, since the worker posts BeginInvoke just before it
                // returns. On a false result the method returns after re-enabling the controls.
                bool bLoop = MCTask.waitForTask(actionWorkerSolvingDgl_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

                dialogIsEnabled(true);
                if (!bLoop)
                    return;

                List<MCAddDglFct> mcFctList = mcObjPassed.mcAddFctList;
                MVSinglePlot mvSP = mcObjPassed.mvSP;
                MCDglGew.MCSolutionError rc = mcObjPassed.rc;
                string rcStr = mcObjPassed.rcStr, excStr = mcObjPassed.excStr;

                MVAddDglFct newMVAddDglFct = null;

                // Berechnung wurde abgebrochen
                if (rc == MCDglGew.MCSolutionError.CANCELLED_BY_USER)
                {
                    MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n\n" + "rc = [" + rc.ToString() + "]" + "\r\n\n" + mcObjPassed.rcStr, "Fehler aufgetreten!");

                    return;
                }

                if (mvSP.isDglGew())
                {
                    if (mcFctList?.Count > 0)
                    {
                        foreach (MCAddDglFct mcFct in mcFctList)
                        {
                            // Every returned function is taken over in order. Full solutions are
                            // forced visible and styled from the full-solution method; other
                            // computed types keep their own settings.
                            MVAddDglFct mySPTmp = new MVAddDglFct(mcFct);

                            MVDglMethod mvDM = null;

                            if (mySPTmp.isFullSolution())
                            {
                                // for full solution
                                mySPTmp.visible = true;

                                mvDM = MVVarious.mvDglMethodList.Find(x => x.isSymbolicFullSolution());
                                if (mvDM != null)
                                {
                                    mySPTmp.mvPen = mvDM.mvPen.getCopy();
                                    mySPTmp.mvLegend = mvDM.mvLegend.getCopy();
                                }
                            }

                            // computed = true keeps an existing entry's pen, legend and
                            // visibility. newMVAddDglFct ends up as the last function that was
                            // accepted.
                            if (takeoverOfAddFctInList(((MVDglGew)mvSP).mvAddFctList, mySPTmp, true)) // overrules in any case the computed solution
                                newMVAddDglFct = mySPTmp;
                        }
                    }

                    if (newMVAddDglFct != null)
                    {
                        string prevName = textBoxName.Text;
                        // The edit controls are refilled with the entry named in the name box if
                        // it still exists, otherwise with the last computed function.
                        MVAddDglFct addDglFct = localAddFctList.Find(x => String.Compare(prevName, x.name) == 0); // Check it once more

                        dialogDataChanged = true;

                        updateDataGridViewAddFcts(null);

                        if (addDglFct != null)
                            fillEditControls(addDglFct);
                        else
                            fillEditControls(newMVAddDglFct);
                    }

                    // rc decides the final message. EXCEPTION shows excStr; any other non-success
                    // code, including UNDEF for an unsupported host, shows rcStr as a warning;
                    // success shows rcStr as the result.
                    if (rc == MCDglGew.MCSolutionError.EXCEPTION)
                    {
                        MessageBox.Show("Exception aufgetreten! " + "rc = [" + rc.ToString() + "]" + Const_MessageSeparator + excStr, "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else if (rc != MCDglGew.MCSolutionError.NO_ERROR)
                    {
                        MessageBox.Show("Die Berechnung ist mit Fehlercode rc=[" + rc.ToString() + "] zurückgekommen!" + " " + "Die Berechnung verlief nicht fehlerfrei!" + Const_MessageSeparator + rcStr, "Information!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show(rcStr, "Ergebnis!");
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void actionWorkerSolvingDgl(object obj_para)
        {
            MCObjPassedSolveDgl mcObjPassed = (MCObjPassedSolveDgl)obj_para;

            try
            {
                MVSinglePlot mvSP = mcObjPassed.mvSP;

                // Single equations of order 1, 2 or n use MCDglNGew and systems use MCDglSysGew;
                // any other host leaves the carrier at its defaults.
                if (mvSP.isDgl1Gew() || mvSP.isDgl2Gew() || mvSP.isDglNGew())
                {
                    MCDglNGew mvDglNGew = new MCDglNGew(((MVDglGew)mvSP), localScalarList);
                    mcObjPassed.rc = mvDglNGew.computeSolutions(out mcObjPassed.mcAddFctList, out mcObjPassed.rcStr);
                    mcObjPassed.excStr = String.Empty;
                }
                else if (mvSP.isDglSysGew())
                {
                    MCDglSysGew mvDglSys = new MCDglSysGew(((MVDglSysGew)mvSP), localScalarList);
                    mcObjPassed.rc = mvDglSys.computeSolutions(out mcObjPassed.mcAddFctList, out mcObjPassed.rcStr);
                    mcObjPassed.excStr = String.Empty;
                }
            }
            catch (Exception exc)
            {
                // excStr includes whatever rcStr the solver had written before the exception.
                mcObjPassed.excStr = "Beim Lösen der Dgl. aufgetretene Meldungen:\r\n\n" + mcObjPassed.rcStr + "\r\n\n" + "------------------------" + "\r\n\n" + "Fehler in der Berechnung der Lösung aufgetreten!" + "\r\n\n" + "Message: [ " + exc.Message + " ]";
                // A cancellation is told apart from other failures, so the UI shows the cancel
                // message instead of the exception text.
                mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCDglGew.MCSolutionError.CANCELLED_BY_USER : MCDglGew.MCSolutionError.EXCEPTION;
            }

            // Posted after the try block, so the UI receives the carrier in every case.
            BeginInvoke(new showActionWorkerResultOfSolvedDgl_Delegate(showActionWorkerResultOfSolvedDgl), new object[] { mcObjPassed });
        }

        // do any check only in visible Gui
        private bool takeoverOfAddFctInList(List<MVAddDglFct> addFctList, MVAddDglFct mvAddFct, bool computed)
        {
            bool rc = true;
            string rcString;

            // Validates the name, then either merges into an existing entry of that name or
            // appends. Returns false when the name is invalid or the list already holds
            // MVModel.Const_MaxAddFctsCount entries; both cases show a message.
            if (validationCheck(mvAddFct, out rcString))
            {
                MVAddDglFct mvAddDglFct2 = addFctList.Find(x => String.Compare(x.name, mvAddFct.name) == 0); // look for existing entry name in this list

                if (mvAddDglFct2 != null)
                {
                    // The existing entry's pen and legend are first copied into the incoming
                    // entry, so the following copyTo writes the old appearance back.
                    mvAddDglFct2.mvPen.copyTo(mvAddFct.mvPen);       // copy in my appearence in this fct
                    mvAddDglFct2.mvLegend.copyTo(mvAddFct.mvLegend); // copy in my legend overview

                    bool bVisibleState = mvAddDglFct2.visible; // do not know old visibility state in any case remains the old status
                    List<MCScalar> saveScalarList = mvAddDglFct2.mcScalarList;

                    mvAddFct.copyTo(mvAddDglFct2);

                    // User edits keep the entry's local constants; computed results keep its
                    // visibility. Example: existing f1 is invisible and has local constant a. A
                    // Set keeps a and takes visibility from the check box, while a computed f1
                    // stays invisible but takes its constants from the result.
                    if (!computed)
                        mvAddDglFct2.mcScalarList = saveScalarList; // restores scalarList

                    if (computed)
                        mvAddDglFct2.visible = bVisibleState; // only, if computed -- show result if not, because this plot is lost in any case for next view or saving
                }
                else
                {
                    if (addFctList.Count >= MVModel.Const_MaxAddFctsCount)
                    {
                        MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxAddFctsCount.ToString() + "] von Zusatzfunktionen ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        return (!rc);
                    }

                    // othiwise add it in the end
                    addFctList.Add(mvAddFct);
                }

                return (rc);
            }

            return (!rc);
        }

        #endregion

        #region Set Fct. and Compute Solutions Button
        private void buttonSetFct_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                    return;

                string rc_str;
                // getDataItem does no checks itself; validation happens in takeoverOfAddFctInList.
                MVAddDglFct mvAddDglFct = getDataItem(out rc_str);
                if (rc_str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\r\n" + rc_str, "Fehler");
                    return;
                }

                // With computed = false, an entry of the same name is overwritten but keeps its
                // local constants.
                if (takeoverOfAddFctInList(localAddFctList, mvAddDglFct, false))
                {
                    // be careeful ... shows every time the same, because of the same content in the db
                    updateDataGridViewAddFcts(null);
                    dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\r\n" + "Message: [" + exc.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region ButtonCancel-, ButtonApply- and ButtonOK-Eventlisteners
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                _ = sender;

                if (questionForCancellation())
                    return;

                // clear any local data
                localPlotList.Clear();
                // Discards the working copies; MVFormDglAddFcts_FormClosing then points the model
                // back at the unchanged pOrgScalarList.
                localScalarList.Clear();

                Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            try
            {
                _ = sender;

                if (questionForCancellation())
                    return;

                // store changed data back to original
                pOrgPlotList.Clear();
                // Apply pushes copies, so the dialog keeps editing its own objects, and later
                // edits stay separate from the caller's lists until the next Apply or OK.
                foreach (MVSinglePlot mvSingle in localPlotList)
                    pOrgPlotList.Add(mvSingle.getCopy());

                // store changed data back to original
                pOrgScalarList.Clear();
                foreach (var mcScalar in localScalarList)
                    pOrgScalarList.Add(mcScalar.getCopy());

                // Records that the caller's data changed, so the final close reports OK even if
                // nothing changed after this Apply.
                if (dialogDataChanged)
                    appliedDataDifferent = true;

                dialogDataChanged = false;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\r\n" + "Message: [" + exc.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                _ = sender;

                if (questionForCancellation())
                    return;

                // store changed data back to original
                pOrgPlotList.Clear();
                // OK hands over the working objects themselves instead of copies, then empties the
                // local lists; pOrgPlotList and pOrgScalarList keep the items.
                foreach (MVSinglePlot mvSingle in localPlotList)
                    pOrgPlotList.Add(mvSingle);

                // store changed data back to original
                pOrgScalarList.Clear();
                foreach (var mcScalar in localScalarList)
                    pOrgScalarList.Add(mcScalar);

                // clear any local data
                localPlotList.Clear();
                localScalarList.Clear();

                // With no changes since the last Apply the result is left as is; FormClosing may
                // still set OK through appliedDataDifferent.
                if (dialogDataChanged)
                    DialogResult = DialogResult.OK;

                Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\r\n" + "Message: [" + exc.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Services for KeyDown-Events of all Dialog-Components
        /// <summary>
        /// F1 opens the help index entry and Escape acts like the cancel button, mirroring the
        /// form's own key handling.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, sysWindInput.KeyEventArgs e)
        {
            // for displaying the help-site via F1 and abandon via ESCAPE
            if (e.Key == sysWindInput.Key.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Zusatzfunktionen");
                return;
            }
            else if (e.Key == sysWindInput.Key.Escape)
                buttonCancel_Click(sender, null);
        }

        private void MVFormDglAddFcts_KeyDown(object sender, KeyEventArgs e)
        {
            // This handler is registered for both the grid's and the form's KeyDown, and the
            // sender tells them apart. Only Delete on the grid removes an entry.
            if ((sender == dataGridViewAddFcts) && (e.KeyCode == Keys.Delete))
            {
                try
                {
                    if (questionForCancellation())
                        return;

                    if ((dataGridViewAddFcts.Rows.Count <= 0) || (dataGridViewAddFcts.CurrentRow == null))
                        return;

                    int rowIndex = dataGridViewAddFcts.CurrentRow.Index;
                    // List and grid are cut at the same index, which relies on row i showing
                    // element i.
                    localAddFctList.RemoveAt(rowIndex);
                    dataGridViewAddFcts.Rows.RemoveAt(rowIndex);
                    dialogDataChanged = true;

                    contextMenuItemsAddFctsSetEnable((localAddFctList.Count > 0));
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
            }
            // for displaying the help-site via F1 and abandon via ESCAPE
            else if ((sender == this) && (e.KeyCode == Keys.F1))
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Zusatzfunktionen");
                return;
            }
            else if ((sender == this) && (e.KeyCode == Keys.Escape))
                buttonCancel_Click(sender, null);
        }

        private void MVFormDglAddFcts_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                _ = sender;

                // A pending solve can veto closing, which cancels the close. Otherwise the model
                // gets pOrgScalarList back, and OK is reported if any Apply changed data.
                if (questionForCancellation())
                {
                    e.Cancel = true;
                    return;
                }

                // mcScalar List in pOrgModel stores the data from Constants-Dialog only
                // and could differ from pOrgScalarList -- so set filled pOrgScalarList back to model/
                pOrgModel.mcScalarList = pOrgScalarList;

                // If last try to save new data was successfull return OK - avoid a asking during closing of owner form!
                if (appliedDataDifferent)
                    DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n\r\n" + "Message: [ " + exc.Message + " ]" + "\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridViewAddFcts;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelTabelOverview;
        private Button buttonApply;
        private Label labelDefButtons;
        private ComboBox comboBoxFctType;
        private TextBox textBoxName;
        private Label labelFctName;
        private CheckBox checkBoxVisible;
        private Button buttonComputeSolutions;
        private Button buttonSetFct;
        private ContextMenuStrip contextMenuStripAddFctOverview;
        private ToolStripMenuItem contextMenuItemEdit;
        private ToolStripMenuItem contextMenuItemCopy;
        private ToolStripMenuItem contextMenuItemLocalConstants;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem contextMenuItemGlobalConstants;
        /// <summary>
        /// Hosts the WPF greek text box as its child; the constructor configures that box after
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxGreekFct;
        /// <summary>
        /// The Const_Column indices come from the order in Columns.AddRange inside
        /// InitializeComponent, not from the order of these declarations.
        /// </summary>
        private DataGridViewTextBoxColumn ColPlotName;
        private DataGridViewCheckBoxColumn ColVisible;
        private DataGridViewTextBoxColumn ColPlotType;
        private DataGridViewTextBoxColumn ColFctString;
        private Button buttonCalculator;
        private Button buttonMoveDownAddFct;
        private Button buttonMoveUpAddFct;
        private ToolStripMenuItem contextMenuItemAppearance;
        private ToolStripMenuItem contextMenuItemLegend;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. KeyPreview lets the form's KeyDown see keys before the child controls,
        /// the grid accepts drops but no user-added or user-deleted rows, and equal minimum and
        /// maximum sizes fix the form's size.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridViewAddFcts = new System.Windows.Forms.DataGridView();
            this.ColPlotName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColPlotType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColFctString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripAddFctOverview = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemLocalConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemGlobalConstants = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelTabelOverview = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.labelDefButtons = new System.Windows.Forms.Label();
            this.comboBoxFctType = new System.Windows.Forms.ComboBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelFctName = new System.Windows.Forms.Label();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonComputeSolutions = new System.Windows.Forms.Button();
            this.buttonSetFct = new System.Windows.Forms.Button();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.buttonMoveDownAddFct = new System.Windows.Forms.Button();
            this.buttonMoveUpAddFct = new System.Windows.Forms.Button();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxGreekFct = new MVControlTextBoxGreek();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).BeginInit();
            this.contextMenuStripAddFctOverview.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewAddFcts
            // 
            this.dataGridViewAddFcts.AllowDrop = true;
            this.dataGridViewAddFcts.AllowUserToAddRows = false;
            this.dataGridViewAddFcts.AllowUserToDeleteRows = false;
            this.dataGridViewAddFcts.AllowUserToResizeColumns = false;
            this.dataGridViewAddFcts.AllowUserToResizeRows = false;
            this.dataGridViewAddFcts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAddFcts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColPlotName,
            this.ColVisible,
            this.ColPlotType,
            this.ColFctString});
            this.dataGridViewAddFcts.ContextMenuStrip = this.contextMenuStripAddFctOverview;
            this.dataGridViewAddFcts.Location = new System.Drawing.Point(12, 44);
            this.dataGridViewAddFcts.MultiSelect = false;
            this.dataGridViewAddFcts.Name = "dataGridViewAddFcts";
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewAddFcts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAddFcts.Size = new System.Drawing.Size(736, 288);
            this.dataGridViewAddFcts.TabIndex = 2;
            this.dataGridViewAddFcts.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAddFcts_CellDoubleClick);
            this.dataGridViewAddFcts.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAddFcts_CellEndEdit);
            this.dataGridViewAddFcts.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewAddFcts_CellMouseDown);
            this.dataGridViewAddFcts.SelectionChanged += new System.EventHandler(this.dataGridViewAddFcts_SelectionChanged);
            this.dataGridViewAddFcts.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridViewAddFcts_DragDrop);
            this.dataGridViewAddFcts.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridViewAddFcts_DragOver);
            this.dataGridViewAddFcts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormDglAddFcts_KeyDown);
            // 
            // ColPlotName
            // 
            this.ColPlotName.HeaderText = "Funktions-Name";
            this.ColPlotName.MaxInputLength = 64;
            this.ColPlotName.Name = "ColPlotName";
            this.ColPlotName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotName.Width = 190;
            // 
            // ColVisible
            // 
            this.ColVisible.HeaderText = "Visible";
            this.ColVisible.Name = "ColVisible";
            this.ColVisible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColVisible.Width = 50;
            // 
            // ColPlotType
            // 
            this.ColPlotType.HeaderText = "Typ";
            this.ColPlotType.MaxInputLength = Const_MaxFctStringLength;
            this.ColPlotType.Name = "ColPlotType";
            this.ColPlotType.ReadOnly = true;
            this.ColPlotType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColPlotType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColPlotType.Width = 120;
            // 
            // ColFctString
            // 
            this.ColFctString.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColFctString.HeaderText = "Funktion";
            this.ColFctString.MaxInputLength = 512;
            this.ColFctString.Name = "ColFctString";
            this.ColFctString.ReadOnly = true;
            this.ColFctString.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColFctString.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStripAddFctOverview
            // 
            this.contextMenuStripAddFctOverview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemEdit,
            this.contextMenuItemAppearance,
            this.contextMenuItemLegend,
            this.contextMenuItemCopy,
            this.contextMenuItemLocalConstants,
            this.toolStripSeparator1,
            this.contextMenuItemGlobalConstants});
            this.contextMenuStripAddFctOverview.Name = "contextMenuStrip1";
            this.contextMenuStripAddFctOverview.Size = new System.Drawing.Size(188, 142);
            // 
            // contextMenuItemEdit
            // 
            this.contextMenuItemEdit.Name = "contextMenuItemEdit";
            this.contextMenuItemEdit.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemEdit.Text = "Bearbeiten...";
            this.contextMenuItemEdit.Click += new System.EventHandler(this.contextMenuItemAddFctsOverview_Click);
            // 
            // contextMenuItemAppearance
            // 
            this.contextMenuItemAppearance.Name = "contextMenuItemAppearance";
            this.contextMenuItemAppearance.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemAppearance.Text = "Zeichenstile...";
            this.contextMenuItemAppearance.Click += new System.EventHandler(this.contextMenuItemAddFctsOverview_Click);
            // 
            // contextMenuItemLegend
            // 
            this.contextMenuItemLegend.Name = "contextMenuItemLegend";
            this.contextMenuItemLegend.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemLegend.Text = "Legende...";
            this.contextMenuItemLegend.Click += new System.EventHandler(this.contextMenuItemAddFctsOverview_Click);
            // 
            // contextMenuItemCopy
            // 
            this.contextMenuItemCopy.Name = "contextMenuItemCopy";
            this.contextMenuItemCopy.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemCopy.Text = "Kopie anlegen";
            this.contextMenuItemCopy.Click += new System.EventHandler(this.contextMenuItemAddFctsOverview_Click);
            // 
            // contextMenuItemLocalConstants
            // 
            this.contextMenuItemLocalConstants.Name = "contextMenuItemLocalConstants";
            this.contextMenuItemLocalConstants.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemLocalConstants.Text = "Konstanten (lokal)...";
            this.contextMenuItemLocalConstants.Click += new System.EventHandler(this.contextMenuItemAddFctsOverview_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(184, 6);
            // 
            // contextMenuItemGlobalConstants
            // 
            this.contextMenuItemGlobalConstants.Name = "contextMenuItemGlobalConstants";
            this.contextMenuItemGlobalConstants.Size = new System.Drawing.Size(187, 22);
            this.contextMenuItemGlobalConstants.Text = "Konstanten (global)...";
            this.contextMenuItemGlobalConstants.Click += new System.EventHandler(this.contextMenuItemAddFctsOverview_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(107, 555);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(148, 32);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(499, 555);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(148, 32);
            this.buttonOk.TabIndex = 14;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelTabelOverview
            // 
            this.labelTabelOverview.AutoSize = true;
            this.labelTabelOverview.Location = new System.Drawing.Point(13, 25);
            this.labelTabelOverview.Name = "labelTabelOverview";
            this.labelTabelOverview.Size = new System.Drawing.Size(251, 13);
            this.labelTabelOverview.TabIndex = 1;
            this.labelTabelOverview.Text = "Tabelle der Zusatzfunktionen (additional Functions):";
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(305, 555);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(148, 32);
            this.buttonApply.TabIndex = 13;
            this.buttonApply.Text = "übernehmen";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // labelDefButtons
            // 
            this.labelDefButtons.AutoSize = true;
            this.labelDefButtons.Location = new System.Drawing.Point(16, 363);
            this.labelDefButtons.Name = "labelDefButtons";
            this.labelDefButtons.Size = new System.Drawing.Size(153, 13);
            this.labelDefButtons.TabIndex = 3;
            this.labelDefButtons.Text = "Definition einer Zusatzfunktion:";
            // 
            // comboBoxFctType
            // 
            this.comboBoxFctType.FormattingEnabled = true;
            this.comboBoxFctType.Location = new System.Drawing.Point(191, 360);
            this.comboBoxFctType.Name = "comboBoxFctType";
            this.comboBoxFctType.Size = new System.Drawing.Size(166, 21);
            this.comboBoxFctType.TabIndex = 4;
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(191, 400);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(166, 20);
            this.textBoxName.TabIndex = 6;
            // 
            // labelFctName
            // 
            this.labelFctName.AutoSize = true;
            this.labelFctName.Location = new System.Drawing.Point(131, 403);
            this.labelFctName.Name = "labelFctName";
            this.labelFctName.Size = new System.Drawing.Size(38, 13);
            this.labelFctName.TabIndex = 5;
            this.labelFctName.Text = "Name:";
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Location = new System.Drawing.Point(191, 441);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(55, 17);
            this.checkBoxVisible.TabIndex = 7;
            this.checkBoxVisible.Text = "visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonComputeSolutions
            // 
            this.buttonComputeSolutions.Location = new System.Drawing.Point(107, 503);
            this.buttonComputeSolutions.Name = "buttonComputeSolutions";
            this.buttonComputeSolutions.Size = new System.Drawing.Size(148, 32);
            this.buttonComputeSolutions.TabIndex = 10;
            this.buttonComputeSolutions.Text = "Lösungsfkt. berechnen";
            this.buttonComputeSolutions.UseVisualStyleBackColor = true;
            this.buttonComputeSolutions.Click += new System.EventHandler(this.buttonActionSolveDgl_Click);
            // 
            // buttonSetFct
            // 
            this.buttonSetFct.Location = new System.Drawing.Point(499, 503);
            this.buttonSetFct.Name = "buttonSetFct";
            this.buttonSetFct.Size = new System.Drawing.Size(148, 32);
            this.buttonSetFct.TabIndex = 11;
            this.buttonSetFct.Text = "Funktion setzen";
            this.buttonSetFct.UseVisualStyleBackColor = true;
            this.buttonSetFct.Click += new System.EventHandler(this.buttonSetFct_Click);
            // 
            // buttonCalculator
            // 
            this.buttonCalculator.Location = new System.Drawing.Point(282, 437);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(75, 23);
            this.buttonCalculator.TabIndex = 8;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            // 
            // buttonMoveDownAddFct
            // 
            this.buttonMoveDownAddFct.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveDownAddFct.Location = new System.Drawing.Point(756, 191);
            this.buttonMoveDownAddFct.Name = "buttonMoveDownAddFct";
            this.buttonMoveDownAddFct.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveDownAddFct.TabIndex = 17;
            this.buttonMoveDownAddFct.Text = "v";
            this.buttonMoveDownAddFct.UseVisualStyleBackColor = true;
            this.buttonMoveDownAddFct.Click += new System.EventHandler(this.buttonMoveAddFctUpOrDown_Click);
            // 
            // buttonMoveUpAddFct
            // 
            this.buttonMoveUpAddFct.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonMoveUpAddFct.Location = new System.Drawing.Point(756, 155);
            this.buttonMoveUpAddFct.Name = "buttonMoveUpAddFct";
            this.buttonMoveUpAddFct.Size = new System.Drawing.Size(37, 30);
            this.buttonMoveUpAddFct.TabIndex = 16;
            this.buttonMoveUpAddFct.Text = "^";
            this.buttonMoveUpAddFct.UseVisualStyleBackColor = true;
            this.buttonMoveUpAddFct.Click += new System.EventHandler(this.buttonMoveAddFctUpOrDown_Click);
            // 
            // elementHost1
            // 
            this.elementHost1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.elementHost1.Location = new System.Drawing.Point(363, 360);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(385, 126);
            this.elementHost1.TabIndex = 9;
            this.elementHost1.Child = this.textBoxGreekFct;
            // 
            // MVFormDglAddFcts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 621);
            this.Controls.Add(this.buttonMoveDownAddFct);
            this.Controls.Add(this.buttonMoveUpAddFct);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonSetFct);
            this.Controls.Add(this.buttonComputeSolutions);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.labelFctName);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.comboBoxFctType);
            this.Controls.Add(this.labelDefButtons);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.labelTabelOverview);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridViewAddFcts);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(821, 660);
            this.MinimumSize = new System.Drawing.Size(821, 660);
            this.Name = "MVFormDglAddFcts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Übersicht über Zusatzfunktionen der  Dgl.";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MVFormDglAddFcts_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormDglAddFcts_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAddFcts)).EndInit();
            this.contextMenuStripAddFctOverview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
