/*
 * Holds string constants shared by the integration groups, plus the group for hyperbolic
 * integrals. Its solve collects up to two function factors among sinh, cosh, tanh, coth, sin and
 * cos and sums x exponents into IP_n. It names the first argument a and a differing second
 * argument b in symbolList. It then matches MCHYP patterns by the function names and exponents in
 * both slots. If nothing fits, swapFS exchanges the slots and the a and b names and the search
 * runs once more. The constructor wires the two validity checks selected through isValidFctIndex,
 * and a pole at zero that attachPoles adds for certain table numbers.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        /// <summary>
        /// CRLF line break used inside every user message.
        /// </summary>
        private const string NewLine = "\r\n";
        private const string ZERO = "0", ONE = "1", ZeroString = "0";
        /// <summary>
        /// Names under which symbols are stored in and looked up from symbolList.
        /// </summary>
        private const string CONST_SYM_a = "a", CONST_SYM_b = "b", CONST_SYM_c = "c", CONST_SYM_f = "f", CONST_SYM_n = "n", CONST_SYM_x = "x";
        private const string CONST_SYM_bsc = "bsc", CONST_SYM_csc = "csc", CONST_SYM_ty = "ty";
        private const string FCT_NAME_SIN = "sin", FCT_NAME_COS = "cos", FCT_NAME_COT = "cot";
        private const string FCT_NAME_SINH = "sinh", FCT_NAME_COSH = "cosh", FCT_NAME_TANH = "tanh", FCT_NAME_COTH = "coth";

        /// <summary>
        /// Positions in isValidFcts: 0 selects the exponent check and 1 the a/b check.
        /// </summary>
        private enum MCIntFctIndex { POWERED_n = 0, AB_DIFF = 1 }

        private class MCIntGroupMCHypAx : MCIntGroup
        {
            /// <summary>
            /// Static, so it is shared by all instances and filled once from mcIntegrationTable.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// Table numbers of the sinh, cosh, tanh, coth and 1+exp integrals that receive checks.
            /// </summary>
            private enum MCIntTableHyp { CONST_BR_INT_NR_SINH = 430, CONST_BR_INT_NR_COSH = 431, CONST_BR_INT_NR_TANH = 440, CONST_BR_INT_NR_COTH = 441, CONST_BR_INT_NR_1p_EXP = 442 }

            static MCIntGroupMCHypAx()
            {
                mcIntPatternList = new List<MCIntPattern>();

                foreach (var item in mcIntegrationTable)
                {
                    if (item.mcGroupId == MCIntPattern.MCIntGroupId.MCHypAx)
                    {
                        int nr = item.mcBrIntNr;
                        // sinh and cosh integrals are checked on n, and tanh, coth and 1+exp
                        // integrals on a and b. Other hyperbolic patterns are added without an
                        // index being set here.
                        if ((nr == (int)MCIntTableHyp.CONST_BR_INT_NR_SINH) || (nr == (int)MCIntTableHyp.CONST_BR_INT_NR_COSH))
                        {
                            item.isValidFctIndex = new int[] { (int)MCIntFctIndex.POWERED_n };
                        }
                        else if ((nr == (int)MCIntTableHyp.CONST_BR_INT_NR_TANH) ||
                                 (nr == (int)MCIntTableHyp.CONST_BR_INT_NR_COTH) ||
                                 (nr == (int)MCIntTableHyp.CONST_BR_INT_NR_1p_EXP))
                        {
                            item.isValidFctIndex = new int[] { (int)MCIntFctIndex.AB_DIFF };
                        }
                        mcIntPatternList.Add(item);
                    }
                }
            }

            /// <summary>
            /// Unlike the exp group, a missing n throws here. For sinh and cosh, solution 0 needs a
            /// whole n above 0 and any other solution a whole n below -1. So n = 3 passes solution
            /// 0, while n = -1 passes neither.
            /// </summary>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;
                MCIntTableSymbol symbol;
                double n;
                MCSymTab mcScalar;

                symbol = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_n) == 0);
                if (symbol == null)
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }

                mcScalar = mcExpressionEval.eval(symbol.mcFct.fctStr);
                if (mcScalar.isRealScalar())
                {
                    n = mcScalar.mcScalar.d_value;
                    switch (mcPattern.mcBrIntNr)
                    {
                        case (int)MCIntTableHyp.CONST_BR_INT_NR_SINH:
                            if (mcPattern.solutionNr == 0)
                            {
                                isValid = MCScalar.isGanzZahl(n) && (n > 0);
                            }
                            else
                            {
                                isValid = MCScalar.isGanzZahl(n) && (n < -1.0);
                            }
                            break;
                        case (int)MCIntTableHyp.CONST_BR_INT_NR_COSH:
                            if (mcPattern.solutionNr == 0)
                            {
                                isValid = MCScalar.isGanzZahl(n) && (n > 0);
                            }
                            else
                            {
                                isValid = MCScalar.isGanzZahl(n) && (n < -1.0);
                            }
                            break;
                        default:
                            throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" + NewLine + "case: [" + mcPattern.mcBrIntNr.ToString() + "]");
                    }
                }
                else
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }


                if (!isValid)
                {
                    // Shows the evaluated scalar at display precision.
                    errorText = "Das Zwischenergebnis 'n' wurde zu n=[" + mcScalar.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] berechnet. " +
                                "Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten." + NewLine + NewLine +
                                "Integral: [" + mcPattern.initialForm + "]";
                }

                return isValid;
            }

            /// <summary>
            /// solve adds b only when a second function has a different argument. With one
            /// function, or with equal arguments, b is missing and the check fails with the a/b
            /// message. A missing a counts as 0. The check passes only when a² differs from b², so
            /// a = 2, b = -2 fails and a = 2, b = 3 passes. Table numbers other than 440, 441 and
            /// 442 leave the result false.
            /// </summary>
            private bool isValidAB(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;
                MCIntTableSymbol symbol;
                double a, b;

                symbol = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_b) == 0);
                if (symbol == null)
                {
                    b = 0.0;
                    isValid = false;
                    if (!isValid)
                    {
                        errorText = "Für diese Funktionsargumente a und b ist das ermittelte Integral nicht gültig! sqr(a) muss von sqr(b) verscheiden sein. Abhilfe schafft eine Wahl anderer Argumente." + NewLine + NewLine +
                                    "Integral: [" + mcPattern.initialForm + "]";
                    }
                    return isValid;
                }

                MCSymTab mcScalar = mcExpressionEval.eval(symbol.mcFct.fctStr);
                if (mcScalar.isRealScalar())
                {
                    b = mcScalar.mcScalar.d_value;
                }
                else
                {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }

                symbol = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                if (symbol == null)
                {
                    a = 0.0;
                }
                else
                {
                    mcScalar = mcExpressionEval.eval(symbol.mcFct.fctStr);
                    if (mcScalar.isRealScalar())
                    {
                        a = mcScalar.mcScalar.d_value;
                    }
                    else
                    {
                        throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                    }
                }

                switch (mcPattern.mcBrIntNr)
                {
                    case (int)MCIntTableHyp.CONST_BR_INT_NR_TANH:
                    case (int)MCIntTableHyp.CONST_BR_INT_NR_COTH:
                    case (int)MCIntTableHyp.CONST_BR_INT_NR_1p_EXP:
                        isValid = (a*a != b*b);
                        break;
                    default:
                        break;
                }

                if (!isValid)
                {
                    errorText = "Für diese Funktionsargumente a und b ist das ermittelte Integral nicht gültig! sqr(a) muss von sqr(b) verscheiden sein. Abhilfe schafft eine Wahl anderer Argumente." + NewLine + NewLine +
                                "Integral: [" + mcPattern.initialForm + "]";
                }

                return isValid;
            }

            /// <summary>
            /// The order of isValidFcts matches MCIntFctIndex. The pole array holds one single pole
            /// at "0".
            /// </summary>
            public MCIntGroupMCHypAx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new isValidFctDelegate[] { isValidPowered_n, isValidAB };

                mcIntPoleArray = new MCIntPole[] { new MCIntPoleSingle(ZERO) };
            }

            /// <summary>
            /// Does nothing without a pole array or a result pole list. Adds the pole at 0 for
            /// table 430 solution 1, 432, 437, 439, and 427 solution 1. The two conditions exclude
            /// each other, so at most one pole is added.
            /// </summary>
            override protected void attachPoles(MCIntResult result)
            {
                if ((mcIntPoleArray == null) || (result?.mcPoleList == null))
                {
                    return;
                }

                int mcBrIntNr = result.mcPattern.mcBrIntNr;

                int i = 0;
                if ( (mcBrIntNr == 430 && result.mcPattern.solutionNr == 1) ||
                     (mcBrIntNr == 432) ||
                     (mcBrIntNr == 437) ||
                     (mcBrIntNr == 439))
                {
                    result.mcPoleList.Add(mcIntPoleArray[i]);
                }

                i = 0;
                if ((mcBrIntNr == 427 && result.mcPattern.solutionNr == 1))
                {
                    result.mcPoleList.Add(mcIntPoleArray[i]);
                }
            }

            override public MCIntResult solve(out string errorText)
            {
                string IP_n;
                // Function names are tried in this order for each operand, and the first one under
                // which the operand parses as a single element of power 1 wins.
                string[] IP_fs = new string[] { FCT_NAME_SINH, FCT_NAME_COSH, FCT_NAME_TANH, FCT_NAME_COTH, FCT_NAME_SIN, FCT_NAME_COS };
                // Two factor slots with their function names; idxFs counts how many are filled.
                MCFctPolynomialElement[] FS = new MCFctPolynomialElement[2];
                string[] FS_Str = new string[] { string.Empty, string.Empty };
                int idxFs;
                MCIntTableSymbol symbol;
                MCIntResult result = null;

                // IP_n starts at "0" and collects x exponents symbolically.
                IP_n = ZeroString;
                errorText = string.Empty;
                idxFs = 0;

                foreach (MCIntFxOperand operand in mcIntPart.fx)
                {
                    // The slot count is checked before the operand is classified, so any third
                    // operand, an x power included, ends solve.
                    if (idxFs >= 2)
                    {
                        errorText = "Das Integral der Hyperbelfunktionen enthält zu viele unerwartete, nicht erkennbare Ausdrücke und kann nicht integriert werden!";
                        return null;
                    }

                    if (operand.is_xPowered())
                    {
                        // Exponents of several x factors are added up, so x^2 together with x^3
                        // gives 5.
                        doOperation(out IP_n, MCExpression.MCExprSymbolicOp.MCOP_PLUS, IP_n, operand.power_Str);
                    }
                    else
                    {
                        if (operand.groupId == MCIntPattern.MCIntGroupId.MCHypAx ||
                            operand.groupId == MCIntPattern.MCIntGroupId.MCSinAx ||
                            operand.groupId == MCIntPattern.MCIntGroupId.MCCosAx)
                        {
                            bool bTestFound = false;
                            for (int k = 0; k < IP_fs.Length; k++)
                            {
                                MCFctPolynom FP = new MCFctPolynom(T, operand.X_Str, IP_fs[k], t);

                                if (FP.isFctPolynom(true))
                                {
                                    List<MCFctPolynomialElement> elements = FP.elements;

                                    // Only a single first-power element counts; sums or powers
                                    // inside the operand are not accepted.
                                    if (elements.Count == 1 && elements[0].isOfPower(1.0))
                                    {
                                        FS_Str[idxFs] = IP_fs[k];
                                        FS[idxFs] = elements[0];
                                        bTestFound = true;
                                        break;
                                    }
                                }
                            }

                            if (bTestFound)
                            {
                                // The operand's own exponent replaces the element's power, so
                                // sinh(2x)^3 puts "3" into that slot.
                                FS[idxFs].power = new MCScalar(string.Empty, operand.power_Str);

                                // The first function's argument becomes a. A second function with
                                // a different argument becomes b, and one with an equal argument
                                // adds nothing.
                                MCIntTableSymbol s = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);

                                if (s == null)
                                {
                                    symbol = new MCIntTableSymbol("a", FS[idxFs].arg_a);
                                    symbolList.Add(symbol);
                                }
                                else
                                {
                                    if (!FS[idxFs].hasArg(s.mcFct.fctStr))
                                    {
                                        symbol = new MCIntTableSymbol("b", FS[idxFs].arg_a);
                                        symbolList.Add(symbol);
                                    }
                                }

                                idxFs++;
                                continue;
                            }

                            // None of the names in IP_fs produced a single first-power element.
                            errorText = "Das Integral der Hyperbelfunktionen enthält unerwartete, nicht erkennbare Ausdrücke und kann nicht integriert werden!";
                            return null;
                        }
                        else
                        {
                            errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + NewLine
                                      + "Hier in der Integrationsgruppe sinh(ax) ist ein unbekannter Operand aufgetreten!" + NewLine + NewLine
                                      + "Operand = [" + operand.getOperand() + "]";
                            return null;
                        }
                    }
                }

                // An x power is allowed only beside exactly one function. That function moves to
                // slot 1, and slot 0 gets an element built from ONE, IP_n and "1" under the name
                // t. For example, x^2*sinh(3x) gives slots (t, sinh). With two functions or none,
                // the integral is rejected.
                if (string.Compare(IP_n, ZeroString) != 0)
                {
                    if (idxFs == 1)
                    {
                        FS[1] = FS[0];
                        FS_Str[1] = FS_Str[0];

                        FS[0] = new MCFctPolynomialElement(new MCExpressionPlausibility(T), ONE, IP_n, "1");
                        FS_Str[0] = t;
                        idxFs++;
                    }
                    else
                    {
                        errorText = "Das Integral der Hyperbelfunktionen enthält neben solcher Funktionen noch unerwartete Ausdrücke '" + t + "' und kann nicht integriert werden!";
                        return null;
                    }
                }

                // A single function without an x power gets a second slot named "1", built from
                // ONE, ZERO and "a*x", so the patterns always compare two slots.
                if (idxFs == 1)
                {
                    FS[1] = new MCFctPolynomialElement(new MCExpressionPlausibility(T), ONE, ZERO, "a*x");
                    FS_Str[1] = ONE;
                }

                // n takes the power of slot 0: the x exponent when one was found, otherwise the
                // first function's exponent.
                symbol = new MCIntTableSymbol(CONST_SYM_n, FS[0].powerStr, false);
                symbolList.Add(symbol);

                symbol = new MCIntTableSymbol(CONST_SYM_x, t, false);
                symbolList.Add(symbol);

                renderSymbolList();

                createLocalSymbolList();

                // Pattern selection
                foreach (MCIntPattern item in mcIntPatternList)
                {
                    // isHit compares both slots' names and powers, and the first matching pattern
                    // that also passes checkValidFcts is taken.
                    if (item.getIntPatternType() == MCIntPattern.MCIntPatternType.MCHYP && 
                        (item as MCIntPattern_Hyp).isHit(FS_Str[0], FS[0].powerStr, FS_Str[1], FS[1].powerStr) &&
                        checkValidFcts(item, ref errorText))
                    {
                        result = new MCIntResult(item);
                        break;
                    }
                } //  foreach (MCIntPattern item in mcIntPatternList)


                // With two filled slots, the x slot included, the order is swapped and every
                // pattern is tried again. A single function has nothing to swap.
                if (result == null && idxFs>1)
                {
                    swapFS(FS_Str, FS);
                    // The local list is rebuilt because swapFS may have renamed a and b.
                    createLocalSymbolList();

                    // Pattern selection
                    foreach (MCIntPattern item in mcIntPatternList)
                    {
                        if (item.getIntPatternType() == MCIntPattern.MCIntPatternType.MCHYP &&
                            (item as MCIntPattern_Hyp).isHit(FS_Str[0], FS[0].powerStr, FS_Str[1], FS[1].powerStr) &&
                            checkValidFcts(item, ref errorText))
                        {
                            result = new MCIntResult(item);
                            break;
                        }
                    } //  foreach (MCIntPattern item in mcIntPatternList)
                }


                if (result != null)
                {
                    attachPoles(result);
                    substituteSymbols(result); // resubstitute 
                }

                return result;
            }

            /// <summary>
            /// Exchanges the two slots. When both an a and a b symbol exist, it also swaps their
            /// names, so each argument name moves with its function.
            /// </summary>
            private void swapFS(string[] fsFctStr, MCFctPolynomialElement[] fsElement)
            {
                MCIntTableSymbol symbolA = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_a) == 0);
                MCIntTableSymbol symbolB = symbolList.Find(x => string.Compare(x.mcFct.name, CONST_SYM_b) == 0);
                if (symbolA != null && symbolB != null)
                {
                    symbolA.mcFct.name = CONST_SYM_b;
                    symbolB.mcFct.name = CONST_SYM_a;
                }

                string tmpFctStr = fsFctStr[0];
                fsFctStr[0] = fsFctStr[1];
                fsFctStr[1] = tmpFctStr;

                MCFctPolynomialElement tmpFsElement = fsElement[0];
                fsElement[0] = fsElement[1];
                fsElement[1] = tmpFsElement;
            }

            /// <summary>
            /// Identifies this group as the hyperbolic handler to its callers.
            /// </summary>
            override public MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCHypAx;
            }
        }

    }
}
