/*
 * Finds the table antiderivative of one factor (a^4-x^2) to some power, times optional powers of
 * x. solve adds up the x exponents and accepts a single operand of the MCA2mx2 or MCpmA2pmx2_Coll
 * group as that factor. It derives a as the fourth root of that operand's constant term, which is
 * the only term it reads, and stops on any other operand. After X and x are defined and the symbol
 * lists built, this group's table patterns are tried in order, and the first hit gets its poles
 * and substituted symbols.
 */
using System;
using System.Collections.Generic;
using static MCDraw.MCStatics;
using static MCAnalysis.MCExpressionIntegration.MCIntGroup;

namespace MCAnalysis
{
    public partial class MCExpressionIntegration
    {
        private class MCIntGroupMCA4mx2Sqrtx : MCIntGroup
        {
            /// <summary>
            /// Entries of the global table with group id MCA4mx2Sqrtx, in table order, shared by
            /// all instances.
            /// </summary>
            static List<MCIntPattern> mcIntPatternList;


            static MCIntGroupMCA4mx2Sqrtx()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIP in mcIntegrationTable)
                {
                    if (mcIP.mcGroupId == MCIntPattern.MCIntGroupId.MCA4mx2Sqrtx)
                        mcIntPatternList.Add(mcIP);
                }
            }   // static constructor



            /// <summary>
            /// Index 0 is x = 0, and indices 1 and 2 are x = a^2 and x = -a^2, where X =
            /// pow(a,4)-sqr(x) becomes zero; attachPoles reads them by these indices. For example,
            /// a = 2 puts them at 4 and -4.
            /// </summary>
            public MCIntGroupMCA4mx2Sqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = [];               // keine isValid-Funktionen
                mcIntPoleArray = [new MCIntPoleSingle("0"),
                                   new MCIntPoleSingle("sqr(a)"),
                                   new MCIntPoleSingle("-sqr(a)")];
            }



            /// <summary>
            /// mcBrIntNr 120 gets all three poles, 119 gets only ±a^2, and any other number gets
            /// none.
            /// </summary>
            protected override void attachPoles(MCIntResult? result)
            {
                if (mcIntPoleArray is null || result?.mcPoleList is null)
                    return;

                int brInt = result.mcPattern.mcBrIntNr;
                int polArrayIdx = 0;

                // mod_Pole_0
                if (brInt == 120)
                    result.mcPoleList.Add(mcIntPoleArray[polArrayIdx]);

                // mod_Pole_+-a^2
                polArrayIdx = 1;
                if (brInt >= 119 && brInt <= 120)
                {
                    result.mcPoleList.Add(mcIntPoleArray[polArrayIdx]);
                    result.mcPoleList.Add(mcIntPoleArray[polArrayIdx + 1]);
                }
            }   // attachPoles



            /// <summary>
            /// Returns null with errorText for a foreign operand, a second group operand or a
            /// non-real group exponent, and null when no pattern hits. A group operand without a
            /// constant term throws.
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
                        if (fxOperand.groupId == MCIntPattern.MCIntGroupId.MCA2mx2 || fxOperand.groupId == MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll)
                        {
                            if (exponent_4.Length == 0)
                            {
                                // das ist der erste Term dieser Gruppe
                                exponent_4 = fxOperand.power_Str;
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(0));
                                if (poly_Element is null)
                                    throw new Exception("In der Integrationsgruppe a^4-x^2 mit sqrt(x) konnte das Element a^4 nicht gefunden werden!"
                                                      + "\r\n\r\n"
                                                      + "Operand = [" + fxOperand.getOperand() + "]");
                                // a is the fourth root of the constant term: 16 gives
                                // pow(16,0.25), which is 2, so X rebuilds 16-sqr(x).
                                intTableSymbol = new MCIntTableSymbol("a", "pow(" + poly_Element.coeffStr + ",0.25)");
                                symbolList.Add(intTableSymbol);
                                continue;       // hier OK
                            }
                            else
                            {
                                // das Integral enthält 2 verschiedene Ausdrücke 
                                errorText = "Das Integral enthält mehrere verschiedene Ausdr" + ue + "cke der Form (a^4-x^2) und kann nicht integriert werden! ";
                                return null;
                            }
                        }
                        else
                        {
                            // unbekannter Operand
                            errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enth" + ä + "lt mehrere Ausdr" + ue + "cke verschiedener Integraltypen." + "\r\n" + "Hier in der Integrationsgruppe a^4-x^2 mit sqrt(x) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n" + "Operand = [" + fxOperand.getOperand() + "]";
                            return null;
                        }
                    }
                }

                // Exponenten evaluieren, falls er keine einfache Zahl ist. 
                MCExpressionEval mcSymbSimplifier = new(T.mcSymTabList!);
                // Folds the group power into its readable numeric form for isHit; a power that is
                // not a real scalar ends the solve with an error.
                MCSymTab symTabResult = mcSymbSimplifier.eval(exponent_4, 0);
                if (symTabResult.isRealScalar())
                {
                    // Evtl. eine nicht gruppentypische Konstante
                    exponent_4 = symTabResult.mcScalar!.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^4-x^2 ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                // This group has no b symbol; X is written in terms of a alone, and x is bound to
                // t.
                intTableSymbol = new MCIntTableSymbol("X", "pow(a,4)-sqr(x)", true);
                symbolList.Add(intTableSymbol);
                intTableSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(intTableSymbol);

                renderSymbolList();
                createLocalSymbolList();

                foreach (MCIntPattern mcIP in mcIntPatternList)
                {
                    // The first MCX pattern that accepts both exponents and passes checkValidFcts
                    // is taken; checkValidFcts may write errorText by ref.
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
                return MCIntPattern.MCIntGroupId.MCA4mx2Sqrtx;
            }
        }
    }
}
