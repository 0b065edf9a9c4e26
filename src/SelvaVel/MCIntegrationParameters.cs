/*
 * Holds the inputs of one integration: method, integrand, variable, antiderivative, bounds a and
 * b, interval count, precision, adaptive depth and level. The four numeric settings can be
 * exchanged with MCOptions or with another parameter set without touching the function or bounds.
 * copyTo duplicates the functions and bounds but keeps the same variable object. hasValidMethod
 * tells symbolic and numeric methods apart by enum value, and alterIntervalsToCorrectValue adjusts
 * an interval count to what Simpson or Romberg needs.
 */
using System;

namespace SelvaVel
{
    public class MCIntegrationParameters
    {
        // Numerik
        public bool isBestimmt { get; set; }        // Wird vom Integrationsnutzer verwendet, um festzustellen, ob ein Integral unbestimmt ist

        // Abh√§ngige Variable, Unabh√§ngige Variable, Integrationsgrenzen
        public MCIntegrationMethod method;
        public MCFct mcFct;
        public MCScalar variable;        // ùë•
        public MCFct mcAbFct;              // Stammfunktion
        public MCScalar a;     // Untergrenze
        public MCScalar b;     // Obergrenze
        public int n;                     // Anzahl der Teilintervalle
        public double precision;        // gew√ºnschte Genauigkeit
        public int maxDepth;  // Maximale Rekursionstiefe bei adaptivem Integrieren 
        public int level;                     // im Zusammenhang mit dem adaptiven Integrieren verwendet

        // Hilfsparameter
        public bool poleCheckDebugPurpose;  // testweise ein- oder auszuschalten zum testen der neuen Pole-Erkennung

        /// <summary>
        /// hasNumericMethod counts only the contiguous range from Rechteck_linksseitig (0) to
        /// Adaptive (6) as numeric, so a value added outside 0 to 6 would not count as numeric.
        /// </summary>
        public enum MCIntegrationMethod
        {
            Method_undefined = -2,   // Undefined, not initialized

            symbolisch = -1,
            Rechteck_linksseitig = 0,
            Rechteck_rechtsseitig = 1,
            Trapez = 2,
            Mittelpunkt = 3,
            Simpson = 4,
            Romberg = 5,
            Adaptive = 6,
        }

        public const double Const_poleMinimumResultValue = 1000000.0; // einige Integrale nach pi/2 ergeben ùûµ=1365756
        public const MCIntegrationMethod Const_DefaultMethod = MCIntegrationMethod.Romberg;
        public const MCIntegrationMethod Const_AdaptiveForesightMethod = MCIntegrationMethod.Simpson;
        public const int Const_minIntervals = 1;
        public const int Const_maxIntervals = 1024;
        public const int Const_AdaptiveForesightIntervals = 8;
        public const int Const_AdaptiveIntegrationMaxDepth = 12;
        public const int Const_minAdaptiveIntegrationMaxDepth = 1;
        public const int Const_maxAdaptiveIntegrationMaxDepth = 16;
        public const int Const_DefaultIntervals = 16;
        public const double Const_DefaultPrecision = 0.01;

        public MCIntegrationParameters()
        {
            // Same value as Const_DefaultMethod, set directly here.
            this.method = MCIntegrationMethod.Romberg;
            this.mcFct = null;             // Hauptfunktion (wird modifiziert bzw. verschwindet aus dem Speicher)
            this.variable = null;        // Variable
            this.mcAbFct = null;           // Stammfunktion (wird erstellt)
            this.a = new MCScalar(0.0);    // Untergrenze (der numerischen Integration)
            this.b = new MCScalar(0.0);    // Obergrenze (der numerischen Integration)
            this.n = MCIntegrationParameters.Const_DefaultIntervals;          // Anzahl der Teilintervalle
            this.precision = MCIntegrationParameters.Const_DefaultPrecision;   // gew√ºnschte Genauigkeit
            this.maxDepth = MCIntegrationParameters.Const_AdaptiveIntegrationMaxDepth;   // gew√ºnschte Rekursionsiefe
            this.level = 0;
            this.isBestimmt = true;
            this.poleCheckDebugPurpose = false;
        }

        /// <summary>
        /// copyTo assigns every field, including the isBestimmt property, so no defaults are needed
        /// first.
        /// </summary>
        public MCIntegrationParameters(MCIntegrationParameters cp)
        {
            // Copy-Konstruktor
            cp.copyTo(this);
        }

        // Inhalt √ºbertragen
        public MCIntegrationParameters getCopy()
        {
            MCIntegrationParameters ret = new MCIntegrationParameters();

            copyTo(ret);

            return ret;
        }
        /// <summary>
        /// Function, antiderivative and bounds go through getCopy, but variable is shared, so both
        /// parameter sets still point to one MCScalar instance.
        /// </summary>
        public void copyTo(MCIntegrationParameters cp)
        {
            cp.method = this.method;
            cp.mcFct = this.mcFct?.getCopy();
            cp.variable = this.variable;                // MCScalar-Verweis √ºbertragen
            cp.mcAbFct = this.mcAbFct?.getCopy();
            cp.a = this.a?.getCopy();
            cp.b = this.b?.getCopy();
            cp.n = this.n;
            cp.precision = this.precision;
            cp.maxDepth = this.maxDepth;
            cp.level = this.level;
            cp.isBestimmt = this.isBestimmt;
            cp.poleCheckDebugPurpose = this.poleCheckDebugPurpose;
        }

        // Nur Optionen von cp √ºbertragen
        public void getNumericOptionParametersFrom(MCIntegrationParameters cp)
        {
            // Copies only method, n, precision and maxDepth. Function, variable, bounds, level and
            // isBestimmt stay as they are.
            this.method = cp.method;
            this.n = cp.n;
            this.precision = cp.precision;
            this.maxDepth = cp.maxDepth;
        }

        // Option in Integrationsstruktur √ºbertragen
        public void getNumericsFromOptions(MCOptions mcOpt)
        {
            // Exact inverse of fillOptionsWithNumerics: the same four fields, copied in the other
            // direction.
            this.method = mcOpt.numericIntegrationMethod;
            this.n = mcOpt.numericIntegrationIntervals;
            this.precision = mcOpt.numericIntegrationPrecision;
            this.maxDepth = mcOpt.numericIntegration_adaptiveMaxDepth;
        }

        // Option mit Integrationsstruktur √ºbertragen
        public void fillOptionsWithNumerics(MCOptions mcOpt)
        {
            mcOpt.numericIntegrationMethod = this.method;
            mcOpt.numericIntegrationIntervals = this.n;
            mcOpt.numericIntegrationPrecision = this.precision;
            mcOpt.numericIntegration_adaptiveMaxDepth = this.maxDepth;
        }

        public bool hasValidMethod()
        {
            return (hasSymbolicMethod() || hasNumericMethod());
        }
        public bool hasSymbolicMethod()
        {
            return (this.method== MCIntegrationMethod.symbolisch);
        }

        public bool hasNumericMethod()
        {
            // Relies on the enum order: 0 to 6 are numeric, -1 is symbolic and -2 is undefined, so
            // Method_undefined gives false here and in hasValidMethod.
            return ((this.method >= MCIntegrationMethod.Rechteck_linksseitig) && (this.method <= MCIntegrationMethod.Adaptive));
        }


        public static String assignStrValue(String str)
        {
            // Wraps str in parentheses when MCExpression reports that it needs bracing as an
            // operand; otherwise returns it unchanged.
            if (MCExpression.isToGenerallyBraceableOperand(str))
            {
                return ("(" + str + ")");
            }
            else
            { 
                return str;
            }
        }

        /// <summary>
        /// Returns true only when it changed localIntervals. Every method other than Simpson and
        /// Romberg leaves the count alone and returns false.
        /// </summary>
        public static bool alterIntervalsToCorrectValue(MCIntegrationMethod localMethod, ref int localIntervals)
        {
            switch (localMethod)
            {
                case MCIntegrationMethod.Simpson:
                    // Simpson needs an even count: 7 becomes 8, while 8 stays 8.
                    if (localIntervals % 2 != 0)
                    {
                        localIntervals = localIntervals + 1;  // should be an even value
                        return true;
                    }
                    return false;

                case MCIntegrationMethod.Romberg:
                    // Rounds to the nearest power of two on the log scale. For 12, log2 is about
                    // 3.585, which rounds to 4, giving 16. For 10, log2 is about 3.32, which
                    // rounds to 3, giving 8. For 16, log2 is exactly 4, so nothing changes. For 0
                    // or a negative count, the logarithm is infinite or NaN, the comparison is
                    // false, and the value is left unchanged.
                    double log2 = Math.Log(localIntervals) / Math.Log(2.0);

                    if (Math.Abs(Math.Round(log2) - log2) > 0.000001)
                    {
                        // Korrektur: intervals muss einen 2-Potenzwert enthalten
                        localIntervals = (int)(Math.Round(Math.Pow(2.0, Math.Round(log2))));
                        return true;
                    }
                    return false;

                case MCIntegrationMethod.Rechteck_linksseitig:
                case MCIntegrationMethod.Adaptive:
                default:
                    break;
            }
            return false;
        }

    }
}
