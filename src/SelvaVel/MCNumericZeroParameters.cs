/*
 * Holds the inputs and results of one numeric zero search run by MCZeroDetection: the method, the
 * evaluator with its function and variable, the start values, and after the run the solutions,
 * their function values and per-step rows. The iteration settings can be loaded from MCOptions or
 * written back to it. copyTo gives a copy that is independent except for the evaluator and the
 * step rows, which stay shared.
 */
namespace SelvaVel
{
    using static MCZeroDetection;

    public class MCNumericZeroParameters
    {
        public MCDetectionMethod mcMethod;
        public MCExpressionEval mcExpressionEval;
        public MCScalar t;
        public MCFct mcAbFct;
        public MCFct mcFct;
        /// <summary>
        /// Start values read by the iterations: the interval ends x1[0] &lt; x1[1] for bisection,
        /// regula falsi and secant, the start point x1[0] for Newton, and the initial p and q for
        /// Bairstow.
        /// </summary>
        public double[] x1;
        public MCScalar[] fx0;
        /// <summary>
        /// One row per iteration step, with a column layout that depends on the method, as set by
        /// the data column constants in MCZeroDetection.
        /// </summary>
        public MCScalar[][] data;
        public MCScalar[] solution;

        public int maxSteps;
        /// <summary>
        /// Threshold in percent. The iterations divide it by 100 before comparing it with
        /// MCVarious.deltaPrecision, so the default 0.00001 becomes 1e-7.
        /// </summary>
        public double percentDelta;
        /// <summary>
        /// A function value whose absolute value is at or below this counts as a zero. Bairstow
        /// uses it instead as a relative factor on the remainder.
        /// </summary>
        public double zeroFxTolerance;

        public const double Const_ZeroFxTolerance_Default = 1e-15;
        public const int Const_solve_maxSteps_Default = 60;            // Maximum number of steps in zero research
        public const double Const_solve_PercentDelta_Default = 0.00001;    // Percentage of delta x in zero research
        public const int Const_MaxStepsMinimum = 1;
        public const int Const_MaxStepsMaximum = 500;
        public const double Const_percentDeltaMinimum = 1e-15;
        public const double Const_percentDeltaMaximum = 100;

        public MCNumericZeroParameters()
        {
            mcMethod = MCDetectionMethod.UNDEF;
            mcExpressionEval = null;
            t = null;
            mcAbFct = null;
            mcFct = null;

            x1 = null;
            fx0 = null;
            data = null;
            solution = null;

            percentDelta = Const_solve_PercentDelta_Default;
            maxSteps = Const_solve_maxSteps_Default;
            zeroFxTolerance = Const_ZeroFxTolerance_Default;
        }

        public MCNumericZeroParameters getCopy()
        {
            var param = new MCNumericZeroParameters();
            copyTo(param);
            return param;
        }
        /// <summary>
        /// Deep copies the variable, the functions, the start values, and each solution and
        /// function value, so the copy can be changed freely. The evaluator and the rows in data
        /// are shared with this instance.
        /// </summary>
        public void copyTo(MCNumericZeroParameters cp)
        {
            cp.mcMethod = mcMethod;

            cp.mcExpressionEval = mcExpressionEval;
            cp.t = t?.getCopy();
            cp.mcAbFct = mcAbFct?.getCopy();
            cp.mcFct = mcFct?.getCopy();

            cp.x1 = x1?.Clone() as double[];
            cp.data = data;

            if (fx0 != null)
            {
                cp.fx0 = new MCScalar[fx0.Length];
                for (int i = 0; i < fx0.Length; i++)
                {
                    cp.fx0[i] = fx0[i]?.getCopy();
                }
            }
            else
                cp.fx0 = null;

            if (solution != null)
            {
                cp.solution = new MCScalar[solution.Length];
                for (int i = 0; i < solution.Length; i++)
                {
                    cp.solution[i] = solution[i]?.getCopy();
                }
            }
            else
                cp.solution = null;

            cp.maxSteps = maxSteps;
            cp.percentDelta = percentDelta;
            cp.zeroFxTolerance = zeroFxTolerance;
        }
        public void getZeroDetectionParametersFromOptions(MCOptions mcOpt)
        {
            // The option is cast without a range check. A value outside the enum matches no case
            // in getZeroIntersections, which then returns UNDEF.
            mcMethod = (MCDetectionMethod)mcOpt.numZeroDetectionMethod;
            maxSteps = mcOpt.numZeroDetectionMaxSteps;
            percentDelta = mcOpt.numZeroDetectionDeltaPercentage;
            zeroFxTolerance = mcOpt.numZeroDetectionTolerance;
        }
        /// <summary>
        /// Takes only the method and the three iteration settings, leaving evaluator, functions,
        /// start values and results as they are.
        /// </summary>
        public void getNumericOptionParametersFrom(MCNumericZeroParameters cp)
        {
            mcMethod = cp.mcMethod;

            maxSteps = cp.maxSteps;
            percentDelta = cp.percentDelta;
            zeroFxTolerance = cp.zeroFxTolerance;
        }
        public void fillOptionsWithNumerics(MCOptions mcOpt)
        {
            mcOpt.numZeroDetectionMethod = mcMethod;
            mcOpt.numZeroDetectionMaxSteps = maxSteps;
            mcOpt.numZeroDetectionDeltaPercentage = percentDelta;
            mcOpt.numZeroDetectionTolerance= zeroFxTolerance;
        }
    }
}
