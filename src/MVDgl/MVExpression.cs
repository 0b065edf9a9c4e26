/*
 * Static helpers for the MVDgl side. Most members forward number formatting, name preparation,
 * symbol search and the shared regular expressions to MCExpression, while this class adds its own
 * checks. getDoubleFromStringWithErrorCode evaluates text through a caller-supplied
 * MCExpressionEval and turns every way it can fail into an RCDouble code instead of throwing. The
 * name validators append German messages to a caller string and return false. Plot and graphics
 * names are also refused when isApplicationSymbol marks them as reserved: the listed internal
 * names and any dash-only text.
 */
using System;
using System.Text.RegularExpressions;
using SelvaVel;
using System.Numerics;


namespace MVDgl
{
    public class MVExpression
    {
        /// <summary>
        /// Result codes of getDoubleFromStringWithErrorCode. NO_ERROR is the only code for which
        /// the out value comes from the evaluation; every other code leaves it at 0.0.
        /// </summary>
        public enum RCDouble
        {
            NO_ERROR=0,
            NOT_READABLE=1,
            NO_REAL_SCALAR=2,
            INFINITY=3,
            NAN=4,
            NULL_STRING=5,
            STRING_EMPTY=6,
            /// <summary>
            /// Also returned when no evaluator is passed, because the null-conditional call then
            /// yields null.
            /// </summary>
            EVAL_INIT_ERROR=7
        }
        
        //--- Constant Expressions --------
        public const int mvMaxValidNameLength = 16;
        /// <summary>
        /// Character limits checked against the untrimmed text: 36 in isValidPlotName and 48 in
        /// isValidGraphicsName, while the 16 above is handed to MCExpression.isValidName.
        /// </summary>
        public const int mvMaxValidPlotNameLength = 36;
        public const int mvMaxValidGraphicsNameLength = 48;
        public const int mvMaxDglFctNameLength = 13;
        /// <summary>
        /// Made only of dashes, so it is both listed as an internal symbol and caught by the
        /// dash-only rule in isApplicationSymbol; the dataset dialog uses it to split its name
        /// list.
        /// </summary>
        public const string Const_ComboBoxSeparator = "--------------------";

        public static readonly Regex rxUserSymbol = MCExpression.rxUserSymbol;
        public static readonly Regex rxSymbol = MCExpression.rxSymbol;
        public static readonly Regex rxSymbolOrNumber = MCExpression.rxSymbolOrNumber;

        private static readonly string[] mvInternalSymbols = new string[] {
            Const_ComboBoxSeparator,
            "MVAddDglInternalName_jfd7kj3w"
        };

        //---------
        public static string limitedOnEPSL(string str, int len) => MCExpression.limitedOnEPSL(str, len);

        /// <summary>
        /// Runs str through MCExpression.prepareForProcessing and the evaluator, then checks in
        /// this order: null, empty, evaluation failure, non-real result, infinity and NaN,
        /// returning the first code that applies. Any exception becomes NOT_READABLE, so callers
        /// only test the code. A text that evaluates to the real scalar 4.0 gives NO_ERROR with
        /// d_value 4.0, while a complex result gives NO_REAL_SCALAR with d_value 0.0.
        /// </summary>
        public static RCDouble getDoubleFromStringWithErrorCode(string str, out double d_value, MCExpressionEval mcExpressionEval = null)
        {
            d_value = 0.0;
            try
            {
                if (str == null)
                    return RCDouble.NULL_STRING;

                if (str.Length == 0)
                    return RCDouble.STRING_EMPTY;

                MCSymTab mcSymTab = mcExpressionEval?.eval(MCExpression.prepareForProcessing(str), 0);
                if(mcSymTab == null)
                    return RCDouble.EVAL_INIT_ERROR;
                if (!mcSymTab.isRealScalar())
                    return RCDouble.NO_REAL_SCALAR;
                else
                {
                    if (Double.IsInfinity(mcSymTab.mcScalar.d_value))
                        return RCDouble.INFINITY;
                    else if (Double.IsNaN(mcSymTab.mcScalar.d_value))
                        return RCDouble.NAN;

                    d_value = mcSymTab.mcScalar.d_value;
                    
                    return RCDouble.NO_ERROR;
                }
            }
            catch
            {
                return RCDouble.NOT_READABLE;
            }
        }
        /// <summary>
        /// Uses Double.Parse under the current culture after trimming. Malformed text throws
        /// instead of returning a code, and null throws at Trim.
        /// </summary>
        public static double getDoubleFromStringOfTextFile(string str_value)
        {
            return Double.Parse(str_value.Trim());
        }
        public static string getValueString(double d_value, string format = null) => MCExpression.getValueString(d_value, format);
        /// <summary>
        /// Picks real or complex formatting by the scalar's kind; a scalar that is neither gives an
        /// empty string.
        /// </summary>
        public static string getValueString(MCScalar mcSc, string format = null)
        {
            string retStr=string.Empty;
            if(mcSc.isReal())
                retStr=MVExpression.getValueString(mcSc.d_value, format);
            else if(mcSc.isComplex())
                retStr=MVExpression.getComplexValueStringToShow(mcSc.z_value, format);
            return retStr;
        }
        /// <summary>
        /// Writes the real part, a sign, the imaginary magnitude and then *i, with G4 as the
        /// default format. A negative imaginary part is printed as " - " plus its absolute value,
        /// so -2.5 appears as " - " followed by the text for 2.5, not as "+ -2.5".
        /// </summary>
        public static string getComplexValueStringToShow(Complex z_value, string format = null)
        {
            string retStr = string.Empty;
            if (format == null)
                format = "G4";
            if(z_value.Imaginary < 0.0)
                retStr=MVExpression.getValueString(z_value.Real, format) + " - " + MVExpression.getValueString(Math.Abs(z_value.Imaginary), format) + "*i";
            else
                retStr=MVExpression.getValueString(z_value.Real, format) + " + " + MVExpression.getValueString(z_value.Imaginary, format) + "*i";

            return retStr;
        }
        /// <summary>
        /// Without a format the default double ToString is used, which follows the current culture.
        /// </summary>
        public static string getValueStringForTextFile(double d_value, string format = null)
        {
            if (format == null)
                return d_value.ToString();
            return d_value.ToString(format);
        }
        public static string getPreparedNameString(string name) => MCExpression.getPreparedNameString(name);
        /// <summary>
        /// Only trims; the length and reserved-name checks are done in isValidPlotName and
        /// isValidGraphicsName.
        /// </summary>
        public static string getPreparedPlotNameString(string name)
        {
            return name.Trim();
        }
        public static string getPreparedGraphicsNameString(string name)
        {
            return name.Trim();
        }

        public static string prepareForProcessing(string str) => MCExpression.prepareForProcessing(str);
                
        public static int exchangeSymbols(ref string str, string oldSymbol, string newSymbol) => MCExpression.exchangeSymbols(ref str, oldSymbol, newSymbol);

        public static bool containsSymbol(string symbol, MCFct mcFct) => MCExpression.containsSymbol(symbol, mcFct);


        public static bool containsSymbol(string symbol, MCMat mcMat) => MCExpression.containsSymbol(symbol, mcMat);



        public static bool containsSymbol(string symbol, string fctStr) => MCExpression.containsSymbol(symbol, fctStr);



        /// <summary>
        /// Prüft ob ein einzeln liegender String als intern verwendet (reserviert) gilt.
        /// </summary>
        public static bool isApplicationSymbol(string str)
        {
            // The comparison is on the trimmed text and is case-sensitive, so "  x " matches an
            // internal name "x", but a different casing does not.
            string sStr = str.Trim();
            foreach (string item in mvInternalSymbols)
                if (String.Compare(sStr, item) == 0)
                    return true;

            // Removing every dash and trimming leaves nothing for text made only of dashes and
            // blanks. So "--", "- -" and even an empty or all-blank string count as reserved.
            if (sStr.Replace("-", String.Empty).Trim().Length == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Prüft ob der String n verwendet werden darf (genereller Name für Datenreihe bzw.Funktion).
        /// Zusätzlich wird geprüft ob es ein intern verwendeter Name ist.
        /// </summary>
        /// <param name="n">Der zu verwendende String</param>
        /// <param name="rc_str">Rückgabe falls nicht verwendet werden darf.</param>
        public static bool isValidPlotName(string n, ref string rc_str)
        {
            // Checks stop at the first failure, so at most one message is appended. Length is
            // measured before trimming, so a 36-character name with one outer blank already fails.
            if (n.Length == 0)
            {
                rc_str += "- Der Name hat die ungültige Länge 0!\r\n";
                return false;
            }
            if (n.Length > MVExpression.mvMaxValidPlotNameLength)
            {
                rc_str += "- Name zu lang (max: " + MVExpression.mvMaxValidPlotNameLength.ToString() + ")!\r\n";
                return false;
            }
            if (isApplicationSymbol(n))
            {
                rc_str += "- Name [" + n + "] wird bereits intern verwendet!\r\n";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prüft ob der String n als Bezeichner einer Grafik verwendet werden darf.
        /// Zusätzlich wird geprüft ob es ein intern verwendeter Name ist.
        /// </summary>
        /// <param name="n">Der zu verwendende String</param>
        /// <param name="rc_str">Rückgabe falls nicht verwendet werden darf.</param>
        public static bool isValidGraphicsName(string n, ref string rc_str)
        {
            // Same order as isValidPlotName, with a limit of 48 characters and "Bezeichner" in the
            // messages.
            if (n.Length == 0)
            {
                rc_str += "- Der Bezeichner hat die ungültige Länge 0!\r\n";
                return false;
            }
            if (n.Length > MVExpression.mvMaxValidGraphicsNameLength)
            {
                rc_str += "- Bezeichner zu lang (max: " + MVExpression.mvMaxValidGraphicsNameLength.ToString() + ")!\r\n";
                return false;
            }
            if (isApplicationSymbol(n))
            {
                rc_str += "- Bezeichner [" + n + "] wird bereits intern verwendet!\r\n";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prüft ob der String n verwendet werden darf (genereller Name für Funktion oder Variable).
        /// </summary>
        /// <param name="n">Der zu verwendende String</param>
        /// <param name="rc_str">Rückgabe falls nicht verwendet werden darf.</param>
        public static bool isValidName(string n, ref string rc_str, string field = "")
        {
            // Messages from MCExpression.isValidName go into a local string. They are appended to
            // rc_str only when an error is reported; the method then returns false, otherwise
            // true.
            bool bRetVal = true;
            string rcStr = string.Empty;
            if(MCExpression.isValidName(n, ref rcStr, field, MVExpression.mvMaxValidNameLength) != MCExpression.MCExprNameError.NOERROR)
            {
                rc_str+=rcStr;
                return !bRetVal;
            }

            return bRetVal;
        }
    }
}
