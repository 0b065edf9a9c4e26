/*
 * Holds two legend flags of a graphics window, defaulting to legend hidden and frame drawn, and
 * stores them in the same tagged binary form as MVCoordSys: an int tag before each value and
 * FID_END last. readFromFile accepts the records in any order, keeps values that are absent and
 * returns false on an unknown tag.
 */
using System.IO;

namespace MVDgl
{
/*
=============================================================================

   MVSettings.cs

Settings eines Grafik-Fensters. 
Beachte, dass alle in dieser Klasse definierten Parameter
1. in der MVGraphics in written-/readFromFile 
   und create- bzw copy-Funktion
   berücksichtigt werden müssen. 

------------------------ 30.04.19 --------------------
*/
   public class MVSettings
   {
      public enum mvSettingsFid
      {
         FID_LEGEND_VISIBLE = 1,
         FID_LEGEND_FRAME,
         FID_END = 999,
      }
      // Definitionen und Konstanten ...
      public bool legendVisible;
      public bool legendFrameDraw;

      // Member-Functions: +++++++++++++++++++++++++++++++++++++++++++++++++++++++
      public MVSettings()
      {
         legendVisible = false;
         legendFrameDraw = true;
      }
      public MVSettings getCopy()
      {
         MVSettings s = new MVSettings();
         this.copyTo(s);
         return s;
      }
      public void copyTo(MVSettings cp)
      {
         cp.legendVisible = this.legendVisible;
         cp.legendFrameDraw = this.legendFrameDraw;
      }
      public void writeToFile(System.IO.BinaryWriter binWriter)
      {
         binWriter.Write((int)mvSettingsFid.FID_LEGEND_VISIBLE);
         binWriter.Write(this.legendVisible);

         binWriter.Write((int)mvSettingsFid.FID_LEGEND_FRAME);
         binWriter.Write(this.legendFrameDraw);

         binWriter.Write((int)mvSettingsFid.FID_END);
      }
      public bool readFromFile(System.IO.BinaryReader binReader)
      {
         mvSettingsFid fid;
         do
         {
            fid = (mvSettingsFid)binReader.ReadInt32();
            switch (fid)
            {
               case mvSettingsFid.FID_END:
                  break;
               case mvSettingsFid.FID_LEGEND_VISIBLE:
                  this.legendVisible = binReader.ReadBoolean();
                  break;
               case mvSettingsFid.FID_LEGEND_FRAME:
                  this.legendFrameDraw = binReader.ReadBoolean();
                  break;
               default:
                  // Stops reading with false, and MVGraphics.readFromFile then ends its own loop
                  // with that result.
                  return false;
            }

         }
         while (fid != mvSettingsFid.FID_END);
         return true;
      }
   }
}
