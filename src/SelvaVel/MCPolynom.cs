/*
 * Represents a polynomial in one variable, named by t, as a list of MCPolynomialElement objects,
 * each holding a coefficient and a power in both string and numeric form. isPolynom analyses the
 * expression text str term by term, recursing into sums, products, fractions, powers and
 * substituted functions, and fills elements. postPrepare then evaluates powers and coefficients
 * numerically, sorts elements by descending power and drops zero terms; most later steps depend on
 * that sorted, evaluated state. The static addition, subtraction and multiplication work
 * symbolically on the strings, while polynomDivision and partialFractioning convert to double
 * arrays, divide numerically and, for the fraction split, solve a linear system for the unknown
 * numerators. getNullstellen finds zeros, symbolically up to degree 2 and otherwise by a Bairstow
 * iteration that splits off quadratic factors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaVel
{
    public class MCPolynom
    {
        /// <summary>
        /// Expression context used for simplification, term-type analysis, plausibility checks and
        /// the construction of every new element and sub-polynomial.
        /// </summary>
        MCExpressionPlausibility T;

        /// <summary>
        /// str is the expression text that isPolynom analyses; t is the name of the variable that
        /// powers refer to. A term equal to t becomes 1*t^1, and anything independent of t becomes
        /// a power-0 coefficient.
        /// </summary>
        public string str, t;

        /// <summary>
        /// Evaluator used to turn power and coefficient strings into numeric scalars;
        /// getNullstellen and getNullstellenSymbolic refuse to work when it is null.
        /// </summary>
        MCExpressionEval mcExpressionEval;

        /// <summary>
        /// Set by evalPowers when any power evaluates to a complex number; sorting then orders by
        /// magnitude, and the array-based operations reject the polynomial.
        /// </summary>
        public bool hasComplexPowers;

        /// <summary>
        /// Set by evalCoefficients when any coefficient evaluates to a complex number; numeric
        /// division and the numeric zero search reject such polynomials.
        /// </summary>
        public bool hasComplexCoefficients;

        /// <summary>
        /// Terms of the polynomial. It is null after isPolynom fails; after postPrepare it is
        /// sorted by descending power and holds at least one element, a single zero term standing
        /// for the zero polynomial.
        /// </summary>
        public List<MCPolynomialElement> elements;

        /// <summary>
        /// Result codes of the arithmetic, division and partial-fraction routines: NO_ERROR is 0,
        /// the negative values are general states, and the positive values name the check or
        /// construction step that failed.
        /// </summary>
        public enum MCPolynomOperationError
        {
            CANCELLED_BY_USER = -3,
            EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR = 0,
            DIFFERENT_VARIABLES,
            HAS_NOT_GANZZAHL_POWERS,
            HAS_NEGATIVE_POWER_ELEMENT,
            HAS_COMPLEX_POWERS,
            HAS_COMPLEX_COEFFICIENTS,
            NO_POLYNOM_IN_NUMERATOR,
            NO_POLYNOM_IN_DENOMINATOR,
            ERROR_IN_ZERODETECTION,
            ERROR_IN_CONSTRUCTION_PART_POLY,
            ERROR_IN_CONSTRUCTION_DENBASE_POLY,
            ERROR_IN_CONSTRUCTION_RAISEDBASE_POLY,
            ERROR_IN_CONSTRUCTION_RIGHTSIDE_POLY,
            NR_OF_COEFFICIENTS_ERROR,
            COEFFICIENT_COMPARISON_ERROR,
            ERROR_SOLVING_MATRIXEQUATION,
            NO_POLYNOM_IN_DENOMINATOR_CASE2,
        };

        /// <summary>
        /// Result codes of the zero search; isNoError treats NO_SOLUTION and ANY_SOLUTION as
        /// successful outcomes alongside NO_ERROR.
        /// </summary>
        public enum MCPolynomZeroDetectionError
        {
            EXCEPTION = -2,
            UNDEF = -1,
            NO_ERROR = 0,
            NOT_FOUND,
            HAS_COMPLEX_COEFFICIENTS,
            HAS_COMPLEX_POWERS,
            RESULT_NOT_REAL,
            HAS_NOT_GANZZAHL_POWERS,
            MCEXPRESSION_NULL_PTR,
            HAS_NEGATIVE_POWER_ELEMENT,
            DIFFERENT_ARRAY_SIZE,
            ARRAY_SIZE_ERROR,
            RESULT_NOT_EXACT_YET,
            NO_SOLUTION,
            ERROR_IN_CONVERSION_TO_ARRAY,
            NO_SYMBOLIC_SOLUTION,
            ANY_SOLUTION,
        };

        public const double Const_solve_Tolerance_Default_ForEvs = 1.0e-12;
        public const int Const_solve_maxSteps_Default_ForEvs = 40;
        public const double Const_solve_ComplexZeroPrecision_Default_ForEvs = 1.0e-12;
        public const double Const_maxRangeForRandomDpDqNumbers_ForEvs = 30.0;
        public const int Const_maxCalculationsToTry_ForEvs = 30;
        /// <summary>
        /// Defaults taken by the MCZeroDetectionParameters constructor: the tolerance is the
        /// relative convergence bound of the Bairstow steps, the step count bounds one iteration
        /// run, and the tries bound the restarts from random start values.
        /// </summary>
        public const double Const_solve_Tolerance_Default = 1.0e-14;

        public const int Const_solve_maxSteps_Default = 40;
        /// <summary>
        /// Below this magnitude the discriminant of a split-off quadratic is set to zero, so nearly
        /// equal roots come out as a double real root and not as a complex pair with a tiny
        /// imaginary part.
        /// </summary>
        public const double Const_solve_ComplexZeroPrecision_Default = 0.001;
        /// <summary>
        /// Width of the interval from which random Bairstow start values are drawn; values are
        /// centred on zero, so 30.0 gives starts in the range -15 to +15.
        /// </summary>
        public const double Const_maxRangeForRandomDpDqNumbers = 30.0;
        public const int Const_maxCalculationsToTry = 30;

        public const double Const_Coefficient_Ganzzahl_Tolerance = 1E-15;
        public const double Const_Power_Ganzzahl_Tolerance = 1E-15;

        /// <summary>
        /// Used in partialFractioning both as the tolerance for snapping zeros and factor
        /// coefficients with alterGanzzahlWithTolerance and as the precision under which two zeros
        /// count as the same repeated zero.
        /// </summary>
        const double Const_Delta_MinPositionPrecision_ForPbz = 0.01;

        public MCPolynom(MCExpression mcExpr)
        :
        this(mcExpr, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Sets up an empty polynomial; elements stays empty until isPolynom analyses p_str or a
        /// caller adds elements directly. Both the plausibility context and the evaluator are built
        /// from the same mcExpr.
        /// </summary>
        public MCPolynom(MCExpression mcExpr, string p_str, string p_t)
        {
            this.T = new MCExpressionPlausibility(mcExpr, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            this.str = p_str;
            this.t = p_t;
            this.mcExpressionEval = new MCExpressionEval(mcExpr);
            this.hasComplexPowers = false;
            this.hasComplexCoefficients = false;
            this.elements = new List<MCPolynomialElement>();
        }

        /// <summary>
        /// Builds a fresh instance from the shared evaluator and lets copyTo overwrite all of its
        /// fields, so the copy gets its own element list.
        /// </summary>
        public MCPolynom getCopy()
        {
            MCPolynom cp = new MCPolynom(this.mcExpressionEval);
            this.copyTo(cp);
            return cp;
        }

        /// <summary>
        /// Elements are duplicated one by one with getCopy, so later changes to the copy's
        /// coefficients or powers do not reach this polynomial; the remaining fields are assigned
        /// as they are, and a null element list stays null.
        /// </summary>
        public void copyTo(MCPolynom cp)
        {
            cp.T = this.T;
            cp.str = this.str;
            cp.t = this.t;
            cp.mcExpressionEval = this.mcExpressionEval;
            cp.hasComplexPowers = this.hasComplexPowers;
            cp.hasComplexCoefficients = this.hasComplexCoefficients;
            
            if (this.elements != null)
            {
                cp.elements = new List<MCPolynomialElement>();

                foreach (MCPolynomialElement ele in this.elements)
                {
                    cp.elements.Add(ele.getCopy());
                }
            }
            else
            {
                cp.elements = null;
            }
        }

        public MCExpressionEval getMCExpressionEval()
        {
            return this.mcExpressionEval;
        }

        /// <summary>
        /// Negates every coefficient in place; isPolynom calls it when the analysed term carries a
        /// leading minus sign.
        /// </summary>
        public void changeSign()
        {
            if (this.elements == null)
            {
                return;
            }

            foreach (MCPolynomialElement ele in elements)
            {
                ele.changeSign();
            }
        }

        /// <summary>
        /// Builds the expression text by symbolically adding each element's reAssemble(t) string to
        /// an initial "0", in list order; a polynomial with null elements yields "0".
        /// </summary>
        public string reAssemble()
        {
            string sum = "0";

            if (this.elements == null)
            {
                return sum;
            }

            foreach (MCPolynomialElement ele in this.elements)
            {
                MCExpression.doOperation(out sum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sum, ele.reAssemble(t));
            }

            return sum;
        }

        /// <summary>
        /// The order matters: powers must be evaluated before sorting, and coefficient strings are
        /// normalised before their numeric values are taken; zero elements can only be detected
        /// after that evaluation. Requires a non-null element list, since only the first step
        /// checks for null.
        /// </summary>
        public void postPrepare()
        {
            this.sortAndEvalPowers();
            this.checkCoefficentsPlausibility();
            this.evalCoefficients();
            this.removeZeroElements();
        }

        /// <summary>
        /// Returns true when str is a polynomial in t and fills elements with its terms. Nested
        /// calls pass toSort = false, so only the outermost call runs postPrepare; inner results
        /// keep unevaluated, unsorted string elements that the caller merges.
        /// </summary>
        public bool isPolynom(bool toSort = true)
        {
			// Each branch clears rc on the first part that is not a polynomial; the shared block
			// at the end then discards elements.
			bool rc = true;

            // A simplified result that is not a scalar, such as a matrix, cannot be a polynomial,
            // and elements is set to null to mark the failure.
            MCSymTab mcSt = new MCExpressionSimplify(this.T).simplify(this.str, 0);

            if (!mcSt.isScalar())
            {
                this.elements = null;
                return false;
            }

            // auch zurücksetzen, wenn Referenz leer
            if (this.elements == null || this.elements.Count != 0)
            {
                // A non-null empty list is kept as it is; any list that already holds elements is
                // replaced, so a repeated call starts from an empty list.
                this.elements = new List<MCPolynomialElement>();
            }

            // The term type of the simplified text selects the branch below; each branch either
            // adds elements, adopts the elements of a sub-polynomial, or clears rc.
            MCExpressionPlausibility.MCPlausibilityTerm tt = this.T.getTermTypeData(mcSt.simplified_Str);
            MCExpressionPlausibility.MCPlausibilityTermType termType = tt.getTermType();

            // Each summand is analysed as a polynomial of its own and its elements are merged into
            // this list by power, so equal powers from different summands end up in one element
            // with summed coefficient strings.
            if (termType == MCExpressionPlausibility.MCPlausibilityTermType.SUM)
            {
                foreach (MCExpressionPlausibility.MCPlbSumDetailOperand sdo in ((MCExpressionPlausibility.MCPlausibilityTermSum)tt).sumList)
                {
                    MCPolynom mcp = null;
                    
                    if (sdo.hasDenominator())
                    {
                        // Sonderfall: Division vorhanden
                        // Beispiel: (-p)/q + r/(x^2-3*x+5)
                        // Hier wird 
                        // -p/q im ersten
                        // r/(x^2-3*x+5) im zweiten Durchlauf betrachtet

                        MCPolynom mcNum = new MCPolynom(this.T, sdo.numerator, this.t);

                        MCPolynom mcDen = new MCPolynom(this.T, sdo.denominator, this.t);

                        // A denominator is accepted only if it reduces to a single element, i.e.
                        // c*t^k; divideByElement then divides coefficient by coefficient and
                        // subtracts powers. For x/2 the numerator gives 1*t^1, the denominator
                        // 2*t^0, and the result is (1/2)*t^1.
                        if (!mcNum.isPolynom(false) || !mcDen.isPolynom(false))
                        {
                            rc = false;
                        }
                        else if (mcDen.elements.Count != 1)
                        {
                            rc = false;
                        }
                        else
                        {
                            mcp = divideByElement(this.T, mcNum, mcDen.elements[0]);
                        }
                    }
                    else
                    {
                        // A summand without denominator is analysed recursively without sorting;
                        // its elements are merged below.
                        mcp = new MCPolynom(this.T, sdo.numerator, this.t);

                        if (!mcp.isPolynom(false))
                        {
                            rc = false;
                        }
                    }

                    // Stops at the first summand that is not a polynomial; mcp may be null here,
                    // so the merge below must not be reached.
                    if (!rc)
                    {
                        break;
                    }

                    foreach (MCPolynomialElement mcPolynomPolynomialElement in mcp.elements)
                    {
                        // Elements are matched by the power string through isOfPower, not by
                        // numeric value; a power that does not match any existing element's string
                        // gets a new element, and postPrepare evaluates and sorts them later.
                        MCPolynomialElement mcePolyElement = this.elements.Find(x => x.isOfPower(mcPolynomPolynomialElement.power.str_value));
                        if (mcePolyElement == null)
                        {
                            this.elements.Add(new MCPolynomialElement(this.T, mcPolynomPolynomialElement.coefficient.str_value, mcPolynomPolynomialElement.power.str_value));
                        }
                        else
                        {
                            // Merging keeps the sum symbolic by appending the new coefficient
                            // string to the existing one with a plus operation; the numeric value
                            // is set later by evalCoefficients.
                            MCExpression.doOperation(
                                out mcePolyElement.coefficient.str_value,
                                MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                                mcePolyElement.coefficient.str_value,
                                mcPolynomPolynomialElement.coefficient.str_value);
                        }
                    }
                }
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.PRODUCT)
            {
                MCPolynom mcPoly;

                // The product is parsed factor by factor in getCoefficient, which multiplies the
                // factor polynomials; on success this polynomial takes over the resulting element
                // list.
                if (!this.getCoefficient(((MCExpressionPlausibility.MCPlausibilityTermProduct)tt).num, out mcPoly))
                {
                    rc = false;
                }

                if (rc)
                {
                    this.elements = mcPoly.elements;
                }
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.FRACTION)
            {
                // A fraction is handled like a summand with denominator: both parts must be
                // polynomials and the denominator a single element.
                MCPolynom mcNum = new MCPolynom(this.T, ((MCExpressionPlausibility.MCPlausibilityTermFraction)tt).num, this.t);

                MCPolynom mcDen = new MCPolynom(this.T, ((MCExpressionPlausibility.MCPlausibilityTermFraction)tt).den, this.t);

                if (!mcNum.isPolynom(false) || !mcDen.isPolynom(false))
                {
                    rc = false;
                }
                else if (mcDen.elements.Count != 1)
                {
                    rc = false;
                }
                else
                {
                    MCPolynom mca = divideByElement(this.T, mcNum, mcDen.elements[0]);

                    this.elements = mca.elements;
                }
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.NUMBER)
            {
                // A plain number becomes one element with power 0.
                string sNo = ((MCExpressionPlausibility.MCPlausibilityTermNumber)tt).xStr;
                this.elements.Add(new MCPolynomialElement(this.T, sNo, "0"));
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.CONSTANT)
            {
                string sCo = ((MCExpressionPlausibility.MCPlausibilityTermConstant)tt).a;
                // A symbol equal to the variable t becomes 1*t^1; any other symbol is treated as a
                // constant coefficient with power 0.
                if (string.Compare(sCo, this.t) == 0)
                {
                    this.elements.Add(new MCPolynomialElement(this.T, "1", "1"));
                }
                else
                {
                    this.elements.Add(new MCPolynomialElement(this.T, sCo, "0"));
                }
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.FUNCTION)
            {
                MCPlbSymTab fct = ((MCExpressionPlausibility.MCPlausibilityTermFunction)tt).fct;
                string sArg = MCExpression.determineInnerRoundBrackets(((MCExpressionPlausibility.MCPlausibilityTermFunction)tt).arg);
                string sFunc = ((MCExpressionPlausibility.MCPlausibilityTermFunction)tt).fct.name + ((MCExpressionPlausibility.MCPlausibilityTermFunction)tt).arg;

                // A function whose argument does not depend on t is kept whole, as name plus
                // argument, as a power-0 coefficient; a power function of t goes through
                // getCoefficient, and any other function of t makes the term a non-polynomial.
                if (this.T.isReallyIndependentOf(sArg, this.t))
                {
                    this.elements.Add(new MCPolynomialElement(this.T, sFunc, "0"));
                }
                else if (fct.isPowerFunction())
                {
                    MCPolynom mcPoly;

                    if (!this.getCoefficient(sFunc, out mcPoly))
                    {
                        rc = false;
                    }

                    if (rc)
                    {
                        this.elements = mcPoly.elements;
                    }
                }
                else
                {
                    rc = false;
                }
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.USER_FUNCTION)
            {
                MCFct mcFct = ((MCExpressionPlausibility.MCPlausibilityTermUserFunction)tt).fct.mcFct;

                // An abstract function has no body to inspect: it is a constant if it does not
                // depend on t, and if it does, the method throws because neither answer can be
                // given.
                if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    if (!mcFct.dependsReallyOn(this.T, this.t))
                    {
                        this.elements.Add(new MCPolynomialElement(this.T, mcFct.name, "0"));
                    }
                    else
                    {
                        throw new Exception(
                            "Die abstrakte Funktion [" + mcFct.name + "] kann nicht eindeutig als Polynom oder als kein Polynom erkannt werden! Sie ist von [" + this.t + "] abhängig, aber ansonsten unbekannt!");
                    }
                }
                else if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    // A substitutable function is analysed through its body fctStr; if the body is
                    // not a polynomial but independent of t, the function name is kept as a
                    // constant coefficient.
                    MCPolynom mcPoly = new MCPolynom(this.T, mcFct.fctStr, this.t);
                    if (mcPoly.isPolynom(false))
                    {
                        this.elements = mcPoly.elements;
                    }
                    else
                    {
                        if (!mcFct.dependsReallyOn(this.T, this.t))
                        {
                            this.elements.Add(new MCPolynomialElement(this.T, mcFct.name, "0"));
                        }
                        else
                        {
                            rc = false;
                        }
                    }
                }
                else
                {
                    rc = false;
                }
            }
            else if (termType == MCExpressionPlausibility.MCPlausibilityTermType.MATRIX_ELEMENT)
            {
                // A matrix element is rebuilt as matrix name plus index text and simplified; only
                // a scalar result is analysed further as a polynomial.
                string mcmStr = ((MCExpressionPlausibility.MCPlausibilityTermMatrixElement)tt).matStr + ((MCExpressionPlausibility.MCPlausibilityTermMatrixElement)tt).argStr;
                MCSymTab mcStrSt = new MCExpressionSimplify(this.T).simplify(mcmStr, 0);
                if (mcStrSt.isScalar())
                {
                    MCPolynom mcm2 = new MCPolynom(this.T, mcStrSt.simplified_Str, this.t);
                    if (mcm2.isPolynom(false))
                    {
                        this.elements = mcm2.elements;
                    }
                    else
                    {
                        rc = false;
                    }
                }
                else
                {
                    rc = false;
                }
            }
            else
            {
                // Any other term type, for example an operator form not listed above, is not
                // treated as a polynomial.
                rc = false;
            }

            // On failure elements becomes null, which is what the return value and callers test
            // for.
            if (!rc)
            {
                this.elements.Clear(); this.elements = null;
            }
            else
            {
                // The sign of the analysed term is applied after the elements are built, so
                // branches never deal with a leading minus.
                if (tt.negative)
                {
                    this.changeSign();
                }

                if (toSort)
                {
                    this.postPrepare();
                }
            }

            // After postPrepare the list holds at least one element, so with toSort set every
            // successful analysis returns true; without sorting, a success that produced no
            // elements returns false.
            return this.elements != null && this.elements.Count > 0;
        }

        /// <summary>
        /// Parses a product into a polynomial by walking its factors left to right: each factor is
        /// split into base and exponent, turned into a polynomial, raised to the exponent and
        /// multiplied into resultPolynom. Returns false when an exponent depends on t or a base
        /// cannot be raised as required, and throws on divisions, sums or matrix exponents.
        /// </summary>
        bool getCoefficient(string inStr, out MCPolynom resultPolynom)
        {
            resultPolynom = null;
            double tDa = 0;

            MCSymTab mcSt = null;

            MCPolynom mcPoly = null;

            // A leading minus sign is removed from the text and remembered; signs found on the
            // individual factors are toggled into the same flag with XOR, and the sign is applied
            // once at the end.
            bool negative = MCExpression.isNegative(inStr, out inStr);

            string gcStr;

            // The step is the length of the piece just read, so each loop pass consumes exactly
            // one factor including its leading operator.
            for(int i=0, cnt=0; i < inStr.Length; i+=gcStr.Length, cnt++)
            {
                // A null piece means the remaining text could not be split, which is reported with
                // the position and a shortened copy of the input.
                gcStr = MCExpression.determineNextPartialExpression(inStr.Substring(i));
                if (gcStr == null)
                {
                    throw new Exception(
                        "Unerwarteter Teilausdruck in Ermittlungsroutine der Polynom-Koeffizienten!:\r\n" +
                        "Position [" + i + "] in\r\n" +
                        "str = [" + MCExpression.limitedOnEPSL(inStr, 64) + "]");
                }

                // The first piece has no operator; every later piece must start with '*' for the
                // product form expected here. '/' is rejected because fractions are handled in
                // isPolynom, and '+' or '-' would mean a sum slipped in.
                if (cnt == 0 || gcStr[0] == '*' || gcStr[0] == '/')
                {
                    if (gcStr[0] == '/')
                    {
                        throw new Exception(
                            "Unerwartete Division in Ermittlungsroutine der Polynom-Koeffizienten!:\r\n" +
                            "Position [" + i + "] in\r\n" +
                            "str = [" + MCExpression.limitedOnEPSL(inStr, 64) + "]");
                    }

                    string sexp;
                    // For pieces after the first, the operator character is stripped before the
                    // sign test, so "*-x" toggles the sign and leaves "x" in sexp.
                    negative ^= MCExpression.isNegative((cnt == 0 ? gcStr : gcStr.Substring(1)), out sexp);

                    string bstr, exStr;

                    // Splits the factor into base bstr and exponent exStr; the return value is not
                    // used, the outputs alone decide how the factor is treated.
                    this.T.isSinglePowerFunction(sexp, out bstr, out exStr, true);

                    // A t-dependent exponent such as 2^t makes the product a non-polynomial.
                    if (!this.T.isReallyIndependentOf(exStr, this.t))
                    {
                        return false;
                    }

                    // A factor free of t is kept whole as a constant power-0 element, without
                    // further analysis of base or exponent.
                    if (this.T.isReallyIndependentOf(bstr, this.t))
                    {
                        mcPoly = new MCPolynom(this.T, sexp, this.t);
                        mcPoly.elements.Add(new MCPolynomialElement(this.T, sexp, "0"));
                    }
                    else
                    {
                        // The exponent is evaluated numerically because raiseToPower needs to know
                        // whether it is real, whole and non-negative.
                        mcSt = this.mcExpressionEval.eval(exStr, 0);
                        if (!mcSt.isScalar())
                        {
                            throw new Exception(
                                "In der Analyse der Polynom-Koeffizienten ist eine Matrix (kein Skalar) im Exponenten aufgetreten!\r\n" +
                                "Position [" + i + "] in\r\n" +
                                "str = [" + MCExpression.limitedOnEPSL(inStr, 64) + "]" +
                                "partStr = [" + MCExpression.limitedOnEPSL(gcStr, 64) + "]");
                        }

                        // The base is analysed as a polynomial in its own right; for x^2 the base
                        // x gives the single element 1*t^1.
                        mcPoly = new MCPolynom(this.T, bstr, this.t);

                        if (!mcPoly.isPolynom(false))
                        {
                            return false;
                        }

                        if (mcSt.isRealScalar())
                        {
                            tDa = mcSt.mcScalar.d_value;
                            // A single-element base may take any real exponent, since raising
                            // c*t^k to e gives c^e*t^(k*e); a base with several terms can only be
                            // expanded for whole exponents of at least 0. For x^2 this gives
                            // coefficient 1 raised to 2 and power 1*2.
                            if (mcPoly.elements.Count == 1 || (MCScalar.isGanzZahl(tDa) && tDa >= 0.0))
                            {
                                mcPoly.raiseToPower(tDa);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if (mcSt.isComplexScalar())
                        {
                            // A complex exponent is applied symbolically and only to a
                            // single-element base; with more terms no expansion is possible.
                            if (mcPoly.elements.Count > 1)
                            {
                                return false;
                            }
                            mcPoly.raiseToPower(exStr);
                        }
                    }

                    // The first factor starts the result; each later factor is multiplied in, and
                    // each multiplication runs postPrepare on the product.
                    if (cnt == 0)
                    {
                        resultPolynom = mcPoly;
                    }
                    else
                    {
                        polynomMultiplication(this.T, resultPolynom, mcPoly, out resultPolynom);
                    }
                }
                else if (gcStr[0] == '+' || gcStr[0] == '-')
                {
                    throw new Exception(
                        "In der Analyse der Polynom-Koeffizienten ist eine unerwartete Summe aufgetreten!\r\n" +
                        "Position [" + i + "] in\r\n" +
                        "str = [" + MCExpression.limitedOnEPSL(inStr, 64) + "]" +
                        "partStr = [" + MCExpression.limitedOnEPSL(gcStr, 64) + "]");
                }
            }

            // Applies the sign collected from the whole product once; for "-3*x^2" the result
            // 3*t^2 is negated to -3*t^2.
            if (negative)
            {
                resultPolynom.changeSign();
            }

            return true;
        }

        /// <summary>
        /// Rewrites each element's power and coefficient strings from their numeric values; used
        /// after the numeric division, whose elements are built from doubles, so that the
        /// string-based steps that follow work on matching text.
        /// </summary>
        public void createStrValuesFromNumericValues()
        {
            foreach (MCPolynomialElement ele in this.elements)
            {
                ele.power.str_value = ele.power.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                ele.coefficient.str_value = ele.coefficient.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
            }
        }

        /// <summary>
        /// Evaluates every power string with the evaluator and stores the numeric value in the
        /// element; resets and then recomputes hasComplexPowers. A matrix result is an error, since
        /// a power must be a scalar.
        /// </summary>
        public void evalPowers()
        {
            this.hasComplexPowers = false;

            if (this.elements == null)
            {
                return;
            }

            foreach (MCPolynomialElement ele in this.elements)
            {
                MCSymTab mcSt = mcExpressionEval.eval(ele.power.str_value, 0);

                if (!mcSt.isScalar())
                {
                    throw new Exception(
                        "In Polynomberechnung ist eine Matrix (kein Scalar) im Exponent aufgetreten:\r\n" +
                        "Polynom: [" + MCExpression.limitedOnEPSL(str, 64) + "]\r\n" +
                        "Exponent speziell: [" + MCExpression.limitedOnEPSL(ele.power.str_value, 64) + "]!");
                }

                ele.power.getNumericValueFrom(mcSt.mcScalar);
                
                if (ele.power.isComplex())
                {
                    this.hasComplexPowers = true;
                }
            }
        }

        /// <summary>
        /// Same procedure as evalPowers for the coefficients: evaluates each coefficient's
        /// high-precision string, stores the number and recomputes hasComplexCoefficients.
        /// </summary>
        public void evalCoefficients()
        {
            this.hasComplexCoefficients = false;

            if (this.elements == null)
            {
                return;
            }

            for (int i = 0; i < this.elements.Count; i++)
            {
                MCScalar mcS = this.elements[i].coefficient;

                MCSymTab mcSt = this.mcExpressionEval.eval(mcS.getStringValue(MCOptions.MCPrecision.HIGH), 0);

                if (!mcSt.isScalar())
                {
                    throw new Exception(
                        "In Polynomberechnung ist eine Matrix (kein Scalar) im Koeffizienten aufgetreten:\r\n" +
                        "Polynom: [" + MCExpression.limitedOnEPSL(this.str, 64) + "]\r\n" +
                        "Koeffizient speziell: [" + MCExpression.limitedOnEPSL(mcS.str_value, 64) + "]!");
                }

                mcS.getNumericValueFrom(mcSt.mcScalar);

                if (mcS.isComplex())
                {
                    this.hasComplexCoefficients = true;
                }
            }
        }

        /// <summary>
        /// Powers are evaluated first because the comparison reads their numeric values; the sort
        /// yields descending order, highest power first, which getDoubleArrayOfPolynom and the zero
        /// search rely on.
        /// </summary>
        public void sortAndEvalPowers()
        {
            if (this.elements == null)
            {
                return;
            }

            this.evalPowers();

            // List.Sort does not keep the order of equal keys, so elements with the same power
            // value may end up in any order among themselves.
            this.elements.Sort
            (
                (a, b) =>
                {
                    // Complex powers have no order, so their magnitude is compared; if any power
                    // is complex, all powers are compared this way.
                    if (this.hasComplexPowers)
                    {
                        if (MCScalar.abs(b.power) > MCScalar.abs(a.power))
                        {
                            return +1;
                        }
                        else if (MCScalar.abs(b.power) < MCScalar.abs(a.power))
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        // Returning +1 when b has the larger power moves b ahead of a; powers 0,
                        // 2, 1 come out as 2, 1, 0.
                        if (b.power.d_value > a.power.d_value)
                        {
                            return +1;
                        }
                        else if (b.power.d_value < a.power.d_value)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Replaces each coefficient string with the output of checkPlausibility on its
        /// high-precision string form; expects a non-null element list.
        /// </summary>
        public void checkCoefficentsPlausibility()
        {
            foreach (MCPolynomialElement ele in this.elements)
            {
                ele.coefficient.str_value = this.T.checkPlausibility(ele.coefficient.getStringValue(MCOptions.MCPrecision.HIGH));
            }
        }

        /// <summary>
        /// Removes all elements whose isZero holds and returns how many were removed. If nothing is
        /// left, one element 0*t^0 is added and the count is lowered by one, so three zero elements
        /// give a return value of 2 and a list holding just the zero term.
        /// </summary>
        public int removeZeroElements()
        {
            int removed = this.elements.RemoveAll(x => x.isZero());
            if (this.elements.Count == 0)
            {
                MCScalar mcS = new MCScalar(0.0);
                mcS.str_value = "0";
                MCScalar mcS1 = new MCScalar(0.0);
                mcS1.str_value = "0";
                this.elements.Add(new MCPolynomialElement(this.T, mcS, mcS1));
                removed--;
            }

            return removed;
        }

        /// <summary>
        /// True when every power is real and passes MCScalar.isGanzZahl; reads numeric values, so
        /// evalPowers must have run. A null list gives false, an empty list true.
        /// </summary>
        public bool hasGanzZahlPowers()
        {
            if (this.elements == null)
            {
                return false;
            }

            foreach (MCPolynomialElement ele in this.elements)
            {
                if (ele.power.isComplex())
                {
                    return false;
                }

                if (!MCScalar.isGanzZahl(ele.power.d_value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies alterGanzzahlWithTolerance to each power and coefficient with the tolerances
        /// from the options, then removes elements whose coefficient magnitude is below the
        /// coefficient tolerance. Used on the results of the numeric division, whose doubles carry
        /// rounding noise.
        /// </summary>
        public void alterAllValuesWithTolerance(MCOptions mcOpt)
        {
            for (int i = 0; i < this.elements.Count; i++)
            {
                MCPolynomialElement ele = this.elements[i];

                // Die Routine wird für alle sinnvollen Exponenten aufgerufen. Somit gleichzeitig eine Absicherung, dass diese sinnvoll sind                   
                ele.power.alterGanzzahlWithTolerance(mcOpt.polynomPower_Ganzzahl_Tolerance);

                // Alle Koeffizienten prüfen
                ele.coefficient.alterGanzzahlWithTolerance(mcOpt.polynomCoefficient_Ganzzahl_Tolerance);

                if (MCScalar.abs(ele.coefficient) < mcOpt.polynomCoefficient_Ganzzahl_Tolerance)
                {
                    // Decrementing i after RemoveAt makes the next pass look at the element that
                    // moved into this position.
                    this.elements.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Raises a single-element polynomial to a symbolic exponent: the coefficient string gets
        /// the power function applied and the power string is multiplied by the exponent; any other
        /// element count throws.
        /// </summary>
        void raiseToPower(string exponent)
        {
            if (this.elements.Count == 1)
            {
                elements[0].coefficient.str_value = MCExpression.getPowerFunctionString(elements[0].coefficient.str_value, exponent, 0.0001);
                MCExpression.doOperation(
                    out elements[0].power.str_value,
                    MCExpression.MCExprSymbolicOp.MCOP_MUL, elements[0].power.str_value, exponent);
                return;
            }
            else
            {
                throw new Exception(
                    "Interner Datenfehler - unerwarteter Fall aufgetreten!:\r\n" +
                    "Potenzieren von [" + MCExpression.limitedOnEPSL(this.str, 64) + "] mit dem Exponenten String=[" + MCExpression.limitedOnEPSL(exponent, 64) + "] bei [" + this.elements.Count + "] Elementen noch nicht unterstützt!");
            }
        }

        /// <summary>
        /// Raises the polynomial to a real exponent. A single element follows the rule (c*t^k)^e =
        /// c^e*t^(k*e); several elements are expanded by repeated multiplication, which only works
        /// for whole exponents greater than 1, and any other case throws.
        /// </summary>
        void raiseToPower(double exponent)
        {
            // An exponent of 1 leaves the polynomial unchanged.
            if (exponent == 1.0)
            {
                return;
            }
            
            // An exponent of 0 replaces the polynomial with the constant 1, also in str,
            // regardless of its terms.
            if (exponent == 0.0)
            {
                this.str = "1";
                this.elements.Clear();
                this.elements.Add(new MCPolynomialElement(this.T, "1", "0"));
                return;
            }

            if (elements.Count == 1)
            {
                elements[0].coefficient.str_value = MCExpression.getPowerFunctionString(elements[0].coefficient.str_value, exponent, 0.0001);
                MCExpression.doOperation(
                    out elements[0].power.str_value,
                    MCExpression.MCExprSymbolicOp.MCOP_MUL,
                    elements[0].power.str_value,
                    MCExpression.getValueString(exponent, null));
            }
            else
            {
                // For (x+1)^3 the loop below runs for nt = 1 and 2: newP starts as x+1 and is
                // multiplied by this twice, giving x^3+3x^2+3x+1.
                if (MCScalar.isGanzZahl(exponent) && exponent > 1.0)
                {
                    // newP starts with the current elements; polynomMultiplication replaces newP
                    // with a new result each pass, while this keeps the original terms as the
                    // repeated factor.
                    MCPolynom newP = new MCPolynom(this.T, this.str, this.t);
                    foreach (MCPolynomialElement ele in this.elements)
                    {
                        newP.elements.Add(ele);
                    }

                    for (int nt = 1; nt < exponent; nt++)
                    {
                        polynomMultiplication(this.T, this, newP, out newP);
                    }

                    // Only after all multiplications are done is this list replaced, since this
                    // serves as the factor in every pass.
                    this.elements.Clear();
                    foreach (MCPolynomialElement ele in newP.elements)
                    {
                        this.elements.Add(ele);
                    }
                }
                else
                {                
                    throw new Exception(
                        "Interner Datenfehler - unerwarteter Fall aufgetreten!:\r\n" +
                        "Potenzieren von [" + MCExpression.limitedOnEPSL(this.str, 64) + "] mit dem Exponenten double=[" + MCExpression.getValueString(exponent, null) + "] bei [" + this.elements.Count + "] Elementen noch nicht unterstützt!");
                }
            }
        }
        

        /// <summary>
        /// Multiplies every coefficient by the expression c and normalises each result with
        /// checkPlausibility; powers are unchanged. Assumes a non-null element list.
        /// </summary>
        public void multiplyWith(string c)
        {
            foreach (MCPolynomialElement ele in this.elements)
            {
                MCExpressionSimplify.doOperation(
                    out ele.coefficient,
                    MCExpression.MCExprSymbolicOp.MCOP_MUL,
                    new MCScalar(string.Empty, c),
                    ele.coefficient);

                ele.coefficient.str_value = this.T.checkPlausibility(ele.coefficient.str_value);
            }
        }

        /// <summary>
        /// Divides every coefficient by the expression c, with the same normalisation as
        /// multiplyWith.
        /// </summary>
        public void divideBy(string c)
        {
            foreach (MCPolynomialElement ele in this.elements)
            {
                MCExpressionSimplify.doOperation(
                    out ele.coefficient,
                    MCExpression.MCExprSymbolicOp.MCOP_DIV,
                    ele.coefficient,
                    new MCScalar(string.Empty, c));

                ele.coefficient.str_value = this.T.checkPlausibility(ele.coefficient.str_value);
            }
        }

        /// <summary>
        /// Subtracts p from every power, which divides the polynomial by t^p; coefficients stay
        /// unchanged.
        /// </summary>
        public void reduceOrderBy(string p)
        {
            foreach (MCPolynomialElement ele in this.elements)
            {
                MCExpressionSimplify.doOperation(
                    out ele.power,
                    MCExpression.MCExprSymbolicOp.MCOP_MINUS,
                    ele.power,
                    new MCScalar(string.Empty, p));

                ele.power.str_value = this.T.checkPlausibility(ele.power.str_value);
            }
        }

        /// <summary>
        /// Adds p to every power, which multiplies the polynomial by t^p.
        /// </summary>
        public void pushOrderBy(string p)
        {
            foreach (MCPolynomialElement ele in this.elements)
            {
                MCExpressionSimplify.doOperation(
                    out ele.power,
                    MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                    ele.power,
                    new MCScalar(string.Empty, p));

                ele.power.str_value = this.T.checkPlausibility(ele.power.str_value);
            }
        }

        /// <summary>
        /// Writes the coefficients into a dense array, highest power first: a[pos] holds the
        /// coefficient of power a.Length-1-pos, and missing powers stay 0. For 3x^2+5 the result is
        /// a = [3, 0, 5]. Requires evaluated, sorted elements with real, whole, non-negative
        /// powers.
        /// </summary>
        public MCPolynomOperationError getDoubleArrayOfPolynom(out double[] a)
        {
			a = null;
			MCOptions mcOpt = MCOptions.getMainOptionElement();

			if (this.hasComplexPowers)
            {
                return MCPolynomOperationError.HAS_COMPLEX_POWERS;
            }

            if (this.hasComplexCoefficients)
            {
                return MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS;
            }

            if (!this.hasGanzZahlPowers())
            {
                return MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS;
            }            
            // With descending order the last element holds the lowest power, so checking it covers
            // all powers.
            if (this.elements.Last().power.d_value < 0.0)
            {
                return MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT;
            }

            // The first element holds the highest power, which fixes the length: degree plus one.
            a = new double[(int)this.elements[0].power.d_value + 1];
            Array.Clear(a, 0, a.Length);

            // ic only moves forward, so each element must sit at a later position than the
            // previous one; this holds when the list is sorted by descending power with no
            // repeated powers.
            int ic = 0;
            foreach (MCPolynomialElement ele in this.elements)
            {
                bool found = false;

                for (int pos = ic; pos < a.Length; pos++)
                {
                    if (a.Length - 1 - pos == ele.power.d_value)
                    {
                        a[pos] = ele.coefficient.d_value;
                        ic = pos + 1;
                        found = true;
                        break;
                    }
                }

                // An element whose power finds no slot at or after ic means the list was not in
                // strictly descending order, which is reported as a data error.
                if (!found)
                {
                    throw new Exception(
                        "Datenfehler in der Polynom-Vorbereitung der Nullstellen-Berechnung!\r\n" +
                        "ic = [" + ic + "],ListCount = [" + this.elements.Count + "] und\r\n" +
                        "power = [" + MCExpression.limitedOnEPSL(ele.power.getStringValue(MCOptions.MCPrecision.DISPLAY), 64) + "] = [" + ele.power.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]");
                }
            }

            return MCPolynomOperationError.NO_ERROR;
        }

		/// <summary>
		/// Adds two polynomials in the same variable: starts from a copy of A, merges each element
		/// of B by power string or appends it, then runs postPrepare and rebuilds str. Returns
		/// DIFFERENT_VARIABLES without touching either input when the variable names differ.
		/// </summary>
		public static MCPolynomOperationError polynomAddition(
			MCExpressionPlausibility mcExpr,
			MCPolynom mcPolyA,
			MCPolynom mcPolyB,
			out MCPolynom resultPoly)
		{
			resultPoly = null;

			if (String.Compare(mcPolyA.t, mcPolyB.t) != 0)
			{
				return MCPolynomOperationError.DIFFERENT_VARIABLES;
			}

			resultPoly = mcPolyA.getCopy();

			foreach (MCPolynomialElement bElement in mcPolyB.elements)
			{                
				// Matches by the power string through isOfPower, so equal powers are combined into
				// one coefficient sum; the numeric values are recomputed by postPrepare.
				MCPolynomialElement resultElement = resultPoly.elements.Find(x => x.isOfPower(bElement.power.str_value));

				if (resultElement == null)
				{
					resultPoly.elements.Add(new MCPolynomialElement(mcExpr, bElement.coeffStr, bElement.power.str_value));
				}
				else
				{
					MCExpression.doOperation(
						out resultElement.coefficient.str_value,
						MCExpression.MCExprSymbolicOp.MCOP_PLUS,
						resultElement.coefficient.str_value,
						bElement.coeffStr);
				}
			}

			// Evaluates, sorts and removes terms that cancel, so x + (-x) ends as the single zero
			// term before str is rebuilt.
			resultPoly.postPrepare();
            resultPoly.str = resultPoly.reAssemble();

			return MCPolynomOperationError.NO_ERROR;
		}

        /// <summary>
        /// Subtracts B from A in the same way as polynomAddition, with each coefficient of B
        /// negated symbolically before it is merged.
        /// </summary>
        public static MCPolynomOperationError polynomSubtraction(
            MCExpressionPlausibility mcExpr,
            MCPolynom mcPolyA,
            MCPolynom mcPolyB,
            out MCPolynom resultPoly)
        {
            resultPoly = null;

            if (String.Compare(mcPolyA.t,mcPolyB.t) != 0)
            {
                return MCPolynomOperationError.DIFFERENT_VARIABLES;
            }

            resultPoly = mcPolyA.getCopy();

            foreach (MCPolynomialElement bElement in mcPolyB.elements)
            {
                string bValueR;

				// The negated coefficient string of B is used both for new elements and for
				// merging into existing ones.
				MCExpression.doOperation(
					out bValueR,
					MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, 
					bElement.coefficient.str_value,
					null);

				MCPolynomialElement resultElement = resultPoly.elements.Find(x => x.isOfPower(bElement.power.str_value));
                if (resultElement == null)
                {
                    resultPoly.elements.Add(new MCPolynomialElement(mcExpr, bValueR, bElement.power.str_value));
                }
                else
                {
                    MCExpression.doOperation(
                        out resultElement.coefficient.str_value,
                        MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                        resultElement.coefficient.str_value,
                        bValueR);
                }
            }

            resultPoly.postPrepare();
            resultPoly.str = resultPoly.reAssemble();

            return MCPolynomOperationError.NO_ERROR;
        }

        /// <summary>
        /// Multiplies two polynomials in the same variable by forming every pair of elements:
        /// coefficients multiply and powers add, symbolically. Products with matching power strings
        /// are summed, and postPrepare sorts and removes cancelled terms. For (x+1)(x-1) the two
        /// power-1 products x*(-1) and 1*x merge to a zero coefficient and drop out, leaving x^2-1.
        /// </summary>
        public static MCPolynomOperationError polynomMultiplication(
            MCExpressionPlausibility mcExpr,
            MCPolynom mcPolyA, 
            MCPolynom mcPolyB,
            out MCPolynom resultPoly)
        {
            resultPoly = null;

            if (String.Compare(mcPolyA.t, mcPolyB.t) != 0)
            {
                return MCPolynomOperationError.DIFFERENT_VARIABLES;
            }

            // The result gets A's variable but an empty str; str is filled from the elements once
            // the product is complete.
            resultPoly = new MCPolynom(mcExpr, string.Empty, mcPolyA.t);

            foreach (MCPolynomialElement aElement in mcPolyA.elements)
            {
                foreach (MCPolynomialElement bElement in mcPolyB.elements)
                {
                    string resultCoeffR, powerR;

                    MCExpression.doOperation(
                        out resultCoeffR,
                        MCExpression.MCExprSymbolicOp.MCOP_MUL,
                        aElement.coefficient.str_value,
                        bElement.coefficient.str_value);

                    MCExpression.doOperation(
                        out powerR,
                        MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                        aElement.power.str_value,
                        bElement.power.str_value);

                    // Merging happens while the products are being formed, so a power string may
                    // be met several times; isOfPower has to recognise the sums of power strings
                    // as equal.
                    MCPolynomialElement resultElement = resultPoly.elements.Find(x => x.isOfPower(powerR));

                    if (resultElement == null)
                    {
                        resultPoly.elements.Add(new MCPolynomialElement(mcExpr, resultCoeffR, powerR));
                    }
                    else
                    {
                        MCExpression.doOperation(
                            out resultElement.coefficient.str_value,
                            MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                            resultElement.coefficient.str_value,
                            resultCoeffR);
                    }
                }
            }

            // The inputs are not changed, so a caller may pass one of them again as the out
            // target, as raiseToPower and getCoefficient do.
            resultPoly.postPrepare();
            resultPoly.str = resultPoly.reAssemble();

            return MCPolynomOperationError.NO_ERROR;
        }

		/// <summary>
		/// Divides each numerator element by a single element c*t^k: coefficients are divided and k
		/// is subtracted from each power, both symbolically. (4x^3+2x)/(2x) gives 2*t^2 and 1*t^0,
		/// with the arithmetic left as strings. Throws when an input is missing.
		/// </summary>
		static MCPolynom divideByElement(MCExpressionPlausibility mcExpr, MCPolynom mcPolyNum, MCPolynomialElement denEle)
		{
			if (mcPolyNum?.elements == null || denEle == null)
			{
				throw new Exception(
					"Interner Datenfehler - unerlaubter Fall aufgetreten!:\r\n" +
					"Bei der Polynomdivision tritt nichtinitialisiertes Element auf!:\r\n" +
					(mcPolyNum == null ? "Numerator: null\r\n" : mcPolyNum?.elements == null ? "Numerator (elements: null): " + MCExpression.limitedOnEPSL(mcPolyNum.str, 64) + "\r\n" : String.Empty) +
					(denEle == null ? "Denominator (elements: null)\r\n" : String.Empty));
			}

			MCPolynom resultPoly = new MCPolynom(mcExpr, string.Empty, mcPolyNum.t);

			// Division wird auch hier ohne Sortierung vorgenommen
			foreach (MCPolynomialElement ele in mcPolyNum.elements)
			{
				string cR, pR;

				// Negative powers may result, such as (1/x) from 1 divided by x; this routine does
				// not check for them.
				MCExpression.doOperation(out cR, MCExpression.MCExprSymbolicOp.MCOP_DIV, ele.coefficient.str_value, denEle.coefficient.str_value);
				MCExpression.doOperation(out pR, MCExpression.MCExprSymbolicOp.MCOP_MINUS, ele.power.str_value, denEle.power.str_value);

				resultPoly.elements.Add(new MCPolynomialElement(mcExpr, cR, pR));
			}

			return resultPoly;
		}

        /// <summary>
        /// Long division of numerator by denominator on dense double arrays, giving the quotient,
        /// the remainder numerator and the denominator. Works on copies, so the inputs stay
        /// unchanged; both must be real polynomials with real, whole, non-negative powers.
        /// </summary>
        public static MCPolynomOperationError polynomDivision(
            MCExpressionPlausibility mcExpr,
            MCPolynom mcPolyNum, 
            MCPolynom mcPolyDen,
            out MCPolynom resultPoly, out MCPolynom resultRestNumPoly, out MCPolynom resultRestDenPoly)
        {
            resultPoly = null;
            resultRestNumPoly = null;
            resultRestDenPoly = null;

            // Copies are made first because the denominator copy is returned as resultRestDenPoly
            // and is re-prepared below.
            mcPolyNum = mcPolyNum?.getCopy();
            mcPolyDen = mcPolyDen?.getCopy();

            if (mcPolyNum?.elements == null || mcPolyDen?.elements == null)
            {
                throw new Exception(
                    "Interner Datenfehler - unerlaubter Fall aufgetreten!:\r\n" +
                    "Bei der Polynomdivision tritt nichtinitialisiertes Element auf!:\r\n" +
                    (mcPolyNum == null ? "Numerator: null\r\n" : mcPolyNum?.elements == null ? "Numerator (elements: null): " + MCExpression.limitedOnEPSL(mcPolyNum.str, 64) + "\r\n" : String.Empty) +
                    (mcPolyDen == null ? "Denominator: null\r\n" : mcPolyDen?.elements == null ? "Denominator (elements: null): " + MCExpression.limitedOnEPSL(mcPolyDen.str, 64) + "\r\n" : String.Empty));
            }

            if (string.Compare(mcPolyNum.t, mcPolyDen.t) != 0)
            {
                return MCPolynomOperationError.DIFFERENT_VARIABLES;
            }

            if (mcPolyNum.hasComplexPowers || mcPolyDen.hasComplexPowers)
            {
                return MCPolynomOperationError.HAS_COMPLEX_POWERS;
            }

            if (mcPolyNum.hasComplexCoefficients || mcPolyDen.hasComplexCoefficients)
            {
                return MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS;
            }

            if (!mcPolyNum.hasGanzZahlPowers() || !mcPolyDen.hasGanzZahlPowers())
            {
                return MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS;
            }

            MCOptions mcOpt = MCOptions.getMainOptionElement();


            // For the numerator x^2-1 and the denominator x-1 the arrays are aN = [1, 0, -1] and
            // aD = [1, -1].
            MCPolynomOperationError mcPoER = mcPolyNum.getDoubleArrayOfPolynom(out double[] aN);
            if (mcPoER != MCPolynomOperationError.NO_ERROR)
            {
                return mcPoER;
            }

            mcPoER = mcPolyDen.getDoubleArrayOfPolynom(out double[] aD);
            if (mcPoER != MCPolynomOperationError.NO_ERROR)
            {
                return mcPoER;
            }
            
            // Builds the quotient elements directly from the division step; coefficients that stay
            // 0 are skipped.
            resultPoly = new MCPolynom(mcExpr, string.Empty, mcPolyNum.t);
            int iu=0;
	        // Each pass removes the leading entry aN[iu]; there are aN.Length-aD.Length+1 quotient
	        // positions. With the arrays above: iu = 0 gives quotient 1, aN becomes [0, 1, -1]; iu
	        // = 1 gives quotient 1, aN becomes [0, 0, 0]; so the quotient is x+1 and the remainder
	        // zero.
	        for (; iu < aN.Length - aD.Length + 1; iu++) 
            {
		        if (aN[iu] != 0.0) 
                {
			        // Dividing by aD[0], the leading coefficient of the denominator, which is
			        // non-zero because the array length comes from the highest non-zero term.
			        double dQuot =  aN[iu] / aD[0];		        
        	        for (int i1 = 0; i1 < aD.Length; i1++) 
                    {
        				aN[i1 + iu] -= aD[i1] * dQuot;
			        }

                    // The quotient power counts down from the degree difference: for the example,
                    // iu = 0 gives power 3-2-0 = 1 and iu = 1 gives power 0.
                    resultPoly.elements.Add(new MCPolynomialElement
                        (mcExpr, new MCScalar(dQuot), new MCScalar((double)(aN.Length - aD.Length - iu))));
                }
	        }
	        
            resultRestNumPoly = new MCPolynom(mcExpr, string.Empty, mcPolyNum.t);
	        // The loop continues where the quotient loop stopped; the remaining entries of aN are
	        // the remainder, with powers below the denominator's degree.
	        for (; iu < aN.Length; iu++) 
            {
                if (aN[iu] != 0.0)
                {
                    resultRestNumPoly.elements.Add(new MCPolynomialElement
                        (mcExpr, new MCScalar(aN[iu]), new MCScalar((double)(aN.Length - iu - 1))));
                }
            }

            // The denominator of the remaining fraction is the prepared copy of the input
            // denominator.
            resultRestDenPoly = mcPolyDen;

            // Each result is cleaned in the same order: tolerance snapping on the doubles,
            // rewriting strings from numbers, then the string-based postPrepare and the rebuild of
            // str. An empty remainder turns into the zero term here.
            resultPoly.alterAllValuesWithTolerance(mcOpt);
            resultPoly.createStrValuesFromNumericValues();
            resultPoly.postPrepare();
            resultPoly.str = resultPoly.reAssemble();

            resultRestNumPoly.alterAllValuesWithTolerance(mcOpt);
            resultRestNumPoly.createStrValuesFromNumericValues();
            resultRestNumPoly.postPrepare();
            resultRestNumPoly.str = resultRestNumPoly.reAssemble();

            resultRestDenPoly.alterAllValuesWithTolerance(mcOpt);
            resultRestDenPoly.createStrValuesFromNumericValues();
            resultRestDenPoly.postPrepare();
            resultRestDenPoly.str = resultRestDenPoly.reAssemble();

            return MCPolynomOperationError.NO_ERROR;
        }

        /// <summary>
        /// Divides the numerator Px by the denominator Qx in variable tx and writes the result into
        /// the parameter object: the quotient as leadingPolynom, the remainder as one fraction in
        /// resultFractionList, and resultStr as quotient plus remainder over denominator.
        /// </summary>
        public static MCPolynomOperationError polynomDivision(MCExpressionPlausibility mcExpr, MCPbzParameters mcPbzParaOrg)
        {
            // Both parts are analysed with sorting, because polynomDivision needs evaluated,
            // sorted elements.
            MCPolynom mcPolyN = new MCPolynom(mcExpr, mcPbzParaOrg.Px, mcPbzParaOrg.tx);
            if (!mcPolyN.isPolynom(true))
            {
                return MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR;
            }

            MCPolynom mcPolyD = new MCPolynom(mcExpr, mcPbzParaOrg.Qx, mcPbzParaOrg.tx);
            if (!mcPolyD.isPolynom(true))
            {
                return MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR;
            }

            MCPolynomOperationError mcPoER = polynomDivision(mcExpr, mcPolyN, mcPolyD, out MCPolynom leadingPoly, out MCPolynom restNpoly, out MCPolynom restDpoly);
            if (mcPoER != MCPolynomOperationError.NO_ERROR)
            {
                return mcPoER;
            }

            mcPbzParaOrg.leadingPolynom = leadingPoly;

            MCExpressionPlausibility.MCPlbSumOperand spN = new MCExpressionPlausibility.MCPlbSumOperand();

            spN.numerator = restNpoly.str;
            spN.denominator = restDpoly.str;
            mcPbzParaOrg.resultFractionList.Add(spN);

            // resultStr is first set to the fraction and then overwritten with the quotient plus
            // that fraction.
            MCExpression.doOperation(out mcPbzParaOrg.resultStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, spN.numerator, spN.denominator);

            MCExpression.doOperation(out mcPbzParaOrg.resultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, leadingPoly.str, mcPbzParaOrg.resultStr);

            return MCPolynomOperationError.NO_ERROR;
        }

	    /// <summary>
	    /// Splits Px/Qx into a polynomial part and fractions whose denominators come from the zeros
	    /// of Qx. It finds the zeros, groups repeated ones, introduces one unknown per real zero
	    /// and two per conjugate complex pair, expands the products that appear after multiplying
	    /// by the denominator, compares coefficients with the remainder numerator and solves the
	    /// resulting linear system. Results go into mcPbzParaOrg; a non-NO_ERROR code names the
	    /// step that failed.
	    /// </summary>
	    public static MCPolynomOperationError partialFractioning(MCExpressionPlausibility mcExprOrg, MCPbzParameters mcPbzParaOrg)
        {
			MCOptions mcOpt = MCOptions.getMainOptionElement();


			MCPolynom.MCZeroDetectionParameters mczdp = new MCPolynom.MCZeroDetectionParameters();
            
            List<MCScalar> solutions = new List<MCScalar>();

            // The unknowns are registered as symbols on newSP, a separate context filled through
            // copyLightTo, instead of on mcExprOrg.
            MCExpressionPlausibility newSP = new MCExpressionPlausibility(MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            mcExprOrg.copyLightTo(newSP);

            // Both parts are analysed with sorting, so the checks below read numeric, ordered
            // data.
            MCPolynom mcPN = new MCPolynom(newSP, mcPbzParaOrg.Px, mcPbzParaOrg.tx);
            
            if (!mcPN.isPolynom(true))
            {
                return MCPolynomOperationError.NO_POLYNOM_IN_NUMERATOR;
            }

            MCPolynom mcPD = new MCPolynom(newSP, mcPbzParaOrg.Qx, mcPbzParaOrg.tx);
            
            if (!mcPD.isPolynom(true))
            {
                return MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR;
            }
            
            if (String.Compare(mcPN.t, mcPD.t) != 0)
            {
                return MCPolynomOperationError.DIFFERENT_VARIABLES;
            }

            if (mcPN.hasComplexPowers || mcPD.hasComplexPowers)
            {
                return MCPolynomOperationError.HAS_COMPLEX_POWERS;
            }

            if (mcPN.hasComplexCoefficients || mcPD.hasComplexCoefficients)
            {
                return MCPolynomOperationError.HAS_COMPLEX_COEFFICIENTS;
            }

            if (!mcPN.hasGanzZahlPowers() || !mcPD.hasGanzZahlPowers())
            {
                return MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS;
            }
            
            // With descending order the last element has the lowest power; a negative power there
            // rules out the division and the array conversion.
            if (mcPN.elements.Last().power.d_value < 0.0 || mcPD.elements.Last().power.d_value < 0.0)
            {
                return MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT;
            }

            // spezielle zusätzliche Sonderfälle für um (x-pfaktor)^gradfaktor gekürzte Terme
            MCExpressionPlausibility.MCPlausibilityTerm spD = newSP.getTermTypeData(mcPbzParaOrg.Qx);

			// A denominator that is a single power function such as (x-2)^3 is wrapped into a
			// product with one factor, so that the product branch below handles its multiplicity.
			if (spD.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FUNCTION
                &&
                ((MCExpressionPlausibility.MCPlausibilityTermFunction)spD).fct.isPowerFunction())
            {
                MCExpressionPlausibility.MCPlbSumDetailOperand prod = new MCExpressionPlausibility.MCPlbSumDetailOperand();
                prod.numerator = ((MCExpressionPlausibility.MCPlausibilityTermFunction)spD).fct.name + ((MCExpressionPlausibility.MCPlausibilityTermFunction)spD).arg;
                prod.productOrFractionList = new List<MCExpressionPlausibility.MCPlbSumOperand>() {
                    new MCExpressionPlausibility.MCPlbSumOperand(prod.numerator, string.Empty)};
                
                spD = new MCExpressionPlausibility.MCPlausibilityTermProduct(newSP, prod, prod.productOrFractionList);
            }

            // For a factored denominator each factor gives its zeros separately, with the factor's
            // exponent d as multiplicity; this keeps exact repeated zeros that a search on the
            // expanded polynomial could spread apart.
            if (spD.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.PRODUCT)
            {
                double d;

                foreach (MCExpressionPlausibility.MCPlbSumOperand pdElement in ((MCExpressionPlausibility.MCPlausibilityTermProduct)spD).productOrFractionList)
                {
                    if (pdElement.hasDenominator())
                    {
                        throw new Exception(
                            "Unerwarteter Nenner [" + pdElement.getOperand() + "] in Produkt aufgetreten!");
                    }

                    // Splits the factor into base pdSE and exponent pdSExp; only a real, whole,
                    // non-negative exponent is accepted as multiplicity.
                    newSP.isSinglePowerFunction(pdElement.numerator, out string pdSE, out string pdSExp, true);

                    MCSymTab mcSt = new MCExpressionEval(newSP).eval(pdSExp, 0);
                    if (mcSt.isRealScalar())
                    {
                        if (!MCScalar.isGanzZahl(mcSt.mcScalar.d_value))
                        {
                            return MCPolynomOperationError.HAS_NOT_GANZZAHL_POWERS;
                        }

                        if (mcSt.mcScalar.d_value < 0.0)
                        {
                            return MCPolynomOperationError.HAS_NEGATIVE_POWER_ELEMENT;
                        }
                        else
                        {
                            d = mcSt.mcScalar.d_value;
                        }
                    }
                    else
                    {
                        throw new Exception(
                            "Exponent von Ausdruck [" + MCExpression.limitedOnEPSL(pdElement.numerator, 64) + "] kann nicht bestimmt werden!\r\n" +
                            "Ist entweder kein Skalar oder keine reelle Zahl.\r\n" +
                            "exponent = [" + MCExpression.limitedOnEPSL(pdSExp, 64) + "]");
                    }

                    // The base must be a polynomial in tx; its zeros are the zeros of this factor.
                    MCPolynom mcPolyFactor = new MCPolynom(newSP, pdSE, mcPbzParaOrg.tx);

                    if (!mcPolyFactor.isPolynom(true))
                    {
                        return MCPolynomOperationError.NO_POLYNOM_IN_DENOMINATOR_CASE2;
                    }

                    // A constant factor, one element of power 0, has no zeros and is skipped.
                    if (mcPolyFactor.elements.Count != 1 || mcPolyFactor.elements[0].power.d_value != 0.0)
                    {
                        MCPolynomZeroDetectionError mcPEr = mcPolyFactor.getNullstellen(out List<MCScalar> solLoc, mczdp);
                        if (mcPEr != MCPolynomZeroDetectionError.NO_ERROR)
                        {
                            return MCPolynomOperationError.ERROR_IN_ZERODETECTION;
                        }

                        // Zeros of bases of degree 3 or more come from the numeric search and are
                        // snapped with the tolerance; zeros of degree 1 and 2 come from the
                        // symbolic solution and are left as they are.
                        if (mcPolyFactor.elements[0].power.d_value > 2)
                        {
                            // bei Potenztermen bis zum Grad 2 sollen ehrliche Lösungen erhalten bleiben
                            foreach (MCScalar ptl in solLoc)
                            {
                                ptl.alterGanzzahlWithTolerance(Const_Delta_MinPositionPrecision_ForPbz);
                            }
                        }

                        // Each zero is added d times, so a factor (x-1)^2 puts the zero 1 into the
                        // list twice.
                        foreach (MCScalar ptl in solLoc)
                        {
                            for (int j = 0; j < d; j++)
                            {
                                solutions.Add(ptl);
                            }
                        }
                    }
                }
            }

            // Divides first so that the fraction part only has to represent a remainder whose
            // degree is below that of the denominator.
            MCPolynomOperationError mcPoER = polynomDivision(newSP, mcPN, mcPD, out MCPolynom mcPol1, out MCPolynom mcPolN, out MCPolynom mcPolD);
            if (mcPoER != MCPolynomOperationError.NO_ERROR)
            {
                return mcPoER;
            }

            // The denominators built from the zeros, t-p and t^2-2Re(p)*t+|p|^2, have leading
            // coefficient 1; dividing denominator and remainder numerator by the leading
            // coefficient of Q gives the same fraction with a denominator that matches their
            // product. For 2x^2-2, the denominator becomes x^2-1 and the remainder numerator is
            // halved.
            if (mcPolD.elements[0].coefficient.isReal() && mcPolD.elements[0].coefficient.d_value != 1.0)
            {
                string coeff = mcPolD.elements[0].coefficient.getStringValue(MCOptions.MCPrecision.HIGH);
                foreach (MCPolynomialElement ele in mcPolD.elements)
                {
                    MCExpression.doOperation(
                        out ele.coefficient.str_value,
                        MCExpression.MCExprSymbolicOp.MCOP_DIV,
                        ele.coefficient.str_value,
                        coeff);
                }

                mcPolD.checkCoefficentsPlausibility();
                mcPolD.evalCoefficients();

                foreach (MCPolynomialElement ele in mcPolN.elements)
                {
                    MCExpression.doOperation(
                        out ele.coefficient.str_value,
                        MCExpression.MCExprSymbolicOp.MCOP_DIV,
                        ele.coefficient.str_value,
                        coeff);
                }

                mcPolN.checkCoefficentsPlausibility();
                mcPolN.evalCoefficients();
            }

            // A denominator that was not a product gets its zeros from the normalised, expanded
            // polynomial, with the same snapping tolerance for all degrees.
            if (spD.getTermType() != MCExpressionPlausibility.MCPlausibilityTermType.PRODUCT)
            {
                MCPolynomZeroDetectionError mcPEr = mcPolD.getNullstellen(out solutions, mczdp);
                if (mcPEr != MCPolynomZeroDetectionError.NO_ERROR)
                {
                    return MCPolynomOperationError.ERROR_IN_ZERODETECTION;
                }

                foreach (MCScalar ptl in solutions)
                {
                    ptl.alterGanzzahlWithTolerance(Const_Delta_MinPositionPrecision_ForPbz);
                }
            }

            // pbz-Werte entsprechend der Lösungen aufbauen
            List<MCPolynom.MCPbzElement> mcPbzl = new List<MCPolynom.MCPbzElement>();

            // Builds one entry per zero. A zero met again within the precision becomes a further
            // entry of the same group, with the next higher grade and the first entry's p and
            // denominator base.
            foreach(MCScalar sx in solutions)
            {
                // Of a conjugate pair only the member with non-positive imaginary part is kept;
                // one quadratic denominator covers both members.
                if (sx.isComplex() && MCScalar.Im(sx) > 0.0)
                {
                    // hier wird der Zweig symmetrisch zur x-Achse übergangen
                    continue;
                }

                MCPolynom.MCPbzElement pbz = new MCPolynom.MCPbzElement();

                pbz.p = sx;

                int pbzl = 0;
                foreach (MCPolynom.MCPbzElement mpbz in mcPbzl)
                {
                    // Earlier entries for which deltaPrecision returns false are counted as the
                    // same zero; the first match supplies p and denBaseStr, so all entries of a
                    // group share the same p.
                    if (!MCVarious.deltaPrecision(mpbz.p, sx, Const_Delta_MinPositionPrecision_ForPbz))
                    {
                        if (pbzl++ == 0)
                        {
                            pbz.p = mpbz.p;
                            pbz.denBaseStr = mpbz.denBaseStr;
                        }
                    }
                }
                // grade is the position within the group: for zeros 1, 1, -2 the entries get
                // grades 1, 2, 1.
                pbz.grade = pbzl + 1;

                if (pbzl == 0)
                {
                    // A new complex zero p gives the real quadratic base t^2-2Re(p)*t+|p|^2, which
                    // has p and its conjugate as zeros. For p = 1-2i: -2Re(p) = -2 and |p|^2 = 1+4
                    // = 5, so the base is t^2+(-2)*t+5.
                    if (pbz.p.isComplex())
                    {
                        MCScalar mcXQ = new MCScalar(-2.0 * MCScalar.Re(pbz.p));
                        MCScalar mcYQ = new MCScalar(MCExpression.mcSqr(MCScalar.Re(pbz.p)) + MCExpression.mcSqr(MCScalar.Im(pbz.p)));

                        mcXQ.alterGanzzahlWithTolerance(Const_Delta_MinPositionPrecision_ForPbz);
                        mcYQ.alterGanzzahlWithTolerance(Const_Delta_MinPositionPrecision_ForPbz);

                        string nullCoeffS = mcXQ.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                        string absNullCoeffS = mcYQ.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);

                        string str;
                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, mcPbzParaOrg.tx, null);

                        string strN;
                        MCExpression.doOperation(out strN, MCExpression.MCExprSymbolicOp.MCOP_MUL, nullCoeffS, mcPbzParaOrg.tx);
                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_PLUS, str, strN);

                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_PLUS, str, absNullCoeffS);

                        pbz.denBaseStr = str;
                    }
                    else
                    {
                        // A new real zero p gives the linear base t-p; for p = 2 the base is t-2.
                        string nullCoeffS = MCExpression.getValueString(pbz.p.d_value, mcOpt.getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));

                        string str;
                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_MINUS, mcPbzParaOrg.tx, nullCoeffS);
                        pbz.denBaseStr = str;
                    }
                }

                mcPbzl.Add(pbz);
            }

            // maxGrade is the multiplicity of the group: every entry sharing this entry's p is
            // counted, so both entries of the double zero 1 get maxGrade 2.
            foreach (MCPolynom.MCPbzElement pbz in mcPbzl)
            {
                int cnt = mcPbzl.Count(x => x.p == pbz.p);
                pbz.maxGrade = cnt;
            }

            List<string> ABnames = new List<string>();

            // pI lets getFreeInternalSymbolName continue past the names already used; toggle
            // counts the unknowns, one per real entry and two per complex entry.
            int pI = 0;
            int toggle = 0;
            foreach (MCPolynom.MCPbzElement pbz in mcPbzl)
            {
                string part;
                // A complex entry gets the numerator A*t+B, since its denominator is quadratic; a
                // real entry gets a constant numerator A. The names are recorded in ABnames in the
                // order the matrix columns use.
                if (pbz.p.isComplex())
                {
                    MCScalar aScalar = new MCScalar(newSP.getFreeInternalSymbolName(ref pI), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    MCScalar bScalar = new MCScalar(newSP.getFreeInternalSymbolName(ref pI), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);

                    ABnames.Add(aScalar.name);
                    ABnames.Add(bScalar.name);

                    part = aScalar.name + "*" + mcPbzParaOrg.tx + "+" + bScalar.name;

                    newSP.addToSymbolList(aScalar, true);
                    newSP.addToSymbolList(bScalar, true);
                    toggle += 2;
                }
                else
                {
                    MCScalar aScalar = new MCScalar(newSP.getFreeInternalSymbolName(ref pI), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);

                    ABnames.Add(aScalar.name);
                    part = aScalar.name;

                    newSP.addToSymbolList(aScalar, true);
                    toggle++;
                }
                
                // The numerator part is analysed as a polynomial in tx, in which the unknown names
                // act as constants.
                MCPolynom mcPolP = new MCPolynom(newSP, part, mcPbzParaOrg.tx);
                if (!mcPolP.isPolynom(true))
                {
                    return MCPolynomOperationError.ERROR_IN_CONSTRUCTION_PART_POLY;
                }

                // The denominator base of this entry, parsed so that it can be multiplied into the
                // numerator part.
                MCPolynom mcPolDen = new MCPolynom(newSP, pbz.denBaseStr, mcPbzParaOrg.tx);
                if (!mcPolDen.isPolynom(true))
                {
                    return MCPolynomOperationError.ERROR_IN_CONSTRUCTION_DENBASE_POLY;
                }

                // Multiplying the whole equation by the denominator leaves this entry's numerator
                // times the missing powers of its own base: maxGrade-grade factors.
                for (int c = pbz.grade; c < pbz.maxGrade; c++)
                {
                    polynomMultiplication(newSP, mcPolP, mcPolDen, out mcPolP);
                }

                // It is also multiplied by the full power of every other group; grade 1 marks a
                // group's first entry, so each other group is multiplied in once with its
                // multiplicity. For zeros 1, 1, -2 the entries become A1*(t-1)*(t+2), A2*(t+2) and
                // A3*(t-1)^2.
                for (int ll = 0; ll < mcPbzl.Count; ll++)
                {
                    if (mcPbzl[ll].p != pbz.p && mcPbzl[ll].grade == 1)
                    {
                        MCPolynom mcPolDenX = new MCPolynom(newSP, mcPbzl[ll].denBaseStr, mcPbzParaOrg.tx);
                        if (!mcPolDenX.isPolynom(true))
                        {
                            return MCPolynomOperationError.ERROR_IN_CONSTRUCTION_RAISEDBASE_POLY;
                        }

                        for (int c = 0; c < mcPbzl[ll].maxGrade; c++)
                        {
                            polynomMultiplication(newSP, mcPolP, mcPolDenX, out mcPolP);
                        }
                    }
                }

                pbz.numPoly = mcPolP;
            }

            // Konstruktion der rechten Seite
            string rightString = "0";
            foreach (MCPolynom.MCPbzElement pbz in mcPbzl)
            {
                MCExpression.doOperation(out rightString, MCExpression.MCExprSymbolicOp.MCOP_PLUS, rightString, pbz.numPoly.reAssemble());
            }

            // Evaluation uses newSP, where the unknowns are registered as symbols.
            MCExpressionEval rightEval = new MCExpressionEval(newSP);

            // The sum of all expanded numerator parts, as a polynomial in tx whose coefficients
            // are linear expressions in the unknowns.
            MCPolynom mcPolRight = new MCPolynom(rightEval, rightString, mcPbzParaOrg.tx);
            if (!mcPolRight.isPolynom(true))
            {
                return MCPolynomOperationError.ERROR_IN_CONSTRUCTION_RIGHTSIDE_POLY;
            }

            // The degree of the sum plus one must equal the number of unknowns; otherwise the
            // coefficient comparison would give a non-square system. For zeros 1, 1, -2 there are
            // 3 unknowns and the sum has degree 2.
            if ((mcPolRight.elements[0].power.d_value) + 1 != toggle)
            {
                return MCPolynomOperationError.NR_OF_COEFFICIENTS_ERROR;
            }

            // Square system: row i compares the coefficients of power toggle-1-i, column j belongs
            // to unknown ABnames[j], and the right side holds the remainder numerator's
            // coefficients.
            MCMat mcLeftMat = new MCMat(string.Empty, toggle, toggle, false);
            MCMat.emptyFill(mcLeftMat);

            MCMat mcRightMat = new MCMat(string.Empty, toggle, 1, false);
            MCMat.emptyFill(mcRightMat);

            // Powers absent on either side leave their entries at the values set by emptyFill.
            for(int i=0;i<mcLeftMat.rows;i++)
            {
                double power = toggle - i - 1;

                MCPolynomialElement mcPoElement = mcPolRight.elements.Find(x => x.isOfPower(power));

                if (mcPoElement != null)
                {
                    for (int j = 0; j < mcLeftMat.columns; j++)
                    {
                        // The coefficient of this power is analysed as a polynomial in unknown j;
                        // its power-1 element is the factor of that unknown, because the expansion
                        // is linear in each unknown.
                        MCPolynom mcPolJ = new MCPolynom(rightEval, mcPoElement.coefficient.str_value, ABnames[j]);

                        // More than two terms, or a degree above 1 in the unknown, means the
                        // coefficient is not linear and the comparison fails.
                        if (!mcPolJ.isPolynom(true) || mcPolJ.elements.Count > 2 || mcPolJ.elements[0].power.d_value > 1)
                        {
                            return MCPolynomOperationError.COEFFICIENT_COMPARISON_ERROR;
                        }

                        // After sorting, a linear coefficient has its power-1 term first; when the
                        // first element has a lower power, unknown j does not occur and the entry
                        // stays as filled.
                        if (mcPolJ.elements[0].isOfPower(1))
                        {
                            mcLeftMat.m[i, j] = mcPolJ.elements[0].coefficient;
                        }
                    }
                }

                // The right side comes from the remainder numerator of the division, whose degree
                // is below the number of unknowns.
                MCPolynomialElement mcPoPaEle = mcPolN.elements.Find(x => x.isOfPower(power));
                
                if (mcPoPaEle != null)
                {
                    mcRightMat.m[i, 0] = mcPoPaEle.coefficient;
                }
            }

            MCMat solvMat = new MCMat(string.Empty, toggle, 1, false);
            MCMat.emptyFill(solvMat);

            // Solves the system for the unknowns; the solution vector keeps the order of ABnames.
            if (MCMat.solve(mcLeftMat, solvMat, mcRightMat, MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP, 1e-15, null,
                20, 1.0, 1.0) != MCMat.MCMatError.NOERROR)
            {
                return MCPolynomOperationError.ERROR_SOLVING_MATRIXEQUATION;
            }

            // The solution entries are consumed in the order of the entries: two for a complex
            // entry, one for a real entry, matching how the unknowns were created.
            mcPbzParaOrg.resultStr = "0";
            int k = 0;
            foreach (MCPolynom.MCPbzElement pbz in mcPbzl)
            {
                string nominator;
                // A complex entry's numerator is A*t+B, built from the next two solution values.
                if (pbz.p.isComplex())
                {
                    string strA;
                    MCExpression.doOperation(out strA, MCExpression.MCExprSymbolicOp.MCOP_MUL, solvMat.m[k, 0].getValueAsReadableString(MCOptions.MCPrecision.HIGH, false), 
                        mcPbzParaOrg.tx);

                    MCExpression.doOperation(out nominator, MCExpression.MCExprSymbolicOp.MCOP_PLUS, strA, 
                        solvMat.m[k+1, 0].getValueAsReadableString(MCOptions.MCPrecision.HIGH, false));
                    
                    k += 2;
                }
                else
                {
                    nominator = solvMat.m[k, 0].getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                    k++;
                }

                MCExpressionPlausibility.MCPlbSumOperand spf = new MCExpressionPlausibility.MCPlbSumOperand();
                spf.numerator = nominator;
                // The denominator is the entry's base raised to its grade, so the double zero 1
                // gives the terms over (t-1) and (t-1)^2.
                spf.denominator = MCExpression.getPowerFunctionString(pbz.denBaseStr, (double)pbz.grade, 0.0001);
                
                mcPbzParaOrg.resultFractionList.Add(spf);
            
                string eqTest;
                MCExpression.doOperation(out eqTest, MCExpression.MCExprSymbolicOp.MCOP_DIV, spf.numerator, spf.denominator);
                MCExpression.doOperation(out mcPbzParaOrg.resultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcPbzParaOrg.resultStr, eqTest);
            }

            // The quotient of the division is placed in front of the sum of the fractions.
            mcPbzParaOrg.leadingPolynom = mcPol1;
            MCExpression.doOperation(out mcPbzParaOrg.resultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcPbzParaOrg.leadingPolynom.reAssemble(), mcPbzParaOrg.resultStr);
        
            // Each group contributes its zero once per entry; complex zeros also add their
            // conjugate, so both zeros of the quadratic base are listed, and the list is then
            // sorted.
            mcPbzParaOrg.denZeroSolutions = new List<MCScalar>();

            foreach (MCPolynom.MCPbzElement pbz in mcPbzl)
            {
                mcPbzParaOrg.denZeroSolutions.Add(pbz.p.getCopy());
                if (pbz.p.isComplex())
                {
                    mcPbzParaOrg.denZeroSolutions.Add(MCScalar.conjugate(pbz.p));
                }
            }
            MCPolynom.sortZeroSolutions(mcPbzParaOrg.denZeroSolutions);

            return MCPolynomOperationError.NO_ERROR;
        }

        /// <summary>
        /// Tries the symbolic solution first and returns its result whenever isNoError accepts it;
        /// otherwise the solutions are searched numerically. The numeric path repeatedly splits off
        /// quadratic factors with Bairstow steps and solves the last quadratic or linear factor
        /// directly.
        /// </summary>
        public MCPolynomZeroDetectionError getNullstellen(out List<MCScalar> solutions, MCZeroDetectionParameters param)
        {
            MCPolynomZeroDetectionError rc = this.getNullstellenSymbolic(out solutions, param.complexCoeffsPermittedForSymbolic);
            
            if (isNoError(rc))
            {
                return rc;
            }

            // Discards anything the failed symbolic attempt put into the list, such as the zero
            // roots added before it gave up.
            solutions = new List<MCScalar>();            

            // Danach weiter numerisch über Bairstow

            if (this.mcExpressionEval == null)
            {
                return MCPolynomZeroDetectionError.MCEXPRESSION_NULL_PTR;
            }

            if (!this.hasGanzZahlPowers())
            {
                return MCPolynomZeroDetectionError.HAS_NOT_GANZZAHL_POWERS;
            }

            if (this.elements.Last().power.d_value < 0.0)
            {
                return MCPolynomZeroDetectionError.HAS_NEGATIVE_POWER_ELEMENT;
            }

            // A single term c*t^k: a constant gives NO_SOLUTION when c is non-zero and
            // ANY_SOLUTION when it is zero; otherwise t = 0 is a root k times.
            if (this.elements.Count == 1)
            {
                if (this.elements[0].power.d_value == 0.0)
                {
                    if (this.elements[0].coefficient.d_value != 0.0)
                    {
                        return MCPolynomZeroDetectionError.NO_SOLUTION;
                    }
                    else
                    {
                        return MCPolynomZeroDetectionError.ANY_SOLUTION;
                    }
                }
                else
                {
                    for (int i = 0; i < this.elements[0].power.d_value; i++)
                    {
                        solutions.Add(new MCScalar(0.0));
                    }
                }

                return MCPolynomZeroDetectionError.NO_ERROR;
            }


            // The numeric search works on real doubles only.
            if (this.hasComplexCoefficients)
            {
                return MCPolynomZeroDetectionError.HAS_COMPLEX_COEFFICIENTS;
            }

            // a holds the coefficients highest power first, so trailing zeros belong to the lowest
            // powers.
            if (this.getDoubleArrayOfPolynom(out double[] a) != MCPolynomOperationError.NO_ERROR)
            {
                return MCPolynomZeroDetectionError.ERROR_IN_CONVERSION_TO_ARRAY;
            }


            // Each trailing zero entry is a factor t and gives a zero root; for x^4-x^2 the array
            // [1, 0, -1, 0, 0] gives two roots 0 and leaves [1, 0, -1].
            int count = 0;
            for (int i = a.Length - 1; i >= 0; i--)
            {
                if (a[i] != 0.0)
                {
                    break;
                }

                count++;
                solutions.Add(new MCScalar(0.0));
            }

            if (count > 0)
            {
                double[] b = a;
                a = new double[b.Length - count];
                for (int k = 0; k < a.Length; k++)
                {
                    a[k] = b[k];
                }
            }

            // Holds the two roots of each quadratic factor before they are added.
            MCScalar[] cB = new MCScalar[2];

            int tries = 0;

            // While the degree is above 2, a quadratic factor is split off and the array shrinks
            // by two; degree 2 or 1 is solved directly below.
            while (a.Length > 3)
            {
                // Random starting values for p and q, centred on zero; each retry after a failed
                // iteration starts from new values.
                double p = (MCVarious.rdm.NextDouble() - 0.5) * param.maxRandomRangeFor_dpdq;
                double q = (MCVarious.rdm.NextDouble() - 0.5) * param.maxRandomRangeFor_dpdq;

                double[] b = new double[a.Length];

                rc = this.doBairstowSteps(a, b, ref p, ref q, param);
                
                // A run that did not converge is repeated with new start values up to
                // maxTriedCalculations times; after that RESULT_NOT_EXACT_YET falls through and is
                // returned.
                if (rc == MCPolynomZeroDetectionError.RESULT_NOT_EXACT_YET)
                {
                    if (tries++ < param.maxTriedCalculations)
                    {
                        continue;
                    }
                }

                if (rc != MCPolynomZeroDetectionError.NO_ERROR)
                {
                    return rc;
                }

                // The split-off factor is t^2-p*t-q, whose roots are p/2 plus or minus the square
                // root of p^2/4+q.
                double pow = p * p / 4.0 + q;
                double bas = p / 2.0;

                // A discriminant close to zero is treated as zero, giving a double real root.
                if (Math.Abs(pow) <= param.complexZeroPrecision)
                {
                    pow = 0.0;
                }

                // When the real part is negligible against the discriminant, it is set to zero and
                // the roots are purely imaginary.
                if (Math.Abs(bas) <= param.tolerance * Math.Abs(pow))
                {
                    // ist die Basis mit der Genauigkeit von tolerance gegen pow vernachlässigbar, dann rein imaginäre Nullstelle
                    bas = 0.0;
                }

                // A negative discriminant gives a conjugate pair, the one with negative imaginary
                // part first.
                if (pow < 0.0)
                {
                    cB[0] = new MCScalar(new System.Numerics.Complex(bas, -1.0 * Math.Sqrt(-pow)));
                    cB[1] = new MCScalar(new System.Numerics.Complex(bas, +1.0 * Math.Sqrt(-pow)));
                }
                else
                {
                    cB[0] = new MCScalar(bas - Math.Sqrt(pow));
                    cB[1] = new MCScalar(bas + Math.Sqrt(pow));
                }

                solutions.Add(cB[0]);
                solutions.Add(cB[1]);

                // The first entries of b are the coefficients of the deflated polynomial; the last
                // two, the remainder, are dropped.
                a = new double[b.Length - 2];
                for (int k = 0; k < a.Length; k++)
                {
                    a[k] = b[k];
                }

                // Each new factor gets the full number of retries again.
                tries = 0;
            }

            // The remaining quadratic is normalised to t^2-p*t-q with p = -a[1]/a[0] and q =
            // -a[2]/a[0]. For t^2+2t+5: p = -2, q = -5, discriminant 1-5 = -4, roots -1-2i and
            // -1+2i.
            if (a.Length == 3)
            {
                double p = -a[1] / a[0];
                double q = -a[2] / a[0];

                double pow = p * p / 4.0 + q;
                double bas = p / 2.0;

                if (Math.Abs(pow) <= param.complexZeroPrecision)
                {
                    pow = 0.0;
                }

                if (Math.Abs(bas) <= param.tolerance * Math.Abs(pow))
                {
                    // ist die Basis mit der Genauigkeit von tolerance gegen pow vernachlässigbar, dann rein imaginäre Nullstelle
                    bas = 0.0;
                }

                if (pow < 0.0)
                {
                    cB[0] = new MCScalar(new System.Numerics.Complex(bas, -1.0 * Math.Sqrt(-pow)));
                    cB[1] = new MCScalar(new System.Numerics.Complex(bas, +1.0 * Math.Sqrt(-pow)));
                }
                else
                {
                    cB[0] = new MCScalar(bas - Math.Sqrt(pow));
                    cB[1] = new MCScalar(bas + Math.Sqrt(pow));
                }

                solutions.Add(cB[0]);
                solutions.Add(cB[1]);
            }
            else if (a.Length == 2)
            {
                // A remaining linear factor a[0]*t+a[1] has its root at -a[1]/a[0].
                solutions.Add(new MCScalar(-1.0 * a[1] / a[0]));
            }

            // Sorts all roots found, the zero roots included, into one ascending order.
            MCPolynom.sortZeroSolutions(solutions);

            return MCPolynomZeroDetectionError.NO_ERROR;
        }
        
        /// <summary>
        /// Iterates p and q until t^2-p*t-q divides the polynomial a within tolerance. b receives
        /// the quotient followed by the two remainder terms; p and q hold the factor found. Returns
        /// NO_ERROR on convergence and RESULT_NOT_EXACT_YET after maxSteps passes.
        /// </summary>
        MCPolynomZeroDetectionError doBairstowSteps(double[] a, double[] b, ref double p, ref double q, MCZeroDetectionParameters param)
        {
            if (a.Length != b.Length)
            {
                return MCPolynomZeroDetectionError.DIFFERENT_ARRAY_SIZE;
            }

            // Degree 2 or less needs no splitting; getNullstellen handles those lengths directly.
            if (a.Length <= 3)
            {
                return MCPolynomZeroDetectionError.ARRAY_SIZE_ERROR;
            }

            int iN = a.Length - 1;
            // c holds a second division of b by the same factor, which supplies the partial
            // derivatives used for the correction of p and q.
            double[] c = new double[a.Length - 1];

            for (int u = 0; u < param.maxSteps; u++)
            {
                // Division of a by t^2-p*t-q, highest coefficient first; b[iN-1] and b[iN] are the
                // remainder.
                b[0] = a[0];
                b[1] = a[1] + p * b[0];

                for (int i = 2; i < a.Length; i++)
                {
                    b[i] = a[i] + q * b[i - 2] + p * b[i - 1];
                }

                // Converged when the remainder is small relative to the last two coefficients of
                // a, so the test does not depend on the scale of the polynomial.
                if (Math.Abs(b[iN - 1]) + Math.Abs(b[iN]) <= param.tolerance * (Math.Abs(a[iN - 1]) + Math.Abs(a[iN])))
                {
                    return MCPolynomZeroDetectionError.NO_ERROR;
                }

                c[0] = b[0];
                c[1] = b[1] + p * c[0];

                for (int j = 2; j < c.Length; j++)
                {
                    c[j] = b[j] + q * c[j - 2] + p * c[j - 1];
                }

                // Determinant of the 2x2 linear system for the corrections; when it is exactly
                // zero the step cannot be solved and a random jump is taken.
                double denominator = c[iN - 2] * c[iN - 2] - c[iN - 1] * c[iN - 3];
                double dp, dq;
                if (denominator == 0)
                {
                    // bei Nenner 0 wird mit Zufallszahlen weitergerechnet
                    dp = (MCVarious.rdm.NextDouble() - 0.5) * param.maxRandomRangeFor_dpdq;
                    dq = (MCVarious.rdm.NextDouble() - 0.5) * param.maxRandomRangeFor_dpdq;
                }
                else
                {
                    // Newton corrections for p and q from the remainder and the derivatives in c.
                    dp = (b[iN] * c[iN - 3] - b[iN - 1] * c[iN - 2]) / denominator;
                    dq = (b[iN - 1] * c[iN - 1] - b[iN] * c[iN - 2]) / denominator;
                }

                p = p + dp;
                q = q + dq;
            }

            return MCPolynomZeroDetectionError.RESULT_NOT_EXACT_YET;
        }

        /// <summary>
        /// Sorts ascending by real part, then by magnitude, then by imaginary part; for 1+2i and
        /// 1-2i, real part and magnitude are equal and the imaginary part puts 1-2i first.
        /// </summary>
        public static void sortZeroSolutions(List<MCScalar> solutions)
        {
            solutions.Sort
            (
                (ax, bx) =>
                {
                    if (MCScalar.Re(ax) == MCScalar.Re(bx))
                    {
                        if (MCScalar.abs(ax) == MCScalar.abs(bx))
                        {
                            if (MCScalar.Im(ax) == MCScalar.Im(bx))
                            {
                                return 0;
                            }
                            else if (MCScalar.Im(ax) > MCScalar.Im(bx))
                            {
                                return +1;
                            }
                            else
                            {
                                return -1;
                            }
                        }
                        else if (MCScalar.abs(ax) > MCScalar.abs(bx))
                        {
                            return +1;
                        }

                        return -1;
                    }
                    else if (MCScalar.Re(ax) > MCScalar.Re(bx))
                    {
                        return +1;
                    }

                    return -1;
                }
            );
        }

        /// <summary>
        /// Solves symbolically when the polynomial, after factoring out the lowest power of t, has
        /// degree 1 or 2, keeping the roots as expression strings with numeric values. Higher
        /// degrees return NO_SYMBOLIC_SOLUTION for the numeric path to take over.
        /// </summary>
        public MCPolynomZeroDetectionError getNullstellenSymbolic(out List<MCScalar> solutions, bool complexCoeffsPermitted)
        {
            solutions = new List<MCScalar>();

            ///////////////////////////////////////////////////
            // Test auf symbolische Nullstellenberechnung
            ///////////////////////////////////////////////////

            if (this.mcExpressionEval == null)
            {
                return MCPolynomZeroDetectionError.MCEXPRESSION_NULL_PTR;
            }

            if (!this.hasGanzZahlPowers())
            {
                return MCPolynomZeroDetectionError.HAS_NOT_GANZZAHL_POWERS;
            }

            if (this.elements.Last().power.d_value < 0.0)
            {
                return MCPolynomZeroDetectionError.HAS_NEGATIVE_POWER_ELEMENT;
            }

            // A single term is handled as in getNullstellen: NO_SOLUTION or ANY_SOLUTION for a
            // constant, k zero roots for c*t^k.
            if (this.elements.Count == 1)
            {
                if (this.elements[0].power.d_value == 0.0)
                {
                    if (this.elements[0].coefficient.d_value != 0.0)
                    {
                        return MCPolynomZeroDetectionError.NO_SOLUTION;
                    }
                    else
                    {
                        return MCPolynomZeroDetectionError.ANY_SOLUTION;
                    }
                }
                else
                {
                    for (int i = 0; i < this.elements[0].power.d_value; i++)
                    {
                        solutions.Add(new MCScalar(0.0));
                    }
                }

                return MCPolynomZeroDetectionError.NO_ERROR;
            }

            // Complex coefficients are allowed only when the caller permits them; getNullstellen
            // passes complexCoeffsPermittedForSymbolic.
            if (!complexCoeffsPermitted && this.hasComplexCoefficients)
            {
                return MCPolynomZeroDetectionError.HAS_COMPLEX_COEFFICIENTS;
            }

            // Degree after factoring out t to the lowest power: x^3-x has powers 3 and 1, so grad
            // is 2.
            int grad = (int)(this.elements[0].power.d_value - this.elements.Last().power.d_value);

            // This return comes before any root is added, so the list is empty.
            if (grad > 2)
            {
                return MCPolynomZeroDetectionError.NO_SYMBOLIC_SOLUTION;
            }

            // The factored-out power gives that many zero roots; x^3-x gets one root 0.
            for (int i = 0; i < this.elements.Last().power.d_value; i++)
            {
                solutions.Add(new MCScalar(0.0));
            }

            // Dense coefficient strings, highest power first, with "0" for missing powers. j only
            // advances when the element matches, and the last slot belongs to the lowest power,
            // which is the last element, so j stays inside the list.
            string[] koeff = new string[grad + 1];
            int j = 0;
            double powerE = this.elements[0].power.d_value;
            for (int i = 0; i < koeff.Length; i++)
            {
                koeff[i] = this.elements[j].isOfPower(powerE) ? this.elements[j++].coefficient.getStringValue(MCOptions.MCPrecision.HIGH) : "0";
                powerE--;
            }

            if (koeff.Length == 3)
            {
                MCExpressionPlausibility replPlb = new MCExpressionPlausibility(this.mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

                // Normalises to t^2+p*t+q with p = k1/k0 and q = k2/k0, then builds the roots -p/2
                // minus and plus the square root of p^2/4-q.
                MCExpression.doOperation(out string p, MCExpression.MCExprSymbolicOp.MCOP_DIV, koeff[1], koeff[0]);
                MCExpression.doOperation(out string q, MCExpression.MCExprSymbolicOp.MCOP_DIV, koeff[2], koeff[0]);

                // For x^2-5x+6: p = -5, q = 6, p^2/4-q = 25/4-6 = 1/4, whose root is 1/2; with
                // -p/2 = 5/2 the roots are 2 and 3.
                MCExpression.doOperation(out string p2, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, p, null);
                MCExpression.doOperation(out p2, MCExpression.MCExprSymbolicOp.MCOP_DIV, p2, "4");
                MCExpression.doOperation(out p2, MCExpression.MCExprSymbolicOp.MCOP_MINUS, p2, q);

                p2 = replPlb.checkPlausibility(p2);

                // The square root is written as a power function with exponent 0.5, so a negative
                // radicand stays symbolic until evaluation.
                string rootS = MCExpression.getPowerFunctionString(p2, 0.5, 0.0001);

                // sk is -p/2, shared by both roots.
                MCExpression.doOperation(out string sk, MCExpression.MCExprSymbolicOp.MCOP_DIV, p, "2");
                MCExpression.doOperation(out sk, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, sk, null);

                MCExpression.doOperation(out string s, MCExpression.MCExprSymbolicOp.MCOP_MINUS, sk, rootS);
                s = replPlb.checkPlausibility(s);

                // Each root string is also evaluated, so the solution carries a numeric value next
                // to its expression.
                MCSymTab mcSt = this.mcExpressionEval.eval(s, 0);

                if (!mcSt.isScalar())
                {
                    throw new Exception("Lösungsberechnung aus den Koeffizienten des quadratischen Polynoms liefert keinen Skalar!");
                }

                MCScalar pS = new MCScalar("Solution1von2", s);
                pS.getNumericValueFrom(mcSt.mcScalar);

                MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sk, rootS);
                s = replPlb.checkPlausibility(s);

                mcSt = this.mcExpressionEval.eval(s, 0);

                if (!mcSt.isScalar())
                {
                    throw new Exception("Lösungsberechnung aus den Koeffizienten des quadratischen Polynoms liefert keinen Skalar!");
                }

                MCScalar qS = new MCScalar("Solution2von2", s);
                qS.getNumericValueFrom(mcSt.mcScalar);

                solutions.Add(pS);
                solutions.Add(qS);
            }
            else if (koeff.Length == 2)
            {
                MCExpressionPlausibility replPlb = new MCExpressionPlausibility(this.mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

                // A linear polynomial k0*t+k1 has the root -k1/k0; for 2x+4 the root is -2.
                MCExpression.doOperation(out string s, MCExpression.MCExprSymbolicOp.MCOP_DIV, koeff[1], koeff[0]);
                MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s, null);

                s = replPlb.checkPlausibility(s);

                MCSymTab mcSt = this.mcExpressionEval.eval(s, 0);

                if (!mcSt.isScalar())
                {
                    throw new Exception("Lösungsberechnung aus den beiden Koeffizienten des Polynoms vom Grad 1 liefert keinen Skalar!");
                }

                MCScalar pS = new MCScalar("Solution1von1", s);
                pS.getNumericValueFrom(mcSt.mcScalar);

                solutions.Add(pS);
            }            

            // Sorts the zero roots and the computed roots together.
            MCPolynom.sortZeroSolutions(solutions);

            return MCPolynomZeroDetectionError.NO_ERROR;
        }

        /// <summary>
        /// NO_SOLUTION and ANY_SOLUTION are final answers about a constant polynomial, not
        /// failures, so they also end the search.
        /// </summary>
        public static bool isNoError(MCPolynomZeroDetectionError rc)
        {
            return (rc == MCPolynomZeroDetectionError.NO_ERROR || rc == MCPolynomZeroDetectionError.NO_SOLUTION || rc == MCPolynomZeroDetectionError.ANY_SOLUTION);
        }

        /// <summary>
        /// Settings for the zero search; the constructor uses the general defaults, and the two
        /// loaders take either the zero-search or the Evs values from the options.
        /// </summary>
        public class MCZeroDetectionParameters
        {
            /// <summary>
            /// Discriminants with magnitude up to this value are treated as zero.
            /// </summary>
            public double complexZeroPrecision;

            /// <summary>
            /// Relative convergence bound of the Bairstow steps, also used to decide whether a real
            /// part is negligible.
            /// </summary>
            public double tolerance;

            /// <summary>
            /// Maximum number of correction steps in one Bairstow run.
            /// </summary>
            public int maxSteps;

            /// <summary>
            /// Width of the zero-centred interval for random start values and for random jumps when
            /// the correction cannot be computed.
            /// </summary>
            public double maxRandomRangeFor_dpdq;

            /// <summary>
            /// Number of retries with new start values before the numeric search gives up on a
            /// factor.
            /// </summary>
            public int maxTriedCalculations;

            /// <summary>
            /// Passed to getNullstellenSymbolic; the constructor and both loaders set it to false.
            /// </summary>
            public bool complexCoeffsPermittedForSymbolic;
            
            public MCZeroDetectionParameters()
            {
                this.complexZeroPrecision = Const_solve_ComplexZeroPrecision_Default;
                this.tolerance = Const_solve_Tolerance_Default;
                this.maxSteps = Const_solve_maxSteps_Default;
                this.maxRandomRangeFor_dpdq = Const_maxRangeForRandomDpDqNumbers;
                this.maxTriedCalculations = Const_maxCalculationsToTry;
                this.complexCoeffsPermittedForSymbolic = false;
            }

            public void getParamsForZeroDetection(MCOptions mcOpt)
            {
                this.complexZeroPrecision = mcOpt.polynomNullstellenComplexZeroPrecision;
                this.tolerance = mcOpt.toleranceForPolynomNullstellen;
                this.maxSteps = mcOpt.maxPolynomNullstellenSteps;
                this.maxRandomRangeFor_dpdq = mcOpt.maxPolynomNullstellenRandomRangeFor_dpdq;
                this.maxTriedCalculations = mcOpt.maxPolynomNullstellenTriedCalculations;
                this.complexCoeffsPermittedForSymbolic = false;                
            }

            public void getParamsForEvsCalculation(MCOptions mcOpt)
            {
                this.complexZeroPrecision = mcOpt.polynomEvsComplexZeroPrecision;
                this.tolerance = mcOpt.toleranceForPolynomEvs;
                this.maxSteps = mcOpt.maxPolynomEvsSteps;
                this.maxRandomRangeFor_dpdq = mcOpt.maxPolynomEvsRandomRangeFor_dpdq;
                this.maxTriedCalculations = mcOpt.maxPolynomEvsTriedCalculations;
                this.complexCoeffsPermittedForSymbolic = false;
            }
        }

        /// <summary>
        /// One denominator term of the fraction split: a zero, its base denominator, its position
        /// and multiplicity within a group of equal zeros, and the expanded numerator part used for
        /// the coefficient comparison.
        /// </summary>
        class MCPbzElement
        {
            /// <summary>
            /// Position of this entry within its group, starting at 1; the term's denominator is
            /// the base raised to this value.
            /// </summary>
            public int grade;
            public MCScalar A; 
            public MCScalar B;
            /// <summary>
            /// The zero this entry belongs to; entries of a repeated zero share the first entry's
            /// value.
            /// </summary>
            public MCScalar p;
            /// <summary>
            /// Base denominator: t-p for a real zero, or the real quadratic for a complex zero.
            /// </summary>
            public string denBaseStr;
            /// <summary>
            /// Number of entries sharing p, i.e. the multiplicity of the zero.
            /// </summary>
            public int maxGrade;
            /// <summary>
            /// The unknown numerator multiplied by the other denominator factors, summed with the
            /// other entries into the right side.
            /// </summary>
            public MCPolynom numPoly;

            public MCPbzElement()
            {
                this.grade = 0;
                this.A = null;
                this.B = null;
                this.p = null;
                this.denBaseStr = string.Empty;
                this.maxGrade = 0;
                this.numPoly = null;
            }
        }
    }    
}
