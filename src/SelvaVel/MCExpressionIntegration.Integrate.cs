/*
 * Computes an antiderivative of a function string, and a bounded result for definite integrals, by
 * looking up pattern groups. integrate normalizes the input and parses it with the recursive
 * getTermTypeData into a term object. It normalizes that term and splits it into integration
 * parts, then classifies each part into a table group, builds the matching group object and solves
 * it. Tangent and cotangent parts that fail are rewritten by changeToSinAxCosAx into sine/cosine
 * form and solved once more. Per-part results, poles and unsolved remainders are merged into one
 * total result, and any remainder is wrapped as an Int(...) term. Symbol classification in
 * integrationSymLook and isFunctional reads both the user symbol list and the static integration
 * symbol table.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using static SelvaVel.MCOptions;
using static SelvaVel.MCExpression;
using System.Windows;
using static SelvaVel.MCIntegration;
using static SelvaVel.MCExpressionPlausibility;
using System.Resources;

namespace SelvaVel
{
	public partial class MCExpressionIntegration : MCExpression
    {

        /// <summary>
        /// Each constructor only forwards its arguments to the matching MCExpression constructor;
        /// no integration-specific state is set up here.
        /// </summary>
        public MCExpressionIntegration() : base()
        {
        }

        public MCExpressionIntegration(MCExpression mcExpr) : base(mcExpr)
        {
        }

        public MCExpressionIntegration(List<MCSymTab> list) : base(list)
        {
        }

        public MCExpressionIntegration(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL)
        {
        }

        /// <summary>
        /// Returns the static mcIntegrationTable array itself, not a copy, so every caller shares
        /// it and any change to an element is visible everywhere.
        /// </summary>
        public static MCIntPattern[] getMCIntegrationTable()
        {
            return mcIntegrationTable;
        }

        /// <summary>
        /// Linear search over the integration symbol table for an entry whose initialForm equals
        /// str; the first hit is returned and null means the name is not an integration symbol.
        /// </summary>
        private static MCIntSymTab isIntegrationApplicationSymbol(string str)
        {
            for(int i=0;i<mcIntegrationSymTabStartArray.Length;i++)
            {
                if (string.Compare(mcIntegrationSymTabStartArray[i].initialForm, str) == 0)
                    return mcIntegrationSymTabStartArray[i];
            }

            return null;
        }

        /// <summary>
        /// Folds one more function group id into the group id collected so far. An undefined former
        /// id simply takes the other one. Any mix of MCSinAx, MCCosAx and MCSinAxCosAx becomes
        /// MCSinAxCosAx: former MCSinAx with other MCCosAx gives MCSinAxCosAx. All remaining pairs
        /// keep the numerically larger enum value, so reordering MCIntGroupId changes which group
        /// wins.
        /// </summary>
        private static MCIntPattern.MCIntGroupId getPriorFctGroupId(MCIntPattern.MCIntGroupId former_gId, MCIntPattern.MCIntGroupId other_gId)
        {
            MCIntPattern.MCIntGroupId mcNewGId = MCIntPattern.MCIntGroupId.MCUndef;

            if (former_gId == MCIntPattern.MCIntGroupId.MCUndef)
            {
                mcNewGId = other_gId;
            }
            else if((former_gId == MCIntPattern.MCIntGroupId.MCSinAx && (other_gId == MCIntPattern.MCIntGroupId.MCCosAx || other_gId == MCIntPattern.MCIntGroupId.MCSinAxCosAx)) ||
                    (former_gId == MCIntPattern.MCIntGroupId.MCCosAx && (other_gId == MCIntPattern.MCIntGroupId.MCSinAx || other_gId == MCIntPattern.MCIntGroupId.MCSinAxCosAx)) ||
                    (former_gId == MCIntPattern.MCIntGroupId.MCSinAxCosAx && (other_gId == MCIntPattern.MCIntGroupId.MCSinAx || other_gId == MCIntPattern.MCIntGroupId.MCCosAx)))
            {
                mcNewGId = MCIntPattern.MCIntGroupId.MCSinAxCosAx;
            }
            else
            {
                // Reached also for equal ids, such as MCSinAx with MCSinAx, where Max simply
                // returns that same id.
                mcNewGId = (MCIntPattern.MCIntGroupId)Math.Max((int)former_gId, (int)other_gId);
            }

            return mcNewGId;
        }

        /// <summary>
        /// Scans every symbol or number token in str and reports whether any integration function
        /// of kind MCFct1, MCFct2 or MCFct3 has an argument that depends on t. groupId is the
        /// combination of all such functions' groups via getPriorFctGroupId. It stays MCUndef, and
        /// the result is false, when only numbers, unknown names or t-independent functions occur.
        /// </summary>
        private bool isFunctional(string str, string t, out MCIntPattern.MCIntGroupId groupId)
        {
            MCIntSymTab mcFound = null;
            groupId = MCIntPattern.MCIntGroupId.MCUndef;

            foreach (Match match in rxSymbolOrNumber.Matches(str))
            {
                // Tokens starting with a digit are numbers and can never be function names.
                if (char.IsDigit(match.Value[0]))
                    continue;

                mcFound = isIntegrationApplicationSymbol(match.Value);
                if (mcFound == null)
                    continue;

                if (mcFound.mcIntExprId == MCIntSymTab.MCIntExprId.MCFct1 || 
                    mcFound.mcIntExprId == MCIntSymTab.MCIntExprId.MCFct2 ||
                    mcFound.mcIntExprId == MCIntSymTab.MCIntExprId.MCFct3)
                {
                    // The partial expression is cut from the function name onwards, and removing
                    // the name's length leaves the bracketed argument, whose inner text is then
                    // taken.
                    string strArgument = determineNextPartialExpression(str.Substring(match.Index));
                    strArgument = determineInnerRoundBrackets(strArgument.Substring(match.Length));

                    // A function whose argument does not contain t behaves like a constant and
                    // must not influence the group.
                    if (isReallyIndependentOf(strArgument, t))
                        continue;

                    groupId = getPriorFctGroupId(groupId, mcFound.mcGroupId);
                }
            }

            return (groupId != MCIntPattern.MCIntGroupId.MCUndef);
        }

        /// <summary>
        /// Classifies one token for integration in a fixed order: null or empty gives null, the
        /// integration variable t gives MCVar, and a leading digit gives MCNumber via
        /// rxNumberAtStart or null if that regex fails. Names are then looked up as user symbols or
        /// integration table entries. The new entry takes over the user symbol's data through
        /// copyTo.
        /// </summary>
        private MCIntSymTab integrationSymLook(string str, string t)
        {
            MCIntSymTab mcIntSymTab = null;
            MCSymTab mcp;
            bool isAlreadyChecked = false;
            if (str == null || str.Length == 0) return null;

            if (string.Compare(str, t) == 0)
            {
                mcIntSymTab = new MCIntSymTab(str, MCIntSymTab.MCIntExprId.MCVar);
                return mcIntSymTab;
            }

            if (char.IsDigit(str[0]))
            {
                Match match = rxNumberAtStart.Match(str);
                if (match.Success)
                {
                    mcIntSymTab = new MCIntSymTab(match.Value, MCIntSymTab.MCIntExprId.MCNumber);
                    return mcIntSymTab;
                }
                else
                {
                    return null;
                }
            }

            // For names longer than two characters, when the user symbol list exceeds
            // userSymListSearchThreshold, the integration table is searched first. A built-in name
            // then shadows a user symbol of the same name, while in all other cases user symbols
            // win.
            if ((str.Length > 2) &&
                (mcSymTabList.Count > userSymListSearchThreshold))
            {
                mcIntSymTab = isIntegrationApplicationSymbol(str);
                if (mcIntSymTab != null)
                    return mcIntSymTab;

                // Marks the table as already searched so the fallback below does not repeat the
                // lookup.
                isAlreadyChecked = true;
            }

            // First user symbol with exactly this name; the lookup is linear over mcSymTabList.
            mcp = mcSymTabList.Find(x => string.Compare(x.name, str) == 0);
            if (mcp != null)
            {
                // Only scalar, matrix and user-function symbols are mapped; a found symbol of any
                // other id yields null and does not fall back to the integration table.
                if (mcp.id == MCSymTab.MCExprId.MCScalar)
                    mcIntSymTab = new MCIntSymTab(str, MCIntSymTab.MCIntExprId.MCConst);

                else if (mcp.id == MCSymTab.MCExprId.MCMatrix)
                    mcIntSymTab = new MCIntSymTab(str, MCIntSymTab.MCIntExprId.MCMatrix);

                else if (mcp.id == MCSymTab.MCExprId.MCFctUser)
                    mcIntSymTab = new MCIntSymTab(str, MCIntSymTab.MCIntExprId.MCFctUser);

                if (mcIntSymTab != null)
                    mcp.copyTo(mcIntSymTab);

                return mcIntSymTab;
            }
            else if (!isAlreadyChecked)
            {
                // The name is not a user symbol and the table has not been tried yet, so the table
                // decides.
                return isIntegrationApplicationSymbol(str);
            }

            // Only reached when the table was already searched without success and no user symbol
            // matched, so this returns null.
            return mcIntSymTab;
        }

        /// <summary>
        /// Parses str into an integration term by walking its consecutive partial expressions. The
        /// first one starts a numerator. A leading '+' or '-' closes the current summand and starts
        /// a new one, '*' extends the numerator, and '/' extends the denominator. A single partial
        /// expression is resolved to a variable, constant, number, function, matrix, user function
        /// or matrix element, recursing into round brackets. Several partial expressions become a
        /// product, fraction or sum, and an empty str ends in the exception at the bottom.
        /// </summary>
        private MCIntegrationTerm getTermTypeData(string str, string t)
        {
            string strExpr;                 // Teilausdruck
            int index = 0;                  // Start-Index von strExpr innerhalb von str
            int count = 0;                  // Anzahl der Teilausdrücke im str
            bool isNegativ = false;         // true falls Ausdruck negativ
            List<MCIntSumOperand> list = null;              // falls Summenterm: Liste aller Sumanden
            MCIntegrationTerm mcIntTerm = null;             // zurückzugebender Integrationsterm
            MCIntSumOperand mcIntSumOp = new MCIntSumOperand();                        // Container des Summanden bestehend aus Zähler, Nenner und Faktor

            // index advances by each partial expression's length, so the partial expressions must
            // be exact consecutive substrings of str for the loop to end at its length.
            while (index < str.Length)
            {
                strExpr = determineNextPartialExpression(str.Substring(index));
                if (strExpr == null)
                {
                    // A null partial expression means the rest of str could not be split, which is
                    // treated as a parse error.
                    throw new Exception("Unerwarteter Teilausdruck in Integrationsterm-Ermittlungsroutine!:\r\n" + limitedOnEPSL(str, 64));
                }

                count++;

                // Zähler des aktuellen Summanden und damit auch der Zähler selbst noch nicht gesetzt
                if (!mcIntSumOp.hasNumerator())
                {
                    mcIntSumOp.numerator = strExpr;
                }
                // nächster Summand im Zähler gefunden
                else if ((strExpr[0] == '+') || (strExpr[0] == '-'))
                {
                    if (list == null)
                        list = new List<MCIntSumOperand>();

                    list.Add(mcIntSumOp);

                    mcIntSumOp = new MCIntSumOperand();
                    // A leading minus stays in the new numerator so the summand keeps its sign,
                    // while a leading plus is dropped.
                    mcIntSumOp.numerator = (strExpr[0] == '-') ? strExpr : strExpr.Substring(1);
                }
                // Multiplikationsoperator im Zähler gefunden
                else if (strExpr[0] == '*')
                {
                    // The operator is kept, so for "a*b" the numerator grows from "a" to "a*b".
                    mcIntSumOp.numerator += strExpr;
                }
                // Divisionsoperator gefunden => Nenner wird gesetzt
                else if (strExpr[0] == '/')
                {
                    if (!mcIntSumOp.hasDenominator())
                    {
                        // The '/' itself is removed so that only the divisor text is stored.
                        mcIntSumOp.denominator = strExpr.Substring(1);
                    }
                    else
                    {
                        // Repeated divisions are joined with '*', since a/b/c equals a/(b*c):
                        // partial expressions "a", "/b", "/c" give numerator "a" and denominator
                        // "b*c".
                        mcIntSumOp.denominator += '*' + strExpr.Substring(1);
                    }
                }
                else
                {
                    throw new Exception("Unerwartete Zeichenkette [" + strExpr + "] in Integrationsberechnung!:\r\n" + limitedOnEPSL(str, 64));
                }

                index += strExpr.Length;
            }

            // A single partial expression: leading signs and enclosing round brackets are peeled
            // off until a symbol or number starts s.
            if (count == 1)
            {
                string s = mcIntSumOp.numerator;
                Match match;

                // The loop ends only by returning in the bracket branch or once s no longer starts
                // with a sign or '('; isNegativ holds the sign state determined by isNegative.
                while ((s[0] == '-') || (s[0] == '+') || (s[0] == '('))
                {
                  if (s[0] == '(')
                    {
                        if ((s[s.Length - 1] != ')') && (s[s.Length - 1] != ']'))
                            throw new Exception("Schließende Klammer unvollständig gesetzt in Integrationsberechnung:\r\n[" + s + "] !");

                        int countClosingBrackets;
                        string strInnerExprOfRoundBrackets = determineInnerRoundBrackets2(s, out countClosingBrackets);
                        if (strInnerExprOfRoundBrackets == null)
                            throw new Exception("Runde Klammern unvollständig gesetzt in Integrationsberechnung:\r\n[" + s + "] !");

                        // If the round brackets do not span all of s, the rest must be a matrix
                        // index. For s "(A+B)[1,2]" with countClosingBrackets 1: 3+2=5 is less
                        // than 10, the index text "1,2" is taken, and the check below requires
                        // 3+2+3+2=10 to equal the length of s.
                        if ((strInnerExprOfRoundBrackets.Length + 2 * countClosingBrackets) < s.Length)
                        {
                            string strInnerExprOfMatrixBrackets = determineInnerMatrixBrackets(s.Substring(strInnerExprOfRoundBrackets.Length + 2 * countClosingBrackets));
                            if (strInnerExprOfMatrixBrackets == null)
                                throw new Exception("Erwartete Klammern eines Matrixelements unvollständig gesetzt in Integrationsberechnung:\r\n[" + s + "] !");

                            if (s.Length != (strInnerExprOfRoundBrackets.Length + 2 * countClosingBrackets + strInnerExprOfMatrixBrackets.Length + 2))
                                throw new Exception("Unvollständiger Ausdruck in Integrationsberechnung:\r\n[" + s + "] !");

                            // A bracketed expression with an index is a matrix element without a
                            // symbol entry, hence the null symbol.
                            mcIntTerm = new MCIntegrationTermMatrixElement(this, null, strInnerExprOfRoundBrackets, "[" + strInnerExprOfMatrixBrackets + "]", isNegativ);
                            return mcIntTerm;
                        }

                        // Plain bracketed content is parsed recursively, and an outer minus flips
                        // the sign of whatever term comes back.
                        mcIntTerm = getTermTypeData(strInnerExprOfRoundBrackets, t);
                        if (isNegativ)
                            mcIntTerm.negative = !mcIntTerm.negative;
                        
                        return mcIntTerm;
                    }
                    else if ((s[0] == '-') || (s[0] == '+'))
                    {
                        isNegativ = isNegative(s, out s);
                    }
                }

                // The symbol or number at the start of s decides the term type; each case checks
                // that nothing, or only a permitted bracket suffix, follows it.
                match = rxSymbolOrNumberAtStart.Match(s);
                if (match.Success)
                {
                    MCIntSymTab mcIntSymTab = integrationSymLook(match.Value, t);
                    if (mcIntSymTab == null)
                    {
                        throw new Exception("Unbekanntes Symbol [" + match.Value + "] in Integrationsberechnung!:\r\n" + limitedOnEPSL(str, 64));
                    }

                    switch (mcIntSymTab.mcIntExprId)
                    {
                        case MCIntSymTab.MCIntExprId.MCVar:
                            // Variables, constants and numbers must make up all of s; any trailing
                            // text is rejected.
                            if (s.Length != match.Length)
                                throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn die Integrationsvariable erkannt:\r\n[" + limitedOnEPSL(s, 64) + "]");

                            mcIntTerm = new MCIntegrationTermVariable(this, s, isNegativ);
                            break;

                        case MCIntSymTab.MCIntExprId.MCConst:
                            if (s.Length != match.Length)
                                throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Konstante erkannt:\r\n[" + limitedOnEPSL(s, 64) + "]");

                            mcIntTerm = new MCIntegrationTermConstant(this, s, isNegativ);
                            break;

                        case MCIntSymTab.MCIntExprId.MCNumber:
                            if (s.Length != match.Length)
                                throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Zahl erkannt:\r\n[" + limitedOnEPSL(s, 64) + "]");

                            mcIntTerm = new MCIntegrationTermNumber(this, s, isNegativ);
                            break;

                        case MCIntSymTab.MCIntExprId.MCFct1:
                        case MCIntSymTab.MCIntExprId.MCFct2:
                        case MCIntSymTab.MCIntExprId.MCFct3:
                            if (s.Length != match.Length)
                            {
                                // A function name must be followed directly by '(' and s must end
                                // with ')' or ']', for example "sin(2*x)" or "f(x)[1]".
                                if ((s[match.Length] != '(') || ((s[s.Length - 1] != ')') && (s[s.Length - 1] != ']')))
                                    throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Funktion erkannt:\r\n[" + limitedOnEPSL(s, 64) + "]");
                            }

                            // A trailing ']' on a function that is not borderable makes the whole
                            // thing a matrix element of the function result; otherwise the text
                            // after the table name is the function argument.
                            if ((s.Length != match.Length) && (s[s.Length - 1] == ']') &&
                                 !mcIntSymTab.isBorderableFunction())
                                mcIntTerm = new MCIntegrationTermMatrixElement(this, mcIntSymTab, s.Substring(0, match.Length), s.Substring(match.Length), isNegativ);

                            else
                                mcIntTerm = new MCIntegrationTermFunction(this, mcIntSymTab, s.Substring(mcIntSymTab.name.Length), isNegativ);

                            break;

                        case MCIntSymTab.MCIntExprId.MCFctUser:
                            if (s.Length != match.Length)
                            {
                                // User functions and matrices accept only an index suffix in
                                // square brackets, as in "M[1,2]".
                                if ((s[match.Length] != '[') || (s[s.Length - 1] != ']'))
                                    throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Anwender-Funktion erkannt:\r\n[" + limitedOnEPSL(s, 64) + "]");
                            }

                            if (s.Length != match.Length)
                                mcIntTerm = new MCIntegrationTermMatrixElement(this, mcIntSymTab, s.Substring(0, match.Length), s.Substring(match.Length), isNegativ);

                            else
                                mcIntTerm = new MCIntegrationTermUserFunction(this, mcIntSymTab, isNegativ);

                            break;

                        case MCIntSymTab.MCIntExprId.MCMatrix:
                            if (s.Length != match.Length)
                            {
                                if ((s[match.Length] != '[') || (s[s.Length - 1] != ']'))
                                    throw new Exception("Keine gültige Zeichenfolge! Es wurde lediglich zu Beginn eine Matrix erkannt:\r\n[" + limitedOnEPSL(s, 64) + "]");
                            }

                            if (s.Length != match.Length)
                                mcIntTerm = new MCIntegrationTermMatrixElement(this, mcIntSymTab, s.Substring(0, match.Length), s.Substring(match.Length), isNegativ);

                            else
                                mcIntTerm = new MCIntegrationTermMatrix(this, mcIntSymTab, isNegativ);
                            break;

                        default:
                            throw new Exception("Unerwartetes Symbol [" + s + "] in Integrationsberechnung!:\r\n" + limitedOnEPSL(str, 64));
                    }
                    return mcIntTerm;
                }
                throw new Exception("Kein gültiges Symbol [" + s + "] in Integrationsberechnung!:\r\n" + limitedOnEPSL(str, 64));
            }
            // count >= 2
            else
            {
                // count is not 1 here; this check keeps count 0 from an empty str out, which falls
                // through to the exception below.
                if (count > 1)
                {
                    // No '+' or '-' summand boundary was seen, so the single summand is a fraction
                    // if it has a denominator and a product otherwise.
                    if (list == null)
                    {
                        if (mcIntSumOp.hasDenominator())
                            mcIntTerm = new MCIntegrationTermFraction(this, mcIntSumOp);

                        else
                            mcIntTerm = new MCIntegrationTermProduct(this, mcIntSumOp);

                    }
                    else
                    {
                        // The summand still being built was never added to the list inside the
                        // loop and is appended last. For "a*b-c" the list holds "a*b" and "-c".
                        if (mcIntSumOp.hasNumerator())
                            list.Add(mcIntSumOp);

                        mcIntTerm = new MCIntegrationTermSum(this, list);
                    }
                }
            }

            if (mcIntTerm == null)
                throw new Exception("Integrationsterm str=[" + limitedOnEPSL(str, 64) + "] mit t=[" + limitedOnEPSL(t, 64) + "] konnte nicht erkannt werden!");

            return mcIntTerm;
        }

        /// <summary>
        /// Rewrites tangent or cotangent factors of a part whose group is MCTanAx or MCCotAx into
        /// sine and cosine factors. tan(u)^p becomes sin(u)^p·cos(u)^(-p) and cot(u)^p becomes
        /// cos(u)^p·sin(u)^(-p). Sine and cosine factors with the first rewritten argument are then
        /// merged by adding their powers, and the part is regrouped as MCSinAxCosAx with a new
        /// group object. Returns true only if at least one factor was rewritten, which tells the
        /// caller to solve again.
        /// </summary>
        bool changeToSinAxCosAx(MCIntegrationPart mcIntPart)
        {
            bool needsRecalculation = false;
            string needsRecalculationArg = string.Empty;
            MCExpressionPlausibility mcPlb = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);

            for (int i=0; i<mcIntPart.fx.Count;i++)
            {
                MCIntFxOperand fxOp = mcIntPart.fx[i];

                if (mcIntPart.groupId == MCIntPattern.MCIntGroupId.MCTanAx && fxOp.groupId == MCIntPattern.MCIntGroupId.MCTanAx)
                {
                    // The factor must really parse as a tan function; other factors in the tan
                    // group are left untouched.
                    MCIntegrationTerm tanAxTerm = getTermTypeData(fxOp.X_Str, mcIntPart.t);

                    if (tanAxTerm.getTermType() == MCIntegrationTermType.FUNCTION &&
                        ((MCIntegrationTermFunction)tanAxTerm).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTan)
                    {
                        MCIntFxOperand fxOpLeave = (MCIntFxOperand)fxOp.getCopy();

                        fxOpLeave.X_Str = "cos" + ((MCIntegrationTermFunction)tanAxTerm).arg;
                        MCExpression.doOperation(out fxOpLeave.power_Str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, fxOpLeave.power_Str, null);
                        fxOpLeave.groupId = MCIntPattern.MCIntGroupId.MCCosAx;
                        // The cosine copy is inserted right after the current factor, and ++i
                        // skips it so it is not examined again in this loop.
                        mcIntPart.fx.Insert(++i, fxOpLeave);

                        fxOp.X_Str = "sin" + ((MCIntegrationTermFunction)tanAxTerm).arg;
                        // A negative tan term is expressed by putting the minus on the new sine
                        // factor, since -tan(u) equals (-sin(u))/cos(u).
                        if (tanAxTerm.negative)
                            MCExpression.doOperation(out fxOp.X_Str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, fxOp.X_Str, null);
                        fxOp.groupId = MCIntPattern.MCIntGroupId.MCSinAx;

                        // Only the argument of the first rewritten factor is remembered; merging
                        // below considers sine and cosine factors of that argument only.
                        if (!needsRecalculation)
                            needsRecalculationArg = ((MCIntegrationTermFunction)tanAxTerm).arg;
                        needsRecalculation = true;
                    }
                }

                else if ((mcIntPart.groupId == MCIntPattern.MCIntGroupId.MCCotAx && fxOp.groupId == MCIntPattern.MCIntGroupId.MCCotAx))
                {
                    MCIntegrationTerm cotAxTerm = getTermTypeData(fxOp.X_Str, mcIntPart.t);

                    if (cotAxTerm.getTermType() == MCIntegrationTermType.FUNCTION &&
                        ((MCIntegrationTermFunction)cotAxTerm).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCot)
                    {
                        MCIntFxOperand fxOpLeave = (MCIntFxOperand)fxOp.getCopy();

                        // Mirror of the tangent case: the copy carries sin(u) with the negated
                        // power and the original becomes cos(u), carrying any minus sign.
                        fxOpLeave.X_Str = "sin" + ((MCIntegrationTermFunction)cotAxTerm).arg;
                        MCExpression.doOperation(out fxOpLeave.power_Str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, fxOpLeave.power_Str, null);
                        fxOpLeave.groupId = MCIntPattern.MCIntGroupId.MCSinAx;
                        mcIntPart.fx.Insert(++i, fxOpLeave);

                        fxOp.X_Str = "cos" + ((MCIntegrationTermFunction)cotAxTerm).arg;
                        if (cotAxTerm.negative)
                            MCExpression.doOperation(out fxOp.X_Str, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, fxOp.X_Str, null);
                        fxOp.groupId = MCIntPattern.MCIntGroupId.MCCosAx;

                        if (!needsRecalculation)
                            needsRecalculationArg = ((MCIntegrationTermFunction)cotAxTerm).arg;
                        needsRecalculation = true;
                    }
                }
            }

            // Merge pass: the first sine factor and the first cosine factor whose argument equals
            // the remembered one, as judged by isEqualMathExpression, absorb the powers of later
            // ones. For example sin(u)^3 and sin(u)^-1 collapse into one sine factor whose power
            // is the sum of 3 and -1.
            if (needsRecalculation)
            {
                MCIntFxOperand sinFxOp = null;
                MCIntFxOperand cosFxOp = null;
                for (int i=0; i<mcIntPart.fx.Count; i++)
                {
                    MCIntFxOperand fxOp = mcIntPart.fx[i];
                    if (fxOp.groupId == MCIntPattern.MCIntGroupId.MCSinAx) 
                    {
                        MCIntegrationTerm term = getTermTypeData(fxOp.X_Str, mcIntPart.t);
                        if (term.getTermType() == MCIntegrationTermType.FUNCTION &&
                            ((MCIntegrationTermFunction)term).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin &&
                            mcPlb.isEqualMathExpression(((MCIntegrationTermFunction)term).arg, needsRecalculationArg))
                        {
                            if (sinFxOp == null)
                            {
                                sinFxOp = fxOp;
                            }
                            else
                            {
                                MCExpression.doOperation(out sinFxOp.power_Str, MCExprSymbolicOp.MCOP_PLUS, sinFxOp.power_Str, fxOp.power_Str);
                                // RemoveAt with i-- keeps the index on the element that slides
                                // into the removed slot.
                                mcIntPart.fx.RemoveAt(i--);
                            }
                        }

                    } else if (fxOp.groupId == MCIntPattern.MCIntGroupId.MCCosAx)
                    {
                        MCIntegrationTerm term = this.getTermTypeData(fxOp.X_Str, mcIntPart.t);
                        if (term.getTermType() == MCIntegrationTermType.FUNCTION &&
                            ((MCIntegrationTermFunction)term).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos &&
                            mcPlb.isEqualMathExpression(((MCIntegrationTermFunction)term).arg, needsRecalculationArg))
                        {
                            if (cosFxOp == null)
                            {
                                cosFxOp = fxOp;
                            }
                            else
                            {
                                MCExpression.doOperation(out cosFxOp.power_Str, MCExpression.MCExprSymbolicOp.MCOP_PLUS, cosFxOp.power_Str, fxOp.power_Str);
                                mcIntPart.fx.RemoveAt(i--);
                            }
                        }
                    }
                }

                // The group object is rebuilt because the previous one was created for the tan or
                // cot group of this part.
                mcIntPart.groupId = MCIntPattern.MCIntGroupId.MCSinAxCosAx;
                mcIntPart.mcIntGroup = new MCIntGroupMCSinAxCosAx(this, mcIntPart, mcIntPart.t);
            }

            return needsRecalculation;
        }

        /// <summary>
        /// Integrates mcIntParams.mcFct with respect to mcIntParams.variable and fills
        /// mcTotalIntegrationResult. The order matters: normalize and parse, split into parts,
        /// classify and solve each part, merge part results, collect poles, check poles for
        /// definite integrals, then sum strings and values. The return code starts as NO_ERROR and
        /// can be lowered by the merge or a failed Heaviside solution. A non-real numeric value
        /// ends as SOLUTION_NO_REAL_SCALAR, and a failed pole check throws instead of returning.
        /// </summary>
        public MCIntegrationReturnCode integrate(MCIntegrationParameters mcIntParams,
                                                 out MCIntegrationResult mcTotalIntegrationResult)
        {
            string exprList = string.Empty;
            string exprPartialResultStr;
            MCIntegrationReturnCode mcIntReturnCode = MCIntegrationReturnCode.NO_ERROR;

            // The result and pole lists must exist before any part is merged, because merging and
            // pole collection append to them.
            mcTotalIntegrationResult = new MCIntegrationResult();
            mcTotalIntegrationResult.mcResultList = new List<MCIntegrationResult>();
            mcTotalIntegrationResult.mcPoleList = new List<MCIntPole>();

            string t = mcIntParams.variable.name;
            MCOptions mcMainOption = MCOptions.getMainOptionElement();

            // Unsolved remainders of all parts are added symbolically onto this "0", so the text
            // stays "0" only if nothing is left unsolved.
            string total_integral_remaining = "0";

            MCExpressionPlausibility mcPlb = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);
            string strTerm = mcIntParams.mcFct.fctStr;
            // Internal symbols are replaced and simplified first, and the plausibility check then
            // yields the normalized text the parser works on.
            string strTermNormalized = mcPlb.checkPlausibility(replaceInternalSymbolsWithSimplify(strTerm));


            // The parsed term is normalized with respect to t before seperateAndFree splits the
            // normalized text into separately integrable parts.
            MCIntResult mcIntResult = this.getTermTypeData(strTermNormalized, t).normalize(t, false);
            List<MCIntegrationPart> mcIntParts = seperateAndFree(mcIntResult.str, t);

            foreach (MCIntegrationPart mcIntPart in mcIntParts)
            {
                // The complete original text of the part is kept before classification changes its
                // state.
                mcIntPart.orgExprStr = mcIntPart.reassembleComplete();

                // Table groups of the part's factors are determined first; getFinalGroupId reduces
                // them to the single group id that picks the group object below.
                mcIntPart.determineTableGroups();
                mcIntPart.groupId = mcIntPart.getFinalGroupId();

                // Erzeugen des Bildungsvorschriftobjektes
                switch (mcIntPart.groupId)
                {
                    // 1.
                    case MCIntPattern.MCIntGroupId.MCConst:
                        mcIntPart.mcIntGroup = new MCIntGroupMCConst(this, mcIntPart, t);
                        break;

                    // 2. 
                    case MCIntPattern.MCIntGroupId.MCPower:
                    case MCIntPattern.MCIntGroupId.MCPowerSqrt:
                        mcIntPart.mcIntGroup = new MCIntGroupMCPower(this, mcIntPart, t);
                        break;

                    // 3.
                    case MCIntPattern.MCIntGroupId.MCAxpB:
                        mcIntPart.mcIntGroup = new MCIntGroupMCAxpB(this, mcIntPart, t);
                        break;

                    // 4.
                    case MCIntPattern.MCIntGroupId.MCAx2pBxpC:
                        mcIntPart.mcIntGroup = new MCIntGroupMCAx2pBxpC(this, mcIntPart, t);
                        break;

                    // 5.
                    case MCIntPattern.MCIntGroupId.MCA2px2:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA2px2(this, mcIntPart, t);
                        break;

                    // 6.
                    case MCIntPattern.MCIntGroupId.MCA2mx2:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA2mx2(this, mcIntPart, t);
                        break;

                    // 7.
                    case MCIntPattern.MCIntGroupId.MCA3px3:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA3px3(this, mcIntPart, t);
                        break;

                    // 8.
                    case MCIntPattern.MCIntGroupId.MCA3mx3:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA3mx3(this, mcIntPart, t);
                        break;

                    // 9.
                    case MCIntPattern.MCIntGroupId.MCA4px4:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA4px4(this, mcIntPart, t);
                        break;

                    // 10.
                    case MCIntPattern.MCIntGroupId.MCA4mx4:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA4mx4(this, mcIntPart, t);
                        break;

                    // 11.
                    case MCIntPattern.MCIntGroupId.MCA2pB2xSqrtx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA2pB2xSqrtx(this, mcIntPart, t);
                        break;

                    // 12.
                    case MCIntPattern.MCIntGroupId.MCA2mB2xSqrtx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA2mB2xSqrtx(this, mcIntPart, t);
                        break;

                    // 13.
                    case MCIntPattern.MCIntGroupId.MCA4px2Sqrtx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA4px2Sqrtx(this, mcIntPart, t);
                        break;

                    // 14.
                    case MCIntPattern.MCIntGroupId.MCA4mx2Sqrtx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCA4mx2Sqrtx(this, mcIntPart, t);
                        break;

                    // 15.
                    case MCIntPattern.MCIntGroupId.MCSqrtAxpB:
                    case MCIntPattern.MCIntGroupId.MCSqrtAxpBSqrtFxpG:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSqrtAxpB(this, mcIntPart, t);
                        break;

                    // 16.
                    case MCIntPattern.MCIntGroupId.MCSqrtA2mx2:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSqrtA2mx2(this, mcIntPart, t);
                        break;

                    // 17.
                    case MCIntPattern.MCIntGroupId.MCSqrtx2pA2:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSqrtx2pA2(this, mcIntPart, t);
                        break;

                    // 18.
                    case MCIntPattern.MCIntGroupId.MCSqrtx2mA2:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSqrtx2mA2(this, mcIntPart, t);
                        break;

                    // 19.
                    case MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSqrtAx2pBxpC(this, mcIntPart, t);
                        break;

                    // 20.
                    case MCIntPattern.MCIntGroupId.MCSinAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSinAx(this, mcIntPart, t);
                        break;

                    // 21.
                    case MCIntPattern.MCIntGroupId.MCCosAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCCosAx(this, mcIntPart, t);
                        break;

                    // 22.
                    case MCIntPattern.MCIntGroupId.MCSinAxCosAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCSinAxCosAx(this, mcIntPart, t);
                        break;

                    // 23.
                    case MCIntPattern.MCIntGroupId.MCTanAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCTanAx(this, mcIntPart, t);
                        break;

                    // 24.
                    case MCIntPattern.MCIntGroupId.MCCotAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCCotAx(this, mcIntPart, t);
                        break;

                    // 25.
                    case MCIntPattern.MCIntGroupId.MCHypAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCHypAx(this, mcIntPart, t);
                        break;

                    // 26.
                    case MCIntPattern.MCIntGroupId.MCExpAx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCExpAx(this, mcIntPart, t);
                        break;

                    // 27.  ∫1/(a+x)*dx
                    case MCIntPattern.MCIntGroupId.MCLnx:
                        mcIntPart.mcIntGroup = new MCIntGroupMCLnx(this, mcIntPart, t);
                        break;

                    // 28. ∫1/√(a²-x²)*dx = arcsin(x/a) + Const
                    case MCIntPattern.MCIntGroupId.MCArcxdA:
                        mcIntPart.mcIntGroup = new MCIntGroupMCArcxdA(this, mcIntPart, t);
                        break;

                    // 29. ∫1/√(x²+a²)*dx = arsinh(x/a) = ln(√(a²+x²)+x) + Const
                    case MCIntPattern.MCIntGroupId.MCAreaHypxdA:
                        mcIntPart.mcIntGroup = new MCIntGroupMCAreaHypxdA(this, mcIntPart, t);
                        break;

                    // 30. Dirac Integration:        ∫ f*Dirac(g(x)) dx. mit g(x) Nullstellen xn            = f(xn)/|g'(xn)| == Integralwert
                    case MCIntPattern.MCIntGroupId.MCDirac:
                        // Only the Dirac group receives mcIntParams as well.
                        mcIntPart.mcIntGroup = new MCIntGroupMCDirac(this, mcIntPart, t, mcIntParams);
                        break;

                    // 31. Heaviside Integration
                    case MCIntPattern.MCIntGroupId.MCHvs:
                        mcIntPart.mcIntGroup = new MCIntGroupMCHvs(this, mcIntPart, t);
                        break;

                    // An unknown group leaves mcIntGroup null, so the null-conditional solve below
                    // gives a null result and the part is merged as unsolved.
                    default:
                        mcIntPart.mcIntGroup = null;
                        exprPartialResultStr = "Fehler in der Integration: nicht verarbeitbarer oder unbekannter Typ des Integrals!\nId = [" + mcIntPart.groupId.ToString() + "]";
                        break;

                }

                // The switch created an MCIntGroupMCHvs for this id, so the cast matches. The
                // Heaviside group writes directly into the total result and skips
                // mergeResultToTotalResult; a failure only downgrades the return code.
                if (mcIntPart.groupId == MCIntPattern.MCIntGroupId.MCHvs)
                {
                    if(! ((MCIntGroupMCHvs)mcIntPart.mcIntGroup).solveTotalHvsIntegral(mcIntParams, mcTotalIntegrationResult, out exprPartialResultStr))
                    {
                        mcIntReturnCode = MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION;
                    }
                    
                } else {
                    mcIntPart.mcIntResult = mcIntPart.mcIntGroup?.solve(out exprPartialResultStr);
                    if (mcIntPart.mcIntResult == null)
                    {
                        // Only tan and cot parts whose first solve gave null are retried, after
                        // being rewritten into sine/cosine form; if nothing could be rewritten,
                        // the null result stays.
                        if (mcIntPart.groupId == MCIntPattern.MCIntGroupId.MCTanAx || mcIntPart.groupId == MCIntPattern.MCIntGroupId.MCCotAx)
                        {
                            if (changeToSinAxCosAx(mcIntPart))
                            {
                                mcIntPart.mcIntResult = mcIntPart.mcIntGroup?.solve(out exprPartialResultStr);
                            }
                        }
                    }
                    // Every non-Heaviside part is merged, solved or not, and the merge receives
                    // the return code by reference so it can change it.
                    mcIntPart.mergeResultToTotalResult(mcIntParams, mcTotalIntegrationResult, ref mcIntReturnCode, false);
                }
            }

            string expr_str;

            // Poles reported by the individual results are gathered into the total pole list;
            // results without a pole list are skipped.
            foreach (MCIntegrationResult mcItr in mcTotalIntegrationResult.mcResultList)
            {
                if (mcItr.mcPoleList != null)
                {
                    foreach (MCIntPole p in mcItr.mcPoleList) 
                        mcTotalIntegrationResult.mcPoleList.Add(p);
                }
            }


            // For a definite integral the collected poles are checked against the bounds; a
            // failing check aborts with its message as an exception rather than a return code.
            if (mcIntParams.isBestimmt &&
                !mcTotalIntegrationResult.poleCheck(this, mcIntParams, out expr_str))
            {
                throw new Exception(expr_str);
            }

            // Remainders, antiderivative strings, definite-integral strings and numeric values of
            // all results are summed, each symbolically or numerically.
            foreach (MCIntegrationResult mcItr in mcTotalIntegrationResult.mcResultList)
            {
                MCExpression.doOperation(out total_integral_remaining, MCExpression.MCExprSymbolicOp.MCOP_PLUS, total_integral_remaining, mcItr.termUnsolved);
                MCExpression.doOperation(out mcTotalIntegrationResult.solvedResultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcTotalIntegrationResult.solvedResultStr, mcItr.solvedResultStr);
                MCExpression.doOperation(out mcTotalIntegrationResult.bestimmtesIntegralResultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcTotalIntegrationResult.bestimmtesIntegralResultStr, mcItr.bestimmtesIntegralResultStr);
                mcTotalIntegrationResult.resultValue += mcItr.resultValue;
            }
            // Without any remainder, the displayed integral result is just the solved
            // antiderivative.
            mcTotalIntegrationResult.integralResultStr = mcTotalIntegrationResult.solvedResultStr;

            // The test is a plain string comparison, so only the exact text "0" counts as fully
            // solved. Otherwise a remainder "exp(x^2)" with t "x" becomes "Int(exp(x^2),x)" and is
            // added to the solved part. For definite integrals it is also added with the bounds
            // appended in square brackets.
            if (string.Compare(total_integral_remaining, "0") != 0)
            {
                total_integral_remaining = "Int(" + total_integral_remaining + "," + t + ")";
                mcTotalIntegrationResult.termUnsolved = total_integral_remaining;
                MCExpression.doOperation(out mcTotalIntegrationResult.integralResultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcTotalIntegrationResult.solvedResultStr, mcTotalIntegrationResult.termUnsolved);
                if (mcIntParams.isBestimmt)
                {
                    string strBounds = "[" + mcIntParams.a.getStringValue(MCPrecision.HIGH) + "," + mcIntParams.b.getStringValue(MCPrecision.HIGH) + "]";
                    MCExpression.doOperation(out mcTotalIntegrationResult.bestimmtesIntegralResultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcTotalIntegrationResult.bestimmtesIntegralResultStr, total_integral_remaining + strBounds);
                }
            }

            // Set last, so it replaces any earlier code, including
            // PARTIALLY_OR_COMPLETELY_NO_SOLUTION.
            if (!mcTotalIntegrationResult.resultValue.isReal())
            {
                mcIntReturnCode = MCIntegrationReturnCode.SOLUTION_NO_REAL_SCALAR;
            }

            return mcIntReturnCode;
        }

    }
}
