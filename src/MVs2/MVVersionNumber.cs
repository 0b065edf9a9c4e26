using System.IO;                // used for Read&Write Methods -> quasi downwardPortable !

namespace MVs2
{

    /// <summary>
    /// Datentyp zum Versionsvergleich:   - MVModel, - MVBasisVolumeHead
    /// </summary>
    public class MVVersionNumber
    {
        private int mvMainVersion;
        private int mvSubVersion;
        private int mvBuild;
        private int mvRevision;
        /// <summary>
        /// Not part of getVersionString and not compared by VersionCompare; it is only checked by
        /// isThisApplication.
        /// </summary>
        private int mvAppId;

        /// <summary>
        /// Konstruktoren MVVersionNumber
        /// </summary>
        public MVVersionNumber()
        {
            this.mvMainVersion = 0;
		    this.mvSubVersion  = 0;
		    this.mvBuild       = 0;
		    this.mvRevision    = 0;
            this.mvAppId       = MVVersionNumber.mvAppId_current;
        }

        public MVVersionNumber(int mainVer, int subVer, int build, int revision)
        {
            this.mvMainVersion = mainVer;
		    this.mvSubVersion  = subVer;
		    this.mvBuild       = build;
		    this.mvRevision    = revision;
            this.mvAppId       = MVVersionNumber.mvAppId_current;
        }


        /// <summary>
        /// getVersionString
		/// Erzeugt lesbaren String der Software-Version.
		/// </summary>
        public string getVersionString()
        {
            return (this.mvMainVersion.ToString() + "." + this.mvSubVersion.ToString() + "." + this.mvBuild.ToString() + "."+ this.mvRevision.ToString());
        }


        /// <summary>
        /// Vergleicht den ersten mit dem zweiten; der Betrag des Ergebnisses gibt die Stelle der ersten Abweichung an.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns>negativ: first kleiner second; 0: first gleich second; positiv: first größer second
        /// (±4 Hauptversion, ±3 Unterversion, ±2 Build, ±1 Revision)</returns>
        public static int VersionCompare( MVVersionNumber first, MVVersionNumber second )
        {
		    if( first.mvMainVersion != second.mvMainVersion )
		    {
			    return (first.mvMainVersion <= second.mvMainVersion) ? -4 : 4;
		    }

		    if( first.mvSubVersion != second.mvSubVersion )
		    {
			    return (first.mvSubVersion <= second.mvSubVersion) ? -3 : 3;
		    }

		    if( first.mvBuild != second.mvBuild )
		    {
			    return (first.mvBuild <= second.mvBuild) ? -2 : 2;
		    }

		    if( first.mvRevision != second.mvRevision )
		    {
			    return (first.mvRevision <= second.mvRevision) ? -1 : 1;
		    }

		    return 0;
	    }

        /// <summary>
        /// isThisApplication
        /// Diese Methode prüft, ob die ID der Applikation im erlaubten Bereich liegt.
        /// </summary>
        public bool isThisApplication()
        {
            // Accepts 9000 through 9199 inclusive. An id read from a file is checked here.
            if ( (this.mvAppId < MVVersionNumber.mvAppId_Min) || (this.mvAppId > MVVersionNumber.mvAppId_Max) ) 
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// enum der Klassen-Datenbereich IDs aus einem Model (.mv2)
        /// </summary>
        private enum MVVersionNumberFid
        {
            FID_APP_ID                 = 0,
            FID_MAINVERSION            = 1,
            FID_SUBVERSION             = 2,
            FID_BUILD                  = 3,
            FID_REVISION               = 4,
            FID_END                    = 999
        }

        /// <summary>
        /// Bounds are inclusive. mvAppId_current must lie inside them, otherwise newly constructed
        /// versions would fail isThisApplication.
        /// </summary>
        const   int    mvAppId_Min     = 9000;      // kleinste ID, die von dieser Software verwendet werden darf...
        const   int    mvAppId_Max     = 9199;      // größte ID, die von dieser Software verwendet werden darf...
        const   int    mvAppId_current = 9000;      // IDs, die von dieser Software aktuell verwendet werden ...


        /// <summary>
        /// writeToFile
        /// schreibt die Versions-Felder jeweils mit ihrer Kennung in eine Datei mit aktueller Endianess: 
        /// DAHER FUNKTION beim Lesen und Schreiben gemeinsam im selben Modul ändern !
        /// </summary>
        /// <param name="binWriter"></param>
        public void writeToFile(BinaryWriter binWriter)
        {
		    // The literal tags must match the MVVersionNumberFid values. Each field is an int tag
		    // followed by an int value, and 999 ends the block.
		    binWriter.Write(0);			// FID_APP_ID
		    binWriter.Write(this.mvAppId);
		
		    binWriter.Write(1);			// FID_MAINVERSION
		    binWriter.Write(this.mvMainVersion);
		
		    binWriter.Write(2);			// FID_SUBVERSION
		    binWriter.Write(this.mvSubVersion);
		
		    binWriter.Write(3);			// FID_BUILD
		    binWriter.Write(this.mvBuild);
		
		    binWriter.Write(4);			// FID_REVISION
		    binWriter.Write(this.mvRevision);

		    binWriter.Write(999);		// FID_END
        }

        /// <summary>
        /// readFromFile
        /// </summary>
        /// <param name="binReader"></param>
        public bool readFromFile(BinaryReader binReader)
        {
            // Iteriert bis FID_END...
            for( MVVersionNumberFid fid = (MVVersionNumberFid) binReader.ReadInt32() ; fid != MVVersionNumberFid.FID_END; fid = (MVVersionNumberFid) binReader.ReadInt32() )
		    {
			    // Fields may come in any order, and fields missing from the stream keep their
			    // current values. An unknown tag returns false, leaving the stream just after that
			    // tag.
			    switch( fid )
			    {
				    case MVVersionNumberFid.FID_END:
					    break;

				    case MVVersionNumberFid.FID_APP_ID:
					    this.mvAppId       = (int)binReader.ReadInt32();
					    break;

				    case MVVersionNumberFid.FID_MAINVERSION:
					    this.mvMainVersion = (int)binReader.ReadInt32();
					    break;

				    case MVVersionNumberFid.FID_SUBVERSION:
					    this.mvSubVersion  = (int)binReader.ReadInt32();
					    break;

				    case MVVersionNumberFid.FID_BUILD:
					    this.mvBuild       = (int)binReader.ReadInt32();
					    break;

                    case MVVersionNumberFid.FID_REVISION:
					    this.mvRevision    = (int)binReader.ReadInt32();
					    break;

                    default:
					    return false;
			    }
		    }  // for(MVVersionNumberFid.....)
            
            return true;
        }
    }

}
