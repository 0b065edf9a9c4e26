/*
 * Orders and rebuilds the summands of a sum term. sortForComplexity first sorts the factors inside
 * each summand and recomputes each summand's numerator and denominator from them. It then reorders
 * sumList so that symbolic summands come first, grouped by factor count in the chosen direction,
 * with numeric summands last. reAssemble turns the current sumList back into one expression
 * string, so calling it after sortForComplexity yields the sum in the new order.
 */
namespace SelvaVel
{
    using System;
    using System.Collections.Generic;

    public partial class MCExpressionPlausibility : MCExpression
    {
        public partial class MCPlausibilityTermSum : MCExpressionPlausibility.MCPlausibilityTerm
        {
            /// <summary>
            /// Every entry of sumList is replaced by a new MCPlbSumDetailOperand built from the
            /// sorted factor list, so references to the old entries are no longer members of
            /// sumList afterwards.
            /// </summary>
            public void sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir mcSortDir)
            {
                List<MCPlausibilityTermSum.MCPlbSumSortInfo> list = new List<MCPlausibilityTermSum.MCPlbSumSortInfo>();
                foreach (MCExpressionPlausibility.MCPlbSumDetailOperand detailOperand in this.sumList)
                {
                    // Inside a summand, numerator factors go before denominator factors; factors
                    // of the same kind are ordered by their operand text with string.Compare.
                    detailOperand.productOrFractionList.Sort((ax, bx) => ax.hasNumerator() && bx.hasDenominator() ? -1 : (ax.hasDenominator() && bx.hasNumerator() ? 1 : string.Compare(ax.getOperand(), bx.getOperand())));
                    // den accumulates the product of the numerator factors and str2 the product of
                    // the denominator factors, both starting at "1".
                    string den = "1";
                    string str2 = "1";
                    foreach (MCExpressionPlausibility.MCPlbSumOperand operand in detailOperand.productOrFractionList)
                    {
                        if (operand.hasNumerator())
                        {
                            MCExpression.doOperation(out den, MCExprSymbolicOp.MCOP_MUL, den, operand.numerator);
                        }
                        else
                        {
                            // A factor with neither side set cannot be placed and aborts the whole
                            // sort with an exception.
                            if (!operand.hasDenominator())
                            {
                                throw new Exception("Fehler in ExpressionPlausibility: In der Summen-sortForComplexity()-Methode ist ein Element mit weder Zähler noch Nenner zur Bearbeitung aufgetreten!");
                            }
                            MCExpression.doOperation(out str2, MCExprSymbolicOp.MCOP_MUL, str2, operand.denominator);
                        }
                    }
                    // A denominator product equal to one is stored as an empty string, so
                    // hasDenominator reports false for summands without a divisor.
                    MCPlausibilityTermSum.MCPlbSumSortInfo item = new MCPlausibilityTermSum.MCPlbSumSortInfo(detailOperand.productOrFractionList) {
                        sumOp = {
                            numerator = den,
                            denominator = !MCExpression.isNumberOne(str2) ? str2 : string.Empty
                        }
                    };
                    double num = 0.0;
                    // A summand counts as a number only when its numerator is a single number and
                    // its denominator is absent or also a single number; for example, 3/4 is a
                    // number and 3/x is not.
                    item.isNumber = MCExpression.isSingleNumber(den, out num) && (!item.sumOp.hasDenominator() || MCExpression.isSingleNumber(item.sumOp.denominator, out num));
                    // opStr is the whole summand as one text, either the numerator or
                    // numerator/denominator, and serves as the tie-breaker in the sort.
                    item.opStr = item.sumOp.numerator;
                    if (item.sumOp.hasDenominator())
                    {
                        MCExpression.doOperation(out item.opStr, MCExprSymbolicOp.MCOP_DIV, item.opStr, item.sumOp.denominator);
                    }
                    list.Add(item);
                }
                // Any record that is a number compares greater than the other record, so numbers
                // end up after all symbolic summands. If both records are numbers, they are
                // ordered by their rebuilt text.
                list.Sort(delegate (MCPlausibilityTermSum.MCPlbSumSortInfo ax, MCPlausibilityTermSum.MCPlbSumSortInfo bx) {
                    if (ax.isNumber)
                    {
                        return bx.isNumber ? string.Compare(ax.opStr, bx.opStr) : 1;
                    }
                    if (bx.isNumber)
                    {
                        return -1;
                    }
                    // Between symbolic summands, the factor count decides first. DESCENDING_COUNT
                    // puts more factors earlier, so x*y*z precedes x, and ASCENDING_COUNT does the
                    // reverse. Any other MCSortDir value throws.
                    if (ax.sumOp.productOrFractionList.Count != bx.sumOp.productOrFractionList.Count)
                    {
                        if (mcSortDir == MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.DESCENDING_COUNT)
                        {
                            return (ax.sumOp.productOrFractionList.Count < bx.sumOp.productOrFractionList.Count) ? 1 : -1;
                        }
                        if (mcSortDir != MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.ASCENDING_COUNT)
                        {
                            throw new Exception("Undefinierte Sortierreihenfolge [" + mcSortDir.ToString() + "]!");
                        }
                        return (ax.sumOp.productOrFractionList.Count > bx.sumOp.productOrFractionList.Count) ? 1 : -1;
                    }
                    // Equal factor counts are ordered by opStr.
                    return string.Compare(ax.opStr, bx.opStr);
                });
                this.sumList.Clear();
                foreach (MCExpressionPlausibility.MCPlausibilityTermSum.MCPlbSumSortInfo info in list)
                {
                    this.sumList.Add(info.sumOp);
                }
            }

            /// <summary>
            /// Adds each summand, divided by its denominator when present, to a running text that
            /// starts at "0", then applies a leading minus when the term is negative. An empty
            /// sumList leaves only "0" for the sign step.
            /// </summary>
            public string reAssemble()
            {
                string den = "0";
                foreach (MCExpressionPlausibility.MCPlbSumDetailOperand detailOperand in this.sumList)
                {
                    string str2 = detailOperand.numerator;
                    if (detailOperand.hasDenominator())
                    {
                        MCExpression.doOperation(out str2, MCExprSymbolicOp.MCOP_DIV, detailOperand.numerator, detailOperand.denominator);
                    }
                    MCExpression.doOperation(out den, MCExprSymbolicOp.MCOP_PLUS, den, str2);
                }
                if (this.negative)
                {
                    MCExpression.doOperation(out den, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, den, null);
                }
                return den;
            }

            /// <summary>
            /// Type tag that callers such as doExp check before casting a term to
            /// MCPlausibilityTermSum.
            /// </summary>
            public override MCPlausibilityTermType getTermType()
            {
                return MCPlausibilityTermType.SUM;
            }

            /// <summary>
            /// Sort record for one summand, holding the rebuilt operand, whether it is purely
            /// numeric, and its text form; sortForComplexity sets all three before sorting.
            /// </summary>
            public class MCPlbSumSortInfo
            {
                public MCExpressionPlausibility.MCPlbSumDetailOperand sumOp;
                public bool isNumber;
                public string opStr;

                /// <summary>
                /// The defaults mark the record as non-numeric with text "0" until
                /// sortForComplexity overwrites them.
                /// </summary>
                public MCPlbSumSortInfo()
                {
                    this.sumOp = new MCExpressionPlausibility.MCPlbSumDetailOperand();
                    this.isNumber = false;
                    this.opStr = "0";
                }

                public MCPlbSumSortInfo(List<MCExpressionPlausibility.MCPlbSumOperand> productOrFractionList)
                {
                    this.sumOp = new MCExpressionPlausibility.MCPlbSumDetailOperand(productOrFractionList);
                    this.isNumber = false;
                    this.opStr = "0";
                }

                public enum MCSortDir
                {
                    ASCENDING_COUNT,
                    DESCENDING_COUNT
                }
            }
        }
    }
}
