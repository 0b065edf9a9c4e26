/*
 * Builds and solves a trial solution (Ansatz) for the particular solution of a linear equation
 * whose right side rt is a string in the variable t. buildAnsatzStructure simplifies rt, splits it
 * into summands and classifies each factor as a polynomial, exponential, sin/cos, constant or (for
 * EULER) rest term. It then condenses rtList in a fixed order: unite polynomials, unite
 * exponentials and reject a second trig factor, read common parameters, merge equal ansaetze, and
 * link sin/cos partners. solveWithAnsatz must run afterwards. For each unlinked ansatz and each
 * sin/cos pair, it builds a trial function with unknown coefficients Ci, differentiates it,
 * inserts it into the left side and finds the Ci by coefficient comparison through the
 * determineCoefficentsFromPolynoms overloads. rtList, t and mcExpression are the state every step
 * shares, and each ansatz's counter checks that it was handled exactly once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using SelvaVel;
using static SelvaVel.MCExpressionPlausibility;
using static MVDgl.MCDglAnsatzVerf;
using static SelvaVel.MCExpression;
using static SelvaVel.MCScalar;
using static SelvaVel.MCMat;
using static MVDgl.MCDglAnsatzTermSinCos;


namespace MVDgl
{
  /// <summary>
  /// Holds the list of single ansaetze derived from one right side and the expression context used
  /// to parse and combine them; one instance serves one right side and one variable t.
  /// </summary>
  public class MCDglAnsatzVerf
  {
    /// <summary>
    /// Result codes of the build steps; NO_ERROR is 0 so callers can compare against it, and every
    /// other value comes with a German text in rc_str.
    /// </summary>
    public enum MCAnsatzError
    {
      NO_ERROR = 0,
      UNCOVERED_CASE,
      MULTIPLE_SIN_COS_FCTS,
      DATA_INCONSISTENCY,
      ERROR_COMBINING_DATA,
      MISSING_DATA_ARRAY,
      COMPLEX_POLYNOM,
      NOT_GANZZAHL_POWERS,
      COMPLEX_POWERS,
    };

    /// <summary>
    /// Selects which term shapes isAnsatzTerm accepts and which polynomial checks
    /// buildAnsatzStructure applies: exp and sin/cos terms only for CLASSIC_LINEAR, rest terms only
    /// for EULER.
    /// </summary>
    public enum MCAnsatzDglType
    {
      CLASSIC_LINEAR = 0,
      EULER,
    };
    
    /// <summary>
    /// One entry per summand of rt after classification; the build steps remove, merge and link
    /// entries in place, so indices shift while they run.
    /// </summary>
    public List<MCDglSingleAnsatz> rtList;
    /// <summary>
    /// org_rt is the unsimplified right side as passed in; t is the name of the independent
    /// variable that every polynomial and dependency test is made against.
    /// </summary>
    public String org_rt, t;

    /// <summary>
    /// Expression context handed to every MCPolynom built here and used for the independence tests
    /// in isAnsatzTerm.
    /// </summary>
    protected SelvaVel.MCExpression mcExpression;

    private MCAnsatzDglType mcAnsatzDglType;

    /// <summary>
    /// Above this many functions in a system, getCiName switches from one letter to two letters per
    /// function index.
    /// </summary>
    protected const int Const_LettersInCiName = 26;
    /// <summary>
    /// Tolerance passed to the Gauss-Jordan solve in both determineCoefficentsFromPolynoms
    /// overloads; the second value is passed to alterGanzzahlWithTolerance for every Ci after
    /// solving.
    /// </summary>
    protected const double Const_GJP_SolverTolerance = 1e-15, Const_GJP_DefaultSingularityValue=0.0;

    /// <summary>
    /// Leaves rtList null, so buildAnsatzStructure and the other list methods need an instance made
    /// with the second constructor.
    /// </summary>
    public MCDglAnsatzVerf ()
    {
      rtList = null;
      org_rt = String.Empty;
      t = String.Empty;
      mcExpression = null;
      mcAnsatzDglType = MCAnsatzDglType.CLASSIC_LINEAR;
    }

    /// <summary>
    /// ansatzDglType defaults to CLASSIC_LINEAR; rt is kept raw and only simplified in
    /// buildAnsatzStructure.
    /// </summary>
    public MCDglAnsatzVerf (SelvaVel.MCExpression mcExpr, String rt, String tx, MCAnsatzDglType ansatzDglType=MCAnsatzDglType.CLASSIC_LINEAR)
    {
      rtList = new List<MCDglSingleAnsatz>();
      org_rt = rt;
      t = tx;
      mcExpression = mcExpr;
      mcAnsatzDglType = ansatzDglType;
    }

    public bool isForClassicLinear ()
    {
      return mcAnsatzDglType == MCAnsatzDglType.CLASSIC_LINEAR;
    }
    public bool isForEuler ()
    {
      return mcAnsatzDglType == MCAnsatzDglType.EULER;
    }

    /// <summary>
    /// Builds the name of an unknown coefficient: for a single equation "_C" plus i+CiStart
    /// (CiStart 3, i 1 gives "_C4"); for a system a letter from the function index k is inserted (k
    /// 2, CiStart 1, i 0 gives "_Cc1"). With more than 26 functions k is split into two letters,
    /// k/26 and k%26, so k 27 gives "_Cbb" plus the number. Any other kind yields an empty string.
    /// </summary>
    public static String getCiName (MCDglGew mcDglGew, int CiStart, int k, int i)
    {
      if (mcDglGew.isDglNGew())
      {
        return ("_C" + (i+CiStart).ToString());
      }
      else if (mcDglGew.isDglSysGew())
      {
        if (((MCDglSysGew)mcDglGew).mcDglFctList.Count > Const_LettersInCiName)
        {
          return ("_C"+((char)((int)(k/Const_LettersInCiName) + 'a')).ToString() + ((char)((int)(k % Const_LettersInCiName) + 'a')).ToString() + (i + CiStart).ToString());
        }
        else
        {
          return ("_C" + ((char)(k + 'a')).ToString() + (i + CiStart).ToString());
        }
      }
      else return (String.Empty);
    }

    /// <summary>
    /// Reports the first ansatz whose restStr differs from "1"; when none does, restStr is set to
    /// "1" and false is returned, so "1" serves as the no-rest marker.
    /// </summary>
    public bool isWithRestDetected (out String restStr)
    {
      MCDglSingleAnsatz mcDglSingleAnsatz = rtList.Find(x => string.Compare (x.restStr, "1") != 0);
      restStr = (mcDglSingleAnsatz != null) ? mcDglSingleAnsatz.restStr : "1";

      return (string.Compare (restStr, "1") != 0);
    }

    /// <summary>
    /// Adds up the ansatz strings of all entries that carry a rest term, starting from "0"; with no
    /// such entry the result stays "0".
    /// </summary>
    public String createSingleRestRtForEuler ()
    {
      String restRt = "0";

      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        if (mcDglSingleAnsatz.hasRest())
        {
          SelvaVel.MCExpression.doOperation (out restRt, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, restRt, mcDglSingleAnsatz.assembleAnsatzStr ());
        }
      }

      return (restRt);
    }

    /// <summary>
    /// Counterpart of createSingleRestRtForEuler: it adds up only the entries without a rest term,
    /// so the two results split rtList between them.
    /// </summary>
    public String createSinglePolynomRtForEuler ()
    {
      String polyRt = "0";

      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        if (! mcDglSingleAnsatz.hasRest())
        {
          SelvaVel.MCExpression.doOperation (out polyRt, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, polyRt, mcDglSingleAnsatz.assembleAnsatzStr ());
        }
      }

      return (polyRt);
    }

    /// <summary>
    /// Classifies one factor string. The order of tests decides the type: first a polynomial in t
    /// other than a single power-0 element, then (CLASSIC_LINEAR only) an e-power or sin/cos with a
    /// linear argument, then (EULER only) a rest term that depends on t. Whatever is still
    /// unclassified but independent of t becomes a plain constant term. Null means the factor fits
    /// no shape.
    /// </summary>
    private MCDglAnsatzTerm isAnsatzTerm (String inStr)
    {
      MCDglAnsatzTerm mcDglAnsatzTerm = null;
      String preFctStr, fctStr;
      SelvaVel.MCPolynom mcPoly;

      // Only the out values preFctStr and fctStr are used; they are read in the exponential branch
      // below.
      mcExpression.isSinglePowerFunction (inStr, out preFctStr, out fctStr, true);

      mcPoly = new SelvaVel.MCPolynom (mcExpression, inStr, t);
      // A lone element of power 0 is excluded here so that pure constants reach the constant
      // fallback instead of becoming a polynomial term.
      if (mcPoly.isPolynom(/*forAnalysis:*/true) && ((mcPoly.elements.Count != 1) || (! mcPoly.elements[0].isOfPower(0.0))))
      {
        mcDglAnsatzTerm = new MCDglAnsatzTermPolynom (mcPoly);
      }
      else if ((isForClassicLinear()) && (string.Compare(preFctStr,"e")==0))
      {
        // The exponent is parsed as a polynomial in t; only a*t+b (elements in the order power 1,
        // power 0) or a*t alone is accepted, and b becomes "0" in the second case. Any other
        // exponent leaves the term null, unless it is independent of t.
        mcPoly = new SelvaVel.MCPolynom (mcExpression, fctStr, t);
        if (mcPoly.isPolynom(/*forAnalysis:*/true))
        {
          if ((mcPoly.elements.Count == 2) && (mcPoly.elements[0].isOfPower(1.0)) && (mcPoly.elements[1].isOfPower(0.0))) 
            mcDglAnsatzTerm = new MCDglAnsatzTermExp( mcPoly.elements[0].coeffStr, mcPoly.elements[1].coeffStr);
          else
          if ((mcPoly.elements.Count == 1) && (mcPoly.elements[0].isOfPower(1.0)))
            mcDglAnsatzTerm = new MCDglAnsatzTermExp ( mcPoly.elements[0].coeffStr, "0");
        }
      }
      else if ((isForClassicLinear()) && (inStr.Length > 5) && ((string.Compare("sin(", inStr.Substring(0, 4)) == 0) || (string.Compare("cos(", inStr.Substring(0, 4)) == 0)))
      {
        // Strips the leading "sin(" or "cos(" and the last character, so "sin(2*t+1)" (length 10)
        // yields Substring(4,5) = "2*t+1"; the same linear-argument rule as for e-powers then
        // applies.
        mcPoly = new SelvaVel.MCPolynom (mcExpression, inStr.Substring(4, inStr.Length - 5), t);
        if (mcPoly.isPolynom(/*forAnalysis:*/true))
        {
          MCDglAnsatzTermSinCos.MCSINCOSType sinCosType = (string.Compare ("sin(", inStr.Substring(0, 4)) == 0) ? MCSINCOSType.SIN : MCSINCOSType.COS;
          if ((mcPoly.elements.Count == 2) && (mcPoly.elements[0].isOfPower(1.0)) && (mcPoly.elements[1].isOfPower(0.0)))
            mcDglAnsatzTerm = new MCDglAnsatzTermSinCos (sinCosType, mcPoly.elements[0].coeffStr, mcPoly.elements[1].coeffStr);
          else
          if ((mcPoly.elements.Count == 1) && (mcPoly.elements[0].isOfPower(1.0))) 
            mcDglAnsatzTerm = new MCDglAnsatzTermSinCos (sinCosType, mcPoly.elements[0].coeffStr, "0");
        }
      }
      else if (isForEuler () && (! mcExpression.isReallyIndependentOf (inStr, t)))
      {
        // For EULER, any factor that depends on t and is not a polynomial is kept whole as a rest
        // term.
        mcDglAnsatzTerm = new MCDglAnsatzTermRest (inStr);
      }

      // Runs after all branches, so a factor that a branch rejected (for example e to a quadratic
      // exponent) can still become a constant term if it does not depend on t.
      if ((mcDglAnsatzTerm == null) && (mcExpression.isReallyIndependentOf (inStr, t)))
      {
        mcDglAnsatzTerm = new MCDglAnsatzTerm (inStr);
      }

    return (mcDglAnsatzTerm);
    }

      
    
    /// <summary>
    /// Turns one summand into a single ansatz made from the product of its factors. Each factor
    /// loses its sign before classification and gets it back with makeNegative. The first factor
    /// that cannot be classified, or that sits in a denominator it cannot leave, aborts with a
    /// German message in rc_str and a null result.
    /// </summary>
    private MCDglSingleAnsatz determineSingleAnsatz (MCExpressionPlausibility mcExpressionPlausibility, MCPlbSumDetailOperand sumOperand, ref String rc_str)
    {
      MCDglSingleAnsatz mcDglSingleAnsatz = new MCDglSingleAnsatz (mcExpressionPlausibility, t);

      foreach (MCPlbSumOperand mcPlbSumOperand in sumOperand.productOrFractionList)
      {
        String opStr = mcPlbSumOperand.getOperand ();
        bool negative = isNegative_extended (opStr, out opStr);

        MCDglAnsatzTerm mcDglAnsatzTerm = isAnsatzTerm (opStr);
        if (mcDglAnsatzTerm == null)
        {
          rc_str = "Für den Teilausdruck [" + mcPlbSumOperand.getOperand () + "] " + (mcPlbSumOperand.hasDenominator() ? "im Nenner" : String.Empty) + " konnte kein Ansatzterm ermittelt werden!";  
          return (null);
        }

        if (negative)
        {
          mcDglAnsatzTerm.makeNegative ();
        }

        // A denominator is rejected at once for a polynomial under CLASSIC_LINEAR, in which case
        // turnToNumerator is never called; for every other term, turnToNumerator must succeed or
        // the summand is rejected.
        if ((mcPlbSumOperand.hasDenominator ()) && ((isForClassicLinear() && (mcDglAnsatzTerm.getTermType () == MCDglAnsatzTerm.MCTermBaseType.POLYNOM)) || (!mcDglAnsatzTerm.turnToNumerator ())))
        {
          rc_str = "Der Teilausdruck [" + mcPlbSumOperand.getOperand () + "] konnte als Ansatzterm [" + mcDglAnsatzTerm.getTermType ().ToString () + "] ermittelt werden, - steht aber im Nenner! Dafür kann letztendlich kein lösbarer Ansatz gemacht werden!";  
          return (null);
        }

        mcDglSingleAnsatz.productOfTerms.Add (mcDglAnsatzTerm);
      }

      return (mcDglSingleAnsatz);
    }

    /// <summary>
    /// For each ansatz, multiplies all polynomial terms into one collector and all term
    /// coefficients k into polynomKoeff. Polynomial and constant terms are removed, each remaining
    /// term's k is reset to "1", and one combined polynomial is inserted at index 0. An ansatz
    /// whose combined coefficient is "0" is dropped from rtList.
    /// </summary>
    private MCAnsatzError unitePolynomialsOfRtList (MCExpressionPlausibility mcExpressionPlausibility)
    {
      MCAnsatzError mcAnsatzError = MCAnsatzError.NO_ERROR;

      for (int i=0; i<rtList.Count; i++)
      {
        MCDglSingleAnsatz mcDglSingleAnsatz = rtList[i];
        // The collector starts as the polynomial "1" so that an ansatz without polynomial factors
        // still ends up with a leading polynomial term; if "1" cannot be parsed, an exception is
        // thrown.
        SelvaVel.MCPolynom mcPolynomCollector = new SelvaVel.MCPolynom (mcExpression, "1", t);
        if (! mcPolynomCollector.isPolynom (/*forAnalysis:*/true))
        {
          throw new System.Exception ("Internal Error while checking for Polynom!");
        }

        String polynomKoeff = "1";

        for (int j=0; j<mcDglSingleAnsatz.productOfTerms.Count; j++)
        {
          MCDglAnsatzTerm mcDglAnsatzTerm = mcDglSingleAnsatz.productOfTerms[j];

          // lowerBetaAsCoefficient runs before k is read on the next line, so whatever it changes
          // in k is included in polynomKoeff.
          if (mcDglAnsatzTerm.getTermType () == MCDglAnsatzTerm.MCTermBaseType.EXP)
          {
            ((MCDglAnsatzTermExp)mcDglAnsatzTerm).lowerBetaAsCoefficient ();
          }

          SelvaVel.MCExpression.doOperation (out polynomKoeff, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, polynomKoeff, mcDglAnsatzTerm.k);
          mcDglAnsatzTerm.k = "1";

          if (mcDglAnsatzTerm.getTermType () == MCDglAnsatzTerm.MCTermBaseType.POLYNOM)
          {
            SelvaVel.MCPolynom.polynomMultiplication (mcExpressionPlausibility, mcPolynomCollector, ((MCDglAnsatzTermPolynom)mcDglAnsatzTerm).mcPoly, out mcPolynomCollector);
            // RemoveAt(j--) keeps j on the element that moved into the freed slot.
            mcDglSingleAnsatz.productOfTerms.RemoveAt (j--);
          }
          else if (mcDglAnsatzTerm.getTermType () == MCDglAnsatzTerm.MCTermBaseType.CONSTANT)
          {
            mcDglSingleAnsatz.productOfTerms.RemoveAt (j--);
          }
        }

        // The coefficient string is compared literally with "0"; a summand such as 0*t*e^t
        // vanishes here instead of producing an empty ansatz.
        if (string.Compare (polynomKoeff, "0") == 0)
        {
          rtList.RemoveAt (i--);
        }
        else
        {
          // postPrepare and reAssemble refresh the collector's string form after the coefficient
          // multiplication, so later steps read a current str.
          mcPolynomCollector.multiplyWith (polynomKoeff);
          mcPolynomCollector.postPrepare ();
          mcPolynomCollector.str = mcPolynomCollector.reAssemble ();

          MCDglAnsatzTermPolynom mcDglAnsatzTermPolynom = new MCDglAnsatzTermPolynom (mcPolynomCollector);
          mcDglSingleAnsatz.productOfTerms.Insert (0, mcDglAnsatzTermPolynom);
        }
      }

      return (mcAnsatzError);
    }

    /// <summary>
    /// Per ansatz, keeps the first exponential term and adds every later exponential's alpha into
    /// it (e^(2t)*e^(3t) gives alpha 5), removing the later terms. A second sin/cos factor in the
    /// same product cannot be handled and stops the whole build with MULTIPLE_SIN_COS_FCTS.
    /// </summary>
    private MCAnsatzError uniteExponentialsAndSinCosOfRtList (MCExpressionPlausibility mcExpressionPlausibility, ref String rc_str)
    {
      MCAnsatzError mcAnsatzError = MCAnsatzError.NO_ERROR;

      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        MCDglAnsatzTermExp mcDglAnsatzTermExpCollector = null;
        MCDglAnsatzTermSinCos mcDglAnsatzTermSinCosCollector = null;

        for (int i=0; i<mcDglSingleAnsatz.productOfTerms.Count; i++)
        {
          if ((mcDglSingleAnsatz.productOfTerms[i].getTermType () == MCDglAnsatzTerm.MCTermBaseType.EXP) && (mcDglAnsatzTermExpCollector == null))
          {
            mcDglAnsatzTermExpCollector = (MCDglAnsatzTermExp)mcDglSingleAnsatz.productOfTerms[i];
          }
          else if (mcDglSingleAnsatz.productOfTerms[i].getTermType () == MCDglAnsatzTerm.MCTermBaseType.EXP)
          {
            SelvaVel.MCExpression.doOperation (out mcDglAnsatzTermExpCollector.alpha, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcDglAnsatzTermExpCollector.alpha, ((MCDglAnsatzTermExp)mcDglSingleAnsatz.productOfTerms[i]).alpha);
            // The summed alpha is passed through checkPlausibility so that later comparisons see
            // it in normalized form.
            mcDglAnsatzTermExpCollector.alpha = mcExpressionPlausibility.checkPlausibility (mcDglAnsatzTermExpCollector.alpha);
            mcDglSingleAnsatz.productOfTerms.RemoveAt(i--);
          }
          else if ((mcDglSingleAnsatz.productOfTerms[i].getTermType () == MCDglAnsatzTerm.MCTermBaseType.SINCOS) && (mcDglAnsatzTermSinCosCollector == null))
          {
            mcDglAnsatzTermSinCosCollector = (MCDglAnsatzTermSinCos)mcDglSingleAnsatz.productOfTerms[i];
          }
          else if (mcDglSingleAnsatz.productOfTerms[i].getTermType () == MCDglAnsatzTerm.MCTermBaseType.SINCOS)
          {
            rc_str = "Im Ausdruck rt der rechten Seite ist ein Produkt zweier Trig.-Funktionen aufgetreten, wofür kein Ansatz gemacht werden kann!\r\n\nEvtl. sollten Sie prüfen, ob sich aber das Produkt mit trigonometrischen Rechenregeln zu einer Summe zweier Sin()- oder Cos()-Funktion umformen lässt - und so dann ein Ansatz gemacht werden kann!";
            return (MCAnsatzError.MULTIPLE_SIN_COS_FCTS);
          }
        }
      }

      return (mcAnsatzError);
    }

    /// <summary>
    /// Calls getCommonParameters on every ansatz; the first failure ends the loop with
    /// DATA_INCONSISTENCY. In buildAnsatzStructure this runs before the merge and link steps, which
    /// compare ansaetze through their parameters.
    /// </summary>
    private MCAnsatzError determineAnsatzTypes (ref String rc_str)
    {
      MCAnsatzError mcAnsatzError = MCAnsatzError.NO_ERROR;

      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        if (! mcDglSingleAnsatz.getCommonParameters (ref rc_str))
        {
          return (MCAnsatzError.DATA_INCONSISTENCY);
        }

      }

      return (mcAnsatzError);
    }

    /// <summary>
    /// Merges pairs that agree in having an exp term, in having a sin/cos term, in sin/cos type and
    /// in isBasicallyEqual. Their polynomials are added, so t*e^(2t) and 3*e^(2t) become
    /// (t+3)*e^(2t). The sum replaces the polynomial terms of entry i, its parameters are
    /// recomputed, and entry j is removed.
    /// </summary>
    protected MCAnsatzError checkAndMergeEqualAnsaetze (MCExpressionPlausibility mcExpressionPlausibility, ref String rc_str)
    {
      MCAnsatzError mcAnsatzError = MCAnsatzError.NO_ERROR;

      for (int i=0; i < rtList.Count; i++)
      {
        MCDglSingleAnsatz mcDglSingleAnsatz_i = rtList[i];

        for (int j = i + 1; j < rtList.Count; j++)
        {
          MCDglSingleAnsatz mcDglSingleAnsatz_j = rtList[j];

          if ((mcDglSingleAnsatz_i.hasExp () == mcDglSingleAnsatz_j.hasExp ()) &&
              (mcDglSingleAnsatz_i.hasSinCos () == mcDglSingleAnsatz_j.hasSinCos ()) &&
              (mcDglSingleAnsatz_i.mcSinCosType == mcDglSingleAnsatz_j.mcSinCosType) &&
              (mcDglSingleAnsatz_i.isBasicallyEqual (mcDglSingleAnsatz_j)))
          {
            SelvaVel.MCPolynom p1 = mcDglSingleAnsatz_i.mcPoly;
            SelvaVel.MCPolynom p2 = mcDglSingleAnsatz_j.mcPoly;

            // An ansatz without its own polynomial counts as the polynomial "1" in the addition.
            if (p1 == null)
            {
              p1 = new SelvaVel.MCPolynom (mcExpression, "1", t);
              if (! p1.isPolynom (/*forAnalysis:*/true))
              {
                throw new System.Exception ("Internal Error while checking for Polynom!");
              }
            }
            if (p2 == null)
            {
              p2 = new SelvaVel.MCPolynom (mcExpression, "1", t);
              if (! p2.isPolynom (/*forAnalysis:*/true))
              {
                throw new System.Exception ("Internal Error while checking for Polynom!");
              }
            }
            SelvaVel.MCPolynom.polynomAddition (mcExpressionPlausibility, p1, p2, out p1);

            mcDglSingleAnsatz_i.productOfTerms.RemoveAll (x=>x.getTermType() == MCDglAnsatzTerm.MCTermBaseType.POLYNOM);

            mcDglSingleAnsatz_i.productOfTerms.Insert (0, new MCDglAnsatzTermPolynom (p1));

            // The parameters of entry i must be recomputed after its polynomial term was replaced;
            // a failure here yields ERROR_COMBINING_DATA.
            if (! mcDglSingleAnsatz_i.getCommonParameters (ref rc_str))
            {
              return (MCAnsatzError.ERROR_COMBINING_DATA);
            }

            // RemoveAt(j--) makes the inner loop re-test the entry that moved into slot j against
            // the already grown entry i.
            rtList.RemoveAt (j--);
          }

        }
      }

      return (mcAnsatzError);
    }


    /// <summary>
    /// Links pairs that match in everything checkAndMergeEqualAnsaetze compares except that their
    /// sin/cos types differ, such as t*sin(2t) and cos(2t). The link is set both ways, and an entry
    /// that already has a link is skipped, so each entry gets at most one partner. solveWithAnsatz
    /// then treats each pair as one system.
    /// </summary>
    protected void assignSimilarSinCosAnsaetze ()
    {
      for (int i=0; i<rtList.Count; i++)
      {
        MCDglSingleAnsatz mcDglSingleAnsatz_i = rtList[i];

        if (mcDglSingleAnsatz_i.mcSinCosLink == null)
        {
          for (int j = i + 1; j < rtList.Count; j++)
          {
            MCDglSingleAnsatz mcDglSingleAnsatz_j = rtList[j];

            if ((mcDglSingleAnsatz_j.mcSinCosLink == null) &&
                (mcDglSingleAnsatz_i.hasExp() == mcDglSingleAnsatz_j.hasExp()) &&
                (mcDglSingleAnsatz_i.hasSinCos() == mcDglSingleAnsatz_j.hasSinCos()) &&
                (mcDglSingleAnsatz_i.mcSinCosType != mcDglSingleAnsatz_j.mcSinCosType) && (mcDglSingleAnsatz_i.isBasicallyEqual (mcDglSingleAnsatz_j)))
            {
              mcDglSingleAnsatz_i.mcSinCosLink = mcDglSingleAnsatz_j;
              mcDglSingleAnsatz_j.mcSinCosLink = mcDglSingleAnsatz_i;
            }

          }
        }
      }
    }


    /// <summary>
    /// Entry point of the build. It simplifies rt, splits it by term type into rtList and then runs
    /// the condensing steps in the order their preconditions need. The first error code is returned
    /// with a German text in rc_str; a non-real right side throws instead.
    /// </summary>
    public MCAnsatzError buildAnsatzStructure (ref String rc_str)
    {
      MCAnsatzError mcAnsatzError = MCAnsatzError.NO_ERROR;

      SelvaVel.MCExpressionSimplify mcExpressionSimplify = new SelvaVel.MCExpressionSimplify (mcExpression);

      SelvaVel.MCSymTab mcSymTab = mcExpressionSimplify.simplify (org_rt);
      // A null symbol table also fails this test, because null?.isRealScalar() is not true.
      if (mcSymTab?.isRealScalar () != true)
      {
        throw new System.Exception ("Bei der Analyse mit dem Ansatzverfahren ergibt sich kein reeller Skalar für die rechte Seite rt der Differentialgleichung!");
      }
      String rtStr = mcSymTab.simplified_Str;
      

      SelvaVel.MCExpressionPlausibility mcExpressionPlausibility = new SelvaVel.MCExpressionPlausibility (mcExpression, SelvaVel.MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
      MCPlausibilityTerm mcPlausibilityTerm = mcExpressionPlausibility.getTermTypeData (rtStr);

      // A fraction whose numerator is a sum is spread over its summands: each summand's
      // denominator is multiplied by the fraction's denominator (or set to it), so (t+e^t)/2
      // becomes t/2 + e^t/2. The sign of the fraction is folded into the sum by XOR, and the sum
      // then continues down the SUM path.
      if (mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.FRACTION)
      {
        String denStr = ((MCPlausibilityTermFraction)mcPlausibilityTerm).den, numStr = ((MCPlausibilityTermFraction)mcPlausibilityTerm).num;
        MCPlausibilityTerm mcPlausibilityNumerator = mcExpressionPlausibility.getTermTypeData (numStr);

        if (mcPlausibilityNumerator.getTermType () == MCPlausibilityTermType.SUM)
        {
          mcPlausibilityNumerator.negative ^= mcPlausibilityTerm.negative;

          foreach (var x in ((MCPlausibilityTermSum)mcPlausibilityNumerator).sumList)
          {
            if (x.hasDenominator ())
            {
              SelvaVel.MCExpression.doOperation (out x.denominator, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, x.denominator, denStr);
            }
            else
            {
              x.denominator = denStr;
            }

            // Each denominator factor of the original fraction is copied into every summand's
            // factor list, so determineSingleAnsatz sees those factors as denominators in each
            // summand.
            foreach (var y in ((MCPlausibilityTermFraction)mcPlausibilityTerm).productOrFractionList)
            {
              if (y.hasDenominator ())
              {
                x.productOrFractionList.Add (y.getCopy ());
              }
            }
          }

          mcPlausibilityTerm = mcPlausibilityNumerator;
        }
      }
     
      // Every summand yields its own ansatz; the overall sign of the sum is applied to each one
      // after classification.
      if (mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.SUM)
      {
        foreach (var x in ((MCPlausibilityTermSum)mcPlausibilityTerm).sumList)
        {
          MCDglSingleAnsatz mcDglSingleAnsatz = determineSingleAnsatz (mcExpressionPlausibility, x, ref rc_str);
          if (mcDglSingleAnsatz == null)
          {
            return (MCAnsatzError.UNCOVERED_CASE);
          }

          if (mcPlausibilityTerm.negative)
          {
            mcDglSingleAnsatz.makeNegative ();
          }

          rtList.Add (mcDglSingleAnsatz);
        }
      }
      else if (mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.PRODUCT)
      {
        // A product is wrapped as a single summand operand so that determineSingleAnsatz can
        // handle it like one entry of a sum.
        MCPlbSumDetailOperand mcPlbSumDetailOperand = new MCPlbSumDetailOperand (((MCPlausibilityTermProduct)mcPlausibilityTerm).productOrFractionList);
        mcPlbSumDetailOperand.numerator = ((MCPlausibilityTermProduct)mcPlausibilityTerm).num;

        MCDglSingleAnsatz mcDglSingleAnsatz = determineSingleAnsatz (mcExpressionPlausibility, mcPlbSumDetailOperand, ref rc_str);
        if (mcDglSingleAnsatz == null)
        {
          return (MCAnsatzError.UNCOVERED_CASE);
        }

        if (mcPlausibilityTerm.negative)
        {
          mcDglSingleAnsatz.makeNegative ();
        }

        rtList.Add (mcDglSingleAnsatz);
      }
      else if (mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.FRACTION)
      {
        // A fraction that was not spread above is handled as one summand carrying both numerator
        // and denominator.
        MCPlbSumDetailOperand mcPlbSumDetailOperand = new MCPlbSumDetailOperand (((MCPlausibilityTermFraction)mcPlausibilityTerm).productOrFractionList);
        mcPlbSumDetailOperand.numerator = ((MCPlausibilityTermFraction)mcPlausibilityTerm).num;
        mcPlbSumDetailOperand.denominator = ((MCPlausibilityTermFraction)mcPlausibilityTerm).den;

        MCDglSingleAnsatz mcDglSingleAnsatz = determineSingleAnsatz (mcExpressionPlausibility, mcPlbSumDetailOperand, ref rc_str);
        if (mcDglSingleAnsatz == null)
        {
          return (MCAnsatzError.UNCOVERED_CASE);
        }

        if (mcPlausibilityTerm.negative)
        {
          mcDglSingleAnsatz.makeNegative ();
        }

        rtList.Add (mcDglSingleAnsatz);
      }
      else if ((mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.FUNCTION) || (mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.CONSTANT) || (mcPlausibilityTerm.getTermType () == MCPlausibilityTermType.NUMBER))
      {
        // A lone function, constant or number is wrapped as a one-factor summand holding the whole
        // simplified string, and it gets no separate sign step here.
        MCPlbSumDetailOperand mcPlbSumDetailOperand = new MCPlbSumDetailOperand (new List<MCPlbSumOperand> () { new MCPlbSumOperand (rtStr, String.Empty) });
        mcPlbSumDetailOperand.numerator = rtStr;
        MCDglSingleAnsatz mcDglSingleAnsatz = determineSingleAnsatz (mcExpressionPlausibility, mcPlbSumDetailOperand, ref rc_str);
        if (mcDglSingleAnsatz == null)
        {
          return (MCAnsatzError.UNCOVERED_CASE);
        }
        rtList.Add (mcDglSingleAnsatz);
      }
      else
      {
        rc_str = "Es wurde ein nicht bearbeitbarer Ausdruck vom Typ [" + mcPlausibilityTerm.getTermType ().ToString () + "] festgestellt - für den letztendlich kein Ansatz gemacht werden kann!";
        return (MCAnsatzError.UNCOVERED_CASE);
      }
      
      // Order matters: exponentials can only be united after each entry holds one polynomial, and
      // the merge and link steps need the common parameters from determineAnsatzTypes.
      unitePolynomialsOfRtList (mcExpressionPlausibility);

      mcAnsatzError = uniteExponentialsAndSinCosOfRtList (mcExpressionPlausibility, ref rc_str);
      if (mcAnsatzError != MCAnsatzError.NO_ERROR)
      {
        return (mcAnsatzError);
      }

      mcAnsatzError = determineAnsatzTypes (ref rc_str);
      if (mcAnsatzError != MCAnsatzError.NO_ERROR)
      {
        return (mcAnsatzError);
      }


      mcAnsatzError = checkAndMergeEqualAnsaetze (mcExpressionPlausibility, ref rc_str);
      if (mcAnsatzError != MCAnsatzError.NO_ERROR)
      {
        return (mcAnsatzError);
      }


      assignSimilarSinCosAnsaetze ();


      // Final check of each remaining polynomial after its string form is refreshed:
      // CLASSIC_LINEAR rejects complex coefficients and non-integer powers, and EULER rejects
      // complex coefficients and complex powers. Any other type value throws.
      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        if (mcDglSingleAnsatz.mcPoly != null)
        {
          mcDglSingleAnsatz.mcPoly.postPrepare ();
          mcDglSingleAnsatz.mcPoly.str = mcDglSingleAnsatz.mcPoly.reAssemble ();
          if (isForClassicLinear ())
          {
            if (mcDglSingleAnsatz.mcPoly.hasComplexCoefficients)
            {
              rc_str = "Das Ansatz-Polynom hat komplexe Koeffizienten!";
              return (MCAnsatzError.COMPLEX_POLYNOM);
            }
            if (! mcDglSingleAnsatz.mcPoly.hasGanzZahlPowers ())
            {
              rc_str = "Das Ansatz-Polynom hat nicht ganzahlige Exponenten!";
              return (MCAnsatzError.NOT_GANZZAHL_POWERS);
            }
          }
          else if (isForEuler ())
          {
            if (mcDglSingleAnsatz.mcPoly.hasComplexCoefficients)
            {
              rc_str = "Das Ansatz-Polynom hat komplexe Koeffizienten!";
              return (MCAnsatzError.COMPLEX_POLYNOM);
            }
            if (mcDglSingleAnsatz.mcPoly.hasComplexPowers)
            {
              rc_str = "Das Ansatz-Polynom hat komplexe Exponenten!";
              return (MCAnsatzError.COMPLEX_POWERS);
            }
          }
          else throw new Exception ("Interner Fehler: Unbekannter DglAnsatzTyp type=[" + ((int)mcAnsatzDglType).ToString () + "]!");
        }
      }

      return (mcAnsatzError);
    }

    /// <summary>
    /// Solves for the particular solution yP of a single equation from the rtList built before.
    /// Each handled ansatz adds one term to solStr and its Ci scalars to Ci_List. At the end every
    /// entry must show counter 1, unused Ci are dropped and the rest renumbered. Null is returned,
    /// with text in rc_str, when a coefficient system cannot be solved or the counter check fails.
    /// </summary>
    public MCAddDglFct solveWithAnsatz (MCDglNGew mcDglGew, List<SelvaVel.MCScalar> solutionsOfChPolynomForYh, ref String rc_str)
    {
      String solStr = "0";
      // Coefficient names start after the order: for order 2 the first name is "_C3".
      Int32 Ci_Start = mcDglGew.mcDglFct.nth_order + 1;
      // scl is a copy of the equation's scalars that grows with every new Ci, so later evaluators
      // know all unknowns created so far.
      List<SelvaVel.MCScalar> scl = new List<SelvaVel.MCScalar> (mcDglGew.mcScalarList);
      List<SelvaVel.MCScalar> Ci_List = new List<SelvaVel.MCScalar> ();

      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        // The COS member of a linked pair is skipped because its SIN partner handles both right
        // sides in one system and raises the COS member's counter.
        if ((mcDglSingleAnsatz.mcSinCosLink == null) || (mcDglSingleAnsatz.mcSinCosType != MCDglAnsatzTermSinCos.MCSINCOSType.COS))
        {
          SelvaVel.MCFct[] yp_n;
          SelvaVel.MCScalar[] Ci;
          String yPStr, expSumStr, ChStr, ChLightStr;
          int symmetricCounter=0;

          String alphaOmStr = "0";
          // Builds alpha + i*omega, the value compared with the roots of the characteristic
          // polynomial.
          SelvaVel.MCExpression.doOperation (out String imaginaryOmega, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, "i", mcDglSingleAnsatz.omega);
          SelvaVel.MCExpression.doOperation (out alphaOmStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcDglSingleAnsatz.alpha, imaginaryOmega);
          SelvaVel.MCScalar evalSolution = new SelvaVel.MCExpressionEval (scl, null, null).eval (alphaOmStr).mcScalar;

          // symmetricCounter counts the roots that pass either test: an absolute difference below
          // 1e-10, or, for roots with magnitude above 0.02, the negated deltaPrecision check at
          // 0.0002. The count raises every power of t in the trial solution (i+symmetricCounter).
          foreach (SelvaVel.MCScalar mcScalar in solutionsOfChPolynomForYh)
          {
            if (((SelvaVel.MCScalar.abs (mcScalar) > 0.02) && ! SelvaVel.MCVarious.deltaPrecision (mcScalar, evalSolution, 0.0002)) || (SelvaVel.MCScalar.abs (mcScalar-evalSolution) < 1.0e-10))
            {
              symmetricCounter++;
            }
          }

          // The degree is read from elements[0], so the first element is taken to carry the
          // highest power.
          int LP_1 = (mcDglSingleAnsatz.mcPoly != null) ? (int)mcDglSingleAnsatz.mcPoly.elements[0].power.d_value : 0;
          {
            int LP_2 = (mcDglSingleAnsatz.mcSinCosLink?.mcPoly != null) ? (int)mcDglSingleAnsatz.mcSinCosLink.mcPoly.elements[0].power.d_value : 0;
            int LP = Math.Max (LP_1, LP_2);

            // A pair needs one polynomial for sin and one for cos, so t^2*sin(3t) with LP 2 gets 6
            // unknowns and t^2 alone gets 3. A linked partner's degree enters through LP_2, so
            // both halves share the larger degree.
            int numberOfCis = (mcDglSingleAnsatz.hasSinCos ()) ? (2 * (LP+1)) : LP+1;
            Ci = new SelvaVel.MCScalar[numberOfCis];
            for (int i = 0; i < numberOfCis; i++)
            {
              Ci [i] = new SelvaVel.MCScalar (getCiName (mcDglGew, Ci_Start, 0, i), SelvaVel.MCScalar.MCScalarType.INTERMEDIATE, SelvaVel.MCScalar.MCScalarValueType.REAL);
              scl.Add (Ci[i]);
            }

            // A new evaluator, derivative engine, plausibility checker and simplifier are built
            // over scl each time, so they know the Ci just added.
            SelvaVel.MCExpressionEval mcExpressionEvalTmp = new SelvaVel.MCExpressionEval (scl, null, null);
            SelvaVel.MCExpressionDerivative mcExpressionDerivative = new SelvaVel.MCExpressionDerivative (mcExpressionEvalTmp);
            SelvaVel.MCExpressionPlausibility mcExpressionPlausibility = new SelvaVel.MCExpressionPlausibility (mcExpressionEvalTmp, SelvaVel.MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            SelvaVel.MCExpressionSimplify mcExpressionSimplify = new SelvaVel.MCExpressionSimplify (mcExpressionEvalTmp);

            yPStr = mcDglSingleAnsatz.assembleYpStr (mcDglGew, LP, symmetricCounter, Ci_Start, 0);

            // yp_n[i] holds the i-th derivative of the trial function, from 0 up to the order;
            // each one derives from the previous one.
            yp_n = new SelvaVel.MCFct[mcDglGew.mcDglFct.nth_order+1];
            yp_n [0] = new SelvaVel.MCFct (mcDglGew.mcDglFct.getDiff_N_name (0), yPStr);

            for (int i=1; i<yp_n.Length; i++)
            {
              SelvaVel.MCExpressionDerivative.MCDerResult mcDerResult = mcExpressionDerivative.derive (yp_n [i-1], t, /*inclYForm:*/ true, /*inclRForm:*/ true);
              if (! mcDerResult.isString())
              {
                throw new System.Exception ("Fehler beim [" + i.ToString() + "]-ten Differenzieren der partikulären Lösung aufgetreten - das Ergebnis ist kein Skalar!");
              }
              yp_n [i] = new SelvaVel.MCFct (mcDglGew.mcDglFct.getDiff_N_name(i), mcDerResult.str);
            }

            
            String yp_n_LHS_str = "0";

            // coeffs[0] multiplies the highest derivative: for order 2 with three coeffs the sum
            // is coeffs[0]*y'' + coeffs[1]*y' + coeffs[2]*y.
            String[] coeffs = mcDglGew.mcDglFct.mcLinearDglFct.coeff;

            for (int i = 0; i < coeffs.Length; i++)
            {
              SelvaVel.MCExpression.doOperation (out String yp_n_Mul, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, coeffs[i], yp_n [coeffs.Length - i - 1].fctStr);
              SelvaVel.MCExpression.doOperation (out yp_n_LHS_str, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, yp_n_LHS_str, yp_n_Mul);
            }

            // The left side is multiplied by e^-(alpha*t+beta) to divide out the exponential, so
            // that only polynomial and sin/cos parts remain for the coefficient comparison.
            if (mcDglSingleAnsatz.hasExp())
            {
              SelvaVel.MCExpression.doOperation (out expSumStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglSingleAnsatz.alpha, t);
              SelvaVel.MCExpression.doOperation (out expSumStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, expSumStr, mcDglSingleAnsatz.beta);
              SelvaVel.MCExpression.doOperation (out expSumStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, expSumStr, null);
              String expTx = SelvaVel.MCExpression.getPowerFunctionString ("e", expSumStr);

              SelvaVel.MCExpression.doOperation (out yp_n_LHS_str, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, expTx, yp_n_LHS_str);
              yp_n_LHS_str = mcExpressionSimplify.simplify (yp_n_LHS_str).simplified_Str;
              yp_n_LHS_str = mcExpressionPlausibility.checkPlausibility (yp_n_LHS_str);
            }

            ChStr = "0";
            ChLightStr = "0";

            yp_n_LHS_str = mcExpressionSimplify.simplify (yp_n_LHS_str).simplified_Str;

            // For a sin/cos ansatz the simplified left side must be a sum. Each summand is sorted
            // by the first sin or cos symbol in its numerator: that call is replaced with "1", and
            // the rest (over its denominator) is added to ChStr for sin or ChLightStr for cos. A
            // negative sum subtracts instead of adding.
            if (mcDglSingleAnsatz.hasSinCos ())
            {
              SelvaVel.MCExpression.doOperation (out  expSumStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglSingleAnsatz.omega, t);
              SelvaVel.MCExpression.doOperation (out expSumStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, expSumStr, mcDglSingleAnsatz.phi);

              MCPlausibilityTerm mcPlausibilityTerm = mcExpressionPlausibility.getTermTypeData (yp_n_LHS_str);

              if (mcPlausibilityTerm.getTermType () != MCPlausibilityTermType.SUM)
              {
                throw new System.Exception ("Inkonsistenz der Daten bei der Verarbeitung einer partikulären Lösung mit sin()- und cos()-Funktion im Ansatz! - Keine Summe, sondern [" + mcPlausibilityTerm.getTermType().ToString() + "] als Ergebnis!");
              }

              foreach (var x in ((MCPlausibilityTermSum)mcPlausibilityTerm).sumList)
              {
                MatchCollection mc = SelvaVel.MCExpression.rxSymbol.Matches (x.numerator);
                for (int i = 0; i < mc.Count; i++)
                {
                  if (string.Compare (mc[i].Value,"sin") == 0)
                  {
                    // Length of the call text to cut out: 3 letters, 2 brackets and the inner
                    // text. For numerator "3*_C3*t*sin(2*t)" with inner length 3, the length is 8
                    // from index 8, giving "3*_C3*t*1".
                    int brackLength = 3 + 2 + SelvaVel.MCExpression.determineInnerRoundBrackets(x.numerator.Substring(mc[i].Index + 3)).Length;
                    String termStr = x.numerator.Substring(0, mc[i].Index) + "1" + x.numerator.Substring(mc[i].Index + brackLength);

                    if (x.hasDenominator ())
                    {
                      SelvaVel.MCExpression.doOperation (out termStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_DIV, termStr, x.denominator);
                    }
                    SelvaVel.MCExpression.doOperation (out ChStr, mcPlausibilityTerm.negative ? SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MINUS : SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, ChStr, termStr);
                    break;
                  }
                  else if (string.Compare (mc[i].Value, "cos") == 0)
                  {
                    int brackLength = 3 + 2 + SelvaVel.MCExpression.determineInnerRoundBrackets(x.numerator.Substring(mc[i].Index + 3)).Length;
                    String termStr = x.numerator.Substring(0, mc[i].Index) + "1" + x.numerator.Substring(mc[i].Index + brackLength);

                    if (x.hasDenominator ())
                    {
                      SelvaVel.MCExpression.doOperation (out termStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_DIV, termStr, x.denominator);
                    }
                    SelvaVel.MCExpression.doOperation (out ChLightStr, mcPlausibilityTerm.negative ? SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MINUS : SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, ChLightStr, termStr);
                    break;
                  }
                }
              }
            }

            // Without sin/cos the trial left side is compared with the ansatz polynomial, or with
            // "1" when the ansatz has none; success raises this entry's counter once.
            if (! mcDglSingleAnsatz.hasSinCos ())
            {
              SelvaVel.MCPolynom leftSidePoly, rightSidePoly;
              if (mcDglSingleAnsatz.mcPoly == null)
              {
                rightSidePoly = new SelvaVel.MCPolynom (mcExpression, "1", t);
                if (!rightSidePoly.isPolynom(/*forAnalysis:*/true))
                {
                  throw new System.Exception ("Internal Error while checking for Polynom!");
                }
              }
              else rightSidePoly = mcDglSingleAnsatz.mcPoly;
              rightSidePoly.reAssemble();

              leftSidePoly = new SelvaVel.MCPolynom (mcExpressionEvalTmp, yp_n_LHS_str, t);
              if (! leftSidePoly.isPolynom(/*forAnalysis:*/true))
              {
                throw new System.Exception ("Fehler beim Testen des \"leftSidePoly\" auf Polynom!");
              }

              SelvaVel.MCMat.MCMatError matRc = determineCoefficentsFromPolynoms (mcExpressionEvalTmp, leftSidePoly, rightSidePoly, Ci);
              if (matRc != SelvaVel.MCMat.MCMatError.NOERROR)
              {
                rc_str += "\r\nFehler beim Koeffizientenvergleich für die Berechnung der partikulären Lösung aufgetreten: ErrorCode [" + matRc.ToString () + "].";
                return (null);
              }

              mcDglSingleAnsatz.counter++;
            }
            else
            {
              SelvaVel.MCPolynom leftSideSinPoly, leftSideCosPoly, rightSideSinPoly, rightSideCosPoly;

              // The sin right side comes from this entry if it is SIN, otherwise from a linked SIN
              // partner (whose counter is raised), otherwise it is the zero polynomial.
              if (mcDglSingleAnsatz.mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.SIN)
              {
                if (mcDglSingleAnsatz.mcPoly == null)
                {
                  rightSideSinPoly = new SelvaVel.MCPolynom (mcExpression, "1", t);
                  if (! rightSideSinPoly.isPolynom(/*forAnalysis:*/true))
                  {
                    throw new System.Exception ("Internal Error while checking for Polynom!");
                  }
                }
                else rightSideSinPoly = mcDglSingleAnsatz.mcPoly;

                mcDglSingleAnsatz.counter++;
              }
              else
              {
                if (mcDglSingleAnsatz.mcSinCosLink?.mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.SIN)
                {
                  if (mcDglSingleAnsatz.mcSinCosLink.mcPoly == null)
                  {
                    rightSideSinPoly = new SelvaVel.MCPolynom (mcExpression, "1", t);
                    if (! rightSideSinPoly.isPolynom(/*forAnalysis:*/true))
                    {
                      throw new System.Exception ("Internal Error while checking for Polynom!");
                    }
                  }
                  else rightSideSinPoly = mcDglSingleAnsatz.mcSinCosLink.mcPoly;

                  mcDglSingleAnsatz.mcSinCosLink.counter+=1;
                }
                else
                {
                    rightSideSinPoly = new SelvaVel.MCPolynom (mcExpression, "0", t);
                    if (!rightSideSinPoly.isPolynom(/*forAnalysis:*/true))
                    {
                        throw new System.Exception ("Internal Error while checking for Polynom!");
                    }
                }
              }
              rightSideSinPoly.reAssemble();

              // Same choice for the cos right side. Together the two choices raise the counter of
              // each entry in a pair exactly once, because only the SIN member reaches this code.
              if (mcDglSingleAnsatz.mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.COS)
              {
                if (mcDglSingleAnsatz.mcPoly == null)
                {
                  rightSideCosPoly = new SelvaVel.MCPolynom (mcExpression, "1", t);
                  if (! rightSideCosPoly.isPolynom(/*forAnalysis:*/true))
                  {
                    throw new System.Exception ("Internal Error while checking for Polynom!");
                  }
                }
                else rightSideCosPoly = mcDglSingleAnsatz.mcPoly;

                mcDglSingleAnsatz.counter++;
              }
              else
              {
                if (mcDglSingleAnsatz.mcSinCosLink?.mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.COS)
                {
                  if (mcDglSingleAnsatz.mcSinCosLink.mcPoly == null)
                  {
                    rightSideCosPoly = new SelvaVel.MCPolynom (mcExpression, "1", t);
                    if (! rightSideCosPoly.isPolynom(/*forAnalysis:*/true))
                    {
                      throw new System.Exception ("Internal Error while checking for Polynom!");
                    }
                  }
                  else rightSideCosPoly = mcDglSingleAnsatz.mcSinCosLink.mcPoly;

                  mcDglSingleAnsatz.mcSinCosLink.counter+=1;
                }
                else
                {
                    rightSideCosPoly = new SelvaVel.MCPolynom (mcExpression, "0", t);
                    if (!rightSideCosPoly.isPolynom(/*forAnalysis:*/true))
                    {
                        throw new System.Exception ("Internal Error while checking for Polynom!");
                    }
                }
              }
              rightSideCosPoly.reAssemble();

              leftSideSinPoly = new SelvaVel.MCPolynom (mcExpressionEvalTmp, ChStr, t);
              if (! leftSideSinPoly.isPolynom(/*forAnalysis:*/true))
              {
                throw new System.Exception ("Fehler beim Testen des \"leftSideSinPoly\" auf Polynom!");
              }

              leftSideCosPoly = new SelvaVel.MCPolynom (mcExpressionEvalTmp, ChLightStr, t);
              if (! leftSideCosPoly.isPolynom(/*forAnalysis:*/true))
              {
                throw new System.Exception ("Fehler beim Testen des \"leftSideCosPoly\" auf Polynom!");
              }

              SelvaVel.MCMat.MCMatError matRc = determineCoefficentsFromPolynoms (mcExpressionEvalTmp, leftSideSinPoly, leftSideCosPoly, rightSideSinPoly, rightSideCosPoly, Ci);
              if (matRc != SelvaVel.MCMat.MCMatError.NOERROR)
              {
                rc_str += "\r\nFehler beim Koeffizientenvergleich für die Berechnung der partikulären Lösung aufgetreten (SinCos-Ausdruck): ErrorCode [" + matRc.ToString () + "].";
                return (null);
              }
            }

            // Every Ci is passed through alterGanzzahlWithTolerance before its value is tested
            // below for 0 and ±1.
            for (int i=0; i<Ci.Length; i++)
            {
              Ci[i].alterGanzzahlWithTolerance (Const_GJP_DefaultSingularityValue);
            }

            String ypPolyLeftStr = "0";
            String ypPolyRightStr = "0";
            String ypPolySinTx = "0";
            String ypPolyCosTx = "0";

            String sinExp = "0";

            String totalTxPart = "0";

            // Ci in the first half build the polynomial that multiplies sin, Ci in the second half
            // the one that multiplies cos. Zero values are left out, ±1 become bare powers of t
            // with a sign, and other values enter by name, since the numbers travel in Ci_List.
            if (mcDglSingleAnsatz.hasSinCos ())
            {
              SelvaVel.MCExpression.doOperation (out sinExp, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglSingleAnsatz.omega, t);
              SelvaVel.MCExpression.doOperation (out sinExp, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, sinExp, mcDglSingleAnsatz.phi);

              ypPolySinTx = "sin(" + sinExp + ")";
              ypPolyCosTx = "cos(" + sinExp + ")";

              for (int i = 0; i < Ci.Length; i++)
              {
                if (SelvaVel.MCScalar.abs (Ci [i]) != 0)
                {
                  if (i < Ci.Length / 2)
                  {
                    String addStr;
                    if (SelvaVel.MCScalar.abs (Ci [i]) == 1)
                    {
                      addStr = getPowerFunctionString (t, i+symmetricCounter);
                      if (Ci[i].d_value < 0) SelvaVel.MCExpression.doOperation (out addStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, addStr, null);
                    }
                    else
                    {
                      SelvaVel.MCExpression.doOperation (out addStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, Ci [i].name, getPowerFunctionString (t, i+symmetricCounter));
                    }
                    SelvaVel.MCExpression.doOperation (out ypPolyLeftStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, ypPolyLeftStr, addStr);
                  }
                  else
                  {
                    String addStr;
                    if (SelvaVel.MCScalar.abs (Ci [i]) == 1)
                    {
                      addStr = getPowerFunctionString (t, i - Ci.Length / 2 + symmetricCounter);
                      if (Ci [i].d_value < 0) SelvaVel.MCExpression.doOperation (out addStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS,addStr, null);
                    }
                    else
                    {
                      SelvaVel.MCExpression.doOperation (out addStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL,Ci [i].name, getPowerFunctionString (t, i - Ci.Length / 2+symmetricCounter));
                    }
                    SelvaVel.MCExpression.doOperation (out ypPolyRightStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, ypPolyRightStr, addStr);
                  }
                }
              }

              // Multiplies back e^(alpha*t) with alpha taken from the ansatz.
              if (mcDglSingleAnsatz.hasExp())
              {
                SelvaVel.MCExpression.doOperation (out String alphaxExp, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglSingleAnsatz.alpha, t);
                String expFactorStr = getPowerFunctionString ("e", alphaxExp);

                SelvaVel.MCExpression.doOperation (out ypPolyLeftStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, ypPolyLeftStr, expFactorStr);
                SelvaVel.MCExpression.doOperation (out ypPolyRightStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, ypPolyRightStr, expFactorStr);
              }

              SelvaVel.MCExpression.doOperation (out String ypPolyLeftSin, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, ypPolyLeftStr, ypPolySinTx);
              SelvaVel.MCExpression.doOperation (out String ypPolyRightCos, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, ypPolyRightStr, ypPolyCosTx);
              SelvaVel.MCExpression.doOperation (out totalTxPart, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, ypPolyLeftSin, ypPolyRightCos);

            }
            else
            {
              // Without sin/cos all Ci build one polynomial with the same rules for 0, ±1 and
              // named values.
              for (int i = 0; i < Ci.Length; i++)
              {
                if (SelvaVel.MCScalar.abs (Ci [i]) != 0)
                {
                  String addStr;
                  if (SelvaVel.MCScalar.abs (Ci [i]) == 1)
                  {
                    addStr = getPowerFunctionString (t, i+symmetricCounter);
                    if (Ci[i].d_value < 0) SelvaVel.MCExpression.doOperation (out addStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, addStr, null);
                  }
                  else
                  {
                    SelvaVel.MCExpression.doOperation (out addStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, Ci [i].name, getPowerFunctionString (t, i+symmetricCounter));
                  }

                  SelvaVel.MCExpression.doOperation (out ypPolyLeftStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, ypPolyLeftStr, addStr);
                }
              }

              if (mcDglSingleAnsatz.hasExp())
              {
                SelvaVel.MCExpression.doOperation (out String alphaxExp, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglSingleAnsatz.alpha, t);
                String expFactorStr = getPowerFunctionString ("e", alphaxExp);
                SelvaVel.MCExpression.doOperation (out ypPolyLeftStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_MUL, ypPolyLeftStr, expFactorStr);
              }

              totalTxPart = ypPolyLeftStr;
            }

            SelvaVel.MCExpression.doOperation (out solStr, SelvaVel.MCExpression.MCExprSymbolicOp.MCOP_PLUS, solStr, totalTxPart);

            for (int i=0; i<Ci.Length; i++)
            {
              Ci_List.Add (Ci [i]);
            }

            // The next ansatz's names continue after the ones used here, so names never repeat
            // within solStr.
            Ci_Start += Ci.Length;
          }
        }
      }

      // Each entry must have been counted exactly once: unlinked entries by their own solve, pairs
      // through the SIN member. Any other count means rtList was handled inconsistently.
      foreach (MCDglSingleAnsatz mcDglSingleAnsatz in rtList)
      {
        if (mcDglSingleAnsatz.counter != 1)
        {
          rc_str += "\r\nFehler beim abschließenden Selbst-Check des Ansatzverfahrens entdeckt! Die globale Ansatz-Liste wurde nicht konsistent bearbeitet!\r\n\ncounter=["+mcDglSingleAnsatz.counter.ToString()+"]\r\nAnsatz: ["+mcDglSingleAnsatz.assembleAnsatzStr()+"]";
          return (null);
        }
      }

      // Ci that no longer appear in solStr (values 0 or ±1) are dropped, and the others are
      // renamed in order from order+1. For example, with _C3 dropped, _C4 becomes _C3. Because of
      // i-- each name follows the position in the shortened list.
      Ci_Start = mcDglGew.mcDglFct.nth_order + 1;
      for (int i=0; i<Ci_List.Count; i++)
      {
        SelvaVel.MCScalar sc = Ci_List [i];
        if (!SelvaVel.MCExpression.containsSymbol (sc.name, solStr))
        {
          Ci_List.RemoveAt(i--);
          continue;
        }

        String newName = getCiName (mcDglGew, Ci_Start, 0, i);

        if (string.Compare (sc.name, newName) != 0)
        {
          SelvaVel.MCExpression.exchangeSymbols (ref solStr, sc.name, newName);
          sc.name = newName;
        }
      }

      // The solution is returned as an additional function "yP" that carries its own Ci scalars
      // with their numeric values.
      MCAddDglFct mcAddDglFct = new MCAddDglFct ("yP");
      mcAddDglFct.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL;
      mcAddDglFct.mcFct.fctStr = solStr;
      mcAddDglFct.mcScalarList = Ci_List;
      
      return (mcAddDglFct);
    }

    /// <summary>
    /// Builds and solves an N×N linear system for the Ci, with N = Ci.Length. Row i compares the
    /// coefficients of t^i, and column j takes the part of that left-side coefficient that is
    /// linear in Ci[j]. Example: for y''+y=t with yP=_C3+_C4*t, rows give _C3=0 and _C4=1. Only
    /// powers 0 to N-1 are compared.
    /// </summary>
    public static SelvaVel.MCMat.MCMatError determineCoefficentsFromPolynoms (SelvaVel.MCExpressionEval mcExpressionEval, SelvaVel.MCPolynom leftSidePoly, SelvaVel.MCPolynom rightSidePoly, SelvaVel.MCScalar[] Ci)
    {
      int N = Ci.Length;
      SelvaVel.MCMat mcMatLeftSide = new SelvaVel.MCMat ("Koeff.Glg.System", N, N, false);
      SelvaVel.MCMat mcMatUnknowns = new SelvaVel.MCMat ("Koeff.Vector", N, 1, false);
      SelvaVel.MCMat mcMatRightSide = new SelvaVel.MCMat ("RightSideVector", N, 1, false);

      // Zero fill first, so matrix entries and right-side powers that no element matches stay
      // empty.
      emptyFill (mcMatLeftSide);
      emptyFill (mcMatUnknowns);
      emptyFill (mcMatRightSide);

      for (int i = 0; i < mcMatLeftSide.rows; i++)
      {
        for (int j = 0; j < mcMatLeftSide.columns; j++)
        {
          for (int k = 0; k < leftSidePoly.elements.Count; k++)
          {
            if (leftSidePoly.elements [k].isOfPower (i))
            {
              // The left coefficient string is parsed as a polynomial in Ci[j]; only its first
              // element is checked for power 1, and the first matching element of power i ends the
              // search.
              SelvaVel.MCPolynom leftCoeffPoly = new SelvaVel.MCPolynom (mcExpressionEval, leftSidePoly.elements [k].coeffStr, Ci[j].name);
              if (leftCoeffPoly.isPolynom(/*forAnalysis:*/true) && (leftCoeffPoly.elements[0].isOfPower (1)))
              {
                mcMatLeftSide.m [i, j] = leftCoeffPoly.elements [0].coefficient;
                break;
              }
            }
          }
        }

        for (int j = 0; j < rightSidePoly.elements.Count; j++)
        {
          if (rightSidePoly.elements [j].isOfPower (i))
          {
            mcMatRightSide.m [i, 0] = rightSidePoly.elements [j].coefficient;
            break;
          }
        }
      }

      // Evaluating both matrices turns the coefficient expressions into numbers before the
      // Gauss-Jordan solve.
      mcMatLeftSide = mcExpressionEval.eval (mcMatLeftSide).mcMat;
      mcMatRightSide = mcExpressionEval.eval (mcMatRightSide).mcMat;

      var matRc = (SelvaVel.MCMat.solve (mcMatLeftSide, mcMatUnknowns, mcMatRightSide, SelvaVel.MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP, Const_GJP_SolverTolerance));
      if (matRc != SelvaVel.MCMat.MCMatError.NOERROR)
      {
        return (matRc);
      }

      // Solved values are written into the Ci scalars themselves, which the caller then reads.
      for (int i = 0; i < mcMatUnknowns.rows; i++)
      {
        Ci[i].getNumericValueFrom(mcMatUnknowns.m [i,0]);
      }

      return (SelvaVel.MCMat.MCMatError.NOERROR);
    }

    /// <summary>
    /// Sin/cos version of the comparison: rows 0 to N/2-1 compare powers i in the sin parts, and
    /// rows N/2 to N-1 compare powers i-N/2 in the cos parts. With N 2, row 0 is the constant of
    /// the sin part and row 1 the constant of the cos part.
    /// </summary>
    public static SelvaVel.MCMat.MCMatError determineCoefficentsFromPolynoms (SelvaVel.MCExpressionEval mcExpressionEval, SelvaVel.MCPolynom leftSideSinPoly, SelvaVel.MCPolynom leftSideCosPoly, SelvaVel.MCPolynom rightSideSinPoly, SelvaVel.MCPolynom rightSideCosPoly, SelvaVel.MCScalar[] Ci)
    {
      int N = Ci.Length;
      SelvaVel.MCMat mcMatLeftSide = new SelvaVel.MCMat ("Koeff.Glg.System", N, N, false);
      SelvaVel.MCMat mcMatUnknowns = new SelvaVel.MCMat ("Koeff.Vector", N, 1, false);
      SelvaVel.MCMat mcMatRightSide = new SelvaVel.MCMat ("RightSideVector", N, 1, false);

      emptyFill (mcMatLeftSide);
      emptyFill (mcMatUnknowns);
      emptyFill (mcMatRightSide);

      for (int i = 0; i < mcMatLeftSide.rows; i++)
      {
        if (i < N / 2)
        {
          for (int j = 0; j < mcMatLeftSide.columns; j++)
          {
            for (int k = 0; k < leftSideSinPoly.elements.Count; k++)
            {
              if (leftSideSinPoly.elements [k].isOfPower (i))
              {
                SelvaVel.MCPolynom leftCoeffPoly = new SelvaVel.MCPolynom (mcExpressionEval, leftSideSinPoly.elements [k].coeffStr, Ci[j].name);
                if (leftCoeffPoly.isPolynom(/*forAnalysis:*/true) && (leftCoeffPoly.elements [0].isOfPower (1)))
                {
                  mcMatLeftSide.m [i, j] = leftCoeffPoly.elements [0].coefficient;
                  break;
                }
              }
            }
          }
        }
        else
        {
          for (int j = 0; j < mcMatLeftSide.columns; j++)
          {
            for (int k = 0; k < leftSideCosPoly.elements.Count; k++)
            {
              if (leftSideCosPoly.elements [k].isOfPower (i - N / 2))
              {
                SelvaVel.MCPolynom leftCoeffPoly = new SelvaVel.MCPolynom (mcExpressionEval, leftSideCosPoly.elements [k].coeffStr, Ci[j].name);
                if (leftCoeffPoly.isPolynom(/*forAnalysis:*/true) && (leftCoeffPoly.elements [0].isOfPower (1)))
                {
                  mcMatLeftSide.m [i, j] = leftCoeffPoly.elements [0].coefficient;
                  break;
                }
              }
            }
          }
        }

        // The right side uses the same split: sin polynomial for the first half of the rows, cos
        // polynomial for the second half, shifted by N/2.
        if (i < N / 2)
        {
          for (int j = 0; j < rightSideSinPoly.elements.Count; j++)
          {
            if (rightSideSinPoly.elements [j].isOfPower (i))
            {
              mcMatRightSide.m [i, 0] = rightSideSinPoly.elements [j].coefficient;
              break;
            }
          }
        }
        else
        {
          for (int j = 0; j < rightSideCosPoly.elements.Count; j++)
          {
            if (rightSideCosPoly.elements [j].isOfPower (i - N / 2))
            {
              mcMatRightSide.m [i, 0] = rightSideCosPoly.elements [j].coefficient;
              break;
            }
          }
        }
      }

      // Both matrices are evaluated numerically and solved with the same Gauss-Jordan call and
      // tolerance as the polynomial-only overload.
      mcMatLeftSide = mcExpressionEval.eval (mcMatLeftSide).mcMat;
      mcMatRightSide = mcExpressionEval.eval (mcMatRightSide).mcMat;

      var matRc = (SelvaVel.MCMat.solve (mcMatLeftSide, mcMatUnknowns, mcMatRightSide, SelvaVel.MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP, Const_GJP_SolverTolerance));
      if (matRc != SelvaVel.MCMat.MCMatError.NOERROR)
      {
        return (matRc);
      }

      for (int i = 0; i < mcMatUnknowns.rows; i++)
      {
        Ci[i].getNumericValueFrom(mcMatUnknowns.m [i,0]);
      }

      return (SelvaVel.MCMat.MCMatError.NOERROR);
    }


  }

}
