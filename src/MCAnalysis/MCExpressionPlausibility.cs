/*
 * Pulls a common factor out of a symbolic sum and tests whether two expressions share a factor.
 * All expressions are strings built with MCExpression.doOperation. getCommonFactorOfSum takes each
 * factor of the sum's first summand and uses getEqualWithFactor to test whether that factor
 * divides every summand. On a match, the shared part moves into the common factor, and the summed
 * cofactors replace the working sum, so later factors are tested only against that reduced sum.
 * Factors that are themselves sums are handled by recursion at a raised level, while the public
 * getEqualWithFactor can numerically re-check a match before accepting it.
 */
using System;
using System.Collections.Generic;

namespace MCAnalysis {

    /// <summary>
    ///    Class representing the knowledge about one constraint consisting of two mathematical expressions.
    /// </summary>
    public partial class MCExpressionPlausibility :MCExpression {

        /// <summary>
        ///     To determine the common factor of a given term sum each operand of top most sum term is alayzed.
        /// </summary>
        /// <param name="termSumIn">term sum to be analyzed</param>
        /// <param name="commonFactor00">the common factor</param>
        /// <param name="termSumOut00">the sum term with the common factor eliminated</param>
        /// <param name="level">recursion level since operands may be 
        ///    again be sum terms that have to be analyzed</param>
        /// <returns>True if a common factor could be found</returns>
        private bool getCommonFactorOfSum(MCPlausibilityTermSum termSumIn, out string commonFactor00, 
                                             out string termSumOut00, int level) {
            bool retVal = false;
            string sameFac = "1";
            commonFactor00 = "1";
            termSumOut00 = "1";
            string tmpSameFac = "1", tmpInvSameFac = "1";
            string tstAbf, tmpAbf = "", recAbf = "1", ak, bk, ck;

            string inputType=termSumIn.getTermType();
            string inputAbf=termSumIn.reAssemble();

            // mul or div over sum elements
            List<MCPlbSumOperand> pdList = termSumIn.sumList[0].productOrFractionList;

            retVal = false;
            // Each factor of the first summand is a candidate, since a factor common to the whole
            // sum must also appear in its first summand.
            for (int i = 0; i < pdList.Count; i++) {
                tstAbf = pdList[i].getOperand();
                MCPlausibilityTerm tmpTt = getTermTypeData(tstAbf);
                // Reparsed on every pass because inputAbf may have shrunk in an earlier pass.
                MCPlausibilityTerm abfTT = getTermTypeData(inputAbf);
                if (abfTT.getTermType() != MCPlausibilityTermType.SUM) { // only sum terms have common factor
                    MCExpression.doOperation(out sameFac, pdList[i].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, sameFac, tstAbf);
                } else { // (abfTT.getTermType() == MCPlausibilityTermType.SUM) 
                    ((MCPlausibilityTermSum)abfTT).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.DESCENDING_COUNT);
                    bool isEqWithFac = false;
                    if (tmpTt.getTermType() == MCPlausibilityTermType.SUM) {
                        string tmpRet0, tmpRet1;
                        // A sum-valued factor is first reduced to its own common factor by
                        // recursion. Only a non-sum result is then matched against the working
                        // sum, and it is inverted first when the factor sits in a denominator.
                        if (getCommonFactorOfSum((MCPlausibilityTermSum)tmpTt, out tmpRet0, out tmpRet1, level + 1) && getTermTypeData(tmpRet0).getTermType() != MCPlausibilityTermType.SUM) {
                            if (pdList[i].hasDenominator()) {
                                MCExpression.doOperation(out tmpRet0, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", tmpRet0);
                            }
                            if (getEqualWithFactor(tmpRet0, (string)inputAbf, out ak, out bk, out ck, level + 1)) {
                                tmpAbf = ak;
                                tmpSameFac = bk;
                                tmpInvSameFac = ck;
                                isEqWithFac = true;
                            }
                        }
                    } else if (tmpTt.getTermType() != MCPlausibilityTermType.SUM) {
                        // A plain factor in a denominator is tested as its reciprocal, 1/f.
                        string tmpSym = string.Empty;
                        if (pdList[i].hasDenominator()) {
                            MCExpression.doOperation(out tmpSym, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", tstAbf);
                        } else {
                            tmpSym = tstAbf;
                        }
                        string tmp_recAbf = tmpSym;

                        // Narrows tmp_recAbf to the part it shares with each summand in turn,
                        // using b as the shared part (the relations ab = a*b and bc = b*c are the
                        // ones the public overload checks). For a*x + a*y, the candidate a stays a
                        // after both summands. A single summand with no shared part ends the
                        // search for this factor.
                        foreach (MCPlbSumDetailOperand opp in ((MCPlausibilityTermSum)abfTT).sumList) {
                            string tmpSumOp;
                            if (opp.hasDenominator()) {
                                MCExpression.doOperation(out tmpSumOp, MCExpression.MCExprSymbolicOp.MCOP_DIV, opp.numerator, opp.denominator);
                            } else {
                                tmpSumOp = opp.numerator;
                            }

                            if (getEqualWithFactor(tmp_recAbf, tmpSumOp, out ak, out bk, out ck, level + 1)) {
                                tmp_recAbf = bk;
                                isEqWithFac = true;
                            } else {
                                isEqWithFac = false;
                                break;
                            }
                        }

                        if (isEqWithFac) {
                            // ak is what remains of the candidate beyond the shared part, and it
                            // goes into sameFac. A failure here would contradict the narrowing
                            // loop, so it throws instead of continuing.
                            if (getEqualWithFactor(tmpSym, tmp_recAbf, out ak, out bk, out ck, level + 1)) {
                                tmpAbf = ak;
                            } else {
                                throw new System.Exception("Interner Fehler in getEqualWithFactor(): Inconsistenz beim Bestimmen von ak!\r\nabf=[" + MCExpression.limitedOnEPSL(tmpSym, 64) + "] u. recAbf=[" + MCExpression.limitedOnEPSL(tmp_recAbf, 64) + "]");
                            }
                            // The narrowed shared part becomes this pass's contribution to the
                            // common factor.
                            tmpSameFac = tmp_recAbf;
                            tmpInvSameFac = "0";
                            // A second pass over the same summands collects each summand's
                            // cofactor c relative to the final shared part and adds them up,
                            // starting from "0". For a*x + a*y with shared part a, this gives x +
                            // y. A failed match here contradicts the first pass and throws.
                            foreach (MCPlbSumDetailOperand opp in ((MCPlausibilityTermSum)abfTT).sumList) {
                                string tmpSumOp;
                                if (opp.hasDenominator()) {
                                    MCExpression.doOperation(out tmpSumOp, MCExpression.MCExprSymbolicOp.MCOP_DIV, opp.numerator, opp.denominator);
                                } else {
                                    tmpSumOp = opp.numerator;
                                }
                                if (getEqualWithFactor(tmp_recAbf, tmpSumOp, out ak, out bk, out ck, level + 1)) {
                                    MCExpression.doOperation(out tmpInvSameFac, MCExpression.MCExprSymbolicOp.MCOP_PLUS, tmpInvSameFac, ck);
                                } else {
                                    throw new System.Exception("Interner Fehler in getEqualWithFactor(): Inconsistenz beim Bestimmen von ck!\r\nrecAbf=[" + MCExpression.limitedOnEPSL(tmp_recAbf, 64) + "] u. tmpSumOp=[" + MCExpression.limitedOnEPSL(tmpSumOp, 64) + "]");
                                }
                            }
                            // Carries the sign of the working sum over to the cofactor sum, so the
                            // common factor times this sum still equals the input.
                            if (abfTT.negative) {
                                MCExpression.doOperation(out tmpInvSameFac, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, tmpInvSameFac, null);
                            }
                        }
                    }
                    // No match, so the factor is folded into sameFac in its own direction:
                    // multiplied if it sits in a numerator, divided if it sits in a denominator.
                    if (!isEqWithFac) {
                        MCExpression.doOperation(out sameFac, pdList[i].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, sameFac, tstAbf);
                    } else {
                        retVal = true;
                        MCExpression.doOperation(out sameFac, MCExprSymbolicOp.MCOP_MUL, sameFac, tmpAbf);
                        // The cofactor sum becomes the new working sum, so the next candidate is
                        // tested only against what is left. Meanwhile, commonFactor00 multiplies
                        // up the shared parts across passes.
                        inputAbf = tmpInvSameFac;
                        MCExpression.doOperation(out commonFactor00, MCExprSymbolicOp.MCOP_MUL, commonFactor00, tmpSameFac);
                        recAbf = tmpInvSameFac;
                    }
                }
            }
            // termSumOut00 stays "1" when no factor matched. A match whose collected factor is
            // exactly 1 is reported as false, although termSumOut00 then already holds the
            // cofactor sum.
            if (retVal) {
                termSumOut00 = recAbf;
                retVal = !MCExpression.isNumberOne(commonFactor00);
            }
            return retVal;
        }

        /// <summary>
        ///     Determines if one expression is an (equivalent) equal part of another expression
        ///     and returns the corresponding factors.
        /// </summary>
        /// <param name="ab">input expression</param>
        /// <param name="bc">input expression</param>
        /// <param name="a">factor in ab</param>
        /// <param name="b">factor in bc</param>
        /// <param name="c">factor for b to result in bc</param>
        /// <returns>True if an equal part could be found in both expressions, otherwise false.</returns>
        public bool getEqualWithFactor(string ab, string bc, out string a, out string b, out string c, bool  isInReleaseSafetyMode=true) {
            // The int literal level selects the level-based overload, as do the recursive
            // int-level calls in getCommonFactorOfSum, so those calls never get the numeric checks
            // below.
            bool retVal = getEqualWithFactor(ab,bc,out a,out b,out c, 0);
            if( retVal) {
                // When a check below rejects the match, the out values a, b and c still hold what
                // the match produced.
                if( isInReleaseSafetyMode) {
                    MCExpressionEval exprEvalMethods = new MCExpressionEval(this);
                    MCSymTab envLeft, envRight;
                    double delta = Const_deltaEqualWithFactor_Tolerance;                
                    string exprHlp;
                    // first check ab/(bc)==a/c:
                    MCExpression.doOperation( out exprHlp, MCExprSymbolicOp.MCOP_DIV, ab, bc);
                    // Each side is evaluated with eval(…, 0) into a symbol table, and the two
                    // tables are compared by deltaPrecision within
                    // Const_deltaEqualWithFactor_Tolerance. A true result from deltaPrecision
                    // rejects the match, and later checks are skipped.
                    envLeft = exprEvalMethods.eval(exprHlp, 0);
                    MCExpression.doOperation( out exprHlp, MCExprSymbolicOp.MCOP_DIV, a, c);
                    envRight = exprEvalMethods.eval(exprHlp, 0);
                    if( MCVarious.deltaPrecision(envLeft, envRight, delta) != false) return false;
                    // second check a*b==ab:
                    MCExpression.doOperation( out exprHlp, MCExprSymbolicOp.MCOP_MUL, a, b);
                    envLeft = exprEvalMethods.eval(exprHlp, 0);
                    envRight = exprEvalMethods.eval(ab, 0);
                    if( MCVarious.deltaPrecision(envLeft, envRight, delta) != false) return false;
                    // and finally check b*c==bc:
                    MCExpression.doOperation( out exprHlp, MCExprSymbolicOp.MCOP_MUL, b, c);
                    envLeft = exprEvalMethods.eval(exprHlp, 0);
                    envRight = exprEvalMethods.eval(bc, 0);
                    if( MCVarious.deltaPrecision(envLeft, envRight, delta) != false) return false;
                }
            }
            return retVal;
        } // getEqualWithFactor
    } // MCExpressionPlausibility
} // MCAnalysis
