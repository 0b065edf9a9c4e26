/*
 * Plots a parametric curve: two expressions x(t) and y(t) are evaluated for steps + 1 values of
 * the parameter t between tmin and tmax, spaced linearly or logarithmically. prepareSinglePlot
 * checks the range settings, works on copies of the scalar, matrix and function lists, puts t in
 * as a real scalar and fills dataPt with rows of x, y and t. Storage extends the base record:
 * writeToFile and readFromFile handle the base block first and then a second block of tagged
 * fields ending in the id 999.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SelvaVel;

// 2019-10-10: Implementation

namespace MVDgl
{
    public class MVParameterFct : MVSinglePlot
    {
        /// <summary>
        /// Tags of this class's own block; they are separate from the base tags because each block
        /// is read by its own loop.
        /// </summary>
        private enum MVFctDefFid
        {
            FID_MCFCT_XT = 1,
            FID_MCFCT_YT = 2,
            FID_VARIABLE_T = 3,
            FID_TMIN = 4,
            FID_TMAX = 5,
            FID_STEPS = 6,
            FID_TSTYLE = 7,

            FID_END = 999
        } // MVFctDefFid

        /// <summary>
        /// LOGARITHM spaces t evenly in log10 and needs tmin &gt; 0.
        /// </summary>
        public enum MVtStyle
        {
            LINEAR = 1,
            LOGARITHM = 2
        } // MVtStyle

        public MCFct mcFctXt;
        public MCFct mcFctYt;
        public string variable_t;
        public MVtStyle tStyle;
        public double tmin;
        public double tmax;
        /// <summary>
        /// Number of intervals; the curve has steps + 1 points, and prepareSinglePlot rejects more
        /// than Const_MaxSteps.
        /// </summary>
        public int steps;

        public MVParameterFct()
            : this(string.Empty)
        {

        } // MVParameterFct

        public MVParameterFct(string n) : base(n)
        {
            mcFctXt = new MCFct();
            mcFctYt = new MCFct();
        }

        /// <summary>
        /// The implicit base constructor sets defaults first; then the copy overload for
        /// MVParameterFct overwrites every field, including fresh copies of both functions.
        /// </summary>
        public MVParameterFct(MVParameterFct cp)
        {
            cp.copyTo(this);
        }

        public override MVSinglePlot getCopy()
        {
            MVParameterFct nSP = new MVParameterFct();
            copyTo(nSP);
            return nSP;
        } // getCopy

        /// <summary>
        /// This is an overload, not an override of the base copyTo, so a call on a target typed as
        /// MVSinglePlot copies only the base fields. Functions are copied with getCopy; a null one
        /// stays null.
        /// </summary>
        public void copyTo(MVParameterFct cp)
        {
            base.copyTo(cp);
            cp.mcFctXt = mcFctXt?.getCopy();
            cp.mcFctYt = mcFctYt?.getCopy();
            cp.variable_t = variable_t;
            cp.tStyle = tStyle;
            cp.tmin = tmin;
            cp.tmax = tmax;
            cp.steps = steps;
        }

        /// <summary>
        /// Order matters: the base block with its own end marker comes first, then this block,
        /// exactly as readFromFile reads them.
        /// </summary>
        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            binWriter.Write((int)MVFctDefFid.FID_MCFCT_XT);
            mcFctXt.writeToFile(binWriter);
            binWriter.Write((int)MVFctDefFid.FID_MCFCT_YT);
            mcFctYt.writeToFile(binWriter);
            binWriter.Write((int)MVFctDefFid.FID_VARIABLE_T);
            binWriter.Write(variable_t);

            binWriter.Write((int)MVFctDefFid.FID_TMIN);
            binWriter.Write(tmin);
            binWriter.Write((int)MVFctDefFid.FID_TMAX);
            binWriter.Write(tmax);
            binWriter.Write((int)MVFctDefFid.FID_STEPS);
            binWriter.Write(steps);
            binWriter.Write((int)MVFctDefFid.FID_TSTYLE);
            binWriter.Write((int)tStyle);

            binWriter.Write((int)MVFctDefFid.FID_END);
        } // writeToFile

        /// <summary>
        /// Reads the base block, then this block; if a nested function read fails, the loop stops
        /// and false is returned. Fields missing from the stream keep their current values.
        /// </summary>
        public override bool readFromFile(BinaryReader binReader)
        {
            bool rc = true;

            // Alle Daten lesen...
            if (!base.readFromFile(binReader))
                return false;

            for (MVFctDefFid fid = (MVFctDefFid)binReader.ReadInt32();
                 (fid != MVFctDefFid.FID_END) && rc;
                 fid = (MVFctDefFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVFctDefFid.FID_END:
                        break;
                    case MVFctDefFid.FID_MCFCT_XT:
                        rc = mcFctXt.readFromFile(binReader);
                        break;
                    case MVFctDefFid.FID_MCFCT_YT:
                        rc = mcFctYt.readFromFile(binReader);
                        break;
                    case MVFctDefFid.FID_VARIABLE_T:
                        variable_t = binReader.ReadString();
                        break;
                    case MVFctDefFid.FID_TMIN:
                        tmin = binReader.ReadDouble();
                        break;
                    case MVFctDefFid.FID_TMAX:
                        tmax = binReader.ReadDouble();
                        break;
                    case MVFctDefFid.FID_STEPS:
                        steps = binReader.ReadInt32();
                        break;
                    case MVFctDefFid.FID_TSTYLE:
                        // Any int is accepted here without checking that it names a defined style.
                        tStyle = (MVtStyle)binReader.ReadInt32();
                        break;
                    default:
                        return false;
                }
            }

            return rc;
        } // readFromFile

        public override MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlotType.PARAMFCT;
        }

        /// <summary>
        /// After the base check, k is compared with the parameter name, case-sensitively and with
        /// culture rules.
        /// </summary>
        public override bool isVariableInPlot(string k)
        {
            if (base.isVariableInPlot(k))
                return true;

            return string.Compare(variable_t, k) == 0;
        } // isVariableInPlot

        /// <summary>
        /// A symbol counts as a constant only if it is not the parameter t and the base or one of
        /// the two expressions contains it, so t appearing in x(t) is not reported.
        /// </summary>
        public override bool isAsConstantInUse(string k)
        {
            if (isVariableInPlot(k))
                return false;

            if (base.isAsConstantInUse(k))
                return true;

            if (MVExpression.containsSymbol(k, mcFctXt))
                return true;

            if (MVExpression.containsSymbol(k, mcFctYt))
                return true;

            return false;
        } // isAsConstantInUse

        /// <summary>
        /// Returns the sum of replacements reported by the base and the two functions; variable_t
        /// is not changed here.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int rc = 0;

            rc += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            if (mcFctXt != null)
            {
                rc += mcFctXt.exchangeSymbolFromTo(oldSymbol, newSymbol);
            } // if

            if (mcFctYt != null)
            {
                rc += mcFctYt.exchangeSymbolFromTo(oldSymbol, newSymbol);
            } // if

            return rc;
        } // exchangeSymbolFromTo

        /// <summary>
        /// On success dataPt holds steps + 1 rows of x, y and t and hasDrawableData is set.
        /// Validation errors and exceptions return early with a message in rc_str and leave
        /// hasDrawableData as it was.
        /// </summary>
        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;

            try
            {
                // Variable t einmal überprüfen
                if ((tStyle == MVtStyle.LOGARITHM) && (tmin <= 0.0))
                {
                    rc_str = "Die Parameterfunktion ist mit logarithmischem Verlauf von t definiert, der Wert tmin=[" +
                             MVExpression.getValueString(tmin) + "] ist aber kleiner oder gleich Null!";
                    return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
                } // if

                if (steps > Const_MaxSteps)
                {
                    rc_str = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" +
                             Const_MaxSteps.ToString() + "] Schritten!";
                    return MVSinglePlotError.TOO_MANY_STEPS_ERROR;
                } // if

                // The prepared strings are stored back into the function objects, not kept in
                // locals.
                mcFctXt.fctStr = SelvaVel.MCExpression.prepareForProcessing(mcFctXt.fctStr);
                mcFctYt.fctStr = SelvaVel.MCExpression.prepareForProcessing(mcFctYt.fctStr);

                MCSymTab st;

                // Liste aus Scalar und MCIntegrals
                List<MCScalar> scalarList = new List<MCScalar>();
                // Copies keep the loop's changes to t out of the caller's scalar list.
                foreach (MCScalar cp in mvCalcParams.mcScalarList)
                    scalarList.Add(cp.getCopy());

                // An existing scalar with t's name is reused; otherwise a new real intermediate
                // scalar is put at the front of the list.
                MCScalar scalar_t = scalarList.Find(x => string.Compare(x.name, variable_t) == 0);
                if (scalar_t == null)
                {
                    scalar_t = new MCScalar(variable_t, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    scalarList.Insert(0, scalar_t);
                } // if

                // A non-real scalar of that name is overwritten in place with a real value 0.0, so
                // the object already in scalarList, which the evaluator reads, can be set at each
                // step.
                if (!scalar_t.isReal())
                    new MCScalar(variable_t, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(scalar_t);

                // Nachfolgend sind wichtig, da sonst bei jedem Fehler die gesamte Liste dieser
                // Elemente wahrscheinlich als undefined wird
                List<MCMat> matList = (mvCalcParams.mcMatList != null) ? new List<MCMat>(mvCalcParams.mcMatList) : null;
                List<MCFct> fctList = (mvCalcParams.mcFctList != null) ? new List<MCFct>(mvCalcParams.mcFctList) : null;

                rc = prepareMatAndFctListsForPlotting(scalarList, matList, fctList);
                if (rc != MVSinglePlotError.NO_ERROR)
                    return rc;

                // The evaluator is built once and reads t from scalar_t, whose d_value the loop
                // sets before each eval.
                MCExpressionEval mev = new MCExpressionEval(scalarList, matList, fctList);

                // Berechnung der Schrittgröße für t bei logarithmischer Transformation oder linearer Transformation
                double h = (tStyle == MVtStyle.LOGARITHM)
                                     ? Math.Log10(tmax / tmin) / steps
                                     : (tmax - tmin) / steps;

                // Datenpunkte berechnen...
                dataPt = new double[steps + 1, 3];
                // Row i holds t = tmin + i*h, or tmin * 10^(i*h) for log spacing; e.g. tmin 1,
                // tmax 1000, steps 3 gives h = 1 and t = 1, 10, 100, 1000, while linear tmin 0,
                // tmax 2, steps 4 gives h = 0.5 and t = 0, 0.5, 1, 1.5, 2.
                for (int i = 0; i <= steps; i++)
                {
                    // NaN marks a point that cannot be drawn; x and y stay NaN when an expression
                    // does not give a real scalar.
                    dataPt[i, 0] = double.NaN;
                    dataPt[i, 1] = double.NaN;
                    dataPt[i, 2] = double.NaN;

                    scalar_t.d_value = (tStyle == MVtStyle.LOGARITHM) ? tmin * Math.Pow(10.0, i * h) : tmin + i * h;
                    dataPt[i, 2] = scalar_t.d_value;
                    st = mev.eval(mcFctXt.fctStr);
                    if (st.isRealScalar())
                    {
                        dataPt[i, 0] = st.mcScalar.d_value;
                        // y is evaluated only once x is real, so a row with NaN in x also has NaN
                        // in y.
                        st = mev.eval(mcFctYt.fctStr);
                        if (st.isRealScalar())
                            dataPt[i, 1] = st.mcScalar.d_value;
                    } // if
                } // for i
            } // try
            catch (Exception ex)
            {
                rc_str = "Exception: " + ex.Message;
                // Cancellation is kept apart from other exceptions so the caller can report it as
                // a stop by the user.
                return MCTask.isOperationCanceledException(ex) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            } // catch

            hasDrawableData = true;

            return rc;
        } // prepareSinglePlot
    } // MVParameterFct

} // MVDgl
