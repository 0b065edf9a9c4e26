/*
 * Holds a plot legend's visibility, text and position, and copies, compares and stores it. The
 * binary format is a list of int field ids, each followed by its value, and closed by the id 999.
 * readFromFile loops over ids until that end marker, so fields may come in any order and missing
 * ones keep their current values. The text may contain a placeholder that SubstituteYInText
 * replaces.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;

namespace MVDgl
{
    // -------------------------------------------------------------------------
    public class MVLegendData
    {
        /// <summary>
        /// Field ids written before each value; the numbers are part of the stored format and must
        /// not change.
        /// </summary>
        private enum MVLegendFid
        {
            FID_ACTIVE = 1,
            FID_TEXT = 2,
            FID_POSITION = 3,

            FID_END = 999
        } // MVLegendFid

        public bool active;                     // Anzeigen der Legende
        public string text;                     // Text der Legende
        public int position;                    // Position der Legende: 0=rechts,1=links,2=oben,3=unten; damit indirekt Ausrichtung
        /// <summary>
        /// Placeholder in the legend text that SubstituteYInText replaces with the string it is
        /// given.
        /// </summary>
        public const string Const_YFctName_Substitute = "$y";

        public MVLegendData()
        {
            active = false;
            text = string.Empty;
            position = 0;
        } // MVLegendData

        public MVLegendData(bool act, string txt, int pos)
        {
            active = act;
            text = txt;
            position = pos;
        } // MVLegendData

        public MVLegendData getCopy()
        {
            MVLegendData mvLegend = new MVLegendData();
            copyTo(mvLegend);

            return mvLegend;
        } // getCopy

        public void copyTo(MVLegendData cp)
        {
            cp.active = active;
            cp.text = text;
            cp.position = position;
        } // copyTo

        /// <summary>
        /// Returns true at the first field that differs; text is compared with string.Compare,
        /// which is case-sensitive and culture-aware; cp must not be null.
        /// </summary>
        public bool isDifferentFrom(MVLegendData cp)
        {
            if (cp.active != active)
                return true;
            if (string.Compare(cp.text, text) != 0)
                return true;
            if (cp.position != position)
                return true;

            return false;
        } // isDifferentFrom

        /// <summary>
        /// Replaces every placeholder and trims outer white space, e.g. " $y curve" with yStr
        /// "f(x)" becomes "f(x) curve"; the change is kept, so a later call finds no placeholder.
        /// </summary>
        public void SubstituteYInText(string yStr)
        {
            text = (text.Replace(Const_YFctName_Substitute, yStr)).Trim();
        } // SubstituteYInText

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVLegendFid.FID_ACTIVE);
            binWriter.Write(active);
            binWriter.Write((int)MVLegendFid.FID_TEXT);
            binWriter.Write(text);
            binWriter.Write((int)MVLegendFid.FID_POSITION);
            binWriter.Write(position);

            binWriter.Write((int)MVLegendFid.FID_END);
        } // writeToFile

        /// <summary>
        /// Returns false at the first unknown id and leaves the reader inside the record; the
        /// FID_END case inside the switch is never reached because the loop condition ends first.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            for (MVLegendFid fid = (MVLegendFid)binReader.ReadInt32();
                      (fid != MVLegendFid.FID_END);
                      fid = (MVLegendFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVLegendFid.FID_END:
                        break;
                    case MVLegendFid.FID_ACTIVE:
                        active = binReader.ReadBoolean();
                        break;
                    case MVLegendFid.FID_TEXT:
                        text = binReader.ReadString();
                        break;
                    case MVLegendFid.FID_POSITION:
                        position = binReader.ReadInt32();
                        break;
                    default:
                        return false;
                }
            }

            return true;
        } // readFromFile
    } // MVLegendData

} // MVDgl
