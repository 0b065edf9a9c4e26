/*
 * Models a polynomial factor that wraps an MCPolynom together with a coefficient k. Copies clone
 * the polynomial, and inversion is supported only for a polynomial with exactly one element, a
 * single coefficient-and-power monomial.
 */
using System;
using SelvaVel;

namespace MVDgl
{
    public class MCDglAnsatzTermPolynom : MCDglAnsatzTerm
    {
        public SelvaVel.MCPolynom mcPoly;
        public MCDglAnsatzTermPolynom()  : base("0") { mcPoly = null; }
        public MCDglAnsatzTermPolynom(MCPolynom mcP) : base("1") { mcPoly = mcP; }
        public override MCDglAnsatzTerm getCopy() { MCDglAnsatzTermPolynom cp = new MCDglAnsatzTermPolynom(); copyTo(cp); return cp; }
        public void copyTo(MCDglAnsatzTermPolynom cp)
        { base.copyTo(cp);
            // Cloning mcPoly lets the copy be inverted without changing the original polynomial.
            cp.mcPoly = (mcPoly != null)?mcPoly.getCopy():null;
        }
        public override Boolean turnToNumerator()
        { Boolean rc = true;
            base.turnToNumerator();
            // Only one monomial can be inverted, since 1/(c·x^n) = (1/c)·x^(-n). With any other
            // element count it returns false, but by then the base call has already turned k into
            // 1/k.
            if (mcPoly.elements.Count == 1)
            {
               String precFactorStr = mcPoly.elements[0].coefficient.getStringValue();
               // The numeric value and the string form are both updated: the scalar division sets
               // the value, then str_value is overwritten with a symbolic 1/c built from the old
               // string.
               mcPoly.elements[0].coefficient = (new MCScalar(1)) / mcPoly.elements[0].coefficient;
               MCExpression.doOperation(out mcPoly.elements[0].coefficient.str_value, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", precFactorStr);
               precFactorStr = mcPoly.elements[0].power.getStringValue();
               // The power is negated the same way: the numeric negation comes first, then the
               // string form is rebuilt from the saved old power string.
               mcPoly.elements[0].power = -mcPoly.elements[0].power;
               MCExpression.doOperation(out mcPoly.elements[0].power.str_value, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, 
                                        precFactorStr, null);
                return rc;
            }
            else return !rc;
        }
        public override MCDglAnsatzTerm.MCTermBaseType getTermType() { return MCTermBaseType.POLYNOM; }
    }
}
