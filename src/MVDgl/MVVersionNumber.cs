/*
 * Holds a four-part version number tagged with an application id, written to and read from a
 * binary stream as tagged Int32 fields. Range checks classify the id, and VersionCompare orders
 * two instances field by field. getVersionString formats the version as main.sub.build.revision.
 * New instances take mvAppId_current as their id.
 */
using System;
using System.IO;

namespace MVDgl
{
    public class MVVersionNumber
    {
        private int mvMainVersion;
        private int mvSubVersion;
        private int mvBuild;
        private int mvRevision;
        private int mvAppId;


        /// <summary>
        /// Each check is an inclusive id range, and these five ranges do not overlap, so at most
        /// one of them reports true.
        /// </summary>
        public Boolean isMVs2Application()  { return ((mvAppId >= 9000) && (mvAppId <= 9199)); }
        public Boolean isMVc2Application()  { return ((mvAppId >= 9200) && (mvAppId <= 9399)); }
        public Boolean isMVDglApplication() { return ((mvAppId >= 9400) && (mvAppId <= mvAppId_Max)); }
        public Boolean isMCAnaApplication() { return ((mvAppId >= 9600) && (mvAppId <= 9799)); }
        public Boolean isMTuApplication() { return ((mvAppId >= 9800) && (mvAppId <= 9819)); }

        public MVVersionNumber()
        {
            mvMainVersion = 0; 
            mvSubVersion = 0; 
            mvBuild = 0; 
            mvRevision = 0;
            mvAppId = mvAppId_current;
        }

        /// <summary>
        /// The parts are stored exactly as given, with no range checks.
        /// </summary>
        public MVVersionNumber(int mainVer, int subVer, int build, int revision)
        {
            mvMainVersion = mainVer; mvSubVersion = subVer; mvBuild = build; mvRevision = revision;
            mvAppId = mvAppId_current;
        }

        public string getVersionString()
        {
            return mvMainVersion.ToString()+ "." + mvSubVersion.ToString() + "." +  mvBuild.ToString() + "." +
                mvRevision.ToString();
        }

        public static int VersionCompare(MVVersionNumber first, MVVersionNumber second)
        {
            if (first.mvMainVersion != second.mvMainVersion)
            {
                if (first.mvMainVersion > second.mvMainVersion) return 4;
                else return -4;
            }
            if (first.mvSubVersion != second.mvSubVersion)
            {
                if (first.mvSubVersion > second.mvSubVersion) return 3;
                else return -3;
            }
            if (first.mvBuild != second.mvBuild)
            {
                if (first.mvBuild > second.mvBuild) return 2;
                else return -2;
            }
            if (first.mvRevision != second.mvRevision)
            {
                if (first.mvRevision > second.mvRevision) return 1;
                else return -1;
            }
            return 0;
        }


        private enum MVVersionNumberFid // data-field-ids als eindeutige Identifikatoren für geladene Daten
        {
            FID_APP_ID = (0), FID_MAINVERSION = (1), FID_SUBVERSION = (2), FID_BUILD = (3), FID_REVISION = (4),
            FID_END = 999
        };
        /// <summary>
        /// Tests the same range as isMVDglApplication.
        /// </summary>
        public Boolean isThisApplication()  { return ((mvAppId >= 9400) && (mvAppId <= mvAppId_Max)); }

        const int mvAppId_Min = 9400;
        const int mvAppId_Max = 9419;
        /// <summary>
        /// Both constructors assign this value; readFromFile can replace it with the stored id.
        /// </summary>
        const int mvAppId_current = 9400;
        public void writeToFile(BinaryWriter binWriter)
        {
            // Each field is written as an Int32 tag followed by its Int32 value, and FID_END
            // closes the block, so readFromFile accepts the fields in any order.
            binWriter.Write((Int32)MVVersionNumberFid.FID_APP_ID); binWriter.Write((Int32)mvAppId);
            binWriter.Write((Int32)MVVersionNumberFid.FID_MAINVERSION); binWriter.Write((Int32)mvMainVersion); 
            binWriter.Write((Int32)MVVersionNumberFid.FID_SUBVERSION); binWriter.Write((Int32)mvSubVersion);
            binWriter.Write((Int32)MVVersionNumberFid.FID_BUILD); binWriter.Write((Int32)mvBuild);
            binWriter.Write((Int32)MVVersionNumberFid.FID_REVISION); binWriter.Write((Int32)mvRevision);
            binWriter.Write((Int32)MVVersionNumberFid.FID_END); 
        }

        public Boolean readFromFile(BinaryReader binReader)
        {
            MVVersionNumberFid fid = (MVVersionNumberFid)binReader.ReadInt32();
            // Reads tag/value pairs until the FID_END tag; any field whose tag never appears keeps
            // its current value.
            while (fid != MVVersionNumberFid.FID_END)
            {
                switch (fid)
                {
                    case MVVersionNumberFid.FID_END:
                        break;
                    case MVVersionNumberFid.FID_MAINVERSION:
                        mvMainVersion = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_SUBVERSION:
                        mvSubVersion = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_BUILD:
                        mvBuild = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_REVISION:
                        mvRevision = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_APP_ID:
                        mvAppId = binReader.ReadInt32();
                        break;
                    // An unknown tag returns false at once, leaving the fields read so far
                    // assigned and the stream positioned just after that tag.
                    default: return false;
                }
                // If the stream ends before FID_END, ReadInt32 throws EndOfStreamException.
                fid = (MVVersionNumberFid)binReader.ReadInt32();
            }
            return true;
        }
    }
}
