/*
 * Holds the settings of one product computation: the method, the function mcFct, the values k, k0
 * and n, the isBestimmt flag, a level and a result. It also holds the numeric and expansion
 * options that are exchanged with MCOptions in both directions. Copies deep-copy the object
 * members through their getCopy and carry the option values across separately.
 */
namespace SelvaVel
{
    public class MCProductParameters
    {
        /// <summary>
        /// Starts as Method_undefined, so hasValidMethod is false until it is set to symbolisch or
        /// numerisch.
        /// </summary>
        public MCProductMethod method;
        public MCFct mcFct;
        public MCScalar k;
        public MCScalar k0;
        public MCScalar n;
        public bool isBestimmt { get; set; }
        public int level;

        public double evalPrecision;
        public int evalMaxStepsIfInfinity;
        public int evalMaxStepsIfLimited;

        public int expandNrOfStepsIfInfinity;
        public bool expandIfInfinity;

        public int expandNrOfStepsThreshold;
        public bool expandIfLimited;

        public MCSymTab result;

        /// <summary>
        /// Default values for the option fields below; none of this class's constructors assign
        /// them.
        /// </summary>
        public const double Const_DefaultEvalPrecision = 0.01;
        public const int Const_DefaultEvalMaxStepsIfInfinity = 50;
        public const int Const_DefaultEvalMaxStepsIfLimited = 500;

        public const int Const_DefaultExpandNrOfStepsIfInfinity = 20;
        public const bool Const_DefaultExpandIfInfinity = true;

        public const int Const_DefaultExpandNrOfStepsThreshold = 20;
        public const bool Const_DefaultExpandIfLimited = true;

        public const double Const_DefaultFactorialXWhenStrirlingStarts = 30.0;

        #region Konstruktor (u.ä.)

        /// <summary>
        /// Resets only the computation state; the option fields keep zero and false until
        /// getOptionParametersFrom loads them.
        /// </summary>
        public MCProductParameters()
        {
            method = MCProductMethod.Method_undefined;
            mcFct = null;
            k = null;
            k0 = null;
            n = null;
            isBestimmt = true;
            level = 0;
            result = null;
            //wichtig: option-Parameter nicht beeinflussen!
        }

        /// <summary>
        /// Runs the parameterless constructor first, then loads the options from mcOpt.
        /// </summary>
        public MCProductParameters(MCOptions mcOpt)
            : this()
        {
            this.getOptionParametersFrom(mcOpt);
        }

        /// <summary>
        /// Fills the new instance from cp through copyTo, giving it the same copied members and
        /// option values.
        /// </summary>
        public MCProductParameters(MCProductParameters cp)
        {
            cp.copyTo(this);
        }

        public MCProductParameters getCopy()
        {
            MCProductParameters cp = new MCProductParameters();
            this.copyTo(cp);
            return cp;
        }

        public void copyTo(MCProductParameters cp)
        {
            cp.method = this.method;
            // Each non-null object member is copied via its getCopy; null stays null.
            cp.mcFct = (this.mcFct == null) ? null : this.mcFct.getCopy();
            cp.k = (this.k == null) ? null : this.k.getCopy();
            cp.k0 = (this.k0 == null) ? null : this.k0.getCopy();
            cp.n = (this.n == null) ? null : this.n.getCopy();
            cp.isBestimmt = this.isBestimmt;
            cp.level = this.level;
            cp.result = (this.result == null) ? null : this.result.getCopy();
            // The option values go through getOptionParametersFrom, which the copy calls on itself
            // with this instance as source.
            cp.getOptionParametersFrom(this);
        }

        /// <summary>
        /// Copies only the seven option fields, leaving method, function, values and result
        /// untouched.
        /// </summary>
        public void getOptionParametersFrom(MCProductParameters cp)
        {
            this.evalPrecision = cp.evalPrecision;
            this.evalMaxStepsIfInfinity = cp.evalMaxStepsIfInfinity;
            this.evalMaxStepsIfLimited = cp.evalMaxStepsIfLimited;
            this.expandNrOfStepsIfInfinity = cp.expandNrOfStepsIfInfinity;
            this.expandIfInfinity = cp.expandIfInfinity;
            this.expandNrOfStepsThreshold = cp.expandNrOfStepsThreshold;
            this.expandIfLimited = cp.expandIfLimited;
        }

        /// <summary>
        /// Maps each product setting of MCOptions to the matching field; fillOptionsWithParameters
        /// writes the same seven values back.
        /// </summary>
        public void getOptionParametersFrom(MCOptions mcOpt)
        {
            evalPrecision = mcOpt.productNumericPrecision;//double
            evalMaxStepsIfInfinity = mcOpt.productNumericMaxStepsIfInfinity;//int
            evalMaxStepsIfLimited = mcOpt.productNumericMaxStepsIfLimited;//int

            expandNrOfStepsIfInfinity = mcOpt.productExpandNrOfStepsIfInfinity;//int
            expandIfInfinity = mcOpt.productExpandIfInfinity;//bool

            expandNrOfStepsThreshold = mcOpt.productExpandNrOfStepsThreshold;
            expandIfLimited = mcOpt.productExpandIfLimited;

        }

        public void fillOptionsWithParameters(MCOptions mcOpt)
        {
            mcOpt.productNumericPrecision = this.evalPrecision;
            mcOpt.productNumericMaxStepsIfInfinity = this.evalMaxStepsIfInfinity;
            mcOpt.productNumericMaxStepsIfLimited = this.evalMaxStepsIfLimited;
            mcOpt.productExpandNrOfStepsIfInfinity = this.expandNrOfStepsIfInfinity;
            mcOpt.productExpandIfInfinity = this.expandIfInfinity;
            mcOpt.productExpandNrOfStepsThreshold = this.expandNrOfStepsThreshold;
            mcOpt.productExpandIfLimited = this.expandIfLimited;
        }

        /// <summary>
        /// True only for symbolisch or numerisch, so Method_undefined counts as invalid.
        /// </summary>
        public bool hasValidMethod()
        {
            return hasSymbolicMethod() || hasNumericMethod();
        }

        public bool hasSymbolicMethod()
        {
            return (this.method == MCProductMethod.symbolisch);
        }

        public bool hasNumericMethod()
        {
            return (this.method == MCProductMethod.numerisch);
        }


        #endregion

        public enum MCProductMethod
        {
            Method_undefined,
            symbolisch,
            numerisch
        }

        /// <summary>
        /// Wraps str in parentheses when MCExpression.isToGenerallyBraceableOperand reports it
        /// needs them; otherwise returns it unchanged.
        /// </summary>
        public static string assignStrValue(string str)
        {
            if (!MCExpression.isToGenerallyBraceableOperand(str))
            {
                return str;
            }
            return "(" + str + ")";
        }
    }
}
