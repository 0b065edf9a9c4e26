/*
 * Finds the table antiderivative of one factor (a^4+x^4) to some power, times optional powers of
 * x. solve adds up the x exponents and accepts a single operand of group MCA4px4. It takes a as
 * the fourth root of that operand's constant term and requires its x^4 coefficient to be the plain
 * number 1. Any other operand stops the solve with a message. After X and x are defined and the
 * symbol lists built, the patterns in mcIntPatternList are tried in order, and the first hit gets
 * its poles and substituted symbols.
 */
using System;
using static MCDraw.MCStatics;

namespace MCAnalysis
{
    public partial class MCExpressionIntegration
    {
        private partial class MCIntGroupMCA4px4 : MCIntGroup
        {
            /// <summary>
            /// Returns null with errorText for a foreign operand, a second group operand, a wrong
            /// x^4 coefficient or a non-real group exponent, and null when no pattern hits. A
            /// missing constant term throws.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                // Symbolic x exponent sum, starting at 0 for integrands without an x factor.
                string exponent = "0";
                string exponent_4 = string.Empty;
                MCPolynomialElement? poly_Element = null;
                MCIntTableSymbol intTableSymbol;

                MCIntResult? result = null;

                errorText = string.Empty;

                foreach (MCIntFxOperand fxOperand in mcIntPart.fx!)
                {
                    if (fxOperand.is_xPowered())
                    {
                        // Exponenten aufaddieren
                        doOperation(out exponent, MCExprSymbolicOp.MCOP_PLUS, exponent, fxOperand.power_Str);
                        continue;
                    }
                    else
                    {
                        if (fxOperand.groupId == MCIntPattern.MCIntGroupId.MCA4px4)
                        {
                            if (exponent_4.Length == 0)
                            {
                                // das ist der erste Term dieser Gruppe
                                exponent_4 = fxOperand.power_Str;
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(0));
                                if (poly_Element is null)
                                    throw new Exception("In der Integrationsgruppe a^4+x^4 konnte das Element a^4 nicht gefunden werden!" + "\r\n\r\n" + "Operand = [" + fxOperand.getOperand() + "]");
                                // a is the fourth root of the constant term, so 16 gives
                                // pow(16,1/4), which is 2.
                                intTableSymbol = new MCIntTableSymbol("a", "pow(" + poly_Element.coeffStr + ",1/4)");
                                symbolList.Add(intTableSymbol);
                                // Prüfung des Exponenten von x
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(4));
                                double d_val;
                                // Only a plain coefficient equal to 1 passes. x^4 does, while
                                // 2*x^4, a symbolic coefficient or a missing x^4 term ends the
                                // solve with an error.
                                if (poly_Element is not null && isSingleNumber(poly_Element.coeffStr, out d_val) 
                                 && d_val == 1)
                                    continue;       // hier OK
                                else
                                {
                                    errorText = "In der Integrationsgruppe a^4+x^4 hat der x^4-Koeffizient keinen g" + ue + "ltigen Wert!" + "\r\n\r\n" + "Operand = [" + fxOperand.getOperand() + "]";
                                    return null;
                                }
                            }
                            else
                            {
                                // das Integral enthält 2 verschiedene Ausdrücke 
                                errorText = "Das Integral enthält mehrere verschiedene Ausdr" + ue + "cke der Form (a^4+x^4) und kann nicht integriert werden! ";
                                return null;
                            }
                        }
                        else
                        {
                            // unbekannter Operand
                            errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enth" + ä + "lt mehrere Ausdr" + ue + "cke verschiedener Integraltypen." + "\r\n" + "Hier in der Integrationsgruppe a^4+x^4 ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n" + "Operand = [" + fxOperand.getOperand() + "]";
                            return null;
                        }
                    }
                }

                // Exponenten evaluieren, falls er keine einfache Zahl ist. 
                MCExpressionEval mcSymbSimplifier = new(T.mcSymTabList!);
                // Folds the group power into its readable numeric form for isHit; a non-real power
                // ends the solve with an error.
                MCSymTab symTabResult = mcSymbSimplifier.eval(exponent_4, 0);
                if (symTabResult.isRealScalar())
                {
                    // Evtl. eine nicht gruppentypische Konstante
                    exponent_4 = symTabResult.mcScalar!.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^4+x^4 ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                // X is written in terms of a; x is bound to t.
                intTableSymbol = new MCIntTableSymbol("X", "pow(a,4)+pow(x,4)", true);
                symbolList.Add(intTableSymbol);
                intTableSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(intTableSymbol);

                renderSymbolList();
                createLocalSymbolList();

                foreach (MCIntPattern mcIP in mcIntPatternList)
                {
                    // The first MCX pattern that accepts the x exponent sum and the group power
                    // and passes checkValidFcts is taken; checkValidFcts may set errorText by ref.
                    if (exponent_4.Length > 0 && mcIP.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX 
                     && (mcIP as MCIntPattern_X)!.isHit(exponent, exponent_4) 
                     && checkValidFcts(mcIP, ref errorText)
                       )
                    {
                        result = new MCIntResult(mcIP);
                        break;
                    }
                }

                if (result is not null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }  // solve



            /// <returns>MCIntGroup as												MCIntPattern.MCIntGroupId</returns>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                // Group id that ties this class to its MCA4px4 table entries.
                return MCIntPattern.MCIntGroupId.MCA4px4;
            }
        }
    }
}
