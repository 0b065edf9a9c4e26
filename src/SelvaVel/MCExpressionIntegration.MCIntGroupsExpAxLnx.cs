/*
 * Sorts the factors of an integrand into one of the exponential-function table cases, and checks
 * ln(x) table entries against their exponents. For the exp group, solve walks every factor and
 * writes symbolic values for the table symbols a, b, c, f, n and x into symbolList. While doing so
 * it merges a case kind through getExpIntType, then takes the first pattern from mcIntPatternList
 * that isHit accepts and whose validators pass. Validators are chosen per pattern by index into
 * the isValidFcts delegate array built in each constructor, and they read back the stored symbols
 * by evaluating them to real numbers. After a match, attachPoles adds pole expressions chosen by
 * the table number mcBrIntNr. The ln group builds its pattern list once in a static constructor
 * and adds its own exponent validator and poles.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        /// <summary>
        /// Definition der MCExpAx Integrations-Faelle
        /// </summary>
        private partial class MCIntGroupMCExpAx : MCIntGroup
        {
            /// <summary>
            /// Validator at delegate index 2: evaluates the symbols b and c that solve stored and
            /// tests them against the condition of table entry 453, 456 or 457. A missing b fails
            /// at once with its own error text. A table number outside the switch leaves valid
            /// false, so it fails with the b*c text.
            /// </summary>
            private bool isValidBC(MCIntPattern mcPattern, ref string errorText)
            {
                bool valid = false;
                double mcB, mcC;

                MCIntTableSymbol symbolB = this.symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                if (symbolB == null)
                {
                    mcB = 0.0;
                    valid = false;
                    if (valid == false)
                    {
                        errorText = "Für diese Funktionsargumente a und b ist das ermittelte Integral nicht gültig! sqr(a) muss von sqr(b) verscheiden sein. Abhilfe schafft eine Wahl anderer Argumente."
                                  + "\r\n\r\n" + "Integral: [" + mcPattern.initialForm + "]";
                    }
                    return (valid);
                }
                // The symbol holds an expression string, and evaluating it gives the number;
                // anything that is not a real scalar throws instead of returning false.
                MCSymTab mcSymTab = mcExpressionEval.eval(symbolB.mcFct.fctStr, 0);
                if (mcSymTab.isRealScalar() == false)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }
                mcB = mcSymTab.mcScalar.d_value;

                // A missing c counts as 0.0, which fails entry 453 and both solutions of 456,
                // while 457 does not look at c.
                MCIntTableSymbol symbolC = this.symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                if (symbolC == null)
                {
                    mcC = 0.0;
                }
                else
                {
                    MCSymTab localMcSymTab = mcExpressionEval.eval(symbolC.mcFct.fctStr, 0);
                    if (localMcSymTab.isRealScalar() == false)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    mcC = localMcSymTab.mcScalar.d_value;
                }

                // Entry 456 has two solution forms: solutionNr 0 needs b*c > 0 and any other
                // solutionNr needs b*c < 0. For example, b = 2 and c = -3 give -6, so only the
                // second form is valid. Entries 453 and 457 compare exactly with 1.0, so a
                // computed 0.9999999 fails.
                switch (mcPattern.mcBrIntNr)
                {
                    case 453:       // MCIntPattern_Exp
                        valid = (mcB == 1.0 && mcC == 1.0);
                        break;

                    case 456:       // MCIntPattern_Exp
                        if (mcPattern.solutionNr == 0)
                        {
                            valid = (mcB * mcC > 0.0);
                        }
                        else
                        {
                            valid = (mcB * mcC < 0.0);
                        }
                        break;

                    case 457:       // MCIntPattern_Exp
                        valid = (mcB == 1.0);
                        break;
                }
                if (valid == false)
                {
                    errorText = "Für diese Funktionsargumente b und c ist das ermittelte Integral nicht gültig! b*c muss entweder größer oder kleiner 0 sein. Abhilfe schafft eine Wahl anderer Argumente."
                                + "\r\n\r\n" + "Integral: [" + mcPattern.initialForm + "]";
                }
                return (valid);
            }

            /// <summary>
            /// Validator at delegate index 3: evaluates the factor a and tests it for table entry
            /// 447, where only solutionNr 1 carries a condition, a &gt; 0. Any other solutionNr of
            /// 447 leaves valid false and fails, and any other table number is treated as a
            /// configuration error and throws.
            /// </summary>
            private bool isValidA(MCIntPattern mcPattern, ref string errorText)
            {
                bool valid = false;
                double mcA;

                MCIntTableSymbol symbol = this.symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                // A missing a counts as 0.0, which fails the a > 0 condition.
                if (symbol == null)
                {
                    mcA = 0.0;
                }
                else
                {
                    MCSymTab mcSymTab = mcExpressionEval.eval(symbol.mcFct.fctStr, 0);
                    if (mcSymTab.isRealScalar() == false)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'a', nicht als reeller Skalar berechnet werden!");
                    }
                    mcA = mcSymTab.mcScalar.d_value;
                }

                switch (mcPattern.mcBrIntNr)
                {
                    case 447: //MCIntPattern_Exp
                        if (mcPattern.solutionNr == 1)
                        {
                            valid = (mcA > 0.0);
                        }
                        break;

                    default:
                        throw new Exception("Konfigurationsfehler in der Integration! - Der Faktor 'a' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\n" + @"case: [" + mcPattern.mcBrIntNr.ToString() + @"]");
                }
                if (valid == false)
                {
                    // The failing a is shown with the display precision from the main options.
                    errorText = "Das Zwischenergebnis 'a' wurde zu a=[" + MCExpression.getValueString(mcA, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig!"
                                + "\r\n\r\n" + "Integral: [" + mcPattern.initialForm + "]";
                }
                return (valid);
            }


            /// <summary>
            /// Storing matching Pattern-Ids for the given Integration-Variant
            /// </summary>
            /// <param name="mcTEI">ExpressionIntegration-Instance</param>
            /// <param name="mcIP">IntegrationPart, containing the term going to be integrated</param>
            /// <param name="tIntVar">variable of the integral (variable, x.B. "d(z)")</param>
            public MCIntGroupMCExpAx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                             : base(mcTEI, mcIP, tIntVar)
            {
                // The position in this array is the index that table patterns use to pick their
                // validators: 0 isValidPowered_n, 1 isValidF, 2 isValidBC, 3 isValidA.
                this.isValidFcts = new MCIntGroup.isValidFctDelegate[4] { this.isValidPowered_n, this.isValidF, this.isValidBC, this.isValidA };
                // Pole positions written in the table symbols. attachPoles picks index 0 for
                // entries 451-452, 1 for 454-455 when b/c < 0, 2 for solution 1 of 456, and 3 for
                // 457.
                this.mcIntPoleArray = new MCIntPole[4] { new MCIntPoleSingle("0"),
                                                         new MCIntPoleSingle("log(-b/c)/a"),
                                                         new MCIntPoleSingle("log(-b/c)/(2*a)"),
                                                         new MCIntPoleSingle("-1/a")
                                                       };
            }

            /// <summary>
            /// Appends the poles of the matched table number to result.mcPoleList. A result without
            /// a pole list, or a group without a pole array, is left as it is. The four range
            /// checks are independent, and each uses the pole index set just before it.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (this.mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }
                int brId = result.mcPattern.mcBrIntNr;

                int poleIndex = 0;
                if (brId >= 451 && brId <= 452)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
                poleIndex = 1;
                // log(-b/c) is real only when b/c is negative, so this pole is added only then;
                // e.g. b = -4 and c = 2 give -2 and the pole log(2)/a. Unlike isValidBC, a missing
                // or non-real b or c throws here.
                if (brId >= 454 && brId <= 455)
                {
                    MCIntTableSymbol symbolB = this.symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
                    if (symbolB == null)
                    {
                        throw new Exception("Bei der Polstellenberechnung konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                    }
                    MCSymTab mcSymTabB = mcExpressionEval.eval(symbolB.mcFct.fctStr, 0);
                    if (mcSymTabB?.isRealScalar() != true)
                    {
                        throw new Exception("Bei der Polstellenberechnung konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                    }
                    MCIntTableSymbol symbolC = this.symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
                    if (symbolC == null)
                    {
                        throw new Exception("Bei der Polstellenberechnung konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    MCSymTab mcSymTabC = mcExpressionEval.eval(symbolC.mcFct.fctStr, 0);
                    if (mcSymTabC?.isRealScalar() != true)
                    {
                        throw new Exception("Bei der Polstellenberechnung konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
                    }
                    double mcB = mcSymTabB.mcScalar.d_value;
                    double mcC = mcSymTabC.mcScalar.d_value;
                    if (mcB / mcC < 0.0)
                    {
                        result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                    }
                }
                poleIndex = 2;
                // Solution 1 of entry 456 is the form isValidBC accepts only for b*c < 0, where
                // log(-b/c) is real.
                if (brId == 456 && result.mcPattern.solutionNr == 1)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
                poleIndex = 3;
                if (brId == 457)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
            }

            /// <summary>
            /// Integration of exponential functions e^(a*x), combined with powers of x, sin/cos or linear/quadratic terms
            /// </summary>
            /// <returns>Intergral-Result-Data-element or 'null' with containing errorText</returns>
            public override MCIntResult solve(out string errorText)
            {
                // Symbolic sum of the exponents of all plain x factors, starting at "0". For
                // example, factors x^2 and x^3 give "0"+"2"+"3". This sum becomes symbol n unless
                // a sin/cos factor has already set n.
                string exp = "0";
                string fctStr = string.Empty;
                // Case kind of the whole integrand, merged over all factors by getExpIntType. It
                // stays UNDEF only if no factor sets it.
                MCIntPattern_Exp.MCExpIntType type = MCIntPattern_Exp.MCExpIntType.UNDEF;
                // Set when a single exp term with power 1 was found; passed to isHit together with
                // exp, fctStr and type.
                bool includeX = false;

                // Function names tried, in this order, for sin/cos factors.
                String[] polynomFcts = { "sin" , "cos" };
                errorText = string.Empty;
                // Counts classified sin/cos factors; more than one rejects the integrand after the
                // loop.
                int trigFctCount = 0;
                // Own evaluator on this.T, used only to read numeric exp arguments in the
                // exp(ax)/exp(-ax) case.
                MCExpressionEval expEval = new MCExpressionEval(this.T);
                // analyse integration function
                foreach (MCIntFxOperand fxEntry in this.mcIntPart.fx)
                {
                    // A power of x only adds to the exponent sum and does not touch symbolList.
                    if (fxEntry.is_xPowered() == true)
                    {
                        MCExpression.doOperation(out exp, MCExprSymbolicOp.MCOP_PLUS, exp, fxEntry.power_Str);
                        type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.STD);
                        continue;
                    }
                    switch (fxEntry.groupId)
                    {
                        case MCIntPattern.MCIntGroupId.MCExpAx:
                            bool classified = false;
                            // Tries to read the factor as a polynomial in exp(...) of the
                            // integration variable. The branches below handle one exp term, two
                            // terms with a constant, and the pair exp(ax) and exp(-ax).
                            MCFctPolynom mcFctPolynom = new MCFctPolynom(this.T, fxEntry.X_Str, "exp", this.t);
                            if (mcFctPolynom.isFctPolynom(true) == true)
                            {
                                List<MCFctPolynomialElement> tmpList = mcFctPolynom.elements;
                                // One exp term to power 1: exp(u)^p equals exp(p*u), so the stored
                                // a is tmpList[0].arg_a scaled by the factor's power. Power 1
                                // keeps it, -1 negates it, and any other power multiplies
                                // symbolically; e.g. arg_a 3 with power 2 gives a = 2*3.
                                if (tmpList.Count == 1 && tmpList[0].isOfPower(1.0) == true)
                                {
                                    string tmpExp;
                                    if (string.Compare(fxEntry.power_Str, "1") == 0)
                                        tmpExp = tmpList[0].arg_a;
                                    else
                                        if (string.Compare(fxEntry.power_Str, "-1") == 0)
                                        MCExpression.doOperation(out tmpExp, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, tmpList[0].arg_a, null);
                                    else
                                        MCExpression.doOperation(out tmpExp, MCExprSymbolicOp.MCOP_MUL, fxEntry.power_Str, tmpList[0].arg_a);
                                    // The first a stored wins, and a later a must be
                                    // mathematically equal to it, not just textually, or the
                                    // search stops with an error text.
                                    MCIntTableSymbol foundSymbol = this.symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                                    if (foundSymbol == null)
                                    {
                                        this.symbolList.Add(new MCIntTableSymbol("a", tmpExp, false));
                                    }
                                    else
                                    {
                                        if (new MCExpressionPlausibility(this.T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).isEqualMathExpression(tmpExp, foundSymbol.mcFct.fctStr) == false)
                                        {
                                            errorText = "In der Integrationsgruppe exp(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n"
                                                      + "1. a = [" + foundSymbol.mcFct.fctStr + "]\r\n"
                                                      + "2. a = [" + tmpExp + "]";
                                            return (null);
                                        }
                                    }
                                    type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.STD);
                                    includeX = true;
                                    classified = true;
                                }
                                else if (tmpList.Count == 2 && tmpList[0].isOfPower(1.0) == true)
                                {
                                    if (string.Compare(fxEntry.power_Str, "-1") != 0)
                                    {
                                        errorText = "In der Integrationsgruppe exp(ax) ist eine unerwartete Potenzierung aufgetreten!:\r\n"
                                                  + "Operand = [" + MCExpression.limitedOnEPSL(fxEntry.getOperand(), 64) + "]";
                                        return (null);
                                    }
                                    // A constant second term: b is that constant, c is the
                                    // coefficient of the exp term, and a must match, through
                                    // hasArg, any a already stored.
                                    if (tmpList[1].isOfPower(0.0) == true)
                                    {
                                        this.symbolList.Add(new MCIntTableSymbol("b", tmpList[1].coeffStr, false));
                                        this.symbolList.Add(new MCIntTableSymbol("c", tmpList[0].coeffStr, false));
                                        MCIntTableSymbol foundSymbol = this.symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                                        if (foundSymbol == null)
                                        {
                                            this.symbolList.Add(new MCIntTableSymbol("a", tmpList[0].arg_a, false));
                                        }
                                        else
                                        {
                                            if (tmpList[0].hasArg(foundSymbol.mcFct.fctStr) == false)
                                            {
                                                errorText = "In der Integrationsgruppe exp(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n"
                                                          + "1. a = [" + foundSymbol.mcFct.fctStr + "]\r\n"
                                                          + "2. a = [" + tmpList[0].arg_a + "]";
                                                return (null);
                                            }
                                        }
                                        type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.EXP_POLYNOM);
                                        classified = true;
                                    }
                                    else if (tmpList[1].isOfPower(1.0) == true)
                                    {
                                        MCSymTab mcSymTab_1, mcSymTab_2;

                                        mcSymTab_1 = expEval.eval(tmpList[1].arg_a, 0);
                                        if (mcSymTab_1.isRealScalar() == false)
                                        {
                                            throw new Exception("Integration: Fehler in der Auswertung des Arguments einer Exp()-Funktion. Das Argument ist kein reeller Skalar!\r\n" + @"Operand: [" + MCExpression.limitedOnEPSL(fxEntry.getOperand(), 64) + "]");
                                        }
                                        mcSymTab_2 = expEval.eval(tmpList[0].arg_a, 0);
                                        if (mcSymTab_2.isRealScalar() == false)
                                        {
                                            throw new Exception("Integration: Fehler in der Auswertung des Arguments einer Exp()-Funktion. Das Argument ist kein reeller Skalar!\r\n" + @"Operand: [" + MCExpression.limitedOnEPSL(fxEntry.getOperand(), 64) + "]");
                                        }
                                        double expX = mcSymTab_1.mcScalar.d_value;
                                        double expiX = mcSymTab_2.mcScalar.d_value;

                                        // The two argument values must be exact opposites, e.g. 2
                                        // and -2. If the first term's value is positive, it
                                        // supplies a and c and the second term supplies b;
                                        // otherwise the roles swap, so values -2 and 2 take a and
                                        // c from the second term.
                                        if (expX == -expiX)
                                        {
                                            if (expiX > 0.0)
                                            {
                                                this.symbolList.Add(new MCIntTableSymbol("a", tmpList[0].arg_a, false));
                                                this.symbolList.Add(new MCIntTableSymbol("c", tmpList[0].coeffStr, false));
                                                this.symbolList.Add(new MCIntTableSymbol("b", tmpList[1].coeffStr, false));
                                            }
                                            else
                                            {
                                                this.symbolList.Add(new MCIntTableSymbol("a", tmpList[1].arg_a, false));
                                                this.symbolList.Add(new MCIntTableSymbol("c", tmpList[1].coeffStr, false));
                                                this.symbolList.Add(new MCIntTableSymbol("b", tmpList[0].coeffStr, false));
                                            }
                                        }
                                        else
                                        {
                                            errorText = "In der Integrationsgruppe exp(ax) ist eine unerwartete Summe mit verschiedenen Argumenten (ax) bzw. (ax) und (-ax) aufgetreten!:\r\n"
                                                      + "Operand = [" + MCExpression.limitedOnEPSL(fxEntry.getOperand(), 64) + "]";
                                            return (null);
                                        }
                                        type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.EXP_PM_POLYNOM);
                                        classified = true;
                                    }
                                }
                            }
                            else
                            {
                                // Not an exp polynomial: the factor is inspected as a single
                                // function term instead.
                                MCIntegrationTerm tmpTermType = this.T.getTermTypeData(fxEntry.X_Str, this.t);
                                if (tmpTermType.getTermType() == MCIntegrationTermType.FUNCTION)
                                {
                                    MCIntegrationTermFunction tmpTermTypeFkt = (MCIntegrationTermFunction)tmpTermType;
                                    if (tmpTermTypeFkt.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                                    {
                                        String firstArg;
                                        MCExpression.getFirstFctArg(tmpTermTypeFkt.fct, tmpTermTypeFkt.arg, out firstArg);
                                        MCPolynom mcPolynom = new MCPolynom(this.T, firstArg, this.t);

                                        // Gaussian case: exp of one x^2 term with a real negative
                                        // coefficient, accepted only as the integrand's sole
                                        // factor. a is the negated coefficient, e.g. exp(-3x^2)
                                        // gives a = -(-3).
                                        if (mcPolynom.isPolynom(true) == true && mcPolynom.elements.Count == 1 && mcPolynom.elements[0].isOfPower(2.0) == true &&
                                            mcPolynom.elements[0].coefficient.isReal() == true && mcPolynom.elements[0].coefficient.d_value < 0.0 && this.mcIntPart.fx.Count == 1
                                        )
                                        {
                                            String tmpExp;
                                            MCExpression.doOperation(out tmpExp, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcPolynom.elements[0].coeffStr, null);
                                            this.symbolList.Add(new MCIntTableSymbol("a", tmpExp, false));
                                            type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.EXP_GAUSS);
                                            classified = true;
                                        }
                                    }
                                }
                            }

                            // A factor of the exp group that fits none of the shapes above ends
                            // the search with an error text.
                            if (classified == false)
                            {
                                errorText = "Bei dem Integrieren der Exponential-Funktion ist ein unerwarteter Operand [" +
                                            fxEntry.getOperand() + "] aufgetreten!";
                                return (null);
                            }
                            break;

                        // A linear factor ax+b must appear squared in the denominator. Its x
                        // coefficient must match an a already stored, or it becomes a. For
                        // example, exp(2x)/(2x+1)^2 gives a = 2 and b = 1, whichever factor comes
                        // first.
                        case MCIntPattern.MCIntGroupId.MCAxpB:
                        case MCIntPattern.MCIntGroupId.MCAxpB_Coll:
                            // power has to be -2
                            if (string.Compare(fxEntry.power_Str, "-2") != 0)
                            {
                                errorText = "Bei dem Integrieren der Exponential-Funktion ist der erwartete Operand [" +
                                            MCExpression.limitedOnEPSL(fxEntry.getOperand(), 64) + "] nicht mit dem Exponenten '2' im Nenner aufgetreten!";
                                return (null);
                            }
                            // - search for a
                            MCPolynomialElement polynomElement = fxEntry.X_elements?.Find(x => x.isOfPower(1.0) == true);
                            if (polynomElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax+b konnte das Element a nicht gefunden werden!\r\n\r\n" + "Operand = [" + fxEntry.getOperand() + "]");
                            }
                            MCIntTableSymbol vatAx = this.symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                            if (vatAx == null)
                            {
                                this.symbolList.Add(new MCIntTableSymbol("a", polynomElement.coeffStr, false));
                            }
                            else
                            {
                                if (polynomElement.hasCoefficient(vatAx.mcFct.fctStr) == false)
                                {
                                    errorText = "In der Integrationsgruppe exp(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n"
                                              + "1. a = [" + vatAx.mcFct.fctStr + "]\r\n"
                                              + "2. a = [" + polynomElement.coeffStr + "]";
                                    return (null);
                                }
                            }
                            // - search for b
                            polynomElement = fxEntry.X_elements?.Find(x => x.isOfPower(0.0) == true);
                            if (polynomElement == null)
                            {
                                throw new Exception("In der Integrationsgruppe ax+b konnte das Element b nicht gefunden werden!\r\n\r\n" + "Operand = [" + fxEntry.getOperand() + "]");
                            }
                            this.symbolList.Add(new MCIntTableSymbol("b", polynomElement.coeffStr, false));
                            type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.X_POLYNOM);
                            break;

                        // A sin or cos factor stores its power as n and its argument as f. sin is
                        // tried before cos, and the first single-term match ends the inner loop.
                        case MCIntPattern.MCIntGroupId.MCSinAx:
                        case MCIntPattern.MCIntGroupId.MCCosAx:
                            {
                                // A sin/cos factor that is not a plain function term is rejected
                                // at once.
                                if (this.T.getTermTypeData(fxEntry.X_Str, this.t).getTermType() != MCIntegrationTermType.FUNCTION)
                                {
                                    errorText = "Bei dem Integrieren der Exponential-Funktion ist ein unerwarteter Term [" + fxEntry.X_Str + "] aufgetreten!";
                                    return (null);
                                }
                                bool trigClassified = false;

                                // for each supported polynom function
                                foreach (string currentPolynomFct in polynomFcts)
                                {
                                    MCFctPolynom trigFctPolynom = new MCFctPolynom(this.T, fxEntry.X_Str, currentPolynomFct, this.t);
                                    if (trigFctPolynom.isFctPolynom(true) == true)
                                    {
                                        List<MCFctPolynomialElement> tmpList = trigFctPolynom.elements;
                                        if (tmpList.Count == 1 && tmpList[0].isOfPower(1.0) == true)
                                        {
                                            this.symbolList.Add(new MCIntTableSymbol("n", fxEntry.power_Str, false));
                                            this.symbolList.Add(new MCIntTableSymbol("f", tmpList[0].arg_a, false));
                                            fctStr = currentPolynomFct;
                                            type = getExpIntType(type, MCIntPattern_Exp.MCExpIntType.TRIG);
                                            trigClassified = true;
                                            trigFctCount += 1;
                                            break;
                                        }
                                    }
                                }
                                if (trigClassified == true)
                                {
                                    // Goes on with the next factor of the outer loop, skipping the
                                    // error text below, which is reached only by an unclassified
                                    // sin/cos factor.
                                    continue;
                                }
                            }

                            errorText = "Bei dem Integrieren der Exponential-Funktion ist ein unerwarteter Operand [" +
                                        fxEntry.getOperand() + "] aufgetreten!";
                            return (null);

                        // A factor of any other group cannot be combined here, so the search ends
                        // with an error text.
                        default:    // MCIntFx-Instance of unknown groupId
                            errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen."
                                      + "\r\n" + "Hier in der Integrationsgruppe sinh(ax) ist ein unbekannter Operand aufgetreten!"
                                      + "\r\n\r\n" + "Operand = [" + fxEntry.getOperand() + "]";
                            return (null);
                    }
                }

                if (trigFctCount > 1)
                {
                    errorText = "In der zu integrierenden Exponential-Funktion sind mehrere zusätzliche Funktionen aufgetreten, die so nicht integriert werden können!";
                    return (null);
                }

                // n holds the sin/cos power when such a factor set it, otherwise the summed x
                // exponent. x is bound to the integration variable this.t.
                if (this.symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0) == null)
                {
                    this.symbolList.Add(new MCIntTableSymbol("n", exp, false));
                }
                this.symbolList.Add(new MCIntTableSymbol("x", this.t, false));

                // Runs only after every symbol has been collected, so both calls see the complete
                // list.
                this.renderSymbolList();
                this.createLocalSymbolList();
                // test if one of the generalized patterns fits to the given data
                MCIntResult result = null;
                // The first MCEXP pattern that fits the collected shape and passes its validators
                // wins, so list order decides between overlapping entries. If none fits, null is
                // returned, and errorText may hold the text left by a failed validator.
                foreach (MCIntPattern m in mcIntPatternList)
                {
                    if (m.getIntPatternType() == MCIntPattern.MCIntPatternType.MCEXP &&
                        (m as MCIntPattern_Exp).isHit(exp, fctStr, type, includeX) == true  &&
                        checkValidFcts(m, ref errorText) == true)
                    {
                        result = new MCIntResult(m);
                        break;
                    }
                }

                // attach poles
                if (result != null)
                {
                    // Only a matched result gets poles and symbol substitution.
                    attachPoles(result);
                    // substitute results with custom terms
                    substituteSymbols(result);
                }
                return (result);
            }

            /// <summary>
            /// Merges the case kind found so far with the kind of the current factor. UNDEF takes
            /// the new kind, and ERROR is kept once reached. Two special kinds give ERROR. STD
            /// combined with any kind gives the larger enum value. For example, UNDEF then STD
            /// gives STD, and TRIG then EXP_GAUSS gives ERROR.
            /// </summary>
            private MCIntPattern_Exp.MCExpIntType getExpIntType(MCIntPattern_Exp.MCExpIntType formerType,
                                                                MCIntPattern_Exp.MCExpIntType currentType)
            {
                if (formerType == MCIntPattern_Exp.MCExpIntType.UNDEF)
                {
                    return (currentType);
                }

                if (formerType == MCIntPattern_Exp.MCExpIntType.ERROR)
                {
                    return (formerType);
                }

                // Any two of the special kinds in one integrand, even the same kind twice, cannot
                // be integrated together.
                if ((formerType == MCIntPattern_Exp.MCExpIntType.TRIG ||
                     formerType == MCIntPattern_Exp.MCExpIntType.X_POLYNOM ||
                     formerType == MCIntPattern_Exp.MCExpIntType.EXP_POLYNOM ||
                     formerType == MCIntPattern_Exp.MCExpIntType.EXP_PM_POLYNOM ||
                     formerType == MCIntPattern_Exp.MCExpIntType.EXP_GAUSS)
                    &&
                    (currentType == MCIntPattern_Exp.MCExpIntType.TRIG ||
                     currentType == MCIntPattern_Exp.MCExpIntType.X_POLYNOM ||
                     currentType == MCIntPattern_Exp.MCExpIntType.EXP_POLYNOM ||
                     currentType == MCIntPattern_Exp.MCExpIntType.EXP_PM_POLYNOM ||
                     currentType == MCIntPattern_Exp.MCExpIntType.EXP_GAUSS)
                   )
                {
                    return (MCIntPattern_Exp.MCExpIntType.ERROR);
                }

                if (formerType == MCIntPattern_Exp.MCExpIntType.STD || currentType == MCIntPattern_Exp.MCExpIntType.STD)
                {
                    // The larger underlying value wins, so the declaration order of MCExpIntType
                    // decides what STD combined with another kind becomes.
                    return ((MCIntPattern_Exp.MCExpIntType)Math.Max((Int32)formerType, (Int32)currentType));
                }

                // Reached only for combinations not covered above, such as a current kind of UNDEF
                // or ERROR, which solve never passes.
                return (currentType);
            }

            /// <summary>
            /// Returns the group-id of the current integral
            /// </summary>
            /// <returns></returns>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return (MCIntPattern.MCIntGroupId.MCExpAx);
            }
        }

        /// <summary>
        /// Definition of the MCLnx integral data
        /// </summary>
        private partial class MCIntGroupMCLnx : MCIntGroup
        {
            /// <summary>
            /// Pattern (MCIntPatternList-Nr. 468-481) related to ln(x), standard local variable n saves the exponent
            /// </summary>
            private static List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// Runs once, before the class is first used, and collects every MCLnx pattern from the
            /// integration table.
            /// </summary>
            static MCIntGroupMCLnx()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern m in mcIntegrationTable)
                {
                    if (m.mcGroupId == MCIntPattern.MCIntGroupId.MCLnx)
                    {
                        switch (m.mcBrIntNr)
                        {
                            case 468:
                            case 470:
                            case 471:
                            case 472:
                            case 473:
                            case 474:
                            case 475:
                            case 476:
                            case 477:
                            case 479:
                            case 480:
                            case 481:
                                // These entries use delegate 0, isValidPowered_mn. Other MCLnx
                                // entries, such as 469 and 478, are still added but get no index
                                // set here.
                                m.isValidFctIndex = new int[1] { 0 };  // index with isValidFcts-methode
                                break;
                        }
                        mcIntPatternList.Add(m);
                    }
                }
            }

            /// <summary>
            /// Validator at delegate index 0: evaluates the exponents n and m. Both must be whole
            /// numbers, and the matched table number must then satisfy its own range.
            /// </summary>
            private bool isValidPowered_mn(MCIntPattern mcPattern, ref string errorText)
            {
                bool valid = false;
                double mcM;
                double mcN;

                // A missing n or m counts as 0.0, which passes the whole-number test but fails
                // every range condition that uses that symbol.
                MCIntTableSymbol symbolN = this.symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                if (symbolN == null)
                {
                    mcN = 0.0;
                }
                else
                {
                    MCSymTab mcSymTab = mcExpressionEval.eval(symbolN.mcFct.fctStr, 0);
                    if (mcSymTab.isRealScalar() == false)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                    }
                    mcN = mcSymTab.mcScalar.d_value;
                }

                MCIntTableSymbol symbolM = this.symbolList.Find(x => string.Compare(x.mcFct.name, "m") == 0);
                if (symbolM == null)
                {
                    mcM = 0.0;
                }
                else
                {
                    MCSymTab mcSymTab = mcExpressionEval.eval(symbolM.mcFct.fctStr, 0);
                    if (mcSymTab.isRealScalar() == false)
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'm', nicht als reeller Skalar berechnet werden!");
                    }
                    mcM = mcSymTab.mcScalar.d_value;
                }

                // If either exponent is not whole, the switch is skipped, so in that case an
                // unconfigured table number does not throw.
                valid = (MCScalar.isGanzZahl(mcN) && MCScalar.isGanzZahl(mcM));
                if (valid == true)
                {
                    // Example: entry 472 with m = 2 and n = 3 is valid, but with n = 1 it fails
                    // because n > 1 is required.
                    switch (mcPattern.mcBrIntNr)
                    {
                        case 468:
                            valid = (mcN > 3);
                            break;

                        case 470:
                            valid = (mcN < -1);
                            break;

                        case 471:
                            valid = (mcM > 0);
                            break;

                        case 472:
                            valid = (mcM > 1 && mcN > 1);
                            break;

                        case 473:
                            valid = (mcN > 0);
                            break;

                        case 474:
                            valid = (mcM < -1);
                            break;

                        case 475:
                            valid = (mcM < -1 && mcN > 1);
                            break;

                        case 476:
                            valid = (mcM > 0);
                            break;

                        case 477:
                            valid = (mcM > 0 && mcN < -1);
                            break;

                        case 479:
                            valid = (mcM < -1);
                            break;

                        case 480:
                            valid = (mcN < -1);
                            break;

                        case 481:
                            valid = (mcM < -1 && mcN < -1);
                            break;

                        default:
                            throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\n" + @"case: [" + mcPattern.mcBrIntNr.ToString() + @"]");
                    }
                }
                if (valid == false)
                {
                    // The error text shows both evaluated exponents with the display precision
                    // from the main options.
                    errorText = "Die Zwischenergebnisse 'n' und 'm' wurden zu n=[" + MCExpression.getValueString(mcN, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. m=["
                                + MCExpression.getValueString(mcM, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. Für diese Werte ist das ermittelte Integral nicht gültig! "
                                + "Abhilfe schafft eine Wahl anderer Exponenten."
                                + "\r\n\r\n" + "Integral: [" + mcPattern.initialForm + "]";
                }
                return (valid);
            }

            /// <summary>
            /// Storing matching Pattern-Ids for the given Integration-Variant
            /// </summary>
            /// <param name="mcTEI">ExpressionIntegration-Instance</param>
            /// <param name="mcIP">IntegrationPart, containing the term going to be integrated</param>
            /// <param name="tIntVar">variable of the integral (variable, x.B. "d(z)")</param>
            public MCIntGroupMCLnx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                // Index 0 here is the index that the static constructor assigns to the listed ln
                // patterns.
                this.isValidFcts = new MCIntGroup.isValidFctDelegate[1] { this.isValidPowered_mn };
                // Pole positions: index 0 is x = 0 and index 1 is x = 1/a.
                this.mcIntPoleArray = new MCIntPole[2] { new MCIntPoleSingle("0"),
                                                         new MCIntPoleSingle("1/a")
                                                       };
            }

            /// <summary>
            /// Appends the poles of the matched ln entry. The checks are independent, so one entry
            /// can get both poles.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (this.mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }
                int brId = result.mcPattern.mcBrIntNr;

                int poleIndex = 0;
                // Example: entry 479 lies in both ranges and gets both poles, entry 473 only the
                // pole at 0, entry 469 only 1/a, and 468, 471 and 472 get none.
                if ((brId >=473 && brId <=475) || (brId >= 478 && brId <= 481))
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
                poleIndex = 1;
                if ((brId >= 469 && brId <= 470) || (brId >= 476 && brId <= 481))
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
            }
        }
    }
}
