/*
 * Several equation-solving steps are nested in MCExpressionEquation. Each takes the left and right
 * side strings, usually forms their difference, rewrites it and returns an MCEquStepDescription
 * with new sides, swapping them when sideIdForFct is RIGHT. The trig step chains several
 * sub-steps. It appends its intermediate results to the shared MCEquation and rereads the latest
 * sides between them, then ends in a substitution; its identity tables hold formula strings with a
 * as the argument. The square-root steps move summands with a square-rooted radicand to one side
 * and square both sides, and the trivial-solutions step tests fixed candidate values by numeric
 * evaluation.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
  public partial class MCExpressionEquation
  {
    //////////////////////////////////----------- new Projekt !!! trig-funcs, which are exchanged with radical functions ------------------------
    public partial class MCEquStep_mergeTrigFunctions : MCEquStep
    {
      /// <summary>
      /// The numeric values double as row indices into the four-row tables below, so SIN..COT must
      /// stay 0..3 in the tables' row order.
      /// </summary>
      private enum MCEquTrigFctIndex { UNDEF = -1, SIN = 0, COS = 1, TAN = 2, COT = 3 };
      /// <summary>
      /// Values 0..3 are the column indices of trigFctName, as in sin, sinh, asin and arsinh within
      /// one row; only STANDARD and HYP lead to a rewritten equation in doStep, while UNDEF and the
      /// arcus and area groups return null.
      /// </summary>
      private enum MCEquTrigGroup { UNDEF = -1, STANDARD = 0, HYP = 1, ARCUS_STD = 2, AREA_HYP = 3 };

      /// <summary>
      /// Per-occurrence record of a trig function found in the difference term, with alpha holding
      /// its argument as a string; the default constructor leaves multiplier at 0.0 and
      /// alphaPolynom null, so both must be set before they are relied on.
      /// </summary>
      private class MCTrigStepFctInfo : MCEquFctDependence
      {
        public string alpha;
        public double multiplier;
        public MCPolynom alphaPolynom;

        public MCTrigStepFctInfo() : base() { alpha = string.Empty; multiplier = 0.0; alphaPolynom = null; }
        /// <summary>
        /// This constructor always tags the entry as SEPARATED_SIDE and stores the given argument
        /// string in alpha.
        /// </summary>
        public MCTrigStepFctInfo(MCEquSymTab mcSym, int p, int l, string a) : base(mcSym, MCEquSideId.SEPARATED_SIDE, p, l) { alpha = a; multiplier = 0.0; alphaPolynom = null; }
      }

      /// <summary>
      /// This step needs both sides at once, so the single-side entry point always throws and
      /// callers must use doStep.
      /// </summary>
      public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
      {
        throw new Exception(
          "Fehlerhafter call der Methode doStepOnOneSide() in StepType ["
          + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
      }

      /// <summary>
      /// Rewrites reciprocal functions first and unifies arguments as integer multiples of one
      /// alpha, splitting sums inside arguments if needed. It then converts everything to one main
      /// function and substitutes that function of alpha with a fresh z scalar. Intermediate
      /// results are appended to mcEqu as steps of the form f = 0, and only the substitution
      /// description is returned. A null result can follow steps that are already recorded.
      /// </summary>
      public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
      {
        // exchange
        //  sec, cosec and cotan Functions //////////////////
        //  1/cos,       1/sin,     1/tan
        MCEquStepDescription eS1 = new MCEquStep_exchangeSecCosecFunctions(T, xn, mcEqu, TPlb, MCEquSideId.LEFT).doStep(fL, fR);
        // The sec/cosec step is added unconditionally, and the sides are then re-read from mcEqu,
        // so all following work starts from that step's output instead of the incoming fL and fR.
        mcEqu.AddStep(eS1);

        string fctXStr = "0";
        fL = mcEqu.getLatestLeftInfo();
        fR = mcEqu.getLatestRightInfo();
        // The chosen side minus the other side forms fctXStr; with LEFT, sin(2x) = 1 gives
        // sin(2x)-1. Every step recorded below stores it as fctXStr = 0 and swaps it back when the
        // chosen side is RIGHT.
        if (sideIdForFct == MCEquSideId.LEFT)
          MCExpression.doOperation(out fctXStr, MCExprSymbolicOp.MCOP_MINUS, fL.fctStr, fR.fctStr);
        else
          MCExpression.doOperation(out fctXStr, MCExprSymbolicOp.MCOP_MINUS, fR.fctStr, fL.fctStr);
        fctXStr = TPlb.checkPlausibility(fctXStr);

        List<MCTrigStepFctInfo> topTrigFctList = getTopTrigFctList(fctXStr);
        MCEquTrigGroup trigGroup = getEquationsTrigGroup(topTrigFctList);
        switch (trigGroup)
        {
          case MCEquTrigGroup.UNDEF:
            return null;
          case MCEquTrigGroup.STANDARD:
          case MCEquTrigGroup.HYP:
            string alphaStr, hG;

            // When no common alpha comes out of the arguments directly, sums inside the arguments
            // are split into separate functions, the split form is recorded as its own step, and
            // the alpha search is retried once on a freshly built list.
            if (!getMultipleAlphasOutOfStdTrigArgs(trigGroup, topTrigFctList, out alphaStr))
            {
              /////////////////////////////// Hyperbolicus - getrennt - sin,cos, tan, cotan ////////////////////////////////
              topTrigFctList = getTopTrigFctList(fctXStr);
              if (filterAlphaAndBetaFromTrigFcts(trigGroup, topTrigFctList, fctXStr, out hG) == 0)
              { // okay, wir wollten ja abspalten, aber das hat aber nichts gebracht, also..
                return null;
              }
              // hG carries the split expression and replaces fctXStr for all later work.
              fctXStr = hG;

              eS1 = new MCEquStepDescription(getCopy());
              eS1.fL = new MCEquLRInfo(fctXStr);
              eS1.fR = new MCEquLRInfo("0");
              if (trigGroup == MCEquTrigGroup.STANDARD)
                eS1.mcEquStep.infoStr = "Trennen von Trig.-Fkt'en mit Summen in ihrem Argument zu getrennten Trig.-Funktionen";
              else
                eS1.mcEquStep.infoStr = "Trennen von Hyperbolicus-Fkt'en mit Summen in ihrem Argument zu getrennten Hyp.-Funktionen";
              if (sideIdForFct == MCEquSideId.RIGHT)
                eS1.swapLR();
              mcEqu.AddStep(eS1);

              topTrigFctList = getTopTrigFctList(fctXStr);
              // The split step stays recorded even when this retry fails and null is returned.
              if (!getMultipleAlphasOutOfStdTrigArgs(trigGroup, topTrigFctList, out alphaStr)) // has _not_ worked
                return null;
            }

            // fctXStr is taken from hG in any case, but a step is recorded only for a positive
            // count of rewritten functions.
            int mXinArgs = exchangeMultipleAlphasTrigFcts(trigGroup, topTrigFctList, fctXStr, alphaStr, out hG);
            fctXStr = TPlb.checkPlausibility(hG);

            if (mXinArgs > 0)
            {
              eS1 = new MCEquStepDescription(getCopy());
              eS1.fL = new MCEquLRInfo(fctXStr);
              eS1.fR = new MCEquLRInfo("0");
              if (trigGroup == MCEquTrigGroup.STANDARD)
                eS1.mcEquStep.infoStr = "Ersetzen von Trig.-Fkt'en mit ganzen Arguments-Vielfachen von α=["
                                        + MCExpression.limitedOnEPSL(alphaStr, 64) + "]";
              else
                eS1.mcEquStep.infoStr = "Ersetzen von Hyperbolicus-Fkt'en mit ganzen Arguments-Vielfachen von α=["
                                        + MCExpression.limitedOnEPSL(alphaStr, 64) + "]";

              if (sideIdForFct == MCEquSideId.RIGHT)
                eS1.swapLR();
              mcEqu.AddStep(eS1);
            }

            topTrigFctList = getTopTrigFctList(fctXStr);
            // The main function is chosen from the list rebuilt on the alpha-based term; it is
            // both the conversion target and the function that gets substituted.
            MCEquTrigFctIndex mainTrigFctIndex = determineMainTrigFct(topTrigFctList, fctXStr);

            // A positive return value records a step whose text names the main function via
            // trigFctName[main, group], giving sin for (SIN, STANDARD) or cosh for (COS, HYP).
            int altXbyY = exchangeTrigFctsToMainTrigFct(mainTrigFctIndex,
                                                        trigGroup, topTrigFctList,
                                                        fctXStr, out hG);
            fctXStr = TPlb.checkPlausibility(hG);
            if (altXbyY > 0)
            {
              eS1 = new MCEquStepDescription(getCopy());
              eS1.fL = new MCEquLRInfo(fctXStr);
              eS1.fR = new MCEquLRInfo("0");
              eS1.mcEquStep.infoStr = "Umwandlung in eine reine [" + trigFctName[(int)mainTrigFctIndex, (int)trigGroup]
                                      + "()]-Funktionsgleichung";
              // diese letzte Umwandlung kann auftreten, wenn z.B.:
              // sin(2x) -1/2 * sin(x)=1 darin sin(2x) ist und sin(x) NUR x als Argument hat...
              if (sideIdForFct == MCEquSideId.RIGHT)
                eS1.swapLR();
              mcEqu.AddStep(eS1);
            }

            MCEquSymTab substFct;
            // The main function must exist as an application symbol; if the lookup returns null,
            // the exception message carries both indices for diagnosis.
            if ((substFct = isEquationApplicationSymbol(trigFctName[(int)mainTrigFctIndex, (int)trigGroup])) == null)
              throw (new Exception("Interner Fehler: Zu der Funktion["
                                   + trigFctName[(int)mainTrigFctIndex, (int)trigGroup]
                                   + "] konnte kein Symbol-Eintrag gefunden werden!\r\nmainTrigFctIndex=["
                                   + ((int)mainTrigFctIndex).ToString() + "]\r\ntrigGroup=["
                                   + ((int)trigGroup).ToString() + "]"));
            // The next free substitution scalar is taken from T and is tied, together with xn, the
            // main function's symbol and alphaStr, into mcEquTrigSubstitution.
            MCScalar substZScalar = T.getNextFreeSubstitutionZScalar();
            mcEquTrigSubstitution = new MCEquTrigSubstitution(mcEqu.xn, substFct, alphaStr, substZScalar);
            fL = mcEqu.getLatestLeftInfo();
            fR = mcEqu.getLatestRightInfo();
            // The substitution step runs on the latest sides from mcEqu, which include every step
            // recorded above; its description is returned to the caller, not added here.
            eS1 = new MCEquStep_substituteFunctions(T, xn, mcEqu, mcEquTrigSubstitution, TPlb, MCEquSideId.LEFT).doStep(fL, fR);
            // This PARTIALLY_CORRECT comment is attached each time this path reaches the
            // substitution, independent of what eS1 holds.
            mcEqu.AddComment(new MCEquation.MCEquComment("Aufgrund von trigonometrischen Funktionen, die für das Auflösen nach ["
                                                         + xn
                                                         + "] umgeformt wurden - teils ersetzt, quadriert und substituiert wurden - können am Ende Lösungen erscheinen, die eingesetzt in die ursprüngliche Gleichung keine Lösungen mehr darstellen!",
                                                         MCEquation.MCEquComment.MCConsequence.PARTIALLY_CORRECT));
            return eS1;
          case MCEquTrigGroup.ARCUS_STD:
          case MCEquTrigGroup.AREA_HYP:
            return null;
          default:
            // Reachable only for a trigGroup value outside the declared enum members.
            throw (new Exception("Interner Fehler!\r\nUncovered case der trigGroup=[" + trigGroup.ToString() + "]"));
        }
      }

      #region DATA to preserve...
      /// <summary>
      /// Rows follow MCEquTrigFctIndex and columns MCEquTrigGroup, so
      /// trigFctName[(int)MCEquTrigFctIndex.COS, (int)MCEquTrigGroup.HYP] is "cosh".
      /// </summary>
      static private string[,] trigFctName = {
        { "sin", "sinh", "asin", "arsinh" },
        { "cos", "cosh", "acos", "arcosh" },
        { "tan", "tanh", "atan", "artanh" },
        { "cot", "coth", "acot", "arcoth" }
      };

      /// <summary>
      /// The row is the function being replaced and the column the function it is written in, with
      /// a as the shared argument. The diagonal holds the function itself, and [COS, TAN] gives
      /// cos(a) = 1/sqrt(1+sqr(tan(a))); every radical takes the positive root.
      /// </summary>
      static private string[,] stdTrigExchange = {
        { "sin(a)", "sqrt(1-sqr(cos(a)))", "tan(a)/sqrt(1+sqr(tan(a)))", "1/sqrt(1+sqr(cot(a)))" },
        { "sqrt(1-sqr(sin(a)))", "cos(a)", "1/sqrt(1+sqr(tan(a)))", "cot(a)/sqrt(1+sqr(cot(a)))" },
        { "sin(a)/sqrt(1-sqr(sin(a)))", "sqrt(1-sqr(cos(a)))/cos(a)", "tan(a)", "1/cot(a)" },
        { "sqrt(1-sqr(sin(a)))/sin(a)", "cos(a)/sqrt(1-sqr(cos(a)))", "1/tan(a)", "cot(a)" }
      };
      // links steht das Exchange of f(a); z.B.: sin() <=> f(cos()) = sqrt(1-sqr(cos(a)))
      // rechts steht die Ausgangsvariable a

      static private string[,] stdTrigOfMultipleArgs = {
        { "sqrt((1-cos(a))/2)", "sin(a)", "2*sin(a)*cos(a)", "3*sin(a)-4*pow(sin(a),3)", "8*pow(cos(a),3)*sin(a)-4*cos(a)*sin(a)" },
        // <=> sin(2*a), sin(3*a) (da Hürden mit Terme dritter Klammer), und sin(4*a)
        { "sqrt((1+cos(a))/2)", "cos(a)", "sqr(cos(a))-sqr(sin(a))", "4*pow(cos(a),3)-3*cos(a)", "8*pow(cos(a),4)-8*sqr(cos(a))+1" },
        //                         1*a        cos(2*a)            cos(3*a)            cos(4*a)
        { "sqrt((1-cos(a))/(1+cos(a)))", "tan(a)", "2*tan(a)/(1-sqr(tan(a)))", "(3*tan(a)-pow(tan(a),3))/(1-3*sqr(tan(a)))", "(4*tan(a)-4*pow(tan(a),3))/(1-6*sqr(tan(a))+pow(tan(a),4))" },
        //                                                                                         tan(2*a)           tan(3*a),                   tan(4*a)
        { "sqrt((1+cos(a))/(1-cos(a)))", "cot(a)", "(sqr(cot(a))-1)/(2*cot(a))", "(pow(cot(a),3)-3*cot(a))/(3*sqr(cot(a))-1)", "(pow(cot(a),4)-6*sqr(cot(a))+1)/(4*pow(cot(a),3)-4*cot(a))" }
        //                                 cot(2*a)             cot(3*a)           cot(4*a)
      };

      /// <summary>
      /// Addition theorems for sin, cos, tan and cot of (_a+_b), in MCEquTrigFctIndex order; the
      /// placeholders _a and _b are distinct from the plain a used in the other tables.
      /// </summary>
      static private string[] stdTrigSumAlphaBeta = {
        "sin(_a)*cos(_b)+cos(_a)*sin(_b)", "cos(_a)*cos(_b)-sin(_a)*sin(_b)", "(tan(_a)+tan(_b))/(1-tan(_a)*tan(_b))", "(cot(_a)*cot(_b)-1)/(cot(_b)+cot(_a))"
      };


      /// <summary>
      /// Same layout as stdTrigExchange for sinh..coth, built on sqr(cosh)-sqr(sinh)=1; [SIN, COS]
      /// is sinh(a) = sqrt(sqr(cosh(a))-1), which matches sinh(a) only where it is not negative.
      /// </summary>
      static private string[,] hypTrigExchange = {
        { "sinh(a)", "sqrt(sqr(cosh(a))-1)", "tanh(a)/sqrt(1-sqr(tanh(a)))", "1/sqrt(sqr(coth(a))-1)" },
        { "sqrt(sqr(sinh(a))+1)", "cosh(a)", "1/sqrt(1-sqr(tanh(a)))", "coth(a)/sqrt(sqr(coth(a))-1)" },
        { "sinh(a)/sqrt(sqr(sinh(a))+1)", "sqrt(sqr(cosh(a))-1)/cosh(a)", "tanh(a)", "1/coth(a)" },
        { "sqrt(sqr(sinh(a))+1)/sinh(a)", "cosh(a)/sqrt(sqr(cosh(a))-1)", "1/tanh(a)", "coth(a)" }
      };
      // links steht das Exchange of f(a); z.B.: sin() <=> f(cos()) = sqrt(1-sqr(cos(a)))
      // rechts steht die Ausgangsvariable a

      static private string[,] hypTrigOfMultipleArgs = {
        { "sqrt((cosh(a)-1)/2)", "sinh(a)", "2*sinh(a)*cosh(a)" },
        { "sqrt((cosh(a)+1)/2)", "cosh(a)", "sqr(sinh(a))+sqr(cosh(a))" },
        { "sinh(a)/(cosh(a)+1)", "tanh(a)", "2*tanh(a)/(1+sqr(tanh(a)))" },
        { "sinh(a)/(cosh(a)-1)", "coth(a)", "(1+sqr(coth(a)))/(2*coth(a))" }
      };

      /// <summary>
      /// Hyperbolic counterparts of stdTrigSumAlphaBeta in the same order; cosh and tanh carry a
      /// plus where the circular forms carry a minus.
      /// </summary>
      static private string[] hypTrigSumAlphaBeta = {
        "sinh(_a)*cosh(_b)+cosh(_a)*sinh(_b)", "cosh(_a)*cosh(_b)+sinh(_a)*sinh(_b)",
        "(tanh(_a)+tanh(_b))/(1+tanh(_a)*tanh(_b))", "(1+coth(_a)*coth(_b))/(coth(_b)+coth(_a))"
      };
      #endregion

      public override MCEquStepType getEquationStepType()
      {
        return MCEquStepType.MERGE_TRIG_FUNCTIONS;
      }
    }


    // ------------------------------------------------------------------------------------
    public class MCEquStep_prepareSquareRootedPolynom : MCEquStep
    {
      // instance data
      private MCExpressionPlausibility TPlb;
      /// <summary>
      /// mcEqu and TPlb are shared references, and copies made through copyTo point at the same
      /// equation and plausibility checker.
      /// </summary>
      private MCEquation mcEqu;
      /// <summary>
      /// Selects the side that receives the radical summands; RIGHT produces the same split with
      /// the sides swapped at the end.
      /// </summary>
      public MCEquSideId sideIdForFct;

      public MCEquStep_prepareSquareRootedPolynom(MCExpressionEquation mcTEE, string xnStr,
                                                  MCEquation equ, MCExpressionPlausibility mcTPlb, MCEquSideId sideIdFF = MCEquSideId.LEFT) :
        base(mcTEE, xnStr)
      {
        TPlb = mcTPlb; mcEqu = equ; sideIdForFct = sideIdFF;
      }

      // der leere Construktor...
      public MCEquStep_prepareSquareRootedPolynom() :
        base( null, string.Empty )
      {
        // All references stay null and the side UNDEF until copyTo fills them, which is how
        // getCopy uses this constructor.
        TPlb = null; mcEqu = null; sideIdForFct = MCEquSideId.UNDEF;
      }

      /////////////////////////////////////////////////////////////////////////////////
      //  copy constructor
      public MCEquStep_prepareSquareRootedPolynom(MCExpressionEquation.MCEquStep_prepareSquareRootedPolynom cp)
      {
        // All fields are set by copyTo, which starts with base.copyTo.
        cp.copyTo(this);
      }
      //////////////////////////////////
      public override MCEquStep getCopy()
      {
        MCEquStep_prepareSquareRootedPolynom tmpStepStruct = new MCEquStep_prepareSquareRootedPolynom();
        copyTo(tmpStepStruct);
        return tmpStepStruct;
      }
      //////////////////////////////////
      public void copyTo(MCEquStep_prepareSquareRootedPolynom cp)
      {
        // Base fields are copied first, then this class's three fields; the references are shared,
        // not cloned.
        base.copyTo(cp);

        cp.TPlb = this.TPlb;
        cp.mcEqu = this.mcEqu;
        cp.sideIdForFct = this.sideIdForFct;
      }

      /// <summary>
      /// Prüft, ob der Term eine Quadratwurzel eines von xn abhängigen Polynoms ("wurzelnder Grundterm") enthält!
      /// </summary>
      /// <returns>true, wenn der "wurzelnde Grundterm" gefunden wurde; false, wenn nicht;
      /// null, wenn der gefundene "wurzelnde Grundterm" NICHT mit basicMultiplier übereinstimmt!</returns>
      /// <param name="str">X-string to Test...</param>
      private bool? hasSquareRootedTerm(MCExpressionEval mcExpressionEval, string str, ref string basicMultiplier)
      {
        // Splits str into basis and exponent, evaluates the exponent and tests its value with
        // isSquareRooted; the basis must also depend on xn and form a polynomial. The first hit
        // fixes basicMultiplier, and later hits must match it mathematically: basis x+1 followed
        // by basis x+1 passes, while x+1 followed by x-2 returns null.
        bool squareRootedFound = false;

        string basisThing, exponentThing;
        T.isSinglePowerFunction(str, out basisThing, out exponentThing, false);
        // Only an exponent that evaluates to a real scalar can count as a hit.
        MCSymTab symTab2 = mcExpressionEval.eval(exponentThing, 0);
        bool exponent2Is1_x = (symTab2.isRealScalar() && MCExpression.isSquareRooted(symTab2.mcScalar.d_value)) ? true : false;

        MCPolynom basisPolynom = new MCPolynom(T, basisThing, xn);
        if (exponent2Is1_x && (!T.isReallyIndependentOf(basisThing, xn) && basisPolynom.isPolynom(true)))
        {   // XXX^1/2 gefunden
          // An empty basicMultiplier means no radicand has been seen yet; through ref it carries
          // the first one across every factor and summand of one doStep.
          if (basicMultiplier.Length == 0)
            basicMultiplier = basisThing;
          else if (!TPlb.isEqualMathExpression(basicMultiplier, basisThing))
            return null;
          squareRootedFound = true;
        }
        return squareRootedFound;
      }
      ///  Es muss! ein echtes Polynom PxmÌx+PxmÌxm-1+ ... + Pxx+P0 aus basicMultiplier^2 bestehen!
      ///  !!-----NOTE!!  mit -Zeichen als Offset: -1*y*basicMultipl^2-5*p*basicMultipl^2- ...
      private bool? analyseProductOrFractionList(MCExpressionEval mcExpressionEval, List<MCEquSumOperand> productOrFractionList, ref string basicMultiplier)
      {
        // Checks every factor. A single radicand mismatch returns null at once; otherwise the
        // result is true when any factor has the radical, and an empty list gives false.
        bool squareRootRadicandFound = false;
        foreach (MCEquSumOperand mcEqSum in productOrFractionList)
        {
          bool? hasSqRooted = hasSquareRootedTerm(mcExpressionEval, mcEqSum.getOperand(), ref basicMultiplier);
          if (!hasSqRooted.HasValue)
            return null;
          if (hasSqRooted.Value)
            squareRootRadicandFound = true;
        }
        return squareRootRadicandFound;
      }

      public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
      {
        throw new Exception(
          "Fehlerhafter call der Methode doStepOnOneSide() in StepType ["
          + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
      }

      /// <summary>
      /// Divides the difference term into the summands that hold the common square-rooted radicand
      /// and all the rest. The radical summands are added into independentStrings, which becomes
      /// the chosen side, and every other summand is subtracted into dependentStrings. With
      /// summands r, x and -3, where r holds the radicand, the sides become r and 0-x-(-3), which
      /// equals 3-x.
      /// </summary>
      public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
      {
        string fXstr = "0";
        if (sideIdForFct == MCEquSideId.LEFT)
          MCExpression.doOperation(out fXstr, MCExprSymbolicOp.MCOP_MINUS, fL.fctStr, fR.fctStr);
        else
          MCExpression.doOperation(out fXstr, MCExprSymbolicOp.MCOP_MINUS, fR.fctStr, fL.fctStr);

        // This evaluator is passed down through analyseProductOrFractionList to evaluate exponents
        // throughout the scan.
        MCExpressionEval mcEval = new MCExpressionEval(T);
        MCExpressionSimplify mcXSimp = new MCExpressionSimplify(T);
        // The difference is simplified before it is classified, and a non-scalar result throws.
        MCSymTab symTabResultOfIntResultStr = mcXSimp.simplify(fXstr, 0);

        if (!symTabResultOfIntResultStr.isScalar())
          throw new Exception("Fehler in der Polynom-Vorbereitung: Das Ergebnis von ["
                              + MCExpression.limitedOnEPSL(fXstr, 64) + "] ist kein Skalar!");
        fXstr = symTabResultOfIntResultStr.simplified_Str;

        // Classification against xn yields the top-level shape the switch works on.
        MCEquTerm mcTmpEquTerm = T.getTermTypeData(mcEqu, fXstr, xn);

        List<MCEquSumOperand> plysMergedList;

        // tmpBasicMultiplier starts empty so the first radicand found becomes the reference for
        // every later summand.
        string independentStrings = "0", dependentStrings = "0", tmpBasicMultiplier = string.Empty;
        bool? radicandFound;

        // Both mismatch exits use this text: two different radicands end the step as an
        // information step coded END_WITH_NO_SOLUTION, not as a split equation.
        string infoTxt = "Auflösen der Gleichung mit verschiedenen Radikanden nicht möglich! - keine Lösung gefunden!";
        string da = "Meldung"; // detailAction...
        switch (mcTmpEquTerm.getTermType())
        {
          case MCEquTermType.SUM:
            // Each summand is checked on its own factor list, while tmpBasicMultiplier persists
            // across summands.
            foreach (MCEquSumDetailOperand mcTmpSumDtlOps in ((MCEquTermSum)mcTmpEquTerm).sumList)
            {
              plysMergedList = mcTmpSumDtlOps.productOrFractionList;
              radicandFound = analyseProductOrFractionList(mcEval, plysMergedList, ref tmpBasicMultiplier);
              if (!radicandFound.HasValue)
              {
                MCEquStep_ForInformation infoStep = new MCEquStep_ForInformation(T, xn,
                  da, MCEquStep_ForInformation.MCInfoCode.END_WITH_NO_SOLUTION);
                return infoStep.doInformationStep(fL, fR, infoTxt);
              }

              // reAssemble rebuilds the whole summand as a string so it can move to its side in
              // one piece.
              if (radicandFound.Value)
              {
                // Zusammenbau des anteiligen Terms für a^2 * pX2 usw., um sie reinzuklemmen:
                MCExpression.doOperation(out independentStrings, MCExprSymbolicOp.MCOP_PLUS, independentStrings, mcTmpSumDtlOps.reAssemble());
              }
              else
              {
                MCExpression.doOperation(out dependentStrings, MCExprSymbolicOp.MCOP_MINUS, dependentStrings, mcTmpSumDtlOps.reAssemble());
              }
            }
            break;
          // A top-level product or fraction is a single summand, so it moves entirely to one side.
          case MCEquTermType.FRACTION:
          case MCEquTermType.PRODUCT:
            plysMergedList = (mcTmpEquTerm.getTermType() == MCEquTermType.PRODUCT)
                               ? ((MCEquTermProduct)mcTmpEquTerm).productOrFractionList
                               : ((MCEquTermFraction)mcTmpEquTerm).productOrFractionList;
            radicandFound = analyseProductOrFractionList(mcEval, plysMergedList, ref tmpBasicMultiplier);
            if (!radicandFound.HasValue)
            {
              MCEquStep_ForInformation infoStep = new MCEquStep_ForInformation(T, xn,
                  da, MCEquStep_ForInformation.MCInfoCode.END_WITH_NO_SOLUTION);
              return infoStep.doInformationStep(fL, fR, infoTxt);
            }

            if (radicandFound.Value)
            {
              MCExpression.doOperation(out independentStrings, MCExprSymbolicOp.MCOP_PLUS, independentStrings, mcTmpEquTerm.reAssemble());
            }
            else
            {
              MCExpression.doOperation(out dependentStrings, MCExprSymbolicOp.MCOP_MINUS, dependentStrings, mcTmpEquTerm.reAssemble());
            }
            break;
          // No other term shape is split here; these shapes make the step return null.
          case MCEquTermType.FUNCTION:
          case MCEquTermType.MATRIX:
          case MCEquTermType.VARIABLE:
          case MCEquTermType.NUMBER:
          case MCEquTermType.USER_FUNCTION:
          default:
            return null;
        }

        // independentStrings still equal to "0" means no radicand was found, so nothing is split
        // and null is returned.
        if (string.Compare(independentStrings, "0") == 0)
          return null;

        // infoStr is set on this instance before eS is built from it.
        infoStr = "Die Gleichung, wegen des Wurzel-Radikanden [" + MCExpression.limitedOnEPSL(tmpBasicMultiplier, 64) + "], links und rechts getrennt.";

        MCEquStepDescription eS = new MCEquStepDescription(this);
        eS.fL = new MCEquLRInfo(independentStrings);
        eS.fR = new MCEquLRInfo(dependentStrings);

        // With RIGHT the radical part ends up on the right side.
        if (sideIdForFct == MCEquSideId.RIGHT)
          eS.swapLR();
        return eS;
      }

      public override MCEquStepType getEquationStepType()
      {
        return MCEquStepType.PREPARE_SQUAREROOTED_POLYNOM;
      }
    }

    // ========================================================================================
    public class MCEquStep_squareLeftAndRight : MCEquStep
    {
      // instance data
      private MCExpressionPlausibility TPlb;
      private MCEquation mcEqu;
      /// <summary>
      /// Decides only whether the two squared sides are swapped before returning.
      /// </summary>
      public MCEquSideId sideIdForFct;

      public MCEquStep_squareLeftAndRight(MCExpressionEquation mcTEE, string xnStr,
                                          MCEquation equ, MCExpressionPlausibility mcTPlb, MCEquSideId sideIdFF = MCEquSideId.LEFT) :
        base(mcTEE, xnStr)
      {
        TPlb = mcTPlb; mcEqu = equ; sideIdForFct = sideIdFF;
      }

      // der leere Construktor...
      public MCEquStep_squareLeftAndRight() :
        base( null, string.Empty )
      {
        TPlb = null; mcEqu = null; sideIdForFct = MCEquSideId.UNDEF;
      }

      /////////////////////////////////////////////////////////////////////////////////
      //  copy constructor
      public MCEquStep_squareLeftAndRight(MCExpressionEquation.MCEquStep_squareLeftAndRight cp)
      {
        cp.copyTo(this);
      }
      //////////////////////////////////
      public override MCEquStep getCopy()
      {
        MCEquStep_squareLeftAndRight tmpStepStruct = new MCEquStep_squareLeftAndRight();
        copyTo(tmpStepStruct);
        return tmpStepStruct;
      }
      //////////////////////////////////
      public void copyTo(MCEquStep_squareLeftAndRight cp)
      {
        base.copyTo(cp);

        cp.TPlb = this.TPlb;
        cp.mcEqu = this.mcEqu;
        cp.sideIdForFct = this.sideIdForFct;
      }


      public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
      {
        throw new Exception(
          "Fehlerhafter call der Methode doStepOnOneSide() in StepType ["
          + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
      }

      /// <summary>
      /// Squares each side by multiplying it with itself, so r = 3-x becomes r*r = (3-x)*(3-x),
      /// then simplifies each product separately. A non-scalar result on either side throws, naming
      /// the side.
      /// </summary>
      public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
      {
        string fL2Str = "0", fR2Str = "0";
        /// left side
          MCExpression.doOperation(out fL2Str, MCExprSymbolicOp.MCOP_MUL, fL.fctStr, fL.fctStr);
        /// right side
          MCExpression.doOperation(out fR2Str, MCExprSymbolicOp.MCOP_MUL, fR.fctStr, fR.fctStr);

        MCExpressionSimplify expressionSimplify = new MCExpressionSimplify(T);
        MCSymTab symTabResultOfIntResultStr = expressionSimplify.simplify(fL2Str, 0);
        if (!symTabResultOfIntResultStr.isScalar())
          throw new Exception("Fehler in der Polynom-Vorbereitung - dem Quadrieren: Das Ergebnis von ["
                              + MCExpression.limitedOnEPSL(fL2Str, 64) + "] (links) ist kein Skalar!");
        fL2Str = symTabResultOfIntResultStr.simplified_Str;
        symTabResultOfIntResultStr = expressionSimplify.simplify(fR2Str, 0);
        if (!symTabResultOfIntResultStr.isScalar())
          throw new Exception("Fehler in der Polynom-Vorbereitung - dem Quadrieren: Das Ergebnis von ["
                              + MCExpression.limitedOnEPSL(fR2Str, 64) + "] (rechts) ist kein Skalar!");
        fR2Str = symTabResultOfIntResultStr.simplified_Str;

        // The PARTIALLY_CORRECT comment goes onto mcEqu before eS is returned, so it is recorded
        // even if the caller discards eS.
        mcEqu.AddComment(new MCEquation.MCEquComment("Da die Gleichung teils quadriert wurde, könnten am Ende Lösungen auftreten, die eingesetzt in die ursprüngliche Gleichung keine Lösungen mehr darstellen!",
         MCEquation.MCEquComment.MCConsequence.PARTIALLY_CORRECT));
        infoStr = "Beide Seiten, wegen den Quadrat-Wurzeln auf der linken Seite, quadriert.";

        MCEquStepDescription eS = new MCEquStepDescription(this);
        // Plausibility checks run after simplification, on each side separately.
        eS.fL = new MCEquLRInfo(TPlb.checkPlausibility(fL2Str));
        eS.fR = new MCEquLRInfo(TPlb.checkPlausibility(fR2Str));

        // The sides were never combined into a difference here, so this swap exchanges the two
        // squared results outright.
        if (sideIdForFct == MCEquSideId.RIGHT)
          eS.swapLR();
        return eS;
      }

      public override MCEquStepType getEquationStepType()
      {
        return MCEquStepType.SQUARE_SIDES;
      }
    }

    // ========================================================================================
    public class MCEquStep_goForTrivialSolutions : MCEquStep
    {
      // instance data
      private MCExpressionEval TEval;
      private MCEquation mcEqu;
      /// <summary>
      /// Picks which side is the minuend of the tested difference.
      /// </summary>
      private MCEquSideId sideIdForFct;

      public MCEquStep_goForTrivialSolutions(MCExpressionEquation mcTEE, string xnStr,
                                             MCEquation equ, MCExpressionEval mcTEval /*no Plausibility*/, MCEquSideId sideIdFF = MCEquSideId.LEFT) :
        base(mcTEE, xnStr)

      {
        TEval = mcTEval; mcEqu = equ; sideIdForFct = sideIdFF;
      }

      // der leere Construktor...
      public MCEquStep_goForTrivialSolutions() :
        base( null, string.Empty )
      {
        TEval = null; mcEqu = null; sideIdForFct = MCEquSideId.UNDEF;
      }

      /////////////////////////////////////////////////////////////////////////////////
      //  copy constructor
      public MCEquStep_goForTrivialSolutions(
                                             MCExpressionEquation.MCEquStep_goForTrivialSolutions cp)
      {
        cp.copyTo(this);
      }
      //////////////////////////////////
      public override MCEquStep getCopy()
      {
        MCEquStep_goForTrivialSolutions tmpStepStruct = new MCEquStep_goForTrivialSolutions();
        copyTo(tmpStepStruct);
        return tmpStepStruct;
      }
      //////////////////////////////////
      public void copyTo(MCEquStep_goForTrivialSolutions cp)
      {
        base.copyTo(cp);

        cp.TEval = this.TEval;
        cp.mcEqu = this.mcEqu;
        cp.sideIdForFct = this.sideIdForFct;
      }

      public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
      {
        throw new Exception(
          "Fehlerhafter call der Methode doStepOnOneSide() in StepType ["
          + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
      }

      /// <summary>
      /// Tests each fixed candidate from mcEquTrivialSolutions numerically by evaluating the
      /// difference f with the unknown set to that candidate. Candidates with |f| near zero are
      /// added as solutions of mcEqu, and mcEqu.rc is overwritten. The returned description shows f
      /// = 0.
      /// </summary>
      public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
      {
        // fR1_str is never changed, so the returned right side is always "0".
        string fL1_str = "0", fR1_str = "0";
        if (sideIdForFct == MCEquSideId.LEFT)
          MCExpression.doOperation(out fL1_str, MCExprSymbolicOp.MCOP_MINUS, fL.fctStr, fR.fctStr);
        else
          MCExpression.doOperation(out fL1_str, MCExprSymbolicOp.MCOP_MINUS, fR.fctStr, fL.fctStr);

        MCOptions mO = MCOptions.getMainOptionElement();
        MCScalar fKn = mcEqu.xn;
        MCScalar fKnTmp = new MCScalar(fKn.name, 0.0, MCScalar.MCScalarType.INTERMEDIATE);
        // One slot per candidate, where null marks an evaluation that threw or gave no scalar.
        MCScalar[] trivialSolutionF1Val = new MCScalar[MCExpressionEquation.mcEquTrivialSolutions.Length];
        // Largest finite |f| over all candidates, used to scale the zero test.
        double maxAbsIx_LR = 0.0;

        // The swap back happens in finally, so TEval holds fKn again even if an exception escapes
        // the loop.
        TEval.exchangeScalars(fKn, fKnTmp);
        try
        {
          for (int i = 0; i < MCExpressionEquation.mcEquTrivialSolutions.Length; i++)
          {
            MCScalar trivialSolScalar = MCExpressionEquation.mcEquTrivialSolutions[i];

            fKnTmp.getNumericValueFrom(trivialSolScalar);
            try
            {
              // A non-scalar result throws inside the inner try and is caught right below, so a
              // bad candidate only gets a null slot and the loop goes on.
              MCSymTab retVal = TEval.eval(fL1_str, 0);
              if (!retVal.isScalar())
              {
                throw new Exception(
                  "Bei der Lösungsauswertung von der trivialen Lösung Nr.[" + i.ToString() + "]=["
                  + trivialSolScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false)
                  + "] ist auf der linken Seite kein skalares Ergebnis berechnet worden!");
              }
              trivialSolutionF1Val[i] = retVal.mcScalar.getCopy();
              // Infinite values stay in the array but are kept out of the maximum, so one pole
              // cannot widen the tolerance.
              if (maxAbsIx_LR < MCScalar.abs(trivialSolutionF1Val[i])
                  && !Double.IsInfinity(MCScalar.abs(trivialSolutionF1Val[i])))
              {
                maxAbsIx_LR = MCScalar.abs(trivialSolutionF1Val[i]);
              }
            }
            catch
            {
              trivialSolutionF1Val[i] = null;
            }
          }
        }
        finally
        {
          TEval.exchangeScalars(fKnTmp, fKn);
        }

        List<MCScalar> quadrSolutions = new List<MCScalar>();
        for (int i = 0; i < MCExpressionEquation.mcEquTrivialSolutions.Length; i++)
        {
          // A candidate counts only if |f| is within both 1e-8 times the largest finite |f| and
          // 1e-8 absolute. With a maximum of 50 the bounds are 5e-7 and 1e-8, so 1e-8 rules; with
          // 0.5 the relative bound 5e-9 rules. With a maximum of 0 only exact zeros pass.
          if (trivialSolutionF1Val[i] != null
              && MCScalar.abs( trivialSolutionF1Val[i] ) <= 1e-8 * maxAbsIx_LR
              && MCScalar.abs( trivialSolutionF1Val[i] ) <= 1e-8
             )
          {
            quadrSolutions.Add(MCExpressionEquation.mcEquTrivialSolutions[i].getCopy());
          }
        }
        // Sorted before adding so the solutions enter mcEqu in that order.
        MCPolynom.sortZeroSolutions(quadrSolutions);

        foreach (MCScalar solutionVal in quadrSolutions)
        {
          // Every found solution is stored with the same mcEqu.mcEquMainConditions.
          mcEqu.AddSolution(new MCEquSolution(solutionVal, mcEqu.mcEquMainConditions));
        }
        // The result code reflects only this candidate test: an empty match list sets
        // SOLUTION_NOT_FOUND.
        mcEqu.rc = quadrSolutions.Count > 0 ? MCEquation.MCEquError.TRIVIAL_SOLUTIONS_FOUND : MCEquation.MCEquError.SOLUTION_NOT_FOUND;

        // infoStr is appended to, so any text already on this instance stays in front of the
        // count.
        infoStr = infoStr + "Insgesamt [" + quadrSolutions.Count.ToString() + "] Lösungen gefunden!";

        MCEquStepDescription eS = new MCEquStepDescription(this);
        eS.fL = new MCEquLRInfo(fL1_str);
        eS.fR = new MCEquLRInfo(fR1_str);

        // With RIGHT the tested difference is shown on the right and the 0 on the left.
        if (sideIdForFct == MCEquSideId.RIGHT)
          eS.swapLR();
        return eS;
      }

      public override MCEquStepType getEquationStepType()
      {
        return MCEquStepType.TRIVIAL_SOLUTIONS;
      }
    }

    // Die Const_equationStepStr und eben diese hier sollen nur zu Informationszwecken in Gleichungen
    // auftauchen, der Zwischenschritt ist dann und _nur dann_ leer.

    // ========================================================================================
    public partial class MCEquStep_ForInformation : MCEquStep
    {
      /// <summary>
      /// Text shown for the step, defaulting to Const_equationStepStr.
      /// </summary>
      public string equationStepStr;
      /// <summary>
      /// Defaults to INTERMEDIATE_INFO; prepareSquareRootedPolynom creates these steps with
      /// END_WITH_NO_SOLUTION when radicands differ.
      /// </summary>
      public MCInfoCode mcInfoCode;

      public enum MCInfoCode { UNDEF = -1, INTERMEDIATE_INFO = 0, END_WITH_NO_SOLUTION = 10 };
      /// <summary>
      /// Step text used whenever the constructor is called without stepStr.
      /// </summary>
      private const string Const_equationStepStr = "Zwischenrechnung";

      private MCEquSideId sideIdForFct;

      public MCEquStep_ForInformation(MCExpressionEquation mcTEE, string xnStr,
                                      string stepStr = Const_equationStepStr,
                                      MCInfoCode infoCode = MCInfoCode.INTERMEDIATE_INFO,
                                      MCEquSideId sideIdFF = MCEquSideId.LEFT) :
        base(mcTEE, xnStr)

      {
        equationStepStr = stepStr;
        mcInfoCode = infoCode;
        sideIdForFct = sideIdFF;
      }


      // der leere Construktor... keine mathematische Instruktion in diesem Schritt...
      public MCEquStep_ForInformation() :
        base( null, string.Empty )
      {
        // Empty step text and the UNDEF code hold until copyTo fills them, which getCopy relies
        // on.
        equationStepStr = string.Empty; mcInfoCode = MCInfoCode.UNDEF;
        sideIdForFct = MCEquSideId.UNDEF;
      }

      /////////////////////////////////////////////////////////////////////////////////
      //  copy constructor
      public MCEquStep_ForInformation(MCExpressionEquation.MCEquStep_ForInformation cp)
      {
        // All fields come from cp.copyTo.
        cp.copyTo(this);
      }
      //////////////////////////////////
      public override MCEquStep getCopy()
      {
        MCEquStep_ForInformation tmpStepStruct = new MCEquStep_ForInformation();
        copyTo(tmpStepStruct);
        return tmpStepStruct;
      }
    }
    // ========================================================================================
  }
}
