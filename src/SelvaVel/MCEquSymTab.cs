/*
 * Extends MCSymTab entries with the data an equation symbol needs: its kind, the name of its
 * inverse function and a treatment property. Each constructor sets all three fields. The
 * two-argument form derives the property from the kind. Copying goes through copyTo, which first
 * runs the MCSymTab copy and then copies the three fields here.
 */
using System;

namespace SelvaVel
{
    public class MCEquSymTab : MCSymTab
    {
        public enum MCEquExprId
        {
            MCUndef = 0,
            MCVar = 1,
            MCConst = 2,
            MCNumber = 3,
            MCMatrix = 4,
            MCFct1 = 5, // log, exp, sqrt... 1 argument
            MCFct2 = 6, // atan2, pow, log to a basis 2 arguments
            MCFct3 = 7,
            MCFct4 = 8,
            MCFctUser = 9,
            MCEol = 99
        };

        public enum MCEquFctProperty
        {
            IS_CONSTANT = -1,
            UNDEF = 0,
            NOT_TREATABLE = 1,
            NORMALLY_TREATABLE = 2,
            HAS_SIDEVALUES = 3,
            CONDITIONAL = 4,
            TO_SIMPLIFY = 5,
            SPECIALLY_TREATABLE = 6
        };

        public MCEquSymTab()
        {
            equId = MCEquExprId.MCUndef;
            inverse = String.Empty;
            property = MCEquFctProperty.UNDEF;
        }

        public MCEquSymTab(String n) : base(n)
        {
            equId = MCEquExprId.MCUndef;
            inverse = String.Empty;
            property = MCEquFctProperty.UNDEF;
        }

        public MCEquSymTab(String n, MCEquExprId i)
            : base(n)
        {
            equId = i;
            inverse = String.Empty;
            // For example, kind MCConst gives IS_CONSTANT, while MCFct1 or any other kind gives
            // NOT_TREATABLE; inverse stays empty either way.
            property = (i == MCEquExprId.MCConst) ? MCEquFctProperty.IS_CONSTANT : MCEquFctProperty.NOT_TREATABLE;
        }

        public MCEquSymTab(String n, MCEquExprId i, String inv, MCEquFctProperty p)
            : base(n)
        {
            equId = i;
            inverse = inv;
            property = p;
        }

        /// <summary>
        /// The parameterless base constructor runs first, and copyTo then overwrites both the base
        /// part and this part from M.
        /// </summary>
        public MCEquSymTab(MCEquSymTab M)
        {
            M.copyTo(this);
        }
        public MCEquExprId equId;

        // inverse of a function
        public String inverse;

        public MCEquFctProperty property;

        /// <summary>
        /// The declared return type is MCSymTab, so callers must cast the result to reach equId,
        /// inverse or property.
        /// </summary>
        public override MCSymTab getCopy()
        {
            MCEquSymTab newTab = new MCEquSymTab();
            copyTo(newTab);
            return newTab;
        }

        public void copyTo(MCEquSymTab cp)
        {
            // The base part is copied first, so the fields added here are set on top of a complete
            // MCSymTab copy.
            base.copyTo(cp);
            cp.equId = equId;
            cp.inverse = inverse;
            cp.property = property;
        }
    };
}
