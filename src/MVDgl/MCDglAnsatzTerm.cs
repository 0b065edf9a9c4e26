/*
 * Models one factor of a product-form ansatz that holds only a symbolic coefficient string k.
 * Subclasses add their own parameters and override getCopy, turnToNumerator and getTermType.
 */
using System;
using SelvaVel;

namespace MVDgl
{
    public class MCDglAnsatzTerm
    {

        public enum MCTermBaseType { UNDEF=0, CONSTANT=1, SINCOS=2, EXP=3, POLYNOM=4, REST=5 };
        public string k;
        public MCDglAnsatzTerm()   { k = string.Empty; }
        public MCDglAnsatzTerm(string mk) { k = mk; }
        public virtual MCDglAnsatzTerm getCopy() { MCDglAnsatzTerm cp = new MCDglAnsatzTerm(); copyTo(cp); return cp; }

        public void copyTo(MCDglAnsatzTerm cp)
        { cp.k = k; }
        public void makeNegative() { MCExpression.doOperation(out k, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, k, null); }
        public virtual Boolean turnToNumerator()
        {
            Boolean rc = true;
            // Replaces k by 1/k symbolically and always reports success.
            MCExpression.doOperation(out k, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", k); 
            return rc;
        }
        /// <summary>
        /// Plain base instances count as CONSTANT terms, which
        /// MCDglSingleAnsatz.getCommonParameters passes over.
        /// </summary>
        public virtual MCTermBaseType getTermType() { return MCTermBaseType.CONSTANT; }
    }
}
