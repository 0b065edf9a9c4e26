/*
 * Performs symbolic matrix arithmetic on matrices whose entries are expression scalars: sums,
 * differences, scaling, products, trace, dot and cross products, vector length and determinants.
 * Each operation builds result entries with MCExpressionSimplify.doOperation and then runs one
 * simplification pass, either simplifyMat over a whole matrix or simplifyScalar on a single
 * result, passing the recursion level on. Results go into a caller-supplied matrix C, which is
 * reallocated when its shape differs, or into a ref scalar that is replaced and then given back
 * its original name. Vectors flagged is3dVector are routed to variants that touch only three
 * components and reset a fourth homogeneous component to 1. Determinants use closed formulas up to
 * 3x3 and cofactor expansion beyond that, and two parallel variants spread the minors over worker
 * tasks that each get their own light copy of the simplifier.
 */
using System;
using System.Numerics;
using System.Threading.Tasks;
using static SelvaVel.MCScalar;

namespace SelvaVel
{
    /// <summary>
    /// All members are static and report problems through MCMatError codes rather than exceptions,
    /// apart from cancellation raised by MCTask.throwIfCancellationRequested.
    /// </summary>
    public class MCMatSymbolic : MCMat
    {
        /// <summary>
        /// Simplifies every entry of A in place. Each entry is turned into its high-precision
        /// string, prepared and simplified one level deeper. A non-scalar result sets
        /// ERROR_SIMPLIFIED_TYPE but the loop keeps going, so the remaining entries are still
        /// simplified and the failing entry keeps its old value. A matrix with no rows returns
        /// NOERROR.
        /// </summary>
        public static MCMatError simplifyMat (MCExpressionSimplify mcExpressionSimplify, MCMat A, int level)
        {
            MCMatError rc = MCMatError.NOERROR;
            MCSymTab st;

            for (int i = 0; i < A.rows; i++)
            {
                for (int j = 0; j < A.columns; j++)
                {
                    // The entry goes through its string form, so the simplifier sees exactly the
                    // text the scalar would print at high precision.
                    st = mcExpressionSimplify.simplify(MCExpression.prepareForProcessing(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH)), level + 1);
                    if (st.isScalar())
                    {
                        st.mcScalar.copyTo(A.m[i, j]);
                        // The simplified text is written after copyTo, so the entry ends up with
                        // the simplifier's string form as well as its numeric part.
                        A.m[i, j].str_value = st.simplified_Str;
                    }
                    else
                        rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
                }
            }
            return rc;
        }

        /// <summary>
        /// Evaluates the entries of A numerically in place. A non-scalar evaluation result sets
        /// ERROR_EVAL_TYPE but does not stop the loop, so the later entries are still evaluated.
        /// </summary>
        public static MCMatError evalMat(MCExpressionEval mcExpressionEval, MCMat A, int level = 0)
        {
            MCMatError rc = MCMatError.NOERROR;
            MCSymTab st;

            for (int i = 0; i < A.rows; i++)
            {
                for (int j = 0; j < A.columns; j++)
                {
                    // Entries that are not symbolic, or that are drafts, are left exactly as they
                    // are.
                    if (A.m[i, j].isSymbolic() && !A.m[i, j].isDraft())
                    {
                        string str = MCExpression.prepareForProcessing(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH));
                        st = mcExpressionEval.eval(str, level + 1);
                        if (st.isScalar())
                        {
                            A.m[i, j].getNumericValueFrom(st.mcScalar);
                        }
                        else
                            rc = MCMatError.ERROR_EVAL_TYPE;
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Computes the determinant of square matrix A into d. Sizes 1 to 3 use closed formulas.
        /// Larger sizes expand along column 0 and call this method recursively on each minor, so
        /// the cost grows roughly factorially with size, reduced only by rows whose first-column
        /// entry is a literal zero. The combined result is simplified once at the end; a
        /// simplification failure returns ERROR_SIMPLIFIED_TYPE but still leaves the unsimplified d
        /// in place.
        /// </summary>
        public static MCMatError determinant(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar d, int level)
        {
            // Checked on every call, including every recursive call for a minor, so a cancel
            // request is noticed at any depth of the expansion.
            MCTask.throwIfCancellationRequested();
            MCMatError rc = MCMatError.NOERROR;
            string dName;
            if (!A.isQuadratic() || A.rows < 1)
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            // d is replaced by new scalar objects below, so its name is saved here and put back at
            // the end.
            dName = d.name;

            // A 1x1 determinant is the single entry, wrapped in a new scalar so that renaming d
            // later cannot rename the entry of A.
            if (A.rows == 1)
                d = new MCScalar(A.m[0, 0]);
            else if (A.rows == 2)
            { // ad - bc
                MCScalar mul1 = null, mul2 = null;
                MCExpressionSimplify.doOperation(out mul1, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[0, 0], A.m[1, 1]);
                MCExpressionSimplify.doOperation(out mul2, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[1, 0], A.m[0, 1]);
                MCExpressionSimplify.doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_MINUS, mul1, mul2);
            }
            else if (A.rows == 3)
            { // a(ei − fh) − b(di − fg) + c(dh − eg)
                MCScalar ae = null, af = null, aef = null, a_ei = null;
                MCScalar b_di = null, bdg = null;
                MCScalar c_dh = null, ceg = null;

                // The letters in these comments name the entries column by column: a, b, c are
                // m[0,0], m[1,0], m[2,0] and d, e, f the second column. This expands the
                // transpose, which has the same determinant. The variables ae and af are only
                // scratch slots and are reused for other products below.
                MCExpressionSimplify.doOperation(out ae, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[1, 1], A.m[2, 2]);    // e * i
                MCExpressionSimplify.doOperation(out af, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[2, 1], A.m[1, 2]);    // f * h
                MCExpressionSimplify.doOperation(out aef, MCExpression.MCExprSymbolicOp.MCOP_MINUS, ae, af);             // (ei − fh)
                MCExpressionSimplify.doOperation(out a_ei, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[0, 0], aef);      // a * (ei − fh)

                MCExpressionSimplify.doOperation(out af, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[0, 1], A.m[2, 2]);    // d * i
                MCExpressionSimplify.doOperation(out ae, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[2, 1], A.m[0, 2]);    // f * g
                MCExpressionSimplify.doOperation(out b_di, MCExpression.MCExprSymbolicOp.MCOP_MINUS, af, ae);             // (di − fg)
                MCExpressionSimplify.doOperation(out bdg, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[1, 0], b_di);        // b * (di − fg)

                MCExpressionSimplify.doOperation(out af, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[0, 1], A.m[1, 2]);    // d * h
                MCExpressionSimplify.doOperation(out ae, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[1, 1], A.m[0, 2]);    // e * g
                MCExpressionSimplify.doOperation(out c_dh, MCExpression.MCExprSymbolicOp.MCOP_MINUS, af, ae);             // (dh − eg)
                MCExpressionSimplify.doOperation(out ceg, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[2, 0], c_dh);       // c * (dh − eg)

                // Combines a(ei − fh) − b(di − fg) + c(dh − eg); the second call feeds the current
                // d back in as its left operand.
                MCExpressionSimplify.doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_MINUS, a_ei, bdg);
                MCExpressionSimplify.doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_PLUS, d, ceg);
            }
            else if (A.rows > 3)
            {
                // One minor buffer is allocated and refilled for each expanded row, because each
                // recursive call is finished before the next fill.
                MCMat Adj = new MCMat("Adj", A.rows - 1, A.columns - 1, false);
                // Starts the cofactor sum at numeric zero, so a column made entirely of literal
                // zeros yields 0.
                d = new MCScalar(0.0);

                for (int i = 0; i < A.rows; i++)
                {
                    double d_val;
                    // Rows whose first-column entry is a plain number equal to 0 contribute
                    // nothing and are skipped without computing a minor. Symbolic entries and any
                    // non-zero number are always expanded.
                    if (!MCExpression.isSingleNumber(A.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH), out d_val) || d_val != 0.0)
                    {
                        int i_detMat = 0;
                        MCScalar detAdj = new MCScalar(0.0);

                        // Builds the minor by dropping row i and column 0; i_detMat counts only
                        // the rows that are kept. Example for 4x4 and i = 1: rows 0, 2, 3 become
                        // minor rows 0, 1, 2, and columns 1 to 3 become 0 to 2.
                        for (int i_mat = 0; i_mat < A.rows; i_mat++)
                        {
                            if (i_mat != i)
                            {
                                for (int j_mat = 1; j_mat < A.columns; j_mat++)
                                    Adj.m[i_detMat, j_mat - 1] = A.m[i_mat, j_mat];
                                i_detMat++;
                             }
                        }

                        // The first failure from a minor is returned at once, and the partial sum
                        // in d is discarded.
                        rc = determinant(mcExpressionSimplify, Adj, ref detAdj, level + 1);
                        if (rc != MCMatError.NOERROR)
                            return rc;
                        MCExpressionSimplify.doOperation(out detAdj, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, 0], detAdj);

                        // The cofactor sign is (−1)^(i+0), so even rows add and odd rows subtract.
                        // Example: a first column (2, 0, x, 0) gives d = 2·det(M0) + x·det(M2),
                        // since rows 1 and 3 are skipped.
                        if (i % 2 == 0)
                            MCExpressionSimplify.doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_PLUS, d, detAdj);
                        else
                            MCExpressionSimplify.doOperation(out d, MCExpression.MCExprSymbolicOp.MCOP_MINUS, d, detAdj);
                    }
                }
        }
            // Runs one level below the caller's level, the same way as the recursive calls.
            if (MCScalar.simplifyScalar(mcExpressionSimplify, d, level + 1) != MCScalarError.NOERROR)
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;

            d.name = dName;
            return rc;
        }

        /// <summary>
        /// Computes the determinant with a Parallel.For loop over the rows of a chosen expansion
        /// column. Each iteration computes one signed-free cofactor term as a string, and the terms
        /// are summed sequentially afterwards. Matrices up to 3x3 go straight to determinant. The
        /// final sum is built only in the string value of d, and no simplifyScalar call follows it.
        /// </summary>
        public static MCMatError determinant_FormerThreadedTPLVersion(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar d, int level)
        {
            MCMatError rc = MCMatError.NOERROR;
            string dName;
            if (!A.isQuadratic() || A.rows < 1)
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            dName = d.name;

            // Small matrices do not benefit from parallel minors, so the sequential closed
            // formulas are used.
            if (A.rows <= 3)
            {
                rc = determinant(mcExpressionSimplify, A, ref d, level + 1);
                return rc;
            }

            // Picks the expansion column by counting, for each column, the entries that are not a
            // literal numeric 0. It keeps the first column with the highest count, and stops early
            // once a count reaches 6 or the full row count. Since maxCol starts at −1, column 0 is
            // always a candidate, so maxColumn is valid even if every count is zero.
            int maxColumn = 0, maxCol = -1;
            for (int j = 0; j < A.columns; j++)
            {
                int temp = 0;

                for (int i = 0; i < A.rows; i++)
                {
                    double d_val;
                    if (!MCExpression.isSingleNumber(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH), out d_val) || d_val != 0.0)
                        temp++;
                }
                if (temp > maxCol)
                {
                    maxCol = temp;
                    maxColumn = j;
                    if (maxCol >= 6 || maxCol == A.rows)
                        break;
                }
            }

            MCScalar detAdj = new MCScalar(0.0);
            // One slot per row. Each iteration writes only its own index, so the slots need no
            // locking.
            string[] adjResultStr = new string[A.rows];

            // Each iteration builds its own minor buffer, since iterations can run at the same
            // time.
            System.Threading.Tasks.Parallel.For (0, A.rows, (i, loopstate)  => 
            {
            try
            {
                    // Preset to "0" so that rows with a zero pivot, or rows stopped by an error,
                    // still add a neutral term.
                    adjResultStr[i] = "0";

                    MCMat Adj = new MCMat("Adj", A.rows - 1, A.columns - 1, false);
                    double d_val;

                    if (!MCExpression.isSingleNumber(A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), out d_val) || d_val != 0.0)
                    {
                        int i_detMat = 0;
                        MCScalar tmpd = new MCScalar(0.0);

                        for (int i_mat = 0; i_mat < A.rows; i_mat++)
                            if (i_mat != i)
                            {
                                int j_detMat = 0;

                                for (int j_mat = 0; j_mat < A.columns; j_mat++)
                                    if (j_mat != maxColumn)
                                        Adj.m[i_detMat, j_detMat++] = A.m[i_mat, j_mat];
                                i_detMat++;
                            }
                        
                        // Each iteration simplifies with its own light copy of the simplifier, and
                        // the plausibility checker is bound to that copy, so parallel iterations
                        // do not share one simplifier instance.
                        MCExpressionSimplify p_mcExpressionSimplify = new MCExpressionSimplify();
                        mcExpressionSimplify.copyLightTo(p_mcExpressionSimplify);
                        MCExpressionPlausibility p_mcPlausibility = new MCExpressionPlausibility(p_mcExpressionSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                        // The minor's recursion level restarts at 0 inside the worker, independent
                        // of the caller's level.
                        MCMatError det_rc = determinant(p_mcExpressionSimplify, Adj, ref tmpd, 0);
                        if (det_rc != MCMatError.NOERROR)
                        {
                            rc = det_rc;
                            // Stop prevents further iterations from starting; iterations already
                            // running still finish.
                            loopstate.Stop();
                        }
                        else
                        {
                            // Multiplies the pivot entry by the minor's determinant as strings,
                            // writing the product straight into tmpd's string value before it is
                            // simplified.
                            MCExpression.doOperation(out tmpd.str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), tmpd.getStringValue(MCOptions.MCPrecision.HIGH));

                            if (MCScalar.simplifyScalar(p_mcExpressionSimplify, tmpd, 0) != MCScalarError.NOERROR)
                            {
                                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;
                                loopstate.Stop();
                            }
                            // The stored term is the plausibility-checked string, not the scalar
                            // itself. This line also runs after a failed simplification has
                            // already set rc.
                            adjResultStr[i] = p_mcPlausibility.checkPlausibility(tmpd.getStringValue(MCOptions.MCPrecision.HIGH));
                        }
                    }
                }
            catch 
            {
                    rc = MCMatError.EXCEPTION;
                    loopstate.Stop();
                }
            } );

            // Any error recorded during the loop discards all terms.
            if (rc != MCMatError.NOERROR)
                return rc;

            // Applies the cofactor sign (−1)^(i+maxColumn) while summing the term strings in row
            // order. Example: with maxColumn = 1, row 0 is subtracted, row 1 is added, and so on.
            for (int i = 0; i < A.rows; i++)
            {
                if ((i+ maxColumn)% 2 == 0)
                    MCExpression.doOperation(out detAdj.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, detAdj.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
                else
                    MCExpression.doOperation(out detAdj.str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, detAdj.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
            }
            d = detAdj;
            d.name = dName;
            return rc;
        }

        /// <summary>
        /// Computes the determinant by expanding along one column, with a fixed pool of tasks that
        /// claim rows from a shared table until none are left. Each task works on its own light
        /// copy of the simplifier and writes a result string and an error code per row. After all
        /// tasks finish, the first error in row order is returned; otherwise the signed terms are
        /// summed as strings into d. Like the Parallel.For variant, the final sum is not simplified
        /// again.
        /// </summary>
        public static MCMatError determinant_threaded(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar d, int level)
        {
            if (!A.isQuadratic() || A.rows < 1)
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            string dName = d.name;

            if (A.rows <= 3)
                return determinant(mcExpressionSimplify, A, ref d, level + 1);

            // No more tasks than rows are started, since each task needs at least one row to
            // claim.
            int nrThreads = Math.Min (MCVarious.nrOfProcessorCores, A.rows);
            int maxColumn = 0, lengthColumn = -1;
            for (int j = 0; j < A.columns; j++)
            {
                int temp = 0;

                for (int i = 0; i < A.rows; i++)
                {
                    double d_val;
                    if (!MCExpression.isSingleNumber(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH), out d_val) || d_val != 0.0)
                        temp++;
                }
                if (temp > lengthColumn)
                {
                    lengthColumn = temp;
                    maxColumn = j;
                    // Stops searching once a column has at least one non-zero-looking entry per
                    // task, or is fully populated; otherwise the column with the highest count
                    // wins.
                    if (lengthColumn >= nrThreads || lengthColumn == A.rows)
                        break;
                }
            }

            Task[] tasks = new Task[nrThreads];
            for (int i = 0; i < tasks.Length; i++)
                tasks[i] = null;

            object lockobj = new object();
            // An empty string marks a row as unclaimed; workers set it to "0" when claiming it and
            // replace that with the term once the row is done.
            string[] adjResultStr = new string[A.rows];
            MCMatError[] rc = new MCMatError[A.rows];
            for (int i = 0; i < A.rows; i++)
            {
                adjResultStr[i] = string.Empty;
                rc[i] = MCMatError.NOERROR;
            }
            // Every worker shares A, the expansion column, the result and error tables and the
            // lock, but gets its own simplifier copy.
            MCLaunchedDetObjPassed[] mcObj = new MCLaunchedDetObjPassed[nrThreads];
            for (int i = 0; i < nrThreads; i++)
            {
                MCExpressionSimplify p_mcExpressionSimplify = new MCExpressionSimplify();
                mcExpressionSimplify.copyLightTo(p_mcExpressionSimplify);
                mcObj[i] = new MCLaunchedDetObjPassed(A, p_mcExpressionSimplify, maxColumn, adjResultStr, rc, lockobj);
                // The lambda captures this local instead of mcObj[i], so each task keeps its own
                // object even though the loop variable i keeps changing.
                MCLaunchedDetObjPassed mcObj_ = mcObj[i];
                // Checked before each task is started, so a pending cancel stops the launch loop
                // and no further tasks are created.
                MCTask.throwIfCancellationRequested();
                tasks[i] = Task.Factory.StartNew(() => launchedDetActionWorker(mcObj_), MCTask.cancellationToken);
            }

            // A cancellation during the work surfaces as an exception right after all tasks have
            // ended, before any result is read.
            MCTask.waitAll(tasks);
            MCTask.throwIfCancellationRequested();

            // Rows are checked in index order, so the reported error is the one from the lowest
            // failing row, not the first one that happened in time.
            for (int i = 0; i < rc.Length; i++)
                if (rc[i] != MCMatError.NOERROR)
                    return rc[i];

            MCScalar detAdj = new MCScalar(0.0);
            // Same signed summation as the TPL variant: (−1)^(i+maxColumn) decides between plus
            // and minus, and zero-pivot rows add their preset "0".
            for (int i = 0; i < A.rows; i++)
            {
                if ((i + maxColumn) % 2 == 0)
                    MCExpression.doOperation(out detAdj.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, detAdj.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
                else
                    MCExpression.doOperation(out detAdj.str_value, MCExpression.MCExprSymbolicOp.MCOP_MINUS, detAdj.getStringValue(MCOptions.MCPrecision.HIGH), adjResultStr[i]);
            }
            d = detAdj;
            d.name = dName;
            return MCMatError.NOERROR;
        }

        /// <summary>
        /// Bundles everything one determinant worker needs into a single object passed to
        /// launchedDetActionWorker. The arrays and the lock object are shared by all workers, while
        /// the simplifier and plausibility checker belong to one worker.
        /// </summary>
        private class MCLaunchedDetObjPassed
        {
            public MCMat A;
            public MCExpressionSimplify mcExpressionSimplify;
            public MCExpressionPlausibility mcExpressionPlausibility;
            public int maxColumn;
            public string[] adjResultStr;
            public MCMat.MCMatError[] rc;
            public object lockObject;

            public MCLaunchedDetObjPassed()
            {
                A = null;
                mcExpressionSimplify = null;
                mcExpressionPlausibility = null;
                maxColumn = 0;
                adjResultStr = null;
                rc = null;
                lockObject = null;
            }

            /// <summary>
            /// The plausibility checker is created here around the worker's own simplifier, so
            /// checks never touch another worker's simplifier.
            /// </summary>
            public MCLaunchedDetObjPassed(MCMat ptrA, MCExpressionSimplify mcES, int maxCol, string[] adjRS, MCMat.MCMatError[] rcMatError, object lockObj)
            {
                A = ptrA;
                mcExpressionSimplify = mcES;
                mcExpressionPlausibility= new MCExpressionPlausibility(mcES, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                maxColumn = maxCol;
                adjResultStr = adjRS;
                rc = rcMatError;
                lockObject = lockObj;
            }
        }
        /// <summary>
        /// Repeatedly claims the next unclaimed row under the shared lock and computes that row's
        /// cofactor term: the pivot entry times the determinant of the minor without that row and
        /// the expansion column. It returns when no unclaimed row is left, or right after recording
        /// an error for the current row. Other workers keep running and claim the remaining rows.
        /// </summary>
        private static void launchedDetActionWorker(Object obj_para)
        {
            MCLaunchedDetObjPassed mcObj = (MCLaunchedDetObjPassed)obj_para;
            MCMat A = mcObj.A;
            MCExpressionSimplify mcExpressionSimplify = mcObj.mcExpressionSimplify;
            MCExpressionPlausibility mcExpressionPlausibility = mcObj.mcExpressionPlausibility;
            int maxColumn = mcObj.maxColumn;
            string[] adjResultStr = mcObj.adjResultStr;
            int i = 0;

            try
            {
                for (i = 0; i < A.rows; i++)
                {
                    bool search_one = false;
                    // Claiming happens under the lock, so each row is processed by exactly one
                    // worker. The scan resumes at i because every row before it was already seen
                    // as claimed.
                    lock (mcObj.lockObject)
                    {
                        for (int i_ = i; i_ < A.rows; i_++)
                            if (adjResultStr[i_].Length == 0)
                            {
                                i = i_;
                                adjResultStr[i] = "0";
                                search_one = true;
                                break;
                            }
                    }
                    // No unclaimed row at or after i means every row already has an owner, so this
                    // worker is done.
                    if (!search_one)
                        return;

                    double d_val;

                    // A literal numeric 0 in the pivot column leaves the row's claimed "0" as its
                    // term.
                    if (!MCExpression.isSingleNumber(A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), out d_val) || d_val != 0.0)
                    {
                        MCMat Adj = new MCMat("Adj", A.rows - 1, A.columns - 1, false);
                        MCScalar tmpd = new MCScalar(0.0);
                        int i_detMat = 0;

                        for (int i_mat = 0; i_mat < A.rows; i_mat++)
                            if (i_mat != i)
                            {
                                int j_detMat = 0;

                                for (int j_mat = 0; j_mat < A.columns; j_mat++)
                                    if (j_mat != maxColumn)
                                        Adj.m[i_detMat, j_detMat++] = A.m[i_mat, j_mat];
                                i_detMat++;
                            }

                        // The error table is indexed by row, so each worker writes only slots of
                        // rows it has claimed.
                        mcObj.rc[i] = determinant(mcExpressionSimplify, Adj, ref tmpd, 0);
                        // On failure the row's term stays "0"; the caller sees the error in rc
                        // after waiting and ignores the terms.
                        if (mcObj.rc[i] != MCMatError.NOERROR)
                            return;
                        MCExpression.doOperation(out tmpd.str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, maxColumn].getStringValue(MCOptions.MCPrecision.HIGH), tmpd.getStringValue(MCOptions.MCPrecision.HIGH));

                        if (MCScalar.simplifyScalar(mcExpressionSimplify, tmpd, 0) != MCScalarError.NOERROR)
                        {
                            mcObj.rc[i] = MCMatError.ERROR_SIMPLIFIED_TYPE;
                            return;
                        }
                        // Replaces the claim marker with the plausibility-checked product string.
                        adjResultStr[i] = mcExpressionPlausibility.checkPlausibility(tmpd.getStringValue(MCOptions.MCPrecision.HIGH));
                    }
                }
            }
            catch (Exception ex)
            {
                // A cancellation is recorded as CANCELLED_BY_USER. Any other exception also cancels
                // the shared token, which stops the remaining tasks.
                mcObj.rc[i] = MCTask.isOperationCanceledException(ex) ? MCMatError.CANCELLED_BY_USER : MCMatError.EXCEPTION;
                if (mcObj.rc[i] == MCMatError.EXCEPTION)
                    MCTask.callCtsCancel(MCTask.MCCancellationReason.EXCEPTION, ex.Message);
            }
        }

        /// <summary>
        /// Adds A and B entry by entry into C and then simplifies C. When both inputs are flagged
        /// as 3D vectors, add3D is used instead and the size check here is skipped. C may be the
        /// same object as A or B, because each entry of C is written only after the same-index
        /// entries of A and B have been read.
        /// </summary>
        public static MCMatError add(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, MCMat C, int level)
        {
            if (A.is3dVector && B.is3dVector)
                return add3D(mcExpressionSimplify, A, B, C, level + 1);
            if (B.rows != A.rows || B.columns != A.columns)
                return MCMatError.ERROR_SIZE_ROWCOLUMN;
            if (C.rows != A.rows || C.columns != A.columns)
            {
                // C takes A's shape. Its old contents are dropped only when the shape differs.
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            for (int i = 0; i < A.rows; i++)
                for (int j = 0; j < A.columns; j++)
                    MCExpressionSimplify.doOperation(out C.m[i, j], MCExpression.MCExprSymbolicOp.MCOP_PLUS, A.m[i, j], B.m[i, j]);
            // The entries are simplified in place, so each one takes over type, value and name
            // of its simplified result.
            return simplifyMat(mcExpressionSimplify, C, level);
        }

        /// <summary>
        /// Adds the first three components of two 3D vectors. Only indexes 0 to 2 of B are read, so
        /// B's row count is not compared with A's, and C takes A's shape.
        /// </summary>
        public static MCMatError add3D(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, MCMat C, int level)
        {
            if (!A.is3dVector || !B.is3dVector)
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            if (C.rows != A.rows || C.columns != A.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            // A fourth, homogeneous row is never summed; it is reset below.
            for (int i = 0; i < 3; i++)
                MCExpressionSimplify.doOperation(out C.m[i, 0], MCExpression.MCExprSymbolicOp.MCOP_PLUS, A.m[i, 0], B.m[i, 0]);
            // The homogeneous component stays 1.
            if (C.rows == 4)
                C.m[3, 0] = new MCScalar(1.0);
            C.is3dVector = true;
            return simplifyMat(mcExpressionSimplify, C, level);
        }

        /// <summary>
        /// Subtracts B from A entry by entry into C, then simplifies C. Two 3D vectors go to
        /// minus3D.
        /// </summary>
        public static MCMatError minus(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, MCMat C, int level)
        {
            if (A.is3dVector && B.is3dVector)
                return minus3D(mcExpressionSimplify, A, B, C, level + 1);
            if (B.rows != A.rows || B.columns != A.columns)
                return MCMatError.ERROR_SIZE_ROWCOLUMN;
            if (C.rows != A.rows || C.columns != A.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            // A - A is zero without any simplification.
            if (A == B)
            {
                // emptyFill writes C directly and no simplification runs on this path.
                emptyFill(C);
                return MCMatError.NOERROR;
            }
            for (int i = 0; i < A.rows; i++)
                for (int j = 0; j < A.columns; j++)
                    MCExpressionSimplify.doOperation(out C.m[i, j], MCExpression.MCExprSymbolicOp.MCOP_MINUS, A.m[i, j], B.m[i, j]);
            return simplifyMat(mcExpressionSimplify, C, level);
        }

        /// <summary>
        /// Subtracts the first three components of two 3D vectors. The result code comes only from
        /// simplifyMat, so the A == B path always returns NOERROR.
        /// </summary>
        public static MCMatError minus3D(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, MCMat C, int level)
        {
            MCMatError rc = MCMatError.NOERROR;

            if (!A.is3dVector || !B.is3dVector)
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            if (C.rows != A.rows || C.columns != A.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            if (A == B)
                emptyFill(C);
            else
            {
                for (int i = 0; i < 3; i++)
                    MCExpressionSimplify.doOperation(out C.m[i, 0], MCExpression.MCExprSymbolicOp.MCOP_MINUS, A.m[i, 0], B.m[i, 0]);
                rc = simplifyMat(mcExpressionSimplify, C, level);
            }
            // Runs on both branches, so even the emptyFill result gets its homogeneous component
            // set back to 1.
            if (C.rows == 4)
                C.m[3, 0] = new MCScalar(1.0);
            C.is3dVector = true;
            return rc;
        }

        /// <summary>
        /// Multiplies every entry of A by lambda into C, then simplifies C. Only A's 3D flag
        /// decides whether the 3D variant is used.
        /// </summary>
        public static MCMatError scalarProduct(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCScalar lambda, MCMat C, int level)
        {
            if (A.is3dVector)
                return scalarProduct3D(mcExpressionSimplify, A, lambda, C, level + 1);
            if (C.rows != A.rows || C.columns != A.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            for (int i = 0; i < A.rows; i++)
                for (int j = 0; j < A.columns; j++)
                    MCExpressionSimplify.doOperation(out C.m[i, j], MCExpression.MCExprSymbolicOp.MCOP_MUL, lambda, A.m[i, j]);
            return simplifyMat(mcExpressionSimplify, C, level);
        }

        /// <summary>
        /// Scales only the first three components; a fourth homogeneous component is set to 1
        /// rather than multiplied by lambda.
        /// </summary>
        public static MCMatError scalarProduct3D(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCScalar lambda, MCMat C, int level)
        {
            if (!A.is3dVector)
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            if (C.rows != A.rows || C.columns != A.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            for (int i = 0; i < 3; i++)
                MCExpressionSimplify.doOperation(out C.m[i, 0], MCExpression.MCExprSymbolicOp.MCOP_MUL, lambda, A.m[i, 0]);
            if (C.rows == 4)
                C.m[3, 0] = new MCScalar(1.0);
            C.is3dVector = true;
            return simplifyMat(mcExpressionSimplify, C, level);
        }

        /// <summary>
        /// Computes the 3D cross product of A and B into C, keeping C's homogeneous row at 1 and
        /// marking it as a 3D vector. When A == B holds, C is filled by emptyFill and not
        /// simplified.
        /// </summary>
        public static MCMatError crossProduct3D(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, MCMat C, int level)
        {
            MCMatError rc = MCMatError.NOERROR;

            if (!A.is3dVector || !B.is3dVector)
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            if (C.rows != A.rows || C.columns != A.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, A.columns);
            }
            // The cross product of a vector with itself is the null vector.
            if (A == B)
                emptyFill(C);
            else
            {
                MCScalar mul1, mul2;
                for (int i = 0; i < 3; i++)
                {
                    // component i = A[i+1]*B[i+2] - A[i+2]*B[i+1], the indexes taken cyclically
                    int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                    MCExpressionSimplify.doOperation(out mul1, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i1, 0], B.m[i2, 0]);
                    MCExpressionSimplify.doOperation(out mul2, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i2, 0], B.m[i1, 0]);
                    // Example: i = 0 gives A1·B2 − A2·B1, and i = 2 gives A0·B1 − A1·B0. For A =
                    // (1,0,0) and B = (0,1,0) the result is (0,0,1).
                    MCExpressionSimplify.doOperation(out C.m[i, 0], MCExpression.MCExprSymbolicOp.MCOP_MINUS, mul1, mul2);
                }
                rc = simplifyMat(mcExpressionSimplify, C, level);
            }
            if (C.rows == 4)
                C.m[3, 0] = new MCScalar(1.0);
            C.is3dVector = true;
            return rc;
        }

        /// <summary>
        /// Computes the matrix product C = A·B by summing A[i,k]·B[k,j] for each entry, then
        /// simplifies C. A's column count must equal B's row count. When that inner size is 0,
        /// every entry of C stays 0.
        /// </summary>
        public static MCMatError matProduct(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, MCMat C, int level)
        {
            if (B.rows != A.columns)
                return MCMatError.ERROR_SIZE_ROWCOLUMN;
            // C is written while A and B are still read.
            if (C == A || C == B)
                return MCMatError.ERROR_IDENTICAL_MATRICES;
            if (C.rows != A.rows || C.columns != B.columns)
            {
                C.clearAndDestroy();
                C.allocate(A.rows, B.columns);
            }
            MCScalar mul;
            for (int i = 0; i < A.rows; i++)
            {
                for (int j = 0; j < B.columns; j++)
                {
                    // Checked once per result entry, so a cancel request stops even a large
                    // product between entries.
                    MCTask.throwIfCancellationRequested();
                    // Each entry starts from numeric zero and accumulates its products through
                    // doOperation, one k at a time.
                    C.m[i, j] = new MCScalar(0.0);
                    for (int k = 0; k < A.columns; k++)
                    {
                        MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, k], B.m[k, j]);
                        MCExpressionSimplify.doOperation(out C.m[i, j], MCExpression.MCExprSymbolicOp.MCOP_PLUS, C.m[i, j], mul);
                    }
                }
            }
            // Example: a 4x4 matrix times a 4-row 3D vector gives a 4-row result that is flagged
            // as a 3D vector too. The homogeneous row is taken from the product and is not reset
            // to 1 here.
            if (B.is3dVector && (C.rows == 3 || C.rows == 4))
                C.is3dVector = true;
            return simplifyMat(mcExpressionSimplify, C, level);
        }

        /// <summary>
        /// Computes the trace of square matrix A, the sum of its diagonal entries, into sp, then
        /// simplifies it. The original name of sp is restored at the end.
        /// </summary>
        public static MCMatError spur(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar sp, int level)
        {
            MCMatError rc = MCMatError.NOERROR;
            string spName;
            if (!A.isQuadratic() || A.rows < 1)
                return MCMatError.ERROR_SIZE_NOT_QUADRATIC;
            spName = sp.name;

            // The accumulator starts as an intermediate scalar with value 0, so a 1x1 matrix gives
            // 0 + A[0,0].
            sp = new MCScalar("Spur", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            for (int i = 0; i < A.rows; i++)
                MCExpressionSimplify.doOperation(out sp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sp, A.m[i, i]);

            if (MCScalar.simplifyScalar(mcExpressionSimplify, sp, level + 1) != MCScalarError.NOERROR)
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;

            sp.name = spName;
            return rc;
        }

        /// <summary>
        /// Computes the dot product of two equally long vectors into dp. Two 3D vectors go to
        /// dotProduct3D, which uses only three components. Only column 0 of each matrix is read. A
        /// simplification failure returns ERROR_SIMPLIFIED_TYPE with the unsimplified sum left in
        /// dp.
        /// </summary>
        public static MCMatError dotProduct(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, ref MCScalar dp, int level)
        {
            MCMatError rc = MCMatError.NOERROR;

            if (A.is3dVector && B.is3dVector)
            {
                return dotProduct3D(mcExpressionSimplify, A, B, ref dp, level + 1);
            }
            if (!A.isVector() || !B.isVector() || A.rows != B.rows)
                return MCMatError.ERROR_SIZE_ROWCOLUMN;
            string dpName = dp.name;

            MCScalar mul;
            dp = new MCScalar(0.0);
            int i;

            if (A == B)
            {
                for (i = 0; i < A.rows; i++)
                {
                    // When A == B holds, each component is squared with MCOP_SQUARED, which takes
                    // no second operand, instead of being multiplied by itself.
                    MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[i, 0], null);
                    MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
                }
            }
            else
            {
                for (i = 0; i < A.rows; i++)
                {
                    MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[i, 0], B.m[i, 0]);
                    MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
                }
            }
            if (MCScalar.simplifyScalar(mcExpressionSimplify, dp, level + 1) != MCScalarError.NOERROR)
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;

            dp.name = dpName;
            return rc;
        }

        /// <summary>
        /// Computes the dot product from components 0 to 2 only, so a fourth homogeneous component
        /// never takes part.
        /// </summary>
        public static MCMatError dotProduct3D(MCExpressionSimplify mcExpressionSimplify, MCMat A, MCMat B, ref MCScalar dp, int level)
        {
            MCMatError rc = MCMatError.NOERROR;

            if (!A.is3dVector || !B.is3dVector)
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            string dpName = dp.name;
            MCScalar mul;

            dp = new MCScalar(0.0);
            if (A == B)
            {
                MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[0, 0], null);
                MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
                MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[1, 0], null);
                MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
                MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, A.m[2, 0], null);
                MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
            }
            else
            {
                // Example: (1,2,3) and (4,5,6) give 0 + 4 + 10 + 18 = 32 before simplification.
                MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[0, 0], B.m[0, 0]);
                MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
                MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[1, 0], B.m[1, 0]);
                MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
                MCExpressionSimplify.doOperation(out mul, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[2, 0], B.m[2, 0]);
                MCExpressionSimplify.doOperation(out dp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, dp, mul);
            }
            if (MCScalar.simplifyScalar(mcExpressionSimplify, dp, level + 1) != MCScalarError.NOERROR)
                rc = MCMatError.ERROR_SIMPLIFIED_TYPE;

            dp.name = dpName;
            return rc;
        }

        /// <summary>
        /// Computes the Euclidean length of a real 3D vector as the square root of its dot product
        /// with itself. Only matrices of REAL type are accepted, because the numeric part is
        /// computed with Math.Sqrt.
        /// </summary>
        public static MCMatError length3D(MCExpressionSimplify mcExpressionSimplify, MCMat A, ref MCScalar len, int level)
        {
            if (!A.is3dVector)
                return MCMatError.ERROR_3DVECTOR_CONFLICT;
            if (A.getMatrixType() != MCMat.MCMatValueType.REAL)
                return MCMatError.ERROR_TYPE_NOT_REAL_OR_DRAFT;
            string lenName = len.name;

            dotProduct3D(mcExpressionSimplify, A, A, ref len, level + 1);
            // The square root is applied twice, to the text by wrapping it and to the number with
            // Math.Sqrt. Example: (3,4,0) gives the squared sum 25, so d_value becomes 5 and the
            // text is wrapped in sqrt( ).
            len.str_value = "sqrt(" + len.str_value + ")";
            len.d_value = Math.Sqrt(len.d_value);

            len.name = lenName;
            return MCMatError.NOERROR;
        }
    }
}
