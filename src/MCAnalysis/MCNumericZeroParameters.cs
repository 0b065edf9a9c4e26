namespace MCAnalysis
{
    /// <summary>
    /// Input and settings for one numeric search for where mcAbFct vanishes; the last three fields
    /// are the user-tunable numeric options.
    /// </summary>
    public class MCNumericZeroParameters
    {
        public MCZeroDetection.MCDetectionMethod mcMethod;
        public MCExpressionEval? mcExpressionEval;     // must be set for C/C++
        //	tEff is a TFrame variable from MCExpressionEval, if tEff is not null, use it as t for deltatEff computation
        //  Note that for every tEff there is at most one mcAbFct!
        public MCScalar? t;     // to calculate tEff, set this wherever mcAbFct is defined (if discretTimeResolution_s != 0)
        public MCFct? mcAbFct;     // this is the expression that needs to be vanishing
        public MCFct? mcFct;		// this is a list of expressions called "solution"
        public double[]? x1;  // the vector on inpoitnt on the hyperline (d[xi]/dt = fi'(t))
        public MCScalar[]? fx0;	 // if non-null, this is assumed to be equal to mcFct evaluated at x1. Saves computing time.
        public MCScalar[][]? data;
        public MCScalar[]? solution;
        public int maxSteps;
        public double percentDelta;
        public double zeroFxTolerance;

        public const double Const_ZeroFxTolerance_Default = 1e-15;
        public const int Const_solve_maxSteps_Default = 60;
        /// <summary>
        /// Given in percent, so 0.00001 here means 0.001 % of the value.
        /// </summary>
        public const double Const_solve_PercentDelta_Default = 0.00001;     // 0.001 %
        /// <summary>
        /// Bounds for the option values; nothing in this class enforces them.
        /// </summary>
        public const int Const_MaxStepsMinimum = 1;
        public const int Const_MaxStepsMaximum = 500;
        public const double Const_percentDeltaMinimum = 1e-15;
        public const double Const_percentDeltaMaximum = 100;

        public MCNumericZeroParameters ()
        {
            mcMethod = MCZeroDetection.MCDetectionMethod.UNDEF;
            mcExpressionEval = null;
             t = null;
            mcAbFct = null;
            mcFct = null;
            x1 = null;
            fx0 = null;
            data = null;
            solution = null;
            percentDelta = MCNumericZeroParameters.Const_solve_PercentDelta_Default;
            maxSteps = MCNumericZeroParameters.Const_solve_maxSteps_Default;
            zeroFxTolerance = MCNumericZeroParameters.Const_ZeroFxTolerance_Default;
        }

    public MCNumericZeroParameters getCopy()
        {
            MCNumericZeroParameters cp = new MCNumericZeroParameters();
            copyTo(cp);
            return cp;
        }

        /// <summary>
        /// Formulas, scalars and x1 get their own copies so the target can be changed alone;
        /// mcExpressionEval and data stay shared with the source.
        /// </summary>
        public void copyTo(MCNumericZeroParameters cp)
        {
            cp.mcMethod = mcMethod;
            cp.mcExpressionEval = mcExpressionEval;     // no need to copy anything. All threads have the expression evaluator
            cp.t = t?.getCopy();
            cp.mcAbFct = mcAbFct?.getCopy();
            cp.mcFct = mcFct?.getCopy();
            cp.x1 = x1 != null ? (double[])x1.Clone() : null;

            // copy .x1 and data
            cp.data = data; // no need to copy. data must not be modified!
            if (fx0 != null)
            {
                cp.fx0 = new MCScalar[fx0.Length];
                for (int i = 0; i < fx0.Length; i++)
                {
                    // Null entries stay null, so the copy keeps the source's length and gaps.
                    cp.fx0[i] = fx0[i]?.getCopy() ?? null;
                }
            }
            else
            {
                cp.fx0 = null;
            }
            if (solution != null)
            {
                cp.solution = new MCScalar[solution.Length];
                for (int i = 0; i < solution.Length; i++)
                {
                    cp.solution[i] = solution[i]?.getCopy() ?? null;
                }
            }
            else
            {
                cp.solution = null;
            }
            cp.maxSteps = maxSteps;
            cp.percentDelta = percentDelta;
            cp.zeroFxTolerance = zeroFxTolerance;
        }

        /// <summary>
        /// Only the four numeric settings are taken; functions, vectors and results are left as
        /// they are.
        /// </summary>
        public void getZeroDetectionParametersFromOptions(MCOptions mcOpt)
        {
            mcMethod = mcOpt.numZeroDetectionMethod;
            maxSteps = mcOpt.numZeroDetectionMaxSteps;
            percentDelta = mcOpt.numZeroDetectionDeltaPercentage;
            zeroFxTolerance = mcOpt.numZeroDetectionTolerance;
        }

        /// <summary>
        /// Same four settings as the options sync, taken from another parameter set without
        /// touching its formulas or data.
        /// </summary>
        public void getNumericOptionParametersFrom(MCNumericZeroParameters cp)
        {
            mcMethod = cp.mcMethod;
            maxSteps = cp.maxSteps;
            percentDelta = cp.percentDelta;
            zeroFxTolerance = cp.zeroFxTolerance;
        }

   /// <summary>
   /// Reverse of getZeroDetectionParametersFromOptions; the two must list the same fields for a
   /// round trip to preserve them.
   /// </summary>
   public void fillOptionsWithNumerics(MCOptions mcOpt)
        {
            mcOpt.numZeroDetectionMethod = mcMethod;
            mcOpt.numZeroDetectionMaxSteps = maxSteps;
            mcOpt.numZeroDetectionDeltaPercentage = percentDelta;
            mcOpt.numZeroDetectionTolerance = zeroFxTolerance;
        }
    }
}
