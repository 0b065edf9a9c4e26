namespace SelvaVel {
    /*
     *  Quelltext-Header von:
     *  
     *  MCSigmaParameters.cs
     *  Parameter-Hilfsklasse zum Berechnen der Summenformel:
     *  Sum[f(k),{k,k0,n}]
     * 
     */

    /// <summary>
    /// parameterklasse für sigmaSum()
    /// Parameter-Hilfsklasse zum Berechnen der Summenformel:
    /// Sum[f(k),{k,k0,n}]
    /// </summary>
    public class MCSigmaParameters {
        //+-####################################
        //|
        //Teil 1.
        //

        public enum MCSigmaMethod {
            /// <summary>
            /// Default from the constructor; neither hasSymbolicMethod nor hasNumericMethod is true
            /// for it.
            /// </summary>
            Method_undefined,
            symbolisch,
            numerisch
        }

        /// <summary>
        /// methode zum Summieren der Ausdrücke
        /// </summary>
        public MCSigmaParameters.MCSigmaMethod method;

        /// <summary>
        /// Funktion, welche fortgesetzt addiert werden soll.
        /// </summary>
        public MCFct mcFct;

        /// <summary>
        /// Skalar, über welchen die Funktion laufen soll
        /// </summary>
        public MCScalar k;

        /// <summary>
        /// Skalar, der die untere Laufvariable darstellt;
        /// min. Wert, den k annimmt;
        /// kann js auch Inf -Inf sein
        /// </summary>
        public MCScalar k0;

        /// <summary>
        /// Skalar, der die obere Laufvariable darstellt;
        /// max. Wert, den k annimmt;
        /// kann js auch Inf -Inf sein
        /// </summary>
        public MCScalar n;

        /// <summary>
        /// bestimmt, ob eine Grenze k0...n angegeben wurde, 
        /// d.h. die Infimum und Supremum von k sind bestimmt/definiert
        /// </summary>
        public bool isBestimmt {
            // The constructor sets this to true; callers set it to false for a sum with no bounds,
            // which both summing methods reject.
            get;
            set;
        }

        /// <summary>
        /// Nesting depth; the summing methods pass level + 1 into evaluation of the function.
        /// </summary>
        public int level;

        //
        //.
        //+-####################################


        //+-####################################
        //|
        //Teil 2.
        //
        public static string assignStrValue(string str) {
            // Puts an operand in brackets only where MCExpression says it needs them, so it can be
            // used as one term.
            if (!MCExpression.isToGenerallyBraceableOperand(str)) {
                return str;
            }
            return @"(" + str + @")";
        }

        //+-####################################
        //|
        //Teil 2.
        // von MCOptions; damit das auch unabhängig Sigma verwendet werden kann

        /// <summary>
        /// default precision-level
        /// </summary>
        public const double Const_DefaultEvalPrecision = (0.01);
        /// <summary>
        /// default maxSteps wenn unendlich; nicht uzu klein,
        /// sonst keine genaue Berechnung mehr möglich
        /// </summary>
        public const int Const_DefaultEvalMaxStepsIfInfinity = 50;                              
        /// <summary>
        /// default maxSteps wenn begrenzt; nicht uzu klein,
        /// sonst keine genaue Berechnung mehr möglich
        /// </summary>
        public const int Const_DefaultEvalMaxStepsIfLimited = 500;
        /// <summary>
        /// how many steps should increment -+n 
        /// when k0 or n defined as infinity
        /// </summary>
        public const int Const_DefaultExpandNrOfStepsIfInfinity = 20;
        /// <summary>
        /// true, if expanding formular into series when k0 or n defined as infinity
        /// </summary>
        public const bool Const_DefaultExpandIfInfinity = true;
        /// <summary>
        /// more than such steps no expanding;
        /// if k0 or n defined as infinity
        /// WARNING !!!!  EXPONENTIAL GROWTH !!!!!!!!
        /// </summary>
        public const int Const_DefaultExpandNrOfStepsThreshold = 20;
        /// <summary>
        /// true, if expanding formular into series when k0 or n limited
        /// </summary>
        public const bool Const_DefaultExpandIfLimited = true;


        //
        //.
        //+-####################################
        //|
        //Teil 3.
        //

        //
        // in- out- Parameters
        //
        public void getOptionParametersFrom(MCSigmaParameters cp) {
            // Copies only the option fields, not the function, bounds or result.
            this.evalPrecision = cp.evalPrecision;
            this.evalMaxStepsIfInfinity = cp.evalMaxStepsIfInfinity;
            this.evalMaxStepsIfLimited = cp.evalMaxStepsIfLimited;
            this.expandNrOfStepsIfInfinity = cp.expandNrOfStepsIfInfinity;
            this.expandIfInfinity = cp.expandIfInfinity;
            this.expandNrOfStepsThreshold = cp.expandNrOfStepsThreshold;
            this.expandIfLimited = cp.expandIfLimited;
        }

        public void getOptionParametersFrom(MCOptions mcOpt) {
            this.evalPrecision = mcOpt.sumNumericPrecision;
            this.evalMaxStepsIfInfinity = mcOpt.sumNumericMaxStepsIfInfinity;
            this.evalMaxStepsIfLimited = mcOpt.sumNumericMaxStepsIfLimited;
            this.expandNrOfStepsIfInfinity = mcOpt.sumExpandNrOfStepsIfInfinity;
            this.expandIfInfinity = mcOpt.sumExpandIfInfinity;
            this.expandNrOfStepsThreshold = mcOpt.sumExpandNrOfStepsThreshold;
            this.expandIfLimited = mcOpt.sumExpandIfLimited;
        }

        public void fillOptionsWithParameters(MCOptions mcOpt) {
            mcOpt.sumNumericPrecision = this.evalPrecision;
            mcOpt.sumNumericMaxStepsIfInfinity = this.evalMaxStepsIfInfinity;
            mcOpt.sumNumericMaxStepsIfLimited = this.evalMaxStepsIfLimited;
            mcOpt.sumExpandNrOfStepsIfInfinity = this.expandNrOfStepsIfInfinity;
            mcOpt.sumExpandIfInfinity = this.expandIfInfinity;
            mcOpt.sumExpandNrOfStepsThreshold = this.expandNrOfStepsThreshold;
            mcOpt.sumExpandIfLimited = this.expandIfLimited;
        }

        /// <summary>
        /// Deep-copies the function, scalars and result where they are not null; a null stays null
        /// in the copy.
        /// </summary>
        public void copyTo(MCSigmaParameters cp) {
            cp.method = this.method;

            cp.mcFct = this.mcFct?.getCopy();

            cp.k = this.k?.getCopy();
            cp.k0 = this.k0?.getCopy();
            cp.n = this.n?.getCopy();

            cp.isBestimmt = this.isBestimmt;
            cp.level = this.level;

            cp.result = this.result?.getCopy();

            // The option values are copied last, through the same method the options-based
            // constructor uses.
            cp.getOptionParametersFrom(this);
        }

        public MCSigmaParameters getCopy() {
            MCSigmaParameters newClass = new MCSigmaParameters();
            copyTo(newClass);
            return newClass;
        }

        /// <summary>
        /// Zielvariable der Berechnung
        /// </summary>
        public MCSymTab result;
        

        /// <summary>
        /// genaugikeit der berechnung, wann abbruch, bzw. max Werte bzw. begrenzung,
        /// falls Grenzen Infinity
        /// </summary>
        public double evalPrecision;

        /// <summary>
        /// max Anzahl, falls die untere oder obere Grenze
        /// unendlich ist
        /// </summary>
        public int evalMaxStepsIfInfinity;

        /// <summary>
        /// max Anzahl, falls die Grenzen
        /// begrenzt sind
        /// </summary>
        public int evalMaxStepsIfLimited;

        /// <summary>
        /// how many steps should increment -+n 
        /// when k0 or n defined as infinity
        /// </summary>
        public int expandNrOfStepsIfInfinity;

        /// <summary>
        /// true, if expanding formular into series when k0 or n defined as infinity
        /// </summary>
        public bool expandIfInfinity;

        /// <summary>
        /// more than such steps no expanding;
        /// if k0 or n defined as infinity
        /// WARNING !!!!  EXPONENTIAL GROWTH !!!!!!!!
        /// </summary>
        public int expandNrOfStepsThreshold;

        /// <summary>
        /// true, if expanding formular into series when k0 or n limited
        /// </summary>
        public bool expandIfLimited;

        //
        //.
        //+-####################################
        //|
        //Teil 4.
        //

        /// <summary>
        /// erstellen ohne Parameter
        /// </summary>
        public MCSigmaParameters() {
            method = MCSigmaParameters.MCSigmaMethod.Method_undefined;

            mcFct = null;

            k = null;
            k0 = null;
            n = null;

            this.isBestimmt = true;

            this.level = 0;

            this.result = null;
        } // MCSigmaParameters()


        /// <summary>
        /// erstellen des Objekts mit Uebernahme/Kopie
        /// der Option-Paramter aus MCOption-Objekt
        /// </summary>
        /// <param name="mcOpt">Option-Objekt</param>
        public MCSigmaParameters(MCOptions mcOpt)
            : this() {
            // The other fields keep their defaults from this(); only the options are taken from
            // mcOpt.
            getOptionParametersFrom(mcOpt);
        } // MCSigmaParameters()


        /// <summary>
        /// copy-konstruktor
        /// </summary>
        /// <param name="cp"></param>
        public MCSigmaParameters(MCSigmaParameters cp) {
            // Does not call this(); every field is set by copyTo.
            cp.copyTo(this);
        } // MCSigmaParameters()

        public bool hasValidMethod() {
            return this.hasSymbolicMethod() || this.hasNumericMethod();
        } // hasValidMethod()

        public bool hasSymbolicMethod() {
            return this.method == MCSigmaParameters.MCSigmaMethod.symbolisch;
        } // hasSymbolicMethod()

        public bool hasNumericMethod() {
            return this.method == MCSigmaParameters.MCSigmaMethod.numerisch;
        } // hasNumericMethod()

    } // class MCSigmaParameters
} // nsp
