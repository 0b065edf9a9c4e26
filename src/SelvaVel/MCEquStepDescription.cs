/*
 * Describes one step of solving an equation: the step object plus the left and right sides after
 * that step. The step type is read through mcEquStep and falls back to UNDEFINED when no step is
 * set.
 */
using System;

namespace SelvaVel
{
    public class MCEquStepDescription
    {
        public MCExpressionEquation.MCEquStepType mcEquationStepType { get { return mcEquStep?.getEquationStepType() ?? MCExpressionEquation.MCEquStepType.UNDEFINED; } }        //The Type "EquationStep" has been added to a later released equation

        public MCExpressionEquation.MCEquStep mcEquStep;


        public MCEquLRInfo fL;
        public MCEquLRInfo fR;

        public MCEquStepDescription()
        {
            mcEquStep = null;
            fL = null;
            fR = null;
        }

        public MCEquStepDescription(MCExpressionEquation.MCEquStep equStep)
        {
            mcEquStep = equStep;
            fL = null;
            fR = null;
        }

        public MCEquStepDescription(MCEquStepDescription mcEquStepDescr)
        {
            mcEquStepDescr.copyTo(this);
        }

        public MCEquStepDescription getCopy()
        {
            MCEquStepDescription mcEquStepDescr = new MCEquStepDescription();
            copyTo(mcEquStepDescr);
            return mcEquStepDescr;
        }

        /// <summary>
        /// The sides are deep-copied while mcEquStep is shared, so a copy can swap or change its
        /// sides without affecting the original.
        /// </summary>
        public void copyTo(MCEquStepDescription cp)
        {

            cp.fL = this.fL == null ? null : this.fL.getCopy();
            cp.fR = this.fR == null ? null : this.fR.getCopy();
            cp.mcEquStep = this.mcEquStep; // instances unchanged
        }

        /// <summary>
        /// Exchanges only the references; mcEquStep and its step type are unchanged.
        /// </summary>
        public void swapLR()
        {
            MCEquLRInfo h = fL;
            fL = fR;
            fR = h;
        }
    }
}
