using System;
using System.Collections.Generic;

namespace SelvaVel
{
    /// <summary>
    /// Klasse für die Gruppen:
    /// 
    /// Gleichung 1: a²px²  --> Gleichung der Form: ∫dx a² + x²
    /// Gleichung 2: a²mx²  --> Gleichung der Form: ∫dx a² - x²
    /// 
    /// Einige Erläuterungen zu den neu einzuführenden Ersetzungsvariablen:
    /// 
    /// Y steht hier immer für den Primitivausdruck der jeweiligen Integrationsgruppe.
    /// X ist immer die gesamte Unbestimmte (deren Bezeichner nicht notwendigerweise der Buchstabe 'X' ist).
    /// </summary>
    public partial class MCExpressionIntegration : MCExpression
    {
        /// <summary>
        /// Das Integral -> Stammfunktion von
        /// 
        ///        1
        ///  -------------------
        ///     (a² + x²)^n
        /// </summary>
        private partial class MCIntGroupMCA2px2 : MCIntGroup
        {
            /// <summary>
            /// Eine Methode, die die gültigen Funktionen beschreibt:
            /// Der Exponent 'n' ist gültig wenn die folgenden Bedingungen erfüllt sind:
            /// 
            /// Brunner Int-Nr.       Gültigkeitsbedingung
            ///     72                    n<-3
            ///     68                    n<-3
            ///     64                    n<-3
            ///     60                    n<-3
            /// 
            /// Die Methode soll per Delegation bei jedem Muster-Integral des Integralgruppentyps genau einmal aufgerufen werden wenn die Funktion > checkValidFcts<
            /// </summary>
            /// <param name="mcPattern"></param>
            /// <returns></returns>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;
                MCIntTableSymbol mcIntSym;
                MCSymTab mcSymTab;

                // The lookup is by the symbol name "n"; if solve is changed to skip adding n
                // before patterns are checked, this method throws instead of returning false.
                mcIntSym = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                if (mcIntSym == null)
                {
                    // Dies ist ein krasser Programmier-Fehler, der während einer Integration nicht auftreten soll, da das Zwischenergebnis 'n' hinreichend explizit in der Programm-Logik berechnet wird.
                    throw new Exception(@"Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }
                // n is evaluated again here rather than taking the stored string, so isRealScalar
                // can reject a value that did not reduce to a real number.
                mcSymTab = mcExpressionEval.eval(mcIntSym.mcFct.fctStr, 0);
                if (mcSymTab.isRealScalar())
                {
                    double powerToCheck = mcSymTab.mcScalar.d_value;

                    switch (mcPattern.mcBrIntNr)
                    {
                        case 60:
                        case 64:
                        case 68:
                        case 72:
                            {
                                // Only whole numbers below -3 pass, so n = -4 is accepted while n
                                // = -3 or n = -3.5 is rejected.
                                isValid = MCScalar.isGanzZahl(powerToCheck) && powerToCheck < -3.0;
                                break;
                            }
                        // Reaching this branch means a table entry was wired to this check without
                        // having a case here; every pattern number that uses this check must be
                        // listed above.
                        default:
                            {
                                // Dies ist ein krasser Programmier-Fehler, der während einer Integration nicht auftreten soll, da das Zwischenergebnis 'n' hinreichend explizit in der Programm-Logik berechnet wird.
                                throw new Exception(@"Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" + "\r\n" +
                                    @"case:" + @" [" + mcPattern.mcBrIntNr.ToString() + @"]");
                            }
                    }
                }
                else
                {
                    // Dies ist ein krasser Programmier-Fehler, der während einer Integration nicht auftreten soll, da das Zwischenergebnis 'n' hinreichend explizit in der Programm-Logik berechnet wird.
                    throw new Exception(@"Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }

                // On rejection errorText is filled but the caller keeps scanning the pattern list,
                // so a later matching pattern can still succeed and the text is then stale.
                if (!isValid)
                {
                    errorText = @"Das Zwischenergebnis 'n' wurde zu n=[" + mcSymTab.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]" +
                        " berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten." + "\r\n\r\n" +
                        "Integral:" + " " + "[" + mcPattern.initialForm + @"]";
                }
                return isValid;
            }

            /// <summary>
            /// Im Konstruktor wird die zugehörige Polstellenliste der der Integralgruppe zugeordnet
            /// </summary>
            /// <param name="mcTEI"></param>
            /// <param name="mcIP"></param>
            /// <param name="tIntVar"></param>
            public MCIntGroupMCA2px2(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                // The single delegate sits at index 0, which is the index that table patterns
                // assign through isValidFctIndex.
                isValidFcts = new isValidFctDelegate[1];
                isValidFcts[0] = new isValidFctDelegate(isValidPowered_n);

                // The array order is relied on by attachPoles: index 0 is the pole at 0 and index
                // 1 the pole at -b/c.
                mcIntPoleArray = new MCIntPole[2];
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("-b/c");
            }

            /// <summary>
            /// In Abhängigkeit der Brunner-Nummer des Resultats werden ggf. die zugehörigen Polstellen an das Ergebnis angehangen.
            /// 
            /// Brunner-Nummer       Polstellenliste
            ///     57                  <leer>
            ///     61                  <leer>
            ///     65                  <leer>
            ///     69                  <leer>
            /// 
            ///     73-81                0
            /// 
            ///     82                   -b/c
            /// 
            ///     83-96               <leer>
            /// 
            /// </summary>
            /// <param name="result"></param>
            protected override void attachPoles(MCIntResult result)
            {
                // A group without a pole array or a result without a pole list simply gets no
                // poles, not an error.
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }

                int mcBrIntNr = result.mcPattern.mcBrIntNr;
                int poleIndex = 0;        // Brunner-Nummer 73-81; Pole: 0

                // The two ranges do not overlap, so at most one pole is added for this group.
                if (73 <= mcBrIntNr && mcBrIntNr <= 81)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }

                poleIndex = 1;        // Brunner-Nummer 82; Pole: -b/c

                if (mcBrIntNr == 82)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
            }

            /// <summary>
            /// Integriert den als Eingabe gegebenen Integranden (in dieser Integrationsgruppentyp-Klasse: bezüglich der Integrationsgruppe a²+x²)
            /// 
            /// <para>1) Zuerst werden die Werte der eingegebenen Integrand-'Teilglieder' a, b und c ermittelt und als Variable ins Symboltabelle eingetragen</para>
            /// <para>2) nachfolgend werden n, X, Y und x ebenfalls als Variablen in die Symboltabelle eingetragen</para>
            /// <para>3) Die Symboltabelle wird lokal aufbereitet → mit dieser wird das passende Muster-Integral gesucht und ein Ergebnis erzeugt</para>
            /// <para>Schlägt die Integration fehl, weil der Integrand in Eingabeform
            /// nicht dem Muster entspricht, wird null zurückgegeben und errorText enthält ggf. die Fehlerbeschreibung</para>
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                // The powers of plain x factors are summed into a_power starting from "0", so an
                // integrand with no bare x factor matches patterns that expect x^0.
                string a_power = @"0";
                // An empty gx_power or fx_power means that part has not yet been seen; the
                // emptiness is used both to reject duplicates and to choose the pattern type
                // afterwards.
                string gx_power = string.Empty;     // für a²+x²;
                string fx_power = string.Empty;     // für ax+b;

                MCPolynomialElement element;
                MCIntTableSymbol mcIntSym;
                MCIntResult result = null;
                errorText = string.Empty;

                foreach (MCIntFxOperand item in mcIntPart.fx)
                {
                    if (item.is_xPowered())
                    {
                        doOperation(out a_power, MCExprSymbolicOp.MCOP_PLUS, a_power, item.power_Str);        // Exponenten von x aufsummieren
                    }
                    else
                    {
                        // The collective group id is accepted as well, so a factor classified as
                        // the combined ±a²±x² form is treated here as a²+x².
                        if (item.groupId == MCIntPattern.MCIntGroupId.MCA2px2 || item.groupId == MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll)
                        {
                            if (gx_power.Length == 0)
                            {
                                gx_power = item.power_Str;
                                // The constant term is a², so a is stored as sqrt of its
                                // coefficient; with a² = 9 this gives a = sqrt(9) = 3.
                                element = item.X_elements?.Find(x => x.isOfPower(0));
                                if (element == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^2+x^2 konnte das Element a^2 nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("a", @"sqrt(" + element.coeffStr + @")", false);
                                symbolList.Add(mcIntSym);
                                element = item.X_elements?.Find(x => x.isOfPower(2));
                                // Only an x² coefficient that is the single number 1 is accepted;
                                // 2x² or a symbolic coefficient is rejected with an error text
                                // rather than rescaled.
                                if (element == null || !isSingleNumber(element.coeffStr, out var coeff) || coeff != 1.0)
                                {
                                    errorText = @"In der Integrationsgruppe a^2+x^2 hat der x^2-Koeffizient keinen gültigen Wert!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                                    return null;
                                }
                                // Y is the primitive for this group and depends on a and x, which
                                // are resolved later when the symbols are rendered.
                                mcIntSym = new MCIntTableSymbol(@"Y", @"atan(x/a)", true);
                                symbolList.Add(mcIntSym);

                                continue;
                            }
                            // A second a²+x² factor, even an identical one, ends the integration
                            // because only one exponent n can be held.
                            errorText = @"Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^2+x^2) und kann nicht integriert werden! ";
                            return null;
                        }
                        else if (item.groupId == MCIntPattern.MCIntGroupId.MCAxpB || item.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll)
                        {
                            if (fx_power.Length == 0)
                            {
                                fx_power = item.power_Str;
                                // In the linear factor the x¹ coefficient becomes c and the
                                // constant becomes b, so 2x+5 gives c = 2 and b = 5, matching the
                                // pole at -b/c = -2.5.
                                element = item.X_elements?.Find(x => x.isOfPower(1));
                                if (element == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^2+x^2 konnte das Element c nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("c", element.coeffStr, false);
                                symbolList.Add(mcIntSym);
                                element = item.X_elements?.Find(x => x.isOfPower(0));
                                if (element == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^2+x^2 konnte das Element b nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("b", element.coeffStr, false);
                                symbolList.Add(mcIntSym);

                                continue;
                            }
                            errorText = @"Das Integral enthält mehrere verschiedene Ausdrücke der Form (a*x+b) und kann nicht integriert werden! Falls die Ausdrücke im Nenner stehen, schafft evtl. eine Partialbruchzerlegung Abhilfe.";
                            return null;
                        }
                        // Any factor that is neither a bare x power nor one of the two accepted
                        // groups makes this group unable to handle the integrand.
                        errorText = @"Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + "\r\n" +
                            @"Hier in der Integrationsgruppe a^2+x^2 ist ein unbekannter Operand aufgetreten!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                        return null;
                    }
                }

                // #### Evaluation anstoßen, um den Exponenten gx_power zu vereinfachen ####
                MCExpressionEval T_eval = new MCExpressionEval(T.mcSymTabList);
                // The exponent is evaluated to a number here so that the pattern lookup below
                // compares a plain numeric string rather than the raw expression text; a symbolic
                // or complex exponent ends the integration with an error text instead of a result.
                MCSymTab eval_gx_power;
                eval_gx_power = T_eval.eval(gx_power, 0);
                if (eval_gx_power.isRealScalar())
                {
                    // The readable high-precision string is what isHit compares against, so the
                    // formatting here must match how the table patterns write their exponents.
                    gx_power = eval_gx_power.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = @"Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2+x^2 ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                // n is added only after it has been evaluated, because isValidPowered_n reads
                // exactly this entry and throws when it is missing.
                mcIntSym = new MCIntTableSymbol("n", gx_power, false);       // n := Exponent von (a²+x²)
                symbolList.Add(mcIntSym);

                mcIntSym = new MCIntTableSymbol("X", @"sqr(a)+sqr(x)", true);              // Gesamte Unbestimmte im als Funktion formulierten Integranden
                symbolList.Add(mcIntSym);

                mcIntSym = new MCIntTableSymbol("x", t, false);                    // Integrationsvariable x
                symbolList.Add(mcIntSym);

                // Rendering must come after all symbols are added, since entries such as Y and X
                // refer to a and x.
                renderSymbolList();

                createLocalSymbolList();

                // passendes Muster-Integral suchen: mit (cx+b)-Anteil oder nur mit (a²+x²)-Anteil
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    // With a linear factor present only two-part patterns are tried; without one
                    // only single-part patterns are tried, and the first hit in list order wins.
                    if (fx_power.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY && (mcPattern as MCIntPattern_XY).isHit(a_power, gx_power, fx_power) &&
                        checkValidFcts(mcPattern, ref errorText))
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                    else if (fx_power.Length == 0 && gx_power.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX && (mcPattern as MCIntPattern_X).isHit(a_power, gx_power) &&
                        checkValidFcts(mcPattern, ref errorText))
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }

                if (result != null)
                {
                    // Poles are attached before substitution so that their symbolic values are
                    // substituted together with the result.
                    attachPoles(result);                // ggf. die Liste der Polstellen an das Ergebnis anhängen
                    substituteSymbols(result);          // die Symbole im Ergebnis ersetzen
                }
                return result;
            }

            /// <summary>
            /// liefert den Typ der Integralgruppe
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCA2px2; }
        }

        /// <summary>
        /// This group keeps its own pattern list, holding only table entries of the a²-x² group,
        /// filled once by the static constructor.
        /// </summary>
        private class MCIntGroupMCA2mx2 : MCIntGroup
        {
            /// <summary>
            /// die zugehörigen Muster-Integrale der Integrationstabelle.
            /// Das statische (class-) Feld wird einmalig im static Klassen-Konstruktor initialisiert.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// einmalige Initialisierung der statischen Liste der Muster-Integrale
            /// </summary>
            static MCIntGroupMCA2mx2()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcInt in mcIntegrationTable)
                {
                    if (mcInt.mcGroupId == MCIntPattern.MCIntGroupId.MCA2mx2)
                    {
                        // Patterns with these numbers are bound to the exponent check at delegate
                        // index 0; all other entries of the group get no check.
                        switch (mcInt.mcBrIntNr)
                        {
                            case 60:
                                {
                                    mcInt.isValidFctIndex = new int[1] { 0 };
                                    break;
                                }
                            case 64:
                                {
                                    mcInt.isValidFctIndex = new int[1] { 0 };
                                    break;
                                }
                            case 68:
                                {
                                    mcInt.isValidFctIndex = new int[1] { 0 };
                                    break;
                                }
                            case 72:
                                {
                                    mcInt.isValidFctIndex = new int[1] { 0 };
                                    break;
                                }
                        }

                        mcIntPatternList.Add(mcInt);
                    }
                }
            }

            /// <summary>
            /// Eine Methode, die die gültigen Funktionen beschreibt:
            /// Der Exponent 'n' ist gültig wenn die folgenden Bedingungen erfüllt sind:
            /// 
            /// Brunner Int-Nr.       Gültigkeitsbedingung
            ///     72                    n<-3
            ///     68                    n<-3
            ///     64                    n<-3
            ///     60                    n<-3
            /// 
            /// Die Methode soll per Delegation bei jedem Muster-Integral des Integralgruppentyps genau einmal aufgerufen werden wenn die Funktion > checkValidFcts<
            /// </summary>
            /// <param name="mcPattern"></param>
            /// <returns></returns>
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText)
            {
                bool isValid = false;
                MCIntTableSymbol mcIntSym;
                MCSymTab mcSymTab;

                // The lookup is by the symbol name "n"; if solve is changed to skip adding n
                // before patterns are checked, this method throws instead of returning false.
                mcIntSym = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
                if (mcIntSym == null)
                {
                    // Dies ist ein krasser Programmier-Fehler, der während einer Integration nicht auftreten soll, da das Zwischenergebnis 'n' hinreichend explizit in der Programm-Logik berechnet wird.
                    throw new Exception(@"Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }
                mcSymTab = mcExpressionEval.eval(mcIntSym.mcFct.fctStr, 0);
                if (mcSymTab.isRealScalar())
                {
                    double powerToCheck = mcSymTab.mcScalar.d_value;
                    switch (mcPattern.mcBrIntNr)
                    {
                        case 60:
                        case 64:
                        case 68:
                        case 72:
                            {
                                // Only whole numbers below -3 pass, so n = -4 is accepted while n
                                // = -3 or n = -3.5 is rejected.
                                isValid = MCScalar.isGanzZahl(powerToCheck) && powerToCheck < -3.0;
                                break;
                            }
                        default:
                            {
                                // Dies ist ein krasser Programmier-Fehler, der während einer Integration nicht auftreten soll, da das Zwischenergebnis 'n' hinreichend explizit in der Programm-Logik berechnet wird.
                                throw new Exception(@"Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!" + "\r\n" +
                                    @"case:" + @" [" + mcPattern.mcBrIntNr.ToString() + @"]");
                            }
                    }
                }
                else
                {
                    // Dies ist ein krasser Programmier-Fehler, der während einer Integration nicht auftreten soll, da das Zwischenergebnis 'n' hinreichend explizit in der Programm-Logik berechnet wird.
                    throw new Exception(@"Bei der Integration konnte das Zwischenergebnis, der Exponent 'n', nicht als reeller Skalar berechnet werden!");
                }

                if (!isValid)
                {
                    errorText = @"Das Zwischenergebnis 'n' wurde zu n=[" + mcSymTab.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]" +
                        " berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten." + "\r\n\r\n" +
                        "Integral:" + " " + "[" + mcPattern.initialForm + @"]";
                }
                return isValid;
            }

            /// <summary>
            /// Im Konstruktor wird die zugehörige Polstellenliste der der Integralgruppe zugeordnet
            /// </summary>
            /// <param name="mcTEI"></param>
            /// <param name="mcIP"></param>
            /// <param name="tIntVar"></param>
            public MCIntGroupMCA2mx2(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new isValidFctDelegate[1];
                isValidFcts[0] = new isValidFctDelegate(isValidPowered_n);

                // Order matters for attachPoles: 0, -b/c, then a and -a at indices 2 and 3, which
                // are added as a pair.
                mcIntPoleArray = new MCIntPole[4];
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("-b/c");
                mcIntPoleArray[2] = new MCIntPoleSingle("a");
                mcIntPoleArray[3] = new MCIntPoleSingle("-a");
            }

            /// <summary>
            /// In Abhängigkeit der Brunner-Nummer des Resultats werden ggf. die zugehörigen Polstellen an das Ergebnis angehangen.
            /// 
            /// Brunner-Nummer       Polstellenliste
            ///     57-72                a, -a
            /// 
            ///     73-81                0, a, -a
            /// 
            ///     82                   -b/c, a, -a
            /// 
            ///     83-96               <leer>
            /// 
            /// </summary>
            /// <param name="result"></param>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }

                int mcBrIntNr = result.mcPattern.mcBrIntNr;
                int poleIndex = 0;        // Brunner-Nummer 73-81; Pole: 0

                if (73 <= mcBrIntNr && mcBrIntNr <= 81)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }

                poleIndex = 1;        // Brunner-Nummer 82; Pole: -b/c

                if (mcBrIntNr == 82)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }

                // The range 57 to 82 overlaps the two above, so a result numbered 75 gets 0, a and
                // -a, and one numbered 82 gets -b/c, a and -a.
                poleIndex = 2;        // Brunner-Nummer 57-82; Pole: a, -a

                if (57 <= mcBrIntNr && mcBrIntNr <= 82)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex + 1]);
                }
            }

            /// <summary>
            /// Integriert den als Eingabe gegebenen Integranden (in dieser Integrationsgruppentyp-Klasse: bezüglich der Integrationsgruppe a²-x²)
            /// <para>1) Zuerst werden die Werte der eingegebenen Integrand-'Teilglieder' a, b und c ermittelt und als Variable ins Symboltabelle eingetragen</para>
            /// <para>2) nachfolgend werden Y (abhängig von a und x), n, X und x ebenfalls als Variablen in die Symboltabelle eingetragen</para>
            /// <para>3) Die Symboltabelle wird lokal aufbereitet → mit dieser wird das passende Muster-Integral gesucht und ein Ergebnis erzeugt</para>
            /// <para>Schlägt die Integration fehl, weil der Integrand in Eingabeform
            /// nicht dem Muster entspricht, wird null zurückgegeben und errorText enthält ggf. die Fehlerbeschreibung</para>
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string a_power = @"0";
                string gx_power = string.Empty;     // für a²-x²;
                string fx_power = string.Empty;     // für ax+b;

                // This evaluator is created from T itself, before the loop, because a and the
                // value of x are needed inside the loop to choose Y.
                MCExpressionEval T_eval = new MCExpressionEval(T);   // Evaluator für die Werte von a, x und des Exponenten
                MCPolynomialElement pe;
                MCIntTableSymbol mcIntSym;
                MCIntResult result = null;
                errorText = string.Empty;

                foreach (MCIntFxOperand item in mcIntPart.fx)
                {
                    if (item.is_xPowered())
                    {
                        doOperation(out a_power, MCExprSymbolicOp.MCOP_PLUS, a_power, item.power_Str);        // Exponenten von x aufsummieren
                    }
                    else
                    {
                        if (item.groupId == MCIntPattern.MCIntGroupId.MCA2mx2 || item.groupId == MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll)
                        {
                            if (gx_power.Length == 0)
                            {
                                gx_power = item.power_Str;
                                pe = item.X_elements?.Find(x => x.isOfPower(0));
                                if (pe == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^2-x^2 konnte das Element a^2 nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("a", @"sqrt(" + pe.coeffStr + @")", false);
                                symbolList.Add(mcIntSym);
                                // a and x are evaluated numerically to choose between the two
                                // logarithmic forms of the primitive.
                                MCSymTab mcSymTab_a = T_eval.eval(mcIntSym.mcFct.fctStr, 0);
                                MCSymTab mcSymTab_x = T_eval.eval(t, 0);
                                if (mcSymTab_a.isRealScalar() && mcSymTab_x.isRealScalar())
                                {
                                    double a = mcSymTab_a.mcScalar.d_value;
                                    double x = mcSymTab_x.mcScalar.d_value;

                                    // For a = 2 and x = 1, |x| ≤ a selects log|(a+x)/(a-x)|/2; for
                                    // x = 3 the form log|(x+a)/(x-a)|/2 is used. A non-positive a
                                    // gives an error text.
                                    if (a > 0 && Math.Abs(x) <= a)
                                    {
                                        symbolList.Add(new MCIntTableSymbol("Y", @"log(abs((a+x)/(a-x)))/2", true));
                                    }
                                    else if (a > 0 && Math.Abs(x) > a)
                                    {
                                        symbolList.Add(new MCIntTableSymbol("Y", @"log(abs((x+a)/(x-a)))/2", true));
                                    }
                                    else
                                    {
                                        errorText = @"Das Integral kann nicht gelöst werden! Die Konstante a und der Wert x der" +
                                            " Integrationsgruppe a^2-x^2sind nicht plausibel!" + "\r\n";
                                        return null;
                                    }
                                }
                                else
                                {
                                    // This branch is reached when a or x is not a real scalar,
                                    // although the text it sets speaks of the exponent.
                                    errorText = @"Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2-x^2 ist kein reller Skalar!" + "\r\n";
                                    return null;
                                }
                                pe = item.X_elements?.Find(x => x.isOfPower(2));
                                // Only an x² coefficient of exactly -1 is accepted, so the factor
                                // must have the form a² - x².
                                if (pe == null || !isSingleNumber(pe.coeffStr, out var coeff) || coeff != -1.0)
                                {
                                    errorText = @"In der Integrationsgruppe a^2-x^2 hat der x^2-Koeffizient keinen gültigen Wert!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                                    return null;
                                }
                                continue;
                            }
                            errorText = @"Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^2-x^2) und kann nicht integriert werden! ";
                            return null;
                        }
                        else if (item.groupId == MCIntPattern.MCIntGroupId.MCAxpB || item.groupId == MCIntPattern.MCIntGroupId.MCAxpB_Coll)
                        {
                            if (fx_power.Length == 0)
                            {
                                fx_power = item.power_Str;
                                pe = item.X_elements?.Find(x => x.isOfPower(1));
                                if (pe == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^2-x^2 konnte das Element c nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("c", pe.coeffStr, false);
                                symbolList.Add(mcIntSym);
                                pe = item.X_elements?.Find(x => x.isOfPower(0));
                                if (pe == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^2-x^2 konnte das Element b nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("b", pe.coeffStr, false);
                                symbolList.Add(mcIntSym);

                                continue;
                            }
                            errorText = @"Das Integral enthält mehrere verschiedene Ausdrücke der Form (a*x+b) und kann nicht integriert werden! Falls die Ausdrücke im Nenner stehen, schafft evtl. eine Partialbruchzerlegung Abhilfe.";
                            return null;
                        }
                        errorText = @"Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + "\r\n" +
                            @"Hier in der Integrationsgruppe a^2-x^2 ist ein unbekannter Operand aufgetreten!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                        return null;
                    }
                }

                // #### Evaluation anstoßen, um den Exponenten gx_power zu vereinfachen ####
                MCSymTab eval_gx_power;
                eval_gx_power = T_eval.eval(gx_power, 0);
                if (eval_gx_power.isRealScalar())
                {
                    gx_power = eval_gx_power.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = @"Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^2-x^2 ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                mcIntSym = new MCIntTableSymbol("n", gx_power, false);       // n := Exponent von (a²-x²)
                symbolList.Add(mcIntSym);

                mcIntSym = new MCIntTableSymbol("X", @"sqr(a)-sqr(x)", true);              // Gesamte Unbestimmte im als Funktion formulierten Integranden
                symbolList.Add(mcIntSym);

                mcIntSym = new MCIntTableSymbol("x", t, false);                    // Integrationsvariable x
                symbolList.Add(mcIntSym);

                renderSymbolList();

                createLocalSymbolList();

                // passendes Muster-Integral suchen: mit (cx+b)-Anteil oder nur mit (a²-x²)-Anteil
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    // With a linear factor present only two-part patterns are tried; without one
                    // only single-part patterns are tried, and the first hit in list order wins.
                    if (fx_power.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCXY && (mcPattern as MCIntPattern_XY).isHit(a_power, gx_power, fx_power) &&
                        checkValidFcts(mcPattern, ref errorText))
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                    else if (fx_power.Length == 0 && gx_power.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX && (mcPattern as MCIntPattern_X).isHit(a_power, gx_power) &&
                        checkValidFcts(mcPattern, ref errorText))
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }

                if (result != null)
                {
                    attachPoles(result);                // ggf. die Liste der Polstellen an das Ergebnis anhängen
                    substituteSymbols(result);          // die Symbole im Ergebnis ersetzen
                }
                return result;
            }

            /// <summary>
            /// liefert den Typ der Integralgruppe
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCA2mx2; }
        }

        /// <summary>
        /// Das Integral -> Stammfunktion von
        /// 
        ///        1
        ///  -------------------
        ///     (a³ + x³)^n
        /// </summary>
        private class MCIntGroupMCA3px3 : MCIntGroup
        {
            /// <summary>
            /// die zugehörigen Muster-Integrale der Integrationstabelle.
            /// Das statische (class-) Feld wird einmalig im static Klassen-Konstruktor initialisiert.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// einmalige Initialisierung der statischen Liste der Muster-Integrale
            /// </summary>
            static MCIntGroupMCA3px3()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcInt in mcIntegrationTable)
                {
                    if (mcInt.mcGroupId == MCIntPattern.MCIntGroupId.MCA3px3)
                    {
                        mcIntPatternList.Add(mcInt);
                    }
                }
            }

            /// <summary>
            /// Im Konstruktor wird die zugehörige Polstellenliste der der Integralgruppe zugeordnet
            /// </summary>
            /// <param name="mcTEI"></param>
            /// <param name="mcIP"></param>
            /// <param name="tIntVar"></param>
            public MCIntGroupMCA3px3(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                // An empty delegate array means no pattern of this group runs an extra validity
                // check.
                isValidFcts = new isValidFctDelegate[0];    // keine explizit Prüffunktion notwendig

                mcIntPoleArray = new MCIntPole[2];  // 0, -a
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("-a");
            }

            /// <summary>
            /// In Abhängigkeit der Brunner-Nummer des Resultats werden ggf. die zugehörigen Polstellen an das Ergebnis angehangen.
            /// 
            /// Brunner-Nummer       Polstellenliste
            ///     83-90              -a
            /// 
            ///     91-96              0, -a
            /// 
            /// </summary>
            /// <param name="result"></param>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }

                int mcBrIntNr = result.mcPattern.mcBrIntNr;
                // The ranges overlap: a result numbered 92 gets both 0 and -a, one numbered 85
                // only -a.
                int poleIndex = 0;        // Brunner-Nummer 91-96; Pole: 0

                if (91 <= mcBrIntNr && mcBrIntNr <= 96)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }

                poleIndex = 1;          // Brunner-Nummer 83-96; Pole: -a

                if (83 <= mcBrIntNr && mcBrIntNr <= 96)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
            }

            /// <summary>
            /// Integriert den als Eingabe gegebenen Integranden (in dieser Integrationsgruppentyp-Klasse: bezüglich der Integrationsgruppe a³+x³)
            /// 
            /// <para>1) Zuerst wird der Wert des eingegebenen Integrand-'Teilglieds' a ermittelt und als Variable ins Symboltabelle eingetragen</para>
            /// <para>2) nachfolgend werden X und x ebenfalls als Variablen in die Symboltabelle eingetragen</para>
            /// <para>3) Die Symboltabelle wird lokal aufbereitet → mit dieser wird das passende Muster-Integral gesucht und ein Ergebnis erzeugt</para>
            /// <para>Schlägt die Integration fehl, weil der Integrand in Eingabeform
            /// nicht dem Muster entspricht, wird null zurückgegeben und errorText enthält ggf. die Fehlerbeschreibung</para>
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string a_power = @"0";
                // Here fx_power holds the exponent of a³+x³ itself; this group accepts no linear
                // factor.
                string fx_power = string.Empty;

                MCPolynomialElement element;
                MCIntTableSymbol mcIntSym;
                MCIntResult result = null;
                errorText = string.Empty;

                foreach (MCIntFxOperand item in mcIntPart.fx)
                {
                    if (item.is_xPowered())
                    {
                        doOperation(out a_power, MCExprSymbolicOp.MCOP_PLUS, a_power, item.power_Str);        // Exponenten von x aufsummieren
                    }
                    else
                    {
                        if (item.groupId == MCIntPattern.MCIntGroupId.MCA3px3)
                        {
                            if (fx_power.Length == 0)
                            {
                                fx_power = item.power_Str;
                                element = item.X_elements?.Find(x => x.isOfPower(0));
                                if (element == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^3+x^3 konnte das Element a^3 nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                // a is the real cube root of the constant term, so a³ = 8 gives a
                                // = pow(8,1/3) = 2.
                                mcIntSym = new MCIntTableSymbol("a", "pow(" + element.coeffStr + @",1/3)", false);
                                symbolList.Add(mcIntSym);
                                element = item.X_elements?.Find(x => x.isOfPower(3));
                                // Only an x³ coefficient of exactly 1 is accepted.
                                if (element == null || !isSingleNumber(element.coeffStr, out var coeff) || coeff != 1.0)
                                {
                                    errorText = @"In der Integrationsgruppe a^3+x^3 hat der x^3-Koeffizient keinen gültigen Wert!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                                    return null;
                                }

                                continue;
                            }
                            errorText = @"Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^3+x^3) und kann nicht integriert werden! ";
                            return null;
                        }
                        errorText = @"Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + "\r\n" +
                            @"Hier in der Integrationsgruppe a^3+x^3 ist ein unbekannter Operand aufgetreten!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                        return null;
                    }
                }

                // #### Evaluation anstoßen, um den Exponenten fx_power zu vereinfachen ####
                MCExpressionEval T_eval = new MCExpressionEval(T.mcSymTabList);
                MCSymTab eval_fx_power;
                eval_fx_power = T_eval.eval(fx_power, 0);
                if (eval_fx_power.isRealScalar())
                {
                    fx_power = eval_fx_power.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = @"Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^3+x^3 ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                mcIntSym = new MCIntTableSymbol("X", @"pow(a,3)+pow(x,3)", true);              // Gesamte Unbestimmte im als Funktion formulierten Integranden
                symbolList.Add(mcIntSym);

                mcIntSym = new MCIntTableSymbol("x", t, false);                    // Integrationsvariable x
                symbolList.Add(mcIntSym);

                renderSymbolList();

                createLocalSymbolList();

                // passendes Muster-Integral suchen
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    // Only single-part patterns are tried, and an empty fx_power, meaning no a³+x³
                    // factor was found, matches nothing, so null is returned.
                    if (fx_power.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX && (mcPattern as MCIntPattern_X).isHit(a_power, fx_power) &&
                        checkValidFcts(mcPattern, ref errorText))
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }

                if (result != null)
                {
                    attachPoles(result);                // ggf. die Liste der Polstellen an das Ergebnis anhängen
                    substituteSymbols(result);          // die Symbole im Ergebnis ersetzen
                }
                return result;
            }

            /// <summary>
            /// liefert den Typ der Integralgruppe
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCA3px3; }
        }

        /// <summary>
        /// Das Integral -> Stammfunktion von
        /// 
        ///        1
        ///  -------------------
        ///     (a³ - x³)^n
        /// </summary>
        private class MCIntGroupMCA3mx3 : MCIntGroup
        {
            /// <summary>
            /// die zugehörigen Muster-Integrale der Integrationstabelle.
            /// Das statische (class-) Feld wird einmalig im static Klassen-Konstruktor initialisiert.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// einmalige Initialisierung der statischen Liste der Muster-Integrale
            /// </summary>
            static MCIntGroupMCA3mx3()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcInt in mcIntegrationTable)
                {
                    if (mcInt.mcGroupId == MCIntPattern.MCIntGroupId.MCA3mx3)
                    {
                        mcIntPatternList.Add(mcInt);
                    }
                }
            }

            /// <summary>
            /// Im Konstruktor wird die zugehörige Polstellenliste der der Integralgruppe zugeordnet
            /// </summary>
            /// <param name="mcTEI"></param>
            /// <param name="mcIP"></param>
            /// <param name="tIntVar"></param>
            public MCIntGroupMCA3mx3(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new isValidFctDelegate[0];    // keine explizit Prüffunktion notwendig

                mcIntPoleArray = new MCIntPole[2];  // 0, a
                mcIntPoleArray[0] = new MCIntPoleSingle("0");
                mcIntPoleArray[1] = new MCIntPoleSingle("a");
            }

            /// <summary>
            /// In Abhängigkeit der Brunner-Nummer des Resultats werden ggf. die zugehörigen Polstellen an das Ergebnis angehangen.
            /// 
            /// Brunner-Nummer       Polstellenliste
            ///     83-90              a
            /// 
            ///     91-96              0, a
            /// 
            /// </summary>
            /// <param name="result"></param>
            protected override void attachPoles(MCIntResult result)
            {
                if (mcIntPoleArray == null || result?.mcPoleList == null)
                {
                    return;
                }

                int mcBrIntNr = result.mcPattern.mcBrIntNr;
                // The ranges overlap: a result numbered 92 gets both 0 and a, one numbered 85 only
                // a.
                int poleIndex = 0;        // Brunner-Nummer 91-96; Pole: 0

                if (91 <= mcBrIntNr && mcBrIntNr <= 96)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }

                poleIndex = 1;          // Brunner-Nummer 83-96; Pole: a

                if (83 <= mcBrIntNr && mcBrIntNr <= 96)
                {
                    result.mcPoleList.Add(mcIntPoleArray[poleIndex]);
                }
            }

            /// <summary>
            /// Integriert den als Eingabe gegebenen Integranden (in dieser Integrationsgruppentyp-Klasse: bezüglich der Integrationsgruppe a³-x³)
            /// 
            /// <para>1) Zuerst wird der Wert des eingegebenen Integrand-'Teilglieds' a ermittelt und als Variable ins Symboltabelle eingetragen</para>
            /// <para>2) nachfolgend werden X und x ebenfalls als Variablen in die Symboltabelle eingetragen</para>
            /// <para>3) Die Symboltabelle wird lokal aufbereitet → mit dieser wird das passende Muster-Integral gesucht und ein Ergebnis erzeugt</para>
            /// <para>Schlägt die Integration fehl, weil der Integrand in Eingabeform
            /// nicht dem Muster entspricht, wird null zurückgegeben und errorText enthält ggf. die Fehlerbeschreibung</para>
            /// </summary>
            public override MCIntResult solve(out string errorText)
            {
                string a_power = @"0";
                string fx_power = string.Empty;

                MCPolynomialElement element;
                MCIntTableSymbol mcIntSym;
                MCIntResult result = null;
                errorText = string.Empty;

                foreach (MCIntFxOperand item in mcIntPart.fx)
                {
                    if (item.is_xPowered())
                    {
                        doOperation(out a_power, MCExprSymbolicOp.MCOP_PLUS, a_power, item.power_Str);        // Exponenten von x aufsummieren
                    }
                    else
                    {
                        if (item.groupId == MCIntPattern.MCIntGroupId.MCA3mx3)
                        {
                            if (fx_power.Length == 0)
                            {
                                fx_power = item.power_Str;
                                element = item.X_elements?.Find(x => x.isOfPower(0));
                                if (element == null)
                                {
                                    throw new Exception(@"In der Integrationsgruppe a^3-x^3 konnte das Element a^3 nicht gefunden werden!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]");
                                }
                                mcIntSym = new MCIntTableSymbol("a", "pow(" + element.coeffStr + @",1/3)", false);
                                symbolList.Add(mcIntSym);
                                element = item.X_elements?.Find(x => x.isOfPower(3));
                                // Only an x³ coefficient of exactly -1 is accepted, so the factor
                                // must have the form a³ - x³.
                                if (element == null || !isSingleNumber(element.coeffStr, out var coeff) || coeff != -1.0)
                                {
                                    errorText = @"In der Integrationsgruppe a^3-x^3 hat der x^3-Koeffizient keinen gültigen Wert!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                                    return null;
                                }

                                continue;
                            }
                            errorText = @"Das Integral enthält mehrere verschiedene Ausdrücke der Form (a^3-x^3) und kann nicht integriert werden! ";
                            return null;
                        }
                        errorText = @"Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen." + "\r\n" +
                            @"Hier in der Integrationsgruppe a^3-x^3 ist ein unbekannter Operand aufgetreten!" + "\r\n" + "\r\n" + "Operand = [" + item.getOperand() + @"]";
                        return null;
                    }
                }

                // #### Evaluation anstoßen, um den Exponenten fx_power zu vereinfachen ####
                MCExpressionEval T_eval = new MCExpressionEval(T.mcSymTabList);
                MCSymTab eval_fx_power;
                eval_fx_power = T_eval.eval(fx_power, 0);
                if (eval_fx_power.isRealScalar())
                {
                    fx_power = eval_fx_power.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                }
                else
                {
                    errorText = @"Das Integral kann nicht gelöst werden! Der Exponent der Integrationsgruppe a^3-x^3 ist kein reller Skalar!" + "\r\n";
                    return null;
                }

                mcIntSym = new MCIntTableSymbol("X", @"pow(a,3)-pow(x,3)", true);              // Gesamte Unbestimmte im als Funktion formulierten Integranden
                symbolList.Add(mcIntSym);

                mcIntSym = new MCIntTableSymbol("x", t, false);                    // Integrationsvariable x
                symbolList.Add(mcIntSym);

                renderSymbolList();

                createLocalSymbolList();

                // passendes Muster-Integral suchen
                foreach (MCIntPattern mcPattern in mcIntPatternList)
                {
                    // Only single-part patterns are tried, and an empty fx_power matches nothing,
                    // so null is returned.
                    if (fx_power.Length > 0 && mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCX && (mcPattern as MCIntPattern_X).isHit(a_power, fx_power) &&
                        checkValidFcts(mcPattern, ref errorText))
                    {
                        result = new MCIntResult(mcPattern);
                        break;
                    }
                }

                if (result != null)
                {
                    attachPoles(result);                // ggf. die Liste der Polstellen an das Ergebnis anhängen
                    substituteSymbols(result);          // die Symbole im Ergebnis ersetzen

                }
                return result;
            }

            /// <summary>
            /// liefert den Typ der Integralgruppe
            /// </summary>
            public override MCIntPattern.MCIntGroupId getIntGroupType() { return MCIntPattern.MCIntGroupId.MCA3mx3; }
        }

        /// <summary>
        /// Das Integral -> Stammfunktion von
        /// 
        ///        1
        ///  -------------------
        ///     (a⁴ + x⁴)^n
        /// </summary>
        private partial class MCIntGroupMCA4px4 : MCIntGroup
        {
            /// <summary>
            /// die zugehörigen Muster-Integrale der Integrationstabelle.
            /// Das statische (class-) Feld wird einmalig im static Klassen-Konstruktor initialisiert.
            /// </summary>
            static private List<MCIntPattern> mcIntPatternList;

            /// <summary>
            /// einmalige Initialisierung der statischen Liste der Muster-Integrale
            /// </summary>
            static MCIntGroupMCA4px4()
            {
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcInt in mcIntegrationTable)
                {
                    if (mcInt.mcGroupId == MCIntPattern.MCIntGroupId.MCA4px4)
                    {
                        mcIntPatternList.Add(mcInt);
                    }
                }
            }

            /// <summary>
            /// Im Konstruktor wird die zugehörige Polstellenliste der der Integralgruppe zugeordnet
            /// </summary>
            /// <param name="mcTEI"></param>
            /// <param name="mcIP"></param>
            /// <param name="tIntVar"></param>
            public MCIntGroupMCA4px4(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar)
                : base(mcTEI, mcIP, tIntVar)
            {
                isValidFcts = new isValidFctDelegate[0];    // keine explizit Prüffunktion notwendig

                // With a null array, attachPoles in the shared form would return at once; this
                // group overrides it to add nothing anyway.
                mcIntPoleArray = null;  // keine Polstellen
            }

            /// <summary>
            /// Für diese Integralgruppe werden keine Polstellen an das Ergebnis angehangen.
            /// </summary>
            /// <param name="result"></param>
            protected override void attachPoles(MCIntResult result)
            {
            }
        }

    }
}
