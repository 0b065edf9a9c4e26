/*
 * Performs symbolic matrix operations where each entry is an MCScalar that carries an expression
 * string: simplifying and evaluating entries, determinants, a Gauss-Jordan solver that accepts
 * singular systems, the trace, dot products and the length of a 3D vector. Arithmetic chains
 * MCExpression.doOperation calls on scalars or their strings, usually followed by one
 * simplification pass. Determinants use cofactor expansion. determinant recurses serially, while
 * the two parallel variants split the top-level expansion by row and call determinant for each
 * minor with a private light copy of the simplifier. The methods that return a scalar save the
 * caller's scalar name and restore it after the result object has been replaced.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static MCAnalysis.MCExpression;
using static MCAnalysis.MCExpressionSimplify;
using static MCAnalysis.MCMat;
using static MCAnalysis.MCScalar;
using static MCAnalysis.MCVarious;

namespace MCAnalysis
{
    /// <summary>
    /// Adds only static members to MCMat. The static usings let helpers such as doOperation and
    /// isSingleNumber be called without a class prefix.
    /// </summary>
    public class MCMatSymbolic : MCMat
    {
        //-----------------------------------------------------------
        // Symbolic computation on Mat

        // Simplify every entry of matrix A symbolically and store the result back into A.
        public static MCMatError simplifyMat(MCExpressionSimplify mcExpressionSimplify, MCMat A, int level)
        {
            // rc keeps the last failure. The loops never stop on an error, so entries that
            // simplify to a scalar are still rewritten even when another entry fails.
            MCMatError rc = MCMatError.NOERROR;

            for (int i=0; i<A.rows; i++)
            {
                for (int j=0; j<A.columns; j++)
                {
                    // Each entry is turned into its high-precision string and parsed again, so the
                    // simplifier sees the full expression. level+1 passes the nesting depth on.
                    MCSymTab mcSymTab = mcExpressionSimplify.simplify(MCExpression.prepareForProcessing(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH)), level+1);

                    if (mcSymTab.isScalar())
                    {
                        // The scalar result replaces the entry's value. The simplified text is
                        // then written over the copied string, so the stored expression is the
                        // simplified form.
                        mcSymTab.mcScalar.copyTo(A.m[i, j]);
                        A.m[i, j].str_value = mcSymTab.simplified_Str;
                    }
                    else
                    {
                        // A result that is not a scalar leaves this entry unchanged, and the
                        // failure is reported as ERROR_SIMPLIFIED_TYPE.
                        rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
                    }
                }
            }

            return rc;
        }
        /// <summary>
        /// Replaces the numeric value of each symbolic, non-draft entry with the result of
        /// evaluating its expression. Numeric and draft entries are skipped untouched. Like
        /// simplifyMat, it keeps looping after a non-scalar result and returns the last error code.
        /// </summary>
        public static MCMatError evalMat(MCExpressionEval mcExpressionEval, MCMat A, int level = 0)
        {
            MCMatError rc = MCMatError.NOERROR;

            for (int i = 0; i < A.rows; i++)
            {
                for (int j = 0; j < A.columns; j++)
                {
                    if (A.m[i,j].isSymbolic() && !A.m[i, j].isDraft())
                    {
                        // The expression is read at high precision and prepared, then evaluated
                        // one nesting level deeper.
                        string str_part = MCExpression.prepareForProcessing(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH));
                        MCSymTab mcSymTab = mcExpressionEval.eval(str_part, level + 1);


                        if (mcSymTab.isScalar())
                        {
                            MCScalar mcScalar = mcSymTab.mcScalar;
                            // Only the numeric part is taken over from the evaluated scalar. The
                            // entry's own object stays in the matrix.
                            A.m[i, j].getNumericValueFrom(mcScalar);
                        }
                        else
                        {
                            rc = MCMatError.ERROR_EVAL_TYPE;

                        }
                    }
                }
            }

            return rc;
        }

        /// <summary>
        /// determinant
        /// </summary>
        /// <param name="mcExpressionSimplify"></param>
        /// <param name="A"></param>
        /// <param name="d"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static MCMatError determinant(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar d, int level)
        {
            // This runs on every call, including each recursive call on a minor, so a long
            // expansion can be canceled between minors.
            MCTask.throwIfCancellationRequested();
            // determinant using cofactor expansion.  Thus is slow for large (nxn) matricies.

            if (!A.isQuadratic() || A.rows < 1)
            {
                // Non-square or empty matrices are rejected before d is touched, so d keeps its
                // old value and name.
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            }

            // d is replaced below by new scalar objects, through new MCScalar or the out parameter
            // of doOperation. The caller's name is therefore saved here and written back at the
            // end.
            string str_save = d.name;
            MCMatError rc = MCMatError.NOERROR;

            if (A.rows == 1)
            {
                // For a 1x1 matrix the determinant is a new scalar built from the only entry.
                d = new MCScalar(A.m[0, 0]);
            }
            else if (A.rows == 2)
            {
                // known: ad - bc
                MCScalar a = new MCScalar();
                // For a 2x2 matrix the result is a00*a11 minus a10*a01. For example, [[1,2],[3,4]]
                // gives 4 - 6 = -2.
                doOperation(out a, MCExprSymbolicOp.MCOP_MUL, A.m[0, 0], A.m[1, 1]);
                MCScalar b = new MCScalar();
                doOperation(out b, MCExprSymbolicOp.MCOP_MUL, A.m[1, 0], A.m[0, 1]);
                doOperation(out d, MCExprSymbolicOp.MCOP_MINUS, a, b);
            }
            else if (A.rows == 3)
            {
                // known: a1(b2c3-b3c2)+a2(b3c1-b1c3)+a3(b1c2-b2c1)
                MCScalar b2c3 = new MCScalar();
                MCScalar b3c2 = new MCScalar();
                // The 3x3 case expands along the first column. Each a*__ term is one first-column
                // entry times its 2x2 minor, and the middle term is subtracted further down.
                doOperation(out b2c3, MCExprSymbolicOp.MCOP_MUL, A.m[1, 1], A.m[2, 2]);
                doOperation(out b3c2, MCExprSymbolicOp.MCOP_MUL, A.m[2, 1], A.m[1, 2]);
                MCScalar B2C3_B3C2 = new MCScalar();
                doOperation(out B2C3_B3C2, MCExprSymbolicOp.MCOP_MINUS, b2c3, b3c2);
                MCScalar a1__ = new MCScalar();
                doOperation(out a1__, MCExprSymbolicOp.MCOP_MUL, A.m[0, 0], B2C3_B3C2);

                MCScalar b1c3 = new MCScalar();
                MCScalar b3c1 = new MCScalar();
                // b3c1 holds a01*a22 and b1c3 holds a21*a02, so B3C1_B1C3 is the minor of a10
                // (rows 0 and 2, columns 1 and 2).
                doOperation(out b3c1, MCExprSymbolicOp.MCOP_MUL, A.m[0, 1], A.m[2, 2]);
                doOperation(out b1c3, MCExprSymbolicOp.MCOP_MUL, A.m[2, 1], A.m[0, 2]);
                MCScalar B3C1_B1C3 = new MCScalar();
                doOperation(out B3C1_B1C3, MCExprSymbolicOp.MCOP_MINUS, b3c1, b1c3);
                MCScalar a2__ = new MCScalar();
                doOperation(out a2__, MCExprSymbolicOp.MCOP_MUL, A.m[1, 0], B3C1_B1C3);

                MCScalar b1c2 = new MCScalar();
                MCScalar b2c1 = new MCScalar();
                // B1C2_B2C1 = a01*a12 - a11*a02, which is the minor of a20.
                doOperation(out b1c2, MCExprSymbolicOp.MCOP_MUL, A.m[0, 1], A.m[1, 2]);
                doOperation(out b2c1, MCExprSymbolicOp.MCOP_MUL, A.m[1, 1], A.m[0, 2]);
                MCScalar B1C2_B2C1 = new MCScalar();
                doOperation(out B1C2_B2C1, MCExprSymbolicOp.MCOP_MINUS, b1c2, b2c1);
                MCScalar a3__ = new MCScalar();
                doOperation(out a3__, MCExprSymbolicOp.MCOP_MUL, A.m[2, 0], B1C2_B2C1);

                // provide: a1(b2c3-b3c2)+a2(b3c1-b1c3)+a3(b1c2-b2c1)
                MCScalar ad = new MCScalar();
                MCScalar ad_bc = new MCScalar();

                // a1__ - a2__ + a3__ applies the cofactor signs +, -, + down column 0. Example:
                // [[1,0,0],[0,2,0],[0,0,3]] gives 1*6 - 0 + 0 = 6.
                doOperation(out ad, MCExprSymbolicOp.MCOP_MINUS, a1__, a2__);
                doOperation(out ad_bc, MCExprSymbolicOp.MCOP_PLUS, ad, a3__);
                d = ad_bc;

            }
            else if (A.rows > 3)
            {
                // must expand:
                MCMat Adj = new MCMat("Adj", A.rows - 1, A.columns - 1, false);
                // For n>3 the expansion again runs along column 0 and recurses into (n-1)x(n-1)
                // minors until the 3x3 formula applies, so the work grows roughly with n
                // factorial. The running sum starts at numeric zero, and Adj is allocated once and
                // fully refilled for each row.
                d = new MCScalar((double)0);

                // A row is skipped only when its column-0 text parses as a single number equal to
                // 0. A symbolic entry whose value is zero is still expanded.
                for (int i = 0; i < A.rows; i++)
                {
                    // skip if equal to zero:
                    if (!(MCExpression.isSingleNumber(A.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH), out double zero_of_entry) && zero_of_entry == (double)0))
                    {
                        MCScalar det = new MCScalar((double)0);

                        // Copies every row except i, and every column except 0, into Adj. k counts
                        // target rows so Adj is filled without gaps. Example: for n=4 and i=1, Adj
                        // takes A's rows 0, 2 and 3, columns 1 to 3.
                        int k = 0;
                        for (int j = 0; j < A.rows; j++)
                        {
                            if (j != i)
                            {
                                for (int l = 1; l < A.columns; l++)
                                {
                                    Adj.m[k, l - 1] = A.m[j, l];
                                }
                                k++;
                            }
                        }
                        // Computes the minor's determinant recursively. Any error returns at once,
                        // without the final simplification.
                        rc = determinant(mcExpressionSimplify, Adj, ref det, level + 1);
                        if (rc != MCMat.MCMatError.NOERROR)
                        {
                            return rc;
                        }
                        doOperation(out det, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, 0], det);

                        // The cofactor sign for column 0 is (-1)^i: even rows add and odd rows
                        // subtract. For example, row 3 of a 4x4 matrix is subtracted.
                        if (i % 2 == 0)
                        {
                            doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_PLUS, d, det);
                        }
                        else
                        {
                            doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_MINUS, d, det);
                        }

                    }
                }
            }
            // Every size ends with one simplification of the assembled expression. A nonzero code
            // from simplifyScalar becomes ERROR_SIMPLIFIED_TYPE, but d is still renamed and
            // returned.
            if ((int)MCScalar.simplifyScalar(mcExpressionSimplify, d, level + 1) != 0)
            {
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
            }
            d.name = str_save;
            return rc;
        }
        /// <summary>
        /// Parallel cofactor expansion with Parallel.For. It expands along the column with the most
        /// entries not parsed as zero, computes each row's term in parallel with a private
        /// simplifier copy, then adds the signed terms serially. Matrices up to 3x3 go straight to
        /// determinant.
        /// </summary>
        public static MCMatError determinant_FormerThreadedTPLVersion(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar d, int level)
        {
            MCMatError rc = MCMatError.NOERROR;

            // determinant using cofactor expansion.  Thus is slow for large (nxn) matricies.
            if (!A.isQuadratic() || A.rows < 1)
            {
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            }

            string d_name_save = d.name;

            if (A.rows <= 3)
            {
                rc = determinant(mcExpressionSimplify, A, ref d, level + 1);
                return rc;
            }

            // for A.rows > 3 only

            int maxColumn = 0;
            // Chooses the column by counting, per column, the entries not parsed as a literal 0,
            // keeping the first column with the highest count. The scan stops once a column
            // reaches 6 or has no zeros. For example, in a 5x5 with counts 3 then 5, it stops at
            // column 1.
            int maxNotZeroCount = -1;
            for (int i = 0; i < A.columns; i++)
            {
                // count all strings in the column which are not 0
                int notZeroCount = 0;
                for (int j = 0; j < A.rows; j++)
                {
                    // isZero is true when the text parses as a single number, not when it is zero.
                    // An entry counts as nonzero unless it parses and equals 0.0.
                    bool isZero = isSingleNumber(A.m[j, i].getStringValue(MCOptions.MCPrecision.HIGH), out double zero_of_entry);
                    if (!isZero || zero_of_entry != 0.0)
                    {
                        notZeroCount++;
                    }
                }
                if (notZeroCount > maxNotZeroCount)
                {
                    maxNotZeroCount = notZeroCount;
                    maxColumn = i;
                    if (maxNotZeroCount >= 6 || maxNotZeroCount == A.rows)
                    {
                        break;
                    }
                }
            }
            MCScalar a = new MCScalar((double)0);
            // Holds one result string per row, written only by that row's iteration. Rows whose
            // entry in the chosen column is zero keep "0".
            string[] adjResultStr = new string[A.rows];
            Parallel.For(0, A.rows, (i, loopstate) =>
            {
                try
                {
                    adjResultStr[i] = "0";

                    // Each iteration builds its own Adj because iterations run at the same time.
                    MCMat Adj = new MCMat("Adj", A.rows - 1, A.columns - 1, false);

                    bool isSingleNumber_ = isSingleNumber(A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), out double zeroOfPrintoutEntry);
                    // skip if equal to zero:
                    if (!isSingleNumber_ || zeroOfPrintoutEntry != 0.0)
                    {
                        MCScalar det = new MCScalar((double)0);
                        int k = 0;
                        for (int j = 0; j < A.rows; j++)
                        {
                            if (j != i)
                            {
                                // Copies all rows except i and all columns except maxColumn. l1
                                // packs the remaining columns to the left, so no gap is left where
                                // maxColumn was.
                                int l1 = 0;
                                for (int l2 = 0; l2 < A.columns; l2++)
                                {
                                    if (l2 != maxColumn)
                                    {
                                        Adj.m[k, l1++] = A.m[j, l2];
                                    }
                                }
                                k++;
                            }
                        }
                        // Each row gets a light copy of the simplifier and a plausibility checker
                        // bound to that copy, so parallel iterations do not share a simplifier
                        // instance.
                        MCExpressionSimplify p_mcExpressionSimplify = new MCExpressionSimplify();
                        mcExpressionSimplify.copyLightTo(p_mcExpressionSimplify);
                        MCExpressionPlausibility p_mcExpressionPlausibility = new MCExpressionPlausibility(p_mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        // The minor is computed serially by determinant, starting again at level
                        // 0.
                        MCMatError rcAdj = determinant(p_mcExpressionSimplify, Adj, ref det, 0);

                        if (rcAdj != MCMat.MCMatError.NOERROR)
                        {
                            rc = rcAdj;
                            loopstate.Stop();
                        }
                        else
                        {
                            // The term is formed on strings: the chosen-column entry times the
                            // minor's expression, stored in det.str_value.
                            MCExpression.doOperation(out det.str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), det.getStringValue(MCOptions.MCPrecision.HIGH));

                            if ((int)MCScalar.simplifyScalar(p_mcExpressionSimplify, det, 0) != 0)
                            {
                                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
                                loopstate.Stop();
                            }

                            // The string returned by checkPlausibility for the simplified term is
                            // what gets added up after the loop.
                            adjResultStr[i] = p_mcExpressionPlausibility.checkPlausibility(det.getStringValue(MCOptions.MCPrecision.HIGH));
                        }
                    }
                }
                catch 
                {
                    // Any exception in an iteration becomes EXCEPTION and asks the loop to stop
                    // starting further iterations.
                    rc = MCMatError.EXCEPTION;
                    loopstate.Stop();
                }
            });
            // An error from any iteration is returned before the sum is formed, and d is left
            // unchanged.
            if (rc != MCMatError.NOERROR)
            {
                return rc;
            }
            for (int i = 0; i < A.rows; i++)
            {
                // Each term's cofactor sign is (-1)^(i+maxColumn). For example, row 2 with
                // maxColumn 1 is subtracted.
                if ((i + maxColumn) % 2 == 0)
                {
                                //                       dest           operator                                         operand1                             operand2
                    doOperation(out a.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS,  a.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
                }
                else
                {
                    doOperation(out a.str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, a.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
                }
            }
            d = a;
            d.name = d_name_save;
            return rc;
        }


        /// <summary>
        /// Performs the same expansion as the Parallel.For variant, but with a fixed set of thrMax
        /// tasks that claim rows dynamically through launchedDetActionWorker. Each row's error code
        /// is collected after all tasks finish.
        /// </summary>
        public static MCMatError determinant_threaded(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar d, int level)
        {
            // determinant using cofactor expansion.  Thus is slow for large (nxn) matricies.
            if (!A.isQuadratic() || A.rows < 1)
            {
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            }

            string d_name_save = d.name;

            if (A.rows <= 3)
            {
                return determinant(mcExpressionSimplify, A, ref d, level + 1);
            }

            // for A.rows > 3

            int thrMax = Math.Min(MCVarious.nrOfProcessorCores, A.rows);

            // thrMax is the smaller of MCVarious.nrOfProcessorCores and the row count. For
            // example, a value of 8 with a 5x5 matrix starts 5 tasks.
            int maxColumn = 0;
            int maxNotZeroCount = -1;
            for (int i = 0; i < A.columns; i++)
            {
                // count all strings in the column which are not 0
                int notZeroCount = 0;
                for (int j = 0; j < A.rows; j++)
                {
                    bool isZero = isSingleNumber(A.m[j, i].getStringValue(MCOptions.MCPrecision.HIGH), out double zero_of_entry);
                    if (!isZero || zero_of_entry != 0.0)
                    {
                        notZeroCount++;
                    }
                }
                if (notZeroCount > maxNotZeroCount)
                {
                    maxNotZeroCount = notZeroCount;
                    maxColumn = i;
                    // Here the early-stop threshold is thrMax instead of a fixed 6: a column with
                    // at least as many nonzero entries as there are tasks is taken at once.
                    if (maxNotZeroCount >= thrMax || maxNotZeroCount == A.rows)
                    {
                        break;
                    }
                }
            }
            
            Task[] tasks = new Task[thrMax];
            for (int i = 0; i < tasks.Length; i++)
            {
                tasks[i] = null;
            }

            // A single lock object shared by all tasks. It guards only the row claiming in the
            // worker.
            var lockObj = new object();

            // An empty string marks a row that has not been claimed yet, so every row must start
            // as "". The worker replaces it under the lock.
            string[] adjResultStr = new string[A.rows];
            // Each row has its own error slot, so tasks never write the same slot. The first
            // non-NOERROR slot in row order is the one reported.
            MCMat.MCMatError[] rc = new MCMat.MCMatError[A.rows];
            for (int i = 0; i < A.rows; i++)
            {
                adjResultStr[i] = "";
                rc[i] = MCMatError.NOERROR;
            }

            MCLaunchedDetObjPassed[] mcObjs = new MCLaunchedDetObjPassed[thrMax];
            for (int i=0; i < thrMax; i++)
            {
                // Each task gets its own simplifier copy and, through the constructor, its own
                // plausibility checker. A, the result and error arrays and the lock are the same
                // objects for all tasks.
                MCExpressionSimplify mcExprSimplify_i = new MCExpressionSimplify();
                mcExpressionSimplify.copyLightTo(mcExprSimplify_i);
                mcObjs[i] = new MCLaunchedDetObjPassed(A, mcExprSimplify_i, maxColumn, adjResultStr, rc, lockObj);
                
                // The object is captured through a local because the lambda would otherwise read
                // the for-loop variable i, which has moved on by the time the task runs.
                MCLaunchedDetObjPassed mcObj = mcObjs[i];
                
                MCTask.throwIfCancellationRequested();

                // The tasks are started with MCTask.cancellationToken, so a task that has not
                // started yet does not run once that token is canceled.
                tasks[i] = Task.Factory.StartNew(() => launchedDetActionWorker(mcObj), MCTask.cancellationToken);
            }

            // Blocks until the tasks have finished. The cancellation check right after keeps a
            // cancel during the wait from flowing into the summation below.
            MCTask.waitAll(tasks);

            MCTask.throwIfCancellationRequested();

            // Checks errors in row order. The first failing row's code is returned, and d stays
            // unchanged.
            for (int i = 0; i < rc.Length; i++)
            {
                if (rc[i] != MCMat.MCMatError.NOERROR)
                {
                    return rc[i];
                }
            }
            MCScalar a = new MCScalar((double)0);

            // Adds the signed terms as in the Parallel.For variant, using (-1)^(i+maxColumn). Rows
            // skipped as zero contribute the "0" written when they were claimed.
            for (int i = 0; i < A.rows; i++)
            {
                if ((i + maxColumn) % 2 == 0)
                {
                    doOperation(out a.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, a.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
                }
                else
                {
                    doOperation(out a.str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, a.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
                }
            }
            d = a;
            d.name = d_name_save;

            return MCMatError.NOERROR;
        }

        /// <summary>
        /// Bundles what one worker task needs: a private simplifier and plausibility checker, plus
        /// references to the matrix, the chosen column, and the result strings, per-row error codes
        /// and lock that all tasks share.
        /// </summary>
        private class MCLaunchedDetObjPassed
        {
            public MCMat A;
            public MCExpressionSimplify mcExpressionSimplify;
            public MCExpressionPlausibility mcExpressionPlausibility;
            public int maxColumn;
            public string[] adjResultStr;
            public MCMatError[] rc;
            public object lockObject;

            public MCLaunchedDetObjPassed()
            {
                this.A = null; 
                this.mcExpressionSimplify = null;
                this.mcExpressionPlausibility = null;
                this.maxColumn = 0;
                this.adjResultStr = null;
                this.rc = null;
                this.lockObject = null;

            }
            public MCLaunchedDetObjPassed(MCMat ptrA, MCExpressionSimplify mcES, int maxCol, string[] adjRS, MCMatError[] rcMatError, Object lockObj)
            {
                this.A = ptrA;
                this.mcExpressionSimplify = mcES;
                // The plausibility checker is bound to the per-task simplifier copy passed in.
                this.mcExpressionPlausibility = new MCExpressionPlausibility(mcES, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                this.maxColumn = maxCol;
                this.adjResultStr = adjRS;
                this.rc = rcMatError;
                this.lockObject = lockObj;
            }
        }

        /// <summary>
        /// Runs in each task. It repeatedly claims the lowest unclaimed row and stores that row's
        /// unsigned term (entry times minor) as a string. It returns when no unclaimed row remains
        /// or when a row fails.
        /// </summary>
        private static void launchedDetActionWorker(object obj_para)
        {
            MCLaunchedDetObjPassed mcObj = (MCLaunchedDetObjPassed)obj_para;

            MCMat A = mcObj.A;
            MCExpressionSimplify mcExpressionSimplify = mcObj.mcExpressionSimplify;

            MCExpressionPlausibility mcExpressionPlausibility = mcObj.mcExpressionPlausibility;
            int maxColumn = mcObj.maxColumn;
            string[] adjResultStr = mcObj.adjResultStr;
            // i is declared outside the try so the catch block can record the error against the
            // row being worked on.
            int i = 0;
            try
            {
                for (i = 0; i < A.rows; i++)
                {
                    // ISSUE:
                    //
                    //     Synchronizing the work object obj[0] is allocated once for all threads with
                    //     the varialble i must be done somehow.
                    //     Otherwise some rows are missing, i.e. they are not calculated.
                    //
                    // Solution:
                    //
                    //     Lock all rows until the first value is selected by the thread.
                    //     Also take care that each thread checks if all values are already selected
                    //     and then nothing is to be done by the thread anymore
                    //     and the thread is returned.
                    //

                    bool rowAvailable = false;
                    lock (mcObj.lockObject)
                    {
                        // The scan can start at i because claims only ever turn "" into a
                        // non-empty string. Every row before i was already claimed when this task
                        // last looked.
                        for (int ii = i; ii < A.rows; ii++)
                        {
                            if (adjResultStr[ii].Length == 0)
                            {
                                i = ii;
                                adjResultStr[i] = "0";  // Any value not "" reserves of the row number i for the next thread.
                                                        // This value is re-set to the correct value later.
                                rowAvailable = true;
                                break;
                            }
                        }
                    }
                    if (!rowAvailable)
                    {
                        return; // no rows available anymore
                    }
                    // the following calculation is done by only one thread while all other threads
                    // are parallel busy calculating different rows as guarded by the lock.

                    MCMat Adj = new MCMat("Adj", A.rows - 1, A.columns - 1, false);

                    bool isSingleNumber_ = isSingleNumber(A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), out double zeroOfPrintoutEntry);
                    // skip if equal to zero:
                    if (!isSingleNumber_ || zeroOfPrintoutEntry != 0.0)
                    {
                        MCScalar det = new MCScalar((double)0);
                        int k = 0;
                        for (int j = 0; j < A.rows; j++)
                        {
                            if (j != i)
                            {
                                int l1 = 0;
                                for (int l2 = 0; l2 < A.columns; l2++)
                                {
                                    if (l2 != maxColumn)
                                    {
                                        Adj.m[k, l1++] = A.m[j, l2];
                                    }
                                }
                                k++;
                            }
                        }
                        // Each row's code goes into its own slot. On failure this task stops
                        // claiming rows, and the remaining rows are left to the other tasks.
                        mcObj.rc[i] = determinant(mcExpressionSimplify, Adj, ref det, 0);

                        if (mcObj.rc[i] != MCMat.MCMatError.NOERROR)
                        {
                            return;
                        }
                        else
                        {
                            MCExpression.doOperation(out det.str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), det.getStringValue(MCOptions.MCPrecision.HIGH));

                            if ((int)MCScalar.simplifyScalar(mcExpressionSimplify, det, 0) != 0)
                            {
                                mcObj.rc[i] = MCMatError.ERROR_SIMPLIFIED_TYPE;
                                return;
                            }

                            // Overwrites the "0" reservation with the row's term. For a zero entry
                            // in the chosen column, the reservation itself stays as the term.
                            adjResultStr[i] = mcExpressionPlausibility.checkPlausibility(det.getStringValue(MCOptions.MCPrecision.HIGH));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A cancellation is recorded as CANCELED. Any other exception is recorded as
                // EXCEPTION and is also passed, with its message, to MCTask.callCtsCancel.
                mcObj.rc[i] = MCTask.isOperationCanceledException(ex) ? MCMat.MCMatError.CANCELED : MCMat.MCMatError.EXCEPTION;
                if (mcObj.rc[i] == MCMat.MCMatError.EXCEPTION)
                {
                    MCTask.callCtsCancel(MCTask.MCCancellationReason.EXCEPTION, ex.Message);
                }
            }

        }

        //----------------------------------------------------



        /// <summary>
        /// Solve a matrix equation
        ///     A * x = B
        /// where A, x and B are matrices
        /// 
        /// The task can be singular, thus A need not have an inverse
        /// 
        /// 
        /// Sequential solution without multithreading, but interruptable
        /// </summary>
        /// <returns>success or error number</returns>
        public static MCMatError solve_GJP_WithSingularity(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat x, MCMat B, double tolerance, MCScalar valueToSet, int nrToSet, out List<int> indexesChanged)
        {
            // Collects, in ascending order, the columns of A that found no usable pivot. These are
            // the free variables.
            indexesChanged = new List<int> ();

            // x must be a different object from A and B, because x is reallocated and overwritten
            // below while A and B are read again in the final check.
            if (x == A || x == B)
            {
                return MCMat.MCMatError.ERROR_IDENTICAL_MATRICES;
            }

            // A must be square and B must have as many rows as A. B may have several columns, and
            // each is solved as its own right-hand side.
            if (B.rows != A.rows || A.columns != A.rows)
            {
                return MCMatError.ERROR_SIZE_ROWCOLUMN;
            }

            // x is resized to A.rows x B.columns only when its shape differs. Otherwise its
            // existing entries are overwritten.
            if (x.rows != A.rows || x.columns != B.columns)
            {
                x.clearAndDestroy();
                x.allocate(A.rows, B.columns);
                emptyFill(x);
            }

            MCExpressionEval mcExpressionEval = new MCExpressionEval(mcExpressionSimplify);

            // A zero valueToSet makes the free variables zero, so no term has to be moved to the
            // right-hand side.
            bool takeFreeVariablesAsZero = isNumberZero(valueToSet.getStringValue(MCOptions.MCPrecision.HIGH));

            int k, i, j;
            // selected_for_column[c] is the pivot row chosen for column c, and selected_for_row[r]
            // is the column that row r pivots; -1 means none. Both are sized by A.rows, which
            // equals A.columns here.
            int[] selected_for_column = new int[A.rows];
            int[] selected_for_row = new int[A.rows];
            string tempstr;

            double temp;


            // Elimination runs on A_ and B_, which the MCMat constructor builds from A and B. The
            // check at the end reads A and B themselves.
            MCMat A_ = new MCMat(A);     

            MCMat B_ = new MCMat(B);

            MCMatError rc = MCMatError.NOERROR;

            MCScalar sc_nul = new MCScalar((double)0);

            // Initialize temporary variables
            for (int ij = 0; ij < A.rows; ij++)
            {
                selected_for_column[ij] = -1;
                selected_for_row[ij] = -1;
            }

            // Guass-Jordan procedure with elimination: 
            // BEGIN
            for (k = 0; k < A_.columns; k++) // this is the moving column from left to right
            {
                MCTask.throwIfCancellationRequested();

                temp = 0;
                for (i = 0; i < A_.rows; i++)
                {
                    // Partial pivoting: among rows not yet used as pivots, take the one with the
                    // largest absolute value in column k. Because temp starts at 0 and the test is
                    // strict, an all-zero column selects no row. Example: column values 3, -5 and
                    // 4 with no row used pick row 1 with temp 5.
                    if (    selected_for_row[i] == -1
                        &&  temp < MCScalar.abs(A_.m[i, k])
                       )
                    {
                        temp = MCScalar.abs(A_.m[i, k]);
                        selected_for_column[k] = i;
                    }
                }
                // singular column, i.e. all its values are zero:
                if (selected_for_column[k] == -1 || temp <= tolerance)
                {
                    // A column that selected no row, or whose best value does not exceed
                    // tolerance, is free. It gets no pivot, and its index is appended to
                    // indexesChanged.
                    selected_for_column[k] = -1;
                    indexesChanged.Add(k);

                    for (i = 0; i < A_.rows; i++)
                    {
                        // nrToSet -1 means every free variable takes valueToSet. Otherwise only
                        // the free variable whose position in indexesChanged equals nrToSet takes
                        // it, and Count - 1 is this column's position. For that variable,
                        // valueToSet times the column entry is moved to the right-hand side (b -=
                        // v*a) before the column is cleared.
                        if (   (nrToSet == -1 || nrToSet == indexesChanged.Count - 1)
                            && !takeFreeVariablesAsZero
                            )
                        {

                            for (j = 0; j < B_.columns; j++)
                            {
                                doOperation(out tempstr, MCExpression.MCExprSymbolicOp.MCOP_MUL, valueToSet.getStringValue(MCOptions.MCPrecision.HIGH), A_.m[i, k].getStringValue(MCOptions.MCPrecision.HIGH));
                                doOperation(out B_.m[i, j].str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, B_.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH), tempstr);
                                // valueUpdate evaluates the new expression string again with
                                // mcExpressionEval. The text argument names the step.
                                bool ok = B_.m[i, j].valueUpdate(mcExpressionEval, "b[i,c]=b[" + i.ToString() + "," + j.ToString() + "] in solve_GJP_WithSingularitySymbolically() (1)");
                            }
                        }
                        // The free column is zeroed in every row, so later elimination and back
                        // substitution leave it out.
                        A_.m[i, k] = new MCScalar(sc_nul);
                    }
                    continue;
                }
                else
                {
                    // Marks the pivot row as used, then eliminates column k from every row that is
                    // not yet a pivot row. Pivot rows of earlier columns keep their column-k
                    // entries here; the backward pass clears them.
                    selected_for_row[selected_for_column[k]] = k;
                    for (i = 0; i < A_.rows; i++)
                    {
                        if (selected_for_row[i] == -1)
                        {
                            // factor = a[i,k] / pivot. a[i,k] is set to zero directly rather than
                            // computed. Only columns to the right of k are updated, because
                            // columns to the left are already zero in these rows.
                            doOperation(out tempstr, MCExpression.MCExprSymbolicOp.MCOP_DIV, A_.m[i, k].getStringValue(MCOptions.MCPrecision.HIGH), A_.m[selected_for_column[k], k].getStringValue(MCOptions.MCPrecision.HIGH));
                            A_.m[i, k] = new MCScalar(sc_nul);

                            // The bound uses A_.rows because A_ is square.
                            for (j = k + 1; j < A_.rows; j++)
                            {
                                string t;
                                doOperation(out t, MCExpression.MCExprSymbolicOp.MCOP_MUL, tempstr, A_.m[selected_for_column[k], j].getStringValue(MCOptions.MCPrecision.HIGH));
                                doOperation(out A_.m[i, j].str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, A_.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH), t);
                                bool ok = A_.m[i, j].valueUpdate(mcExpressionEval, "a[i,j]=b[" + i.ToString() + "," + j.ToString() + "] in solve_GJP_WithSingularitySymbolically() (2)");
                            }
                            for (j = 0; j < B_.columns; j++)
                            {
                                string t;
                                doOperation(out t, MCExpression.MCExprSymbolicOp.MCOP_MUL, tempstr, B_.m[selected_for_column[k], j].getStringValue(MCOptions.MCPrecision.HIGH));
                                doOperation(out B_.m[i, j].str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, B_.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH), t);
                                bool ok = B_.m[i, j].valueUpdate(mcExpressionEval, "b[i,c]=b[" + i.ToString() + "," + j.ToString() + "] in solve_GJP_WithSingularitySymbolically() (3)");
                            }
                        }
                    }
                }
            }
            // Backward pass from the last column down: each pivot column k is removed from the
            // pivot rows of earlier columns. Only B_ is updated and a[sel[i],k] is zeroed, because
            // higher k already cleared those rows to the right of k. Each pivot row ends with just
            // its pivot entry.
            for (k = A_.columns - 1; k >= 1; k--)
            {
                MCTask.throwIfCancellationRequested();

                if (selected_for_column[k] != -1)
                {
                    for (i = k - 1; i >= 0; i--)
                    {
                        if (selected_for_column[i] != -1)
                        {
                            doOperation(out tempstr, MCExpression.MCExprSymbolicOp.MCOP_DIV, A_.m[selected_for_column[i], k].getStringValue(MCOptions.MCPrecision.HIGH), A_.m[selected_for_column[k], k].getStringValue(MCOptions.MCPrecision.HIGH));
                            A_.m[selected_for_column[i], k] = new MCScalar(sc_nul);
                            for (j = 0; j < B_.columns; j++)
                            {
                                string t;
                                doOperation(out t, MCExpression.MCExprSymbolicOp.MCOP_MUL, tempstr, B_.m[selected_for_column[k], j].getStringValue(MCOptions.MCPrecision.HIGH));
                                doOperation(out B_.m[selected_for_column[i], j].str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, B_.m[selected_for_column[i], j].getStringValue(MCOptions.MCPrecision.HIGH), t);
                                bool ok = B_.m[selected_for_column[i], j].valueUpdate(mcExpressionEval, "b[p[i],c]=b[p[" + i.ToString() + "]," + j.ToString() + "]=b[" + selected_for_column[i].ToString() + "," + j.ToString() + "] in solve_GJP_WithSingularitySymbolically() (4)");
                            }
                        }
                    }
                }
            }

            // Free variables get valueToSet when all free variables are set or when this is the
            // nrToSet-th one, which matches the right-hand-side adjustment in the forward pass;
            // otherwise they get zero. Pivoted variables are B_ divided by their pivot entry.
            for (j = 0; j < B_.columns; j++)
            {
                for (i = 0; i < A_.rows; i++)
                {
                    if (selected_for_column[i] == -1)
                    {
                        if (nrToSet == -1 || (nrToSet < indexesChanged.Count && i == indexesChanged[nrToSet]))
                        {
                            x.m[i, j] = valueToSet.getCopy();
                        }
                        else
                        {
                            x.m[i, j] = new MCScalar(sc_nul);
                        }
                    }
                    else
                    {
                        // Example: a pivot entry of 2 and a B_ entry of 6 in that row give x = 6/2
                        // = 3.
                        doOperation(out x.m[i, j].str_value, MCExpression.MCExprSymbolicOp.MCOP_DIV, B_.m[selected_for_column[i], j].getStringValue(MCOptions.MCPrecision.HIGH), A_.m[selected_for_column[i], i].getStringValue(MCOptions.MCPrecision.HIGH));
                        bool ok = x.m[i, j].valueUpdate(mcExpressionEval, "x[i,c]=x[" + i.ToString() + "," + j.ToString() + "] in solve_GJP_WithSingularitySymbolically() (5)");
                    }
                }
            }
            // Entries of x are simplified. When free variables exist, this result code is replaced
            // below.
            rc = simplifyMat(mcExpressionSimplify, x, 0);

            // With free variables the system may have no solution, so A*x is recomputed with the
            // original A and compared with B using Const_CheckToleranceInSingularityAlg.
            if (indexesChanged.Count > 0)
            {
                MCMat Ax = new MCMat("Ax", B.rows, B.columns, false);
                rc = MCMat.matProduct(A, x, Ax, null, 0);
                if (rc != MCMat.MCMatError.NOERROR)
                {
                    return rc;
                }
                // A true result from deltaPrecision is reported as ERROR_NO_SOLUTION. Example:
                // A=[[1,1],[1,1]], B=(1,2) and valueToSet 0 leave column 1 free, giving x=(1,0)
                // and A*x=(1,1) against B=(1,2).
                if (deltaPrecision(Ax, B, Const_CheckToleranceInSingularityAlg) != false)
                {
                    return MCMat.MCMatError.ERROR_NO_SOLUTION;
                }
            }
            return rc;

        }



        // Calculate spur of matrix A
        public static MCMatError spur(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar sp, int level)
        {
            MCMatError rc = MCMatError.NOERROR;

            // Rejects non-square and empty matrices before sp is changed.
            if (!A.isQuadratic() || A.rows < 1)
            {
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            }

            string str_save = sp.name;
            // The sum starts from a fresh zero scalar. The caller's name saved above is put back
            // at the end.
            sp = new MCScalar("Spur",(double)0.0,MCScalar.MCScalarType.INTERMEDIATE);
            for (int i = 0; i < A.rows; i++)
            {
                // Adds the diagonal entries in order. For example, [[a,b],[c,d]] accumulates 0 + a
                // + d before simplification.
                doOperation(out sp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sp, A.m[i, i]);
            }
            // A nonzero code from simplifyScalar makes rc ERROR_SIMPLIFIED_TYPE, but sp is still
            // renamed and returned.
            if ((int)MCScalar.simplifyScalar(mcExpressionSimplify, sp, level + 1) != 0)
            {
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
            }

            sp.name = str_save;

            return rc;
        }

        // Calculate dot product of vectors A and B
        public static MCMatError dotProduct(
            MCExpressionSimplify mcExpressionSimplify,
            MCMat A, MCMat B, ref MCScalar dp,
            int level)
        {

            MCMatError rc = MCMatError.NOERROR;

            // Two vectors flagged as 3D go to dotProduct3D before any shape check, so the general
            // check applies only to other inputs.
            if (A.is3dVector && B.is3dVector)
            {
                return MCMatSymbolic.dotProduct3D(mcExpressionSimplify, A, B, ref dp, level + 1);
            }

            // Both must be vectors with the same row count. Only column 0 of each is read.
            if (!A.isVector() || !B.isVector() || A.rows != B.rows)
            {
                return MCMatError.ERROR_SIZE_ROWCOLUMN;
            }

            string str_save = dp.name;
            dp = new MCScalar((double)0);

            // When A and B are the same object, each term is built with MCOP_SQUARED on one
            // operand instead of a product of two.
            if (A == B)
            {
                for (int i = 0; i < A.rows; i++)
                {
                    MCScalar sc_help = new MCScalar();
                    doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[i, (int)0], null);
                    doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);
                }
            }
            else
            {
                for (int i = 0; i < A.rows; i++)
                {
                    MCScalar sc_help = new MCScalar();
                    // Example: (1,2,3)·(4,5,6) adds 4 + 10 + 18 = 32.
                    doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, (int)0], B.m[i, (int)0]);
                    doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);
                }

            }

            // As in spur, a simplification failure sets rc but the assembled sum is still returned
            // under the caller's name.
            if ((int)MCScalar.simplifyScalar(mcExpressionSimplify, dp, level + 1) != 0)
            {
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
            }

            dp.name = str_save;

            return rc;

        }

        // Calculate dot product of vectors A and B if A,B are known to be 3-dim vectors
        public static MCMatError dotProduct3D(
            MCExpressionSimplify mcExpressionSimplify,
            MCMat A, MCMat B, ref MCScalar dp,
            int level)
        {

            // Reads exactly rows 0 to 2 of column 0 and relies on the is3dVector flag rather than
            // the row count.
            MCMatError rc = MCMatError.NOERROR;

            if (!A.is3dVector || !B.is3dVector)
            {
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            }

            string str_save = dp.name;
            dp = new MCScalar((double)0);

            if (A == B)
            {
                MCScalar sc_help = new MCScalar();
                doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[0, (int)0], null);
                doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);

                doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[1, (int)0], null);
                doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);

                doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[2, (int)0], null);
                doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);
            }
            else
            {
                MCScalar sc_help = new MCScalar();
                doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[0, (int)0], B.m[0, (int)0]);
                doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);

                doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[1, (int)0], B.m[1, (int)0]);
                doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);

                doOperation(out sc_help, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[2, (int)0], B.m[2, (int)0]);
                doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, sc_help);

            }

            if ((int)MCScalar.simplifyScalar(mcExpressionSimplify, dp, level + 1) != 0)
            {
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
            }

            dp.name = str_save;

            return rc;

        }

        // Calculate the length(2-norm) of a 3-dim vector
        public static MCMatError length3D(
            MCExpressionSimplify mcExpressionSimplify,
            MCMat A, ref MCScalar len,
            int level)
        {
            // Only 3D vectors of real type are accepted. The second test rejects any other matrix
            // value type.
            if (!A.is3dVector)
            {
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            }
            if (A.getMatrixType() != MCMatValueType.REAL)
            {
                return MCMatError.ERROR_TYPE_NOT_REAL_OR_DRAFT;
            }

            string str_save = len.name;

            // len receives the dot product of A with itself, which takes the squared branch of
            // dotProduct3D.
            MCMatSymbolic.dotProduct3D(mcExpressionSimplify, A, A, ref len, level + 1);
            // Both forms are updated: the string is wrapped in sqrt(...) and d_value becomes the
            // square root. For example, (3,4,0) gives a dot product of 25 and a d_value of 5.
            len.str_value = "sqrt(" + len.str_value + ")";

            len.d_value = Math.Sqrt(len.d_value);
            len.name = str_save;

            return MCMatError.NOERROR;
        }

    }
}
