using System.Collections.Generic;
using System.Linq;

namespace SelvaVel
{
    /// <summary>
    /// Tracks the state of a product or fraction on the current level. Each other sum operand is
    /// marked either as independent of the index or as still needing solving.
    /// </summary>
    public class MCEquProductOrFraction
    {
        /// <summary>
        /// Pairs a sum operand with how far its treatment has got.
        /// </summary>
        public class MCPrFrOpInfo
        {
            public enum MCPrFrState { INDEPENDENT = -1, UNDEF = 0, NOT_TREATED_YET = 1, IN_PROGRESS = 2, READY_DONE = 3 }

            public MCExpressionEquation.MCEquSumOperand sumOp;
            public MCPrFrState state;

            public MCPrFrOpInfo()
            {
                sumOp = null;
                state = MCPrFrState.UNDEF;
            }
            public MCPrFrOpInfo(MCExpressionEquation.MCEquSumOperand op, MCPrFrState st = MCPrFrState.NOT_TREATED_YET )
            {
                sumOp = op;
                state = st;
            }

            public MCPrFrOpInfo(MCPrFrOpInfo mcEquPrOrFr)
            {
                mcEquPrOrFr.copyTo(this);
            }

            public MCPrFrOpInfo getCopy()
            {
                MCPrFrOpInfo mcEquPrOrFr = new MCPrFrOpInfo();
                copyTo(mcEquPrOrFr);
                return mcEquPrOrFr;
            }

            public void copyTo(MCPrFrOpInfo cp)
            {
                cp.sumOp = this.sumOp == null ? null : this.sumOp.getCopy();
                cp.state = this.state;
            }
        }

        public int nrOfOperandsToTreat;                       // the x, n in product_{k=1}^{n}{f(k,x)} or f(x)*f(x+1)*f(x+2)...f(x+n-1)
        public List<MCPrFrOpInfo> mcPrFrOpList;  // this stores for the other sums (except the main one) the state if it is independent from k or it k is inside, then a solution is needed to solve product or fraction

        /// <summary>
        /// Always created non-null by the default constructor, with UNDEF state and no operand. The
        /// fraction-specific parts are filled in later.
        /// </summary>
        public MCPrFrOpInfo denOpInfo;   // if it is not null, then is shows the info about the denominator in fraction case: <sumOp,state> with state 0=independent sum, 1=k inside 


        public MCEquProductOrFraction()
        {
            nrOfOperandsToTreat = 0;
            mcPrFrOpList = new List<MCPrFrOpInfo>();
            denOpInfo = new MCPrFrOpInfo();
        }

        public MCEquProductOrFraction(MCEquProductOrFraction mcEquPrOrFr)
        {
            mcEquPrOrFr.copyTo(this);
        }

        public MCEquProductOrFraction getCopy()
        {
            MCEquProductOrFraction mcEquPrOrFr = new MCEquProductOrFraction();
            copyTo(mcEquPrOrFr);
            return mcEquPrOrFr;
        }

        /// <summary>
        /// Copies operand infos one by one, and each sumOp is copied too, so the copy shares no
        /// state with the original.
        /// </summary>
        public void copyTo(MCEquProductOrFraction cp)
        {
            cp.nrOfOperandsToTreat = this.nrOfOperandsToTreat;
            if (this.mcPrFrOpList != null)
            {
                cp.mcPrFrOpList = new List<MCPrFrOpInfo>();
                foreach (MCPrFrOpInfo ele in this.mcPrFrOpList) cp.mcPrFrOpList.Add(ele.getCopy());
            }
            else cp.mcPrFrOpList = null;
            cp.denOpInfo = this.denOpInfo == null ? null : this.denOpInfo.getCopy();
        }
    }
}
