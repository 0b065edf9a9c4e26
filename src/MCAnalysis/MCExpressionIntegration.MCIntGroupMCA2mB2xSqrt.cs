/*
 * Finds the table antiderivative of an integrand made of one factor (a^2-b^2*x) to some power,
 * times optional powers of x. solve adds up the x exponents and takes a, b and the factor's power
 * from the single group operand. Any other operand stops it with a message. It then defines X, Y
 * and x, builds the symbol lists and tries this group's table patterns in order. The first hit
 * gets its poles from attachPoles and its symbols substituted. The static getAorBifSquared, which
 * recovers a base from a squared coefficient, is shared with the a^2+b^2*x group.
 */
using System;
using System.Collections.Generic;
using static MCDraw.MCStatics;
using static MCAnalysis.MCExpressions;
using static MCAnalysis.MCExpressionPlausibility;

namespace MCAnalysis
{
    public partial class MCExpressionIntegration
    {
        private class MCIntGroupMCA2mB2xSqrtx : MCIntGroup
        {
            /// <summary>
            /// Table entries of this group in table order, filled once by the static constructor
            /// and shared by all instances; in solve the earliest matching entry wins.
            /// </summary>
            static List<MCIntPattern> mcIntPatternList;




            static MCIntGroupMCA2mB2xSqrtx()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIP in mcIntegrationTable)
                {
                    if (mcIP.mcGroupId == MCIntPattern.MCIntGroupId.MCA2mB2xSqrtx)
                        mcIntPatternList.Add(mcIP);
                }
            }   // static constructor



            /// <summary>
            /// attachPoles reads the poles by index: 0 is x = 0, and 1 is x = a^2/b^2, where X =
            /// sqr(a)-sqr(b)*x becomes zero. The evaluator set here is the one getAorBifSquared
            /// uses for its sign test.
            /// </summary>
            public MCIntGroupMCA2mB2xSqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = [];               // keine isValid-Funktionen
                mcIntPoleArray = [new MCIntPoleSingle("0"),
                                   new MCIntPoleSingle("sqr(a)/sqr(b)")];
                mcExpressionEval = new MCExpressionEval(T.mcSymTabList!);
            }



            /// <summary>
            /// Selects poles by the matched pattern's mcBrIntNr: 113 to 116 get x = 0 and x =
            /// a^2/b^2, 109 to 112 get only a^2/b^2, and other numbers get none. For example, 110
            /// adds one pole and 115 adds two.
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

                // mod_Pole_a^2/b^2
                polArrayIdx = 1;
                if (brInt >= 109 && brInt <= 116)
                    result.mcPoleList.Add(mcIntPoleArray[polArrayIdx]);

            }   // attachPoles



            /// <summary>
            /// Returns true with ab set to the base when str is a power with exponent 2 or -2. A
            /// fraction whose numerator is exactly one is read through its denominator with the
            /// exponent negated, so 1/pow(c,2) counts as exponent -2. A negative base value is
            /// wrapped in abs, and exponent -2 then turns ab into 1 over it: pow(c,-2) with c = -3
            /// gives 1/abs(c). A base that does not evaluate to a real scalar throws; an exponent
            /// of 3 or a symbolic exponent gives false.
            /// </summary>
            public static bool getAorBifSquared(MCExpressionEval mcExprEval, string str, out string ab)
            {
                // Test auf einen positiven ODER negativen Quadratwert, da die a bzw. b - Werte in der Schablone positiv dargestellt sind:
                //   "pow(abs(a),2)" bzw. "pow(abs(b),2)"

                MCExpressionPlausibility mcExpressionPlausib = new(mcExprEval, MCPlbPurpose.NOT_SPECIAL);

                // Teste speziell Brüche mit Zähler 1. 
                MCPlausibilityTerm plausibTerm = mcExpressionPlausib!.getTermTypeData(str);
                string localExponentS;
                if (plausibTerm.getTermType() == MCPlausibilityTermType.FRACTION && isNumberOne(((MCPlausibilityTermFraction)plausibTerm).num))
                {
                    //  Exponent des Nenners hat Vorrang.
                    mcExprEval.isSinglePowerFunction(((MCPlausibilityTermFraction)plausibTerm).den, out ab, out localExponentS, false);
                    // Kehre den Vorzeichenfaktor des Exponenten um. Denn 1/x^2 hat eigentlich den Exponenten -2.
                    doOperation(out localExponentS, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, localExponentS);
                }
                else
                    mcExprEval.isSinglePowerFunction(str, out ab, out localExponentS, false);

                double of2;
                // Whether str counts as a square rests on this exponent string alone; the boolean
                // returned by isSinglePowerFunction is not consulted.
                if (isSingleNumber(localExponentS, out of2)
                 && Math.Abs(of2) == 2.0
                   )
                {
                    // Umwandlung negativer Basiswerte:  z.B.  "pow(-a,-2)" --> "1/abs(-a)"
                    MCSymTab symTabResult = mcExprEval!.eval(ab, 0);
                    // The sign test needs a number, so every symbol in ab must have a value in the
                    // evaluator's symbol table.
                    if (!symTabResult.isRealScalar())
                        throw new Exception("Test auf negative Werte liefert keinen reellen Skalaren!");
                    if (symTabResult.mcScalar!.d_value < 0.0)
                        // insert "abs"
                        ab = "abs(" + ab + ")";
                    if (of2 < 0.0)
                        // change sign of exponent by creating a fraction with 1 in the numerator
                        doOperation(out ab, MCExprSymbolicOp.MCOP_DIV, "1", ab);
                    return true;
                }
                return false;
            }   // getAorBifSquared (static)

            bool getAorBifSquared(string str, out string ab)
            {
                return getAorBifSquared(mcExpressionEval, str, out ab);
            }



            /// <summary>
            /// Returns the substituted result, or null with errorText set for a foreign operand, a
            /// second group operand or a non-real group exponent. It also returns null when no
            /// pattern hits. A group operand without a constant or linear term throws instead.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                // Symbolic sum of all x exponents; starting at 0 means an integrand without an x
                // factor is matched as x^0.
                string exponent = "0";
                // Stays empty until the group operand is seen, which is how a second group operand
                // is detected.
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
                            if (exponent_4.Length == 0)
                            {
                                // das ist der erste Term dieser Gruppe
                                exponent_4 = fxOperand.power_Str;
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(0));
                                if (poly_Element is null)
                                    throw new Exception("In der Integrationsgruppe a^2-b^2*x mit sqrt(x) konnte das Element a^2 nicht gefunden werden!"
                                                      + "\r\n\r\n"
                                                      + "Operand = [" + fxOperand.getOperand() + "]");
                                string squared_str;
                                // a is the base when the constant coefficient is recognised as a
                                // square, so pow(c,2) gives c; otherwise a is the string
                                // sqrt(coefficient).
                                intTableSymbol = new MCIntTableSymbol("a", getAorBifSquared(poly_Element.coeffStr, out squared_str) ? squared_str : "sqrt(" + poly_Element.coeffStr + ")");
                                symbolList.Add(intTableSymbol);

                                // zweites a (b)
                                poly_Element = fxOperand.X_elements?.Find(x => x.isOfPower(1));
                                if (poly_Element is null)
                                    throw new Exception("In der Integrationsgruppe a^2-b^2*x mit sqrt(x) konnte das Element b^2 nicht gefunden werden!"
                                                      + "\r\n\r\n"
                                                      + "Operand = [" + fxOperand.getOperand() + "]");
                                // Umkehrung des Vorzeichens von b^2 in X-Schreibweise
                                string newPolyCoeff;
                                // In a^2-b^2*x the x coefficient is -b^2, so it is negated before
                                // the square test. A coefficient of -4 becomes 4, giving b =
                                // sqrt(4) when no square is recognised.
                                doOperation(out newPolyCoeff, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, poly_Element.coeffStr);

                                intTableSymbol = new MCIntTableSymbol("b", getAorBifSquared(newPolyCoeff, out squared_str) ? squared_str : "sqrt(" + newPolyCoeff + ")");
                                symbolList.Add(intTableSymbol);
                                continue;       // hier OK
                            }
                            else
                            {
                                // das Integral enthält 2 verschiedene Ausdrücke 
                                errorText = "Das Integral enthält mehrere verschiedene Ausdr" + ue + "cke der Form (a^2-b^2*x) und kann nicht integriert werden! ";
                                return null;
                            }
                        }
                        else
                        {
                            // unbekannter Operand
                            errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enth" + ä + "lt mehrere Ausdr" + ue + "cke verschiedener Integraltypen." + "\r\n" + "Hier in der Integrationsgruppe a^2-b^2*x mit sqrt(x) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n" + "Operand = [" + fxOperand.getOperand() + "]";
                            return null;
                        }
                    }
                }

                // Exponenten evaluieren, falls er keine einfache Zahl ist. 
                MCExpressionEval mcSymbSimplifier = new(T.mcSymTabList!);
                // Folds a symbolic power such as 1/2 into its readable numeric form so that isHit
                // compares numbers.
                MCSymTab symTabResult = mcSymbSimplifier.eval(exponent_4, 0);
                if (symTabResult.isRealScalar())
                {
                    // Evtl. eine nicht gruppentypische Konstante
                    exponent_4 = symTabResult.mcScalar!.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2-b^2*x ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                // Y and X are written in terms of a and b; x is bound to t.
                intTableSymbol = new MCIntTableSymbol("Y", "log(abs((a+b*sqrt(x))/(a-b*sqrt(x))))/2", true);
                symbolList.Add(intTableSymbol);
                intTableSymbol = new MCIntTableSymbol("X", "sqr(a)-sqr(b)*x", true);
                symbolList.Add(intTableSymbol);
                intTableSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(intTableSymbol);

                renderSymbolList();
                createLocalSymbolList();

                // Only MCX patterns are tried; the first one that accepts the x exponent sum and
                // the group power and passes checkValidFcts is taken. errorText is passed by ref,
                // so checkValidFcts can set it even when no pattern is chosen.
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
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }  // solve



            /// <returns>MCIntGroup as												MCIntPattern.MCIntGroupId</returns>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCA2mB2xSqrtx;
            }
        }
    }
}
