/*
 * Turns a symbolic expression string into a tree of plausibility terms and rewrites each term into
 * a simplified string. getTermTypeData splits the string into partial expressions and picks a term
 * class: sum, product, fraction, number, constant, function, user function, matrix or matrix
 * element. It calls itself again for parenthesised content, and plausibilitySymLook resolves the
 * leading name against the user symbol list and the application table. checkPlausibility
 * classifies an expression, or every matrix element, calls makePlausible and adds a leading minus
 * when the result is negative. Products and fractions simplify each factor, multiply pure numbers
 * into a scalar and repeat trigonometric merging steps until no step reports a change or 100
 * rounds pass, while unifyProductOrFractionTerm uses extendPOFL to flatten nested products and
 * fractions into one factor list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SelvaVel
{
    /// <summary>
    /// Ermöglicht die Plausibilitätsberechnungen für die Symbolik.
    /// Neu kategorisierte Möglichkeiten.
    /// </summary>
    public partial class MCExpressionPlausibility : MCExpression
    {
        /// <summary>
        /// Pairs one feature with its activation state; the parameterless constructor leaves both
        /// at UNDEF, the other takes them as given.
        /// </summary>
        public class MCPlbFeatureData  // noch nicht verwendet !!!
        {
            public enum MCFeature
            {
                UNDEF,          // inbesondere nicht initialisiert
                TRIGS_PRODUCT_TO_SUM_OF_ANGLES,     // Produkt von Tigonometrischen Funktionen in Summe umwandeln
                TRIGS_SQR_TO_2A,                    // Quadrate von Tigonometrischen Funktionen mit verdopplung des Winkels darstellen
            }
            public enum MCActivation
            {
                UNDEF,          // inbesondere nicht initialisiert
                ON,             // aktiv
                OFF,            // inaktiv
                DEFAULT,        // Standardwert soll statt gesetzem Wert verwendet werden
            }
            public MCFeature mcFeature;
            public MCActivation mcActivation;
            public MCPlbFeatureData()
            {
                mcFeature = MCFeature.UNDEF;
                mcActivation = MCActivation.UNDEF;
            }
            public MCPlbFeatureData(MCFeature feature, MCActivation activation)
            {
                mcFeature = feature;
                mcActivation = activation;
            }
            /// <summary>
            /// Returns a new instance holding the same two values by way of copyTo; as both fields
            /// are enum values, later changes to either object do not reach the other.
            /// </summary>
            public MCPlbFeatureData getCopy()
            {
                MCPlbFeatureData cp = new MCPlbFeatureData();
                this.copyTo(cp);
                return cp;
            }
            /// <summary>
            /// Overwrites both fields of cp with the values of this instance; cp must not be null.
            /// </summary>
            public void copyTo(MCPlbFeatureData cp)
            {
                cp.mcFeature = mcFeature;
                cp.mcActivation = mcActivation;
            }
        }   // private class MCPlbFeatureData { ......

        /// <summary>
        /// Flattens a factor list in place: each entry whose operand classifies as a term with its
        /// own factor list is replaced by that inner list, and the inner term's sign is folded into
        /// negative by XOR. Returns true when at least one entry was replaced, false for a null
        /// list or when nothing was nested. Every entry is classified through getTermTypeData, so
        /// an operand that cannot be parsed throws.
        /// </summary>
        public bool extendPOFL(List<MCPlbSumOperand> productOrFractionList, ref bool negative)
        {
            bool changedFlag = false;
            if (productOrFractionList == null)
            {
                return changedFlag;
            }
            for (int i = 0; i < productOrFractionList.Count; i++)
            {
                MCPlbSumOperand sumOp = productOrFractionList[i];
                MCPlausibilityTerm op = getTermTypeData(sumOp.getOperand());
                List<MCPlbSumOperand> pOFL = op.getProductOrFractionList();
                if (pOFL != null)
                {
                    // Removing the entry and stepping i back makes the next round start at the
                    // first inserted entry, so nested entries get flattened too; e.g. for [a,
                    // (b/c)] the entry at index 1 is replaced by b and c at indices 1 and 2, and b
                    // is examined next.
                    productOrFractionList.RemoveAt(i--);
                    bool pofIsNumerator = sumOp.hasNumerator();
                    // j starts just before the freed slot, so the pre-increment inserts the inner
                    // entries in their original order at the removed entry's position.
                    int j = i;
                    foreach (MCPlbSumOperand pof0 in pOFL)
                    {
                        // An inner list that stood in a denominator is added with swapOperands(),
                        // because there its numerators divide and its denominators multiply; one
                        // from a numerator is inserted unchanged.
                        productOrFractionList.Insert(++j, pofIsNumerator ? pof0 : pof0.swapOperands());
                    }
                    negative = negative ^ op.negative;
                    changedFlag = true;
                }
            }
            return changedFlag;
        }   // private bool extendPOFL(List<MCPlbSumOperand> productOrFractionList, ref bool negative) { ......

        /// <summary>
        /// Entfernt Terme mit Divisionen (in pofLists).
        /// Alle entstandenen Einzelbrüche werden zu einem Bruch zusammngefaßt.
        /// Dieser wird entweder in mcTermFraction oder mcTermProduct ausgewiesen.
        /// </summary>
        /// <param name="term"></param>

        public MCPlausibilityTerm unifyProductOrFractionTerm(MCPlausibilityTerm term)
        {
            MCPlausibilityTerm mcTerm = null;
            // A null term, or one whose getProductOrFractionList returns null, is handed back
            // unchanged.
            List<MCPlbSumOperand> pOFL = term != null ? term.getProductOrFractionList() : null;
            if (pOFL == null)
            {
                return term;
            }

            // Divisionen von Nennern in pOFL entfernen (die pofs in pOFL aufsplitten):
            if (!extendPOFL(pOFL, ref term.negative))
            {
                // Nothing was nested, so the term is returned as it came with its factor list
                // untouched.
                return term;
            }

            // By now extendPOFL has flattened pOFL in place and updated term.negative by
            // reference; both products start at the neutral string 1 and every flat entry
            // multiplies into either the numerator or the denominator.
            MCPlbSumOperand sum = new MCPlbSumOperand();
            sum.numerator = "1";
            sum.denominator = "1";
            foreach (MCPlbSumOperand pof0 in pOFL)
            {
                if (pof0.hasNumerator())
                {
                    MCExpression.doOperation(out sum.numerator, MCExpression.MCExprSymbolicOp.MCOP_MUL, sum.numerator, pof0.numerator);
                }
                else if (pof0.hasDenominator())
                {
                    MCExpression.doOperation(out sum.denominator, MCExpression.MCExprSymbolicOp.MCOP_MUL, sum.denominator, pof0.denominator);
                }
                else
                {
                    // An entry with neither a numerator nor a denominator cannot be placed, so the
                    // whole list is reported, shortened to 128 characters.
                    throw new Exception("Dateninkonsistenz im Term [" +
                        MCExpression.limitedOnEPSL(MCPlbSumDetailOperand.reAssemble(pOFL), 128) + "]");
                }
            }
            // A denominator product equal to one yields a product term; the denominator entries
            // are removed first because a product throws on them when it is made plausible.
            if (MCExpression.isNumberOne(sum.denominator))
            {
                pOFL.RemoveAll(x => x.hasDenominator());
                mcTerm = new MCPlausibilityTermProduct(this, sum, pOFL);
                mcTerm.negative = term.negative;
            }
            else if (String.Compare(sum.denominator, "-1") == 0)
            {
                // A denominator that is exactly the string -1 also gives a product, with the sign
                // flipped instead of a division by -1; any other denominator string leads to a
                // fraction.
                pOFL.RemoveAll(x => x.hasDenominator());
                mcTerm = new MCPlausibilityTermProduct(this, sum, pOFL);
                mcTerm.negative = !term.negative;
            }
            else
            {
                // Here the list keeps both numerator and denominator entries, and the fraction
                // stores the combined products as num and den.
                mcTerm = new MCPlausibilityTermFraction(this, sum, pOFL);
                mcTerm.negative = term.negative;
            }
            return mcTerm;
        }   // public MCPlausibilityTerm unifyProductOrFractionTerm(MCPlausibilityTerm term) { ......

        /// <summary>
        /// Base of all term kinds produced by getTermTypeData; each kind reports its type and
        /// yields an MCPlbResult through makePlausible.
        /// </summary>
        public abstract class MCPlausibilityTerm
        {
            /// <summary>
            /// Back reference to the MCExpressionPlausibility that created the term; derived
            /// classes use it to classify their factors and hand it to the reducing operands.
            /// </summary>
            protected MCExpressionPlausibility T;
            /// <summary>
            /// Sign kept apart from the expression strings; it is combined by XOR when factors
            /// multiply and written as a leading minus only at the very end.
            /// </summary>
            public bool negative;

            /// <summary>
            /// zu allen möglichen Termstrukturen wird hier ein Plausibilitätsergebnis ermittelt
            /// </summary>
            /// <returns></returns>
            public abstract MCPlbResult makePlausible();
            public abstract MCPlausibilityTermType getTermType();
            /// <summary>
            /// The default finds nothing: it sets mcPlbProduct to null, and the null-conditional
            /// chain makes the comparison false.
            /// </summary>
            public virtual bool searchForTrigProducts(out MCPlbProduct mcPlbProduct)
            {
                mcPlbProduct = null;
                return mcPlbProduct?.trgElementList?.Count > 0;
            }

            /// <summary>
            /// Returns null for term kinds without a factor list; extendPOFL and
            /// unifyProductOrFractionTerm rely on that to recognise products and fractions.
            /// </summary>
            public virtual List<MCPlbSumOperand> getProductOrFractionList()
            {
                return null;
            }
        }   // public abstract class MCPlausibilityTerm { ......

        /// <summary>
        /// A product of factors without any denominator, created by unifyProductOrFractionTerm and
        /// getTermTypeData.
        /// </summary>
        public class MCPlausibilityTermProduct : MCPlausibilityTerm
        {
            /// <summary>
            /// Numerator string of the product as handed in; the single factors are kept in
            /// productOrFractionList.
            /// </summary>
            public string num;
            public List<MCPlbSumOperand> productOrFractionList;
            /// <summary>
            /// Upper bound on the rounds of trigonometric merging in makePlausible, so the loop
            /// ends even if the checks keep reporting changes.
            /// </summary>
            private const int Const_maxTrigLoops = 100;

            public MCPlausibilityTermProduct(MCExpressionPlausibility mcTEP,
                                             MCPlbSumOperand sum,
                                             List<MCPlbSumOperand> pOFList)
            {
                num = sum.numerator;
                productOrFractionList = pOFList;
                negative = false;
                T = mcTEP;
            }

            public override bool searchForTrigProducts(out MCPlbProduct mcPlbProduct)
            {
                // Wraps the product string with its sign in an MCPlbMultipliers object and
                // separates its trigonometric elements; returns true when at least one was found,
                // and the object is passed out in either case.
                mcPlbProduct = new MCPlbMultipliers(T, new MCPlbResult(num, negative));
                mcPlbProduct.separateForTrig();
                return mcPlbProduct?.trgElementList?.Count > 0;
            }


            /// <summary>
            /// Setzt die Globalbruchstriche des Produktes.
            /// </summary>
            public override MCPlbResult makePlausible()
            {
                // Pure numbers are multiplied into this scalar instead of staying factors, so they
                // appear once in front of the result.
                MCScalar globalSc = new MCScalar(1d);
                MCPlbResult plbRes;
                // The result starts as the neutral string 1 with the product's own sign; each
                // factor's sign is XORed into it.
                MCPlbResult plausibleSum = new MCPlbResult("1", negative);
                MCPlausibilityTerm op;
                MCPlbReducingOperand plbRedOpDen = new MCPlbReducingOperand(T);
                foreach (MCPlbSumOperand pof in productOrFractionList)
                {
                    if (pof.hasDenominator())
                    {
                        // A product must hold no denominator entries; unifyProductOrFractionTerm
                        // removes them before it builds a product.
                        throw new Exception("Unerwarteter Nenner [" + pof.getOperand() + "] in Produkt aufgetreten!");
                    }
                    // Each factor is classified again and simplified on its own before it joins
                    // the product.
                    op = T.getTermTypeData(pof.numerator);
                    plbRes = op.makePlausible();
                    if (op.getTermType() == MCPlausibilityTermType.NUMBER)
                    {
                        // Only NUMBER terms are cast here; e.g. factors 2, x and 3 leave globalSc
                        // at 6 and only x in plbRedOpDen.
                        globalSc.d_value *= ((MCPlausibilityTermNumber)op).x;
                        plausibleSum.negative ^= op.negative;
                    }
                    else
                    {
                        plbRedOpDen.Add(plbRes);
                        plausibleSum.negative ^= plbRes.negative;
                    }
                }
                // Both separations must run before the loop, since rearrangeTrigOperands and the
                // checks work on the trigElementList they fill.
                plbRedOpDen.separateForSumExp();
                plbRedOpDen.separateForTrig();
                // Each round moves factors with negative real exponents into a fresh temporary
                // denominator, lets trigCheck work on each side and crossTrigCheck across both,
                // then folds the denominator back with negated exponents. It stops when the three
                // checks together report no change or after Const_maxTrigLoops rounds.
                int loopCount = 0;
                int nrOfTrigChanges;
                do
                {
                    MCPlbReducingOperand mcPlbRedOpDen;
                    _ = rearrangeTrigOperands(T, plbRedOpDen, out mcPlbRedOpDen);
                    nrOfTrigChanges = trigCheck(T, plbRedOpDen);
                    nrOfTrigChanges += trigCheck(T, mcPlbRedOpDen);
                    nrOfTrigChanges += crossTrigCheck(T, plbRedOpDen, mcPlbRedOpDen);
                    moveDenTrigOperandsToNum(T, plbRedOpDen, mcPlbRedOpDen);
                    if (nrOfTrigChanges <= 0) break;
                } while (++loopCount < Const_maxTrigLoops);
                // Once merging ends, trigonometric elements turn back into ordinary factors, like
                // factors are combined, and rearrange splits the list into one numerator and one
                // denominator.
                plbRedOpDen.switchBackTrigElements();
                plbRedOpDen.uniteMultipliers();
                MCPlbSumOperand pSum = plbRedOpDen.rearrange();
                // The result is the number scalar times the rearranged numerator, then divided by
                // the rearranged denominator; e.g. scalar 6 with parts x and y gives the
                // doOperation string for 6·x/y.
                MCExpression.doOperation(out plausibleSum.str, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                                         globalSc.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false),
                                         pSum.numerator);
                MCExpression.doOperation(out plausibleSum.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, plausibleSum.str, pSum.denominator);
                // A sign gathered on the reducing operand during merging is folded in last.
                plausibleSum.negative ^= plbRedOpDen.negative;
                return plausibleSum;
            }

            /// <summary>
            /// aus negativen Exponentenanteilen mit Quadraten duch Funktionen ersetzen (am Nenner):
            /// </summary>
            /// <param name="mcEP"></param>
            /// <param name="mcRedOpNum"></param>
            /// <returns></returns>
            private static int rearrangeTrigOperands(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOpNum, out MCPlbReducingOperand mcRedOpDen)
            {
                // Starts an empty denominator operand and delegates to the fraction's version,
                // which moves each trigonometric element of mcRedOpNum with a negative real
                // exponent into it with the exponent negated; the caller keeps the new operand
                // only for one loop round.
                mcRedOpDen = new MCPlbReducingOperand(mcEP);
                return MCPlausibilityTermFraction.rearrangeTrigOperands(mcEP, mcRedOpNum, mcRedOpDen);
            }

            /// <summary>
            /// Prüft, ob etwas zufassen ist, wenn Trig-Ausdrücke mit gleichen Exponenten miteinander kombiniert werden können.
            /// Im Falle des Produktes reicht diesmal der SubNum.
            /// </summary>
            /// <param name="mcEP"></param>
            /// <param name="mcRedOp"></param>
            /// <returns></returns>
            private static int trigCheck(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOp)
            {
                // Uses the same check as the fraction; the product applies it to each of its two
                // temporary sides.
                return MCPlausibilityTermFraction.trigCheck(mcEP, mcRedOp);
            }


            /// <summary>
            /// Prüft ob Bzgl. der Trigonometrischen Ausdrücke etwas zufassen ist.
            /// Wird eine Zusammenfassung gefunden, muss allerdings ein weitere Prüfung auf Zusammenfassung stattfinden.
            /// </summary>
            /// <param name="mcEP"></param>
            /// <param name="mcRedOpNum"></param>
            /// <param name="mcRedOpDen"></param>
            /// <returns></returns>
            private static int crossTrigCheck(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOpNum, MCPlbReducingOperand mcRedOpDen)
            {
                // Uses the fraction's check across numerator and denominator elements; its count
                // decides, together with trigCheck, whether another round runs.
                return MCPlausibilityTermFraction.crossTrigCheck(mcEP, mcRedOpNum, mcRedOpDen);
            }

            /// <summary>
            /// Trig-Operanden am Nenner werden mit negiertem Exponenten am Zähler dargestellt:
            /// </summary>
            /// <param name="mcEP"></param>
            /// <param name="mcRedOpNum"></param>
            /// <param name="mcRedOpDen"></param>
            /// <returns></returns>
            private static int moveDenTrigOperandsToNum(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOpNum, MCPlbReducingOperand mcRedOpDen)
            {
                // Folds the temporary denominator back into the numerator: each denominator
                // trigonometric element gets its exponent negated and is appended to the numerator
                // list, e.g. exponent 2 comes back as -2. Returns the number of moved elements.
                int changeCt = 0;
                MCExpressionEval cm = new MCExpressionEval(mcEP);
                for (int i = 0; i < mcRedOpDen.trgElementList.Count; i++)
                {
                    MCTrgElement trgEl = mcRedOpDen.trgElementList[i];
                    doOperation(out trgEl.exponent, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, trgEl.exponent, null);
                    mcRedOpNum.trgElementList.Add(trgEl);
                    changeCt++;
                }
                // The denominator's sign moves to the numerator and the denominator is reset, so
                // the next round starts from an empty denominator.
                mcRedOpNum.negative ^= mcRedOpDen.negative;
                mcRedOpDen.trgElementList.Clear();
                mcRedOpDen.negative = false;
                // With its trigonometric elements gone, the denominator is reassembled; unless
                // that string is exactly 1, it is added to the numerator as its reciprocal 1/str.
                mcRedOpDen.reAssemble();
                if (String.Compare(mcRedOpDen.str, "1") != 0)
                {
                    string str;
                    doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", mcRedOpDen.str);
                    mcRedOpNum.Add(new MCPlbResult(str, mcRedOpDen.negative));
                }
                return changeCt;
            }

            public override List<MCPlbSumOperand> getProductOrFractionList()
            {
                return productOrFractionList;
            }

            public override MCPlausibilityTermType getTermType()
            {
                return MCPlausibilityTermType.PRODUCT;
            }
        }   // public class MCPlausibilityTermProduct { ......
        public partial class MCPlausibilityTermFraction : MCPlausibilityTerm
        {
            /// <summary>
            /// Numerator and denominator strings as handed in; the single factors are in
            /// productOrFractionList, each holding either a numerator or a denominator.
            /// </summary>
            public string num;
            public string den;
            public List<MCPlbSumOperand> productOrFractionList;
            /// <summary>
            /// Upper bound on the merging rounds in makePlausible.
            /// </summary>
            public const int Const_maxTrigLoops = 100;
            private const double Const_MaxTrigChangesALoop = 5000d;

            public MCPlausibilityTermFraction(MCExpressionPlausibility mcTEP,
                                              MCPlbSumOperand sum,
                                              List<MCPlbSumOperand> pOFList)
            {
                num = sum.numerator;
                den = sum.denominator;
                productOrFractionList = pOFList;
                negative = false;
                T = mcTEP;
            }

            public override bool searchForTrigProducts(out MCPlbProduct mcPlbProduct)
            {
                // The trigonometric search runs on num divided by den as one string, keeping the
                // term's sign.
                MCExpression.doOperation(out string numden, MCExpression.MCExprSymbolicOp.MCOP_DIV, num, den);
                mcPlbProduct = new MCPlbMultipliers(T, new MCPlbResult(numden, negative));
                mcPlbProduct.separateForTrig();
                return mcPlbProduct?.trgElementList?.Count > 0;
            }

            /// <summary>
            /// Trigonometrische Funktionen am Nenner in reine Zähler umwandeln.
            /// </summary>
            public override MCPlbResult makePlausible()
            {
                MCPlausibilityTerm op;
                // Numerator and denominator are collected apart: the numerator side starts with
                // the term's sign, the denominator side as positive, and sum receives the final
                // quotient.
                MCPlbResult numSum = new MCPlbResult("1", negative);
                MCPlbResult denSum = new MCPlbResult("1", false);
                MCPlbResult sum = new MCPlbResult();
                MCPlbReducingOperand plbRedOpNum = new MCPlbReducingOperand(T);
                MCPlbReducingOperand plbRedOpDen = new MCPlbReducingOperand(T);
                // Pure numbers on each side multiply into their own scalar, e.g. 2·x/(4·y) gives 2
                // and 4, which are kept apart and not reduced against each other here.
                MCScalar globalNumSc = new MCScalar(1d), globalDenSc= new MCScalar(1d);

                // Zähler in Multiplikationsliste einbringen:
                foreach (MCPlbSumOperand pof in productOrFractionList)
                {
                    // Entries without a denominator count as numerator factors.
                    if (!pof.hasDenominator())
                    {
                        op = T.getTermTypeData(pof.numerator);
                        MCPlbResult preRes = op.makePlausible();
                        if (op.getTermType() == MCPlausibilityTermType.NUMBER)
                        {
                            globalNumSc.d_value *= ((MCPlausibilityTermNumber)op).x;
                            numSum.negative ^= op.negative;
                        }
                        else
                        {
                            plbRedOpNum.Add(preRes);
                            numSum.negative ^= preRes.negative;
                        }
                    }
                }
                // Nenner in Multiplikationsliste einbringen:
                foreach (MCPlbSumOperand pof in productOrFractionList)
                {
                    // Entries without a numerator count as denominator factors and are classified
                    // and simplified the same way.
                    if (!pof.hasNumerator())
                    {
                        op = T.getTermTypeData(pof.denominator);
                        MCPlbResult preRes = op.makePlausible();
                        if (op.getTermType() == MCPlausibilityTermType.NUMBER)
                        {
                            globalDenSc.d_value *=  ((MCPlausibilityTermNumber)op).x;
                            denSum.negative ^= op.negative;
                        }
                        else
                        {
                            plbRedOpDen.Add(preRes);
                            denSum.negative ^= preRes.negative;
                        }
                    }
                }
                // Both sides are separated before the loop so the trigonometric steps find their
                // element lists filled.
                plbRedOpNum.separateForSumExp();
                plbRedOpDen.separateForSumExp();

                plbRedOpNum.separateForTrig();
                plbRedOpDen.separateForTrig();
                // Each round first moves trigonometric elements with negative real exponents to
                // the opposite side, then merges on each side and across both. It ends when no
                // check reports a change or after Const_maxTrigLoops rounds; moves made by
                // rearrangeTrigOperands alone do not keep it running.
                int loopCount = 0;
                int nrOfTrigChanges;
                do
                {
                    _ = rearrangeTrigOperands(T, plbRedOpNum, plbRedOpDen);
                    nrOfTrigChanges = trigCheck(T, plbRedOpNum);
                    nrOfTrigChanges += trigCheck(T, plbRedOpDen);
                    nrOfTrigChanges += crossTrigCheck(T, plbRedOpNum, plbRedOpDen);
                    if (nrOfTrigChanges <= 0) break;
                } while (++loopCount < Const_maxTrigLoops);
                // After merging, both sides turn trigonometric elements back into factors and
                // combine like factors, and factors common to both sides are cancelled before
                // rearrange splits each side.
                plbRedOpNum.switchBackTrigElements();
                plbRedOpDen.switchBackTrigElements();
                plbRedOpNum.uniteMultipliers();
                plbRedOpDen.uniteMultipliers();
                plbRedOpNum.reduceCommonMultipliers(plbRedOpDen);
                MCPlbSumOperand numSOp = plbRedOpNum.rearrange(),
                                denSOp = plbRedOpDen.rearrange();

                // Each rearranged side is itself a quotient, so they are cross-multiplied:
                // (a/b)/(c/d) becomes (a·d)/(c·b), with a and b from numSOp and c and d from
                // denSOp.
                MCExpression.doOperation(out numSum.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, numSOp.numerator, denSOp.denominator);
                MCExpression.doOperation(out denSum.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, denSOp.numerator, numSOp.denominator);
                // Each scalar goes in front of its own side, e.g. 2·x over 4·y, without cancelling
                // the numbers.
                MCExpression.doOperation(out numSum.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, 
                                         globalNumSc.getValueAsReadableString(MCOptions.MCPrecision.HIGH,false),
                                         numSum.str);
                MCExpression.doOperation(out denSum.str, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                                         globalDenSc.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false),
                                         denSum.str);
                MCExpression.doOperation(out sum.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, numSum.str, denSum.str);
                // The signs gathered on the reducing operands are folded into each side; the
                // quotient is negative when exactly one side is.
                numSum.negative ^= plbRedOpNum.negative;
                denSum.negative ^= plbRedOpDen.negative;
                sum.negative = numSum.negative ^ denSum.negative;
                try
                {
                    // If getEqualWithFactor reports both sides equal up to a factor, the quotient
                    // is replaced by its numStr output divided by its factor output; any exception
                    // there is swallowed so sum keeps the plain quotient.
                    if (T.getEqualWithFactor(numSum.str, denSum.str, out string numStr, out _, out string fctStr, true))
                    {
                        MCExpression.doOperation(out sum.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, numStr, fctStr);
                    }
                }
                catch { }
                return sum;
            }

            /// <summary>
            /// Negative Exponenten an Trigonometrischen Funktoinen werden als Kehrwert an die Multiplikationsliste am Nenner angehängt.
            /// </summary>
            /// <param name="mcEP"></param>
            /// <param name="mcRedOpNum"></param>
            /// <param name="mcRedOpDen"></param>
            public static int rearrangeTrigOperands(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOpNum, MCPlbReducingOperand mcRedOpDen)
            {
                // Two passes: the first moves elements from mcRedOpNum to mcRedOpDen, the second
                // from mcRedOpDen to mcRedOpNum. Each exponent is evaluated numerically; an
                // element with a negative real exponent gets it negated symbolically and changes
                // side, e.g. exponent -2 in the numerator becomes 2 in the denominator. Returns
                // the number of moves.
                int ct = 0;
                MCExpressionEval cm = new MCExpressionEval(mcEP);
                for (int j = 0; j < 2; j++)
                {
                    MCPlbReducingOperand mcOperNum = j == 0 ? mcRedOpNum : mcRedOpDen;
                    MCPlbReducingOperand mcOperDen = j == 0 ? mcRedOpDen : mcRedOpNum;
                    for (int i = 0; i < mcOperNum.trgElementList.Count; i++)
                    {
                        MCTrgElement trgEl = mcOperNum.trgElementList[i];
                        // Evaluation must give a scalar; any other exponent throws, quoted up to
                        // 64 characters.
                        MCSymTab mySym = cm.eval(trgEl.exponent, 0);
                        if (!mySym.isScalar())
                        {
                            throw new Exception("Der " + trgEl.fct.name + "()-Exponent [" + limitedOnEPSL(trgEl.exponent, 64) + "] ist kein Skalar!");

                        }
                        // A scalar that is not real stays where it is; elements moved in the first
                        // pass already carry the negated exponent, so the second pass does not
                        // send them back.
                        if (mySym.isRealScalar() && mySym.mcScalar.d_value < 0d)
                        {
                            doOperation(out trgEl.exponent, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, trgEl.exponent, null);
                            mcOperDen.trgElementList.Add(trgEl);
                            // i steps back so the element that moved into the freed index is not
                            // skipped.
                            mcOperNum.trgElementList.RemoveAt(i--);
                            ct++;
                        }
                    }
                }
                return ct;
            }
        }   // public class MCPlausibilityTermFraction { ......

        /// <summary>
        /// Overwrites each element of A with its checked string; the element's HIGH precision
        /// string passes through prepareForProcessing first.
        /// </summary>
        public void checkPlausibility(MCMat A)
        {
            for (int i = 0; i < A.rows; i++)
            {
                for (int k = 0; k < A.columns; k++)
                {
                    A.m[i, k].str_value = checkPlausibility(
                        MCExpression.prepareForProcessing(A.m[i,k].getStringValue(MCOptions.MCPrecision.HIGH)));
                }
            }
        }

        /// <summary>
        /// In der Rechnung soll sehr genau nachgerechnet werden.
        /// Hier setzen die Prüfungen mit einer Reduktion an.
        /// Bruchstücke z.B., die zusammenzufassen sind im Bruch (Plausibilitätsprüfung bzw. Zusammenfassungsvorschläge + Erläuterungen)
        /// etc. Im Plausibilitätsprüfents-Punkt werden von diesem Ansatz aus einfache, schnelle Auswertungsroutinen neu angestoßen.
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public string checkPlausibility(string f)
        {
            // The sign is applied only here as a leading minus, because makePlausible returns it
            // as a separate flag.
            MCPlbResult plbRes = getTermTypeData(f).makePlausible();
            if (plbRes.negative)
            {
                MCExpression.doOperation(out plbRes.str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, plbRes.str, null);
            }
            return plbRes.str;
        }

        /// <summary>
        /// Classifies str by splitting it into partial expressions from left to right. A single
        /// part is stripped of signs and outer parentheses and matched against the symbol tables;
        /// several parts become a product, fraction or sum. Throws for every input it cannot
        /// classify, including an empty string.
        /// </summary>
        public MCPlausibilityTerm getTermTypeData(string str)
        {
            // Checked on every call, recursive ones included, so a cancelled task stops deep
            // classification.
            MCTask.throwIfCancellationRequested();
            string subStrToCheck;
            int position = 0, subStrNumber = 0;
            List<MCPlbSumDetailOperand> pdOList = null;
            // Holds the current summand: its numerator and denominator strings plus the list of
            // single factors.
            MCPlbSumDetailOperand productOrFraction = new MCPlbSumDetailOperand();
            MCPlausibilityTerm mcPlausibilityTerm = null;
            bool termIsNegative = false;

            // Fall 1:  "x+(a/(b+c))  :
            while (position < str.Length)
            {
                // Each part after the first is expected to begin with its operator sign, which the
                // branches below read.
                subStrToCheck = MCExpression.determineNextPartialExpression(str.Substring(position));
                if (subStrToCheck == null)
                {
                    throw new Exception("Unerwarteter Teilausdruck in Plausiblity-Term-Ermittlungsroutine!:\r\n"
                         + MCExpression.limitedOnEPSL(str, 64));
                }
                // Counts all parts; only a count of 1 leads to symbol recognition below.
                subStrNumber++;

                // The first part opens the first summand, sign included.
                if (!productOrFraction.hasNumerator())  // erster Term:
                {
                    productOrFraction.numerator = subStrToCheck;

                    // Alles der pofl-productOrFractionList hinzufügen:
                    productOrFraction.productOrFractionList.Add(new MCPlbSumOperand(subStrToCheck, String.Empty));
                }
                else if (subStrToCheck[0] == '+' || subStrToCheck[0] == '-')
                {
                    // A part with a leading + or - closes the current summand into pdOList and
                    // opens a new one; a - stays in the new numerator, a + is dropped.
                    if (pdOList == null)
                    {
                        pdOList = new List<MCPlbSumDetailOperand>();
                    }
                    pdOList.Add(productOrFraction);
                    productOrFraction = new MCPlbSumDetailOperand();
                    productOrFraction.numerator = subStrToCheck[0] == '-' ? subStrToCheck : subStrToCheck.Substring(1);

                    productOrFraction.productOrFractionList.Add(new MCPlbSumOperand(productOrFraction.numerator, String.Empty));
                }
                else if (subStrToCheck[0] == '*')
                {
                    // A * part is appended to the numerator string with its sign but entered into
                    // the factor list without it.
                    productOrFraction.numerator += subStrToCheck;

                    productOrFraction.productOrFractionList.Add(new MCPlbSumOperand(subStrToCheck.Substring(1), String.Empty));
                }
                else if (subStrToCheck[0] == '/')
                {
                    // Denominator parts are joined with *, e.g. "/b" then "/c" give denominator
                    // "b*c", and each is also entered as a denominator-only factor.
                    if (!productOrFraction.hasDenominator())
                    {
                        productOrFraction.denominator = subStrToCheck.Substring(1);
                    }
                    else
                    {
                        productOrFraction.denominator += ("*" + subStrToCheck.Substring(1));
                    }
                    productOrFraction.productOrFractionList.Add(new MCPlbSumOperand(String.Empty, subStrToCheck.Substring(1)));
                }
                else
                {
                    throw new Exception("Unerwartete Zeichenkette [" + subStrToCheck + "] in Plausibilitätsberechnung!:\r\n"
                        + MCExpression.limitedOnEPSL(str, 64));
                }
                // Parts follow each other directly, so the position advances by the whole part
                // length.
                position += subStrToCheck.Length;
            }   // while(position < f.Length) { ......
            // A single part is a signed or parenthesised atom; signs and parentheses are peeled
            // off until a name or number remains.
            if (subStrNumber == 1)  // kein "+" oder "-" in str_value:
            {
                string numString = productOrFraction.numerator;
                while (numString[0] == '-' || numString[0] == '+' || numString[0] == '(')
                {
                    if (numString[0] == '(')
                    {
                        // The closing character is checked before the bracket analysis, and ']' is
                        // allowed because an index may follow the parenthesis.
                        if (numString[numString.Length - 1] != ')' && numString[numString.Length - 1] != ']')
                        {
                            throw new Exception("Schließende Klammer unvollständig gesetzt in Plausibilitätsberechnung:\r\n[" + numString + "] !");
                        }
                        string roundInnerExpr = MCExpression.determineInnerRoundBrackets2(numString, out int openClosed);
                        if (roundInnerExpr == null)
                        {
                            throw new Exception("Runde Klammern unvollständig gesetzt in Plausibilitätsberechnung:\r\n[" + numString + "] !");
                        }
                        // The inner expression plus 2·openClosed bracket characters is compared
                        // with the total length; when shorter, text follows the parenthesis and
                        // must be a matrix index.
                        if (roundInnerExpr.Length + 2 * openClosed < numString.Length)
                        {   // nach der runden Klammer wird vermutlich noch ein Matrixelement bezeichnet:
                            string matrInnerExpr = MCExpression.determineInnerMatrixBrackets(
                                                                   numString.Substring(roundInnerExpr.Length + 2 * openClosed));
                            if(matrInnerExpr == null)
                            {
                                throw new Exception("Erwartete Klammern eines Matrixelements unvollständig gesetzt in Plausibilitätsberechnung:\r\n["
                                    + numString + "] !");
                            }
                            // Parenthesis, index and its two brackets must use up the whole
                            // string; then a matrix element of the parenthesised expression is
                            // built without a symbol entry.
                            if (numString.Length != roundInnerExpr.Length + 2 * openClosed + matrInnerExpr.Length + 2)
                            {
                                throw new Exception("Unvollständiger Ausdruck in Plausibilitätsberechnung:\r\n[" + numString + "] !");
                            }
                            mcPlausibilityTerm = new MCPlausibilityTermMatrixElement(this, null, roundInnerExpr, "["
                                          + matrInnerExpr + "]", termIsNegative);
                            return mcPlausibilityTerm;
                        }
                        else
                        {
                            // A parenthesis around the whole string is classified again from
                            // inside, and the sign collected so far flips the result's sign.
                            mcPlausibilityTerm = getTermTypeData(roundInnerExpr);
                            if (termIsNegative)
                            {
                                mcPlausibilityTerm.negative = !mcPlausibilityTerm.negative;
                            }
                            return mcPlausibilityTerm;
                        }
                    }
                    if (numString[0] == '-' || numString[0] == '+')
                    {
                        // isNegative yields the sign and the string without it; the loop then
                        // looks at the next leading character.
                        termIsNegative = MCExpression.isNegative(numString, out numString);
                    }
                }   // while(numString[0] == '-' || numString[0] == '+' || numString[0] == '('){ ......

                // The leading name or number decides the term kind; each case checks that the rest
                // of the string fits that kind.
                Match matchResult = MCExpression.rxSymbolOrNumberAtStart.Match(numString);
                if (matchResult.Success)
                {
                    MCPlbSymTab mySymTab = plausibilitySymLook(matchResult.Value);
                    if (mySymTab == null)
                    {
                        throw new Exception("Unbekanntes Symbol [" + matchResult.Value + "] in Plausibilitätsberechnung!:\r\n"
                            + MCExpression.limitedOnEPSL(str, 64));
                    }
                    switch (mySymTab.plbId)
                    {
                        case MCPlbSymTab.MCPlbExprId.MCConst:
                            {
                                // A constant must fill the whole string, otherwise it throws; the
                                // same holds for a number below.
                                if (numString.Length != matchResult.Length)
                                {
                                    throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Konstante erkannt:\r\n["
                                        + MCExpression.limitedOnEPSL(numString, 64) + "]");
                                }
                                mcPlausibilityTerm = new MCPlausibilityTermConstant(this, numString, termIsNegative);
                                break;
                            }

                        case MCPlbSymTab.MCPlbExprId.MCNumber:
                            {
                                if (numString.Length != matchResult.Length)
                                {
                                    throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Zahl erkannt:\r\n["
                                        + MCExpression.limitedOnEPSL(numString, 64) + "]");
                                }
                                mcPlausibilityTerm = new MCPlausibilityTermNumber(this, numString, termIsNegative);
                                break;
                            }

                        case MCPlbSymTab.MCPlbExprId.MCFct3:
                        case MCPlbSymTab.MCPlbExprId.MCFct2:
                        case MCPlbSymTab.MCPlbExprId.MCFct1:
                            {
                                // For built-in functions any rest must open with '(' and end with
                                // ')' or ']'.
                                if (numString.Length != matchResult.Length)
                                {   // es gibt noch eine (Klammer) nach dem String:
                                    if (numString[matchResult.Length] != '(' ||
                                        numString[numString.Length - 1] != ')' && numString[numString.Length - 1] != ']')
                                    {   // die nachstehende Klammer hat nicht zur Funktion gepasst:
                                        throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Funktion erkannt:\r\n["
                                            + MCExpression.limitedOnEPSL(numString, 64) + "]");
                                    }
                                }
                                // A rest ending in ']' gives a matrix element unless the function
                                // isBorderableFunction; otherwise the rest becomes the function
                                // argument, empty when the name stands alone.
                                if (numString.Length != matchResult.Length && numString[numString.Length - 1] == ']' && !mySymTab.isBorderableFunction())
                                {
                                    mcPlausibilityTerm = new MCPlausibilityTermMatrixElement(this, mySymTab, numString.Substring(0, matchResult.Length),
                                        numString.Substring(matchResult.Length), termIsNegative);
                                }
                                else
                                {
                                    mcPlausibilityTerm = new MCPlausibilityTermFunction(this, mySymTab, numString.Substring(matchResult.Length), termIsNegative);
                                }
                                break;
                            }

                        case MCPlbSymTab.MCPlbExprId.MCFctUser:
                            {
                                // For user functions any rest must be an index in square brackets,
                                // which gives a matrix element; the bare name gives the user
                                // function term.
                                if (numString.Length != matchResult.Length)
                                {   // es gibt noch eine nach dem Funktionsnamennamen [Index, Range etc]
                                    if (numString[matchResult.Length] != '[' || numString[numString.Length - 1] != ']')
                                    {   // die nachstehende Bereichsauswahl hat nicht zur Funktion gepasst:
                                        throw new Exception(
                                            "Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Anwender-Funktion erkannt:\r\n["
                                              + MCExpression.limitedOnEPSL(numString, 64) + "]");
                                    }
                                }
                                if (numString.Length != matchResult.Length)
                                {
                                    mcPlausibilityTerm = new MCPlausibilityTermMatrixElement(this, mySymTab, numString.Substring(0, matchResult.Length),
                                        numString.Substring(matchResult.Length), termIsNegative);
                                }
                                else
                                {
                                    mcPlausibilityTerm = new MCPlausibilityTermUserFunction(this, mySymTab, termIsNegative);
                                }
                                break;
                            }

                        case MCPlbSymTab.MCPlbExprId.MCMatrix:
                            {
                                // Matrices follow the same rule: only a bracketed index may follow
                                // the name, and without one the whole matrix term is built.
                                if (numString.Length != matchResult.Length)
                                {   // es gibt noch eine nach dem Matrixnamen [Index, Range etc]
                                    if (numString[matchResult.Length] != '[' || numString[numString.Length - 1] != ']')
                                    {   // die nachstehende Bereichsauswahl hat nicht zur Matrix gepasst:
                                        throw new Exception(
                                            "Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Matrix erkannt:\r\n["
                                              + MCExpression.limitedOnEPSL(numString, 64) + "]");
                                    }
                                }
                                if (numString.Length != matchResult.Length)
                                {
                                    mcPlausibilityTerm = new MCPlausibilityTermMatrixElement(this, mySymTab, numString.Substring(0, matchResult.Length),
                                        numString.Substring(matchResult.Length), termIsNegative);
                                }
                                else
                                {
                                    mcPlausibilityTerm = new MCPlausibilityTermMatrix(this, mySymTab, termIsNegative);
                                }
                                break;
                            }

                        default:
                            {   // sollte so sicher nicht eintreffen!
                                throw new Exception("Unerwartetes Symbol [" + numString + "] in Plausibilitätsberechnung!:\r\n"
                                    + MCExpression.limitedOnEPSL(str, 64));
                            }
                    }   // switch(mySymTab.plbId){ ......
                }
                else    // nicht numberOfMatches.Success:
                {   // wenn kein Symbol erkannt wird, weitersuchen in Konstanten und user - Funktionen: (dauert zu lange !):
                    throw new Exception("Kein gültiges Symbol [" + numString + "] in Plausibilitätsberechnung!:\r\n"
                        + MCExpression.limitedOnEPSL(str, 64));
                }
            }
            else if (subStrNumber > 1)  // es gibt wohl min. eine Summe:
            {
                // Without any + or - part, the single summand becomes a fraction when it collected
                // a denominator and a product otherwise; e.g. "a*b/c" gives a fraction.
                if(pdOList == null)
                {
                    if(productOrFraction.hasDenominator())
                    {
                        mcPlausibilityTerm = new MCPlausibilityTermFraction(this, productOrFraction, productOrFraction.productOrFractionList);
                    } else
                    {
                        mcPlausibilityTerm = new MCPlausibilityTermProduct(this, productOrFraction, productOrFraction.productOrFractionList);
                    }
                } else
                {
                    // The last open summand is not in pdOList yet, so it is added before the sum
                    // term is built.
                    if (productOrFraction.hasNumerator()) pdOList.Add(productOrFraction);
                    mcPlausibilityTerm = new MCPlausibilityTermSum(this, pdOList);
                }
            }
            // Still null only when str was empty, since every other path either assigns a term or
            // throws.
            if (mcPlausibilityTerm == null)
            {
                throw new Exception("Term str=[" + MCExpression.limitedOnEPSL(str, 64) +
                    "] konnte in der Plausibilitätsprüfung nicht erkannt werden!");
            }
            return mcPlausibilityTerm;
        }   // public MCPlausibilityTerm getTermTypeData(string f) { ......

        /// <summary>
        /// Linear search of the application table by exact name, returning the first entry with
        /// that name or null.
        /// </summary>
        public static MCPlbSymTab isPlausibilityApplicationSymbol(string str)
        {
            for (int i = 0; i < mcPlbSymTabStartArray.Length; i++)
            {
                if (String.Compare(mcPlbSymTabStartArray[i].name, str) == 0)
                {
                    return mcPlbSymTabStartArray[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Same search keyed by trigonometric function, returning the first entry whose
        /// mcTrigFunction equals mcTrigFct, or null.
        /// </summary>
        public static MCPlbSymTab isPlausibilityApplicationSymbol(MCSymTab.MCTrigFct mcTrigFct)
        {
            for (int i = 0; i < mcPlbSymTabStartArray.Length; i++)
            {
                if (mcPlbSymTabStartArray[i].mcTrigFunction == mcTrigFct) return mcPlbSymTabStartArray[i];
            }
            return null;
        }
        /// <summary>
        /// Resolves a leading token. One starting with a digit becomes a new number entry if
        /// rxNumberAtStart matches, otherwise null. Other names are looked up in mcSymTabList,
        /// where scalars map to constants, matrices to matrices and user functions to user
        /// functions, with the symbol data copied over; a listed name of any other kind returns
        /// null.
        /// </summary>
        private MCPlbSymTab plausibilitySymLook(string str)
        {
            MCPlbSymTab psymTab = null;
            MCSymTab symTab;
            bool searchIsFirstInApplicationList = false;
            if (str == null || str.Length == 0) return null;
            if (Char.IsDigit(str[0]))   // Zahl:
            {   // Zahl ist immer an erster Stelle einer Zeichenkette
                Match zahl = MCExpression.rxNumberAtStart.Match(str);
                if (zahl.Success)
                {
                    psymTab = new MCPlbSymTab(zahl.Value, MCPlbSymTab.MCPlbExprId.MCNumber);
                    return psymTab;
                }
                return null;
            }   // if (Char.IsDigit(str[0])) { ......
            else    // Kein Zahlenstart:
            {
                // With a long symbol list and a name of more than two characters, the application
                // table is searched first and wins over user symbols; otherwise user symbols
                // shadow application symbols of the same name.
                if (str.Length > 2 && mcSymTabList.Count > MCExpression.userSymListSearchThreshold)
                {   /// erste 3 user - Zeichenkette in application List suchen:
                    psymTab = isPlausibilityApplicationSymbol(str);
                    if (psymTab != null) return psymTab;
                    searchIsFirstInApplicationList = true;
                }
                /// suche der user - Zeichenkette in einer Liste: symTab.mcSS wird nachher von evalOperand gelesen
                symTab = mcSymTabList.Find(x => String.Compare(x.name, str) == 0);
                if (symTab != null)
                {
                    if (symTab.id == MCSymTab.MCExprId.MCScalar)
                    {
                        psymTab = new MCPlbSymTab(str, MCPlbSymTab.MCPlbExprId.MCConst);
                    }
                    else if (symTab.id == MCSymTab.MCExprId.MCMatrix)
                    {
                        psymTab = new MCPlbSymTab(str, MCPlbSymTab.MCPlbExprId.MCMatrix);
                    }
                    else if (symTab.id == MCSymTab.MCExprId.MCFctUser)
                    {
                        psymTab = new MCPlbSymTab(str, MCPlbSymTab.MCPlbExprId.MCFctUser);
                    }
                    if (psymTab != null) symTab.copyTo(psymTab);
                    return psymTab;
                }
            }   // else // Kein ZahlenStart: ......
            // The application table is consulted last only for names missing from the user list,
            // and only if it was not already searched above.
            if (!searchIsFirstInApplicationList)
            {
                psymTab = isPlausibilityApplicationSymbol(str);
            }
            return psymTab;
        }   // private MCPlbSymTab plausibilitySymLook(string str) { ......
    }	// public partial class MCExpressionPlausibility : MCExpression { ......
}
