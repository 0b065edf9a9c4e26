/*
 * Turns a function call inside an equation into forms that later solving steps can handle: a plain
 * function call, a set of pieces each valid under its own conditions, or a rewritten exponential.
 * normalize first splits the argument text by arity and normalizes each argument through
 * T.getTermTypeData. It then either breaks a conditional function into guarded pieces or rebuilds
 * the call from every combination of argument pieces, merging their conditions. logCheck walks the
 * arguments in the same way and rewrites e raised to logarithms into powers and factors, counting
 * each rewrite in changesMade. The small user-function term only reports its dependency and
 * rebuilds its name with its sign.
 */
using MCTabs.MCExpression;
using System;
using System.Collections.Generic;

namespace MCAnalysis
{
    public partial class MCExpressionEquation : MCExpression
    {
        /// <summary>
        /// Kapselt einen TermFunction zur weiteren Bearbeitung
        /// </summary>
        public partial class MCEquTermFunction : MCEquTerm
        {
            /// <summary>
            /// Sammelt die Bedingungen aller angegebenen Elemente in einer neuen Liste.
            /// </summary>
            private static List<MCInEquality> mergeInEqualities(params MCEquNormalizedItem[] sources)
            {
                // The result is always a fresh list, never null and possibly empty, so callers can
                // append to it without touching any source's own list.
                List<MCInEquality> merged = new List<MCInEquality>();
                foreach (MCEquNormalizedItem source in sources)
                {
                    // A null list means the item carries no conditions, so it adds nothing here.
                    if (source.mcInEqualities != null)
                        merged.AddRange(source.mcInEqualities);
                }
                return merged;
            }

            /// <summary>
            /// Erzeugt ein Element mit den Bedingungen der Quelle und den zusätzlichen Bedingungen.
            /// </summary>
            private static MCEquNormalizedItem conditionalItem(string value, MCEquNormalizedItem source, params MCInEquality[] conditions)
            {
                // The value string becomes the new piece as given; the source only supplies the
                // conditions it already carried.
                MCEquNormalizedItem item = new MCEquNormalizedItem(value);
                // The source's conditions are copied into a new list, so the appended conditions
                // stay off the source item, which may still be shared by other pieces built from
                // it.
                item.mcInEqualities = mergeInEqualities(source);
                item.mcInEqualities.AddRange(conditions);
                return item;
            }

            /// <summary>
            /// Liefert den Wert von e hoch der übergebenen Logarithmus-Funktion.
            /// </summary>
            private string expOfLogArgument(MCEquTermFunction logTerm)
            {
                // The outer brackets are removed first, so the power test below sees the bare
                // argument.
                string logArg = MCExpression.deBraceExpression(logTerm.arg);
                // Only the base-10 case needs rework: e raised to log10(a) equals a raised to
                // 1/log(10), so the exponent is scaled.
                if (logTerm.fct.isLog10Function())
                {
                    string powerBase, powerExponent;
                    // Splits the argument into base and exponent. With argument x^2 this gives
                    // base x and exponent 2.
                    T.isSinglePowerFunction(logArg, out powerBase, out powerExponent, true);
                    // Continuing the example, exponent 2 becomes 2/log(10) and the result is
                    // x^(2/log(10)).
                    MCExpression.doOperation(out powerExponent, MCExpression.MCExprSymbolicOp.MCOP_DIV, powerExponent, "log(10)");
                    return MCExpression.getPowerFunctionString(powerBase, powerExponent, 0.0001);
                }
                // For any other logarithm, e raised to it gives back the bare argument itself.
                return logArg;
            }

            /// <summary>
            /// Das Object in der aktuellen Instanz ist am Ende nach allen zu beachtenden Funktionen normalisiert. D.h. es ist ein linearer Aufbau von `signed products` und `preceeding division by products` vorhanden. 
            /// </summary>
            /// <returns></returns>
            public override MCEquNormalizeResult normalize()
            {
                // Collects every piece of the result; each piece pairs an expression string with
                // the conditions under which it holds.
                MCEquNormalizeResult normalizedRslt = new MCEquNormalizeResult();
                // Name of the variable the equation is being solved for; every dependency test
                // below is made against it.
                string xn = mcEqu.getXnName();
                string innerArgs = String.Empty;
                string arg1 = String.Empty;
                string arg2 = String.Empty;
                string arg3 = String.Empty;
                MCEquNormalizeResult normalizedArg1 = null;
                MCEquNormalizeResult normalizedArg2 = null;
                MCEquNormalizeResult normalizedArg3 = null;

                // A function without a usable inverse may stay only when its argument does not
                // involve the solving variable. In that case it is passed through unchanged as one
                // piece.
                if (fct.property == MCEquSymTab.MCEquFctProperty.NOT_TREATABLE)
                {
                    if (T.isReallyIndependentOf(arg, xn))
                    {
                        normalizedRslt.normalizedItemList.Add(new MCEquNormalizedItem(reAssemble()));
                        return normalizedRslt;
                    }
                    // The argument depends on the solving variable and cannot be inverted, so the
                    // equation cannot be solved through this function.
                    throw new Exception("Die Funktion [" + fct.name + "] ist in ihrem Argument [" + MCExpression.limitedOnEPSL(arg, 64) + "] von der Gleichungsvariablen [" + xn + "] abhängig, kann aber mit keiner Invers-Funktion eindeutig aufgelöst werden!");
                }

                // Erst die Argumente der Funktion vorbereiten und normalisieren lassen
                switch (fct.equId)
                {
                    case MCEquSymTab.MCEquExprId.MCFct1:
                        // innerArgs keeps the argument text; its length is used later to find an
                        // optional border block after the arguments.
                        innerArgs = MCExpression.getFirstFctArg(fct, arg, out arg1);
                        // Each argument is normalized on its own. The result can hold several
                        // pieces when the argument itself contains conditional functions.
                        normalizedArg1 = T.getTermTypeData(mcEqu, arg1, xn).normalize();
                        break;

                    case MCEquSymTab.MCEquExprId.MCFct2:
                        innerArgs = MCExpression.getFirstAndSecondFctArg(fct, arg, out arg1, out arg2);
                        normalizedArg1 = T.getTermTypeData(mcEqu, arg1, xn).normalize();
                        normalizedArg2 = T.getTermTypeData(mcEqu, arg2, xn).normalize();
                        break;

                    case MCEquSymTab.MCEquExprId.MCFct3:
                        innerArgs = MCExpression.getFirstToThirdFctArg(fct, arg, out arg1, out arg2, out arg3);
                        normalizedArg1 = T.getTermTypeData(mcEqu, arg1, xn).normalize();
                        normalizedArg2 = T.getTermTypeData(mcEqu, arg2, xn).normalize();
                        normalizedArg3 = T.getTermTypeData(mcEqu, arg3, xn).normalize();
                        break;

                    // Only one-, two- and three-argument functions are handled here; any other id
                    // stops normalization.
                    default:
                        throw new Exception("Fehlgeleitetes Objekt [" + fct.name + "] mit der equId=[" + fct.equId.ToString() + "] in EquTermFunction!\r\nDas Objekt kann hier nicht bearbeitet werden!");
                }

                // Bedingte Funktionen werden in Teilstücke mit ihren Bedingungen aufgelöst
                if (fct.property == MCEquSymTab.MCEquFctProperty.CONDITIONAL)
                {
                    // sign(u) becomes three pieces per argument piece: 1 when u>0, 0 when u=0, -1
                    // when u<0. With n argument pieces the result has 3n pieces.
                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsign)
                    {
                        foreach (MCEquNormalizedItem item in normalizedArg1.normalizedItemList)
                        {
                            // Every piece keeps the argument piece's own conditions and adds the
                            // case condition, so nested conditional functions stack their
                            // conditions.
                            normalizedRslt.normalizedItemList.Add(conditionalItem("1", item, new MCInEquality(item.str, "0", MCInEquality.MCInEquOperand.GREATER)));
                            normalizedRslt.normalizedItemList.Add(conditionalItem("0", item, new MCInEquality(item.str, "0", MCInEquality.MCInEquOperand.EQUAL)));
                            normalizedRslt.normalizedItemList.Add(conditionalItem("-1", item, new MCInEquality(item.str, "0", MCInEquality.MCInEquOperand.SMALLER)));
                        }
                    }
                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                    {
                        // abs(u) becomes two pieces per argument piece: u itself when u>=0, and -u
                        // when u<0. For argument x-3 this gives x-3 under x-3>=0 and its negation
                        // under x-3<0.
                        foreach (MCEquNormalizedItem item in normalizedArg1.normalizedItemList)
                        {
                            normalizedRslt.normalizedItemList.Add(conditionalItem(item.str, item, new MCInEquality(item.str, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL)));
                            string negatedStr;
                            // The negated form is produced symbolically by the shared operation
                            // helper, not by plain text concatenation.
                            MCExpression.doOperation(out negatedStr, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, item.str, null);
                            normalizedRslt.normalizedItemList.Add(conditionalItem(negatedStr, item, new MCInEquality(item.str, "0", MCInEquality.MCInEquOperand.SMALLER)));
                        }
                    }
                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmax || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmin)
                    {
                        // One flag handles both functions; only the direction of the two
                        // comparisons changes.
                        bool isMax = fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmax;
                        foreach (MCEquNormalizedItem first in normalizedArg1.normalizedItemList)
                        {
                            foreach (MCEquNormalizedItem second in normalizedArg2.normalizedItemList)
                            {
                                // For every pair of argument pieces two results are made, so n and
                                // m pieces give 2·n·m results.
                                MCEquNormalizedItem firstChosen = new MCEquNormalizedItem(first.str);
                                firstChosen.mcInEqualities = mergeInEqualities(first, second);
                                // For max the first argument is chosen when first>=second; for min
                                // when first<second. The complementary condition below covers the
                                // remaining case.
                                firstChosen.mcInEqualities.Add(new MCInEquality(first.str, second.str, isMax ? MCInEquality.MCInEquOperand.GREATER_OR_EQUAL : MCInEquality.MCInEquOperand.SMALLER));
                                normalizedRslt.normalizedItemList.Add(firstChosen);

                                // The second argument's piece gets the same merged conditions from
                                // both arguments, plus the opposite comparison.
                                MCEquNormalizedItem secondChosen = new MCEquNormalizedItem(second.str);
                                secondChosen.mcInEqualities = mergeInEqualities(first, second);
                                // The two comparisons split the cases with no overlap, because
                                // equality is assigned to the first argument for max and to the
                                // second for min.
                                secondChosen.mcInEqualities.Add(new MCInEquality(first.str, second.str, isMax ? MCInEquality.MCInEquOperand.SMALLER : MCInEquality.MCInEquOperand.GREATER_OR_EQUAL));
                                normalizedRslt.normalizedItemList.Add(secondChosen);
                            }
                        }
                    }
                    else if (fct.isDiracFunction())
                    {
                        // The pulse is split into three pieces per argument piece. It is 0 to the
                        // left of the window, 0 to the right of it, and 1/T inside, where the
                        // window starts at the sigma value and has width T.
                        foreach (MCEquNormalizedItem item in normalizedArg1.normalizedItemList)
                        {
                            string lowerDiff;
                            // lowerDiff = u - sigma; a negative value means u lies before the
                            // window.
                            MCExpression.doOperation(out lowerDiff, MCExpression.MCExprSymbolicOp.MCOP_MINUS, item.str, MCExpression.getDiracsSigmaName());
                            normalizedRslt.normalizedItemList.Add(conditionalItem("0", item, new MCInEquality(lowerDiff, "0", MCInEquality.MCInEquOperand.SMALLER)));

                            string upperDiff;
                            MCExpression.doOperation(out upperDiff, MCExpression.MCExprSymbolicOp.MCOP_MINUS, item.str, MCExpression.getDiracsSigmaName());
                            // upperDiff = u - sigma - T; a positive value means u lies past the
                            // window's end.
                            MCExpression.doOperation(out upperDiff, MCExpression.MCExprSymbolicOp.MCOP_MINUS, upperDiff, MCExpression.getDiracsTName());
                            normalizedRslt.normalizedItemList.Add(conditionalItem("0", item, new MCInEquality(upperDiff, "0", MCInEquality.MCInEquOperand.GREATER)));

                            string pulseHeight;
                            // The height 1/T gives the window an area of 1, whatever its width.
                            MCExpression.doOperation(out pulseHeight, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", MCExpression.getDiracsTName());
                            // The inside piece needs both bounds at once, so it carries two extra
                            // conditions, and both window ends count as inside.
                            normalizedRslt.normalizedItemList.Add(conditionalItem(pulseHeight, item,
                                new MCInEquality(lowerDiff, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL),
                                new MCInEquality(upperDiff, "0", MCInEquality.MCInEquOperand.SMALLER_OR_EQUAL)));
                        }
                    }
                    else if (fct.isHeavisideFunction())
                    {
                        // The step is 1 from the sigma value on and 0 before it, giving two pieces
                        // per argument piece.
                        foreach (MCEquNormalizedItem item in normalizedArg1.normalizedItemList)
                        {
                            string stepDiff;
                            // stepDiff = u - sigma decides which side of the step u falls on; the
                            // step point itself belongs to the value 1.
                            MCExpression.doOperation(out stepDiff, MCExpression.MCExprSymbolicOp.MCOP_MINUS, item.str, MCExpression.getHvsSigmaName());
                            normalizedRslt.normalizedItemList.Add(conditionalItem("1", item, new MCInEquality(stepDiff, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL)));
                            normalizedRslt.normalizedItemList.Add(conditionalItem("0", item, new MCInEquality(stepDiff, "0", MCInEquality.MCInEquOperand.SMALLER)));
                        }
                    }
                    else
                        throw new Exception("Fehlgeleitetes Objekt [" + fct.name + "] mit der trigFct=[" + fct.mcTrigFunction.ToString() + "] in EquTermFunction!\r\nDas Objekt wurde als [" + fct.property.ToString() + "] deklariert, wurde aber nicht als solches bearbeitet!");

                    // The term's own sign is applied after splitting, so each piece is negated
                    // while its conditions stay unchanged.
                    if (this.negative)
                        normalizedRslt.negate();
                    return normalizedRslt;
                }

                // Die Funktion mit den normalisierten Argumenten zusammensetzen
                if (fct.equId == MCEquSymTab.MCEquExprId.MCFct1)
                {
                    // A one-argument function yields one call string per argument piece, each
                    // keeping that piece's conditions.
                    foreach (MCEquNormalizedItem item in normalizedArg1.normalizedItemList)
                    {
                        MCEquNormalizedItem fctItem = new MCEquNormalizedItem(fct.name + "(" + item.str + ")");
                        // The conditions are copied, so the logarithm condition added below does
                        // not change the argument piece's list.
                        if (item.mcInEqualities != null)
                            fctItem.mcInEqualities = new List<MCInEquality>(item.mcInEqualities);
                        normalizedRslt.normalizedItemList.Add(fctItem);

                        // A logarithm whose argument depends on the solving variable is valid only
                        // for a positive argument, so the piece gets u>0. The test looks at the
                        // whole argument text, not the single piece.
                        if (fct.isLogFunction() && !T.isReallyIndependentOf(arg, xn))
                        {
                            if (fctItem.mcInEqualities == null)
                                fctItem.mcInEqualities = new List<MCInEquality>();
                            fctItem.mcInEqualities.Add(new MCInEquality(item.str, "0", MCInEquality.MCInEquOperand.GREATER));
                        }
                    }
                }
                else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct2)
                {
                    // Every pairing of the two arguments' pieces becomes its own call, so n and m
                    // pieces give n·m calls.
                    foreach (MCEquNormalizedItem first in normalizedArg1.normalizedItemList)
                    {
                        foreach (MCEquNormalizedItem second in normalizedArg2.normalizedItemList)
                        {
                            MCEquNormalizedItem fctItem = new MCEquNormalizedItem(fct.name + "(" + first.str + "," + second.str + ")");
                            fctItem.mcInEqualities = mergeInEqualities(first, second);
                            // An empty condition list is turned back into null, keeping null as
                            // the common marker for a piece without conditions.
                            if (fctItem.mcInEqualities.Count == 0)
                                fctItem.mcInEqualities = null;
                            normalizedRslt.normalizedItemList.Add(fctItem);
                        }
                    }

                    // Functions that accept a border block look for "[lower,upper]" right after
                    // their arguments.
                    if (fct.isBorderableFunction())
                    {
                        // innerArgs.Length + 2 is the first index after the argument text and its
                        // two enclosing characters; a '[' there starts the border block.
                        if (arg.Length > innerArgs.Length + 2 && arg[innerArgs.Length + 2] == '[')
                        {
                            string lowerBorder, upperBorder;
                            int borderPos;
                            // Extracts the lower and upper border from the border block; the
                            // returned text is used only in error messages.
                            string borders = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name, arg.Substring(innerArgs.Length + 2), out lowerBorder, out borderPos, out upperBorder);

                            // Except for the integral, borders must not involve the solving
                            // variable. A dependent lower or upper border stops normalization.
                            if (fct.mcTrigFunction != MCSymTab.MCTrigFct.MCInt && !T.isReallyIndependentOf(lowerBorder, xn))
                                throw new Exception("Parameterkonflikt in den Grenzen der Funktion " + fct.name + "(,)[,]!\r\n[" + MCExpression.limitedOnEPSL(borders, 64) + "]\r\n\nDie untere Grenze ist von [" + xn + "] abhängig. Die Gleichung soll aber nach [" + xn + "] aufgelöst werden.");
                            if (fct.mcTrigFunction != MCSymTab.MCTrigFct.MCInt && !T.isReallyIndependentOf(upperBorder, xn))
                                throw new Exception("Parameterkonflikt in den Grenzen der Funktion " + fct.name + "(,)[,]!\r\n[" + MCExpression.limitedOnEPSL(borders, 64) + "]\r\n\nDie obere Grenze ist von [" + xn + "] abhängig. Die Gleichung soll aber nach [" + xn + "] aufgelöst werden.");

                            // The borders are normalized like arguments and can split into several
                            // pieces of their own.
                            MCEquNormalizeResult normalizedLower = T.getTermTypeData(mcEqu, lowerBorder, xn).normalize();
                            MCEquNormalizeResult normalizedUpper = T.getTermTypeData(mcEqu, upperBorder, xn).normalize();
                            MCEquNormalizeResult borderedRslt = new MCEquNormalizeResult();
                            // Every combination of lower piece, upper piece and call piece becomes
                            // one bordered piece. With l, u and k pieces the result holds l·u·k
                            // pieces, grouped by border pair.
                            foreach (MCEquNormalizedItem lower in normalizedLower.normalizedItemList)
                            {
                                foreach (MCEquNormalizedItem upper in normalizedUpper.normalizedItemList)
                                {
                                    foreach (MCEquNormalizedItem fctItem in normalizedRslt.normalizedItemList)
                                    {
                                        MCEquNormalizedItem borderedItem = new MCEquNormalizedItem(fctItem.str + "[" + lower.str + "," + upper.str + "]");
                                        borderedItem.mcInEqualities = mergeInEqualities(fctItem, lower, upper);
                                        if (borderedItem.mcInEqualities.Count == 0)
                                            borderedItem.mcInEqualities = null;
                                        borderedRslt.normalizedItemList.Add(borderedItem);
                                    }
                                }
                            }
                            // The bordered pieces replace the unbordered ones entirely; the bare
                            // calls are not kept.
                            normalizedRslt = borderedRslt;
                        }
                        else
                        {
                            // Integral, product and sum cannot go on without borders; other
                            // borderable functions are left unbordered.
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                                throw new Exception("Für eine weitere Verarbeitung des Integrals [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                throw new Exception("Für eine weitere Verarbeitung des Produkts [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                throw new Exception("Für eine weitere Verarbeitung der Summe [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                        }
                    }
                }
                else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct3)
                {
                    // Three arguments are combined over all triples of their pieces in the same
                    // way as two arguments.
                    foreach (MCEquNormalizedItem first in normalizedArg1.normalizedItemList)
                    {
                        foreach (MCEquNormalizedItem second in normalizedArg2.normalizedItemList)
                        {
                            foreach (MCEquNormalizedItem third in normalizedArg3.normalizedItemList)
                            {
                                MCEquNormalizedItem fctItem = new MCEquNormalizedItem(fct.name + "(" + first.str + "," + second.str + "," + third.str + ")");
                                fctItem.mcInEqualities = mergeInEqualities(first, second, third);
                                if (fctItem.mcInEqualities.Count == 0)
                                    fctItem.mcInEqualities = null;
                                normalizedRslt.normalizedItemList.Add(fctItem);
                            }
                        }
                    }
                }

                // Functions marked for simplification are evaluated per piece. A piece is replaced
                // only when the result is a scalar; otherwise the call text stays.
                if (fct.property == MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY)
                {
                    MCExpressionSimplify simplifier = new MCExpressionSimplify((MCExpression)T);
                    foreach (MCEquNormalizedItem item in normalizedRslt.normalizedItemList)
                    {
                        MCSymTab simplified = simplifier.simplify(item.str, 0);
                        // A non-scalar outcome keeps the original call string.
                        if (simplified.isScalar())
                            item.str = simplified.simplified_Str;
                    }
                }
                else if (fct.property == MCEquSymTab.MCEquFctProperty.SPECIALLY_TREATABLE && fct.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                {
                    // For the value function the call wrapper is removed and only its argument is
                    // kept.
                    foreach (MCEquNormalizedItem item in normalizedRslt.normalizedItemList)
                    {
                        // This relies on each piece starting with the function name as built
                        // above. For name(x) the remaining "(x)" is debraced to x.
                        item.str = MCExpression.deBraceExpression(item.str.Substring(fct.name.Length));
                    }
                }

                // The term's sign is applied last, after all pieces and their conditions are
                // final.
                if (this.negative)
                    normalizedRslt.negate();

                return normalizedRslt;
            }

            /// <summary>
            /// Rebuilds the function call from the checked argument texts and counts each rewrite
            /// in changesMade. A null result from any argument or border check is passed straight
            /// up as null. When the function is e^ and its checked argument is a logarithm or a sum
            /// holding logarithms, those logarithms are removed by turning them into powers or
            /// factors.
            /// </summary>
            public override MCEquLogCheckResult logCheck()
            {
                MCEquLogCheckResult checkRslt = new MCEquLogCheckResult();
                string xn = mcEqu.getXnName();
                string innerArgs = String.Empty;
                string arg1 = String.Empty;
                string arg2 = String.Empty;
                string arg3 = String.Empty;
                int borderPos;
                MCEquLogCheckResult check1 = null;
                MCEquLogCheckResult check2 = null;
                MCEquLogCheckResult check3 = null;
                MCEquTerm term;

                // The arguments are split and checked in order; the first null result ends the
                // whole check.
                switch (fct.equId)
                {
                    case MCEquSymTab.MCEquExprId.MCFct1:
                        innerArgs = MCExpression.getFirstFctArg(fct, arg, out arg1);
                        term = T.getTermTypeData(mcEqu, arg1, xn);
                        check1 = term.logCheck();
                        if (check1 == null)
                            return null;
                        break;

                    case MCEquSymTab.MCEquExprId.MCFct2:
                        innerArgs = MCExpression.getFirstAndSecondFctArg(fct, arg, out arg1, out arg2);
                        term = T.getTermTypeData(mcEqu, arg1, xn);
                        check1 = term.logCheck();
                        if (check1 == null)
                            return null;

                        term = T.getTermTypeData(mcEqu, arg2, xn);
                        check2 = term.logCheck();
                        if (check2 == null)
                            return null;
                        break;

                    case MCEquSymTab.MCEquExprId.MCFct3:
                        innerArgs = MCExpression.getFirstToThirdFctArg(fct, arg, out arg1, out arg2, out arg3);
                        term = T.getTermTypeData(mcEqu, arg1, xn);
                        check1 = term.logCheck();
                        if (check1 == null)
                            return null;

                        term = T.getTermTypeData(mcEqu, arg2, xn);
                        check2 = term.logCheck();
                        if (check2 == null)
                            return null;

                        term = T.getTermTypeData(mcEqu, arg3, xn);
                        check3 = term.logCheck();
                        if (check3 == null)
                            return null;
                        break;

                    default:
                        throw new Exception("Fehlgeleitetes Objekt [" + fct.name + "] mit der equId=[" + fct.equId.ToString() + "] in EquTermFunction!\r\nDas Objekt kann hier nicht bearbeitet werden!");
                }

                if (fct.equId == MCEquSymTab.MCEquExprId.MCFct1)
                {
                    // By default the call is rebuilt from the checked argument, and its rewrite
                    // count is carried over.
                    checkRslt.str = fct.name + "(" + check1.str + ")";
                    checkRslt.changesMade = check1.changesMade;

                    // e hoch Logarithmus wird aufgelöst
                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                    {
                        // The checked argument text is classified again, so a rewritten argument
                        // is examined in its new form.
                        term = T.getTermTypeData(mcEqu, check1.str, xn);
                        // e^(log(a)) collapses to a, and e^(log10(a)) collapses to a scaled power
                        // of a.
                        if (term.getTermType() == MCEquTermType.FUNCTION && ((MCEquTermFunction)term).fct.isLogFunction())
                        {
                            checkRslt.str = expOfLogArgument((MCEquTermFunction)term);
                            // A negative logarithm means e^(-log(a)), which equals 1/a, so the
                            // reciprocal is taken.
                            if (term.negative)
                                MCExpression.doOperation(out checkRslt.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", checkRslt.str);
                            // Each removed logarithm counts as one change.
                            checkRslt.changesMade++;
                        }
                        else if (term.getTermType() == MCEquTermType.SUM)
                        {
                            // A sum in the exponent is split: each logarithm summand becomes a
                            // factor in front, and the rest stays in the exponent of e.
                            MCEquTermSum sumTerm = (MCEquTermSum)term;
                            string factor = "1";
                            string exponent = "0";

                            // Logarithmen in der Summe werden zu Faktoren
                            for (int s = 0; s < sumTerm.sumList.Count; s++)
                            {
                                // Only summands without a denominator are tested for a logarithm;
                                // summands with a denominator stay in the exponent.
                                if (!sumTerm.sumList[s].hasDenominator())
                                {
                                    MCEquTerm summand = T.getTermTypeData(mcEqu, sumTerm.sumList[s].numerator, xn);
                                    if (summand.getTermType() == MCEquTermType.FUNCTION && ((MCEquTermFunction)summand).fct.isLogFunction())
                                    {
                                        string logValue = expOfLogArgument((MCEquTermFunction)summand);
                                        // A negative logarithm summand divides the factor, a
                                        // positive one multiplies it. For log(a) - log(b) the
                                        // factor becomes a/b.
                                        if (summand.negative)
                                            MCExpression.doOperation(out factor, MCExpression.MCExprSymbolicOp.MCOP_DIV, factor, logValue);
                                        else
                                            MCExpression.doOperation(out factor, MCExpression.MCExprSymbolicOp.MCOP_MUL, factor, logValue);
                                        checkRslt.changesMade++;
                                        // The removed summand shifts the list left, so the index
                                        // is stepped back to test the next summand at the same
                                        // position.
                                        sumTerm.sumList.RemoveAt(s--);
                                    }
                                }
                            }

                            // Die übrigen Summanden bleiben im Exponenten
                            for (int s = 0; s < sumTerm.sumList.Count; s++)
                            {
                                // Each summand left over is added to the exponent; one with a
                                // denominator enters as numerator divided by denominator.
                                if (sumTerm.sumList[s].hasDenominator())
                                {
                                    string quotient;
                                    MCExpression.doOperation(out quotient, MCExpression.MCExprSymbolicOp.MCOP_DIV, sumTerm.sumList[s].numerator, sumTerm.sumList[s].denominator);
                                    MCExpression.doOperation(out exponent, MCExpression.MCExprSymbolicOp.MCOP_PLUS, exponent, quotient);
                                }
                                else
                                    MCExpression.doOperation(out exponent, MCExpression.MCExprSymbolicOp.MCOP_PLUS, exponent, sumTerm.sumList[s].numerator);
                            }

                            // The result is factor · e^exponent. For exp(log(a) - log(b) + x) this
                            // becomes a/b times e raised to x, built symbolically through the
                            // shared helpers. The string is rebuilt even when no logarithm was
                            // found.
                            MCExpression.doOperation(out checkRslt.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, factor, MCExpression.getPowerFunctionString("e", exponent, 0.0001));
                        }
                    }
                }
                else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct2)
                {
                    // Changes from both arguments are added together, so the caller sees the total
                    // number of rewrites.
                    checkRslt.str = fct.name + "(" + check1.str + "," + check2.str + ")";
                    checkRslt.changesMade = check1.changesMade + check2.changesMade;

                    if (fct.isBorderableFunction())
                    {
                        // The same border test as in normalization, written as a length
                        // difference, locates the '[' directly after the arguments.
                        if (arg.Length - innerArgs.Length > 2 && arg[innerArgs.Length + 2] == '[')
                        {
                            string lowerBorder, upperBorder;
                            MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name, arg.Substring(innerArgs.Length + 2), out lowerBorder, out borderPos, out upperBorder);

                            term = T.getTermTypeData(mcEqu, lowerBorder, xn);
                            MCEquLogCheckResult lowerCheck = term.logCheck();
                            // A border whose check gives null makes the whole function check give
                            // null.
                            if (lowerCheck == null)
                                return null;

                            term = T.getTermTypeData(mcEqu, upperBorder, xn);
                            MCEquLogCheckResult upperCheck = term.logCheck();
                            if (upperCheck == null)
                                return null;

                            // The checked borders are appended in their original order, and their
                            // rewrites are added to the count.
                            checkRslt.str = checkRslt.str + "[" + lowerCheck.str + "," + upperCheck.str + "]";
                            checkRslt.changesMade += lowerCheck.changesMade + upperCheck.changesMade;
                        }
                        else
                        {
                            // As in normalization, integral, product and sum cannot continue
                            // without borders.
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                                throw new Exception("Für eine weitere Verarbeitung des Integrals [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                throw new Exception("Für eine weitere Verarbeitung des Produkts [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                throw new Exception("Für eine weitere Verarbeitung der Summe [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                        }
                    }
                }
                else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct3)
                {
                    checkRslt.str = fct.name + "(" + check1.str + "," + check2.str + "," + check3.str + ")";
                    checkRslt.changesMade = check1.changesMade + check2.changesMade + check3.changesMade;
                }

                // An empty result means no branch built the call text, which is treated as an
                // error.
                if (checkRslt.str.Length == 0)
                    throw new Exception("Am Ende der Funktion liegen keine Daten vor. Die Funktion [" + fct.name + "] wurde nicht oder gar nicht bearbeitet!\r\n[" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "]");

                // The term's own sign is put back in front of the rebuilt text.
                if (this.negative)
                    MCExpression.doOperation(out checkRslt.str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, checkRslt.str, null);

                return checkRslt;
            }

            /// <summary>
            /// Lets callers such as the exponent rewrite identify function terms before casting to
            /// this type.
            /// </summary>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.FUNCTION;
            }
        }

        /// <summary>
        /// Kapselt einen UserFunction zur weiteren Bearbeitung
        /// </summary>
        public partial class MCEquTermUserFunction : MCEquTerm
        {
            /// <summary>
            /// Symbol table entry of the user function; both its name and its dependency test come
            /// from here.
            /// </summary>
            public MCEquSymTab fct;

            /// <summary>
            /// The equation, its context and the sign flag go to the base term, and the symbol
            /// entry is stored for later use.
            /// </summary>
            public MCEquTermUserFunction(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSymTab mcEquSymTab, bool negativeFlag) : base(mcTEE, mcEquation, negativeFlag)
            {
                fct = mcEquSymTab;
            }

            public override bool containsX(string xn)
            {
                // Dependency on the solving variable is decided by the user function's own
                // definition, evaluated against T.
                return fct.mcFct.dependsReallyOn(T, xn);
            }

            public override string reAssemble()
            {
                // Only the function name is rebuilt; no argument list is appended here.
                string str = fct.name;
                // A negative term gets a leading minus through the shared operation helper.
                if (this.negative)
                    MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, str, null);
                return str;
            }
        }
    }
}
