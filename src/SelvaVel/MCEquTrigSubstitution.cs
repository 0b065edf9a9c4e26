/*
 * Specialises a substitution to the form z = trigFct(alpha). The constructor builds the base
 * substStr from the function symbol's name and the argument, and also keeps the symbol, its name
 * and the argument separately. getSubstInfoStr renders the substitution from zn and those parts.
 * getSubstType reports TRIGFCT, so code holding the base type can tell this kind apart.
 */
using System;

namespace SelvaVel
{
    public class MCEquTrigSubstitution : MCEquSubstitutionInfo
    {
        public MCEquTrigSubstitution()
        {
            mcEquSymTab = null;
            trigFct = String.Empty;
            alpha = String.Empty;
        }

        /// <summary>
        /// Symbol name "cos" and arg "x" give substStr "cos(x)"; a null symTabFct throws before the
        /// body runs, because the base argument reads its name.
        /// </summary>
        public MCEquTrigSubstitution(MCScalar x, MCEquSymTab symTabFct, String arg, MCScalar z) : base(x, symTabFct.name + "(" + arg + ")", z)
        {
            mcEquSymTab = symTabFct;
            trigFct = mcEquSymTab.name;
            alpha = arg;
        }

        public MCEquTrigSubstitution(MCEquTrigSubstitution cp)
        {
            cp.copyTo(this);
        }
        // trigFct = cos, sin, tan
        // alpha is the argument of the trigFct, e.g. "x"
        public MCEquSymTab mcEquSymTab;

        public String alpha;
        public String trigFct;

        public override MCEquSubstitutionInfo getCopy()
        {
            MCEquTrigSubstitution newSubS = new MCEquTrigSubstitution();
            copyTo(newSubS);
            return newSubS;
        }

        /// <summary>
        /// This hides the base copyTo rather than overriding it; the base call copies prev_xn,
        /// substStr and zn.
        /// </summary>
        public void copyTo(MCEquTrigSubstitution cp)
        {
            base.copyTo(cp);
            cp.mcEquSymTab = mcEquSymTab;
            cp.trigFct = trigFct;
            cp.alpha = alpha;
        }

        public override String getSubstInfoStr()
        {
            // With zn "z", trigFct "cos" and alpha "x", this gives "z=cos(x)"; a null zn, as left
            // by the parameterless constructor, throws.
            return zn.name + "=" + trigFct + "(" + alpha + ")";
        }

        public override MCSubstType getSubstType()
        {
            return MCSubstType.TRIGFCT;
        }
    }
}
