/*
 * Splits expression strings into lists of factors, each with a base on the numerator or
 * denominator side and an exponent, then merges or cancels factors with the same base and rebuilds
 * a string from them. MCPlbReducingOperand starts empty and is filled by Add; uniteMultipliers
 * merges factors inside one list, and reduceCommonMultipliers divides by matching factors of a
 * second operand and removes them from it. isMultiplied is the combining step that both of these
 * and reduceBy share. MCPlbMultipliers parses its own str when it is built;
 * checkForCommonMultipliers narrows it to the factors it shares with another list, and reduceBy
 * divides such shared factors out. reAssemble turns mulList and trgElementList back into str, and
 * the sign is kept apart in negative, which Add and alterByNegTrigArg flip.
 */
using System;  
using System.Collections.Generic;  
  
namespace SelvaVel  
{  
    public partial class MCExpressionPlausibility : MCExpression  
    {  
        public partial class MCPlbProduct : MCPlbResult  
        {  
            /// <summary>
            /// Rebuilds str as numerator/denominator from mulList and trgElementList and leaves
            /// both lists unchanged. Factors that share an exponent are raised to that power once
            /// as a group. Example: a^2 (numerator), b^2 (denominator) and c^3 (denominator) give
            /// (a/b)^2 in the numerator and c^3 in the denominator.
            /// </summary>
            public void reAssemble()  
            {  
                MCPlbSumOperand mul = new MCPlbSumOperand();  
                string numerator = "1";  
                string denominator = "1";  
                // Marks the factors already pulled into an earlier exponent group, so that no
                // factor is multiplied in twice.
                bool[] mulAssembled = new bool[mulList.Count];  
                for (int i = 0; i < mulAssembled.Length; i++)  
                {  
                    mulAssembled[i] = false;  
                }  
                for (int mulIndex = 0; mulIndex < mulList.Count; mulIndex++)  
                {  
                    MCPlbSumExpOperand multi = mulList[mulIndex];  
                    if (mulAssembled[mulIndex])  
                    {  
                        continue;  
                    }  
                    string num = "1";  
                    string den = "1";  
                    string result;  
                    // Starts at the current factor, so the group always holds it, and gathers
                    // every later unmarked factor whose exponent T.isEqualMathExpression judges
                    // equal; the group's power is the exponent of its first factor.
                    for (int multIndex = mulIndex; multIndex < mulList.Count; multIndex++)  
                    {  
                        if ((mulAssembled[multIndex]) || (!T.isEqualMathExpression(mulList[multIndex].exponent, multi.exponent)))  
                        {  
                            continue;  
                        }  
                        mulAssembled[multIndex] = true;  
                        if (mulList[multIndex].hasNumerator())  
                        {  
                            doOperation(out num, MCExprSymbolicOp.MCOP_MUL, num, mulList[multIndex].numerator);  
                        }  
                        else  
                        {  
                            doOperation(out den, MCExprSymbolicOp.MCOP_MUL, den, mulList[multIndex].denominator);  
                        }  
                    }  
                    // The test compares text with "1". When the group has a numerator part, the
                    // denominator part is divided into the base before the power is taken, so the
                    // whole (num/den)^e goes to the numerator. Only a group made of denominators
                    // alone goes to the denominator as den^e. A group in which both parts stay "1"
                    // adds nothing.
                    if (string.Compare(num, "1") != 0)  
                    {  
                        doOperation(out num, MCExprSymbolicOp.MCOP_DIV, num, den);  
                        result = getPowerFunctionString(num, T.checkPlausibility((multi.exponent)), Const_deltaPrecisionOfTrigResult);  
                        doOperation(out numerator, MCExprSymbolicOp.MCOP_MUL, numerator, result);  
                    }  
                    else if (string.Compare(den, "1") != 0)  
                    {  
                        result = getPowerFunctionString(den, T.checkPlausibility((multi.exponent)), Const_deltaPrecisionOfTrigResult);  
                        doOperation(out denominator, MCExprSymbolicOp.MCOP_MUL, denominator, result);  
                    }  
                }  
                // Each trig element rebuilds itself into a single factor, which is raised to its
                // own exponent and put on the side that factor reports.
                foreach (MCTrgElement trgElement in trgElementList)  
                {  
                    MCPlbSumExpOperand mlt = trgElement.reAssemble();  
                    string prod;  
                    if (mlt.hasNumerator())  
                    {  
                        prod = getPowerFunctionString(mlt.numerator, T.checkPlausibility(mlt.exponent), Const_deltaPrecisionOfTrigResult);  
                        doOperation(out numerator, MCExprSymbolicOp.MCOP_MUL, numerator, prod);  
                    }  
                    else  
                    {  
                        prod = getPowerFunctionString(mlt.denominator, T.checkPlausibility(mlt.exponent), Const_deltaPrecisionOfTrigResult);  
                        doOperation(out denominator, MCExprSymbolicOp.MCOP_MUL, denominator, prod);  
                    }  
                }  
                mul.numerator = numerator;  
                mul.denominator = denominator;  
                // The result replaces str, and mul only carries the two halves into the division.
                doOperation(out str, MCExprSymbolicOp.MCOP_DIV, mul.numerator, mul.denominator);  
            }  
        }  
  
        /// <summary>
        /// A factor list that other operands can be added into and divided by, with a sign that is
        /// kept in negative and not in the factor strings.
        /// </summary>
        public class MCPlbReducingOperand : MCPlbProduct  
        {  
            /// <summary>
            /// Fills the new instance from orgRed through copyTo.
            /// </summary>
            public MCPlbReducingOperand(MCPlbReducingOperand orgRed)  
            {  
                orgRed.copyTo(this);  
            }  
  
            /// <summary>
            /// Starts with empty factor and trig lists tied to mcTEP, which isMultiplied and
            /// checkPlausibility later use.
            /// </summary>
            public MCPlbReducingOperand(MCExpressionPlausibility mcTEP)  
            {  
                T = mcTEP;  
                mulList = new List<MCPlbSumExpOperand>();  
                trgElementList = new List<MCTrgElement>();  
            }  
  
            /// <summary>
            /// Splits partResult.str into factors and appends them to mulList. The first piece is a
            /// numerator factor, and each later piece starts with its operator char: '*' gives a
            /// numerator factor and '/' a denominator factor. A factor whose term type is PRODUCT
            /// is expanded into its own factors.
            /// </summary>
            public void Add(MCPlbResult partResult)  
            {  
                string thisPartialExpression;  
                int counter = 0;  
                int indexMul = 0;  
                string operand = partResult.str;  
                List<MCPlbSumExpOperand> simpOperands = new List<MCPlbSumExpOperand>();  
                while (indexMul < operand.Length)  
                {  
                    // A piece that cannot be recognised stops the whole Add with an exception that
                    // quotes up to 64 chars of the operand.
                    thisPartialExpression = determineNextPartialExpression(operand.Substring(indexMul));  
                    if (thisPartialExpression == null)  
                    {  
                        throw new Exception("Unerwarteter Teilausdruck in Plausibilitätsterm-Ermittlungsroutine!:\r\n" + limitedOnEPSL(operand, 64));  
                    }  
                    counter++;  
                    // The first piece has no leading operator, so it is kept whole as a numerator
                    // factor.
                    if (counter == 1)  
                    {  
                        MCPlbSumExpOperand simpOperand = new MCPlbSumExpOperand();  
                        simpOperand.numerator = thisPartialExpression;  
                        simpOperands.Add(simpOperand);  
                        indexMul += thisPartialExpression.Length;  
                        continue;  
                    }  
                    // A '+' or '-' after the first piece means the string is a sum. The whole
                    // string then becomes one numerator factor, the pieces collected so far are
                    // dropped and negative is left as it is.
                    if ((thisPartialExpression[0] == '+') || (thisPartialExpression[0] == '-'))  
                    {  
                        MCPlbSumExpOperand lastSimp = new MCPlbSumExpOperand();  
                        lastSimp.numerator = partResult.str;  
                        mulList.Add(lastSimp);  
                        simpOperands.Clear();  
                        simpOperands = null;  
                        return;  
                    }  
                    if (thisPartialExpression[0] == '*')  
                    {  
                        MCPlbSumExpOperand nextSimp = new MCPlbSumExpOperand();  
                        nextSimp.numerator = thisPartialExpression.Substring(1);  
                        simpOperands.Add(nextSimp);  
                        indexMul += thisPartialExpression.Length;  
                        continue;  
                    }  
                    if (thisPartialExpression[0] == '/')  
                    {  
                        MCPlbSumExpOperand nextSimp = new MCPlbSumExpOperand();  
                        nextSimp.denominator = thisPartialExpression.Substring(1);  
                        simpOperands.Add(nextSimp);  
                        indexMul += thisPartialExpression.Length;  
                        continue;  
                    }  
                    // A piece starting with any other char is stepped over and adds no factor.
                    indexMul += thisPartialExpression.Length;  
                }  
                // The parsed factors are added only after the full scan, because a sum found late
                // in the string has to discard them all.
                foreach (MCPlbSumExpOperand simp in simpOperands)  
                {  
                    MCPlausibilityTerm currPlausiTerm = T.getTermTypeData(simp.getOperand());  
                    if (currPlausiTerm.getTermType() == MCPlausibilityTermType.PRODUCT)  
                    {  
                        List<MCPlbSumOperand> pmmList = ((MCPlausibilityTermProduct)currPlausiTerm).productOrFractionList;  
                        // XOR, so every negative product term flips the sign once, whichever side
                        // it came from: two negative product factors cancel out.
                        negative ^= currPlausiTerm.negative;  
                        foreach (MCPlbSumOperand mul in pmmList)  
                        {  
                            // The inner factors of an expanded product must all be numerators, and
                            // a fraction inside throws.
                            if (mul.hasDenominator())  
                            {  
                                throw new Exception("Unerwarteter Nenner [" + mul.getOperand() + "] in Produkt (MCPlbReducingOperand.Add()) aufgetreten!");  
                            }  
                            MCPlbSumExpOperand lastSimp = new MCPlbSumExpOperand();  
                            // Each inner factor takes the side of the factor it came from, so a
                            // product found after '/' puts all of its factors in the denominator.
                            if (simp.hasNumerator())  
                            {  
                                lastSimp.numerator = mul.numerator;  
                            }  
                            else  
                            {  
                                lastSimp.denominator = mul.numerator;  
                            }  
                            mulList.Add(lastSimp);  
                        }  
                        continue;  
                    }  
                    mulList.Add(simp);  
                }  
                simpOperands.Clear();  
                simpOperands = null;  
            }  
  
            /// <summary>
            /// Divides this operand by every factor of right whose base matches, and removes each
            /// matched factor from right; unmatched factors of right stay in it. Example: x^5 here
            /// and x^2 in right's numerator give x^3; x^5 against x^2 in right's denominator gives
            /// x^7.
            /// </summary>
            public void reduceCommonMultipliers(MCPlbReducingOperand right)  
            {  
                MCPlbSumExpOperand product = new MCPlbSumExpOperand();  
                for (int indexL = 0; indexL < mulList.Count; indexL++)  
                {  
                    MCPlbSumExpOperand leftBase = mulList[indexL];  
                    // There is continue and no break after a match, so one left factor can absorb
                    // several right factors in a row. Decrementing indexR after RemoveAt keeps the
                    // next right factor from being skipped.
                    for (int indexR = 0; indexR < right.mulList.Count; indexR++)  
                    {  
                        MCPlbSumExpOperand rightBase = right.mulList[indexR];  
                        if (leftBase.hasNumerator() && rightBase.hasNumerator())  
                        {  
                            // crossFlag true subtracts the exponents. The rule is inverted
                            // relative to uniteMultipliers: same-side pairs subtract and
                            // cross-side pairs add.
                            if (isMultiplied(T, product, leftBase.numerator, leftBase.exponent, rightBase.numerator, rightBase.exponent, true))  
                            {  
                                product.copyTo(leftBase);  
                                right.mulList.RemoveAt(indexR--);  
                            }  
                            continue;  
                        }  
                        if (leftBase.hasDenominator() && rightBase.hasDenominator())  
                        {  
                            // isMultiplied treats its first base as a numerator, so for a
                            // denominator factor its sides are swapped back. Example: 1/x^2
                            // divided by x^2 in right's denominator gives 2-2=0 and stays 1/x^0;
                            // divided by x^3 in right's numerator it gives 2+3=5, so 1/x^5.
                            if (isMultiplied(T, product, leftBase.denominator, leftBase.exponent, rightBase.denominator, rightBase.exponent, true))  
                            {  
                                leftBase.numerator = product.denominator;  
                                leftBase.denominator = product.numerator;  
                                leftBase.exponent = product.exponent;  
                                right.mulList.RemoveAt(indexR--);  
                            }  
                            continue;  
                        }  
                        if (leftBase.hasNumerator() && rightBase.hasDenominator())  
                        {  
                            if (isMultiplied(T, product, leftBase.numerator, leftBase.exponent, rightBase.denominator, rightBase.exponent, false))  
                            {  
                                product.copyTo(leftBase);  
                                right.mulList.RemoveAt(indexR--);  
                            }  
                            continue;  
                        }  
                        if (leftBase.hasDenominator() && rightBase.hasNumerator())  
                        {  
                            if (isMultiplied(T, product, leftBase.denominator, leftBase.exponent, rightBase.numerator, rightBase.exponent, false))  
                            {  
                                leftBase.numerator = product.denominator;  
                                leftBase.denominator = product.numerator;  
                                leftBase.exponent = product.exponent;  
                                right.mulList.RemoveAt(indexR--);  
                            }  
                            continue;  
                        }  
                    }  
                }  
            }  
  
            /// <summary>
            /// Combines equal bases within this operand in place. Same-side pairs add exponents,
            /// for example x^2*x^3 becomes x^5. A numerator and denominator pair subtracts them,
            /// as isMultiplied is called with crossFlag true there.
            /// </summary>
            public void uniteMultipliers()  
            {  
                MCPlbSumExpOperand product = new MCPlbSumExpOperand();  
                for (int main = 0; main < mulList.Count; main++)  
                {  
                    MCPlbSumExpOperand mainBase = mulList[main];  
                    // Only later factors are compared. A merged factor is removed and compared
                    // drops by one, so the factor that moves into its slot is still checked
                    // against the same main factor.
                    for (int compared = main + 1; compared < mulList.Count; compared++)  
                    {  
                        MCPlbSumExpOperand comparedBase = mulList[compared];  
                        if (mainBase.hasNumerator() && comparedBase.hasNumerator())  
                        {  
                            if (isMultiplied(T, product, mainBase.numerator, mainBase.exponent, comparedBase.numerator, comparedBase.exponent, false))  
                            {  
                                product.copyTo(mainBase);  
                                mulList.RemoveAt(compared--);  
                            }  
                            continue;  
                        }  
                        if (mainBase.hasDenominator() && comparedBase.hasDenominator())  
                        {  
                            if (isMultiplied(T, product, mainBase.denominator, mainBase.exponent, comparedBase.denominator, comparedBase.exponent, false))  
                            {  
                                // Same swap as in reduceCommonMultipliers: a numerator result of
                                // isMultiplied means this denominator keeps its base, and a
                                // denominator result means the base moves to the numerator.
                                mainBase.denominator = product.numerator;  
                                mainBase.numerator = product.denominator;  
                                mainBase.exponent = product.exponent;  
                                mulList.RemoveAt(compared--);  
                            }  
                            continue;  
                        }  
                        if (mainBase.hasNumerator() && comparedBase.hasDenominator())  
                        {  
                            if (isMultiplied(T, product, mainBase.numerator, mainBase.exponent, comparedBase.denominator, comparedBase.exponent, true))  
                            {  
                                product.copyTo(mainBase);  
                                mulList.RemoveAt(compared--);  
                            }  
                            continue;  
                        }  
                        if (mainBase.hasDenominator() && comparedBase.hasNumerator())  
                        {  
                            if (isMultiplied(T, product, mainBase.denominator, mainBase.exponent, comparedBase.numerator, comparedBase.exponent, true))  
                            {  
                                mainBase.denominator = product.numerator;  
                                mainBase.numerator = product.denominator;  
                                mainBase.exponent = product.exponent;  
                                mulList.RemoveAt(compared--);  
                            }  
                            continue;  
                        }  
                    }  
                }  
            }  
  
            /// <summary>
            /// On matching symbols, writes the base with the combined exponent into product and
            /// returns true. With crossFlag set the exponents are subtracted, otherwise added.
            /// Empty bases never match.
            /// </summary>
            public static bool isMultiplied(MCExpressionPlausibility mcExprPlb, MCPlbSumExpOperand product, string fBase, string fExp, string sBase, string sExp, bool crossFlag)  
            {  
                // The checks are done on the given text, before any braces are stripped.
                if ((fBase.Length == 0) || (sBase.Length == 0))  
                {  
                    return false;  
                }  
                // Outer braces are stripped so that a bracketed and a bare form of the same base
                // can match, and the stripped first base is the one written to product.
                fBase = deBraceExpression(fBase);  
                sBase = deBraceExpression(sBase);  
                if (!areSameSymbols(fBase, sBase))  
                {  
                    return false;  
                }  
                string exponent;  
                // Example: fExp "2", sExp "5" with crossFlag true give 2-5 = -3, which is numeric
                // and negative, so product becomes a denominator base with exponent 3.
                doOperation(out exponent,  
                    crossFlag ? MCExprSymbolicOp.MCOP_MINUS : MCExprSymbolicOp.MCOP_PLUS,  
                    fExp, sExp);  
                product.numerator = string.Empty;  
                product.denominator = string.Empty;  
                double exponentVal;  
                if (isSingleNumber(exponent, out exponentVal))  
                {  
                    // A numeric result of zero counts as non-negative, so the base stays in the
                    // numerator with that exponent and is not removed.
                    if (exponentVal >= 0)  
                    {  
                        product.numerator = fBase;  
                        product.exponent = exponent;  
                    }  
                    else  
                    {  
                        product.denominator = fBase;  
                        doOperation(out product.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, exponent);  
                    }  
                }  
                else  
                {  
                    // A symbolic exponent such as n+1 cannot be checked for sign, so the base
                    // always stays in the numerator and the exponent goes through
                    // checkPlausibility.
                    product.numerator = fBase;  
                    product.exponent = mcExprPlb.checkPlausibility(exponent);  
                }  
                return true;  
            }  
  
            /// <summary>
            /// Flips negative only when neg is set, trgElement is given, its function is odd and
            /// the integer exponent is odd. For an odd function, f(-x)^3 = -f(x)^3 while f(-x)^2 =
            /// f(x)^2. A null trgElement returns without a change.
            /// </summary>
            public void alterByNegTrigArg(bool neg, MCTrgElement trgElement, double exponent)  
            {  
                if (!neg)  
                {  
                    return;  
                }  
                if (trgElement == null)  
                {  
                    return;  
                }  
                // An even function gives the same value for a negated argument, so the sign stays.
                if (trgElement.fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN)  
                {  
                    return;  
                }  
                // Only even and odd symmetry are expected here, and any other value throws.
                if (trgElement.fct.symmetry != MCPlbSymTab.MCPlbSymmetry.MCODD)  
                {  
                    throw new Exception("Interner Fehler!: Im TrigCheck beim Zusammenführen " +  
                        "zweier Trig-Funktionen ist die Symmetrie von " + trgElement.fct.name + "()=[" +  
                        trgElement.fct.symmetry.ToString() + "] und nicht \"odd\", " +  
                        "wie es sein müsste!");  
                }  
                // A sign can only be moved out of a whole power, so a non-integer exponent throws.
                if (!MCScalar.isGanzZahl(exponent))  
                {  
                    throw new Exception("Interner Fehler!: Im TrigCheck beim Zusammenführen " +  
                        "zweier Trig-Funktionen ist der nicht-ganzzahlige " +  
                        "Exponent=[" + MCExpression.getValueString(exponent, null) + "] aufgetreten");  
                }  
                // Example: exponent 2 gives 1, a whole number, so there is no change; exponent 3
                // gives 1.5 and the sign flips, and so does -3.
                if (MCScalar.isGanzZahl(exponent / 2))  
                {  
                    return;  
                }  
                negative = !negative;  
            }  
        }  
  
        /// <summary>
        /// A factor list parsed straight from an expression string, used to find the factors two
        /// lists share and to divide them out.
        /// </summary>
        public class MCPlbMultipliers : MCPlbProduct  
        {  
            /// <summary>
            /// Leaves every reference null for getCopy, which fills them through copyTo right
            /// after.
            /// </summary>
            public MCPlbMultipliers()  
            {  
                mulList = null;  
                trgElementList = null;  
                T = null;  
            }  
  
            public MCPlbMultipliers(MCPlbMultipliers orgMul)  
            {  
                orgMul.copyTo(this);  
            }  
  
            /// <summary>
            /// mulList must already exist when prepareMulList runs, since factors are added to it,
            /// and the str it parses is the one the base constructor set up.
            /// </summary>
            public MCPlbMultipliers(MCExpressionPlausibility mcTEP, MCPlbResult inResult)  
                : base(mcTEP, inResult)  
            {  
                prepareMulList(str, false);  
            }  
  
            /// <summary>
            /// Creates an empty instance first, so that copyTo can fill in the lists and T.
            /// </summary>
            public override MCPlbResult getCopy()  
            {  
                MCPlbMultipliers cp = new MCPlbMultipliers();  
                copyTo(cp);  
                return cp;  
            }  
  
            public void copyTo(MCPlbMultipliers cp)  
            {  
                base.copyTo(cp);  
            }  
  
            /// <summary>
            /// Appends each factor of inStr to mulList. isReversed swaps numerator and denominator,
            /// which lets a bracketed divisor be split into factors on the flipped side. An empty
            /// inStr adds nothing.
            /// </summary>
            private void prepareMulList(string inStr, bool isReversed)  
            {  
                string thisPartialExpression;  
                int counter = 0;  
                int indexLinTerm = 0;  
                while (indexLinTerm < inStr.Length)  
                {  
                    thisPartialExpression = determineNextPartialExpression(inStr.Substring(indexLinTerm));  
                    if (thisPartialExpression == null)  
                    {  
                        throw new Exception("Unerwarteter Teilausdruck in Plausibilitätsterm-Ermittlungsroutine!:\r\n" + limitedOnEPSL(inStr, 64));  
                    }  
                    counter++;  
                    // The first piece has no operator char and goes on the current side.
                    if (counter == 1)  
                    {  
                        MCPlbSumExpOperand firstBase = new MCPlbSumExpOperand();  
                        if (isReversed)  
                        {  
                            firstBase.denominator = thisPartialExpression;  
                        }  
                        else  
                        {  
                            firstBase.numerator = thisPartialExpression;  
                        }  
                        mulList.Add(firstBase);  
                        indexLinTerm += thisPartialExpression.Length;  
                        continue;  
                    }  
                    // A multiplier list cannot hold a sum, so a '+' or '-' after the first piece
                    // throws.
                    if ((thisPartialExpression[0] == '+') || (thisPartialExpression[0] == '-'))  
                    {  
                        throw new Exception("Unerwartete Summe oder Differenz als Multiplier aufgetreten!:\r\n" +  
                            "[" + thisPartialExpression + "]\r\n" +  
                            limitedOnEPSL(inStr, 64));  
                    }  
                    if (thisPartialExpression[0] == '*')  
                    {  
                        MCPlbSumExpOperand nextBase = new MCPlbSumExpOperand();  
                        if (isReversed)  
                        {  
                            nextBase.denominator = thisPartialExpression.Substring(1);  
                        }  
                        else  
                        {  
                            nextBase.numerator = thisPartialExpression.Substring(1);  
                        }  
  
                        mulList.Add(nextBase);  
                        indexLinTerm += thisPartialExpression.Length;  
                        continue;  
                    }  
                    if (thisPartialExpression[0] == '/')  
                    {  
                        // A divisor that isToBraceableMulOperand accepts is kept as one factor,
                        // with its original text including braces, on the opposite side. Any other
                        // divisor is stripped of braces and parsed again with the side flipped.
                        string nextBraceless = deBraceExpression(thisPartialExpression.Substring(1));  
                        if (isToBraceableMulOperand(nextBraceless))  
                        {  
                            MCPlbSumExpOperand reverseBase = new MCPlbSumExpOperand();  
                            if (isReversed)  
                            {  
                                reverseBase.numerator = thisPartialExpression.Substring(1);  
                            }  
                            else  
                            {  
                                reverseBase.denominator = thisPartialExpression.Substring(1);  
                            }  
                            mulList.Add(reverseBase);  
                        }  
                        else  
                        {  
                            // Example: for a/(b/c) the recursion puts b in the denominator, and
                            // the inner '/c' flips back to the numerator, matching a*c/b.
                            prepareMulList(nextBraceless, !isReversed);  
                        }  
                        indexLinTerm += thisPartialExpression.Length;  
                        continue;  
                    }  
                    // A piece that starts with any other char is stepped over.
                    indexLinTerm += thisPartialExpression.Length;  
                }  
            }  
  
            /// <summary>
            /// Keeps in this list only the factors it shares with right, each set to the smaller of
            /// the two powers, and drops every other factor; right is only read. Example: x^3*y
            /// here and x^2*z in right leave x^2 here.
            /// </summary>
            public void checkForCommonMultipliers(MCPlbMultipliers right)  
            {  
                bool foundOne;  
                // Each factor of right may match only one factor here, so a repeated base here
                // cannot be counted twice against a single factor.
                bool[] rightUsed = new bool[right.mulList.Count];  
                for (int i = 0; i < rightUsed.Length; i++)  
                {  
                    rightUsed[i] = false;  
                }  
                for (int indexL = 0; indexL < mulList.Count; indexL++)  
                {  
                    MCPlbSumExpOperand leftBase = mulList[indexL];  
                    string common = string.Empty;  
                    string commonExp = string.Empty;  
                    foundOne = false;  
                    for (int indexR = 0; indexR < right.mulList.Count; indexR++)  
                    {  
                        if (rightUsed[indexR])  
                        {  
                            continue;  
                        }  
                        MCPlbSumExpOperand rightOne = right.mulList[indexR];  
                        // Only pairs on the same side can match: a numerator factor never matches
                        // a denominator factor.
                        if (leftBase.hasNumerator() && rightOne.hasNumerator())  
                        {  
                            if (!hasCommonPart(leftBase.numerator, leftBase.exponent,  
                                rightOne.numerator, rightOne.exponent,  
                                ref common, ref commonExp))  
                            {  
                                continue;  
                            }  
                            leftBase.numerator = common;  
                            leftBase.exponent = commonExp;  
                            rightUsed[indexR] = true;  
                            foundOne = true;  
                            break;  
                        }  
                        if (leftBase.hasDenominator() && rightOne.hasDenominator())  
                        {  
                            if (!hasCommonPart(leftBase.denominator, leftBase.exponent,  
                                rightOne.denominator, rightOne.exponent,  
                                ref common, ref commonExp))  
                            {  
                                continue;  
                            }  
                            leftBase.denominator = common;  
                            leftBase.exponent = commonExp;  
                            rightUsed[indexR] = true;  
                            foundOne = true;  
                            break;  
                        }  
                    }  
                    // A factor that has no partner is not common to both lists, so it is removed,
                    // and indexL goes back one so the next factor is not skipped.
                    if (!foundOne)  
                    {  
                        mulList.RemoveAt(indexL--);  
                    }  
                }  
            }  
  
            /// <summary>
            /// Divides each factor of common out of the first factor here that has the same side
            /// and base, by subtracting exponents. Example: x^3 here and x^2 in common leave x^1,
            /// while x^2 here and x^3 in common move x to the denominator with exponent 1. A factor
            /// whose exponent reaches zero stays in the list.
            /// </summary>
            public void reduceBy(MCPlbMultipliers common)  
            {  
                bool foundOne;  
                MCPlbSumExpOperand product = new MCPlbSumExpOperand();  
                foreach (MCPlbSumExpOperand one in common.mulList)  
                {  
                    foundOne = false;  
                    for (int i = 0; i < mulList.Count; i++)  
                    {  
                        MCPlbSumExpOperand caseOne = mulList[i];  
                        if (one.hasNumerator() && caseOne.hasNumerator())  
                        {  
                            // crossFlag true means the exponents are subtracted here.
                            if (!MCPlbReducingOperand.isMultiplied(T, product, caseOne.numerator, caseOne.exponent, one.numerator, one.exponent, true))  
                            {  
                                continue;  
                            }  
                            caseOne.numerator = product.numerator;  
                            caseOne.denominator = product.denominator;  
                            caseOne.exponent = product.exponent;  
                            foundOne = true;  
                            break;  
                        }  
                        // For denominators the sides from isMultiplied are swapped back, as in
                        // uniteMultipliers.
                        if (one.hasDenominator() && caseOne.hasDenominator() &&  
                            MCPlbReducingOperand.isMultiplied(T, product, caseOne.denominator, caseOne.exponent,  
                            one.denominator, one.exponent, true))  
                        {  
                            caseOne.denominator = product.numerator;  
                            caseOne.numerator = product.denominator;  
                            caseOne.exponent = product.exponent;  
                            foundOne = true;  
                            break;  
                        }  
                    }  
                    // Every factor of common must be found here, so a common list built from other
                    // operands throws, and the message quotes up to 64 chars of both strings.
                    if (!foundOne)  
                    {  
                        string type = one.hasNumerator() ? one.numerator : "1/(" + one.denominator + ")";  
                        throw new Exception("Nicht definierter Zustand in Reduzierung " +  
                            "gemeinsamer Multiplikatoren!\r\n" +   
                            "Der gemeinsame Multiplikator [" + type + "] wurde " +  
                            "nicht gefunden!\r\n" +  
                            "[" + limitedOnEPSL(str, 64) + "]\r\n" +  
                            "[" + limitedOnEPSL(common.str, 64) + "]\r\n");  
                    }  
                }  
            }  
  
            /// <summary>
            /// Finds the shared power of two bases: they must be the same symbols once braces are
            /// stripped, and neither may contain a matrix. The result is the base with the smaller
            /// exponent, written through the ref parameters.
            /// </summary>
            private bool hasCommonPart(string f, string fExp, string s, string sExp,  
                ref string commonStr, ref string commonExp)  
            {  
                string fCore = deBraceExpression(f);  
                string sCore = deBraceExpression(s);  
                if (!areSameSymbols(fCore, sCore))  
                {  
                    return false;  
                }  
                if (T.containsMatrix(fCore))  
                {  
                    return false;  
                }  
                // Exponents that are equal as text match at once, including symbolic ones such as
                // n.
                if (string.Compare(fExp, sExp) == 0)  
                {  
                    commonStr = fCore;  
                    commonExp = fExp;  
                    return true;  
                }  
                string diff;  
                doOperation(out diff, MCExprSymbolicOp.MCOP_MINUS, fExp, sExp);  
                double diffVal;  
                // A difference that is not a single number, such as n-2, gives no common part,
                // because the smaller power cannot be told.
                if (!isSingleNumber(diff, out diffVal))  
                {  
                    return false;  
                }  
                // Example: fExp 3 and sExp 2 give diff 1 > 0, so the second base with exponent 2
                // is taken; diff 0 or less keeps the first.
                if (diffVal <= 0)  
                {  
                    commonStr = fCore;  
                    commonExp = fExp;  
                }  
                else  
                {  
                    commonStr = sCore;  
                    commonExp = sExp;  
                }  
                return true;  
            }  
        }  
    }  
}  
