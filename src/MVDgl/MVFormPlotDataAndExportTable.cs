/*
 * Shows the computed values of one plot of a model as a table and can write them to a
 * tab-separated text file. The form works on copies. The constructor copies the caller's plots
 * into localPlotList, the combo box picks one of them as currentPlot, and only buttonOk_Click
 * writes localPlotList back into the caller's list. The update and export buttons copy currentPlot
 * with the chosen methods, log scale and add-functions. A background task then expands that copy
 * into one plot per method and add-function, prepares them in parallel and hands the result back
 * to the UI thread through Invoke, where the grid and, for an export, the file are filled in the
 * same column order. While the task runs, questionForCancellation guards every button and the
 * closing of the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using SelvaVel;

namespace MVDgl
{
    public class MVFormPlotDataAndExportTable : Form
    {
        #region constants

        /// <summary>
        /// Written into numericUpDownDigits by the constructor, replacing the designer's value of
        /// 3. It must stay within the control's range of 3 to 24, because NumericUpDown throws when
        /// Value is set outside Minimum and Maximum.
        /// </summary>
        const decimal Const_numericalDigitsNr_default = 8.0m; //default value for numericUpDownDigits

        /// <summary>
        /// Caps how many per-plot error texts calcDataForPlots collects. Failures beyond this cap
        /// are only counted and summed up in one closing line.
        /// </summary>
        const int Const_MaxPlotErrorsToShow = 5;
        /// <summary>
        /// Width, read-only flag, resize mode and sort mode given to every column that
        /// updateDataGridAndExportData creates for the result grid.
        /// </summary>
        const int Const_ColWidth = 150;
        const bool Const_ColReadOnly = true;
        const DataGridViewTriState Const_ColResizable = DataGridViewTriState.True;
        const DataGridViewColumnSortMode Const_ColSortMode = DataGridViewColumnSortMode.NotSortable;
        /// <summary>
        /// Column indexes into dataGridViewAddFcts, matching the order in which InitializeComponent
        /// adds the name and visible columns. Reordering those columns requires changing these
        /// values.
        /// </summary>
        const int Const_ColumnAddFctName = 0;
        const int Const_ColumnAddFctVisible = 1;

        #endregion
        #region members

        /// <summary>
        /// Caller's model and plot list. pOrgModel supplies the current graphic name and coordinate
        /// styles and is handed to sub-dialogs. pOrgPlotList is only changed in buttonOk_Click.
        /// </summary>
        private MVModel pOrgModel;
        private List<MVSinglePlot> pOrgPlotList;

        /// <summary>
        /// Working copies of the caller's plots. Every sub-dialog receives this list, and
        /// currentPlot is re-read from it after such a dialog returns OK.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// Refers to the add-function list of the DGL plot currently shown, or is null for other
        /// plot types. Visibility edits in the add-function grid are written here, and
        /// buttonUpdateOrExport_Click hands this list to the calculation.
        /// </summary>
        private List<MVAddDglFct> localAddFctList;
        /// <summary>
        /// Set once any definition or add-function dialog returns OK. Only then does buttonOk_Click
        /// return DialogResult.OK to the caller.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Copied from checkBoxdB at the start of each table build and read by consider_dB, so one
        /// table never mixes linear and dB values.
        /// </summary>
        private bool style_dB;

        /// <summary>
        /// Copy of the selected entry of localPlotList. It is replaced, not edited, after a
        /// sub-dialog has changed the list.
        /// </summary>
        private MVSinglePlot currentPlot;
        /// <summary>
        /// Last started calculation task. questionForCancellation inspects it before any action
        /// that would conflict with a running calculation.
        /// </summary>
        private Task calculationActionWorker_Task;
        private Cursor orgCursor;

        #endregion
        #region designer members

        private IContainer components = null;
        private DataGridView dataGridView;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelDglName;
        private Button buttonExport;
        private ComboBox comboBoxName;
        private Button buttonDefView;
        private DataGridViewTextBoxColumn ColPlotName;
        private DataGridViewCheckBoxColumn ColVisible;
        private DataGridViewTextBoxColumn ColPlotType;
        private DataGridViewTextBoxColumn ColFctString;
        private GroupBox groupBoxSinglestep;
        private CheckBox checkBoxRungeKutta;
        private CheckBox checkBoxEulerImproved;
        private CheckBox checkBoxHeun;
        private CheckBox checkBoxEuler;
        private GroupBox groupBoxMultistep;
        private CheckBox checkBoxMilneSimpson;
        private CheckBox checkBoxAdamsBashforth;
        private CheckBox checkBoxMidPoint;
        private GroupBox groupBoxAddFcts;
        private CheckBox checkBoxAddFcts;
        private Button buttonUpdate;
        private Label labelPlotType;
        private CheckBox checkBoxLogScale;
        private GroupBox groupBox1;
        private CheckBox checkBoxExportHeaderLine;
        private DataGridView dataGridViewAddFcts;
        private DataGridViewTextBoxColumn name;
        private DataGridViewCheckBoxColumn visible;
        private CheckBox checkBoxdB;
        private NumericUpDown numericUpDownDigits;
        private Label labelDigits;

        #endregion
        #region constructor

        /// <summary>
        /// The sender argument is not used here. plotName, when given, preselects that plot in the
        /// combo box.
        /// </summary>
        public MVFormPlotDataAndExportTable(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
        {
            InitializeComponent();
            this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");

            this.comboBoxName.MaxLength = 48;

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;

            this.localPlotList = new List<MVSinglePlot>();
            this.localAddFctList = null;
            this.calculationActionWorker_Task = null;
            this.orgCursor = this.Cursor;

            this.dialogDataChanged = false;

            // Each plot is copied with getCopy, so edits made in this form and its sub-dialogs
            // reach the caller only through buttonOk_Click.
            if (this.pOrgPlotList != null)
            {
                foreach (MVSinglePlot x in this.pOrgPlotList)
                {
                    this.localPlotList.Add(x.getCopy());
                }
            }

            // Removes the designer's placeholder columns. Real columns are created per plot type
            // by updateDataGridAndExportData.
            dataGridView.Rows.Clear();
            dataGridView.Columns.Clear();

            // The log-scale box starts out matching the graphic's x axis, and the dB box matches a
            // logarithmic y axis that has its dB flag set. Both boxes stay hidden until fillData
            // shows the ones that apply to the selected plot type.
            checkBoxLogScale.Checked = (this.pOrgModel.mvGraphics.cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM);
            checkBoxLogScale.Visible = false;

            numericUpDownDigits.Value = Const_numericalDigitsNr_default;

            checkBoxdB.Checked = ((this.pOrgModel.mvGraphics.cs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM) &&
                                            (this.pOrgModel.mvGraphics.cs.yStyle_dB == true));
            checkBoxdB.Visible = false;

            // Selection order: the requested plot name first, otherwise the first entry, unless
            // that entry is the separator. The separator comes first when no plot belongs to the
            // current graphic, and in that case the entry after it is chosen. Each assignment
            // raises comboBoxName_SelectedIndexChanged, which loads the plot.
            updateComboBoxName();
            if (comboBoxName.Items.Count > 0)
            {
                if (plotName?.Length > 0)
                {
                    comboBoxName.SelectedItem = plotName;
                }
                else if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                {
                    comboBoxName.SelectedIndex = 0;
                }
                else if (comboBoxName.Items.Count > 1)
                {
                    comboBoxName.SelectedIndex = 1;
                }
            }
        }

        #endregion
        #region methods

        /// <summary>
        /// Rebuilds the combo box in two groups split by a dashed separator entry. Plots whose
        /// graphic name list contains the current graphic come first, and all other plots follow.
        /// Example: plots A, B and C, where only B belongs to the graphic, give the order B,
        /// separator, A, C. The previous selection is set again by its text.
        /// </summary>
        private void updateComboBoxName()
        {
            string selStr = (string)comboBoxName.SelectedItem;
            comboBoxName.Items.Clear();

            foreach (MVSinglePlot x in localPlotList)
            {
                if (x.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(x.name);
                }
            }

            comboBoxName.Items.Add("--------------------");

            foreach (MVSinglePlot x in localPlotList)
            {
                if (!x.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                {
                    comboBoxName.Items.Add(x.name);
                }
            }

            comboBoxName.SelectedItem = selStr;

            return;
        }

        /// <summary>
        /// Shows the type text and sets the option controls for mvSP. Log scale applies to
        /// functions and parameter functions, and dB applies to functions and datasets. The method
        /// and add-function groups are enabled only for DGL plots, with each method box checked
        /// when a matching method is already in the plot's method list. Last, the add-function grid
        /// is refreshed.
        /// </summary>
        private void fillData(MVSinglePlot mvSP)
        {
            labelPlotType.Text = mvSP.getPlotTypeInfoString();

            checkBoxLogScale.Visible = mvSP.isFunction() || mvSP.isParameterFct();
            checkBoxdB.Visible = mvSP.isFunction() || mvSP.isDataset();

            if (mvSP.isParameterFct())
            {
                MVParameterFct pf = (MVParameterFct)mvSP;
                checkBoxLogScale.Checked = (pf.tStyle == MVParameterFct.MVtStyle.LOGARITHM);
            }

            if (mvSP.isDglGew())
            {
                MVDglGew gew = (MVDglGew)mvSP;

                List<MVDglMethod> met = gew.mvMethodList;

                groupBoxSinglestep.Enabled = true;
                groupBoxMultistep.Enabled = true;
                groupBoxAddFcts.Enabled = true;

                checkBoxEuler.Checked = (met.Find(x => x.isEuler()) != null);
                checkBoxEulerImproved.Checked = (met.Find(x => x.isEulerImproved()) != null);
                checkBoxHeun.Checked = (met.Find(x => x.isHeun()) != null);
                checkBoxRungeKutta.Checked = (met.Find(x => x.isRungeKutta()) != null);
                checkBoxMidPoint.Checked = (met.Find(x => x.isMidPoint()) != null);
                checkBoxMilneSimpson.Checked = (met.Find(x => x.isMilneSipson()) != null);
                checkBoxAdamsBashforth.Checked = (met.Find(x => x.isAdamsBashforth()) != null);
                // The null-conditional comparison is false when the list is null, so the box is
                // then left unchecked.
                checkBoxAddFcts.Checked = (gew.mvAddFctList?.Count > 0);
            }
            else
            {
                // For non-DGL plots all method boxes are cleared as well as disabled.
                // buttonUpdateOrExport_Click reads them only for DGL plots, but this keeps the
                // display consistent.
                groupBoxSinglestep.Enabled = false;
                groupBoxMultistep.Enabled = false;
                groupBoxAddFcts.Enabled = false;

                checkBoxEuler.Checked = false;
                checkBoxEulerImproved.Checked = false;
                checkBoxHeun.Checked = false;
                checkBoxRungeKutta.Checked = false;
                checkBoxMidPoint.Checked = false;
                checkBoxMilneSimpson.Checked = false;
                checkBoxAdamsBashforth.Checked = false;
                checkBoxAddFcts.Checked = false;
            }

            updateDataGridViewAddFcts(mvSP);

            return;
        }

        /// <summary>
        /// Loads the newly selected plot as a fresh copy. Choosing the separator finds no plot and
        /// shows no message, and currentPlot then becomes null. Every action button checks for that
        /// null before it does anything.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Returns early when a calculation is running and the user chooses to keep it.
                if (questionForCancellation()) { return; }

                string name = comboBoxName.SelectedItem?.ToString() ?? String.Empty;

                currentPlot = localPlotList.Find(x => String.Compare(x.name, name) == 0)?.getCopy();
                if (currentPlot != null)
                {
                    fillData(currentPlot);
                }
                else if (String.Compare(name, "--------------------") != 0)
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\r\nMessage: [" + ex.Message + "]\r\n", "Exception!",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Refills the add-function grid from a DGL plot and points localAddFctList at that plot's
        /// list. For any other input, or null, the grid is emptied and localAddFctList becomes
        /// null. The previous current row is restored by name first, and by its old index
        /// otherwise. Example: row "g" at index 2 was current. If "g" is still in the list it
        /// becomes current again. If not, and at least 3 rows exist, row 2 becomes current.
        /// </summary>
        private void updateDataGridViewAddFcts(MVSinglePlot mvSP)
        {
            if (mvSP == null || !mvSP.isDglGew())
            {
                dataGridViewAddFcts.Rows.Clear();
                localAddFctList = null;
                return;
            }

            MVDglGew mvGew = (MVDglGew)mvSP;
            localAddFctList = mvGew.mvAddFctList;

            // Name and index are read before Rows.Clear, because clearing the grid removes the
            // current row.
            string currRowName = (string)dataGridViewAddFcts.CurrentRow?.Cells[Const_ColumnAddFctName]?.Value ?? String.Empty;
            int currRowIndex = dataGridViewAddFcts.CurrentRow?.Index ?? -1;

            dataGridViewAddFcts.Rows.Clear();
            bool currentCellSet = false;
            foreach (MVAddDglFct x in mvGew.mvAddFctList)
            { 
                int rowIndex = dataGridViewAddFcts.Rows.Add(x.name, x.visible);

                if (String.Compare(x.name, currRowName) == 0)
                {
                    dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[rowIndex].Cells[Const_ColumnAddFctName];
                    currentCellSet = true;
                }
            }

            if (!currentCellSet && (currRowIndex != -1) && (currRowIndex < dataGridViewAddFcts.Rows.Count))
            {
                dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[currRowIndex].Cells[Const_ColumnAddFctName];
            }

            return;
        }

        /// <summary>
        /// Opens the add-function dialog for the DGL plot shown. The name of the selected row is
        /// passed along. With no row selected the name is empty, no entry matches, and the dialog
        /// opens without a preselected add-function.
        /// </summary>
        private void dataGridViewAddFcts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                string plotName = comboBoxName.Text;
                if (currentPlot == null)
                {
                    MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                if (!currentPlot.isDglGew())
                {
                    MessageBox.Show("Ausgewählter Plot [" + currentPlot.name + "] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung!" +
                                " Er ist vom Typ [" + currentPlot.getSinglePlotType().ToString() + "].\r\n" +
                                "Zusatzfunktionen können nur für Differentialgleichungen definiert werden.",
                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    return;
                }

                string addFctName = String.Empty;
                if (dataGridViewAddFcts.SelectedRows?.Count > 0)
                {
                    addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
                }

                MVAddDglFct tmpAdd = ((MVDglGew)currentPlot).mvAddFctList.Find(x => (String.Compare(addFctName, x.name) == 0));

                callAddFctsDefinitionsDialog((MVDglGew)currentPlot, tmpAdd);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The dialog works on localPlotList directly. After OK, currentPlot is fetched again by
        /// the DGL plot's name so the grid shows the changed add-functions, and dialogDataChanged
        /// makes buttonOk_Click report OK to the caller.
        /// </summary>
        private void callAddFctsDefinitionsDialog(MVDglGew pt, MVAddDglFct mvAddFct)
        {
            string addFctName = mvAddFct?.name ?? String.Empty;

            MVFormDglAddFcts tmpMVFormAddFcts = new MVFormDglAddFcts(this, pOrgModel, localPlotList, pt, addFctName);
            if (tmpMVFormAddFcts.ShowDialog() == DialogResult.OK)
            {
                currentPlot = localPlotList.Find(x => (String.Compare(x.name, pt.name) == 0))?.getCopy();

                dialogDataChanged = true;

                updateDataGridViewAddFcts(currentPlot);
            }

            return;
        }

        /// <summary>
        /// Only the visible column is applied. Its checkbox value is written to the matching entry
        /// of localAddFctList, found by the row's name. A value of null counts as false. Editing
        /// the name column shows a hint instead, because names can only be changed in the
        /// add-function dialog.
        /// </summary>
        private void dataGridViewAddFcts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == Const_ColumnAddFctVisible)
                {
                    bool visible = (bool?)dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? false;
                    string addFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value ?? String.Empty;

                    MVAddDglFct tmpAdd = localAddFctList?.Find(x => (String.Compare(addFctName, x.name) == 0));
                    if (tmpAdd == null)
                    {
                        MessageBox.Show("Ausgewählter Datensatz [" + addFctName + "] für visible=[" + visible.ToString() + "] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        return;
                    }

                    tmpAdd.visible = visible;    //set the new visibility
                }
                else if (e.ColumnIndex == Const_ColumnAddFctName)
                {
                    MessageBox.Show("Der Bezeichner einer Zusatzfunktion kann in diesem Dialog nicht geändert werden" +
                                    "! Wechseln Sie vorher mit einem Doppel-Klick auf die Zusatzfunktionstabelle in" +
                                    " den entsprechenden Dialog!",
                                    "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        
        /// <summary>
        /// Converts a y value to decibels when the dB box was checked at the time of the table
        /// build. Example: 100 becomes 20*log10(100) = 40, and 0.5 gives about -6.02. Math.Log10
        /// returns negative infinity for 0 and NaN for negative values, and these are passed on
        /// unchanged.
        /// </summary>
        private double consider_dB(double dataValue)
        {
            if (style_dB)
            {
                return 2.0E+1 * Math.Log10(dataValue); /* [dB]: dataValue = 10^(dataValue_in_dB / 20) <=> dataValue_in_dB = 20*log10(dataValue) */
            }
            else
            {
                return dataValue;
            }
        }

        /// <summary>
        /// Rebuilds the result grid from mvSPList and, when stream is not null, writes the same
        /// values tab-separated to it. The header line is written only if exportHeaderLine is set.
        /// pt only selects the branch, and the data come from mvSPList. Returns without any change
        /// when pt is null or the list is empty.
        /// </summary>
        private void updateDataGridAndExportData(MVSinglePlot pt, List<MVSinglePlot> mvSPList, StreamWriter stream, bool exportHeaderLine)
        {
            if ((pt == null) || (mvSPList == null) || (mvSPList.Count < 1))
            { return; }

            dataGridView.Rows.Clear();
            dataGridView.Columns.Clear();

            string stdPrecisionFormatString = MCOptions.getMainOptionElement().precisionDisplayFormat;
            string tmpOutputFormatString;
            string tmpSingleDataValueString;
            int displayDigitNum = (int)numericUpDownDigits.Value;

            // The display format is the option's precision prefix followed by the digit count.
            // Example: a prefix of "G" with 8 digits gives "G8". Grid and file use the same format
            // string but different MVExpression helpers.
            tmpOutputFormatString = stdPrecisionFormatString + Convert.ToString(displayDigitNum);
            tmpSingleDataValueString = tmpOutputFormatString;

            style_dB = checkBoxdB.Checked;

            // Functions and datasets produce two columns, with dB applied to the y value in both
            // grid and file. Parameter functions produce three columns. For these three types only
            // the first list entry is used.
            if (pt.isFunction())
            {
                pt = mvSPList[0];
                String rowString = String.Empty;
                dataGridView.Columns.Add("Col_x", ((MVFctDefinition)pt).variable);
                dataGridView.Columns.Add("Col_y", "f(" + ((MVFctDefinition)pt).variable + ")");
                foreach (DataGridViewTextBoxColumn col in dataGridView.Columns)
                {
                    col.Width = Const_ColWidth;
                    col.ReadOnly = Const_ColReadOnly;
                    col.Resizable = Const_ColResizable;
                    col.SortMode = Const_ColSortMode;
                    rowString += col.HeaderText + "\t";
                }

                // Drops the tab after the last header, so the header line has exactly one tab
                // between columns.
                rowString = rowString.Remove(rowString.Length - 1);
                if ((exportHeaderLine == true) && (stream != null)) 
                {
                    stream.WriteLine(rowString); 
                }

                // A plot without drawable data still gets its columns and header line, but no data
                // rows.
                if (!pt.hasDrawableData)
                { return; }
                for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                {
                    dataGridView.Rows.Add(MVExpression.getValueString(pt.dataPt[i, 0], tmpOutputFormatString), MVExpression.getValueString(consider_dB(pt.dataPt[i, 1]), tmpOutputFormatString));
                }

                if (stream != null)
                {
                    for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                    {
                        rowString = MVExpression.getValueStringForTextFile(pt.dataPt[i, 0], tmpSingleDataValueString) + "\t" +
                                    MVExpression.getValueStringForTextFile(consider_dB(pt.dataPt[i, 1]), tmpSingleDataValueString);
                        stream.WriteLine(rowString);
                    }
                    return;
                }
            }
            else if (pt.isParameterFct())
            {
                pt = mvSPList[0];
                String rowString = String.Empty;
                // The data array holds x at index 0, y at index 1 and the parameter at index 2.
                // Grid and file reorder them into parameter, x, y to match the headers. No dB
                // conversion is applied here.
                dataGridView.Columns.Add("Col_t", ((MVParameterFct)pt).variable_t);
                dataGridView.Columns.Add("Col_x", "x(" + ((MVParameterFct)pt).variable_t + ")");
                dataGridView.Columns.Add("Col_y", "y(" + ((MVParameterFct)pt).variable_t + ")");
                foreach (DataGridViewTextBoxColumn col in dataGridView.Columns)
                {
                    col.Width = Const_ColWidth;
                    col.ReadOnly = Const_ColReadOnly;
                    col.Resizable = Const_ColResizable;
                    col.SortMode = Const_ColSortMode;
                    rowString += col.HeaderText + "\t";
                }

                rowString = rowString.Remove(rowString.Length - 1);
                if ((exportHeaderLine == true) && (stream != null)) { stream.WriteLine(rowString); }

                if (!pt.hasDrawableData)
                { return; }
                for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                {
                    dataGridView.Rows.Add(MVExpression.getValueString(pt.dataPt[i, 2], tmpOutputFormatString), MVExpression.getValueString(pt.dataPt[i, 0], tmpOutputFormatString), MVExpression.getValueString(pt.dataPt[i, 1], tmpOutputFormatString));
                }

                if (stream != null)
                {
                    for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                    {
                        rowString = MVExpression.getValueStringForTextFile(pt.dataPt[i, 2], tmpSingleDataValueString) + "\t" +
                                    MVExpression.getValueStringForTextFile(pt.dataPt[i, 0], tmpSingleDataValueString) + "\t" +
                                    MVExpression.getValueStringForTextFile(pt.dataPt[i, 1], tmpSingleDataValueString);
                        stream.WriteLine(rowString);
                    }
                    return;
                }
            }
            else if (pt.isDataset())
            {
                pt = mvSPList[0];
                String rowString = String.Empty;
                dataGridView.Columns.Add("Col_x", "x");
                dataGridView.Columns.Add("Col_y", "y");
                foreach (DataGridViewTextBoxColumn col in dataGridView.Columns)
                {
                    col.Width = Const_ColWidth;
                    col.ReadOnly = Const_ColReadOnly;
                    col.Resizable = Const_ColResizable;
                    col.SortMode = Const_ColSortMode;
                    rowString += col.HeaderText + "\t";
                }

                rowString = rowString.Remove(rowString.Length - 1);
                if ((exportHeaderLine == true) && (stream != null)) { stream.WriteLine(rowString); }

                if (!pt.hasDrawableData)
                { return; }
                for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                {
                    dataGridView.Rows.Add(MVExpression.getValueString(pt.dataPt[i, 0], tmpOutputFormatString), MVExpression.getValueString(consider_dB(pt.dataPt[i, 1]), tmpOutputFormatString));
                }

                if (stream != null)
                {
                    for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                    {
                        rowString = MVExpression.getValueStringForTextFile(pt.dataPt[i, 0], tmpSingleDataValueString) + "\t" +
                                    MVExpression.getValueStringForTextFile(consider_dB(pt.dataPt[i, 1]), tmpSingleDataValueString);
                        stream.WriteLine(rowString);
                    }
                    return;
                }
            }
            else if (pt.isDglSysGew())
            {
                String rowString = String.Empty;
                pt = null;
                // The first plot with drawable data supplies the variable name, the start value x0
                // and the row count for the whole table.
                for (int i = 0; i < mvSPList.Count; i++)
                {
                    if (mvSPList[i].hasDrawableData)
                    {
                        pt = mvSPList[i];
                        break;
                    }
                }
                if (pt == null) { return; }

                string variable = ((MVDglGew)pt).variable;
                double x0 = ((MVDglGew)pt).x0;

                int iCol = 0;

                dataGridView.Columns.Add("Col_x", variable);
                iCol = 0;
                // Column layout, in list order: a symbolic add-function plot adds one column. A
                // method plot adds one column per system function whose visibleInCoordSys is not
                // NONE, followed by one column per add-function. Example: three system functions
                // with the second hidden, two methods and no add-functions give x, f1 M1, f3 M1,
                // f1 M2, f3 M2, which is five columns.
                for (int i = 0; i < mvSPList.Count; i++)
                {
                    if (mvSPList[i].hasDrawableData)
                    {
                        if (((MVDglGew)mvSPList[i]).isSymbolic())
                        {
                            dataGridView.Columns.Add("Col_" + (++iCol).ToString(), mvSPList[i].name + " AddFct");
                        }
                        else
                        {
                            foreach (MVDglSysGew.MVDglSysFct fct in ((MVDglSysGew)mvSPList[i]).mvDglSysFctList)
                            {
                                if (fct.visibleInCoordSys != MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.NONE)
                                {
                                    dataGridView.Columns.Add("Col_" + (++iCol).ToString(), fct.name + " " + MVDglMethod.getMethodInfoString(((MVDglGew)mvSPList[i]).mvMethodType));
                                }
                            }

                            if (((MVDglGew)mvSPList[i]).mvAddFctList?.Count > 0)
                            {
                                for (int j = 0; j < ((MVDglGew)mvSPList[i]).mvAddFctList.Count; j++)
                                {
                                    string fctName = ((MVDglGew)mvSPList[i]).mvAddFctList[j].name + " AddFct " + MVDglMethod.getMethodInfoString(((MVDglGew)mvSPList[i]).mvMethodType);
                                    dataGridView.Columns.Add("Col_" + (++iCol).ToString(), fctName);
                                }
                            }
                        }
                    }
                }

                // iCol counts the value columns, and the extra one is the variable column at index
                // 0.
                int nrOfColumns = iCol + 1;

                foreach (DataGridViewTextBoxColumn col in dataGridView.Columns)
                {
                    col.Width = Const_ColWidth;
                    col.ReadOnly = Const_ColReadOnly;
                    col.Resizable = Const_ColResizable;
                    col.SortMode = Const_ColSortMode;
                    rowString += col.HeaderText + "\t";
                }

                rowString = rowString.Remove(rowString.Length - 1);
                if ((exportHeaderLine == true) && (stream != null)) { stream.WriteLine(rowString); }

                string[] tmpData = new string[nrOfColumns];

                for (int i = 0; i < tmpData.Length; i++) { tmpData[i] = String.Empty; }

                for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                {
                    tmpData[0] = MVExpression.getValueString(pt.dataPt[i, 0], tmpOutputFormatString);
                    iCol = 0;
                    for (int j = 0; j < mvSPList.Count; j++)
                    {
                        if (mvSPList[j].hasDrawableData)
                        {
                            if (((MVDglGew)mvSPList[j]).isSymbolic())
                            {
                                tmpData[++iCol] = MVExpression.getValueString(mvSPList[j].dataPt[i, 1], tmpOutputFormatString);
                            }
                            else
                            {
                                // row is the 1-based position of the function in mvDglSysFctList
                                // and counts hidden functions too, so it names the data column of
                                // that function. In the earlier example f3 is read from data
                                // column 3 even though it fills table column 2 or 4.
                                int row = 0;
                                foreach (MVDglSysGew.MVDglSysFct fct in ((MVDglSysGew)mvSPList[j]).mvDglSysFctList)
                                {
                                    ++row;
                                    if (fct.visibleInCoordSys != MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.NONE)
                                    {
                                        tmpData[++iCol] = MVExpression.getValueString(mvSPList[j].dataPt[i, row], tmpOutputFormatString);
                                    }
                                }

                                if (((MVDglGew)mvSPList[j]).mvAddFctList?.Count > 0)
                                {
                                    for (int k = 0; k < ((MVDglGew)mvSPList[j]).mvAddFctList.Count; k++)
                                    {
                                        // Add-function values start at the column given by
                                        // getAddFctArrayOffset and follow in list order.
                                        tmpData[++iCol] = MVExpression.getValueString(mvSPList[j].dataPt[i, ((MVDglGew)mvSPList[j]).getAddFctArrayOffset() + k], tmpOutputFormatString);
                                    }
                                }
                            }
                        }
                    }

                    // Rows whose x equals x0 exactly are shaded. The row template is changed
                    // before Rows.Add because the template's style applies to the rows added after
                    // it.
                    if (pt.dataPt[i, 0] == x0)
                    {
                        dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;
                    }
                    else
                    {
                        dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
                    }

                    dataGridView.Rows.Add(tmpData);
                }

                if (stream != null)
                {
                    // The file rows repeat the grid's column walk with the text-file formatter, so
                    // file columns line up with the header line written above.
                    for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                    {
                        rowString = MVExpression.getValueStringForTextFile(pt.dataPt[i, 0], tmpSingleDataValueString);
                        for (int j = 0; j < mvSPList.Count; j++)
                        {
                            if (mvSPList[j].hasDrawableData)
                            {
                                if (((MVDglGew)mvSPList[j]).isSymbolic())
                                {
                                    rowString += "\t" + MVExpression.getValueStringForTextFile(mvSPList[j].dataPt[i, 1], tmpSingleDataValueString);
                                }
                                else
                                {
                                    int row = 0;
                                    foreach (MVDglSysGew.MVDglSysFct fct in ((MVDglSysGew)mvSPList[j]).mvDglSysFctList)
                                    {
                                        ++row;
                                        if (fct.visibleInCoordSys != MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.NONE)
                                        {
                                            rowString += "\t" + MVExpression.getValueStringForTextFile(mvSPList[j].dataPt[i, row], tmpSingleDataValueString);
                                        }
                                    }

                                    if (((MVDglGew)mvSPList[j]).mvAddFctList?.Count > 0)
                                    {
                                        for (int k = 0; k < ((MVDglGew)mvSPList[j]).mvAddFctList.Count; k++)
                                        {
                                            rowString += "\t" + MVExpression.getValueStringForTextFile(mvSPList[j].dataPt[i, ((MVDglGew)mvSPList[j]).getAddFctArrayOffset() + k], tmpSingleDataValueString);
                                        }
                                    }
                                }
                            }
                        }

                        stream.WriteLine(rowString);
                    }
                    return;
                }
            }
            else if (pt.isDglGew())
            {
                String rowString = String.Empty;
                pt = null;
                for (int i = 0; i < mvSPList.Count; i++)
                {
                    if (mvSPList[i].hasDrawableData)
                    {
                        pt = mvSPList[i];
                        break;
                    }
                }
                if (pt == null) { return; }

                string variable = ((MVDglGew)pt).variable;
                double x0 = ((MVDglGew)pt).x0;

                int iCol = 0;

                dataGridView.Columns.Add("Col_x", variable);
                iCol = 0;
                for (int i = 0; i < mvSPList.Count; i++)
                {
                    if (mvSPList[i].hasDrawableData)
                    {
                        string colHeader = (((MVDglGew)mvSPList[i]).isSymbolic()) ?
                                mvSPList[i].name + " AddFct" :
                                ((MVDglGew)mvSPList[i]).getPlotYNameString() + " " + MVDglMethod.getMethodInfoString(((MVDglGew)mvSPList[i]).mvMethodType);
                        dataGridView.Columns.Add("Col_" + (++iCol).ToString(), colHeader);

                        if (((MVDglGew)mvSPList[i]).mvAddFctList?.Count > 0)
                        {
                            for (int j = 0; j < ((MVDglGew)mvSPList[i]).mvAddFctList.Count; j++)
                            {
                                colHeader = ((MVDglGew)mvSPList[i]).mvAddFctList[j].name + " AddFct " + MVDglMethod.getMethodInfoString(((MVDglGew)mvSPList[i]).mvMethodType);
                                dataGridView.Columns.Add("Col_" + (++iCol).ToString(), colHeader);
                            }
                        }
                    }
                }

                int nrOfColumns = iCol + 1;

                foreach (DataGridViewTextBoxColumn col in dataGridView.Columns)
                {
                    col.Width = Const_ColWidth;
                    col.ReadOnly = Const_ColReadOnly;
                    col.Resizable = Const_ColResizable;
                    col.SortMode = Const_ColSortMode;
                    rowString += col.HeaderText + "\t";
                }

                rowString = rowString.Remove(rowString.Length - 1);
                if ((exportHeaderLine == true) && (stream != null)) { stream.WriteLine(rowString); }

                string[] tmpData = new string[nrOfColumns];

                for (int i = 0; i < tmpData.Length; i++) { tmpData[i] = String.Empty; }

                for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                {
                    iCol = 0;
                    tmpData[0] = MVExpression.getValueString(pt.dataPt[i, 0], tmpOutputFormatString);
                    for (int j = 0; j < mvSPList.Count; j++)
                    {
                        if (mvSPList[j].hasDrawableData)
                        {
                            tmpData[++iCol] = MVExpression.getValueString(mvSPList[j].dataPt[i, 1], tmpOutputFormatString); //dataValue
                            if (((MVDglGew)mvSPList[j]).mvAddFctList?.Count > 0)
                            {
                                for (int k = 0; k < ((MVDglGew)mvSPList[j]).mvAddFctList.Count; k++)
                                {
                                    tmpData[++iCol] = MVExpression.getValueString(mvSPList[j].dataPt[i, ((MVDglGew)mvSPList[j]).getAddFctArrayOffset() + k], tmpOutputFormatString);
                                }
                            }
                        }
                    }

                    if (pt.dataPt[i, 0] == x0)
                    {
                        dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;
                    }
                    else
                    {
                        dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
                    }

                    dataGridView.Rows.Add(tmpData);
                }

                if (stream != null)
                {
                    for (int i = 0; i < pt.dataPt.GetLength(0); i++)
                    {
                        rowString = MVExpression.getValueStringForTextFile(pt.dataPt[i, 0], tmpSingleDataValueString);
                        for (int j = 0; j < mvSPList.Count; j++)
                        {
                            if (mvSPList[j].hasDrawableData)
                            {
                                rowString += "\t" + MVExpression.getValueStringForTextFile(mvSPList[j].dataPt[i, 1], tmpSingleDataValueString);
                                if (((MVDglGew)mvSPList[j]).mvAddFctList?.Count > 0)
                                {
                                    for (int k = 0; k < ((MVDglGew)mvSPList[j]).mvAddFctList.Count; k++)
                                    {
                                        rowString += "\t" + MVExpression.getValueStringForTextFile(mvSPList[j].dataPt[i, ((MVDglGew)mvSPList[j]).getAddFctArrayOffset() + k], tmpSingleDataValueString);
                                    }
                                }
                            }
                        }

                        stream.WriteLine(rowString);
                    }
                    return;
                }
            }
            else
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + "Der Plot [" + mvSPList[0].name + "] konnte keinem Funktionstypen zugeordnet werden!", "Fehler");
            }
            return;
        }

        /// <summary>
        /// Opens the definition dialog that matches the plot type, giving it localPlotList so its
        /// edits stay in the working copies. After OK, the plot is fetched again by the combo text
        /// and shown through fillData.
        /// </summary>
        private void buttonDefView_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) { return; } //user canceled function due to important calculation running

                string plotName = this.comboBoxName.Text;
                if (currentPlot == null)
                {
                    MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                                    "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }

                Form tmpMVFormDataView = null;
                switch (currentPlot.getSinglePlotType())
                {
                    case MVSinglePlot.MVSinglePlotType.DATASET:
                        tmpMVFormDataView = new MVFormDataset(this, pOrgModel, localPlotList, currentPlot.name);
                        break;
                    case MVSinglePlot.MVSinglePlotType.FUNCTION:
                        tmpMVFormDataView = newMVFormFunction(currentPlot.name);
                        break;
                    case MVSinglePlot.MVSinglePlotType.PARAMFCT:
                        tmpMVFormDataView = newMVFormParameterFunction(currentPlot.name);
                        break;
                    case MVSinglePlot.MVSinglePlotType.DGL1GEW:
                        tmpMVFormDataView = newMVFormDgl1Gew(currentPlot.name);
                        break;
                    case MVSinglePlot.MVSinglePlotType.DGL2GEW:
                        tmpMVFormDataView = new MVFormDgl2Gew(this, pOrgModel, localPlotList, currentPlot.name);
                        break;
                    case MVSinglePlot.MVSinglePlotType.DGLNGEW:
                        tmpMVFormDataView = newMVFormDglNGew(currentPlot.name);
                        break;
                    case MVSinglePlot.MVSinglePlotType.DGLSYSGEW:
                        tmpMVFormDataView = newMVFormDglSystemGew(currentPlot.name);
                        break;
                }

                // The null-conditional makes an unknown type, which creates no dialog, behave like
                // a cancelled dialog.
                if (tmpMVFormDataView?.ShowDialog() == DialogResult.OK)
                {
                    dialogDataChanged = true;

                    //get updated/changed plot data from local list and update table/plotTab:
                    currentPlot = localPlotList.Find(x => (String.Compare(plotName, x.name) == 0))?.getCopy();

                    if (currentPlot != null)
                    {
                        fillData(currentPlot);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        // Dialogs that host WPF are built in methods of their own, so that Mono, which compiles a method
        // as a whole, can still run the other branches of buttonDefView_Click.
        private Form newMVFormFunction(string plotName)
        {
            return new MVFormFunction(this, pOrgModel, localPlotList, plotName);
        }

        private Form newMVFormParameterFunction(string plotName)
        {
            return new MVFormParameterFunction(this, pOrgModel, localPlotList, plotName);
        }

        private Form newMVFormDgl1Gew(string plotName)
        {
            return new MVFormDgl1Gew(this, pOrgModel, localPlotList, plotName);
        }

        private Form newMVFormDglNGew(string plotName)
        {
            return new MVFormDglNGew(this, pOrgModel, localPlotList, plotName);
        }

        private Form newMVFormDglSystemGew(string plotName)
        {
            return new MVFormDglSystemGew(this, pOrgModel, localPlotList, plotName);
        }

        /// <summary>
        /// Handles both the update and the export button, and tells them apart by sender. The
        /// calculation gets its own copy of currentPlot with the current choices applied, so later
        /// UI changes cannot affect a running task. The result comes back through
        /// dataCalculationActionWorker.
        /// </summary>
        private void buttonUpdateOrExport_Click(object sender, EventArgs e)
        {
            string funcResult = String.Empty;

            #region getData and Plots
            try
            {
                //check if something important is running in this gui:
                if (this.questionForCancellation()) { return; } //user canceled function due to important calculation running

                //get entered data from gui - then dataCalculationActionWorker:
                string plotName = comboBoxName.Text;
                if (currentPlot == null)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! " + "Der Plot [" + plotName + "] konnte nicht gefunden werden!", "Fehler");
                    return;
                }

                // The purpose starts as UNDEF. A sender that is neither button leaves it that way,
                // and the worker then reports an unforeseen case.
                MVCalculationObjPassed mvObjPassed = new MVCalculationObjPassed(this.pOrgModel, currentPlot.getCopy(), MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.UNDEF);
                if (sender == buttonUpdate)
                {
                    mvObjPassed.purpose = MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.UPDATE_TABLE;
                }
                else if (sender == buttonExport)
                {
                    mvObjPassed.purpose = MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE;
                }
                mvObjPassed.exportHeaderLine = checkBoxExportHeaderLine.Checked;

                // Logarithmic x spacing is requested only for plain functions with the box
                // checked. Parameter functions carry their own tStyle instead.
                mvObjPassed.mvCalcParams.cs.xStyle = (mvObjPassed.mvSp.isFunction() && checkBoxLogScale.Checked) ? MVCoordSys.mvCSStyle.LOGARITHM : MVCoordSys.mvCSStyle.LINEAR;
                if (mvObjPassed.mvSp.isParameterFct())
                {
                    ((MVParameterFct)(mvObjPassed.mvSp)).tStyle = checkBoxLogScale.Checked ? MVParameterFct.MVtStyle.LOGARITHM : MVParameterFct.MVtStyle.LINEAR;
                }
                else if (mvObjPassed.mvSp.isDglGew())
                {
                    ((MVDglGew)(mvObjPassed.mvSp)).mvMethodList = new List<MVDglMethod>();
                    // The method list is rebuilt only from the checked boxes, using the shared
                    // method entries of MVVarious.mvDglMethodList. With no box checked the list
                    // stays empty, and createLocalPlotList then adds no method plots.
                    if (checkBoxEuler.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isEuler())); }
                    if (checkBoxEulerImproved.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isEulerImproved())); }
                    if (checkBoxHeun.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isHeun())); }
                    if (checkBoxRungeKutta.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isRungeKutta())); }
                    if (checkBoxMidPoint.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isMidPoint())); }
                    if (checkBoxMilneSimpson.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isMilneSipson())); }
                    if (checkBoxAdamsBashforth.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isAdamsBashforth())); }

                    // When add-functions are enabled, the list from the grid, including its
                    // visibility edits, replaces the copy's list. Otherwise the copy's own list is
                    // emptied.
                    if (checkBoxAddFcts.Checked)
                    { ((MVDglGew)mvObjPassed.mvSp).mvAddFctList = this.localAddFctList; }
                    else
                    { ((MVDglGew)(mvObjPassed.mvSp)).mvAddFctList.Clear(); }
                }

                // The wait cursor is set before the task starts. Every continuation restores it
                // through dialogIsEnabled(true).
                dialogIsEnabled(false);
                this.calculationActionWorker_Task =
                    Task.Factory.StartNew(() => { this.dataCalculationActionWorker(mvObjPassed); }, MCTask.cancellationToken);
            }
            catch (Exception ex) 
            {
                this.dialogIsEnabled(true);
                MessageBox.Show("Fehler beim Berechnen der Daten!\r\n" +
                                "\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
            #endregion

            if (funcResult.Length > 0)
            {
                MessageBox.Show(funcResult, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. It restores the cursor first, so any early return
        /// still leaves the form usable. On a calculation error the message is shown and the grid
        /// keeps its old content.
        /// </summary>
        private void buttonUpdateOrExport_OnClickContinued(MVCalculationObjPassed mvObj)
        {
            string excStr = mvObj.excStr;
            StreamWriter stream = null;

            try
            {
                this.dialogIsEnabled(true);

                if (excStr.Length > 0)
                {
                    MessageBox.Show(excStr, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // For an export, the user picks a file first. If the save dialog is cancelled,
                // stream stays null, so the grid is still refreshed but nothing is written.
                if (mvObj.purpose == MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE)
                {
                    SaveFileDialog tmpSaveFileDialog = new SaveFileDialog();
                    tmpSaveFileDialog.Filter = "Text-Dateien|*.txt";
                    if (tmpSaveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        stream = File.CreateText(tmpSaveFileDialog.FileName);
                    }
                }

                this.updateDataGridAndExportData(mvObj.mvSp, mvObj.mvPlotList, stream, mvObj.exportHeaderLine);
            }
            catch (Exception e)
            {
                MessageBox.Show("Fehler nach der Datenübernahme der einzelnen Plots!\r\n" +
                                "\r\nMessage: [" + e.Message + "]\r\n",
                                "Fehler!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
            finally
            {
                // The finally block closes the file on every path once it has been created,
                // including when filling the table throws.
                if (stream != null) { stream.Close(); }
            }

            return;
        }

        /// <summary>
        /// Switches between the wait cursor and the cursor saved in the constructor, and resets the
        /// shared cancellation source through MCTask on both switches.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            this.Cursor = isEn ? this.orgCursor : Cursors.WaitCursor;
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Expands the prepared plot into the list of plots to compute, and the order of this list
        /// becomes the table's column order. For a DGL plot, one plot is added per visible
        /// add-function that is a symbolic user function or a full solution. After those, one plot
        /// is added per chosen method, built from the subtype of the original. Example: a
        /// first-order DGL with Euler and Runge-Kutta checked and one visible full solution yields
        /// three plots: the solution, Euler and Runge-Kutta. Any other plot is added as it is.
        /// </summary>
        private void createLocalPlotList(MVCalculationObjPassed mvObj)
        {
            List<MVSinglePlot> tmpPlotList = mvObj.mvPlotList;
            MVSinglePlot pt = mvObj.mvSp;

            if (pt == null) { return; }

            if (pt.isDglGew())
            {
                foreach (MVAddDglFct addFct in ((MVDglGew)pt).mvAddFctList)
                {
                    if (addFct.visible)
                    {
                        if (addFct.isSymbolicUserFct() || addFct.isFullSolution())
                        {
                            tmpPlotList.Add(new MVDglGew((MVDglGew)pt, addFct));
                        }
                    }
                }

                foreach (MVDglMethod met in ((MVDglGew)pt).mvMethodList)
                {
                    if (pt.isDgl1Gew())
                    {
                        tmpPlotList.Add(new MVDgl1Gew((MVDgl1Gew)pt, met.mvMethodType));
                    }
                    else if (pt.isDgl2Gew())
                    {
                        tmpPlotList.Add(new MVDgl2Gew((MVDgl2Gew)pt, met.mvMethodType));
                    }
                    else if (pt.isDglNGew())
                    {
                        tmpPlotList.Add(new MVDglNGew((MVDglNGew)pt, met.mvMethodType));
                    }
                    else if (pt.isDglSysGew())
                    {
                        tmpPlotList.Add(new MVDglSysGew((MVDglSysGew)pt, met.mvMethodType));
                    }
                    //else normal-DGL, do nothing!
                }
            }
            else
            {
                tmpPlotList.Add(pt);
            }

            return;
        }

        private void setMVCalcParams(MVCalculationObjPassed mvObj)
        {
            return;
        }

        /// <summary>
        /// Prepares every plot in mvObj.mvPlotList in parallel and stores the collected error text
        /// in mvObj.excStr. Cancellation surfaces as an exception after all tasks have finished,
        /// and dataCalculationActionWorker catches it.
        /// </summary>
        private void calcDataForPlots(MVCalculationObjPassed mvObj)
        {
            string tmpStr = String.Empty;
            int counter = 0;

            this.createLocalPlotList(mvObj);   //if pt is system of DGLs (from type MVDgl1Gew), we need to generate separate MVDgl1Gew classes for each method and function

            int nrOfPlots = mvObj.mvPlotList.Count;
            if (nrOfPlots == 0) { return; }

            this.setMVCalcParams(mvObj);

            // At most one task per processor core is started. Example: 8 cores and 3 plots start 3
            // tasks, while 2 cores and 5 plots start 2 tasks that share the work.
            int nrOfTasksResourced = Math.Min(MCVarious.nrOfProcessorCores, nrOfPlots);
            Task[] tasks = new Task[nrOfTasksResourced];
            for (int i = 0; i < tasks.Length; i++) { tasks[i] = null; }

            object lockObjectForAdjusting = new object();
            object lockObjectForErrorInfoStr = new object();
            // rcPlot holds one result per plot. plotTreated marks plots already claimed by a task
            // and is only read and written under lockObjectForAdjusting.
            MVSinglePlot.MVSinglePlotError[] rcPlot = new MVSinglePlot.MVSinglePlotError[nrOfPlots];
            bool[] plotTreated = new bool[nrOfPlots];
            for (int i = 0; i < nrOfPlots; i++)
            {
                rcPlot[i] = MVSinglePlot.MVSinglePlotError.UNDEF;
                plotTreated[i] = false;
            }

            for (int i = 0; i < nrOfTasksResourced; i++)
            {
                MCTask.throwIfCancellationRequested();
                tasks[i] = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Each pass claims the next unclaimed plot at or after m and moves m onto
                        // it, so every plot is prepared by exactly one task. A task ends when the
                        // scan finds no unclaimed plot.
                        for (int m = 0; m < nrOfPlots; m++)
                        {
                            MVSinglePlot plot = null;
                            lock (lockObjectForAdjusting)
                            {
                                for (int j = m; j < nrOfPlots; j++)
                                {
                                    if (!plotTreated[j])
                                    {
                                        m = j;
                                        plotTreated[m] = true;
                                        plot = mvObj.mvPlotList[m];
                                        break;
                                    }
                                }
                            }

                            if (plot == null) { return; }

                            // Old data are discarded first, so a plot that fails leaves
                            // hasDrawableData false and is skipped when the table is built.
                            plot.dataPt = null;                        
                            plot.hasDrawableData = false;

                            // All tasks pass the same mvCalcParams to prepareSinglePlot.
                            rcPlot[m] = plot.prepareSinglePlot(mvObj.mvCalcParams, out string excStrPlot);
                            if ((rcPlot[m] != MVSinglePlot.MVSinglePlotError.NO_ERROR) || (excStrPlot.Length > 0))
                            {
                                // A plot stopped by the user ends this task without adding an
                                // error text.
                                if (rcPlot[m] == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER) { return; }
                                // counter and tmpStr are shared by all tasks and are changed only
                                // while holding lockObjectForErrorInfoStr.
                                Monitor.Enter(lockObjectForErrorInfoStr);
                                if (++counter <= Const_MaxPlotErrorsToShow)
                                {
                                    tmpStr += "Fehler [" + rcPlot[m].ToString() + "] in ";
                                    if (plot.isDglGew()) { tmpStr += "Dgl.-Plot [" + plot.name + "] dem Verfahren [" + ((MVDglGew)plot).mvMethodType.ToString() + "]:\r\n" + excStrPlot + "\r\n\r\n"; }
                                    else { tmpStr += "Plot [" + plot.name + "]:\r\n" + excStrPlot + "\r\n\r\n"; }
                                }
                                Monitor.Exit(lockObjectForErrorInfoStr);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Monitor.Enter(lockObjectForErrorInfoStr);
                        if (++counter <= Const_MaxPlotErrorsToShow)
                        {
                            if (MCTask.isOperationCanceledException(e))
                            {
                                tmpStr += "Exception [" + MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER.ToString() + "] in Task!\r\n\r\n";
                            }
                            else
                            {
                                tmpStr += "Exception [" + e.Message + "] in Task!\r\n\r\n";
                            }
                        }
                        Monitor.Exit(lockObjectForErrorInfoStr);
                    }
                }, MCTask.cancellationToken);
            }

            MCTask.waitAll(tasks);

            // Example: 7 failures list the first 5 and end with a note about 2 errors not shown.
            if (counter > Const_MaxPlotErrorsToShow) { tmpStr += "... ... ... insgesamt noch [" + (counter - Const_MaxPlotErrorsToShow).ToString() + "] nicht angezeigte Fehler!"; }

            mvObj.excStr = tmpStr;
            // Throws only after mvObj.excStr is set, so texts gathered before a cancellation are
            // kept in the message.
            MCTask.throwIfCancellationRequested();

            return;
        }

        /// <summary>
        /// Delegates to MCTask with the last started task. A true result means the caller must
        /// stop, and any caller that returns on true leaves the form unchanged.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(this.calculationActionWorker_Task, String.Empty);
        }

        /// <summary>
        /// Body of the background task. It computes the plots, turns any exception into a result
        /// code with its text in front of excStr, and then hands mvObj to the UI thread with
        /// Invoke. Invoke waits until that handler has finished, so the task ends only after the
        /// grid is filled.
        /// </summary>
        private void dataCalculationActionWorker(object obj_para)
        {
            MVCalculationObjPassed mvObj = (MVCalculationObjPassed)obj_para;

            try
            {
                mvObj.rc = MVSinglePlot.MVSinglePlotError.NO_ERROR;
                this.calcDataForPlots(mvObj);

            }
            catch (Exception e)
            {
                mvObj.rc = (MCTask.isOperationCanceledException(e)) ? MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlot.MVSinglePlotError.EXCEPTION;
                mvObj.excStr = "[" + mvObj.rc.ToString() + "]:\r\n" + e.Message + "\r\n\r\n" + mvObj.excStr;
            }

            // Both table purposes continue in buttonUpdateOrExport_OnClickContinued. Any other
            // purpose is reported as UNDEF through cancelledThread_Continued.
            switch (mvObj.purpose)
            {
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE:
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.UPDATE_TABLE:
                    this.Invoke(new actionWorkerResultContinueDelegate(buttonUpdateOrExport_OnClickContinued), new object[] { mvObj });
                    break;
                default:
                    mvObj.rc = MVSinglePlot.MVSinglePlotError.UNDEF;
                    mvObj.excStr = "[" + mvObj.rc.ToString() + "]:\r\n" + "Unvorhergesehener Fall aufgetreten! - keine der Berechnung anschließende Methode!" +
                                    "\r\n\r\n" + mvObj.excStr;
                    this.Invoke(new actionWorkerResultContinueDelegate(cancelledThread_Continued), new object[] { mvObj });
                    break;
            }

            return;
        }

        /// <summary>
        /// Restores the cursor and reports a result code other than NO_ERROR. The message chosen
        /// depends on whether the user cancelled, whether error text exists and whether an
        /// exception was caught.
        /// </summary>
        private void cancelledThread_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                this.dialogIsEnabled(true);

                MVSinglePlot.MVSinglePlotError rc = mvObj.rc;
                string excStr = mvObj.excStr;
                MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose purposeOfFunction = mvObj.purpose;

                if (rc != MVSinglePlot.MVSinglePlotError.NO_ERROR)
                {

                    if (rc == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                    {
                        MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + rc.ToString() + "]", "Fehler aufgetreten!");
                    }
                    else if (excStr.Length == 0)
                    {
                        MessageBox.Show("Berechnung [" + purposeOfFunction.ToString() + "] kehrt mit Fehlercode zurück!\r\n[ rc = " + rc.ToString() + "]", "Fehler aufgetreten!");
                    }
                    else if (rc != MVSinglePlot.MVSinglePlotError.EXCEPTION)
                    {
                        MessageBox.Show("Exception mit Fehler [ rc = " + rc.ToString() + "] aufgetreten!\r\n\r\n[" + excStr + "]", "Fehler");
                    }
                    else
                    {
                        MessageBox.Show("Exception [ rc = " + rc.ToString() + "] aufgetreten!\r\n\r\n[" + excStr + "]", "Fehler");
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + e.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Sets rc_str to empty and returns whether it is empty. buttonOk_Click shows a non-empty
        /// rc_str as an input error and stays open.
        /// </summary>
        private bool getData(out string rc_str)
        {
            rc_str = String.Empty;

            return rc_str.Length == 0;
        }

        /// <summary>
        /// Discards all working copies and closes the form. The caller's list is never touched, so
        /// all edits made in this form are lost.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) { return; }  //user canceled function due to important calculation running

                this.localPlotList.Clear();
                this.localAddFctList?.Clear();

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }

            return;
        }

        /// <summary>
        /// Copies the working plots into the caller's list in place, so the caller's list reference
        /// now holds the edited plots. DialogResult becomes OK only when a sub-dialog changed data.
        /// Otherwise Close returns the form's default result.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) { return; }  //user canceled function due to important calculation running

                string rcString;
                this.getData(out rcString);
                if (rcString.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rcString, "Fehler");
                    return;
                }

                this.pOrgPlotList.Clear();
                foreach (MVSinglePlot x in localPlotList)
                {
                    this.pOrgPlotList.Add(x);
                }
                // Only localPlotList is cleared. The plot objects now belong to pOrgPlotList.
                this.localPlotList.Clear();

                if (dialogDataChanged)
                {
                    this.DialogResult = DialogResult.OK;
                }

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" + "\r\nMessage: [" + ex.Message + "]", "Fehler",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// InitializeComponent sets KeyPreview, so these keys reach the form even while a child
        /// control has focus. F1 opens the help keyword index, and Escape acts like the cancel
        /// button.
        /// </summary>
        private void MVFormPlotDataAndExport_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Daten-Export");
            }
            else if (e.KeyCode == Keys.Escape)
            { buttonCancel_Click(sender, null); }
        }

        /// <summary>
        /// Closing is refused while the user chooses to keep a running calculation. Closing through
        /// the OK and cancel buttons also passes through here.
        /// </summary>
        private void MVFormPlotDataAndExportTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.questionForCancellation()) { e.Cancel = true; }  //user canceled function due to important calculation running
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n" +
                                "\nMessage: [ " + ex.Message + " ]\r\n", "Exception!",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        #endregion
        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and wires the buttons, grids, combo box and key handling to the
        /// handlers above. The four columns of dataGridView are removed again by the constructor.
        /// numericUpDownDigits allows 3 to 24 digits. The form has a fixed size because its minimum
        /// and maximum sizes are equal.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView = new DataGridView();
            this.ColPlotName = new DataGridViewTextBoxColumn();
            this.ColVisible = new DataGridViewCheckBoxColumn();
            this.ColPlotType = new DataGridViewTextBoxColumn();
            this.ColFctString = new DataGridViewTextBoxColumn();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.labelDglName = new Label();
            this.buttonExport = new Button();
            this.comboBoxName = new ComboBox();
            this.buttonDefView = new Button();
            this.groupBoxSinglestep = new GroupBox();
            this.checkBoxRungeKutta = new CheckBox();
            this.checkBoxEulerImproved = new CheckBox();
            this.checkBoxHeun = new CheckBox();
            this.checkBoxEuler = new CheckBox();
            this.groupBoxMultistep = new GroupBox();
            this.checkBoxMilneSimpson = new CheckBox();
            this.checkBoxAdamsBashforth = new CheckBox();
            this.checkBoxMidPoint = new CheckBox();
            this.groupBoxAddFcts = new GroupBox();
            this.dataGridViewAddFcts = new DataGridView();
            this.name = new DataGridViewTextBoxColumn();
            this.visible = new DataGridViewCheckBoxColumn();
            this.checkBoxAddFcts = new CheckBox();
            this.buttonUpdate = new Button();
            this.labelPlotType = new Label();
            this.checkBoxLogScale = new CheckBox();
            this.groupBox1 = new GroupBox();
            this.checkBoxExportHeaderLine = new CheckBox();
            this.checkBoxdB = new CheckBox();
            this.numericUpDownDigits = new NumericUpDown();
            this.labelDigits = new Label();
            ((ISupportInitialize)(this.dataGridView)).BeginInit();
            this.groupBoxSinglestep.SuspendLayout();
            this.groupBoxMultistep.SuspendLayout();
            this.groupBoxAddFcts.SuspendLayout();
            ((ISupportInitialize)(this.dataGridViewAddFcts)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.numericUpDownDigits)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.ColPlotName,
                this.ColVisible,
                this.ColPlotType,
                this.ColFctString});
            this.dataGridView.Location = new Point(12, 199);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            this.dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new Size(701, 276);
            this.dataGridView.TabIndex = 20;
            // 
            // ColPlotName
            // 
            this.ColPlotName.HeaderText = "Plot";
            this.ColPlotName.MaxInputLength = 128;
            this.ColPlotName.Name = "ColPlotName";
            this.ColPlotName.ReadOnly = true;
            this.ColPlotName.Resizable = DataGridViewTriState.False;
            this.ColPlotName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ColPlotName.Width = 175;
            // 
            // ColVisible
            // 
            this.ColVisible.HeaderText = "Visible";
            this.ColVisible.Name = "ColVisible";
            this.ColVisible.Resizable = DataGridViewTriState.False;
            // 
            // ColPlotType
            // 
            this.ColPlotType.HeaderText = "Typ";
            this.ColPlotType.MaxInputLength = 128;
            this.ColPlotType.Name = "ColPlotType";
            this.ColPlotType.ReadOnly = true;
            this.ColPlotType.Resizable = DataGridViewTriState.False;
            this.ColPlotType.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ColPlotType.Width = 120;
            // 
            // ColFctString
            // 
            this.ColFctString.HeaderText = "Funktion";
            this.ColFctString.MaxInputLength = 512;
            this.ColFctString.Name = "ColFctString";
            this.ColFctString.ReadOnly = true;
            this.ColFctString.Resizable = DataGridViewTriState.False;
            this.ColFctString.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ColFctString.Width = 300;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(411, 522);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(148, 32);
            this.buttonCancel.TabIndex = 28;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(565, 522);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(148, 32);
            this.buttonOk.TabIndex = 29;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // labelDglName
            // 
            this.labelDglName.AutoSize = true;
            this.labelDglName.Location = new Point(13, 25);
            this.labelDglName.Name = "labelDglName";
            this.labelDglName.Size = new Size(59, 13);
            this.labelDglName.TabIndex = 1;
            this.labelDglName.Text = "Plot-Name:";
            // 
            // buttonExport
            // 
            this.buttonExport.Location = new Point(6, 21);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new Size(97, 32);
            this.buttonExport.TabIndex = 26;
            this.buttonExport.Text = "export...";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new EventHandler(this.buttonUpdateOrExport_Click);
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new Point(97, 22);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new Size(224, 21);
            this.comboBoxName.TabIndex = 2;
            this.comboBoxName.SelectedIndexChanged += new EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // buttonDefView
            // 
            this.buttonDefView.Location = new Point(340, 20);
            this.buttonDefView.Name = "buttonDefView";
            this.buttonDefView.Size = new Size(128, 23);
            this.buttonDefView.TabIndex = 3;
            this.buttonDefView.Text = "Definition...";
            this.buttonDefView.UseVisualStyleBackColor = true;
            this.buttonDefView.Click += new EventHandler(this.buttonDefView_Click);
            // 
            // groupBoxSinglestep
            // 
            this.groupBoxSinglestep.Controls.Add(this.checkBoxRungeKutta);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxEulerImproved);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxHeun);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxEuler);
            this.groupBoxSinglestep.Location = new Point(12, 62);
            this.groupBoxSinglestep.Name = "groupBoxSinglestep";
            this.groupBoxSinglestep.Size = new Size(184, 122);
            this.groupBoxSinglestep.TabIndex = 6;
            this.groupBoxSinglestep.TabStop = false;
            this.groupBoxSinglestep.Text = "Einschritt-Verfahren";
            // 
            // checkBoxRungeKutta
            // 
            this.checkBoxRungeKutta.AutoSize = true;
            this.checkBoxRungeKutta.Location = new Point(6, 89);
            this.checkBoxRungeKutta.Name = "checkBoxRungeKutta";
            this.checkBoxRungeKutta.Size = new Size(143, 17);
            this.checkBoxRungeKutta.TabIndex = 10;
            this.checkBoxRungeKutta.Text = "klassisches Runge-Kutta";
            this.checkBoxRungeKutta.UseVisualStyleBackColor = true;
            // 
            // checkBoxEulerImproved
            // 
            this.checkBoxEulerImproved.AutoSize = true;
            this.checkBoxEulerImproved.Location = new Point(6, 43);
            this.checkBoxEulerImproved.Name = "checkBoxEulerImproved";
            this.checkBoxEulerImproved.Size = new Size(113, 17);
            this.checkBoxEulerImproved.TabIndex = 8;
            this.checkBoxEulerImproved.Text = "verbessertes Euler";
            this.checkBoxEulerImproved.UseVisualStyleBackColor = true;
            // 
            // checkBoxHeun
            // 
            this.checkBoxHeun.AutoSize = true;
            this.checkBoxHeun.Location = new Point(6, 66);
            this.checkBoxHeun.Name = "checkBoxHeun";
            this.checkBoxHeun.Size = new Size(52, 17);
            this.checkBoxHeun.TabIndex = 9;
            this.checkBoxHeun.Text = "Heun";
            this.checkBoxHeun.UseVisualStyleBackColor = true;
            // 
            // checkBoxEuler
            // 
            this.checkBoxEuler.AutoSize = true;
            this.checkBoxEuler.Location = new Point(6, 20);
            this.checkBoxEuler.Name = "checkBoxEuler";
            this.checkBoxEuler.Size = new Size(136, 17);
            this.checkBoxEuler.TabIndex = 7;
            this.checkBoxEuler.Text = "Eulersches Polygonzug";
            this.checkBoxEuler.UseVisualStyleBackColor = true;
            // 
            // groupBoxMultistep
            // 
            this.groupBoxMultistep.Controls.Add(this.checkBoxMilneSimpson);
            this.groupBoxMultistep.Controls.Add(this.checkBoxAdamsBashforth);
            this.groupBoxMultistep.Controls.Add(this.checkBoxMidPoint);
            this.groupBoxMultistep.Location = new Point(202, 62);
            this.groupBoxMultistep.Name = "groupBoxMultistep";
            this.groupBoxMultistep.Size = new Size(177, 122);
            this.groupBoxMultistep.TabIndex = 11;
            this.groupBoxMultistep.TabStop = false;
            this.groupBoxMultistep.Text = "Mehrschritt-Verfahren";
            // 
            // checkBoxMilneSimpson
            // 
            this.checkBoxMilneSimpson.AutoSize = true;
            this.checkBoxMilneSimpson.Location = new Point(6, 43);
            this.checkBoxMilneSimpson.Name = "checkBoxMilneSimpson";
            this.checkBoxMilneSimpson.Size = new Size(94, 17);
            this.checkBoxMilneSimpson.TabIndex = 13;
            this.checkBoxMilneSimpson.Text = "Milne-Simpson";
            this.checkBoxMilneSimpson.UseVisualStyleBackColor = true;
            // 
            // checkBoxAdamsBashforth
            // 
            this.checkBoxAdamsBashforth.AutoSize = true;
            this.checkBoxAdamsBashforth.Location = new Point(6, 66);
            this.checkBoxAdamsBashforth.Name = "checkBoxAdamsBashforth";
            this.checkBoxAdamsBashforth.Size = new Size(106, 17);
            this.checkBoxAdamsBashforth.TabIndex = 14;
            this.checkBoxAdamsBashforth.Text = "Adams-Bashforth";
            this.checkBoxAdamsBashforth.UseVisualStyleBackColor = true;
            // 
            // checkBoxMidPoint
            // 
            this.checkBoxMidPoint.AutoSize = true;
            this.checkBoxMidPoint.Location = new Point(6, 20);
            this.checkBoxMidPoint.Name = "checkBoxMidPoint";
            this.checkBoxMidPoint.Size = new Size(114, 17);
            this.checkBoxMidPoint.TabIndex = 12;
            this.checkBoxMidPoint.Text = "Mittelpunkts-Regel";
            this.checkBoxMidPoint.UseVisualStyleBackColor = true;
            // 
            // groupBoxAddFcts
            // 
            this.groupBoxAddFcts.Controls.Add(this.dataGridViewAddFcts);
            this.groupBoxAddFcts.Controls.Add(this.checkBoxAddFcts);
            this.groupBoxAddFcts.Location = new Point(385, 62);
            this.groupBoxAddFcts.Name = "groupBoxAddFcts";
            this.groupBoxAddFcts.Size = new Size(328, 122);
            this.groupBoxAddFcts.TabIndex = 15;
            this.groupBoxAddFcts.TabStop = false;
            this.groupBoxAddFcts.Text = "Zusatzfunktionen";
            // 
            // dataGridViewAddFcts
            // 
            this.dataGridViewAddFcts.AllowUserToAddRows = false;
            this.dataGridViewAddFcts.AllowUserToDeleteRows = false;
            this.dataGridViewAddFcts.AllowUserToResizeColumns = false;
            this.dataGridViewAddFcts.AllowUserToResizeRows = false;
            this.dataGridViewAddFcts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAddFcts.Columns.AddRange(new DataGridViewColumn[] {
                this.name,
                this.visible});
            this.dataGridViewAddFcts.Location = new Point(27, 19);
            this.dataGridViewAddFcts.MultiSelect = false;
            this.dataGridViewAddFcts.Name = "dataGridViewAddFcts";
            this.dataGridViewAddFcts.RowHeadersVisible = false;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.LightSteelBlue;
            this.dataGridViewAddFcts.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.dataGridViewAddFcts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAddFcts.Size = new Size(295, 94);
            this.dataGridViewAddFcts.TabIndex = 17;
            this.dataGridViewAddFcts.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridViewAddFcts_CellEndEdit);
            this.dataGridViewAddFcts.MouseDoubleClick += new MouseEventHandler(this.dataGridViewAddFcts_MouseDoubleClick);
            // 
            // name
            // 
            this.name.HeaderText = "Name";
            this.name.MaxInputLength = 64;
            this.name.Name = "name";
            this.name.ReadOnly = true;
            this.name.Resizable = DataGridViewTriState.False;
            this.name.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.name.Width = 170;
            // 
            // visible
            // 
            this.visible.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.visible.HeaderText = "visible";
            this.visible.Name = "visible";
            this.visible.Resizable = DataGridViewTriState.False;
            // 
            // checkBoxAddFcts
            // 
            this.checkBoxAddFcts.AutoSize = true;
            this.checkBoxAddFcts.Location = new Point(6, 20);
            this.checkBoxAddFcts.MaximumSize = new Size(60, 0);
            this.checkBoxAddFcts.Name = "checkBoxAddFcts";
            this.checkBoxAddFcts.Size = new Size(15, 14);
            this.checkBoxAddFcts.TabIndex = 16;
            this.checkBoxAddFcts.UseVisualStyleBackColor = true;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new Point(12, 522);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new Size(148, 32);
            this.buttonUpdate.TabIndex = 24;
            this.buttonUpdate.Text = "berechnen";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new EventHandler(this.buttonUpdateOrExport_Click);
            // 
            // labelPlotType
            // 
            this.labelPlotType.AutoSize = true;
            this.labelPlotType.Location = new Point(474, 25);
            this.labelPlotType.Name = "labelPlotType";
            this.labelPlotType.Size = new Size(101, 13);
            this.labelPlotType.TabIndex = 4;
            this.labelPlotType.Text = "plotTypeDescription";
            // 
            // checkBoxLogScale
            // 
            this.checkBoxLogScale.AutoSize = true;
            this.checkBoxLogScale.Location = new Point(626, 24);
            this.checkBoxLogScale.Name = "checkBoxLogScale";
            this.checkBoxLogScale.Size = new Size(87, 17);
            this.checkBoxLogScale.TabIndex = 5;
            this.checkBoxLogScale.Text = "logarithmisch";
            this.checkBoxLogScale.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxExportHeaderLine);
            this.groupBox1.Controls.Add(this.buttonExport);
            this.groupBox1.Location = new Point(166, 501);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(200, 60);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Export...";
            // 
            // checkBoxExportHeaderLine
            // 
            this.checkBoxExportHeaderLine.AutoSize = true;
            this.checkBoxExportHeaderLine.Checked = true;
            this.checkBoxExportHeaderLine.CheckState = CheckState.Checked;
            this.checkBoxExportHeaderLine.Location = new Point(109, 30);
            this.checkBoxExportHeaderLine.Name = "checkBoxExportHeaderLine";
            this.checkBoxExportHeaderLine.Size = new Size(85, 17);
            this.checkBoxExportHeaderLine.TabIndex = 27;
            this.checkBoxExportHeaderLine.Text = "mit Kopfzeile";
            this.checkBoxExportHeaderLine.UseVisualStyleBackColor = true;
            // 
            // checkBoxdB
            // 
            this.checkBoxdB.AutoSize = true;
            this.checkBoxdB.Location = new Point(115, 490);
            this.checkBoxdB.Name = "checkBoxdB";
            this.checkBoxdB.Size = new Size(39, 17);
            this.checkBoxdB.TabIndex = 23;
            this.checkBoxdB.Text = "dB";
            this.checkBoxdB.UseVisualStyleBackColor = true;
            // 
            // numericUpDownDigits
            // 
            this.numericUpDownDigits.Location = new Point(18, 489);
            this.numericUpDownDigits.Maximum = new decimal(new int[] { 24, 0, 0, 0 });
            this.numericUpDownDigits.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
            this.numericUpDownDigits.Name = "numericUpDownDigits";
            this.numericUpDownDigits.Size = new Size(39, 20);
            this.numericUpDownDigits.TabIndex = 21;
            this.numericUpDownDigits.TextAlign = HorizontalAlignment.Center;
            this.numericUpDownDigits.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // labelDigits
            // 
            this.labelDigits.AutoSize = true;
            this.labelDigits.Location = new Point(63, 491);
            this.labelDigits.Name = "labelDigits";
            this.labelDigits.Size = new Size(31, 13);
            this.labelDigits.TabIndex = 22;
            this.labelDigits.Text = "digits";
            // 
            // MVFormPlotDataAndExportTable
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(725, 581);
            this.Controls.Add(this.labelDigits);
            this.Controls.Add(this.numericUpDownDigits);
            this.Controls.Add(this.checkBoxdB);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.checkBoxLogScale);
            this.Controls.Add(this.labelPlotType);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.groupBoxAddFcts);
            this.Controls.Add(this.groupBoxMultistep);
            this.Controls.Add(this.groupBoxSinglestep);
            this.Controls.Add(this.buttonDefView);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelDglName);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.dataGridView);
            this.KeyPreview = true;
            this.MaximumSize = new Size(741, 620);
            this.MinimumSize = new Size(741, 620);
            this.Name = "MVFormPlotDataAndExportTable";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Datenauswertung und -export";
            this.FormClosing += new FormClosingEventHandler(this.MVFormPlotDataAndExportTable_FormClosing);
            this.KeyDown += new KeyEventHandler(this.MVFormPlotDataAndExport_KeyDown);
            ((ISupportInitialize)(this.dataGridView)).EndInit();
            this.groupBoxSinglestep.ResumeLayout(false);
            this.groupBoxSinglestep.PerformLayout();
            this.groupBoxMultistep.ResumeLayout(false);
            this.groupBoxMultistep.PerformLayout();
            this.groupBoxAddFcts.ResumeLayout(false);
            this.groupBoxAddFcts.PerformLayout();
            ((ISupportInitialize)(this.dataGridViewAddFcts)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.numericUpDownDigits)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #region inner classes

        /// <summary>
        /// Carries one calculation from buttonUpdateOrExport_Click through the background task to
        /// its continuation. It holds the prepared plot copy, the header-line choice and
        /// calculation parameters built from the model with a new MVGraphics instance, along with
        /// the purpose, plot list, result code and error text from the base class.
        /// </summary>
        private class MVCalculationObjPassed : MVFormGraphics.MVCalculationObjPassed_Base
        {
            #region members
            public MVSinglePlot mvSp;
            public bool exportHeaderLine;
            #endregion
            #region ctor
            public MVCalculationObjPassed(MVModel pOrgModel, MVSinglePlot pt, MVCalcPurpose purposeParam) : base(purposeParam)
            {
                this.mvSp = pt;
                // Defaults to writing a header line. buttonUpdateOrExport_Click overwrites it with
                // the checkbox state.
                this.exportHeaderLine = true;
                this.mvCalcParams = new MVSinglePlot.MVCalcParams(pOrgModel, new MVGraphics());
            }
            #endregion
        }

        /// <summary>
        /// Signature used with Invoke to run a continuation on the UI thread with the finished
        /// calculation object.
        /// </summary>
        private delegate void actionWorkerResultContinueDelegate(MVCalculationObjPassed objPassed);

        #endregion
    }
}
