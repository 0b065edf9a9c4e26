/*
 * Turns a function term of an equation into a list of normalized items, each an expression string
 * with an optional list of inequality conditions under which it holds. The argument text is first
 * split into one to three arguments, and each is normalized recursively through
 * T.getTermTypeData(...).normalize(), so nested conditional functions arrive as several items.
 * Piecewise functions (sign, abs, max, min, Dirac, Heaviside) are expanded into one item per case,
 * each carrying the matching condition. Other functions are rebuilt around every combination of
 * argument items with their conditions merged, and optional borders in square brackets are handled
 * the same way. A final pass may simplify or strip the items, and the negative flag is applied
 * last.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        public partial class MCEquTermFunction : MCEquTerm
        {
            /// <summary>
            /// Returns the items for this function term. It throws, rather than returning an empty
            /// result, when the term depends on xName in a way it cannot resolve, when the function
            /// id is not a one-, two- or three-argument id, or when a bordered integral, product or
            /// sum has no borders. Argument items are combined as a cartesian product, so item
            /// counts multiply.
            /// </summary>
            public override MCEquNormalizeResult normalize()
            {
                // Collects the items built on every path below; on the bordered path it is
                // replaced by a new result that holds the bordered items.
                MCEquNormalizeResult result = new MCEquNormalizeResult();
                string resY;                  // common string variable
                // xName is the variable the equation is to be solved for; every dependency test
                // below checks against it.
                string xName = mcEqu.getXnName();
                // Filled by the argument splitters; its length is used later to find where an
                // optional border bracket starts in arg.
                string fctArg1 = string.Empty;          // the searched functionsargument (if any)
                string checkedFctArg1 = string.Empty;   // the argument where the searched variable is inside
                string checkedFctArg2 = string.Empty;   // the argument where the searched variable is inside
                string checkedFctArg3 = string.Empty;   // the argument where the searched variable is inside
                // Only the results for arguments that the function id splits off are filled; the
                // rest stay null.
                MCEquNormalizeResult termNormResult1 = null;
                MCEquNormalizeResult termNormResult2 = null;
                MCEquNormalizeResult termNormResult3 = null;

                // not treatable functions with one argument:
                if (fct.property == MCEquSymTab.MCEquFctProperty.NOT_TREATABLE)
                {
                    // A function without a usable inverse is only accepted if its argument does
                    // not contain xName; the whole term is then constant with respect to xName and
                    // is kept unchanged.
                    if (T.isReallyIndependentOf(arg, xName))
                    {
                        // A single item built by reAssemble(); this path returns without calling
                        // result.negate().
                        result.normalizedItemList.Add(new MCEquNormalizedItem(reAssemble()));

                        return (result);
                    }
                    else
                        throw new Exception("Die Funktion [" + fct.name + "] ist in ihrem Argument [" + MCExpression.limitedOnEPSL(arg, 64) + "] von der Gleichungsvariablen [" + xName + "] abhängig, kann aber mit keiner Invers-Funktion eindeutig aufgelöst werden!");
                }

                // compute the inner terms:
                switch (fct.equId)
                {
                    // The arguments are split by arity: MCFct1, MCFct2 and MCFct3 take one, two
                    // and three arguments, and each is normalized separately against xName.
                    case MCEquSymTab.MCEquExprId.MCFct1:
                        fctArg1 = getFirstFctArg(fct, arg, out checkedFctArg1);
                        // Recursive step: an inner term may normalize into several items, for
                        // example when it contains abs itself.
                        termNormResult1 = T.getTermTypeData(mcEqu, checkedFctArg1, xName).normalize();
                        break;
                    case MCEquSymTab.MCEquExprId.MCFct2:
                        fctArg1 = getFirstAndSecondFctArg(fct, arg, out checkedFctArg1, out checkedFctArg2);
                        termNormResult1 = T.getTermTypeData(mcEqu, checkedFctArg1, xName).normalize();
                        termNormResult2 = T.getTermTypeData(mcEqu, checkedFctArg2, xName).normalize();
                        break;
                    case MCEquSymTab.MCEquExprId.MCFct3:
                        fctArg1 = getFirstToThirdFctArg(fct, arg, out checkedFctArg1, out checkedFctArg2, out checkedFctArg3);
                        termNormResult1 = T.getTermTypeData(mcEqu, checkedFctArg1, xName).normalize();
                        termNormResult2 = T.getTermTypeData(mcEqu, checkedFctArg2, xName).normalize();
                        termNormResult3 = T.getTermTypeData(mcEqu, checkedFctArg3, xName).normalize();
                        break;
                    default:
                        // Any other id means the function was routed here wrongly, so the method
                        // stops instead of returning an empty result.
                        throw new Exception("Fehlgeleitetes Objekt [" + fct.name + "] mit der equId=[" + fct.equId.ToString() + "] in EquTermFunction!\r\nDas Objekt kann hier nicht bearbeitet werden!");
                }
                // compute treatable functions:
                if (fct.property == MCEquSymTab.MCEquFctProperty.CONDITIONAL)
                {
                    // Conditional functions are replaced by their case values, each guarded by an
                    // inequality; the argument items already carry their own conditions, and every
                    // case inherits them.
                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsign)
                    {
                        // sign(a) becomes three items per argument item: 1 if a>0, 0 if a=0 and -1
                        // if a<0. An argument with two items therefore yields six items.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            MCEquNormalizedItem normItem = new MCEquNormalizedItem("1");
                            // A fresh list per case keeps the cases from sharing one condition
                            // list; the inner conditions are copied first and the case condition
                            // is appended last.
                            normItem.mcInEqualities = new List<MCInEquality>();
                            if (termNormItem1.mcInEqualities != null)
                                normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                            normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, "0", MCInEquality.MCInEquOperand.GREATER));
                            result.normalizedItemList.Add(normItem);
                            normItem = new MCEquNormalizedItem("0");
                            normItem.mcInEqualities = new List<MCInEquality>();
                            if (termNormItem1.mcInEqualities != null)
                                normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                            normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, "0", MCInEquality.MCInEquOperand.EQUAL));
                            result.normalizedItemList.Add(normItem);
                            normItem = new MCEquNormalizedItem("-1");
                            normItem.mcInEqualities = new List<MCInEquality>();
                            if (termNormItem1.mcInEqualities != null)
                                normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                            normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, "0", MCInEquality.MCInEquOperand.SMALLER));
                            result.normalizedItemList.Add(normItem);
                        }
                        // Negation runs after all cases are built, so it acts on the finished
                        // items.
                        if (negative)
                            result.negate();

                        return (result);
                    }
                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                    {
                        // abs(a) becomes a where a>=0 and the negation of a where a<0. For an
                        // argument item x-1, the items are x-1 with x-1>=0 and the negated x-1
                        // with x-1<0.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            MCEquNormalizedItem normItem = new MCEquNormalizedItem(termNormItem1.str);
                            normItem.mcInEqualities = new List<MCInEquality>();
                            if (termNormItem1.mcInEqualities != null)
                                normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                            normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL));
                            result.normalizedItemList.Add(normItem);
                            // MCOP_PRECEDING_MINUS writes the symbolically negated argument into
                            // resY.
                            doOperation(out resY, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, termNormItem1.str, null);
                            normItem = new MCEquNormalizedItem(resY);
                            normItem.mcInEqualities = new List<MCInEquality>();
                            if (termNormItem1.mcInEqualities != null)
                                normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                            normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, "0", MCInEquality.MCInEquOperand.SMALLER));
                            result.normalizedItemList.Add(normItem);
                        }
                        if (negative)
                            result.negate();

                        return (result);
                    }
                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmax || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmin)
                    {
                        // For max(a,b) item a is taken where a>=b and item b where a<b; for min the
                        // operators are swapped. The case a=b belongs to item a.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            // Every pair of argument items is combined, so two items for a and
                            // three for b give six pairs and twelve items.
                            foreach (MCEquNormalizedItem termNormItem2 in termNormResult2.normalizedItemList)
                            {
                                MCEquNormalizedItem normItem = new MCEquNormalizedItem(termNormItem1.str);
                                normItem.mcInEqualities = new List<MCInEquality>();
                                if (termNormItem1.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                if (termNormItem2.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                // For max, the first item holds where a>=b; for min, it holds
                                // where a<=b.
                                normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, termNormItem2.str, fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmax ? MCInEquality.MCInEquOperand.GREATER_OR_EQUAL : MCInEquality.MCInEquOperand.SMALLER_OR_EQUAL));
                                result.normalizedItemList.Add(normItem);
                                normItem = new MCEquNormalizedItem(termNormItem2.str);
                                normItem.mcInEqualities = new List<MCInEquality>();
                                if (termNormItem1.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                if (termNormItem2.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                // The second item holds in the strict complement, a<b for max and
                                // a>b for min, so no point is covered by both items.
                                normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, termNormItem2.str, fct.mcTrigFunction == MCSymTab.MCTrigFct.MCmax ? MCInEquality.MCInEquOperand.SMALLER : MCInEquality.MCInEquOperand.GREATER));
                                result.normalizedItemList.Add(normItem);
                            }
                        }
                        if (negative)
                            result.negate();

                        return (result);
                    }
                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDirac)
                    {
                        // The Dirac case takes arguments a, b and c and yields three items per
                        // combination: 0 where a-b<0, 0 where a-b-c>0, and 1/c where both a-b>=0
                        // and a-b-c<=0. For a=x, b=2 and c=0.5, this gives 0 for x<2, 0 for x>2.5,
                        // and 1/0.5, which is 2, for x from 2 to 2.5.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            foreach (MCEquNormalizedItem termNormItem2 in termNormResult2.normalizedItemList)
                            {
                                foreach (MCEquNormalizedItem termNormItem3 in termNormResult3.normalizedItemList)
                                {
                                    // resY holds a-b and is reused as the bound of both the first
                                    // and the third item.
                                    doOperation(out resY, MCExprSymbolicOp.MCOP_MINUS, termNormItem1.str, termNormItem2.str);
                                    MCEquNormalizedItem normItem = new MCEquNormalizedItem("0");
                                    normItem.mcInEqualities = new List<MCInEquality>();
                                    if (termNormItem1.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                    if (termNormItem2.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                    if (termNormItem3.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem3.mcInEqualities);
                                    normItem.mcInEqualities.Add(new MCInEquality(resY, "0", MCInEquality.MCInEquOperand.SMALLER));
                                    result.normalizedItemList.Add(normItem);
                                    string strSub;
                                    // strSub becomes a-b-c through two subtractions; it bounds the
                                    // second and third items.
                                    doOperation(out strSub, MCExprSymbolicOp.MCOP_MINUS, termNormItem1.str, termNormItem2.str);
                                    doOperation(out strSub, MCExprSymbolicOp.MCOP_MINUS, strSub, termNormItem3.str);
                                    normItem = new MCEquNormalizedItem("0");
                                    normItem.mcInEqualities = new List<MCInEquality>();
                                    if (termNormItem1.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                    if (termNormItem2.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                    if (termNormItem3.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem3.mcInEqualities);
                                    normItem.mcInEqualities.Add(new MCInEquality(strSub, "0", MCInEquality.MCInEquOperand.GREATER));
                                    result.normalizedItemList.Add(normItem);
                                    string strDiv;
                                    // The value of the third item, 1/c, built symbolically.
                                    doOperation(out strDiv, MCExprSymbolicOp.MCOP_DIV, "1", termNormItem3.str);
                                    normItem = new MCEquNormalizedItem(strDiv);
                                    normItem.mcInEqualities = new List<MCInEquality>();
                                    if (termNormItem1.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                    if (termNormItem2.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                    if (termNormItem3.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem3.mcInEqualities);
                                    // Together, these two bounds restrict the third item to
                                    // b<=a<=b+c.
                                    normItem.mcInEqualities.Add(new MCInEquality(resY, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL));
                                    normItem.mcInEqualities.Add(new MCInEquality(strSub, "0", MCInEquality.MCInEquOperand.SMALLER_OR_EQUAL));
                                    result.normalizedItemList.Add(normItem);
                                }
                            }
                        }
                        if (negative)
                            result.negate();

                        return (result);
                    }
                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCHeaviside)
                    {
                        // Heaviside(a,b) gives 1 where a-b>=0 and 0 where a-b<0, one pair of items
                        // per combination of argument items; the point a=b is assigned to 1.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            foreach (MCEquNormalizedItem termNormItem2 in termNormResult2.normalizedItemList)
                            {
                                doOperation(out resY, MCExprSymbolicOp.MCOP_MINUS, termNormItem1.str, termNormItem2.str);
                                MCEquNormalizedItem normItem = new MCEquNormalizedItem("1");
                                normItem.mcInEqualities = new List<MCInEquality>();
                                if (termNormItem1.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                if (termNormItem2.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                normItem.mcInEqualities.Add(new MCInEquality(resY, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL));
                                result.normalizedItemList.Add(normItem);
                                normItem = new MCEquNormalizedItem("0");
                                normItem.mcInEqualities = new List<MCInEquality>();
                                if (termNormItem1.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                if (termNormItem2.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                normItem.mcInEqualities.Add(new MCInEquality(resY, "0", MCInEquality.MCInEquOperand.SMALLER));
                                result.normalizedItemList.Add(normItem);
                            }
                        }
                        if (negative)
                            result.negate();

                        return (result);
                    }
                    else
                        throw new Exception("Fehlgeleitetes Objekt [" + fct.name + "] mit der trigFct=[" + fct.mcTrigFunction.ToString() + "] in EquTermFunction!\r\nDas Objekt wurde als [" + fct.property.ToString() +
                            "] deklariert, wurde aber nicht als solches bearbeitet!");
                }
                else
                {
                    // Plain functions are rebuilt as name(arguments) around each argument item, so
                    // conditions from inner conditional functions travel with the rebuilt string.
                    if (fct.equId == MCEquSymTab.MCEquExprId.MCFct1)
                    {
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            // Each argument item gives its own item; for a function f with
                            // argument items a1 and a2, this yields f(a1) and f(a2).
                            MCEquNormalizedItem normItem = new MCEquNormalizedItem(fct.name + "(" + termNormItem1.str + ")");
                            // The conditions are copied into a new list, so appending to it below
                            // leaves the argument item's list unchanged; without inner conditions
                            // the field is left as constructed, which is why it is checked for
                            // null below.
                            if (termNormItem1.mcInEqualities != null)
                                normItem.mcInEqualities = new List<MCInEquality>(termNormItem1.mcInEqualities);
                            result.normalizedItemList.Add(normItem);
                            // the argument of these functions has to be >0:
                            if (fct.isLogFunction() && !T.isReallyIndependentOf(arg, xName))
                            {
                                // The item is already in the result list; the condition is added
                                // to that same object, so it appears in the result.
                                if (normItem.mcInEqualities == null)
                                    normItem.mcInEqualities = new List<MCInEquality>();
                                normItem.mcInEqualities.Add(new MCInEquality(termNormItem1.str, "0", MCInEquality.MCInEquOperand.GREATER));
                            }
                        }
                    }
                    else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct2)
                    {
                        // Two-argument functions are rebuilt as f(a,b) for every pair of argument
                        // items.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            foreach (MCEquNormalizedItem termNormItem2 in termNormResult2.normalizedItemList)
                            {
                                MCEquNormalizedItem normItem = new MCEquNormalizedItem(fct.name + "(" + termNormItem1.str + "," + termNormItem2.str + ")");
                                normItem.mcInEqualities = new List<MCInEquality>();
                                if (termNormItem1.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                if (termNormItem2.mcInEqualities != null)
                                    normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                // An item without conditions ends with null rather than an empty
                                // list.
                                if (normItem.mcInEqualities.Count == 0)
                                    normItem.mcInEqualities = null;
                                result.normalizedItemList.Add(normItem);
                            }
                        }
                        // Borders are detected by a '[' at offset fctArg1.Length + 2 in arg, the
                        // first position past fctArg1 and two more characters; the length test
                        // keeps that index inside arg.
                        if (fct.isBorderableFunction())
                        {
                            // borders of the function found?
                            if (arg.Length > fctArg1.Length + 2 && arg[fctArg1.Length + 2] == '[')
                            {
                                // Reads the bracket from that offset. It returns the whole border
                                // text, used here only in error messages, and gives the lower and
                                // upper border as out values.
                                string strBorders = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name, arg.Substring(fctArg1.Length + 2), out string strBorder1,
                                    out int bracketType, out string strBorder2);
                                // except for integrals, both borders must not depend on xName:
                                if (fct.mcTrigFunction != MCSymTab.MCTrigFct.MCInt)
                                {
                                    // Except for integrals, both borders must be free of xName;
                                    // otherwise the method throws, naming the lower or upper
                                    // border.
                                    if (!T.isReallyIndependentOf(strBorder1, xName))
                                        throw new Exception("Parameterkonflikt in den Grenzen der Funktion " + fct.name + "(,)[,]!\r\n[" + MCExpression.limitedOnEPSL(strBorders, 64) +
                                            "]\r\n\nDie untere Grenze ist von [" + xName + "] abhängig. Die Gleichung soll aber nach [" + xName + "] aufgelöst werden.");
                                    if (!T.isReallyIndependentOf(strBorder2, xName))
                                        throw new Exception("Parameterkonflikt in den Grenzen der Funktion " + fct.name + "(,)[,]!\r\n[" + MCExpression.limitedOnEPSL(strBorders, 64) +
                                            "]\r\n\nDie obere Grenze ist von [" + xName + "] abhängig. Die Gleichung soll aber nach [" + xName + "] aufgelöst werden.");
                                }
                                // Borders are normalized like arguments, so a border containing a
                                // conditional function also yields several items.
                                MCEquNormalizeResult termNormResultBorder1 = T.getTermTypeData(mcEqu, strBorder1, xName).normalize();
                                MCEquNormalizeResult termNormResultBorder2 = T.getTermTypeData(mcEqu, strBorder2, xName).normalize();
                                // result2 collects every combination of lower-border item,
                                // upper-border item and rebuilt function item, for example 1 × 2 ×
                                // 3 = 6 items. Each is written as item[lower,upper], with all
                                // three condition lists merged.
                                MCEquNormalizeResult result2 = new MCEquNormalizeResult();
                                foreach (MCEquNormalizedItem termNormItemBorder1 in termNormResultBorder1.normalizedItemList)
                                {
                                    foreach (MCEquNormalizedItem termNormItemBorder2 in termNormResultBorder2.normalizedItemList)
                                    {
                                        foreach (MCEquNormalizedItem termNormItem in result.normalizedItemList)
                                        {
                                            MCEquNormalizedItem normItem = new MCEquNormalizedItem(termNormItem.str + "[" + termNormItemBorder1.str + "," + termNormItemBorder2.str + "]");
                                            normItem.mcInEqualities = new List<MCInEquality>();
                                            if (termNormItem.mcInEqualities != null)
                                                normItem.mcInEqualities.AddRange(termNormItem.mcInEqualities);
                                            if (termNormItemBorder1.mcInEqualities != null)
                                                normItem.mcInEqualities.AddRange(termNormItemBorder1.mcInEqualities);
                                            if (termNormItemBorder2.mcInEqualities != null)
                                                normItem.mcInEqualities.AddRange(termNormItemBorder2.mcInEqualities);
                                            // As in the unbordered branch, an empty condition list
                                            // becomes null.
                                            if (normItem.mcInEqualities.Count == 0)
                                                normItem.mcInEqualities = null;
                                            result2.normalizedItemList.Add(normItem);
                                        }
                                    }
                                }
                                // The bordered items replace the unbordered ones, so the
                                // post-treatment and negation below work on them.
                                result = result2;
                            }
                            else
                            {
                                // to avoid that a CONDITIONAL equation remains without borders (which would be a failure check error!):
                                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                                    throw new Exception("Für eine weitere Verarbeitung des Integrals [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                                else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                    throw new Exception("Für eine weitere Verarbeitung des Produkts [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                                else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                    throw new Exception("Für eine weitere Verarbeitung der Summe [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            }
                        }
                    }
                    else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct3)
                    {
                        // Three-argument functions are rebuilt as f(a,b,c) over every triple of
                        // argument items; this branch has no border handling.
                        foreach (MCEquNormalizedItem termNormItem1 in termNormResult1.normalizedItemList)
                        {
                            foreach (MCEquNormalizedItem termNormItem2 in termNormResult2.normalizedItemList)
                            {
                                foreach (MCEquNormalizedItem termNormItem3 in termNormResult3.normalizedItemList)
                                {
                                    MCEquNormalizedItem normItem = new MCEquNormalizedItem(fct.name + "(" + termNormItem1.str + "," + termNormItem2.str + "," + termNormItem3.str + ")");
                                    normItem.mcInEqualities = new List<MCInEquality>();
                                    if (termNormItem1.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem1.mcInEqualities);
                                    if (termNormItem2.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem2.mcInEqualities);
                                    if (termNormItem3.mcInEqualities != null)
                                        normItem.mcInEqualities.AddRange(termNormItem3.mcInEqualities);
                                    if (normItem.mcInEqualities.Count == 0)
                                        normItem.mcInEqualities = null;
                                    result.normalizedItemList.Add(normItem);
                                }
                            }
                        }
                    }
                    // post-normalize treatment:
                    if (fct.property == MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY)
                    {
                        // TO_SIMPLIFY functions pass each finished item through
                        // MCExpressionSimplify, built on the same T.
                        MCExpressionSimplify expressionSimplify = new MCExpressionSimplify(T);
                        foreach (MCEquNormalizedItem normItem in result.normalizedItemList)
                        {
                            // The simplified string replaces the item only when the simplifier
                            // reports a scalar result; otherwise the rebuilt function string is
                            // kept.
                            MCSymTab simpRes = expressionSimplify.simplify(normItem.str, 0);
                            if (simpRes.isScalar())
                                normItem.str = simpRes.simplified_Str;
                        }
                    }
                    else if (fct.property == MCEquSymTab.MCEquFctProperty.SPECIALLY_TREATABLE && fct.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                    {
                        // For the value function, each item string starts with the function name,
                        // as built above.
                        foreach (MCEquNormalizedItem normItem in result.normalizedItemList)
                        {
                            // Cutting fct.name.Length characters off the front turns f(x+1) into
                            // (x+1), which is then passed through deBraceExpression.
                            normItem.str = MCExpression.deBraceExpression(normItem.str.Substring(fct.name.Length));
                        }
                    }

                    // The sign flag is applied last, after borders and post-treatment, so it
                    // covers the final form of every item.
                    if (negative)
                        result.negate();

                    return (result);
                }
            }
        }
    }
}
