/*
 * Integration groups for integrals built from tan(ax) and cot(ax). The tan group's solve walks the
 * integrand's operands and accepts tan, sin and cos polynomial terms that share one argument a. It
 * records the coefficients and exponents it finds as named table symbols, then picks the first
 * tan/cot table pattern whose isHit accepts the collected exponents and whose validity check
 * passes. On a hit it attaches poles to that result and substitutes the symbols into it. The cot
 * group decides once, in its static constructor, which validity delegate each cot table pattern
 * uses, supplies those delegates as checks on evaluated symbol values, and maps each matched
 * pattern number and solution number to entries of its pole array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCTanAx : MCExpressionIntegration.MCIntGroup
        {
            /// <summary>
            /// Numeric codes written into the 'ty' symbol as text: SIN becomes "1" and COS becomes
            /// "2"; UNDEF (0) is never written by solve.
            /// </summary>
            private enum MCIntSinCosType
            {
                UNDEF,
                SIN,
                COS
            }
    
            /// <summary>
            /// Returns null with errorText set as soon as one operand is rejected. Otherwise it
            /// returns the first matching pattern's result, or null when none matches, in which
            /// case errorText holds whatever the last failing check wrote.
            /// </summary>
            public override MCExpressionIntegration.MCIntResult solve(out string errorText)
            {
                // n_Str holds the exponent of the single tan(ax)^n operand and b_Str the exponent
                // of the two-term tan sum. An empty string means that form was not seen yet, and
                // the Length checks below use this to accept each form only once.
                string n_Str = string.Empty;
                string b_Str = string.Empty;
                // cos_power_Str and sin_power_Str hold the exponent of the accepted cos or sin
                // operand, and cs_Str is chosen from them after the loop. sin_cs_Str and
                // cos_cs_Str store the power of the first element of a sin or cos sum.
                string cos_power_Str = string.Empty;
                string sin_power_Str = string.Empty;
                string cs_Str = string.Empty;
                string sin_cs_Str = string.Empty;
                string cos_cs_Str = string.Empty;
                MCExpressionEval mcEval = new MCExpressionEval(T);
                MCExpressionIntegration.MCIntResult result = null;
                MCIntTableSymbol mcIntTableSymbol;
                errorText = string.Empty;
    
                // Each operand of the integrand is classified by groupId. Every branch either ends
                // in continue or returns null, so the code after the loop runs only when all
                // operands were accepted.
                foreach (MCExpressionIntegration.MCIntFxOperand operand in mcIntPart.fx)
                {
                    // An operand that is_xPowered reports as a power of x stops the solve at once,
                    // before its group is even looked at.
                    if (operand.is_xPowered())
                    {
                        errorText =
                            $"In der Integrationsgruppe tan(ax) ist ein 'x' erkannt worden! Solche Integrale lassen sich symbolisch hier nicht lösen!\r\n\r\nOperand = [{operand.getOperand()}]";
                        return null;
                    }
    
                    if (operand.groupId == MCIntPattern.MCIntGroupId.MCTanAx)
                    {
                        // The operand's inner expression is parsed as a polynomial in tan over the
                        // integration variable t. Its element count separates tan(ax)^n (one
                        // element) from c*tan(ax)+b (two elements).
                        MCFctPolynom mcFP = new MCFctPolynom(T, operand.X_Str, "tan", t);
                        if (mcFP.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> mcEleList = mcFP.elements;
                            // Only the first one-element tan operand is taken, and its power
                            // becomes n. A second such operand fails this test and the next, and
                            // ends in the error below.
                            if (mcEleList.Count == 1 && n_Str.Length == 0)
                            {
                                /*******************************************************
                                 * Bestimmung des n
                                 ******************************************************/
                                n_Str = operand.power_Str;

                                MCFctPolynomialElement mcEle_a = mcEleList[0];
                                // Symbol 'a' is shared by every branch. The first term that sets
                                // it fixes the argument, and each later term must contain that
                                // same argument, so tan(2x) together with sin(3x) is rejected.
                                MCIntTableSymbol mcSymbol2 = symbolList.Find((x) => string.Compare(x.mcFct.name, "a") == 0);
                                if (mcSymbol2 == null)  
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("a", mcEle_a.arg_a);
                                    symbolList.Add(mcIntTableSymbol);
                                }
                                else
                                {
                                    /*******************************************************
                                     * Konsistenz-Check: 
                                     ******************************************************/
                                    if (mcEle_a.hasArg(mcSymbol2.mcFct.fctStr) == false)
                                    {
                                        errorText = $"In der Integrationsgruppe tan(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [{mcSymbol2.mcFct.fctStr}]\r\n2. a = [{mcEle_a.arg_a}]";
                                        return null;
                                    }
                                }
                            }
                            else if (mcEleList.Count == 2 && b_Str.Length == 0)
                            {
    
                                /*******************************************************
                                 * Bestimmung des b
                                 ******************************************************/
                                b_Str = operand.power_Str;
    
                                // b is the power-0 element, i.e. the constant of the sum. A sum
                                // without a constant term has no b and is rejected.
                                MCFctPolynomialElement mcEle_b = mcEleList.Find((x) => { return x.isOfPower(0); });
                                if (mcEle_b == null)
                                {
                                    errorText = $"In der Integrationsgruppe tan(ax) konnte das Element 'b' nicht gefunden werden!\r\n\r\nOperand = [{operand.getOperand()}]";
                                    return null;
                                }
    
                                // Setze 'b' als solches...
                                mcIntTableSymbol = new MCIntTableSymbol("b", mcEle_b.coeffStr);
                                symbolList.Add(mcIntTableSymbol);
    
                                /*******************************************************
                                 * Bestimmung des c
                                 ******************************************************/
                                // ∫ 1/(c*tan(a*x)+b) dx
                                MCFctPolynomialElement mcEle_c = mcEleList[0];
                                // c is taken from element 0, which must be the tan term of power
                                // 1. A tan^2 term at that position ends the solve here.
                                if (mcEle_c.isOfPower(1) == false)
                                {
                                    errorText = $"In der Integrationsgruppe tan(ax) ist eine unerwartete Potenz von tan(ax) im Term (c*tan(ax)+-b) aufgetreten (ist nicht 1)!\r\n\r\nOperand = [{operand.getOperand()}]";
                                    return null;
                                }
    
                                MCIntTableSymbol mcSymbol2 = symbolList.Find((x) => string.Compare(x.mcFct.name, "a") == 0);
                                if (mcSymbol2 == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("a", mcEle_c.arg_a);
                                    symbolList.Add(mcIntTableSymbol);
                                }
                                else
                                {
                                    /*******************************************************
                                     * Konsistenz-Check: 
                                     ******************************************************/
                                    if (mcEle_c.hasArg(mcSymbol2.mcFct.fctStr) == false)
                                    {
                                        errorText = $"In der Integrationsgruppe tan(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [{mcSymbol2.mcFct.fctStr}]\r\n2. a = [{mcEle_c.arg_a}]";
                                        return null;
                                    }
                                }
    
                                // c is the tan coefficient, e.g. 3 for 1/(3*tan(2x)+1). Once this
                                // branch ends, symbols b, a and c are all in symbolList.
                                mcIntTableSymbol = new MCIntTableSymbol("c", mcEle_c.coeffStr);
                                symbolList.Add(mcIntTableSymbol);
                            }
                            else
                            {
                                // Reached for more than two polynomial elements, or for a one- or
                                // two-element form that was already recorded.
                                errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit tan(a*x) und kann nicht integriert werden!";
                                return null;
                            }
                        }
                        else
                        {
                            // isFctPolynom returned false, so the expression could not be read as
                            // a polynomial in tan at all.
                            errorText = "Das Integral enthält unerwartete, nicht erkennbare Ausdrücke mit tan(a*x) und kann nicht integriert werden!";
                            return null;
                        }
                        // Skips the cos and sin tests and the unknown-operand error at the end of
                        // the loop.
                        continue;
                    }
                    if (operand.groupId == MCIntPattern.MCIntGroupId.MCCosAx)
                    {
                        // The cos branch follows the tan branch, parsing the operand as a
                        // polynomial in cos.
                        MCFctPolynom mcFP = new MCFctPolynom(T, operand.X_Str, "cos", t);
                        if (mcFP.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> mcEleList = mcFP.elements;
                            // A lone cos(ax)^k operand only records its exponent and checks or
                            // sets a; it writes no coefficient symbols.
                            if (mcEleList.Count == 1 && cos_power_Str.Length == 0)
                            {
                                /*******************************************************
                                 * Bestimmung des n
                                 ******************************************************/
                                cos_power_Str = operand.power_Str;

                                MCFctPolynomialElement mcEle_a = mcEleList[0];
                                MCIntTableSymbol mcSymbol2 = symbolList.Find((x) => string.Compare(x.mcFct.name, "a") == 0);
                                if (mcSymbol2 == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("a", mcEle_a.arg_a);
                                    symbolList.Add(mcIntTableSymbol);
                                }
                                else
                                {
                                    /*******************************************************
                                     * Konsistenz-Check: 
                                     ******************************************************/
                                    if (mcEle_a.hasArg(mcSymbol2.mcFct.fctStr) == false)
                                    {
                                        errorText = $"In der Integrationsgruppe tan(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [{mcSymbol2.mcFct.fctStr}]\r\n2. a = [{mcEle_a.arg_a}]";
                                        return null;
                                    }
                                }
                                continue;
                            }
                            // Because both cos tests require cos_power_Str to be empty, at most
                            // one cos form, single or sum, is ever accepted.
                            if (mcEleList.Count == 2 && cos_power_Str.Length == 0)
                            {
                                // A two-term cos sum is accepted only as a reciprocal, e.g.
                                // 1/(c*cos(ax)+b). The exponent text must equal "-1" exactly.
                                if (string.Compare(operand.power_Str, "-1") != 0)
                                {
                                    errorText = $"Das Integral der Gruppe tan(ax) enthält eine Summe mit cos()-Termen, die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden! (solche Patterns gibt es hier nicht!)\r\n[{operand.getOperand()}]";
                                    return null;
                                }
    
                                /*******************************************************
                                 * Bestimmung des n
                                 ******************************************************/
                                cos_power_Str = operand.power_Str;
    
                                /***********************************************************
                                 * Sinus OR Cosinus (1 oder 2 im brintable für bcs 
                                 ************************************************************/
                                mcIntTableSymbol = new MCIntTableSymbol("ty", ((int)MCIntSinCosType.COS).ToString());
                                // ty is set to 2 (COS) so that a later check can tell a cos sum
                                // from a sin sum.
                                symbolList.Add(mcIntTableSymbol);
    
                                MCFctPolynomialElement mcEle_b = mcEleList.Find((x) => { return x.isOfPower(0); });
                                // bsc is written only when it is absent, so the constant of the
                                // first sum seen is the one kept. A sum with no constant stores
                                // "0".
                                if (symbolList.Find((x) => string.Compare(x.mcFct.name, "bsc") == 0) == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("bsc", (mcEle_b == null) ? "0" : mcEle_b.coeffStr);
                                    symbolList.Add(mcIntTableSymbol);
                                }
    
                                /*******************************************************
                                 * Bestimmung des cs >> Damit das Integral für das entsprechende Kombination n und b stimmt... 
                                 ******************************************************/
                                MCFctPolynomialElement mcEle_cs = mcEleList[0];
                                // csc is the coefficient of element 0, e.g. 3 for 1/(3*cos(ax)+1).
                                mcIntTableSymbol = new MCIntTableSymbol("csc", mcEle_cs.coeffStr);
                                symbolList.Add(mcIntTableSymbol);
    
                                /************************************************
                                 * Weitere Verarbeitung
                                 * *********************************************/
                                if (cos_cs_Str.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe tan(ax) wurden mehrere cos()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }
                                cos_cs_Str = mcEle_cs.powerStr;
    
                                // The cos sum follows the same shared-argument rule for 'a' as the
                                // tan terms.
                                MCIntTableSymbol mcSymbol2 = symbolList.Find((x) => string.Compare(x.mcFct.name, "a") == 0);
                                if (mcSymbol2 == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("a", mcEle_cs.arg_a);
                                    symbolList.Add(mcIntTableSymbol);
                                }
                                else
                                {
                                    /*******************************************************
                                     * Konsistenz-Check: 
                                     ******************************************************/
                                    if (mcEle_cs.hasArg(mcSymbol2.mcFct.fctStr) == false)
                                    {
                                        errorText = $"In der Integrationsgruppe tan(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [{mcSymbol2.mcFct.fctStr}]\r\n2. a = [{mcEle_cs.arg_a}]";
                                        return null;
                                    }
                                }
                                continue;
                            }
                            // Reached when the cos polynomial has more than two elements, or when
                            // a cos form was already recorded.
                            errorText = $"In der Integrationsgruppe tan(ax) ist ein unbekanntes Fct-Polynom des cos()-Terms aufgetreten!:\r\n[{operand.X_Str}]";
                            return null;
                        }
                        // isFctPolynom returned false for the cos operand.
                        errorText = $"In der Integrationsgruppe tan(ax) ist ein unbekannter cos()-Term aufgetreten!:\r\n[{operand.X_Str}]";
                        return null;
                    }
    
                    if (operand.groupId == MCIntPattern.MCIntGroupId.MCSinAx)
                    {
                        // The sin branch mirrors the cos branch, parsing the operand as a
                        // polynomial in sin.
                        MCFctPolynom mcFP = new MCFctPolynom(T, operand.X_Str, "sin", t);
                        if (mcFP.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> mcEleList = mcFP.elements;
                            // A lone sin(ax)^k operand records only its exponent and the shared
                            // argument a.
                            if (mcEleList.Count == 1 && sin_power_Str.Length == 0)
                            {
                                /*******************************************************
                                 * Bestimmung des n
                                 ******************************************************/
                                sin_power_Str = operand.power_Str;
    
                                MCFctPolynomialElement mcEle_a = mcEleList[0];
                                MCIntTableSymbol mcSymbol2 = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                                if (mcSymbol2 == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("a", mcEle_a.arg_a);
                                    symbolList.Add(mcIntTableSymbol);
                                }
                                else
                                {
                                    /*******************************************************
                                     * Konsistenz-Check: 
                                     ******************************************************/
                                    if (mcEle_a.hasArg(mcSymbol2.mcFct.fctStr) == false)
                                    {
                                        errorText = $"In der Integrationsgruppe tan(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [{mcSymbol2.mcFct.fctStr}]\r\n2. a = [{mcEle_a.arg_a}]";
                                        return null;
                                    }
                                }
                                continue;
                            }
                            if (mcEleList.Count == 2 && sin_power_Str.Length == 0)
                            {
                                // As with cos, a sin sum is accepted only with exponent text "-1",
                                // i.e. in the denominator.
                                if (string.Compare(operand.power_Str, "-1") != 0)
                                {
                                    errorText = $"Das Integral der Gruppe tan(ax) enthält eine Summe mit sin()-Termen, die nicht (einfach mit power 1, also -1) im Nenner steht, und kann nicht integriert werden! (solche Patterns gibt es hier nicht!)\r\n[{operand.getOperand()}]";
                                    return null;
                                }
    
                                /*******************************************************
                                 * Bestimmung des n
                                 ******************************************************/
                                sin_power_Str = operand.power_Str;
    
                                /***********************************************************
                                 * Sinus OR Cosinus (1 oder 2 im brintable für bcs 
                                 ************************************************************/
                                mcIntTableSymbol = new MCIntTableSymbol("ty", ((int)MCIntSinCosType.SIN).ToString());
                                // ty is set to 1 (SIN). If a cos sum was also seen, the sin/cos
                                // selection after the loop ends the solve anyway.
                                symbolList.Add(mcIntTableSymbol);
    
                                MCFctPolynomialElement mcEle_b = mcEleList.Find((x) => { return x.isOfPower(0); });
                                // If a cos sum already stored bsc, the constant of this sin sum is
                                // not written.
                                if (symbolList.Find((x) => string.Compare(x.mcFct.name, "bsc") == 0) == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("bsc", (mcEle_b == null) ? "0" : mcEle_b.coeffStr);
                                    symbolList.Add(mcIntTableSymbol);
                                }
    
                                /*******************************************************
                                 * Bestimmung des cs >> Damit das Integral für das entsprechende Kombination n und b stimmt... 
                                 ******************************************************/
                                MCFctPolynomialElement mcEle_cs = mcEleList[0];
                                mcIntTableSymbol = new MCIntTableSymbol("csc", mcEle_cs.coeffStr);
                                symbolList.Add(mcIntTableSymbol);
    
                                /************************************************
                                 * Weitere Verarbeitung
                                 * *********************************************/
                                if (sin_cs_Str.Length > 0)
                                {
                                    errorText = "In der Integrationsgruppe tan(ax) wurden mehrere sin()-Terme in mehreren Summen erkannt, die ggf. erst noch zusammengefasst werden müssen!";
                                    return null;
                                }
                                sin_cs_Str = mcEle_cs.powerStr;

                                // The sin sum follows the same shared-argument rule for 'a'.
                                MCIntTableSymbol mcSymbol2 = symbolList.Find((x) => string.Compare(x.mcFct.name, "a") == 0);
                                if (mcSymbol2 == null)
                                {
                                    mcIntTableSymbol = new MCIntTableSymbol("a", mcEle_cs.arg_a);
                                    symbolList.Add(mcIntTableSymbol);
                                }
                                else
                                {
                                    /*******************************************************
                                     * Konsistenz-Check: 
                                     ******************************************************/
                                    if (mcEle_cs.hasArg(mcSymbol2.mcFct.fctStr) == false)
                                    {
                                        errorText = $"In der Integrationsgruppe tan(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [{mcSymbol2.mcFct.fctStr}]\r\n2. a = [{mcEle_cs.arg_a}]";
                                        return null;
                                    }
                                }
                                continue;
                            }
                            // Reached when the sin polynomial has more than two elements, or when
                            // a sin form was already recorded.
                            errorText = $"In der Integrationsgruppe tan(ax) ist ein unbekanntes Fct-Polynom des sin()-Terms aufgetreten!:\r\n[{operand.X_Str}]";
                            return null;

                        }
                        // isFctPolynom returned false for the sin operand.
                        errorText = $"In der Integrationsgruppe tan(ax) ist ein unbekannter sin()-Term aufgetreten!:\r\n[{operand.X_Str}]";
                        return null;

                    }

                    // Any operand whose group is not tan, cos or sin ends the solve, because this
                    // group cannot mix in other integral types.
                    errorText = $"Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\nHier in der Integrationsgruppe tan(ax) ist ein unbekannter Operand aufgetreten!\r\n\r\nOperand = [{operand.getOperand()}]";
                    return null;
                }

                /*******************************************************
                 * Integrations-Besonderheiten zu dieser Integrierungsart
                 ******************************************************/

                if (n_Str.Length == 0)
                {
                    // With no single tan operand n defaults to 0, e.g. for 1/(c*tan(ax)+b) on its
                    // own.
                    n_Str = "0";
                }

                if (b_Str.Length == 0)
                {
                    // With no tan sum the b exponent defaults to 0, so isHit always receives
                    // numeric text.
                    b_Str = "0";
                }

                /*********************************************************
                 * Da es zwei verschiedene Formen von Integralen gibt die eingruppiert werden, muss eins dieser gewählt werden, und beim Lösen diese
                 * Lösung benutzt werden - oder eich widersprechen?...
                 * cos_power_Str und sin_power_Str 
                 *********************************************************/
                if (cos_power_Str.Length == 0 && sin_power_Str.Length == 0)
                {
                    // cs_Str is the exponent of whichever of sin or cos appeared, or 0 if neither
                    // did; e.g. tan(ax)^2 * cos(ax)^-1 gives n=2, b=0, cs=-1. When both appeared,
                    // solve returns null and leaves errorText as it was, which after an accepted
                    // loop is empty.
                    cs_Str = "0";
                }
                else if (sin_power_Str.Length == 0)
                {
                    cs_Str = cos_power_Str;
                }
                else if (cos_power_Str.Length == 0)
                {
                    cs_Str = sin_power_Str;
                }
                else
                {
                    /*******************************************************
                     * Fehler wird nicht abgefangen . . . 
                     ******************************************************/
                    return null;
                }

                // n and x are added only after the loop: n may be the default "0", and x maps to
                // the integration variable t.
                mcIntTableSymbol = new MCIntTableSymbol("n", n_Str);
                symbolList.Add(mcIntTableSymbol);

                mcIntTableSymbol = new MCIntTableSymbol("x", t);
                symbolList.Add(mcIntTableSymbol);

                // Both calls come after every symbol is in symbolList, so the pattern test and the
                // validity checks below see a, b, c, n, x and the sin/cos symbols.
                renderSymbolList();
                createLocalSymbolList();
                // The first pattern that is of tan/cot type, whose isHit accepts the tuple (0, n,
                // b, cs), and whose checkValidFcts passes wins, so list order decides between
                // several hits. The cast to MCIntPattern_TanCot runs only after the type test
                // succeeds, because of short-circuit evaluation.
                foreach (MCIntPattern mcItmPattern in mcIntPatternList)
                {
                    if (mcItmPattern.getIntPatternType() != MCIntPattern.MCIntPatternType.MCTANCOT ||
                        (mcItmPattern as MCIntPattern_TanCot).isHit("0", n_Str, b_Str, cs_Str) == false ||
                        checkValidFcts(mcItmPattern, ref errorText) == false)
                        continue;

                    // A check that failed on an earlier pattern may have written errorText, and
                    // that text is not cleared when a later pattern matches.
                    result = new MCExpressionIntegration.MCIntResult(mcItmPattern);
                    break;
                }

                // Poles and symbol substitution happen only on a hit, with attachPoles before
                // substituteSymbols.
                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }

                return result;
            }

            /// <summary>
            /// Reports this group as the tan(ax) group.
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCTanAx;
            }
        }

        private partial class MCIntGroupMCCotAx : MCExpressionIntegration.MCIntGroup
        {
            /// <summary>
            /// Static and shared by all instances: the cot-group entries of mcIntegrationTable,
            /// collected once by the static constructor.
            /// </summary>
            private static List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// The index set on each entry points into the isValidFcts array built in the instance
            /// constructor: 0 is isValidBC, 1 is isValidPowered_n and 2 is isValidBCGs_ForSinCos.
            /// So 421 and 424 check n, 425 checks b and c, and 395 and 397 check the sin/cos sum;
            /// 422, 423 and any other number keep whatever isValidFctIndex they already had.
            /// </summary>
            static MCIntGroupMCCotAx()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern itm in MCExpressionIntegration.mcIntegrationTable)
                {
                    if (itm.mcGroupId != MCIntPattern.MCIntGroupId.MCCotAx)
                    {
                        continue;
                    }
                    switch (itm.mcBrIntNr)
                    {
                        case 421:
                            itm.isValidFctIndex = new int[1] { 1 };
                            break;
                        case 424:
                            itm.isValidFctIndex = new int[1] { 1 };
                            break;
                        case 425:
                            itm.isValidFctIndex = new int[1] { 0 };
                            break;
                        case 395:
                            itm.isValidFctIndex = new int[1] { 2 };
                            break;
                        case 397:
                            itm.isValidFctIndex = new int[1] { 2 };
                            break;
                        case 422:
                            break;
                        case 423:
                            break;
                    }
                    // Every cot-group entry is added to the list, including those that match no
                    // case.
                    mcIntPatternList.Add(itm);
                }
            }

            /// <summary>
            /// Reads b and c from symbolList, treating a missing symbol as 0 and throwing if one
            /// does not evaluate to a real scalar. Only pattern 425 can pass: solution 0 or 2 needs
            /// b=1 and c=1, and any other solution needs b=1 and c=-1. E.g. b=1, c=-1 passes with
            /// solution 1 and fails with solution 2.
            /// </summary>
            private bool isValidBC(MCIntPattern mcPattern, ref string errorText)
            {
                bool v = false;
                double b;
                double c;
                MCIntTableSymbol info;
                info = symbolList.Find((x) => string.Compare(x.mcFct.name, "b") == 0);
                if (info == null)
                    b = 0;
                else
                {
                    MCSymTab mcSymTab = mcExpressionEval.eval(info.mcFct.fctStr, 0);
                    if (mcSymTab.isRealScalar() == false)
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                    b = mcSymTab.mcScalar.d_value;
                }
                info = symbolList.Find((x) => string.Compare(x.mcFct.name, "c") == 0);
                if (info == null)
                    c = 0;
                else
                {
                    MCSymTab mcSymTab = mcExpressionEval.eval(info.mcFct.fctStr, 0);
                    if (mcSymTab.isRealScalar() == false)
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    c = mcSymTab.mcScalar.d_value;
                }
                // For any pattern other than 425, v stays false and the error text is set.
                if (mcPattern.mcBrIntNr == 425)
                {
                    if (mcPattern.solutionNr == 0 || mcPattern.solutionNr == 2)
                        v = ((b == 1) && (c == 1));
                    else
                        v = ((b == 1) && (c == -1));
                }
                // errorText is written only on failure and is left untouched when the check
                // passes.
                if (v == false)
                    errorText =
                        $"Für die Koeffizienten b und c ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [{mcPattern.initialForm}]";
                return v;
            }

            /// <summary>
            /// n must exist and evaluate to a real scalar; otherwise this throws instead of
            /// returning false. Pattern 421 needs a whole n greater than 3 (4 passes, 3 and 4.5
            /// fail), and 424 needs a whole n other than -1 (-1 fails, -2 and 0 pass). Any other
            /// pattern number throws a configuration exception, so this check must be wired only to
            /// 421 and 424, as the static constructor does.
            /// </summary>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool v = false;
                MCIntTableSymbol mcInfo_n = symbolList.Find((x) => string.Compare(x.mcFct.name, "n") == 0);
                if (mcInfo_n == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }
                MCSymTab mcSymTab_n = mcExpressionEval.eval(mcInfo_n.mcFct.fctStr, 0);
                if (mcSymTab_n.isRealScalar() == false)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }
                double n = mcSymTab_n.mcScalar.d_value;
                switch (mcPattern.mcBrIntNr)
                {
                    case 421:
                        v = (MCScalar.isGanzZahl(n) && n > 3);
                        break;
                    case 424:
                        v = (MCScalar.isGanzZahl(n) && n != -1);
                        break;
                    default:
                        throw new Exception($"Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [{mcPattern.mcBrIntNr}]");
                }
                if (v == false)
                    errorText =
                        $"Das Zwischenergebnis 'n' wurde zu n=[{mcSymTab_n.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false)}] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [{mcPattern.initialForm}]";
                return v;
            }

            /// <summary>
            /// Reads ty, bsc and csc, with a missing bsc or csc counted as 0. Without ty it returns
            /// false and leaves errorText untouched. Pattern 395 needs ty 1 and 397 needs ty 2, and
            /// a mismatch also returns false without text. Then solution 0 needs bsc=1 and csc=1,
            /// and any other solution needs bsc=1 and csc=-1; e.g. pattern 397 with ty 2, solution
            /// 1, bsc 1 and csc -1 passes.
            /// </summary>
            private bool isValidBCGs_ForSinCos(MCIntPattern mcPattern, ref string errorText)
            {
                bool v = false;
                double b;
                double c;
                int ty = 0;
                MCIntTableSymbol mcInfo_ty = symbolList.Find((x) => string.Compare(x.mcFct.name, "ty") == 0);
                if (mcInfo_ty == null)
                    return false;
                MCSymTab symTab_a = mcExpressionEval.eval(mcInfo_ty.mcFct.fctStr, 0);
                if (symTab_a.isRealScalar() == false)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bcs' nicht als reeller Skalar berechnet werden!");
                }
                // The evaluated value is truncated to int, so 1.9 would count as 1.
                ty = (int)symTab_a.mcScalar.d_value;
                MCIntTableSymbol mcInfo = symbolList.Find((x) => string.Compare(x.mcFct.name, "bsc") == 0);
                if (mcInfo == null)
                    b = 0;
                else
                {
                    MCSymTab mcSymTab_b = mcExpressionEval.eval(mcInfo.mcFct.fctStr, 0);
                    if (mcSymTab_b.isRealScalar() == false)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bcs' nicht als reeller Skalar berechnet werden!");
                    }
                    b = mcSymTab_b.mcScalar.d_value;
                }
                mcInfo = symbolList.Find((x) => string.Compare(x.mcFct.name, "csc") == 0);
                if (mcInfo == null)
                    c = 0;
                else
                {
                    MCSymTab mcSymTab_c = mcExpressionEval.eval(mcInfo.mcFct.fctStr, 0);
                    if (mcSymTab_c.isRealScalar() == false)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    c = mcSymTab_c.mcScalar.d_value;
                }
                if ((mcPattern.mcBrIntNr == 395) && (ty != 1))
                {
                    return false;
                }
                if ((mcPattern.mcBrIntNr == 397) && (ty != 2))
                {
                    return false;
                }
                // Only 395 and 397 can set v; any other pattern number leaves it false and gets
                // the error text.
                switch (mcPattern.mcBrIntNr)
                {
                    case 395:
                    case 397:
                        if (mcPattern.solutionNr == 0)
                            v = ((b == 1) && (c == 1));
                        else
                            v = ((b == 1) && (c == -1));
                        break;
                }
                if (v == false)
                    errorText =
                        $"Für die Koeffizienten bsc und csc ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [{mcPattern.initialForm}]";
                return v;
            }

            /// <summary>
            /// The delegate order must match the isValidFctIndex values set in the static
            /// constructor, because reordering it would attach the wrong check to each pattern.
            /// </summary>
            public MCIntGroupMCCotAx(MCExpressionIntegration mcTEI, MCExpressionIntegration.MCIntegrationPart mcIP, string tIntVar)
              : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[3]
                {
                    isValidBC,
                    isValidPowered_n,
                    isValidBCGs_ForSinCos
                };

                // attachPoles picks these entries by their fixed positions 0 to 9, so inserting or
                // removing one shifts every mapping. Entries 1 and 4 are built from the same
                // arguments but are chosen for different pattern numbers.
                mcIntPoleArray = new MCIntPole[10]
                {
                  new MCIntPoleSingle("0"),
                  new MCIntPoleSingleRepeat("0", "pi/a"),
                  new MCIntPoleSingleRepeat("-pi/(4*a)", "pi/a"),
                  new MCIntPoleSingleRepeat("pi/(4*a)", "pi/a"),
                  new MCIntPoleSingleRepeat("0", "pi/a"),
                  new MCIntPoleSingleRepeat("-pi/(2*a)", "2*pi/a"),
                  new MCIntPoleSingleRepeat("pi/(2*a)", "2*pi/a"),
                  new MCIntPoleSingleRepeat("pi/(2*a)", "pi/a"),
                  new MCIntPoleSingleRepeat("-pi/a", "2*pi/a"),
                  new MCIntPoleSingleRepeat("0", "2*pi/a")
                };
            }

            /// <summary>
            /// Returns without change when there is no pole array or no pole list. Pattern 423 adds
            /// entry 0; 425 adds 2 for solution 0 or 2 and 3 for 1 or 3; 394 and 396 add 7; 395 and
            /// 397 add 4; 395 and 396 add 5 for solution 0 and 6 for solution 1; 394 and 397 add 8
            /// for solution 0 and 9 for solution 1. E.g. pattern 397 with solution 1 receives
            /// entries 4 and 9.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                    return;
                int brIntNr = result.mcPattern.mcBrIntNr;
                int num = 0;
                if (brIntNr == 423)
                    result.mcPoleList.Add(mcIntPoleArray[num]);
                int num2 = 1;
                // The range 418 to 424 takes in 421, 422, 423 and 424, so pattern 423 receives
                // entry 1 in addition to entry 0.
                if (brIntNr >= 418 && brIntNr <= 424)
                    result.mcPoleList.Add(mcIntPoleArray[num2]);
                int num3 = 2;
                int num4 = 3;
                if (brIntNr == 425)
                {
                    if (result.mcPattern.solutionNr == 0)
                        result.mcPoleList.Add(mcIntPoleArray[num3]);
                    else if (result.mcPattern.solutionNr == 1)
                        result.mcPoleList.Add(mcIntPoleArray[num4]);
                    else if (result.mcPattern.solutionNr == 2)
                        result.mcPoleList.Add(mcIntPoleArray[num3]);
                    else if (result.mcPattern.solutionNr == 3)
                        result.mcPoleList.Add(mcIntPoleArray[num4]);
                }
                int num5 = 4;
                int num6 = 7;
                if (brIntNr == 394 || brIntNr == 396)
                    result.mcPoleList.Add(mcIntPoleArray[num6]);
                if (brIntNr == 395 || brIntNr == 397)
                    result.mcPoleList.Add(mcIntPoleArray[num5]);
                int num7 = 5;
                int num8 = 6;
                if (brIntNr == 395 || brIntNr == 396)
                {
                    if (result.mcPattern.solutionNr == 0)
                        result.mcPoleList.Add(mcIntPoleArray[num7]);
                    else if (result.mcPattern.solutionNr == 1)
                        result.mcPoleList.Add(mcIntPoleArray[num8]);
                }
                int num9 = 8;
                int num10 = 9;
                if (brIntNr == 394 || brIntNr == 397)
                {
                    if (result.mcPattern.solutionNr == 0)
                        result.mcPoleList.Add(mcIntPoleArray[num9]);
                    else
                    {
                        // A solution number other than 0 or 1 adds nothing here. This return is
                        // the method's last step, so it skips no other pole.
                        if (result.mcPattern.solutionNr != 1)
                            return;
                        result.mcPoleList.Add(mcIntPoleArray[num10]);
                    }
                }
            }
        }
    }
}
