/*
 * Works out definite integrals whose integrand contains the Heaviside function Hvs, and defines
 * the symbol-table entry that plausibility checking uses. The nested group class takes the first
 * operand tagged with the Hvs group and finds the rightmost Hvs call whose second argument depends
 * on the integration variable. It replaces that call by 1 or by 0 in two copies of the operand
 * string. It then splits the range at the root of a linear argument, or keeps it whole for a
 * constant one. For each part it rewrites the operand in place, reassembles and checks the
 * integrand, integrates it through T and merges the result into the caller's total. MCPlbSymTab
 * adds an id, an inverse name, three scalar values and a symmetry to MCSymTab, and copies them
 * together with the base fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using static System.Windows.Forms.AxHost;
using static System.Windows.Forms.LinkLabel;

namespace SelvaVel
{
    #region class MCExpression

    public partial class MCExpressionIntegration : MCExpression
    {
        #region auxiliary classes

        /// <summary>
        /// Classifies an integrand term. The members count up from 0 in declaration order, so
        /// MATRIX_ELEMENT is 10, while UNKNOWN_SYMBOL is pinned at 99. solveTotalHvsIntegral
        /// compares against FUNCTION to see whether the operand itself is a Heaviside function.
        /// </summary>
        public enum MCIntegrationTermType
        {
            UNDEFINED, PRODUCT, FRACTION, SUM, FUNCTION, CONSTANT, MATRIX, NUMBER, VARIABLE,
            USER_FUNCTION,    // for integration with user-function
            MATRIX_ELEMENT,   // Element of a matrix
            UNKNOWN_SYMBOL = 99
        };

        #endregion auxilary classes

        #region integration of terms with functions with one argument: class MCIntGroupMCHvs

        private partial class MCIntGroupMCHvs : MCIntGroup
        {
            /// <summary>
            /// Replaces the Hvs call by 1 on the sub-range where the code treats it as switched on
            /// and by 0 on the rest, then integrates each version over its own sub-range and merges
            /// it into mcTotalIntegrationResult. Returns true only if every integration it ran
            /// returned NO_ERROR. Throws for indefinite integrals, a missing Hvs symbol, a non-real
            /// exponent or offset, and a negative exponent on a 0-replaced range.
            /// </summary>
            public bool solveTotalHvsIntegral(MCIntegrationParameters mcIntParams, MCIntegrationResult mcTotalIntegrationResult, out string errorText)
            {
                // errorText is an out parameter and must be set on every path; an empty string
                // means no message, which is what the early false returns for unmatched cases
                // leave.
                errorText = string.Empty;

                // success never changes, so every "!success" return is simply false.
                bool success = true;
                // Splitting at a root needs the numeric limits a and b, so only definite integrals
                // are accepted.
                if (!mcIntParams.isBestimmt)
                {
                    throw new Exception("Das Integral sollte symbolisch unbestimmt, also allgemein ohne Grenzen, berechnet werden!\r\nIntegrale mit der Heaviside-Funktion Hvs() können aber symbolisch wie auch numerisch nur als bestimmte Integrale (mit oberer und unterer Grenze) berechnet werden!");
                }

                // Return codes of the one-part and zero-part integrations. Both start as NO_ERROR,
                // so a range needing only one part is judged by that part alone.
                MCIntegration.MCIntegrationReturnCode mcintrc = MCIntegration.MCIntegrationReturnCode.NO_ERROR;
                MCIntegration.MCIntegrationReturnCode mcintrc2 = MCIntegration.MCIntegrationReturnCode.NO_ERROR;

                // Root of a linear Hvs argument; it is only set in the linear case.
                MCScalar nullstelleOne = null;

                errorText = string.Empty;

                // The evaluator is kept in the field and later evaluates the exponent and the
                // offset argument.
                mcExpressionEval = new MCExpressionEval(T);
                // The Hvs symbol entry is what getFirstAndSecondFctArg uses to split the call's
                // arguments.
                MCIntSymTab mcHeavisideFunction = isIntegrationApplicationSymbol("Hvs");
                if (mcHeavisideFunction == null)
                {
                    throw new Exception("Configuration Error: Symbol [Hvs] not found!");
                }

                // Only the first operand in the MCHvs group is handled: every path inside that
                // branch returns, so later operands are never examined.
                for (int i = 0; i < mcIntPart.fx.Count; i++)
                {
                    MCIntFxOperand operand = mcIntPart.fx[i];
                    if (operand.groupId == MCIntPattern.MCIntGroupId.MCHvs)
                    {
                        bool found = false;

                        // operandStr_pos will hold the operand with the call replaced by 1,
                        // operandStr_neg with 0. Both start from the unmodified string, so neither
                        // replacement sees the other.
                        string operandStr = operand.getOperand();
                        string operandStr_pos = operandStr;
                        string operandStr_neg = operandStr;

                        // Scanning the symbol and number matches backwards visits the rightmost
                        // Hvs first. An earlier Hvs is reached only when the later ones have a
                        // second argument independent of t.
                        MatchCollection args = rxSymbolOrNumber.Matches(operandStr);
                        for (int j = args.Count - 1; j >= 0; j--)
                        {
                            // Exact, case-sensitive match against the function name.
                            if (string.Compare(args[j].Value, "Hvs") == 0)
                            {
                                // rest[0] repraesentiert den ersten Wert im Rest, also den ersten Parameter der MCise_Function
                                string firstArgOfFunction =
                                    getFirstAndSecondFctArg(mcHeavisideFunction, operandStr.Substring(args[j].Index + args[j].Length), out string secondArgOfFunction, out string argOfFunction);

                                // The offset argument must not depend on t. If it does, the method
                                // returns false at once with a message, even if other Hvs calls
                                // remain.
                                if (!T.isReallyIndependentOf(argOfFunction, t))
                                {
                                    errorText += "Der zweite (Offset-) Parameter [" + limitedOnEPSL(argOfFunction) + "] der Heaviside-Funktion ist von [" + t + "] abhängig.";
                                    return !success;
                                }

                                // Only a call whose second argument varies with t needs the range
                                // split; otherwise the loop moves on to the previous match.
                                if (!T.isReallyIndependentOf(secondArgOfFunction, t))
                                {
                                    // first ersetze _3*Hvs(_1-_2) durch _3*Hvs(1)
                                    operandStr_pos = operandStr_pos.Substring(0, args[j].Index) + "1" + operandStr_pos.Substring(args[j].Index + args[j].Length + firstArgOfFunction.Length + 2); // + 2 == Länge der Hvs-Klammern
                                    // The cut removes the name, the length of firstArgOfFunction
                                    // and the two brackets, so the text from the match start
                                    // through the closing bracket becomes a single digit.
                                    operandStr_neg = operandStr_neg.Substring(0, args[j].Index) + "0" + operandStr_neg.Substring(args[j].Index + args[j].Length + firstArgOfFunction.Length + 2);

                                    // One checker is shared by every integrand reassembled below.
                                    MCExpressionPlausibility mcplb = new MCExpressionPlausibility(T, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);

                                    // powerMCSymTab stays null unless the operand's base is itself
                                    // an Hvs function, so the negative-exponent checks apply only
                                    // then.
                                    MCSymTab powerMCSymTab = null;
                                    double powerDbl = 0.0;

                                    MCIntegrationTerm termData = T.getTermTypeData(operand.X_Str, t);
                                    if (termData.getTermType() == MCIntegrationTermType.FUNCTION && (termData as MCIntegrationTermFunction).fct.isHeavisideFunction())
                                    {
                                        powerMCSymTab = mcExpressionEval.eval(operand.power_Str, 0);
                                        if (!powerMCSymTab.isRealScalar())
                                        {
                                            throw new Exception("Der Exponent der Hvs()-Funktion ist kein reeller Skalar!");
                                        }
                                        // The exponent is kept as a double; a negative value
                                        // matters because 0 raised to a negative power is
                                        // undefined on a 0-replaced range.
                                        powerDbl = powerMCSymTab.mcScalar.d_value;
                                    }

                                    // The limits are ordered so the range cases don't depend on
                                    // the integration direction; the copies below still keep the
                                    // caller's order of a and b.
                                    double minLimitDbl = (mcIntParams.a.d_value <= mcIntParams.b.d_value) ? mcIntParams.a.d_value : mcIntParams.b.d_value;
                                    double maxLimitDbl = (mcIntParams.a.d_value <= mcIntParams.b.d_value) ? mcIntParams.b.d_value : mcIntParams.a.d_value;

                                    // The second argument is parsed as a polynomial in t, and its
                                    // first element decides between the linear and the constant
                                    // case.
                                    MCPolynom pol = new MCPolynom(T, secondArgOfFunction, t);
                                    if (pol.isPolynom(true))
                                    {
                                        // Linear case with real coefficients: the sign of the
                                        // coefficient tells on which side of the root the call is
                                        // replaced by 1.
                                        if (pol.elements[0].isOfPower(1.0) && ! pol.hasComplexCoefficients)
                                        {
                                            // Ax+B als Argument der Heaviside-Funktion
                                            // Nullstelle des Polynoms
                                            List<MCScalar> nullstellen;
                                            // Exactly one symbolic root is required; otherwise
                                            // nothing is set and the method ends in the false
                                            // return below.
                                            if (pol.getNullstellenSymbolic(out nullstellen, false) == MCPolynom.MCPolynomZeroDetectionError.NO_ERROR && nullstellen.Count == 1)
                                            {
                                                nullstelleOne = nullstellen[0];

                                                double nullstelleOneDbl = nullstelleOne.d_value;

                                                // [a,b] == (minLimitDbl, maxLimitDbl)
                                                MCIntegrationParameters mcDefinedOnePart = null;
                                                MCIntegrationParameters mcDefinedZeroPart = null;

                                                // The root lies in the closed range, endpoints
                                                // included, so both sub-ranges are integrated.
                                                // Example: a=0, b=4, argument 2t-2 gives root 1 and
                                                // coefficient 2. The one-part is then [1,4] and the
                                                // zero-part [0,1]. With a=4, b=0 they become [4,1]
                                                // and [1,0], keeping the direction.
                                                if (minLimitDbl <= nullstelleOneDbl && nullstelleOneDbl <= maxLimitDbl)
                                                {
                                                    // Fall:  Heaviside-Hilfs- Nullstelle  liegt in der Mitte von [a,b]
                                                    mcDefinedOnePart = mcIntParams.getCopy();
                                                    mcDefinedZeroPart = mcIntParams.getCopy();

                                                    // With a positive slope the one-part lies above the
                                                    // root, so the root becomes the lower end of the
                                                    // one-part in the ordered range.
                                                    if (pol.elements[0].coefficient.d_value > 0.0)
                                                    {
                                                        // wenn der linke Wert der Intgrationsgrenze auch der Integrandlimes ist, dann muss er in die integration.a geschrieben werden
                                                        if (mcIntParams.a.d_value <= mcIntParams.b.d_value)
                                                        {
                                                            mcDefinedOnePart.a = nullstelleOne;
                                                            mcDefinedZeroPart.b = nullstelleOne;
                                                        }
                                                        else
                                                        {
                                                            mcDefinedOnePart.b = nullstelleOne;
                                                            mcDefinedZeroPart.a = nullstelleOne;
                                                        }

                                                        // The zero-part here runs from the lower limit to
                                                        // the root, so the error message names that
                                                        // interval.
                                                        if (powerMCSymTab != null && powerDbl < 0.0)
                                                        {
                                                            throw new Exception(getPoleAreaErrorMessage(minLimitDbl, nullstelleOneDbl, t));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With a negative slope the one-part lies below the
                                                        // root, so the roles of a and b are swapped compared
                                                        // with the positive case.
                                                        if (mcIntParams.a.d_value <= mcIntParams.b.d_value)
                                                        {
                                                            mcDefinedOnePart.b = nullstelleOne;
                                                            mcDefinedZeroPart.a = nullstelleOne;
                                                        }
                                                        else
                                                        {
                                                            mcDefinedOnePart.a = nullstelleOne;
                                                            mcDefinedZeroPart.b = nullstelleOne;
                                                        }

                                                        // Now the zero-part is the interval from the root to
                                                        // the upper limit.
                                                        if (powerMCSymTab != null && powerDbl < 0.0)
                                                        {
                                                            throw new Exception(getPoleAreaErrorMessage(nullstelleOneDbl, maxLimitDbl, t));
                                                        }
                                                    }
                                                }
                                                else if (nullstelleOneDbl <= minLimitDbl)
                                                {
                                                    // Root below the range with a positive slope: the
                                                    // whole range is a one-part; otherwise it is a
                                                    // zero-part.
                                                    if (pol.elements[0].coefficient.d_value > 0.0)
                                                    {
                                                        mcDefinedOnePart = mcIntParams.getCopy();
                                                    }
                                                    else
                                                    {
                                                        mcDefinedZeroPart = mcIntParams.getCopy();

                                                        if (powerMCSymTab != null && powerDbl < 0.0)
                                                        {
                                                            throw new Exception(getPoleAreaErrorMessage(minLimitDbl, maxLimitDbl, t));
                                                        }
                                                    }
                                                }
                                                else if (maxLimitDbl <= nullstelleOneDbl)
                                                {
                                                    // Root above the range: a negative slope makes the
                                                    // whole range a one-part, a positive slope a
                                                    // zero-part.
                                                    if (pol.elements[0].coefficient.d_value < 0.0)
                                                    {
                                                        mcDefinedOnePart = mcIntParams.getCopy();
                                                    }
                                                    else
                                                    {
                                                        mcDefinedZeroPart = mcIntParams.getCopy();

                                                        if (powerMCSymTab != null && powerDbl < 0.0)
                                                        {
                                                            throw new Exception(getPoleAreaErrorMessage(minLimitDbl, maxLimitDbl, t));
                                                        }
                                                    }
                                                }

                                                MCIntegrationResult mcDefinedOnePartIntegrationResult = null;
                                                MCIntegrationResult mcDefinedZeroPartIntegrationResult = null;

                                                // The operand is rewritten in place, in its
                                                // numerator if it has one and otherwise in its
                                                // denominator, so that reassemble_fx builds the
                                                // integrand with the replacement.
                                                if (mcDefinedOnePart != null)
                                                {
                                                    found = true;

                                                    if (operand.hasNumerator())
                                                    {
                                                        operand.numerator = operandStr_pos;
                                                    }
                                                    else
                                                    {
                                                        operand.denominator = operandStr_pos;
                                                    }

                                                    // The reassembled integrand passes the plausibility
                                                    // check before it is wrapped as a function and
                                                    // integrated by T.
                                                    mcDefinedOnePart.mcFct = new MCFct("Hvs1RekFct", mcplb.checkPlausibility(mcIntPart.reassemble_fx()));
                                                    mcintrc = T.integrate(mcDefinedOnePart, out mcDefinedOnePartIntegrationResult);
                                                    // mcIntResult is overwritten here; when both parts
                                                    // run, it ends up holding the zero-part's result.
                                                    mcIntPart.mcIntResult = (mcintrc == MCIntegration.MCIntegrationReturnCode.NO_ERROR) ? new MCIntResult(mcDefinedOnePartIntegrationResult.bestimmtesIntegralResultStr) : null;
                                                    // The code is passed by reference, so the value
                                                    // tested on return is whatever the merge leaves in
                                                    // it.
                                                    mcIntPart.mergeResultToTotalResult(mcDefinedOnePart, mcTotalIntegrationResult, ref mcintrc, true);
                                                }
                                                if (mcDefinedZeroPart != null)
                                                {
                                                    found = true;

                                                    if (operand.hasNumerator())
                                                    {
                                                        // The one-part rewrite is overwritten here, which is
                                                        // harmless because operandStr_neg was built from the
                                                        // original string.
                                                        operand.numerator = operandStr_neg;
                                                    }
                                                    else
                                                    {
                                                        operand.denominator = operandStr_neg;
                                                    }

                                                    mcDefinedZeroPart.mcFct = new MCFct("Hvs0RekFct", mcplb.checkPlausibility(mcIntPart.reassemble_fx()));
                                                    mcintrc2 = T.integrate(mcDefinedZeroPart, out mcDefinedZeroPartIntegrationResult);
                                                    mcIntPart.mcIntResult = (mcintrc2 == MCIntegration.MCIntegrationReturnCode.NO_ERROR) ? new MCIntResult(mcDefinedZeroPartIntegrationResult.bestimmtesIntegralResultStr) : null;
                                                    mcIntPart.mergeResultToTotalResult(mcDefinedZeroPart, mcTotalIntegrationResult, ref mcintrc2, true);
                                                }

                                                // If no range case set a part, control falls through
                                                // to the false return.
                                                if (mcDefinedOnePart != null || mcDefinedZeroPart != null)
                                                {
                                                    // Both codes must be NO_ERROR; a part that did not
                                                    // run left its code at NO_ERROR.
                                                    return (mcintrc == MCIntegration.MCIntegrationReturnCode.NO_ERROR && mcintrc2 == MCIntegration.MCIntegrationReturnCode.NO_ERROR);
                                                }
                                            }
                                        }
                                        else if (pol.elements[0].isOfPower(0.0) && ! pol.hasComplexCoefficients)
                                        {
                                            // The offset must evaluate to a real scalar because
                                            // mcHeaviside takes it as a double.
                                            MCSymTab mcHeavisideParamSymTab = mcExpressionEval.eval(argOfFunction, 0);
                                            if (!mcHeavisideParamSymTab.isRealScalar())
                                            {
                                                throw new Exception("Der 2. Heaviside-Parameter [" + limitedOnEPSL(argOfFunction) + "] ist kein reeller Skalar!");
                                            }

                                            // A result of 1.0 integrates the whole range with the
                                            // call replaced by 1.
                                            if (mcHeaviside(pol.elements[0].coefficient.d_value, mcHeavisideParamSymTab.mcScalar.d_value) == 1.0)
                                            {
                                                found = true;

                                                MCIntegrationParameters mcintPartIntegrationParams = null;
                                                MCIntegrationResult mcintPartIntegrationResult = null;

                                                mcintPartIntegrationParams = mcIntParams.getCopy();

                                                if (operand.hasNumerator())
                                                {
                                                    operand.numerator = operandStr_pos;
                                                }
                                                else
                                                {
                                                    operand.denominator = operandStr_pos;
                                                }

                                                mcintPartIntegrationParams.mcFct = new MCFct("Hvs1RekFct", mcplb.checkPlausibility(mcIntPart.reassemble_fx()));
                                                mcintrc = T.integrate(mcintPartIntegrationParams, out mcintPartIntegrationResult);

                                                mcIntPart.mcIntResult = (mcintrc == MCIntegration.MCIntegrationReturnCode.NO_ERROR) ? new MCIntResult(mcintPartIntegrationResult.bestimmtesIntegralResultStr) : null;
                                                mcIntPart.mergeResultToTotalResult(mcintPartIntegrationParams, mcTotalIntegrationResult, ref mcintrc, true);

                                                return mcintrc == MCIntegration.MCIntegrationReturnCode.NO_ERROR;
                                            }
                                            else if (mcHeaviside(pol.elements[0].coefficient.d_value, mcHeavisideParamSymTab.mcScalar.d_value) == 0.0)
                                            {
                                                found = true;

                                                MCIntegrationParameters mcintPartIntegrationParams = null;
                                                MCIntegrationResult mcintPartIntegrationResult = null;

                                                mcintPartIntegrationParams = mcIntParams.getCopy();

                                                // The whole range is 0-replaced, so a negative
                                                // exponent is reported over the full interval.
                                                if (powerMCSymTab != null && powerDbl < 0.0)
                                                {
                                                    throw new Exception(getPoleAreaErrorMessage(minLimitDbl, maxLimitDbl, t));
                                                }

                                                if (operand.hasNumerator())
                                                {
                                                    operand.numerator = operandStr_neg;
                                                }
                                                else
                                                {
                                                    operand.denominator = operandStr_neg;
                                                }

                                                mcintPartIntegrationParams.mcFct = new MCFct("Hvs0RekFct", mcplb.checkPlausibility(mcIntPart.reassemble_fx()));
                                                mcintrc = T.integrate(mcintPartIntegrationParams, out mcintPartIntegrationResult);

                                                mcIntPart.mcIntResult = (mcintrc == MCIntegration.MCIntegrationReturnCode.NO_ERROR) ? new MCIntResult(mcintPartIntegrationResult.bestimmtesIntegralResultStr) : null;
                                                mcIntPart.mergeResultToTotalResult(mcintPartIntegrationParams, mcTotalIntegrationResult, ref mcintrc, true);

                                                return mcintrc == MCIntegration.MCIntegrationReturnCode.NO_ERROR;
                                            }
                                        }
                                    }

                                    // Reached when the argument is not a polynomial, has complex
                                    // coefficients, has no single root, matches no range case, or
                                    // mcHeaviside gives neither 1 nor 0. errorText stays empty.
                                    return ! success;
                                }
                            }
                        }
                        // Reached only when no Hvs match has a t-dependent second argument. found
                        // is always false here, because every path that sets it returns before
                        // this line.
                        errorText = "Bei dem Integrieren der Heaviside-Funktion ist ein unerwarteter Operand [" + operand.getOperand() + "] aufgetreten! (found=[" + found.ToString() + "])";

                        return (!success);
                    }
                }

                // No operand belongs to the Hvs group: the result is false with an empty
                // errorText.
                return !success;
            }

            /// <summary>
            /// Reports the group this class handles, the same id that solveTotalHvsIntegral filters
            /// operands by.
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType()
            {
                return MCIntPattern.MCIntGroupId.MCHvs;
            }
        }
        #endregion integration of terms with functions with one argument: class MCIntGroupMCHvs
    }

    #endregion MCExpression

    #region class MCPlbSymTab    

    /// <summary>
    /// Ein MCPlbSymTab ist ein Symboltabelleneintrag für eine Funktion in einem MCPlbExpressions.
    /// </summary>
    public class MCPlbSymTab : MCSymTab
    {
        #region members
        /// <summary>
        /// The kind of plausibility expression; every constructor except the full one and the id
        /// one leaves it as MCUndef.
        /// </summary>
        public MCPlbExprId plbId;

        /// <summary>
        /// Name of the inverse function; it is the empty string unless the full constructor
        /// supplies one.
        /// </summary>
        public string inverse;           // diese Funktion hat GENAU eine Umkerfunktion (True), NUR für SymTab[]

        /// <summary>
        /// These three scalars are null unless the full constructor supplies them. Copies share the
        /// same MCScalar objects rather than duplicating them.
        /// </summary>
        public MCScalar Value0;
        public MCScalar Value1;
        public MCScalar ValueNeg1;

        /// <summary>
        /// Symmetry defaults to MCNONE in every constructor except the full one.
        /// </summary>
        public MCPlbSymmetry symmetry;
        #endregion members

        #region static members

        /// <summary>
        /// Values run from 0 to 8 in declaration order, from MCUndef to MCFctUser, while MCEol is
        /// pinned at 99.
        /// </summary>
        public enum MCPlbExprId { MCUndef = 0, MCConst, MCNumber, MCMatrix, MCFct1, MCFct2, MCFct3, MCFct4, MCFctUser, MCEol = 99};
        /// <summary>
        /// MCNONE is 0, MCODD 1, MCEVEN 2 and MCUNDEF 3.
        /// </summary>
        public enum MCPlbSymmetry {MCNONE = 0, MCODD, MCEVEN, MCUNDEF};

        /// <summary>
        /// Shared scalar instances for 0, 1 and -1, tagged INTERMEDIATE. Being static, one object
        /// of each serves every user of the class.
        /// </summary>
        public static MCScalar mcScalar0 = new MCScalar("0", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
        public static MCScalar mcScalar1 = new MCScalar("1", 1.0, MCScalar.MCScalarType.INTERMEDIATE);
        public static MCScalar mcScalarNeg1 = new MCScalar("-1", -1.0, MCScalar.MCScalarType.INTERMEDIATE);

        #endregion members

        /// <summary>
        /// Standard Konstruktor.
        /// </summary>
        public MCPlbSymTab() : base()
        {
            // The defaults here are repeated by the named constructor, so a change to one should
            // be made in both.
            plbId = MCPlbExprId.MCUndef;
            inverse = string.Empty;
            Value0 = null;
            Value1 = null;
            ValueNeg1 = null;
            symmetry = MCPlbSymmetry.MCNONE;
        }

        /// <summary>
        /// Eine MCPlbSymTab mit Namen.
        /// </summary>
        /// <param name="n">Name des Intermediate-Ausdrucks</param>
        public MCPlbSymTab(string n) : base(n)
        {
            plbId = MCPlbExprId.MCUndef;
            inverse = string.Empty;
            Value0 = null;
            Value1 = null;
            ValueNeg1 = null;
            symmetry = MCPlbSymmetry.MCNONE;
        }

        /// <summary>
        /// Same defaults as the named constructor, except that the id is taken from the caller.
        /// </summary>
        public MCPlbSymTab(string n, MCPlbExprId i) : base(n)
        {
            plbId = i;
            inverse = string.Empty;
            Value0 = null;
            Value1 = null;
            ValueNeg1 = null;
            symmetry = MCPlbSymmetry.MCNONE;
        }

        /// <summary>
        /// MCPlbSymTab mit Wert
        /// </summary>
        /// <param name="n">Name des  MCPlbSymTab</param>
        public MCPlbSymTab(string n, MCPlbExprId i, string inv, MCPlbSymmetry s, MCScalar val0, MCScalar val1, MCScalar valNeg1) : base(n)
        {
            // Sets every field at once. The scalars are stored as given, so the caller and this
            // entry share them.
            plbId = i;
            inverse = inv;
            Value0 = val0;
            Value1 = val1;
            ValueNeg1 = valNeg1;
            symmetry = s;
        }

        /// <summary>
        /// Diese Funktion erzeugt eine exakte Kopie von diesem Ausdruck.
        /// </summary>
        /// <param name="M">der Kopierte Ausdruck</param>
        public MCPlbSymTab(MCPlbSymTab M)
        {
            // The base's parameterless constructor runs first, then copyTo overwrites the base and
            // own fields from M. A null M makes the call throw a NullReferenceException.
            M.copyTo(this);
        }

        /// <summary>
        /// Diese Funktion erzeugt einen neuen, durch this genau beschriebenen, MCPlbSymTabAusdruck.
        /// </summary>
        /// <returns>neuer MCPlbSymTab, genaue Kopie.</returns>
        public override MCSymTab getCopy()
        {
            // A fresh default entry is filled by copyTo; the result is typed as MCSymTab, so
            // callers needing the plausibility fields must cast it.
            MCPlbSymTab mcplbSymTab = new MCPlbSymTab();
            copyTo(mcplbSymTab);
            return mcplbSymTab;
        }

        /// <summary>
        /// Kopieren
        /// </summary>
        /// <param name="cp">die Kopie die zurueckgegeben wird</param>
        public void copyTo(MCPlbSymTab cp)
        {
            // The base fields are copied before the plausibility fields. The scalar fields copy
            // references, so source and copy share the same MCScalar objects.
            base.copyTo(cp);

            cp.plbId = plbId;
            cp.inverse = inverse;
            cp.Value0 = Value0;
            cp.Value1 = Value1;
            cp.ValueNeg1 = ValueNeg1;
            cp.symmetry = symmetry;
        }
    }
    #endregion MCPlbSymTab
}
