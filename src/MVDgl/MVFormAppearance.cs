using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace MVDgl {
  public class MVFormAppearance: Form {
    private MVModel pOrgModel;
    private List<MVSinglePlot> localPlotList;
    private List<MVSinglePlot> pOrgPlotList;
    //
    //      MVAddDglFct - add method for grafic rendering, related to aDgl or oDgl
    //
    private List<MVAddDglFct> localAddFctList;
    private int separatorIndex;
    //
    private SelvaVel.MCExpressionEval mcExpressionEval;
    private bool dialogDataChanged;
    /// <summary>
    /// Pairs the text shown in the style box with its DashStyle. The box index is the index into
    /// plotStyle.
    /// </summary>
    public class MVComboDashStyle {
      public string name;
      public DashStyle dashStyle;
      public MVComboDashStyle(string v, DashStyle s) {
        name=v;
        dashStyle=s;
      }
    }
    /// <summary>
    /// Pairs the text shown in the curve box with its curve style. The box index is the index into
    /// plotCurve.
    /// </summary>
    public class MVComboCurveStyle {
      public string name;
      public MVPen.MVCurveStyle curveStyle;
      public MVComboCurveStyle(string v, MVPen.MVCurveStyle s) {
        name=v;
        curveStyle=s;
      }
    }
    /// <summary>
    /// The box index is used directly as an index into these arrays, so the order of the items
    /// added to each box must match the order here.
    /// </summary>
    public static readonly string[] plotColors=
                   { "Black", "Blue", "LightBlue", "Green", "LightGreen", "Red", "OrangeRed","DarkGray"};
    public static readonly MVComboDashStyle[] plotStyle=
                   { new MVComboDashStyle("solid", DashStyle.Solid),
                     new MVComboDashStyle("dash", DashStyle.Dash),
                     new MVComboDashStyle("dot", DashStyle.Dot)
                     };
    public static readonly MVComboCurveStyle[] plotCurve=
                   { new MVComboCurveStyle("linear", MVPen.MVCurveStyle.MVLINEAR),
                     new MVComboCurveStyle("stairs", MVPen.MVCurveStyle.MVSTAIRS),
                     new MVComboCurveStyle("crosses", MVPen.MVCurveStyle.MVCROSSES),
                     new MVComboCurveStyle("circles", MVPen.MVCurveStyle.MVCIRCLES),
                     new MVComboCurveStyle("bars vertical", MVPen.MVCurveStyle.MVBARS_VERTICAL)
                     };
    /// <summary>
    /// the creator/constructor, performes changes on a copy of the relevant
    /// mv-lists and copies the final changes back to the original lists
    /// </summary>
    /// <param name="sender">the sender of the form/dialog</param>
    /// <param name="pOM">the original model, containing the org-lists</param>
    public MVFormAppearance(object sender, MVModel pOM) {
      // Required for Windows Form Designer support
      InitializeComponent();
      Icon=new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");
      this.comboBoxName.MaxLength=48;
      // store original data
      pOrgModel=pOM;
      pOrgPlotList=pOrgModel.mvSinglePlotList;
      // copy original data and store to local lists
      localPlotList=new List<MVSinglePlot>();
      localAddFctList=new List<MVAddDglFct>();
      //
      separatorIndex=-1;      // separator, for grouping methods and additional-fcts
      // some common resources
      mcExpressionEval=new SelvaVel.MCExpressionEval(pOrgModel.mcScalarList, null, null);
      // indicator that dialog data were changed
      dialogDataChanged=false;
      // make a copy of the plot list to achieve undo functionality if the user cancels the dialog
      if(pOrgPlotList!=null) {
        // Every plot is copied, so Set changes only the copies until OK commits them.
        foreach(MVSinglePlot sp in pOrgPlotList) {
          localPlotList.Add(sp.getCopy());
        }
      }
      // load available colors into the style color combo box
      for(int i=0; i<plotColors.Length; ++i) {
        comboBoxColor.Items.Add(plotColors[i]);
      }
      // load available styles into the style combo box
      for(int i=0; i<plotStyle.Length; ++i) {
        comboBoxStyle.Items.Add(plotStyle[i].name);
      }
      // the same for the curves
      for(int i=0; i<plotCurve.Length; ++i) {
        comboBoxCurve.Items.Add(plotCurve[i].name);
      }
      // initial clear the info string of add-fct. method that works for it
      labelAddFctType.Text=string.Empty;
      // create and init the combo box with plot names
      updateComboBoxName();
      // if the first entry is the separator make the second entry the default:
      if(this.comboBoxName.Items.Count>0) {
        // This literal must match the separator string written by updateComboBoxName. When no plot
        // belongs to the current graphics, the separator is item 0 and the first real plot is item
        // 1.
        if(string.Compare(this.comboBoxName.Items[0].ToString(), "--------------------")!=0) {
          this.comboBoxName.SelectedIndex=0;
        } else {
          if(this.comboBoxName.Items.Count>1) {
            this.comboBoxName.SelectedIndex=1;
          }
        }
      }
    }
    /// <summary>
    /// updates the combo box with plot names, the plots of the current graphics
    /// first, followed by a separator and the remaining plots
    /// </summary>
    void updateComboBoxName() {
      // Remember the selection so it survives the refill. If the remembered name is no longer in
      // the list, the box ends up with nothing selected.
      string mem=(string)this.comboBoxName.SelectedItem;
      // the combo box will be refilled
      this.comboBoxName.Items.Clear();
      foreach(MVSinglePlot sPl in localPlotList) {
        // Plots attached to the current graphics are listed first, then the separator, then all
        // others. The same separator therefore always divides the two groups.
        if(sPl.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {
          this.comboBoxName.Items.Add(sPl.name);
        }
      }
      this.comboBoxName.Items.Add("--------------------");
      foreach(MVSinglePlot sPl in localPlotList) {
        if(!sPl.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {
          this.comboBoxName.Items.Add(sPl.name);
        }
      }
      this.comboBoxName.SelectedItem=mem;
    }
    /// <summary>
    /// fills the method box related to the selected plot
    /// </summary>
    private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e) {
      // Any exception here is shown to the user instead of ending the dialog.
      try {                       // all separate try catch blocks for the various
        // get the selected element from the combo box
        string name=comboBoxName.SelectedItem?.ToString()??string.Empty;
        // search the appropriate data element
        MVSinglePlot sP=localPlotList.Find(x => string.Compare(x.name, name)==0);
        if(sP==null)
          return;
        MVPen pen=sP.mvPen;
        // clear the handled index and list objects
        localAddFctList.Clear();
        separatorIndex=-1;
        // if name is a differential equation
        if(sP.isDglSysGew()) {
          this.labelMethod.Text="Funktion:";
          // The selection is reset before clearing, so the method handler does not run against the
          // old items.
          this.comboBoxMethod.SelectedIndex=-1;
          this.comboBoxMethod.Items.Clear();
          MVDglSysGew sGew=(MVDglSysGew)sP;
          // init the method list box, first with equation intern functions
          foreach(MVDglSysGew.MVDglSysFct df in sGew.mvDglSysFctList) {
            comboBoxMethod.Items.Add(df.name);
          }
          // store the real number of intern functions as separator
          separatorIndex=comboBoxMethod.Items.Count;
          // count the drawable methods in the gew's addFctList
          int mC=sGew.mvAddFctList.Count((MVAddDglFct mF) => mF.isDrawable());
          // The separator is only added when at least one add-fct is drawable. localAddFctList
          // therefore holds exactly the drawable add-fcts, in box order.
          if(mC>0) {     // only if it exists at least one drawable method
            // with a separator in between:
            comboBoxMethod.Items.Add("--------------------");
            // then followed by all the add-methods
            foreach(MVAddDglFct mF in sGew.mvAddFctList) {
              if(mF.isDrawable()) {     // only if it's drawable (Graphic or GraphicVector)
                // A "(AddFct)" suffix is added when the name matches an intern function or method,
                // so both entries stay distinguishable in the box.
                comboBoxMethod.Items.Add(getAddFctMethodBoxString(sP, mF.name));
                localAddFctList.Add(mF);
              }
            }
          }
          // if a possible setting exists the box will be filled, otherwise
          // the pen values
          if(comboBoxMethod.Items.Count>0) {
            // Selecting index 0 fires the method handler, which fills the pen fields for the first
            // entry.
            comboBoxMethod.SelectedIndex=0;
          } else {
            comboBoxMethod.SelectedIndex=-1;
          }
          return;
        }
        // if name is a 1dof or 1DofMat
        if(sP.isDglGew()) {
          this.labelMethod.Text="Verfahren:";
          this.comboBoxMethod.SelectedIndex=-1;
          this.comboBoxMethod.Items.Clear();
          MVDglGew div1D=(MVDglGew)sP;
          foreach(MVDglMethod divM in div1D.mvMethodList) {
            comboBoxMethod.Items.Add(divM.typeName);
          }
          // store the real number of intern functions as separator
          separatorIndex=comboBoxMethod.Items.Count;
          // count the drawable methods in the gew's addFctList
          int mC=div1D.mvAddFctList.Count((MVAddDglFct mF) => mF.isDrawable());
          if(mC>0) {     // only if there are drawable methods
            // with a separator between the two groups
            comboBoxMethod.Items.Add("--------------------");
            // followed by all the add-methods
            foreach(MVAddDglFct mF in div1D.mvAddFctList) {
              if(mF.isDrawable()) {     // only if it's drawable (Graphic or GraphicVector)
                comboBoxMethod.Items.Add(getAddFctMethodBoxString(sP, mF.name));
                localAddFctList.Add(mF);
              }
            }
          }
          // open the combo box at the first element
          // if a possible setting exists the box will be filled, otherwise
          // the pen values
          if(comboBoxMethod.Items.Count>0) {
            comboBoxMethod.SelectedIndex=0;
          } else {
            comboBoxMethod.SelectedIndex=-1;
          }
          return;
        }
        // no possible sub-data item from sP, use the pen of single Plot
        // disable the method box and fill with values related to the single plot pen
        this.labelMethod.Text="Verfahren:";
        this.comboBoxMethod.SelectedIndex=-1;
        this.comboBoxMethod.Items.Clear();
        // A plot without methods or functions shows its own pen, with the method box left empty.
        fillData(pen);
      } catch(Exception ex) {
        MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\n"+
                    "Message: [ "+ex.Message+" ]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
      }
    }

    private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e) {
      try {
        // get the selected element from the combo box
        string name=comboBoxName.SelectedItem?.ToString()??string.Empty;
        // search the appropriate data element
        MVSinglePlot sP=localPlotList.Find(x => string.Compare(x.name, name)==0);
        if(sP==null)
          return;
        MVPen pen=sP.mvPen;
        //
        // handle the empty label for possible type of add-fct
        labelAddFctType.Text=string.Empty;

        // if the Plot is a dgl system
        if(sP.isDglSysGew()) {
          // Selecting the separator does not change the pen fields.
          if(comboBoxMethod.SelectedIndex==separatorIndex) {
            return;                 // the separator was selected, ignore it
          }
          MVDglSysGew sGew=(MVDglSysGew)sP;
          // depending on the index that is selected
          if(comboBoxMethod.SelectedIndex<separatorIndex) {
            string methodName=comboBoxMethod.SelectedItem?.ToString()??string.Empty;
            // search the appropriate data element
            MVDglSysGew.MVDglSysFct sF=sGew.mvDglSysFctList.Find((MVDglSysGew.MVDglSysFct x) => string.Compare(x.name, methodName)==0);
            pen=sF?.mvPen;
          } else {    // is one of the add-methods
            // Add-fct entries sit one slot after the separator, so combo index separatorIndex+1+k
            // maps to localAddFctList[k]. Example: 3 intern entries give separatorIndex=3, the
            // separator at index 3 and the first add-fct at 4, so 4-3-1=0.
            MVAddDglFct aF=localAddFctList[comboBoxMethod.SelectedIndex-separatorIndex-1];
            pen=aF.mvPen;
            labelAddFctType.Text=aF.getAddFctTypeInfoString();
          }
        }
        // if the Plot is a dgl with 1 DOF or 1DofMat
        else if(sP.isDglGew()) {
          if(comboBoxMethod.SelectedIndex==separatorIndex) {
            return;                 // the separator was selected, ignore it
          }
          MVDglGew div1D=(MVDglGew)sP;
          // depending on the index that is selected
          if(comboBoxMethod.SelectedIndex<separatorIndex) {
            string typeName=comboBoxMethod.SelectedItem?.ToString()??string.Empty;
            MVDglMethod m=div1D.mvMethodList.Find((MVDglMethod x) => string.Compare(x.typeName, typeName)==0);
            pen=m?.mvPen;
          } else {    // is one of the add-methods
            MVAddDglFct aF=localAddFctList[comboBoxMethod.SelectedIndex-separatorIndex-1];
            pen=aF.mvPen;
            labelAddFctType.Text=aF.getAddFctTypeInfoString();
          }
        }
        // fill the boxes
        fillData(pen);
      } catch(Exception ex) {
        MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\n"+
                    "Message: [ "+ex.Message+" ]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
      }
    }

    // data of a pen will be filled into the gui data fields
    private void fillData(MVPen mvPen) {
      // A null pen, for example when no function or method matched the name, leaves the fields
      // unchanged.
      if(mvPen==null) {
        return;
      }
      int colorIndex=-1;
      int styleIndex=-1;
      int curveIndex=-1;
      // loop through color, style and curve list to find index (the order is relevant)
      for(int i=0; i<plotColors.Length; ++i) {
        if(string.Compare(plotColors[i], mvPen.color)==0) {
          colorIndex=i;
        }
      }
      for(int i=0; i<plotStyle.Length; ++i) {
        if(plotStyle[i].dashStyle==mvPen.dashStyle) {
          styleIndex=i;
        }
      }
      for(int i=0; i<plotCurve.Length; ++i) {
        if(plotCurve[i].curveStyle==mvPen.curveStyle) {
          curveIndex=i;
        }
      }
      this.comboBoxColor.SelectedIndex=colorIndex;
      this.comboBoxStyle.SelectedIndex=styleIndex;
      this.comboBoxCurve.SelectedIndex=curveIndex;
      // Formatted with the application's culture, so it reads back through the same evaluator.
      this.textBoxWidth.Text=mvPen.width.ToString(SelvaVel.MCOptions.getMainOptionElement().cultureProvider);
    }

    private MVPen getDataItem(out string rc_Str) {
      MVPen pen=new MVPen();
      string s_Str="";
      s_Str+="Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
      rc_Str=string.Empty;
      // This indexes the style tables directly, so it relies on validationCheck having rejected
      // any box left at -1.
      pen.color=plotColors[this.comboBoxColor.SelectedIndex];
      pen.dashStyle=plotStyle[this.comboBoxStyle.SelectedIndex].dashStyle;
      pen.curveStyle=plotCurve[this.comboBoxCurve.SelectedIndex].curveStyle;
      double d_val;
      MVExpression.getDoubleFromStringWithErrorCode(textBoxWidth.Text, out d_val, mcExpressionEval);
      pen.width=(float)d_val;
      // if message-result-string is not empty
      if(rc_Str.Length>0) {
        rc_Str=s_Str+rc_Str;
      }
      return pen;
    }
    public const float MIN_LINEWIDTH=0.0F;
    public const float MAX_LINEWIDTH=25.0F;
    private Label labelPlot;
    private Label labelColor;
    private Label labelStyle;
    private Label labelCurve;
    private Label labelWidth;
    private ComboBox comboBoxName;
    private ComboBox comboBoxColor;
    private ComboBox comboBoxStyle;
    private ComboBox comboBoxCurve;
    private TextBox textBoxWidth;
    private Button buttonSet;
    private Button buttonCancel;
    private Button buttonOk;
    private Label labelMethod;
    private ComboBox comboBoxMethod;
    private Label labelAddFctType;

    private bool validationCheck(out string rc_Str) {
      rc_Str=string.Empty;
      //
      // check validation of entries
      //
      // check for the right choosen color
      if(this.comboBoxColor.SelectedIndex<0) {
        rc_Str+="- Keine gültige Farbe!\r\n";
      }
      // check for the right choosen style
      if(this.comboBoxStyle.SelectedIndex<0) {
        rc_Str+="- Kein gültiger Stil!\r\n";
      }
      // check for the right choosen curve style
      if(this.comboBoxCurve.SelectedIndex<0) {
        rc_Str+="- Kein gültiger Kurventyp!\r\n";
      }
      MVExpression.RCDouble rcD;
      double d_val;
      // The width is parsed through the expression evaluator with the model's scalar list, so it
      // may be an expression rather than a literal.
      if((rcD=MVExpression.getDoubleFromStringWithErrorCode(textBoxWidth.Text, out d_val, mcExpressionEval))!=MVExpression.RCDouble.NO_ERROR) {
        rc_Str+="- Formatfehler bei der Breite! \t- ErrorCode ["+rcD.ToString()+"]\r\n";
      }
      float f_val=(float)d_val;
      // check for the right setting of the line width
      if(f_val<MIN_LINEWIDTH||f_val>MAX_LINEWIDTH) {
        rc_Str+="- Breite nicht im gültigen Bereich ["+MIN_LINEWIDTH.ToString()+", "+MAX_LINEWIDTH.ToString()+"]!\r\n";
      }
      // return false if errors occur
      return rc_Str.Length==0;
    }
    /// <summary>
    /// Returns the name unchanged unless it collides with an intern function or method name of the
    /// plot.
    /// </summary>
    private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName) {
      if(pt.isDglSysGew()) {
        foreach(MVDglSysGew.MVDglSysFct sF in ((MVDglSysGew)pt).mvDglSysFctList) {
          if(string.Compare(sF.name, addFctName)==0) {
            return addFctName+" (AddFct)";
          }
        }
      } else if(pt.isDglGew()) {
        foreach(MVDglMethod m in ((MVDglGew)pt).mvMethodList) {
          if(string.Compare(m.typeName, addFctName)==0) {
            return addFctName+" (AddFct)";
          }
        }
      }
      return addFctName;
    }
    /// <summary>
    /// sets new pen for the plot element
    /// </summary>
    private void buttonSet_Click(object sender, EventArgs e) {
      try {
        // With only one item, the box holds just the separator and there are no plots to set.
        if(this.comboBoxName.Items.Count==1) {
          return;
        }
        string msg;
        // check validation of entries
        if(!validationCheck(out msg)) {
          MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n"+msg);
          return;
        }
        // read the data from the dialog
        MVPen mvCheckPen=getDataItem(out msg);
        if(msg.Length>0) {
          MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n"+msg, "Fehler");
          return;
        }
        //
        MVDglMethod method=null;
        // compare the selected pen with the pen in the local list
        MVSinglePlot sP=localPlotList.Find(x => string.Compare(x.name, this.comboBoxName.Text)==0);
        MVPen mvPen=sP?.mvPen;
        // get a ptr to the addFct at that combo-box position that matches the selected fct
        if(sP?.isDglSysGew()==true) {
          MVDglSysGew sGew=(MVDglSysGew)sP;
          if(comboBoxMethod.SelectedIndex==separatorIndex) {
            return;                 // the separator was selected, ignore it
          }
          if(comboBoxMethod.SelectedIndex<separatorIndex) {
            string methodName=comboBoxMethod.Text;
            // search the appropriate data element
            MVDglSysGew.MVDglSysFct sF=sGew.mvDglSysFctList.Find(x => string.Compare(x.name, methodName)==0);
            mvPen=sF?.mvPen;
          } else {    // is one of the add-methods
            MVAddDglFct aF=localAddFctList[comboBoxMethod.SelectedIndex-separatorIndex-1];
            mvPen=aF.mvPen;
          }
        } else if(sP?.isDglGew()==true) {
          MVDglGew div1D=(MVDglGew)sP;
          if(comboBoxMethod.SelectedIndex==separatorIndex) {
            return;                 // the separator was selected, ignore it
          }
          if(comboBoxMethod.SelectedIndex<separatorIndex) {
            string methodName=comboBoxMethod.Text;
            // search the appropriate data element
            MVDglMethod m=div1D.mvMethodList.Find(x => string.Compare(x.typeName, methodName)==0);
            method=m;
            mvPen=m?.mvPen;
          } else {    // is one of the add-methods
            MVAddDglFct aF=localAddFctList[comboBoxMethod.SelectedIndex-separatorIndex-1];
            mvPen=aF.mvPen;
          }
        }
        // A direction-field method is always drawn linear, whatever curve type the user picked.
        if(method!=null&&method.mvMethodType==MVDglMethod.MVMethodType.DIRECTION_FIELD) {
          mvCheckPen.curveStyle=MVPen.MVCurveStyle.MVLINEAR;
        }
        // if data was changed in the combo box, set the pen values
        if((mvPen!=null)&&mvCheckPen.isDifferentFrom(mvPen)) {
          //
          // copies whole structure
          //
          mvCheckPen.copyTo(mvPen);
          dialogDataChanged=true;
        } else if(mvPen==null) {
          MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Zeichenstil-Auswahl erkannt werden!");
        }
      } catch(Exception ex) {
        MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\nMessage: ["+ex.Message+"]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
      }
    }
    private void buttonCancel_Click(object sender, EventArgs e) {
      try {
        // undo all done until now
        localPlotList.Clear();
        localAddFctList.Clear();
        Close();
      } catch(Exception ex) {
        MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\n"+
                    "Message: [ "+ex.Message+" ]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
      }
    }


    private void buttonOk_Click(object sender, EventArgs e) {
      try {
        // take all changes from local copy lists
        pOrgPlotList.Clear();
        foreach(MVSinglePlot sPl in localPlotList) {
          pOrgPlotList.Add(sPl);
        }
        localPlotList.Clear();
        localAddFctList.Clear();
        // indicate that any data was changed and refresh graphics after closing
        if(dialogDataChanged) {
          // OK is only reported when at least one pen was set; otherwise DialogResult keeps its
          // default value.
          DialogResult=DialogResult.OK;
        }
        Close();
      } catch(Exception ex) {
        MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\n"+
                    "Message: [ "+ex.Message+" ]\r\n",
                    "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
      }
    }
    private void MVAppearanceForm_KeyDown(object sender, KeyEventArgs e) {
      if(e.KeyCode==Keys.F1) {  // show help
        Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Zeichenstile");
      } else if(e.KeyCode==Keys.Escape) {
        // Escape takes the same path as the cancel button. The event args are unused there, so
        // null is passed.
        this.buttonCancel_Click(sender, null);
      }
    }
    /// <summary>
    /// The container that holds the components used with the <see cref="Form"/>.
    /// </summary>
    /// <remarks>If not <c>null</c> it contains all components being used with the form.
    /// Thus, this container takes care of the disposal of all components.</remarks>
    private System.ComponentModel.IContainer components=null;

    /// <summary>
    /// Clean up any resources being used.
    /// Dispose of all used components in the components container.
    /// </summary>
    /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
    /// Passes this parameter to its base class to handle disposing of the unmanaged resources.</param>
    protected override void Dispose(bool disposing) {
      if(disposing&&(components!=null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Windows Form Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.labelPlot=new System.Windows.Forms.Label();
      this.labelColor=new System.Windows.Forms.Label();
      this.labelStyle=new System.Windows.Forms.Label();
      this.labelCurve=new System.Windows.Forms.Label();
      this.labelWidth=new System.Windows.Forms.Label();
      this.comboBoxName=new System.Windows.Forms.ComboBox();
      this.comboBoxColor=new System.Windows.Forms.ComboBox();
      this.comboBoxStyle=new System.Windows.Forms.ComboBox();
      this.comboBoxCurve=new System.Windows.Forms.ComboBox();
      this.textBoxWidth=new System.Windows.Forms.TextBox();
      this.buttonSet=new System.Windows.Forms.Button();
      this.buttonCancel=new System.Windows.Forms.Button();
      this.buttonOk=new System.Windows.Forms.Button();
      this.labelMethod=new System.Windows.Forms.Label();
      this.comboBoxMethod=new System.Windows.Forms.ComboBox();
      this.labelAddFctType=new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // labelPlot
      // 
      this.labelPlot.AutoSize=true;
      this.labelPlot.Location=new System.Drawing.Point(39, 43);
      this.labelPlot.Name="labelPlot";
      this.labelPlot.Size=new System.Drawing.Size(28, 13);
      this.labelPlot.TabIndex=0;
      this.labelPlot.Text="Plot:";
      // 
      // labelColor
      // 
      this.labelColor.AutoSize=true;
      this.labelColor.Location=new System.Drawing.Point(39, 133);
      this.labelColor.Name="labelColor";
      this.labelColor.Size=new System.Drawing.Size(37, 13);
      this.labelColor.TabIndex=4;
      this.labelColor.Text="Farbe:";
      // 
      // labelStyle
      // 
      this.labelStyle.AutoSize=true;
      this.labelStyle.Location=new System.Drawing.Point(39, 169);
      this.labelStyle.Name="labelStyle";
      this.labelStyle.Size=new System.Drawing.Size(24, 13);
      this.labelStyle.TabIndex=6;
      this.labelStyle.Text="Stil:";
      // 
      // labelCurve
      // 
      this.labelCurve.AutoSize=true;
      this.labelCurve.Location=new System.Drawing.Point(39, 205);
      this.labelCurve.Name="labelCurve";
      this.labelCurve.Size=new System.Drawing.Size(38, 13);
      this.labelCurve.TabIndex=8;
      this.labelCurve.Text="Kurve:";
      // 
      // labelWidth
      // 
      this.labelWidth.AutoSize=true;
      this.labelWidth.Location=new System.Drawing.Point(39, 241);
      this.labelWidth.Name="labelWidth";
      this.labelWidth.Size=new System.Drawing.Size(37, 13);
      this.labelWidth.TabIndex=10;
      this.labelWidth.Text="Breite:";
      // 
      // comboBoxName
      // 
      this.comboBoxName.FormattingEnabled=true;
      this.comboBoxName.ImeMode=System.Windows.Forms.ImeMode.NoControl;
      this.comboBoxName.Location=new System.Drawing.Point(132, 40);
      this.comboBoxName.MaxLength=48;
      this.comboBoxName.Name="comboBoxName";
      this.comboBoxName.Size=new System.Drawing.Size(198, 21);
      this.comboBoxName.TabIndex=1;
      this.comboBoxName.SelectedIndexChanged+=new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
      // 
      // comboBoxColor
      // 
      this.comboBoxColor.FormattingEnabled=true;
      this.comboBoxColor.Location=new System.Drawing.Point(132, 130);
      this.comboBoxColor.MaxLength=48;
      this.comboBoxColor.Name="comboBoxColor";
      this.comboBoxColor.Size=new System.Drawing.Size(121, 21);
      this.comboBoxColor.TabIndex=5;
      // 
      // comboBoxStyle
      // 
      this.comboBoxStyle.FormattingEnabled=true;
      this.comboBoxStyle.Location=new System.Drawing.Point(132, 166);
      this.comboBoxStyle.MaxLength=48;
      this.comboBoxStyle.Name="comboBoxStyle";
      this.comboBoxStyle.Size=new System.Drawing.Size(121, 21);
      this.comboBoxStyle.TabIndex=7;
      // 
      // comboBoxCurve
      // 
      this.comboBoxCurve.FormattingEnabled=true;
      this.comboBoxCurve.Location=new System.Drawing.Point(132, 202);
      this.comboBoxCurve.MaxLength=48;
      this.comboBoxCurve.Name="comboBoxCurve";
      this.comboBoxCurve.Size=new System.Drawing.Size(121, 21);
      this.comboBoxCurve.TabIndex=9;
      // 
      // textBoxWidth
      // 
      this.textBoxWidth.Location=new System.Drawing.Point(132, 238);
      this.textBoxWidth.MaxLength=5;
      this.textBoxWidth.Name="textBoxWidth";
      this.textBoxWidth.Size=new System.Drawing.Size(63, 20);
      this.textBoxWidth.TabIndex=11;
      // 
      // buttonSet
      // 
      this.buttonSet.Location=new System.Drawing.Point(377, 40);
      this.buttonSet.Name="buttonSet";
      this.buttonSet.Size=new System.Drawing.Size(75, 21);
      this.buttonSet.TabIndex=12;
      this.buttonSet.Text="setzen";
      this.buttonSet.UseVisualStyleBackColor=true;
      this.buttonSet.Click+=new System.EventHandler(this.buttonSet_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Location=new System.Drawing.Point(48, 294);
      this.buttonCancel.Name="buttonCancel";
      this.buttonCancel.Size=new System.Drawing.Size(160, 23);
      this.buttonCancel.TabIndex=13;
      this.buttonCancel.Text="abbrechen";
      this.buttonCancel.UseVisualStyleBackColor=true;
      this.buttonCancel.Click+=new System.EventHandler(this.buttonCancel_Click);
      // 
      // buttonOk
      // 
      this.buttonOk.Location=new System.Drawing.Point(279, 294);
      this.buttonOk.Name="buttonOk";
      this.buttonOk.Size=new System.Drawing.Size(160, 23);
      this.buttonOk.TabIndex=14;
      this.buttonOk.Text="ok";
      this.buttonOk.UseVisualStyleBackColor=true;
      this.buttonOk.Click+=new System.EventHandler(this.buttonOk_Click);
      // 
      // labelMethod
      // 
      this.labelMethod.AutoSize=true;
      this.labelMethod.Location=new System.Drawing.Point(129, 82);
      this.labelMethod.Name="labelMethod";
      this.labelMethod.Size=new System.Drawing.Size(56, 13);
      this.labelMethod.TabIndex=2;
      this.labelMethod.Text="Verfahren:";
      // 
      // comboBoxMethod
      // 
      this.comboBoxMethod.FormattingEnabled=true;
      this.comboBoxMethod.Location=new System.Drawing.Point(191, 79);
      this.comboBoxMethod.MaxLength=48;
      this.comboBoxMethod.Name="comboBoxMethod";
      this.comboBoxMethod.Size=new System.Drawing.Size(139, 21);
      this.comboBoxMethod.TabIndex=3;
      this.comboBoxMethod.SelectedIndexChanged+=new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);
      // 
      // labelAddFctType
      // 
      this.labelAddFctType.AutoSize=true;
      this.labelAddFctType.Location=new System.Drawing.Point(347, 82);
      this.labelAddFctType.Name="labelAddFctType";
      this.labelAddFctType.Size=new System.Drawing.Size(67, 13);
      this.labelAddFctType.TabIndex=15;
      this.labelAddFctType.Text="addFct-Type";
      // 
      // MVFormAppearance
      // 
      this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize=new System.Drawing.Size(499, 348);
      this.Controls.Add(this.labelAddFctType);
      this.Controls.Add(this.comboBoxMethod);
      this.Controls.Add(this.labelMethod);
      this.Controls.Add(this.buttonOk);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonSet);
      this.Controls.Add(this.textBoxWidth);
      this.Controls.Add(this.comboBoxCurve);
      this.Controls.Add(this.comboBoxStyle);
      this.Controls.Add(this.comboBoxColor);
      this.Controls.Add(this.comboBoxName);
      this.Controls.Add(this.labelWidth);
      this.Controls.Add(this.labelCurve);
      this.Controls.Add(this.labelStyle);
      this.Controls.Add(this.labelColor);
      this.Controls.Add(this.labelPlot);
      this.KeyPreview=true;
      this.MaximumSize=new System.Drawing.Size(515, 387);
      this.MinimumSize=new System.Drawing.Size(515, 387);
      this.Name="MVFormAppearance";
      this.StartPosition=System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text="Zeichenstile";
      this.KeyDown+=new System.Windows.Forms.KeyEventHandler(this.MVAppearanceForm_KeyDown);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
