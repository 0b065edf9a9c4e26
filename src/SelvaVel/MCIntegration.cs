/*
 * Integrates a scalar- or vector-valued function of one variable over [a, b], either numerically
 * or symbolically. For the fixed-grid methods, doNumericIntegration calls three methods in order.
 * allocateDataArrayAndResult learns the result shape from one evaluation,
 * calcIntegrationBasePoints fills an (n+1)×2 table of (x, f(x)) for each vector row, and
 * applyIntegrationMethodToData sums that table. The adaptive method first computes an 8-interval
 * Simpson result as a reference, then bisects recursively through calcAdaptiveMethod and sorts the
 * points it collected. Each numeric path swaps the integration variable in the evaluator for an
 * intermediate scalar and swaps it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SelvaVel
{
    public static class MCIntegration
    {
        /// <summary>
        /// The sign of a code groups it. Negative codes are cancel, exception and undefined, and 0
        /// is success. The numeric errors count up from 1, so CORRESPONDING_DATA_ERROR is 1 and
        /// BOUNDARY_NAN_ERROR is 9. The symbolic errors start again at 101.
        /// </summary>
        public enum MCIntegrationReturnCode
        {
            CANCELLED_BY_USER = -3,
            EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR = 0,
            CORRESPONDING_DATA_ERROR,
            DIMENSION_ERROR,
            NR_OF_INTERVALS_ERROR,
            MAXIMUM_INTERVALS_REACHED_ERROR,
            UNKNOWN_METHOD_ERROR,
            NO_INTERVAL_ERROR,
            CONTAINING_ILLEGAL_FCT_ERROR,
            BOUNDARY_INFINITY_ERROR,
            BOUNDARY_NAN_ERROR,
            #region Symbolische Algorithmen der Integration
            PARTIALLY_OR_COMPLETELY_NO_SOLUTION = 101,
            SOLUTION_NO_REAL_SCALAR,
            VALUE_NOT_VALID,
            #endregion
            ENDING_CODE = 999
        }

        /// <summary>
        /// In each data row, column 0 holds x and column Const_FunctionDataIndex (1) holds f(x),
        /// which gives Const_startNrOfDataRowColumns = 2 columns. Several methods redeclare local
        /// constants with these names and values, and those locals shadow these fields.
        /// </summary>
        private const int Const_FunctionDataIndex = 1;
        private const int Const_startNrOfDataRowColumns = 2;
        /// <summary>
        /// Romberg uses this tolerance to decide whether log2(n) + 1 is close enough to a whole
        /// number, that is, whether n is a power of two.
        /// </summary>
        public const double log_Tolerance = 1e-6;

        /// <summary>
        /// Recursive adaptive Simpson step on one interval that all vector rows share. For each
        /// row, fx[row] holds the left point as (x, f) in row 0 and the right point in row 1.
        /// isDone marks rows that are already accepted, and result receives each row's integral. Is
        /// is the reference integral used in the acceptance test, and fList collects every sampled
        /// (x, f) pair. The method returns NO_ERROR, or the first non-success code produced by
        /// itself or a child call, in which case the partial sums are not combined.
        /// </summary>
        public static MCIntegrationReturnCode calcAdaptiveMethod(MCExpressionEval mcExpressionEval,
                                                                MCIntegrationParameters mcIntPara,
                                                                List<double[]>[] fList,
                                                                double[][,] fx,
                                                                bool[] isDone,
                                                                MCMat result,
                                                                MCMat Is,
                                                                int currentDepth)
        {
            MCIntegrationReturnCode mrc = MCIntegrationReturnCode.NO_ERROR;
            MCSymTab mcSymRes = null;
            string eV = string.Empty;

            double[][] arrfx_0 = null;

            // The interval width is read from row 0 only, because all rows share the same x
            // endpoints. The splitting code therefore updates row 0 even after that row is done.
            double dH = fx[0][1, 0] - fx[0][0, 0];
            // A 3d vector always counts as 3 rows, whatever Is.rows reports.
            int rows = (Is.is3dVector) ? 3 : Is.rows;
            arrfx_0 = new double[rows][];

            // die Funktion auszuwerten ist unsinnig, wenn das zu integrierende Intervall verschwindet
            if (dH == 0.0)
            {
                // With zero width, the method evaluates nothing and touches no row, so result
                // keeps the values the caller filled it with.
                return MCIntegrationReturnCode.NO_ERROR;
            }

            // die erlaubte Intervalltiefe wird maximal erreicht
            if (currentDepth > mcIntPara.maxDepth)
            {
                // The top call runs at depth 1, and a call at depth d covers (b−a)/2^(d−1). With
                // maxDepth = 3, the call at depth 4 ends up here. Pending rows get a plain
                // trapezoid value, but the error code stops every parent from summing, and
                // doNumericIntegration turns that code into an exception.
                for (int zeile = 0; zeile < rows; zeile++)
                {
                    if (!isDone[zeile])
                    {
                        result.m[zeile, 0].d_value = dH * (fx[zeile][0, 1] + fx[zeile][1, 1]) / 2;
                        isDone[zeile] = true;
                    }
                }
                return MCIntegrationReturnCode.MAXIMUM_INTERVALS_REACHED_ERROR;
            }

            // die ersten Werte für a und b auf jeden Fall einmal ausrechnen
            if (fx[0][0, 0] == mcIntPara.a.d_value && fx[0][1, 0] == mcIntPara.b.d_value)
            {
                // Only the top-level call covers exactly [a, b], so the endpoints are evaluated
                // once. Deeper calls take their endpoint values from the parent through fx.
                MCScalar tempMCScalarValue = new MCScalar(mcIntPara.variable.name, 0, MCScalar.MCScalarType.INTERMEDIATE);
                tempMCScalarValue.copyTo(mcIntPara.variable);
                for (int xi = 0; xi <= 1; xi++)   // nr der x-Werte: 2 (für a und b)
                {
                    // xi = 0 gives a, and xi = 1 gives a + dH, which is b at the top level.
                    mcIntPara.variable.d_value = mcIntPara.a.d_value + (xi * dH);
                    mcSymRes = mcExpressionEval.eval(mcIntPara.mcFct, mcIntPara.level + currentDepth);
                    // Is fixes the expected shape. A scalar is only allowed when Is has one row,
                    // and a vector must have the same row count as Is.
                    if (mcSymRes.isScalar() && Is.rows != 1)
                    {
                        throw (new Exception("Die Berechnung ergab einen Skalar anstatt eines Vektors, wie in vorigen Berechnungen!"));
                    }
                    if (mcSymRes.isScalar() && !mcSymRes.isRealScalar())
                    {
                        throw (new Exception("In einem Berechnungsschritt ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] kein reeller Skalar!"));
                    }
                    if (mcSymRes.isMatrix() && Is.rows == 1)
                    {
                        throw (new Exception("Die Berechnung ergab eine" + (mcSymRes.mcMat.isVector() ? "n Vektor," : " Matrix,") + " anstatt eines Skalars, wie in vorigen Berechnungen!"));
                    }
                    if (mcSymRes.isMatrix() && mcSymRes.mcMat.rows != Is.rows)
                    {
                        throw (new Exception("Die Berechnung ergab eine" + (mcSymRes.mcMat.isVector() ? "n Vektor," : " Matrix,") + " anderer Dimension, als in vorigen Berechnungen!"));
                    }

                    for (int zeile = 0; zeile < rows; zeile++)
                    {
                        if (!isDone[zeile])
                        {
                            if (mcSymRes.isMatrix())
                            {
                                if (!mcSymRes.mcMat.m[zeile, 0].isReal() || !mcSymRes.mcMat.isVector())
                                {
                                    throw (new Exception("In einem Berechnungsschritt ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] kein reeller Vektor!"));
                                }
                            }
                            fx[zeile][xi, 1] = (mcSymRes.isScalar()) ? mcSymRes.mcScalar.d_value : mcSymRes.mcMat.m[zeile, 0].d_value;
                            // A new two-element array is needed for every point, because fList
                            // stores the reference. Reusing one array would overwrite entries that
                            // were already listed.
                            arrfx_0[zeile] = new double[2];
                            arrfx_0[zeile][0] = mcIntPara.variable.d_value;
                            arrfx_0[zeile][1] = (mcSymRes.isScalar()) ? mcSymRes.mcScalar.d_value : mcSymRes.mcMat.m[zeile, 0].d_value;
                            fList[zeile].Add(arrfx_0[zeile]);
                        }
                    }
                }
            }

            // nun den Trapezwert 'I_1' des Intervalls berechnen
            double[] I_1 = new double[rows];
            for (int zeile = 0; zeile < rows; zeile++)
            {
                if (!isDone[zeile])
                {
                    // I_1 is the trapezoid estimate over the whole interval, built from the two
                    // endpoint values that this call holds in fx.
                    I_1[zeile] = dH * (fx[zeile][0, 1] + fx[zeile][1, 1]) / 2.0;
                }
            }
            double[] I_5 = new double[rows];

            // The midpoint is taken from row 0's x values, and every row uses this one evaluation.
            double xMittel = (fx[0][0, 0] + fx[0][1, 0]) / 2;
            mcIntPara.variable.d_value = xMittel;
            // The midpoint evaluation goes through the same shape and realness checks as the
            // endpoint evaluations.
            mcSymRes = mcExpressionEval.eval(mcIntPara.mcFct, mcIntPara.level + currentDepth);
            if (mcSymRes.isScalar() && Is.rows != 1)
            {
                throw (new Exception("Die Berechnung ergab einen Skalar anstatt eines Vektors, wie in vorigen Berechnungen!"));
            }
            if (mcSymRes.isScalar() && !mcSymRes.isRealScalar())
            {
                throw (new Exception("In einem Berechnungsschritt ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] kein reeller Skalar!"));
            }
            if (mcSymRes.isMatrix() && Is.rows == 1)
            {
                throw (new Exception("Die Berechnung ergab eine" + (mcSymRes.mcMat.isVector() ? "n Vektor," : " Matrix,") + " anstatt eines Skalars, wie in vorigen Berechnungen!"));
            }
            if (mcSymRes.isMatrix() && mcSymRes.mcMat.rows != Is.rows)
            {
                throw (new Exception("Die Berechnung ergab eine" + (mcSymRes.mcMat.isVector() ? "n Vektor," : " Matrix,") + " anderer Dimension, als in vorigen Berechnungen!"));
            }

            for (int zeile = 0; zeile < rows; zeile++)
            {
                if (!isDone[zeile])
                {
                    if (mcSymRes.isMatrix())
                    {
                        if (!mcSymRes.mcMat.m[zeile, 0].isReal() || !mcSymRes.mcMat.isVector())
                        {
                            throw (new Exception("In einem Berechnungsschritt ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] kein reeller Vektor!"));
                        }
                    }
                    // nun den Wert 'I_5' an der Mitte des Intervalls berechnen
                    arrfx_0[zeile] = new double[2];
                    arrfx_0[zeile][0] = xMittel;
                    arrfx_0[zeile][1] = (mcSymRes.isScalar()) ? mcSymRes.mcScalar.d_value : mcSymRes.mcMat.m[zeile, 0].d_value;
                    fList[zeile].Add(arrfx_0[zeile]);
                    // (I_1 + 2·dH·fm)/3 equals dH/6·(fa + 4·fm + fb), which is Simpson's rule. For
                    // example, with dH = 2, fa = 0, fm = 1 and fb = 2, I_1 = 2 and I_5 = (2 + 4)/3
                    // = 2.
                    I_5[zeile] = (I_1[zeile] + 2.0*dH*arrfx_0[zeile][1]) / 3.0;
                }
            }

            // nur wenn diff. Abweichung kleiner als precision % ist (0, ..., 100) -> hier (0, ..., 1): 'I_5' ist vom Ergebnis 'Is'(Sollergebnis)

            for (int zeile = 0; zeile < rows; zeile++)
            {
                // Adding the reference Is to both estimates measures their difference relative to
                // the whole integral, not the local one. For example, with Is = 2, I_1 = 0.5 and
                // I_5 = 0.51, the ratio 2.51/2.5 gives a deviation of 0.004. That deviation passes
                // a precision of 0.01. If I_1 + Is is 0, the quotient is infinite or NaN, the
                // comparison is false, and the row is split again.
                if (!isDone[zeile] && (Math.Abs(1.0 - Math.Abs((I_5[zeile] + Is.m[zeile, 0].d_value) / (I_1[zeile] + Is.m[zeile, 0].d_value))) < mcIntPara.precision))
                {
                    result.m[zeile, 0].d_value = I_5[zeile];
                    isDone[zeile] = true;
                }
            }

            // überprüfen, ob noch alle Zeilen bearbeitet werden müssen, wenn nein -> Return zurück - Berechnung beendet
            for (int zeile = 0; zeile < rows; zeile++)
            {
                // The loop breaks at the first pending row. It only returns when it reaches the
                // last row with every row done.
                if (!isDone[zeile])
                {
                    break;
                }
                if (zeile == rows - 1)
                {
                    return MCIntegrationReturnCode.NO_ERROR;
                }
            }
            // die beiden neuen Intervalle
            double[,] intval_0 = new double[rows, 2];
            double[,] intval_1 = new double[rows, 2];

            // Each half gets its own copy of the flags. Rows accepted inside the left half then
            // stay pending for the right half, and the caller's isDone stays as it was on entry
            // for the summing step at the end.
            bool[] isDone_0 = new bool[rows];
            bool[] isDone_1 = new bool[rows];
            
            for (int zeile = 0; zeile < rows; zeile++)
            {
                isDone_0[zeile] = isDone[zeile];

                // Row 0 is always rewritten, because the child reads dH and the midpoint from
                // fx[0] alone.
                if (!isDone[zeile] || zeile == 0)
                {
                    // The endpoints are saved before the recursion, because children overwrite fx
                    // in place and the right half is rebuilt from these copies afterwards.
                    intval_0[zeile, 0] = fx[zeile][0, 0];
                    intval_0[zeile, 1] = fx[zeile][0, 1];
                    intval_1[zeile, 0] = fx[zeile][1, 0];
                    intval_1[zeile, 1] = fx[zeile][1, 1];

                    fx[zeile][0, 0] = intval_0[zeile, 0];
                    fx[zeile][0, 1] = intval_0[zeile, 1];
                    fx[zeile][1, 0] = xMittel;
                    fx[zeile][1, 1] = (mcSymRes.isScalar()) ? mcSymRes.mcScalar.d_value : mcSymRes.mcMat.m[zeile, 0].d_value;
                }
            }
            MCMat res0 = new MCMat(string.Empty, Is.rows, Is.columns, Is.is3dVector);
            MCMat.emptyFill(res0);

            // The left half runs one level deeper. A failure returns at once, without the right
            // half and without summing.
            mrc = calcAdaptiveMethod(mcExpressionEval, mcIntPara, fList, fx, isDone_0, res0, Is, currentDepth + 1);
            if (mrc != MCIntegrationReturnCode.NO_ERROR)
            {
                return mrc;
            }

            for (int zeile = 0; zeile < rows; zeile++)
            {
                isDone_1[zeile] = isDone[zeile];

                if (!isDone[zeile] || zeile == 0)
                {
                    // The right half starts at the midpoint. Its value still sits in this frame's
                    // mcSymRes, because the child calls use their own locals.
                    fx[zeile][0, 0] = xMittel;
                    fx[zeile][0, 1] = (mcSymRes.isScalar()) ? mcSymRes.mcScalar.d_value : mcSymRes.mcMat.m[zeile, 0].d_value;
                    fx[zeile][1, 0] = intval_1[zeile, 0];
                    fx[zeile][1, 1] = intval_1[zeile, 1];
                }
            }
            MCMat res1 = new MCMat(string.Empty, Is.rows, Is.columns, Is.is3dVector);
            MCMat.emptyFill(res1);

            mrc = calcAdaptiveMethod(mcExpressionEval, mcIntPara, fList, fx, isDone_1, res1, Is, currentDepth + 1);
            if (mrc != MCIntegrationReturnCode.NO_ERROR)
            {
                return mrc;
            }
            for (int zeile = 0; zeile < rows; zeile++)
            {
                if (!isDone[zeile])
                {
                    // Only rows that were pending on entry get the sum of both halves. Rows
                    // accepted in this call keep their I_5 value.
                    result.m[zeile, 0] = res0.m[zeile, 0] + res1.m[zeile, 0];
                }
            }
            return mrc;
        }

        /// <summary>
        /// Samples the function on the grid for the fixed-step methods and writes (x, f(x)) into
        /// each row's table at index i. The tables must already have n+1 rows, one per vector row
        /// of the result, as allocateDataArrayAndResult creates them. The method throws if any step
        /// yields a non-real value or a shape that differs from the table layout.
        /// </summary>
        public static void calcIntegrationBasePoints(MCExpressionEval mcExpressionEval, MCIntegrationParameters mcIntPara, double[][,] dataResultRow)
        {
            MCSymTab mcSymRes = null;
            MCScalar tempMCScalarValue = null;
            string eV = string.Empty;

            MCOptions mcOpt = MCOptions.getMainOptionElement();
            {
                tempMCScalarValue = new MCScalar(mcIntPara.variable.name, 0, MCScalar.MCScalarType.INTERMEDIATE);
                // After the swap, the evaluator resolves the variable to tempMCScalarValue, so
                // setting its d_value selects the point being evaluated.
                mcExpressionEval.exchangeScalars(mcIntPara.variable, tempMCScalarValue);
                try
                {
                    const int Const_FunctionDataIndex = 1;
                    // For example, a = 0, b = 1 and n = 4 give a step of 0.25. The midpoint rule
                    // then uses 0.125, 0.375, 0.625 and 0.875, and every other method uses 0,
                    // 0.25, …, 1.
                    double deltaTime = (mcIntPara.b.d_value - mcIntPara.a.d_value) / (double)mcIntPara.n;
                    for (int i = 0; i <= mcIntPara.n; i++)
                    {
                        if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt && i == mcIntPara.n)
                        {
                            for (int zeile = 0; zeile < dataResultRow.GetLength(0/*rows*/); zeile++)
                            {
                                dataResultRow[zeile][i, Const_FunctionDataIndex - 1] = dataResultRow[zeile][i - 1, Const_FunctionDataIndex - 1];
                                dataResultRow[zeile][i, Const_FunctionDataIndex] = dataResultRow[zeile][i - 1, Const_FunctionDataIndex];
                            }
                            continue;
                        }
                        if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt)
                        {
                            // Midpoint rule samples at cell centres; index n would lie half a step
                            // beyond b, is not used by the midpoint sum and repeats the last point.
                            tempMCScalarValue.d_value = mcIntPara.a.d_value + ((double)i + (double)0.5) * deltaTime;
                        }
                        else
                        {
                            // For the non-midpoint methods, index i runs from 0 to n, so the last
                            // point is b up to rounding.
                            tempMCScalarValue.d_value = mcIntPara.a.d_value + (double)i * deltaTime;
                        }
                        mcSymRes = mcExpressionEval.eval(mcIntPara.mcFct, mcIntPara.level + 1);
                        // A scalar result only fits a single-row table. A vector result must have
                        // as many rows as there are tables, with a 3d vector counting as 3.
                        if (mcSymRes.isScalar())
                        {
                            if (!mcSymRes.isRealScalar())
                            {
                                throw (new Exception("Im Berechnungsschritt [" + i.ToString() + "] ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] kein reeller Skalar!"));
                            }
                            else if (dataResultRow.GetLength(0/*rows*/) != 1)
                            {
                                throw (new Exception("Im Berechnungsschritt [" + i.ToString() + "] ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] ein reeller Skalar - aber kein Vektor mehr!"));
                            }
                            dataResultRow[0/*rows*/][i, Const_FunctionDataIndex - 1] = tempMCScalarValue.d_value;
                            dataResultRow[0/*rows*/][i, Const_FunctionDataIndex] = mcSymRes.mcScalar.d_value;
                        }
                        else if (mcSymRes.isMatrix() && mcSymRes.mcMat.isVector())
                        {
                            if (dataResultRow.GetLength(0/*rows*/) != (mcSymRes.mcMat.is3dVector ? 3 : mcSymRes.mcMat.rows))
                            {
                                throw (new Exception("Im Berechnungsschritt [" + i.ToString() + "] ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] kein Vektor mit [" + dataResultRow.GetLength(0/*rows*/).ToString() + "] Zeilen mehr!\r\nresultVektor: [" + mcSymRes.mcMat.rows.ToString() + "] Zeilen und 3d: [" + mcSymRes.mcMat.is3dVector.ToString() + "]")); ;
                            }
                            for (int zeile = 0; zeile < dataResultRow.GetLength(0/*rows*/); zeile++)
                            {
                                if (!mcSymRes.mcMat.m[zeile, 0].isReal())
                                {
                                    throw (new Exception("Im Berechnungsschritt [" + i.ToString() + "] ist das Ergebnis der Vektor-Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] in Element [" + (zeile + 1).ToString() + "] kein reeller Skalar!"));
                                }
                                dataResultRow[zeile][i, Const_FunctionDataIndex - 1] = tempMCScalarValue.d_value;
                                dataResultRow[zeile][i, Const_FunctionDataIndex] = mcSymRes.mcMat.m[zeile, 0].d_value;
                            }
                        }
                        else
                        {
                            throw (new Exception("Im Berechnungsschritt [" + i.ToString() + "] ist das Ergebnis der Funktion [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] weder ein Skalar noch ein Vektor!"));
                        }
                    }
                }
                finally
                {
                    // The original variable is put back even when a step throws.
                    mcExpressionEval.exchangeScalars(tempMCScalarValue, mcIntPara.variable);
                }
            }
        }
        /// <summary>
        /// Applies the selected fixed-step rule to each row of the sampled table and adds the row's
        /// integral to result.m[rv, 0]. Because the sum starts from whatever result holds, result
        /// has to be freshly filled. n is the same for every row, so the Simpson and Romberg
        /// interval-count errors are raised at the first row. For Romberg, the sample tables in
        /// fctData are replaced by each row's triangular tableau.
        /// </summary>
        public static MCIntegrationReturnCode applyIntegrationMethodToData(MCIntegrationParameters mcIntPara, ref double[][,] fctData, MCMat result)
        {
            MCIntegrationReturnCode mcrc = MCIntegrationReturnCode.NO_ERROR;

            const int Const_FunctionDataIndex = 1;
            const int Const_startNrOfDataRowColumns = 2;

            double[][,] arrRombergData = null;
            // Only row 0's table is checked for n+1 sample rows and 2 columns.
            if (fctData[0].GetLength(0/*Zeilenzahl*/) != mcIntPara.n + 1)
            {
                return MCIntegrationReturnCode.CORRESPONDING_DATA_ERROR;
            }
            if (fctData[0].GetLength(1/*Spaltenzahl*/) != Const_startNrOfDataRowColumns)
            {
                return MCIntegrationReturnCode.DIMENSION_ERROR;
            }
            for (int rv = 0; rv < fctData.GetLength(0/*Rows*/); rv++)
            {
                // The left rectangle sum over points 0..n-1.
                if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig)
                {
                    double deltaTime = (mcIntPara.b.d_value - mcIntPara.a.d_value) / (double)mcIntPara.n;
                    for (int i = 0; i < mcIntPara.n; i++)
                    {
                        // The left rectangle rule: h·(f0 + … + f(n−1)).
                        result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][i, Const_FunctionDataIndex]);
                    }
                }
                else if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig)
                {
                    double deltaTime = (mcIntPara.b.d_value - mcIntPara.a.d_value) / (double)mcIntPara.n;
                    for (int i = 1; i <= mcIntPara.n; i++)
                    {
                        // The right rectangle rule: h·(f1 + … + fn).
                        result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][i, Const_FunctionDataIndex]);
                    }
                }
                else if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Trapez)
                {
                    double deltaTime = (mcIntPara.b.d_value - mcIntPara.a.d_value) / (double)mcIntPara.n;
                    // The trapezoid rule gives half weight to both ends and full weight to the
                    // inner points. For n = 2 that is h·(f0/2 + f1 + f2/2).
                    result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][0, Const_FunctionDataIndex] / 2);
                    for (int i = 1; i < mcIntPara.n; i++)
                    {
                        result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][i, Const_FunctionDataIndex]);
                    }
                    result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][mcIntPara.n, Const_FunctionDataIndex] / 2);
                }
                else if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt)
                {
                    double deltaTime = (mcIntPara.b.d_value - mcIntPara.a.d_value) / (double)mcIntPara.n;
                    for (int i = 0; i < mcIntPara.n; i++)
                    {
                        // Indices 0 to n−1 hold the cell-centre samples taken by
                        // calcIntegrationBasePoints, and index n is a duplicate that this sum
                        // skips.
                        result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][i, Const_FunctionDataIndex]);
                    }
                }
                else if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Simpson)
                {
                    if (mcIntPara.n % 2 != 0)
                    {
                        // Simpson's rule needs an even number of intervals.
                        return (MCIntegrationReturnCode.NR_OF_INTERVALS_ERROR);
                    }
                    double deltaTime = (mcIntPara.b.d_value - mcIntPara.a.d_value) / (double)mcIntPara.n;
                    // The weights are h/3 at both ends, 4h/3 at odd indices and 2h/3 at even inner
                    // indices. For n = 4 the sum is h/3·(f0 + 4f1 + 2f2 + 4f3 + f4). The even loop
                    // stops before n−1, so for even n it ends at n−2.
                    result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * (fctData[rv][0, Const_FunctionDataIndex] + fctData[rv][mcIntPara.n, Const_FunctionDataIndex]) / 3);
                    for (int i = 1; i < mcIntPara.n; i += 2)
                    {
                        result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][i, Const_FunctionDataIndex] * 4 / 3);
                    }
                    for (int i = 2; i < mcIntPara.n - 1; i += 2)
                    {
                        result.m[rv, 0].d_value = result.m[rv, 0].d_value + (deltaTime * fctData[rv][i, Const_FunctionDataIndex] * 2 / 3);
                    }
                }
                else if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Romberg)
                {
                    // n must be a power of two. n = 8 gives v = 4, so steps = 4 and the tableau is
                    // 4×4. n = 6 gives v ≈ 3.58 and is rejected. n = 1 gives a single trapezoid.
                    double v = Math.Log(mcIntPara.n) / Math.Log(2) + 1;
                    if (Math.Abs(Math.Round(v) - v) > log_Tolerance)
                    {
                        return MCIntegrationReturnCode.NR_OF_INTERVALS_ERROR;
                    }
                    int steps = (int)Math.Round(v);
                    double[] de = new double[steps];
                    double[,] fkt = new double[steps, steps];
                    int[] va = new int[steps];

                    for (int i = 0; i < steps; i++)
                    {
                        for (int j = 0; j < steps; j++)
                        {
                            fkt[i, j] = 0;
                        }
                    }

                    // de[i] = (b−a)/2^i is the step at refinement level i, and va[i] = 2^i is the
                    // number of intervals at that level.
                    de[0] = mcIntPara.b.d_value - mcIntPara.a.d_value;

                    fkt[0, 0] = (fctData[rv][0, Const_FunctionDataIndex] + fctData[rv][mcIntPara.n, Const_FunctionDataIndex]) * de[0] / 2;
                    va[0] = 1;
                    for (int i = 1; i < de.Length; i++)
                    {
                        de[i] = de[i - 1] / 2;
                        va[i] = va[i - 1] * 2;
                    }
                    for (int i = 1; i < steps; i++)
                    {
                        fkt[0, i] = 0.5 * fkt[0, i - 1];
                        for (int j = 0; j < va[i - 1]; j++)
                        {
                            // Each refinement halves the previous trapezoid and adds the new
                            // midpoints, weighted by de[i]. At level i the midpoints sit at
                            // indices (2j+1)·n/2^i, for example n/2 and then n/4 and 3n/4. The
                            // division is exact because 2^i divides n.
                            fkt[0, i] += 0.5 * de[i - 1] * fctData[rv][(2 * j + 1) * mcIntPara.n / va[i], Const_FunctionDataIndex];
                        }
                    }
                    for (int j = 1; j < steps; j++)
                    {
                        for (int k = j; k < steps; k++)
                        {
                            // Richardson extrapolation removes error terms of order h^(2j) by
                            // dividing the difference of neighbouring estimates by 4^j − 1. Only
                            // the upper triangle, with k ≥ j, is filled.
                            fkt[j, k] = fkt[j - 1, k] + (fkt[j - 1, k] - fkt[j - 1, k - 1]) / (Math.Pow(4, j) - 1);
                        }
                    }

                    // The most extrapolated entry in the bottom-right corner is the row's result.
                    result.m[rv, 0].d_value = fkt[steps - 1, steps - 1];
                    if (arrRombergData == null)
                    {
                        arrRombergData = new double[fctData.GetLength(0)][,];
                    }
                    arrRombergData[rv] = new double[steps, steps];
                    for (int i = 0; i < steps; i++)
                    {
                        for (int j = 0; j < steps; j++)
                        {
                            // The stored tableau keeps the upper triangle and sets the entries
                            // below the diagonal to zero.
                            arrRombergData[rv][i, j] = (i <= j) ? fkt[i, j] : 0;
                        }
                    }
                }
                else
                {
                    return (MCIntegrationReturnCode.UNKNOWN_METHOD_ERROR);
                }
            }
            if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Romberg)
            {
                // The caller's data array now holds the steps×steps tableaus, not the (x, f)
                // samples.
                fctData = arrRombergData;
            }

            return (mcrc);
        }
        /// <summary>
        /// Evaluates the function once to learn its shape. A scalar gives one table and a 1×1
        /// result. A vector gives one table per row, with a 3d vector counting as 3 rows, and a
        /// result of the same shape. Each table is (n+1)×2. Any other kind of result throws, with
        /// an extra note when it is a full matrix.
        /// </summary>
        public static void allocateDataArrayAndResult(MCExpressionEval mcExpressionEval, MCIntegrationParameters mcIntPara, out double[/*Spalte 0: dataColumn - Spalte 1:FunctionValue*/][,] dataResultArray, out MCMat result)
        {
            MCSymTab mcSymRes = null;
            MCScalar tempMCScalarValue = null;
            string eV = string.Empty;

            MCOptions mcOpt = MCOptions.getMainOptionElement();
            {
                tempMCScalarValue = new MCScalar(mcIntPara.variable.name, 0, MCScalar.MCScalarType.INTERMEDIATE);
                // Swapping in the intermediate scalar keeps this probe evaluation from touching
                // the caller's variable object. The finally block swaps it back.
                mcExpressionEval.exchangeScalars(mcIntPara.variable, tempMCScalarValue);
                try
                {
                    mcSymRes = mcExpressionEval.eval(mcIntPara.mcFct, mcIntPara.level + 1);
                    int rows;
                    if (mcSymRes.isScalar())
                    {
                        rows = 1;
                        result = new MCMat(string.Empty, 1, 1, false);
                        MCMat.emptyFill(result);
                    }
                    else if (mcSymRes.isMatrix() && mcSymRes.mcMat.isVector())
                    {
                        rows = (mcSymRes.mcMat.is3dVector) ? 3 : mcSymRes.mcMat.rows;
                        result = new MCMat(string.Empty, mcSymRes.mcMat.rows, mcSymRes.mcMat.columns, mcSymRes.mcMat.is3dVector);
                        MCMat.emptyFill(result);
                    }
                    else
                    {
                        eV = "Im ersten Berechnungsschritt ist das Ergebnis des Integranden [" + MCExpression.limitedOnEPSL(mcIntPara.mcFct.fctStr, 64) + "] weder ein Skalar noch ein Vektor!";
                        if (mcSymRes.isMatrix())
                        {
                            eV += "\r\n\r\nDas Ergebnis ist eine Matrix und kann nicht integriert werden!";
                        }
                        throw (new Exception(eV));
                    }
                    dataResultArray = new double[rows][,];
                    for (int i = 0; i < dataResultArray.GetLength(0); i++)
                    {
                        dataResultArray[i] = new double[mcIntPara.n + 1, Const_startNrOfDataRowColumns];
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    mcExpressionEval.exchangeScalars(tempMCScalarValue, mcIntPara.variable);
                }
            }
        }
        /// <summary>
        /// Entry point for numeric integration. It rejects infinite and NaN bounds, handles a = b,
        /// and rejects functions that mention "Value". It then runs either the adaptive path or the
        /// allocate, sample, sum sequence. For the adaptive method, dataResultArray ends up with
        /// the sorted sample points. For Romberg it ends up with the tableaus.
        /// </summary>
        public static MCIntegrationReturnCode doNumericIntegration(MCExpressionEval mcExpressionEval, MCIntegrationParameters mcIntPara, out double[/*Spalte des Vektors*/][,] dataResultArray, out MCMat result)
        {
            // Rückgabewert des Daten-Arrays und der Funktionsauflösung als Ergebnis in result
            dataResultArray = null;
            result = null;
            string eV = string.Empty;
            MCIntegrationReturnCode mrc;
            
            {
                if (mcIntPara.a.isInfinity() || mcIntPara.b.isInfinity())
                {
                    return MCIntegrationReturnCode.BOUNDARY_INFINITY_ERROR;
                }
                if (mcIntPara.a.isNaN() || mcIntPara.b.isNaN())
                {
                    return MCIntegrationReturnCode.BOUNDARY_NAN_ERROR;
                }

                if (mcIntPara.a.d_value == mcIntPara.b.d_value)
                {
                    // A zero-width interval sets the caller's n to 1 and only allocates. The 2×2
                    // tables stay at zero, result keeps its empty fill, and the function is
                    // evaluated only once, for its shape. This check runs before the "Value"
                    // check.
                    mcIntPara.n = 1;
                    allocateDataArrayAndResult(mcExpressionEval, mcIntPara, out dataResultArray, out result);
                    return MCIntegrationReturnCode.NO_ERROR;
                }
                if (MCExpression.containsSymbol("Value", mcIntPara.mcFct.fctStr))
                {
                    return (MCIntegrationReturnCode.CONTAINING_ILLEGAL_FCT_ERROR);
                }
                if (mcIntPara.method == MCIntegrationParameters.MCIntegrationMethod.Adaptive)
                {
                    // The reference integral is computed on a copy of the parameters, so the
                    // caller's method and n are left as they were.
                    MCIntegrationParameters mcIntTemp = new MCIntegrationParameters(mcIntPara);
                    mcIntTemp.method = MCIntegrationParameters.MCIntegrationMethod.Simpson;
                    mcIntTemp.n = 8;
                    MCMat res;
                    double[][,] dataTemp;
                    doNumericIntegration(mcExpressionEval, mcIntTemp, out dataTemp, out res);
                    MCScalar scalaOld = null;

                    int rows = (res.is3dVector) ? 3 : res.rows;

                    scalaOld = mcIntPara.variable;
                    // calcAdaptiveMethod writes the evaluation points into
                    // mcIntPara.variable.d_value. This new scalar is exchanged into the evaluator
                    // so that those writes drive the evaluations.
                    mcIntPara.variable = new MCScalar(scalaOld.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mcExpressionEval.exchangeScalars(scalaOld, mcIntPara.variable);
                    try
                    {
                        dataResultArray = new double[rows][,];
                        double[][,] xfx = new double[rows][,];
                        List<double[]>[] fList = new List<double[]>[rows];
                        bool[] isDone = new bool[rows];
                        for (int zeile = 0; zeile < rows; zeile++)
                        {
                            xfx[zeile] = new double[2, 2];
                            xfx[zeile][0, 0] = mcIntPara.a.d_value;
                            xfx[zeile][1, 0] = mcIntPara.b.d_value;
                            fList[zeile] = new List<double[]>();
                            isDone[zeile] = false;
                        }
                        result = new MCMat(string.Empty, res.rows, res.columns, res.is3dVector);
                        MCMat.emptyFill(result);
                        // The recursion starts at depth 1 with every row pending, and each row
                        // covers [a, b].
                        mrc = calcAdaptiveMethod(mcExpressionEval, mcIntPara, fList, xfx, isDone, result, res, 1);
                        if (mrc != MCIntegrationReturnCode.NO_ERROR)
                        {
                            eV = "Adaptive Quadratur mit Fehlercode rc=[" + mrc.ToString() + "] zurückgekommen!";
                            if (mrc == MCIntegrationReturnCode.MAXIMUM_INTERVALS_REACHED_ERROR)
                            {
                                eV += "\r\nDie maximal kleinste Intervallhalbierung ist erreicht worden. Abhilfe schafft evtl. die maximale Intervalltiefe in den Einstellungen zu vergrößern, ein kleineres Startintervall oder eine andere (gröbere) Genauigkeit!\r\nEvtl. hilft auch ein anderes numerisches Verfahren!";
                            }
                            throw (new Exception(eV));
                        }
                        for (int zeile = 0; zeile < rows; zeile++)
                        {   // nach x-Werten sortieren
                            // Points arrive as a, b and then the midpoints in recursion order, so
                            // sorting by x is needed to get an ordered table. Rows accepted early
                            // stop collecting points, so rows can end up with different counts.
                            fList[zeile].Sort(delegate (double[] a, double[] b) { return (a[0] < b[0]) ? -1 : ((a[0] > b[0]) ? 1 : 0); });
                            int w = 0;
                            dataResultArray[zeile] = new double[fList[zeile].Count, Const_startNrOfDataRowColumns];
                            foreach (double[] item in fList[zeile])
                            {
                                dataResultArray[zeile][w, Const_FunctionDataIndex - 1] = item[0];
                                dataResultArray[zeile][w, Const_FunctionDataIndex] = item[1];
                                w++;
                            }
                            fList[zeile].Clear();
                            fList[zeile] = null;
                        }
                    }
                    finally
                    {
                        mcExpressionEval.exchangeScalars(mcIntPara.variable, scalaOld);
                    }
                }
                else
                {
                    // The order matters: allocation sets the table sizes to n+1, sampling fills
                    // them, and applyIntegrationMethodToData checks that size before summing.
                    allocateDataArrayAndResult(mcExpressionEval, mcIntPara, out dataResultArray, out result);
                    calcIntegrationBasePoints(mcExpressionEval, mcIntPara, dataResultArray);
                    mrc = applyIntegrationMethodToData(mcIntPara, ref dataResultArray, result);
                }
            }
            return (mrc);
        }
        /// <summary>
        /// Runs the symbolic integration in mcExpression and passes the antiderivative string
        /// through the plausibility check. For a definite integral, the definite result string is
        /// checked too. The return code comes straight from integrate.
        /// </summary>
        public static MCIntegrationReturnCode doSymbolicIntegration(MCExpressionIntegration mcExpression, MCIntegrationParameters mcIntPara, out MCIntegrationResult mcIntResult)
        {
            MCExpressionPlausibility plausibility = new MCExpressionPlausibility(mcExpression, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);
            MCIntegrationReturnCode mrc;

            mrc = mcExpression.integrate(mcIntPara, out mcIntResult);

            mcIntResult.integralResultStr = plausibility.checkPlausibility(mcIntResult.integralResultStr);
            if (mcIntPara.isBestimmt)
            {
                mcIntResult.bestimmtesIntegralResultStr = plausibility.checkPlausibility(mcIntResult.bestimmtesIntegralResultStr);
            }
            return (mrc);
        }
        /// <summary>
        /// Integrates fctStr symbolically in the variable t, without bounds, and returns the
        /// antiderivative string. If t is a scalar, it is exchanged for an intermediate REAL scalar
        /// carrying the same numeric value. If t is a user function, it is temporarily turned into
        /// that scalar. Either change is undone in the finally block.
        /// </summary>
        public static MCIntegrationReturnCode doSymbolicUnbestimmteSkalareIntegration(out string solution, MCExpressionIntegration mcExpressionIntegration, string fctStr, string t)
        {
            MCIntegrationReturnCode mrc = MCIntegrationReturnCode.UNDEF;
            MCIntegrationParameters mcIntPara = new MCIntegrationParameters();

            mcIntPara.isBestimmt = false;
            mcIntPara.a = new MCScalar(0.0);
            mcIntPara.b = new MCScalar(0.0);
            mcIntPara.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;

            MCSymTab tSimTabRes = mcExpressionIntegration.symLook(t);
            MCScalar tOriginalScalar = tSimTabRes?.mcScalar;
            if (tSimTabRes?.isScalar() == true)
            {
                mcIntPara.variable = new MCScalar(t, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                mcIntPara.variable.getNumericValueFrom(tSimTabRes.mcScalar);
                mcExpressionIntegration.exchangeScalars(tSimTabRes.mcScalar, mcIntPara.variable);
            }
            else if (tSimTabRes?.id == MCSymTab.MCExprId.MCFctUser)
            {
                mcIntPara.variable = new MCScalar(t, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                mcExpressionIntegration.changeFctToScalar(tSimTabRes.mcFct, mcIntPara.variable);
            }
            else
            {
                throw new Exception("Fehler bei der symbolisch skalaren Integration von [" + MCExpression.limitedOnEPSL(fctStr, 64) + "]!\r\n\n"
                    + "Fehler beim Auffinden der laufenden Variable [" + t + "] in der Symbolliste!");
            }

            // The lookup has either succeeded or thrown by this point, so tSimTabRes is non-null
            // inside the finally block.
            try
            {
                // From here mcIntPara.variable is the intermediate scalar, which the finally
                // block uses for restoring.
                MCSymTab simpli = new MCExpressionSimplify(mcExpressionIntegration).simplify(fctStr, 0);
                // The simplified expression must be a scalar, otherwise the method throws.
                if (!simpli.isScalar())
                {
                    throw new Exception("Fehler in der symbolischen (skalaren) Integration:\r\n\n"
                        + "[" + MCExpression.limitedOnEPSL(fctStr, 64) + "] liefert keinen Skalar!");
                }
                MCExpressionPlausibility plausibility = new MCExpressionPlausibility(mcExpressionIntegration, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);

                mcIntPara.getNumericsFromOptions(MCOptions.getMainOptionElement());
                // The method is set again after loading the options, so that the symbolic method
                // stays selected.
                mcIntPara.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                mcIntPara.mcFct = new MCFct("IntegrationFct", plausibility.checkPlausibility(simpli.simplified_Str));
                MCIntegrationResult mcIntResult;
                mrc = doSymbolicIntegration(mcExpressionIntegration, mcIntPara, out mcIntResult);
                solution = mcIntResult.integralResultStr;
            }
            finally
            {
                if (tSimTabRes.isScalar())
                {
                    mcExpressionIntegration.exchangeScalars(mcIntPara.variable, tOriginalScalar);
                }
                else if (tSimTabRes.id == MCSymTab.MCExprId.MCFctUser)
                {
                    mcExpressionIntegration.changeBackScalarToFct(mcIntPara.variable, tSimTabRes.mcFct);
                }
            }
            return (mrc);
        }
    }
}
