/*
 * Implements table-lookup integration groups for square roots of a^2-x^2, x^2+a^2, x^2-a^2 and a
 * general a*x^2+b*x+c, as nested group classes. The three named-root groups share one solve
 * scheme. It walks the integrand's factors once, adding the exponents of x-power factors into one
 * symbolic sum. It takes the root exponent and the constant a from at most one factor of its own
 * kind, and stops on any other factor with a German errorText and a null result. After evaluating
 * the root exponent to a real number and registering table symbols, it takes the first group
 * pattern that matches both exponents and passes checkValidFcts, then attaches poles by pattern
 * number and substitutes symbols. The general quadratic group sets validity indices per pattern
 * once, and its private checks evaluate named coefficients from symbolList and either throw or
 * write errorText.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCSqrtA2mx2 : MCIntGroup
        {
            /// <summary>
            /// Chooses poles from the table pattern number. Numbers 161-163, 168-170, 175-177 and
            /// 182-184 receive the first pole entry, and 164-170 and 178-184 receive the second.
            /// Because the ranges overlap, pattern 169 gets both, 162 only the first and 179 only
            /// the second. A null pole array or pole list ends the method without changes.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null)) return;
                int nr = result.mcPattern.mcBrIntNr;

                int ndxPole = 0;
                if ((nr >= 161 && nr <= 163) ||
                    (nr >= 168 && nr <= 170) ||
                    (nr >= 175 && nr <= 177) ||
                    (nr >= 182 && nr <= 184)
                    )
                {
                    result.mcPoleList.Add(mcIntPoleArray[ndxPole]);
                }

                ndxPole = 1;
                if ((nr >= 164 && nr <= 170) ||
                    (nr >= 178 && nr <= 184)
                   )
                {
                    result.mcPoleList.Add(mcIntPoleArray[ndxPole]);
                }
            }

            /// <summary>
            /// Returns the first matching pattern wrapped in an MCIntResult, or null with errorText
            /// set. Classification, exponent evaluation and symbol registration must run before
            /// pattern matching, because matching uses the numeric exponent and symbolList must be
            /// complete before renderSymbolList and createLocalSymbolList.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                // exp starts at "0" so an integrand without x-power factors keeps exponent 0.
                // expByX stays empty until the root factor is seen, and that emptiness also marks
                // whether one was found.
                string exp = "0";
                string expByX = string.Empty;
                MCPolynomialElement polyEle;
                MCIntTableSymbol symbol;
                MCIntResult result = null;
                errorText = string.Empty;
                foreach (MCIntFxOperand operand in mcIntPart.fx)
                {
                    if (operand.is_xPowered())
                    {
                        // The x-power factors multiply, so their exponents add: x^2 and x^-1
                        // together give the sum 0+2+(-1).
                        doOperation(out exp, MCExprSymbolicOp.MCOP_PLUS, exp, operand.power_Str);
                    }
                    else if (operand.groupId == MCIntPattern.MCIntGroupId.MCSqrtA2mx2)
                    {
                        // Only the first root factor is accepted. A second one ends with an error
                        // even if it looks identical, since matching takes a single root exponent.
                        if (expByX.Length == 0)
                        {
                            expByX = operand.power_Str;
                            // The constant term (power 0) of the radicand is a^2. For sqrt(9-x^2)
                            // it is 9, so a becomes sqrt(9). A null X_elements also yields null
                            // here.
                            polyEle = operand.X_elements?.Find(x => x.isOfPower(0));
                            // A missing constant throws an exception instead of returning
                            // errorText, unlike the coefficient check below.
                            if (polyEle == null) { throw
                                    new Exception("In der Integrationsgruppe sqrt(a^2-x^2) konnte das Element a^2 nicht gefunden werden!\r\n\r\n" +
                                    "Operand = [" + operand.getOperand() + "]"
                                    ); }
                            symbol = new MCIntTableSymbol("a", "sqrt(" + polyEle.coeffStr + ")", false);
                            symbolList.Add(symbol);
                            polyEle = operand.X_elements?.Find(x => x.isOfPower(2));
                            // The x^2 coefficient must be a plain number equal to -1, so 4-2x^2
                            // with coefficient -2 fails. When the check passes, continue skips the
                            // error lines and moves on to the next factor.
                            if ((polyEle != null) && (isSingleNumber(polyEle.coeffStr, out double d)) && (d == -1)) continue;
                            errorText = "In der Integrationsgruppe sqrt(a^2-x^2) hat der x^2-Koeffizient keinen gültigen Wert!" + "\r\n\r\n"
                                + "Operand = [" + operand.getOperand() + "]";
                            return result;
                        }
                        else
                        {
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (sqrt(a^2-x^2)) und kann nicht integriert werden! ";
                            return result;
                        }
                    }
                    else
                    {
                        // A factor that is neither an x-power nor this group's root makes the
                        // integrand unclassifiable here, whatever order the factors come in.
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen."
                            + "\r\n" + "Hier in der Integrationsgruppe sqrt(a^2-x^2) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n"
                            + "Operand = [" + operand.getOperand() + "]";
                        return result;
                    }
                }

                // The root's exponent is evaluated numerically and must be a real scalar. Its
                // high-precision readable text then replaces expByX, so isHit compares an
                // evaluated number and not the written expression.
                MCExpressionEval eval = new MCExpressionEval(T.mcSymTabList);
                MCSymTab symTab = eval.eval(expByX, 0);
                if (symTab.isRealScalar())
                    expByX = symTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe sqrt(a^2-x^2) ist kein reller Skalar!" + "\r\n";
                    return result;
                }

                // X names the radicand a^2-x^2 used by the table forms. Together with a and x it
                // must be in symbolList before rendering and building the local symbol list.
                symbol = new MCIntTableSymbol("X", "sqr(a)-sqr(x)", true);
                symbolList.Add(symbol);
                // Table symbol x is bound to t.
                symbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(symbol);

                renderSymbolList();
                createLocalSymbolList();
                // Patterns are tried in list order. The first one of type MCX that hits both exp
                // and expByX and passes checkValidFcts wins, and later patterns are not examined.
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    if ((expByX.Length) > 0 &&
                        (mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) &&
                        ((mcPattern as MCIntPattern_X).isHit(exp, expByX)) &&
                        (checkValidFcts(mcPattern, ref errorText))
                        )
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }
                // Poles and symbol substitution are applied only to a found pattern. Without one,
                // the null result is returned as is.
                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }

            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCSqrtA2mx2;
            }

        }


        /// <summary>
        /// Integration group for sqrt(x^2+a^2). It follows the a^2-x^2 scheme, but the x^2
        /// coefficient must be +1 and the radicand symbol X is x^2+a^2.
        /// </summary>
        private class MCIntGroupMCSqrtx2pA2 : MCIntGroup
        {
            /// <summary>
            /// Static, so every instance shares it. It holds only the table patterns tagged
            /// MCSqrtx2pA2, in table order, and that is the order solve tries them.
            /// </summary>
            private static List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// Runs once, before the class is first used, and filters the shared mcIntegrationTable
            /// by group id.
            /// </summary>
            static MCIntGroupMCSqrtx2pA2()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern pattern in mcIntegrationTable)
                {
                    if (pattern.mcGroupId == MCIntPattern.MCIntGroupId.MCSqrtx2pA2)
                        mcIntPatternList.Add(pattern);
                }

            }

            public MCIntGroupMCSqrtx2pA2(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                // No validity functions are registered for this group, and the only pole entry is
                // the point 0.
                isValidFcts = new isValidFctDelegate[0];
                mcIntPoleArray = new MCIntPole[] { new MCIntPoleSingle("0") };
            }

            /// <summary>
            /// Pattern numbers 189-191, 196-198, 203-205 and 210-212 receive the pole at 0. For
            /// example, 197 gets it and 193 gets no pole.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null)) return;
                int nr = result.mcPattern.mcBrIntNr;

                int ndxPole = 0;
                if ((nr >= 189 && nr <= 191) ||
                    (nr >= 196 && nr <= 198) ||
                    (nr >= 203 && nr <= 205) ||
                    (nr >= 210 && nr <= 212)
                    )
                {
                    result.mcPoleList.Add(mcIntPoleArray[ndxPole]);
                }
            }

            /// <summary>
            /// Same steps as the a^2-x^2 group. The differences are the accepted group id, the +1
            /// coefficient check and the radicand x^2+a^2.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string exp = "0";
                string expByX = string.Empty;
                MCPolynomialElement polyEle;
                MCIntTableSymbol symbol;
                MCIntResult result = null;
                errorText = string.Empty;
                foreach (MCIntFxOperand operand in mcIntPart.fx)
                {
                    // x-power exponents are summed into exp exactly as in the other groups.
                    if (operand.is_xPowered())
                    {
                        doOperation(out exp, MCExprSymbolicOp.MCOP_PLUS, exp, operand.power_Str);
                    }
                    else if (operand.groupId == MCIntPattern.MCIntGroupId.MCSqrtx2pA2)
                    {
                        if (expByX.Length == 0)
                        {
                            expByX = operand.power_Str;
                            // The constant term is a^2 directly: for sqrt(x^2+4) it is 4, giving a
                            // = sqrt(4).
                            polyEle = operand.X_elements?.Find(x => x.isOfPower(0));
                            if (polyEle == null) {
                                // Without a constant term the group cannot define a, so this is
                                // thrown rather than reported in errorText.
                                throw
                                    new Exception("In der Integrationsgruppe sqrt(x^2+a^2) konnte das Element a^2 nicht gefunden werden!\r\n\r\n" +
                                    "Operand = [" + operand.getOperand() + "]"
                                    ); }
                            symbol = new MCIntTableSymbol("a", "sqrt(" + polyEle.coeffStr + ")", false);
                            symbolList.Add(symbol);
                            polyEle = operand.X_elements?.Find(x => x.isOfPower(2));
                            // Only a plain number equal to 1 passes. A coefficient such as 2 in
                            // 2x^2+4, or a symbolic one, yields the error text and a null result.
                            if ((polyEle != null) && (isSingleNumber(polyEle.coeffStr, out double d)) && (d == 1)) continue;
                            errorText = "In der Integrationsgruppe sqrt(x^2+a^2) hat der x^2-Koeffizient keinen gültigen Wert!" + "\r\n\r\n"
                                + "Operand = [" + operand.getOperand() + "]";
                            return result;
                        }
                        else
                        {
                            // Rejected for the same reason as in the a^2-x^2 group: matching works
                            // with one root exponent.
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (sqrt(x^2+a^2)) und kann nicht integriert werden! ";
                            return result;
                        }
                    }
                    else
                    {
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen."
                            + "\r\n" + "Hier in der Integrationsgruppe sqrt(x^2+a^2) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n"
                            + "Operand = [" + operand.getOperand() + "]";
                        return result;
                    }
                }

                // A non-real exponent stops the search before any table symbol X or x is added.
                MCExpressionEval eval = new MCExpressionEval(T.mcSymTabList);
                MCSymTab symTab = eval.eval(expByX, 0);
                if (symTab.isRealScalar())
                    expByX = symTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe sqrt(x^2+a^2) ist kein reller Skalar!" + "\r\n";
                    return result;
                }

                // X stands for the radicand x^2+a^2 in the table forms.
                symbol = new MCIntTableSymbol("X", "sqr(x)+sqr(a)", true);
                symbolList.Add(symbol);
                symbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(symbol);

                renderSymbolList();
                createLocalSymbolList();
                // First match in table order wins, as in the other groups.
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    if ((expByX.Length) > 0 &&
                        (mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) &&
                        ((mcPattern as MCIntPattern_X).isHit(exp, expByX)) &&
                        (checkValidFcts(mcPattern, ref errorText))
                        )
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }
                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }
                return result;
            }

            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCSqrtx2pA2;
            }
        }

        /// <summary>
        /// Integration group for sqrt(x^2-a^2). The x^2 coefficient must be +1, a comes from the
        /// negated constant term, and the pole entries are 0, a and -a.
        /// </summary>
        private class MCIntGroupMCSqrtx2mA2 : MCIntGroup
        {
            private static List<MCIntPattern> mcIntPatternList;

            static MCIntGroupMCSqrtx2mA2()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern pattern in mcIntegrationTable)
                {
                    if (pattern.mcGroupId == MCIntPattern.MCIntGroupId.MCSqrtx2mA2)
                        mcIntPatternList.Add(pattern);
                }

            }

            public MCIntGroupMCSqrtx2mA2(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new isValidFctDelegate[0];
                // Index 0 is the pole at 0. Indices 1 and 2 hold a and -a, and attachPoles always
                // adds those two together.
                mcIntPoleArray = new MCIntPole[] { new MCIntPoleSingle("0"), new MCIntPoleSingle("a"), new MCIntPoleSingle("-a") };
            }

            /// <summary>
            /// Pattern numbers 217-219, 224-226, 231-233 and 238-240 receive the pole at 0. Numbers
            /// in the second condition's ranges receive both a and -a. For example, 225 lies in
            /// 224-226 and 220-226, so all three are added; 218 gets only 0, and 221 gets only a
            /// and -a.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null)) return;
                int nr = result.mcPattern.mcBrIntNr;

                int ndxPole = 0;
                if ((nr >= 217 && nr <= 219) ||
                    (nr >= 224 && nr <= 226) ||
                    (nr >= 231 && nr <= 233) ||
                    (nr >= 238 && nr <= 240)
                   )
                {
                    result.mcPoleList.Add(mcIntPoleArray[ndxPole]);
                }

                ndxPole = 1;
                if ((nr >= 220 && nr <= 226) ||
                    (nr >= 234 && nr <= 240) ||
                    (nr >= 203 && nr <= 205) ||
                    (nr >= 210 && nr <= 212)
                   )
                {
                    result.mcPoleList.Add(mcIntPoleArray[ndxPole]);
                    // ndxPole + 1 is index 2, the -a entry, so a pole pair symmetric about 0 is
                    // always added as one step.
                    result.mcPoleList.Add(mcIntPoleArray[ndxPole + 1]);
                }
            }

            /// <summary>
            /// Same steps as the other named-root groups, with one difference: a is taken from the
            /// negated constant term.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string exp = "0";
                string expByX = string.Empty;
                MCPolynomialElement polyEle;
                MCIntTableSymbol symbol;
                MCIntResult result = null;
                errorText = string.Empty;
                foreach (MCIntFxOperand operand in mcIntPart.fx)
                {
                    if (operand.is_xPowered())
                    {
                        doOperation(out exp, MCExprSymbolicOp.MCOP_PLUS, exp, operand.power_Str);
                    }
                    else if (operand.groupId == MCIntPattern.MCIntGroupId.MCSqrtx2mA2)
                    {
                        if (expByX.Length == 0)
                        {
                            // The first root factor's exponent is kept; any later root factor is
                            // rejected below.
                            expByX = operand.power_Str;
                            polyEle = operand.X_elements?.Find(x => x.isOfPower(0));
                            if (polyEle == null) { throw
                                    new Exception("In der Integrationsgruppe sqrt(x^2-a^2) konnte das Element a^2 nicht gefunden werden!\r\n\r\n" +
                                    "Operand = [" + operand.getOperand() + "]"
                                    ); }
                            // The constant term of x^2-a^2 is -a^2, so it is given a preceding
                            // minus before the root is taken. For x^2-9 the constant is -9, its
                            // negation is 9, and a is the root of that.
                            doOperation(out string minusTerm, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, polyEle.coeffStr, null);
                            symbol = new MCIntTableSymbol("a", "sqrt(" + minusTerm + ")", false);
                            symbolList.Add(symbol);
                            polyEle = operand.X_elements?.Find(x => x.isOfPower(2));
                            // As for x^2+a^2, only the plain number 1 is accepted as the x^2
                            // coefficient.
                            if ((polyEle != null) && (isSingleNumber(polyEle.coeffStr, out double d)) && (d == 1)) continue;
                            errorText = "In der Integrationsgruppe sqrt(x^2-a^2) hat der x^2-Koeffizient keinen gültigen Wert!" + "\r\n\r\n"
                                + "Operand = [" + operand.getOperand() + "]";
                            return result;
                        }
                        else
                        {
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (sqrt(x^2-a^2)) und kann nicht integriert werden! ";
                            return result;
                        }
                    }
                    else
                    {
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen."
                            + "\r\n" + "Hier in der Integrationsgruppe sqrt(x^2-a^2) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n"
                            + "Operand = [" + operand.getOperand() + "]";
                        return result;
                    }
                }

                // The root exponent must evaluate to a real scalar, or the search is abandoned
                // with errorText.
                MCExpressionEval eval = new MCExpressionEval(T.mcSymTabList);
                MCSymTab symTab = eval.eval(expByX, 0);
                if (symTab.isRealScalar())
                    expByX = symTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe sqrt(x^2-a^2) ist kein reller Skalar!" + "\r\n";
                    return result;
                }

                // X stands for the radicand x^2-a^2.
                symbol = new MCIntTableSymbol("X", "sqr(x)-sqr(a)", true);
                symbolList.Add(symbol);
                symbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(symbol);

                renderSymbolList();
                createLocalSymbolList();
                // Patterns are checked in static list order, and the loop stops at the first full
                // match.
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    if ((expByX.Length) > 0 &&
                        (mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) &&
                        ((mcPattern as MCIntPattern_X).isHit(exp, expByX)) &&
                        (checkValidFcts(mcPattern, ref errorText))
                        )
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }
                if (result != null)
                {
                    // Poles are attached before substitution, so the a and -a entries are part of
                    // the result when substituteSymbols runs.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }

            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCSqrtx2mA2;
            }
        }

        private partial class MCIntGroupMCSqrtAx2pBxpC : MCIntGroup
        {
            /// <summary>
            /// Patterns tagged MCSqrtAx2pBxpC, filled once by the static constructor below and
            /// shared by all instances.
            /// </summary>
            private static List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// Besides filtering, this assigns isValidFctIndex on the pattern objects themselves.
            /// Since a field is set through the foreach variable, MCIntPattern is a reference type,
            /// so the entries inside mcIntegrationTable are changed. Listed numbers get fixed index
            /// sets, and unlisted pattern numbers keep whatever isValidFctIndex they already had.
            /// </summary>
            static MCIntGroupMCSqrtAx2pBxpC()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern pattern in mcIntegrationTable)
                {
                    if (pattern.mcGroupId == MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC)
                    {
                        switch (pattern.mcBrIntNr)
                        {
                            case 241:
                                pattern.isValidFctIndex = new int[] { 0 };
                                break;
                            case 258:
                            case 259:
                                pattern.isValidFctIndex = new int[] { 1 };
                                break;
                            case 245:
                            case 246:
                            case 247:
                            case 254:
                                pattern.isValidFctIndex = new int[] { 6 };
                                break;
                            // Pattern 248 is the only one given two indices, 2 and 6. Every other
                            // listed number gets exactly one.
                            case 248:
                                pattern.isValidFctIndex = new int[] { 2, 6 };
                                break;
                            case 244:
                            case 251:
                            case 256:
                            case 262:
                                pattern.isValidFctIndex = new int[] { 2 };
                                break;
                            case 263:
                                pattern.isValidFctIndex = new int[] { 3 };
                                break;
                            case 264:
                            case 265:
                            case 266:
                                pattern.isValidFctIndex = new int[] { 4 };
                                break;
                            case 267:
                                pattern.isValidFctIndex = new int[] { 5 };
                                break;
                        }

                        mcIntPatternList.Add(pattern);
                    }
                }

            }

            /// <summary>
            /// Reads the symbols named a and delta from symbolList, evaluates each, and decides by
            /// the pattern's solutionNr. Case 0 needs a&gt;0; 1 needs a&gt;0 and delta&gt;0; 2
            /// needs a&gt;0 and delta exactly 0; 3 needs a&lt;0 and delta&lt;0. Any other
            /// solutionNr leaves the result false. A missing symbol or a non-real value throws
            /// instead of returning false.
            /// </summary>
            private bool isValidNr241(MCIntPattern mcPattern, ref string errorText)
            {
                bool result = false;
                MCIntTableSymbol symbol = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                if (symbol == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                MCIntTableSymbol symbolDelta = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                if (symbolDelta == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");

                // delta is evaluated and must be real even for solutionNr 0, which does not use
                // it.
                MCSymTab evalResult = mcExpressionEval.eval(symbolDelta.mcFct.fctStr);
                if (!evalResult.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");
                MCSymTab evalResult_A = mcExpressionEval.eval(symbol.mcFct.fctStr);
                if (!evalResult_A.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");

                double valueDelta = evalResult.mcScalar.d_value;
                double valueA = evalResult_A.mcScalar.d_value;

                // Example: a=2 and delta=8 pass solutionNr 0 and 1 but fail 2 and 3. Case 2
                // compares doubles exactly, so a delta of 1e-17 left over from rounding fails it.
                switch (mcPattern.solutionNr)
                {
                    case 0: result = valueA > 0;
                        break;
                    case 1: result = (valueA > 0 && valueDelta > 0);
                        break;
                    case 2: result = (valueA > 0 && valueDelta == 0);
                        break;
                    case 3: result = (valueA < 0 && valueDelta < 0);
                        break;
                }

                // errorText is a ref parameter and is written only on failure, so on success the
                // caller's text stays unchanged. Both values are shown in display precision.
                if (!result)
                {
                    MCOptions Options = MCOptions.getMainOptionElement();
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral zu berechnen. " +
                        "Als Lösung kommen eine asin()-, arsinh()- oder log()-Funktion in Frage. " +
                        "Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt allerdings keine dieser Lösungen in Frage." + "\r\n\r\n"
                        + "a = [" + getValueString(valueA, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]" + "\r\n"
                        + "delta = [4*a*c-sqr(b)] = [" + getValueString(valueDelta, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]"
                        ;
                }
                return result;
            }
            /// <summary>
            /// Same decision table as isValidNr241, but on symbol c instead of a. For example, c=-1
            /// and delta=-3 pass only solutionNr 3, and c=0 fails every case.
            /// </summary>
            private bool isValidNr258(MCIntPattern mcPattern, ref string errorText)
            {
                bool result = false;
                MCIntTableSymbol symbolC = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                if (symbolC == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");
                MCIntTableSymbol symbolDelta = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                if (symbolDelta == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");

                MCSymTab evalResult = mcExpressionEval.eval(symbolDelta.mcFct.fctStr);
                if (!evalResult.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");
                MCSymTab evalResult_C = mcExpressionEval.eval(symbolC.mcFct.fctStr);
                if (!evalResult_C.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");

                double valueDelta = evalResult.mcScalar.d_value;
                double valueC = evalResult_C.mcScalar.d_value;

                switch (mcPattern.solutionNr)
                {
                    case 0: result = valueC > 0;
                        break;
                    case 1: result = (valueC > 0 && valueDelta > 0);
                        break;
                    case 2: result = (valueC > 0 && valueDelta == 0);
                        break;
                    case 3: result = (valueC < 0 && valueDelta < 0);
                        break;
                }

                if (!result)
                {
                    MCOptions Options = MCOptions.getMainOptionElement();
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral zu berechnen. " +
                        "Als Lösung kommen eine asin()-, arsinh()- oder log()-Funktion in Frage. " +
                        "Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt allerdings keine dieser Lösungen in Frage." + "\r\n\r\n"
                        + "c = [" + getValueString(valueC, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]" + "\r\n"
                        + "delta = [4*a*c-sqr(b)] = [" + getValueString(valueDelta, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]"
                        ;
                }
                return result;
            }

            /// <summary>
            /// Reads the symbol named nX, which the messages call 'n', evaluates it, and requires
            /// isSquareRooted(val) plus a bound set by the pattern number. The bounds are: 244
            /// needs val&lt;-2.5, 248 val&gt;2.5, 251 val&lt;-1.5, 256 val&gt;1.5, 262 val&gt;0.5.
            /// A non-real value throws.
            /// </summary>
            private bool isValidSquareRootedPoweredn(MCIntPattern mcPattern, ref string errorText)
            {
                bool result = false;
                MCIntTableSymbol symbolExpn = symbolList.Find(x => string.Compare(x.mcFct.name, "nX") == 0);
                if (symbolExpn == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");

                MCSymTab evalResult = mcExpressionEval.eval(symbolExpn.mcFct.fctStr);
                if (evalResult.isRealScalar())
                {
                    double val = evalResult.mcScalar.d_value;
                    bool evenisSquareRooted = isSquareRooted(val);
                    // Unlike the coefficient checks, this switches on mcBrIntNr rather than
                    // solutionNr. The bounds are strict, so val=-2.5 fails 244 while -3.5 can pass
                    // it.
                    switch (mcPattern.mcBrIntNr)
                    {
                        case 244:
                            result = evenisSquareRooted && (val < -2.5);
                            break;
                        case 248:
                            result = evenisSquareRooted && (val > 2.5);
                            break;
                        case 251:
                            result = evenisSquareRooted && (val < -1.5);
                            break;
                        case 256:
                            result = evenisSquareRooted && (val > 1.5);
                            break;
                        case 262:
                            result = evenisSquareRooted && (val > 0.5);
                            break;
                        // Any pattern number outside the five configured ones is treated as a
                        // configuration error and throws rather than returning false.
                        default:
                            throw new Exception(
                                "Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" + "\r\n" +
                                "case: [" + mcPattern.mcBrIntNr.ToString() + "]"
                                );
                    }
                }
                else
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, " +
                        "der Exponent 'n', nicht als reeller Skalar berechnet werden!");

                // The failure text shows n in display precision together with the pattern's
                // initialForm.
                if (!result)
                {
                    MCOptions opt = MCOptions.getMainOptionElement();
                    errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + evalResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet. " +
                        "Für diesen Wert ist das ermittelte Integral nicht gültig! " +
                        "Abhilfe schafft eine Wahl eines anderen Exponenten." + "\r\n\r\n" +
                        "Integral: [" + mcPattern.initialForm + "]"
                        ;
                }
                return result;
            }

            /// <summary>
            /// Requires b nonzero and c exactly 0, meaning a radicand a*x^2+b*x with no constant
            /// term. For example, b=3 and c=0 pass, while b=0, or c=0.5, fails. Symbol a is not
            /// read.
            /// </summary>
            private bool isValidNr263(MCIntPattern mcPattern, ref string errorText)
            {
                bool result = false;
                MCIntTableSymbol symbolB = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                if (symbolB == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                MCIntTableSymbol symbolC = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                if (symbolC == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");

                MCSymTab evalResult_B = mcExpressionEval.eval(symbolB.mcFct.fctStr);
                if (!evalResult_B.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                MCSymTab evalResult_C = mcExpressionEval.eval(symbolC.mcFct.fctStr);
                if (!evalResult_C.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");

                double valueB = evalResult_B.mcScalar.d_value;
                double valueC = evalResult_C.mcScalar.d_value;

                // Both comparisons are exact on doubles, so a c that only rounds to zero counts as
                // nonzero.
                result = (valueB != 0 && valueC == 0);

                if (!result)
                {
                    MCOptions Options = MCOptions.getMainOptionElement();
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral von 1/((x*sqrt(a*x^2+b*x)) zu berechnen. " +
                        "Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt keine Lösung in Frage." + "\r\n\r\n"
                        + "b = [" + getValueString(valueB, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]" + "\r\n"
                        + "c = [" + getValueString(valueC, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]"
                        ;
                }
                return result;
            }

            /// <summary>
            /// Requires a exactly -1, b nonzero and c exactly 0, which is the radicand -x^2+b*x.
            /// For example, a=-1, b=4, c=0 passes, and a=-2 fails. All three symbols must exist and
            /// evaluate to real scalars, or it throws.
            /// </summary>
            private bool isValidNr264To266(MCIntPattern mcPattern, ref string errorText)
            {
                bool result = false;
                MCIntTableSymbol symbolA = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                if (symbolA == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                MCIntTableSymbol symbolB = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                if (symbolB == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                MCIntTableSymbol symbolC = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                if (symbolC == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");

                MCSymTab evalResult_A = mcExpressionEval.eval(symbolA.mcFct.fctStr);
                if (!evalResult_A.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                MCSymTab evalResult_B = mcExpressionEval.eval(symbolB.mcFct.fctStr);
                if (!evalResult_B.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                MCSymTab evalResult_C = mcExpressionEval.eval(symbolC.mcFct.fctStr);
                if (!evalResult_C.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");

                double valueA = evalResult_A.mcScalar.d_value;
                double valueB = evalResult_B.mcScalar.d_value;
                double valueC = evalResult_C.mcScalar.d_value;

                result = (valueA == -1) && (valueB != 0) && (valueC == 0);

                // On failure, all three coefficients are written into errorText in display
                // precision so the offending one can be seen.
                if (!result)
                {
                    MCOptions Options = MCOptions.getMainOptionElement();
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral mit dem Term sqrt(-x^2+b*x) zu berechnen. " +
                        "Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt keine Lösung in Frage." + "\r\n\r\n"
                        + "a = [" + getValueString(valueA, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]" + "\r\n"
                        + "b = [" + getValueString(valueB, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]" + "\r\n"
                        + "c = [" + getValueString(valueC, Options.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]"
                        ;
                }
                return result;
            }
        }
    }
}
