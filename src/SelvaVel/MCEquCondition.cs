/*
 * Pairs an inequality with a tri-state result. checkForOk evaluates the inequality and stores the
 * answer in ok, which stays null until checked or when the comparison cannot be decided. Copies
 * duplicate the inequality, so a copied condition can be re-evaluated on its own.
 */
namespace SelvaVel
{
    public class MCEquCondition
    {
        public MCInEquality mcInEquality;
        /// <summary>
        /// A solution only counts as true when every one of its conditions has this set to true.
        /// </summary>
        public bool? ok;
        public MCEquCondition()
        {
            mcInEquality = null;
            ok = null;
        }
        public MCEquCondition(MCInEquality mcInEqu)
        {
            mcInEquality = mcInEqu;
            ok = null;
        }

        public MCEquCondition(MCEquCondition mcEquCond)
        {
            mcEquCond.copyTo(this);
        }

        public MCEquCondition getCopy()
        {
            MCEquCondition mcEquCond = new MCEquCondition();
            copyTo(mcEquCond);
            return mcEquCond;
        }

        public void copyTo(MCEquCondition cp)
        {
            cp.mcInEquality = this.mcInEquality == null ? null : this.mcInEquality.getCopy();
            cp.ok = this.ok;
        }

        public bool isEqual(MCEquCondition r)
        {
            return this.mcInEquality.isSameAs(r.mcInEquality);
        }

        public bool? checkForOk(MCExpressionEval mcExpressionEval)
        {
            ok = mcInEquality.isOk(mcExpressionEval);
            return ok;
        }
    }
}
