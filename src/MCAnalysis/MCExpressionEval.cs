/*
 * Evaluates normalised formula strings numerically against the inherited symbol table and returns
 * an MCSymTab holding either a scalar or a matrix. The string overload of eval first reads one
 * leading operand: a symbol, a signed or bracketed sub-expression, or a function call with its
 * arguments and any bound bracket. It then applies an optional matrix index and splits the rest
 * into operator-prefixed segments, each evaluated recursively. Multiplication and division are
 * folded left to right before addition and subtraction, which gives the usual precedence, and
 * every recursive call from the string evaluator passes level + 1 so one depth limit covers the
 * whole expression. The function and matrix overloads feed into the same string evaluator, and
 * derivatives and integrals swap their variable in the symbol table and swap it back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Numerics;

namespace MCAnalysis
{
    /// <summary>
    /// Numeric evaluator derived from MCExpression. It resolves names through the inherited symLook
    /// and mcSymTabList, and passes itself to the simplifier, derivative, integration, sum and
    /// product helpers so that they work against the same symbol table.
    /// </summary>
    public class MCExpressionEval : MCExpression
    {

        /// <summary>
        /// eval(string) refuses any call whose level is 50 or more, so nesting depths 0 through 49
        /// are allowed. A formula nested deeper than that, or a derivative string that keeps
        /// expanding, ends in an exception.
        /// </summary>
        private const int Const_MaxRecursiveCallsOfEval = 50;
        /// <summary>
        /// The four constructors only forward their arguments to the matching MCExpression
        /// constructors; how the symbol table is filled is decided there.
        /// </summary>
        public MCExpressionEval()
            : base()
        {
        }
        public MCExpressionEval(MCExpression mcExpr)
            : base(mcExpr)
        {
        }
        public MCExpressionEval(List<MCSymTab> list)
            : base(list)
        {
        }
        public MCExpressionEval(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
            : base(pOSL, pOML, pOFL)
        {
        }
        /// <summary>
        /// Pairs one evaluated operand with the operator character in front of it, used while
        /// combining the operands that follow the leading operand of one string.
        /// </summary>
        private class MCExprOperand
        {
            /// <summary>
            /// Value of the operand; during the multiplication pass it is overwritten with the
            /// running product or quotient of the current term.
            /// </summary>
            public MCSymTab result;
            /// <summary>
            /// Operator that preceded this operand in the formula. The first operand gets 'q',
            /// which neither pass examines because both loops start at index 1.
            /// </summary>
            public char op;
            public MCExprOperand()
            {
            }
        };

        /// <summary>
        /// Evaluates a function object by normalising its fctStr with prepareForProcessing and
        /// handing the text to the string overload at the same level; the user-function case below
        /// calls it with level + 1.
        /// </summary>
        public MCSymTab eval(MCFct mcFct, int level = 0)
        {
            string str = MCExpression.prepareForProcessing(mcFct.fctStr);
            return eval(str, level);
        }
        /// <summary>
        /// Evaluates every element of a matrix whose entries may be formulas and returns a new
        /// numeric matrix of the same shape under the name of A. Each element is turned back into
        /// text, normalised, and run through the string evaluator at the same level; the symbolic
        /// derivative paths use this to evaluate matrix results.
        /// </summary>
        public MCSymTab eval(MCMat A, int level = 0)
        {
            MCSymTab mcSymTab = new MCSymTab("ResultMatrixEval");

            MCSymTab mcSymTabHelp = null;
            // The result keeps A's row and column counts and its 3d-vector flag; the loop writes
            // only into M.
            MCMat M = new MCMat("MatrixEval", A.rows, A.columns, A.is3dVector);
            for (int i = 0; i < A.rows; i++)
                for (int j = 0; j < A.columns; j++)
                {
                    // HIGH precision keeps numeric entries close to their stored value when they
                    // are turned into text and parsed again.
                    string elstr = MCExpression.prepareForProcessing(A.m[i,j].getStringValue(precision: MCOptions.MCPrecision.HIGH));

                    mcSymTabHelp = eval(elstr, level);
                    // An element that evaluates to a matrix aborts the whole call. The message
                    // gives 1-based positions, so element m[0,1] is reported as [1][2].
                    if (mcSymTabHelp.id != MCSymTab.MCExprId.MCScalar) {
                        string message = "Berechnungsfehler in eval()-Matrix:\nFür Matrixelement [" + (i + 1).ToString() + "][" + (j + 1).ToString() + "] wurde kein skalarer Wert ermittelt (id=[" + mcSymTabHelp.id.ToString() + "])";
                        throw new Exception(message);
                    }

                    // A copy is stored so M does not share the scalar object held in the
                    // per-element evaluation result.
                    M.m[i, j] = mcSymTabHelp.mcScalar.getCopy();
                }

            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
            mcSymTab.mcMat = M;
            // The result takes A's name, not the working name given to the result table entry when
            // it was created.
            mcSymTab.name = A.name;
            return mcSymTab;
        }
        /// <summary>
        /// Evaluates one normalised formula string and returns a scalar or matrix result, throwing
        /// an Exception with a message for any syntax, type or numeric error. The name of the
        /// intermediate result is kept equal to the prefix of str consumed so far, because its
        /// length is the position where parsing continues. Every branch that reads the leading
        /// operand must therefore set name to exactly the text it consumed, or the operator loop
        /// starts at the wrong place.
        /// </summary>
        public MCSymTab eval(string str, int level = 0)
        {
            // Checked on every call, including each recursive one, so a cancellation request
            // interrupts deep or long evaluations between steps.
            MCTask.throwIfCancellationRequested();

            if (level >= Const_MaxRecursiveCallsOfEval)
            {
                throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
            }

            // Null and empty input are rejected with an exception; this overload never returns a
            // result for them.
            if (str == null || str.Length == 0)
            {
                string message = "Berechnung soll auf leeren oder null-String str=[" + MCExpression.limitedOnEPSL(str, 64) + "] angewendet werden!";
                throw new Exception(message);
            }

            // Result being built. If no branch below assigns an id, the Invalid check after the
            // leading-operand parsing reports an unexpected start.
            MCSymTab mcSymTab = new MCSymTab();
            // Shared message buffer for the many error exits below.
            string message2;

            // Tolerances, the inverse algorithm, and the switch between numeric and symbolic
            // derivatives are all read from this main options element.
            MCOptions mcOptions = MCOptions.getMainOptionElement();

            // The match must start at index 0; a symbol or number found later in the string does
            // not count, and input starting with a sign or bracket is handled by the branch
            // further down.
            Match mPart = MCExpression.rxSymbolOrNumberAtStart.Match(str);
            if (mPart.Success && mPart.Index == 0)
            {
                // The leading token is resolved with symLook; a null result means the name is
                // unknown and leads to the unknown-symbol exception at the end of this branch.
                MCSymTab tSymInd = symLook(mPart.Value);
                if (tSymInd != null)
                {
                    switch (tSymInd.id)
                    {
                        // A plain scalar symbol is copied so later arithmetic on the result cannot
                        // change the value held in the symbol table. Its name is the token itself,
                        // so parsing resumes right after it.
                        case MCSymTab.MCExprId.MCScalar:
                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                            mcSymTab.mcScalar = tSymInd.mcScalar.getCopy();
                            mcSymTab.name = mPart.Value;
                            break;

                        // One-argument function: getFirstFctArg splits the text after the function
                        // name into the complete argument text allArgs and the expression to
                        // evaluate. The result name becomes name(allArgs), so the cursor skips the
                        // whole call.
                        case MCSymTab.MCExprId.MCFct1:
                            {
                                string innerFctString;
                                string allArgs = MCExpression.getFirstFctArg(tSymInd, str.Substring(mPart.Index + mPart.Length), out innerFctString);
                                // MCValue evaluates its argument and returns that result
                                // unchanged, only renaming it to the call text.
                                if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                                {
                                    mcSymTab = eval(innerFctString, level + 1);
                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                    break;
                                }

                                // The argument is evaluated one level deeper before dispatching on
                                // whether it came out as a scalar or a matrix.
                                MCSymTab finalEval = eval(innerFctString, level + 1);
                                mcSymTab.name = mPart.Value + "(" + allArgs + ")";

                                // abs, arg, Im and Re are handled before the real/complex split
                                // because they accept either kind of scalar.
                                if (finalEval.isScalar())
                                {
                                    if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", MCScalar.abs(finalEval.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                        break;
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCarg)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", MCScalar.arg(finalEval.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                        break;
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCIm)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", MCScalar.Im(finalEval.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                        break;
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCRe)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", MCScalar.Re(finalEval.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                        break;
                                    }

                                    // Real argument: a few functions need special handling before
                                    // the generic real function pointer is used.
                                    if (finalEval.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                    {
                                        // E(n) builds an n-by-n matrix filled by unitFill. The
                                        // size is truncated with an int cast, so an argument of
                                        // 3.7 gives a 3-by-3 matrix.
                                        if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                            mcSymTab.mcMat = new MCMat("E", (int)(finalEval.mcScalar.d_value), (int)(finalEval.mcScalar.d_value), false);
                                            MCMat.unitFill(mcSymTab.mcMat);
                                            break;
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCconj)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                            mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", finalEval.mcScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);
                                            break;
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt && finalEval.mcScalar.d_value < 0)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                            mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", tSymInd.funcC1_ptr((Complex)(finalEval.mcScalar.d_value)), MCScalar.MCScalarType.INTERMEDIATE);
                                            break;
                                        }
                                        else if (tSymInd.isLogFunction() && finalEval.mcScalar.d_value < 0)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                            mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", tSymInd.funcC1_ptr((Complex)(finalEval.mcScalar.d_value)), MCScalar.MCScalarType.INTERMEDIATE);
                                            break;
                                        }
                                        else if (tSymInd.func1_ptr != null)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                            mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", tSymInd.func1_ptr(finalEval.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                            break;
                                        }

                                        // Reached when the function has no real implementation for
                                        // this real argument.
                                        message2 = "Fehler bei Auswertung der Skalarfunktion " + mPart.Value + "() mit reellem Parameter:\r\n" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "\nrc = [ ERROR_UNKNOWN_METHOD ]";
                                        throw new Exception(message2);
                                    }
                                    else if (tSymInd.isDiracFunction())
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
                                        break;
                                    }
                                    else if (tSymInd.funcC1_ptr != null)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar(mPart.Value + "(" + allArgs + ")", tSymInd.funcC1_ptr(finalEval.mcScalar.z_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        break;
                                    }

                                    // Reached for a complex argument when the function has neither
                                    // Dirac handling nor a complex pointer.
                                    message2 = "Fehler bei Auswertung der Skalarfunktion " + mPart.Value + "() mit komplexem Parameter:\r\n" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "\nrc = [ ERROR_UNKNOWN_METHOD ]";
                                    throw new Exception(message2);

                                }
                                else if (finalEval.isMatrix())
                                {
                                    // Matrix argument: rc starts at ERROR_UNKNOWN_METHOD, so a
                                    // one-argument function not listed below fails the check after
                                    // the list and reports that code.
                                    MCMat.MCMatError rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;
                                    if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCInv)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                        mcSymTab.mcMat = new MCMat();
                                        // Inverse, pseudo-inverse and left inverse all use the
                                        // algorithm and tolerance configured in the options and
                                        // write into the freshly created matrix.
                                        rc = MCMat.inverse(finalEval.mcMat, mcSymTab.mcMat, mcOptions.algInverse, mcOptions.toleranceForInverseCalculation);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCPseudoInv)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                        mcSymTab.mcMat = new MCMat();
                                        rc = MCMat.pseudoInverse(finalEval.mcMat, mcSymTab.mcMat, mcOptions.algInverse, mcOptions.toleranceForInverseCalculation);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCLeftInv)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                        mcSymTab.mcMat = new MCMat();
                                        rc = MCMat.leftInverse(finalEval.mcMat, mcSymTab.mcMat, mcOptions.algInverse, mcOptions.toleranceForInverseCalculation);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCDet)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar();
                                        // Determinant and trace deliver their scalar through a ref
                                        // parameter. The determinant uses the smart numeric
                                        // algorithm with its own tolerance option.
                                        rc = MCMat.determinant(finalEval.mcMat, ref mcSymTab.mcScalar, MCMat.MCMatDetAlg.DET_TYPE_SMART_NUMERIC, mcOptions.toleranceForDeterminant);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCTp)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                        mcSymTab.mcMat = new MCMat();
                                        rc = MCMat.transpose(finalEval.mcMat, mcSymTab.mcMat);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCTrace)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar();
                                        rc = MCMat.spur(finalEval.mcMat, ref mcSymTab.mcScalar);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCRank)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        int rangMat;
                                        // The rank comes back as an int and is wrapped in a real
                                        // scalar, so rank 2 becomes the scalar 2.0.
                                        rc = MCMat.rankOfMat(finalEval.mcMat, mcOptions.toleranceForRank, out rangMat);
                                        mcSymTab.mcScalar = new MCScalar((double)rangMat);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCLen)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        mcSymTab.mcScalar = new MCScalar();
                                        // length3D writes the vector length into the scalar
                                        // through ref; shape problems come back as a return code.
                                        rc = MCMat.length3D(finalEval.mcMat, ref mcSymTab.mcScalar);
                                    }
                                    else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCConj)
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                        mcSymTab.mcMat = new MCMat();
                                        rc = MCMat.conjugate(finalEval.mcMat, mcSymTab.mcMat);
                                    }

                                    // Any code other than NOERROR from the matrix routines aborts
                                    // with the function name and the code.
                                    if (rc != MCMat.MCMatError.NOERROR)
                                    {
                                        message2 = "Fehler bei Auswertung der Matrixfunktion " + mPart.Value + "():\r\n" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " :\nrc = " + rc.ToString();
                                        throw new Exception(message2);
                                    }
                                }
                                // A result that is neither scalar nor matrix reaches this break
                                // without setting an id, which the Invalid check after the switch
                                // reports.
                                break;
                            }

                        case MCSymTab.MCExprId.MCFct2:
                            {
                                string innerFctString;
                                string secondStr;
                                // Two-argument function: the argument text is split into the first
                                // expression and the raw second argument. For diff, int, product
                                // and sum that second argument is a variable name rather than an
                                // expression.
                                string allArgs = MCExpression.getFirstAndSecondFctArg(tSymInd, str.Substring(mPart.Index + mPart.Length), out innerFctString, out secondStr);
                                if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                                {
                                    // The variable must already be a symbol table entry with
                                    // exactly this name. It is searched in mcSymTabList directly,
                                    // not through symLook.
                                    MCSymTab sndSymInd = mcSymTabList.Find(x => String.Compare(x.name, secondStr) == 0);
                                    if (sndSymInd == null)
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    // Only scalar variables can be differentiated here; any other
                                    // kind falls to the error in the else branch.
                                    if (sndSymInd.isScalar())
                                    {
                                        // also real scalar:
                                        MCScalar diffVarScalar = null;
                                        if (sndSymInd.isScalar()) {
                                            // A fresh real intermediate scalar receives the
                                            // variable's current value, and exchangeScalars is
                                            // called with the table scalar and this copy. The
                                            // finally block calls it with the arguments reversed,
                                            // so whatever the exchange changes is undone even when
                                            // the derivative throws.
                                            diffVarScalar = new MCScalar(sndSymInd.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            diffVarScalar.getNumericValueFrom(sndSymInd.mcScalar);
                                            exchangeScalars(sndSymInd.mcScalar, diffVarScalar);
                                        }

                                        // The try starts only after the exchange, so the finally
                                        // never reverses an exchange that did not happen.
                                        try
                                        {
                                            // Only a formula that contains a matrix is simplified
                                            // first. The simplifier may turn it into a matrix;
                                            // otherwise its simplified string replaces the raw
                                            // argument text.
                                            MCSymTab mcSTfThreeDerivF = containsMatrix(innerFctString) ? (new MCExpressionSimplify(this)).simplify(innerFctString, level + 1) : null;
                                            string simplifiedExpression = (mcSTfThreeDerivF == null) ? innerFctString : mcSTfThreeDerivF.simplified_Str;

                                            // The options decide between numeric differentiation
                                            // and the symbolic derive-then-evaluate path.
                                            bool applyNumericDiff = mcOptions.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;

                                            if (applyNumericDiff)
                                            {
                                                MCNumericDerivativeParameters mcParas = new MCNumericDerivativeParameters();

                                                // Matrix function: the numeric helper differentiates
                                                // the matrix once (n = 1) with respect to the copied
                                                // variable and returns a matrix.
                                                if (mcSTfThreeDerivF != null && mcSTfThreeDerivF.isMatrix())
                                                {
                                                    mcParas.n = 1;
                                                    mcParas.mcMat = mcSTfThreeDerivF.mcMat;
                                                    mcParas.mcFct = null;
                                                    mcParas.m[0].diffVarScalar = diffVarScalar;
                                                    mcParas.m[0].diffVarAbFct = null;
                                                    mcParas.level = level + 1;

                                                    // The helper is given this evaluator, whose symbol
                                                    // table now holds the copied variable, and level + 1
                                                    // through mcParas.level.
                                                    MCDerivative.MCDerivativeReturnCode rc = MCDerivative.doNumericDerivativeCalculation(this, mcParas, out MCMat M1);

                                                    if (rc == MCDerivative.MCDerivativeReturnCode.NOERROR)
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                                        mcSymTab.mcMat = M1;
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + rc.ToString() + "]\r\n\r\n[str = " + MCExpression.limitedOnEPSL(str, 64) + "]";
                                                        throw new Exception(message2);
                                                    }

                                                }
                                                else if (mcSTfThreeDerivF == null || mcSTfThreeDerivF.isScalar())
                                                {
                                                    // Scalar or unsimplified formula: the expression
                                                    // text is wrapped in a temporary MCFct and
                                                    // differentiated numerically to a scalar. A
                                                    // simplifier result that is neither scalar nor
                                                    // matrix enters neither branch and leaves id unset.
                                                    mcParas.n = 1;
                                                    mcParas.mcFct = new MCFct("FctToDerive", simplifiedExpression);
                                                    mcParas.mcMat = null;
                                                    mcParas.m[0].diffVarScalar = diffVarScalar;
                                                    mcParas.m[0].diffVarAbFct = null;
                                                    mcParas.level = level + 1;

                                                    MCDerivative.MCDerivativeReturnCode rc = MCDerivative.doNumericDerivativeCalculation(this, mcParas, out MCScalar S1);

                                                    if (rc == MCDerivative.MCDerivativeReturnCode.NOERROR)
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                                        mcSymTab.mcScalar = S1;
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + rc.ToString() + "]\r\n\r\n[str = " + MCExpression.limitedOnEPSL(str, 64) + "]";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                            } // ... numeric part
                                            else
                                            {
                                                // either the old string-ware - path... - will be ...
                                                MCExpressionDerivative.MCDerResult der;
                                                // Symbolic path: derive returns either a string or a
                                                // matrix of strings, which is then evaluated
                                                // numerically below.
                                                if (mcSTfThreeDerivF == null || mcSTfThreeDerivF.isScalar())
                                                {
                                                    der = (new MCExpressionDerivative(this)).derive(simplifiedExpression, sndSymInd.name, false, true);
                                                }
                                                // ... or with matrix 
                                                else if (mcSTfThreeDerivF != null && mcSTfThreeDerivF.isMatrix())
                                                {
                                                    der = (new MCExpressionDerivative(this)).derive(mcSTfThreeDerivF.mcMat, sndSymInd.name, false, true);
                                                }
                                                else
                                                {
                                                    // Neither scalar nor matrix came from the
                                                    // simplifier: a default result is created so the
                                                    // checks below end in the error for a result that is
                                                    // neither scalar nor matrix.
                                                    der = new MCExpressionDerivative.MCDerResult();
                                                    // makes an invalid derive-result!
                                                }
                                                // ...after that (indiffently string- or matrix-wise) further actions:
                                                if (der.isString())
                                                {
                                                    // The call text becomes the name whether or not the
                                                    // derivative string is evaluated, so the cursor
                                                    // skips the whole call.
                                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";

                                                    // A derivative string equal to the call text itself
                                                    // means derive could not resolve it. Evaluating it
                                                    // would only re-enter this branch, so it is reported
                                                    // as an error instead.
                                                    if (String.Compare(mcSymTab.name, der.str) != 0)
                                                    {
                                                        // Recursiv eval der String
                                                        mcSymTab = eval(der.str, level + 1);
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\n\r\n" +
                                                                   "Der Wert des Differentials kann nicht berechnet werden. Möglicherweise fehlt eine Werte-Vorgabe.\r\n\n" +
                                                                   "Evtl. kann aber das Differential numerisch (einzustellen in den Optionen) berechnet werden.";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                                else if (der.isMatrix())
                                                {
                                                    // A matrix derivative is evaluated element by
                                                    // element through eval(MCMat), and the name is then
                                                    // overwritten so the cursor still skips the whole
                                                    // call.
                                                    mcSymTab = eval(der.mcMat, level + 1);
                                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                }
                                                else
                                                {
                                                    message2 = "Kein oder falsches Ergebnis der Funktion " + tSymInd.name + "(,)! - weder Skalar noch Matrix!";
                                                    throw new Exception(message2);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            // Restores the variable exchanged before the try.
                                            // sndSymInd is a scalar here because the else branch
                                            // handles every other kind.
                                            if (sndSymInd.isScalar())
                                            {
                                                exchangeScalars(diffVarScalar, sndSymInd.mcScalar);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the variable exists but is not a scalar.
                                        // For a user function an extra explanation is appended
                                        // before the formula excerpt.
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht als Skalar eingetragen!\r\n";
                                        if (sndSymInd.id == MCSymTab.MCExprId.MCFctUser)
                                        {
                                            message2 += "\nDer Parameter bezeichnet eine Funktion. Es können zwar Ableitungen nach abstrakten Funktionen durchgeführt werden, dann hier aber nur symbolisch.\n" +
                                                        "Für die numerische Berechnung mit einer abstrakten Funktion muss im Dialog \"Operationen->FunktionsOp's->Differenzieren\"ein Wert für die abstrakte Funktion vorgegeben werden ( - was hier nicht möglich ist)!\r\n\r\n";
                                        }

                                        message2 += MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }
                                }
                                else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                                {
                                    // Integration variable, looked up by exact name like the diff
                                    // variable.
                                    MCSymTab sndSymInd = mcSymTabList.Find(x => String.Compare(x.name, secondStr) == 0);
                                    if (sndSymInd == null)
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    // Unlike diff, the integral also accepts an abstract user
                                    // function as its variable, which is turned into a scalar for
                                    // the computation below.
                                    if (sndSymInd.isScalar() || (sndSymInd.id == MCSymTab.MCExprId.MCFctUser && sndSymInd.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT))
                                    {
                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                        // The bounds must follow the closing parenthesis directly
                                        // as a square bracket; without it the integral has no
                                        // limits and the else branch throws.
                                        if (mcSymTab.name.Length < str.Length && str[mcSymTab.name.Length] == '[')
                                        {
                                            int numOfBrackets;
                                            string arg3Str;
                                            string arg4Str;
                                            // FUNCTION_BORDERS splits the bracket contents into
                                            // the lower bound arg3Str and the upper bound arg4Str.
                                            // The bracket text is appended to the name so the
                                            // cursor moves past it.
                                            string innerBracketsStr = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, tSymInd.name, str.Substring(mcSymTab.name.Length), out arg3Str, out numOfBrackets, out arg4Str);
                                            mcSymTab.name = mcSymTab.name + "[" + innerBracketsStr + "]";
                                            // Both bounds are full expressions evaluated one level
                                            // deeper, and both must come out as real scalars.
                                            MCSymTab expA = eval(arg3Str, level + 1);
                                            MCSymTab expB = eval(arg4Str, level + 1);
                                            if (expA.isRealScalar() && expB.isRealScalar())
                                            {
                                                MCIntegrationParameters mcIntegrationParameters = new MCIntegrationParameters();
                                                // Scalar variable: copied and exchanged as in diff.
                                                // Abstract function variable: changeFctToScalar here
                                                // is paired with changeBackScalarToFct in the
                                                // finally block.
                                                if (sndSymInd.isScalar()) {
                                                    mcIntegrationParameters.variable = new MCScalar(sndSymInd.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                    mcIntegrationParameters.variable.getNumericValueFrom(sndSymInd.mcScalar);
                                                    exchangeScalars(sndSymInd.mcScalar, mcIntegrationParameters.variable);
                                                }
                                                else if (sndSymInd.id == MCSymTab.MCExprId.MCFctUser) {
                                                    mcIntegrationParameters.variable = new MCScalar(sndSymInd.mcFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                    changeFctToScalar(sndSymInd.mcFct, mcIntegrationParameters.variable);
                                                }

                                                try
                                                {
                                                    // Numeric settings come from the options before the
                                                    // integrand and bounds are set. The bounds are new
                                                    // scalars built from the real values of the
                                                    // evaluated bound expressions.
                                                    mcIntegrationParameters.getNumericsFromOptions(mcOptions);
                                                    mcIntegrationParameters.mcFct = new MCFct("IntegrationFct", innerFctString);
                                                    mcIntegrationParameters.a = new MCScalar(expA.mcScalar.d_value);
                                                    mcIntegrationParameters.b = new MCScalar(expB.mcScalar.d_value);
                                                    mcIntegrationParameters.level = level + 1;

                                                    MCIntegration.MCIntegrationReturnCode rc;
                                                    // The return code is checked first; of the two
                                                    // outputs only valMat is used here, and resMatArr is
                                                    // not read.
                                                    rc = MCIntegration.doNumericIntegration(this, mcIntegrationParameters, out double[][,] resMatArr, out MCMat valMat);

                                                    if (rc == MCIntegration.MCIntegrationReturnCode.NOERROR)
                                                    {
                                                        // A single-row value matrix is unwrapped to a scalar
                                                        // built from element [0,0]; more rows give a matrix
                                                        // result built from valMat.
                                                        if (valMat.rows == 1)
                                                        {
                                                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                                            mcSymTab.mcScalar = new MCScalar(valMat.m[0, 0]);
                                                        }
                                                        else
                                                        {
                                                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                                            mcSymTab.mcMat = new MCMat(valMat);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        message2 = "Numerische Integralberechnung kehrt mit Fehlercode zurück!\r\n\r\n[rc = " + rc.ToString() + "]";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                                finally
                                                {
                                                    // The finally mirrors the setup above: a scalar
                                                    // variable is exchanged back, and a function
                                                    // variable is restored from the scalar.
                                                    if (sndSymInd.isScalar())
                                                    {
                                                        exchangeScalars(mcIntegrationParameters.variable, sndSymInd.mcScalar);
                                                    }
                                                    else if (sndSymInd.id == MCSymTab.MCExprId.MCFctUser) {
                                                        changeBackScalarToFct(mcIntegrationParameters.variable, sndSymInd.mcFct);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Bounds that evaluate to matrices or to complex
                                                // numbers end here.
                                                message2 = "IntegralParameter von " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " vom falschen Typ! - Grenze a oder b kein Skalar oder nicht reell!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                                throw new Exception(message2);
                                            }
                                        }
                                        else
                                        {
                                            // Integral call without a following bound bracket.
                                            message2 = "Für die Berechnung des Integral-Wertes fehlt die Angabe der Grenzen: [" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                            throw new Exception(message2);
                                        }
                                    }
                                    else
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht als Skalar eingetragen!\r\n";
                                        message2 += MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                }
                                else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                {
                                    // Product variable, looked up by exact name; only scalar
                                    // variables are accepted.
                                    MCSymTab sndSymInd = mcSymTabList.Find(x => String.Compare(x.name, secondStr) == 0);
                                    if (sndSymInd == null)
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    if (sndSymInd.isScalar())
                                    {
                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                        if (mcSymTab.name.Length < str.Length && str[mcSymTab.name.Length] == '[')
                                        {
                                            int numOfBrackets;
                                            string arg3Str;
                                            string arg4Str;
                                            // Bounds are parsed from the bracket after the call as
                                            // for the integral: arg3Str gives the start index and
                                            // arg4Str the end.
                                            string innerBracketsStr = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, tSymInd.name, str.Substring(mcSymTab.name.Length), out arg3Str, out numOfBrackets, out arg4Str);
                                            mcSymTab.name = mcSymTab.name + "[" + innerBracketsStr + "]";
                                            MCSymTab expA = eval(arg3Str, level + 1);
                                            MCSymTab expB = eval(arg4Str, level + 1);
                                            if (expA.isRealScalar() && expB.isRealScalar())
                                            {
                                                // Parameters for a definite numeric product. Option
                                                // values are applied before the factor formula and
                                                // the bounds are set.
                                                MCProductParameters mcSigmaParameters = new MCProductParameters();
                                                mcSigmaParameters.isBestimmt = true;
                                                mcSigmaParameters.method = MCProductParameters.MCProductMethod.numerisch;
                                                mcSigmaParameters.getOptionParametersFrom(mcOptions);
                                                mcSigmaParameters.mcFct = new MCFct("ProductFct", innerFctString);
                                                // Unlike diff and int, the table's own scalar object
                                                // is handed over as the running index k without
                                                // being copied or exchanged, and the evaluated
                                                // bounds are passed as they are.
                                                mcSigmaParameters.k = sndSymInd.mcScalar;
                                                mcSigmaParameters.k0 = expA.mcScalar;
                                                mcSigmaParameters.n = expB.mcScalar;
                                                mcSigmaParameters.level = level + 1;

                                                MCProduct.MCProductError rc;
                                                // product writes its outcome into result; the return
                                                // code is checked before result is read.
                                                rc = MCProduct.product(this, mcSigmaParameters);

                                                if (rc == MCProduct.MCProductError.NOERROR)
                                                {
                                                    // A result that is null or neither scalar nor matrix
                                                    // is reported as missing even when the code was
                                                    // NOERROR.
                                                    if (mcSigmaParameters.result != null && mcSigmaParameters.result.isScalar())
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                                        mcSymTab.mcScalar = mcSigmaParameters.result.mcScalar;
                                                    }
                                                    else if (mcSigmaParameters.result != null && mcSigmaParameters.result.isMatrix())
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                                        mcSymTab.mcMat = mcSigmaParameters.result.mcMat;
                                                    }
                                                    else
                                                    {
                                                        message2 = "Numerische Produkt-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " ]";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                                else
                                                {
                                                    message2 = "Numerische Produkt-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rc.ToString() + "]";
                                                    throw new Exception(message2);
                                                }
                                            }
                                            else
                                            {
                                                message2 = "ProduktParameter von " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " vom falschen Typ! - Obere oder untere Grenze kein Skalar oder nicht reell!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                                throw new Exception(message2);
                                            }
                                        }
                                        else
                                        {
                                            message2 = "Für die Berechnung des Produkt-Wertes fehlt die Angabe der Grenzen:\r\n\n[" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                            throw new Exception(message2);
                                        }
                                    }
                                    else
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht als Skalar eingetragen!\r\n";
                                        message2 += MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                }
                                else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                {
                                    // Sum follows the same steps as the product above, using
                                    // MCSigmaParameters and sigmaSum.
                                    MCSymTab sndSymInd = mcSymTabList.Find(x => String.Compare(x.name, secondStr) == 0);
                                    if (sndSymInd == null)
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    if (sndSymInd.isScalar())
                                    {
                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                        if (mcSymTab.name.Length < str.Length && str[mcSymTab.name.Length] == '[')
                                        {
                                            int numOfBrackets;
                                            string arg3Str;
                                            string arg4Str;
                                            // The bound bracket is parsed and appended to the name
                                            // exactly as for the product and the integral.
                                            string innerBracketsStr = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, tSymInd.name, str.Substring(mcSymTab.name.Length), out arg3Str, out numOfBrackets, out arg4Str);
                                            mcSymTab.name = mcSymTab.name + "[" + innerBracketsStr + "]";
                                            MCSymTab expA = eval(arg3Str, level + 1);
                                            MCSymTab expB = eval(arg4Str, level + 1);
                                            if (expA.isRealScalar() && expB.isRealScalar())
                                            {
                                                MCSigmaParameters mcSigmaParameters = new MCSigmaParameters();
                                                mcSigmaParameters.isBestimmt = true;
                                                mcSigmaParameters.method = MCSigmaParameters.MCSigmaMethod.numerisch;
                                                mcSigmaParameters.getOptionParametersFrom(mcOptions);
                                                mcSigmaParameters.mcFct = new MCFct("SumFct", innerFctString);
                                                // The table scalar itself is the summation index, as
                                                // with the product; k0 and n are the evaluated
                                                // bounds.
                                                mcSigmaParameters.k = sndSymInd.mcScalar;
                                                mcSigmaParameters.k0 = expA.mcScalar;
                                                mcSigmaParameters.n = expB.mcScalar;
                                                mcSigmaParameters.level = level + 1;

                                                MCSigma.MCSigmaError rc;
                                                rc = MCSigma.sigmaSum(this, mcSigmaParameters);

                                                // NOERROR alone is not enough; result must also be a
                                                // scalar or a matrix.
                                                if (rc == MCSigma.MCSigmaError.NOERROR)
                                                {
                                                    if (mcSigmaParameters.result != null && mcSigmaParameters.result.isScalar())
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                                        mcSymTab.mcScalar = mcSigmaParameters.result.mcScalar;
                                                    }
                                                    else if (mcSigmaParameters.result != null && mcSigmaParameters.result.isMatrix())
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                                        mcSymTab.mcMat = mcSigmaParameters.result.mcMat;
                                                    }
                                                    else
                                                    {
                                                        message2 = "Numerische Summen-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " ]";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                                else
                                                {
                                                    message2 = "Numerische Summen-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rc.ToString() + "]";
                                                    throw new Exception(message2);
                                                }
                                            }
                                            else
                                            {
                                                message2 = "SummenParameter von " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " vom falschen Typ! - Obere oder untere Grenze kein Skalar oder nicht reell!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                                throw new Exception(message2);
                                            }
                                        }
                                        else
                                        {
                                            message2 = "Für die Berechnung des Summen-Wertes fehlt die Angabe der Grenzen:\r\n\n[" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                            throw new Exception(message2);
                                        }
                                    }
                                    else
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht als Skalar eingetragen!\r\n";
                                        message2 += MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                }
                                else if (tSymInd.isBesselFunction())
                                {
                                    // Bessel functions take an order and an argument, both
                                    // evaluated one level deeper as full expressions.
                                    MCSymTab expA = eval(innerFctString, level + 1);
                                    MCSymTab expB = eval(secondStr, level + 1);

                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";

                                    // Both must be scalars. The order must be real; the argument
                                    // may be real, using the real pointer, or complex, which only
                                    // Jn, In, Nn and Kn accept.
                                    if (expA.isScalar() && expB.isScalar()) {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        if (!expA.mcScalar.isReal())
                                        {
                                            message2 = "Die Berechnung der Bessel-Funktion [" + tSymInd.name + "(,)] ist mit einem nicht-reellen n=[" + MCExpression.limitedOnEPSL(innerFctString, 64) + "] nicht möglich:\r\n[" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                            throw new Exception(message2);
                                        }
                                        else if (expB.mcScalar.isReal()) {
                                            // Real order and real argument use the two-argument
                                            // real pointer.
                                            mcSymTab.mcScalar = new MCScalar(tSymInd.func2_ptr(expA.mcScalar.d_value, expB.mcScalar.d_value));
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn && expB.mcScalar.isComplex()) {
                                            // Complex argument with real order: each of the four
                                            // Bessel kinds has its own complex routine on
                                            // MCExpression.
                                            mcSymTab.mcScalar = new MCScalar(MCExpression.mcBesselJn(expA.mcScalar.d_value, expB.mcScalar.z_value));
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn && expB.mcScalar.isComplex())
                                        {
                                            mcSymTab.mcScalar = new MCScalar(MCExpression.mcBesselIn(expA.mcScalar.d_value, expB.mcScalar.z_value));
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn && expB.mcScalar.isComplex())
                                        {
                                            mcSymTab.mcScalar = new MCScalar(MCExpression.mcBesselNn(expA.mcScalar.d_value, expB.mcScalar.z_value));
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn && expB.mcScalar.isComplex())
                                        {
                                            mcSymTab.mcScalar = new MCScalar(MCExpression.mcBesselKn(expA.mcScalar.d_value, expB.mcScalar.z_value));
                                        }
                                        else
                                        {
                                            // Reached for a complex argument with any other Bessel
                                            // function.
                                            message2 = "Die Berechnung der Bessel-Funktion [" + tSymInd.name + "(,)] ist mit diesen 2 Argumenten nicht möglich:\r\n[" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                            throw new Exception(message2);
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the order or the argument evaluated to a
                                        // matrix.
                                        message2 = "Die Berechnung der Bessel-Funktion [" + tSymInd.name + "(,)] ist mit diesen 2 Argumenten nicht möglich! Beide Parameter müssen Skalare sein!\r\n" +
                                                     "[" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                        throw new Exception(message2);
                                    }

                                }
                                else
                                {
                                    // Any other two-argument function: both arguments are
                                    // evaluated as expressions and the call text becomes the name.
                                    MCSymTab expA = eval(innerFctString, level + 1);
                                    MCSymTab expB = eval(secondStr, level + 1);
                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";

                                    if (expA.isScalar() && expB.isScalar())
                                    {
                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                        // pow goes through MCScalar.pow for every combination of
                                        // real and complex scalars, ahead of the real and complex
                                        // checks.
                                        if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                                        {
                                            mcSymTab.mcScalar = MCScalar.pow(expA.mcScalar, expB.mcScalar);
                                        }
                                        else if (expA.mcScalar.valueType == MCScalar.MCScalarValueType.REAL && expB.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                        {
                                            // Two real scalars use the real pointer.
                                            mcSymTab.mcScalar = new MCScalar(tSymInd.func2_ptr(expA.mcScalar.d_value, expB.mcScalar.d_value));
                                        }
                                        else if (tSymInd.funcC2_ptr == null) {
                                            message2 = "Die Berechnung der Funktion [" + tSymInd.name + "(,)] ist mit komplexen Argumenten nicht möglich:\r\n[" + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "] !\r\n";
                                            throw new Exception(message2);
                                        }
                                        else if (expA.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX && expB.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                        {
                                            // Mixed arguments promote the real side to Complex, so
                                            // a call f(z, 2) is computed as f(z, 2+0i).
                                            mcSymTab.mcScalar = new MCScalar(tSymInd.funcC2_ptr(expA.mcScalar.z_value, (Complex)expB.mcScalar.d_value));
                                        }
                                        else if (expA.mcScalar.valueType == MCScalar.MCScalarValueType.REAL && expB.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX)
                                        {
                                            mcSymTab.mcScalar = new MCScalar(tSymInd.funcC2_ptr((Complex)expA.mcScalar.d_value, expB.mcScalar.z_value));
                                        }
                                        else
                                        {
                                            // Only the complex-complex combination is left for
                                            // this final branch.
                                            mcSymTab.mcScalar = new MCScalar(tSymInd.funcC2_ptr(expA.mcScalar.z_value, expB.mcScalar.z_value));
                                        }

                                    }
                                    else if (expA.isMatrix() && expB.isMatrix())
                                    {
                                        // Matrix pair: only cross and the right inverse are
                                        // handled. rc starts at NOERROR, so any other function
                                        // passes the check below without setting an id and is then
                                        // caught by the Invalid check.
                                        MCMat.MCMatError rc = MCMat.MCMatError.NOERROR;
                                        if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCcross)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                            mcSymTab.mcMat = new MCMat();
                                            rc = MCMat.crossProduct3D(expA.mcMat, expB.mcMat, mcSymTab.mcMat);
                                        }
                                        else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv)
                                        {
                                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                            mcSymTab.mcMat = new MCMat();
                                            // The right inverse takes both matrices plus the
                                            // inverse algorithm and tolerance from the options.
                                            rc = MCMat.rightInverse(expA.mcMat, expB.mcMat, mcSymTab.mcMat, mcOptions.algInverse, mcOptions.toleranceForInverseCalculation);
                                        }

                                        if (rc != MCMat.MCMatError.NOERROR)
                                        {
                                            message2 = "Fehler bei Auswertung der Matrixfunktion " + mPart.Value + "(,):\r\n" + mcSymTab.name + " :\nrc = " + rc.ToString();
                                            throw new Exception(message2);
                                        }
                                    }
                                    else
                                    {
                                        // A scalar paired with a matrix is not accepted by
                                        // two-argument functions.
                                        message2 = "Funktionsparameter in " + mPart.Value + "(,) vom falschen Typ!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }
                                }
                                break;
                            }

                        // Three-argument functions: the first argument is the function text, the
                        // second and third are split off raw. diff2 uses them as two variable
                        // names, diffN as a variable name and an order.
                        case MCSymTab.MCExprId.MCFct3:
                            {
                                string parameterFct;
                                string secondStr;
                                string thirdStr;
                                string allArgs = MCExpression.getFirstToThirdFctArg(tSymInd, str.Substring(mPart.Index + mPart.Length), out parameterFct, out secondStr, out thirdStr);
                                if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2)
                                {
                                    // Both variables must be table entries found by exact name;
                                    // they may name the same entry for a second derivative with
                                    // respect to one variable.
                                    MCSymTab deriveVarSymInd = mcSymTabList.Find(x => String.Compare(x.name, secondStr) == 0);
                                    MCSymTab secondDeriveVarSymInd = mcSymTabList.Find(x => String.Compare(x.name, thirdStr) == 0);
                                    if (deriveVarSymInd == null || secondDeriveVarSymInd == null)
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter oder dritter Parameter, [" + secondStr + "] oder [" + thirdStr + "], nicht eingetragen (unbekannt)!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    // Both variables must be scalars; otherwise the else branch
                                    // throws.
                                    if (deriveVarSymInd.isScalar() && secondDeriveVarSymInd.isScalar())
                                    {
                                        MCScalar diffVarScalarFirst = null;
                                        MCScalar diffVarScalarSecond = null;
                                        if (deriveVarSymInd.isScalar()) {
                                            // First variable: copied to a real intermediate and
                                            // exchanged into the table as in the single diff.
                                            diffVarScalarFirst = new MCScalar(deriveVarSymInd.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            diffVarScalarFirst.getNumericValueFrom(deriveVarSymInd.mcScalar);
                                            exchangeScalars(deriveVarSymInd.mcScalar, diffVarScalarFirst);
                                        }

                                        if (secondDeriveVarSymInd.isScalar()) {
                                            // When the second variable has the same name it shares
                                            // the first copy and no second exchange is done;
                                            // otherwise it gets its own copy and exchange.
                                            if (String.Compare(secondDeriveVarSymInd.mcScalar.name, deriveVarSymInd.mcScalar.name) == 0) {
                                                diffVarScalarSecond = diffVarScalarFirst;
                                            }
                                            else {
                                                diffVarScalarSecond = new MCScalar(secondDeriveVarSymInd.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                diffVarScalarSecond.getNumericValueFrom(secondDeriveVarSymInd.mcScalar);
                                                exchangeScalars(secondDeriveVarSymInd.mcScalar, diffVarScalarSecond);
                                            }
                                        }

                                        // From here the try/finally pairs each exchange with its
                                        // reversal.
                                        try
                                        {
                                            // The formula is simplified only when it contains a
                                            // matrix, as in the single diff.
                                            MCSymTab mcSTfThreeDerivF = containsMatrix(parameterFct) ? (new MCExpressionSimplify(this)).simplify(parameterFct, level + 1) : null;
                                            string simplifiedExpression = (mcSTfThreeDerivF == null) ? parameterFct : mcSTfThreeDerivF.simplified_Str;

                                            bool applyNumericDiff = mcOptions.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;

                                            if (applyNumericDiff)
                                            {
                                                MCNumericDerivativeParameters mcParas = new MCNumericDerivativeParameters();

                                                if (mcSTfThreeDerivF != null && mcSTfThreeDerivF.isMatrix())
                                                {
                                                    // Numeric second derivative of a matrix: n = 2 with
                                                    // one variable slot per differentiation, filled in
                                                    // order first then second.
                                                    mcParas.n = 2;
                                                    mcParas.mcMat = mcSTfThreeDerivF.mcMat;
                                                    mcParas.mcFct = null;
                                                    mcParas.m[0].diffVarScalar = diffVarScalarFirst;
                                                    mcParas.m[0].diffVarAbFct = null;
                                                    mcParas.m[1].diffVarScalar = diffVarScalarSecond;
                                                    mcParas.m[1].diffVarAbFct = null;
                                                    mcParas.level = level + 1;

                                                    MCDerivative.MCDerivativeReturnCode rc = MCDerivative.doNumericDerivativeCalculation(this, mcParas, out MCMat M1);

                                                    if (rc == MCDerivative.MCDerivativeReturnCode.NOERROR)
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                                        mcSymTab.mcMat = M1;
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + rc.ToString() + "]\r\n\r\n[str = " + MCExpression.limitedOnEPSL(str, 64) + "]";
                                                        throw new Exception(message2);
                                                    }

                                                }
                                                else if (mcSTfThreeDerivF == null || mcSTfThreeDerivF.isScalar())
                                                {
                                                    // Scalar formula: the same two slots, applied to a
                                                    // temporary MCFct of the simplified expression.
                                                    mcParas.n = 2;
                                                    mcParas.mcFct = new MCFct("FctToDerive", simplifiedExpression);
                                                    mcParas.m[0].diffVarScalar = diffVarScalarFirst;
                                                    mcParas.m[0].diffVarAbFct = null;
                                                    mcParas.m[1].diffVarScalar = diffVarScalarSecond;
                                                    mcParas.m[1].diffVarAbFct = null;
                                                    mcParas.level = level + 1;

                                                    MCDerivative.MCDerivativeReturnCode rc = MCDerivative.doNumericDerivativeCalculation(this, mcParas, out MCScalar S1);

                                                    if (rc == MCDerivative.MCDerivativeReturnCode.NOERROR)
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                                        mcSymTab.mcScalar = S1;
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + rc.ToString() + "]\r\n\r\n[str = " + MCExpression.limitedOnEPSL(str, 64) + "]";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                            } // ... numeric part
                                            else
                                            {
                                                // either the old string-ware - path... - will be:
                                                MCExpressionDerivative.MCDerResult der;
                                                if (mcSTfThreeDerivF == null || mcSTfThreeDerivF.isScalar())
                                                {
                                                    // deriveTwice takes both variable names and returns
                                                    // a string or a matrix that is then evaluated
                                                    // numerically.
                                                    der = (new MCExpressionDerivative(this)).deriveTwice(simplifiedExpression, deriveVarSymInd.name, secondDeriveVarSymInd.name, deriveToVariableScalar: true, replaceDerivedVarScalar: true);
                                                }
                                                // ... or with matrix 
                                                else if (mcSTfThreeDerivF != null && mcSTfThreeDerivF.isMatrix())
                                                {
                                                    der = (new MCExpressionDerivative(this)).deriveTwice(mcSTfThreeDerivF.mcMat, deriveVarSymInd.name, secondDeriveVarSymInd.name, deriveToVariableScalar: true, replaceDerivedVarScalar: true);
                                                }
                                                else
                                                {
                                                    der = new MCExpressionDerivative.MCDerResult();
                                                    // makes an invalid derive-result!
                                                }

                                                // ...after that (indiffently string- or matrix-wise) further actions:
                                                if (der.isString())
                                                {
                                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";

                                                    // As with the single derivative, a result equal to
                                                    // the call text cannot be evaluated further and is
                                                    // reported.
                                                    if (String.Compare(mcSymTab.name, der.str) != 0)
                                                    {
                                                        // Recursiv eval der String
                                                        mcSymTab = eval(der.str, level + 1);
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\n\r\n" +
                                                                   "Der Wert des Differentials kann nicht berechnet werden. Möglicherweise fehlt eine Werte-Vorgabe.\r\n\n" +
                                                                   "Evtl. kann aber das Differential symbolisch berechnet werden.";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                                else if (der.isMatrix())
                                                {
                                                    mcSymTab = eval(der.mcMat, level + 1);
                                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                }
                                                else
                                                {
                                                    message2 = "Kein oder falsches Ergebnis der Funktion " + tSymInd.name + "(,,)! - weder Skalar noch Matrix!";
                                                    throw new Exception(message2);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            // Restoration runs in reverse order of setup: the
                                            // second variable is exchanged back only when it had
                                            // its own copy, then the first.
                                            if (secondDeriveVarSymInd.isScalar() && String.Compare(secondDeriveVarSymInd.mcScalar.name, deriveVarSymInd.mcScalar.name) != 0) {
                                                exchangeScalars(diffVarScalarSecond, secondDeriveVarSymInd.mcScalar);
                                            }
                                            if (deriveVarSymInd.isScalar())
                                            {
                                                exchangeScalars(diffVarScalarFirst, deriveVarSymInd.mcScalar);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Reached when either variable is not a scalar.
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\n\r\nZweiter Parameter [" + secondStr + "] oder dritter Parameter [" + thirdStr + "] nicht als Skalar eingetragen!\r\n" +
                                                   "Es können Ableitungen nur nach abstrakten Funktionen und dann auch nur symbolisch durchgeführt werden.\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }
                                }
                                else if (tSymInd.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                                {
                                    // diffN: the second argument names the variable and the third
                                    // gives the derivative order.
                                    MCSymTab deriveVarSymInd = mcSymTabList.Find(x => String.Compare(x.name, secondStr) == 0);
                                    if (deriveVarSymInd == null)
                                    {
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\nZweiter Parameter [" + secondStr + "] nicht eingetragen (unbekannt)!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    // The order is an expression and is evaluated one level deeper
                                    // before the variable is exchanged.
                                    MCSymTab thirdOfDeriveOrder = eval(thirdStr, level + 1);
                                    // The order must be real, pass isGanzZahl and not be below
                                    // zero. Its value is later cast to int for the derivative
                                    // helpers.
                                    if (!thirdOfDeriveOrder.isRealScalar() || !MCScalar.isGanzZahl(thirdOfDeriveOrder.mcScalar.d_value) || thirdOfDeriveOrder.mcScalar.d_value < 0)
                                    {
                                        message2 = "3. Parameter in " + mPart.Value + "(,,) vom falschen Typ! - keine positive ganze Zahl, die eine Ableitungsordnung darstellen könnte!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }

                                    if (deriveVarSymInd.isScalar())
                                    {
                                        MCScalar diffVarScalar = null;
                                        if (deriveVarSymInd.isScalar())
                                        {
                                            // The variable is copied to a real intermediate and
                                            // exchanged, and the finally block reverses the
                                            // exchange.
                                            diffVarScalar = new MCScalar(deriveVarSymInd.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            diffVarScalar.getNumericValueFrom(deriveVarSymInd.mcScalar);
                                            exchangeScalars(deriveVarSymInd.mcScalar, diffVarScalar);
                                        }

                                        try
                                        {
                                            MCSymTab mcSTfThreeDerivF = containsMatrix(parameterFct) ? (new MCExpressionSimplify(this)).simplify(parameterFct, level + 1) : null;
                                            string simplifiedExpression = (mcSTfThreeDerivF == null) ? parameterFct : mcSTfThreeDerivF.simplified_Str;

                                            bool applyNumericDiff = mcOptions.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;

                                            if (applyNumericDiff)
                                            {
                                                MCNumericDerivativeParameters mcParas = new MCNumericDerivativeParameters();

                                                if (mcSTfThreeDerivF != null && mcSTfThreeDerivF.isMatrix())
                                                {
                                                    // The numeric derivative order is the evaluated
                                                    // order cast to int; the second variable slot is
                                                    // cleared because only one variable is used.
                                                    mcParas.n = (int)thirdOfDeriveOrder.mcScalar.d_value;
                                                    mcParas.mcMat = mcSTfThreeDerivF.mcMat;
                                                    mcParas.mcFct = null;
                                                    mcParas.m[0].diffVarScalar = diffVarScalar;
                                                    mcParas.m[0].diffVarAbFct = null;
                                                    mcParas.m[1].diffVarScalar = null;
                                                    mcParas.m[1].diffVarAbFct = null;
                                                    mcParas.level = level + 1;

                                                    MCDerivative.MCDerivativeReturnCode rc = MCDerivative.doNumericDerivativeCalculation(this, mcParas, out MCMat M1);

                                                    if (rc == MCDerivative.MCDerivativeReturnCode.NOERROR)
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                                        mcSymTab.mcMat = M1;
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + rc.ToString() + "]\r\n\r\n[str = " + MCExpression.limitedOnEPSL(str, 64) + "]";
                                                        throw new Exception(message2);
                                                    }

                                                }
                                                else if (mcSTfThreeDerivF == null || mcSTfThreeDerivF.isScalar())
                                                {
                                                    mcParas.n = (int)thirdOfDeriveOrder.mcScalar.d_value;
                                                    mcParas.mcFct = new MCFct("FctToDerive", simplifiedExpression);
                                                    mcParas.m[0].diffVarScalar = diffVarScalar;
                                                    mcParas.m[0].diffVarAbFct = null;
                                                    mcParas.m[1].diffVarScalar = null;
                                                    mcParas.m[1].diffVarAbFct = null;
                                                    mcParas.level = level + 1;

                                                    MCDerivative.MCDerivativeReturnCode rc = MCDerivative.doNumericDerivativeCalculation(this, mcParas, out MCScalar S1);

                                                    if (rc == MCDerivative.MCDerivativeReturnCode.NOERROR)
                                                    {
                                                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                                        mcSymTab.mcScalar = S1;
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + rc.ToString() + "]\r\n\r\n[str = " + MCExpression.limitedOnEPSL(str, 64) + "]";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                            } // ... numeric part
                                            else
                                            {
                                                // either the old string-ware - path... - will be:
                                                MCExpressionDerivative.MCDerResult der;
                                                if (mcSTfThreeDerivF == null || mcSTfThreeDerivF.isScalar())
                                                {
                                                    // deriveN receives the same int order; its flags are
                                                    // passed by name.
                                                    der = (new MCExpressionDerivative(this)).deriveN(simplifiedExpression, deriveVarSymInd.name, (int)thirdOfDeriveOrder.mcScalar.d_value, replaceDerivedFctSymbolic: true, replaceDerivedVarScalar: true);
                                                }
                                                // ... or with matrix 
                                                else if (mcSTfThreeDerivF != null && mcSTfThreeDerivF.isMatrix())
                                                {
                                                    der = (new MCExpressionDerivative(this)).deriveN(mcSTfThreeDerivF.mcMat, deriveVarSymInd.name, (int)thirdOfDeriveOrder.mcScalar.d_value, replaceDerivedFctSymbolic: true, replaceDerivedVarScalar: true);
                                                }
                                                else
                                                {
                                                    der = new MCExpressionDerivative.MCDerResult();
                                                    // makes an invalid derive-result!
                                                }

                                                // ...after that (indiffently string- or matrix-wise) further actions:
                                                if (der.isString())
                                                {
                                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";

                                                    // A derivative string equal to the call text is
                                                    // reported instead of being evaluated again.
                                                    if (String.Compare(mcSymTab.name, der.str) != 0)
                                                    {
                                                        // Recursiv eval der String
                                                        mcSymTab = eval(der.str, level + 1);
                                                        mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                    }
                                                    else
                                                    {
                                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\n\r\n" +
                                                                   "Der Wert des Differentials kann nicht berechnet werden. Möglicherweise fehlt eine Werte-Vorgabe.\r\n\n" +
                                                                   "Evtl. kann aber das Differential symbolisch berechnet werden.";
                                                        throw new Exception(message2);
                                                    }
                                                }
                                                else if (der.isMatrix())
                                                {
                                                    mcSymTab = eval(der.mcMat, level + 1);
                                                    mcSymTab.name = mPart.Value + "(" + allArgs + ")";
                                                }
                                                else
                                                {
                                                    message2 = "Kein oder falsches Ergebnis der Funktion " + tSymInd.name + "(,,)! - weder Skalar noch Matrix!";
                                                    throw new Exception(message2);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            // Exchanges the variable back whether the derivative
                                            // succeeded or threw.
                                            if (deriveVarSymInd.isScalar())
                                            {
                                                exchangeScalars(diffVarScalar, deriveVarSymInd.mcScalar);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the variable exists but is not a scalar.
                                        message2 = "Parameterfehler in Funktion " + tSymInd.name + "(,)!\r\n\r\nZweiter Parameter [" + secondStr + "] nicht als Skalar eingetragen!\r\n" +
                                                   MCExpression.limitedOnEPSL(str, 64);
                                        throw new Exception(message2);
                                    }
                                }
                                break;
                            }

                        // Matrix symbol: the stored matrix is copied and its entries are evaluated
                        // in place by evalMat with this evaluator, so the symbol table keeps its
                        // own matrix.
                        case MCSymTab.MCExprId.MCMatrix:
                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                            mcSymTab.mcMat = tSymInd.mcMat.getCopy();
                            // evalMat receives level + 1 and reports failure only through its
                            // return code.
                            MCMat.MCMatError rc1 = MCMatSymbolic.evalMat(this, mcSymTab.mcMat, level + 1);
                            if (rc1 != MCMat.MCMatError.NOERROR)
                            {
                                message2 = "Ein Wert oder mehrere Werte der Matrix [" + mPart.Value + "] kann nicht berechnet werden!\r\n\r\n[" + MCExpression.limitedOnEPSL(str, 64) + "]";
                                throw new Exception(message2);
                            }
                            // The name is just the token, so an index bracket or operator after it
                            // is parsed by the code below.
                            mcSymTab.name = mPart.Value;
                            break;

                        // User function used by name: abstract functions have no formula and
                        // abort, while concrete ones are evaluated through eval(MCFct) one level
                        // deeper.
                        case MCSymTab.MCExprId.MCFctUser:
                            if (tSymInd.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                            {
                                message2 = "Wert der abstrakten Funktion [" + mPart.Value + "] kann nicht ermittelt werden!\r\n\r\nEvtl. schafft eine symbolische Berechnung Abhilfe!\r\n\r\n[" + MCExpression.limitedOnEPSL(str, 64) + "]";
                                throw new Exception(message2);
                            }
                            mcSymTab = eval(tSymInd.mcFct, level + 1);
                            // The result is renamed to the token so parsing resumes right after
                            // the function name.
                            mcSymTab.name = mPart.Value;
                            break;

                        // Any other kind of symbol is not supported as a leading operand.
                        default:
                            message2 = "unbekannter Fall aufgetreten (id=[" + tSymInd.id.ToString() + "])!\r\n[" + MCExpression.limitedOnEPSL(str, 64) + "]";
                            throw new Exception(message2);
                    }

                    ;
                }
                else
                {
                    // Reached when symLook found nothing for the leading token.
                    message2 = "Unbekanntes Symbol!:   " + mPart.Value;
                    throw new Exception(message2);
                }
            }
            else if (str[0] == '+' || str[0] == '-' || str[0] == '(')
            {
                // Leading sign or bracket: determineNextPartialExpression delimits the first
                // sub-expression, and null means it is not closed.
                string partExpr = MCExpression.determineNextPartialExpression(str);
                if (partExpr == null)
                {
                    message2 = "nicht vollendeter Ausdruck in Formel! --> [" + MCExpression.limitedOnEPSL(str, 64) + "]";
                    throw new Exception(message2);
                }

                // The whole delimited part counts as consumed text.
                mcSymTab.name = partExpr;

                if (str[0] == '+' || str[0] == '-')
                {

                    bool isNeg;
                    // isNegative returns the text after the sign in restStr and tells whether its
                    // value is to be negated.
                    isNeg = MCExpression.isNegative(partExpr, out string restStr);

                    // Positive: the rest is evaluated and its scalar or matrix taken over
                    // unchanged.
                    if (!isNeg)
                    {
                        MCSymTab rest = eval(restStr, level + 1);
                        if (rest.isScalar())
                        {
                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                            mcSymTab.mcScalar = rest.mcScalar;
                        }
                        else if (rest.isMatrix())
                        {
                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                            mcSymTab.mcMat = rest.mcMat;
                        }
                    }
                    else
                    {
                        // Negative: a scalar uses the unary minus operator, and a matrix is
                        // multiplied by the scalar -1.0.
                        MCSymTab rest = eval(restStr, level + 1);
                        if (rest.isScalar())
                        {
                            mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                            mcSymTab.mcScalar = -rest.mcScalar;
                        }
                        else if (rest.isMatrix())
                        {
                            mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                            mcSymTab.mcMat = new MCMat();
                            MCMat.MCMatError rc;
                            rc = MCMat.scalarProduct(rest.mcMat, new MCScalar(-1.0), mcSymTab.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {
                                message2 = "Fehler bei Negation einer Matrix oder eines 3d-Vektors!\r\n- [" + rest.name + "]:\r\n rc = " + rc.ToString();
                                throw new Exception(message2);
                            }

                        }
                    }
                }
                else if (str[0] == '(')
                {
                    // Bracket: determineInnerRoundBrackets2 returns the text inside and rnildx. A
                    // null result leaves id unset so the Invalid check reports it.
                    string mPartInner = MCExpression.determineInnerRoundBrackets2(partExpr, out int rnildx);
                    if (mPartInner != null)
                    {
                        // Subbereich gesichert -->rekursion

                        MCSymTab inner = eval(mPartInner, level + 1);
                        // copyTo transfers the inner result into mcSymTab, whose name is then set
                        // to the consumed text.
                        inner.copyTo(mcSymTab);
                        // The name covers the inner text plus rnildx characters on each side; with
                        // rnildx 1 and inner text a+b it is (a+b), five characters, so the cursor
                        // lands right after the closing bracket.
                        mcSymTab.name = partExpr.Substring(0, mPartInner.Length + 2 * rnildx);
                    }
                }
            }

            // Catches every path above that produced no value, including a string that starts with
            // neither a known symbol nor a sign or bracket.
            if (mcSymTab.id == MCSymTab.MCExprId.Invalid)
            {
                message2 = "Unerwarteter Start in Formel!:\r\n" + MCExpression.limitedOnEPSL(str, 64);
                throw new Exception(message2);
            }

            // Kontrolle auf Matrixindex

            if (mcSymTab.isMatrix() && mcSymTab.name.Length < str.Length && str[mcSymTab.name.Length] == '[')
            {
                int numOfBrackets;
                string arg1Str;
                string arg2Str;
                // A matrix result directly followed by [ is indexed. MATRIX_INDEX splits the
                // bracket into index expressions, and the code treats numOfBrackets 0 as a single
                // index.
                string innerMatrixBracketsStr = MCExpression.getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX, mcSymTab.name, str.Substring(mcSymTab.name.Length), out arg1Str, out numOfBrackets, out arg2Str);
                // A vector with a single index selects a row in column 1, so v[2] reads element
                // [2,1].
                if (mcSymTab.mcMat.isVector() && numOfBrackets == 0)
                {
                    mcSymTab.name = mcSymTab.name + "[" + innerMatrixBracketsStr + "]";
                    MCSymTab rowExpr = eval(arg1Str, level + 1);
                    if (rowExpr.isRealScalar())
                    {
                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                        // Indices are 1-based and truncated with an int cast, so an index that
                        // evaluates to 2.9 reads row 2.
                        int row = (int)(rowExpr.mcScalar.d_value);
                        int col = 1;
                        // Out-of-range indices throw before the array is accessed.
                        if (row < 1 || row > mcSymTab.mcMat.rows || col < 1 || col > mcSymTab.mcMat.columns)
                        {
                            message2 = "Fehler in der Bestimmung des Vektorelements " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " !\r\n" +
                                       "Matrixelement [" + row.ToString() + " , " + col.ToString() + "] bzw. Vektorelement [" + row.ToString() + "] existiert nicht! (out of Range!)";
                            throw new Exception(message2);
                        }

                        // Converts the 1-based index to the 0-based array position.
                        mcSymTab.mcScalar = mcSymTab.mcMat.m[row - 1, col - 1];
                    }
                    else
                    {
                        message2 = "Vektorklammerparameter in " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " vom falschen Typ!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                        throw new Exception(message2);
                    }
                }
                else
                {
                    // A matrix, or a vector given two indices, needs the two-index form; a single
                    // index on a matrix that is not a vector is rejected here.
                    if (numOfBrackets == 0)
                    {
                        message2 = "Parameterfehler in Matrix-Element " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + "[,]!\r\n" + MCExpression.limitedOnEPSL(str.Substring(mcSymTab.name.Length), 64);
                        throw new Exception(message2);
                    }
                    // Row and column are evaluated as expressions, each one level deeper, before
                    // the name is extended past the bracket.
                    MCSymTab rowExpr = eval(arg1Str, level + 1);
                    MCSymTab colExpr = eval(arg2Str, level + 1);
                    mcSymTab.name = mcSymTab.name + "[" + innerMatrixBracketsStr + "]";
                    if (rowExpr.isRealScalar() && colExpr.isRealScalar())
                    {
                        mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                        int row = (int)(rowExpr.mcScalar.d_value);
                        int col = (int)(colExpr.mcScalar.d_value);
                        // Same 1-based range check as for vectors, now on both row and column.
                        if (row < 1 || row > mcSymTab.mcMat.rows || col < 1 || col > mcSymTab.mcMat.columns)
                        {
                            message2 = "Fehler in der Bestimmung des Matrixelements " + mcSymTab.name + " !\r\nElement [" + row.ToString() + " , " + col.ToString() + "] existiert nicht! (out of Range!)";
                            throw new Exception(message2);
                        }

                        mcSymTab.mcScalar = mcSymTab.mcMat.m[row - 1, col - 1];
                    }
                    else
                    {
                        message2 = "Matrixklammerparameter in " + MCExpression.limitedOnEPSL(mcSymTab.name, 64) + " vom falschen Typ!\r\n" + MCExpression.limitedOnEPSL(str, 64);
                        throw new Exception(message2);
                    }

                }
            }

            // Wenn kein weiterer operand mehr vorhanden:
            if (mcSymTab.name.Length >= str.Length)
            {
                // The whole of str has been consumed, so the single operand is the result; it is
                // adjusted with alterWithTolerance using the main options before returning.
                if (mcSymTab.isScalar())
                {
                    mcSymTab.mcScalar.alterWithTolerance(mcOptions);
                }
                else if (mcSymTab.isMatrix())
                {
                    mcSymTab.mcMat.alterWithTolerance(mcOptions);
                }
                return mcSymTab;
            }


            // hier ist noch mindestens ein weiterer Operand da

            List<MCExprOperand> operandList = new List<MCExprOperand>();
            // operandList keeps every operand in order with its preceding operator; additiveList
            // collects the terms left once multiplication and division have been folded in.
            List<MCExprOperand> additiveList = new List<MCExprOperand>();

            // The leading operand evaluated above starts the list with the marker op 'q'.
            MCExprOperand huilf = new MCExprOperand();
            huilf.result = mcSymTab;
            huilf.op = 'q';  // quasi (Anfang)

            operandList.Add(huilf);

            // i0x is the parse position, starting just after the text the leading operand
            // consumed.
            int i0x = mcSymTab.name.Length;

            while (i0x < str.Length)
            {
                // The code treats the first character of each segment as its operator and
                // evaluates the rest of the segment as an independent operand.
                string partStr = MCExpression.determineNextPartialExpression(str.Substring(i0x));

                if (partStr == null)
                {
                    message2 = "Unerwarteter Teilausdruck in Formel!:\r\n" + MCExpression.limitedOnEPSL(str, 64);
                    throw new Exception(message2);
                }

                huilf = new MCExprOperand();
                // partStr.Substring(1) drops that operator character before the recursive call.
                huilf.result = eval(partStr.Substring(1), level + 1);
                // The operator is read from str at the current position, which is the first
                // character of partStr.
                huilf.op = str[i0x];
                operandList.Add(huilf);
                // Advancing by the full segment length keeps i0x on segment boundaries; the loop
                // ends at the end of str or throws when a segment cannot be delimited.
                i0x += partStr.Length;
            }

            // First pass: each * or / combines the running term with the next operand and stores
            // the outcome back into prevOper, so a chain such as a*b/c is folded left to right
            // into one term.
            MCExprOperand prevOper = operandList[0];
            for (int j = 1; j < operandList.Count; j++)
            {
                MCExprOperand nextOp = new MCExprOperand();

                nextOp = operandList[j];
                MCSymTab prevMat = prevOper.result;
                MCSymTab nextMat = nextOp.result;
                // prevOp holds nextOp.op, the operator between the running term and the next
                // operand.
                char prevOp = nextOp.op;
                switch (prevOp)
                {
                    case '*':
                        {
                            // Scalar times scalar uses the MCScalar operator.
                            if (prevMat.isScalar() && nextMat.isScalar())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOp.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                mcSymTab.mcScalar = prevMat.mcScalar * nextMat.mcScalar;
                            }
                            else if (prevMat.isMatrix() && nextMat.isMatrix())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOp.op + nextMat.name);
                                MCMat.MCMatError rc;
                                // Two vectors with the same number of rows give their dot product
                                // as a scalar, so two 3-row vectors multiply to one number rather
                                // than going through the matrix product.
                                if (prevMat.mcMat.isVector() && nextMat.mcMat.isVector() && prevMat.mcMat.rows == nextMat.mcMat.rows)
                                {
                                    mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                    mcSymTab.mcScalar = new MCScalar();
                                    rc = MCMat.dotProduct(prevMat.mcMat, nextMat.mcMat, ref mcSymTab.mcScalar);
                                    if (rc != MCMat.MCMatError.NOERROR)
                                    {
                                        message2 = "Fehler bei Skalar-Multiplikation (Dot-Product) von Vektoren!\r\n[" + prevMat.name + "] * [" + nextMat.name + "] :\r\nrc = " + rc.ToString();
                                        throw new Exception(message2);
                                    }
                                }
                                else
                                {
                                    // Any other matrix pair is multiplied as matrices; size
                                    // mismatches come back as an error code.
                                    mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                    mcSymTab.mcMat = new MCMat();
                                    rc = MCMat.matProduct(prevMat.mcMat, nextMat.mcMat, mcSymTab.mcMat);

                                    if (rc != MCMat.MCMatError.NOERROR)
                                    {
                                        message2 = "Fehler bei Multiplikation von Matrizen!\r\n[" + prevMat.name + "] * [" + nextMat.name + "] :\r\nrc = " + rc.ToString();
                                        throw new Exception(message2);
                                    }
                                }
                            }
                            else if (prevMat.isScalar() && nextMat.isMatrix())
                            {
                                // Scalar and matrix in either order use scalarProduct with the
                                // scalar as the factor.
                                mcSymTab = new MCSymTab(prevMat.name + nextOp.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                mcSymTab.mcMat = new MCMat();
                                MCMat.MCMatError rc = MCMat.scalarProduct(nextMat.mcMat, prevMat.mcScalar, mcSymTab.mcMat);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {
                                    message2 = "Fehler bei (skalarer-) Multiplikation von Matrizen!\r\n(" + prevMat.name + ") * [" + nextMat.name + "] :\r\nrc = " + rc.ToString();
                                    throw new Exception(message2);
                                }
                            }
                            else if (prevMat.isMatrix() && nextMat.isScalar())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOp.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                mcSymTab.mcMat = new MCMat();
                                MCMat.MCMatError rc = MCMat.scalarProduct(prevMat.mcMat, nextMat.mcScalar, mcSymTab.mcMat);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {
                                    message2 = "Fehler bei (skalarer) Multiplikation von Matrizen!\r\n[" + prevMat.name + "] * (" + nextMat.name + ") :\r\nrc = " + rc.ToString();
                                    throw new Exception(message2);
                                }
                            }
                            else
                            {
                                message2 = "Fehler bei Multiplikation!\n" +"Unbekannte Operanden!:\r\n[" + prevMat.name + "] * [" + nextMat.name + "]";
                                throw new Exception(message2);
                            }

                            // The folded result replaces the running term, and nextOp is not added
                            // to additiveList.
                            prevOper.result = mcSymTab;
                        }
                        // continue moves on to the next operand and skips the additive bookkeeping
                        // below the switch.
                        continue;

                    case '/':
                        {
                            if (prevMat.isScalar() && nextMat.isScalar())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOp.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                // Scalar division uses the MCScalar operator; division by zero is
                                // handled there.
                                mcSymTab.mcScalar = prevMat.mcScalar / nextMat.mcScalar;
                            }
                            else if (prevMat.isMatrix() && nextMat.isScalar())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOp.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                mcSymTab.mcMat = new MCMat();
                                // A matrix divided by a scalar is multiplied by 1.0 divided by
                                // that scalar.
                                MCMat.MCMatError rc = MCMat.scalarProduct(prevMat.mcMat, new MCScalar(1.0) / nextMat.mcScalar, mcSymTab.mcMat);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {
                                    message2 = "Fehler bei (skalarer) Division einer Matrix!:\r\n[" + prevMat.name + "] / (" + nextMat.name + ") :\r\nrc = " + rc.ToString();
                                    throw new Exception(message2);
                                }
                            }
                            else
                            {
                                // A scalar divided by a matrix, or one matrix divided by another,
                                // is rejected.
                                message2 = "Fehler bei Division!\n" +
                                            "Division dieser Operanden nicht möglich!:\r\n[" + prevMat.name + "] / [" + nextMat.name + "]";
                                throw new Exception(message2);
                            }

                            prevOper.result = mcSymTab;
                        }
                        continue;
                }
                // Only + and - may start a new term; any other operator character is rejected.
                if (nextOp.op != '+' && nextOp.op != '-')
                {
                    message2 = "Unerwartetes Zeichen '" + nextOp.op + "' in Formel!\r\n[" + prevMat.name + "] " + nextOp.op + " [" + nextMat.name + "]";
                    throw new Exception(message2);
                }

                // The finished term goes to additiveList, and the operand after + or - becomes the
                // new running term, keeping its operator character.
                additiveList.Add(prevOper);
                prevOper = nextOp;
            }

            // The last running term is added after the loop. For a+b*c-d, operandList holds a(q),
            // b(+), c(*), d(-), and additiveList ends up as a, b*c with +, and d with -.
            additiveList.Add(prevOper);

            // Second pass: terms are combined left to right, so a-b+c is computed as (a-b)+c.
            prevOper = additiveList[0];
            for (int i1 = 1; i1 < additiveList.Count; i1++)
            {
                MCExprOperand nextOper = additiveList[i1];
                MCSymTab prevMat = prevOper.result;
                MCSymTab nextMat = nextOper.result;
                char tSumOp = nextOper.op;
                switch (tSumOp)
                {
                    case '+':
                        {
                            // Scalars add with the MCScalar operator, matrices go through
                            // MCMat.add, and a scalar plus a matrix is rejected.
                            if (prevMat.isScalar() && nextMat.isScalar())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOper.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                mcSymTab.mcScalar = prevMat.mcScalar + nextMat.mcScalar;
                            }
                            else if (prevMat.isMatrix() && nextMat.isMatrix())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOper.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                mcSymTab.mcMat = new MCMat();
                                MCMat.MCMatError rc = MCMat.add(prevMat.mcMat, nextMat.mcMat, mcSymTab.mcMat);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {
                                    message2 = "Fehler bei Addition der Matrizen!:\r\n[" + prevMat.name + "] + [" + nextMat.name + "] :\r\nrc = " + rc.ToString();
                                    throw new Exception(message2);
                                }
                            }
                            else
                            {
                                message2 = "Fehler bei Addition!\n" +
                                            "Addition dieser Operanden nicht möglich!:\r\n[" + prevMat.name + "] + [" + nextMat.name + "]";
                                throw new Exception(message2);
                            }

                            prevOper.result = mcSymTab;
                        }
                        break;

                    case '-':
                        {
                            // Scalars subtract with the MCScalar operator, matrices through
                            // MCMat.minus, and mixed kinds are rejected.
                            if (prevMat.isScalar() && nextMat.isScalar())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOper.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCScalar;
                                mcSymTab.mcScalar = prevMat.mcScalar - nextMat.mcScalar;
                            }
                            else if (prevMat.isMatrix() && nextMat.isMatrix())
                            {
                                mcSymTab = new MCSymTab(prevMat.name + nextOper.op + nextMat.name);
                                mcSymTab.id = MCSymTab.MCExprId.MCMatrix;
                                mcSymTab.mcMat = new MCMat();
                                MCMat.MCMatError rc;
                                rc = MCMat.minus(prevMat.mcMat, nextMat.mcMat, mcSymTab.mcMat);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {
                                    message2 = "Fehler bei Subtraktion dieser Matrizen!\r\n[" + prevMat.name + "] - [" + nextMat.name + "] :\r\nrc = " + rc.ToString();
                                    throw new Exception(message2);
                                }
                            }
                            else
                            {
                                message2 = "Fehler bei Subtraktion!\n" +
                                            "Subtraktion dieser Operanden nicht möglich!:\r\n[" + prevMat.name + "] - [" + nextMat.name + "]";
                                throw new Exception(message2);
                            }

                            prevOper.result = mcSymTab;
                        }
                        break;

                    default:
                        message2 = "Unerwartetes Zeichen '" + nextOper.op + "' in Formel!\r\n[" + prevMat.name + "] " + nextOper.op + " [" + nextMat.name + "]";
                        throw new Exception(message2);
                }
            }

            // With a single term the loop did not run and the result is that term.
            mcSymTab = prevOper.result;

            // The lists are local, so clearing them only drops their references early.
            operandList.Clear();
            additiveList.Clear();

            // The combined result gets the same tolerance adjustment as the single-operand return
            // above.
            if (mcSymTab.isScalar())
            {
                mcSymTab.mcScalar.alterWithTolerance(mcOptions);
            }
            else if (mcSymTab.isMatrix())
            {
                mcSymTab.mcMat.alterWithTolerance(mcOptions);
            }
            return mcSymTab;
        }
    }
}
