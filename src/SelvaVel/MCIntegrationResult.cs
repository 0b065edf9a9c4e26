/*
 * Holds the outcome of one integration and turns an antiderivative string into the value of a
 * definite integral. poleCheck collects from mcPoleList the poles lying between the bounds a and
 * b. getPoleErrorMessage turns those poles into a German error text, and poleCheck returns false
 * whenever any pole lies between the bounds. buildResult returns integralResultStr for indefinite
 * integrals; otherwise it substitutes both bounds into solvedResultStr, gives nested
 * Int(...,variable) calls the limits [a,b] once instead of substituting inside them, and forms
 * F(b) - F(a) symbolically. For certain table pattern numbers it then adds xx*pi divided by a
 * pattern-specific factor to each bound's term, with xx taken from the numeric value of a times
 * that bound.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SelvaVel
{
    /// <summary>
    /// Fields are public and read or written directly by callers; the strings start as "0" and both
    /// lists as null, so any reader of the lists must allow for null.
    /// </summary>
    public class MCIntegrationResult  
    {
        /// <summary>
        /// Default cap for getPoleErrorMessage: at most this many poles are printed, and the rest
        /// are marked with an ellipsis.
        /// </summary>
        public const int Const_maxPolesToShow = 10;

        /// <summary>
        /// buildResult returns this unchanged when the integral is not definite.
        /// </summary>
        public string integralResultStr = "0";             // Ergebnis als mathematischer Ausdruck
        /// <summary>
        /// Antiderivative text into which buildResult substitutes the bounds; for Dirac groups it
        /// is returned without any substitution.
        /// </summary>
        public string solvedResultStr = "0";               // Ergebnis des zu loesenden Integrals
        public string termUnsolved = "0";
        public MCScalar resultValue = new MCScalar(0.0);
        public string bestimmtesIntegralResultStr = "0";

        /// <summary>
        /// poleCheck treats null and empty alike as "no poles" and passes.
        /// </summary>
        public List<MCIntPole> mcPoleList = null;

        public List<MCIntegrationResult> mcResultList = null;   // Bei verschachtelten Integralen sind hier alle Teil-Ergebnisse enthalten

        /// <summary>
        /// Character span of one Int(...) call inside solvedResultStr; isRemoved makes sure the
        /// span is zeroed and given limits only once, although several symbol matches fall inside
        /// it.
        /// </summary>
        private class MCRange
        {
            public int start;
            public int end;
            public bool isRemoved;

            public MCRange()
            {
                start = 0;
                end = 0;
                isRemoved = false;
            }

            public MCRange(int s, int e)
            {
                start = s;
                end = e;
                isRemoved = false;
            }

            /// <summary>
            /// Both ends count: with start 5 and end 12, positions 5 and 12 are both enclosed.
            /// </summary>
            public bool doesEnclose(int c)
            {
                return start <= c && c <= end;
            }
        };

        public static string getPoleErrorMessage(List<MCScalar> scList, string variableName, int maxPolesToShow = Const_maxPolesToShow)
        {
            MCOptions mcOptions = MCOptions.getMainOptionElement();

            // Null or empty input yields an empty string, which poleCheck reads as success.
            if (scList == null || scList.Count == 0)
                return string.Empty;

            string sRC;

            // Only the singular or plural wording differs between one pole and several.
            if (scList.Count == 1)
                sRC = "Mit den angegebenen Grenzen soll über die Polstelle bei\r\n\n";
            else
                sRC = "Mit den angegebenen Grenzen soll über die Polstellen bei\r\n\n";

            // The caller's list object itself is handed to MCPolynom.sortZeroSolutions before any
            // entry is printed.
            MCPolynom.sortZeroSolutions(scList);

            int n = 0;

            // With the default cap of 10: 12 poles give a leading "...", ten poles and a trailing
            // "..."; 11 poles give ten poles and only the trailing "..."; 10 or fewer are all
            // printed with no ellipsis.
            if (scList.Count > maxPolesToShow + 1)
                sRC += "\t...\r\n";

            foreach (MCScalar sc in scList)
            {
                // n counts printed entries, so the loop breaks on entry maxPolesToShow+1 after
                // adding the trailing ellipsis.
                if (++n > maxPolesToShow)
                {
                    sRC += "\t...\r\n";
                    break;
                }
                // Each pole is printed as variable=[value] using display precision.
                sRC += "\t" + variableName + "=[" + sc.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\n";
            }
            sRC += "\r\nhinweg integriert werden! Das (bestimmte) Integral kann so nicht berechnet werden!\r\n\nEin evtl. numerisch ermitteltes Ergebnis variiert stark mit der numerischen Methode und ihren Stützstellen und ist in keinem Fall korrekt!";
            return sRC;
        }

        //
        // Darf bei unendlichen Limes nicht unter Beruecksichtigung der Limits auf Pole ueberprueft werden!
        // Poles werden hier grundsaetzlich nur BESTIMMTER Integrale betrachtet. Das UNBESTIMMTE Integral
        // kann auf jeden Fall ausgewertet werden.
        //
        public bool poleCheck(MCExpression mcExpression, MCIntegrationParameters mcIntParaOfData, out string rc_str)
        {
            // Starts empty so that the pole-free paths return true with an empty message.
            rc_str = string.Empty;

            if (mcPoleList == null || mcPoleList.Count == 0) 
                return true;

            List<MCScalar> poleInRange = new List<MCScalar>();

            foreach (MCIntPole p in mcPoleList)
            {
                // Only the numeric values of the bounds are used; each pole appends whatever
                // getPolesInBetween finds to the shared poleInRange list.
                p.getPolesInBetween(poleInRange, mcIntParaOfData.a.d_value, mcIntParaOfData.b.d_value);
            }

            if (poleInRange.Count > 0)
            {
                rc_str = getPoleErrorMessage(poleInRange, mcIntParaOfData.variable.name, Const_maxPolesToShow);
            }
            // A non-empty poleInRange always produces a non-empty message, so the result is false
            // exactly when some pole lies between the bounds.
            return rc_str.Length == 0;
        }

        //
        // Im bestimmten Integrate ist die variable rekursiv eingesetzt. Es wird das Ergebnis-Resultat ueber eval berechnet
        // Im unbestimmten Integral ist das nicht notwendig. Liste wird durchlaufen, in der Liste evaluiert und dann je versetzt eingesetzt -
        // von rechts wird nach links gearbeitet - so funktioniert es jedenfalls in der dortigen Implementierung.
        // Hierin wird das bestimmte Integral gesetzt plus das Ergebnis des unbestimmten Integrals bestimmt.
        //
        public string buildResult(MCIntegrationParameters mcIntParaOfData, MCExpressionIntegration.MCIntegrationPart mcIntSumPart)
        {
            string sRC = string.Empty;

            // Indefinite integrals need no bounds substituted, so the stored expression is
            // returned as is.
            if (mcIntParaOfData.isBestimmt == false) return integralResultStr;

            // Dirac groups return the solved string directly, before any substitution or pattern
            // correction.
            if (mcIntSumPart.groupId == MCIntPattern.MCIntGroupId.MCDirac)
                return solvedResultStr;

            MCIntPattern mcPattern = mcIntSumPart.mcIntResult.mcPattern;
            List<MCSymTab> symTabList = mcIntSumPart.mcIntGroup.getLocalSymTabList();
            List<MCIntTableSymbol> iTable = mcIntSumPart.mcIntGroup.getSymbolList();

            // Bounds are taken as strings at high precision, so the substituted text carries those
            // digits into the symbolic result.
            string a_val = mcIntParaOfData.a.getStringValue(MCOptions.MCPrecision.HIGH);
            string b_val = mcIntParaOfData.b.getStringValue(MCOptions.MCPrecision.HIGH);
            // Appended after a nested Int(...) call in lowerResult so that the call keeps the
            // definite limits.
            string limitExt = "[" + a_val + "," + b_val + "]";
            // Both copies start from the same text so that the match indices found once in
            // upperResult hold for both; lowerResult receives bound b and upperResult bound a.
            string upperResult = solvedResultStr;
            string lowerResult = solvedResultStr;

            // Matches are taken once from the unedited string; every later edit must run right to
            // left to keep these indices valid.
            MatchCollection mColl = MCExpression.rxSymbol.Matches(upperResult);
            List<MCRange> intRange = new List<MCRange>();
            MCRange iRange = null;

            MCSymTab smIntFct = MCExpression.isApplicationSymbol(MCSymTab.MCTrigFct.MCInt);

            // The Int entry is needed to split a call into its arguments; without it the method
            // throws.
            if (smIntFct == null)
                throw new Exception("Interner Fehler! - Eintrag der Funktion \"Int()\" nicht gefunden!");

            // First pass: record the span of every Int call whose second argument is the
            // integration variable.
            for (int i = 0; i < mColl.Count; i++)
            {
                // Only the most recently recorded span is checked, so matches inside an Int call
                // just recorded are not examined again.
                if (iRange != null && iRange.doesEnclose(mColl[i].Index))
                    continue;

                if (string.Compare(mColl[i].Value, "Int") != 0)
                    continue;

                // s is the whole call text starting at "Int", so its length fixes the span end.
                string s = MCExpression.determineNextPartialExpression(upperResult.Substring(mColl[i].Index));
                string XSF, YSF;

                // Removing the leading "Int" leaves the argument list, from which the integrand
                // and the variable are split.
                MCExpression.getFirstAndSecondFctArg(smIntFct, s.Substring(mColl[i].Length), out XSF, out YSF);
                // Int calls over another variable are not recorded; their symbols are substituted
                // like any other.
                if (string.Compare(YSF, mcIntParaOfData.variable.name) != 0)
                    continue;

                // end is the index just after the call, and doesEnclose counts it as inside.
                iRange = new MCRange(mColl[i].Index, mColl[i].Index + s.Length);
                intRange.Add(iRange);
            }

            // Second pass right to left, so each edit changes only text to the right of the
            // matches still to come.
            for (int i = mColl.Count - 1; i >= 0; --i)
            {
                iRange = intRange.Find(x => x.doesEnclose(mColl[i].Index));

                if (iRange != null)
                {   // Innerhalb des Integral-Ausdrucks ist die Integrationsvariable vorhanden, es darf nicht substituiert werden

                    if (!iRange.isRemoved)
                    {
                        // For "x+Int(g(x),x)" with a=0, b=1, and matches x, Int, g, x, x:
                        // upperResult becomes "0+0" and lowerResult "1+Int(g(x),x)[0,1]", so the
                        // nested integral appears once, with its limits, in the difference.
                        upperResult = upperResult.Substring(0, iRange.start) + "0" + upperResult.Substring(iRange.end);
                        iRange.isRemoved = true;

                        lowerResult = lowerResult.Insert(iRange.end, limitExt);
                    }

                    //
                    // Hinweis: Es verbleiben im Ausdruck noch die Variable x also Int(F(x)) plus ev. einige Limits [x]
                    // welche keinen Impact auf die Cas-Auswertung haben.
                    //
                    continue;
                }

                //
                // Die Polstellenausfilterung (Poles, Polynomz, MCExpression.Int usw. benoetigt die Originalvariable im Ausdruck).
                // Selbst Polynome oder CAS-Analysen benoetigen die originale Variable in den innteren Anteilen
                // des O.g. Ausdrucks.
                //
                if (string.Compare(mColl[i].Value, mcIntParaOfData.variable.name) != 0)
                    continue;

                // The same index is valid in both strings because every earlier edit lay to its
                // right.
                lowerResult = lowerResult.Substring(0, mColl[i].Index) + b_val + lowerResult.Substring(mColl[i].Index + mColl[i].Length);
                upperResult = upperResult.Substring(0, mColl[i].Index) + a_val + upperResult.Substring(mColl[i].Index + mColl[i].Length);
            }

            //
            // Dieser Ausdruck kommt in das Resultat hinein!
            //
            MCExpression.doOperation(out sRC, MCExpression.MCExprSymbolicOp.MCOP_MINUS, lowerResult, upperResult);

            //
            // B. Lösung
            // Durch Testberechnungen wurde festgestellt, dass Stammfunktionen in bestimmten Fällen nicht korrekt sind.
            // Für die folgenden Muster wird im speziellen die Lösung gesetzt!
            // - Bricht.303
            // - Bricht.306-312, 347-353, 406
            //
            if (mcPattern != null)
            {
                //
                // Bricht.303
                // -b*nn+a*n^2=0
                //
                if (mcPattern.mcBrIntNr == 303 || mcPattern.mcBrIntNr == 344)
                {
                    MCExpressionEval mcEval = new MCExpressionEval(symTabList);
                    MCExpressionSimplify mcSimplify = new MCExpressionSimplify(symTabList);

                    // Symbol 'a' from the group's table is required; a missing definition is an
                    // error.
                    MCFct fct = iTable.Find(x => string.Compare(x.mcFct.name, "a") == 0)?.mcFct;
                    if (fct == null)
                        throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                            "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                            "\r\n\nDie Definition des Symbols 'a' konnte nicht gefunden werden!");

                    string fkt;
                    // fkt = 2*sqrt(2)*a must simplify to a scalar; it is the divisor of the
                    // correction term.
                    MCExpression.doOperation(out fkt, MCExpression.MCExprSymbolicOp.MCOP_MUL, "2*sqrt(2)", fct.fctStr);

                    //
                    // Hinweis: Eigentlich müsste der Simplifier einen Scalar liefern (also fkt: der Ausdruck muss bereits vorher ausnutzbar sein, sicherheitshalber einen Scalar liefernd auswerten.
                    //
                    MCSymTab symTab = mcSimplify.simplify(fkt, 0);
                    if (!symTab.isScalar())
                        throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                            "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                            "\r\n\nDer Koeffizienten-Nenner mit dem Symbol 'a' im Integrand ist kein Skalar!");
                    fkt = symTab.simplified_Str;

                    // j=0 corrects lowerResult with bound b, j=1 corrects upperResult with bound
                    // a.
                    for (int j = 0; j < 2; ++j)
                    {
                        string p_fkt;
                        string kk = j == 0? b_val: a_val;
                        string s = j == 0 ? lowerResult : upperResult;

                        MCExpression.doOperation(out p_fkt, MCExpression.MCExprSymbolicOp.MCOP_MUL, fct.fctStr, kk);

                        // a*bound must evaluate to a real number, since its value selects the
                        // correction.
                        symTab = mcEval.eval(p_fkt, 0);
                        if (!symTab.isRealScalar())
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDas Argument (a*x) im Integrand ist kein reeler Skalar!");

                        double x = symTab.mcScalar.d_value;
                        // Examples: a*bound = 2.0 gives 2/1.5708 = 1.27, so xx = 1; 4.0 gives xx =
                        // 2; -1.0 gives floor(-0.64) = -1.
                        double xx = (double)System.Math.Floor(x / (System.Math.PI / 2.0));   // x geht z.B. von 0 .. pi/2, liegt der Wert nicht in diesem Intervall - evtl. Offset berechnen

                        string p_res;
                        MCExpression.doOperation(out p_res, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString((double)xx, null), "pi");
                        // p_res = xx*pi / fkt.
                        MCExpression.doOperation(out p_res, MCExpression.MCExprSymbolicOp.MCOP_DIV, p_res, fkt);

                        // Even xx adds p_res to the term; odd xx gives p_res minus the term,
                        // flipping its sign, e.g. xx=1 yields pi/fkt - s.
                        if (MCScalar.isGanzZahl((double)xx/2.0))
                            MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_PLUS, p_res, s);
                        else
                            MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_MINUS, p_res, s);

                        if (j == 0)
                            lowerResult = s;
                        else
                            upperResult = s;
                    }

                    //
                    // Neue Ausgabe zusammenstellen
                    //
                    MCExpression.doOperation(out sRC, MCExpression.MCExprSymbolicOp.MCOP_MINUS, lowerResult, upperResult);
                }

                //
                // Bricht.306-312, 347-353, 406
                // bs, cs aber keine hypoerbolischen Fkt.
                //
                if ((mcPattern.mcBrIntNr >= 306 && mcPattern.mcBrIntNr <= 312) || 
                    (mcPattern.mcBrIntNr >= 347 && mcPattern.mcBrIntNr <= 353) || 
                     mcPattern.mcBrIntNr == 406)
                {
                    MCExpressionEval mcEval = new MCExpressionEval(symTabList);
                    MCExpressionSimplify mcSimplify = new MCExpressionSimplify(symTabList);

                    // Only 312 and 353 use bs and cs; 311, 352 and 406 skip both magnitude checks.
                    if (mcPattern.mcBrIntNr == 312 || mcPattern.mcBrIntNr == 353)
                    {
                        MCFct fct_bs = iTable.Find(x => string.Compare(x.mcFct.name, "bs") == 0)?.mcFct;
                        if (fct_bs == null)
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDie Definition des Symbols 'bs' konnte nicht gefunden werden!");

                        MCFct fct_cs = iTable.Find(x => string.Compare(x.mcFct.name, "cs") == 0)?.mcFct;
                        if (fct_cs == null)
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDie Definition des Symbols 'cs' konnte nicht gefunden werden!");

                        //
                        // Wenn die Bedingung |bs| <= |cs| zutrifft, dann ist die Lösung sowieso 0!
                        //
                        MCSymTab symTab1 = mcEval.eval(fct_bs.fctStr, 0);
                        if (!symTab1.isRealScalar())
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDas Symbol (bs) im Integrand ist kein reeler Skalar!");
                        double bs = symTab1.mcScalar.d_value;

                        MCSymTab symTab2 = mcEval.eval(fct_cs.fctStr, 0);
                        if (!symTab2.isRealScalar())
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDas Symbol (cs) im Integrand ist kein reeler Skalar!");
                        double cs = symTab2.mcScalar.d_value;
                        // Comparing squares compares magnitudes: bs=2, cs=-3 gives 4 <= 9, so the
                        // uncorrected difference is returned.
                        if (bs*bs <= cs*cs)
                        {
                            return sRC;
                        }
                    }
                    else if((mcPattern.mcBrIntNr >= 306 && mcPattern.mcBrIntNr <= 310) ||
                            (mcPattern.mcBrIntNr >= 347 && mcPattern.mcBrIntNr <= 351))
                    {
                        MCFct fct_Bval = iTable.Find(x => string.Compare(x.mcFct.name, "b") == 0)?.mcFct;
                        if (fct_Bval == null)
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDie Definition des Symbols 'b' konnte nicht gefunden werden!");

                        MCFct fct_Cval = iTable.Find(x => string.Compare(x.mcFct.name, "c") == 0)?.mcFct;
                        if (fct_Cval == null)
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDie Definition des Symbols 'c' konnte nicht gefunden werden!");

                        //
                        // Wenn die Bedingung |b| <= |c| zutrifft, dann ist die Lösung sowieso 0!
                        //
                        MCSymTab symTab1 = mcEval.eval(fct_Bval.fctStr, 0);
                        if (!symTab1.isRealScalar())
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDas Symbol (b) im Integrand ist kein reeler Skalar!");
                        double b_Val = symTab1.mcScalar.d_value;
                        MCSymTab symTab2 = mcEval.eval(fct_Cval.fctStr, 0);
                        if (!symTab2.isRealScalar())
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDas Symbol (c) im Integrand ist kein reeler Skalar!");
                        double c = symTab2.mcScalar.d_value;
                        // If |b| <= |c| the uncorrected difference already in sRC is returned.
                        if (b_Val*b_Val <= c*c)
                        {
                            return sRC;
                        }
                    }

                    string tFkt = string.Empty;
                    // Symbol 'a' is required for every pattern in this block.
                    MCFct aFct = iTable.Find(x => string.Compare(x.mcFct.name, "a") == 0)?.mcFct;
                    if (aFct == null)
                        throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                            "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                            "\r\n\nDie Definition des Symbols 'a' konnte nicht gefunden werden!");

                    // Each pair of pattern numbers shares one divisor formula; tFkt stays empty
                    // only for a number outside the cases, which the enclosing condition rules
                    // out.
                    switch (mcPattern.mcBrIntNr)
                    {
                        case 306:
                        case 347: tFkt = "a*sqrt(sqr(b)-sqr(c))/2"; break;
                        case 307:
                        case 348: tFkt = "-c*a*sqrt(sqr(b)-sqr(c))/(2*b)"; break;
                        case 308:
                        case 349: tFkt = "-b*a*sqrt(sqr(b)-sqr(c))/(2*c)"; break;
                        case 309:
                        case 350: tFkt = "a*pow(sqr(b)-sqr(c),1.5)/(2*b)"; break;
                        case 310:
                        case 351: tFkt = "-a*pow(sqr(b)-sqr(c),1.5)/(2*c)"; break;
                        case 311:
                        case 352: tFkt = "a*bs*sqrt(sqr(bs)+sqr(cs))"; break;
                        case 312:
                        case 353: tFkt = "a*bs*sqrt(sqr(bs)-sqr(cs))"; break;
                        case 406: tFkt = "a*gs*cs"; break;
                    }

                    //
                    // Ueber den Ausdruck iterieren und die Symbole durch ihre Werte substituieren
                    //
                    mColl = MCExpression.rxSymbol.Matches(tFkt);
                    // Right to left, each symbol with a table entry is replaced by its defining
                    // text; matches without an entry stay as they are.
                    for (int j = mColl.Count - 1; j >=0; --j)
                    {
                        MCFct fct = iTable.Find(x => string.Compare(x.mcFct.name, mColl[j].Value) == 0)?.mcFct;

                        if (fct != null)
                            tFkt = tFkt.Substring(0, mColl[j].Index) + fct.fctStr + tFkt.Substring(mColl[j].Index + mColl[j].Length);
                    }

                    // The substituted divisor must simplify to a scalar, otherwise the correction
                    // cannot be formed.
                    MCSymTab symTab = mcSimplify.simplify(tFkt, 0);
                    if(!symTab.isScalar())
                        throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDer Koeffizienten-Nenner mit dem Symbol 'a' im Integrand ist kein Skalar!");
                    tFkt = symTab.simplified_Str;

                    // d_org_val[0] holds a*b and d_org_val[1] holds a*a, the argument values at
                    // the two bounds.
                    double[] d_org_val = new double[2];
                    //
                    // Die Integrationsvariable einsetzen und hieraus den Wert ermitteln
                    //
                    for (int j = 0; j < 2; ++j)
                    {
                        string kk = j == 0 ? b_val : a_val;
                        string p_fkt;
                        
                        MCExpression.doOperation(out p_fkt, MCExpression.MCExprSymbolicOp.MCOP_MUL, aFct.fctStr, kk);

                        symTab = mcEval.eval(p_fkt, 0);
                        if (!symTab.isRealScalar())
                            throw new Exception("Fehler in der Auswertung des Integrals [" + MCExpression.limitedOnEPSL(mcIntParaOfData.mcFct.fctStr, 64) +
                                "] bzw. der Lösung [" + MCExpression.limitedOnEPSL(solvedResultStr, 64) + "]!" +
                                "\r\n\nDas Argument (a*x) im Integrand ist kein reeler Skalar!");
                        d_org_val[j] = symTab.mcScalar.d_value;
                    }

                    for (int j = 0; j < 2; ++j)
                    {
                        string s = j == 0 ? lowerResult : upperResult;

                        double corr;
                        // The larger endpoint gets -1e-15 and the smaller +1e-15, nudging a value
                        // lying exactly on a rounding boundary toward the other endpoint; equal
                        // values get no nudge.
                        if (d_org_val[0] == d_org_val[1])
                            corr = 0.0;
                        else
                            corr = ((j == 0 && d_org_val[0] > d_org_val[1]) || (j == 1 && d_org_val[0] < d_org_val[1])) ? -1e-15 : 1e-15;

                        double xx;

                        // These patterns round to the nearest multiple of pi, the others to the
                        // nearest multiple of 2*pi: a*bound = 4.0 gives floor(1.27+0.5) = 1 here
                        // and floor(0.64+0.5) = 1 below, while 1.0 gives 0 in both.
                        if (mcPattern.mcBrIntNr == 311 || mcPattern.mcBrIntNr == 312 ||
                            mcPattern.mcBrIntNr == 352 || mcPattern.mcBrIntNr == 353 || mcPattern.mcBrIntNr == 406)
                        {
                            xx = (double)Math.Floor(d_org_val[j] / Math.PI + 0.5 + corr);   // x geht z.B. von 0 .. pi/2, liegt der Wert nicht in diesem Intervall - evtl. Offset berechnen
                        }
                        else
                        {
                            xx = (double)Math.Floor(d_org_val[j] / (2.0 * Math.PI) + 0.5 + corr);   // x geht z.B. von 0 .. pi/2, liegt der Wert nicht in diesem Intervall - evtl. Offset berechnen
                        }

                        string p_res;
                        MCExpression.doOperation(out p_res, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString((double)xx, null), "pi");
                        MCExpression.doOperation(out p_res, MCExpression.MCExprSymbolicOp.MCOP_DIV, p_res, tFkt);

                        // Unlike 303 and 344, the correction is always added, with no sign flip of
                        // the term.
                        MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_PLUS, p_res, s);

                        if (j == 0)
                            lowerResult = s;
                        else
                            upperResult = s;
                    }

                    //
                    // Neue Ausgabe zusammenstellen
                    //
                    MCExpression.doOperation(out sRC, MCExpression.MCExprSymbolicOp.MCOP_MINUS, lowerResult, upperResult);
                }
            }
            // Holds the plain F(b) - F(a) unless a pattern block replaced it.
            return sRC;
        }
    }
}
