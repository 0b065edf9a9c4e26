/*
 * Supplies the shared toolkit for formula handling. It has a static table of built-in constants
 * and functions, real and complex special functions (Bessel, integral sine and cosine, step and
 * pulse), and string routines that split, bracket, rewrite and combine formula text symbolically.
 * Each instance owns a list of MCSymTab entries for user scalars, matrices and functions; symLook
 * resolves a token against that list and the static start table, and the dependency and loop
 * checks walk the same list recursively through substitutable functions.
 * determineNextPartialExpression, the bracket finders and the comma splitters cut formula strings
 * into operands, which the braceability tests, getConstantMultiplier, isSinglePowerFunction and
 * doOperation then inspect or rebuild. Floating-point text is parsed and printed with the en-US
 * culture. The static constructor precomputes the series values at 2π that the large-argument Si
 * and Ci integrals start from.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Numerics;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using SelvaVel;
using Path = System.Windows.Shapes.Path;
using System.Security.Cryptography;

namespace SelvaVel
{
    /// <summary>
    /// Holds one symbol list per instance plus static tables and helpers shared by all instances;
    /// two instances built through the copy constructor hold the same list object, so an entry
    /// added or removed through one is seen by the other.
    /// </summary>
    public class MCExpression
    {
        #region protected_Fields

        /// <summary>
        /// Ordered symbol list searched with List.Find, which returns the first entry whose name
        /// matches; entries added with insertAtStart true therefore shadow older entries of the
        /// same name until those are removed.
        /// </summary>
        protected List<MCSymTab> mcSymTabList;

        /// <summary>
        /// Maximum number of characters of a formula quoted in error messages; limitedOnEPSL cuts
        /// longer text to this length and appends "...".
        /// </summary>
        protected const int ErrorPartStringLength = 64;

        #endregion

        #region public_const_data

        /// <summary>
        /// Greek pi used as a constant name; the start table gives it the same value as "pi".
        /// </summary>
        public const string mcPi_greek = "π";

        /// <summary>
        /// Typed spelling of infinity; isInfinityStr and areSameSymbols treat it as equal to
        /// mcInf_SysStr, and both are registered as +∞ constants in the start table.
        /// </summary>
        public const string mcInf_Str = "inf";
        /// <summary>
        /// Whatever Double.PositiveInfinity.ToString() yields under the current culture when the
        /// type is initialised; getPowerFunctionString and doOperation write this text when a
        /// result is infinite, such as division by a literal zero.
        /// </summary>
        public static readonly String mcInf_SysStr = Double.PositiveInfinity.ToString();

        /// <summary>
        /// Name under which the constant below is registered in the start table.
        /// </summary>
        public const string mcCeulerConst = "Ceu";
        /// <summary>
        /// Euler–Mascheroni constant; mcCi starts its result from this value plus ln x before the
        /// series or integral part is added.
        /// </summary>
        public const Double Const_EulerConst = 0.5772156649015329;

        /// <summary>
        /// Largest argument accepted by mcCi; above it mcCi throws instead of running the numeric
        /// integral.
        /// </summary>
        private const double Const_MaxCiArgument = 300.0;
        /// <summary>
        /// Largest magnitude accepted by mcSi (and so by mcsi); beyond it mcSi throws.
        /// </summary>
        private const double Const_MaxSiArgument = 300.0;

        /// <summary>
        /// Split point for Si: below 2π the power series is summed, from 2π upward the series value
        /// at 2π is extended by integrating sin(t)/t from 2π to x.
        /// </summary>
        private const double Const_primary_xArgForSi = 2.0 * Math.PI;
        /// <summary>
        /// Same split point for Ci, where the integrand is (1−cos t)/t.
        /// </summary>
        private const double Const_primary_xArgForCi = 2.0 * Math.PI;
        /// <summary>
        /// Loop bound for the Si series; m runs 0,2,…,16 and each pass adds two terms, so odd
        /// powers x^1 through x^35 are summed with alternating signs.
        /// </summary>
        private const int Const_nrOfLoopsForSi = 17;
        /// <summary>
        /// Loop bound for the Ci series; m runs 1,3,…,17 and each pass adds two terms, so even
        /// powers x^2 through x^36 are summed with alternating signs.
        /// </summary>
        private const int Const_nrOfLoopsForCi = 18;
        /// <summary>
        /// Series value of Si at 2π, accumulated by the static constructor onto this 0.0
        /// initializer; readonly statics may be assigned in the static constructor.
        /// </summary>
        private static readonly double primaryValueOfSi = 0.0;
        /// <summary>
        /// Series part of Ci at 2π (without γ + ln 2π), accumulated by the static constructor; it
        /// equals minus the integral of (1−cos t)/t from 0 to 2π.
        /// </summary>
        private static readonly double primaryValueOfCi = 0.0;

        /// <summary>
        /// Name of the s variable for Laplace use.
        /// </summary>
        public const string Const_s_NameForLaplace = "s";
        /// <summary>
        /// Name of the t variable for Laplace use; mcSi and mcCi also name their integration
        /// variable with it, which is why their integrand strings are written in t.
        /// </summary>
        public const string Const_t_NameForLaplace = "t";

        /// <summary>
        /// Name of the ω variable for Fourier use.
        /// </summary>
        public const string Const_om_NameForFourier = "ω";
        /// <summary>
        /// Name of the t variable for Fourier use.
        /// </summary>
        public const string Const_t_NameForFourier = "t";

        /// <summary>
        /// Function name written by getCommonHvsStr.
        /// </summary>
        public const string mcHvs_Str = "Hvs";
        /// <summary>
        /// Function name written by getCommonDiracStr and getCommonDiracOmStr.
        /// </summary>
        public const string mcDirac_Str = "Dirac";
        /// <summary>
        /// Name of the step position parameter, giving e.g. "Hvs(t,σH)".
        /// </summary>
        public const string Const_sigma_NameForHvs = "σH";
        /// <summary>
        /// Default step position paired with σH.
        /// </summary>
        public const Double Const_sigma_ValueForHvs = 1e-8;

        /// <summary>
        /// Name of the pulse width parameter of the time-domain pulse.
        /// </summary>
        public const string Const_T_NameForDirac = "TD";
        /// <summary>
        /// Name of the pulse start parameter of the time-domain pulse.
        /// </summary>
        public const string Const_sigma_NameForDirac = "σD";

        /// <summary>
        /// Default pulse width; mcDirac with T = 0.02 returns a pulse of height 1/0.02 = 50 inside
        /// the interval.
        /// </summary>
        public const Double Const_T_ValueForDirac = 0.02;
        /// <summary>
        /// Default pulse start paired with σD.
        /// </summary>
        public const Double Const_sigma_ValueForDirac = 1e-8;

        /// <summary>
        /// Name of the pulse width parameter in the frequency domain, used by getCommonDiracOmStr.
        /// </summary>
        public const string Const_TOm_NameForDirac = "ωD";
        /// <summary>
        /// Name of the pulse start parameter in the frequency domain.
        /// </summary>
        public const string Const_sigmaOm_NameForDirac = "σω";

        /// <summary>
        /// Default frequency-domain pulse width.
        /// </summary>
        public const Double Const_TOm_ValueForDirac = 0.02;
        /// <summary>
        /// Default frequency-domain pulse start.
        /// </summary>
        public const Double Const_sigmaOm_ValueForDirac = 1e-8;

        /// <summary>
        /// Greek letters allowed in names, as character-class ranges; α-ρ then σ-ω leave out the
        /// final sigma ς that lies between ρ and σ, Α-Ρ then Σ-Ω skip the unassigned code point
        /// between capital Rho and Sigma, and ϑ and ϕ are listed separately because they lie
        /// outside these ranges.
        /// </summary>
        private const string mcValidGreekSymbols = "α-ρσ-ωΑ-ΡΣ-Ωϑϕ";
        /// <summary>
        /// Characters of the runtime infinity text, placed in the first-character class of
        /// mcValidSymbolMatch so that this spelling can be matched as a symbol token.
        /// </summary>
        private static readonly string mcValidOtherSingleSymbols = mcInf_SysStr;
        /// <summary>
        /// User names start with a Latin or Greek letter and continue with letters, digits,
        /// underscores or Greek letters; unlike mcValidSymbolMatch a leading underscore is not
        /// allowed, which keeps names such as "_k" out of user hands.
        /// </summary>
        protected static readonly string mcValidUserSymbolMatch = "[a-zA-Zα-ρσ-ωΑ-ΡΣ-Ωϑϕ][a-zA-Z_0-9α-ρσ-ωΑ-ΡΣ-Ωϑϕ]*";
        /// <summary>
        /// General symbol pattern: also accepts a leading underscore or an infinity-text character,
        /// but the following characters exclude those infinity-only characters.
        /// </summary>
        protected static readonly string mcValidSymbolMatch = "[a-zA-Z_" + mcValidGreekSymbols + mcValidOtherSingleSymbols + "][a-zA-Z_0-9" + mcValidGreekSymbols + "]*";

        /// <summary>
        /// Unsigned decimal with optional exponent: "12", ".5" and "3.25e-4" match whole, while
        /// "5." matches only "5" because a dot must be followed by a digit.
        /// </summary>
        protected const string mcValidNumberMatch = @"(([0-9]*\.[0-9]+)|([0-9]+))([eE][-+]?[0-9]+)?";
        /// <summary>
        /// Same pattern with an optional leading minus, so isSingleNumber accepts "-2.5e3" (−2500)
        /// but not "+3".
        /// </summary>
        protected const string mcValidAlsoNegativeNumberMatch = @"-?(([0-9]*\.[0-9]+)|([0-9]+))([eE][-+]?[0-9]+)?";

        /// <summary>
        /// Default maximum length checked by isValidName; a 17-character name is rejected with
        /// ERROR_LONG_NAME.
        /// </summary>
        public const int maxValidNameLength = 16;

        /// <summary>
        /// Names that every symbol list gets as an intermediate real scalar when missing (see
        /// addPermanentSymbolsToList); "_k" fits rxSymbol but not rxUserSymbol, so isValidName
        /// rejects it as a user name.
        /// </summary>
        public static readonly String[] Permanent_ks_ForIndexUse = new String[]
        {
            "_k",
        };
        #endregion
     
        #region protected _const_data

        /// <summary>
        /// Prefix of internal substitute names, which are this letter plus a four-digit counter
        /// such as "s0042".
        /// </summary>
        protected const string Const_mcPrefix_kbr = "s";

        /// <summary>
        /// Upper bound for that counter; getFreeInternalSymbolName throws once the counter passes
        /// it, so the largest name handed out is "s5000".
        /// </summary>
        protected const int Const_Max_kbr_Functions = 5000;

        /// <summary>
        /// Initial value of userSymListSearchThreshold, the list size above which symLook consults
        /// the built-in table first for names longer than two characters.
        /// </summary>
        protected const int Const_UserSymListSearchThreshold = 60;
        /// <summary>
        /// Default tolerance passed by getPowerFunctionString to
        /// MCScalar.alterGanzzahlWithTolerance before the exponent is matched against its special
        /// cases.
        /// </summary>
        protected const double Const_ExponentGanzzahlToleranceForAlter = 0.0001;
        #endregion

        #region public_static_data

        /// <summary>
        /// Compiled once and shared; isValidUserSymbolMatch uses it to check user names.
        /// </summary>
        public static readonly Regex rxUserSymbol = new Regex(mcValidUserSymbolMatch, RegexOptions.Compiled);
        /// <summary>
        /// Finds every symbol token in a string; used by the sec/cosec rewrite and the dependency,
        /// loop and exclusive-function scans.
        /// </summary>
        public static readonly Regex rxSymbol = new Regex(mcValidSymbolMatch, RegexOptions.Compiled);

        /// <summary>
        /// Token scanner for symbols and numbers; since the symbol alternative cannot start with a
        /// digit, "2x" splits into the number "2" and the symbol "x", while "x2" stays one symbol,
        /// and a minus sign is never part of a token.
        /// </summary>
        public static readonly Regex rxSymbolOrNumber = new Regex(mcValidSymbolMatch + "|" + mcValidNumberMatch, RegexOptions.Compiled);

        protected static readonly Regex rxSymbolOrNumberAtStart = new Regex("^" + mcValidSymbolMatch + "|" + mcValidNumberMatch, RegexOptions.Compiled);

        /// <summary>
        /// Anchored symbol match used by isValidSymbolMatch.
        /// </summary>
        protected static readonly Regex rxSymbolAtStart = new Regex("^" + mcValidSymbolMatch, RegexOptions.Compiled);
        /// <summary>
        /// Anchored unsigned number used by symLook for tokens that start with a digit.
        /// </summary>
        protected static readonly Regex rxNumberAtStart = new Regex("^" + mcValidNumberMatch, RegexOptions.Compiled);

        /// <summary>
        /// Anchored number with optional minus, used by isSingleNumber and getDoubleFromString.
        /// </summary>
        protected static readonly Regex rxNumberAlsoNegativeAtStart = new Regex("^" + mcValidAlsoNegativeNumberMatch, RegexOptions.Compiled);

        /// <summary>
        /// Pattern for internal substitute names; isInternalSubstituteSymbol also demands exactly
        /// five characters, because this anchored pattern alone would also match the start of
        /// "s00421".
        /// </summary>
        protected static readonly Regex rxInternalSubstituteSymbol = new Regex("^" + Const_mcPrefix_kbr + "[0-9]{4}", RegexOptions.Compiled);

        /// <summary>
        /// Whitespace removed by prepareForProcessing: space, carriage return, line feed and tab.
        /// </summary>
        protected static readonly Regex rxCharsToDelete = new Regex(@"[ \r\n\t]", RegexOptions.Compiled);

        /// <summary>
        /// Fixed culture, so a decimal point is written and read as "." whatever the user's
        /// regional settings; getValueString, getDoubleFromString, isSingleNumber and symLook all
        /// use it.
        /// </summary>
        protected static readonly IFormatProvider culture_En_US_provider = CultureInfo.CreateSpecificCulture("en-US");

        /// <summary>
        /// Static and mutable, so a change here alters symLook's search order in every instance at
        /// once.
        /// </summary>
        protected static int userSymListSearchThreshold = Const_UserSymListSearchThreshold;

        /// <summary>
        /// Function names reported by containsExclusiveFunctions; "Int" counts only when its
        /// partial expression does not end with a square bracket.
        /// </summary>
        private static readonly string[] mcExclusiveFunctions = { "Int" };

        #endregion

        #region public_enums

        /// <summary>
        /// Tells getInnerMatrixBracketsArgs what a square-bracket argument is for, which sets its
        /// minimum length, whether a comma is required and the wording of the error.
        /// </summary>
        public enum MCExprBracketTypeOfUse
        {
            UNDEF,
            MATRIX_INDEX,
            FUNCTION_BORDERS
        }

        /// <summary>
        /// Result of isValidName, with one error value for each check it runs.
        /// </summary>
        public enum MCExprNameError
        {
            NOERROR,
            ERROR_NO_NAME_GIVEN,
            ERROR_NOT_VALID_SYMBOL,
            ERROR_ALREADY_IS_SYMBOL,
            ERROR_LONG_NAME,
            ERROR_DUE_TO_INTERNAL_USE
        }

        #endregion

        #region public_const

        /// <summary>
        /// Display entry for one Greek letter: the glyph, its spelled name and whether it is small
        /// or capital.
        /// </summary>
        public class MCGreekSymbolLetter
        {
            #region public_enum

            public enum MCGreekLetterType
            {
                UNDEFINED,
                SMALL,
                CAPITAL
            };

            #endregion

            #region public_Fields

            public String symbol;
            public String unicodename;
            public MCGreekLetterType mcGreekLetterType;

            #endregion

            #region construct

            public MCGreekSymbolLetter(string s, string n, MCGreekLetterType c)
            {
                this.symbol = s;
                this.unicodename = n;
                this.mcGreekLetterType = c;
            }
            #endregion

            #region public_methods

            /// <summary>
            /// Builds the list text, e.g. "α   ( alpha )".
            /// </summary>
            public String getEntryString()
            {
                return symbol + "   ( " + unicodename + " )";
            }

            /// <summary>
            /// Reverses getEntryString by taking the first character; this works because every
            /// glyph in mcGreekSymbolArray is a single UTF-16 character, and an empty string makes
            /// Substring throw.
            /// </summary>
            public static string getSymbolFromEntryString(String str)
            {
                return str.Substring(0, 1);
            }

            #endregion
        };

        /// <summary>
        /// Small letters first, then capitals; theta and phi each appear in two glyph forms, told
        /// apart by the _1 and _2 suffixes of their spelled names.
        /// </summary>
        public static readonly MCGreekSymbolLetter[] mcGreekSymbolArray =
        {
            // smalls

            new MCGreekSymbolLetter("α",  "alpha",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("β",  "beta",    MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("γ",  "gamma",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("δ",  "delta",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ε",  "epsilon", MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ζ",  "zeta",    MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("η",  "eta",     MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("θ",  "theta_1", MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ϑ",  "theta_2", MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ι",  "iota",    MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("κ",  "kappa",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("λ",  "lambda",  MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("μ",  "my",      MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ν",  "ny",      MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ξ",  "xi",      MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ο",  "omicron", MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("π",  "pi",      MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ρ",  "rho",     MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("σ",  "sigma",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("τ",  "tau",     MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("υ",  "ypsilon", MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("φ",  "phi_1",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ϕ",  "phi_2",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("χ",  "chi",     MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ψ",  "psi",     MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            new MCGreekSymbolLetter("ω",  "omega",   MCGreekSymbolLetter.MCGreekLetterType.SMALL),
            

            // capitals

            new MCGreekSymbolLetter("Α",  "Alpha",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Β",  "Beta",    MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Γ",  "Gamma",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Δ",  "Delta",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ε",  "Epsilon", MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ζ",  "Zeta",    MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Η",  "Eta",     MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Θ",  "Theta",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ι",  "Iota",    MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Κ",  "Kappa",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Λ",  "Lambda",  MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Μ",  "My",      MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ν",  "Ny",      MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ξ",  "Xi",      MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ο",  "Omicron", MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Π",  "Pi",      MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ρ",  "Rho",     MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Σ",  "Sigma",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Τ",  "Tau",     MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Υ",  "Ypsilon", MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Φ",  "Phi",     MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Χ",  "Chi",     MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ψ",  "Psi",     MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
            new MCGreekSymbolLetter("Ω",  "Omega",   MCGreekSymbolLetter.MCGreekLetterType.CAPITAL),
        };

        /// <summary>
        /// Built-in symbol table; by argument types, each row gives the name, a real one-argument
        /// delegate, a real two-argument delegate, a complex one-argument delegate, a complex
        /// two-argument delegate, a constant scalar, two further null slots, the kind (scalar or
        /// one-, two- or three-argument function) and the MCTrigFct tag. Rows without delegates
        /// carry only name, kind and tag. Lookup is by exact, case-sensitive name, so "conj" and
        /// "Conj" are separate rows, and both "ln" and "log" map to Math.Log, the natural
        /// logarithm, while base 10 is "log10".
        /// </summary>
        protected static readonly MCSymTab[] mcSymTabStartArray =
        {
            new MCSymTab("pi",      null, null,            null, null,         new MCScalar("pi",   3.1415926535897931, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct), 
            new MCSymTab("i",       null, null,            null, null,         new MCScalar("i",    Complex.ImaginaryOne, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct),
            new MCSymTab("j",       null, null,            null, null,         new MCScalar("j",    Complex.ImaginaryOne, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct),

            new MCSymTab("sin",     Math.Sin,     null,            Complex.Sin,     null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCSin),
            new MCSymTab("cos",     Math.Cos,     null,            Complex.Cos,     null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCCos),
            new MCSymTab("pow",     null,         Math.Pow,        null,            Complex.Pow,        null,        null, null, MCSymTab.MCExprId.MCFct2,    MCSymTab.MCTrigFct.MCpow),
            new MCSymTab("sqr",     mcSqr,        null,            mcSqr,           null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCsqr),
            new MCSymTab("sqrt",    Math.Sqrt,    null,            Complex.Sqrt,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCsqrt),
            new MCSymTab("ln",      Math.Log,     null,            Complex.Log,     null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCln),

            new MCSymTab("log",     Math.Log,     null,            Complex.Log,     null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MClog),
            new MCSymTab("exp",     Math.Exp,     null,            Complex.Exp,     null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCexp),
            new MCSymTab("tan",     Math.Tan,     null,            Complex.Tan,     null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCTan),
            new MCSymTab("cot",     mcCot,        null,            mcCot,           null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCCot),

            new MCSymTab("Value",   null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,    MCSymTab.MCTrigFct.MCValue),
            new MCSymTab("Diff",    null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2,    MCSymTab.MCTrigFct.MCDiff),
            new MCSymTab("Diff2",   null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct3,    MCSymTab.MCTrigFct.MCDiff2),
            new MCSymTab("DiffN",   null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct3,    MCSymTab.MCTrigFct.MCDiffN),
            new MCSymTab("Int",     null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2,    MCSymTab.MCTrigFct.MCInt),

            new MCSymTab(mcInf_SysStr, null,      null,            null,            null,               new MCScalar(mcInf_SysStr, Double.PositiveInfinity, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct), 
            new MCSymTab("inf",     null,         null,            null,            null,               new MCScalar("inf", Double.PositiveInfinity, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct), 
            new MCSymTab("π",       null,         null,            null,            null,               new MCScalar("π",   3.1415926535897931, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct), 
            new MCSymTab("e",       null,         null,            null,            null,               new MCScalar("e",   2.7182818284590451, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct),

            new MCSymTab("abs",     null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCabs),
            new MCSymTab("arg",     null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCarg),
            new MCSymTab("Re",      null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCRe),
            new MCSymTab("Im",      null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCIm),
            new MCSymTab("acos",    Math.Acos,    null,            Complex.Acos,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCACos),
            new MCSymTab("asin",    Math.Asin,    null,            Complex.Asin,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCASin),
            new MCSymTab("atan",    Math.Atan,    null,            Complex.Atan,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCATan),
            new MCSymTab("atan2",   null,         Math.Atan2,      null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCATan2),
            new MCSymTab("ceiling", Math.Ceiling, null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCceiling),
            new MCSymTab("conj",    null,         null,            Complex.Conjugate, null,             null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCconj),
            new MCSymTab("cosh",    Math.Cosh,    null,            Complex.Cosh,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCCosh),
            new MCSymTab("floor",   Math.Floor,   null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCfloor),
            new MCSymTab("fmod",    null,         Math.IEEERemainder, null,          null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCfmod),
            new MCSymTab("log10",   Math.Log10,   null,            Complex.Log10,   null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MClog10),
            new MCSymTab("max",     null,         Math.Max,        null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCmax),
            new MCSymTab("min",     null,         Math.Min,        null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCmin),
            new MCSymTab("round",   Math.Round,   null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCround),
            new MCSymTab("sign",    mcSign,       null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCsign),
            new MCSymTab("sinh",    Math.Sinh,    null,            Complex.Sinh,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCSinh),
            new MCSymTab("truncate",Math.Truncate,null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCtruncate),
            new MCSymTab("tanh",    Math.Tanh,    null,            Complex.Tanh,    null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCTanh),

            new MCSymTab("sec",     mcSec,        null,            mcSec,           null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCSec),
            new MCSymTab("cosec",   mcCosec,      null,            mcCosec,         null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCCosec),
            new MCSymTab("sech",    mcSech,       null,            mcSech,          null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCSech),
            new MCSymTab("cosech",  mcCosech,     null,            mcCosech,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCCosech),
            new MCSymTab("coth",    mcCoth,       null,            mcCoth,          null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCCoth),
            new MCSymTab("asec",    mcASec,       null,            mcASec,          null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCASec),
            new MCSymTab("acosec",  mcACosec,     null,            mcACosec,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCACosec),
            new MCSymTab("acot",    mcAcot,       null,            mcAcot,          null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCACot),

            new MCSymTab("arsinh",  mcArsinh,     null,            mcArsinh,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCArSinh), 
            new MCSymTab("arcosh",  mcArcosh,     null,            mcArcosh,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCArCosh),
            new MCSymTab("artanh",  mcArtanh,     null,            mcArtanh,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCArTanh), 
            new MCSymTab("arcoth",  mcArcoth,     null,            mcArcoth,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCArCoth), 
            new MCSymTab("arsech",  mcArsech,     null,            mcArsech,        null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCArSech), 
            new MCSymTab("arcosech",mcArcosech,   null,            mcArcosech,      null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCArCosech),


            new MCSymTab("fact",    MCProduct.factorial, null,     null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCFact), 
            new MCSymTab("Gamma",   MCProduct.gammaFct,  null,     null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCGamma), 
            new MCSymTab("nOverk",  null,         MCProduct.nOverk, null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCNOverk), 
            new MCSymTab("Product", null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCProduct),
            new MCSymTab("Sum",     null,         null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCSum),

            new MCSymTab("Inv",     null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCInv), 
            new MCSymTab("RightInv",null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCRightInv), 
            new MCSymTab("LeftInv", null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCLeftInv), 
            new MCSymTab("PseudoInv",null,        null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCPseudoInv), 
            new MCSymTab("Det",     null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCDet), 
            new MCSymTab("Tp",      null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCTp), 
            new MCSymTab("Conj",    null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCConj), 
            new MCSymTab("Trace",   null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCTrace), 
            new MCSymTab("Len",     null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCLen), 
            new MCSymTab("cross",   null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct2, MCSymTab.MCTrigFct.MCcross),
            new MCSymTab("E",       null,         null,           null,             null,               null,        null, null, MCSymTab.MCExprId.MCFct1, MCSymTab.MCTrigFct.MCUnitE),

            new MCSymTab(mcCeulerConst, null,     null,            null,            null,               new MCScalar(mcCeulerConst, Const_EulerConst, MCScalar.MCScalarType.CONSTANT), null, null, MCSymTab.MCExprId.MCScalar,  MCSymTab.MCTrigFct.MCNoFct),

            new MCSymTab("Si",       mcSi,     null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCSi),
            new MCSymTab("Ci",       mcCi,     null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCCi),
            new MCSymTab("si",       mcsi,     null,            null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct1,  MCSymTab.MCTrigFct.MCsi),

            new MCSymTab("Jn",       null,     mcBesselJn,      null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2,  MCSymTab.MCTrigFct.MCBesselJn),
            new MCSymTab("In",       null,     mcBesselIn,      null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2,  MCSymTab.MCTrigFct.MCBesselIn),
            new MCSymTab("Nn",       null,     mcBesselNn,      null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2,  MCSymTab.MCTrigFct.MCBesselNn),
            new MCSymTab("Kn",       null,     mcBesselKn,      null,            null,               null,        null, null, MCSymTab.MCExprId.MCFct2,  MCSymTab.MCTrigFct.MCBesselKn),
        };

        #endregion

        #region public_methods

        /// <summary>
        /// Returns the static array object itself, not a copy.
        /// </summary>
        public static MCSymTab[] getSymTabStartArray()
        {
            return mcSymTabStartArray;
        }

        #region dealing_with_internal_modified_math_functions

        /// <summary>
        /// Fixed number of series terms summed by the Jn routines; no convergence test is made.
        /// </summary>
        const int Const_MaxK_InBesselJnCalculation = 30;
        /// <summary>
        /// Largest |n| accepted by mcBesselJn.
        /// </summary>
        const double Const_MaxN_InBesselJnCalculation = 20.0;
        /// <summary>
        /// Largest |x| (or modulus for complex x) accepted by mcBesselJn.
        /// </summary>
        const double Const_MaxX_InBesselJnCalculation = 20.0;

        /// <summary>
        /// Sums the first 30 terms of Σ (−1)^k (x/2)^(n+2k) / (k!·Γ(n+k+1)), with factorial and
        /// gamma taken from MCProduct; it is also called by _mcBesselNn with negated order.
        /// </summary>
        private static double _mcBesselJn(double n, double x)
        {
            double y = 0.0;

            for (System.Int32 k = 0; k < Const_MaxK_InBesselJnCalculation; k++)
            {
                // Sign factor (−1)^k, +1 for even k and −1 for odd k.
                double temp = Math.Pow((-1.0), (double)k);
                temp *= Math.Pow((x / 2.0), n + 2 * k);

                y += temp / MCProduct.factorial(k) / MCProduct.gammaFct(n + k + 1);
            }

            return y;
        }

        /// <summary>
        /// Range-checks the order and argument, throwing with a German message that quotes the
        /// value through getValueString, and only then sums the series.
        /// </summary>
        public static double mcBesselJn(double n, double x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselJnCalculation)
            {
                throw new System.Exception("Es sollte eine Jn-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselJnCalculation) + "]!");
            }
            if (Math.Abs(x) > Const_MaxX_InBesselJnCalculation)
            {
                throw new System.Exception("Es sollte eine Jn-Bessel-Funktionsberechnung mit x=[" + MCExpression.getValueString(x) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselJnCalculation) + "]!");
            }

            return _mcBesselJn(n, x);
        }

        /// <summary>
        /// Complex counterpart of the same series, raising x/2 to a real power with Complex.Pow.
        /// </summary>
        private static Complex _mcBesselJn(double n, Complex x)
        {
            Complex z = (Complex)0.0;

            for (System.Int32 k = 0; k < Const_MaxK_InBesselJnCalculation; k++)
            {
                Complex temp = (Complex)Math.Pow((-1.0), (double)k) * Complex.Pow(x / (Complex)2.0, n + 2 * k);

                z += temp / (Complex)MCProduct.factorial(k) / (Complex)MCProduct.gammaFct(n + k + 1);
            }

            return z;
        }

        /// <summary>
        /// Complex wrapper; it limits the modulus of x to 20 and prints the offending value in
        /// MCScalar's display precision.
        /// </summary>
        public static Complex mcBesselJn(double n, Complex x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselJnCalculation)
            {
                throw new System.Exception("Es sollte eine Jn-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselJnCalculation) + "]!");
            }
            if (Complex.Abs(x) > Const_MaxX_InBesselJnCalculation)
            {
                throw new System.Exception("Es sollte eine Jn-Bessel-Funktionsberechnung mit x=[" + (new MCScalar(x)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselJnCalculation) + "]!");
            }

            return _mcBesselJn(n, x);
        }

        /// <summary>
        /// Term count of the In series.
        /// </summary>
        const int Const_MaxK_InBesselInCalculation = 30;
        /// <summary>
        /// Largest |n| accepted by mcBesselIn.
        /// </summary>
        const double Const_MaxN_InBesselInCalculation = 20.0;
        /// <summary>
        /// Largest |x| accepted by mcBesselIn.
        /// </summary>
        const double Const_MaxX_InBesselInCalculation = 20.0;

        /// <summary>
        /// Same fixed 30-term series as the Jn routine without the (−1)^k factor; _mcBesselKn calls
        /// it with n and −n.
        /// </summary>
        private static double _mcBesselIn(double n, double x)
        {
            double y = 0.0;

            for (System.Int32 k = 0; k < Const_MaxK_InBesselInCalculation; k++)
            {
                double temp = Math.Pow((x / 2.0), n + 2 * k);

                y += temp / MCProduct.factorial(k) / MCProduct.gammaFct(n + k + 1);
            }

            return y;
        }

        /// <summary>
        /// Range-checks order and argument, then sums the In series.
        /// </summary>
        public static double mcBesselIn(double n, double x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselInCalculation)
            {
                throw new System.Exception("Es sollte eine modifizierte In-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselInCalculation) + "]!");
            }

            if (Math.Abs(x) > Const_MaxX_InBesselInCalculation)
            {
                throw new System.Exception("Es sollte eine modifizierte In-Bessel-Funktionsberechnung mit x=[" + MCExpression.getValueString(x) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselInCalculation) + "]!");
            }

            return _mcBesselIn(n, x);
        }

        /// <summary>
        /// Complex In series; the exponent is written (2k)+n but is the same n+2k as in the real
        /// version.
        /// </summary>
        private static Complex _mcBesselIn(double n, Complex x)
        {
            Complex z = (Complex)0.0;

            for (System.Int32 k = 0; k < Const_MaxK_InBesselInCalculation; k++)
            {
                Complex temp = Complex.Pow(x / (Complex)2.0, (2 * k) + n);
                z += temp / (Complex)MCProduct.factorial(k) / (Complex)MCProduct.gammaFct(n + k + 1);
            }

            return z;
        }

        /// <summary>
        /// Complex In wrapper with the modulus limit on x.
        /// </summary>
        public static Complex mcBesselIn(double n, Complex x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselInCalculation)
            {
                throw new System.Exception("Es sollte eine modifizierte In-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselInCalculation) + "]!");
            }

            if (Complex.Abs(x) > Const_MaxX_InBesselInCalculation)
            {
                throw new System.Exception("Es sollte eine modifizierte In-Bessel-Funktionsberechnung mit x=[" + (new MCScalar(x)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselInCalculation) + "]!");
            }

            return _mcBesselIn(n, x);
        }

        /// <summary>
        /// Term count constant for the Nn family; the Nn routines themselves reuse the Jn series.
        /// </summary>
        const int Const_MaxK_InBesselNnCalculation = 30;

        /// <summary>
        /// Largest |n| accepted by mcBesselNn.
        /// </summary>
        const double Const_MaxN_InBesselNnCalculation = 20.0;
        /// <summary>
        /// Largest |x| accepted by mcBesselNn.
        /// </summary>
        const double Const_MaxX_InBesselNnCalculation = 20.0;

        /// <summary>
        /// Half-width of the interval around a whole order used by mcBesselNn to bracket the order.
        /// </summary>
        const double Const_MaxN_GanzzahlTolerance_InBesselNnCalculation = 0.000001;

        /// <summary>
        /// Closed form (Jn·cos nπ − J−n)/sin nπ; at whole n the denominator is zero up to rounding,
        /// which is why the public wrapper can evaluate it at points beside round(n) instead.
        /// </summary>
        private static double _mcBesselNn(double n, double x)
        {
            double y = (_mcBesselJn(n, x) * Math.Cos(n * Math.PI) - _mcBesselJn(-n, x)) / Math.Sin(n * Math.PI);

            return y;
        }

        /// <summary>
        /// Range-checks like the Jn wrapper, then either evaluates the closed form directly or
        /// interpolates between two nearby orders.
        /// </summary>
        public static double mcBesselNn(double n, double x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselNnCalculation)
            {
                throw new System.Exception("Es sollte eine Nn-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselNnCalculation) + "]!");
            }

            if (Math.Abs(x) > Const_MaxX_InBesselNnCalculation)
            {
                throw new System.Exception("Es sollte eine Nn-Bessel-Funktionsberechnung mit x=[" + MCExpression.getValueString(x) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselNnCalculation) + "]!");
            }

            double y = 0.0;
            double tolerance = Const_MaxN_GanzzahlTolerance_InBesselNnCalculation;
            // When deltaPrecision on n and its rounded value gives false, the order is bracketed
            // and the closed form is evaluated at round(n)−tolerance and round(n)+tolerance.
            if (!MCVarious.deltaPrecision(n, Math.Round(n), tolerance))
            {
                double y1 = _mcBesselNn(Math.Round(n) - tolerance, x);
                double y2 = _mcBesselNn(Math.Round(n) + tolerance, x);

                // A whole order, or an infinite sample on either side, takes the mean of the two
                // samples instead of interpolating.
                if (MCScalar.isGanzZahl(n) || double.IsInfinity(y1) || double.IsInfinity(y2))
                {
                    y = (y1 + y2) / 2.0;
                }
                else
                {
                    // Linear interpolation across the bracket: for n = 2.0000004 and tolerance
                    // 1e-6 the weight is (2.0000004 − 1.999999)/2e-6 = 0.7, so y = y1 + 0.7·(y2 −
                    // y1).
                    y = y1 + (n - (Math.Round(n) - tolerance)) / (2.0 * tolerance) * (y2 - y1);
                }
            }
            else
            {
                // Otherwise the closed form is evaluated at n itself.
                y = _mcBesselNn(n, x);
            }

            return y;
        }

        /// <summary>
        /// Complex closed form, built from the complex Jn series and real cosine and sine of nπ.
        /// </summary>
        private static Complex _mcBesselNn(double n, Complex x)
        {
            Complex z = (_mcBesselJn(n, x) * Math.Cos(n * Math.PI) - _mcBesselJn(-n, x)) / Math.Sin(n * Math.PI);

            return z;
        }

        /// <summary>
        /// Complex counterpart of mcBesselNn with the same bracketing rule; infinity is tested on
        /// the magnitude of each sample.
        /// </summary>
        public static Complex mcBesselNn(double n, Complex x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselNnCalculation)
            {
                throw new System.Exception("Es sollte eine Nn-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselNnCalculation) + "]!");
            }

            if (Complex.Abs(x) > Const_MaxX_InBesselNnCalculation)
            {
                throw new System.Exception("Es sollte eine Nn-Bessel-Funktionsberechnung mit x=[" + (new MCScalar(x)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselNnCalculation) + "]!");
            }

            Complex z = (Complex)0.0;
            double tolerance = Const_MaxN_GanzzahlTolerance_InBesselNnCalculation;
            if (!MCVarious.deltaPrecision(n, Math.Round(n), tolerance))
            {
                Complex z1 = _mcBesselNn(Math.Round(n) - tolerance, x);
                Complex z2 = _mcBesselNn(Math.Round(n) + tolerance, x);

                if (MCScalar.isGanzZahl(n) || double.IsInfinity(z1.Magnitude) || double.IsInfinity(z2.Magnitude))
                {
                    z = (z1 + z2) / (Complex)2.0;
                }
                else
                {
                    // Same interpolation weight as the real case, applied to complex samples.
                    z = z1 + (Complex)((n - (Math.Round(n) - tolerance)) / (2.0 * tolerance)) * (z2 - z1);
                }
            }
            else
            {
                z = _mcBesselNn(n, x);
            }

            return z;
        }

        /// <summary>
        /// Term count constant for the Kn family; the Kn routines reuse the In series.
        /// </summary>
        const int Const_MaxK_InBesselKnCalculation = 30;

        /// <summary>
        /// Largest |n| accepted by mcBesselKn.
        /// </summary>
        const double Const_MaxN_InBesselKnCalculation = 20.0;
        /// <summary>
        /// Largest |x| accepted by mcBesselKn.
        /// </summary>
        const double Const_MaxX_InBesselKnCalculation = 20.0;

        /// <summary>
        /// Bracket half-width for Kn when |x| exceeds the switch value.
        /// </summary>
        const double Const_MaxN_GanzzahlTolerance_InBesselKnCalculation_ForHighX = 0.01;
        /// <summary>
        /// Bracket half-width for Kn when |x| is at or below the switch value.
        /// </summary>
        const double Const_MaxN_GanzzahlTolerance_InBesselKnCalculation_ForLowX = 0.0001;

        /// <summary>
        /// Argument magnitude that selects the half-width: x = 3 gives 0.01, so samples at
        /// round(n)±0.01; x = 2 gives 0.0001.
        /// </summary>
        const double Const_SwitchMaxN_InBesselKnCalculation_WithX = 2.50;

        /// <summary>
        /// Closed form π/2·(I−n − In)/sin nπ, singular at whole n for the same reason as the Nn
        /// form.
        /// </summary>
        private static double _mcBesselKn(double n, double x)
        {
            double y = Math.PI / 2.0 * (_mcBesselIn(-n, x) - _mcBesselIn(n, x)) / Math.Sin(n * Math.PI);

            return y;
        }

        /// <summary>
        /// Range-checks, picks the bracket half-width from |x|, then evaluates directly or
        /// interpolates exactly as mcBesselNn does.
        /// </summary>
        public static double mcBesselKn(double n, double x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselKnCalculation)
            {
                throw new System.Exception("Es sollte eine Kn-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselKnCalculation) + "]!");
            }

            if (Math.Abs(x) > Const_MaxX_InBesselKnCalculation)
            {
                throw new System.Exception("Es sollte eine Kn-Bessel-Funktionsberechnung mit x=[" + MCExpression.getValueString(x) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselKnCalculation) + "]!");
            }

            double y = 0.0;

            double tolerance = (Math.Abs(x) > Const_SwitchMaxN_InBesselKnCalculation_WithX) ? Const_MaxN_GanzzahlTolerance_InBesselKnCalculation_ForHighX :
                                                                                               Const_MaxN_GanzzahlTolerance_InBesselKnCalculation_ForLowX;

            // Same bracketing test as mcBesselNn, but with the tolerance chosen from |x|.
            if (!MCVarious.deltaPrecision(n, Math.Round(n), tolerance))
            {
                double y1 = _mcBesselKn(Math.Round(n) - tolerance, x);
                double y2 = _mcBesselKn(Math.Round(n) + tolerance, x);

                if (MCScalar.isGanzZahl(n) || double.IsInfinity(y1) || double.IsInfinity(y2))
                {
                    y = (y1 + y2) / 2.0;
                }
                else
                {
                    // Interpolation weight (n − (round(n) − tol))/(2·tol) between the two samples.
                    y = y1 + (n - (Math.Round(n) - tolerance)) / (2.0 * tolerance) * (y2 - y1);
                }
            }
            else
            {
                y = _mcBesselKn(n, x);
            }

            return y;
        }

        /// <summary>
        /// Complex closed form for Kn from the complex In series.
        /// </summary>
        private static Complex _mcBesselKn(double n, Complex x)
        {
            Complex z = Math.PI / 2.0 * (_mcBesselIn(-n, x) - _mcBesselIn(n, x)) / Math.Sin(n * Math.PI);

            return z;
        }

        /// <summary>
        /// Complex counterpart of mcBesselKn; the half-width is chosen from the modulus of x.
        /// </summary>
        public static Complex mcBesselKn(double n, Complex x)
        {
            if (Math.Abs(n) > Const_MaxN_InBesselKnCalculation)
            {
                throw new System.Exception("Es sollte eine Kn-Bessel-Funktionsberechnung mit n=[" + MCExpression.getValueString(n) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxN_InBesselKnCalculation) + "]!");
            }

            if (Complex.Abs(x) > Const_MaxX_InBesselKnCalculation)
            {
                throw new System.Exception("Es sollte eine Kn-Bessel-Funktionsberechnung mit x=[" + (new MCScalar(x)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxX_InBesselKnCalculation) + "]!");
            }

            Complex z = (Complex)0.0;

            double tolerance = (Complex.Abs(x) > Const_SwitchMaxN_InBesselKnCalculation_WithX) ? Const_MaxN_GanzzahlTolerance_InBesselKnCalculation_ForHighX :
                                                                                                 Const_MaxN_GanzzahlTolerance_InBesselKnCalculation_ForLowX;

            if (!MCVarious.deltaPrecision(n, Math.Round(n), tolerance))
            {
                Complex z1 = _mcBesselKn(Math.Round(n) - tolerance, x);
                Complex z2 = _mcBesselKn(Math.Round(n) + tolerance, x);

                if (MCScalar.isGanzZahl(n) || double.IsInfinity(z1.Magnitude) || double.IsInfinity(z2.Magnitude))
                {
                    z = (z1 + z2) / (Complex)2.0;
                }
                else
                {
                    z = z1 + (Complex)((n - (Math.Round(n) - tolerance)) / (2.0 * tolerance)) * (z2 - z1);
                }
            }
            else
            {
                z = _mcBesselKn(n, x);
            }
            return z;
        }

        /// <summary>
        /// Integral sine Si(x): fixed values at 0 and ±∞, a power series below 2π and a Romberg
        /// integral above it; negative x is folded onto |x| using the odd symmetry Si(−x) = −Si(x).
        /// </summary>
        public static double mcSi(double x)
        {
            // Si(0) = 0 and Si(±∞) = ±π/2 are returned without computation; the infinite cases
            // must come before the range check, which would otherwise throw.
            if (x == 0.0) return 0.0;
            if (double.IsPositiveInfinity(x)) return Math.PI / 2.0;
            if (double.IsNegativeInfinity(x)) return -Math.PI / 2.0;

            // Above 300 in magnitude the call throws instead of integrating.
            if (Math.Abs(x) > Const_MaxSiArgument)
            {
                throw new System.Exception("Es sollte eine Si(x)- oder si(x)-Funktionsberechnung mit x=[" + (new MCScalar(x)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] durchgeführt werden, was betragsmäßig größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxSiArgument) + "]!");
            }

            bool isNegative = false;

            // Works on |x| from here on and restores the sign at the end.
            if (x < 0.0)
            {
                x = Math.Abs(x);
                isNegative = true;
            }

            double y = 0.0;

            // Below 2π the series Σ (−1)^k x^(2k+1)/((2k+1)·(2k+1)!) is summed directly.
            if (x < Const_primary_xArgForSi)
            {
                for (Int32 m = 0; m < Const_nrOfLoopsForSi; m += 2)
                {
                    // n takes the values 0, 4, 8, …, 32, and each pass adds the x^(n+1) term and
                    // subtracts the x^(n+3) term.
                    int n = 2 * m;
                    y += Math.Pow(x, n + 1) / ((n + 1) * MCProduct.factorial(n + 1));
                    y -= Math.Pow(x, n + 3) / ((n + 3) * MCProduct.factorial(n + 3));
                }
            }
            else
            {
                // Starts from Si(2π) precomputed by the static constructor, so only the part from
                // 2π to x must be integrated.
                y = primaryValueOfSi;

                // Integration variable named "t", matching the integrand string below.
                MCScalar mcScalar_t = new MCScalar(Const_t_NameForLaplace, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                List<MCScalar> lstScalars = new List<MCScalar> { mcScalar_t };

                // Evaluator that knows only t; the null arguments leave out matrices and
                // functions.
                MCExpressionEval mcExprEval = new MCExpressionEval(lstScalars, null, null);

                MCIntegrationParameters iParams = new MCIntegrationParameters();
                iParams.variable = mcScalar_t;
                // Loads numeric settings from the main options; method and n are assigned after
                // it, so those are the values in effect for this integral.
                iParams.getNumericsFromOptions(MCOptions.getMainOptionElement());
                iParams.method = MCIntegrationParameters.MCIntegrationMethod.Romberg;
                // Step count grows with x; the bands end near 18.85, 37.70, 87.96 and 201.06 (3,
                // 6, 14 and 32 times 2π), so x = 50 uses 256 and x = 250 uses 1024.
                if (x < 3.0 * Const_primary_xArgForSi)
                {
                    iParams.n = 64;
                }
                else if (x < 6.0 * Const_primary_xArgForSi)
                {
                    iParams.n = 128;
                }
                else if (x < 14.0 * Const_primary_xArgForSi)
                {
                    iParams.n = 256;
                }
                else if (x < 32.0 * Const_primary_xArgForSi)
                {
                    iParams.n = 512;
                }
                else
                {
                    iParams.n = 1024;
                }
                // Integrand parsed as a formula in t; integrated from 2π (a) to x (b).
                iParams.mcFct = new MCFct("IntegrationFct", "sin(t)/t");
                iParams.a = new MCScalar(Const_primary_xArgForSi);
                iParams.b = new MCScalar(x);

                double[][,] amat;
                MCMat mcMat;

                // The result must be a one-row real scalar; an error code, a matrix or a complex
                // value each throws with its own message.
                MCIntegration.MCIntegrationReturnCode iRC = MCIntegration.doNumericIntegration(mcExprEval, iParams, out amat, out mcMat);
                if (iRC == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                {
                    if (mcMat.rows == 1)
                    {
                        if (mcMat.m[0, 0].isReal())
                        {
                            y += mcMat.m[0, 0].d_value;
                        }
                        else
                        {
                            throw new System.Exception("Der Integralsinus Si() kehrt mit einem komplexen Ergebnis zurück!");
                        }
                    }
                    else
                    {
                        throw new System.Exception("Numerische Integralberechnung der Si()-Funktion kehrt mit Matrix als Ergebnis zurück!");
                    }
                }
                else
                {
                    throw new System.Exception("Numerische Integralberechnung der Si()-Funktion kehrt mit Fehlercode zurück!\r\n\r\n[rc = " + iRC.ToString() + "]");
                }
            }

            // Restores the sign removed for negative arguments.
            return isNegative == false ? y : -y;
        }

        /// <summary>
        /// Integral cosine Ci(x) = γ + ln x − ∫₀ˣ (1−cos t)/t dt, defined here only for x ≥ 0.
        /// </summary>
        public static double mcCi(double x)
        {
            // Ci(0) is −∞ and Ci(+∞) is 0, both returned directly.
            if (x == 0.0) return Double.NegativeInfinity;
            if (double.IsPositiveInfinity(x)) return 0.0;

            // Negative arguments throw, since ln x is not real there.
            if (x < 0.0)
            {
                throw new System.Exception("Es soll der Integralkosinus Ci(x) von einem negativen Wert x=[" + MCExpression.getValueString(x) + "] berechnet werden!");
            }

            // Above 300 the call throws.
            if (x > Const_MaxCiArgument)
            {
                throw new System.Exception("Es sollte eine Ci(x)-Funktionsberechnung mit x=[" + (new MCScalar(x)).getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] durchgeführt werden, was größer ist als das Maximum [" + MCExpression.getValueString(Const_MaxCiArgument) + "]!");
            }

            // γ + ln x is the common base of both branches.
            double y = Const_EulerConst + Math.Log(x);

            // Below 2π the terms (−1)^k x^(2k)/(2k·(2k)!) for k ≥ 1 are summed.
            if (x < Const_primary_xArgForCi)
            {
                // von k=1 aufwärts
                for (Int32 m = 1; m < Const_nrOfLoopsForCi; m += 2)
                {
                    // n takes the values 2, 6, 10, …, 34; each pass subtracts the x^n term and
                    // adds the x^(n+2) term, giving signs −, +, −, … from x².
                    int n = 2 * m;
                    y -= Math.Pow(x, n) / (n * MCProduct.factorial(n));
                    y += Math.Pow(x, n + 2) / ((n + 2) * MCProduct.factorial(n + 2));
                }
            }
            else
            {
                // Adds the precomputed series at 2π, which equals −∫₀^2π (1−cos t)/t dt;
                // subtracting the integral from 2π to x afterwards completes −∫₀ˣ.
                y += primaryValueOfCi;

                MCScalar mcScalar_t = new MCScalar(Const_t_NameForLaplace, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                List<MCScalar> lstScalars = new List<MCScalar> { mcScalar_t };

                MCExpressionEval mcExprEval = new MCExpressionEval(lstScalars, null, null);

                MCIntegrationParameters iParams = new MCIntegrationParameters();
                iParams.variable = mcScalar_t;
                iParams.getNumericsFromOptions(MCOptions.getMainOptionElement());
                iParams.method = MCIntegrationParameters.MCIntegrationMethod.Romberg;
                // Same step-count bands as mcSi.
                if (x < 3.0 * Const_primary_xArgForCi)
                {
                    iParams.n = 64;
                }
                else if (x < 6.0 * Const_primary_xArgForCi)
                {
                    iParams.n = 128;
                }
                else if (x < 14.0 * Const_primary_xArgForCi)
                {
                    iParams.n = 256;
                }
                else if (x < 32.0 * Const_primary_xArgForCi)
                {
                    iParams.n = 512;
                }
                else
                {
                    iParams.n = 1024;
                }
                // Integrand (1−cos t)/t, integrated from 2π to x.
                iParams.mcFct = new MCFct("IntegrationFct", "(1-cos(t))/t");
                iParams.a = new MCScalar(Const_primary_xArgForCi);
                iParams.b = new MCScalar(x);

                double[][,] amat;
                MCMat mcMat;

                MCIntegration.MCIntegrationReturnCode iRC = MCIntegration.doNumericIntegration(mcExprEval, iParams, out amat, out mcMat);
                if (iRC == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                {
                    if (mcMat.rows == 1)
                    {
                        if (mcMat.m[0, 0].isReal())
                        {
                            // Subtracting the integral completes the formula.
                            y -= mcMat.m[0, 0].d_value;
                        }
                        else
                        {
                            throw new System.Exception("Der Integralkosinus Ci() kehrt mit einem komplexen Ergebnis zurück!");
                        }
                    }
                    else
                    {
                        throw new System.Exception("Numerische Integralberechnung der Ci()-Funktion kehrt mit Matrix als Ergebnis zurück!");
                    }
                }
                else
                {
                    throw new System.Exception("Numerische Integralberechnung der Ci()-Funktion kehrt mit Fehlercode zurück!\r\n\r\n[rc = " + iRC.ToString() + "]");
                }
            }

            return y;
        }

        /// <summary>
        /// Shifted integral sine si(x) = Si(x) − π/2, so si(0) = −π/2 and si(+∞) = 0; it inherits
        /// mcSi's range check.
        /// </summary>
        public static double mcsi(double x)
        {
            return mcSi(x) - Math.PI / 2.0;
        }

        /// <summary>
        /// Unit step placed at sigma: 1 from t = sigma onward, 0 before, so (0, 1e-8) gives 0 and
        /// (1e-8, 1e-8) gives 1.
        /// </summary>
        public static double mcHeaviside(double t, double sigma)
        {
            return t >= sigma ? 1.0 : 0.0;
        }

        /// <summary>
        /// With T = 0 it returns +∞ only when t equals sigma exactly, otherwise 0; with T &gt; 0 it
        /// is a pulse of height 1/T on [sigma, sigma+T] with area 1, e.g. T = 0.02 and sigma = 0
        /// give 50 at t = 0.01 and 0 at t = 0.03.
        /// </summary>
        public static double mcDirac(double t, double sigma, double T)
        {
            return T == 0.0 ? (t == sigma ? Double.PositiveInfinity : 0.0) :
                              (t >= sigma && t <= sigma + T) ? 1.0 / T : 0.0;
        }

        public static string getDiracsSigmaName()
        {
            return Const_sigma_NameForDirac;
        }

        public static string getDiracsTName()
        {
            return Const_T_NameForDirac;
        }

        public static string getHvsSigmaName()
        {
            return Const_sigma_NameForHvs;
        }

        public static string getDiracsSigmaOmName()
        {
            return Const_sigmaOm_NameForDirac;
        }

        public static string getDiracsTOmName()
        {
            return Const_TOm_NameForDirac;
        }

        /// <summary>
        /// Builds the step call with the default parameter name, e.g. "Hvs(t,σH)".
        /// </summary>
        public static string getCommonHvsStr(String t)
        {
            return mcHvs_Str + "(" + t + "," + getHvsSigmaName() + ")";
        }

        /// <summary>
        /// Builds e.g. "Dirac(t,σD,TD)".
        /// </summary>
        public static string getCommonDiracStr(String t)
        {
            return mcDirac_Str + "(" + t + "," + getDiracsSigmaName() + "," + getDiracsTName() + ")";
        }

        /// <summary>
        /// Builds e.g. "Dirac(ω,σω,ωD)".
        /// </summary>
        public static string getCommonDiracOmStr(String om)
        {
            return mcDirac_Str + "(" + om + "," + getDiracsSigmaOmName() + "," + getDiracsTOmName() + ")";
        }

        #endregion

        /// <summary>
        /// Real and complex square; the complex overload is selected for the complex slot of the
        /// "sqr" row.
        /// </summary>
        public static double mcSqr(double x)
        {
            return x * x;
        }
        public static Complex mcSqr(Complex x)
        {
            return Complex.Multiply(x, x);
        }

        /// <summary>
        /// Math.Sign as a double: −1, 0 or 1.
        /// </summary>
        public static double mcSign(double x)
        {
            return Math.Sign(x);
        }

        /// <summary>
        /// Reciprocal functions are 1 over their base function; at a zero of the base, double
        /// division gives ±∞ instead of throwing.
        /// </summary>
        public static double mcSec(double x)
        {
            return 1.0 / Math.Cos(x);
        }
        public static double mcCosec(double x)
        {
            return 1.0 / Math.Sin(x);
        }
        public static double mcCot(double x)
        {
            return 1.0 / Math.Tan(x);
        }
        public static Complex mcCot(Complex z)
        {
            return (Complex)1.0 / Complex.Tan(z);
        }

        public static double mcSech(double x)
        {
            return 1.0 / Math.Cosh(x);
        }
        public static double mcCosech(double x)
        {
            return 1.0 / Math.Sinh(x);
        }
        public static double mcCoth(double x)
        {
            return 1.0 / Math.Tanh(x);
        }
        public static Complex mcCoth(Complex z)
        {
            return (Complex)1.0 / Complex.Tanh(z);
        }

        /// <summary>
        /// Inverse hyperbolic functions from logarithm formulas: arsinh x = ln(x + √(x²+1)), arcosh
        /// x = ln(x + √(x²−1)), artanh x = ½·ln((1+x)/(1−x)), arcoth x = ½·ln((x+1)/(x−1)); the
        /// reciprocal forms apply these to 1/x.
        /// </summary>
        public static double mcArsinh(double x)
        {
            return Math.Log(x + Math.Sqrt(x * x + 1.0));
        }
        public static double mcArcosh(double x)
        {
            return Math.Log(x + Math.Sqrt(x * x - 1.0));
        }
        public static double mcArtanh(double x)
        {
            return Math.Log((1.0 + x) / (1.0 - x)) / 2.0;
        }
        public static double mcArcoth(double x)
        {
            return Math.Log((x + 1.0) / (x - 1.0)) / 2.0;
        }
        public static double mcArsech(double x)
        {
            return mcArcosh(1.0 / x);
        }
        public static double mcArcosech(double x)
        {
            return mcArsinh(1.0 / x);
        }

        /// <summary>
        /// Inverse secant and cosecant are acos and asin of 1/x.
        /// </summary>
        public static double mcASec(double x)
        {
            return Math.Acos(1.0 / x);
        }
        public static double mcACosec(double x)
        {
            return Math.Asin(1.0 / x);
        }
        /// <summary>
        /// Arccotangent as atan(1/x), with negative results shifted by π so values lie in [0, π): x
        /// = −1 gives atan(−1) = −π/4, shifted to 3π/4; x = 0 gives atan(+∞) = π/2.
        /// </summary>
        public static double mcAcot(double x)
        {
            double temp = Math.Atan(1.0 / x);
            temp = temp < 0.0 ? temp + Math.PI : temp;

            return temp;
        }
        /// <summary>
        /// Complex arccotangent from log((iz+1)/(iz−1))/(−2i), shifted by π when its real part is
        /// negative, like the real version.
        /// </summary>
        public static Complex mcAcot(Complex z)
        {
            Complex temp = Complex.Log((Complex.ImaginaryOne * z + (Complex)1.0) / (Complex.ImaginaryOne * z - (Complex)1.0)) / ((Complex)(-2.0) * Complex.ImaginaryOne);
            return (temp.Real < 0.0 ? temp + (Complex)Math.PI : temp);
        }

        /// <summary>
        /// Complex versions of the same logarithm formulas as the real inverse hyperbolic
        /// functions.
        /// </summary>
        public static Complex mcArsinh(Complex z)
        {
            return Complex.Log(z + Complex.Sqrt(z * z + (Complex)1.0));
        }
        public static Complex mcArcosh(Complex z)
        {
            return Complex.Log(z + Complex.Sqrt(z * z - (Complex)1.0));
        }
        public static Complex mcArtanh(Complex z)
        {
            return Complex.Log(((Complex)1.0 + z) / ((Complex)1.0 - z)) / (Complex)2.0;
        }
        public static Complex mcArcoth(Complex z)
        {
            return Complex.Log((z + (Complex)1.0) / (z - (Complex)1.0)) / (Complex)2.0;
        }
        public static Complex mcArsech(Complex z)
        {
            return mcArcosh((Complex)1.0 / z);
        }
        public static Complex mcArcosech(Complex z)
        {
            return mcArsinh((Complex)1.0 / z);
        }


        /// <summary>
        /// Complex reciprocals and their inverses, each built from the Complex base function.
        /// </summary>
        public static Complex mcSec(Complex z)
        {
            return (Complex)1.0 / Complex.Cos(z);
        }
        public static Complex mcCosec(Complex z)
        {
            return (Complex)1.0 / Complex.Sin(z);
        }

        public static Complex mcASec(Complex z)
        {
            return Complex.Acos((Complex)1.0 / z);
        }
        public static Complex mcACosec(Complex z)
        {
            return Complex.Asin((Complex)1.0 / z);
        }

        public static Complex mcSech(Complex z)
        {
            return (Complex)1.0 / Complex.Cosh(z);
        }
        public static Complex mcCosech(Complex z)
        {
            return (Complex)1.0 / Complex.Sinh(z);
        }

        /// <summary>
        /// Shortens text for error messages: null gives "&lt;null&gt;", and a 70-character string
        /// with the default length gives its first 64 characters plus "...".
        /// </summary>
        public static string limitedOnEPSL(string str, int len = ErrorPartStringLength)
        {
            if (str == null)
            {
                return "<null>";
            }

            return str.Length <= len ? str : str.Substring(0, len) + "...";
        }

        #endregion
        #region construct

        /// <summary>
        /// Runs the same series loops as mcSi and mcCi at x = 2π, so the integration branches
        /// continue from exactly the value the series branches reach at that point.
        /// </summary>
        static MCExpression()
        {
            double x = Const_primary_xArgForSi;
            for (Int32 m = 0; m < Const_nrOfLoopsForSi; m += 2)
            {
                int n = 2 * m;
                primaryValueOfSi += Math.Pow(x, n + 1) / ((n + 1) * MCProduct.factorial(n + 1));
                primaryValueOfSi -= Math.Pow(x, n + 3) / ((n + 3) * MCProduct.factorial(n + 3));
            }

            x = Const_primary_xArgForCi;
            for (Int32 m = 1; m < Const_nrOfLoopsForCi; m += 2)
            {
                int n = 2 * m;
                primaryValueOfCi -= Math.Pow(x, n) / (n * MCProduct.factorial(n));
                primaryValueOfCi += Math.Pow(x, n + 2) / ((n + 2) * MCProduct.factorial(n + 2));
            }
        }

        /// <summary>
        /// Starts an empty list and adds the permanent "_k" scalar.
        /// </summary>
        public MCExpression()
        {
            mcSymTabList = new List<MCSymTab>();

            addPermanentSymbolsToList();
        }

        /// <summary>
        /// Shares the other instance's list object; nothing is added, since the source list is used
        /// as it stands.
        /// </summary>
        public MCExpression(MCExpression mcExpr)
        {
            mcSymTabList = mcExpr.mcSymTabList;
        }

        /// <summary>
        /// Stores the caller's list itself and adds "_k" to it if missing, so the caller's list
        /// changes too.
        /// </summary>
        public MCExpression(List<MCSymTab> list)
        {
            mcSymTabList = list;

            addPermanentSymbolsToList();
        }

        /// <summary>
        /// Builds a new list from the given scalars, matrices and functions.
        /// </summary>
        public MCExpression(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            fillSymbolList(pOSL, pOML, pOFL);
        }

        #endregion

        #region public_methods

        /// <summary>
        /// Gives the target a new list holding the same entry objects: adding or removing entries
        /// on one side does not affect the other, but changing an entry object does.
        /// </summary>
        public void copyLightTo(MCExpression mcExpr)
        {
            mcExpr.mcSymTabList = new List<MCSymTab>(this.mcSymTabList);
        }

        /// <summary>
        /// Replaces the list and appends entries in order, scalars first, then matrices, then
        /// functions, each at the end; among same-named entries the earliest added is found first,
        /// so a scalar "a" hides a function "a". Null lists are skipped and "_k" is added last if
        /// absent.
        /// </summary>
        public void fillSymbolList(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            mcSymTabList = new List<MCSymTab>();

            if (pOSL != null)
            {
                foreach (MCScalar sc in pOSL)
                {
                    addToSymbolList(sc, false);
                }
            }

            if (pOML != null)
            {
                foreach (MCMat ma in pOML)
                {
                    addToSymbolList(ma, false);
                }
            }

            if (pOFL != null)
            {
                foreach (MCFct f in pOFL)
                {
                    addToSymbolList(f, false);
                }
            }

            addPermanentSymbolsToList();
        }

        /// <summary>
        /// Adds each permanent name only when no entry with that name exists, so calling it again
        /// adds nothing.
        /// </summary>
        public void addPermanentSymbolsToList()
        {
            for (int i = 0; i < Permanent_ks_ForIndexUse.Length; i++)
            {
                MCSymTab sgfound = mcSymTabList.Find(x => string.Compare(x.name, Permanent_ks_ForIndexUse[i]) == 0);
                if (sgfound == null)
                {
                    addToSymbolList(new MCScalar(Permanent_ks_ForIndexUse[i], MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL), false);
                }
            }
        }

        /// <summary>
        /// Wraps the scalar in a new MCSymTab of kind MCScalar; by default it goes to the front and
        /// so shadows older same-named entries.
        /// </summary>
        public void addToSymbolList(MCScalar sc, bool insertAtStart = true)
        {
            MCSymTab symEntryTemp = new MCSymTab(sc.name);

            symEntryTemp.mcScalar = sc;
            symEntryTemp.id = MCSymTab.MCExprId.MCScalar;

            if (insertAtStart)
            {
                mcSymTabList.Insert(0, symEntryTemp);
            }
            else
            {
                mcSymTabList.Add(symEntryTemp);
            }
        }

        /// <summary>
        /// Same as the scalar overload for a matrix entry of kind MCMatrix.
        /// </summary>
        public void addToSymbolList(MCMat ma, bool insertAtStart = true)
        {
            MCSymTab symEntryTemp = new MCSymTab(ma.name);

            symEntryTemp.mcMat = ma;
            symEntryTemp.id = MCSymTab.MCExprId.MCMatrix;

            if (insertAtStart)
            {
                mcSymTabList.Insert(0, symEntryTemp);
            }
            else
            {
                mcSymTabList.Add(symEntryTemp);
            }
        }

        /// <summary>
        /// Same for a user function, stored with kind MCFctUser.
        /// </summary>
        public void addToSymbolList(MCFct f, bool insertAtStart = true)
        {
            MCSymTab symEntryTemp = new MCSymTab(f.name);

            symEntryTemp.mcFct = f;
            symEntryTemp.id = MCSymTab.MCExprId.MCFctUser;

            if (insertAtStart)
            {
                mcSymTabList.Insert(0, symEntryTemp);
            }
            else
            {
                mcSymTabList.Add(symEntryTemp);
            }
        }

        /// <summary>
        /// Hands out the next unused internal name; the caller keeps the counter and passes it by
        /// ref. With counter 6 it tries "s0007", then "s0008" if taken, and leaves the counter at
        /// the number returned, so the next call continues after it.
        /// </summary>
        public string getFreeInternalSymbolName(ref int counter)
        {
            string kbrName;
            bool limitReachedFlag = false;

            do
            {
                counter++;
                kbrName = Const_mcPrefix_kbr + counter.ToString("D4");

                // Tested after the name is built but before the lookup, so counter 5001 breaks out
                // without checking "s5001" and the call throws.
                if (counter > Const_Max_kbr_Functions)
                {
                    limitReachedFlag = true;
                    break;
                }
            }
            while (mcSymTabList.Find(x => string.Compare(x.name, kbrName) == 0) != null);

            if (limitReachedFlag)
            {
                throw new System.Exception("Fehler in interner Symbolvergabe!:\r\n\n" +
                                           "Sicherheitshinweis: Es wurde die maximal zulässige Anzahl der Einträge einer internen Funktions-Liste überschritten!\r\n");
            }

            return kbrName;
        }

        /// <summary>
        /// Removes every entry whose name is an internal substitute name and returns how many were
        /// removed.
        /// </summary>
        public int removeAllInternalSubstituteSymbols()
        {
            return mcSymTabList.RemoveAll(x => isInternalSubstituteSymbol(x.name));
        }

        /// <summary>
        /// True only for five characters in the form "s" plus four digits: "s0042" is true,
        /// "s00421" and "sin" are false; a null string throws on Length.
        /// </summary>
        public static bool isInternalSubstituteSymbol(string str)
        {
            if (str.Length != 5)
            {
                return false;
            }

            return rxInternalSubstituteSymbol.IsMatch(str) ? true : false;
        }

        /// <summary>
        /// Linear scan of the start table with case-sensitive comparison; returns the first row of
        /// that name, or null.
        /// </summary>
        public static MCSymTab isApplicationSymbol(String str)
        {
            for (Int32 i = 0; i < mcSymTabStartArray.Length; i++)
            {
                if (string.Compare(mcSymTabStartArray[i].name, str) == 0)
                {
                    return mcSymTabStartArray[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first start-table row carrying the given MCTrigFct tag, or null.
        /// </summary>
        public static MCSymTab isApplicationSymbol(MCSymTab.MCTrigFct mcTrigFct)
        {
            for (Int32 i = 0; i < mcSymTabStartArray.Length; i++)
            {
                if (mcSymTabStartArray[i].mcTrigFunction == mcTrigFct)
                {
                    return mcSymTabStartArray[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The anchored match must cover the whole string: "x1" and "_k" are true, "x+1" and "1x"
        /// are false.
        /// </summary>
        public static bool isValidSymbolMatch(String n)
        {
            Match mat = rxSymbolAtStart.Match(n);

            if (mat.Success && mat.Length == n.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Trims and turns inner spaces into underscores: " my var " becomes "my_var".
        /// </summary>
        public static String getPreparedNameString(String n)
        {
            return n.Trim().Replace(' ', '_');
        }

        /// <summary>
        /// rxUserSymbol is not anchored, but a match as long as the whole string can only start at
        /// index 0, so this is a whole-string test: "ab" is true, "1ab" is false.
        /// </summary>
        public static bool isValidUserSymbolMatch(String n)
        {
            Match mat = rxUserSymbol.Match(n);

            if (mat.Success && mat.Length == n.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the checks in order and returns at the first failure with a German message in
        /// rc_str, which is left untouched on success; n must not be null. Examples: "" gives
        /// ERROR_NO_NAME_GIVEN, "2x" ERROR_NOT_VALID_SYMBOL, "sin" ERROR_ALREADY_IS_SYMBOL, "s0001"
        /// ERROR_DUE_TO_INTERNAL_USE.
        /// </summary>
        public static MCExprNameError isValidName(String n, ref string rc_str, String field = null, Int32 maxLen = maxValidNameLength)
        {
            MCExprNameError retVal = MCExprNameError.NOERROR;

            if (n.Length == 0)
            {
                retVal = MCExprNameError.ERROR_NO_NAME_GIVEN;
                // A null or empty field gives the generic message, because field?.Length > 0 is
                // false for null.
                rc_str = field?.Length > 0 ? "- Es muss ein Bezeichner im Feld [" + field + "] verwendet werden!\r\n" :
                                             "- Es muss ein Bezeichner verwendet werden!\r\n";
                return retVal;
            }

            if (n.Length > maxLen)
            {
                retVal = MCExprNameError.ERROR_LONG_NAME;
                // The too-long name is quoted shortened to the error length.
                rc_str = "- Der Bezeichner [" + limitedOnEPSL(n, ErrorPartStringLength) + "] ist zu lang! Das Maximum sind [" + maxLen.ToString() + "] Zeichen!\r\n";
                return retVal;
            }

            if (!isValidUserSymbolMatch(n))
            {
                retVal = MCExprNameError.ERROR_NOT_VALID_SYMBOL;
                rc_str = "- Der Bezeichner [" + n + "] ist kein gültiger Name!\r\n";
                return retVal;
            }

            // Only the built-in table is checked here; names already in an instance's list are
            // not.
            if (isApplicationSymbol(n) != null)
            {
                retVal = MCExprNameError.ERROR_ALREADY_IS_SYMBOL;
                rc_str = "- Der Bezeichner [" + n + "] ist ein bereits vergebenes internes Symbol!\r\n";
                return retVal;
            }

            if (isInternalSubstituteSymbol(n))
            {
                retVal = MCExprNameError.ERROR_DUE_TO_INTERNAL_USE;
                rc_str = "- Der Bezeichner [" + n + "] ist für interne Zwecke reserviert!\r\n";
                return retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Removes spaces, tabs and line breaks anywhere in the string: "a + b\r\n" becomes "a+b".
        /// </summary>
        public static String prepareForProcessing(String str)
        {
            return rxCharsToDelete.Replace(str, string.Empty);
        }

        /// <summary>
        /// Formats with the en-US culture, optionally with a format string, so 0.5 is always "0.5".
        /// </summary>
        public static String getValueString(double d_value, String format = null)
        {
            return format == null ? d_value.ToString(culture_En_US_provider) :
                                    d_value.ToString(format, culture_En_US_provider);
        }

        /// <summary>
        /// Parses the leading number of the trimmed string; d_value is set even if text follows,
        /// but the result is true only when the number is the whole string: "12abc" gives 12 and
        /// false, " -3.5 " gives −3.5 and true, "abc" gives 0 and false.
        /// </summary>
        public static bool getDoubleFromString(String str, out double d_value)
        {
            String str1 = str.Trim();
            Match match = rxNumberAlsoNegativeAtStart.Match(str1);
            if (match.Success)
            {
                d_value = double.Parse(match.Value, culture_En_US_provider);
                return match.Length == str1.Length ? true : false;
            }
            else
            {
                d_value = 0.0;
                return false;
            }
        }

        public static IFormatProvider getCultureProvider()
        {
            return culture_En_US_provider;
        }

        /// <summary>
        /// Replaces whole tokens equal to oldSymbol and returns the count; "x+xy+2*x" with x→t
        /// gives "t+xy+2*t" and 2. Matches are walked from last to first so that earlier match
        /// positions stay valid while the string length changes.
        /// </summary>
        public static Int32 exchangeSymbols(ref String str, String oldSymbol, String newSymbol)
        {
            Int32 retVal_counter = 0;

            MatchCollection mColl = rxSymbolOrNumber.Matches(str);

            for (int i = mColl.Count - 1; i >= 0; i--)
            {
                if (string.Compare(mColl[i].Value, oldSymbol) == 0)
                {
                    str = str.Substring(0, mColl[i].Index) + newSymbol + str.Substring(mColl[i].Index + mColl[i].Length);
                    retVal_counter++;
                }
            }
            return retVal_counter;
        }

        /// <summary>
        /// Appends the digit count to the main options' display format string.
        /// </summary>
        public static string getCutDigitFormat(int digits)
        {
            return MCOptions.getMainOptionElement().precisionDisplayFormat + digits;
        }

        /// <summary>
        /// Reformats every token that is a complete number with the given format; symbols
        /// containing digits, such as "x1", are single tokens and stay untouched. Walks backwards
        /// for the same index reason as exchangeSymbols.
        /// </summary>
        public static String cutDecimalsPrecision(String str, String newCuttedDigitFormat)
        {
            double d_value;

            MatchCollection mColl = rxSymbolOrNumber.Matches(str);

            for (int i = mColl.Count - 1; i >= 0; i--)
            {
                if (isSingleNumber(mColl[i].Value, out d_value))
                {
                    str = str.Substring(0, mColl[i].Index) + getValueString(d_value, newCuttedDigitFormat) + str.Substring(mColl[i].Index + mColl[i].Length);
                }
            }

            return str;
        }

        /// <summary>
        /// Same as isNegative.
        /// </summary>
        static public bool startsNegative(String str, out String absResultStr)
        {
            return isNegative(str, out absResultStr);
        }

        /// <summary>
        /// Strips a leading run of + and − signs, toggling the result on each minus: "--+-x" gives
        /// true and "x", "+-3" gives true and "3", "" gives false and "".
        /// </summary>
        static public bool isNegative(String str, out String absResultStr)
        {
            Int32 i = 0;
            bool isNegative = false;

            while (i < str.Length && (str[i] == '-' || str[i] == '+'))
            {
                if (str[i++] == '-')
                {
                    isNegative = !isNegative;
                }
            }

            absResultStr = str.Substring(i);

            return isNegative;
        }

        /// <summary>
        /// Like isNegative, but a negated top-level sum keeps its sign in the text and reports
        /// false, because "-a+b" cannot be read as −(a+b): the result is false with "-a+b".
        /// </summary>
        static public bool isNegative_extended(String str, out String absResultStr)
        {
            bool fu = isNegative(str, out absResultStr);
            if (fu == true)
            {
                if (isToBraceableMulOperand(absResultStr))
                {
                    absResultStr = "-" + absResultStr;
                    return false;
                }
            }

            return fu;
        }

        /// <summary>
        /// True for the four arithmetic operators.
        /// </summary>
        static public bool isBasicOperator(Char op)
        {
            return op == '*' || op == '/' || op == '+' || op == '-' ? true : false;
        }

        /// <summary>
        /// True for the sign operators that may precede an operand.
        /// </summary>
        static public bool isPrecedingOperator(Char op)
        {
            return op == '+' || op == '-' ? true : false;
        }

        /// <summary>
        /// True when a partial expression after the first starts with + or −, i.e. the text is a
        /// top-level sum or difference and needs parentheses as a factor: "a+b" is true, while
        /// "a*b", "-a" and "(a+b)" are false. Text ending in an operator, such as "a+", throws
        /// because its last part holds no token.
        /// </summary>
        static public bool isToBraceableMulOperand(String str)
        {
            Int32 n = 0;
            String ckStr;

            while (n < str.Length)
            {
                ckStr = determineNextPartialExpression(str.Substring(n));

                if (ckStr == null)
                {
                    throw new System.Exception("Unerwarteter Teilausdruck in isToBraceableMulOperand - str1!:\r\n" +
                                                limitedOnEPSL(str, ErrorPartStringLength));
                }

                if (n > 0)
                {
                    if (ckStr[0] == '+' || ckStr[0] == '-')
                    {
                        return true;
                    }
                }

                n += ckStr.Length;
            }

            return false;
        }

        /// <summary>
        /// Also true for a later * or /, since a divisor needs parentheses for those too: "a*b" is
        /// true, giving "1/(a*b)", while "sin(x)" is false.
        /// </summary>
        static public bool isToBraceableDivOperand(String str)
        {
            Int32 n = 0;
            String ckStr;

            while (n < str.Length)
            {
                ckStr = determineNextPartialExpression(str.Substring(n));

                if (ckStr == null)
                {
                    throw new System.Exception("Unerwarteter Teilausdruck in isToBraceableDivOperand - str1!:\r\n" +
                                                limitedOnEPSL(str, ErrorPartStringLength));
                }

                if (n > 0)
                {
                    if (ckStr[0] == '+' || ckStr[0] == '-' || ckStr[0] == '*' || ckStr[0] == '/')
                    {
                        return true;
                    }
                }

                n += ckStr.Length;
            }

            return false;
        }

        /// <summary>
        /// Uses the stricter divisor test.
        /// </summary>
        static public bool isToGenerallyBraceableOperand(String str)
        {
            return isToBraceableDivOperand(str);
        }

        /// <summary>
        /// Exact text comparisons: "0.0" is not treated as zero here, and "1.0" is not treated as
        /// one.
        /// </summary>
        static public bool isNumberZero(String str)
        {
            return string.Compare(str, "0") == 0 ? true : false;
        }

        static public bool isNumberOne(String str)
        {
            return string.Compare(str, "1") == 0 ? true : false;
        }

        /// <summary>
        /// Accepts both infinity spellings.
        /// </summary>
        static public bool isInfinityStr(String str)
        {
            return string.Compare(str, mcInf_Str) == 0 || string.Compare(str, mcInf_SysStr) == 0 ? true : false;
        }

        /// <summary>
        /// Accepts both spellings of the imaginary unit.
        /// </summary>
        static public bool isImaginaryChar(String str)
        {
            return string.Compare(str, "i") == 0 || string.Compare(str, "j") == 0 ? true : false;
        }

        /// <summary>
        /// Equal text, or both infinity spellings, or both imaginary-unit spellings, count as the
        /// same symbol.
        /// </summary>
        static public bool areSameSymbols(String str1, String str2)
        {
            if (string.Compare(str1, str2) == 0 || (isInfinityStr(str1) && isInfinityStr(str2)) || (isImaginaryChar(str1) && isImaginaryChar(str2)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the trimmed string is a single number, optionally negative; the value is
        /// 0 otherwise. "-2.5e3" gives −2500, "1/2" and "+3" give false.
        /// </summary>
        static public bool isSingleNumber(String str, out double d_value)
        {
            String str1 = str.Trim();
            Match match = rxNumberAlsoNegativeAtStart.Match(str1);
            if (match.Success && match.Length == str1.Length)
            {
                d_value = double.Parse(match.Value, culture_En_US_provider);
                return true;
            }
            else
            {
                d_value = 0.0;
                return false;
            }
        }

        /// <summary>
        /// True only for exactly two partial expressions joined by a top-level "/": "a/b" sets num
        /// "a" and den "b"; "a*b", "a" and "a/b/c" give false. num may already be set when a later
        /// check fails.
        /// </summary>
        public static bool isSingleFraction(String str, ref String num, ref String den)
        {
            int n = 0;
            int c = 0;
            String ckStr;

            while (c < 2 && n < str.Length)
            {
                ckStr = determineNextPartialExpression(str.Substring(n));

                if (ckStr == null)
                {
                    throw new System.Exception("Unerwarteter Teilausdruck in isSingleFraction!:\r\n" +
                                                limitedOnEPSL(str, ErrorPartStringLength));
                }

                n += ckStr.Length;

                // After the first part the next character must be the slash, which is skipped.
                if (c == 0 && n < str.Length)
                {
                    if (str[n++] != '/')
                    {
                        return false;
                    }
                    num = ckStr;
                }
                else if (c == 1)
                {
                    den = ckStr;
                }
                else
                {
                    // A first part that fills the whole string leaves no denominator.
                    return false;
                }

                c++;
            }

            // Both parts found and nothing left over.
            if (c == 2 && n == str.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits text of the form pow(a,b), sqr(a), sqrt(a) or, with checkForExp, exp(a) into base
        /// and exponent, folding nested powers; anything else comes back as base = str, exponent
        /// "1". Every path that does not throw returns true, so callers use the out values.
        /// </summary>
        public bool isSinglePowerFunction(String str, out String multiplier, out String exponent, bool checkForExp)
        {
            bool isDot = false;

            multiplier = str;
            exponent = "1";

            // A plain symbol keeps the defaults.
            if (isValidSymbolMatch(str))
            {
                return true;
            }

            // Fewer than 6 characters is too short for any recognised form ("sqr(x)" has 6), so
            // the defaults stand.
            if (str.Length < 6)
            {
                return true;
            }

            String tmpStr0 = determineNextPartialExpression(str);

            if (tmpStr0 == null)
            {
                throw new System.Exception("Unerwarteter Teilausdruck in isSinglePowerFunction!\nstr: [" + limitedOnEPSL(str, ErrorPartStringLength) + "]");
            }

            // Text made of more than one partial expression, such as "pow(x,2)*y", is not a single
            // power.
            if (tmpStr0.Length != str.Length)
            {
                return true;
            }

            // "pow(a,b)" is the shortest accepted form with 8 characters; str1 drops "pow(" and
            // the closing parenthesis.
            if (str.Length > 7 && string.Compare("pow(", str.Substring(0, 4)) == 0)
            {
                String str1 = str.Substring(4, str.Length - 5);
                Int32 n = determineSplittingCommaIndex(str1);

                // A splitter result of 0 means no single top-level comma.
                if (n == 0)
                {
                    throw new System.Exception("Parameterfehler in isPowerFunction (pow(,)): [" + str + "]!\r\n");
                }

                multiplier = deBraceExpression(str1.Substring(0, n));
                exponent = deBraceExpression(str1.Substring(n + 1));

                isDot = true;
            }
            else if (str.Length > 5 && string.Compare("sqr(", str.Substring(0, 4)) == 0)
            {
                multiplier = deBraceExpression(str.Substring(4, str.Length - 5));
                exponent = "2";

                isDot = true;
            }
            else if (str.Length > 6 && string.Compare("sqrt(", str.Substring(0, 5)) == 0)
            {
                multiplier = deBraceExpression(str.Substring(5, str.Length - 6));
                exponent = "0.5";

                isDot = true;
            }
            else if (checkForExp && str.Length > 5 && string.Compare("exp(", str.Substring(0, 4)) == 0)
            {
                multiplier = "e";
                exponent = deBraceExpression(str.Substring(4, str.Length - 5));

                isDot = true;
            }

            if (isDot == false)
            {
                return true;
            }

            String multiplier2;
            String exponent2;

            // Splits the base again to find a nested power.
            isSinglePowerFunction(multiplier, out multiplier2, out exponent2, checkForExp);

            // Folds (a^p)^q into a^(p·q) only when a evaluates to a real value ≥ 0, since for
            // negative a, e.g. (−3)²·0.5 = 3 ≠ −3. Example: "pow(sqr(3),0.5)" gives base "3" and
            // the exponent 2·0.5 = 1 formatted in HIGH precision.
            if (string.Compare(exponent2, "1") != 0)
            {
                MCExpressionEval eval_1 = new MCExpressionEval(this);
                MCSymTab symEx_1 = eval_1.eval(multiplier2, 0);

                if (symEx_1.isRealScalar() && symEx_1.mcScalar.d_value >= 0.0)
                {
                    multiplier = multiplier2;

                    doOperation(out exponent, MCExprSymbolicOp.MCOP_MUL, exponent2, exponent);
                }
            }

            double d_value;

            // A numeric zero exponent makes the base "1", since a^0 = 1.
            if (isSingleNumber(exponent, out d_value) && d_value == 0.0)
            {
                multiplier = "1";
            }

            return true;
        }

        /// <summary>
        /// True when the fractional part is exactly 0.5: 2.5 and −1.5 (floor −2) are true, 2.25 is
        /// false.
        /// </summary>
        public static bool isSquareRooted(double n)
        {
            return (n - Math.Floor(n) == 0.5) ? true : false;
        }

        /// <summary>
        /// A numeric base of 1 gives "1"; a numeric exponent goes to the double overload; otherwise
        /// base "e" gives "exp(b)" and any other base "pow(a,b)".
        /// </summary>
        public static String getPowerFunctionString(String multiplier, String exponent, double tolerance = Const_ExponentGanzzahlToleranceForAlter)
        {
            string retVal_str;

            double d_mult;
            if (isSingleNumber(multiplier, out d_mult) && d_mult == 1.0)
            {
                retVal_str = "1";
            }
            else
            {
                double d_exp;
                if (isSingleNumber(exponent, out d_exp))
                {
                    retVal_str = getPowerFunctionString(multiplier, d_exp, tolerance);
                }
                else
                {
                    if (string.Compare("e", multiplier) == 0)
                    {
                        retVal_str = "exp(" + exponent + ")";
                    }
                    else
                    {
                        retVal_str = "pow(" + multiplier + "," + exponent + ")";
                    }
                }
            }

            return retVal_str;
        }


        /// <summary>
        /// Chooses the shortest text for multiplier^power after passing the power through
        /// alterGanzzahlWithTolerance: ("x", −1) gives "1/x", ("a+b", −1) gives "1/(a+b)", ("x", 2)
        /// gives "sqr(x)", ("x", −3) gives "1/pow(x,3)" with 3 in HIGH format.
        /// </summary>
        public static String getPowerFunctionString(String multiplier, double power, double tolerance = Const_ExponentGanzzahlToleranceForAlter)
        {
            var powerScalar = new MCScalar(power);
            powerScalar.alterGanzzahlWithTolerance(tolerance);
            power = powerScalar.d_value;

            if (power == 0.0 || string.Compare(multiplier, "1") == 0)
            {
                return "1";
            }

            // 0 to a negative power gives the infinity text, otherwise "0".
            if (string.Compare(multiplier, "0") == 0)
            {
                return power < 0.0 ? mcInf_SysStr : "0";
            }

            // −1 to a whole power: odd gives "-1", even gives "1".
            if (string.Compare(multiplier, "-1") == 0 && MCScalar.isGanzZahl(power))
            {
                return MCScalar.isGanzZahl(power/2.0) == false ? "-1" : "1";
            }

            if (power == 1.0)
            {
                return multiplier;
            }

            if (power == -1.0)
            {
                // The base is bracketed only if it would not be a single divisor.
                return isToBraceableDivOperand(multiplier) == false ? "1/" + multiplier : "1/(" + multiplier + ")";
            }

            if (power == 2.0)
            {
                return "sqr(" + multiplier + ")";
            }

            if (power == -2.0)
            {
                return "1/sqr(" + multiplier + ")";
            }

            if (power == 0.5)
            {
                return "sqrt(" + multiplier + ")";
            }

            if (power == -0.5)
            {
                return "1/sqrt(" + multiplier + ")";
            }

            string str_FormatPowerValue = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH);

            if (string.Compare(multiplier, "e") == 0)
            {
                return "exp(" + getValueString(power, str_FormatPowerValue) + ")";
            }

            // General positive exponent written in HIGH precision format.
            if (power > 0.0)
            {
                return "pow(" + multiplier + "," + getValueString(power, str_FormatPowerValue) + ")";
            }

            // Negative exponent written as 1 over the positive power.
            if (power < 0.0)
            {
                return "1/pow(" + multiplier + "," + getValueString(-power, str_FormatPowerValue) + ")";
            }

            // Reached only when power compares neither above, below nor equal to zero, as with
            // NaN.
            return String.Empty;
        }

        /// <summary>
        /// Rewrites sec, cosec, sech, cosech and their inverses into cos, sin, cosh, sinh, acos,
        /// asin, arcosh and arsinh of reciprocals, returning the count. With xn empty every call is
        /// rewritten, otherwise only calls whose argument is not independent of xn. "2*sec(x)"
        /// becomes "2*(1/cos(x))". Matches are processed from last to first so earlier positions
        /// stay valid.
        /// </summary>
        public Int32 exchangeSecCosecFunctions(String str, String xn, out String resultStr)
        {
            Int32 retVal_counter = 0;

            MatchCollection mColl = rxSymbol.Matches(str);

            for (int n = mColl.Count - 1; n >= 0; n--)
            {
                MCSymTab symEntry = isApplicationSymbol(mColl[n].Value);
                if (symEntry != null && symEntry.isTrigFunction())
                {
                    if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCSec || symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec || symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCSech ||
                        symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech || symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCASec || symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCACosec ||
                        symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCArSech || symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCArCosech)
                    {
                        String fctStr;
                        // Reads the bracketed argument after the name; it throws if no "(...)"
                        // follows. The raw inner text str1 is returned and fctStr gets its
                        // de-braced form.
                        String str1 = getFirstFctArg(symEntry, str.Substring(mColl[n].Index + mColl[n].Value.Length), out fctStr);

                        if (xn.Length == 0 || !isReallyIndependentOf(fctStr, xn))
                        {
                            string replacementStr = String.Empty;

                            if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCSec)
                            {
                                replacementStr = "(1/cos(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec)
                            {
                                replacementStr = "(1/sin(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCSech)
                            {
                                replacementStr = "(1/cosh(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech)
                            {
                                replacementStr = "(1/sinh(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCASec)
                            {
                                replacementStr = "acos(1/(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCACosec)
                            {
                                replacementStr = "asin(1/(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCArSech)
                            {
                                replacementStr = "arcosh(1/(" + fctStr + "))";
                            }
                            else if (symEntry.mcTrigFunction == MCSymTab.MCTrigFct.MCArCosech)
                            {
                                replacementStr = "arsinh(1/(" + fctStr + "))";
                            }
                            else
                            {
                                throw new System.Exception("Interner Fehler in der Umwandlung von sec() und cosec()-Funktionen!\r\n" +
                                                                "Kein replacementStr für Trig-Funktion [" + symEntry.name + "]\r\n" +
                                                                "im Gleichungs-Ausdruck [" + limitedOnEPSL(str, ErrorPartStringLength) + "].");
                            }

                            // Cuts out the name plus the raw argument plus its two parentheses and
                            // inserts the replacement.
                            str = str.Substring(0, mColl[n].Index) + replacementStr + str.Substring(mColl[n].Index + mColl[n].Value.Length + str1.Length + 2);

                            retVal_counter++;
                        }
                    }
                }
            }

            resultStr = str;
            return retVal_counter;
        }

        /// <summary>
        /// True when the text refers to a matrix directly, through a substitutable user function
        /// whose text contains one, or through the unit function "E".
        /// </summary>
        public bool containsMatrix(String str)
        {
            MatchCollection mColl = rxSymbolOrNumber.Matches(str);

            for (int i = 0; i < mColl.Count; i++)
            {
                // Tokens starting with a digit are numbers and are skipped.
                if (!char.IsDigit(mColl[i].Value[0]))
                {
                    MCSymTab symEntry = mcSymTabList.Find(x => string.Compare(x.name, mColl[i].Value) == 0);
                    if (symEntry != null)
                    {
                        if (symEntry.id == MCSymTab.MCExprId.MCMatrix)
                        {
                            return true;
                        }
                        else if (symEntry.id == MCSymTab.MCExprId.MCFctUser && symEntry.mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                        {
                            if (containsMatrix(symEntry.mcFct.fctStr))
                            {
                                return true;
                            }
                        }
                    }

                    // "E" counts as a matrix even when it is not in the symbol list.
                    if (string.Compare("E", mColl[i].Value) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when an exclusive function, currently only "Int", occurs in the text or,
        /// recursively, in the text of any substitutable user function used there.
        /// </summary>
        public bool containsExclusiveFunctions(String str)
        {
            MatchCollection mColl = rxSymbol.Matches(str);

            foreach (string cexStr in mcExclusiveFunctions)
            {
                for (int i = 0; i < mColl.Count; i++)
                {
                    if (string.Compare(mColl[i].Value, cexStr) == 0)
                    {
                        if (string.Compare(cexStr, "Int") == 0)
                        {
                            // Takes the whole Int call; a call that ends with a square-bracket
                            // part, like "Int(...)[...]", is not counted.
                            String tmpStr1 = determineNextPartialExpression(str.Substring(mColl[i].Index));

                            if (tmpStr1 != null && tmpStr1[tmpStr1.Length - 1] != ']')
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                for (int i = 0; i < mColl.Count; i++)
                {
                    MCSymTab symEntry = mcSymTabList.Find(x => string.Compare(x.name, mColl[i].Value) == 0);
                    // Searches the definitions of substitutable user functions for the same names.
                    if (symEntry != null && symEntry.id == MCSymTab.MCExprId.MCFctUser && symEntry.mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE && containsExclusiveFunctions(symEntry.mcFct.fctStr))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Detects circular definitions. t is a space-separated chain of names already being
        /// expanded; if fctStr names any of them the result is true, otherwise each matrix or user
        /// function in fctStr is asked to check its own content with the chain extended by its
        /// name. For f = "g(x)+1" and t = "f", g is checked with "f g", and g = "f(x)" then gives
        /// true.
        /// </summary>
        public bool checkForEndlessLoop(String fctStr, String t)
        {
            MatchCollection mColl = rxSymbol.Matches(fctStr);
            MatchCollection cColl = rxSymbol.Matches(t);

            for (int j = 0; j < cColl.Count; j++)
            {
                for (int i = 0; i < mColl.Count; i++)
                {
                    if (string.Compare(mColl[i].Value, cColl[j].Value) == 0)
                    {
                        return true;
                    }
                }
            }

            for (int i = 0; i < mColl.Count; i++)
            {
                MCSymTab symEntry = mcSymTabList.Find(x => string.Compare(x.name, mColl[i].Value) == 0);
                if (symEntry != null)
                {
                    if (symEntry.id == MCSymTab.MCExprId.MCMatrix && symEntry.mcMat.checkForEndlessLoop(this, t + " " + mColl[i].Value))
                    {
                        return true;
                    }
                    if (symEntry.id == MCSymTab.MCExprId.MCFctUser && symEntry.mcFct.checkForEndlessLoop(this, t + " " + mColl[i].Value))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The first symbol of t is the variable; further symbols in t are names to skip. Any
        /// direct use of the variable, any matrix, or any user function that dependsOn reports,
        /// makes the text dependent. t must contain at least one symbol, or cColl[0] throws.
        /// </summary>
        public Boolean isIndependentOf(String fctStr, String t)
        {
            MatchCollection mColl = rxSymbol.Matches(fctStr);
            MatchCollection cColl = rxSymbol.Matches(t);

            for (int i = 0; i < mColl.Count; i++)
            {
                if (string.Compare(mColl[i].Value, cColl[0].Value) == 0)
                {
                    return false;
                }
            }

            for (int i = 0; i < mColl.Count; i++)
            {
                bool wasConstantDefiningScalar = false;

                // Names listed after the variable in t are not looked up.
                for (Int32 n = 1; n < cColl.Count; n++)
                {
                    if (string.Compare(mColl[i].Value, cColl[n].Value) == 0)
                    {
                        wasConstantDefiningScalar = true;
                    }
                }

                if (!wasConstantDefiningScalar)
                {
                    MCSymTab symEntry = mcSymTabList.Find(x => string.Compare(x.name, mColl[i].Value) == 0);
                    if (symEntry != null)
                    {
                        // Any matrix counts as dependent here, whatever its contents.
                        if (symEntry.id == MCSymTab.MCExprId.MCMatrix)
                        {
                            return false;
                        }
                        else if (symEntry.id == MCSymTab.MCExprId.MCFctUser && symEntry.mcFct.dependsOn(this, t + " " + mColl[i].Value))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Like isIndependentOf, but a null text counts as independent and a matrix counts as
        /// dependent only when one of its elements, written at HIGH precision into a temporary
        /// MCFct, dependsReallyOn the variable.
        /// </summary>
        public Boolean isReallyIndependentOf(String fctStr, String t)
        {
            if (fctStr == null)
            {
                return true;
            }

            MatchCollection mColl = rxSymbol.Matches(fctStr);
            MatchCollection cColl = rxSymbol.Matches(t);

            for (int i = 0; i < mColl.Count; i++)
            {
                if (string.Compare(mColl[i].Value, cColl[0].Value) == 0)
                {
                    return false;
                }
            }

            for (int i = 0; i < mColl.Count; i++)
            {
                bool wasConstantDefiningScalar = false;
                for (Int32 n = 1; n < cColl.Count; n++)
                {
                    if (String.Compare(mColl[i].Value, cColl[n].Value) == 0)
                    {
                        wasConstantDefiningScalar = true;
                    }
                }

                if (!wasConstantDefiningScalar)
                {
                    MCSymTab symEntry = mcSymTabList.Find(x => string.Compare(x.name, mColl[i].Value) == 0);
                    if (symEntry != null)
                    {
                        if (symEntry.id == MCSymTab.MCExprId.MCMatrix)
                        {
                            MCFct f = new MCFct();

                            for (Int32 m = 0; m < symEntry.mcMat.rows; m++)
                            {
                                for (Int32 n = 0; n < symEntry.mcMat.columns; n++)
                                {
                                    f.fctStr = symEntry.mcMat.m[m, n].getStringValue(MCOptions.MCPrecision.HIGH);

                                    if (f.dependsReallyOn(this, t + " " + symEntry.name))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                        if (symEntry.id == MCSymTab.MCExprId.MCFctUser && symEntry.mcFct.dependsReallyOn(this, t + " " + symEntry.name))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Splits a product or quotient into the factors independent of t (multiplier) and the rest
        /// (dependentPart), and returns true only when nothing depends on t. "3*x*a/y" with t "x"
        /// gives multiplier "3*a/y", dependentPart "x" and false; "x/2" gives "1/2" and "x".
        /// </summary>
        public bool getConstantMultiplier(out String multiplier, out String dependentPart, String str, String t)
        {
            String tmpStr3;
            int n = 0;
            int meCount = 0;
            bool isDot = true;

            multiplier = String.Empty;
            dependentPart = String.Empty;

            while (n < str.Length)
            {
                tmpStr3 = determineNextPartialExpression(str.Substring(n));

                if (tmpStr3 == null)
                {
                    throw new System.Exception("Unerwarteter Teilausdruck in Multiplier-Ermittlungsroutine!:\r\n" +
                                                limitedOnEPSL(str, ErrorPartStringLength));
                }

                meCount++;

                // A later part starting with + or − means the text is a sum, so it is classified
                // as a whole: independent gives (str, "1", true), dependent gives ("1", str,
                // false).
                if (meCount > 1)
                {
                    if (tmpStr3[0] == '+' || tmpStr3[0] == '-')
                    {
                        isDot = isIndependentOf(str, t);

                        if (isDot)
                        {
                            multiplier = str;
                            dependentPart = "1";

                            return true;
                        }
                        else
                        {
                            multiplier = "1";
                            dependentPart = str;

                            return false;
                        }
                    }
                }

                // Any other later part must start with * or /; "2^x" throws here, because its
                // second part starts with "^".
                if (meCount > 1 && tmpStr3[0] != '*' && tmpStr3[0] != '/')
                {
                    throw new System.Exception("In Multiplier-Ermittlungsroutine falscher Multiplier aufgetreten!:\r\n" +
                                                limitedOnEPSL(str, ErrorPartStringLength));
                }

                if (isIndependentOf(tmpStr3, t))
                {
                    multiplier += tmpStr3;
                }
                else
                {
                    isDot = false;
                    dependentPart += tmpStr3;
                }

                n += tmpStr3.Length;
            }

            // Empty parts become "1".
            if (multiplier.Length == 0)
            {
                multiplier = "1";
            }

            if (dependentPart.Length == 0)
            {
                dependentPart = "1";
            }

            // A leading * is dropped and a leading / gets a "1" in front, so "/2" becomes "1/2".
            if (multiplier[0] == '*')
            {
                multiplier = multiplier.Substring(1);
            }
            else if (multiplier[0] == '/')
            {
                multiplier = "1" + multiplier;
            }

            if (dependentPart[0] == '*')
            {
                dependentPart = dependentPart.Substring(1);
            }
            else if (dependentPart[0] == '/')
            {
                dependentPart = "1" + dependentPart;
            }

            return isDot;
        }

        /// <summary>
        /// Index of the single top-level comma, skipping commas inside () and []. "a,f(b,c)" gives
        /// 1. It gives 0 for no comma, for more than one ("a,b,c"), for an unclosed bracket, and
        /// for a comma at index 0, so callers read 0 as failure.
        /// </summary>
        public static Int32 determineSplittingCommaIndex(String str)
        {
            Int32 n = 0;
            Int32 commaCount = 0;
            String tmpStr;

            for (Int32 c = 0; c < str.Length; c++)
            {
                if (str[c] == ',')
                {
                    if (commaCount > 0)
                    {
                        return 0;
                    }
                    else
                    {
                        n = c;
                        commaCount++;
                    }
                }
                else
                {
                    if (str[c] == '(')
                    {
                        tmpStr = determineInnerRoundBrackets(str.Substring(c));
                        if (tmpStr == null)
                        {
                            return 0;
                        }
                        // Jumps onto the closing bracket; the loop increment then moves past it.
                        c += tmpStr.Length + 1;
                    }
                    else if (str[c] == '[')
                    {
                        tmpStr = determineInnerMatrixBrackets(str.Substring(c));
                        if (tmpStr == null)
                        {
                            return 0;
                        }
                        c += tmpStr.Length + 1;
                    }
                }
            }

            return n;
        }

        /// <summary>
        /// Index of the first top-level comma, or 0 when none is found or a bracket is unclosed.
        /// </summary>
        public static Int32 determineNextSplittingCommaIndex(String str)
        {
            String tmpStr;

            for (Int32 c = 0; c < str.Length; c++)
            {
                if (str[c] == ',')
                {
                    return c;
                }
                else
                {
                    if (str[c] == '(')
                    {
                        tmpStr = determineInnerRoundBrackets(str.Substring(c));
                        if (tmpStr == null)
                        {
                            return 0;
                        }
                        c += tmpStr.Length + 1;
                    }
                    else if (str[c] == '[')
                    {
                        tmpStr = determineInnerMatrixBrackets(str.Substring(c));
                        if (tmpStr == null)
                        {
                            return 0;
                        }
                        c += tmpStr.Length + 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the first operand of the text with any leading operators, e.g. "sin(x)*2" gives
        /// "sin(x)", "-(a+b)*c" gives "-(a+b)", "M[1,2]+x" gives "M[1,2]", "*x*a" gives "*x". It
        /// gives null when the text has no symbol or number, and throws on unclosed brackets.
        /// </summary>
        public static String determineNextPartialExpression(String str)
        {
            Int32 n;
            String tmpStr1 = null;
            String tmpStr2 = null;

            Match match = rxSymbolOrNumber.Match(str);

            if (!match.Success)
            {
                return null;
            }

            // Scans only up to one character past the first token, so only a bracket directly
            // after it or before it is taken in.
            for (n = 0; n < match.Index + match.Length + 1 && n < str.Length; n++)
            {
                if (str[n] == '(')
                {
                    tmpStr1 = determineInnerRoundBrackets(str.Substring(n));
                    if (tmpStr1 == null)
                    {
                        throw new System.Exception("Fehler im Auffinden der geschlossenen runden Klammer in:\r\n[" + limitedOnEPSL(str, ErrorPartStringLength) + "]");
                    }

                    // A square bracket right after the closing parenthesis belongs to the same
                    // operand.
                    if (str.Length > n + tmpStr1.Length + 2)
                    {
                        if (str[n + tmpStr1.Length + 2] == '[')
                        {
                            tmpStr2 = determineInnerMatrixBrackets(str.Substring(n + tmpStr1.Length + 2));
                            if (tmpStr2 == null)
                            {
                                throw new System.Exception("Fehler im Auffinden der geschlossenen eckigen Klammer in:\r\n[" + limitedOnEPSL(str, ErrorPartStringLength) + "]");
                            }

                            return (str.Substring(0, n + 1) + tmpStr1 + ")[" + tmpStr2 + "]");
                        }
                        else
                        {
                            return (str.Substring(0, n + 1) + tmpStr1 + ")");
                        }
                    }
                    else
                    {
                        return (str.Substring(0, n + 1) + tmpStr1 + ")");
                    }
                }
                else if (str[n] == '[')
                {
                    tmpStr2 = determineInnerMatrixBrackets(str.Substring(n));
                    if (tmpStr2 == null)
                    {
                        throw new System.Exception("Fehler im Auffinden der geschlossenen eckigen Klammer in:\r\n[" + limitedOnEPSL(str, ErrorPartStringLength) + "]");
                    }

                    return (str.Substring(0, n + 1) + tmpStr2 + "]");
                }
            }
            // No bracket: the operand ends with the first token.
            return str.Substring(0, match.Index + match.Length);
        }

        /// <summary>
        /// Removes parentheses only when they enclose the whole text, possibly in several layers:
        /// "((a+b))" gives "a+b", "((a)+b)" gives "(a)+b", "(a)+(b)" stays unchanged.
        /// </summary>
        public static String deBraceExpression(String partStr)
        {
            Int32 branCount;
            if (partStr.Length > 2 && partStr[0] == '(' && partStr[partStr.Length - 1] == ')')
            {
                String tmpStr = determineInnerRoundBrackets2(partStr, out branCount);
                // The inner text plus one pair per removed layer must fill the whole string.
                if (tmpStr.Length + 2 * branCount == partStr.Length)
                {
                    return tmpStr;
                }
            }

            return partStr;
        }

        /// <summary>
        /// Returns the text inside the outermost parenthesis layers that enclose everything, with
        /// cs set to the number of those layers; "((a+b))" gives "a+b" and cs 2. Throws if the text
        /// does not start with "(" or brackets are unbalanced.
        /// </summary>
        public static String determineInnerRoundBrackets2(String str, out Int32 cs)
        {
            Int32 c;

            cs = 1;
            if (str == null || str.Length <= 2 || str[0] != '(')
            {
                throw new System.Exception("Fehler, schon zu Beginn, beim Bestimmen des geklammerten Ausdrucks [" + limitedOnEPSL(str, ErrorPartStringLength) + "]");
            }

            // Counts the run of opening parentheses at the start.
            while (str.Length > cs && str[cs] == '(')
            {
                cs++;
            }

            Int32 ckClosedBrackets = cs;
            for (c = cs; c < str.Length; c++)
            {
                if (str[c] == '(')
                {
                    ckClosedBrackets++;
                }

                if (str[c] == ')')
                {
                    Int32 ccs = 1;

                    // Counts the run of closing parentheses at this position.
                    while (str.Length > (c + ccs) && str[c + ccs] == ')')
                    {
                        ccs++;
                    }

                    ckClosedBrackets -= ccs;
                    c += ccs;

                    // All brackets closed by a run at least as long as the enclosing layer count.
                    if (ckClosedBrackets == 0 && ccs >= cs)
                    {
                        return (str.Substring(cs, c - 2 * cs));
                    }
                    else if (ckClosedBrackets <= 0)
                    {
                        throw new System.Exception("In [" + limitedOnEPSL(str, ErrorPartStringLength) + "] sind [" + (ccs - cs).ToString() + "] bzw. [" + (-ckClosedBrackets).ToString() + "] unerwartet geschlossene Klammern aufgetreten!\r\n" +
                                                   "Position [" + c.ToString() + "] bis [" + (c + ccs).ToString() + "]");
                    }

                    // Steps back because the loop increments again.
                    c--;

                    // Fewer layers enclose the whole text than opened at the start, e.g. in
                    // "((a)+b)" only one does.
                    if (ckClosedBrackets < cs)
                    {
                        cs = ckClosedBrackets;
                    }
                }
            }

            throw new System.Exception("Fehler beim Bestimmen des geklammerten Ausdrucks [" + limitedOnEPSL(str, ErrorPartStringLength) + "]. Es blieben [" + ckClosedBrackets.ToString() + "] Klammern ungeschlossen!");
        }

        /// <summary>
        /// Returns the content between a leading "(" and its matching ")": "(a(b))c" gives "a(b)".
        /// It gives null for empty brackets "()", text not starting with "(", text of two
        /// characters or less, and unclosed brackets.
        /// </summary>
        static public String determineInnerRoundBrackets(String str)
        {
            if (str == null || str.Length <= 2)
            {
                return null;
            }

            if (str[0] != '(')
            {
                return null;
            }

            Int32 n;
            Int32 ckClosedBrackets = 1;

            for (n = 1; n < str.Length; n++)
            {
                if (str[n] == '(')
                {
                    ckClosedBrackets++;
                }
                else if (str[n] == ')')
                {
                    ckClosedBrackets--;
                }

                if (ckClosedBrackets == 0)
                {
                    if (n > 1)
                    {
                        return str.Substring(1, n - 1);
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same for square brackets; "[1,2]" gives "1,2". It needs a non-empty string, since the
        /// first character is read without a length check.
        /// </summary>
        static public String determineInnerMatrixBrackets(String str)
        {
            if (str[0] != '[')
            {
                return null;
            }

            Int32 n;
            Int32 ckClosedBrackets = 1;

            for (n = 1; n < str.Length; n++)
            {
                if (str[n] == '[')
                {
                    ckClosedBrackets++;
                }
                else if (str[n] == ']')
                {
                    ckClosedBrackets--;
                }

                if (ckClosedBrackets == 0)
                {
                    if (n > 1)
                    {
                        return str.Substring(1, n - 1);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a square-bracket argument such as a matrix index "[i,(j+1)]" or bounds, returning
        /// the raw inner text; firstStr and secondStr are the de-braced parts around the single
        /// top-level comma ("i" and "j+1"), and index is the comma position in the de-braced inner
        /// text. An index without a comma gives firstStr the whole text and secondStr empty; bounds
        /// without a comma throw.
        /// </summary>
        public static string getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse typeOfUse, string name, string arg, out string firstStr, out int index, out string secondStr)
        {
            string errStr;

            // An index needs at least "[1]", bounds at least "[a,b]".
            if (arg == null || (typeOfUse == MCExprBracketTypeOfUse.MATRIX_INDEX && arg.Length < 3) || (typeOfUse == MCExprBracketTypeOfUse.FUNCTION_BORDERS && arg.Length < 5))
            {
                if (typeOfUse == MCExprBracketTypeOfUse.MATRIX_INDEX)
                {
                    errStr = "Eckige Matrixklammern von [" + limitedOnEPSL(name, ErrorPartStringLength) + "] unvollständig gesetzt!";
                }
                else if (typeOfUse == MCExprBracketTypeOfUse.FUNCTION_BORDERS)
                {
                    errStr = "Eckige Grenzklammern von [" + limitedOnEPSL(name, ErrorPartStringLength) + "] unvollständig gesetzt!";
                }
                else
                {
                    errStr = "Eckige Matrix- oder Grenzklammern von [" + limitedOnEPSL(name, ErrorPartStringLength) + "] unvollständig gesetzt!";
                }

                errStr += (arg == null) ? "\r\nArgument=[null]" : "\r\n" + limitedOnEPSL(arg, ErrorPartStringLength);
                throw new System.Exception(errStr);
            }

            string str0;
            if ((str0 = determineInnerMatrixBrackets(arg)) == null)
            {
                if (typeOfUse == MCExprBracketTypeOfUse.MATRIX_INDEX)
                {
                    errStr = "Keine geschlossenen eckigen Matrixelement-Klammern von [" + limitedOnEPSL(name, ErrorPartStringLength) + "] aufgetreten!:\r\n" + limitedOnEPSL(arg, ErrorPartStringLength);
                }
                else if (typeOfUse == MCExprBracketTypeOfUse.FUNCTION_BORDERS)
                {
                    errStr = "Keine geschlossenen eckigen Klammern bei den Grenzen von [" + limitedOnEPSL(name, ErrorPartStringLength) + "] aufgetreten!:\r\n" + limitedOnEPSL(arg, ErrorPartStringLength);
                }
                else
                {
                    errStr = "Keine geschlossenen eckigen Klammern bei [" + limitedOnEPSL(name, ErrorPartStringLength) + "] aufgetreten!!:\r\n" + limitedOnEPSL(arg, ErrorPartStringLength);
                }

                throw new System.Exception(errStr);
            }

            string fctStr = deBraceExpression(str0);

            if ((index = determineSplittingCommaIndex(fctStr)) == 0)
            {
                if (typeOfUse == MCExprBracketTypeOfUse.FUNCTION_BORDERS)
                {
                    errStr = "Fehlerhafte Angabe der Grenzen für die Funktion [" + limitedOnEPSL(name, ErrorPartStringLength) + "]! Der Klammerausdruck für die obere und untere Grenze ist unvollständig!\r\n" + limitedOnEPSL(arg, ErrorPartStringLength);
                    throw new System.Exception(errStr);
                }

                firstStr = fctStr;
                secondStr = String.Empty;
            }
            else
            {
                firstStr  = deBraceExpression(fctStr.Substring(0, index));
                secondStr = deBraceExpression(fctStr.Substring(index + 1));
            }

            return str0;
        }

        /// <summary>
        /// For one-argument functions only: returns the raw text inside the parentheses at the
        /// start of arg, and firstStr gets its de-braced form, so "((x))" gives "(x)" and "x".
        /// Callers use the raw length to step past the argument.
        /// </summary>
        public static String getFirstFctArg(MCSymTab fct, String arg, out String firstStr)
        {
            if (fct.id != MCSymTab.MCExprId.MCFct1)
            {
                throw new System.Exception("Interner Fehler: Das Argument [" + limitedOnEPSL(arg, ErrorPartStringLength) + "] soll von einem Typ [" + fct.id.ToString() + "] mit Namen [" + fct.name + "] ermittelt werden, anstatt von einer 1-Parameter-Funktion!");
            }

            if (arg == null || arg.Length < 3)
            {
                throw new System.Exception("Funktionsklammern von [" + fct.name + "()] unvollständig gesetzt!\r\nDie Funktion benötigt einen Parameter!");
            }

            String tmpStr1 = determineInnerRoundBrackets(arg);
            if (tmpStr1 == null)
            {
                throw new System.Exception("Funktionsklammern von [" + limitedOnEPSL(arg, ErrorPartStringLength) + "] unvollständig gesetzt in Funktion " + fct.name + "() der Formel!");
            }

            String deBraceStr1 = deBraceExpression(tmpStr1);
            firstStr = deBraceStr1;

            return tmpStr1;
        }

        /// <summary>
        /// For two-argument functions: splits the bracketed argument at its single top-level comma
        /// and de-braces both parts; no comma or more than one throws.
        /// </summary>
        public static String getFirstAndSecondFctArg(MCSymTab fct, String arg, out String firstStr, out String secondStr)
        {
            if (fct.id != MCSymTab.MCExprId.MCFct2)
            {
                throw new System.Exception("Interner Fehler: Das Argument [" + limitedOnEPSL(arg, ErrorPartStringLength) + "] soll von einem Typ [" + fct.id.ToString() + "] mit Namen [" + fct.name + "] ermittelt werden, anstatt von einer 2-Parameter-Funktion!");
            }

            if (arg == null || arg.Length < 5)
            {
                throw new System.Exception("Funktionsklammern von [" + fct.name + "(,)] unvollständig gesetzt!\r\nDie Funktion benötigt 2 Parameter!");
            }

            String tmpStr1 = determineInnerRoundBrackets(arg);
            if (tmpStr1 == null)
            {
                throw new System.Exception("Funktionsklammern von [" + limitedOnEPSL(arg, ErrorPartStringLength) + "] unvollständig gesetzt in Funktion " + fct.name + "(,) der Formel!");
            }

            String deBraceStr = deBraceExpression(tmpStr1);
            Int32 commaIndex;

            if ((commaIndex = determineSplittingCommaIndex(deBraceStr)) == 0)
            {
                throw new System.Exception("Parameterfehler in Funktion " + fct.name + "(,)!\r\n[" + limitedOnEPSL(arg, ErrorPartStringLength) + "]");
            }

            firstStr = deBraceExpression(deBraceStr.Substring(0, commaIndex));
            secondStr = deBraceExpression(deBraceStr.Substring(commaIndex + 1));

            return tmpStr1;
        }

        /// <summary>
        /// For three-argument functions: "(f,x,2)" gives "f", "x" and "2"; the second index is
        /// relative to the text after the first comma, and a third top-level comma throws.
        /// </summary>
        public static String getFirstToThirdFctArg(MCSymTab fct, String arg, out String firstStr, out String secondStr, out String thirdStr)
        {
            if (fct.id != MCSymTab.MCExprId.MCFct3)
            {
                throw new System.Exception("Interner Fehler: Das Argument [" + limitedOnEPSL(arg, ErrorPartStringLength) + "] soll von einem Typ [" + fct.id.ToString() + "] mit Namen [" + fct.name + "] ermittelt werden, anstatt von einer 3-Parameter-Funktion!");
            }

            if (arg == null || arg.Length < 7)
            {
                throw new System.Exception("Funktionsklammern von [" + fct.name + "(,,)] unvollständig gesetzt!\r\nDie Funktion benötigt 3 Parameter!");
            }

            String tmpStr1 = determineInnerRoundBrackets(arg);
            if (tmpStr1 == null)
            {
                throw new System.Exception("Funktionsklammern von [" + limitedOnEPSL(arg, ErrorPartStringLength) + "] unvollständig gesetzt in Funktion " + fct.name + "(,,) der Formel!");
            }

            String deBraceStr = deBraceExpression(tmpStr1);
            Int32 commaIndex, commaIndex2;

            commaIndex = determineNextSplittingCommaIndex(deBraceStr);
            commaIndex2 = commaIndex == 0 ? 0 : determineNextSplittingCommaIndex(deBraceStr.Substring(commaIndex + 1));

            // Needs a second comma and no further comma in the last segment.
            if (commaIndex2 == 0 || determineNextSplittingCommaIndex(deBraceStr.Substring(commaIndex + commaIndex2 + 2)) != 0)
            {
                throw new System.Exception("Parameterfehler in Funktion " + fct.name + "(,,) mit dem Argument [" + limitedOnEPSL(arg, ErrorPartStringLength) + "]!");
            }

            firstStr  = deBraceExpression(deBraceStr.Substring(            0, commaIndex));
            secondStr = deBraceExpression(deBraceStr.Substring(commaIndex + 1, commaIndex2));
            thirdStr  = deBraceExpression(deBraceStr.Substring(commaIndex + commaIndex2 + 2));

            return tmpStr1;
        }

        /// <summary>
        /// Looks in the formula text of a substitutable function or the dependency text of an
        /// abstract one; other functions and null give false.
        /// </summary>
        public static bool containsSymbol(String symbol, MCFct mcFct)
        {
            if (mcFct != null)
            {
                if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                {
                    return containsSymbol(symbol, mcFct.fctStr);
                }
                else if (mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                {
                    return containsSymbol(symbol, mcFct.dependencyStr);
                }
            }

            return false;
        }

        /// <summary>
        /// True when any matrix element's text contains the symbol as a whole token.
        /// </summary>
        public static bool containsSymbol(String symbol, MCMat mcMat)
        {
            if (mcMat != null)
            {
                for (int i = 0; i < mcMat.rows; i++)
                {
                    for (int n = 0; n < mcMat.columns; n++)
                    {
                        if (containsSymbol(symbol, mcMat.m[i, n].str_value))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Whole-token comparison, so "x" is found in "2*x" but not in "xy".
        /// </summary>
        public static bool containsSymbol(String symbol, String fctStr)
        {
            MatchCollection mColl = rxSymbolOrNumber.Matches(fctStr);

            for (int i = 0; i < mColl.Count; i++)
            {
                if (string.Compare(mColl[i].Value, symbol) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves one token. Text starting with a digit becomes a new raw-number scalar from its
        /// leading number ("2.5e3x" gives 2500). For names longer than two characters in a list
        /// above the threshold, the built-in table is searched first; otherwise the instance list
        /// is searched first and the built-in table after. Empty or null text gives null.
        /// </summary>
        public MCSymTab symLook(String str)
        {
            MCSymTab symEntry = null;
            bool app_symbols_searched = false;

            if (str == null || str.Length == 0)
            {
                return null;
            }

            if (Char.IsDigit(str[0]))
            {
                var match = rxNumberAtStart.Match(str);

                if (match.Success)
                {
                    symEntry = new MCSymTab();
                    symEntry.id = MCSymTab.MCExprId.MCScalar;
                    symEntry.mcScalar = new MCScalar(match.Value, Double.Parse(match.Value, culture_En_US_provider), MCScalar.MCScalarType.RAW_NUMBER);

                    return symEntry;
                }

                return null;
            }

            // In this order a built-in name wins over a user entry of the same name, while in the
            // other order the user entry wins.
            if (str.Length > 2 && mcSymTabList.Count > userSymListSearchThreshold)
            {
                symEntry = isApplicationSymbol(str);
                if (symEntry != null)
                {
                    return symEntry;
                }
                else
                {
                    app_symbols_searched = true;
                }
            }

            symEntry = mcSymTabList.Find(x => string.Compare(x.name, str) == 0);
            if (symEntry != null)
            {
                return symEntry;
            }

            if (!app_symbols_searched)
            {
                symEntry = isApplicationSymbol(str);
                return symEntry;
            }

            return symEntry;
        }

        /// <summary>
        /// Replaces every entry named like the function with the scalar, put at the front.
        /// </summary>
        public void changeFctToScalar(MCFct mcFct, MCScalar sc)
        {
            mcSymTabList.RemoveAll(x => string.Compare(x.name, mcFct.name) == 0);

            addToSymbolList(sc, true);
        }

        /// <summary>
        /// Same as changeScalarToFct.
        /// </summary>
        public void changeBackScalarToFct(MCScalar sc, MCFct mcFct)
        {
            changeScalarToFct(sc, mcFct);
        }

        /// <summary>
        /// Replaces every entry named like the scalar with the function, put at the front.
        /// </summary>
        public void changeScalarToFct(MCScalar sc, MCFct mcFct)
        {
            mcSymTabList.RemoveAll(x => string.Compare(x.name, sc.name) == 0);

            addToSymbolList(mcFct, true);
        }

        /// <summary>
        /// Same as changeFctToScalar.
        /// </summary>
        public void changeBackFctToScalar(MCFct mcFct, MCScalar sc)
        {
            changeFctToScalar(mcFct, sc);
        }

        /// <summary>
        /// Removes all entries with the old scalar's name and puts the new scalar at the front.
        /// </summary>
        public void exchangeScalars(MCScalar scOrgInList, MCScalar scNewInList)
        {
            mcSymTabList.RemoveAll(x => string.Compare(x.name, scOrgInList.name) == 0);

            addToSymbolList(scNewInList, true);
        }

        /// <summary>
        /// Returns the number of entries removed with that name.
        /// </summary>
        public Int32 removeSymbolFromSymTabList(String symbolNameInList)
        {
            return mcSymTabList.RemoveAll(x => string.Compare(x.name, symbolNameInList) == 0);
        }

        #region processing_addition_subtract_division_multiply

        /// <summary>
        /// Result of doOperation; any operator not handled there gives the unknown-operation value.
        /// </summary>
        public enum MCExprOpError
        {
            NOERROR,
            MCOP_ERROR_UNKNOWN_OPERATION
        };

        /// <summary>
        /// Operators understood by doOperation; NO_OP falls to its default case and is reported as
        /// unknown.
        /// </summary>
        public enum MCExprSymbolicOp
        {
            NO_OP,
            MCOP_MUL,
            MCOP_DIV,
            MCOP_PLUS,
            MCOP_MINUS,
            MCOP_PRECEDING_MINUS,
            MCOP_SQUARED
        };

        /// <summary>
        /// Combines operand strings symbolically, computing the value when both are numbers (in
        /// HIGH precision format) and otherwise adding parentheses only where needed. result_str
        /// stays empty on error. The unary operators use only str_a; PLUS and MINUS read the first
        /// character of str_b, which must therefore be non-empty when not numeric.
        /// </summary>
        static public MCExprOpError doOperation(out string result_str, MCExprSymbolicOp op, String str_a, String str_b = null)
        {
            MCExprOpError err = MCExprOpError.NOERROR;
            String str = String.Empty;
            double d_a = 0.0, d_b = 0.0;

            bool isNumberA = isSingleNumber(str_a, out d_a);
            bool isNumberB = false;

            // The second operand is tested as a number only for binary operators.
            if (op != MCExprSymbolicOp.MCOP_PRECEDING_MINUS && op != MCExprSymbolicOp.MCOP_SQUARED && str_b != null)
            {
                isNumberB = isSingleNumber(str_b, out d_b);
            }

            result_str = String.Empty;

            switch (op)
            {
                case MCExprSymbolicOp.MCOP_MUL:

                    // Both numbers: "2"*"3" gives "6".
                    if (isNumberA && isNumberB)
                    {
                        str = getValueString(d_a * d_b, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                    }
                    else if (isNumberA && d_a == 0.0)
                    {
                        str = "0";
                    }
                    else if (isNumberB && d_b == 0.0)
                    {
                        str = "0";
                    }
                    else if (isNumberA && Math.Abs(d_a) == 1.0)
                    {
                        if (d_a > 0.0)
                        {
                            str = str_b;
                        }
                        else
                        {
                            str = isToBraceableMulOperand(str_b) == false ? "-" + str_b : "-(" + str_b + ")";
                        }
                    }
                    else if (isNumberB && Math.Abs(d_b) == 1.0)
                    {
                        if (d_b > 0.0)
                        {
                            str = str_a;
                        }
                        else
                        {
                            str = isToBraceableMulOperand(str_a) == false ? "-" + str_a : "-(" + str_a + ")";
                        }
                    }
                    else if (isNumberA)
                    {
                        str = isToBraceableMulOperand(str_b) == false ? str_a + "*" + str_b : str_a + "*(" + str_b + ")";
                    }
                    else if (isNumberB)
                    {
                        str = isToBraceableMulOperand(str_a) == false ? str_b + "*" + str_a : str_b + "*(" + str_a + ")";
                    }
                    else
                    {
                        // Two symbolic factors: sums are bracketed, "a+b"*"c" gives "(a+b)*c".
                        str = isToBraceableMulOperand(str_a) == false ? str_a : "(" + str_a + ")";
                        str += isToBraceableMulOperand(str_b) == false ? "*" + str_b : "*(" + str_b + ")";
                    }
                    break;

                case MCExprSymbolicOp.MCOP_DIV:

                    if (isNumberA && isNumberB)
                    {
                        str = getValueString(d_a / d_b, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                    }
                    else if (isNumberA && d_a == 0.0)
                    {
                        str = "0";
                    }
                    else if (isNumberB && Math.Abs(d_b) == 0.0)
                    {
                        // Division by a literal zero gives the infinity text.
                        str = mcInf_SysStr;
                    }
                    else if (isNumberA && Math.Abs(d_a) == 1.0)
                    {
                        // Dividend ±1: "1"/"a*b" gives "1/(a*b)".
                        str = d_a > 0.0 ? "1/" : "-1/";
                        str += isToBraceableDivOperand(str_b) == false ? str_b : "(" + str_b + ")";
                    }
                    else if (isNumberB && Math.Abs(d_b) == 1.0)
                    {
                        if (d_b > 0.0)
                        {
                            str = str_a;
                        }
                        else
                        {
                            str = isToBraceableMulOperand(str_a) == false ? "-" + str_a : "-(" + str_a + ")";
                        }
                    }
                    else if (isNumberA)
                    {
                        str = isToBraceableDivOperand(str_b) == false ? str_a + "/" + str_b : str_a + "/(" + str_b + ")";
                    }
                    else if (isNumberB)
                    {
                        // A numeric divisor only needs a sum dividend bracketed: "a+b"/"2" gives
                        // "(a+b)/2".
                        str = isToBraceableMulOperand(str_a) == false ? str_a + "/" + str_b : "(" + str_a + ")/" + str_b;
                    }
                    else
                    {
                        // The dividend is bracketed only if it is a sum, the divisor also if it is
                        // a product or quotient.
                        str = isToBraceableMulOperand(str_a) == false ? str_a : "(" + str_a + ")";
                        str += isToBraceableDivOperand(str_b) == false ? "/" + str_b : "/(" + str_b + ")";
                    }
                    break;

                case MCExprSymbolicOp.MCOP_PLUS:

                    if (isNumberA && isNumberB)
                    {
                        str = getValueString(d_a + d_b, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                    }
                    else if (isNumberA && d_a == 0)
                    {
                        str = str_b;
                    }
                    else if (isNumberB && d_b == 0)
                    {
                        str = str_a;
                    }
                    else if (str_b[0] == '-' || str_b[0] == '+')
                    {
                        str = str_a + str_b;
                    }
                    else
                    {
                        str = str_a + "+" + str_b;
                    }

                    break;

                case MCExprSymbolicOp.MCOP_MINUS:

                    if (isNumberA && isNumberB)
                    {
                        str = getValueString(d_a - d_b, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                    }
                    else if (isNumberA && d_a == 0.0)
                    {
                        // 0 − b: "a+b" gives "-(a+b)", "-x" gives "x", "x" gives "-x".
                        if (isToBraceableMulOperand(str_b))
                        {
                            str = "-(" + str_b + ")";
                        }
                        else if (str_b[0] == '-')
                        {
                            str = str_b.Substring(1);
                        }
                        else
                        {
                            str = "-" + str_b;
                        }
                    }
                    else if (isNumberB && d_b == 0.0)
                    {
                        str = str_a;
                    }
                    else if (isNumberB)
                    {
                        str = str_a;
                        // A negative numeric subtrahend turns into an addition: "x"−"-2" gives
                        // "x+2".
                        if (d_b < 0.0)
                        {
                            str += "+" + getValueString(-d_b, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                        }
                        else
                        {
                            str += "-" + str_b;
                        }
                    }
                    else if (isToBraceableMulOperand(str_b))
                    {
                        str = str_a + "-(" + str_b + ")";
                    }
                    else if (str_b[0] == '-')
                    {
                        str = str_a + "+" + str_b.Substring(1);
                    }
                    else if (str_b[0] == '+')
                    {
                        str = str_a + "-" + str_b.Substring(1);
                    }
                    else
                    {
                        str = str_a + "-" + str_b;
                    }
                    break;

                // Negates one operand: "5" gives "-5", "-x" gives "x", "a+b" gives "-(a+b)".
                case MCExprSymbolicOp.MCOP_PRECEDING_MINUS:

                    if (isNumberA && d_a == 0.0)
                    {
                        str = "0";
                    }
                    else if (isNumberA)
                    {
                        str = getValueString(-d_a, MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                    }
                    else
                    {
                        if (isToBraceableMulOperand(str_a))
                        {
                            str = "-(" + str_a + ")";
                        }
                        else if (str_a[0] == '-')
                        {
                            str = str_a.Substring(1);
                        }
                        else
                        {
                            str = "-" + str_a;
                        }
                    }
                    break;

                // Squares one operand: "3" gives "9", "-x" gives "sqr(x)" because the sign
                // vanishes when squared.
                case MCExprSymbolicOp.MCOP_SQUARED:

                    if (isNumberA && d_a == 0.0)
                    {
                        str = "0";
                    }
                    else if (isNumberA)
                    {
                        str = getValueString((mcSqr(d_a)), MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.HIGH));
                    }
                    else
                    {
                        if (isToBraceableMulOperand(str_a))
                        {
                            str = "sqr(" + str_a + ")";
                        }
                        else if (str_a[0] == '-')
                        {
                            str = "sqr(" + str_a.Substring(1) + ")";
                        }
                        else
                        {
                            str = "sqr(" + str_a + ")";
                        }
                    }
                    break;

                // Unhandled operators return the error with result_str left empty.
                default:
                    err = MCExprOpError.MCOP_ERROR_UNKNOWN_OPERATION;
                    return err;
            }

            result_str = str;
            return err;
        }

        #endregion

        #endregion
    }
}
