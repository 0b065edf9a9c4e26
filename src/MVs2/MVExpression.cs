/*
 * Static helpers for checking and converting user-entered names and numbers. Numbers are parsed
 * and formatted with a fixed en-US culture, so the decimal separator is a dot whatever the system
 * locale. Name checks match a symbol regex, enforce length limits and reject built-in function and
 * constant names. Failures are reported as tab-indented message lines appended to a string the
 * caller passes by ref.
 */
using System;

using System.Windows;
using System.Text.RegularExpressions;


namespace MVs2
{
    //   C l a s s   M V E x p r e s s i o n
    //

    public class MVExpression
    {
        //   P u b l i c   M e m b e r s
        //
        public const int mvMaxValidNameLength = 16;
        public const int mvMaxValidPlotNameLength = 36;
        public const string mvInternalDummyVariableName = "ks2cbwd_g8r";

        //   P r i v a t e   M e m b e r s
        //
        private const string mvValidSymbolMatch = @"[a-zA-Z][a-zA-Z_0-9]*";
        private const string mvValidNumberMatch = @"(([0-9]*\.[0-9]+)|([0-9]+))([eE][-+]?[0-9]+)?";
        private const string mvValidAlsoNegativeNumberMatch = @"-?(([0-9]*\.[0-9]+)|([0-9]+))([eE][-+]?[0-9]+)?";
        /// <summary>
        /// These patterns are anchored only at the start. Callers compare the match length with the
        /// input length to require a full match.
        /// </summary>
        private static readonly Regex rxAlsoNegNumberMatch = new Regex("^" + mvValidAlsoNegativeNumberMatch, RegexOptions.Compiled );
        private static readonly Regex rxSymbolMatch = new Regex("^" + mvValidSymbolMatch, RegexOptions.Compiled );
        /// <summary>
        /// The characters prepareForProcessing deletes: space, CR, LF and tab.
        /// </summary>
        private static readonly Regex rxCharsToDelete = new Regex("[ \r\n\t]", RegexOptions.Compiled );

        public static readonly IFormatProvider cultureProvider = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

        //   P u b l i c   M e t h o d s
        //

		//   getDoubleFromString
		//   (also negative values are allowed)
		//
		public static bool getDoubleFromString(string str, out double d_value)
		{
			string tmpStr = str.Trim();
			//
			Match m = rxAlsoNegNumberMatch.Match(tmpStr);
			if( m.Success == true )
			{
                d_value = double.Parse(m.Value, MVExpression.cultureProvider);
				// d_value is set from the leading numeric prefix even when trailing text makes the
				// result false. "12.5abc" matches "12.5", so d_value is 12.5 and the return is
				// false because 4 != 7.
				return( m.Length == tmpStr.Length );
			}
			else
			{
				d_value = 0.0;
				return false;
			}
		}

		public static double getDoubleFromString(string str_value)
		{
			// Parses with the fixed culture, like the overload above, and throws on invalid
			// input.
			return double.Parse(str_value.Trim(), MVExpression.cultureProvider);
		}

        //   getValueString
        //
        public static string getValueString(double d_value, string format = null)
        {
            if( format == null )
            {
                return d_value.ToString(MVExpression.cultureProvider);
            }
            else
            {
                return d_value.ToString(format, MVExpression.cultureProvider);
            }
        }

		//   prepare strings
		//
		public static string getPreparedNameString(string name)
		{
			string tmpStr = name.Trim();
			
			// Only inner spaces become underscores, so " my var " becomes "my_var". Tabs and other
			// whitespace inside the name stay as they are.
			return tmpStr.Replace(' ', '_');
		}

        public static string getPreparedPlotNameString(string name)
		{
			return name.Trim();
		}

		public static string prepareForProcessing(string str)
		{
			// Removes whitespace anywhere in the string, so "a + b\r\n" becomes "a+b".
			return rxCharsToDelete.Replace( str, string.Empty );
		}

        //   is valid symbol
        //   (matches @"[a-zA-Z][a-zA-Z_0-9]*")
        // 
        public static bool isValidSymbolMatch(string n)
        {
            Match m = rxSymbolMatch.Match(n);
            // The match must cover the whole string, so "x1 y" fails even though "x1" matches at
            // the start.
            if( m.Success == true && m.Length == n.Length )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //   is internal symbol
        //
        private static readonly string[] mvInternalSymbols = 
        {
            "pi",
            "e",
            "abs", "acos", "acosec", "acot",
            "arcosech", "arcosh", "arcoth", "arsech", "arsinh", "artanh", "asec", "asin", "atan", "atan2",
            "ceiling", "cos", "cosec", "cosech", "cosh",
            "cot",
            "coth",
            "exp",
            "floor",
            "ln", "log", "log10",
            "max", "min",
            "pow",
            "round",
            "sec", "sech",
            "sign", "sin", "sinh", "sqr", "sqrt",
            "tan", "tanh",
            "truncate"
        };

		//   isApplicationSymbol
		//
		public static bool isApplicationSymbol(string str)
		{
			// Trimming and lower-casing make the check case-insensitive, so "Sin" and " PI " both
			// count as built-in names.
			string tmpStr = str.Trim().ToLower();

			foreach( string s in mvInternalSymbols )
			{
				if( string.Compare(tmpStr, s) == 0 )
				{
					return true;
				}
			}
			return false;
		}

		//   check names
		//
		public static bool isValidPlotName( string n, ref string rc_str )
		{
			// Plot names only get length checks; any characters are allowed.
			if( n.Length == 0 )
			{
				rc_str = rc_str + "\t- Der Name hat die ungültige Länge 0!\r\n";
				return false;
			}
			if( n.Length > mvMaxValidPlotNameLength )
			{
				rc_str = rc_str + "\t- Name zu lang (max: " + mvMaxValidPlotNameLength.ToString() + ")!\r\n";
				return false;
			}
			return true;
		}

        /// <summary>
        /// Checks run in order and stop at the first failure, so each call appends at most one
        /// message. The name is not trimmed here, so callers are expected to prepare it first.
        /// </summary>
        public static bool isValidName(string n, ref string rc_str)
		{
			if( n.Length == 0 )
			{
				rc_str = rc_str + "\t- Fehlender Variablenname!\r\n";
				return false;
			}
			if( n.Length > mvMaxValidNameLength )
			{
				rc_str = rc_str + "\t- Variablenname zu lang (max: " + mvMaxValidNameLength.ToString() + ")!\r\n";
				return false;
			}
			//
			if( isValidSymbolMatch(n) == false )
			{
				rc_str = rc_str + "\t- Variablenname [" + n + "] ist kein gültiger Name!\r\n";
				return false;
			}
			// A name such as "pi" passes the symbol regex but is rejected here.
			if( isApplicationSymbol(n) == true )
			{
				rc_str = rc_str + "\t- Variablenname [" + n + "] wird bereits intern verwendet!\r\n";
				return false;
			}
			return true;
		}
    }
}
