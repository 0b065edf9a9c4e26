using System;
using System.IO;
using System.Collections.Generic;

namespace MVs2
{
    /// <summary>
    /// Inhalt eines Funktions-Moduls (Model-Block = .mv2).
	/// Sämtliche Zustands-Variablen des Programmes, die als Datei beim Export in
	/// einem Modellblock (.mv2-Datei) zusammengefasst werden.
    /// </summary>
    public class MVModel
    {
        public MVCoordSys                   cs;             // Bereichsdefinition der Projektion.
        public MVTrafo                      mvTrafo;        // Transformationsmatrix des Koordinatensystems
        public List<MVFctDefinition>        mvFctList;      // Liste von Funktions-Definitionen in diesem Projekt.
        public List<MVConstDefinition>      mvConstList;    // Liste von Konstanten-Definitionen in diesem Projekt.
        public List<MVDatasetDefinition>    mvDatasetList;  // Liste von Datensätzen in diesem Projekt.
        public MVSettings                   mvSettings;     // div. Anwendungs-Einstellungen
        public MVComment                    mvComment;      // div. Kommentare

        /// <summary>
        /// Konstruktor; keine Parameter.
        /// </summary>
        public MVModel()
        {
            // All lists and sub-objects are created here, so no member is null after construction.
            // Clear and readFromFile rely on that, since they call into the existing lists and
            // objects.
            cs              = new MVCoordSys();
            mvTrafo         = new MVTrafo();
            mvFctList       = new List<MVFctDefinition>();
            mvConstList     = new List<MVConstDefinition>();
            mvDatasetList   = new List<MVDatasetDefinition>();
            mvSettings      = new MVSettings();
            mvComment       = new MVComment();
        }

        /// <summary>
        /// setzt alle Daten des MVModel auf die Anfangswerte.
        /// </summary>
        public void Clear()
        {
            // cs, mvTrafo and mvSettings are replaced by new objects, while the lists and the
            // comment are emptied in place. Outside references to the lists stay valid, but
            // references to the old cs, mvTrafo or mvSettings no longer reflect the model.
            cs      = new MVCoordSys();
            mvTrafo = new MVTrafo();
            mvFctList.Clear();
            mvConstList.Clear();
            mvDatasetList.Clear();
            mvSettings = new MVSettings();
            mvComment.Clear();
        }


        /// <summary>
        /// Kennungen der Datenbereiche in einer Modell-Datei
        /// </summary>
        private enum MVFileFid
        {
            /// <summary>
            /// These values are written as 4-byte tags into every model file. Changing one makes
            /// existing files fail in readFromFile, which returns false on an unknown tag.
            /// </summary>
            MVCOORDSYS   = 1,
            MVFCTDEF     = 2, MVCONSTDEF   = 3, MVDATASETDEF = 4,
            MVSETTINGS   = 5,
            MVCOMMENT    = 6,
            MVEND        = 999
        }

        // Konstanten zur Behandlung von Duplikaten in den MVModel-Listen
        private const int Const_MaxDigitsOfConformity = 2;                                                          // WICHTIG: darf nicht < als die Stellen-Anzahl des größten der folgenden I32-Fakto-Definitionen sein !!
        /// <summary>
        /// Allows suffixes _F01 to _F99 and _D01 to _D99. The "D2" format pads a number to two
        /// digits, so 7 becomes "07".
        /// </summary>
        private const int Const_MaxNrOfConformity = 99;                                                             // WICHTIG: muss als I32-Dezimal-Zahl mit Const_MaxDigitsOfConformity Stellen irgendwie in den Namen aufnehmbar sein !!
        /// <summary>
        /// The checks collect at most one entry beyond this limit, only so that they can tell
        /// whether the list was cut.
        /// </summary>
        private const int Const_MaxDuplicatesToShow = 5;                                                            // Maximale Anzahl von Dubletten, die in Fehlermeldungen aufgelistet werden...
        private const int Const_MaxCheckedNameListLength = 5;                                                       // Maximale Anzahl von Items in Namens-Check-Text-Ergebnissen


        /// <summary>
        /// Typisiert alle Funktions- und Datensatz-Namen: 
        ///     1. leere Namen werden aufgefüllt, 
        ///     2. ungültige Zeichen ersetzt, 
        ///     3. überlange Namen abgekürzt
        ///     4. Duplikate umbenannt
        /// </summary>
        private void checkListsNameConformity()
        {
            // max. Länge von Funktions- und Datensatz-Namen:
            int maxNameLength = 32;
            // Default-Namens-Konstante für Funktions- und Datensatz-Namen:
            string defaultName = "NoName";


            // Korrigiert alle auffälligen Funktions-Namen...
            foreach (MVFctDefinition f_it in mvFctList)
            {
                // 1. Leere Namen mit Default-Text auffüllen
                string fName_prepared = MVExpression.getPreparedPlotNameString(f_it.name);

                // Only names whose prepared form changes length or comes out empty are handled
                // here. A name whose prepared form has the same length is left as it stands.
                if ((fName_prepared.Length != f_it.name.Length) || (fName_prepared.Length == 0)) 
                {
                // 2. Korrigiert ungültige Zeichen in Namen
                    // 3. Kürzt zu lange Namen ab
                    if (fName_prepared.Length > maxNameLength) 
                    {
                        // Cut to 32 characters before any duplicate suffix is appended.
                        fName_prepared = fName_prepared.Substring(0,maxNameLength);
                    }
                    else if (fName_prepared.Length == 0)
                    {
                        // An empty result becomes "NoNameFct".
                        fName_prepared = defaultName + "Fct";
                    }

                    // 4. Sucht nach Duplikaten von Funktions-Namen und kodiert sie um (baut 'F??'-Suffix ein)
                    string newName = fName_prepared;
                    bool foundNewName = true;
                    int nextNr = 0;

                    // The unsuffixed name is tried first. The search covers the whole list,
                    // including entries already renamed earlier in this loop.
                    foundNewName = (mvFctList.Find(delegate (MVFctDefinition x) { return (String.Compare(x.name,newName) == 0);}) == null);
                    // Example: if "NoNameFct" and "NoNameFct_F01" exist, the next try gives
                    // "NoNameFct_F02". After 99 failed tries the loop stops with foundNewName
                    // false.
                    while ((foundNewName == false) && (nextNr < Const_MaxNrOfConformity))
                    {
                        newName = fName_prepared + "_F" + (++nextNr).ToString("D" + Const_MaxDigitsOfConformity.ToString());
                        foundNewName = ( mvFctList.Find(delegate (MVFctDefinition x) { return (String.Compare(x.name,newName) == 0);}) == null);
                    }

                    // 5. Setzt erfolgreich gefundenen Namen 
                    if (foundNewName) 
                    {
                        // Only the name changes, not the list, so renaming inside the foreach is
                        // allowed. Later entries then see this name as taken, so two empty names
                        // end up as "NoNameFct" and "NoNameFct_F01".
                        f_it.name = newName;
                    }
                    // sonst bleibt der Name unverändert !! Obwohl auf Duplikat oder ungültige Kennung geprüft wurde !

                } // if ((_prepared.Length != f_it.name.Length) || (_prepared.Length == 0))  

            }   // foreach (MVFctDefinition f_it in mvFctList)


            // Korrigiert alle auffälligen Datensatz-Namen...
            foreach (MVDatasetDefinition s_it in mvDatasetList)
            {
                // 1. Leere Namen mit Default-Text auffüllen
                string dsName_prepared = MVExpression.getPreparedPlotNameString(s_it.name);

                // Same rules as for functions, with suffix "_D" and default "NoNameDs". Datasets
                // are checked only against other datasets, so a function and a dataset may share a
                // name.
                if ((dsName_prepared.Length != s_it.name.Length) || (dsName_prepared.Length == 0))
                {
                    // 2. Korrigiert ungültige Zeichen in Namen
                    // 3. Kürzt zu lange Namen ab
                    if (dsName_prepared.Length > maxNameLength) 
                    {
                        dsName_prepared = dsName_prepared.Substring(0,maxNameLength);
                    }
                    else if (dsName_prepared.Length == 0)
                    {
                        dsName_prepared = defaultName + "Ds";
                    }

                    // 4. Sucht nach Duplikaten von Datensatz-Namen und kodiert sie um (baut 'D??'-Suffix ein)
                    string newName = dsName_prepared;
                    bool foundNewName = true;
                    int nextNr = 0;

                    foundNewName = ( mvDatasetList.Find(delegate (MVDatasetDefinition x) { return (String.Compare(x.name,newName) == 0);}) == null);
                    while ((foundNewName == false) && (nextNr < Const_MaxNrOfConformity))
                    {
                        newName = dsName_prepared + "_D" + (++nextNr).ToString("D" + Const_MaxDigitsOfConformity.ToString());
                        foundNewName = ( mvDatasetList.Find(delegate (MVDatasetDefinition x) { return (String.Compare(x.name,newName) == 0);}) == null);
                    }
                    // 5. Setzt erfolgreich gefundenen Namen 
                    if (foundNewName) 
                    {
                        s_it.name = newName;
                    }
                    // sonst bleibt der Name unverändert !! Obwohl auf Duplikat oder ungültige Kennung geprüft wurde !

                }
                
            }   // foreach (MVDatasetDefinition s_it in mvDatasetList)


        }


        /// <summary>
        /// prüft Listen (Funktionsliste und Konstantenliste) auf Duplikate im Sinne von gleichlautenden Konstanten unterschiedlicher Groß-/Klein-Schreibung.
        /// 
        /// INTERNE ERLÄUTERUNG:
        /// Eine Korrektur der Groß-/Klein-Schreibung ist keinesfalls voll automatisierbar !
        /// Probleme gibt es, wenn zwei Konstanten mit gleichlautenden Bezeichnungen in unterschiedlicher Groß-/Klein-Schreibung existieren
        /// oder eine Funktions-Variable gleichzeitig als Konstante definiert ist.
        /// </summary>
        /// <returns>true, wenn keine Duplikate gefunden wurden</returns>
        public bool checkListsForNonCaseSensitiveDuplicates( out string rc_str )
        {
            rc_str = String.Empty;

            // Sucht Konstanten-Duplikate in der Konstanten-Liste...
            List<string> dupNameList = new List<string>();

            // Pairwise case-insensitive scan. Each group of equal names is recorded once, in the
            // spelling of its first occurrence. Example: "a", "A", "a" yields only "a", because at
            // i=1 the match found at k=2 is already listed.
            for (int i=0; i<mvConstList.Count; i++)
            {
                for (int k=i+1; k<mvConstList.Count; k++)
                {
                    if (String.Compare(mvConstList[i].name.ToLower(),mvConstList[k].name.ToLower()) == 0)
                    {
                        if (dupNameList.Find(delegate (string x) { return (String.Compare(x.ToLower(),mvConstList[i].name.ToLower()) == 0);}) != null)
                        {
                            // Leaves only the inner loop; the outer scan continues with the next
                            // constant.
                            break;          // Duplikat ist in der Liste schon vorhanden
                        }
                        
                        dupNameList.Add(mvConstList[i].name);
                        break;
                    }                
                }

                // Stops once more than five groups are held, so at most six are collected. A sixth
                // entry only signals that the list was cut.
                if (dupNameList.Count > Const_MaxDuplicatesToShow)
                {
                    break;
                }
            }

            // Sucht nach Verwechselungen zwischen Funktions-Variablen und Konstanten-Namen...
            List<string>    doubledVarList = new List<string>();

            foreach (MVFctDefinition f_it in mvFctList)
            {
                // A function variable clashes with any constant of the same name, regardless of
                // case.
                if ((mvConstList.Find(delegate (MVConstDefinition _x) { return( String.Compare(_x.name.ToLower(), f_it.variable.ToLower()) == 0); }) != null))
                {
                    doubledVarList.Add( f_it.variable + "\tin\t" + f_it.name );
                    if (doubledVarList.Count > Const_MaxDuplicatesToShow)
                    {
                        break;
                    }
                }
            }


            // Liste der ConstName-Duplikate...
            if (dupNameList.Count > 0)
            {
                rc_str += "In der Liste der Konstanten wurden mehrfache unter gleichem Namen definierte Konstanten entdeckt! "
                + "Sie unterscheiden sich nur durch Groß- oder Klein-Schreibung, werden aber gleich behandelt. Hier in dieser Anwendung werden die Konstanten nicht-case-sensitive behandelt!"
                + "\r\n\n\t[ ";

                // At most five names are printed. A sixth collected entry only triggers the
                // trailing ", ...".
                for (int i=0; i < Math.Min(dupNameList.Count,Const_MaxCheckedNameListLength); i++)
                {
                    rc_str += dupNameList[i];
                    if ((i+1) < Math.Min(dupNameList.Count,Const_MaxCheckedNameListLength))
                    {
                        rc_str += ", ";
                    }
                }
                if (dupNameList.Count > Const_MaxCheckedNameListLength)
                {
                    rc_str += ", ...";
                }

                rc_str += " ]\r\n";
            }

            // Liste der functions-Constanten-Duplikate...
		    if (doubledVarList.Count > 0)
            {
                if (dupNameList.Count > 0)
                { 
                    rc_str += "\r\nAußerdem werden in folgenden Funktions-Definitionen Variablen benutzt, die gleichzeitig auch als Konstante definiert sind:\r\n\n";
                }
                else
                {
                    rc_str += "In folgenden Funktions-Definitionen werden Variablen benutzt, die gleichzeitig auch als Konstante definiert sind:\r\n\n";
                }

                // At most five entries are printed, each of the form
                // "variable<TAB>in<TAB>function". A sixth collected entry only triggers the
                // trailing "...".
                for (int i=0; i < doubledVarList.Count && i < Const_MaxDuplicatesToShow; i++) 
                {
                    rc_str += "\t[ " + doubledVarList[i] +  " ]";

                    if (i+1 < Math.Min(doubledVarList.Count, Const_MaxDuplicatesToShow)) 
                    {
                        rc_str += ",\r\n";
                    }
                }
            
                if (doubledVarList.Count > Const_MaxDuplicatesToShow) 
                {
                    rc_str += "\r\n\t...";
                }

                rc_str += "\r\n";
            }


            // Diese Definitionen führen evtl. zu einer fehlerhaften oder sogar zu keiner Anzeige der Funktionsgraphen...
            if ((doubledVarList.Count > 0) || ( dupNameList.Count > 0 ))
            {
                // This warning is added whenever either list is non-empty, so the method returns
                // false exactly when a message exists.
                rc_str += "\r\nDiese Definitionen führen evtl. zu einer fehlerhaften oder sogar zu keiner Anzeige der Funktionsgraphen!\r\n";  
            }

            // Rückgabe-Bool...
            return (rc_str.Length == 0);
        }


        /// <summary>
        /// prüft Funktionsliste auf einen Konstanten-Namen (nicht CaseSensitiv); listet ggf. alle gefundenen Funktionen auf, deren Variable so heißt wie cName!
        /// </summary>
        /// <param name="cName">Name der Konstanten</param>
        /// <param name="rc_str">Meldungstext, leer wenn nichts gefunden wurde</param>
        /// <returns>true, wenn keine Funktion die Konstante als Variable benutzt</returns>
        public bool checkConstantInFcts( string cName, out string rc_str )
        {
            rc_str = String.Empty;
  
            List<string> fctVariablesList = new List<string>();

            // In allen Funktions-Einträgen mvFctList auf unerwartetes Vorkommen des gewünschten Konstanten-Namen prüfen...
            foreach (MVFctDefinition f_it in mvFctList)
            {
                // The variable name is compared regardless of case.
                if (String.Compare(f_it.variable.ToLower(),cName.ToLower()) == 0) 
                {
                    // After five matching names, a sixth match adds the marker "..." and ends the
                    // scan. The list therefore holds at most six entries, and a "..." entry means
                    // more functions were found.
                    if (fctVariablesList.Count >= Const_MaxDuplicatesToShow)
                    {
                        fctVariablesList.Add("...");
                        break;
                    }

                    fctVariablesList.Add(f_it.name);
                }
            }

            // A single match gets the short sentence. "..." never appears alone, because it is
            // only added after five names.
            if (fctVariablesList.Count == 1) 
            {
                rc_str  = "Die Konstante [" + cName + "] ist bereits in der Funktion [" + fctVariablesList[0] 
                        + "] als Variable definiert!"
                        + "\r\n";
            }
            else if (fctVariablesList.Count > 0) 
            {
                rc_str  = "Die Konstante [" + cName + "] ist bereits in folgenden Funktionen als Variable definiert:\r\n";

                foreach (string f_str in fctVariablesList)
                {
                    rc_str += "\r\n\t[ " + f_str + " ]";
                }

                rc_str += "\r\n";
            }

            // Rückgabe-Bool...
            return (rc_str.Length == 0);
        }


        /// <summary>
        /// prüft Konstantenliste auf einen Variablen-Namen (nicht CaseSensitiv); listet ggf. alle gefundenen Konstanten-Namen auf!
        /// </summary>
        /// <param name="vName">Name der Variablen</param>
        /// <param name="rc_str">Meldungstext, leer wenn nichts gefunden wurde</param>
        public bool checkVariableInConstantList( string vName, out string rc_str )
        {
            rc_str = String.Empty;

            List<string> fctVariablesList = new List<string>();

            // In allen Konstanten-Einträgen mvConstList auf unerwartetes Vorkommen des gewünschten Konstanten-Namen prüfen...
            foreach (MVConstDefinition c_it in mvConstList)
            {
                if (String.Compare(c_it.name.ToLower(),vName.ToLower()) == 0) 
                {
                    // Same cap as in checkConstantInFcts: five constant names, then "..." on a
                    // sixth match.
                    if (fctVariablesList.Count >= Const_MaxDuplicatesToShow)
                    {
                        fctVariablesList.Add("...");
                        break;
                    }
                    else
                    {
                        fctVariablesList.Add(c_it.name);
                    }
                }
            }


            if (fctVariablesList.Count == 1) 
            {
                rc_str  = "Die Variable [" + vName + "] ist bereits als Konstante [" + fctVariablesList[0] 
                        + "] definiert!"
                        + "\r\n";
            }
            else if (fctVariablesList.Count > 0) 
            {
                rc_str  = "Die Variable [" + vName + "] ist bereits unter gleichem Namen als folgende Konstanten definiert, d.h. sie ist auch als Konstante nicht eindeutig!:\r\n";
                
                foreach (string c_str in fctVariablesList)
                {
                    rc_str += "\r\n\t[ " + c_str + " ]";
                }

                rc_str += "\r\n";
            }


            // Rückgabe-Bool...
            return (rc_str.Length == 0);
        }


        /// <summary>
        /// Reads data from file.
        /// liest Daten einzeln aus Datei ein (gepuffert durch BinaryReader -> nicht ineffizient)...
        /// </summary>
        /// <param name="binReader"> gepufferter BinaryReader: binReader.close() dann aber nicht mehr verfügbar !!</param>
        /// <returns>true if Read OK</returns>
        public bool readFromFile(BinaryReader binReader)
        {
		    bool	readOk = true;
		    bool	done = false;
		    // Tagged records may come in any order and may repeat. Reading stops at MVEND or at
		    // the first failed sub-read.
		    while( (!done) & readOk )
		    {
			    // Each record starts with a 4-byte tag. Reading past the end of the stream makes
			    // BinaryReader throw EndOfStreamException instead of returning false.
			    MVFileFid fid = (MVFileFid)binReader.ReadInt32();
			    switch( fid )
			    {
				    case MVFileFid.MVCOORDSYS:
                        readOk = cs.readFromFile(binReader);
					    break;
				    case MVFileFid.MVFCTDEF:
				    {
                        MVFctDefinition f = new MVFctDefinition();
                        readOk = f.readFromFile(binReader);

					    if(readOk)
					    {
                            // Contains uses the element type's equality. An equal entry already in
                            // the list is removed and the newly read one appended, so the last
                            // occurrence in the file wins and moves to the end.
                            if (mvFctList.Contains(f))
                            {
                                mvFctList.Remove(f);    // evtl. Update -> löschen und an Liste anfügen...
                            }
							mvFctList.Add(f);
					    }
					    break;
				    }
				    case MVFileFid.MVCONSTDEF:
				    {
                        MVConstDefinition c = new MVConstDefinition();
						readOk = c.readFromFile(binReader);

					    if(readOk)
					    {
                            if (mvConstList.Contains(c))
                            {
                                mvConstList.Remove(c);  // evtl. Update -> löschen und an Liste anfügen...
                            }
							mvConstList.Add(c);
					    }
					    break;
				    }
				    case MVFileFid.MVDATASETDEF:
				    {
                        MVDatasetDefinition s = new MVDatasetDefinition();
						readOk = s.readFromFile(binReader);

					    if(readOk)
					    {
                            if (mvDatasetList.Contains(s))
                            {
                                mvDatasetList.Remove(s);    // evtl. Update -> löschen und an Liste anfügen...
                            }
							mvDatasetList.Add(s);
					    }
					    break;
				    }
				    case MVFileFid.MVSETTINGS:
					    readOk = mvSettings.readFromFile(binReader);
					    break;
                    case MVFileFid.MVCOMMENT:
					    // The comment is replaced by a new object before reading. cs and
					    // mvSettings instead read into their existing instances.
					    mvComment = new MVComment();
                        readOk = mvComment.readFromFile(binReader);
                        break;
				    case MVFileFid.MVEND:
					    done = true;
					    break;
				    default:
					    // On an unknown tag the method returns at once. The rest of the block
					    // stays unread and name repair is skipped.
					    return false;
			    }
		    }  // while((!done) & readOk)

            // Name repair runs only after a complete, successful read, so the renaming sees every
            // function and dataset from the file.
            if (readOk)
            {
                // Typisiert alle Funktions- und Datensatz-Namen...
                checkListsNameConformity();
            }

            return readOk;
        }

        /// <summary>
        /// writeToFile
        /// schreibt Inhalt des MVModel-Objektes in BinaryWriter :
        ///     - jeder Datenbereich wird mit seiner Kennung eingeleitet; readFromFile liest vollständig bis zur Kennung MVEND.
        ///     - für int- und double-Zahlen wird die typische BinaryReader&amp;Writer-Endian-ness verwendet, d.h. bei C#.NET little-endian für beide !
        ///     - für enum-Datentypen muss Typ als int gecastet werden, da sonst deren implizite Datentyp von C#.Net genommen wird!
        /// </summary>
        /// <param name="binWriter"></param>
        public void writeToFile(BinaryWriter binWriter)
        {
		    // Tags are cast to int, so each is written as 4 bytes and matches ReadInt32 on the
		    // read side. The order is fixed: coordinate system, each function, each constant, each
		    // dataset, settings, comment, then MVEND. An empty list writes no record.
		    binWriter.Write( (int) MVFileFid.MVCOORDSYS );
		    cs.writeToFile( binWriter );

		    foreach(MVFctDefinition f in mvFctList)
		    {
			    binWriter.Write( (int) MVFileFid.MVFCTDEF );
			    f.writeToFile( binWriter );
		    }

		    foreach(MVConstDefinition c in mvConstList)
		    {
			    binWriter.Write( (int) MVFileFid.MVCONSTDEF );
			    c.writeToFile( binWriter );
		    }

		    foreach(MVDatasetDefinition s in mvDatasetList)
		    {
			    binWriter.Write( (int) MVFileFid.MVDATASETDEF );
			    s.writeToFile( binWriter );
		    }

		    binWriter.Write( (int) MVFileFid.MVSETTINGS );
		    mvSettings.writeToFile( binWriter );

		    binWriter.Write( (int) MVFileFid.MVCOMMENT );
		    mvComment.writeToFile( binWriter );

		    // Without this end tag, readFromFile would go on reading tags past the model block.
		    binWriter.Write( (int) MVFileFid.MVEND );
        }
    }
}
