/*
 * Finds the table antiderivative of one factor (a^2+b^2*x) to some power, times optional powers of
 * x, in the same steps as the a^2-b^2*x group. The x exponents are added up, the single group
 * operand supplies a, b and its power, and any other operand stops the solve. The group's patterns
 * are tried in table order after X, Y and x are defined. Unlike that group, b comes from the x
 * coefficient unchanged, Y is an arctangent and the second pole lies at -a^2/b^2. The square test
 * is the static helper of the a^2-b^2*x group.
 */
using System;
using System.Collections.Generic;
using static MCDraw.MCStatics;
using static MCAnalysis.MCExpressionIntegration.MCIntGroup;

namespace MCAnalysis
{
    public partial class MCExpressionIntegration
    {
        private class MCIntGroupMCA2pB2xSqrtx : MCIntGroup
        {
            /// <summary>
            /// Entries of the global table whose group id is MCA2pB2xSqrtx, kept in table order and
            /// shared by all instances.
            /// </summary>
            static List<MCIntPattern> mcIntPatternList;




            static MCIntGroupMCA2pB2xSqrtx()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIP in mcIntegrationTable)
                {
                    if (mcIP.mcGroupId == MCIntPattern.MCIntGroupId.MCA2pB2xSqrtx)
                        mcIntPatternList.Add(mcIP);
                }
            }   // static constructor



            /// <summary>
            /// Index 0 is the pole x = 0 and index 1 is x = -a^2/b^2, the zero of X =
            /// sqr(a)+sqr(b)*x; attachPoles depends on this order.
            /// </summary>
            public MCIntGroupMCA2pB2xSqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = [];               // keine isValid-Funktionen
                mcIntPoleArray = [new MCIntPoleSingle("0"),
                                   new MCIntPoleSingle("-sqr(a)/sqr(b)")];
                mcExpressionEval = new MCExpressionEval(T.mcSymTabList!);
            }



            /// <summary>
            /// mcBrIntNr 113 to 116 adds both poles and 109 to 112 adds only -a^2/b^2. For example,
            /// 109 adds one pole, 116 adds two and 120 adds none.
            /// </summary>
            protected override void attachPoles(MCIntResult? result)
            {
                if (mcIntPoleArray is null || result?.mcPoleList is null)
                    return;

                int brInt = result.mcPattern.mcBrIntNr;
                int polArrayIdx = 0;

                // mod_Pole_0
                if (brInt >= 113 && brInt <= 116)
                    result.mcPoleList.Add(mcIntPoleArray[polArrayIdx]);

                // mod_Pole_-a^2/b^2
                polArrayIdx = 1;
                if (brInt >= 109 && brInt <= 116)
                    result.mcPoleList.Add(mcIntPoleArray[polArrayIdx]);

            }   // attachPoles



            /// <summary>
            /// Passes this instance's evaluator to the a^2-b^2*x group's static helper, so a
            /// squared coefficient such as pow(c,2) yields c and a negative base is wrapped in abs.
            /// </summary>
            private bool getAorBifSquared(string str, out string ab)
            {
                return MCIntGroupMCA2mB2xSqrtx.getAorBifSquared(mcExpressionEval, str, out ab);
            }



            /// <summary>
            /// Returns null with errorText for a foreign operand, a second group operand or a
            /// non-real group exponent, and null when no pattern hits. A missing constant or linear
            /// term throws.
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
                        if (fxOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB || fxOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll)
                        {
                            // A non-empty exponent_4 means a group operand was already taken, so
                            // this branch admits only one.
                            if (exponent_4.Length == 0)
                            {
                                // das ist der erste Term dieser Gruppe
                                exponent_4 = fxOperand.power_Str;
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(0));
                                if (poly_Element is null)
                                    throw new Exception("In der Integrationsgruppe a^2+b^2*x mit sqrt(x) konnte das Element a^2 nicht gefunden werden!"
                                                      + "\r\n\r\n"
                                                      + "Operand = [" + fxOperand.getOperand() + "]");
                                string squared_str;
                                intTableSymbol = new MCIntTableSymbol("a", getAorBifSquared(poly_Element.coeffStr, out squared_str) ? squared_str : "sqrt(" + poly_Element.coeffStr + ")");
                                symbolList.Add(intTableSymbol);

                                // zweites a (b)
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(1));
                                if (poly_Element is null)
                                    throw new Exception("In der Integrationsgruppe a^2+b^2*x mit sqrt(x) konnte das Element b^2 nicht gefunden werden!"
                                                      + "\r\n\r\n"
                                                      + "Operand = [" + fxOperand.getOperand() + "]");
                                // Here the x coefficient is b^2 and is tested as it stands:
                                // pow(d,2) gives b = d, and otherwise b = sqrt(coefficient).
                                intTableSymbol = new MCIntTableSymbol("b", getAorBifSquared(poly_Element.coeffStr, out squared_str) ? squared_str : "sqrt(" + poly_Element.coeffStr + ")");
                                symbolList.Add(intTableSymbol);
                                continue;       // hier OK
                            }
                            else
                            {
                                // das Integral enthält 2 verschiedene Ausdrücke 
                                errorText = "Das Integral enthält mehrere verschiedene Ausdr" + ue + "cke der Form (a^2+b^2*x) und kann nicht integriert werden! ";
                                return null;
                            }
                        }
                        else
                        {
                            // unbekannter Operand
                            errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enth" + ä + "lt mehrere Ausdr" + ue + "cke verschiedener Integraltypen." + "\r\n" + "Hier in der Integrationsgruppe a^2+b^2*x mit sqrt(x) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n" + "Operand = [" + fxOperand.getOperand() + "]";
                            return null;
                        }
                    }
                }

                // Exponenten evaluieren, falls er keine einfache Zahl ist. 
                MCExpressionEval mcSymbSimplifier = new(T.mcSymTabList!);
                // The group power must evaluate to a real scalar; its readable numeric form is
                // what isHit compares.
                MCSymTab symTabResult = mcSymbSimplifier.eval(exponent_4, 0);
                if (symTabResult.isRealScalar())
                {
                    // Evtl. eine nicht gruppentypische Konstante
                    exponent_4 = symTabResult.mcScalar!.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2+b^2*x ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                // Y and X are written in terms of a and b and are added after them; x is bound to
                // t.
                intTableSymbol = new MCIntTableSymbol("Y", "atan(b*sqrt(x)/a)", true);
                symbolList.Add(intTableSymbol);
                intTableSymbol = new MCIntTableSymbol("X", "sqr(a)+sqr(b)*x", true);
                symbolList.Add(intTableSymbol);
                intTableSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(intTableSymbol);

                renderSymbolList();
                createLocalSymbolList();

                // The first MCX pattern that accepts the x exponent sum and the group power and
                // passes checkValidFcts is used; checkValidFcts may set errorText by ref.
                foreach (MCIntPattern mcIP in mcIntPatternList)
                {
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
                    // attachPoles reads the chosen pattern's mcBrIntNr before substituteSymbols
                    // runs.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }  // solve



            /// <returns>MCIntGroup as												MCIntPattern.MCIntGroupId</returns>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCA2pB2xSqrtx;
            }
        }
    }
}
