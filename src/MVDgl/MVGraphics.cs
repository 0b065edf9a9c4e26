/*
 * A named graphics page that holds its coordinate system, the names of the plots shown in it and
 * its display settings, with deep copy, name-only equality and a tagged binary format. writeToFile
 * emits MVNAME, then MVCOORDSYS followed by the coordinate system's own records, one MVPLOTNAMES
 * record per plot name, MVSETTINGS followed by the settings' records, and finally MVEND.
 * readFromFile resets all members and then reads the same stream, passing the nested parts to
 * MVCoordSys.readFromFile and MVSettings.readFromFile, which stop at their own terminator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace MVDgl
{
   /*
   =============================================================================

      MVGraphik - Einfache Grafik als Klasse

   */
   public class MVGraphics : IEquatable<MVGraphics>
   {
      /// <summary>
      /// Tags of the outer records only; the nested coordinate-system and settings records use
      /// their own tag sets and are read by their own classes.
      /// </summary>
      private enum MVFileFid
      {
         MVNAME = 1,
         MVCOORDSYS,
         MVPLOTNAMES,
         MVSETTINGS,
         MVEND = 999
      }

      //--- member-Daten MVGraphik --------------------------------------------
      public string name;
      public MVCoordSys cs;
      public List<string> mvPlotNamesList;
      public MVSettings mvSettings;

      //-----------------------------------------------------------------------
      /*
      ============================================================================
      public MVGraphics()
   -------------------------------------------------------------------------------
      18.07.09
      30.04.19	parameterless constructor - call constructor with parameters
      ==========================================================================
      */
      public MVGraphics() : this(string.Empty)
      {
      }
      /*
      ============================================================================
      public MVGraphics(string n)

      Args     : - string n: name der Grafik

      Returns  : -
   -------------------------------------------------------------------------------
      18.07.09
      30.04.19	class layers added.
      02.05.19	Variablen initialisiert.
      10.05.19	Settings hinzugefügt.
      ==========================================================================
      */
      public MVGraphics(string n)
      {
         this.name = n;
         this.cs = new MVCoordSys();
         this.mvPlotNamesList = new List<string>();
         this.mvSettings = new MVSettings();
      }
      public MVGraphics getCopy()
      {
         // The default constructor allocates all members, and copyTo then replaces them with
         // copies.
         MVGraphics tmpGraphik = new MVGraphics();
         this.copyTo(tmpGraphik);
         return tmpGraphik;
      }
      public void copyTo(MVGraphics cp)
      {
         cp.name = this.name;
         // Deep copy: a new coordinate system, a new list and a new settings object, so edits to
         // the copy leave this graphics unchanged; a null member stays null in the copy.
         cp.cs = this.cs?.getCopy();
         if (this.mvPlotNamesList != null)
         {
            cp.mvPlotNamesList = new List<string>(this.mvPlotNamesList);
         }
         else
         {
            cp.mvPlotNamesList = null;
         }
         cp.mvSettings = this.mvSettings?.getCopy();
      }
      //-----------------------------------------------------------------------
      public bool Equals(MVGraphics right)
      {		//is name of graphics unique - name-Test only
         // Equality is by name only, so List methods such as Contains or IndexOf find a graphics
         // with the same name even when its contents differ.
         return string.Compare(this.name, right.name) == 0;
      }
      /*
         ============================================================================
         public void Clear()

         Args     : - 

         Returns  : -
      -------------------------------------------------------------------------------
         06.02.13
      ==========================================================================
      */
      public void Clear()
      {
         // Resets everything except the name; the plot-name list is emptied in place, so any other
         // holder of that list sees it empty too.
         this.cs = new MVCoordSys();
         this.mvPlotNamesList.Clear();
         this.mvSettings = new MVSettings();
      }
      /*
      ============================================================================
      public bool readFromFile(System.IO.BinaryReader binReader)

      Liest die Daten der Grafik aus binReader ein. 

      Args     : System.IO.BinaryReader binReader

      Returns  : true wenn erfolgreich; false sonst
   -------------------------------------------------------------------------------
      18.07.09
      ==========================================================================
      */
      public bool readFromFile(System.IO.BinaryReader binReader)
      {
         // All members are reset first, so anything missing from the stream takes its default and
         // no plot names from the earlier state remain.
         name = string.Empty;
         cs = new MVCoordSys();
         mvPlotNamesList = new List<string>();
         mvSettings = new MVSettings();

         MVFileFid fid;
         bool isOk = true;
         bool fFinished = false;
         // The loop ends at MVEND or as soon as a nested reader reports failure; an unknown outer
         // tag returns false immediately.
         while (fFinished == false & isOk)
         {
            fid = (MVFileFid)binReader.ReadInt32();
            switch (fid)
            {
               case MVFileFid.MVNAME:
                  name = binReader.ReadString();
                  break;
               case MVFileFid.MVCOORDSYS:
                  isOk = this.cs.readFromFile(binReader);
                  break;
               case MVFileFid.MVPLOTNAMES:
                  {
                     string plotName = binReader.ReadString();
                     // Each record adds one name, so the list keeps the order in which the names
                     // were written.
                     mvPlotNamesList.Add(plotName);
                  }
                  break;
               case MVFileFid.MVSETTINGS:
                  {
                     isOk = this.mvSettings.readFromFile(binReader);
                  }
                  break;
               case MVFileFid.MVEND:
                  fFinished = true;
                  break;
               default:
                  return false;
            }
         }
         return isOk;
      }
      public void writeToFile(System.IO.BinaryWriter binWriter)
      {
         binWriter.Write((int)MVFileFid.MVNAME);
         binWriter.Write(this.name);

         binWriter.Write((int)MVFileFid.MVCOORDSYS);
         this.cs.writeToFile(binWriter);

         // One tagged record per name, so an empty list writes none and reads back as an empty
         // list.
         foreach (string plotName in this.mvPlotNamesList)
         {
            binWriter.Write((int)MVFileFid.MVPLOTNAMES);
            binWriter.Write(plotName);
         }
         binWriter.Write((int)MVFileFid.MVSETTINGS);
         this.mvSettings.writeToFile(binWriter);


         binWriter.Write((int)MVFileFid.MVEND);
      }
   }
}
