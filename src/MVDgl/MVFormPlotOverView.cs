/*
 * Edits copies of a model's plots and scalar constants in two grids: one for the plots, one for
 * the additional functions of the selected differential-equation plot. Commands find their object
 * by the name in the grid's name cell, open a type-specific dialog on the local copies and then
 * rebuild the grid. Several handlers also index the lists by row, so row order and list order must
 * match. Apply copies the local data back and OK hands the objects over. While the form is open
 * the model's scalar list points at the local copy, and FormClosing restores it. Solving runs on a
 * Task that reports back through BeginInvoke, and many handlers return early while
 * questionForCancellation gives true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelvaVel;
using System.Threading.Tasks;

namespace MVDgl
{
    public partial class MVFormPlotOverview : Form
    {
      /// <summary>
      /// Caller's model. Its scalar list is swapped to localScalarList in the constructor and back
      /// in FormClosing. Its current graphics name decides row shading and the graphics membership
      /// of newly dropped plots.
      /// </summary>
      private MVModel pOrgModel;
      /// <summary>
      /// The model's original scalar list, captured before the swap. Apply refills it with copies,
      /// OK refills it with the local objects themselves, and FormClosing puts it back on the
      /// model.
      /// </summary>
      private List<MCScalar> pOrgScalarList;
      /// <summary>
      /// Caller's plot list, filled only by Apply and OK; it stays as it was while editing goes on.
      /// </summary>
      private List<MVSinglePlot> pOrgPlotList;
      /// <summary>
      /// Working copies shown in the plot grid. CellEndEdit, the move buttons, the appearance and
      /// legend dialogs and Delete all index it by grid row, so its order must match the grid rows.
      /// </summary>
      private List<MVSinglePlot> localPlotList;
      /// <summary>
      /// Working copies of the constants. They are handed to the constants dialogs and to the
      /// solver, and are reachable through pOrgModel.mcScalarList while the form is open.
      /// </summary>
      private List<MCScalar> localScalarList;
      /// <summary>
      /// Not a copy: this aliases mvAddFctList of the plot selected in the plot grid, so edits in
      /// the add-function grid change that plot inside localPlotList directly. It is null while no
      /// differential-equation plot is selected.
      /// </summary>
      private List<MVAddDglFct> localAddFctList;
      /// <summary>
      /// appliedDataDifferent records that an Apply carried real changes, so closing later still
      /// reports DialogResult.OK after dialogDataChanged was reset.
      /// </summary>
      private bool appliedDataDifferent, _dialogDataChanged;

      /// <summary>
      /// Setting the flag rebuilds the title from defaultTitle and appends '*' while unsaved
      /// changes exist, e.g. 'Plot-Übersicht*'. The first set in the constructor also replaces the
      /// title given by InitializeComponent.
      /// </summary>
      private bool dialogDataChanged
      { set { _dialogDataChanged = value;
              this.Text = defaultTitle;
              if (_dialogDataChanged) 
              { this.Text += "*";
              }
        }
        get { return _dialogDataChanged; }
      }

      /// <summary>
      /// Column indexes of the two grids; they must match the column order added in
      /// InitializeComponent. Const_ColumnRowHeader is -1 because cell mouse events report the row
      /// header with column index -1. Const_MaxFctStringLength also caps name input and the shown
      /// function text.
      /// </summary>
      private const int 
        Const_ColumnRowHeader = (-1),
        Const_ColumnPlotName = 0,
        Const_ColumnVisible = 1,
        Const_ColumnPlotType = 2,
        Const_ColumnFctString= 3,
        Const_ColumnAddFctName = 0,
        Const_ColumnAddFctVisible = 1,
        Const_ColumnAddFctType = 2,
        Const_ColumnAddFctString = 3,
        Const_MaxFctStringLength = 128;

      /// <summary>
      /// Separates the heading from solver output in the result message boxes.
      /// </summary>
      private const string Const_MessageSeparator = "\r\n\n------------------------\r\n\n";
      /// <summary>
      /// Base window title; F1 also uses it as the keyword looked up in the help index.
      /// </summary>
      private const string defaultTitle = "Plot-Übersicht";

      /// <summary>
      /// Copies every original plot and scalar with getCopy, so editing does not touch the caller's
      /// objects before Apply or OK. A null plot or scalar list leaves the matching local list
      /// empty.
      /// </summary>
      public MVFormPlotOverview(object sender, MVModel pOM, List<MVSinglePlot> pOSPL)
      { InitializeComponent();
        // Loads the icon from a resource embedded next to this type.
        this.Icon = new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");
        // No solve task exists yet; questionForCancellation receives this field.
        actionWorkerSolvingDgl_Task = null;
        // Remembered so dialogIsEnabled can restore it after the wait cursor.
        orgCursor = Cursor;
        pOrgModel = pOM;
        pOrgScalarList = pOrgModel?.mcScalarList;
        pOrgPlotList = pOSPL;
        localPlotList = new List<MVSinglePlot>();
        localScalarList = new List<MCScalar>();
        localAddFctList = null;
        // Goes through the property setter, so this also sets the window title.
        dialogDataChanged = false;
        appliedDataDifferent = false;
        if (pOrgPlotList != null) 
        { foreach (MVSinglePlot mvSP in pOrgPlotList) { localPlotList.Add(mvSP.getCopy()); } }
        if (pOrgScalarList != null) 
        { foreach (MCScalar scalar in pOrgScalarList) { localScalarList.Add(scalar.getCopy()); } }
        // 
        // Inits
        // 
        buttonMoveUpPlot.Text = "" + (char)(0x00dd);
        buttonMoveDownPlot.Text = "" + (char)(0x00df);
        buttonMoveUpAddFct.Text = "" + (char)(0x00dd);
        buttonMoveDownAddFct.Text = "" + (char)(0x00df);
        // 
        pOrgModel.mcScalarList = localScalarList;
        updateDataGridViewPlots();
        // The test button stays hidden and disabled; its click handler is empty.
        buttonDglSolutionTest.Enabled = false;
        buttonDglSolutionTest.Visible = false;
      }

      /// <summary>
      /// Rebuilds the plot grid from localPlotList and keeps the selection where it can, first by
      /// plot name and then by the old row index. E.g. with rows A, B, C and B selected: if B was
      /// renamed in a dialog, no row matches 'B' and row 1 is selected again; if B still exists, B
      /// is selected wherever it now sits.
      /// </summary>
      private void updateDataGridViewPlots()
      { contextMenuItemsPlotSetEnable(localPlotList.Count > 0);

        // Read before Rows.Clear, which drops CurrentRow. A missing selection gives an empty name
        // and index -1.
        string   sel_str = (string)dataGridViewPlots.CurrentRow?.Cells[Const_ColumnPlotName]?.Value ?? string.Empty;
        int sel_row_ind =   dataGridViewPlots.CurrentRow?.Index ?? -1;
        dataGridViewPlots.Rows.Clear();
        bool found = false;
        // A row is shaded gray when its plot belongs to the model's current graphics. RowTemplate
        // styles apply only to rows added afterwards, so the color is set before each Add.
        foreach (MVSinglePlot mvSP in localPlotList)
        { if (mvSP.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
          { dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;      
          }
          else 
          { dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.White;
          }
          int row_ind = dataGridViewPlots.Rows.Add( mvSP.name,
                                                    mvSP.visible,
                                                    mvSP.getPlotTypeInfoString(),
                                                    getPlotFctStr(mvSP) );
          // Setting CurrentCell changes the selection, which raises SelectionChanged and refreshes
          // the add-function grid for that plot.
          if (string.Compare(mvSP.name, sel_str) == 0) 
          { dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[row_ind].Cells[Const_ColumnPlotName];
            found = true;
          }
        }
        // Fallback when the named plot is gone: reuse the old position if it is still within the
        // new row count.
        if (!found && sel_row_ind != -1 && sel_row_ind < dataGridViewPlots.Rows.Count) 
          dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[sel_row_ind].Cells[Const_ColumnPlotName];
      }

      /// <summary>
      /// Disabling the plot items also disables the add-function items, because with no plots there
      /// is no equation to own them. Enabling leaves the add-function items to
      /// updateDataGridViewAddFcts.
      /// </summary>
      private void contextMenuItemsPlotSetEnable(bool en)
      { contextMenuItemPlotDefinition.Enabled = en;
        contextMenuItemPlotInGraphics.Enabled = en;
        contextMenuItemPlotAppearance.Enabled = en;
        contextMenuItemPlotLegend.Enabled = en;
        contextMenuItemPlotCopy.Enabled = en;
        contextMenuItemPlotData.Enabled = en;

        if (!en) { contextMenuItemsAddFctsSetEnable(en); }
      }
  
      /// <summary>
      /// Builds the one-line formula for the Funktion column by casting to the class that matches
      /// the plot's type. A FUNCTION with variable x and text sin(x) yields 'f(x)=sin(x)'. A
      /// DATASET with path C:\data\m.csv yields 'file: m.csv'. An equation system yields
      /// y'(t)=A(t)*y(t), plus '+r(t)' when r counts any non-zero entry. Types without a case give
      /// 'undefined yet'. A 200-character result is cut to 128 characters plus '...'.
      /// </summary>
      private string getPlotFctStr(MVSinglePlot mvSP)
      { string rc_s = "undefined";
        switch (mvSP.getSinglePlotType())
        { case MVSinglePlot.MVSinglePlotType.FUNCTION:
            MVFctDefinition mvFD = (MVFctDefinition)mvSP;
            rc_s = "f("+mvFD.variable+")="+mvFD.mcFct.fctStr;
            break;
          case MVSinglePlot.MVSinglePlotType.PARAMFCT:
            MVParameterFct mvPF = (MVParameterFct)mvSP;
            rc_s = "x(" + mvPF.variable_t + ")="+ mvPF.mcFctXt.fctStr;
            rc_s += "; y(" + mvPF.variable_t + ")=" + mvPF.mcFctYt.fctStr;
            break;
          case MVSinglePlot.MVSinglePlotType.DATASET:
            MVDatasetDefinition mvDD = (MVDatasetDefinition)mvSP;
            // Only the backslash separates path parts here, so a path written with '/' is shown
            // whole.
            string[] pathAr = mvDD.path.Split('\\');
            rc_s = "file: "+( pathAr.Length > 0 ? pathAr[pathAr.Length-1]: string.Empty );
            break;
          case MVSinglePlot.MVSinglePlotType.DGL1GEW:
            MVDgl1Gew dgl1Gew = (MVDgl1Gew)mvSP;
            // Uses the y name twice: y name y and variable x give 'y(x):  yd1=' followed by the
            // equation text.
            rc_s = mvSP.getPlotYNameString()+"("+dgl1Gew.variable+"):  "+mvSP.getPlotYNameString()+"d1" + "="+dgl1Gew.mcDglFct.fctStr;
            break;
          case MVSinglePlot.MVSinglePlotType.DGL2GEW:
            MVDgl2Gew dgl2Gew = (MVDgl2Gew)mvSP;
            rc_s = mvSP.getPlotYNameString()+"("+dgl2Gew.variable+"):  "+dgl2Gew.buildDglStrForOverview();
            break;
          case MVSinglePlot.MVSinglePlotType.DGLNGEW:
            MVDglNGew dglNGew = (MVDglNGew)mvSP;
            rc_s = mvSP.getPlotYNameString()+"("+dglNGew.variable+"):  "+dglNGew.getDiff_N_name(dglNGew.nth_order)+"="+dglNGew.mcDglFct_F.fctStr;
            break;
          case MVSinglePlot.MVSinglePlotType.DGLSYSGEW:
            MVDglSysGew dglSysGew = (MVDglSysGew)mvSP;
            rc_s = "y'(t)=A(t)*y(t)";
            if (dglSysGew.rt.nrOfNotZeroes(MCOptions.getMainOptionElement()) > 0) 
            { rc_s += "+r(t)";
            }
            break;
          default:
            rc_s = "undefined yet";
            break;
        }
        // Shorten the function string on the view, so the dialog windows are filled out as a whole
        if (rc_s.Length > Const_MaxFctStringLength)
        { rc_s = rc_s.Substring(0, Const_MaxFctStringLength) + "...";
        }
        return rc_s;
      }

      /// <summary>
      /// Yields an empty message and true. buttonApply_Click and buttonOk_Click test only the
      /// message length, so their error branch runs only if a message is set here.
      /// </summary>
      private bool getData(out string rc_str)
      { rc_str = string.Empty;
        return rc_str.Length == 0;
      }

      /// <summary>
      /// Opens the editor for the plot's type, passing localPlotList and the plot name so the
      /// editor works on the local copies. Rows map to plots by the name in the name cell, not by
      /// position. A type without a case leaves formPlotDef null; the null-conditional ShowDialog
      /// comparison is then false, so nothing happens.
      /// </summary>
      private void callPlotDefinitionsDialog(int rowIndex)
      { if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count) { return; }
        string plotName = (string)(dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value);
        MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
        if (mvSP == null) 
        { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                          "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        Form formPlotDef = null;
        switch (mvSP.getSinglePlotType())
        { case MVSinglePlot.MVSinglePlotType.DATASET:
            formPlotDef = new MVFormDataset(this, pOrgModel, localPlotList, mvSP.name);
            break;
          case MVSinglePlot.MVSinglePlotType.FUNCTION:
            formPlotDef = newMVFormFunction(mvSP.name);
            break;
          case MVSinglePlot.MVSinglePlotType.PARAMFCT:
            formPlotDef = newMVFormParameterFunction(mvSP.name);          
            break;
          case MVSinglePlot.MVSinglePlotType.DGL1GEW:
            formPlotDef = newMVFormDgl1Gew(mvSP.name);
            break;
          case MVSinglePlot.MVSinglePlotType.DGL2GEW:
            formPlotDef = new MVFormDgl2Gew(this, pOrgModel, localPlotList, mvSP.name);
            break;
          case MVSinglePlot.MVSinglePlotType.DGLNGEW:
            formPlotDef = newMVFormDglNGew(mvSP.name);
            break;
          case MVSinglePlot.MVSinglePlotType.DGLSYSGEW:
            formPlotDef = newMVFormDglSystemGew(mvSP.name);
            break;
        }
        // On OK the grid is rebuilt so that the name, type text and formula reflect the edit.
        if (formPlotDef?.ShowDialog() == DialogResult.OK) 
        { dialogDataChanged = true;
          updateDataGridViewPlots();
        }
      }

      // Dialogs that host WPF are built in methods of their own, so that Mono, which compiles a method
      // as a whole, can still run the other branches above.
      private Form newMVFormFunction(string plotName)
      { return new MVFormFunction(this, pOrgModel, localPlotList, plotName);
      }

      private Form newMVFormParameterFunction(string plotName)
      { return new MVFormParameterFunction(this, pOrgModel, localPlotList, plotName);
      }

      private Form newMVFormDgl1Gew(string plotName)
      { return new MVFormDgl1Gew(this, pOrgModel, localPlotList, plotName);
      }

      private Form newMVFormDglNGew(string plotName)
      { return new MVFormDglNGew(this, pOrgModel, localPlotList, plotName);
      }

      private Form newMVFormDglSystemGew(string plotName)
      { return new MVFormDglSystemGew(this, pOrgModel, localPlotList, plotName);
      }

      /// <summary>
      /// Lets the user choose the graphics the plot belongs to, passing the plot's
      /// mvGraphicNamesList. The rebuild on OK re-evaluates the gray shading, which depends on that
      /// list.
      /// </summary>
      private void callPlotsGraphicsInDialog(int rowIndex)
      { try
        { if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count) { return; }
          string plotName = (string)(dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value);
          MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0));
          if (mvSP == null)
          {
            MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                              "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
            return;
          }
          Form formPlotGraphics = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, plotName, mvSP.mvGraphicNamesList);
          if (formPlotGraphics?.ShowDialog() == DialogResult.OK)
          { dialogDataChanged = true;
            updateDataGridViewPlots();
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                           + "\nMessage: [" + exc.Message + "]" + "\r\n",
                            "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Inserts a copy right after the source plot. The name gets ' - Kopie' (8 characters) and is
      /// capped at 36. A 30-character name keeps its first 28 characters, giving 28 + 8 = 36; a
      /// 10-character name becomes 18 characters. Copying again while that name exists is refused,
      /// so the earlier copy must be renamed first.
      /// </summary>
      private void copyPlotInDataGridViewPlots(int rowIndex)
      { if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count) { return; }
        string plotName = (string)(dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value);
        MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
        if (mvSP == null) 
        { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                          "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        //
        // Name for the copy:
        //
        const string extToName = " - Kopie";
        string mvName = string.Empty;
        if (plotName.Length > (36 - extToName.Length )) 
        { mvName = plotName.Substring(0, 36 - extToName.Length) + extToName; 
        } else 
        { mvName = plotName + extToName;
        }
        if (localPlotList.Find(x => (string.Compare(mvName, x.name) == 0)) != null)
        { MessageBox.Show("Die Kopie des ausgewählten Plots ["+plotName+"] ist bereits vorhanden!" 
                          + "\r\n\nFür ein erneutes Kopieren des Plots benennen Sie erst die vorhandene Kopie ["
                          + mvName+"] um!" + "\r\n", "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
          return;
        }
        //
        MVSinglePlot mvSPs = mvSP.getCopy();
        mvSPs.name = mvName;
        // Inserting at rowIndex+1 keeps list order and grid order the same after the rebuild.
        localPlotList.Insert(rowIndex+1, mvSPs);

        dialogDataChanged = true;
        updateDataGridViewPlots();
        // Overrides the selection restored by the rebuild, so the new copy becomes the current
        // row.
        dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[rowIndex+1].Cells[Const_ColumnPlotName];
      }

      /// <summary>
      /// Opens the data table and export dialog for the plot on the local list; on OK the grid is
      /// rebuilt.
      /// </summary>
      private void callPlotDataViewAndExportDialog(int rowIndex)
      { if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count) { return; }

        string plotName = (string)(dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value);
        MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
        if (mvSP == null) 
        {          MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                          "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        Form formPlotTab = new MVFormPlotDataAndExportTable(this, pOrgModel, localPlotList, mvSP.name);
        if (formPlotTab?.ShowDialog() == DialogResult.OK) 
        { dialogDataChanged = true;
          updateDataGridViewPlots();
        }
      }



      /// <summary>
      /// The dialog gets the plot in a one-element array and may replace that element; on OK the
      /// element is written back at rowIndex. Because the write-back uses the row position, the
      /// plot found by name must sit at that same index, or an internal-error message stops the
      /// action. The grid is not rebuilt; only the changed flag is set.
      /// </summary>
      private void callPlotAppearanceDialog(int rowIndex)
      { if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count) { return; }

        string plotName = (string)dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value;
        MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
        if (mvSP == null) 
        { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                          "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        int internal_index = localPlotList.IndexOf(mvSP);
        if (internal_index != rowIndex) 
        { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht an vorgesehener Stelle rowIndex [" + rowIndex.ToString() + "], "
                          +               "sondern an Stelle ["+internal_index.ToString()+"]!",
                          "Interner Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        MVSinglePlot[] mvSPs = new MVSinglePlot[1] { mvSP };
        Form formPlotApp = new MVFormAppearancePlot(this, pOrgModel, mvSPs, string.Empty);
        if (formPlotApp?.ShowDialog() == DialogResult.OK) 
        { localPlotList[rowIndex] = mvSPs[0];
          dialogDataChanged = true;
        }
      }

      /// <summary>
      /// Same pattern as callPlotAppearanceDialog, applied to the plot's legend.
      /// </summary>
      private void callPlotLegendDialog(int rowIndex)
      { if (rowIndex < 0 || rowIndex >= dataGridViewPlots.Rows.Count) { return; }

        string plotName = (string)(dataGridViewPlots.Rows[rowIndex].Cells[Const_ColumnPlotName].Value);
        MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0));
        if (mvSP == null)
        {
          MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht vorhanden bzw. nicht gefunden!",
                            "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        int internal_index = localPlotList.IndexOf(mvSP);
        if (internal_index != rowIndex)
        { MessageBox.Show("Ausgewählter Plot [" + plotName + "] nicht an vorgesehener Stelle rowIndex [" + rowIndex.ToString() + "], "
                          + "sondern an Stelle [" + internal_index.ToString() + "]!",
                            "Interner Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
          return;
        }
        MVSinglePlot[] mvSPs = new MVSinglePlot[1] { mvSP };
        Form formPlotLeg = new MVFormLegendPlot(this, pOrgModel, mvSPs, string.Empty);
        if (formPlotLeg?.ShowDialog() == DialogResult.OK)
        { localPlotList[rowIndex] = mvSPs[0];
          dialogDataChanged = true;
        }
      }

      /// <summary>
      /// Edits the global constants on localScalarList and passes the local plots as well. The
      /// rebuild on OK refreshes the formula column.
      /// </summary>
      private void callConstantsDefinitionsDialog()
      { MVFormConstantsGlobal formCdg = new MVFormConstantsGlobal(this, pOrgModel, localPlotList, localScalarList);
        if (formCdg.ShowDialog() == DialogResult.OK)
        { dialogDataChanged = true;
          updateDataGridViewPlots();
        }
      }

      /// <summary>
      /// A double-click on the Visible column only toggles the check box, so it must not also open
      /// the editor.
      /// </summary>
      private void dataGridViewPlots_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          if (e.ColumnIndex == Const_ColumnVisible) { return; }
          callPlotDefinitionsDialog(e.RowIndex);
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                           "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Commits an edit in the plot grid. For Visible, the cell value is read as bool? with null
      /// taken as false and set on the plot found by name. For Name, the prepared text is checked;
      /// a rejected name resets the cell to the current name. An accepted name is written to the
      /// plot at the same row index, which relies on grid and list order matching.
      /// </summary>
      private void dataGridViewPlots_CellEndEdit(object sender, DataGridViewCellEventArgs e)
      { try
        { if (e.ColumnIndex == MVFormPlotOverview.Const_ColumnVisible)
          { bool visible = ((bool?)dataGridViewPlots.Rows[e.RowIndex].Cells[MVFormPlotOverview.Const_ColumnVisible].Value).GetValueOrDefault();
            string plotName = (string)dataGridViewPlots.Rows[e.RowIndex].Cells[MVFormPlotOverview.Const_ColumnPlotName].Value ?? string.Empty;
            MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0));
            if (mvSP == null) { return; }
            mvSP.visible = visible;
            dialogDataChanged = true;
          }
          else if (e.ColumnIndex == MVFormPlotOverview.Const_ColumnPlotName)
          { string editText = MVExpression.getPreparedPlotNameString((string)dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value??string.Empty);
            string rc_str = string.Empty;
            // For an unchanged name, the cell gets the stored name back. This also removes any
            // difference between the raw input and its prepared form.
            if (string.Compare(editText, localPlotList[e.RowIndex].name) == 0)
            { dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localPlotList[e.RowIndex].name;
              return;
            }
            if (!MVExpression.isValidPlotName(editText, ref rc_str))
            { MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + editText + "] entspricht nicht den Vorgaben:" + "\r\n"
                              + "\n" + rc_str + "\n" 
                              + "Der Bezeichner wird wieder zurückgesetzt."
                              ,"Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localPlotList[e.RowIndex].name;
              return;
            }
            // List.Contains compares through Equals. Duplicates are therefore found by whatever
            // equality MVSinglePlot defines, tested against a probe plot that carries only the new
            // name.
            if (localPlotList.Contains(new MVSinglePlot(editText)))
            { MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!" + "\r\n\nDer eingegebene Bezeichner [" + editText + "] ist bereits vergeben "
                              + "und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localPlotList[e.RowIndex].name;
              return;
            }
            localPlotList[e.RowIndex].name = editText;
            dataGridViewPlots.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = editText;
            dialogDataChanged = true;
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                           "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Shared Click handler of all plot context menu items; the sender decides the action. Only
      /// the constants item works without a selected row. MultiSelect is off and whole rows are
      /// selected, so SelectedRows[0] is the one selected plot.
      /// </summary>
      private void contextMenuItemPlotOverview_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          if (sender == contextMenuItemPlotConstants) // Plot-Konstanten context menu item
          { callConstantsDefinitionsDialog();
            return;
          }
          if (dataGridViewPlots.SelectedRows?.Count > 0)
          { int rowIndex = dataGridViewPlots.SelectedRows[0].Index;
            if (sender == contextMenuItemPlotDefinition) // Plot-Definition context menu item
            { callPlotDefinitionsDialog(rowIndex);
              return;
            }
            if (sender == contextMenuItemPlotInGraphics) // Plot in grafiken context menu item
            { callPlotsGraphicsInDialog(rowIndex);
              return;
            }
            if (sender == contextMenuItemPlotCopy) // Plot-Kopie context menu item
            { copyPlotInDataGridViewPlots(rowIndex);
              return;
            }
            if (sender == contextMenuItemPlotData) // Plot-Daten context menu item
            { callPlotDataViewAndExportDialog(rowIndex);
              return;
            }
            if (sender == contextMenuItemPlotAppearance)
            { callPlotAppearanceDialog(rowIndex);
              return;
            }
            if (sender == contextMenuItemPlotLegend)
            { callPlotLegendDialog(rowIndex);
              return;
            }
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                            + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Swaps the current plot with its neighbor in localPlotList and moves only that grid row
      /// instead of rebuilding. E.g. with 5 rows, moving row 2 down swaps list items 2 and 3,
      /// removes grid row 2 and inserts it at 3. Down needs currInd below Count-1, up needs currInd
      /// of at least 1, and other senders are ignored.
      /// </summary>
      private void buttonMovePlotUpOrDown_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
        
          MVSinglePlot mvSP; 
          int ind2sw = 0;
          int currInd = dataGridViewPlots.CurrentRow?.Index??(-1);
          if (sender == buttonMoveDownPlot)
          { if (currInd < 0 || currInd >= (dataGridViewPlots.Rows.Count -1)) { return; }
            ind2sw = currInd + 1;
          }
          else if (sender == buttonMoveUpPlot)
          { if (currInd <= 0 || currInd > dataGridViewPlots.Rows.Count - 1) { return; }
            ind2sw = currInd - 1;
          } else { return; }
          mvSP = localPlotList[currInd];
          localPlotList[currInd] = localPlotList[ind2sw];
          localPlotList[ind2sw] = mvSP;
          dataGridViewPlots.Rows.RemoveAt(currInd);
          // The reinserted row takes its shading from RowTemplate, so the color is set first, as
          // in updateDataGridViewPlots.
          if (mvSP.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
          { dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.Gainsboro;      
          }
          else 
          { dataGridViewPlots.RowTemplate.DefaultCellStyle.BackColor = Color.White;
          }
          dataGridViewPlots.Rows.Insert(ind2sw, mvSP.name,
                                        mvSP.visible,
                                        mvSP.getPlotTypeInfoString(),
                                        getPlotFctStr(mvSP) );
          // Keeps the moved plot selected, so repeated clicks keep moving the same plot.
          dataGridViewPlots.CurrentCell = dataGridViewPlots.Rows[ind2sw].Cells[Const_ColumnPlotName];
          dialogDataChanged = true;
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Rebuilds the add-function grid for one plot. A plot that is not a differential equation
      /// empties the grid, drops the alias and disables the item set. For an equation,
      /// localAddFctList becomes the plot's own list, and the selection is restored by name and
      /// then by old index, as in the plot grid.
      /// </summary>
      private void updateDataGridViewAddFcts(MVSinglePlot mvSP)
      { if (!mvSP.isDglGew()) 
        { dataGridViewAddFcts.Rows.Clear(); 
          localAddFctList = null;
          contextMenuItemsAddFctsSetEnable(false);
          return; 
        }
        MVDglGew dglGew = (MVDglGew)mvSP;
        localAddFctList = dglGew.mvAddFctList;
        contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);
        string   sel_str = (string)dataGridViewAddFcts.CurrentRow?.Cells[Const_ColumnAddFctName]?.Value ?? string.Empty;
        int sel_row_ind =   dataGridViewAddFcts.CurrentRow?.Index ?? -1;
        dataGridViewAddFcts.Rows.Clear();
        bool found = false;
        // The function column goes through MVExpression.limitedOnEPSL with the same 128-character
        // limit; a null mcFct passes null.
        foreach (MVAddDglFct mvAF in dglGew.mvAddFctList)
        { int row_ind = dataGridViewAddFcts.Rows.Add( mvAF.name,
                                                      mvAF.visible,
                                                      mvAF.getAddFctTypeInfoString(),
                                                      MVExpression.limitedOnEPSL(mvAF.mcFct?.fctStr, Const_MaxFctStringLength) );
          if (string.Compare(mvAF.name, sel_str) == 0)
          { dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[row_ind].Cells[Const_ColumnAddFctName];
            found = true;
          }
        }
        if (!found && sel_row_ind != -1 && sel_row_ind < dataGridViewAddFcts.Rows.Count)
        { dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[sel_row_ind].Cells[Const_ColumnAddFctName];
        }
      }

      /// <summary>
      /// Covers every add-function item except the global constants item, which stays usable even
      /// when there are no rows.
      /// </summary>
      private void contextMenuItemsAddFctsSetEnable(bool en)
      { contextMenuItemAddFctEdit.Enabled = en;
        contextMenuItemAddFctAppearance.Enabled = en;
        contextMenuItemAddFctLegend.Enabled = en;
        contextMenuItemAddFctCopy.Enabled = en;
        contextMenuItemAddFctLocalConstants.Enabled = en;
      }

      /// <summary>
      /// Keeps the add-function grid in step with the selected plot; it also runs when a rebuild
      /// sets CurrentCell.
      /// </summary>
      private void dataGridViewPlots_SelectionChanged(object sender, EventArgs e)
      { try
        { if ( dataGridViewPlots.SelectedRows?.Count > 0 )
          { string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
            MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
            if (mvSP == null) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                            "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
              return;
            }
            updateDataGridViewAddFcts(mvSP);
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Enables Zeichenstile and Legende for the selected add function only when isDrawable
      /// reports true. Column 0 is the name column in both grids.
      /// </summary>
      private void dataGridViewAddFcts_SelectionChanged(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          if ( dataGridViewPlots.SelectedRows?.Count > 0 )
          { string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[0].Value;
            MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
            if (mvSP == null) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                              "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
              return;
            }
            if (!mvSP.isDglGew()) { return; }
            string addFctName = string.Empty;
            if ( dataGridViewAddFcts.SelectedRows?.Count > 0 )
            { addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[0].Value;
              MVAddDglFct mvAddFct = ((MVDglGew)mvSP).mvAddFctList.Find(x => (string.Compare(addFctName, x.name) == 0) );
              if (mvAddFct == null) 
              { MessageBox.Show("Ausgewählte Zusatzfunktion ["+addFctName+"] nicht vorhanden bzw. nicht gefunden!",
                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return;
              }
              int rowIndex = dataGridViewAddFcts.SelectedRows[0].Index;
              if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) { return; }
              contextMenuItemAddFctAppearance.Enabled = mvAddFct.isDrawable();
              contextMenuItemAddFctLegend.Enabled = mvAddFct.isDrawable();
            }
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// contextMenuItemAddFctOverview_Click treats buttonAddFct as the sender of an edit command.
      /// </summary>
      private void buttonAddFct_Click(object sender, EventArgs e)
      { contextMenuItemAddFctOverview_Click(sender, null);
      }

      /// <summary>
      /// Takes the same route as the button; the sender here is the grid itself, which the
      /// dispatcher also treats as an edit command.
      /// </summary>
      private void dataGridViewAddFcts_MouseDoubleClick(object sender, MouseEventArgs e)
      { contextMenuItemAddFctOverview_Click(sender, null);
      }

      /// <summary>
      /// Commits edits in the add-function grid the same way as dataGridViewPlots_CellEndEdit, but
      /// on localAddFctList, i.e. on the selected equation's own list, indexed by row.
      /// </summary>
      private void dataGridViewAddFcts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
      { try
        { if (e.ColumnIndex == Const_ColumnAddFctVisible)
          { bool visible = ((bool?)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctVisible].Value).GetValueOrDefault();
            string addFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value??string.Empty;
            MVAddDglFct mvAF = localAddFctList.Find(x => (string.Compare(addFctName, x.name) == 0));
            if (mvAF == null) { return; }
            mvAF.visible = visible;
            dialogDataChanged = true;
          }
          else if ( e.ColumnIndex == Const_ColumnAddFctName )
          { string editText = MVExpression.getPreparedPlotNameString((string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty);
            string rc_str = string.Empty;
            if (string.Compare(editText, localAddFctList[e.RowIndex].name) == 0)
            { dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
              return;
            }
            if (!MVExpression.isValidPlotName(editText, ref rc_str))
            { MessageBox.Show("Bitte prüfen Sie Ihre Eingabe! Der eingegebene Bezeichner [" + editText + "] entspricht nicht den Vorgaben:" + "\r\n"
                              + "\n" + rc_str + "\n" 
                              + "Der Bezeichner wird wieder zurückgesetzt.", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
              return;
            }
            // Contains&lt;MVSinglePlot&gt; compares the new name against the siblings as plots,
            // relying on the same name equality as the plot grid.
            if (localAddFctList.Contains<MVSinglePlot>(new MVSinglePlot(editText)))
            { MessageBox.Show("Bitte prüfen Sie Ihre Eingabe!" + "\r\n\nDer eingegebene Bezeichner [" + editText + "] ist bereits vergeben "
                              + "und kann nur einmal benutzt werden. Der Bezeichner wird wieder zurückgesetzt.", 
                              "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = localAddFctList[e.RowIndex].name;
              return;
            }
            localAddFctList[e.RowIndex].name = editText;
            dataGridViewAddFcts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = editText;
            dialogDataChanged = true;
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                            + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Opens the add-function editor on the owning equation; a null mvAddFct gives an empty name.
      /// On OK only the plot grid is rebuilt here.
      /// </summary>
      private void callAddFctsDefinitionsDialog(MVDglGew pt, MVAddDglFct mvAddFct)
      { string addFctName = mvAddFct?.name ?? string.Empty;  
        Form formAddBds = new MVFormDglAddFcts(this, pOrgModel, localPlotList, pt, addFctName);
        if (formAddBds.ShowDialog() == DialogResult.OK)
        { dialogDataChanged = true;
          updateDataGridViewPlots();
        }
      }

      /// <summary>
      /// Uses the same naming and 36-character cap as plot copies: a 40-character name keeps 28
      /// characters plus ' - Kopie'. The copy goes into the equation's list directly after the
      /// original and becomes the current row once the add-function grid is rebuilt.
      /// </summary>
      private void copyAddFctInDataGridViewAddFcts(MVDglGew pt, MVAddDglFct mvAddFct, int rowIndex)
      { string addFctName = mvAddFct.name;

        const string extToName = " - Kopie";
        string mvName = string.Empty;
        if (addFctName.Length > (36 - extToName.Length )) 
        { mvName = addFctName.Substring(0, 36 - extToName.Length) + extToName; 
        } else 
        { mvName = addFctName + extToName;
        }
        if (pt.mvAddFctList.Find(x => (string.Compare(mvName, x.name) == 0)) != null)
        { MessageBox.Show("Die Kopie der ausgewählten Zusatzfunktion ["+addFctName+"] ist bereits vorhanden!" 
                          + "\r\n\nFür ein erneutes Kopieren der Zusatzfunktion benennen Sie erst die vorhandene Kopie ["
                          + mvName + "] um!" + "\r\n", 
                           "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
          return;
        }
        MVAddDglFct mvAddFctCopy = (MVAddDglFct)mvAddFct.getCopy();
        mvAddFctCopy.name = mvName;
        pt.mvAddFctList.Insert(rowIndex+1, mvAddFctCopy);
        dialogDataChanged = true;
        updateDataGridViewAddFcts(pt);
        dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[rowIndex+1].Cells[Const_ColumnAddFctName];
      }

      /// <summary>
      /// Edits the function's local constants, passing the global ones too. The dialog gets the
      /// function and its equation in a list. On OK the first list element is copied into mvAddFct,
      /// so the object held by the equation's list stays the same even if the dialog put another
      /// object there. mcScalarList is saved before copyTo and set back after it, so the function
      /// keeps the list object the dialog was given.
      /// </summary>
      private void callAddFctsConstantsDefinitionsDialog(MVDglGew pt, MVAddDglFct mvAddFct, int rowIndex)
      { List<MVSinglePlot>  mvSPorg = new List<MVSinglePlot> { mvAddFct, pt };
        Form formAddBdsC = new MVFormConstantsLocal(this, pOrgModel, mvSPorg, mvAddFct.mcScalarList, localScalarList);
        if (formAddBdsC.ShowDialog() == DialogResult.OK)
        { List<MCScalar> sdl = mvAddFct.mcScalarList;
          ((MVAddDglFct)mvSPorg[0]).copyTo(mvAddFct);
          mvAddFct.mcScalarList = sdl;
          dialogDataChanged = true;
          updateDataGridViewAddFcts(pt);
        }
      }

      /// <summary>
      /// An add function's styles are edited through its owning plot: the dialog gets the plot plus
      /// the function name. The plot's list index is taken before the dialog opens, and on OK the
      /// possibly replaced plot is written back there.
      /// </summary>
      private void callAddFctsAppearanceDialog(MVSinglePlot pt, MVAddDglFct mvAddFct)
      { string addFctName = mvAddFct?.name ?? string.Empty;  
        MVSinglePlot[] mvSPs = new MVSinglePlot[1] { pt };
        int index = localPlotList.IndexOf(pt);
        Form formAddBdsApp = new MVFormAppearancePlot(this, pOrgModel, mvSPs, addFctName);
        if (formAddBdsApp.ShowDialog() == DialogResult.OK)
        { localPlotList[index] = mvSPs[0];
          dialogDataChanged = true;
        }
      }

      /// <summary>
      /// Legend counterpart of callAddFctsAppearanceDialog.
      /// </summary>
      private void callAddFctsLegendDialog(MVSinglePlot pt, MVAddDglFct mvAddFct)
      { string addFctName = mvAddFct?.name ?? string.Empty;  
        MVSinglePlot[] mvSPs = new MVSinglePlot[1] { pt };
        int index = localPlotList.IndexOf(pt);
        Form formAddBdsLeg = new MVFormLegendPlot(this, pOrgModel, mvSPs, addFctName);
        if (formAddBdsLeg.ShowDialog() == DialogResult.OK)
        { localPlotList[index] = mvSPs[0];
          dialogDataChanged = true;
        }
      }

      /// <summary>
      /// Shared handler for the add-function menu, the button and the grid double-click. Except for
      /// global constants, every action needs a selected differential-equation plot. Edit opens the
      /// editor even with no function selected: the name is then empty, Find returns null, and the
      /// editor gets an empty name. Copy, local constants, appearance and legend need an existing
      /// selected function.
      /// </summary>
      private void contextMenuItemAddFctOverview_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          if (sender == contextMenuItemAddFctGlobalConstants) // Plot-Add-Fkt-Konstanten context menu item
          { callConstantsDefinitionsDialog();
            return;
          }
          if (dataGridViewPlots.SelectedRows?.Count > 0)
          { string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[0].Value;
            MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
            if (mvSP == null) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
              return;
            }
            if (!mvSP.isDglGew()) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! " 
                              + "Der Plot ist vom Typ ["+mvSP.getSinglePlotType().ToString()+"]." + "\r\n"
                              + "Zusatzfunktionen können nur für Differentialgleichungen definiert werden.",
                              "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              return;
            }
            string addFctName = string.Empty;
            if (sender == contextMenuItemAddFctEdit || sender == dataGridViewAddFcts || sender == buttonAddFct) // Funktion-Edit context menu item
            { if ( dataGridViewAddFcts.SelectedRows?.Count > 0 )
              { addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[0].Value;
              }
              MVAddDglFct mvAddFct = ((MVDglGew)mvSP).mvAddFctList.Find(x => (string.Compare(addFctName, x.name) == 0) );
              callAddFctsDefinitionsDialog((MVDglGew)mvSP, mvAddFct);
            }
            else 
            if ( dataGridViewAddFcts.SelectedRows?.Count > 0 )
            { addFctName = (string)dataGridViewAddFcts.SelectedRows[0].Cells[Const_ColumnAddFctName].Value;
              MVAddDglFct mvAddFct = ((MVDglGew)mvSP).mvAddFctList.Find(x => (string.Compare(addFctName, x.name) == 0) );
              if (mvAddFct == null) 
              { MessageBox.Show("Ausgewählte Zusatzfunktion ["+addFctName+"] nicht vorhanden bzw. nicht gefunden!",
                                "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return;
              }
              int rowIndex = dataGridViewAddFcts.SelectedRows[0].Index;
              if (rowIndex < 0 || rowIndex >= dataGridViewAddFcts.Rows.Count) { return; }
              if (sender == contextMenuItemAddFctCopy) // Funktion-Copy context menu item
              { copyAddFctInDataGridViewAddFcts((MVDglGew)mvSP, mvAddFct, rowIndex);
              }
              else if (sender == contextMenuItemAddFctLocalConstants) // Funktion-Constants context menu item
              { callAddFctsConstantsDefinitionsDialog((MVDglGew)mvSP, mvAddFct, rowIndex);
              }
              else if (sender == contextMenuItemAddFctAppearance)
              { callAddFctsAppearanceDialog(mvSP, mvAddFct);
              }
              else if (sender == contextMenuItemAddFctLegend)
              { callAddFctsLegendDialog(mvSP, mvAddFct);
              }
            } 
          } 
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Same swap-and-move-row logic as for plots, applied to localAddFctList; these rows are not
      /// shaded.
      /// </summary>
      private void buttonMoveAddFctUpOrDown_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
        
          MVAddDglFct mvAddFct; 
          int ind2sw = 0;
          int currInd = dataGridViewAddFcts.CurrentRow?.Index??(-1);
          if (sender == buttonMoveDownAddFct)
          { if (currInd < 0 || currInd >= (dataGridViewAddFcts.Rows.Count -1)) { return; }
            ind2sw = currInd + 1;
          }
          else if (sender == buttonMoveUpAddFct)
          { if (currInd <= 0 || currInd > dataGridViewAddFcts.Rows.Count - 1) { return; }
            ind2sw = currInd - 1;
          } else { return; }
          mvAddFct = localAddFctList[currInd];
          localAddFctList[currInd] = localAddFctList[ind2sw];
          localAddFctList[ind2sw] = mvAddFct;
          dataGridViewAddFcts.Rows.RemoveAt(currInd);
          dataGridViewAddFcts.Rows.Insert(ind2sw, mvAddFct.name, mvAddFct.visible,
                                          mvAddFct.getAddFctTypeInfoString(),
                                          MVExpression.limitedOnEPSL(mvAddFct.mcFct?.fctStr, Const_MaxFctStringLength) );
          dataGridViewAddFcts.CurrentCell = dataGridViewAddFcts.Rows[ind2sw].Cells[Const_ColumnAddFctName];
          dialogDataChanged = true;
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                          + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Starts dragging a plot from its row header with any mouse button except the right one,
      /// which is left to the context menu. The plot is wrapped in a fresh MVModel and handed to
      /// MVFormMain.dragMVModel.
      /// </summary>
      private void dataGridViewPlots_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
      { try
        { if (e.ColumnIndex != Const_ColumnRowHeader) { return; }
          if (e.Button == MouseButtons.Right) { return; }
          if (e.RowIndex < 0 || e.RowIndex >= dataGridViewPlots.Rows.Count) { return; }
          if (questionForCancellation()) { return; }
          string plotName = (string)(dataGridViewPlots.Rows[e.RowIndex].Cells[Const_ColumnPlotName].Value);
          MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
          if (mvSP == null) 
          { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                            "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
            return;
          }
          MVModel pm = new MVModel();
          pm.mvSinglePlotList.Add(mvSP);
          MVFormMain.dragMVModel(dataGridViewPlots, pm) ;
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                           + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                            "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Drags an add function from its row header. An MVFctDefinition built from the equation and
      /// the function goes along with it under a fixed internal name. dataGridViewPlots_DragDrop
      /// expects exactly this pair and gives that function the add function's name.
      /// </summary>
      private void dataGridViewAddFcts_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
      { try
        { if (e.ColumnIndex != Const_ColumnRowHeader) { return; }
          if (e.Button == MouseButtons.Right) { return; }
          if (e.RowIndex < 0 || e.RowIndex >= dataGridViewAddFcts.Rows.Count) { return; }
          if (questionForCancellation()) { return; }
          if (dataGridViewPlots.SelectedRows?.Count > 0)
          { string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
            MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
            if (mvSP == null) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                              "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
              return;
            }
            if (!mvSP.isDglGew()) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! " 
                              + "Der Plot ist vom Typ ["+mvSP.getSinglePlotType().ToString()+"]." + "\r\n"
                              + "Zusatzfunktionen können nur für Differentialgleichungen definiert sein.",
                              "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              return;
            }
            string addFctName = string.Empty;
            addFctName = (string)dataGridViewAddFcts.Rows[e.RowIndex].Cells[Const_ColumnAddFctName].Value;
            MVAddDglFct mvAddFct = ((MVDglGew)mvSP).mvAddFctList.Find(x => (string.Compare(addFctName, x.name) == 0) );
            if (mvAddFct == null) 
            { MessageBox.Show("Ausgewählte Zusatzfunktion ["+addFctName+"] nicht vorhanden bzw. nicht gefunden!",
                              "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
              return;
            }
            MVModel mMVM = new MVModel();
            mMVM.mvSinglePlotList.Add(mvAddFct);
            mMVM.mvSinglePlotList.Add(new MVFctDefinition("MVAddDglInternalName_jfd7kj3w", (MVDglGew)mvSP, mvAddFct));
            MVFormMain.dragMVModel(dataGridViewAddFcts, mMVM);
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                        + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                                           "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      } 

      /// <summary>
      /// The effect is reset to None first. A drop is refused when the solve check gives true or
      /// when MVFormMain.dragOver sets no other effect.
      /// </summary>
      private void dataGridViewPlots_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
      { try
        { e.Effect = DragDropEffects.None;
          if (questionForCancellation()) { return; }
          MVFormMain.dragOver(this, e);
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                         + "\r\nMessage: [" + exc.Message + "]" + "\r\n",
                          "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Same rule for the add-function grid.
      /// </summary>
      private void dataGridViewAddFcts_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
      { try
        { e.Effect = DragDropEffects.None;
          if (questionForCancellation()) { return; }
          MVFormMain.dragOver(this, e);
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                         + "\r\nMessage: [" + exc.Message + "]" + "\r\n",
                          "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Checks a constant's name, then asks whether a name already used as a variable, function or
      /// derivative in the local plots should still be kept. Returns false for an invalid name and
      /// for any answer other than Yes, so No and Cancel behave alike.
      /// </summary>
      private bool validationCheck(MCScalar mvConstDef, out string rc_Str)
      { bool ok = true;
        rc_Str = string.Empty;
        MVExpression.isValidName(mvConstDef.name, ref rc_Str, string.Empty);
        if (rc_Str.Length > 0) 
        { MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\r\n" + rc_Str, "Fehler" );
          return rc_Str.Length == 0;
        }
        //
        // Check for using a constant name to be used already as a function or D-function name:
        //
        MVModel mvMOD = new MVModel();
        mvMOD.mvSinglePlotList = localPlotList;
        if (!mvMOD.checkForUsedVariable(mvConstDef.name, ref rc_Str))
        { if (MessageBox.Show("Die Konstante ["+mvConstDef.name+ "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:"
                                + "\r\n\r\n" + rc_Str + "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!"
                                + "\r\n\r\nSoll die Konstante dennoch unter diesem Namen definiert werden?",
                              "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) 
          { ok = false;
          }
        }  
        return ok;
      }

      private void dataGridViewPlots_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
      { try
        { string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop, true);
          MVModel pmCopy; int[] indArr;
          // Only the first path of a multi-file drop is loaded, through
          // MVFormMain.dragAndDrop_FileLoad.
          if (paths != null && paths.Length > 0 && MVFormMain.dragAndDrop_FileLoad(paths[0], pOrgModel.mvGraphics, out pmCopy, out indArr) )
          { int count = 0;
            int index2Highlight = 0;
            if (!pmCopy.hasSinglePlots())
            { MessageBox.Show("Hierher können nur Plots gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
              return;
            }
            // A dragged add function travels together with a function. That function takes the add
            // function's name and is merged as a plot, while the add function itself is skipped
            // below. An add function without a function throws, and the catch shows it as a
            // message.
            if (pmCopy.hasAddFct())
            { MVSinglePlot mvAdd = pmCopy.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);
              MVSinglePlot mvFct = pmCopy.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);
              if (mvAdd != null && mvFct != null)
              { mvFct.name = mvAdd.name;
              } else
              { throw new Exception("Interner Datenfehler! Es liegt nur eine MVDgl-Zusatzfunktion allein vor, - ohne Funktion!");
              }
            }
            foreach (MVSinglePlot mvSP in pmCopy.mvSinglePlotList)
            { if (mvSP.isDglAddFct()) continue;
              MVSinglePlot mvl = localPlotList.Find(x => (string.Compare(x.name, mvSP.name) == 0));
              // A plot with the same name is replaced at its index and its graphics membership is
              // inherited. E.g. an existing 'f1' in graphics G1 and G2 is replaced by the dropped
              // 'f1', which stays in G1 and G2.
              if (mvl != null) // found an existing plot
              { mvSP.mvGraphicNamesList = new List<string>(mvl.mvGraphicNamesList);
                index2Highlight = localPlotList.IndexOf(mvl);
                localPlotList[index2Highlight] = mvSP;
              }
              else // plot not found -> define new one by name
              { if (localPlotList.Count >= MVModel.Const_MaxPlotsCount) 
                { MessageBox.Show("Die maximale Anzahl ["+ MVModel.Const_MaxPlotsCount.ToString()
                                  + "] von Plots ist bereits erreicht! "
                                  + "Die Funktion "
                                  + "kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                  break;
                }
                mvSP.mvGraphicNamesList = new List<string> { pOrgModel.mvGraphics.name };
                localPlotList.Add(mvSP);
                index2Highlight = localPlotList.Count - 1;
              }
              count++;
            }
            if (count > 0) 
            { dialogDataChanged = true;
              updateDataGridViewPlots();
            }
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                               + "\r\nMessage: [" + exc.Message + "]" + "\r\n",
                          "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Merges a dropped add function into the selected equation's list. If the file holds no add
      /// function, its first function is converted into one with the same name. An existing name is
      /// replaced in place; otherwise the function is appended while the list is below
      /// Const_MaxAddFctsCount. With no plot selected, nothing is merged.
      /// </summary>
      private void dataGridViewAddFcts_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
      { try
        { string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop, true);
          MVModel pmCopy; int[] indArr;
          if (paths != null && paths.Length > 0 && MVFormMain.dragAndDrop_FileLoad(paths[0], pOrgModel.mvGraphics, out pmCopy, out indArr) )
          { int count = 0;
            int index2Highlight = 0;
            MVSinglePlot selectedRow_mvSP = null;
            if (!pmCopy.hasSinglePlots())
            { MessageBox.Show("Hierher können nur Zusatzfunktionen und Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
              return;
            }
            if ( dataGridViewPlots.SelectedRows?.Count > 0 )
            { string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;
              selectedRow_mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
              if (selectedRow_mvSP == null) 
              { MessageBox.Show("Selektierter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                            "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return;
              }
              if (!selectedRow_mvSP.isDglGew()) 
              { MessageBox.Show("Selektierter Plot ["+plotName+"] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! " 
                                + "Der Plot ist vom Typ ["+selectedRow_mvSP.getSinglePlotType().ToString()+"]." + "\r\n"
                                + "Zusatzfunktionen können nur für Differentialgleichungen definiert werden.",
                                 "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                return;
              }
              // Only one add function is taken from the file: the first DGLADDFCT entry that Find
              // returns.
              MVSinglePlot mvSP = pmCopy.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);
              if (mvSP == null)  // Ziehen einer Funktion (im Regelfall) -> Funktion in Zusatzfunktion wandeln
              { MVSinglePlot mvFct = pmCopy.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);
                if (mvFct != null)
                { mvSP = new MVAddDglFct(mvFct.name, (MVFctDefinition)mvFct);
                }
              }
              if (mvSP == null) 
              { MessageBox.Show("Hierher können nur Zusatzfunktionen oder Funktionen gezogen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                return;
              }
              List<MVAddDglFct> addFctList = ((MVDglGew)selectedRow_mvSP).mvAddFctList;
              MVAddDglFct mvl = addFctList.Find(x => string.Compare(x.name, mvSP.name) == 0);
              if (mvl != null)
              { index2Highlight = addFctList.IndexOf(mvl);
                // The replacement keeps the existing index, so the function keeps its place in the
                // list.
                addFctList[index2Highlight] = (MVAddDglFct)mvSP;
              }
              else 
              { if (addFctList.Count >= MVModel.Const_MaxAddFctsCount) 
                { MessageBox.Show("Die maximale Anzahl ["+ MVModel.Const_MaxAddFctsCount.ToString()
                                  + "] von Zusatzfunktionen ist bereits erreicht! "
                                  + "Die Funktion "
                                  + "kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                  return;
                }
                addFctList.Add((MVAddDglFct)mvSP);
                index2Highlight = addFctList.Count - 1;
              }
              count++;
            }
            if (count > 0) 
            { dialogDataChanged = true;
              updateDataGridViewAddFcts(selectedRow_mvSP);
            }
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                               + "\r\nMessage: [" + exc.Message + "]" + "\r\n",
                          "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Disables both grids and the two action buttons and shows the wait cursor during a solve,
      /// and restores them afterwards. MCTask.resetCtsAndToken runs on both calls. In
      /// buttonActionSolveDgl_Click it runs before StartNew, so the task gets the token as it
      /// stands after the reset.
      /// </summary>
      private void dialogIsEnabled(bool isEn)
      { dataGridViewPlots.Enabled = isEn;
        dataGridViewAddFcts.Enabled = isEn;
        buttonAddFct.Enabled = isEn;
        buttonComputeSolutions.Enabled = isEn;
        Cursor = isEn ? orgCursor : Cursors.WaitCursor;
        MCTask.resetCtsAndToken();
      }

      /// <summary>
      /// Passes the current solve task to MCTask.questionForCancellation. Callers return early
      /// whenever it gives true, and FormClosing then cancels the close.
      /// </summary>
      private bool questionForCancellation()
      { return MCTask.questionForCancellation(actionWorkerSolvingDgl_Task, string.Empty);
      }

      /// <summary>
      /// The running or last solve task; waitForTask waits on it when the result arrives.
      /// </summary>
      private Task actionWorkerSolvingDgl_Task = null;
      private Cursor orgCursor;
      /// <summary>
      /// Solves the selected equation in the background. The plot is packed into
      /// MCObjPassedSolveDgl, the dialog is disabled, and actionWorkerSolvingDgl starts on a Task
      /// with MCTask.cancellationToken. If starting throws, the catch re-enables the dialog.
      /// </summary>
      private void buttonActionSolveDgl_Click(object sender, EventArgs e)
      { try
        { 
          if (questionForCancellation()) { return; }
          // Works on the first selected row; with no selection the click does nothing.
          if (dataGridViewPlots.SelectedRows?.Count > 0)
          { string plotName = (string)dataGridViewPlots.SelectedRows[0].Cells[Const_ColumnPlotName].Value;

            MVSinglePlot mvSP = localPlotList.Find(x => (string.Compare(plotName, x.name) == 0) );
            if (mvSP == null) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] nicht vorhanden bzw. nicht gefunden!",
                              "Datenfehler:", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
              return;
            }
            if (!mvSP.isDglGew()) 
            { MessageBox.Show("Ausgewählter Plot ["+plotName+"] aus der Plot-Tabelle ist keine (gewöhnliche) Differentialgleichung! " 
                              + "Der Plot ist vom Typ ["+mvSP.getSinglePlotType().ToString()+"]." + "\r\n"
                              + "Lösungs- und damit Zusatzfunktionen können hier nur für Differentialgleichungen berechnet werden.",
                              "Information:", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
              return;
            }
            //
            var mcObjPassed = new MCObjPassedSolveDgl 
                              { mvSP = mvSP
                              };
            dialogIsEnabled(false); 
            actionWorkerSolvingDgl_Task = Task.Factory.StartNew(new Action(delegate () { actionWorkerSolvingDgl(mcObjPassed); }), MCTask.cancellationToken);
          }
        } catch (Exception exc)
        { dialogIsEnabled(true);
          MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                         + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                              "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Runs on the UI thread via BeginInvoke from the worker. It waits for the task and
      /// re-enables the dialog. Unless the wait fails or the user cancelled, it takes each computed
      /// function into the equation's list. Results are kept even when rc reports an error. The
      /// message then shows excStr for EXCEPTION, rcStr for other error codes, and rcStr as the
      /// result when there is no error.
      /// </summary>
      private void showActionWorkerResultOfSolvedDgl(MCObjPassedSolveDgl objPassed)
      { try
        { bool wft_ok = MCTask.waitForTask(actionWorkerSolvingDgl_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);
          dialogIsEnabled(true);
          if (!wft_ok) return;

          List<MCAddDglFct> mcAFL = objPassed.mcAddFctList;
          MVSinglePlot   mvSP = objPassed.mvSP;
          MCDglGew.MCSolutionError rc = objPassed.rc;
          string           rcStr = objPassed.rcStr;
          string          excStr = objPassed.excStr;
          MVAddDglFct mvAddFct_td = null;
          MVAddDglFct mvAddFct_rd = null;

          // After a cancellation no computed function is taken over.
          if (rc == MCDglGew.MCSolutionError.CANCELLED_BY_USER)
          { MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" + "\r\n\n"
                                + "rc = ["+rc.ToString()+"]" + "\r\n\n"
                                + objPassed.rcStr, "Fehler aufgetreten!");
            return;
          }
          if ( mvSP.isDglGew() )
          { if (mcAFL?.Count > 0)
            { foreach (MCAddDglFct mcAF in mcAFL)
              { mvAddFct_td = new MVAddDglFct(mcAF);
                MVDglMethod dglMeth = null;
                // visible = true only sticks for new entries. For an existing name,
                // takeoverOfAddFctInList keeps the earlier visibility because computed is true.
                // Full solutions also take pen and legend from the method flagged as symbolic full
                // solution.
                if (mvAddFct_td.isFullSolution())
                { mvAddFct_td.visible = true;
                  dglMeth = MVVarious.mvDglMethodList.Find(x => x.isSymbolicFullSolution());
                  if (dglMeth != null)
                  { mvAddFct_td.mvPen = dglMeth.mvPen.getCopy();
                    mvAddFct_td.mvLegend = dglMeth.mvLegend.getCopy();
                  }
                }
                // mvAddFct_rd only records that at least one takeover succeeded, which triggers
                // the refresh below.
                if (takeoverOfAddFctInList(((MVDglGew)mvSP).mvAddFctList, mvAddFct_td, true))
                { mvAddFct_rd = mvAddFct_td;
                }
              }
            }

            if (mvAddFct_rd != null)
            { dialogDataChanged = true;
              updateDataGridViewAddFcts(mvSP);
            }
            if (rc == MCDglGew.MCSolutionError.EXCEPTION)
            { MessageBox.Show("Exception aufgetreten! rc = [" + rc.ToString() + "]" 
                    + Const_MessageSeparator + excStr, "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
            else if (rc != MCDglGew.MCSolutionError.NO_ERROR)
            { MessageBox.Show("Die Berechnung ist mit Fehlercode rc=["+rc.ToString()+"] zurückgekommen! Die Berechnung verlief nicht "+
                              "fehlerfrei!"
                              + Const_MessageSeparator + rcStr, "Information!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
            else // Kein Fehler
            { MessageBox.Show(rcStr, "Ergebnis!");
            }
          }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                           + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                           "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Runs on the worker thread. First, second and nth order equations all go through MCDglNGew,
      /// and systems through MCDglSysGew. Any other type leaves rc as UNDEF, which the UI reports
      /// as an error code. Exceptions are turned into rc and excStr, so the result is posted back
      /// after a failure too and the dialog is re-enabled.
      /// </summary>
      private void actionWorkerSolvingDgl(object obj_para)
      { MCObjPassedSolveDgl objParams = (MCObjPassedSolveDgl)obj_para;
        string mes_str = string.Empty;

        try 
        { MVSinglePlot mvSP = objParams.mvSP;
          if (mvSP.isDgl1Gew() || mvSP.isDgl2Gew() || mvSP.isDglNGew() ) 
          { MCDglNGew dgl = new MCDglNGew((MVDglGew)mvSP, localScalarList);
            // The out arguments are fields of objParams, so the solver writes straight into the
            // object the UI reads later.
            objParams.rc = dgl.computeSolutions(out objParams.mcAddFctList, out objParams.rcStr);
            objParams.excStr = string.Empty;
          } 
          else if (mvSP.isDglSysGew()) 
          { MCDglSysGew dgl = new MCDglSysGew((MVDglSysGew)mvSP, localScalarList);
            objParams.rc = dgl.computeSolutions(out objParams.mcAddFctList, out objParams.rcStr);
            objParams.excStr = string.Empty;
          }
        } catch (Exception exc) 
        { objParams.excStr = "Beim Lösen der Dgl. aufgetretene Meldungen:" + "\r\n" + "\n" + objParams.rcStr
                            + Const_MessageSeparator
                            + "Fehler in der Berechnung der Lösung aufgetreten!" + "\r\n"
                            + "\nMessage: [ " + exc.Message + " ]";
          // MCTask.isOperationCanceledException separates a user cancellation from other failures;
          // excStr above already includes any rcStr text the solver wrote before throwing.
          objParams.rc = MCTask.isOperationCanceledException(exc)? MCDglGew.MCSolutionError.CANCELLED_BY_USER
                                                                 : MCDglGew.MCSolutionError.EXCEPTION;
        }
        // BeginInvoke posts the result to the UI thread without waiting, so the task can finish;
        // showActionWorkerResultOfSolvedDgl then waits for it.
        this.BeginInvoke(new showActionWorkerResultOfSolvedDgl_Delegate(showActionWorkerResultOfSolvedDgl), new object[1] { objParams } );
      }

      /// <summary>
      /// Checks an add function's name with isValidPlotName; if a message results, it is shown and
      /// false is returned.
      /// </summary>
      private bool validationCheck(MVAddDglFct mvAddDglFct, out string rc_Str)
      { bool ok = true;
        rc_Str = string.Empty;
        MVExpression.isValidPlotName(mvAddDglFct.name, ref rc_Str);
        if (rc_Str.Length > 0) 
        { MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\n" + rc_Str, "Fehler" );
          return !ok;
        }
        return ok;
      }

      /// <summary>
      /// Takes over the calculated additional function into list
      /// </summary>
      private bool takeoverOfAddFctInList(List<MVAddDglFct> addFctList, MVAddDglFct mvAddFct, bool computed)
      { bool ok = true;
        string rc_str;
        // An invalid name is rejected with a message and false. A valid name either updates the
        // existing entry of that name or appends the function; appending fails with false once
        // Const_MaxAddFctsCount entries exist.
        if ( validationCheck(mvAddFct, out rc_str) )
        { MVAddDglFct afl = addFctList.Find(x => (string.Compare(x.name, mvAddFct.name) == 0));
          if (afl != null) // found an existing additional function
          { 
            // The existing entry's pen and legend go into the new function before the new function
            // is copied over the entry. This way the user's styling survives a recalculation, and
            // the entry object itself stays in the list.
            afl.mvPen.copyTo(mvAddFct.mvPen);
            afl.mvLegend.copyTo(mvAddFct.mvLegend);
            bool preVisible = afl.visible;
            List<MCScalar> preMcSl = afl.mcScalarList;
            mvAddFct.copyTo(afl);
            // computed decides what survives from the old entry. After a calculation, the old
            // visibility is kept and the new scalar list is taken. For a manual takeover, the old
            // scalar list is kept and the new visibility is taken.
            if (!computed)
            { afl.mcScalarList = preMcSl;
            }
            if (computed) // after (re)calculation a set add function s invisible by default, but not by manual definition 
            { afl.visible = preVisible;
            }
          }
          else // additional function not found -> define new one by name
          { if (addFctList.Count >= MVModel.Const_MaxAddFctsCount) 
            { MessageBox.Show("Die maximale Anzahl ["+ MVModel.Const_MaxAddFctsCount.ToString()
                              + "] von Zusatzfunktionen ist bereits erreicht! "
                              + "Die Funktion "
                              + "kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
              return !ok;
            }
            addFctList.Add(mvAddFct);
          }
          return ok;
        }
        return !ok;
      }

      /// <summary>
      /// Discards the local edits and closes. FormClosing then restores the model's scalar list and
      /// reports OK if an earlier Apply changed data.
      /// </summary>
      private void buttonCancel_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          localPlotList.Clear();
          localScalarList.Clear();
          Close();
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                         + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                          "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Copies the local data into the caller's lists with getCopy, so the local objects stay
      /// separate and editing can continue. The scalar target is the list captured in the
      /// constructor, not the local list the model points at now.
      /// </summary>
      private void buttonApply_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          string rc_str;
          getData(out rc_str);
          if (rc_str.Length > 0) 
          { MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\n" + rc_str, "Fehler" );
            return;
          }
          pOrgPlotList.Clear();
          foreach (MVSinglePlot plot in localPlotList) { pOrgPlotList.Add(plot.getCopy()); }
          pOrgScalarList.Clear();
          foreach (MCScalar scalar in localScalarList) { pOrgScalarList.Add(scalar.getCopy()); }
          // Only real changes count, so an Apply without edits does not force OK on close;
          // resetting the flag clears the '*' marker.
          if (dialogDataChanged) { appliedDataDifferent = true; }
          dialogDataChanged = false;
        }
        catch (Exception exc)
        {
          MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n"                                                                              + "\r\nMessage: [" + exc.Message + "]",
                          "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Hands over the local objects themselves, without copies, then empties the local lists,
      /// which removes only the list entries. DialogResult becomes OK only for unapplied changes;
      /// otherwise FormClosing reports OK if an earlier Apply changed data.
      /// </summary>
      private void buttonOk_Click(object sender, EventArgs e)
      { try
        { if (questionForCancellation()) { return; }
          string rc_str;
          getData(out rc_str);
          if (rc_str.Length > 0) 
          { MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n\n" + rc_str, "Fehler");
            return;
          }
          pOrgPlotList.Clear();
          foreach (MVSinglePlot plot in localPlotList) { pOrgPlotList.Add(plot); }
          pOrgScalarList.Clear();
          foreach (MCScalar scalar in localScalarList) { pOrgScalarList.Add(scalar); }
          localPlotList.Clear();
          localScalarList.Clear();
          if (dialogDataChanged) { DialogResult = DialogResult.OK; }
          Close();
        } catch (Exception exc)
        { MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" + "\r\n"                                                                                    + "\r\nMessage: [" + exc.Message + "]",
                          "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      /// <summary>
      /// Shared by the form and both grids. KeyPreview lets the form see keys first, so F1 and
      /// Escape work anywhere, while Delete acts only when a grid is the sender.
      /// </summary>
      private void MVFormPlotOverview_KeyDown(object sender, KeyEventArgs e)
      { if (sender == dataGridViewPlots && e.KeyCode == Keys.Delete) // Key delete 
        { try
          { if (questionForCancellation()) { return; }
            if ( dataGridViewPlots.Rows.Count > 0 && dataGridViewPlots.CurrentRow != null ) 
            { int rowIndex = dataGridViewPlots.CurrentRow.Index;
              // List entry and grid row are removed at the same index, which keeps their order in
              // step; no confirmation is asked.
              localPlotList.RemoveAt(rowIndex);
              dataGridViewPlots.Rows.RemoveAt(rowIndex);
              dialogDataChanged = true;
              contextMenuItemsPlotSetEnable(localPlotList.Count > 0);
            } 
          } catch (Exception exc)
          { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                           + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
          }
        } else if (sender == dataGridViewAddFcts && e.KeyCode == Keys.Delete) // Key delete 
        { try
          { if (questionForCancellation()) { return; }
            if ( dataGridViewAddFcts.Rows.Count > 0 && dataGridViewAddFcts.CurrentRow != null ) 
            { int rowIndex = dataGridViewAddFcts.CurrentRow.Index;
              // Removes the function from the selected equation's own list through the alias.
              localAddFctList.RemoveAt(rowIndex);
              dataGridViewAddFcts.Rows.RemoveAt(rowIndex);
              dialogDataChanged = true;
              contextMenuItemsAddFctsSetEnable(localAddFctList.Count > 0);
            } 
          } catch (Exception exc)
          { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                           + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                             "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
          }
        } else if ( sender == this && e.KeyCode == Keys.F1 ) // Key F1 = Help
        { Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, defaultTitle);
        } else if ( sender == this && e.KeyCode == Keys.Escape ) // Key Escape
        { buttonCancel_Click(sender, null);
        }
      }

      /// <summary>
      /// Refuses to close while the solve check gives true. Otherwise it puts the original scalar
      /// list back on the model, undoing the constructor's swap.
      /// </summary>
      private void MVFormPlotOverview_FormClosing(object sender, FormClosingEventArgs e)
      { try
        { if (questionForCancellation()) { e.Cancel = true; return; }
          pOrgModel.mcScalarList = pOrgScalarList;
          if (appliedDataDifferent) { DialogResult = DialogResult.OK; }
        } catch (Exception exc)
        { MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" + "\r\n"
                                                                         + "\nMessage: [ " + exc.Message + " ]" + "\r\n",
                          "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
      }

      
      private void buttonDglSolutionTest_Click(object sender, EventArgs e)
      { }

      /// <summary>
      /// Carries input and results between the UI and the worker task: the UI fills mvSP, the
      /// worker fills the rest, and showActionWorkerResultOfSolvedDgl reads it after BeginInvoke.
      /// rc starts as UNDEF, so a plot type the worker does not handle keeps that code.
      /// </summary>
      private class MCObjPassedSolveDgl
      { public List<MCAddDglFct> mcAddFctList;
        public MVSinglePlot   mvSP;
        public MCDglGew.MCSolutionError rc;
        public string           rcStr;
        public string          excStr;
        public MCObjPassedSolveDgl()
        {  mcAddFctList = null;
                   mvSP = null;
                     rc = MCDglGew.MCSolutionError.UNDEF;
                  rcStr = string.Empty;
                 excStr = string.Empty;
        }
      }

      /// <summary>
      /// Signature used to marshal the result back to the UI thread through BeginInvoke.
      /// </summary>
      private delegate void showActionWorkerResultOfSolvedDgl_Delegate(MCObjPassedSolveDgl objPassed);
    }
}
