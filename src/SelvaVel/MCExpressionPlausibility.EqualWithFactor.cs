using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static SelvaVel.MCExpression;
using static SelvaVel.MCPlbSymTab;
using static SelvaVel.MCSymTab;
#pragma warning disable IDE1006

namespace SelvaVel
{
    /// <summary>
    /// Diese Klasse speichert den m Ausdrücke als String, die zu einem mathematischen Ausdruck zusammengefasst
    /// werden können und führt abhängigen Methoden zur Berechung von Kennzahlen wie Fehlergrößen und Äquivalenz mit einem
    /// anderen Ausdruck aus. Ist die abgeleitete Klasse, welche für die Berechnung von Kennzahlen zu den Ausdrücken verwendet
    /// wird.
    /// </summary>
    public partial class MCExpressionPlausibility : MCExpression
    {
        /// <summary>
        /// <para>Diese Routine bestimmt zwei Ausdrücke, die im Falle von Übereinstimmend auf den ersten Multipliers, der als
        /// von der 2. unterschiedliche Faktoren identifiziert wird, die Multiplikatoren der beiden aktuellen Ausdrücke im
        /// Parameterfeld rechnen, um die Übereinstimmung zu bekommen.  Ist das voranstehende Verfahren erfolgreichgewesen,
        /// so wird auf den Übereinstimmenden Faktor noch ein weiteres mal überprüft usw. Die Division wird im Falle von Gleitkomma-
        /// Skalaren mit einer bestimmten Genauigkeit durchgeführt (z.B. log(a) =? x * log(b) => 3a/4b = [3*10^x/4*10^x] * (a/b).</para>
        /// <para>Die Rückgabe-Ableitungen sind im folgenden zu verstehen als die einzelnen Terme von abf/bc. Dabei wird beachtet, dass
        /// wenn vorne ein "-" in ab ist und 2 positive Vorfaktoren identifiziert werden, a der gemeinsame Term "-1" ist die verbleibende
        /// Restzahl als Produkt in b eingeht, wie forlgt: ab = c =?= bc = d.</para>
        /// <para>a) (-4a / 5b) =?= (12 a / 15 b), so ist das allgemeine Verhältnis von ab/bc = 1/-3 = -1 * 1 * 3! aber d.h.,
        /// a=-1 u. b = (4a/5b), c=1 und d=3 * (12a /15b)! So wird in einem polynomischen Ausdruck richtig die Division beider
        /// Ausdrücke zu 1 ermittelt.</para>
        /// <para>b) mit Funktionen, wie sen x im Zähler und im Nenner, ist es besser den gemeinsmen Divisor sin x -> a und dann im 1. Ausdruck,
        /// rein x und 2. Ausdruck den 1.sinx im Zähler und den 2. sinx im Nenner hat. Also, wird der sin x im Zähler zu 1 und das
        /// restliche zu b geschlagen und der Nenner komplett zu c geschlagen: sin x * b/ sin x * dc -> b/dc -> a * b / c * d -> csx / csxd).</para>
        /// </summary>
        /// <param name="ab">ist ein <c>String</c>, welcher den ersten möglicherweise überinstimmenden oder äquivalenten
        /// Ausdruck enthält.</param>
        /// <param name="bc">ist ein <c>String</c>, welcher den zweiten möglicherweise überinstimmenden oder äquivalenten
        /// Ausdruck enthält.</param>
        /// <param name="a">ist der Rückgabe-Parameter, der im Falle einer Übereinstimmung den 1. konstanten, bzw. generellen
        /// Term aX entsprechend der oberen Formel liefert.</param>
        /// <param name="b">ist der Rückgabe-Parameter, der im Falle einer Übereinstimmung den 2. veränderlichen Term aX entsprechende
        /// der oberen Formel liefert.</param>
        /// <param name="c">ist der Rückgabe-Parameter, der im Falle einer Übereinstimmung den 3. konstanten, bzw.generellen Term
        /// entsprechende der oberen Formel liefert.</param>
        /// <param name="level">Rekursions-Tiefenlevel (0 anfänglich), für z.Z. max. Tiefe=1.000.000 zur Vermeidung von
        /// stackoverflow-Speicherfehlern.</param>
        /// <returns>liefert im Erfolgsfall <c>true</c> zurück und hinterlässt die Teilausdrücke in den gekennzeichneten
        /// Parametern.</returns>
        /// <exception cref="Exception">Mögliche Ausnahmen ergeben sich partiell aus der Aufrufkette dieses Mehodenstelle.
        /// Mögliche neue Fehlerquellen liegen in der Grösse des Stacks zwecks Rekursion, die hier in diesem Systemteil behoben
        /// wurde und einer Falsch-Bestimmung möglicherweise von Multipliker/Divisor-Termen im Laufe der Rekursion in einer
        /// Sum-Term, d.h. es werden mathematisch korrekte Brüche, wegen der Auftrennung im voranstehendem Sum-Term-Operanden,
        /// falsch erkannt, weil zwar der Nenner u. Zähler einzelnen den Faktor enthalten aber jeweils einzel betrachtet nicht.</exception>
        private bool getEqualWithFactor(string ab, string bc, out string a, out string b, out string c, int level)
        {
            // level grows by one on every recursive call, including calls on sub-operands. This
            // throw is the only stop against unbounded recursion.
            if (level >= Const_MaxRecursiveLoopsForEqualFactor)
                throw new Exception("In getEqualWithFactor() ist die maximale Rekursionstiefe [" + Const_MaxRecursiveLoopsForEqualFactor.ToString()
                                    + "] erreicht worden!\r\n\nDie Berechnung wurde abgebrochen!");

            MCPlausibilityTermType termTypeAB, termTypeBC;

            // Fehler-Flag, nur lokale Variable, daher können return's ohne "out" verwendet werden!
            bool equal = false;

            // Rückgabewert initial mit 1 setzen, was einen Faktor bedeutet! Setzt man mit 0 an, ist jegliche Multiplikation nach einer
            // erfolgten Faktoridentifikation mit Null multipliziert!
            a = "1"; b = "1"; c = "1";

            // Vorzeichenkonsistenz in den Eingangsausdrücken wird sichergestellt!
            if (startsNegative(ab, out ab))
            {
                // startsNegative strips leading signs and reports whether the result is negative.
                // The single "-" is then added back, so both inputs have one canonical sign form
                // before the string comparisons below.
                ab = "-" + ab;
            }
            if (startsNegative(bc, out bc))
            {
                bc = "-" + bc;
            }

            // Entscheiden ob es ein Polynom, bzw. ein 1-oder 2-wertiger Bruch oder eine Funktion (erstmal) und wer oder was im Sinne
            // von einem Multiplikator als Faktor ist? (letztlich gewinnt die kleinst mögliche Berechnung im Sinne von Brüche bis Funktion)

            // Gleicher Inhalt in ab und bc => a=1, b, c=1 sind Skalars, kann zwar nicht vorkommen,
            // da 'gemeinsamer Faktor' im Vorfeld.
            if (string.Compare(ab, bc) == 0)
            {
                // Identical strings share everything: a = c = "1" and b is the whole expression.
                equal = true;
                b = ab;
                return equal;
            }

            // Wird Unterscheidung zur Vermeidung von Berechnungen und Rekursionen benutzt
            if (string.Compare(ab, "1") == 0 || string.Compare(bc, "1") == 0)
            {
                // If either side is "1", nothing can be split off. Both inputs go unchanged to a
                // and c, and b stays "1".
                equal = true;
                a = ab;
                c = bc;
                return equal;
            }

            // Eingangsausdrücke auf Ihre Term-Typen untersuchen! Rückkehr im Falle der Matrix
            MCPlausibilityTerm termAB = getTermTypeData(ab);
            termTypeAB = termAB.getTermType();

            MCPlausibilityTerm termBC = getTermTypeData(bc);
            termTypeBC = termBC.getTermType();

            // diese Operanden-Listen sind immer vereinheitlichte Zählerausdrücke (Lineare Ausdrücke)!
            List<MCPlbSumOperand> localPOFL_ab = null, localPOFL_bc = null, targetPOFL = null;

            // Gleichheitsaussagen werden über die Ergebnisse der einzelnen Operanden-Abfragen, für die späteren Rückgaben weitergegeben.
            MCPlausibilityTerm localTerm = null;
            MCPlausibilityTermType abcType = MCPlausibilityTermType.UNDEFINED;
            string abcExpr = string.Empty;

            // Pass 0 prepares ab and pass 1 prepares bc. A SUM leaves its list null, and the
            // branches below are chosen by which of the two lists exist.
            for (int pass = 0; pass < 2; pass++)
            {
                targetPOFL = null;
                localTerm = pass == 0 ? termAB : termBC;
                abcType = pass == 0 ? termTypeAB : termTypeBC;
                abcExpr = pass == 0 ? ab : bc;

                switch (abcType)
                {
                    case MCPlausibilityTermType.SUM:    // Die Mehodik der Plausibilität von Summen ist z.B. durch eine externe Routine schon überprüft worden!
                        break;

                    case MCPlausibilityTermType.PRODUCT:
                        targetPOFL = ((MCPlausibilityTermProduct)localTerm).productOrFractionList;
                        break;

                    case MCPlausibilityTermType.FRACTION:
                        targetPOFL = ((MCPlausibilityTermFraction)localTerm).productOrFractionList;
                        break;

                    case MCPlausibilityTermType.FUNCTION:
                    case MCPlausibilityTermType.CONSTANT:
                    case MCPlausibilityTermType.NUMBER:
                    case MCPlausibilityTermType.USER_FUNCTION:
                    case MCPlausibilityTermType.MATRIX_ELEMENT:
                        // A single non-product term is wrapped as a one-element operand list, so
                        // it can be compared in the same way as a product.
                        targetPOFL = new List<MCPlbSumOperand>() { new MCPlbSumOperand(abcExpr, string.Empty) };
                        break;

                    case MCPlausibilityTermType.MATRIX:
                        // For matrices no factor is split off. The whole of ab goes to a and the
                        // whole of bc to c.
                        equal = false;
                        a = ab; b = "1"; c = bc;
                        return equal;

                    default:
                        throw new Exception("Interner Fehler in Methode für gemeinsame Faktoren!\r\n\n"
                                            + "Uncovered case termType_" + limitedOnEPSL(abcExpr, 64) + "=[" + abcType.ToString() + "].");
                } // closes switch (abcType)


                // Wie die Anhaltspunkte unter ", alles was nicht ein Produkt ist, als Produkt behandeln" beschrieben wurde, ist der
                // vorliegende Fall von SEPARATION => "Alles was nicht Multiplikation ist als Multiplikation behandeln", das klappt auch
                // hier im Falle einer Division (vgl. , aber wohl für ggT-zu-1). Anders interpretiert, wird zwischen
                // Produkt = Multiplikation und Division (Bruch) = Multilikation mit 1/Ausdruck unterschieden.
                if (abcType == MCPlausibilityTermType.PRODUCT || abcType == MCPlausibilityTermType.FRACTION)
                {
                    // Products and fractions are brought into one flat list of
                    // numerator/denominator operands. The sign of the whole term is kept only in
                    // localTerm.negative, so it has to be added back here.
                    localTerm = unifyProductOrFractionTerm(localTerm);
                    targetPOFL = localTerm.getProductOrFractionList();

                    if (targetPOFL == null)
                        throw new Exception("Interner Fehler!: Dateninkonsistenz in Vergleichsroutine mit Product or Fraction: localPOFL"
                                            + " ist <null>!\r\n" + (pass == 0
                                                                                   ? "ab=[" + limitedOnEPSL(ab, 64) + "]"
                                                                                   : "bc=[" + limitedOnEPSL(bc, 64) + "]"));

                    if (localTerm.negative)
                    {
                        // nicht unters 0. element speichern, da anschliessend an die sorte an Multiplizierung, ohne den Rückgabe -Parameter zu
                        // beachten, der 1. Proddukt o. Quotient als 1. Faktor gehandhabt wird.
                        targetPOFL.Add(new MCPlbSumOperand("-1", string.Empty));
                    }
                }

                if (pass == 0)
                {
                    localPOFL_ab = targetPOFL;
                }
                else
                {
                    localPOFL_bc = targetPOFL;
                }
            }

            // prüfen wegen Rückgabewert u. implementationsbeding.
            if (localPOFL_ab == null && termTypeAB != MCPlausibilityTermType.SUM)
                throw new Exception("Interner Datenfehler!: localPOFL_ab=null, aber termType_ab=[" + termTypeAB.ToString() + "]!=SUM");

            if (localPOFL_bc == null && termTypeBC != MCPlausibilityTermType.SUM)
                throw new Exception("Interner Datenfehler!: localPOFL_bc=null, aber termType_bc=[" + termTypeBC.ToString() + "]!=SUM");


            // Analyse ist nun mit den vorbereiteten Daten vollzählig auszuführen ...
            if (localPOFL_ab?.Count == 1 && localPOFL_bc?.Count == 1)
            {// condAnalysis(Count)

                // If either side is a single power function, nothing happens here. The method
                // falls through to the list analysis below, which splits powers by their
                // exponents.
                if (termTypeAB == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termAB).fct.isPowerFunction() ||
                    termTypeBC == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termBC).fct.isPowerFunction())
                {
                    // Potenzfunktionen werden in der nachfolgenden Listenanalyse behandelt.
                }
                else if (termTypeAB == MCPlausibilityTermType.FUNCTION && termTypeBC == MCPlausibilityTermType.FUNCTION)
                {
                    string[] argsAB = new string[3] { string.Empty, string.Empty, string.Empty };
                    string[] argsBC = new string[3] { string.Empty, string.Empty, string.Empty };
                    equal = false;
                    bool symmetryNegation = false;
                    MCPlausibilityTermFunction funcAB = (MCPlausibilityTermFunction)termAB;
                    MCPlausibilityTermFunction funcBC = (MCPlausibilityTermFunction)termBC;

                    // Logs match only with the same function, or when both are natural logs, and
                    // only if the first arguments are equal.
                    if (funcAB.fct.isLogFunction() && funcBC.fct.isLogFunction())
                    {
                        // Basis bereits in der Symboltabelle und damit wegen 'getEqualWithFactor()' schon übereinstimmend!
                        if (funcAB.fct.mcTrigFunction == funcBC.fct.mcTrigFunction ||
                            ((funcAB.fct.isNaturalLogFunction()) && (funcBC.fct.isNaturalLogFunction())))
                        {
                            getFirstFctArg(funcAB.fct, funcAB.arg, out argsAB[0]);
                            getFirstFctArg(funcBC.fct, funcBC.arg, out argsBC[0]);
                            if (isEqualMathExpression(argsAB[0], argsBC[0], level + 1))
                            {
                                equal = true;
                            }
                        }
                    }
                    else if (funcAB.fct.mcTrigFunction == funcBC.fct.mcTrigFunction)
                    {
                        equal = true;
                        // equal starts as true, and every argument check below can only turn it to
                        // false.
                        if (funcAB.fct.id == MCExprId.MCFct1)
                        {
                            getFirstFctArg(funcAB.fct, funcAB.arg, out argsAB[0]);
                            getFirstFctArg(funcBC.fct, funcBC.arg, out argsBC[0]);
                        }
                        else if (funcAB.fct.id == MCExprId.MCFct2)
                        {
                            string arg2_ab = getFirstAndSecondFctArg(funcAB.fct, funcAB.arg, out argsAB[0], out argsAB[1]);
                            string arg2_bc = getFirstAndSecondFctArg(funcBC.fct, funcBC.arg, out argsBC[0], out argsBC[1]);

                            // da im Eingang alle Funktionen mit Payload nicht geschachtelte Klammerausdrücke haben, kann innerhalb
                            // der Funktionsausdrücke nur entweder direkte Argumente, oder einfache Matrixausdrücke vorkommen.
                            // Im Fehlerfall ist die Variante 'equal = false'.
                            if (funcAB.fct.isBorderableFunction())
                            {
                                string fctArg, fctArg2;
                                bool borderArg_AB = false;
                                bool borderArg_BC = false;
                                string AB_borderArgs12 = string.Empty; string BC_borderArgs12 = string.Empty;
                                string AB_borderArgs34 = string.Empty; string BC_borderArgs34 = string.Empty;

                                // Funktionsargumente können auch erfreulicherweise mit Matrixkomponenten als Eingang zu dieser Methode geflossen kommen!
                                fctArg = funcAB.arg; fctArg2 = arg2_ab;
                                // Text beyond the first two arguments that starts with '[' is read
                                // as a border specification. The +2 covers the separators around
                                // the second argument.
                                if ((fctArg.Length - fctArg2.Length) > 2 && fctArg[fctArg2.Length + 2] == '[')
                                {
                                    getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, funcAB.fct.name,
                                                               fctArg.Substring(fctArg2.Length + 2), out AB_borderArgs12, out int position,
                                                               out AB_borderArgs34);
                                    borderArg_AB = true;
                                }

                                fctArg = funcBC.arg; fctArg2 = arg2_bc;
                                if ((fctArg.Length - fctArg2.Length) > 2 && fctArg[fctArg2.Length + 2] == '[')
                                {
                                    getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, funcBC.fct.name,
                                                               fctArg.Substring(fctArg2.Length + 2), out BC_borderArgs12, out int position,
                                                               out BC_borderArgs34);
                                    borderArg_BC = true;
                                }

                                // Wenn beide Grenzen äquivalent sind,  OK so!, wenn eine Unterscheidung in beiden Grenz-Ausdrücken, so equal=false
                                if (borderArg_AB ^ borderArg_BC)
                                {
                                    // in beiden abgefragten Bruch-Ausdrucken
                                    equal = false;
                                }
                                // in beiden ist mind. eine Bruch.Grenze mit Inhalt
                                else if (borderArg_AB && borderArg_BC)
                                {
                                    if (!isEqualMathExpression(AB_borderArgs12, BC_borderArgs12, level + 1))
                                    {
                                        equal = false;
                                    }
                                    else if (!isEqualMathExpression(AB_borderArgs34, BC_borderArgs34, level + 1))
                                    {
                                        equal = false;
                                    }
                                }  // if (borderArg_AB && borderArg_BC)
                            }  // if (funcAB.fct.isBorderableFunction())
                        }  // else if (funcAB.fct.id == MCExprId.MCFct2)
                        else if (funcAB.fct.id == MCExprId.MCFct3)
                        {
                            getFirstToThirdFctArg(funcAB.fct, funcAB.arg, out argsAB[0], out argsAB[1], out argsAB[2]);
                            getFirstToThirdFctArg(funcBC.fct, funcBC.arg, out argsBC[0], out argsBC[1], out argsBC[2]);
                        }

                        if (equal && argsAB[0].Length > 0)
                        {
                            // For an even function f(-x) == f(x). A negated argument still counts
                            // as equal, and the sign flag is cleared so that no minus reaches a, b
                            // or c.
                            if (funcAB.fct.symmetry == MCPlbSymmetry.MCEVEN)
                            {
                                equal = isEqualOrNegativeMathExpression(argsAB[0], argsBC[0], out symmetryNegation, level + 1);

                                // der Propagationsschalter nach außen ist hierbei absichtlich tot, falsch wegen mathematisch äquivalent
                                symmetryNegation = false;
                            }
                            else if (funcAB.fct.symmetry == MCPlbSymmetry.MCODD)
                                equal = isEqualOrNegativeMathExpression(argsAB[0], argsBC[0], out symmetryNegation, level + 1);
                            else
                                equal = isEqualMathExpression(argsAB[0], argsBC[0], level + 1);
                        }

                        if (equal && argsAB[1].Length > 0)
                            equal = isEqualMathExpression(argsAB[1], argsBC[1], level + 1);

                        if (equal && argsAB[2].Length > 0)
                            equal = isEqualMathExpression(argsAB[2], argsBC[2], level + 1);
                    }

                    if (equal)
                    {
                        a = "1"; b = ab; c = "1"; // <-- "nix zu teilen" oder alle Werte durch 1!

                        // mit diesem Schalter wurde die Mehrdeutigkeit der Funktionen behoben, die aus den Grundfunktionen
                        // abgeleitet werden, d.h. sin(x) * cos(x) = cos(-x+90°) * sin(x), bzw. bei Additionstheoremen
                        // mit sin(x) = sin(-x + 180°)!!! D.h. vorher wäre eine exakte Identifikation für, sin(x) mit cos(-x+90°) und
                        // nicht bei ungeraden Ableitungen mit sin(x) + - cos(-x+90°)! Somit wird nachgelagert die eigentliche Rechnung
                        // mit dem im Falle von ungeradem Funkktionsverhalten mit dem "-" im 2. Fall in der Gleichung zum Ausdruck zu
                        // bringener Operator propagiert.
                        if (!symmetryNegation)
                        {
                            if (termAB.negative && !termBC.negative)
                            {
                                a = "-1"; b = bc;
                            }
                            else if (!termAB.negative && termBC.negative)
                            {
                                c = "-1"; b = ab;
                            }
                        }
                        else
                        {
                            // With a negated argument, equal outer signs leave one net minus,
                            // which goes to c. Opposite outer signs cancel it, so a, b and c stay
                            // positive.
                            if (termAB.negative && termBC.negative)
                            {
                                c = "-1"; b = ab;
                            }
                            else if (!termAB.negative && !termBC.negative)
                            {
                                c = "-1"; b = ab;
                            }
                        }
                    }
                    return equal;
                }
                else if (termTypeAB == MCPlausibilityTermType.NUMBER && termTypeBC == MCPlausibilityTermType.NUMBER)
                {
                    equal = true;
                    // Wir floaten mit f, ggt(6f,2f) = 1f = x/2y
                    if (!MCScalar.ggt_EuklidIterativDoubled(((MCPlausibilityTermNumber)termAB).x, ((MCPlausibilityTermNumber)termBC).x, out double number))
                        number = 1;

                    a = getValueString(((MCPlausibilityTermNumber)termAB).x / number);
                    b = getValueString(number);
                    c = getValueString(((MCPlausibilityTermNumber)termBC).x / number);

                    // The gcd is never negative, so the signs are set afterwards. Both negative
                    // moves the minus into b, and otherwise it goes onto the negative side's a or
                    // c.
                    if (((MCPlausibilityTermNumber)termAB).negative && ((MCPlausibilityTermNumber)termBC).negative)
                    {
                        // Beide negativ!, d.h. kein symmetry != symmetryNegation muss berüchsichtigt werden!
                        doOperation(out b, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, b);
                    }
                    else if (((MCPlausibilityTermNumber)termAB).negative)
                    {
                        // ggt. als scalar wird nicht negativ zurückgeliefert, also
                        doOperation(out a, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, a);
                    }
                    else if (((MCPlausibilityTermNumber)termBC).negative)
                    {
                        // ggt. als scalar wird nicht negativ zurückgeliefert
                        doOperation(out c, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, c);
                    }

                    return equal;
                }
                else if (termAB.negative ^ termBC.negative)
                {
                    // Anhalt von Gleichheitsausdrücken in der Symboltabelle erkennen, MCPlbSymTabEntry::plbNumEquivClass ist per Default auf -1!
                    // Gleichheitsklassenzuordnung in der Symboltabelle wird von außen vorgegeben!
                    if (termAB.negative)
                    {
                        doOperation(out string hsAbPlain, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ab);
                        if (areSameSymbols(hsAbPlain, bc))
                        {
                            equal = true;
                            a = "-1"; b = bc; c = "1";
                            return equal;
                        }
                    }
                    if (termBC.negative)
                    {
                        doOperation(out string hsBcPlain, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, bc);
                        if (areSameSymbols(hsBcPlain, ab))
                        {
                            equal = true;
                            a = "1"; b = ab; c = "-1";
                            return equal;
                        }
                    }
                    return false;
                }
                else
                {
                    // Anhalt von Gleichheitsausdrücken in der Symboltabelle erkennen, MCPlbSymTabEntry::plbNumEquivClass ist per Default auf -1!
                    // Gleichheitsklassenzuordnung in der Symboltabelle wird von außen vorgegeben!
                    string hsAb = ab, hsBc = bc;

                    if (termAB.negative)
                    {
                        // Both sides are negative, so both are stripped before the symbol
                        // comparison. b keeps the original ab with its minus.
                        doOperation(out hsAb, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ab);
                        doOperation(out hsBc, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, bc);
                    }
                    if (areSameSymbols(hsAb, hsBc))
                    {
                        equal = true;
                        a = "1"; b = ab; c = "1";
                        return equal;
                    }
                    return false;
                }
            }// condAnalysis(Count)


            /* Präzisierung der Anhaltspunkte zur Lösung dieses Sector-Problems
             * 1.) Gleiche Faktoren ab1*b1/c1*d1=ab2*b2/c2*d2 => ab1/c1=ab2/c2 <-> b1/d1=b2/d2
             * 1.1.) wegen Zähler und Nenner aufteilen => ab1/c1 => Zahlen scheiden aus, da nur Gleitkommazahl!
             * 1.2.) wenn 2 Brüche, dann die linken u. rechten o.g. benutzbare gemeinsame Faktoren.
             * 2.) Gleiche Faktoren innerhalb der Vorderen Brüche ab1/c1 x ak1*bk1/ck1*dk1
             *                                                  ab2/c2 x ak2*bk2/ck2*dk2
             * => ab1/c1 x ak1/ck1 <=> ab2/c2 x ak2/ck2 => wenn diese beiden Paare auf Übereinstimmung untersucht werden
             * => b1/d1 x bk1/dk1 <=> b2/d2 x bk2/dk2, ist bei bewerteter Übereinstimmung im Falle von Funktionen, die durch Faktorteilung
             * korrit gemacht werden, dann auch ok., solange dies nicht der einzige Faktor ist, der sonst multipliziert würde.
             * => (ab1/c1 x ak1/ck1) x a1/b1 <=> (ab2/c2 x ak2/ck2) x a2/b2 und
             * => (ab1/c1 x ak1/ck1) x c1/d1 <=> (ab2/c2 x ak2/ck2) x c2/d2
             * 3.a) Identifikation von jeweils 2 symmetrischen Brüchen -1*-1 = 1
             * 3.b) Im Zweifel, wie es aussieht => alles was nicht ein Produkt ist, als Produkt behandeln!
             *      Bspl.: sin(x)/sin(y) = (sin(y)+sin(z))/(sin(y)+sin(z))^2 * sin(y+z) => sin(y-z) * sin(y)
             *      Geht Plausibilität bis auf den letzten Faktor eines Bruches = es wird aus Wohlbefinden dennoch als
             *      einfacher Bruch behandelt! Plus z.T. geht dies auch in der Gegenrichtung, wobei die Anzahl der gefundenn
             *      Faktoren mit 2 übereinstimmend sogar grösser ist, d.h.
             *      sin(y-z) * (sin(y) + sin(z)) * (sin(y) + sin(z)) * sin(y) => (sin(y)+sin(z))/ sin(y+z)
             *      ist auch plausbel (von der math. Seite ist dies zwar durch eine Phasen-Schiebung u. partielle Matching
             *      auf jeden Fall auch Zulässig! Somit ist dieser Fall dann noch höher plausibel!
             * 4.) Geht nur eine Seite auf, ist es immer falsch! Allerdings wird ein Sonderfall einer Funktion grundsätzlich
             * 5.) Wird ein negativer Ausdruck in ab bzw. bc im Vergeich zum positiven in a bzw. b gefunden, z.B. cos(x) und -cos(x), 
             *     dann wird der Versuch auch ganz zum Schluss von Methoden, die dem übergeordnet sind,ggf. mehrfach
             *     ausgelöst! Dies geschieht in der methode isEqualOrNegatiudreMathExpression().
             */


            //  .) sich im Varabilenteil erzeugen uns am Faktor löschen, b = (2*x)/(2*y) = ak*bk/ck * d = x/y

            // Hier müssen nur die Listen manipuliert werden.
            // Es sind nur 2 Faktoren mehr als einer in der Liste! Es werden dann beide multipliziert, solange, bis der "evtl. ursprüliche transitorische
            // ungleiche Wert eine gültige Faktorbelegung besetzt. Die Division wird in der Funktion genauer berechnet.
            // Mit mehr als jeweils einem Eintrag in den Listen (>=2), wird der Aufruf einer der nachfolgenden Then-Blöcke aufgerufen.
            if (localPOFL_ab != null && localPOFL_bc != null)
            {
                MCExpressionEval localMath = new MCExpressionEval(this);
                for (int iab = 0; iab < localPOFL_ab.Count; iab++)
                {
                    // Operands 1 and -1 carry no factor. This also skips the "-1" that the first
                    // pass appended for a negative product or fraction.
                    if (string.Compare(localPOFL_ab[iab].getOperand(), "1") != 0 &&
                            string.Compare(localPOFL_ab[iab].getOperand(), "-1") != 0)
                    {
                        // Es können mehr als einer der zu vergleichenden Multiplikatoren im Vergleich verwickelt sein!
                        for (int ibc = 0; ibc < localPOFL_bc.Count; ibc++)
                        {
                            // Vermeidung eines von hinne aus gesteuerten potentiellen Fehlermöglichkeit
                            if (string.Compare(localPOFL_ab[iab].getOperand(), "1") == 0 ||
                                    string.Compare(localPOFL_ab[iab].getOperand(), "-1") == 0)
                            {
                                break;
                            }

                            if (string.Compare(localPOFL_bc[ibc].getOperand(), "1") != 0 &&
                                    string.Compare(localPOFL_bc[ibc].getOperand(), "-1") != 0)
                            {
                                string ak, bk, dk;
                                MCPlausibilityTerm termTypeAB_i = getTermTypeData(localPOFL_ab[iab].getOperand());
                                MCPlausibilityTerm termTypeBC_i = getTermTypeData(localPOFL_bc[ibc].getOperand());

                                // eine isolierte Funktion auf max. 1. Ebene mit Potenz, wird hiermit aufgelöst, wobei geprüft werden muss,
                                // da in der Funktion auch geschachtelte Ausdrücke mit Potenzfunktionen vorkommen können, auf was nicht aufgelöst
                                // wird, dort wird stattdessen immer noch keine Plausibilität ermittelt!
                                if (termTypeAB_i.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termTypeAB_i).fct.isPowerFunction() ||
                                    termTypeBC_i.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termTypeBC_i).fct.isPowerFunction())
                                {
                                    string bise = string.Empty, bise2 = string.Empty, biseBC = string.Empty, bise3 = string.Empty, bise4;
                                    MCSymTab expAB, expBC, calced_expMultiplied, expResAB, expResBC;
                                    bool termAB_neg_propagate = false, termBC_neg_propagate = false;

                                    // Die direkte Auflösung der Potenzfunktion-Prozessierung soll im ersten Versuch nur für
                                    // Anweisungen ohne geklammerte Ausdrücke durchgeführt werden, da hier auch passende Strukturen, wie
                                    // Brüche als geklammerte Ausdrücke abgedeckt werden! Ist eine solche enthaltene Geklammerung
                                    // vorhanden, wird direkt zum Ende der Routine gesprungen, die normale Haftung der Terme
                                    // vorgenommen.
                                    if (termTypeAB_i.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termTypeAB_i).fct.isPowerFunction())
                                    {
                                        isSinglePowerFunction(((MCPlausibilityTermFunction)termTypeAB_i).fct.name + ((MCPlausibilityTermFunction)termTypeAB_i).arg, out bise, out bise2, false);

                                        MCPlausibilityTerm termTypeAB_ii = getTermTypeData(bise);
                                        if (termTypeAB_ii.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termTypeAB_ii).fct.isPowerFunction())
                                        {
                                            equal = false;
                                            return equal;
                                        }
                                        else
                                        {
                                            bise2 = checkPlausibility(bise2);
                                            expAB = localMath.eval(bise2, 0);
                                            if (!expAB.isScalar())
                                                throw new Exception("Exponent abiExp=[" + limitedOnEPSL(bise2, 64) + "] ergab keinen Skalar!");
                                        }

                                        // Before this point bise is the base and bise2 the
                                        // exponent. If exactly one of "operand sits in the
                                        // denominator" and "exponent is negative" holds, the base
                                        // is inverted and the exponent made positive further down.
                                        // Example: x^-2 in the numerator becomes base 1/x with
                                        // exponent 2. 1/x^-2 keeps base x and only flips the
                                        // exponent to 2. Either way the exponent handed on is
                                        // positive.
                                        if (localPOFL_ab[iab].hasDenominator() ^ MCScalar.Re(expAB.mcScalar) < 0)
                                        {
                                            // abs(x)^y vertragt sich nicht mit dem (1/(f(x)))^c! Also dann unbedingt dann neu berechnen!
                                            if (termTypeAB_ii.getTermType() == MCPlausibilityTermType.FRACTION)
                                            {
                                                // A fractional base is inverted by swapping its
                                                // numerator and denominator, not by wrapping it in
                                                // 1/(...). This keeps the base a plain fraction for
                                                // the recursive comparison. The term's own sign is
                                                // put back afterwards.
                                                doOperation(out bise, MCExprSymbolicOp.MCOP_DIV, ((MCPlausibilityTermFraction)termTypeAB_ii).den,
                                                            ((MCPlausibilityTermFraction)termTypeAB_ii).num);

                                                // Die Auswertung darf nur für einen Bruch durchgeführt werden, denn wenn der zweite Term auch verzwickt ist, soll
                                                // die Auswertung an dieser Stelle in dieser Routine nicht ausgeführt, sondern die Bruchortsinformation
                                                // only, der Reihenfolge nach an die untere Routine rückgegeben werden. Dort wird dann in Summen und nicht in diese
                                                // Anweisun reingesprungen werden können, wo dann im Anhalt der Summen-Verarbeitung also doch der Fall von der Rücklast
                                                // auf Anweisung nach jedem Operand (minimal möglicher Term) untersucht wird.

                                                if (termTypeAB_ii.negative)
                                                {
                                                    doOperation(out bise, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, bise);
                                                }
                                            }
                                            else
                                            {
                                                doOperation(out bise, MCExprSymbolicOp.MCOP_DIV, "1", bise);
                                            }

                                        }
                                        // Mal zusätzlich prüfen, nach dem obigen Vorgang, wenn alle derartigen
                                        // Sortierungen für einen Bruchausdruck aufgegangen sind e.g. sin(x)^(1/(f(x)), da darf
                                        // zum Abschluss keine Subtraktion mit 1.0 in der Routine zurückferworfen werden :
                                        // Verbilligung des Ausdrucks von 1/2x zu -1/-2x = 1/2x! D.h. der Bruch wird in seinem Wert kleiner
                                        // zum mathematisch identischen, weil an der Schranke von 0 vorbei gehend!
                                        if (MCScalar.Re(expAB.mcScalar) < 0)
                                        {
                                            // The exponent is only negated after the base has been
                                            // inverted, so the value stays the same: base^(-e) ==
                                            // (1/base)^e.
                                            doOperation(out bise2, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, bise2);
                                        }

                                        termAB_neg_propagate = termTypeAB_i.negative;
                                    }
                                    else
                                    {
                                        // A factor that is not a power is treated as base^1. A
                                        // denominator operand becomes the base 1/operand. This
                                        // lets both sides go through the same exponent arithmetic
                                        // below.
                                        doOperation(out bise, localPOFL_ab[iab].hasNumerator() ?
                                                                              MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV,
                                                     "1", localPOFL_ab[iab].getOperand());
                                        bise2 = "1";
                                        termAB_neg_propagate = false;
                                    }

                                    if (termTypeBC_i.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termTypeBC_i).fct.isPowerFunction())
                                    {
                                        isSinglePowerFunction(((MCPlausibilityTermFunction)termTypeBC_i).fct.name + ((MCPlausibilityTermFunction)termTypeBC_i).arg, out biseBC, out bise3, false);

                                        MCPlausibilityTerm termTypeBC_ii = getTermTypeData(biseBC);
                                        if (termTypeBC_ii.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termTypeBC_ii).fct.isPowerFunction())
                                        {
                                            equal = false;
                                            return equal;
                                        }
                                        else
                                        {
                                            bise3 = checkPlausibility(bise3);
                                            expBC = localMath.eval(bise3, 0);
                                            if (!expBC.isScalar())
                                                throw new Exception("Exponent bcjExp=[" + limitedOnEPSL(bise3, 64) + "] ergab keinen Skalar!");
                                        }

                                        if (localPOFL_bc[ibc].hasDenominator() ^ MCScalar.Re(expBC.mcScalar) < 0)
                                        {
                                            // abs(x)^y vertragt sich nicht mit dem (1/(f(x)))^c! Also dann unbedingt dann neu berechnen!
                                            if (termTypeBC_ii.getTermType() == MCPlausibilityTermType.FRACTION)
                                            {
                                                doOperation(out biseBC, MCExprSymbolicOp.MCOP_DIV,
                                                            ((MCPlausibilityTermFraction)termTypeBC_ii).den,
                                                            ((MCPlausibilityTermFraction)termTypeBC_ii).num);

                                                if (termTypeBC_ii.negative)
                                                {
                                                    doOperation(out biseBC, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, biseBC);
                                                }
                                            }
                                            else
                                            {
                                                doOperation(out biseBC, MCExprSymbolicOp.MCOP_DIV, "1", biseBC);
                                            }
                                        }
                                        if (MCScalar.Re(expBC.mcScalar) < 0)
                                        {
                                            doOperation(out bise3, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, bise3);
                                        }

                                        termBC_neg_propagate = termTypeBC_i.negative;
                                    }
                                    else
                                    {
                                        doOperation(out biseBC, localPOFL_bc[ibc].hasNumerator() ?
                                                                              MCExprSymbolicOp.MCOP_MUL
                                                                              : MCExprSymbolicOp.MCOP_DIV,
                                                     "1", localPOFL_bc[ibc].getOperand());
                                        bise3 = "1";
                                        termBC_neg_propagate = false;
                                    }

                                    doOperation(out bise4, MCExprSymbolicOp.MCOP_MUL, bise2, bise3);
                                    calced_expMultiplied = localMath.eval(bise4, 0);
                                    if (!calced_expMultiplied.isScalar())
                                        throw new Exception("Exponent expMultiplied=[" + limitedOnEPSL(bise4, 64) + "] ergab nach der "
                                                            + "Berechnung keinen Skalar mehr!");

                                    // A common power factor is only taken when the product of the
                                    // two exponents is positive, which means both have the same
                                    // sign. With opposite signs the pair is skipped and equal
                                    // stays unchanged.
                                    if (MCScalar.Re(calced_expMultiplied.mcScalar) > 0)
                                    {
                                        // bse u. bsc sollte anschliessend parallel äquivalent sein!
                                        if (getEqualWithFactor(bise, biseBC, out ak, out bk, out dk, level + 1))
                                        {
                                            expResAB = localMath.eval(bise2, 0);
                                            if (!expResAB.isScalar())
                                                throw new Exception("Exponent abiExp=[" + limitedOnEPSL(bise2, 64) + "] ergab nach der "
                                                                    + "Berechnung keinen Skalar mehr!");

                                            expResBC = localMath.eval(bise3, 0);
                                            if (!expResBC.isScalar())
                                                throw new Exception("Exponent bcjExp=[" + limitedOnEPSL(bise3, 64) + "] ergab nach der "
                                                                    + "Berechnung keinen Skalar mehr!");

                                            // es wird geprüft, welcher Exponent kleiner ist, dieser wird von beiden abgezogen
                                            // und der Rest wird der jeweiligen Basis zugeschlagen.
                                            string holdResAB1 = string.Empty, holdRestAB = string.Empty, holdRestBC = string.Empty,
                                                holdCalced = string.Empty, holdRet4 = string.Empty, holdRet5 = string.Empty;
                                            string holdRet1, holdRet2, holdRet3;

                                            // The exponent with the smaller magnitude becomes the
                                            // shared exponent holdResAB1. Example: x^3 vs x^2
                                            // gives holdResAB1 = 2, so b gets bk^2 and the
                                            // remaining exponents are 1 and 0.
                                            if (Math.Abs(MCScalar.Re(expResAB.mcScalar)) - Math.Abs(MCScalar.Re(expResBC.mcScalar)) > 0)
                                            {
                                                holdResAB1 = checkPlausibility(bise3);
                                            }
                                            else
                                            {
                                                holdResAB1 = checkPlausibility(bise2);
                                            }

                                            // If bk is 1/y or -1/y, the power is built on y and
                                            // then inverted. This gives 1/y^e rather than (1/y)^e,
                                            // which matches how denominators are stored in the
                                            // operand lists.
                                            MCPlausibilityTerm termTypeBK = getTermTypeData(bk);
                                            if (termTypeBK.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                    string.Compare(((MCPlausibilityTermFraction)termTypeBK).num, "1") == 0)
                                            {
                                                string holdVar_1 = getPowerFunctionString(((MCPlausibilityTermFraction)termTypeBK).den, holdResAB1);
                                                doOperation(out holdCalced, MCExprSymbolicOp.MCOP_DIV, "1", holdVar_1);
                                            }
                                            else if (termTypeBK.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                         string.Compare(((MCPlausibilityTermFraction)termTypeBK).num, "-1") == 0)
                                            {
                                                doOperation(out string holdVar_2, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ((MCPlausibilityTermFraction)termTypeBK).den);
                                                holdVar_2 = getPowerFunctionString(holdVar_2, holdResAB1);
                                                doOperation(out holdCalced, MCExprSymbolicOp.MCOP_DIV, "1", holdVar_2);
                                            }
                                            else
                                            {
                                                holdCalced = getPowerFunctionString(bk, holdResAB1);
                                            }


                                            // Potenzfunktion, ist, weil der Rest ja im linken auch noch vorkommt, hat der Rest immer ohne Funktion zu verbleiben
                                            // der Rest entspricht dann dabei auch die Rück-Propagation der Division, die im Falle von negativer Potenz auch
                                            // in den Exponenten einfuzs. Beides oder negativ => treffen sich immer im Positiven, einmal als Verbilligung der
                                            // Potenz und einmal als Verteuerung wegen konstantem Faktor vor der Potenz-Funktion.
                                            if (termAB_neg_propagate && termBC_neg_propagate)
                                            {
                                                // When both power factors carried a minus, that
                                                // minus is moved into the shared factor. Only one of
                                                // the two residuals (the ab or the bc one) is
                                                // negated further down.
                                                doOperation(out holdCalced, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdCalced);

                                            }

                                            // The base of ab must divide by bk, because bk came
                                            // from comparing this same base. holdRet1 then holds
                                            // the part of the ab base that is not shared.
                                            if (!getEqualWithFactor(bise, bk, out holdRet1, out holdRet2, out holdRet3, level + 1))
                                            {
                                                throw new Exception("Inconsistenz beim Dividieren eines Multipliers!\r\n"
                                                                    + "mul_abi=[" + limitedOnEPSL(bise, 64) + "] u. " + "bSub=[" + bk + "]");
                                            }

                                            // The rest exponent for ab is its own exponent minus
                                            // the shared one. Example: 3 - 2 = 1 leaves bk^1 in
                                            // the ab list.
                                            doOperation(out holdRestAB, MCExprSymbolicOp.MCOP_MINUS, bise2, holdResAB1);
                                            holdRestAB = checkPlausibility(holdRestAB);

                                            if (termTypeBK.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                    string.Compare(((MCPlausibilityTermFraction)termTypeBK).num, "1") == 0)
                                            {
                                                holdRet5 = getPowerFunctionString(((MCPlausibilityTermFraction)termTypeBK).den, holdRestAB);
                                                // The ab operand is replaced by bk^rest. The empty
                                                // first argument puts it into the denominator slot
                                                // when bk was of the form 1/y.
                                                localPOFL_ab[iab] = new MCPlbSumOperand(string.Empty, holdRet5);
                                            }
                                            else if (termTypeBK.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                         string.Compare(((MCPlausibilityTermFraction)termTypeBK).num, "-1") == 0)
                                            {
                                                doOperation(out string holdVar_3, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ((MCPlausibilityTermFraction)termTypeBK).den);
                                                holdRet5 = getPowerFunctionString(holdVar_3, holdRestAB);
                                                localPOFL_ab[iab] = new MCPlbSumOperand(string.Empty, holdRet5);
                                            }
                                            else
                                            {
                                                holdRet5 = getPowerFunctionString(bk, holdRestAB);
                                                localPOFL_ab[iab] = new MCPlbSumOperand(holdRet5, string.Empty);
                                            }

                                            MCPlausibilityTerm termTypeRet1 = getTermTypeData(holdRet1);
                                            if (termTypeRet1.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                    string.Compare(((MCPlausibilityTermFraction)termTypeRet1).num, "1") == 0)
                                            {
                                                holdRet5 = getPowerFunctionString(((MCPlausibilityTermFraction)termTypeRet1).den, bise2);
                                                if (termAB_neg_propagate && !termBC_neg_propagate)
                                                {
                                                    // Only ab carried a minus that was not absorbed into
                                                    // the shared factor, so it stays with the ab
                                                    // residual.
                                                    doOperation(out holdRet5, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdRet5);
                                                }
                                                // The non-shared part of the base is inserted right
                                                // after the current entry with the full exponent.
                                                // The pre-increment moves iab past it so the loop
                                                // does not compare it again.
                                                localPOFL_ab.Insert(++iab, new MCPlbSumOperand(string.Empty, holdRet5));
                                            }
                                            else if (termTypeRet1.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                         string.Compare(((MCPlausibilityTermFraction)termTypeRet1).num, "-1") == 0)
                                            {
                                                doOperation(out string holdVar_4, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ((MCPlausibilityTermFraction)termTypeRet1).den);
                                                holdRet5 = getPowerFunctionString(holdVar_4, bise2);
                                                if (termAB_neg_propagate && !termBC_neg_propagate)
                                                {
                                                    doOperation(out holdRet5, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdRet5);
                                                }
                                                localPOFL_ab.Insert(++iab, new MCPlbSumOperand(string.Empty, holdRet5));
                                            }
                                            else
                                            {
                                                holdRet5 = getPowerFunctionString(holdRet1, bise2);
                                                if (termAB_neg_propagate && !termBC_neg_propagate)
                                                {
                                                    doOperation(out holdRet5, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdRet5);
                                                }
                                                localPOFL_ab.Insert(++iab, new MCPlbSumOperand(holdRet5, string.Empty));
                                            }

                                            // Same split for the bc base. holdRet3 is the part of
                                            // the bc base that is not shared.
                                            if (!getEqualWithFactor(bk, biseBC, out holdRet1, out holdRet2, out holdRet3, level + 1))
                                            {
                                                throw new Exception("Inconsistenz beim Dividieren eines Multipliers!\r\n"
                                                                    + "bSub=[" + bk + "] u. " + "mul_bcj=[" + limitedOnEPSL(biseBC, 64) + "]");
                                            }

                                            // Example: exponents 2 and 3 with shared exponent 2
                                            // leave a bc rest exponent of 1.
                                            doOperation(out holdRestBC, MCExprSymbolicOp.MCOP_MINUS, bise3, holdResAB1);
                                            holdRestBC = checkPlausibility(holdRestBC);

                                            if (termTypeBK.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                    string.Compare(((MCPlausibilityTermFraction)termTypeBK).num, "1") == 0)
                                            {
                                                holdRet4 = getPowerFunctionString(((MCPlausibilityTermFraction)termTypeBK).den, holdRestBC);
                                                localPOFL_bc[ibc] = new MCPlbSumOperand(string.Empty, holdRet4);
                                            }
                                            else if (termTypeBK.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                         string.Compare(((MCPlausibilityTermFraction)termTypeBK).num, "-1") == 0)
                                            {
                                                doOperation(out string holdVar_5, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ((MCPlausibilityTermFraction)termTypeBK).den);
                                                holdRet4 = getPowerFunctionString(holdVar_5, holdRestBC);
                                                localPOFL_bc[ibc] = new MCPlbSumOperand(string.Empty, holdRet4);
                                            }
                                            else
                                            {
                                                holdRet4 = getPowerFunctionString(bk, holdRestBC);
                                                localPOFL_bc[ibc] = new MCPlbSumOperand(holdRet4, string.Empty);
                                            }


                                            MCPlausibilityTerm termTypeRet3 = getTermTypeData(holdRet3);
                                            if (termTypeRet3.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                    string.Compare(((MCPlausibilityTermFraction)termTypeRet3).num, "1") == 0)
                                            {
                                                holdRet4 = getPowerFunctionString(((MCPlausibilityTermFraction)termTypeRet3).den, bise3);
                                                if (!termAB_neg_propagate && termBC_neg_propagate)
                                                {
                                                    doOperation(out holdRet4, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdRet4);

                                                }
                                                // The pre-increment on ibc skips the freshly
                                                // inserted residual in the inner loop.
                                                localPOFL_bc.Insert(++ibc, new MCPlbSumOperand(string.Empty, holdRet4));
                                            }
                                            else if (termTypeRet3.getTermType() == MCPlausibilityTermType.FRACTION &&
                                                         string.Compare(((MCPlausibilityTermFraction)termTypeRet3).num, "-1") == 0)
                                            {
                                                doOperation(out string holdVar_6, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, ((MCPlausibilityTermFraction)termTypeRet3).den);
                                                holdRet4 = getPowerFunctionString(holdVar_6, bise3);
                                                if (!termAB_neg_propagate && termBC_neg_propagate)
                                                {
                                                    doOperation(out holdRet4, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdRet4);
                                                }
                                                localPOFL_bc.Insert(++ibc, new MCPlbSumOperand(string.Empty, holdRet4));
                                            }
                                            else
                                            {
                                                holdRet4 = getPowerFunctionString(holdRet3, bise3);
                                                if (!termAB_neg_propagate && termBC_neg_propagate)
                                                {
                                                    doOperation(out holdRet4, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, holdRet4);
                                                }
                                                localPOFL_bc.Insert(++ibc, new MCPlbSumOperand(holdRet4, string.Empty));
                                            }

                                            // b collects the shared power factor. The lists now
                                            // hold only the residuals, and a and c are rebuilt
                                            // from them after the loops.
                                            doOperation(out b, MCExprSymbolicOp.MCOP_MUL, b, holdCalced);
                                            equal = true;
                                        }
                                    } // end of if (MCScalar.Re(calced_expMultiplied.mcScalar) > 0) {...}
                                }
                                // Konstanter und generischer Faktor: Gleichheitsmethode im Zähler
                                else if (localPOFL_ab[iab].hasNumerator() && localPOFL_bc[ibc].hasNumerator())
                                {
                                    // Numerator pairs are compared recursively. On success each
                                    // operand keeps only its residual (ak, dk) and the shared part
                                    // is multiplied into b.
                                    if (getEqualWithFactor(localPOFL_ab[iab].numerator, localPOFL_bc[ibc].numerator, out ak, out bk, out dk, level + 1))
                                    {
                                        localPOFL_ab[iab].numerator = ak;
                                        localPOFL_bc[ibc].numerator = dk;

                                        doOperation(out b, MCExprSymbolicOp.MCOP_MUL, b, bk);
                                        equal = true;
                                    }
                                }
                                // Konstanter und generischer Faktor: Gleichheitsmethode im Nenner
                                else if (localPOFL_ab[iab].hasDenominator() && localPOFL_bc[ibc].hasDenominator())
                                {
                                    if (getEqualWithFactor(localPOFL_ab[iab].denominator, localPOFL_bc[ibc].denominator, out ak, out bk, out dk, level + 1))
                                    {
                                        localPOFL_ab[iab].denominator = ak;
                                        localPOFL_bc[ibc].denominator = dk;
                                        // A factor shared between the denominators divides b
                                        // rather than multiplying it.
                                        doOperation(out b, MCExprSymbolicOp.MCOP_DIV, b, bk);
                                        equal = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // ein gemeinsamer Faktor von 1 bzw. -1 ist kein Ergebnis
                if (string.Compare(b, "1") == 0 || string.Compare(b, "-1") == 0)
                {
                    equal = false;
                }

                if (equal)
                {
                    // a and c are the products of all residual operands, numerators multiplied and
                    // denominators divided in. Start value "1" keeps the product neutral.
                    for (int iab = 0; iab < localPOFL_ab.Count; iab++)
                    {
                        if (localPOFL_ab[iab].hasNumerator())
                            doOperation(out a, MCExprSymbolicOp.MCOP_MUL, a, localPOFL_ab[iab].numerator);
                        else
                            doOperation(out a, MCExprSymbolicOp.MCOP_DIV, a, localPOFL_ab[iab].denominator);
                    }
                    for (int ibc = 0; ibc < localPOFL_bc.Count; ibc++)
                    {
                        if (localPOFL_bc[ibc].hasNumerator())
                            doOperation(out c, MCExprSymbolicOp.MCOP_MUL, c, localPOFL_bc[ibc].numerator);
                        else
                            doOperation(out c, MCExprSymbolicOp.MCOP_DIV, c, localPOFL_bc[ibc].denominator);
                    }
                }
            }
            // eine Seite ist eine Liste, die andere eine Summe
            else if (localPOFL_ab != null || localPOFL_bc != null)
            {
                string sumTermExpr = string.Empty;
                if (localPOFL_ab != null)
                {
                    targetPOFL = localPOFL_ab;
                    abcType = termTypeBC;
                    localTerm = termBC;
                    sumTermExpr = bc;
                }
                else if (localPOFL_bc != null)
                {
                    targetPOFL = localPOFL_bc;
                    abcType = termTypeAB;
                    localTerm = termAB;
                    sumTermExpr = ab;
                }

                if (targetPOFL == null)
                    throw new Exception("Interner Datenfehler!: localPOFL=null, obwohl localPOFL an dieser Stelle !=null sein müsste!");

                if (abcType != MCPlausibilityTermType.SUM)
                    throw new Exception("Interner Datenfehler!: term=[" + abcType.ToString() + "]!=SUM, obwohl hier an dieser Stelle eine "
                                        + "Liste mit einer Summe verglichen werden müsste!");

                string operand;
                string retA = string.Empty, retB = string.Empty, retC = string.Empty;
                string factorA = string.Empty, factorB = string.Empty, factorC = string.Empty;
                equal = false;

                for (int iop = 0; iop < targetPOFL.Count; iop++)
                {
                    operand = targetPOFL[iop].getOperand();
                    MCPlausibilityTerm termOperand = getTermTypeData(operand);
                    MCPlausibilityTerm termSum = getTermTypeData(sumTermExpr);

                    // Once the remaining sum is no longer a SUM, the rest of the list operands
                    // cannot match it and go straight into a.
                    if (termSum.getTermType() != MCPlausibilityTermType.SUM)
                    {
                        doOperation(out a, targetPOFL[iop].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, a, operand);
                    }
                    else
                    {
                        ((MCPlausibilityTermSum)termSum).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.DESCENDING_COUNT);
                        bool found = false;

                        if (targetPOFL[iop].hasNumerator() && termOperand.getTermType() == MCPlausibilityTermType.SUM)
                        {
                            if (getEqualWithFactor(operand, sumTermExpr, out retA, out retB, out retC, level + 1))
                            {
                                doOperation(out factorA, targetPOFL[iop].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, "1", retA);
                                factorB = retB;
                                factorC = retC;
                                found = true;
                            }
                        }
                        else if (targetPOFL[iop].hasNumerator() && termOperand.getTermType() == MCPlausibilityTermType.FUNCTION &&
                                 ((MCPlausibilityTermFunction)termOperand).fct.isPowerFunction())
                        {
                            string powerBase, powerExp, sumExpr;
                            string expReduce = "1";
                            isSinglePowerFunction(((MCPlausibilityTermFunction)termOperand).fct.name + ((MCPlausibilityTermFunction)termOperand).arg,
                                                  out powerBase, out powerExp, false);
                            bool sumNegative;

                            MCPlausibilityTerm termBase = getTermTypeData(powerBase);
                            if (termBase.getTermType() == MCPlausibilityTermType.FUNCTION && ((MCPlausibilityTermFunction)termBase).fct.isPowerFunction())
                            {
                                equal = false;
                                return equal;
                            }

                            // Summe ohne Vorzeichen des gesamten Terms zusammensetzen
                            sumExpr = "0";
                            for (int isum = 0; isum < ((MCPlausibilityTermSum)termSum).sumList.Count; isum++)
                            {
                                string sumOp = ((MCPlausibilityTermSum)termSum).sumList[isum].numerator;
                                if (((MCPlausibilityTermSum)termSum).sumList[isum].hasDenominator())
                                {
                                    doOperation(out sumOp, MCExprSymbolicOp.MCOP_DIV, sumOp, ((MCPlausibilityTermSum)termSum).sumList[isum].denominator);
                                }
                                doOperation(out sumExpr, MCExprSymbolicOp.MCOP_PLUS, sumExpr, sumOp);
                            }
                            sumNegative = termSum.negative;

                            // If the power base matches the sum, base^e is split as retA^e *
                            // retB^(e-1) times the shared retB. Example: (2s)^2 vs s gives a part
                            // of 4*s and b = s.
                            if (getEqualWithFactor(powerBase, sumExpr, out retA, out retB, out retC, level + 1))
                            {
                                found = true;
                                powerExp = checkPlausibility(powerExp);
                                retA = getPowerFunctionString(retA, powerExp);

                                doOperation(out string expMinusOne, MCExprSymbolicOp.MCOP_MINUS, powerExp, expReduce);
                                expMinusOne = checkPlausibility(expMinusOne);
                                doOperation(out retA, MCExprSymbolicOp.MCOP_MUL, retA, getPowerFunctionString(retB, expMinusOne));

                                doOperation(out factorA, targetPOFL[iop].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, "1", retA);
                                factorB = retB;
                                factorC = retC;

                                // Both negative cancel into b. Otherwise the single minus follows
                                // its side, into a or into c.
                                if (termOperand.negative && sumNegative)
                                {
                                    doOperation(out factorB, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, factorB);
                                }
                                else if (termOperand.negative)
                                {
                                    doOperation(out factorA, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, factorA);
                                }
                                else if (sumNegative)
                                {
                                    doOperation(out factorC, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, factorC);
                                }
                            }
                        }
                        else if (termOperand.getTermType() != MCPlausibilityTermType.SUM)
                        {
                            string abf = string.Empty;
                            if (targetPOFL[iop].hasDenominator())
                            {
                                doOperation(out abf, MCExprSymbolicOp.MCOP_DIV, "1", operand);
                            }
                            else
                            {
                                abf = operand;
                            }

                            // gemeinsamen Faktor über alle Summanden bestimmen
                            string recAbf = abf;
                            foreach (MCPlbSumDetailOperand sumDetail in ((MCPlausibilityTermSum)termSum).sumList)
                            {
                                string sumDetailOp;
                                if (sumDetail.hasDenominator())
                                {
                                    doOperation(out sumDetailOp, MCExprSymbolicOp.MCOP_DIV, sumDetail.numerator, sumDetail.denominator);
                                }
                                else
                                {
                                    sumDetailOp = sumDetail.numerator;
                                }

                                if (getEqualWithFactor(recAbf, sumDetailOp, out retA, out retB, out retC, level + 1))
                                {
                                    recAbf = retB;
                                    found = true;
                                }
                                else
                                {
                                    found = false;
                                    break;
                                }
                            }

                            if (found)
                            {
                                // factorA is the part of the operand outside the common factor
                                // found over all summands.
                                if (getEqualWithFactor(abf, recAbf, out retA, out retB, out retC, level + 1))
                                {
                                    factorA = retA;
                                }
                                else
                                {
                                    throw new Exception("Interner Fehler in getEqualWithFactor(): Inconsistenz beim Bestimmen von ak!\r\nabf=["
                                                        + limitedOnEPSL(abf, 64) + "] u. recAbf=[" + limitedOnEPSL(recAbf, 64) + "]");
                                }

                                factorB = recAbf;
                                // factorC is the sum divided by the common factor, summand by
                                // summand, starting from "0".
                                factorC = "0";
                                foreach (MCPlbSumDetailOperand sumDetail in ((MCPlausibilityTermSum)termSum).sumList)
                                {
                                    string tmpSumOp;
                                    if (sumDetail.hasDenominator())
                                    {
                                        doOperation(out tmpSumOp, MCExprSymbolicOp.MCOP_DIV, sumDetail.numerator, sumDetail.denominator);
                                    }
                                    else
                                    {
                                        tmpSumOp = sumDetail.numerator;
                                    }

                                    if (getEqualWithFactor(recAbf, tmpSumOp, out retA, out retB, out retC, level + 1))
                                    {
                                        doOperation(out factorC, MCExprSymbolicOp.MCOP_PLUS, factorC, retC);
                                    }
                                    else
                                    {
                                        throw new Exception("Interner Fehler in getEqualWithFactor(): Inconsistenz beim Bestimmen von ck!\r\nrecAbf=["
                                                            + limitedOnEPSL(recAbf, 64) + "] u. tmpSumOp=[" + limitedOnEPSL(tmpSumOp, 64) + "]");
                                    }
                                }

                                if (termSum.negative)
                                {
                                    doOperation(out factorC, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, factorC);
                                }
                            }
                        }

                        if (!found)
                        {
                            doOperation(out a, targetPOFL[iop].hasNumerator() ? MCExprSymbolicOp.MCOP_MUL : MCExprSymbolicOp.MCOP_DIV, a, operand);
                        }
                        else
                        {
                            equal = true;
                            doOperation(out a, MCExprSymbolicOp.MCOP_MUL, a, factorA);
                            // The matched remainder of the sum becomes the target for the next
                            // list operand, so later operands can take further factors from it.
                            sumTermExpr = factorC;
                            doOperation(out b, MCExprSymbolicOp.MCOP_MUL, b, factorB);
                            c = factorC;
                        }
                    }
                }

                // war die Summe der 1. Ausdruck, so sind a und c vertauscht
                if (equal && termTypeAB == MCPlausibilityTermType.SUM)
                {
                    string swap = a;
                    a = c;
                    c = swap;
                }
            }
            // beide Ausdrücke sind Summen
            else if (termTypeAB == MCPlausibilityTermType.SUM && termTypeBC == MCPlausibilityTermType.SUM)
            {
                string sumA = string.Empty;
                string sumB = string.Empty;
                string sumC = string.Empty;

                // When the summand counts differ, summands cannot be paired one to one. Instead
                // each sum's own common factor is split off and only those factors are compared.
                if (((MCPlausibilityTermSum)termAB).sumList.Count != ((MCPlausibilityTermSum)termBC).sumList.Count)
                {
                    equal = false;
                    string restAB = string.Empty;
                    string restBC = string.Empty;
                    bool bothNegative = false;

                    // Both sums negative: the flags on the term objects are cleared so the common
                    // factors are taken without sign, and the minus is moved into b.
                    if (termAB.negative && termBC.negative)
                    {
                        bothNegative = true;
                        termAB.negative = false;
                        termBC.negative = false;
                    }

                    bool hasCommonAB = getCommonFactorOfSum((MCPlausibilityTermSum)termAB, out sumA, out restAB, level + 1);
                    bool hasCommonBC = getCommonFactorOfSum((MCPlausibilityTermSum)termBC, out sumB, out restBC, level + 1);

                    if (hasCommonAB && hasCommonBC)
                    {
                        string commonA, commonB, commonC;
                        equal = getEqualWithFactor(sumA, sumB, out commonA, out commonB, out commonC, level + 1);
                        if (equal)
                        {
                            doOperation(out a, MCExprSymbolicOp.MCOP_MUL, commonA, restAB);
                            doOperation(out c, MCExprSymbolicOp.MCOP_MUL, commonC, restBC);
                            b = commonB;
                            if (bothNegative)
                            {
                                doOperation(out b, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, commonB);
                            }
                        }
                    }
                }
                else
                {
                    string refA = string.Empty;
                    string factorSum = string.Empty;
                    string refC = string.Empty;
                    bool matched = false;

                    // 1. Durchlauf absteigend, 2. Durchlauf aufsteigend sortiert
                    for (int sortPass = 0; sortPass < 2 && !matched; sortPass++)
                    {
                        // usedBC is sized by the ab count. This works because this branch is only
                        // reached with equal summand counts, and it marks bc summands already
                        // paired.
                        bool[] usedBC = new bool[((MCPlausibilityTermSum)termAB).sumList.Count];
                        bool foundMatch;
                        for (int idx = 0; idx < usedBC.Length; idx++)
                        {
                            usedBC[idx] = false;
                        }

                        refA = string.Empty;
                        factorSum = string.Empty;
                        refC = string.Empty;

                        if (sortPass == 0)
                        {
                            ((MCPlausibilityTermSum)termAB).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.DESCENDING_COUNT);
                            ((MCPlausibilityTermSum)termBC).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.DESCENDING_COUNT);
                        }
                        else
                        {
                            ((MCPlausibilityTermSum)termAB).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.ASCENDING_COUNT);
                            ((MCPlausibilityTermSum)termBC).sortForComplexity(MCPlausibilityTermSum.MCPlbSumSortInfo.MCSortDir.ASCENDING_COUNT);
                        }

                        foundMatch = false;
                        for (int iAB = 0; iAB < ((MCPlausibilityTermSum)termAB).sumList.Count; iAB++)
                        {
                            string opAB = ((MCPlausibilityTermSum)termAB).sumList[iAB].numerator;
                            if (((MCPlausibilityTermSum)termAB).sumList[iAB].hasDenominator())
                            {
                                doOperation(out opAB, MCExprSymbolicOp.MCOP_DIV, opAB, ((MCPlausibilityTermSum)termAB).sumList[iAB].denominator);
                            }

                            foundMatch = false;
                            for (int iBC = 0; iBC < ((MCPlausibilityTermSum)termBC).sumList.Count; iBC++)
                            {
                                if (usedBC[iBC])
                                    continue;

                                string opBC = ((MCPlausibilityTermSum)termBC).sumList[iBC].numerator;
                                if (((MCPlausibilityTermSum)termBC).sumList[iBC].hasDenominator())
                                {
                                    doOperation(out opBC, MCExprSymbolicOp.MCOP_DIV, opBC, ((MCPlausibilityTermSum)termBC).sumList[iBC].denominator);
                                }

                                bool isEqual = getEqualWithFactor(opAB, opBC, out sumA, out sumB, out sumC, level + 1);
                                bool negAB, negBC;

                                // der letzte Summand darf auch ohne eigenen Faktor zu den bisherigen Bezugstermen passen
                                if (!isEqual && iAB == ((MCPlausibilityTermSum)termAB).sumList.Count - 1 &&
                                    isEqualOrNegativeMathExpression(opAB, refA, out negAB, level + 1) &&
                                    isEqualOrNegativeMathExpression(opBC, refC, out negBC, level + 1) && negAB == negBC)
                                {
                                    sumA = refA;
                                    sumB = negAB ? "-1" : "1";
                                    sumC = refC;
                                    isEqual = true;
                                }

                                if (isEqual)
                                {
                                    // The first pair fixes the reference residuals refA and refC,
                                    // and its shared part starts factorSum.
                                    if (factorSum.Length == 0)
                                    {
                                        refA = sumA;
                                        refC = sumC;
                                        factorSum = sumB;
                                        usedBC[iBC] = true;
                                        foundMatch = true;
                                        break;
                                    }

                                    bool negRefA, negRefC;
                                    // Later pairs must have the same residuals as the first, up to
                                    // sign. Their shared parts are then added into b. Example:
                                    // 2x+2y vs 3x+3y gives a = 2, c = 3, b = x+y.
                                    if (isEqualOrNegativeMathExpression(refA, sumA, out negRefA, level + 1) &&
                                        isEqualOrNegativeMathExpression(refC, sumC, out negRefC, level + 1))
                                    {
                                        // The residual signs differ, so this pairing does not hold
                                        // the common ratio.
                                        if (negRefA != negRefC)
                                            break;

                                        doOperation(out string checkExpr, MCExprSymbolicOp.MCOP_MUL, refA, sumB);
                                        checkExpr = checkPlausibility(checkExpr);

                                        bool negCheck;
                                        // The ab summand must rebuild as refA times the shared
                                        // part. A mismatch in sign turns the addition into a
                                        // subtraction.
                                        if (!isEqualOrNegativeMathExpression(opAB, checkExpr, out negCheck, level + 1))
                                            break;

                                        doOperation(out factorSum, !negCheck ? MCExprSymbolicOp.MCOP_PLUS : MCExprSymbolicOp.MCOP_MINUS, factorSum, sumB);
                                        usedBC[iBC] = true;
                                        foundMatch = true;
                                        break;
                                    }
                                }
                            }

                            // An ab summand with no partner ends this sort pass, and the next
                            // order is tried.
                            if (!foundMatch)
                                break;
                        }

                        if (foundMatch)
                        {
                            matched = true;
                        }
                    }

                    if (!matched)
                    {
                        equal = false;
                        return equal;
                    }

                    // All three parts must be non-empty to count as a match.
                    if (refA.Length > 0 && factorSum.Length > 0 && refC.Length > 0)
                    {
                        a = refA;
                        b = factorSum;
                        c = refC;
                        if (termAB.negative)
                        {
                            doOperation(out a, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, a);
                        }
                        if (termBC.negative)
                        {
                            doOperation(out c, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, c);
                        }
                        equal = true;
                    }
                    else
                    {
                        equal = false;
                        return equal;
                    }
                }
            }
            else
            {
                throw new Exception("Unexpected case der Eingangsparameter und ihren Typunterscheidungen in getEqualWithFactor()!:\r\n"
                                    + "termType_ab=[" + termTypeAB.ToString() + "] mit ab=[" + limitedOnEPSL(ab, 64) + "] und\r\n"
                                    + "termType_bc=[" + termTypeBC.ToString() + "] mit bc=[" + limitedOnEPSL(bc, 64) + "]");
            }

            // zwei negative Rückgaben in a und c werden in b zusammengefasst
            if (equal && startsNegative(a, out string aPlain) && startsNegative(c, out string cPlain) &&
                !isToBraceableMulOperand(a) && !isToBraceableMulOperand(c))
            {
                a = aPlain;
                c = cPlain;
                doOperation(out b, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, b);
            }
            return equal;
        }
    }
}
