/*
 * Bundles the inputs and results of a PBZ computation: numerator and denominator strings, the
 * integration variable, a logarithmic part, a leading polynomial, the denominator zeros, the
 * result fraction addends and the result string. The constructor starts with empty strings, null
 * references and an empty addend list, and getCopy produces an independent copy through copyTo.
 */
using System.Collections.Generic;
using static SelvaVel.MCExpressionPlausibility;

namespace SelvaVel
{
    public class MCPbzParameters
    {
        public string Px;                                       // nominator   
        public string Qx;                                       // denominator
        public string tx;                                       // integration variable

        public MCFct mcAbFct;                                   // logarithmic part
        public MCPolynom leadingPolynom;                        // leading polynomial

        public List<MCScalar> denZeroSolutions;    // denominator zero's
        public List<MCPlbSumOperand> resultFractionList;        // result fraction addend list (according to PBZ)
        public string resultStr;                                // result function of PBZ

        public MCPbzParameters()
        {
            Px = string.Empty;
            Qx = string.Empty;
            tx = null;
            mcAbFct = null;
            leadingPolynom = null;
            denZeroSolutions = null;
            resultFractionList = new List<MCPlbSumOperand>();
            resultStr = string.Empty;
        }

        public MCPbzParameters getCopy()
        {
            MCPbzParameters cp = new MCPbzParameters();
            this.copyTo(cp);
            return cp;
        }
        public void copyTo(MCPbzParameters cp)
        {
            cp.Px = this.Px;
            cp.Qx = this.Qx;
            cp.tx = this.tx;
            // Nested objects are duplicated through their own getCopy, and a null member stays
            // null in the copy.
            cp.mcAbFct = this.mcAbFct?.getCopy();
            cp.leadingPolynom = this.leadingPolynom?.getCopy();
            // Each list is rebuilt with copied elements, so changes to the copy's lists or scalars
            // don't reach this instance; a null list stays null and an empty one becomes a new
            // empty list.
            if (this.denZeroSolutions != null)
            {
                cp.denZeroSolutions = new List<MCScalar>();
                foreach(MCScalar s in this.denZeroSolutions)
                {
                    cp.denZeroSolutions.Add(s.getCopy());
                }
            }
            else
                cp.denZeroSolutions = null;
            if (this.resultFractionList != null)
            {
                cp.resultFractionList = new List<MCPlbSumOperand>();
                foreach (MCPlbSumOperand summand in this.resultFractionList)
                {
                    cp.resultFractionList.Add(summand.getCopy());
                }
            }
            else
                cp.resultFractionList = null;
            cp.resultStr = this.resultStr;
        }
    
    }
}
