using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace SelvaVel
{
   // MCIntPattern identifies the starting and the end points of rules with following (hooking-) conditions
   public class MCIntPattern
   {
      /// <summary>
      /// Numbers are grouped in ranges: 1xx for collection forms, 2xx for polynomial denominators,
      /// 3xx for root forms, 4xx to 6xx for function groups.
      /// </summary>
      public enum MCIntGroupId
      {
         MCUndef = 0, MCConst = 1, MCBasic = 2, MCReplace = 3, MCPower = 4, MCPowerSqrt = 5, MCInverse = 6,

         MCpmA2pmx2_Coll = 101, MCAxpB_Coll = 102, MCAx2pBxpC_Coll = 103,

         MCAxpB = 201, MCAx2pBxpC = 202, MCA2px2 = 203, MCA2mx2 = 204, MCA3px3 = 205, MCA3mx3 = 206, MCA4px4 = 207, MCA4mx4 = 208,
         MCPbz = 209,

         MCA2pB2xSqrtx = 301, MCA2mB2xSqrtx, MCA4px2Sqrtx = 303, MCA4mx2Sqrtx = 304, MCSqrtAxpB = 305, MCSqrtAxpBSqrtFxpG = 306,
         MCSqrtA2mx2 = 307, MCSqrtx2pA2 = 308, MCSqrtx2mA2 = 309, MCSqrtAx2pBxpC = 310,

         /// <summary>
         /// Const_MinFctGroupId and Const_MaxFctGroupId bracket the function groups, so a new
         /// function group must keep a value between 400 and 699 to fall inside that range.
         /// </summary>
         Const_MinFctGroupId = 400,

         MCSinAx = 401, MCCosAx, MCSinAxCosAx, MCTanAx, MCCotAx,
         MCHypAx = 501, MCExpAx, MCLnx, MCArcxdA, MCAreaHypxdA,
         MCDirac = 601, MCHvs,

         Const_MaxFctGroupId = 699,
         MCEol = 999
      }

      public enum MCIntPatternType
      {
         MCUNDEFINED = 0, MCBASE, MCX, MCXY, MCTRIG, MCSINCOS, MCTANCOT, MCHYP, MCEXP, MCLOG, MCARCTRIG, MCAREAHYP
      }

      public MCIntGroupId mcGroupId;
      public int mcBrIntNr;
      public int mcBrPage;
      public string initialForm;
      public string integral;
      public int solutionNr;
      public int[] isValidFctIndex;
      /// <summary>
      /// Marker for a power string that is not a single number; isHit then treats that power as a
      /// wildcard that matches any input.
      /// </summary>
      protected const double value_undefined = 99.99;

      public const int Const_DefaultSolutionNr = 0;

      public class MCIntGroupInfoClass
      {
         public MCIntGroupId mcGroupId;
         public string X_Str;            // string representation of <general> X [for XAxB rules which are used to calculate coll terms]

         public MCIntGroupInfoClass (MCIntGroupId id, string str)
         {
            mcGroupId = id;
            X_Str = str;
         }
      };
      /// <summary>
      /// Each entry pairs a group with the general form of its inner term; groups without such a
      /// form carry an empty string.
      /// </summary>
      public static MCIntGroupInfoClass[] mcIntGroupInfo = new MCIntGroupInfoClass[]

      { new MCIntGroupInfoClass (MCIntGroupId.MCConst, "a"),      new MCIntGroupInfoClass (MCIntGroupId.MCBasic, "a"),
        new MCIntGroupInfoClass (MCIntGroupId.MCPower, "a"),      new MCIntGroupInfoClass (MCIntGroupId.MCPowerSqrt, "a"),
        new MCIntGroupInfoClass (MCIntGroupId.MCAxpB, "a*x+b"),   new MCIntGroupInfoClass (MCIntGroupId.MCA2px2, "sqr(a)+sqr(x)"),
        new MCIntGroupInfoClass (MCIntGroupId.MCA2mx2, "sqr(a)-sqr(x)"), new MCIntGroupInfoClass (MCIntGroupId.MCA3px3, "pow(a,3)+pow(x,3)"),
        new MCIntGroupInfoClass (MCIntGroupId.MCA3mx3, "pow(a,3)-pow(x,3)"), new MCIntGroupInfoClass (MCIntGroupId.MCA4px4, "pow(a,4)+pow(x,4)"),
        new MCIntGroupInfoClass (MCIntGroupId.MCA4mx4, "pow(a,4)-pow(x,4)"), new MCIntGroupInfoClass (MCIntGroupId.MCAx2pBxpC, "a*sqr(x)+b*x+c"), 
        new MCIntGroupInfoClass (MCIntGroupId.MCA2pB2xSqrtx, "sqr(a)+sqr(b)*x"), new MCIntGroupInfoClass (MCIntGroupId.MCA2mB2xSqrtx, "sqr(a)-sqr(b)*x"), 
        new MCIntGroupInfoClass (MCIntGroupId.MCA4px2Sqrtx,   "pow(a,4)+sqr(x)"), new MCIntGroupInfoClass (MCIntGroupId.MCA4mx2Sqrtx,  "pow(a,4)-sqr(x)"), 
        new MCIntGroupInfoClass (MCIntGroupId.MCSqrtAxpB,    "a*x+b"), new MCIntGroupInfoClass (MCIntGroupId.MCSqrtAxpBSqrtFxpG, "a*x+b"), 
        new MCIntGroupInfoClass (MCIntGroupId.MCSqrtA2mx2,   "sqr(a)-sqr(x)"), new MCIntGroupInfoClass (MCIntGroupId.MCSqrtx2pA2, "sqr(x)+sqr(a)"), 
        new MCIntGroupInfoClass (MCIntGroupId.MCSqrtx2mA2,   "sqr(x)-sqr(a)"), new MCIntGroupInfoClass (MCIntGroupId.MCSqrtAx2pBxpC, "a*sqr(x)+b*x+c"),
        new MCIntGroupInfoClass (MCIntGroupId.MCSinAx, string.Empty), new MCIntGroupInfoClass (MCIntGroupId.MCCosAx, string.Empty),
        new MCIntGroupInfoClass (MCIntGroupId.MCSinAxCosAx, string.Empty), new MCIntGroupInfoClass (MCIntGroupId.MCTanAx, string.Empty),
        new MCIntGroupInfoClass (MCIntGroupId.MCCotAx, string.Empty), new MCIntGroupInfoClass (MCIntGroupId.MCHypAx, string.Empty),
        new MCIntGroupInfoClass (MCIntGroupId.MCExpAx, string.Empty), new MCIntGroupInfoClass (MCIntGroupId.MCLnx, string.Empty),
        new MCIntGroupInfoClass (MCIntGroupId.MCArcxdA, string.Empty), new MCIntGroupInfoClass (MCIntGroupId.MCAreaHypxdA, string.Empty),
        new MCIntGroupInfoClass (MCIntGroupId.MCHvs, string.Empty),
        new MCIntGroupInfoClass (MCIntGroupId.MCDirac, string.Empty)
      };
      // =========================================================== constructor ===============================================================
      public MCIntPattern ()
      {
         mcGroupId = MCIntGroupId.MCUndef;
         mcBrIntNr = Const_DefaultSolutionNr;
         mcBrPage = 0;
         initialForm = string.Empty;
         integral = string.Empty;
         solutionNr = 0;
         isValidFctIndex = null;
      }
      public MCIntPattern (MCIntGroupId i, int nr, int page, string siF, string sI, int solNr = Const_DefaultSolutionNr)
      {
         mcGroupId = i;
         mcBrIntNr = nr;
         mcBrPage = page;
         initialForm = siF;
         integral = sI;
         solutionNr = solNr;
         isValidFctIndex = null;
      }
      public MCIntPattern (MCIntPattern A)
      {
         A.copyTo (this);
      }
      // =========================================================== methods ===============================================================
      public void copyTo (MCIntPattern cp)
      {
         cp.mcGroupId = mcGroupId;
         cp.mcBrIntNr = mcBrIntNr;
         cp.mcBrPage = mcBrPage;
         cp.initialForm = initialForm;
         cp.integral = integral;
         cp.solutionNr = solutionNr;
         // The array is cloned so that the copy and the source never share one isValidFctIndex; a
         // null array stays null.
         cp.isValidFctIndex = null == isValidFctIndex ? null : (int[])isValidFctIndex.Clone ();
      }    // copyTo ()
      public MCIntPattern getCopy ()
      {
         MCIntPattern cp = new MCIntPattern ();
         copyTo (cp);
         return cp;
      }   // getCopy ()
      // +++ virtuals, overrides:
      public virtual MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCBASE;
      }   // getIntPatternType ()
   }; // class MCIntPattern

   #region rule hooks: rules with preconditions to use in certain cases of the int-evaluation:

   // derived classes with the corresponding interface-methods are ordered according to the different int-method-branches:
   // see MCIntEval.xy()::polynom simplification for an example
   public class MCIntPattern_X : MCIntPattern
   {
      protected string xPower_str;
      protected string XPower_str;   // a*x+b to the power XPower_str; e.g. XPower_str ="2" represents (a*x+b)^2
      protected double xPower_value; // if pattern ids < 0 => the values are situated within the designated equation-element instead! (rule hooks are dynamic in this case)
      protected double XPower_value;
      // +++ constructors: axpb^m: e.g. ((x+2)^2=x^2+4*x+4) + ((x/2+7)^3=...)
      public MCIntPattern_X (MCIntGroupId i, int nr, int page, string xP, string XP, string siF, string sI, int solNr = Const_DefaultSolutionNr) : 
                  base (i, nr, page, siF, sI, solNr)
      {
         xPower_str = xP;
         XPower_str = XP;
         // A power that is not a plain number is stored as value_undefined, so the pattern accepts
         // any power in that position.
         if (!MCExpression.isSingleNumber (xPower_str, out xPower_value)) xPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (XPower_str, out XPower_value)) XPower_value = value_undefined;
      }    // MCIntPattern_X ()

      /// <summary>
      /// Each power matches when its string equals the stored one exactly or when the stored power
      /// is not numeric. For example, stored "2" accepts "2" but not "2.0", while stored "n"
      /// accepts any power.
      /// </summary>
      public bool isHit (string xP, string XP)
      {
         bool b;
         // The comparison is ordinal and case-sensitive on the raw strings, so numerically equal
         // powers written differently do not match.
         b = string.Compare (xP, xPower_str) == 0 || xPower_value == value_undefined;
         b  = b && (string.Compare (XP, XPower_str) == 0 || XPower_value == value_undefined);
         return b;
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCX;
      }    // getIntPatternType ()
   }  // class MCIntPattern_X : MCIntPattern

   // +++
   public class MCIntPattern_XY : MCIntPattern_X
   {
      protected string YPower_str;	// see derived class above, but for two powers, e.g. a*x+b^^XPower_str + c*y+d^^YPower_str
      protected double YPower_value; // if pattern ids < 0 the values are situated within the designated equation-element instead! (rule hooks are dynamic in this case)
                                     // +++ constructors: axpb^m * cyxpd^n: e.g. (x+2)^2*(2*y+7)^3=...)
      public MCIntPattern_XY (MCIntGroupId i, int nr, int page, string xP, string XP, string YP, string siF, string sI, int solNr = Const_DefaultSolutionNr) : 
                     base (i, nr, page, xP, XP, siF, sI, solNr)
      {
         YPower_str = YP;
         if (!MCExpression.isSingleNumber (YPower_str, out YPower_value)) YPower_value = value_undefined;
      }    // MCIntPattern_XY ()

      public bool isHit (string xP, string XP, string YP)
      {
         // Reuses the x and X checks from the base class and adds the same exact-or-wildcard rule
         // for the Y power.
         return base.isHit (xP, XP) && (string.Compare (YP, YPower_str) == 0 || YPower_value == value_undefined);
      }   // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCXY;
      }    // getIntPatternType ()
   }  // class MCIntPattern_XY : MCIntPattern_X

   // +++
   public class MCIntPattern_Trig : MCIntPattern
   {
      protected string xPower_str;
      protected string XPower_str;
      protected string YPower_str;
      protected string ntPower_str;
      protected double xPower_value; // if pattern ids < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected double XPower_value;
      protected double YPower_value;
      protected double ntPower_value;

      public MCIntPattern_Trig (MCIntGroupId i, int nr, int page, string xP, string XP, string YP, string ntP, string siF, string sI, int solNr = Const_DefaultSolutionNr) : 
                  base (i, nr, page, siF, sI, solNr)
      {
         xPower_str = xP;
         XPower_str = XP;
         YPower_str = YP;
         ntPower_str = ntP;
         if (!MCExpression.isSingleNumber (xPower_str, out xPower_value)) xPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (XPower_str, out XPower_value)) XPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (YPower_str, out YPower_value)) YPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (ntPower_str, out ntPower_value)) ntPower_value = value_undefined;
      }    // MCIntPattern_Trig ()

      public bool isHit (string xP, string XP, string YP, string ntP)
      {
         // Every power follows the same rule: an exact string match, or any value when the stored
         // power is not a single number.
         bool b = string.Compare (xP, xPower_str) == 0 || xPower_value == value_undefined;
         b = b && (string.Compare (XP, XPower_str) == 0 || XPower_value == value_undefined);
         b = b && (string.Compare (YP, YPower_str) == 0 || YPower_value == value_undefined);
         b = b && (string.Compare (ntP, ntPower_str) == 0 || ntPower_value == value_undefined);
         return b; 
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCTRIG;
      }    // getIntPatternType ()
   }  // class MCIntPattern_Trig : MCIntPattern

   // +++
   public class MCIntPattern_SinCos : MCIntPattern
   {      // <entire-sin-power> * a*sin(x) + <entire-cos-power> * b*cos(x) + <rest-of-eq-structure> ...
      protected string SinPower_str;
      protected string CosPower_str;
      protected string SumSinPower_str;
      protected string SumCosPower_str;
      protected double SinPower_value; // if pattern ids < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected double CosPower_value;
      protected double SumSinPower_value;
      protected double SumCosPower_value;

      public MCIntPattern_SinCos (MCIntGroupId i, int nr, int page, string SP, string CP, string SSP, string SCP, string siF, string sI, int solNr = Const_DefaultSolutionNr) : 
                     base (i, nr, page, siF, sI, solNr)
      {
         SinPower_str = SP;
         CosPower_str = CP;
         SumSinPower_str = SSP;
         SumCosPower_str = SCP;
         if (!MCExpression.isSingleNumber (SinPower_str, out SinPower_value)) SinPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (CosPower_str, out CosPower_value)) CosPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (SumSinPower_str, out SumSinPower_value)) SumSinPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (SumCosPower_str, out SumCosPower_value)) SumCosPower_value = value_undefined;
      }    // MCIntPattern_SinCos ()

      public bool isHit (string SP, string CP, string SSP, string SCP)
      {
         // All four powers must pass; any non-numeric stored power acts as a wildcard for its
         // position.
         bool b = string.Compare (SP, SinPower_str) == 0 || SinPower_value == value_undefined;
         b = b && (string.Compare (CP, CosPower_str) == 0 || CosPower_value == value_undefined);
         b = b && (string.Compare (SSP, SumSinPower_str) == 0 || SumSinPower_value == value_undefined);
         b = b && (string.Compare (SCP, SumCosPower_str) == 0 || SumCosPower_value == value_undefined);
         return b; 
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCSINCOS;
      }    // getIntPatternType ()
   }  // class MCIntPattern_SinCos : MCIntPattern

   // +++
   public class MCIntPattern_TanCot : MCIntPattern
   {
      protected string xPower_str;
      protected string XPower_str;
      protected string YPower_str;
      protected string CosSinPower_str;
      protected double xPower_value; // if pattern ids < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected double XPower_value;
      protected double YPower_value;
      protected double CosSinPower_value;
      // +++ constructors
      public MCIntPattern_TanCot (MCIntGroupId i, int nr, int page, string xP, string XP, string YP, string CosSinP, 
                                          string siF, string sI, int solNr = Const_DefaultSolutionNr) : base (i, nr, page, siF, sI, solNr)
      {
         xPower_str = xP;
         XPower_str = XP;
         YPower_str = YP;
         CosSinPower_str = CosSinP;
         if (!MCExpression.isSingleNumber (xPower_str, out xPower_value)) xPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (XPower_str, out XPower_value)) XPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (YPower_str, out YPower_value)) YPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (CosSinPower_str, out CosSinPower_value)) CosSinPower_value = value_undefined;
      }    // MCIntPattern_TanCot ()

      public bool isHit (string xP, string XP, string YP, string ntP)
      {
         bool b = string.Compare (xP, xPower_str) == 0 || xPower_value == value_undefined;
         b = b && (string.Compare (XP, XPower_str) == 0 || XPower_value == value_undefined);
         b = b && (string.Compare (YP, YPower_str) == 0 || YPower_value == value_undefined);
         // The fourth argument is tested against CosSinPower_str, so it must carry the combined
         // cos/sin power.
         b = b && (string.Compare (ntP, CosSinPower_str) == 0 || CosSinPower_value == value_undefined);
         return b; 
      }    // isHit ()
      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCTANCOT;
      }    // getIntPatternType ()
   }  // class MCIntPattern_TanCot : MCIntPattern

   // +++
   public class MCIntPattern_Hyp : MCIntPattern
   {
      protected string firstMul;
      protected string secondMul;
      protected string firstPower_str;
      protected string secondPower_str;
      protected double firstPower_value; // if pattern ids < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected double secondPower_value;
      // +++ constructors
      public MCIntPattern_Hyp (MCIntGroupId i, int nr, int page, string fMul, string fP, string sMul, string sP, 
                                                       string siF, string sI, int solNr = Const_DefaultSolutionNr) : base (i, nr, page, siF, sI, solNr)
      {
         firstMul = fMul;
         firstPower_str = fP;
         secondMul = sMul;
         secondPower_str = sP;
         if (!MCExpression.isSingleNumber (firstPower_str, out firstPower_value)) firstPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (secondPower_str, out secondPower_value)) secondPower_value = value_undefined;
      }    // MCIntPattern_Hyp ()

      public bool isHit (string fMul, string fP, string sMul, string sP)
      {
         // The multipliers must match exactly and have no wildcard; only the two powers may be
         // wildcards.
         bool b = string.Compare (fMul, firstMul) == 0;
         b = b && (string.Compare (fP, firstPower_str) == 0 || firstPower_value == value_undefined);
         b = b && (string.Compare (sMul, secondMul) == 0);
         b = b && (string.Compare (sP, secondPower_str) == 0 || secondPower_value == value_undefined);
         return b; 
      }    // isHit ()
      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCHYP;
      }    // getIntPatternType ()
   }  // class MCIntPattern_Hyp : MCIntPattern

   // +++
   public class MCIntPattern_Exp : MCIntPattern
   {
      public enum MCExpIntType
      {
         ERROR = -1, UNDEF, STD, TRIG, X_POLYNOM, EXP_POLYNOM, EXP_PM_POLYNOM, EXP_GAUSS
      };

      protected string xPower_str;
      protected double xPower_value;    // if pattern id < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected string fctStr;
      protected MCExpIntType mcExpIntType;
      protected bool plain_expax;
      // +++ constructors
      public MCIntPattern_Exp (MCIntGroupId i, int nr, int page, string xP, string fS, MCExpIntType eIType, bool peax, 
                                       string siF, string sI, int solNr = Const_DefaultSolutionNr) : base (i, nr, page, siF, sI, solNr)
      {
         xPower_str = xP;
         fctStr = fS;
         mcExpIntType = eIType;
         plain_expax = peax;
         if (!MCExpression.isSingleNumber (xPower_str, out xPower_value)) xPower_value = value_undefined;
      }    // MCIntPattern_Exp ()

      public bool isHit (string xP, string fS, MCExpIntType eIType, bool peax)
      {
         // Only the power may act as a wildcard; the function string, the type and the plain_expax
         // flag must all match exactly.
         bool b = (string.Compare (xP, xPower_str) == 0 || xPower_value == value_undefined) ? true : false;
         b = b && string.Compare (fS, fctStr) == 0;
         b = b && mcExpIntType == eIType;
         b = b && plain_expax == peax;
         return b;
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCEXP;
      }    // getIntPatternType ()
   }  // class MCIntPattern_Exp : MCIntPattern

   // +++
   public class MCIntPattern_Log : MCIntPattern
   {
      public enum MCIntLogType
      {
         LOG_MUL = 0, LOG_OUTSIDE, LOG_INSIDE
      };

      protected string xPower_str;
      protected string XPower_str;
      protected double xPower_value;    // if pattern ids < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected double XPower_value;
      protected string secondMul;
      protected MCIntLogType mcIntLogType;
      // +++ constructors
      public MCIntPattern_Log (MCIntGroupId i, int nr, int page, string xP, string XP, string sMul, MCIntLogType logT, 
                                       string siF, string sI, int solNr = Const_DefaultSolutionNr) : base (i, nr, page, siF, sI, solNr)
      {
         xPower_str = xP;
         XPower_str = XP;
         secondMul = sMul;
         mcIntLogType = logT;
         if (!MCExpression.isSingleNumber (xPower_str, out xPower_value)) xPower_value = value_undefined;
         if (!MCExpression.isSingleNumber (XPower_str, out XPower_value)) XPower_value = value_undefined;
      }    // MCIntPattern_Log ()

      public bool isHit (string xP, string XP, string sMul, MCIntLogType logT)
      {
         // Both powers may act as wildcards, but the second multiplier and the log type must match
         // exactly.
         bool b = (string.Compare (xP, xPower_str) == 0 || xPower_value == value_undefined) ? true : false;
         b = b && (string.Compare (XP, XPower_str) == 0 || XPower_value == value_undefined);
         b = b && string.Compare (sMul, secondMul) == 0;
         b = b && mcIntLogType == logT;
         return b;
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCLOG;
      }    // getIntPatternType ()
   }  // class MCIntPattern_Log : MCIntPattern

   // +++
   public class MCIntPattern_ArcTrig : MCIntPattern
   {
      protected string xPower_str;
      protected double xPower_value;    // if pattern ids < 0 the values are situated within the designated equation-element instead (rule hooks are dynamic in this case)
      protected string fctStr;
      // +++ constructors
      public MCIntPattern_ArcTrig (MCIntGroupId i, int nr, int page, string xP, string fS, string siF, string sI, int solNr = Const_DefaultSolutionNr) : 
            base (i, nr, page, siF, sI, solNr)
      {
         xPower_str = xP;
         fctStr = fS;
         if (!MCExpression.isSingleNumber (xPower_str, out xPower_value)) xPower_value = value_undefined;
      }    // MCIntPattern_ArcTrig ()

      public bool isHit (string xP, string fS)
      {
         // The function string must match exactly, and the power is a wildcard when it is not
         // numeric.
         bool b = (string.Compare (xP, xPower_str) == 0 || xPower_value == value_undefined) ? true : false;
         b = b && string.Compare (fS, fctStr) == 0;
         return b;
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCARCTRIG;
      }    // getIntPatternType ()
   }  // class MCIntPattern_ArcTrig : MCIntPattern

   // +++
   public class MCIntPattern_AreaHyp : MCIntPattern
   {
      protected string fctStr;
      // +++ constructors
      public MCIntPattern_AreaHyp (MCIntGroupId i, int nr, int page, string fS, string siF, string sI, int solNr = Const_DefaultSolutionNr) : 
            base (i, nr, page, siF, sI, solNr)
      {
         fctStr = fS;
      }    // MCIntPattern_AreaHyp ()

      public bool isHit (string fS)
      {
         // There is no power to check here; the pattern is selected by the exact function string
         // alone.
         return string.Compare (fS, fctStr) == 0;
      }    // isHit ()

      // +++ virtuals, overrides:
      public override MCIntPatternType getIntPatternType ()
      {
         return MCIntPatternType.MCAREAHYP;
      }    // getIntPatternType ()
   }  // class MCIntPattern_AreaHyp : MCIntPattern
   #endregion rule hooks: rules with preconditions to use in certain cases of the int-evaluation:


   // class MCIntTableSymbol: associates a symbol with a fctStr - uses MCFct, which allow fctStrs to be evaluated
   public class MCIntTableSymbol
   {
      public bool isOfAppTableSymbols;
      public MCFct mcFct;

      // +++ constructors
      public MCIntTableSymbol (MCIntTableSymbol cp)
      {
         isOfAppTableSymbols = cp.isOfAppTableSymbols;
         // Builds a new MCFct from the source function so the two symbols do not share one
         // function object; cp and cp.mcFct must not be null.
         mcFct = new MCFct (cp.mcFct);    
      } // MCIntTableSymbol ()
      public MCIntTableSymbol (string n, string fcStr, bool appSymbols = false)
      {
         isOfAppTableSymbols = appSymbols;
         mcFct = new MCFct (n, fcStr);
      } // MCIntTableSymbol ()
   }; // class MCIntTableSymbol


   // +++ class MCIntPole. see comments MCIntTable
   public abstract class MCIntPole
   {
      public enum MCIntPoleType
      {
         UNDEF = -1, BASIC_POLE = 0, SINGLE_POLE, SINGLE_REPEATING
      } // MCIntPoleType

      public MCIntPole ()
      {
      } // MCIntPole default constructor

      // (1) exchangeAndEval the actually values according to symbol name association. 
      // (2) evaluate the expression
      // since polstellen-values are situated withing equation structures they are dynamic in this case (evaluated at run-time / calculating time)
      public abstract void exchangeAndEvalValues (List<MCIntTableSymbol> symbolList, MCExpressionEval mcExpressionEval);


      // ----- checks whether one/some pole/poles is/are in the int-range [min(x1,x2), max(x1,x2)]
      // the poles found are appended to scList which can be null!
      // returns true if a pole lies within the range; false if the range is polefree
      public abstract bool getPolesInBetween (List<MCScalar> scList, double x1, double x2);

      // +++ virtuals, overrides:
      public abstract MCIntPoleType getIntPoleType ();

   }  // class MCIntPole

   // +++ class MCIntPoleSingle ---> see comments MCIntTable.cs
   public class MCIntPoleSingle : MCIntPole
   {
      public MCScalar mcPoleScalar;
      public MCFct mcFct;

      // +++ constructors
      public MCIntPoleSingle ()
      {
         mcFct = new MCFct ();
         mcPoleScalar = null;
      }  // MCIntPoleSingle 
      /// <summary>
      /// A pole given directly as a scalar has no function, so exchangeAndEvalValues must not be
      /// called on this instance.
      /// </summary>
      public MCIntPoleSingle (MCScalar poleSc)
      {
         mcFct = null;
         mcPoleScalar = poleSc;
      }  // MCIntPoleSingle 
      public MCIntPoleSingle (string fctStr)
      {
         mcFct = new MCFct (string.Empty, fctStr);
         mcPoleScalar = null;

      }  // MCIntPoleSingle

      // (1) exchangeAndEval the actually values according to symbol name association. 
      // (2) evaluate the expression
      public override void exchangeAndEvalValues (List<MCIntTableSymbol> symbolList, MCExpressionEval mcExpressionEval)
      {
         // Requires mcFct to be set; a pole built from a scalar has mcFct null and fails here.
         string fctStr = mcFct.fctStr;							// current new fctStr
         MatchCollection mColl = MCExpression.rxSymbol.Matches (fctStr);
         // Replaces symbols from last to first so that the earlier match indices stay valid after
         // each substitution changes the string length.
         for (int i = mColl.Count - 1; i >= 0; i--)
         {
            MCFct fn = symbolList.Find (x => 0 == string.Compare (x.mcFct.name, mColl[i].Value))?.mcFct;
            // Symbols with no entry in symbolList are left as written in the string.
            if (null != fn) fctStr = fctStr.Substring (0, mColl[i].Index) + fn.fctStr + fctStr.Substring (mColl[i].Index + mColl[i].Length);
         }  // for i
         MCSymTab symRes = mcExpressionEval.eval (fctStr, 0);							
         // A null result, or a result that is not a scalar, raises an exception that shows the
         // original function text cut to 64 characters.
         if (true != symRes?.isScalar ()) throw new Exception 
               ("In der Polstellenberechnung und -Auswertung sind nicht-skalare Ergebnisse aufgetreten!\r\nPoleFct=[" + 
                                                                MCExpression.limitedOnEPSL (mcFct.fctStr, 64) + "]\r\n");
         // Stores a copy so that later changes to the evaluation result do not alter the stored
         // pole.
         mcPoleScalar = symRes.mcScalar.getCopy ();
         return;
      }  // exchangeAndEvalValues 


      // checks whether one/some pole/poles are in the range specified by and upper and lower limit
     public override bool getPolesInBetween (List<MCScalar> scList, double x1, double x2)
      {
         bool condition = false;                                          // return value
         // A pole that is missing, not real, NaN or infinite never counts as lying in the range.
         bool valid = mcPoleScalar?.isReal () == true && !mcPoleScalar.isNaN () && !mcPoleScalar.isInfinity ();
         if (valid)
         {
            // The limits may be given in either order; the range is closed, so a pole sitting
            // exactly on a limit counts. For example, with x1=3, x2=1 and a pole at 1, the result
            // is true.
            double min = Math.Min (x1, x2);
            double max = Math.Max (x1, x2);
            double pole = mcPoleScalar.d_value;
            condition = (min <= pole && pole <= max);
            if (condition)
            { // within range: add scalar to scList if not already in list
               // A pole already in scList with an exactly equal value is not added again, but the
               // method still returns true.
               if (null != scList && null == scList.Find (x => pole == x.d_value)) scList.Add (new MCScalar (pole));
            }  // if condition
         }  // if valid
         return condition;
      }  // getPolesInBetween 

      // +++ virtuals, overrides
      public override MCIntPoleType getIntPoleType ()
      {
         return MCIntPoleType.SINGLE_POLE;
      }  // getIntPoleType
   }  // class MCIntPoleSingle : MCIntPole

}        // namespace SelvaVel
