/*
 * Validates and annotates integral-table matches for the sin(ax) group. A static constructor picks
 * this group's entries out of mcIntegrationTable once. It writes into each chosen entry an
 * isValidFctIndex that points at one of the three check methods the instance constructor places in
 * isValidFcts, so the two lists must keep the same order. Each check reads the fitted coefficients
 * from symbolList by name, evaluates them with mcExpressionEval, and accepts or rejects the entry,
 * filling errorText on rejection. attachPoles then adds entries of mcIntPoleArray to a result
 * according to the entry's mcBrIntNr and solutionNr.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.Numerics;
using static System.Numerics.Complex;

using static SelvaVel.MCScalar;
using static SelvaVel.MCExpression;

namespace SelvaVel
{
    public partial class MCExpressionIntegration: MCExpression
    {
        // gruppe ::= sin(ax)
        private partial class MCIntGroupMCSinAx: MCIntGroup
        {
            // die Pole stehen in der Auflistung gleich an der entsprechend gleichen Index-Stelle
            // Nr293: Polstelle im Nenner für x == j*pi/a        alle j * pi/a
            // Nr294: Polstelle im Nenner für x == (2*j+1)*pi/2a alle (2j+1)*pi/2a
            // Nr295 .. Nr300: die selben Pole wie bei 293 .. 298 mit m statt a
            // Nr301: Polstelle im Nenner für x == (2*j+1)*pi/2a alle (2j+1)*pi/2a
            // Nr302: Polstelle im Nenner für x == j*pi/a        alle j * pi/a
            // Nr303, Nr304 haben keine Polstellen
            // --------------

            // Nr306: für "b > c"  Polstellen sw1 für sin(a*x+b)              sw1 == (pi/2-asin(c/b)+j2pi)/a; sw2 == (-pi/2-asin(c/b)+j2pi)/a j = 0 ...
            // Nr306: für "b < c"  Polstellen sw1 für sin(a*x+b)              sw1 == (pi/2-asin(c/b)+j2pi)/a; sw2 == (-pi/2-asin(c/b)+j2pi)/a j = 0 ...
            // Nr309: für "b > c"  Polstellen sw1 für sin(a*x+b)              sw1 == (pi-asin(c/b)+j2pi)/a;  sw2 == (-pi-asin(c/b)+j2pi)/a j = 0 ...
            // Nr309: für "b < c"  Polstellen sw1 für sin(a*x+b)              sw1 == (pi-asin(c/b)+j2pi)/a;  sw2 == (-pi-asin(c/b)+j2pi)/a Polstellen existieren nicht für Funktion
            // Nr304: Polstellen sw1 für x*sin(a*x), j == 1 ... n             sw1 == (j*pi)/a;  sw2 == (-j*pi)/a j = 1 ...

            // Nr312: für Integranden (A*sin(m-Ax)*sin(m+Ax))/sqrt(B^2*sin^2(m-Ax)-C^2*sin^2(m+Ax)) existieren bei "B > c > 0" 
            // Polstellen sw1 für sin(a*x+b)              sw1 == (pi/2-asin(c/b)+j2pi)/a; sw2 == (-pi/2-asin(c/b)+j2pi)/a j = 0 ...
            // und für "c < 0 < B" sowie sqrt(A*sin^2(m-Ax)-C^2*sin^2(m+Ax)) positiv bzw. für den Funktionswert größer 0
            // Polstellen sw1 für sin(a*x+b)              sw1 == (pi-asin(c/b)+j2pi)/a;  sw2 == (-pi-asin(c/b)+j2pi)/a  j = 0 ...
            // anderenfalls existieren keine Pole für die Funktion
            // --------------

            private static List<MCIntPattern> mcIntPatternList;
            /// <summary>
            /// Runs once before the type is first used, so mcIntPatternList is shared by every
            /// instance. The index values 0, 1 and 2 written below are positions in the isValidFcts
            /// array built by the instance constructor.
            /// </summary>
            static MCIntGroupMCSinAx()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcPattern in mcIntegrationTable)
                {
                    // Only this group's entries are kept; the rest of the table is skipped.
                    if (mcPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCSinAx)
                    {
                        switch (mcPattern.mcBrIntNr)
                        {
                            case 274: // -cos(ax)/a        für a == 1
                            case 305: // -1/f*cos(ax)      für a == f
                                // Index 2 selects isValidNr305, which treats 274 and 305 as a pair
                                // decided by whether the symbol f was found.
                                mcPattern.isValidFctIndex = new int[] { 2 /*isValidNr305*/ };
                                break;
                            case 293: // Die Gültigkeit ergibt sich allein aus der Auswahl m == n
                            case 294:
                            case 295:
                            case 296:
                            case 297:
                            case 298:
                            case 299:
                            case 300:
                            case 301:
                            case 302:
                            case 303:
                            case 304:
                                // Index 0 selects isValidABBsCCs, whose checks for these numbers
                                // test only b and c against fixed values.
                                mcPattern.isValidFctIndex = new int[] { 0 /*isValidABBsCCs*/ };
                                break;
                            case 306: // auf Gültigkeit in Abhängigkeit vom Vorzeichen von "c - b" abprüfen
                            case 311: // auf Gültigkeit, b > 0 und c > 0
                            case 312: // auf Gültigkeit in Abhängigkeit vom Vorzeichen von "c - B" abprüfen
                                // Also index 0, but for these three the check compares signs or
                                // magnitudes of b, c, bs and cs instead of fixed values.
                                mcPattern.isValidFctIndex = new int[] { 0 /*isValidABBsCCs*/ };
                                break;
                            case 278: // n muss positiv und > 4 sein
                            case 289: // n muss negativ und < -3 sein
                            case 292: // n muss negativ und < -2 sein
                                // Index 1 selects isValidPowered_nnx, which for these numbers
                                // reads the exponent from the symbol nx.
                                mcPattern.isValidFctIndex = new int[] { 1 /*isPoweredn_nx*/ };
                                break;
                            case 282: // == f(nx), n muss positiv und > 3 sein
                            case 285: // == f(nx), n muss negativ und < -2 sein
                                // Same index 1, but for these numbers the exponent is read from
                                // the symbol n.
                                mcPattern.isValidFctIndex = new int[] { 1 /*isPoweredn*/ };
                                break;
                        }
                        // The entry is added whether or not a case matched above; unmatched
                        // entries keep whatever isValidFctIndex they already carry.
                        mcIntPatternList.Add(mcPattern);
                    }
                }
            }

            /// <summary>
            /// Shared check for entries 293 to 304, 306, 311 and 312. It needs all five symbols a,
            /// b, c, bs and cs to be present and real, even where the case only tests b and c. A
            /// missing symbol therefore throws instead of rejecting the entry. Returns false for
            /// any number or solutionNr the switch does not handle.
            /// </summary>
            private bool isValidABBsCCs(MCIntPattern mcPattern, ref string errorText)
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
                MCIntTableSymbol mcGrpSymbol4 = symbolList.Find(x => string.Compare(x.mcFct.name, "bs") == 0);
                if (mcGrpSymbol4 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bs' nicht gefunden werden!");
                MCIntTableSymbol mcGrpSymbol5 = symbolList.Find(x => string.Compare(x.mcFct.name, "cs") == 0);
                if (mcGrpSymbol5 == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'cs' nicht gefunden werden!");

                MCSymTab mcSymTabA = mcExpressionEval.eval(mcGrpSymbol.mcFct.fctStr);
                if (!mcSymTabA.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabB = mcExpressionEval.eval(mcGrpSymbol2.mcFct.fctStr);
                if (!mcSymTabB.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabC = mcExpressionEval.eval(mcGrpSymbol3.mcFct.fctStr);
                if (!mcSymTabC.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabBs = mcExpressionEval.eval(mcGrpSymbol4.mcFct.fctStr);
                if (!mcSymTabBs.isRealScalar() && mcSymTabB.mcScalar.d_value >= 0.0)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bs' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTabCs = mcExpressionEval.eval(mcGrpSymbol5.mcFct.fctStr);
                if (!mcSymTabCs.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'cs' nicht als reeller Skalar berechnet werden!");

                double dA = mcSymTabA.mcScalar.d_value;
                double dB = mcSymTabB.mcScalar.d_value;
                double dC = mcSymTabC.mcScalar.d_value;
                // bs may be non-real only when b is negative, and then dBs becomes NaN. Case 312
                // requires b > 0, so NaN never reaches a comparison that could pass, and any
                // comparison with NaN is false anyway.
                double dBs = mcSymTabBs.isRealScalar() ? mcSymTabBs.mcScalar.d_value : double.NaN;
                double dCs = mcSymTabCs.mcScalar.d_value;

                switch (mcPattern.mcBrIntNr)
                {
                    // Equality here is exact floating-point comparison, so b and c must evaluate
                    // to exactly 1 or -1. For example b = 1, c = 1 passes and b = 1, c = -1 fails.
                    case 293: // Die Gültigkeit ergibt sich allein aus der Auswahl m == n , deshalb hier die Kontrolle des Zwischenergebnis b=m
                        bResult = dB == 1 && dC == 1;
                        break;
                    case 294: // deshalb hier die Kontrolle des Zwischenergebnis b==m
                        bResult = dB == 1 && dC == -1;
                        break;
                    case 295: // die kontrolle des Zwischeneregebnis c=m
                        bResult = dB == 1 && dC == 1;
                        break; 
                    case 296: // deshalb hier die Kontrolle des Zwischenergebnis c==m
                        bResult = dB == 1 && dC == -1;
                        break;
                    case 297:
                        // Solution 0 pairs with c == 1 and any other solutionNr with c == -1.
                        // attachPoles splits 297 and 298 the same way, choosing pole entry 2 for
                        // solution 0 and entry 3 for solution 1.
                        bResult = mcPattern.solutionNr == 0 ? dB == 1 && dC == 1 : dB == 1 && dC == -1;
                        break;
                    case 298:
                        bResult = mcPattern.solutionNr == 0 ? dB == 1 && dC == 1 : dB == 1 && dC == -1;
                        break;
                    case 299: // deshalb hier die Kontrolle des Zwischenergebnis b==m
                        bResult = dB == 1 && dC == 1;
                        break;
                    case 300: // deshalb hier die Kontrolle des Zwischenergebnis b==m
                        bResult = dB == 1 && dC == -1;
                        break;
                    case 301: // deshalb hier die Kontrolle des Zwischenergebnis c==m
                        bResult = dB == 1 && dC == 1;
                        break;
                    case 302: // deshalb hier die Kontrolle des Zwischenergebnis c==m
                        bResult = dB == 1 && dC == -1;
                        break;
                    case 303: // deshalb hier die Kontrolle des Zwischenergebnis b==m
                        bResult = dB == 1 && dC == 1;
                        break;
                    case 304: // deshalb hier die Kontrolle des Zwischenergebnis c==m
                        bResult = dB == 1 && dC == -1;
                        break;
                    case 306: // Gültigkeit in Abhängigkeit von |b| und |c|
                        // Compares squares, i.e. |b| against |c|. Example: b = 3, c = -2 gives 9 >
                        // 4, so only solution 0 holds; b = 2, c = 3 gives 4 < 9, so only solution
                        // 1 holds. With |b| == |c| neither holds, and any other solutionNr stays
                        // false.
                        if (mcPattern.solutionNr == 0)
                        {
                            bResult = dB * dB > dC * dC;
                        }
                        else
                        if (mcPattern.solutionNr == 1)
                        {
                            bResult = dB * dB < dC * dC;
                        }
                        break;
                    case 311: // 99% gültig, nur negative Ausreißer sind evtl. ausgeschlossen => b>0,c>0
                        // Both must be strictly positive, so zero for either rejects.
                        bResult = dB > 0 && dC > 0;
                        break;
                    case 312: // wenn c < 0 < b
                        if (mcPattern.solutionNr == 0)
                        {
                            // Both solutions need b > 0 and c < 0, and the bs/cs magnitude
                            // comparison then picks one. Example: bs = 1, cs = 2 gives 1 < 4, so
                            // only solution 1 passes. That case also keeps bs/cs inside asin's
                            // domain for pole entries 6 and 7.
                            bResult = dB > 0 && dC < 0 && (dBs * dBs) > (dCs* dCs);
                        }
                        else
                        if (mcPattern.solutionNr == 1)
                        {
                            bResult = dB > 0 && dC < 0 && (dCs * dCs) > (dBs * dBs);
                        }
                        break;
                }
                // errorText is written only on rejection and is left untouched when the entry is
                // accepted.
                if (!bResult)
                {
                    errorText = "Für die Koeffizienten b und c ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\n" +
                                "Integral: [" + mcPattern.initialForm + "]";
                }
                return bResult;
            }

            /// <summary>
            /// Exponent check for entries 278, 289, 292, 282 and 285. The first switch chooses
            /// which symbol holds the exponent. For any other number no symbol is chosen, so the
            /// not-found exception below is thrown before the second switch is reached.
            /// </summary>
            private bool isValidPowered_nnx(MCIntPattern mcPattern, ref string errorText)
            {
                bool bResult = false;
                MCIntTableSymbol mcGrpSymbol = null;
                switch (mcPattern.mcBrIntNr)
                {
                    case 278: // isPoweredn_nx
                    case 289:
                    case 292:
                        mcGrpSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "nx") == 0);
                        break;
                    case 282: // isPoweredn
                    case 285:
                        mcGrpSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                        break;
                }
                if (mcGrpSymbol == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' bzw 'nx' nicht gefunden werden!");

                MCSymTab mcSymTab = mcExpressionEval.eval(mcGrpSymbol.mcFct.fctStr);
                if (!mcSymTab.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n' bzw. 'nx', nicht als reeller Skalar berechnet werden!");
                double dN = mcSymTab.mcScalar.d_value;
                switch (mcPattern.mcBrIntNr)
                {
                    case 278: // n muss positive ganze Zahl sein
                        // The value must satisfy MCScalar.isGanzZahl and be strictly above 4. For
                        // example n = 5 passes, while n = 4 or n = 5.5 fails.
                        bResult = MCScalar.isGanzZahl(dN) && dN > 4;
                        break;
                    case 289: // n muss negative ganze Zahl sein
                        // Strictly below -3, so -4 passes and -3 fails. The cases below use -2 for
                        // 292 and 285, and 3 for 282.
                        bResult = MCScalar.isGanzZahl(dN) && dN < -3;
                        break;
                    case 292:  // n muss negative ganze Zahl sein
                        bResult = MCScalar.isGanzZahl(dN) && dN < -2;
                        break;
                    case 282: // n muss positive ganze Zahl sein
                        bResult = MCScalar.isGanzZahl(dN) && dN > 3;
                        break;
                    case 285: // n muss negative ganze Zahl sein
                        bResult = MCScalar.isGanzZahl(dN) && dN < -2;
                        break;
                    default:
                        throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\n" +
                                            "case: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }
                if (!bResult)
                {
                    // The message shows the evaluated exponent at display precision, so the user
                    // can see which value failed.
                    errorText = "Das Zwischenergebnis 'n' bzw 'nx' wurde zu n=[" + mcSymTab.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\n" +
                                "Integral: [" + mcPattern.initialForm + "]";
                }
                return bResult;
            }

            /// <summary>
            /// Decides between entries 274 and 305 by the symbol f. 274 is valid only when f is
            /// absent; 305 is valid only when f is present and |a| differs from |f|.
            /// </summary>
            private bool isValidNr305(MCIntPattern mcPattern, ref string errorText)
            {
                bool bResult = false;

                // f may legitimately be missing, so it is looked up without throwing; the branches
                // below handle null before f is evaluated.
                MCIntTableSymbol mcGrp_f = symbolList.Find(x => string.Compare(x.mcFct.name, "f") == 0);
                if(mcPattern.mcBrIntNr == 274)
                {
                    // das Zwischensymbol "f" darf nicht existieren
                    bResult = mcGrp_f == null; // somit gültig
                    if (!bResult)
                    {
                        errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n" +
                                    "[ symbol_f " + (mcGrp_f == null ? "== null" : "!= null") + "]!\r\n\r\n" + 
                                    "Integral: [" + mcPattern.initialForm + "]";
                    }
                    return bResult;
                }

                // null dort direkt oben beachten
                if(mcPattern.mcBrIntNr == 305 && mcGrp_f == null)
                {
                    // somit ungültig
                    bResult = false;
                    if (!bResult)
                    {
                        errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n" +
                                    "[ symbol_f " + (mcGrp_f == null ? "== null" : "!= null") + "]!\r\n\r\n" + 
                                    "Integral: [" + mcPattern.initialForm + "]";
                    }
                    return bResult;
                }

                // From here on f is present; a is required and throws when absent.
                MCIntTableSymbol mcGrp_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                if (mcGrp_a == null)
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");

                MCSymTab mcSymTab_f = mcExpressionEval.eval(mcGrp_f.mcFct.fctStr);
                if (!mcSymTab_f.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
                MCSymTab mcSymTab_a = mcExpressionEval.eval(mcGrp_a.mcFct.fctStr);
                if (!mcSymTab_a.isRealScalar())
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");

                double dF = mcSymTab_f.mcScalar.d_value;
                // Compares magnitudes, so signs are ignored. a = 2 with f = 2 or f = -2 is
                // rejected; a = 2 with f = 3 is accepted.
                bResult = Math.Abs(mcSymTab_a.mcScalar.d_value) != Math.Abs(dF);
                if (!bResult)
                {
                    errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n" +
                                "[ symbol_f " + (mcGrp_f == null ? "== null" : "!= null") + "]!\r\n\r\n" + 
                                "Integral: [" + mcPattern.initialForm + "]";
                }
                return bResult;
            }

            /// <summary>
            /// The order of isValidFcts is fixed by the indexes the static constructor writes: 0 is
            /// isValidABBsCCs, 1 is isValidPowered_nnx and 2 is isValidNr305. Reordering it would
            /// route entries to the wrong check.
            /// </summary>
            public MCIntGroupMCSinAx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[]
                {
                    isValidABBsCCs, 
                    isValidPowered_nnx,
                    isValidNr305
                };

                // Pole templates are expression strings in the group symbols, indexed by position
                // in attachPoles. 0 is x = 0, and 1 to 3 are based on 0 and ±pi/(2*a). 4 and 5 use
                // asin(-b/c), and 6 and 7 use asin(bs/cs). Each repeat entry pairs a base
                // expression with a second expression, pi/a or 2*pi/a.
                mcIntPoleArray = new MCIntPole[]
                {
                    new MCIntPoleSingle("0"),
                    new MCIntPoleSingleRepeat("0", "pi/a"),
                    new MCIntPoleSingleRepeat("-pi/(2*a)", "2*pi/a"),
                    new MCIntPoleSingleRepeat("pi/(2*a)", "2*pi/a" ),
                    new MCIntPoleSingleRepeat("asin(-b/c)/a", "2*pi/a" ),
                    new MCIntPoleSingleRepeat("(-asin(-b/c)+pi)/a", "2*pi/a" ),
                    new MCIntPoleSingleRepeat("asin(bs/cs)/a", "pi/a" ),
                    new MCIntPoleSingleRepeat("-asin(bs/cs)/a", "pi/a" ),
                };
            }

            /// <summary>
            /// Adds pole templates to result.mcPoleList by entry number. The blocks are
            /// independent, so one entry can collect several; for example 298 gets entry 1 plus
            /// entry 2 or 3, depending on solutionNr. Does nothing if there are no templates, no
            /// result or no pole list.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                    return;

                int iBrIntNr = result.mcPattern.mcBrIntNr;

                int ib = 0;
                // Entries 284 and 285 get the single pole at 0.
                if (iBrIntNr >= 284 && iBrIntNr <= 285)
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                }
                ib = 1;
                if ((iBrIntNr >= 286 && iBrIntNr <= 289) ||
                        (iBrIntNr >= 291 && iBrIntNr <= 292) ||
                        (iBrIntNr == 298) || (iBrIntNr == 308))
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                }
                ib = 2;
                switch (iBrIntNr)
                {
                    case 293:
                    case 295:
                    case 299:
                    case 301:
                        result.mcPoleList.Add(mcIntPoleArray[ib]);
                        break;
                    case 297:
                    case 298:
                        // Solution 0 (c == 1 in the check) takes entry 2 here; solution 1 takes
                        // entry 3 in the next switch.
                        if (result.mcPattern.solutionNr == 0)
                        {
                            result.mcPoleList.Add(mcIntPoleArray[ib]);
                        }
                        break;
                }
                ib = 3;
                switch (iBrIntNr)
                {
                    case 294:
                    case 296:
                    case 300:
                    case 302:
                        result.mcPoleList.Add(mcIntPoleArray[ib]);
                        break;
                    case 297:
                    case 298:
                        if (result.mcPattern.solutionNr == 1)
                        {
                            result.mcPoleList.Add(mcIntPoleArray[ib]);
                        }
                        break;
                }
                ib = 4;
                // For 306 to 310, b and c are evaluated again here rather than taken from the
                // check. Both symbols must therefore exist and be real, or this throws.
                if (iBrIntNr >= 306 && iBrIntNr <= 310)
                {
                    MCIntTableSymbol mcGrpSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                    if (mcGrpSymbol == null)
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                    MCIntTableSymbol mcGrpSymbol2 = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                    if (mcGrpSymbol2 == null)
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");

                    MCSymTab mcSymTabB = mcExpressionEval.eval(mcGrpSymbol.mcFct.fctStr);
                    if (!mcSymTabB.isRealScalar())
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                    MCSymTab mcSymTabC = mcExpressionEval.eval(mcGrpSymbol2.mcFct.fctStr);
                    if (!mcSymTabC.isRealScalar())
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    double dB = mcSymTabB.mcScalar.d_value;
                    double dC = mcSymTabC.mcScalar.d_value;

                    // Strict |b| < |c| implies c != 0 and |-b/c| < 1, so asin(-b/c) in entries 4
                    // and 5 is defined. Example: b = 1, c = 2 adds both; b = 2, c = 1 adds
                    // neither.
                    if (Math.Abs(dB) < Math.Abs(dC))
                    {
                        result.mcPoleList.Add(mcIntPoleArray[ib]);
                        result.mcPoleList.Add(mcIntPoleArray[ib + 1]);
                    }
                }
                ib = 6;
                // Entry 304 takes only template 6, not its mirror 7.
                if (iBrIntNr == 304)
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                }
                ib = 6;
                // Entry 312 takes both mirrored templates, 6 and 7, but only for solution 1.
                if (iBrIntNr == 312 && result.mcPattern.solutionNr == 1)
                {
                    result.mcPoleList.Add(mcIntPoleArray[ib]);
                    result.mcPoleList.Add(mcIntPoleArray[ib + 1]);
                }
            }
        }
    }
}
