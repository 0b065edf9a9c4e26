/*
 * Defines the equation-step types of the partial MCExpressionEquation class, the operand holders
 * used when sums, products and fractions are split apart, and a record of a span on one equation
 * side. MCEquStep_ForInformation leaves both sides unchanged and only carries a message.
 * MCEquStep_formOneDenominatorFraction subtracts one side from the other and rewrites the
 * difference as one fraction. Its doStep calls the recursive changeToOneFraction, which uses
 * getCommonDenominator to grow a shared denominator one operand at a time. The new equation is
 * "expression = 0", or "0 = expression" when the step targets the right side.
 */
using System;
using System.Collections.Generic;


namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        public enum MCEquSideId { UNDEF = -1, SEPARATED_SIDE = 0, LEFT = 1, RIGHT = 2 }
        public enum MCEquStepType
        {
            UNDEFINED = -1, BASE_CLASS_TYPE = 0, ALL_ON_LEFT_SIDE, MULTIPLICATION, SIMPLIFY, PLAUSIBILITY,

            MAKE_POLYNOM, SOLVE_POLYNOM, SORT_FOR_FUNCTIONS, INVERSE_FCT, MERGE_LOG_FUNCTIONS, SUBSTITUTE_FUNCTIONS, BACK_SUBSTITUTION,
            EXCHANGE_SEC_COSEC_FCTS, MERGE_TRIG_FUNCTIONS, PREPARE_SQUAREROOTED_POLYNOM, SQUARE_SIDES, TRIVIAL_SOLUTIONS, INFORMATION_STEP,
            FORM_ONE_FRACTION
        }
        public enum MCEquTermType
        {
            UNDEFINED = 0, PRODUCT, FRACTION, SUM, FUNCTION, CONSTANT, MATRIX, VARIABLE, NUMBER, USER_FUNCTION, MATRIX_ELEMENT, UNKNOWN_SYMBOL = 99
        }
        public partial class MCEquStep_ForInformation : MCEquStep
        {

            /// <summary>
            /// Base step state is copied first, then the three information fields, so a copy keeps
            /// the message and the side it refers to.
            /// </summary>
            public void copyTo(MCEquStep_ForInformation cp)
            {
                base.copyTo(cp);
                cp.equationStepStr = equationStepStr;
                cp.mcInfoCode = mcInfoCode;
                cp.sideIdForFct = sideIdForFct;
            }
            /// <summary>
            /// This step only works on both sides together; any call through the one-side path
            /// throws, so callers must use doStep.
            /// </summary>
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
            {
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" +
                                getEquationStepType().ToString() + "]! " + "Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            /// <summary>
            /// No rewriting happens: the description just gets a new MCEquLRInfo built from each
            /// side as given.
            /// </summary>
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                return new MCEquStepDescription(this) 
                { 
                    fL = new MCEquLRInfo(fL), 
                    fR = new MCEquLRInfo(fR) 
                }; 
            }
            /// <summary>
            /// Builds the unchanged-sides description first, then stores the message text in
            /// infoStr on this step.
            /// </summary>
            public MCEquStepDescription doInformationStep(MCEquLRInfo fL, MCEquLRInfo fR, string iStr)
            {
                MCEquStepDescription mcEqnStep = doStep(fL, fR);
                infoStr = iStr;
                return mcEqnStep;
            }
            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.INFORMATION_STEP;
            }
        }
        /// <summary>
        /// Step that moves everything to the side chosen by sideIdForFct and rewrites it over one
        /// common denominator. outNumStr and denMainStr are public results of the last doStep: the
        /// numerator and common denominator when the result is a fraction. mcEqu receives the
        /// status code.
        /// </summary>
        public class MCEquStep_formOneDenominatorFraction : MCEquStep
        {
            MCEquation mcEqu;
            MCEquSideId sideIdForFct;
            public string outNumStr;
            public string denMainStr;

            /// <summary>
            /// The side defaults to LEFT, so the result reads "expression = 0" unless RIGHT is
            /// passed.
            /// </summary>
            public MCEquStep_formOneDenominatorFraction(MCExpressionEquation mcTEE, string xnStr, MCEquation equ, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                mcEqu = equ;
                sideIdForFct = sideIdFF;
                denMainStr = string.Empty;
                outNumStr = string.Empty;
            }
            /// <summary>
            /// Parameterless form used by getCopy before copyTo fills it; the side starts as UNDEF.
            /// </summary>
            public MCEquStep_formOneDenominatorFraction() : base(null, string.Empty)
            {
                mcEqu = null;
                sideIdForFct = MCEquSideId.UNDEF;
                outNumStr = string.Empty;
                denMainStr = string.Empty;
            }
            /// <summary>
            /// Fills the new instance by having the source copy its state into it.
            /// </summary>
            public MCEquStep_formOneDenominatorFraction(MCEquStep_formOneDenominatorFraction cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_formOneDenominatorFraction n = new MCEquStep_formOneDenominatorFraction();
                copyTo(n);
                return n;
            }
            /// <summary>
            /// Base step state first, then the equation, target side and both result strings.
            /// </summary>
            public void copyTo(MCEquStep_formOneDenominatorFraction cp)
            {
                base.copyTo(cp);
                cp.mcEqu = mcEqu;
                cp.sideIdForFct = sideIdForFct;
                cp.outNumStr = outNumStr;
                cp.denMainStr = denMainStr;
            }
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
            {
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" +
                                getEquationStepType().ToString() + "]! " + "Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            /// <summary>
            /// Multiplies formerComDen by only those factors of nextDen it does not already cover.
            /// Both are split into product factors, and each factor is treated as base^exponent.
            /// When two factors have the same base, the next factor is dropped if its exponent is
            /// not larger. Otherwise it is replaced by base^(exponent difference). Example: former
            /// "x^2*(x+1)", next "x^3": the bases x match, 3-2=1, so only x^1 is multiplied in.
            /// Matching factors of the next denominator are changed in place while the loops run.
            /// </summary>
            private string getCommonDenominator(string formerComDen, string nextDen, MCExpressionPlausibility mcExprPlb, MCExpressionEval mcExprEval)
            {
                List<MCEquSumOperand> nextDenFactors, formerComDenFactors;
                // A product is split into its factors; any other term type counts as a single
                // factor.
                MCEquTerm nextDenTerm = T.getTermTypeData(null, nextDen, xn);
                if (nextDenTerm.getTermType() == MCEquTermType.PRODUCT)
                {   MCEquTermProduct mt = (MCEquTermProduct)nextDenTerm;
                    nextDenFactors = mt.productOrFractionList;
                }
                else
                    nextDenFactors = new List<MCEquSumOperand>() { new MCEquSumOperand(nextDen, string.Empty) };

                MCEquTerm formerComDenTerm = T.getTermTypeData(null, formerComDen, xn);
                if (formerComDenTerm.getTermType() == MCEquTermType.PRODUCT)
                {   MCEquTermProduct comDenFctOfProd = (MCEquTermProduct)formerComDenTerm;
                    formerComDenFactors = comDenFctOfProd.productOrFractionList;
                }
                else
                    formerComDenFactors = new List<MCEquSumOperand>() { new MCEquSumOperand(formerComDen, string.Empty) };

                for (int i = 0; i < formerComDenFactors.Count; i++)
                {
                    MCEquSumOperand formerFact = formerComDenFactors[i];
                    for (int n = 0; n < nextDenFactors.Count; n++)
                    {
                        MCEquSumOperand nextDenFact = nextDenFactors[n];
                        string bDenStr, pDenStr;
                        // The out strings are then used as base and exponent: bases are divided
                        // and exponents subtracted below.
                        T.isSinglePowerFunction(nextDenFact.numerator, out bDenStr, out pDenStr, true);
                        string bNumStr, pNumStr;
                        T.isSinglePowerFunction(formerFact.numerator, out bNumStr, out pNumStr, true);
                        string basesDivisionStr;
                        doOperation(out basesDivisionStr, MCExprSymbolicOp.MCOP_DIV, bNumStr, bDenStr);
                        basesDivisionStr = mcExprPlb.checkPlausibility(basesDivisionStr);
                        // Bases count as equal only when their simplified quotient is exactly the
                        // string "1".
                        if (string.Compare(basesDivisionStr, "1") == 0)
                        {
                            string powerDifferenceStr;
                            doOperation(out powerDifferenceStr, MCExprSymbolicOp.MCOP_MINUS, pDenStr, pNumStr);
                            // The exponent difference must evaluate to a scalar, or the search
                            // throws and names both exponents.
                            MCSymTab mcSymTabNum = mcExprEval.eval(powerDifferenceStr, 0);
                            if (!mcSymTabNum.isScalar())
                                throw new Exception("Bei der Suche nach dem Hauptnenner ist ein nicht-Skalarer Exponent aufgetreten!" + "\r\n" +
                                                "entweder in [" + pDenStr + "]" + "\r\n" + "oder in [" + pNumStr + "]");
                            // A real difference of zero or less means the earlier denominator
                            // already holds this power. Removing the factor and stepping n back
                            // keeps the loop from skipping the following factor.
                            if (mcSymTabNum.isRealScalar() && mcSymTabNum.mcScalar.d_value <= 0.0)
                            {   // den vorher untersuchten Bruch nehmen
                                nextDenFactors.RemoveAt(n--);
                            }   
                            else   // den weiter kürzesten Term nehmen
                                nextDenFact.numerator = MCExpression.getPowerFunctionString(bDenStr, powerDifferenceStr, 0.0001);
                        }
                    }
                }
                // If every factor of the next denominator was covered, the result stays
                // formerComDen unchanged.
                string commonDenStr = formerComDen;
                foreach (MCEquSumOperand nextDenFactor in nextDenFactors)
                    doOperation(out commonDenStr, MCExprSymbolicOp.MCOP_MUL, commonDenStr, nextDenFactor.numerator);
                return commonDenStr;
            }
            /// <summary>
            /// Recursively rewrites inStr as one fraction and returns how many sums needed a common
            /// denominator other than "1". Nested results add up, and zero means nothing was
            /// combined. level is only passed down. Example: "1/x + 1/y" gives the common
            /// denominator x*y, scales the operands to y and x, and returns about (y+x)/(x*y) with
            /// a count of 1.
            /// </summary>
            private int changeToOneFraction(string inStr, out string outStr, MCExpressionPlausibility mcExprPlb, MCExpressionEval mcExprEval, int level )
            {
                int changeToOneFractionFlag = 0;
                outStr = string.Empty;
                string resultStr;
                MCEquTerm inTerm = T.getTermTypeData(null, inStr, xn);
                if (inTerm.getTermType() == MCEquTermType.SUM)
                {
                    List<MCExpressionEquation.MCEquTerm> fractionList = new List<MCExpressionEquation.MCEquTerm>();

                    // Each sum operand is rebuilt as numerator/denominator, converted recursively,
                    // and parsed again so its fraction parts can be read.
                    foreach (MCEquSumDetailOperand sumOperand in ((MCEquTermSum)inTerm).sumList)
                    {
                        resultStr = sumOperand.numerator;
                        if (sumOperand.hasDenominator())
                            doOperation(out resultStr, MCExprSymbolicOp.MCOP_DIV, resultStr, sumOperand.denominator);
                        string fractionStr;
                        changeToOneFractionFlag += changeToOneFraction(resultStr, out fractionStr, mcExprPlb, mcExprEval, level + 1);
                        MCEquTerm frac = T.getTermTypeData(null, fractionStr, xn);
                        fractionList.Add(frac);
                    }
                    // Only operands that parse as fractions add to the common denominator,
                    // starting from "1".
                    string commonDenStr = "1";
                    foreach (MCEquTerm frac in fractionList)
                    {
                        if (frac.getTermType() == MCEquTermType.FRACTION)
                        {
                            MCEquTermFraction fr = (MCEquTermFraction)frac;
                            commonDenStr = getCommonDenominator(commonDenStr, fr.den, mcExprPlb, mcExprEval);
                        }
                    }
                    // A sum with no fraction operands keeps "1" and does not raise the count.
                    if (string.Compare(commonDenStr, "1") != 0)
                        changeToOneFractionFlag++;
                    string sumStr = "0";
                    foreach (MCEquTerm frac in fractionList)
                    {
                        if (frac.getTermType() == MCEquTermType.FRACTION)
                        {
                            MCEquTermFraction fr = (MCEquTermFraction)frac;
                            // Each fraction is scaled by commonDen/den before its numerator is
                            // added, so every operand ends up over the same denominator.
                            doOperation(out resultStr, MCExprSymbolicOp.MCOP_DIV, commonDenStr, fr.den);
                            resultStr = mcExprPlb.checkPlausibility(resultStr);
                            doOperation(out resultStr, MCExprSymbolicOp.MCOP_MUL, fr.num, resultStr);
                        }
                        else  // alle anderen Termtypen als Bruch
                            doOperation(out resultStr, MCExprSymbolicOp.MCOP_MUL, commonDenStr, frac.reAssemble());
                        // A negative sum subtracts every scaled operand from the running total
                        // instead of adding it.
                        if (inTerm.negative)
                            doOperation(out sumStr, MCExprSymbolicOp.MCOP_MINUS, sumStr, resultStr);
                        else
                            doOperation(out sumStr, MCExprSymbolicOp.MCOP_PLUS, sumStr, resultStr);
                    }
                    doOperation(out outStr, MCExprSymbolicOp.MCOP_DIV, sumStr, commonDenStr);
                    outStr = mcExprPlb.checkPlausibility(outStr);
                }
                else if (inTerm.getTermType() == MCEquTermType.PRODUCT || inTerm.getTermType() == MCEquTermType.FRACTION)
                {
                    // The sign of the product or fraction seeds the numerator. Numerator factors
                    // are multiplied into prodStr and denominator factors into divStr, each
                    // converted recursively first.
                    string prodStr = inTerm.negative ? "-1" : "1";
                    string divStr = "1";
                    foreach (MCEquSumOperand prodOrFrac in inTerm.getTermType() == MCEquTermType.PRODUCT ? 
                             ((MCEquTermProduct)inTerm).productOrFractionList : ((MCEquTermFraction)inTerm).productOrFractionList)
                    {
                        if (prodOrFrac.hasNumerator())
                        {
                            string numInProdFracStr;
                            changeToOneFractionFlag += changeToOneFraction(prodOrFrac.numerator, out numInProdFracStr, mcExprPlb, mcExprEval, level + 1);
                            doOperation(out prodStr, MCExprSymbolicOp.MCOP_MUL, prodStr, numInProdFracStr);
                        }
                        else
                        {
                            string denInProdFracStr;
                            changeToOneFractionFlag += changeToOneFraction(prodOrFrac.denominator, out denInProdFracStr, mcExprPlb, mcExprEval, level + 1);
                            doOperation(out divStr, MCExprSymbolicOp.MCOP_MUL, divStr, denInProdFracStr);
                        }
                    }
                    doOperation(out resultStr, MCExprSymbolicOp.MCOP_DIV, prodStr, divStr);
                    outStr = mcExprPlb.checkPlausibility(resultStr);
                }
                else
                    outStr = inStr;
                 
                return changeToOneFractionFlag;
            }
            /// <summary>
            /// Returns null when changeToOneFraction combined nothing, so the caller can tell that
            /// the step did not apply. Any side value other than LEFT subtracts left from right.
            /// </summary>
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                MCEquStepDescription mcEqnStep = new MCEquStepDescription(this);
                string fctStr;
                if (sideIdForFct == MCEquSideId.LEFT)
                    doOperation(out fctStr, MCExprSymbolicOp.MCOP_MINUS, fL.fctStr, fR.fctStr);
                else
                    doOperation(out fctStr, MCExprSymbolicOp.MCOP_MINUS, fR.fctStr, fL.fctStr);
                
                // One plausibility checker and one evaluator are created here and shared by the
                // whole recursion.
                MCExpressionPlausibility mcExprPlb = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.SOLVING_EQUATION);
                MCExpressionEval mcExprEval = new MCExpressionEval(T);

                if (changeToOneFraction(fctStr, out outNumStr, mcExprPlb, mcExprEval, 0) > 0)
                {
                    // The new side is the whole single fraction kept here. outNumStr and
                    // denMainStr only receive its parts when the result parses as a fraction.
                    string outDenStr = outNumStr;
                    MCEquTerm divTerm = T.getTermTypeData(mcEqu, outNumStr, xn);
                    if (divTerm.getTermType() == MCEquTermType.FRACTION)
                    {
                        MCEquTermFraction divFrac = (MCEquTermFraction)divTerm;
                        outNumStr = divFrac.num;
                        denMainStr = divFrac.den;
                    }
                    // The information text names the common denominator only when denMainStr is
                    // non-empty.
                    if (denMainStr.Length > 0)
                        infoStr += "Hauptnenner: [" + limitedOnEPSL(denMainStr, 96) + "]";

                    mcEqu.rc = MCEquation.MCEquError.NO_ERROR;
                    mcEqnStep.fL = new MCEquLRInfo(outDenStr);
                    mcEqnStep.fR = new MCEquLRInfo("0");
                    // For RIGHT, the sides are swapped so the equation reads "0 = expression".
                    if (sideIdForFct == MCEquSideId.RIGHT)
                        mcEqnStep.swapLR();
                    return mcEqnStep;
                }
                return null;
            }
            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.FORM_ONE_FRACTION;
            }
        }


        /// <summary>
        /// An operand with either a numerator or a denominator string; an empty string means that
        /// part is absent.
        /// </summary>
        public class MCEquSumOperand
        {
            public enum MCEquSumOperandType
            {
                UNDEF = 0, PLAIN, DETAIL
            }
            public string numerator;
            public string denominator;

            public MCEquSumOperand()
            {
                numerator = string.Empty;
                denominator = string.Empty;
            }
            public MCEquSumOperand(string num, string den)
            {
                numerator = num;
                denominator = den;
            }
            public virtual MCEquSumOperand getCopy()
            {
                MCEquSumOperand cp = new MCEquSumOperand();
                copyTo(cp);
                return cp;
            }
            public void copyTo(MCEquSumOperand cp)
            {
                cp.numerator = numerator;
                cp.denominator = denominator;
            }
            /// <summary>
            /// Swaps the two strings in place and returns the same object, so calls can be chained.
            /// </summary>
            public MCEquSumOperand swapOperands()
            {
                string swapStr = numerator;
                numerator = denominator;
                denominator = swapStr;
                return this;
            }
            /// <summary>
            /// The denominator wins when both are set.
            /// </summary>
            public string getOperand()
            {
                if (denominator.Length > 0)
                    return denominator;
                else
                    return numerator;
            }
            public bool hasDenominator()
            {
                return denominator.Length > 0;
            }
            public bool hasNumerator()
            {
                return numerator.Length > 0;
            }
            public virtual MCEquSumOperandType getSumOpType()
            {
                return MCEquSumOperandType.PLAIN;
            }

        }
        /// <summary>
        /// Sum operand that also keeps its product or fraction factors. Each element is a numerator
        /// factor, or else a denominator factor.
        /// </summary>
        public class MCEquSumDetailOperand : MCEquSumOperand
        {
            public List<MCEquSumOperand> productOrFractionList;

            public MCEquSumDetailOperand()
            {
                productOrFractionList = new List<MCEquSumOperand>();

            }
            /// <summary>
            /// Stores the caller's list itself, so later changes to that list show up here.
            /// </summary>
            public MCEquSumDetailOperand(List<MCEquSumOperand> prodOrFracList)
            {
                productOrFractionList = prodOrFracList;
            }
            public override MCEquSumOperand getCopy()
            {
                MCEquSumDetailOperand cp = new MCEquSumDetailOperand();
                copyTo(cp);
                return cp;
            }
            /// <summary>
            /// Copies the factor list element by element through the virtual getCopy, so detail
            /// elements stay detail operands. A null list stays null.
            /// </summary>
            public void copyTo(MCEquSumDetailOperand cp)
            {
                base.copyTo(cp);
                if (productOrFractionList != null)
                {
                    cp.productOrFractionList = new List<MCEquSumOperand>();
                    foreach (MCEquSumOperand pof in this.productOrFractionList)
                        cp.productOrFractionList.Add(pof.getCopy());
                }
                else
                    cp.productOrFractionList = null;
            }
            /// <summary>
            /// Starts from "1", multiplies by numerator factors and divides by denominator-only
            /// factors. An element with both parts contributes only its numerator. Example: [x as
            /// numerator, y as denominator] gives (1*x)/y. An empty list or an element with neither
            /// part throws.
            /// </summary>
            public string reAssemble()
            {
                if (productOrFractionList.Count == 0)
                    throw new Exception("Fehler in ExpressionEquation: In der reAssemble()-Methode vom SumDetailOperand ist eine leere Liste zur Bearbeitung aufgetreten!");

                string resultStr = "1";
                foreach (MCEquSumOperand sumOp in productOrFractionList)
                {
                    if (sumOp.hasNumerator())
                        doOperation(out resultStr, MCExprSymbolicOp.MCOP_MUL, resultStr, sumOp.numerator);
                    else if (sumOp.hasDenominator())
                        doOperation(out resultStr, MCExprSymbolicOp.MCOP_DIV, resultStr, sumOp.denominator);
                    else
                        throw new Exception("Fehler in ExpressionEquation: In der SumDetailOperand-reAssemble()-Methode ist ein Element " +
                                            "mit weder Zähler noch Nenner zur Bearbeitung aufgetreten!");
                }
                return resultStr;
            }
            /// <summary>
            /// Adds the reassembled operands to "0"; an empty list returns "0".
            /// </summary>
            public static string reAssemble(List<MCEquSumDetailOperand> sumList)
            {
                string resultStr = "0";
                foreach (MCEquSumDetailOperand sop in sumList)
                {
                    string nextStr = sop.reAssemble();
                    doOperation(out resultStr, MCExprSymbolicOp.MCOP_PLUS, resultStr, nextStr);
                }
                return resultStr;
            }

            public override MCEquSumOperandType getSumOpType()
            {
                return MCEquSumOperandType.DETAIL;
            }
        }
        /// <summary>
        /// Records a span on one equation side, starting at pos and len characters long, together
        /// with the symbol entry it belongs to.
        /// </summary>
        private class MCEquFctDependence
        {
            public enum MCEquFctCheckPromising
            {
                UNDEF = -1, UNKNOWN = 0, LOG_CHECK, TRIG_CHECK
            }
            public MCEquSymTab mcEquSymTab;
            public MCEquSideId mcEquSideId;
            public int pos;
            public int len;

            public MCEquFctDependence()
            {
                mcEquSymTab = null;
                mcEquSideId = MCEquSideId.UNDEF;
                pos = 0;
                len = 0;
            }
            public MCEquFctDependence(MCEquSymTab mcSym, MCEquSideId sideId, int p, int l)
            {
                mcEquSymTab = mcSym;
                mcEquSideId = sideId;
                pos = p;
                len = l;
            }
            /// <summary>
            /// Looks up the plausibility entry by the stored symbol's name.
            /// </summary>
            public MCPlbSymTab getPlbSymTab()
            {
                return MCExpressionPlausibility.isPlausibilityApplicationSymbol(mcEquSymTab.name);
            }
            /// <summary>
            /// Both bounds are exclusive. With pos=4 and len=6, only indices 5 to 9 count, so a
            /// span never contains its own start.
            /// </summary>
            public bool isIndexInFct(int index)
            {
                return (index > pos && index < (pos + len));  // index nicht 'in' einen Bezeichner von sich selber 
            }
            public bool isFctDepInDep(MCEquFctDependence fctDep)
            {
                if (fctDep.mcEquSideId != this.mcEquSideId)
                    return false;
                return isIndexInFct(fctDep.pos);   // letzte Bedingung ist das muss, entweder fctP ist in diesemP, dann ist fctL größer als diesesL
                                                   // oder fctL ist in diesemL, dann ist fctP kleiner als diesesP! daher ist diese Condition das muss!
            }
            /// <summary>
            /// Two records match when they share a side and a start position; length and symbol are
            /// not compared.
            /// </summary>
            public bool isSame(MCEquFctDependence fctDep)
            {
                return fctDep.mcEquSideId == this.mcEquSideId && fctDep.pos == pos;
            }
        }
    }
}
