using System;
using System.Collections.Generic;

namespace SelvaVel
{   /// <summary>
/// Extension of <see cref="MCExpression"/> that adds heuristics for assessing
/// mathematical plausibility (e.g. deciding whether two expressions are
/// equal up to a multiplicative constant).
/// </summary>
    public partial class MCExpressionPlausibility:MCExpression
    {
        /// <summary>
        /// Numerical tolerance used when comparing candidate equality-up-to-
        /// constant answers; a proposed constant is accepted if the two
        /// expressions evaluate to approximately the same number.
        /// </summary>
        private const double Const_deltaEqualWithFactor_Tolerance = 1e-6;

        /// <summary>
        /// Tries to pull a common multiplicative factor out of a sum by walking the operands of its
        /// first summand. Returns true only when a factor other than "1" was found; then b holds
        /// the accumulated factor and termSumOut the remaining right term. On false, b and
        /// termSumOut may still hold "1" or partial results.
        /// </summary>
        private bool getCommonFactorOfSum( MCPlausibilityTermSum termSumIn, out string b, out string termSumOut, int level)
        {
            bool a = false;
            string newLeftTermIfNec = "1";
            b = "1";
            string commonRightTerm = "1";
            termSumOut = "1";
            termSumIn.getTermType(); //has to be a sum
            // recAbf is the remainder still to be factored. It is replaced after each operand that
            // yields a factor, so later operands are matched against what is left, not against the
            // original sum.
            string recAbf = termSumIn.reAssemble();       //init RecAbf:=Abf of 'ab'
            string abf="";

            string ak = String.Empty, recAbf_out = string.Empty, ck = string.Empty, tmpOp = string.Empty, newTermIn = String.Empty, newRightTermIfNec = string.Empty;
            //first step: determine the factor(s) from the operands of the first summand
            List<MCPlbSumOperand> opd;
            // Only the first summand's operands are candidates. A factor common to all summands
            // must appear in the first one, so the other summands are only checked against these
            // candidates.
            opd = termSumIn.sumList[0].productOrFractionList;
            a = false;
            for (int i = 0; i < opd.Count; i++)
            {
                abf = opd[i].getOperand();
                MCPlausibilityTerm tmptmp1 = this.getTermTypeData(abf), tmptmp2 = this.getTermTypeData(recAbf);
                // Once the remainder is no longer a sum, no factor can be pulled out across
                // summands. The operand is then folded into the left term unchanged, multiplied if
                // it sits in the numerator and divided if in the denominator.
                if (tmptmp2.getTermType() != MCPlausibilityTermType.SUM)
                { //if not a sum we need not to sum up 2 operands to get a multiplicative factor
                    doOperation(out newLeftTermIfNec, opd[i].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, newLeftTermIfNec, abf);
                }
                else
                {
                    ((MCPlausibilityTermSum)tmptmp2).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.DESCENDING_COUNT);
                    bool wasNecessaryToAddFactorInFunctionBranch = false;
                    // A sum operand is only tried in the numerator, where it is compared directly
                    // with the whole remaining sum. level+1 calls the recursive overload, so the
                    // numeric safety check of the public overload is not repeated here.
                    if (opd[i].hasNumerator() && tmptmp1.getTermType() == MCPlausibilityTermType.SUM && getEqualWithFactor(abf, recAbf, out ak, out recAbf_out, out ck, level + 1))
                    { //check if the i-th operand of recursionAbf is described within 'ab'
                        doOperation(out tmpOp, opd[i].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, "1", ak);
                        newTermIn = recAbf_out;
                        newRightTermIfNec = ck;
                        wasNecessaryToAddFactorInFunctionBranch = true;
                    }
                    else if (opd[i].hasNumerator() && tmptmp1.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)tmptmp1).fct.isPowerFunction())
                    {//check if a function (a pow3er-function) exists and take it as factor pow3erAbf
                        string pow3erAbf, ltOps, pow3erDenom;
                        string one4minus1 = "1";
                        // The power function is split into its base (pow3erAbf) and exponent
                        // denominator (pow3erDenom). The base is then compared with the flattened
                        // sum below.
                        isSinglePowerFunction(((MCPlausibilityTermFunction)tmptmp1).fct.name + ((MCPlausibilityTermFunction)tmptmp1).arg, out pow3erAbf, out pow3erDenom, false);   //the pow3er function within 'ab'
                        MCPlausibilityTerm t1 = this.getTermTypeData(pow3erAbf);
                        bool wasInLeftPrecedingMinus;
                        // Returning here drops any factor collected from earlier operands, because
                        // a is reset to false.
                        if (t1.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)t1).fct.isPowerFunction())
                        { //nested power functions are not handled
                            a = false;
                            return a;
                        }
                        MCPlausibilityTermSum ts = (MCPlausibilityTermSum)tmptmp2;
                        ltOps = "0";
                        // Flattens the remaining sum into one expression, writing each n/d summand
                        // as a single quotient, so it can be compared with the power base as a
                        // whole.
                        for (int sumIter = 0; sumIter < ts.sumList.Count; sumIter++)
                        {
                            string tmpSumOp = ts.sumList[sumIter].numerator;
                            if (ts.sumList[sumIter].hasDenominator())
                            {
                                doOperation(out tmpSumOp, MCExprSymbolicOp.MCOP_DIV, tmpSumOp, ts.sumList[sumIter].denominator);
                            }
                            doOperation(out ltOps, MCExprSymbolicOp.MCOP_PLUS, ltOps, tmpSumOp);
                        }
                        wasInLeftPrecedingMinus = tmptmp2.negative;
                        if (getEqualWithFactor(pow3erAbf, ltOps, out ak, out recAbf_out, out ck, level + 1))//try to detect a factor between the p's
                        {
                            wasNecessaryToAddFactorInFunctionBranch = true;
                            pow3erDenom = checkPlausibility(pow3erDenom);
                            ak = getPowerFunctionString(ak, pow3erDenom, 0.0001); //handle the power of ak
                            //first: handle ak*=recAbf_out^(pow3erDenom-one4minus1)
                            doOperation(out tmpOp, MCExprSymbolicOp.MCOP_MINUS, pow3erDenom, one4minus1);
                            // The factor of the power is ak^p. The leftover recAbf_out^(p-1) also
                            // belongs to it, so ak becomes ak^p * recAbf_out^(p-1) and only one
                            // power of recAbf_out stays in newTermIn.
                            doOperation(out ak, MCExprSymbolicOp.MCOP_MUL, ak, getPowerFunctionString(recAbf_out, checkPlausibility(tmpOp), 0.0001));
                            doOperation(out tmpOp, opd[i].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, "1", ak);
                            newTermIn = recAbf_out; newRightTermIfNec = ck;
                            // The minus signs of the operand and of the sum are placed on
                            // different outputs depending on which of them is negative. If both
                            // are negative, the new term carries the sign; if only one is, the
                            // factor or the right term carries it.
                            if (tmptmp1.negative && wasInLeftPrecedingMinus)
                            { //see LEFT SIDE eq -A*c^b+B/c^b==0 (A=B)
                                doOperation(out newTermIn, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, newTermIn, null);
                            }
                            else if (tmptmp1.negative) doOperation(out tmpOp, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, tmpOp, null);
                            else if (wasInLeftPrecedingMinus) doOperation(out newRightTermIfNec, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, newRightTermIfNec, null);
                        }
                    }
                    else if (tmptmp1.getTermType() != MCPlausibilityTermType.SUM)
                    {
                        string tOpd = String.Empty;
                        // A denominator operand is turned into its reciprocal so that it can be
                        // matched as a factor like a numerator operand.
                        if (opd[i].hasDenominator()) doOperation(out tOpd, MCExprSymbolicOp.MCOP_DIV, "1", abf);
                        else
                            tOpd = abf;
                        string recTOpd = tOpd; //create a reciprocal of abf
                        foreach (MCPlbSumDetailOperand sumOperand in ((MCPlausibilityTermSum)tmptmp2).sumList)
                        {
                            string tmpSumOp;
                            if (sumOperand.hasDenominator())
                            {
                                doOperation(out tmpSumOp, MCExprSymbolicOp.MCOP_DIV, sumOperand.numerator, sumOperand.denominator);
                            }
                            else tmpSumOp = sumOperand.numerator;
                            // Each summand must be a multiple of the running term. recTOpd is
                            // narrowed after each match. A single mismatch clears the flag and
                            // stops the loop, so this branch contributes no factor.
                            if (getEqualWithFactor(recTOpd, tmpSumOp, out ak, out recAbf_out, out ck, level + 1))
                            {
                                recTOpd = recAbf_out; wasNecessaryToAddFactorInFunctionBranch = true;
                            }
                            else
                            {
                                wasNecessaryToAddFactorInFunctionBranch = false; break;
                            }
                        }
                        if (wasNecessaryToAddFactorInFunctionBranch)
                        {
                            // tOpd and recTOpd come from the successful chain above, so this
                            // comparison is expected to succeed. A failure is reported as an
                            // internal inconsistency rather than returned as false.
                            if (getEqualWithFactor(tOpd, recTOpd, out ak, out recAbf_out, out ck, level + 1))
                            { //the i-th operand of 'recAbf' can be evaluated as the j-th operand of 'ab', so let's continue with other operands to detect *and evaluate* the common factor
                                tmpOp = ak;
                            }
                            else
                            {
                                throw new Exception("Interner Fehler in getEqualWithFactor(): Inconsistenz beim Bestimmen von ak!\r\nabf=[" + MCExpression.limitedOnEPSL(tOpd, 64) + "] u. recAbf=[" + MCExpression.limitedOnEPSL(recTOpd, 64) + "]");
                            }
                            newTermIn = recTOpd;
                            // Starts the sum of the constants ck of all summands against the
                            // common term; it becomes the new remainder recAbf.
                            newRightTermIfNec = "0";
                            foreach (MCPlbSumDetailOperand sumOperand in ((MCPlausibilityTermSum)tmptmp2).sumList)
                            {//sum up the remaining constants of all summands
                                string tmpSumOp;
                                if (sumOperand.hasDenominator()) doOperation(out tmpSumOp, MCExprSymbolicOp.MCOP_DIV, sumOperand.numerator, sumOperand.denominator);
                                else tmpSumOp = sumOperand.numerator;
                                if (getEqualWithFactor(newTermIn, tmpSumOp, out ak, out recAbf_out, out ck, level + 1))
                                {
                                    doOperation(out newRightTermIfNec, MCExprSymbolicOp.MCOP_PLUS, newRightTermIfNec, ck);
                                }
                                else
                                {
                                    throw new Exception("Interner Fehler in getEqualWithFactor(): Inconsistenz beim Bestimmen von ck!\r\nrecAbf=[" + MCExpression.limitedOnEPSL(newTermIn, 64) + "] u. tmpSumOp=[" + MCExpression.limitedOnEPSL(tmpSumOp, 64) + "]");
                                }
                            }
                            // The sign of the whole sum is moved onto the summed constant so that
                            // the factor itself stays unsigned.
                            if (tmptmp2.negative)
                            {
                                doOperation(out newRightTermIfNec, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, newRightTermIfNec, null);
                            }
                        }
                    }

                    //only (execute) the following, if nothing can be detected yet within the branches:
                    if (!wasNecessaryToAddFactorInFunctionBranch)
                    {
                        doOperation(out newLeftTermIfNec, opd[i].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, newLeftTermIfNec, abf);
                    }
                    else
                    {
                        a = true;
                        // A detected factor is multiplied into the left term, the remainder is
                        // replaced, and the common term is multiplied into b. Later operands are
                        // therefore matched against the reduced remainder.
                        doOperation(out newLeftTermIfNec, MCExprSymbolicOp.MCOP_MUL, newLeftTermIfNec, tmpOp);
                        recAbf = newRightTermIfNec; //determine (:=) new epsl term within the previous processed term
                        doOperation(out b, MCExprSymbolicOp.MCOP_MUL, b, newTermIn);
                        commonRightTerm = newRightTermIfNec;
                    }
                }
            }

            if (a)
            {   //when the factor (conversion) is detected, the shortened expressions are determined
                termSumOut = commonRightTerm;//set common right term of equation
                // A factor of exactly "1" is treated as not found, so the result stays false even
                // though termSumOut was already set.
                a = String.Compare(b,"1")!=0;//true if the common factor is not 1
            }
            return a;
        }

/// <summary>
///     Checks if "b" (eval(ab)) is (approximately) of the form b*c (or b/c), where c is supposed to be a constant.
///     isInReleaseSafetyMode: if true, then the found a and c are used to check the validity of the answer by a numerical evaluation.
/// </summary>
        public bool getEqualWithFactor(string ab, string bc, out string a, out string b, out string c,bool isInReleaseSafetyMode=true)
        {
            // Runs the symbolic heuristic at recursion level 0. The numeric check below applies
            // only to this outermost call.
            bool found=getEqualWithFactor(ab, bc, out a, out b, out c, 0);
            if (found)
            {
                if (isInReleaseSafetyMode)
                {//safety check of the heuristic by a numerical evaluation
                    MCExpressionEval e = new MCExpressionEval(this);
                    string eres;
                    // Confirms the symbolic answer numerically by evaluating ab/bc and a/c and
                    // comparing the two numbers. As a worked example, ab=6x and bc=3x give a=2 and
                    // c=1, so both quotients evaluate to 2.
                    doOperation(out eres, MCExprSymbolicOp.MCOP_DIV, ab, bc);
                    MCSymTab abDivbc=e.eval(eres, 0);
                    doOperation(out eres, MCExprSymbolicOp.MCOP_DIV, a, c);
                    MCSymTab res=e.eval(eres, 0);
                    // Sets found to false whenever deltaPrecision does not return false for the
                    // two values and the tolerance of 1e-6.
                    if (MCVarious.deltaPrecision(abDivbc, res,Const_deltaEqualWithFactor_Tolerance) != false)
                    {
                        found = false;
                    }
                }
            }
            return found;
        }
    }
}
