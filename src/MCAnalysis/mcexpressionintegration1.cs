/*
 * Turns each classified integration term into one normalized expression string with respect to the
 * integration variable t. Each term class overrides normalize and getTermType. Function,
 * user-function and matrix-element terms evaluate or simplify their parts, then hand the new text
 * back to T.getTermTypeData and normalize it again, so normalization recurses until a form stops
 * changing. The term's negative flag is applied last: through negativeEach for built results, or
 * as a plain leading minus for constants, numbers and variables. Matrices and undefined symbols
 * raise exceptions instead. MCIntResult carries either the string or a pattern with its pole list,
 * and MCIntSumOperand and MCIntFxOperand hold numerator and denominator parts.
 */
using System;
using System.Collections.Generic;

namespace MCAnalysis
{
    public partial class MCExpressionIntegration : MCExpression
    {
        /********************
         * Integration Terms
         */
        public partial class MCIntegrationTermFunction : MCIntegrationTerm
        {
            /// <summary>
            /// Rewrites the call fct.name + arg into a simpler form: sqr/sqrt become pow, Value()
            /// is evaluated, Int/Diff/sum/product calls are reduced, exp(a*t+b) is split, and
            /// constant-exponent powers are split into constant and t-dependent factors. Any
            /// function not handled keeps its original text. An exception is thrown when a needed
            /// evaluation does not yield a scalar or when a Dirac argument is not of type ax+b.
            /// </summary>
            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!!
            {
                // This is the default, so every branch that does not assign result leaves the call
                // text unchanged.
                string result = fct.name + arg;

                // convert sqr() and sqrt() into pow()
                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt)
                {
                    // sqr and sqrt are expressed as pow so that the pow branch below handles them.
                    // The pow symbol must be found for the variable t; if it is missing, the
                    // internal data error is thrown.
                    MCIntSymTab mcISym_pow = T.integrationSymLook("pow", t);
                    if (mcISym_pow == null)
                        throw new Exception("Interner Datenfehler bei Plausibilitätsprüfung von Funktion " + fct.name + ": \r\n[" + fct.name + limitedOnEPSL(arg) + "]");

                    // Example: for sqrt(x+1), if determineInnerRoundBrackets yields x+1, then arg
                    // becomes (x+1,0.5) and the call is handled as pow(x+1,0.5) from here on.
                    string exponent_str = fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr ? "2" : "0.5";
                    arg = "(" + determineInnerRoundBrackets(arg) + ","+ exponent_str+")";
                    // fct and arg are fields and are overwritten here, so this object now
                    // describes the pow call, also for any later use of it.
                    fct = mcISym_pow;
                }

                // Cases are chosen by argument count (MCFct1, MCFct2, MCFct3); any other id keeps
                // the call text.
                switch (fct.id)  // there is finally no further argument substructure
                {
                    case MCSymTab.MCExprId.MCFct1:  // let's start with a function with one argument
                        {
                            // arg1 is the first argument of the call. arg keeps the whole
                            // bracketed list, which is why the rewrites below append arg directly
                            // to a new function name.
                            getFirstFctArg(fct, arg, out string arg1);

                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                            {
                                // Value() is evaluated numerically right away. Its scalar replaces
                                // the call as a high-precision readable number, and a non-scalar
                                // outcome aborts.
                                MCExpressionEval mcE = new MCExpressionEval(T);
                                MCSymTab mcR = mcE.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (!mcR.isScalar())
                                    throw new Exception("Zwischenergebnis (Value) der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder kein Skalar berechnet werden.\r\n[" + limitedOnEPSL(fct.name + arg) + "]");
                                result = mcR.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                            {
                                // Log functions get no special rewrite here and continue to the
                                // switch on mcTrigFunction below.
                                if (fct.isLogFunction())
                                    // Spezialfall wird hier ausgelassen
                                    ;
                                else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                                {
                                    // exp is split only when its argument is a polynomial in t
                                    // with exactly two elements: the first of power 1 and the
                                    // second of power 0, in that order, i.e. a*t+b.
                                    MCPolynom mcPoly = new MCPolynom(T, arg1, t);
                                    if (mcPoly.isPolynom(true))
                                    {
                                        List<MCPolynomialElement> xs = mcPoly.elements;
                                        if (xs.Count == 2 && xs[0].isOfPower(1.0) && xs[1].isOfPower(0.0))
                                        {
                                            // Example: exp(3*t+2) builds ms from 3 and t, and the
                                            // result is the product of exp(2) and exp(3*t),
                                            // separating the constant factor from the t-dependent
                                            // one.
                                            doOperation(out string ms, MCExprSymbolicOp.MCOP_MUL, xs[0].coeffStr, t);
                                            string exp1_Str = "exp(" + ms + ")";
                                            string exp2_Str = "exp(" + xs[1].coeffStr + ")";
                                            doOperation(out result, MCExprSymbolicOp.MCOP_MUL, exp2_Str, exp1_Str);
                                            // This break leaves the switch on fct.id, so the
                                            // reciprocal rewrites below are skipped and only the
                                            // sign is applied. Other exp arguments go on to that
                                            // switch.
                                            break;
                                        }
                                    }
                                }
                                else if (fct.isDiracFunction() && (!T.isReallyIndependentOf(arg1, t)))
                                {
                                    /* handle all functions for which the argument depends on integration variable */
                                    if (!T.getAxpB(arg1, t, out string x, out string c2_Str, out string c4Dirac_Str))
                                        throw new Exception("Das Argument [" + limitedOnEPSL(arg1) + "] der Dirac-Funktion kann nicht als Typ ax+b erkannt werden!\r\nBei der Dirac()- und der Heaviside()-Funktion können nur Argumente vom Typ ax+b bearbeitet werden!");

                                    // The argument must be of type ax+b in t. The result is the
                                    // string that getCommonDiracStr builds from the third output
                                    // of getAxpB, divided by the absolute value of the first
                                    // output. A Dirac function whose argument does not depend on t
                                    // goes to the switch below instead.
                                    doOperation(out result, MCExprSymbolicOp.MCOP_DIV, getCommonDiracStr(c4Dirac_Str), getAbsOf(x));

                                    // Leaves the switch on fct.id as well.
                                    break;
                                } /* END OF special part for functions with argument depending on integration variable */

                                // Reciprocal functions are expressed through cos, sin, cosh and
                                // sinh, and their inverses through acos, asin, arcosh and arsinh
                                // of the reciprocal argument.
                                switch (fct.mcTrigFunction)
                                { // here start all functions which does not depend on integration variable
                                    case MCSymTab.MCTrigFct.MCSec:      // Function: sec(alpha)=1/cosalpha
                                        // Because arg still carries its brackets, sec(x) becomes
                                        // 1/cos(x).
                                        result = "1/cos" + arg;
                                        break;
                                    case MCSymTab.MCTrigFct.MCCosec:      // Function: cosec(alpha)=1/sinalpha
                                        result = "1/sin" + arg;
                                        break;
                                    case MCSymTab.MCTrigFct.MCSech:      // Function: sech(alpha)=1/coshalpha
                                        result = "1/cosh" + arg;
                                        break;
                                    case MCSymTab.MCTrigFct.MCCosech:      // Function: cosech(alpha)=1/sinhalpha
                                        result = "1/sinh" + arg;
                                        break;
                                    case MCSymTab.MCTrigFct.MCASec:      // Function: asec(alpha)=acos(1/alpha)
                                        // The reciprocal 1/arg first goes through
                                        // checkPlausibility, and the returned string is wrapped in
                                        // the inverse function. So asec(x) becomes acos of that
                                        // checked string, and the three cases below work the same
                                        // way.
                                        string res_sec = new MCExpressionPlausibility(T).checkPlausibility("1/" + arg);
                                        result = "acos(" + res_sec + ")";
                                        break;
                                    case MCSymTab.MCTrigFct.MCACosec:      // Function: acosec(alpha)=asin(1/alpha)
                                        string res_cosec = new MCExpressionPlausibility(T).checkPlausibility("1/" + arg);
                                        result = "asin(" + res_cosec + ")";
                                        break;
                                    case MCSymTab.MCTrigFct.MCArSech:      // Function: arsech(alpha)=arcosh(1/alpha)
                                        string res_arsech = new MCExpressionPlausibility(T).checkPlausibility("1/" + arg);
                                        result = "arcosh(" + res_arsech + ")";
                                        break;
                                    case MCSymTab.MCTrigFct.MCArCosech:      // Function: arcosech(alpha)=arsinh(1/alpha)
                                        string res_arcosech = new MCExpressionPlausibility(T).checkPlausibility("1/" + arg);
                                        result = "arsinh(" + res_arcosech + ")";
                                        break;
                                    default:
                                        // Any other one-argument function keeps its call text.
                                        result = fct.name + arg;
                                        break;
                                }
                                // Leaves the switch on fct.id after the rewrite.
                                break;
                            }
                        } // end of case function with one argument
                        break;

                    case MCSymTab.MCExprId.MCFct2:
                        // Int() is simplified as a whole; a non-scalar outcome aborts.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                        {
                            // special case of Int(): simplify the whole expression
                            MCSymTab mcR = new MCExpressionSimplify(T).simplify(fct.name + arg);
                            if (!mcR.isScalar())
                                throw new Exception("Zwischenergebnis der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden.\r\n[" + limitedOnEPSL(fct.name + arg) + "]");
                            result = mcR.simplified_Str;
                            // If the simplified text no longer starts with the function name, the
                            // integral was resolved, so the new text is classified and normalized
                            // recursively. A text that still starts with the name is kept as is,
                            // which ends the recursion.
                            if (!result.StartsWith(fct.name))
                                result = T.getTermTypeData(result, t).normalize(t, isInDenominator).str; // let's check again
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                        {
                            // Sonderfall: hier müssen wir auch die Differentiale auswerten
                            MCSymTab mcR = new MCExpressionSimplify(T).simplify(fct.name + arg);
                            if (!mcR.isScalar())
                                throw new Exception("Zwischenergebnis (Differential) in der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden.\r\n[" + limitedOnEPSL(fct.name + arg) + "]");
                            result = mcR.simplified_Str;
                            // Diff is normalized again whenever the simplified text differs in any
                            // way from the original call; identical text stops the recursion.
                            if (string.Compare(result, fct.name + arg) != 0)
                                result = T.getTermTypeData(result, t).normalize(t, isInDenominator).str; // let's check again
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                        {
                            // arg1 is the base and arg2 the exponent of pow.
                            getFirstAndSecondFctArg(fct, arg, out string arg1, out string arg2);
                            string basis_Str = arg1;
                            string exponent_Str = arg2;
                            // An exponent that depends on t cannot be split into factors, so the
                            // power is rewritten through exp and log. Example: pow(2,t) becomes
                            // exp of the product of log(2) and t.
                            if (!T.isReallyIndependentOf(arg2, t))
                            { // Ausdruck im Exponent abhaengig von der Integrationsvariable: pow(a,b) = exp(log(a)*b)
                                doOperation(out string mt, MCExprSymbolicOp.MCOP_MUL, "log(" + arg1 + ")", arg2);
                                result = "exp(" + mt + ")";
                            }
                            else
                            {
                                /* case 1: Ausdruck der Form  const*xexp */
                                string x_Str = basis_Str;
                                string expon_str = exponent_Str;
                                isSingleNumber(expon_str, out _);  // exponent ist konstant
                                // With a constant exponent, the base is classified again to see
                                // whether it is a product or a fraction whose factors can be
                                // raised one by one.
                                MCIntegrationTerm mcIT = T.getTermTypeData(x_Str, t);
                                if (mcIT.getTermType() == MCIntegrationTermType.PRODUCT || mcIT.getTermType() == MCIntegrationTermType.FRACTION)   // die Basis ist ein Produkt und bzw. oder ein Bruch
                                {
                                    // num_Str and den_Str collect the constant factors of
                                    // numerator and denominator. mul_Str and div_Str collect the
                                    // already raised t-dependent factors. All four start at 1 as
                                    // neutral factors.
                                    string num_Str = "1", den_Str = "1", mul_Str = "1", div_Str = "1";
                                    string strCurrent = mcIT.getTermType() == MCIntegrationTermType.PRODUCT ? (mcIT as MCIntegrationTermProduct).num : (mcIT as MCIntegrationTermFraction).num;
                                    // deBraceExpression removes enclosing brackets so the factors
                                    // inside can be split. If isToBraceableMulOperand reports the
                                    // debraced string, the bracketed text is scanned instead and
                                    // stays one factor.
                                    string strWork = deBraceExpression(strCurrent);
                                    if (isToBraceableMulOperand(strWork))
                                        strWork = strCurrent;

                                    /* start with numerator */
                                    int l1 = 0;
                                    // l1 is the scan position in strWork; l2 counts the factors
                                    // read so far.
                                    int l2 = 0;
                                    string arg1_Str, arg_Str;
                                    while (l1 < strWork.Length)
                                    {
                                        // Each partial expression is one factor. After the first,
                                        // it still carries the leading '*' that joined it to the
                                        // previous factor.
                                        arg1_Str = determineNextPartialExpression(strWork[l1..]);
                                        if (arg1_Str == null)
                                            throw new Exception("Unerwarteter Teilausdruck in Integrationsterm-Ermittlungsroutine eines FxOperanden - dort im Produkt eines FxOperanden!:\r\n" + limitedOnEPSL(strWork));
                                        // Every factor after the first must start with '*'; any
                                        // other character aborts.
                                        if (arg1_Str[0] != '*' && l2 > 0)
                                            throw new Exception("Unerwartetes Zeichen [" + arg1_Str[0] + "] in IntegrationsTermMultiplier eines FxOperanden an Position [" + l2 + "]!:\r\n" + limitedOnEPSL(strWork));
                                        l2 += 1;    // at least, l2=1 now
                                        // The sign sits at index 0 for the first factor and at
                                        // index 1, behind the '*', for later ones. Each minus
                                        // found flips the sign of the whole term and is stripped
                                        // from the factor. Example: in -a*-t both minus signs flip
                                        // negative, so they cancel.
                                        if (arg1_Str[l2 == 1 ? 0 : 1] == '-')
                                        {
                                            arg_Str = arg1_Str[(l2 == 1 ? 1 : 2)..];
                                            mcIT.negative = !mcIT.negative;
                                        }
                                        else
                                            arg_Str = l2 == 1 ? arg1_Str : arg1_Str[1..];
                                        // The '*' is part of the length, so a missing '*' shows up
                                        // at the start of the next factor, not here.
                                        l1 += arg1_Str.Length;  // don't check for "*", it will be at address l1 and cause an exception in next run (if necessary)

                                        // Factors equal to one are dropped. A t-dependent factor
                                        // is raised to the exponent at once and multiplied into
                                        // mul_Str. A constant factor goes unraised into num_Str,
                                        // which is raised as a whole later.
                                        if (!isNumberOne(arg_Str))
                                        {
                                            if (!T.isReallyIndependentOf(arg_Str, t))
                                                doOperation(out mul_Str, MCExprSymbolicOp.MCOP_MUL, mul_Str, getPowerFunctionString(arg_Str, expon_str));    // arg depends on the integration variable
                                            else
                                                doOperation(out num_Str, MCExprSymbolicOp.MCOP_MUL, num_Str, arg_Str);  // it's independent of the integration variable
                                        }
                                    }

                                    /* go on with denominator, if present */
                                    if (mcIT.getTermType() == MCIntegrationTermType.FRACTION)
                                    {
                                        l1 = 0;
                                        l2 = 0;
                                        // The same scan now runs on the denominator, feeding
                                        // div_Str and den_Str, and can flip the sign again.
                                        strCurrent = (mcIT as MCIntegrationTermFraction).den; // that's now den instead of num as before
                                        strWork = deBraceExpression(strCurrent);
                                        if (isToBraceableMulOperand(strWork))
                                            strWork = strCurrent;
                                        while (l1 < strWork.Length)
                                        {
                                            arg1_Str = determineNextPartialExpression(strWork[l1..]);
                                            if (arg1_Str == null)
                                                throw new Exception("Unerwarteter Teilausdruck in Integrationsterm-Ermittlungsroutine eines FxOperanden - dort im Fraction eines FxOperanden!:\r\n" + limitedOnEPSL(strWork));
                                            if (arg1_Str[0] != '*' && l2 > 0)
                                                throw new Exception("Unerwartetes Zeichen [" + arg1_Str[0] + "] in IntegrationsTermMultiplier (dort im Fraction) eines FxOperanden an Position [" + l2 + "]!:\r\n" + limitedOnEPSL(strWork));
                                            l2 += 1;    // at least, l2=1 now
                                            if (arg1_Str[l2 == 1 ? 0 : 1] == '-')
                                            {
                                                arg_Str = arg1_Str[(l2 == 1 ? 1 : 2)..];
                                                mcIT.negative = !mcIT.negative;
                                            }
                                            else
                                                arg_Str = l2 == 1 ? arg1_Str : arg1_Str[1..];
                                            // As in the numerator, the '*' is counted in the
                                            // advance.
                                            l1 += arg1_Str.Length;  // don't check for "*", it will be at address l1 and cause an exception in next run (if necessary)

                                            if (!isNumberOne(arg_Str))
                                            {
                                                if (!T.isReallyIndependentOf(arg_Str, t))
                                                    doOperation(out div_Str, MCExprSymbolicOp.MCOP_MUL, div_Str, getPowerFunctionString(arg_Str, expon_str));    // arg depends on the integration variable
                                                else
                                                    doOperation(out den_Str, MCExprSymbolicOp.MCOP_MUL, den_Str, arg_Str);  // it's independent of the integration variable
                                            }
                                        }
                                    }

                                    /* combine to result */
                                    if (mcIT.negative)
                                        doOperation(out num_Str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, num_Str);
                                    // The collected sign has just been put on the constant
                                    // numerator, before raising. The final form is the power of
                                    // num_Str/den_Str, times mul_Str, divided by div_Str. Example:
                                    // pow(3*t,2) gives num_Str 3 and mul_Str the power string of t
                                    // with 2, so the result is the power of 3/1 times that factor,
                                    // divided by 1.
                                    doOperation(out result, MCExprSymbolicOp.MCOP_DIV, num_Str, den_Str);
                                    string arg_Str2 = getPowerFunctionString(result, expon_str);
                                    doOperation(out result, MCExprSymbolicOp.MCOP_MUL, arg_Str2, mul_Str);
                                    doOperation(out result, MCExprSymbolicOp.MCOP_DIV, result, div_Str);
                                }
                                else
                                    result = getPowerFunctionString(x_Str, expon_str); // no multiplier at all, but simple power - that's easy
                            }
                        }
                        else
                        {  /* product(), sum() and all others - result is not reduced any further*/
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                            {
                                string firstArgs_Str = getFirstAndSecondFctArg(fct, arg, out string arg1, out string arg2);
                                // firstArgs_Str covers the first two arguments. Skipping two more
                                // characters past its length yields the rest of the list, which is
                                // used as the third argument.
                                string arg3_Str = arg.Substring(firstArgs_Str.Length + 2);
                                // Product and sum are evaluated only when the first argument
                                // depends on t and the second and third do not; otherwise their
                                // text is kept.
                                if (!T.isReallyIndependentOf(arg1, t) && T.isReallyIndependentOf(arg2, t) && T.isReallyIndependentOf(arg3_Str, t))
                                {
                                    // we can evaluate the whole expression and reduce it
                                    MCSymTab mcR = new MCExpressionSimplify(T).simplify(fct.name + arg);
                                    if (!mcR.isScalar())
                                        throw new Exception("Zwischenergebnis (" + (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct ? "des Produkts" : "der Summe") + ") in der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden.\r\n[" + limitedOnEPSL(fct.name + arg) + "]");
                                    result = mcR.simplified_Str;
                                    // Same resolution check as for Int(): a result still starting
                                    // with the function name is kept.
                                    if (!result.StartsWith(fct.name))
                                        result = T.getTermTypeData(result, t).normalize(t, isInDenominator).str; // let's check again
                                }
                                else
                                    result = fct.name + arg;
                            }
                            else
                                result = fct.name + arg;
                        }
                        break; // end of functions with 2 arguments

                    case MCSymTab.MCExprId.MCFct3:
                        // Diff2 and DiffN are handled like Diff: simplify, abort on a non-scalar
                        // result, and normalize again only when the text changed.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2 || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                        {
                            // here, we have to evaluate differential code of order 2 or n
                            MCSymTab mcR = new MCExpressionSimplify(T).simplify(fct.name + arg);
                            if (!mcR.isScalar())
                                throw new Exception("Zwischenergebnis (2- oder n-faches Differential) der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden.\r\n[" + limitedOnEPSL(fct.name + arg) + "]");
                            result = mcR.simplified_Str;
                            if (string.Compare(result, fct.name + arg) != 0)
                                result = T.getTermTypeData(result, t).normalize(t, isInDenominator).str; // let's check again
                        }
                        else
                            result = fct.name + arg;
                        break; // end of functions with 3 arguments

                    default:  // other syntax unknown
                        result = fct.name + arg;
                        break;
                } /* end of all functions*/

                // The term's own sign is applied once, to the final string, through negativeEach.
                if (negative)
                    result = negativeEach(result);

                // Pattern and pole list stay null in this result.
                return new MCIntResult(result);
            }
            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.FUNCTION; }
        }

        /// <summary>
        /// Term for a call of a user-defined function. An abstract function is kept by its name if
        /// it does not depend on t; otherwise the function's definition text is classified and
        /// normalized in place of the call.
        /// </summary>
        private class MCIntegrationTermUserFunction : MCIntegrationTerm
        {
            private MCIntSymTab fct;

            public MCIntegrationTermUserFunction(MCExpressionIntegration mcTEI, MCIntSymTab mcIntSymTab, bool negativeFlag)
            {
                fct = mcIntSymTab;
                negative = negativeFlag;
                T = mcTEI;
            }

            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!!
            {
                string result;

                // User-Funktion lesen
                if (fct.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    // An abstract function has no definition to expand, so one that depends on t,
                    // even indirectly, makes the integral impossible and throws.
                    if (fct.mcFct.dependsReallyOn(T, t))
                        // Sonderfall: abstrakte Funktion hängt (auch indirekt) von der Integrationsvariable ab! - das geht nicht!
                        throw new Exception("Das Integral mit der abstrakten Funktion [" + fct.mcFct.name + "] kann nicht berechnet werden! Die Funktion ist von der Integrationsvariable [" + t + "] abhängig definiert, aber unbekannt!");
                    else
                        result = fct.mcFct.name;
                }
                else
                {
                    // The definition string fctStr is prepared with prepareForProcessing,
                    // classified with getTermTypeData and normalized recursively, so the call is
                    // replaced by its normalized body.
                    MCIntegrationTerm mcIT = T.getTermTypeData(prepareForProcessing(fct.mcFct.fctStr), t);
                    result = mcIT.normalize(t, isInDenominator).str;
                }

                if (negative)
                    result = negativeEach(result);

                return new MCIntResult(result);
            }
            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.USER_FUNCTION; }
        } // end of MCIntegrationTermUserFunction

        /// <summary>
        /// Constant term: normalize returns the stored text with a plain leading minus when
        /// negative, e.g. a = c gives -c, without going through negativeEach.
        /// </summary>
        private class MCIntegrationTermConstant : MCIntegrationTerm
        {
            /// <summary>
            /// Text of the constant as it appeared in the expression.
            /// </summary>
            public string a;

            public MCIntegrationTermConstant(MCExpressionIntegration mcTEI, string str1, bool negativeFlag)
            {
                a = str1;
                negative = negativeFlag;
                T = mcTEI;
            }

            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!!
            {
                return new MCIntResult(negative ? "-" + a : a);
            }
            public override MCIntegrationTermType getTermType()
            {
                return MCIntegrationTermType.CONSTANT;
            }
        } // end of MCIntegrationTermConstant

        /// <summary>
        /// Matrix term: normalize always throws, since a whole matrix can't be integrated; single
        /// elements are handled by MCIntegrationTermMatrixElement.
        /// </summary>
        private class MCIntegrationTermMatrix : MCIntegrationTerm
        {
            /// <summary>
            /// Used only for its name in the exception message.
            /// </summary>
            private MCIntSymTab mcIntSymTab;

            public MCIntegrationTermMatrix(MCExpressionIntegration mcTEI, MCIntSymTab mcPlb, bool negativeFlag)
            {
                mcIntSymTab = mcPlb;
                negative = negativeFlag;
                T = mcTEI;
            }

            // it is always an exception, since matrices cannot be integrated
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                throw new Exception("In der Integration tritt die Matrix [" + mcIntSymTab.name + "] auf!\r\n\r\nEine Integration einer Matrix ist hier nicht möglich! - wohl aber der Zugriff auf einzelne Matrixelemente und deren Integration.");
            }
            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.MATRIX; }
        } // end of MCIntegrationTermMatrix

        /// <summary>
        /// Term for one element of a matrix or vector. normalize finds the 1-based row and column,
        /// reads the element's value text and normalizes that text as a new term.
        /// </summary>
        private class MCIntegrationTermMatrixElement : MCIntegrationTerm
        {
            private MCIntSymTab mcIntSymTab;
            private string matStr;
            private string argStr;
            /// <summary>
            /// Both start at -1; an index that does not evaluate to a real scalar leaves its value
            /// unchanged. The fields keep the indices of the last normalize call.
            /// </summary>
            private int row, column;

            // here we may have declared as number of the MatrixElement an abstract element, an expression or and number
            // declared: actual value (i.e. reference value) of these either abstract element or expression is expected
            public MCIntegrationTermMatrixElement(MCExpressionIntegration mcTEI, MCIntSymTab mcInt, string mat, string arg, bool negativeFlag)
            {
                mcIntSymTab = mcInt;
                matStr = mat;
                argStr = arg;
                negative = negativeFlag;
                T = mcTEI;
                row = -1;
                column = -1;
            }

            /// <summary>
            /// The source of the matrix depends on mcIntSymTab. If it is null, matStr is simplified
            /// into a matrix here. Otherwise the symbol is a stored matrix, a user function
            /// returning a matrix, or a function call whose argument list is followed by the index.
            /// </summary>
            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!
            {
                string result;
                if (mcIntSymTab == null)
                {
                    // direct calculation of one matrix element - not using mcIntSymTab
                    MCExpressionEval mcEval = new MCExpressionEval(T);
                    MCExpressionSimplify mcSimp = new MCExpressionSimplify(T);

                    // getInnerMatrixBracketsArgs splits the index into arg and, for two indices,
                    // arg1. argType 0 means a single index, i.e. a vector element whose column is
                    // fixed to 1.
                    getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, matStr, argStr, out string arg, out int argType, out string arg1);
                    if (argType == 0)
                    {   // Vector
                        MCSymTab mcR_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                        if (mcR_.isRealScalar())
                        {
                            // The cast truncates toward zero, so an index value of 2.7 selects row
                            // 2.
                            row = (int)mcR_.mcScalar.d_value;
                            column = 1;
                        }
                    }
                    else
                    {
                        MCSymTab mcRowExpr_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                        MCSymTab mcColExpr_ = mcEval.eval(arg1, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                        if (mcRowExpr_.isRealScalar() && mcColExpr_.isRealScalar())
                        {
                            row = (int)mcRowExpr_.mcScalar.d_value;
                            column = (int)mcColExpr_.mcScalar.d_value;
                        }
                    }

                    // matStr must simplify to a matrix. An index that failed to evaluate is still
                    // -1 and is caught by the range check below.
                    MCSymTab mcR_1 = mcSimp.simplify(matStr, MCExpressionSimplify.MCSimplifyPurpose.NO_PURPOSE);
                    if (mcR_1.isMatrix() == false)
                        throw new Exception("Fehler in der Bestimmung der Matrix " + matStr + " !\r\nEs ergibt weder eine Matrix noch ein Vektor!");
                    // Indices are 1-based: for a 3x2 matrix, rows 1..3 and columns 1..2 pass, and
                    // the element is read at m[row-1, column-1].
                    if (row < 1 || row > mcR_1.mcMat.rows || column < 1 || column > mcR_1.mcMat.columns)
                        throw new Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements von " + matStr + " !\r\nMatrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");

                    result = mcR_1.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);

                    // evaluate integration term of result
                    MCIntegrationTerm mcIT = T.getTermTypeData(result, t);
                    // The element text can itself be an expression in t, so it is classified and
                    // normalized like any other term before the sign is applied.
                    result = mcIT.normalize(t, isInDenominator).str;
                    if (negative)
                        result = negativeEach(result);

                    return new MCIntResult(result);
                }
                else if (mcIntSymTab != null)
                {
                    // check some other cases
                    switch (mcIntSymTab.mcIntExprId)
                    {
                        // Stored matrix: the element is read directly from mcIntSymTab.mcMat
                        // without simplification, and the range check runs right after the indices
                        // are evaluated.
                        case MCIntSymTab.MCIntExprId.MCMatrix:
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcIntSymTab.name, argStr, out string arg, out int argType, out string arg1);

                            if (argType == 0)
                            {   // Vector
                                MCExpressionEval mcEval = new MCExpressionEval(T);
                                MCSymTab mcR_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (mcR_.isRealScalar())
                                {
                                    row = (int)mcR_.mcScalar.d_value;
                                    column = 1;
                                    if (row < 1 || row > (mcIntSymTab.mcMat.rows) || column < 1 || column > (mcIntSymTab.mcMat.columns))
                                        throw new Exception("Fehler in der Bestimmung des Vektorelements von " + mcIntSymTab.name + " !\r\nMatrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");
                                }

                            }
                            else
                            {
                                MCExpressionEval mcEval = new MCExpressionEval(T);
                                MCSymTab mcRowExpr_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                MCSymTab mcColExpr_ = mcEval.eval(arg1, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (mcRowExpr_.isRealScalar() && mcColExpr_.isRealScalar())
                                {
                                    row = (int)mcRowExpr_.mcScalar.d_value;
                                    column = (int)mcColExpr_.mcScalar.d_value;
                                    if (row < 1 || row > mcIntSymTab.mcMat.rows || column < 1 || column > mcIntSymTab.mcMat.columns)
                                        throw new Exception("Fehler in der Bestimmung des Matrixelements von " + mcIntSymTab.name + " !\r\nElement [" + row + " , " + column + "] existiert nicht! (out of Range!)");
                                }
                            }

                            // copy result and evaluate it normally
                            result = mcIntSymTab.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);

                            // evaluate result with respect to integration variable
                            MCIntegrationTerm mcIT = T.getTermTypeData(result, t);
                            // Normalized the same way as in the direct case above.
                            result = mcIT.normalize(t, isInDenominator).str;
                            if (negative)
                                result = negativeEach(result);

                            return new MCIntResult(result);

                        // User function returning a matrix: its name is simplified into a matrix,
                        // and the element is taken from that result after the range check.
                        case MCIntSymTab.MCIntExprId.MCFctUser:
                            // The out variables declared in the MCMatrix section are reused here,
                            // because all sections of a switch block share one scope.
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcIntSymTab.name, argStr, out arg, out argType, out arg1);

                            if (argType == 0)
                            {   // Vector
                                MCExpressionEval mcEval = new MCExpressionEval(T);
                                MCSymTab mcR_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (mcR_.isRealScalar())
                                {
                                    row = (int)mcR_.mcScalar.d_value;
                                    column = 1;
                                }

                            }
                            else
                            {
                                MCExpressionEval mcEval = new MCExpressionEval(T);
                                MCSymTab mcRowExpr_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                MCSymTab mcColExpr_ = mcEval.eval(arg1, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (mcRowExpr_.isRealScalar() && mcColExpr_.isRealScalar())
                                {
                                    row = (int)mcRowExpr_.mcScalar.d_value;
                                    column = (int)mcColExpr_.mcScalar.d_value;
                                }
                            }

                            // copy result and evaluate it normally
                            MCSymTab mcR_1 = new MCExpressionSimplify(T).simplify(mcIntSymTab.name, MCExpressionSimplify.MCSimplifyPurpose.NO_PURPOSE);

                            if (mcR_1.isMatrix() == false)
                                throw new Exception("Fehler in der Bestimmung der Matrix aus der User-Funktion [" + mcIntSymTab.name + "] !\r\nEs ergibt weder eine Matrix noch ein Vektor!");
                            if (row < 1 || row > mcR_1.mcMat.rows || column < 1 || column > mcR_1.mcMat.columns)
                                throw new Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements aus der User-Funktion [" + mcIntSymTab.name + "] !\r\nMatrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");

                            result = mcR_1.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);

                            // evaluate result with respect to integration variable
                            mcIT = T.getTermTypeData(result, t);
                            result = mcIT.normalize(t, isInDenominator).str;
                            if (negative)
                                result = negativeEach(result);

                            return new MCIntResult(result);

                        // Function call with arguments: argStr holds the bracketed argument list
                        // followed by the index brackets.
                        case MCIntSymTab.MCIntExprId.MCFct1:
                        case MCIntSymTab.MCIntExprId.MCFct2:
                        case MCIntSymTab.MCIntExprId.MCFct3:
                            // construct matrix
                            string arg1_Str = determineInnerRoundBrackets2(argStr, out int numInnerRoundBrackes);
                            if (arg1_Str == null)
                                throw new Exception("Keine geschlossenen Klammern im Parameter von [" + mcIntSymTab.name + "] erkannt!:\r\n" + limitedOnEPSL(argStr));

                            // The index part starts after the content plus one opening and one
                            // closing character per bracket pair. For example, if the call returns
                            // x and 1 for (x)[2], the offset is 3 and [2] remains.
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcIntSymTab.name, argStr[(arg1_Str.Length + 2 * numInnerRoundBrackes)..], out arg, out argType, out arg1);

                            if (argType == 0)
                            {   // Vector
                                MCExpressionEval mcEval = new MCExpressionEval(T);
                                MCSymTab mcR_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (mcR_.isRealScalar())
                                {
                                    row = (int)mcR_.mcScalar.d_value;
                                    column = 1;
                                }

                            }
                            else
                            {
                                MCExpressionEval mcEval = new MCExpressionEval(T);
                                MCSymTab mcRowExpr_ = mcEval.eval(arg, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                MCSymTab mcColExpr_ = mcEval.eval(arg1, MCExpressionEval.MCEvalPurpose.NOT_SPECIAL);
                                if (mcRowExpr_.isRealScalar() && mcColExpr_.isRealScalar())
                                {
                                    row = (int)mcRowExpr_.mcScalar.d_value;
                                    column = (int)mcColExpr_.mcScalar.d_value;
                                }
                            }

                            // copy result and evaluate it normally
                            string evalStr = mcIntSymTab.name + "(" + arg1_Str + ")";
                            // The call is rebuilt as name(args) and simplified. It must yield a
                            // matrix, and the index must lie in its range.
                            MCSymTab mcR_2 = new MCExpressionSimplify(T).simplify(evalStr, MCExpressionSimplify.MCSimplifyPurpose.NO_PURPOSE);

                            if (mcR_2.isMatrix() == false)
                                throw new Exception("Fehler in der Bestimmung der Matrix " + evalStr + " !\r\nEs ergibt weder eine Matrix noch ein Vektor!");
                            if (row < 1 || row > mcR_2.mcMat.rows || column < 1 || column > mcR_2.mcMat.columns)
                                throw new Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements von " + evalStr + " !\r\nMatrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");

                            result = mcR_2.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);

                            // evaluate result with respect to integration variable
                            mcIT = T.getTermTypeData(result, t);
                            result = mcIT.normalize(t, isInDenominator).str;
                            if (negative)
                                result = negativeEach(result);

                            return new MCIntResult(result);
                    }
                }
                // Reached only when mcIntSymTab is set but its id is none of the handled cases.
                return null;
            }
            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.MATRIX_ELEMENT; }
        } // end of MCIntegrationTermMatrixElement
        /// <summary>
        /// Number term: keeps the original text in xStr and its parsed value in x. normalize
        /// returns the text, with a leading minus when negative.
        /// </summary>
        private class MCIntegrationTermNumber : MCIntegrationTerm
        {
            public double x;
            public string xStr;

            public MCIntegrationTermNumber(MCExpressionIntegration mcTEI, string str, bool negativeFlag)
            {
                xStr = str;
                // getDoubleFromString parses the text into x; normalize itself only uses xStr.
                getDoubleFromString(str, out x);
                negative = negativeFlag;
                T = mcTEI;
            }

            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!!
            {
                return new MCIntResult(negative ? "-" + xStr : xStr);
            }
            public override MCIntegrationTermType getTermType()
            {
                return MCIntegrationTermType.NUMBER;
            }
        } // end of MCIntegrationTermNumber

        /// <summary>
        /// Variable term: normalize returns the name unchanged, with a leading minus when negative,
        /// whether or not it is the integration variable.
        /// </summary>
        private class MCIntegrationTermVariable : MCIntegrationTerm
        {
            public string x_str;

            public MCIntegrationTermVariable(MCExpressionIntegration mcTEI, string str1, bool negativeFlag)
            {
                x_str = str1;
                negative = negativeFlag;
                T = mcTEI;
            }

            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!!
            {
                return new MCIntResult(negative ? "-" + x_str : x_str);
            }

            public override MCIntegrationTermType getTermType()
            {
                return MCIntegrationTermType.VARIABLE;
            }
        } // end of MCIntegrationTermVariable

        /// <summary>
        /// Undefined symbol: normalize always throws, naming the symbol, so the sign is simply
        /// fixed to false.
        /// </summary>
        private class MCIntegrationTermUndefined : MCIntegrationTerm
        {
            private string str;
            public MCIntegrationTermUndefined(MCExpressionIntegration mcTEI, string str1)
            {
                str = str1;
                negative = false;
                T = mcTEI;
            }

            public override MCIntResult normalize(string t, bool isInDenominator)    // the result is a single and unique expression without any special integration pattern!!
            {
                throw new Exception("Die Integration kann nicht durchgeführt werden!\nIn der Integration tritt ein undefiniertes Symbol [" + str + "] auf!");
            }

            public override MCIntegrationTermType getTermType()
            {
                return MCIntegrationTermType.UNDEFINED;
            }
        } // end of MCIntegrationTermUndefined

        /// <summary>
        /// Result of a normalize or pattern step: either a string result, or a pattern with a list
        /// of its poles.
        /// </summary>
        public class MCIntResult // returned dates of integration routines
        {
            public string str;         // result as string
            public MCIntPattern mcPattern;  // additional: pattern of integration
            public List<MCIntPole> mcPoleList;      // and its corresponding pole(s) - can be one or more

            public MCIntResult()
            {
                str = string.Empty;
                mcPattern = null;
                mcPoleList = null;
            }
            public MCIntResult(string s)
            {
                str = s;
                mcPattern = null;
                mcPoleList = null;
            }
            /// <summary>
            /// A pattern result starts with an empty string and an empty, non-null pole list, while
            /// the other two constructors leave the list null.
            /// </summary>
            public MCIntResult(MCIntPattern mcP)
            {
                mcPattern = mcP;
                str = string.Empty;
                mcPoleList = new List<MCIntPole>();
            }

            /// <summary>
            /// A result counts as set only when str is non-empty, so a pattern-only result reports
            /// false.
            /// </summary>
            public bool isSet()
            {
                return str.Length > 0;
            }

        } // end of MCIntResult

        /// <summary>
        /// One summand, split into numerator and denominator strings with its own sign; an empty
        /// string means that part is absent.
        /// </summary>
        public class MCIntSumOperand
        {
            public string numerator;
            public string denominator;
            public bool negative;

            public MCIntSumOperand()
            {
                numerator = string.Empty;
                denominator = string.Empty;
                negative = false;
            }

            public MCIntSumOperand(string num, string den)
            {
                numerator = num;
                denominator = den;
                negative = false;
            }

            /// <summary>
            /// Virtual so that derived operands can return a copy of their own type.
            /// </summary>
            public virtual MCIntSumOperand getCopy()
            {
                MCIntSumOperand mcSO = new MCIntSumOperand();
                copyTo(mcSO);
                return mcSO;
            }

            public void copyTo(MCIntSumOperand cp)
            {
                cp.numerator = numerator;
                cp.denominator = denominator;
                cp.negative = negative;
            }

            public string getOperand()
            {
                // Prefers the denominator when one exists. Example: numerator x and denominator
                // x+1 give x+1; with an empty denominator, x is returned.
                return denominator.Length > 0 ? denominator : numerator;
            }

            public bool hasDenominator() { return denominator.Length > 0; }
            public bool hasNumerator() { return numerator.Length > 0; }

        } // end of MCIntSumOperand

        public partial class MCIntFxOperand : MCIntSumOperand // variable part of numerator or denominator
        {
            /// <summary>
            /// Starts as MCUndef until a group is assigned.
            /// </summary>
            public MCIntPattern.MCIntGroupId groupId;
            public string power_Str; // current pow(x,n)
            public string X_Str;     // and the remaining bracket argument
            /// <summary>
            /// Null until polynomial elements are assigned.
            /// </summary>
            public List<MCPolynomialElement> X_elements;

            public MCIntFxOperand()
            {
                groupId = MCIntPattern.MCIntGroupId.MCUndef;
                power_Str = string.Empty;
                X_Str = string.Empty;
                X_elements = null;
            }
            public MCIntFxOperand(string num, string den) : base(num, den)
            {
                groupId = MCIntPattern.MCIntGroupId.MCUndef;
                power_Str = string.Empty;
                X_Str = string.Empty;
                X_elements = null;
            }

            /// <summary>
            /// Creates an MCIntFxOperand so the copy keeps the derived type, then copies numerator,
            /// denominator and sign through copyTo.
            /// </summary>
            public override MCIntSumOperand getCopy()
            {
                MCIntFxOperand mcSO = new MCIntFxOperand();
                copyTo(mcSO);
                return mcSO;
            }
        } // end of MCIntFxOperand

    }  // end of MCExpressionIntegration!
}
