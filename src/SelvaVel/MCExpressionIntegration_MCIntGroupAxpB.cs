/*
 * Resolves integrals built from powers of x and at most two linear factors a*x+b and f*x+g. solve
 * records coefficients and exponents as symbols and tries this group's patterns in order. If two
 * linear factors match no pattern, it swaps the roles of the factors and tries once more.
 * isValidPowered_n enforces the exponent rule of each pattern. attachPoles adds x=0, -b/a or -g/f
 * as poles depending on the pattern number and on the signs of n and m.
 */
using System;
using System.Linq;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCAxpB : MCIntGroup
        {
            /// <summary>
            /// Evaluates n (the exponent of the first linear factor) and m (the summed exponent of
            /// the plain x factors) on every call, with no caching. It accepts the pattern only if
            /// these values meet the rule for its number. Unknown pattern numbers throw as a
            /// configuration error.
            /// </summary>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref String errorText)
            {
                bool ret = false;

                //check, if patter would be renderable by using subsitute methode for n
                MCIntTableSymbol mcIntTableSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                if(mcIntTableSymbol == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }

                MCIntTableSymbol mcIntTableSymbol_m = symbolList.Find(x => string.Compare(x.mcFct.name, "m") == 0);
                if (mcIntTableSymbol_m == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'm' nicht gefunden werden!");
                }

                MCSymTab mcSymTabResult_n = mcExpressionEval.eval(mcIntTableSymbol.mcFct.fctStr);
                MCSymTab mcSymTabResult_m = mcExpressionEval.eval(mcIntTableSymbol_m.mcFct.fctStr);

                double n;
                double m;
                if (mcSymTabResult_n?.isRealScalar() == true && mcSymTabResult_m?.isRealScalar() == true)
                {
                    n = mcSymTabResult_n.mcScalar.d_value;
                    m = mcSymTabResult_m.mcScalar.d_value;
                    switch (mcPattern.mcBrIntNr)
                    {
                        // Patterns 1, 3, 8, 12 and 17 exclude negative integer exponents from -1
                        // down to -1, -2, -2, -3 and -4 respectively. For pattern 12, n=-3 is
                        // rejected while n=-2.5 passes.
                        case 1:
                            ret = n != -1.0;
                            break;
                        case 3:
                            ret = n != -1.0 && n != -2.0;
                            break;
                        case 4:
                            switch (mcPattern.solutionNr)
                            {
                                //sol1
                                case 0:
                                    ret = n > 0.0 && MCScalar.isGanzZahl(n);
                                    break;
                                //sol 2
                                case 1:
                                    // Solution 1 needs a positive integer m and rejects a negative
                                    // integer n with n >= -m. With m=3, n=-2 is rejected, while
                                    // n=-4 or n=-1.5 is accepted.
                                    ret = m > 0.0 && MCScalar.isGanzZahl(m) && !(MCScalar.isGanzZahl(n) && n < 0.0 && n >= -m);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 8:
                            ret = n != -1.0 && n != -2.0;
                            break;
                        case 12:
                            ret = n != -1.0 && n != -2.0 && n != -3.0;
                            break;
                        case 17:
                            ret = n != -1.0 && n != -2.0 && n != -3.0 && n != -4.0;
                            break;
                        case 21:
                            // Patterns 21, 25 and 29 need an integer n at or below -1, -2 and -3
                            // respectively. Pattern 30 needs both n and m to be integers of -4 or
                            // below.
                            ret = MCScalar.isGanzZahl(n) && n <= -1.0;
                            break;
                        case 25:
                            ret = MCScalar.isGanzZahl(n) && n <= -2.0;
                            break;
                        case 29:
                            ret = MCScalar.isGanzZahl(n) && n <= -3.0;
                            break;
                        case 30:
                            ret = MCScalar.isGanzZahl(n) && MCScalar.isGanzZahl(m) && n <= -4.0 && m <= -4.0;
                            break;
                        default:
                            throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                    }

                }
                else
                {
                    // Builds one message that names whichever of n and m failed, or both. The
                    // null-conditional calls treat a null evaluation result as not real.
                    string text = string.Empty;
                    if (mcSymTabResult_n?.isRealScalar() != true)
                    {
                        text += "Bei der Integration konnte das Zwischenergebnis, der Exponent 'n'";
                    }
                    if (mcSymTabResult_m?.isRealScalar() != true)
                    {
                        if (text.Length > 0)
                        {
                            text += " und 'm'";
                        }
                        else
                        {
                            text += "Bei der Integration konnte das Zwischenergebnis, der Exponent 'm'";
                        }
                    }
                    text += ", nicht als reeller Skalar berechnet werden!";
                    throw new Exception(text);
                }

                if (ret == false)
                {
                    //The resulformula from above for n and m is not valid.
                    errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + mcSymTabResult_n?.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet und das Zwischenergebnis 'm' zu m=[" + mcSymTabResult_m?.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }

                return ret;
            }

            /// <summary>
            /// isValidFcts fixes what the indices 0, 1 and 2 in a pattern's isValidFctIndex refer
            /// to. mcIntPoleArray holds, in order, x=0, the zero -b/a of the first linear factor
            /// and the zero -g/f of the second, and attachPoles addresses them by position.
            /// </summary>
            public MCIntGroupMCAxpB(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                //delta
                //n
                isValidFcts = new isValidFctDelegate[]
                {
                    isValidDelta,
                    isValidabfg,
                    isValidPowered_n
                };

                //Polstelle 0
                //-b/a für a in Nenner, wenn nicht 0
                //-g/f für f in Nenner, wenn nicht 0
                mcIntPoleArray = new MCIntPole[] 
                { 
                    new MCIntPoleSingle("0"),
                    new MCIntPoleSingle("-b/a"),
                    new MCIntPoleSingle("-g/f")
                };
            }
            /// <summary>
            /// Example: pattern 21 with n=-2 gets x=0 from the range 18 to 30, and gets -b/a
            /// because n is negative; with n=2 it gets only x=0.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                {
                    return;
                }
                int brNr = result.mcPattern.mcBrIntNr;
                int index = 0;
                //0
                if ((brNr >= 18) && (brNr <= 30))
                {
                    result.mcPoleList.Add(mcIntPoleArray[index]);
                }
                else if (brNr == 4)
                {
                    MCIntTableSymbol mcIntTableSymbol4 = symbolList.Find(x => string.Compare(x.mcFct.name, "m") == 0);
                    if (mcIntTableSymbol4 == null)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'm' für die Polstellen-Berechnung nicht gefunden werden!");
                    }
                    MCSymTab mcSymTab4 = mcExpressionEval.eval(mcIntTableSymbol4.mcFct.fctStr);

                    if (mcSymTab4.isRealScalar())
                    {
                        if (mcSymTab4.mcScalar.d_value < 0.0)
                        {
                            result.mcPoleList.Add(mcIntPoleArray[index]);
                        }
                    }
                }
                index = 1;
                //-0 
                switch (brNr)
                {
                    case 1://-1
                    case 3://-1
                    case 4://-1
                    case 8://-1
                    case 12://-1
                    case 17://-1
                    case 21://-1
                    case 25://-1
                    case 29://-1
                    case 30://-1
                        // n is evaluated again here, since isValidPowered_n keeps nothing between
                        // calls.
                        MCIntTableSymbol mcIntTableSymbol1 = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                        if (mcIntTableSymbol1 == null)
                        {
                            throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' für die Polstellen-Berechnung nicht gefunden werden!");
                        }
                        MCSymTab mcSymTab1 = mcExpressionEval.eval(mcIntTableSymbol1.mcFct.fctStr);

                        if (mcSymTab1.isRealScalar())
                        {
                            if (mcSymTab1.mcScalar.d_value < 0.0)
                            {
                                result.mcPoleList.Add(mcIntPoleArray[index]);
                            }
                        }
                        break;
                    default:
                        if (((brNr >=1) && (brNr <= 30)) || ((brNr >= 32) && (brNr <= 39)))
                        {
                            result.mcPoleList.Add(mcIntPoleArray[index]);
                        }
                        break;
                }

                index = 2;
                //-1
                if ((brNr >= 31) && (brNr <= 39))
                {
                    result.mcPoleList.Add(mcIntPoleArray[index]);
                }
            }
            /// <summary>
            /// Reads the operands in order. The first linear factor fills a, b and its exponent
            /// aStr. The second fills f, g and cStr and defines delta. A third linear factor, or
            /// any operand that is neither a power of x nor linear, returns null with errorText
            /// set.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string mStr = "0";
                string aStr = string.Empty;
                string cStr = string.Empty;

                MCPolynomialElement mcPolynomialElement;
                MCIntTableSymbol mcIntTableSymbol;
                MCIntResult mcResult = null;

                errorText = string.Empty;

                foreach (MCIntFxOperand mcOperand in mcIntPart.fx)
                {
                    if (mcOperand.is_xPowered())
                    {
                        MCExpression.doOperation(out mStr, MCExprSymbolicOp.MCOP_PLUS, mStr, mcOperand.power_Str);
                    }
                    else if ((mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB) || (mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll))
                    {
                        // Both coefficients of a linear factor are required and a missing one
                        // throws, unlike the quadratic group, where absent terms default to "0".
                        if (aStr.Length == 0)
                        {
                            aStr = mcOperand.power_Str;
                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(1.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax+b konnte das Element a nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("a", mcPolynomialElement.coeffStr, false);
                            symbolList.Add(mcIntTableSymbol);

                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(0.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax+b konnte das Element b nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("b", mcPolynomialElement.coeffStr, false);
                            symbolList.Add(mcIntTableSymbol);
                        }
                        else if (cStr.Length == 0)
                        {
                            cStr = mcOperand.power_Str;
                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(1.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax+b konnte das Element f nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("f", mcPolynomialElement.coeffStr, false);
                            symbolList.Add(mcIntTableSymbol);

                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(0.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax+b konnte das Element g nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("g", mcPolynomialElement.coeffStr, false);
                            symbolList.Add(mcIntTableSymbol);

                            // delta is zero when the two factors are proportional. For example,
                            // 2x+4 and x+2 give 4*1-2*2 = 0.
                            mcIntTableSymbol = new MCIntTableSymbol("delta", "b*f-a*g", true);
                            symbolList.Add(mcIntTableSymbol);
                        }
                        else
                        {
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a*x+b) und kann nicht integriert werden! Falls die Ausdrücke im Nenner stehen, schafft evtl. eine Partialbruchzerlegung Abhilfe.";
                            return null;
                        }
                    }
                    else
                    {
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\nHier in der Integrationsgruppe ax+b ist ein unbekannter Operand aufgetreten!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]";
                        return null;
                    }

                }
                // n records only the first factor's exponent; the second factor's exponent is used
                // as cStr during pattern matching. m is "0" when no x powers occur.
                mcIntTableSymbol = new MCIntTableSymbol("m", mStr, false);
                symbolList.Add(mcIntTableSymbol);
                mcIntTableSymbol = new MCIntTableSymbol("n", aStr, false);
                symbolList.Add(mcIntTableSymbol);
                mcIntTableSymbol = new MCIntTableSymbol("X", "a*x+b", true);
                symbolList.Add(mcIntTableSymbol);
                mcIntTableSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcIntTableSymbol);

                renderSymbolList();
                createLocalSymbolList();
                // With two factors only XY patterns are tried, and with one factor only X
                // patterns. The first pattern that matches and passes its checks is taken.
                foreach (MCIntPattern mcIntPattern in mcIntPatternList)
                {
                    if ((cStr.Length > 0) && (mcIntPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY))
                    {
                        if ((((MCIntPattern_XY)mcIntPattern).isHit(mStr, aStr, cStr)) && (checkValidFcts(mcIntPattern, ref errorText)))
                        {
                            mcResult = new MCIntResult(mcIntPattern);
                            break;
                        }
                    }
                    else if ((cStr.Length == 0) && (aStr.Length > 0) && (mcIntPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX))
                    {
                        if ((((MCIntPattern_X)mcIntPattern).isHit(mStr, aStr)) && (checkValidFcts(mcIntPattern, ref errorText)))
                        {
                            mcResult = new MCIntResult(mcIntPattern);
                            break;
                        }
                    }
                }
                // If the factors in their found order match no pattern, swapXY renames the symbols
                // so the second factor becomes a, b and the first becomes f, g. The XY patterns
                // are then searched once more. createLocalSymbolList is called again after the
                // renaming, before this second search.
                if ((cStr.Length > 0) && (mcResult == null))
                {
                    swapXY(ref aStr, ref cStr);
                    createLocalSymbolList();
                    foreach (MCIntPattern mcIntPattern in mcIntPatternList)
                    {
                        if (mcIntPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY)
                        {
                            if ((((MCIntPattern_XY)mcIntPattern).isHit(mStr, aStr, cStr)) && (checkValidFcts(mcIntPattern, ref errorText)))
                            {
                                mcResult = new MCIntResult(mcIntPattern);
                                break;
                            }
                        }
                    }
                }
                // Only a found result gets poles and symbol substitution; otherwise null is
                // returned.
                if (mcResult != null)
                {
                    attachPoles(mcResult);
                    substituteSymbols(mcResult);
                }
                return mcResult;
            }
            /// <summary>
            /// Exchanges the roles of the two linear factors by renaming their symbols in place: a
            /// and b become f and g, and f and g become a and b. The two exponent strings swap
            /// through the ref parameters. solve calls this only when cStr is non-empty, and by
            /// then all four symbols and delta exist.
            /// </summary>
            private void swapXY(ref string XPower_Str, ref string YPower_Str)
            {
                MCIntTableSymbol mcIntTableSymbol_x, mcIntTableSymbol_y, mcIntTableSymbol_delta;
                MCIntTableSymbol mcIntTableSymbol4;

                mcIntTableSymbol_x = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                mcIntTableSymbol_y = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                mcIntTableSymbol4 = symbolList.Find(x => string.Compare(x.mcFct.name, "f") == 0);
                MCIntTableSymbol mcIntTableSymbol7 = symbolList.Find(x => string.Compare(x.mcFct.name, "g") == 0);
                // The renaming changes the existing objects, so all four lookups must happen
                // before the first rename; otherwise the search for "f" would find the symbol that
                // was just renamed from a.
                mcIntTableSymbol_x.mcFct.name = "f";
                mcIntTableSymbol_y.mcFct.name = "g";
                mcIntTableSymbol4.mcFct.name = "a";
                mcIntTableSymbol7.mcFct.name = "b";

                string powerStrTmp = XPower_Str;
                XPower_Str = YPower_Str;
                YPower_Str = powerStrTmp;

                mcIntTableSymbol_delta = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                // delta keeps its name through the renaming and is found here by that name. Its
                // stored expression, built as b*f-a*g for the original order, is wrapped in a
                // preceding minus.
                doOperation(out mcIntTableSymbol_delta.mcFct.fctStr, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcIntTableSymbol_delta.mcFct.fctStr);
            }

            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCAxpB; }
        }
    }
}
