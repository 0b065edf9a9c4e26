/*
 * Models a factor that falls outside the polynomial, exponential and sine/cosine kinds, kept as a
 * plain expression string. getCommonParameters multiplies the restStr values of all such terms
 * together.
 */
using System;
using SelvaVel;

namespace MVDgl
{
    public class MCDglAnsatzTermRest : MCDglAnsatzTerm
    {
        public string restStr;
        public MCDglAnsatzTermRest()   : base("0") { restStr = "0"; }
        public MCDglAnsatzTermRest(string str) : base("1") { restStr = str; }
        public override MCDglAnsatzTerm getCopy() { MCDglAnsatzTermRest cp = new MCDglAnsatzTermRest(); copyTo(cp); return cp; }
        public void copyTo(MCDglAnsatzTermRest cp)
        { base.copyTo(cp);
            cp.restStr = restStr;
        }
        public override Boolean turnToNumerator()
        {   Boolean rc = true;
            base.turnToNumerator();
            // The string is inverted along with k, so after turnToNumerator both k and restStr
            // hold reciprocals.
            MCExpression.doOperation(out restStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", restStr);
            return rc;
        }
        public override MCDglAnsatzTerm.MCTermBaseType getTermType() { return MCTermBaseType.REST; }
    }
}
