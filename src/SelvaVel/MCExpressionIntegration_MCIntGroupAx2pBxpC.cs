/*
 * Resolves integrals whose integrand is a product of powers of x, at most one quadratic
 * a*x^2+b*x+c and at most one linear factor f*x+g. The static constructor takes this group's
 * patterns from the shared integration table and gives each one the indices of the validity checks
 * it needs. solve reads the operands and stores coefficients and exponents as named symbols (a, b,
 * c, f, g, delta, m, n, X, x). It then tries the patterns in table order until one matches and
 * passes its checks, and adds poles and substitutes symbols into that result. The checks evaluate
 * those symbols through mcExpressionEval, and two of them cache the values in instance fields that
 * stay set for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private class MCIntGroupMCAx2pBxpC : MCIntGroup
        {
            /// <summary>
            /// Lazily evaluated values of the symbols delta, n and m. They are filled by the first
            /// validity check that needs them and are never refreshed afterwards, because only the
            /// constructor resets them.
            /// </summary>
            private MCSymTab mcSymTab_delta;
            private MCSymTab mcSymTab_n;
            private MCSymTab mcSymTab_m;
            /// <summary>
            /// Patterns of the MCAx2pBxpC group, in the order they appear in mcIntegrationTable.
            /// solve accepts the first pattern that matches and passes its checks, so this order
            /// decides precedence between patterns.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;
            
            static MCIntGroupMCAx2pBxpC()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIntPattern in mcIntegrationTable)
                {
                    if (mcIntPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCAx2pBxpC)
                    {
                        // Each index selects a delegate from isValidFcts in the order the
                        // constructor sets: 0 is isValidDelta, 1 is isValidNr40 and 2 is
                        // isValidPowered_mn. Pattern 40 gets only the sign tests of isValidNr40.
                        // Patterns 43 to 55 get the nonzero-delta test plus the exponent rules,
                        // which isValidPowered_mn defines for exactly these pattern numbers and
                        // throws for any other.
                        switch (mcIntPattern.mcBrIntNr)
                        {
                            case 40:
                                mcIntPattern.isValidFctIndex = new int[] { 1 };
                                break;
                            case 43:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            case 46:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            case 49:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            case 50:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            case 51:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            case 53:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            case 55:
                                mcIntPattern.isValidFctIndex = new int[] { 0, 2 };
                                break;
                            // Every other pattern of this group is checked by index 0 alone,
                            // because a fresh int[1] holds a single zero.
                            default:
                                mcIntPattern.isValidFctIndex = new int[1];
                                break;
                        }
                        mcIntPatternList.Add(mcIntPattern);
                    }
                }
            }
            /// <summary>
            /// Accepts a pattern when delta, defined in solve as 4*a*c-sqr(b), evaluates to a
            /// nonzero real number. For a=1, b=2, c=1, delta is 4-4 = 0, so the pattern is rejected
            /// and errorText explains why. A missing delta symbol or a non-real value throws
            /// instead of returning false.
            /// </summary>
            private bool isValidDelta(MCIntPattern mcPattern, ref String errorText)
            {
                bool ret = false;

                // delta is evaluated only on the first call. Later calls reuse the cached result,
                // even when they check a different pattern.
                if(mcSymTab_delta == null)
                {
                    MCIntTableSymbol mcIntTableSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                    if (mcIntTableSymbol == null)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");
                    }

                    mcSymTab_delta = mcExpressionEval.eval(mcIntTableSymbol.mcFct.fctStr);
                }

                if (mcSymTab_delta.isRealScalar())
                {
                    ret = mcSymTab_delta.mcScalar.d_value != 0.0;
                }
                else
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");
                }

                if (ret == false)
                {
                    errorText = "Das Zwischenergebnis 'delta' wurde zu delta=0 berechnet. Für delta=0 ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]\r\nmit delta = [ 4*a*c-sqr(b) ]";
                }

                return ret;
            }
            /// <summary>
            /// Decides whether the closed form of pattern 40 selected by solutionNr applies to the
            /// current coefficients at the current value of the integration variable t. Unlike
            /// isValidDelta, this method evaluates delta afresh on every call instead of using the
            /// cache. A missing symbol or a non-real value throws.
            /// </summary>
            private bool isValidNr40(MCIntPattern mcPattern, ref String errorText)
            {
                bool ret = false;

                MCIntTableSymbol mcIntTableSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                if (mcIntTableSymbol == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                }
                MCIntTableSymbol mcIntTableSymbol_other = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                if (mcIntTableSymbol_other == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                }

                MCIntTableSymbol mcIntTableSymbol_delta = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                if (mcIntTableSymbol_delta == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");
                }
                MCSymTab mcSymTabResult_delta = mcExpressionEval.eval(mcIntTableSymbol_delta.mcFct.fctStr);
                if (!mcSymTabResult_delta.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");
                }

                double delta = mcSymTabResult_delta.mcScalar.d_value;
                // Solution 0 needs only delta > 0 and returns before a, b and t are evaluated, so
                // a false result on this path leaves errorText unchanged.
                if (mcPattern.solutionNr == 0)
                {
                    return delta > 0.0;
                }

                MCSymTab mcSymTabResult_a = mcExpressionEval.eval(mcIntTableSymbol.mcFct.fctStr);
                if (!mcSymTabResult_a.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab mcSymTabResult_b = mcExpressionEval.eval(mcIntTableSymbol_other.mcFct.fctStr);
                if (!mcSymTabResult_b.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }

                // t must itself evaluate to a real number, because solutions 1 and 2 are chosen by
                // the value of 2*a*x+b at the point x.
                MCSymTab mcSymTabResult_t = mcExpressionEval.eval(t);
                if (!mcSymTabResult_t.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte die Integrationsvariable [" + t + "] nicht als reeller Skalar berechnet werden!");
                }


                double a = mcSymTabResult_a.mcScalar.d_value;
                double b = mcSymTabResult_b.mcScalar.d_value;
                double currX = mcSymTabResult_t.mcScalar.d_value;
                switch (mcPattern.solutionNr)
                {
                    //a*x^2+b*x+c=a*((x+m)^2+n) mit m=b/2/a und n=c/a-m^2
                    //I= (1/sgrt(delta))*arcsin((2*a*x+b)/sqrt(delta))  for delta > 0
                    //               delta = 4*a*c-sqr(b)   delta>0  solution 1
                    //b^2=4*a*c
                    //b^2-4*a*c=-delta
                    //4*a*c=b^2+delta
                    //x^2+(b/a)*x+(b/2/a)^2=c/a-b^2/4/a^2 normalize: 1/a*(x^2+(b/a)*x+(b/2/a)^2-c/a+b^2/4/a^2);I=int(1/(a*sqr(x^2+(b/a)*x+(b/2/a)^2-c/a+b^2/4/a^2)))
                    case 0:
                        ret = delta > 0.0;
                        break;
                    //I= (1/sqrt(-delta))*ln(abs(2*a*x+b)/sqrt(-delta)) for delta <0 //(2*a*x+b)/sqrt(-delta) < 1; solution 2
                    //-delta: 4*a*c-sqr(b)<0; 4*a*c<sqr(b); 4*a*c=4*a*a*c/a;
                    case 1:
                        // Example: a=1, b=0, c=-1 gives delta = -4 and sqrt(-delta) = 2. At x=0.5
                        // the ratio (2*0.5+0)/2 = 0.5 is below 1, so solution 1 is accepted.
                        ret = (delta < 0.0) && (Math.Abs((2.0 * a * currX + b) / Math.Sqrt(-delta)) < 1.0);
                        break;
                    //I= (1/sqrt(-delta))*artanh(abs(2*a*x+b)/sqrt(-delta)) for delta <0 //(2*a*x+b)/sqrt(-delta) > 1; solution 3
                    case 2:
                        // With u=2*a*x+b and s=sqrt(-delta), the quotient (u-s)/(u+s) is positive
                        // exactly when |u| > s. With the same coefficients at x=2, u=4 gives
                        // (4-2)/(4+2) = 1/3 > 0, so solution 2 is accepted there, while x=0.5
                        // fails it.
                        ret = (delta < 0.0) && ((2.0*a*currX+b-Math.Sqrt(-delta))/((2.0 * a * currX + b) + Math.Sqrt(-delta)) > 0.0);
                        break;
                    // Any other solutionNr leaves ret false, which leads to the error text below.
                    default:
                        break;
                }

                if (ret == false)
                {
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral zu berechnen. Als Lösung kommen eine atan()-, artanh()- oder log()-Funktion in Frage. Für die Koeffizienten a,b und c in dem Term a*x^2+bx+c kommt allerdings an der Stelle x keine dieser Lösungen in Frage.";
                }

                return ret;
            }
            /// <summary>
            /// Checks the exponent rules of the powered patterns. n is the exponent of the
            /// quadratic factor and m the summed exponent of the plain x factors, both as solve
            /// writes them into the symbol list. Both must evaluate to real scalars or the method
            /// throws. A pattern number without a rule here also throws, as a configuration error.
            /// </summary>
            private bool isValidPowered_mn(MCIntPattern mcPattern, ref String errorText)
            {
                bool ret = false;
                double n = 0.0;
                double m = 0.0;

                // If either cache is empty, both n and m are evaluated again; afterwards they are
                // kept for every later call.
                if((mcSymTab_n == null) || (mcSymTab_m == null))
                {
                    //check, if patter would be renderable by using subsitute methode for n
                    MCIntTableSymbol mcIntTableSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                    if (mcIntTableSymbol == null)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                    }

                    MCIntTableSymbol mcIntTableSymbol_m = symbolList.Find(x => string.Compare(x.mcFct.name, "m") == 0);
                    if (mcIntTableSymbol_m == null)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'm' nicht gefunden werden!");
                    }

                    mcSymTab_n = mcExpressionEval.eval(mcIntTableSymbol.mcFct.fctStr);
                    mcSymTab_m = mcExpressionEval.eval(mcIntTableSymbol_m.mcFct.fctStr);
                }

                if ((mcSymTab_n.isRealScalar() == true) && (mcSymTab_m.isRealScalar() == true))
                {
                    n = mcSymTab_n.mcScalar.d_value;
                    m = mcSymTab_m.mcScalar.d_value;
                    switch (mcPattern.mcBrIntNr)
                    {
                        case 43:
                            // isGanzZahl tests for an integral value. Pattern 43 then needs n of
                            // -4 or below, and patterns 46 and 49 need n of -3 or below.
                            ret = MCScalar.isGanzZahl(n) && n < -3.0;
                            break;
                        case 46:
                            ret = MCScalar.isGanzZahl(n) && n < -2.0;
                            break;
                        case 49:
                            ret = MCScalar.isGanzZahl(n) && n < -2.0;
                            break;
                        case 50:
                            // Patterns 50 and 51 split the same positive-integer m on the boundary
                            // m = -2n-1. For n=-2 that boundary is m=3, so m=3 goes to pattern 51
                            // and m=1, 2 or 4 go to pattern 50.
                            ret = MCScalar.isGanzZahl(n) && MCScalar.isGanzZahl(m) && (m > 0.0) && (n < 0.0) && (m != (-2.0 * n - 1.0));
                            break;
                        case 51:
                            ret = MCScalar.isGanzZahl(n) && MCScalar.isGanzZahl(m) && (m > 0.0) && (n < 0.0) && (m == (-2.0 * n - 1.0));
                            break;
                        case 53:
                            // Pattern 53 accepts any integer n of -2 or below, whatever m is.
                            ret = MCScalar.isGanzZahl(n) && n < -1.0;
                            break;
                        case 55:
                            // Pattern 55 needs a negative integer exponent on the quadratic
                            // together with an integer m of -2 or below.
                            ret = MCScalar.isGanzZahl(n) && MCScalar.isGanzZahl(m) && (m < -1.0) && (n < 0.0);
                            break;
                        default:
                            throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                    }
                }
                else
                {
                    throw new Exception("Bei der Integration konnte ein Zwischenergebnis, der Exponent 'n' oder 'm', nicht als reeller Skalar berechnet werden!");
                }

                if (ret == false)
                {
                    //The resulformula from above for n and m is not valid.
                    errorText = "Die Zwischenergebnisse 'n' und 'm' wurden zu n=[" + getValueString(n, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY))  + "] berechnet. m=[" + getValueString(m, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. Für diese Werte ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Exponenten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }

                return ret;
            }
            /// <summary>
            /// The order of isValidFcts defines the indices that isValidFctIndex refers to, and the
            /// order of mcIntPoleArray is the one attachPoles indexes into. Reordering either array
            /// changes which check or pole each pattern receives. Poles are kept as expression
            /// strings: x=0, the two roots of the quadratic from the quadratic formula, and -g/f,
            /// the zero of the linear factor.
            /// </summary>
            public MCIntGroupMCAx2pBxpC(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                //delta
                isValidFcts = new isValidFctDelegate[] 
                { 
                    isValidDelta,
                    isValidNr40,
                    isValidPowered_mn
                };

                //Polstelle 0
                //(-b+sqrt(sqr(b)-4ac))/2a wenn a <> 0
                //(-b-sqrt(sqr(b)-4ac))/2a wenn a <> 0
                //-g/f wenn f <> 0 und aus powered n
                mcIntPoleArray = new MCIntPole[] 
                { 
                    new MCIntPoleSingle("0"),
                    new MCIntPoleSingle("(-b+sqrt(sqr(b)-4*a*c))/(2*a)"),
                    new MCIntPoleSingle("(-b-sqrt(sqr(b)-4*a*c))/(2*a)"),
                    new MCIntPoleSingle("-g/f")
                };
                // Clearing the caches here makes each new instance evaluate delta, n and m afresh.
                mcSymTab_delta = null;
                mcSymTab_n = null;
                mcSymTab_m = null;
            }
            /// <summary>
            /// Adds pole expressions to the chosen result according to its pattern number: x=0 for
            /// patterns 52 to 55, both quadratic roots for 40 to 56, and -g/f only for 56. For
            /// pattern 53 the list receives 0 and then the two roots. The method does nothing when
            /// the pole array or the result's pole list is null.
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
                if ((brNr >= 52) && (brNr <= 55))
                {
                    result.mcPoleList.Add(mcIntPoleArray[index]);
                }
                index = 1;
                //-0
                if ((brNr >= 40) && (brNr <= 56))
                {
                    result.mcPoleList.Add(mcIntPoleArray[index]);
                    result.mcPoleList.Add(mcIntPoleArray[index+1]);
                }
                index = 3;
                //-1
                if (brNr == 56)
                {
                    result.mcPoleList.Add(mcIntPoleArray[index]);
                }
            }
            /// <summary>
            /// Classifies each operand of the integrand, records what it finds as named symbols,
            /// then searches this group's patterns. It returns null with errorText set when it
            /// meets a second quadratic, a second linear factor or an operand of another group. It
            /// also returns null when no pattern both matches and passes its checks.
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
                        // Exponents of plain x factors are added symbolically onto the starting
                        // "0", so factors x^2 and x^(-1) contribute the sum of 2 and -1 to m.
                        MCExpression.doOperation(out mStr, MCExprSymbolicOp.MCOP_PLUS, mStr, mcOperand.power_Str);
                    }
                    else if ((mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAx2pBxpC) || (mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll))
                    {
                        // Only the first quadratic is accepted. Its exponent becomes n and its
                        // coefficients become a, b and c. b and c default to "0" when the operand
                        // has no x or constant term, but a missing x^2 term throws.
                        if (aStr.Length == 0)
                        {
                            aStr = mcOperand.power_Str;
                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(2.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax^2+bx+c konnte das Element a nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("a", mcPolynomialElement.coeffStr, false);
                            symbolList.Add(mcIntTableSymbol);

                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(1.0));
                            if (mcPolynomialElement == null)
                            {
                                mcIntTableSymbol = new MCIntTableSymbol("b", "0", false);
                            }
                            else
                            {
                                mcIntTableSymbol = new MCIntTableSymbol("b", mcPolynomialElement.coeffStr, false);
                            }
                            symbolList.Add(mcIntTableSymbol);

                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(0.0));
                            if (mcPolynomialElement == null)
                            {
                                mcIntTableSymbol = new MCIntTableSymbol("c", "0", false);
                            }
                            else
                            {
                                mcIntTableSymbol = new MCIntTableSymbol("c", mcPolynomialElement.coeffStr, false);
                            }
                            symbolList.Add(mcIntTableSymbol);

                            // delta is stated in terms of the symbols a, b and c and is the
                            // quantity that isValidDelta and isValidNr40 test.
                            mcIntTableSymbol = new MCIntTableSymbol("delta", "4*a*c-sqr(b)", true);
                            symbolList.Add(mcIntTableSymbol);
                        }
                        else
                        {
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a*x^2+b*x+c) und kann nicht integriert werden! Falls die Ausdrücke im Nenner stehen, schafft evtl. eine Partialbruchzerlegung Abhilfe.";
                            return null;
                        }
                    }
                    else if ((mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB) || (mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll))
                    {
                        // One linear factor is allowed. Its exponent is kept in cStr and its
                        // coefficients become f and g, both of which must be present or the method
                        // throws.
                        if (cStr.Length == 0)
                        {
                            cStr = mcOperand.power_Str;
                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(1.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax^2+bx+c konnte das Element a nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("f", mcPolynomialElement.coeffStr, false);
                            symbolList.Add(mcIntTableSymbol);

                            mcPolynomialElement = mcOperand.X_elements?.Find(x => x.isOfPower(0.0));
                            if (mcPolynomialElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax^2+bx+c konnte das Element b nicht gefunden werden!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]");
                            }
                            mcIntTableSymbol = new MCIntTableSymbol("g", mcPolynomialElement.coeffStr, false);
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
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\nHier in der Integrationsgruppe ax^2+bx+c ist ein unbekannter Operand aufgetreten!\r\n\r\nOperand = [" + mcOperand.getOperand() + "]";
                        return null;
                    }

                }

                // m stays "0" when there are no x factors. n is the quadratic's exponent and is
                // empty if no quadratic was found; in that case only patterns with a linear factor
                // can be tried. X names the quadratic itself and x is bound to the integration
                // variable t.
                mcIntTableSymbol = new MCIntTableSymbol("m", mStr, false);
                symbolList.Add(mcIntTableSymbol);
                mcIntTableSymbol = new MCIntTableSymbol("n", aStr, false);
                symbolList.Add(mcIntTableSymbol);
                mcIntTableSymbol = new MCIntTableSymbol("X", "a*sqr(x)+b*x+c", true);
                symbolList.Add(mcIntTableSymbol);
                mcIntTableSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcIntTableSymbol);


                renderSymbolList();
                createLocalSymbolList();
                foreach (MCIntPattern mcIntPattern in mcIntPatternList)
                {
                    // When a linear factor is present, only two-factor (XY) patterns are tried.
                    // Otherwise only single-factor (X) patterns are tried, and only if a quadratic
                    // exists. The first pattern whose exponent strings match and whose checks pass
                    // ends the search.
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
                // Only a found result gets poles and symbol substitution; a null result is
                // returned unchanged.
                if (mcResult != null)
                {
                    attachPoles(mcResult);
                    substituteSymbols(mcResult);
                }
                return mcResult;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCAx2pBxpC; }
        }
    }
}
