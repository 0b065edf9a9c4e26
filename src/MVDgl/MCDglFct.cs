/*
 * Describes an ordinary differential equation of order nth_order in the function yName. The
 * three-argument constructor stores it as the expression "n-th derivative MINUS right-hand side".
 * getDiff_N_name supplies the derivative names. MCLinearDglFct holds two parallel string arrays
 * and one string.
 */
using SelvaVel;



namespace MVDgl
{
    public class MCLinearDglFct
    {
      /*  Diese Klasse ist für die Behandlung von Dgln mit konstanten Koeffizienten gedacht.
       * 
       *          */
        public string[] coeff;
        public string[] xik;
        public string rt;

        public MCLinearDglFct()
        {
            coeff = null;
            xik = null;
            rt = string.Empty;
        }
        /// <summary>
        /// Both arrays get length nth_p1, and every entry starts null.
        /// </summary>
        public MCLinearDglFct(int nth_p1)
        {
            coeff = new string[nth_p1];
            xik = new string[nth_p1];
            rt = string.Empty;
        }
    }

    public class MCDglFct
    {
        public string yName;
        public int nth_order;
        public MCScalar[] y0;
        public MCFct mcOrgFct;
        public MCLinearDglFct mcLinearDglFct;

        public MCDglFct()
        {
            yName = string.Empty;
            nth_order = 0;

            y0 = null;
            mcOrgFct = null;
            mcLinearDglFct = null;
        }
        public MCDglFct(string yN, int order, MCFct mcFct)
        {
            yName = yN;
            nth_order = order;

            // There is one slot per order, and every slot starts null.
            y0 = new MCScalar[nth_order];
            mcOrgFct = new MCFct();
            // For yN "y", order 2 and fctStr "f", this builds "yd2" MINUS "f". With a null mcFct,
            // mcOrgFct stays a fresh, empty MCFct.
            if (mcFct != null)
                MCExpression.doOperation(out mcOrgFct.fctStr, 
                     MCExpression.MCExprSymbolicOp.MCOP_MINUS, 
                     getDiff_N_name(nth_order), 
                     mcFct.fctStr);
            mcLinearDglFct = null;
        }

        public bool isDgl1Gew()
        {
            return nth_order == 1;
        }
        public bool isDgl2Gew()
        {
            return nth_order == 2;
        }
        /// <summary>
        /// Order 0 or a negative order matches none of the three checks.
        /// </summary>
        public bool isDglNGew()
        {
            return nth_order > 2;
        }

        /// <summary>
        /// For yName "x", i=3 gives "xd3" and i=0 gives "x". A null name falls back to "y". Format
        /// "D1" only pads to one digit, so i=12 gives "xd12".
        /// </summary>
        public string getDiff_N_name(int i)
        {
            if (yName == null)
            {
                if (i != 0)
                    return "yd" + i.ToString("D1");
                else
                    return "y";
            }
            else
            {
                if (i != 0)
                    return yName + "d" + i.ToString("D1");
                else
                    return yName;
            }
        }
    }
}
