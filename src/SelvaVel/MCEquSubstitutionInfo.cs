/*
 * Records one substitution, in which an expression or variable prev_xn is replaced by a new
 * variable zn defined as substStr. Subclasses tell themselves apart through getSubstType. The copy
 * constructor and getCopy both go through copyTo, which copies the three field references, so
 * copies share the same MCScalar objects. The base getSubstInfoStr returns only an error text, so
 * a readable description comes only from an override.
 */
using System;

namespace SelvaVel
{
    public class MCEquSubstitutionInfo
    {
        public MCEquSubstitutionInfo()
        {
            substStr = String.Empty;
            zn = null;
            prev_xn = null;
        }

        public MCEquSubstitutionInfo(MCScalar xn, String subst, MCScalar z)
        {
            substStr = subst;
            zn = z;
            prev_xn = xn;
        }

        /// <summary>
        /// A null cp throws a NullReferenceException, since copyTo is called on it.
        /// </summary>
        public MCEquSubstitutionInfo(MCEquSubstitutionInfo cp)
        {
            cp.copyTo(this);
        }

        public enum MCSubstType
        {
            UNDEF = -1,
            BASE = 0,
            TRIGFCT = 1
        }
        // prev_xn is the expression/variable which is substituted 
        // by z = subst
        public MCScalar prev_xn;
        // substStr is the real write of z.name = subst
        public String substStr;
        // Variable z is subsequent used in expression z.name = subst
        public MCScalar zn;

        /// <summary>
        /// Virtual so a subclass can return its own type; the copyTo used here copies only the
        /// three base fields.
        /// </summary>
        public virtual MCEquSubstitutionInfo getCopy()
        {
            MCEquSubstitutionInfo newSubS = new MCEquSubstitutionInfo();
            copyTo(newSubS);
            return newSubS;
        }

        public void copyTo(MCEquSubstitutionInfo cp)
        {
            cp.substStr = substStr;
            cp.zn = zn;
            cp.prev_xn = prev_xn;
        }

        public virtual String getSubstInfoStr()
        {
            return "Incorrect use of getSubstInfoStr() of Base-Class!";
        }

        public virtual MCSubstType getSubstType()
        {
            return MCSubstType.BASE;
        }
    }
}
