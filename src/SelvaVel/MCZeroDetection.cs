/*
 * Finds zeros of a one-variable function evaluated by an MCExpressionEval, using bisection, regula
 * falsi, secant, Newton or Bairstow steps, or by handing a polynomial to MCPolynom for all its
 * roots. getZeroIntersections is the entry point: it swaps the function variable for an
 * intermediate scalar, switches the main options to native full precision and dispatches on
 * param.mcMethod. Afterwards it evaluates the function at every solution and copies the collected
 * step rows into param.data. Each iteration method writes trial values into param.t, appends step
 * rows to the shared list, sets param.solution and returns an MCZeroDetectionError, giving
 * SOLUTION_NOT_FOUND_YET once maxSteps are used up. A finally block restores the variable and the
 * options, also when an exception escapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;


namespace SelvaVel
{
    public class MCZeroDetection
    {
        /// <summary>
        /// Negative values mark cancellation, an exception or an undefined result. Zero is success,
        /// and each later member names a distinct outcome.
        /// </summary>
        public enum MCZeroDetectionError
        {
            CANCELLED_BY_USER = -3,
            EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR = 0,                           // !!! please keep first error as 0!
            SOLUTION_NOT_FOUND_YET,
            HAS_COMPLEX_COEFFICIENTS,
            HAS_COMPLEX_POWERS,
            RESULT_NOT_REAL,
            XEND_SMALLER_XSTART,
            MCEXPRESSION_NULL_PTR,
            ERROR_INTERVALL,
            ERROR_IN_CALCULATION,
            ERROR_IN_DERIVATIVE,
            ERROR_NO_POLYNOM,
            HAS_NOT_GANZZAHL_POWERS,
            HAS_NEGATIVE_POWER_ELEMENT,
            NO_SOLUTION,
            TRIVIAL_SOLUTIONS_ZERO,
            ERROR_IN_CONVERSION_TO_ARRAY,
            HIGHEST_POWER_TOO_SMALL,
            ERROR_SINGULARITY,
            RESULT_NO_SCALAR,
            ANY_SOLUTION
        }

        /// <summary>
        /// MCOptions holds the method as a number that is cast to this enum, so the values must
        /// stay stable. DEFAULT is an alias of NEWTON, not a separate method.
        /// </summary>
        public enum MCDetectionMethod
        {
            UNDEF = -1,
            INTERVALL = 0,
            REGULA_FALSI,
            SECANT,
            NEWTON,
            BAIRSTOW,
            BAIRSTOW_ALL,
            DEFAULT = NEWTON
        }

        /// <summary>
        /// Row widths for the step data. Each method builds its rows with these column counts and
        /// leaves columns it does not fill null.
        /// </summary>
        public const int Const_IntervallMethod_dataColumns = 6;     // x1, x2, x0, fx1, fx2, fx0
        public const int Const_RegulaFalsiMethod_dataColumns = 6;   // x1, x2, x0, fx1, fx2, fx0
        public const int Const_SecantMethod_dataColumns = 2;        // x, fx
        public const int Const_NewtonsMethod_dataColumns = 3;       // x, fx, fdash
        public const int Const_BairstowMethod_dataColumns = 6;      // b, c, r1, r2, f(r1), f(r2)

        public const int Const_MaxStepsMinimum = 1;
        public const int Const_MaxStepsMaximum = 200;
        public const double Const_deltaPercentageMinimum = 0.0;
        /// <summary>
        /// Besides bounding the percentage, this value is the divisor that turns percentDelta into
        /// a fraction in the bisection, regula falsi, secant and Newton convergence tests.
        /// </summary>
        public const double Const_deltaPercentageMaximum = 100;

        /// <summary>
        /// getZeroIntersections
        /// </summary>
        /// <returns>NO_ERROR if at least one solution was found, otherwise the error</returns>
        public static MCZeroDetectionError getZeroIntersections(MCNumericZeroParameters param)
        {
            // Resetting before any check means an early error return leaves a single zero
            // placeholder and no step rows from an earlier run.
            param.solution = new MCScalar[] { new MCScalar(0.0) };
            param.data = null;

            if (param.mcExpressionEval == null)
                return MCZeroDetectionError.MCEXPRESSION_NULL_PTR;

            var ret = MCZeroDetectionError.UNDEF;
            
            // A missing variable throws instead of returning an error code, unlike the evaluator
            // check above.
            if (param?.t == null)
                throw new Exception("Die Skalar-Variable der Funktion ist in der Nullstellen-Berechnung nicht definiert!");

            var t = param.t;
            // The iterations write trial values into param.t, which now refers to this
            // intermediate scalar registered in the evaluator under the same name. The finally
            // block exchanges the original back in and restores param.t.
            param.t = new MCScalar(t.name, MCScalar.MCScalarType.INTERMEDIATE);
            param.mcExpressionEval.exchangeScalars(t, param.t);

            var mcOpt = MCOptions.getMainOptionElement();
            // The main options are saved, then set to native full precision for the whole search.
            // The saved copy is written back in the finally block.
            var mcOptCopy = mcOpt.getCopy();
            mcOpt.setToNativeFullPrecision();

            try
            {
                var dataList = new List<MCScalar[]>();

                // A method without a case, such as UNDEF, leaves ret at UNDEF, so neither
                // post-processing step runs and UNDEF is returned.
                switch (param.mcMethod)
                {
                    case MCDetectionMethod.INTERVALL:
                        ret = doIntervallIteration(param, dataList);
                        break;
                    case MCDetectionMethod.REGULA_FALSI:
                        ret = doRegulaFalsiIteration(param, dataList);
                        break;
                    case MCDetectionMethod.SECANT:
                        ret = doSecantIteration(param, dataList);
                        break;
                    case MCDetectionMethod.NEWTON:
                        ret = doNewtonIteration(param, dataList);
                        break;
                    case MCDetectionMethod.BAIRSTOW:
                        ret = doBairstowIteration(param, dataList);
                        break;
                    case MCDetectionMethod.BAIRSTOW_ALL:
                        // Passes the whole polynomial to MCPolynom.getNullstellen, whose settings
                        // are read from the options already switched to full precision. No step
                        // rows are added, so param.data stays null on this path.
                        MCPolynom.MCPolynomZeroDetectionError pz = MCPolynom.MCPolynomZeroDetectionError.UNDEF;
                        List<MCScalar> results = null;
                        var pl = new MCPolynom(param.mcExpressionEval, param.mcFct.fctStr, param.t.name);
                        if (!pl.isPolynom(true))
                            ret = MCZeroDetectionError.ERROR_NO_POLYNOM;
                        else
                        {
                            var udp = new MCPolynom.MCZeroDetectionParameters();
                            udp.getParamsForZeroDetection(mcOpt);
                            pz = pl.getNullstellen(out results, udp);
                            // Success needs both a zero result code and at least one root. The
                            // other codes are mapped by name onto this enum, and any unmapped code
                            // becomes ERROR_IN_CALCULATION.
                            if (pz == 0 && results?.Count > 0)
                            {
                                param.solution = new MCScalar[results.Count];
                                var j = 0;
                                foreach (var result in results)
                                {
                                    param.solution[j++] = result;
                                }
                                ret = MCZeroDetectionError.NO_ERROR;                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.MCEXPRESSION_NULL_PTR)
                            {
                                ret = MCZeroDetectionError.MCEXPRESSION_NULL_PTR;
                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.HAS_NOT_GANZZAHL_POWERS)
                            {
                                ret = MCZeroDetectionError.HAS_NOT_GANZZAHL_POWERS;
                            }

                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.HAS_NEGATIVE_POWER_ELEMENT)
                            {
                                ret = MCZeroDetectionError.HAS_NEGATIVE_POWER_ELEMENT;
                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.HAS_COMPLEX_COEFFICIENTS)
                            {
                                ret = MCZeroDetectionError.HAS_COMPLEX_COEFFICIENTS;
                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.HAS_COMPLEX_POWERS)
                            {
                                ret = MCZeroDetectionError.HAS_COMPLEX_POWERS;
                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.NO_SOLUTION)
                            {
                                ret = MCZeroDetectionError.NO_SOLUTION;
                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.RESULT_NOT_EXACT_YET)
                            {
                                ret = MCZeroDetectionError.SOLUTION_NOT_FOUND_YET;
                            }
                            else if (pz == MCPolynom.MCPolynomZeroDetectionError.ANY_SOLUTION)
                                ret = MCZeroDetectionError.ANY_SOLUTION;
                            else
                                ret = MCZeroDetectionError.ERROR_IN_CALCULATION;
                        }
                        break;
                }

                if (ret == MCZeroDetectionError.NO_ERROR)
                {
                    // For each solution the variable is set from it, which may be a complex root
                    // from Bairstow, and the function is evaluated. A non-scalar result ends the
                    // search with RESULT_NO_SCALAR, and the finally block still restores state.
                    param.fx0 = new MCScalar[param.solution.Length];
                    for (int i = 0; i < param.fx0.Length; i++)
                    {
                        param.t.getNumericValueFrom(param.solution[i]);
                        MCSymTab st = param.mcExpressionEval.eval(param.mcFct.fctStr);
                        if (!st.isScalar())
                            return MCZeroDetectionError.RESULT_NO_SCALAR;
                        param.fx0[i] = st.mcScalar;
                    }
                }

                // Step rows are also kept when the steps ran out, so a caller can see how far the
                // iteration got. On every other error param.data stays null.
                if (ret == MCZeroDetectionError.NO_ERROR || ret == MCZeroDetectionError.SOLUTION_NOT_FOUND_YET)
                {
                    if (dataList.Count > 0)
                    {
                        param.data = new MCScalar[dataList.Count][];
                        var i = 0;
                        foreach (var data in dataList)
                            param.data[i++] = data;
                    }
                }
            }
            finally
            {
                param.mcExpressionEval.exchangeScalars(param.t, t);
                param.t = t;
                mcOptCopy.copyTo(mcOpt);
            }
            return ret;
        }


        /// <summary>
        /// Find the root within the user-chosen interval by bisection. This means that this finds the argument value near which the function equals zero.
        /// </summary>
        public static MCZeroDetectionError doIntervallIteration(MCNumericZeroParameters param, List<MCScalar[]> dataList)
        {
            // Repeats the reset from getZeroIntersections, so a direct call starts from the same
            // state.
            param.solution = new MCScalar[] { new MCScalar(0.0) };
            param.data = null;

            if (param.mcExpressionEval == null)
                return MCZeroDetectionError.MCEXPRESSION_NULL_PTR;

            // Equal ends are rejected too, so the bracket must have a positive width.
            if (param.x1[1] <= param.x1[0])
                return MCZeroDetectionError.XEND_SMALLER_XSTART;

            // The prepared expression is stored back into param.mcFct, so the caller's function
            // object keeps the prepared form.
            param.mcFct.fctStr = MCExpression.prepareForProcessing(param.mcFct.fctStr);
            var ee = param.mcExpressionEval;

            var a = param.x1[0];
            var b = param.x1[1];
            var t = param.t;

            // Columns 0 and 1 hold the bracket ends, 3 and 4 their function values, and 2 and 5
            // the midpoint and its value. The midpoint columns of a row are filled by the next
            // loop pass.
            var dl = new MCScalar[Const_IntervallMethod_dataColumns];
            for (int i = 0; i < dl.Length; i++) dl[i] = null;


            t.d_value = a;
            var st1 = ee.eval(param.mcFct.fctStr);
            if (!st1.isRealScalar())
                return MCZeroDetectionError.RESULT_NOT_REAL;                                                    // Function value is not real
            dl[0] = new MCScalar(a);
            dl[3] = st1.mcScalar;
            if (MCScalar.abs(st1.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
            {
                // An end already within tolerance is returned at once, with its partly filled row
                // as the only step data.
                param.solution[0] = new MCScalar(a);
                dataList.Add(dl);
                return MCZeroDetectionError.NO_ERROR;
            }

            t.d_value = b;
            var st2 = ee.eval(param.mcFct.fctStr);
            if (!st2.isRealScalar())
                return MCZeroDetectionError.RESULT_NOT_REAL;                                                    // Function value is not real
            dl[1] = new MCScalar(b);
            dl[4] = st2.mcScalar;
            if (MCScalar.abs(st2.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
            {
                param.solution[0] = new MCScalar(b);
                dataList.Add(dl);
                return MCZeroDetectionError.NO_ERROR;
            }

            // Both end values are above tolerance here, so a positive product means no sign change
            // and no guaranteed zero inside the bracket.
            if (st1.mcScalar.d_value * st2.mcScalar.d_value > 0)                                           // if f(a) and f(b) have same signs, halving is not possible
                return MCZeroDetectionError.ERROR_INTERVALL;

            for (int i = 0; i < param.maxSteps; i++)
            {
                // Example with f(x) = x*x - 2 on [0, 2]: f(0) = -2 and f(2) = 2. The midpoint 1
                // gives f = -1, so fa3 = 2 and fb3 = -2, and the bracket becomes [1, 2].
                var x3 = (a + b) / 2;
                t.d_value = x3;

                var st3 = ee.eval(param.mcFct.fctStr);
                if (!st3.isRealScalar())
                    return MCZeroDetectionError.RESULT_NOT_REAL;                                                // Function value is not real
 
                dl[2] = new MCScalar(x3);
                dl[5] = st3.mcScalar;
                // The row is added before the tolerance check, so the step that hits a zero is
                // recorded.
                dataList.Add(dl);
                if (MCScalar.abs(st3.mcScalar) <= param.zeroFxTolerance)                                    // Is a zero already found?
                {
                    param.solution[0] = new MCScalar(x3);
                    return MCZeroDetectionError.NO_ERROR;
                }

                // Only the half whose end values differ in sign is kept. If neither product is
                // negative, the method stops with ERROR_IN_CALCULATION.
                var fa3 = st1.mcScalar.d_value * st3.mcScalar.d_value;                                       // Decide, which interval have be continued with.
                var fb3 = st3.mcScalar.d_value * st2.mcScalar.d_value;
                if (fa3 < 0)                                                                                // Zero might be between a and x3
                {
                    b = x3;
                    st2 = st3;
                }
                else if (fb3 < 0)                                                                           // Zero might be between x3 and b
                {
                    a = x3;
                    st1 = st3;
                }
                else
                    return MCZeroDetectionError.ERROR_IN_CALCULATION;                                       // There will not be a zero in any interval, so error.

                // A fresh row starts for the next step, so rows already in dataList are not
                // overwritten.
                dl = new MCScalar[Const_IntervallMethod_dataColumns];
                for (int i1 = 0; i1 < dl.Length; i1++) dl[i1] = null;

                dl[0] = new MCScalar(a);
                dl[3] = st1.mcScalar;
                dl[1] = new MCScalar(b);
                dl[4] = st2.mcScalar;

                // The test uses the new bracket ends. The answer is whichever end has the smaller
                // absolute function value, and the final row has no midpoint.
                if (MCVarious.deltaPrecision(a, b) < param.percentDelta / Const_deltaPercentageMaximum)    // Near enough with result?
                {
                    param.solution[0] = new MCScalar((MCScalar.abs(st1.mcScalar) < MCScalar.abs(st2.mcScalar) ? a : b));
                    dataList.Add(dl);
                    return MCZeroDetectionError.NO_ERROR;
                }
            }

            // All maxSteps bisections ran without meeting either test, and dataList still holds
            // every row.
            return MCZeroDetectionError.SOLUTION_NOT_FOUND_YET;
        }

        /// <summary>
        /// doRegulaFalsiIteration
        /// </summary>
        public static MCZeroDetectionError doRegulaFalsiIteration(MCNumericZeroParameters param, List<MCScalar[]> dataList)
        {
            // Uses the same checks, row layout and bracket update as doIntervallIteration; only
            // the way the new point is chosen differs.
            param.solution = new MCScalar[] { new MCScalar(0.0) };
            param.data = null;

            if (param.mcExpressionEval == null)
                return MCZeroDetectionError.MCEXPRESSION_NULL_PTR;

            if (param.x1[1] <= param.x1[0])
                return MCZeroDetectionError.XEND_SMALLER_XSTART;

            param.mcFct.fctStr = MCExpression.prepareForProcessing(param.mcFct.fctStr);
            var ee = param.mcExpressionEval;

            var a = param.x1[0];
            var b = param.x1[1];
            var t = param.t;

            var dl = new MCScalar[Const_IntervallMethod_dataColumns];
            for (int i = 0; i < dl.Length; i++) dl[i] = null;


            t.d_value = a;
            var st1 = ee.eval(param.mcFct.fctStr);
            if (!st1.isRealScalar())
                return MCZeroDetectionError.RESULT_NOT_REAL;                                                    // Function value is not real
            dl[0] = new MCScalar(a);
            dl[3] = st1.mcScalar;
            if (MCScalar.abs(st1.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
            {
                param.solution[0] = new MCScalar(a);
                dataList.Add(dl);
                return MCZeroDetectionError.NO_ERROR;
            }

            t.d_value = b;
            var st2 = ee.eval(param.mcFct.fctStr);
            if (!st2.isRealScalar())
                return MCZeroDetectionError.RESULT_NOT_REAL;                                                    // Function value is not real
            dl[1] = new MCScalar(b);
            dl[4] = st2.mcScalar;
            if (MCScalar.abs(st2.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
            {
                param.solution[0] = new MCScalar(b);
                dataList.Add(dl);
                return MCZeroDetectionError.NO_ERROR;
            }

            if (st1.mcScalar.d_value * st2.mcScalar.d_value > 0)                                           // if f(a) and f(b) have same signs, halving is not possible
                return MCZeroDetectionError.ERROR_INTERVALL;

            for (int i = 0; i < param.maxSteps; i++)
            {
                // c1 is where the straight line through (a, f(a)) and (b, f(b)) crosses zero. The
                // bracket keeps ends of opposite sign, so the denominator is nonzero. Example with
                // x*x - 2 on [0, 2]: c1 = 2 - 2*2/(2+2) = 1 and f(1) = -1, so the bracket becomes
                // [1, 2] and the next c1 = 2 - 2*1/3, about 1.333.
                var c1 = b - st2.mcScalar.d_value * (b - a) / (st2.mcScalar.d_value - st1.mcScalar.d_value);
                t.d_value = c1;

                var st3 = ee.eval(param.mcFct.fctStr);
                if (!st3.isRealScalar())
                    return MCZeroDetectionError.RESULT_NOT_REAL;                                                // Function value is not real
                dl[2] = new MCScalar(c1);
                dl[5] = st3.mcScalar;
                dataList.Add(dl);
                if (MCScalar.abs(st3.mcScalar) <= param.zeroFxTolerance)                                    // Is a zero already found?
                {
                    param.solution[0] = new MCScalar(c1);
                    return MCZeroDetectionError.NO_ERROR;
                }

                var fa3 = st1.mcScalar.d_value * st3.mcScalar.d_value;                                       // Decide, which interval have be continued with.
                var fb3 = st3.mcScalar.d_value * st2.mcScalar.d_value;
                if (fa3 < 0)                                                                    // Zero might be between a and c1
                {
                    b = c1;
                    st2 = st3;
                }
                else if (fb3 < 0)                                                                    // Zero might be between c1 and b
                {
                    a = c1;
                    st1 = st3;
                }
                else
                    return MCZeroDetectionError.ERROR_IN_CALCULATION;                                       // There will not be a zero in any interval, so error.

                dl = new MCScalar[Const_IntervallMethod_dataColumns];
                for (int i1 = 0; i1 < dl.Length; i1++) dl[i1] = null;

                dl[0] = new MCScalar(a);
                dl[1] = new MCScalar(b);
                dl[3] = st1.mcScalar;
                dl[4] = st2.mcScalar;

                // One end can stay fixed over many steps, so the bracket may not shrink below the
                // threshold. The loop then ends through the function tolerance or when the steps
                // run out.
                if (MCVarious.deltaPrecision(a, b) < param.percentDelta / Const_deltaPercentageMaximum)    // Near enough with result?
                {
                    param.solution[0] = new MCScalar(MCScalar.abs(st1.mcScalar) < MCScalar.abs(st2.mcScalar) ? a : b);
                    dataList.Add(dl);
                    return MCZeroDetectionError.NO_ERROR;
                }
            }

            return MCZeroDetectionError.SOLUTION_NOT_FOUND_YET;
        }

        /// <summary>
        /// doSecantIteration
        /// </summary>
        public static MCZeroDetectionError doSecantIteration(MCNumericZeroParameters param, List<MCScalar[]> dataList)
        {
            param.solution = new MCScalar[] { new MCScalar(0.0) };
            param.data = null;

            if (param.mcExpressionEval == null)
                return MCZeroDetectionError.MCEXPRESSION_NULL_PTR;

            // The two start values need not bracket a zero, since no sign check follows, but they
            // must still be given in increasing order.
            if (param.x1[1] <= param.x1[0])
                return MCZeroDetectionError.XEND_SMALLER_XSTART;

            param.mcFct.fctStr = MCExpression.prepareForProcessing(param.mcFct.fctStr);
            var ee = param.mcExpressionEval;

            var a = param.x1[0];
            var b = param.x1[1];
            var t = param.t;

            var dl = new MCScalar[Const_SecantMethod_dataColumns];
            for (int i = 0; i < dl.Length; i++) dl[i] = null;

            t.d_value = a;
            var st1 = ee.eval(param.mcFct.fctStr);
            if (!st1.isRealScalar())
                return MCZeroDetectionError.RESULT_NOT_REAL;                                                    // Function value is not real
            dl[0] = new MCScalar(a);
            dl[1] = st1.mcScalar;
            // Each evaluated point gets its own two-column row, including both start values.
            dataList.Add(dl);
            if (MCScalar.abs(st1.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
            {
                param.solution[0] = new MCScalar(a);
                return MCZeroDetectionError.NO_ERROR;
            }

            dl = new MCScalar[Const_SecantMethod_dataColumns];
            for (int i = 0; i < dl.Length; i++) dl[i] = null;

            t.d_value = b;
            var st2 = ee.eval(param.mcFct.fctStr);
            if (!st2.isRealScalar())
                return MCZeroDetectionError.RESULT_NOT_REAL;                                                    // Function value is not real
            dl[0] = new MCScalar(b);
            dl[1] = st2.mcScalar;
            dataList.Add(dl);
            if (MCScalar.abs(st2.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
            {
                param.solution[0] = new MCScalar(b);
                return MCZeroDetectionError.NO_ERROR;
            }

            for (int i = 0; i < param.maxSteps; i++)
            {
                // Secant step through the two most recent points. Example with x*x - 2 from 0 and
                // 2: d = 1. Then from 2 and 1, with f = 2 and -1, d = 1 - (-1)(-1)/(-3), about
                // 1.333.
                var d = b - st2.mcScalar.d_value * (b - a) / (st2.mcScalar.d_value - st1.mcScalar.d_value);

                dl = new MCScalar[Const_SecantMethod_dataColumns];
                for (int i1 = 0; i1 < dl.Length; i1++) dl[i1] = null;

                t.d_value = d;
                var st = ee.eval(param.mcFct.fctStr);
                if (!st.isRealScalar())
                    return MCZeroDetectionError.RESULT_NOT_REAL;                                                // Function value is not real

                dl[0] = new MCScalar(d);
                dl[1] = st.mcScalar;
                dataList.Add(dl);
                if (MCScalar.abs(st.mcScalar) <= param.zeroFxTolerance)                                     // Is a zero already found?
                {
                    param.solution[0] = new MCScalar(d);
                    return MCZeroDetectionError.NO_ERROR;
                }

                // The oldest point is dropped. Unlike in the bracket methods, the two kept points
                // may have the same sign.
                a = b;
                b = d;
                st1 = st2;
                st2 = st;

                if (MCVarious.deltaPrecision(a, b) < param.percentDelta / Const_deltaPercentageMaximum)    // Near enough with result?
                {
                    // Of the last two points, the one with the smaller absolute function value is
                    // returned. No row is added here, since both points are already recorded.
                    param.solution[0] = new MCScalar((MCScalar.abs(st1.mcScalar) < MCScalar.abs(st2.mcScalar) ? a : b));
                    return MCZeroDetectionError.NO_ERROR;
                }
            }

            return MCZeroDetectionError.SOLUTION_NOT_FOUND_YET;
        }

        /// <summary>
        /// doNewtonIteration
        /// </summary>
        public static MCZeroDetectionError doNewtonIteration(MCNumericZeroParameters param, List<MCScalar[]> dataList)
        {
            param.solution = new MCScalar[] { new MCScalar(0.0) };
            param.data = null;

            if (param.mcExpressionEval == null)
                return MCZeroDetectionError.MCEXPRESSION_NULL_PTR;

            param.mcFct.fctStr = MCExpression.prepareForProcessing(param.mcFct.fctStr);
            var ee = param.mcExpressionEval;

            // Only x1[0] is read as the start point. No interval check is made for this method.
            var x0 = param.x1[0];
            var t = param.t;

            var der = new MCExpressionDerivative(ee);
            // The derivative is built symbolically with respect to the variable's name. Anything
            // other than a string result counts as ERROR_IN_DERIVATIVE.
            var der1 = der.derive(param.mcFct, t.name, plausibility: true, initialCheck: true);
            if (der1?.isString() != true)
                return MCZeroDetectionError.ERROR_IN_DERIVATIVE;

            // The derivative is evaluated through the same evaluator and variable, so it is taken
            // at the current x0.
            var fd = new MCFct("dfdx", der1.str);

            var dl = new MCScalar[Const_NewtonsMethod_dataColumns];
            for (int i = 0; i < dl.Length; i++)
                dl[i] = null;

            for (int i = 0; i < param.maxSteps; i++)
            {
                t.d_value = x0;

                var st1 = ee.eval(param.mcFct.fctStr);
                if (!st1.isRealScalar())
                    return MCZeroDetectionError.RESULT_NOT_REAL;

                dl[0] = new MCScalar(x0);
                dl[1] = st1.mcScalar;
                if (MCScalar.abs(st1.mcScalar) <= param.zeroFxTolerance)                                        // Is a zero already found?
                {
                    param.solution[0] = new MCScalar(x0);
                    dataList.Add(dl);
                    return MCZeroDetectionError.NO_ERROR;
                }

                var st2 = ee.eval(fd.fctStr);
                if (!st2.isRealScalar())
                    return MCZeroDetectionError.RESULT_NOT_REAL;
                
                dl[2] = st2.mcScalar;
                // The row of x, f(x) and f'(x) is stored before the step is taken.
                dataList.Add(dl);

                dl = new MCScalar[Const_NewtonsMethod_dataColumns];
                for (int i1 = 0; i1 < dl.Length; i1++) dl[i1] = null;

                // Newton step. Example with x*x - 2 from x0 = 1: f = -1 and f' = 2, so newX0 =
                // 1.5. Next, f = 0.25 and f' = 3, giving about 1.4167.
                var newX0 = x0 - st1.mcScalar.d_value / st2.mcScalar.d_value;

                if (MCVarious.deltaPrecision(x0, newX0) < param.percentDelta / Const_deltaPercentageMaximum)    // Near enough with result?
                {
                    // The accepted value is the new point, which is not evaluated. Its row holds
                    // only x, with the f and f' columns left null.
                    param.solution[0] = new MCScalar(newX0);

                    dl[0] = new MCScalar(newX0);
                    dataList.Add(dl);
                    return MCZeroDetectionError.NO_ERROR;
                }

                x0 = newX0;
            }

            return MCZeroDetectionError.SOLUTION_NOT_FOUND_YET;
        }

        /// <summary>
        /// doBairstowIteration
        /// </summary>
        public static MCZeroDetectionError doBairstowIteration(MCNumericZeroParameters param, List<MCScalar[]> dataList)
        {
            // Two entries, for the pair of roots of the quadratic factor that the steps refine.
            param.solution = new MCScalar[] { new MCScalar(0.0), new MCScalar(0.0) };
            param.data = null;

            if (param.mcExpressionEval == null)
                return MCZeroDetectionError.MCEXPRESSION_NULL_PTR;

            param.mcFct.fctStr = MCExpression.prepareForProcessing(param.mcFct.fctStr);
            var ee = param.mcExpressionEval;

            var t = param.t;

            var poly = new MCPolynom(ee, param.mcFct.fctStr, t.name);
            if (!poly.isPolynom(true))
                return MCZeroDetectionError.ERROR_NO_POLYNOM;

            if (!poly.hasGanzZahlPowers())
                return MCZeroDetectionError.HAS_NOT_GANZZAHL_POWERS;

            // Only the power of the last element is tested for being negative.
            if (poly.elements.Last().power.d_value < 0.0)
                return MCZeroDetectionError.HAS_NEGATIVE_POWER_ELEMENT;

            // For a single element, power 0 gives NO_SOLUTION and any other power gives
            // TRIVIAL_SOLUTIONS_ZERO, so no iteration runs.
            if (poly.elements.Count == 1)
            {
                if (poly.elements[0].power.d_value == 0.0)
                    return MCZeroDetectionError.NO_SOLUTION;
                else
                    return MCZeroDetectionError.TRIVIAL_SOLUTIONS_ZERO;
            }

            if (poly.hasComplexCoefficients)
                return MCZeroDetectionError.HAS_COMPLEX_COEFFICIENTS;

            if (poly.getDoubleArrayOfPolynom(out double[] a) != MCPolynom.MCPolynomOperationError.NO_ERROR)
                return MCZeroDetectionError.ERROR_IN_CONVERSION_TO_ARRAY;

            // At least four coefficients are needed, because the correction step reads c[n-3] with
            // n = a.Length - 1, which requires n >= 3.
            if (a.Length <= 3)
                return MCZeroDetectionError.HIGHEST_POWER_TOO_SMALL;

            // x1[0] and x1[1] serve as the initial p and q of the quadratic factor z*z - p*z - q.
            var p = param.x1[0];
            var q = param.x1[1];
            var b = new double[a.Length];

            var rv = doBairstowSteps(param, a, b, ref p, ref q, dataList);
            if (rv == MCZeroDetectionError.NO_ERROR && dataList.Count > 0)
            {
                // The roots come from the last step row. Its p and q were not corrected after the
                // convergence test passed, so the roots belong to the accepted factor.
                param.solution[0] = dataList.Last()[2];
                param.solution[1] = dataList.Last()[3];
            }

            return rv;
        }

        /// <summary>
        /// Refines p and q in place by Newton steps on the remainder of dividing a by z*z - p*z -
        /// q, with a[0] as the leading coefficient. b is refilled on each step with the quotient
        /// and remainder of that division.
        /// </summary>
        private static MCZeroDetectionError doBairstowSteps(MCNumericZeroParameters param, double[] a, double[] b, ref double p, ref double q, List<MCScalar[]> dataList)
        {
            int n = a.Length - 1;

            var c = new double[a.Length - 1];

            for (int i = 0; i < param.maxSteps; i++)
            {
                // Synthetic division: b[k] = a[k] + p*b[k-1] + q*b[k-2], so b[n-1] and b[n] form
                // the remainder.
                b[0] = a[0];
                b[1] = a[1] + p * b[0];

                for (int k = 2; k < a.Length; k++)
                {
                    b[k] = a[k] + q * b[k - 2] + p * b[k - 1];
                }

                var dl = new MCScalar[Const_BairstowMethod_dataColumns];
                for (int i1 = 0; i1 < dl.Length; i1++) dl[i1] = null;

                // The row stores p and q as they were at the start of this step, followed by the
                // two roots and the function values at them.
                dl[0] = new MCScalar(p);
                dl[1] = new MCScalar(q);

                /* Krit1: roots of the quadratic factor, conjugated complex if h < 0 */
                double h = p * p / 4 + q;
                // The roots of z*z - p*z - q are p/2 ± sqrt(h) with h = p*p/4 + q. Example: p = 3,
                // q = -2 gives h = 0.25 and roots 1 and 2, while p = 0, q = -1 gives h = -1 and
                // roots -i and i.
                double h1 = p / 2;
                if (h < 0)
                {
                    dl[2] = new MCScalar(h1 - new Complex(0, Math.Sqrt(-h)));
                    dl[3] = new MCScalar(h1 + new Complex(0, Math.Sqrt(-h)));
                }
                else
                {
                    dl[2] = new MCScalar(h1 - Math.Sqrt(h));
                    dl[3] = new MCScalar(h1 + Math.Sqrt(h));
                }
                // The function is evaluated at each root, which may be complex, so only a scalar
                // result is required, not a real one.
                param.t.getNumericValueFrom(dl[2]);
                var s1 = param.mcExpressionEval.eval(param.mcFct.fctStr);
                if (!s1.isScalar())
                    return MCZeroDetectionError.RESULT_NO_SCALAR;
                dl[4] = s1.mcScalar;

                param.t.getNumericValueFrom(dl[3]);
                var s2 = param.mcExpressionEval.eval(param.mcFct.fctStr);
                if (!s2.isScalar())
                    return MCZeroDetectionError.RESULT_NO_SCALAR;
                dl[5] = s2.mcScalar;

                // The row is added before the convergence test, so on success the last row holds
                // the accepted roots.
                dataList.Add(dl);


                /* Krit2 = krit3 of Abramowitz: If the value of b[n-1] and b[n] are both sufficiently small, then the polynomial z^2 - pz - q is assumed to be a factor of the given polynomial. The roots of this factor are accepted as roots of the given polynomial */
                if (Math.Abs(b[n - 1]) + Math.Abs(b[n]) <= param.zeroFxTolerance * (Math.Abs(a[n - 1]) + Math.Abs(a[n])))
                {
                    // The test is relative to the last two coefficients of a. If both are zero,
                    // only an exactly zero remainder passes.
                    return MCZeroDetectionError.NO_ERROR;
                }

                // Second division of b by the same factor. The c values supply the partial
                // derivatives of the remainder with respect to p and q.
                c[0] = b[0];

                c[1] = b[1] + p * c[0];

                for (int k = 2; k < c.Length; k++)
                {
                    c[k] = b[k] + q * c[k - 2] + p * c[k - 1];
                }

                // delta is the determinant of the 2x2 system for the corrections. If it is zero,
                // the system has no unique solution and the search stops.
                var delta = c[n - 2] * c[n - 2] - c[n - 1] * c[n - 3];

                if (delta == 0)
                {
                    return MCZeroDetectionError.ERROR_SINGULARITY;
                }

                // Cramer's rule gives the corrections d and e, which are added to p and q and
                // passed back to the caller through the ref parameters.
                var d = (b[n] * c[n - 3] - b[n - 1] * c[n - 2]) / delta;
                var e = (b[n - 1] * c[n - 1] - b[n] * c[n - 2]) / delta;

                p = p + d;
                q = q + e;
            }

            // Number of iterations exceeded
            return MCZeroDetectionError.SOLUTION_NOT_FOUND_YET;
        }
    }
}
