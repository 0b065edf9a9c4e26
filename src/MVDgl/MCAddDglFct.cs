/*
 * Holds one additional function for a differential equation: a name, a kind tag, a function object
 * and a scalar list. Copying always goes through copyTo, which the copy constructor and getCopy
 * both call. copyTo copies the function and each scalar with their own getCopy, and keeps a null
 * list null.
 */
using System.Collections.Generic;

using SelvaVel;


namespace MVDgl
{
    public class MCAddDglFct
    {
        public string yName;
        public MCAddDglFct.MCAddFctType mcAddFctType;
        public MCFct mcFct;
        public List<MCScalar> mcScalarList;

        public const string Const_yHom_Name = "yH";
        public const string Const_yNonHom_Name = "yP";
        public const string Const_yFullSolution_Name = "yF";

        public enum MCAddFctType
        {
            UNDEF,
            USERS_SYMBOLIC_FCT, PRIM_NUM_ADDFCT,
            COMPUTED_HOM_SOL, COMPUTED_NONHOM_SOL, COMPUTED_FULL_SOL
        }

        /// <summary>
        /// Delegates with an empty name, so the function object and the scalar list are created
        /// rather than left null.
        /// </summary>
        public MCAddDglFct()
            : this(string.Empty)
        { }
        public MCAddDglFct(string n)
        {
            yName = n;
            mcFct = new MCFct();
            mcAddFctType = MCAddFctType.UNDEF;
            mcScalarList = new List<MCScalar>();
       }
        /// <summary>
        /// The fields are set only by cp.copyTo, so cp must not be null.
        /// </summary>
        public MCAddDglFct(MCAddDglFct cp)
        {
            cp.copyTo(this);
        }
        public MCAddDglFct getCopy()
        {
            MCAddDglFct mc = new MCAddDglFct();
            copyTo(mc);
            return mc;
        }
        public void copyTo(MCAddDglFct cp)
        {
            cp.yName = yName;
            cp.mcAddFctType = mcAddFctType;
            cp.mcFct = mcFct?.getCopy();
            if(mcScalarList != null)
            {
                cp.mcScalarList = new List<MCScalar>();
                foreach(MCScalar mc in mcScalarList)
                    cp.mcScalarList.Add(mc.getCopy());
            }
            else
                cp.mcScalarList = null;
        }
    }
}
