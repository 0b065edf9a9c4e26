/*
 * Dialog that lists every graphics of the given list with a check box and lets the user choose in
 * which of them the named plot appears. The constructor copies the caller's checked-names list
 * into a local working list, and fillData ticks each row whose graphics name is in that list. On
 * OK, getData rebuilds the working list from the ticked rows and testForDataChanged compares it
 * with the caller's list. Only on a change is the caller's list rewritten in place and
 * DialogResult set to OK; Cancel, Escape and an unchanged OK just close the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MVDgl
{
    public partial class MVFormPlotGraphics : Form
   {
      /// <summary>
      /// Used only to build the window title.
      /// </summary>
      private string plotName;
      private List<MVGraphics> pOrgGraphicsList;
      /// <summary>
      /// The caller's list; buttonOk_Click writes the result back into this same object, and that
      /// is how the selection reaches the caller.
      /// </summary>
      private List<string> pOrgCheckedGraphicsNamesList;
      /// <summary>
      /// Working copy edited by the dialog, so the caller's list stays untouched until OK.
      /// </summary>
      private List<string> localCheckedGraphicsNamesList;
      /*
      Die von den Datagridview Spalten/Zeilen repräsentierten Werte, deren Änderung
      erlaubt ist.
      */
      private const int Const_ColumnCheckBox   = 0;
      /// <summary>
      /// Column indices; they must match the order in which ColumnCheckBox and ColumnGraphicsName
      /// are added to the grid.
      /// </summary>
      private const int Const_ColumnGraphicName = 1;

      public MVFormPlotGraphics(List<MVGraphics> pOGL, string pName, List<string> pOCGNL)
      {
         InitializeComponent();
         // Loads the icon from a resource embedded in the assembly, looked up relative to this
         // type's namespace.
         this.Icon = new Icon(this.GetType(), "MVDgl_Icon17.ico");
         plotName = pName;
         pOrgGraphicsList = pOGL;
         pOrgCheckedGraphicsNamesList = pOCGNL;
         // With a null list the dialog still opens, on a new empty list, but that list is not the
         // caller's, so a confirmed selection does not reach the caller.
         if (pOrgCheckedGraphicsNamesList == null)
         {
            MessageBox.Show("plotGraphicsNameList ist null! - interner Datenfehler!", "Fehler");
            pOrgCheckedGraphicsNamesList = new List<string>();
         }
         localCheckedGraphicsNamesList = new List<string>(pOrgCheckedGraphicsNamesList);
         //--- ab hier form-Vordefinitionen initialisieren -----------------------
         this.Text = "Plot \"" + plotName + "\" in Grafikseiten:";
         //--- jetzt die relevanten Daten in Form anzeigen -----------------------
         fillData();
      }
      /*
      ============================================================================
      private void fillData()

      Form-Anzeige der Daten füllen.

      Args     : -

      Returns  : -
   -------------------------------------------------------------------------------
      03.05.19
      ==========================================================================
      */
      private void fillData()
      {
         try
         {
            // Clearing first keeps a repeated fill from adding duplicate rows.
            dataGridView.Rows.Clear();
            foreach (MVGraphics g in pOrgGraphicsList)
            {
               // Rows follow the order of pOrgGraphicsList, and a graphics is shown ticked when
               // its name is in the working list by exact string equality.
               bool b = localCheckedGraphicsNamesList.Contains(g.name);
               dataGridView.Rows.Add(new object[] { b, g.name });
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show("Exception aufgetreten!:\r\n[ " + ex.Message + " ]", "Fehler");
         }
      }
      /*
      ============================================================================
      private bool getData(out string rc_str)

      Daten aus den Dialog-Feldern in die lokalen Daten kopieren.

      Args     : out string rc_str: Fehlermeldung

      Returns  : true - keine Fehler
   -------------------------------------------------------------------------------
      03.05.19
      ==========================================================================
      */
      private bool getData(out string rc_str)
      {
         // Rebuilds the working list from scratch out of the ticked rows, in row order; nothing
         // here fills rc_str, so the result is true.
         rc_str = string.Empty;
         localCheckedGraphicsNamesList.Clear();
         //--- die Zeilen abarbeiten ---------------------------------------------
         foreach (DataGridViewRow dgvr in dataGridView.Rows)
         {
            // The check box cell holds the bool added by fillData or the one set by the user's
            // click.
            bool b = (bool)dgvr.Cells[Const_ColumnCheckBox].Value;
            string g = (string)dgvr.Cells[Const_ColumnGraphicName].Value;
            if (b)
            {
               localCheckedGraphicsNamesList.Add(g); 
            }
         }
         return rc_str.Length == 0;
      }
      /*
      ============================================================================
      private bool testForDataChanged()

      Testen, ob sich Daten geändert haben.

      Args     : -

      Returns  : true - es wurden Daten geändert;
                 false - sonst.
      -------------------------------------------------------------------------------
      03.05.19
      11.03.20	Änderungsvergleich realisiert.
      ==========================================================================
      */
      private bool testForDataChanged()
      {
         //--- testen, ob Membercount unterschiedlich ist ------------------------
         if (localCheckedGraphicsNamesList.Count != pOrgCheckedGraphicsNamesList.Count)
         {
            // Different sizes always mean a change.
            return true;
         }
         //--- testen - org \in new? ---------------------------------------------
         foreach (string graphicsName in localCheckedGraphicsNamesList)
         {
            // With equal counts the lists are compared as sets in both directions, so order is
            // ignored: [A, B] against [B, A] gives no change, while a working list [A, B] against
            // the caller's [A, C] returns true at B.
            if (!pOrgCheckedGraphicsNamesList.Contains(graphicsName))
            {
               return true;
            }
         }
         foreach (string graphicsName in pOrgCheckedGraphicsNamesList)
         {
            if (!localCheckedGraphicsNamesList.Contains(graphicsName))
            {
               return true;
            }
         }
         // Every name is found in both lists.
         return false;
      }
      /*
   ============================================================================
   private void buttonCancel_Click(object sender, EventArgs e)

   Button-Event: abbrechen

   Args     : -

   Returns  : -
-------------------------------------------------------------------------------
   27.04.19
==========================================================================
*/
      private void buttonCancel_Click(object sender, EventArgs e)
      {
         try
         {
            // Discards the working list and leaves the caller's list and DialogResult unchanged.
            localCheckedGraphicsNamesList.Clear();
            this.Close();
         }
         catch (Exception ex)
         {
            MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!" +
                                "\r\n" +
                                "\nMessage: [ " + ex.Message + " ]" +
                                "\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
         }
      }
      /*
      ============================================================================
      private void buttonOk_Click(object sender, EventArgs e)

      Button-Event: ok

      Args     : -

      Returns  : -
   -------------------------------------------------------------------------------
      27.04.19
      11.03.20	in/out-Parameter.
      16.03.20	Nochmalige Abfrage bei Abbruch entfernt.
      ==========================================================================
      */
      private void buttonOk_Click(object sender, EventArgs e)
      {
         try
         {
            //--- Daten holen -------------------------------------------------------
            string errMsg;
            // The return value is ignored, and only errMsg decides whether the form stays open.
            this.getData(out errMsg);
            if (errMsg.Length > 0)
            {
               MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" +
                                 "\n" + errMsg, "Fehler");
               return;
            }
            if (testForDataChanged())
            {
               //--- org-Liste zurückgeben -------------------------------------
               pOrgCheckedGraphicsNamesList.Clear();
               // Cleared and refilled rather than replaced, so a caller holding the same list
               // object sees the new names.
               foreach (string str in localCheckedGraphicsNamesList)
               {
                  pOrgCheckedGraphicsNamesList.Add(str);
               }
               // Set only on a change, so an unchanged OK closes the form the same way Cancel
               // does.
               DialogResult = DialogResult.OK;
            }
            localCheckedGraphicsNamesList.Clear();
            Close();
         }
         catch (Exception ex)
         {
            MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n" +
                                "\r\n" +
                                "Message: [" + ex.Message + "]",
                                "Fehler",
                                 MessageBoxButtons.OKCancel,
                                 MessageBoxIcon.Warning);
         }
      }

      /// <summary>
      /// KeyPreview is set on the form, so these keys reach it even while the grid has focus.
      /// </summary>
      private void MVFormPlotGraphics_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.F1)
         {
            // Opens the help file's keyword index at the entry for this dialog.
            Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Plots in Grafiken");
         }
         else if (e.KeyCode == Keys.Escape)
         {
            // Reuses the cancel path; that handler does not read its arguments, so passing null
            // EventArgs works.
            buttonCancel_Click(sender, null);
         }
      }

   }
}
