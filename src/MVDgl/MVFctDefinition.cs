using System;
using System.Collections.Generic;
using System.IO;
using SelvaVel;


namespace MVDgl
{

    /// <summary>
    /// stellt eine Funktionsdefinition mit einer Definitionsvariable (z.B. x) dar
    /// diese Funktion wird als y-Wert einer Datenreihe interpretiert
    /// </summary>
    public class MVFctDefinition : MVSinglePlot
    {
        /// <summary>
        /// die aktuelle Funktion
        /// </summary>
        public MCFct mcFct;
        /// <summary>
        /// die Funktionsvariable
        /// </summary>
        public string variable;
        /// <summary>
        /// der XMIN- und XMAX-Wert für den Definitionsbereich der Funktion
        /// </summary>
        public double xmin, xmax;
        /// <summary>
        /// die Anzahl der Arbeits- bzw. Plotschritte
        /// </summary>
        public int steps;
        /// <summary>
        /// nDex zum schreiben und Lesen der Daten in/aus einem File
        /// </summary>
        private enum MVFctDefFid
        {
            /// <summary>
            /// The IDs are written as Int32 tags ahead of each field; existing files depend on
            /// these numeric values, so new fields need new numbers rather than renumbering.
            /// </summary>
            FID_MCFCT = 1,
            FID_VARIABLE,
            FID_XMIN,
            FID_XMAX,
            FID_STEPS,
            /// <summary>
            /// gibt das Dateiende an
            /// </summary>
            FID_END = 999,
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MVFctDefinition() : this(string.Empty) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="n"></param>
        public MVFctDefinition(string n) : base(n)
        {
            // Only this constructor creates mcFct; the copy constructor and the DGL constructor
            // take it from the source, where it may end up null via the ?. copy.
            mcFct = new MCFct();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="cp"></param>
        public MVFctDefinition(MVFctDefinition cp)
        {
            // The copy constructor does not chain to the name constructor, so every field,
            // including mcFct, comes solely from cp.
            cp.copyTo(this);
        }
        /// <summary>
        /// gibt eine Kopie Als MVSinglePlot zurück
        /// </summary>
        /// <returns></returns>
        public override MVSinglePlot getCopy()
        {
            MVFctDefinition rcMVFD = new MVFctDefinition();
            this.copyTo(rcMVFD);
            return rcMVFD;
        }
        /// <summary>
        /// Dateninhalt wird in den übergebenen MVFctDefinition-Block kopiert
        /// </summary>
        /// <param name="cp"></param>
        public void copyTo(MVFctDefinition cp)
        {
            base.copyTo(cp);
            // The function is deep-copied so that editing the copy's expression cannot change the
            // source; a null source function stays null.
            cp.mcFct = this.mcFct?.getCopy();
            cp.variable = this.variable;
            cp.xmin = this.xmin;
            cp.xmax = this.xmax;
            cp.steps = this.steps;
        }
        /// <summary>
        /// Konstruktor: erzeugt eine FctDef aus einen DGL-Block und einen MVAddDglFct-Objekt
        /// </summary>
        /// <param name="n">der Name des neuen MVFctDefinition-Objekts</param>
        /// <param name="mvHostDgl">DGL aus der das Objekt stammt</param>
        /// <param name="mvAddFct">die neue Funktion</param>
        public MVFctDefinition(string n, MVDglGew mvHostDgl, MVAddDglFct mvAddFct)
        {
            MVSinglePlot current = this;
            ((MVSinglePlot)mvAddFct).copyTo(current);
            // The name is set after the base copy, because that copy would otherwise overwrite it
            // with the name of mvAddFct.
            this.name = n;
            this.mcFct = mvAddFct.mcFct?.getCopy();
            this.variable = mvHostDgl.variable;
            this.xmin = mvHostDgl.xmin;
            this.xmax = mvHostDgl.xmax;
            this.steps = mvHostDgl.steps;
        }

        // Funktionsenum, um Datenfiles, die mit diesem Prog erstellt wurden zu erkennen und auslesen zu können
        /// <summary>
        /// in dieses Datenfile wird dieses Objekt in einen Binärstream sichern
        /// </summary>
        /// <param name="binWriter"></param>
        public override void writeToFile(BinaryWriter binWriter)
        {
            // The base block is written first and readFromFile reads it first; the two orders must
            // match.
            base.writeToFile(binWriter);
            binWriter.Write((int)MVFctDefFid.FID_MCFCT);
            // mcFct is dereferenced without a null check here, so a definition whose function is
            // null cannot be saved.
            mcFct.writeToFile(binWriter);

            binWriter.Write((int)MVFctDefFid.FID_VARIABLE);
            // BinaryWriter.Write(string) throws on null, so variable must be set before saving.
            binWriter.Write(variable);

            binWriter.Write((int)MVFctDefFid.FID_XMIN);
            binWriter.Write(xmin);

            binWriter.Write((int)MVFctDefFid.FID_XMAX);
            binWriter.Write(xmax);

            binWriter.Write((int)MVFctDefFid.FID_STEPS);
            binWriter.Write(steps);

            // FID_END closes this object's block; the reader stops here and leaves the stream
            // positioned for the next object.
            binWriter.Write((int)MVFctDefFid.FID_END);

        }
        /// <summary>
        /// aus diesem Datenfile wird dieses Objekt aus einen Binärstream rekonstruiert
        /// </summary>
        /// <param name="binReader"></param>
        /// <returns></returns>
        public override bool readFromFile(BinaryReader binReader)
        {
            bool loopWL = true; ;
            if (!base.readFromFile(binReader))
            {
                return false;
            }
            // Tagged fields can come in any order or be missing; fields that are absent keep their
            // current values. The loop reads the next tag before testing loopWL, so a failed
            // function read still consumes one more Int32.
            for (MVFctDefFid rwType = (MVFctDefFid)binReader.ReadInt32(); rwType != MVFctDefFid.FID_END && loopWL; rwType = (MVFctDefFid)binReader.ReadInt32())
            {
                switch (rwType)
                {
                    // Never reached, since the loop condition already stops on FID_END; it is
                    // there only so the switch lists every tag.
                    case MVFctDefFid.FID_END:
                        break;
                    //
                    // die CAS-Klasse wird eingelesen
                    //
                    case MVFctDefFid.FID_MCFCT:
                        // The function is read into the existing mcFct instance, so it must not be
                        // null when loading.
                        loopWL = this.mcFct.readFromFile(binReader);
                        break;
                    //
                    // die Variable wird eingelesen
                    //
                    case MVFctDefFid.FID_VARIABLE:
                        this.variable = binReader.ReadString();
                        break;
                    //
                    // xmin wird eingelesen
                    //
                    case MVFctDefFid.FID_XMIN:
                        this.xmin = binReader.ReadDouble();
                        break;
                    //
                    // xmax wird eingelesen            
                    //
                    case MVFctDefFid.FID_XMAX:
                        this.xmax = binReader.ReadDouble();
                        break;
                    //
                    // steps wird eingelesen            
                    //
                    case MVFctDefFid.FID_STEPS:
                        this.steps = binReader.ReadInt32();
                        break;
                    default:
                        // An unknown tag aborts the read, because the size of its payload is
                        // unknown and the stream can no longer stay in step.
                        return false;
                }
            }

            return loopWL;
        }
        /// <summary>
        /// gibt FUNCTION als Typ des SinglePlots zurück
        /// </summary>
        /// <returns></returns>
        public override MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlotType.FUNCTION;
        }
        /// <summary>
        /// gibt idR true zurück, wenn der übergebende String in diesem SinglePlot als Symbol in Gebrauch ist
        /// in dieser Funktionsdefinition ist dies dann der Fall, wenn die Variable oder 
        /// die Funktionsdefinition den übergebenen Symbol verwenden
        /// </summary>
        /// <param name="k">auf Verwendung zu prüfender String</param>
        /// <returns></returns>
        public override bool isVariableInPlot(string k)
        {
            if (base.isVariableInPlot(k))
            {
                return true;
            }
            // string.Compare is ordinal-culture and case-sensitive here, so "X" and "x" count as
            // different symbols.
            if (string.Compare(this.variable, k) == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// gibt idR true zurück, wenn der übergebene String in diesem SinglePlot in definitionsrelevanten 
        /// Ausdrücken, also eig. als Konstante verwendet wird
        /// allgemein prüft diese Methode, ob die übergebene Variable oder das übegebene Symbol in irgendeiner Form in Gebrauch ist
        /// also als Konstante, x-/y-Achsenname, x-/y-Limiter, Ableitungs-/Integrationswert oder im Rechenausdruck verwendent wird
        /// wichtig bei Löschvorgängen zu prüfen, ob ein Symbol noch in Gebrauch ist
        /// </summary>
        /// <param name="k">auf Verwendung zu prüfender String</param>
        /// <returns></returns>
        public override bool isAsConstantInUse(string k)
        {
            // A symbol that is this plot's own variable is never reported as a constant in use,
            // even if the function uses it, since inside this plot it means the variable.
            if (this.isVariableInPlot(k))
            {
                return false;
            }

            if (base.isAsConstantInUse(k))
            {
                return true;
            }

            // die Funktion darf Variablen verwenden, die in isVariableInPlot()||base.isVariableInPlot() definiert sind
            // der Wert des String symbol wird hier darauf überprüft
            if (MVExpression.containsSymbol(k, this.mcFct))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// tauscht in diesem SinglePlot den alten Symbol-String gegen den neuen Symbol-String aus
        /// gibt eine Liste mit Fehlermeldungen zurück, wenn Fehler aufgetreten sind
        /// es wird geprüft, ob der alte String auch wirklich vorhanden ist
        /// es wird geprüft, ob der neue Name nicht bereits als Konstante oder Variable verwendet wird
        /// </summary>
        /// <param name="oldSymbol"></param>
        /// <param name="newSymbol"></param>
        /// <returns></returns>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int rc = 0;
            rc += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
            // A null function contributes zero replacements instead of throwing.
            if (this.mcFct != null)
            {
                rc += this.mcFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            return rc;
        }
        /// <summary>
        /// überschreibt den Datenbereich dieses SinglePlots mit den neu zu berechnenden Daten auf Basis der per Funktionsparameter
        /// übergebenen Koordinatensystemparameter (x-/yMin-Max-Wert)-Parameter
        /// </summary>
        /// <param name="mvCalcParams">die Koordinatensystemparameter</param>
        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;
            try
            {
                MCSymTab rcSym;
                MVCoordSys mvCS = mvCalcParams.cs;
                //
                // wg. log Skalierung Validationcheck xmin>0
                //
                if (mvCS.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && this.xmin <= 0)
                {
                    rc_str = "Das Koordinatensystem ist mit logarithmischer Skala definiert, der Wert [xmin=" + MVExpression.getValueString(this.xmin, null) + "] ist aber kleiner oder gleich Null!";
                    return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
                }
                // The upper limit on steps bounds the size of the dataPt array and the number of
                // evaluations.
                rc = ((!(this.steps <= Const_MaxSteps)) ? MVSinglePlotError.TOO_MANY_STEPS_ERROR : MVSinglePlotError.NO_ERROR);
                if (rc == MVSinglePlotError.TOO_MANY_STEPS_ERROR)
                {
                    rc_str = "Es sind [" + this.steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!";
                    return rc;
                }
                else
                {
                    // This writes the prepared expression back into mcFct, so the stored function
                    // string changes as a side effect of plotting.
                    this.mcFct.fctStr = MCExpression.prepareForProcessing(mcFct.fctStr);
                    //
                    // erzeuge die neue Koordinatenvariable variable, die interim verwendet wird
                    //
                    List<MCScalar> interimMCList = new List<MCScalar>();
                    // The scalars are deep-copied because the loop below overwrites the variable's
                    // value on each step; the caller's constant list must stay untouched.
                    foreach (MCScalar scalar in mvCalcParams.mcScalarList)
                    {
                        interimMCList.Add(scalar.getCopy());
                    }
                    // If a constant has the same name as the variable, that copy is reused and
                    // overwritten, so the variable takes precedence over the constant during this
                    // evaluation.
                    MCScalar mcScalar_xy = interimMCList.Find(x => string.Compare(x.name, variable) == 0);
                    if (mcScalar_xy == null)
                    {
                        mcScalar_xy = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE);
                        // It is inserted at position 0 so a lookup by name finds the variable
                        // first.
                        interimMCList.Insert(0, mcScalar_xy);
                    }
                    if (!mcScalar_xy.isReal())
                    {
                        // A non-real value (such as the uninitialized one from the constructor
                        // above) is replaced by real 0 so the evaluator sees a real scalar; the
                        // value is then overwritten per step anyway.
                        new MCScalar(variable, 0d, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcScalar_xy);
                    }
                    //
                    // die setup-MCMat-Liste und MCFct-Liste müssen kopiert werden
                    //
                    List<MCMat> interimMCMatList = (mvCalcParams.mcMatList != null) ? new List<MCMat>(mvCalcParams.mcMatList) : null;
                    // These are shallow list copies: adding to or removing from them leaves the
                    // caller's lists alone, but the elements are shared.
                    List<MCFct> interimMCFctList = (mvCalcParams.mcFctList != null) ? new List<MCFct>(mvCalcParams.mcFctList) : null;
                    rc = this.prepareMatAndFctListsForPlotting(interimMCList, interimMCMatList, interimMCFctList);
                    if (rc != 0)
                    {
                        return rc;
                    }
                    else
                    {
                        MCExpressionEval mcExprEval = new MCExpressionEval(interimMCList, interimMCMatList, interimMCFctList);
                        // Log step in decades: xmin=1, xmax=1000, steps=3 gives delta=1, so x = 1,
                        // 10, 100, 1000. Linear: xmin=0, xmax=1, steps=4 gives delta=0.25. steps=0
                        // makes delta infinite or NaN.
                        double dblDelta = (mvCS.xStyle == MVCoordSys.mvCSStyle.LOGARITHM) ? (Math.Log10(this.xmax / this.xmin) / steps) : ((this.xmax - this.xmin) / steps);
                        //
                        // zunächst löschen
                        //
                        this.dataPt = new double[steps + 1, 2];
                        //
                        // jetzt für alle x-Werte den Funktionswert berechnen
                        //
                        for (int index = 0; index <= steps; index++)
                        {
                            // Each x is computed from index instead of being accumulated, so
                            // rounding errors do not add up over the steps.
                            this.dataPt[index, 0] = (mvCS.xStyle == MVCoordSys.mvCSStyle.LOGARITHM) ? (xmin * Math.Pow(10, index * dblDelta)) : (xmin + (index * dblDelta));
                            mcScalar_xy.d_value = dataPt[index, 0];
                            rcSym = mcExprEval.eval(this.mcFct.fctStr, 0);
                            if (!rcSym.isRealScalar())
                            {
                                // Points that are not real, such as complex results or errors,
                                // become NaN so the plot can leave a gap there.
                                this.dataPt[index, 1] = double.NaN;
                            }
                            else
                            {
                                this.dataPt[index, 1] = rcSym.mcScalar.d_value;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                rc_str = "Exception: " + e.Message;
                // A cancellation is reported separately so the caller can tell a user abort from a
                // real error; in both cases hasDrawableData is not set.
                return MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }
            // This is only reached on success, after dataPt has been completely filled.
            this.hasDrawableData = true;
            return rc;
        }

    }//ende class
}//ende namespace
