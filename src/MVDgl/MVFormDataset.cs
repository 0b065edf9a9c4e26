/*
 * Dialog for editing the dataset plots of a model. The constructor copies each plot of the
 * caller's list into localPlotList, and add and delete work only on that copy. comboBoxName lists
 * datasets assigned to the model's current graphics first, then a separator, then all other
 * datasets. Selecting a name loads that dataset into the fields. "setzen" reads the fields through
 * getDataItem, evaluating column texts with mcExpressionEval, validates them and then updates or
 * adds an entry. OK writes the copies back into the caller's list, while cancel or Escape discards
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using SelvaVel;

namespace MVDgl
{
    public partial class MVFormDataset : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies the scalar list for the evaluator, the current graphics whose name orders the
        /// combo box and seeds checkedGraphicsList, and the graphics list for the graphics dialog.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// Working copies that all edits act on; the caller's list is written only in
        /// buttonOk_Click.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// Set by buttonAdd_Click and buttonDelete_Click. Only when it is true does OK close with
        /// DialogResult.OK.
        /// </summary>
        private Boolean dialogDataChanged;
        private MCExpressionEval mcExpressionEval;
        /// <summary>
        /// Graphics names for the dataset being edited. fillData replaces it on selection, and
        /// getDataItem copies it into each definition it builds.
        /// </summary>
        private List<string> checkedGraphicsList;
        //
        public MVFormDataset(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
        {
            InitializeComponent();
            this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");
            this.comboBoxName.MaxLength = 48;
            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            this.localPlotList = new List<MVSinglePlot>();
            this.dialogDataChanged = false;
            // Column texts are evaluated through this evaluator over the model's scalar list
            // rather than parsed as plain numbers.
            this.mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);
            if(this.pOrgPlotList != null)
            {
                // Each entry is copied with getCopy, and only the copies are edited in this
                // dialog.
                foreach (MVSinglePlot ccspl in pOrgPlotList)
                    this.localPlotList.Add(ccspl.getCopy());
            }

            // Default text; the designer disables this box, so the user cannot change it.
            this.textBoxSeparator.Text = "Tab/ /;";
            this.checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };
            this.updateComboBoxName();
            // Without a plot name the first entry is chosen, unless it is the separator, which
            // means no dataset belongs to the current graphics; in that case the second entry is
            // taken if there is one. Changing the selection raises
            // comboBoxName_SelectedIndexChanged, which fills the fields.
            if(this.comboBoxName.Items.Count > 0)
            {
                if ((plotName == null) || (plotName.Length == 0)) 
                {
                    if (String.Compare(this.comboBoxName.Items[0].ToString(), MVExpression.Const_ComboBoxSeparator) != 0)
                        this.comboBoxName.SelectedIndex = 0; // first item
                    else if(this.comboBoxName.Items.Count > 1)
                        this.comboBoxName.SelectedIndex = 1; // second item
                }
                else
                    this.comboBoxName.SelectedItem = plotName;
            }
            this.openFileDialogDataset.DefaultExt = "txt";
            this.openFileDialogDataset.Filter = "MVDatenreihendatei (*.txt)|*.txt|Alle Dateien (*.*)|*.*";
            this.openFileDialogDataset.CheckFileExists = true;
            this.openFileDialogDataset.Title = "Dateiauswahl";

        }
        /// <summary>
        /// Rebuilds the list and then tries to reselect the previous item by value. With dataset A
        /// in the current graphics and B not, the items are A, separator, B. After A is deleted,
        /// the old selection is no longer in the list.
        /// </summary>
        private void updateComboBoxName()
        {
            String selectedItem = (String)this.comboBoxName.SelectedItem;
            this.comboBoxName.Items.Clear();
            foreach (MVSinglePlot splPl in this.localPlotList)
            {
                if(splPl.isDataset() && splPl.mvGraphicNamesList.Contains<string>(this.pOrgModel.mvGraphics.name))
                    this.comboBoxName.Items.Add(splPl.name);
            }
            this.comboBoxName.Items.Add(MVExpression.Const_ComboBoxSeparator);
            foreach (MVSinglePlot splPl in this.localPlotList)
            {
                if (splPl.isDataset() && !splPl.mvGraphicNamesList.Contains<string>(this.pOrgModel.mvGraphics.name))
                    this.comboBoxName.Items.Add(splPl.name);
            }

            if (selectedItem != null)
                this.comboBoxName.SelectedItem=selectedItem;
        }
        /// <summary>
        /// Copies a stored definition into the controls. checkedGraphicsList gets a new list, so
        /// edits to it leave the stored dataset's list unchanged.
        /// </summary>
        private void fillData(MVDatasetDefinition mvDatasetDef)
        {
            this.textBoxFilename.Text = mvDatasetDef.path;
            this.textBoxSeparator.Text = mvDatasetDef.separator;
            this.textBoxColumns.Text = mvDatasetDef.total_columns.ToString();
            this.textBoxXColumn.Text = mvDatasetDef.x_column.ToString();
            this.textBoxYColumn.Text = mvDatasetDef.y_column.ToString();
            this.checkBoxVisible.Checked = mvDatasetDef.visible;
            this.checkedGraphicsList = new List<string>(mvDatasetDef.mvGraphicNamesList);
        }
        /// <summary>
        /// Reads the controls into a new definition without checking ranges. A column text that
        /// fails getDoubleFromStringWithErrorCode adds a line with the code name and leaves that
        /// column at 0, since the out value is 0.0 on failure. The int cast truncates, so 2.9
        /// becomes 2. rc_Str is empty exactly when every field was read; otherwise the heading is
        /// put in front.
        /// </summary>
        private MVDatasetDefinition getDataItem(out string rc_Str)
        {
            MVDatasetDefinition mvDatasetDef = new MVDatasetDefinition();
            Double d_value;
            const string strErrorBasis = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            MVExpression.RCDouble rcValue;
            
            rc_Str = String.Empty;
            mvDatasetDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
            mvDatasetDef.path = this.textBoxFilename.Text;
            if((rcValue=MVExpression.getDoubleFromStringWithErrorCode(this.textBoxColumns.Text, out d_value, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
            {
                rc_Str += "- gesamte Spaltenzahl \t- ErrorCode [" + rcValue.ToString() +"]\r\n";
            }
            mvDatasetDef.total_columns = (int)d_value;

            if ((rcValue = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxXColumn.Text, out d_value, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
            {
                rc_Str += "- x-Spalte \t\t- ErrorCode [" + rcValue.ToString() + "]\r\n";
            }
            mvDatasetDef.x_column = (int)d_value;

            if ((rcValue = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxYColumn.Text, out d_value, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
            {
                rc_Str += "- y-Spalte \t\t- ErrorCode [" + rcValue.ToString() + "]\r\n";
            }
            mvDatasetDef.y_column = (int)d_value;

            mvDatasetDef.visible = this.checkBoxVisible.Checked;
            mvDatasetDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);
            
            if (rc_Str.Length > 0)
                rc_Str = strErrorBasis + rc_Str;

            return mvDatasetDef;
        }
        /// <summary>
        /// Collects every failed rule instead of stopping at the first, shows them in one message
        /// box and returns true only when none failed. For example, total 0, x 1 and y 1 give the
        /// below-1 line plus both larger-than-total lines.
        /// </summary>
        private bool validationCheck(MVDatasetDefinition mvDatasetDef, out string rc_Str)
        {
            rc_Str = String.Empty;
            MVExpression.isValidPlotName(mvDatasetDef.name, ref rc_Str);

            if (mvDatasetDef.path.Length == 0)
                rc_Str += "- Fehlender Dateiname or -pfad!\r\n";
            if (mvDatasetDef.separator.Length == 0)
                rc_Str += "- Fehlender Separator!\r\n";
            if(mvDatasetDef.x_column < 1 || mvDatasetDef.y_column < 1 || mvDatasetDef.total_columns < 1)
                rc_Str += "- Ein Spaltenwert kleiner als 1!\r\n";
            if (mvDatasetDef.x_column > mvDatasetDef.total_columns)
                rc_Str += "- x-Spaltenwert größer als Gesamtspaltenzahl!\r\n";
            if (mvDatasetDef.y_column > mvDatasetDef.total_columns)
                rc_Str += "- y-Spaltenwert größer als Gesamtspaltenzahl!\r\n";
            if (mvDatasetDef.mvGraphicNamesList == null)
                rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";




            if (rc_Str.Length > 0)
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler" );
            return rc_Str.Length == 0;
        }
        /// <summary>
        /// Looks the selected name up among datasets only and loads it. Selecting the separator
        /// does nothing. A null selection is looked up as an empty name, which matches no dataset.
        /// </summary>
        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string cbItemStr = (this.comboBoxName.SelectedItem == null) ? string.Empty : this.comboBoxName.SelectedItem.ToString();
                MVDatasetDefinition dDef = (MVDatasetDefinition)(this.localPlotList.Find(x => String.Compare(x.name, cbItemStr) == 0 && x.isDataset()));

                if (dDef != null)
                    this.fillData(dDef);
                else if (String.Compare(cbItemStr, MVExpression.Const_ComboBoxSeparator) != 0)
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);


            }

        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.openFileDialogDataset.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    this.textBoxFilename.Text = this.openFileDialogDataset.FileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }

        }

        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                // The same checkedGraphicsList instance is handed over, so whatever the graphics
                // dialog leaves in it is what the next getDataItem copies.
                string str = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
                MVFormPlotGraphics cFrm = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, str,this.checkedGraphicsList);
                cFrm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);


            }

        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            try
            {

                if (this.comboBoxName.SelectedItem != null)
                {
                    string selItem = this.comboBoxName.SelectedItem.ToString();
                    // List.Remove matches entries through MVSinglePlot's Equals against this new
                    // instance built from the name; if no entry matches, the list stays unchanged.
                    this.localPlotList.Remove(new MVSinglePlot(selItem));
                    this.updateComboBoxName();
                    this.dialogDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);


            }

        }
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            MVDatasetDefinition mvDatasetDef;
            MVSinglePlot cSp = null;
            try
            {
                string errorStr;


                mvDatasetDef = this.getDataItem(out errorStr);

                // Read errors are shown and end the handler here, before validationCheck runs.
                if (errorStr.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\n\r\n" + errorStr, "Fehler");
                    return;
                }

                if (this.validationCheck(mvDatasetDef, out errorStr))
                {
                    // Finds any plot with this name, not only datasets.
                    cSp=this.localPlotList.Find(x => String.Compare(x.name, mvDatasetDef.name) == 0);
                    // An existing dataset keeps its pen and legend. They are copied into the new
                    // definition, which is then copied onto the stored object, so the entry keeps
                    // its place in the list.
                    if (cSp !=null && cSp.isDataset())
                    {
                        cSp.mvPen.copyTo(mvDatasetDef.mvPen);
                        cSp.mvLegend.copyTo(mvDatasetDef.mvLegend);
                        mvDatasetDef.copyTo((MVDatasetDefinition)cSp);
                    }
                    else
                    {
                        // A non-dataset plot with the same name is replaced. Because that frees a
                        // slot, the maximum count is checked only for a brand-new name.
                        if (cSp != null)
                        {
                            this.localPlotList.Remove(cSp);
                        }
                        else if (this.localPlotList.Count >= MVModel.Const_MaxPlotsCount)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount.ToString() + "] von Plots ist bereits erreicht! Die Datenreihe kann nicht in die Liste aufgenommen werden!", "Hinweis", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
                            return;
                        }
                        
                        // A new or replacing dataset is assigned only to the current graphics,
                        // whatever was picked in the graphics dialog, and checkedGraphicsList is
                        // reset to match.
                        this.checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };
                        mvDatasetDef.mvGraphicNamesList = new List<string>(this.checkedGraphicsList);
                        this.localPlotList.Add(mvDatasetDef);
                    }
                    this.updateComboBoxName();
                    this.dialogDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\nMessage: [" + ex.Message + "]", "Fehler", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }

        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Discards the working copies. The caller's list stays as it was, and DialogResult
                // is not set here.
                this.localPlotList.Clear();
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);

            }

        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Replaces the caller's list contents with the working entries, so the caller then
                // holds these objects. DialogResult.OK is set only if something was added or
                // deleted.
                this.pOrgPlotList.Clear();
                foreach (MVSinglePlot ccspl in this.localPlotList)
                    this.pOrgPlotList.Add(ccspl);
                this.localPlotList.Clear();
                if(this.dialogDataChanged)
                    this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        private void MVDatasetForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview, set in the designer, lets the form see F1 and Escape before the focused
            // control does. Escape takes the same path as the cancel button.
            if (e.KeyCode == Keys.F1)
            {
                System.Windows.Forms.Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Datenreihen");
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                buttonCancel_Click(sender, null);
        }

    }
}
