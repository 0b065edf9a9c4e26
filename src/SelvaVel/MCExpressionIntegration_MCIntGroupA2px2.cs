/*
 * Collects, once for the whole process, every entry of the shared mcIntegrationTable whose group
 * id is MCA2px2 into this group's own pattern list. For patterns 60, 64, 68 and 72 it also sets
 * isValidFctIndex to the single index 0.
 */
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCA2px2 : MCIntGroup
        {
            static private List<MCIntPattern> mcIntPatternList;

            static MCIntGroupMCA2px2()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIntPattern in mcIntegrationTable)
                {
                    if (mcIntPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCA2px2)
                    {
                        // Patterns with any other number get no assignment here and keep whatever
                        // isValidFctIndex the table already gave them.
                        switch (mcIntPattern.mcBrIntNr)
                        {
                            case 60:
                                mcIntPattern.isValidFctIndex = new int[] { 0 };
                                break;
                            case 64:
                                mcIntPattern.isValidFctIndex = new int[] { 0 };
                                break;
                            case 68:
                                mcIntPattern.isValidFctIndex = new int[] { 0 };
                                break;
                            case 72:
                                mcIntPattern.isValidFctIndex = new int[] { 0 };
                                break;
                        }
                        mcIntPatternList.Add(mcIntPattern);
                    }
                }
            }
        }
    }
}
