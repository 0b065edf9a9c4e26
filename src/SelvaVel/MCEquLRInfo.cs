/*
 * Holds one side of an equation as a function string, plus an optional term.
 */
namespace SelvaVel
{
    public class MCEquLRInfo
    {
        public string fctStr;                  // left or right function
        public MCExpressionEquation.MCEquTerm term;        // needed for variable: additional optional info: coefficient "coeff"

        public MCEquLRInfo()
        {
            fctStr = string.Empty;
            term = null;
        }
        public MCEquLRInfo(string f)
        {
            fctStr = f;
            term = null;
        }

        public MCEquLRInfo(MCEquLRInfo mcEquLRInfo)
        {
            mcEquLRInfo.copyTo(this);
        }

        public MCEquLRInfo getCopy()
        {
            MCEquLRInfo mcEquLRInfo = new MCEquLRInfo();
            copyTo(mcEquLRInfo);
            return mcEquLRInfo;
        }

        public void copyTo(MCEquLRInfo cp)
        {
            cp.fctStr = fctStr;
            // Only the reference is copied, so the original and the copy point to the same term
            // object.
            cp.term = term;
        }

        public bool isZero()
        {
            // This is an exact string match: only "0" counts, so "0.0" or " 0" returns false.
            return string.Compare(this.fctStr, "0")==0;
        }
    }
}
