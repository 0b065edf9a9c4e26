/*
 * Computes numeric derivatives of order 0 to 5 by central finite differences. It evaluates an
 * expression string repeatedly through MCExpressionEval while a working copy of the
 * differentiation variable is shifted by the step h. The matrix overload walks every element, puts
 * the element's text into mcParameters.mcFct and calls the scalar overload, so one parameters
 * object is changed and shared across all element calls. The scalar overload checks the order, the
 * function and the variable, then picks one formula by n. Its finally block hands the original
 * variable scalars back to the evaluator, even when an evaluation throws.
 */
using System;

namespace SelvaVel
{
  /// <summary>
  /// numerische Derivation
  /// </summary>
    public class MCDerivative
    {
        /// <summary>
        /// Negative values mark non-error states, zero is success and positive values are
        /// validation failures. The methods here return only NO_ERROR, MATRIX_NULL_ERROR,
        /// ORDER_OF_DERIVATIVE_ERROR, FUNCTION_NULL_ERROR and VARIABLE_NOT_REAL_ERROR, and they
        /// report evaluation failures by throwing.
        /// </summary>
        public enum MCDerivativeReturnCode 
        { 
            EXCEPTION = -3,
            CANCELLED_BY_USER = -2,  
            UNDEF = -1, 
            NO_ERROR = 0, 
            FUNCTION_NULL_ERROR = 1,  
            MATRIX_NULL_ERROR = 2,
            ORDER_OF_DERIVATIVE_ERROR = 3, 
            VARIABLE_NOT_REAL_ERROR = 4,

            ENDING_CODE = 999
        }        

        public const int Const_FunctionDataIndex = 1;

        public const double log_Tolerance = 0.000001;


          // = (n Ableitung nach seiner Variable)
        private const int Const_minOrderOfDerivative = 0;
        /// <summary>
        /// Inclusive bounds checked against mcParameters.n; orders 3 to 5 use the general formula,
        /// which needs n + 1 evaluations, so raising the maximum adds evaluations and enlarges the
        /// T array.
        /// </summary>
        private const int Const_maxOrderOfDerivative = 5;


        /// <summary>
        /// Differentiates each element of mcParameters.mcMat separately and returns a new matrix
        /// with the same shape and 3D-vector flag; a zero-sized matrix yields an empty result with
        /// NO_ERROR. A failing element throws instead of returning its code, so the caller gets
        /// either a complete matrix or an exception.
        /// </summary>
        public static MCDerivativeReturnCode doNumericDerivativeCalculation(MCExpressionEval mcExpressionEval, MCNumericDerivativeParameters mcParameters,
                                                                             out MCMat result)
        {
            MCDerivativeReturnCode rc = MCDerivativeReturnCode.NO_ERROR;

            MCMat M = mcParameters.mcMat;

            // A null matrix returns early with result set to null, because the out parameter must
            // be assigned before returning.
            if (M == null)
            {
                result = null;
                rc = MCDerivativeReturnCode.MATRIX_NULL_ERROR;
                return rc;
            }

            result = new MCMat("Derivative", M.rows, M.columns, M.is3dVector);;
  
            for (int i = 0; i < result.rows; i++)
            {
                // Each element's expression text, taken at high precision so it is not
                // reformatted, replaces mcParameters.mcFct before the scalar call; after the loop
                // mcFct still holds the last element's function.
                for (int j = 0; j < result.columns; j++)       
                {
                 // New function            
                    mcParameters.mcFct = new MCFct("MatElement", M.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH));    // suppress EPS formatting
                    MCScalar res;

                    rc = doNumericDerivativeCalculation(mcExpressionEval, mcParameters, out res);
                    // Any non-success code becomes an exception whose message gives 1-based
                    // indices, so element m[0, 1] is reported as [1 , 2], and the element text is
                    // cut to 64 characters by limitedOnEPSL.
                    if (rc != MCDerivativeReturnCode.NO_ERROR)
                    {
                        throw new Exception("Bei der Berechnung des numerischen Differentials der Matrix [" + M.name
                            + "] ist bei Element [" + (i + 1).ToString() + " , " + (j + 1).ToString() + "]=["
                            + MCExpression.limitedOnEPSL(M.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH), 64)          // EPS-Strings are limited
                            + "] ein Fehler aufgetreten!\r\n\r\nrc=[" + rc.ToString() + "]\r\n");
                    }
                 // store result of element calculation
                    result.m[i, j] = res;
                }
            }

            // Reached only when every element succeeded, so rc is NO_ERROR here.
            return rc;
         } 

        /// <summary>
        /// Berechnung des n-ten numerischen Differentials (Ableitung) einer Funktion
        /// 
        /// n - Ordnung der Ableitung          
        /// 
        /// h - Schrittweite bei numerischer Ableitung
        /// </summary>
        public static MCDerivativeReturnCode doNumericDerivativeCalculation(MCExpressionEval mcExpressionEval, MCNumericDerivativeParameters mcParameters,
                                                                             out MCScalar result)
        {
            // rc stays NO_ERROR on every path that finishes normally; validation failures return
            // their own code early and evaluation failures throw.
            MCDerivativeReturnCode rc = MCDerivativeReturnCode.NO_ERROR;

            // Starting at zero matters for n > 2, where the weighted terms are added onto this
            // value; it is also what the caller receives when a check fails.
            result = new MCScalar(0.0);

            // Checks run in this order, so an out-of-range n is reported even when the function is
            // also null. All three checks come before any exchange, so nothing has to be restored
            // on these returns.
            if (mcParameters.n < Const_minOrderOfDerivative || mcParameters.n > Const_maxOrderOfDerivative)
            {
                return MCDerivativeReturnCode.ORDER_OF_DERIVATIVE_ERROR;
            }

            if (mcParameters.mcFct == null)
            {
                return MCDerivativeReturnCode.FUNCTION_NULL_ERROR;
            }

            if (mcParameters.m[0] == null || mcParameters.m[0].diffVarScalar?.isReal() != true)
            {
                return MCDerivativeReturnCode.VARIABLE_NOT_REAL_ERROR;
            }

            // Slot 0 holds the working copy for m[0]'s variable and slot 1 the copy for m[1]'s.
            // The finally block restores only the slots that were filled, so n == 0 leaves the
            // evaluator's variables untouched.
            MCScalar[] exchangeScalar = new MCScalar[2];
            MCScalar[] originalScalarValue = new MCScalar[2];

            try
            {

                // n == 2 with two set variables whose names differ gives the mixed partial
                // derivative. Otherwise the single-variable second-order formula is used, which
                // includes the cases where hasEqualVarNames is true or the second variable is
                // missing.
                if (mcParameters.n == 2)
                {
             // partielle Ableitung ?            

                    if (mcParameters.m[0]?.diffVarScalar != null
                        && mcParameters.m[1]?.diffVarScalar != null
                        && !mcParameters.hasEqualVarNames())
                    {
                        // The second variable's realness is checked only here; returning inside
                        // try does no harm because neither slot is filled yet.
                        if (mcParameters.m[1]?.diffVarScalar?.isReal() != true)
                        {
                            return MCDerivativeReturnCode.VARIABLE_NOT_REAL_ERROR;
                        }

                        MCSymTab r = null;
                        double ha, hb;
                        MCScalar[,] Z = new MCScalar[2, 2];

                        // Each variable's scalar is exchanged in the evaluator for a copy, so the
                        // shifts below change only the copy's d_value while originalScalarValue
                        // keeps the starting values.
                        exchangeScalar[0] = new MCScalar(mcParameters.m[0].diffVarScalar);
                        exchangeScalar[1] = new MCScalar(mcParameters.m[1].diffVarScalar);

                        mcExpressionEval.exchangeScalars(mcParameters.m[0].diffVarScalar, exchangeScalar[0]);
                        mcExpressionEval.exchangeScalars(mcParameters.m[1].diffVarScalar, exchangeScalar[1]);

                        ha = mcParameters.m[0].h;
                        hb = mcParameters.m[1].h;

                        originalScalarValue[0] = exchangeScalar[0].getCopy();
                        originalScalarValue[1] = exchangeScalar[1].getCopy();

                        // The four corner points are evaluated in this order: Z[0,0] at (x-ha,
                        // y-hb), Z[1,1] at (x+ha, y+hb), Z[0,1] at (x-ha, y+hb) and Z[1,0] at
                        // (x+ha, y-hb).
                        exchangeScalar[0].d_value = originalScalarValue[0].d_value - ha;
                        exchangeScalar[1].d_value = originalScalarValue[1].d_value - hb;

                        // Evaluation runs one level deeper than the caller's level. A non-scalar
                        // result aborts with an exception, and the finally block still restores
                        // the variables.
                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        Z[0, 0] = r.mcScalar;

                        exchangeScalar[0].d_value = originalScalarValue[0].d_value + ha;
                        exchangeScalar[1].d_value = originalScalarValue[1].d_value + hb;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        Z[1, 1] = r.mcScalar;

                        exchangeScalar[0].d_value = originalScalarValue[0].d_value - ha;
                        exchangeScalar[1].d_value = originalScalarValue[1].d_value + hb;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        Z[0, 1] = r.mcScalar;

                        exchangeScalar[0].d_value = originalScalarValue[0].d_value + ha;
                        exchangeScalar[1].d_value = originalScalarValue[1].d_value - hb;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        Z[1, 0] = r.mcScalar;

                        // Central mixed difference. Example for f = x*y at x = 1, y = 2, ha = hb =
                        // 0.1: Z[0,0] = 1.71, Z[0,1] = 1.89, Z[1,0] = 2.09 and Z[1,1] = 2.31,
                        // giving 0.04 / 0.04 = 1.
                        result = (Z[0, 0] - Z[0, 1] - Z[1, 0] + Z[1, 1]) / new MCScalar(4.0 * ha * hb);              // Z[0,0]...

             // Andere Ableitung
                    }
                    else
                    {
                      // 2.Ordnung

                        MCSymTab r = null;
                        double h;
                        MCScalar[] V = new MCScalar[3];

                        exchangeScalar[0] = new MCScalar(mcParameters.m[0].diffVarScalar);

                        mcExpressionEval.exchangeScalars(mcParameters.m[0].diffVarScalar, exchangeScalar[0]);
                        h = mcParameters.m[0].h;

                        originalScalarValue[0] = exchangeScalar[0].getCopy();

                        // Three points x-h, x and x+h are used; the middle evaluation first sets
                        // d_value back to the original value.
                        exchangeScalar[0].d_value = originalScalarValue[0].d_value - h;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        V[0] = r.mcScalar;

                        exchangeScalar[0].d_value = originalScalarValue[0].d_value;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        V[1] = r.mcScalar;

                        exchangeScalar[0].d_value = originalScalarValue[0].d_value + h;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        V[2] = r.mcScalar;

                        // Second difference (f(x-h) - 2 f(x) + f(x+h)) / h². Example for f = x², x
                        // = 3, h = 0.1: (8.41 - 18 + 9.61) / 0.01 = 2.
                        result = (V[0] - new MCScalar(2.0) * V[1] + V[2]) / new MCScalar(h * h);

                    }
                }
                else
                {

                    if (mcParameters.n == 1)
                    {
               // 1.Ordnung

                        MCSymTab r = null;
                        double h;
                        MCScalar[] V = new MCScalar[2];

                        exchangeScalar[0] = new MCScalar(mcParameters.m[0].diffVarScalar);

                        mcExpressionEval.exchangeScalars(mcParameters.m[0].diffVarScalar, exchangeScalar[0]);

                        h = mcParameters.m[0].h;

                        originalScalarValue[0] = exchangeScalar[0].getCopy();

                        // Only x-h and x+h are evaluated, because the central first difference
                        // does not use f(x).
                        exchangeScalar[0].d_value = originalScalarValue[0].d_value - h;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        V[0] = r.mcScalar;

                        exchangeScalar[0].d_value = originalScalarValue[0].d_value + h;

                        r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                        if (!r.isScalar())
                        {
                            throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                        }

                        V[1] = r.mcScalar;

                        // Example for f = x², x = 3, h = 0.1: (9.61 - 8.41) / 0.2 = 6, the exact
                        // slope.
                        result = (V[1] - V[0]) / new MCScalar(2.0 * h);
                    }
                    else
                    {
                        // Only orders 3 to 5 reach this branch, because the range check has
                        // already rejected anything above the maximum.
                        if (mcParameters.n > 2)
                        {
                     // Ordnung n

                            int n = mcParameters.n;
                            MCSymTab r = null;
                            double h;
                            // Holds n + 1 sample values at points spaced h apart and symmetric
                            // around x.
                            MCScalar[] T = new MCScalar[n + 1];

                            exchangeScalar[0] = new MCScalar(mcParameters.m[0].diffVarScalar);

                            mcExpressionEval.exchangeScalars(mcParameters.m[0].diffVarScalar, exchangeScalar[0]);

                            h = mcParameters.m[0].h;

                            originalScalarValue[0] = exchangeScalar[0].getCopy();

                            for (int k = 0; k < T.Length; k++)
                            {
                                // The offset (n - 2k)·h/2 runs from +n·h/2 down to -n·h/2. For n =
                                // 3 the points are x+1.5h, x+0.5h, x-0.5h and x-1.5h; an even n
                                // puts one point exactly on x.
                                exchangeScalar[0].d_value = originalScalarValue[0].d_value + (n - 2 * k) * h / 2.0;

                                r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                                if (!r.isScalar())
                                {
                                    throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                                }

                                // T is filled from its top index down, so T[0] holds the leftmost
                                // point. Each term is weighted by MCProduct.nOverk(n, n - k), and
                                // its sign alternates, starting positive with the rightmost point.
                                T[n - k] = r.mcScalar;
                                MCScalar bc = new MCScalar(MCProduct.nOverk(n, n - k));

                                if (k % 2 == 0)
                                {
                                    result = result + bc * T[n - k];
                                }
                                else
                                {
                                    result = result - bc * T[n - k];
                                }
                            }

                            // Dividing by h^n completes the n-th difference quotient. A small h
                            // makes this divisor tiny; for example, h = 0.01 and n = 5 give 1e-10.
                            result = result / new MCScalar(System.Math.Pow(h, (double)n));
                        }
                        else
                        {
                            // Order 0 evaluates the function at the variable's current value
                            // without any exchange, so the finally block has nothing to restore.
                            if (mcParameters.n == 0)
                            {
                         // Funktion
                                MCSymTab r = mcExpressionEval.eval(mcParameters.mcFct.fctStr, mcParameters.level + 1);

                                if (!r.isScalar())
                                {
                                    throw new Exception("Ergebnis der Berechnung ist kein Skalar! Das numerische Differential kann " + "nicht berechnet werden!");
                                }

                                result = r.mcScalar;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on normal completion, on early return and on exceptions, and calls
                // exchangeScalars with the arguments reversed so that the evaluator goes back to
                // the caller's variable scalars.
                if (exchangeScalar[0] != null)
                {
                    mcExpressionEval.exchangeScalars(exchangeScalar[0], mcParameters.m[0].diffVarScalar);
                }

                if (exchangeScalar[1] != null)
                {
                    mcExpressionEval.exchangeScalars(exchangeScalar[1], mcParameters.m[1].diffVarScalar);
                }
            }

            // Reached only after a formula has completed, so the value returned is NO_ERROR.
            return rc;
        }
    }
}
