/*
 * Reduces an integrand made of cot(ax), sin(ax) and cos(ax) factors to named symbols and exponent
 * strings, then looks up a matching tan/cot table integral. solve walks the operands of
 * mcIntPart.fx once. Each recognised operand records its exponent in one of the IP_ strings and
 * adds its coefficients and argument to symbolList, and all factors must agree on one argument a.
 * After the loop, absent exponents default to "0" and n and x are added. renderSymbolList and
 * createLocalSymbolList then run before any pattern is tested. The first MCTANCOT pattern accepted
 * by both isHit and checkValidFcts wins and gets poles attached and symbols substituted back.
 */
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCCotAx : MCIntGroup
        {
            /// <summary>
            /// Tags which kind of denominator sum was found. The integer value is written as text
            /// into the ty symbol, so SIN is stored as "1" and COS as "2".
            /// </summary>
            private enum MCIntSinCosType
            {
                UNDEF,
                SIN,
                COS
            }

            /// <summary>
            /// Returns the matched result, or null. An unclassifiable or conflicting operand gives
            /// null with errorText set. When both a sin and a cos operand were seen, null comes
            /// back with errorText untouched. When no pattern matches, null comes back with
            /// whatever checkValidFcts left in errorText.
            /// </summary>
            override public MCIntResult solve(out string errorText)
            {
                // IP_n holds the exponent of a lone cot(ax) factor and IP_b the exponent of the
                // two-term cot sum operand, not the constant b itself. IP_s and IP_c hold the
                // exponents of the sin and cos operands, and IP_e whichever of those two is passed
                // on. An empty string means that kind has not been seen yet.
                string IP_n, IP_b, IP_s, IP_c, IP_e, sinPower, cosPower;
                IP_n = string.Empty;
                IP_b = string.Empty;
                IP_s = string.Empty;
                IP_c = string.Empty;
                IP_e = string.Empty;
                sinPower = string.Empty;
                cosPower = string.Empty;
                errorText = string.Empty;

                MCIntTableSymbol symbol;

                MCIntResult result = null;

                // Each operand is handled once, and the first operand that cannot be classified or
                // conflicts with an earlier one ends solve with null and a message.
                foreach (MCIntFxOperand operand in mcIntPart.fx)
                {
                    // A factor in the integration variable itself, such as the x in x*cot(2x),
                    // cannot be handled by this group, so the whole integral is rejected.
                    if (operand.is_xPowered())
                    {
                        errorText = "In der Integrationsgruppe cot(ax) ist ein 'x' erkannt worden! Solche Integrale lassen sich symbolisch hier nicht lösen!" + NewLine + NewLine
                                  + "Operand = [" + operand.getOperand() + "]";
                        return null;
                    }

                    if (operand.groupId == MCIntPattern.MCIntGroupId.MCCotAx)
                    {
                        // The operand's inner text X_Str is read as a polynomial in cot over the
                        // variable t. Its elements supply the coefficients, powers and arguments
                        // used below.
                        MCFctPolynom FP = new MCFctPolynom(T, operand.X_Str, FCT_NAME_COT, t);

                        if (FP.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> elements = FP.elements;

                            // A single element is a plain cot(ax) factor. The IP_n test lets only
                            // the first such factor through, so a second lone cot factor falls
                            // through to the final else and is rejected.
                            if (elements.Count == 1 && IP_n.Length == 0)
                            {
                                // The operand's exponent, for example "3" for cot(2x)^3, later
                                // becomes the symbol n through IP_n.
                                IP_n = operand.power_Str;

                                MCFctPolynomialElement element = elements[0];

                                // The first factor that supplies an argument defines symbol a.
                                // Every later factor must carry the same argument, or the integral
                                // is rejected.
                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_a, element.arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    // hasArg compares this element's argument with the stored text
                                    // of a, so cot(2x) together with sin(3x) fails here.
                                    if (!element.hasArg(s.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe cot(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:" + NewLine
                                                  + "1. a = [" + s.mcFct.fctStr + "]" + NewLine
                                                  + "2. a = [" + element.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else if (elements.Count == 2 && IP_b.Length == 0)
                            {
                                // Two elements mean a sum of the form c*cot(ax)+b. Only the
                                // operand's exponent is kept here, as IP_b, and the IP_b test
                                // allows just one such sum.
                                IP_b = operand.power_Str;

                                // The constant term is the element of power 0. Without one, the
                                // sum does not have the form c*cot(ax)+b.
                                MCFctPolynomialElement element = elements.Find(x => x.isOfPower(0.0));

                                if (element == null)
                                {
                                    errorText = "In der Integrationsgruppe cot(ax) konnte das Element 'b' nicht gefunden werden!" + NewLine + NewLine
                                              + "Operand = [" + operand.getOperand() + "]";
                                    return null;
                                }

                                // The coefficient text of the constant element is stored as b.
                                symbol = new MCIntTableSymbol(CONST_SYM_b, element.coeffStr);
                                symbolList.Add(symbol);

                                // The cot element is expected at index 0 with the constant after
                                // it. A sum whose first element is not of power 1 is rejected just
                                // below.
                                element = elements[0];

                                if (!element.isOfPower(1.0))
                                {
                                    errorText = "In der Integrationsgruppe cot(ax) ist eine unerwartete Potenz von cot(ax) im Term (c*cot(ax)+-b) aufgetreten (ist nicht 1)!" + NewLine + NewLine
                                              + "Operand = [" + operand.getOperand() + "]";
                                    return null;
                                }

                                // The same single-argument rule applies as for a lone cot factor:
                                // the sum's argument either defines a or must equal it.
                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_a, element.arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    if (!element.hasArg(s.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe cot(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:" + NewLine
                                                  + "1. a = [" + s.mcFct.fctStr + "]" + NewLine
                                                  + "2. a = [" + element.arg_a + "]";
                                        return null;
                                    }
                                }

                                // The coefficient in front of cot(ax) becomes c.
                                symbol = new MCIntTableSymbol(CONST_SYM_c, element.coeffStr);
                                symbolList.Add(symbol);
                            }
                            else
                            {
                                // Reached for a second lone cot factor, a second cot sum, or a cot
                                // polynomial with three or more elements.
                                errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit cot(a*x) und kann nicht integriert werden!";
                                return null;
                            }
                        }
                        else
                        {
                            errorText = "Das Integral enthält unerwartete, nicht erkennbare Ausdrücke mit cot(a*x) und kann nicht integriert werden!";
                            return null;
                        }
                    }
                    else if (operand.groupId == MCIntPattern.MCIntGroupId.MCSinAx)
                    {
                        // sin operands are parsed the same way as cot ones, but as a polynomial in
                        // sin.
                        MCFctPolynom FP = new MCFctPolynom(T, operand.X_Str, FCT_NAME_SIN, t);

                        if (FP.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> elements = FP.elements;

                            // A plain sin(ax) factor contributes only its exponent and the shared
                            // argument; its coefficient is not recorded as a symbol.
                            if (elements.Count == 1 && IP_s.Length == 0)
                            {
                                IP_s = operand.power_Str;

                                MCFctPolynomialElement element = elements[0];

                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_a, element.arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    if (!element.hasArg(s.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe cot(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:" + NewLine
                                                  + "1. a = [" + s.mcFct.fctStr + "]" + NewLine
                                                  + "2. a = [" + element.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else if (elements.Count == 2 && IP_s.Length == 0)
                            {
                                // A sin sum is accepted only as a first-power denominator, meaning
                                // an operand exponent of exactly "-1". A sum such as
                                // (c*sin(ax)+b)^2 is rejected here.
                                if (string.Compare(operand.power_Str, "-1") != 0)
                                {
                                    errorText = "Das Integral der Gruppe cot(ax) enthält eine Summe mit sin()-Termen, die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden! (solche Patterns gibt es hier nicht!)" + NewLine
                                              + "[" + operand.getOperand() + "]";
                                    return null;
                                }

                                // Setting IP_s blocks any later sin operand, plain or sum, because
                                // both branches require IP_s to be empty.
                                IP_s = operand.power_Str;

                                // ty records that the denominator sum is in sin, stored as "1".
                                symbol = new MCIntTableSymbol(CONST_SYM_ty, ((int)MCIntSinCosType.SIN).ToString());
                                symbolList.Add(symbol);

                                // Unlike the cot sum, a missing constant term is allowed here, and
                                // bsc then becomes "0". bsc is added only if no earlier operand
                                // has already created it.
                                MCFctPolynomialElement element = elements.Find(x => x.isOfPower(0.0));

                                if (symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_bsc) == 0) == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_bsc, element == null ? ZERO : element.coeffStr);
                                    symbolList.Add(symbol);
                                }

                                // The element at index 0 is taken as the sin term. Its coefficient
                                // becomes csc and its power is remembered in sinPower.
                                element = elements[0];

                                symbol = new MCIntTableSymbol(CONST_SYM_csc, element.coeffStr);
                                symbolList.Add(symbol);

                                // A non-empty sinPower means a sin sum was already recorded, which
                                // is reported as terms that must be combined first.
                                if (sinPower.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe cot(ax) wurden mehrere sin()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }

                                sinPower = element.powerStr;

                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_a, element.arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    if (!element.hasArg(s.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe cot(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:" + NewLine
                                                  + "1. a = [" + s.mcFct.fctStr + "]" + NewLine
                                                  + "2. a = [" + element.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the sin polynomial has three or more elements, or
                                // when a sin operand follows another sin operand.
                                errorText = "In der Integrationsgruppe cot(ax) ist ein unbekanntes Fct-Polynom des sin()-Terms aufgetreten!:" + NewLine
                                          + "[" + operand.X_Str + "]";
                                return null;
                            }
                        }
                        else
                        {
                            // isFctPolynom refused the text, so the operand is not a polynomial in
                            // sin at all.
                            errorText = "In der Integrationsgruppe cot(ax) ist ein unbekannter sin()-Term aufgetreten!:" + NewLine
                                      + "[" + operand.X_Str + "]";
                            return null;
                        }
                    }
                    else if (operand.groupId == MCIntPattern.MCIntGroupId.MCCosAx)
                    {
                        // cos operands mirror the sin handling step for step, with cos in place of
                        // sin, ty set to "2" and cosPower as the guard.
                        MCFctPolynom FP = new MCFctPolynom(T, operand.X_Str, FCT_NAME_COS, t);

                        if (FP.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> elements = FP.elements;

                            if (elements.Count == 1 && IP_c.Length == 0)
                            {
                                IP_c = operand.power_Str;

                                MCFctPolynomialElement element = elements[0];

                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_a, element.arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    if (!element.hasArg(s.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe cot(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:" + NewLine
                                                  + "1. a = [" + s.mcFct.fctStr + "]" + NewLine
                                                  + "2. a = [" + element.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else if (elements.Count == 2 && IP_c.Length == 0)
                            {
                                // As with sin, a cos sum must stand alone in the denominator with
                                // an exponent of exactly "-1".
                                if (string.Compare(operand.power_Str, "-1") != 0)
                                {
                                    errorText = "Das Integral der Gruppe cot(ax) enthält eine Summe mit cos()-Termen, die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden! (solche Patterns gibt es hier nicht!)" + NewLine
                                              + "[" + operand.getOperand() + "]";
                                    return null;
                                }

                                IP_c = operand.power_Str;

                                symbol = new MCIntTableSymbol(CONST_SYM_ty, ((int)MCIntSinCosType.COS).ToString());
                                symbolList.Add(symbol);

                                // bsc is shared with the sin branch and keeps the value of
                                // whichever sum created it first.
                                MCFctPolynomialElement element = elements.Find(x => x.isOfPower(0.0));

                                if (symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_bsc) == 0) == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_bsc, element == null ? ZERO : element.coeffStr);
                                    symbolList.Add(symbol);
                                }

                                element = elements[0];

                                symbol = new MCIntTableSymbol(CONST_SYM_csc, element.coeffStr);
                                symbolList.Add(symbol);

                                // A non-empty cosPower means a second cos sum was seen.
                                if (cosPower.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe cot(ax) wurden mehrere cos()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }

                                cosPower = element.powerStr;

                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol(CONST_SYM_a, element.arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    if (!element.hasArg(s.mcFct.fctStr))
                                    {
                                        errorText = "In der Integrationsgruppe cot(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:" + NewLine
                                                  + "1. a = [" + s.mcFct.fctStr + "]" + NewLine
                                                  + "2. a = [" + element.arg_a + "]";
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                errorText = "In der Integrationsgruppe cot(ax) ist ein unbekanntes Fct-Polynom des cos()-Terms aufgetreten!:" + NewLine
                                          + "[" + operand.X_Str + "]";
                                return null;
                            }
                        }
                        else
                        {
                            errorText = "In der Integrationsgruppe cot(ax) ist ein unbekannter cos()-Term aufgetreten!:" + NewLine
                                      + "[" + operand.X_Str + "]";
                            return null;
                        }
                    }
                    else
                    {
                        // Any operand outside the cot, sin and cos groups means the integrand
                        // mixes different integral types.
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + NewLine
                                  + "Hier in der Integrationsgruppe cot(ax) ist ein unbekannter Operand aufgetreten!" + NewLine + NewLine
                                  + "Operand = [" + operand.getOperand() + "]";
                        return null;
                    }

                } // foreach operand

                // Absent kinds reach the pattern as exponent "0". For example, a lone sin sum
                // yields IP_n = "0" and IP_b = "0".
                if (IP_n.Length == 0) IP_n = ZERO; // update variables

                if (IP_b.Length == 0) IP_b = ZERO; // update variables

                // Only one of the sin and cos exponents can be passed on as IP_e. For example,
                // (2*cos(3x)+1)^-1 alone gives IP_c = "-1" with IP_s empty, so IP_e = "-1". With
                // neither kind present, IP_e = "0".
                if (IP_c.Length == 0 && IP_s.Length == 0)
                {
                    IP_e = ZERO;
                }
                else if (IP_s.Length == 0)
                {
                    IP_e = IP_c;
                }
                else if (IP_c.Length == 0)
                {
                    IP_e = IP_s;
                }
                else
                {
                    // gemischt
                    return null;
                }


                // n and x are added after the loop, and unlike the coefficient symbols they are
                // created with false as the third argument. x carries the integration variable t.
                symbol = new MCIntTableSymbol(CONST_SYM_n, IP_n, false);
                symbolList.Add(symbol);

                symbol = new MCIntTableSymbol(CONST_SYM_x, t, false);
                symbolList.Add(symbol);

                // The symbol list is complete only at this point, so rendering and building the
                // local list come after the last Add and before any pattern is tested.
                renderSymbolList();

                createLocalSymbolList();

                // Pattern selection
                foreach (MCIntPattern item in mcIntPatternList)
                {
                    // isHit receives a fixed "0", then the cot exponent, the cot-sum exponent and
                    // the sin/cos exponent. The first pattern in list order that matches and
                    // passes checkValidFcts is taken.
                    if (item.getIntPatternType() == MCIntPattern.MCIntPatternType.MCTANCOT &&
                      (item as MCIntPattern_TanCot).isHit(ZeroString, IP_n, IP_b, IP_e) &&
                        checkValidFcts(item, ref errorText))
                    {
                        // checkValidFcts receives errorText by ref, so a pattern that was tested
                        // and skipped can leave a message behind even when no result is found.
                        result = new MCIntResult(item);
                        break;
                    }
                } //  foreach (MCIntPattern item in mcIntPatternList)


                if (result != null)
                {
                    // Poles are attached before the symbols are substituted back into the result.
                    attachPoles(result);
                    substituteSymbols(result); // resubstitute 
                }


                return result;
            }

            /// <summary>
            /// Identifies this group as the cot(ax) handler to its callers.
            /// </summary>
            override public MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCCotAx;
            }

        }

    }
}
