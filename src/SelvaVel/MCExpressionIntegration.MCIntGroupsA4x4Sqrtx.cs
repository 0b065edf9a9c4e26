/*
 * Solves integrals for six quartic and square-root integrand groups by matching them against the
 * shared integration table, and sets up validity indexes for a seventh group. Group classes filter
 * mcIntegrationTable once, in a static constructor, down to their own patterns, and constructors
 * fix the candidate poles. solve walks the integrand's factors: pure powers of x add their
 * exponents into one sum, the single group factor supplies the exponent and the constants a (and
 * b), and any other factor ends the call with an error text. It then adds the pattern symbols,
 * renders them, takes the first pattern whose exponents match, attaches poles chosen by that
 * pattern's number and substitutes the symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Numerics;
using static SelvaVel.MCExpression;
using SelvaVel;


#nullable enable

namespace SelvaVel
{
    //====================================================================================
    // 
    // Klasse MCExpressionIntegration
    //
    // Aktualiserung: 24.02.2025
    //
    /******************************************
       Sammlung bestimmter Integralgruppen
    *******************************************/
    //
    //
    public partial class MCExpressionIntegration : MCExpression
    {
        /************************************
        * Integrationsgruppe (a^4+x^4)
        *************************************/
        private partial class MCIntGroupMCA4px4 : MCIntGroup
        {
            /// <summary>
            /// Returns the first matching table pattern, with poles and symbols applied, or null.
            /// errorText explains rejected factors and non-scalar exponents; when no pattern
            /// matches it may stay empty or carry what checkValidFcts wrote. A group factor without
            /// a constant term throws instead of returning null.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                // Running sum of the exponents of all pure x-power factors. It starts at "0", so
                // an integrand with no such factor is matched as x^0.
                string nCSum = "0";
                // Exponent of the group factor. Empty means none has been seen yet, which is also
                // how a second group factor is detected.
                string power = string.Empty;
                MCPolynomialElement? mcPoly_elem;
                MCIntTableSymbol? mcSymbol;

                MCIntResult? result = null;
                errorText = string.Empty;

                MCSymTab mcSymTab;

                // Every factor must be either a power of x or the one group factor; anything else
                // rejects the whole integrand.
                foreach (MCIntFxOperand intOperand in mcIntPart.fx)
                {
                    if (intOperand.is_xPowered())
                    {
                        // The exponents add because the factors multiply: x^2 and x^0.5 give a sum
                        // of 2.5.
                        MCExpression.doOperation(out nCSum, MCExprSymbolicOp.MCOP_PLUS, nCSum, intOperand.power_Str);
                        continue;
                    }
                    if (intOperand.groupId == MCIntPattern.MCIntGroupId.MCA4px4)
                    {
                        // Only the first group factor is taken. A second one, even an identical
                        // copy, falls through to the error below.
                        if (power.Length == 0)
                        {
                            power = intOperand.power_Str;

                            // The constant term of the polynomial is a^4. If X_elements is null
                            // the ?. yields null, which also leads to the throw.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^4+x^4 konnte das Element a^4 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // a is the fourth root of that constant, e.g. 16 + x^4 gives a =
                            // pow(16,1/4) = 2.
                            mcSymbol = new MCIntTableSymbol("a", String.Concat("pow(", mcPoly_elem.coeffStr, ",1/4)"), false);
                            symbolList.Add(mcSymbol); // a_NEW

                            // The x^4 term must exist, parse as a single number and equal exactly
                            // 1.0. So 16 + x^4 passes, while 16 + 2x^4, a symbolic coefficient or
                            // a missing x^4 term falls through to the error text.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(4));
                            if ((mcPoly_elem != null) && (MCExpression.isSingleNumber(mcPoly_elem.coeffStr, out double x_koeffr)) && (x_koeffr == 1.0))
                                continue;

                            errorText = "In der Integrationsgruppe a^4+x^4 hat der x^4-Koeffizient keinen gültigen Wert!\r\n\r\n" +
                                        "Operand = [" + intOperand.getOperand() + "]";
                            return null;
                        }
                        // Reached only for a second group factor, because power was already set by
                        // the first.
                        errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^4+x^4) und kann nicht integriert werden! ";
                        return null;
                    }
                    // Any factor that is neither an x power nor tagged with this group's id.
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe a^4+x^4 ist ein unbekannter Operand aufgetreten!\r\n\r\n" +
                                "Operand = [" + intOperand.getOperand() + "]";
                    return null;
                }

                // The exponent string may still be symbolic. Evaluating it against T.mcSymTabList
                // must give a real scalar, whose high-precision text then replaces power, so that
                // isHit compares a plain number.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(T.mcSymTabList);
                mcSymTab = mcExpressionEval.eval(power, 0);
                if (mcSymTab.isRealScalar())
                {
                    power = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^4+x^4 ist kein reller Skalar!\r\n";
                    return null;
                }

                // X names the whole group expression a^4 + x^4 for the table formulas. The flag is
                // true only for these pattern symbols, not for a and x.
                mcSymbol = new MCIntTableSymbol("X", "pow(a,4)+pow(x,4)", true);
                symbolList.Add(mcSymbol); // X_pattern
                // x is mapped to t for the later substitution.
                mcSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcSymbol); // x_NEW

                // Runs only after every symbol of this solve, including a from the factor loop, is
                // in symbolList.
                renderSymbolList();
                createLocalSymbolList();

                // Patterns are tried in list order and the first hit wins, so the order of
                // mcIntegrationTable decides between two patterns that would both fit.
                foreach (MCIntPattern ip in mcIntPatternList!)
                {
                    // A pattern is accepted only if it is of type MCX, its isHit accepts the
                    // x-power sum and the group exponent, and checkValidFcts passes. Because
                    // errorText is passed by ref, checkValidFcts may write to it even while the
                    // loop goes on. The power.Length test keeps an empty exponent from matching
                    // anything.
                    if ((power.Length > 0) && (ip.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) && ((ip as MCIntPattern_X)?.isHit(nCSum, power) == true) && (checkValidFcts(ip, ref errorText)))
                    {
                        result = new MCIntResult(ip);
                        break;
                    }
                }

                // With no matching pattern nothing is attached or substituted, and the caller gets
                // null.
                if (result != null)
                {
                    // Poles are attached before substituteSymbols runs on the same result.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return (MCIntPattern.MCIntGroupId.MCA4px4);
            }
        }

        /************************************
        * Integrationsgruppe (a^4-x^4)
        */
        private class MCIntGroupMCA4mx4 : MCIntGroup
        {
            /// <summary>
            /// Patterns of the MCA4mx4 group, filled once by the static constructor and shared by
            /// all instances.
            /// </summary>
            private static List<MCIntPattern>? mcIntPatternList;

            // initialize MCIntPattern list
            static MCIntGroupMCA4mx4()
            {
                // The list keeps the order of mcIntegrationTable, which is the order in which
                // solve tries the patterns.
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern ip in MCExpressionIntegration.mcIntegrationTable)
                {
                    if (ip.mcGroupId == MCIntPattern.MCIntGroupId.MCA4mx4)
                    {
                        mcIntPatternList.Add(ip);
                    }
                }
            }

            /// <summary>
            /// Registers no validity checks and two candidate poles, x = a and x = -a. These are
            /// the real zeros of a^4 - x^4: with a = 3 they are 3 and -3.
            /// </summary>
            public MCIntGroupMCA4mx4(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, String tIntVar)
                                        : base(mcTEI, mcIP, tIntVar)
            {
                // An empty delegate array rather than null.
                isValidFcts = new MCIntGroup.isValidFctDelegate[0];

                mcIntPoleArray = new MCIntPole[2];
                mcIntPoleArray[0] = new MCIntPoleSingle("a");
                mcIntPoleArray[1] = new MCIntPoleSingle("-a");
            }

            /// <summary>
            /// Adds poles only to results whose pattern is numbered 101 to 104; other patterns of
            /// this group get none. Returns silently if the pole array or the result's pole list is
            /// null.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                    return;

                // mcBrIntNr is the table number of the matched pattern and decides which poles
                // apply.
                int brIntNr = result.mcPattern.mcBrIntNr;
                int pole_Nr = 0;

                if ((brIntNr >= 101) &&
                    (brIntNr <= 104))
                {
                    // Indices 0 and 1 are the two constructor entries, so pattern 103, for
                    // example, receives a first and then -a.
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // a
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr + 1]);          // -a
                }
            }

            /// <summary>
            /// Same flow as the a^4 + x^4 group. It differs in the group id it accepts, the sign it
            /// requires on x^4 and the X expression.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                string nCSum = "0";
                string power = string.Empty;
                MCPolynomialElement? mcPoly_elem;
                MCIntTableSymbol? mcSymbol;

                MCIntResult? result = null;
                errorText = string.Empty;

                MCSymTab mcSymTab;

                // Every factor must be an x power or the one a^4 - x^4 factor; anything else ends
                // the call with an error.
                foreach (MCIntFxOperand intOperand in mcIntPart.fx)
                {
                    if (intOperand.is_xPowered())
                    {
                        // The x-power exponents accumulate into nCSum: x and x^3 give 4.
                        MCExpression.doOperation(out nCSum, MCExprSymbolicOp.MCOP_PLUS, nCSum, intOperand.power_Str);
                        continue;
                    }
                    if (intOperand.groupId == MCIntPattern.MCIntGroupId.MCA4mx4)
                    {
                        // A second a^4 - x^4 factor finds power already set and is rejected below.
                        if (power.Length == 0)
                        {
                            power = intOperand.power_Str;

                            // The constant term is a^4. A null X_elements also reaches the throw.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^4-x^4 konnte das Element a^4 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // For 81 - x^4 the constant 81 gives a = pow(81,1/4) = 3.
                            mcSymbol = new MCIntTableSymbol("a", String.Concat("pow(", mcPoly_elem.coeffStr, ",1/4)"), false);
                            symbolList.Add(mcSymbol); // a_NEW

                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(4));
                            // The x^4 coefficient must be exactly -1.0, the sign of the a^4 - x^4
                            // form; a factor like 81 + x^4 or 81 - 2x^4 is rejected here.
                            if ((mcPoly_elem != null) && (MCExpression.isSingleNumber(mcPoly_elem.coeffStr, out double x_koeffr)) && (x_koeffr == -1.0))
                                continue;

                            errorText = "In der Integrationsgruppe a^4-x^4 hat der x^4-Koeffizient keinen gültigen Wert!\r\n\r\n" +
                                        "Operand = [" + intOperand.getOperand() + "]";
                            return null;
                        }
                        errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^4-x^4) und kann nicht integriert werden! ";
                        return null;
                    }
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe a^4-x^4 ist ein unbekannter Operand aufgetreten!\r\n\r\n" +
                                "Operand = [" + intOperand.getOperand() + "]";
                    return null;
                }

                // The group exponent must evaluate to a real scalar; its readable high-precision
                // text becomes the exponent compared by isHit.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(T.mcSymTabList);
                mcSymTab = mcExpressionEval.eval(power, 0);
                if (mcSymTab.isRealScalar())
                {
                    power = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^4-x^4 ist kein reller Skalar!\r\n";
                    return null;
                }

                // X stands for a^4 - x^4 in the table formulas.
                mcSymbol = new MCIntTableSymbol("X", "pow(a,4)-pow(x,4)", true);
                symbolList.Add(mcSymbol); // X_pattern
                mcSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcSymbol); // x_NEW

                // Rendering follows the last symbol added, so a, X and x are all present.
                renderSymbolList();
                createLocalSymbolList();

                // First pattern in table order that passes all tests wins.
                foreach (MCIntPattern ip in mcIntPatternList!)
                {
                    if ((power.Length > 0) && (ip.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) && ((ip as MCIntPattern_X)?.isHit(nCSum, power) == true) && (checkValidFcts(ip, ref errorText)))
                    {
                        result = new MCIntResult(ip);
                        break;
                    }
                }

                if (result != null)
                {
                    // For patterns 101 to 104 this adds the poles a and -a before the symbols are
                    // substituted.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return (MCIntPattern.MCIntGroupId.MCA4mx4);
            }
        }

        /************************************
        * Integrationsgruppe (a^2+b^2*x)
        *************************************/
        private class MCIntGroupMCA2pB2xSqrtx : MCIntGroup
        {
            /// <summary>
            /// Patterns of the MCA2pB2xSqrtx group, built once and shared by all instances.
            /// </summary>
            private static List<MCIntPattern>? mcIntPatternList;

            // initialize MCIntPattern list
            static MCIntGroupMCA2pB2xSqrtx()
            {
                // Filters the integration table by group id and keeps table order.
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern ip in MCExpressionIntegration.mcIntegrationTable)
                {
                    if (ip.mcGroupId == MCIntPattern.MCIntGroupId.MCA2pB2xSqrtx)
                    {
                        mcIntPatternList.Add(ip);
                    }
                }
            }

            /// <summary>
            /// Poles are x = 0 and x = -a^2/b^2, the zero of a^2 + b^2 x. With a = 3 and b = 2 the
            /// second is -9/4.
            /// </summary>
            public MCIntGroupMCA2pB2xSqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, String tIntVar)
                                        : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[0];

                mcIntPoleArray = new MCIntPole[2];
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("-sqr(a)/sqr(b)");
            }

            /// <summary>
            /// Uses two overlapping ranges: patterns 113 to 116 get 0 and -a^2/b^2, patterns 109 to
            /// 112 get only -a^2/b^2, and any other number gets none. When both apply, 0 is added
            /// first.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                    return;

                int brIntNr = result.mcPattern.mcBrIntNr;
                int pole_Nr = 0;

                if ((brIntNr >= 113) &&
                    (brIntNr <= 116))
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // 0
                }

                // The second check is independent of the first, so a pattern such as 114 passes
                // both and receives two poles.
                pole_Nr = 1;
                if ((brIntNr >= 109) &&
                    (brIntNr <= 116))
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // -sqr(a)/sqr(b)
                }
            }

            /// <summary>
            /// The group factor is a linear polynomial, and both constants are taken as square
            /// roots of its coefficients, so the table formulas can be written with a^2 and b^2.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                string nCSum = "0";
                string power = string.Empty;
                MCPolynomialElement? mcPoly_elem;
                MCIntTableSymbol? mcSymbol;

                MCIntResult? result = null;
                errorText = string.Empty;

                MCSymTab mcSymTab;

                // x powers accumulate into nCSum; one linear factor is allowed; anything else is
                // an error.
                foreach (MCIntFxOperand intOperand in mcIntPart.fx)
                {
                    if (intOperand.is_xPowered())
                    {
                        MCExpression.doOperation(out nCSum, MCExprSymbolicOp.MCOP_PLUS, nCSum, intOperand.power_Str);
                        continue;
                    }
                    // The accepted factor comes from the linear groups MCAxpB and MCAxpB_Coll, not
                    // from a factor tagged with this group's own id.
                    if ((intOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB) || 
                        (intOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll))
                    {
                        // Only the first linear factor is used; a second one is rejected below.
                        if (power.Length == 0)
                        {
                            power = intOperand.power_Str;

                            // a^2 is the constant term; without one, or with a null X_elements,
                            // the code throws.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^2+b^2*x mit sqrt(x) konnte das Element a^2 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // For 9 + 4x, a = sqrt(9) = 3.
                            mcSymbol = new MCIntTableSymbol("a", String.Concat("sqrt(", mcPoly_elem.coeffStr, ")"), false);
                            symbolList.Add(mcSymbol); // a_NEW

                            // b^2 is the coefficient of x^1; a linear factor with no x term
                            // throws.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(1.0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^2+b^2*x mit sqrt(x) konnte das Element b^2 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // For 9 + 4x, b = sqrt(4) = 2.
                            mcSymbol = new MCIntTableSymbol("b", String.Concat("sqrt(", mcPoly_elem.coeffStr, ")"), false);
                            symbolList.Add(mcSymbol); // b_NEW

                            continue;
                        }
                        // Reached for a second linear factor, because power is already set.
                        errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^2+b^2*x) und kann nicht integriert werden! ";
                        return null;
                    }
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe a^2+b^2*x mit sqrt(x) ist ein unbekannter Operand aufgetreten!\r\n\r\n" +
                                "Operand = [" + intOperand.getOperand() + "]";
                    return null;
                }

                // The exponent of the linear factor must reduce to a real scalar before matching.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(T.mcSymTabList);
                mcSymTab = mcExpressionEval.eval(power, 0);
                if (mcSymTab.isRealScalar())
                {
                    power = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2+b^2*x ist kein reller Skalar!\r\n";
                    return null;
                }

                // Y names the arctangent term of the table formulas; with a = 3 and b = 2 it reads
                // atan(2*sqrt(x)/3).
                mcSymbol = new MCIntTableSymbol("Y", "atan(b*sqrt(x)/a)", true);
                symbolList.Add(mcSymbol);       // Y_pattern 
                // X rebuilds the linear factor from a and b: 3^2 + 2^2 x = 9 + 4x.
                mcSymbol = new MCIntTableSymbol("X", "sqr(a)+sqr(b)*x", true);
                symbolList.Add(mcSymbol);       // X_pattern
                mcSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcSymbol);       // x_NEW
                // All symbols, including a and b from the loop and Y, X and x, are in symbolList
                // when rendering runs.
                renderSymbolList();
                createLocalSymbolList();

                // First hit in table order wins.
                foreach (MCIntPattern ip in mcIntPatternList!)
                {
                    if ((power.Length > 0) && (ip.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) && ((ip as MCIntPattern_X)?.isHit(nCSum, power) == true) && (checkValidFcts(ip, ref errorText)))
                    {
                        result = new MCIntResult(ip);
                        break;
                    }
                }

                if (result != null)
                {
                    // Patterns 109 to 116 receive their poles here before substitution.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return (MCIntPattern.MCIntGroupId.MCA2pB2xSqrtx);
            }
        }

        /********************************
        * Integrationsgruppe (a^2-b^2*x) 
        */
        private class MCIntGroupMCA2mB2xSqrtx : MCIntGroup
        {
            /// <summary>
            /// Patterns of the MCA2mB2xSqrtx group, built once and shared by all instances.
            /// </summary>
            private static List<MCIntPattern>? mcIntPatternList;

            // initialize MCIntPattern list
            static MCIntGroupMCA2mB2xSqrtx()
            {
                // Filters the integration table by group id and keeps table order.
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern ip in MCExpressionIntegration.mcIntegrationTable)
                {
                    if (ip.mcGroupId == MCIntPattern.MCIntGroupId.MCA2mB2xSqrtx)
                    {
                        mcIntPatternList.Add(ip);
                    }
                }
            }

            /// <summary>
            /// Poles are x = 0 and x = a^2/b^2, the zero of a^2 - b^2 x. With a = 3 and b = 2 the
            /// second is 9/4.
            /// </summary>
            public MCIntGroupMCA2mB2xSqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, String tIntVar)
                                        : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[0];

                mcIntPoleArray = new MCIntPole[2];
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("sqr(a)/sqr(b)");
            }

            /// <summary>
            /// Same ranges as the plus group: 113 to 116 get both poles with 0 first, 109 to 112
            /// get only a^2/b^2.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                    return;

                int brIntNr = result.mcPattern.mcBrIntNr;
                int pole_Nr = 0;

                if ((brIntNr >= 113) &&
                    (brIntNr <= 116))
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // 0
                }

                // The range check for the second pole is independent of the first one.
                pole_Nr = 1;
                if ((brIntNr >= 109) &&
                    (brIntNr <= 116))
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // sqr(a)/sqr(b)
                }
            }

            /// <summary>
            /// Same flow as the a^2 + b^2 x group, except that the x coefficient is negated before
            /// its root is taken, and the Y term is logarithmic.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                string nCSum = "0";
                string power = string.Empty;
                MCPolynomialElement? mcPoly_elem;
                MCIntTableSymbol? mcSymbol;

                MCIntResult? result = null;
                errorText = string.Empty;

                MCSymTab mcSymTab;

                foreach (MCIntFxOperand intOperand in mcIntPart.fx)
                {
                    if (intOperand.is_xPowered())
                    {
                        MCExpression.doOperation(out nCSum, MCExprSymbolicOp.MCOP_PLUS, nCSum, intOperand.power_Str);
                        continue;
                    }
                    // As in the plus group, the accepted factor is a linear polynomial from MCAxpB
                    // or MCAxpB_Coll.
                    if ((intOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB) || 
                        (intOperand.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll))
                    {
                        if (power.Length == 0)
                        {
                            power = intOperand.power_Str;

                            // The constant term is a^2; a missing one throws.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^2-b^2*x mit sqrt(x) konnte das Element a^2 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // For 9 - 4x, a = sqrt(9) = 3.
                            mcSymbol = new MCIntTableSymbol("a", String.Concat("sqrt(", mcPoly_elem.coeffStr, ")"), false);
                            symbolList.Add(mcSymbol); // a_NEW

                            // The x^1 coefficient is -b^2 in this form; a missing one throws.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(1.0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^2-b^2*x mit sqrt(x) konnte das Element b^2 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // Negating turns -b^2 into b^2 before the root: for 9 - 4x the
                            // coefficient -4 becomes 4, giving b = 2.
                            doOperation(out string b_koeffr, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcPoly_elem.coeffStr, null);
                            mcSymbol = new MCIntTableSymbol("b", String.Concat("sqrt(", b_koeffr, ")"), false);
                            symbolList.Add(mcSymbol); // b_NEW

                            continue;
                        }
                        // A second linear factor lands here because power is already set.
                        errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^2-b^2*x) und kann nicht integriert werden! ";
                        return null;
                    }
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe a^2-b^2*x mit sqrt(x) ist ein unbekannter Operand aufgetreten!\r\n\r\n" +
                                "Operand = [" + intOperand.getOperand() + "]";
                    return null;
                }

                // The exponent must evaluate to a real scalar; its readable text replaces power.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(T.mcSymTabList);
                mcSymTab = mcExpressionEval.eval(power, 0);
                if (mcSymTab.isRealScalar())
                {
                    power = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2-b^2*x ist kein reller Skalar!\r\n";
                    return null;
                }

                // Y is half the logarithm of |(a + b sqrt(x)) / (a - b sqrt(x))|; with a = 3 and b
                // = 2 the denominator vanishes at x = 9/4, the same point as the second pole.
                mcSymbol = new MCIntTableSymbol("Y", "log(abs((a+b*sqrt(x))/(a-b*sqrt(x))))/2", true);
                symbolList.Add(mcSymbol); // Y_pattern 
                // X rebuilds the factor: 3^2 - 2^2 x = 9 - 4x.
                mcSymbol = new MCIntTableSymbol("X", "sqr(a)-sqr(b)*x", true);
                symbolList.Add(mcSymbol); // X_pattern
                mcSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcSymbol); // x_NEW
                renderSymbolList();
                createLocalSymbolList();

                // First pattern in table order that passes all tests wins.
                foreach (MCIntPattern ip in mcIntPatternList!)
                {
                    if ((power.Length > 0) && (ip.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) && ((ip as MCIntPattern_X)?.isHit(nCSum, power) == true) && (checkValidFcts(ip, ref errorText)))
                    {
                        result = new MCIntResult(ip);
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
                return (MCIntPattern.MCIntGroupId.MCA2mB2xSqrtx);
            }
        }

        /************************************************
        * Integrationsgruppe sqrt(x)*(a^4+x^2) bzw. (a^4+x^2) 
        */ 
        private class MCIntGroupMCA4px2Sqrtx : MCIntGroup
        {
            /// <summary>
            /// Patterns of the MCA4px2Sqrtx group, built once and shared by all instances.
            /// </summary>
            private static List<MCIntPattern>? mcIntPatternList;

            // initialize MCIntPattern list
            static MCIntGroupMCA4px2Sqrtx()
            {
                // Filters the integration table by group id and keeps table order.
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern ip in MCExpressionIntegration.mcIntegrationTable)
                {
                    if (ip.mcGroupId == MCIntPattern.MCIntGroupId.MCA4px2Sqrtx)
                    {
                        mcIntPatternList.Add(ip);
                    }
                }
            }

            /// <summary>
            /// The only candidate pole is x = 0.
            /// </summary>
            public MCIntGroupMCA4px2Sqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, String tIntVar)
                                        : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[0];

                mcIntPoleArray = new MCIntPole[1];
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
            }

            /// <summary>
            /// Only results from pattern 118 receive the pole 0; every other pattern of the group
            /// gets none.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                    return;

                int brIntNr = result.mcPattern.mcBrIntNr;
                int pole_Nr = 0;

                if (brIntNr == 118)
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // 0
                }
            }

            /// <summary>
            /// The group factor is a quadratic, and its constant term is read as a^4.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                string nCSum = "0";
                string power = string.Empty;
                MCPolynomialElement? mcPoly_elem;
                MCIntTableSymbol? mcSymbol;

                MCIntResult? result = null;
                errorText = string.Empty;

                MCSymTab mcSymTab;

                foreach (MCIntFxOperand intOperand in mcIntPart.fx)
                {
                    if (intOperand.is_xPowered())
                    {
                        MCExpression.doOperation(out nCSum, MCExprSymbolicOp.MCOP_PLUS, nCSum, intOperand.power_Str);
                        continue;
                    }
                    // Accepts factors from MCA2px2 or MCpmA2pmx2_Coll; the second id is also
                    // accepted by the a^4 - x^2 group.
                    if ((intOperand.groupId == MCIntPattern.MCIntGroupId.MCA2px2) || 
                        (intOperand.groupId == MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll))
                    {
                        // Only the first quadratic factor is used; a second one is rejected below.
                        if (power.Length == 0)
                        {
                            power = intOperand.power_Str;

                            // The constant term is a^4; without it, or with a null X_elements, the
                            // code throws.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^4+x^2 mit sqrt(x) konnte das Element a^4 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // a is the fourth root of the constant: 16 + x^2 gives a =
                            // pow(16,0.25) = 2, since 2^4 = 16.
                            mcSymbol = new MCIntTableSymbol("a", String.Concat("pow(", mcPoly_elem.coeffStr, ",0.25)"), false);
                            symbolList.Add(mcSymbol); // a_NEW
                            continue;
                        }
                        errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^4+x^2) und kann nicht integriert werden! ";
                        return null;
                    }
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe a^4+x^2 mit sqrt(x) ist ein unbekannter Operand aufgetreten!\r\n\r\n" +
                                "Operand = [" + intOperand.getOperand() + "]";
                    return null;
                }

                // The quadratic's exponent must evaluate to a real scalar before matching.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(T.mcSymTabList);
                mcSymTab = mcExpressionEval.eval(power, 0);
                if (mcSymTab.isRealScalar())
                {
                    power = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^4+x^2 ist kein reller Skalar!\r\n";
                    return null;
                }

                // X rebuilds the factor from a: pow(2,4) + x^2 = 16 + x^2.
                mcSymbol = new MCIntTableSymbol("X", "pow(a,4)+sqr(x)", true);
                symbolList.Add(mcSymbol); // X_pattern
                mcSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcSymbol); // x_NEW

                // Runs after every symbol of this solve has been added.
                renderSymbolList();
                createLocalSymbolList();

                // First hit in table order wins.
                foreach (MCIntPattern ip in mcIntPatternList!)
                {
                    if ((power.Length > 0) && (ip.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) && ((ip as MCIntPattern_X)?.isHit(nCSum, power) == true) && (checkValidFcts(ip, ref errorText)))
                    {
                        result = new MCIntResult(ip);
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
                return (MCIntPattern.MCIntGroupId.MCA4px2Sqrtx);
            }
        }

        /************************************************
        * Integrationsgruppe sqrt(x)*(a^4-x^2) bzw. (a^4-x^2) 
        */ 
        private class MCIntGroupMCA4mx2Sqrtx : MCIntGroup
        {
            /// <summary>
            /// Patterns of the MCA4mx2Sqrtx group, built once and shared by all instances.
            /// </summary>
            private static List<MCIntPattern>? mcIntPatternList;

            // initialize MCIntPattern list
            static MCIntGroupMCA4mx2Sqrtx()
            {
                // Filters the integration table by group id and keeps table order.
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern ip in MCExpressionIntegration.mcIntegrationTable)
                {
                    if (ip.mcGroupId == MCIntPattern.MCIntGroupId.MCA4mx2Sqrtx)
                    {
                        mcIntPatternList.Add(ip);
                    }
                }
            }

            /// <summary>
            /// Three candidate poles: x = 0 and x = ±a^2, the zeros of a^4 - x^2. With a = 2 these
            /// are 0, 4 and -4.
            /// </summary>
            public MCIntGroupMCA4mx2Sqrtx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, String tIntVar)
                                        : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[0];

                mcIntPoleArray = new MCIntPole[3];
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("sqr(a)");
                mcIntPoleArray[2] = new MCIntPoleSingle("-sqr(a)");
            }

            /// <summary>
            /// Pattern 120 receives 0, a^2 and -a^2 in that order; pattern 119 receives only a^2
            /// and -a^2; other patterns get none.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                    return;

                int brIntNr = result.mcPattern.mcBrIntNr;
                int pole_Nr = 0;

                if (brIntNr == 120)
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // 0
                }

                // The ±a^2 check is independent of the 0 check, so 120 passes both.
                pole_Nr = 1;
                if ((brIntNr >= 119) &&
                    (brIntNr <= 120))
                {
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr]);              // sqr(a)
                    result.mcPoleList.Add(mcIntPoleArray[pole_Nr + 1]);          // -sqr(a)
                }
            }

            /// <summary>
            /// Same flow as the a^4 + x^2 group, with the minus sign in X and three candidate
            /// poles.
            /// </summary>
            public override MCIntResult? solve(out string errorText)
            {
                string nCSum = "0";
                string power = string.Empty;
                MCPolynomialElement? mcPoly_elem;
                MCIntTableSymbol? mcSymbol;

                MCIntResult? result = null;
                errorText = string.Empty;

                MCSymTab mcSymTab;

                foreach (MCIntFxOperand intOperand in mcIntPart.fx)
                {
                    if (intOperand.is_xPowered())
                    {
                        MCExpression.doOperation(out nCSum, MCExprSymbolicOp.MCOP_PLUS, nCSum, intOperand.power_Str);
                        continue;
                    }
                    // Accepts factors from MCA2mx2 or MCpmA2pmx2_Coll.
                    if ((intOperand.groupId == MCIntPattern.MCIntGroupId.MCA2mx2) ||
                        (intOperand.groupId == MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll))
                    {
                        if (power.Length == 0)
                        {
                            power = intOperand.power_Str;

                            // The constant term is a^4; a missing one throws.
                            mcPoly_elem = intOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPoly_elem == null)
                                throw new Exception("In der Integrationsgruppe a^4-x^2 mit sqrt(x) konnte das Element a^4 nicht gefunden werden!\r\n\r\n" +
                                                    "Operand = [" + intOperand.getOperand() + "]");
                            // For 81 - x^2, a = pow(81,0.25) = 3.
                            mcSymbol = new MCIntTableSymbol("a", String.Concat("pow(", mcPoly_elem.coeffStr, ",0.25)"), false);
                            symbolList.Add(mcSymbol); // a_NEW
                            continue;
                        }
                        // Reached for a second quadratic factor, because power is already set.
                        errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^4-x^2) und kann nicht integriert werden! ";
                        return null;
                    }
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe a^4-x^2 mit sqrt(x) ist ein unbekannter Operand aufgetreten!\r\n\r\n" +
                                "Operand = [" + intOperand.getOperand() + "]";
                    return null;
                }

                // The exponent must evaluate to a real scalar; its readable text replaces power.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(T.mcSymTabList);
                mcSymTab = mcExpressionEval.eval(power, 0);
                if (mcSymTab.isRealScalar())
                {
                    power = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
                else
                {
                    errorText = "Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^4-x^2 ist kein reller Skalar!\r\n";
                    return null;
                }

                // X rebuilds the factor from a: pow(3,4) - x^2 = 81 - x^2.
                mcSymbol = new MCIntTableSymbol("X", "pow(a,4)-sqr(x)", true);
                symbolList.Add(mcSymbol); // X_pattern
                mcSymbol = new MCIntTableSymbol("x", t, false);
                symbolList.Add(mcSymbol); // x_NEW

                renderSymbolList();
                createLocalSymbolList();

                // First pattern in table order that passes all tests wins.
                foreach (MCIntPattern ip in mcIntPatternList!)
                {
                    if ((power.Length > 0) && (ip.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX) && ((ip as MCIntPattern_X)?.isHit(nCSum, power) == true) && (checkValidFcts(ip, ref errorText)))
                    {
                        result = new MCIntResult(ip);
                        break;
                    }
                }

                if (result != null)
                {
                    // Patterns 119 and 120 receive their poles here before the symbols are
                    // substituted.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
                }
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return (MCIntPattern.MCIntGroupId.MCA4mx2Sqrtx);
            }
        }

        /********************************
        * Integrationsgruppe sqrt((a*x+b)) 
        */ 
        private partial class MCIntGroupMCSqrtAxpB : MCIntGroup
        {
            /// <summary>
            /// Holds the patterns of both MCSqrtAxpB and MCSqrtAxpBSqrtFxpG in one list, in table
            /// order.
            /// </summary>
            private static List<MCIntPattern>? mcIntPatternList;

            // initialize MCIntPattern list
            static MCIntGroupMCSqrtAxpB()
            {
                // Besides filtering, this constructor writes a validity index into the selected
                // patterns.
                mcIntPatternList = new List<MCIntPattern>();

                foreach (MCIntPattern ip in MCExpressionIntegration.mcIntegrationTable)
                {
                    if ((ip.mcGroupId == MCIntPattern.MCIntGroupId.MCSqrtAxpB) ||
                        (ip.mcGroupId == MCIntPattern.MCIntGroupId.MCSqrtAxpBSqrtFxpG)
                       )
                    {
                        // Stores a single-element isValidFctIndex, with a value from 0 to 7,
                        // chosen by the pattern's table number. A number not listed keeps whatever
                        // index the pattern already had. The index is written into the pattern
                        // object taken from mcIntegrationTable, so the change is seen wherever
                        // that pattern is used.
                        switch (ip.mcBrIntNr)
                        {
                            case 127:
                                ip.isValidFctIndex = new int[] { 0 };
                                break;

                            case 146:
                                ip.isValidFctIndex = new int[] { 1 };
                                break;

                            case 149:
                                ip.isValidFctIndex = new int[] { 2 };
                                break;

                            // Patterns 131, 140 to 145 and 153 to 156 all share index 3, across
                            // three case blocks.
                            case 131:
                                ip.isValidFctIndex = new int[] { 3 };
                                break;

                            case 140:
                            case 141:
                            case 142:
                            case 143:
                            case 144:
                            case 145:
                                ip.isValidFctIndex = new int[] { 3 };
                                break;

                            case 153:
                            case 154:
                            case 155:
                            case 156:
                                ip.isValidFctIndex = new int[] { 3 };
                                break;

                            // Pattern 241 alone uses index 4.
                            case 241:
                                ip.isValidFctIndex = new int[] { 4 };
                                break;

                            // Five scattered numbers, 244 to 262, share index 5.
                            case 244:
                            case 248:
                            case 251:
                            case 256:
                            case 262:
                                ip.isValidFctIndex = new int[] { 5 };
                                break;

                            // Pattern 263 alone uses index 6.
                            case 263:
                                ip.isValidFctIndex = new int[] { 6 };
                                break;

                            // Patterns 264 to 266 share index 7, the highest index assigned here.
                            case 264:
                            case 265:
                            case 266:
                                ip.isValidFctIndex = new int[] { 7 };
                                break;
                        }

                        // Every pattern of the two groups is added, whether or not its number
                        // appears in the switch.
                        mcIntPatternList.Add(ip);
                    }
                }
            }
        }
    }
}
