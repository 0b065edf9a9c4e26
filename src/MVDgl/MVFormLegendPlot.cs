/*
 * Edits the legend entry (active flag, text and integer position) of a single plot. The
 * constructor works on the object returned by getCopy, lists that plot's name in comboBoxName and
 * selects it, which fills comboBoxMethod. For an MVDglGew plot that list holds the method type
 * names, then, if there are drawable add functions, a separator and those functions, with
 * separatorIndex dividing the two parts. Picking an entry loads its legend into the fields,
 * "setzen" parses the fields and copies them into the chosen legend, and ok writes the working
 * plot into the caller's array slot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Input;
using System.Linq;

using SelvaVel;


namespace MVDgl
{

/// <summary>
/// Dialog for editing the legend entries of a plot.
/// </summary>
public class MVFormLegendPlot : System.Windows.Forms.Form
{
    /******** Member Variablen ********/
    private MVModel            pOrgModel;       // Original Model, nicht verändern!

    /// <summary>
    /// Working plot that all "setzen" edits go to; the caller only receives it through
    /// buttonOk_Click.
    /// </summary>
    private MVSinglePlot       localPlot       = null;    //lokale Kopie die verändert wird
    /// <summary>
    /// The caller's array, which must hold exactly one element; element 0 is replaced on ok.
    /// </summary>
    private MVSinglePlot[]     org_mvSp_Array;

    /// <summary>
    /// Drawable add functions in the order they follow the separator, so list entry i sits at combo
    /// index separatorIndex + 1 + i.
    /// </summary>
    private List<MVAddDglFct> localAddFctList = null;
    /// <summary>
    /// Number of method entries, which is also the separator's index; -1 when the plot is not an
    /// MVDglGew. Example: with 2 methods, indices 0 and 1 are methods, 2 is the separator and 3
    /// onward are add functions.
    /// </summary>
    private int               separatorIndex;

    /******** Member Control (UserInterface) ********/
    private bool              dialogDataChanged;
    /// <summary>
    /// Limit applied to the Greek legend text box in the constructor.
    /// </summary>
    private const int         Const_maxLegendTextLength = 32;

    ///////////////////////////////////////////////////////////

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonSet;
    private System.Windows.Forms.ComboBox comboBoxName;
    private System.Windows.Forms.Label labelText;
    private System.Windows.Forms.Label labelPlot;
    private System.Windows.Forms.Label labelActive;
    private System.Windows.Forms.CheckBox checkBoxActive;
    private System.Windows.Forms.TextBox textBoxPosition;
    private System.Windows.Forms.Label labelPosition;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Integration.ElementHost elementHost1;
    private MVControlTextBoxGreek textBoxTextGreek;
    private System.Windows.Forms.ComboBox comboBoxMethod;
    private System.Windows.Forms.Label labelMethod;
    private System.Windows.Forms.Label labelAddFctType;
    private MCExpressionEval          mcExpressionEval;
    ///////////////////////////////////////////////////////////

    /// <summary>
    /// Initialisierung: Konstruktor pass all these parameters from the arrayGridPlot [0] or currentGridPlot
    /// </summary>
    public MVFormLegendPlot(object sender, MVModel pOM, MVSinglePlot[] pOSP_Array, string addFctName)
    {
        //*** Initialisierung der Komponenten des zuständigen Steuerelements (Form) ***
        InitializeComponent();
        // set Icon
        this.Icon = new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");
        // set maxLength
        this.comboBoxName.MaxLength = 48;

        //*** find the data item, referenced by items ***
        this.pOrgModel        = pOM;
        // Rejects null or any length other than 1, putting the actual length into the message.
        if (pOSP_Array == null || pOSP_Array.Length != 1) throw new Exception("Interner Fehler in den Übergabeparametern: [Array"+(pOSP_Array == null ? "=null" :".Length="+pOSP_Array.Length.ToString()+"!=1")+"]!");
        org_mvSp_Array = pOSP_Array;
        localPlot      = org_mvSp_Array[0].getCopy();
        localAddFctList = new List<MVAddDglFct>();
        separatorIndex  = -1;
        // Passed to the position parsing in getDataItem, built on the original model's scalar
        // list.
        this.mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList,null,null);

        //Ausfüllen der Greek-Symbols
        textBoxTextGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
        textBoxTextGreek.fillGreek(SelvaVel.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
        textBoxTextGreek.MaxLength = Const_maxLegendTextLength;
        // Gives F1 and Escape inside the hosted WPF text box the same handling as the form's own
        // KeyDown handler.
        textBoxTextGreek.KeyDown         += new System.Windows.Input.KeyEventHandler(greekUserControl_KeyDown);
        

        //ausfüllen der Formularfelder
        dialogDataChanged  = false;
        this.labelAddFctType.Text = string.Empty;
        // The name combo always ends up with exactly one item, so index 0 is valid here.
        this.updateComboBoxName();
        // Raises comboBoxName_SelectedIndexChanged, which rebuilds comboBoxMethod and
        // separatorIndex; the search below depends on that having happened.
        comboBoxName.SelectedIndex = 0;
        if (localPlot.isDglGew() && addFctName.Length > 0)
        {
            // Starts after the separator so only add-function entries are matched, comparing
            // against the same formatted string used when they were added.
            for(int i=separatorIndex+1; i < comboBoxMethod.Items.Count; i++)
            {
                if (string.Compare(comboBoxMethod.Items[i].ToString(), getAddFctMethodBoxString(localPlot,addFctName)) == 0)
                {
                    comboBoxMethod.SelectedIndex = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// fill the comboBoxName
    /// </summary>
    private void updateComboBoxName()
    {
        //combo box: plot sets
        this.comboBoxName.Items.Clear();
        this.comboBoxName.Items.Add(localPlot.name);
    }

    /// <summary>
    /// get a legend data item object from the form controls
    /// </summary>
    private MVLegendData getDataItem(out string rc_Str)
    {
        // Fields are read straight from the controls; a position parse error is collected in
        // rc_Str instead of stopping the read.
        MVLegendData item            = new MVLegendData();
        MVExpression.RCDouble errorCode = MVExpression.RCDouble.NO_ERROR;
        double      doubleValue;
        string      errStr           = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
        rc_Str = string.Empty;

        item.active  = this.checkBoxActive.Checked;
        item.text    = this.textBoxTextGreek.Text.Trim();
        // On failure only a line naming the error code is appended; the position assignment below
        // still runs.
        if ((errorCode=MVExpression.getDoubleFromStringWithErrorCode(this.textBoxPosition.Text, out doubleValue, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) rc_Str = rc_Str + "- Position \t- ErrorCode [" + errorCode.ToString() + "]\r\n";
        // The cast truncates, so an entry of 2.7 gives position 2.
        item.position  = (int)doubleValue;
        
        // The header is added only when at least one field failed, so an empty rc_Str means
        // success.
        if (rc_Str.Length > 0) rc_Str = errStr+rc_Str;
        return item;
    }

    private void fillData(MVLegendData mvLegend)
    {
        // With null the fields keep whatever they showed before.
        if (mvLegend == null) return;
        checkBoxActive.Checked    = mvLegend.active;
        textBoxTextGreek.Text     = mvLegend.text;
        textBoxPosition.Text      = Convert.ToString (mvLegend.position);
    }
    private bool validationCheck(out string rc_Str)
    { 
        rc_Str = string.Empty;
        // Always returns true with an empty message, so buttonSet_Click's second check never stops
        // it.
        return (rc_Str.Length == 0);
    }
    /// <summary>
    /// Appends " (AddFct)" when an add function's name equals a method type name, so both entries
    /// can be told apart in the combo. Example: an add function "Euler" beside a method "Euler" is
    /// listed as "Euler (AddFct)".
    /// </summary>
    private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName)
    { 
        if (pt.isDglGew())
        { 
            foreach(MVDglMethod addfctM in (pt as MVDglGew).mvMethodList)
            {
                if (string.Compare(addfctM.typeName, addFctName) == 0) return addFctName+" (AddFct)";
            }
        }
        return addFctName;
    }

    /********* Handle Events *********/
    private void comboBoxName_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        try
        {
            string plotResultSetName = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty; if (plotResultSetName == null) return;
            MVSinglePlot pt = this.localPlot; if (pt == null) return;
            MVLegendData mvLegend = pt.mvLegend;
            // Resets the add-function mapping before the method combo is rebuilt.
            localAddFctList.Clear();
            separatorIndex = -1;
            if (pt.isDglGew() == true)
            {
                comboBoxMethod.SelectedIndex = -1;
                comboBoxMethod.Items.Clear();
                foreach(MVDglMethod dglMethod in (pt as MVDglGew).mvMethodList)
                {
                    comboBoxMethod.Items.Add(dglMethod.typeName);
                }
                // Set before the separator is added, so it equals the method count; with no
                // drawable add functions it points just past the last item.
                separatorIndex = comboBoxMethod.Items.Count;
                if ((pt as MVDglGew).mvAddFctList.Count(X => X.isDrawable()) > 0)
                {
                    comboBoxMethod.Items.Add("--------------------");
                    foreach(MVAddDglFct adf in (pt as MVDglGew).mvAddFctList)
                    {
                        if (adf.isDrawable())
                        {
                            comboBoxMethod.Items.Add(getAddFctMethodBoxString(pt,adf.name));
                            localAddFctList.Add(adf);
                        }
                    }
                }
                // Selecting the first entry raises comboBoxMethod_SelectedIndexChanged, which
                // loads that entry's legend into the fields.
                comboBoxMethod.SelectedIndex = comboBoxMethod.Items.Count > 0 ? 0 : -1;
            }
            else
            {
                comboBoxMethod.SelectedIndex = -1;
                comboBoxMethod.Items.Clear();
                // Plots that are not MVDglGew have a single legend, their own.
                fillData(mvLegend);
            }
        }
        catch (Exception exc)
        {
            MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " +exc.Message+ " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }    
    }

    private void comboBoxMethod_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        try
        {
            string plotResultSetName = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty; if (plotResultSetName == null) return;
            MVSinglePlot pt = this.localPlot; if (pt == null) return;
            MVLegendData mvLegend = pt.mvLegend;
            // Cleared first so the type text only shows while an add function is selected.
            labelAddFctType.Text = string.Empty;
            if (pt.isDglGew())
            {
                // On the separator line the fields stay as they were.
                if (comboBoxMethod.SelectedIndex == separatorIndex) return;
                // Index -1, left after the combo is cleared, also lands here; unless a method has
                // an empty type name, Find gives null and fillData changes nothing.
                if (comboBoxMethod.SelectedIndex < separatorIndex)
                {
                    string selectedMethod = comboBoxMethod.SelectedItem?.ToString() ?? string.Empty;
                    mvLegend = (pt as MVDglGew).mvMethodList.Find(x=>string.Compare(x.typeName,selectedMethod)==0)?.mvLegend;
                }
                else
                {
                    // Maps the combo index back into localAddFctList. Example: separatorIndex 2
                    // and SelectedIndex 4 give localAddFctList[1].
                    MVAddDglFct mvAddDglFct = this.localAddFctList[comboBoxMethod.SelectedIndex-separatorIndex-1];
                    mvLegend = mvAddDglFct.mvLegend;
                    labelAddFctType.Text = mvAddDglFct.getAddFctTypeInfoString();
                }
            }
            fillData(mvLegend);
        }
        catch (Exception exc)
        {
            MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " +exc.Message+ " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }    
    }

    private void buttonSet_Click(object sender, System.EventArgs e)
    {
        try
        {
            string errStr;
            // Parses the fields first; on any parse error the message is shown and no legend is
            // touched.
            MVLegendData legendItem = getDataItem(out errStr);
            if (errStr.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n"+errStr, "Fehler");
                return;
            }
            if (!validationCheck(out errStr))
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!");
                return;
            }
            MVSinglePlot pt = this.localPlot;
            MVLegendData legend = pt?.mvLegend;
            // The comparison with true turns the nullable result into false when pt is null,
            // keeping the plot's own legend.
            if (pt?.isDglGew() == true)
            {
                if (comboBoxMethod.SelectedIndex == separatorIndex) return;
                if (comboBoxMethod.SelectedIndex < separatorIndex)
                {
                    // Looks the method up by the combo's Text, while the selection handler uses
                    // SelectedItem.
                    legend = (pt as MVDglGew).mvMethodList.Find(x=>string.Compare(x.typeName,comboBoxMethod.Text)==0)?.mvLegend;
                }
                else
                {
                    legend = this.localAddFctList[comboBoxMethod.SelectedIndex-separatorIndex-1].mvLegend;
                }
            }

            // Copies only when the values differ, so dialogDataChanged marks a real change rather
            // than a button press.
            if ((legend != null) && legendItem.isDifferentFrom(legend) == true)
            {
                legendItem.copyTo(legend);
                dialogDataChanged = true;
            }
            else if (legend == null)
            {
                // Reached when no legend could be resolved, for example a method whose lookup
                // found no match.
                MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Legenden-Auswahl erkannt werden!");
            }
        }
        catch (Exception exc)
        {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + exc.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }
    }

    private void buttonCancel_Click(object sender, System.EventArgs e)
    {
        try
        {
            // localPlot is not written back, so the caller's array keeps its original element.
            localAddFctList.Clear();
            Close();
        }
        catch (Exception exc)
        {
            MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " +exc.Message+ " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }    
    }

    /// <summary>
    /// Writes localPlot into the caller's array even when nothing was set; only DialogResult tells
    /// the caller whether any legend actually changed.
    /// </summary>
    private void buttonOk_Click(object sender, System.EventArgs e)
    {
        try
        {
            //Datenreferenz zurückschreiben an den Aufrufer
            org_mvSp_Array[0] = this.localPlot;
            localAddFctList.Clear();
            if (this.dialogDataChanged == true) this.DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception exc)
        {
            MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " +exc.Message+ " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }    
    }

    private void MVLegendForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        // With KeyPreview on, the form sees these keys first: F1 opens the help file at the
        // "Legende" keyword, and Escape runs the cancel handler.
        if (e.KeyCode == Keys.F1)
            Help.ShowHelp(this, @"MVDglHelp.chm", HelpNavigator.KeywordIndex, "Legende");
        else if (e.KeyCode == Keys.Escape)
            buttonCancel_Click(sender,null);
    }
    private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        // Uses WPF Key values because these events come from the hosted Greek text box.
        if (e.Key == Key.F1)
            Help.ShowHelp(this, @"MVDglHelp.chm", HelpNavigator.KeywordIndex, "Legende");
        else if (e.Key == Key.Escape)
            buttonCancel_Click(sender,null);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // Disposes the designer container only on an explicit dispose, not on the finalizer path.
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSet = new System.Windows.Forms.Button();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelText = new System.Windows.Forms.Label();
            this.labelPlot = new System.Windows.Forms.Label();
            this.labelActive = new System.Windows.Forms.Label();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.textBoxPosition = new System.Windows.Forms.TextBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxTextGreek = new MVDgl.MVControlTextBoxGreek();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.labelMethod = new System.Windows.Forms.Label();
            this.labelAddFctType = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(282, 253);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(160, 23);
            this.buttonOk.TabIndex = 20;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(51, 253);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(160, 23);
            this.buttonCancel.TabIndex = 19;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(380, 28);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(75, 21);
            this.buttonSet.TabIndex = 18;
            this.buttonSet.Text = "setzen";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxName.Location = new System.Drawing.Point(135, 28);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(198, 21);
            this.comboBoxName.TabIndex = 8;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(9, 58);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(31, 13);
            this.labelText.TabIndex = 14;
            this.labelText.Text = "Text:";
            // 
            // labelPlot
            // 
            this.labelPlot.AutoSize = true;
            this.labelPlot.Location = new System.Drawing.Point(42, 31);
            this.labelPlot.Name = "labelPlot";
            this.labelPlot.Size = new System.Drawing.Size(28, 13);
            this.labelPlot.TabIndex = 7;
            this.labelPlot.Text = "Plot:";
            // 
            // labelActive
            // 
            this.labelActive.AutoSize = true;
            this.labelActive.Location = new System.Drawing.Point(9, 28);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(33, 13);
            this.labelActive.TabIndex = 12;
            this.labelActive.Text = "aktiv:";
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(102, 28);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(15, 14);
            this.checkBoxActive.TabIndex = 13;
            this.checkBoxActive.UseVisualStyleBackColor = true;
            // 
            // textBoxPosition
            // 
            this.textBoxPosition.Location = new System.Drawing.Point(102, 85);
            this.textBoxPosition.MaxLength = 3;
            this.textBoxPosition.Name = "textBoxPosition";
            this.textBoxPosition.Size = new System.Drawing.Size(58, 20);
            this.textBoxPosition.TabIndex = 17;
            // 
            // labelPosition
            // 
            this.labelPosition.AutoSize = true;
            this.labelPosition.Location = new System.Drawing.Point(9, 88);
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Size = new System.Drawing.Size(47, 13);
            this.labelPosition.TabIndex = 16;
            this.labelPosition.Text = "Position:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.elementHost1);
            this.groupBox1.Controls.Add(this.labelActive);
            this.groupBox1.Controls.Add(this.labelText);
            this.groupBox1.Controls.Add(this.checkBoxActive);
            this.groupBox1.Controls.Add(this.labelPosition);
            this.groupBox1.Controls.Add(this.textBoxPosition);
            this.groupBox1.Location = new System.Drawing.Point(35, 101);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(322, 127);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Legendeneintrag";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(102, 52);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(172, 23);
            this.elementHost1.TabIndex = 15;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxTextGreek;
            // 
            // comboBoxMethod
            // 
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.Location = new System.Drawing.Point(194, 64);
            this.comboBoxMethod.MaxLength = 48;
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(139, 21);
            this.comboBoxMethod.TabIndex = 10;
            this.comboBoxMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);
            // 
            // labelMethod
            // 
            this.labelMethod.AutoSize = true;
            this.labelMethod.Location = new System.Drawing.Point(132, 67);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(56, 13);
            this.labelMethod.TabIndex = 9;
            this.labelMethod.Text = "Verfahren:";
            // 
            // labelAddFctType
            // 
            this.labelAddFctType.AutoSize = true;
            this.labelAddFctType.Location = new System.Drawing.Point(350, 67);
            this.labelAddFctType.Name = "labelAddFctType";
            this.labelAddFctType.Size = new System.Drawing.Size(67, 13);
            this.labelAddFctType.TabIndex = 21;
            this.labelAddFctType.Text = "addFct-Type";
            // 
            // MVFormLegendPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 311);
            this.Controls.Add(this.labelAddFctType);
            this.Controls.Add(this.comboBoxMethod);
            this.Controls.Add(this.labelMethod);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelPlot);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(512, 350);
            this.MinimumSize = new System.Drawing.Size(512, 350);
            this.Name = "MVFormPlotLegend";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Legende";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVLegendForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion
}
}
