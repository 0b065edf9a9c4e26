using System;
using System.IO;

/// <summary>
/// SelvaVel
/// </summary>
namespace SelvaVel {

    /*
     * Class Header:
     * MCVersionNumber
     * Klasse für Versionsnummern und Anwendungs-Kennung
     * 
     */
    public class MCVersionNumber {
        //
        //-#####################_vars_########################
        //

        #region Vars

        #region mcSerialization


        enum MCVersionNumberFid {
            /// <summary>
            /// Field ids written before each value; readFromFile depends on these numbers, so they
            /// must not change.
            /// </summary>
            FID_APP_ID = 0,

            FID_MAINVERSION = 1,

            FID_SUBVERSION = 2,

            FID_BUILD = 3,

            FID_REVISION = 4,

            /// <summary>
            /// Marks the end of the record; it is always written last.
            /// </summary>
            FID_END = 999
        };


        #endregion

        /// <summary>
        /// Main Version Number
        /// </summary>
        private int mcMainVersion;

        /// <summary>
        /// Sub-Version Number
        /// </summary>
        private int mcSubVersion;

        /// <summary>
        /// Build Number
        /// </summary>
        private int mcBuild;

        /// <summary>
        /// Revision Number
        /// </summary>
        private int mcRevision;

        private int mcAppId;

        #region AppIds

        /// <summary>
        /// Range of ids accepted as this application; new objects get the minimum.
        /// </summary>
        private const int mcAppId_Min = 9600;

        private const int mcAppId_Max = 9799;

        private const int mcAppId_current = 9600;

        #endregion

        #endregion Vars

        //
        //.#####################_vars_########################
        //#####################_methods_######################
        //

        #region Methods

        #region AppId

        public bool isMVs2Application() {
            return this.mcAppId >= 9000 && this.mcAppId <= 9199;
        }

        public bool isMVc2Application() {
            return this.mcAppId >= 9200 && this.mcAppId <= 9399;
        }

        public bool isMVDglApplication() {
            return this.mcAppId >= 9400 && this.mcAppId <= 9419;
        }

        public bool isMCAnaApplication() {
            return this.mcAppId >= MCVersionNumber.mcAppId_Min 
                   && this.mcAppId <= MCVersionNumber.mcAppId_Max;
        }

        public bool isMTuApplication() {
            return this.mcAppId >= 9800 && this.mcAppId <= 9819;
        }

        #endregion
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MCVersionNumber() {
            this.mcMainVersion = 0;
            this.mcSubVersion = 0;
            this.mcBuild = 0;
            this.mcRevision = 0;
            this.mcAppId = MCVersionNumber.mcAppId_Min;
        } // MCVersionNumber()

        /// <summary>
        /// Konstruktor mit Wert-Uebergabe
        /// </summary>
        /// <param name="mainVer">Main Version Number</param>
        /// <param name="subVer">Sub-Version Number</param>
        /// <param name="build">Build Number</param>
        /// <param name="revision">Revision Number</param>
        public MCVersionNumber(int mainVer, int subVer, 
                                int build, int revision) {
            this.mcMainVersion = mainVer;
            this.mcSubVersion = subVer;
            this.mcBuild = build;
            this.mcRevision = revision;
            this.mcAppId = MCVersionNumber.mcAppId_Min;
        } // MCVersionNumber()

        /// <summary>
        /// gibt den Versions-String aus
        /// </summary>
        /// <returns>Version (als String)</returns>
        public string getVersionString() {
            string versionStr = mcMainVersion.ToString() + "." +
                                    mcSubVersion.ToString() + "." +
                                    mcBuild.ToString() + "." +
                                    mcRevision.ToString();
            return versionStr;
        } // getVersionString()


        /// <summary>
        /// VersionNumber Vergleich (Main, Sub, Build, Rev)
        /// </summary>
        /// <param name="first">
        /// 1. zu vergleichendes VersionNumber-Objekt
        /// </param>
        /// <param name="second">
        /// 2. zu vergleichendes VersionNumber-Objekt
        /// </param>
        /// <returns>
        ///		-4: Erste VersionNumber ist älter       (Main)
        ///		-3: Erste VersionNumber ist älter       (Sub)
        ///		-2: Erste VersionNumber ist älter       (Build)
        ///		-1: Erste VersionNumber ist älter       (Revision)
        ///		 0: Version beide gleich Alt
        ///		 1: Erste VersionNumber ist neuer       (Revision)
        ///		 2: Erste VersionNumber ist neuer       (Build)
        ///		 3: Erste VersionNumber ist neuer       (Sub)
        ///		 4: Erste VersionNumber ist neuer       (Main)
        /// </returns>
        public static int VersionCompare(MCVersionNumber first, MCVersionNumber second) {
            if (first.mcMainVersion != second.mcMainVersion) {
                /* VergleichMain. */
                if (first.mcMainVersion > second.mcMainVersion) {
                    // Erste VersionNumber ist neuer
                    return 4;
                } else {
                    // Erste VersionNumber ist älter
                    return -4;
                }
            } else if (first.mcSubVersion != second.mcSubVersion) {
                /* VergleichSub. */
                if (first.mcSubVersion > second.mcSubVersion) {
                    // Erste VersionNumber ist neuer
                    return 3;
                } else {
                    // Erste VersionNumber ist älter
                    return -3;
                }
            } else if (first.mcBuild != second.mcBuild) {
                /* VergleichBuild. */
                if (first.mcBuild > second.mcBuild) {
                    // Erste VersionNumber ist neuer
                    return 2;
                } else {
                    // Erste VersionNumber ist älter
                    return -2;
                }
            } else if (first.mcRevision != second.mcRevision) {
                /* VergleichRevision. */
                if (first.mcRevision > second.mcRevision) {
                    // Erste VersionNumber ist neuer
                    return 1;
                } else {
                    // Erste VersionNumber ist älter
                    return -1;
                }
            } else {
                // Version beide gleich Alt;
                return 0;
            } // if
        } // versionCompare()


        /// <summary>
        /// checks if the Version Info belongs to that App
        /// </summary>
        public bool isThisApplication() {
            return ((mcAppId >= mcAppId_Min) && (mcAppId <= mcAppId_Max));
        }

        /// <summary>
        /// Writes tagged pairs in a fixed order, then FID_END; the reader accepts them in any
        /// order.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter) {
            /* dass es die Anwendung schreibt, bei der es verwendet und nicht die referenzierte */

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
        } // writeToFile()

        public bool readFromFile(BinaryReader binReader) {
            // An unknown id stops reading with false, with the stream left just after that id.
            MCVersionNumberFid fid = (MCVersionNumberFid)binReader.ReadInt32();

            while (fid != MCVersionNumberFid.FID_END) {
                switch (fid) {
                    // Cannot be reached, because the while condition already excludes FID_END.
                    case (MCVersionNumberFid.FID_END):
                        break;
                    case (MCVersionNumberFid.FID_APP_ID):
                        mcAppId = binReader.ReadInt32();
                        break;
                    case (MCVersionNumberFid.FID_MAINVERSION):
                        mcMainVersion = binReader.ReadInt32();
                        break;
                    case (MCVersionNumberFid.FID_SUBVERSION):
                        mcSubVersion = binReader.ReadInt32();
                        break;
                    case (MCVersionNumberFid.FID_BUILD):
                        mcBuild = binReader.ReadInt32();
                        break;
                    case (MCVersionNumberFid.FID_REVISION):
                        mcRevision = binReader.ReadInt32();
                        break;
                    default:
                        // undefined
                        return false;
                } // switch

                fid = (MCVersionNumberFid)binReader.ReadInt32();
            } // while

            // Fields missing from the record keep their earlier values.
            return true;
        } // readFromFile()

        #endregion Methods



        //
        //.#####################_methods_######################
        //
    } // class


} // nsp
