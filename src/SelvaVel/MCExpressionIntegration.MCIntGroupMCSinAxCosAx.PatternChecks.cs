/*
 * Checks whether an integration-table entry for sine/cosine-of-a·x integrands fits the symbol
 * values found during matching, and chooses which periodic poles go with the chosen entry. Each of
 * the four predicate methods reads named symbols from symbolList and evaluates them with
 * mcExpressionEval. It then tests those values against rules keyed on the pattern's mcBrIntNr and
 * solutionNr. On rejection it writes a German message into errorText, and it throws when a symbol
 * does not evaluate to a real scalar. The constructor registers the predicates in isValidFcts and
 * builds mcIntPoleArray, which attachPoles indexes by position to add poles to a result.
 * isValidPowered_nm caches evaluated exponents in mcSymTab_n and mcSymTab_m, which the constructor
 * sets to null.
 */
using System;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        private partial class MCIntGroupMCSinAxCosAx : MCIntGroup
        {
            /// <summary>
            /// Evaluates the coefficients b, c and g and tests them against exact values or sign
            /// rules for patterns 392 to 407. A coefficient whose symbol was not captured counts as
            /// 0. For example, pattern 392 with solutionNr 0 needs b=1, c=0, g=1, and any other
            /// solutionNr needs b=1, c=0, g=-1.
            /// </summary>
            private bool isValidBCG(MCIntPattern mcPattern, ref string errorText)
            {
                // Starts false so that any pattern number missing from the switch below is
                // rejected with the message.
                bool isValidBCG_1_f = false;

                double d_b, d_c, d_g;
                // String.Compare with two arguments is case-sensitive, so only a symbol named
                // exactly "b" matches; Find returns null when none exists, which is read as b = 0.
                MCIntTableSymbol symbol_b = symbolList.Find(x => String.Compare(x.mcFct.name, "b") == 0);
                if (symbol_b == null)
                {
                    d_b = 0d;
                }
                else
                {
                    // The symbol's expression string is evaluated now; a complex or non-scalar
                    // result aborts the integration by throwing instead of returning false.
                    MCSymTab mcSymTaB = mcExpressionEval.eval(symbol_b.mcFct.fctStr);
                    if (!mcSymTaB.isRealScalar())
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                    }
                    d_b = mcSymTaB.mcScalar.d_value;
                }

                MCIntTableSymbol symbol_c = symbolList.Find(x => String.Compare(x.mcFct.name, "c") == 0);
                if (symbol_c == null)
                {
                    d_c = 0d;
                }
                else
                {
                    MCSymTab mcSymTaC = mcExpressionEval.eval(symbol_c.mcFct.fctStr);
                    if (!mcSymTaC.isRealScalar())
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    d_c = mcSymTaC.mcScalar.d_value;
                }

                MCIntTableSymbol symbol_g = symbolList.Find(x => String.Compare(x.mcFct.name, "g") == 0);
                if (symbol_g == null)
                {
                    d_g = 0d;
                }
                else
                {
                    MCSymTab mcSymTaG = mcExpressionEval.eval(symbol_g.mcFct.fctStr);
                    if (!mcSymTaG.isRealScalar())
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'g' nicht als reeller Skalar berechnet werden!");
                    }
                    d_g = mcSymTaG.mcScalar.d_value;
                }

                // All comparisons are exact floating-point equality, so a computed 0.9999999 for b
                // does not count as 1.
                switch (mcPattern.mcBrIntNr)
                {
                    // The ternary selects a sign: solutionNr 0 takes the positive variant, and
                    // every other solutionNr takes the negated variant of c or g.
                    case 392: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==0d && d_g==1d:d_b==1d && d_c==0d && d_g==-1d; break;
                    case 393: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==1d && d_g==0d:d_b==1d && d_c==-1d && d_g==0d; break;
                    case 394: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==0d && d_g==1d:d_b==1d && d_c==0d && d_g==-1d; break;
                    case 395: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==1d && d_g==0d:d_b==1d && d_c==-1d && d_g==0d; break;
                    case 396: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==1d && d_g==0d:d_b==1d && d_c==-1d && d_g==0d; break;
                    case 397: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==0d && d_g==1d:d_b==1d && d_c==0d && d_g==-1d; break;
                    case 398: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==0d && d_c==1d && d_g==1d:d_b==0d && d_c==1d && d_g==-1d; break;
                    case 399: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==0d && d_c==1d && d_g==1d:d_b==0d && d_c==1d && d_g==-1d; break;
                    case 400: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==0d && d_c==1d && d_g==1d:d_b==0d && d_c==1d && d_g==-1d; break;
                    case 401: isValidBCG_1_f = mcPattern.solutionNr == 0 ? d_b==1d && d_c==1d && d_g==1d:d_b==1d && d_c==-1d && d_g==1d; break;
                    // Patterns 402 to 404 each need exactly one of b, c, g to be zero and the
                    // other two to be non-zero.
                    case 402: isValidBCG_1_f = d_b==0d && d_c!=0d && d_g!=0d; break;
                    case 403: isValidBCG_1_f = d_b!=0d && d_c==0d && d_g!=0d; break;
                    case 404: isValidBCG_1_f = d_b!=0d && d_c!=0d && d_g==0d; break;
                    // All three must be non-zero. solutionNr 0 and 2 need b² > g² + c², and the
                    // others need b² < g² + c²; for example, b=3, c=1, g=2 gives 9 > 5, so it
                    // passes only solutions 0 and 2. Equality fails both.
                    case 405: isValidBCG_1_f = mcPattern.solutionNr==0||mcPattern.solutionNr==2 ? d_b!=0d && d_c!=0d && d_g!=0d && d_b*d_b>d_g*d_g+d_c*d_c : d_b!=0d && d_c!=0d && d_g!=0d && d_b*d_b<d_g*d_g+d_c*d_c ; break;
                    // Patterns 406 and 407 share b = 0 and g > 0 and differ only in the sign of c.
                    case 406: isValidBCG_1_f = d_b==0d && d_c>0d && d_g>0d; break;
                    case 407: isValidBCG_1_f = d_b==0d && d_c<0d && d_g>0d; break;
                }
                // errorText is written only on rejection, so on success the caller's string is
                // left as it was.
                if (!isValidBCG_1_f)
                {
                    errorText = "Für die Koeffizienten b, c und g ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                return isValidBCG_1_f;
            }

            /// <summary>
            /// Looks up only the exponent symbols the pattern uses, evaluates them or takes the
            /// cached result, and requires both values to be whole numbers before applying
            /// per-pattern range rules. An exponent that is not needed stays 0 unless a cached
            /// value exists.
            /// </summary>
            private bool isValidPowered_nm(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValidPowered_nm_1_f = false;

                MCIntTableSymbol symbol_n = null; 
                MCIntTableSymbol symbol_m = null; 

                double nd = 0;
                double md = 0;
                // The first switch only decides which of n and m to look up. The empty cases 370
                // to 388 look up nothing, and they have no case in the second switch, so they
                // reach its default and throw once the integer test passes.
                switch (mcPattern.mcBrIntNr)
                {
                    case 356: 
                    case 368:
                    case 379:
                    case 383:
                    case 386:
                    case 389: 
                        symbol_n = symbolList.Find(x => String.Compare(x.mcFct.name, "n") == 0);
                    break;
                    case 357:
                    case 367:
                    case 372:
                    case 375:
                    case 378:
                    case 390: 
                        symbol_m = symbolList.Find(x => String.Compare(x.mcFct.name, "m") == 0);
                    break;
                    case 358:
                    case 369:
                    case 380:
                    case 391: 
                        symbol_n = symbolList.Find(x => String.Compare(x.mcFct.name, "n") == 0);
                        symbol_m = symbolList.Find(x => String.Compare(x.mcFct.name, "m") == 0);
                    break;
                    case 370:
                        break;
                    case 371:
                        break;
                    case 373:
                        break;
                    case 374:
                        break;
                    case 376:
                        break;
                    case 377:
                        break;
                    case 381:
                        break;
                    case 382:
                        break;
                    case 384:
                        break;
                    case 385:
                        break;
                    case 387:
                        break;
                    case 388:
                        break;
                }

                // A cached table wins over the symbol. Once n has been evaluated, later calls
                // reuse that value, even for patterns that only look up m.
                if (mcSymTab_n != null)
                {
                    nd = mcSymTab_n.mcScalar.d_value;
                }
                else if (symbol_n != null)
                {
                    // The evaluated table is stored in the field so that later checks skip
                    // re-evaluating n.
                    mcSymTab_n = mcExpressionEval.eval(symbol_n.mcFct.fctStr);
                    if (mcSymTab_n.isRealScalar())
                    {
                        nd = mcSymTab_n.mcScalar.d_value;
                    }
                    else
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                    }
                }

                // Same caching rule as for n: a stored mcSymTab_m takes priority over a fresh
                // lookup of the symbol.
                if (mcSymTab_m != null) 
                {
                    md = mcSymTab_m.mcScalar.d_value;
                }
                else if (symbol_m != null)
                {
                    mcSymTab_m = mcExpressionEval.eval(symbol_m.mcFct.fctStr);
                    if (mcSymTab_m.isRealScalar())
                    {
                        md = mcSymTab_m.mcScalar.d_value;
                    }
                    else
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'm', nicht als reeller Skalar berechnet werden!");
                    }
                }
                // The assignment inside the condition first sets the flag to the whole-number test
                // of both values; a fractional exponent rejects the pattern without reaching the
                // range rules.
                if ((isValidPowered_nm_1_f = (MCScalar.isGanzZahl(nd) && MCScalar.isGanzZahl(md))))
                {
                    switch (mcPattern.mcBrIntNr)
                    {
                        // Pattern 356 accepts any integer n except -1; the patterns after it need
                        // n ≤ -4 (n < -3) or, for 379, n ≥ 4.
                        case 356: isValidPowered_nm_1_f = nd != -1; break;
                        case 368: isValidPowered_nm_1_f = nd < -3; break;
                        case 379: isValidPowered_nm_1_f = nd > 3; break;
                        case 383: isValidPowered_nm_1_f = nd < -3; break;
                        case 386: isValidPowered_nm_1_f = nd < -3; break;
                        case 389: isValidPowered_nm_1_f = nd < -3; break;
                        // The m-only patterns mirror the n rules: 357 excludes m = -1, 390 needs m
                        // ≥ 4, and the rest need m ≤ -4.
                        case 357: isValidPowered_nm_1_f = md != -1; break;
                        case 367: isValidPowered_nm_1_f = md < -3; break;
                        case 372: isValidPowered_nm_1_f = md < -3; break;
                        case 375: isValidPowered_nm_1_f = md < -3; break;
                        case 378: isValidPowered_nm_1_f = md < -3; break;
                        case 390: isValidPowered_nm_1_f = md > 3; break;
                        case 358: 
                            // Both exponents must be at least 2, and the solution picks which one
                            // is larger; n = m = 2 passes both. A solutionNr other than 0 or 1
                            // keeps the true value from the integer test.
                            if (mcPattern.solutionNr == 0)
                            {
                                isValidPowered_nm_1_f = nd >= 2 && md >= 2 && nd >= md;
                            }
                            else if (mcPattern.solutionNr == 1)
                            {
                                isValidPowered_nm_1_f = nd >= 2 && md >= 2 && md >= nd;
                            }
                        break;
                        case 369: 
                            // Mirrors case 358 for negative exponents: both must be ≤ -3, and the
                            // solution picks which one is more negative.
                            if (mcPattern.solutionNr == 0)
                            {
                                isValidPowered_nm_1_f = nd <= -3 && md <= -3 && nd <= md;
                            }
                            else if (mcPattern.solutionNr == 1)
                            {
                                isValidPowered_nm_1_f = nd <= -3 && md <= -3 && md <= nd;
                            }
                        break;
                        // Each solution has its own relation, and afterwards every one also needs
                        // n > 0 and m < 0. Examples: n=3, m=-3 passes solution 3; n=1, m=-3 passes
                        // 4; n=2, m=-5 passes 0 (2 < 4); n=5, m=-2 passes 1 (3 < 5).
                        case 380:
                            if (mcPattern.solutionNr == 3)
                            {
                                isValidPowered_nm_1_f = (md + 0) == -(nd + 0);
                            }
                            else if (mcPattern.solutionNr == 4)
                            {
                                isValidPowered_nm_1_f = nd + 2 == -(md + 0);
                            }
                            else if (mcPattern.solutionNr == 0)
                            {
                                isValidPowered_nm_1_f = md < -1 && nd < -md - 1;
                            }
                            else if (mcPattern.solutionNr == 1)
                            {
                                isValidPowered_nm_1_f = nd != -md && -md + 1 < nd;
                            }
                            else if (mcPattern.solutionNr == 2)
                            {
                                isValidPowered_nm_1_f = md < -1;
                            }
                            // This final sign requirement is applied after the per-solution test,
                            // so a solution relation alone cannot accept positive m or negative n.
                            isValidPowered_nm_1_f = isValidPowered_nm_1_f && nd > 0 && md < 0;
                        break;
                        // Same rules as case 380 with the roles of n and m swapped: here m must be
                        // positive and n negative.
                        case 391:
                            if (mcPattern.solutionNr == 3)
                            {
                                isValidPowered_nm_1_f = (nd + 0) == -(md + 0);
                            }
                            else if (mcPattern.solutionNr == 4)
                            {
                                isValidPowered_nm_1_f = md + 2 == -(nd + 0);
                            }
                            else if (mcPattern.solutionNr == 0)
                            {
                                isValidPowered_nm_1_f = nd < -1 && md < -nd - 1;
                            }
                            else if (mcPattern.solutionNr == 1)
                            {
                                isValidPowered_nm_1_f = md != -nd && -nd + 1 < md;
                            }
                            else if (mcPattern.solutionNr == 2)
                            {
                                isValidPowered_nm_1_f = nd < -1;
                            }
                            isValidPowered_nm_1_f = isValidPowered_nm_1_f && md > 0 && nd < 0;
                        break;
                        // Reached for a pattern number that passes the integer test but has no
                        // rule here; it throws a configuration error rather than returning false.
                        default: throw new Exception("Konfigurationsfehler in der Integration! - Das ok eines Exponenten 'n' oder 'm' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr + "]");
                    }
                }
                if (!isValidPowered_nm_1_f)
                {
                    // Both n and m are formatted with the display precision, so an exponent that
                    // the pattern did not use shows as 0 or as its cached value.
                    errorText = "Das Zwischenergebnis 'n' bzw 'm' wurde zu n=[" + MCExpression.getValueString(nd, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] und m=[" + MCExpression.getValueString(md, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                return isValidPowered_nm_1_f;
            }

            /// <summary>
            /// Handles symbol f for two patterns. Pattern 354 is valid only when f is absent, and
            /// pattern 408 needs f present. For patterns that go on to the evaluation, a must exist
            /// and a and f must evaluate to different real values.
            /// </summary>
            private bool isValidNr408(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValidNr408_1_f = false;

                MCIntTableSymbol symbol_f = symbolList.Find(x => String.Compare(x.mcFct.name, "f") == 0);
                // For 354 the answer depends only on whether f was captured; no expression is
                // evaluated.
                if (mcPattern.mcBrIntNr == 354)
                {
                    isValidNr408_1_f = symbol_f == null;
                    if (!isValidNr408_1_f)
                    {
                        errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n[ symbol_f " + (symbol_f==null ? "== null" : "!= null") + "]!\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                    }
                    return isValidNr408_1_f;
                }

                // 408 without f is rejected at once, before a is looked up or anything is
                // evaluated.
                if (mcPattern.mcBrIntNr == 408 && symbol_f == null)
                {
                    isValidNr408_1_f = false;
                    if (!isValidNr408_1_f)
                    {
                        errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n[ symbol_f " + (symbol_f == null ? "== null" : "!= null") + "]!\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                    }
                    return isValidNr408_1_f;
                }


                // A missing a is treated as a broken match and throws rather than rejecting the
                // pattern.
                MCIntTableSymbol symbol_a = symbolList.Find(x => String.Compare(x.mcFct.name, "a") == 0);
                if (symbol_a == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                }

                MCSymTab mcSymTaF = mcExpressionEval.eval(symbol_f.mcFct.fctStr);
                if (!mcSymTaF.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab mcSymTaA = mcExpressionEval.eval(symbol_a.mcFct.fctStr);
                if (!mcSymTaA.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                }
                double d_f = mcSymTaF.mcScalar.d_value;
                // Exact inequality: a=2 and f=2 rejects the entry, while a=2 and f=2.0000001
                // accepts it.
                isValidNr408_1_f = mcSymTaA.mcScalar.d_value != d_f;
                if (!isValidNr408_1_f)
                {
                    // At this point f was found and evaluated, so the message always reports "!=
                    // null".
                    errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n[ symbol_f " + (symbol_f == null ? "== null" : "!= null") + "]!\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                return isValidNr408_1_f;
            }

            /// <summary>
            /// Compares atan(g/c) with atan2(g, c); they agree within 1e-15 when c &gt; 0 and
            /// differ by about ±π when c &lt; 0. This tells which quadrant branch the entry needs.
            /// c and g default to 0 when not captured.
            /// </summary>
            private bool isValidTheta(MCIntPattern mcPattern, ref string errorText)
            {
                bool isTheta_1_f = false;

                double d_c, d_g;
                MCIntTableSymbol symbol_c = symbolList.Find(x => String.Compare(x.mcFct.name, "c") == 0);
                if (symbol_c == null)
                {
                    d_c = 0d;
                }
                else
                {
                    MCSymTab mcSymTaC = mcExpressionEval.eval(symbol_c.mcFct.fctStr);
                    if (!mcSymTaC.isRealScalar())
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    d_c = mcSymTaC.mcScalar.d_value;
                }

                MCIntTableSymbol symbol_g = symbolList.Find(x => String.Compare(x.mcFct.name, "g") == 0);
                if (symbol_g == null)
                {
                    d_g = 0d;
                }
                else
                {
                    MCSymTab mcSymTaG = mcExpressionEval.eval(symbol_g.mcFct.fctStr);
                    if (!mcSymTaG.isRealScalar())
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'g' nicht als reeller Skalar berechnet werden!");
                    }
                    d_g = mcSymTaG.mcScalar.d_value;
                }

                // Only patterns 402 and 405 are handled; any other number leaves the flag false
                // and is rejected.
                switch (mcPattern.mcBrIntNr)
                {
                    case 402:
                        if (mcPattern.solutionNr==0)
                        {
                            // Example: c=-1, g=1 gives atan(-1) = -π/4 against atan2 = 3π/4, so
                            // solution 0 fails and the other solution passes. With c = g = 0, 0/0
                            // is NaN, so both the < and the >= test are false and every solution
                            // fails.
                            isTheta_1_f = Math.Abs(Math.Atan(d_g / d_c) - Math.Atan2(d_g, d_c)) < 1e-15;
                        }
                        else
                        {
                            isTheta_1_f = Math.Abs(Math.Atan(d_g / d_c) - Math.Atan2(d_g, d_c)) >= 1e-15;
                        }
                    break;
                    case 405:
                        // Solutions 0 and 1 of pattern 405 take the agreeing branch, and solutions
                        // 2 and 3 the differing one, which pairs with the b² test in isValidBCG.
                        if (mcPattern.solutionNr==0 || mcPattern.solutionNr == 1)
                        {
                            isTheta_1_f = Math.Abs(Math.Atan(d_g / d_c) - Math.Atan2(d_g, d_c)) <  1e-15;
                        }
                        else
                        {
                            isTheta_1_f = Math.Abs(Math.Atan(d_g / d_c) - Math.Atan2(d_g, d_c)) >= 1e-15;
                        }
                    break;
                }
                if (!isTheta_1_f)
                {
                    errorText = "Für die Koeffizienten b, c und g ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                return isTheta_1_f;
            }

            /// <summary>
            /// Sets up the group with the four validity predicates and the table of pole
            /// expressions in terms of a, b, c, g, gs and cs.
            /// </summary>
            public MCIntGroupMCSinAxCosAx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                // The order here is the order of the delegate array, and each method matches
                // isValidFctDelegate: a pattern plus a ref error string, returning bool.
                isValidFcts = new isValidFctDelegate[] { isValidBCG, isValidPowered_nm, isValidNr408, isValidTheta };
                // Each entry pairs a location expression with a second expression such as pi/a or
                // 2*pi/a. attachPoles refers to entries only by index, so inserting or reordering
                // entries shifts every pole it adds. Some entries repeat the same expressions at
                // different indices (1 and 12, 2 and 13, 6 and 14).
                mcIntPoleArray = new MCIntPole[]
                {
                    new MCIntPoleSingleRepeat("0", "pi/a"), 
                    new MCIntPoleSingleRepeat("-pi/(2*a)", "2*pi/a"),
                    new MCIntPoleSingleRepeat("pi/(2*a)", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("asin(-b/c)/a", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("(-asin(-b/c)+pi)/a", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("pi/(2*a)", "pi/a"), //5
                    new MCIntPoleSingleRepeat("-pi/a", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("0", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("acos(-b/g)/a", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("-acos(-b/g)/a", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("atan(-g/c)/a", "pi/a"), //10
                    new MCIntPoleSingleRepeat("atan(-gs/cs)/a", "pi/a"), 
                    new MCIntPoleSingleRepeat("-pi/(2*a)", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("pi/(2*a)", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("-pi/a", "2*pi/a"), 
                    new MCIntPoleSingleRepeat("(asin(-b/sqrt(sqr(g)+sqr(c)))-atan(g/c))/a", "2*pi/a"), //15
                    new MCIntPoleSingleRepeat("(-asin(-b/sqrt(sqr(g)+sqr(c)))+pi-atan(g/c))/a", "2*pi/a"), 
                };
                // Clearing the exponent caches makes the first isValidPowered_nm call evaluate n
                // and m from the symbols.
                mcSymTab_n = null;
                mcSymTab_m = null;
            }
            /// <summary>
            /// Adds pole entries to the result's pole list by pattern number. The blocks are
            /// independent, so one pattern can collect poles from several of them. For example, 394
            /// with solutionNr 0 gets index 5 ("pi/(2*a)", pi/a) and then index 6 ("-pi/a"). It
            /// returns without changes when there is no array, no result or no pole list.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }
                int poleNr = result.mcPattern.mcBrIntNr;
                int n_0 = 0; //Pole at "0"
                int n_pi = 5; //Pole at "pi/(2*a)"
                // Patterns 359 to 369 receive both the pole at 0 and the one at pi/(2*a).
                if (poleNr >= 359 && poleNr <= 369)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_0]);//"0"
                    result.mcPoleList.Add(mcIntPoleArray[n_pi]);//"pi/(2*a)"
                }
                // This range plus 393, 394 and 396 gets only the pi/(2*a) pole with repeat pi/a.
                if ((poleNr >= 370 && poleNr <= 380) || poleNr == 393 || poleNr == 394 || poleNr == 396)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_pi]); //"pi/(2*a)"
                }
                // 381 to 392 plus 395 and 397 get only the 0 pole with repeat pi/a.
                if ((poleNr >= 381 && poleNr <= 392) || poleNr == 395 || poleNr == 397)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_0]); //"0"
                }
                int nN0 = 1; //"-pi/(2*a)"
                int nNpi = 2; //"pi/(2*a)"
                // A solutionNr other than 0 or 1 adds nothing in this block.
                if (poleNr == 393 || poleNr == 395 || poleNr == 396)
                {
                    if (result.mcPattern.solutionNr == 0)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[nN0]); //"-pi/(2*a)"
                    }
                    else if (result.mcPattern.solutionNr == 1)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[nNpi]); //"pi/(2*a)"
                    }
                }
                // The same two index variables are reused for the ±pi/a and 0 poles with repeat
                // 2*pi/a.
                nN0 = 6; //"-pi/a"
                nNpi = 7; //"0"
                if (poleNr == 392 || poleNr == 394 || poleNr == 397)
                {
                    if (result.mcPattern.solutionNr == 0)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[nN0]); //"-pi/a"
                    }
                    else if (result.mcPattern.solutionNr == 1)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[nNpi]); //"0"
                    }
                }
                n_0 = 3; //"asin(-b/c)"
                // Pattern 404 gets the two asin-based poles at indices 3 and 4, which depend on b
                // and c being evaluable with |b/c| ≤ 1.
                if (poleNr == 404)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_0]);//"asin(-b/c)"
                    result.mcPoleList.Add(mcIntPoleArray[n_0 + 1]);//"pi - asin(-b/c)"
                }
                n_0 = 8; //"acos(-b/g)"
                if (poleNr == 403)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_0]);//"acos(-b/g)"
                    result.mcPoleList.Add(mcIntPoleArray[n_0 + 1]);//"-acos(-b/g)"
                }
                n_0 = 10; //"atan(-g/c)"
                // && binds tighter than ||, so this means 398 to 400, or 402.
                if (poleNr >= 398 && poleNr <= 400 || poleNr == 402)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_0]);//"atan(-g/c)"
                }
                n_0 = 11; //"atan(-gs/cs)"
                // Pattern 407 is the only one that uses the expression with gs and cs.
                if (poleNr == 407)
                {
                    result.mcPoleList.Add(mcIntPoleArray[n_0]);//"atan(-gs/cs)"
                }

                n_0 = 12; //"-pi/(2*a)"
                if (poleNr == 401)
                {
                    //n_0 is only allowed iff solutionNr == 0, 
                    //n_0+1 is only allowed iff solutionNr == 1, 
                    //n_0+2 is always included
                    if (result.mcPattern.solutionNr == 0)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[n_0]);//"-pi/(2*a)"
                    }
                    else if (result.mcPattern.solutionNr == 1)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[n_0 + 1]);//"pi/(2*a)"
                    }
                    result.mcPoleList.Add(mcIntPoleArray[n_0 + 2]);//"-pi/a"
                }
                n_0 = 15; //"(asin(-b/sqrt(sqr(g)+sqr(c)))-atan(g/c))"
                // Only solutions 1 and 3 of pattern 405 get the two asin/atan poles; solutions 0
                // and 2 get no poles from this method.
                if (poleNr == 405)
                {
                    if (result.mcPattern.solutionNr == 1 || result.mcPattern.solutionNr == 3)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[n_0]);//"(asin(-b/sqrt(sqr(g)+sqr(c)))-atan(g/c))"
                        result.mcPoleList.Add(mcIntPoleArray[n_0+1]);//"(-asin(-b/sqrt(sqr(g)+sqr(c)))+pi-atan(g/c))"
                    }
                }
            }
        }
    }
}
