using System.Collections.Generic;
using System.Numerics;


using SelvaVel;

using System.Windows;



namespace MVDgl
{
    //-----------------
    // MCDglGew - Basisklasse
    //-----------------
    
    public class MCDglGew
    {
        /// <summary>
        /// Base for ordinary differential equations; subclasses override getDglGewType to report
        /// their kind.
        /// </summary>
        public string name; //Bezeichnung der Dgl
        public string t;    //Variable t bzw. x für expliziter Variablen
        public double x0;   //in welcher Stelle x0, bzw. t0.
                            //Da t0 schon als Konstante existieren kann, für x0==t0
        public List<MCScalar> mcScalarList;
        public MCExpressionEval mcExpressionEval;

        public enum MCDglGewType { DGLGEW = 1, DGLNGEW, DGLSYSGEW };

        //Konstante Strings
        //Die Konstanten CHom, AHom, BHom, ... MUESSEN von der Dimension "0" sein, also rein numerischen Wert
        //a) Die Bezeichnung der Constanten für MCDGL-Gewöhnlichen (lineare)  Homogen-DGln sind CHom_i,        i=0,1,...n-1
        //b)                                                         NonHomogen-DGln sind AHom_i, BHom_j und ω bzw. α, i=..., j=...
        protected const string Const_lambda = "_λ", Const_CHom = "_C", Const_AHom = "_A", Const_BHom = "_B",
                               Const_omHom = "_ω", Const_alphaHom = "_α", Const_lambdaHom = "_λ";

        //c) Für Euler-Diffs in MCDGLNGew gibt es die Konstante _m
        protected const string Const_Eulers_m = "_m";

        //d) Für Bessel-Diffs in MCDGLNGew gibt es die Konstanten _a und _n
        protected const string Const_Bessels_k = "_a", Const_Bessels_n = "_n";

        //Toleranzen für die Vergleiche
        protected const double Const_lambdaTolerance = 0.000000000000001,
                               Const_lambdaMinPrecisionForMCVariousDelta = 2.0e-4, Const_lambdaMinimumForMCVariousDelta = 2.0e-2,
                               Const_lambdaComparePrecisionTolerance = 0.0000000001;

        /// <summary>
        /// Tolerances used when comparing alpha values; the lambda set above holds the same values.
        /// </summary>
        public const double Const_alphaTolerance = 0.000000000000001,
                            Const_alphaMinPrecisionForMCVariousDelta = 2.0e-4, Const_alphaMinimumForMCVariousDelta = 2.0e-2,
                            Const_alphaComparePrecisionTolerance = 0.0000000001;

        /// <summary>
        /// How far a Bessel order may sit from an integer and still be taken as one.
        /// </summary>
        public const double Const_BesselsN_GanzzahlTolerance = 0.0001;
        public const double Const_alterGanzzahlToleranceForConstantsCi = 0.0;

        //dt also die differentielle Lsg mit _CHom_1* .. etc. muss vom Typ der Inhomogenität sein
        public const string Const_CPart = "_C", Const_APart = "_A", Const_BPart = "_B";

        //Fehler bei den Lösungsversuchen
        public enum MCSolutionError
        {
            /// <summary>
            /// Negative codes mean no valid result; NO_ERROR is 0, and the rest count up from 1 in
            /// listed order, so inserting an entry shifts the later values.
            /// </summary>
            UNDEF = -1,
            NO_ERROR,
            UNKNOW_DGL_TYPE,
            UNSOLVED_CONSTANTS_FOR_FULL_SOLUTION,
            UNSOLVED_HOMOGENEOUS_DGL,
            UNSOLVED_NONHOMOGENEOUS_DGL,
            INCONSISTENT_SIZE_OF_MATRIXDATA,
            INCONSISTENT_DEFINITION_OF_HELPFCTS,
            MATRIX_NOT_REAL,
            RT_NONHOMOGENEOUS_HELPFCTS,
            RT_NOT_INDEPENDENT,
            RT_ANSATZ_ERROR,
            EIGENVALUE_EIGENVECTOR,
            DIFFERENT_NR_OF_SOLUTIONS,
            UNSOLVED_COMPLETE_SOLUTION,
            NO_SOLUTION_FOUND,
            NR_KMAX_ERROR,
            EXCEPTION = -2,
            CANCELLED_BY_USER = -3
                //alle Negativen Zahlen sind ungültig
        }

        public enum MCSolutionType
        {
            UNDEF,
            HOM, NONHOM, FULL
        }

        /// <summary>
        /// Step counts for expanding sums and products.
        /// </summary>
        protected const int Const_sumExpandNrOfSteps = 25,
                            Const_productExpandNrOfSteps = 25;

        public MCDglGew()
            : this(string.Empty)
        { }
        public MCDglGew(string n)
        {
            name = n;
            t = "t";
            x0 = 0.0;

            mcScalarList = null;
        }
        /// <summary>
        /// Takes name, variable and start point from the view model and starts an empty scalar
        /// list, where the string constructor leaves it null.
        /// </summary>
        public MCDglGew(MVDglGew mvDgl)
        {
            name = mvDgl.name;
            t = mvDgl.variable;
            x0 = mvDgl.x0;
            mcScalarList = new List<MCScalar>();
        }

        public bool isDglGew()
        {
            return getDglGewType() == MCDglGewType.DGLGEW;
        }
        public bool isDglNGew()
        {
            return getDglGewType() == MCDglGewType.DGLNGEW;
        }
        public bool isDglSysGew()
        {
            return getDglGewType() == MCDglGewType.DGLSYSGEW;
        }

        /// <summary>
        /// The base class reports a single ordinary equation; the is... checks all rest on this
        /// override.
        /// </summary>
        public virtual MCDglGewType getDglGewType()
        {
            return MCDglGewType.DGLGEW;
        }
    }
}
