/*
 * Holds the settings for iterative solving of Ax = b: a step limit, a stopping percentage and a
 * relaxation factor. The settings start from the defaults and are copied field by field or loaded
 * from MCOptions. The range constants are not applied anywhere in this class.
 */
namespace SelvaVel
{
    public class MCSolvingAxbIterativeParameters
    {
        public int maxSteps;
        public double deltaPercentage;
        public double sorOmega;

        /// <summary>
        /// The bounds for each setting are 1 to 200 steps, 0 to 100 percent and an omega of 0 to 2.
        /// </summary>
        public const int Const_MaxStepsMinimum = 1;
        public const int Const_MaxStepsMaximum = 200;
        public const double Const_deltaPercentageMinimum = 0;
        public const double Const_deltaPercentageMaximum = 100;
        public const double Const_SorOmegaMinimum = 0.0;
        public const double Const_SorOmegaMaximum = 2.0;

        public const int Const_iterativeSteps = 10;
        public const double Const_iterativeDeltaPercentage = 1;
        public const double Const_iterativeRelaxationFactor = 1.0;

        public MCSolvingAxbIterativeParameters()
        {
            this.maxSteps = Const_iterativeSteps;
            this.deltaPercentage = Const_iterativeDeltaPercentage;
            this.sorOmega = Const_iterativeRelaxationFactor;
        }

        public MCSolvingAxbIterativeParameters(MCSolvingAxbIterativeParameters cp)
        {
            // The source object copies itself into this one, so a null source throws.
            cp.copyTo(this);
        }

        public MCSolvingAxbIterativeParameters getCopy()
        {
            MCSolvingAxbIterativeParameters lq = new MCSolvingAxbIterativeParameters();
            this.copyTo(lq);
            return (lq);
        }

        public void copyTo(MCSolvingAxbIterativeParameters cp)
        {
            cp.maxSteps = this.maxSteps;
            cp.deltaPercentage = this.deltaPercentage;
            cp.sorOmega = this.sorOmega;
        }

        public void getIterativeParametersFromOptions(MCOptions mcOpt)
        {
            // All three settings come straight from the options, without any range check.
            this.maxSteps = mcOpt.iterativeSteps;
            this.deltaPercentage = mcOpt.iterativeDeltaPercentage;
            this.sorOmega = mcOpt.iterativeRelaxationFactor;
        }
    }
}
