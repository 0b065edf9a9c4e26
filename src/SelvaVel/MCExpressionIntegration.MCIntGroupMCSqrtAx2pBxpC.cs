/*
 * Matches integrands built from sqrt(a*x^2+b*x+c) against the group's table entries, optionally
 * with a power of x and a second quadratic f*x^2+g*x+h. solve walks the integrand's operands and
 * sums x powers into strA. It turns the coefficients of each quadratic into named symbols: a, b
 * and c plus derived delta and k, and f, g and h. It then tries each pattern's isHit followed by
 * the pattern's check from isValidFcts. The first entry that hits and passes becomes the result;
 * attachPoles adds its pole templates and substituteSymbols runs on it.
 */
using System;
using System.Xml.Serialization;

using System.Numerics;
using static System.Numerics.Complex;

using static SelvaVel.MCScalar;
using static SelvaVel.MCExpression;

namespace SelvaVel
{
    public partial class MCExpressionIntegration: MCExpression
    {
        // gruppe ::= sqrt(ax2+bx+c)
        private partial class MCIntGroupMCSqrtAx2pBxpC: MCIntGroup
        {
            /// <summary>
            /// Check for entry 267, which needs all six symbols a, b, c, f, g and h present and
            /// real, and throws otherwise. It accepts only b == 0 and g == 0 with a, c, f and h
            /// non-zero. Non-zero a and f also keep -c/a and -h/f, used by pole templates 3 to 6,
            /// defined.
            /// </summary>
            private bool isValidNr267(MCIntPattern mcPattern, ref string errorText)
            {
                bool bResult = false;

                MCIntTableSymbol mcGrpSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                if (mcGrpSymbol == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                MCIntTableSymbol mcGrpSymbol2 = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                if (mcGrpSymbol2 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                MCIntTableSymbol mcGrpSymbol3 = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                if (mcGrpSymbol3 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");
                MCIntTableSymbol mcGrpSymbol4 = symbolList.Find(x => string.Compare(x.mcFct.name, "f") == 0);
                if (mcGrpSymbol4 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht gefunden werden!");
                MCIntTableSymbol mcGrpSymbol5 = symbolList.Find(x => string.Compare(x.mcFct.name, "g") == 0);
                if (mcGrpSymbol5 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'g' nicht gefunden werden!");
                MCIntTableSymbol mcGrpSymbol6 = symbolList.Find(x => string.Compare(x.mcFct.name, "h") == 0);
                if (mcGrpSymbol6 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'h' nicht gefunden werden!");

                MCSymTab mcSymTabA = mcExpressionEval.eval(mcGrpSymbol.mcFct.fctStr);
                if (!mcSymTabA.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabB = mcExpressionEval.eval(mcGrpSymbol2.mcFct.fctStr);
                if (!mcSymTabB.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabC = mcExpressionEval.eval(mcGrpSymbol3.mcFct.fctStr);
                if (!mcSymTabC.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabF = mcExpressionEval.eval(mcGrpSymbol4.mcFct.fctStr);
                if (!mcSymTabF.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabG = mcExpressionEval.eval(mcGrpSymbol5.mcFct.fctStr);
                if (!mcSymTabG.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'g' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabH = mcExpressionEval.eval(mcGrpSymbol6.mcFct.fctStr);
                if (!mcSymTabH.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'h' nicht als reeller Skalar berechnet werden!");

                double dA = mcSymTabA.mcScalar.d_value;
                double dB = mcSymTabB.mcScalar.d_value;
                double dC = mcSymTabC.mcScalar.d_value;
                double dF = mcSymTabF.mcScalar.d_value;
                double dG = mcSymTabG.mcScalar.d_value;
                double dH = mcSymTabH.mcScalar.d_value;
                bResult = dA != 0 && dB == 0 && dC != 0 && dF != 0 && dG == 0 && dH != 0;
                if (bResult)
                {
                    // The sign of f*c - h*a picks the solution. Example: a = 1, c = 4, f = 2, h =
                    // 3 gives 8 - 3 = 5 > 0, so solution 0 passes and solution 1 fails. A value of
                    // exactly 0 fails both, and any other solutionNr keeps the result of the first
                    // test.
                    switch (mcPattern.solutionNr)
                    {
                        case 0:
                            bResult = dF * dC - dH * dA > 0; // (f*c-h*a) > 0;
                            break;
                        case 1:
                            bResult = dF * dC - dH * dA < 0; // (f*c-h*a) < 0;
                            break;
                    }
                }

                if (!bResult)
                {
                    // The message lists all six coefficients at display precision, using the main
                    // options element.
                    MCOptions mcOpt = MCOptions.getMainOptionElement();

                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral mit dem Term sqrt(-x^2+b*x) zu berechnen. Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt keine Lösung in Frage.\r\n\r\n" +
                                "a = [" + MCExpression.getValueString(dA, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]\r\n" +
                                "b = [" + MCExpression.getValueString(dB, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]\r\n" +
                                "c = [" + MCExpression.getValueString(dC, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]\r\n" +
                                "f = [" + MCExpression.getValueString(dF, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]\r\n" +
                                "g = [" + MCExpression.getValueString(dG, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]\r\n" +
                                "h = [" + MCExpression.getValueString(dH, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]";
                }
                return bResult;
            }

            /// <summary>
            /// Decided only by delta, which solve defines as the formula 4*a*c - sqr(b).
            /// </summary>
            private bool isValid_k_Nr245To248And254(MCIntPattern mcPattern, ref string errorText)
            {
                bool bResult = false;

                MCIntTableSymbol mcGrpSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                if (mcGrpSymbol == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");

                MCSymTab mcSymTabDelta = mcExpressionEval.eval(mcGrpSymbol.mcFct.fctStr);
                if (!mcSymTabDelta.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");

                double dDelta = mcSymTabDelta.mcScalar.d_value;
                // Solution 0 needs delta != 0 and solution 2 needs delta == 0; any other
                // solutionNr, including 1, is rejected. Example: a = 1, b = 2, c = 1 gives 4 - 4 =
                // 0, so only solution 2 passes. delta is also the divisor in the symbol k.
                switch (mcPattern.solutionNr)
                {
                    case 0:
                        bResult = dDelta != 0;
                        break;
                    case 2:
                        bResult = dDelta == 0;
                        break;
                }

                if (!bResult)
                {
                    MCOptions mcOpt = MCOptions.getMainOptionElement();

                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral zu berechnen. Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt allerdings keine dieser Lösungen mit dem k- bzw. delta-Wert in Frage.\r\n\r\n" +
                                "delta = [4*a*c-sqr(b)] = [" + MCExpression.getValueString(dDelta, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]";
                }
                return bResult;
            }

            public MCIntGroupMCSqrtAx2pBxpC(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                // Each pattern's isValidFctIndex is a position in this array, so the order
                // matters: isValidNr267 is at 5 and isValid_k_Nr245To248And254 at 6.
                isValidFcts = new MCIntGroup.isValidFctDelegate[]
                {
                    isValidNr241, // Nr241 exrStr=[sqrt(a*x^2+b*x+c)]
                    isValidNr258, // Nr258 exprStr=[1/sqrt(a*x^2+b*x+c)]
                    isValidSquareRootedPoweredn, // Nr263-266 exprStr=[x^n/sqrt(a*x^2+b*x+c)] n muss positive ganze Zahl sein
                    isValidNr263, // Nr263 exprStr=[x/sqrt(a*x^2+b*x+c)]
                    isValidNr264To266, // Nr264 exprStr=[1/(x*sqrt(a*x^2+b*x+c))]
                                       // Nr266 exprStr=[x/(c*sqrt(a*x^2+b*x+c))]
                    isValidNr267, // Nr267 exprStr=[x^k/(a*x^2+c)*sqrt(a*x^2+c)
                    isValid_k_Nr245To248And254, // Nr245 wenn k != 2, k > 1, k ist aber nicht ermittelbar !!!
                 // Nr246 = k = n wenn k >= 1, k = 1, 2, 3
                 // Nr247 wenn k != 2, k > 1, k ist aber nicht ermittelbar !!!
                 // Nr248 = k = n wenn k >= 1, k = 1, 2, 3
                 // Nr254 = k = n wenn k >= 1, k = 1, 2, 3
                };


                // Pole templates by position: 0 is x = 0. 1 and 2 are the two quadratic-formula
                // roots of a*x^2+b*x+c. 3 and 4 are ±sqrt(-c/a), the roots when b is 0. 5 and 6
                // are ±sqrt(-h/f), the roots of f*x^2+h.
                mcIntPoleArray = new MCIntPole[]
                {
                    new MCIntPoleSingle("0"),
                    new MCIntPoleSingle("(-b+sqrt(sqr(b)-4*a*c))/(2*a)"),
                    new MCIntPoleSingle("(-b-sqrt(sqr(b)-4*a*c))/(2*a)"),
                    new MCIntPoleSingle("sqrt(-c/a)"),
                    new MCIntPoleSingle("-sqrt(-c/a)"),
                    new MCIntPoleSingle("sqrt(-h/f)"),
                    new MCIntPoleSingle("-sqrt(-h/f)"),
                };
            }

            /// <summary>
            /// Adds templates to result.mcPoleList by entry number. The ranges overlap, so 258 and
            /// 259 receive entries 0, 1 and 2. Does nothing without templates, a result or a pole
            /// list.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                    return;

                int iBrIntNr = result.mcPattern.mcBrIntNr;

                int ib = 0;
                if(iBrIntNr >= 258 && iBrIntNr <= 266)
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                }
                ib = 1;
                if ((iBrIntNr >= 241 && iBrIntNr <= 244) ||
                        (iBrIntNr >= 249 && iBrIntNr <= 253) ||
                        (iBrIntNr >= 258 && iBrIntNr <= 259))
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                    result.mcPoleList.Add(mcIntPoleArray[ib + 1]);
                }
                ib = 3;
                // Entry 267 takes the last four templates, 3 to 6, matching the b == 0 and g == 0
                // form that isValidNr267 enforces.
                if (iBrIntNr == 267)
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                    result.mcPoleList.Add(mcIntPoleArray[ib + 1]);
                    result.mcPoleList.Add(mcIntPoleArray[ib + 2]);
                    result.mcPoleList.Add(mcIntPoleArray[ib + 3]);
                }
            }

            // in der integralen Form 'x/(a*x^2+k)*sqrt(a*x^2+k)' sind noch weitere Symbole definiert; siehe Brons-Buch [267g]
            // symbol f := a; symbol g := b; symbol h := c; alles in 'sqrt(a*x^2+k)'
            // -----------------------
            public override MCIntResult solve(out string errorText)
            {
                // strA starts at "0" so each x-power operand can be added to it symbolically; x^2
                // and x^3 in one product add to the sum of 2 and 3. The two empty strings mark
                // that no sqrt or polynomial operand has been seen yet.
                string strA = "0";
                string strXPowered = string.Empty;
                string strAx2pBxpC = string.Empty;
                MCPolynomialElement mcElement = null;
                MCIntTableSymbol mcSymbol = null;
                MCIntResult result = null;

                // errorText starts empty; only the error paths below and failing checks write to
                // it.
                errorText = string.Empty;
                foreach (MCIntFxOperand mcOperand in mcIntPart.fx)
                {
                    // Powers of x are only summed into strA and add no symbols of their own.
                    if(mcOperand.is_xPowered())
                    {
                        MCExpression.doOperation(out strA, MCExpression.MCExprSymbolicOp.MCOP_PLUS, strA, mcOperand.power_Str);
                        continue;
                    }
                    if (mcOperand.groupId == MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC)
                    {
                        // Only the first sqrt operand is accepted. A second one ends solve with
                        // null and a message, since a, b and c can hold only one set of
                        // coefficients.
                        if (strXPowered.Length == 0)
                        {
                            strXPowered = mcOperand.power_Str;

                            mcElement = mcOperand.X_elements?.Find(x => x.isOfPower(2));
                            // A missing x^2 term throws, while a missing x term or constant
                            // defaults to "0".
                            if (mcElement == null)
                                throw new Exception("In der Integrationsgruppe sqrt(ax^2+bx+c) konnte das Element a nicht gefunden werden!\r\n\r\n" + "Operand = [" + mcOperand.getOperand() + "]");
                            mcSymbol = new MCIntTableSymbol("a", mcElement.coeffStr);
                            symbolList.Add(mcSymbol);
                            mcElement = mcOperand.X_elements?.Find(x => x.isOfPower(1));
                            if (mcElement == null) // evtl. nur konstanter Ausdruck
                                mcSymbol = new MCIntTableSymbol("b", "0");
                            else
                                mcSymbol = new MCIntTableSymbol("b", mcElement.coeffStr);
                            symbolList.Add(mcSymbol);
                            mcElement = mcOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcElement == null) // evtl. nur powered Ausdruck => Integral sqrt(a*x^2)
                                mcSymbol = new MCIntTableSymbol("c", "0");
                            else
                                mcSymbol = new MCIntTableSymbol("c", mcElement.coeffStr);
                            symbolList.Add(mcSymbol);

                            // Symbole für das weitere Suchen ermitteln rsp. für die delta-Ermittlung
                            mcSymbol = new MCIntTableSymbol("delta", "4*a*c-sqr(b)", true);
                            // delta and k are stored as formulas in a, b and c rather than
                            // numbers; isValid_k_Nr245To248And254 evaluates delta later through
                            // mcExpressionEval.
                            symbolList.Add(mcSymbol);
                            mcSymbol = new MCIntTableSymbol("k", "4*a/(4*a*c-sqr(b))", true);
                            symbolList.Add(mcSymbol);
                        }
                        else
                        {
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form sqrt(a*x^2+b*x+c) und kann nicht integriert werden!";
                            return null;
                        }
                        continue;
                    }
                    // Both the plain and the _Coll polynomial groups feed the same symbols f, g
                    // and h, again only for the first such operand.
                    if(mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAx2pBxpC || mcOperand.groupId == MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll)
                    {
                        if (strAx2pBxpC.Length == 0)
                        {
                            strAx2pBxpC = mcOperand.power_Str;

                            mcElement = mcOperand.X_elements?.Find(x => x.isOfPower(2));
                            if (mcElement == null)
                                throw new Exception("In der Integrationsgruppe fx^2+g konnte das Element f nicht gefunden werden!\r\n\r\n" + "Operand = [" + mcOperand.getOperand() + "]");
                            mcSymbol = new MCIntTableSymbol("f", mcElement.coeffStr);
                            symbolList.Add(mcSymbol);
                            mcElement = mcOperand.X_elements?.Find(x => x.isOfPower(1));
                            if (mcElement == null) // evtl. nur konstanter Ausdruck
                                mcSymbol = new MCIntTableSymbol("g", "0");
                            else
                                mcSymbol = new MCIntTableSymbol("g", mcElement.coeffStr);
                            symbolList.Add(mcSymbol);
                            mcElement = mcOperand.X_elements?.Find(x => x.isOfPower(0));
                            if (mcElement == null) // evtl. nur powered Ausdruck => Integral sqrt(f*x^2)
                                mcSymbol = new MCIntTableSymbol("h", "0");
                            else
                                mcSymbol = new MCIntTableSymbol("h", mcElement.coeffStr);
                            symbolList.Add(mcSymbol);
                        }
                        else
                        {
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form (a*x^2+b*x+c) und kann nicht integriert werden!";
                            return null;
                        }
                        continue;
                    }
                    // Any operand that is neither a power of x nor one of the quadratic groups
                    // stops solve with null.
                    errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                                "Hier in der Integrationsgruppe sqrt(ax^2+bx+c) ist ein unbekannter Operand aufgetreten!\r\n\r\n" + "Operand = [" + mcOperand.getOperand() + "]";
                    return null;
                }

                // These three symbols are added after the loop so they exist for every pattern. nX
                // holds the sqrt operand's power string and is empty if there was none.
                mcSymbol = new MCIntTableSymbol("nX", strXPowered); // der x^n-Ausdruck
                symbolList.Add(mcSymbol);
                mcSymbol = new MCIntTableSymbol("X", "a*sqr(x)+b*x+c", true); // der Term im Integral unter der SquareRoot
                symbolList.Add(mcSymbol);
                mcSymbol = new MCIntTableSymbol("x", t);
                symbolList.Add(mcSymbol);

                // Both run after every symbol has been added and before any pattern is tried.
                renderSymbolList();
                createLocalSymbolList();

                // alle Integrationsmuster durchprüfen
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    // When a polynomial operand was seen, only two-part XY patterns are tried.
                    // Otherwise only X patterns are tried, and only if a sqrt operand was seen;
                    // with neither, no pattern is tried and null is returned. The list order
                    // decides the winner, because the loop stops at the first hit that passes its
                    // check.
                    if (strAx2pBxpC.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY && (mcPattern as MCIntPattern_XY).isHit(strA, strXPowered, strAx2pBxpC))
                    {
                        // vorhandene, unzulässige Operanden prüfen
                        if (checkValidFcts(mcPattern, ref errorText))
                        {
                            result = new MCIntResult(mcPattern);
                            break;
                        }
                    }
                    else if(strAx2pBxpC.Length == 0 && strXPowered.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX && (mcPattern as MCIntPattern_X).isHit(strA, strXPowered))
                    {
                        // vorhandene, unzulässige Operanden prüfen
                        if (checkValidFcts(mcPattern, ref errorText))
                        {
                            result = new MCIntResult(mcPattern);
                            break;
                        }
                    }
                }

                if(result != null)
                {
                    // Poles are attached before substituteSymbols runs on the result.
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                // This is the same group id that solve tests to recognise the sqrt operand.
                return MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC;
            }
        }
    }
}
