/*
 * Turns an expression string into an MCSymTab that holds a scalar or matrix value together with a
 * readable simplified text, by recursive descent over the string. simplify first resolves the
 * leading element, which is a looked-up symbol or function call, a signed part or a parenthesised
 * part. It then handles any [i] or [i,j] index after a matrix, and splits the rest into
 * operator-prefixed partial expressions, each simplified by a recursive call. Operands are folded
 * in two passes, * and / before + and -. Fixed scalars are replaced by their numeric text and
 * others keep symbolic text; every nested call passes level + 1, and level 50 aborts.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using static MCAnalysis.MCTask;
using static MCAnalysis.MCScalar;
using static MCAnalysis.MCExpression;
using static MCAnalysis.MCMatSymbolic;
using static MCAnalysis.MCSymTab;

namespace MCAnalysis
{
    /// <summary>
    /// Subclass of MCExpressionSimplify whose only added behaviour is the simplify override below;
    /// each constructor passes its arguments unchanged to the matching base constructor, so all
    /// setup from those arguments happens in the base class.
    /// </summary>
    public class MCExpressionSimplifyWOAnalysis : MCExpressionSimplify
    {
        public MCExpressionSimplifyWOAnalysis() : base() { }

        public MCExpressionSimplifyWOAnalysis(MCExpression mcExpr) : base(mcExpr) { }

        public MCExpressionSimplifyWOAnalysis(List<MCSymTab> list) : base(list) { }

        /// <summary>
        /// Takes the scalar, matrix and function lists, in that order, and forwards them together
        /// to the base constructor.
        /// </summary>
        public MCExpressionSimplifyWOAnalysis(
            List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL) { }

        /// <summary>
        /// Parses str from its start and returns an MCSymTab whose name is the exact text consumed
        /// and whose simplified_Str is the readable result, normally holding a scalar or a matrix.
        /// Problems are reported by throwing Exception with a German message. level is the nesting
        /// depth: the outermost call passes 0, and every recursive call made here, as well as every
        /// evaluator or matrix routine handed this object, receives level + 1.
        /// </summary>
        public override MCSymTab simplify(string str, int level = 0)
        {
            // Checked on every entry, so a cancelled task stops even deep inside the recursion and
            // not only at the top level.
            throwIfCancellationRequested();

            // The top call runs at level 0 and each nested call adds one. A formula with fifty
            // nested parentheses, each opening one more recursive call, therefore reaches level 50
            // and is aborted before the call chain grows further.
            if (level >= 50) //bis zu 50 rekursive Funktionsaufrufe ineinander verschachtelt
                throw new Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");

            // Rejecting empty input here also guarantees that the str[0] checks further down
            // always have a character to read.
            if (str == null || str.Length == 0)
                throw new Exception("Symbolik soll auf leeren oder null-String str="
                    + "[" + limitedOnEPSL(str, 64) + "]" + " angewendet werden!");

            MCSymTab e;
            // Read once per call. It supplies the inverse algorithm, the tolerances for inverse,
            // determinant and rank, the option parameters for symbolic products and sums, and the
            // tolerance applied to the final value.
            MCOptions options = MCOptions.getMainOptionElement();

            // Only a match at index 0 counts as a leading symbol or number. Otherwise the string
            // has to start with a sign or an opening parenthesis, and any other start leaves e
            // without a result id for the check after the dispatch.
            Match m = rxSymbolOrNumberAtStart.Match(str);

            // Invariant for the rest of the method: e.name must equal the exact prefix of str that
            // e stands for. e.name.Length is used as the position of the next character, first to
            // look for an index bracket and then to start the operator loop. Every branch below
            // therefore rebuilds e.name from the raw argument text, never from simplified text.
            e = new MCSymTab();

            //Symbol, welches mit MCScalarType.MACRO_SYM angelegt wurde oder Funktion der Art f(wert) x+x*f(x) - Element mit Zahl am Anfang fängt erst mit 'Zahl'-Symbol an!
            if (m.Success && m.Index == 0)
            {
                MCSymTab st;
                // symLook resolves the matched text to its table entry; a null result ends in the
                // unknown-symbol exception at the end of this block.
                st = symLook(m.Value);
                if (st != null)
                {
                    MCExprId id = st.id;

                    // Dispatch on the kind of table entry: plain scalar, function with one, two or
                    // three arguments, matrix, or user-defined function; any other id throws in
                    // the default case.
                    switch (id)
                    {
                        case MCExprId.MCScalar:
                            {
                                e.id = MCExprId.MCScalar;
                                // The table's scalar itself is not modified here. e gets the
                                // getCopy result, and both substituteFlag and the later tolerance
                                // adjustment are applied to that object.
                                e.mcScalar = st.mcScalar.getCopy();
                                e.name = m.Value;
                                // Without a fixed value the symbol name itself is the simplified
                                // text, so a free variable a stays a. A fixed value replaces it
                                // with its high-precision numeric text.
                                e.simplified_Str = m.Value;
                                if (e.mcScalar.isFixValue())
                                {
                                    //Skalare mit fixierten Werten können direkt substituiert werden
                                    e.mcScalar.substituteFlag = true;
                                    e.simplified_Str = st.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                }
                                break;
                            }
                        case MCExprId.MCFct1:
                            {
                                string inArg;
                                string functionEval;

                                // The text after the function name is split. inArg is the argument
                                // as written and rebuilds e.name, so that the name covers the
                                // whole call including its parentheses. functionEval is the
                                // argument text that is actually evaluated or simplified.
                                inArg = getFirstFctArg(st, str.Substring(m.Index + m.Length), out functionEval);

                                /* Aufruf ist eine Ausalter-Funktion - value(arg) */
                                if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                                {
                                    // value(...) is computed numerically by MCExpressionEval
                                    // instead of symbolically. The result name is the call as
                                    // written, and a scalar result is marked for substitution and
                                    // shown as its numeric text.
                                    MCExpressionEval value;
                                    value = new MCExpressionEval(this);
                                    e = value.eval(functionEval, level + 1);
                                    e.name = m.Value + "(" + inArg + ")";
                                    if (e.isScalar())
                                    {
                                        if (e.mcScalar.isUserDefined())
                                        {
                                            //Vorher noch eine Kopie erstellen, da sonst die Variable userdefined verändert wird. Dies muss bekanntlich verhindert werden.
                                            e.mcScalar = e.mcScalar.getCopy();
                                        }
                                        e.mcScalar.substituteFlag = true;
                                        e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                    }
                                    else
                                        e.simplified_Str = functionEval;
                                    // The value branch ends here, so none of the symbolic function
                                    // handling below applies to it.
                                    break;
                                }

                                /* In der Ableitung tauchen log-Funktionen als log(x) und log(-x) auf.
                                 * Das Vereinigen dieser als fraction behandelten Terme ist daher notwendig! */
                                string alteregebnisfuerlog = string.Empty;
                                // For log functions the argument is first classified by
                                // MCExpressionPlausibility. When unifyProductOrFractionTerm yields
                                // a fraction, numerator and denominator are simplified separately
                                // and doOperation divides their texts. That combined text only
                                // replaces the displayed argument later; the numeric value still
                                // comes from simplifying functionEval as a whole.
                                if (st.isLogFunction())
                                {
                                    MCExpressionPlausibility plausibility;
                                    plausibility = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                                    MCExpressionPlausibility.MCPlausibilityTerm unt;
                                    unt = plausibility.getTermTypeData(functionEval);
                                    unt = plausibility.unifyProductOrFractionTerm(unt);
                                    if (unt.getTermType() == MCExpressionPlausibility.MCPlausibilityTermType.FRACTION)
                                    {
                                        //Falls Partieller Bruch angelegt wurde, dann Skalarterme rechnen
                                        MCSymTab numerator;
                                        MCSymTab denominator;

                                        numerator = simplify((unt as MCExpressionPlausibility.MCPlausibilityTermFraction).num, level + 1);
                                        denominator = simplify((unt as MCExpressionPlausibility.MCPlausibilityTermFraction).den, level + 1);

                                        // The quotient text is built only from two scalar parts; a
                                        // matrix in either the numerator or the denominator
                                        // throws.
                                        if (!numerator.isScalar())
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion "
                                            + m.Value + "(). Der Zähler " + "[" + limitedOnEPSL((unt as MCExpressionPlausibility.MCPlausibilityTermFraction).num, 64) + "]" +
                                            " des Arguments ist kein Skalar!");
                                        if (!denominator.isScalar())
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion "
                                            + m.Value + "(). Der Nenner " + "[" + limitedOnEPSL((unt as MCExpressionPlausibility.MCPlausibilityTermFraction).den, 64) + "]" +
                                            " des Arguments ist kein Skalar!");

                                        // doOperation writes the quotient text into
                                        // alteregebnisfuerlog. The string stays empty for non-log
                                        // calls and non-fraction arguments, and that is how the
                                        // replacement below knows whether to apply.
                                        doOperation(out alteregebnisfuerlog, MCExprSymbolicOp.MCOP_DIV, numerator.simplified_Str, denominator.simplified_Str);
                                    }
                                }

                                MCSymTab functionSimplify;
                                // Simplified in every non-value case, log fractions included,
                                // because the function value below is computed from
                                // functionSimplify.mcScalar or functionSimplify.mcMat.
                                functionSimplify = simplify(functionEval, level + 1);

                                if (!string.IsNullOrEmpty(alteregebnisfuerlog))
                                    functionSimplify.simplified_Str = alteregebnisfuerlog; //Ersetzen des falschen Zwischenwertes in der Vergleichsausgabe

                                // Name from the raw argument, display text from the simplified
                                // argument, e.g. sin(a+b). The display text is overwritten by the
                                // numeric text when the argument turns out to be a fixed value.
                                e.name = m.Value + "(" + inArg + ")";
                                e.simplified_Str = m.Value + "(" + functionSimplify.simplified_Str + ")";
                                // The order of checks matters here. abs, arg, Im and Re accept a
                                // scalar of any value type and are tested first. Real arguments
                                // come next, then Dirac functions, and finally complex arguments
                                // through funcC1_ptr. Each branch builds an INTERMEDIATE scalar
                                // named by the call as written.
                                if (functionSimplify.isScalar())
                                {
                                    if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        // abs, arg, Im and Re use the static MCScalar routines on
                                        // the argument's scalar, whatever its value type.
                                        e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", MCScalar.abs(functionSimplify.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCarg)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", MCScalar.arg(functionSimplify.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCIm)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", MCScalar.Im(functionSimplify.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCRe)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", MCScalar.Re(functionSimplify.mcScalar), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (functionSimplify.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                    {
                                        // E(n) builds an n by n identity matrix from the real
                                        // argument cast to int, so E(3.7) gives a 3 by 3 matrix.
                                        // Since e is then a matrix, the substitution step below
                                        // skips it.
                                        if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE)
                                        {
                                            e.id = MCExprId.MCMatrix;
                                            e.mcMat = new MCMat("E", (int)functionSimplify.mcScalar.d_value, (int)functionSimplify.mcScalar.d_value, false);
                                            MCMat.unitFill(e.mcMat);
                                        }
                                        else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCconj)
                                        {
                                            // Conjugating a real value gives that same real value.
                                            e.id = MCExprId.MCScalar;
                                            e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", functionSimplify.mcScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt && functionSimplify.mcScalar.d_value < 0)
                                        {
                                            // Negative real arguments of sqrt and of log functions
                                            // are passed to the complex-valued funcC1_ptr, so
                                            // sqrt(-4) yields a complex scalar. All other real
                                            // arguments use the real function func1_ptr, and a
                                            // function without one throws.
                                            e.id = MCExprId.MCScalar;
                                            e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", st.funcC1_ptr(functionSimplify.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else if(st.isLogFunction() && functionSimplify.mcScalar.d_value < 0)
                                        {
                                            e.id = MCExprId.MCScalar;
                                            e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", st.funcC1_ptr(functionSimplify.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else if (st.func1_ptr != null)
                                        {
                                            e.id = MCExprId.MCScalar;
                                            e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", st.func1_ptr(functionSimplify.mcScalar.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                                        }
                                        else
                                            throw new Exception("Fehler bei Auswertung der Skalarfunktion "
                                                + m.Value + "() mit reellem Parameter:\r\n"
                                                + limitedOnEPSL(e.name, 64)
                                                + "\nrc = [ ERROR_UNKNOWN_METHOD ]");
                                    }
                                    else if (st.isDiracFunction())
                                    {
                                        // A Dirac function with a non-real scalar argument gives
                                        // the value 0.
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", 0, MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else if (st.funcC1_ptr != null)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + inArg + ")", st.funcC1_ptr(functionSimplify.mcScalar.z_value), MCScalar.MCScalarType.INTERMEDIATE);
                                    }
                                    else throw new Exception("Fehler bei Auswertung der Skalarfunktion "
                                        + m.Value + "() mit komplexem Parameter:\r\n"
                                        + limitedOnEPSL(e.name, 64)
                                        + "\nrc = [ ERROR_UNKNOWN_METHOD ]");

                                    // Only the argument's fixedness decides substitution. sin(2)
                                    // becomes its numeric text, while sin(a) with a free keeps the
                                    // symbolic text.
                                    if (e.isScalar() && functionSimplify.mcScalar.isFixValue())
                                    {
                                        e.mcScalar.substituteFlag = true;
                                        e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                    }
                                    break;
                                }
                                else if (functionSimplify.isMatrix())
                                {
                                    // rc starts at ERROR_UNKNOWN_METHOD, so a function without a
                                    // branch here throws below. Inverse variants, transpose and
                                    // conjugate give a matrix. Determinant, trace, rank and length
                                    // give a scalar whose text is its high-precision string value.
                                    MCMat.MCMatError rc = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;

                                    if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCInv)
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        // Inverse, pseudo-inverse and left inverse share the
                                        // configured algorithm and inverse tolerance, and each
                                        // receives this object and level + 1.
                                        rc = MCMat.inverse(functionSimplify.mcMat, e.mcMat,
                                            options.algInverse, options.toleranceForInverseCalculation, this, level + 1);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCPseudoInv)
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        rc = MCMat.pseudoInverse(functionSimplify.mcMat, e.mcMat,
                                            options.algInverse, options.toleranceForInverseCalculation, this, level + 1);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCLeftInv)
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        rc = MCMat.leftInverse(functionSimplify.mcMat, e.mcMat,
                                            options.algInverse, options.toleranceForInverseCalculation, this, level + 1);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCDet)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar();
                                        // The determinant is requested with DET_TYPE_SYMBOLIC and
                                        // the configured determinant tolerance.
                                        rc = MCMat.determinant(functionSimplify.mcMat, ref e.mcScalar, MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC,
                                            options.toleranceForDeterminant, this, level + 1);
                                        e.simplified_Str = e.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCTp)
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        rc = MCMat.transpose(functionSimplify.mcMat, e.mcMat);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCTrace)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar();
                                        rc = MCMat.spur(functionSimplify.mcMat, ref e.mcScalar, this, level + 1);
                                        e.simplified_Str = e.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCRank)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        int rank;
                                        // Rank is computed with the rank tolerance into an int.
                                        // The resulting real scalar gets the call text as its
                                        // str_value before its string value is taken as the
                                        // display text.
                                        rc = MCMat.rankOfMat(functionSimplify.mcMat, options.toleranceForRank, out rank);
                                        e.mcScalar = new MCScalar((double)rank);
                                        e.mcScalar.str_value = e.name;
                                        e.simplified_Str = e.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCLen)
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar();
                                        // The evaluator is handed over only for a REAL matrix; any
                                        // other matrix type gets null.
                                        rc = MCMat.length3D(functionSimplify.mcMat, ref e.mcScalar,
                                            (functionSimplify.mcMat.getMatrixType() == MCMat.MCMatValueType.REAL) ? this : null, level + 1);
                                        e.simplified_Str = e.mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCConj)
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        rc = MCMat.conjugate(functionSimplify.mcMat, e.mcMat);
                                    }

                                    //spezielle Fehler von Matrixfunktionsaufrufen prüfen!
                                    if (rc != MCMat.MCMatError.NOERROR) //Fehler im FunctionsAufruf
                                        throw new Exception("Fehler bei Auswertung der Matrixfunktion "
                                            + m.Value + "():\r\n" + e.name + " :" + "\nrc = "
                                            + rc.ToString());
                                    break;
                                }
                                // An argument that is neither scalar nor matrix leaves e without a
                                // result id, which the check after the dispatch reports.
                                break;
                            }
                        case MCExprId.MCFct2:
                            {
                                string firstFunctionArg;
                                string secondFunctionArg;
                                string functionEval;

                                // Splits the call text. firstFunctionArg is everything between the
                                // parentheses as written and rebuilds e.name; functionEval is the
                                // first argument and secondFunctionArg the second.
                                firstFunctionArg = getFirstAndSecondFctArg(st, str.Substring(m.Index + m.Length), out functionEval, out secondFunctionArg);

                                /* Aufruf ist ein symbolisches Differential - diff(functionEval,xs) */
                                if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                                {
                                    // diff(f,x) is kept as text. The argument is simplified and
                                    // wrapped as diff(simplified,x), which is held in the
                                    // str_value of an INTERMEDIATE real scalar, or of every
                                    // element of a same-shaped matrix.
                                    MCSymTab diffStr, wrtStr;

                                    // The argument is simplified before the second parameter is
                                    // looked up, so an error inside f is reported ahead of an
                                    // unknown variable.
                                    diffStr = simplify(functionEval, level + 1);

                                    e.name = m.Value + "(" + firstFunctionArg + ")";

                                    //Kontrolle, ob zweiter Parameter gültig
                                    wrtStr = mcSymTabList.Find(x => (string.Compare(x.name, secondFunctionArg)) == 0);

                                    // The variable must exist in mcSymTabList under its exact
                                    // name; only its kind is checked afterwards, and its value is
                                    // not used.
                                    if (wrtStr == null)
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));

                                    // Any user function is accepted as the variable here, whereas
                                    // integrate below additionally requires IS_ABSTRACT.
                                    if (!wrtStr.isScalar() && wrtStr.id != MCSymTab.MCExprId.MCFctUser)
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] kein Skalar oder Funktion!\r\n" + limitedOnEPSL(str, 64));

                                    if (diffStr.isScalar())
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.simplified_Str = m.Value + "(" + diffStr.simplified_Str + "," + secondFunctionArg + ")";
                                        e.mcScalar = new MCScalar(m.Value + "(" + firstFunctionArg + ")", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        e.mcScalar.str_value = e.simplified_Str;
                                    }
                                    else if (diffStr.isMatrix())
                                    {
                                        e.id = MCExprId.MCMatrix;

                                        e.mcMat = new MCMat("SimWOADiffResultMat", diffStr.mcMat.rows, diffStr.mcMat.columns, diffStr.mcMat.is3dVector);
                                        MCMat.emptyFill(e.mcMat); //damit auf alle Matrixelemente zugegriffen werden kann

                                        int limit;
                                        // The loop covers 3 rows for a 3D vector and the row count
                                        // otherwise. For a 2 by 3 matrix, each of the six elements
                                        // gets a text of the form diff(element,x).
                                        limit = e.mcMat.is3dVector ? 3 : e.mcMat.rows;
                                        for (int row = 0; row < limit; ++row)
                                        {
                                            for (int col = 0; col < e.mcMat.columns; ++col)
                                                e.mcMat.m[row, col].str_value = m.Value + "(" + diffStr.mcMat.m[row, col].getStringValue(MCOptions.MCPrecision.HIGH)
                                                    + "," + secondFunctionArg + ")";
                                        }
                                    }
                                    else throw new Exception("Kein oder falsches Ergebnis der Funktion "
                                        + e.name + "! - weder Skalar noch Matrix!");
                                    break;
                                }

                                /* Aufruf ist eine Integrationsfunktion - integrate(functionEval,xs),integrate(functionEval,xs)[a,b] u.s.w. */
                                else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                                {
                                    // integrate(f,x) is handled like diff but with a stricter
                                    // second argument, which must be a scalar or a user function
                                    // marked IS_ABSTRACT. Optional bounds follow the closing
                                    // parenthesis, as in integrate(f,x)[0,1].
                                    MCSymTab intarg, wrtStr, rngs, rnge;

                                    intarg = simplify(functionEval, level + 1);

                                    e.name = m.Value + "(" + firstFunctionArg + ")";

                                    //Kontrolle, ob zweiter Parameter gültig
                                    wrtStr = mcSymTabList.Find(x => (string.Compare(x.name, secondFunctionArg)) == 0);

                                    if (wrtStr == null)
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));

                                    if (!wrtStr.isScalar())
                                        if (wrtStr.id != MCSymTab.MCExprId.MCFctUser || wrtStr.mcFct.mcFctAbstract != MCFct.MCFctAbstract.IS_ABSTRACT)
                                            throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                                + "Zweiter Parameter [" + secondFunctionArg + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));

                                    //Integrationsgrenzen bestimmen
                                    rngs = null; rnge = null;
                                    string bracketsEnumeration = string.Empty;
                                    // Because e.name is exactly integrate(...) at this point, the
                                    // character at its length is the one after the closing
                                    // parenthesis. A '[' there starts the bounds, which
                                    // getInnerMatrixBracketsArgs splits and which are simplified
                                    // separately, each required to be a scalar.
                                    if (e.name.Length < str.Length && str[e.name.Length] == '[')
                                    {
                                        string beg, end;
                                        int separator;
                                        bracketsEnumeration = getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, st.name, (str.Substring(e.name.Length)), out beg, out separator, out end);

                                        rngs = simplify(beg, level + 1);
                                        if (!rngs.isScalar())
                                            throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n" + "Untere Integrationsgrenze a=[" + beg + "] kein Skalar!");

                                        rnge = simplify(end, level + 1);
                                        if (!rnge.isScalar())
                                            throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n" + "Obere Integrationsgrenze b=[" + end + "] kein Skalar!");
                                    }

                                    if (intarg.isScalar())
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + firstFunctionArg + ")", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        e.simplified_Str = m.Value + "(" + intarg.simplified_Str + "," + secondFunctionArg + ")";
                                        // With bounds, the raw bracket text extends e.name so that
                                        // parsing resumes after the ']'. The simplified bound
                                        // texts are appended to the display text, so fixed bounds
                                        // appear as numbers.
                                        if (bracketsEnumeration.Length > 0)
                                        {
                                            e.name = e.name + "[" + bracketsEnumeration + "]";
                                            e.mcScalar.name = e.name;
                                            e.simplified_Str = e.simplified_Str + "[" + rngs.simplified_Str + "," + rnge.simplified_Str + "]";
                                        }
                                    }
                                    else if (intarg.isMatrix())
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        // The matrix result takes the bounds into its name before
                                        // the element loop, and each element text then gets the
                                        // same [a,b] suffix built from the simplified bounds.
                                        if (bracketsEnumeration.Length > 0)
                                            e.name = e.name + "[" + bracketsEnumeration + "]";

                                        e.mcMat = new MCMat("SimWOAIntResultMat", intarg.mcMat.rows, intarg.mcMat.columns, intarg.mcMat.is3dVector);
                                        MCMat.emptyFill(e.mcMat);

                                        int limit;
                                        limit = e.mcMat.is3dVector ? 3 : e.mcMat.rows;
                                        for (int row = 0; row < limit; ++row)
                                        {
                                            for (int col = 0; col < e.mcMat.columns; ++col)
                                            {
                                                e.mcMat.m[row, col].str_value = m.Value + "(" + intarg.mcMat.m[row, col].getStringValue(MCOptions.MCPrecision.HIGH) + "," + secondFunctionArg + ")";
                                                if (bracketsEnumeration.Length > 0)
                                                    e.mcMat.m[row, col].str_value = e.mcMat.m[row, col].str_value + "[" + rngs.simplified_Str + "," + rnge.simplified_Str + "]";
                                            }
                                        }
                                    }
                                    else throw new Exception("Kein oder falsches Ergebnis der Funktion "
                                        + e.name + "! - weder Skalar noch Matrix!");
                                    break;
                                }

                                /* Aufruf ist symbolisches Produkt - product(functionEval, sym-Skalar)[a, b] */
                                else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                                {
                                    // product(f,k)[a,b] is computed by MCProduct.productSymbolic.
                                    // The bound variable k must be a table scalar, and the
                                    // bracketed bounds are mandatory. The function text becomes an
                                    // MCFct named ProductFct.
                                    MCSymTab wrtStr;

                                    wrtStr = mcSymTabList.Find(x => (string.Compare(x.name, secondFunctionArg) == 0));
                                    if (wrtStr == null)
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));

                                    if (wrtStr.isScalar())
                                    {
                                        MCProductParameters prod;
                                        e.name = m.Value + "(" + firstFunctionArg + ")";
                                        prod = new MCProductParameters();

                                        // Same position rule as for integrate: a '[' directly
                                        // after the closing parenthesis. Without it the call
                                        // throws, because the symbolic product is only started
                                        // with both bounds.
                                        if (e.name.Length < str.Length && str[e.name.Length] == '[')
                                        {
                                            string inner, lArg, rArg;
                                            int separator;
                                            inner = getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, st.name, (str.Substring(e.name.Length)), out lArg, out separator, out rArg);

                                            e.name = e.name + "[" + inner + "]";

                                            // Bounds are evaluated numerically with
                                            // MCExpressionEval rather than simplified; anything
                                            // that does not evaluate to a real scalar throws.
                                            MCSymTab range = new MCExpressionEval(this).eval(lArg, level + 1);
                                            if (range.isRealScalar())
                                            {
                                                // Each bound is a copy of the evaluated scalar, and
                                                // its str_value is set from the written bound text
                                                // through assignStrValue.
                                                prod.k0 = range.mcScalar.getCopy();
                                                prod.k0.str_value = MCProductParameters.assignStrValue(lArg);
                                            }
                                            else
                                                throw new Exception("ProduktParameter von " + e.name + " vom falschen Typ! - untere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + st.name + "(,)[" + limitedOnEPSL(inner, 64) + "]");

                                            range = new MCExpressionEval(this).eval(rArg, level + 1);
                                            if (range.isRealScalar())
                                            {
                                                prod.n = range.mcScalar.getCopy();
                                                prod.n.str_value = MCProductParameters.assignStrValue(rArg);
                                            }
                                            else
                                                throw new Exception("ProduktParameter von " + e.name + " vom falschen Typ! - obere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + st.name + "(,)[" + limitedOnEPSL(inner, 64) + "]");
                                        }
                                        else throw new Exception("Für eine symbolische Verarbeitung des Produkts fehlt die Angabe der Grenzen:\r\n\n"
                                            + "[" + limitedOnEPSL(e.name, 64) + "]" + " !\r\n");

                                        // Option parameters are copied into prod first; method,
                                        // function, bound variable and depth are assigned after
                                        // that. prod.level carries the nesting depth on to
                                        // productSymbolic.
                                        prod.getOptionParametersFrom(options);
                                        prod.method = MCProductParameters.MCProductMethod.symbolisch;
                                        prod.mcFct = new MCFct("ProductFct", functionEval);
                                        prod.k = wrtStr.mcScalar;
                                        prod.level = level + 1;

                                        MCProduct.MCProductError rc;
                                        rc = MCProduct.productSymbolic(this, prod);

                                        // Only NOERROR together with a scalar or matrix result is
                                        // accepted. The result's scalar or matrix is taken over
                                        // directly, and a scalar result also brings its simplified
                                        // text.
                                        if (rc == MCProduct.MCProductError.NOERROR)
                                        {
                                            if (prod.result?.isScalar() == true)
                                            {
                                                e.id = MCExprId.MCScalar;
                                                e.mcScalar = prod.result.mcScalar;
                                                e.simplified_Str = prod.result.simplified_Str;
                                            }
                                            else if (prod.result?.isMatrix() == true)
                                            {
                                                e.id = MCExprId.MCMatrix;
                                                e.mcMat = prod.result.mcMat;
                                            }
                                            else throw new Exception("Symbolische Produkt-Berechnung kehrt ohne Ergebnis zurück!\r\n\n"
                                                    + "[ " + e.name + " ]");
                                        }
                                        else
                                            throw new Exception("Symbolische Produkt-Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]");
                                    }
                                    else
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));

                                    break;
                                }

                                /* Aufruf ist symbolische Summe - sigma(functionEval, sym-Skalar)[a, b] */
                                else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                                {
                                    // sigma(f,k)[a,b] mirrors the product branch step for step,
                                    // using MCSigmaParameters and MCSigma.sigmaSumSymbolic
                                    // instead.
                                    MCSymTab wrtStr;

                                    wrtStr = mcSymTabList.Find(x => (string.Compare(x.name, secondFunctionArg) == 0));
                                    if (wrtStr == null)
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64));

                                    if (wrtStr.isScalar())
                                    {
                                        MCSigmaParameters sigma;
                                        e.name = m.Value + "(" + firstFunctionArg + ")";
                                        sigma = new MCSigmaParameters();

                                        if (e.name.Length < str.Length && str[e.name.Length] == '[')
                                        {
                                            string sarg;
                                            string lArg, rArg;
                                            int separator;
                                            sarg = getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.FUNCTION_BORDERS, st.name, (str.Substring(e.name.Length)), out lArg, out separator, out rArg);
                                            e.name = e.name + "[" + sarg + "]";

                                            MCSymTab range = new MCExpressionEval(this).eval(lArg, level + 1);
                                            if (range.isRealScalar())
                                            {
                                                sigma.k0 = range.mcScalar.getCopy();
                                                sigma.k0.str_value = MCSigmaParameters.assignStrValue(lArg);
                                            }
                                            else
                                                throw new Exception("SummenParameter von " + e.name + " vom falschen Typ! - untere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + st.name + "(,)[" + limitedOnEPSL(sarg, 64) + "]");

                                            range = new MCExpressionEval(this).eval(rArg, level + 1);
                                            if (range.isRealScalar())
                                            {
                                                sigma.n = range.mcScalar.getCopy();
                                                sigma.n.str_value = MCSigmaParameters.assignStrValue(rArg);
                                            }
                                            else
                                                throw new Exception("SummenParameter von " + e.name + " vom falschen Typ! - obere Grenze kein Skalar oder nicht reell!\r\n"
                                                    + st.name + "(,)[" + limitedOnEPSL(sarg, 64) + "]");
                                        }
                                        else throw new Exception("Für eine symbolische Verarbeitung der Summe fehlt die Angabe der Grenzen:\r\n\n"
                                            + "[" + limitedOnEPSL(e.name, 64) + "]" + " !\r\n");

                                        sigma.getOptionParametersFrom(options);
                                        sigma.method = MCSigmaParameters.MCSigmaMethod.symbolisch;
                                        sigma.mcFct = new MCFct("SumFct", functionEval);
                                        sigma.k = wrtStr.mcScalar;
                                        sigma.level = level + 1;

                                        MCSigma.MCSigmaError rc;
                                        rc = MCSigma.sigmaSumSymbolic(this, sigma);

                                        if (rc == MCSigma.MCSigmaError.NOERROR)
                                        {
                                            if (sigma.result?.isScalar() == true)
                                            {
                                                e.id = MCExprId.MCScalar;
                                                e.mcScalar = sigma.result.mcScalar;
                                                e.simplified_Str = sigma.result.simplified_Str;
                                            }
                                            else if (sigma.result?.isMatrix() == true)
                                            {
                                                e.id = MCExprId.MCMatrix;
                                                e.mcMat = sigma.result.mcMat;
                                            }
                                            else throw new Exception("Symbolische Summen-Berechnung kehrt ohne Ergebnis zurück!\r\n\n"
                                                    + "[ " + e.name + " ]");
                                        }
                                        else
                                            throw new Exception("Symbolische Summen-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rc.ToString() + "]");
                                    }
                                    else
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter [" + secondFunctionArg + "] nicht als Skalar oder abstrakte Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));

                                    break;
                                }

                                /* Bessel-Funktionen Jn,In,Nn,Kn */
                                else if (st.isBesselFunction())
                                {
                                    // Bessel functions: the order n comes from the first argument
                                    // and must be a real scalar. A real x uses func2_ptr, and a
                                    // complex x goes to the complex routine of the matching kind.
                                    // Every computed branch breaks out of the switch and every
                                    // other path throws, so the generic two-argument code below is
                                    // never reached from here.
                                    MCSymTab lst, rst;

                                    lst = simplify(functionEval, level + 1);
                                    rst = simplify(secondFunctionArg, level + 1);

                                    e.name = m.Value + "(" + firstFunctionArg + ")";
                                    e.simplified_Str = m.Value + "(";

                                    // Argument texts containing a comma are wrapped in parentheses
                                    // so the two-argument list stays unambiguous. For example, a
                                    // first text a,b with second text x gives Jn((a,b),x).
                                    e.simplified_Str += (lst.simplified_Str.Contains(',') ? "(" + lst.simplified_Str + ")," : lst.simplified_Str + ",");
                                    e.simplified_Str += (rst.simplified_Str.Contains(',') ? "(" + rst.simplified_Str + "))" : rst.simplified_Str + ")");

                                    if (lst.isScalar() && rst.isScalar())
                                    {
                                        e.id = MCExprId.MCScalar;

                                        // Checked before looking at x, so a non-real order is
                                        // reported with its own message.
                                        if (!lst.mcScalar.isReal())
                                            throw new Exception("Die Berechnung der Bessel-Funktion "
                                                + "[" + st.name + "(,)]" + " ist mit einem nicht-reellen n=["
                                                + limitedOnEPSL(functionEval, 64) + "]" + " nicht möglich:\r\n"
                                                + "[" + limitedOnEPSL(e.name, 64) + "]" + " !\r\n");

                                        if (rst.mcScalar.isReal())
                                        {
                                            e.mcScalar = new MCScalar(st.func2_ptr(lst.mcScalar.d_value, rst.mcScalar.d_value));
                                            break;
                                        }
                                        else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn && rst.mcScalar.isComplex())
                                        {
                                            e.mcScalar = new MCScalar(mcBesselJn(lst.mcScalar.d_value, rst.mcScalar.z_value));
                                            break;
                                        }
                                        else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn && rst.mcScalar.isComplex())
                                        {
                                            e.mcScalar = new MCScalar(mcBesselIn(lst.mcScalar.d_value, rst.mcScalar.z_value));
                                            break;
                                        }
                                        else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn && rst.mcScalar.isComplex())
                                        {
                                            e.mcScalar = new MCScalar(mcBesselNn(lst.mcScalar.d_value, rst.mcScalar.z_value));
                                            break;
                                        }
                                        else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn && rst.mcScalar.isComplex())
                                        {
                                            e.mcScalar = new MCScalar(mcBesselKn(lst.mcScalar.d_value, rst.mcScalar.z_value));
                                            break;
                                        }
                                        else
                                            throw new Exception("Die Berechnung der Bessel-Funktion "
                                                + "[" + st.name + "(,)]" + " ist mit diesen 2 Argumenten nicht möglich:\r\n"
                                                + "[" + limitedOnEPSL(e.name, 64) + "]" + " !\r\n");
                                    }
                                    else
                                        throw new Exception("Die Berechnung der Bessel-Funktion "
                                            + "[" + st.name + "(,)]" + " ist mit diesen 2 Argumenten nicht möglich! Beide Parameter müssen Skalare sein!\r\n"
                                            + "[" + limitedOnEPSL(e.name, 64) + "]" + " !\r\n");
                                }

                                // All remaining two-argument functions: both arguments are
                                // simplified, and the name is rebuilt from the raw text inside the
                                // parentheses.
                                MCSymTab funcArg1, funcArg2;

                                funcArg1 = simplify(functionEval, level + 1);
                                funcArg2 = simplify(secondFunctionArg, level + 1);

                                e.name = m.Value + "(" + firstFunctionArg + ")";
                                e.simplified_Str = m.Value + "(";

                                // Same comma wrapping as for Bessel functions, so both argument
                                // texts stay separable in the display string.
                                e.simplified_Str += (funcArg1.simplified_Str.Contains(',') ? "(" + funcArg1.simplified_Str + ")," : funcArg1.simplified_Str + ",");
                                e.simplified_Str += (funcArg2.simplified_Str.Contains(',') ? "(" + funcArg2.simplified_Str + "))" : funcArg2.simplified_Str + ")");

                                if (funcArg1.isScalar() && funcArg2.isScalar())
                                {
                                    e.id = MCExprId.MCScalar;

                                    // pow goes through the MCScalar pow routine for any value
                                    // types. Other functions use func2_ptr when both arguments are
                                    // REAL, and otherwise funcC2_ptr with the matching mix of real
                                    // and complex arguments; a function without a complex form
                                    // throws.
                                    if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                                    {
                                        e.mcScalar = pow(funcArg1.mcScalar, funcArg2.mcScalar);
                                    }
                                    else if (funcArg1.mcScalar.valueType == MCScalar.MCScalarValueType.REAL && funcArg2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                    {
                                        e.mcScalar = new MCScalar(st.func2_ptr(funcArg1.mcScalar.d_value, funcArg2.mcScalar.d_value));
                                    }
                                    else
                                    {
                                        if (st.funcC2_ptr == null) throw new Exception("Die Berechnung der Funktion "
                                    + "[" + st.name + "(,)]" + " ist mit komplexen Argumenten nicht möglich:\r\n"
                                    + "[" + limitedOnEPSL(e.name, 64) + "]" + " !\r\n");

                                        if (funcArg1.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX && funcArg2.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                        {
                                            e.mcScalar = new MCScalar(st.funcC2_ptr(funcArg1.mcScalar.z_value, funcArg2.mcScalar.d_value));
                                        }
                                        else if (funcArg1.mcScalar.valueType == MCScalar.MCScalarValueType.REAL && funcArg2.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX)
                                        {
                                            e.mcScalar = new MCScalar(st.funcC2_ptr(funcArg1.mcScalar.d_value, funcArg2.mcScalar.z_value));
                                        }
                                        else
                                        {
                                            e.mcScalar = new MCScalar(st.funcC2_ptr(funcArg1.mcScalar.z_value, funcArg2.mcScalar.z_value));
                                        }
                                    }

                                    // Substitution requires both arguments to be fixed, so
                                    // pow(2,a) with a free keeps its symbolic text.
                                    if (funcArg1.mcScalar.isFixValue() && funcArg2.mcScalar.isFixValue())
                                    {
                                        e.mcScalar.substituteFlag = true;
                                        e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                                    }
                                }
                                else if (funcArg1.isMatrix() && funcArg2.isMatrix())
                                {
                                    // Two matrix arguments: cross product of 3D vectors or right
                                    // inverse, each given this object and level + 1. A scalar
                                    // mixed with a matrix falls through to the wrong-type
                                    // exception.
                                    MCMat.MCMatError rc = MCMat.MCMatError.NOERROR;

                                    if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCcross) //Kreuzprodukt zweier Vektoren
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        rc = MCMat.crossProduct3D(funcArg1.mcMat, funcArg2.mcMat, e.mcMat, this, level + 1);
                                    }
                                    else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv) //rechtsinverse Matrix
                                    {
                                        e.id = MCExprId.MCMatrix;
                                        e.mcMat = new MCMat();
                                        rc = MCMat.rightInverse(funcArg1.mcMat, funcArg2.mcMat, e.mcMat,
                                            options.algInverse, options.toleranceForInverseCalculation,
                                            this, level + 1);
                                    }

                                    //spezielle Fehler von Matrixfunktionsaufrufen prüfen!
                                    if (rc != MCMat.MCMatError.NOERROR) //Fehler im FunctionsAufruf
                                        throw new Exception("Fehler bei Auswertung der Matrixfunktion "
                                            + m.Value + "(,):\r\n" + e.name + " :" + "\nrc = "
                                            + rc.ToString());
                                }
                                else
                                    throw new Exception("Funktionsparameter in " + m.Value + "(,) vom falschen Typ!\r\n" + limitedOnEPSL(str, 64));

                                break;
                            }
                        case MCExprId.MCFct3:
                            {
                                string innerFirstArg;
                                string innerSecondArg;
                                string innerThirdArg;
                                string functionEval;

                                // Three-argument split: innerFirstArg is the full text inside the
                                // parentheses, while functionEval, innerSecondArg and
                                // innerThirdArg are the three arguments.
                                innerFirstArg = getFirstToThirdFctArg(st, str.Substring(m.Index + m.Length), out functionEval,
                                    out innerSecondArg, out innerThirdArg);

                                /* Aufruf ist ein symbolisches partielles Differential - diff(functionEval,xs,ys) */
                                if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2)
                                {
                                    // diff(f,x,y) first checks that both x and y are table entries
                                    // that are scalars or user functions, and only then simplifies
                                    // f. It then builds the text diff(simplified,x,y), either as a
                                    // scalar str_value or per matrix element, just like the
                                    // two-argument diff.
                                    MCSymTab diffStr, wrtStr, wrtStr2;

                                    e.name = m.Value + "(" + innerFirstArg + ")";

                                    //Kontrolle, ob Parameter gültig
                                    wrtStr = mcSymTabList.Find(x => (string.Compare(x.name, innerSecondArg)) == 0);
                                    wrtStr2 = mcSymTabList.Find(x => (string.Compare(x.name, innerThirdArg)) == 0);

                                    if ((wrtStr == null) || (wrtStr2 == null))
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter oder dritter Parameter " + " [" + innerSecondArg + "]"
                                            + " oder [" + innerThirdArg + "]" + " nicht eingetragen (unbekannt)!\r\n"
                                            + limitedOnEPSL(str, 64));

                                    if (!(wrtStr.isScalar() || wrtStr.id == MCSymTab.MCExprId.MCFctUser)
                                        || !(wrtStr2.isScalar() || wrtStr2.id == MCSymTab.MCExprId.MCFctUser))
                                        throw new Exception("Parameterfehler in Funktion " + e.name + "!\r\n"
                                            + "Zweiter Parameter [" + innerSecondArg + "] oder dritter Parameter [" + innerThirdArg + "]"
                                            + " nicht als Skalar oder Funktion eingetragen!\r\n" + limitedOnEPSL(str, 64));

                                    diffStr = simplify(functionEval, level + 1);

                                    if (diffStr.isScalar()) //1.erst versuchen, die partielle Ableitung als Skalar zu deklarieren
                                    {
                                        e.simplified_Str = m.Value + "(" + diffStr.simplified_Str + "," + innerSecondArg + "," + innerThirdArg + ")";
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + innerFirstArg + ")", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        e.mcScalar.str_value = e.simplified_Str;
                                    }
                                    else if (diffStr.isMatrix())
                                    {
                                        e.id = MCExprId.MCMatrix;

                                        e.mcMat = new MCMat("SimWOADiff2ResultMat", diffStr.mcMat.rows, diffStr.mcMat.columns, diffStr.mcMat.is3dVector);
                                        MCMat.emptyFill(e.mcMat); //damit auf alle Matrixelemente zugegriffen werden kann

                                        int limit;
                                        limit = e.mcMat.is3dVector ? 3 : e.mcMat.rows;
                                        for (int row = 0; row < limit; ++row)
                                        {
                                            for (int col = 0; col < e.mcMat.columns; ++col)
                                                e.mcMat.m[row, col].str_value = m.Value + "(" + diffStr.mcMat.m[row, col].getStringValue(MCOptions.MCPrecision.HIGH)
                                                    + "," + innerSecondArg + "," + innerThirdArg + ")";
                                        }
                                    }
                                    else throw new Exception("Kein oder falsches Ergebnis der Funktion "
                                        + e.name + "! - weder Skalar noch Matrix!");
                                    break;
                                }
                                else if (st.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                                {
                                    // Derivative of order n, e.g. diff(f,x,2). The third argument
                                    // is evaluated numerically and must be a real whole number of
                                    // at least 0, so 2.5 or -1 throw.
                                    MCSymTab diffStr, wrtStr, wrtStr2;

                                    e.name = m.Value + "(" + innerFirstArg + ")";

                                    //Kontrolle, ob Parameter gültig
                                    wrtStr = mcSymTabList.Find(x => (string.Compare(x.name, innerSecondArg)) == 0);
                                    if (wrtStr == null)
                                        throw new Exception("Parameterfehler in Funktion " + st.name + "(,)!\r\n"
                                            + "Zweiter Parameter " + " [" + innerSecondArg + "]"
                                            + " nicht eingetragen (unbekannt)!\r\n"
                                            + limitedOnEPSL(str, 64));

                                    wrtStr2 = new MCExpressionEval(this).eval(innerThirdArg, level + 1);
                                    if (!wrtStr2.isRealScalar() || !MCScalar.isGanzZahl(wrtStr2.mcScalar.d_value) || wrtStr2.mcScalar.d_value < 0)
                                        throw new Exception("3. Parameter in " + m.Value + "(,,) vom falschen Typ! - keine positive ganze Zahl, die eine Ableitungsordnung darstellen könnte!\r\n" + limitedOnEPSL(str, 64));

                                    // The order is simplified a second time only to obtain its
                                    // display text, which replaces the raw order text in the
                                    // output strings.
                                    wrtStr2 = simplify(innerThirdArg, level + 1);
                                    if (!wrtStr2.isScalar())
                                        throw new Exception("3. Parameter in " + m.Value + "(,,) kein Skalar!\r\n" + limitedOnEPSL(str, 64));

                                    if (!(wrtStr.isScalar() || wrtStr.id == MCSymTab.MCExprId.MCFctUser))
                                        throw new Exception("Parameterfehler in Funktion " + e.name + "!\r\n"
                                            + "Zweiter Parameter [" + innerSecondArg + "]" + " nicht als Skalar oder Funktion eingetragen!\r\n"
                                            + limitedOnEPSL(str, 64));

                                    diffStr = simplify(functionEval, level + 1);
                                    if (diffStr.isScalar()) //1.erst versuchen, die partielle Ableitung als Skalar zu deklarieren
                                    {
                                        e.id = MCExprId.MCScalar;
                                        e.mcScalar = new MCScalar(m.Value + "(" + innerFirstArg + ")", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        e.simplified_Str = m.Value + "(" + diffStr.simplified_Str + "," + innerSecondArg + "," + wrtStr2.simplified_Str + ")";

                                        e.mcScalar.str_value = e.simplified_Str;
                                    }
                                    else if (diffStr.isMatrix())
                                    {
                                        e.id = MCExprId.MCMatrix;

                                        e.mcMat = new MCMat("SimWOADiffNResultMat", diffStr.mcMat.rows, diffStr.mcMat.columns, diffStr.mcMat.is3dVector);
                                        MCMat.emptyFill(e.mcMat); //damit auf alle Matrixelemente zugegriffen werden kann

                                        int limit;
                                        limit = e.mcMat.is3dVector ? 3 : e.mcMat.rows;
                                        for (int row = 0; row < limit; ++row)
                                        {
                                            for (int col = 0; col < e.mcMat.columns; ++col)
                                                e.mcMat.m[row, col].str_value = m.Value + "(" + diffStr.mcMat.m[row, col].getStringValue(MCOptions.MCPrecision.HIGH)
                                                    + "," + innerSecondArg + "," + wrtStr2.simplified_Str + ")";
                                        }
                                    }
                                    else throw new Exception("Kein oder falsches Ergebnis der Funktion "
                                        + e.name + "! - weder Skalar noch Matrix!");
                                    break;
                                }
                                // Any other three-argument function leaves e without a result id,
                                // so the check after the dispatch throws.
                                break;
                            }
                        // A matrix symbol is copied, and its elements are evaluated by a fresh
                        // MCExpressionEval over this object. The name is the bare symbol, so a
                        // following [i,j] is handled by the index block below.
                        case MCExprId.MCMatrix:
                            {
                                e.id = MCExprId.MCMatrix;
                                e.mcMat = st.mcMat.getCopy();
                                MCExpressionEval symMatCalc;
                                symMatCalc = new MCExpressionEval(this);
                                // evalMat must return NOERROR; if any element cannot be evaluated,
                                // the whole matrix access throws.
                                if (evalMat(symMatCalc, e.mcMat, level + 1) != MCMat.MCMatError.NOERROR)
                                    throw new Exception("Ein Wert oder mehrere Werte der Matrix [" + m.Value + "] kann nicht berechnet werden!\r\n\r\n[" + limitedOnEPSL(str, 64) + "]");

                                e.name = m.Value;
                                break;
                            }
                        case MCExprId.MCFctUser:
                            {
                                // An abstract user function becomes a scalar carrying the
                                // function's name as its str_value. The id is set to
                                // MCFctDetermined and then immediately replaced by MCScalar, so
                                // the caller always sees a scalar here.
                                if (st.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                                {
                                    e.id = MCExprId.MCFctDetermined;
                                    e.simplified_Str = st.mcFct.name;
                                    e.name = m.Value;

                                    e.id = MCExprId.MCScalar;
                                    e.mcScalar = new MCScalar();
                                    e.mcScalar.str_value = e.simplified_Str;
                                }
                                else //Wird die Funktion von einem Skalarsymbol gebildet - z.B. f=a, wird der Skalar a zurückgegeben, sonst der Skalar f
                                {
                                    // Other user functions are simplified through the MCFct
                                    // overload of simplify. e.name is then reset to the symbol
                                    // text so that parsing continues right after it.
                                    e = simplify(st.mcFct, level + 1);
                                    e.name = m.Value;
                                }
                                break;
                            }
                        // Reached for any table id other than scalar, one-, two- or three-argument
                        // function, matrix or user function.
                        default:
                            {
                                throw new Exception("unbekannter Fall aufgetreten (id=[" + st.id.ToString() + "])!\r\n" + limitedOnEPSL(str, 64));
                            }
                    }
                }
                else throw new Exception("Unbekanntes Symbol!:   " + m.Value);
            }
            //beliebiger Ausdruck geklammert oder ein Vorzeichen steht voran - das funktioniert nur in Klammern, da z.B. a*-b sonst nicht als a * (-b) dargestellt wird
            else if (str[0] == '+' || str[0] == '-' || str[0] == '(')
            {
                // determineNextPartialExpression supplies the leading partial expression, or null
                // when it is not complete; e.name takes it whole so that parsing continues after
                // it.
                string act;
                act = determineNextPartialExpression(str);

                if (act == null)
                    throw new Exception("nicht vollendeter Ausdruck in Formel! --> [" + limitedOnEPSL(str, 64) + "]");

                e.name = act;

                if (str[0] == '+' || str[0] == '-')
                {
                    string sum;

                    // When isNegative returns false, the unsigned rest sum is simplified and its
                    // scalar or matrix is taken over unchanged. When it returns true, the value is
                    // negated below. In both cases a fixed scalar shows its numeric text and keeps
                    // the operand's substituteFlag.
                    if (!isNegative(act, out sum))
                    {
                        MCSymTab summands;
                        summands = simplify(sum, level + 1);
                        if (summands.isScalar())
                        {
                            e.id = MCExprId.MCScalar;
                            e.mcScalar = summands.mcScalar;

                            if (summands.mcScalar.isFixValue())
                            {
                                /* Das Vorzeichen ist nur ein übergangenes Detail bei Skalaren */
                                e.mcScalar.substituteFlag = summands.mcScalar.substituteFlag;
                                e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                                e.simplified_Str = summands.simplified_Str;
                        }
                        else if (summands.isMatrix())
                        {
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = summands.mcMat;
                            e.simplified_Str = summands.simplified_Str;
                        }
                    }
                    else
                    {
                        MCSymTab summands;
                        summands = simplify(sum, level + 1);
                        if (summands.isScalar())
                        {
                            e.id = MCExprId.MCScalar;
                            // Scalars are negated with the unary minus operator, and non-fixed
                            // text goes through negative with the next depth level.
                            e.mcScalar = -summands.mcScalar; // minus-Zeichen wird zum Operator

                            if (summands.mcScalar.isFixValue())
                            {
                                /* Das Vorzeichen ist nur ein übergangenes Detail bei Skalaren */
                                e.mcScalar.substituteFlag = summands.mcScalar.substituteFlag;
                                e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                                e.simplified_Str = negative(summands.simplified_Str, level + 1);
                        }
                        else if (summands.isMatrix())
                        {
                            // Matrices are negated by scalarProduct with -1. The factor carries
                            // the text -1 in its str_value, as every scalar handed to
                            // scalarProduct in this method does.
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = new MCMat();
                            MCScalar fct;
                            fct = new MCScalar(-1);
                            fct.str_value = "-1";
                            MCMat.MCMatError rc;
                            rc = MCMat.scalarProduct(summands.mcMat, fct, e.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                                throw new Exception("Fehler bei Negation einer Matrix oder eines 3d-Vektors!\r\n- [" + summands.name + "]:\r\n rc = " + rc.ToString());
                            e.simplified_Str = negative(summands.simplified_Str, level + 1);
                        }
                    }
                }
                else if (str[0] == '(')
                {
                    // Parenthesised start: determineInnerRoundBrackets2 strips the enclosing pairs
                    // and reports their count in bracketsEnum.
                    string inner;
                    int bracketsEnum;

                    inner = determineInnerRoundBrackets2(act, out bracketsEnum);

                    if (inner != null)
                    {
                        MCSymTab leftArg;
                        leftArg = simplify(inner, level + 1);
                        leftArg.copyTo(e);

                        // The name is cut to inner.Length + 2 * bracketsEnum characters. For inner
                        // a+b with bracketsEnum 2, that is 3 + 4 = 7 characters, namely ((a+b)),
                        // so parsing resumes right after the last bracket.
                        e.name = act.Substring(0, inner.Length + 2 * bracketsEnum);

                        // A fixed scalar in brackets is shown by its numeric text, so (2+3) is
                        // displayed as its value without the brackets.
                        if (leftArg.isScalar() && leftArg.mcScalar.isFixValue())
                        {
                            e.mcScalar.substituteFlag = leftArg.mcScalar.substituteFlag;
                            e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                        }
                    }
                }
            }

            // Reached with MCUnknow when no branch assigned a result, for example a start that is
            // neither a known symbol, a sign nor a parenthesis, or an inner bracket text that
            // could not be determined.
            if (e.id == MCExprId.MCUnknow)
                throw new Exception("Unerwarteter Start in Formel!:\r\n" + limitedOnEPSL(str, 64));


            /* Block überprüft hinter einem Symbol einzelne Matrixelemente oder Vektorkomponenten */
            if (e.isMatrix() && e.name.Length < str.Length && str[e.name.Length] == '[')
            {
                // Index access after a matrix applies only when the character after the consumed
                // text is '['. Indices are 1-based and evaluated numerically. A vector with one
                // index uses column 1, two indices select row and column, and a single index on a
                // non-vector throws.
                string bracketArg, lArg, rArg;
                int separator;

                bracketArg = getInnerMatrixBracketsArgs(MCExpression.MCExprBracketTypeOfUse.MATRIX_INDEX, e.name, (str.Substring(e.name.Length)), out lArg, out separator, out rArg);

                if (e.mcMat.isVector() && separator == 0)
                {
                    e.name = e.name + "[" + bracketArg + "]";

                    MCSymTab range;
                    range = new MCExpressionEval(this).eval(lArg, level + 1);
                    if (range.isRealScalar())
                    {
                        e.id = MCExprId.MCScalar;
                        int row, column;
                        // The index is cast to int, so v[2.9] reads element 2, and v[2] on a
                        // 3-element vector takes m[1,0]. Anything outside 1 to the row count
                        // throws.
                        row = (int)range.mcScalar.d_value;
                        column = 1;
                        if (row < 1 || row > e.mcMat.rows || column < 1 || column > e.mcMat.columns)
                            throw new Exception("Fehler in der Bestimmung des Vektorelements "
                                + limitedOnEPSL(e.name, 64) + " !\r\n" + "Matrixelement " + "[" + row.ToString()
                                + " , " + column.ToString() + "]" + " bzw. "
                                + "Vektorelement " + "[" + row.ToString() + "]" + " existiert nicht! (out of Range!)");

                        e.mcScalar = e.mcMat.m[row - 1, column - 1];
                        e.simplified_Str = e.mcMat.m[row - 1, column - 1].getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                    }
                    else
                        throw new Exception("Vektorklammerparameter in " + limitedOnEPSL(e.name, 64)
                            + " vom falschen Typ!\r\n" + limitedOnEPSL(str, 64));
                }
                else if (separator != 0)
                {
                    MCSymTab lst, rst;
                    lst = new MCExpressionEval(this).eval(lArg, level + 1);
                    rst = new MCExpressionEval(this).eval(rArg, level + 1);
                    e.name = e.name + "[" + bracketArg + "]";

                    if (lst.isRealScalar() && rst.isRealScalar())
                    {
                        e.id = MCExprId.MCScalar;
                        int row, column;
                        row = (int)lst.mcScalar.d_value;
                        column = (int)rst.mcScalar.d_value;
                        // Both indices are cast to int and checked 1-based against rows and
                        // columns before the 0-based access, so M[2,3] reads m[1,2].
                        if (row < 1 || row > e.mcMat.rows || column < 1 || column > e.mcMat.columns)
                            throw new Exception("Fehler in der Bestimmung des Matrixelements "
                                + limitedOnEPSL(e.name, 64) + " !\r\n" + "Element " + "[" + row.ToString()
                                + " , " + column.ToString() + "]" + " existiert nicht! (out of Range!)");

                        e.mcScalar = e.mcMat.m[row - 1, column - 1];
                        e.simplified_Str = e.mcMat.m[row - 1, column - 1].getValueAsReadableString(MCOptions.MCPrecision.HIGH, true);
                    }
                    else
                        throw new Exception("Matrixklammerparameter in " + limitedOnEPSL(e.name, 64)
                            + " vom falschen Typ!\r\n" + limitedOnEPSL(str, 64));
                }
                else
                    throw new Exception("Parameterfehler in Matrix-Element " + limitedOnEPSL(e.name, 64)
                    + "[,]!\r\n" + limitedOnEPSL((str.Substring(e.name.Length)), 64));
            }

            // When the leading element consumed the whole string, no operators are left. The value
            // is tolerance-adjusted and a fixed scalar switches to its numeric text, just as at
            // the end of the operator path.
            if (e.name.Length >= str.Length)
            {
                if (e.isScalar())
                {
                    e.mcScalar.alterWithTolerance(options);

                    if (e.mcScalar.isFixValue())
                    {
                        e.mcScalar.substituteFlag = true;

                        e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                    }
                }
                else if (e.isMatrix())
                {
                    e.mcMat.alterWithTolerance(options);
                }

                return e;
            }

            // Operator path: l collects operands in order, each paired with the operator written
            // before it. The first operand has none and gets the placeholder 'q'. Both folding
            // loops start at index 1, so that placeholder is never read.
            List<MCExprSOperand> l = new List<MCExprSOperand>();
            List<MCExprSOperand> term = new List<MCExprSOperand>();
            MCExprSOperand op = new MCExprSOperand();

            op.result = e; op.op = 'q';
            l.Add(op);

            int i;
            i = e.name.Length;

            // Each partial expression begins with its operator character. That character is stored
            // as op and the rest is simplified recursively, so a*b+c gives l = [q:a, *:b, +:c]. i
            // advances by the full partial length, and a null partial expression throws.
            while (i < str.Length)
            {
                string innerExpr;
                innerExpr = determineNextPartialExpression(str.Substring(i));
                if (innerExpr == null)
                    throw new Exception("Unerwarteter Teilausdruck in Formel!:\r\n" + limitedOnEPSL(str, 64));

                op = new MCExprSOperand();
                op.result = simplify(innerExpr.Substring(1), level + 1);
                op.op = str[i];
                l.Add(op);

                i += innerExpr.Length;
            }

            MCExprSOperand left, right;

            // The first pass folds * and / into left, from left to right. A + or - closes the
            // current product term into term and starts a new one. For [q:a, *:b, +:c] this yields
            // term = [q:a*b, +:c], which gives products precedence over sums.
            left = l[0];

            char operation;

            for (int j = 1; j < l.Count; j++)
            {
                right = l[j];
                MCSymTab lst, rst;
                lst = left.result; rst = right.result;
                operation = right.op;

                switch (operation)
                {
                    case '*':
                        // Scalar times scalar: numeric text when both operands are fixed,
                        // otherwise the product text built by multiplyBraces.
                        if (lst.isScalar() && rst.isScalar())
                        {
                            // The result name joins both operand names with the operator, so it
                            // still matches the consumed text.
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCScalar;
                            e.mcScalar = lst.mcScalar * rst.mcScalar;

                            if (lst.mcScalar.isFixValue() && rst.mcScalar.isFixValue())
                            {
                                e.mcScalar.substituteFlag = true;
                                e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                                e.simplified_Str = multiplyBraces(lst.simplified_Str, rst.simplified_Str, level + 1);
                        }
                        else if (lst.isMatrix() && rst.isMatrix()) //MCMat x MCMat
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            MCMat.MCMatError rc = MCMat.MCMatError.NOERROR;
                            e.simplified_Str = lst.simplified_Str + right.op + rst.simplified_Str;
                            // Two vectors with equal row counts give their dot product as a
                            // scalar, whose text is that scalar's str_value. Any other matrix pair
                            // goes through matProduct, e.g. a 2 by 3 matrix times a 3 by 1 vector.
                            if (lst.mcMat.isVector() && rst.mcMat.isVector() && lst.mcMat.rows == rst.mcMat.rows) //MCMat * MCMat(Vec) = Skalar-Multiplikation (falls Vektoren kompatibel)
                            {
                                e.id = MCExprId.MCScalar;
                                e.mcScalar = new MCScalar();
                                rc = MCMat.dotProduct(lst.mcMat, rst.mcMat, ref e.mcScalar, this, level + 1);
                                if (rc != MCMat.MCMatError.NOERROR)
                                    throw new Exception("Fehler bei Skalar-Multiplikation (Dot-Product) von Vektoren!\r\n[" + lst.name + "] * [" + rst.name + "] :" + "\r\nrc = " + rc.ToString());
                                e.simplified_Str = e.mcScalar.str_value;
                            }
                            else //normale Multiplikation 'MCMat * MCMat' - ist auch für Vektoren oder Vektor mit Matrix möglich, falls Spaltenanzahl links und Zeilenspaltenanzahl rechts kompatibel ist!
                            {
                                e.id = MCExprId.MCMatrix;
                                e.mcMat = new MCMat();
                                rc = MCMat.matProduct(lst.mcMat, rst.mcMat, e.mcMat, this, level + 1);
                                if (rc != MCMat.MCMatError.NOERROR)
                                    throw new Exception("Fehler bei Multiplikation von Matrizen!\r\n[" + lst.name + "] * [" + rst.name + "] :" + "\r\nrc = " + rc.ToString());
                            }
                        }
                        else if (lst.isScalar() && rst.isMatrix()) //Skalar x MCMat
                        {
                            // Scalar times matrix: the scalar is first replaced by a copy whose
                            // str_value is its simplified text. The text change therefore lands on
                            // the copy and not on the scalar lst held before.
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = new MCMat();
                            e.simplified_Str = lst.simplified_Str + right.op + rst.simplified_Str;
                            //Korrekter Stringwert falls simplified_Str geklammerter String ist (der nicht in die Klammern in _MCMat.mcMat.m reinpasst)
                            lst.mcScalar = lst.mcScalar.getCopy();
                            lst.mcScalar.str_value = lst.simplified_Str;
                            MCMat.MCMatError rc;
                            rc = MCMat.scalarProduct(rst.mcMat, lst.mcScalar, e.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                                throw new Exception("Fehler bei (skalarer-) Multiplikation von Matrizen!\r\n(" + lst.name + ") * [" + rst.name + "] :" + "\r\nrc = " + rc.ToString());
                        }
                        else if (lst.isMatrix() && rst.isScalar()) //MCMat x Skalar
                        {
                            // Matrix times scalar works the same way, with the copied right-hand
                            // scalar carrying the simplified text.
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = new MCMat();
                            e.simplified_Str = lst.simplified_Str + right.op + rst.simplified_Str;
                            //Korrekter Stringwert falls simplified_Str geklammerter String ist (der nicht in die Klammern in _MCMat.mcMat.m reinpasst)
                            rst.mcScalar = rst.mcScalar.getCopy();
                            rst.mcScalar.str_value = rst.simplified_Str;
                            MCMat.MCMatError rc;
                            rc = MCMat.scalarProduct(lst.mcMat, rst.mcScalar, e.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                                throw new Exception("Fehler bei (skalarer) Multiplikation von Matrizen!\r\n[" + lst.name + "] * (" + rst.name + ") :" + "\r\nrc = " + rc.ToString());
                        }
                        else
                            throw new Exception("Fehler bei Multiplikation!\nUnbekannte Operanden!:\r\n[" + lst.name + "] * [" + rst.name + "]");
                        // The combined result replaces the left operand's result, so the next * or
                        // / in the same term continues from it.
                        left.result = e;
                        break;
                    // Division mirrors multiplication for scalars, using divideBraces for symbolic
                    // text. A matrix divided by a scalar is multiplied by 1/scalar, with text
                    // 1/(a+b) when isToBraceableDivOperand asks for brackets and 1/a otherwise.
                    // Dividing anything by a matrix throws.
                    case '/':
                        if (lst.isScalar() && rst.isScalar())
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCScalar;
                            e.mcScalar = lst.mcScalar / rst.mcScalar;

                            if (lst.mcScalar.isFixValue() && rst.mcScalar.isFixValue())
                            {
                                e.mcScalar.substituteFlag = true;
                                e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                                e.simplified_Str = divideBraces(lst.simplified_Str, rst.simplified_Str, level + 1);
                        }
                        else if (lst.isMatrix() && rst.isScalar())
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = new MCMat();
                            e.simplified_Str = lst.simplified_Str + right.op + rst.simplified_Str;
                            MCScalar skalar;
                            skalar = new MCScalar(1) / rst.mcScalar;
                            if (isToBraceableDivOperand(rst.simplified_Str))
                                skalar.str_value = "1/(" + rst.simplified_Str + ")";
                            else
                                skalar.str_value = "1/" + rst.simplified_Str;
                            MCMat.MCMatError rc;
                            rc = MCMat.scalarProduct(lst.mcMat, skalar, e.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                                throw new Exception("Fehler bei (skalarer) Division einer Matrix!:\r\n[" + lst.name + "] / (" + rst.name + ") :" + "\r\nrc = " + rc.ToString());
                        }
                        else
                            throw new Exception("Fehler bei Division!\nDivision dieser Operanden nicht möglich!:\r\n[" + lst.name + "] / [" + rst.name + "]");
                        left.result = e;
                        break;
                    default:
                        // Any character other than *, /, + or - is an error here; + and - end the
                        // current product term.
                        if (right.op != '+' && right.op != '-')
                            throw new Exception("Unerwartetes Zeichen '" + right.op.ToString() + "' in Formel!\r\n"
                                + "[" + lst.name + "]" + " " + right.op.ToString()
                                + " " + "[" + rst.name + "]");
                        term.Add(left);
                        // right starts the next term and keeps its + or -, which the second pass
                        // reads.
                        left = right;
                        break;
                }
            }

            // The last open term is appended; term[0] is the first operand with its unread
            // placeholder.
            term.Add(left);
            left = term[0];

            for (int j = 1; j < term.Count; j++)
            {
                right = term[j];
                MCSymTab lst, rst;
                lst = left.result; rst = right.result;
                operation = right.op;
                switch (operation)
                {
                    // Scalars add to a scalar, with numeric text when both are fixed and addBraces
                    // text otherwise. Two matrices go through MCMat.add, and a scalar and a matrix
                    // cannot be added.
                    case '+':
                        if (lst.isScalar() && rst.isScalar())
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCScalar;
                            e.mcScalar = lst.mcScalar + rst.mcScalar;

                            if (lst.mcScalar.isFixValue() && rst.mcScalar.isFixValue())
                            {
                                e.mcScalar.substituteFlag = true;
                                e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                                e.simplified_Str = addBraces(lst.simplified_Str, rst.simplified_Str);
                        }
                        else if (lst.isMatrix() && rst.isMatrix())
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = new MCMat();
                            e.simplified_Str = lst.simplified_Str + right.op + rst.simplified_Str;
                            MCMat.MCMatError rc;
                            rc = MCMat.add(lst.mcMat, rst.mcMat, e.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                                throw new Exception("Fehler bei Addition der Matrizen!:\r\n[" + lst.name + "] + [" + rst.name + "] :" + "\r\nrc = " + rc.ToString());
                        }
                        else
                            throw new Exception("Fehler bei Addition!\nAddition dieser Operanden nicht möglich!:\r\n[" + lst.name + "] + [" + rst.name + "]");
                        left.result = e;
                        break;
                    // Subtraction follows addition, using minusBraces for the symbolic text and
                    // MCMat.minus for matrices.
                    case '-':
                        if (lst.isScalar() && rst.isScalar())
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCScalar;
                            e.mcScalar = lst.mcScalar - rst.mcScalar;

                            if (lst.mcScalar.isFixValue() && rst.mcScalar.isFixValue())
                            {
                                e.mcScalar.substituteFlag = true;
                                e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                            }
                            else
                                e.simplified_Str = minusBraces(lst.simplified_Str, rst.simplified_Str, level + 1);
                        }
                        else if (lst.isMatrix() && rst.isMatrix())
                        {
                            e = new MCSymTab(lst.name + right.op + rst.name);
                            e.id = MCExprId.MCMatrix;
                            e.mcMat = new MCMat();
                            e.simplified_Str = lst.simplified_Str + right.op + rst.simplified_Str;
                            MCMat.MCMatError rc;
                            rc = MCMat.minus(lst.mcMat, rst.mcMat, e.mcMat, this, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                                throw new Exception("Fehler bei Subtraktion dieser Matrizen!\r\n[" + lst.name + "] - [" + rst.name + "] :" + "\r\nrc = " + rc.ToString());
                        }
                        else
                            throw new Exception("Fehler bei Subtraktion!\nSubtraktion dieser Operanden nicht möglich!:\r\n[" + lst.name + "] - [" + rst.name + "]");
                        left.result = e;
                        break;
                    default:
                        throw new Exception("Unerwartetes Zeichen '" + right.op.ToString() + "' in Formel!\r\n"
                            + "[" + lst.name + "]" + " " + right.op.ToString()
                            + " " + "[" + rst.name + "]");
                }
            }

            // Result of both passes; the operand lists are emptied before returning.
            e = left.result;
            l.Clear();
            term.Clear();

            // Final adjustment as in the early return: tolerance is applied to the scalar or
            // matrix, and a scalar that is now fixed is marked for substitution and shown as its
            // numeric text.
            if (e.isScalar())
            {
                e.mcScalar.alterWithTolerance(options);

                if (e.mcScalar.isFixValue())
                {
                    e.mcScalar.substituteFlag = true;

                    e.simplified_Str = e.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
            }
            else if (e.isMatrix())
            {
                e.mcMat.alterWithTolerance(options);
            }

            return e;
        }
    }
}
