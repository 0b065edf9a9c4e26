/*
 * Moves a whole equation into one expression set equal to zero, passes it to logCheck() of the
 * term analysis, and returns the rewritten expression as a new step when logCheck reports changes.
 * A step is built through the full constructor, duplicated through getCopy and copyTo, and run
 * only through doStep. The one-sided entry always throws because the rewrite needs both sides at
 * once.
 */
using System;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        public class MCEquStep_mergeLogFunctions : MCExpressionEquation.MCEquStep
        {
            // ---------------------------------------------------------------------------
            MCExpressionPlausibility TPlb;
            MCEquation mcEqu; //where the evaluation steps are added to
            MCEquSideId sideIdForFct; //we account for plus or minus operator

            /// <summary>
            /// sideIdFF names the side holding the function. With RIGHT, doStep subtracts in the
            /// other order and swaps the produced sides, so the expression ends up back on its own
            /// side.
            /// </summary>
            public MCEquStep_mergeLogFunctions(
                MCExpressionEquation mcTEE,
                string xnStr,
                MCEquation equ,
                MCExpressionPlausibility mcTPlb,
                MCEquSideId sideIdFF = MCEquSideId.LEFT)
                : base(mcTEE, xnStr)
            {
                this.TPlb = mcTPlb;
                this.mcEqu = equ;
                this.sideIdForFct = sideIdFF;
            }

            /// <summary>
            /// Blank instance for getCopy, which fills every field through copyTo straight
            /// afterwards.
            /// </summary>
            public MCEquStep_mergeLogFunctions()
                : base(null, string.Empty)
            {
                this.TPlb = null;
                this.mcEqu = null;
                this.sideIdForFct = MCEquSideId.UNDEF;
            }

            public MCEquStep_mergeLogFunctions(MCEquStep_mergeLogFunctions cp) { cp.copyTo(this); }
            public override MCEquStep getCopy()   //typical overloaded method to create a copy --> always required
            {
                MCEquStep_mergeLogFunctions cp = new MCEquStep_mergeLogFunctions();
                this.copyTo(cp);
                return (cp);
            }
            public void copyTo(MCEquStep_mergeLogFunctions cp)
            {
                base.copyTo(cp);
                cp.TPlb = this.TPlb;
                cp.mcEqu = this.mcEqu;
                cp.sideIdForFct = this.sideIdForFct;
            }

            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
            {
                throw new System.Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                string xSide = "0"; //left, hand side of our expression evaluation
                string constSide = "0"; //right hand side our expression evaluation
                // Subtracting the other side gives the form xSide = 0. For example, fL
                // "log(x)+log(2)" and fR "1" give something like "log(x)+log(2)-1". With RIGHT the
                // operands are swapped, so the function side keeps its positive sign.
                if (this.sideIdForFct == MCEquSideId.LEFT) { doOperation(out xSide, MCExprSymbolicOp.MCOP_MINUS, fL.fctStr, fR.fctStr); }
                else { doOperation(out xSide, MCExprSymbolicOp.MCOP_MINUS, fR.fctStr, fL.fctStr); }

                MCExpressionEquation.MCEquLogCheckResult result = T.getTermTypeData(mcEqu, xSide, xn).logCheck();
                // A null result and a result with zero changes both mean nothing was rewritten, so
                // no step description is produced.
                if (result == null) { return (null); } //then no evaluation was done, but this is legal
                if (result.changesMade == 0) { return (null); } //then we are done, but this is legal, statement means we did not change the equation
                infoStr += "Insgesamt [" + result.changesMade.ToString() + "] Änderungen mit Log()-Funktionen vorgenommen";
                MCEquStepDescription stepDesc = new MCEquStepDescription(this);
                stepDesc.fL = new MCEquLRInfo(result.str);
                // The right side stays "0" because the whole equation was moved into result.str.
                stepDesc.fR = new MCEquLRInfo(constSide);
                stepDesc.fL.fctStr = TPlb.checkPlausibility(stepDesc.fL.fctStr);
                stepDesc.fR.fctStr = TPlb.checkPlausibility(stepDesc.fR.fctStr);
                if (this.sideIdForFct == MCEquSideId.RIGHT) stepDesc.swapLR();
                return (stepDesc);
            }

            public override MCEquStepType getEquationStepType() { return (MCEquStepType.MERGE_LOG_FUNCTIONS); }
        }
    }
}
