/*
 * Brings function calls, user functions, constants, matrices and matrix elements of a parsed
 * expression into a simpler symbolic string form. Each term type has its own makePlausible, which
 * returns the rewritten text together with a separate sign flag. The function term does most of
 * the work: it splits the argument list, sends each argument back through the owning checker T,
 * and then rewrites known cases. These cases are exact values at 0, 1 and -1, inverse pairs,
 * symmetric functions, trigonometric values at multiples of pi/4 and pi/6, powers of products and
 * fractions, sums and products with limits, and n-th derivatives. A call rewrites the term's own
 * fct, arg and negative fields, so a second call on the same term starts from the rewritten state.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace MCAnalysis
{
    public partial class MCExpressionPlausibility : MCExpression
    {
        public partial class MCPlausibilityTermFunction : MCPlausibilityTerm
        {
            /// <summary>
            /// Returns the simplified call text and this term's sign. Three steps run in order: a
            /// first pass rewrites sqr, sqrt and ln onto other symbol-table entries, or finishes
            /// exp at once; a switch on the argument count then simplifies; finally the sign is
            /// taken from negative, which branches may have flipped.
            /// </summary>
            public override MCPlbResult makePlausible()
            {
                // f1 holds the argument text returned by the argument splitters; the borderable
                // branch reuses its length to find the limit bracket.
                string f1, arg1, arg2, arg3;
                MCPlbResult result = new MCPlbResult();
                MCPlausibilityTerm term;

                // sqr(x) and sqrt(x) are turned into pow(x,2) and pow(x,0.5), so the two-argument
                // pow code below handles them.
                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt)
                { /* Umwandlung in pow-Funktionsaufruf */
                    // Throws if the symbol table has no pow entry, because the rewritten arg would
                    // otherwise have no function to belong to.
                    MCPlbSymTab fct2 = T.plausibilitySymLook("pow");
                    if (fct2 == null)
                    {
                        throw new Exception("Interner Datenfehler bei Plausibilitätsprüfung von Funktion " + fct.name + ": \r\n[" + fct.name + MCExpression.limitedOnEPSL(arg) + "]");
                    }

                    string powStr = fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr ? "2" : "0.5";
                    // The old bracket pair is removed and a new one built with the exponent as
                    // second argument, e.g. "(a+b)" becomes "(a+b,2)".
                    arg = "(" + MCExpression.determineInnerRoundBrackets(arg) + "," + powStr + ")";
                    // Swapping fct also switches plbId, so the switch below takes the two-argument
                    // path.
                    fct = fct2;
                }
                else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                {
                    // exp is finished here by doExp and skips the switch, so none of the Value0,
                    // inverse or symmetry rules below apply to it.
                    result.str = doExp(MCExpression.determineInnerRoundBrackets(arg));
                    result.negative = this.negative;
                    return result;
                }
                else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCln)
                {
                    // ln is mapped onto the log entry with arg left as it is, so ln(x) continues
                    // as a one-argument call of that entry.
                    MCPlbSymTab fct2 = T.plausibilitySymLook("log");
                    if (fct2 == null)
                    {
                        throw new Exception("Interner Datenfehler bei Plausibilitätsprüfung von Funktion " + fct.name + ": \r\n[" + fct.name + MCExpression.limitedOnEPSL(arg) + "]");
                    }
                    fct = fct2;
                }

                // plbId gives the argument count; any other id leaves result unset and only its
                // sign is filled in at the end.
                switch (fct.plbId)
                {
                    case MCPlbSymTab.MCPlbExprId.MCFct1:
                        // Only the first argument is used; it is simplified recursively through a
                        // term built from its text.
                        MCExpression.getFirstFctArg(fct, arg, out arg1);
                        term = T.getTermTypeData(arg1);
                        MCPlbResult result1 = term.makePlausible();
                        // The simplified text is parsed again, so a minus that only shows up after
                        // simplification is also seen.
                        term = T.getTermTypeData(result1.str);
                        // The sign found in the text is moved into result1.negative: the
                        // preceding-minus operation is applied to the string and the flag flipped,
                        // so text and flag together still mean the same value, and term forgets
                        // the sign.
                        if (term.negative)
                        {
                            MCExpression.doOperation(out result1.str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result1.str, null);
                            result1.negative = !result1.negative;
                            term.negative = false;
                        }

                        // An odd function obeys f(-x) = -f(x), so the argument's minus moves out
                        // onto this term's own sign; an even one obeys f(-x) = f(x), so the minus
                        // is simply dropped.
                        if (fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD && result1.negative == true)
                        {
                            negative = !negative;
                            result1.negative = false;
                        }
                        else if (fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN && result1.negative == true)
                        {
                            result1.negative = false;
                        }

                        double num1;
                        // A plain number argument gets its sign back into num1, so the special
                        // values below can be compared against -1, 0 and 1.
                        bool isNumberOne = MCExpression.isSingleNumber(result1.str, out num1);
                        if (isNumberOne && result1.negative)
                        {
                            num1 = -num1;
                        }

                        // Special values come from the symbol table entry; a null entry means the
                        // function has no fixed value there and the next check is tried.
                        if (isNumberOne && num1 == 0 && fct.Value0 != null)
                        { /* zB f(0) = 0 oder exp(0) = 1 oder ln(0) = -inf oder cot(0) = inf */
                            result.str = fct.Value0.name;
                        }
                        else if (isNumberOne && num1 == 1 && fct.Value1 != null)
                        { /* zB f(1) = 0 oder ln(1) = 0 */
                            result.str = fct.Value1.name;
                        }
                        else if (isNumberOne && num1 == -1 && fct.ValueNeg1 != null)
                        { /* zB f(-1) = inf */
                            result.str = fct.ValueNeg1.name;
                        }
                        else if (term.getTermType() == MCPlausibilityTermType.FUNCTION && string.Compare((term as MCPlausibilityTermFunction).fct.name, fct.inverse) == 0)
                        { /* inverser Funktionsaufruf ist direkt im Argument */
                            string arg1_1;
                            // The inner call's own argument is split off and simplified again,
                            // since term only holds the whole inner call.
                            MCExpression.getFirstFctArg((term as MCPlausibilityTermFunction).fct, (term as MCPlausibilityTermFunction).arg, out arg1_1);
                            MCPlbResult result5 = T.getTermTypeData(arg1_1).makePlausible();
                            // The inner function's symmetry is applied to y's sign the same way as
                            // for the outer function above.
                            if ((term as MCPlausibilityTermFunction).fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD && result5.negative == true)
                            {
                                result1.negative = !result1.negative;
                                result5.negative = false;
                            }
                            else if ((term as MCPlausibilityTermFunction).fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN && result5.negative == true)
                            {
                                result5.negative = false;
                            }
                            // A minus that no symmetry rule could remove is written into the text
                            // of y.
                            if (result5.negative == true)
                            {
                                MCExpression.doOperation(out result5.str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result5.str, null);
                            }

                            // With a positive outer argument f(g(y)) is y. With a negative one, an
                            // odd f flips this term's sign and an even f drops the minus. If none
                            // of the branches applies, result stays unset and the plain call is
                            // rebuilt further down.
                            if (result1.negative == false)
                            {
                                result.str = result5.str;
                            }
                            else if (fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD)
                            {
                                result.str = result5.str;
                                negative = !negative;
                                result1.negative = false;
                            }
                            else if (fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN)
                            {
                                result.str = result5.str;
                                result1.negative = false;
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                            {
                                MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", result5.str);
                                result1.negative = false;
                            }
                        }
                        else if (fct.isLogFunction())
                        { /* zB -ln(1/arg) = ln(arg) */
                            // Only handles log(1/u) with a positive argument: it becomes -log(u),
                            // built from the fraction's denominator and a flipped sign.
                            if (term.getTermType() == MCPlausibilityTermType.FRACTION)
                            {
                                if (MCExpression.isNumberOne((term as MCPlausibilityTermFraction).num) && result1.negative == false)
                                {
                                    result.str = fct.name + "(" + (term as MCPlausibilityTermFraction).den + ")";
                                    negative = !negative;
                                }
                            }
                        }
                        else if (fct.isStdTrigFunction())
                        {
                            // Despite its name, argModPi4 holds 4*arg/pi, built symbolically, e.g.
                            // arg pi/4 gives 1 and arg 3*pi/4 gives 3.
                            string argModPi4;
                            MCExpression.doOperation(out argModPi4, MCExpression.MCExprSymbolicOp.MCOP_DIV, result1.str, "pi");
                            MCExpression.doOperation(out argModPi4, MCExpression.MCExprSymbolicOp.MCOP_MUL, "4", argModPi4);
                            double argModPi4Number;
                            // The quotient must simplify to a whole number k and the entry must
                            // have a numeric function, so k*pi/4 can be evaluated in floating
                            // point.
                            if (MCExpression.isSingleNumber(T.checkPlausibility(argModPi4), out argModPi4Number)
                              && MCScalar.isGanzZahl(argModPi4Number) && fct.func1_ptr != null)
                            {
                                // The argument's sign was kept apart in result1.negative, so it is
                                // put back onto k before evaluating.
                                if (result1.negative == true)
                                {
                                    argModPi4Number = -argModPi4Number;
                                }
                                // Example: cos with k = 2 evaluates cos(pi/2), a value near 6e-17,
                                // which the first test turns into "0".
                                double fRes = fct.func1_ptr(argModPi4Number / 4.0 * Math.PI);
                                // The float result is matched against the exact values that occur
                                // at multiples of pi/4, each within
                                // Const_deltaPrecisionOfTrigResult. Negative matches reuse the
                                // positive text and flip this term's sign. Values beyond ±10000,
                                // e.g. tan(pi/2), become infinity. If no value matches, result
                                // stays unset.
                                if (Math.Abs(fRes) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "0";
                                }
                                else if (MCVarious.deltaPrecision(fRes, 1) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "1";
                                }
                                else if (MCVarious.deltaPrecision(fRes, Math.Sqrt(2.0)) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "sqrt(2)";
                                }
                                else if (MCVarious.deltaPrecision(fRes, 1.0 / Math.Sqrt(2.0)) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "1/sqrt(2)";
                                }
                                else if (fRes > 10000)
                                {
                                    // Huge results stand for poles, e.g. tan(pi/2) evaluates to
                                    // about 1.6e16, and become the system infinity string.
                                    result.str = MCExpression.mcInf_SysStr;
                                }
                                else if (MCVarious.deltaPrecision(fRes, -1) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "1";
                                    negative = !negative;
                                }
                                else if (MCVarious.deltaPrecision(fRes, -Math.Sqrt(2)) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "sqrt(2)";
                                    negative = !negative;
                                }
                                else if (MCVarious.deltaPrecision(fRes, -1.0 / Math.Sqrt(2)) < Const_deltaPrecisionOfTrigResult)
                                {
                                    result.str = "1/sqrt(2)";
                                    negative = !negative;
                                }
                                else if (fRes < -10000)
                                {
                                    result.str = MCExpression.mcInf_SysStr;
                                    negative = !negative;
                                }
                            }
                            else
                            {
                                // Reached only when the argument is not a whole multiple of pi/4;
                                // the same test is repeated with 6*arg/pi, so sin(pi/6) gives k =
                                // 1.
                                MCExpression.doOperation(out argModPi4, MCExpression.MCExprSymbolicOp.MCOP_DIV, result1.str, "pi");
                                MCExpression.doOperation(out argModPi4, MCExpression.MCExprSymbolicOp.MCOP_MUL, "6", argModPi4);
                                if (MCExpression.isSingleNumber(T.checkPlausibility(argModPi4), out argModPi4Number)
                                  && MCScalar.isGanzZahl(argModPi4Number) && fct.func1_ptr != null)
                                {
                                    if (result1.negative == true)
                                    {
                                        argModPi4Number = -argModPi4Number;
                                    }
                                    // Example: sin with k = 1 evaluates sin(pi/6) = 0.5, which
                                    // matches "1/2"; tan with k = 2 gives about 1.732 and matches
                                    // "sqrt(3)".
                                    double fRes = fct.func1_ptr(argModPi4Number / 6.0 * Math.PI);
                                    // Matched in this order: 2, 1/2, sqrt(3)/2, 2/sqrt(3),
                                    // sqrt(3), 1/sqrt(3), then the same values negated, which flip
                                    // this term's sign. If no value matches, result stays unset.
                                    if (MCVarious.deltaPrecision(fRes, 2) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "2";
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, 0.5) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "1/2";
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, Math.Sqrt(3) / 2.0) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "sqrt(3)/2";
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, 2.0 / Math.Sqrt(3)) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "2/sqrt(3)";
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, Math.Sqrt(3)) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "sqrt(3)";
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, 1.0 / Math.Sqrt(3)) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "1/sqrt(3)";
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, -2) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "2";
                                        negative = !negative;
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, -0.5) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "1/2";
                                        negative = !negative;
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, -Math.Sqrt(3) / 2.0) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "sqrt(3)/2";
                                        negative = !negative;
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, -2.0 / Math.Sqrt(3)) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "2/sqrt(3)";
                                        negative = !negative;
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, -Math.Sqrt(3)) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "sqrt(3)";
                                        negative = !negative;
                                    }
                                    else if (MCVarious.deltaPrecision(fRes, -1.0 / Math.Sqrt(3)) < Const_deltaPrecisionOfTrigResult)
                                    {
                                        result.str = "1/sqrt(3)";
                                        negative = !negative;
                                    }
                                }
                            }
                        }

                        // Fallback for every case above that set nothing: the call is rebuilt from
                        // the simplified argument, with its sign written back into the text.
                        if (result.isSet() == false)
                        {
                            if (result1.negative == true)
                            {
                                MCExpression.doOperation(out result1.str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result1.str, null);
                            }
                            result.str = fct.name + "(" + result1.str + ")";
                        }
                        break;

                    case MCPlbSymTab.MCPlbExprId.MCFct2:
                        // Both arguments are simplified on their own before any pow or limit
                        // handling looks at them.
                        f1 = MCExpression.getFirstAndSecondFctArg(fct, arg, out arg1, out arg2);
                        arg1 = T.checkPlausibility(arg1);
                        arg2 = T.checkPlausibility(arg2);
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                        { /* oder (5 x ^ 3) ^ (2 / 3) */
                            // The base is parsed into a term so its factors and sign can be
                            // examined one by one.
                            term = T.getTermTypeData(arg1);

                            double arg2_Num;
                            bool is_Arg2_Num = MCExpression.isSingleNumber(arg2, out arg2_Num);
                            // Split into factors only when the exponent is a plain number and the
                            // base is a product or fraction; everything else goes to the plain pow
                            // rebuild further down.
                            if (is_Arg2_Num == true && (term.getTermType() == MCPlausibilityTermType.PRODUCT || term.getTermType() == MCPlausibilityTermType.FRACTION))
                            {
                                // A negative exponent is handled by inverting the base and
                                // negating the exponent, e.g. (a/b)^-2 becomes (b/a)^2.
                                if (arg2_Num < 0)
                                { /* evtl. Inversion */
                                    // The new fraction is built from copies of the old factors
                                    // with numerator and denominator swapped; the original
                                    // operands are left unchanged.
                                    List<MCPlbSumOperand> old_ProductOrFractionList = term.getProductOrFractionList();
                                    MCPlausibilityTermFraction invertTerm = null;
                                    MCPlbSumDetailOperand invertTermProductOrFraction = new MCPlbSumDetailOperand();
                                    List<MCPlbSumOperand> invertProductOrFractionList = new List<MCPlbSumOperand>();

                                    // A product p becomes 1/p; a fraction n/d becomes d/n.
                                    if (term.getTermType() == MCPlausibilityTermType.PRODUCT)
                                    {
                                        invertTermProductOrFraction.numerator = "1";
                                        invertTermProductOrFraction.denominator = (term as MCPlausibilityTermProduct).num;
                                    }
                                    else
                                    {
                                        invertTermProductOrFraction.numerator = (term as MCPlausibilityTermFraction).den;
                                        invertTermProductOrFraction.denominator = (term as MCPlausibilityTermFraction).num;
                                    }
                                    foreach (MCPlbSumOperand sumOperand in old_ProductOrFractionList)
                                    {
                                        invertProductOrFractionList.Add(sumOperand.getCopy().swapOperands());
                                    }
                                    invertTermProductOrFraction.productOrFractionList = invertProductOrFractionList;
                                    invertTerm = new MCPlausibilityTermFraction(T, invertTermProductOrFraction, invertTermProductOrFraction.productOrFractionList);
                                    invertTerm.negative = term.negative;
                                    // The inverted fraction is unified again, and from here on
                                    // term refers to it.
                                    term = T.unifyProductOrFractionTerm(invertTerm);
                                    arg2_Num = -arg2_Num;
                                }
                                // The loops sort each factor by whether the outer power can be
                                // applied to it now. restNumerator gathers numerator factors
                                // already raised; restDenominator gathers numerator factors still
                                // to be raised. restDenominator2 and restNumerator2 play the same
                                // two roles for denominator factors. All start at "1".
                                string restNumerator = "1";
                                string restDenominator = "1";
                                List<MCPlbSumOperand> productOrFractionList = term.getProductOrFractionList();
                                foreach (MCPlbSumOperand sumOperand in productOrFractionList)
                                { /* Zähler normalisieren */
                                    if (sumOperand.hasDenominator() == false)
                                    {
                                        // A leading minus is stripped into arg1, and each minus
                                        // stripped this way flips term.negative.
                                        if (MCExpression.isNegative(sumOperand.numerator, out arg1))
                                        { /* Minus weg und Vorzeichen abändern */
                                            term.negative = !term.negative;
                                        }

                                        // Factors equal to one add nothing and are skipped.
                                        if (MCExpression.isNumberOne(arg1) == false)
                                        {
                                            string opnd;
                                            string expn;
                                            String powStr;

                                            // The factor is split into operand and exponent, e.g.
                                            // x^3 gives operand x and exponent 3.
                                            T.isSinglePowerFunction(arg1, out opnd, out expn, true);
                                            double expnNum;
                                            bool isNum = MCExpression.isSingleNumber(expn, out expnNum);
                                            if (isNum)
                                            {
                                                // The combined exponent is the factor's exponent
                                                // times the outer one and is snapped to a whole
                                                // number within tolerance. Example: x^3 raised to
                                                // 2/3 gives 3 * 0.6667, which snaps to 2, so x^2
                                                // goes into restNumerator.
                                                MCScalar powNum = new MCScalar(expnNum * arg2_Num);
                                                powNum.alterGanzzahlWithTolerance(Const_deltaPrecisionOfTrigResult);
                                                double powResult = powNum.d_value;

                                                // A numeric operand is raised by evaluating the
                                                // power to a scalar and multiplying in its readable
                                                // high-precision value; an evaluation that gives no
                                                // scalar throws.
                                                if (MCExpression.isSingleNumber(opnd, out double tmpNum))
                                                {
                                                    /* einzeln eingegebene Zahlen werden anders behandelt als aus Eingabeausdruck entstehenden Zahlen */ 
                                                    powStr = MCExpression.getPowerFunctionString(opnd, powResult, Const_deltaPrecisionOfTrigResult);
                                                    MCSymTab powNumAsSymTab = new MCExpressionEval(T).eval(powStr);
                                                    if (powNumAsSymTab.isScalar() == false)
                                                    {
                                                        throw new Exception("Potenzierter Ausdruck [" + MCExpression.limitedOnEPSL(powStr) + "] liefert keinen Skalar!");
                                                    }
                                                    MCExpression.doOperation(out restNumerator, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator, powNumAsSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH));
                                                }
                                                else if (MCExpression.isImaginaryChar(opnd) && MCScalar.isGanzZahl(powResult))
                                                {
                                                    // An imaginary-unit operand is raised only for a
                                                    // whole combined exponent.
                                                    MCExpression.doOperation(out restNumerator, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator, MCExpression.getPowerFunctionString(opnd, powResult, Const_deltaPrecisionOfTrigResult));
                                                }
                                                else if (expnNum != 1 && MCScalar.isGanzZahl(powResult)) /* z.B. (sqrt(a) ^ 2) */
                                                {
                                                    // A real power such as sqrt(a)^2 is raised when the
                                                    // combined exponent is whole, giving a factor
                                                    // without a root.
                                                    MCExpression.doOperation(out restNumerator, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator, MCExpression.getPowerFunctionString(opnd, powResult, Const_deltaPrecisionOfTrigResult));
                                                }
                                                else
                                                {
                                                    // Factors that cannot be raised exactly stay whole
                                                    // and are collected for the outer power.
                                                    MCExpression.doOperation(out restDenominator, MCExpression.MCExprSymbolicOp.MCOP_MUL, restDenominator, arg1);
                                                }
                                            }
                                            else
                                            {
                                                // A non-numeric exponent means the factor cannot be
                                                // raised, so it is kept whole.
                                                MCExpression.doOperation(out restDenominator, MCExpression.MCExprSymbolicOp.MCOP_MUL, restDenominator, arg1);
                                            }
                                        }
                                    }
                                }
                                // Same sorting for factors that only have a denominator.
                                string restDenominator2 = "1";
                                string restNumerator2 = "1";
                                foreach (MCPlbSumOperand sumOperand in productOrFractionList)
                                { /* Nenner normalisieren */
                                    // Each minus stripped from a denominator factor flips
                                    // term.negative, just as a numerator minus does.
                                    if (sumOperand.hasNumerator() == false)
                                    {
                                        if (MCExpression.isNegative(sumOperand.denominator, out arg1))
                                        { /* Minus weg und Vorzeichen abändern */
                                            term.negative = !term.negative;
                                        }

                                        if (MCExpression.isNumberOne(arg1) == false)
                                        {
                                            string opnd;
                                            string expn;
                                            String powStr;

                                            // The denominator factor is split into operand and
                                            // exponent just as the numerator factors are above.
                                            T.isSinglePowerFunction(arg1, out opnd, out expn, true);
                                            double expnNum;
                                            bool isNum = MCExpression.isSingleNumber(expn, out expnNum);
                                            if (isNum)
                                            {
                                                MCScalar powNum = new MCScalar(expnNum * arg2_Num);
                                                powNum.alterGanzzahlWithTolerance(Const_deltaPrecisionOfTrigResult);
                                                double powResult = powNum.d_value;

                                                if (MCExpression.isSingleNumber(opnd, out double tmpNum))
                                                {
                                                    powStr = MCExpression.getPowerFunctionString(opnd, powResult, Const_deltaPrecisionOfTrigResult);
                                                    MCSymTab powNumAsSymTab = new MCExpressionEval(T).eval(powStr);
                                                    if (powNumAsSymTab.isScalar() == false)
                                                    {
                                                        throw new Exception("Potenzierter Ausdruck [" + MCExpression.limitedOnEPSL(powStr) + "] liefert keinen Skalar!");
                                                    }
                                                    // A raised numeric denominator factor goes into
                                                    // restDenominator2 as its evaluated scalar value.
                                                    MCExpression.doOperation(out restDenominator2, MCExpression.MCExprSymbolicOp.MCOP_MUL, restDenominator2, powNumAsSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH));
                                                }
                                                else if (MCExpression.isImaginaryChar(opnd) && MCScalar.isGanzZahl(powResult))
                                                {
                                                    // A raised imaginary denominator factor is moved up
                                                    // into restNumerator with its combined exponent
                                                    // negated, so no imaginary unit is left under a
                                                    // fraction bar.
                                                    MCExpression.doOperation(out restNumerator, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator, MCExpression.getPowerFunctionString(opnd, -powResult, Const_deltaPrecisionOfTrigResult));
                                                }
                                                else if (expnNum != 1 && MCScalar.isGanzZahl(powResult)) /* z.B. (sqrt(a) ^ 2) */
                                                {
                                                    MCExpression.doOperation(out restDenominator2, MCExpression.MCExprSymbolicOp.MCOP_MUL, restDenominator2, MCExpression.getPowerFunctionString(opnd, powResult, Const_deltaPrecisionOfTrigResult));
                                                }
                                                else
                                                {
                                                    // Denominator factors that cannot be raised are
                                                    // collected in restNumerator2 and raised together
                                                    // below.
                                                    MCExpression.doOperation(out restNumerator2, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator2, arg1);
                                                }
                                            }
                                            else
                                            {
                                                MCExpression.doOperation(out restNumerator2, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator2, arg1);
                                            }
                                        }
                                    }
                                }
                                // The text is assembled from the four products. There are four
                                // layouts: (1) no denominator factors; (2) no numerator factors;
                                // (3) only unresolved denominator factors next to resolved
                                // numerator factors; (4) both sides unresolved. Example for (1):
                                // (-x)^3 gives x^3 with this term's sign flipped.
                                if (MCExpression.isNumberOne(restNumerator2) && MCExpression.isNumberOne(restDenominator2))
                                {
                                    // The sign rule is repeated in each layout. If the base is
                                    // negative and the exponent is not even, an odd whole exponent
                                    // flips this term's sign. A non-whole exponent keeps the minus
                                    // inside the powered base. An even exponent drops the minus.
                                    if (term.negative && MCScalar.isGanzZahl(arg2_Num / 2.0) == false)
                                    {
                                        if (MCScalar.isGanzZahl(arg2_Num))
                                        {
                                            negative = !negative;
                                        }
                                        else
                                        {
                                            MCExpression.doOperation(out restDenominator, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, restDenominator, null);
                                        }
                                    }

                                    // Layout (1): restNumerator * restDenominator^p.
                                    result.str = MCExpression.getPowerFunctionString(restDenominator, arg2_Num, Const_deltaPrecisionOfTrigResult);
                                    MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator, result.str);
                                }
                                else if (MCExpression.isNumberOne(restDenominator) && MCExpression.isNumberOne(restNumerator))
                                {
                                    if (term.negative && MCScalar.isGanzZahl(arg2_Num / 2.0) == false)
                                    {
                                        if (MCScalar.isGanzZahl(arg2_Num))
                                        {
                                            negative = !negative;
                                        }
                                        else
                                        {
                                            MCExpression.doOperation(out restNumerator2, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, restNumerator2, null);
                                        }
                                    }

                                    // Layout (2): 1/(restDenominator2 * restNumerator2^p).
                                    result.str = MCExpression.getPowerFunctionString(restNumerator2, arg2_Num, Const_deltaPrecisionOfTrigResult);
                                    MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, restDenominator2, result.str);
                                    MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", result.str);
                                }
                                else
                                {
                                    // Layout (3): restNumerator/(restDenominator2 *
                                    // restNumerator2^p).
                                    if (MCExpression.isNumberOne(restDenominator))
                                    {
                                        if (term.negative && MCScalar.isGanzZahl(arg2_Num / 2.0) == false)
                                        {
                                            if (MCScalar.isGanzZahl(arg2_Num))
                                            {
                                                negative = !negative;
                                            }
                                            else
                                            {
                                                MCExpression.doOperation(out restNumerator2, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, restNumerator2, null);
                                            }
                                        }

                                        result.str = MCExpression.getPowerFunctionString(restNumerator2, arg2_Num, Const_deltaPrecisionOfTrigResult);
                                        MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, restDenominator2, result.str);
                                        MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, restNumerator, result.str);
                                    }
                                    else if (MCExpression.isNumberOne(restNumerator))
                                    {
                                        // Layout (4) with nothing resolved in the numerator:
                                        // (restDenominator/restNumerator2)^p/restDenominator2.
                                        if (term.negative && MCScalar.isGanzZahl(arg2_Num / 2.0) == false)
                                        {
                                            if (MCScalar.isGanzZahl(arg2_Num))
                                            {
                                                negative = !negative;
                                            }
                                            else
                                            {
                                                MCExpression.doOperation(out restDenominator, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, restDenominator, null);
                                            }
                                        }

                                        string quotient;
                                        // The still-unraised numerator and denominator parts are
                                        // divided first, so the outer power is applied to a single
                                        // quotient.
                                        MCExpression.doOperation(out quotient, MCExpression.MCExprSymbolicOp.MCOP_DIV, restDenominator, restNumerator2);
                                        result.str = MCExpression.getPowerFunctionString(quotient, arg2_Num, Const_deltaPrecisionOfTrigResult);
                                        MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_DIV, result.str, restDenominator2);
                                    }
                                    else
                                    {
                                        if (term.negative && MCScalar.isGanzZahl(arg2_Num / 2.0) == false)
                                        {
                                            if (MCScalar.isGanzZahl(arg2_Num))
                                            {
                                                negative = !negative;
                                            }
                                            else
                                            {
                                                MCExpression.doOperation(out restDenominator, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, restDenominator, null);
                                            }
                                        }
                                        // Layout (4) in general: (restNumerator/restDenominator2)
                                        // * (restDenominator/restNumerator2)^p.
                                        MCExpression.doOperation(out restDenominator, MCExpression.MCExprSymbolicOp.MCOP_DIV, restDenominator, restNumerator2);
                                        MCExpression.doOperation(out restNumerator, MCExpression.MCExprSymbolicOp.MCOP_DIV, restNumerator, restDenominator2);
                                        result.str = MCExpression.getPowerFunctionString(restDenominator, arg2_Num, Const_deltaPrecisionOfTrigResult);
                                        MCExpression.doOperation(out result.str, MCExpression.MCExprSymbolicOp.MCOP_MUL, restNumerator, result.str);
                                    }
                                }
                            }
                            else
                            {
                                // Plain pow path: the base is not a product or fraction, or the
                                // exponent is not a plain number.
                                string str_arg1 = arg1;
                                // The sign rule only applies to a numeric exponent. Even and odd
                                // whole exponents both apply the preceding-minus operation to the
                                // base text, and an odd one also flips this term's sign. A
                                // non-whole or symbolic exponent leaves the base text as it is.
                                if (term.negative & is_Arg2_Num)
                                {
                                    if (MCScalar.isGanzZahl(arg2_Num / 2.0))
                                    { /* 2,4,6,... darf negativ bleiben */
                                        MCExpression.doOperation(out str_arg1, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, str_arg1, null);
                                    }
                                    else if (MCScalar.isGanzZahl(arg2_Num))
                                    { /* 1,3,5,... bekommt abgeändertes Vorzeichen */
                                        negative = !negative;
                                        MCExpression.doOperation(out str_arg1, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, str_arg1, null);
                                    }
                                }
                                // The call is rebuilt and then split and reassembled through
                                // getPowerFunctionString, so the result takes the same power form
                                // as the factor branch above.
                                result.str = fct.name + "(" + str_arg1 + "," + arg2 + ")";
                                string powOpnd;
                                string powExpn;
                                T.isSinglePowerFunction(result.str, out powOpnd, out powExpn, true);
                                result.str = MCExpression.getPowerFunctionString(powOpnd, powExpn, Const_deltaPrecisionOfTrigResult);
                            }
                        }
                        else if (fct.isBorderableFunction())
                        {
                            // Limits are present when the character at offset f1.Length + 2 of arg
                            // is '['; the length check keeps that index inside arg.
                            if (arg.Length - f1.Length > 2 && arg[f1.Length + 2] == '[')
                            { /* Grenzenberechnung auf jeden Fall möglich, egal ob zwei oder vier Grenzenargumente */
                                string arg1Lim;
                                int cnt4;
                                string arg2Lim;
                                /* Argument3 und 4 beinhalten eine ganz normale Expression, die Kommata
                                 * enthalten könnte. Daher der Aufruf von getInnerMatrixBracketsArgs */
                                MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name,
                                                          arg.Substring(f1.Length + 2), out arg1Lim, out cnt4, out arg2Lim);
                                // Each limit expression is simplified on its own, and the call is
                                // rebuilt as name(a1,a2)[l1,l2].
                                arg1Lim = T.checkPlausibility(arg1Lim);
                                arg2Lim = T.checkPlausibility(arg2Lim);
                                result.str = fct.name + "(" + arg1 + "," + arg2 + ")[" + arg1Lim + "," + arg2Lim + "]";
                            }
                            else /* Fehler: Für eine weitere symbolische Verarbeitung fehlt noch Grenzenangabe */
                            {
                                // Without limits, a product or sum cannot be processed further and
                                // an exception is thrown. Other borderable functions fall through
                                // to the plain rebuild.
                                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                {
                                    throw new Exception("Für eine weitere symbolische Verarbeitung des Produkts [" + MCExpression.limitedOnEPSL(fct.name + arg) + "] fehlt die Angabe der Grenzen!\r\n");
                                }
                                else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                {
                                    throw new Exception("Für eine weitere symbolische Verarbeitung der Summe [" + MCExpression.limitedOnEPSL(fct.name + arg) + "] fehlt die Angabe der Grenzen!\r\n");
                                }
                            }
                        }

                        if (result.isSet() == false)
                        {
                            result.str = fct.name + "(" + arg1 + "," + arg2 + ")";
                        }
                        break;

                    case MCPlbSymTab.MCPlbExprId.MCFct3:
                        // All three arguments are simplified before the call is rebuilt.
                        f1 = MCExpression.getFirstToThirdFctArg(fct, arg, out arg1, out arg2, out arg3);
                        arg1 = T.checkPlausibility(arg1);
                        arg2 = T.checkPlausibility(arg2);
                        arg3 = T.checkPlausibility(arg3);
                        // A derivative whose order argument simplifies to one is written as the
                        // two-argument Diff call.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                        {
                            if (MCExpression.isNumberOne(arg3))
                            {
                                result.str = "Diff(" + arg1 + "," + arg2 + ")";
                            }
                        }

                        // In every other case the three-argument call is rebuilt under its current
                        // name.
                        if (result.isSet() == false)
                        {
                            result.str = fct.name + "(" + arg1 + "," + arg2 + "," + arg3 + ")";
                        }
                        break;
                    // Other ids leave result unset; the caller only gets a sign back.
                    default:
                        break;
                }

                // negative may have been flipped by the symmetry, inverse, trig, log or pow rules
                // above, and this line hands that sign to the caller.
                result.negative = this.negative;
                return result;
            }
            public override MCPlausibilityTermType getTermType() { return MCPlausibilityTermType.FUNCTION; }
        }

        /// <summary>
        /// Term for a call of a user-defined function: it keeps the symbol-table entry and a sign.
        /// </summary>
        public class MCPlausibilityTermUserFunction : MCPlausibilityTerm
        {
            public MCPlbSymTab fct;
            public MCPlausibilityTermUserFunction(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlbSymTab, bool negativeFlag)
            {
                this.fct = mcPlbSymTab;
                this.negative = negativeFlag;
                this.T = mcTEP;
            }
            /// <summary>
            /// Only the entry's name is returned; the term holds no argument text to simplify.
            /// </summary>
            public override MCPlbResult makePlausible()
            {
                return new MCPlbResult(this.fct.name, this.negative);
            }
            public override MCPlausibilityTermType getTermType() { return MCPlausibilityTermType.USER_FUNCTION; }
        }

        /// <summary>
        /// Term for a named constant: a holds the constant's text.
        /// </summary>
        public class MCPlausibilityTermConstant : MCPlausibilityTerm
        {
            public string a;
            public MCPlausibilityTermConstant(MCExpressionPlausibility mcTEP, string str1, bool negativeFlag)
            {
                this.a = str1;
                this.negative = negativeFlag;
                this.T = mcTEP;
            }
            public override MCPlbResult makePlausible()
            {
                // Maps the symbol π to "pi" and "inf" to the system infinity string; any other
                // text is returned unchanged. The mapping is stored back into a.
                if (string.Compare(a, "π") == 0)
                {
                    a = "pi";
                }
                else if (string.Compare(a, "inf") == 0)
                {
                    a = MCExpression.mcInf_SysStr;
                }
                // The sign comes straight from the constructor's flag.
                return new MCPlbResult(a, negative);
            }
            public override MCPlausibilityTermType getTermType() { return MCPlausibilityTermType.CONSTANT; }
        }

        /// <summary>
        /// Term for a whole matrix referenced by its symbol-table entry.
        /// </summary>
        public class MCPlausibilityTermMatrix : MCPlausibilityTerm
        {
            private MCPlbSymTab mcPlbSymTab;
            public MCPlausibilityTermMatrix(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlb, bool negativeFlag)
            {
                this.mcPlbSymTab = mcPlb;
                this.negative = negativeFlag;
                this.T = mcTEP;
            }
            public override MCPlbResult makePlausible()
            {
                // Each element of the matrix is checked through T, but the returned text is not
                // used; the term still yields only the matrix name.
                T.checkPlausibility(mcPlbSymTab.mcMat);
                return new MCPlbResult(mcPlbSymTab.name, negative);
            }
            public override MCPlausibilityTermType getTermType() { return MCPlausibilityTermType.MATRIX; }
        }

        public partial class MCPlausibilityTermMatrixElement : MCPlausibilityTerm
        {
            /// <summary>
            /// Term for one matrix element: the matrix entry, the matrix text and the index
            /// argument text.
            /// </summary>
            public MCPlbSymTab mcPlbSymTab;
            public string matStr;
            public string argStr;
            public int row;
            public int column;

            public MCPlausibilityTermMatrixElement(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlb, String mat, String arg, bool negativeFlag)
            {
                this.mcPlbSymTab = mcPlb;
                this.matStr = mat;
                this.argStr = arg;
                this.negative = negativeFlag;
                this.T = mcTEP;
                // Row and column start at -1; this constructor does not read them from the index
                // argument.
                this.row = -1;
                this.column = -1;
            }
        }
    }
}
