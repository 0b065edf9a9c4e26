/*
 * Base type for every plot kind: it holds name, visibility, pen, legend, computed data points and
 * the list of linked graphics names, and defines the virtual hooks that subclasses override for
 * type, symbols and computation. Files store a plot as an int type tag followed by tagged field
 * blocks; readMVSinglePlot reads the tag, creates the matching subclass and lets its readFromFile
 * read the base block and then its own. Computed data is not stored, so after loading
 * prepareSinglePlot must run before dataPt can be drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using SelvaVel;

namespace MVDgl
{
    // -------------------------------------------------------------------------
    public class MVSinglePlot : IEquatable<MVSinglePlot>
    {
        /// <summary>
        /// Type tags written to files by writeMVSinglePlot; the numbers must stay fixed.
        /// </summary>
        public enum MVSinglePlotType
        {
            UNDEF = -1,

            BASE = 0,
            FUNCTION = 1,             // explizite Funktion
            DATASET = 2,              // Datenreihe aus Datei
            PARAMFCT = 3,             // Parameterdarstellung

            DGL1GEW = 10,
            DGL2GEW = 11,
            DGLNGEW = 12,
            DGLSYSGEW = 13,
            DGLGEW = 14,              // gew. Dgl. mit einer Lösung in x
            DGLADDFCT = 15,           // konsistent zu MVDgl2
            EOL = 999
        } // enum MVSinglePlotType

        /// <summary>
        /// Negative values mark exceptions and cancellation by the user, 0 means success, and
        /// positive values name the check that failed.
        /// </summary>
        public enum MVSinglePlotError
        {
            UNDEF = -3,
            CANCELLED_BY_USER = -2,
            EXCEPTION = -1,
            NO_ERROR = 0,
            NOT_VISIBLE = 1,
            FILE_DOES_NOT_EXIST = 2,
            COLUMNS_IN_FILE_ERROR = 3,
            FILE_DATA_ERROR = 4,
            LOG_SCALE_BUT_NEGATIVE_DATA = 5,
            DATA_NOT_REAL_ERROR = 6,
            TOO_MANY_ROWS_ERROR = 7,
            TOO_MANY_STEPS_ERROR = 8,
            LOG_SCALE_FOR_SOLVING_DGLS = 9,
            UNTREATABLE_METHOD = 10,
            UNKNOWN_METHOD = 11,
            INCOMPLETE_DEFINITION_ERROR = 12,
            DIMENSION_DEFINITION_ERROR = 13,
            DGL_FUNCTION_CALCULATION_ERROR = 14,
            DGL_RESULT_DIMENSION_ERROR = 15,
            SCALARLIST_NOT_INITIALIZED = 16,
            DATA_NULL_ERROR = 17,
            DATA_INCONSISTENCY_ERROR = 18
        } // MVSinglePlotError

        /// <summary>
        /// Inputs for prepareSinglePlot: the symbol lists used by the evaluator, and the coordinate
        /// system.
        /// </summary>
        public class MVCalcParams
        {
            public List<MCScalar> mcScalarList;
            public List<MCMat> mcMatList;
            public List<MCFct> mcFctList;
            public MVCoordSys cs;

            public MVCalcParams()
            {
                mcScalarList = null;
                mcMatList = null;
                mcFctList = null;
                cs = null;
            }

            /// <summary>
            /// Shares the model's scalar list rather than copying it and leaves the matrix and
            /// function lists null; subclasses that change scalar values must work on copies, as
            /// MVParameterFct does.
            /// </summary>
            public MVCalcParams(MVModel mvModel, MVGraphics mvGraphics)
            {
                mcScalarList = mvModel.mcScalarList;
                mcMatList = null;
                mcFctList = null;
                cs = mvGraphics.cs;
            }
        } // MVCalcParams

        public string name;                     // eindeutiger Name: Dient als internme Id, daher müssen die Namen eindeutig sein
        public bool visible;                    // true = wird sichtbar gemacht
        public MVPen mvPen;                     // Standard-Pen (ist auch Funktionspen) im Launcher zu setzen
        public MVLegendData mvLegend;           // Legende im Launcher und Anzeige zu setzen
        public double[,] dataPt;               // Daten 2 Spalten für Dataset in table( [idx], [0] und [1] ); 3 Spalten für Parameter-Datensätze (ggf. auch zu verwenden für Dataset)
        public bool hasDrawableData;            // true = es können Daten (dataPt) gezeichnet werden
        public List<string> mvGraphicNamesList; // Liste der angebundenen Graphik-Flächen

        /// <summary>
        /// Tags of the base block; subclasses write their own block after this one ends.
        /// </summary>
        private enum MVSinglePlotFid
        {
            FID_NAME = 1,
            FID_VISIBLE = 2,
            FID_PEN = 3,
            FID_LEGEND = 4,

            FID_END = 999
        } // MVSinglePlotFid

        // Definitionen zum Speicherformat
        public const int Const_MinSteps = 1;
        public const int Const_MaxSteps = 5000;
        public const int Const_DataPtColumns = 2;
        public const int Const_MinDataRows = 2;
        /// <summary>
        /// Steps count intervals, so the largest row count is Const_MaxSteps + 1 = 5001.
        /// </summary>
        public const int Const_MaxDataRows = Const_MaxSteps + 1;

        public const int Const_StepsUndefined = 0;

        public const int Const_DataPtColumnsSymbolicMethod = 3;
        public const int Const_DataPtColumnsStepByStepMethod = 3;
        public const int Const_DataPtColumnsMultistepMethod = 3;
        public const int Const_DataPtColumnsDirectionField = 3; // Enthält zusätzlich Pfeillänge des Richtungsfeldes
        public const int Const_DataPtColumnsParameterFct = 3;   // 3 Spalten, da zusätzlich der Wert von t gespeichert wird

        public MVSinglePlot()
            : this(string.Empty)
        {

        } // MVSinglePlot

        public MVSinglePlot(string n)
        {
            name = n;
            visible = true;
            mvPen = new MVPen();
            mvLegend = new MVLegendData();
            dataPt = null;
            hasDrawableData = false;
            mvGraphicNamesList = new List<string>();
        } // MVSinglePlot

        /// <summary>
        /// All fields are unset until copyTo fills every one of them.
        /// </summary>
        public MVSinglePlot(MVSinglePlot cp)
        {
            cp.copyTo(this);
        } // MVSinglePlot

        public virtual MVSinglePlot getCopy()
        {
            MVSinglePlot nSP = new MVSinglePlot();
            copyTo(nSP);
            return nSP;
        } // getCopy

        /// <summary>
        /// Makes a deep copy: pen and legend through getCopy, dataPt element by element and a new
        /// names list, so changing the copy never touches this plot. It is not virtual, so
        /// subclasses add overloads that call it first.
        /// </summary>
        public void copyTo(MVSinglePlot cp)
        {
            cp.name = name;
            cp.visible = visible;
            cp.mvPen = mvPen?.getCopy();
            cp.mvLegend = mvLegend?.getCopy();

            int rows = 0, columns = 0;

            if (dataPt != null)
            {
                rows = dataPt.GetLength(0);
                columns = dataPt.GetLength(1);
                cp.dataPt = new double[rows, columns];
                for (int i = 0; i < rows; i++)
                    for (int j = 0; j < columns; j++)
                        cp.dataPt[i, j] = dataPt[i, j];
            }
            else
                cp.dataPt = null;

            cp.hasDrawableData = hasDrawableData;

            if (mvGraphicNamesList != null)
                cp.mvGraphicNamesList = new List<string>(mvGraphicNamesList);
            else
                cp.mvGraphicNamesList = null;
        } // CopyTo

        /// <summary>
        /// Two plots are equal when their names match, compared case-sensitively with culture
        /// rules; all other fields are ignored, since the name serves as the unique id.
        /// </summary>
        public bool Equals(MVSinglePlot right)
        {
            if (string.Compare(name, right.name) != 0)
                return false;

            return true;
        } // Equals


        /// <summary>
        /// Reads the int type tag, creates the matching subclass and lets it read its fields;
        /// UNDEF, DGLGEW, EOL and any unknown tag give false with mvSP left null.
        /// </summary>
        public static bool readMVSinglePlot(BinaryReader binReader, out MVSinglePlot mvSP)
        {
            mvSP = null;

            MVSinglePlotType spt = (MVSinglePlotType)binReader.ReadInt32();
            switch (spt)
            {
                case MVSinglePlotType.BASE:      // Hier muss dann kombiniert werden ... 
                    mvSP = new MVSinglePlot();
                    break;
                case MVSinglePlotType.FUNCTION:
                    mvSP = new MVFctDefinition();
                    break;
                case MVSinglePlotType.PARAMFCT:
                    mvSP = new MVParameterFct();
                    break;
                case MVSinglePlotType.DATASET:
                    mvSP = new MVDatasetDefinition();
                    break;

                case MVSinglePlotType.DGL1GEW:
                    mvSP = new MVDgl1Gew();
                    break;
                case MVSinglePlotType.DGL2GEW:
                    mvSP = new MVDgl2Gew();
                    break;
                case MVSinglePlotType.DGLNGEW:
                    mvSP = new MVDglNGew();
                    break;
                case MVSinglePlotType.DGLSYSGEW:
                    mvSP = new MVDglSysGew();
                    break;
                case MVSinglePlotType.DGLADDFCT:
                    mvSP = new MVAddDglFct();
                    break;

                case MVSinglePlotType.UNDEF:
                default:
                    break;
            }
            if (mvSP == null)
                return false;

            return mvSP.readFromFile(binReader);
        } // readMVSinglePlot

        /// <summary>
        /// Writes the tag from the virtual getSinglePlotType, then the fields through the virtual
        /// writeToFile, in the order readMVSinglePlot expects.
        /// </summary>
        public static void writeMVSinglePlot(BinaryWriter binWriter, MVSinglePlot mvSP)
        {
            binWriter.Write((int)mvSP.getSinglePlotType());
            mvSP.writeToFile(binWriter);
        } // WriteMVSinglePlot

        /// <summary>
        /// Pen and legend are written only when they are not null; dataPt, hasDrawableData and the
        /// names list are not stored.
        /// </summary>
        public virtual void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVSinglePlotFid.FID_NAME);
            binWriter.Write(name);
            binWriter.Write((int)MVSinglePlotFid.FID_VISIBLE);
            binWriter.Write(visible);

            if (mvPen != null)
            {
                binWriter.Write((int)MVSinglePlotFid.FID_PEN);
                mvPen.writeToFile(binWriter);
            } // if

            if (mvLegend != null)
            {
                binWriter.Write((int)MVSinglePlotFid.FID_LEGEND);
                mvLegend.writeToFile(binWriter);
            }


            binWriter.Write((int)MVSinglePlotFid.FID_END);
        } // WriteToFile

        /// <summary>
        /// Computed data is cleared first, so a loaded plot has nothing to draw until
        /// prepareSinglePlot runs. Pen and legend are replaced by new objects before reading, so
        /// fields missing from their records get defaults. An unknown tag returns false at once.
        /// </summary>
        public virtual bool readFromFile(BinaryReader binReader)
        {
            bool rc = true;

            dataPt = null;
            hasDrawableData = false;

            for (MVSinglePlotFid fid = (MVSinglePlotFid)binReader.ReadInt32();
                 (fid != MVSinglePlotFid.FID_END) && rc;
                 fid = (MVSinglePlotFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVSinglePlotFid.FID_END:
                        break;
                    case MVSinglePlotFid.FID_NAME:
                        name = binReader.ReadString();
                        break;
                    case MVSinglePlotFid.FID_VISIBLE:
                        visible = binReader.ReadBoolean();
                        break;
                    case MVSinglePlotFid.FID_PEN:
                        mvPen = new MVPen();
                        rc = mvPen.readFromFile(binReader);
                        break;
                    case MVSinglePlotFid.FID_LEGEND:
                        mvLegend = new MVLegendData();
                        rc = mvLegend.readFromFile(binReader);
                        break;

                    default:
                        return false;
                }
            }

            return rc;
        } // ReadFromFile

        public bool isUndef()
        {
           return (getSinglePlotType() == MVSinglePlotType.UNDEF);
        }

        public bool isBase()
        {
            return (getSinglePlotType() == MVSinglePlotType.BASE);
        } // isBase

        public bool isFunction()
        {
            return (getSinglePlotType() == MVSinglePlotType.FUNCTION);
        } // isFunction

        public bool isDataset()
        {
            return (getSinglePlotType() == MVSinglePlotType.DATASET);
        } // isDataset

        public bool isParameterFct()
        {
            return (getSinglePlotType() == MVSinglePlotType.PARAMFCT);
        } // isParameterFct

        /// <summary>
        /// Covers the ordinary differential equation kinds, DGLGEW included, but not DGLADDFCT.
        /// </summary>
        public bool isDglGew()
        {
            MVSinglePlotType spt = getSinglePlotType();
            return (spt == MVSinglePlotType.DGL1GEW) ||
                   (spt == MVSinglePlotType.DGL2GEW) ||
                   (spt == MVSinglePlotType.DGLNGEW) ||
                   (spt == MVSinglePlotType.DGLSYSGEW) ||
                   (spt == MVSinglePlotType.DGLGEW);
        } // isDglGew

        public bool isDgl1Gew()
        {
            return (getSinglePlotType() == MVSinglePlotType.DGL1GEW);
        } // isDgl1Gew

        public bool isDgl2Gew()
        {
            return (getSinglePlotType() == MVSinglePlotType.DGL2GEW);
        } // isDgl2Gew

        public bool isDglNGew()
        {
            return (getSinglePlotType() == MVSinglePlotType.DGLNGEW);
        } // isDglNGew

        public bool isDglSysGew()
        {
            return (getSinglePlotType() == MVSinglePlotType.DGLSYSGEW);
        } // isDglSysGew

        public bool isDglAddFct()
        {
            return (getSinglePlotType() == MVSinglePlotType.DGLADDFCT);
        } // isDglAddFct

        /// <summary>
        /// German display labels; any type not listed gives "undefiniert".
        /// </summary>
        public string getPlotTypeInfoString()
        {
            switch (getSinglePlotType())
            {
                case MVSinglePlotType.BASE:
                    return "base";
                case MVSinglePlotType.FUNCTION:
                    return "Funktion";
                case MVSinglePlotType.DATASET:
                    return "Datenreihe";
                case MVSinglePlotType.DGL1GEW:
                    return "Dgl. 1.Ordnung";
                case MVSinglePlotType.DGL2GEW:
                    return "Dgl. 2.Ordnung";
                case MVSinglePlotType.DGLNGEW:
                    return "Dgl. n-ter Ordnung";
                case MVSinglePlotType.DGLSYSGEW:
                    return "Dgl.-System ";
                case MVSinglePlotType.DGLGEW:
                    return "gew. Dgl.";
                case MVSinglePlotType.PARAMFCT:
                    return "Parameter-Funktion";
                case MVSinglePlotType.DGLADDFCT:
                    return "Zusatz-Funktion";

                case MVSinglePlotType.UNDEF:
                default:
                    return "undefiniert";
            }
        } // getPlotTypeInfoString (Bei InformationDialog verwendet)

        public virtual string getPlotYNameString()
        {
            return string.Empty;
        } // getPlotYNameString

        /// <summary>
        /// Each subclass overrides this with its own tag; readMVSinglePlot and the is... checks
        /// rely on it matching the class.
        /// </summary>
        public virtual MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlotType.BASE;
        } // getSinglePlotType

        /// <summary>
        /// Base plots have no variables, so this is false for every k.
        /// </summary>
        public virtual bool isVariableInPlot(string k)
        {
            return false;
        } // isVariableInPlot

        public virtual bool isAsConstantInUse(string k)
        {
            return false;
        } // isAsConstantInUse

        /// <summary>
        /// Returns how many replacements were made; the base makes none.
        /// </summary>
        public virtual int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            return 0;
        } // exchangeSymbolFromTo

        // Tausche alle Listeneinträge der Mat- und Fct-Listen aus, bei denen es einen Skalar-Eintrag gib; nur wenn neu auch in der ScalarList vorliegen und nicht schon desselben Namens in Mat/Fct-Liste existiert
        public MVSinglePlotError prepareMatAndFctListsForPlotting(List<MCScalar> mcScalarList, List<MCMat> mcMatList, List<MCFct> mcFctList)
        {
            // A null scalar list is the only error; a null matrix or function list is skipped.
            if (mcScalarList == null)
                return MVSinglePlotError.SCALARLIST_NOT_INITIALIZED;

            List<MCMat> mList;
            List<MCFct> fList;

            // Each list is snapshotted, cleared and refilled with copies of the kept entries, so
            // the lists passed in change in place and callers should pass their own copies. A
            // matrix is kept only when neither a scalar nor a function has its name, and it is
            // checked against the function list before that list is filtered. Example: scalars
            // {a}, matrices {a, B}, functions {B, f} leave no matrices and functions {B, f}.
            if (mcMatList != null)
            {
                mList = new List<MCMat>(mcMatList);
                mcMatList.Clear();
                foreach (MCMat ml in mList)
                    if (mcScalarList.Find(x => string.Compare(x.name, ml.name) == 0) == null)
                        if ((mcFctList == null) || (mcFctList.Find(x => string.Compare(x.name, ml.name) == 0) == null))
                    mcMatList.Add(ml.getCopy());
            } // if
            
            // A function is dropped only when a scalar has the same name.
            if (mcFctList != null)
            {
                fList = new List<MCFct>(mcFctList);
                mcFctList.Clear();
                foreach (MCFct fl in fList)
                    if (mcScalarList.Find(x => string.Compare(x.name, fl.name) == 0) == null)
                        mcFctList.Add(fl.getCopy());
            } // if

            return MVSinglePlotError.NO_ERROR;
        } // prepareMatAndFctListsForPlotting

        /// <summary>
        /// Base plots compute nothing: this only clears hasDrawableData, and subclasses fill dataPt
        /// and set the flag.
        /// </summary>
        public virtual MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;

            rc_str = string.Empty;

            hasDrawableData = false;

            return rc;
        } // prepareSinglePlot
    } // MVSinglePlot

} // MVDgl
