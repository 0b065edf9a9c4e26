/*
 * Provides five integration groups nested in MCExpressionIntegration: products with logarithms,
 * arc functions, area-hyperbolic functions, Dirac deltas and Heaviside steps. The log, arc and
 * area groups share one flow in solve(): walk the operands of mcIntPart.fx, sum exponents of the
 * integration variable t into strings, put coefficients into symbolList, and stop with German
 * errorText and null on any operand they do not expect. They then call renderSymbolList and
 * createLocalSymbolList and take the first table pattern of the right type whose isHit and
 * checkValidFcts both pass, then attach poles and substitute symbols. The Dirac group builds its
 * result directly by evaluating the remaining factors at the root of the delta's argument. The Hvs
 * group's solve only reports that another method gives the result.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        #region SelvaVel.MCIntGrupMCLnx ======================================

        private partial class MCIntGroupMCLnx : MCIntGroup
        { // s.Bronstein.2020 [478..487]( Kapitel 17.5.11.1.10 )
            /// <summary>
            /// Sorts each operand into one of three kinds: a plain power of t, a log factor
            /// (log(a*x), or sin/cos of log(a*x)), or an exp(b*x) factor. The t powers go into
            /// nString and the log powers into mString, while a shared symbol "a" or "b" carries
            /// the coefficient. baseString and mcLogType pick the table form: LOG_MUL for plain
            /// logs or exp, LOG_INSIDE for sin/cos wrapping a log. Returns null with errorText on
            /// the first operand that does not fit, or when no MCLOG pattern matches.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            { // solution algorithm
                // Both exponent sums start at "0", so powers 2 and 3 on two t operands give
                // nString as the symbolic sum 0+2+3 built by doOperation.
                string nString = "0";
                string mString = "0";
                string baseString = string.Empty;
                // LOG_MUL is the default form; only the sin/cos branch switches it to LOG_INSIDE.
                MCIntPattern_Log.MCIntLogType mcLogType = MCIntPattern_Log.MCIntLogType.LOG_MUL;
                string[] mcTrigFcts = new string[] { "sin", "cos", "tan" };
                // Counts sin/cos-of-log and exp factors; more than one is rejected after the loop.
                int nrOfSearched = 0;

                errorText = string.Empty;
                foreach (MCIntFxOperand fxOpl in mcIntPart.fx)
                {
                    // An operand that is only a power of t adds its exponent to nString and needs
                    // no further checks.
                    if (fxOpl.is_xPowered()) MCExpression.doOperation(out nString, MCExprSymbolicOp.MCOP_PLUS, nString, fxOpl.power_Str);
                    else if (fxOpl.groupId == MCIntPattern.MCIntGroupId.MCLnx)
                    { // check, if term is a (single) function
                        // Classifies the operand's inner expression relative to t; only a single
                        // function call is accepted here.
                        MCIntegrationTerm term = T.getTermTypeData(fxOpl.X_Str, t);               // term typically would be "symbol" with power == 1
                        if (term.getTermType() != MCIntegrationTermType.FUNCTION)
                        {
                            errorText = "Bei dem Integrieren der Logarithmus-Funktion ist ein unerwarteter Term [" + fxOpl.X_Str + "] aufgetreten!";
                            return null;
                        }
                        // A negative qualifier on the log-group term is rejected outright rather
                        // than turned into a sign factor.
                        if (term.negative)
                        {
                            errorText = "Interner Fehler!\r\n" +
                                "Das Integral der Gruppe Ln(x) enthält einen 'negative' Qualifier!\r\n" +
                                "Unerwarteter Fehler, der nur in der Test-Version angezeigt wird![" + fxOpl.getOperand() + "]";
                            return null;
                        }
                        bool looksOk = false;
                        if ((term as MCIntegrationTermFunction).fct.isLogFunction())
                        {
                            // log10 is written in terms of the natural log, so a factor built from
                            // log(10) and the operand's power is added to k to carry the change of
                            // base.
                            if ((term as MCIntegrationTermFunction).fct.isLog10Function())
                                mcIntPart.k.Add(new MCIntSumOperand(string.Empty, MCExpression.getPowerFunctionString("log(10)", fxOpl.power_Str, 0.0001)));
                            // before checking the log-symbol, factor out numeric factor that must not be there because we need a ganzrationale function of first degree in log(x)
                            string expStr = deBraceExpression((term as MCIntegrationTermFunction).arg);
                            // The log argument must be one polynomial element c*t^p in t.
                            MCPolynom lnPoly = new MCPolynom(T, expStr, t); // find term of Form a*x=(a*x^1) with power of x == 1, x is variable symbol used for integration (parameter of the "Method: integrate()")
                            if (lnPoly.isPolynom(true) && lnPoly.elements.Count == 1)
                            { // a*x is one single element in polynomial of variableName
                                string a_String = string.Empty;
                                // For a power p other than 1, log(c*t^p) becomes p*log(c^(1/p)*t).
                                // For log(4*t^2), k gains 2 raised to the operand's power and a
                                // becomes 4^(1/2), matching log(4t^2) = 2*log(2t).
                                if (!lnPoly.elements[0].isOfPower(1.0))
                                {
                                    mcIntPart.k.Add(new MCIntSumOperand(MCExpression.getPowerFunctionString(lnPoly.elements[0].powerStr, fxOpl.power_Str, 0.0001), string.Empty));
                                    String oneDivByOldA;
                                    MCExpression.doOperation(out oneDivByOldA, MCExprSymbolicOp.MCOP_DIV, "1", lnPoly.elements[0].powerStr);
                                    a_String = MCExpression.getPowerFunctionString(lnPoly.elements[0].coeffStr, oneDivByOldA, 0.0001);
                                }
                                else
                                    a_String = lnPoly.elements[0].coeffStr;

                                // The first log factor defines "a". Every later log factor must
                                // have a mathematically equal coefficient, so log(2x)*log(3x)
                                // fails with both values in errorText.
                                MCIntTableSymbol symbol_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                                if (symbol_a == null)
                                {
                                    symbol_a = new MCIntTableSymbol("a", a_String);
                                    symbolList.Add(symbol_a);
                                }
                                else
                                { // symbol_a must be same with term.polyn
                                    bool isEqual = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).isEqualMathExpression(a_String, symbol_a.mcFct.fctStr);
                                    if (!isEqual)
                                    {
                                        errorText = "In der Integrationsgruppe log(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n" +
                                            "1. a = [" + symbol_a.mcFct.fctStr + "]\r\n2. a = [" + a_String + "]";
                                        return null;
                                    }
                                }
                                // mString sums the powers of all log factors, so log(ax)^2*log(ax)
                                // gives 0+2+1.
                                MCExpression.doOperation(out mString, MCExprSymbolicOp.MCOP_PLUS, mString, fxOpl.power_Str);
                                looksOk = true; // match to signal, that this integral is supported
                            }
                        }
                        else if ((term as MCIntegrationTermFunction).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin
                            || (term as MCIntegrationTermFunction).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos)
                        {
                            // sin or cos around a log is accepted only with exponent 1.
                            if (string.Compare(fxOpl.power_Str, "1") != 0)
                            {
                                errorText = "Bei dem Integrieren in der Log-Gruppe kann das Integral wegen eines Exponenten nicht integriert werden!" +
                                    "\r\nOperand: [" + fxOpl.getOperand() + "]";
                                return null;
                            }
                            // the argument must be: 
                            string strSinCosArg = deBraceExpression((term as MCIntegrationTermFunction).arg);
                            // either: "log(x*2)*sin(x*2)"
                            //    or: "log(x*2)*cos(x*2)"
                            MCIntegrationTerm trigTerm = T.getTermTypeData(strSinCosArg, t); // typically would be "symbol" with power == 1
                            // The sin/cos argument must itself be a natural-log call; anything
                            // else leaves looksOk false and ends in the unexpected-operand error.
                            if (trigTerm.getTermType() == MCIntegrationTermType.FUNCTION && (trigTerm as MCIntegrationTermFunction).fct.isNaturalLogFunction())
                            {
                                // Only sin needs the extra -1: sin(-u) = -sin(u), while cos(-u) =
                                // cos(u) needs no sign.
                                if (trigTerm.negative && (term as MCIntegrationTermFunction).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin)
                                    // integral of sin(x) is -cos(x) or integral of -sin(x) is cos(x) so we have to strip away the "log(ax)" and implicite the "-" as "-1"-num-addend
                                    mcIntPart.k.Add(new MCIntSumOperand("-1", string.Empty));
                                string tArg = deBraceExpression((trigTerm as MCIntegrationTermFunction).arg);
                                MCPolynom polyTArg = new MCPolynom(T, tArg, t); // find term of Form a*x=(a*x^1) with power of x == 1, x is variable symbol used for integration (parameter of the "Method: integrate()")
                                // Inside that log the argument must be exactly c*t with power 1; c
                                // becomes or must equal "a".
                                if (polyTArg.isPolynom(true) && polyTArg.elements.Count == 1 && polyTArg.elements[0].isOfPower(1.0))
                                { // a*x is one single element in polynomial of variableName
                                    MCIntTableSymbol symbol_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                                    if (symbol_a == null)
                                    {
                                        symbol_a = new MCIntTableSymbol("a", polyTArg.elements[0].coeffStr);
                                        symbolList.Add(symbol_a);
                                    }
                                    else
                                    { // symbol_a must be same with term.polyn
                                        bool isEqual = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).isEqualMathExpression(
                                            polyTArg.elements[0].coeffStr, symbol_a.mcFct.fctStr);
                                        if (!isEqual)
                                        {
                                            errorText = "In der Integrationsgruppe log(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n" +
                                                "1. a = [" + symbol_a.mcFct.fctStr + "]\r\n2. a = [" + polyTArg.elements[0].coeffStr + "]";
                                            return null;
                                        }
                                    }
                                    // baseString takes the outer function's name ("sin" or "cos"),
                                    // which isHit compares against the table pattern.
                                    baseString = (term as MCIntegrationTermFunction).fct.name;
                                    mcLogType = MCIntPattern_Log.MCIntLogType.LOG_INSIDE;
                                    looksOk = true; // match to signal ... supported
                                    nrOfSearched++;
                                }
                            }
                        }
                        // Any log-group operand that matched none of the branches above aborts the
                        // whole integration.
                        if (looksOk) continue; // in this expression is only $log( ... )$ registered
                        else
                        {
                            errorText = "Bei dem Integrieren der Logarithmus-Funktion ist ein unerwarteter Operand [" + fxOpl.getOperand() + "] aufgetreten!";
                            return null;
                        }
                    }
                    else if (fxOpl.groupId == MCIntPattern.MCIntGroupId.MCExpAx)
                    {
                        bool looksOk = false;
                        // check for mulPart "exp(bx)"
                        MCFctPolynom fPoln = new MCFctPolynom(T, fxOpl.X_Str, "exp", t);
                        if (fPoln.isFctPolynom(true))
                        {
                            List<MCFctPolynomialElement> polEl = fPoln.elements;
                            if (polEl.Count == 1 && polEl[0].isOfPower(1.0))
                            {
                                string sArg;
                                // exp(b*t)^p equals exp(p*b*t), so the operand's power is folded
                                // into b: exp(2t)^3 gives b = 3*2.
                                MCExpression.doOperation(out sArg, MCExprSymbolicOp.MCOP_MUL, fxOpl.power_Str, polEl[0].arg_a);
                                baseString = "exp";
                                mcLogType = MCIntPattern_Log.MCIntLogType.LOG_MUL;
                                MCIntTableSymbol mInt = new MCIntTableSymbol("b", sArg);
                                // "b" is added without the duplicate check used for "a"; two exp
                                // factors are stopped by nrOfSearched instead.
                                symbolList.Add(mInt);
                                looksOk = true;
                                nrOfSearched++;
                            }
                        }
                        if (looksOk) continue;
                        else
                        {
                            errorText = "Bei dem Integrieren der Logarithmus-Funktion ist ein unerwarteter Operand [" + fxOpl.getOperand() + "] aufgetreten!";
                            return null;
                        }
                    }
                    else
                    {
                        // Operands from any other integration group make the product
                        // unclassifiable for this group.
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                            "Hier in der Integrationsgruppe sinh(ax) ist ein unbekannter Operand aufgetreten!" +
                            "\r\n\r\nOperand = [" + fxOpl.getOperand() + "]";
                        return null;
                    }
                }
                // Only one sin/cos-of-log or exp factor is allowed, because each overwrites
                // baseString and mcLogType.
                if (nrOfSearched > 1)
                {
                    errorText = "In der zu integrierenden Logarithmus-Funktion sind mehrere Funktionen aufgetreten, die so nicht integriert werden können!";
                    return null;
                }
                // Table symbol "m" receives the summed t exponent from nString, and "n" the summed
                // log exponent from mString. These symbols are what substituteSymbols later fills
                // into the chosen pattern.
                MCIntTableSymbol symbol = new MCIntTableSymbol("m", nString);
                symbolList.Add(symbol);
                symbol = new MCIntTableSymbol("n", mString);
                symbolList.Add(symbol);
                symbol = new MCIntTableSymbol("x", t);
                symbolList.Add(symbol);
                // All symbols are added to symbolList before renderSymbolList and
                // createLocalSymbolList are called.
                renderSymbolList();

                createLocalSymbolList();
                MCIntResult result = null;
                // The first MCLOG pattern, in list order, that hits and passes its validity
                // functions wins; later patterns are not tried.
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    if (mcPattern.getIntPatternType() != MCIntPattern.MCIntPatternType.MCLOG) continue;

                    if ((mcPattern as MCIntPattern_Log).isHit(nString, mString, baseString, mcLogType))
                    {
                        if (checkValidFcts(mcPattern, ref errorText))
                        {
                            result = new MCIntResult(mcPattern);
                            break;
                        }
                    }
                }
                // With no match the result stays null, and errorText keeps whatever the last
                // failing checkValidFcts wrote.
                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }
                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCLnx; }
        }
        #endregion

        #region SelvaVel.MCIntGroupMCArcxdA / .Definite =======================

        /// <summary>
        /// Integrates products of a t power with one arc function (asin, acos, atan, acot) of a
        /// linear argument. Its validity checks are on the sign of "a" and the value of the
        /// exponent "n".
        /// </summary>
        private class MCIntGroupMCArcxdA : MCIntGroup
        {
            // s. Bronstein 2020 [488 .. 511] (Kapitel 17.5.11.2.14 )
            static List<MCIntPattern> mcIntPatternList;
            /// <summary>
            /// Evaluates symbol "a" numerically and checks its sign against the pattern's
            /// solutionNr: 0 needs a &gt; 0, 1 needs a &lt; 0, and any other solutionNr fails. A
            /// missing "a" counts as 0 and so fails both tests. A non-real value, or a pattern
            /// number not listed, throws.
            /// </summary>
            private bool isValidA(MCIntPattern mcPattern, ref string errorText)
            {
                bool ownResult = false;
                double aValue;
                MCIntTableSymbol symbol_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
                if (symbol_a == null) aValue = 0.0;
                else
                {
                    MCSymTab evSolution = mcExpressionEval.eval(symbol_a.mcFct.fctStr, 0);
                    if (evSolution.isRealScalar())
                        aValue = evSolution.mcScalar.d_value;
                    else
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'a', nicht als reeller Skalar berechnet werden!");
                }
                switch (mcPattern.mcBrIntNr)
                {
                    case 488:
                    case 489:
                    case 490:
                    case 492:
                    case 493:
                    case 494:
                    case 495:
                    case 497:
                        if (mcPattern.solutionNr == 0) ownResult = aValue > 0;
                        else if (mcPattern.solutionNr == 1) ownResult = aValue < 0; // Integral != NaN, for x out of (-1, +1)
                        break;
                    default: throw new Exception("Konfigurationsfehler in der Integration! - Der Parameter 'a' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" +
                        "\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }
                // The failure message shows the evaluated value in display precision together with
                // the pattern's initial form.
                if (!ownResult) errorText = "Das Zwischenergebnis 'a' wurde zu a=[" + MCExpression.getValueString(aValue, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Koeffizienten-Parameters." +
                "\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                return ownResult;
            }
            /// <summary>
            /// Evaluates symbol "n" and requires a whole number above 2 for patterns 501 and 508,
            /// or below -2 for 504 and 511. For example n = 3 passes 501 but n = 2 fails. A missing
            /// "n" counts as 0 and fails every case; other pattern numbers throw.
            /// </summary>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool ownResult = false;
                double n_Value;
                MCIntTableSymbol symbol_n = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                if (symbol_n == null) n_Value = 0.0;
                else
                {
                    MCSymTab evSolution = mcExpressionEval.eval(symbol_n.mcFct.fctStr, 0);
                    if (evSolution.isRealScalar())
                        n_Value = evSolution.mcScalar.d_value;
                    else
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }
                switch (mcPattern.mcBrIntNr)
                {
                    case 501: ownResult = MCScalar.isGanzZahl(n_Value) && n_Value > 2.0; break;
                    case 504: ownResult = MCScalar.isGanzZahl(n_Value) && n_Value < -2.0; break;
                    case 508: ownResult = MCScalar.isGanzZahl(n_Value) && n_Value > 2.0; break;
                    case 511: ownResult = MCScalar.isGanzZahl(n_Value) && n_Value < -2.0; break;
                    default: throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" +
                        "\r\ncase: [" + mcPattern.mcBrIntNr.ToString() + "]");
                }
                if (!ownResult) errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + MCExpression.getValueString(n_Value, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY)) + "] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten." +
                    "\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
                return ownResult;
            }
            /// <summary>
            /// The order in isValidFcts fixes the indices used by isValidFctIndex: 0 is isValidA
            /// and 1 is isValidPowered_n. The single pole candidate is at "0".
            /// </summary>
            public MCIntGroupMCArcxdA(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new MCIntGroup.isValidFctDelegate[] { isValidA, isValidPowered_n };
                mcIntPoleArray = new MCIntPole[] { new MCIntPoleSingle("0") };
            }
            /// <summary>
            /// Runs once per type, picking this group's patterns from the global table. It also
            /// writes isValidFctIndex onto those shared pattern objects, so pattern numbers outside
            /// both case lists keep whatever index they already carried.
            /// </summary>
            static MCIntGroupMCArcxdA()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern item in MCExpressionIntegration.mcIntegrationTable)
                    if (item.mcGroupId == MCIntPattern.MCIntGroupId.MCArcxdA)
                    {
                        switch (item.mcBrIntNr)
                        {
                            case 488: case 489: case 490: case 492: case 493: case 494: case 495: case 497:
                                item.isValidFctIndex = new int[1] { 0 };
                                break;
                            case 501: case 504: case 508: case 511:
                                item.isValidFctIndex = new int[1] { 1 };
                                break;
                        }
                        mcIntPatternList.Add(item);
                    }
            }
            /// <summary>
            /// Adds the pole at 0 only for pattern numbers 492, 496–497, 503–504 and 509–511; for
            /// example 503 gets it and 498 does not. Nothing happens when the pole array or the
            /// result's pole list is null.
            /// </summary>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null) return;
                int bNr = result.mcPattern.mcBrIntNr;
                int indx = 0;
                if ((bNr == 492) // 1. Pole in x == 0.0
                    || (bNr >= 496 && bNr <= 497) || (bNr >= 503 && bNr <= 504) || (bNr >= 509 && bNr <= 511)) // 1. Pole in x == 0.0
                    result.mcPoleList.Add(mcIntPoleArray[indx]);
            }
            /// <summary>
            /// Sums t powers into nString and requires exactly one arc-function operand of power 1
            /// with a linear argument. That operand's name goes into mString and "a" is set to 1
            /// divided by the argument coefficient, so an argument coefficient of 2 gives a = 1/2.
            /// The name and nString then select an MCARCTRIG pattern.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string nString = "0";
                string mString = string.Empty;
                string[] mcTrigFcts = new string[] { "asin", "acos", "atan", "acot" };
                int nrOfSearched = 0;

                errorText = string.Empty;
                foreach (MCIntFxOperand fxOpl in mcIntPart.fx)
                {
                    if (fxOpl.is_xPowered()) MCExpression.doOperation(out nString, MCExprSymbolicOp.MCOP_PLUS, nString, fxOpl.power_Str);
                    else if (fxOpl.groupId == MCIntPattern.MCIntGroupId.MCArcxdA)
                    { // check, if term contains [asin(x), acos(x), atan(x)] as symbol (jet, not numerically evaluated, but with powered arg):
                        // since exponents were taken away, we need a different treatment:
                        bool looksOk = false;
                        // An arc function raised to any power other than "1" cannot be handled.
                        if (string.Compare(fxOpl.power_Str, "1") != 0)
                        {
                            errorText = "Bei dem Integrieren der Arc-Funktion kann das Integral wegen eines Exponenten nicht integriert werden!" +
                                "\r\nOperand: [" + fxOpl.getOperand() + "]";
                            return null;
                        }
                        // All four names are tried without stopping early; each match adds another
                        // "a" and raises nrOfSearched, which the later count check rejects.
                        foreach (string mcTrigFct in mcTrigFcts)
                        {
                            MCFctPolynom polyn = new MCFctPolynom(T, fxOpl.X_Str, mcTrigFct, t);
                            if (polyn.isFctPolynom(true))
                            {
                                List<MCFctPolynomialElement> polEl = polyn.elements;
                                if (polEl.Count == 1 && polEl[0].isOfPower(1.0))
                                {
                                    String oneDivA;
                                    MCExpression.doOperation(out oneDivA, MCExprSymbolicOp.MCOP_DIV, "1", polEl[0].arg_a);
                                    mString = mcTrigFct;
                                    MCIntTableSymbol mInt = new MCIntTableSymbol("a", oneDivA);
                                    symbolList.Add(mInt);
                                    looksOk = true;
                                    nrOfSearched++;
                                }
                            }
                        }
                        if (looksOk) continue; // in this expression is only trigonometric arc-fct $asin( . ), acos( . ), atan( . )$ registered
                        else
                        {
                            errorText = "Bei dem Integrieren der Arc-Funktion ist ein unerwarteter Operand [" + fxOpl.getOperand() + "] aufgetreten!";
                            return null;
                        }
                    }
                    else
                    {
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                            "Hier in der Integrationsgruppe der Arcus-Funktionen ist ein unbekannter Operand aufgetreten!" +
                            "\r\n\r\nOperand = [" + fxOpl.getOperand() + "]";
                        return null;
                    }
                }
                // More than one arc function in the product, or one operand matching several
                // names, is refused here.
                if (nrOfSearched > 1)
                {
                    errorText = "In der zu integrierenden Funktion sind mehrere Arc-Funktionen aufgetreten, die so nicht integriert werden können!";
                    return null;
                }
                // Only "n" and "x" are added here; "a" was already set while scanning the
                // operands.
                MCIntTableSymbol symbol = new MCIntTableSymbol("n", nString);
                symbolList.Add(symbol);
                symbol = new MCIntTableSymbol("x", t);
                symbolList.Add(symbol);
                renderSymbolList();

                createLocalSymbolList();
                MCIntResult result = null;
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    if(mcPattern.getIntPatternType() != MCIntPattern.MCIntPatternType.MCARCTRIG) continue;

                    // A pattern matches on the exponent sum and the arc-function name; the sign
                    // and exponent limits are checked afterwards by checkValidFcts.
                    if ((mcPattern as MCIntPattern_ArcTrig).isHit(nString, mString))
                    {
                        if (checkValidFcts(mcPattern, ref errorText))
                        {
                            result = new MCIntResult(mcPattern);
                            break;
                        }
                    }
                }
                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }
                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCArcxdA; }
        }
        #endregion

        #region SelvaVel.MCIntGroupMCAreaHypxdA / .Definite =============
        /// <summary>
        /// Integrates a single area-hyperbolic function (arsinh, arcosh, artanh, arcoth) of a
        /// linear argument, with no extra power of t allowed.
        /// </summary>
        private class MCIntGroupMCAreaHypxdA : MCIntGroup
        { // s.Bronstein [504 .. 511]( Kapitel 17.5.11.2.15 )
            static List<MCIntPattern> mcIntPatternList;
            /// <summary>
            /// This group has neither validity checks nor pole candidates.
            /// </summary>
            public MCIntGroupMCAreaHypxdA(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = null;
                mcIntPoleArray = null;
            }
            /// <summary>
            /// Collects this group's patterns from the global table once per type.
            /// </summary>
            static MCIntGroupMCAreaHypxdA()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern item in MCExpressionIntegration.mcIntegrationTable)
                    if (item.mcGroupId == MCIntPattern.MCIntGroupId.MCAreaHypxdA)
                        mcIntPatternList.Add(item);
            }
            protected override void attachPoles(MCIntResult result)
            { // no attachPoles(): all cases out of scope
            }
            /// <summary>
            /// Requires the product to consist of area-function operands only. Each must have power
            /// 1 and an argument that is a single first-power element; "a" becomes 1 divided by its
            /// coefficient. The pattern is chosen by function name alone.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string mString = string.Empty;
                string[] mcTrigFcts = new string[] { "arsinh", "arcosh", "artanh", "arcoth" };
                int nrOfSearched = 0;

                errorText = string.Empty;
                foreach (MCIntFxOperand fxOpl in mcIntPart.fx)
                {
                    // Unlike the arc group, any extra power of t stops the integration at once.
                    if (fxOpl.is_xPowered())
                    {
                        errorText = "Bei dem Integrieren der AreaHyperbel-Funktion kann das Integral wegen eines anderen Ausdrucks von '" + t + "' nicht integriert werden!";
                        return null;
                    }
                    if (fxOpl.groupId == MCIntPattern.MCIntGroupId.MCAreaHypxdA)
                    { // check, if term contains [arsinh(x), arcosh(x), artanh(x), arcoth(x)] as symbol (jet, not numerically evaluated, but with powered arg):
                        // since exponents were taken away, we need a different treatment:
                        bool looksOk = false;
                        if (string.Compare(fxOpl.power_Str, "1") != 0)
                        {
                            errorText = "Bei dem Integrieren der AreaHyperbel-Funktion kann das Integral wegen eines Exponenten nicht integriert werden!" +
                                "\r\nOperand: [" + fxOpl.getOperand() + "]";
                            return null;
                        }
                        foreach (string mcTrigFct in mcTrigFcts)
                        {
                            MCFctPolynom polyn = new MCFctPolynom(T, fxOpl.X_Str, mcTrigFct, t);
                            if (polyn.isFctPolynom(true))
                            {
                                List<MCFctPolynomialElement> polEl = polyn.elements;
                                if (polEl.Count == 1 && polEl[0].isOfPower(1.0))
                                {
                                    String oneDivA;
                                    MCExpression.doOperation(out oneDivA, MCExprSymbolicOp.MCOP_DIV, "1", polEl[0].arg_a);
                                    mString = mcTrigFct;
                                    MCIntTableSymbol mInt = new MCIntTableSymbol("a", oneDivA);
                                    symbolList.Add(mInt);
                                    looksOk = true;
                                    nrOfSearched++;
                                }
                            }
                        }
                        if (looksOk) continue; // in this expression is only $arsinh( . ), arcosh( . ), artanh( . ), arcoth( . )$ registered
                        else
                        {
                            errorText = "Bei dem Integrieren der AreaHyperbel-Funktion ist ein unerwarteter Operand [" + fxOpl.getOperand() + "] aufgetreten!";
                            return null;
                        }
                    }
                    else
                    {
                        errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\n" +
                            "Hier in der Integrationsgruppe der AreaHyperbel-Funktionen ist ein unbekannter Operand aufgetreten!" +
                            "\r\n\r\nOperand = [" + fxOpl.getOperand() + "]";
                        return null;
                    }
                }
                if (nrOfSearched > 1)
                {
                    errorText = "In der zu integrierenden Funktion sind mehrere AreaHyperbel-Funktionen aufgetreten, die so nicht integriert werden können!";
                    return null;
                }
                // Only "x" is added; there is no exponent symbol for this group.
                MCIntTableSymbol symbol = new MCIntTableSymbol("x", t);
                symbolList.Add(symbol);
                renderSymbolList();

                createLocalSymbolList();
                MCIntResult result = null;
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    if (mcPattern.getIntPatternType() != MCIntPattern.MCIntPatternType.MCAREAHYP) continue;

                    // Only the area-function name decides the match.
                    if ((mcPattern as MCIntPattern_AreaHyp).isHit(mString))
                    {
                        if (checkValidFcts(mcPattern, ref errorText))
                        {
                            result = new MCIntResult(mcPattern);
                            break;
                        }
                    }
                }
                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result);
                }
                return result;
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCAreaHypxdA; }
        }
        #endregion

        #region SelvaVel.MCIntGroupMCDirac ( names with qualifier "definite" use numerical methods if there are poles in ths range of integration ) =============
        /// <summary>
        /// Solves integrals over Dirac deltas by the sifting rule. The remaining factors are
        /// evaluated at the root of the delta's argument and divided by the absolute slope. The
        /// integration limits decide whether the root counts and with which sign.
        /// </summary>
        private class MCIntGroupMCDirac : MCIntGroup
        { // s.Bronstein [521.. 534]( Kapitel 17.5.11.2.17 )
            /// <summary>
            /// Supplies the limits a and b and isBestimmt, which are read after the operand scan.
            /// </summary>
            MCIntegrationParameters mcIntParams;

            public MCIntGroupMCDirac(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar, MCIntegrationParameters mcIntParams) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = null;
                mcIntPoleArray = null;
                this.mcIntParams = mcIntParams;
            }
            static MCIntGroupMCDirac()
            {
            }
            protected override void attachPoles(MCIntResult result)
            { // no attachPoles(): all cases out of scope
            }
            /// <summary>
            /// Each Dirac operand must have power 1 and a linear polynomial argument with a real
            /// root. Its absolute slope coefficient is moved into k, its roots are intersected with
            /// those of earlier deltas, and the operand is removed from fx. Operands of other
            /// groups are left in fx untouched. Each remaining root contributes the leftover
            /// factors with t replaced by that root; indefinite integrals also get a Hvs step. The
            /// contributions are added or subtracted depending on the accumulated sign.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                int diracFctCounter = 0;
                List<MCScalar> mcScalarList = null;
                bool isNegative = false;

                errorText = string.Empty;
                string primitiveArg;
                string absBcoeff;
                // Receives the delta's second argument from getFirstToThirdFctArg, which is later
                // passed on as the second argument of Hvs.
                string fctArg_b_String = "0";
                string fctArg_c_String;

                // An index loop is used because matched Dirac operands are removed from fx while
                // iterating.
                for (int opIndx = 0; opIndx < mcIntPart.fx.Count; opIndx++)
                {
                    MCIntFxOperand fxOpl = mcIntPart.fx[opIndx];
                    if (fxOpl.groupId == MCIntPattern.MCIntGroupId.MCDirac)
                    {
                        // A Dirac raised to a power other than "1" is rejected.
                        if (string.Compare(fxOpl.power_Str, "1") != 0)
                        {
                            errorText = "Bei dem Integrieren in der Dirac-Gruppe kann das Integral wegen eines Exponenten nicht integriert werden!" +
                                "\r\nOperand: [" + fxOpl.getOperand() + "]";
                            return null;
                        }
                        // the argument must be: "dirac(<Polynom>(x)"
                        MCIntegrationTerm diracTerm = T.getTermTypeData(fxOpl.X_Str, t); // typically would be "symbol" with power == 1
                        if (diracTerm.getTermType() != MCIntegrationTermType.FUNCTION)
                        {
                            errorText = "Bei dem Integrieren der Dirac-Funktion ist ein unerwarteter Term [" + fxOpl.X_Str + "] aufgetreten!";
                            return null;
                        }
                        // The XOR toggles the sign once per negative delta, so two negative deltas
                        // cancel to a positive result.
                        isNegative ^= diracTerm.negative;
                        bool looksOk = false;
                        if ((diracTerm as MCIntegrationTermFunction).fct.isDiracFunction())
                        {
                            MCExpression.getFirstToThirdFctArg((diracTerm as MCIntegrationTermFunction).fct, (diracTerm as MCIntegrationTermFunction).arg,
                                out primitiveArg, out fctArg_b_String, out fctArg_c_String);
                            absBcoeff = MCIntegrationTermFunction.getAbsBCoefficientForDirac(T, ref primitiveArg, t); // ensured absolute value of $2.55*x + 255$ to become "2.55*x", "-2.55*x" => "2.55*x", "-(2.55*x" => "2.55*x" (not: "(2.55*x)", since then a following multiplication-sign would fail. This would also happen, if not $(-2.55*x = (|2.55}*-1) * x$ in "+(2.55)"
                            // A slope magnitude of 1 adds nothing to k; any other value, such as
                            // 2.55, is kept there.
                            if (!MCExpression.isNumberOne(absBcoeff))
                                mcIntPart.k.Add(new MCIntSumOperand(string.Empty, absBcoeff));
                            MCPolynom polyn = new MCPolynom(T, primitiveArg, t);
                            // The argument must be a polynomial in t whose first element has power
                            // 1.
                            if (polyn.isPolynom(true) && polyn.elements[0].power.d_value == 1.0)
                            {
                                List<MCScalar> nullStellen;
                                // The root search must succeed and return at least one root, and
                                // the first root must be real; otherwise this operand ends in the
                                // unexpected-operand error.
                                if (polyn.getNullstellenSymbolic(out nullStellen, false) == MCPolynom.MCPolynomZeroDetectionError.NO_ERROR && nullStellen.Count > 0 && nullStellen[0].isReal())
                                {
                                    if (mcScalarList == null)
                                        mcScalarList = nullStellen;
                                    else
                                    { // create real intersection: only nulls in both sets are valid, common nulls are  in nulls[0]
                                        // Intersection in place: roots of the earlier set with no
                                        // same-valued partner in the new set are removed, and i--
                                        // keeps the index on the element that moved up. The sets
                                        // {2} and {3} leave an empty list.
                                        for (int i = 0; i < mcScalarList.Count; i++)
                                        {
                                            bool isInSet = false;
                                            foreach (MCScalar y in nullStellen)
                                                if (y.hasSameValueAs(mcScalarList[i]))
                                                {
                                                    isInSet = true;
                                                    break;
                                                }
                                            if (!isInSet) mcScalarList.RemoveAt(i--);
                                        }
                                    }
                                    looksOk = true;
                                    diracFctCounter++;
                                    // Removing the delta leaves only the other factors in fx;
                                    // these are later evaluated at the root.
                                    mcIntPart.fx.RemoveAt(opIndx--);
                                    // remove '(x-4)' to reach simplifications, since $integrate(dirac(f(x))*g(x)) == g(x0)/absAte0(f(x)) where x0 = root of $dirac(f(x)$ 
                                    // we have to decrement index, since we have so removed one element of the list at [index] which so becomes current index
                                }
                            }
                        }
                        if (!looksOk)
                        {
                            errorText = "Bei dem Integrieren der Dirac-Funktion ist ein unerwarteter Operand [" + fxOpl.getOperand() + "] aufgetreten!";
                            return null;
                        }
                    }
                }
                // A null list means no Dirac operand was processed, for example when fx held none.
                if (mcScalarList == null)
                {
                    errorText = @"In der zu integrierenden Dirac-Funktion konnte die Dirac-Funktion mit ihrem Argument nicht bearbeitet werden!";
                    return null;
                }
                // Several deltas sharing a root amount to a squared delta and are refused. Deltas
                // with disjoint roots pass on with an empty list and give the result "0".
                if (mcScalarList.Count > 0 && diracFctCounter > 1)
                {
                    errorText = @"Es wurden mehrere Diracs() mit gleichen Nullstellen im first-Argument gefunden, also letztendlich ein sqr(Dirac()), was nicht gelöst wird!";
                    return null;
                }
                // By this point at most one root is allowed to remain.
                if (mcScalarList.Count > 1)
                {
                    throw new Exception("Interner Fehler! Es wurden mehrere ([" + mcScalarList.Count.ToString() + "]) Nullstellen in der Dirac-Integration gefunden! Es darf aber nur eine Nullstelle gefunden und dann auch weiterbearbeitet weden!");
                }
                // a and b are ordered so that a is the lower limit: limits 5 and 1 give a = 1 and
                // b = 5.
                double a = mcIntParams.a.d_value < mcIntParams.b.d_value ? mcIntParams.a.d_value : mcIntParams.b.d_value;
                double b = mcIntParams.a.d_value < mcIntParams.b.d_value ? mcIntParams.b.d_value : mcIntParams.a.d_value;
                // If no root survives the limit check, the result stays "0".
                string solutionString = "0";
                foreach (MCScalar r in mcScalarList)
                {
                    string sumAddend = "1";
                    if (mcIntParams.isBestimmt) // really definite? not: xx-integrate(expr, var, -Infinity, Infinity)
                    {
                        // For a definite integral a root outside [a, b] contributes nothing; roots
                        // exactly on a limit are kept.
                        if (r.d_value < a || r.d_value > b)
                            continue;
                        // Limits given in descending order flip the sign: from 5 to 1 with root 3
                        // the contribution starts as "-1".
                        sumAddend = mcIntParams.a.d_value < mcIntParams.b.d_value ? "1" : "-1"; // ascending $dirac_f(x)*g(x)dx$ else $- dirac_f(x)*g(x)dx$
                    }
                    // if all comes in first-argument of dirac() wrt variable x as '+-coefficient*x', ...
                    foreach (MCIntFxOperand fxOpl in mcIntPart.fx)
                        MCExpression.doOperation(out sumAddend, fxOpl.hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, sumAddend, fxOpl.getOperand());
                    // After the remaining factors are folded in (operands with a numerator
                    // multiplied, the others divided), t is replaced by the root in high
                    // precision. The root is wrapped in parentheses when
                    // isToGenerallyBraceableOperand asks for it.
                    MCExpression.exchangeSymbols(ref sumAddend, t, MCExpression.isToGenerallyBraceableOperand(r.getStringValue(MCOptions.MCPrecision.HIGH)) ? ("(" + r.getStringValue(MCOptions.MCPrecision.HIGH) + ")") : r.getStringValue(MCOptions.MCPrecision.HIGH));
                    // Without limits the contribution is switched on from the root onward by
                    // multiplying with Hvs(t - r, second Dirac argument).
                    if (!mcIntParams.isBestimmt)
                    { // .. so we can multiply it with Heaviside-Fct()
                        string heavisideExpr;
                        MCExpression.doOperation(out heavisideExpr, MCExprSymbolicOp.MCOP_MINUS, t, r.getStringValue(MCOptions.MCPrecision.HIGH));
                        heavisideExpr = @"Hvs(" + heavisideExpr + "," + fctArg_b_String + ")";
                        MCExpression.doOperation(out sumAddend, MCExprSymbolicOp.MCOP_MUL, heavisideExpr, sumAddend);
                    }
                    // ... then mulPart becomes fct(r)*fx/|a|
                    MCExpression.doOperation(out solutionString, isNegative ? MCExprSymbolicOp.MCOP_MINUS : MCExprSymbolicOp.MCOP_PLUS, solutionString, sumAddend);
                }
                // The result is a ready expression string, so no pattern matching, pole attachment
                // or symbol substitution happens for this group.
                return new MCIntResult(solutionString);
            }
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCDirac; }
        }
        #endregion

        #region SelvaVel.MCIntGroupMCHvs / .Definite

        private partial class MCIntGroupMCHvs : MCIntGroup
        { // primitives with x: 
            // using occurences of Ht(), Hvs()
            public MCIntGroupMCHvs(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                // No validity checks and no pole candidates are configured for this group.
                isValidFcts = null;
                mcIntPoleArray = null;
            }
            static MCIntGroupMCHvs()
            {
            }
            protected override void attachPoles(MCIntResult result)
            { // no attachPoles(): all cases out of scope
            }
            /// <summary>
            /// Always returns null, with errorText stating that a separate method supplies the full
            /// Hvs solution.
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                errorText = @"In der Hvs()-Gruppe liefert eine spezielle Methode die gesamte Lösung, anstelle dieser solve()-Methode, die standardmäßig nur die Lösung des unbestimmten Integrals liefert!";
                return null;
            }
            /// <summary>
            /// Builds the message for a definite integral whose integrand has Hvs in the
            /// denominator and that denominator is zero from a to b. Both limits are shown in
            /// display precision.
            /// </summary>
            public string getPoleAreaErrorMessage(double a, double b, string variableName)
            {
                string errMess = "Mit den angegebenen Grenzen soll über eine Funktion integriert werden, bei der die Heaviside-Fkt. Hvs() im Nenner steht und der Nenner dann 0 wird für\r\n\n";
                errMess += "\t" + variableName + "=[" + (new MCScalar(a)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\n";
                errMess += "bis\t" + variableName + "=[" + (new MCScalar(b)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "].\r\n";
                errMess += "\r\nDas (bestimmte) Integral kann so nicht berechnet werden!\r\n\nEin evtl. numerisch ermitteltes Ergebnis variiert stark mit der numerischen Methode und ihren Stützstellen und ist in keinem Fall korrekt!";
                return errMess;
            }
        }

        #endregion
    }
}
