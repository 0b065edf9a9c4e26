using System;
using System.Collections.Generic;
using System.Linq;

namespace MVDgl { 
public class MVDglNGew : MVDglGew { 
private enum MVDglNGewDefFid {
   FID_MCDGLFCT_F      = 2,
   FID_YFCT            = 3,
   FID_Y0              = 9,
   FID_END           = 999
} 
/********************************** attributes of this class *****************************************/
public SelvaVel.MCFct mcDglFct_F; // MCDglFct, rhs of the DGL nth order
public SelvaVel.MCFct mcYFct;     // 1st y "function"== result of the DGL being solved
public SelvaVel.MCScalar[] y0;    // Startvalues of the solution of the DGL
/**************************** constructors of this class *********************************************/
public const int Const_MinOrder =  1;
public const int Const_MaxOrder = 10;
public const int Const_OrderUndefined = -1;

public MVDglNGew () : this (string.Empty) {}
/// <summary>
/// The order starts as undefined and y0 as null. The order is set later through the two-argument
/// constructor or resizeOrder.
/// </summary>
public MVDglNGew (string n) : base (n) { // fill in default vaules
  this.nth_order = Const_OrderUndefined;
  this.mcDglFct_F = new SelvaVel.MCFct ();
  this.mcYFct     = new SelvaVel.MCFct ();
  this.variable   = "x";// default variable
  this.xmin       = -1.0; this.xmax = 10.0; this.h = 0.1; this.x0 = 0.0;
  this.y0 = null;
}
public MVDglNGew (string n /* name of this MVDgl */, int nth /* order of this DGL */) : this (n) {
  this.nth_order = nth;
  // One start value for each of y, y', ..., y^(n-1), all initialised to 0.0.
  this.y0 = new SelvaVel.MCScalar[nth];
  for (int i = 0; i < nth; i++) {
    this.y0[i] = new SelvaVel.MCScalar ("NoName", 0.0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE);
  }
  return;
}
public MVDglNGew (MVDglNGew pOrgDglN, MVDglMethod.MVMethodType t) : base ((MVDglGew)pOrgDglN, t) { // Constructor for Symbolic Methods from an existing MVDglNGew
  // Deep copies, so a symbolic-method variant does not share objects with the original definition.
  this.mcDglFct_F = pOrgDglN.mcDglFct_F==null ? null : pOrgDglN.mcDglFct_F.getCopy ();
  this.mcYFct     = pOrgDglN.mcYFct==null     ? null : pOrgDglN.mcYFct.getCopy ();
  if (pOrgDglN.y0 != null) {
    this.y0 = new SelvaVel.MCScalar [pOrgDglN.y0.Length];
    for (int i = 0; i < pOrgDglN.y0.Length; i++) { this.y0[i] = (pOrgDglN.y0[i] == null) ? null : pOrgDglN.y0[i].getCopy (); }
  } else { this.y0 = null; }
  return;
}
/// <summary>
/// This constructor runs the base default constructor and then takes every field from cp through
/// copyTo.
/// </summary>
public MVDglNGew (MVDglNGew cp /* original for copy operation */) { cp.copyTo (this); return; }

/****************************************** methods of this class ****************************************/
public override MVSinglePlot getCopy () { MVDglNGew pCopy = new MVDglNGew (); this.copyTo (pCopy); return pCopy; }
public void copyTo (MVDglNGew cp) {
  // first members of superclass
  base.copyTo (cp); // complete copy of superclass, must be process before specific members of this class
  // then members of this class
  cp.mcDglFct_F = ((this.mcDglFct_F == null) ? null : this.mcDglFct_F.getCopy ()); 
  cp.mcYFct     = ((this.mcYFct     == null) ? null : this.mcYFct.getCopy ());
  if (this.y0 != null) {
    cp.y0 = new SelvaVel.MCScalar [this.y0.Length];
    for (int i = 0; i < this.y0.Length; i++) { cp.y0[i] = this.y0[i] == null ? null : this.y0[i].getCopy (); }
  } else { cp.y0 = null; }
  return;
}
/// <summary>
/// Existing start values are kept by reference up to the new length. Extra slots get a 0.0 value,
/// and shrinking drops the highest derivatives.
/// </summary>
public void resizeOrder (int nth) {
  this.nth_order = nth;
  SelvaVel.MCScalar[] pOld = this.y0;
  this.y0 = new SelvaVel.MCScalar[nth];
  for (int i = 0; i < nth; i++) {
    if (pOld != null && i < pOld.Length) {
      this.y0[i] = pOld[i];
    } else {
      this.y0[i] = new SelvaVel.MCScalar ("NoName", 0.0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE);
    }
  }
}
/// <summary>
/// Index i is the i-th derivative. With the function named "y": 0 gives "y", 2 gives "yd2", 10
/// gives "yd10". Without a function the base name is "y".
/// </summary>
public string getDiff_N_name (int i) {
    if (this.mcYFct == null) {
        if (i == 0) {return "y";}
        else {return ("yd" + i.ToString ("D1"));}
    } else {
        if (i == 0) {return (this.mcYFct.name);}
        else {return (this.mcYFct.name + "d" + i.ToString ("D1"));}
    }
}

// Methods of class MVSinglePlot, which must be overridden by this class
/////////////////////////////////////////////////////////////////////////////////////////////////
public override void writeToFile (System.IO.BinaryWriter binWriter /* BinaryWriter already connected to the data file */) {
  // Field order matters: the superclass data comes first, then the tagged records, then FID_END.
  // readFromFile expects the same sequence.
  base.writeToFile (binWriter); // output of the superclass first
  // then writing of MVDglNGew specific data, first of each iteration its ID 
  binWriter.Write ((int)MVDglNGewDefFid.FID_MCDGLFCT_F);
    // mcDglFct_F and mcYFct are written unconditionally and must not be null here.
    this.mcDglFct_F.writeToFile (binWriter);
  binWriter.Write ((int)MVDglNGewDefFid.FID_YFCT);
    this.mcYFct.writeToFile (binWriter);
  // The start values are optional. Without them no FID_Y0 record is written, and readFromFile
  // leaves y0 null.
  if (this.y0 != null) {
    binWriter.Write ((int)MVDglNGewDefFid.FID_Y0); 
    binWriter.Write ((int)this.y0.Length);
      for (int i = 0; i < this.y0.Length; i++) this.y0[i].writeToFile (binWriter);
  }
  binWriter.Write ((int)MVDglNGewDefFid.FID_END);
}
public override bool readFromFile (System.IO.BinaryReader binReader /* BinaryReader already connected to the data file */) {
    MVDglNGewDefFid defID;
    bool rc = true;
    // y0 is cleared first, so a file without a FID_Y0 record leaves it null rather than keeping
    // old start values.
    this.y0 = null;
    if (!base.readFromFile (binReader)) { return false; } // read data of the superclass
    // The loop ends at FID_END or once a read has failed. Each record's ID is read before its
    // data, so the records can appear in any order.
    while ((defID = (MVDglNGewDefFid)binReader.ReadInt32 ()) != MVDglNGewDefFid.FID_END && rc) {
        switch (defID) {
            case MVDglNGewDefFid.FID_END: break; // Warning! see direct loop exit above
            case MVDglNGewDefFid.FID_MCDGLFCT_F:
                rc = this.mcDglFct_F.readFromFile (binReader);
                break;
            case MVDglNGewDefFid.FID_YFCT:
                rc = this.mcYFct.readFromFile (binReader);
                break;
            case MVDglNGewDefFid.FID_Y0:
                int y0Len = binReader.ReadInt32 ();
                // The array length comes from the file. The loop stops at the first entry that
                // fails to read, leaving the later entries null.
                this.y0 = new SelvaVel.MCScalar[y0Len];
                for (int i = 0; i < y0Len && rc; i++) {
                  this.y0[i] = new SelvaVel.MCScalar ();
                  rc = this.y0[i].readFromFile (binReader);
                }
                break;
            default:
                // An unknown ID stops the read, because the length of its data is not known and
                // the stream cannot be resynchronised.
                return false;
        }
    }
    // evtl kann das Symbolic-Verfahren nicht geladen werden 
    if (this.symbolicSolution != null) {
        MVAddDglFct userFct = this.mvAddFctList.Find (x => x.isSymbolicUserFct ());
        if (userFct != null && userFct.mcFct != null) {
            userFct.name = this.getPlotYNameString ();
            userFct.mcFct.name = this.getPlotYNameString ();
        }
        this.symbolicSolution = null;
        this.mvMethodList.RemoveAll (x => x.isSymbolic ());
    }
    return rc;
}

public override MVSinglePlot.MVSinglePlotType getSinglePlotType () { return MVSinglePlotType.DGLNGEW; }
/// <summary>
/// The names of y and all derivatives up to y^(n) count as plot variables, which is nth_order+1
/// names in total.
/// </summary>
public override bool isVariableInPlot (string k) { // without the MCFct, which can only be 0
  if (base.isVariableInPlot (k)) {return true;} // let the superclass check its variables first
  for (int i = 0; i < this.nth_order+1; i++) { if (string.Compare (getDiff_N_name(i), k) == 0) {return true;}  }
  return false;
}
public override bool isAsConstantInUse (string k) {
  // besonderer Sonderfall: k ist Variable im Plot und auch mcDglFct_F - in diesem Fall wird die Variable nicht aufgefuehrt
  if (this.isVariableInPlot (k)) {return false;} // Test auf Konstantennutzung ist noetig in isInUse - hier aber nicht 
  if (base.isAsConstantInUse (k)) {return true;} // als Konstante innerhalb der Funktion aufgefuehrt??? z.B. eine Anfangsbedingung
  if (MVExpression.containsSymbol (k, this.mcDglFct_F)) { return true; } 
  if (MVExpression.containsSymbol (k, this.mcYFct    )) { return true; }
  return false;
} 
public override int exchangeSymbolFromTo (string oldSymbol, string newSymbol) {
  int nrOfChanges = 0;
  nrOfChanges += base.exchangeSymbolFromTo (oldSymbol, newSymbol);
  if (this.mcDglFct_F != null) { nrOfChanges += this.mcDglFct_F.exchangeSymbolFromTo (oldSymbol, newSymbol); }
  if (this.mcYFct     != null) { nrOfChanges += this.mcYFct.exchangeSymbolFromTo     (oldSymbol, newSymbol); }
  return nrOfChanges;
}
/// <summary>
/// Falls back to "y" when no solution function is set, matching getDiff_N_name.
/// </summary>
public override string getPlotYNameString () {return (this.mcYFct?.name ?? "y");}
// Methods of class MVDglGew, which must implemented by this class
/////////////////////////////////////////////////////////////////////////////////////////////////
public override MVDglGewSelfCheckError isSolutionSelfCheck (
       List<SelvaVel.MCScalar> globalScalarList, double sscX0, double sscTolerance, 
       out double sscMaxErrorDistance) {
    // initialization first
    MVDglGewSelfCheckError rc = MVDglGewSelfCheckError.NO_ERROR;
    // The distance is only ever raised from 0.0, so it stays 0.0 on every early return.
    sscMaxErrorDistance = 0.0;
    // test if solved
    if (this.mvAddFctList == null ||
        this.mvAddFctList.Count (x => x.isFullSolution ()) == 0) { return MVDglGewSelfCheckError.NOT_SOLVED; }
    // Exactly one full solution is required, because the check derives and evaluates a single
    // function.
    if (this.mvAddFctList.Count (x => x.isFullSolution ()) != 1) { return MVDglGewSelfCheckError.NR_OF_FULLSOLUTIONS_ERROR; }
    MVAddDglFct sol = this.mvAddFctList.Find (x => x.isFullSolution ());
    // build temporary scalars list, 1st x at the beginning, then all other defined Scalars without any Diffs
    List<SelvaVel.MCScalar> scs = new List<SelvaVel.MCScalar> (); // list for temporary additional scalars not already in the global scalar list
    // Copies are used so that setting the variable below does not change the global scalars.
    foreach (SelvaVel.MCScalar sc in globalScalarList) { scs.Add (sc.getCopy ()); }
    // the scalars used within the solution replace those of the global list
    foreach (SelvaVel.MCScalar sc in sol.mcScalarList) { scs.RemoveAll (x => string.Compare (x.name, sc.name) == 0); scs.Insert (0, sc); }
    // The variable is set to sscX0. If a scalar of that name already exists, it is overwritten in
    // place so that the solution and the derivatives all see sscX0.
    SelvaVel.MCScalar scX = scs.Find (x => string.Compare (x.name, this.variable) == 0);
    if (scX == null) { 
      scX = new SelvaVel.MCScalar (this.variable, sscX0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE);
      scs.Insert (0, scX); // 1st scalar used later on
    } else { // it already exists in the list, so reset it just in case!
      SelvaVel.MCScalar auxSc = new SelvaVel.MCScalar (this.variable, sscX0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE);
      auxSc.copyTo (scX); // nothing else
    }
    // build a new temporary MCFct diff list solution [0] -> solution [1] -> ... -> solution [nth_order]
    SelvaVel.MCFct[] ydn = new SelvaVel.MCFct[this.nth_order+1];
    ydn[0] = new SelvaVel.MCFct (this.getDiff_N_name (0), sol.mcFct.fctStr);
    SelvaVel.MCExpressionDerivative der = new SelvaVel.MCExpressionDerivative (scs, (List<SelvaVel.MCMat>)null, (List<SelvaVel.MCFct>)null);
    for (int i = 1; i < this.nth_order+1; i++) {
        ydn[i] = new SelvaVel.MCFct (this.getDiff_N_name (i));
        SelvaVel.MCExpressionDerivative.MCDerResult derRc = der.derive (ydn[i-1], this.variable, true, true);
        // A derivative that is not a string expression cannot be checked, so the check stops here.
        if (!derRc.isString ()) { return MVDglGewSelfCheckError.MATRIX_AS_RESULT_ERROR; }
        ydn[i].fctStr = derRc.str;
    }
    // remove scalars named like the diff functions and build the function list
    List<SelvaVel.MCFct> fctList = new List<SelvaVel.MCFct> ();
    for (int i = 0; i < nth_order+1; i++) {
        // Scalars with derivative names are removed, so the evaluator resolves those names as the
        // functions just built.
        scs.RemoveAll (x => string.Compare (x.name, ydn[i].name) == 0);
        fctList.Add (ydn[i]);
    }
    // prepare MCEvaluate
    SelvaVel.MCExpressionEval eval = new SelvaVel.MCExpressionEval (scs, (List<SelvaVel.MCMat>)null, fctList);
    SelvaVel.MCExpressionSimplify simpl = new SelvaVel.MCExpressionSimplify ((SelvaVel.MCExpression)eval);
    SelvaVel.MCExpressionPlausibility plb = new SelvaVel.MCExpressionPlausibility ((SelvaVel.MCExpression)eval, SelvaVel.MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
    // Second-order equations build their rhs string themselves. The cast through object is needed
    // for the compiler to accept the conversion from this class.
    string rhsStr = this.isDgl2Gew () ? ((MVDgl2Gew)(object)this).buildDglFctStr () : this.mcDglFct_F.fctStr; 
    string checkStr;
    // The check expression is y^(n) minus rhs. For an exact solution it evaluates to zero at
    // sscX0.
    SelvaVel.MCExpression.doOperation(out checkStr, 
             SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MINUS, 
             this.getDiff_N_name (this.nth_order),
             rhsStr);
    string simplStr = simpl.simplify (checkStr).simplified_Str;
    string checkStr_prepd = plb.checkPlausibility (simplStr);
    // evaluate the difference, which must be zero for a correct solution
    SelvaVel.MCScalar maxError = eval.eval (checkStr_prepd).mcScalar;
    // Example: a residual of -0.002 with tolerance 0.001 fails, and the reported distance is
    // 0.002.
    if (SelvaVel.MCScalar.abs(maxError) > sscTolerance) { rc = MVDglGewSelfCheckError.FAILED_BY_TOLERANCE_ERROR; }
    if (SelvaVel.MCScalar.abs(maxError) > sscMaxErrorDistance) { sscMaxErrorDistance = SelvaVel.MCScalar.abs(maxError); }
    return rc;
}

public override MVSinglePlotError prepareSinglePlot (MVSinglePlot.MVCalcParams mvCalcParams, out string rc_str) {
  MVSinglePlotError rc = MVSinglePlotError.NO_ERROR; rc_str = string.Empty;
  try { // Calcucate data
    // get the real used coord system for checks
    MVCoordSys cs = mvCalcParams.cs;
    // check LOG-Scale problems
    double xStart = Math.Min (x0, xmin); // xStart is also the left limit for the plot, because votes the smaller value of x0 and xmin
    if (cs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && xStart <= 0.0) {
        rc_str = "Das Koordinatensystem ist mit logarithmischer x-Skala definiert, der Startwert [" + xStart.ToString ()+ "] ist aber kleiner oder gleich Null!";
        return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
    }
    // check number of steps against the maximum - Grund: es kann auch mit grossen Schrittweiten aber hoher Zahl Berechnungsschritten gerechnet werden, die unendlich lange laufen
    if (this.steps > MVSinglePlot.Const_MaxSteps) { 
        rc_str = "Es sind [" + this.steps.ToString () + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" +
            MVSinglePlot.Const_MaxSteps.ToString () + "] Schritten!";
        return MVSinglePlotError.TOO_MANY_STEPS_ERROR;
    }
    // string preprocessing -> make the functions processible by the expression evaluater
    this.mcDglFct_F.fctStr = SelvaVel.MCExpression.prepareForProcessing (this.mcDglFct_F.fctStr);
    this.mcYFct.fctStr     = SelvaVel.MCExpression.prepareForProcessing (this.mcYFct.fctStr);
    // Methodenspezifische Aufrufe der Kalkulation
    switch (this.mvMethodType) {
        case MVDglMethod.MVMethodType.UNDEFINED:
        case MVDglMethod.MVMethodType.BASE_DEFINITION:
          rc_str = "Nicht bearbeitbares Verfahren zur Datenberechnung ausgewählt: [" + this.mvMethodType.ToString () + "]";
          rc = MVSinglePlotError.UNTREATABLE_METHOD;
          break;
        case MVDglMethod.MVMethodType.SYMBOLIC:
          rc = this.prepareSinglePlot_SymbolicMethod (mvCalcParams, out rc_str);
          break;
        case MVDglMethod.MVMethodType.EULER:
        case MVDglMethod.MVMethodType.EULER_IMPROVED:
        case MVDglMethod.MVMethodType.HEUN:
        case MVDglMethod.MVMethodType.RUNGE_KUTTA:
          // All single-step methods share one routine, which switches on the method type again.
          rc = this.prepareSinglePlot_StepByStepMethod (mvCalcParams, out rc_str);
          break;
        case MVDglMethod.MVMethodType.MIDPOINT:
        case MVDglMethod.MVMethodType.MILNE_SIMPSON:
        case MVDglMethod.MVMethodType.ADAMS_BASHFORTH:
          // The multistep methods first produce start points with the method chosen in the
          // options.
          rc = this.prepareSinglePlot_MultistepMethod (mvCalcParams, out rc_str);
          break;
        default:
          rc_str = "Unbekanntes Verfahren zur Datenberechnung ausgewählt: [" + this.mvMethodType.ToString () + "]";
          rc = MVSinglePlotError.UNKNOWN_METHOD;
          break;
      }
  } catch (Exception ex) {
        rc_str = "Exception: " + ex.Message;
        // A cancellation is reported as CANCELLED_BY_USER, not as a general exception.
        rc = SelvaVel.MCTask.isOperationCanceledException(ex) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
  }
  return rc;
}
// methods of this class only
public override int getAddFctArrayOffset () {return 2;} // bei DGLn/DGL2 kommen zur berechnete Funktion y(t)==dataPt[][1] und den benoetigten t[][0] die nth_order - Ableitungen dazu
// Methode, die nur fuer DGLNGEW relevant ist -> die Single-Step-Verfahren: Euler, Euler-verbessert, Heun, Runge-Kutta
public MVSinglePlotError prepareSinglePlot_StepByStepMethod (MVSinglePlot.MVCalcParams mvCalcParams, out string rc_str) {
  MVSinglePlotError rc = MVSinglePlotError.NO_ERROR; rc_str = string.Empty;
  MVAddDglFct refFct = null;
  try {
    // Calcucate data
    // compute xmin-bdd part and x0bdd-part separately: from x0 down to xmin and from x0 up to xmax
    double xmin = Math.Min (this.x0, this.xmin); // xmin is also the left plot border
    double xmax = Math.Max (this.x0, this.xmax); // which is normally = this.xmax except when this.x0>this.xmax
    // The 1e-15 keeps floating-point noise from losing a point. With x0 = 0.3, xmin = 0 and h =
    // 0.1, the quotient is 2.9999999999999996; without the nudge Floor gives 2, with it Floor
    // gives 3. modxmin is also the row of dataPt that holds x0.
    int modxmin = (int) Math.Floor ((this.x0-xmin)/this.h + 1e-15); // how many points of the result are in the range xmin - x0
    // Same rounding guard for the upper part. With x0 = 0, xmax = 10 and h = 0.1 this gives 100
    // steps above x0. The rows used run from 0 to modxmin + modxbdd, so that sum must not exceed
    // steps or the indexing below runs past dataPt.
    int modxbdd = (int) Math.Floor ((xmax-this.x0)/this.h + 1e-15); // how many points of the result are in the range x0   - xmax
    // build list of Scalars -> copy from global, then direct object "t[0]" - if not found -> create one and put it at the beginning
    List<SelvaVel.MCScalar> tempScList = new List<SelvaVel.MCScalar> ();
    foreach (SelvaVel.MCScalar sc in mvCalcParams.mcScalarList) { tempScList.Add (sc.getCopy ()); }
    SelvaVel.MCScalar tScalar = tempScList.Find (x => string.Compare (x.name, this.variable) == 0);
    if (tScalar == null) { 
      tScalar = new SelvaVel.MCScalar (this.variable, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE, SelvaVel.MCScalar.MCScalarValueType.REAL); 
      tempScList.Insert (0, tScalar); 
    } // gefixt in V3.1a, falls im Brutto-Scalarenpool schon eine nicht-reale t-Variable gefunden wird- dann gnadenlos rausschmeissen! 
    // A non-real scalar with the variable's name is replaced in place by a real 0.0, so the
    // evaluator can assign numbers to it.
    if (!tScalar.isReal ()) { new SelvaVel.MCScalar(this.variable, 0.0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE).copyTo(tScalar); }
    // build list of Scalars used within the difference expression. Because it is a nth order DGL we need to add all y,y' and y'' in addition
    // if not found -> create one. The solution Scalar MUST be consructed separately because the important component is the InitalValue, taken from yScalar
    SelvaVel.MCScalar[] ynScalar = new SelvaVel.MCScalar [this.nth_order+1];
    for (int i = 0; i < this.nth_order+1; i++) { // i==0 -> y || i==1 -> yd || i==2 -> ydd, etc.
      string scName = this.getDiff_N_name (i);
      // A global scalar with a derivative's name is reused, so the rhs sees the values set during
      // the steps.
      ynScalar [i] = tempScList.Find (x => string.Compare (x.name, scName) == 0);
      if (ynScalar[i] == null) { 
        ynScalar[i] = new SelvaVel.MCScalar (scName, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE, SelvaVel.MCScalar.MCScalarValueType.REAL); 
        // New derivative scalars are appended, so the user scalars keep the order they have in the
        // equation's source.
        tempScList.Add (ynScalar[i]); // 30.11.2017 originally chosen to be inserted as 1st Scalar, this has been changed to add them at the end, as all user scalars already used for that dgl source have been added in the sequence used within that dgl
      }
      // The same real-value rule applies to the derivative scalars.
      if (!ynScalar[i].isReal ()) { new SelvaVel.MCScalar(scName, 0.0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE).copyTo(ynScalar[i]); }
    }
    // build list of Matrixes
    List<SelvaVel.MCMat> tempMatList = null;
    if (mvCalcParams.mcMatList != null) { tempMatList = new List<SelvaVel.MCMat> (mvCalcParams.mcMatList); }
    // build list of Functions
    List<SelvaVel.MCFct> tempFctList = null;
    if (mvCalcParams.mcFctList != null) { tempFctList = new List<SelvaVel.MCFct> (mvCalcParams.mcFctList); }
    // prepare the mat- and scalar-lists for the next eval which evaluates the solution function itself with plotting enabled
    rc = this.prepareMatAndFctListsForPlotting (tempScList, tempMatList, tempFctList);
    if (rc != MVSinglePlotError.NO_ERROR) { return rc; }
    SelvaVel.MCExpressionEval mcEval = new SelvaVel.MCExpressionEval (tempScList, tempMatList, tempFctList);
    // for use with additional defined functions the problem is that also arbitrary expressions are possible (and used) as rhs functions and argument functions.
    // for this reason we need to call buildMCExpression for these functions - which is possible now as all Variables are in the global list
    foreach (MVAddDglFct afRef in this.mvAddFctList) { afRef.buildMCExpression (tempScList, tempMatList, tempFctList, this); }
    // prepare the solution list
    int afOffset = this.getAddFctArrayOffset ();
    // Row layout: column 0 is x, column 1 is y, and each additional function gets its own column
    // from getAddFctArrayOffset() on. Row modxmin is x0. Rows below it are filled walking down
    // towards xmin, rows above it walking up towards xmax.
    this.dataPt = new double [steps+1, 2+this.mvAddFctList.Count];
    // ynn[0..nth_order-1] holds y, y', ..., y^(n-1). ynn[nth_order] holds the rhs value, which is
    // y^(n). Each step advances the system y^(j) by h times y^(j+1), so one nth-order equation
    // becomes nth_order first-order ones.
    double[] ynn = new double[this.nth_order+1];
    // The rhs evaluation at x0 reads the variable through tScalar, so it must hold x0 before the
    // first eval.
    tScalar.d_value = this.x0; // the calculation starts at x0
    // Only the x0 row is set here. Every other row starts as NaN and is filled by the walks below.
    this.dataPt[modxmin,0] = this.x0; // set the first desired value - these cannot be calculated automatically
    this.dataPt[modxmin,1] = this.y0[0].d_value; // standard single-step method definition is that y(x0) is this start value!
    SelvaVel.MCSymTab rc_symTable;
    // The evaluator reads the state through ynScalar, while the numeric updates use ynn. Both must
    // carry the start values before the rhs is evaluated.
    for (int j=0; j < nth_order; j++) {
      ynScalar[j].d_value = y0[j].d_value; ynn[j] = y0[j].d_value;
    }
    rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
    // A rhs that does not yield a real scalar leaves NaN here. That NaN travels into the first
    // step's derivative and marks the points as not plottable instead of throwing.
    ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
    double yt, tx, ty, ntx;
    // there are also additional Functions possible
    // compute them before calculating the method to erase unwanted values by user specific formulations, example y==y
    // note that the calculating formulas for each method use y which always has a valid start value. If the Add.Fct. are called later they could destroy the y values if NaN-values are involved in the functions
    // therefore this "pre"-calc is needed.
    if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin, afOffset, ref refFct); }
    // Each method walks twice: first from x0 down to xmin, writing rows modxmin-1 down to 0, then
    // from x0 up to xmax, writing rows modxmin+1 upward. The state is reset to y0 between the two
    // walks.
    switch (this.mvMethodType) {
        case MVDglMethod.MVMethodType.EULER:
            SelvaVel.MCSymTab rcEuler;
            // Explicit Euler with step -h. Example for y'' = f and h = 0.1: y_new = y - 0.1*y' and
            // y'_new = y' - 0.1*f, with f taken at the old point.
            for (int i = 0; i < modxmin; i++) { // all points from x0 down to xmin
              tx = this.dataPt[modxmin-i,0];
              yt = this.dataPt[modxmin-i,1];
              ty = ynn[1]; // == yd -> first derivation !!!
              // The target row is set to NaN first. If this step is skipped or fails, the row
              // stays NaN. Because the next iteration reads its tx and yt from this row, every
              // later point in this direction is then skipped too, which leaves a gap in the plot.
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // y_(n+1) = y_(n) - h * (dy/dt) -> for each derivation up to the n-th order
                  for (int j=0; j < nth_order; j++) { ynn[j] = ynn[j] - h * ynn[j+1]; ynScalar [j].d_value = ynn[j]; }
                  // x is computed from the step count rather than by adding h repeatedly, so
                  // rounding error does not accumulate along the walk.
                  this.dataPt[modxmin-(i+1), 0] = ntx = this.x0-(i+1)*h;
                  this.dataPt[modxmin-(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                  // The rhs is re-evaluated at the new point to supply y^(n) for the next step.
                  // tScalar must be updated first, because the rhs may depend on the variable.
                  tScalar.d_value = ntx; rcEuler = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler.isRealScalar ()) { ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler.mcScalar.d_value; 
                    // note that for Euler, Heun etc. ALL functions must be calculated each time an ynn[nth_order] has been calculated because the dataPt for ALL functions hold the same x value!
                    if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                  }
              }
            }
            //now the points after the x0 - value
            // again the ynn values can be destroyed even if the y-values can be used: y^(n-1)
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynn[j] = y0[j].d_value; }
            // the rhs value at x0 is taken from the evaluation at the beginning
            ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            // Mirror of the downward walk with +h, writing rows above modxmin.
            for (int i=0; i < modxbdd; i++) { // all points from x0 to xmax
              tx = this.dataPt[modxmin+i,0];
              yt = this.dataPt[modxmin+i,1];
              ty = ynn[1]; // == yd -> first derivation !!!
              this.dataPt[modxmin+(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // y_(n+1) = y_(n) + h * (dy/dt) -> for each derivation up to the n-th order
                  for (int j=0; j < nth_order; j++) { ynn[j] = ynn[j] + h * ynn[j+1]; ynScalar[j].d_value = ynn[j]; }
                  this.dataPt[modxmin+(i+1), 0] = ntx = this.x0+(i+1)*h;
                  this.dataPt[modxmin+(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                  tScalar.d_value = ntx; rcEuler = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler.isRealScalar ()) { ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler.mcScalar.d_value;
                    // for comments see above
                    if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                  }
              }
            }
            break;
        case MVDglMethod.MVMethodType.EULER_IMPROVED:
            // Euler-improved: y_(n+1) = y_(n) - h/2 (dy/dt)_(n) - h/2 (dy (y_(n) - h (dy/dt)_(n)) / dt)
            SelvaVel.MCSymTab rcEuler_V, rcEuler_DIV;
            double tm, ym, tf;
            // ynd holds the derivatives at the current point, that is ynn[1..nth_order]. yndm
            // holds the derivatives at the Euler-predicted point. yndmp holds their mean, which is
            // the slope used for the final step.
            double[] ynd = new double [this.nth_order]; // first derivation of y
            double[] yndm = new double [this.nth_order];// derivations at the predicted point
            double[] yndmp = new double [this.nth_order]; // final aggregated values before assingment
            for (int i = 0; i < modxmin; i++) { // i == ITERATION INDEX, at the end y[i] contains the final value!!!
              tm  = this.dataPt[modxmin-i,0];
              ym  = this.dataPt[modxmin-i,1];
              // This copy is needed because ynn is overwritten at the end of the step, while the
              // predictor and the average both need the old derivatives.
              for (int j = 0; j < this.nth_order; j++) { ynd[j] = ynn[j+1]; } // ynd [0] == ynn [1] because the initital y value is neither used, nor changed
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tm) && !Double.IsNaN (ym) && !Double.IsNaN (ynd [0])) { // check every element to be plottable
                  // make dy (y_(n) - h (dy/dt)_(n)) / dt
                  tScalar.d_value = tm - h;
                  for (int j = 0; j < this.nth_order; j++) { // ynd == (dy/dt)_(n); ynd[0] == ynn[1] == yd == (dy/dt)_(n) -> corresponds to j+1
                    ynScalar [j].d_value = ynn[j] - h * ynd[j];
                  }
                  // For all but the highest component, the derivative at the predicted point is
                  // just the next predicted component. Only the top one needs an rhs evaluation,
                  // which follows.
                  for (int j = 0; j < this.nth_order - 1; j++) {
                    yndm[j] = ynn[j+1] - h * ynd[j+1];
                  }
                  rcEuler_DIV = mcEval.eval (this.mcDglFct_F.fctStr);   
                  if (rcEuler_DIV.isRealScalar ()) {
                    yndm[this.nth_order-1] = rcEuler_DIV.mcScalar.d_value;
                    // divide by 2 for final calc
                    for (int j = 0; j < this.nth_order; j++) { yndmp[j] = (ynd[j] + yndm[j])/2.0; }
                    // second Finalize the y-Result
                    for (int j=0; j < this.nth_order; j++) { ynn[j] = ynScalar [j].d_value = ynn[j] - h * yndmp[j]; } // hier wird ynn final fuer diesen Schritt gesetzt
                    this.dataPt[modxmin-(i+1), 0] = tf = this.x0-(i+1)*h;
                    this.dataPt[modxmin-(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                    // for additional fcts set the time BEFORE evaluation of the Symbol Table via the time scalar
                    tScalar.d_value = tf;
                    // This evaluation supplies y^(n) at the accepted point, and with it the first
                    // derivative of the highest component for the next step.
                    rcEuler_V = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcEuler_V.isRealScalar ()) { ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler_V.mcScalar.d_value; 
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                    }
                  }
              }
            }
            // and again from x0 to xmax
            // reset Y-Values
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynn[j] = y0[j].d_value; }
            // the rhs value at x0 is taken from the evaluation at the beginning
            ynn[this.nth_order] = ynScalar [this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            for (int i = 0; i < modxbdd; i++) { // i == ITERATION INDEX, at the end y[i] contains the final value!!!
              tm  = this.dataPt[modxmin+i,0];
              ym  = this.dataPt[modxmin+i, 1];
              for (int j = 0; j < nth_order; j++) { ynd[j] = ynn[j+1]; }
              this.dataPt[modxmin+(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tm) && !Double.IsNaN (ym) && !Double.IsNaN (ynd [0])) { // check every element to be plottable
                  // first Compute dY
                  tScalar.d_value = tm + h;
                  for (int j = 0; j < nth_order; j++) {
                    // Same predictor, but stepping forward in x.
                    ynScalar[j].d_value = ynn[j] + h * ynd[j]; } // h instead of (-h)
                  for (int j = 0; j < nth_order - 1; j++) {
                    yndm[j] = ynn[j+1] + h * ynd[j+1]; } // h instead of (-h)
                  rcEuler_DIV = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler_DIV.isRealScalar ()) {
                    yndm [this.nth_order-1] = rcEuler_DIV.mcScalar.d_value;
                    // Same average as on the way down. The sign of h only enters in the update
                    // below.
                    for (int j = 0; j < nth_order; j++) { yndmp[j] = (ynd[j] + yndm[j])/2.0; }
                    // then compute y !
                    for (int j=0; j < nth_order; j++) { ynn[j] = ynScalar [j].d_value = ynn[j] + h * yndmp[j]; } // hier wird ynn final fuer diesen Schritt gesetzt
                    this.dataPt[modxmin+(i+1), 0] = tf = this.x0+(i+1)*h;
                    this.dataPt[modxmin+(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                    tScalar.d_value = tf;
                    rcEuler_V = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcEuler_V.isRealScalar ()) { ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler_V.mcScalar.d_value; 
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                    }
                  }
              }
            }
            break;
        case MVDglMethod.MVMethodType.HEUN:
            // Heun (third order):
            //            k0 at t-h/2 with y_(n) - (h/2) y'_(n)
            //            k1 at t-h   with y_(n) - 2h k0 + h y'_(n)
            //            y_(n+1) = y_(n) - (h/6) * [ y'_(n) + 4 k0 + k1 ]
            SelvaVel.MCSymTab rcHeun_V_1, rcHeun_V_2, rcHeun_V_3;
            double tmpHalf_3;
            // ynd_1 holds the slope at the current point. yndt_1 holds the slope at the half-step
            // point, yndtt_1 the slope at the full-step point, and ynd_1_tt the weighted mean (1,
            // 4, 1)/6.
            double[] ynd_1    = new double [this.nth_order]; // Y-1st-Diff
            double[] yndt_1   = new double [this.nth_order]; // intermediate array for k0
            double[] yndtt_1  = new double [this.nth_order]; // intermediate array for k1
            double[] ynd_1_tt = new double [this.nth_order]; // final aggregated value
            for (int i = 0; i < modxmin; i++) {
              tm  = this.dataPt[modxmin-i,0];
              ym  = this.dataPt[modxmin-i,1];
              for (int j = 0; j < this.nth_order; j++) { ynd_1[j] = ynn[j+1]; } // ynd_1 [0] == ynn [1] because the initital y value is neither used, nor changed
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tm) && !Double.IsNaN (ym) && !Double.IsNaN (ynd_1[0])) { // check every element to be plottable
                  // make k0 ( y_(n) - (h/2) (dy/dt)_(n) )
                  tScalar.d_value = tm - h/2.0;
                  for (int j = 0; j < this.nth_order; j++) {
                    ynScalar [j].d_value = ynn[j] - h*ynd_1[j]/2.0; }
                  for (int j = 0; j < this.nth_order - 1; j++) {
                    // The lower slope components at the stage point come from the stage state
                    // itself. Only the top component needs the rhs.
                    yndt_1[j] = ynn[j+1] - h*ynd_1[j+1]/2.0; }
                  rcHeun_V_1 = mcEval.eval (this.mcDglFct_F.fctStr);                
                  if (rcHeun_V_1.isRealScalar ()) {
                      yndt_1[this.nth_order-1] = rcHeun_V_1.mcScalar.d_value;
                      // And next the k1 (y_(n) - 2h k0 + h y'_(n))
                      tScalar.d_value = tm - h;
                      for (int j = 0; j < this.nth_order; j++) {
                        ynScalar [j].d_value = ynn[j] - 2.0*h*yndt_1[j] + h*ynd_1[j]; }
                      for (int j = 0; j < this.nth_order - 1; j++) {
                        yndtt_1[j] = ynn[j+1] - 2.0*h*yndt_1[j+1] + h*ynd_1[j+1]; }
                      rcHeun_V_2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcHeun_V_2.isRealScalar ()) {
                          yndtt_1[this.nth_order-1] = rcHeun_V_2.mcScalar.d_value;
                          // final calc of YNN
                          for (int j = 0; j < this.nth_order; j++) { ynd_1_tt[j] = (ynd_1[j] + 4.0*yndt_1[j] + yndtt_1[j])/6.0; }
                          for (int j=0; j < this.nth_order; j++) { ynn[j] = ynScalar [j].d_value = ynn[j] - h*ynd_1_tt[j]; }
                          this.dataPt[modxmin-(i+1), 0] = tmpHalf_3 = this.x0-(i+1)*h;
                          this.dataPt[modxmin-(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                          // The variable is reset from the second-stage position to the accepted
                          // point before the rhs evaluation.
                          tScalar.d_value = tmpHalf_3;
                          rcHeun_V_3 = mcEval.eval (this.mcDglFct_F.fctStr);
                          if (rcHeun_V_3.isRealScalar ()) { ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rcHeun_V_3.mcScalar.d_value; 
                            if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                          }
                      }
                  }
              }
            }
            //now the points after the x0 - value
            // reset Y-Values
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynn[j] = y0[j].d_value; }
            ynn[this.nth_order] = ynScalar [this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            for (int i = 0; i < modxbdd; i++) {
              tm  = this.dataPt[modxmin+i,0];
              ym  = this.dataPt[modxmin+i,1];
              for (int j = 0; j < this.nth_order; j++) { ynd_1[j] = ynn[j+1]; }
              this.dataPt[modxmin+(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tm) && !Double.IsNaN (ym) && !Double.IsNaN (ynd_1 [0])) { // check every element to be plottable
                  // first k0 (y_(n) + (h/2) y'_(n))
                  tScalar.d_value = tm + h/2.0;
                  for (int j = 0; j < nth_order; j++) {
                    ynScalar[j].d_value = ynn[j] + h*ynd_1[j]/2.0; } // h istead of (-h)
                  for (int j = 0; j < nth_order - 1; j++) {
                    yndt_1[j] = ynn[j+1] + h*ynd_1[j+1]/2.0; }
                  rcHeun_V_1 = mcEval.eval (this.mcDglFct_F.fctStr);                
                  if (rcHeun_V_1.isRealScalar ()) {
                      yndt_1[nth_order-1] = rcHeun_V_1.mcScalar.d_value;
                      // then k1 (y_(n) + 2h k0 - h y'_(n))
                      tScalar.d_value = tm + h;
                      for (int j = 0; j < nth_order; j++) {
                        ynScalar[j].d_value = ynn[j] + 2.0*h*yndt_1[j] - h*ynd_1[j]; }
                      for (int j = 0; j < nth_order - 1; j++) {
                        yndtt_1[j] = ynn[j+1] + 2.0*h*yndt_1[j+1] - h*ynd_1[j+1]; } // h istead of (-h)
                      rcHeun_V_2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcHeun_V_2.isRealScalar ()) {
                          yndtt_1[nth_order-1] = rcHeun_V_2.mcScalar.d_value;
                          for (int j = 0; j < nth_order; j++) { ynd_1_tt[j] = (ynd_1[j] + 4.0*yndt_1[j] + yndtt_1[j])/6.0; }
                          // and finally compute y
                          for (int j=0; j < nth_order; j++) { ynn[j] = ynScalar [j].d_value = ynn[j] + h*ynd_1_tt[j]; }
                          this.dataPt[modxmin+(i+1), 0] = tmpHalf_3 = this.x0+(i+1)*h;
                          this.dataPt[modxmin+(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                          tScalar.d_value = tmpHalf_3; 
                          rcHeun_V_3 = mcEval.eval (this.mcDglFct_F.fctStr);
                          if (rcHeun_V_3.isRealScalar ()) { ynn[this.nth_order] = ynScalar[this.nth_order].d_value = rcHeun_V_3.mcScalar.d_value; 
                            if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                          }
                      }
                  }
              }
            }
            break;
        case MVDglMethod.MVMethodType.RUNGE_KUTTA:
            // runge kutta expressions (going down from x0)
            // k0 at (t-(h/2.0)) with yn - (h/2) yn'
            // k1 at (t-(h/2.0)) with yn - (h/2) k0
            // k2 at (t-h)       with yn -  h    k1
            // finalize: yn+1 = yn - (h/6)(yn' + 2(k0 + k1) + k2)
            SelvaVel.MCSymTab rcRK_k0, rcRK_k1, rcRK_k2, rcRK_k3;
            // yd is the slope at the current point, y0k1 is k0, y0k2 is k1, y0k3 is k2, and
            // ykfinal is the weighted mean (1, 2, 2, 1)/6.
            double[] yd = new double [this.nth_order];
            double[] y0k1 = new double [this.nth_order]; // k0
            double[] y0k2 = new double [this.nth_order]; // k1
            double[] y0k3 = new double [this.nth_order]; // k2
            double[] ykfinal = new double [this.nth_order];
            for (int i = 0; i < modxmin; i++) {
              tm  = this.dataPt[modxmin-i,0];
              ym  = this.dataPt[modxmin-i,1];
              for (int j = 0; j < this.nth_order; j++) { yd[j] = ynn[j+1]; }
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tm) && !Double.IsNaN (ym) && !Double.IsNaN (yd[0])) { // check every element to be plottable
                  // k0 == yn - (h / 2) * yn'
                  tScalar.d_value = tm - h/2.0;
                  for (int j = 0; j < this.nth_order; j++) {
                    ynScalar[j].d_value = ynn[j] - h*yd[j]/2.0; }
                  for (int j = 0; j < nth_order - 1; j++) {
                    y0k1[j] = ynn[j+1] - h*yd[j+1]/2.0; }
                  rcRK_k0 = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcRK_k0.isRealScalar ()) {
                    y0k1 [this.nth_order-1] = rcRK_k0.mcScalar.d_value;
                    // k1 == yn - (h / 2) * k0
                    tScalar.d_value = tm - h/2.0;
                    for (int j = 0; j < this.nth_order; j++) {
                      // k1 uses the state predicted with k0, not with the start slope.
                      ynScalar[j].d_value = ynn[j] - h*y0k1[j]/2.0; }
                    for (int j = 0; j < this.nth_order - 1; j++) {
                      y0k2[j] = ynn[j+1] - h*y0k1[j+1]/2.0; }
                    rcRK_k1 = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcRK_k1.isRealScalar ()) {
                      y0k2[this.nth_order-1] = rcRK_k1.mcScalar.d_value;
                      // k2 == yn -  h * k1
                      tScalar.d_value = tm - h;
                      for (int j = 0; j < this.nth_order; j++) {
                        // k2 uses a full step with k1.
                        ynScalar[j].d_value = ynn[j] - h*y0k2[j]; }
                      for (int j = 0; j < this.nth_order - 1; j++) {
                        y0k3[j] = ynn[j+1] - h*y0k2[j+1]; }
                      rcRK_k2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcRK_k2.isRealScalar ()) {
                        y0k3[nth_order-1] = rcRK_k2.mcScalar.d_value;
                        for (int j = 0; j < this.nth_order; j++) {
                          // Example: slopes 1, 1.1, 1.1 and 1.2 give (1 + 2.2 + 2.2 + 1.2)/6 =
                          // 1.1.
                          ykfinal[j] = (yd[j] + 2.0*y0k1[j] + 2.0*y0k2[j] + y0k3[j])/6.0; }
                        // and finally compute y
                        for (int j=0; j < this.nth_order; j++) { ynn[j] = ynScalar [j].d_value = ynn[j]-h*ykfinal[j]; }
                        this.dataPt[modxmin-(i+1) ,0] = ntx = this.x0-(i+1)*h;
                        this.dataPt[modxmin-(i+1), 1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                        // The variable is moved from the last stage point to the accepted point
                        // before the rhs is evaluated for the next step.
                        tScalar.d_value = ntx;
                        rcRK_k3 = mcEval.eval (this.mcDglFct_F.fctStr);
                        if (rcRK_k3.isRealScalar ()) { ynn[this.nth_order] = ynScalar [this.nth_order].d_value = rcRK_k3.mcScalar.d_value;
                          if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                        }
                      }
                    }
                  }
              }
            }
            // and now for x0 to xmax
            // reset Y-Values
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynn[j] = y0[j].d_value; }
            ynn[this.nth_order] = ynScalar [this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            for (int i = 0; i < modxbdd; i++) {
              tm  = this.dataPt[modxmin+i,0];
              ym  = this.dataPt[modxmin+i,1];
              for (int j = 0; j < this.nth_order; j++) { yd[j] = ynn[j+1]; }
              this.dataPt[modxmin+(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tm) && !Double.IsNaN (ym) && !Double.IsNaN (yd[0])) { // check every element to be plottable
                  // k0 == yn + (h / 2) * yn'
                  tScalar.d_value = tm + h/2.0;
                  for (int j = 0; j < nth_order; j++) {
                    ynScalar[j].d_value = ynn[j] + h*yd[j]/2.0; }
                  for (int j = 0; j < nth_order - 1; j++) {
                    y0k1[j] = ynn[j+1] + h*yd[j+1]/2.0; }
                  rcRK_k0 = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcRK_k0.isRealScalar()) {
                    y0k1 [nth_order-1] = rcRK_k0.mcScalar.d_value;
                    // k1 == yn + (h / 2) * k0
                    tScalar.d_value = tm + h/2.0;
                    for (int j = 0; j < nth_order; j++) {
                      ynScalar[j].d_value = ynn[j] + h*y0k1[j]/2.0; }
                    for (int j = 0; j < nth_order - 1; j++) {
                      y0k2[j] = ynn[j+1] + h*y0k1[j+1]/2.0; }
                    rcRK_k1 = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcRK_k1.isRealScalar ()) {
                      y0k2[nth_order-1] = rcRK_k1.mcScalar.d_value;
                      // k2 == yn +  h * k1
                      tScalar.d_value = tm + h;
                      for (int j = 0; j < nth_order; j++) {
                        ynScalar[j].d_value = ynn[j] + h*y0k2[j]; }
                      for (int j = 0; j < nth_order - 1; j++) {
                        y0k3[j] = ynn[j+1] + h*y0k2[j+1]; }
                      rcRK_k2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcRK_k2.isRealScalar ()) {
                        y0k3[nth_order-1] = rcRK_k2.mcScalar.d_value;
                        for (int j = 0; j < nth_order; j++) {
                          ykfinal[j] = (yd[j] + 2.0*y0k1[j] + 2.0*y0k2[j] + y0k3[j])/6.0; }
                        // and FINALLY compute y
                        for (int j=0; j < nth_order; j++) { ynn[j] = ynScalar [j].d_value = ynn[j]+h*ykfinal[j]; }
                        this.dataPt[modxmin+(i+1),0] = ntx = this.x0+(i+1)*h;
                        this.dataPt[modxmin+(i+1),1] = ynn[0]; // refresh previous value results, which show where the formula is not plottable
                        tScalar.d_value = ntx;
                        rcRK_k3 = mcEval.eval (this.mcDglFct_F.fctStr);
                        if (rcRK_k3.isRealScalar ()) { ynn[this.nth_order] = ynScalar [this.nth_order].d_value = rcRK_k3.mcScalar.d_value;
                          if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                        }
                      }
                    }
                  }
              }
            }
            break;
        default:
            rc_str = "Aufruf der Einschritt-Berechnungsroutine mit unbekanntem Verfahren [" + this.mvMethodType.ToString () + "]!";
            return MVSinglePlotError.UNKNOWN_METHOD;
      }
  } catch (Exception ex) {
    // refFct is passed by ref to calcNumericAddFcts, so after an exception it names the additional
    // function being computed, if any, and the message points at it.
    if (refFct != null) { rc_str = "Exception in Zusatzfunktion [" + refFct.name + "]: " + ex.Message; } else { rc_str = "Exception: " + ex.Message; }
    // A cancellation is reported as such rather than as a general error.
    rc = SelvaVel.MCTask.isOperationCanceledException(ex) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
    return rc;
  }
  // all ok when reaching this line, because calculation to the end
  this.hasDrawableData = true;
  return rc;
} // prepareSinglePlot_StepByStepMethod

// Methode, die nur fuer DGLNGEW relevant ist -> die Multiple-Step-Verfahren: Midpoint, Milne-Simpson, Adams-Bashforth
public MVSinglePlotError prepareSinglePlot_MultistepMethod (MVSinglePlot.MVCalcParams mvCalcParams, out string rc_str) {
  MVSinglePlotError rc = MVSinglePlotError.NO_ERROR; rc_str = string.Empty;
  MVAddDglFct refFct = null;
    try {
    // Calcucate data
    double xmin = Math.Min (this.x0, this.xmin); // xmin is also the left plot border
    double xmax = Math.Max (this.x0, this.xmax); // which is normally = this.xmax except when this.x0>this.xmax
    int modxmin = (int) Math.Floor ((this.x0-xmin)/this.h + 1e-15); // how many points of the result are in the range xmin - x0
    int modxbdd = (int) Math.Floor ((xmax-this.x0)/this.h + 1e-15); // how many points of the result are in the range x0   - xmax
    // m is the number of stored points the multistep formula needs. m-1 of them, besides x0, are
    // produced by the start method: below x0 first, as far as modxmin allows, then above. Example:
    // m = 4 and modxmin = 1 give modxmin_m = 1 and modxbdd_m = min(2, modxbdd).
    int m = this.orderOfMethod (this.mvMethodType), modxmin_m = Math.Min (m-1, modxmin), modxbdd_m = Math.Min (m-1-modxmin_m, modxbdd); // m-1 start points are calculated by the initialization method, as far as available below and above x0
    // build list of Scalars -> copy from global, then direct object "t[0]" - if not found -> create one and put it at the beginning
    List<SelvaVel.MCScalar> tempScList = new List<SelvaVel.MCScalar> ();
    foreach (SelvaVel.MCScalar sc in mvCalcParams.mcScalarList) { tempScList.Add (sc.getCopy (/* with value */)); }
    SelvaVel.MCScalar tScalar = tempScList.Find (x => string.Compare (x.name, this.variable) == 0);
    if (tScalar == null) { 
      tScalar = new SelvaVel.MCScalar (this.variable, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE, SelvaVel.MCScalar.MCScalarValueType.REAL); 
      tempScList.Insert (0, tScalar);
    } // gefixt in V3.1a, falls im Brutto-Scalarenpool schon eine nicht-reale t-Variable gefunden wird- dann gnadenlos rausschmeissen!
    // A non-real scalar with the variable's name is replaced in place by a real 0.0, as in the
    // single-step routine.
    if (!tScalar.isReal ()) { new SelvaVel.MCScalar(this.variable, 0.0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE).copyTo(tScalar); }
    // build list of Scalars used within the difference expression.
    SelvaVel.MCScalar[] ynScalar = new SelvaVel.MCScalar [this.nth_order+1];
    for (int i = 0; i < this.nth_order+1; i++) { // i==0 -> y || i==1 -> yd || i==2 -> ydd, etc.
      string scName = this.getDiff_N_name (i);
      ynScalar [i] = tempScList.Find (x => string.Compare (x.name, scName) == 0);
      if (ynScalar[i] == null) { ynScalar[i] = new SelvaVel.MCScalar (scName, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE, SelvaVel.MCScalar.MCScalarValueType.REAL); tempScList.Add (ynScalar[i]); }
      // FIX V2.1: wenn eine Variable auch genuzt wird, die nicht real ist, dann gibt es Fehler in den Aufrufen
      if (!ynScalar[i].isReal ()) { new SelvaVel.MCScalar(scName, 0.0, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE).copyTo(ynScalar[i]); }
    }
    // build list of Matrixes
    List<SelvaVel.MCMat> tempMatList = null;
    if (mvCalcParams.mcMatList != null) { tempMatList = new List<SelvaVel.MCMat> (mvCalcParams.mcMatList); }
    // build list of Functions
    List<SelvaVel.MCFct> tempFctList = null;
    if (mvCalcParams.mcFctList != null) { tempFctList = new List<SelvaVel.MCFct> (mvCalcParams.mcFctList); }
    // prepare the mat- and scalar-lists for the next eval which evaluates the solution function itself with plotting enabled
    rc = this.prepareMatAndFctListsForPlotting (tempScList, tempMatList, tempFctList);
    if (rc != MVSinglePlotError.NO_ERROR) return rc;
    SelvaVel.MCExpressionEval mcEval = new SelvaVel.MCExpressionEval (tempScList, tempMatList, tempFctList);
    // for use with additional defined functions the problem is that also arbitrary expressions are possible (and used) as rhs functions and argument functions.
    // for this reason we need to call buildMCExpression for these functions - which is possible now as all Variables are in the global list
    foreach (MVAddDglFct afRef in this.mvAddFctList) { afRef.buildMCExpression (tempScList, tempMatList, tempFctList, this); }
    // prepare the solution list
    int afOffset = this.getAddFctArrayOffset ();
    this.dataPt = new double [this.steps+1, 2+this.mvAddFctList.Count];
    double[] ynr  = new double[this.nth_order+1];// temporary numeric result final
    // Ring buffer of m points. Column c holds y..y^(n-1) and the rhs value. After the start phase,
    // column modxmin_m is x0, lower columns are points below x0 and higher columns are points
    // above it, so column order matches x order.
    double[,] ynn  = new double[this.nth_order+1,   m];// ring buffer of the y^(n) values
    // tyn[j, c] is the derivative of component j at column c, that is ynn[j+1, c], kept separately
    // for the multistep formulas.
    double[,] tyn  = new double[this.nth_order,     m];// ring buffer of the derivations y^(n+1)
    // load first parameters
    tScalar.d_value = this.x0;
    this.dataPt[modxmin,0] = this.x0;
    this.dataPt[modxmin,1] = this.y0[0].d_value; // standard single-step method definition is that y(x0) is this start value!
    // The start values go to both the evaluator scalars and ynr before the rhs at x0 is evaluated.
    for (int j=0; j < this.nth_order; j++) { ynScalar[j].d_value = this.y0[j].d_value; ynr[j] = this.y0[j].d_value; }
    SelvaVel.MCSymTab rc_symTable;
    // preparation of ynr[] -> first step is the rhs function evaluation - these values are the same for all methods Midpoint, Milne-Simpson and Adams-Bashforth
    // the further start points are calculated using the initialization method in order to derive enough data to use the main method.
    rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
    // As in the single-step case, a non-real rhs becomes NaN rather than an exception.
    ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
    double yt, tx, ty;
    // compute them before calculating the method to erase unwanted values by user specific formulations
    if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin, afOffset, ref refFct); }
    // x0 is stored in ring column modxmin_m, so there is room for modxmin_m start points below it.
    for (int j = 0; j < nth_order; j++) { tyn[j,modxmin_m] = ynr[j+1]; ynn[j,modxmin_m] = ynr[j]; }
    ynn[nth_order,modxmin_m] = ynr[nth_order];
    MVDglMethod.MVMethodType initializationMethod;
    // The start method comes from the global options, chosen separately for the two equation
    // types. Any other type falls back to the nth-order setting.
    if (this.isDglNGew ()) {
      initializationMethod = MVOptions.getMainOptionElement().mvDglNMultistepStartMethodType;
    } else if (this.isDgl2Gew ()) {
      initializationMethod = MVOptions.getMainOptionElement().mvDgl2MultistepStartMethodType;
    } else { // ultimo ratio "some default value"
      initializationMethod = MVOptions.getMainOptionElement().mvDglNMultistepStartMethodType;
    }
    switch (initializationMethod) {
        case MVDglMethod.MVMethodType.EULER:
            SelvaVel.MCSymTab rcEuler;
            // The start phase runs only modxmin_m steps down, not to xmin. The multistep loop
            // continues from there.
            for (int i = 0; i < modxmin_m; i++) {
              tx = this.dataPt [modxmin-i,0];
              yt = this.dataPt [modxmin-i,1];
              ty = ynr[1]; // == yd -> first derivation !!!
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // y_(n+1) = y_(n) - h * (dy/dt) -> for each derivation up to the n-th order
                  for (int j=0; j < nth_order; j++) { ynr[j] = ynr[j] - h * ynr[j+1]; ynScalar [j].d_value = ynr[j]; }
                  this.dataPt[modxmin-(i+1), 0] = this.x0-(i+1)*h; tScalar.d_value = this.x0-(i+1)*h;
                  this.dataPt[modxmin-(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                  rcEuler = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler.isRealScalar ()) { 
                    ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler.mcScalar.d_value; 
                    // note that for Euler, Heun etc. ALL functions must be calculated each time an ynr[nth_order] has been calculated because the dataPt for ALL functions hold the same x value!
                    if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                    // The accepted point is also stored one ring column lower, keeping column
                    // order equal to x order.
                    for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m-(i+1)]=ynr[j+1]; } 
                    for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m-(i+1)]=ynr[j]; } 
                    ynn[nth_order,modxmin_m-(i+1)]=ynr[nth_order];
                  }
              }
            }
            // now the points after the x0 - value
            // again the ynr values can be destroyed even if the y-values can be used: y^(n-1)
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynr[j] = y0[j].d_value; }
            // the rhs value at x0 is taken from the evaluation at the beginning
            ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            // Only modxbdd_m steps up. Points above x0 fill the ring columns after modxmin_m.
            for (int i = 0; i < modxbdd_m; i++) {
              tx = this.dataPt[modxmin+i,0];
              yt = this.dataPt[modxmin+i,1];
              ty = ynr[1]; // == yd -> first derivation !!!
              this.dataPt[modxmin+(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // y_(n+1) = y_(n) + h * (dy/dt) -> for each derivation up to the n-th order
                  for (int j=0; j < nth_order; j++) { ynr[j] = ynr[j] + h * ynr[j+1]; ynScalar [j].d_value = ynr[j]; }
                  this.dataPt[modxmin+(i+1), 0] = this.x0 + (i+1)*h; tScalar.d_value = this.x0 + (i+1)*h;
                  this.dataPt[modxmin+(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                  rcEuler = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler.isRealScalar ()) { 
                    ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler.mcScalar.d_value;
                    // note that for Euler, Heun etc. ALL functions must be calculated each time an ynr[nth_order] has been calculated because the dataPt for ALL functions hold the same x value!
                    if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                    // The upward start points go into the columns after x0.
                    for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m+(i+1)]=ynr[j+1]; } 
                    for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m+(i+1)]=ynr[j]; } 
                    ynn[nth_order,modxmin_m+(i+1)]=ynr[nth_order];
                  }
              }
            }
            break;
        case MVDglMethod.MVMethodType.EULER_IMPROVED:
            // Euler-improved: y_(n+1) = y_(n) - h/2 (dy/dt)_(n) - h/2 (dy (y_(n) - h (dy/dt)_(n)) / dt)
            SelvaVel.MCSymTab rcEuler_V, rcEuler_DIV;
            double tf;
            double[] ynd = new double [this.nth_order];        // first derivation of y
            double[] yndm = new double [this.nth_order];       // derivations at the predicted point
            double[] yndmp = new double [this.nth_order];      // final aggregated values before assingment
            for (int i = 0; i < modxmin_m; i++) {              // i == ITERATION INDEX, at the end y[i] contains the final value!!!
              tx  = this.dataPt[modxmin-i,0];
              yt  = this.dataPt[modxmin-i,1];
              for (int j = 0; j < nth_order; j++) { ynd[j] = ynr [j+1]; } // ynd [0] == ynr [1] because the initital y value is neither used, nor changed
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ynd [0])) { // check every element to be plottable
                  // make dy (y_(n) - h (dy/dt)_(n)) / dt
                  tScalar.d_value = tx - h;
                  for (int j = 0; j < this.nth_order; j++) { // ynd == (dy/dt)_(n); ynd[0] == ynr[1] == yd == (dy/dt)_(n) -> corresponds to j+1
                    ynScalar [j].d_value = ynr[j] - h * ynd[j]; }
                  for (int j = 0; j < this.nth_order - 1; j++) {
                    yndm[j] = ynr[j+1] - h * ynd[j+1];
                  }
                  rcEuler_DIV = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler_DIV.isRealScalar ()) {
                    yndm[this.nth_order-1] = rcEuler_DIV.mcScalar.d_value;
                    // divide by 2 for final calc
                    for (int j = 0; j < nth_order; j++) { yndmp[j] = (ynd[j] + yndm[j])/2.0; }
                    // second Finalize the y-Result
                    for (int j=0; j < nth_order; j++) { ynr[j] = ynScalar [j].d_value = ynr[j] - h * yndmp[j]; } // hier wird ynr fuer diesen Schritt gesetzt
                    this.dataPt[modxmin-(i+1), 0] = tf = this.x0 - (i+1)*h;
                    this.dataPt[modxmin-(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                    // for additional fcts set the time BEFORE evaluation of the Symbol Table via the time scalar
                    tScalar.d_value = tf;
                    rcEuler_V = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcEuler_V.isRealScalar ()) { 
                      ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler_V.mcScalar.d_value;
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                      // The same ring-buffer storing as in the Euler start branch, done only when
                      // the accepted point evaluated to a real rhs.
                      for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m-(i+1)]=ynr[j+1]; }
                      for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m-(i+1)]=ynr[j]; }
                      ynn[nth_order,modxmin_m-(i+1)]=ynr[nth_order];
                    }
                  }
              }
            }
            // and again from x0 to xmax
            // reset Y-Values
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynr[j] = y0[j].d_value; }
            ynr[this.nth_order] = ynScalar [this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            for (int i = 0; i < modxbdd_m; i++) {                              // i == ITERATION INDEX, at the end y[i] contains the final value!!!
              tx  = this.dataPt[modxmin+i,0];
              yt  = this.dataPt[modxmin+i, 1];
              for (int j = 0; j < nth_order; j++) { ynd[j] = ynr[j+1]; }
              this.dataPt[modxmin+(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ynd [0])) { // check every element to be plottable
                  // first Compute dY
                  tScalar.d_value = tx + h;
                  for (int j = 0; j < nth_order; j++) { 
                    ynScalar[j].d_value = ynr[j] + h * ynd[j]; } // h instead of (-h)
                  for (int j = 0; j < nth_order - 1; j++) {
                    yndm[j] = ynr[j+1] + h * ynd[j+1]; } // h instead of (-h)
                  rcEuler_DIV = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcEuler_DIV.isRealScalar ()) {
                    yndm [this.nth_order-1] = rcEuler_DIV.mcScalar.d_value;
                    for (int j = 0; j < nth_order; j++) { yndmp[j] = (ynd[j] + yndm[j])/2.0; }
                    // then compute y !
                    for (int j=0; j < nth_order; j++) { ynr[j] = ynScalar [j].d_value = ynr[j] + h * yndmp[j]; } // hier wird ynr fuer diesen Schritt gesetzt
                    this.dataPt[modxmin+(i+1), 0] = tf = this.x0 + (i+1)*h;
                    this.dataPt[modxmin+(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                    tScalar.d_value = tf;
                    rcEuler_V = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcEuler_V.isRealScalar ()) { 
                      ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rcEuler_V.mcScalar.d_value; 
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                      for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m+(i+1)]=ynr[j+1]; }
                      for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m+(i+1)]=ynr[j]; }
                      ynn[nth_order,modxmin_m+(i+1)]=ynr[nth_order];
                    }
                  }
              }
            }
            break;
        case MVDglMethod.MVMethodType.HEUN:
            // Heun (third order):
            //            k0 at t-h/2 with y_(n) - (h/2) y'_(n)
            //            k1 at t-h   with y_(n) - 2h k0 + h y'_(n)
            //            y_(n+1) = y_(n) - (h/6) * [ y'_(n) + 4 k0 + k1 ]
            SelvaVel.MCSymTab rcHeun_V_1, rcHeun_V_2, rcHeun_V_3;
            double tmpHalf_3;
            double[] ynd_1    = new double [this.nth_order]; // Y-1st-Diff
            double[] yndt_1   = new double [this.nth_order]; // intermediate array for k0
            double[] yndtt_1  = new double [this.nth_order]; // intermediate array for k1
            double[] ynd_1_tt = new double [this.nth_order]; // final aggregated value
            for (int i = 0; i < modxmin_m; i++) {
              tx  = this.dataPt[modxmin-i,0];
              yt  = this.dataPt[modxmin-i,1];
              for (int j = 0; j < this.nth_order; j++) { ynd_1[j] = ynr[j+1]; } // ynd_1 [0] == ynr [1] because the initital y value is neither used, nor changed
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ynd_1[0])) { // check every element to be plottable
                  // make k0 ( y_(n) - (h/2) (dy/dt)_(n) )
                  tScalar.d_value = tx - h/2.0;
                  for (int j = 0; j < nth_order; j++) {
                    ynScalar [j].d_value = ynr[j] - h*ynd_1[j]/2.0; }
                  for (int j = 0; j < nth_order - 1; j++) {
                    yndt_1[j] = ynr[j+1] - h*ynd_1[j+1]/2.0; }
                  rcHeun_V_1 = mcEval.eval (this.mcDglFct_F.fctStr);                
                  if (rcHeun_V_1.isRealScalar ()) {
                      yndt_1[nth_order-1] = rcHeun_V_1.mcScalar.d_value;
                      // And next the k1 (y_(n) - 2h k0 + h y'_(n))
                      tScalar.d_value = tx - h;
                      for (int j = 0; j < nth_order; j++) {
                        ynScalar [j].d_value = ynr[j] - 2.0*h*yndt_1[j] + h*ynd_1[j]; }
                      for (int j = 0; j < nth_order - 1; j++) {
                        yndtt_1[j] = ynr[j+1] - 2.0*h*yndt_1[j+1] + h*ynd_1[j+1]; }
                      rcHeun_V_2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcHeun_V_2.isRealScalar ()) {
                          yndtt_1[nth_order-1] = rcHeun_V_2.mcScalar.d_value;
                          // final calc of YNR
                          for (int j = 0; j < nth_order; j++) { ynd_1_tt[j] = (ynd_1[j] + 4.0*yndt_1[j] + yndtt_1[j])/6.0; }
                          for (int j=0; j < nth_order; j++) { ynr[j] = ynScalar [j].d_value = ynr[j] - h*ynd_1_tt[j]; }
                          this.dataPt[modxmin-(i+1), 0] = tmpHalf_3 = this.x0-(i+1)*h;
                          this.dataPt[modxmin-(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                          tScalar.d_value = tmpHalf_3;
                          rcHeun_V_3 = mcEval.eval (this.mcDglFct_F.fctStr);
                          if (rcHeun_V_3.isRealScalar ()) { 
                            ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rcHeun_V_3.mcScalar.d_value; 
                            if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                            // Heun start points are stored in the ring buffer the same way.
                            for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m-(i+1)]=ynr[j+1]; }
                            for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m-(i+1)]=ynr[j]; }
                            ynn[nth_order,modxmin_m-(i+1)]=ynr[nth_order];
                          }
                      }
                  }
              }
            }
            // now the points after the x0 - value
            // reset Y-Values
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynr[j] = y0[j].d_value; }
            ynr[this.nth_order] = ynScalar [this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            for (int i = 0; i < modxbdd_m; i++) {
              tx  = this.dataPt[modxmin+i,0];        
              yt  = this.dataPt[modxmin+i,1];
              for (int j = 0; j < this.nth_order; j++) { ynd_1[j] = ynr[j+1]; }
              this.dataPt[modxmin+(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ynd_1 [0])) { // check every element to be plottable
                  // first k0 (y_(n) + (h/2) y'_(n))
                  tScalar.d_value = tx  + h/2.0; // original -h -> plus h
                  for (int j = 0; j < nth_order; j++) {
                    ynScalar[j].d_value = ynr[j] + h*ynd_1[j]/2.0; } // original -h -> plus h
                  for (int j = 0; j < nth_order - 1; j++) {
                    yndt_1[j] = ynr[j+1] + h*ynd_1[j+1]/2.0; }
                  rcHeun_V_1 = mcEval.eval (this.mcDglFct_F.fctStr);                
                  if (rcHeun_V_1.isRealScalar ()) {
                      yndt_1[nth_order-1] = rcHeun_V_1.mcScalar.d_value;
                      // then k1 (y_(n) + 2h k0 - h y'_(n))
                      tScalar.d_value = tx + h;
                      for (int j = 0; j < nth_order; j++) {
                        ynScalar[j].d_value = ynr[j] + 2.0*h*yndt_1[j] - h*ynd_1[j]; }
                      for (int j = 0; j < nth_order - 1; j++) {
                        yndtt_1[j] = ynr[j+1] + 2.0*h*yndt_1[j+1] - h*ynd_1[j+1]; } // original -h -> plus h
                      rcHeun_V_2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcHeun_V_2.isRealScalar ()) {
                          yndtt_1[nth_order-1] = rcHeun_V_2.mcScalar.d_value;
                          for (int j = 0; j < nth_order; j++) { ynd_1_tt[j] = (ynd_1[j] + 4.0*yndt_1[j] + yndtt_1[j])/6.0; }
                          // and finally compute y
                          for (int j=0; j < nth_order; j++) { ynr[j] = ynScalar [j].d_value = ynr[j] + h*ynd_1_tt[j]; }  // original -h -> plus h
                          this.dataPt[modxmin+(i+1), 0] = tmpHalf_3 = this.x0+(i+1)*h;
                          this.dataPt[modxmin+(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                          tScalar.d_value = tmpHalf_3; 
                          rcHeun_V_3 = mcEval.eval (this.mcDglFct_F.fctStr);
                          if (rcHeun_V_3.isRealScalar ()) { 
                            ynr[this.nth_order] = ynScalar[this.nth_order].d_value = rcHeun_V_3.mcScalar.d_value;
                            if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                            for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m+(i+1)]=ynr[j+1]; }
                            for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m+(i+1)]=ynr[j]; }
                            ynn[nth_order,modxmin_m+(i+1)]=ynr[nth_order];
                          }
                      }
                  }
              }
            }
            break;
        case MVDglMethod.MVMethodType.RUNGE_KUTTA:
            // runge kutta expressions (going down from x0)
            // k0 at (t-(h/2.0)) with yn - (h/2) yn'
            // k1 at (t-(h/2.0)) with yn - (h/2) k0
            // k2 at (t-h)       with yn -  h    k1
            // finalize: yn+1 = yn - (h/6)(yn' + 2(k0 + k1) + k2)
            SelvaVel.MCSymTab rcRK_k0, rcRK_k1, rcRK_k2, rcRK_k3;
            double[] yd = new double [this.nth_order];
            double[] y0k1 = new double [this.nth_order]; // k0
            double[] y0k2 = new double [this.nth_order]; // k1
            double[] y0k3 = new double [this.nth_order]; // k2
            double[] ykfinal = new double [this.nth_order];
            for (int i = 0; i < modxmin_m; i++) {
              tx  = this.dataPt[modxmin-i,0];
              yt  = this.dataPt[modxmin-i,1];
              for (int j = 0; j < this.nth_order; j++) { yd[j] = ynr[j+1]; }
              this.dataPt[modxmin-(i+1) ,0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1) ,1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (yd[0])) { // check every element to be plottable
                  // k0 == yn - (h / 2) * yn'
                  tScalar.d_value = tx - h/2.0;
                  for (int j = 0; j < this.nth_order; j++) {
                    ynScalar[j].d_value = ynr[j] - h*yd[j]/2.0; }                
                  for (int j = 0; j < nth_order - 1; j++) {
                    y0k1[j] = ynr[j+1] - h*yd[j+1]/2.0; }
                  rcRK_k0 = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcRK_k0.isRealScalar ()) {
                    y0k1 [this.nth_order-1] = rcRK_k0.mcScalar.d_value;
                    // k1 == yn - (h / 2) * k0
                    tScalar.d_value = tx - h/2.0;
                    for (int j = 0; j < this.nth_order; j++) {
                      ynScalar[j].d_value = ynr[j] - h*y0k1[j]/2.0; }                
                    for (int j = 0; j < this.nth_order - 1; j++) {
                      y0k2[j] = ynr[j+1] - h*y0k1[j+1]/2.0; }
                    rcRK_k1 = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcRK_k1.isRealScalar ()) {
                      y0k2[this.nth_order-1] = rcRK_k1.mcScalar.d_value;
                      // k2 == yn -  h * k1
                      tScalar.d_value = tx - h;
                      for (int j = 0; j < this.nth_order; j++) {
                        ynScalar[j].d_value = ynr[j] - h*y0k2[j]; }                
                      for (int j = 0; j < this.nth_order - 1; j++) {
                        y0k3[j] = ynr[j+1] - h*y0k2[j+1]; }
                      rcRK_k2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcRK_k2.isRealScalar ()) {
                        y0k3[nth_order-1] = rcRK_k2.mcScalar.d_value;
                        for (int j = 0; j < this.nth_order; j++) {
                          ykfinal[j] = (yd[j] + 2.0*y0k1[j] + 2.0*y0k2[j] + y0k3[j])/6.0; }
                        // and finally compute y
                        for (int j=0; j < this.nth_order; j++) { ynr[j] = ynScalar [j].d_value = ynr[j]-h*ykfinal[j]; }
                        this.dataPt[modxmin-(i+1) ,0] = this.x0-(i+1)*h;
                        this.dataPt[modxmin-(i+1), 1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                        tScalar.d_value = this.x0-(i+1)*h;
                        rcRK_k3 = mcEval.eval (this.mcDglFct_F.fctStr);
                        if (rcRK_k3.isRealScalar ()) { 
                          ynr[this.nth_order] = ynScalar [this.nth_order].d_value = rcRK_k3.mcScalar.d_value;
                          if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                          // Runge-Kutta start points are stored in the ring buffer the same way.
                          for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m-(i+1)]=ynr[j+1]; } 
                          for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m-(i+1)]=ynr[j]; } 
                          ynn[nth_order,modxmin_m-(i+1)]=ynr[nth_order];
                        }
                      }
                    }
                  }
              }
            }
            // and now for x0 to xmax
            // reset Y-Values
            for (int j=0; j < nth_order; j++) { ynScalar[j].d_value = y0[j].d_value; ynr[j] = y0[j].d_value; }
            ynr[this.nth_order] = ynScalar [this.nth_order].d_value = rc_symTable.isRealScalar () ? rc_symTable.mcScalar.d_value : Double.NaN;
            for (int i = 0; i < modxbdd_m; i++) {
              tx  = this.dataPt[modxmin+i,0];
              yt  = this.dataPt[modxmin+i,1];
              for (int j = 0; j < this.nth_order; j++) { yd[j] = ynr[j+1]; }
              this.dataPt[modxmin+(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (yd[0])) { // check every element to be plottable
                  // k0 == yn + (h / 2) * yn'
                  tScalar.d_value = tx + h/2.0;
                  for (int j = 0; j < nth_order; j++) {
                    ynScalar[j].d_value = ynr[j] + h*yd[j]/2.0; }
                  for (int j = 0; j < nth_order - 1; j++) {
                    y0k1[j] = ynr[j+1] + h*yd[j+1]/2.0; }
                  rcRK_k0 = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rcRK_k0.isRealScalar ()) {
                    y0k1 [nth_order-1] = rcRK_k0.mcScalar.d_value;
                    // k1 == yn + (h / 2) * k0
                    tScalar.d_value = tx + h/2.0;
                    for (int j = 0; j < nth_order; j++) {
                      ynScalar[j].d_value = ynr[j] + h*y0k1[j]/2.0; }
                    for (int j = 0; j < nth_order - 1; j++) {
                      y0k2[j] = ynr[j+1] + h*y0k1[j+1]/2.0; }
                    rcRK_k1 = mcEval.eval (this.mcDglFct_F.fctStr);
                    if (rcRK_k1.isRealScalar ()) {
                      y0k2[nth_order-1] = rcRK_k1.mcScalar.d_value;
                      // k2 == yn +  h * k1
                      tScalar.d_value = tx + h;
                      for (int j = 0; j < nth_order; j++) {
                        ynScalar[j].d_value = ynr[j] + h*y0k2[j]; }
                      for (int j = 0; j < nth_order - 1; j++) {
                        y0k3[j] = ynr[j+1] + h*y0k2[j+1]; }
                      rcRK_k2 = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rcRK_k2.isRealScalar ()) {
                        y0k3[nth_order-1] = rcRK_k2.mcScalar.d_value;
                        for (int j = 0; j < nth_order; j++) {
                          ykfinal[j] = (yd[j] + 2.0*y0k1[j] + 2.0*y0k2[j] + y0k3[j])/6.0; }
                        // and FINALLY compute y
                        for (int j=0; j < nth_order; j++) { ynr[j] = ynScalar [j].d_value = ynr[j]+h*ykfinal[j]; }
                        this.dataPt[modxmin+(i+1),0] = this.x0+(i+1)*h;
                        this.dataPt[modxmin+(i+1),1] = ynr[0]; // refresh previous value results, which show where the formula is not plottable
                        tScalar.d_value = this.x0+(i+1)*h;
                        rcRK_k3 = mcEval.eval (this.mcDglFct_F.fctStr);
                        if (rcRK_k3.isRealScalar ()) { 
                            ynr[this.nth_order] = ynScalar [this.nth_order].d_value = rcRK_k3.mcScalar.d_value; 
                            if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                            for (int j=0; j < nth_order; j++) { tyn[j,modxmin_m+(i+1)]=ynr[j+1]; }
                            for (int j=0; j < nth_order; j++) { ynn[j,modxmin_m+(i+1)]=ynr[j]; }
                            ynn[nth_order,modxmin_m+(i+1)]=ynr[nth_order];
                        }
                      }
                    }
                  }
              }
            }
            break;
            default:
            rc_str = "Aufruf der Mehrschritt-Berechnungsroutine mit unbekanntem Verfahren [" + initializationMethod.ToString () + "]!";
            return MVSinglePlotError.UNKNOWN_METHOD;
        }// ENDE der Vorkalkulationsschleifen der Initialisierungsmethode
      // keep the start values for the part after x0
      double[,] tynn = (double[,]) tyn.Clone (), ynnn = (double[,]) ynn.Clone (); 
      // Column 0 is the lowest point produced by the start phase, so the downward walk begins
      // there.
      int z = 0; // Ringspeicher-Pointer auf den aktuellen Punkt, geht vor x0 stets -1 und nach x0 stets +1
      for (int j = 0; j < nth_order + 1; j++) { ynr[j] = ynn[j,z]; }
      int zDown, zUp; // neighbours of z within the ring buffer
      switch (this.mvMethodType) {
        case MVDglMethod.MVMethodType.MIDPOINT:
            // Midpoint: y_(n+1) = y_(n-1) - 2h y'_(n) going down from x0, y_(n+1) = y_(n-1) + 2h y'_(n) going up from x0
            for (int i = modxmin_m; i < modxmin; i++) {
              // Going down, zUp = z+1 is the previous point, one step higher in x. zDown = z-1 is
              // the column that receives the new point; it holds the oldest point, which is no
              // longer needed. Adding m keeps the index non-negative, because C# % keeps the sign
              // of the left operand.
              zDown = (z+m-1)%m; zUp = (z+1)%m;
              tx = this.dataPt[modxmin-i,0];
              yt = this.dataPt[modxmin-i,1];
              // The plottability check uses the stored derivative at the current point instead of
              // ynr.
              ty = tyn[0,z];
              this.dataPt[modxmin-(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // Leapfrog: y_(n+1) is built from y_(n-1) at zUp and the slope at z, stepping 2h
                  // across the current point. Example: y_(n-1) = 1, y' = 0.5, h = 0.1 gives 1 -
                  // 0.1 = 0.9 going down.
                  for (int j = 0; j < this.nth_order; j++) { ynr[j] = ynn[j,zUp] - 2.0*h*tyn[j,z]; }
                  this.dataPt[modxmin-(i+1), 0] = this.x0 - (i+1)*h;
                  this.dataPt[modxmin-(i+1), 1] = ynr[0];
                  tScalar.d_value = this.x0 - (i+1)*h; // Setzung von t fuer die gleich folgende Berechnung -> wichtig wegen eingesetzter Abhängigkeiten im Formelwerk
                  // The evaluator scalars must hold the new state before the rhs is evaluated for
                  // it.
                  for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j]; }
                  rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rc_symTable.isRealScalar ()) { 
                      // The ring buffer is updated only after a real rhs. On failure the row keeps
                      // its x and y values but z does not advance, and the next iteration reads
                      // the same columns again.
                      for (int j = 0; j < this.nth_order; j++) { ynn[j,zDown] = ynr[j]; }
                      ynn[nth_order,zDown] = ynr[nth_order] = ynScalar[nth_order].d_value = rc_symTable.mcScalar.d_value; 
                      for (int j = 0; j < this.nth_order; j++) { tyn[j,zDown] = ynr[j+1]; }
                      // Example with m = 3: from z = 0 this gives (0-1+3)%3 = 2, the column of the
                      // oldest point.
                      z = (z-1+m)%m; // take the Real remainder "% m" (+m to ensure a non negative array index)
                      // note that for Milne-Simpson, Heun etc. ALL functions must be calculated each time an ynr[nth_order] has been calculated because the dataPt for ALL functions hold the same x value!
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                  } 
              }
            }
            // The start buffer is restored, so the upward walk does not see points produced by the
            // downward walk.
            tyn = (double[,]) tynn.Clone (); ynn = (double[,]) ynnn.Clone ();
            // Column m-1 is the highest point of the start phase, so the upward walk begins there.
            // Going up, zDown is the previous point and zUp is the oldest column, which gets
            // overwritten.
            z = m-1;
            for (int j = 0; j < nth_order + 1; j++) { ynr[j] = ynn[j,z]; }
            for (int i = modxbdd_m; i < modxbdd; i++) {
              zUp = (z+1)%m; zDown = (z+m-1)%m;
              tx = this.dataPt[modxmin+i,0];
              yt = this.dataPt[modxmin+i,1];
              ty = tyn[0,z];
              this.dataPt[modxmin+(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // Upward leapfrog from y_(n-1) at zDown.
                  for (int j = 0; j < this.nth_order; j++) { ynr[j] = ynn[j,zDown] + 2.0*h*tyn[j,z]; }
                  this.dataPt[modxmin+(i+1), 0] = this.x0 + (i+1)*h;
                  this.dataPt[modxmin+(i+1), 1] = ynr[0];
                  tScalar.d_value = this.x0 + (i+1)*h; // Setzung von t fuer die gleich folgende Berechnung -> wichtig wegen eingesetzter Abhängigkeiten im Formelwerk
                  for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j]; }
                  rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rc_symTable.isRealScalar ()) { 
                      for (int j = 0; j < this.nth_order; j++) { ynn[j,zUp] = ynr[j]; }
                      ynn[nth_order,zUp] = ynr[nth_order] = ynScalar[nth_order].d_value = rc_symTable.mcScalar.d_value; 
                      for (int j = 0; j < this.nth_order; j++) { tyn[j,zUp] = ynr[j+1]; }
                      z = (z+1)%m;
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                  } 
              }    
            }
            break;
        case MVDglMethod.MVMethodType.MILNE_SIMPSON:
            // Milne-Simpson: predictor by Euler, then y_(n+1) = y_(n-1) -/+ (h/3) * [ y'_(n-1) + 4 y'_(n) + y'_(n+1) ]
            double[] ynp = new double[this.nth_order]; // derivations at the predicted point
            for (int i = modxmin_m; i < modxmin; i++) {
              zDown = (z+m-1)%m; zUp = (z+1)%m;
              tx = this.dataPt[modxmin-i,0];
              yt = this.dataPt[modxmin-i,1];
              ty = tyn[0,z];
              this.dataPt[modxmin-(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // Predictor: the variable is set to the new point and the state to one explicit
                  // Euler step from the current point.
                  tScalar.d_value = this.x0 - (i+1)*h;
                  for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j] - h*tyn[j,z]; }
                  // The lower derivative components at the predicted point come from the predicted
                  // state. Only the top one needs the rhs.
                  for (int j = 0; j < this.nth_order - 1; j++) { ynp[j] = ynScalar[j+1].d_value; }
                  rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rc_symTable.isRealScalar ()) {
                      ynp[this.nth_order-1] = rc_symTable.mcScalar.d_value;
                      // Corrector: Simpson's rule across two steps from y_(n-1) at zUp. Example:
                      // slopes 1, 1.1 and 1.2 with h = 0.1 give y_(n-1) - 0.1*(1 + 4.4 + 1.2)/3 =
                      // y_(n-1) - 0.22.
                      for (int j = 0; j < this.nth_order; j++) { ynr[j] = ynn[j,zUp] - h*(tyn[j,zUp] + 4.0*tyn[j,z] + ynp[j])/3.0; }
                      this.dataPt[modxmin-(i+1), 0] = this.x0 - (i+1)*h;
                      this.dataPt[modxmin-(i+1), 1] = ynr[0];
                      // The variable is set again for the evaluation at the corrected state, which
                      // supplies the slope stored for the next step.
                      tScalar.d_value = this.x0 - (i+1)*h;
                      for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j]; }
                      rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rc_symTable.isRealScalar ()) { 
                          // Columns are written only after the corrected point evaluates to a real
                          // rhs, as in the midpoint branch.
                          for (int j = 0; j < this.nth_order; j++) { ynn[j,zDown] = ynr[j]; }
                          ynn[nth_order,zDown] = ynr[nth_order] = ynScalar[nth_order].d_value = rc_symTable.mcScalar.d_value;
                          for (int j = 0; j < this.nth_order; j++) { tyn[j,zDown] = ynr[j+1]; }
                          z = (z-1+m)%m; // take the Real remainder "% m" (+m to ensure a non negative array index)
                          if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                      }
                  }
              }
            }
            // The start buffer is restored before the upward walk.
            tyn = (double[,]) tynn.Clone (); ynn = (double[,]) ynnn.Clone ();
            z = m-1;
            for (int j = 0; j < nth_order + 1; j++) { ynr[j] = ynn[j,z]; }
            for (int i = modxbdd_m; i < modxbdd; i++) {
              zUp = (z+1)%m; zDown = (z+m-1)%m;
              tx = this.dataPt[modxmin+i,0];
              yt = this.dataPt[modxmin+i,1];
              ty = tyn[0,z];
              this.dataPt[modxmin+(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  tScalar.d_value = this.x0 + (i+1)*h;
                  // Upward predictor from the current point.
                  for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j] + h*tyn[j,z]; }
                  for (int j = 0; j < this.nth_order - 1; j++) { ynp[j] = ynScalar[j+1].d_value; }
                  rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rc_symTable.isRealScalar ()) {
                      ynp[this.nth_order-1] = rc_symTable.mcScalar.d_value;
                      // Upward corrector from y_(n-1) at zDown.
                      for (int j = 0; j < this.nth_order; j++) { ynr[j] = ynn[j,zDown] + h*(tyn[j,zDown] + 4.0*tyn[j,z] + ynp[j])/3.0; }
                      this.dataPt[modxmin+(i+1), 0] = this.x0 + (i+1)*h;
                      this.dataPt[modxmin+(i+1), 1] = ynr[0];
                      tScalar.d_value = this.x0 + (i+1)*h;
                      for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j]; }
                      rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                      if (rc_symTable.isRealScalar ()) { 
                          for (int j = 0; j < this.nth_order; j++) { ynn[j,zUp] = ynr[j]; }
                          ynn[nth_order,zUp] = ynr[nth_order] = ynScalar[nth_order].d_value = rc_symTable.mcScalar.d_value;
                          for (int j = 0; j < this.nth_order; j++) { tyn[j,zUp] = ynr[j+1]; }
                          z = (z+1)%m;
                          if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                      }
                  }
              }    
            }
            break;
        case MVDglMethod.MVMethodType.ADAMS_BASHFORTH:
            // AB4: y_(n+1)=y_n +/- (h/24) * [ 55 y'_n - 59 y'_(n-1) + 37 y'_(n-2) - 9 y'_(n-3) ]
            int z1, z2, z3; // ring buffer pointers to the older derivations
            for (int i = modxmin_m; i < modxmin; i++) {
              // Going down, earlier points lie at higher columns: z+1, z+2, z+3, taken modulo m.
              zDown = (z+m-1)%m; z1 = (z+1)%m; z2 = (z+2)%m; z3 = (z+3)%m;
              tx = this.dataPt[modxmin-i,0];
              yt = this.dataPt[modxmin-i,1];
              ty = tyn[0,z];
              this.dataPt[modxmin-(i+1),0] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin-(i+1),1] = Double.NaN; // refresh previous values results, which show where the formula is not plottable
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // Explicit four-step formula starting from y_n at column z, not from y_(n-1) as
                  // in the midpoint branch. Example with all slopes 1: (55 - 59 + 37 - 9)/24 = 1,
                  // so y changes by -h*1.
                  for (int j = 0; j < this.nth_order; j++) { ynr[j] = ynn[j,z] - h*(55.0*tyn[j,z] - 59.0*tyn[j,z1] + 37.0*tyn[j,z2] - 9.0*tyn[j,z3])/24.0; }
                  this.dataPt[modxmin-(i+1), 0] = this.x0 - (i+1)*h;
                  this.dataPt[modxmin-(i+1), 1] = ynr[0];
                  tScalar.d_value = this.x0 - (i+1)*h; // Setzung von t fuer die gleich folgende Berechnung -> wichtig wegen eingesetzter Abhängigkeiten im Formelwerk
                  for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j]; }
                  rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rc_symTable.isRealScalar ()) { 
                      for (int j = 0; j < this.nth_order; j++) { ynn[j,zDown] = ynr[j]; }
                      ynn[nth_order,zDown] = ynr[nth_order] = ynScalar[nth_order].d_value = rc_symTable.mcScalar.d_value; 
                      for (int j = 0; j < this.nth_order; j++) { tyn[j,zDown] = ynr[j+1]; }
                      z = (z-1+m)%m; // take the Real remainder "% m" (+m to ensure a non negative array index)
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin-(i+1), afOffset, ref refFct); }
                  } 
              }    
            }
            // The start buffer is restored before the upward walk.
            tyn = (double[,]) tynn.Clone (); ynn = (double[,]) ynnn.Clone ();
            z = m-1;
            for (int j = 0; j < nth_order + 1; j++) { ynr[j] = ynn[j,z]; }
            for (int i = modxbdd_m; i < modxbdd; i++) {
              // Going up, earlier points lie at lower columns. Adding m keeps each index
              // non-negative.
              zUp = (z+1)%m; z1 = (z+m-1)%m; z2 = (z+m-2)%m; z3 = (z+m-3)%m;
              tx = this.dataPt[modxmin+i,0];
              yt = this.dataPt[modxmin+i,1];
              ty = tyn[0,z];
              // refresh previous values results, which show where the formula is not plottable
              this.dataPt[modxmin+(i+1),0] = Double.NaN;
              this.dataPt[modxmin+(i+1),1] = Double.NaN; 
              if (!Double.IsNaN (tx) && !Double.IsNaN (yt) && !Double.IsNaN (ty)) { // check every element to be plottable
                  // Upward four-step formula with +h.
                  for (int j = 0; j < this.nth_order; j++) { ynr[j] = ynn[j,z] + h*(55.0*tyn[j,z] - 59.0*tyn[j,z1] + 37.0*tyn[j,z2] - 9.0*tyn[j,z3])/24.0; }
                  this.dataPt[modxmin+(i+1), 0] = this.x0 + (i+1)*h;
                  this.dataPt[modxmin+(i+1), 1] = ynr[0];
                  tScalar.d_value = this.x0 + (i+1)*h; // Setzung von t fuer die gleich folgende Berechnung - wichtig wegen eingesetzter Abhängigkeiten im Formelwerk
                  for (int j = 0; j < this.nth_order; j++) { ynScalar[j].d_value = ynr[j]; }
                  rc_symTable = mcEval.eval (this.mcDglFct_F.fctStr);
                  if (rc_symTable.isRealScalar ()) { 
                      for (int j = 0; j < this.nth_order; j++) { ynn[j,zUp] = ynr[j]; }
                      ynn[nth_order,zUp] = ynr[nth_order] = ynScalar[nth_order].d_value = rc_symTable.mcScalar.d_value; 
                      for (int j = 0; j < this.nth_order; j++) { tyn[j,zUp] = ynr[j+1]; }
                      z = (z+1)%m;
                      if (mvAddFctList.Count != 0) { this.calcNumericAddFcts (modxmin+(i+1), afOffset, ref refFct); }
                  } 
              }
            }
            break;
        default:
                  rc_str = "Aufruf der Mehrschritt-Berechnungsroutine mit unbekanntem Verfahren [" + this.mvMethodType.ToString () + "]!";
                  return  MVSinglePlotError.UNKNOWN_METHOD;
      } // ENDE der wirklichen Mehrschrittverfahrenberechnungsschleifen
      } catch (Exception ex) {
        // As in the single-step routine, the message names the additional function being computed
        // when the exception occurred.
        if (refFct != null) { rc_str = "Exception in Zusatzfunktion [" + refFct.name + "]: " + ex.Message; } else { rc_str = "Exception: " + ex.Message; }
        rc = SelvaVel.MCTask.isOperationCanceledException(ex) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
        return rc;
      }
      // all ok when completing the calculation
      this.hasDrawableData = true;
      return rc;
}
} // of class
} // of namespace 
