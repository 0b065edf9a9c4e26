/*
 * Holds two boolean options (symbolic defaults on, plausibility off), copies them between
 * instances, and saves them as tagged records. writeToFile puts an int field id before each value
 * and closes the block with an end id. readFromFile loops over ids until that end id, so fields
 * may arrive in any order or be absent.
 */
using System.Linq;
using System.IO;

namespace SelvaVel
{
    public class MCSettings
    {
        public bool symbolic;
        public bool plausibility;

        public enum MCSettingsFid
        {
            FID_SYMBOLIC = 1,
            FID_PLAUSIBILITY = 2,
            FID_END = 999, // do not change this line!
        }

        // default constructor
        public MCSettings()
        {
            symbolic = true;
            plausibility = false;
        }

        /// <summary>
        /// Field defaults are not applied here; every value comes from mcSet, and a null mcSet
        /// throws when copyTo is called.
        /// </summary>
        public MCSettings(MCSettings mcSet)
        {
            mcSet.copyTo(this);
        }

        // --- get a copy of itself ---
        public MCSettings getCopy()
        {
            MCSettings dest = new MCSettings();
            copyTo(dest);
            return (dest);
        }

        public void copyTo(MCSettings cp)
        {
            cp.symbolic = symbolic;
            cp.plausibility = plausibility;
        }

        // write only data fields to binary file
        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MCSettingsFid.FID_SYMBOLIC);
            binWriter.Write(symbolic);
            binWriter.Write((int)MCSettingsFid.FID_PLAUSIBILITY);
            binWriter.Write(plausibility);

            // readFromFile only stops at this marker, so it must come last.
            binWriter.Write((int)MCSettingsFid.FID_END);
        }

        // read only data fields from binary file
        public bool readFromFile(BinaryReader binReader)
        {
            bool eof = false;
            while (!eof)
            {
                MCSettingsFid fid = (MCSettingsFid)binReader.ReadInt32();
                switch (fid)
                {
                    case MCSettingsFid.FID_END:
                        eof = true;
                        break;

                    case MCSettingsFid.FID_SYMBOLIC:
                        symbolic = binReader.ReadBoolean();
                        break;
                    case MCSettingsFid.FID_PLAUSIBILITY:
                        plausibility = binReader.ReadBoolean();
                        break;
                    default:
                        // An unknown id stops reading; fields already read stay set, and the
                        // reader is left just past that id.
                        return (false);
                }
            }
            return (true);
        }


    }   // end of class MCSettings
}
