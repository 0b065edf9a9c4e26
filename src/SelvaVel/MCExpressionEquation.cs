/*
 * Extends the expression parser with what it needs to handle equations: a static table of built-in
 * constants and functions, each with an optional inverse function name and a treatment category,
 * plus a list of candidate values written as expression text. The static constructor builds both
 * lists. It checks the table against the base class's mcSymTabStartArray, copies base data into
 * each matching entry and evaluates the candidates, then reports every inconsistency in a single
 * message box. equationSymLook resolves a token to a symbol entry and reaches the built-in table
 * through isEquationApplicationSymbol. Two generators reserve fresh intermediate scalars in
 * mcSymTabList: one for side values tracked per MCEquation, and one for '_z' substitution names.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.Windows.Forms;

/*
 * Klasse zur Verarbeitung von Gleichungen
 */
namespace SelvaVel
{
    //---------------------------------------------
    // Erweiterung der Klasse [MCExpression]
    public partial class MCExpressionEquation : MCExpression
    {
        //-------------------------------------
        // Private Werte

        private const int Const_MaxLoopsInDenominatorElimination = 250; // maximale Zyklenzahl bei der Eliminierung der Nenner
        private const int Const_MaxListCountInDenominatorElimination = -1; // maximale Elementanzahl einer Operationsliste bei der Eliminierung der Nenner [-1: unendlich]
        private const int Const_MaxLoopsInFctDependentMethods = 250; // maximale Anzahl der Loop-Durchläufe bei fct-abhängigen Algebra-Methoden

        // bei folgenden Funktionen ist normalerweise der rechte (zweite) Gleichungsterm die Funktionsapplikation
        // die Option wird hier ausgenutzt mit dem Parameter "mcEquSideId.LEFT", der bei der Erzeugung der Funktionsapplikationen in Werte umgewandelt werden kann, z.B.: "In[3]"
        private const MCEquSideId Const_mcEquSideId_ForFunction = MCEquSideId.LEFT; //SYS17 Gleichungsseite für Funktion

        /// <summary>
        /// Enforced in getNextFreeSubstitutionZScalar before each candidate name is built, so the
        /// counter used in a name never exceeds 199.
        /// </summary>
        private const int Const_MaxSubstitutionVariables = 200; // maximale Anzahl von Substitutionsvariablen vom Typ "_z.."
        /// <summary>
        /// Used bare for the first candidate; later candidates append a counter to it.
        /// </summary>
        private const string Const_SubstitutionVariableName = "_z"; // Basis der Substitutionsvariablen vom Typ "_z"

        /// <summary>
        /// Compared in getNextFreeSideValueName with the number of side-value scalars already
        /// recorded on the given MCEquation, so once 200 are recorded the next request for that
        /// equation throws.
        /// </summary>
        private const int Const_MaxSideValueVariables = 200; // maximale Anzahl von Seitenwert-Variablen

        private const double Const_SideValuesGanzzahl_k_Tolerance = 0.01; // Toleranzwert für das Ganzzahl-k bei Seitenwerten

        private const double Const_TrigCheckAlphaMultiplier_Tolerance = 1.0E-10; // Faktor zur Bestimmung der Toleranz bein Trig. Prüfung auf 90° usw.

        private const double Const_TrivialSolutionRatioThreshold = 1.0E-08; // zweite Nullstellenprüfung [Verhältnisprüfung] (ab dieser Schwelle als Nullstelle ansehen)
        private const double Const_TrivialSolutionMaxValueThreshold = 1.0E-08; // zweite Nullstellenprüfung [einfache Max-Abweichung] (ab dieser Schwelle als Nullstelle ansehen)

        private const int Const_MaxRecursiveLoopsForSolving = 20; // maximale Anzahl von rekursiven Durchläufen von [equationSolutionApproximation] - Sicherheitsgrenze bei Endlosschleifen!

        //--------------------------------------
        // Private Werte

        private static MCScalar[] mcEquTrivialSolutions; // Liste von trivialen Lösungen, die EquSolution evtl. haben könnte (bei Unlösbarkeit)
        /// <summary>
        /// Filled and validated once in the static constructor; equationSymLook and
        /// isEquationApplicationSymbol search it by exact name.
        /// </summary>
        private static MCEquSymTab[] mcEquSymTabStartArray; // Info-Symboltabelle der Gleichungsverarbeitung

        //----------------------------------
        // Ausgabe Info-Symboltabelle
        public static MCEquSymTab[] getEquSymTabStartArray()
        {
            // Hands out the array itself rather than a copy, so a caller that replaces or changes
            // an element changes the shared table used by every later lookup.
            return mcEquSymTabStartArray;
        }

        //------------------------------------
        // Konstruktor für statische Variablen
        static MCExpressionEquation()
        {
            // Unnamed scalars that hold only expression text: integers from -5 to 5, multiples of
            // pi/6 and pi/4 from -2*pi to 2*pi, and values such as 0.5, 1/sqrt(2) and sqrt(3).
            // Their numbers are computed by valueUpdate at the end of this constructor.
            mcEquTrivialSolutions = new MCScalar[]
            {
                new MCScalar(string.Empty, "0"),
                new MCScalar(string.Empty, "1"),
                new MCScalar(string.Empty, "2"),
                new MCScalar(string.Empty, "3"),
                new MCScalar(string.Empty, "4"),
                new MCScalar(string.Empty, "5"),
                new MCScalar(string.Empty, "-1"),
                new MCScalar(string.Empty, "-2"),
                new MCScalar(string.Empty, "-3"),
                new MCScalar(string.Empty, "-4"),
                new MCScalar(string.Empty, "-5"),

                new MCScalar(string.Empty, "pi/6"),
                new MCScalar(string.Empty, "pi/4"),
                new MCScalar(string.Empty, "pi/3"),
                new MCScalar(string.Empty, "pi/2"),
                new MCScalar(string.Empty, "2*pi/3"),
                new MCScalar(string.Empty, "3*pi/4"),
                new MCScalar(string.Empty, "5*pi/6"),
                new MCScalar(string.Empty, "pi"),
                new MCScalar(string.Empty, "7*pi/6"),
                new MCScalar(string.Empty, "5*pi/4"),
                new MCScalar(string.Empty, "4*pi/3"),
                new MCScalar(string.Empty, "3*pi/2"),
                new MCScalar(string.Empty, "5*pi/3"),
                new MCScalar(string.Empty, "7*pi/4"),
                new MCScalar(string.Empty, "11*pi/6"),
                new MCScalar(string.Empty, "2*pi"),

                new MCScalar(string.Empty, "-pi/6"),
                new MCScalar(string.Empty, "-pi/4"),
                new MCScalar(string.Empty, "-pi/3"),
                new MCScalar(string.Empty, "-pi/2"),
                new MCScalar(string.Empty, "-2*pi/3"),
                new MCScalar(string.Empty, "-3*pi/4"),
                new MCScalar(string.Empty, "-5*pi/6"),
                new MCScalar(string.Empty, "-pi"),
                new MCScalar(string.Empty, "-7*pi/6"),
                new MCScalar(string.Empty, "-5*pi/4"),
                new MCScalar(string.Empty, "-4*pi/3"),
                new MCScalar(string.Empty, "-3*pi/2"),
                new MCScalar(string.Empty, "-5*pi/3"),
                new MCScalar(string.Empty, "-7*pi/4"),
                new MCScalar(string.Empty, "-11*pi/6"),
                new MCScalar(string.Empty, "-2*pi"),


                new MCScalar(string.Empty, "0.5"),
                new MCScalar(string.Empty, "1/sqrt(2)"),
                new MCScalar(string.Empty, "sqrt(3)/2"),
                new MCScalar(string.Empty, "-0.5"),
                new MCScalar(string.Empty, "-1/sqrt(2)"),
                new MCScalar(string.Empty, "-sqrt(3)/2"),
                new MCScalar(string.Empty, "1/sqrt(3)"),
                new MCScalar(string.Empty, "sqrt(3)"),
                new MCScalar(string.Empty, "-1/sqrt(3)"),
                new MCScalar(string.Empty, "-sqrt(3)"),
                new MCScalar(string.Empty, "2/sqrt(3)"),
                new MCScalar(string.Empty, "sqrt(2)"),
                new MCScalar(string.Empty, "-2/sqrt(3)"),
                new MCScalar(string.Empty, "-sqrt(2)"),


            };

            // Each entry gives a name, a kind such as MCConst, MCFct1, MCFct2 or MCFct3, and
            // optionally an inverse name and a treatment category. Names are later compared
            // including case, so 'conj' and 'Conj', or 'e' and 'E', are separate entries. Every
            // name must also exist in mcSymTabStartArray, and every non-empty inverse must be a
            // name in this array, or the checks below report it.
            mcEquSymTabStartArray = new MCEquSymTab[]
            {
                new MCEquSymTab("pi", MCEquSymTab.MCEquExprId.MCConst),
                new MCEquSymTab("i", MCEquSymTab.MCEquExprId.MCConst), // Imaginärteil-Symbol
                new MCEquSymTab("j", MCEquSymTab.MCEquExprId.MCConst), // Imaginärteil-Symbol
                new MCEquSymTab("sin", MCEquSymTab.MCEquExprId.MCFct1, "asin", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("cos", MCEquSymTab.MCEquExprId.MCFct1, "acos", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("pow", MCEquSymTab.MCEquExprId.MCFct2, "pow", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("sqr", MCEquSymTab.MCEquExprId.MCFct1, "sqrt", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("sqrt", MCEquSymTab.MCEquExprId.MCFct1, "sqr", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("ln", MCEquSymTab.MCEquExprId.MCFct1, "exp", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("log", MCEquSymTab.MCEquExprId.MCFct1, "exp", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("exp", MCEquSymTab.MCEquExprId.MCFct1, "log", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("tan", MCEquSymTab.MCEquExprId.MCFct1, "atan", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("cot", MCEquSymTab.MCEquExprId.MCFct1, "acot", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab(mcInf_SysStr, MCEquSymTab.MCEquExprId.MCConst),
                new MCEquSymTab(mcInf_Str, MCEquSymTab.MCEquExprId.MCConst),
                new MCEquSymTab("π", MCEquSymTab.MCEquExprId.MCConst),
                new MCEquSymTab("e", MCEquSymTab.MCEquExprId.MCConst), // nLog?

                // alles neu -------------------
                new MCEquSymTab("Value", MCEquSymTab.MCEquExprId.MCFct1, string.Empty,  MCEquSymTab.MCEquFctProperty.SPECIALLY_TREATABLE),
                new MCEquSymTab("Diff", MCEquSymTab.MCEquExprId.MCFct2, "Int", MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("Diff2", MCEquSymTab.MCEquExprId.MCFct3, "Int", MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("DiffN", MCEquSymTab.MCEquExprId.MCFct3, "Int", MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("Int", MCEquSymTab.MCEquExprId.MCFct2, "Diff", MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("log10", MCEquSymTab.MCEquExprId.MCFct1, "pow", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("sec", MCEquSymTab.MCEquExprId.MCFct1, "asec", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("cosec", MCEquSymTab.MCEquExprId.MCFct1, "acosec", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("sinh", MCEquSymTab.MCEquExprId.MCFct1, "arsinh", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("cosh", MCEquSymTab.MCEquExprId.MCFct1, "arcosh", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("tanh", MCEquSymTab.MCEquExprId.MCFct1, "artanh", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("coth", MCEquSymTab.MCEquExprId.MCFct1, "arcoth", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("sech", MCEquSymTab.MCEquExprId.MCFct1, "arsech", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("cosech", MCEquSymTab.MCEquExprId.MCFct1, "arcosech", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),

                new MCEquSymTab("asin", MCEquSymTab.MCEquExprId.MCFct1, "sin", MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES),
                new MCEquSymTab("acos", MCEquSymTab.MCEquExprId.MCFct1, "cos", MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES),
                new MCEquSymTab("atan", MCEquSymTab.MCEquExprId.MCFct1, "tan", MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES),
                new MCEquSymTab("acot", MCEquSymTab.MCEquExprId.MCFct1, "cot", MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES),
                new MCEquSymTab("asec", MCEquSymTab.MCEquExprId.MCFct1, "sec", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("acosec", MCEquSymTab.MCEquExprId.MCFct1, "cosec", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("arsinh", MCEquSymTab.MCEquExprId.MCFct1, "sinh", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("arcosh", MCEquSymTab.MCEquExprId.MCFct1, "cosh", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("artanh", MCEquSymTab.MCEquExprId.MCFct1, "tanh", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("arcoth", MCEquSymTab.MCEquExprId.MCFct1, "coth", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("arsech", MCEquSymTab.MCEquExprId.MCFct1, "sech", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),
                new MCEquSymTab("arcosech", MCEquSymTab.MCEquExprId.MCFct1, "cosech", MCEquSymTab.MCEquFctProperty.NORMALLY_TREATABLE),

                new MCEquSymTab("abs", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.CONDITIONAL),
                new MCEquSymTab("arg", MCEquSymTab.MCEquExprId.MCFct1, string.Empty,  MCEquSymTab.MCEquFctProperty.NOT_TREATABLE ),
                new MCEquSymTab("Re", MCEquSymTab.MCEquExprId.MCFct1, string.Empty,  MCEquSymTab.MCEquFctProperty.NOT_TREATABLE ),
                new MCEquSymTab("Im", MCEquSymTab.MCEquExprId.MCFct1, string.Empty,  MCEquSymTab.MCEquFctProperty.NOT_TREATABLE ),
                new MCEquSymTab("atan2", MCEquSymTab.MCEquExprId.MCFct2, "tan", MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES),

                new MCEquSymTab("ceiling", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("conj", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("floor", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("fmod", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),

                new MCEquSymTab("max", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.CONDITIONAL),
                new MCEquSymTab("min", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.CONDITIONAL),
                new MCEquSymTab("round", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("sign", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.CONDITIONAL),

                new MCEquSymTab("truncate", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("fact", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Gamma", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("nOverk", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Product", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("Sum", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),


                new MCEquSymTab("Inv", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("RightInv", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("LeftInv", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("PseudoInv", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Det", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("Tp", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Conj", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Trace", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),
                new MCEquSymTab("Len", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.TO_SIMPLIFY),

                new MCEquSymTab("cross", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),

                new MCEquSymTab("E", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab(mcCeulerConst, MCEquSymTab.MCEquExprId.MCConst), // Euler-Konstante - nicht identisch mit der ASCII-Container-Option "_E"
                new MCEquSymTab("Si", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Ci", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("si", MCEquSymTab.MCEquExprId.MCFct1, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Jn", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("In", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Nn", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
                new MCEquSymTab("Kn", MCEquSymTab.MCEquExprId.MCFct2, string.Empty, MCEquSymTab.MCEquFctProperty.NOT_TREATABLE),
            };

            // Kontrolle des Array-Inhalts
            //------------------------------
            bool bln_match;
            // Collects every consistency message. The checks keep running after a failure, so one
            // message box can list all problems at once.
            string cnt_str_result = string.Empty;
            // Check 1: each entry here must have a namesake in the base table mcSymTabStartArray.
            for (int i = 0; i < mcEquSymTabStartArray.Length; i++)
            {
                bln_match = false;
                foreach (MCSymTab mcSymTab in mcSymTabStartArray)
                {
                    // Names must match exactly, including case.
                    if (string.Compare(mcEquSymTabStartArray[i].name, mcSymTab.name) == 0)
                    {
                        // Fills this entry from its base namesake via copyTo. This happens only
                        // here, so an entry without a namesake keeps only what its own constructor
                        // call set.
                        mcSymTab.copyTo(mcEquSymTabStartArray[i]);
                        bln_match = true;
                        // The first namesake wins; any later entry of the same name in the base
                        // table is not read.
                        break;
                    }
                }
                if (!bln_match)
                {
                    cnt_str_result += "- Nr.[1] im Aufbau des ExpressionEquation-Arrays bei Symbol [" + mcEquSymTabStartArray[i].name + "]!\r\n";
                }
            }

            // Check 2: equal lengths. Together with checks 1 and 3, this flags a table that has
            // drifted from the base table in either direction.
            if (mcEquSymTabStartArray.Length != mcSymTabStartArray.Length)
            {
                cnt_str_result += "- Nr.[2] im Aufbau des ExpressionEquation-Arrays! [" + mcEquSymTabStartArray.Length.ToString() + "] != [" + mcSymTabStartArray.Length.ToString() + "]\r\n";
            }

            // Check 3, the reverse of check 1: every base symbol must appear here, so a symbol
            // added to the base table but not to this one produces a message.
            foreach (MCSymTab mcSymTab in mcSymTabStartArray)
            {
                bln_match = false;
                foreach (MCEquSymTab mcEquSymTab in mcEquSymTabStartArray)
                {
                    if (string.Compare(mcEquSymTab.name, mcSymTab.name) == 0)
                    {
                        bln_match = true;
                        break;
                    }
                }
                if (!bln_match)
                {
                    cnt_str_result += "- Nr.[3] im Aufbau des ExpressionEquation-Arrays bei Symbol [" + mcSymTab.name + "]!\r\n";
                }
            }
            // Inversfunktion muss bekannt sein
            foreach (MCEquSymTab mcEquSymTab in mcEquSymTabStartArray)
            {
                // Check 4: an empty inverse marks a function without an inverse and is skipped.
                // Any other inverse must be a name in this same table; for example, 'sqr' names
                // 'sqrt', which is present, and 'log10' names 'pow'.
                if (mcEquSymTab.inverse.Length > 0)
                {
                    bln_match = false;
                    for (int i = 0; i < mcEquSymTabStartArray.Length; i++)
                    {
                        if (string.Compare(mcEquSymTab.inverse, mcEquSymTabStartArray[i].name) == 0)
                        {
                            bln_match = true;
                            break;
                        }
                    }
                    // Reported per entry, so two entries naming the same unknown inverse produce
                    // two messages.
                    if (!bln_match)
                    {
                        cnt_str_result += "- Nr.[4] im Test des ExpressionEquation-Arrays auf Inversfunktion [" + mcEquSymTab.inverse + "] bei Symbol [" + mcEquSymTab.name + "]!\r\n";
                    }
                }
            }

            //Trivial-Solutions Test
            try
            {
                // Check 5: evaluates the expression text of every candidate once, so each
                // candidate has its value computed before any equation is handled.
                MCExpressionEval mcEvl = new MCExpressionEval();
                // A single exception ends the loop, so candidates after the failing index stay
                // unevaluated and only one message is added for all of them.
                for (int i = 0; i < mcEquTrivialSolutions.Length; i++)
                {
                    mcEquTrivialSolutions[i].valueUpdate(mcEvl, "Trivial Solution [" + i.ToString() + "] in Equation");
                }
            }
            catch (Exception exc)
            {
                cnt_str_result += "- Nr.[5]: Error in Array of trivial Solutions! Msg: [" + exc.Message + "]\r\n";
            }
            

            // Shown only when at least one check failed. The constructor still completes
            // afterwards, so the class remains usable with the inconsistent table.
            if (cnt_str_result.Length > 0) // für Fehlerausgabe
            {
                // Because this runs in a static constructor, the modal box appears on first use of
                // the class and holds that first use until it is closed.
                MessageBox.Show(cnt_str_result, "Interner Programmfehler:", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        } // Ende des statischen Konstruktors
        //------------------------------------
        // Konstruktor

        // Parent-Konstruktor
        public MCExpressionEquation() : base()
        {
            // nichts zu tun, Konstruktor der Elternklasse braucht nicht explizit aufgerufen werden
        }
       
        /// <summary>
        /// Passes the given expression to the base constructor; the body adds no setup of its own.
        /// </summary>
        public MCExpressionEquation(MCExpression mcExpr) : base(mcExpr)
        {
            // Konstruktor der Elternklasse MCExpression wird explizit aufgerufen, um in ihm aufgerufene Methoden mit
            // dieser Klasse zu überschreiben
        }

        /// <summary>
        /// Same pattern with a list of symbol entries handed to the base constructor.
        /// </summary>
        public MCExpressionEquation(List<MCSymTab> list) : base(list)
        {
            // Konstruktor der Elternklasse MCExpression wird explizit aufgerufen, um in ihm aufgerufene Methoden mit
            // dieser Klasse zu überschreiben
        }

        /// <summary>
        /// Same pattern with separate scalar, matrix and function lists handed to the base
        /// constructor.
        /// </summary>
        public MCExpressionEquation(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL)
        {
            // Konstruktor der Elternklasse MCExpression wird explizit aufgerufen, um in ihm aufgerufene Methoden mit
            // dieser Klasse zu überschreiben
        }

        //-------------------------------------------------
        // Hilfsmethode zur Besonderheit der neuen InfoListe
        public static MCEquSymTab isEquationApplicationSymbol(string str)
        {
            // Linear search by exact, case-sensitive name. The first match is returned, so an
            // entry of the same name later in the array is never found.
            for (int i = 0; i < mcEquSymTabStartArray.Length; i++)
            {
                if (string.Compare(mcEquSymTabStartArray[i].name, str) == 0)
                {
                    // Returns the shared table entry itself, not a copy, so changes made through
                    // it affect every later lookup.
                    return mcEquSymTabStartArray[i];
                }
            }
            // Null means the name is not a built-in equation symbol; equationSymLook passes this
            // on as its own 'not found'.
            return null;
        }


        //------------- Zeichenkettensuche in Symboltabelle: mcSymTabStartArray + mcSymTabList -------------
        // es wird ganz am Anfang nach einer Gleichung die entry-Methode als expression-Bearbeitung " genutzt
        // die entry-Methode ruft die normalize-Methode von MCExpression auf, die wiederum hier die neue Methode
        // equationSymLook aufruft, um nach den Symbolen der MCExpressionEquation zu suchen.
        public MCEquSymTab equationSymLook(string str, string xn)
        {
            // Resolution order is: the free variable xn, then numbers, then the built-in table and
            // the user list, in an order that depends on name length and list size. Every result
            // except a built-in table entry is a freshly created MCEquSymTab.
            MCEquSymTab searched_element = null;
            MCSymTab tmpMcSymTabPtr;

            bool blnSearchInSymbolList;

            // An empty or null token resolves to nothing.
            if ((str == null) || (str.Length == 0))
            {
                return null;
            }

            // zuerst die Unabhängige in Option überlassen - so werden eigene Unabhägige ohne Fehler zugelassen
            // z.B. keine Fehlermeldung, weil irgendein eigenes Symbol "me" existiert!
            if ((xn != null) && (string.Compare(str, xn) == 0))
            {
                // Created fresh with kind MCVar and never looked up. The free variable therefore
                // wins even over a built-in name such as 'e' or a user scalar of the same name.
                searched_element = new MCEquSymTab(str, MCEquSymTab.MCEquExprId.MCVar);
                return searched_element;
            }

            // A leading digit makes the token a number or nothing; such tokens never reach either
            // symbol list.
            if (char.IsDigit(str[0])) //--- zweit höchster Prioritätssuche nach Variablen: ZAHLEN ---
            {
                Match mt = rxNumberAtStart.Match(str);
                if (mt.Success)
                {
                    // The entry's name is only the text matched by rxNumberAtStart, not the whole
                    // token.
                    searched_element = new MCEquSymTab(mt.Value, MCEquSymTab.MCEquExprId.MCNumber);
                    return searched_element;
                }
                else
                {
                    // A leading digit without a match yields null here rather than falling back to
                    // the symbol lists.
                    return null;
                }
            }
                        
            blnSearchInSymbolList = false;
            // For names of three or more characters in a user list larger than
            // userSymListSearchThreshold, the built-in table is tried first; otherwise the user
            // list comes first. For example, 'sin' in a large list returns the built-in entry even
            // if a user symbol 'sin' exists, while 'pi' (two characters) always checks the user
            // list first.
            if ((str.Length > 2) && (mcSymTabList.Count > MCExpression.userSymListSearchThreshold))
            {
                searched_element = isEquationApplicationSymbol(str);
                if (null != searched_element)
                {
                    return searched_element;
                }
                else
                {
                    // Marks that the built-in table has already been searched, so the fallback
                    // below does not search it again and returns null instead.
                    blnSearchInSymbolList = true;   // Rückgabe auf [null]
                }
            }
            // Exact, case-sensitive name match; the first matching user symbol is used.
            tmpMcSymTabPtr = mcSymTabList.Find(x => string.Compare(x.name, str) == 0);
            if (null != tmpMcSymTabPtr)
            {
                // Only scalars, matrices and user functions map to a kind. A user entry with any
                // other id leaves searched_element null, and null is returned without trying the
                // built-in table.
                if (tmpMcSymTabPtr.id == MCSymTab.MCExprId.MCScalar)
                {
                    // A user scalar becomes a constant (MCConst), not an unknown; only xn is given
                    // MCVar.
                    searched_element = new MCEquSymTab(str, MCEquSymTab.MCEquExprId.MCConst);
                }
                else if (tmpMcSymTabPtr.id == MCSymTab.MCExprId.MCMatrix)
                {
                    searched_element = new MCEquSymTab(str, MCEquSymTab.MCEquExprId.MCMatrix);
                }
                else if (tmpMcSymTabPtr.id == MCSymTab.MCExprId.MCFctUser)
                {
                    searched_element = new MCEquSymTab(str, MCEquSymTab.MCEquExprId.MCFctUser);
                }
                // übertragen
                if(null != searched_element)
                {
                    // Copies the user symbol's data into the fresh entry, as the static
                    // constructor does for built-in entries.
                    tmpMcSymTabPtr.copyTo(searched_element);
                }
                return searched_element;
            }
            else
            {
                // Reached only when the user list has no match. The built-in table is searched
                // here unless it was already searched above.
                if (!blnSearchInSymbolList)
                {
                    searched_element = isEquationApplicationSymbol(str);    // wenn blnSearchInSymbolList == true, dann ist dieser Test schon erfolgt!
                    return searched_element;
                }
                else
                {
                    // Both the built-in table and the user list missed, so the token is unknown.
                    return null;
                }
            }

            

        } // Ende Methode [equationSymLook]

        //-------------------------------
        // freie Seitenwert-Scalars suchen
        public string getNextFreeSideValueName(MCEquation mcEqu)
        {
            // A side-value name is the equation's sideValueVarName followed by the number of side
            // values already recorded, so each successful call advances the suffix by one. For
            // example, with a base 's' and two recorded entries, the next name is 's2'.
            string cnt_matched_name = mcEqu.sideValueVarName;   // immer passend zur MCEquation

            // Immer die selbe Seitenwert-Variable nutzen!
            //-----------------------------
            if (mcEqu.createdSideValueScalarList.Count >= Const_MaxSideValueVariables)
            {
                throw new System.Exception("Das Maximum von [" + Const_MaxSideValueVariables.ToString() +
                    "] definierbaren Nebenwerten mit dem Bezeichner [" + cnt_matched_name + "] wurde überschritten!");
            }

            // hier jetzt den nächst möglichen, nicht vorhandenen Namen finden
            int cnt_var_nr = mcEqu.createdSideValueScalarList.Count;

            // Finding the next-index name already in this equation's list means the list and the
            // counter disagree; this is raised as an internal error.
            var tmpScalarSolutionCheckPtr = mcEqu.createdSideValueScalarList.Find(x => string.Compare(x.name, cnt_matched_name + cnt_var_nr.ToString()) == 0);
            if (null != tmpScalarSolutionCheckPtr)
            {
                throw new System.Exception("Interner Fehler: Der Skalar [" + cnt_matched_name + cnt_var_nr.ToString() + "] wurde bereits als Nebenwert definiert und steht bereits in der Gleichungsliste!");
            }

            // Searches the whole user symbol list, so a name already registered anywhere in
            // mcSymTabList is detected before a new scalar is created.
            var tmpListSymTabPtr = mcSymTabList.Find(x => string.Compare(x.name, cnt_matched_name + cnt_var_nr.ToString()) == 0);
            if (null == tmpListSymTabPtr) // die aktuelle ist noch frei!
            {
                // Free name: creates an INTERMEDIATE scalar with value 0 and registers it in
                // mcSymTabList so later lookups find it.
                MCScalar tmpMcScalar = new MCScalar(cnt_matched_name + cnt_var_nr.ToString(), 0, MCScalar.MCScalarType.INTERMEDIATE);
                addToSymbolList(tmpMcScalar, true); // mcSymTabList
                // Recording it on the equation raises the count, so the next call moves on to the
                // next index.
                mcEqu.createdSideValueScalarList.Add(tmpMcScalar);
                return cnt_matched_name + cnt_var_nr.ToString();
            }
            else
            {
                // A non-scalar symbol with this name stops the process with an explanation,
                // because the side value has to be a scalar.
                if (!tmpListSymTabPtr.isScalar()) // muss Skalar sein, wenn er in diesen FInd-Methoden schon benutzt wird
                {
                    throw new System.Exception("Konflikt bei Nebenwert-Definition:\r\nDer skalare Nebenwert [" + cnt_matched_name + cnt_var_nr.ToString() +
                        "] wird bereits in den Listen, aber nicht in der Skalar-Liste geführt und kann nicht benutzt werden!\r\n\nAbhilfe schafft es einen neuen anderen " +
                            "Bezeichner zu wählen oder das Element [" + (cnt_matched_name + cnt_var_nr.ToString()) + "] für eine Skalar-Definition frei zu machen!");
                }
                // An existing scalar of that name is reused rather than recreated. It is still
                // recorded, so the count and the next suffix advance as in the free case.
                mcEqu.createdSideValueScalarList.Add(tmpListSymTabPtr.mcScalar);
                return cnt_matched_name + cnt_var_nr.ToString();
            }
           
        }

        //----------------------------
        // freie _z-Scalars suchen
        public MCScalar getNextFreeSubstitutionZScalar()
        {
            // Tries '_z', '_z1', '_z2', and so on in order, and takes the first name absent from
            // mcSymTabList. With '_z' and '_z1' taken, the loop builds '_z', then '_z1', then
            // '_z2', and stops there.
            string cnt_matched_name = Const_SubstitutionVariableName;
            int cnt_var_nr = 0;

            do
            {
                // Checked before the name is built, so at most 200 candidates are tried; if all
                // are taken, the call throws.
                if (cnt_var_nr >= Const_MaxSubstitutionVariables)
                {
                    throw new System.Exception("Das Maximum von [" + Const_MaxSubstitutionVariables.ToString() +
                            "] definierbaren Substitutionsnamen mit dem Bezeichner [" + Const_SubstitutionVariableName + "] wurde überschritten!");
                }
                cnt_matched_name = (cnt_var_nr == 0 ? Const_SubstitutionVariableName : Const_SubstitutionVariableName + cnt_var_nr.ToString());
                // Incremented after the name is built, so the while condition tests the name just
                // built; the lambda reads cnt_matched_name as it is at that moment.
                cnt_var_nr++;
            } while (mcSymTabList.Find(x => string.Compare(x.name, cnt_matched_name) == 0) != null);

            // Value 0 and type INTERMEDIATE, the same as the side-value scalars created in
            // getNextFreeSideValueName.
            MCScalar tmpMcScalar = new MCScalar(cnt_matched_name, 0, MCScalar.MCScalarType.INTERMEDIATE);
            // Registering the scalar marks its name as taken, so the next call skips it and
            // returns a later index.
            addToSymbolList(tmpMcScalar, true); // mcSymTabList
            // Unlike getNextFreeSideValueName, this does not record the scalar on any MCEquation;
            // the caller receives the object itself rather than its name.
            return tmpMcScalar;
        }
    }
}
