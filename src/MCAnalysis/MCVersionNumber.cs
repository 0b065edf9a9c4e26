/*
 * Stores a four-part version number plus an application id, compares two versions field by field,
 * and saves or loads them as a stream of tagged 32-bit integers. Both constructors set the id to
 * the current value, 9601. writeToFile emits every field in a fixed order. readFromFile accepts
 * tags in any order until the end tag, so it overwrites only the fields that appear in the stream.
 */
namespace MCAnalysis
{
    public class MCVersionNumber
    {
        private int mcMainVersion;
        private int mcSubVersion;
        private int mcBuild;
        private int mcRevision;
        private int mcAppId;

        /// <summary>
        /// Each tag is written as an int32 immediately before its field's int32 value. FID_END is
        /// written alone, with no value, and closes the record.
        /// </summary>
        private enum MCVersionNumberFid
        {
            FID_APP_ID = 0,
            FID_MAINVERSION = 1,
            FID_SUBVERSION = 2,
            FID_BUILD = 3,
            FID_REVISION = 4,
            FID_END = 999
        }

        /// <summary>
        /// Each application test checks an inclusive id range, so 9000 and 9199 both count here.
        /// </summary>
        public bool isMVs2Application()
        {
            return (mcAppId >= 9000) && (mcAppId <= 9199);
        }

        public bool isMVc2Application()
        {
            return (mcAppId >= 9200) && (mcAppId <= 9399);
        }

        public bool isMVDglApplication()
        {
            return (mcAppId >= 9400) && (mcAppId <= 9419);
        }

        /// <summary>
        /// Checks the same 9600–9799 range as isThisApplication, so a newly constructed object (id
        /// 9601) returns true for both.
        /// </summary>
        public bool isMCAnaApplication()
        {
            return (mcAppId >= MCVersionNumber.mcAppId_Min) && (mcAppId <= MCVersionNumber.mcAppId_Max);
        }

        public bool isMTuApplication()
        {
            return (mcAppId >= 9800) && (mcAppId <= 9819);
        }

        private const int mcAppId_Min = 9600;
        private const int mcAppId_Max = 9799;
        private const int mcAppId_current = 9601;

        /* constructors */
        public MCVersionNumber ()
        {
            mcMainVersion = 0;
            mcSubVersion = 0;
            mcBuild = 0;
            mcRevision = 0;
            mcAppId = MCVersionNumber.mcAppId_current;
        }
        public MCVersionNumber (int mainVer, int subVer, int build, int revision)
        {
            mcMainVersion = mainVer;
            mcSubVersion = subVer;
            mcBuild = build;
            mcRevision = revision;
            mcAppId = MCVersionNumber.mcAppId_current;
        }
        /* access functions */
        public int getMainVersionNr() { return mcMainVersion;  }
        public int getSubVersionNr() { return mcSubVersion; }
        public int getBuildNr() { return mcBuild; }
        public int getRevisionNr() { return mcRevision; }
        public int getAppIdNr() { return mcAppId; }

        public string getVersionString()
        {
            return (mcMainVersion.ToString() + "." + mcSubVersion.ToString() + "." + mcBuild.ToString() + "." + mcRevision.ToString());
        }

        public static int VersionCompare(MCVersionNumber first, MCVersionNumber second)
        {
            if (first.mcMainVersion != second.mcMainVersion)
            {
                if (first.mcMainVersion > second.mcMainVersion) return 4;
                return -4;
            }
            if (first.mcSubVersion != second.mcSubVersion)
            {
                if (first.mcSubVersion > second.mcSubVersion) return 3;
                return -3;
            }
            if (first.mcBuild != second.mcBuild)
            {
                if (first.mcBuild > second.mcBuild) return 2;
                return -2;
            }
            if (first.mcRevision != second.mcRevision)
            {
                if (first.mcRevision > second.mcRevision) return 1;
                return -1;
            }
            return 0;
        }

        public bool isThisApplication()
        {
            return (mcAppId >= MCVersionNumber.mcAppId_Min) && (mcAppId <= MCVersionNumber.mcAppId_Max);
        }

        /*  IO routines */
        public void writeToFile(System.IO.BinaryWriter binWriter)
        {
            // Five tag/value pairs plus the end tag make 44 bytes, each int32 in the little-endian
            // form used by BinaryWriter.
            binWriter.Write((int)MCVersionNumberFid.FID_APP_ID);
            binWriter.Write(mcAppId);
            binWriter.Write((int)MCVersionNumberFid.FID_MAINVERSION);
            binWriter.Write(mcMainVersion);
            binWriter.Write((int)MCVersionNumberFid.FID_SUBVERSION);
            binWriter.Write(mcSubVersion);
            binWriter.Write((int)MCVersionNumberFid.FID_BUILD);
            binWriter.Write(mcBuild);
            binWriter.Write((int)MCVersionNumberFid.FID_REVISION);
            binWriter.Write(mcRevision);
            binWriter.Write((int)MCVersionNumberFid.FID_END);
        }

        public bool readFromFile(System.IO.BinaryReader binReader)
        {   // returns true: ok, false on file reading error
            MCVersionNumberFid fid;
            // If the stream ends before FID_END, ReadInt32 throws EndOfStreamException instead of
            // returning false. When a tag repeats, its last value wins.
            while ((fid = (MCVersionNumberFid)(binReader.ReadInt32())) != MCVersionNumberFid.FID_END)
            {
                switch (fid)
                {
                    case MCVersionNumberFid.FID_END:
                        break;
                    case MCVersionNumberFid.FID_APP_ID:
                        mcAppId = binReader.ReadInt32();
                        break;
                    case MCVersionNumberFid.FID_MAINVERSION:
                        mcMainVersion = binReader.ReadInt32();
                        break;
                    case MCVersionNumberFid.FID_SUBVERSION:
                        mcSubVersion = binReader.ReadInt32();
                        break;
                    case MCVersionNumberFid.FID_BUILD:
                        mcBuild = binReader.ReadInt32();
                        break;
                    case MCVersionNumberFid.FID_REVISION:
                        mcRevision = binReader.ReadInt32();
                        break;
                    // An unknown tag stops reading at once. Fields read before it keep their new
                    // values, and the reader is left just after that tag.
                    default:
                        {   // this should not happen
                            return false;
                        }
                }
            }
            return true;
        }
    }
}
