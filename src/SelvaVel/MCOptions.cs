/*
 * Holds every numeric and display setting of the calculator in one mutable object: precision
 * format strings, tolerances, solver choices, and limits for derivatives, integrals, sums,
 * products, polynomial and zero searches. The constructor fills the fields from the Const_
 * defaults and then applies setToMVAppData, and the preset methods overwrite a subset of fields in
 * place. A process-wide instance is kept in a static field through setMainOptionElement and
 * getMainOptionElement. copyTo, getCopy and isDifferentFrom let callers edit a copy and detect
 * changes. Two writer and reader pairs persist the fields as a tagged binary stream that ends with
 * FID_END.
 */
using System;
using System.IO;
using System.Windows;

namespace SelvaVel
{
    /// <summary>
    /// The whole configuration is carried as public fields, so callers read and assign values
    /// directly. Range notes beside some fields, such as 0 &lt; precision &lt; 24, are not checked
    /// anywhere in this class, so whoever assigns a field must keep them. The Const_ members are
    /// the defaults the constructor starts from, and the preset methods replace part of them.
    /// </summary>
    public class MCOptions
    {
        /*
            MCOptions has to be a singleton object
            other member classes have to use the only instance of this class via MCOptions.getMainOptionElement()
         
            to change Values only use set...()-functions
        */

        public enum MCOptionsFid
        {
            /// <summary>
            /// Each number here is the tag written before a value in the option files, so an
            /// existing number must not be reassigned or reused. If it were, a file written earlier
            /// would load its value into a different field, or with a different byte width, and the
            /// reader would lose its place in the stream. Numbers are grouped by hundreds: 1 to 29
            /// for the general settings, 100s for derivatives, 200s for integration, 300s for sums,
            /// 400s for products, and 500s for polynomial and zero-detection settings.
            /// </summary>
            FID_PREC_DISP_FORMAT = 1,
            FID_PREC_DISP_NR = 2,
            FID_COMPLEX_FORMAT = 3,
            FID_TOLERANCE_INV = 4,
            FID_TOLERANCE_SOLVER = 5,
            FID_ALG_INV = 6,
            FID_ALG_SOLVER = 7,
            FID_PREC_DISP_NR_COMPLEX = 8,
            FID_REPLACE_ELEMENT_AT_LOAD = 9,
            FID_ITERATIVE_STEPS = 10,
            FID_ITERATIVE_DELTA_PERC = 11,
            FID_ITERATIVE_OMEGA = 12,
            FID_TOLERANCE_DET = 13,
            FID_QR_STEPS = 14,
            FID_QR_DELTA_PERC = 15,
            FID_TOLERANCE_QR = 16,
            FID_TOLERANCE_EIGENVECTOR_GJP = 17,
            FID_TOLERANCE_SYMBOLIC = 18,
            FID_TOLERANCE_EIGENVECTOR_PSEUDOINV = 19,
            FID_PREC_HIGHINTERNAL_NR = 20,
            FID_PREC_HIGHINTERNAL_NR_COMPLEX = 21,
            FID_GGT_ISACTIVE = 22,
            FID_GGT_MAXSHIFTOFDIGITS = 23,
            FID_EQUATION_MINPRECISION_FOR_REDUCING = 24,
            FID_TOLERANCE_EIGENVECTOR_ISNULLVECTOR = 25,
            FID_TOLERANCE_EIGENVECTOR_LINEARINDEPENDENCE = 26,
            FID_EIGENVALUES_GANZZAHL_TOLERANCE = 27,
            FID_EIGENVALUES_DIFFERENCE_PERCENTAGE = 28,
            FID_TOLERANCE_FOR_DIFFERENT_EIGENVALUES = 29,
            FID_DERIVATIVE_NUM_H = 100,
            FID_DERIVATIVE_NUM_K = 101,
            FID_DERIVATIVE_NUM_APPLY_IN_EVAL = 102,
            FID_INTEGRATION_NUM_METHOD = 200,
            FID_INTEGRATION_NUM_INTERVALS = 201,
            FID_INTEGRATION_NUM_APPLY_IN_EVAL = 202,
            FID_INTEGRATION_NUM_PRECISION = 203,
            FID_INTEGRATION_NUM_ADAPTIVE_MAX_DEPTH = 204,
            FID_SUM_NUM_PRECISION = 300,
            FID_SUM_NUM_MAX_EVALSTEPS_IF_INFINITY = 301,
            FID_SUM_NUM_MAX_EVALSTEPS_IF_LIMITED = 302,
            FID_SUM_NR_OF_STEPS_TO_EXPAND_IF_INFINITY = 303,
            FID_SUM_EXPAND_IF_INFINITY = 304,
            FID_SUM_NR_OF_STEPS_TO_EXPAND_THRESHOLD = 305,
            FID_SUM_EXPAND_LIMITED = 306,
            FID_PRODUCT_NUM_PRECISION = 400,
            FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_INFINITY = 401,
            FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_LIMITED = 402,
            FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_IF_INFINITY = 403,
            FID_PRODUCT_EXPAND_IF_INFINITY = 404,
            FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_THRESHOLD = 405,
            FID_PRODUCT_EXPAND_LIMITED = 406,
            FID_POLYNOM_EVS_TOLERANCE = 500,
            FID_POLYNOM_EVS_STEPS = 501,
            FID_POLYNOM_EVS_COMPLEX_ZERO_PRECISION = 502,
            FID_POLYNOM_EVS_RANDOMRANGE_DPDQ = 503,
            FID_POLYNOM_EVS_TRIEDCALCULATIONS = 504,
            FID_POLYNOM_NULLSTELLEN_TOLERANCE = 510,
            FID_POLYNOM_NULLSTELLEN_STEPS = 511,
            FID_POLYNOM_NULLSTELLEN_COMPLEX_ZERO_PRECISION = 512,
            FID_POLYNOM_NULLSTELLEN_RANDOMRANGE_DPDQ = 513,
            FID_POLYNOM_NULLSTELLEN_TRIEDCALCULATIONS = 514,
            FID_POLYNOM_COEFFICIENT_GANZZAHL_TOLERANCE = 520,
            FID_POLYNOM_POWER_GANZZAHL_TOLERANCE = 521,
            FID_ZERODETECTION_NUM_METHOD = 530,
            FID_ZERODETECTION_NUM_DELTAPERCENTAGE = 531,
            FID_ZERODETECTION_NUM_MAXSTEPS = 532,
            FID_ZERODETECTION_NUM_TOLERANCE = 533,
            /// <summary>
            /// Terminator of every stream written by this class. Both readers stop their loop when
            /// they read it, so it must stay distinct from every settings tag.
            /// </summary>
            FID_END = 999
        }

        /// <summary>
        /// Equals 1e-15. The constructor and setToNativeFullPrecision use it as the default for the
        /// inverse, solver, determinant and QR tolerances, and the constructor also uses it for
        /// toleranceForRank.
        /// </summary>
        public const double Const_zero_tolerance = 0.000000000000001;   // zero tolerance (sometimes minimum possible value is zero)

        /// <summary>
        /// Selects which digit string the getPrecisionDisplayFormat methods append. HIGH and
        /// STRING_EXPECTED share the value 2, so they are one enum value, and a caller passing
        /// STRING_EXPECTED takes exactly the same branch as HIGH.
        /// </summary>
        public enum MCPrecision
        {
            DISPLAY = 1,
            HIGH = 2,
            STRING_EXPECTED = 2
        }
        /// <summary>
        /// The .NET standard numeric format letter. A digit string below is appended to it, for
        /// example "G" + "8" = "G8", which formats a number with at most 8 significant digits.
        /// </summary>
        public const string ConstPrecisionFormat = "G";
        /// <summary>
        /// The digit counts are kept as strings so they can be concatenated straight onto the
        /// format letter: 8 and 4 digits for displaying real and complex values, 16 and 8 for the
        /// higher internal precision. setToNativeFullPrecision replaces all four with "24", and
        /// setToMTAppData restores only the two display ones.
        /// </summary>
        public const string ConstPrecisionNr = "8";
        public const string ConstPrecisionNrComplex = "4";
        public const string ConstHighInternalPrecisionNr = "16";
        public const string ConstHighInternalPrecisionNrComplex = "8";

        /// <summary>
        /// Exactly 0.0. It is the default of toleranceForSymbolic, so that tolerance starts at zero
        /// while the inverse, solver, determinant and QR tolerances start at Const_zero_tolerance.
        /// </summary>
        public const double Const_Absolute_Zero = 0.0;
        /// <summary>
        /// setToNativeFullPrecision turns this into the string "24" for all four precision fields,
        /// so getPrecisionDisplayFormat then yields "G24".
        /// </summary>
        public const int Const_maxPrecision = 24;
        public const int Const_minPrecision = 2;
        /// <summary>
        /// The live settings start here. After the constructor, each one holds either its Const_
        /// default or the value a preset assigned, and every field listed in copyTo travels with
        /// copies.
        /// </summary>
        public string precisionDisplayFormat;
        public string precisionDisplayNr;
        public string precisionDisplayNrComplex;
        public string precisionHighInternalCalcNr;                  // precision (0 < precision < 24)
        public string precisionHighInternalCalcNrComplex;           // precision (0 < precision < 24)
        /// <summary>
        /// Only the constructor assigns CARTESIAN here. Neither preset touches this field, so it
        /// keeps any value loaded from a file or assigned by a caller.
        /// </summary>
        public MCScalar.MCScalarComplexFormat mcComplexFormat;
        /// <summary>
        /// The matrix tolerances default to Const_zero_tolerance, except the two eigenvector
        /// tolerances at 1e-4 and toleranceForSymbolic at 0.0. setToNativeFullPrecision writes
        /// these same values again, so calling it resets any user changes to them.
        /// </summary>
        public double toleranceForInverseCalculation;
        public double toleranceForSolver;
        public double toleranceForDeterminant;
        public double toleranceForQREigenvalues;
        public double toleranceForEigenvectorsGJP;
        public double toleranceForEigenvectorsPseudoInv;
        public double toleranceForSymbolic;
        /// <summary>
        /// Assigned by the constructor and by copyTo. Neither preset changes it and the tag enum
        /// has no entry for it, so the file readers never alter it.
        /// </summary>
        public double toleranceForRank;
        /// <summary>
        /// Both algorithms default to SOLVE_TYPE_GJP in the constructor and in
        /// setToNativeFullPrecision. The file methods store them as their int value and cast them
        /// back on reading.
        /// </summary>
        public MCMat.MCMatSolveAlg algInverse;
        public MCMat.MCMatSolveAlg algSolver;
        //
        // numeric alg settings
        public const int Const_iterativeSteps = 10;
        public const double Const_iterativeDeltaPercentage = 1.0;
        public const double Const_iterativeRelaxationFactor = 1.0;
        /// <summary>
        /// The constructor starts these three at 10, 1.0 and 1.0. No preset changes them, so only
        /// callers and file loading move them away from those defaults.
        /// </summary>
        public int iterativeSteps;
        public double iterativeDeltaPercentage;
        public double iterativeRelaxationFactor;

        //
        // eigenvector settings
        public const double Const_EigenvectorGJP_Tolerance = 0.0001;
        public const double Const_EigenvectorPseudInv_Tolerance = 0.0001;
        public const double Const_EigenvectorNullvectorTolerance = 0.0000000001;
        public const double Const_EigenvectorToleranceForLinearIndependence = 0.0000000001;
        /// <summary>
        /// Both default to 1e-10 from the constants above. setToNativeFullPrecision assigns the
        /// same constants again, so the preset resets them to their defaults rather than changing
        /// them.
        /// </summary>
        public double toleranceForEigenvectorsIsNullvector;
        public double toleranceForEigenvectorsLinearIndependence;
        //
        // eigenvalues settings
        public const double Const_eigenvaluesGanzzahlTolerance = 0.01;
        /// <summary>
        /// The constructor first assigns 0.01 from the constant. setToNativeFullPrecision, which
        /// the constructor runs last, then replaces this field and eigenvaluesDifferencePercentage
        /// with 0.02, so a freshly built object holds 0.02 in both.
        /// </summary>
        public double eigenvaluesGanzzahlTolerance;
        public const double Const_eigenvaluesDifferencePercentage = 0.01;
        public double eigenvaluesDifferencePercentage;
        //
        public const double Const_toleranceForDifferentEigenvalues = 0.0000000001;
        /// <summary>
        /// Defaults to 1e-10. setToNativeFullPrecision writes the literal 0.0000000001, which is
        /// the same value as the constant.
        /// </summary>
        public double toleranceForDifferentEigenvalues;

        // qr settings
        public const int Const_qrSteps = 30;
        /// <summary>
        /// The constructor gives 30 iterations and 0.001 for the percentage below. No preset
        /// touches either value, while both are copied, compared and persisted under FID_QR_STEPS
        /// and FID_QR_DELTA_PERC.
        /// </summary>
        public int qrSteps;                     // nr. of qr iterations
        public const double Const_qrDeltaPercentage = 0.001;             // dlta percentage where qr-calculation has achived constant values
        public double qrDeltaPercentage;
        //
        // numeric derevative settings
        public const double Const_numericDiff_h_value = 0.001;
        /// <summary>
        /// Both the h and k values start at 0.001. They are persisted by both writers, so they also
        /// survive the smaller stream written by writeToFile_in_MTu.
        /// </summary>
        public double numericDiff_h_value;
        //
        public const double Const_numericDiff_k_value = 0.001;
        public double numericDiff_k_value;
        //
        public enum MCNumericDecision
        {
            UNDEFINED = -1,
            ALLWAYS_SYMBOLIC = 0,
            NUMERIC_IN_EVAL = 1,
            NOT_NUMERIC_IN_EVAL = 2
        }
        /// <summary>
        /// This is an instance field, not a const, and it has no initializer, so it holds the
        /// enum's zero value, ALLWAYS_SYMBOLIC. The constructor copies that into
        /// numericDiff_applyNumericIn_eval, and neither preset changes it afterwards.
        /// </summary>
        public MCNumericDecision Const_numericDiff_applyNumericIn_eval;
        public MCNumericDecision numericDiff_applyNumericIn_eval;
        //
        // numeric integration settings
        public const MCIntegrationParameters.MCIntegrationMethod Const_numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Romberg;
        public const int Const_numericIntegrationIntervals = 16;
        public const double Const_numericIntegrationPrecision = 0.01;
        /// <summary>
        /// Set from Const_toleranceForPolynomEvs (1e-12) in the constructor and again in
        /// setToNativeFullPrecision. It belongs to the polynomial settings further down even though
        /// it is declared here.
        /// </summary>
        public double toleranceForPolynomEvs;

        public const int Const_numericIntegrationMaxAdaptiveDepth = 12;

        public MCIntegrationParameters.MCIntegrationMethod numericIntegrationMethod;
        public int numericIntegrationIntervals;
        public double numericIntegrationPrecision;
        /// <summary>
        /// An instance field with an initializer, so it is NUMERIC_IN_EVAL in every object. Field
        /// initializers run in both constructors, including the copying one.
        /// </summary>
        public MCNumericDecision Const_numericIntegration_applyNumericIn_eval = MCNumericDecision.NUMERIC_IN_EVAL;
        //
        public MCNumericDecision numericIntegration_applyNumericIn_eval;
        /// <summary>
        /// Starts at 12 from Const_numericIntegrationMaxAdaptiveDepth. setToNativeFullPrecision
        /// assigns the same constant, so the preset leaves this value unchanged.
        /// </summary>
        public int numericIntegration_adaptiveMaxDepth;
        // numeric nr-step settings
        public const double Const_sumNumericPrecision = 0.01;
        /// <summary>
        /// The sum limits default to 50 steps for the IfInfinity case and 500 for the IfLimited
        /// case, with expansion on. After the constructor's preset the IfLimited limit is 2000 and
        /// both expansion flags are false. setToMTAppData turns the flags back on.
        /// </summary>
        public const int Const_sumNumericMaxStepsIfInfinity = 50;
        public const int Const_sumNumericMaxStepsIfLimited = 500;

        public const int Const_sumExpandNrOfStepsIfInfinity = 20;
        public const bool Const_sumExpandIfInfinity = true;
        public const int Const_sumExpandNrOfStepsThreshold = 20;
        public const bool Const_sumExpandIfLimited = true;

        /// <summary>
        /// The runtime sum settings. All seven are copied, compared and written under tags 300 to
        /// 306 by both writers.
        /// </summary>
        public double sumNumericPrecision;
        public int sumNumericMaxStepsIfInfinity;
        public int sumNumericMaxStepsIfLimited;
        //


        public int sumExpandNrOfStepsIfInfinity;
        public bool sumExpandIfInfinity;
        public int sumExpandNrOfStepsThreshold;
        public bool sumExpandIfLimited;
        // numeric nr-pint settings
        public const double Const_productNumericPrecision = 0.01;
        /// <summary>
        /// The product settings mirror the sum settings field for field, under tags 400 to 406, and
        /// the presets treat them the same way: 2000 IfLimited steps and expansion off after
        /// setToNativeFullPrecision.
        /// </summary>
        public const int Const_productNumericMaxStepsIfInfinity = 50;
        public const int Const_productNumericMaxStepsIfLimited = 500;

        public const int Const_productExpandNrOfStepsIfInfinity = 20;
        public const bool Const_productExpandIfInfinity = true;
        public const int Const_productExpandNrOfStepsThreshold = 20;
        public const bool Const_productExpandIfLimited = true;

        public double productNumericPrecision;
        public int productNumericMaxStepsIfInfinity;
        public int productNumericMaxStepsIfLimited;
        //

        public int productExpandNrOfStepsIfInfinity;
        public bool productExpandIfInfinity;
        public int productExpandNrOfStepsThreshold;
        public bool productExpandIfLimited;
        // replacement

        public const bool Const_replaceElementsAtLoad = true;
        /// <summary>
        /// Defaults to true. It is written as a one-byte bool and read back with ReadBoolean under
        /// FID_REPLACE_ELEMENT_AT_LOAD.
        /// </summary>
        public bool replaceElementsAtLoad;
        // polynomial evs settings
        public const double Const_toleranceForPolynomEvs = 0.000000000001;                   // minimum value to achieve to stop (smallest allowed value)
        /// <summary>
        /// Step limit 40, complex zero precision 1e-12, range 30 and 30 tried calculations. Only
        /// the constructor assigns these fields, and of this group only the tolerance and
        /// maxPolynomEvsSteps are written to files.
        /// </summary>
        public const int Const_maxPolynomEvsSteps = 40;                     // nr of paar_evaluations steps to achive the result

        public const double Const_PolynomEvsComplexZeroPrecision = 0.000000000001;
        public const double Const_maxPolynomEvsRandomRangeFor_dpdq = 30;
        public const int Const_maxPolynomEvsTriedCalculations = 30;

        public int maxPolynomEvsSteps;
        public double polynomEvsComplexZeroPrecision;
        public double maxPolynomEvsRandomRangeFor_dpdq;
        public int maxPolynomEvsTriedCalculations;

        // polynomial Nullstellen settings
        public const double Const_toleranceForPolynomNullstellen = 0.00000000000001;                   // minimum value to achieve to stop (smallest allowed value)
        public const int Const_maxPolynomNullstellenSteps = 40;                     // nr of paar_evaluations steps to achive the result

        public const double Const_PolynomNullstellenComplexZeroPrecision = 0.001;
        public const double Const_maxPolynomNullstellenRandomRangeFor_dpdq = 30;
        public const int Const_maxPolynomNullstellenTriedCalculations = 30;

        /// <summary>
        /// Assigned only by the constructor, and copied, compared and copied again by copyTo.
        /// Neither writer stores them, although tags 510 to 514 exist in the enum, so a loaded
        /// object keeps whatever values it held before reading.
        /// </summary>
        public double toleranceForPolynomNullstellen;
        public int maxPolynomNullstellenSteps;
        public double polynomNullstellenComplexZeroPrecision;
        public double maxPolynomNullstellenRandomRangeFor_dpdq;
        public int maxPolynomNullstellenTriedCalculations;

        // polynomial misc
        public const double Const_PolynomCoefficient_Ganzzahl_Tolerance = 0.000000000000001;
        /// <summary>
        /// Both constants are 1e-15. setToNativeFullPrecision sets the coefficient tolerance to
        /// exactly 0.0 and the power tolerance to 1e-15, so a new object holds 0.0 and 1e-15
        /// respectively.
        /// </summary>
        public double polynomCoefficient_Ganzzahl_Tolerance;
        public const double Const_PolynomPower_Ganzzahl_Tolerance = 0.000000000000001;
        public double polynomPower_Ganzzahl_Tolerance;
        // zero detection
        public const double Const_numZeroDetectionPercentDelta = 0.000_01;   // 0.001 %
        public const int Const_numZeroDetectionMaxSteps = 60;
        public const double Const_numZeroDetectionTolerance = 0.000_000_000_000_001;
        /// <summary>
        /// The constructor sets NEWTON, a delta of 1e-5, 60 steps and a tolerance of 1e-15. No
        /// preset touches these values, and only writeToFile persists them, under tags 530 to 533.
        /// </summary>
        public MCZeroDetection.MCDetectionMethod numZeroDetectionMethod;
        public double numZeroDetectionDeltaPercentage;
        public int numZeroDetectionMaxSteps;
        public double numZeroDetectionTolerance;
        
        /// <summary>
        /// Default true with 4 digits. setToNativeFullPrecision writes the same literals, true and
        /// 4, so the preset resets any user change back to these values.
        /// </summary>
        public const bool Const_ggT_isActive = true;
        public const int Const_ggT_maxShiftOfDigits = 4;
        public bool ggT_isActive;
        public int ggT_maxShiftOfDigits;
        /// <summary>
        /// Default 1e-6. Only the constructor assigns it, and it is copied, compared and persisted
        /// under FID_EQUATION_MINPRECISION_FOR_REDUCING.
        /// </summary>
        public const double Const_equationMinPrecisionForReducing = 0.000_001;
        public double equationMinPrecisionForReducing;

        /// <summary>
        /// Taken from MCExpression.getCultureProvider() in the parameterless constructor. copyTo
        /// hands the same reference to the copy, and neither isDifferentFrom nor the file methods
        /// look at it.
        /// </summary>
        public System.IFormatProvider cultureProvider;

        /// <summary>
        /// Assigns every field its Const_ default, then calls setToMVAppData, which overwrites the
        /// fields that setToNativeFullPrecision handles. The net state is therefore the constants
        /// here for the untouched fields and the preset values for the rest. For example,
        /// precisionDisplayNr is first "8" and ends as "24".
        /// </summary>
        public MCOptions()
        {
            this.precisionDisplayFormat = ConstPrecisionFormat;
            this.precisionDisplayNr = ConstPrecisionNr;
            this.precisionDisplayNrComplex = ConstPrecisionNrComplex;
            this.precisionHighInternalCalcNr = ConstHighInternalPrecisionNr;
            this.precisionHighInternalCalcNrComplex = ConstHighInternalPrecisionNrComplex;
            // This is the only place that initialises mcComplexFormat.
            this.mcComplexFormat = MCScalar.MCScalarComplexFormat.CARTESIAN;
            this.toleranceForInverseCalculation = Const_zero_tolerance;
            this.toleranceForSolver = Const_zero_tolerance;
            this.toleranceForDeterminant = Const_zero_tolerance;
            this.toleranceForQREigenvalues = Const_zero_tolerance;
            this.toleranceForEigenvectorsGJP = Const_EigenvectorGJP_Tolerance;
            this.toleranceForEigenvectorsPseudoInv = Const_EigenvectorPseudInv_Tolerance;
            this.toleranceForSymbolic = Const_Absolute_Zero;
            this.toleranceForRank = Const_zero_tolerance;
            this.algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
            this.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
            this.iterativeSteps = Const_iterativeSteps;
            this.iterativeDeltaPercentage = Const_iterativeDeltaPercentage;
            this.iterativeRelaxationFactor = Const_iterativeRelaxationFactor;
            this.qrSteps = Const_qrSteps;
            this.qrDeltaPercentage = Const_qrDeltaPercentage;
            this.numericDiff_h_value = Const_numericDiff_h_value;
            this.numericDiff_k_value = Const_numericDiff_k_value;
            // Copies the uninitialised instance field Const_numericDiff_applyNumericIn_eval, so
            // the value assigned is ALLWAYS_SYMBOLIC.
            this.numericDiff_applyNumericIn_eval = Const_numericDiff_applyNumericIn_eval;
            this.numericIntegrationMethod = Const_numericIntegrationMethod;
            this.numericIntegrationIntervals = Const_numericIntegrationIntervals;
            this.numericIntegrationPrecision = Const_numericIntegrationPrecision;
            this.numericIntegration_applyNumericIn_eval = Const_numericIntegration_applyNumericIn_eval;
            this.numericIntegration_adaptiveMaxDepth = Const_numericIntegrationMaxAdaptiveDepth;
            //
            this.sumNumericPrecision = Const_sumNumericPrecision;
            this.sumNumericMaxStepsIfInfinity = Const_sumNumericMaxStepsIfInfinity;
            this.sumNumericMaxStepsIfLimited = Const_sumNumericMaxStepsIfLimited;
            this.sumExpandNrOfStepsIfInfinity = Const_sumExpandNrOfStepsIfInfinity;
            this.sumExpandIfInfinity = Const_sumExpandIfInfinity;
            this.sumExpandNrOfStepsThreshold = Const_sumExpandNrOfStepsThreshold;
            this.sumExpandIfLimited = Const_sumExpandIfLimited;
            //
            this.productNumericPrecision = Const_productNumericPrecision;
            this.productNumericMaxStepsIfInfinity = Const_productNumericMaxStepsIfInfinity;
            this.productNumericMaxStepsIfLimited = Const_productNumericMaxStepsIfLimited;
            this.productExpandNrOfStepsIfInfinity = Const_productExpandNrOfStepsIfInfinity;
            this.productExpandIfInfinity = Const_productExpandIfInfinity;
            this.productExpandNrOfStepsThreshold = Const_productExpandNrOfStepsThreshold;
            this.productExpandIfLimited = Const_productExpandIfLimited;
            //
            this.toleranceForPolynomEvs = Const_toleranceForPolynomEvs;
            this.maxPolynomEvsSteps = Const_maxPolynomEvsSteps;
            this.polynomEvsComplexZeroPrecision = Const_PolynomEvsComplexZeroPrecision;
            this.maxPolynomEvsRandomRangeFor_dpdq = Const_maxPolynomEvsRandomRangeFor_dpdq;
            this.maxPolynomEvsTriedCalculations = Const_maxPolynomEvsTriedCalculations;
            //
            this.toleranceForPolynomNullstellen = Const_toleranceForPolynomNullstellen;
            this.maxPolynomNullstellenSteps = Const_maxPolynomNullstellenSteps;
            this.polynomNullstellenComplexZeroPrecision = Const_PolynomNullstellenComplexZeroPrecision;
            this.maxPolynomNullstellenRandomRangeFor_dpdq = Const_maxPolynomNullstellenRandomRangeFor_dpdq;
            this.maxPolynomNullstellenTriedCalculations = Const_maxPolynomNullstellenTriedCalculations;
            //
            this.polynomCoefficient_Ganzzahl_Tolerance = Const_PolynomCoefficient_Ganzzahl_Tolerance;
            this.polynomPower_Ganzzahl_Tolerance = Const_PolynomPower_Ganzzahl_Tolerance;
            //
            this.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.NEWTON;
            this.numZeroDetectionDeltaPercentage = Const_numZeroDetectionPercentDelta;
            this.numZeroDetectionMaxSteps = Const_numZeroDetectionMaxSteps;
            this.numZeroDetectionTolerance = Const_numZeroDetectionTolerance;
            this.replaceElementsAtLoad = Const_replaceElementsAtLoad;
            //
            this.ggT_isActive = Const_ggT_isActive;
            this.ggT_maxShiftOfDigits = Const_ggT_maxShiftOfDigits;
            this.equationMinPrecisionForReducing = Const_equationMinPrecisionForReducing;
            this.toleranceForEigenvectorsIsNullvector = Const_EigenvectorNullvectorTolerance;
            this.toleranceForEigenvectorsLinearIndependence = Const_EigenvectorToleranceForLinearIndependence;
            this.eigenvaluesGanzzahlTolerance = Const_eigenvaluesGanzzahlTolerance;
            this.eigenvaluesDifferencePercentage = Const_eigenvaluesDifferencePercentage;
            this.toleranceForDifferentEigenvalues = Const_toleranceForDifferentEigenvalues;
            // The culture provider is fetched before the preset runs, and no preset replaces it.
            this.cultureProvider = MCExpression.getCultureProvider();

            // This call runs last, so its values win over the assignments above. For example,
            // numericIntegrationIntervals goes from 16 to 128, sumExpandIfInfinity from true to
            // false, and polynomCoefficient_Ganzzahl_Tolerance from 1e-15 to 0.0.
            setToMVAppData();
        }

        /// <summary>
        /// Overwrites only the fields it names. Complex format, toleranceForRank, the iterative, QR
        /// and derivative settings, zero detection, the polynomial step and Nullstellen settings,
        /// replaceElementsAtLoad, equationMinPrecisionForReducing and cultureProvider keep their
        /// current values. It can therefore be applied to a live object without resetting those.
        /// </summary>
        public void setToNativeFullPrecision()
        {
            //
            precisionDisplayFormat = ConstPrecisionFormat;
            // Const_maxPrecision.ToString() gives "24", so both display strings and both internal
            // strings become "24", and the format methods return "G24".
            precisionDisplayNr = Const_maxPrecision.ToString();
            precisionDisplayNrComplex = Const_maxPrecision.ToString();
            precisionHighInternalCalcNr = Const_maxPrecision.ToString();           // precision (0 < precision < 24)
            precisionHighInternalCalcNrComplex = Const_maxPrecision.ToString();           // precision (0 < precision < 24)
            //
            toleranceForInverseCalculation = Const_zero_tolerance;
            toleranceForSolver = Const_zero_tolerance;
            toleranceForDeterminant = Const_zero_tolerance;
            toleranceForQREigenvalues = Const_zero_tolerance;
            toleranceForEigenvectorsGJP = Const_EigenvectorGJP_Tolerance;
            toleranceForEigenvectorsPseudoInv = Const_EigenvectorPseudInv_Tolerance;
            toleranceForSymbolic = Const_Absolute_Zero;                // zero tolerance (sometimes minimum possible value is zero)
            algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
            algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
            // numeric integral
            numericIntegrationMethod = Const_numericIntegrationMethod;
            // Uses a literal 128 intervals instead of Const_numericIntegrationIntervals, which is
            // 16.
            numericIntegrationIntervals = 128;
            numericIntegrationPrecision = Const_numericIntegrationPrecision;
            numericIntegration_applyNumericIn_eval = MCNumericDecision.NUMERIC_IN_EVAL;
            numericIntegration_adaptiveMaxDepth = Const_numericIntegrationMaxAdaptiveDepth;
            // sums
            this.sumNumericPrecision = Const_sumNumericPrecision;
            this.sumNumericMaxStepsIfInfinity = Const_sumNumericMaxStepsIfInfinity;
            // Raises the IfLimited step limit to 2000 and turns off both expansion flags.
            // setToMTAppData later turns the flags back on but keeps the 2000.
            this.sumNumericMaxStepsIfLimited = 2000;
            this.sumExpandNrOfStepsIfInfinity = Const_sumExpandNrOfStepsIfInfinity;
            this.sumExpandIfInfinity = false;
            this.sumExpandNrOfStepsThreshold = Const_sumExpandNrOfStepsThreshold;
            this.sumExpandIfLimited = false;
            //
            this.productNumericPrecision = Const_productNumericPrecision;
            this.productNumericMaxStepsIfInfinity = Const_productNumericMaxStepsIfInfinity;
            this.productNumericMaxStepsIfLimited = 2000;
            this.productExpandNrOfStepsIfInfinity = Const_productExpandNrOfStepsIfInfinity;
            this.productExpandIfInfinity = false;
            this.productExpandNrOfStepsThreshold = Const_productExpandNrOfStepsThreshold;
            this.productExpandIfLimited = false;

            //
            toleranceForPolynomEvs = Const_toleranceForPolynomEvs;                   // minimum value to achieve to stop (smallest allowed value)

            // The coefficient tolerance becomes exactly 0.0, so only an exact comparison against
            // it can pass, whereas the constructor constant is 1e-15.
            polynomCoefficient_Ganzzahl_Tolerance = 0.0;
            polynomPower_Ganzzahl_Tolerance = 0.000000000000001;
            //
            ggT_isActive = true;
            ggT_maxShiftOfDigits = 4;
            //
            toleranceForEigenvectorsIsNullvector = Const_EigenvectorNullvectorTolerance;
            toleranceForEigenvectorsLinearIndependence = Const_EigenvectorToleranceForLinearIndependence;
            // Both become 0.02, double the Const_ values of 0.01.
            eigenvaluesGanzzahlTolerance = 0.02;
            eigenvaluesDifferencePercentage = 0.02;
            toleranceForDifferentEigenvalues = 0.0000000001;
        }

        /// <summary>
        /// Used by the constructor. It currently applies nothing beyond setToNativeFullPrecision.
        /// </summary>
        public void setToMVAppData()
        {
            setToNativeFullPrecision();
        }
        /// <summary>
        /// Applies full precision first, then adjusts the display. The format letter becomes
        /// lowercase, display digits return to "8" and "4", and the expansion flags for sums and
        /// products turn on. Afterwards getPrecisionDisplayFormat() returns "g8" and the HIGH
        /// variant returns "g24". Lowercase g writes the exponent with a lowercase e.
        /// </summary>
        public void setToMTAppData()
        {
            setToNativeFullPrecision();
            // Must follow the call above, which resets the letter to "G". Called on its own it
            // would lowercase whatever letter was stored, for example "G" becomes "g".
            precisionDisplayFormat = precisionDisplayFormat.ToLower();
            // Only the display digits are restored. The internal precision strings stay at "24"
            // from the full-precision preset.
            precisionDisplayNr = ConstPrecisionNr;
            precisionDisplayNrComplex = ConstPrecisionNrComplex;
            //
            sumExpandIfInfinity = true;
            sumExpandIfLimited = true;
            productExpandIfInfinity = true;
            productExpandIfLimited = true;
        }

        /// <summary>
        /// The shared instance. It stays null until setMainOptionElement is called, so
        /// getMainOptionElement returns null before then.
        /// </summary>
        private static MCOptions mcMainOptions;
        /// <summary>
        /// Stores the reference itself. Later changes made through the passed object are seen by
        /// every caller of getMainOptionElement.
        /// </summary>
        public static void setMainOptionElement( MCOptions mcOpt )
        {
            mcMainOptions = mcOpt;
        }
        /// <summary>
        /// Returns the same stored reference each time, not a copy. Callers that want to change
        /// settings tentatively should work on getCopy() instead.
        /// </summary>
        public static MCOptions getMainOptionElement()
        {
            return( mcMainOptions );
        }
        /// <summary>
        /// Does not run the parameterless constructor body, so getCultureProvider and
        /// setToMVAppData are not called. Field initializers still run, then copyTo fills every
        /// field it lists, including cultureProvider. Passing null throws NullReferenceException at
        /// mcOpt.copyTo.
        /// </summary>
        public MCOptions( MCOptions mcOpt )
        {
            mcOpt.copyTo( this );
        }
        /// <summary>
        /// Builds a fully initialised object, which runs the defaults, the preset and
        /// getCultureProvider, then overwrites it with this object's values through copyTo. Fields
        /// that copyTo lists end equal to this object's fields.
        /// </summary>
        public MCOptions getCopy()
        {
            MCOptions mcOpt = new MCOptions();
            copyTo( mcOpt );
            return( mcOpt );
        }
        /// <summary>
        /// Assigns each setting field to cp one by one. Strings are immutable and the rest are
        /// value types, so later changes to one object do not show in the other; cultureProvider is
        /// shared as a reference. A new setting field must be added here, to isDifferentFrom and to
        /// the stream methods before it travels with copies, change checks and files.
        /// </summary>
        public void copyTo( MCOptions cp )
        {
            // Sharing string references is enough here, because any later assignment to one
            // object's field replaces its reference without altering the other object.
            cp.precisionDisplayFormat = precisionDisplayFormat;
            cp.precisionDisplayNr = precisionDisplayNr;
            cp.precisionDisplayNrComplex = precisionDisplayNrComplex;
            cp.precisionHighInternalCalcNr = precisionHighInternalCalcNr;           // precision (0 < precision < 24)
            cp.precisionHighInternalCalcNrComplex = precisionHighInternalCalcNrComplex;           // precision (0 < precision < 24)
            cp.mcComplexFormat = mcComplexFormat;
            cp.toleranceForInverseCalculation = toleranceForInverseCalculation;
            cp.toleranceForSolver = toleranceForSolver;
            cp.toleranceForDeterminant = toleranceForDeterminant;
            cp.toleranceForQREigenvalues = toleranceForQREigenvalues;
            cp.toleranceForEigenvectorsGJP = toleranceForEigenvectorsGJP;
            cp.toleranceForEigenvectorsPseudoInv = toleranceForEigenvectorsPseudoInv;
            cp.toleranceForSymbolic = toleranceForSymbolic;                // zero tolerance (sometimes minimum possible value is zero)
            cp.toleranceForRank = toleranceForRank;
            cp.algInverse = algInverse;
            cp.algSolver = algSolver;
            //
            cp.iterativeSteps = iterativeSteps;
            cp.iterativeDeltaPercentage = iterativeDeltaPercentage;
            cp.iterativeRelaxationFactor = iterativeRelaxationFactor;
            //
            cp.qrSteps = qrSteps;                     // nr. of qr iterations
            cp.qrDeltaPercentage = qrDeltaPercentage;             // dlta percentage where qr-calculation has achived constant values
            //
            cp.numericDiff_h_value = numericDiff_h_value;
            cp.numericDiff_k_value = numericDiff_k_value;
            cp.numericDiff_applyNumericIn_eval = numericDiff_applyNumericIn_eval;
            //
            cp.numericIntegrationMethod = numericIntegrationMethod;
            cp.numericIntegrationIntervals = numericIntegrationIntervals;
            cp.numericIntegrationPrecision = numericIntegrationPrecision;
            cp.numericIntegration_applyNumericIn_eval = numericIntegration_applyNumericIn_eval;
            cp.numericIntegration_adaptiveMaxDepth = numericIntegration_adaptiveMaxDepth;
            //
            cp.sumNumericPrecision = sumNumericPrecision;
            cp.sumNumericMaxStepsIfInfinity = sumNumericMaxStepsIfInfinity;
            cp.sumNumericMaxStepsIfLimited = sumNumericMaxStepsIfLimited;
            cp.sumExpandNrOfStepsIfInfinity = sumExpandNrOfStepsIfInfinity;
            cp.sumExpandIfInfinity = sumExpandIfInfinity;
            cp.sumExpandNrOfStepsThreshold = sumExpandNrOfStepsThreshold;
            cp.sumExpandIfLimited = sumExpandIfLimited;
            //
            cp.productNumericPrecision = productNumericPrecision;
            cp.productNumericMaxStepsIfInfinity = productNumericMaxStepsIfInfinity;
            cp.productNumericMaxStepsIfLimited = productNumericMaxStepsIfLimited;
            cp.productExpandNrOfStepsIfInfinity = productExpandNrOfStepsIfInfinity;
            cp.productExpandIfInfinity = productExpandIfInfinity;
            cp.productExpandNrOfStepsThreshold = productExpandNrOfStepsThreshold;
            cp.productExpandIfLimited = productExpandIfLimited;
            //
            cp.toleranceForPolynomEvs = toleranceForPolynomEvs;                   // minimum value to achieve to stop (smallest allowed value)
            cp.maxPolynomEvsSteps = maxPolynomEvsSteps;                     // nr of paar_evaluations steps to achive the result
            cp.polynomEvsComplexZeroPrecision = polynomEvsComplexZeroPrecision;
            cp.maxPolynomEvsRandomRangeFor_dpdq = maxPolynomEvsRandomRangeFor_dpdq;
            cp.maxPolynomEvsTriedCalculations = maxPolynomEvsTriedCalculations;
            //
            cp.toleranceForPolynomNullstellen = toleranceForPolynomNullstellen;                   // minimum value to achieve to stop (smallest allowed value)
            cp.maxPolynomNullstellenSteps = maxPolynomNullstellenSteps;                     // nr of paar_evaluations steps to achive the result
            cp.polynomNullstellenComplexZeroPrecision = polynomNullstellenComplexZeroPrecision;
            cp.maxPolynomNullstellenRandomRangeFor_dpdq = maxPolynomNullstellenRandomRangeFor_dpdq;
            cp.maxPolynomNullstellenTriedCalculations = maxPolynomNullstellenTriedCalculations;
            cp.polynomCoefficient_Ganzzahl_Tolerance = polynomCoefficient_Ganzzahl_Tolerance;
            cp.polynomPower_Ganzzahl_Tolerance = polynomPower_Ganzzahl_Tolerance;
            //
            cp.numZeroDetectionMethod = numZeroDetectionMethod;
            cp.numZeroDetectionDeltaPercentage = numZeroDetectionDeltaPercentage;
            cp.numZeroDetectionMaxSteps = numZeroDetectionMaxSteps;
            cp.numZeroDetectionTolerance= numZeroDetectionTolerance;
            cp.replaceElementsAtLoad = replaceElementsAtLoad;
            //
            cp.ggT_isActive= ggT_isActive;
            cp.ggT_maxShiftOfDigits = ggT_maxShiftOfDigits;
            cp.equationMinPrecisionForReducing = equationMinPrecisionForReducing;
            cp.toleranceForEigenvectorsIsNullvector = toleranceForEigenvectorsIsNullvector;
            cp.toleranceForEigenvectorsLinearIndependence = toleranceForEigenvectorsLinearIndependence;
            cp.eigenvaluesGanzzahlTolerance = eigenvaluesGanzzahlTolerance;
            cp.eigenvaluesDifferencePercentage = eigenvaluesDifferencePercentage;
            cp.toleranceForDifferentEigenvalues = toleranceForDifferentEigenvalues;
            //
            cp.cultureProvider = cultureProvider;
        }
        /// <summary>
        /// Compares field by field in declaration order and returns true at the first mismatch, so
        /// the cost depends on where the first difference lies. toleranceForRank and
        /// cultureProvider are not part of the comparison. Passing null throws
        /// NullReferenceException on the first access.
        /// </summary>
        public bool isDifferentFrom( MCOptions cp )
        {
            // schneller, was ich hier prüfe kann ich auch ändern !!
            if ( ( String.Compare( cp.precisionDisplayFormat, precisionDisplayFormat ) != 0 ) ) return( true );
            if ( ( String.Compare( cp.precisionDisplayNr, precisionDisplayNr ) != 0 ) ) return( true );
            if ( ( String.Compare( cp.precisionDisplayNrComplex, precisionDisplayNrComplex ) != 0 ) ) return( true );
            if ( ( String.Compare( cp.precisionHighInternalCalcNr, precisionHighInternalCalcNr ) != 0 ) ) return( true );           // precision (0 < precision < 24)
            if ( ( String.Compare( cp.precisionHighInternalCalcNrComplex, precisionHighInternalCalcNrComplex ) != 0 ) ) return( true );           // precision (0 < precision < 24)
            if ( ( cp.mcComplexFormat != mcComplexFormat ) ) return( true );
            // Doubles are compared exactly, so 0.1 + 0.2 stored against 0.3 counts as a difference
            // even though they print alike.
            if ( ( cp.toleranceForInverseCalculation != toleranceForInverseCalculation ) ) return( true );
            if ( ( cp.toleranceForSolver != toleranceForSolver ) ) return( true );
            if ( ( cp.toleranceForDeterminant != toleranceForDeterminant ) ) return( true );
            if ( ( cp.toleranceForQREigenvalues != toleranceForQREigenvalues ) ) return( true );
            if ( ( cp.toleranceForEigenvectorsGJP != toleranceForEigenvectorsGJP ) ) return( true );
            if ( ( cp.toleranceForEigenvectorsPseudoInv != toleranceForEigenvectorsPseudoInv ) ) return( true );
            if ( ( cp.toleranceForSymbolic != toleranceForSymbolic ) ) return( true );               // zero tolerance (sometimes minimum possible value is zero)
            if ( ( cp.algInverse != algInverse ) ) return( true );
            if ( ( cp.algSolver != algSolver ) ) return( true );
            //
            if ( ( cp.iterativeSteps != iterativeSteps ) ) return( true );
            if ( ( cp.iterativeDeltaPercentage != iterativeDeltaPercentage ) ) return( true );
            if ( ( cp.iterativeRelaxationFactor != iterativeRelaxationFactor ) ) return( true );
            //
            if ( ( cp.qrSteps != qrSteps ) ) return( true );                     // nr. of qr iterations
            if ( ( cp.qrDeltaPercentage != qrDeltaPercentage ) ) return( true );             // dlta percentage where qr-calculation has achived constant values
            //
            if ( ( cp.numericDiff_h_value != numericDiff_h_value ) ) return( true );
            if ( ( cp.numericDiff_k_value != numericDiff_k_value ) ) return( true );
            if ( ( cp.numericDiff_applyNumericIn_eval != numericDiff_applyNumericIn_eval ) ) return( true );
            //
            if ( ( cp.numericIntegrationMethod != numericIntegrationMethod ) ) return( true );
            if ( ( cp.numericIntegrationIntervals != numericIntegrationIntervals ) ) return( true );
            if ( ( cp.numericIntegrationPrecision != numericIntegrationPrecision ) ) return( true );
            if ( ( cp.numericIntegration_applyNumericIn_eval != numericIntegration_applyNumericIn_eval ) ) return( true );
            if ( ( cp.numericIntegration_adaptiveMaxDepth != numericIntegration_adaptiveMaxDepth ) ) return ( true );
            //
            if ( ( cp.sumNumericPrecision != sumNumericPrecision ) ) return ( true );
            if ( ( cp.sumNumericMaxStepsIfInfinity != sumNumericMaxStepsIfInfinity ) ) return( true );
            if ( ( cp.sumNumericMaxStepsIfLimited != sumNumericMaxStepsIfLimited ) ) return( true );
            if ( ( cp.sumExpandNrOfStepsIfInfinity != sumExpandNrOfStepsIfInfinity ) ) return( true );
            if ( ( cp.sumExpandIfInfinity != sumExpandIfInfinity ) ) return (true );
            if ( ( cp.sumExpandNrOfStepsThreshold != sumExpandNrOfStepsThreshold ) ) return ( true );
            if ( ( cp.sumExpandIfLimited != sumExpandIfLimited ) ) return( true );
            //
            if ( ( cp.productNumericPrecision != productNumericPrecision ) ) return ( true );
            if ( ( cp.productNumericMaxStepsIfInfinity != productNumericMaxStepsIfInfinity ) ) return( true );
            if ( ( cp.productNumericMaxStepsIfLimited != productNumericMaxStepsIfLimited ) ) return( true );
            if ( ( cp.productExpandNrOfStepsIfInfinity != productExpandNrOfStepsIfInfinity ) ) return( true );
            if ( ( cp.productExpandIfInfinity != productExpandIfInfinity ) ) return ( true );
            if ( ( cp.productExpandNrOfStepsThreshold != productExpandNrOfStepsThreshold ) ) return ( true );
            if ( ( cp.productExpandIfLimited != productExpandIfLimited ) ) return( true );
            //
            if ( ( cp.toleranceForPolynomEvs != toleranceForPolynomEvs ) ) return( true );                   // minimum value to achieve to stop (smallest allowed value)
            if ( ( cp.maxPolynomEvsSteps != maxPolynomEvsSteps ) ) return( true );                     // nr of paar_evaluations steps to achive the result
            if ( ( cp.polynomEvsComplexZeroPrecision != polynomEvsComplexZeroPrecision ) ) return( true );
            if ( ( cp.maxPolynomEvsRandomRangeFor_dpdq != maxPolynomEvsRandomRangeFor_dpdq ) ) return ( true );
            if ( ( cp.maxPolynomEvsTriedCalculations != maxPolynomEvsTriedCalculations ) ) return ( true );
            //
            if ( ( cp.toleranceForPolynomNullstellen != toleranceForPolynomNullstellen ) ) return ( true );                   // minimum value to achieve to stop (smallest allowed value)
            if ( ( cp.maxPolynomNullstellenSteps != maxPolynomNullstellenSteps ) ) return( true );                     // nr of paar_evaluations steps to achive the result
            if ( ( cp.polynomNullstellenComplexZeroPrecision != polynomNullstellenComplexZeroPrecision ) ) return( true );
            if ( ( cp.maxPolynomNullstellenRandomRangeFor_dpdq != maxPolynomNullstellenRandomRangeFor_dpdq ) ) return( true );
            if ( ( cp.maxPolynomNullstellenTriedCalculations != maxPolynomNullstellenTriedCalculations ) ) return( true );
            if ( ( cp.polynomCoefficient_Ganzzahl_Tolerance != polynomCoefficient_Ganzzahl_Tolerance ) ) return( true );
            if ( ( cp.polynomPower_Ganzzahl_Tolerance != polynomPower_Ganzzahl_Tolerance ) ) return ( true );
            //
            if ( ( cp.numZeroDetectionMethod != numZeroDetectionMethod ) ) return ( true );
            if ( ( cp.numZeroDetectionDeltaPercentage != numZeroDetectionDeltaPercentage ) ) return( true );
            if ( ( cp.numZeroDetectionMaxSteps != numZeroDetectionMaxSteps ) ) return ( true );
            if ( ( cp.numZeroDetectionTolerance != numZeroDetectionTolerance ) ) return( true );
            if ( ( cp.replaceElementsAtLoad != replaceElementsAtLoad ) ) return( true );
            if ( ( cp.ggT_isActive != ggT_isActive ) ) return ( true );
            if ( ( cp.ggT_maxShiftOfDigits != ggT_maxShiftOfDigits ) ) return( true );
            if ( ( cp.equationMinPrecisionForReducing != equationMinPrecisionForReducing ) ) return( true );
            if ( ( cp.toleranceForEigenvectorsIsNullvector != toleranceForEigenvectorsIsNullvector ) ) return ( true );
            if ( ( cp.toleranceForEigenvectorsLinearIndependence != toleranceForEigenvectorsLinearIndependence ) ) return( true );
            if ( ( cp.eigenvaluesGanzzahlTolerance != eigenvaluesGanzzahlTolerance ) ) return ( true );
            if ( ( cp.eigenvaluesDifferencePercentage != eigenvaluesDifferencePercentage ) ) return ( true );
            if ( ( cp.toleranceForDifferentEigenvalues != toleranceForDifferentEigenvalues ) ) return ( true );
            // Reached only when every compared field matched.
            return( false );
        }
        /// <summary>
        /// Concatenates the format letter with the digit string for the requested precision. After
        /// the constructor both branches give "G24". After setToMTAppData, DISPLAY gives "g8" and
        /// HIGH gives "g24".
        /// </summary>
        public string getPrecisionDisplayFormat( MCPrecision prec = MCPrecision.DISPLAY )
        {
            // STRING_EXPECTED has the same value as HIGH, so it also takes this branch.
            if ( prec == MCPrecision.HIGH ) return( precisionDisplayFormat + precisionHighInternalCalcNr );
            return( precisionDisplayFormat + precisionDisplayNr );
        }
        /// <summary>
        /// The complex variant of getPrecisionDisplayFormat. After setToMTAppData it returns "g4"
        /// for DISPLAY and "g24" for HIGH, while after the constructor both return "G24".
        /// </summary>
        public string getPrecisionDisplayFormatForComplex( MCPrecision prec = MCPrecision.DISPLAY )
        {
            if ( prec == MCPrecision.HIGH ) return( precisionDisplayFormat + precisionHighInternalCalcNrComplex );
            return ( precisionDisplayFormat + precisionDisplayNrComplex );
        }

        // zum Lesen und Schreiben der persistenten options file

        public void writeToFile( BinaryWriter binWriter )
        {
            // Writes every persisted setting as an Int32 tag followed by its value, and ends with
            // FID_END. BinaryWriter writes an Int32 as 4 little-endian bytes, a double as 8, a
            // bool as 1 and a string length-prefixed. readFromFile must use the matching Read call
            // for each tag. Order is free because the reader dispatches on the tag, but every tag
            // written needs a case in readFromFile, or loading stops with false.
            binWriter.Write( (int)MCOptionsFid.FID_PREC_DISP_FORMAT );
            binWriter.Write( precisionDisplayFormat );
            binWriter.Write( (int)MCOptionsFid.FID_PREC_DISP_NR );
            binWriter.Write( precisionDisplayNr );
            binWriter.Write( (int)MCOptionsFid.FID_PREC_DISP_NR_COMPLEX );
            binWriter.Write( precisionDisplayNrComplex );
            binWriter.Write( (int)MCOptionsFid.FID_PREC_HIGHINTERNAL_NR );
            binWriter.Write( precisionHighInternalCalcNr );           // precision (0 < precision < 24)
            binWriter.Write( (int)MCOptionsFid.FID_PREC_HIGHINTERNAL_NR_COMPLEX );
            binWriter.Write( precisionHighInternalCalcNrComplex );           // precision (0 < precision < 24)
            binWriter.Write( (int)MCOptionsFid.FID_COMPLEX_FORMAT );
            // Enums are written as their int value and cast back by the reader, so renumbering an
            // enum member changes the meaning of values already stored.
            binWriter.Write( (int)mcComplexFormat );
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_INV );
            binWriter.Write( toleranceForInverseCalculation );
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_SOLVER );
            binWriter.Write( toleranceForSolver );
            binWriter.Write( (int)MCOptionsFid.FID_ALG_INV );
            binWriter.Write( (int)algInverse );
            binWriter.Write( (int)MCOptionsFid.FID_ALG_SOLVER );
            binWriter.Write( (int)algSolver );
            //
            binWriter.Write( (int)MCOptionsFid.FID_ITERATIVE_STEPS );
            binWriter.Write( iterativeSteps );
            binWriter.Write( (int)MCOptionsFid.FID_ITERATIVE_DELTA_PERC );
            binWriter.Write( iterativeDeltaPercentage );
            binWriter.Write( (int)MCOptionsFid.FID_ITERATIVE_OMEGA );
            binWriter.Write( iterativeRelaxationFactor );
            //
            binWriter.Write( (int)MCOptionsFid.FID_REPLACE_ELEMENT_AT_LOAD );
            // Written as a single byte, and ReadBoolean reads it back in the same one-byte form.
            binWriter.Write( replaceElementsAtLoad );
            //
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_DET );
            binWriter.Write( toleranceForDeterminant );
            //
            binWriter.Write( (int)MCOptionsFid.FID_QR_STEPS );
            binWriter.Write( qrSteps );
            binWriter.Write( (int)MCOptionsFid.FID_QR_DELTA_PERC );
            binWriter.Write( qrDeltaPercentage );
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_QR );
            binWriter.Write( toleranceForQREigenvalues );
            //
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_GJP );
            binWriter.Write( toleranceForEigenvectorsGJP );
            //
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_SYMBOLIC );
            binWriter.Write( toleranceForSymbolic );
            //
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_PSEUDOINV );
            binWriter.Write( toleranceForEigenvectorsPseudoInv );

            //
            // gcd
            binWriter.Write( (int)MCOptionsFid.FID_GGT_ISACTIVE );
            // A bool, so the reader must use ReadBoolean here. Reading it with ReadInt32 would
            // consume three bytes of the next tag.
            binWriter.Write( ggT_isActive );
            //
            binWriter.Write( (int)MCOptionsFid.FID_GGT_MAXSHIFTOFDIGITS );
            binWriter.Write( ggT_maxShiftOfDigits );
            binWriter.Write( (int)MCOptionsFid.FID_EQUATION_MINPRECISION_FOR_REDUCING );
            binWriter.Write( equationMinPrecisionForReducing );
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_ISNULLVECTOR );
            binWriter.Write( toleranceForEigenvectorsIsNullvector );
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_LINEARINDEPENDENCE );
            binWriter.Write( toleranceForEigenvectorsLinearIndependence );
            //
            binWriter.Write( (int)MCOptionsFid.FID_EIGENVALUES_GANZZAHL_TOLERANCE );
            binWriter.Write( eigenvaluesGanzzahlTolerance );
            //
            binWriter.Write( (int)MCOptionsFid.FID_EIGENVALUES_DIFFERENCE_PERCENTAGE );
            binWriter.Write( eigenvaluesDifferencePercentage );
            //
            binWriter.Write( (int)MCOptionsFid.FID_TOLERANCE_FOR_DIFFERENT_EIGENVALUES );
            binWriter.Write( toleranceForDifferentEigenvalues );
            //
            // numeric derevatives
            binWriter.Write( (int)MCOptionsFid.FID_DERIVATIVE_NUM_H );
            binWriter.Write( numericDiff_h_value );
            //
            binWriter.Write( (int)MCOptionsFid.FID_DERIVATIVE_NUM_K );
            binWriter.Write( numericDiff_k_value );
            //
            binWriter.Write( (int)MCOptionsFid.FID_DERIVATIVE_NUM_APPLY_IN_EVAL );
            // The MCNumericDecision value goes out as an int, so UNDEFINED is stored as -1.
            binWriter.Write( (int)numericDiff_applyNumericIn_eval );
            //
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_METHOD );
            binWriter.Write( (int)numericIntegrationMethod );
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_INTERVALS );
            binWriter.Write( (int)numericIntegrationIntervals );
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_APPLY_IN_EVAL );
            binWriter.Write( (int)numericIntegration_applyNumericIn_eval);
            //
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_PRECISION );
            binWriter.Write( (double)numericIntegrationPrecision );
            //
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_ADAPTIVE_MAX_DEPTH );
            binWriter.Write( (int)numericIntegration_adaptiveMaxDepth);
            //
            // sum infinity
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NUM_PRECISION );
            binWriter.Write( sumNumericPrecision );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_INFINITY );
            binWriter.Write( sumNumericMaxStepsIfInfinity );         //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_LIMITED );
            binWriter.Write( sumNumericMaxStepsIfLimited );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_IF_INFINITY );
            binWriter.Write( sumExpandNrOfStepsIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_EXPAND_IF_INFINITY );
            binWriter.Write( sumExpandIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_THRESHOLD );
            binWriter.Write( sumExpandNrOfStepsThreshold );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_EXPAND_LIMITED );
            binWriter.Write( sumExpandIfLimited);     //  value
            //
            // product infinity
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NUM_PRECISION );
            binWriter.Write( productNumericPrecision );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_INFINITY );
            binWriter.Write( productNumericMaxStepsIfInfinity );         //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_LIMITED );
            binWriter.Write( productNumericMaxStepsIfLimited );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_IF_INFINITY );
            binWriter.Write( productExpandNrOfStepsIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_EXPAND_IF_INFINITY );
            binWriter.Write( productExpandIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_THRESHOLD );
            binWriter.Write( productExpandNrOfStepsThreshold );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_EXPAND_LIMITED );
            binWriter.Write( productExpandIfLimited);     //  value
            //
            // polynom
            binWriter.Write( (int)MCOptionsFid.FID_POLYNOM_EVS_TOLERANCE );
            // Of the polynomial settings only these two values are written. The remaining Evs and
            // Nullstellen fields keep their current values when a file is loaded.
            binWriter.Write( toleranceForPolynomEvs );
            //
            binWriter.Write( (int)MCOptionsFid.FID_POLYNOM_EVS_STEPS );
            binWriter.Write( maxPolynomEvsSteps );

            //
            // numzero
            binWriter.Write( (int)MCOptionsFid.FID_ZERODETECTION_NUM_METHOD );
            // The detection method is stored as its int value under tag 530, followed by the
            // delta, step count and tolerance.
            binWriter.Write( (int)numZeroDetectionMethod );
            //
            binWriter.Write( (int)MCOptionsFid.FID_ZERODETECTION_NUM_DELTAPERCENTAGE );
            binWriter.Write( numZeroDetectionDeltaPercentage );
            //
            binWriter.Write( (int)MCOptionsFid.FID_ZERODETECTION_NUM_MAXSTEPS );
            binWriter.Write( numZeroDetectionMaxSteps );
            //
            binWriter.Write( (int)MCOptionsFid.FID_ZERODETECTION_NUM_TOLERANCE );
            // This is the last value; the FID_END tag written next is what makes readFromFile stop
            // and return true.
            binWriter.Write( numZeroDetectionTolerance );
            //
            binWriter.Write( (int)MCOptionsFid.FID_END );
        }

        /// <summary>
        /// Reads tag and value pairs until FID_END and updates only the fields whose tags appear.
        /// Missing tags leave fields at their current values, so a stream with fewer tags still
        /// loads. An unknown tag returns false immediately, with the fields read before it already
        /// changed. A stream that ends before FID_END makes BinaryReader throw
        /// EndOfStreamException.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            // Casting an int to the enum succeeds for any number, so a number with no enum member
            // is not caught here but falls to the default case.
            MCOptionsFid FID = (MCOptionsFid)binReader.ReadInt32();

            // The check runs before the first value and again after each one, so a stream holding
            // only FID_END returns true and changes nothing.
            while (FID != MCOptionsFid.FID_END)
            {
                switch (FID)
                {
                    case MCOptionsFid.FID_END:
                        break;
                    //
                    // MVs options saved
                    //
                    case MCOptionsFid.FID_PREC_DISP_FORMAT:
                        // ReadString expects the length-prefixed form that
                        // BinaryWriter.Write(string) produces.
                        precisionDisplayFormat = binReader.ReadString();
                        break;
                    case MCOptionsFid.FID_PREC_DISP_NR:
                        precisionDisplayNr = binReader.ReadString();
                        break;
                    case MCOptionsFid.FID_PREC_DISP_NR_COMPLEX:
                        precisionDisplayNrComplex= binReader.ReadString();
                        break;
                    case MCOptionsFid.FID_PREC_HIGHINTERNAL_NR:
                        precisionHighInternalCalcNr = binReader.ReadString();           // precision (0 < precision < 24)
                        break;
                    case MCOptionsFid.FID_PREC_HIGHINTERNAL_NR_COMPLEX:
                        precisionHighInternalCalcNrComplex = binReader.ReadString();           // precision (0 < precision < 24)
                        break;
                    case MCOptionsFid.FID_COMPLEX_FORMAT:
                        // The stored int is cast straight to the enum, so the field takes whatever
                        // number the file holds.
                        mcComplexFormat = (MCScalar.MCScalarComplexFormat)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_INV:
                        toleranceForInverseCalculation = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_SOLVER:
                        toleranceForSolver = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_ALG_INV:
                        algInverse = (MCMat.MCMatSolveAlg)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_ALG_SOLVER:
                        algSolver = (MCMat.MCMatSolveAlg)binReader.ReadInt32();
                        break;
                    // Each case must read exactly the type its writer wrote, Int32 here and double
                    // for the next two. A mismatch shifts every following read off its boundary.
                    case MCOptionsFid.FID_ITERATIVE_STEPS:
                        iterativeSteps = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_ITERATIVE_DELTA_PERC:
                        iterativeDeltaPercentage = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_ITERATIVE_OMEGA:
                        iterativeRelaxationFactor = binReader.ReadDouble();
                        break;

                    case MCOptionsFid.FID_REPLACE_ELEMENT_AT_LOAD:
                        // Matches the one-byte bool written for FID_REPLACE_ELEMENT_AT_LOAD.
                        replaceElementsAtLoad = binReader.ReadBoolean();
                        break;

                    case MCOptionsFid.FID_TOLERANCE_DET:
                        toleranceForDeterminant = binReader.ReadDouble();
                        break;

                    case MCOptionsFid.FID_QR_STEPS:
                        qrSteps = binReader.ReadInt32();
                        break;

                    case MCOptionsFid.FID_QR_DELTA_PERC:
                        qrDeltaPercentage = binReader.ReadDouble();
                        break;

                    case MCOptionsFid.FID_TOLERANCE_QR:
                        toleranceForQREigenvalues = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_GJP:
                        toleranceForEigenvectorsGJP = binReader.ReadDouble();
                        break;

                    case MCOptionsFid.FID_TOLERANCE_SYMBOLIC:
                        toleranceForSymbolic = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_PSEUDOINV:
                        toleranceForEigenvectorsPseudoInv = binReader.ReadDouble();
                        break;
                    //
                    // gcd
                    //
                    case MCOptionsFid.FID_GGT_ISACTIVE:
                        // The ggT settings are read in the same types they were written in: a
                        // bool, then an Int32 for the digit shift.
                        ggT_isActive = binReader.ReadBoolean();
                        break;
                    case MCOptionsFid.FID_GGT_MAXSHIFTOFDIGITS:
                        ggT_maxShiftOfDigits = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_EQUATION_MINPRECISION_FOR_REDUCING:
                        equationMinPrecisionForReducing = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_ISNULLVECTOR:
                        toleranceForEigenvectorsIsNullvector = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_EIGENVECTOR_LINEARINDEPENDENCE:
                        toleranceForEigenvectorsLinearIndependence = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_EIGENVALUES_GANZZAHL_TOLERANCE:
                        eigenvaluesGanzzahlTolerance = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_EIGENVALUES_DIFFERENCE_PERCENTAGE:
                        eigenvaluesDifferencePercentage = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_TOLERANCE_FOR_DIFFERENT_EIGENVALUES:
                        toleranceForDifferentEigenvalues = binReader.ReadDouble();
                        break;
                    //
                    // numeric derivatives
                    //
                    case MCOptionsFid.FID_DERIVATIVE_NUM_H:
                        numericDiff_h_value = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_DERIVATIVE_NUM_K:
                        numericDiff_k_value = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_DERIVATIVE_NUM_APPLY_IN_EVAL:
                        // Converts the stored int back to MCNumericDecision, so -1 becomes
                        // UNDEFINED.
                        numericDiff_applyNumericIn_eval = (MCNumericDecision)binReader.ReadInt32();
                        break;
                    // numeric integration
                    //
                    case MCOptionsFid.FID_INTEGRATION_NUM_METHOD:
                        numericIntegrationMethod = (MCIntegrationParameters.MCIntegrationMethod)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_INTERVALS:
                        numericIntegrationIntervals = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_APPLY_IN_EVAL:
                        numericIntegration_applyNumericIn_eval = (MCNumericDecision)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_PRECISION:
                        numericIntegrationPrecision = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_ADAPTIVE_MAX_DEPTH:
                        numericIntegration_adaptiveMaxDepth = binReader.ReadInt32();
                        break;
                    // numeric nr-step settings

                    case MCOptionsFid.FID_SUM_NUM_PRECISION:
                        // The sum and product cases accept the tags 300 to 306 and 400 to 406 that
                        // both writers emit.
                        this.sumNumericPrecision = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_INFINITY:
                        this.sumNumericMaxStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_LIMITED:
                        this.sumNumericMaxStepsIfLimited = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_IF_INFINITY:
                        this.sumExpandNrOfStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_EXPAND_IF_INFINITY:
                        this.sumExpandIfInfinity = binReader.ReadBoolean();
                        break;
                    case MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_THRESHOLD:
                        this.sumExpandNrOfStepsThreshold = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_EXPAND_LIMITED:
                        this.sumExpandIfLimited = binReader.ReadBoolean();
                        break;
                    //
                    // numeric nr-pint settings
                    //
                    case MCOptionsFid.FID_PRODUCT_NUM_PRECISION:
                        this.productNumericPrecision = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_INFINITY:
                        this.productNumericMaxStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_LIMITED:
                        this.productNumericMaxStepsIfLimited = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_IF_INFINITY:
                        this.productExpandNrOfStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_IF_INFINITY:
                        this.productExpandIfInfinity = binReader.ReadBoolean();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_THRESHOLD:
                        this.productExpandNrOfStepsThreshold = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_LIMITED:
                        this.productExpandIfLimited = binReader.ReadBoolean();
                        break;
                    //
                    // polynom
                    //
                    case MCOptionsFid.FID_POLYNOM_EVS_TOLERANCE:
                        // Only the two polynomial tags that writeToFile emits, 500 and 501, have
                        // cases. Any other 5xx polynomial tag in a stream falls to default and
                        // ends loading with false.
                        toleranceForPolynomEvs = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_POLYNOM_EVS_STEPS:
                        maxPolynomEvsSteps = binReader.ReadInt32();
                        break;

                    //
                    // zero detection
                    //
                    case MCOptionsFid.FID_ZERODETECTION_NUM_METHOD:
                        // The zero-detection tags 530 to 533 are handled only in this reader, not
                        // in readFromFile_in_MTu.
                        numZeroDetectionMethod = (MCZeroDetection.MCDetectionMethod)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_ZERODETECTION_NUM_DELTAPERCENTAGE:
                        numZeroDetectionDeltaPercentage = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_ZERODETECTION_NUM_MAXSTEPS:
                        numZeroDetectionMaxSteps = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_ZERODETECTION_NUM_TOLERANCE:
                        numZeroDetectionTolerance = binReader.ReadDouble();
                        break;

                    //
                    // error - structure of File has been damaged
                    default:
                        // file wrong
                        return (false);
                } // switch(FID)
                // The next tag is read only after the previous value has been consumed. Values
                // carry no length, so the reader cannot step over an unknown tag, which is why the
                // default case stops with false instead of continuing.
                FID = (MCOptionsFid)binReader.ReadInt32();
            }
            // Reached only after FID_END has been read, so true means the whole stream up to its
            // terminator was understood.
            return (true);
        }
        /// <summary>
        /// Writes a smaller stream with 26 tags: display format and digits, complex format, and the
        /// derivative, integration, sum and product settings, ending with FID_END. These tags are a
        /// subset of those readFromFile handles, so readFromFile can load this stream too.
        /// </summary>
        public void writeToFile_in_MTu( BinaryWriter binWriter )
        {
            // The internal precision strings under tags 20 and 21 are left out of this stream, so
            // a reader keeps its own values for them.
            binWriter.Write( (int)MCOptionsFid.FID_PREC_DISP_FORMAT );
            binWriter.Write( precisionDisplayFormat );
            binWriter.Write( (int)MCOptionsFid.FID_PREC_DISP_NR );
            binWriter.Write( precisionDisplayNr );
            binWriter.Write( (int)MCOptionsFid.FID_PREC_DISP_NR_COMPLEX );
            binWriter.Write( precisionDisplayNrComplex );
            binWriter.Write( (int)MCOptionsFid.FID_COMPLEX_FORMAT );
            binWriter.Write( (int)mcComplexFormat );
            //
            // numeric derevatives
            binWriter.Write( (int)MCOptionsFid.FID_DERIVATIVE_NUM_H );
            binWriter.Write( numericDiff_h_value );
            //
            binWriter.Write( (int)MCOptionsFid.FID_DERIVATIVE_NUM_K );
            binWriter.Write( numericDiff_k_value );
            //
            binWriter.Write( (int)MCOptionsFid.FID_DERIVATIVE_NUM_APPLY_IN_EVAL );
            binWriter.Write( (int)numericDiff_applyNumericIn_eval );
            //
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_METHOD );
            binWriter.Write( (int)numericIntegrationMethod );
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_INTERVALS );
            binWriter.Write( (int)numericIntegrationIntervals );
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_APPLY_IN_EVAL );
            binWriter.Write( (int)numericIntegration_applyNumericIn_eval);
            //
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_PRECISION );
            binWriter.Write( (double)numericIntegrationPrecision );
            //
            binWriter.Write( (int)MCOptionsFid.FID_INTEGRATION_NUM_ADAPTIVE_MAX_DEPTH );
            binWriter.Write( (int)numericIntegration_adaptiveMaxDepth);
            //
            // sum infinity
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NUM_PRECISION );
            // The sum and product values that follow match writeToFile byte for byte for tags 300
            // to 306 and 400 to 406.
            binWriter.Write( sumNumericPrecision );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_INFINITY );
            binWriter.Write( sumNumericMaxStepsIfInfinity );         //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_LIMITED );
            binWriter.Write( sumNumericMaxStepsIfLimited );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_IF_INFINITY );
            binWriter.Write( sumExpandNrOfStepsIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_EXPAND_IF_INFINITY );
            binWriter.Write( sumExpandIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_THRESHOLD );
            binWriter.Write( sumExpandNrOfStepsThreshold );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_SUM_EXPAND_LIMITED );
            binWriter.Write( sumExpandIfLimited);     //  value
            //
            // product infinity
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NUM_PRECISION );
            binWriter.Write( productNumericPrecision );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_INFINITY );
            binWriter.Write( productNumericMaxStepsIfInfinity );         //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_LIMITED );
            binWriter.Write( productNumericMaxStepsIfLimited );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_IF_INFINITY );
            binWriter.Write( productExpandNrOfStepsIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_EXPAND_IF_INFINITY );
            binWriter.Write( productExpandIfInfinity );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_THRESHOLD );
            binWriter.Write( productExpandNrOfStepsThreshold );     //  value
            //
            binWriter.Write( (int)MCOptionsFid.FID_PRODUCT_EXPAND_LIMITED );
            binWriter.Write( productExpandIfLimited);     //  value
            //
            //
            //
            binWriter.Write( (int)MCOptionsFid.FID_END );
        }
        /// <summary>
        /// Accepts only the 26 tags that writeToFile_in_MTu writes. A stream from writeToFile has
        /// tags 1, 2 and 8 followed by 20, so this method updates the three display fields and then
        /// returns false at tag 20. As in readFromFile, fields without a tag keep their current
        /// values.
        /// </summary>
        public bool readFromFile_in_MTu( BinaryReader binReader )
        {
            MCOptionsFid FID;
            //
            // read present state from saved file
            //
            FID = (MCOptionsFid)binReader.ReadInt32();
            //
            while ( FID != MCOptionsFid.FID_END )
            {
                // Dispatch works as in readFromFile: each tag selects the field and the Read call,
                // and any other tag ends with false.
                switch ( FID )
                {
                    case MCOptionsFid.FID_END:
                        break;
                    //
                    // MVs options saved
                    //
                    case MCOptionsFid.FID_PREC_DISP_FORMAT:
                        // The three display strings and the complex format are the only general
                        // settings this reader accepts.
                        precisionDisplayFormat = binReader.ReadString();
                        break;
                    case MCOptionsFid.FID_PREC_DISP_NR:
                        precisionDisplayNr = binReader.ReadString();
                        break;
                    case MCOptionsFid.FID_PREC_DISP_NR_COMPLEX:
                        precisionDisplayNrComplex = binReader.ReadString();
                        break;
                    // The stored int is cast back to MCScalar.MCScalarComplexFormat unchanged.
                    case MCOptionsFid.FID_COMPLEX_FORMAT:
                        mcComplexFormat = (MCScalar.MCScalarComplexFormat)binReader.ReadInt32();
                        break;
                    //
                    // numeric derevatives
                    //
                    case MCOptionsFid.FID_DERIVATIVE_NUM_H:
                        numericDiff_h_value = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_DERIVATIVE_NUM_K:
                        numericDiff_k_value = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_DERIVATIVE_NUM_APPLY_IN_EVAL:
                        numericDiff_applyNumericIn_eval = (MCNumericDecision)binReader.ReadInt32();
                        break;
                    // numeric integration
                    //
                    case MCOptionsFid.FID_INTEGRATION_NUM_METHOD:
                        numericIntegrationMethod = (MCIntegrationParameters.MCIntegrationMethod)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_INTERVALS:
                        numericIntegrationIntervals = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_APPLY_IN_EVAL:
                        numericIntegration_applyNumericIn_eval = (MCNumericDecision)binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_PRECISION:
                        numericIntegrationPrecision = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_INTEGRATION_NUM_ADAPTIVE_MAX_DEPTH:
                        numericIntegration_adaptiveMaxDepth = binReader.ReadInt32();
                        break;
                    // numeric nr-step settings
                    
                    case MCOptionsFid.FID_SUM_NUM_PRECISION:
                        this.sumNumericPrecision = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_INFINITY:
                        this.sumNumericMaxStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_NUM_MAX_EVALSTEPS_IF_LIMITED:
                        this.sumNumericMaxStepsIfLimited = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_IF_INFINITY:
                        this.sumExpandNrOfStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_EXPAND_IF_INFINITY:
                        this.sumExpandIfInfinity = binReader.ReadBoolean();
                        break;
                    case MCOptionsFid.FID_SUM_NR_OF_STEPS_TO_EXPAND_THRESHOLD:
                        this.sumExpandNrOfStepsThreshold = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_SUM_EXPAND_LIMITED:
                        this.sumExpandIfLimited = binReader.ReadBoolean();
                        break;
                    //
                    // numeric nr-pint settings
                    //
                    case MCOptionsFid.FID_PRODUCT_NUM_PRECISION:
                        this.productNumericPrecision = binReader.ReadDouble();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_INFINITY:
                        this.productNumericMaxStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NUM_MAX_EVALSTEPS_IF_LIMITED:
                        this.productNumericMaxStepsIfLimited = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_IF_INFINITY:
                        this.productExpandNrOfStepsIfInfinity = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_IF_INFINITY:
                        this.productExpandIfInfinity = binReader.ReadBoolean();
                        break;
                    case MCOptionsFid.FID_PRODUCT_NR_OF_STEPS_TO_EXPAND_THRESHOLD:
                        this.productExpandNrOfStepsThreshold = binReader.ReadInt32();
                        break;
                    case MCOptionsFid.FID_PRODUCT_EXPAND_LIMITED:
                        this.productExpandIfLimited = binReader.ReadBoolean();
                        break;
                    //
                    // error - structure of File has been damaged
                    default:
                        // file wrong
                        return ( false );

                } // switch(FID)
                // The next tag is read only after the current value has been consumed, since the
                // values have no length prefix that would let the reader skip one.
                FID = (MCOptionsFid)binReader.ReadInt32();
            }
            // file read successfully
            return ( true );
        }
    }
}
