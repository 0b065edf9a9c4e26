/*
 * Sums an expression over a whole-number index range, either numerically by evaluating each term
 * or symbolically by simplifying each term and joining the terms with plus. The symbolic path can
 * also return the unexpanded text Sum(f,k)[k0,n]; it does so when expansion is switched off for
 * that kind of bound or the finite range is too long. Both expanding paths check the bounds the
 * same way. They then swap the index scalar param.k for a temporary copy inside the evaluator, so
 * each pass can set its value, and a finally block puts the original back. Infinite bounds are
 * replaced by configured step counts from the parameter object, so an infinite sum is always
 * summed as a finite one. Results go to param.result, and success returns NO_ERROR.
 */
using System;

namespace SelvaVel {
    /*
     *  Quelltext-Header von:
     *  
     *  MCSigma
     *  Math. Hilfsklasse zum Berechnen der Summenformel:
     *  Sum[f(k),{k,k0,n}]
     * 
     */

    /// <summary>
    /// math. Hilfsklasse zum Berechnen der Summenformel:
    /// Sum[f(k),{k,k0,n}]
    /// </summary>
    public class MCSigma {
        //+-####################################
        //|
        //Teil 1.
        //

        public enum MCSigmaError {
            ERROR_RESULT_UNDEFINED = -1,
            NO_ERROR = 0,
            ERROR_NR_NOT_REAL = 1
        }

        /// <summary>
        /// numerisches Summieren der Ausdrücke;
        /// Ergebnis in param.result
        /// </summary>
        /// <param name="mcExpressionEval"></param>
        /// <param name="param"></param>
        public static MCSigma.MCSigmaError sigmaSum(MCExpressionEval mcExpressionEval, MCSigmaParameters param) {
            // Stays ERROR_RESULT_UNDEFINED when isBestimmt is false and the method is not numeric;
            // then neither the throw nor the summing block runs, and param.result is left as it
            // was.
            MCSigma.MCSigmaError rc = MCSigma.MCSigmaError.ERROR_RESULT_UNDEFINED;

            // An unbounded sum has no numeric value, so asking for one with the numeric method
            // throws.
            if (!param.isBestimmt && param.hasNumericMethod()) {
                throw new System.Exception("Fehler in Summen-Berechnung!\r\n" +
                        @"Der ""Wert"" der Summe soll ohne Angabe von Grenzen berechnet werden!");
            } // if  undefinite

            if (param.isBestimmt) {
                // explicit defined
                if (!param.k0.isReal() || !param.n.isReal()) {
                    throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                            @"Untere oder obere Grenze ist nicht reell.");
                } // if not real

                // The lower bound may be minus infinity but never plus infinity; the upper bound
                // is checked the other way round below.
                if (double.IsPositiveInfinity(param.k0.d_value)) {
                    throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                            "Untere Grenze k0=[" + MCExpression.getValueString(param.k0.d_value) + "].");
                } // if

                if (double.IsNegativeInfinity(param.n.d_value)) {
                    throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                            "Obere Grenze n=[" + MCExpression.getValueString(param.n.d_value) + "].");
                } // if

                // Infinite bounds are cut to the configured step count: with
                // evalMaxStepsIfInfinity = 50, k0 = -Inf becomes -50 and n = +Inf becomes 50, so
                // the loop always runs over a finite range.
                double kFrom = double.IsNegativeInfinity(param.k0.d_value) ? -param.evalMaxStepsIfInfinity : param.k0.d_value;
                double kTo = double.IsPositiveInfinity(param.n.d_value) ? param.evalMaxStepsIfInfinity : param.n.d_value;

                // Both ends must be whole numbers because the loop steps by exactly 1 from kFrom;
                // finite non-integer bounds are rejected here as well.
                if (!MCScalar.isGanzZahl(kFrom) || !MCScalar.isGanzZahl(kTo)) {
                    throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                        "Untere Grenze k0=[" + MCExpression.getValueString(kFrom) + "] und/oder\r\n" +
                        "obere Grenze n=[" + MCExpression.getValueString(kTo) + "]\r\n" +
                        "sind keine ganzen Zahlen!");
                } // if
                // After this check kFrom <= kTo, so the loop below adds at least one term.
                if (kFrom > kTo) {
                    throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!: (k0>n)\r\n\n" +
                        "Untere Grenze k0=[" + MCExpression.getValueString(kFrom) + "] größer als\r\n" +
                        "obere Grenze n=[" + MCExpression.getValueString(kTo) + "].\r\n\n" +
                        "Evtl. wurden sie aber per Einstellungen begrenzt, falls ursprünglich Unendlich angegeben.");
                } // if

                MCScalar k = param.k;
                // The index is replaced in the evaluator by a new intermediate scalar of the same
                // name, so setting its d_value on each pass changes what the function string sees
                // without touching the caller's param.k.
                MCScalar k_copy = new MCScalar(k.name, 0d, MCScalar.MCScalarType.INTERMEDIATE);

                mcExpressionEval.exchangeScalars(k, k_copy);
                // Cleared first so that a failure while summing leaves param.result null instead
                // of an earlier result.
                param.result = null;

                try {
                    // do it
                    MCSymTab cResult;
                    MCSymTab result = new MCSymTab();
                    // MCUndef marks that no term has been added yet; the first term decides
                    // whether the whole sum is a scalar or a matrix.
                    result.id = MCSymTab.MCExprId.MCUndef;

                    // valCounter numbers the term being added; the loop stops after maxValCounter
                    // terms.
                    int maxValCounter = param.evalMaxStepsIfLimited,
                         valCounter = 1;

                    // Term cap, e.g. with evalMaxStepsIfLimited = 500 and evalMaxStepsIfInfinity =
                    // 50: a doubly infinite sum allows 100 terms, a sum with one infinite bound
                    // 550, and a finite one 500, each plus one more below when the range contains
                    // zero.
                    if (double.IsNegativeInfinity(param.k0.d_value) && double.IsPositiveInfinity(param.n.d_value)) {
                        maxValCounter = 2 * param.evalMaxStepsIfInfinity;
                    } else if (double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value)) {
                        maxValCounter += param.evalMaxStepsIfInfinity;
                    }
                    // The extra slot is for k = 0. For -Inf..+Inf with 50 steps, the range -50..50
                    // has 101 values and the cap becomes 101, so every value is summed. For a
                    // finite range 1..1000 the cap of 500 stops after k = 500.
                    if (kFrom <= 0 && kTo >= 0) {
                        maxValCounter++;
                    } // if

                    for (double val = kFrom; val <= kTo; val++) {
                        k_copy.d_value = val;
                        // Evaluated one level deeper than the caller, with the swapped-in index
                        // holding val.
                        cResult = mcExpressionEval.eval(param.mcFct.fctStr, param.level + 1);

                        // Mixing scalar and matrix terms throws; a scalar term either starts the
                        // sum or is added to the running scalar.
                        if (cResult.isScalar()) {
                            if (result.isMatrix()) {
                                throw new System.Exception("In der numerischen Berechnung der Summe mit der " +
                                    "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                    "sich nicht eindeutig eine Matrix oder ein Skalar als Ergebnis!");
                            }
                            if (result.id == MCSymTab.MCExprId.MCUndef) {
                                result.id = MCSymTab.MCExprId.MCScalar;
                                result.mcScalar = cResult.mcScalar;
                            } else if (result.isScalar()) {
                                result.mcScalar += cResult.mcScalar;
                            } else {
                                throw new System.Exception("In der numerischen Berechnung der Summe mit der " +
                                    "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                    "sich zwischenzeitlich ein undefiniertes Ergebnis - weder eine Matrix noch " +
                                    "ein Skalar (id=[" + result.id.ToString() + "])!");
                            }
                        } // if Scalar
                        else if (cResult.isMatrix()) {
                            // The matrix branch mirrors the scalar one: a matrix term after scalar
                            // terms throws.
                            if (result.isScalar()) {
                                throw new System.Exception("In der numerischen Berechnung der Summe mit der " +
                                    "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                    "sich nicht eindeutig eine Matrix oder ein Skalar als Ergebnis!");
                            }
                            if (result.id == MCSymTab.MCExprId.MCUndef) {
                                result.id = MCSymTab.MCExprId.MCMatrix;
                                result.mcMat = cResult.mcMat;
                            } else if (result.isMatrix()) {
                                // Matrix terms are added into a new matrix, which then replaces
                                // the running sum; any error code from the add throws.
                                MCMat matAdd = new MCMat();
                                MCMat.MCMatError cError = MCMat.add(result.mcMat, cResult.mcMat, matAdd);
                                if (cError != MCMat.MCMatError.NOERROR) {
                                    throw new System.Exception("Fehler bei Addition von Matrizen innerhalb der " +
                                        @"Sum()-Funktion!" + "\r\n[Sum(" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) +
                                        @")] :" + "\r\nrc = " + cError.ToString());
                                }
                                result.mcMat = matAdd;
                            } else {
                                throw new System.Exception("In der numerischen Berechnung der Summe mit der " +
                                    "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                    "sich zwischenzeitlich ein undefiniertes Ergebnis - weder eine Matrix noch " +
                                    "ein Skalar (id=[" + result.id.ToString() + "])!");
                            }
                        } else {
                            throw new System.Exception("In der numerischen Berechnung der Summe mit der " +
                                "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                "sich weder ein Skalar noch eine Matrix als Ergebnis!");
                        } // if

                        // Set after every added term; since at least one term is always added, a
                        // normal exit returns NO_ERROR.
                        rc = MCSigmaError.NO_ERROR;

                        // Pre-increment: the loop breaks right after term number maxValCounter has
                        // been added.
                        if ((++valCounter) > maxValCounter) {
                            break;
                        } // if
                    } // for val

                    // Only reached when every term was added without an exception.
                    param.result = result;

                } finally {
                    // Puts the original index scalar back even when a term throws, so the
                    // evaluator does not keep k_copy bound to the index name.
                    mcExpressionEval.exchangeScalars(k_copy, k);
                } // try

            } // if bestimmt
            return rc;
        } // sigmaSum()

        /// <summary>
        /// symbolisches Summieren der Ausdrücke;
        /// Ergebnis in param.result
        /// </summary>
        /// <param name="mcExpressionSimplify"></param>
        /// <param name="param"></param>
        public static MCSigma.MCSigmaError sigmaSumSymbolic(MCExpressionSimplify mcExpressionSimplify, MCSigmaParameters param) {
            MCSigma.MCSigmaError rc = MCSigma.MCSigmaError.ERROR_RESULT_UNDEFINED;

            // Sums without bounds throw at the end of this method whatever the method setting;
            // only bounded sums go on.
            if (param.isBestimmt) {

                // Terms are expanded one by one only when the matching option allows it:
                // expandIfInfinity when a bound is infinite, expandIfLimited when both are finite.
                // Otherwise the sum is kept unexpanded by sigmaSumPureSimplify.
                if (((double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value)) && param.expandIfInfinity) ||
                    ((!double.IsNegativeInfinity(param.k0.d_value) && !double.IsPositiveInfinity(param.n.d_value)) && param.expandIfLimited)) {
                    // explicit defined
                    if (!param.k0.isReal() || !param.n.isReal()) {
                        throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                                @"Untere oder obere Grenze ist nicht reell.");
                    } // if not real

                    if (double.IsPositiveInfinity(param.k0.d_value)) {
                        throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                                "Untere Grenze k0=[" + MCExpression.getValueString(param.k0.d_value) + "].");
                    } // if

                    if (double.IsNegativeInfinity(param.n.d_value)) {
                        throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                                "Obere Grenze n=[" + MCExpression.getValueString(param.n.d_value) + "].");
                    } // if

                    // Infinite bounds are cut to expandNrOfStepsIfInfinity; with 20, a doubly
                    // infinite sum runs over -20..20.
                    double kFrom = double.IsNegativeInfinity(param.k0.d_value) ? -param.expandNrOfStepsIfInfinity : param.k0.d_value;
                    double kTo = double.IsPositiveInfinity(param.n.d_value) ? param.expandNrOfStepsIfInfinity : param.n.d_value;

                    if (!MCScalar.isGanzZahl(kFrom) || !MCScalar.isGanzZahl(kTo)) {
                        throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!\r\n" +
                            "Untere Grenze k0=[" + MCExpression.getValueString(kFrom) + "] und/oder\r\n" +
                            "obere Grenze n=[" + MCExpression.getValueString(kTo) + "]\r\n" +
                            "sind keine ganzen Zahlen!");
                    } // if
                    if (kFrom > kTo) {
                        throw new System.Exception("Fehler in den Grenzen der Summen-Berechnung!: (k0>n)\r\n\n" +
                            "Untere Grenze k0=[" + MCExpression.getValueString(kFrom) + "] größer als\r\n" +
                            "obere Grenze n=[" + MCExpression.getValueString(kTo) + "].\r\n\n" +
                            "Evtl. wurden sie aber per Einstellungen begrenzt, falls ursprünglich Unendlich angegeben.");
                    } // if

                    MCScalar k = param.k;
                    MCScalar k_copy = new MCScalar(k.name, 0d, MCScalar.MCScalarType.INTERMEDIATE);

                    mcExpressionSimplify.exchangeScalars(k, k_copy);
                    param.result = null;

                    try {
                        // do it
                        MCSymTab cResult;
                        MCSymTab result = new MCSymTab();
                        result.id = MCSymTab.MCExprId.MCUndef;

                        // Term cap as in sigmaSum but taken from the expansion options. With
                        // threshold 20 and 20 steps for infinity, a finite range allows 20 terms,
                        // one infinite bound allows 40, and two infinite bounds allow 40, plus one
                        // when zero lies in the range.
                        int maxValCounter = param.expandNrOfStepsThreshold,
                             valCounter = 1;
                        if (double.IsNegativeInfinity(param.k0.d_value) && double.IsPositiveInfinity(param.n.d_value)) {
                            maxValCounter = 2 * param.expandNrOfStepsIfInfinity;
                        } else if (double.IsNegativeInfinity(param.k0.d_value) || double.IsPositiveInfinity(param.n.d_value)) {
                            maxValCounter += param.expandNrOfStepsIfInfinity;
                        }
                        if (kFrom <= 0 && kTo >= 0) {
                            maxValCounter++;
                        } // if

                        // A finite range at least as wide as the cap is not expanded. For example,
                        // 1..25 with cap 20 gives 24 >= 20 and falls back to the unexpanded form,
                        // while 1..20 gives 19 < 20 and is expanded into 20 terms.
                        // sigmaSumPureSimplify runs here while k_copy is still swapped in, and the
                        // return still passes through the finally.
                        if (!double.IsNegativeInfinity(param.k0.d_value) && !double.IsPositiveInfinity(param.n.d_value) &&
                            (kTo - kFrom) >= maxValCounter && param.expandIfLimited) {
                            rc = sigmaSumPureSimplify(mcExpressionSimplify, param);
                            return rc;
                        } // if

                        for (double val = kFrom; val <= kTo; val++) {
                            k_copy.d_value = val;
                            k_copy.substituteFlag = true;
                            // Simplified one level deeper than the caller, with the swapped-in
                            // index holding val.
                            cResult = mcExpressionSimplify.simplify(param.mcFct.fctStr, param.level + 1);

                            if (cResult.isScalar()) {
                                if (result.isMatrix()) {
                                    throw new System.Exception("In der symbolischen Berechnung der Summe mit der " +
                                        "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                        "sich nicht eindeutig eine Matrix oder ein Skalar als Ergebnis!");
                                }
                                // When the function string contains a matrix but the term came out
                                // scalar, the simplified text is simplified once more, and that
                                // second result is the one used.
                                if (mcExpressionSimplify.containsMatrix(param.mcFct.fctStr)) {
                                    cResult = mcExpressionSimplify.simplify(cResult.simplified_Str, param.level + 1);
                                } // if
                                // The first scalar term seeds both the numeric value and its text;
                                // str_value carries the symbolic text of the running sum.
                                if (result.id == MCSymTab.MCExprId.MCUndef) {
                                    result.id = MCSymTab.MCExprId.MCScalar;
                                    result.mcScalar = cResult.mcScalar;
                                    result.mcScalar.str_value = cResult.simplified_Str;

                                    result.simplified_Str = cResult.simplified_Str;
                                } else if (result.isScalar()) {
                                    // Later terms are joined as text by a plus operation on the
                                    // previous sum's text and the new term's text. The numeric
                                    // values are added alongside, and str_value is then set again
                                    // from the joined text so value and text stay in step.
                                    MCExpression.doOperation(out result.simplified_Str,
                                        MCExpression.MCExprSymbolicOp.MCOP_PLUS,
                                        result.mcScalar.str_value, cResult.simplified_Str);
                                    result.mcScalar += cResult.mcScalar;
                                    result.mcScalar.str_value = result.simplified_Str;
                                } else {
                                    throw new System.Exception("In der symbolischen Berechnung der Summe mit der " +
                                        "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                        "sich zwischenzeitlich ein undefiniertes Ergebnis - weder eine Matrix noch " +
                                        "ein Skalar (id=[" + result.id.ToString() + "])!");
                                }
                            } // if Scalar
                            else if (cResult.isMatrix()) {
                                if (result.isScalar()) {
                                    throw new System.Exception("In der symbolischen Berechnung der Summe mit der " +
                                        "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                        "sich nicht eindeutig eine Matrix oder ein Skalar als Ergebnis!");
                                }
                                if (result.id == MCSymTab.MCExprId.MCUndef) {
                                    result.id = MCSymTab.MCExprId.MCMatrix;
                                    result.mcMat = cResult.mcMat;
                                } else if (result.isMatrix()) {
                                    MCMat matAdd = new MCMat();
                                    // Matrix terms are added with the simplifier passed in, unlike
                                    // the numeric add in sigmaSum; the running matrix result gets
                                    // no simplified_Str of its own.
                                    MCMat.MCMatError cError = MCMat.add(result.mcMat, cResult.mcMat, matAdd, mcExpressionSimplify);
                                    if (cError != MCMat.MCMatError.NOERROR) {
                                        throw new System.Exception("Fehler bei symbolischer Addition von Matrizen innerhalb der " +
                                            @"Sum()-Funktion!" + "\r\n[Sum(" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) +
                                            @")] :" + "\r\nrc = " + cError.ToString());
                                    }
                                    result.mcMat = matAdd;
                                } else {
                                    throw new System.Exception("In der symbolischen Berechnung der Summe mit der " +
                                        "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                        "sich zwischenzeitlich ein undefiniertes Ergebnis - weder eine Matrix noch " +
                                        "ein Skalar (id=[" + result.id.ToString() + "])!");
                                }
                            } else {
                                throw new System.Exception("In der symbolischen Berechnung der Summe mit der " +
                                    "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                                    "sich weder ein Skalar noch eine Matrix als Ergebnis!");
                            } // if

                            rc = MCSigmaError.NO_ERROR;

                            // Same stopping rule as in sigmaSum: the loop breaks right after term
                            // number maxValCounter.
                            if ((++valCounter) > maxValCounter) {
                                break;
                            } // if
                        } // for val

                        param.result = result;

                    } finally {
                        // Restores the original index scalar on every exit, including the early
                        // return to sigmaSumPureSimplify and any exception.
                        mcExpressionSimplify.exchangeScalars(k_copy, k);
                    } // try

                } else {
                    // Expansion is off for this kind of bound: the sum is returned unexpanded,
                    // without bound checks or an index swap.
                    rc = sigmaSumPureSimplify(mcExpressionSimplify, param);
                    return rc;
                } // if bestimmt
            } else {
                throw new System.Exception("Fehler in Summen-Berechnung!\r\n" +
                        @"Es soll eine Summe ohne Angabe von Grenzen berechnet werden!" + "\r\n\n" +
                        "Sum( " + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + " , " + param.k.name + " )");
            } // if bestimmt

            return rc;
        } // sigmaSumSymbolic()

        /// <summary>
        /// Builds the unexpanded sum as text, Sum(f,k)[k0,n], from the simplified function and from
        /// the bounds simplified at high precision, and stores it as a scalar carrying that text.
        /// It does no index swap of its own.
        /// </summary>
        public static MCSigma.MCSigmaError sigmaSumPureSimplify(MCExpressionSimplify mcExpressionSimplify,
                                                                MCSigmaParameters param) {
            MCSigma.MCSigmaError rc = MCSigma.MCSigmaError.ERROR_RESULT_UNDEFINED;

            MCSymTab cResult;
            MCSymTab result = new MCSymTab();

            cResult = mcExpressionSimplify.simplify(param.mcFct.fctStr, param.level + 1);
            // A scalar function is written in its simplified form, while a matrix function is
            // written exactly as given; in both cases the result id is MCScalar and the sum is
            // held as text.
            if (cResult.isScalar()) {
                result.id = MCSymTab.MCExprId.MCScalar;
                result.simplified_Str = "Sum(" + cResult.simplified_Str + "," + param.k.name + ")";
            } else if (cResult.isMatrix()) {
                result.id = MCSymTab.MCExprId.MCScalar;
                result.simplified_Str = "Sum(" + param.mcFct.fctStr + "," + param.k.name + ")";
            } else {
                throw new System.Exception("In der Berechnung der Summe mit der " +
                    "Funktion fctStr=[" + MCExpression.limitedOnEPSL(param.mcFct.fctStr, 64) + "] ergab " +
                    "sich weder ein Skalar noch eine Matrix als Ergebnis!");
            } // if

            // Each bound is simplified from its high-precision text and must give a scalar; the
            // two results fill the [k0,n] suffix in that order.
            cResult = mcExpressionSimplify.simplify(param.k0.getStringValue(MCOptions.MCPrecision.HIGH), param.level + 1);
            if (!cResult.isScalar()) {
                throw new System.Exception("In der Berechnung der Summe mit der " +
                    "unteren Grenze k0=[" + MCExpression.limitedOnEPSL(param.k0.getStringValue(MCOptions.MCPrecision.HIGH), 64) + "] ergab " +
                    "sich kein Skalar als Ergebnis!");
            } // if
            result.simplified_Str += "[" + cResult.simplified_Str + ",";

            cResult = mcExpressionSimplify.simplify(param.n.getStringValue(MCOptions.MCPrecision.HIGH), param.level + 1);
            if (!cResult.isScalar()) {
                throw new System.Exception("In der Berechnung der Summe mit der " +
                    "oberen Grenze n=[" + MCExpression.limitedOnEPSL(param.n.getStringValue(MCOptions.MCPrecision.HIGH), 64) + "] ergab " +
                    "sich kein Skalar als Ergebnis!");
            } // if
            result.simplified_Str += cResult.simplified_Str + "]";

            // The built text is stored both in simplified_Str and as the value of an unnamed
            // scalar.
            result.mcScalar = new MCScalar(string.Empty, result.simplified_Str);

            // Always NO_ERROR here; any failure above leaves by an exception before param.result
            // is set.
            rc = MCSigmaError.NO_ERROR;

            param.result = result;

            return rc;
        } // sigmaSumPureSimplify()
    } // class MCSigma
} // nsp
