/*
 * Models a function-call term for the plausibility simplifier and rewrites exponentials
 * symbolically. The constructor stores the function entry, its argument text, a sign flag and the
 * owning MCExpressionPlausibility. doExp uses that owner's checkPlausibility and getTermTypeData
 * to normalise and classify subexpressions. searchForTrigProducts wraps a trigonometric or
 * hyperbolic call as a one-element product. doExp turns exp of a classified exponent into simpler
 * text, recursing over sums, and returns the literal exp(...) text wherever no rule applies.
 */
namespace SelvaVel
{
    using System;
    using System.Collections.Generic;

    public partial class MCExpressionPlausibility : MCExpression
    {
        public partial class MCPlausibilityTermFunction : MCExpressionPlausibility.MCPlausibilityTerm
        {
            /// <summary>
            /// Symbol-table entry of the called function; its classification methods and its
            /// Value0, Value1 and ValueNeg1 entries decide which rewrites below apply.
            /// </summary>
            public MCPlbSymTab fct;
            /// <summary>
            /// Argument text as stored; searchForTrigProducts passes it through deBraceExpression
            /// before building its element.
            /// </summary>
            public string arg;

            public MCPlausibilityTermFunction(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlbSymTab, string strArg, bool negativeFlag)
            {
                this.fct = mcPlbSymTab;
                this.arg = strArg;
                this.negative = negativeFlag;
                // Owning plausibility object; doExp relies on it to normalise and classify every
                // exponent it handles, including those in recursive calls.
                this.T = mcTEP;
            }

            /// <summary>
            /// Only standard and hyperbolic trigonometric calls yield a product, holding one
            /// element built from the function, the de-braced argument and the text "1". Any other
            /// function leaves the out value null and returns false. The term's negative flag is
            /// not carried into the element.
            /// </summary>
            public override bool searchForTrigProducts(out MCExpressionPlausibility.MCPlbProduct mcPlbProduct)
            {
                mcPlbProduct = null;
                if (this.fct.isStdTrigFunction() || this.fct.isHypTrigFunction())
                {
                    mcPlbProduct = new MCExpressionPlausibility.MCPlbProduct {
                        trgElementList = new List<MCExpressionPlausibility.MCTrgElement>()
                    };
                    MCExpressionPlausibility.MCTrgElement item = new MCExpressionPlausibility.MCTrgElement(this.fct, MCExpression.deBraceExpression(this.arg), "1");
                    mcPlbProduct.trgElementList.Add(item);
                }
                if ((mcPlbProduct == null) || (mcPlbProduct.trgElementList == null) || (mcPlbProduct.trgElementList.Count <= 0))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns replacement text for exp(fx), or the unchanged text exp(fx) held in str2
            /// when no rule fits. For example, exp(ln(x)) gives x, exp(-ln(x)) gives 1/x, and
            /// exp(2*ln(x)) gives a power of x with exponent 2 built by getPowerFunctionString.
            /// </summary>
            private string doExp(string fx)
            {
                string str = string.Empty;
                // The exponent passes through checkPlausibility before it is classified, so each
                // branch below works on the normalised text.
                fx = this.T.checkPlausibility(fx);
                string str2 = "exp(" + fx + ")";
                MCExpressionPlausibility.MCPlausibilityTerm termTypeData = this.T.getTermTypeData(fx);
                // exp(ln(u)) collapses to u, with u read from the log call by getFirstFctArg.
                if ((termTypeData.getTermType() == MCPlausibilityTermType.FUNCTION) && ((MCExpressionPlausibility.MCPlausibilityTermFunction)termTypeData).fct.isNaturalLogFunction())
                {
                    MCExpression.getFirstFctArg(((MCExpressionPlausibility.MCPlausibilityTermFunction)termTypeData).fct, ((MCExpressionPlausibility.MCPlausibilityTermFunction)termTypeData).arg, out str);
                    MCExpressionPlausibility.MCPlausibilityTerm term2 = this.T.getTermTypeData(str);
                    // A non-negative abs call inside the log is unwrapped too, so exp(ln(abs(u)))
                    // also yields u.
                    if (((term2.getTermType() == MCPlausibilityTermType.FUNCTION) && (((MCExpressionPlausibility.MCPlausibilityTermFunction)term2).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)) && !term2.negative)
                    {
                        MCExpression.getFirstFctArg(((MCExpressionPlausibility.MCPlausibilityTermFunction)term2).fct, ((MCExpressionPlausibility.MCPlausibilityTermFunction)term2).arg, out str);
                    }
                    // A negated log term, -ln(u), yields the reciprocal 1/u.
                    if (termTypeData.negative)
                    {
                        MCExpression.doOperation(out str, MCExprSymbolicOp.MCOP_DIV, "1", str);
                    }
                }
                else if ((termTypeData.getTermType() == MCPlausibilityTermType.PRODUCT) || (termTypeData.getTermType() == MCPlausibilityTermType.FRACTION))
                {
                    List<MCExpressionPlausibility.MCPlbSumOperand> productOrFractionList;
                    if (termTypeData.getTermType() == MCPlausibilityTermType.PRODUCT)
                    {
                        productOrFractionList = ((MCExpressionPlausibility.MCPlausibilityTermProduct)termTypeData).productOrFractionList;
                    }
                    else
                    {
                        productOrFractionList = ((MCExpressionPlausibility.MCPlausibilityTermFraction)termTypeData).productOrFractionList;
                    }
                    // expStr collects the non-log factors as the power's exponent, and fct becomes
                    // the power's base, starting as e. flag records that a log factor has been
                    // found.
                    string expStr = "1";
                    string fct = "e";
                    bool flag = false;
                    foreach (MCExpressionPlausibility.MCPlbSumOperand operand in productOrFractionList)
                    {
                        if (!operand.hasDenominator())
                        {
                            MCExpressionPlausibility.MCPlausibilityTerm term3 = this.T.getTermTypeData(operand.numerator);
                            if ((term3.getTermType() == MCPlausibilityTermType.FUNCTION) && ((MCExpressionPlausibility.MCPlausibilityTermFunction)term3).fct.isNaturalLogFunction())
                            {
                                // Only one log factor is handled; a second one makes the whole
                                // rewrite fall back to exp(fx).
                                if (flag)
                                {
                                    return str2;
                                }
                                flag = true;
                                // The log factor's own sign is folded into the term's sign, so two
                                // negatives cancel before the reciprocal step below.
                                termTypeData.negative ^= term3.negative;
                                MCExpression.getFirstFctArg(((MCExpressionPlausibility.MCPlausibilityTermFunction)term3).fct, ((MCExpressionPlausibility.MCPlausibilityTermFunction)term3).arg, out fct);
                                MCExpressionPlausibility.MCPlausibilityTerm term4 = this.T.getTermTypeData(fct);
                                if (((term4.getTermType() == MCPlausibilityTermType.FUNCTION) && (((MCExpressionPlausibility.MCPlausibilityTermFunction)term4).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)) && !term4.negative)
                                {
                                    MCExpression.getFirstFctArg(((MCExpressionPlausibility.MCPlausibilityTermFunction)term4).fct, ((MCExpressionPlausibility.MCPlausibilityTermFunction)term4).arg, out fct);
                                }
                            }
                            else
                            {
                                MCExpression.doOperation(out expStr, MCExprSymbolicOp.MCOP_MUL, expStr, operand.numerator);
                            }
                        }
                    }
                    // A product or fraction without any log factor stays as exp(fx).
                    if (!flag)
                    {
                        return str2;
                    }
                    // For a fraction, the collected exponent is divided by the fraction's
                    // denominator, so exp(3*ln(x)/2) becomes x to the power 3/2.
                    if (termTypeData.getTermType() == MCPlausibilityTermType.FRACTION)
                    {
                        MCExpression.doOperation(out expStr, MCExprSymbolicOp.MCOP_DIV, expStr, ((MCExpressionPlausibility.MCPlausibilityTermFraction)termTypeData).den);
                    }
                    str = MCExpression.getPowerFunctionString(fct, expStr, Const_deltaPrecisionOfTrigResult);
                    if (termTypeData.negative)
                    {
                        MCExpression.doOperation(out str, MCExprSymbolicOp.MCOP_DIV, "1", str);
                    }
                }
                else if (termTypeData.getTermType() == MCPlausibilityTermType.SUM)
                {
                    // exp(a+b) is rewritten as exp(a)*exp(b). Each summand, divided by its
                    // denominator if it has one, goes through doExp recursively, and the results
                    // are multiplied onto a product starting at "1". Summands that match no rule
                    // stay inside as exp(...) text.
                    str = "1";
                    foreach (MCExpressionPlausibility.MCPlbSumOperand operand2 in ((MCExpressionPlausibility.MCPlausibilityTermSum)termTypeData).sumList)
                    {
                        string summand = operand2.numerator;
                        if (operand2.hasDenominator())
                        {
                            MCExpression.doOperation(out summand, MCExprSymbolicOp.MCOP_DIV, summand, operand2.denominator);
                        }
                        string str7 = this.doExp(summand);
                        MCExpression.doOperation(out str, MCExprSymbolicOp.MCOP_MUL, str, str7);
                    }
                    // A negated sum, -(a+b), turns the product into its reciprocal.
                    if (termTypeData.negative)
                    {
                        MCExpression.doOperation(out str, MCExprSymbolicOp.MCOP_DIV, "1", str);
                    }
                }
                else
                {
                    // Term types not handled above fall back to exp(fx).
                    if (termTypeData.getTermType() != MCPlausibilityTermType.NUMBER)
                    {
                        return str2;
                    }
                    // A numeric exponent takes the term's sign and is compared exactly with 0, 1
                    // and -1. Each match returns the name stored in the matching value entry of
                    // fct; other numbers, or a missing entry, fall back to exp(fx).
                    double x = (termTypeData as MCExpressionPlausibility.MCPlausibilityTermNumber).x;
                    if (termTypeData.negative)
                    {
                        x = -x;
                    }
                    if ((x == 0.0) && (this.fct.Value0 != null))
                    {
                        str = this.fct.Value0.name;
                    }
                    else if ((x == 1.0) && (this.fct.Value1 != null))
                    {
                        str = this.fct.Value1.name;
                    }
                    else if ((x == -1.0) && (this.fct.ValueNeg1 != null))
                    {
                        str = this.fct.ValueNeg1.name;
                    }
                    else
                    {
                        return str2;
                    }
                }
                // Empty result text from any branch is treated as an error, and the exponent,
                // passed through limitedOnEPSL, is shown in the exception message.
                if (str.Length == 0)
                {
                    throw new Exception("Fehler in der Plausibilitäts-Routine bei der Bearbeitung der exp()-Funktion mit dem Exponenten [" + MCExpression.limitedOnEPSL(fx, 0x40) + "] aufgetreten!");
                }
                return str;
            }
        }
    }
}
