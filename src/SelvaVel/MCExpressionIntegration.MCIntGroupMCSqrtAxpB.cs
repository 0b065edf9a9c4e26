/*
 * Sorts integrands built from powers of x and one or two square-rooted linear terms, and matches
 * them against a table of known integral forms. solve breaks the integrand's operands into named
 * symbols in the shared symbolList: a, b and nX for the first linear term, f, g and nY for the
 * second, and nx for the summed power of plain x. It then adds derived formulas and scans
 * mcIntPatternList for a pattern that matches the exponents and passes checkValidFcts. If no
 * pattern fits, it swaps the roles of the two terms with swapXY and scans the two-term patterns
 * once more. The private validators evaluate symbols numerically through mcExpressionEval, so they
 * depend on solve having filled symbolList first. A matching pattern gets its pole markers from
 * attachPoles before substituteSymbols is applied.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using static SelvaVel.MCExpression;
using static SelvaVel.MCExpressionIntegration;
using static SelvaVel.MCPolynomialElement;
using System.Windows.Controls;
using System.Runtime.InteropServices.ComTypes;
using System.CodeDom;
using System.Numerics;
using System.Security.Cryptography;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        // Integralpool für die Berechnung Polstellen
        partial class MCIntGroupMCSqrtAxpB : MCIntGroup
        {
            /// <summary>
            /// Der Standard-Konstruktor
            /// </summary>
            public MCIntGroupMCSqrtAxpB(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                // isValidFcts festlegen
                this.isValidFcts =
                    new MCIntGroup.isValidFctDelegate[] {
                        new MCIntGroup.isValidFctDelegate(isValidB),
                        new MCIntGroup.isValidFctDelegate(isValidAF),
                        new MCIntGroup.isValidFctDelegate(isValidDeltaF),
                        new MCIntGroup.isValidFctDelegate(isValidPowered_n),
                        new MCIntGroup.isValidFctDelegate(isValidNr241),
                        new MCIntGroup.isValidFctDelegate(isValidSquareRootedPoweredn),
                        new MCIntGroup.isValidFctDelegate(isValidNr263),
                        new MCIntGroup.isValidFctDelegate(isValidNr264To266)
                    };
                // Die Array mit den Polstellendefinitionen aufbauen:
                // sqrt(a*x+b) --------Pole---------  sqrt(f*x+g)
                //      *         0     -b/a    -g/f      *
                mcIntPoleArray =
                    new MCIntPole[3] {
                        new MCIntPoleSingle("0"),
                        new MCIntPoleSingle("-b/a"),
                        new MCIntPoleSingle("-g/f")
                    };
            }
            /* Validierungsmethoden: */
            private bool isValidB(MCIntPattern mcPattern, ref string errorText)
            {
                // Accepts only table integral 127 and picks its variant by the sign of b. With b
                // evaluated to 3, variant 1 passes (3 >= 0) and variant 2 fails; with b = -3 it is
                // the other way round. Variant 0 and any other variant number are rejected.
                bool ret = false;
                // Zuerst den der Variablen b zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        // The name comparison is exact and case-sensitive, and the symbol only
                        // exists after solve has added it to symbolList.
                        return string.Compare(x.mcFct.name, "b") == 0;
                    });
                if (ts == null)
                {
                    // A missing symbol aborts the whole integration with an exception instead of
                    // just rejecting this pattern.
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                }
                // The formula is evaluated with argument 0, and any result that is not a real
                // scalar throws rather than returning false.
                MCSymTab stb = mcExpressionEval.eval(ts.mcFct.fctStr, 0);
                if (!stb.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }
                // Integral 127 einmalig?
                if (mcPattern.mcBrIntNr == 127)
                {
                    // Nummer 127
                    if (mcPattern.solutionNr == 0)
                    {
                        ret = false;
                    }
                    // Variante 1
                    else if (mcPattern.solutionNr == 1)
                    {
                        ret = stb.mcScalar.d_value >= 0.0;
                    }
                    // Variante 2
                    else if (mcPattern.solutionNr == 2)
                    {
                        ret = stb.mcScalar.d_value < 0.0;
                    }
                    // Sonst?
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    // Being called for any other integral number means a pattern has the wrong
                    // validator configured, so this throws instead of returning false.
                    throw new Exception("Konfigurationsfehler! - isValidB() für ein hier nicht korrektes bzw. unbekanntes Pattern aufgerufen!");
                }
                if (!ret)
                {
                    // errorText is only written on rejection, so an earlier message in it stays
                    // untouched when the pattern is accepted.
                    errorText = "Für den Koeffizienten b ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                // Fertig
                return (ret);
            }
            private bool isValidAF(MCIntPattern mcPattern, ref string errorText)
            {
                // Decides the variants of integral 146 by the sign of the product a*f. For a = 2
                // and f = -1 the product is -2, so solution 0 (needs a product below zero) passes
                // and solution 2 (needs a product >= 0) fails. Solution 1 and unknown numbers are
                // rejected.
                bool ret = false;
                // Zuerst den der Variablen a zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_a =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "a") == 0;
                    });
                // Both a and f must be present; f only exists when solve found a second linear
                // term, otherwise this throws.
                if (ts_a == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                }
                // Dann den der Variablen f zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_f =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "f") == 0;
                    });
                if (ts_f == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab sta = mcExpressionEval.eval(ts_a.mcFct.fctStr, 0);
                if (!sta.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab stf = mcExpressionEval.eval(ts_f.mcFct.fctStr, 0);
                if (!stf.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
                }
                // Only the sign of the product is used, so a = -2, f = -1 counts the same as a =
                // 2, f = 1 (product 2, solution 2).
                double d_val = sta.mcScalar.d_value * stf.mcScalar.d_value;

                // Integral 146 einmalig?
                if (mcPattern.mcBrIntNr == 146)
                {
                    // Nummer 146
                    if (mcPattern.solutionNr == 0)
                    {
                        // A product of exactly 0.0, for example when a is zero, never selects
                        // solution 0; it falls under solution 2.
                        ret = d_val < 0.0;
                    }
                    else if (mcPattern.solutionNr == 1)
                    {
                        ret = false;
                    }
                    // Nummer 146
                    else if (mcPattern.solutionNr == 2)
                    {
                        ret = d_val >= 0.0;  
                    }
                    // Sonst?
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    // Any integral number other than 146 is treated as a configuration error and
                    // throws.
                    throw new Exception("Konfigurationsfehler! - isValidAF() für ein hier nicht korrektes bzw. unbekanntes Pattern aufgerufen!");
                }
                if (!ret)
                {
                    errorText = "Für die Koeffizienten a und f ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                // Fertig
                return (ret);
            }
            private bool isValidDeltaF(MCIntPattern mcPattern, ref string errorText)
            {
                // Decides the two variants of integral 149 by the sign of delta*f, where delta is
                // the formula b*f-a*g that solve defines (and swapXY negates). Example: a=1, b=2,
                // f=3, g=4 gives delta = 6-4 = 2 and delta*f = 6, so solution 1 (>= 0) passes and
                // solution 0 (below zero) fails.
                bool ret = false;
                // Zuerst den der Variablen deltaf zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_delta =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "delta") == 0;
                    });
                if (ts_delta == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");
                }
                // Dann den der Variablen f zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_f =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "f") == 0;
                    });
                if (ts_f == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab stdelta = mcExpressionEval.eval(ts_delta.mcFct.fctStr, 0);
                if (!stdelta.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab stf = mcExpressionEval.eval(ts_f.mcFct.fctStr, 0);
                if (!stf.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
                }
                // The product of two separately evaluated reals; the error text below labels it
                // deltaf and gives its formula as (b*f-a*g)*f.
                double d_val = stdelta.mcScalar.d_value * stf.mcScalar.d_value;

                // Integral 149?
                if (mcPattern.mcBrIntNr == 149)
                {
                    // Nummer 149
                    if (mcPattern.solutionNr == 0)
                    {
                        ret = d_val < 0.0;
                    }
                    // Nummer 149
                    else if (mcPattern.solutionNr == 1)
                    {
                        ret = d_val >= 0.0;
                    }
                    // Sonst?
                    else
                    {
                        ret = false;
                    }
                }
                else
                {
                    throw new Exception("Konfigurationsfehler! - isValidDeltaF() für ein hier nicht korrektes bzw. unbekanntes Pattern aufgerufen!");
                }
                if (!ret)
                {
                    // The product is printed using the display precision format of the main option
                    // element.
                    errorText = "Das Zwischenergebnis 'deltaf' wurde zu deltaf=" + getValueString(d_val, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + " berechnet. Für dieses deltaf ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]\r\nmit deltaf = [ (b*f-a*g)*f ]";
                }
                // Fertig
                return (ret);
            }
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                // Validates the exponent n for integrals 131, 140-145 and 153-156. The symbol that
                // holds n depends on the integral: nx (summed powers of plain x) for 131, nX
                // (power of the first root term) for 140-145, and nY (power of the second) for
                // 153-156.
                bool ret = false;
                // Zuerst den der Variablen n zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_nX = null;
                // nx and nX differ only in letter case, and the comparison is case-sensitive, so
                // they are two distinct symbols.
                if (mcPattern.mcBrIntNr == 131)
                {
                    ts_nX =
                        symbolList.Find(delegate (MCIntTableSymbol x)
                        {
                            return string.Compare(x.mcFct.name, "nx") == 0;
                        });
                }
                else if (mcPattern.mcBrIntNr >= 140 && mcPattern.mcBrIntNr <= 145)
                {
                    ts_nX =
                        symbolList.Find(delegate (MCIntTableSymbol x)
                        {
                            return string.Compare(x.mcFct.name, "nX") == 0;
                        });
                }
                else if (mcPattern.mcBrIntNr >= 153 && mcPattern.mcBrIntNr <= 156)
                {
                    ts_nX =
                        symbolList.Find(delegate (MCIntTableSymbol x)
                        {
                            return string.Compare(x.mcFct.name, "nY") == 0;
                        });
                }
                // Any integral number outside these ranges leaves ts_nX null, so it ends here with
                // the not-found exception rather than with the configuration error further down.
                if (ts_nX == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab stn = mcExpressionEval.eval(ts_nX.mcFct.fctStr, 0);
                if (stn.isRealScalar())
                {
                    double d_n = stn.mcScalar.d_value;
                    // Computed once before branching, although only the 140-145 branches read it.
                    bool testSquare = isSquareRooted(d_n);

                    // Integral 131
                    if (mcPattern.mcBrIntNr == 131)
                    {
                        // 131 needs an integer exponent strictly below -2: -3 passes, -2 fails.
                        ret = MCScalar.isGanzZahl(d_n) && d_n < -2.0;
                    }
                    // Integral 140
                    else if (mcPattern.mcBrIntNr == 140)
                    {
                        // 140 to 143 share one rule: n must pass the isSquareRooted test and
                        // exceed 1.5.
                        ret = testSquare && d_n > 1.5;
                    }
                    // Integral 141
                    else if (mcPattern.mcBrIntNr == 141)
                    {
                        ret = testSquare && d_n > 1.5;
                    }
                    // Integral 142
                    else if (mcPattern.mcBrIntNr == 142)
                    {
                        ret = testSquare && d_n > 1.5;
                    }
                    // Integral 143
                    else if (mcPattern.mcBrIntNr == 143)
                    {
                        ret = testSquare && d_n > 1.5;
                    }
                    // Integral 144
                    else if (mcPattern.mcBrIntNr == 144)
                    {
                        // 144 and 145 use the mirrored rule for negative exponents below -1.5.
                        ret = testSquare && d_n < -1.5;
                    }
                    // Integral 145
                    else if (mcPattern.mcBrIntNr == 145)
                    {
                        ret = testSquare && d_n < -1.5;
                    }
                    // Integral 153
                    else if (mcPattern.mcBrIntNr == 153)
                    {
                        // 153 to 156 accept n when 2*n passes isGanzZahl, within bounds that
                        // depend on the sign. n = 0.5 fails the n >= 1.0 bound of 153 and 155. n =
                        // -1.5 fails 154 (needs <= -2.0) but meets the bound of 156 (<= -1.5).
                        ret = MCScalar.isGanzZahl(2.0 * d_n) && d_n >= 1.0;
                    }
                    // Integral 154
                    else if (mcPattern.mcBrIntNr == 154)
                    {
                        ret = MCScalar.isGanzZahl(2.0 * d_n) && d_n <= -2.0;
                    }
                    // Integral 155
                    else if (mcPattern.mcBrIntNr == 155)
                    {
                        ret = MCScalar.isGanzZahl(2.0 * d_n) && d_n >= 1.0;
                    }
                    // Integral 156
                    else if (mcPattern.mcBrIntNr == 156)
                    {
                        ret = MCScalar.isGanzZahl(2.0 * d_n) && d_n <= -1.5;
                    }
                    else
                    {
                        // Reaching this else needs a number inside one of the looked-up ranges but
                        // without its own rule, which none of the ranges above has; it is a guard
                        // for later additions.
                        throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                    }
                }
                else
                {
                    // A non-real exponent throws instead of rejecting the pattern.
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }
                if (!ret)
                {
                    // The message shows the evaluated n at display precision.
                    errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + stn.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                // Fertig
                return (ret);
            }
            private bool isValidNr241(MCIntPattern mcPattern, ref string errorText)
            {
                // Chooses among four solution variants by the sign of a and of delta_mb2. solve
                // defines delta_mb2 as -sqr(b); the message writes it as 4*a*c-sqr(b), with c
                // fixed to 0. The pattern number is not checked, and a variant number above 3
                // leaves ret false. Example: a = 1, b = 0 gives delta_mb2 = 0, so variants 0 and 2
                // pass. With a = 1, b = 2, delta_mb2 = -4 and only variant 0 passes.
                bool ret = false;
                // Zuerst den der Variablen a zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_a =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "a") == 0;
                    });
                if (ts_a == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                }
                // Dann den der Variablen delta_mb2 zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_delta_mb2 =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "delta_mb2") == 0;
                    });
                if (ts_delta_mb2 == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta_mb2' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab stdelta_mb2 = mcExpressionEval.eval(ts_delta_mb2.mcFct.fctStr, 0);
                if (!stdelta_mb2.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'delta_mb2' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab sta = mcExpressionEval.eval(ts_a.mcFct.fctStr, 0);
                if (!sta.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                }
                // Both values are evaluated before any variant is tested, so a non-real a or
                // delta_mb2 throws even for variant 0, which reads only a.
                double d_delta = stdelta_mb2.mcScalar.d_value;
                double d_a = sta.mcScalar.d_value;

                if (mcPattern.solutionNr == 0)
                {
                    ret = d_a > 0.0;
                }
                else if (mcPattern.solutionNr == 1)
                {
                    ret = d_a > 0.0 && d_delta > 0.0;
                }
                else if (mcPattern.solutionNr == 2)
                {
                    // This is an exact double comparison, so only a delta_mb2 of exactly 0.0
                    // selects this variant.
                    ret = d_a > 0.0 && d_delta == 0.0;
                }
                else if (mcPattern.solutionNr == 3)
                {
                    // The only variant for a negative a; it also needs a negative delta_mb2, for
                    // example a = -1 with b = 2 (-4).
                    ret = d_a < 0.0 && d_delta < 0.0;
                }
                if (!ret)
                {
                    MCOptions mcOpts = MCOptions.getMainOptionElement();
                    // The message lists a and delta_mb2 so the user can see which sign condition
                    // failed.
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral zu berechnen." +
                                " Als Lösung kommen eine asin()-, arsinh()- oder log()-Funktion in Frage." +
                                " Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt allerdings" +
                                " keine dieser Lösungen in Frage." + "\r\n\r\n" +
                                "a = [" + MCExpression.getValueString(d_a, mcOpts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]" + "\r\n" +
                                "delta_mb2 = [4*a*c-sqr(b)] = [-sqr(b)] = [" + MCExpression.getValueString(d_delta, mcOpts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]";
                }
                // Fertig
                return (ret);
            }
            private bool isValidSquareRootedPoweredn(MCIntPattern mcPattern, ref string errorText)
            {
                // Checks integrals 244, 248, 251, 256 and 262, which relate two exponents: nX, the
                // power of the root term, and nx, the summed power of plain x. Both values must
                // pass isSquareRooted. nx must then equal nX, nX+1 or nX-1, depending on the
                // integral, compared exactly as doubles.
                bool ret = false;
                // Zuerst den der Variablen nX und nx zugeordneten Funktionsterme nachschlagen und auswerten
                MCIntTableSymbol ts_nx =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "nX") == 0;
                    });
                if (ts_nx == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'nX' nicht gefunden werden!");
                }
                MCIntTableSymbol ts_nx1 =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "nx") == 0;
                    });
                if (ts_nx1 == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'nx' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab stnx = mcExpressionEval.eval(ts_nx.mcFct.fctStr, 0);
                // Either exponent failing to evaluate to a real scalar aborts with an exception.
                if (!stnx.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'nX', nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab stnx1 = mcExpressionEval.eval(ts_nx1.mcFct.fctStr, 0);
                if (!stnx1.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'nx', nicht als reeller Skalar berechnet werden!");
                }
                double d_nX = stnx.mcScalar.d_value;
                double d_nx = stnx1.mcScalar.d_value;
                bool testSquareX = isSquareRooted(d_nX);
                bool testSquarex = isSquareRooted(d_nx);

                // Worked case for 251: nX = -2.5 and nx = -1.5 satisfy nX below -1.5 and nx == nX
                // + 1, provided both pass isSquareRooted. nX = -1.5 fails the strict bound.
                if (mcPattern.mcBrIntNr == 244)
                {
                    ret = testSquarex && testSquareX && d_nX < -2.5 && d_nx == d_nX;
                }
                else if (mcPattern.mcBrIntNr == 248)
                {
                    ret = testSquarex && testSquareX && d_nX > 2.5 && d_nx == d_nX;
                }
                else if (mcPattern.mcBrIntNr == 251)
                {
                    ret = testSquarex && testSquareX && d_nX < -1.5 && d_nx == d_nX + 1;
                }
                else if (mcPattern.mcBrIntNr == 256)
                {
                    ret = testSquarex && testSquareX && d_nX > 1.5 && d_nx == d_nX + 1;
                }
                else if (mcPattern.mcBrIntNr == 262)
                {
                    ret = testSquarex && testSquareX && d_nX > 0.5 && d_nx == d_nX - 1;
                }
                else
                {
                    // Any other integral number is treated as a misconfigured pattern and throws.
                    throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }

                if (!ret)
                {
                    MCOptions mcOpts = MCOptions.getMainOptionElement();
                    // The message reports the value of nX only, even when the mismatch came from
                    // nx.
                    errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + stnx.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                }
                // Fertig
                return (ret);
            }
            private bool isValidNr263(MCIntPattern mcPattern, ref string errorText)
            {
                /*
                 * Nr.263   integrate(1/(x*sqrt(a*x^2+b*x));x) 
                 * Hier darf b nicht zu Null werden.
                 */
                // Nr. 263
                // Zuerst den der Variablen b zugeordneten Funktionsterm nachschlagen und auswerten
                MCIntTableSymbol ts_b =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "b") == 0;
                    });
                if (ts_b == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab stb = mcExpressionEval.eval(ts_b.mcFct.fctStr, 0);
                if (!stb.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }
                // Accepts any b other than exactly 0.0, so a tiny value such as 1e-12 still
                // passes. The pattern argument is not read.
                double d_b = stb.mcScalar.d_value;
                bool testNull = d_b != 0.0;

                if (!testNull)
                {
                    MCOptions mcOpts = MCOptions.getMainOptionElement();
                    // errorText is only set for b equal to zero, and the returned flag is testNull
                    // itself.
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral von 1/((x*sqrt(a*x^2+b*x)) zu berechnen." +
                                " Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt keine Lösung in Frage." + "\r\n\r\n" +
                                "b = [" + MCExpression.getValueString(d_b, mcOpts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]";
                }
                // Fertig
                return (testNull);
            }
            private bool isValidNr264To266(MCIntPattern mcPattern, ref string errorText)
            {
                // Accepts only a equal to exactly -1 and a non-zero b, the term sqrt(-x^2+b*x)
                // named in the message. a = -1, b = 2 passes; a = -2 or b = 0 fails. The pattern
                // number is not checked.
                bool ret = false;
                // Zuerst die beiden gefundenen Koeffizienten nachschlagen und auswerten
                MCIntTableSymbol ts_a =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "a") == 0;
                    });
                if (ts_a == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                }
                MCIntTableSymbol ts_b =
                    symbolList.Find(delegate (MCIntTableSymbol x)
                    {
                        return string.Compare(x.mcFct.name, "b") == 0;
                    });
                if (ts_b == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                }

                // Ergebnis ermitteln
                MCSymTab sta = mcExpressionEval.eval(ts_a.mcFct.fctStr, 0);
                if (!sta.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab stb = mcExpressionEval.eval(ts_b.mcFct.fctStr, 0);
                if (!stb.isRealScalar())
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }
                double ra = sta.mcScalar.d_value;
                double rb = stb.mcScalar.d_value;
                // -1 is compared as a double, so a value of -0.9999 computed for a is rejected.
                ret = ra == -1 && rb != 0;

                if (!ret)
                {
                    MCOptions mcOpts = MCOptions.getMainOptionElement();
                    errorText = "Für diese Koeffizienten ist es nicht möglich das Integral mit dem Term sqrt(-x^2+b*x) zu berechnen."
                                + " Für die Koeffizienten a,b und c in dem Term sqrt(a*x^2+bx+c) kommt keine Lösung in Frage." + "\r\n\r\n"
                                + "a = [" + MCExpression.getValueString(ra, mcOpts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]\r\n"
                                + "b = [" + MCExpression.getValueString(rb, mcOpts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "]";
                }
                // Fertig
                return (ret);
            }
            // überschriebene Methoden
            protected override void attachPoles(MCIntResult result)
            {
                // With no pole array or no pole list on the result nothing is added. A null result
                // also lands here, through the null-conditional access.
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }
                // Markers are taken by position from mcIntPoleArray as built in the constructor:
                // index 0 is x = 0, index 1 is -b/a and index 2 is -g/f.
                int mcIntNr = result.mcPattern.mcBrIntNr;
                int idx = 0;
                // 0, wo immer es geht
                if (mcIntNr >= 127 && mcIntNr <= 131 || mcIntNr == 135 || mcIntNr >= 138 && mcIntNr <= 139
                        || mcIntNr >= 143 && mcIntNr <= 145 || mcIntNr >= 258 && mcIntNr <= 261
                        || mcIntNr >= 263 && mcIntNr <= 265)
                {
                    // x = 0 is marked for integrals 127-131, 135, 138-139, 143-145, 258-261 and
                    // 263-265, without looking at any symbol value.
                    result.mcPoleList.Add(mcIntPoleArray[idx]);
                }

                // a * x + b ^ nX
                idx = 1;
                // -b/a, where a*x+b vanishes, is marked only when the first term's exponent is
                // negative. nX = -0.5 adds the marker, nX = 0.5 does not. A non-real nX adds
                // nothing, but a missing nX symbol throws.
                if (mcIntNr >= 121 && mcIntNr <= 145 || mcIntNr >= 241 && mcIntNr <= 266
                        || mcIntNr >= 146 && mcIntNr <= 156)
                {
                    MCIntTableSymbol ts_nX =
                        symbolList.Find(delegate (MCIntTableSymbol x)
                            {
                                return string.Compare(x.mcFct.name, "nX") == 0;
                            });
                    if (ts_nX == null)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'nX' für die Polstellen-Berechnung nicht gefunden werden!");
                    }
                    MCSymTab stnX = mcExpressionEval.eval(ts_nX.mcFct.fctStr, 0);
                    // The sign test reads the current formula of nX, so it sees the second term's
                    // exponent if swapXY renamed the symbols before this call.
                    if (stnX.isRealScalar() && stnX.mcScalar.d_value < 0.0)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[idx]);
                    }
                }
                // f * x + g ^ nY
                idx = 2;
                // The same rule applies to -g/f and nY for integrals 146-156. nY only exists when
                // solve found a second linear term; otherwise the lookup below throws.
                if (mcIntNr >= 146 && mcIntNr <= 156)
                {
                    MCIntTableSymbol ts_nY =
                        symbolList.Find(delegate (MCIntTableSymbol x)
                            {
                                return string.Compare(x.mcFct.name, "nY") == 0;
                            });
                    if (ts_nY == null)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'nY' für die Polstellen-Berechnung nicht gefunden werden!");
                    }
                    MCSymTab stnY = mcExpressionEval.eval(ts_nY.mcFct.fctStr, 0);
                    if (stnY.isRealScalar() && stnY.mcScalar.d_value < 0.0)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[idx]);
                    }
                }
                return;
            }
            /* Berechnungsmethoden */
            public override MCIntResult solve(out string errorText)
            {
                // Grundelemente vorbereiten:
                // Summe der Potenzen von x
                string nxServe = "0";
                // Exponent des ersten Ausdrucks sqrt(a*x+b)
                string XPower_Str = string.Empty;
                // Exponent des zweiten Ausdrucks sqrt(f*x+g)
                string YPower_Str = string.Empty;

                // MCPolynomialElement 
                MCPolynomialElement mcPE;
                // Symboltabelle MCExpressionIntegration.MCIntTableSymbol
                MCIntTableSymbol ts;

                // ---
                // Result, hier direkt vorbereitet, daher mit return ergebnisnull aussteigen
                //
                MCIntResult mcIntRslt = null;
                // Error vorbesetzen
                errorText = string.Empty;

                // Einrichten der internen Symboltabelle
                MCIntFxOperand mcIntFxOp;
                // Each operand of the integrand is sorted in turn. Powers of x are summed
                // symbolically into nxServe, starting from "0". The first linear-group operand
                // supplies a, b and nX; the second supplies f, g, nY and the derived delta and Y.
                // A third linear term, or any operand of another group, ends the method with null
                // and a message in errorText.
                for (int iWork = 0; iWork < mcIntPart.fx.Count; iWork++)
                {
                    mcIntFxOp = mcIntPart.fx[iWork];
                    // Several plain x factors are summed, so x^2 and x^-1 both add their power
                    // strings to nxServe.
                    if (mcIntFxOp.is_xPowered())
                    {
                        // Potenz von x hinzuzählen
                        doOperation(out nxServe, MCExpression.MCExprSymbolicOp.MCOP_PLUS, nxServe, mcIntFxOp.power_Str);
                    }
                    else if (mcIntFxOp.groupId == MCIntPattern.MCIntGroupId.MCAxpB
                                || mcIntFxOp.groupId == MCIntPattern.MCIntGroupId.MCSqrtAxpB
                                || mcIntFxOp.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll)
                    {
                        // Koeffizienten holen

                        /* Aufteilung der Variablen */
                        // Erst die A-Argumente
                        if (XPower_Str.Length == 0)
                        {
                            // An empty XPower_Str marks that no linear term has been taken yet.
                            // Setting it here sends the next linear operand into the Y branch.
                            XPower_Str = mcIntFxOp.power_Str;
                            // a ermitteln
                            mcPE = mcIntFxOp.X_elements?.Find(x => x.isOfPower(1));
                            // a is the coefficient of the power-1 element of the operand's
                            // polynomial and b that of the power-0 element. A missing element
                            // throws instead of returning null.
                            if (mcPE == null)
                            {
                                throw new Exception("In der Integrationsgruppe sqrt(ax+b) konnte das Element a nicht gefunden werden!" + "\r\n\r\n"
                                                        + "Operand = [" + mcIntFxOp.getOperand() + "]");
                            }
                            // The third argument is false for plain coefficients and exponents,
                            // and true for the formulas built from other symbols (delta, Y, X,
                            // delta_mb2, k).
                            ts = new MCIntTableSymbol("a", mcPE.coeffStr, false);
                            symbolList.Add(ts);

                            // b ermitteln
                            mcPE = mcIntFxOp.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPE == null)
                            {
                                throw new Exception("In der Integrationsgruppe sqrt(ax+b) konnte das Element b nicht gefunden werden!" + "\r\n\r\n"
                                                        + "Operand = [" + mcIntFxOp.getOperand() + "]");
                            }
                            ts = new MCIntTableSymbol("b", mcPE.coeffStr, false);
                            symbolList.Add(ts);

                            ts = new MCIntTableSymbol("nX", XPower_Str, false);
                            symbolList.Add(ts);
                        }
                        // Dann die B-Argumente
                        else if (YPower_Str.Length == 0)
                        {
                            // The second linear term is stored under f and g so that two-term
                            // patterns can refer to both terms at once.
                            YPower_Str = mcIntFxOp.power_Str;
                            // f ermitteln
                            mcPE = mcIntFxOp.X_elements?.Find(x => x.isOfPower(1));
                            if (mcPE == null)
                            {
                                throw new Exception("In der Integrationsgruppe sqrt(ax+b) konnte das Element f nicht gefunden werden!" + "\r\n\r\n"
                                                        + "Operand = [" + mcIntFxOp.getOperand() + "]");
                            }
                            ts = new MCIntTableSymbol("f", mcPE.coeffStr, false);
                            symbolList.Add(ts);

                            // g ermitteln
                            mcPE = mcIntFxOp.X_elements?.Find(x => x.isOfPower(0));
                            if (mcPE == null)
                            {
                                throw new Exception("In der Integrationsgruppe sqrt(ax+b) konnte das Element g nicht gefunden werden!" + "\r\n\r\n"
                                                        + "Operand = [" + mcIntFxOp.getOperand() + "]");
                            }
                            ts = new MCIntTableSymbol("g", mcPE.coeffStr, false);
                            symbolList.Add(ts);

                            // delta = b*f-a*g needs both terms, so it is only defined once the
                            // second term is known.
                            ts = new MCIntTableSymbol("delta", "b*f-a*g", true);
                            symbolList.Add(ts);

                            // Y is stored as a formula here. X is added after the loop because its
                            // form depends on the summed x power.
                            ts = new MCIntTableSymbol("Y", "f*x+g", true);
                            symbolList.Add(ts);

                            ts = new MCIntTableSymbol("nY", YPower_Str, false);
                            symbolList.Add(ts);
                        }
                        else
                        {
                            // A third linear term has no place in the X/Y patterns, so the method
                            // gives up. This method does not remove the symbols it has already
                            // added.
                            errorText = "Das Integral enthält mehrere verschiedene Ausdrücke der Form sqrt(a*x+b) und kann nicht integriert werden! ";
                            return null;
                        }
                    }
                    else
                    {
                        // Any operand that is neither a power of x nor one of the three linear
                        // group ids makes the integrand unclassifiable in this group.
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + "\r\n"
                                        + "Hier in der Integrationsgruppe sqrt(ax+b) ist ein unbekannter Operand aufgetreten!" + "\r\n\r\n"
                                        + "Operand = [" + mcIntFxOp.getOperand() + "]";
                        return null;
                    }
                    // --- end of for
                }

                // Eine potenzierte (Übergeordnete) Wurzel im Term?
                bool squareRoot_X = false;
                // The summed x power is evaluated numerically with a fresh evaluator. If it is a
                // real scalar passing isSquareRooted, X becomes a*sqr(x)+b*x instead of a*x+b; a
                // non-real result keeps the linear form.
                MCSymTab stn = new MCExpressionEval(T).eval(nxServe, 0);
                if (stn.isRealScalar())
                {
                    squareRoot_X = MCExpression.isSquareRooted(stn.mcScalar.d_value);
                }
                // Neue nx ohne Potenz aufbauen und hinzufügen
                ts = new MCIntTableSymbol("nx", nxServe, false);
                // nx holds the summed power string of plain x; the exponent validators read it as
                // the plain-x exponent.
                symbolList.Add(ts);
                // X, also der Ausdruck unter der Wurzel
                ts = new MCIntTableSymbol("X", (squareRoot_X ? "a*sqr(x)+b*x" : "a*x+b"), true);
                symbolList.Add(ts);
                // Das t als x übergeben
                ts = new MCIntTableSymbol("x", t, false);
                // x is bound to the integration variable t, so formulas such as X and Y are
                // expressed in it.
                symbolList.Add(ts);
                // Konstante c ist hier zur Zeit immer Null
                ts = new MCIntTableSymbol("c", "0", false);
                // With c fixed to 0, the quadratic a*x^2+b*x+c reduces to the a*sqr(x)+b*x form
                // that X may take above.
                symbolList.Add(ts);

                // Erforderliche Zwischensymbole ermitteln und als Symbole einfügen
                ts = new MCIntTableSymbol("delta_mb2", "-sqr(b)", true);
                // delta_mb2 is the symbol isValidNr241 tests; k is another formula in a and b.
                symbolList.Add(ts);
                ts = new MCIntTableSymbol("k", "-4*a/sqr(b)", true);
                symbolList.Add(ts);

                // Vor dem Aufbau der lokalen Symboltabelle müssen alle Zwischenergebnisse als Formeln vorliegen!
                renderSymbolList();

                // Eine in allen Exemplaren identischen eigene Symboltabelle für die Patternauswertung einrichten
                createLocalSymbolList();

                /* Einordnen des Integrals in die bekannten/vorhandenen Integralformen */
                // 1) Versuche X zu beachten
                foreach (MCIntPattern mcIntPattern in mcIntPatternList)
                {
                    // X und Y beachten -> fertig:
                    if (YPower_Str.Length > 0 &&
                        (mcIntPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY
                            && ((MCIntPattern_XY)(mcIntPattern)).isHit(nxServe, XPower_Str, YPower_Str)
                            && checkValidFcts(mcIntPattern, ref errorText)))
                    {
                        // Pattern ist das Passende aus der Tabelle
                        mcIntRslt = new MCIntResult(mcIntPattern);
                        // The first pattern in list order that matches the exponents and passes
                        // checkValidFcts wins. With two linear terms only MCXY patterns are tried,
                        // with one only MCX patterns. errorText goes by reference to
                        // checkValidFcts for every candidate, so a message set there can remain
                        // when nothing matches.
                        break;
                    }
                    // nur X beachten -> fertig:
                    else if (YPower_Str.Length == 0 && XPower_Str.Length > 0 &&
                            (mcIntPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX
                              && ((MCIntPattern_X)(mcIntPattern)).isHit(nxServe, XPower_Str)
                              && checkValidFcts(mcIntPattern, ref errorText)))
                    {
                        // Pattern ist das Passende aus der Tabelle
                        mcIntRslt = new MCIntResult(mcIntPattern);
                        // Single-term case, reached only when no second term was found and the
                        // pattern's nx and X exponent match.
                        break;
                    }
                }

                // 2) Suche im anderen Tausch:
                if (mcIntRslt == null && YPower_Str.Length > 0)
                {
                    // Second pass, only with two linear terms. swapXY renames the symbols so the
                    // second term plays the X role, and createLocalSymbolList is called again
                    // after the renaming. Only MCXY patterns are tried in this pass.
                    swapXY(ref XPower_Str, ref YPower_Str);

                    // Eine in allen Exemplaren identischen eigene Symboltabelle für die Patternauswertung einrichten
                    createLocalSymbolList();

                    foreach (MCIntPattern mcIntPattern in mcIntPatternList)
                    {
                        // X und Y beachten -> fertig:
                        if (mcIntPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY
                                && ((MCIntPattern_XY)(mcIntPattern)).isHit(nxServe, XPower_Str, YPower_Str)
                                && checkValidFcts(mcIntPattern, ref errorText))
                        {
                            // Pattern ist das Passende aus der Tabelle
                            mcIntRslt = new MCIntResult(mcIntPattern);
                            break;
                        }
                    }
                }

                // ---
                // ggfs. den symbolischen Pole an Pole und mcIntPoleArray für die grafische Darstellung generieren
                if (mcIntRslt != null)
                {
                    // Poles are attached using the symbols as they stand at this point, including
                    // any renaming by swapXY, and substituteSymbols is then applied. With no match
                    // null is returned.
                    attachPoles(mcIntRslt);

                    substituteSymbols(mcIntRslt);
                }
                return (mcIntRslt);
            }
            /// <summary>
            /// Vertauscht die Bezeichnungen von a und f, b und g sowie nX und nY in der Symboltabelle, die die Berechnung des Integrals durchführt.
            /// wegen der Ausdrücke in MCIntPattern_XY, die nur auf die Variablen x und y mappen, muss dieser Tausch durchgeführt werden.
            /// </summary>
            /// <param name="XPower_Str">
            /// Enthält bei Aufruf den ersten Exponenten und bei Rückkehr den zweiten Exponenten.
            /// </param>
            /// <param name="YPower_Str">
            /// Enthält bei Aufruf den zweiten Exponenten und bei Rückkehr den ersten Exponenten.
            /// </param>
            private void swapXY(ref string XPower_Str, ref string YPower_Str)
            {
                // These lookups are not null-checked, so all eight symbols must exist. solve calls
                // this only after a second linear term has created f, g, Y and nY.
                MCIntTableSymbol ts_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                MCIntTableSymbol ts_b = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                MCIntTableSymbol ts_f = symbolList.Find(x => string.Compare(x.mcFct.name, "f") == 0);
                MCIntTableSymbol ts_g = symbolList.Find(x => string.Compare(x.mcFct.name, "g") == 0);

                MCIntTableSymbol ts_X = symbolList.Find(x => string.Compare(x.mcFct.name, "X") == 0);
                MCIntTableSymbol ts_Y = symbolList.Find(x => string.Compare(x.mcFct.name, "Y") == 0);
                MCIntTableSymbol ts_nX = symbolList.Find(x => string.Compare(x.mcFct.name, "nX") == 0);
                MCIntTableSymbol ts_nY = symbolList.Find(x => string.Compare(x.mcFct.name, "nY") == 0);

                // Namen untereinander tauschen
                ts_a.mcFct.name = "f";
                // Only the names are exchanged; apart from delta below, the symbols' formula
                // strings are left as they are.
                ts_b.mcFct.name = "g";
                ts_f.mcFct.name = "a";
                ts_g.mcFct.name = "b";

                ts_X.mcFct.name = "Y";
                ts_Y.mcFct.name = "X";
                ts_nX.mcFct.name = "nY";
                ts_nY.mcFct.name = "nX";

                // Exponenten x und y ebenfalls untereinander tauschen
                string str_help = XPower_Str;
                // The caller's exponent strings are exchanged too, so isHit receives the second
                // term's exponent as the X exponent.
                XPower_Str = YPower_Str;
                YPower_Str = str_help;

                // delta ist nun das negierte Ergebnis
                MCIntTableSymbol ts_delta = symbolList.Find(x => string.Compare(x.mcFct.name, "delta") == 0);
                // The stored delta formula gets a unary minus in front. With the roles exchanged,
                // b*f-a*g is the negative of its old value: a=1, b=2, f=3, g=4 give 2*3-1*4 = 2
                // before and 4*1-3*2 = -2 after.
                doOperation(out ts_delta.mcFct.fctStr, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ts_delta.mcFct.fctStr, null);
                return;
            }
            /* Aufrufbare FktZeiger als Getter für private Klassenattribute */
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                // solve's operand check accepts this same group id, alongside MCAxpB and
                // MCAxpB_Coll.
                return (MCIntPattern.MCIntGroupId.MCSqrtAxpB);
            }
        }

        // Integralpool für die Berechnung Polstellen
        class MCIntGroupMCSqrtAxpBSqrtFxpG
        {
            /// <summary>
            /// Takes no arguments and sets nothing; the class declares no other members.
            /// </summary>
            public MCIntGroupMCSqrtAxpBSqrtFxpG()
            {
            }
        }
        partial class MCIntGroupMCSqrtA2mx2 : MCIntGroup
        {
            /// <summary>
            /// Static, so one list is shared by every instance of this group; the static
            /// constructor below fills it once.
            /// </summary>
            static List<MCIntPattern> mcIntPatternList = null;
            static MCIntGroupMCSqrtA2mx2()
            {
                // Runs once before the class is first used and keeps only the table entries whose
                // group id is MCSqrtA2mx2, in table order.
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIntPattern in mcIntegrationTable)
                {
                    if (mcIntPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCSqrtA2mx2)
                    {
                        mcIntPatternList.Add(mcIntPattern);
                    }
                }
            }
            public MCIntGroupMCSqrtA2mx2(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                // No validators are registered for this group. The pole markers, at indices 0 to
                // 2, are x = 0, a and -a.
                this.isValidFcts = new MCIntGroup.isValidFctDelegate[] {  };
                // Die Array mit den Polstellendefinitionen aufbauen:
                // Pole     0     a   -a                         
                mcIntPoleArray =
                    new MCIntPole[3] {
                        new MCIntPoleSingle("0"),
                        new MCIntPoleSingle("a"),
                        new MCIntPoleSingle("-a"),
                    };
            }
        }
    }
}
