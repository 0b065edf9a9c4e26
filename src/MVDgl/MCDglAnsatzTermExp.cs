/*
 * Models an exponential factor e^(alpha·t+beta) with coefficient k. The parameterless constructor
 * gives an empty term with k "0", and the two-argument one a unit term with k "1".
 * MCDglSingleAnsatz.getCommonParameters reads alpha and beta.
 */
using System;
using SelvaVel;

namespace MVDgl
{
    public class MCDglAnsatzTermExp : MCDglAnsatzTerm
    {
        public string alpha;
        public string beta;
        public MCDglAnsatzTermExp()  : base("0") { alpha = string.Empty; beta = string.Empty; }
        public MCDglAnsatzTermExp(string a, string b) : base("1") { alpha = a; beta = b; }
        /// <summary>
        /// Because cp is typed as MCDglAnsatzTermExp, this calls the copyTo overload for this
        /// class, so alpha and beta are copied as well as k.
        /// </summary>
        public override MCDglAnsatzTerm getCopy() { MCDglAnsatzTermExp cp = new MCDglAnsatzTermExp(); copyTo(cp); return cp; }
        public void copyTo(MCDglAnsatzTermExp cp)
        { base.copyTo(cp);
            cp.alpha = alpha;
            cp.beta = beta;
        }
        public void lowerBetaAsCoefficient()
        { string lowerECoeff = MCExpression.getPowerFunctionString("e", beta);
            MCExpression.doOperation(out k, MCExpression.MCExprSymbolicOp.MCOP_MUL, k, lowerECoeff);
            beta = "0";
        }
        public override Boolean turnToNumerator()
        {   Boolean rc = true;
            base.turnToNumerator();
            // Inverting e^(alpha·t+beta) gives e^(-alpha·t-beta), so both parameters are negated
            // after the base call has turned k into 1/k.
            MCExpression.doOperation(out alpha, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, alpha, null);
            MCExpression.doOperation(out beta, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, beta, null);
            return rc;
        }
        public override MCDglAnsatzTerm.MCTermBaseType getTermType() { return MCTermBaseType.EXP; }
    }
}
