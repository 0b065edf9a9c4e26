/*
 * Simplifies a sum term by flattening its summands, simplifying each one, and rebuilding the sum.
 * Nested sums and fractions whose denominator is a single number are split into separate summands.
 * Every other summand becomes a multiplier set, which then passes through sum-exponent and trig
 * separation. trigCheck is called over and over until it stops applying Pythagorean, double-angle
 * or angle-sum identities between pairs of summands. Multipliers shared by all summands are then
 * factored out and summands that differ only by a numeric coefficient are merged. Finally the sum
 * string is rebuilt with numeric summands last, and the common factor is multiplied back in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelvaVel;
using static SelvaVel.MCExpressionPlausibility;

namespace SelvaVel
{
    public partial class MCExpressionPlausibility
    {
        public partial class MCPlausibilityTermSum: MCPlausibilityTerm
        {
            #region PUBLIC
            /// <summary>
            /// Returns the simplified sum with its negative flag left false. The sum's own sign is
            /// folded into every summand during reassembly, so callers get a result whose sign is
            /// already inside its string.
            /// </summary>
            public override MCPlbResult makePlausible() 
            {
                // Holds one multiplier set for each summand that is not itself a sum. Every later
                // phase (trig checks, common-factor extraction, like-term merging, reassembly)
                // works on this list.
                List<MCPlbMultipliers> plbMultipliersList = new List<MCPlbMultipliers>();
                MCPlbMultipliers plbCommonMultiplierList = null;
                MCPlausibilityTerm td;
                MCPlbResult plbR;
                // Accumulator for the non-numeric summands. It starts as "0" and only its string
                // is changed below, so the returned negative flag stays false.
                MCPlbResult plbRSum = new MCPlbResult("0", false);
                double val;
                string str;
                bool anyReduced;
                int lf;

                // sumList grows and shrinks inside this loop. When a summand is replaced by its
                // inner summands, they are inserted right after position i, the original is
                // removed, and i is decremented. The next iteration therefore lands on the first
                // inserted summand, so nested sums are flattened recursively.
                for (int i = 0; i < sumList.Count; i++)
                {
                    MCPlbSumDetailOperand sumDetailOperand = sumList[i];
                    // A summand with a denominator is first wrapped as a fraction term. Only a
                    // single-number denominator lets the numerator's sum be split across it; any
                    // other fraction falls through to the general handling below.
                    if (sumDetailOperand.hasDenominator())
                    {
                        td = new MCPlausibilityTermFraction(T, sumDetailOperand, sumDetailOperand.productOrFractionList);
                        // Distributes a numeric denominator over a summed numerator. For example,
                        // (a + b)/2 becomes the two summands a/2 and b/2. An inner summand that
                        // already has a denominator, such as c/3, gets the product of 2 and 3
                        // instead.
                        if (isSingleNumber(sumDetailOperand.denominator, out val))
                        {
                            MCPlausibilityTerm innerTd = T.getTermTypeData(sumDetailOperand.numerator);
                            if (innerTd.getTermType() == MCPlausibilityTermType.SUM)
                            {
                                for (int j = 0; j < ((MCPlausibilityTermSum)innerTd).sumList.Count; j++)
                                {
                                    MCPlbSumDetailOperand innerSumDetailOperand = ((MCPlausibilityTermSum)innerTd).sumList[j];
                                    if (innerSumDetailOperand.hasDenominator())
                                    {
                                        // The inner summand already has its own denominator, so
                                        // the outer numeric denominator is multiplied into it
                                        // rather than replacing it.
                                        doOperation(out innerSumDetailOperand.denominator, MCExprSymbolicOp.MCOP_MUL, sumDetailOperand.denominator, innerSumDetailOperand.denominator);
                                    }
                                    else
                                    {
                                        innerSumDetailOperand.denominator = sumDetailOperand.denominator;
                                    }
                                    // The outer denominator is also recorded as an extra entry,
                                    // with an empty numerator, in the inner summand's
                                    // product-or-fraction list. The list then reflects the
                                    // division as well as the denominator field.
                                    innerSumDetailOperand.productOrFractionList.Add(new MCPlbSumOperand(string.Empty, sumDetailOperand.denominator));
                                    // The sign of the fraction and the sign of its summed
                                    // numerator combine by XOR. For example, -(a + b)/2 negates
                                    // both split summands, while a doubly negated term leaves them
                                    // positive.
                                    if (td.negative ^ innerTd.negative)
                                    {
                                        doOperation(out innerSumDetailOperand.numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, innerSumDetailOperand.numerator);
                                        // The first entry of the product-or-fraction list is
                                        // negated together with the numerator. The sign is
                                        // therefore carried by both representations of the
                                        // summand.
                                        doOperation(out innerSumDetailOperand.productOrFractionList[0].numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, innerSumDetailOperand.productOrFractionList[0].numerator);
                                    }
                                    // Inserting at i + 1 + j keeps the inner summands in their
                                    // original order directly after the summand they replace.
                                    sumList.Insert(i + 1 + j, innerSumDetailOperand);
                                }
                                ((MCPlausibilityTermSum)innerTd).sumList.Clear();
                                // Removes the split summand and steps i back. The continue skips
                                // the general handling, and the loop's increment returns to the
                                // first inserted summand.
                                sumList.RemoveAt(i--);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // A summand without a denominator is classified purely by its numerator
                        // string.
                        td = T.getTermTypeData(sumDetailOperand.numerator);
                    }
                    // A summand that is itself a sum, with or without a numeric denominator
                    // already handled, is flattened into this sum instead of being simplified on
                    // its own.
                    if (td.getTermType() == MCPlausibilityTermType.SUM)
                    {
                        for (int j = 0; j < (td as MCPlausibilityTermSum).sumList.Count; j++)
                        {
                            MCPlbSumDetailOperand innerSumDetailOperand = (td as MCPlausibilityTermSum).sumList[j];
                            // A negated inner sum passes its sign to each of its summands,
                            // negating both the numerator and the first list entry.
                            if (td.negative)
                            {
                                doOperation(out innerSumDetailOperand.numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, innerSumDetailOperand.numerator);
                                doOperation(out innerSumDetailOperand.productOrFractionList[0].numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, innerSumDetailOperand.productOrFractionList[0].numerator);
                            }
                            sumList.Insert(i + 1 + j, innerSumDetailOperand);
                        }
                        (td as MCPlausibilityTermSum).sumList.Clear();
                        // The flattened summand is removed and i stepped back, so its former inner
                        // summands are visited next.
                        sumList.RemoveAt(i--);
                    }
                    else
                    {
                        // A summand is simplified on its own, and the result string is classified
                        // again. Simplification can turn a product into a sum, for example by
                        // expanding it.
                        plbR = td.makePlausible();
                        td = T.getTermTypeData(plbR.str);
                        // The result's sign is XORed onto the reclassified term. That keeps a sign
                        // flipped inside the summand's own simplification.
                        td.negative ^= plbR.negative;
                        // A summand that simplified into a sum is flattened exactly like an
                        // original nested sum. Its parts are then simplified again when the loop
                        // reaches them.
                        if (td.getTermType() == MCPlausibilityTermType.SUM)
                        {
                            for (int j = 0; j < (td as MCPlausibilityTermSum).sumList.Count; j++)
                            {
                                MCPlbSumDetailOperand innerSumDetailOperand = (td as MCPlausibilityTermSum).sumList[j];
                                if (td.negative)
                                {
                                    doOperation(out innerSumDetailOperand.numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, innerSumDetailOperand.numerator);
                                    doOperation(out innerSumDetailOperand.productOrFractionList[0].numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, innerSumDetailOperand.productOrFractionList[0].numerator);
                                }
                                sumList.Insert(i + 1 + j, innerSumDetailOperand);
                            }
                            (td as MCPlausibilityTermSum).sumList.Clear();
                            sumList.RemoveAt(i--);
                        }
                        else
                        {
                            // Only summands that stay non-sums after simplification become
                            // multiplier sets for the later phases.
                            plbMultipliersList.Add(new MCPlbMultipliers(T, plbR));
                        }
                    }
                }

                // jeder dieser Multipliers auf sumexp überprüfen
                foreach (MCPlbMultipliers plbM in plbMultipliersList)
                {
                    // Each multiplier set is prepared for sum-exponent handling before the trig
                    // separation runs.
                    plbM.separateForSumExp();
                }

                // jeder dieser Multipliers auf trigeliminations überprüfen
                foreach (MCPlbMultipliers plbM in plbMultipliersList)
                {
                    // Trig separation fills each set's trgElementList. trigCheck below reads and
                    // edits that list.
                    plbM.separateForTrig();
                }

                // trigCheck returns true after each single change to the list, which may remove
                // summands or alter exponents. It is repeated until a full pass finds nothing, so
                // chains of identities are applied one at a time on the updated list.
                do
                {
                    anyReduced = trigCheck(plbMultipliersList);
                } while (anyReduced);

                foreach (MCPlbMultipliers plbM in plbMultipliersList)
                {
                    // After the trig phase the trig elements are merged back and each set's string
                    // is rebuilt. The common-factor search below then compares current strings.
                    plbM.switchBackTrigElements();
                    plbM.reAssemble();
                }

                // gemeinsame Multiplier heraus ziehen
                plbCommonMultiplierList = new MCPlbMultipliers(T, new MCPlbResult("1", false));
                // The placeholder set "1" built just above stays in use only when there are no
                // multiplier sets. Otherwise it is replaced by a copy of the first set.
                lf = 0;

                foreach (MCPlbMultipliers plbM in plbMultipliersList)
                {
                    // The first summand's multipliers are the starting candidate for the common
                    // factor. Each later summand narrows it to the multipliers both share.
                    if (++lf == 1)
                    {
                        plbCommonMultiplierList = (MCPlbMultipliers)plbM.getCopy();
                    }
                    else
                    {
                        plbCommonMultiplierList.checkForCommonMultipliers(plbM);
                        // Once no multiplier is shared, no later summand can restore one, so the
                        // search stops early.
                        if (plbCommonMultiplierList.mulList.Count == 0)
                        {
                            break;
                        }
                    }
                }

                // The common set's string is rebuilt here. It is later multiplied back in front of
                // the reassembled sum.
                plbCommonMultiplierList.reAssemble();

                // Every summand is divided by the common factor only when one exists. For example,
                // 2*x*y + 3*x*z leaves 2*y and 3*z, with x as the common factor if x is the shared
                // multiplier.
                if (plbCommonMultiplierList.mulList.Count > 0)
                {
                    foreach (MCPlbMultipliers plbM in plbMultipliersList)
                    {
                        plbM.reduceBy(plbCommonMultiplierList);
                        plbM.reAssemble();
                    }
                }

                // Merges pairs of summands that share the same non-numeric part and differ only by
                // numeric coefficients. Pure numbers are skipped here and summed separately during
                // reassembly.
                for (int i = 0; i < plbMultipliersList.Count; i++)
                {
                    MCPlbMultipliers plbM = plbMultipliersList[i];
                    if (!isSingleNumber(plbM.str, out val))
                    {
                        for (int j = (i + 1); j < plbMultipliersList.Count; j++)
                        {
                            MCPlbMultipliers otherTerm = plbMultipliersList[j];
                            if (!isSingleNumber(otherTerm.str, out val))
                            {
                                MCPlbMultipliers commonPart = (MCPlbMultipliers)plbM.getCopy();
                                // The common part of the pair is found on a copy, so plbM itself
                                // is not narrowed unless a merge happens.
                                commonPart.checkForCommonMultipliers(otherTerm);
                                commonPart.reAssemble();
                                // A numeric common part means the pair shares no symbolic factor,
                                // so there is nothing to combine.
                                if (!isSingleNumber(commonPart.str, out val))
                                {
                                    MCPlbMultipliers coeffThis = (MCPlbMultipliers)plbM.getCopy();
                                    coeffThis.reduceBy(commonPart);
                                    coeffThis.reAssemble();
                                    // Merging is allowed only if dividing out the common part
                                    // leaves a plain number for both summands. For example, 3*x
                                    // with common part x leaves 3.
                                    if (isSingleNumber(coeffThis.str, out double val1))
                                    {
                                        MCPlbMultipliers coeffOther = (MCPlbMultipliers)otherTerm.getCopy();
                                        coeffOther.reduceBy(commonPart);
                                        coeffOther.reAssemble();
                                        if (isSingleNumber(coeffOther.str, out double val2))
                                        {
                                            // jetzt war es doch schlüssiger als gedacht ...
                                            str = "0";
                                            // Builds the combined coefficient starting from "0",
                                            // applying each summand's sign flag as plus or minus.
                                            // For 3*x and a second summand 2*x flagged negative,
                                            // the coefficient string is built from 0 + 3 - 2.
                                            if (coeffThis.negative)
                                            {
                                                doOperation(out str, MCExprSymbolicOp.MCOP_MINUS, str, coeffThis.str);
                                            }
                                            else
                                            {
                                                doOperation(out str, MCExprSymbolicOp.MCOP_PLUS, str, coeffThis.str);
                                            }
                                            if (coeffOther.negative)
                                            {
                                                doOperation(out str, MCExprSymbolicOp.MCOP_MINUS, str, coeffOther.str);
                                            }
                                            else
                                            {
                                                doOperation(out str, MCExprSymbolicOp.MCOP_PLUS, str, coeffOther.str);
                                            }
                                            
                                            // The combined coefficient is multiplied by the shared
                                            // part to form the merged summand's expression.
                                            doOperation(out string mergedStr, MCExprSymbolicOp.MCOP_MUL, str, commonPart.str);
                                            // The sign is split off the merged expression so that
                                            // the new multiplier set keeps the usual form: an
                                            // unsigned string plus a negative flag.
                                            bool neg = isNegative_extended(mergedStr, out string absMergedStr);

                                            MCPlbMultipliers mcPlbMulti = new MCPlbMultipliers(T, new MCPlbResult(absMergedStr, neg));
                                            // The merged summand gets the same sum-exponent
                                            // preparation as every other set in the list.
                                            mcPlbMulti.separateForSumExp();

                                            // The merged result is copied into the existing set at
                                            // position i. Later candidates j are then compared
                                            // with the merged summand, so three or more like terms
                                            // fold into one.
                                            mcPlbMulti.copyTo(plbM);
                                            // The absorbed partner is removed and j stepped back,
                                            // so the summand that moved into position j is not
                                            // skipped.
                                            plbMultipliersList.RemoveAt(j--);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // reAssemble the sum
                str = "0";
                // Numeric summands are collected in str and symbolic ones in plbRSum.str, so all
                // constants end up together at the end of the sum.
                foreach (MCPlbMultipliers plbM in plbMultipliersList)
                {
                    if (isSingleNumber(plbM.str, out val))
                    {
                        // XOR with this.negative distributes the sign of the whole sum onto each
                        // summand. That is why the returned result keeps a false negative flag.
                        if (plbM.negative ^ this.negative)
                        {
                            doOperation(out str, MCExprSymbolicOp.MCOP_MINUS, str, plbM.str);
                        }
                        else
                        {
                            doOperation(out str, MCExprSymbolicOp.MCOP_PLUS, str, plbM.str);
                        }
                    }
                    else
                    {
                        if (plbM.negative ^ this.negative)
                        {
                            doOperation(out plbRSum.str, MCExprSymbolicOp.MCOP_MINUS, plbRSum.str, plbM.str);
                        }
                        else
                        {
                            doOperation(out plbRSum.str, MCExprSymbolicOp.MCOP_PLUS, plbRSum.str, plbM.str);
                        }
                    }
                }

                // The summed constants are appended after all symbolic summands.
                doOperation(out plbRSum.str, MCExprSymbolicOp.MCOP_PLUS, plbRSum.str, str);

                // re-insert the common Multipliers
                doOperation(out plbRSum.str, MCExprSymbolicOp.MCOP_MUL, plbCommonMultiplierList.str, plbRSum.str);
                // The common factor is multiplied in front of the sum. The product is
                // re-simplified only when that factor is not exactly the number 1, since
                // multiplying by 1 leaves nothing new to simplify.
                if (!isSingleNumber(plbCommonMultiplierList.str, out val) || val != 1d)    // NOT, if multiplied by 1
                {
                    plbRSum.str = T.checkPlausibility(plbRSum.str);
                }

                // Returns the rebuilt sum. Its string includes all signs and the common factor.
                return plbRSum;
            }
            #endregion
            #region PRIVATE 
            #region PRIVATE FUNCTIONS
            /// <summary>
            /// Looks for one applicable trig identity between summands, applies it to pRList, and
            /// returns true. It returns false if none applies. Each change returns at once because
            /// it can remove list entries, which would invalidate the ongoing index and foreach
            /// loops. The caller therefore has to call it again until it returns false.
            /// </summary>
            private bool trigCheck(List<MCPlbMultipliers> pRList)
            {
                // First phase: pairs of summands i < j whose trig elements are at least squared
                // and of the same family, standard or hyperbolic, are tested against
                // Pythagorean-type identities.
                for (int i = 0; i < pRList.Count; i++)
                {
                    foreach (MCTrgElement trgElement1 in pRList[i].trgElementList)
                    {
                        // Only squared or higher powers are candidates, because the tests below
                        // remove a factor of power 2 from both elements.
                        if (trgElement1.isAtLeastSquared())
                        {
                            if (trgElement1.fct.isStdTrigFunction() || trgElement1.fct.isHypTrigFunction())
                            {
                                for (int j = (i + 1); j < pRList.Count; j++)
                                {
                                    foreach (MCTrgElement trgElement2 in pRList[j].trgElementList)
                                    {
                                        if (trgElement2.isAtLeastSquared())
                                        {
                                            // Both elements must come from the same family. A
                                            // standard trig function never pairs with a hyperbolic
                                            // one.
                                            if (trgElement2.fct.isStdTrigFunction() && trgElement1.fct.isStdTrigFunction()
                                                || trgElement2.fct.isHypTrigFunction() && trgElement1.fct.isHypTrigFunction())
                                            {
                                                // These pairs satisfy sin^2 + cos^2 = 1 and sech^2 +
                                                // tanh^2 = 1, so the summands must have equal signs
                                                // to collapse to their shared cofactor.
                                                if ((trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos)
                                                    || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin)
                                                    || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSech && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTanh)
                                                    || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTanh && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSech))
                                                {
                                                    // Arguments may be equal or negated. For squares
                                                    // this makes no difference, since sin(-x)^2 =
                                                    // sin(x)^2 and cos(-x)^2 = cos(x)^2.
                                                    if (trgElement2.hasSameOrNegArgAs(T, trgElement1, out bool negative))
                                                    {
                                                        // Temporarily removes the squared factor from both
                                                        // elements and rebuilds both summands. Their
                                                        // remaining parts can then be compared.
                                                        doOperation(out trgElement1.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElement1.exponent, "2");
                                                        doOperation(out trgElement2.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElement2.exponent, "2");
                                                        pRList[i].reAssemble();
                                                        pRList[j].reAssemble();

                                                        // The ratio of the two reduced summands tells
                                                        // whether they share the same cofactor. Their
                                                        // strings carry no sign, so the sign flags are
                                                        // applied to the ratio next.
                                                        doOperation(out string eig, MCExprSymbolicOp.MCOP_DIV, pRList[i].str, pRList[j].str);
                                                        string mLShort = T.checkPlausibility(eig);

                                                        // Opposite signs negate the ratio. A ratio of "1"
                                                        // then means a sum of the squares, and "-1" means a
                                                        // difference.
                                                        if (pRList[i].negative ^ pRList[j].negative)
                                                        {
                                                            doOperation(out mLShort, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mLShort);
                                                        }

                                                        // sin(x)^2 + cos(x)^2 = 1 bzw. sech(x)^2 + tanh(x)^2 = 1
                                                        if (string.Compare(mLShort, "1") == 0)
                                                        {
                                                            // For example, a*sin(x)^2 + a*cos(x)^2 reduces to a
                                                            // and a, giving a ratio of 1. Summand j is dropped,
                                                            // and summand i keeps its exponent reduced by 2, so
                                                            // it now stands for a alone.
                                                            pRList.RemoveAt(j--);
                                                            return true;
                                                        }
                                                        else if (string.Compare(mLShort, "-1") == 0 && activatedTrigCheckSqrTo2A)
                                                        {
                                                            // With the double-angle option on, a difference of
                                                            // cos^2 and sin^2 is rewritten as cos(2x). The new
                                                            // cosine is always built from the cosine element's
                                                            // argument.
                                                            if ((trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos)
                                                                || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin))
                                                            {
                                                                if (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin)
                                                                {
                                                                    // cos(2x) = cos(x)^2 - sin(x)^2
                                                                    doOperation(out string innerArgument, MCExprSymbolicOp.MCOP_MUL, "2", trgElement1.arg);
                                                                    // Summand i holds the cosine. Its cos^2 has already
                                                                    // been reduced away, so adding cos(2x) with exponent
                                                                    // 1 turns a*cos(x)^2 - a*sin(x)^2 into a*cos(2x),
                                                                    // and summand j is dropped.
                                                                    pRList[i].trgElementList.Add(new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCCos), innerArgument, "1"));
                                                                    pRList.RemoveAt(j--);
                                                                }
                                                                else if (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos)
                                                                {
                                                                    // cos(2x) = cos(x)^2 - sin(x)^2
                                                                    doOperation(out string innerArgument, MCExprSymbolicOp.MCOP_MUL, "2", trgElement2.arg);
                                                                    // Here summand j holds the cosine, so it receives
                                                                    // cos(2x) and summand i is removed instead.
                                                                    pRList[j].trgElementList.Add(new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCCos), innerArgument, "1"));
                                                                    pRList.RemoveAt(i--);
                                                                }
                                                                return true;
                                                            }
                                                        }
                                                        // No identity applied, so the exponents reduced by 2
                                                        // above are restored before other pairings are
                                                        // tried.
                                                        doOperation(out trgElement1.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElement1.exponent, "2");
                                                        doOperation(out trgElement2.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElement2.exponent, "2");
                                                    }
                                                }
                                                else
                                                {
                                                    // These pairs satisfy difference identities: cosh^2
                                                    // - sinh^2 = 1, sec^2 - tan^2 = 1, cosec^2 - cot^2 =
                                                    // 1 and coth^2 - cosech^2 = 1.
                                                    if ((trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh  && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTan  && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSec)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSec && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTan)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCot  && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCot)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCoth)
                                                        || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCoth && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech))
                                                    {
                                                        if (trgElement2.hasSameOrNegArgAs(T, trgElement1, out bool negative))
                                                        {
                                                            // Same temporary reduction by 2 as in the first
                                                            // group. The reduced summands are compared through
                                                            // their ratio, and signs are applied as before.
                                                            doOperation(out trgElement1.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElement1.exponent, "2");
                                                            doOperation(out trgElement2.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElement2.exponent, "2");
                                                            pRList[i].reAssemble();
                                                            pRList[j].reAssemble();

                                                            doOperation(out string eig, MCExprSymbolicOp.MCOP_DIV, pRList[i].str, pRList[j].str);
                                                            string mLShort = T.checkPlausibility(eig);

                                                            if (pRList[i].negative ^ pRList[j].negative)
                                                            {
                                                                doOperation(out mLShort, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mLShort);
                                                            }

                                                            // cosh(x)^2 - sinh(x)^2 = 1 bzw. cosec(x)^2 - cot(x)^2 = 1
                                                            if (string.Compare(mLShort, "-1") == 0)
                                                            {
                                                                // A ratio of -1 means the pair forms one of the
                                                                // difference identities, which equals the shared
                                                                // cofactor. The summand holding the first-named
                                                                // function of each identity (cosh, sec, cosec or
                                                                // coth) is kept with its reduced exponent, and the
                                                                // other summand is removed.
                                                                if (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh 
                                                                    || trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSec
                                                                    || trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec
                                                                    || trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCoth)
                                                                {
                                                                    pRList.RemoveAt(j--);
                                                                }
                                                                else
                                                                {
                                                                    pRList.RemoveAt(i--);
                                                                }
                                                                return true;
                                                            }
                                                            else if (string.Compare(mLShort, "1") == 0 && activatedTrigCheckSqrTo2A)
                                                            {
                                                                // With the double-angle option on, a*cosh(x)^2 +
                                                                // a*sinh(x)^2 is rewritten as a*cosh(2x). The
                                                                // tan/sec and cot/cosec pairs have no such rewrite
                                                                // and fall through to the restore.
                                                                if ((trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh)
                                                                    || (trgElement1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh && trgElement2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh))
                                                                {
                                                                    // cosh(2x) = cosh(x)^2 + sinh(x)^2 = 2 * cosh(x)^2 - 1
                                                                    doOperation(out string innerArgument, MCExprSymbolicOp.MCOP_MUL, "2", trgElement1.arg);
                                                                    // cosh(2x) is built from trgElement1's argument and
                                                                    // added to summand i, whose squared element is
                                                                    // already reduced away. Summand j is dropped.
                                                                    pRList[i].trgElementList.Add(new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCCosh), innerArgument, "1"));
                                                                    pRList.RemoveAt(j--);
                                                                    return true;
                                                                }
                                                            }

                                                            // No identity applied, so both exponents get their 2
                                                            // back.
                                                            doOperation(out trgElement1.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElement1.exponent, "2");
                                                            doOperation(out trgElement2.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElement2.exponent, "2");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Second phase, enabled by its own option: angle-sum identities. Summand i must
                // contain a sin/cos or sinh/cosh element plus a cos or cosh element. Summand l
                // must contain the matching partner functions with the same or negated arguments.
                if (activatedTrigCheckToSumAngles)
                {
                    for (int i = 0; i < pRList.Count; i++)
                    {
                        for (int j = 0; j < pRList[i].trgElementList.Count; j++)
                        {
                            MCTrgElement trgElementOuter1 = pRList[i].trgElementList[j];
                            // Outer1 may be any of sin, cos, sinh and cosh with a whole-number
                            // exponent of at least 1. Each of the four elements is later reduced
                            // by exactly 1.
                            if (trigIsSinOrCos(trgElementOuter1.fct.mcTrigFunction) && isSingleNumber(trgElementOuter1.exponent, out double iExp) && MCScalar.isGanzZahl(iExp) && iExp >= 1d)
                            {
                                bool isStdTrig = trgElementOuter1.fct.isStdTrigFunction();
                                for (int k = 0; k < pRList[i].trgElementList.Count; k++)
                                {
                                    if (k == j)
                                    {
                                        continue;
                                    }
                                    MCTrgElement trgElementOuter2 = pRList[i].trgElementList[k];
                                    // Outer2 is always the cosine-type factor of summand i, which
                                    // is the beta term in the angle-sum formulas.
                                    if (trgElementOuter2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos || trgElementOuter2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh)
                                    {
                                        if (isSingleNumber(trgElementOuter2.exponent, out double kExp) && MCScalar.isGanzZahl(kExp) && kExp >= 1d && (isStdTrig == trgElementOuter2.fct.isStdTrigFunction()))
                                        {
                                            for (int l = 0; l < pRList.Count; l++)
                                            {
                                                if (i == l)
                                                {
                                                    continue;
                                                }
                                                for (int m = 0; m < pRList[l].trgElementList.Count; m++)
                                                {
                                                    MCTrgElement trgElementInner1 = pRList[l].trgElementList[m];
                                                    // Inner1 is the partner of Outer1 in the other
                                                    // summand. It must be the other function of the same
                                                    // family and have the same or negated argument.
                                                    // negLM1 records whether the argument is negated.
                                                    if (trigIsSinOrCos(trgElementInner1.fct.mcTrigFunction) && trgElementInner1.fct.mcTrigFunction != trgElementOuter1.fct.mcTrigFunction && isSingleNumber(trgElementInner1.exponent, out double lExp) && MCScalar.isGanzZahl(lExp) && lExp >= 1d && (isStdTrig == trgElementInner1.fct.isStdTrigFunction()) && trgElementOuter1.hasSameOrNegArgAs(T, trgElementInner1, out bool negLM1))
                                                    {
                                                        for (int n = 0; n < pRList[l].trgElementList.Count; n++)
                                                        {
                                                            if (n == m)
                                                            {
                                                                continue;
                                                            }
                                                            MCTrgElement trgElementInner2 = pRList[l].trgElementList[n];
                                                            // Inner2 is the sine-type partner of Outer2. negLN2
                                                            // records whether its argument is the negation of
                                                            // Outer2's argument.
                                                            if (trgElementInner2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin || trgElementInner2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)
                                                            {
                                                                if (isSingleNumber(trgElementInner2.exponent, out double nExp) && MCScalar.isGanzZahl(nExp) && nExp >= 1d && (isStdTrig == trgElementInner2.fct.isStdTrigFunction()) && trgElementOuter2.hasSameOrNegArgAs(T, trgElementInner2, out bool negLN2))
                                                                {
                                                                    // reduce exponeten by 1
                                                                    doOperation(out trgElementOuter1.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElementOuter1.exponent, "1");
                                                                    doOperation(out trgElementOuter2.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElementOuter2.exponent, "1");
                                                                    doOperation(out trgElementInner1.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElementInner1.exponent, "1");
                                                                    doOperation(out trgElementInner2.exponent, MCExprSymbolicOp.MCOP_MINUS, trgElementInner2.exponent, "1");
                                                                    // After one power is removed from all four elements,
                                                                    // both summands are rebuilt. Their ratio then shows
                                                                    // whether the remaining cofactors match.
                                                                    pRList[i].reAssemble();
                                                                    pRList[l].reAssemble();

                                                                    // Only ratios of exactly 1 or -1 allow the two
                                                                    // summands to be combined into one angle-sum term.
                                                                    doOperation(out string eig, MCExprSymbolicOp.MCOP_DIV, pRList[i].str, pRList[l].str);
                                                                    string eigS = T.checkPlausibility(eig);

                                                                    if (string.Compare(eigS, "1") == 0 || string.Compare(eigS, "-1") == 0)
                                                                    {
                                                                        string erg = string.Empty;
                                                                        MCTrgElement nTE = null;
                                                                        // The effective sign between the two products
                                                                        // combines the ratio's sign, both summands' sign
                                                                        // flags and a negated sine argument (sine is odd).
                                                                        // negToggle true means the products are effectively
                                                                        // subtracted.
                                                                        bool negToggle = string.Compare(eigS, "-1") == 0 ^ pRList[l].negative ^ pRList[i].negative ^ negLN2;
                                                                        // A negated argument changes the sign only for sin
                                                                        // or sinh. Cos and cosh are even, so negLM1 counts
                                                                        // only when Inner1 is a sine-type function.
                                                                        if (trgElementInner1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin || trgElementInner1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)
                                                                        {
                                                                            negToggle ^= negLM1;
                                                                        }

                                                                        // For the cosine case the operator is inverted: cos
                                                                        // a cos b + sin a sin b = cos(a - b). Unless
                                                                        // toggled, the new argument is therefore a minus b.
                                                                        // For example, x*cos(a)*cos(b) + x*sin(a)*sin(b)
                                                                        // becomes x*cos(a - b).
                                                                        if (trgElementOuter1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos && trgElementOuter2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos
                                                                            && trgElementInner1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin && trgElementInner2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin)
                                                                        {
                                                                            // cos(alpha ° beta) = cos(alpha) * cos(beta) ° sin(alpha) *sin(beta)
                                                                            doOperation(out erg, negToggle ? MCExprSymbolicOp.MCOP_PLUS : MCExprSymbolicOp.MCOP_MINUS, trgElementOuter1.arg, trgElementOuter2.arg);
                                                                            nTE = new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCCos), T.checkPlausibility(erg), "1");
                                                                        }
                                                                        else if (trgElementOuter1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin && trgElementOuter2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos
                                                                            && trgElementInner1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos && trgElementInner2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin)
                                                                        {
                                                                            // sin(alpha ° beta) = sin(alpha) * cos(beta) ° cos(alpha) * sin(beta)
                                                                            doOperation(out erg, negToggle ? MCExprSymbolicOp.MCOP_MINUS : MCExprSymbolicOp.MCOP_PLUS, trgElementOuter1.arg, trgElementOuter2.arg);
                                                                            // The sine case keeps the operator: for example,
                                                                            // sin(a)*cos(b) + cos(a)*sin(b) becomes sin(a + b)
                                                                            // appended to summand i.
                                                                            nTE = new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCSin), T.checkPlausibility(erg), "1");
                                                                        }
                                                                        else if (trgElementOuter1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh && trgElementOuter2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh
                                                                            && trgElementInner1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh && trgElementInner2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)
                                                                        {
                                                                            // cosh(alpha ° beta) = cosh(alpha) * cosh(beta) ° sinh(alpha) * sinh(beta)
                                                                            doOperation(out erg, negToggle ? MCExprSymbolicOp.MCOP_MINUS : MCExprSymbolicOp.MCOP_PLUS, trgElementOuter1.arg, trgElementOuter2.arg);
                                                                            // The hyperbolic cosine case keeps the operator,
                                                                            // because cosh(a + b) = cosh a cosh b + sinh a sinh
                                                                            // b has a plus where the circular formula has a
                                                                            // minus.
                                                                            nTE = new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCCosh), T.checkPlausibility(erg), "1");
                                                                        }
                                                                        else if (trgElementOuter1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh && trgElementOuter2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh
                                                                            && trgElementInner1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh && trgElementInner2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)
                                                                        {
                                                                            // s * c + c * s
                                                                            // sinh(alpha ° beta) = sinh(alpha) * cosh(beta) ° cosh(alpha) * sinh(beta)
                                                                            doOperation(out erg, negToggle ? MCExprSymbolicOp.MCOP_MINUS : MCExprSymbolicOp.MCOP_PLUS, trgElementOuter1.arg, trgElementOuter2.arg);
                                                                            // The hyperbolic sine case mirrors the circular sine
                                                                            // case, combining sinh(a)*cosh(b) and
                                                                            // cosh(a)*sinh(b) into sinh(a ± b).
                                                                            nTE = new MCTrgElement(MCExpressionPlausibility.isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct.MCSinh), T.checkPlausibility(erg), "1");
                                                                        }
                                                                        else
                                                                        {
                                                                            // Any combination of four functions that matches
                                                                            // none of the four formulas is reported as an
                                                                            // internal error, with all four function names
                                                                            // listed.
                                                                            throw new Exception("Interner Fehler! - Es konnte keine passende Trig-Formel erkannt werden!" +
                                                                                "\r\n" + "iFirst:\t[" + trgElementOuter1.fct.name + "()]" +
                                                                                "\r\n" + "iSecond:\t[" + trgElementOuter2.fct.name + "()]" +
                                                                                "\r\n" + "jFirst:\t[" + trgElementInner1.fct.name + "()]" +
                                                                                "\r\n" + "jSecond:\t[" + trgElementInner2.fct.name + "()]");
                                                                        }

                                                                        // Summand l is removed before i only when it lies
                                                                        // after i, so index i stays valid for the steps
                                                                        // below.
                                                                        if (l > i)
                                                                        {
                                                                            pRList.RemoveAt(l);
                                                                        }
                                                                        // A new argument that simplifies to zero makes sin
                                                                        // and sinh zero, so summand i is dropped entirely.
                                                                        // For cos and cosh the value is 1, so no element is
                                                                        // added and summand i keeps only its remaining
                                                                        // factors.
                                                                        if (isNumberZero(nTE.arg))
                                                                        {
                                                                            if (nTE.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin || nTE.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)
                                                                            {
                                                                                pRList.RemoveAt(i);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // The combined angle function goes into summand i
                                                                            // with exponent 1, replacing the powers reduced by 1
                                                                            // from its former factors.
                                                                            pRList[i].trgElementList.Add(nTE);
                                                                        }
                                                                        // When l lies before i, it is removed only after
                                                                        // summand i has been edited, because removing it
                                                                        // first would shift i down by one.
                                                                        if (l < i)
                                                                        {
                                                                            pRList.RemoveAt(l);
                                                                        }
                                                                        return true;
                                                                    }
                                                                    // No match, so all four exponents get their 1 back
                                                                    // before the search continues with other element
                                                                    // combinations.
                                                                    doOperation(out trgElementOuter1.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElementOuter1.exponent, "1");
                                                                    doOperation(out trgElementOuter2.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElementOuter2.exponent, "1");
                                                                    doOperation(out trgElementInner1.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElementInner1.exponent, "1");
                                                                    doOperation(out trgElementInner2.exponent, MCExprSymbolicOp.MCOP_PLUS, trgElementInner2.exponent, "1");
                                                                }

                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached only when neither phase changed anything, which ends the caller's repeat
                // loop.
                return false;
            }
            /// <summary>
            /// True for sin, cos, sinh and cosh: the functions that can take part in the angle-sum
            /// checks.
            /// </summary>
            private bool trigIsSinOrCos(MCSymTab.MCTrigFct mcTrigFct)
            {
                return (mcTrigFct == MCSymTab.MCTrigFct.MCSin || mcTrigFct == MCSymTab.MCTrigFct.MCCos || mcTrigFct == MCSymTab.MCTrigFct.MCSinh || mcTrigFct == MCSymTab.MCTrigFct.MCCosh);
            }
            #endregion
            #endregion
        }
    }
}
