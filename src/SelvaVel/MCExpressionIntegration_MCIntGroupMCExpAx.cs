/*
 * Prepares the exp(ax) integral group. A static constructor gathers every table pattern of group
 * MCExpAx and records, for selected table numbers, which validity checks apply. The two checks
 * shown each read one symbol from symbolList and evaluate it to a real number. Each then accepts
 * or rejects the pattern for that value depending on its table number. A failed check fills
 * errorText with the computed value and the pattern's initial form. A value that is not a real
 * scalar, or a table number the check is not configured for, raises an exception instead.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCExpAx : MCIntGroup
        {
            /// <summary>
            /// Static, so it is shared by all instances and filled once when the class is first
            /// used.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;

            static MCIntGroupMCExpAx()
            {
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern item in mcIntegrationTable)
                {
                    if (item.mcGroupId == MCIntPattern.MCIntGroupId.MCExpAx)
                    {
                        // The table number selects the check indices. Numbers not listed keep
                        // whatever isValidFctIndex they already had.
                        int nr = item.mcBrIntNr;
                        switch (nr)
                        {
                            case 447:
                                // Only solution 1 of integral 447 gets a check index; its other
                                // solutions are left as they are.
                                if (item.solutionNr == 1)
                                {
                                    item.isValidFctIndex = new int[] { 3 };
                                }
                                break;
                            case 450:
                            case 452:
                                item.isValidFctIndex = new int[] { (int)MCIntFctIndex.POWERED_n };
                                break;
                            case 453:
                            case 456:
                            case 457:
                                item.isValidFctIndex = new int[] { 2 };
                                break;
                            case 459:
                            case 460:
                            case 463:
                            case 464:
                                item.isValidFctIndex = new int[] { (int)MCIntFctIndex.POWERED_n };
                                break;
                            case 461:
                            case 462:
                                // Integrals 461 and 462 run both the n check and the check at
                                // index 1.
                                item.isValidFctIndex = new int[] { (int)MCIntFctIndex.POWERED_n, 1 };
                                break;
                            default:
                                break;
                        }
                        mcIntPatternList.Add(item);
                    }
                }
            }

            /// <summary>
            /// Reads n from symbolList, and a missing n counts as 0. Table 450 needs a whole n
            /// above 2 and 452 a whole n below -1. Tables 461 and 462 need a whole n above 1, and
            /// 459, 460, 463 and 464 need exactly 1. For example, n = 2 fails 450 but passes 461,
            /// and a missing n fails every case.
            /// </summary>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;
                MCIntTableSymbol symbol;
                double n;

                symbol = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_n) == 0);
                if (symbol == null)
                {
                    n = 0.0;
                }
                else
                {
                    // The symbol text is evaluated, and anything other than a real scalar aborts
                    // with an exception rather than returning false.
                    MCSymTab mcScalar = mcExpressionEval.eval(symbol.mcFct.fctStr);
                    if (mcScalar.isRealScalar())
                    {
                        n = mcScalar.mcScalar.d_value;
                    }
                    else
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                    }
                }

                switch (mcPattern.mcBrIntNr)
                {
                    case 450:
                        isValid = MCScalar.isGanzZahl(n) && (n > 2);
                        break;
                    case 452:
                        isValid = MCScalar.isGanzZahl(n) && (n < -1);
                        break;
                    case 459:
                        isValid = (n == 1.0);
                        break;
                    case 460:
                        isValid = (n == 1.0);
                        break;
                    case 461:
                        isValid = MCScalar.isGanzZahl(n) && (n > 1);
                        break;
                    case 462:
                        isValid = MCScalar.isGanzZahl(n) && (n > 1);
                        break;
                    case 463:
                        isValid = (n == 1.0);
                        break;
                    case 464:
                        isValid = (n == 1.0);
                        break;
                    default:
                        // Any table number not listed here is treated as a configuration error.
                        throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" + NewLine + "case: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }

                if (!isValid)
                {
                    // The value is shown in the main options' display precision so the user can
                    // see why the pattern was refused.
                    errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + getValueString(n, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. " +
                                "Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten." + NewLine + NewLine +
                                "Integral: [" + mcPattern.initialForm + "]";
                }

                return isValid;
            }

            /// <summary>
            /// Follows the same scheme for symbol f, where a missing f counts as 0. Tables 461 and
            /// 462 accept only f equal to 1, and every other table number throws.
            /// </summary>
            private bool isValidF(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;
                MCIntTableSymbol symbol;
                double n;

                symbol = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_f) == 0);
                if (symbol == null)
                {
                    n = 0.0;
                }
                else
                {
                    MCSymTab mcScalar = mcExpressionEval.eval(symbol.mcFct.fctStr);
                    if (mcScalar.isRealScalar())
                    {
                        n = mcScalar.mcScalar.d_value;
                    }
                    else
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                    }
                }

                switch (mcPattern.mcBrIntNr)
                {
                    case 461:
                        isValid = (n == 1.0);
                        break;
                    case 462:
                        isValid = (n == 1.0);
                        break;
                    default:
                        throw new Exception("Konfigurationsfehler in der Integration! - Der Koeffizient 'f' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" + NewLine + "case: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }

                if (!isValid)
                {
                    errorText = "Das Zwischenergebnis 'f' wurde zu n=[" + getValueString(n, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. " +
                                "Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten." + NewLine + NewLine +
                                "Integral: [" + mcPattern.initialForm + "]";
                }

                return isValid;
            }

        }
    }
}
