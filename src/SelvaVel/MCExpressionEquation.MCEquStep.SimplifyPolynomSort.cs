/*
 * Builds the solving steps for an equation whose two sides are held as expression strings, and
 * moves each side through symbolic string operations. Steps that override doStepOnOneSide rewrite
 * one side at a time, and null input means the step is skipped. The other steps override doStep
 * and return an MCEquStepDescription for both sides. Most of them work as if the function stood on
 * the left and call swapLR at the end when sideIdForFct is RIGHT. Terms are parsed with
 * T.getTermTypeData, combined with doOperation and passed through checkPlausibility. makePolynom
 * leaves its parsed polynomial in the public mcPoly field, while solvePolynom works on the
 * polynomial handed to its constructor and writes roots and a result code into the shared
 * MCEquation.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        #region Some Inner step-elements also to be used by virtual method "getStdEquationSteps()"
        //////////////////////////
        // Inner step-element declarations also to be used by virtual method "getStdEquationSteps()"
        public partial class MCEquStep_Multiplication : MCEquStep
        {
            // multiply one numerator "mulOp" onto the product or the fraction "term"
            private string treatProductOrFraction(MCEquTerm term, MCEquSideId mcSideId)
            {
                string retStr = string.Empty;
                // Only a fraction or a product is accepted, because both expose the same
                // productOrFractionList and num/den parts used below; any other term type is
                // treated as an internal error.
                if ((term.getTermType() != MCEquTermType.FRACTION) && (term.getTermType() != MCEquTermType.PRODUCT))
                {
                    throw new Exception("interner Fehler in der Lösungsroutine für Gleichungen aufgetreten! - Es wurde fälschlicherweise die treat...Methode für weder ein Product noch ein Fraction im Multiplikations-Schritt aufgerufen!");
                }
                // A fraction and a product hold their operands in lists of the same shape, so the
                // rest of the method can handle both the same way once the list has been picked by
                // type.
                List<MCEquSumOperand> prodOrFracList = (term.getTermType() == MCEquTermType.FRACTION)
                    ? ((MCEquTermFraction)term).productOrFractionList
                    : ((MCEquTermProduct)term).productOrFractionList;
                // Chooses the outcome: when true, the term is rebuilt from its rewritten operands,
                // and the outer multiplication is not applied in this call.
                bool termHasChanged = false;
                // we must find the sum-list to get all operand-lists (multiplied or divided!) (so that the next
                // step has a result that has been separated for all summands of the parent-expression) 
                //
                // So we find the numerator to be the sum and treat them single by single with STEP INSERT MULTIPLICATION
                // because this term isn't multiplied or divided at all - 

                //
                //
                // First: iterate thru the numerators which, beeing a sum, mustn't be multiplied or divided themselves
                foreach (MCEquSumOperand depSumOp in prodOrFracList)
                {
                    // Only operands with a numerator are inspected; a sum can only appear as a
                    // numerator here.
                    if (depSumOp.hasNumerator())
                    {
                        // Parses the numerator string so that a sum can be told apart from other
                        // term types and split into its summands.
                        MCEquTerm termNum = (MCEquTerm)T.getTermTypeData(null, depSumOp.numerator, xn);
                        if (termNum.getTermType() == MCEquTermType.SUM)
                        {
                            // make a new list for the replaced entries
                            List<MCEquSumDetailOperand> copyOLDfctSumOp = new List<MCEquSumDetailOperand>();
                            // Each summand is copied before doStepOneFurther runs on it, so that
                            // the original list can be put back when no summand changed.
                            foreach (MCEquSumDetailOperand depOp in ((MCEquTermSum)termNum).sumList)
                            {
                                copyOLDfctSumOp.Add((MCEquSumDetailOperand)depOp.getCopy());
                                // The loop goes on after a change, so every summand of this sum
                                // gets its chance to change before the numerator is rebuilt.
                                if (doStepOneFurther(depOp, mcSideId))
                                {
                                    termHasChanged = true;
                                }
                            }

                            if (termHasChanged)
                            {
                                // The numerator string is replaced in the operand object itself,
                                // which is why term.reAssemble below picks up the change.
                                depSumOp.numerator = ((MCEquTermSum)termNum).reAssemble();
                                // Only the first sum numerator that changed is rewritten in this
                                // call; any later ones stay as they are.
                                break;
                            }
                            else
                            {
                                // reset fctSumOp
                                ((MCEquTermSum)termNum).sumList = copyOLDfctSumOp;
                            }
                        }
                    }
                } // foreach

                //
                // Second: multiplicate or divide all legal combined terms of the two mul/div-lists
                //         For fraction we need the magic con diagonal special operation times ab - times cd
                //         any way we can easily treat this as a fraction, because all lists of a product or fraction
                //         are the absolute same constructs here
                //
                // or Third: give back from the above loops directly, because there has been at least one replacement!
                if (termHasChanged)
                {
                    // The rewritten term is returned without the multiplication, so the
                    // multiplication is not applied to this term in this call.
                    retStr = term.reAssemble();
                    retStr = TPlb.checkPlausibility(retStr);
                }
                else
                {
                    // No inner sum changed, so the whole product or fraction is taken as one
                    // operand: its num, plus den for a fraction or an empty denominator for a
                    // product.
                    MCEquSumOperand fctSumOp = (term.getTermType() == MCEquTermType.FRACTION)
                        ? new MCEquSumOperand(((MCEquTermFraction)term).num, ((MCEquTermFraction)term).den)
                        : new MCEquSumOperand(((MCEquTermProduct)term).num, string.Empty);
                    string retStr1st;
                    // The sign of the numerator is checked first; retStr1st is the part that gets
                    // multiplied, and a negative result gets its preceding minus back after the
                    // division.
                    bool isNegativeRes = isNegative(fctSumOp.numerator, out retStr1st);
                    // product or fraction at all will be displayed with (-1)*(term) if multiplied on further
                    if (mulOp.hasNumerator())
                    {
                        // Multiplies only by the numerator of mulOp; its denominator joins the
                        // combined denominator below.
                        doOperation(out retStr1st, MCExprSymbolicOp.MCOP_MUL, retStr1st, mulOp.numerator);
                    }
                    // Denominators combine in this way: both present gives their product, one
                    // present gives that one, and none gives "1". For example, den "b" and mulOp
                    // den "d" give "b*d".
                    string finalRetDen = "1";
                    if (fctSumOp.hasDenominator() && mulOp.hasDenominator())
                    {
                        doOperation(out finalRetDen, MCExprSymbolicOp.MCOP_MUL, fctSumOp.denominator, mulOp.denominator);
                    }
                    else if (fctSumOp.hasDenominator())
                    {
                        finalRetDen = fctSumOp.denominator;
                    }
                    else if (mulOp.hasDenominator())
                    {
                        finalRetDen = mulOp.denominator;
                    }
                    string ret2ndStr;
                    // Builds numerator/denominator as one string, so the result stays a single
                    // fraction instead of a nested one.
                    doOperation(out ret2ndStr, MCExprSymbolicOp.MCOP_DIV, retStr1st, finalRetDen);
                    retStr = TPlb.checkPlausibility(ret2ndStr);
                    // The minus is applied after checkPlausibility, so the final negated string is
                    // not checked again in this branch.
                    if (isNegativeRes)
                    {
                        //
                        // pre negation for the formal first "-1" element
                        doOperation(out retStr, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, retStr, null);
                    }
                }
                return retStr;
            }

            /// <summary>
            /// Multiplies one side by mulOp and returns a new info; the input's term field is
            /// overwritten with the parsed side as a side effect.
            /// </summary>
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                //
                // !!! attention - caution !!!
                //     first return null if null is going infoStr this will tell the
                //     callers method that this particular step should be skipped !!!
                if (mcLRInfo == null) { return null; }
                //
                //

                //
                // Rules not considered:
                // if left is 0 or right side is ... if there is unnecessary multiplications
                MCEquLRInfo mcLRReturnInfo = new MCEquLRInfo();
                // The parsed term decides the case: a sum is multiplied summand by summand, a
                // product or fraction goes to treatProductOrFraction, and anything else is
                // multiplied as a whole.
                mcLRInfo.term = (MCEquTerm)T.getTermTypeData(null, mcLRInfo.fctStr, xn);
                if (mcLRInfo.term.getTermType() == MCEquTermType.SUM)
                {
                    // The sum is rebuilt from "0" by adding the multiplied result of each summand
                    // in turn.
                    mcLRReturnInfo.fctStr = "0";
                    // simple operation multiply (or divide) the operation with each element
                    foreach (MCEquSumDetailOperand fctSumOp in ((MCEquTermSum)mcLRInfo.term).sumList)
                    {
                        string retStr;
                        // review the fctSumOp if numerator and denominator are building a correct fraction
                        string fctSumOpStr = fctSumOp.numerator;
                        // A summand split into numerator and denominator is joined back into one
                        // division string so that its real term type can be found.
                        if (fctSumOp.hasDenominator())
                        {
                            doOperation(out fctSumOpStr, MCExprSymbolicOp.MCOP_DIV, fctSumOpStr, fctSumOp.denominator);
                        }
                        //
                        MCEquTerm termFctSumOp = (MCEquTerm)T.getTermTypeData(null, fctSumOpStr, xn);
                        // A summand that is itself a product or fraction gets the same treatment
                        // as a whole product or fraction, including the search for inner sums.
                        if ((termFctSumOp.getTermType() == MCEquTermType.FRACTION)
                            || (termFctSumOp.getTermType() == MCEquTermType.PRODUCT))
                        {
                            retStr = treatProductOrFraction(termFctSumOp, mcSideId);
                            doOperation(out mcLRReturnInfo.fctStr, MCExprSymbolicOp.MCOP_PLUS, mcLRReturnInfo.fctStr, retStr);
                        }
                        else
                        {
                            // multiply the single numerator part onto it
                            string numeratorStr = fctSumOp.numerator;
                            // For other summands the same combination rule as in
                            // treatProductOrFraction applies. For example, summand "x/2" with
                            // mulOp "6" and no mulOp denominator gives numerator "x*6" over "2".
                            if (mulOp.hasNumerator())
                            {
                                doOperation(out numeratorStr, MCExprSymbolicOp.MCOP_MUL, numeratorStr, mulOp.numerator);
                            }
                            string denominatorStr = "1";
                            if (fctSumOp.hasDenominator() && mulOp.hasDenominator())
                            {
                                doOperation(out denominatorStr, MCExprSymbolicOp.MCOP_MUL, fctSumOp.denominator, mulOp.denominator);
                            }
                            else if (fctSumOp.hasDenominator())
                            {
                                denominatorStr = fctSumOp.denominator;
                            }
                            else if (mulOp.hasDenominator())
                            {
                                denominatorStr = mulOp.denominator;
                            }
                            doOperation(out retStr, MCExprSymbolicOp.MCOP_DIV, numeratorStr, denominatorStr);
                            retStr = TPlb.checkPlausibility(retStr);
                            // Each multiplied summand is added onto the running sum that started
                            // at "0".
                            doOperation(out mcLRReturnInfo.fctStr, MCExprSymbolicOp.MCOP_PLUS, mcLRReturnInfo.fctStr, retStr);
                        }
                    }
                }
                else if ((mcLRInfo.term.getTermType() == MCEquTermType.FRACTION)
                         || (mcLRInfo.term.getTermType() == MCEquTermType.PRODUCT))
                {
                    // treatProductOrFraction already runs checkPlausibility on its result, so this
                    // branch returns before the final check.
                    mcLRReturnInfo.fctStr = treatProductOrFraction(mcLRInfo.term, mcSideId);
                    return mcLRReturnInfo;
                }
                else
                {
                    // Any other term type is multiplied by the numerator of mulOp and then divided
                    // by its denominator, each only when present.
                    mcLRReturnInfo.fctStr = mcLRInfo.fctStr;
                    if (mulOp.hasNumerator())
                    {
                        doOperation(out mcLRReturnInfo.fctStr, MCExprSymbolicOp.MCOP_MUL, mcLRReturnInfo.fctStr, mulOp.numerator);
                    }
                    if (mulOp.hasDenominator())
                    {
                        doOperation(out mcLRReturnInfo.fctStr, MCExprSymbolicOp.MCOP_DIV, mcLRReturnInfo.fctStr, mulOp.denominator);
                    }
                }
                mcLRReturnInfo.fctStr = TPlb.checkPlausibility(mcLRReturnInfo.fctStr);
                return mcLRReturnInfo;
            }

            /// <summary>
            /// Ignores fL and fR: the new function side is the numerator string that
            /// mcEquStep_mainDen already produced, and the other side becomes "0".
            /// </summary>
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                string inferOpStr = mcEquStep_mainDen.outNumStr;
                // The text shows the main denominator, passed through limitedOnEPSL with 96 as the
                // limit.
                infoStr = "Multiplikation mit Hauptnenner [" + limitedOnEPSL(mcEquStep_mainDen.denMainStr, 96) + "]";
                MCEquStepDescription ret = new MCEquStepDescription(this);
                inferOpStr = TPlb.checkPlausibility(inferOpStr);
                ret.fL = new MCEquLRInfo(inferOpStr);
                ret.fR = new MCEquLRInfo("0");
                // The result is built with the function on the left, so it is swapped when the
                // function belongs on the right.
                if (sideIdForFct == MCEquSideId.RIGHT)
                {
                    ret.swapLR();
                }
                return ret;
            }

            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.MULTIPLICATION;
            }
        }

        /// <summary>
        /// Simplifies each side on its own with the MCExpressionSimplify object given at
        /// construction.
        /// </summary>
        public class MCEquStep_Simplify : MCEquStep
        {
            /// <summary>
            /// Shared reference: copyTo passes on the same simplifier object and does not clone it.
            /// </summary>
            private MCExpressionSimplify TSim;

            public MCEquStep_Simplify(MCExpressionEquation mcTEE, string xnStr, MCExpressionSimplify mcTSim) : base(mcTEE, xnStr)
            {
                TSim = mcTSim;
            }
            /// <summary>
            /// The empty constructor exists for getCopy, which fills the new object through copyTo.
            /// </summary>
            public MCEquStep_Simplify() : base(null, string.Empty)
            {
                TSim = null;
            }
            /// <summary>
            /// copyTo copies from cp into the object being built, so the argument is the source.
            /// </summary>
            public MCEquStep_Simplify(MCEquStep_Simplify cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_Simplify ret = new MCEquStep_Simplify();
                copyTo(ret);
                return ret;
            }
            public void copyTo(MCEquStep_Simplify cp)
            {
                base.copyTo(cp);
                cp.TSim = TSim;
            }

            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                //
                // !!! attention - caution !!!
                //     first return null if null is going infoStr this will tell the
                //     callers method that this particular step should be skipped !!!
                if (mcLRInfo == null) { return null; }
                //
                //

                MCSymTab rcTab = TSim.simplify(mcLRInfo.fctStr, 0);
                // The simplifier result must be a scalar, because only a single string can become
                // the new side; a vector or matrix result throws, naming the side and its first 64
                // characters.
                if (!rcTab.isScalar())
                {
                    throw new Exception("Das Ergebnis der Zwischenberechnung von f(" + mcSideId.ToString() + ")=[" + limitedOnEPSL(mcLRInfo.fctStr, 64) + "] ist kein skalares Ergebnis!");
                }
                // The side is replaced by the simplified string; other fields of the input info
                // are not carried over.
                return new MCEquLRInfo(rcTab.simplified_Str);
            }

            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.SIMPLIFY;
            }
        }

        /// <summary>
        /// Runs checkPlausibility on each side on its own, with the MCExpressionPlausibility object
        /// given at construction.
        /// </summary>
        public class MCEquStep_Plausibility : MCEquStep
        {
            private MCExpressionPlausibility TPlb;
            public MCEquStep_Plausibility(MCExpressionEquation mcTEE, string xnStr, MCExpressionPlausibility mcTPlb) : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
            }
            public MCEquStep_Plausibility() : base(null,string.Empty)
            {
                TPlb = null;
            }
            public MCEquStep_Plausibility(MCEquStep_Plausibility cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_Plausibility ret = new MCEquStep_Plausibility();
                copyTo(ret);
                return ret;
            }
            public void copyTo(MCEquStep_Plausibility cp)
            {
                base.copyTo(cp);
                // The plausibility object is shared between original and copy, not cloned.
                cp.TPlb = TPlb;
            }

            /// <summary>
            /// Null input gives null, which marks the step as skipped; otherwise only the checked
            /// string is returned in a new info.
            /// </summary>
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                //
                // !!! attention - caution !!!
                //     first return null if null is going infoStr this will tell the
                //     callers method that this particular step should be skipped !!!
                if (mcLRInfo == null) { return null; }
                //
                //

                return new MCEquLRInfo(TPlb.checkPlausibility(mcLRInfo.fctStr));
            }

            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.PLAUSIBILITY;
            }
        }

        /// <summary>
        /// Tries to rewrite the function side into polynomial form in x; the other side must
        /// already be "0".
        /// </summary>
        public class MCEquStep_makePolynom : MCEquStep
        {
            // the created polynom object
            public MCPolynom mcPoly;
            public MCEquSideId sideIdForFct;
            /// <summary>
            /// The function side defaults to LEFT; the empty constructor uses UNDEF instead.
            /// </summary>
            public MCEquStep_makePolynom(MCExpressionEquation mcTEE, string xnStr, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                mcPoly = null;
                sideIdForFct = sideIdFF;
            }
            public MCEquStep_makePolynom() : base(null,string.Empty)
            {
                mcPoly = null;
                sideIdForFct = MCEquSideId.UNDEF;
            }
            public MCEquStep_makePolynom(MCEquStep_makePolynom cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_makePolynom ret = new MCEquStep_makePolynom();
                copyTo(ret);
                return ret;
            }
            public void copyTo(MCEquStep_makePolynom cp)
            {
                base.copyTo(cp);
                // The polynomial is copied with getCopy, so changes to the copy's polynomial do
                // not reach the original step.
                cp.mcPoly = (mcPoly != null) ? mcPoly.getCopy() : null;
                cp.sideIdForFct = sideIdForFct;
            }

            /// <summary>
            /// This step needs both sides at once, so only doStep may be used.
            /// </summary>
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                MCEquStepDescription ret = new MCEquStepDescription(this);

                // Only the function side is parsed; the opposite side is checked separately below.
                string mcStr = (sideIdForFct == MCEquSideId.LEFT) ? fL.fctStr : fR.fctStr;
                mcPoly = new MCPolynom(T, mcStr, xn);
                // If isPolynom(true) accepts the parse, the function side becomes the reassembled
                // polynomial.
                if (mcPoly.isPolynom(true))
                {
                    MCEquLRInfo mcLRRetInfo = new MCEquLRInfo(mcPoly.reAssemble());
                    ret.fL = mcLRRetInfo;

                    // The power of elements[0] is taken as the degree for the text: exactly 2.0
                    // gives the quadratic text, 1.0 the linear text, and any other value names the
                    // degree.
                    if (mcPoly.elements[0].power.d_value == 2.0)
                    {
                        // infoStr is appended to, not replaced, so text already in it is kept.
                        infoStr += "Umformen zur quadratischen Gleichung [" + limitedOnEPSL(mcLRRetInfo.fctStr, 96) + "]";
                    }
                    else if (mcPoly.elements[0].power.d_value == 1.0)
                    {
                        infoStr += "Umformen zur linearen Gleichung der allg. Form a*x+b";
                    }
                    else
                    {
                        infoStr += "Umformen zum Polynom [" + mcPoly.elements[0].power.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "].-ten Grades [" + limitedOnEPSL(mcLRRetInfo.fctStr, 96) + "]";
                    }
                }
                else
                {
                    // With no polynomial, fL is null in the returned description; the zero check
                    // and fR = "0" still run, so after a swap the null ends up in fR.
                    mcPoly = null; // no polynom possible for the function
                    ret.fL = null; // it's not a polynom so return
                } 
                // The polynomial form is only valid as f = 0, so a nonzero opposite side throws
                // even when the polynomial was found.
                if (!((sideIdForFct == MCEquSideId.LEFT) ? fR.isZero() : fL.isZero()))
                {
                    throw new Exception("Interner Fehler! Es soll eine Polynombildung durchgeführt werden, aber die gegenüberliegende Seite ist nicht \"0\"");
                }
                ret.fR = new MCEquLRInfo("0");
                if (sideIdForFct == MCEquSideId.RIGHT)
                {
                    ret.swapLR();
                }
                return ret;
            }
            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.MAKE_POLYNOM;
            }            
        }

        /// <summary>
        /// Finds the roots of a polynomial given at construction, stores them as solutions in the
        /// MCEquation and rewrites the function side as a product of linear factors.
        /// </summary>
        public class MCEquStep_solvePolynom : MCEquStep
        {
            /// <summary>
            /// The MCEquation receives the solutions, rc and additionalRcString; copies share this
            /// same object.
            /// </summary>
            private MCEquation mcEqu;
            /// <summary>
            /// Given by reference in the constructor but deep-copied in copyTo; a null value makes
            /// doStep return null.
            /// </summary>
            private MCPolynom mcPoly;
            private MCEquSideId sideIdForFct;
            // constructor
            public MCEquStep_solvePolynom(MCExpressionEquation mcTEE, string xnStr,
                            MCEquation equ, MCPolynom mcP, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                mcEqu = equ;
                mcPoly = mcP;
                sideIdForFct = sideIdFF;
            }
            public MCEquStep_solvePolynom() : base(null, string.Empty)
            {
                mcEqu = null;
                mcPoly = null;
                sideIdForFct = MCEquSideId.UNDEF;
            }
            public MCEquStep_solvePolynom(MCEquStep_solvePolynom cp)
            {
                cp.copyTo(this);
            }

            public override MCEquStep getCopy()
            {
                MCEquStep_solvePolynom ret = new MCEquStep_solvePolynom();
                copyTo(ret);
                return ret;
            }
            public void copyTo(MCEquStep_solvePolynom cp)
            {
                base.copyTo(cp);
                cp.mcEqu = mcEqu;
                cp.mcPoly = (mcPoly != null) ? mcPoly.getCopy() : null;
                cp.sideIdForFct = sideIdForFct;
            }

            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                MCEquStepDescription ret = new MCEquStepDescription(this);

                // Returns null, meaning no step, when there is no polynomial to solve.
                if (mcPoly == null) { return null; } // it's not a polynom, especially do not solve it
                string mcStr = (sideIdForFct == MCEquSideId.LEFT) ? fL.fctStr : fR.fctStr;
                // The zero detection parameters come from the main options object.
                MCOptions mcOpt = MCOptions.getMainOptionElement();

                if (mcPoly.elements[0].power.d_value == 2.0)
                {
                    infoStr += "Nullstellen der quadratischen Gleichung [" + limitedOnEPSL(mcStr, 96) + "]";
                }
                else if (mcPoly.elements[0].power.d_value == 1.0)
                {
                    infoStr += "Nullstelle der linearen Gleichung xn=-b/a";
                }
                else
                {
                    infoStr += "Nullstellen des Polynoms [" + mcPoly.elements[0].power.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "].-ten Grades [" + limitedOnEPSL(mcStr, 96) + "]";
                }

                // The parameters are loaded from the options first, and then complex coefficients
                // are allowed regardless of the options.
                MCPolynom.MCZeroDetectionParameters mcZD = new MCPolynom.MCZeroDetectionParameters();
                mcZD.getParamsForZeroDetection(mcOpt);
                // symbolic math should accept complex coeffs as input (those shall remain)
                mcZD.complexCoeffsPermittedForSymbolic = true;
                // xns receives the roots; rc is checked before any of them is used.
                MCPolynom.MCPolynomZeroDetectionError rc = mcPoly.getNullstellen(out List<MCScalar> xns, mcZD);
                // On an error the text of rc and ERROR_SOLVING_POLYNOM are written to the
                // equation, and null is returned, so the roots are not added.
                if (!MCPolynom.isNoError(rc))
                {
                    mcEqu.additionalRcString = rc.ToString();
                    mcEqu.rc = MCEquation.MCEquError.ERROR_SOLVING_POLYNOM;
                    return null;
                }
                // construct a return string for fctStr if there are solutions
                MCEquLRInfo retLRInfo = new MCEquLRInfo();
                // Inside this loop xn is the root found, while this.xn is the variable name
                // string.
                foreach (MCScalar xn in xns)
                {
                    // Each root is stored with the equation's main conditions attached.
                    mcEqu.AddSolution(new MCEquSolution(xn, mcEqu.mcEquMainConditions));
                    string solutionTerm;
                    // Builds the linear factor "variable minus root", with the root written at
                    // HIGH precision.
                    doOperation(out solutionTerm, MCExprSymbolicOp.MCOP_MINUS, this.xn, xn.getStringValue(MCOptions.MCPrecision.HIGH));
                    // The first factor starts the product and each later one is multiplied on. For
                    // example, roots 2 and 3 give the product of x minus 2 and x minus 3.
                    if (retLRInfo.fctStr.Length == 0)
                    {
                        retLRInfo.fctStr = solutionTerm;
                    }
                    else
                    {
                        doOperation(out retLRInfo.fctStr, MCExprSymbolicOp.MCOP_MUL, retLRInfo.fctStr, solutionTerm);
                    }
                }
                // NO_ERROR is the default; if NO_SOLUTION or ANY_SOLUTION come through isNoError,
                // they are passed on to the equation here.
                mcEqu.rc = MCEquation.MCEquError.NO_ERROR;
                if (rc == MCPolynom.MCPolynomZeroDetectionError.NO_SOLUTION)
                {
                    mcEqu.rc = MCEquation.MCEquError.NO_SOLUTION;
                }
                else if (rc == MCPolynom.MCPolynomZeroDetectionError.ANY_SOLUTION)
                {
                    mcEqu.rc = MCEquation.MCEquError.ANY_SOLUTION;
                }
                // When no root was found, the function side stays the original string instead of
                // becoming empty.
                ret.fL = (retLRInfo.fctStr.Length > 0)
                            ? retLRInfo
                            : new MCEquLRInfo(mcStr);
                ret.fR = new MCEquLRInfo("0");
                if (sideIdForFct == MCEquSideId.RIGHT)
                {
                    ret.swapLR();
                }
                return ret;
            }
            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.SOLVE_POLYNOM;
            }
        }

        /// <summary>
        /// Moves everything to one side and, when a single factor depends on x, isolates that
        /// factor against the rest.
        /// </summary>
        public class MCEquStep_SortForFunctions : MCEquStep
        {
            private MCExpressionPlausibility TPlb;
            private MCEquation mcEqu;
            private MCEquSideId sideIdForFct;
            public MCEquStep_SortForFunctions(MCExpressionEquation mcTEE, string xnStr, 
                            MCEquation equ, MCExpressionPlausibility mcTPlb, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mcEqu = equ;
                sideIdForFct = sideIdFF;
            }
            public MCEquStep_SortForFunctions() : base(null, string.Empty)
            {
                TPlb = null;
                mcEqu = null;
                sideIdForFct = MCEquSideId.UNDEF;
            }
            public MCEquStep_SortForFunctions(MCEquStep_SortForFunctions cp)
            {
                cp.copyTo(this);
            }

            public override MCEquStep getCopy()
            {
                MCEquStep_SortForFunctions ret = new MCEquStep_SortForFunctions();
                copyTo(ret);
                return ret;
            }
            public void copyTo(MCEquStep_SortForFunctions cp)
            {
                base.copyTo(cp);
                cp.TPlb = TPlb;
                cp.mcEqu = mcEqu;
                cp.sideIdForFct = sideIdForFct;
            }

            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                MCEquStepDescription ret = new MCEquStepDescription(this);
                string totalStr;
                // Forms fL minus fR, so the equation is now total = 0; a FUNCTION term keeps
                // exactly this form.
                doOperation(out totalStr, MCExprSymbolicOp.MCOP_MINUS, fL.fctStr, fR.fctStr);
                ret.fR = new MCEquLRInfo("0");
                ret.fL = new MCEquLRInfo(totalStr); // should be normalize()'d 

                // The term type of total chooses the case: sum, product or fraction, function, or
                // an error for any other type.
                MCEquTerm mcTerm = (MCEquTerm)T.getTermTypeData(null, totalStr, xn);
                if (mcTerm.getTermType() == MCEquTermType.SUM)
                {
                    // Summands free of x are added here; together they make up the constant part
                    // that is moved across.
                    string fctSumIndependentFromXn = "0";
                    string fctSumDepending = "0";
                    // Exactly one summand may depend on x: a second one throws and none throws.
                    MCEquSumDetailOperand depSumOp = null;

                    foreach (MCEquSumDetailOperand splitOp in ((MCEquTermSum)mcTerm).sumList)
                    {
                        string splitOpStr = splitOp.reAssemble();
                        // Each summand is reassembled to a string and tested for dependence on the
                        // variable.
                        if (T.isReallyIndependentOf(splitOpStr, xn))
                        {
                            doOperation(out fctSumIndependentFromXn, MCExprSymbolicOp.MCOP_PLUS, fctSumIndependentFromXn, splitOpStr);
                        }
                        else
                        {
                            doOperation(out fctSumDepending, MCExprSymbolicOp.MCOP_PLUS, fctSumDepending, splitOpStr);
                            if (depSumOp != null)
                            {
                                throw new Exception("Unerwarteter Fall in Analyse und Sortieren des funktionalen Gleichungs-Terms (einer Summe) aufgetreten! - Mehrere Summanden sind von xn abhängig:"
                                                    + "\r\n1. [" + limitedOnEPSL(depSumOp.reAssemble(), 64) 
                                                    + "] und\r\n2. [" + limitedOnEPSL(splitOpStr, 64)+"].");
                            }
                            else
                            {
                                depSumOp = splitOp;
                            }
                        }
                    }
                    if (depSumOp == null)
                    {
                        throw new Exception("Unerwarteter Fall in Analyse und Sortieren des funktionalen Gleichungs-Terms (einer Summe) aufgetreten! - Kein Summand ist von xn abhängig:\r\nleftStr=[" + limitedOnEPSL(totalStr, 64) + "]");
                    }
                    //
                    // Neither a sum nor a scalar can have in a special (numerator or denominator)-fractions xn dependencies
                    // - so these generally must be in denominator or numerator special positions
                    //
                    // 1.: a) find an operand in the total fraction that is DEPENDING from xn
                    //     b) and leaving the dependency of this operand in the partial fraction
                    MCEquSumOperand xnOp = null;
                    // Within the single dependent summand, exactly one factor may depend on x; it
                    // is kept in xnOp and replaced by "1", so that depSumOp.reAssemble() now
                    // yields only its coefficient.
                    for (int i=0; i<depSumOp.productOrFractionList.Count; i++)
                    {
                        MCEquSumOperand op = depSumOp.productOrFractionList[i];
                        if (!T.isReallyIndependentOf(op.getOperand(), xn))
                        {
                            if(xnOp != null)
                            {
                                throw new Exception("Unerwarteter Vorkommen von xn im \"depSumOp\" in Analyse und Sortieren des funktionalen Gleichungs-Terms (einer Summe) aufgetreten!"
                                                    + "\r\n1. [" + limitedOnEPSL(xnOp.getOperand(), 64)
                                                    + "] und\r\n2. [" + limitedOnEPSL(op.getOperand(), 64) + "].");
                            }
                            else
                            {
                                xnOp = op; // keeps sorted for result fraction
                                depSumOp.productOrFractionList[i] = new MCEquSumOperand("1", string.Empty);
                            }
                        }
                    }
                    //
                    //
                    if(xnOp == null)
                    {
                        throw new Exception("Unerwarteter Fall in Analyse und Sortieren des funktionalen Gleichungs-Terms (einer Summe) aufgetreten! - Keine Vorkommen von xn:\r\nleftStr=[" + limitedOnEPSL(totalStr, 64)
                                                + "] und\r\nfctSumOp=[" + limitedOnEPSL(depSumOp.reAssemble(), 64) + "]");
                    }
                    //
                    // 2.: bring up the mostly negative independent sum to the right side, because this will be used as numerator!
                    infoStr = "Glg. auflösen nach [" + limitedOnEPSL(xnOp.getOperand(), 96) + "]";
                    // If the x-part is a divisor, for example 3/sin(x)+6=0, the result is sin(x) =
                    // -(3)/6, that is coefficient negated over the constant sum.
                    if (xnOp.hasDenominator())
                    {
                        // 8*n*x/n=8*x -> replaceXnWithIAM(out string rcStr)
                        doOperation(out string fctSumIndependentFromXnZw, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, depSumOp.reAssemble(), null);
                        // The coefficient is divided by the constant part, so this relies on the
                        // constant sum being nonzero.
                        doOperation(out fctSumIndependentFromXnZw, MCExprSymbolicOp.MCOP_DIV, fctSumIndependentFromXnZw, fctSumIndependentFromXn);
                        // now the dependency has moved to the denominator complete if it isn't 1
                        ret.fR = new MCEquLRInfo(fctSumIndependentFromXnZw);
                        ret.fL = new MCEquLRInfo(xnOp.denominator);
                    }
                    else
                    {
                        // 8*n*x/n=8*x -> replaceXnWithIAM(out string rcStr)
                        doOperation(out string xnOpZw, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, fctSumIndependentFromXn, null);
                        // If the x-part is a factor, for example 3*sin(x)+6=0, the result is
                        // sin(x) = -(6)/(3*1), that is the constant sum negated over the
                        // coefficient.
                        doOperation(out xnOpZw, MCExprSymbolicOp.MCOP_DIV, xnOpZw, depSumOp.reAssemble());
                        // now the dependency has moved to the denominator complete if it isn't 1
                        ret.fR = new MCEquLRInfo(xnOpZw);
                        ret.fL = new MCEquLRInfo(xnOp.numerator);
                    }
                }
                else if((mcTerm.getTermType() == MCEquTermType.PRODUCT)
                        || (mcTerm.getTermType() == MCEquTermType.FRACTION))
                {
                    // The operand list is wrapped in an MCEquSumDetailOperand, so the same search
                    // and reAssemble can be used as for a summand.
                    MCEquSumDetailOperand totalSumOp = new MCEquSumDetailOperand((mcTerm.getTermType() == MCEquTermType.PRODUCT)
                                                        ? ((MCEquTermProduct)mcTerm).productOrFractionList
                                                        : ((MCEquTermFraction)mcTerm).productOrFractionList);
                    MCEquSumOperand xnOp = null;
                    // Again exactly one factor may depend on x; it is taken out and replaced by
                    // "1".
                    for (int i = 0; i < totalSumOp.productOrFractionList.Count; i++)
                    {
                        MCEquSumOperand op = totalSumOp.productOrFractionList[i];
                        if (!T.isReallyIndependentOf(op.getOperand(), xn))
                        {
                            if (xnOp != null)
                            {
                                throw new Exception("Unerwarteter Vorkommen von xn im \"depSumOp\" in Analyse und Sortieren des funktionalen Gleichungs-Terms (eines Produkts oder Fractions) aufgetreten!"
                                                    + "\r\n1. [" + limitedOnEPSL(xnOp.getOperand(), 64)
                                                    + "] und\r\n2. [" + limitedOnEPSL(op.getOperand(), 64) + "].");
                            }
                            else
                            {
                                xnOp = op; // keeps sorted for result fraction
                                totalSumOp.productOrFractionList[i] = new MCEquSumOperand("1", string.Empty);
                            }
                        }
                    }
                    //
                    //
                    if (xnOp == null)
                    {
                        throw new Exception("Unerwarteter Fall in Analyse und Sortieren des funktionalen Gleichungs-Terms (eines Produkts oder Fractions) aufgetreten! - Keine Vorkommen von xn:\r\nleftStr=[" + limitedOnEPSL(totalStr, 64)
                                                + "] und\r\nfctSumOp=[" + limitedOnEPSL(totalSumOp.reAssemble(), 64) + "]");
                    }
                    //
                    // 2.: bring up the mostly negative independent product/factor to the right side, because this will be used as numerator!
                    infoStr = "Glg. auflösen nach [" + limitedOnEPSL(xnOp.getOperand(), 96) + "]";
                    // A product equal to 0 needs its x-factor to be 0 when it is a factor, or
                    // infinite when it is a divisor. For example, 5*cos(x)=0 becomes cos(x)=0.
                    if (xnOp.hasDenominator())
                    {
                        ret.fR = new MCEquLRInfo(MCExpression.mcInf_SysStr);
                        ret.fL = new MCEquLRInfo(xnOp.denominator);
                    }
                    else
                    {
                        ret.fR = new MCEquLRInfo("0");
                        ret.fL = new MCEquLRInfo(xnOp.numerator);
                    }
                }
                else if (mcTerm.getTermType() != MCEquTermType.FUNCTION)
                {
                    throw new Exception("Unerwarteter Fall beim Sortieren der Gleichung aufgetreten!\r\n\nDie Gleichung ist vom Typ [" + mcTerm.getTermType().ToString() + "] und hätte hier an dieser Stelle so nicht vorkommen dürfen!\r\nleftStr=[" + limitedOnEPSL(totalStr, 64) + "]");
                }
                // Both sides are passed through checkPlausibility before the possible swap.
                ret.fL.fctStr= TPlb.checkPlausibility(ret.fL.fctStr); // simplify & plausible
                ret.fR.fctStr = TPlb.checkPlausibility(ret.fR.fctStr); // simplify & plausible
                if (sideIdForFct == MCEquSideId.RIGHT)
                {
                    ret.swapLR();
                }
                return ret;

            }

            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.SORT_FOR_FUNCTIONS;
            }
        }

        public partial class MCEquStep_InvertFunction : MCEquStep
        {
            /// <summary>
            /// Like the other steps, it holds the plausibility checker, the shared equation, the
            /// function side and the function term to invert.
            /// </summary>
            private MCExpressionPlausibility TPlb;
            private MCEquation mcEqu;
            private MCEquSideId sideIdForFct;
            private MCEquTermFunction termFct;
            public MCEquStep_InvertFunction(MCExpressionEquation mcTEE, string xnStr, 
                            MCEquation equ, MCEquTermFunction tFct, MCExpressionPlausibility mcTPlb, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mcEqu = equ;
                termFct = tFct;
                sideIdForFct = sideIdFF;
            }
            public MCEquStep_InvertFunction() : base(null,string.Empty)
            {
                TPlb = null;
                mcEqu = null;
                sideIdForFct = MCEquSideId.UNDEF;
                termFct = null;
            }
            public MCEquStep_InvertFunction(MCEquStep_InvertFunction cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_InvertFunction ret = new MCEquStep_InvertFunction();
                copyTo(ret);
                return ret;
            }
            public void copyTo(MCEquStep_InvertFunction cp)
            {
                base.copyTo(cp);
                cp.TPlb = TPlb;
                cp.mcEqu = mcEqu;
                cp.sideIdForFct = sideIdForFct;
                // The function term is copied into a new MCEquTermFunction rather than shared.
                cp.termFct = new MCEquTermFunction(termFct);
            }

            /// <summary>
            /// This step needs both sides at once, so only doStep may be used.
            /// </summary>
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo mcLRInfo, MCEquSideId mcSideId)
            {
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
        }
        #endregion
	}
}
