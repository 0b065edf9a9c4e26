/*
 * Integrates or samples a first-order ordinary differential equation whose right-hand side is held
 * as an expression, and fills a point table for drawing it. prepareSinglePlot checks the plot
 * limits and then, by method type, hands off to a direction-field grid, to one-step integrators,
 * or to multistep integrators that first run a one-step starter chosen in the options. The
 * integrators put x0 in row nrMinSteps of dataPt and work outward in both directions, and they set
 * hasDrawableData only when they finish. Every evaluation works by writing x, y and the slope into
 * shared scalar objects and then evaluating the right-hand side string again. Binary persistence
 * writes tagged fields after the base class's data, and isSolutionSelfCheck checks a stored full
 * solution by differentiating it and evaluating the equation's residual at one x value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SelvaVel;

namespace MVDgl
{
    /// <summary>
    /// First-order case of MVDglGew. Most range and step fields (xmin, xmax, x0, h, steps,
    /// variable) come from the base class, and this class adds the right-hand side, the y function
    /// object and the start value.
    /// </summary>
    public class MVDgl1Gew : MVDglGew
    {
        /// <summary>
        /// Right-hand side expression. Its fctStr is evaluated once or several times per step, and
        /// prepareSinglePlot overwrites that string in place with the output of
        /// MCExpression.prepareForProcessing, so the stored text changes after the first
        /// preparation.
        /// </summary>
        public MCFct mcDglFct;
        /// <summary>
        /// Supplies the name of the dependent variable. The integrators look up a scalar of that
        /// name, and getDiff_N_name builds the derivative names from it, such as "y" and "yd1".
        /// </summary>
        public MCFct mcYFct;
        /// <summary>
        /// Value of y at x0. Every integrator writes it into the start row nrMinSteps before
        /// stepping outward.
        /// </summary>
        public double y0;

        /// <summary>
        /// Delegates to the named constructor with an empty name, so both paths set the same
        /// defaults.
        /// </summary>
        public MVDgl1Gew()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Sets defaults that give a usable stepping range: with xmin = -1, xmax = 10, x0 = 0 and h
        /// = 0.1, the integrators compute 10 steps below x0 and 100 above it.
        /// </summary>
        public MVDgl1Gew(string n)
            : base(n)
        {
            mcDglFct = new MCFct();
            mcYFct = new MCFct();

            nth_order = 1;
            variable = "x";
            xmin = -1.0;
            xmax = +10.0;
            h = 0.1;
            x0 = 0.0;
            y0 = 0.0;

            // Method type at construction. Data is only produced after another type is chosen, for
            // example through the copy constructor that takes a type.
            mvMethodType = MVDglMethod.MVMethodType.BASE_DEFINITION;

            // The direction-field grid sizes are taken from the global option element here. A
            // later readFromFile replaces them with the stored values when those tags are present.
            MVOptions mvOptions = MVOptions.getMainOptionElement();
            mvMethodList = new List<MVDglMethod>();
            // Starts non-null. readFromFile tests this field to decide whether to rename the
            // symbolic user function and drop the symbolic methods.
            symbolicSolution = new MCFct();
            nrOfDirFieldX = mvOptions.mvDgl1NrOfDirFieldX;
            nrOfDirFieldY = mvOptions.mvDgl1NrOfDirFieldY;
        }

        /// <summary>
        /// Tags that precede each field in the binary stream. readFromFile dispatches on them, so
        /// the numeric values must stay as they are for existing files to load.
        /// </summary>
        private enum MVDgl1GewDefFid : int
        {
            FID_MCFCT                 =  1,     // mvcomplibrary.SMCExpression mcDglFct;
            FID_YFCT                  =  2,     // mvcomplibrary.SMCExpression mcYFct;
            FID_Y0                    =  8,     // double y0
            FID_DIRFIELD_XSTEPS       =  9,     // int nrOfDirFieldX
            FID_DIRFIELD_YSTEPS       = 10,     // int nrOfDirFieldY
            /// <summary>
            /// Marks the end of this class's tagged block. readFromFile stops reading when it meets
            /// this tag.
            /// </summary>
            FID_END                   = 999     // Endekennung
        };

        /// <summary>
        /// Builds a copy that uses method type t, with the base part taking the type. The function
        /// objects are duplicated with getCopy, so editing the new plot's expressions leaves the
        /// source's objects untouched.
        /// </summary>
        public MVDgl1Gew(MVDgl1Gew pOrgDgl1, MVDglMethod.MVMethodType t)
            : base(pOrgDgl1, t)
        {
            // The null-conditional keeps a null function as null instead of throwing.
            mcDglFct = pOrgDgl1.mcDglFct?.getCopy();
            mcYFct = pOrgDgl1.mcYFct?.getCopy();
            y0 = pOrgDgl1.y0;
            nrOfDirFieldX = pOrgDgl1.nrOfDirFieldX;
            nrOfDirFieldY = pOrgDgl1.nrOfDirFieldY;
        }

        /// <summary>
        /// Runs the base class's parameterless constructor implicitly and then lets copyTo
        /// overwrite the fields from cp, including the base part.
        /// </summary>
        public MVDgl1Gew(MVDgl1Gew cp)
        {
            cp.copyTo(this);
        }

        /// <summary>
        /// Copies through copyTo into a freshly constructed instance, so the constructor defaults
        /// are overwritten field by field.
        /// </summary>
        public override MVSinglePlot getCopy()
        {
            MVDgl1Gew plt = new MVDgl1Gew();
            copyTo(plt);
            return plt;
        }

        /// <summary>
        /// Copies base fields first and then this class's fields. The two function objects are
        /// duplicated with getCopy instead of being shared by reference.
        /// </summary>
        public void copyTo(MVDgl1Gew cp)
        {
            // The cast is an upcast, so the base class's copyTo runs and fills the inherited
            // range, method and list fields.
            base.copyTo(cp as MVDglGew);
            cp.mcDglFct = mcDglFct?.getCopy();
            cp.mcYFct   = mcYFct?.getCopy();
            cp.y0       = y0;
            cp.nrOfDirFieldX = nrOfDirFieldX;
            cp.nrOfDirFieldY = nrOfDirFieldY;
        }

        /// <summary>
        /// Writes the base data, then five (tag, payload) pairs, then FID_END. Each payload is
        /// written right after its int tag, because readFromFile reads the tag to decide how many
        /// bytes follow.
        /// </summary>
        public override void writeToFile(System.IO.BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            // Function objects write their own format; readFromFile calls the matching
            // readFromFile on the existing objects.
            binWriter.Write((int)MVDgl1GewDefFid.FID_MCFCT);
            mcDglFct.writeToFile(binWriter);

            binWriter.Write((int)MVDgl1GewDefFid.FID_YFCT);
            mcYFct.writeToFile(binWriter);

            binWriter.Write((int)MVDgl1GewDefFid.FID_Y0);
            binWriter.Write(y0);

            binWriter.Write((int)MVDgl1GewDefFid.FID_DIRFIELD_XSTEPS);
            binWriter.Write(nrOfDirFieldX);

            binWriter.Write((int)MVDgl1GewDefFid.FID_DIRFIELD_YSTEPS);
            binWriter.Write(nrOfDirFieldY);

            // Without this tag the reading loop would go on to read the next int from whatever
            // follows in the stream.
            binWriter.Write((int)MVDgl1GewDefFid.FID_END);
        }


        /// <summary>
        /// Reads the base block, then tags until FID_END. Tags may come in any order, and a tag
        /// that is absent leaves the constructor default for its field. It returns false on any tag
        /// it does not know.
        /// </summary>
        public override bool readFromFile(System.IO.BinaryReader binReader)
        {
            bool ok = true;

            // The base data comes first in the stream, in the same order writeToFile uses, so the
            // base has to be read before the tags of this class.
            if (!base.readFromFile(binReader))
            {
                return false;
            }

            // The loop condition also checks ok, so a failed nested read ends the loop after the
            // next tag has been read.
            MVDgl1GewDefFid fid = (MVDgl1GewDefFid)binReader.ReadInt32();
            while (fid != MVDgl1GewDefFid.FID_END && ok)
            {
                switch (fid)
                {
                case MVDgl1GewDefFid.FID_END:
                    break;

                case MVDgl1GewDefFid.FID_MCFCT:
                    // Reads into the existing function object, so the object must not be null at
                    // this point.
                    ok = mcDglFct.readFromFile(binReader);
                    break;

                case MVDgl1GewDefFid.FID_YFCT:
                    ok = mcYFct.readFromFile(binReader);
                    break;

                case MVDgl1GewDefFid.FID_Y0:
                    y0 = binReader.ReadDouble();
                    break;

                case MVDgl1GewDefFid.FID_DIRFIELD_XSTEPS:
                    nrOfDirFieldX = binReader.ReadInt32();
                    break;

                case MVDgl1GewDefFid.FID_DIRFIELD_YSTEPS:
                    nrOfDirFieldY = binReader.ReadInt32();
                    break;

                // Payloads carry no length, so an unknown tag cannot be skipped; reading stops
                // with failure and leaves the fields that were already read in place.
                default:
                    return false;
                }

                // The next tag is read at the end of each pass, so the FID_END written last is
                // what ends the loop.
                fid = (MVDgl1GewDefFid)binReader.ReadInt32();
            }

            // damit bei einem eingelesenen Gewöhnlichen Diffgl einene
            // symbolische Lösung zur Verfügung steht
            if (symbolicSolution != null)
            {
                // Looks for the added function that is marked as the symbolic user function;
                // List.Find returns the first match or null.
                MVAddDglFct addMvAddDglFct = mvAddFctList.Find(
                    delegate (MVAddDglFct x)
                    {
                        return x.isSymbolicUserFct();
                    }
                );

                // The null-conditional covers both a missing function and one without an
                // expression, so the renaming only happens when both exist.
                if (addMvAddDglFct?.mcFct != null)
                {
                    // Both the added function and its expression take the current y name, "y" when
                    // mcYFct is null, so they match the dependent variable of the loaded equation.
                    addMvAddDglFct.name = getPlotYNameString();
                    addMvAddDglFct.mcFct.name = getPlotYNameString();
                }
                // Clears the symbolic solution and removes every method entry that reports
                // isSymbolic. A loaded equation therefore keeps no symbolic method entry, only the
                // renamed user function.
                symbolicSolution = null;
                mvMethodList.RemoveAll(delegate (MVDglMethod x) { return x.isSymbolic(); });
            }

            return ok;
        }


        

        /// <summary>
        /// Type tag for callers that switch on the concrete kind of single plot.
        /// </summary>
        public override MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlotType.DGL1GEW;
        }


        /// <summary>
        /// Builds the name of the i-th derivative: i = 0 gives the bare y name, and higher i
        /// appends "d" and the number. With mcYFct named "u", i = 2 gives "ud2". Without mcYFct the
        /// base name "y" is used, so i = 1 gives "yd1".
        /// </summary>
        public string getDiff_N_name(int i)
        {
            if (mcYFct == null)
            {
                if (i == 0)
                {
                    return "y";
                }
                else
                {
                    // The format "D1" pads to at least one digit, so any i of 10 or more keeps all
                    // of its digits, for example "yd12".
                    return "yd" + i.ToString("D1");
                }
            }
            else
            {
                if (i == 0)
                {
                    return mcYFct.name;
                }
                else
                {
                    return mcYFct.name + "d" + i.ToString("D1");
                }
            }
        }


        /// <summary>
        /// True for a base variable, the y name, or the name of the first derivative. Only orders 0
        /// and 1 are checked, which is all a first-order equation uses.
        /// </summary>
        public override bool isVariableInPlot(string k)
        {
            if (base.isVariableInPlot(k))
            {
                return true;
            }

            // string.Compare with no options compares with case, so "Y" does not match a y
            // function named "y".
            if (string.Compare(getDiff_N_name(0), k) == 0)
            {
                return true;
            }

            if (string.Compare(getDiff_N_name(1), k) == 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Reports whether k is used as a constant somewhere. A plot variable is never a constant,
        /// so that check runs first and overrides every later match.
        /// </summary>
        public override bool isAsConstantInUse(string k)
        {
            if (isVariableInPlot(k))
            {
                return false;
            }

            if (base.isAsConstantInUse(k))
            {
                return true;
            }

            // Both the y function and the right-hand side are searched, so a name that only
            // appears in the equation text still counts as in use.
            if (MVExpression.containsSymbol(k, mcYFct))
            {
                return true;
            }

            if (MVExpression.containsSymbol(k, mcDglFct))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Renames a symbol in the base data and in both expressions and returns the total number
        /// of replacements. A null function adds nothing to the count.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int chgCnt = 0;
            chgCnt += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            if (mcDglFct != null)
            {
                chgCnt += mcDglFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }

            if (mcYFct != null)
            {
                chgCnt += mcYFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }

            return chgCnt;
        }



        /// <summary>
        /// Falls back to "y" when there is no y function, the same default getDiff_N_name uses for
        /// order 0.
        /// </summary>
        public override string getPlotYNameString()
        {
            return mcYFct?.name ?? "y";
        }



        /// <summary>
        /// Checks that the single full solution satisfies the equation at sscX0. It differentiates
        /// the solution up to nth_order, evaluates the difference between the highest derivative
        /// and the right-hand side, and returns FAILED_BY_TOLERANCE_ERROR when its absolute value
        /// exceeds sscTolerance. sscMaxErrorDistance receives that absolute value.
        /// </summary>
        public override MVDglGewSelfCheckError isSolutionSelfCheck(List<MCScalar> globalScalarList, double sscX0, double sscTolerance, out double sscMaxErrorDistance)
        {
            MVDglGewSelfCheckError sscRc = MVDglGewSelfCheckError.NO_ERROR;
            sscMaxErrorDistance = 0.0;

            // Zero full solutions means the equation has not been solved, and more than one is
            // treated as an error in the next check, so exactly one may pass.
            if (mvAddFctList == null || mvAddFctList.Count(x => x.isFullSolution()) == 0)
            {
                return MVDglGewSelfCheckError.NOT_SOLVED;
            }

            if (mvAddFctList.Count(x => x.isFullSolution()) != 1)
            {
                return MVDglGewSelfCheckError.NR_OF_FULLSOLUTIONS_ERROR;
            }

            MVAddDglFct addMvAddDglFct = mvAddFctList.Find(x => x.isFullSolution());

            // Works on getCopy results from the global list, so the x value written below goes
            // into these entries and not into the caller's.
            List<MCScalar> mvSscScalarList = new List<MCScalar>();
            foreach (MCScalar sc in globalScalarList)
            {
                mvSscScalarList.Add(sc.getCopy());
            }
            // Scalars that belong to the solution function replace global scalars of the same name
            // and are put at the front, so their values apply when the residual is evaluated.
            foreach (MCScalar sc in addMvAddDglFct.mcScalarList)
            {
                mvSscScalarList.RemoveAll(x => string.Compare(x.name, sc.name) == 0);
                mvSscScalarList.Insert(0, sc);
            }

            // Sets the independent variable to sscX0, either as a new entry at the front or by
            // overwriting the existing entry through copyTo, so the evaluator sees one x with the
            // test value.
            MCScalar mvSscXComplex = mvSscScalarList.Find(x => string.Compare(x.name, variable) == 0);
            if (mvSscXComplex == null)
            {
                mvSscXComplex = new MCScalar(variable, sscX0, MCScalar.MCScalarType.INTERMEDIATE);
                mvSscScalarList.Insert(0, mvSscXComplex);
            }
            else
            {
                new MCScalar(variable, sscX0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mvSscXComplex);
            }

            // Die Verteilung von x in der Matrix liegt hier nun fest

            MCFct[] ydn = new MCFct[nth_order + 1];
            // Order 0 gets the y name and the solution's expression text. For a first-order
            // equation the array has two slots, "y" and "yd1".
            ydn[0] = new MCFct(getDiff_N_name(0), addMvAddDglFct.mcFct.fctStr);

            MCExpressionDerivative mvSscMCExprDrv = new MCExpressionDerivative(mvSscScalarList, null, null);
            // Each step derives the previous entry with respect to the variable, so ydn[k] holds
            // the k-th derivative as a string. A result that is not a string, such as a matrix,
            // stops the check with MATRIX_AS_RESULT_ERROR.
            for (int k = 1; k < (nth_order + 1); k++)
            {
                ydn[k] = new MCFct(getDiff_N_name(k));
                MCExpressionDerivative.MCDerResult res = mvSscMCExprDrv.derive(ydn[k - 1], variable, true, true);
                if (!res.isString())
                {
                    return MVDglGewSelfCheckError.MATRIX_AS_RESULT_ERROR;
                }
                ydn[k].fctStr = res.str;
            }

            List<MCFct> mvSscFctList = new List<MCFct>();
            for (int k = 0; k < (nth_order + 1); k++)
            {
                // Scalars named like y or its derivatives are removed so that those names resolve
                // to the functions in mvSscFctList and not to stale scalar values.
                mvSscScalarList.RemoveAll(x => string.Compare(x.name, ydn[k].name) == 0);
                mvSscFctList.Add(ydn[k]);
            }

            // The simplifier and the plausibility check are both built on this evaluator, so all
            // three share the same scalars and functions.
            MCExpressionEval mvSscMCExprEval = new MCExpressionEval(mvSscScalarList, null, mvSscFctList);
            MCExpressionSimplify mvSscSmp = new MCExpressionSimplify(mvSscMCExprEval);
            MCExpressionPlausibility mvSscMCExprPlb = new MCExpressionPlausibility(mvSscMCExprEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            string str1, simpStr, prepStr;
            // Builds the residual text "highest derivative minus right-hand side". For y' = y and
            // the solution exp(x), this becomes the derivative of exp(x) minus y, which evaluates
            // to 0 at any x.
            MCExpression.doOperation(out str1, MCExpression.MCExprSymbolicOp.MCOP_MINUS, getDiff_N_name(nth_order), mcDglFct.fctStr);

            // The residual is simplified and checked before it is evaluated; the scalar that
            // results is what gets measured.
            simpStr = mvSscSmp.simplify(str1).simplified_Str;
            prepStr = mvSscMCExprPlb.checkPlausibility(simpStr);
            MCScalar mvSscResult = mvSscMCExprEval.eval(prepStr).mcScalar;

            // The comparison is strict, so a residual exactly equal to sscTolerance still passes.
            if (MCScalar.abs(mvSscResult) > sscTolerance)
            {
                sscRc = MVDglGewSelfCheckError.FAILED_BY_TOLERANCE_ERROR;
            }

            // sscMaxErrorDistance starts at 0, so after this it always holds the absolute residual
            // of the one point that was checked.
            if (MCScalar.abs(mvSscResult) > sscMaxErrorDistance)
            {
                sscMaxErrorDistance = MCScalar.abs(mvSscResult);
            }

            return sscRc;
        }



        /// <summary>
        /// Checks the limits that apply to every method, normalizes the expression strings, and
        /// then dispatches on mvMethodType. Every outcome comes back as an error code, with the
        /// text in rc_str.
        /// </summary>
        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str)

        {
            MVSinglePlotError mvSinglePlotError = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;

            try
            {
                MVCoordSys mvCoordsys = mvCalcParams.cs;

                // The range starts at the smaller of x0 and xmin because integration always begins
                // at x0, even when x0 lies left of xmin.
                double minX = Math.Min(x0, xmin);

                // A logarithmic x axis cannot show x <= 0. For example, x0 = 0 with the default
                // range is rejected here with LOG_SCALE_BUT_NEGATIVE_DATA.
                if (mvCoordsys.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && minX <= 0.0)
                {
                    rc_str = "Das Koordinatensystem ist mit logarithmischer x-Skala definiert, der Startwert [" + minX.ToString() + "] ist aber kleiner oder gleich Null!";

                    return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
                }

                // The number of table rows is steps + 1, so this bound also caps the size of
                // dataPt before any allocation.
                if (steps > Const_MaxSteps)
                {
                    rc_str = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!";

                    return MVSinglePlotError.TOO_MANY_STEPS_ERROR;
                }

                // The stored strings are replaced, not just copied for this run, so every later
                // evaluation and the next save use the prepared text.
                mcDglFct.fctStr = MCExpression.prepareForProcessing(mcDglFct.fctStr);
                mcYFct.fctStr = MCExpression.prepareForProcessing(mcYFct.fctStr);

                // MIDPOINT, MILNE_SIMPSON and ADAMS_BASHFORTH go to the multistep routine, the
                // explicit one-step methods to the step-by-step routine, and any other value falls
                // to UNKNOWN_METHOD.
                switch (mvMethodType)
                {
                // BASE_DEFINITION and UNDEFINED can be selected but have no computation here, so they
                // are reported rather than computed.
                case MVDglMethod.MVMethodType.BASE_DEFINITION:
                case MVDglMethod.MVMethodType.UNDEFINED:
                    rc_str = "Nicht bearbeitbares Verfahren zur Datenberechnung ausgewählt: [" + mvMethodType.ToString() + "]";
                    mvSinglePlotError = MVSinglePlotError.UNTREATABLE_METHOD;
                    break;

                case MVDglMethod.MVMethodType.SYMBOLIC:
                    mvSinglePlotError = prepareSinglePlot_SymbolicMethod(mvCalcParams, out rc_str);
                    break;

                case MVDglMethod.MVMethodType.DIRECTION_FIELD:
                    mvSinglePlotError = prepareSinglePlot_DirectionField(mvCalcParams, out rc_str);
                    break;

                case MVDglMethod.MVMethodType.EULER:
                case MVDglMethod.MVMethodType.EULER_IMPROVED:
                case MVDglMethod.MVMethodType.HEUN:
                case MVDglMethod.MVMethodType.RUNGE_KUTTA:
                    mvSinglePlotError = prepareSinglePlot_StepByStepMethod(mvCalcParams, out rc_str);
                    break;
                case MVDglMethod.MVMethodType.MIDPOINT:
                case MVDglMethod.MVMethodType.MILNE_SIMPSON:
                case MVDglMethod.MVMethodType.ADAMS_BASHFORTH:
                    mvSinglePlotError = prepareSinglePlot_MultistepMethod(mvCalcParams, out rc_str);
                    break;

                default:
                    rc_str = "Unbekanntes Verfahren zur Datenberechnung ausgewählt: [" + mvMethodType.ToString() + "]";
                    mvSinglePlotError = MVSinglePlotError.UNKNOWN_METHOD;
                    break;
                }
            }
            catch (Exception e)
            {
                rc_str = "Exception: " + e.Message;
                // Cancellation is reported as CANCELLED_BY_USER and all other exceptions as
                // EXCEPTION, with the message in rc_str.
                mvSinglePlotError = MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }

            return mvSinglePlotError;
        }





        /// <summary>
        /// Samples the slope on a regular grid over the coordinate system's visible area. Each row
        /// of dataPt holds x, y and the value of the right-hand side there, or NaN where the result
        /// is not a real scalar.
        /// </summary>
        public MVSinglePlotError prepareSinglePlot_DirectionField(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError mvSinglePlotError = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;

            try
            {
                MVCoordSys mvCoordSys = mvCalcParams.cs;

                // These locals hide the plot's own xmin and xmax fields, so the grid follows the
                // axes and not the integration range.
                double xmin = mvCoordSys.xmin;
                double xmax = mvCoordSys.xmax;
                double ymin = mvCoordSys.ymin;
                double ymax = mvCoordSys.ymax;
                // The spacing formula needs at least two points per axis. From xmin = -1 to xmax =
                // 10 with 12 points, dx = 11 / 11 = 1, which gives x = -1, 0, ..., 10 with both
                // ends included.
                double dx = (xmax - xmin) / (nrOfDirFieldX - 1);
                double dy = (ymax - ymin) / (nrOfDirFieldY - 1);

                // Aufbau der gesamten Variablen- und Funktionsliste
                List<MCScalar> mvScalarList = new List<MCScalar>();
                // Uses getCopy results, so writing x and y into these scalars does not change the
                // caller's list.
                foreach (MCScalar v in mvCalcParams.mcScalarList)
                {
                    mvScalarList.Add(v.getCopy());
                }
                // Finds the independent variable or adds it. An existing entry that is not real is
                // replaced through copyTo by a real 0.0, so d_value can be written on it below.
                MCScalar mcX = mvScalarList.Find(x => string.Compare(x.name, variable) == 0);
                if (mcX == null)
                {
                    mcX = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Add(mcX);
                }
                if (!mcX.isReal())
                {
                    new MCScalar(variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcX);
                }
                // Same lookup for the dependent variable by the y function's name. The method
                // needs mcYFct to be non-null.
                MCScalar mcYk = mvScalarList.Find(x => string.Compare(x.name, mcYFct.name) == 0);
                if (mcYk == null)
                {
                    mcYk = new MCScalar(mcYFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Add(mcYk);
                }
                if (!mcYk.isReal())
                {
                    new MCScalar(mcYFct.name, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcYk);
                }

                // The evaluator gets no matrix or function lists, so the right-hand side here can
                // only refer to scalars.
                MCExpressionEval mcExprEval = new MCExpressionEval(mvScalarList, null, null);
                // Rows run x-major: with nrOfDirFieldY = 5, grid point kx = 2, ky = 3 lands in row
                // 2 * 5 + 3 = 13.
                dataPt = new double[nrOfDirFieldX * nrOfDirFieldY, 3];



                // The grid is filled only for DIRECTION_FIELD; for any other type the array keeps
                // its zero initial values.
                if (mvMethodType == MVDglMethod.MVMethodType.DIRECTION_FIELD)
                {
                    int tablePt = 0;

                    for (int kx = 0; kx < nrOfDirFieldX; kx++)
                    {
                        // Each x comes from the index, not from adding dx repeatedly, so rounding
                        // error does not build up across the grid.
                        double xrun = xmin + kx * dx;
                        for (int ky = 0; ky < nrOfDirFieldY; ky++)
                        {
                            dataPt[tablePt, 0] = xrun;
                            dataPt[tablePt, 1] = ymin + ky * dy;

                            // The evaluator reads these two scalar objects, so changing their
                            // values is how each grid point is passed to the evaluation.
                            mcX.d_value = xrun;
                            mcYk.d_value = dataPt[tablePt, 1];
                            MCSymTab s = mcExprEval.eval(mcDglFct.fctStr);
                            // A complex or non-scalar result is stored as NaN, so the grid keeps
                            // its shape and the drawing can skip that arrow.
                            dataPt[tablePt, 2] = s.isRealScalar() ? s.mcScalar.d_value : double.NaN;
                            tablePt++;
                        }
                    }
                } // if (mvMethodType == MVDGL_DIRFIELD)
            }
            catch (Exception e)
            {
                rc_str = "Exception: " + e.Message;
                return MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }


            // Reached only when no exception was caught; the catch path returns before the flag is
            // set.
            hasDrawableData = true; // Die Daten für die die Punktwolke sind komplett
            return mvSinglePlotError;
        }



        /// <summary>
        /// First column of dataPt used by the added functions. Both method groups use 3, after the
        /// fixed x, y and slope columns, and any other type throws because there is no table layout
        /// for it.
        /// </summary>
        public override int getAddFctArrayOffset()
        {
            int altArrOffset = 0;

            switch (mvMethodType)
            {
            case MVDglMethod.MVMethodType.EULER:
            case MVDglMethod.MVMethodType.EULER_IMPROVED:
            case MVDglMethod.MVMethodType.HEUN:
            case MVDglMethod.MVMethodType.RUNGE_KUTTA:
                altArrOffset = 3;
                break;

            case MVDglMethod.MVMethodType.MIDPOINT:
            case MVDglMethod.MVMethodType.MILNE_SIMPSON:
            case MVDglMethod.MVMethodType.ADAMS_BASHFORTH:
                altArrOffset = 3;
                break;

            default:
                throw new Exception("Unbekanntes Verfahren in Datenberechnung aufgetreten: [" + mvMethodType.ToString() + "]");
            }

            return altArrOffset;
        }



        /// <summary>
        /// One-step integrators. The start point goes in row nrMinSteps, rows below are filled by
        /// stepping backward from x0 and rows above by stepping forward. Columns are x, y, slope,
        /// then one per added function. A step whose source row has a NaN leaves its target row as
        /// NaN, so one failed evaluation ends the curve in that direction.
        /// </summary>
        public MVSinglePlotError prepareSinglePlot_StepByStepMethod(MVCalcParams mvCalcParams, out string rc_str)

        {
            MVSinglePlotError mvSinglePlotError = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;
            MVAddDglFct addMvAddDglFct = null;
            try
            {
                // Including x0 in the range guarantees the start row exists. If x0 = 0 and xmin =
                // 2, then minX = 0 and nrMinSteps = 0, so there is only forward stepping.
                double minX = Math.Min(x0, xmin);
                double maxX = Math.Max(x0, xmax);
                // The 1e-15 covers quotients that fall just short of an integer. For x0 = 0, xmin
                // = -0.3 and h = 0.1, 0.3 / 0.1 evaluates to 2.9999999999999996, and without the
                // nudge the floor would give 2 steps instead of 3.
                int nrMinSteps = (int)Math.Floor((x0 - minX) / h + 1e-15);
                int nrMaxSteps = (int)Math.Floor((maxX - x0) / h + 1e-15);

                // Aufbau der gesamten Variablen- und Funktionsliste
                List<MCScalar> mvScalarList = new List<MCScalar>();
                foreach (MCScalar v in mvCalcParams.mcScalarList)
                {
                    mvScalarList.Add(v.getCopy());
                }
                // x and y are inserted at the front when they are missing. An existing non-real
                // entry is replaced by a real 0.0 so that d_value can be assigned during stepping.
                MCScalar mcX = mvScalarList.Find(x => string.Compare(x.name, variable) == 0);
                if (mcX == null)
                {
                    mcX = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Insert(0, mcX);
                }
                if (!mcX.isReal())
                {
                    new MCScalar(variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcX);
                }
                MCScalar mcY = mvScalarList.Find(x => string.Compare(x.name, mcYFct.name) == 0);
                if (mcY == null)
                {
                    mcY = new MCScalar(mcYFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Insert(0, mcY);
                }
                if (!mcY.isReal())
                {
                    new MCScalar(mcYFct.name, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcY);
                }
                // Matches getDiff_N_name(1): for a y function named "y" this is "yd1". Keeping
                // this scalar current lets expressions that mention the first derivative see the
                // slope of the current row.
                string mcDy_name = mcYFct.name + "d" + 1.ToString();
                MCScalar mcDy = mvScalarList.Find(x => string.Compare(x.name, mcDy_name) == 0);
                if (mcDy == null)
                {
                    mcDy = new MCScalar(mcDy_name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Add(mcDy);
                }
                if (!mcDy.isReal())
                {
                    new MCScalar(mcDy_name, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcDy);
                }

                // New List instances, so any entries added or removed during preparation do not
                // change the caller's lists; the elements themselves are the same objects.
                List<MCMat> mvMatList = mvCalcParams.mcMatList != null ? new List<MCMat>(mvCalcParams.mcMatList) : null;
                List<MCFct> mvFctList = mvCalcParams.mcFctList != null ? new List<MCFct>(mvCalcParams.mcFctList) : null;

                // Any error from preparing the lists is returned at once, before dataPt is
                // allocated, so the previous table stays in place.
                mvSinglePlotError = prepareMatAndFctListsForPlotting(mvScalarList, mvMatList, mvFctList);
                if (mvSinglePlotError != MVSinglePlotError.NO_ERROR)
                {
                    return mvSinglePlotError;
                }

                MCExpressionEval mvMCExprEval = new MCExpressionEval(mvScalarList, mvMatList, mvFctList);
                // Each added function is built on the same scalar objects the evaluator uses, so
                // it sees the x, y and slope written for each row.
                foreach (MVAddDglFct addF in mvAddFctList)
                {
                    addF.buildMCExpression(mvScalarList, mvMatList, mvFctList, this);
                }

                int hOffset = getAddFctArrayOffset();

                // The table is sized from steps and the number of added functions. Rows are
                // addressed through nrMinSteps, which is derived from the range and h.
                dataPt = new double[steps + 1, 3 + mvAddFctList.Count];

                mcX.d_value = x0;
                mcY.d_value = y0;
                // Slope at the start point. A result that is not a real scalar stores NaN, and
                // every step that reads the start row then stops at once.
                MCSymTab s = mvMCExprEval.eval(mcDglFct.fctStr);

                // Start in der Mitte, dann Schritt für Schritt entweder Richtung nMinSteps oder Richtung nMaxSteps
                dataPt[nrMinSteps, 0] = x0;
                dataPt[nrMinSteps, 1] = y0;
                // The chained assignment stores the slope in the table and also updates the scalar
                // for the first derivative before the added functions are computed for this row.
                dataPt[nrMinSteps, 2] = mcDy.d_value = s.isRealScalar() ? s.mcScalar.d_value : double.NaN;

                // addMvAddDglFct is passed by ref, and its value after a throw lets the catch name
                // the added function that failed.
                if (mvAddFctList.Count > 0)
                {
                    calcNumericAddFcts(nrMinSteps, hOffset, ref addMvAddDglFct);
                }

                // Explicit Euler: y at the next row is y plus or minus h times the slope of the
                // current row. For y' = y, x0 = 0, y0 = 1 and h = 0.1, the forward row holds x =
                // 0.1 and y = 1.1, and the backward row holds x = -0.1 and y = 0.9.
                if (mvMethodType == MVDglMethod.MVMethodType.EULER)
                {
                    double xk, yk, xkh, ykh, dx;

                    // di counts steps away from x0 going down, so the source row is nrMinSteps -
                    // di and the target is the row one below it.
                    for (int di = 0; di < nrMinSteps; di++)
                    {
                        xk   = dataPt[nrMinSteps - di, 0];
                        yk   = dataPt[nrMinSteps - di, 1];
                        dx   = dataPt[nrMinSteps - di, 2];

                        // The target is set to NaN first, so it stays marked as missing whenever
                        // the source is invalid or the new slope is not real.
                        dataPt[nrMinSteps - (di + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dx))
                        {
                            // x is computed from x0 and the step count and not by subtracting from
                            // the previous x, so rounding does not build up. Row r always holds x0
                            // + (r - nrMinSteps) * h.
                            dataPt[nrMinSteps - (di + 1), 0] = xkh = x0 - (di + 1) * h;
                            dataPt[nrMinSteps - (di + 1), 1] = ykh = yk - h * dx;

                            mcX.d_value = xkh;
                            mcY.d_value = ykh;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);

                            if (s.isRealScalar())
                            {
                                // If this evaluation is not real, x and y stay in the row but the
                                // slope stays NaN, so the next step stops on the NaN check.
                                dataPt[nrMinSteps - (di + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps - (di + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }
                    // Forward branch: de counts steps above x0, and row nrMinSteps + de feeds row
                    // nrMinSteps + de + 1.
                    for (int de = 0; de < nrMaxSteps; de++)
                    {
                        xk = dataPt[nrMinSteps + de, 0];
                        yk = dataPt[nrMinSteps + de, 1];
                        dx = dataPt[nrMinSteps + de, 2];

                        dataPt[nrMinSteps + (de + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dx))
                        {
                            dataPt[nrMinSteps + (de + 1), 0] = xkh = x0 + (de + 1) * h;
                            // Adds h times the slope instead of subtracting it, mirroring the
                            // backward branch.
                            dataPt[nrMinSteps + (de + 1), 1] = ykh = yk + h * dx;

                            mcX.d_value = xkh;
                            mcY.d_value = ykh;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);

                            if (s.isRealScalar())
                            {
                                dataPt[nrMinSteps + (de + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps + (de + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.EULER_IMPROVED)
                {
                    // Improved Euler: an Euler predictor gives a second slope at the far end, and
                    // the step uses the mean of both slopes. For y' = y from (0, 1) with h = 0.1:
                    // the predictor gives y = 1.1 and slope 1.1, the mean is 1.05, and the new y
                    // is 1.105.
                    for (int di = 0; di < nrMinSteps; di++)
                    {
                        double xk = dataPt[nrMinSteps - di, 0];
                        double yk = dataPt[nrMinSteps - di, 1];
                        double dx = dataPt[nrMinSteps - di, 2];

                        dataPt[nrMinSteps - (di + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dx))
                        {
                            // Going backward, the predictor point lies at xk - h, so the averaged
                            // slope is applied with a minus sign.
                            mcX.d_value = xk - h;
                            mcY.d_value = yk - h * dx;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                // dd is the mean of the slope at the current point and the
                                // predicted slope at the end of the step.
                                double dd = (dx + s.mcScalar.d_value) / 2.0;

                                double xd;
                                // The row keeps the corrected y, not the predictor value; the
                                // predictor only supplies the second slope.
                                dataPt[nrMinSteps - (di + 1), 0] = xd = x0 - (di + 1) * h;
                                double yd;
                                dataPt[nrMinSteps - (di + 1), 1] = yd = yk - h * dd;

                                mcX.d_value = xd;
                                mcY.d_value = yd;
                                // The final evaluation at the corrected point supplies the slope
                                // that the next step reads from column 2.
                                s = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s.isRealScalar())
                                {
                                    dataPt[nrMinSteps - (di + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                    if (mvAddFctList.Count > 0)
                                    {
                                        calcNumericAddFcts(nrMinSteps - (di + 1), hOffset, ref addMvAddDglFct);
                                    }
                                }
                            }
                        }
                    }

                    // Forward mirror of the loop above; only the signs of h differ.
                    for (int de = 0; de < nrMaxSteps; de++)
                    {
                        double xk = dataPt[nrMinSteps + de, 0];
                        double yk = dataPt[nrMinSteps + de, 1];
                        double dx = dataPt[nrMinSteps + de, 2];

                        dataPt[nrMinSteps + (de + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dx))
                        {
                            mcX.d_value = xk + h;
                            mcY.d_value = yk + h * dx;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                double dd = (dx + s.mcScalar.d_value) / 2.0;

                                double xd;
                                dataPt[nrMinSteps + (de + 1), 0] = xd = x0 + (de + 1) * h;
                                double yd;
                                dataPt[nrMinSteps + (de + 1), 1] = yd = yk + h * dd;

                                mcX.d_value = xd;
                                mcY.d_value = yd;
                                s = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s.isRealScalar())
                                {
                                    dataPt[nrMinSteps + (de + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                    if (mvAddFctList.Count > 0)
                                    {
                                        calcNumericAddFcts(nrMinSteps + (de + 1), hOffset, ref addMvAddDglFct);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.HEUN)
                {
                    // Three-stage scheme: a slope s1 at the half step, a slope s2 at the full step
                    // reached with y plus or minus h times (2 * s1 - dxk), and the weights 1, 4, 1
                    // divided by 6. For y' = y from (0, 1) with h = 0.1: s1 = 1.05, s2 = 1.11, dd
                    // = 6.31 / 6 ≈ 1.051667, and the new y ≈ 1.105167.
                    for (int di = 0; di < nrMinSteps; di++)
                    {
                        double xk = dataPt[nrMinSteps - di, 0];
                        double yk = dataPt[nrMinSteps - di, 1];
                        double dxk = dataPt[nrMinSteps - di, 2];

                        dataPt[nrMinSteps - (di + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            // The first stage uses half of h in the backward direction, based on
                            // the slope of the current row.
                            mcX.d_value = xk - h / 2.0;
                            mcY.d_value = yk - h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk - h;
                                // Backward form of y + 2h * s1 - h * dxk; both signs flip because
                                // the step runs toward smaller x.
                                mcY.d_value = yk - h * 2.0 * s1.mcScalar.d_value + h * dxk;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    // Weighted mean of the three stage slopes; the row's y is then
                                    // advanced by h times this mean.
                                    double dd = (dxk + 4.0 * s1.mcScalar.d_value + s2.mcScalar.d_value) / 6.0;

                                    double xd;
                                    dataPt[nrMinSteps - (di + 1), 0] = xd = x0 - (di + 1) * h;
                                    double yd;
                                    dataPt[nrMinSteps - (di + 1), 1] = yd = yk - h * dd;

                                    mcX.d_value = xd;
                                    mcY.d_value = yd;
                                    s = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s.isRealScalar())
                                    {
                                        dataPt[nrMinSteps - (di + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                        if (mvAddFctList.Count > 0)
                                        {
                                            calcNumericAddFcts(nrMinSteps - (di + 1), hOffset, ref addMvAddDglFct);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Forward mirror of the loop above, with the stage points at xk + h/2 and xk +
                    // h.
                    for (int de = 0; de < nrMaxSteps; de++)
                    {
                        double xk = dataPt[nrMinSteps + de, 0];
                        double yk = dataPt[nrMinSteps + de, 1];
                        double dxk = dataPt[nrMinSteps + de, 2];

                        dataPt[nrMinSteps + (de + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk + h / 2.0;
                            mcY.d_value = yk + h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk + h;
                                // Forward full-step point: yk + 2h * s1 - h * dxk, which gives s2
                                // at xk + h.
                                mcY.d_value = yk + h * 2.0 * s1.mcScalar.d_value - h * dxk;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    double dd = (dxk + 4.0 * s1.mcScalar.d_value + s2.mcScalar.d_value) / 6.0;
                                    double xd;
                                    dataPt[nrMinSteps + (de + 1), 0] = xd = x0 + (de + 1) * h;
                                    double yd;
                                    dataPt[nrMinSteps + (de + 1), 1] = yd = yk + h * dd;

                                    mcX.d_value = xd;
                                    mcY.d_value = yd;
                                    s = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s.isRealScalar())
                                    {
                                        dataPt[nrMinSteps + (de + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                        if (mvAddFctList.Count > 0)
                                        {
                                            calcNumericAddFcts(nrMinSteps + (de + 1), hOffset, ref addMvAddDglFct);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.RUNGE_KUTTA)
                {
                    // Classical fourth-order scheme: the current slope, two half-step slopes and
                    // one full-step slope with weights 1, 2, 2, 1 divided by 6. For y' = y from
                    // (0, 1) with h = 0.1: the stages give 1.05, 1.0525 and 1.10525, dd ≈
                    // 1.051708, and the new y ≈ 1.1051708.
                    for (int di = 0; di < nrMinSteps; di++)
                    {
                        double xk = dataPt[nrMinSteps - di, 0];
                        double yk = dataPt[nrMinSteps - di, 1];
                        double dxk = dataPt[nrMinSteps - di, 2];

                        dataPt[nrMinSteps - (di + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (di + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            // Stage two, at the half step backward, using the current slope.
                            mcX.d_value = xk - h / 2.0;
                            mcY.d_value = yk - h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                // Stage three, at the same x but using the slope from stage two.
                                mcX.d_value = xk - h / 2.0;
                                mcY.d_value = yk - h * s1.mcScalar.d_value / 2.0;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    // Stage four, at the full step backward using the slope from
                                    // stage three; only when all three stages are real is the row
                                    // filled.
                                    mcX.d_value = xk - h;
                                    mcY.d_value = yk - h * s2.mcScalar.d_value;
                                    MCSymTab s3 = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s3.isRealScalar())
                                    {
                                        // Weighted mean; any stage that is not real leaves the
                                        // target row as NaN, which ends the curve in this
                                        // direction.
                                        double dd = (dxk + 2.0 * s1.mcScalar.d_value + 2.0 * s2.mcScalar.d_value + s3.mcScalar.d_value) / 6.0;

                                        double xd;
                                        dataPt[nrMinSteps - (di + 1), 0] = xd = x0 - (di + 1) * h;
                                        double yd;
                                        dataPt[nrMinSteps - (di + 1), 1] = yd = yk - h * dd;

                                        mcX.d_value = xd;
                                        mcY.d_value = yd;
                                        s = mvMCExprEval.eval(mcDglFct.fctStr);
                                        if (s.isRealScalar())
                                        {
                                            dataPt[nrMinSteps - (di + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                            if (mvAddFctList.Count > 0)
                                            {
                                                calcNumericAddFcts(nrMinSteps - (di + 1), hOffset, ref addMvAddDglFct);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Forward mirror of the loop above.
                    for (int de = 0; de < nrMaxSteps; de++)
                    {
                        double xk = dataPt[nrMinSteps + de, 0];
                        double yk = dataPt[nrMinSteps + de, 1];
                        double dxk = dataPt[nrMinSteps + de, 2];

                        dataPt[nrMinSteps + (de + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (de + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk + h / 2.0;
                            mcY.d_value = yk + h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk + h / 2.0;
                                mcY.d_value = yk + h * s1.mcScalar.d_value / 2.0;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    mcX.d_value = xk + h;
                                    mcY.d_value = yk + h * s2.mcScalar.d_value;
                                    MCSymTab s3 = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s3.isRealScalar())
                                    {
                                        // Same weights as the backward branch; only the direction
                                        // of h differs.
                                        double dd = (dxk + 2.0 * s1.mcScalar.d_value + 2.0 * s2.mcScalar.d_value + s3.mcScalar.d_value) / 6.0;
                                        double xd;
                                        dataPt[nrMinSteps + (de + 1), 0] = xd = x0 + (de + 1) * h;
                                        double yd;
                                        dataPt[nrMinSteps + (de + 1), 1] = yd = yk + h * dd;
                                        mcX.d_value = xd;
                                        mcY.d_value = yd;
                                        s = mvMCExprEval.eval(mcDglFct.fctStr);
                                        if (s.isRealScalar())
                                        {
                                            dataPt[nrMinSteps + (de + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                            if (mvAddFctList.Count > 0)
                                            {
                                                calcNumericAddFcts(nrMinSteps + (de + 1), hOffset, ref addMvAddDglFct);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only reachable when this routine is called directly with a type it does not
                    // handle; prepareSinglePlot sends only the four one-step types here.
                    rc_str = "Aufruf der Einschritt-Berechnungsroutine mit unbekanntem Verfahren [" + mvMethodType.ToString() + "]!";
                    return MVSinglePlotError.UNKNOWN_METHOD;
                }
            }
            catch (Exception e)
            {
                // addMvAddDglFct is non-null only if an added function had been set through
                // calcNumericAddFcts before the throw, so the message names that function.
                if (addMvAddDglFct != null)
                {
                    rc_str = "Exception in Zusatzfunktion [" + addMvAddDglFct.name + "]: " + e.Message;
                }
                else
                {
                    rc_str = "Exception: " + e.Message;
                }
                return MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }


            // Reached only after both directions ran; early returns and the catch leave the flag
            // untouched.
            hasDrawableData = true; // Die Daten für das Koordinatensystem sind komplett
            return mvSinglePlotError;
        }



        /// <summary>
        /// Multistep integrators. The start row is filled as in the one-step routine, a one-step
        /// starter chosen in the options fills the first rows, and then the multistep formula
        /// continues each direction. History rows are read by index around the current row, and
        /// because row r always holds x0 + (r - nrMinSteps) * h, a history row on the other side of
        /// x0 still has the right x.
        /// </summary>
        public MVSinglePlotError prepareSinglePlot_MultistepMethod(MVCalcParams mvCalcParams, out string rc_str)

        {
            MVSinglePlotError mvSinglePlotError = MVSinglePlotError.NO_ERROR;
            rc_str = string.Empty;
            MVAddDglFct addMvAddDglFct = null;
            try
            {
                double minX = Math.Min(x0, xmin);
                double maxX = Math.Max(x0, xmax);
                int nrMinSteps = (int)Math.Floor((x0 - minX) / h + 1e-15);
                int nrMaxSteps = (int)Math.Floor((maxX - x0) / h + 1e-15);

                // Number of points the method needs. The starter supplies at most one fewer than
                // this, since the start row already counts as one.
                int nrSpecialSteps = orderOfMethod(mvMethodType);
                // Starter steps go to the backward side first. If orderOfMethod gives 4 and
                // nrMinSteps = 10, three backward starter steps are run and none forward. If
                // nrMinSteps = 0, all three go forward.
                int nrMinSpecialSteps = Math.Min(nrSpecialSteps - 1, nrMinSteps);
                // Forward starter steps only cover what the backward side could not, so the total
                // is at most nrSpecialSteps - 1. The forward main loop then uses the backward
                // starter rows as history.
                int nrMaxSpecialSteps = Math.Min(nrSpecialSteps - 1 - nrMinSpecialSteps, nrMaxSteps);

                // Aufbau der gesamten Variablen- und Funktionsliste
                List<MCScalar> mvScalarList = new List<MCScalar>();
                foreach (MCScalar v in mvCalcParams.mcScalarList)
                {
                    mvScalarList.Add(v.getCopy());
                }
                MCScalar mcX = mvScalarList.Find(x => string.Compare(x.name, variable) == 0);
                if (mcX == null)
                {
                    mcX = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Insert(0, mcX);
                }
                if (!mcX.isReal())
                {
                    new MCScalar(variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcX);
                }
                MCScalar mcY = mvScalarList.Find(x => string.Compare(x.name, mcYFct.name) == 0);
                if (mcY == null)
                {
                    mcY = new MCScalar(mcYFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Insert(0, mcY);
                }
                if (!mcY.isReal())
                {
                    new MCScalar(mcYFct.name, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcY);
                }
                string mcDy_name = mcYFct.name + "d" + 1.ToString();
                MCScalar mcDy = mvScalarList.Find(x => string.Compare(x.name, mcDy_name) == 0);
                if (mcDy == null)
                {
                    mcDy = new MCScalar(mcDy_name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mvScalarList.Add(mcDy);
                }
                if (!mcDy.isReal())
                {
                    new MCScalar(mcDy_name, 0.0, MCScalar.MCScalarType.INTERMEDIATE).copyTo(mcDy);
                }

                List<MCMat> mvMatList = mvCalcParams.mcMatList != null ? new List<MCMat>(mvCalcParams.mcMatList) : null;
                List<MCFct> mvFctList = mvCalcParams.mcFctList != null ? new List<MCFct>(mvCalcParams.mcFctList) : null;

                mvSinglePlotError = prepareMatAndFctListsForPlotting(mvScalarList, mvMatList, mvFctList);
                if (mvSinglePlotError != MVSinglePlotError.NO_ERROR)
                {
                    return mvSinglePlotError;
                }

                MCExpressionEval mvMCExprEval = new MCExpressionEval(mvScalarList, mvMatList, mvFctList);
                foreach (MVAddDglFct addF in mvAddFctList)
                {
                    addF.buildMCExpression(mvScalarList, mvMatList, mvFctList, this);
                }

                int hOffset = getAddFctArrayOffset();

                dataPt = new double[steps + 1, 3 + mvAddFctList.Count];

                mcX.d_value = x0;
                mcY.d_value = y0;
                MCSymTab s = mvMCExprEval.eval(mcDglFct.fctStr);

                dataPt[nrMinSteps, 0] = x0;
                dataPt[nrMinSteps, 1] = y0;
                dataPt[nrMinSteps, 2] = mcDy.d_value = s.isRealScalar() ? s.mcScalar.d_value : double.NaN;
                if (mvAddFctList.Count > 0)
                {
                    calcNumericAddFcts(nrMinSteps, hOffset, ref addMvAddDglFct);
                }

                // The starter comes from the global options, not from the plot, so changing that
                // option changes the first rows of every multistep result.
                MVDglMethod.MVMethodType hExpl = MVOptions.getMainOptionElement().mvDgl1MultistepStartMethodType;

                // Explicit Euler starter, limited to the starter step counts; the stepping matches
                // the one-step routine.
                if (hExpl == MVDglMethod.MVMethodType.EULER)
                {
                    // ej counts starter steps below x0, and row nrMinSteps - ej feeds the row one
                    // below.
                    for (int ej = 0; ej < nrMinSpecialSteps; ej++)
                    {
                        double xk = dataPt[nrMinSteps - ej, 0];
                        double yk = dataPt[nrMinSteps - ej, 1];
                        double dxk = dataPt[nrMinSteps - ej, 2];

                        dataPt[nrMinSteps - (ej + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd;
                            dataPt[nrMinSteps - (ej + 1), 0] = xd = x0 - (ej + 1) * h;
                            double yd;
                            dataPt[nrMinSteps - (ej + 1), 1] = yd = yk - h * dxk;
                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                dataPt[nrMinSteps - (ej + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps - (ej + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }

                    // Forward starter steps. With the default split this loop runs only when there
                    // are fewer backward rows than the method needs.
                    for (int ek = 0; ek < nrMaxSpecialSteps; ek++)
                    {
                        double xk = dataPt[nrMinSteps + ek, 0];
                        double yk = dataPt[nrMinSteps + ek, 1];
                        double dxk = dataPt[nrMinSteps + ek, 2];

                        dataPt[nrMinSteps + (ek + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd;
                            dataPt[nrMinSteps + (ek + 1), 0] = xd = x0 + (ek + 1) * h;
                            double yd;
                            dataPt[nrMinSteps + (ek + 1), 1] = yd = yk + h * dxk;
                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                dataPt[nrMinSteps + (ek + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps + (ek + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }
                }
                else if (hExpl == MVDglMethod.MVMethodType.EULER_IMPROVED)
                {
                    // Improved Euler starter: an Euler predictor and the mean of both end slopes,
                    // the same as the one-step routine.
                    for (int ej = 0; ej < nrMinSpecialSteps; ej++)
                    {
                        double xk = dataPt[nrMinSteps - ej, 0];
                        double yk = dataPt[nrMinSteps - ej, 1];
                        double dxk = dataPt[nrMinSteps - ej, 2];

                        dataPt[nrMinSteps - (ej + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk - h;
                            mcY.d_value = yk - h * dxk;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                double dd = (dxk + s.mcScalar.d_value) / 2.0;

                                double xd;
                                dataPt[nrMinSteps - (ej + 1), 0] = xd = x0 - (ej + 1) * h;
                                double yd;
                                dataPt[nrMinSteps - (ej + 1), 1] = yd = yk - h * dd;
                                mcX.d_value = xd;
                                mcY.d_value = yd;
                                s = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s.isRealScalar())
                                {
                                    dataPt[nrMinSteps - (ej + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                    if (mvAddFctList.Count > 0)
                                    {
                                        calcNumericAddFcts(nrMinSteps - (ej + 1), hOffset, ref addMvAddDglFct);
                                    }
                                }
                            }
                        }
                    }

                    for (int ek = 0; ek < nrMaxSpecialSteps; ek++)
                    {
                        double xk = dataPt[nrMinSteps + ek, 0];
                        double yk = dataPt[nrMinSteps + ek, 1];
                        double dxk = dataPt[nrMinSteps + ek, 2];

                        dataPt[nrMinSteps + (ek + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk + h;
                            mcY.d_value = yk + h * dxk;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                double dd = (dxk + s.mcScalar.d_value) / 2.0;

                                double xd;
                                dataPt[nrMinSteps + (ek + 1), 0] = xd = x0 + (ek + 1) * h;
                                double yd;
                                dataPt[nrMinSteps + (ek + 1), 1] = yd = yk + h * dd;
                                mcX.d_value = xd;
                                mcY.d_value = yd;
                                s = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s.isRealScalar())
                                {
                                    dataPt[nrMinSteps + (ek + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                    if (mvAddFctList.Count > 0)
                                    {
                                        calcNumericAddFcts(nrMinSteps + (ek + 1), hOffset, ref addMvAddDglFct);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (hExpl == MVDglMethod.MVMethodType.HEUN)
                {
                    // Three-stage starter with the weights 1, 4, 1 divided by 6, the same as the
                    // HEUN branch of the one-step routine.
                    for (int ej = 0; ej < nrMinSpecialSteps; ej++)
                    {
                        double xk = dataPt[nrMinSteps - ej, 0];
                        double yk = dataPt[nrMinSteps - ej, 1];
                        double dxk = dataPt[nrMinSteps - ej, 2];

                        dataPt[nrMinSteps - (ej + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk - h / 2.0;
                            mcY.d_value = yk - h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk - h;
                                mcY.d_value = yk - h * 2.0 * s1.mcScalar.d_value + h * dxk;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    double dd = (dxk + 4.0 * s1.mcScalar.d_value + s2.mcScalar.d_value) / 6.0;

                                    double xd;
                                    dataPt[nrMinSteps - (ej + 1), 0] = xd = x0 - (ej + 1) * h;
                                    double yd;
                                    dataPt[nrMinSteps - (ej + 1), 1] = yd = yk - h * dd;

                                    mcX.d_value = xd;
                                    mcY.d_value = yd;
                                    s = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s.isRealScalar())
                                    {
                                        dataPt[nrMinSteps - (ej + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                        if (mvAddFctList.Count > 0)
                                        {
                                            calcNumericAddFcts(nrMinSteps - (ej + 1), hOffset, ref addMvAddDglFct);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    for (int ek = 0; ek < nrMaxSpecialSteps; ek++)
                    {
                        double xk = dataPt[nrMinSteps + ek, 0];
                        double yk = dataPt[nrMinSteps + ek, 1];
                        double dxk = dataPt[nrMinSteps + ek, 2];

                        dataPt[nrMinSteps + (ek + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk + h / 2.0;
                            mcY.d_value = yk + h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk + h;
                                mcY.d_value = yk + h * 2.0 * s1.mcScalar.d_value - h * dxk;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    double dd = (dxk + 4.0 * s1.mcScalar.d_value + s2.mcScalar.d_value) / 6.0;
                                    double xd;
                                    dataPt[nrMinSteps + (ek + 1), 0] = xd = x0 + (ek + 1) * h;
                                    double yd;
                                    dataPt[nrMinSteps + (ek + 1), 1] = yd = yk + h * dd;

                                    mcX.d_value = xd;
                                    mcY.d_value = yd;
                                    s = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s.isRealScalar())
                                    {
                                        dataPt[nrMinSteps + (ek + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                        if (mvAddFctList.Count > 0)
                                        {
                                            calcNumericAddFcts(nrMinSteps + (ek + 1), hOffset, ref addMvAddDglFct);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (hExpl == MVDglMethod.MVMethodType.RUNGE_KUTTA)
                {
                    // Fourth-order starter with the weights 1, 2, 2, 1 divided by 6, the same as
                    // the RUNGE_KUTTA branch of the one-step routine.
                    for (int ej = 0; ej < nrMinSpecialSteps; ej++)
                    {
                        double xk = dataPt[nrMinSteps - ej, 0];
                        double yk = dataPt[nrMinSteps - ej, 1];
                        double dxk = dataPt[nrMinSteps - ej, 2];

                        dataPt[nrMinSteps - (ej + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (ej + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk - h / 2.0;
                            mcY.d_value = yk - h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk - h / 2.0;
                                mcY.d_value = yk - h * s1.mcScalar.d_value / 2.0;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    mcX.d_value = xk - h;
                                    mcY.d_value = yk - h * s2.mcScalar.d_value;
                                    MCSymTab s3 = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s3.isRealScalar())
                                    {
                                        double dd = (dxk + 2.0 * s1.mcScalar.d_value + 2.0 * s2.mcScalar.d_value + s3.mcScalar.d_value) / 6.0;

                                        double xd;
                                        dataPt[nrMinSteps - (ej + 1), 0] = xd = x0 - (ej + 1) * h;
                                        double yd;
                                        dataPt[nrMinSteps - (ej + 1), 1] = yd = yk - h * dd;

                                        mcX.d_value = xd;
                                        mcY.d_value = yd;
                                        s = mvMCExprEval.eval(mcDglFct.fctStr);
                                        if (s.isRealScalar())
                                        {
                                            dataPt[nrMinSteps - (ej + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                            if (mvAddFctList.Count > 0)
                                            {
                                                calcNumericAddFcts(nrMinSteps - (ej + 1), hOffset, ref addMvAddDglFct);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    for (int ek = 0; ek < nrMaxSpecialSteps; ek++)
                    {
                        double xk = dataPt[nrMinSteps + ek, 0];
                        double yk = dataPt[nrMinSteps + ek, 1];
                        double dxk = dataPt[nrMinSteps + ek, 2];

                        dataPt[nrMinSteps + (ek + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (ek + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            mcX.d_value = xk + h / 2.0;
                            mcY.d_value = yk + h * dxk / 2.0;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                mcX.d_value = xk + h / 2.0;
                                mcY.d_value = yk + h * s1.mcScalar.d_value / 2.0;
                                MCSymTab s2 = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s2.isRealScalar())
                                {
                                    mcX.d_value = xk + h;
                                    mcY.d_value = yk + h * s2.mcScalar.d_value;
                                    MCSymTab s3 = mvMCExprEval.eval(mcDglFct.fctStr);
                                    if (s3.isRealScalar())
                                    {
                                        double dd = (dxk + 2.0 * s1.mcScalar.d_value + 2.0 * s2.mcScalar.d_value + s3.mcScalar.d_value) / 6.0;
                                        double xd;
                                        dataPt[nrMinSteps + (ek + 1), 0] = xd = x0 + (ek + 1) * h;
                                        double yd;
                                        dataPt[nrMinSteps + (ek + 1), 1] = yd = yk + h * dd;
                                        mcX.d_value = xd;
                                        mcY.d_value = yd;
                                        s = mvMCExprEval.eval(mcDglFct.fctStr);
                                        if (s.isRealScalar())
                                        {
                                            dataPt[nrMinSteps + (ek + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                            if (mvAddFctList.Count > 0)
                                            {
                                                calcNumericAddFcts(nrMinSteps + (ek + 1), hOffset, ref addMvAddDglFct);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any other starter type in the options stops the calculation before the
                    // multistep loops, with an empty table left allocated.
                    rc_str = "Aufruf der Mehrschritt-Berechnungsroutine mit unbekanntem Verfahren [" + hExpl.ToString() + "]!";
                    return MVSinglePlotError.UNKNOWN_METHOD;
                }

                // Midpoint rule: the next y is the y one row back toward x0 plus 2h times the
                // current slope. For y values ending in 1 at the previous row, slope 1.1 and h =
                // 0.1, the next y is 1 + 0.22 = 1.22.
                if (mvMethodType == MVDglMethod.MVMethodType.MIDPOINT)
                {
                    // m starts after the starter rows, so the rows the formula reads are already
                    // filled.
                    for (int m = nrMinSpecialSteps; m < nrMinSteps; m++)
                    {
                        double xk = dataPt[nrMinSteps - m, 0];
                        double yk = dataPt[nrMinSteps - m, 1];
                        double dxk = dataPt[nrMinSteps - m, 2];
                        // One row closer to x0 than the current row, the y two steps before the
                        // target.
                        double yk1 = dataPt[nrMinSteps - (m - 1), 1];

                        dataPt[nrMinSteps - (m + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (m + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (m + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd;
                            dataPt[nrMinSteps - (m + 1), 0] = xd = x0 - (m + 1) * h;
                            double yd;
                            // The step spans 2h, which is why the factor 2.0 multiplies h here.
                            dataPt[nrMinSteps - (m + 1), 1] = yd = yk1 - 2.0 * h * dxk;
                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                dataPt[nrMinSteps - (m + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps - (m + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }

                    // Forward mirror of the loop above. When m = 0, yk1 comes from row nrMinSteps
                    // - 1, the backward row at x0 - h.
                    for (int m = nrMaxSpecialSteps; m < nrMaxSteps; m++)
                    {
                        double xk = dataPt[nrMinSteps + m, 0];
                        double yk = dataPt[nrMinSteps + m, 1];
                        double dxk = dataPt[nrMinSteps + m, 2];
                        double yk1 = dataPt[nrMinSteps + (m - 1), 1];

                        dataPt[nrMinSteps + (m + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (m + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (m + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd;
                            dataPt[nrMinSteps + (m + 1), 0] = xd = x0 + (m + 1) * h;
                            double yd;
                            // The NaN check covers only the current row; a NaN in yk1 passes
                            // straight into yd through the arithmetic.
                            dataPt[nrMinSteps + (m + 1), 1] = yd = yk1 + 2.0 * h * dxk;
                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            s = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s.isRealScalar())
                            {
                                dataPt[nrMinSteps + (m + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps + (m + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.MILNE_SIMPSON)
                {
                    // Milne-Simpson: an Euler predictor gives a slope at the target, and Simpson's
                    // weights 1, 4, 1 over the two-step interval correct y from the row one back.
                    // With slopes 1, 1.1 and a predicted 1.21 and h = 0.1, y grows by 0.1 * 6.61 /
                    // 3 ≈ 0.2203 over the two steps.
                    for (int m = nrMinSpecialSteps; m < nrMinSteps; m++)
                    {
                        double xk = dataPt[nrMinSteps - m, 0];
                        double yk = dataPt[nrMinSteps - m, 1];
                        double dxk = dataPt[nrMinSteps - m, 2];
                        // History of this rule: y and slope one row back toward x0.
                        double yk1 = dataPt[nrMinSteps - (m - 1), 1];
                        double dxk1 = dataPt[nrMinSteps - (m - 1), 2];

                        dataPt[nrMinSteps - (m + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (m + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (m + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd = x0 - (m + 1) * h;
                            // The predictor values are kept only in locals; the row gets the
                            // corrected y below.
                            double yd = yk - h * dxk;
                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                dataPt[nrMinSteps - (m + 1), 0] = xd = x0 - (m + 1) * h;
                                // Corrected y: from the row one back, plus or minus h/3 times
                                // slope one back plus 4 times the current slope plus the predicted
                                // slope.
                                dataPt[nrMinSteps - (m + 1), 1] = yd = yk1 - h * (dxk1 + 4.0 * dxk + s1.mcScalar.d_value) / 3.0;

                                mcX.d_value = xd;
                                mcY.d_value = yd;
                                s = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s.isRealScalar())
                                {
                                    dataPt[nrMinSteps - (m + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                    if (mvAddFctList.Count > 0)
                                    {
                                        calcNumericAddFcts(nrMinSteps - (m + 1), hOffset, ref addMvAddDglFct);
                                    }
                                }
                            }
                        }
                    }

                    // Forward mirror of the loop above; history rows for small m may lie below x0.
                    for (int m = nrMaxSpecialSteps; m < nrMaxSteps; m++)
                    {
                        double xk = dataPt[nrMinSteps + m, 0];
                        double yk = dataPt[nrMinSteps + m, 1];
                        double dxk = dataPt[nrMinSteps + m, 2];
                        double yk1 = dataPt[nrMinSteps + (m - 1), 1];
                        double dxk1 = dataPt[nrMinSteps + (m - 1), 2];

                        dataPt[nrMinSteps + (m + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (m + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (m + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd = x0 + (m + 1) * h;
                            double yd = yk + h * dxk;

                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);

                            if (s1.isRealScalar())
                            {
                                dataPt[nrMinSteps + (m + 1), 0] = xd = x0 + (m + 1) * h;
                                // Forward corrector with the same weights; the slope of the row
                                // then comes from evaluating at the corrected point.
                                dataPt[nrMinSteps + (m + 1), 1] = yd = yk1 + h * (dxk1 + 4.0 * dxk + s1.mcScalar.d_value) / 3.0;

                                mcX.d_value = xd;
                                mcY.d_value = yd;
                                s = mvMCExprEval.eval(mcDglFct.fctStr);
                                if (s.isRealScalar())
                                {
                                    dataPt[nrMinSteps + (m + 1), 2] = mcDy.d_value = s.mcScalar.d_value;
                                    if (mvAddFctList.Count > 0)
                                    {
                                        calcNumericAddFcts(nrMinSteps + (m + 1), hOffset, ref addMvAddDglFct);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.ADAMS_BASHFORTH)
                {
                    // Four-step Adams-Bashforth: y moves by h/24 times (55, -59, 37, -9) applied
                    // to the current slope and three earlier slopes. The weights add up to 24, so
                    // equal slopes c give exactly y + h * c.
                    for (int m = nrMinSpecialSteps; m < nrMinSteps; m++)
                    {
                        double xk = dataPt[nrMinSteps - m, 0];
                        double yk = dataPt[nrMinSteps - m, 1];
                        double dxk = dataPt[nrMinSteps - m, 2];
                        // Slopes one, two and three rows back toward x0. When the backward side is
                        // short, these indices go past the start row into the forward rows.
                        double dxk1 = dataPt[nrMinSteps - (m - 1), 2];
                        double dxk2 = dataPt[nrMinSteps - (m - 2), 2];
                        double dxk3 = dataPt[nrMinSteps - (m - 3), 2];

                        dataPt[nrMinSteps - (m + 1), 0] = double.NaN;
                        dataPt[nrMinSteps - (m + 1), 1] = double.NaN;
                        dataPt[nrMinSteps - (m + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd;
                            dataPt[nrMinSteps - (m + 1), 0] = xd = x0 - (m + 1) * h;
                            double yd;
                            // Only the right-hand side is evaluated once after the step; the new y
                            // uses no predicted slope, so each step needs one evaluation.
                            dataPt[nrMinSteps - (m + 1), 1] = yd = yk - h * (55.0 * dxk - 59.0 * dxk1 + 37.0 * dxk2 - 9.0 * dxk3) / 24.0;

                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                dataPt[nrMinSteps - (m + 1), 2] = mcDy.d_value = s1.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps - (m + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }

                    // Forward mirror of the loop above; at m = 0 all three history slopes come
                    // from the backward starter rows.
                    for (int m = nrMaxSpecialSteps; m < nrMaxSteps; m++)
                    {
                        double xk = dataPt[nrMinSteps + m, 0];
                        double yk = dataPt[nrMinSteps + m, 1];
                        double dxk = dataPt[nrMinSteps + m, 2];
                        double dxk1 = dataPt[nrMinSteps + (m - 1), 2];
                        double dxk2 = dataPt[nrMinSteps + (m - 2), 2];
                        double dxk3 = dataPt[nrMinSteps + (m - 3), 2];

                        dataPt[nrMinSteps + (m + 1), 0] = double.NaN;
                        dataPt[nrMinSteps + (m + 1), 1] = double.NaN;
                        dataPt[nrMinSteps + (m + 1), 2] = double.NaN;

                        if (!double.IsNaN(xk) && !double.IsNaN(yk) && !double.IsNaN(dxk))
                        {
                            double xd;
                            dataPt[nrMinSteps + (m + 1), 0] = xd = x0 + (m + 1) * h;
                            double yd;
                            // Same weights as the backward branch with the sign of h reversed.
                            dataPt[nrMinSteps + (m + 1), 1] = yd = yk + h * (55.0 * dxk - 59.0 * dxk1 + 37.0 * dxk2 - 9.0 * dxk3) / 24.0;
                            mcX.d_value = xd;
                            mcY.d_value = yd;
                            MCSymTab s1 = mvMCExprEval.eval(mcDglFct.fctStr);
                            if (s1.isRealScalar())
                            {
                                dataPt[nrMinSteps + (m + 1), 2] = mcDy.d_value = s1.mcScalar.d_value;
                                if (mvAddFctList.Count > 0)
                                {
                                    calcNumericAddFcts(nrMinSteps + (m + 1), hOffset, ref addMvAddDglFct);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // prepareSinglePlot sends only the three multistep types here, so this branch
                    // is reached only when the routine is called directly with another type.
                    rc_str = "Aufruf der Mehrschritt-Berechnungsroutine mit unbekanntem Verfahren [" + mvMethodType.ToString() + "]!";
                    return MVSinglePlotError.UNKNOWN_METHOD;
                }
            }
            catch (Exception e)
            {
                // As in the one-step routine, a non-null addMvAddDglFct at this point names the
                // added function that was being computed when the exception happened.
                if (addMvAddDglFct != null)
                {
                    rc_str = "Exception in Zusatzfunktion [" + addMvAddDglFct.name + "]: " + e.Message;
                }
                else
                {
                    rc_str = "Exception: " + e.Message;
                }
                return MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
            }


            // Reached only after the starter and the main loops finished in both directions; every
            // error return leaves the flag as it was.
            hasDrawableData = true; // Die Daten für das Koordinatensystem sind komplett
            return mvSinglePlotError;
        }


    }

}
