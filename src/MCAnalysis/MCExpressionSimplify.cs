/*
 * Simplifies a formula string symbolically while computing its value, returning an MCSymTab with a
 * scalar or matrix and a rebuilt formula in simplified_Str. simplify() reads one leading operand:
 * a symbol, a function call, or a signed or bracketed sub-expression, optionally indexed. It
 * recurses for arguments and hands derivatives, integrals, sums and products to other classes,
 * then splits the rest at top-level operators and recurses on each operand. Operands are folded in
 * two passes, * and / before + and -. divideBraces, multiplyBraces, negative, addBraces and
 * minusBraces rebuild simplified_Str for results that are not fixed values.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Numerics;

namespace SelvaVel
{
    public class MCExpressionSimplify : MCExpression
    {
        /// <summary>
        /// Pairs an already simplified operand with the operator character written in front of it.
        /// simplify() and the string helpers first cut a formula into a list of these, then walk
        /// the list and fold neighbours together according to their operator.
        /// </summary>
        private class MCExprSOperand
        {
            /// <summary>
            /// Simplified operand; during the folding passes in simplify() the entry that
            /// accumulates a product or sum gets this field overwritten with the combined result of
            /// itself and its right-hand neighbours.
            /// </summary>
            public MCSymTab result;
            /// <summary>
            /// Operator in front of the operand: '+', '-', '*' or '/'. The helpers store '+' for a
            /// term that starts without an operator. simplify() stores the placeholder 'q' for its
            /// first operand, which is never read because both folding loops start at index 1.
            /// </summary>
            public char op;
        }
        /// <summary>
        /// Depth limit for simplify(): each call from simplify on a nested argument, operand or
        /// bound passes level + 1, and as soon as level reaches 50 the method throws instead of
        /// descending further. A user function whose definition refers back to itself therefore
        /// ends with this exception after 50 expansions.
        /// </summary>
        private const int Const_MaxRecursiveCallsOfSimplify = 50;
        /// <summary>
        /// Denominator size limit used by divideBraces(). A denominator whose symbol/number match
        /// count exceeds 5, or is not smaller than the numerator's count, is handed to
        /// divideBraces_formerVersion() instead of being distributed over each numerator term.
        /// </summary>
        private const int Const_MaxDenThresholdForNewDivideBraces = 5;

        // Konstruktoren:
        public MCExpressionSimplify() : base() { }
        /// <summary>
        /// The constructors only pass their arguments on to MCExpression; the symbol lookup
        /// (symLook, mcSymTabList) and string helpers used below are not declared here and come
        /// from that base class.
        /// </summary>
        public MCExpressionSimplify(MCExpression mcExpr) : base(mcExpr) { }
        public MCExpressionSimplify(List<MCSymTab> list) : base(list) { }
        public MCExpressionSimplify(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL) { }


        // ---- Symbolic Calculations / Simplify: Vereinfachung von Formeln, Vektoren und Matrizen ----

        public MCSymTab simplify(MCFct mcFct, int level = 0)
        {
            // Runs the function's definition text through prepareForProcessing before simplifying
            // it. The non-abstract user-function case of the string overload uses this to expand a
            // function's body in place of its name, passing level + 1 so that expansion counts
            // against the depth limit.
            return simplify(MCExpression.prepareForProcessing(mcFct.fctStr), level);
        }
        /// <summary>
        /// Simplifies str and returns both the value and the rebuilt text. First one leading
        /// operand is read and evaluated. Its result.name must equal exactly the prefix of str it
        /// consumed, because the length of result.name decides whether the whole string is done and
        /// where the operator loop continues. If operands remain, each following partial expression
        /// is simplified recursively with its leading operator. The list is then folded with * and
        /// / first and + and - second. Scalars whose value is fixed get their numeric text as
        /// simplified_Str; other results keep a symbolic string.
        /// </summary>
        public MCSymTab simplify(string str, int level = 0)
        {
            MCSymTab result;

            // Checked on every call, including each recursive one, so a cancelled task stops even
            // inside deep nesting or long operand lists.
            MCTask.throwIfCancellationRequested();

            // level counts nesting depth, not total calls: siblings in an operand list all get the
            // same level + 1. divideBraces, multiplyBraces and negative pass their own level
            // through unchanged.
            if (level >= Const_MaxRecursiveCallsOfSimplify) throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
            // An empty operand can come from a formula such as "a+" or "f()", where the recursive
            // call receives an empty rest; it is rejected here before any indexing of str[0]
            // below.
            if ((str is null) || (str.Length == 0)) throw new Exception("Symbolik soll auf leeren oder null-String str=[" + limitedOnEPSL(str, 64) + "] angewendet werden!");

            // Supplies the inverse algorithm, the tolerances for inverse, determinant and rank,
            // and the tolerance adjustment applied to every final scalar or matrix.
            MCOptions mainOptions = MCOptions.getMainOptionElement();
            Match match = rxSymbolOrNumberAtStart.Match(str);

            // Erstes Matching: Zerlegung in Operanden und Behandlung von einzelnen Operanden (Berechnung von Funktionen und Matrixelementen)
            // Selektion hinter dem Startsymbol
            result = new MCSymTab();                            // Result soll Zielstruktur für das Ergebnis der Operanden-Berechnung sein
            // The match must start at position 0; a string such as "-x" or "(a+b)" can still match
            // a symbol further right, and those cases belong to the sign/bracket branch below.
            if (match.Success && (match.Index == 0))
            {
                // symLook resolves the matched text against the symbol table; a null result means
                // the name is unknown and leads to the "Unbekanntes Symbol" exception at the end
                // of this branch.
                MCSymTab ts = symLook(match.Value);
                if (ts != null)
                {
                    switch (ts.id)
                    {
                        case MCSymTab.MCExprId.MCScalar:
                            {
                                // Skalare Variable oder auch eine andere eingetragene Konstante
                                result.id = MCSymTab.MCExprId.MCScalar;
                                // Works on the result of getCopy() rather than on the table's
                                // scalar, so that setting substituteFlag or later operations on
                                // result leave the registered variable as it is.
                                result.mcScalar = ts.mcScalar.getCopy();
                                result.name = match.Value;
                                result.simplified_Str = match.Value;
                                // For a fixed value such as a number or a constant, the name is
                                // replaced by its numeric text in simplified_Str and
                                // substituteFlag is set so later string building uses the value
                                // instead of the symbol name.
                                if (result.mcScalar.isFixValue())
                                {
                                    result.mcScalar.substituteFlag = true;
                                    result.simplified_Str = ts.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                                }
                            }
                            break;
                        case MCSymTab.MCExprId.MCFct1:
                            {
                                // Einparametrige Funktion wird mit ihrem Matching-Argument in Klammern geliefert:
                                string first = getFirstFctArg(ts, str.Substring(match.Index + match.Length), out string fct_str);
                                // The MCValue function forces numeric evaluation: its argument
                                // goes to MCExpressionEval instead of simplify, so its result is a
                                // value, not a symbolic string.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                                {
                                    // Funktionsargument wird ausgewertet und als Wert geliefert:
                                    MCExpressionEval eval = new MCExpressionEval(this);
                                    result = eval.eval(fct_str, level + 1);
                                    // Reset because the consumed-length invariant needs the call
                                    // text, e.g. for input "value(a+b)*c" the name must be
                                    // "value(a+b)" so the operator loop later starts at "*c".
                                    result.name = match.Value + "(" + first + ")"; // eval.eval() gibt bekanntlich keine Namensfunktion zurück!
                                    if (result.isScalar())
                                    {
                                        // A user-defined scalar is copied before substituteFlag is
                                        // set, so the flag is set on the copy rather than on the
                                        // user-defined scalar itself.
                                        if (result.mcScalar.isUserDefined()) result.mcScalar = result.mcScalar.getCopy();
                                        result.mcScalar.substituteFlag = true;
                                        result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                                    }
                                    else result.simplified_Str = fct_str;
                                    // Leaves the switch early; none of the function dispatch below
                                    // applies to MCValue.
                                    break;
                                }

                                // Stays empty unless the log argument splits into a numerator and
                                // a denominator; only a non-empty string replaces the argument
                                // text further down.
                                string preDivByPreDivRatioIfGiven = string.Empty; // Beginn von Sonderbehandlung der log-Funktionen

                                // Vorbereitung für Sonderbehandlung log(a/b):  log(a/b)=log(a)-log(b) - wird später eingesetzt!
                                if (ts.isLogFunction())
                                {
                                    MCExpressionPlausibility expPlau = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                                    MCExpressionPlausibility.MCPlausibilityTerm argTerm = expPlau.getTermTypeData(fct_str);
                                    // The argument is classified into a term and unified; only
                                    // when the result is of type FRACTION are its numerator and
                                    // denominator text strings used separately.
                                    argTerm = expPlau.unifyProductOrFractionTerm(argTerm);
                                    if (argTerm.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FRACTION)
                                    {
                                        // Numerator and denominator are simplified on their own so
                                        // that each side has its own simplified string; both must
                                        // come out scalar, otherwise one of the two exceptions
                                        // below names the offending part.
                                        MCSymTab result_num = simplify(((MCExpressionPlausibility.MCPlausibilityTermFraction)argTerm).num, level + 1);
                                        MCSymTab result_den = simplify(((MCExpressionPlausibility.MCPlausibilityTermFraction)argTerm).den, level + 1);
                                        if (!result_num.isScalar())
                                        {
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + match.Value + "(). Der Zähler [" +
                                                limitedOnEPSL(((MCExpressionPlausibility.MCPlausibilityTermFraction)argTerm).num, 64) + "] des Arguments ist kein Skalar!");
                                        }
                                        if (!result_den.isScalar())
                                        {
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + match.Value + "(). Der Nenner [" +
                                                limitedOnEPSL(((MCExpressionPlausibility.MCPlausibilityTermFraction)argTerm).den, 64) + "] des Arguments ist kein Skalar!");
                                        }
                                        // Builds the quotient text from the two simplified strings
                                        // with the symbolic division operator; with numerator
                                        // simplified to "a" and denominator to "b",
                                        // preDivByPreDivRatioIfGiven becomes the division text
                                        // produced for "a" and "b".
                                        doOperation(out preDivByPreDivRatioIfGiven, MCExprSymbolicOp.MCOP_DIV, result_num.simplified_Str, result_den.simplified_Str);
                                    }
                                } // Ende von Sonderbehandlung der log-Funktionen
                                // The whole argument is simplified regardless of the log handling;
                                // its value is what all numeric cases below use, and only its
                                // simplified_Str may be replaced by the quotient text.
                                MCSymTab function_arg = simplify(fct_str, level + 1);

                                // Replaces only the text of the argument, never its value, so a
                                // log of a fraction is printed with the separately simplified
                                // numerator and denominator.
                                if (preDivByPreDivRatioIfGiven.Length > 0) function_arg.simplified_Str = preDivByPreDivRatioIfGiven; // Einsetzung von log(a/b)=log(a)-log(b)
                                result.name = match.Value + "(" + first + ")";
                                // The function call is rebuilt around the simplified argument, so
                                // for an argument that is not a fixed value the result text stays
                                // a call such as "sin(x*2)".
                                result.simplified_Str = match.Value + "(" + function_arg.simplified_Str + ")"; // Neubildung des Funktionsaufrufs

                                // Grundsätzlich muss man als Argument einer Funktion solche Funktionen akzeptieren,
                                // die isFixValue() = true sind. Insbesondere Operatoren, wie pi, e, I + Skalaren sind fix-Values.
                                // sie werden hier als scalare-Werte eingesetzt, um dann gleich ausgewertet zu werden:
                                if (function_arg.isScalar())
                                {
                                    // abs, arg, Im and Re accept both real and complex arguments
                                    // and are therefore handled before the real/complex split;
                                    // each returns a new INTERMEDIATE scalar named after the call.
                                    if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(match.Value + "(" + first + ")", MCScalar.abs(function_arg.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCarg)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(match.Value + "(" + first + ")", MCScalar.arg(function_arg.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCIm)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(match.Value + "(" + first + ")", MCScalar.Im(function_arg.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCRe)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(match.Value + "(" + first + ")", MCScalar.Re(function_arg.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (function_arg.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                    {
                                        // From here on only real arguments: the value of the
                                        // argument is passed as a double to the function pointers.
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE)
                                        {
                                            result.id = MCSymTab.MCExprId.MCMatrix;
                                            // The argument is truncated by the (int) cast to give
                                            // the size of a square unit matrix: an argument of 3
                                            // yields a 3 x 3 matrix, 2.9 yields 2 x 2.
                                            result.mcMat = new MCMat("E", (int)function_arg.mcScalar.d_value, (int)function_arg.mcScalar.d_value, false);
                                            MCMat.unitFill(result.mcMat);
                                        }
                                        else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCconj)
                                        {
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            // The conjugate of a real number is the number itself,
                                            // so the value is passed through unchanged.
                                            result.mcScalar = new MCScalar(match.Value + "(" + first + ")", function_arg.mcScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else if ((ts.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt) && (function_arg.mcScalar.d_value < 0)) // Sonderbehandlung bei negativem Argument
                                        {
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            // A negative real argument to sqrt goes to the complex
                                            // function pointer instead of the real one, so the
                                            // result is a complex scalar rather than a real
                                            // function applied to a negative number.
                                            result.mcScalar = new MCScalar(match.Value + "(" + first + ")", ts.funcC1_ptr(function_arg.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else if (ts.isLogFunction() && (function_arg.mcScalar.d_value < 0))             // Sonderbehandlung bei negativem Argument
                                        {
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            // Same rule for the log functions: a negative real
                                            // argument is passed to the complex variant.
                                            result.mcScalar = new MCScalar(match.Value + "(" + first + ")", ts.funcC1_ptr(function_arg.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else if (ts.func1_ptr != null) // Normalfall mit rellem Argument
                                        {
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            // Normal real case; a function without a real pointer
                                            // falls through to the exception that reports
                                            // ERROR_UNKNOWN_METHOD.
                                            result.mcScalar = new MCScalar(match.Value + "(" + first + ")", ts.func1_ptr(function_arg.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else
                                        {
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + match.Value + "() mit reellem Parameter:\r\n" + limitedOnEPSL(result.name, 64) +
                                                "\nrc = [ ERROR_UNKNOWN_METHOD ]");
                                        }
                                    }
                                    else
                                    {
                                        // Complex arguments: the Dirac function gives 0 for any
                                        // complex argument.
                                        if (ts.isDiracFunction()) // Dirac-Funktion 
                                        {
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            result.mcScalar = new MCScalar(match.Value + "(" + first + ")", 0d, MCScalar.MCScalarType.INTERMEDIATE);                                            
                                        }
                                        else if (ts.funcC1_ptr != null) // Normalfall mit komplexem Argument
                                        {
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            // The complex value z_value is passed; a function
                                            // without complex pointer throws below.
                                            result.mcScalar = new MCScalar(match.Value + "(" + first + ")", ts.funcC1_ptr(function_arg.mcScalar.z_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else
                                        {
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion " + match.Value + "() mit komplexem Parameter:\r\n" + limitedOnEPSL(result.name, 64) +
                                                "\nrc = [ ERROR_UNKNOWN_METHOD ]");
                                        }
                                    }
                                    if (result.isScalar() && function_arg.mcScalar.isFixValue()) // Operatoren wie pi, e, I + Skalaren
                                    {
                                        result.mcScalar.substituteFlag = true;
                                        result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                                    }
                                    // Ends the scalar case; the matrix block is only reached for a
                                    // matrix argument.
                                    break;
                                }
                                if (function_arg.isMatrix())
                                {
                                    // Starts as ERROR_UNKNOWN_METHOD so that a one-parameter
                                    // function without a matrix case below leaves rc unchanged and
                                    // triggers the exception after the chain.
                                    MCMat.MCMatError rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                                    if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCInv)
                                    {
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        // Each matrix operation writes into a fresh MCMat and
                                        // returns an error code; the level is passed on so
                                        // element-wise symbolic work stays under the same depth
                                        // limit.
                                        rc = MCMat.inverse(function_arg.mcMat, result.mcMat, mainOptions.algInverse, mainOptions.toleranceForInverseCalculation, this, level + 1);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCPseudoInv)
                                    {
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rc = MCMat.pseudoInverse(function_arg.mcMat, result.mcMat, mainOptions.algInverse, mainOptions.toleranceForInverseCalculation, this, level + 1);
                                    }
                                    // MCLeftInverse
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCLeftInv)
                                    {
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rc = MCMat.leftInverse(function_arg.mcMat, result.mcMat, mainOptions.algInverse, mainOptions.toleranceForInverseCalculation, this, level + 1);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCDet)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar();
                                        // Determinant and trace produce scalars; their
                                        // simplified_Str is taken from getStringValue of the
                                        // computed scalar rather than from the call text.
                                        rc = MCMat.determinant(function_arg.mcMat, ref result.mcScalar, MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC, mainOptions.toleranceForDeterminant, this, level + 1);
                                        result.simplified_Str = result.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCTp)
                                    {
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rc = MCMat.transpose(function_arg.mcMat, result.mcMat);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCTrace)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar();
                                        rc = MCMat.spur(function_arg.mcMat, ref result.mcScalar, this, level + 1);
                                        result.simplified_Str = result.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCRank)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        // rankOfMat returns the rank through the out parameter;
                                        // the scalar's str_value is set to the call text
                                        // (result.name), and simplified_Str is then read from that
                                        // scalar.
                                        rc = MCMat.rankOfMat(function_arg.mcMat, mainOptions.toleranceForRank, out int rang);
                                        result.mcScalar = new MCScalar(rang);
                                        result.mcScalar.str_value = result.name;
                                        result.simplified_Str = result.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCLen)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar();
                                        // The expression object is handed to length3D only for a
                                        // REAL matrix; for other matrix types null is passed.
                                        rc = MCMat.length3D(function_arg.mcMat, ref result.mcScalar, function_arg.mcMat.getMatrixType() == MCMat.MCMatValueType.REAL ? this : null, level + 1);
                                        result.simplified_Str = result.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCConj)
                                    {
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rc = MCMat.conjugate(function_arg.mcMat, result.mcMat);
                                    }
                                    // Any non-zero code, including the ERROR_UNKNOWN_METHOD start
                                    // value, stops evaluation with the function name and the code.
                                    if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Auswertung der Matrixfunktion " + match.Value + "():\r\n" + result.name + " :\nrc = " + rc.ToString());
                                    break;
                                }
                            }
                            // This break is reached when a one-parameter function gets an argument
                            // that is neither scalar nor matrix. result then has no id, and the
                            // MCUndef check further down throws.
                            break;
                        case MCSymTab.MCExprId.MCFct2:
                            {
                                // Zweiparametrige Funktion wird mit den beiden Matching-Argumenten in Klammern geliefert:
                                string first = getFirstAndSecondFctArg(ts, str.Substring(match.Index + match.Length), out string fct_str, out string secondStr);

                                // Derivative: the second argument names the variable to
                                // differentiate by, and the first argument is simplified and then
                                // derived.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                                {
                                    // secondStr wird als die abzuleitende Variable aufgefasst, die bereits in der Symboltabelle aufgenommen sein muss,
                                    // ist also keine abstrakte Funktion und kein Ausdruck in Form einer Funktion:
                                    MCSymTab ts_diff = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, secondStr) == 0);
                                    });
                                    if (ts_diff == null) throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));
                                    // The variable may be a scalar or a user function; anything
                                    // else falls through to the exception after this block.
                                    if (ts_diff.isScalar() || ts_diff.id == MCSymTab.MCExprId.MCFctUser)
                                    {
                                        // diff ist in diesem Fall tatsächlich vom Typ Skalar
                                        MCScalar olv = null; // old value (= null, bedeutet: Skalar-Abteilitung kommt nicht zum Aufruf)
                                        if (ts_diff.isScalar())
                                        {
                                            olv = new MCScalar(ts_diff.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            olv.getNumericValueFrom(ts_diff.mcScalar);
                                            // The table's scalar is exchanged with a new
                                            // INTERMEDIATE REAL scalar of the same name holding
                                            // the same numeric value, for as long as the argument
                                            // is simplified and derived.
                                            exchangeScalars(ts_diff.mcScalar, olv); // [ tmp Var vorbereiten ] Variable temporär noch umbenennen
                                        }
                                        // The try/finally restores the original scalar even when
                                        // simplify or derive throws; olv stays null for a
                                        // user-function variable, and the finally block then does
                                        // nothing.
                                        try
                                        {
                                            // The argument is simplified while the temporary
                                            // scalar is in place, so the derivation sees the
                                            // simplified text.
                                            MCSymTab function_arg = simplify(fct_str, level + 1);

                                            MCExpressionDerivative.MCDerResult derResult;
                                            if (function_arg.isScalar())
                                            {
                                                // A scalar argument is derived from its simplified
                                                // text; a matrix argument is derived element by
                                                // element via the matrix overload.
                                                derResult = (new MCExpressionDerivative(this)).derive(function_arg.simplified_Str, ts_diff.name, true, true);
                                            }
                                            else if (function_arg.isMatrix())
                                            {
                                                derResult = (new MCExpressionDerivative(this)).derive(function_arg.mcMat, ts_diff.name, true, true);
                                            }
                                            else
                                            {
                                                // A default MCDerResult is used when the argument is
                                                // neither scalar nor matrix; the else-throw below
                                                // rejects it if it reports neither a string nor a
                                                // matrix.
                                                derResult = new MCExpressionDerivative.MCDerResult();
                                            }

                                            if (derResult.isString())
                                            {
                                                // A string result becomes a scalar whose str_value
                                                // holds the derivative text, so later operations
                                                // work with it symbolically.
                                                result.id = MCSymTab.MCExprId.MCScalar;
                                                result.name = match.Value + "(" + first + ")";
                                                result.simplified_Str = derResult.str;
                                                result.mcScalar = new MCScalar();
                                                result.mcScalar.str_value = result.simplified_Str;
                                            }
                                            else if (derResult.isMatrix())
                                            {
                                                result.id = MCSymTab.MCExprId.MCMatrix;
                                                result.mcMat = derResult.mcMat;
                                                result.name = match.Value + "(" + first + ")";
                                            }
                                            else throw new Exception("Kein oder falsches Ergebnis der Funktion " + ts.name + "(,)! - weder Skalar noch Matrix!");

                                            // This break leaves the switch from inside the try,
                                            // and the finally block swaps the variable back first.
                                            break;
                                        }
                                        finally
                                        {
                                            if (ts_diff.isScalar()) exchangeScalars(olv, ts_diff.mcScalar); // [ tmp Var zurück ] Variable temporär noch umbenennen
                                        } // Ende von temporärem Einsatz einer Skalarvariablen.

                                    }

                                    // Reached only when the named variable exists but is neither a
                                    // scalar nor a user function.
                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));
                                }
                                // Integration: the second argument is the integration variable,
                                // and optional bounds in square brackets directly after the call
                                // make the integral definite.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                                {
                                    // secondStr wird als die einzufügende Variable aufgefasst, die bereits in der Symboltabelle aufgenommen sein muss,
                                    // ist also keine abstrakte Funktion und kein Ausdruck in Form einer Funktion:
                                    MCSymTab ts_int = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, secondStr) == 0);
                                    });
                                    if (ts_int == null) throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));
                                    // A user function is accepted here only when it is abstract,
                                    // because it is temporarily replaced by a scalar for the
                                    // duration of the integration.
                                    if (ts_int.isScalar() || (ts_int.id == MCSymTab.MCExprId.MCFctUser && ts_int.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT))
                                    {
                                        // Bestimmte oder unbestimmte Integration wird im Aufruf entschieden (falls Grenzen nicht angegeben sind, wird unbestimmt integriert).
                                        result.name = match.Value + "(" + first + ")";

                                        // optionale Angabe der beiden Grenzen: (Default: keine Grenzen angegeben, Symbolisch)
                                        MCIntegrationParameters intP = new MCIntegrationParameters();
                                        // Bounds are recognised only when the character right
                                        // after the call text is '['. For input ending in
                                        // "(x*x,x)[0,2]", the bracket after "(x*x,x)" is read as
                                        // bounds 0 and 2.
                                        if (result.name.Length < str.Length && str[result.name.Length] == '[')
                                        {
                                            // In FUNCTION_BORDERS mode the helper yields the full
                                            // bracket content (iArg), the lower bound text
                                            // (subStr2) and the upper bound text (subStr3); irow
                                            // is not used here.
                                            string iArg = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, ts.name, str.Substring(result.name.Length), out string subStr2, out int irow, out string subStr3);
                                            // The bracket part is appended to result.name so that
                                            // the consumed length covers the bounds and the
                                            // operator loop resumes after "]".
                                            result.name = result.name + "[" + iArg + "]";

                                            // Bounds are evaluated numerically and must be real
                                            // scalars; each keeps its original text in str_value
                                            // via assignStrValue for the printed result.
                                            MCSymTab res_a = new MCExpressionEval(this).eval(subStr2, level + 1);
                                            if (res_a.isRealScalar())
                                            {
                                                intP.a = res_a.mcScalar.getCopy();
                                                intP.a.str_value = MCIntegrationParameters.assignStrValue(subStr2);
                                            }
                                            else
                                            {
                                                throw new Exception("IntegralParameter von " + result.name + " vom falschen Typ! - untere Grenze a kein Skalar oder nicht reell!\r\n"
                                                    + ts.name + "(,)[" + MCExpression.limitedOnEPSL(iArg, 64) + "]");
                                            }

                                            MCSymTab res_b = new MCExpressionEval(this).eval(subStr3, level + 1);
                                            if (res_b.isRealScalar())
                                            {
                                                intP.b = res_b.mcScalar.getCopy();
                                                intP.b.str_value = MCIntegrationParameters.assignStrValue(subStr3);
                                            }
                                            else
                                            {
                                                throw new Exception("IntegralParameter von " + result.name + " vom falschen Typ! - obere Grenze b kein Skalar oder nicht reell!\r\n"
                                                    + ts.name + "(,)[" + MCExpression.limitedOnEPSL(iArg, 64) + "]");
                                            }
                                        }
                                        else // Zusätzliche Default-Belegungen - außer MCIntegrationMethod.symbolisch
                                        {
                                            // Without bounds the integral is indefinite, with both
                                            // bounds set to 0 and the method symbolic.
                                            intP.isBestimmt = false; // Unbestimmtes Integral
                                            intP.a = new MCScalar(0.0d);
                                            intP.b = new MCScalar(0.0d);
                                            intP.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                                        }

                                        if (ts_int.isScalar())
                                        {
                                            intP.variable = new MCScalar(ts_int.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            intP.variable.getNumericValueFrom(ts_int.mcScalar);
                                            exchangeScalars(ts_int.mcScalar, intP.variable);
                                        }
                                        else if (ts_int.id == MCSymTab.MCExprId.MCFctUser)
                                        {
                                            intP.variable = new MCScalar(ts_int.mcFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            changeFctToScalar(ts_int.mcFct, intP.variable); // temporärer Ersatz der abstrakten Funktion durch einen Skalar
                                        }
                                        try
                                        {
                                            // The integrand is simplified while the variable is
                                            // replaced, and the plausibility helper (purpose
                                            // INTEGRATION) prepares the text passed to the
                                            // integration.
                                            MCSymTab result_int = simplify(fct_str, level + 1);
                                            MCExpressionPlausibility expPlau = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.INTEGRATION);
                                            if (result_int.isScalar())
                                            {
                                                // Numeric settings come from the main options, but
                                                // the method is forced back to symbolic afterwards,
                                                // so options cannot switch this call to numeric
                                                // integration.
                                                intP.getNumericsFromOptions(mainOptions);
                                                intP.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                                                intP.mcFct = new MCFct("IntegrationFct", expPlau.checkPlausibility(result_int.simplified_Str));
                                                MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(this), intP, out MCIntegrationResult intResult);
                                                result.id = MCSymTab.MCExprId.MCScalar;
                                                result.mcScalar = intResult.resultValue;
                                                // isBestimmt picks the text: the definite result
                                                // string for an integral with bounds, otherwise the
                                                // antiderivative string.
                                                result.simplified_Str = (intP.isBestimmt) ?
                                                        intResult.bestimmtesIntegralResultStr :
                                                        intResult.integralResultStr;
                                            }
                                            else if (result_int.isMatrix())
                                            {
                                                // Only vectors can be integrated, each component
                                                // separately; a general matrix throws below.
                                                if (result_int.mcMat.isVector()) // 3d-Vektor bzw. 2d-Vektor auch zulässig.
                                                {
                                                    result.id = MCSymTab.MCExprId.MCMatrix;
                                                    result.mcMat = new MCMat("", result_int.mcMat.rows, result_int.mcMat.columns, result_int.mcMat.is3dVector);
                                                    MCMat.emptyFill(result.mcMat);
                                                    intP.getNumericsFromOptions(mainOptions);
                                                    intP.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
                                                    // A 3d vector always yields 3 components even when
                                                    // rows differs; other vectors use their row count.
                                                    // Only column 0 is read and written.
                                                    int n_max = result_int.mcMat.is3dVector ? 3 : result_int.mcMat.rows;
                                                    for (int i = 0; i < n_max; i++)
                                                    {
                                                        // Each component's high-precision string becomes a
                                                        // fresh integrand, integrated with the same
                                                        // parameters and bounds, and its value and text are
                                                        // stored in the same row of the result vector.
                                                        intP.mcFct = new MCFct("IntegrationFct", expPlau.checkPlausibility(result_int.mcMat.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH)));
                                                        MCIntegration.doSymbolicIntegration(new MCExpressionIntegration(this), intP, out MCIntegrationResult intResult);
                                                        result.mcMat.m[i, 0] = intResult.resultValue;
                                                        result.mcMat.m[i, 0].str_value = (intP.isBestimmt) ?
                                                                        intResult.bestimmtesIntegralResultStr :
                                                                        intResult.integralResultStr;
                                                    }
                                                }
                                                else
                                                {
                                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                                            "\r\nDer Integrand [" + MCExpression.limitedOnEPSL(fct_str, 64) +
                                                            "] liefert eine Matrix (keinen Vektor oder eine Skalar-Funktion) und kann nicht integriert werden!");
                                                }
                                            }
                                            else
                                            {
                                                throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                                        "Die Integrations-Funktion [" + MCExpression.limitedOnEPSL(fct_str, 64) +
                                                        "] liefert weder einen Skalar noch eine Matrix (Vektor)!\r\n" +
                                                        limitedOnEPSL(str, 64));
                                            }
                                        }
                                        finally
                                        {
                                            // Restores the table entry the same way it was
                                            // replaced, also after an exception in the
                                            // integration.
                                            if (ts_int.isScalar()) exchangeScalars(intP.variable, ts_int.mcScalar); // [ Integrationsvariable von Hand austauschen ]
                                            else if (ts_int.id == MCSymTab.MCExprId.MCFctUser) changeBackScalarToFct(intP.variable, ts_int.mcFct); // temporärer Ersatz der vereinfachten Funktion wieder ausbauen.
                                        }
                                        // Leaves the switch after the finally block has restored
                                        // the variable.
                                        break;
                                    }
                                    // Reached when the variable exists but is neither a scalar nor
                                    // an abstract user function.
                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));
                                }
                                // Product over an index: the second argument names the index
                                // scalar, and bounds in square brackets are mandatory for symbolic
                                // processing.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                {
                                    // secondStr wird als k-Index-Variable aufgefasst, die bereits in der Symboltabelle aufgenommen sein muss,
                                    // ist also keine abstrakte Funktion und kein Ausdruck in Form einer Funktion:
                                    MCSymTab ts_prod_k = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, secondStr) == 0);
                                    });
                                    if (ts_prod_k == null) throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));
                                    // Only a scalar index is accepted, because the factors depend
                                    // on its integer steps.
                                    if (ts_prod_k.isScalar()) // Hier nur ein Skalar zulässig, weil von Index k das Produkt abhängt.
                                    {
                                        result.name = match.Value + "(" + first + ")";

                                        // Angabe der unteren und oberen Grenze:
                                        MCProductParameters prodP = new MCProductParameters();
                                        // The bracket check and the extension of result.name
                                        // follow the same rules as for integration, so the
                                        // consumed length covers "[k0,n]".
                                        if (result.name.Length < str.Length && str[result.name.Length] == '[')
                                        {
                                            string iArg = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, ts.name, str.Substring(result.name.Length), out string subStr2, out int irow, out string subStr3);
                                            result.name = result.name + "[" + iArg + "]";

                                            MCSymTab res_a = new MCExpressionEval(this).eval(subStr2, level + 1);
                                            if (res_a.isRealScalar())
                                            {
                                                // k0 is the lower and n the upper bound; both are
                                                // evaluated numerically and must be real, and each
                                                // keeps its written text via assignStrValue.
                                                prodP.k0 = res_a.mcScalar.getCopy();
                                                prodP.k0.str_value = MCProductParameters.assignStrValue(subStr2);
                                            }
                                            else
                                            {
                                                throw new Exception("ProduktParameter von " + result.name + " vom falschen Typ! - untere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + ts.name + "(,)[" + MCExpression.limitedOnEPSL(iArg, 64) + "]");
                                            }

                                            MCSymTab res_b = new MCExpressionEval(this).eval(subStr3, level + 1);
                                            if (res_b.isRealScalar())
                                            {
                                                prodP.n = res_b.mcScalar.getCopy();
                                                prodP.n.str_value = MCProductParameters.assignStrValue(subStr3);
                                            }
                                            else
                                            {
                                                throw new Exception("ProduktParameter von " + result.name + " vom falschen Typ! - obere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + ts.name + "(,)[" + MCExpression.limitedOnEPSL(iArg, 64) + "]");
                                            }
                                        }
                                        else
                                        {
                                            // Beim Produkt muss im symbolischen Modus jedenfalls ein Intervall angegeben werden.
                                            throw new Exception("Für eine symbolische Verarbeitung des Produkts fehlt die Angabe der Grenzen:\r\n\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n");
                                        }

                                        // Options are read first and the method set to symbolic
                                        // after, so the symbolic path is always used here.
                                        prodP.getOptionParametersFrom(mainOptions);
                                        prodP.method = MCProductParameters.MCProductMethod.symbolisch;
                                        prodP.mcFct = new MCFct("ProductFct", fct_str);
                                        // prodP.k refers to the table's own scalar object for the
                                        // index, not a copy, and level + 1 keeps inner
                                        // simplification under the depth limit.
                                        prodP.k = ts_prod_k.mcScalar;
                                        prodP.level = level + 1;
                                        MCProduct.MCProductError rc = MCProduct.productSymbolic(this, prodP);
                                        if (rc == MCProduct.MCProductError.NO_ERROR)
                                        {
                                            // A null result counts as neither scalar nor matrix
                                            // and therefore leads to the "ohne Ergebnis" exception
                                            // instead of a null reference.
                                            if (prodP.result?.isScalar() ?? false) // Rohe Skalarprüfung, ohne auf Dimension zu achten.
                                            {
                                                result.id = MCSymTab.MCExprId.MCScalar;
                                                result.mcScalar = prodP.result.mcScalar;
                                                result.simplified_Str = prodP.result.simplified_Str;
                                            }
                                            else if (prodP.result?.isMatrix() ?? false)       // Rohe Matrizenprüfung, ohne auf Dimensionsgleichheit zu achten.
                                            {
                                                result.id = MCSymTab.MCExprId.MCMatrix;
                                                result.mcMat = prodP.result.mcMat;
                                            }
                                            else throw new Exception("Symbolische Produkt-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + result.name + " ]");
                                            break;
                                        }
                                        else throw new Exception("Symbolische Produkt-Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]");
                                    }
                                    // Reached when the index name exists but is not a scalar.
                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));
                                }
                                // Sum over an index: the same structure as the product case, with
                                // the same mandatory bounds, symbolic method and null-safe result
                                // check, but handled by MCSigma.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                {
                                    // secondStr wird als k-Index-Variable aufgefasst, die bereits in der Symboltabelle aufgenommen sein muss,
                                    // ist also keine abstrakte Funktion und kein Ausdruck in Form einer Funktion:
                                    MCSymTab ts_sum_k = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, secondStr) == 0);
                                    });
                                    if (ts_sum_k == null) throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));
                                    if (ts_sum_k.isScalar()) // Hier nur ein Skalar zulässig, weil von Index k die Summe abhängt.
                                    {
                                        result.name = match.Value + "(" + first + ")";

                                        // Angabe der unteren und oberen Grenze:
                                        MCSigmaParameters sigmaP = new MCSigmaParameters();
                                        // As with the product, bounds must directly follow the
                                        // call text; without them the symbolic sum is refused.
                                        if (result.name.Length < str.Length && str[result.name.Length] == '[')
                                        {
                                            string iArg = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, ts.name, str.Substring(result.name.Length), out string subStr2, out int irow, out string subStr3);
                                            result.name = result.name + "[" + iArg + "]";

                                            MCSymTab res_a = new MCExpressionEval(this).eval(subStr2, level + 1);
                                            if (res_a.isRealScalar())
                                            {
                                                sigmaP.k0 = res_a.mcScalar.getCopy();
                                                sigmaP.k0.str_value = MCSigmaParameters.assignStrValue(subStr2);
                                            }
                                            else
                                            {
                                                throw new Exception("SummenParameter von " + result.name + " vom falschen Typ! - untere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + ts.name + "(,)[" + MCExpression.limitedOnEPSL(iArg, 64) + "]");
                                            }

                                            MCSymTab res_b = new MCExpressionEval(this).eval(subStr3, level + 1);
                                            if (res_b.isRealScalar())
                                            {
                                                sigmaP.n = res_b.mcScalar.getCopy();
                                                sigmaP.n.str_value = MCSigmaParameters.assignStrValue(subStr3);
                                            }
                                            else
                                            {
                                                throw new Exception("SummenParameter von " + result.name + " vom falschen Typ! - obere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + ts.name + "(,)[" + MCExpression.limitedOnEPSL(iArg, 64) + "]");
                                            }
                                        }
                                        else
                                        {
                                            // Bei der Summe muss im symbolischen Modus jedenfalls ein Intervall angegeben werden.
                                            throw new Exception("Für eine symbolische Verarbeitung der Summe fehlt die Angabe der Grenzen:\r\n\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n");
                                        }

                                        sigmaP.getOptionParametersFrom(mainOptions);
                                        sigmaP.method = MCSigmaParameters.MCSigmaMethod.symbolisch;
                                        sigmaP.mcFct = new MCFct("SumFct", fct_str);
                                        // The index is the table's own scalar object, passed
                                        // without exchange, as in the product case.
                                        sigmaP.k = ts_sum_k.mcScalar;
                                        sigmaP.level = level + 1;
                                        MCSigma.MCSigmaError rc = MCSigma.sigmaSumSymbolic(this, sigmaP);
                                        if (rc == MCSigma.MCSigmaError.NO_ERROR)
                                        {
                                            // The scalar result takes both value and text from
                                            // sigmaP.result; for a matrix result only the matrix
                                            // is copied over.
                                            if (sigmaP.result?.isScalar() ?? false) // Rohe Skalarprüfung, ohne auf Dimension zu achten.
                                            {
                                                result.id = MCSymTab.MCExprId.MCScalar;
                                                result.mcScalar = sigmaP.result.mcScalar;
                                                result.simplified_Str = sigmaP.result.simplified_Str;
                                            }
                                            else if (sigmaP.result?.isMatrix() ?? false)       // Rohe Matrizenprüfung, ohne auf Dimensionsgleichheit zu achten.
                                            {
                                                result.id = MCSymTab.MCExprId.MCMatrix;
                                                result.mcMat = sigmaP.result.mcMat;
                                            }
                                            else throw new Exception("Symbolische Summen-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + result.name + " ]");
                                            break;
                                        }
                                        else throw new Exception("Symbolische Summen-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rc.ToString() + "]");
                                    }
                                    // Reached when the index name exists but is not a scalar.
                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));
                                }
                                // Bessel functions: the first argument is the order n, the second
                                // is x; both are simplified first.
                                if (ts.isBesselFunction())
                                {
                                    MCSymTab function_arg1 = simplify(fct_str, level + 1);
                                    MCSymTab function_arg2 = simplify(secondStr, level + 1);

                                    result.name = match.Value + "(" + first + ")";
                                    result.simplified_Str = match.Value + "(";
                                    // An argument text containing a comma is wrapped in brackets,
                                    // so that the rebuilt two-argument call still splits at the
                                    // right comma when it is parsed again.
                                    result.simplified_Str += (function_arg1.simplified_Str.Contains(",")) ? "(" + function_arg1.simplified_Str + ")," : function_arg1.simplified_Str + ",";
                                    result.simplified_Str += (function_arg2.simplified_Str.Contains(",")) ? "(" + function_arg2.simplified_Str + "))" : function_arg2.simplified_Str + ")";

                                    if (function_arg1.isScalar() && function_arg2.isScalar())
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        // The order must be real; its double value is used in all
                                        // cases below.
                                        if (!function_arg1.mcScalar.isReal()) throw new Exception("Die Berechnung der Bessel-Funktion [" + ts.name +
                                            "(,)] ist mit einem nicht-reellen n=[" + limitedOnEPSL(fct_str, 64) + "] nicht möglich:\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n");
                                        // A real x uses the generic two-argument pointer; no
                                        // fixed-value substitution happens here, so simplified_Str
                                        // keeps the rebuilt call while mcScalar holds the number.
                                        if (function_arg2.mcScalar.isReal())
                                        {
                                            result.mcScalar = new MCScalar(ts.func2_ptr(function_arg1.mcScalar.d_value, function_arg2.mcScalar.d_value));
                                            break;
                                        }
                                        // A complex x is supported for Jn, In, Nn and Kn, each
                                        // with its own complex routine taking the real order and
                                        // the complex argument.
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn && function_arg2.mcScalar.isComplex())
                                        {
                                            result.mcScalar = new MCScalar(mcBesselJn(function_arg1.mcScalar.d_value, function_arg2.mcScalar.z_value));
                                            break;
                                        }
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn && function_arg2.mcScalar.isComplex())
                                        {
                                            result.mcScalar = new MCScalar(mcBesselIn(function_arg1.mcScalar.d_value, function_arg2.mcScalar.z_value));
                                            break;
                                        }
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn && function_arg2.mcScalar.isComplex())
                                        {
                                            result.mcScalar = new MCScalar(mcBesselNn(function_arg1.mcScalar.d_value, function_arg2.mcScalar.z_value));
                                            break;
                                        }
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn && function_arg2.mcScalar.isComplex())
                                        {
                                            result.mcScalar = new MCScalar(mcBesselKn(function_arg1.mcScalar.d_value, function_arg2.mcScalar.z_value));
                                            break;
                                        }
                                        // Any other combination of Bessel kind and argument type
                                        // ends here.
                                        throw new Exception("Die Berechnung der Bessel-Funktion [" + ts.name + "(,)] ist mit diesen 2 Argumenten nicht möglich:\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n");
                                    }
                                    // Reached when either argument is not a scalar.
                                    throw new Exception("Die Berechnung der Bessel-Funktion [" + ts.name + "(,)] ist mit diesen 2 Argumenten nicht möglich! Beide Parameter müssen Skalare sein!\r\n[" +
                                        limitedOnEPSL(result.name, 64) + "] !\r\n");
                                }
                                else
                                {
                                    // Normalerweise sind zweiparametrige Funktionen eigentlich nur für die reellen und komplexen Skalare vorgesehen:
                                    MCSymTab function_arg1 = simplify(fct_str, level + 1);
                                    // Generic two-argument functions: both arguments are
                                    // simplified, and the call text is rebuilt with the same comma
                                    // bracketing as for Bessel.
                                    MCSymTab function_arg2 = simplify(secondStr, level + 1);

                                    result.name = match.Value + "(" + first + ")";
                                    result.simplified_Str = match.Value + "(";
                                    result.simplified_Str += (function_arg1.simplified_Str.Contains(",")) ? "(" + function_arg1.simplified_Str + ")," : function_arg1.simplified_Str + ",";
                                    result.simplified_Str += (function_arg2.simplified_Str.Contains(",")) ? "(" + function_arg2.simplified_Str + "))" : function_arg2.simplified_Str + ")";

                                    if (function_arg1.isScalar() && function_arg2.isScalar())
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        // pow is handled by MCScalar.pow for any mix of value
                                        // types. Otherwise two reals use func2_ptr. Complex input
                                        // needs funcC2_ptr and picks its overload by type:
                                        // complex/real, real/complex or complex/complex. A
                                        // function without a complex pointer throws on complex
                                        // input.
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCpow) result.mcScalar = MCScalar.pow(function_arg1.mcScalar, function_arg2.mcScalar);
                                        else if (function_arg1.mcScalar.valueType == MCScalar.MCScalarValueType.REAL
                                            && function_arg2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) result.mcScalar = new MCScalar(ts.func2_ptr(function_arg1.mcScalar.d_value, function_arg2.mcScalar.d_value));
                                        else if (ts.funcC2_ptr == null) throw new Exception("Die Berechnung der Funktion [" + ts.name +
                                            "(,)] ist mit komplexen Argumenten nicht möglich:\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n");
                                        else if (function_arg1.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX &&
                                                 function_arg2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) result.mcScalar = new MCScalar(ts.funcC2_ptr(function_arg1.mcScalar.z_value, function_arg2.mcScalar.d_value));
                                        else if (function_arg1.mcScalar.valueType == MCScalar.MCScalarValueType.REAL &&
                                                 function_arg2.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX) result.mcScalar = new MCScalar(ts.funcC2_ptr(function_arg1.mcScalar.d_value, function_arg2.mcScalar.z_value));
                                        else result.mcScalar = new MCScalar(ts.funcC2_ptr(function_arg1.mcScalar.z_value, function_arg2.mcScalar.z_value));

                                        // Only when both arguments are fixed values is the result
                                        // replaced by its numeric text; with one symbolic argument
                                        // the rebuilt call remains.
                                        if (function_arg1.mcScalar.isFixValue() && function_arg2.mcScalar.isFixValue()) // Operatoren wie pi, e, I + Skalaren
                                        {
                                            result.mcScalar.substituteFlag = true;
                                            result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                                        }
                                        break;
                                    }
                                    // With two matrix arguments only the cross product and the
                                    // right inverse are computed.
                                    if (function_arg1.isMatrix() && function_arg2.isMatrix())
                                    {
                                        // rc starts as NOERROR here, unlike the one-parameter
                                        // case, so another two-matrix function passes this check
                                        // without computing anything.
                                        MCMat.MCMatError rc = MCMat.MCMatError.NOERROR;
                                        if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCcross)
                                        {
                                            result.id = MCSymTab.MCExprId.MCMatrix;
                                            result.mcMat = new MCMat();
                                            rc = MCMat.crossProduct3D(function_arg1.mcMat, function_arg2.mcMat, result.mcMat, this, level + 1);
                                        } // MCRightInverse
                                        else if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv)
                                        {
                                            result.id = MCSymTab.MCExprId.MCMatrix;
                                            result.mcMat = new MCMat();
                                            rc = MCMat.rightInverse(function_arg1.mcMat, function_arg2.mcMat, result.mcMat, mainOptions.algInverse, mainOptions.toleranceForInverseCalculation, this, level + 1);
                                        }
                                        // Any error code from the cross product or right inverse
                                        // stops with the function name.
                                        if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Auswertung der Matrixfunktion " + match.Value + "(,):\r\n" + result.name + " :\nrc = " + rc.ToString());
                                        break;
                                    }
                                    // Reached for a scalar mixed with a matrix, or for arguments
                                    // of any other kind.
                                    throw new Exception("Funktionsparameter in " + match.Value + "(,) vom falschen Typ!\r\n" + limitedOnEPSL(str, 64));
                                }
                            }
                        // Three-argument functions: second derivative by two variables, and n-th
                        // derivative by one variable.
                        case MCSymTab.MCExprId.MCFct3:
                            {
                                // Dreiparametrige Funktion wird mit den 3 Matching-Argumenten in Klammern geliefert:
                                string first = getFirstToThirdFctArg(ts, str.Substring(match.Index + match.Length), out string fct_str, out string secondStr, out string thirdStr);

                                // Second derivative: both the second and the third argument must
                                // name registered scalars or user functions.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2)
                                {
                                    // secondStr und thirdStr werden als die abzuleitenden Variablen aufgefasst, die bereits in der
                                    // Symboltabelle aufgenommen sein müssen, ist also keine abstrakte Funktion und kein
                                    // Ausdruck in Form einer Funktion:
                                    MCSymTab ts_secondderivation = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, secondStr) == 0);
                                    });

                                    MCSymTab ts_thirdderivation = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, thirdStr) == 0);
                                    });

                                    // Both names are checked before any exchange takes place, so
                                    // nothing needs restoring if either lookup fails.
                                    if (ts_secondderivation == null || ts_thirdderivation == null) throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter oder dritter Parameter  [" + secondStr + "] oder [" + thirdStr + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));

                                    if (ts_secondderivation.isScalar() || ts_secondderivation.id == MCSymTab.MCExprId.MCFctUser)
                                    {
                                        if (ts_thirdderivation.isScalar() || ts_thirdderivation.id == MCSymTab.MCExprId.MCFctUser)
                                        {
                                            // diff ist in diesem Fall tatsächlich vom Typ Skalar oder Funktion
                                            MCScalar olv = null; // old value (= null, bedeutet: Skalar-Abteilitung kommt nicht zum Aufruf)
                                            MCScalar ots = null; //          (= null, bedeutet: Skalar-Abteilitung kommt nicht zum Aufruf)

                                            if (ts_secondderivation.isScalar())
                                            {
                                                olv = new MCScalar(ts_secondderivation.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                olv.getNumericValueFrom(ts_secondderivation.mcScalar);
                                                exchangeScalars(ts_secondderivation.mcScalar, olv); // [ tmp Var vorbereiten ] Variable temporär noch umbenennen
                                            }
                                            if (ts_thirdderivation.isScalar())
                                            {
                                                ots = new MCScalar(ts_thirdderivation.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                ots.getNumericValueFrom(ts_thirdderivation.mcScalar);
                                                exchangeScalars(ts_thirdderivation.mcScalar, ots); // [ tmp Var vorbereiten ] Variable temporär noch umbenennen
                                            }

                                            try
                                            {
                                                // Matrix-Fall: Argument wird vorher vereinfacht
                                                MCSymTab temp1 = (containsMatrix(fct_str)) ? (new MCExpressionSimplify(this)).simplify(fct_str, level + 1) : null;
                                                // The argument is simplified beforehand only when
                                                // containsMatrix reports a matrix, using a new
                                                // MCExpressionSimplify built from this; otherwise
                                                // the original argument text is derived directly.
                                                String str1 = (temp1 == null) ? fct_str : temp1.simplified_Str;

                                                MCExpressionDerivative.MCDerResult result_diff;
                                                // A scalar or unsimplified text is derived twice
                                                // from its string; a matrix is derived via the
                                                // matrix overload.
                                                if (temp1 == null || temp1.isScalar())
                                                {
                                                    // diff wird 2x abgeleitet:
                                                    result_diff = (new MCExpressionDerivative(this)).deriveTwice(str1, ts_secondderivation.name, ts_thirdderivation.name, true, true);
                                                }
                                                else if (temp1 != null && temp1.isMatrix())
                                                {
                                                    result_diff = (new MCExpressionDerivative(this)).deriveTwice(temp1.mcMat, ts_secondderivation.name, ts_thirdderivation.name, true, true);
                                                }
                                                else
                                                {
                                                    result_diff = new MCExpressionDerivative.MCDerResult();
                                                }

                                                // As with the first derivative, a string result
                                                // becomes a scalar carrying the derivative text, and
                                                // a matrix result is taken over directly.
                                                if (result_diff.isString())
                                                {
                                                    result.id = MCSymTab.MCExprId.MCScalar;
                                                    result.name = match.Value + "(" + first + ")";
                                                    result.simplified_Str = result_diff.str;
                                                    result.mcScalar = new MCScalar();
                                                    result.mcScalar.str_value = result.simplified_Str;
                                                }
                                                else if (result_diff.isMatrix())
                                                {
                                                    result.id = MCSymTab.MCExprId.MCMatrix;
                                                    result.mcMat = result_diff.mcMat;
                                                    result.name = match.Value + "(" + first + ")";
                                                }
                                                else throw new Exception("Kein oder falsches Ergebnis der Funktion " + ts.name + "(,,)! - weder Skalar noch Matrix!");

                                                // The break runs the finally block first, which
                                                // swaps both variables back.
                                                break;
                                            }
                                            finally
                                            {
                                                // Restores in reverse order of the exchange: the
                                                // third variable first, then the second.
                                                if (ts_thirdderivation.isScalar()) exchangeScalars(ots, ts_thirdderivation.mcScalar); // [ tmp Var zurück ] Variable temporär noch umbenennen
                                                if (ts_secondderivation.isScalar()) exchangeScalars(olv, ts_secondderivation.mcScalar); // [ tmp Var zurück ] Variable temporär noch umbenennen
                                            }
                                        }
                                    }
                                    // Reached when either variable exists but is neither a scalar
                                    // nor a user function.
                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));
                                }

                                // n-th derivative: the second argument names the variable, and the
                                // third is the order.
                                if (ts.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                                {
                                    // secondStr wird als die abzuleitende Variable aufgefasst, die bereits in der Symboltabelle
                                    // aufgenommen sein muss, ist also keine abstrakte Funktion und kein Ausdruck in Form einer Funktion:
                                    MCSymTab ts_derivatvar = mcSymTabList.Find(delegate (MCSymTab x)
                                    {
                                        return (String.Compare(x.name, secondStr) == 0);
                                    });
                                    if (ts_derivatvar == null) throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter  [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));

                                    // diffN enthält die Ordnung der Ableitungstufe als Parameter
                                    MCSymTab derivationDegree = new MCExpressionEval(this).eval(thirdStr, level + 1);

                                    // The order is evaluated numerically and must be a real whole
                                    // number of at least 0: diffN(f,x,2) passes, while an order of
                                    // 2.5 or -1 is rejected.
                                    if ((!derivationDegree.isRealScalar()) || (!MCScalar.isGanzZahl(derivationDegree.mcScalar.d_value))
                                                             || derivationDegree.mcScalar.d_value < 0.0d)
                                        throw new Exception("3. Parameter in " + match.Value + "(,,) vom falschen Typ! - keine positive ganze Zahl, die eine Ableitungsordnung darstellen könnte!\r\n" + limitedOnEPSL(str, 64));

                                    // The variable is exchanged with a temporary INTERMEDIATE REAL
                                    // scalar, exactly as in the first derivative case.
                                    if (ts_derivatvar.isScalar() || ts_derivatvar.id == MCSymTab.MCExprId.MCFctUser)
                                    {
                                        // diff_n ist in diesem Fall tatsächlich vom Typ Skalar oder Funktion
                                        MCScalar olv = null; // old value (= null, bedeutet: Skalar-Abteilitung kommt nicht zum Aufruf)
                                        if (ts_derivatvar.isScalar())
                                        {
                                            olv = new MCScalar(ts_derivatvar.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            olv.getNumericValueFrom(ts_derivatvar.mcScalar);
                                            exchangeScalars(ts_derivatvar.mcScalar, olv); // [ tmp Var vorbereiten ] Variable temporär noch umbenennen
                                        }

                                        try
                                        {
                                            // Matrix-Fall: Argument wird vorher vereinfacht
                                            MCSymTab temp1 = (containsMatrix(fct_str)) ? (new MCExpressionSimplify(this)).simplify(fct_str, level + 1) : null;
                                            // A matrix argument is simplified beforehand;
                                            // otherwise the original text is derived.
                                            String str1 = (temp1 == null) ? fct_str : temp1.simplified_Str;

                                            MCExpressionDerivative.MCDerResult result_diff_n;
                                            if (temp1 == null || temp1.isScalar())
                                            {
                                                // The order is passed as an int; after the
                                                // whole-number check the cast loses nothing.
                                                result_diff_n = (new MCExpressionDerivative(this)).deriveN(str1, ts_derivatvar.name, (int)derivationDegree.mcScalar.d_value, true, true);
                                            }
                                            else if (temp1 != null && temp1.isMatrix())
                                            {
                                                result_diff_n = (new MCExpressionDerivative(this)).deriveN(temp1.mcMat, ts_derivatvar.name, (int)derivationDegree.mcScalar.d_value, true, true);
                                            }
                                            else
                                            {
                                                result_diff_n = new MCExpressionDerivative.MCDerResult();
                                            }

                                            if (result_diff_n.isString())
                                            {
                                                result.id = MCSymTab.MCExprId.MCScalar;
                                                result.name = match.Value + "(" + first + ")";
                                                result.simplified_Str = result_diff_n.str;
                                                result.mcScalar = new MCScalar();
                                                result.mcScalar.str_value = result.simplified_Str;
                                            }
                                            else if (result_diff_n.isMatrix())
                                            {
                                                result.id = MCSymTab.MCExprId.MCMatrix;
                                                result.mcMat = result_diff_n.mcMat;
                                                result.name = match.Value + "(" + first + ")";
                                            }
                                            else throw new Exception("Kein oder falsches Ergebnis der Funktion " + ts.name + "(,,)! - weder Skalar noch Matrix!");
                                            // Leaves the switch after the finally block has
                                            // restored the variable.
                                            break;
                                        }
                                        finally
                                        {
                                            if (ts_derivatvar.isScalar()) exchangeScalars(olv, ts_derivatvar.mcScalar); // [ tmp Var zurück ] Variable temporär noch umbenennen
                                        }
                                    }
                                    // Reached when the variable exists but is neither a scalar nor
                                    // a user function.
                                    throw new Exception("Parameterfehler in Funktion " + ts.name + "(,)!\r\n" +
                                        "Zweiter Parameter [" + secondStr + "] nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));
                                }
                                // Any other three-argument function leaves result without an id,
                                // and the MCUndef check below throws.
                                break;
                            }
                        // A registered matrix is copied and each element evaluated, so the result
                        // holds computed elements and result.name is just the matrix name.
                        case MCSymTab.MCExprId.MCMatrix:
                            {
                                result.id = MCSymTab.MCExprId.MCMatrix;
                                // Evaluation runs on the copy from getCopy(), so the table's
                                // matrix elements are not rewritten by evalMat.
                                result.mcMat = ts.mcMat.getCopy();
                                MCMat.MCMatError rc = MCMatSymbolic.evalMat(new MCExpressionEval(this), result.mcMat, level + 1); // Auswertung
                                // Any error code from element evaluation stops with the matrix
                                // name and input.
                                if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Ein Wert oder mehrere Werte der Matrix [" + match.Value + "] kann nicht berechnet werden!\r\n\r\n[" + limitedOnEPSL(str, 64) + "]");
                                result.name = match.Value;
                            } // result.simplified_Str wird nicht hier, sondern bei Bedarf von MCExpression.simplifyMatOrVectorStr() gebildet
                            break;
                        // User functions: an abstract one stays symbolic, and a defined one is
                        // expanded.
                        case MCSymTab.MCExprId.MCFctUser:
                            {
                                // An abstract function has no body; it ends up as a scalar whose
                                // str_value and simplified_Str are the function name, so it takes
                                // part in arithmetic as a symbol.
                                if (ts.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                                {
                                    result.id = MCSymTab.MCExprId.MCFctDetermined;
                                    result.simplified_Str = ts.mcFct.name;
                                    result.name = match.Value;

                                    result.id = MCSymTab.MCExprId.MCScalar;
                                    result.mcScalar = new MCScalar();
                                    result.mcScalar.str_value = result.simplified_Str;
                                }
                                else
                                {
                                    // A defined function is expanded by simplifying its definition
                                    // text one level deeper, and the name is then reset to the
                                    // matched symbol so only its length is consumed from str.
                                    result = simplify(ts.mcFct, level + 1);
                                    result.name = match.Value;
                                }
                            }
                            break;
                        default:
                            // Any other symbol kind, for example one that simplify cannot evaluate
                            // directly, stops here.
                            throw new Exception("unbekannter Fall aufgetreten (id=[" + ts.id.ToString() + "])!\r\n" + limitedOnEPSL(str, 64));
                    }
                }
                else
                {
                    // symLook found no entry for the matched name.
                    throw new Exception("Unbekanntes Symbol!:   " + match.Value);
                }
            }
            else if ((str[0] == '+') || (str[0] == '-') || (str[0] == '('))
            {
                // im ersten Zeichen steht ein Vorzeichenoperator oder eine öffnende runde Klammer,
                // bestimme den Teil-String nach der Anwendung des Vorzeichens auf die erste geöffnete runde Klammer:
                string last_expr = determineNextPartialExpression(str); // liefert den ersten Teilausdruck ab Start mit oder ohne Vorzeichen
                // A null partial expression means the leading sign or bracket is not completed,
                // e.g. an open bracket without its closing partner.
                if (last_expr == null) throw new Exception("nicht vollendeter Ausdruck in Formel! --> [" + limitedOnEPSL(str, 64) + "]");
                // The whole partial expression, including its sign, counts as consumed, so for
                // "-a*b+c" the operator loop resumes at the text after this first part.
                result.name = last_expr;
                if ((str[0] == '+') || (str[0] == '-'))             // nun Operation vorzeichenbehaftet auf den ganzen Unterausdruck anwenden
                {
                    // isNegative decides whether the leading sign amounts to a minus and gives the
                    // operand text without it in arg; a plus sign leaves value and text unchanged.
                    if (!isNegative(last_expr, out string arg)) // <-- wenn gilt: e.g: last_expr ist "+3*..."oder "3*..." 
                    {
                        // The operand is simplified one level deeper; a result that is neither
                        // scalar nor matrix leaves result without an id, which the undefined check
                        // after this branch rejects.
                        MCSymTab arg_result = simplify(arg, level + 1);
                        if (arg_result.isScalar())
                        {
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = arg_result.mcScalar; // arg_result wird am Ende der Prozedur nicht weiter benötigt.
                            if (arg_result.mcScalar.isFixValue())
                            {
                                result.mcScalar.substituteFlag = arg_result.mcScalar.substituteFlag;
                                result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                            }
                            else result.simplified_Str = arg_result.simplified_Str;
                            // nichts weiter zu tun, da das positive Vorzeichen (+) keine Wirkung hat - 
                            //                                    gleiche Behandlung bei arg_result.mcMat
                        }
                        else if (arg_result.isMatrix())
                        {
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = arg_result.mcMat;
                            result.simplified_Str = arg_result.simplified_Str;
                        }
                    }
                    else
                    {
                        MCSymTab arg_result = simplify(arg, level + 1);
                        if (arg_result.isScalar())
                        {
                            result.id = MCSymTab.MCExprId.MCScalar;
                            // The unary minus produces a new negated scalar. For a fixed value its
                            // numeric text is taken; otherwise negative() flips the sign of every
                            // summand of the simplified text.
                            result.mcScalar = -arg_result.mcScalar; // <--- hier wird das Vorzeichen vertauscht!
                            if (arg_result.mcScalar.isFixValue())
                            {
                                result.mcScalar.substituteFlag = arg_result.mcScalar.substituteFlag;
                                result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                            }
                            else result.simplified_Str = negative(arg_result.simplified_Str, level + 1);
                        }
                        else if (arg_result.isMatrix())
                        {
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            // A matrix is negated by a scalar product with -1; the "-1" text is
                            // what the element strings are built from.
                            MCScalar minusunit_Scalar = new MCScalar(-1.0d);
                            minusunit_Scalar.str_value = "-1"; // wird für die Matrix benötigt, deshalb auch nicht freigeben
                            MCMat.MCMatError rc = MCMat.scalarProduct(arg_result.mcMat, minusunit_Scalar, result.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Negation einer Matrix oder eines 3d-Vektors!\r\n" + 
                                                                    "- [" + arg_result.name + "]:\r\n rc = " + rc.ToString());
                            // The matrix text is negated with the same summand-wise sign flip as
                            // for scalars.
                            result.simplified_Str = negative(arg_result.simplified_Str, level + 1);
                        }
                    }
                }
                else if (str[0] == '(')
                {
                    // in der ersten Position wurde eine geöffnete runde Klammer gefunden
                    string round_part = determineInnerRoundBrackets2(last_expr, out int level2);
                    // round_part is the content inside the outer brackets and level2 the bracket
                    // depth; a null result leaves result undefined and leads to the exception
                    // below.
                    if (round_part != null)
                    {
                        // The inner text is simplified, not just evaluated, and its result is
                        // copied into result, including value and string.
                        MCSymTab result_m_expr_in_inner_brackets = simplify(round_part, level + 1); // <-- must be: simplify() instead of eval(),
                                                                                                    //           because of possibility of functions as operator arguments
                                                                                                    //           which would not be simplified by eval()!
                        result_m_expr_in_inner_brackets.copyTo(result);
                        // The name is reset to inner text plus one opening and one closing bracket
                        // per level: for "(a+b)*c", round_part "a+b" with level2 1 gives name
                        // "(a+b)", length 5, so the operator loop continues at "*c".
                        result.name = last_expr.Substring(0, round_part.Length + 2 * level2); // result.name überschreiben, einschließlich der Umklammerung.
                        // A fixed-value scalar inside brackets drops the brackets from its text
                        // and takes its numeric text instead.
                        if (result_m_expr_in_inner_brackets.isScalar() && result_m_expr_in_inner_brackets.mcScalar.isFixValue())
                        {
                            result.mcScalar.substituteFlag = result_m_expr_in_inner_brackets.mcScalar.substituteFlag;
                            result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                        }
                    }
                }
            }
            // Catches every path above that left result without a kind: an unexpected first
            // character, a failed bracket, or an operand or function argument that is neither
            // scalar nor matrix. After this check, a matrix operand followed directly by '[' is
            // indexed.
            if (result.id == MCSymTab.MCExprId.MCUndef) throw new Exception("Unerwarteter Start in Formel!:\r\n" + limitedOnEPSL(str, 64));
            // Zweites Matching: Zerlegung in Matrix[,] Elemente und Ersatz dieser Funktion mit einem "result-Wert vom Typ Skalar"
            if ((result.isMatrix()) && (result.name.Length < str.Length) && (str[result.name.Length] == '['))
            {
                // Im Anschluss des Strings beginnt eine eckige Klammer einer oder mehrerer Indize
                // (entweder Vektor[i] oder Matrix[i,j]).
                // Umfang (offene Klammer [ - zur gleichen Ebene gehörige schließende Klammer ]) bestimmen:

                string iArg = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX, result.name, str.Substring(result.name.Length), out string subStr, out int irow, out string subStr2); // ("[");

                // irow == 0 means a single index was given; for a vector it selects the row, for a
                // non-vector matrix it is rejected below.
                if (result.mcMat.isVector() && irow == 0)
                {
                    // Wert des Vektorelements kann direkt aus der Matrix gewonnen werden:

                    result.name = result.name + "[" + iArg + "]";
                    // The index is evaluated numerically; for "v[2]" the value 2 selects m[1, 0],
                    // since indices are 1-based while the array is 0-based.
                    MCSymTab res1 = new MCExpressionEval(this).eval(subStr, level + 1);
                    if (res1.isRealScalar())
                    {
                        result.id = MCSymTab.MCExprId.MCScalar;
                        // The cast truncates, so an index of 2.7 selects row 2; the column is
                        // fixed to 1 for vectors.
                        int irow2 = (int)res1.mcScalar.d_value;
                        int icol2 = 1;
                        // Out-of-range indices (below 1 or beyond rows/columns) throw before the
                        // array is accessed.
                        if (irow2 < 1 || irow2 > result.mcMat.rows || icol2 < 1 || icol2 > result.mcMat.columns)
                        {
                            throw new Exception("Fehler in der Bestimmung des Vektorelements " + limitedOnEPSL(result.name, 64) + " !\r\nMatrixelement [" +
                                irow2.ToString() + " , " + (icol2).ToString() + "] bzw. Vektorelement [" + irow2.ToString() + "] existiert nicht! (out of Range!)");
                        }
                        // result.mcScalar now refers to the element object stored in the matrix,
                        // and its readable text (with the second argument true) becomes
                        // simplified_Str.
                        result.mcScalar = result.mcMat.m[irow2 - 1, icol2 - 1]; // Matrix an der Stelle irow2, icol2, wobei letzteres immer 1 ist.
                        result.simplified_Str = result.mcMat.m[irow2 - 1, icol2 - 1].getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                    }
                    else
                    {
                        throw new Exception("Vektorklammerparameter in " + limitedOnEPSL(result.name, 64) + " vom falschen Typ!\r\n" + limitedOnEPSL(str, 64));
                    }
                }
                else
                {
                    // Wert des Matrixelements kann direkt aus der Matrix gewonnen werden:

                    if (irow == 0)
                    {
                        // A matrix that is not a vector needs two indices; "M[2]" ends here.
                        throw new Exception("Parameterfehler in Matrix-Element " + limitedOnEPSL(result.name, 64) + "[,]!\r\n" + limitedOnEPSL(str.Substring(result.name.Length), 64));
                    }

                    // Both indices are evaluated numerically before the name is extended, and both
                    // must be real.
                    MCSymTab res1 = new MCExpressionEval(this).eval(subStr, level + 1);
                    MCSymTab res2 = new MCExpressionEval(this).eval(subStr2, level + 1);
                    result.name = result.name + "[" + iArg + "]";
                    if (res1.isRealScalar() && res2.isRealScalar())
                    {
                        result.id = MCSymTab.MCExprId.MCScalar;
                        // Both indices are truncated by the cast and checked against rows and
                        // columns; for "M[2,3]" the element m[1, 2] is used.
                        int irow2 = (int)res1.mcScalar.d_value;
                        int icol2 = (int)res2.mcScalar.d_value;
                        if (irow2 < 1 || irow2 > result.mcMat.rows || icol2 < 1 || icol2 > result.mcMat.columns)
                        {
                            throw new Exception("Fehler in der Bestimmung des Matrixelements " + limitedOnEPSL(result.name, 64) + " !\r\nElement [" +
                                irow2.ToString() + " , " + icol2.ToString() + "] existiert nicht! (out of Range!)");
                        }
                        // As in the vector case, the result refers to the matrix's own element
                        // object.
                        result.mcScalar = result.mcMat.m[irow2 - 1, icol2 - 1]; // Matrix an der Stelle irow2, icol2
                        result.simplified_Str = result.mcMat.m[irow2 - 1, icol2 - 1].getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                    }
                    else
                    {
                        throw new Exception("Matrixklammerparameter in " + limitedOnEPSL(result.name, 64) + " vom falschen Typ!\r\n" + limitedOnEPSL(str, 64));
                    }
                }
            }
            // When the first operand consumed the whole string, the result is final: it is
            // adjusted with the tolerance options and returned without building operand lists.
            if (result.name.Length >= str.Length)
            {
                if (result.isScalar())
                {
                    // Tolerance adjustment happens before the fixed-value test, so the numeric
                    // text reflects the adjusted value.
                    result.mcScalar.alterWithTolerance(mainOptions);
                    if (result.mcScalar.isFixValue())
                    {
                        result.mcScalar.substituteFlag = true;
                        result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                    }
                }
                else if (result.isMatrix())
                {
                    result.mcMat.alterWithTolerance(mainOptions);
                }
                return result;
            }
            // Abarbeitung des restlichen Strings: Zerlegung in Operatoren und bereits vereinfachte Operanden
            List<MCExprSOperand> li1 = new List<MCExprSOperand>();
            // li1 takes the first operand and every following operand with its operator; li2
            // collects the products and quotients formed in the first pass, separated by '+' and
            // '-'.
            List<MCExprSOperand> li2 = new List<MCExprSOperand>();
            MCExprSOperand op;
            op = new MCExprSOperand();
            op.result = result;
            // Placeholder operator for the first operand; neither folding loop reads the operator
            // at index 0.
            op.op = (char)('q');
            li1.Add(op);
            int k1; // progressiver Zeigerindex entlang dem gesamten String str
            // Parsing of the rest starts right after the first operand's text, which is why
            // result.name must match the consumed prefix exactly.
            k1 = result.name.Length;
            while (k1 < str.Length) // Index-Zeiger ist hinter dem ersten Operanden in str
            {
                // Each partial expression starts with its operator, e.g. "*b" or "+c/d"'s first
                // part "+c"; its length advances k1.
                string last_expr = determineNextPartialExpression(str.Substring(k1)); // Teil-Ausdruck, der mit einem Operator beginnt
                if (last_expr == null) throw new Exception("Unerwarteter Teilausdruck in Formel!:\r\n" + limitedOnEPSL(str, 64));
                op = new MCExprSOperand();
                // The operator character is stripped and the operand is simplified one level
                // deeper; the operator is taken from str at the current position.
                op.result = simplify(last_expr.Substring(1), level + 1);
                op.op = str[k1];
                li1.Add(op); // Speicher mit simplifizierten Operanden und Operatoren
                k1 = k1 + last_expr.Length;
            }
            // Erste Stufe: Punktrechnung (* und /); die Summanden werden in li2 gesammelt
            MCExprSOperand result_cur = li1[0];
            MCExprSOperand result_next;
            // First pass folds * and / into the current entry. For "a*b+c/d-e", li1 holds a, *b,
            // +c, /d, -e. The pass folds a*b, pushes it on '+', folds c/d, pushes it on '-', and e
            // is pushed after the loop. li2 then holds a*b, +c/d and -e.
            for (int k = 1; k < li1.Count; k++)
            {
                result_next = li1[k];
                MCSymTab left = result_cur.result;
                MCSymTab right = result_next.result;
                if (result_next.op == '*')
                {
                    // Two scalars multiply numerically; if both are fixed values the product's
                    // numeric text is used, otherwise multiplyBraces distributes one string over
                    // the other.
                    if (left.isScalar() && right.isScalar())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCScalar;
                        result.mcScalar = left.mcScalar * right.mcScalar;
                        if (left.mcScalar.isFixValue() && right.mcScalar.isFixValue())
                        {
                            result.mcScalar.substituteFlag = true;
                            result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                        }
                        else result.simplified_Str = multiplyBraces(left.simplified_Str, right.simplified_Str, level + 1);
                    }
                    else if (left.isMatrix() && right.isMatrix())
                    {
                        MCMat.MCMatError rc;
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.simplified_Str = left.simplified_Str + result_next.op + right.simplified_Str;
                        // Two vectors of the same row count give a dot product (scalar) whose text
                        // is the str_value computed by dotProduct; all other matrix pairs go to
                        // matProduct.
                        if (left.mcMat.isVector() && right.mcMat.isVector() && left.mcMat.rows == right.mcMat.rows)
                        {
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = new MCScalar();
                            rc = MCMat.dotProduct(left.mcMat, right.mcMat, ref result.mcScalar, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Skalar-Multiplikation (Dot-Product) von Vektoren!\r\n[" +
                                left.name + "] * [" + right.name + "] :\r\nrc = " + rc.ToString());
                            result.simplified_Str = result.mcScalar.str_value;
                        }
                        else
                        {
                            // Incompatible dimensions come back as an error code from matProduct
                            // and are reported with both operand names.
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            rc = MCMat.matProduct(left.mcMat, right.mcMat, result.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Multiplikation von Matrizen!\r\n[" +
                                left.name + "] * [" + right.name + "] :\r\nrc = " + rc.ToString());
                        }
                    }
                    else if (left.isScalar() && right.isMatrix())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCMatrix;
                        result.mcMat = new MCMat();
                        result.simplified_Str = left.simplified_Str + result_next.op + right.simplified_Str;
                        // The scalar is copied and given its simplified text as str_value, so
                        // scalarProduct builds element strings from the simplified form while the
                        // operand's original scalar object keeps its text.
                        left.mcScalar = left.mcScalar.getCopy();
                        left.mcScalar.str_value = left.simplified_Str;
                        MCMat.MCMatError rc = MCMat.scalarProduct(right.mcMat, left.mcScalar, result.mcMat, this, level + 1);
                        if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei (skalarer-) Multiplikation von Matrizen!\r\n(" +
                            left.name + ") * [" + right.name + "] :\r\nrc = " + rc.ToString());
                    }
                    else if (left.isMatrix() && right.isScalar())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCMatrix;
                        result.mcMat = new MCMat();
                        result.simplified_Str = left.simplified_Str + result_next.op + right.simplified_Str;
                        // Same preparation when the scalar stands on the right of the matrix.
                        right.mcScalar = right.mcScalar.getCopy();
                        right.mcScalar.str_value = right.simplified_Str;
                        MCMat.MCMatError rc = MCMat.scalarProduct(left.mcMat, right.mcScalar, result.mcMat, this, level + 1);
                        if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei (skalarer) Multiplikation von Matrizen!\r\n[" +
                            left.name + "] * (" + right.name + ") :\r\nrc = " + rc.ToString());
                    }
                    else throw new Exception("Fehler bei Multiplikation!\nUnbekannte Operanden!:\r\n[" + left.name + "] * [" + right.name + "]");
                    // The accumulating entry is overwritten in place, so the next '*' or '/'
                    // combines with the product formed so far.
                    result_cur.result = result;
                }
                else if (result_next.op == '/')
                {
                    // Only scalar/scalar and matrix/scalar divisions are supported; dividing by a
                    // matrix throws.
                    if (left.isScalar() && right.isScalar())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCScalar;
                        result.mcScalar = left.mcScalar / right.mcScalar;
                        if (left.mcScalar.isFixValue() && right.mcScalar.isFixValue())
                        {
                            result.mcScalar.substituteFlag = true;
                            result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                        }
                        else result.simplified_Str = divideBraces(left.simplified_Str, right.simplified_Str, level + 1);
                    }
                    else if (left.isMatrix() && right.isScalar())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCMatrix;
                        result.mcMat = new MCMat();
                        result.simplified_Str = left.simplified_Str + result_next.op + right.simplified_Str;
                        // The matrix is multiplied by the reciprocal; its text is "1/" followed by
                        // the divisor, bracketed when isToBraceableDivOperand asks for it, e.g.
                        // "1/(a+b)".
                        MCScalar reciprocal = new MCScalar(1.0d) / right.mcScalar;
                        if (isToBraceableDivOperand(right.simplified_Str)) reciprocal.str_value = "1/(" + right.simplified_Str + ")";
                        else reciprocal.str_value = "1/" + right.simplified_Str;
                        MCMat.MCMatError rc = MCMat.scalarProduct(left.mcMat, reciprocal, result.mcMat, this, level + 1);
                        if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei (skalarer) Division einer Matrix!:\r\n[" +
                            left.name + "] / (" + right.name + ") :\r\nrc = " + rc.ToString());
                    }
                    else throw new Exception("Fehler bei Division!\nDivision dieser Operanden nicht möglich!:\r\n[" + left.name + "] / [" + right.name + "]");
                    // As with '*', the quotient replaces the current entry in place.
                    result_cur.result = result;
                }
                else if (result_next.op == '+' || result_next.op == '-')
                {
                    // A '+' or '-' closes the current product: it is pushed to li2 and the next
                    // operand, with its sign, starts a new one.
                    li2.Add(result_cur);
                    result_cur = result_next;
                }
                else throw new Exception("Unerwartetes Zeichen '" + result_next.op + "' in Formel!\r\n[" + left.name + "] " + result_next.op + " [" + right.name + "]");
            }
            // The last product is pushed here, because only a following '+' or '-' pushes inside
            // the loop.
            li2.Add(result_cur);
            // Zweite Stufe: Strichrechnung (+ und -)
            result_cur = li2[0];
            // Second pass: left to right over the products, so "a-b+c" is folded as (a-b)+c.
            for (int k = 1; k < li2.Count; k++)
            {
                result_next = li2[k];
                MCSymTab left = result_cur.result;
                MCSymTab right = result_next.result;
                if (result_next.op == '+')
                {
                    // Scalar sums use the numeric text for two fixed values; otherwise addBraces
                    // builds the text.
                    if (left.isScalar() && right.isScalar())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCScalar;
                        result.mcScalar = left.mcScalar + right.mcScalar;
                        if (left.mcScalar.isFixValue() && right.mcScalar.isFixValue())
                        {
                            result.mcScalar.substituteFlag = true;
                            result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                        }
                        else result.simplified_Str = addBraces(left.simplified_Str, right.simplified_Str);
                    }
                    else if (left.isMatrix() && right.isMatrix())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCMatrix;
                        result.mcMat = new MCMat();
                        result.simplified_Str = left.simplified_Str + result_next.op + right.simplified_Str;
                        // Matrix addition reports dimension mismatches through its error code.
                        MCMat.MCMatError rc = MCMat.add(left.mcMat, right.mcMat, result.mcMat, this, level + 1);
                        if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Addition der Matrizen!:\r\n[" +
                            left.name + "] + [" + right.name + "] :\r\nrc = " + rc.ToString());
                    }
                    else throw new Exception("Fehler bei Addition!\nAddition dieser Operanden nicht möglich!:\r\n[" + left.name + "] + [" + right.name + "]");
                }
                else if (result_next.op == '-')
                {
                    if (left.isScalar() && right.isScalar())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCScalar;
                        // For symbolic subtraction minusBraces negates every summand of the right
                        // operand and then adds, so "a-(b+c)" becomes the sum of "a" and "-b-c".
                        result.mcScalar = left.mcScalar - right.mcScalar;
                        if (left.mcScalar.isFixValue() && right.mcScalar.isFixValue())
                        {
                            result.mcScalar.substituteFlag = true;
                            result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                        }
                        else result.simplified_Str = minusBraces(left.simplified_Str, right.simplified_Str, level + 1);
                    }
                    else if (left.isMatrix() && right.isMatrix())
                    {
                        result = new MCSymTab(left.name + result_next.op + right.name);
                        result.id = MCSymTab.MCExprId.MCMatrix;
                        result.mcMat = new MCMat();
                        result.simplified_Str = left.simplified_Str + result_next.op + right.simplified_Str;
                        // Matrix subtraction, error handling as for addition.
                        MCMat.MCMatError rc = MCMat.minus(left.mcMat, right.mcMat, result.mcMat, this, level + 1);
                        if (rc != MCMat.MCMatError.NOERROR) throw new Exception("Fehler bei Subtraktion dieser Matrizen!\r\n[" +
                            left.name + "] - [" + right.name + "] :\r\nrc = " + rc.ToString());
                    }
                    else throw new Exception("Fehler bei Subtraktion!\nSubtraktion dieser Operanden nicht möglich!:\r\n[" + left.name + "] - [" + right.name + "]");
                }
                else throw new Exception("Unerwartetes Zeichen '" + result_next.op + "' in Formel!\r\n[" + left.name + "] " + result_next.op + " [" + right.name + "]");
                // The running sum replaces the current entry for the next step.
                result_cur.result = result;
            }
            // After both passes the accumulated result is the value of the whole string.
            result = result_cur.result;
            li1.Clear();
            li2.Clear();
            // The final result gets the same tolerance adjustment and fixed-value substitution as
            // the single-operand return above.
            if (result.isScalar())
            {
                result.mcScalar.alterWithTolerance(mainOptions);
                if (result.mcScalar.isFixValue())
                {
                    result.mcScalar.substituteFlag = true;
                    result.simplified_Str = result.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH);
                }
            }
            else if (result.isMatrix())
            {
                result.mcMat.alterWithTolerance(mainOptions);
            }
            return result;
        }
        /// <summary>
        /// Scalar overload of the symbolic operation. For a user-defined scalar the text is its
        /// readable value when substituteFlag is set, otherwise its name. Other scalars use their
        /// readable value (second argument true). The second operand is ignored for unary minus and
        /// squaring, or when null, and its text then stays empty. The string overload fills
        /// str_value of a new result scalar and its error code is returned.
        /// </summary>
        public static MCExprOpError doOperation(out MCScalar result, MCExprSymbolicOp op, MCScalar value1, MCScalar value2)
        {
            string str1;
            string str2 = string.Empty;
            if (value1.isUserDefined()) str1 = (value1.substituteFlag) ? value1.getValueAsReadableString(MCOptions.MCPrecision.HIGH) : value1.name;
            else str1 = value1.getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
            // Unary operations use only the first operand, so value2 may be null for them.
            if (op != MCExprSymbolicOp.MCOP_PRECEDING_MINUS && op != MCExprSymbolicOp.MCOP_SQUARED && value2 != null)
            {
                if (value2.isUserDefined()) str2 = (value2.substituteFlag) ? value2.getValueAsReadableString(MCOptions.MCPrecision.HIGH) : value2.name;
                else str2 = value2.getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
            }
            result = new MCScalar();
            // The out argument is the str_value field of the new scalar, so the string overload
            // writes the result text straight into it; the scalar carries no numeric value from
            // this call.
            return doOperation(out result.str_value, op, str1, str2);
        }

        // Division zweier Formel-Strings: Bei einem Nenner aus einem einzigen Produkt- bzw. Quotiententerm mit wenigen Symbolen
        // wird jeder Summand des Zählers einzeln durch den Nenner geteilt, sonst wird divideBraces_formerVersion() verwendet.
        private string divideBraces(string str1, string str2, int level)
        {
            string remainingExpressionStr;
            string result = string.Empty;

            // Initialisierung der beider Teil-Listen
            MatchCollection mch_den;
            // Counts symbol/number matches on both sides to pick the strategy. For "a+b" over "c",
            // the numerator has 2 matches and the denominator 1, which is fewer and at most 5, so
            // the distributing version is used.
            MatchCollection mch_num = rxSymbolOrNumber.Matches(str1);
            mch_den = rxSymbolOrNumber.Matches(str2);
            if (mch_num.Count <= mch_den.Count || mch_den.Count > Const_MaxDenThresholdForNewDivideBraces)
            {
                result = divideBraces_formerVersion(str1, str2, level);
                return result;
            }
            // Operand- und Operator-Liste des Nenners
            List<MCExprSOperand> expressionList_den = new List<MCExprSOperand>();
            MCExprSOperand op;
            int k = 0;
            // Splits the denominator into its partial expressions; operands are simplified at the
            // same level and gathered with their operators.
            while (k < str2.Length)
            {
                remainingExpressionStr = determineNextPartialExpression(str2.Substring(k));
                if (remainingExpressionStr == null) throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str2!:\r\n" + limitedOnEPSL(str2, 64));
                // A '+' or '-' after the first part means the denominator is a sum, which cannot
                // be distributed; the former version handles it instead.
                if (k > 0)
                {
                    if ((remainingExpressionStr[0] == '+') || (remainingExpressionStr[0] == '-'))
                    {
                        // Nenner ist eine Summe: Verarbeitung mit der früheren Version
                        expressionList_den.Clear();
                        expressionList_den = null;
                        result = divideBraces_formerVersion(str1, str2, level);
                        return result;
                    }
                }
                // When the part starts with a character isBasicOperator accepts, that character
                // becomes op and is stripped before simplify; otherwise op is '+' and the whole
                // part is simplified.
                op = new MCExprSOperand
                {
                    result = simplify(remainingExpressionStr.Substring((isBasicOperator(remainingExpressionStr[0])) ? 1 : 0), level),
                    op = (isBasicOperator(remainingExpressionStr[0])) ? remainingExpressionStr[0] : '+'
                };
                // A multiplied factor is bracketed when isToBraceableDivOperand asks for it, and a
                // divisor when isToBraceableMulOperand does. The rules are the reverse of the
                // numerator's, because the denominator's factors later end up behind a '/'. The
                // else branch brackets a part followed by '*' or '/'.
                if (op.op == '*' && isToBraceableDivOperand(op.result.simplified_Str) ||
                    op.op == '/' && isToBraceableMulOperand(op.result.simplified_Str)   )
                {
                    op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                }
                else
                {
                    int next_p = k + remainingExpressionStr.Length;
                    if (next_p < str2.Length)
                    {
                        if (str2[next_p] == '*' || str2[next_p] == '/')
                        {
                            if (isToBraceableDivOperand(op.result.simplified_Str))
                            {
                                op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                expressionList_den.Add(op);
                k = k + remainingExpressionStr.Length;
            }
            // The numerator is split the same way, with the bracketing rules for ordinary
            // products.
            List<MCExprSOperand> expressionList_num = new List<MCExprSOperand>();
            k = 0;
            while (k < str1.Length)
            {
                remainingExpressionStr = determineNextPartialExpression(str1.Substring(k));
                if (remainingExpressionStr == null) throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str1!:\r\n" + limitedOnEPSL(str1, 64));
                op = new MCExprSOperand
                {
                    result = simplify(remainingExpressionStr.Substring((isBasicOperator(remainingExpressionStr[0])) ? 1 : 0), level),
                    op = (isBasicOperator(remainingExpressionStr[0])) ? remainingExpressionStr[0] : '+'
                };
                if (op.op == '*' && isToBraceableMulOperand(op.result.simplified_Str) ||
                    op.op == '/' && isToBraceableDivOperand(op.result.simplified_Str)   )
                {
                    op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                }
                else
                {
                    int next_p = k + remainingExpressionStr.Length;
                    if (next_p < str1.Length)
                    {
                        if (str1[next_p] == '*' || str1[next_p] == '/')
                        {
                            if (isToBraceableMulOperand(op.result.simplified_Str))
                            {
                                op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                expressionList_num.Add(op);
                k = k + remainingExpressionStr.Length;
            }
            string exprPart_num_simplStr, exprPart_den_simplStr;
            MCExprSOperand exprPart_num_next, exprPart_den_cur, exprPart_den_next;
            bool bFirstPartOfString = true;
            char cur_op_num, cur_op_den;
            // Each numerator summand (its factors joined by '*' and its own divisors collected
            // separately) is divided by the denominator. With numerator "a+b" and denominator "c",
            // and single symbols needing no brackets, the result is "a/c+b/c".
            for (int j = 0; j < expressionList_num.Count; j++)
            {
                exprPart_num_simplStr = expressionList_num[j].result.simplified_Str;
                cur_op_num = expressionList_num[j].op;
                char xop = cur_op_num;

                exprPart_den_simplStr = string.Empty; // Divisoren innerhalb des Zählerterms
                // Consumes the '*' and '/' parts following the current summand. Factors are
                // appended to the summand text; divisors are collected in exprPart_den_simplStr
                // and joined by '*'.
                while (j + 1 < expressionList_num.Count)
                {
                    exprPart_num_next = expressionList_num[j + 1];
                    if (exprPart_num_next.op == '*') // multiply
                    {
                        exprPart_num_simplStr = exprPart_num_simplStr + exprPart_num_next.op + exprPart_num_next.result.simplified_Str;
                        j++;
                    }
                    else if (exprPart_num_next.op == '/')
                    {
                        if (exprPart_den_simplStr.Length > 0) exprPart_den_simplStr = exprPart_den_simplStr + "*" + exprPart_num_next.result.simplified_Str;
                        else exprPart_den_simplStr = exprPart_num_next.result.simplified_Str;
                        j++;
                    }
                    else break;
                }
                if (isToBraceableMulOperand(exprPart_num_simplStr)) exprPart_num_simplStr = "(" + exprPart_num_simplStr + ")";
                if (isToBraceableMulOperand(exprPart_den_simplStr)) exprPart_den_simplStr = "(" + exprPart_den_simplStr + ")";
                // Walks the denominator's parts; since a sum was already rejected, normally only
                // its first part starts a term and the rest are '*' and '/' parts.
                for (int i = 0; i < expressionList_den.Count; i++)
                {
                    exprPart_den_cur = expressionList_den[i];
                    string exprPart_denTerm_simplStr = exprPart_den_cur.result.simplified_Str;
                    // Sign of the written term: '-' when the numerator summand and the denominator
                    // part have different signs. For numerator "a+b" over "-c", both terms get
                    // '-', giving "-a/c-b/c".
                    if ((cur_op_num == '+' && exprPart_den_cur.op == '-') || (cur_op_num == '-' && exprPart_den_cur.op == '+')) cur_op_den = '-';
                    else cur_op_den = '+';
                    // Starts at "1" and collects the denominator's own divisors; these move into
                    // the numerator as factors. For denominator "c/d", "a+b" becomes
                    // "a*d/c+b*d/c".
                    string subtrahend_simpl_cum_Str = "1"; // Divisoren innerhalb des Nenners (werden zu Faktoren)
                    while (i + 1 < expressionList_den.Count)
                    {
                        exprPart_den_next = expressionList_den[i + 1];
                        if (exprPart_den_next.op == '*') // multiply 
                        {
                            exprPart_denTerm_simplStr = exprPart_denTerm_simplStr + exprPart_den_next.op + exprPart_den_next.result.simplified_Str;
                            i++;
                        }
                        else if (exprPart_den_next.op == '/')
                        {
                            // The "1" start is dropped at the first divisor, so no "1*" prefix
                            // appears.
                            if (isNumberOne(subtrahend_simpl_cum_Str)) subtrahend_simpl_cum_Str = exprPart_den_next.result.simplified_Str;
                            else subtrahend_simpl_cum_Str = subtrahend_simpl_cum_Str + "*" + exprPart_den_next.result.simplified_Str;
                            i++;
                        }
                        else break;
                    }
                    if (isToBraceableMulOperand(subtrahend_simpl_cum_Str)) subtrahend_simpl_cum_Str = "(" + subtrahend_simpl_cum_Str + ")";
                    if (isToBraceableMulOperand(exprPart_denTerm_simplStr)) exprPart_denTerm_simplStr = "(" + exprPart_denTerm_simplStr + ")";

                    string minVDivStr;
                    // The written divisor combines the numerator summand's own divisors and the
                    // denominator's product term, joined by '*' when both exist.
                    if (exprPart_den_simplStr.Length == 0 && exprPart_denTerm_simplStr.Length == 0) minVDivStr = string.Empty;
                    else if (exprPart_den_simplStr.Length > 0 && exprPart_denTerm_simplStr.Length == 0) minVDivStr = exprPart_den_simplStr;
                    else if (exprPart_den_simplStr.Length == 0 && exprPart_denTerm_simplStr.Length > 0) minVDivStr = exprPart_denTerm_simplStr;
                    else minVDivStr = exprPart_den_simplStr + "*" + exprPart_denTerm_simplStr;
                    // Formatierte Formel- Konstruktion -->
                    if (bFirstPartOfString && cur_op_den == '+') result += exprPart_num_simplStr;
                    else result += cur_op_den + exprPart_num_simplStr;
                    // The collected denominator divisors are multiplied in only when isNumberOne
                    // reports something other than one.
                    if (!isNumberOne(subtrahend_simpl_cum_Str)) result += "*" + subtrahend_simpl_cum_Str;
                    if (minVDivStr.Length > 0)
                    {
                        // The combined divisor is bracketed when needed, so "a/(c*e)" is not read
                        // as "a/c*e".
                        if (isToBraceableDivOperand(minVDivStr)) minVDivStr = "(" + minVDivStr + ")";
                        result += "/" + minVDivStr;
                    }
                    bFirstPartOfString = false;
                    cur_op_num = xop;
                }
            }
            expressionList_num.Clear();
            expressionList_num = null;
            expressionList_den.Clear();
            expressionList_den = null;
            return result;
        }
        /// <summary>
        /// Builds a single quotient "numerator/denominator" and only moves signs. An outer fraction
        /// as denominator is flipped; otherwise leading minus signs are cancelled or moved to the
        /// numerator.
        /// </summary>
        private string divideBraces_formerVersion(string str1, string str2, int level)
        {
            string result = string.Empty;
            bool bNeg1 = false, bNeg2 = false;
            string nom_str, den_str;
            string divided_nom_str = string.Empty, divided_den_str = string.Empty;
            // A numerator that isToBraceableMulOperand flags is bracketed and its sign is not
            // inspected; otherwise bNeg1 records a leading '-'.
            if (isToBraceableMulOperand(str1)) nom_str = "(" + str1 + ")";
            else
            {
                nom_str = str1; bNeg1 = (str1[0] == '-');
            }
            // When isSingleFraction splits str2 into its numerator and denominator, division by it
            // is a multiplication by its inverted fraction: "a" over "b/c" becomes "a*c/b".
            if (isSingleFraction(str2, ref divided_nom_str, ref divided_den_str))
            {
                // A negative inner denominator moves its sign into the numerator: with "a" over
                // "b/-c", the numerator becomes "-a*c"; a numerator already starting with '-'
                // loses it instead.
                if (divided_den_str[0] == '-')
                {
                    nom_str = nom_str + "*" + divided_den_str.Substring(1);
                    if (bNeg1) nom_str = nom_str.Substring(1);
                    else nom_str = "-" + nom_str;
                }
                else nom_str = nom_str + "*" + divided_den_str;
                den_str = divided_nom_str;
                // A negative new denominator also moves its sign to the numerator, cancelling one
                // already there, so the written denominator never starts with '-'.
                if (den_str[0] == '-')
                {
                    if (nom_str[0] == '-')
                    {
                        nom_str = nom_str.Substring(1);
                        den_str = den_str.Substring(1);
                    }
                    else
                    {
                        nom_str = "-" + nom_str;
                        den_str = den_str.Substring(1);
                    }
                }
            }
            else
            {
                // Otherwise the denominator is bracketed when needed; bNeg2 records a leading '-'
                // only for an unbracketed denominator.
                if (isToBraceableDivOperand(str2)) den_str = "(" + str2 + ")";
                else
                {
                    den_str = str2; bNeg2 = (str2[0] == '-');
                }
                // Two leading minus signs cancel: "-a" over "-b" gives "a/b", using the original
                // unbracketed strings.
                if (bNeg1 && bNeg2) { nom_str = str1.Substring(1); den_str = str2.Substring(1); }
                else if (bNeg2)
                {
                    // Only the denominator negative: the numerator is negated summand by summand
                    // and bracketed if needed, and the denominator loses its '-'.
                    nom_str = negative(str1, level);
                    if (isToBraceableMulOperand(nom_str)) nom_str = "(" + nom_str + ")";
                    den_str = str2.Substring(1);
                }
            }
            result = nom_str + "/" + den_str;
            return result;
        }
        /// <summary>
        /// Multiplies two formula strings by distributing every summand of the first over every
        /// summand of the second. With single symbols needing no brackets, "a+b" times "c-d" gives
        /// "a*c-a*d+b*c-b*d". Divisors of both factors are combined behind one '/'.
        /// </summary>
        private string multiplyBraces(string str1, string str2, int level)
        {
            string remainingExpressionStr;

            string result = string.Empty;
            List<MCExprSOperand> expressionList_num = new List<MCExprSOperand>();
            MCExprSOperand op;
            int k = 0;
            // Splits the first factor into partial expressions; each is simplified at the same
            // level and bracketed by the same rules used for the numerator in divideBraces.
            while (k < str1.Length)
            {
                remainingExpressionStr = determineNextPartialExpression(str1.Substring(k));
                if (remainingExpressionStr == null) throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str1!:\r\n" + limitedOnEPSL(str1, 64));
                op = new MCExprSOperand
                {
                    result = simplify(remainingExpressionStr.Substring((isBasicOperator(remainingExpressionStr[0])) ? 1 : 0), level),
                    op = (isBasicOperator(remainingExpressionStr[0])) ? remainingExpressionStr[0] : '+'
                };
                if (op.op == '*' && isToBraceableMulOperand(op.result.simplified_Str) ||
                    op.op == '/' && isToBraceableDivOperand(op.result.simplified_Str)   )
                {
                    op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                }
                else
                {
                    int next_p = k + remainingExpressionStr.Length;
                    if (next_p < str1.Length)
                    {
                        if (str1[next_p] == '*' || str1[next_p] == '/')
                        {
                            if (isToBraceableMulOperand(op.result.simplified_Str))
                            {
                                op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                expressionList_num.Add(op);
                k = k + remainingExpressionStr.Length;
            }
            List<MCExprSOperand> expressionList_den = new List<MCExprSOperand>();
            k = 0;
            // The second factor is split and bracketed the same way; expressionList_den here holds
            // the second factor, not a denominator.
            while (k < str2.Length)
            {
                remainingExpressionStr = determineNextPartialExpression(str2.Substring(k));
                if (remainingExpressionStr == null) throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str2!:\r\n" + limitedOnEPSL(str2, 64));
                op = new MCExprSOperand
                {
                    result = simplify(remainingExpressionStr.Substring((isBasicOperator(remainingExpressionStr[0])) ? 1 : 0), level),
                    op = (isBasicOperator(remainingExpressionStr[0])) ? remainingExpressionStr[0] : '+'
                };
                if (op.op == '*' && isToBraceableMulOperand(op.result.simplified_Str) ||
                    op.op == '/' && isToBraceableDivOperand(op.result.simplified_Str)   )
                {
                    op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                }
                else
                {
                    int next_p = k + remainingExpressionStr.Length;
                    if (next_p < str2.Length)
                    {
                        if (str2[next_p] == '*' || str2[next_p] == '/')
                        {
                            if (isToBraceableMulOperand(op.result.simplified_Str))
                            {
                                op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                expressionList_den.Add(op);
                k = k + remainingExpressionStr.Length;
            }
            MCExprSOperand exprPart_num_next = new MCExprSOperand();
            string exprPart_num_simplStr, exprPart_den_simplStr;
            bool bFirstPartOfString = true;
            char cur_op_num, cur_op_den;
            // Outer loop over the summands of the first factor; each summand's '*' parts are
            // joined, and its '/' parts collected as divisors.
            for (int j = 0; j < expressionList_num.Count; j++)
            {
                exprPart_num_simplStr = expressionList_num[j].result.simplified_Str;
                cur_op_num = expressionList_num[j].op;
                char xop = cur_op_num;

                exprPart_den_simplStr = string.Empty; // Divisoren innerhalb des ersten Faktors
                while (j + 1 < expressionList_num.Count)
                {
                    exprPart_num_next = expressionList_num[j + 1];
                    if (exprPart_num_next.op == '*')                               // multiply
                    {
                        exprPart_num_simplStr = exprPart_num_simplStr + exprPart_num_next.op + exprPart_num_next.result.simplified_Str;
                        j++;
                    }
                    else if (exprPart_num_next.op == '/')
                    {
                        if (exprPart_den_simplStr.Length > 0) exprPart_den_simplStr = exprPart_den_simplStr + "*" + exprPart_num_next.result.simplified_Str;
                        else exprPart_den_simplStr = exprPart_num_next.result.simplified_Str;
                        j++;
                    }
                    else break;
                }
                if (isToBraceableMulOperand(exprPart_num_simplStr)) exprPart_num_simplStr = "(" + exprPart_num_simplStr + ")";
                if (isToBraceableMulOperand(exprPart_den_simplStr)) exprPart_den_simplStr = "(" + exprPart_den_simplStr + ")";

                // Inner loop over the summands of the second factor, producing one product term
                // per pair.
                for (int i = 0; i < expressionList_den.Count; i++)
                {
                    string exprPart_factor_simplStr = expressionList_den[i].result.simplified_Str;
                    // Term sign: '-' when the two summands have opposite signs, so "-a" times "-c"
                    // gives "+a*c".
                    if ((cur_op_num == '+' && expressionList_den[i].op == '-') || (cur_op_num == '-' && expressionList_den[i].op == '+')) cur_op_den = '-';
                    else cur_op_den = '+';
                    // Starts empty, unlike the "1" start in divideBraces, because these divisors
                    // stay divisors in the product.
                    string subtrahend_simpl_cum_Str = string.Empty; // Divisoren innerhalb des zweiten Faktors
                    while (i + 1 < expressionList_den.Count)
                    {
                        exprPart_num_next = expressionList_den[i + 1];
                        if (exprPart_num_next.op == '*')                               // multiply
                        {
                            exprPart_factor_simplStr = exprPart_factor_simplStr + exprPart_num_next.op + exprPart_num_next.result.simplified_Str;
                            i++;
                        }
                        else if (exprPart_num_next.op == '/')
                        {
                            if (subtrahend_simpl_cum_Str.Length > 0) subtrahend_simpl_cum_Str = subtrahend_simpl_cum_Str + "*" + exprPart_num_next.result.simplified_Str;
                            else subtrahend_simpl_cum_Str = exprPart_num_next.result.simplified_Str;
                            i++;
                        }
                        else break;
                    }
                    if (isToBraceableMulOperand(exprPart_factor_simplStr)) exprPart_factor_simplStr = "(" + exprPart_factor_simplStr + ")";
                    if (isToBraceableMulOperand(subtrahend_simpl_cum_Str)) subtrahend_simpl_cum_Str = "(" + subtrahend_simpl_cum_Str + ")";

                    string minVDivStr;
                    // Divisors from both factors are joined by '*': "a/e" times "c/f" gives
                    // "a*c/(e*f)" when the joined divisor needs brackets.
                    if (exprPart_den_simplStr.Length == 0 && subtrahend_simpl_cum_Str.Length == 0) minVDivStr = string.Empty;
                    else if (exprPart_den_simplStr.Length > 0 && subtrahend_simpl_cum_Str.Length == 0) minVDivStr = exprPart_den_simplStr;
                    else if (exprPart_den_simplStr.Length == 0 && subtrahend_simpl_cum_Str.Length > 0) minVDivStr = subtrahend_simpl_cum_Str;
                    else minVDivStr = exprPart_den_simplStr + "*" + subtrahend_simpl_cum_Str;

                    // Formatierte Formel- Konstruktion -->
                    if (bFirstPartOfString && cur_op_den == '+') result = result + exprPart_num_simplStr + "*" + exprPart_factor_simplStr;
                    else result = result + cur_op_den + exprPart_num_simplStr + "*" + exprPart_factor_simplStr;
                    // The written term is "summand1*summand2", followed by "/divisor" only when
                    // either factor had divisors.
                    if (minVDivStr.Length > 0)
                    {
                        if (isToBraceableDivOperand(minVDivStr)) minVDivStr = "(" + minVDivStr + ")";
                        result = result + "/" + minVDivStr;
                    }
                    bFirstPartOfString = false;
                    cur_op_num = xop;
                }
            }
            expressionList_num.Clear();
            expressionList_num = null;
            expressionList_den.Clear();
            expressionList_den = null;
            return result;
        }
        // Vorzeichenumkehr eines Formel-Strings: jeder Summand erhält das umgekehrte Vorzeichen.
        private string negative(string str1, int level)
        {
            string remainingExpressionStr;

            string result = string.Empty;
            List<MCExprSOperand> expressionList_num = new List<MCExprSOperand>();
            MCExprSOperand op;
            int k = 0;
            // Splits the string into partial expressions; each is simplified at the same level and
            // bracketed as in multiplyBraces.
            while (k < str1.Length)
            {
                remainingExpressionStr = determineNextPartialExpression(str1.Substring(k));
                if (remainingExpressionStr == null) throw new Exception("Unerwarteter Teilausdruck in negative()!:\r\n" + limitedOnEPSL(str1, 64));
                op = new MCExprSOperand
                {
                    result = simplify(remainingExpressionStr.Substring((isBasicOperator(remainingExpressionStr[0])) ? 1 : 0), level),
                    op = (isBasicOperator(remainingExpressionStr[0])) ? remainingExpressionStr[0] : '+'
                };
                if (op.op == '*' && isToBraceableMulOperand(op.result.simplified_Str) ||
                    op.op == '/' && isToBraceableDivOperand(op.result.simplified_Str)   )
                {
                    op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                }
                else
                {
                    int next_p = k + remainingExpressionStr.Length;
                    if (next_p < str1.Length)
                    {
                        if (str1[next_p] == '*' || str1[next_p] == '/')
                        {
                            if (isToBraceableMulOperand(op.result.simplified_Str))
                            {
                                op.result.simplified_Str = "(" + op.result.simplified_Str + ")";
                            }
                        }
                    }
                }
                expressionList_num.Add(op);
                k = k + remainingExpressionStr.Length;
            }
            MCExprSOperand exprPart_num_next = new MCExprSOperand();
            string exprPart_num_simplStr, exprPart_den_simplStr;
            bool bFirstPartOfString = true;
            char cur_op_num;
            // Each summand, with its '*' and '/' parts, gets the opposite sign: "a-b*c/d" becomes
            // "-a+b*c/d".
            for (int j = 0; j < expressionList_num.Count; j++)
            {
                exprPart_num_simplStr = expressionList_num[j].result.simplified_Str;
                // A summand must start with '+' or '-' (or no operator, stored as '+'); any other
                // leading operator is rejected.
                if (expressionList_num[j].op == '+') cur_op_num = '-';
                else if (expressionList_num[j].op == '-') cur_op_num = '+';
                else throw new Exception("Unerwarteter Operator in Vorzeichenumkehr!:\r\n" + limitedOnEPSL(str1, 64));

                exprPart_den_simplStr = string.Empty;
                while (j + 1 < expressionList_num.Count)
                {
                    exprPart_num_next = expressionList_num[j + 1];
                    if (exprPart_num_next.op == '*')                               // multiply
                    {
                        exprPart_num_simplStr = exprPart_num_simplStr + exprPart_num_next.op + exprPart_num_next.result.simplified_Str;
                        j++;
                    }
                    else if (exprPart_num_next.op == '/')
                    {
                        if (exprPart_den_simplStr.Length > 0) exprPart_den_simplStr = exprPart_den_simplStr + "*" + exprPart_num_next.result.simplified_Str;
                        else exprPart_den_simplStr = exprPart_num_next.result.simplified_Str;
                        j++;
                    }
                    else break;
                }
                if (isToBraceableMulOperand(exprPart_num_simplStr)) exprPart_num_simplStr = "(" + exprPart_num_simplStr + ")";

                // Formatierte Formel- Konstruktion -->
                if (bFirstPartOfString && cur_op_num == '+') result = result + exprPart_num_simplStr;
                else result = result + cur_op_num + exprPart_num_simplStr;
                // The summand's divisors follow behind one '/', bracketed when
                // isToBraceableDivOperand asks for it; a leading '+' on the first term is omitted.
                if (exprPart_den_simplStr.Length > 0)
                {
                    if (isToBraceableDivOperand(exprPart_den_simplStr)) exprPart_den_simplStr = "(" + exprPart_den_simplStr + ")";
                    result = result + "/" + exprPart_den_simplStr;
                }
                bFirstPartOfString = false;
            }
            expressionList_num.Clear();
            expressionList_num = null;
            return result;
        }
        // Addition zweier Formel-Strings
        private string addBraces(string str1, string str2)
        {
            string sumStr;
            // The string overload of doOperation with MCOP_PLUS builds the sum text; its error
            // code is ignored here.
            doOperation(out sumStr, MCExprSymbolicOp.MCOP_PLUS, str1, str2);
            return sumStr;
        }
        // Subtraktion zweier Formel-Strings (Addition des negierten zweiten Strings)
        private string minusBraces(string str1, string str2, int level)
        {
            string meaningOfMinus;
            // Subtraction is written as adding the summand-wise negation of the second string, so
            // each summand of str2 changes sign before the sum text is built.
            doOperation(out meaningOfMinus, MCExprSymbolicOp.MCOP_PLUS, str1, negative(str2, level));
            return meaningOfMinus;
        }
    }
}
