/*
 * Holds the editable data set of MVDgl: scalar constants, plots, graphics pages with the currently
 * selected page, a comment, and the solver and load options in MVOptions. Other models are merged
 * into this one by name, either from a loaded file or from a drag-and-drop temp model, with fixed
 * capacity limits. Items that exceed a limit are counted in a shared three-slot counter array that
 * callers pass from call to call and later turn into a message. Both classes save and load
 * themselves as a stream of int tags, each followed by its data and closed by an end tag. A page's
 * plot names and a plot's page names form two linked lists, and the adjust methods rebuild one
 * list from the other.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows;

using SelvaVel;

namespace MVDgl
{
    //************************************************
    // MVModel
    //************************************************

    /// <summary>
    /// Komplettmodell von MVDgl. Daten der Modells werden in diesem ModellElementn gespeichert.
    /// Ein Objekt der Classe MVModel wird über das zugehörige View (XAML-> Gui)  erzeugt.
    /// </summary>
    public class MVModel
    {
        /// <summary>
        /// Constants and start values, looked up everywhere by exact name; unique names are kept by
        /// the merge and load paths, and the list holds at most Const_MaxConstantsCount (200)
        /// entries.
        /// </summary>
        public List<MCScalar>  mcScalarList;      // alle Beschreibungen der Scalar-Größen als Parameter,für MVDgl-Konstanten sowie Startwerten.
        /// <summary>
        /// Plots, unique by name, at most Const_MaxPlotsCount (300); each plot's mvGraphicNamesList
        /// names the pages it appears on.
        /// </summary>
        public List<MVSinglePlot> mvSinglePlotList;    //für jeden Plot werden bei MVDgl mehrere Aktionen angelegt und verwaltet.
        /// <summary>
        /// Currently selected page; it is null after construction and after Clear, and writeToFile
        /// and the drag-and-drop merge dereference it, so initMVGraphics or a load that sets it
        /// must come first.
        /// </summary>
        public MVGraphics  mvGraphics;      // MVGraphics wird bei MVmvDragndrop direkt verwendet. Handling einer Liste von Grafiken.
        /// <summary>
        /// All pages, unique by name and capped at Const_MaxGraphicsCount (200); clashing names
        /// coming in are renamed by alterForNewGraphicsName instead of replacing the existing page.
        /// </summary>
        public List<MVGraphics> mvGraphicsList; // Liste aller Grafikseiten [Plot Visualisierung]
        /// <summary>
        /// Saved with the model and merged in by AddAndMerge through extendBy, but never by the
        /// drag-and-drop path.
        /// </summary>
        public MVComment   mvComment;       //  Grundstruktur von Kommentaren
    
        public  MCOptions  mcOptions;       //  Für MathCAD- Verwendung von SelvaVel, aber nicht erforderlich
        /// <summary>
        /// Clear leaves both option objects alone, so options outlive a model reset.
        /// </summary>
        public  MVOptions  mvOptions;       //  Mit diesen Optionen kann die Verarbeitung von .dgl-Dateien grundliegend beeinflußt werden.

        /// <summary>
        /// Public prefix for generated page names; the first default page uses it with the suffix
        /// 1.
        /// </summary>
        public const string Const_DefaultGraphicsNameBase = "Grafik_";
        private const string Const_DefaultFirstGraphicsName = "Grafik_1";
        /// <summary>
        /// Constants share the page limit, so raising Const_MaxGraphicsCount also raises this
        /// limit.
        /// </summary>
        public const int Const_MaxConstantsCount = MVModel.Const_MaxGraphicsCount;
        /// <summary>
        /// A plot or page that would go past these limits is not added; its slot in the
        /// dropped-objects counter goes up instead.
        /// </summary>
        public const int Const_MaxPlotsCount = 300;
        public const int Const_MaxGraphicsCount = 200;
        /// <summary>
        /// Tied to the page limit in the same way as Const_MaxConstantsCount.
        /// </summary>
        public const int Const_MaxAddFctsCount = MVModel.Const_MaxGraphicsCount;


        //drag und drop gets for each class type an external counter for data statistics.
        // the array index is set to the classes' ids, e.g. 0 cor constants
        public const int Const_DroppedObjectsArraySize = 3; // needs updates when new data types are introduced.
        /// <summary>
        /// Index into the int[] of size Const_DroppedObjectsArraySize that the merge and read
        /// methods pass around; the three indices must stay distinct and below that size.
        /// </summary>
        public const int Const_ScalarsIndex = 0;
        public const int Const_PlotsIndex = 1;
        public const int Const_GraphicsIndex = 2;

        /// <summary>
        /// Creates empty lists and default options but no current page, so a fresh model needs
        /// initMVGraphics before anything that reads mvGraphics.name.
        /// </summary>
        public MVModel()
        {
            this.mcScalarList = new List<MCScalar>();
            this.mvSinglePlotList = new List<MVSinglePlot>();
            this.mvGraphicsList = new List<MVGraphics>();
            // Null until initMVGraphics or readFromFile picks a page.
            this.mvGraphics = null;
            this.mvComment = new MVComment();
            this.mcOptions = new MCOptions();
            this.mvOptions = new MVOptions();
        }
        /// <summary>
        /// Makes "Grafik_1" both the current page and the only entry of a new list, replacing any
        /// earlier list object.
        /// </summary>
        public void initMVGraphics()
        {
            this.mvGraphics = new MVGraphics(MVModel.Const_DefaultFirstGraphicsName);
            // The current page is the same object as the list entry, so changes made through
            // either reference show in both.
            this.mvGraphicsList = new List<MVGraphics>() { mvGraphics };
        }






        //Allgemeine Funktionen zum Verwalten des Modelle

        public void Clear()
        {
            // Empties the existing list objects instead of replacing them, so outside code holding
            // these lists sees them empty too.
            this.mcScalarList.Clear();
            this.mvSinglePlotList.Clear();
            this.mvGraphicsList.Clear();
            // After Clear there is no current page, so initMVGraphics or a load has to run before
            // saving or dropping.
            this.mvGraphics = null;
            // The comment object itself is kept and only emptied.
            this.mvComment.Clear();
        }

        
        //************************************

        /// <summary>
        ///  Sucht, welche gezeichneten Grafiken (enthalten in der Liste der MVSinglePlots) den 
        ///  Variablennamen k_name enthalten. Alle Funde (bis max 8)  werden als String in rc_Str
        ///  angezeigt und mit false zurückgemeldet e.g. in einer Messegbox.
        /// Wurde sie nicht gefunden wird true zurückgegeben.
        /// </summary>
        /// <param name="k_name"></param>
        /// <param name="rc_Str"></param>
        /// <returns></returns>
        public bool checkForUsedVariable(string k_name, ref string rc_Str)
        {
            // Counts matching plots; count is 0 only when no plot uses the variable, and that case
            // alone makes the method return true.
            int count = 0;

            // rc_Str is only appended to, so text the caller passed in stays in front of the list.
            foreach (MVSinglePlot pItem in this.mvSinglePlotList)
            {
                // Example: after eight names count is 8, the ninth match appends "- ..." and makes
                // count 9, and the next pass stops here; so at most eight names and one ellipsis
                // line are added.
                if (count > 8) break;
                if (pItem.isVariableInPlot(k_name))
                {
                    if (count == 8) rc_Str += "- ...\r\n";
                    else rc_Str += "- " + pItem.name + "\r\n";
                    count++;
                }
            }
            // true means the variable is unused; rc_Str then stays as passed in.
            return (count == 0);
        }

        /// <summary>
        /// A constant counts as unused only if no plot reports it as used by name, so an empty plot
        /// list makes every constant unused.
        /// </summary>
        public bool isUnusedConstant(MCScalar mcSc)
        {
            foreach (MVSinglePlot pItem in this.mvSinglePlotList)
            {
                // Stops at the first plot that uses the name.
                if (pItem.isAsConstantInUse(mcSc.name)) return false;
            }
            return true;
        }

        /// <summary>
        ///  Passt die Liste -> MVSingelPlots :  mvGraphicNamesList     an
        /// </summary>
        public void adjustPlotsGraphicsNames()
        {
            // Rebuilds each plot's page list from the pages' plot lists; call it after page
            // membership changed so the two directions agree again.
            foreach (MVSinglePlot pItem in this.mvSinglePlotList)
            {
                // Builds a fresh list instead of clearing the old one, so a list object handed out
                // earlier keeps its old content.
                pItem.mvGraphicNamesList = new List<string>();
                foreach (MVGraphics gItem in this.mvGraphicsList)
                {
                    // Pages are visited in list order, so a plot's page names come out in the same
                    // order as mvGraphicsList.
                    if (gItem.mvPlotNamesList.Contains(pItem.name)) pItem.mvGraphicNamesList.Add(gItem.name);
                }

            }
        }

        /// <summary>
        ///  Passt die Liste -> MaxGraphics :  mvPlotNamesList     an
        /// </summary>
        public void adjustGraphicsPlotNames()
        {
            // The inverse of adjustPlotsGraphicsNames: page plot lists are rebuilt from the plots'
            // page lists, in mvSinglePlotList order.
            foreach (MVGraphics gItem in this.mvGraphicsList)
            {
                // A fresh list again; the page list is the result, and the plots' lists are the
                // only input.
                gItem.mvPlotNamesList = new List<string>();
                foreach (MVSinglePlot pItem in this.mvSinglePlotList)
                {
                    // A plot pointing to a page name that no page has is ignored here and stays as
                    // it is.
                    if (pItem.mvGraphicNamesList.Contains(gItem.name)) gItem.mvPlotNamesList.Add(pItem.name);
                }

            }
        }

        /// <summary>
        ///   [Artefakt aus alten Versionen]  
        ///  Versucht für eine DGL- Datei die Grafiken umzubenennen, wobei die Namensgebung den 
        ///  auch auf MathCad Zeichenkettenrestriktionen entspricht.
        ///  Gibt false zurück, wenn das nicht geht.
        /// </summary>
        /// <param name="mvPl"></param>
        /// <returns></returns>
        private bool alterForNewGraphicsName(ref string mvGrName)
        {
            // Local flag, used so the return statements read as success or its negation.
            const bool rc_success = true;
            // Matches a trailing counter such as " (3)" with one to three digits, so "Plot (3)"
            // gives base "Plot"; four digits or a missing space are not stripped.
            Regex rgx = new Regex(@" \([0-9]{1,3}\)$");   // z.B. Plot (3)
            // A full page list gives false right away, before any renaming.
            if (this.mvGraphicsList.Count >= MVModel.Const_MaxGraphicsCount)
                return (!rc_success);
            String orginalMvGrNameBase;
            // The base is always passed through MVExpression.getPreparedGraphicsNameString, with
            // or without an old counter.
            Match match = rgx.Match(mvGrName);
            if (match.Success)
            {
                orginalMvGrNameBase
                    = MVExpression.getPreparedGraphicsNameString(mvGrName.Substring(0, match.Index));
            }
            else
            {
                orginalMvGrNameBase
               = MVExpression.getPreparedGraphicsNameString(mvGrName);
            }
            // The base is cut to 42 characters so the base, the space, the brackets and a counter
            // of up to three digits fit together.
            if (orginalMvGrNameBase.Length > 42)
            {
                orginalMvGrNameBase = orginalMvGrNameBase.Substring(0, 42);
            }
            MVGraphics mvGr = new MVGraphics();
            // i starts at 1, so the first suffix tried is " (2)" and the last is " (200)"; for
            // "Plot (3)" the tries are "Plot (2)", "Plot (3)", and so on.
            for (int i = 1; i < MVModel.Const_MaxGraphicsCount; i++)
            {
                // A single MVGraphics object only carries candidate names, and just its name
                // changes from one try to the next.
                mvGr.name = orginalMvGrNameBase + " (" + (i + 1).ToString() + ")";
                // Whether a candidate counts as taken is decided by List.Contains and therefore by
                // MVGraphics' equality.
                if (!this.mvGraphicsList.Contains(mvGr))
                {
                    String checkReport = String.Empty;
                    // The ref argument gets the candidate before validation, so on a false return
                    // it may hold the last candidate tried, not the input.
                    mvGrName = mvGr.name;
                    // A free name that isn't valid is not returned; the loop goes on with the next
                    // number.
                    if (MVExpression.isValidGraphicsName(mvGrName, ref checkReport))
                        return (rc_success);
                }
            }
            // Every number from 2 to 200 was taken or not valid.
            return (!rc_success);
        }

         
        /// <summary>
        /// Merges another model into this one: constants with the same name are overwritten in
        /// place, plots with the same name are swapped out, clashing pages are renamed, and
        /// overflow is added to droppedObjectsCounter, which must have at least three slots.
        /// </summary>
        public void AddAndMerge(MVModel mvModelReadIn, int[] droppedObjectsCounter, bool replaceWhenEqualName = true)
        {
           // Counters start from the values the caller passes in, so they add up over several
           // merges until the caller resets them.
           int maxScalarsDroppedCounter = droppedObjectsCounter[MVModel.Const_ScalarsIndex];
            int maxPlotsDroppedCounter = droppedObjectsCounter[MVModel.Const_PlotsIndex];
            int maxGraphicsDroppedCounter = droppedObjectsCounter[MVModel.Const_GraphicsIndex];
            foreach (MCScalar mcScalar in mvModelReadIn.mcScalarList)
            {
                // Matching uses string.Compare(...) == 0, which is case-sensitive, so "a" and "A"
                // are two constants.
                MCScalar existingMcScalar = this.mcScalarList.Find(delegate (MCScalar x)
                { return (string.Compare(x.name, mcScalar.name) == 0); });
                if (existingMcScalar == null)
                {
                    // Only new names use up capacity; replacing an existing constant works even
                    // when the list is full.
                    if (this.mcScalarList.Count < MVModel.Const_MaxConstantsCount)
                        this.mcScalarList.Add(mcScalar);
                    else
                        maxScalarsDroppedCounter++;
                }
                else
                {
                    // Values are copied into the existing object, so references to it elsewhere
                    // stay valid; with replaceWhenEqualName false the incoming constant is dropped
                    // silently and not counted.
                    if (replaceWhenEqualName) mcScalar.copyTo(existingMcScalar);
                }
            }
            foreach (MVSinglePlot mvSP in mvModelReadIn.mvSinglePlotList)
            {
                // Incoming plots, pages and new constants are added as the same objects, not
                // copies, so mvModelReadIn should not be used afterwards.
                MVSinglePlot existingMvSP = this.mvSinglePlotList.Find(delegate (MVSinglePlot x)
                { return (string.Compare(x.name, mvSP.name) == 0); });
                if (existingMvSP == null)
                {
                    if (this.mvSinglePlotList.Count < MVModel.Const_MaxPlotsCount)
                        this.mvSinglePlotList.Add(mvSP);
                    else
                        maxPlotsDroppedCounter++;
                }
                else
                {
                    // Remove then Add moves the replacing plot to the end of the list and throws
                    // away the old plot's page names.
                    if (replaceWhenEqualName)
                    {
                        this.mvSinglePlotList.Remove(existingMvSP);
                        this.mvSinglePlotList.Add(mvSP);
                    }
                }
            }
            // Pages are never replaced: an equal name gets a new name and is kept next to the old
            // one.
            foreach (MVGraphics mvG in mvModelReadIn.mvGraphicsList)
            {
                // Capacity is checked first, so once 200 pages exist every incoming page is
                // counted as dropped, even one whose name is already there.
                if (this.mvGraphicsList.Count < MVModel.Const_MaxGraphicsCount)
                {
                    // If no new name can be found the page is left out without being counted as
                    // dropped.
                    if (this.mvGraphicsList.Find(delegate (MVGraphics x)
                    { return (string.Compare(x.name, mvG.name) == 0); }) == null)
                    {
                        this.mvGraphicsList.Add(mvG);
                    }
                    else
                        if (alterForNewGraphicsName(ref mvG.name))
                        this.mvGraphicsList.Add(mvG);
                }
                else
                    maxGraphicsDroppedCounter++;
            }
            // The incoming comment is added to the current one, not put in its place.
            this.mvComment.extendBy(mvModelReadIn.mvComment);
            // Written back at the end so the caller sees the totals only after the whole merge.
            droppedObjectsCounter[MVModel.Const_ScalarsIndex] = maxScalarsDroppedCounter;
            droppedObjectsCounter[MVModel.Const_PlotsIndex] = maxPlotsDroppedCounter;
            droppedObjectsCounter[MVModel.Const_GraphicsIndex] = maxGraphicsDroppedCounter;

            
          }

    
        #region Binaer Methoden für MVModel

        /// <summary>
        /// Tags written as Int32 before each record; the values are part of the file format, so
        /// changing them makes older files unreadable.
        /// </summary>
        enum MVFileFid
        {
            FID_MCSCALARDEF_LIST = 1,
            FID_MVSINGLEPLOT_LIST = 2,
            FID_MVGRAPHICS_LIST = 3,
            FID_MVGRAPHICS_NAME = 4,
            FID_MVCOMMENT = 8,
            FID_MVEND = 999
        }
        /// <summary>
        /// Writes one tag and record per constant, plot and page, then the selected page name, the
        /// comment and the end tag; mvGraphics must not be null here.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            //MCScalars
            foreach (MCScalar mcScalar in this.mcScalarList)
            {
                // Each item gets its own tag, so the reader can handle records one at a time and
                // in any order.
                binWriter.Write((int)MVFileFid.FID_MCSCALARDEF_LIST);
                mcScalar.writeToFile(binWriter);
            }
            //SinglePlots
            foreach (MVSinglePlot oneSinglePlot in this.mvSinglePlotList)
            {
                binWriter.Write((int)MVFileFid.FID_MVSINGLEPLOT_LIST);
                MVSinglePlot.writeMVSinglePlot(binWriter, oneSinglePlot);
            }

            //Graphics
            foreach (MVGraphics oneMvGraphics in this.mvGraphicsList)
            {
                binWriter.Write((int)MVFileFid.FID_MVGRAPHICS_LIST);
                oneMvGraphics.writeToFile(binWriter);
            }
            // The selected page is written by name after all pages, so when reading it can be
            // looked up in the list that has just been loaded.
            binWriter.Write((int)MVFileFid.FID_MVGRAPHICS_NAME);
            binWriter.Write(mvGraphics.name);

            // The comment follows the last page and comes before the end tag.
            binWriter.Write((int)MVFileFid.FID_MVCOMMENT);
            mvComment.writeToFile(binWriter);
            
            // readFromFile stops its loop at this tag; without it the reader would go past the
            // model's data.
            binWriter.Write((int)MVFileFid.FID_MVEND);
        }
        /// <summary>
        /// Reads tagged records into this model using the same merge rules as AddAndMerge with
        /// replacement on, and returns false on an unknown tag or when a record reader fails.
        /// </summary>
        public bool readFromFile(BinaryReader binReader, int[] droppedObjectsCounter)
        {
            MVFileFid mvFid;
            bool rc_success = true;
            bool theEnd = false;
            // Fixed to true here; the replaceElementsAtLoad option in mvOptions is not looked at.
            bool replaceElementsAtLoad = true;
            int maxScalarsDroppedCounter = droppedObjectsCounter[MVModel.Const_ScalarsIndex];
            int maxPlotsDroppedCounter = droppedObjectsCounter[MVModel.Const_PlotsIndex];
            int maxGraphicsDroppedCounter = droppedObjectsCounter[MVModel.Const_GraphicsIndex];

            // Runs until the end tag or the first failing record; a stream that ends before the
            // end tag gets no special handling here.
            while (!theEnd & rc_success)
            {
                // Any Int32 is cast to the enum, and values without a case go to the default
                // branch.
                mvFid = (MVFileFid)binReader.ReadInt32();
                switch (mvFid)
                {
                    case MVFileFid.FID_MCSCALARDEF_LIST:
                        MCScalar mcScalar = new MCScalar();
                        rc_success = mcScalar.readFromFile(binReader);
                        if (rc_success)
                        {
                            // A constant with a known name overwrites the existing one in place,
                            // the same as in AddAndMerge.
                            MCScalar existingMcScalar = this.mcScalarList.Find(delegate (MCScalar x)
                                { return (string.Compare(x.name, mcScalar.name) == 0); });
                            if (existingMcScalar == null)
                            {
                                if (this.mcScalarList.Count < MVModel.Const_MaxConstantsCount)
                                    this.mcScalarList.Add(mcScalar);
                                else
                                    maxScalarsDroppedCounter++;
                            }
                            else
                            {
                                if (replaceElementsAtLoad) mcScalar.copyTo(existingMcScalar);
                            }
                        }
                        break;

                    case MVFileFid.FID_MVSINGLEPLOT_LIST:
                        // The plot is created by the static reader and handed back through out.
                        rc_success = MVSinglePlot.readMVSinglePlot(binReader, out MVSinglePlot mvSP);
                        if (rc_success)
                        {
                            MVSinglePlot existingMvSP = this.mvSinglePlotList.Find(delegate (MVSinglePlot x)
                                { return (string.Compare(x.name, mvSP.name) == 0); });
                            if (existingMvSP == null)
                            {
                                if (this.mvSinglePlotList.Count < MVModel.Const_MaxPlotsCount)
                                    this.mvSinglePlotList.Add(mvSP);
                                else
                                    maxPlotsDroppedCounter++;
                            }
                            else
                            {
                                // The old plot is removed and the loaded one goes to the end of
                                // the list.
                                if (replaceElementsAtLoad)
                                {
                                    this.mvSinglePlotList.Remove(existingMvSP);
                                    this.mvSinglePlotList.Add(mvSP);
                                }
                            }
                        }
                        break;

                    case MVFileFid.FID_MVGRAPHICS_LIST:
                        MVGraphics mvG = new MVGraphics();
                        rc_success = mvG.readFromFile(binReader);
                        if (rc_success)
                        {
                            // As in AddAndMerge, a full list counts the page as dropped before any
                            // name check.
                            if (this.mvGraphicsList.Count < MVModel.Const_MaxGraphicsCount)
                            {
                                if (this.mvGraphicsList.Find(delegate (MVGraphics x)
                                { return (string.Compare(x.name, mvG.name) == 0); }) == null)
                                {
                                    this.mvGraphicsList.Add(mvG);
                                }
                                else
                                    if (alterForNewGraphicsName(ref mvG.name))
                                    this.mvGraphicsList.Add(mvG);
                            }
                            else
                                maxGraphicsDroppedCounter++;
                        }
                        break;
                    // An empty or unknown name leaves mvGraphics as it was, which can be null on a
                    // fresh model.
                    case MVFileFid.FID_MVGRAPHICS_NAME:
                        string mvGraphicsName = binReader.ReadString();
                        if (mvGraphicsName.Length > 0)
                        {
                            MVGraphics existingMvG = this.mvGraphicsList.Find(delegate (MVGraphics x)
                            { return (string.Compare(x.name, mvGraphicsName) == 0); });
                            // Points the current page at the list entry, so both refer to the same
                            // object.
                            if (existingMvG != null) this.mvGraphics = existingMvG;
                        }
                        break;
                    case MVFileFid.FID_MVCOMMENT:
                        // A comment record replaces the whole comment instead of extending it.
                        this.mvComment = new MVComment();
                        rc_success = this.mvComment.readFromFile(binReader);
                        break;
                    case MVFileFid.FID_MVEND:
                        theEnd = true;
                        break;
                    // Returns at once without writing the counters back, so drops from this call
                    // are lost, while records read before the bad tag stay in the model.
                    default:     // undefined FID =  not MVDgl-File
                        return false;
                }
            }
            // Reached after the end tag or after a record reader failed; in both cases the
            // counters are written back.
            droppedObjectsCounter[MVModel.Const_ScalarsIndex] = maxScalarsDroppedCounter;
            droppedObjectsCounter[MVModel.Const_PlotsIndex] = maxPlotsDroppedCounter;
            droppedObjectsCounter[MVModel.Const_GraphicsIndex] = maxGraphicsDroppedCounter;
            return rc_success;
        }

        /// <summary>
        /// Turns the three counters into one German message with one paragraph per non-zero
        /// counter; all zeros give an empty string, e.g. {0, 3, 0} gives only the plot sentence
        /// with limit 300 and 3 dropped.
        /// </summary>
        public static string getReadInfoStringAboutDroppedObjects(int[] droppedObjectsCounter)
        {
            string infoStr = String.Empty;
            int maxScalarsDroppedCounter = droppedObjectsCounter[MVModel.Const_ScalarsIndex];
            int maxPlotsDroppedCounter = droppedObjectsCounter[MVModel.Const_PlotsIndex];
            int maxGraphicsDroppedCounter = droppedObjectsCounter[MVModel.Const_GraphicsIndex];

            // Each paragraph ends with "\r\n\n" so the next one starts after a blank line.
            if (maxScalarsDroppedCounter > 0)
                infoStr += "Die maximale Anzahl von ["
                  + MVModel.Const_MaxConstantsCount.ToString()
                  + "] Konstanten wurde erreicht! Es wurden ["
                  + maxScalarsDroppedCounter.ToString()
                  + "] Konstanten nicht übernommen.\r\n\n";

            if (maxPlotsDroppedCounter > 0)
                infoStr += "Die maximale Anzahl von ["
                  + MVModel.Const_MaxPlotsCount.ToString()
                  + "] Plots wurde erreicht! Es wurden ["
                  + maxPlotsDroppedCounter.ToString()
                  + "] Plots nicht übernommen.\r\n\n";

            if (maxGraphicsDroppedCounter > 0)
                infoStr += "Die maximale Anzahl von ["
                  + MVModel.Const_MaxGraphicsCount.ToString()
                  + "] Grafikseiten wurde erreicht! Es wurden ["
                  + maxGraphicsDroppedCounter.ToString()
                  + "] Grafikseiten nicht übernommen.\r\n\n";

            return infoStr;
        }

        //  ******* Drag n' Drog *********

        public bool AddMergeAndCheckForDragAndDrop(MVModel mvModelReadIn, int[] droppedObjectsCounter, bool replaceWhenEqualName = true)
        {
            // This method returns only this value, so the result is always true.
            const bool rc_success = true;

            int maxScalarsDroppedCounter = droppedObjectsCounter[MVModel.Const_ScalarsIndex];
            int maxPlotsDroppedCounter = droppedObjectsCounter[MVModel.Const_PlotsIndex];
            int maxGraphicsDroppedCounter = droppedObjectsCounter[MVModel.Const_GraphicsIndex];


            foreach (MCScalar mcScalar in mvModelReadIn.mcScalarList)
            {
                MCScalar existingMcScalar = this.mcScalarList.Find(delegate (MCScalar x)
                { return (string.Compare(x.name, mcScalar.name) == 0); });
                if (existingMcScalar == null)
                {
                    if (this.mcScalarList.Count < MVModel.Const_MaxConstantsCount)
                        this.mcScalarList.Add(mcScalar);
                    else
                        maxScalarsDroppedCounter++;
                }
                else
                {
                    if (replaceWhenEqualName) mcScalar.copyTo(existingMcScalar);
                }
            }
            foreach (MVSinglePlot mvSP in mvModelReadIn.mvSinglePlotList)
            {
                // Every dropped plot is tied to the current page, so mvGraphics must be set
                // beforehand; this line needs a non-null current page.
                mvSP.mvGraphicNamesList = new List<string>() { this.mvGraphics.name }; // we need a new list, the data was loaded as "tempFile" without plot assignments
                    MVSinglePlot existingMvSP = this.mvSinglePlotList.Find(delegate (MVSinglePlot x)
                { return (string.Compare(x.name, mvSP.name) == 0); });
                if (existingMvSP == null)
                {
                    if (this.mvSinglePlotList.Count < MVModel.Const_MaxPlotsCount)
                    {
                        // Capacity applies only to new names; replacements below work at any list
                        // size.
                        this.mvSinglePlotList.Add(mvSP);
                        // Newly added plots are entered in the page's plot list. A replaced
                        // plot is entered there below when the page lacks it.
                        this.mvGraphics.mvPlotNamesList.Add(mvSP.name); // we know that there is a graphics mvGraphics
                    }
                    else
                        maxPlotsDroppedCounter++;
                }
                else
                {
                    if (replaceWhenEqualName)
                    {
                        // The replacement keeps the old plot's position in the list, unlike
                        // AddAndMerge, which moves it to the end.
                        int indexIn = this.mvSinglePlotList.IndexOf(existingMvSP);
                        // Takes over the old plot's pages in a new list and adds the current page
                        // only if missing, so the same name never appears twice; e.g. {"Grafik_1"}
                        // dropped onto "Grafik_2" gives {"Grafik_1", "Grafik_2"}.
                        mvSP.mvGraphicNamesList = new List<string>(existingMvSP.mvGraphicNamesList);
                        if (!mvSP.mvGraphicNamesList.Contains(this.mvGraphics.name)) mvSP.mvGraphicNamesList.Add(this.mvGraphics.name);
                        if (!this.mvGraphics.mvPlotNamesList.Contains(mvSP.name)) this.mvGraphics.mvPlotNamesList.Add(mvSP.name);
                        // Assigning by index swaps the object without moving any other plot.
                        this.mvSinglePlotList[indexIn] = mvSP;
                    }
                }
            }
            // Incoming pages follow the same rules as in AddAndMerge: a full list counts as
            // dropped, and a clash is renamed.
            foreach (MVGraphics mvG in mvModelReadIn.mvGraphicsList)
            {
                if (this.mvGraphicsList.Count < MVModel.Const_MaxGraphicsCount)
                {
                    if (this.mvGraphicsList.Find(delegate (MVGraphics x)
                    { return (string.Compare(x.name, mvG.name) == 0); }) == null)
                    {
                        this.mvGraphicsList.Add(mvG);
                    }
                    else
                        if (alterForNewGraphicsName(ref mvG.name))
                        this.mvGraphicsList.Add(mvG);
                }
                else
                    maxGraphicsDroppedCounter++;
            }
            droppedObjectsCounter[MVModel.Const_ScalarsIndex] = maxScalarsDroppedCounter;
            droppedObjectsCounter[MVModel.Const_PlotsIndex] = maxPlotsDroppedCounter;
            droppedObjectsCounter[MVModel.Const_GraphicsIndex] = maxGraphicsDroppedCounter;
            return (rc_success);

        }

        // for drag and drop data exchange in special case instead of WriteToFile
        public void writeToTempFileForDragAndDrop(BinaryWriter binWriter)
        {
            // there is no comment part in that operation

            //MCScalars
            foreach (MCScalar mcScalar in this.mcScalarList)
            {
                // The same record layout as writeToFile without the selected page name and the
                // comment, so readFromFile can read this stream and leaves mvGraphics untouched.
                binWriter.Write((int)MVFileFid.FID_MCSCALARDEF_LIST);
                mcScalar.writeToFile(binWriter);
            }
            //SinglePlots
            foreach (MVSinglePlot oneSinglePlot in this.mvSinglePlotList)
            {
                binWriter.Write((int)MVFileFid.FID_MVSINGLEPLOT_LIST);
                MVSinglePlot.writeMVSinglePlot(binWriter, oneSinglePlot);
            }

            //Graphics
            foreach (MVGraphics oneMvGraphics in this.mvGraphicsList)
            {
                binWriter.Write((int)MVFileFid.FID_MVGRAPHICS_LIST);
                oneMvGraphics.writeToFile(binWriter);
            }

            // The end tag is still needed so readFromFile stops reading.
            binWriter.Write((int)MVFileFid.FID_MVEND);
        }




        #endregion  // Binaer Methoden für MVModel


        /// <summary>
        /// The null checks let these methods run even if a list field was set to null from outside.
        /// </summary>
        public bool hasConstants() { return !(this.mcScalarList is null) && this.mcScalarList.Count > 0; }
        public bool hasSinglePlots() { return !(this.mvSinglePlotList is null) && this.mvSinglePlotList.Count > 0; }
        /// <summary>
        /// true only if at least one plot reports the type DGLADDFCT.
        /// </summary>
        public bool hasAddFct()
        {
            if (!(this.mvSinglePlotList is null) && this.mvSinglePlotList.Count > 0)
                return (this.mvSinglePlotList.Find(x => (x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT)) != null);

            return (false);
        }
        public bool hasGraphics() { return !(this.mvGraphicsList is null) && this.mvGraphicsList.Count > 0; }

        /// <summary>
        /// The comment does not count, because the drag-and-drop stream carries no comment.
        /// </summary>
        public bool hasDragAndDropData()
        {
            return hasConstants() || hasSinglePlots() || hasGraphics();
        }
    }
    //************************************
    // /MVModel
    //************************************



    //************************************
    // MVOptions
    //************************************

    public class MVOptions
    {

        // Options für die Plot_Darstellung
        private static MVOptions mvMainOptions;
        // Options für die Beeinflussung des Laden-/Speicherns/Einfügens der Dateien
        public bool replaceElementsAtLoad;
        /// <summary>
        /// Per-instance load and import settings, set from the Const_ defaults below.
        /// </summary>
        public bool replaceElementsAtImport;

        // Optionen bezüglich des numerischen Lösungsvorgangs
        public MVDglMethod.MVMethodType mvDgl1MethodType;
         /// <summary>
         /// Number of direction-field points in x and y, 40 and 30 by default; they are stored as
         /// plain ints.
         /// </summary>
         public int mvDgl1NrOfDirFieldX;
      public int mvDgl1NrOfDirFieldY;
        public MVDglMethod.MVMethodType mvDgl1MultistepStartMethodType;
        public MVDglMethod.MVMethodType mvDgl2MethodType;
        public MVDglMethod.MVMethodType mvDgl2MultistepStartMethodType;
        public MVDglMethod.MVMethodType mvDglNMethodType;
        public MVDglMethod.MVMethodType mvDglNMultistepStartMethodType;
        public MVDglMethod.MVMethodType mvDglSysMethodType;
        public MVDglMethod.MVMethodType mvDglSysMultistepStartMethodType;

        // Defaults
        public const double Const_zero_tolerance = 1.0E-15;

        //    Defaults für Optionen für die Beeinflussung des Laden-/Speicherns/Einfügens der Dateien
        public const bool Const_replaceElementsAtLoad = true;
        public const bool Const_replaceElementsAtImport = true;

        // Defaults für  Optionen bezüglich des numerischen Lösungsvorgangs
        public const MVDglMethod.MVMethodType Const_mvDgl1MethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        /// <summary>
        /// The defaults are consts that only the constructor reads, so changing them doesn't affect
        /// objects already created or values already loaded.
        /// </summary>
        public const int Const_mvDgl1NrOfDirFieldX = 40;
        public const int Const_mvDgl1NrOfDirFieldY = 30;
        public const MVDglMethod.MVMethodType Const_mvDgl1MultistepStartMethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        public const MVDglMethod.MVMethodType Const_mvDgl2MethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        public const MVDglMethod.MVMethodType Const_mvDgl2MultistepStartMethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        public const MVDglMethod.MVMethodType Const_mvDglNMethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        public const MVDglMethod.MVMethodType Const_mvDglNMultistepStartMethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        public const MVDglMethod.MVMethodType Const_mvDglSysMethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;
        public const MVDglMethod.MVMethodType Const_mvDglSysMultistepStartMethodType = MVDglMethod.MVMethodType.RUNGE_KUTTA;


        /// <summary>
        /// Sets every field from its Const_ default; readFromFile overwrites only the fields whose
        /// tags it finds.
        /// </summary>
        public MVOptions()
        {
            // Optionen für die Beeinflussung des Laden-/Speicherns/Einfügens der Dateien belegen mit default
            this.replaceElementsAtLoad = MVOptions.Const_replaceElementsAtLoad;
            this.replaceElementsAtImport = MVOptions.Const_replaceElementsAtImport;

            // Optionen bezüglich des numerischen Lösungsvorgangs belegen mit default
            this.mvDgl1MethodType = MVOptions.Const_mvDgl1MethodType;
           this.mvDgl1NrOfDirFieldX = MVOptions.Const_mvDgl1NrOfDirFieldX;
            this.mvDgl1NrOfDirFieldY = MVOptions.Const_mvDgl1NrOfDirFieldY;
            this.mvDgl1MultistepStartMethodType = MVOptions.Const_mvDgl1MultistepStartMethodType;
            this.mvDgl2MethodType = MVOptions.Const_mvDgl2MethodType;
            this.mvDgl2MultistepStartMethodType = MVOptions.Const_mvDgl2MultistepStartMethodType;
            this.mvDglNMethodType = MVOptions.Const_mvDglNMethodType;
            this.mvDglNMultistepStartMethodType = MVOptions.Const_mvDglNMultistepStartMethodType;
            this.mvDglSysMethodType = MVOptions.Const_mvDglSysMethodType;
            this.mvDglSysMultistepStartMethodType = MVOptions.Const_mvDglSysMultistepStartMethodType;
        }

        /// <summary>
        /// Stores a reference, not a copy, as the options object shared by the whole process;
        /// getMainOptionElement returns null until this has run.
        /// </summary>
        public static void setMainOptionElement(MVOptions mvOpt)
        {
            MVOptions.mvMainOptions = mvOpt;
        }
        public static MVOptions getMainOptionElement()
        {
            return MVOptions.mvMainOptions;
        }

        /// <summary>
        /// Copy constructor: copies every field from mvOpt into the new object through copyTo.
        /// </summary>
        public MVOptions(MVOptions mvOpt)
        {
            mvOpt.copyTo(this);
        }

        /// <summary>
        /// Starts from the defaults and then overwrites every field, so the copy doesn't share
        /// state with this object.
        /// </summary>
        public MVOptions getCopy()
        {
            MVOptions mvOpt = new MVOptions();
            this.copyTo(mvOpt);
            return (mvOpt);
        }

        /// <summary>
        /// Copies all twelve fields; a new option field must be added here, in isDifferentFrom, in
        /// the tag enum and in both file methods.
        /// </summary>
        public void copyTo(MVOptions cp)
        {
            // Optionen für die Beeinflussung des Laden-/Speicherns/Einfügens der Dateien
            cp.replaceElementsAtLoad = this.replaceElementsAtLoad;
            cp.replaceElementsAtImport = this.replaceElementsAtImport;

            // Optionen bezüglich des numerischen Lösungsvorgangs
            cp.mvDgl1MethodType = this.mvDgl1MethodType;
          cp.mvDgl1NrOfDirFieldX = this.mvDgl1NrOfDirFieldX;
            cp.mvDgl1NrOfDirFieldY = this.mvDgl1NrOfDirFieldY;
            cp.mvDgl1MultistepStartMethodType = this.mvDgl1MultistepStartMethodType;
            cp.mvDgl2MethodType = this.mvDgl2MethodType;
            cp.mvDgl2MultistepStartMethodType = this.mvDgl2MultistepStartMethodType;
            cp.mvDglNMethodType = this.mvDglNMethodType;
            cp.mvDglNMultistepStartMethodType = this.mvDglNMultistepStartMethodType;
            cp.mvDglSysMethodType = this.mvDglSysMethodType;
            cp.mvDglSysMultistepStartMethodType = this.mvDglSysMultistepStartMethodType;
        }

        /// <summary>
        /// true as soon as any of the twelve fields differs; compares the same fields that copyTo
        /// copies.
        /// </summary>
        public bool isDifferentFrom(MVOptions cp)
        {
            if (cp.replaceElementsAtLoad != this.replaceElementsAtLoad) return (true);
            if (cp.replaceElementsAtImport != this.replaceElementsAtImport) return (true);
            if (cp.mvDgl1MethodType != this.mvDgl1MethodType) return (true);
           if (cp.mvDgl1NrOfDirFieldX != this.mvDgl1NrOfDirFieldX) return (true);
            if (cp.mvDgl1NrOfDirFieldY != this.mvDgl1NrOfDirFieldY) return (true);
            if (cp.mvDgl1MultistepStartMethodType != this.mvDgl1MultistepStartMethodType) return (true);
            if (cp.mvDgl2MethodType != this.mvDgl2MethodType) return (true);
            if (cp.mvDgl2MultistepStartMethodType != this.mvDgl2MultistepStartMethodType) return (true);
            if (cp.mvDglNMethodType != this.mvDglNMethodType) return (true);
            if (cp.mvDglNMultistepStartMethodType != this.mvDglNMultistepStartMethodType) return (true);
            if (cp.mvDglSysMethodType != this.mvDglSysMethodType) return (true);
            if (cp.mvDglSysMultistepStartMethodType != this.mvDglSysMultistepStartMethodType) return (true);

            return (false);
        }


        /// <summary>
        /// Tag values start at 1001 so they stay apart from the model's tags 1 to 999; they are
        /// part of the file format.
        /// </summary>
        enum MVOptionsFid
        {
            FID_REPLACE_ELEMENT_AT_LOAD = 1001,
            FID_REPLACE_ELEMENT_AT_IMPORT = 1002,
            FID_DGL1_METHODTYPE = 1101,
           FID_DGL1_DIRFIELD_NR_X = 1102,
            FID_DGL1_DIRFIELD_NR_Y = 1103,
            FID_DGL1_MULTISTEP_START_METHODTYPE = 1104,
            FID_DGL2_METHODTYPE = 1105,
            FID_DGL2_MULTISTEP_START_METHODTYPE = 1106,
            FID_DGLN_METHODTYPE = 1107,
            FID_DGLN_MULTISTEP_START_METHODTYPE = 1108,
            FID_DGLSYS_METHODTYPE = 1109,
            FID_DGLSYS_MULTISTEP_START_METHODTYPE = 1110,
            FID_END = 1999
        }

        /// <summary>
        /// Writes each field after its own tag and ends with FID_END; enum fields are written as
        /// Int32.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVOptionsFid.FID_REPLACE_ELEMENT_AT_LOAD);
            // Written with BinaryWriter's bool overload and read back with ReadBoolean.
            binWriter.Write(this.replaceElementsAtLoad);

            binWriter.Write((int)MVOptionsFid.FID_REPLACE_ELEMENT_AT_IMPORT);
            binWriter.Write(this.replaceElementsAtImport);

            binWriter.Write((int)MVOptionsFid.FID_DGL1_METHODTYPE);
            binWriter.Write((int)this.mvDgl1MethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGL1_DIRFIELD_NR_X);
            binWriter.Write(this.mvDgl1NrOfDirFieldX);

            binWriter.Write((int)MVOptionsFid.FID_DGL1_DIRFIELD_NR_Y);
            binWriter.Write(this.mvDgl1NrOfDirFieldY);

            binWriter.Write((int)MVOptionsFid.FID_DGL1_MULTISTEP_START_METHODTYPE);
            binWriter.Write((int)this.mvDgl1MultistepStartMethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGL2_METHODTYPE);
            binWriter.Write((int)this.mvDgl2MethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGL2_MULTISTEP_START_METHODTYPE);
            binWriter.Write((int)this.mvDgl2MultistepStartMethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGLN_METHODTYPE);
            binWriter.Write((int)this.mvDglNMethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGLN_MULTISTEP_START_METHODTYPE);
            binWriter.Write((int)this.mvDglNMultistepStartMethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGLSYS_METHODTYPE);
            binWriter.Write((int)this.mvDglSysMethodType);

            binWriter.Write((int)MVOptionsFid.FID_DGLSYS_MULTISTEP_START_METHODTYPE);
            binWriter.Write((int)this.mvDglSysMultistepStartMethodType);

            // The reader's loop stops here.
            binWriter.Write((int)MVOptionsFid.FID_END);
        }
        /// <summary>
        /// Reads tag/value pairs in any order until FID_END; fields with no tag in the stream keep
        /// their current values, usually the defaults.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            MVOptionsFid mvOptFid;

            // The tag is read and checked in the loop condition, so FID_END ends the loop before
            // the switch runs.
            while ((mvOptFid = (MVOptionsFid)binReader.ReadInt32()) != MVOptionsFid.FID_END)
            {
                switch (mvOptFid)
                {
                    case MVOptionsFid.FID_END:
                        break;
                    case MVOptionsFid.FID_REPLACE_ELEMENT_AT_LOAD:
                        this.replaceElementsAtLoad = binReader.ReadBoolean();
                        break;
                    case MVOptionsFid.FID_REPLACE_ELEMENT_AT_IMPORT:
                        this.replaceElementsAtImport = binReader.ReadBoolean();
                        break;
                    case MVOptionsFid.FID_DGL1_METHODTYPE:
                        this.mvDgl1MethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGL1_DIRFIELD_NR_X:
                        this.mvDgl1NrOfDirFieldX = binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGL1_DIRFIELD_NR_Y:
                        this.mvDgl1NrOfDirFieldY = binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGL1_MULTISTEP_START_METHODTYPE:
                        this.mvDgl1MultistepStartMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGL2_METHODTYPE:
                        this.mvDgl2MethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGL2_MULTISTEP_START_METHODTYPE:
                        this.mvDgl2MultistepStartMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGLN_METHODTYPE:
                        this.mvDglNMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGLN_MULTISTEP_START_METHODTYPE:
                        this.mvDglNMultistepStartMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGLSYS_METHODTYPE:
                        this.mvDglSysMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    case MVOptionsFid.FID_DGLSYS_MULTISTEP_START_METHODTYPE:
                        this.mvDglSysMultistepStartMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;
                    default:
                        // An unknown tag stops reading with false; fields read before it keep
                        // their new values, and the value behind that tag is not consumed.
                        return (false);
                }
            }
            // Reached only after FID_END has been read.
            return (true);
        }

    }

    //************************************
    // /MVOptions
    //************************************

}
