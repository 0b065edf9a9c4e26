/*
 * Rewrites single parsed terms of an integrand into normalized expression strings before
 * integration proper. Each term class overrides normalize(t, isInDenominator) and returns an
 * MCIntResult that carries the rewritten string. Function, user-function and matrix-element terms
 * often hand an intermediate string back to T.getTermTypeData(...).normalize(...), so
 * normalization recurses through the shared integration object T that each term stores. A term's
 * negative flag is applied once, after its rewrite: via negativeEach or a leading "-". Matrix and
 * undefined-symbol terms throw instead of returning. MCIntResult, MCIntSumOperand and
 * MCIntFxOperand are plain data holders for the results.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        /// <summary>
        /// Shorthand for the NewLine value, used to break the exception messages in this file into
        /// lines.
        /// </summary>
        private static string NL() { return NewLine; }

        public partial class MCIntegrationTermFunction : MCIntegrationTerm
        {
            /// <summary>
            /// Rewrites the call fct.name+arg into a form the integration can handle. sqr and sqrt
            /// become pow. exp of a linear polynomial in t is split into a product. sec, cosec,
            /// sech and cosech become reciprocals, and their inverse functions take 1/arg. Nested
            /// integrals, derivatives, sums and products are evaluated by the simplifier. pow is
            /// either turned into exp(log·exponent) or has its base's factors powered one by one.
            /// dirac is rescaled. Unhandled calls keep their original text.
            /// </summary>
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                string str1, tmp;

                // Default result is the call as written; branches below overwrite it. It is taken
                // before the sqr/sqrt rewrite, so it still holds the sqr or sqrt text unless a
                // later branch replaces it.
                str1 = fct.name + arg;

                // sqr(u) is re-expressed as pow(u,2) and sqrt(u) as pow(u,0.5), so that both share
                // the power handling in the MCFct2 branch. The bracket contents of arg become the
                // first pow argument.
                if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt)
                {
                    MCIntSymTab squareSymTab;
                    string sqrAbbrev;
                    // The pow symbol must exist in the integration symbol table; a null lookup is
                    // reported as an internal data error that quotes the shortened original call.
                    squareSymTab = T.integrationSymLook("pow", t);
                    if (squareSymTab == null)
                        throw new Exception("Interner Datenfehler bei Plausibilitätsprüfung von Funktion "
                        + fct.name + ": \r\n[" + fct.name + limitedOnEPSL(arg) +
                        "]");
                    sqrAbbrev = "(" + determineInnerRoundBrackets(arg) + "," + ((fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr) ? "2" : "0.5") + ")";

                    // fct and arg are not locals, so the term object itself is switched to the pow
                    // form and stays that way after this call.
                    fct = squareSymTab;
                    arg = sqrAbbrev;
                }
                switch (fct.id)
                {
                    case MCSymTab.MCExprId.MCFct1:
                        // Pulls the single argument out of arg into tmp; only the exp branch below
                        // reads tmp.
                        getFirstFctArg(fct, arg, out tmp);
                        // value(...) is evaluated numerically right away, and the call is replaced
                        // by its high-precision readable number string.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                        {
                            MCSymTab valueSymTab;
                            valueSymTab = new MCExpressionEval(T).eval(arg, 0);
                            str1 = valueSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                        }
                        else if (fct.isLogFunction())
                            break;
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                        {
                            // The exp argument is tested as a polynomial in t. Only the shape a*t
                            // + b is rewritten; any other polynomial or non-polynomial keeps str1
                            // unchanged.
                            MCPolynom testPoly = new MCPolynom(T, tmp, t);
                            if (testPoly.isPolynom(true))
                            {
                                List<MCPolynomialElement> pol = testPoly.elements;
                                // Element 0 must be the power-1 term and element 1 the constant,
                                // for example exp(3*t+2), which becomes exp(2)*exp(3*t). The
                                // t-free factor is thereby separated from the exponential in t.
                                if (pol.Count == 2 && pol[0].isOfPower(1) && pol[1].isOfPower(0))
                                {
                                    string exp1, exp2;
                                    doOperation(out exp1, MCExprSymbolicOp.MCOP_MUL, pol[0].coeffStr, t);
                                    string resStr = "exp(" + exp1 + ")";
                                    exp2 = "exp(" + pol[1].coeffStr + ")";
                                    doOperation(out str1, MCExprSymbolicOp.MCOP_MUL, exp2, resStr);
                                }
                            }
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSec)
                        {
                            // arg still carries its round brackets, so sec(u) becomes 1/cos(u) by
                            // plain concatenation. The three branches that follow do the same with
                            // sin, cosh and sinh.
                            str1 = "1/cos" + arg;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec)
                        {
                            str1 = "1/sin" + arg;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSech)
                        {
                            str1 = "1/cosh" + arg;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech)
                        {
                            str1 = "1/sinh" + arg;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCASec)
                        {
                            string help;
                            // asec(u) = acos(1/u). The text "1/"+arg is run through the
                            // plausibility checker, and the string it returns is used as the new
                            // acos argument. The next three branches apply the same idea with
                            // asin, arcosh and arsinh.
                            help = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility("1/" + arg);
                            str1 = "acos(" + help + ")";
                        }

                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCACosec)
                        {
                            string help;
                            help = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility("1/" + arg);
                            str1 = "asin(" + help + ")";
                        }

                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCArSech)
                        {
                            string help;
                            help = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility("1/" + arg);
                            str1 = "arcosh(" + help + ")";
                        }

                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCArCosech)
                        {
                            string help;
                            help = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility("1/" + arg);
                            str1 = "arsinh(" + help + ")";
                        }

                        break;
                    case MCSymTab.MCExprId.MCFct2:

                        // A nested int(...) is simplified as a whole. Anything other than a scalar
                        // result aborts the integration with the shortened call in the message.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                        {
                            MCSymTab intSimplified = new MCExpressionSimplify(T).simplify(fct.name + arg, 0);
                            if (!intSimplified.isScalar())
                            {
                                throw new Exception("Zwischenergebnis der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden."
                                    + NL() + "[" + limitedOnEPSL(fct.name + arg) + "]");
                            }
                            str1 = intSimplified.simplified_Str;
                            // If the simplified text no longer starts with the function name, the
                            // nested integral was actually solved, and the new text is normalized
                            // recursively. Otherwise it stays as the unevaluated call.
                            if (string.Compare(str1, 0, fct.name, 0, fct.name.Length) != 0)
                            {
                                str1 = T.getTermTypeData(str1, t).normalize(t, isInDenominator).str;
                            }
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                        {
                            MCSymTab diffSimplified = new MCExpressionSimplify(T).simplify(fct.name + arg, 0);
                            if (!diffSimplified.isScalar())
                            {
                                throw new Exception("Zwischenergebnis (Differential) in der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden."
                                    + NL() + "[" + limitedOnEPSL(fct.name + arg) + "]");
                            }
                            str1 = diffSimplified.simplified_Str;
                            // Unlike int, the derivative result is compared with the whole
                            // original call, not just its name prefix, before it is renormalized.
                            if (string.Compare(str1, fct.name + arg) != 0)
                                str1 = T.getTermTypeData(str1, t).normalize(t, isInDenominator).str;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                        {
                            // x->pow(x,1/x) like x->exp(log(x)/x); x->pow(x,x^-1)
                            string firstStr, secondStr;
                            string firstArgStr, secondArgStr;
                            // Splits pow(base, exponent) into its two argument strings.
                            getFirstAndSecondFctArg(fct, arg, out firstArgStr, out secondArgStr);
                            // When the exponent depends on t, b^e is rewritten as exp(log(b)*e).
                            // For example, pow(t,t) becomes exp(log(t)*t), which leaves the power
                            // form entirely.
                            if (!T.isReallyIndependentOf(secondArgStr, t))
                            {
                                string condExprStr;
                                doOperation(out condExprStr, MCExprSymbolicOp.MCOP_MUL, "log(" + firstArgStr + ")", secondArgStr);
                                str1 = "exp(" + condExprStr + ")";
                            }
                            else
                            {
                                double d;
                                firstStr = firstArgStr; secondStr = secondArgStr;
                                isSingleNumber(secondStr, out d);
                                // Classifies the base so that products and fractions can be taken
                                // apart factor by factor.
                                MCIntegrationTerm itTerm = T.getTermTypeData(firstStr, t);

                                // For a product or fraction base, numerator factors that depend on
                                // t go into symPow2, each raised to the exponent on its own.
                                // Numerator factors free of t are gathered in symPow. The
                                // denominator's t-dependent factors go into symPow3, each raised,
                                // and its t-free factors into symPow4. All four start at "1".
                                if (itTerm.getTermType() == MCIntegrationTermType.PRODUCT || itTerm.getTermType() == MCIntegrationTermType.FRACTION)
                                {
                                    int posAdd = 0, bracketPos = 0;
                                    // orig is the numerator string of either term type; a product
                                    // keeps its factors in num too.
                                    string orig = itTerm.getTermType() == MCIntegrationTermType.PRODUCT ? ((MCIntegrationTermProduct)itTerm).num : ((MCIntegrationTermFraction)itTerm).num;
                                    string inner = deBraceExpression(orig), mulOperand, operand, symPow = "1", symPow2 = "1", symPow3 = "1", symPow4 = "1";

                                    // The scan normally runs over the debraced text. When
                                    // isToBraceableMulOperand accepts that text, the braced
                                    // original is scanned instead.
                                    if (isToBraceableMulOperand(inner))
                                    {
                                        inner = orig;
                                    }
                                    // Walks the factor chunks. For "-3*t" the first chunk "-3"
                                    // yields operand "3" and flips the sign. The second chunk "*t"
                                    // yields "t". The literal factor "1" is skipped.
                                    while (posAdd < inner.Length)
                                    {
                                        mulOperand = determineNextPartialExpression(inner.Substring(posAdd));
                                        if (mulOperand == null)
                                            throw new Exception("Unerwarteter Teilausdruck in Integrationsterm-Ermittlungsroutine eines FxOperanden - dort im Produkt eines FxOperanden!:" + NL()
                                                + limitedOnEPSL(inner));
                                        // bracketPos is checked before it is incremented, so only
                                        // the first chunk may lack a leading '*'. Every later
                                        // chunk must start with it, or the scan aborts.
                                        if (mulOperand[0] != '*' && bracketPos > 0)
                                            throw new Exception("Unerwartetes Zeichen [" + mulOperand[0] + "] in IntegrationsTermMultiplier eines FxOperanden an Position [" + bracketPos + "]!:" + NL()
                                                + limitedOnEPSL(inner));
                                        bracketPos++;
                                        // The minus sign sits at index 0 in the first chunk and at
                                        // index 1 after the '*' in later chunks. Each minus found
                                        // toggles the term's negative flag instead of staying in
                                        // the operand.
                                        if (mulOperand[(bracketPos == 1) ? 0 : 1] == '-')
                                        {
                                            operand = mulOperand.Substring((bracketPos == 1) ? 1 : 2);
                                            itTerm.negative = !itTerm.negative;
                                        }
                                        else
                                            operand = (bracketPos == 1) ? mulOperand : mulOperand.Substring(1);
                                        // Advances by the whole chunk, including its '*' and sign,
                                        // so the next call starts at the following operator.
                                        posAdd += mulOperand.Length;
                                        if (string.Compare(operand, "1") != 0)
                                        {
                                            if (!T.isReallyIndependentOf(operand, t))
                                                doOperation(out symPow2, MCExprSymbolicOp.MCOP_MUL, symPow2, getPowerFunctionString(operand, secondStr, 0.0001));
                                            else
                                                doOperation(out symPow, MCExprSymbolicOp.MCOP_MUL, symPow, operand);
                                        }
                                    }

                                    // The denominator of a fraction is scanned the same way. Its
                                    // t-dependent factors are powered into symPow3 and its t-free
                                    // factors are collected into symPow4. Minus signs found here
                                    // also toggle the shared negative flag.
                                    if (itTerm.getTermType() == MCIntegrationTermType.FRACTION)
                                    {
                                        posAdd = 0; bracketPos = 0;
                                        inner = deBraceExpression(((MCIntegrationTermFraction)itTerm).den);
                                        if (isToBraceableMulOperand(inner))
                                        {
                                            inner = ((MCIntegrationTermFraction)itTerm).den;
                                        }
                                        while (posAdd < inner.Length)
                                        {
                                            mulOperand = determineNextPartialExpression(inner.Substring(posAdd));
                                            if (mulOperand == null)
                                                throw new Exception("Unerwarteter Teilausdruck in Integrationsterm-Ermittlungsroutine eines FxOperanden - dort im Fraction eines FxOperanden!:" + NL()
                                                    + limitedOnEPSL(inner));
                                            if (mulOperand[0] != '*' && bracketPos > 0)
                                                throw new Exception("Unerwartetes Zeichen [" + mulOperand[0] + "] in IntegrationsTermMultiplier (dort im Fraction) eines FxOperanden an Position [" + bracketPos + "]!:" + NL()
                                                    + limitedOnEPSL(inner));
                                            bracketPos++;
                                            if (mulOperand[(bracketPos == 1) ? 0 : 1] == '-')
                                            {
                                                operand = mulOperand.Substring((bracketPos == 1) ? 1 : 2);
                                                itTerm.negative = !itTerm.negative;
                                            }
                                            else
                                                operand = (bracketPos == 1) ? mulOperand : mulOperand.Substring(1);
                                            posAdd += mulOperand.Length;
                                            if (string.Compare(operand, "1") != 0)
                                            {
                                                if (!T.isReallyIndependentOf(operand, t))
                                                    doOperation(out symPow3, MCExprSymbolicOp.MCOP_MUL, symPow3, getPowerFunctionString(operand, secondStr, 0.0001));
                                                else
                                                    doOperation(out symPow4, MCExprSymbolicOp.MCOP_MUL, symPow4, operand);
                                            }
                                        }
                                    }

                                    // The accumulated sign is attached to the t-free numerator
                                    // part, so it ends up inside the powered base. For example,
                                    // the -2 of -2*t is raised together with the exponent.
                                    if (itTerm.negative)
                                        doOperation(out symPow, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, symPow, null);
                                    string innerBase, poweredBase;

                                    // All t-free factors form one quotient symPow/symPow4, which
                                    // is raised to the exponent only once.
                                    doOperation(out innerBase, MCExprSymbolicOp.MCOP_DIV, symPow, symPow4);

                                    poweredBase = getPowerFunctionString(innerBase, secondStr, 0.0001);
                                    // Final shape: pow(symPow/symPow4, e) * symPow2 / symPow3.
                                    // Here symPow2 and symPow3 already hold their factors
                                    // individually raised to e.
                                    doOperation(out str1, MCExprSymbolicOp.MCOP_MUL, poweredBase, symPow2);
                                    doOperation(out str1, MCExprSymbolicOp.MCOP_DIV, str1, symPow3);
                                }
                                else
                                {
                                    // A base that is neither product nor fraction is raised to the
                                    // t-independent exponent directly.
                                    str1 = getPowerFunctionString(firstStr, secondStr, 0.0001);
                                }
                            }
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                        {
                            string headStr, integFunctionStr, running_IndexVar_Str, integFunction_Right_CriterionStr;
                            // headStr is returned alongside the first two arguments, the summand
                            // or factor and the running index variable.
                            headStr = getFirstAndSecondFctArg(fct, arg, out integFunctionStr, out running_IndexVar_Str);

                            // Everything after headStr plus two more characters is taken as the
                            // right-hand criterion part of the sum or product call.
                            integFunction_Right_CriterionStr = arg.Substring(headStr.Length + 2);

                            // The sum or product is evaluated only when the summand depends on t
                            // while neither the index variable nor the criterion does. In every
                            // other case the call text is kept unchanged.
                            if (!T.isReallyIndependentOf(integFunctionStr, t) && T.isReallyIndependentOf(running_IndexVar_Str, t) && T.isReallyIndependentOf(integFunction_Right_CriterionStr, t))
                            {
                                MCSymTab intSimplified = new MCExpressionSimplify(T).simplify(fct.name + arg, 0);
                                if (!intSimplified.isScalar())
                                {
                                    throw new Exception("Zwischenergebnis (" + (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct ? "des Produkts" : "der Summe") + ") in der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden."
                                        + NL() + "[" + limitedOnEPSL(fct.name + arg) + "]");
                                }
                                // As with int, only a result that no longer starts with the
                                // function name counts as evaluated and is normalized again.
                                str1 = intSimplified.simplified_Str;
                                if (string.Compare(str1, 0, fct.name, 0, fct.name.Length) != 0)
                                {
                                    str1 = T.getTermTypeData(str1, t).normalize(t, isInDenominator).str;
                                }
                            }
                            else
                                str1 = fct.name + arg;
                        }
                        else
                        {
                            // Other two-argument functions pass through unchanged.
                            str1 = fct.name + arg;
                        }

                        break;
                    case MCSymTab.MCExprId.MCFct3:
                        // Second and n-th derivatives are handled like diff. They are simplified,
                        // must be scalar, and are renormalized only if the text changed.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2 || fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                        {
                            MCSymTab diffSimplified = new MCExpressionSimplify(T).simplify(fct.name + arg, 0);

                            if (!diffSimplified.isScalar())
                            {
                                throw new Exception("Zwischenergebnis (2- oder n-faches Differential) der Integration konnte nicht berechnet werden! Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden."
                                    + NL() + "[" + limitedOnEPSL(fct.name + arg) + "]");
                            }
                            str1 = diffSimplified.simplified_Str;
                            if (string.Compare(str1, fct.name + arg) != 0)
                            {
                                str1 = T.getTermTypeData(str1, t).normalize(t, isInDenominator).str;
                            }
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDirac)
                        {
                            // dirac takes three arguments; only the first is rescaled.
                            string firstStr, secondStr, thirdStr;
                            getFirstToThirdFctArg(fct, arg, out firstStr, out secondStr, out thirdStr);

                            // May replace firstStr by the same polynomial divided by its t
                            // coefficient, returning the matching abs(coefficient). For example,
                            // dirac(2*t+4,…) becomes dirac(t+2,…)/abs(2), which follows the
                            // scaling rule δ(a·t) = δ(t)/|a|.
                            string absBCoefficientStr = getAbsBCoefficientForDirac(T, ref firstStr, t);

                            str1 = fct.name + "(" + firstStr + "," + secondStr + "," + thirdStr + ")";

                            // A coefficient of one leaves the dirac call undivided.
                            if (!isNumberOne(absBCoefficientStr))
                                doOperation(out str1, MCExprSymbolicOp.MCOP_DIV, str1, absBCoefficientStr);
                        }
                        else
                        {
                            str1 = fct.name + arg;
                        }
                        break;
                }
                // The sign is applied once to the finished string, after every branch, so branches
                // never handle the negative flag themselves.
                if (negative)
                    str1 = negativeEach(str1);
                return new MCIntResult(str1);
            }

            /// <summary>
            /// Returns the text to divide a dirac call by. The result is "1" when the first
            /// argument is not a polynomial in t, when its element 0 is not of power 1, or when
            /// that element's coefficient is the single number 1. Otherwise the polynomial is
            /// divided by the coefficient and written back through firstStr.
            /// </summary>
            public static string getAbsBCoefficientForDirac(MCExpression mcExpression, ref string firstStr, string t)
            {
                string res = "1";
                // its polynom should therefore be normalized to y=x+B (or isolated in y' = A * (x+B) .. but this is more seldom to happen)
                MCPolynom mcPolynom = new MCPolynom(mcExpression, firstStr, t);
                if (mcPolynom.isPolynom(true))
                {
                    if (mcPolynom.elements[0].isOfPower(1))
                    {
                        double dict;
                        // Only a plain numeric coefficient of exactly 1 skips rescaling; symbolic
                        // coefficients always rescale.
                        if (!isSingleNumber(mcPolynom.elements[0].coeffStr, out dict) || dict != 1.0)
                        {
                            res = mcPolynom.elements[0].coeffStr;
                            // Dividing, then re-evaluating coefficients, then reassembling must
                            // happen in this order; the reassembly yields the rewritten argument.
                            // For example, 3*t-6 becomes t-2.
                            mcPolynom.divideBy(res);
                            mcPolynom.evalCoefficients();
                            firstStr = mcPolynom.reAssemble();
                            // A coefficient of exactly -1 still normalizes the argument, as in
                            // -t+1 becoming t-1, but returns "1" because |-1| = 1. Any other
                            // coefficient is returned wrapped in abs(...).
                            if (dict != -1)
                                return "abs(" + res + ")";
                            else
                                return "1";
                        }
                    }
                }
                return res;
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.FUNCTION; }
        }

        /// <summary>
        /// Term for a call of a user-defined function, stored as its symbol table entry together
        /// with a sign flag.
        /// </summary>
        private class MCIntegrationTermUserFunction : MCIntegrationTerm
        {
            MCIntSymTab fct;
            public MCIntegrationTermUserFunction(MCExpressionIntegration mcTEI, MCIntSymTab mcIntSymTab, bool negativeFlag)
            {
                fct = mcIntSymTab;
                negative = negativeFlag;
                T = mcTEI;
            }
            /// <summary>
            /// An abstract function (declared without a body) is accepted only when it does not
            /// depend on t. It is then carried by name like a constant. A defined function is
            /// replaced by its body text, which is prepared and normalized recursively.
            /// </summary>
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                string strr;
                if (fct.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    // An abstract function that depends on t cannot be integrated because its form
                    // is unknown, so normalization stops here with an error naming the function
                    // and t.
                    if (fct.mcFct.dependsReallyOn(T, t))
                        throw new Exception("Das Integral mit der abstrakten Funktion [" + fct.mcFct.name +
                            "] kann nicht berechnet werden! Die Funktion ist von der Integrationsvariable [" + t + "] abhängig definiert, aber unbekannt!");
                    else
                        strr = fct.mcFct.name;
                }
                else
                    strr = T.getTermTypeData(prepareForProcessing(fct.mcFct.fctStr), t).normalize(t, isInDenominator).str;

                if (negative)
                    strr = negativeEach(strr);
                return new MCIntResult(strr);
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.USER_FUNCTION; }
        }

        /// <summary>
        /// Term for a symbolic constant; its text is kept as written.
        /// </summary>
        private class MCIntegrationTermConstant : MCIntegrationTerm
        {
            public string a;
            public MCIntegrationTermConstant(MCExpressionIntegration mcTEI, string str1, bool negativeFlag)
            {
                a = str1;
                negative = negativeFlag;
                T = mcTEI;
            }
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                // Negation is a bare leading "-" on the stored text, not negativeEach.
                return new MCIntResult(negative ? "-" + a : a);
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.CONSTANT; }
        }

        /// <summary>
        /// Term for a whole matrix; it exists only so that normalization can refuse it.
        /// </summary>
        private class MCIntegrationTermMatrix : MCIntegrationTerm
        {
            private MCIntSymTab mcIntSymTab;
            public MCIntegrationTermMatrix(MCExpressionIntegration mcTEI, MCIntSymTab mcPlb, bool negativeFlag)
            {
                mcIntSymTab = mcPlb;
                negative = negativeFlag;
                T = mcTEI;
            }
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                // Normalizing a whole matrix always throws. The message points out that individual
                // matrix elements can be integrated instead.
                throw new Exception("In der Integration tritt die Matrix [" + mcIntSymTab.name + "] auf!" + NL() + NL() +
                    "Eine Integration einer Matrix ist hier nicht möglich! - wohl aber der Zugriff auf einzelne Matrixelemente und deren Integration.");
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.MATRIX; }
        }

        /// <summary>
        /// Term for an indexed matrix or vector element. Either mcIntSymTab names the matrix source
        /// (a stored matrix, a user function or a built-in function call), or it is null and matStr
        /// holds the matrix expression.
        /// </summary>
        private class MCIntegrationTermMatrixElement : MCIntegrationTerm
        {
            private MCIntSymTab mcIntSymTab;
            string matStr, argStr;
            int row, column;
            public MCIntegrationTermMatrixElement(MCExpressionIntegration mcTEI, MCIntSymTab mcInt, string mat, string arg, bool negativeFlag)
            {
                mcIntSymTab = mcInt;
                matStr = mat;
                argStr = arg;
                negative = negativeFlag;
                T = mcTEI;
                // -1 marks row and column as not yet determined; the range checks below treat such
                // values as out of range.
                row = -1;
                column = -1;
            }
            /// <summary>
            /// Resolves the index expressions to 1-based row and column numbers and fetches that
            /// element's value as high-precision text. The element text is then normalized
            /// recursively as an ordinary term.
            /// </summary>
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                string rowStr, columnStr;
                MCSymTab rowSymTab, columnSymTab, matSimplified;
                MCExpressionEval eval;
                MCExpressionSimplify simplify;
                string elem, str;
                int count;

                eval = new MCExpressionEval(T);
                simplify = new MCExpressionSimplify(T);
                // Without a symbol entry, the matrix is the expression matStr and must simplify to
                // a matrix or vector.
                if (mcIntSymTab == null)
                {
                    getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, matStr, argStr, out rowStr, out count, out columnStr);

                    // count == 0 means a single index, so a vector element is read as that row in
                    // column 1. Each index is evaluated numerically and cast to int, which
                    // truncates: 2.7 gives row 2.
                    if (count == 0)
                    {
                        rowSymTab = eval.eval(rowStr, 0);
                        if (rowSymTab.isRealScalar())
                        {
                            row = (int)rowSymTab.mcScalar.d_value;
                            column = 1;
                        }
                    }
                    else
                    {
                        rowSymTab = eval.eval(rowStr, 0);
                        columnSymTab = eval.eval(columnStr, 0);
                        if (rowSymTab.isRealScalar() && columnSymTab.isRealScalar())
                        {
                            row = (int)rowSymTab.mcScalar.d_value;
                            column = (int)columnSymTab.mcScalar.d_value;
                        }
                    }
                    matSimplified = simplify.simplify(matStr, 0);
                    if (!matSimplified.isMatrix())
                        throw new Exception("Fehler in der Bestimmung der Matrix " + matStr + " !" + NL()
                            + "Es ergibt weder eine Matrix noch ein Vektor!");
                    // Indices are 1-based and checked against the simplified matrix. For example,
                    // v[3] on a 3-element vector reads m[2,0], while v[0] or v[4] throws.
                    if (row < 1 || row > matSimplified.mcMat.rows || column < 1 || column > matSimplified.mcMat.columns)
                        throw new Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements von " + matStr + " !" + NL()
                        + "Matrixelement [" + row.ToString() + " , " + column.ToString() + "] bzw. Vektorelement [" + row.ToString() + "] existiert nicht! (out of Range!)");

                    elem = matSimplified.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                    str = T.getTermTypeData(elem, t).normalize(t, isInDenominator).str;
                    if (negative)
                        str = negativeEach(str);
                    return new MCIntResult(str);
                }
                else if (mcIntSymTab != null)
                {
                    // With a symbol entry, the index text is parsed after the symbol's name and
                    // the kind of symbol decides where the matrix comes from.
                    switch (mcIntSymTab.mcIntExprId)
                    {
                        // A stored matrix is read straight from its mcMat without simplifying. The
                        // range is checked only when the index evaluated to a real scalar.
                        case MCIntSymTab.MCIntExprId.MCMatrix:
                            {
                                getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcIntSymTab.name, argStr, out rowStr, out count, out columnStr);
                                if (count == 0)
                                {
                                    rowSymTab = eval.eval(rowStr, 0);
                                    if (rowSymTab.isRealScalar())
                                    {
                                        row = (int)rowSymTab.mcScalar.d_value;
                                        column = 1;
                                        if (row < 1 || row > mcIntSymTab.mcMat.rows || column < 1 || column > mcIntSymTab.mcMat.columns)
                                            throw new Exception("Fehler in der Bestimmung des Vektorelements von " + mcIntSymTab.name + " !" + NL()
                                            + "Matrixelement [" + row.ToString() + " , " + column.ToString() + "] bzw. Vektorelement [" + row.ToString() + "] existiert nicht! (out of Range!)");
                                    }
                                }
                                else
                                {
                                    rowSymTab = eval.eval(rowStr, 0);
                                    columnSymTab = eval.eval(columnStr, 0);
                                    if (rowSymTab.isRealScalar() && columnSymTab.isRealScalar())
                                    {
                                        row = (int)rowSymTab.mcScalar.d_value;
                                        column = (int)columnSymTab.mcScalar.d_value;
                                        if (row < 1 || row > mcIntSymTab.mcMat.rows || column < 1 || column > mcIntSymTab.mcMat.columns)
                                            throw new Exception("Fehler in der Bestimmung des Matrixelements von " + mcIntSymTab.name + " !" + NL()
                                            + "Element [" + row.ToString() + " , " + column.ToString() + "] existiert nicht! (out of Range!)");
                                    }
                                }
                                elem = mcIntSymTab.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                                str = T.getTermTypeData(elem, t).normalize(t, isInDenominator).str;
                                if (negative)
                                    str = negativeEach(str);
                                return new MCIntResult(str);
                            }
                        // A user function's value is obtained by simplifying its name. It must
                        // yield a matrix or vector before it can be indexed.
                        case MCIntSymTab.MCIntExprId.MCFctUser:
                            {
                                getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcIntSymTab.name, argStr, out rowStr, out count, out columnStr);
                                if (count == 0)
                                {
                                    rowSymTab = eval.eval(rowStr, 0);
                                    if (rowSymTab.isRealScalar())
                                    {
                                        row = (int)rowSymTab.mcScalar.d_value;
                                        column = 1;
                                    }
                                }
                                else
                                {
                                    rowSymTab = eval.eval(rowStr, 0);
                                    columnSymTab = eval.eval(columnStr, 0);
                                    if (rowSymTab.isRealScalar() && columnSymTab.isRealScalar())
                                    {
                                        row = (int)rowSymTab.mcScalar.d_value;
                                        column = (int)columnSymTab.mcScalar.d_value;
                                    }
                                }
                                matSimplified = simplify.simplify(mcIntSymTab.name, 0);
                                if (!matSimplified.isMatrix())
                                    throw new Exception("Fehler in der Bestimmung der Matrix aus der User-Funktion [" + mcIntSymTab.name + "] !" + NL()
                                        + "Es ergibt weder eine Matrix noch ein Vektor!");
                                if (row < 1 || row > matSimplified.mcMat.rows || column < 1 || column > matSimplified.mcMat.columns)
                                    throw new Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements aus der User-Funktion [" +
                                        mcIntSymTab.name + "] !" + NL()
                                    + "Matrixelement [" + row.ToString() + " , " + column.ToString() + "] bzw. Vektorelement [" + row.ToString() + "] existiert nicht! (out of Range!)");
                                elem = matSimplified.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                                str = T.getTermTypeData(elem, t).normalize(t, isInDenominator).str;
                                if (negative)
                                    str = negativeEach(str);
                                return new MCIntResult(str);
                            }
                        // Built-in function calls that return a matrix carry their own argument in
                        // brackets before the index.
                        case MCIntSymTab.MCIntExprId.MCFct1:
                        case MCIntSymTab.MCIntExprId.MCFct2:
                        case MCIntSymTab.MCIntExprId.MCFct3:
                            string firstArgStr;
                            int bracketArgLevel;
                            // firstArgStr is the call argument without brackets, and
                            // bracketArgLevel is its bracket nesting depth. For example, "(x)[2]"
                            // gives "x" at level 1, so the index text starts after 1 + 2·1 = 3
                            // characters, at "[2]".
                            firstArgStr = MCExpression.determineInnerRoundBrackets2(argStr, out bracketArgLevel);
                            if (firstArgStr == null)
                                throw new Exception("Keine geschlossenen Klammern im Parameter von [" + mcIntSymTab.name + "] erkannt!:" + NL()
                                    + limitedOnEPSL(argStr));

                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcIntSymTab.name, argStr.Substring(firstArgStr.Length + (2 * bracketArgLevel)), out rowStr, out count, out columnStr);
                            if (count == 0)
                            {
                                rowSymTab = eval.eval(rowStr, 0);
                                if (rowSymTab.isRealScalar())
                                {
                                    row = (int)rowSymTab.mcScalar.d_value;
                                    column = 1;
                                }
                            }
                            else
                            {
                                rowSymTab = eval.eval(rowStr, 0);
                                columnSymTab = eval.eval(columnStr, 0);
                                if (rowSymTab.isRealScalar() && columnSymTab.isRealScalar())
                                {
                                    row = (int)rowSymTab.mcScalar.d_value;
                                    column = (int)columnSymTab.mcScalar.d_value;
                                }
                            }
                            // The call is rebuilt from the name and the bare argument, then
                            // simplified; the result must be a matrix or vector.
                            string symStr = mcIntSymTab.name + "(" + firstArgStr + ")";
                            matSimplified = simplify.simplify(symStr, 0);
                            if (!matSimplified.isMatrix())
                                throw new Exception("Fehler in der Bestimmung der Matrix " + symStr + " !" + NL()
                                    + "Es ergibt weder eine Matrix noch ein Vektor!");
                            if (row < 1 || row > matSimplified.mcMat.rows || column < 1 || column > matSimplified.mcMat.columns)
                                throw new Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements von " + symStr + " !" + NL()
                                + "Matrixelement [" + row.ToString() + " , " + column.ToString() + "] bzw. Vektorelement [" + row.ToString() + "] existiert nicht! (out of Range!)");
                            elem = matSimplified.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                            str = T.getTermTypeData(elem, t).normalize(t, isInDenominator).str;
                            if (negative)
                                str = negativeEach(str);
                            return new MCIntResult(str);
                    }
                }

                // Only symbol kinds that match none of the cases above reach this point.
                return null;
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.MATRIX_ELEMENT; }
        }

        /// <summary>
        /// Term for a numeric literal. It keeps both the parsed double x and the original text
        /// xStr.
        /// </summary>
        private class MCIntegrationTermNumber : MCIntegrationTerm
        {
            public double x;
            public string xStr;
            public MCIntegrationTermNumber(MCExpressionIntegration mcTEI, string str, bool negativeFlag)
            {
                xStr = str;
                getDoubleFromString(str, out x);
                negative = negativeFlag;
                this.T = mcTEI;
            }
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                // The original text is returned rather than x, so the literal's written form and
                // precision are kept.
                return new MCIntResult(negative ? "-" + xStr : xStr);
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.NUMBER; }
        }

        /// <summary>
        /// Term for a plain variable name, which may or may not be the integration variable.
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
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                // Like constants, a variable is negated by a bare leading "-".
                return new MCIntResult(negative ? "-" + x_str : x_str);
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.VARIABLE; }
        }

        /// <summary>
        /// Term for a symbol that could not be resolved; its sign is always false.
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
            public override MCIntResult normalize(string t, bool isInDenominator)
            {
                // Always throws, naming the unresolved symbol, so integration stops at the first
                // undefined symbol that is normalized.
                throw new Exception("Die Integration kann nicht durchgeführt werden!\nIn der Integration tritt ein undefiniertes Symbol [" + str + "] auf!");
            }

            public override MCIntegrationTermType getTermType() { return MCIntegrationTermType.UNDEFINED; }
        }
        //****************
        public class MCIntResult
        {
            public string str;
            public MCIntPattern mcPattern;
            public List<MCIntPole> mcPoleList;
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
            public MCIntResult(MCIntPattern mcP)
            {
                // Only the pattern constructor creates an empty pole list; the other constructors
                // leave mcPoleList null.
                mcPattern = mcP; str = string.Empty; mcPoleList = new List<MCIntPole>();
            }
            /// <summary>
            /// True only for a non-empty string. A pattern-only result, whose str is empty, reports
            /// false.
            /// </summary>
            public bool isSet() { return str.Length > 0; }
        }
        /// <summary>
        /// One operand of a sum, split into numerator and denominator strings, where an empty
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
            /// Builds a new base instance and fills it through copyTo, so only the three fields
            /// copyTo knows are carried over.
            /// </summary>
            public virtual MCIntSumOperand getCopy()
            {
                MCIntSumOperand res;
                res = new MCIntSumOperand();
                copyTo(res);
                return res;
            }
            public void copyTo(MCIntSumOperand cp)
            {
                cp.numerator = numerator;
                cp.denominator = denominator;
                cp.negative = negative;
            }
            /// <summary>
            /// Returns the denominator when one exists and falls back to the numerator otherwise.
            /// </summary>
            public string getOperand() { return (denominator.Length > 0) ? denominator : numerator; }
            public bool hasDenominator() { return denominator.Length > 0; }
            public bool hasNumerator() { return numerator.Length > 0; }
        }
        public partial class MCIntFxOperand : MCIntSumOperand
        {
            public MCIntPattern.MCIntGroupId groupId;
            public string power_Str;
            public string X_Str;
            public List<MCPolynomialElement> X_elements;
            public MCIntFxOperand()
            {
                // Defaults: group MCUndef, empty power and X strings, and X_elements null until
                // the polynomial form is filled in.
                groupId = MCIntPattern.MCIntGroupId.MCUndef;
                power_Str = string.Empty;
                X_Str = string.Empty;
                X_elements = null;
            }
        }
    }
}
