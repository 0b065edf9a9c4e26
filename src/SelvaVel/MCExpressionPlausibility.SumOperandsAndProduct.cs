/*
 * Models sum operands, products and trig factors as pairs of numerator and denominator strings and
 * rewrites them into a more readable form. Plain, exponent and detail operands hold one factor,
 * one factor with its exponent, or a list of sub-factors, which reAssemble folds back into a
 * string. MCPlbProduct keeps a list of factors and a list of trig elements. Its separate methods
 * split the factors into base/exponent pairs, switchBackTrigElements folds trig elements back into
 * factors, and rearrange groups factors by equal exponent and writes the resulting quotient into
 * str. The term classes for matrix elements, numbers and undefined text turn their parsed pieces
 * into an MCPlbResult through makePlausible, calling back into the shared calculator T.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using static SelvaVel.MCOptions;
using static SelvaVel.MCScalar;
using static SelvaVel.MCSymTab;

namespace SelvaVel
    {
    /// <summary>
    /// Klasse zur Überprüfung der Plausibilität von Matheausdrücken.
    /// Zurückgegeben wird der Matheausdruck in einer möglichst interpretierbaren Form.
    /// </summary> 
    public partial class MCExpressionPlausibility : MCExpression
        {
        /// <summary>
        /// These are the neutral seeds of the string arithmetic. Sums start from "0", while
        /// products, quotients and a new MCPlbSumExpOperand exponent start from "1". Code detects
        /// that nothing was collected by comparing a built string against these values.
        /// </summary>
        private const string Const_0 = "0";
        /// <summary>
        /// The neutral factor is recognised by exact string comparison, so only the text "1"
        /// counts; any other spelling of one is treated as a real factor.
        /// </summary>
        private const string Const_1 = "1";

        /// <summary>
        /// Klasse zur Plausibilitätserkennung und Erstellung eines der Operandenteile einer Summe
        /// </summary> 
        public class MCPlbSumOperand
            {
            /// <summary>Typ des SumOperanden</summary> 
            public enum MCPlbSumOperandType { UNDEF, PLAIN, EXP, DETAIL }

            /// <summary>Teil-Produkt im Zähler</summary> 
            public string numerator;
            /// <summary>Teil-Produkt im Nenner</summary> 
            public string denominator;

            /// <summary>Standardkonstruktor</summary> 
            public MCPlbSumOperand() { numerator = string.Empty; denominator = string.Empty; }
            /// <summary>Konstruktor mit Zähler- und Nennervorgabe</summary> 
            /// <param name="num">enthält den Zähler</param>
            /// <param name="den">enthält den Nenner</param>
            public MCPlbSumOperand(string num, string den) { numerator = num; denominator = den; }

            /// <summary>Gibt eine vollständige Kopie des Operanden zurück</summary> 
            public virtual MCPlbSumOperand getCopy()
                { MCPlbSumOperand cp = new MCPlbSumOperand(); copyTo(cp); return cp; }
            /// <summary>Kopiert den Inhalt in einen MC-SumOperanden</summary>
            /// <param name="cp">enthält das Zielobjekt</param>
            public void copyTo(MCPlbSumOperand cp)
                { cp.numerator = numerator; cp.denominator = denominator; }

            /// <summary>Tauscht Zähler und Nenner im Referenzsumanden</summary> 
            /// <returns>die Referenz auf den Objektparameter</returns>
            public MCPlbSumOperand swapOperands()
                {
                // Swaps in place. When only one side is set this inverts the factor: ("x","")
                // becomes ("","x"), and swapping again restores it.
                string v = numerator; numerator = denominator; denominator = v;
                // Returns this, not a copy, so the caller and any list holding the operand see the
                // swapped state.
                return this;
                }

            /// <summary>liefert den Operanden aus der Liste, der nicht leer ist</summary> 
            public string getOperand()
                { return denominator.Length > 0 ? denominator : numerator; }

            /// <summary>Zeigt an, ob ein Nenner im Operanden vorhanden ist</summary> 
            public bool hasDenominator()
                { return denominator.Length > 0; }

            /// <summary>Zeigt an, ob ein Zähler im Operanden vorhanden ist</summary> 
            public bool hasNumerator()
                { return numerator.Length > 0; }

            /// <summary>Zeigt an, ob es sich um einen MCPlbSumExpOperanden handelt</summary> 
            public virtual bool isMCPlbSumExpOperand()
                { return false; }

            /// <summary>Liefert den SumOperanden-Typ des Objektes zurück</summary> 
            public virtual MCPlbSumOperandType getSumOpType()
                { return MCPlbSumOperandType.PLAIN; }
            } // MCClass: MCPlbSumOperand


        /// <summary>
        /// Klasse zur Plausibilitätserkennung und Erstellung eines verallgemeinerten Operandenteile einer Summe
        /// </summary> 
        public class MCPlbSumExpOperand : MCPlbSumOperand
            {

            /// <summary>Exponent des Operanden (im Produkt)</summary> 
            public string exponent;

            /// <summary>Standardkonstruktor</summary> 
            public MCPlbSumExpOperand() : base() { exponent = Const_1; }

            /// <summary>Gibt eine vollständige Kopie des Operanden zurück</summary> 
            public override MCPlbSumOperand getCopy()
                { MCPlbSumExpOperand cp = new MCPlbSumExpOperand(); copyTo(cp); return cp; }
            /// <summary>Kopiert den Inhalt in einen MC-SumOperanden</summary>
            /// <param name="cp">enthält das Zielobjekt</param>
            public void copyTo(MCPlbSumExpOperand cp)
                { base.copyTo(cp); cp.exponent = exponent; }

            /// <summary>Zeigt an, ob es sich um einen MCPlbSumExpOperanden handelt</summary> 
            public override bool isMCPlbSumExpOperand()
                { return true; }

            /// <summary>Liefert den SumOperanden-Typ des Objektes zurück</summary> 
            public override MCPlbSumOperandType getSumOpType()
                { return MCPlbSumOperandType.EXP; }
            } // MCClass: MCPlbSumExpOperand


        /// <summary>
        /// Klasse zur Plausibilitätserkennung und Erstellung eines verallgemeinerten Operandenteile einer Summe
        /// eines weiter zerlegten Summanden
        /// </summary> 
        public class MCPlbSumDetailOperand : MCPlbSumOperand
            {
            /// <summary>Liste mit weiter zerlegten Summanden-Operanden</summary> 
            public List<MCPlbSumOperand> productOrFractionList;

            /// <summary>Standardkonstruktor</summary> 
            public MCPlbSumDetailOperand()
                { productOrFractionList = new List<MCPlbSumOperand>(); }
            /// <summary>Standardkonstruktor</summary> 
            /// <param name="prodOrFracList">enthält das Listenpointerobjekt</param>
            public MCPlbSumDetailOperand(List<MCPlbSumOperand> prodOrFracList)
                { productOrFractionList = prodOrFracList; }

            /// <summary>Gibt eine vollständige Kopie des Operanden zurück</summary> 
            public override MCPlbSumOperand getCopy()
                { MCPlbSumDetailOperand cp = new MCPlbSumDetailOperand(); copyTo(cp); return cp; }
            /// <summary>Kopiert den Inhalt in einen MC-SumOperanden</summary>
            /// <param name="cp">enthält das Zielobjekt</param>
            public void copyTo(MCPlbSumDetailOperand cp)
                {
                // The base copy takes numerator and denominator. The list is then copied element
                // by element through each element's virtual getCopy, so EXP and DETAIL entries
                // keep their runtime type in the copy.
                base.copyTo(cp);
                // A null list stays null in the copy instead of becoming empty, so reAssemble on
                // the copy throws just as it would on the source.
                if (productOrFractionList != null)
                    {
                    // A new list is created so that source and copy never share the same list
                    // object or the same entry objects.
                    cp.productOrFractionList = new List<MCPlbSumOperand>();
                    foreach (MCPlbSumOperand s in productOrFractionList)
                        cp.productOrFractionList.Add(s.getCopy());
                    }
                else cp.productOrFractionList = null;
                }

            /// <summary>Rekonstruiert das SumDetailOperandenobjekt zu einem String</summary> 
            public string reAssemble()
                {
                // Delegates to the static list overload, so a null productOrFractionList makes
                // this instance call throw too.
                return reAssemble(productOrFractionList);
                }
            /// <summary>Rekonstruiert das MCPlbSumDetailOperand zu einem String</summary> 
            public static string reAssemble(List<MCPlbSumOperand> POFList)
                {
                // A null list is an error here, not the neutral product; only an empty list yields
                // "1".
                if (POFList == null)
                    throw new Exception("Fehler in ExpressionPlausibility: In der reAssemble()-Methode vom SumDetailOperand ist eine \"null\"-Liste zur Bearbeitung aufgetreten!");
                // The product is seeded with "1", so an empty list returns "1" without calling
                // doOperation.
                string pStr = Const_1;
                foreach (MCPlbSumOperand s in POFList)
                    {
                    // Each entry contributes exactly one factor: its numerator multiplies;
                    // otherwise its denominator divides. When both are set the numerator wins and
                    // the denominator is ignored. Example: ("a",""), ("","b"), ("c","") chain as
                    // ((1·a)/b)·c through doOperation.
                    if (s.hasNumerator())
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_MUL, pStr, s.numerator);
                    else if (s.hasDenominator()) doOperation(out pStr, MCExprSymbolicOp.MCOP_DIV, pStr, s.denominator);
                    else
                        throw new Exception("Fehler in ExpressionPlausibility: In der SumDetailOperand-reAssemble()-Methode ist ein Element mit weder Zähler noch Nenner zur Bearbeitung aufgetreten!");
                    }
                // The result is whatever text doOperation produced for the last step of the chain.
                return pStr;
                }
            /// <summary>Rekonstruiert die Summe einer Liste von SumDetailOperanden zu einem String</summary>
            public static string reAssemble(List<MCPlbSumDetailOperand> sumList)
                {
                // The sum is seeded with "0", so an empty sumList returns "0". Each element is
                // reassembled into its own product string and added. Example: two elements with
                // lists [("a","")] and [("","b")] chain as (0 + 1·a) + 1/b.
                string pStr = Const_0;
                foreach (MCPlbSumDetailOperand s in sumList)
                    {
                    // An element whose list is null throws here, which aborts the whole sum rather
                    // than skipping that element.
                    string pStr2 = s.reAssemble();
                    doOperation(out pStr, MCExprSymbolicOp.MCOP_PLUS, pStr, pStr2);
                    }
                return pStr;
                }
            /// <summary>Liefert den SumOperanden-Typ des Objektes zurück</summary> 
            public override MCPlbSumOperandType getSumOpType()
                { return MCPlbSumOperandType.DETAIL; }
            } // MCClass: MCPlbSumDetailOperand


        /// <summary>
        /// Symbolklasse zur Überprüfung der Plausibilität von Matheausdrücken.
        /// Zurückgegeben wird der Matheausdruck in einer möglichst interpretierbaren Form.
        /// </summary> 
        public class MCPlbResult
            {
            /// <summary>Ergebnisstring</summary> 
            public string str;
            /// <summary>Zeigt an, ob der Term negativ ist</summary> 
            public bool negative;

            /// <summary>Standardkonstruktor</summary> 
            public MCPlbResult() { str = string.Empty; negative = false; }
            /// <summary>Standardkonstruktor</summary> 
            /// <param name="s">enthält den Formelstring</param>
            /// <param name="neg">neagtierter Term</param>
            public MCPlbResult(string s, bool neg) { str = s; negative = neg; }

            /// <summary>Gibt eine vollständige Kopie des Terms zurück</summary> 
            public virtual MCPlbResult getCopy()
                { MCPlbResult cp = new MCPlbResult(); copyTo(cp); return cp; }
            /// <summary>Kopiert den Inhalt in ein MC-TermStringObjekt</summary>
            /// <param name="cp">enthält das Zielobjekt</param>
            public void copyTo(MCPlbResult cp)
                { cp.str = str; cp.negative = negative; }
            /// <summary>Liefert true, wenn der Parameterstring nicht leer ist</summary>
            public bool isSet()
                { return str.Length > 0; }
            } // MCClass: MCPlbResult



        /// <summary>
        /// Symbolklasse zur Überprüfung der Plausibilität von Matheausdrücken.
        /// Zurückgegeben wird der Matheausdruck in einer möglichst interpretierbaren Form.
        /// </summary> 
        public partial class MCPlbProduct : MCPlbResult
            {
            /// <summary>Liste der Einzelmultiplikanden</summary> 
            public List<MCPlbSumExpOperand> mulList;
            /// <summary>Liste der Einzel-Trigonometrieelemente</summary> 
            public List<MCTrgElement> trgElementList;
            /// <summary>Objektreferenz des Berechners für rekursive Methodenaufrufe</summary> 
            protected MCExpressionPlausibility T;

            /// <summary>Standardkonstruktor</summary> 
            public MCPlbProduct() { mulList = null; trgElementList = null; T = null; }
            /// <summary>Kopierkonstruktor</summary> 
            /// <param name="orgProd">Produktobjekt</param>
            public MCPlbProduct(MCPlbProduct orgProd)
                { orgProd.copyTo(this); }

            /// <summary>Standardkonstruktor</summary> 
            /// <param name="mcTEP">Objektinitialistion für berechner-Zugriff in rekursiven Methoden als Referenz</param>
            /// <param name="inResult">Initialisierostring für Produkt</param>
            public MCPlbProduct(MCExpressionPlausibility mcTEP, MCPlbResult inResult) : base(inResult.str, inResult.negative)
                {
                // The calculator reference is kept for the callbacks in separateForSumExp,
                // separateForTrig and rearrange (isSinglePowerFunction, getTermTypeData,
                // isEqualMathExpression, checkPlausibility).
                T = mcTEP;
                // Only this constructor creates both lists; the parameterless constructor leaves
                // them null. The separate, switchBack and rearrange methods iterate the lists, so
                // they need an object built here or copied from one.
                mulList = new List<MCPlbSumExpOperand>();
                trgElementList = new List<MCTrgElement>();
                }

            /// <summary>Gibt eine vollständige Kopie des Produktes zurück</summary> 
            public override MCPlbResult getCopy()
                { MCPlbProduct cp = new MCPlbProduct(); copyTo(cp); return cp; }
            /// <summary>Kopiert den Inhalt in ein MC-ProduktStringObjekt</summary>
            /// <param name="cp">enthält das Zielobjekt</param>
            public void copyTo(MCPlbProduct cp)
                {
                // Copies str and negative first, then the rest. T is assigned as a reference, so
                // all copies call back into the same calculator.
                base.copyTo(cp);
                cp.T = T;
                // A null list is preserved as null, so a copy of a parameterless product stays in
                // the same uninitialised state as its source.
                if (mulList != null)
                    {
                    cp.mulList = new List<MCPlbSumExpOperand>();
                    // getCopy is virtual and each entry is an MCPlbSumExpOperand, so the cast
                    // matches the object returned by its override.
                    foreach (MCPlbSumExpOperand s in mulList)
                        cp.mulList.Add((MCPlbSumExpOperand)s.getCopy());
                    }
                else cp.mulList = null;
                if (trgElementList != null)
                    {
                    cp.trgElementList = new List<MCTrgElement>();
                    // MCTrgElement.getCopy copies fct as a reference and the arg and exponent
                    // strings, so the function symbol object is shared between copies.
                    foreach (MCTrgElement s in trgElementList)
                        cp.trgElementList.Add(s.getCopy());
                    }
                else cp.trgElementList = null;
                }
        
            /// <summary>Zerlegung eines Produktes für die Verwendung bei Func.Produkten</summary>
            public void separateForSumExp()
                {
                string sTmp = string.Empty;
                // The high-precision display format from the main options is used wherever a
                // numeric exponent is turned back into a string below.
                MCOptions mcO = MCOptions.getMainOptionElement();
                // Results go into a new list that replaces mulList only at the end, so reading
                // mulList in the loop is not disturbed by the entries being produced.
                List<MCPlbSumExpOperand> nMulList = new List<MCPlbSumExpOperand>();
                // Each factor is split into base and exponent. A symbolic exponent passes through
                // unchanged. With a numeric exponent, a PRODUCT or FRACTION base is distributed:
                // every inner factor is raised by the outer number, and the outer side (numerator
                // or denominator) becomes the sign of that number. Any other base passes through
                // unchanged.
                for (int l = 0; l < mulList.Count; l++)
                    {
                    MCPlbSumOperand s = mulList[l];
                    // Remembers whether the factor sits in the denominator; this becomes the sign
                    // of the numeric exponent, so a denominator factor with exponent 2 is handled
                    // like exponent -2.
                    bool invFlag = s.hasDenominator();
                    string sFct;
                    string sExp;
                    // ergibt kein produkt dann negativ wegfiltern und evtl. negierten Term weiterverwenden
                    T.isSinglePowerFunction(s.getOperand(), out sFct, out sExp, true);
                    double doubl;
                    MCPlausibilityTerm term;
                    // An exponent that is not a single number cannot be distributed, so the factor
                    // is kept whole on its original side with that exponent string.
                    if (!isSingleNumber(sExp, out doubl))
                        {
                        MCPlbSumExpOperand nPlbExpOperand = new MCPlbSumExpOperand();
                        if (s.hasNumerator())
                            nPlbExpOperand.numerator = sFct;
                        else
                            nPlbExpOperand.denominator = sFct;
                        nPlbExpOperand.exponent = sExp;
                        nMulList.Add(nPlbExpOperand);
                        }
                    else
                        {
                        // Folds the side into the sign. For a denominator factor with exponent 2,
                        // doubl becomes -2, so every later placement depends only on the sign of a
                        // product of exponents.
                        if (invFlag)
                            doubl = -doubl;
                        // The calculator classifies the base; only PRODUCT and FRACTION bases are
                        // opened up.
                        term = T.getTermTypeData(sFct);
                        MCPlausibilityTermType t_Type = term.getTermType();
                        if (t_Type == MCPlausibilityTermType.PRODUCT || t_Type == MCPlausibilityTermType.FRACTION)
                            {
                            // Both term types expose a productOrFractionList. This first pass
                            // takes only its numerator entries; a FRACTION's denominators follow
                            // in the second pass.
                            List<MCPlbSumOperand> sumPOFList = (t_Type == MCPlausibilityTermType.PRODUCT) ?
                                                            ((MCPlausibilityTermProduct)term).productOrFractionList :
                                                            ((MCPlausibilityTermFraction)term).productOrFractionList;
                            foreach (MCPlbSumOperand m in sumPOFList)
                                {
                                if (m.hasDenominator())
                                    continue;
                                string mStr;
                                // A leading minus on an inner factor is stripped and toggled into
                                // term.negative. The sign is then resolved once after both passes
                                // instead of being raised to the exponent inside each factor.
                                if (m.numerator[0] == '-')
                                    {
                                    mStr = m.numerator.Substring(1);
                                    term.negative = !term.negative;
                                    }
                                else mStr = m.numerator;
                                // A bare "1" contributes nothing under any exponent and is
                                // dropped.
                                if (string.Compare(mStr, Const_1) != 0)
                                    {
                                    string tFct;
                                    string tExp;
                                    // The inner factor may carry its own power, which is then
                                    // combined with the outer exponent.
                                    T.isSinglePowerFunction(mStr, out tFct, out tExp, true);
                                    double tDouble;
                                    // When both exponents are numbers, their product is passed
                                    // through alterGanzzahlWithTolerance with
                                    // Const_deltaPrecisionOfTrigResult before its sign and value
                                    // are used. Example: inner exponent 2 and outer doubl -3 give
                                    // -6, so the base goes to the denominator with exponent "6".
                                    if (isSingleNumber(tExp, out tDouble))
                                        {
                                        MCScalar mcS = new MCScalar(tDouble * doubl);
                                        mcS.alterGanzzahlWithTolerance(Const_deltaPrecisionOfTrigResult);
                                        Double sdbl = mcS.d_value;
                                        MCPlbSumExpOperand sumPlbExpOperand = new MCPlbSumExpOperand();
                                        // The sign of the combined exponent picks the side, and
                                        // only the absolute value is stored as the exponent
                                        // string.
                                        if (sdbl < 0)
                                            sumPlbExpOperand.denominator = tFct;
                                        else if (sdbl > 0)
                                            sumPlbExpOperand.numerator = tFct;
                                        else
                                            continue; // Exponent Null, Wert keinen Sinn
                                        sumPlbExpOperand.exponent = getValueString(Math.Abs(sdbl), mcO.getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                                        nMulList.Add(sumPlbExpOperand);
                                        }
                                    else
                                        {
                                        // When the inner exponent is symbolic, the side comes from
                                        // the sign of the outer number alone. The exponent becomes
                                        // |doubl| times tExp through doOperation: an outer -2 with
                                        // inner k gives a denominator entry with exponent 2·k.
                                        MCPlbSumExpOperand sumPlbExpOperand = new MCPlbSumExpOperand();
                                        if (doubl < 0)
                                            sumPlbExpOperand.denominator = tFct;
                                        else if (doubl > 0)
                                            sumPlbExpOperand.numerator = tFct;
                                        else
                                            continue; // Exponent Null, Wert keinen Sinn
                                        doOperation(out sumPlbExpOperand.exponent, MCExprSymbolicOp.MCOP_MUL,
                                                    getValueString(Math.Abs(doubl), mcO.getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH)), tExp);
                                        nMulList.Add(sumPlbExpOperand);
                                        }
                                    }
                                }
                            // Second pass for the denominator entries of a FRACTION. Placement is
                            // mirrored: a positive combined exponent keeps the factor in the
                            // denominator, and a negative one moves it to the numerator.
                            if (t_Type == MCPlausibilityTermType.FRACTION)
                                foreach (MCPlbSumOperand mO in ((MCPlausibilityTermFraction)term).productOrFractionList)
                                    {
                                    if (mO.hasNumerator())
                                        continue;
                                    string mStr;
                                    // Same sign handling as in the numerator pass: the minus is
                                    // stripped and toggled into term.negative.
                                    if (mO.denominator[0] == '-')
                                        {
                                        mStr = mO.denominator.Substring(1);
                                        term.negative = !term.negative;
                                        }
                                    else mStr = mO.denominator;
                                    if (string.Compare(mStr, Const_1) != 0)
                                        {
                                        string tFct;
                                        string tExp;
                                        T.isSinglePowerFunction(mStr, out tFct, out tExp, true);
                                        double tDouble;
                                        if (isSingleNumber(tExp, out tDouble))
                                            {
                                            // Example: a denominator factor y^3 under outer doubl
                                            // 2 gives 6, so y stays in the denominator with
                                            // exponent "6". Under outer -2 the result is -6, and y
                                            // moves to the numerator with exponent "6".
                                            MCScalar mcS = new MCScalar(tDouble * doubl);
                                            mcS.alterGanzzahlWithTolerance(Const_deltaPrecisionOfTrigResult);
                                            Double sdbl = mcS.d_value;
                                            MCPlbSumExpOperand nMulOperand = new MCPlbSumExpOperand();
                                            if (sdbl > 0)
                                                nMulOperand.denominator = tFct;
                                            else if (sdbl < 0)
                                                nMulOperand.numerator = tFct;
                                            else
                                                continue; // Exponent Null, Wert keinen Sinn
                                            nMulOperand.exponent = getValueString(Math.Abs(sdbl), mcO.getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                                            nMulList.Add(nMulOperand);
                                            }
                                        else
                                            {
                                            // When the inner exponent is symbolic, the side again
                                            // follows only the sign of doubl, mirrored relative to
                                            // the numerator pass. The exponent string is
                                            // |doubl|·tExp.
                                            MCPlbSumExpOperand nMulOperand = new MCPlbSumExpOperand();
                                            if (doubl > 0)
                                                nMulOperand.denominator = tFct;
                                            else if (doubl < 0)
                                                nMulOperand.numerator = tFct;
                                            else
                                                continue; // Exponent Null, Wert keinen Sinn
                                            doOperation(out nMulOperand.exponent, MCExprSymbolicOp.MCOP_MUL,
                                                                getValueString(Math.Abs(doubl), mcO.getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH)), tExp);
                                            nMulList.Add(nMulOperand);
                                            }
                                        }
                                    }
                            // Resolves the collected sign of the base. If isGanzZahl holds for
                            // doubl/2, the sign disappears. Otherwise, if it holds for doubl, the
                            // product's own negative flag flips. Otherwise an explicit factor -1
                            // is added with the original sExp, which does not include the
                            // denominator sign. Example: (-a·b)^4 drops the sign, (-a·b)^3 flips
                            // negative, and (-a·b)^0.5 adds ("-1", "0.5").
                            if (term.negative)
                                if (!isGanzZahl(doubl / 2))
                                    {
                                    if (isGanzZahl(doubl))
                                        negative = !negative;
                                    else
                                        {
                                        MCPlbSumExpOperand nMulOperand = new MCPlbSumExpOperand();
                                        nMulOperand.numerator = "-1";
                                        nMulOperand.exponent = sExp;
                                        nMulList.Add(nMulOperand);
                                        }
                                    }
                            }

                        else
                            {
                            // A numeric exponent on a base that is neither a product nor a
                            // fraction keeps the factor on its original side, stored as base plus
                            // exponent string.
                            MCPlbSumExpOperand nMulOperand = new MCPlbSumExpOperand();
                            if (s.hasNumerator())
                                nMulOperand.numerator = sFct;
                            else
                                nMulOperand.denominator = sFct;
                            nMulOperand.exponent = sExp;
                            nMulList.Add(nMulOperand);
                            }
                        }
                    }
                // If every factor vanished (for example through zero exponents, bare "1"s or signs
                // only), a single numerator "1" keeps the product non-empty for later reassembly.
                // An empty input list stays empty.
                if (nMulList.Count == 0 && mulList.Count != 0) // nur '-'  in mul
                    {
                    MCPlbSumExpOperand nmulOp = new MCPlbSumExpOperand();
                    nmulOp.numerator = Const_1;
                    nMulList.Add(nmulOp);
                    }
                // mulList is replaced, not edited, so copies made earlier keep their old entries.
                mulList = nMulList;
                }

             /// <summary>Zerlegung eines Produktes für die Verwendung bei Trig-Produkten</summary>
           public void separateForTrig()
                {
                // Same high-precision format is used for numeric exponents written back below.
                MCOptions mcO = MCOptions.getMainOptionElement();
                // Walks the factors and asks each base for trig products. For a match, the base's
                // trig elements are raised by the factor's exponent and appended to
                // trgElementList. Any non-trig rest of the base replaces the factor at the same
                // position; if no rest exists, the factor is removed.
                for (int l = 0; l < mulList.Count; l++)
                    {
                    MCPlbSumExpOperand plbSumExp = mulList[l];
                    // getOperand returns the denominator when it is set, otherwise the numerator,
                    // so sFct is the base on whichever side the factor sits.
                    string sFct = plbSumExp.getOperand();
                    string sExp = plbSumExp.exponent;
                    // A denominator factor is expressed as a negated exponent through a preceding
                    // minus, so trig elements taken from it carry negated powers.
                    if (plbSumExp.hasDenominator())
                        doOperation(out sExp, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, sExp, null);
                    MCPlausibilityTerm plbT = T.getTermTypeData(sFct);
                    MCPlbProduct os;
                    // searchForTrigProducts reports whether the base yields trig elements and
                    // hands back their data in os; without a match the factor is left untouched.
                    if (plbT.searchForTrigProducts(out os))
                        {
                        // The base's sign is combined with this product's sign by XOR, so a
                        // negative base flips it once.
                        negative = negative ^ plbT.negative;
                        foreach (MCTrgElement trgE in os.trgElementList)
                            {
                            // Elements from os are raised in place by powerBy and added as the
                            // same objects, not copies.
                            trgE.powerBy(sExp);
                            trgElementList.Add(trgE);
                            }
                        // Leftover factors of the base are chained back into one string nStr,
                        // starting from "1": numerators multiply and denominators divide.
                        if (os.mulList != null && os.mulList.Count > 0)
                            {
                            string nStr = Const_1;
                            for (int i = 0; i < os.mulList.Count; i++)
                                doOperation(out nStr, os.mulList[i].hasDenominator()?MCExprSymbolicOp.MCOP_DIV:MCExprSymbolicOp.MCOP_MUL, nStr, os.mulList[i].getOperand());
                            MCPlbSumExpOperand nMulExp = new MCPlbSumExpOperand();
                            double doubl;
                            // With a numeric exponent, the rest goes to the side given by the sign
                            // and keeps the absolute value. If sExp reads as -2 (a denominator
                            // factor with exponent 2), nStr goes to the denominator with exponent
                            // "2".
                            if (isSingleNumber(sExp, out doubl))
                                {
                                if (doubl < 0)
                                    nMulExp.denominator = nStr;
                                else
                                    nMulExp.numerator = nStr;
                                nMulExp.exponent = getValueString(Math.Abs(doubl), mcO.getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                                }
                            else
                                {
                                // With a symbolic exponent, the original side and the original
                                // exponent string are kept. That is why plbSumExp.exponent is used
                                // here rather than the minus-prefixed sExp.
                                if (plbSumExp.hasDenominator())
                                    nMulExp.denominator = nStr;
                                else
                                    nMulExp.numerator = nStr;
                                nMulExp.exponent = plbSumExp.exponent;
                                }
                            // Replacing at index l keeps the factor's position. In the no-rest
                            // case, the removal decrements l so the element shifted into slot l is
                            // not skipped.
                            mulList.RemoveAt(l);
                            mulList.Insert(l, nMulExp);
                            }
                        else
                            mulList.RemoveAt(l--);
                        }
                    }
                }

#region Hilfsfunktionen

            /// <summary>Schaltet Trig-Argumente wieder aus. Zuvor sind sie gemäß dem anderen Argumenten noch anzupassen</summary>
            public void switchBackTrigElements()
                {
                // Each trig element is turned back into an exponent operand by reAssemble and
                // appended to mulList. The list is cleared afterwards, so a second call adds
                // nothing.
                foreach (MCTrgElement o in trgElementList)
                    {
                    MCPlbSumExpOperand op = o.reAssemble();
                    mulList.Add(op);
                    }
                trgElementList.Clear();
                }

            /// <summary>Überprüft Argumentengleichheit für Zähler und Nenner der Zerlegten mulOperandenliste</summary>
            public MCPlbSumOperand rearrange() // Statt Konstruktor, weil dann das Objekt veraendert wird!
                {
                // Groups all factors whose exponents are mathematically equal, multiplies their
                // bases per side and raises each group once. Trig elements are then appended,
                // giving the numerator pStr and denominator qStr. As a side effect, str is set to
                // pStr/qStr.
                MCPlbSumOperand rObj = new MCPlbSumOperand();
                string pStr = Const_1;
                string qStr = Const_1;
                // Marks factors already placed in a group, so each factor is counted exactly once
                // even though the inner loop rescans the rest of the list.
                bool[] usageArray = new bool[mulList.Count];
                for (int i = 0; i < usageArray.Length; i++)
                    usageArray[i] = false;
                for (int i = 0; i < mulList.Count; i++)
                    {
                    MCPlbSumExpOperand cSExpO = mulList[i];
                    if (usageArray[i]) continue;
                    string pStrIn = Const_1;
                    string qStrIn = Const_1;
                    // The inner loop starts at i, so the current factor joins its own group first;
                    // equality is tested by T.isEqualMathExpression on the exponent strings.
                    // Example: a^2, 1/b^2, c^3 give group 2 with pStrIn 1·a and qStrIn 1·b, then
                    // group 3 with c.
                    for (int k = i; k < mulList.Count; k++)
                        {
                        if (usageArray[k])
                            continue;
                        if (T.isEqualMathExpression(mulList[k].exponent, cSExpO.exponent))
                            {
                            usageArray[k] = true;
                            if (mulList[k].hasNumerator())
                                doOperation(out pStrIn, MCExprSymbolicOp.MCOP_MUL, pStrIn, mulList[k].numerator);
                            else
                                doOperation(out qStrIn, MCExprSymbolicOp.MCOP_MUL, qStrIn, mulList[k].denominator);
                            }
                        }
                    // A side that got no member stays exactly "1" and is skipped, so no 1^e factor
                    // is produced.
                    if (string.Compare(pStrIn, Const_1) != 0)
                        {
                        // The group's exponent is run through checkPlausibility, then the power
                        // string is built with the Const_deltaPrecisionOfTrigResult tolerance.
                        string s = getPowerFunctionString(pStrIn, T.checkPlausibility(cSExpO.exponent), Const_deltaPrecisionOfTrigResult);
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_MUL, pStr, s);
                        }
                    if (string.Compare(qStrIn, Const_1) != 0)
                        {
                        string s = getPowerFunctionString(qStrIn, T.checkPlausibility(cSExpO.exponent), Const_deltaPrecisionOfTrigResult);
                        doOperation(out qStr, MCExprSymbolicOp.MCOP_MUL, qStr, s);
                        }
                    }
                // Trig elements are not grouped; each becomes its own power factor on the side
                // that MCTrgElement.reAssemble chooses.
                foreach (MCTrgElement trgElem in trgElementList)
                    {
                    string tStr;
                    MCPlbSumExpOperand cSExpO = trgElem.reAssemble();
                    if (cSExpO.hasNumerator())
                        {
                        tStr = getPowerFunctionString(cSExpO.numerator, T.checkPlausibility(cSExpO.exponent), Const_deltaPrecisionOfTrigResult);
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_MUL, pStr, tStr);
                        }
                    else 
                        {
                        tStr = getPowerFunctionString(cSExpO.denominator, T.checkPlausibility(cSExpO.exponent), Const_deltaPrecisionOfTrigResult);
                        doOperation(out qStr, MCExprSymbolicOp.MCOP_MUL, qStr, tStr);
                        }
                    }
                rObj.numerator = pStr;
                rObj.denominator = qStr;

                // str is overwritten with the quotient, so after this call the product's string
                // shows the grouped form. rObj keeps the two sides apart for the caller.
                doOperation(out str, MCExprSymbolicOp.MCOP_DIV, rObj.numerator, rObj.denominator);
                return rObj;
                }
#endregion
            } // MCClass: MCPlbProduct

        /// <summary>
        /// Klasse zur Plausibilitätserkennung und Anwendung auf einzelne Trigonometrische Termelemente
        /// </summary> 
        public class MCTrgElement
            {
            /// <summary>Funktonsobjektpointer des TrigElementes</summary> 
            public MCPlbSymTab fct;
            /// <summary>Argument des TrigElementes</summary> 
            public string arg;
            /// <summary>Hochzahl depTrigElementes für Produkt- oder Quotientenverwendung</summary> 
            public string exponent;

            /// <summary>Standardkonstruktor</summary> 
            public MCTrgElement() { fct = null; arg = string.Empty; exponent = string.Empty; }
            /// <summary>Standardkonstruktor</summary> 
            /// <param name="f">hier Funktionsobjektpointer</param>
            /// <param name="a">hier FunktionsargumentString</param>
            /// <param name="e">hier Exponenten</param>
            public MCTrgElement(MCPlbSymTab f, string a, string e) { fct = f; arg = a; exponent = e; }

            /// <summary>Kopierkonstruktor</summary> 
            public MCTrgElement(MCTrgElement element)
                { element.copyTo(this); }
            /// <summary>Gibt eine vollständige Kopie des TrigElementes zurück</summary> 
            public MCTrgElement getCopy()
                { MCTrgElement cp = new MCTrgElement(); copyTo(cp); return cp; }
            /// <summary>Kopiert den Inhalt in ein MC-TrgElement-Objekt</summary>
            /// <param name="cp">enthält das Zielobjekt</param>
            public void copyTo(MCTrgElement cp)
                { cp.fct = fct; cp.arg = arg; cp.exponent = exponent; }

            /// <summary>Potenzierung ohne Potenzfunktion mit einem exponentialen Symbol</summary>
            /// <param name="power">enthält den Exponent des TrigElementes</param>
            public void powerBy(string power)
                { doOperation(out exponent, MCExprSymbolicOp.MCOP_MUL, exponent, power); }
      
            /// <summary>Rekonstruiert ein TrigElement für die ÜbergabeRauswurfvon sin(x)*cos(x) auf ein einziges Ergebnis</summary>
            /// <returns>Sumexpoperand aus TrigElementedaten zusammengesetzt</returns>
            public MCPlbSumExpOperand reAssemble()
                {
                // Turns the element back into one exponent operand. fct must be set, because its
                // name is read; the parameterless constructor leaves it null.
                MCPlbSumExpOperand cSExpOp = new MCPlbSumExpOperand();
                // The function is written as name(arg). Example: name f and arg a give "f(a)".
                string shortStr = fct.name + "(" + arg + ")";
                double exp;
                // A numeric exponent decides the side by its sign and keeps the absolute value.
                // Exponent "-2" gives a denominator f(a) with exponent "2", and exponent 0 counts
                // as the numerator.
                if (isSingleNumber(exponent, out exp))
                    {
                    if (exp >= 0)
                        cSExpOp.numerator = shortStr;
                    else
                        cSExpOp.denominator = shortStr;
                    cSExpOp.exponent = getValueString(Math.Abs(exp), null);
                    }
                else
                    {
                    // A symbolic exponent has no sign to test, so the element stays in the
                    // numerator with its exponent string unchanged.
                    cSExpOp.numerator = shortStr;
                    cSExpOp.exponent = exponent;
                    }
                return cSExpOp;
                }
            /// <summary>Testet ob TrigElement quadratisch oder höher ist</summary>
            public bool isAtLeastSquared()
                {
                double exp;
                // Only exponents read as a single number, passing isGanzZahl and at least 2,
                // qualify. An exponent of 3 passes; 1, 2.5 or a symbolic exponent do not.
                if (isSingleNumber(exponent, out exp) && isGanzZahl(exp) && exp >= 2)
                    return true;
                else
                    return false;
                }
            /// <summary>Prüft, ob das Argument mit dem des Vergleichselementes übereinstimmt</summary>
            /// <param name="right">enthält das zu vergleichende Argument</param>
            public bool hasSameArgAs(MCExpressionPlausibility mcEP, MCTrgElement right)
                { return mcEP.isEqualMathExpression(arg, right.arg); }
            /// <summary>kürzt auch das Vorzeichen raus, sodass cos(x)^2 unabhängig vom Kommaanteil ist</summary>
            public bool hasSameOrNegArgAs(MCExpressionPlausibility mcEP, MCTrgElement right, out bool neg)
                { return mcEP.isEqualOrNegativeMathExpression(arg, right.arg, out neg); }
            } // MCClass: MCTrgElement
        } // MCClass: MCExpressionPlausibility

    /// <summary>
    /// weitere Teilklasse mit nested MCTermPlausibilityMatrixElement für systematische Erweiterungen
    /// </summary> 
    public partial class MCExpressionPlausibility
        {
        /// <summary>
        /// Klasse mit nested klassen von Termmentypen
        /// </summary>  
        public partial class MCPlausibilityTermMatrixElement : MCPlausibilityTerm
            {
            /// <summary>
            /// Rebuilds an indexed access as expr[i] or expr[i,j] with plausibility-checked index
            /// strings. Indices that pass isSingleNumber and isGanzZahl are stored in row and
            /// column, with column 1 for a single index. The branch taken depends on whether a
            /// symbol table entry exists and on its kind.
            /// </summary>
            public override MCPlbResult makePlausible()
                {
                // Without a symbol table entry, the indexed part is the expression matStr. It is
                // wrapped in parentheses so the brackets apply to the whole expression.
                if (mcPlbSymTab == null)
                    {
                    String arg1Str, arg2Str, bracketsStr;
                    int argsCount;
                    // Splits the bracket content of argStr. argsCount 0 is handled as a single
                    // index in arg1Str; any other value uses both arg1Str and arg2Str.
                    getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, matStr, argStr, out arg1Str, out argsCount, out arg2Str);
                    if (argsCount == 0)
                        {
                        arg1Str = T.checkPlausibility(arg1Str);
                        double doubl;
                        // Only numeric indices that pass isGanzZahl set row and column. Symbolic
                        // indices leave them unchanged but still appear in bracketsStr.
                        if (isSingleNumber(arg1Str, out doubl) && isGanzZahl(doubl))
                            { // Vektor-Berechnung
                            row = (int)doubl;
                            column = 1;
                            }
                        bracketsStr = "[" + arg1Str + "]";
                        }
                    else
                        {
                        arg1Str = T.checkPlausibility(arg1Str);
                        arg2Str = T.checkPlausibility(arg2Str);
                        double doubl1, doubl2;
                        if (isSingleNumber(arg1Str, out doubl1) && isGanzZahl(doubl1) && isSingleNumber(arg2Str, out doubl2) && isGanzZahl(doubl2))
                            { // Matrix-Berechn
                            row = (int)doubl1;
                            column = (int)doubl2;
                            }
                        bracketsStr = "[" + arg1Str + "," + arg2Str + "]";
                        }
                    // The expression form, e.g. matStr "A+B" with index 2 gives "(A+B)[2]",
                    // carries the term's own negative flag.
                    String pStr = "(" + matStr + ")" + bracketsStr;
                    return new MCPlbResult(pStr, negative);
                    }
                else if (mcPlbSymTab != null)
                    switch (mcPlbSymTab.plbId)
                        {
                        // Known matrix: numeric indices are range-checked against the mcMat
                        // dimensions and the addressed element is passed to checkPlausibility.
                        // Symbolic indices lead to a check of the whole matrix instead.
                        case MCPlbSymTab.MCPlbExprId.MCMatrix:
                            {
                            String arg1Str, arg2Str, bracketsStr;
                            int argsCount;
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcPlbSymTab.name, argStr, out arg1Str, out argsCount, out arg2Str);
                            if (argsCount == 0)
                                {
                                arg1Str = T.checkPlausibility(arg1Str);
                                double doubl;
                                if (isSingleNumber(arg1Str, out doubl) && isGanzZahl(doubl))
                                    { // Vektor-Berechnung
                                    row = (int)doubl;
                                    column = 1;
                                    // Indices are 1-based: row below 1 or above rows throws, and
                                    // the element is read from m at [row-1, column-1]. Example:
                                    // v[3] on a 2-row vector throws with the out-of-range message.
                                    if (row < 1 || row > mcPlbSymTab.mcMat.rows || column < 1 || column > mcPlbSymTab.mcMat.columns)
                                        {
                                        throw new Exception("Fehler in der Bestimmung des Vektorelements von " + mcPlbSymTab.name +
                                                                    " !\r\nMatrixelement [" + row.ToString() + " , " + column.ToString()
                                                                    + "] bzw. Vektorelement [" + row.ToString() + "] existiert nicht! (out of Range!)");
                                        }
                                    else T.checkPlausibility(mcPlbSymTab.mcMat.m[row - 1, column - 1].getStringValue(MCPrecision.HIGH));
                                    }
                                else T.checkPlausibility(mcPlbSymTab.mcMat);
                                bracketsStr = "[" + arg1Str + "]";
                                }
                            else
                                {
                                // Both indices are checked before the numeric test, so the
                                // brackets always show the checked strings.
                                arg1Str = T.checkPlausibility(arg1Str);
                                arg2Str = T.checkPlausibility(arg2Str);
                                double doubl1, doubl2;
                                if (isSingleNumber(arg1Str, out doubl1) && isGanzZahl(doubl1) && isSingleNumber(arg2Str, out doubl2) && isGanzZahl(doubl2))
                                    { // Matrix-Element-Berechnung
                                    row = (int)doubl1;
                                    column = (int)doubl2;
                                    // Same 1-based range test for two indices. Example: M[2,3] on
                                    // a 2×2 matrix fails on column 3 > columns 2.
                                    if (row < 1 || row > mcPlbSymTab.mcMat.rows || column < 1 || column > mcPlbSymTab.mcMat.columns)
                                        {
                                        throw new Exception("Fehler in der Bestimmung des Matrixelements von " + mcPlbSymTab.name +
                                                                    " !\r\nElement [" + row.ToString() + " , " + column.ToString()
                                                                    + "] existiert nicht! (out of Range!)");
                                        }
                                    else T.checkPlausibility(mcPlbSymTab.mcMat.m[row - 1, column - 1].getStringValue(MCPrecision.HIGH));
                                    }
                                else T.checkPlausibility(mcPlbSymTab.mcMat);
                                bracketsStr = "[" + arg1Str + "," + arg2Str + "]";
                                }
                            // The result uses the plain symbol name without parentheses, unlike
                            // the expression branch.
                            return new MCPlbResult(mcPlbSymTab.name + bracketsStr, negative);
                            }
                        // User function with an index: the name itself is passed through
                        // checkPlausibility before the brackets are appended. Indices are not
                        // range-checked in this branch.
                        case MCPlbSymTab.MCPlbExprId.MCFctUser:
                            {
                            String arg1Str, arg2Str, bracketsStr;
                            int argsCount;
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcPlbSymTab.name, argStr, out arg1Str, out argsCount, out arg2Str);
                            if (argsCount == 0)
                                {
                                arg1Str = T.checkPlausibility(arg1Str);
                                double doubl;
                                if (isSingleNumber(arg1Str, out doubl) && isGanzZahl(doubl))
                                    { // Vektor-Berechnung
                                    row = (int)doubl;
                                    column = 1;
                                    }
                                bracketsStr = "[" + arg1Str + "]";
                                }
                            else
                                {
                                arg1Str = T.checkPlausibility(arg1Str);
                                arg2Str = T.checkPlausibility(arg2Str);
                                double doubl1, doubl2;
                                if (isSingleNumber(arg1Str, out doubl1) && isGanzZahl(doubl1) && isSingleNumber(arg2Str, out doubl2) && isGanzZahl(doubl2))
                                    { // Matrix-Berechn
                                    row = (int)doubl1;
                                    column = (int)doubl2;
                                    }
                                bracketsStr = "[" + arg1Str + "," + arg2Str + "]";
                                }
                            return new MCPlbResult(T.checkPlausibility(mcPlbSymTab.name) + bracketsStr, negative);
                            }
                        // For MCFct1, MCFct2 and MCFct3, argStr starts with a round-bracket
                        // argument list followed by the index brackets.
                        case MCPlbSymTab.MCPlbExprId.MCFct1:
                        case MCPlbSymTab.MCPlbExprId.MCFct2:
                        case MCPlbSymTab.MCPlbExprId.MCFct3:
                            {
                            string fct1ArgStr;
                            int nRBraArgs;
                            // determineInnerRoundBrackets2 returns null when it finds no closed
                            // round brackets. That aborts with the function name and argStr passed
                            // through limitedOnEPSL with 64.
                            if ((fct1ArgStr = determineInnerRoundBrackets2(argStr, out nRBraArgs)) == null)
                                throw new Exception("Keine geschlossenen Klammern im Parameter von [" + mcPlbSymTab.name + "] erkannt!:\r\n" + limitedOnEPSL(argStr, 64));
                            String arg1Str, arg2Str, bracketsStr;
                            int argsCount;
                            // The index part starts after the inner argument text plus 2·nRBraArgs
                            // bracket characters. Example: inner "x" with nRBraArgs 1 skips "(x)",
                            // 3 characters.
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, mcPlbSymTab.name, argStr.Substring(fct1ArgStr.Length + 2 * nRBraArgs), out arg1Str, out argsCount, out arg2Str);
                            if (argsCount == 0)
                                {
                                arg1Str = T.checkPlausibility(arg1Str);
                                double doubl;
                                if (isSingleNumber(arg1Str, out doubl) && isGanzZahl(doubl))
                                    { // Vektor-Berechnung
                                    row = (int)doubl;
                                    column = 1;
                                    }
                                bracketsStr = "[" + arg1Str + "]";
                                }
                            else
                                {
                                arg1Str = T.checkPlausibility(arg1Str);
                                arg2Str = T.checkPlausibility(arg2Str);
                                double doubl1, doubl2;
                                if (isSingleNumber(arg1Str, out doubl1) && isGanzZahl(doubl1) && isSingleNumber(arg2Str, out doubl2) && isGanzZahl(doubl2))
                                    { // Matrix-Berechn
                                    row = (int)doubl1;
                                    column = (int)doubl2;
                                    }
                                bracketsStr = "[" + arg1Str + "," + arg2Str + "]";
                                }
                            // The whole call name(args) is checked as one expression, then the
                            // index brackets are appended.
                            return new MCPlbResult(T.checkPlausibility(mcPlbSymTab.name + "(" + fct1ArgStr + ")") + bracketsStr, negative);
                            }
                        }
                // Reached only for symbol ids not handled by the switch; the caller then receives
                // null.
                return null;
                }
            /// <summary>Ausführung Typ feststellen</summary>
            public override MCPlausibilityTermType getTermType()
                { return MCPlausibilityTermType.MATRIX_ELEMENT; }
            } // MCClass MCPlausibilityTermMatrixElement

        /// <summary>
        /// Klasse mit nested klassen von Termmentypen
        /// </summary>  
        public class MCPlausibilityTermNumber : MCPlausibilityTerm
            {
            public double x;
            public string xStr;
            /// <summary>
            /// Keeps the original text in xStr and its numeric value in x, set through
            /// getDoubleFromString. The sign is held separately in negative.
            /// </summary>
            public MCPlausibilityTermNumber(MCExpressionPlausibility mcTEP, String str, bool negativeFlag)
                {
                xStr = str;
                getDoubleFromString(str, out x);
                negative = negativeFlag;
                T = mcTEP;
                }
            public override MCPlbResult makePlausible()
                {
                // Returns the stored text unchanged, not a reformatted x, together with the given
                // sign.
                return new MCPlbResult(xStr, negative);
                }
            /// <summary>Ausführung Typ feststellen</summary>
            public override MCPlausibilityTermType getTermType()
                { return MCPlausibilityTermType.NUMBER; }
            } // MCClass MCPlausibilityTermNumber

        /// <summary>
        /// Klasse mit nested klassen von Termmentypen
        /// </summary>  
        public class MCPlausibilityTermUndefined : MCPlausibilityTerm
            {
            public string str;
            /// <summary>
            /// Holds text that could not be classified; negative is fixed to false.
            /// </summary>
            public MCPlausibilityTermUndefined(MCExpressionPlausibility mcTEP, string str1)
                {
                str = str1;
                negative = false;
                T = mcTEP;
                }
            public override MCPlbResult makePlausible()
                {
                // Making such a term plausible always throws, so any expression containing it
                // fails with its text shown in the message.
                throw new Exception("Undefinierter Ausdruck in PlausabilityCheck(): [" + str + "]\r\n");
                }
            /// <summary>Ausführung Typ feststellen</summary>
            public override MCPlausibilityTermType getTermType()
                { return MCPlausibilityTermType.UNDEFINED; }
            } // MCClass MCPlausibilityTermUndefined

        } // MCClass MCExpressionPlausibility
    }
