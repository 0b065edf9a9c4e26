/*
 * Models one polynomial term, coefficient times t to the power, where both parts are MCScalar
 * values that carry a string form and may carry a real or complex number. Terms can be compared by
 * string through the plausibility object, by scalar difference, or by a double, and changeSign
 * keeps the string and numeric forms in step. reAssemble turns the term back into an expression
 * string.
 */
using static SelvaVel.MCExpression;
using static SelvaVel.MCExpressionPlausibility;

namespace SelvaVel
{
    public class MCPolynomialElement
    {
        protected MCExpressionPlausibility mcExpressionPlausibility;
        public  MCScalar                   coefficient;                       // coefficient of polynomial element 
        public  MCScalar                   power;                             // power of polynomial element

        public string powerStr
        {
            get { return power.str_value; }
        }
        public string coeffStr
        {
            get { return coefficient.str_value; }
        }
        public MCPolynomialElement()
        {
            mcExpressionPlausibility = null;
            coefficient = null;
            power = null;
        }
        public MCPolynomialElement(MCExpressionPlausibility mcEP, string  k, string p)
        {
            mcExpressionPlausibility = mcEP;
            coefficient = new MCScalar(string.Empty, k);            // coefficient must be a number
            power = new MCScalar(string.Empty, p);                  // power must be a number
        }
        /// <summary>
        /// Stores the given scalars without copying them, so the term shares them with the caller.
        /// </summary>
        public MCPolynomialElement(MCExpressionPlausibility mcEP, MCScalar k, MCScalar p)
        {
            mcExpressionPlausibility = mcEP;
            coefficient = k;            
            power = p;                  
        }
        public virtual MCPolynomialElement getCopy()
        {
            MCPolynomialElement cp = new  MCPolynomialElement();
            this.copyTo(cp);
            return cp;
        }
        public  void copyTo(MCPolynomialElement cp)
        {
            // The plausibility object is shared, while coefficient and power are deep-copied when
            // present.
            cp.mcExpressionPlausibility = this.mcExpressionPlausibility;
            cp.coefficient = this.coefficient?.getCopy();                     // coefficient of polynomial element 
            cp.power = this.power?.getCopy();                                 // power of polynomial element
        }
        public void changeSign()
        {
            MCExpression.doOperation(out coefficient.str_value, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, coefficient.str_value, null);
            // The numeric value is negated only for a real or complex coefficient; otherwise only
            // the string changes.
            if (coefficient.isReal())
                coefficient.d_value = -coefficient.d_value;
            else if(coefficient.isComplex())
                coefficient.z_value = -coefficient.z_value;
        }
        public bool hasCoefficient(string k)
        {
            return mcExpressionPlausibility.isEqualMathExpression(this.coefficient.str_value, k);
        }
        public bool hasCoefficient(MCScalar k)
        {
            // Exact match: the magnitude of the difference must be zero, with no tolerance.
            return (MCScalar.abs(this.coefficient - k) == 0);
        }
        public bool hasCoefficient(double k)
        {
            // Returns false for any coefficient that is not real, whatever its string says.
            return (this.coefficient.isReal() && this.coefficient.d_value == k);
        }
        public bool isOfPower(string p)
        {
            return mcExpressionPlausibility.isEqualMathExpression(this.power.str_value, p);
        }
        public bool isOfPower(MCScalar p)
        {
            return (MCScalar.abs(this.power - p) == 0);
        }
        public bool isOfPower(double p)
        {
            return (this.power.isReal() && this.power.d_value == p);
        }
        public bool isZero()
        {
            // Both forms must agree: a string such as 0.0 fails even when the numeric value is
            // zero, and the string 0 fails if the numeric value is not zero.
            return ((this.coefficient.str_value.Length == 0 || string.Compare(this.coefficient.str_value, "0") == 0) && MCScalar.abs(this.coefficient) == 0);
        }
        public string reAssemble(string t)
        {   // calculate t^power*coefficient
            string pwrStr = MCExpression.getPowerFunctionString(t, this.power.getStringValue(MCOptions.MCPrecision.HIGH), 0.0001);
            MCExpression.doOperation(out string rv, MCExprSymbolicOp.MCOP_MUL, this.coefficient.getStringValue(MCOptions.MCPrecision.HIGH), pwrStr);
            return rv;
        }
    }
}
