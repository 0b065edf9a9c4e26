/*
 * Extends a polynomial element with a function argument, so that a term of the form coefficient
 * times a named function of argument times t, raised to the power, can be copied, compared by
 * argument and rebuilt as an expression string.
 */
using static SelvaVel.MCExpression;
using static SelvaVel.MCExpressionPlausibility;

namespace SelvaVel
{
    public class MCFctPolynomialElement : MCPolynomialElement
    {
        public  string arg_a;           // arg_a is the numeric argument of the function
        public MCFctPolynomialElement() : base() { arg_a = string.Empty;  }
        public MCFctPolynomialElement(MCExpressionPlausibility mcEP, string  k, string p, string a) : base (mcEP,k,p)
        {                                                  
            this.arg_a = a;                                            // numerical argument must be a number
        }
        public override MCPolynomialElement getCopy()
        {
            MCFctPolynomialElement cp = new MCFctPolynomialElement();
            this.copyTo(cp);
            return cp;
        }

        public void copyTo(MCFctPolynomialElement cp)
        {
            // The base copy shares the plausibility object and duplicates coefficient and power,
            // and arg_a, a string, is then simply assigned.
            base.copyTo(cp);
            cp.arg_a = this.arg_a;
        }

        public bool hasArg(string a)
        {
            return mcExpressionPlausibility.isEqualMathExpression(this.arg_a, a);
        }

        public string reAssemble(string fctName, string t)
        {   // calculates e.g. k*sin(a*t)^n
            MCExpression.doOperation(out string argStr, MCExprSymbolicOp.MCOP_MUL, this.arg_a, t);
            // arg formed
            // calculate sin(a*t)^n
            string pwrStr = MCExpression.getPowerFunctionString(fctName + "(" + argStr +")", this.power.getStringValue(MCOptions.MCPrecision.HIGH), 0.0001);
            
            // Uses the coefficient's stored string as is, whereas the base reAssemble formats the
            // coefficient at high precision.
            MCExpression.doOperation(out string rv, MCExprSymbolicOp.MCOP_MUL, this.coefficient.str_value, pwrStr);
            return rv;
        }
    }
}
