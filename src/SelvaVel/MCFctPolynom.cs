/*
 * Recognizes whether an expression string is a sum of terms of the form c·f(a·t)^p, where f is the
 * one-argument function named fctName, t is the variable and c is free of t. It collects those
 * terms as MCFctPolynomialElement entries. isFctPolynom classifies the expression through the
 * plausibility helper T. It splits each product or quotient with getFctCoefficient, which uses
 * isAnyFctAxPowered to spot the f(a·t)^p factors, and merges terms of equal power and argument by
 * adding their coefficient strings. Nested sums, substituted user functions and scalar matrix
 * elements go through recursive instances created with toSort false, so only the outermost call
 * runs postPrepare to evaluate, sort and drop zero terms; reAssemble turns the element list back
 * into a sum string.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public class MCFctPolynom
    {
        /// <summary>
        /// Plausibility helper built from the constructor's expression; it classifies terms, splits
        /// powers and is handed to every element and recursive instance.
        /// </summary>
        private MCExpressionPlausibility T;
        /// <summary>
        /// Numeric evaluator used by evalPowers and evalCoefficients; getCopy hands it on to the
        /// copy.
        /// </summary>
        private MCExpressionEval mcExpressionEval;
        public string str;
        /// <summary>
        /// Name of the function whose powers are collected; calls of any other function end up
        /// inside the coefficient.
        /// </summary>
        public string fctName;
        /// <summary>
        /// Name of the variable; coefficients must be free of it, and a lone constant equal to it
        /// makes isFctPolynom fail.
        /// </summary>
        public string t;
        /// <summary>
        /// Set by evalPowers when any evaluated power is complex; it switches the sort key to the
        /// magnitude.
        /// </summary>
        public bool hasComplexPowers;
        public bool hasComplexCoefficients;

        /// <summary>
        /// One entry per distinct pair of power and argument factor; it is null after a failed
        /// isFctPolynom, and several methods here return early in that case.
        /// </summary>
        public List<MCFctPolynomialElement> elements;

        #region Konstruktoren

        /// <summary>
        /// Leaves str, fctName and t empty; getCopy uses this constructor and then fills them
        /// through copyTo.
        /// </summary>
        public MCFctPolynom(MCExpression mcExpr)
            : this(mcExpr, string.Empty, string.Empty, string.Empty)
        {
        }

        public MCFctPolynom(MCExpression mcExpr, string p_str, string f_name, string p_t)
        {
            // Recursive calls pass T as mcExpr, so a nested instance's helper and evaluator are
            // built from the caller's helper.
            T = new MCExpressionPlausibility(mcExpr, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

            str = p_str;
            fctName = f_name;
            t = p_t;

            mcExpressionEval = new MCExpressionEval(mcExpr);

            hasComplexPowers = false;
            hasComplexCoefficients = false;

            elements = new List<MCFctPolynomialElement>();
        }

        /// <summary>
        /// Builds a fresh instance from this evaluator, then copyTo overwrites its fields, so the
        /// copy ends with this evaluator and its own copies of the elements, while its T is a new
        /// helper made from that evaluator.
        /// </summary>
        public MCFctPolynom getCopy()
        {
            MCFctPolynom cp = new MCFctPolynom(mcExpressionEval);
            this.copyTo(cp);
            return cp;
        }

        public void copyTo(MCFctPolynom cp)
        {
            cp.str = this.str;
            cp.fctName = this.fctName;
            cp.t = this.t;

            // Replaces the evaluator the copy's constructor created with this instance's one.
            cp.mcExpressionEval = this.mcExpressionEval;

            cp.hasComplexPowers = this.hasComplexPowers;
            cp.hasComplexCoefficients = this.hasComplexCoefficients;

            // A null list, the failed state, stays null in the copy instead of becoming empty.
            if (this.elements != null)
            {
                cp.elements = new List<MCFctPolynomialElement>();
                foreach (MCFctPolynomialElement e in this.elements)
                {
                    // Each element is copied through its own getCopy and cast back to the element
                    // type.
                    cp.elements.Add((MCFctPolynomialElement)e.getCopy());
                }
            }
            else
            {
                cp.elements = null;
            }
        }

        public MCExpressionEval getMCExpressionEval()
        {
            return mcExpressionEval;
        }

        #endregion

        /// <summary>
        /// Negates every element; isFctPolynom calls it when the classified term carries a leading
        /// minus.
        /// </summary>
        private void changeSign()
        {
            if (elements == null) return;
            foreach (MCFctPolynomialElement e in elements)
            {
                e.changeSign();
            }
        }

        /// <summary>
        /// Folds the elements into one sum string starting from "0", letting doOperation build each
        /// addition; with no elements, or a null list, the result is "0".
        /// </summary>
        public string reAssemble()
        {
            string e_sum = "0";
            if (elements == null) return e_sum;
            foreach (MCFctPolynomialElement e in elements)
            {
                MCExpression.doOperation(out e_sum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, e_sum, e.reAssemble(this.fctName, this.t));
            }
            return e_sum;
        }

        /// <summary>
        /// Order matters: powers are evaluated before sorting because the comparer reads their
        /// numeric values, coefficient strings pass the plausibility check before they are
        /// evaluated, and zero terms are removed last, once all numeric values are set.
        /// </summary>
        private void postPrepare()
        {
            sortAndEvalPowers();
            checkCoefficentsPlausibility();
            evalCoefficients();
            removeZeroElements();
        }

        /// <summary>
        /// Tests whether inStr is a single power of a one-argument built-in function whose argument
        /// is a·t. For f(3*t)^2 with f such a function it returns true with p_base_Fct "f", a "3"
        /// and the exponent from isSinglePowerFunction in n; for f(t+1) the argument polynomial has
        /// two elements, so it returns false.
        /// </summary>
        private bool isAnyFctAxPowered(string inStr, out string p_base_Fct, out string a, out string n)
        {
            p_base_Fct = string.Empty;
            // a defaults to "1", and p_base_Fct is set below even when the argument test later
            // fails, so callers must go by the return value.
            a = "1";

            string base_Str;
            T.isSinglePowerFunction(inStr, out base_Str, out n, false);

            MCExpressionPlausibility.MCPlausibilityTerm term = T.getTermTypeData(base_Str);
            if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FUNCTION)
            {
                MCExpressionPlausibility.MCPlausibilityTermFunction termFct = (term as MCExpressionPlausibility.MCPlausibilityTermFunction);
                if (termFct.fct.plbId == MCPlbSymTab.MCPlbExprId.MCFct1)
                {
                    p_base_Fct = termFct.fct.name;
                    string arg_Str = MCExpression.deBraceExpression(termFct.arg);

                    MCPolynom fct_Arg = new MCPolynom(T, arg_Str, t);
                    // Only an argument that is a polynomial in t with exactly one term of power 1
                    // qualifies; a constant added to t or a higher power of t leaves the factor
                    // ordinary.
                    if (fct_Arg.isPolynom(true) && fct_Arg.elements.Count == 1 && fct_Arg.elements[0].isOfPower(1))
                    {
                        a = fct_Arg.elements[0].coeffStr;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Splits a product or quotient string into a coefficient k and the power and argument of
        /// its fctName factor. Minus signs on the string or on any factor flip the sign of k, the
        /// first fctName(a·t) factor fixes arg_a, later ones with an equal argument add their
        /// exponent after '*' or subtract it after '/', and every other factor is multiplied or
        /// divided into k. Returns whether k is free of t.
        /// </summary>
        private bool getFctCoefficient(string inStr, out string k, out string power, out string arg_a)
        {
            // isNegative strips a leading minus from inStr, so the loop below walks only the
            // unsigned rest.
            k = MCExpression.isNegative(inStr, out inStr) ? "-1" : "1";
            power = "0";
            arg_a = string.Empty;

            int k_len = 0;
            int n = 0;
            string partStr;
            // Example: -2*f(3*t)^2/f(3*t) starts k at -1, multiplies in 2, takes power 2 and arg_a
            // 3 from the second part, then subtracts the third part's exponent from power because
            // it follows '/'.
            while (k_len < inStr.Length)
            {
                // Each partial expression includes its leading operator, and its length advances
                // k_len; a null part means the text cannot be split, which aborts with an
                // exception.
                partStr = MCExpression.determineNextPartialExpression(inStr.Substring(k_len));
                if (partStr == null)
                {
                    throw new Exception("Unerwarteter Teilausdruck in Integral-Ermittlungsroutine!:\r\n" +
                                        MCExpression.limitedOnEPSL(inStr, 64));
                }
                ++n;
                // Only the first part and parts opening with '*' or '/' are treated as factors;
                // the first part is tested whole, later ones with their operator cut off.
                if (n == 1 || partStr[0] == '*' || partStr[0] == '/')
                {
                    string actual_pStr;
                    if (MCExpression.isNegative(n == 1 ? partStr : partStr.Substring(1), out actual_pStr))
                    {
                        MCExpression.doOperation(out k, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, k, null);
                    }
                    string p_base_Fct, p_arg_a, p_pow;
                    if (isAnyFctAxPowered(actual_pStr, out p_base_Fct, out p_arg_a, out p_pow) &&
                        (string.Compare(p_base_Fct, fctName) == 0))
                    {
                        // A recorded argument means this is a repeated function factor.
                        if (arg_a.Length > 0)
                        {
                            // A temporary element carries the recorded argument so hasArg can
                            // compare it with the new one; a different argument leaves the whole
                            // factor in k, where it takes part in the final check on t.
                            if (new MCFctPolynomialElement(T, string.Empty, string.Empty, arg_a).hasArg(p_arg_a))
                            {
                                MCExpression.doOperation(out power, ((partStr[0] == '*') ?
                                    MCExpression.MCExprSymbolicOp.MCOP_PLUS : MCExpression.MCExprSymbolicOp.MCOP_MINUS), power, p_pow);
                            }
                            else
                            {
                                MCExpression.doOperation(out k, ((partStr[0] == '*') ? MCExpression.MCExprSymbolicOp.MCOP_MUL : MCExpression.MCExprSymbolicOp.MCOP_DIV), k, actual_pStr);
                            }
                        }
                        else
                        {
                            // The first function factor fixes arg_a; when it is divided in, its
                            // exponent enters power negated.
                            if (n != 1 && partStr[0] == '/')
                            {
                                MCExpression.doOperation(out power, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, p_pow, null);
                            }
                            else
                            {
                                power = p_pow;
                            }
                            arg_a = p_arg_a;
                        }
                    }
                    else
                    {
                        // Any other factor, including a fctName call whose argument is not a·t, is
                        // folded into k; the first part always multiplies.
                        MCExpression.doOperation(out k, ((n == 1) || (partStr[0] == '*')) ?
                            MCExpression.MCExprSymbolicOp.MCOP_MUL : MCExpression.MCExprSymbolicOp.MCOP_DIV,
                                                k, actual_pStr);
                    }
                }
                else if ((partStr[0] == '+') || (partStr[0] == '-'))
                {
                    // A sign operator between parts means the string is a sum, not a product, so
                    // no single coefficient exists.
                    throw new Exception("In der Analyse der Koeffizienten ist eine Summe aufgetreten!\r\nPosition [" + k_len.ToString() + "] in\r\nstr = [" +
                                        MCExpression.limitedOnEPSL(inStr, 64) + "]");
                }

                k_len += partStr.Length;
            }

            // The string counts as one term only if everything collected in k is free of t.
            return T.isReallyIndependentOf(k, t);
        }

        /// <summary>
        /// Rebuilds elements from str and reports whether it is a polynomial in fctName(a·t). On
        /// failure elements becomes null and the result is false; otherwise the result is true
        /// exactly when at least one element was found. With toSort false postPrepare is skipped,
        /// which the recursive calls use so that only the outer call evaluates and sorts.
        /// </summary>
        public bool isFctPolynom(bool toSort = true)
        {
            string k, power, arg_a;
            string k_num, pow_num;
            string k_den, pow_den;
            string arg_a_num, arg_a_den;

            bool isPol = true;
            // Each call starts from a new list, so repeated calls do not pile up terms.
            elements = new List<MCFctPolynomialElement>();
            MCExpressionPlausibility.MCPlausibilityTerm term = T.getTermTypeData(str);

            if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.SUM)
            {
                MCExpressionPlausibility.MCPlbSumDetailOperand sumEl;
                MCExpressionPlausibility.MCPlausibilityTermSum termSum = (term as MCExpressionPlausibility.MCPlausibilityTermSum);

                for (int k_sum = 0; k_sum < termSum.sumList.Count; ++k_sum)
                {
                    sumEl = termSum.sumList[k_sum];
                    // A summand with a denominator is treated like a fraction: k is k_num over
                    // k_den, power is pow_num minus pow_den, and the argument comes from the
                    // numerator if it has one. Example: 6*f(2*t)^3 over 3 gives k from 6 divided
                    // by 3, power 3 minus 0 and arg_a 2.
                    if (sumEl.hasDenominator())
                    {
                        if (!getFctCoefficient(sumEl.numerator, out k_num, out pow_num, out arg_a_num))
                        {
                            isPol = false;
                        }

                        if (!getFctCoefficient(sumEl.denominator, out k_den, out pow_den, out arg_a_den))
                        {
                            isPol = false;
                        }

                        if (isPol == false)
                        {
                            break;
                        }

                        MCExpression.doOperation(out k, MCExpression.MCExprSymbolicOp.MCOP_DIV, k_num, k_den);

                        MCExpression.doOperation(out power, MCExpression.MCExprSymbolicOp.MCOP_MINUS, pow_num, pow_den);
                        arg_a = (arg_a_num.Length > 0) ? arg_a_num : arg_a_den;
                        // When the denominator holds a function factor at all, its argument must
                        // equal the numerator's, since two different arguments cannot form one
                        // power; otherwise an exception is raised.
                        if (string.Compare(pow_den, "0") != 0 || arg_a_den.Length != 0)
                        {
                            if (!new MCFctPolynomialElement(T, string.Empty, string.Empty, arg_a_num).hasArg(arg_a_den))
                            {
                                throw new Exception("In der Integration sind bei der Auswertung der Koeffizienten von [" + 
                                    fctName + "] zwei verschiedene Funktions-Argumente aufgetaucht!\nOperand = [" + MCExpression.limitedOnEPSL(sumEl.getOperand(), 64) +
                                    "]\narg_a_num = [" + arg_a_num + "]\narg_a_den = [" + arg_a_den + "]");
                            }

                        }

                        // Terms with equal power and argument merge by adding coefficient strings,
                        // so 2*f(t)+3*f(t) yields one element whose coefficient is the sum of 2
                        // and 3 as built by doOperation.
                        MCFctPolynomialElement el = elements.Find(x => x.isOfPower(power) && x.hasArg(arg_a));

                        if (el == null)
                        {
                            elements.Add(new MCFctPolynomialElement(T, k, power, arg_a));
                        }
                        else
                        {
                            MCExpression.doOperation(out el.coefficient.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, el.coeffStr, k);
                        }
                    }
                    else
                    {
                        // A summand without a denominator may itself be a product, function or
                        // nested term, so a recursive instance with toSort false analyses it and
                        // its elements are merged term by term.
                        MCFctPolynom fctPol = new MCFctPolynom(T, sumEl.numerator, fctName, t);
                        if (!fctPol.isFctPolynom(false))
                        {
                            isPol = false;
                        }

                        if (isPol == false)
                        {
                            break;
                        }

                        foreach (MCFctPolynomialElement ele in fctPol.elements)
                        {
                            MCFctPolynomialElement el = elements.Find(x => x.isOfPower(ele.powerStr) && x.hasArg(ele.arg_a));
                            if (el == null)
                            {
                                elements.Add(new MCFctPolynomialElement(T, ele.coeffStr, ele.powerStr, ele.arg_a));
                            }
                            else
                            {
                                MCExpression.doOperation(out el.coefficient.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, el.coeffStr, ele.coeffStr);
                            }
                        }
                    }
                }
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.PRODUCT)
            {
                // A single product becomes exactly one element.
                if (!getFctCoefficient((term as MCExpressionPlausibility.MCPlausibilityTermProduct).num, out k, out power, out arg_a))
                {
                    isPol = false;
                }
                if (isPol == true)
                {
                    elements.Add(new MCFctPolynomialElement(T, k, power, arg_a));
                }
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FRACTION)
            {
                // Same rule as a summand with a denominator, but without merging, since the list
                // is still empty here.
                if (!getFctCoefficient((term as MCExpressionPlausibility.MCPlausibilityTermFraction).num, out k_num, out pow_num, out arg_a_num))
                {
                    isPol = false;
                }

                if (!getFctCoefficient((term as MCExpressionPlausibility.MCPlausibilityTermFraction).den, out k_den, out pow_den, out arg_a_den))
                {
                    isPol = false;
                }

                if (isPol == true)
                {
                    MCExpression.doOperation(out k, MCExpression.MCExprSymbolicOp.MCOP_DIV, k_num, k_den);

                    MCExpression.doOperation(out power, MCExpression.MCExprSymbolicOp.MCOP_MINUS, pow_num, pow_den);
                    arg_a = (arg_a_num.Length > 0) ? arg_a_num : arg_a_den;

                    if (string.Compare(pow_den, "0") != 0 || arg_a_den.Length != 0)
                    {
                        if (!new MCFctPolynomialElement(T, string.Empty, string.Empty, arg_a_num).hasArg(arg_a_den))
                        {
                            throw new Exception("In der Integration sind bei der Auswertung der Koeffizienten von [" + fctName + "] zwei verschiedene Funktions-Argumente aufgetaucht!\narg_a_num = [" + arg_a_num + "]\narg_a_den = [" + arg_a_den + "]");
                        }
                    }

                    elements.Add(new MCFctPolynomialElement(T, k, power, arg_a));
                }
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.NUMBER)
            {
                // A number is a power-0 term with no function argument.
                k = (term as MCExpressionPlausibility.MCPlausibilityTermNumber).xStr;
                elements.Add(new MCFctPolynomialElement(T, k, "0", string.Empty));
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.CONSTANT)
            {
                k = (term as MCExpressionPlausibility.MCPlausibilityTermConstant).a;
                // The bare variable t is not of the form c·f(a·t)^p, so it makes the expression
                // fail; any other constant becomes a power-0 term.
                if (string.Compare(k, t) == 0)
                {
                    isPol = false;
                }
                else
                {
                    elements.Add(new MCFctPolynomialElement(T, k, "0", string.Empty));
                }
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FUNCTION)
            {
                MCPlbSymTab fct = (term as MCExpressionPlausibility.MCPlausibilityTermFunction).fct;
                string fArg = (term as MCExpressionPlausibility.MCPlausibilityTermFunction).arg;
                MCExpression.determineInnerRoundBrackets(fArg);
                // The call is rebuilt as name plus argument and parsed like a one-factor product,
                // so a fctName call and any other function both end up as a single element.
                string monoStr = (term as MCExpressionPlausibility.MCPlausibilityTermFunction).fct.name + fArg;
                if (!getFctCoefficient(monoStr, out k, out power, out arg_a))
                {
                    isPol = false;
                }
                if (isPol == true)
                {
                    MCFctPolynomialElement el = elements.Find(x => x.isOfPower(power) && x.hasArg(arg_a));
                    if (el == null)
                    {
                        elements.Add(new MCFctPolynomialElement(T, k, power, arg_a));
                    }
                    else
                    {
                        MCExpression.doOperation(out el.coefficient.str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, el.coeffStr, k);
                    }
                }
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.USER_FUNCTION)
            {
                MCFct fct = (term as MCExpressionPlausibility.MCPlausibilityTermUserFunction).fct.mcFct;
                // An abstract user function has no body to inspect: if it depends on t no decision
                // is possible and an exception is thrown, otherwise its name becomes a power-0
                // coefficient.
                if (fct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    if (fct.dependsReallyOn(T, t))
                    {
                        throw new Exception("Die abstrakte Funktion [" +fct.name+ "] kann nicht eindeutig als Polynom oder als kein Polynom erkannt werden! Sie ist von ["+t+"] abhängig, aber ansonsten unbekannt!");
                    }
                    else
                    {
                        elements.Add(new MCFctPolynomialElement(T, fct.name, "0", string.Empty));
                    }
                }
                else if (fct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    // A substitutable function is analysed through its body; if that fails, it
                    // still counts as a constant term when it is free of t.
                    MCFctPolynom fctPol = new MCFctPolynom(T, fct.fctStr, fctName, t);
                    if (fctPol.isFctPolynom(false))
                    {
                        elements = fctPol.elements;
                    }
                    else if (!fct.dependsReallyOn(T, t))
                    {
                        elements.Add(new MCFctPolynomialElement(T, fct.name, "0", string.Empty));
                    }
                    else
                    {
                        isPol = false;
                    }
                }
                else
                {
                    isPol = false;
                }
            }
            else if (term.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.MATRIX_ELEMENT)
            {
                string matEl_Str = (term as MCExpressionPlausibility.MCPlausibilityTermMatrixElement).matStr + (term as MCExpressionPlausibility.MCPlausibilityTermMatrixElement).argStr;
                // A matrix element is simplified first; only a scalar result is analysed further,
                // by a recursive instance.
                MCSymTab ret = new MCExpressionSimplify(T).simplify(matEl_Str);
                if (ret.isScalar())
                {
                    MCFctPolynom fctPol = new MCFctPolynom(T, ret.simplified_Str, fctName, t);
                    if (fctPol.isFctPolynom(false))
                    {
                        elements = fctPol.elements;
                    }
                    else
                    {
                        isPol = false;
                    }
                }
                else
                {
                    isPol = false;
                }
            }
            else
            {
                isPol = false;
            }

            if (isPol == false)
            {
                // Failure is reported through a null list, which reAssemble turns into "0" and the
                // final test into false.
                elements.Clear();
                elements = null;
            }
            else
			{
			    // A leading minus on the whole term is applied to every collected element.
			    if(term.negative)
				{
				    changeSign();
				}
                if (toSort)
                {
                    postPrepare();
                }
            }
            // The null-conditional makes a null list compare as false, so failure and an empty
            // list both return false.
            return elements?.Count > 0;
        }

        /// <summary>
        /// Replaces each power and coefficient string with a readable high-precision rendering of
        /// its numeric value; it needs a non-null list whose numeric values evalPowers and
        /// evalCoefficients have already set.
        /// </summary>
        private void createStrValuesFromNumericValues(MCOptions mcOptHigh)
        {
            foreach (MCFctPolynomialElement ele in this.elements)
            {
                ele.power.str_value = ele.power.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                ele.coefficient.str_value = ele.coefficient.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
            }
        }

        /// <summary>
        /// Evaluates each power string to a number; a matrix result aborts with an exception, and
        /// the complex flag is recomputed from scratch on each call.
        /// </summary>
        private void evalPowers()
        {
            hasComplexPowers = false;
            if (elements == null) return;
            foreach (MCFctPolynomialElement ele in elements)
            {
                MCSymTab ret = mcExpressionEval.eval(ele.power.str_value);
                if (!ret.isScalar())
                {
                    throw new Exception("In Polynomberechnung ist eine Matrix (kein Scalar) im Exponent aufgetreten:\r\nPolynom: [" +
                        MCExpression.limitedOnEPSL(this.str, 64) + "]\r\nExponent speziell: [" + MCExpression.limitedOnEPSL(ele.power.str_value, 64) + "]!");
                }
                ele.power.getNumericValueFrom(ret.mcScalar);
                if (ele.power.isComplex()) hasComplexPowers = true;
            }
        }

        /// <summary>
        /// Works like evalPowers for coefficients, but evaluates the scalar's high-precision string
        /// rather than str_value.
        /// </summary>
        private void evalCoefficients()
        {
            hasComplexCoefficients = false;
            if (elements == null) return;
            for (int k = 0; k < elements.Count; ++k)
            {
                MCScalar coeff = elements[k].coefficient;
                MCSymTab ret = mcExpressionEval.eval(coeff.getStringValue(MCOptions.MCPrecision.HIGH));
                if (!ret.isScalar())
                {
                    throw new Exception("In Polynomberechnung ist eine Matrix (kein Scalar) im Koeffizienten aufgetreten:\r\nPolynom: [" +
                        MCExpression.limitedOnEPSL(this.str, 64) + "]\r\nKoeffizient speziell: [" + MCExpression.limitedOnEPSL(coeff.str_value, 64) + "]!");
                }
                coeff.getNumericValueFrom(ret.mcScalar);
                if (coeff.isComplex()) hasComplexCoefficients = true;
            }
        }

        private void sortAndEvalPowers()
        {
            if (elements == null) return;
            evalPowers();
            // Sorts by descending power, so powers 1, 3, 0 become 3, 1, 0; if any power is
            // complex, all terms are compared by magnitude instead of real value. List.Sort is not
            // stable, so terms with equal keys may change places.
            elements.Sort(delegate (MCFctPolynomialElement a, MCFctPolynomialElement b)
            {
                if (hasComplexPowers)
                {
                    double dif_pow = MCScalar.abs(b.power) - MCScalar.abs(a.power);
                    return (dif_pow > 0.0) ? 1 : (dif_pow < 0.0) ? -1 : 0;
                }
                else
                {
                    double dif_pow = b.power.d_value - a.power.d_value;
                    return (dif_pow > 0.0) ? 1 : (dif_pow < 0.0) ? -1 : 0;
                }
            });
        }

        /// <summary>
        /// Removes every element whose isZero holds and returns how many went. If nothing is left,
        /// one zero term of power 0 is inserted, keeping the first original element's argument, or
        /// "0" when the list started empty, and the count drops by one for it: three zero terms
        /// give 2. The list must not be null.
        /// </summary>
        public int removeZeroElements()
        {
            MCFctPolynomialElement el = null;
            int cnt_del = 0;
            if (elements.Count > 0)
            {
                el = elements[0];
                cnt_del = elements.RemoveAll(x => x.isZero());
            }
            if (elements.Count == 0)
            {
                // The placeholder's coefficient and power are set both numerically and as the
                // string "0", so it needs no further evaluation.
                MCScalar coefficientZero = new MCScalar(0.0);
                coefficientZero.str_value = "0";
                MCScalar power = new MCScalar(0.0);
                power.str_value = "0";
                elements.Add(new MCFctPolynomialElement(T, "0", "0", el?.arg_a ?? "0"));
                elements[0].coefficient = coefficientZero;
                elements[0].power = power;
                --cnt_del;
            }
            return cnt_del;
        }

        /// <summary>
        /// Normalizes every coefficient string through the plausibility check before
        /// evalCoefficients reads it.
        /// </summary>
        private void checkCoefficentsPlausibility()
        {
            foreach (MCFctPolynomialElement ele in elements)
            {
                ele.coefficient.str_value = T.checkPlausibility(ele.coefficient.getStringValue(MCOptions.MCPrecision.HIGH));
            }
        }
    }
}
