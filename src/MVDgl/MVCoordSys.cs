/*
 * Holds the settings of a 2D cartesian plot coordinate system: the visible x and y range, a
 * two-value origin, grid start and spacing per axis, a linear or logarithmic style per axis, a dB
 * flag for y and the axis labels. The constructor sets a fixed default plot. getCopy builds a
 * default object and overwrites it through copyTo, and differsFrom compares the same values one by
 * one. writeToFile and readFromFile exchange the fields as a tagged binary stream: each value
 * follows its mvCSFid number, and FID_END closes the stream. The grid line counts are derived from
 * range, grid start, spacing and style.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MVDgl
{
/*
=============================================================================

   MVCoordSys.cs

Definiert ein cartesische 2d-Koordinaten-System.


------------------------ 24.03.09 --------------------
*/
   public class MVCoordSys
   {
      /// <summary>
      /// Record tags of the binary format: each field is preceded by its int number, so renumbering
      /// a member breaks reading of streams written with the old number.
      /// </summary>
      public enum mvCSFid
      {
         FID_XMIN = 1,
         FID_YMIN,
         FID_XMAX,
         FID_YMAX,
         FID_X0_0,
         FID_X0_1,
         FID_GRID_XSTART,
         FID_GRID_YSTART,
         FID_GRID_XDELTA,
         FID_GRID_YDELTA,
         FID_GRID_LINESVISIBLE,
         FID_XSTYLE,
         FID_YSTYLE,
         FID_LABELX,
         FID_LABELY,
         /// <summary>
         /// Set explicitly to 17, so no member has the number 16, and a record tagged 16 makes
         /// readFromFile return false.
         /// </summary>
         FID_YSTYLE_DB = 17,
         /// <summary>
         /// Terminator written last by writeToFile; readFromFile stops reading when it meets it.
         /// </summary>
         FID_END = 999
      }
      /// <summary>
      /// Written as an int by writeToFile and cast back by readFromFile without a range check.
      /// </summary>
      public enum mvCSStyle
      {
         LINEAR = 1,
         LOGARITHM,
      }
      // Definitions und Konstanten
      public double xmin; // x-werte des Plot-Systems
      public double ymin;
      public double xmax;
      public double ymax;
      /// <summary>
      /// Two-element array; copyTo and readFromFile write into the existing array, so it must stay
      /// allocated with length 2.
      /// </summary>
      public double[] x0;  // origo des MVCS in mv-System-coords
      //----------------------------- Grid im Plot ------------------
      public double grid_xstart;
      public double grid_ystart;
      public double grid_xdelta;
      public double grid_ydelta;
      public bool grid_LinesVisible;
      // Koordinaten-Methoden auf den einzelnen Gridlinie
      public mvCSStyle xStyle;     // werden die Grid-Linien linear oder logarithmisch gezogen?
      public mvCSStyle yStyle;     // dito y 
      // probehalber testweise:
      public bool yStyle_dB;

      //--------------------------- legends, labels, ... ------------
      public string labelx;     // eintrag in Plot x-achse der Legenden-Label
      public string labely;     // dito y
/*------------------------------ public methods -----------------------*/
      public MVCoordSys()
      {
         // Default plot: x from -2 to 10, y from -2 to 4, grid lines every 1 unit starting at the
         // lower-left corner, both axes linear.
         this.xmin = -2.0;
         this.ymin = -2.0;
         this.xmax = +10.0;
         this.ymax = +4.0;
         this.x0 = new double[2];
         this.x0[0] = 0.0;
         this.x0[1] = 0.0;
         this.grid_xstart = -2.0;
         this.grid_ystart = -2.0;
         this.grid_xdelta = 1.0;
         this.grid_ydelta = 1.0;
         this.grid_LinesVisible = true;
         this.xStyle = mvCSStyle.LINEAR;    // default : LINEAR
         this.yStyle = mvCSStyle.LINEAR;    // default : LINEAR
         this.yStyle_dB = false;           // probehalber: set if plot shall auto convert to dB and auto setting of axes
         this.labelx = "t [s]";
         this.labely = "r [cm]";
      }
      /*
      ============================================================================
      public MVCoordSys getCopy()

      erzeugt eine Kopie

      Args     : -

      Returns  : MVCoordSys-Kopie
      -------------------------------------------------------------------------------
      24.03.09
      ==========================================================================
      */
      public MVCoordSys getCopy()
      {
         // A fresh object supplies an allocated x0 array, which copyTo then fills element by
         // element.
         MVCoordSys cs = new MVCoordSys();
         this.copyTo(cs);
         return cs;
      }
      /*
    ============================================================================
    public void copyTo(MVCoordSys cp)

    cs-Daten kopieren

    Args     : MVCoordSys cp: Ziel der Kopie

    Returns  : -
 -------------------------------------------------------------------------------
      24.03.09
 ==========================================================================
 */
      public void copyTo(MVCoordSys cp)
      {
         // Overwrites every field of an existing object. x0 is copied element by element into cp's
         // own array, so the copy does not share this object's array, and cp.x0 must already hold
         // two elements.
         cp.xmin = this.xmin;
         cp.ymin = this.ymin;
         cp.xmax = this.xmax;
         cp.ymax = this.ymax;
         cp.x0[0] = this.x0[0];
         cp.x0[1] = this.x0[1];
         cp.grid_xstart = this.grid_xstart;
         cp.grid_ystart = this.grid_ystart;
         cp.grid_xdelta = this.grid_xdelta;
         cp.grid_ydelta = this.grid_ydelta;
         cp.grid_LinesVisible = this.grid_LinesVisible;
         cp.xStyle = this.xStyle;
         cp.yStyle = this.yStyle;
         cp.yStyle_dB = this.yStyle_dB;
         // Strings are immutable, so sharing the label references still gives an independent copy.
         cp.labelx = this.labelx;
         cp.labely = this.labely;
      }
      /*
      ============================================================================
      public double getNrOfGrid_xLines()

      Gibt die Anzahl der Gridlines für die x-Achse zurück.
      Dies ist keine Integer-Zahl, da es möglich ist, eine Gridline auf xmin zu legen.
      Im Falle grid_xdelta <= 0 (bzw. logarithmisch mit xmax <= 0) wird -1 zurückgegeben

      Args     : -

      Returns  : -
   -------------------------------------------------------------------------------
      24.03.09
   ==========================================================================
   */
      public double getNrOfGrid_xLines()
      {
         // A spacing of zero or less returns -1 for both styles, so a negative result marks an
         // axis without a usable grid.
         if (this.grid_xdelta > 0.0)
         {
            // Logarithmic: ten times the decades from grid_xstart to xmax, e.g. grid_xstart 1 and
            // xmax 1000 give 10*3 = 30, while grid_xdelta only gates this branch and does not
            // enter the value. Linear: the number of spacings from grid_xstart to xmax, e.g. the
            // defaults give (10 - (-2)) / 1 = 12, and the result is fractional when the span is
            // not a multiple of the spacing.
            if (this.xStyle == mvCSStyle.LOGARITHM)
               if (xmax > 0.0)
                  return (10 * Math.Log10(xmax / this.grid_xstart));
               else
                  return -1.0;
            else
               return ((this.xmax - this.grid_xstart) / this.grid_xdelta);
         }
         return -1.0;
      }
      /*
      ============================================================================
      public double getNrOfGrid_yLines()

      Gibt die Anzahl der Gridlines für die y-Achse zurück.
      Dies ist keine Integer-Zahl, da es möglich ist, eine Gridline auf ymin zu legen.
      Im Falle grid_ydelta <= 0 (bzw. logarithmisch mit ymax <= 0) wird -1 zurückgegeben

      Args     : -

      Returns  : -
   -------------------------------------------------------------------------------
      24.03.09
   ==========================================================================
   */
      public double getNrOfGrid_yLines()
      {
         // Same rule as for x, with -1 for a spacing of zero or less.
         if (this.grid_ydelta > 0.0)
         {
            // Logarithmic: grid_ystart 1 and ymax 100 give 10*2 = 20. Linear: the defaults give (4
            // - (-2)) / 1 = 6.
            if (this.yStyle == mvCSStyle.LOGARITHM)
               if (ymax > 0.0)
                  return (10 * Math.Log10(ymax / this.grid_ystart));
               else
                  return -1.0;	// nicht unterstützt!
            else
               return ((this.ymax - this.grid_ystart) / this.grid_ydelta);
         }
         return -1.0;
      }
      /*
      ============================================================================
      public bool differsFrom(MVCoordSys cp)

      Gibt zurück, ob cp geändert wurde.

      Args     : -

      Returns  : true - wenn geändert wurde
                 false
   -------------------------------------------------------------------------------
      24.03.09
   ==========================================================================
   */
      public bool differsFrom(MVCoordSys cp)
      {
         // Doubles are compared exactly, so any difference counts as a change; checking stops at
         // the first differing value.
         if (cp.xmin != this.xmin) return true;
         if (cp.ymin != this.ymin) return true;
         if (cp.xmax != this.xmax) return true;
         if (cp.ymax != this.ymax) return true;
         if (cp.x0[0] != this.x0[0]) return true;
         if (cp.x0[1] != this.x0[1]) return true;
         if (cp.grid_xstart != this.grid_xstart) return true;
         if (cp.grid_ystart != this.grid_ystart) return true;
         if (cp.grid_xdelta != this.grid_xdelta) return true;
         if (cp.grid_ydelta != this.grid_ydelta) return true;
         if (cp.grid_LinesVisible != this.grid_LinesVisible) return true;
         if (cp.xStyle != this.xStyle) return true;
         if (cp.yStyle != this.yStyle) return true;
         if (cp.yStyle_dB != this.yStyle_dB) return true;
         // String.Compare uses culture-sensitive rules, and two null labels compare as equal.
         if (String.Compare(cp.labelx, this.labelx) != 0) return true;
         if (String.Compare(cp.labely, this.labely) != 0) return true;
         // Reached only when every compared value matches.
         return false;
      }
      /// <summary>
      /// Writes each field as an int tag followed by its value, with the dB flag placed after the y
      /// style, and ends with FID_END so that readFromFile knows where to stop. Doubles take 8
      /// bytes, bools 1 byte, styles an int, and labels a length-prefixed string.
      /// </summary>
      public void writeToFile(System.IO.BinaryWriter binWriter)
      {
         binWriter.Write((int)mvCSFid.FID_XMIN);
         binWriter.Write(this.xmin);
         binWriter.Write((int)mvCSFid.FID_YMIN);
         binWriter.Write(this.ymin);
         binWriter.Write((int)mvCSFid.FID_XMAX);
         binWriter.Write(this.xmax);
         binWriter.Write((int)mvCSFid.FID_YMAX);
         binWriter.Write(this.ymax);

         binWriter.Write((int)mvCSFid.FID_X0_0);
         binWriter.Write(this.x0[0]);
         binWriter.Write((int)mvCSFid.FID_X0_1);
         binWriter.Write(this.x0[1]);

         binWriter.Write((int)mvCSFid.FID_GRID_XSTART);
         binWriter.Write(this.grid_xstart);
         binWriter.Write((int)mvCSFid.FID_GRID_YSTART);
         binWriter.Write(this.grid_ystart);
         binWriter.Write((int)mvCSFid.FID_GRID_XDELTA);
         binWriter.Write(this.grid_xdelta);
         binWriter.Write((int)mvCSFid.FID_GRID_YDELTA);
         binWriter.Write(this.grid_ydelta);
         binWriter.Write((int)mvCSFid.FID_GRID_LINESVISIBLE);
         binWriter.Write(this.grid_LinesVisible);

         binWriter.Write((int)mvCSFid.FID_XSTYLE);
         binWriter.Write((int)this.xStyle);
         binWriter.Write((int)mvCSFid.FID_YSTYLE);
         binWriter.Write((int)this.yStyle);
         // probehalber:
         binWriter.Write((int)mvCSFid.FID_YSTYLE_DB);
         binWriter.Write((bool)this.yStyle_dB);


         binWriter.Write((int)mvCSFid.FID_LABELX);
         binWriter.Write(this.labelx);
         binWriter.Write((int)mvCSFid.FID_LABELY);
         binWriter.Write(this.labely);

         binWriter.Write((int)mvCSFid.FID_END);
      }
      /// <summary>
      /// Reads tag/value records in any order until FID_END and overwrites only the fields that
      /// appear, so absent fields keep their current values. An unknown tag returns false at once,
      /// keeping whatever was read before it. Running out of data makes the reader throw
      /// EndOfStreamException.
      /// </summary>
      public bool readFromFile(System.IO.BinaryReader binReader)
      {
         mvCSFid fid;
         do
         {
            fid = (mvCSFid)binReader.ReadInt32();
            switch (fid)
            {
               // Only leaves the switch; the loop condition then ends reading.
               case mvCSFid.FID_END:
                  break;
               case mvCSFid.FID_XMIN:
                  this.xmin = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_YMIN:
                  this.ymin = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_XMAX:
                  this.xmax = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_YMAX:
                  this.ymax = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_X0_0:
                  this.x0[0] = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_X0_1:
                  this.x0[1] = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_GRID_XSTART:
                  this.grid_xstart = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_GRID_YSTART:
                  this.grid_ystart = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_GRID_XDELTA:
                  this.grid_xdelta = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_GRID_YDELTA:
                  this.grid_ydelta = binReader.ReadDouble();
                  break;
               case mvCSFid.FID_GRID_LINESVISIBLE:
                  this.grid_LinesVisible = binReader.ReadBoolean();
                  break;
               case mvCSFid.FID_XSTYLE:
                  this.xStyle = (mvCSStyle)binReader.ReadInt32();
                  break;
               case mvCSFid.FID_YSTYLE:
                  this.yStyle = (mvCSStyle)binReader.ReadInt32();
                  break;
               case mvCSFid.FID_YSTYLE_DB:
                  this.yStyle_dB = binReader.ReadBoolean();
                  break;
               case mvCSFid.FID_LABELX:
                  this.labelx = binReader.ReadString();
                  break;
               case mvCSFid.FID_LABELY:
                  this.labely = binReader.ReadString();
                  break;

               // The size of an unknown record's value is not known, so reading cannot go on past
               // it.
               default:
                  return false;
            }

         }
         while (fid != mvCSFid.FID_END);
         return true;
      }
   }
}
