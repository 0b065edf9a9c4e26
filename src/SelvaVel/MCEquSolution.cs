/*
 * Records one candidate solution xn, its conditions and the pair of side values in fxn_data, and
 * decides from them whether the candidate truly solves a given equation. Conditions are copied on
 * construction and in copyTo, so evaluating them for one solution leaves other holders untouched.
 */
using System.Collections.Generic;

namespace SelvaVel
{
    public class MCEquSolution
    {
        public MCScalar xn;    
        public List<MCEquCondition> mcEquConditions;
        public MCScalar[] fxn_data;       // if [0]==[1] (calculated RL with solution with originally. equation) => true solution

        /// <summary>
        /// Precision for comparing fxn_data[0] against fxn_data[1], used only when the equation
        /// carries a PARTIALLY_CORRECT comment.
        /// </summary>
        private const double Const_isTrueSolutionWhenPartiallyCorrect_Precision = 1e-5;

        public MCEquSolution()
        {
            xn = null;
            mcEquConditions = null;
            fxn_data = null;
        }
        public MCEquSolution(MCScalar mcSc, List<MCEquCondition> mcConds)
        {
            // xn is stored as given here, while copyTo copies it.
            xn = mcSc;
            if (mcConds != null)
            {
                mcEquConditions = new List<MCEquCondition>();
                foreach (MCEquCondition mcCond in mcConds) mcEquConditions.Add(mcCond.getCopy());
            }
            else mcEquConditions = null;
            fxn_data = null;
        }

        public MCEquSolution(MCEquSolution mcEquSol)
        {
            mcEquSol.copyTo(this);
        }

        public MCEquSolution getCopy()
        {
            MCEquSolution mcEquSol = new MCEquSolution();
            copyTo(mcEquSol);
            return mcEquSol;
        }

        public void copyTo(MCEquSolution cp)
        {
            cp.xn = this.xn==null ? null : this.xn.getCopy();
            if (this.mcEquConditions != null)
            {
                cp.mcEquConditions = new List<MCEquCondition>();
                foreach (MCEquCondition cond in this.mcEquConditions) cp.mcEquConditions.Add(cond.getCopy());
            }
            else cp.mcEquConditions = null;

            if (fxn_data != null)
            {
                cp.fxn_data = new MCScalar[fxn_data.Length];
                for (int i = 0; i < fxn_data.Length; i++) cp.fxn_data[i] = this.fxn_data[i] == null ? null : fxn_data[i].getCopy();
            }
            else cp.fxn_data = null;
        }

        public bool isTrueSolution(MCEquation mcEqu)
        {
            if (mcEqu.isNotCorrect()) return false;

            // Every condition must have ok == true, so an unevaluated (null) condition fails,
            // while a null or empty condition list passes. A null fxn_data also fails, because the
            // null-conditional yields null for both entries.
            bool isTrueSol = (mcEquConditions?.Find(x=>x.ok != true) == null && !xn.isInfinity() && fxn_data?[0] != null && fxn_data?[1] != null);
            if (isTrueSol)      // no variables or conditions violated
            {
                // Only in this case are the two side values compared; without that comment, the
                // checks above decide alone.
                if (mcEqu.commentsList.Find(x => x.mcConsequence == MCEquation.MCEquComment.MCConsequence.PARTIALLY_CORRECT) != null)      // not checking for equality in case x/0
                {
                    isTrueSol = !MCVarious.deltaPrecision(fxn_data[0], fxn_data[1], Const_isTrueSolutionWhenPartiallyCorrect_Precision);
                }           
            }

            return isTrueSol;       
        }

    }
}
