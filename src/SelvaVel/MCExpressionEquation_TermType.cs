using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        /// <summary>
        /// Splits a string into typed terms at top level: one part gives a single term (number,
        /// symbol, function, matrix, or a bracketed term parsed again), several parts with no
        /// top-level + or - give a fraction or product, and any top-level + or - gives a sum.
        /// </summary>
        public MCEquTerm getTermTypeData(MCEquation mcEqu, string str, string xn)
        {
            // Funktion liefert eine bestimmtes Termobjekt, das vom konkreten Termtyp abhängig ist.
            //
            string nxtStr;  // nächstfolgender Teilausdruck ab einer gewissen definierten Ausdruckssteuerposition im Gesamtausdruck.
            int posCtrl = 0;    // aktuelle Ausdruckssteuerposition gesamtheitlich bezogen. Bezugsebene = 0.
            int totalOpCount = 0;
            bool negativeFlag = false;    // Negatives Vorzeichen im Ausdruck gefunden.
            List<MCEquSumDetailOperand> sumList = null;
            MCEquTerm newTerm = null;
            MCEquSumDetailOperand summand = new MCEquSumDetailOperand();
            

            while (posCtrl < str.Length)
            {
                // 
                // Prozedur zerlegt den Term in 
                // - Produktausdrücke
                // -- Faktoren
                // -- Bruchstriche
                // - Summenausdrücke
                // -- Summanden (innerhalb jedes Summanden kann es sich um einen
                //              Produktausdruck bestehend aus Faktoren und Bruchstrichen handeln!)
                //

                    nxtStr = determineNextPartialExpression(str.Substring(posCtrl));
                    if (nxtStr == null)
                        throw new Exception("Unerwarteter Teilausdruck in Equation-Term-Ermittlungsroutine!:\r\n" +
                            limitedOnEPSL(str, 64));

                    // OK! Der Teilausdruck konnte korrekt bestimmt werden.

                    totalOpCount++; // jedes Mal wenn oben der nächste Teilausdruck ermittelt wird.

                    //Protokollieren der Ausdrucksteile in generischen Summanden! Jeder Summand für
                    //sich wird mit der aktuellen variable outerNumerator protokolliert.
                    //Falls noch ein Term hinzukommt und es handelt sich um einen Summanden (+ oder -)
                    //dann muss zuvor der alte Summand abgespeichert werden und ein neuer Summand 
                    //protokolllieren was kommt!

                        if (!summand.hasNumerator())
                        {
                            //nur für den ersten Summanden!
                            summand.numerator = nxtStr;
                            summand.productOrFractionList.Add(new MCEquSumOperand(nxtStr, string.Empty));
                        }
                        else if (nxtStr[0] == '+' || nxtStr[0] == '-')
                        {
                            // Die normale Summenoperation ist 
                            // hier der entscheidende Punkt für die Protokollierung!
                            // Es muss zunächst der alte Summand abgespeichert werden damit der
                            // der neue Summand protokolliert werden kann!

                                 if(sumList == null)
                                    sumList = new List<MCEquSumDetailOperand>();

                                // The finished summand is stored before a new one is started. The
                                // last summand is never stored here and has to be added after the
                                // loop.
                                sumList.Add(summand);

                            summand = new MCEquSumDetailOperand();
                            // A leading '-' stays in the numerator so the summand keeps its sign;
                            // a leading '+' is dropped. For "a-b" the second summand is "-b", for
                            // "a+b" it is "b".
                            summand.numerator = (nxtStr[0] == '-' ? nxtStr : nxtStr.Substring(1));
                            summand.productOrFractionList.Add(new MCEquSumOperand(summand.numerator, string.Empty));
                        }
                        else if (nxtStr[0] == '*')
                        {
                            // Protollierung der Multiplikation!
                            summand.numerator += nxtStr;
                            // The leading '*' is stripped from the list entry but kept in the
                            // numerator string, so numerator holds the whole product text such as
                            // "a*b".
                            summand.productOrFractionList.Add(new MCEquSumOperand(nxtStr.Substring(1), string.Empty));
                        }
                        else if (nxtStr[0] == '/')
                        {
                            // Protokollierung des Divisionszeichens (weiterer Faktor im Zähler,
                            // falls bereits ein Bruchstrich aufbereitet wurde, oder Anlegung
                            // eines Bruchstrichs, falls noch kein Bruchstrich aufbereitet wurde)
                            if (!summand.hasDenominator())
                                summand.denominator = nxtStr.Substring(1);
                            else
                                summand.denominator = summand.denominator + '*' + nxtStr.Substring(1);

                            // A divisor goes into the list with an empty numerator part, so list
                            // order keeps the sequence of multiply and divide steps, while the
                            // denominator string joins all divisors with '*'. For "a/b/c" the
                            // denominator becomes "b*c".
                            summand.productOrFractionList.Add(new MCEquSumOperand(string.Empty, nxtStr.Substring(1)));
                        }
                        else
                            throw new Exception("Unerwartete Zeichenkette [" + nxtStr + "] in Equation-Erkennungsroutine!:\r\n" +
                                limitedOnEPSL(str, 64));

                // Advances by the length of the part as it was returned, including its leading
                // operator sign, so the loop ends only when each character is covered by exactly
                // one part.
                posCtrl += nxtStr.Length;

            }   //LOOP End

            //Interpretation der gefundenen Struktur!
            if (totalOpCount == 1)
            {
                //Einzelproduktausdruck z.B. -cos(x)*sin(x), -a, sin(x), 3, -4.5, ...

                    //Aufbereitung des Einzelproduktausdrucks
                        string sum = summand.numerator;
                            // Leading signs and one outer bracket pair are peeled off in a loop.
                            // Each sign sets negativeFlag from the remaining text, and a bracket
                            // ends the method through recursion or a matrix element.
                            while (sum[0] == '+' || sum[0] == '-' || (sum[0] == '('))
                            {
                                if (sum[0] == '(')
                                {
                                    // A closing ']' is accepted as well as ')' because a bracketed
                                    // term may be followed by a matrix index, as in "(A)[1,2]".
                                    if(sum[sum.Length - 1] != ')' && sum[sum.Length - 1] != ']')
                                        throw new Exception("Schließende Klammer unvollständig gesetzt in Equation-Erkennungsroutine:\r\n"+
                                            "["+ sum+"] !");

                                    //Bestimmung der inneren Klammerstrings
                                    string innerStr = determineInnerRoundBrackets2(sum, out int lbCount);
                                    if (innerStr == null)
                                        throw new Exception("Runde Klammern unvollständig gesetzt in Equation-Erkennungsroutine:\r\n" +
                                            "[" + sum + "] !");

                                    // If the inner text plus its lbCount bracket pairs is shorter
                                    // than sum, something follows the brackets, and it can only be
                                    // a matrix index. For "(A)[1]" the inner text is "A" with
                                    // lbCount 1, so 1+2 < 6.
                                    if ((innerStr.Length + (2 * lbCount)) < sum.Length)
                                    {
                                            // Fall nach dem Überprüfen des innersten Klammerausdrucks ist noch etwas nach dem 
                                            // innersten Klammerausdruck dran! Auch über dieses muss sauber definiert werden!

                                            //Bestimmung des Inhalts der eckigen Klammern (was nach dem eigentlichen round-Ausdruck stehen muss!)
                                            string innerMatrixStr = determineInnerMatrixBrackets(sum.Substring(
                                                   (innerStr.Length + (2 * lbCount))));
                                            if (innerMatrixStr == null)
                                                throw new Exception("Erwartete Klammern eines Matrixelements unvollständig gesetzt in Equation-Erkennungsroutine:\r\n" +
                                                    "[" + sum + "] !");

                                            //nach wie vor darf innerhalb der eckigen Klammern kein weiterer Ausdruck (z.B. Term-Addition) stehen!

                                            if (sum.Length != (innerStr.Length + (2 * lbCount) + innerMatrixStr.Length + 2))
                                                throw new Exception("Unvollständiger Ausdruck in Equation-Erkennungsroutine:\r\n" +
                                                    "[" + sum + "] !");

                                        // The bracketed text with its index counts as a matrix
                                        // element, and negativeFlag goes to the new term instead
                                        // of being applied afterwards.
                                        newTerm = new MCEquTermMatrixElement(this, mcEqu, null, innerStr, "[" + innerMatrixStr + "]",
                                            negativeFlag);
                                        return newTerm;


                                    }
                                    else
                                    {
                                        // For a plain bracket the inner text is parsed again from
                                        // the start, and an outer minus flips whatever sign that
                                        // inner term already has, so -(-a) ends up positive.
                                        newTerm = getTermTypeData(mcEqu, innerStr, xn);
                                        if (negativeFlag)
                                            newTerm.negative = !newTerm.negative;

                                        return newTerm;
                                    }
                                }
                                else if (sum[0] == '-' || sum[0] == '+')
                                {
                                    negativeFlag = isNegative(sum, out sum);
                                }
                            }

                        // Only the start of the remaining text is matched. Each case below then
                        // requires either that the match is the whole text or that only an allowed
                        // bracket follows it.
                        Match matchSymbolOrNumber = rxSymbolOrNumberAtStart.Match(sum);

                        if (matchSymbolOrNumber.Success)
                        {
                            MCEquSymTab est = equationSymLook(matchSymbolOrNumber.Value, xn);
                            if (est == null)
                                throw new Exception("Unbekanntes Symbol [" + matchSymbolOrNumber.Value + "] in Equation-Erkennungsroutine!:\r\n" +
                                     limitedOnEPSL(str, 64));
                            else switch (est.equId)
                            {
                                case MCEquSymTab.MCEquExprId.MCVar:

                                        // A variable, constant or number has to fill the whole
                                        // text, so "x2y" is rejected here and not read as "x".
                                        if (sum.Length != matchSymbolOrNumber.Length)
                                            throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn die Variable erkannt:\r\n[" +
                                                limitedOnEPSL(sum, 64) + "]");

                                        newTerm = new MCEquTermVariable(this, mcEqu, sum, negativeFlag);
                                        break;

                                case MCEquSymTab.MCEquExprId.MCConst:
                                        if (sum.Length != matchSymbolOrNumber.Length)
                                            throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Konstante erkannt:\r\n[" +
                                                limitedOnEPSL(sum, 64) + "]");

                                        newTerm = new MCEquTermConstant(this, mcEqu, sum, negativeFlag);
                                        break;

                                case MCEquSymTab.MCEquExprId.MCNumber:
                                        if (sum.Length != matchSymbolOrNumber.Length)
                                            throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Zahl erkannt:\r\n[" +
                                                limitedOnEPSL(sum, 64) + "]");

                                        newTerm = new MCEquTermNumber(this, mcEqu, sum, negativeFlag);
                                        break;

                                case MCEquSymTab.MCEquExprId.MCFct1:
                                case MCEquSymTab.MCEquExprId.MCFct2:
                                case MCEquSymTab.MCEquExprId.MCFct3:

                                        if (sum.Length != matchSymbolOrNumber.Length)
                                        {
                                            // A function must be followed directly by '(' and end
                                            // with ')' or ']'. A function name with nothing after
                                            // it passes this check.
                                            if (sum[matchSymbolOrNumber.Length] != '(' || (sum[sum.Length - 1] != ')'
                                                && sum[sum.Length - 1] != ']'))
                                                throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Funktion erkannt:\r\n[" +
                                                    limitedOnEPSL(sum, 64) + "]");
                                        }

                                        if (sum.Length != matchSymbolOrNumber.Length)
                                        {
                                            //Ausdruck wurde länger als nur Funktion.
                                            if ((sum[sum.Length - 1] == ']') && !est.isBorderableFunction())
                                            {
                                                    // A function call that ends with ']' becomes a
                                                    // matrix element only for functions that are not
                                                    // borderable. Borderable functions go on to the
                                                    // general function term with the whole argument
                                                    // text.
                                                    newTerm = new MCEquTermMatrixElement(this, mcEqu, est, sum.Substring(0,
                                                        matchSymbolOrNumber.Length),
                                                        sum.Substring(matchSymbolOrNumber.Length), negativeFlag);

                                                    break;
                                            }
                                        }
                                            
                                        newTerm = new MCEquTermFunction(this, mcEqu, est, sum.Substring(
                                                matchSymbolOrNumber.Length), negativeFlag);
                                        break;

                                case MCEquSymTab.MCEquExprId.MCFctUser:

                                    // User
                                    if (sum.Length != matchSymbolOrNumber.Length)
                                    {
                                        // User functions and matrices may only be followed by a
                                        // '[' index. Round-bracket arguments are rejected for
                                        // them.
                                        if (sum[matchSymbolOrNumber.Length] != '[' || sum[sum.Length - 1] != ']')
                                            throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Anwender-Funktion erkannt:\r\n[" +
                                                limitedOnEPSL(sum, 64) + "]");
                                    }

                                    if (sum.Length != matchSymbolOrNumber.Length)
                                    {
                                            //Ausdruck wurde länger als nur Anwender-Funktion.
                                            newTerm = new MCEquTermMatrixElement(this, mcEqu, est, sum.Substring(0,
                                                matchSymbolOrNumber.Length),
                                                sum.Substring(matchSymbolOrNumber.Length), negativeFlag);

                                            break;
                                    }
                                     
                                    // The name alone gives a user-function term with no argument
                                    // text.
                                    newTerm = new MCEquTermUserFunction(this, mcEqu, est, negativeFlag);
                                    break;

                                case MCEquSymTab.MCEquExprId.MCMatrix:
                                        if (sum.Length != matchSymbolOrNumber.Length)
                                        {
                                            if (sum[matchSymbolOrNumber.Length] != '[' || sum[sum.Length - 1] != ']')
                                                throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Matrix erkannt:\r\n[" +
                                                    limitedOnEPSL(sum, 64) + "]");
                                        }

                                        if (sum.Length != matchSymbolOrNumber.Length)
                                        {
                                            //Ausdruck wurde länger als nur Matrix.
                                            newTerm = new MCEquTermMatrixElement(this, mcEqu, est, sum.Substring(0,
                                                matchSymbolOrNumber.Length),
                                                sum.Substring(matchSymbolOrNumber.Length), negativeFlag);

                                                break;
                                        }

                                        newTerm = new MCEquTermMatrix(this, mcEqu, est, negativeFlag);
                                        break;

                                default:
                                    throw new Exception("Unerwartetes Symbol [" + sum + "] in Equation-Erkennungsroutine!:\r\n"+
                                         limitedOnEPSL(str, 64));

                            }
                        }
                        else
                            throw new Exception("Kein gültiges Symbol [" + sum + "] in Equation-Erkennungsroutine!:\r\n" +
                                 limitedOnEPSL(str, 64));
            }
            else if (totalOpCount > 1)
            {
                    // With several parts but no top-level + or -, everything is one summand, so
                    // the presence of a denominator decides between fraction and product.
                    if(sumList == null)
                    {
                        // Zusammensetzung von (reellen) Faktoren bestehend aus Zähler herauf und Nenner herunter.

                            if (summand.hasDenominator())
                            {
                                // z.B. cos(x)/sin(x)

                                    //sumList wurde mit 'null' initialisiert. Wird im Ausdruck kein + oder -
                                    //auf oberster Ebene gefunden, so handelt es sich nur um einen einzigen Summanden

                                    newTerm = new MCEquTermFraction(this, mcEqu, summand, summand.productOrFractionList);
                            }
                            else
                            {
                                // z.B. pi*x^n

                                    //sumList wurde mit 'null' initialisiert. Wird im Ausdruck kein + oder -
                                    //auf oberster Ebene gefunden, so handelt es sich nur um einen einzigen Summanden

                                    newTerm = new MCEquTermProduct(this, mcEqu, summand, summand.productOrFractionList);
                            }
                    }
                    else
                    {
                        //sumList != null

                        // Auslesen des restlichen letzten Summanden

                        if (summand.hasNumerator())
                            sumList.Add(summand);

                        // The last summand was never stored inside the loop, so it is added here
                        // before the sum is built.
                        newTerm = new MCEquTermSum(this, mcEqu, sumList);
                    }
            }
                
            // Reached only if neither branch set a term. With an empty str the loop does not run
            // and totalOpCount stays 0, so this exception is thrown.
            if (newTerm == null)
                throw new Exception("Term str=[" + limitedOnEPSL(str, 64) + "] konnte in der Equation-Erkennungsroutine nicht zugeordnet werden!");

            return newTerm;
        }

        /// <summary>
        /// Builds candidate equations for every pair of normalized left and right items, each
        /// carrying the inequality conditions of both sides. With 2 left and 3 right items, 6
        /// equations are added.
        /// </summary>
        private void normalize(MCEquation mcEquation, MCExpressionSimplify mcESim, MCExpressionPlausibility mcEPlb)
        {
            MCEquNormalizeResult nrLeft, nrRight;
            string expStr;
            string xn = mcEquation.getXnName();

            expStr = mcEquation.getLatestLeftInfo().fctStr;
            // A side containing matrices is first simplified to a scalar string and checked again,
            // so the term parser only sees scalar text. A non-scalar result stops the calculation.
            if (containsMatrix(expStr))
            {
                MCSymTab mcSt = mcESim.simplify(expStr, 0);

                if (!mcSt.isScalar())
                    throw new Exception("Die linke Seite der Gleichung beinhaltet mindestens eine Matrix " +
                        "und liefert kein skalares Ergebnis! Hier, mit dieser Berechnung, können " +
                        "nur skalare Gleichungen gelöst werden!\r\n\n" +
                        "Die Berechnung kann nicht fortgeführt werden!");

                expStr = mcEPlb.checkPlausibility(mcSt.simplified_Str);
            }

            nrLeft = getTermTypeData(mcEquation, expStr, xn).normalize();

            expStr = mcEquation.getLatestRightInfo().fctStr;
            if (containsMatrix(expStr))
            {
                MCSymTab mcSt = mcESim.simplify(expStr, 0);

                if (!mcSt.isScalar())
                    throw new Exception("Die rechte Seite der Gleichung beinhaltet mindestens eine Matrix " +
                        "und liefert kein skalares Ergebnis! Hier, mit dieser Berechnung, können " +
                        "nur skalare Gleichungen gelöst werden!\r\n\n" +
                        "Die Berechnung kann nicht fortgeführt werden!");

                expStr = mcEPlb.checkPlausibility(mcSt.simplified_Str);
            }

            nrRight = getTermTypeData(mcEquation, expStr, xn).normalize();

            foreach (MCEquNormalizedItem niR in nrRight.normalizedItemList)
            {
                foreach (MCEquNormalizedItem niL in nrLeft.normalizedItemList)
                {
                    // Each candidate is created with the original equation as its first argument
                    // and added to that equation's own list.
                    MCEquation mcEqu = new MCEquation(
                       mcEquation,
                       niL.str,
                       niR.str);

                    if (niL.mcInEqualities?.Count > 0)
                    {
                        foreach (MCInEquality mcie in niL.mcInEqualities)
                            mcEqu.AddCondition(new MCEquCondition(mcie));
                    }

                    if (niR.mcInEqualities?.Count > 0)
                    {
                        foreach (MCInEquality mcie in niR.mcInEqualities)
                            mcEqu.AddCondition(new MCEquCondition(mcie));
                    }

                    mcEquation.mcEquationList.Add(mcEqu);
                }
            }
        }

        /// <summary>
        /// Decides whether xn sits inside functions in a way that needs function-specific solving.
        /// Any dependent function that is not a power function, or a pow with a dependent exponent,
        /// gives true. Otherwise the result is true only when exactly one non-overlapping single
        /// power function has a dependent base and xn appears nowhere outside functions.
        /// </summary>
        private bool isFctDependent(MCEquation mcEqu, out List<MCEquFctDependence> fctDependenceList)
        {
            // überprüft, ob die zu lösende Variable in Funktionen vorkommt.
            // Liefert true, falls eine abhängige Nicht-Potenzfunktion oder eine pow(,)-Funktion mit
            // abhängigem Exponenten gefunden wird. Andernfalls wird nur dann true geliefert, wenn genau
            // eine pow(,)-Funktion mit abhängiger Basis und keine weitere Instanz der Variablen
            // außerhalb der Funktionen vorliegt.
            //
            fctDependenceList = new List<MCEquFctDependence>();
            string xn = mcEqu.getXnName();
            MCEquLRInfo leftInfo = mcEqu.getLatestLeftInfo();
            MCEquLRInfo rightInfo = mcEqu.getLatestRightInfo();

            isFctDependent(xn, leftInfo.fctStr, MCEquSideId.LEFT, fctDependenceList);
            isFctDependent(xn, rightInfo.fctStr, MCEquSideId.RIGHT, fctDependenceList);

            // If the list holds any dependent non-power function the method returns here, so the
            // later loop only sees power functions in practice.
            if (fctDependenceList.Count > 0)
            {
                //Es gibt Funktionen gleich welcher Art die von der zu bestimmende Variable abhängig sind.

                //Liegt eine Funktion vor, die keine Potenzfunktion ist, so ist die Abhängigkeit gegeben.
                if (fctDependenceList.Find(x => { return (!x.mcEquSymTab.isPowerFunction()); }) != null)
                    return true;
            }

            bool otherFctTypeDependenceDetected = false;
            foreach (MCEquFctDependence fctDep in fctDependenceList)
            {
                if (!fctDep.mcEquSymTab.isPowerFunction())
                {
                    otherFctTypeDependenceDetected = true;
                }
                else
                {
                    if (fctDep.mcEquSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                    {
                        string strSide = (fctDep.mcEquSideId == MCEquSideId.LEFT ? leftInfo : rightInfo).fctStr;
                        string argStr = strSide.Substring(fctDep.pos + fctDep.mcEquSymTab.name.Length);

                        // Bestimmung der Argumente der Potenzfunktion "pow(base, exp)".

                        getFirstAndSecondFctArg(fctDep.mcEquSymTab, argStr,
                            out string baseStr, out string expStr);

                        //Feststellen welche Parteien der Argumente entweder konstant (indep) sind und
                        //welche von der zu bestimmenden Variablen abhängig ist:

                        var baseIndep = isReallyIndependentOf(baseStr, xn);
                        var expIndep = isReallyIndependentOf(expStr, xn);

                        // pow with xn in both base and exponent cannot be isolated, so it is
                        // refused with an exception rather than returned as false.
                        if (!baseIndep && !expIndep)
                        {
                            // Wenn die zu bestimmende Variable in beiden Argumenten der Power-Funktion 
                            // gleichzeitig vorkommt, kann sie nicht aufgelöst werden.
                            //
                            // Die Funktion daher mit Exception beenden!

                            throw new Exception("Im Argument der pow(,)-Funktion sind beide Parameter von [" +
                                xn + "] abhängig. Das Auflösen der pow(,)-Funktion nach [" +
                                xn + "] kann nicht durchgeführt werden!");
                        }

                        if (!expIndep)
                        {
                            //Exponent ist abhängig

                            otherFctTypeDependenceDetected = true;
                            break;
                        }
                    }
                }
            }

            if (otherFctTypeDependenceDetected)
                return true;

            // Zählung der pow-Funktionen mit abhängiger Basis (ohne Überlappung) und
            // der xn, die außerhalb der Funktionen liegen.

            int pfLev2Count = 0;

            var leftSym = MCExpression.rxSymbol.Matches(leftInfo.fctStr);
            var rghtSym = MCExpression.rxSymbol.Matches(rightInfo.fctStr);

            MCEquSideId thisSideId = MCEquSideId.LEFT;

            MatchCollection mColl_ThisSide = leftSym;
            MatchCollection mColl_OppSide = rghtSym;

            int startPos = 0;

            int overlapFctCount = 0;
            int sxIndex = startPos;
            MCEquSideId preSideId = thisSideId;

            foreach (MCEquFctDependence fctDep in fctDependenceList)
            {
                // A dependency starting before the end of the last counted one on the same side
                // lies nested inside it and is skipped, so nested power functions are counted only
                // once.
                if (preSideId != fctDep.mcEquSideId || sxIndex <= fctDep.pos)
                {
                    //Keine Überlappung mit einer zuvor betrachteten Funktion.

                    if (fctDep.mcEquSymTab.isPowerFunction())
                    {
                        string strSide = (fctDep.mcEquSideId == MCEquSideId.LEFT ? leftInfo.fctStr : rightInfo.fctStr).
                            Substring(fctDep.pos, fctDep.len);

                        if (isSinglePowerFunction(strSide, out string bstr, out string estr, true) &&
                            !isReallyIndependentOf(bstr, xn))
                            ++pfLev2Count;
                    }

                    sxIndex = fctDep.pos + fctDep.len;
                    preSideId = fctDep.mcEquSideId;
                }
            }

            {
                for (int i = 0; i < mColl_ThisSide.Count; i++)
                {
                    // A match of xn counts as outside functions only when no dependency on the
                    // same side covers its position. The counter is named overlapFctCount but here
                    // it counts free occurrences of xn.
                    if (string.Compare(mColl_ThisSide[i].Value, xn) == 0 &&
                        fctDependenceList.Find(x => { return (x.mcEquSideId == thisSideId && x.isIndexInFct(mColl_ThisSide[i].Index)); }) == null)
                    {
                        //xn außerhalb der Funktionen gefunden.

                        ++overlapFctCount;
                    }
                }
            }

            {
                for (int i = 0; i < mColl_OppSide.Count; i++)
                {
                    if (string.Compare(mColl_OppSide[i].Value, xn) == 0 &&
                        fctDependenceList.Find(x => { return (x.mcEquSideId != thisSideId && x.isIndexInFct(mColl_OppSide[i].Index)); }) == null)
                    {
                        //xn außerhalb der Funktionen gefunden.

                        ++overlapFctCount;
                    }
                }
            }

            // For example "pow(x,2)=4" gives one power function with a dependent base and no free
            // x, so the result is true, while "pow(x,2)=x" gives false.
            return (overlapFctCount == 0 && pfLev2Count == 1);
        }

        /// <summary>
        /// Records every application function in str whose bracketed argument depends on xn, with
        /// its side, start position and length. Nested functions are recorded too, because every
        /// symbol match is examined.
        /// </summary>
        private bool isFctDependent(string xn, string str, MCEquSideId sideId, List<MCEquFctDependence> fctDependenceList)
        {
            //kontrolliert über alle Funktionen des Terms str, ob eine dieser Funktionen abhängig
            //von der Variablen xn ist! Alle abhängigen Funktionen werden protokolliert!
            //
            bool fctIsDependent = false;

            MatchCollection matches = MCExpression.rxSymbolOrNumber.Matches(str);

            for (int i = 0; i < matches.Count; i++)
            {
                // Number matches are skipped because only symbols can name functions.
                if (char.IsDigit(matches[i].Value[0]))
                    continue;

                MCEquSymTab mcEquSymTab = isEquationApplicationSymbol(matches[i].Value);

                if (mcEquSymTab != null && mcEquSymTab.isAppFunction())
                {
                    // Reinziehen der kompletten Funktion incl. ihrem Argument.

                    string innerMathExprStr = determineInnerRoundBrackets(str.Substring(matches[i].Index + matches[i].Value.Length));

                    if (!isReallyIndependentOf(innerMathExprStr, xn))
                    {
                        // Length covers the name, the argument and the two round brackets. For
                        // "sin(x)" it is 3+1+2 = 6.
                        MCEquFctDependence mcEquFctDep = new MCEquFctDependence(mcEquSymTab, sideId, matches[i].Index,
                                (matches[i].Length + innerMathExprStr.Length + 2));
                        fctDependenceList.Add(mcEquFctDep);
                        fctIsDependent = true;
                    }
                }
            }

            return fctIsDependent;
        }

        /// <summary>
        /// Called without mcEquFctDep, it checks both whole sides and then each dependency on its
        /// own through recursion. A non-null mcEquFctDep restricts the check to that function's
        /// text and the dependencies nested in it.
        /// </summary>
        private bool hasChanceToBeSolved(MCEquation mcEqu, List<MCEquFctDependence> fctDependenceList, MCEquFctDependence mcEquFctDep)
        {
            //Falls dependent-Funktionen vorhanden sind wird überprüft, ob mehr als eine (nicht überlappende)
            //Funktion vorhanden ist. Falls neben einer abhängigen Funktion auch sonstige xn-Vorkommen außerhalb
            //der dependent-Funktion gefunden werden, so ist die Lösbarkeit nicht gegeben, da dann außerhalb der Funktion
            //liegende xn-Variable VOR der Lösung innerhalb der Funktion aufgelöst werden müssten.

            //Wird keine einzelne Funktion übergeben, so wird anschließend jede Funktion der Liste
            //für sich überprüft.

            if (fctDependenceList.Count == 0)
                return true;

            string xn = mcEqu.getXnName();
            MCEquLRInfo leftInfo = mcEqu.getLatestLeftInfo();
            MCEquLRInfo rightInfo = mcEqu.getLatestRightInfo();

            string str;
            int startPos, sxIndex;
            MatchCollection mColl_ThisSide, mColl_OppSide;
            MCEquSideId thisSideId, preSideId;

            if (mcEquFctDep == null)
            {
                //default-Aufruf: gesamte xn-Anzahl wird überprüft
                thisSideId = MCEquSideId.LEFT;
                mColl_ThisSide = MCExpression.rxSymbol.Matches(leftInfo.fctStr);
                mColl_OppSide = MCExpression.rxSymbol.Matches(rightInfo.fctStr);
                startPos = 0;
            }
            else
            {
                // Aufruf aus der vorhergehenden Rekursion heraus: es wird eine einzelne Dependence-Function ausgewertet.

                thisSideId = mcEquFctDep.mcEquSideId;
                // Positions of matches in this substring are relative to it, which is why startPos
                // is added to them in the check below.
                str = (thisSideId == MCEquSideId.LEFT ? leftInfo.fctStr : rightInfo.fctStr).Substring(
                    mcEquFctDep.pos, mcEquFctDep.len); 
                mColl_ThisSide = MCExpression.rxSymbol.Matches(str);
                mColl_OppSide = null;
                startPos = mcEquFctDep.pos;
            }

            int eventCount = 0;
            int overlapFctCount = 0;
            sxIndex = startPos;

            // The comparison side starts as the side of the first dependency, so the first entry
            // always counts as non-overlapping.
            preSideId = (fctDependenceList?.Count > 0 ? fctDependenceList[0].mcEquSideId : MCEquSideId.LEFT);

            foreach (MCEquFctDependence fctDep in fctDependenceList)
            {
                // In the recursive case only dependencies nested in the given function are
                // considered.
                if (mcEquFctDep?.isFctDepInDep(fctDep) == false)
                    continue;

                if (preSideId != fctDep.mcEquSideId || sxIndex <= fctDep.pos)
                {
                    //Keine Überlappung mit einer zuvor betrachteten Funktion.

                    if (fctDep.mcEquSymTab.isPowerFunction())
                    {
                        string strFct = (fctDep.mcEquSideId == MCEquSideId.LEFT ? leftInfo.fctStr : rightInfo.fctStr).
                            Substring(fctDep.pos, fctDep.len);

                        // A single power function counts as a solvable occurrence only if xn is
                        // absent from the exponent and the base holds no further dependent
                        // function. Any other non-overlapping function counts as an overlap.
                        if (isSinglePowerFunction(strFct, out string strPowBase, out string strPowExp, true))
                        {
                            List<MCEquFctDependence> innerFctDependenceList = new List<MCEquFctDependence>();

                            //Im Exponent-Ausdruck darf die Variable nicht vorkommen, im Basisausdruck
                            //dürfen keine weiteren abhängigen Funktionen gefunden werden.
                            if (isReallyIndependentOf(strPowExp, xn) && !isFctDependent(xn, strPowBase,
                                fctDep.mcEquSideId, innerFctDependenceList))
                            {
                                ++eventCount;
                                sxIndex = fctDep.pos + fctDep.len;
                                preSideId = fctDep.mcEquSideId;
                                continue;
                            }
                        }
                    }

                    ++overlapFctCount;
                    sxIndex = fctDep.pos + fctDep.len;
                    preSideId = fctDep.mcEquSideId;
                }
            }

            // Prüfen auf Ausdrücke der zu lösenden Variablen, die außerhalb der Funktionen liegen:

            {
                for (int i = 0; i < mColl_ThisSide.Count; i++)
                {
                    if (string.Compare(mColl_ThisSide[i].Value, xn) == 0 &&
                        fctDependenceList.Find(x => {
                            return (x.isIndexInFct(startPos + mColl_ThisSide[i].Index) &&
                                ((mcEquFctDep == null && x.mcEquSideId == thisSideId) ||
                                 (mcEquFctDep != null && mcEquFctDep.isFctDepInDep(x))));
                        }) == null)
                    {
                        ++eventCount;
                    }
                }
            }

            if (mcEquFctDep == null)
            {
                for (int i = 0; i < mColl_OppSide.Count; i++)
                {
                    if (string.Compare(mColl_OppSide[i].Value, xn) == 0 &&
                        fctDependenceList.Find(x => { return (x.mcEquSideId != thisSideId && x.isIndexInFct(mColl_OppSide[i].Index)); }) == null)
                    {
                        ++eventCount;
                    }
                }
            }

            // Fails when more than one non-power function depends on xn, or one does while xn also
            // appears elsewhere, since the outer occurrences would have to be resolved before the
            // function.
            if (overlapFctCount > 1 || (overlapFctCount >= 1 && eventCount > 0))
                return false;

            if (mcEquFctDep == null)
            {
                foreach (MCEquFctDependence fctDep in fctDependenceList)
                {
                    if (!hasChanceToBeSolved(mcEqu, fctDependenceList, fctDep))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Suggests TRIG_CHECK when two trig dependencies are not nested in each other, otherwise
        /// LOG_CHECK for two such log dependencies, otherwise UNKNOWN. Trig dependencies linked to
        /// a log dependency are removed first.
        /// </summary>
        private MCEquFctDependence.MCEquFctCheckPromising determineFctCheckPromising(MCEquation mcEqu, List<MCEquFctDependence> fctDependenceList)
        {
            //Analyse der Funktionsart der Funktionsabhängigkeitsliste fctDependenceList.
            //Liegen voneinander unabhängige trigonometrische Funktionen bzw. Log-Funktionen vor,
            //so wird die entsprechende weitere Prüfung vorgeschlagen.

            List<MCEquFctDependence> logList = new List<MCEquFctDependence>();
            List<MCEquFctDependence> trigList = new List<MCEquFctDependence>();
            
            foreach (MCEquFctDependence fctDep in fctDependenceList)
            {
                if (fctDep.mcEquSymTab.isLogFunction())
                    logList.Add(fctDep);

                if (fctDep.mcEquSymTab.isTrigFunction())
                    trigList.Add(fctDep);
            }

            // The index is stepped back after a removal so the element that moves into place is
            // not skipped.
            for (int i = 0; i < trigList.Count; i++)
            {
                //Analyse, ob eine trig-Funktion irgendwie mit einer Log-Funktion verknüpft ist?
                if(logList.Find(x => { return x.isFctDepInDep(trigList[i]); }) != null)
                {
                    //x ist eine Vergleichsfunktion von logList.

                    trigList.RemoveAt(i--);
                }
            }

            // Trig pairs are checked before log pairs, so a result with both kinds present reports
            // TRIG_CHECK.
            for (int i = 0; i < trigList.Count; i++)
            {
                MCEquFctDependence fctDep1 = trigList[i];

                for (int j = i + 1; j < trigList.Count; j++)
                {
                    if (!fctDep1.isFctDepInDep(trigList[j]))
                        return MCEquFctDependence.MCEquFctCheckPromising.TRIG_CHECK;

                }
            }

            for (int i = 0; i < logList.Count; i++)
            {
                MCEquFctDependence fctDep1 = logList[i];

                for (int j = i + 1; j < logList.Count; j++)
                {
                    if (!fctDep1.isFctDepInDep(logList[j]))
                        return MCEquFctDependence.MCEquFctCheckPromising.LOG_CHECK;

                }
            }

            return MCEquFctDependence.MCEquFctCheckPromising.UNKNOWN;
        }
    }
}
