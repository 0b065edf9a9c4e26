/*
 * Holds one symbol table entry: a name, a kind tag in id, a function category in mcTrigFunction,
 * and several payload fields, of which the tag selects the one that counts (scalar, matrix,
 * function object or real/complex delegates). The category predicates compare the integer value of
 * mcTrigFunction against numeric bands, so the enum numbers and the predicates must stay in step.
 * Copying is shallow: copyTo, the copy constructor and getCopy share the payload objects, and
 * equality looks at the name alone. Derivative code uses isScalar to check evaluation results
 * before reading mcScalar.
 */
using System;
using System.Numerics;

namespace SelvaVel
{
  // symbol table entry
    public class MCSymTab
    {
        /// <summary>
        /// The tag tells which payload field is meaningful; isScalar and isMatrix check both the
        /// tag and that the matching field is not null.
        /// </summary>
        public enum MCExprId 
            {MCUndef = 0, 
             MCScalar = 1, MCMatrix = 2, MCFct1 = 3, MCFct2 = 4, MCFct3 = 5, MCFct4 = 6, MCFctDetermined = 7, MCFctUser=8,  MCEol = 99};
                 
        /// <summary>
        /// Real-valued delegates for one and two arguments, with complex counterparts below, stored
        /// in the func and funcC fields.
        /// </summary>
        public delegate double MCFunc1(double x);
        public delegate double MCFunc2(double x, double y);

        public delegate Complex MCFuncC1(Complex x);
        public delegate Complex MCFuncC2(Complex x, Complex y);

        /// <summary>
        /// Values are grouped in bands of hundreds, and the trig functions in bands of tens. The
        /// predicates below test these numeric ranges, so a new value must be placed inside the
        /// intended band or it will be classified wrongly.
        /// </summary>
        public enum MCTrigFct
        {
            MCTOmDirac = -15, MCSigmaOmDirac = -14, MCTDirac = -13, MCSigmaDirac = -12, MCSigmaHvs = -11, 
            MCUndef = -2, MCNoFct = -1, MCNoTrig = 0,
            MCSin = 1, MCCos = 2, MCTan = 3, MCCot = 4, MCSec = 5, MCCosec = 6,
            MCSinh = 11, MCCosh = 12, MCTanh = 13, MCCoth = 14, MCSech = 15, MCCosech = 16,
            MCASin = 21, MCACos = 22, MCATan = 23, MCATan2 = 24, MCACot = 25, MCASec = 26, MCACosec = 27,
            MCArSinh = 31, MCArCosh = 32, MCArTanh = 33, MCArCoth = 34, MCArSech = 35, MCArCosech = 36,
            MCpow = 101, MCsqrt = 102, MCsqr = 103,
            MCexp = 201, MCln = 202, MClog = 203, MClog10 = 204,
            MCabs = 301, MCarg = 302, MCRe = 303, MCIm = 304, MCconj = 305,
            MCDiff = 401, MCDiff2 = 402, MCDiffN = 403, MCInt = 404,
            MCround = 501, MCfloor = 502, MCceiling = 503, MCtruncate = 504, MCmax = 505, MCmin = 506, MCsign = 507, MCfmod = 508,
            MCInv = 601, MCRightInv = 602, MCLeftInv = 603, MCPseudoInv = 604, MCDet = 605, MCTp = 606, MCConj = 607, MCTrace = 608,
            MCLen = 609, MCcross = 610, MCUnitE=611, MCRank = 612,
            MCValue = 701,
            MCFact = 801, MCGamma = 802, MCNOverk = 803, MCProduct = 804, MCSum = 805,
            MCDirac = 901, MCHeaviside = 902, MCSi = 911, MCCi = 912, MCsi = 913,
            MCBesselJn = 1001, MCBesselIn = 1002, MCBesselNn = 1003, MCBesselKn = 1004
        }


        public string name;
        public MCFunc1 func1_ptr;        
        public MCFunc2 func2_ptr;
        public MCFuncC1 funcC1_ptr;
        public MCFuncC2 funcC2_ptr;
        public MCScalar mcScalar;
        public MCMat mcMat;        
        public MCFct mcFct;
        public MCExprId id;
        public MCTrigFct mcTrigFunction;
        public string simplified_Str;

    // function type
        public bool isAppFunction()
        {
            // Any positive value counts, which excludes MCNoTrig (0), MCNoFct, MCUndef and the
            // negative values such as MCSigmaHvs.
            return mcTrigFunction > 0;
        }
        public bool isTrigFunction()
        {
            // Covers 1 to 99, which takes in the standard, hyperbolic, inverse and area groups
            // together.
            return (int)mcTrigFunction > 0 && (int)mcTrigFunction < 100;
        }
        public bool isStdTrigFunction()
        {
            return (int)mcTrigFunction > 0 && (int)mcTrigFunction < 10;
        }
        public bool isHypTrigFunction()
        {
            // Covers 11 to 19, MCSinh through MCCosech.
            return (int)mcTrigFunction > 10 && (int)mcTrigFunction < 20;
        }
        public bool isATrigFunction()
        {
            // Covers 21 to 29, which includes MCATan2 (24).
            return (int)mcTrigFunction > 20 && (int)mcTrigFunction < 30;
        }
        public bool isArTrigFunction()
        {
            return (int)mcTrigFunction > 30 && (int)mcTrigFunction < 40;
        }
        public bool isPowerFunction()
        {
            // Covers 101 to 199: MCpow, MCsqrt and MCsqr.
            return (int)mcTrigFunction > 100 && (int)mcTrigFunction < 200;
        }
        public bool isPowerOrExpFunction()
        {
            // The power band plus MCexp (201) and no other member of the exp/log band.
            return ((int)mcTrigFunction > 100 && (int)mcTrigFunction < 200) || mcTrigFunction == MCTrigFct.MCexp;
        }
        public bool isExpOrLogFunction()
        {
            return (int)mcTrigFunction > 200 && (int)mcTrigFunction < 300;
        }
        public bool isLogFunction()
        {
            // Starts above 201, so MCexp is excluded while MCln, MClog and MClog10 are included.
            return (int)mcTrigFunction > 201 && (int)mcTrigFunction < 300;
        }
        public bool isNaturalLogFunction()
        {
            // MClog is counted as a natural logarithm together with MCln; MClog10 is tested
            // separately.
            return mcTrigFunction == MCTrigFct.MCln || mcTrigFunction == MCTrigFct.MClog;
        }
        public bool isLog10Function()
        {
            return mcTrigFunction == MCTrigFct.MClog10;
        }
        public bool isDiracFunction()
        {
            return mcTrigFunction == MCTrigFct.MCDirac;
        }
        public bool isHeavisideFunction()
        {
            return mcTrigFunction == MCTrigFct.MCHeaviside;
        }
        public bool isComplexFunction()
        {
            // Covers 301 to 399: MCabs, MCarg, MCRe, MCIm and MCconj.
            return (int)mcTrigFunction > 300 && (int)mcTrigFunction < 400;
        }
        public bool isAnalysisFunction()
        {
            return (int)mcTrigFunction > 400 && (int)mcTrigFunction < 500;
        }
        public bool isDoubleIntegerFunction()
        {
            // Covers 501 to 599, from MCround to MCfmod, which includes MCmax and MCmin.
            return (int)mcTrigFunction > 500 && (int)mcTrigFunction < 600;
        }
        public bool isMatrixFunction()
        {
            // Covers 601 to 699, which also takes in MCLen, MCcross, MCUnitE and MCRank.
            return (int)mcTrigFunction > 600 && (int)mcTrigFunction < 700;            
        }
        public bool isIntegralFunction()
        {
            // Covers 911 to 919 (MCSi, MCCi, MCsi); MCDirac (901) and MCHeaviside (902) fall
            // outside it.
            return (int)mcTrigFunction > 910 && (int)mcTrigFunction < 920;           
        }
        public bool isBesselFunction()
        {
            return (int)mcTrigFunction > 1000 && (int)mcTrigFunction < 1100;
        }

        public bool isBorderableFunction()
        {
            // True only for MCInt, MCSum and MCProduct.
            return mcTrigFunction == MCTrigFct.MCInt || mcTrigFunction == MCTrigFct.MCSum || mcTrigFunction == MCTrigFct.MCProduct;
        }

        /// <summary>
        /// All references start null, and id and mcTrigFunction start as MCUndef (-2), so every
        /// category predicate returns false for a fresh entry.
        /// </summary>
        public MCSymTab()
        {
            name = String.Empty;
            func1_ptr = null;
            func2_ptr = null;
            funcC1_ptr = null;
            funcC2_ptr = null;
            mcScalar = null;            
            mcMat = null;
            id = MCExprId.MCUndef;
            mcTrigFunction = MCTrigFct.MCUndef;
            mcFct = null;
            simplified_Str = String.Empty;
        }

        public MCSymTab(string n)
        {
            name = n;
            func1_ptr = null;
            func2_ptr = null;
            funcC1_ptr = null;
            funcC2_ptr = null;
            mcScalar = null;
            mcMat = null;
            id = MCExprId.MCUndef;
            mcTrigFunction = MCTrigFct.MCUndef;
            mcFct = null;
            simplified_Str = String.Empty;
        }

        /// <summary>
        /// Sets every field from the arguments except simplified_Str, which starts empty.
        /// </summary>
        public MCSymTab(string n, MCFunc1 f1, MCFunc2 f2, MCFuncC1 fc1, MCFuncC2 fc2, MCScalar sc, MCMat m, MCFct f, MCExprId i, MCTrigFct tf)
        {        
            name = n;
            func1_ptr = f1;
            func2_ptr = f2;
            funcC1_ptr = fc1;
            funcC2_ptr = fc2;
            mcScalar = sc;            
            mcMat = m;
            mcFct = f;
            id = i;
            mcTrigFunction = tf;
            simplified_Str = String.Empty;
        }

        /// <summary>
        /// Copies through copyTo, so the new entry shares the scalar, matrix, function and delegate
        /// objects with M.
        /// </summary>
        public MCSymTab(MCSymTab M)
        {           
            M.copyTo(this);
        }

        /// <summary>
        /// Virtual, so subclasses can return their own type. The copy shares payload objects, so
        /// changing the copy's mcScalar also changes the scalar seen through the original.
        /// </summary>
        public virtual MCSymTab getCopy()
        {
            MCSymTab y = new MCSymTab();
            this.copyTo(y);

            return y;
        }

        /// <summary>
        /// Overwrites every field of cp, the name included.
        /// </summary>
        public void copyTo(MCSymTab cp)
        {
            cp.name = this.name;
            cp.func1_ptr = this.func1_ptr;
            cp.func2_ptr = this.func2_ptr;
            cp.funcC1_ptr = this.funcC1_ptr;
            cp.funcC2_ptr = this.funcC2_ptr;
            cp.mcScalar = this.mcScalar;
            cp.mcMat = this.mcMat;
            cp.id = this.id;
            cp.mcTrigFunction = this.mcTrigFunction;
            cp.mcFct = this.mcFct;
            cp.simplified_Str = this.simplified_Str;
        }
                
        /// <summary>
        /// Compares names only, using the culture-sensitive, case-sensitive string.Compare, so
        /// entries with different payloads but the same name are equal. A null right throws, and
        /// this overload does not replace object.Equals.
        /// </summary>
        public bool Equals(MCSymTab right)
        {
            return (string.Compare(this.name, right.name) == 0);
        }

        public bool isScalar()
        {
            // Requires both the tag and a non-null scalar, so a true result means reading mcScalar
            // is valid.
            return id == MCExprId.MCScalar && mcScalar != null;
        }

        public bool isRealScalar()
        {
            // The null-conditional access makes a null mcScalar give false rather than throw.
            return id == MCExprId.MCScalar && mcScalar?.valueType == MCScalar.MCScalarValueType.REAL;
        }

        public bool isComplexScalar()
        {
            return id == MCExprId.MCScalar && mcScalar?.valueType == MCScalar.MCScalarValueType.COMPLEX;
        }

        public bool isMatrix()
        {
            return id == MCExprId.MCMatrix && mcMat != null;
        }  
    }
}
