/*
 * Matches integrands built from sin(ax) and cos(ax) against table patterns, and for a second group
 * restricts and annotates tan-style table integrals. For the sin/cos group, solve walks each
 * operand of the integration part and sorts it as a standalone sin, a standalone cos, a reciprocal
 * sum in a denominator, or a rejection. Along the way it records coefficients such as a, b, c and
 * g and their square roots in the shared symbolList, and collects four power strings. Those powers
 * pick the first MCSINCOS pattern that matches and passes its validity checks; poles are then
 * attached and symbols substituted. For the tan group, a static constructor filters the global
 * table once, instance delegates check numeric conditions on b, c, n and related symbols, and
 * attachPoles picks pole entries by pattern number and solution number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace SelvaVel
{
	public partial class MCExpressionIntegration : MCExpression
	{
        /* * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * 
         * 
         *  MCIntGroupMCSinAxCosAx
         * 
         * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * */
        private partial class MCIntGroupMCSinAxCosAx : MCIntGroup
        {
            /// <summary>
            /// Returns the matched table result, or null. Every rejection inside the operand loop
            /// sets errorText before returning null. A coefficient that is not a real scalar throws
            /// instead. Operands are processed in order and each one can add entries to symbolList,
            /// so an early return leaves the entries added so far in place.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                // Power strings gathered over the loop: mcA for a standalone sin, mcB for a
                // standalone cos, mcC for the sin term inside a denominator sum and mcD for the
                // cos term there. An empty string means no such term has been seen yet, which is
                // how duplicates are detected. After the loop, any that are still empty become "0"
                // before matching.
                string mcA = string.Empty;
                string mcB = string.Empty;
                string mcC = string.Empty;
                string mcD = string.Empty;

                // Stays null unless a pattern both matches and passes checkValidFcts.
                MCIntResult mcIntResult = null;
                // Evaluator over T that turns coefficient strings into numbers, so the sign of c
                // or g can be read before its square root is formed.
                MCExpressionEval tIntVarExpressionEval = new MCExpressionEval(T);
                MCFctPolynomialElement mcIntElement;
                // Reused as scratch for every symbol created below; its value carries no meaning
                // from one use to the next.
                MCIntTableSymbol      mcTableElementA;

                // Cleared up front, so the caller sees empty text unless a rejection or a failed
                // check writes to it.
                errorText = string.Empty;

                // Each operand is classified by its groupId. Any operand outside the three sin/cos
                // groups ends solve with an error, so a mixed integrand never reaches pattern
                // matching.
                foreach (var x in mcIntPart.fx)
                {
                    // A bare power of x beside the trig factors has no pattern in this group, so
                    // the whole integral is refused before anything is recorded for this operand.
                    if (x.is_xPowered())
                    {
                        errorText = "Das Integral der Gruppe sin(ax)cos(ax) enthält zusätzliche Ausdrücke mit x bzw. pow(x,n) und kann nicht integriert werden!";
                        return null;
                    }
                    if (x.groupId == MCIntPattern.MCIntGroupId.MCSinAx)
                    {
                        // The operand text is parsed as a polynomial in sin over the variable t.
                        // The element count then separates a lone a*sin(ax) factor (one element)
                        // from a sum of a sin term and a constant (two elements).
                        MCFctPolynom tIntVarFctPolynom = new MCFctPolynom(T, x.X_Str, "sin", t);
                        if (tIntVarFctPolynom.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> elements = tIntVarFctPolynom.elements;

                            if (elements.Count == 1) //  a*sin(ax)
                            {
                                // A second standalone sin factor is refused rather than merged,
                                // because mcA can hold only one power.
                                if (mcA.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe sin(ax)cos(ax) wurden mehrere alleinstehende sin()-Terme erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }
                                // The operand's own exponent is stored and later becomes the
                                // symbol n; for sin(ax)^3 this is "3".
                                mcA = x.power_Str;
                                mcIntElement = elements[0];
                                // The first sin or cos term seen fixes the argument symbol "a",
                                // and later terms are checked against it.
                                MCIntTableSymbol mcIntTableSymbol_a = symbolList.Find(x0 => (string.Compare(x0.mcFct.name, "a") == 0));
                                if (mcIntTableSymbol_a == null) // die 'x'-Variable ist noch nicht in der MCExpressionIntegration-Liste der zu berechnenden Symbole vorhanden
                                {
                                    mcTableElementA = new MCIntTableSymbol("a", mcIntElement.arg_a);
                                    symbolList.Add(mcTableElementA);
                                }
                                else
                                {
                                    // When this argument differs from the stored one, the mismatch
                                    // is tolerated only if an "f" symbol exists, and only a
                                    // standalone cos factor adds "f". In that case "a" is
                                    // overwritten with this sin argument, and a and f are compared
                                    // again after the loop through isF_a_Equal.
                                    if (!mcIntElement.hasArg(mcIntTableSymbol_a.mcFct.fctStr))
                                    {
                                        MCIntTableSymbol mcIntTableSymbol_f = symbolList.Find(xf1 => (string.Compare(xf1.mcFct.name, "f") == 0));
                                        if (mcIntTableSymbol_f != null)
                                        {
                                            mcIntTableSymbol_a.mcFct.fctStr = mcIntElement.arg_a;
                                        }
                                        else
                                        {
                                            errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:";
                                            errorText += "\r\n";
                                            errorText += "1. a = [" + mcIntTableSymbol_a.mcFct.fctStr + "]" + "\r\n";
                                            errorText += "2. a = [" + mcIntElement.arg_a + "]";
                                            return null;
                                        }
                                    }
                                }
                            }
                            else if (elements.Count == 2) //  a*sin(ax) + b
                            {
                                // A sin sum is accepted only as a plain reciprocal with power
                                // "-1". For example, 1/(b + c*sin(ax)) passes but its square does
                                // not.
                                if (string.Compare(x.power_Str, "-1") != 0)
                                {
                                    errorText =
                                        "Das Integral der Gruppe sin(ax)cos(ax) enthält eine Summe mit sin()-Termen, " +
                                        "die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden!" +
                                        " (solche Patterns gibt es hier nicht!)" + "\r\n[" + x.getOperand() + "]";
                                    return null;
                                }
                                // The constant term is the element of power 0. It may be absent,
                                // in which case b is taken as "0".
                                mcIntElement = elements.Find(element => element.isOfPower(0));
                                MCIntTableSymbol mcIntTableSymbolB = symbolList.Find(x0 => (string.Compare(x0.mcFct.name, "b") == 0));
                                if (mcIntTableSymbolB == null) //  statt b => 0 setzen
                                {
                                    // When b is absent, this sum's constant (or "0" if it has
                                    // none) becomes b, so the first sum seen fixes b for any later
                                    // sum.
                                    mcTableElementA = new MCIntTableSymbol("b", mcIntElement == null ? "0" : mcIntElement.coeffStr );
                                    symbolList.Add(mcTableElementA);
                                }
                                else
                                {
                                    // When b already exists, a later sum with no constant counts
                                    // as b = "0" and is compared against the existing b.
                                    if (mcIntElement == null ? string.Compare(mcIntTableSymbolB.mcFct.fctStr, "0") != 0 : !mcIntElement.hasCoefficient(mcIntTableSymbolB.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene konstante Summanden b aufgetreten!:";
                                        errorText += "\r\n";
                                        errorText += "1. b = [" + mcIntTableSymbolB.mcFct.fctStr + "]" + "\r\n";
                                        errorText += "2. b = [" + (mcIntElement == null ? "0" : mcIntElement.coeffStr) + "]";
                                        return null;
                                    }
                                }

                                // elements[0] is taken as the sin term here, and its coefficient
                                // becomes c.
                                mcIntElement = elements[0];
                                mcTableElementA = new MCIntTableSymbol("c", mcIntElement.coeffStr);
                                symbolList.Add(mcTableElementA);
                                // c must evaluate to a real number because its sign decides how cs
                                // is built. A non-real result throws instead of setting errorText.
                                MCSymTab eSymTab = tIntVarExpressionEval.eval(mcIntElement.coeffStr, 0);
                                if (!eSymTab.isRealScalar())
                                {
                                    Debug.Assert(false);
                                    throw new Exception("Bei der Integration konnte der Koeffizient 'c' nicht als reeller Skalar berechnet werden!");
                                }
                                string mcCvalueStr;
                                // For a negative c, the preceding-minus operation negates the
                                // coefficient string, so cs has the value of the square root of
                                // |c|. For example, c = -4 and c = 4 both give cs with value 2.
                                if (eSymTab.mcScalar.d_value < 0)
                                {
                                    MCExprSymbolicOp string_op_pre = MCExprSymbolicOp.MCOP_PRECEDING_MINUS;
                                    doOperation(out mcCvalueStr, string_op_pre, mcIntElement.coeffStr, null);
                                }
                                else
                                {
                                    mcCvalueStr = mcIntElement.coeffStr;
                                }
                                // cs is stored as an expression string, not a number; only the
                                // sign of c was evaluated.
                                mcTableElementA = new MCIntTableSymbol("cs", "sqrt(" + mcCvalueStr + ")");
                                symbolList.Add(mcTableElementA);

                                // mcC is also the flag showing that a sin term inside a sum was
                                // already recorded, either here or in the combined-sum branch
                                // below.
                                if (mcC.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe sin(ax)cos(ax) wurden mehrere sin()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }
                                // powerStr is the power of sin inside the sum, not the operand's
                                // own power of -1.
                                mcC = mcIntElement.powerStr;
                                MCIntTableSymbol mcIntTableSymbol_a = symbolList.Find(x0 => (string.Compare(x0.mcFct.name, "a") == 0));
                                if (mcIntTableSymbol_a == null) // die 'x'-Variable ist noch nicht in der MCExpressionIntegration-Liste der zu berechnenden Symbole vorhanden
                                {
                                    mcTableElementA = new MCIntTableSymbol("a", mcIntElement.arg_a);
                                    symbolList.Add(mcTableElementA);
                                }
                                else
                                {
                                    // Unlike the standalone sin case, a differing argument here is
                                    // always an error, with no fallback through f.
                                    if (!mcIntElement.hasArg(mcIntTableSymbol_a.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:";
                                        errorText += "\r\n";
                                        errorText += "1. a = [" + mcIntTableSymbol_a.mcFct.fctStr + "]" + "\r\n";
                                        errorText += "2. a = [" + mcIntElement.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                // Three or more elements cannot be mapped onto the single c/cs
                                // slot and end solve.
                                errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit sin(a*x) und kann nicht integriert werden!";
                                return null;
                            }


                        }
                        else
                        {
                            // The operand was grouped as sin but did not parse as a polynomial in
                            // sin over t.
                            errorText = "Das Integral enthält unerwartete, nicht erkennbare Ausdrücke mit sin(a*x) und kann nicht integriert werden!";
                            return null;
                        }

                    }
                    else if (x.groupId == MCIntPattern.MCIntGroupId.MCCosAx)
                    {
                        // Mirrors the sin branch with cos, filling mcB, g, gs and mcD instead of
                        // mcA, c, cs and mcC.
                        MCFctPolynom tIntVarFctPolynom = new MCFctPolynom(T, x.X_Str, "cos", t);
                        if (tIntVarFctPolynom.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> elements = tIntVarFctPolynom.elements;

                            if (elements.Count == 1) //  a*cos(ax)
                            {
                                // Only one standalone cos factor is allowed, because mcB holds a
                                // single power that later becomes m.
                                if (mcB.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe sin(ax)cos(ax) wurden mehrere alleinstehende cos()-Terme erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }
                                mcB = x.power_Str;
                                mcIntElement = elements[0];
                                // Here "a" is only created when missing and is never compared. The
                                // cos argument goes into "f" instead, so the post-loop check can
                                // decide whether both arguments agree.
                                MCIntTableSymbol mcIntTableSymbol_a = symbolList.Find(x0 => (string.Compare(x0.mcFct.name, "a") == 0));
                                if (mcIntTableSymbol_a == null) // die 'x'-Variable ist noch nicht in der MCExpressionIntegration-Liste der zu berechnenden Symbole vorhanden
                                {
                                    mcTableElementA = new MCIntTableSymbol("a", mcIntElement.arg_a);
                                    symbolList.Add(mcTableElementA);
                                }
                                // Adding "f" for a standalone cos is what lets a later standalone
                                // sin with a different argument overwrite "a" instead of failing.
                                mcTableElementA = new MCIntTableSymbol("f", mcIntElement.arg_a);
                                symbolList.Add(mcTableElementA);
                            }
                            else if (elements.Count == 2) //  a*cos(x) + b
                            {
                                // The same reciprocal-only rule as for the sin sum applies: a cos
                                // sum must carry power "-1".
                                if (string.Compare(x.power_Str, "-1") != 0)
                                {
                                    errorText =
                                        "Das Integral der Gruppe sin(ax)cos(ax) enthält eine Summe mit cos()-Termen, " +
                                        "die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden!" +
                                        " (solche Patterns gibt es hier nicht!)" + "\r\n[" + x.getOperand() + "]";
                                    return null;
                                }
                                mcIntElement = elements.Find(element => element.isOfPower(0));
                                // If b was already set by a sin sum or the combined branch, this
                                // sum's constant must agree with it. A sum with no constant counts
                                // as "0".
                                MCIntTableSymbol mcIntTableSymbolB = symbolList.Find(xh => (string.Compare(xh.mcFct.name, "b") == 0));
                                if (mcIntTableSymbolB == null) //  statt b => 0 setzen
                                {
                                    mcTableElementA = new MCIntTableSymbol("b", mcIntElement == null ? "0" : mcIntElement.coeffStr);
                                    symbolList.Add(mcTableElementA);
                                }
                                else
                                {
                                    if (mcIntElement == null ? string.Compare(mcIntTableSymbolB.mcFct.fctStr, "0") != 0 : !mcIntElement.hasCoefficient(mcIntTableSymbolB.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene konstante Summanden b aufgetreten!:";
                                        errorText += "\r\n";
                                        errorText += "1. b = [" + mcIntTableSymbolB.mcFct.fctStr + "]" + "\r\n";
                                        errorText += "2. b = [" + (mcIntElement == null ? "0" : mcIntElement.coeffStr) + "]";
                                        return null;
                                    }
                                }

                                // elements[0] is taken as the cos term, and its coefficient
                                // becomes g.
                                mcIntElement = elements[0];
                                mcTableElementA = new MCIntTableSymbol("g", mcIntElement.coeffStr);
                                symbolList.Add(mcTableElementA);
                                MCSymTab eSymTab = tIntVarExpressionEval.eval(mcIntElement.coeffStr, 0);
                                if (!eSymTab.isRealScalar())
                                {
                                    Debug.Assert(false);
                                    throw new Exception("Bei der Integration konnte der Koeffizient 'g' nicht als reeller Skalar berechnet werden!");
                                }
                                string mcGvalueStr;
                                // A negative g is negated before the root is taken, so gs has the
                                // value of the square root of |g|; g = -9 gives gs with value 3.
                                if (eSymTab.mcScalar.d_value < 0)
                                {
                                    MCExprSymbolicOp string_op_pre = MCExprSymbolicOp.MCOP_PRECEDING_MINUS;
                                    doOperation(out mcGvalueStr, string_op_pre, mcIntElement.coeffStr, null);
                                }
                                else
                                {
                                    mcGvalueStr = mcIntElement.coeffStr;
                                }
                                mcTableElementA = new MCIntTableSymbol("gs", "sqrt(" + mcGvalueStr + ")");
                                symbolList.Add(mcTableElementA);

                                // mcD marks that a cos term inside a sum has already been
                                // recorded, either here or in the combined-sum branch.
                                if (mcD.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe sin(ax)cos(ax) wurden mehrere cos()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }
                                mcD = mcIntElement.powerStr;
                                // A differing argument is an error here, whether the stored "a"
                                // came from a sin or a cos term.
                                MCIntTableSymbol mcIntTableSymbol_a = symbolList.Find(xa1 => (string.Compare(xa1.mcFct.name, "a") == 0));
                                if (mcIntTableSymbol_a == null) // die 'x'-Variable ist noch nicht in der MCExpressionIntegration-Liste der zu berechnenden Symbole vorhanden
                                {
                                    mcTableElementA = new MCIntTableSymbol("a", mcIntElement.arg_a);
                                    symbolList.Add(mcTableElementA);
                                }
                                else
                                {
                                    if (!mcIntElement.hasArg(mcIntTableSymbol_a.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:";
                                        errorText += "\r\n";
                                        errorText += "1. a = [" + mcIntTableSymbol_a.mcFct.fctStr + "]" + "\r\n";
                                        errorText += "2. a = [" + mcIntElement.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit cos(a*x) und kann nicht integriert werden!";
                                return null;
                            }
                        }
                        else
                        {
                            errorText = "Das Integral enthält unerwartete, nicht erkennbare Ausdrücke mit cos(a*x) und kann nicht integriert werden!";
                            return null;
                        }

                    }
                    else if (x.groupId == MCIntPattern.MCIntGroupId.MCSinAxCosAx)
                    {
                        //   ((a*cos(x*pi))/pow((a*cos(x*pi)),2) + pow((c*sin(x*pi)),2))/(1/2*((a*cos(x*pi))/pow((b-(a*cos(x*pi))),2) + (c*sin((x*pi)))/pow((b-(c*sin((x*pi)))),2))*int_md(x;42;1;))
                        //=> (cos(x*pi))/(cos(x*pi)^2+sin(x*pi)^2) / ((1/(2*pi))*((cos(x*pi))/(1-cos(x*pi))^2+sin(x*pi)/(1-sin(x*pi))^2))
                        MCExpressionIntegration.MCIntegrationTerm intTerm = T.getTermTypeData(x.X_Str, t);
                        // T.getTermTypeData decomposes the operand, and only a SUM term is handled
                        // here. Anything else, such as a product, is refused with the operand
                        // shown.
                        if (intTerm.getTermType() != MCIntegrationTermType.SUM)
                        {
                            errorText = "Das Integral der Gruppe sin(ax)cos(ax) enthält einen nicht verarbeitbaren Ausdruck und kann nicht integriert werden!" + "\r\n[" + x.getOperand() + "]";
                            return null;
                        }
                        //  hinreichende Prüfung auf Typ power==-1 ist:  if (intTerm.getTermType() == MCIntegrationTermType.SUM) 
                        if (string.Compare(x.power_Str, "-1") != 0)
                        {
                            errorText =
                                "Das Integral der Gruppe sin(ax)cos(ax) enthält eine Summe von sin()- und cos()-Termen, " +
                                "die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden!" +
                                " (solche Patterns gibt es hier nicht!)" + "\r\n[" + x.getOperand() + "]";
                            return null;
                        }
                        // A sum flagged negative is treated as an internal error and refused.
                        if (intTerm.negative)
                        {
                            errorText = "Interner Fehler!" + "\r\n" + "Das Integral der Gruppe sin(ax)cos(ax) enthält eine Summe mit 'negative' Qualifier!" + "\r\n" + "Unerwarteter Fehler, der nur in der Test-Version angezeigt wird!" + "[" + x.getOperand() + "]";
                            return null;
                        }

                        string sumStr;
                        // The cast is valid only because the SUM check above has passed.
                        var sumList = ((MCIntegrationTermSum)intTerm).sumList;
                        // Each summand is rebuilt as one string and tried first as a sin
                        // polynomial, then as a cos polynomial only if the sin parse fails. A
                        // summand that is neither ends solve.
                        foreach (var sumOperand in sumList)
                        {
                            if (sumOperand.hasDenominator())
                            {
                                // Numerator and denominator are joined into one division, so the
                                // polynomial parse sees the summand's whole coefficient.
                                MCExpression.doOperation(out sumStr, MCExprSymbolicOp.MCOP_DIV, sumOperand.numerator, sumOperand.denominator);
                            }
                            else
                            {
                                sumStr = sumOperand.numerator;
                            }
                            // Both parsers are built up front, but the cos one is consulted only
                            // when the sin parse fails.
                            MCFctPolynom mcSinPolynom = new MCFctPolynom(T, sumStr, "sin", t);
                            MCFctPolynom mcCosPolynom = new MCFctPolynom(T, sumStr, "cos", t);
                            if (mcSinPolynom.isFctPolynom(true))
                            {
                                List<MCFctPolynomialElement> elements = mcSinPolynom.elements;
                                if (elements.Count == 1)
                                {
                                    mcIntElement = elements[0];
                                    // A power-0 element is the constant part of the sum and is
                                    // handled as b rather than as a sin coefficient.
                                    if (mcIntElement.isOfPower(0))  //  b > 0
                                    {
                                        // statt b => 0 setzen
                                        MCIntTableSymbol mcIntTableSymbolB = symbolList.Find(xb1 => (string.Compare(xb1.mcFct.name, "b") == 0));
                                        if (mcIntTableSymbolB == null) //  statt b => 0 setzen
                                        {
                                            mcTableElementA = new MCIntTableSymbol("b", mcIntElement.coeffStr);
                                            symbolList.Add(mcTableElementA);
                                        }
                                        else
                                        {
                                            // Unlike the separate sin-sum and cos-sum branches, a
                                            // second constant summand here is added symbolically
                                            // to the existing b instead of being rejected; two
                                            // constants b1 and b2 leave b as their sum.
                                            MCExpression.doOperation(out mcIntTableSymbolB.mcFct.fctStr, MCExprSymbolicOp.MCOP_PLUS, mcIntTableSymbolB.mcFct.fctStr, mcIntElement.coeffStr);
                                            // mcIntTableSymbolB.mcFct.fctStr; ist 2x mcIntElement.coeffStr oder evtl ein algebraischer Ausdruck, der mcIntElement.coeffStr bereits enthält.
                                        }
                                    }
                                    else
                                    {
                                        // A non-constant single sin element supplies c and cs
                                        // exactly as in the standalone sin-sum branch.
                                        mcTableElementA = new MCIntTableSymbol("c", mcIntElement.coeffStr);
                                        symbolList.Add(mcTableElementA);
                                        MCSymTab eSymTab = tIntVarExpressionEval.eval(mcIntElement.coeffStr, 0);
                                        if (!eSymTab.isRealScalar())
                                        {
                                            Debug.Assert(false);
                                            throw new Exception("Bei der Integration konnte der Koeffizient 'c' nicht als reeller Skalar berechnet werden!");
                                        }
                                        string mcCvalueStr;
                                        if (eSymTab.mcScalar.d_value < 0)
                                        {
                                            MCExprSymbolicOp string_op_pre = MCExprSymbolicOp.MCOP_PRECEDING_MINUS;
                                            doOperation(out mcCvalueStr, string_op_pre, mcIntElement.coeffStr, null);
                                        }
                                        else
                                        {
                                            mcCvalueStr = mcIntElement.coeffStr;
                                        }
                                        mcTableElementA = new MCIntTableSymbol("cs", "sqrt(" + mcCvalueStr + ")");
                                        symbolList.Add(mcTableElementA);

                                        // Only one sin term may appear in denominator sums across
                                        // all operands.
                                        if (mcC.Length > 0)
                                        {
                                            errorText = "In der Integrationsgruppe sin(ax)cos(ax) wurden mehrere sin()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                            return null;
                                        }
                                        // The sin term's own power inside the sum becomes mcC,
                                        // which is later passed to isHit.
                                        mcC = mcIntElement.powerStr;
                                        MCIntTableSymbol mcIntTableSymbol_a = symbolList.Find(xa2 => (string.Compare(xa2.mcFct.name, "a") == 0));
                                        if (mcIntTableSymbol_a == null) // die 'x'-Variable ist noch nicht in der MCExpressionIntegration-Liste der zu berechnenden Symbole vorhanden
                                        {
                                            mcTableElementA = new MCIntTableSymbol("a", mcIntElement.arg_a);
                                            symbolList.Add(mcTableElementA);
                                        }
                                        else
                                        {
                                            // The argument must match the stored "a"; no branch
                                            // that handles sums falls back through f.
                                            if (!mcIntElement.hasArg(mcIntTableSymbol_a.mcFct.fctStr))
                                            {
                                                errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:";
                                                errorText += "\r\n";
                                                errorText += "1. a = [" + mcIntTableSymbol_a.mcFct.fctStr + "]" + "\r\n";
                                                errorText += "2. a = [" + mcIntElement.arg_a + "]";
                                                return null;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // More than one sin element in one summand has no handling
                                    // here and ends solve, with the element count in the message.
                                    errorText =
                                        "Es ist bei der Integration in der sin(ax)*cos(ax)-Gruppe eine nicht verarbeitbare Anzahl [" + elements.Count.ToString() + "] von sin()-Ausdrücken ermittelt worden!";
                                    return null;
                                }


                            }
                            else if(mcCosPolynom.isFctPolynom(true))
                            {
                                List<MCFctPolynomialElement> elements = mcCosPolynom.elements;
                                if (elements.Count == 1)
                                {
                                    mcIntElement = elements[0];
                                    // Unlike the sin branch, no power-0 test is made here; the
                                    // single cos element is always treated as the g term.
                                    mcTableElementA = new MCIntTableSymbol("g", mcIntElement.coeffStr);
                                    symbolList.Add(mcTableElementA);
                                    MCSymTab eSymTab = tIntVarExpressionEval.eval(mcIntElement.coeffStr, 0);
                                    if (!eSymTab.isRealScalar())
                                    {
                                        Debug.Assert(false);
                                        throw new Exception("Bei der Integration konnte der Koeffizient 'g' nicht als reeller Skalar berechnet werden!");
                                    }
                                    string mcGvalueStr;
                                    if (eSymTab.mcScalar.d_value < 0)
                                    {
                                        MCExprSymbolicOp string_op_pre = MCExprSymbolicOp.MCOP_PRECEDING_MINUS;
                                        doOperation(out mcGvalueStr, string_op_pre, mcIntElement.coeffStr, null);
                                    }
                                    else
                                    {
                                        mcGvalueStr = mcIntElement.coeffStr;
                                    }
                                    mcTableElementA = new MCIntTableSymbol("gs", "sqrt(" + mcGvalueStr + ")");
                                    symbolList.Add(mcTableElementA);
                                    // mcD guards against a second cos term in the denominator
                                    // sums.
                                    if (mcD.Length > 0)
                                    {
                                        errorText = "In der Integrationsgruppe sin(ax)cos(ax) wurden mehrere cos()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                        return null;
                                    }
                                    mcD = mcIntElement.powerStr;
                                    MCIntTableSymbol mcIntTableSymbol_a = symbolList.Find(xa3 => (string.Compare(xa3.mcFct.name, "a") == 0));
                                    if (mcIntTableSymbol_a == null) // die 'x'-Variable ist noch nicht in der MCExpressionIntegration-Liste der zu berechnenden Symbole vorhanden
                                    {
                                        mcTableElementA = new MCIntTableSymbol("a", mcIntElement.arg_a);
                                        symbolList.Add(mcTableElementA);
                                    }
                                    else
                                    {
                                        if (!mcIntElement.hasArg(mcIntTableSymbol_a.mcFct.fctStr))
                                        {
                                            errorText = "In der Integrationsgruppe sin(ax)cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:";
                                            errorText += "\r\n";
                                            errorText += "1. a = [" + mcIntTableSymbol_a.mcFct.fctStr + "]" + "\r\n";
                                            errorText += "2. a = [" + mcIntElement.arg_a + "]";
                                            return null;
                                        }
                                    }
                                }
                                else
                                {
                                    errorText =
                                        "Es ist bei der Integration in der sin(ax)*cos(ax)-Gruppe eine nicht verarbeitbare Anzahl [" + elements.Count.ToString() + "] von cos()-Ausdrücken ermittelt worden!";
                                    return null;
                                }
                            }
                            else
                            {
                                // A summand that parses as neither a sin nor a cos polynomial is
                                // reported with its rebuilt string sumStr.
                                errorText =
                                    "In der Integrationsgruppe sin(ax)cos(ax) ist eine unbekannte Summe von sin() und/oder cos() aufgetreten!:";
                                errorText += "\r\n";
                                errorText += "sumStr = [" + sumStr + "]" + "\r\n";
                                return null;
                            }
                        }


                        
                    }
                    else
                    {
                        // An operand whose groupId belongs to none of the three sin/cos groups
                        // ends up here.
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.";
                        errorText += "\r\n";
                        errorText += "Hier in der Integrationsgruppe sin(ax)cos(ax) ist ein unbekannter Operand aufgetreten!";
                        errorText += "\r\n\r\n";
                        errorText += "Operand = [" + x.getOperand() + "]";
                        return null;
                    }

                }

                // Defaulting unseen powers to "0" gives isHit four concrete strings. For example,
                // an integrand that is only a reciprocal sum of a constant, c*sin(ax) and
                // g*cos(ax) leaves mcA and mcB as "0", while mcC and mcD hold the powers of sin
                // and cos inside the sum.
                if (mcA.Length == 0)
                {
                    mcA = "0";
                }
                if (mcB.Length == 0)
                {
                    mcB = "0";
                }
                if (mcC.Length == 0)
                {
                    mcC = "0";
                }
                if (mcD.Length == 0)
                {
                    mcD = "0";
                }

                // theta is added only when both g and c exist, that is, when a cos term and a sin
                // term each appeared inside a sum. With g = 3 and c = 4 it evaluates to
                // atan(0.75), about 0.6435 rad.
                MCIntTableSymbol tySymbol = symbolList.Find(x0 => (string.Compare(x0.mcFct.name, "g") == 0));
                if (tySymbol != null)
                {
                    MCIntTableSymbol cSymbol = symbolList.Find(x0 => (string.Compare(x0.mcFct.name, "c") == 0));
                    if (cSymbol != null)
                    {
                        mcTableElementA = new MCIntTableSymbol("theta", "atan(g/c)", true);
                        symbolList.Add(mcTableElementA);
                    }
                }

                // n and m carry the standalone sin and cos powers, and "x" maps to the integration
                // variable t. They are added after the loop, so they exist, "0" included, when
                // patterns are tested.
                mcTableElementA = new MCIntTableSymbol("n", mcA); //  sin()
                symbolList.Add(mcTableElementA);
                mcTableElementA = new MCIntTableSymbol("m", mcB); //  cos() 
                symbolList.Add(mcTableElementA);
                mcTableElementA = new MCIntTableSymbol("x", t);
                symbolList.Add(mcTableElementA);

                // isF_a_Equal stays true unless both a standalone cos (f) and an argument a exist.
                // In that case the plausibility checker decides whether their two expressions are
                // mathematically equal.
                MCIntTableSymbol fSymbol = symbolList.Find(xf2 => (string.Compare(xf2.mcFct.name, "f") == 0));
                MCIntTableSymbol aSymbol = symbolList.Find(xa4 => (string.Compare(xa4.mcFct.name, "a") == 0));
                bool isF_a_Equal = true;
                if (fSymbol != null && aSymbol != null)
                {
                    MCExpressionPlausibility expressionPlausibility = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                    isF_a_Equal = expressionPlausibility.isEqualMathExpression(aSymbol.mcFct.fctStr, fSymbol.mcFct.fctStr);
                }
                // Both calls run after all symbols are in symbolList and before any pattern is
                // tested.
                renderSymbolList();
                this.createLocalSymbolList();

                // Patterns are tried in list order, patterns of other types are skipped, and the
                // first one that matches and passes checkValidFcts ends the search.
                foreach (var intPattern in mcIntPatternList)
                {
                    if (intPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCSINCOS)
                    {
                        // Operator precedence makes this isHit(...) && ((mcBrIntNr == 408) |
                        // isF_a_Equal). The powers must hit; then pattern 408 is accepted even
                        // when a and f differ, while every other pattern needs isF_a_Equal.
                        if (((MCIntPattern_SinCos)intPattern).isHit(mcA, mcB, mcC, mcD ) && intPattern.mcBrIntNr == 408 | isF_a_Equal)
                        {
                            if (checkValidFcts(intPattern, ref errorText))
                            {
                                // The result wraps the matched pattern, and poles and symbols are
                                // applied to it afterwards.
                                mcIntResult = new MCIntResult(intPattern);
                                break;
                            }
                        }
                    }
                }
                if(mcIntResult != null)
                {
                    // Poles are attached before substituteSymbols runs, and both steps are skipped
                    // when nothing matched.
                    this.attachPoles(mcIntResult);
                    this.substituteSymbols(mcIntResult);
                }
                return mcIntResult;
            }

            /// <summary>
            /// Reports MCSinAxCosAx, the same id that routes operands into the combined-sum branch
            /// of solve.
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCSinAxCosAx;
            }


        }


        /* * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * 
         * 
         * 
         *  MCIntGroupMCTanAx
         * 
         * 
         * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * */
        private partial class MCIntGroupMCTanAx : MCIntGroup
        {

            /// <summary>
            /// Shared by every MCIntGroupMCTanAx instance and filled once by the static
            /// constructor. The isValidFctIndex values set there are written onto the pattern
            /// objects taken from mcIntegrationTable itself.
            /// </summary>
            private static List<MCIntPattern> mcIntPatternList;
            /// <summary>
            /// Keeps the table entries of group MCTanAx in table order and attaches check indices
            /// to selected pattern numbers.
            /// </summary>
            static MCIntGroupMCTanAx()
            {

                mcIntPatternList = new List<MCIntPattern>();

                foreach (var mcIntPattern in mcIntegrationTable)
                {
                    if (mcIntPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCTanAx)
                    {
                        // The indices line up with the isValidFcts array set in the constructor: 0
                        // is isValidBC, 1 is isValidPowered_n and 2 is isValidBCGs_ForSinCos. So
                        // 412 and 415 check n, 416 and 417 check b and c, and 394 and 396 check
                        // ty, bsc and csc. 413, 414 and unlisted numbers get no extra check here.
                        switch (mcIntPattern.mcBrIntNr)
                        {
                            case 412: //  {-y*pwow(cos(y*a+b),n+1) / ((a*n+a) * (csq*(1-n)))} {sin(y*a+b)*pwow(cos(y*a+b),n) / ((a*n) * (csq*(1-n)))} {((n-1)*int_br((ty;9;1;a;))+2) / ((a*n))}
                                mcIntPattern.isValidFctIndex = new int[] { 1 };
                                break; //  versteckt hinter 'int_br(314; ...)
                            case 413: //  { {- pwow(cos(y*a+b),n+1)*y/[(n+1)*csq]} } 
                                break; //  ist bereits gruppenweit OK, für das Integral selbst gibt es keine einschränkende Bedingungen in den Koeffizienten a,b
                            case 414: //  { ty; }
                                break; //  ist bereits gruppenweit OK, hier gibt es aber keine Integration !
                            case 415: //  { (y - sin(y*a+b)*pwow(cos(y*a+b),n+1)/(ty*(n+1)))/csq }_minus_3 {sin(y*a+b)*pow(cos(y*a+b),n)/((a*ty)*(1-n)) }_minus_2  {((n-1)*int_br((ty;9;1;a;))+2) / ((a*ty))}
                                mcIntPattern.isValidFctIndex = new int[] { 1 };
                                break;  //  versteckt hinter 'int_br(317; ...)'
                            //  versteckte Integrale:
                            case 416: //  { [-tym*y-cs*log(tym*cos(a*y+b))]/cs^2 }_plus_3 {[sin(y*a+b)*tym+cs]/(a*cs*cos(y*a+b))}_plus_2 {2/(a*cs) }
                                mcIntPattern.isValidFctIndex = new int[] { 0 }; //  versteckt hinter 'int_br(318; ...)'
                                break; //  alle Lösungen im Netz für den mcBrIntNr - 318 haben die Voraussetzung, dass n==1 und c==1 sein müssen (in 'y' wegen tan()-Symmetrie), sol 1 und sol 2 sind identitisch
                            case 417: //  { [-tym*y-cs*log(tym*cos(a*y+b))]/cs^2)_plus_3 {[sin(y*a+b)*tym+cs]/(a*cs*cos(y*a+b)) }_minus_2 {2/(a*cs)} 
                                mcIntPattern.isValidFctIndex = new int[] { 0 }; //  versteckt hinter 'int_br(319; ...)'
                                break;
                            case 394:
                                mcIntPattern.isValidFctIndex = new int[] { 2 };  //  versteckt hinter 'int_br(392; 2, fct; ...)'
                                break;
                            case 396:
                                mcIntPattern.isValidFctIndex = new int[] { 2 };  //  versteckt hinter 'int_br(394; 1, fct; ...)'
                                break;
                            default:
                                break;
                        }
                        // Every MCTanAx pattern is added, whether or not the switch gave it a
                        // check.
                        mcIntPatternList.Add(mcIntPattern);
                    }
                }
            }
            
            /// <summary>
            /// Validity check used for 416 and 417. b and c are evaluated numerically, with missing
            /// ones counting as 0, and compared exactly with 1 or -1 by solution number. Any other
            /// pattern number yields false with errorText set.
            /// </summary>
            private bool isValidBC(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;

                double bValue, cValue;
                MCSymTab eSymTab;
                // A missing b counts as 0.0, which fails every case below.
                MCIntTableSymbol bSymbol = symbolList.Find(setSymbol => (string.Compare(setSymbol.mcFct.name, "b") == 0));
                if (bSymbol == null)
                {
                    bValue = 0.0;
                }
                else
                {
                    eSymTab = mcExpressionEval.eval(bSymbol.mcFct.fctStr, 0);
                    if (!eSymTab.isRealScalar())
                    {
                        Debug.Assert(false);
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                    }
                    bValue = eSymTab.mcScalar.d_value;
                }

                MCIntTableSymbol cSymbol = symbolList.Find(setSymbol => (string.Compare(setSymbol.mcFct.name, "c") == 0));
                if (cSymbol == null)
                {
                    cValue = 0.0;
                }
                else
                {
                    eSymTab = mcExpressionEval.eval(cSymbol.mcFct.fctStr, 0);
                    if (!eSymTab.isRealScalar())
                    {
                        Debug.Assert(false);
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    cValue = eSymTab.mcScalar.d_value;
                }


                // Solution 0 needs b = 1 and c = 1, and any other solution needs b = -1 and c = 1.
                // For example, b = 1 and c = 1 with solutionNr 1 is refused.
                switch (mcPattern.mcBrIntNr)
                {
                    case 416:
                    case 417:
                        if (mcPattern.solutionNr == 0)
                        {
                            // The comparison on doubles is exact, so a b that evaluates to
                            // 0.9999999 fails.
                            isValid = (bValue == 1) && (cValue == 1);
                        }
                        else
                        {
                            isValid = (bValue == -1) && (cValue == 1);
                        }

                        break;
                    default:
                        break;
                }
                // errorText is written only on failure; on success the incoming text is left
                // unchanged.
                if (!isValid)
                {
                    errorText = 
                        "Für die Koeffizienten b und c ist das ermittelte Integral nicht gültig!" + 
                        " Abhilfe schafft eine Wahl anderer Koeffizienten." + 
                        "\r\n\r\n" +
                        "Integral: [" +mcPattern.initialForm + "]";
                }
                return isValid;
            }
            /// <summary>
            /// Checks the exponent symbol n for 412 and 415. n must exist and evaluate to a real
            /// number, otherwise this throws rather than returning false.
            /// </summary>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;

                double powerOfExpValue;
                MCSymTab eSymTab;
                MCIntTableSymbol powerSymbol = symbolList.Find(setSymbol => (string.Compare(setSymbol.mcFct.name, "n") == 0));
                if (powerSymbol == null)
                {
                    Debug.Assert(false);
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }

                eSymTab = mcExpressionEval.eval(powerSymbol.mcFct.fctStr, 0);
                if (!eSymTab.isRealScalar())
                {
                    Debug.Assert(false);
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }
                powerOfExpValue = eSymTab.mcScalar.d_value;
                // 412 needs an integer n above 3, so n = 4 passes and n = 3 fails. 415 needs an
                // integer n other than -1, so n = 0 or n = 2 pass. Any other pattern number is a
                // configuration error and throws.
                switch (mcPattern.mcBrIntNr)
                {
                    case 412:
                        isValid = MCScalar.isGanzZahl(powerOfExpValue) && (powerOfExpValue > 3) ;
                        break;
                    case 415:
                        isValid = MCScalar.isGanzZahl(powerOfExpValue) && (powerOfExpValue != -1) ;
                        break;
                    default:
                        Debug.Assert(false);
                        throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }
                // The message shows n in display precision together with the pattern's initial
                // form.
                if (!isValid)
                {
                    errorText =
                        "Das Zwischenergebnis 'n' wurde zu n=[" + eSymTab.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet." +
                        " Für diesen Wert ist das ermittelte Integral nicht gültig!" +
                        " Abhilfe schafft eine Wahl eines anderen Exponenten.";
                    errorText +=
                        "\r\n\r\n" +
                        "Integral: [" + mcPattern.initialForm + "]";
                }
                return isValid;
            }

            /// <summary>
            /// Check used for 394 and 396: ty must hold the value that matches the pattern, and
            /// then bsc and csc are compared exactly. A missing ty returns false without touching
            /// errorText.
            /// </summary>
            private bool isValidBCGs_ForSinCos(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;

                double bValue, cValue;
                MCSymTab eSymTab;
                int sinCosEquals= 0;
                MCIntTableSymbol gcSymbol = symbolList.Find(setSymbol => (string.Compare(setSymbol.mcFct.name, "ty") == 0));
                if (gcSymbol == null)
                {
                    return false;
                }
                else
                {
                    eSymTab = mcExpressionEval.eval(gcSymbol.mcFct.fctStr, 0);
                    if (!eSymTab.isRealScalar())
                    {
                        Debug.Assert(false);
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bcs' nicht als reeller Skalar berechnet werden!");
                    }
                    // The cast to int truncates toward zero, so a ty of 1.9 becomes 1 and would
                    // pass the 396 test below.
                    sinCosEquals = (int)eSymTab.mcScalar.d_value;
                }

                // A missing bsc or csc counts as 0.0, which fails every solution test.
                MCIntTableSymbol bSymbol = symbolList.Find(setSymbol => (string.Compare(setSymbol.mcFct.name, "bsc") == 0));
                if (bSymbol == null)
                {
                    bValue = 0.0;
                }
                else
                {
                    eSymTab = mcExpressionEval.eval(bSymbol.mcFct.fctStr, 0);
                    if (!eSymTab.isRealScalar())
                    {
                        Debug.Assert(false);
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bcs' nicht als reeller Skalar berechnet werden!");
                    }
                    bValue = eSymTab.mcScalar.d_value;
                }

                MCIntTableSymbol cSymbol = symbolList.Find(setSymbol => (string.Compare(setSymbol.mcFct.name, "csc") == 0));
                if (cSymbol == null)
                {
                    cValue = 0.0;
                }
                else
                {
                    eSymTab = mcExpressionEval.eval(cSymbol.mcFct.fctStr, 0);
                    if (!eSymTab.isRealScalar())
                    {
                        Debug.Assert(false);
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    cValue = eSymTab.mcScalar.d_value;
                }

                // 394 requires ty = 2 and 396 requires ty = 1. A mismatch returns false with
                // errorText unchanged, so only the bsc/csc failure below writes a message.
                if (mcPattern.mcBrIntNr == 394 && sinCosEquals != 2)
                {
                    return false;
                }
                else if (mcPattern.mcBrIntNr == 396 && sinCosEquals != 1)
                {
                    return false;
                }

                // With ty right, solution 0 needs bsc = 1 and csc = 1, and any other solution
                // needs bsc = 1 and csc = -1. Other pattern numbers leave isValid false and set
                // errorText.
                switch (mcPattern.mcBrIntNr)
                {
                    case 394:
                    case 396:
                        //  001: {- pow(cos(y*a+b),n) / (csq*(n-1)) }
                        //  002: {cos(y*a+b)             / (csq*n)     }
                        //  003: { [tym*cos(y*a+b)-sin(y*a+b)]/ (csq*2) }
                        if (mcPattern.solutionNr == 0)
                        {
                            isValid = (bValue == 1) && (cValue == 1);
                        }
                        else
                        {
                            isValid = (bValue == 1) && (cValue == -1);
                        }
                        break;
                    default:
                        break;
                }
                if (!isValid)
                {
                    errorText =
                        "Für die Koeffizienten bsc und csc ist das ermittelte Integral nicht gültig!" +
                        " Abhilfe schafft eine Wahl anderer Koeffizienten." +
                        "\r\n\r\n" +
                        "Integral: [" + mcPattern.initialForm + "]";
                }
                return isValid;
            }


            /// <summary>
            /// The order of delegates in isValidFcts fixes what the isValidFctIndex numbers from
            /// the static constructor mean, so reordering it changes which check each pattern gets.
            /// </summary>
            public MCIntGroupMCTanAx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                this.isValidFcts = new isValidFctDelegate[] { this.isValidBC, this.isValidPowered_n, this.isValidBCGs_ForSinCos };

                // Pole table that attachPoles reads purely by position. Each entry is built from
                // expressions in a, so the indices used there must stay in step with this order.
                this.mcIntPoleArray = new MCIntPole[] {
                    new MCIntPoleSingle("0")                ,   //  index = 0 S1
                    new MCIntPoleSingleRepeat("pi/(2*a)","pi/a"),   //  index = 1 S3
                    new MCIntPoleSingleRepeat("-pi/(4*a)","pi/a"),  //  index = 2 S4
                    new MCIntPoleSingleRepeat("pi/(4*a)","pi/a"),   //  index = 3 S5
                    new MCIntPoleSingleRepeat("0","pi/a"),          //  index = 4 S6 
                    new MCIntPoleSingleRepeat("-pi/(2*a)","2*pi/a"),//  index = 5 S9
                    new MCIntPoleSingleRepeat("pi/(2*a)","2*pi/a"),//  index = 6 S10
                    new MCIntPoleSingleRepeat("pi/(2*a)","pi/a"),//  index = 7 S11
                    new MCIntPoleSingleRepeat("-pi/a","2*pi/a"),//  index = 8 S12
                    new MCIntPoleSingleRepeat("0","2*pi/a"),//  index = 9 S13

                };
            }

            /// <summary>
            /// Adds pole entries to the result's pole list by pattern number, and for some patterns
            /// also by solution number; patterns outside the listed numbers get none. It returns at
            /// once if the pole table, the result or its list is null.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if(this.mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }
                // The checks below are independent, so one pattern can collect several entries.
                // For example, 396 with solutionNr 1 gets indices 7 and 6, and 394 with solutionNr
                // 0 gets indices 7 and 8.
                int mcIntNr = result.mcPattern.mcBrIntNr;
                int index;
                
                index = 0; //  S1: in 0 ist u.U. die Funktion nicht definiert
                // Only pattern 414 gets the entry at index 0.
                if (mcIntNr == 414)    //  { ty    }
                {
                    result.mcPoleList.Add(this.mcIntPoleArray[index]);
                }

                index = 1; //  S3: an pi/a*k sind einige Funktionen nicht definiert
                // The range 409 to 415 includes 414, which therefore gets both index 0 and index
                // 1.
                if (mcIntNr >= 409 && mcIntNr <= 415)        //  { y    } 
                {
                    result.mcPoleList.Add(this.mcIntPoleArray[index]);
                }

                int index1 = 2;
                int index2 = 3;
                // 416 and 417 get one entry chosen by solution: index 2 for solution 0, index 3
                // for solution 1, and none for other solutions.
                if (mcIntNr >= 416 && mcIntNr <= 417)   //  { y    } 
                {
                    if(result.mcPattern.solutionNr == 0)
                    {
                        result.mcPoleList.Add(this.mcIntPoleArray[index1]);
                    }
                    else if (result.mcPattern.solutionNr == 1)
                    {
                        result.mcPoleList.Add(this.mcIntPoleArray[index2]);
                    }
                }

                // 394 and 396 take index 7, while 395 and 397 take index 4.
                int index3 = 4; //  S6: 
                int index4 = 7; //  S11
                if (mcIntNr == 394 || mcIntNr == 396)    //  { S10 }: { tym }  (ersetze die Polstelle aus S6)
                {
                    result.mcPoleList.Add(this.mcIntPoleArray[index4]);
                }
                if (mcIntNr == 395 || mcIntNr == 397)    //  { S6  }: { tym }
                {
                    result.mcPoleList.Add(this.mcIntPoleArray[index3]);
                }

                int index5 = 5; //  S9
                int index6 = 6; //  S10
                // A second entry depends on the solution: 395 and 396 use index 5 or 6, and 394
                // and 397 use index 8 or 9. Solution numbers other than 0 and 1 add nothing.
                if (mcIntNr == 395 || mcIntNr== 396)    //  { S9 }: { 1/tym }    { S10 }: { tym }
                {
                    if (result.mcPattern.solutionNr == 0)
                    {
                        result.mcPoleList.Add(this.mcIntPoleArray[index5]);
                    }
                    else if (result.mcPattern.solutionNr == 1)
                    {
                        result.mcPoleList.Add(this.mcIntPoleArray[index6]);
                    }
                }
                else if (mcIntNr == 394 || mcIntNr == 397)
                {
                    int index8 = 8; //  S12
                    int index9 = 9; //  S13
                    if (result.mcPattern.solutionNr == 0)
                    {
                        result.mcPoleList.Add(this.mcIntPoleArray[index8]);
                    }
                    else if (result.mcPattern.solutionNr == 1)
                    {
                        result.mcPoleList.Add(this.mcIntPoleArray[index9]);
                    }
                }
            }
        }
    }
}
