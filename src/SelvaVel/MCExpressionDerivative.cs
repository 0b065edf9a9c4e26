/*
 * Computes symbolic derivatives of expression strings and matrices with respect to a named
 * variable. The public derive, deriveTwice and deriveN methods validate the variable, then
 * getTermTypeData splits the string at its top level into a sum, fraction, product or single
 * operand and wraps it in one MCDerivativeTerm subclass. That subclass's derivative method applies
 * the matching rule and recurses back into derive for each part. Partial results travel as
 * MCDerResult values holding either an expression string or a matrix, and doOperation combines
 * them with string algebra or matrix arithmetic. A static table of built-in symbols supplies
 * derivative templates and is cross-checked against the base symbol table when the type loads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using static SelvaVel.MCExpression;
using static SelvaVel.MCExpressionDerivative;
using static SelvaVel.MCOptions;
using static SelvaVel.MCPolynom;

namespace SelvaVel
{
    /// <summary>
    /// Derivation engine built on MCExpression. Every term it creates resolves user scalars,
    /// matrices and functions through this instance's mcSymTabList. Term objects keep this instance
    /// in T and call back into derive, doOperation and isReallyIndependentOf, so the recursion
    /// always works against one symbol list.
    /// </summary>
    public class MCExpressionDerivative : MCExpression
    {
        /// <summary>
        /// Tag each term class reports through getTermType. The subclasses here return UNDEFINED
        /// through MATRIX_ELEMENT; NON_USABLE_FCT and UNKNOWN_SYMBOL are not returned by any term
        /// in this file.
        /// </summary>
        public enum MCDerivativeTermType
        {
            UNDEFINED = 0,
            PRODUCT = 1,
            FRACTION = 2,
            SUM = 3,
            FUNCTION = 4,
            CONSTANT = 5,
            MATRIX = 6,
            VARIABLE = 7,
            NON_USABLE_FCT = 8,
            USER_FUNCTION = 9,
            MATRIX_ELEMENT = 10,
            UNKNOWN_SYMBOL = 99

        }

        /// <summary>
        /// Base of the parsed term objects. Each call of getTermTypeData creates one subclass
        /// instance for one level of the expression. Its derivative method returns d/dt of that
        /// term as an MCDerResult and usually applies the negative flag as its last step, so a
        /// leading minus stripped from the source text still reaches the result.
        /// </summary>
        public abstract class MCDerivativeTerm
        {
            /// <summary>
            /// Owning engine, used for recursive derive calls on subterms, for doOperation to
            /// combine partial results and for independence checks, so a term resolves symbols
            /// through the list of the instance that created it.
            /// </summary>
            protected MCExpressionDerivative T;
            /// <summary>
            /// Set by getTermTypeData when a leading minus was stripped from a single operand, and
            /// toggled when a braced term is unwrapped; the product, fraction and sum constructors
            /// always start it false.
            /// </summary>
            public bool negative; // Vorzeichen des Terms

            /// <summary>
            /// Subclass constructors set T and negative themselves; the base does no
            /// initialisation.
            /// </summary>
            protected MCDerivativeTerm()
            {
            }

            // berechnet die Ableitung nach t
            public abstract MCDerResult derivative(string t);
            public abstract MCDerivativeTermType getTermType();
        }

        /// <summary>
        /// Product-rule term. getTermTypeData splits the factor list at the first '*', so u is the
        /// first factor and v is the whole rest, e.g. x*sin(x)*y gives u = x and v = sin(x)*y, and
        /// v is parsed again as a product when it is derived.
        /// </summary>
        public class MCDerivativeTermProduct : MCDerivativeTerm
        {
            private string u; // 1.Faktor
            private string v; // 2.Faktor

            public MCDerivativeTermProduct(MCExpressionDerivative mcTED, string str1, string str2)
            {
                u = str1;
                v = str2;
                negative = false;
                T = mcTED;
            }

            /// <summary>
            /// Builds du*v + u*dv through doOperation, so either factor may be a matrix and the
            /// products become matrix, scalar-times-matrix or dot products; the info strings only
            /// appear in exceptions raised on incompatible operands.
            /// </summary>
            public override MCDerResult derivative(string t)
            {
                var duv = new MCDerResult();
                var uvv = new MCDerResult();
                var vuv = new MCDerResult();

                // Both partial derivatives use derive with plausibility off; simplification is
                // left to the outermost derive call.
                MCDerResult du = T.derive(u, t, false);

                MCDerResult dv = T.derive(v, t, false);

                // v and u are passed as their source text wrapped in MCDerResult, so the
                // undifferentiated factors enter the product rule unchanged.
                T.doOperation(out duv, MCExprSymbolicOp.MCOP_MUL, du, new MCDerResult(v),
                    "Ableitung des Produkts: [" + u + "] und [" + v + "]: du*v");

                T.doOperation(out uvv, MCExprSymbolicOp.MCOP_MUL, new MCDerResult(u), dv,
                    "Ableitung des Produkts: [" + u + "] und [" + v + "]: u*dv");

                T.doOperation(out vuv, MCExprSymbolicOp.MCOP_PLUS, duv, uvv,
                    "Ableitung des Produkts: [" + u + "] und [" + v + "]: du*v + u*dv");

                // Negation is applied once to the combined du*v + u*dv, matching a minus that
                // stood before the whole product.
                if (negative)
                {
                    T.doOperation(out vuv, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, vuv, null,
                        "Negatives Vorzeichen bei der Ableitung des Produkts [" + u + "] und [" + v + "]");
                }

                return vuv;
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.PRODUCT;
            }
        }

        /// <summary>
        /// Quotient-rule term. getTermTypeData puts every factor before the first '/' into u and
        /// joins all divisors with '*' into v, so a/b/c arrives as u = a and v = b*c after
        /// debracing.
        /// </summary>
        public class MCDerivativeTermFraction : MCDerivativeTerm
        {
            private string u; // Zaehler
            private string v; // Nenner

            public MCDerivativeTermFraction(MCExpressionDerivative mcTED, string num, string den)
            {
                u = num;
                v = den;
                negative = false;
                T = mcTED;
            }

            /// <summary>
            /// Computes (cN*(du*v - u*dv)) / (cD*v^2), where cN and cD are the constant factors
            /// split off numerator and denominator first. This holds because d(cN*u / (cD*v))
            /// equals cN/cD times the quotient rule on the reduced u and v, and it keeps the
            /// differentiated parts smaller.
            /// </summary>
            public override MCDerResult derivative(string t)
            {
                var duv = new MCDerResult();
                var uvv = new MCDerResult();
                var vuv = new MCDerResult();
                MCDerResult vvp;
                MCDerResult q;
                string constNum;
                string constDen;
                string v_new;

                // getConstantMultiplier overwrites the field u with the numerator minus its
                // constant factor and returns that factor in constNum; all steps below work on the
                // reduced u.
                T.getConstantMultiplier(out constNum, out u, u, t);

                // The denominator goes through checkPlausibility before its constant factor is
                // split off, and the reduced result overwrites the field v.
                v_new = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(v);
                T.getConstantMultiplier(out constDen, out v, v_new, t);

                // du and dv are taken from the reduced u and v, not from the constructor strings.
                MCDerResult du = T.derive(u, t, false);

                MCDerResult dv = T.derive(v, t, false);

                T.doOperation(out duv, MCExprSymbolicOp.MCOP_MUL, du, new MCDerResult(v), "Ableitung des Bruchs: [" + u + "] und [" + v + "]: du*v");

                T.doOperation(out uvv, MCExprSymbolicOp.MCOP_MUL, new MCDerResult(u), dv, "Ableitung des Bruchs: [" + u + "] und [" + v + "]: u*dv");

                // The minus order matters: du*v comes first and u*dv is subtracted, as the
                // quotient rule requires.
                T.doOperation(out vuv, MCExprSymbolicOp.MCOP_MINUS, duv, uvv, "Ableitung des Bruchs: [" + u + "] und [" + v + "]: du*v-u*dv");

                // A denominator that is exactly the string 1 makes v squared 1 directly and skips
                // the power decomposition.
                if (string.Compare(v, "1") == 0)
                {
                    vvp = new MCDerResult("1");
                }
                else
                {
                    string basis, power;

                    // Takes the basis and power that isSinglePowerFunction reports for v and
                    // multiplies the power by 2 symbolically, so v squared is written as one power
                    // expression rather than as v*v.
                    T.isSinglePowerFunction(v, out basis, out power, true);
                    MCExpression.doOperation(out power, MCExprSymbolicOp.MCOP_MUL, power, "2");

                    // getPowerFunctionString turns basis and doubled power back into a power
                    // expression, with 0.0001 as its numeric argument.
                    vvp = new MCDerResult(MCExpression.getPowerFunctionString(basis, power, 0.0001));
                }

                // Anwendung des Kürzungsfaktors des Zählers und des Nenners auf Zählerableitung bzw in Nennerableitung. ergibt eine verbesserte Plausibilität.
                T.doOperation(out vuv, MCExprSymbolicOp.MCOP_MUL, new MCDerResult(constNum), vuv, "Ableitung Bruch [" + u + "]/[" + v + "] : Zählermultiplikation mit " + constNum);

                // constDen multiplies v squared rather than v, because only one copy of the
                // constant belongs in the result: d(u/(c*v)) = (du*v - u*dv)/(c*v^2).
                T.doOperation(out vvp, MCExprSymbolicOp.MCOP_MUL, new MCDerResult(constDen), vvp, "Ableitung Bruch [" + u + "]/[" + v + "] : Nennermultiplikation mit " + constDen);

                // MCOP_DIV on two strings is symbolic division. If the numerator became a matrix,
                // doOperation divides each element by the scalar denominator; a matrix denominator
                // throws.
                T.doOperation(out q, MCExprSymbolicOp.MCOP_DIV, vuv, vvp,
                    "Ableitung des Bruchs: [" + u + "] und [" + v + "]: Quotient Zähler/Nenner");

                if (negative)
                {
                    T.doOperation(out q, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, q, null,
                        "Negatives Vorzeichen bei der Ableitung des Bruchs [" + u + "] und [" + v + "]");
                }

                return q;
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.FRACTION;
            }
        }

        /// <summary>
        /// Sum term, produced when a top-level + or - follows the first operand. u is everything
        /// before it, with stacked divisors rebraced, and v is the remaining string, keeping a
        /// leading '-' but dropping a leading '+'.
        /// </summary>
        public class MCDerivativeTermSum : MCDerivativeTerm
        {
            private string u; // Summand 1
            private string v; // Summand 2

            public MCDerivativeTermSum(MCExpressionDerivative mcTED, string str1, string str2)
            {
                u = str1;
                v = str2;
                negative = false;
                T = mcTED;
            }

            /// <summary>
            /// Linearity: derivative of u plus derivative of v. Because v may contain further sums,
            /// a chain such as a-b+c is split again inside derive(v), one operator per recursion
            /// level.
            /// </summary>
            public override MCDerResult derivative(string t)
            {
                var duv = new MCDerResult();

                MCDerResult du = T.derive(u, t, false);

                MCDerResult dv = T.derive(v, t, false);

                T.doOperation(out duv, MCExprSymbolicOp.MCOP_PLUS, du, dv,
                    "Ableitung der Summe von [" + u + "] und [" + v + "]");

                // The flag negates the whole sum; getTermTypeData sets it false for sums, so only
                // a caller that sets negative afterwards, as the braced-term unwrapping does,
                // triggers this.
                if (negative)
                {
                    T.doOperation(out duv, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, duv, null,
                        "Negatives Vorzeichen bei Ableitung der Summe [" + u + "] und [" + v + "]");
                }

                return duv;
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.SUM;
            }
        }

        /// <summary>
        /// Term for a call of a built-in function. fct is its table entry, carrying kind, function
        /// identity and derivative template, and arg is the text after the function name, including
        /// its parentheses, e.g. (x^2) for sin(x^2).
        /// </summary>
        public class MCDerivativeTermFunction : MCDerivativeTerm
        {
            private MCDerSymTab fct;
            private string arg;

            public MCDerivativeTermFunction(MCExpressionDerivative mcTED, MCDerSymTab mcDerSymTab, string strArg, bool negativeFlag)
            {
                fct = mcDerSymTab;
                arg = strArg;
                negative = negativeFlag;
                T = mcTED;
            }

            /// <summary>
            /// Dispatches on the table kind. Non-differentiable functions give 0 only when their
            /// argument is independent of t, one-argument functions use the chain rule with their
            /// template, and two- and three-argument functions are handled one by one. Each handled
            /// branch returns directly; falling out of the switch leaves res null and raises the
            /// unhandled-function exception at the end.
            /// </summary>
            public override MCDerResult derivative(string t)
            {
                var basis_arg = new MCDerResult();
                MCDerResult res = null;

                // abs, floor, min and the other MCNonUsableFct entries have no derivative formula;
                // they are accepted only as t-independent constants, otherwise derivation stops
                // with an exception naming the function and variable.
                if (fct.derId == MCDerSymTab.MCDerExprId.MCNonUsableFct)
                {
                    if (T.isReallyIndependentOf(arg, t))
                    {
                        res = new MCDerResult("0");
                        return res;
                    }
                    else
                    {
                        throw new System.Exception("Funktion " + fct.name + "() mit dem Argument " + MCExpression.limitedOnEPSL(arg, 64)
                            + " ist von [" + t + "] abhängig, kann aber nicht nach [" + t + "] differenziert werden!");
                    }
                }

                switch (fct.derId)
                {
                    case MCDerSymTab.MCDerExprId.MCFct1:
                        // For ln, log and log10 a t-independent argument returns 0 at once; other
                        // one-argument functions reach the chain rule and get 0 there through a
                        // zero inner derivative.
                        if (fct.isLogFunction())
                        {
                            if (T.isReallyIndependentOf(arg, t))
                            {
                                res = new MCDerResult("0");
                                return res;
                            }
                            else
                            {
                                // The argument is parsed by MCExpressionPlausibility to see
                                // whether it is a single abs call.
                                MCExpressionPlausibility.MCPlausibilityTerm termType = new MCExpressionPlausibility(T,
                                    MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).getTermTypeData(arg);

                                if (termType.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FUNCTION
                                    && ((MCExpressionPlausibility.MCPlausibilityTermFunction)termType).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                                {
                                    // The replacement changes arg for both the template
                                    // substitution and the inner derivative below, so both work on
                                    // abs's inner argument.
                                    arg = ((MCExpressionPlausibility.MCPlausibilityTermFunction)termType).arg; // d|f|/dx = |f|/f*df/dx => für ln,log und log10 gekürzt entfällt |x|/f
                                }
                            }
                        }
                        // Templates write the argument as (t) and arg carries its own parentheses,
                        // so the whole (t) is replaced: for sqrt(x+1) the template 1/(2*sqrt(t))
                        // becomes 1/(2*sqrt(x+1)). A template that wrote t without surrounding
                        // parentheses would not be substituted.
                        basis_arg = new MCDerResult(fct.derivative.Replace("(t)", arg));

                        #region exponent_arg

                        // Inner derivative of the argument text. arg keeps its parentheses, so
                        // derive sees a braced single operand and unwraps it before classifying.
                        MCDerResult arg_der = T.derive(arg, t, false);

                        #endregion exponent_arg

                        // The inner derivative comes first in the product; if it is a matrix,
                        // doOperation scales it by the template expression.
                        T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, arg_der, basis_arg,
                            "Allgemeine Multiplikation der inneren Ableitung mit der Funktionsableitung");

                        if (negative)
                        {
                            T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]\r\n\nInnere Ableitung mal Funktionsableitung!");
                        }

                        return res;

                    case MCDerSymTab.MCDerExprId.MCFct2:
                        string last;
                        // pow(a,b) is split into base and exponent; four cases follow, depending
                        // on whether the base is literally t and whether the exponent depends on
                        // t.
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                        {
                            MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);
                            // The base must equal t as a whole string; any other base, even one
                            // that only contains t, takes the general branches below.
                            if (string.Compare(Arg_First, t) == 0)
                            {
                                if (T.isReallyIndependentOf(Arg_Second, t))
                                {
                                    res = new MCDerResult();

                                    // Power rule without a chain factor, since dt/dt is 1:
                                    // pow(x,3) yields 3 multiplied by pow(x, 3 minus 1), with the
                                    // subtraction and product formed symbolically by
                                    // MCExpression.doOperation.
                                    MCExpression.doOperation(out string last1, MCExprSymbolicOp.MCOP_MINUS, Arg_Second, "1");
                                    string power_fct = "pow(" + Arg_First + "," + last1 + ")"; // t^(n-1)
                                    MCExpression.doOperation(out res.str, MCExprSymbolicOp.MCOP_MUL, Arg_Second, power_fct); // Ergebnis: n*t^(n-1)
                                    if (negative)
                                    {
                                        // This branch works on the string directly with the static
                                        // doOperation, so no matrix handling or info text is
                                        // involved.
                                        MCExpression.doOperation(out res.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res.str, null);
                                    }

                                    return res;
                                }
                                else
                                {
                                    // Exponent depends on t: uses d/dt a^b = a^b * d/dt(b*log(a)),
                                    // here with a = t. The product b*log(a) is derived as a whole
                                    // and multiplied by the unchanged pow(...) text in powFctStr.
                                    string powFctStr = fct.name + arg;
                                    MCExpression.doOperation(out last, MCExprSymbolicOp.MCOP_MUL, Arg_Second, "log(" + Arg_First + ")");

                                    MCDerResult exp_der = T.derive(last, t, false);
                                    // A matrix or empty derivative of the exponent cannot give a
                                    // scalar power derivative, so it is rejected with a message
                                    // telling which of the two occurred.
                                    if (!exp_der.isString())
                                    {
                                        throw new System.Exception("Fehler bei der Auswertung des Exponenten in der Funktion " + fct.name + arg + "!\r\n\r\n"
                                            + (exp_der.isMatrix() ? "Es ergibt sich dort eine Matrix als Ableitung!" : "Kein Ergebnis für den Exponenten!"));
                                    }

                                    T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, exp_der, new MCDerResult(powFctStr),
                                        "Multiplikation der Funktionsableitung von " + fct.name + arg + " und innerer Ableitung");

                                    if (negative)
                                    {
                                        T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                            "Negatives Vorzeichen bei der (Exponenten-dependent) Ableitung der Funktion [" + fct.name + arg + "]");
                                    }

                                    return res;
                                }
                            }

                            else
                            {
                                // Base depends on t in a general way and the exponent is constant:
                                // n*a^(n-1) times the base derivative. For pow(sin(x),2) this is 2
                                // times pow(sin(x), 2 minus 1) times the derivative of sin(x),
                                // before any simplification.
                                if (T.isReallyIndependentOf(Arg_Second, t))
                                {
                                    res = new MCDerResult();

                                    MCExpression.doOperation(out last, MCExprSymbolicOp.MCOP_MINUS, Arg_Second, "1");
                                    string power_fct = "pow(" + Arg_First + "," + last + ")"; // t^(n-1)
                                    MCExpression.doOperation(out res.str, MCExprSymbolicOp.MCOP_MUL, Arg_Second, power_fct); // Ergebnis: n*t^(n-1)

                                    // Ableitung des Basisterms:
                                    MCDerResult fct_der = T.derive(Arg_First, t, false);
                                    // The base derivative must be a string, because the power
                                    // derivative built above is a plain expression string.
                                    if (!fct_der.isString())
                                    {
                                        throw new System.Exception("Fehler bei der Auswertung der Basis der Funktion " + fct.name + arg + "!\r\n\r\n"
                                            + (fct_der.isMatrix() ? "Es ergibt sich dort eine Matrix als Ableitung!" : "Kein Ergebnis für die Basis!"));
                                    }

                                    T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, res, fct_der,
                                        "Multiplikation der Funktionsableitung von " + fct.name + arg + " und Ableitung der Basis");

                                    if (negative)
                                    {
                                        T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                            "Negatives Vorzeichen bei der (Basis-dependent und Exponenten-independent) Ableitung der Funktion [" + fct.name + arg + "]");
                                    }

                                    return res;
                                }
                                else
                                {
                                    // Base and exponent both depend on t: same logarithmic rule as
                                    // above, d/dt(log(a)*(b)) times pow(a,b). The exponent is
                                    // braced so that a sum in b stays grouped inside the product
                                    // string.
                                    basis_arg = new MCDerResult(fct.name + arg);

                                    last = "log(" + Arg_First + ")*(" + Arg_Second + ")";
                                    res = T.derive(last, t, false);
                                    if (!res.isString())
                                    {
                                        throw new System.Exception("Fehler bei der (allgemeinen) Auswertung des Exponenten in der Funktion " + fct.name + arg + "!\r\n\r\n"
                                            + (res.isMatrix() ? "Es ergibt sich dort eine Matrix als Ableitung!" : "Kein Ergebnis für den Exponenten!"));
                                    }

                                    T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, res, basis_arg,
                                            "Allgemeine Ableitungsberechnung von Funktion [" + fct.name + arg + "]");

                                    if (negative)
                                    {
                                        T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                            "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                                    }

                                    return res;
                                }
                            }
                        }
                        else
                        {
                            // Diff(f,x) derived by t. f is first derived by x; if that returns the
                            // same Diff call text unchanged, as can happen for an abstract f, the
                            // result is built as text instead of derived again.
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                            {
                                var res2 = new MCDerResult();

                                MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);

                                MCDerResult fct_der = T.derive(Arg_First, Arg_Second, false);
                                if (string.Compare(fct_der.str, fct.name + "(" + Arg_First + "," + Arg_Second + ")") == 0)
                                {
                                    MCDerResult first_der = T.derive(Arg_First, t, false);
                                    // A numeric derivative of f by t makes the mixed derivative 0.
                                    // A result equal to Diff(f,t) means f is also left
                                    // undifferentiated in t, giving Diff2(f,x,t). Otherwise the
                                    // derivative of f by t is wrapped as Diff(...,x).
                                    if (MCExpression.isSingleNumber(first_der.str, out double number))
                                    {
                                        res2.str = "0";
                                    }
                                    else if (string.Compare(first_der.str, fct.name + "(" + Arg_First + "," + t + ")") == 0)
                                    {
                                        res2.str = "Diff2(" + Arg_First + "," + Arg_Second + "," + t + ")";
                                    }
                                    else
                                    {
                                        res2.str = "Diff(" + first_der.str + "," + Arg_Second + ")";
                                    }
                                }
                                else if (fct_der.isString())
                                {
                                    res2 = T.derive(fct_der.str, t, false);
                                }
                                else
                                {
                                    res2 = T.derive(fct_der.mcMat, t, false);
                                }

                                if (negative)
                                {
                                    T.doOperation(out res2, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res2, null,
                                        "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                                }

                                return res2;
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                            {
                                // Int(f,x...) derived by t. When the integration variable equals t
                                // and the character after the bracketed argument list, taken as
                                // position Endfix.Length + 2, is not '[', the integrand Arg_First
                                // itself is the derivative.
                                var zwr = new MCDerResult();

                                string Endfix = MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);

                                if (string.Compare(Arg_Second, t) == 0)
                                {
                                    if (arg.Length <= Endfix.Length + 2 || arg[Endfix.Length + 2] != '[')
                                    {
                                        res = new MCDerResult(Arg_First);
                                        if (negative)
                                        {
                                            T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                                "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                                        }
                                        return res;
                                    }
                                }

                                // In all other cases the integral is first evaluated by simplify;
                                // only a scalar result can be differentiated, and anything else
                                // throws with the shortened call text.
                                MCSymTab Entpackung = new MCExpressionSimplify(T).simplify(fct.name + arg);
                                if (Entpackung == null || Entpackung.id != MCSymTab.MCExprId.MCScalar)
                                {
                                    throw new System.Exception("Zwischenergebnis (Integral) der Ableitungsberechnung konnte nicht berechnet werden! " +
                                        "Es konnte entweder kein Ergebnis oder keine Skalar-Funktion berechnet werden.\r\n" +
                                        "[" + MCExpression.limitedOnEPSL(fct.name + arg) + "]");
                                }

                                zwr = T.derive(Entpackung.simplified_Str, t, false);
                                if (negative)
                                {
                                    T.doOperation(out zwr, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, zwr, null,
                                        "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                                }

                                return zwr;
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCcross)
                            {
                                // das Kreuzprodukt wird nicht abgeleitet
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                            {
                                // Product(f,i)... derived by t. The index expression Arg_Second
                                // and any text after the argument list, kept in Arg_With, must not
                                // depend on t, because only the factor expression may carry t.
                                var zwr = new MCDerResult();

                                string Endfix = MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);
                                string Arg_With = arg.Substring(Endfix.Length + 2);
                                if (!T.isReallyIndependentOf(Arg_Second, t) || !T.isReallyIndependentOf(Arg_With, t))
                                {
                                    throw new System.Exception("Funktion " + fct.name + "() mit dem Argument " + MCExpression.limitedOnEPSL(arg, 64)
                                        + " ist in ihrem laufenden Index von [" + t + "] abhängig und kann nicht nach [" + t + "] differenziert werden!");
                                }

                                // A t-dependent factor needs the product expanded first. simplify
                                // must yield a scalar that no longer starts with the function
                                // name, or a matrix whose elements are each derived; a scalar
                                // still starting with the name means it was not expanded, and
                                // derivation stops with advice to enable expansion.
                                if (!T.isReallyIndependentOf(Arg_First, t))
                                {
                                    MCSymTab Entpackung = new MCExpressionSimplify(T).simplify(fct.name + arg);
                                    if (Entpackung != null && Entpackung.isScalar())
                                    {
                                        if (!Entpackung.simplified_Str.StartsWith(fct.name, StringComparison.Ordinal))
                                        {
                                            zwr = T.derive(Entpackung.simplified_Str, t, false);
                                        }
                                        else
                                        {
                                            throw new System.Exception("Beim Differenzieren des Produkts nach [" + t + "] konnte kein gültiges Zwischenergebnis berechnet werden! " +
                                                "Das Produkt ist von [" + t + "] abhängig, wurde aber nicht entpackt. Das Produkt müsste also vorher entpackt werden, um dann " +
                                                "differenziert werden zu können.\r\n\nEvtl. schafft es Abhilfe in den Einstellungen diese Option des Entpackens von Produkten anzuwählen!\r\n\n"
                                                + "[" + MCExpression.limitedOnEPSL(fct.name + arg) + "]");
                                        }
                                    }
                                    else if (Entpackung != null && Entpackung.isMatrix())
                                    {
                                        MCMat New_A_Der = Entpackung.mcMat;
                                        var result = new MCMat("Derivative", New_A_Der.rows, New_A_Der.columns, New_A_Der.is3dVector);
                                        for (int row = 0; row < New_A_Der.rows; row++)
                                            for (int column = 0; column < New_A_Der.columns; column++)
                                            {
                                                MCDerResult der;

                                                // Each element is read at high precision and
                                                // prepared for processing before derivation; an
                                                // element whose derivative is not a string aborts
                                                // with its 1-based position.
                                                der = T.derive(MCExpression.prepareForProcessing(New_A_Der.m[row, column].getStringValue(MCOptions.MCPrecision.HIGH)), t, false);
                                                if (!der.isString())
                                                {
                                                    throw new System.Exception("Fehler in der Ableitungsberechnung des Produkts " +
                                                        MCExpression.limitedOnEPSL(fct.name + arg) + "! Das Produkt liefert eine Matrix, mit aber einer Ableitung "
                                                        + "von Element [" + (row + 1) + " , " + (column + 1) + "] keinen (skalaren) "
                                                        + "Ausdruck!\r\n\r\nD.h. an Stelle [" + (row + 1) + " , " + (column + 1) + "] kein Skalar als Matrixelement!");
                                                }

                                                result.m[row, column] = new MCScalar();
                                                result.m[row, column].str_value = der.str;
                                            }

                                        zwr = new MCDerResult(result);
                                    }
                                    else
                                    {
                                        throw new System.Exception("Beim Differenzieren des Produkts nach [" + t + "] konnte kein gültiges Zwischenergebnis berechnet werden! " +
                                            "Es konnte weder ein Skalar moch eine Matrix berechnet werden." +
                                            "\r\n\n[" + MCExpression.limitedOnEPSL(fct.name + arg) + "]");
                                    }
                                }
                                else
                                {
                                    // A t-independent factor makes the whole product constant, so
                                    // 0 is returned before the sign handling, which would not
                                    // change it.
                                    zwr = new MCDerResult("0");
                                    return zwr;
                                }

                                if (negative)
                                {
                                    T.doOperation(out zwr, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, zwr, null,
                                        "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                                }

                                return zwr;
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                            {
                                // Sum(f,i)... derived by t uses linearity with the same
                                // independence rules for index and trailing text. The summand's
                                // derivative is wrapped back into the same call, so a summand k*x
                                // derived by x gives Sum over the derivative of k*x with the same
                                // index and trailing text.
                                string Endfix = MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);
                                string Arg_With = arg.Substring(Endfix.Length + 2);
                                if (!T.isReallyIndependentOf(Arg_Second, t) || !T.isReallyIndependentOf(Arg_With, t))
                                {
                                    throw new System.Exception("Funktion " + fct.name + "() mit dem Argument " + MCExpression.limitedOnEPSL(arg, 64)
                                        + " ist in ihrem laufenden Index von [" + t + "] abhängig und kann nicht nach [" + t + "] differenziert werden!");
                                }

                                if (T.isReallyIndependentOf(Arg_First, t))
                                {
                                    res = new MCDerResult("0");
                                    return res;
                                }

                                res = T.derive(Arg_First, t, false);
                                if (res.isString())
                                {
                                    res.str = fct.name + "(" + res.str + "," + Arg_Second + ")" + Arg_With;
                                }
                                else if (res.isMatrix())
                                {
                                    // For a matrix-valued summand derivative every element is
                                    // wrapped in its own Sum call, so the result stays a matrix of
                                    // sums.
                                    for(int row = 0; row < res.mcMat.rows; row++)
                                        for (int column = 0; column < res.mcMat.columns; column++)
                                            res.mcMat.m[row, column].str_value = fct.name + "(" + res.mcMat.m[row, column].getStringValue(MCPrecision.HIGH) + "," + Arg_Second + ")" + Arg_With;
                                }

                                if (negative)
                                {
                                    T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                        "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                                }

                                return res;
                            }
                            else if (fct.isBesselFunction())
                            {
                                // Bessel functions Jn, In, Nn and Kn with order n and argument x.
                                // n must not depend on t and must evaluate to a real number,
                                // because the rule below branches on its value.
                                MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);
                                if (!T.isReallyIndependentOf(Arg_First, t))
                                {
                                    throw new System.Exception("Ableitung der Bessel-Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) 
                                        + "] kann wegen einer Abhängigkeit des ersten Parameters \"n\" von [" + t + "] nicht abgeleitet werden!");
                                }

                                if (T.isReallyIndependentOf(Arg_Second, t))
                                {
                                    res = new MCDerResult("0");
                                    return res;
                                }

                                MCSymTab ergN = new MCExpressionEval(T).eval(Arg_First);
                                if (!ergN.isRealScalar())
                                {
                                    throw new System.Exception("In der Bessel-Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg)
                                        + "] ist der erste Parameter \"n\" kein reeller Skalar!\r\nDie Ableitung kann nicht berechnet werden!");
                                }

                                // Order zero uses the special forms J0' = -J1, I0' = I1, N0' = -N1
                                // and K0' = -K1, written as text with order 1 and the same
                                // argument.
                                if (ergN.mcScalar.d_value == 0.0)
                                {
                                    string Erstes;

                                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn)
                                    {
                                        Erstes = "-Jn(1,";
                                    }
                                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn)
                                    {
                                        Erstes = "In(1,";
                                    }
                                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn)
                                    {
                                        Erstes = "-Nn(1,";
                                    }
                                    else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn)
                                    {
                                        Erstes = "-Kn(1,";
                                    }
                                    else
                                    {
                                        // A Bessel kind not listed here cannot be derived at order
                                        // zero and is reported with its function identity.
                                        throw new System.Exception("Fehler bei der Ableitung der Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) 
                                            + "]: [" + fct.mcTrigFunction.ToString() + "] unbehandelt!");
                                    }

                                    basis_arg = new MCDerResult(Erstes + Arg_Second + ")");
                                }
                                else
                                {
                                    // Other orders use the recurrence F(n-1,x) - (n/x)*F(n,x),
                                    // with F(n-1,x) negated for Kn. For Jn(2,x) this is Jn(2 minus
                                    // 1, x) minus 2/x times Jn(2,x), each piece formed
                                    // symbolically.
                                    string fct_name = fct.name;
                                    MCExpression.doOperation(out string first, MCExprSymbolicOp.MCOP_DIV, Arg_First, Arg_Second);
                                    MCExpression.doOperation(out first, MCExprSymbolicOp.MCOP_MUL, first, fct_name + arg);
                                    MCExpression.doOperation(out string nenner, MCExprSymbolicOp.MCOP_MINUS, Arg_First, "1");
                                    nenner = fct_name + "(" + nenner + "," + Arg_Second + ")";
                                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn)
                                    {
                                        MCExpression.doOperation(out nenner, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, nenner, null);
                                    }
                                    MCExpression.doOperation(out string last2, MCExprSymbolicOp.MCOP_MINUS, nenner, first);
                                    basis_arg = new MCDerResult(last2);
                                }
                                
                                // The chain-rule factor is the derivative of the argument x.
                                res = T.derive(Arg_Second, t, false);
                                T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, res, basis_arg,
                                    "Allgemeine Multiplikation der inneren Ableitung mit der Funktionsableitung");

                                if (negative)
                                {
                                    T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                        "Negatives Vorzeichen bei der Ableitung der Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) + "]\r\n\nInnere Ableitung mal Funktionsableitung!");
                                }

                                return res;
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCHeaviside)
                            {
                                // Heaviside(a,b): 0 when a is independent of t, otherwise
                                // Dirac(a,b,T) times da/dt.
                                MCExpression.getFirstAndSecondFctArg(fct, arg, out string Arg_First, out string Arg_Second);
                                if (T.isReallyIndependentOf(Arg_First, t))
                                {
                                    res = new MCDerResult("0");
                                    return res;
                                }

                                // T is the name from getDiracsTOmName when t is om or the omega
                                // letter, and from getDiracsTName otherwise.
                                string depVarOm = string.Compare(t, "om") == 0 || string.Compare(t, "ω") == 0 ? MCExpression.getDiracsTOmName() : MCExpression.getDiracsTName();
                                basis_arg = new MCDerResult("Dirac(" + Arg_First + "," + Arg_Second + "," + depVarOm + ")");


                                #region others_arg

                                MCDerResult others_der = T.derive(Arg_First, t, false);

                                #endregion others_arg

                                T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, others_der, basis_arg,
                                    "Allgemeine Multiplikation der inneren Ableitung mit der Funktionsableitung");

                                if (negative)
                                {
                                    T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                        "Negatives Vorzeichen bei der Ableitung der Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) + "]");
                                }
                                return res;
                            }
                        }
                        break;

                    case MCDerSymTab.MCDerExprId.MCFct3:
                        if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2)
                        {
                            // Diff2(f,x,y) derived by t. An abstract user function f with an
                            // active derivative guide for the key x y t returns the guide text
                            // directly.
                            MCExpression.getFirstToThirdFctArg(fct, arg, out string Arg_First, out string Arg_Second, out string Arg_Third);
                            MCSymTab MCen = T.mcSymTabList.Find(x => string.Compare(x.name, Arg_First) == 0);
                            if (MCen != null && MCen.id == MCSymTab.MCExprId.MCFctUser && MCen.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                            {
                                var dg1 = new MCFctDerGuide(Arg_Second + " " + Arg_Third + " " + t);
                                var dg2 = MCen.mcFct.mcFctDerGuideList?.Find(x => x.Equals(dg1));

                                if (dg2 != null && dg2.active)
                                {
                                    res = new MCDerResult(dg2.guideStr);
                                    if (negative)
                                    {
                                        T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                            "Negatives Vorzeichen bei der Ableitung der Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) + "]\r\n\nWerte-Vorgabe!");
                                    }
                                    return res;
                                }
                            }

                            // Otherwise the second derivative is computed. An unchanged Diff2 text
                            // means f could not be derived, and the third derivative is formed as
                            // text like for Diff: 0 for a numeric t-derivative,
                            // Diff(Diff2(f,x,y),t) when f by t is only Diff(f,t), otherwise Diff2
                            // of f's t-derivative.
                            MCDerResult der2 = T.deriveTwice(Arg_First, Arg_Second, Arg_Third, true, true);
                            var res2 = new MCDerResult();
                            if (string.Compare(der2.str, fct.name + "(" + Arg_First + "," + Arg_Second + "," + Arg_Third + ")") == 0)
                            {
                                MCDerResult der2arg1 = T.derive(Arg_First, t, false);
                                if (!der2arg1.isString())
                                {
                                    throw new System.Exception("Die Ableitung vom ersten Parameter der Diff2()-Funktion [" + MCExpression.limitedOnEPSL(Arg_First) + "] nach [" + t + "] ergibt keinen Ergebnis-String!");
                                }
                                if (MCExpression.isSingleNumber(der2arg1.str, out double arg1))
                                {
                                    res2 = new MCDerResult("0");
                                }
                                else if (string.Compare(der2arg1.str, "Diff(" + Arg_First + "," + t + ")") == 0)
                                {
                                    res2 = new MCDerResult("Diff(Diff2(" + Arg_First + "," + Arg_Second + "," + Arg_Third + ")," + t + ")");
                                }
                                else
                                {
                                    res2 = new MCDerResult("Diff2(" + der2arg1.str + "," + Arg_Second + "," + Arg_Third + ")");
                                }
                            }
                            else if (der2.isString())
                            {
                                res2 = T.derive(der2.str, t, false);
                            }
                            else
                            {
                                res2 = T.derive(der2.mcMat, t, false);
                            }

                            if (negative)
                            {
                                T.doOperation(out res2, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res2, null,
                                    "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                            }

                            return res2;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                        {
                            // DiffN(f,x,n) derived by t. n must evaluate to a whole number greater
                            // than 0, and ordnInt then counts how many derivatives by x remain to
                            // be taken.
                            MCExpression.getFirstToThirdFctArg(fct, arg, out string Arg_First, out string Arg_Second, out string Arg_Third);
                            MCSymTab ordn = new MCExpressionEval(T).eval(Arg_Third);
                            if (!ordn.isRealScalar() || !MCScalar.isGanzZahl(ordn.mcScalar.d_value) || ordn.mcScalar.d_value <= 0.0)
                            {
                                throw new System.Exception("In der DiffN-Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) + "] ist der dritte Parameter n=[" + Arg_Third + "] keine ganze Zahl größer 0!");
                            }
                            int ordnInt = (int)ordn.mcScalar.d_value;

                            MCSymTab MCen = T.mcSymTabList.Find(x => string.Compare(x.name, Arg_First) == 0);
                            if (MCen != null && MCen.id == MCSymTab.MCExprId.MCFctUser && MCen.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                            {
                                // For an abstract f, guides are tried longest first: t followed by
                                // i-1 copies of x for i = 3, 2, 1, each only if n+1 >= i. A guide
                                // covers t plus i-1 steps by x, so ordnInt becomes n - i + 1: for
                                // n = 2 a guide t x x leaves 0 steps, a guide t x leaves 1.
                                for (int i = 3; i > 0; i--)
                                {
                                    if (ordnInt + 1 >= i)
                                    {
                                        string temp = t;
                                        for (int j = 1; j < i; j++)
                                        {
                                            temp += " " + Arg_Second;
                                        }
                                        var dg1 = new MCFctDerGuide(temp);
                                        var dg2 = MCen.mcFct.mcFctDerGuideList?.Find(x => x.Equals(dg1));

                                        if (dg2 != null && dg2.active)
                                        {
                                            res = new MCDerResult(dg2.guideStr);
                                            ordnInt -= i;
                                            ordnInt++;
                                            break;
                                        }
                                    }
                                }
                            }

                            MCDerResult ok = null;
                            // Remaining steps are taken by x, from the guide text or matrix when
                            // one was found, otherwise from f itself.
                            if (ordnInt > 0)
                            {
                                if (res == null)
                                {
                                    ok = T.deriveN(Arg_First, Arg_Second, ordnInt, true, true);
                                }
                                else if (res.isString())
                                {
                                    ok = T.deriveN(res.str, Arg_Second, ordnInt, true, true);
                                }
                                else if (res.isMatrix())
                                {
                                    ok = T.deriveN(res.mcMat, Arg_Second, ordnInt, true, true);
                                }
                                else
                                {
                                    throw new System.Exception("Unerwartetes Ergebnis in Ableitung [" + MCExpression.limitedOnEPSL(fct.name + arg) + "]");
                                }

                                // With a guide the t-step is already covered, so the x-derivatives
                                // are the result. Without one, an unchanged DiffN text is resolved
                                // as text as for Diff2, and any other result is finally derived by
                                // t.
                                if (res != null)
                                {
                                    res = ok;
                                }
                                else if (ok.isString() && string.Compare(ok.str, fct.name + "(" + Arg_First + "," + Arg_Second + "," + Arg_Third + ")") == 0)
                                {
                                    MCDerResult ok2 = T.derive(Arg_First, t, false);
                                    if (!ok2.isString())
                                    {
                                        throw new System.Exception("Die Ableitung vom ersten Parameter der DiffN()-Funktion ["
                                            + MCExpression.limitedOnEPSL(Arg_First) + "] nach [" + t + "] ergibt keinen Ergebnis-String!");
                                    }
                                    if (MCExpression.isSingleNumber(ok2.str, out double o))
                                    {
                                        res = new MCDerResult("0");
                                    }
                                    else if (string.Compare(ok2.str, "Diff(" + Arg_First + "," + t + ")") == 0)
                                    {
                                        res = new MCDerResult("Diff(DiffN(" + Arg_First + "," + Arg_Second + "," + Arg_Third + ")," + t + ")");
                                    }
                                    else
                                    {
                                        res = new MCDerResult("DiffN(" + ok2.str + "," + Arg_Second + "," + Arg_Third + ")");
                                    }
                                }
                                else if (ok.isString())
                                {
                                    res = T.derive(ok.str, t, false);
                                }
                                else
                                {
                                    res = T.derive(ok.mcMat, t, false);
                                }
                            }

                            // If a guide covered all steps, res still holds the guide and only the
                            // sign is applied.
                            if (negative)
                            {
                                T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                    "Negatives Vorzeichen bei der Ableitung der Funktion [" + fct.name + arg + "]");
                            }

                            return res;
                        }
                        else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDirac)
                        {
                            // Dirac(a,s,T) derived by t. s and T must be independent of t, and a
                            // is checked next for the zero shortcut.
                            MCExpression.getFirstToThirdFctArg(fct, arg, out string Arg_First, out string Arg_Second, out string Arg_Third);

                            if (!T.isReallyIndependentOf(Arg_Second, t) || !T.isReallyIndependentOf(Arg_Third, t))
                            {
                                throw new System.Exception("Funktion " + fct.name + "() mit dem Argument " + MCExpression.limitedOnEPSL(arg, 64)
                                    + " ist in ihrem 2. Argument (\"sigma\") und/oder ihrem 3. Argument (\"T\") von [" + t + "] abhängig und kann nicht nach [" + t + "] differenziert werden!");
                            }

                            if (T.isReallyIndependentOf(Arg_First, t))
                            {
                                res = new MCDerResult("0");
                                return res;
                            }

                            // A T that is numerically zero is replaced by the default T name for
                            // t, chosen by the same om/omega test as for Heaviside.
                            if (isNumberZero(Arg_Third))
                                Arg_Third = string.Compare(t, "om") == 0 || string.Compare(t, "ω") == 0 ? MCExpression.getDiracsTOmName() : MCExpression.getDiracsTName();


                            // The derivative of Dirac is modelled as the difference quotient
                            // (Dirac(a,s,T) - Dirac(a-T,s,T)) / T, built symbolically from the
                            // strings.
                            string last3 = Arg_First;
                            string diracRest1 = "Dirac(" + last3 + "," + Arg_Second + "," + Arg_Third + ")";
                            MCExpression.doOperation(out last3, MCExprSymbolicOp.MCOP_MINUS, last3, Arg_Third);

                            string diracRest2 = "Dirac(" + last3 + "," + Arg_Second + "," + Arg_Third + ")";
                            MCExpression.doOperation(out last3, MCExprSymbolicOp.MCOP_MINUS, diracRest1, diracRest2);
                            MCExpression.doOperation(out last3, MCExprSymbolicOp.MCOP_DIV, last3, Arg_Third);
                            basis_arg = new MCDerResult(last3);

                            #region others_arg

                            // The inner factor is |c| when MCPolynom accepts a as a polynomial in
                            // t whose first element has power 1, with c that element's
                            // coefficient: abs(c) as text or the numeric absolute value, so a
                            // coefficient of -2 gives 2. In other cases, and when that value is
                            // the string zero, the ordinary derivative of a is used.
                            string others = "0";
                            var po = new MCPolynom(T, Arg_First, t);
                            if (po.isPolynom(true) && po.elements[0].isOfPower(1.0))
                            {
                                if (!isSingleNumber(po.elements[0].coeffStr, out double pco))
                                {
                                    others = "abs(" + po.elements[0].coeffStr + ")";
                                }
                                else
                                {
                                    others = getValueString(Math.Abs(pco), null);
                                }
                            }

                            MCDerResult others_der = isNumberZero(others) ? T.derive(Arg_First, t, false) : new MCDerResult(others);

                            #endregion others_arg

                            T.doOperation(out res, MCExprSymbolicOp.MCOP_MUL, others_der, basis_arg,
                                "Allgemeine Multiplikation der inneren Ableitung mit der Funktionsableitung");

                            if (negative)
                            {
                                T.doOperation(out res, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res, null,
                                    "Negatives Vorzeichen bei der Ableitung der Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg) + "]");
                            }

                            return res;
                        }
                        break;
                }

                // Reached only when a case of the switch ends in break without returning, as for a
                // two- or three-argument function not matched above.
                if (res == null || !res.isSet())
                {
                    throw new System.Exception("Unbehandelte Funktion [" + MCExpression.limitedOnEPSL(fct.name + arg, 64) + "] in Ableitungsberechnung aufgetreten!\r\n\r\n");
                }

                return res;
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.FUNCTION;
            }
        }

        /// <summary>
        /// Term for a bare user function name. Its derivative depends on whether the function is
        /// abstract, known only by its dependencies, or substituted by its defining expression.
        /// </summary>
        public class MCDerivativeTermUserFunction : MCDerivativeTerm
        {
            private MCDerSymTab fct;

            public MCDerivativeTermUserFunction(MCExpressionDerivative mcTED, MCDerSymTab mcDerSymTab, bool negativeFlag)
            {
                fct = mcDerSymTab;
                negative = negativeFlag;
                T = mcTED;
            }

            /// <summary>
            /// The result starts as 0 and collects one summand per dependency. An abstract f with
            /// dependencies x and g, derived by x, becomes 0 + Diff(f,x) + Diff(f,g)*dg/dx, each
            /// addition formed by doOperation.
            /// </summary>
            public override MCDerResult derivative(string t)
            {
                var res = new MCDerResult("0");
                MCDerResult sum = new MCDerResult();

                if (fct.mcFct == null)
                {
                    throw new System.Exception("Fehler beim Differenzieren der Anwenderfunktion [" + fct.name + "]!");
                }

                // An active guide stored on f under the single key t replaces the whole dependency
                // walk.
                if (fct.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    var dg1 = new MCFctDerGuide(t);
                    var dg2 = fct.mcFct.mcFctDerGuideList?.Find(x => x.Equals(dg1));
                    if (dg2 != null && dg2.active)
                    {
                        res.str = dg2.guideStr;
                    }
                    else
                    {
                        // Each symbol in the dependency text that is found in the symbol list
                        // contributes. A scalar or user function named t adds Diff(f,t); a
                        // different user function that depends on t, or is abstract, adds a chain
                        // term; other scalars add nothing; a matrix dependency throws.
                        MatchCollection mColl = MCExpression.rxSymbol.Matches(fct.mcFct.dependencyStr);

                        for (int i = 0; i < mColl.Count; i++)
                        {
                            MCSymTab mc = T.mcSymTabList.Find(x => string.Compare(x.name, mColl[i].Value) == 0);
                            if (mc != null)
                            {
                                switch (mc.id)
                                {
                                    case MCSymTab.MCExprId.MCScalar:
                                        if (string.Compare(mc.mcScalar.name, t) == 0)
                                        {
                                            sum.str = "Diff(" + fct.mcFct.name + "," + t + ")";
                                            T.doOperation(out res, MCExprSymbolicOp.MCOP_PLUS, res, sum,
                                                "Addition Ableitung von abstrakter Anwenderfunktion nach Skalar: [" + sum.str + "]");
                                        }
                                        break;

                                    case MCSymTab.MCExprId.MCFctUser:
                                        if (string.Compare(mc.mcFct.name, t) == 0)
                                        {
                                            sum.str = "Diff(" + fct.mcFct.name + "," + t + ")";
                                            T.doOperation(out res, MCExprSymbolicOp.MCOP_PLUS, res, sum,
                                                "Addition Ableitung von abstrakter Anwenderfunktion nach Funktion: [" + sum.str + "]");
                                        }
                                        else if (mc.mcFct.dependsReallyOn(T, t) || mc.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                                        {
                                            // Inner derivative dg/dt, taken through derive(MCFct)
                                            // so abstract and substituted g are both handled.
                                            MCDerResult der = T.derive(mc.mcFct, t, false);

                                            // The outer partial Diff(f,g) can be overridden by an
                                            // active guide stored on f under the key of g's name.
                                            var dg1_in = new MCFctDerGuide(mc.mcFct.name);
                                            var dg2_in = fct.mcFct.mcFctDerGuideList?.Find(x => x.Equals(dg1_in));
                                            if (dg2_in != null && dg2_in.active)
                                            {
                                                sum.str = dg2_in.guideStr;
                                            }
                                            else
                                            {
                                                sum.str = "Diff(" + fct.mcFct.name + "," + mc.mcFct.name + ")";
                                            }
                                            T.doOperation(out sum, MCExprSymbolicOp.MCOP_MUL, sum, der,
                                                "Multiplikation Ableitung von abstrakter Anwenderfunktion nach Funktion: [" + sum.str + "]");

                                            T.doOperation(out res, MCExprSymbolicOp.MCOP_PLUS, res, sum,
                                                "Summe Ableitung von abstrakter Anwenderfunktion: [" + sum.str + "]");
                                        }
                                        break;

                                    case MCSymTab.MCExprId.MCMatrix:
                                        throw new System.Exception("Fehler beim Differenzieren der Anwenderfunktion [" + fct.name + "]!\r\n\r\n" +
                                            "Die abstrakte Funktion soll nach der Matrix [" + mc.name + "] abgeleitet werden. Nach Matrizen zu differenzieren ist nicht möglich!");
                                }
                            }
                        }
                    }
                }
                else if (fct.mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    // Substituted functions are derived through their defining expression by
                    // derive(MCFct).
                    res = T.derive(fct.mcFct, t, false);
                }
                else
                {
                    // A function that is neither abstract nor substituted cannot be derived.
                    throw new System.Exception("Differential einer nicht oder falsch definierten Funktion [" + fct.mcFct.name + "] gefordert!\r\n" +
                        "Nicht erkennbar, ob es eine abstrakte Funktion ist oder nicht!");
                }

                var res2 = res;
                // The sign is applied last to the accumulated result; because the abstract branch
                // starts at 0, an f with no t-dependent dependency returns 0.
                if (negative)
                {
                    T.doOperation(out res2, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, res2, null,
                        "Berücksichtigung des Vorzeichens bei Ableitung der Anwenderfunktion [" + fct.name + "]");
                }
                return res2;
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.USER_FUNCTION;
            }
        }

        /// <summary>
        /// Number or t-independent symbol. The stored text and sign are kept, but the derivative is
        /// 0 whatever they are.
        /// </summary>
        public class MCDerivativeTermConstant : MCDerivativeTerm
        {
            private string a;

            public MCDerivativeTermConstant(MCExpressionDerivative mcTED, string str1, bool negativeFlag)
            {
                a = str1;
                negative = negativeFlag;
                T = mcTED;
            }

            public override MCDerResult derivative(string t)
            {
                return new MCDerResult("0");
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.CONSTANT;
            }
        }

        /// <summary>
        /// Named matrix symbol. The matrix is taken from the table entry at construction, and
        /// derive(MCMat) differentiates every element, so the result is a matrix of the same shape.
        /// </summary>
        public class MCDerivativeTermMatrix : MCDerivativeTerm
        {
            private MCMat A;

            public MCDerivativeTermMatrix(MCExpressionDerivative mcTED, MCDerSymTab mcDerSymTab, bool negativeFlag)
            {
                A = mcDerSymTab.mcMat;
                negative = negativeFlag;
                T = mcTED;
            }

            public override MCDerResult derivative(string t)
            {
                // Only element strings are derived; a non-string element derivative makes
                // derive(MCMat) throw with its position.
                MCDerResult derMatrix = T.derive(A, t, false);

                if (negative)
                {
                    T.doOperation(out derMatrix, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, derMatrix, null,
                        "Negatives Vorzeichen bei der Ableitung der Matrix [" + A.name + "]");
                }
                return derMatrix;
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.MATRIX;
            }
        }

        /// <summary>
        /// Element access such as A[i,j], v[i], (expr)[i] or f(...)[i]. The index expressions are
        /// evaluated to numbers, the matrix is obtained, and only the chosen element's expression
        /// is differentiated.
        /// </summary>
        public class MCDerivativeTermMatrixElement : MCDerivativeTerm
        {
            private MCDerSymTab mcDerSymTab; // evt. null (dann Matrixelement innerhalb matStr)
            private string matStr;   // Matrix
            private string argStr;   // kann [Element] innerhalb einer Matrix oder Vektor sein
                                     // oder [Element,] in einem Vektor spezifizieren oder
                                     // evt. Funktion(...)[Element] innerhalb der Matrix oder Vektor Funktion(...) spezifizieren
            private int row;         // Zeile
            private int column;      // Spalte ( ==1 bei Vektoren )

            public MCDerivativeTermMatrixElement(MCExpressionDerivative mcTED, MCDerSymTab mcDer, string mat, string arg, bool negativeFlag)
            {
                mcDerSymTab = mcDer;
                matStr = mat;
                argStr = arg;
                negative = negativeFlag;
                T = mcTED;
                // row and column start at -1, so indices that do not evaluate to real scalars fail
                // the 1-based range checks made after evaluation instead of picking an element.
                row = -1;
                column = -1;
            }

            public override MCDerResult derivative(string t)
            {
                string bas, inner;
                var evalExpr = new MCExpressionEval(T);
                var simplify = new MCExpressionSimplify(T);

                // A non-differentiable function followed by an index is accepted only when its
                // argument text is independent of t, giving 0.
                if (mcDerSymTab != null && mcDerSymTab.derId == MCDerSymTab.MCDerExprId.MCNonUsableFct)
                {
                    if (T.isReallyIndependentOf(argStr, t))
                    {
                        return new MCDerResult("0");
                    }
                    else
                    {
                        throw new System.Exception("Funktion " + mcDerSymTab.name + "()[] mit dem Argument " + MCExpression.limitedOnEPSL(argStr, 64)
                            + " ist von [" + t + "] abhängig, kann aber nicht nach [" + t + "] differenziert werden!");
                    }
                }

                // No table entry means a braced expression (expr)[..] split off by
                // getTermTypeData: matStr is the inner expression and argStr the bracket text.
                if (mcDerSymTab == null)
                {
                    MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX,
                        matStr, argStr, out bas, out int argCount, out inner);

                    // argCount 0 means a single index, read as a vector row with column 1;
                    // otherwise bas and inner give row and column. The int cast truncates, so an
                    // index evaluating to 2.7 selects row 2.
                    if (argCount == 0) // Vektor
                    {
                        MCSymTab bas_Eval = evalExpr.eval(bas);
                        if (bas_Eval.isRealScalar())
                        {
                            row = (int)bas_Eval.mcScalar.d_value;
                            column = 1;
                        }
                    }
                    else
                    {
                        MCSymTab bas_Eval = evalExpr.eval(bas);
                        MCSymTab inner_Eval = evalExpr.eval(inner);
                        if (bas_Eval.isRealScalar() && inner_Eval.isRealScalar())
                        {
                            row = (int)bas_Eval.mcScalar.d_value;
                            column = (int)inner_Eval.mcScalar.d_value;
                        }
                    }

                    // The braced expression is simplified to get its actual matrix; any non-matrix
                    // result throws before indexing.
                    MCSymTab exprMat = simplify.simplify(matStr);

                    if (!exprMat.isMatrix())
                    {
                        throw new System.Exception("Fehler in der Bestimmung der Matrix " + matStr + " !\r\nEs ergibt weder eine Matrix noch einen Vektor!");
                    }

                    // Indices are 1-based against the simplified matrix, and the element is read
                    // at [row-1, column-1]; v[3] of a 3-row vector reads m[2,0].
                    if (row < 1 || row > exprMat.mcMat.rows || column < 1 || column > exprMat.mcMat.columns)
                    {
                        throw new System.Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements von " + matStr + " !\r\n" +
                            "Matrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");
                    }

                    string Str = exprMat.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                    // The element is read at high precision and derived like any other expression
                    // string.
                    MCDerResult d = T.derive(Str, t, false);

                    if (negative)
                    {
                        T.doOperation(out d, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, d, null,
                            "Negatives Vorzeichen bei der Ableitung des Matrixelements [" + Str + "]");
                    }
                    return d;
                }
                else if (mcDerSymTab != null)
                {
                    switch (mcDerSymTab.derId)
                    {
                        // Named matrix: the indices are checked against the stored matrix
                        // directly, without simplifying it.
                        case MCDerSymTab.MCDerExprId.MCMatrix:
                            MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX,
                                mcDerSymTab.name, argStr, out bas, out int argCount, out inner);

                            if (argCount == 0) // Vektor
                            {
                                MCSymTab bas_Eval = evalExpr.eval(bas);
                                if (bas_Eval.isRealScalar())
                                {
                                    row = (int)bas_Eval.mcScalar.d_value;
                                    column = 1;
                                    if (row < 1 || row > mcDerSymTab.mcMat.rows || column < 1 || column > mcDerSymTab.mcMat.columns)
                                    {
                                        throw new System.Exception("Fehler in der Bestimmung des Vektorelements von " + mcDerSymTab.name + " !\r\n" +
                                            "Matrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");
                                    }
                                }
                            }
                            else
                            {
                                MCSymTab bas_Eval = evalExpr.eval(bas);
                                MCSymTab inner_Eval = evalExpr.eval(inner);
                                if (bas_Eval.isRealScalar() && inner_Eval.isRealScalar())
                                {
                                    row = (int)bas_Eval.mcScalar.d_value;
                                    column = (int)inner_Eval.mcScalar.d_value;
                                    if (row < 1 || row > mcDerSymTab.mcMat.rows || column < 1 || column > mcDerSymTab.mcMat.columns)
                                    {
                                        throw new System.Exception("Fehler in der Bestimmung des Matrixelements von " + mcDerSymTab.name + " !\r\n" +
                                            "Element [" + row + " , " + column + "] existiert nicht! (out of Range!)");
                                    }
                                }
                            }

                            string argstr = mcDerSymTab.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                            MCDerResult d = T.derive(argstr, t, false);
                            if (negative)
                            {
                                T.doOperation(out d, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, d, null,
                                    "Negatives Vorzeichen bei der Ableitung des Matrixelements [" + argstr + "]");
                            }
                            return d;

                        // Matrix-valued user function indexed as f[i] or f[i,j]: the function name
                        // is simplified to obtain its matrix, which must really be a matrix,
                        // before the element is derived.
                        case MCDerSymTab.MCDerExprId.MCFctUser: // Matrix als Ergebnis einer Anwenderfunktion
                            MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX,
                                mcDerSymTab.name, argStr, out bas, out argCount, out inner);

                            if (argCount == 0) // Vektor
                            {
                                MCSymTab bas_Eval = evalExpr.eval(bas);
                                if (bas_Eval.isRealScalar())
                                {
                                    row = (int)bas_Eval.mcScalar.d_value;
                                    column = 1;
                                }
                            }
                            else
                            {
                                MCSymTab bas_Eval = evalExpr.eval(bas);
                                MCSymTab inner_Eval = evalExpr.eval(inner);
                                if (bas_Eval.isRealScalar() && inner_Eval.isRealScalar())
                                {
                                    row = (int)bas_Eval.mcScalar.d_value;
                                    column = (int)inner_Eval.mcScalar.d_value;
                                }
                            }

                            MCSymTab exprMatFct = simplify.simplify(mcDerSymTab.name);

                            if (exprMatFct.id != MCSymTab.MCExprId.MCMatrix)
                            {
                                throw new System.Exception("Fehler in der Bestimmung der Matrix aus der User-Funktion [" + mcDerSymTab.name + "] !\r\nEs ergibt weder eine Matrix noch ein Vektor!");
                            }
                            if (row < 1 || row > exprMatFct.mcMat.rows || column < 1 || column > exprMatFct.mcMat.columns)
                            {
                                throw new System.Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements aus der User-Funktion [" + mcDerSymTab.name + "] !\r\n" +
                                    "Matrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");
                            }

                            string arg = exprMatFct.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                            d = T.derive(arg, t, false);
                            if (negative)
                            {
                                T.doOperation(out d, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, d, null,
                                    "Negatives Vorzeichen bei der Ableitung des Matrixelements [" + arg + "]");
                            }
                            return d;

                        // Built-in function whose matrix result is indexed after the call, as in
                        // name(args)[i]. The round-bracket content is cut off first, and the index
                        // text starts after fctargStr plus 2*zero bracket characters.
                        case MCDerSymTab.MCDerExprId.MCFct1:
                        case MCDerSymTab.MCDerExprId.MCFct2:
                        case MCDerSymTab.MCDerExprId.MCFct3:
                            string symStr;
                            string fctargStr = MCExpression.determineInnerRoundBrackets2(argStr, out int zero);
                            // A null result from determineInnerRoundBrackets2 means the round
                            // brackets are not closed, and no index can be located.
                            if (fctargStr == null)
                                throw new System.Exception("Keine geschlossenen Klammern im Parameter von [" + mcDerSymTab.name + "] erkannt!:\r\n" + MCExpression.limitedOnEPSL(argStr));

                            MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX,
                                mcDerSymTab.name, argStr.Substring(fctargStr.Length + 2 * zero), out bas, out argCount, out inner);

                            if (argCount == 0) // Vektor
                            {
                                MCSymTab bas_Eval = evalExpr.eval(bas);
                                if (bas_Eval.isRealScalar())
                                {
                                    row = (int)bas_Eval.mcScalar.d_value;
                                    column = 1;
                                }
                            }
                            else
                            {
                                MCSymTab bas_Eval = evalExpr.eval(bas);
                                MCSymTab inner_Eval = evalExpr.eval(inner);
                                if (bas_Eval.isRealScalar() && inner_Eval.isRealScalar())
                                {
                                    row = (int)bas_Eval.mcScalar.d_value;
                                    column = (int)inner_Eval.mcScalar.d_value;
                                }
                            }

                            // The call is rebuilt as name(args) without the index and simplified
                            // to the matrix whose element is derived.
                            symStr = mcDerSymTab.name + "(" + fctargStr + ")";
                            MCSymTab exprMat = simplify.simplify(symStr);

                            if (exprMat.id != MCSymTab.MCExprId.MCMatrix)
                            {
                                throw new System.Exception("Fehler in der Bestimmung der Matrix " + symStr + " !\r\nEs ergibt weder eine Matrix noch ein Vektor!");
                            }
                            if (row < 1 || row > exprMat.mcMat.rows || column < 1 || column > exprMat.mcMat.columns)
                            {
                                throw new System.Exception("Fehler in der Bestimmung des Matrix- oder Vektorelements von " + symStr +
                                    " !\r\nMatrixelement [" + row + " , " + column + "] bzw. Vektorelement [" + row + "] existiert nicht! (out of Range!)");
                            }

                            string str = exprMat.mcMat.m[row - 1, column - 1].getStringValue(MCOptions.MCPrecision.HIGH);
                            MCDerResult x = T.derive(str, t, false);
                            if (negative)
                            {
                                T.doOperation(out x, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, x, null,
                                    "Negatives Vorzeichen bei der Ableitung des Matrixelements [" + str + "]");
                            }
                            return x;
                    }
                }

                return null; // anderer Fall als obenstehende dürfte nicht möglich sein.
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.MATRIX_ELEMENT;
            }
        }

        /// <summary>
        /// The differentiation variable itself. Its derivative is 1, or -1 when a leading minus was
        /// stripped, so the sign is folded into the literal rather than applied by doOperation.
        /// </summary>
        public class MCDerivativeTermVariable : MCDerivativeTerm
        {
            private string x_str;

            public MCDerivativeTermVariable(MCExpressionDerivative mcTED, string str1, bool negativeFlag)
            {
                x_str = str1;
                negative = negativeFlag;
                T = mcTED;
            }

            public override MCDerResult derivative(string t)
            {
                return new MCDerResult(negative ? "-1" : "1");
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.VARIABLE;
            }
        }

        /// <summary>
        /// Placeholder term with no engine reference; its derivative is an empty MCDerResult, for
        /// which isSet is false.
        /// </summary>
        public class MCDerivativeTermUndefined : MCDerivativeTerm
        {
            private string str;

            public MCDerivativeTermUndefined(string str1)
            {
                str = str1;
                negative = false;
                T = null;
            }
            public override MCDerResult derivative(string t)
            {
                return new MCDerResult();
            }

            public override MCDerivativeTermType getTermType()
            {
                return MCDerivativeTermType.UNDEFINED;
            }
        }

        /// <summary>
        /// Result carrier holding either an expression string or a matrix. Each constructor sets
        /// one and leaves the other empty, and callers test isString and isMatrix to choose string
        /// or matrix code paths.
        /// </summary>
        public class MCDerResult
        {
            public string str;  // Ergebnis als Ausdruck
            public MCMat mcMat; // ergibt sich eine Matrix im Ergebnis, wird diese in diesem Feld abgelegt. z.B. bei Ableitung von Matrixerg. Funktionen oder Matrizen

            public MCDerResult() // default
            {
                str = string.Empty;
                mcMat = null;
            }
            public MCDerResult(string s)
            {
                str = s;
                mcMat = null;
            }

            public MCDerResult(MCMat A)
            {
                str = string.Empty;
                mcMat = A;
            }

            /// <summary>
            /// False for the default-constructed result, which is how empty outcomes, such as
            /// derive(MCFct) on a function of neither known kind, are signalled.
            /// </summary>
            public bool isSet()
            {
                return str.Length > 0 || mcMat != null;
            }

            /// <summary>
            /// Only a non-empty string counts; the empty string set by the default and matrix
            /// constructors does not.
            /// </summary>
            public bool isString()
            {
                return str.Length > 0;
            }

            public bool isMatrix()
            {
                return mcMat != null;
            }
        }

        /// <summary>
        /// Allowed order range for deriveN. n = 0 returns the input unchanged, and orders above 5
        /// throw before any work.
        /// </summary>
        private const int Const_minOrderOfDerivative = 0;
        private const int Const_maxOrderOfDerivative = 5;
        /// <summary>
        /// Static table of built-in symbols with derivative kind and template, built once by the
        /// static constructor and shared by every instance.
        /// </summary>
        private static MCDerSymTab[] mcDerSymTabStartArray;

        /// <summary>
        /// Returns the shared array itself rather than a copy, so changes made through it affect
        /// every later lookup.
        /// </summary>
        public static MCDerSymTab[] getDerSymTabStartArray()
        {
            return mcDerSymTabStartArray;
        }

        /// <summary>
        /// Fills the table, then checks that it matches mcSymTabStartArray name for name. Every
        /// entry here must exist there and receives its data through copyTo, both arrays must have
        /// the same length, and every base entry must exist here. Mismatches are collected and
        /// shown once in a message box; the type still loads.
        /// </summary>
        static MCExpressionDerivative()
        {
            // The third argument is the template, which writes the argument as (t) for
            // MCDerivativeTermFunction to substitute. MCFct2, MCFct3 and MCNonUsableFct entries
            // have no template, because their derivatives are coded directly in
            // MCDerivativeTermFunction or refused.
            mcDerSymTabStartArray = new MCDerSymTab[]
            {
                /*  0 */ new MCDerSymTab("pi",                            MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /*  1 */ new MCDerSymTab("i",                             MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /*  2 */ new MCDerSymTab("j",                             MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /*  3 */ new MCDerSymTab("sin",                           MCDerSymTab.MCDerExprId.MCFct1,      "cos(t)"),
                /*  4 */ new MCDerSymTab("cos",                           MCDerSymTab.MCDerExprId.MCFct1,      "-sin(t)"),
                /*  5 */ new MCDerSymTab("pow",                           MCDerSymTab.MCDerExprId.MCFct2,      string.Empty),
                /*  6 */ new MCDerSymTab("sqr",                           MCDerSymTab.MCDerExprId.MCFct1,      "2*(t)"),
                /*  7 */ new MCDerSymTab("sqrt",                          MCDerSymTab.MCDerExprId.MCFct1,      "1/(2*sqrt(t))"),
                /*  8 */ new MCDerSymTab("ln",                            MCDerSymTab.MCDerExprId.MCFct1,      "1/(t)"),
                /*  9 */ new MCDerSymTab("log",                           MCDerSymTab.MCDerExprId.MCFct1,      "1/(t)"),
                /* 10 */ new MCDerSymTab("exp",                           MCDerSymTab.MCDerExprId.MCFct1,      "exp(t)"),
                /* 11 */ new MCDerSymTab("tan",                           MCDerSymTab.MCDerExprId.MCFct1,      "1/sqr(cos(t))"),
                /* 12 */ new MCDerSymTab("cot",                           MCDerSymTab.MCDerExprId.MCFct1,      "-1/sqr(sin(t))"),
                /* 13 */ new MCDerSymTab(MCExpression.mcInf_SysStr,       MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /* 14 */ new MCDerSymTab(MCExpression.mcInf_Str,          MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /* 15 */ new MCDerSymTab("π",                           MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /* 16 */ new MCDerSymTab("e",                            MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /* 17 */ new MCDerSymTab("Value",                        MCDerSymTab.MCDerExprId.MCFct1,      "0"),
                /* 18 */ new MCDerSymTab("Diff",                         MCDerSymTab.MCDerExprId.MCFct2,      string.Empty),
                /* 19 */ new MCDerSymTab("Diff2",                        MCDerSymTab.MCDerExprId.MCFct3,      string.Empty),
                /* 20 */ new MCDerSymTab("DiffN",                        MCDerSymTab.MCDerExprId.MCFct3,      string.Empty),
                /* 21 */ new MCDerSymTab("Int",                          MCDerSymTab.MCDerExprId.MCFct2,      string.Empty),
                /* 22 */ new MCDerSymTab("log10",                        MCDerSymTab.MCDerExprId.MCFct1,      "1/(log(10)*(t))"),
                /* 23 */ new MCDerSymTab("sec",                          MCDerSymTab.MCDerExprId.MCFct1,      "sin(t)/sqr(cos(t))"),
                /* 24 */ new MCDerSymTab("cosec",                        MCDerSymTab.MCDerExprId.MCFct1,      "-cos(t)/sqr(sin(t))"),
                /* 25 */ new MCDerSymTab("sinh",                         MCDerSymTab.MCDerExprId.MCFct1,      "cosh(t)"),
                /* 26 */ new MCDerSymTab("cosh",                         MCDerSymTab.MCDerExprId.MCFct1,      "sinh(t)"),
                /* 27 */ new MCDerSymTab("tanh",                         MCDerSymTab.MCDerExprId.MCFct1,      "1/sqr(cosh(t))"),
                /* 28 */ new MCDerSymTab("coth",                         MCDerSymTab.MCDerExprId.MCFct1,      "-1/sqr(sinh(t))"),
                /* 29 */ new MCDerSymTab("sech",                         MCDerSymTab.MCDerExprId.MCFct1,      "-sinh(t)/sqr(cosh(t))"),
                /* 30 */ new MCDerSymTab("cosech",                       MCDerSymTab.MCDerExprId.MCFct1,      "-cosh(t)/sqr(sinh(t))"),
                /* 31 */ new MCDerSymTab("asin",                         MCDerSymTab.MCDerExprId.MCFct1,      "1/sqrt(1-sqr(t))"),
                /* 32 */ new MCDerSymTab("acos",                         MCDerSymTab.MCDerExprId.MCFct1,      "-1/sqrt(1-sqr(t))"),
                /* 33 */ new MCDerSymTab("atan",                         MCDerSymTab.MCDerExprId.MCFct1,      "1/(1+sqr(t))"),
                /* 34 */ new MCDerSymTab("acot",                         MCDerSymTab.MCDerExprId.MCFct1,      "-1/(1+sqr(t))"),
                /* 35 */ new MCDerSymTab("asec",                         MCDerSymTab.MCDerExprId.MCFct1,      "1/(sqr(t)*sqrt(1-sqr(1/(t))))"),
                /* 36 */ new MCDerSymTab("acosec",                       MCDerSymTab.MCDerExprId.MCFct1,      "-1/(sqr(t)*sqrt(1-sqr(1/(t))))"),
                /* 37 */ new MCDerSymTab("arsinh",                       MCDerSymTab.MCDerExprId.MCFct1,      "1/sqrt(1+sqr(t))"),
                /* 38 */ new MCDerSymTab("arcosh",                       MCDerSymTab.MCDerExprId.MCFct1,      "1/sqrt(sqr(t)-1)"),
                /* 39 */ new MCDerSymTab("artanh",                       MCDerSymTab.MCDerExprId.MCFct1,      "1/(1-sqr(t))"),
                /* 40 */ new MCDerSymTab("arcoth",                       MCDerSymTab.MCDerExprId.MCFct1,      "-1/(sqr(t)-1)"),
                /* 41 */ new MCDerSymTab("arsech",                       MCDerSymTab.MCDerExprId.MCFct1,      "-1/(sqr(t)*sqrt(sqr(1/(t))-1))"),
                /* 42 */ new MCDerSymTab("arcosech",                     MCDerSymTab.MCDerExprId.MCFct1,      "-1/(sqr(t)*sqrt(1+sqr(1/(t))))"),
                /* 43 */ new MCDerSymTab("abs",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 44 */ new MCDerSymTab("arg",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 45 */ new MCDerSymTab("Re",                           MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 46 */ new MCDerSymTab("Im",                           MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 47 */ new MCDerSymTab("atan2",                        MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 48 */ new MCDerSymTab("ceiling",                      MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 49 */ new MCDerSymTab("conj",                         MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 50 */ new MCDerSymTab("floor",                        MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 51 */ new MCDerSymTab("fmod",                         MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 52 */ new MCDerSymTab("max",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 53 */ new MCDerSymTab("min",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 54 */ new MCDerSymTab("round",                        MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 55 */ new MCDerSymTab("sign",                         MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 56 */ new MCDerSymTab("truncate",                     MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 57 */ new MCDerSymTab("fact",                         MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 58 */ new MCDerSymTab("Gamma",                        MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 59 */ new MCDerSymTab("nOverk",                       MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 60 */ new MCDerSymTab("Product",                      MCDerSymTab.MCDerExprId.MCFct2, string.Empty),
                /* 61 */ new MCDerSymTab("Sum",                          MCDerSymTab.MCDerExprId.MCFct2, string.Empty),
                /* 62 */ new MCDerSymTab("Inv",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 63 */ new MCDerSymTab("RightInv",                     MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 64 */ new MCDerSymTab("LeftInv",                      MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 65 */ new MCDerSymTab("PseudoInv",                    MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 66 */ new MCDerSymTab("Det",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 67 */ new MCDerSymTab("Tp",                           MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 68 */ new MCDerSymTab("Conj",                         MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 69 */ new MCDerSymTab("Trace",                        MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 70 */ new MCDerSymTab("Len",                          MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 71 */ new MCDerSymTab("cross",                        MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 72 */ new MCDerSymTab("E",                            MCDerSymTab.MCDerExprId.MCNonUsableFct, string.Empty),
                /* 73 */ new MCDerSymTab(MCExpression.mcCeulerConst,     MCDerSymTab.MCDerExprId.MCConst,     string.Empty),
                /* 74 */ new MCDerSymTab("Si",                           MCDerSymTab.MCDerExprId.MCFct1,      "sin(t)/(t)"),
                /* 75 */ new MCDerSymTab("Ci",                           MCDerSymTab.MCDerExprId.MCFct1,      "cos(t)/(t)"),
                /* 76 */ new MCDerSymTab("si",                           MCDerSymTab.MCDerExprId.MCFct1,      "sin(t)/(t)"),
                /* 77 */ new MCDerSymTab("Jn",                           MCDerSymTab.MCDerExprId.MCFct2,      string.Empty),
                /* 78 */ new MCDerSymTab("In",                           MCDerSymTab.MCDerExprId.MCFct2,      string.Empty),
                /* 79 */ new MCDerSymTab("Nn",                           MCDerSymTab.MCDerExprId.MCFct2,      string.Empty),
                /* 80 */ new MCDerSymTab("Kn",                           MCDerSymTab.MCDerExprId.MCFct2,      string.Empty)
            };

            bool found = false;
            string errorStr = string.Empty;
            foreach (var x in mcDerSymTabStartArray)
            {
                found = false;
                foreach (var el in mcSymTabStartArray)
                {
                    if (string.Compare(x.name, el.name) == 0)
                    {
                        // The constructor above supplies only name, kind and template; the
                        // remaining symbol data, such as the function identity that the derivative
                        // code compares, comes from copyTo.
                        el.copyTo(x);
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    errorStr += "- Nr.[1] im Aufbau des Ableitungs-Arrays bei Symbol [" + x.name + "]!" + "\r\n";
                }
            }

            // Length must match as well, because the two name searches pass even when one array
            // repeats a name the other holds once.
            if (mcDerSymTabStartArray.Length != mcSymTabStartArray.Length)
            {
                errorStr += "- Nr.[2] im Aufbau des Ableitungs-Arrays! [" + mcDerSymTabStartArray.Length + "] != [" + mcSymTabStartArray.Length + "]" + "\r\n";
            }

            foreach (var x in mcSymTabStartArray)
            {
                found = false;
                foreach (var el in mcDerSymTabStartArray)
                {
                    if (string.Compare(el.name, x.name) == 0)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    errorStr += "- Nr.[3] im Aufbau des Ableitungs-Arrays bei Symbol [" + x.name + "]!" + "\r\n";
                }
            }

            if (errorStr.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show(errorStr, "Interner Programmfehler:", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        public MCExpressionDerivative()
        {
        }

        // copy constructor
        public MCExpressionDerivative(MCExpression mcExpr) : base(mcExpr)
        {
        }

        public MCExpressionDerivative(List<MCSymTab> list) : base(list)
        {
        }

        public MCExpressionDerivative(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL)
        {
        }

        #region ___derivative_main_section___

        // Prüfroutine, ob das Zielsymbol definiert ist und keine interne Systemkonstante ist
        private bool isCorrectDerivableVariable(string t, ref string excStr)
        {
            // The variable must not be a built-in symbol, must be defined in mcSymTabList, and
            // must be either a real scalar or an abstract user function; excStr receives the
            // reason used in the caller's exception.
            MCSymTab mc = isApplicationSymbol(t);
            if (mc != null)
            {
                excStr = "Es soll nach [" + t + "] differenziert werden. [" + t + "] ist aber ein internes Symbol." +
                    "Die Ableitung kann nicht berechnet werden!";
                return false;
            }
            else
            {
                mc = mcSymTabList.Find(x => string.Compare(x.name, t) == 0);
                if (mc == null)
                {
                    excStr = "Das Symbol [" + t + "] ist nicht definiert! Möchten Sie nach [" + 
                        t + "] differenzieren, müssen Sie erst [" + t + "] als reellen Skalar (oder auch als abstrakte Funktion) definieren!";
                    return false;
                }
                else if (!mc.isRealScalar())
                {
                    if (mc.id != MCSymTab.MCExprId.MCFctUser || mc.mcFct.mcFctAbstract != MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        excStr = "Das Symbol [" + t + "] ist nicht als reeller Skalar oder als abstrakte Funktion definiert! Es kann nicht nach [" 
                            + t + "] differenziert werden!";
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Linear search by name over the built-in table, returning the shared entry rather than a
        /// copy.
        /// </summary>
        public static MCDerSymTab isDerivativeApplicationSymbol(string str)
        {
            for (int i = 0; i < mcDerSymTabStartArray.Length; i++)
            {
                if (string.Compare(mcDerSymTabStartArray[i].name, str) == 0)
                {
                    return mcDerSymTabStartArray[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Classifies a symbol name for getTermTypeData. The variable itself becomes MCVar, a
        /// leading number a constant, user scalars constants, and user matrices and functions keep
        /// their kind with data copied from the user entry; null means unknown.
        /// </summary>
        public MCDerSymTab derivativeSymLook(string str, string t)
        {
            MCDerSymTab der = null;

            if (str == null || str.Length == 0)
            {
                return null;
            }
            else if (string.Compare(str, t) == 0)
            {
                der = new MCDerSymTab(str, MCDerSymTab.MCDerExprId.MCVar, "1");
                return der;
            }
            else
            {
                // For text beginning with a digit only the number matched at its start is
                // returned, as a constant with derivative 0; a leading digit that does not form a
                // number gives null.
                if (char.IsDigit(str[0]))
                {
                    Match match = rxNumberAtStart.Match(str);
                    if (match.Success)
                    {
                        der = new MCDerSymTab(match.Value, MCDerSymTab.MCDerExprId.MCConst, "0");
                        return der;
                    }
                    else
                    {
                        return null;
                    }
                }

                // Lookup order depends on size. Names longer than two characters search the
                // built-in table first when the symbol list is above userSymListSearchThreshold;
                // otherwise user symbols are searched first and built-ins only afterwards. A user
                // symbol with a built-in name therefore wins only in the second order.
                bool starred = false;
                if (str.Length > 2 && mcSymTabList.Count > userSymListSearchThreshold)
                {
                    der = isDerivativeApplicationSymbol(str);
                    if (der != null)
                    {
                        return der;
                    }
                    starred = true;
                }

                MCSymTab mc = mcSymTabList.Find(x => string.Compare(x.name, str) == 0);
                if (mc != null)
                {
                    switch (mc.id)
                    {
                        // A user scalar that is not t is treated as a constant for derivation.
                        case MCSymTab.MCExprId.MCScalar:
                            der = new MCDerSymTab(str, MCDerSymTab.MCDerExprId.MCConst, string.Empty);
                            break;

                        case MCSymTab.MCExprId.MCMatrix:
                            der = new MCDerSymTab(str, MCDerSymTab.MCDerExprId.MCMatrix, string.Empty);
                            break;

                        case MCSymTab.MCExprId.MCFctUser:
                            der = new MCDerSymTab(str, MCDerSymTab.MCDerExprId.MCFctUser, string.Empty);
                            break;
                    }

                    // Symbol kinds not listed leave der null, which getTermTypeData reports as an
                    // unknown symbol.
                    if (der != null)
                    {
                        mc.copyTo(der);
                    }
                    return der;
                }

                if (!starred)
                {
                    der = isDerivativeApplicationSymbol(str);
                    return der;
                }
            }
            return der;
        }

        // termType - Bestimmung liefert neben der Termart auch die zusätzlichen Informationen zu Zähler und Nenner  oder Summand 1 und Summend 2 (<- Subtraktion) 
        private MCDerivativeTerm getTermTypeData(string str, string t)
        {
            // Parses one level of str into a term. determineNextPartialExpression returns
            // top-level pieces: the first operand, then pieces starting with an operator. The
            // first + or - piece ends parsing with a Sum term; otherwise '*' pieces extend
            // leftOperand and '/' pieces build rightOperand. Cancellation is checked on every
            // call, so deep recursion can be aborted.
            MCTask.throwIfCancellationRequested();

            #region __determination_of_terms_type_and_available_data__

            string op;
            int strIndex = 0;
            int partsInTerm = 0;
            int indexOfMultDel = -1;
            // Sign flag passed to the term constructors; true after a leading minus has been
            // stripped from a single operand.
            bool LengthLeftTerm = false;
            // Set once a second divisor is appended, so the combined denominator is braced if the
            // term becomes the left part of a Sum.
            bool braceDenominator = false;
            string leftOperand = string.Empty;
            string op1 = string.Empty;
            string termOperand = string.Empty;
            string rightOperand = string.Empty;
            MCDerivativeTerm termType = null;

            while (strIndex < str.Length)
            {
                op = MCExpression.determineNextPartialExpression(str.Substring(strIndex));

                if (op == null)
                {
                    throw new System.Exception("Unerwarteter Teilausdruck in Ableitungsterm-Ermittlungsroutine!:\r\n" + MCExpression.limitedOnEPSL(str));
                }

                partsInTerm++;

                if (strIndex == 0)
                {
                    leftOperand = op;
                }
                else
                {
                    // Sum split at the first top-level + or -: for a*b/c-d+e the left part is
                    // a*b/c and the right part -d+e, which is derived recursively.
                    if (op[0] == '+' || op[0] == '-')
                    {
                        if (braceDenominator)
                        {
                            rightOperand = "(" + rightOperand + ")";
                        }

                        if (rightOperand.Length > 0)
                        {
                            termOperand = leftOperand + "/" + rightOperand;
                        }
                        else
                        {
                            termOperand = leftOperand;
                        }

                        op1 = op[0] == '-' ? str.Substring(strIndex) : str.Substring(strIndex + 1);

                        termType = new MCDerivativeTermSum(this, termOperand, op1);
                        return termType;
                    }
                    else if (op[0] == '*')
                    {
                        // Index of the first '*' in str. The Product split uses it as an index
                        // into leftOperand, which holds because the Product path is taken only
                        // when no '/' appeared, and then leftOperand is exactly the prefix of str
                        // read so far.
                        if (indexOfMultDel == -1)
                            indexOfMultDel = strIndex;

                        leftOperand += op;
                    }
                    else if (op[0] == '/')
                    {
                        // Divisors are joined by '*', so a/b/c gives rightOperand b*c.
                        if (rightOperand.Length == 0)
                            rightOperand = op.Substring(1);
                        else
                        {
                            rightOperand = rightOperand + "*" + op.Substring(1);
                            braceDenominator = true;
                        }
                    }
                    else
                    {
                        // Any piece starting with another character is rejected, so only + - * /
                        // separate top-level pieces here.
                        throw new System.Exception("Unerwartete Zeichenkette [" + op + "] in Ableitungsberechnung!:\r\n" + MCExpression.limitedOnEPSL(str));
                    }
                }
                strIndex += op.Length;
            }

            // Single operand: leading signs and outer parentheses are stripped in a loop before
            // the symbol at its start is classified.
            if (partsInTerm == 1)
            {
                Match match;

                // recursive call, if term is braced.
                for ( ; ; )
                {
                    if (leftOperand[0] == '-'
                        || leftOperand[0] == '+'
                        || leftOperand[0] == '(')
                    {
                        // A braced operand either closes at its end, in which case the inner text
                        // is parsed recursively and the sign flag flips the result, or is followed
                        // by a bracketed index and becomes an element of the braced expression;
                        // any other trailing text throws.
                        if (leftOperand[0] == '(')
                        {
                            if (leftOperand[leftOperand.Length - 1] != ')' && leftOperand[leftOperand.Length - 1] != ']')
                            {
                                throw new System.Exception("Schließende Klammer unvollständig gesetzt in Ableitungsberechnung:\r\n[" + leftOperand + "] !");
                            }

                            string str1 = MCExpression.determineInnerRoundBrackets2(leftOperand, out int n);
                            if (str1 == null)
                            {
                                throw new System.Exception("Runde Klammern unvollständig gesetzt in Ableitungsberechnung:\r\n[" + leftOperand + "] !");
                            }

                            // str1.Length + 2*n is where the bracket pairs end; the text after
                            // them must be exactly one [..] index.
                            if (str1.Length + 2*n < leftOperand.Length)
                            {
                                string str2 = MCExpression.determineInnerMatrixBrackets(leftOperand.Substring(str1.Length + 2*n));
                                if (str2 == null)
                                {
                                    throw new System.Exception("Erwartete Klammern eines Matrixelements unvollständig gesetzt in Ableitungsberechnung:\r\n[" + leftOperand + "] !");
                                }
                                if (leftOperand.Length != str1.Length + 2*n + str2.Length + 2)
                                {
                                    throw new System.Exception("Unvollständiger Ausdruck in Ableitungsberechnung:\r\n[" + leftOperand + "] !");
                                }

                                termType = new MCDerivativeTermMatrixElement(this, null, str1, "[" + str2 + "]", LengthLeftTerm);
                                return termType;
                            }
                            else
                            {
                                termType = getTermTypeData(str1, t); // recursive call
                                if (LengthLeftTerm)
                                    termType.negative = !termType.negative;

                                return termType;
                            }
                        }
                        else if (leftOperand[0] == '-'
                            || leftOperand[0] == '+')
                        {
                            // isNegative returns the sign and the operand without it; the loop
                            // then re-checks for parentheses, so -(x+y) ends as a Sum term with
                            // negative set.
                            LengthLeftTerm = MCExpression.isNegative(leftOperand, out leftOperand);
                        }
                    }
                    else
                    {
                        break; // loop
                    }
                }

                // The symbol or number at the start decides the term class; the rest of the
                // operand must be empty, a call or an index, depending on the kind.
                match = MCExpression.rxSymbolOrNumberAtStart.Match(leftOperand);
                if (match.Success)
                {
                    MCDerSymTab symOfSymbol = derivativeSymLook(match.Value, t);

                    if (symOfSymbol == null)
                    {
                        throw new System.Exception("Unbekanntes Symbol [" + match.Value + "] in Ableitungsberechnung!:\r\n" + MCExpression.limitedOnEPSL(str));
                    }

                    switch (symOfSymbol.derId)
                    {
                        case MCDerSymTab.MCDerExprId.MCVar:
                            // t followed by any further text, such as an index, is rejected.
                            if (leftOperand.Length != match.Length)
                            {
                                throw new System.Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn die "
                                    + "Ableitungsvariable erkannt:\r\n[" + MCExpression.limitedOnEPSL(leftOperand) + "]");
                            }
                            termType = new MCDerivativeTermVariable(this, leftOperand, LengthLeftTerm);
                            break;

                        case MCDerSymTab.MCDerExprId.MCConst:
                            if (leftOperand.Length != match.Length)
                            {
                                throw new System.Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Konstante erkannt:\r\n[" + MCExpression.limitedOnEPSL(leftOperand) + "]");
                            }
                            termType = new MCDerivativeTermConstant(this, leftOperand, LengthLeftTerm);
                            break;

                        case MCDerSymTab.MCDerExprId.MCFct1:
                        case MCDerSymTab.MCDerExprId.MCFct2:
                        case MCDerSymTab.MCDerExprId.MCFct3:
                        case MCDerSymTab.MCDerExprId.MCNonUsableFct:
                            if (leftOperand.Length != match.Length)
                            {
                                // When text follows a function name it must start with '(' and the
                                // operand must end in ')' or ']'.
                                if (leftOperand[match.Length] != '(' || leftOperand[leftOperand.Length - 1] != ')' && leftOperand[leftOperand.Length - 1] != ']')
                                {
                                    throw new System.Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Funktion erkannt:\r\n[" + MCExpression.limitedOnEPSL(leftOperand) + "]");
                                }
                            }

                            // An operand ending in ']' after a non-borderable function is an
                            // element of the function's matrix result; otherwise, including
                            // borderable functions whose trailing brackets belong to the call, it
                            // is a function term with the text after the name as argument.
                            if (leftOperand.Length != match.Length && leftOperand[leftOperand.Length-1] == ']' && !symOfSymbol.isBorderableFunction())
                            {
                                termType = new MCDerivativeTermMatrixElement(this, symOfSymbol, leftOperand.Substring(0, match.Length), leftOperand.Substring(match.Length), LengthLeftTerm);
                            }
                            else
                            {
                                termType = new MCDerivativeTermFunction(this, symOfSymbol, leftOperand.Substring(symOfSymbol.name.Length), LengthLeftTerm);
                            }
                            break;

                        case MCDerSymTab.MCDerExprId.MCFctUser:
                            if (leftOperand.Length != match.Length)
                            {
                                // A user function may only be followed by an index; f[2] selects
                                // an element of its matrix result, while a bare f is derived
                                // through its definition or dependencies.
                                if (leftOperand[match.Length] != '[' || leftOperand[leftOperand.Length - 1] != ']')
                                {
                                    throw new System.Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Anwender-Funktion erkannt:\r\n[" + MCExpression.limitedOnEPSL(leftOperand) + "]");
                                }
                            }

                            if (leftOperand.Length != match.Length) // Matrixelement ( des Ergebnisses ) einer matrixwertigen Funktion usercode[] oder usercode[,] soll abgeleitet werden.
                            {
                                termType = new MCDerivativeTermMatrixElement(this, symOfSymbol, leftOperand.Substring(0, match.Length), leftOperand.Substring(match.Length), LengthLeftTerm);
                            }
                            else // Anwenderfunktion
                            {
                                termType = new MCDerivativeTermUserFunction(this, symOfSymbol, LengthLeftTerm);
                            }
                            break;

                        case MCDerSymTab.MCDerExprId.MCMatrix:
                            if (leftOperand.Length != match.Length)
                            {
                                // A matrix name may only be followed by an index in square
                                // brackets; a bare name gives a whole-matrix term.
                                if (leftOperand[match.Length] != '[' || leftOperand[leftOperand.Length - 1] != ']')
                                {
                                    throw new System.Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Matrix erkannt:\r\n[" + MCExpression.limitedOnEPSL(leftOperand) + "]");
                                }
                            }

                            if (leftOperand.Length != match.Length) // Matrixelement soll abgeleitet werden.
                            {
                                termType = new MCDerivativeTermMatrixElement(this, symOfSymbol, leftOperand.Substring(0, match.Length), leftOperand.Substring(match.Length), LengthLeftTerm);
                            }
                            else // Matrix
                            {
                                termType = new MCDerivativeTermMatrix(this, symOfSymbol, LengthLeftTerm);
                            }
                            break;

                        default:
                            throw new System.Exception("Unerwartetes Symbol [" + leftOperand + "] in Ableitungsberechnung!\r\n" + MCExpression.limitedOnEPSL(str));
                    }
                }
                else
                {
                    throw new System.Exception("Kein gültiges Symbol [" + leftOperand + "] in Ableitungsberechnung!:\r\n"
                        + MCExpression.limitedOnEPSL(str));
                }
            }
            else if (partsInTerm > 1)
            {
                // Several pieces without a sum: any divisor makes a Fraction with the denominator
                // debraced, otherwise a Product split at the first '*'.
                if (rightOperand.Length > 0)
                {
                    termType = new MCDerivativeTermFraction(this, leftOperand, MCExpression.deBraceExpression(rightOperand));
                }
                else
                {
                    termType = new MCDerivativeTermProduct(this, leftOperand.Substring(0, indexOfMultDel),
                        leftOperand.Substring(indexOfMultDel + 1));
                }
            }

#endregion
            if (termType == null)
            {
                throw new System.Exception("Zu differenzierender Term str=[" + MCExpression.limitedOnEPSL(str) + "] nach t=[" + MCExpression.limitedOnEPSL(t) + "] konnte nicht erkannt werden!");
            }
            return termType;
        }

        // derivative
        public MCDerResult deriveN(MCFct mcFct, string tx, int n, bool plausibility = false, bool initialCheck = false) // muss !.mcFctAbstract der abstrakten Funktion or IS_ABSTRACT sein
        {
            // Abstract functions are derived by name, so guides and dependency rules apply;
            // substituted functions through their prepared body text; any other state yields an
            // empty result with isSet false.
            if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
            {
                return deriveN(mcFct.name, tx, n, plausibility, initialCheck);
            }
            else if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
            {
                return deriveN(MCExpression.prepareForProcessing(mcFct.fctStr), tx, n, plausibility, initialCheck);
            }

            return new MCDerResult();
        }

        // n-th derivative of matrix
        public MCDerResult deriveN(MCMat A, string tx, int n, bool plausibility = false, bool initialCheck = false)
        {
            // Element-wise n-th derivative. The variable is validated once for the whole matrix,
            // then each element is prepared and passed to the string overload with initialCheck
            // off; an element that does not give a string aborts with its 1-based position.
            MCMat erg;

            if (initialCheck)
            {
                string excStr = string.Empty;
                if (!isCorrectDerivableVariable(tx, ref excStr))
                {
                    string name = (A.name.Length > 0) ? A.name : "kein Name";
                    throw new System.Exception("Beim Differenzieren der Matrix [" + name + "] nach [" + tx + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }
            }

            erg = new MCMat("DerivativeNTw", A.rows, A.columns, A.is3dVector);
            for (int row = 0; row < A.rows; row++)
            {
                for (int column = 0; column < A.columns; column++)
                {
                    MCDerResult der = deriveN(MCExpression.prepareForProcessing(A.m[row, column].getStringValue(MCOptions.MCPrecision.HIGH)), tx, n, plausibility, false);
                    if (!der.isString())
                    {
                        throw new System.Exception("Fehler in der n=[" + n + "]-fachen Ableitungsberechnung der Matrix [" + A.name + "]!:\r\n" + "\r\n" +
                                    "Ableitung von Element [" + (row + 1) + " , " + (column + 1) + "] kein (skalarer) Ausdruck!"
                                    + "\r\n" + "\r\n");
                    }
                    erg.m[row, column] = new MCScalar();
                    erg.m[row, column].str_value = der.str;
                }
            }

            return new MCDerResult(erg);
        }

        // derivative
        public MCDerResult deriveN(string f, string tx, int n, bool plausibility = false, bool initialCheck = false)
        {
            // Takes n successive first derivatives by tx; for n = 0 the input is returned
            // unchanged as a string result.
            MCDerResult d, derx;

            if (initialCheck)
            {
                string excStr = string.Empty;
                if (!isCorrectDerivableVariable(tx, ref excStr))
                {
                    string fStr = MCExpression.limitedOnEPSL(f);
                    throw new System.Exception("Beim Differenzieren von [" + fStr + "] nach [" + tx + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }
            }

            if (n < Const_minOrderOfDerivative || n > Const_maxOrderOfDerivative)
            {
                throw new System.Exception("Die Ableitungs-Ordnung n=[" + n + "] liegt nicht im zulässigen Bereich [" + Const_minOrderOfDerivative + "," + Const_maxOrderOfDerivative + "].");
            }

            d = null;
            derx = new MCDerResult(f);
            // For an abstract user function name the longest active guide is used first. Keys of
            // 3, 2 and 1 copies of tx are tried in that order, each only if n is at least the copy
            // count, and n drops by the copies covered; for n = 4 and a guide for x x x, one
            // ordinary derivative of the guide text follows.
            if (MCExpression.rxSymbol.IsMatch(f))
            {

                MCSymTab mc = mcSymTabList.Find(x => string.Compare(x.name, f) == 0);
                if (mc != null && mc.id == MCSymTab.MCExprId.MCFctUser && mc.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    for (int i = 3; i > 0; i--)
                    {
                        if (n >= i)
                        {
                            string temp = tx;
                            for (int j = 1; j < i; j++)
                            {
                                temp += " " + tx;
                            }
                            var dg1 = new MCFctDerGuide(temp);
                            var dg2 = mc.mcFct.mcFctDerGuideList?.Find(x => x.Equals(dg1));

                            if (dg2 != null && dg2.active)
                            {
                                derx = new MCDerResult(dg2.guideStr);
                                n -= i;
                                break;
                            }
                        }
                    }
                }
            }

            // Each pass differentiates the previous result, string or matrix, with initialCheck
            // off; plausibility is applied on every pass when requested.
            for (int i = n; i > 0; i--)
            {
                if (derx == null)
                {
                    d = derive(f, tx, plausibility, false);
                }
                else if (derx.isString())
                {
                    d = derive(derx.str, tx, plausibility, false);
                }
                else if (derx.isMatrix())
                {
                    d = derive(derx.mcMat, tx, plausibility, false);
                }

                derx = d;
            }

            return derx;
        }

        // 2nd derivative
        public MCDerResult deriveTwice(MCFct mcFct, string tx, string ty, bool plausibility = false, bool initialCheck = false) // muss !.mcFctAbstract der abstrakten Funktion or IS_ABSTRACT sein
        {
            // Abstract functions are derived twice by name, so the Diff2-style guide lookup
            // applies; substituted functions through their prepared body; any other state gives an
            // empty result.
            if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
            {
                return deriveTwice(mcFct.name, tx, ty, plausibility, initialCheck);
            }
            else if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
            {
                return deriveTwice(MCExpression.prepareForProcessing(mcFct.fctStr), tx, ty, plausibility, initialCheck);
            }

            return new MCDerResult();
        }

        // 2nd derivative of matrix
        public MCDerResult deriveTwice(MCMat A, string tx, string ty, bool plausibility = false, bool initialCheck = false)
        {
            // Both variables are validated once for the whole matrix; each element then goes
            // through the string overload without checks, and a non-string element result aborts
            // with its position.
            MCMat erg;

            if (initialCheck)
            {
                string excStr = string.Empty;
                if (!isCorrectDerivableVariable(tx, ref excStr))
                {
                    string name = (A.name.Length > 0) ? A.name : "kein Name";
                    throw new System.Exception("Beim Differenzieren der Matrix [" + name + "] nach [" + tx + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }

                excStr = string.Empty;
                if (!isCorrectDerivableVariable(ty, ref excStr))
                {
                    string name = (A.name.Length > 0) ? A.name : "kein Name";
                    throw new System.Exception("Beim Differenzieren der Matrix [" + name + "] nach [" + ty + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }
            }

            erg = new MCMat("DerivativeTw", A.rows, A.columns, A.is3dVector);
            for (int row = 0; row < A.rows; row++)
            {
                for (int column = 0; column < A.columns; column++)
                {
                    MCDerResult der = deriveTwice(MCExpression.prepareForProcessing(A.m[row, column].getStringValue(MCOptions.MCPrecision.HIGH)), tx, ty, plausibility, false);
                    if (!der.isString())
                    {
                        throw new System.Exception("Fehler in der zweifachen Ableitungsberechnung der Matrix [" + A.name + "]!:\r\n" + "\r\n" +
                                    "Ableitung von Element [" + (row + 1) + " , " + (column + 1) + "] kein (skalarer) Ausdruck!"
                                    + "\r\n" + "\r\n");
                    }
                    erg.m[row, column] = new MCScalar();
                    erg.m[row, column].str_value = der.str;
                }
            }

            return new MCDerResult(erg);
        }

        // 2nd derivative
        public MCDerResult deriveTwice(string f, string tx, string ty, bool plausibility = false, bool initialCheck = false) // derivative
        {
            // Mixed second derivative, first by tx and then by ty.
            MCDerResult d, dx;

            if (initialCheck)
            {
                string excStr = string.Empty;
                if (!isCorrectDerivableVariable(tx, ref excStr))
                {
                    string fStr = MCExpression.limitedOnEPSL(f);
                    throw new System.Exception("Beim Differenzieren von [" + fStr + "] nach [" + tx + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }

                excStr = string.Empty;
                if (!isCorrectDerivableVariable(ty, ref excStr))
                {
                    string fStr = MCExpression.limitedOnEPSL(f);
                    throw new System.Exception("Beim Differenzieren von [" + fStr + "] nach [" + ty + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }
            }

            d = null;
            dx = null;
            // An abstract function with an active guide under the key tx ty returns that guide as
            // the result without any derivation.
            if (MCExpression.rxSymbol.IsMatch(f))
            {
                MCSymTab mc = mcSymTabList.Find(x => string.Compare(x.name, f) == 0);
                if (mc != null && mc.id == MCSymTab.MCExprId.MCFctUser && mc.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    var dg1 = new MCFctDerGuide(tx + " " + ty);
                    var dg2 = mc.mcFct.mcFctDerGuideList?.Find(x => x.Equals(dg1));

                    if (dg2 != null && dg2.active)
                    {
                        dx = new MCDerResult(dg2.guideStr);
                    }
                }
            }

            // Without a guide, the first derivative's string or matrix form is derived by ty; dx
            // stays null when the first derivative is empty.
            if (dx == null)
            {
                d = derive(f, tx, plausibility, false);
                if (d.isString())
                {
                    dx = derive(d.str, ty, plausibility, false);
                }
                else if (d.isMatrix())
                {
                    dx = derive(d.mcMat, ty, plausibility, false);
                }
            }

            return dx;
        }

        // 1st derivative of fct
        public MCDerResult derive(MCFct mcFct, string t, bool plausibility = false, bool initialCheck = false) // muss !.mcFctAbstract der abstrakten Funktion or IS_ABSTRACT sein
        {
            // Abstract functions are derived by name, so guides and dependency rules apply;
            // substituted functions through their prepared body text; any other state yields an
            // empty result.
            if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
            {
                return  derive(mcFct.name, t, plausibility, initialCheck);
            }
            else if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
            {
                return derive(MCExpression.prepareForProcessing(mcFct.fctStr), t, plausibility, initialCheck);
            }

            return new MCDerResult();
        }

        // 1st Derivative of matrix!
        public MCDerResult derive(MCMat A, string t, bool plausibility = false, bool initialCheck = false)
        {
            // Element-wise first derivative. The variable is validated once, each element is read
            // at high precision and derived without checks, and the result matrix keeps the
            // source's shape and 3d-vector flag.
            MCMat erg;

            if (initialCheck)
            {
                string excStr = string.Empty;
                if (!isCorrectDerivableVariable(t, ref excStr))
                {
                    string name = (A.name.Length > 0) ? A.name : "kein Name";
                    throw new System.Exception("Beim Differenzieren der Matrix [" + name + "] nach [" + t + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }
            }

            erg = new MCMat("Derivative", A.rows, A.columns, A.is3dVector);
            for (int row = 0; row < A.rows; row++)
            {
                for (int column = 0; column < A.columns; column++)
                {
                    MCDerResult der = derive(MCExpression.prepareForProcessing(A.m[row, column].getStringValue(MCOptions.MCPrecision.HIGH)), t, plausibility, false);
                    if (!der.isString())
                    {
                        throw new System.Exception("Fehler in der Ableitungsberechnung der Matrix [" + A.name + "]!:\r\n" + "\r\n" +
                                    "Ableitung von Element [" + (row + 1) + " , " + (column + 1) + "] kein (skalarer) Ausdruck!"
                                    + "\r\n" + "\r\n");
                    }
                    erg.m[row, column] = new MCScalar();
                    erg.m[row, column].str_value = der.str;
                }
            }

            return new MCDerResult(erg);
        }

        // 1st derivative
        public MCDerResult derive(string f, string t, bool plausibility = false, bool initialCheck = false) // derivative
        {
            // Main entry: optional variable validation, one parse by getTermTypeData and the
            // term's rule, then optional plausibility processing. Term rules call back here with
            // plausibility off, so that processing runs only on the outermost result; a matrix
            // result is passed to checkPlausibility without reassigning der.
            if (initialCheck)
            {
                string excStr = string.Empty;
                if (!isCorrectDerivableVariable(t, ref excStr))
                {
                    string fStr = MCExpression.limitedOnEPSL(f);
                    throw new System.Exception("Beim Differenzieren von [" + fStr + "] nach [" + t + "] ist ein Fehler aufgetreten:\r\n"
                        + "\r\n" + excStr);
                }
               
            }

            MCDerResult der = getTermTypeData(f, t).derivative(t);

            if (plausibility)
            {
                if (der.isString())
                {
                    der.str = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(der.str);
                }
                else if (der.isMatrix())
                {
                    new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(der.mcMat);
                }
            }

            return der;
        }

#endregion ___derivative_area___

        #region helper-functions

        /// <summary>
        /// Combines two derivative results. When both are strings, or a is a string and b is null
        /// for unary minus or squaring, MCExpression's symbolic string operation does the work and
        /// infoStr is unused; otherwise the matrix cases below apply, and each incompatible
        /// combination throws with infoStr.
        /// </summary>
        public MCExprOpError doOperation(out MCDerResult result, MCExprSymbolicOp op, MCDerResult a, MCDerResult b, string infoStr)
        {
            MCExprOpError rcx = MCExprOpError.NOERROR;
            MCMat.MCMatError mcmx = MCMat.MCMatError.NOERROR;

            result = new MCDerResult();

            if (a.isString() && ((b == null && (op == MCExprSymbolicOp.MCOP_PRECEDING_MINUS || op == MCExprSymbolicOp.MCOP_SQUARED))
                || (b != null && b.isString())))
            {
                rcx = MCExpression.doOperation(out result.str, op, a.str, (b != null) ? b.str : null);
                return rcx;
            }
            else
            {
                switch (op)
                {
                    // Two vectors with equal row counts multiply as a dot product giving a scalar
                    // string; other matrix pairs use matrix multiplication, and a scalar and a
                    // matrix in either order scale every element.
                    case MCExprSymbolicOp.MCOP_MUL:
                        if (a.isMatrix() && b.isMatrix())
                        {
                            if (a.mcMat.isVector() && b.mcMat.isVector() && a.mcMat.rows == b.mcMat.rows)
                            {
                                MCScalar B = new MCScalar();
                                mcmx = MCMat.dotProduct(a.mcMat, b.mcMat, ref B, new MCExpressionSimplify(this));
                                if (mcmx != MCMat.MCMatError.NOERROR)
                                {
                                    throw new System.Exception("Fehler bei Skalar-Multiplikation (Dot-Product) von Vektoren!\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                                }
                                result.str = B.str_value;
                            }
                            else
                            {
                                result.mcMat = new MCMat();
                                mcmx = MCMat.matProduct(a.mcMat, b.mcMat, result.mcMat, new MCExpressionSimplify(this));  // Matrixmultiplikation
                                if (mcmx != MCMat.MCMatError.NOERROR)
                                {
                                    throw new System.Exception("Fehler bei Multiplikation von Matrizen!\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                                }
                            }
                        }
                        else if (a.isString() && b.isMatrix())
                        {
                            result.mcMat = new MCMat();
                            MCScalar B = new MCScalar();
                            B.str_value = a.str;
                            mcmx = MCMat.scalarProduct(b.mcMat, B, result.mcMat, new MCExpressionSimplify(this));  // Skalar mal Matrix
                            if (mcmx != MCMat.MCMatError.NOERROR)
                            {
                                throw new System.Exception("Fehler bei (skalarer-) Multiplikation von Matrizen!\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                            }
                        }
                        else if (a.isMatrix() && b.isString())
                        {
                            result.mcMat = new MCMat();
                            MCScalar B = new MCScalar();
                            B.str_value = b.str;
                            mcmx = MCMat.scalarProduct(a.mcMat, B, result.mcMat, new MCExpressionSimplify(this));  // Matrix mal Skalar
                            if (mcmx != MCMat.MCMatError.NOERROR)
                            {
                                throw new System.Exception("Fehler bei (skalarer) Multiplikation von Matrizen!\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                            }
                        }
                        else
                        {
                            throw new System.Exception("Fehler bei Multiplikation!\r\n" + "\nMultiplikation dieser Operanden nicht möglich!:\r\n!" + infoStr);
                        }
                        break;

                    case MCExprSymbolicOp.MCOP_DIV:
                        // Only matrix divided by scalar is defined: the matrix is multiplied by
                        // 1/b, with b braced when isToBraceableDivOperand says so, e.g. b = x+1
                        // gives 1/(x+1).
                        if (a.isMatrix() && b.isString())
                        {
                            result.mcMat = new MCMat();
                            MCScalar B = new MCScalar();
                            if (isToBraceableDivOperand(b.str))
                            {
                                B.str_value = "1/" + "(" + b.str + ")";
                            }
                            else
                            {
                                B.str_value = "1/" + b.str;
                            }
                            mcmx = MCMat.scalarProduct(a.mcMat, B, result.mcMat, new MCExpressionSimplify(this));  // Matrix mal Kehrwert
                            if (mcmx != MCMat.MCMatError.NOERROR)
                            {
                                throw new System.Exception("Fehler bei (skalarer) Division einer Matrix!:\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                            }
                        }
                        else
                        {
                            throw new System.Exception("Fehler bei Division!\nDivision dieser Operanden nicht möglich!:\r\n" + infoStr);
                        }
                        break;

                    case MCExprSymbolicOp.MCOP_PLUS:
                        // Addition and subtraction are defined here only between two matrices;
                        // mixed string and matrix operands throw.
                        if (a.isMatrix() && b.isMatrix())
                        {
                            result.mcMat = new MCMat();
                            mcmx = MCMat.add(a.mcMat, b.mcMat, result.mcMat, new MCExpressionSimplify(this));  // Matrixaddition
                            if (mcmx != MCMat.MCMatError.NOERROR)
                            {
                                throw new System.Exception("Fehler bei Addition von Matrizen!:\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                            }
                        }
                        else
                        {
                            throw new System.Exception("Fehler bei Addition!\nAddition dieser Operanden nicht möglich!:\r\n" + infoStr);
                        }
                        break;

                    case MCExprSymbolicOp.MCOP_MINUS:
                        if (a.isMatrix() && b.isMatrix())
                        {
                            result.mcMat = new MCMat();
                            mcmx = MCMat.minus(a.mcMat, b.mcMat, result.mcMat, new MCExpressionSimplify(this));  // Matrixsubtraktion
                            if (mcmx != MCMat.MCMatError.NOERROR)
                            {
                                throw new System.Exception("Fehler bei Subtraktion von Matrizen!:\r\n" + infoStr + " :\nrcx = " + mcmx.ToString());
                            }
                        }
                        else
                        {
                            throw new System.Exception("Fehler bei Subtraktion!\nSubtraktion dieser Operanden nicht möglich!:\r\n" + infoStr);
                        }
                        break;

                    case MCExprSymbolicOp.MCOP_PRECEDING_MINUS:
                        // Unary minus on a matrix multiplies it by a scalar holding -1.0 both as
                        // number and as text.
                        if (a.isMatrix())
                        {
                            result.mcMat = new MCMat();
                            MCScalar B = new MCScalar(-1.0);
                            B.str_value = "-1.0";
                            mcmx = MCMat.scalarProduct(a.mcMat, B, result.mcMat, new MCExpressionSimplify(this)); // Negation einer Matrix oder eines 3d-Vektors
                            if (mcmx != MCMat.MCMatError.NOERROR)
                            {
                                throw new System.Exception("Fehler bei Negation einer Matrix oder eines 3d-Vektors!\r\n" + infoStr + "\nrcx = " + mcmx.ToString());
                            }
                        }
                        else
                        {
                            throw new System.Exception("Fehler bei Negation!\nNegation dieses Operanden nicht möglich!:\r\n" + infoStr);
                        }
                        break;
                }
            }
            return rcx;
        }
#endregion
    }
}
