using System;
using System.Collections.Generic;

namespace SelvaVel
{
  /// <summary>
  /// This is a symbolic equation class with algebraic expression functionality, as a subclass of the 
  /// class containing the core functionality of basic term assembly, parsing and basic term processing and the handling of functions.
  /// </summary>
  public partial class MCExpressionEquation : MCExpression
  {
    /// <summary>
    /// Term equation product, consisting of a list of terms connected by the product "*" operation.
    /// </summary>
    public partial class MCEquTermProduct : MCEquTerm
    {
      #region Public methods

      public override string reAssemble()
      {
        // The product is built by starting from plus or minus 1 and multiplying or dividing each
        // factor in turn. The sign is therefore carried in the leading factor and is not applied
        // at the end.
        string termString = negative ? "-1" : "1";
        // First check for overall negative "manual product" - terms will be marked negative
        foreach (MCEquSumOperand sumOperand in productOrFractionList)
        {
          if (sumOperand.hasNumerator())
          {
            doOperation(out termString, MCExprSymbolicOp.MCOP_MUL, termString, sumOperand.numerator);
          }
          else if (sumOperand.hasDenominator())
          {
            doOperation(out termString, MCExprSymbolicOp.MCOP_DIV, termString, sumOperand.denominator);
          }
          else
          {
            // Every operand must have a numerator or a denominator. An empty operand is treated as
            // a structural error.
            throw new Exception("Fehler in ExpressionEquation: In der Product-reAssemble()-Methode ist ein Element mit weder Zähler noch Nenner zur Bearbeitung aufgetreten!");
          }
        }
        return termString;
      }
      public override MCEquNormalizeResult normalize()
      {
        MCEquNormalizeResult mcNormalizeRes;
        MCEquTerm mcTerm;

        var normalizeCollectionOfProducts = new List<MCEquNormalizeResult>();
        foreach (MCEquSumOperand sumOperand in productOrFractionList)
        {
          // A product holds only numerators. Denominators belong to MCEquTermFraction, so finding
          // one here is an error.
          if (sumOperand.hasDenominator())
          {
            throw new Exception("Unerwarteter Nenner [" + sumOperand.getOperand() + "] in Produkt aufgetreten!");
          }
          mcTerm = T.getTermTypeData(mcEqu, sumOperand.numerator, mcEqu.getXnName());
          normalizeCollectionOfProducts.Add(mcTerm.normalize());
        }
        // Multiplying the normalized factors distributes sums. For example, (a+b)*(c+d) gives
        // ac+ad+bc+bd.
        mcNormalizeRes = MCEquNormalizeResult.crossMultiply(normalizeCollectionOfProducts, MCExprSymbolicOp.MCOP_MUL);
        if (negative)
        {
          mcNormalizeRes.negate();
        }
        return mcNormalizeRes;
      }
      public override MCEquLogCheckResult logCheck()
      {
        MCEquLogCheckResult mcLogCheckResult = new MCEquLogCheckResult();
        string Xname = mcEqu.getXnName();
        string nonXterm = "1";
        int intermediateChanges = 0;
        MCEquTermFunction logXterm = null;

        foreach (MCEquSumOperand sumOperand in productOrFractionList)
        {
          if (sumOperand.hasDenominator())
          {
            throw new Exception("Fehler im LogCheck: In dem Produkt [" + MCExpression.limitedOnEPSL(reAssemble()) + "] ist ein Nenner eines Bruchs aufgetaucht, der nicht hierhergehört!");
          }
          var lcResult = T.getTermTypeData(mcEqu, sumOperand.numerator, Xname).logCheck();
          if (lcResult is null)
          {
            // A null result from any factor means the check has failed, and it is passed up
            // unchanged.
            return null;
          }
          intermediateChanges += lcResult.changesMade;
          MCEquTerm currentTerm = T.getTermTypeData(mcEqu, lcResult.str, Xname);
          // A term counts as a log of x only when it parses as a log function whose argument
          // depends on x. Logs of constants take the x-free path and are multiplied in as plain
          // factors.
          if (currentTerm.getTermType() == MCEquTermType.FUNCTION && (currentTerm as MCEquTermFunction).fct.isLogFunction() && !T.isReallyIndependentOf((currentTerm as MCEquTermFunction).arg, Xname))
          {
            // log-term with x found
            if (logXterm != null)
            {
              mcEqu.rc = MCEquation.MCEquError.LOG_CHECK_FAILED;
              return null;
            }
            else
            {
              logXterm = currentTerm as MCEquTermFunction;
              // XOR stores the log term's own sign in this product's flag, because the log string
              // is rebuilt without its sign below. This changes the instance's negative field as a
              // side effect, so calling logCheck a second time gives a different sign.
              negative ^= currentTerm.negative; // Negation im Produkt setzen, falls log-Term negativ ist (wäre ein arg-Term, und wird daher zunächt nicht bearbeitet)
            }
          }
          else
          {
            // non-log or log-term without x
            doOperation(out nonXterm, MCExprSymbolicOp.MCOP_MUL, nonXterm, lcResult.str);
          }
        }
        // Do the multiplication of the term consisting of the product of elements without x
        if (logXterm != null && !T.isReallyIndependentOf(nonXterm, Xname))
        {
          mcEqu.rc = MCEquation.MCEquError.LOG_CHECK_FAILED;
          return null;
        }
        if (logXterm != null)
        {
          string powerString, logArg;
          MCExpression.getFirstFctArg(logXterm.fct, logXterm.arg, out logArg);
          // The following line does some lossy simplifications, e.g. log(a*e^(log(b)/c)) will result in log(a*e^(log(b)))
          powerString = getPowerFunctionString(logArg, nonXterm);
          mcLogCheckResult.str = logXterm.fct.name + "(" + powerString + ")";
          // A cofactor of exactly "1" means nothing was moved into the log. Only a real move
          // counts as one change for the caller's accept or reject decision.
          if (string.Compare(nonXterm, "1") != 0)
          { // There were simplifications made to the log-term argument
            // This is set with "=" rather than "+=", so the contribution is at most one no matter
            // how many factors were moved. The changes from the factors are added afterwards.
            mcLogCheckResult.changesMade = 1; // Zunächst wird inkremented, da das einmal gilt, falls eine Umformung des Produkts stattfand! (Wichtig für die korrekte Annahme/Ablehnung der Rückumformung der Division auf Produktebene)
          }
        }
        else
        {
          mcLogCheckResult.str = nonXterm;
        }
        // Add changesMade, for discarding this back-substitution on product level, if simplifications were made on other elements
        mcLogCheckResult.changesMade += intermediateChanges;
        if (negative)
        {
          // (+-/*)-1 = (-+/*), (+-/*)*-1 = (-+/*), (+-/*)/-1 = (-+/*), (+-/*)*--1 = (-+/*)
          doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcLogCheckResult.str);  // negate by setting a preceding minus
        }
        return mcLogCheckResult;
      }

      public override MCEquTermType getTermType()
      {
        return MCEquTermType.PRODUCT;
      }
      #endregion
    }

    /// <summary>
    /// Term equation fraction, consisting of a single string for the numerator (upper part of the term) and a single string for the denominator (lower string of the term).
    /// </summary>
    public class MCEquTermFraction : MCEquTerm
    {
      /// <summary>
      /// The numerator (upper part) of the fraction, an algebraic expression in infix notation
      /// </summary>
      public string num;

      /// <summary>
      /// The denominator (lower part) of the fraction, an algebraic expression in infix notation
      /// </summary>
      public string den;
      public List<MCEquSumOperand> productOrFractionList;
      #region Public methods
      public MCEquTermFraction(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSumOperand sum, List<MCEquSumOperand> pOFList) : base(mcTEE, mcEquation, false)
      {
        num = sum.numerator;
        den = sum.denominator;
        productOrFractionList = pOFList;
      }

      /// <summary>
      /// Any single factor, whether numerator or denominator, that depends on x makes the whole
      /// fraction depend on x.
      /// </summary>
      public override bool containsX(string xn)
      {
        // The fraction contains the variable x (in Xn) if either the numerator or denominator contains it
        foreach (var sumOperand in productOrFractionList)
        {
          // Test if only an expression over a product of x or sums of x is present without further x-dependencies 
          // (either the numerator term doesn't contain x or the denominator is independent of x)
          if (!T.isReallyIndependentOf(sumOperand.hasNumerator() ? sumOperand.numerator : sumOperand.denominator, xn))
          {
            return true;
          }
        }
        return false;
      }

      public override string reAssemble()
      {
        string termString = negative ? "-1" : "1";
        // First check for overall negative "manual fraction" - num and den will be marked negative
        foreach (MCEquSumOperand sumOperand in productOrFractionList)
        {
          if (sumOperand.hasNumerator())
          {
            doOperation(out termString, MCExprSymbolicOp.MCOP_MUL, termString, sumOperand.numerator);
          }
          else if (sumOperand.hasDenominator())
          {
            doOperation(out termString, MCExprSymbolicOp.MCOP_DIV, termString, sumOperand.denominator);
          }
          else
          {
            throw new Exception("Fehler in ExpressionEquation: In der Fraction-reAssemble()-Methode ist ein Element mit weder Zähler noch Nenner zur Bearbeitung aufgetreten!");
          }
        }
        return termString;
      }

      public override MCEquNormalizeResult normalize()
      {
        MCEquNormalizeResult mcNormalizeRes = new MCEquNormalizeResult();
        MCEquNormalizeResult mcNormalizeResDenominator;
        MCEquNormalizeResult mcNormalizeResNumerator;
        MCEquTerm mcTerm;

        var normalizeCollectionOfNumerators = new List<MCEquNormalizeResult>();
        var normalizeCollectionOfDenominators = new List<MCEquNormalizeResult>();
        foreach (MCEquSumOperand sumOperand in productOrFractionList)
        {
          if (sumOperand.hasDenominator())
          {
            mcTerm = T.getTermTypeData(mcEqu, sumOperand.denominator, mcEqu.getXnName());
            normalizeCollectionOfDenominators.Add(mcTerm.normalize());
          }
          else
          {
            mcTerm = T.getTermTypeData(mcEqu, sumOperand.numerator, mcEqu.getXnName());
            normalizeCollectionOfNumerators.Add(mcTerm.normalize());
          }
        }
        mcNormalizeResNumerator = MCEquNormalizeResult.crossMultiply(normalizeCollectionOfNumerators, MCExprSymbolicOp.MCOP_MUL);
        // If either collection is empty, the cross-multiplied result and the division loop below
        // depend on how crossMultiply handles an empty list.
        mcNormalizeResDenominator = MCEquNormalizeResult.crossMultiply(normalizeCollectionOfDenominators, MCExprSymbolicOp.MCOP_MUL);
        // Cross product (Zähler1/Nenner1 * Zähler2/Nenner2 = Zähler1*Zähler2/Nenner1*Nenner2)
        foreach (MCEquNormalizedItem item2 in mcNormalizeResDenominator.normalizedItemList)
        {
          foreach (MCEquNormalizedItem item1 in mcNormalizeResNumerator.normalizedItemList)
          {
            MCEquNormalizedItem mcProdItem = MCEquNormalizedItem.merge(item1, item2, MCExprSymbolicOp.MCOP_DIV);
            mcNormalizeRes.normalizedItemList.Add(mcProdItem);
          }
        }
        if (negative)
        {
          mcNormalizeRes.negate();
        }
        return mcNormalizeRes;
      }

      public override MCEquLogCheckResult logCheck()
      {
        MCEquLogCheckResult mcLogCheckResult = new MCEquLogCheckResult();
        string Xname = mcEqu.getXnName();
        string nonXnum = "1";
        string nonXden = "1";
        int intermediateChanges = 0;
        bool logXtermInDenominator = false;
        MCEquTermFunction logXterm = null;
        foreach (MCEquSumOperand sumOperand in productOrFractionList)
        {
          // A fraction operand carries either a numerator or a denominator, and the side
          // determines where the checked result is collected.
          var lcResult = T.getTermTypeData(mcEqu, sumOperand.hasNumerator() ? sumOperand.numerator : sumOperand.denominator, Xname).logCheck();
          if (lcResult is null)
          {
            return null;
          }
          intermediateChanges += lcResult.changesMade;
          MCEquTerm currentTerm = T.getTermTypeData(mcEqu, lcResult.str, Xname);
          if (currentTerm.getTermType() == MCEquTermType.FUNCTION && (currentTerm as MCEquTermFunction).fct.isLogFunction() && !T.isReallyIndependentOf((currentTerm as MCEquTermFunction).arg, Xname))
          {
            // log-term with x found
            if (logXterm != null)
            {
              mcEqu.rc = MCEquation.MCEquError.LOG_CHECK_FAILED;
              return null;
            }
            else
            {
              logXterm = currentTerm as MCEquTermFunction;
              // This works as in the product case: the sign of the log term is folded into this
              // fraction's negative flag by XOR and is applied once at the end.
              negative ^= currentTerm.negative; // Negation im Produkt setzen, falls log-Term negativ ist (wäre ein arg-Term, und wird daher zunächt nicht bearbeitet)
              logXtermInDenominator = sumOperand.hasDenominator();
            }
          }
          else
          {
            // non-log or log-term without x
            if (sumOperand.hasNumerator())
            {
              doOperation(out nonXnum, MCExprSymbolicOp.MCOP_MUL, nonXnum, lcResult.str);
            }
            else
            {
              doOperation(out nonXden, MCExprSymbolicOp.MCOP_MUL, nonXden, lcResult.str);
            }
          }
        }
        // Do the division of the term consisting of the fraction of elements without x in numerator and denominator
        if (logXterm != null && (!T.isReallyIndependentOf(nonXnum, Xname) || !T.isReallyIndependentOf(nonXden, Xname)))
        {
          mcEqu.rc = MCEquation.MCEquError.LOG_CHECK_FAILED;
          return null;
        }
        if (logXterm != null)
        {
          string powerString, logArg;
          if (logXtermInDenominator)
          {
            // With the log in the denominator, the exponent is den/num, and the whole log is then
            // inverted below. For example, a/(b*log(x)) becomes 1/log(x^(b/a)).
            doOperation(out nonXden, MCExprSymbolicOp.MCOP_DIV, nonXden, nonXnum);
            MCExpression.getFirstFctArg(logXterm.fct, logXterm.arg, out logArg);
            // The following line does some lossy simplifications, e.g. log(a*e^(log(b)/c)) will result in log(a*e^(log(b)))
            powerString = getPowerFunctionString(logArg, nonXden);
            // negation of log-term doesn't go into log-function argument by setting to negative, but instead is moved outside the whole term by changes made
            mcLogCheckResult.str = logXterm.fct.name + "(" + powerString + ")";
            // The negation of the log term has already gone into the negative flag, so only the
            // reciprocal is formed here.
            doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_DIV, "1", mcLogCheckResult.str);
            if (string.Compare(nonXden, "1") != 0)
            { // There were simplifications made to the log-term argument
              mcLogCheckResult.changesMade = 1; // Zunächst wird inkremeted, da das einmal gilt, falls eine Umformung des Terms stattfand! (Wichtig für die korrekte Annahme/Ablehnung der Rückumformung der Division auf Produktebene)
            }
          }
          else
          {
            // With the log in the numerator, the exponent is num/den. For example, 3*log(x)/2
            // becomes log(x^(3/2)).
            doOperation(out nonXnum, MCExprSymbolicOp.MCOP_DIV, nonXnum, nonXden);
            MCExpression.getFirstFctArg(logXterm.fct, logXterm.arg, out logArg);
            // The following line does some lossy simplifications, e.g. log(a*e^(log(b)/c)) will result in log(a*e^(log(b)))
            powerString = getPowerFunctionString(logArg, nonXnum);
            mcLogCheckResult.str = logXterm.fct.name + "(" + powerString + ")";
            if (string.Compare(nonXnum, "1") != 0)
            { // There were simplifications made to the log-term argument
              mcLogCheckResult.changesMade = 1; // Zunächst wird inkremented, da das einmal gilt, falls eine Umformung des Terms stattfand! (Wichtig für die korrekte Annahme/Ablehnung der Rückumformung der Division auf Produktebene)
            }
          }
        }
        else
        {
          // Without a log of x, the fraction is rebuilt from its collected x-free numerator and
          // denominator.
          string nonX;
          doOperation(out nonX, MCExprSymbolicOp.MCOP_DIV, nonXnum, nonXden);
          mcLogCheckResult.str = nonX;
        }
        // Add changesMade, for discarding this back-substitution on product level, if simplifications were made on other elements
        mcLogCheckResult.changesMade += intermediateChanges;
        if (negative)
        {
          doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcLogCheckResult.str);
        }
        return mcLogCheckResult;
      }

      public override MCEquTermType getTermType()
      {
        return MCEquTermType.FRACTION;
      }
      #endregion
    }
    /// <summary>
    /// Term equation sum, consisting of a list of terms (each element an MCEquTerm or derived object) connected by the sum "+" or "-" operation.
    /// </summary>
    public class MCEquTermSum : MCEquTerm
    {
      public List<MCEquSumDetailOperand> sumList = null;
      public MCEquTermSum(MCExpressionEquation mcTEE, MCEquation mcEquation, List<MCEquSumDetailOperand> sList) : base(mcTEE, mcEquation, false)
      {
        sumList = sList;
      }
      #region Public methods
      /// <summary>
      /// A sum depends on x as soon as any operand's numerator or denominator does.
      /// </summary>
      public override bool containsX(string xn)
      {
        // The sum containsX if at least one sumOperand containsX, since there are no products and fractions involved on this level.
        foreach (MCEquSumOperand sumOperand in sumList)
        {
          // Test if only an expression over a product of x or sums of x is present without further x-dependencies 
          // (either the numerator term doesn't contain x or the denominator is independent of x)
          if ((sumOperand.hasNumerator() && !T.isReallyIndependentOf(sumOperand.numerator, xn)) ||
            (sumOperand.hasDenominator() && !T.isReallyIndependentOf(sumOperand.denominator, xn)))
          {
            return true;
          }
        }
        return false;
      }
      public override string reAssemble()
      {
        string termString = MCEquSumDetailOperand.reAssemble(sumList);
        if (negative)
        {
          // Given the expression was a sum before, for a proper representation the operand is converted to 
          // the unary preceding minus operator and surrounded by parentheses.
          // If this product needs to be surrounded by parentheses is determined by the calling object (this function usually is called
          // by the parent object).
          doOperation(out termString, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, termString);
        }
        return termString;
      }
      public override MCEquNormalizeResult normalize()
      {
        MCEquNormalizeResult mcNormalizeRes;
        MCEquTerm mcTerm;
        var normalizeCollectionOfSums = new List<MCEquNormalizeResult>();
        var workList = new List<MCEquSumDetailOperand>(sumList);
        for (int i = 0; i < workList.Count; i++)
        {
          MCEquSumDetailOperand sumOperand = workList[i];
          if (sumOperand.hasDenominator())
          {
            mcTerm = new MCEquTermFraction(T, mcEqu, sumOperand, sumOperand.productOrFractionList);
          }
          else
          {
            mcTerm = T.getTermTypeData(mcEqu, sumOperand.numerator, mcEqu.getXnName());
          }
          // For y = (a+b) + (c+d) = (a + b + (c+d))
          // normalize all sums first and avoid echelation by elevating all with both the sign (altSign) 
          // and operand of the specific elevated sum, thus flattening it.
          // E.g. (a+b) + (c+d) = a + b + c + d
          if (mcTerm.getTermType() == MCEquTermType.SUM)
          {
            for (int j = 0; j < ((MCEquTermSum)mcTerm).sumList.Count; j++)
            {
              MCEquSumDetailOperand altSumOperand = ((MCEquTermSum)mcTerm).sumList[j];
              // A negated inner sum hands its sign to every element it lifts out. Both the operand
              // string and its first numerator factor get the preceding minus, so the two views
              // stay consistent for later reAssemble and normalize calls.
              if (mcTerm.negative)
              {
                doOperation(out altSumOperand.numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, altSumOperand.numerator);
                foreach (var sumOp in altSumOperand.productOrFractionList)
                {
                  if (sumOp.hasNumerator())
                  {
                    doOperation(out sumOp.numerator, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, sumOp.numerator);
                    // Only the first numerator factor is negated, since one sign change per
                    // product is enough. Negating every factor would cancel pairs of signs.
                    break;
                  }
                }
              }
              // Each inner operand is inserted right after position i, so the outer loop visits
              // and flattens it next. A nested sum spliced in this way is itself flattened once
              // the loop reaches it.
              workList.Insert(i + 1 + j, altSumOperand);
            }
            ((MCEquTermSum)mcTerm).sumList.Clear();
          }
          else
          {
            normalizeCollectionOfSums.Add(mcTerm.normalize());
          }
        }
        mcNormalizeRes = MCEquNormalizeResult.crossMultiply(normalizeCollectionOfSums, MCExprSymbolicOp.MCOP_PLUS);
        if (negative)
        {
          mcNormalizeRes.negate();
        }
        return mcNormalizeRes;
      }
      public override MCEquLogCheckResult logCheck()
      {
        // Non-log terms are summed onto a starting value of "0".
        MCEquLogCheckResult mcLogCheckResult = new MCEquLogCheckResult("0", 0);
        MCEquTerm mcTerm;
        string Xname = mcEqu.getXnName();
        bool log10XtermInSum = false; // bool to take extended reductions of the sums of logs for log10-logarithms to an algebraic form without log
        bool logXtermInSum = false;   // bool to take extended reductions of the sums of logs for natural-logarithms to an algebraic form without log
        List<MCEquTermFunction> logXterms = new List<MCEquTermFunction>();
        for (int i = 0; i < sumList.Count; i++)
        {
          MCEquSumDetailOperand sumOperand = sumList[i];
          if (sumOperand.hasDenominator())
          {
            // A denominator operand is treated as a whole fraction, using the operand's factor
            // list, so that its inner log terms are checked too.
            mcTerm = new MCEquTermFraction(T, mcEqu, sumOperand, sumOperand.productOrFractionList);
          }
          else
          {
            mcTerm = T.getTermTypeData(mcEqu, sumOperand.numerator, Xname);
          }
          var lcResult = mcTerm.logCheck();
          if (lcResult is null)
          {
            return null;
          }
          mcLogCheckResult.changesMade += lcResult.changesMade;
          mcTerm = T.getTermTypeData(mcEqu, lcResult.str, Xname);
          // Every log term is collected, including logs of constants, so that logs of the same
          // base can be merged into a single log. The flags record only those logs that depend on
          // x.
          if (mcTerm.getTermType() == MCEquTermType.FUNCTION && (mcTerm as MCEquTermFunction).fct.isLogFunction())
          {
            if (!T.isReallyIndependentOf((mcTerm as MCEquTermFunction).arg, Xname))
            {
              if ((mcTerm as MCEquTermFunction).fct.isLog10Function())
              {
                log10XtermInSum = true;
              }
              else
              {
                logXtermInSum = true;
              }
            }
            logXterms.Add(mcTerm as MCEquTermFunction);
          }
          else
          {
            doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_PLUS, mcLogCheckResult.str, lcResult.str);
          }
        }
        string logArg10 = "1";
        string logArgN = "1";
        int logTerms = 0;
        // Handle log10-logarithms (log und ln behindern sich ja nicht weiter bei der Umformung)
        foreach (var logXterm in logXterms)
        {
          if (logXterm.fct.isLog10Function())
          {
            logTerms++;
            // Log sums become products of arguments, and log differences become quotients. For
            // example, log10(a)-log10(b) gives log10(a/b).
            if (!logXterm.negative)
            {
              doOperation(out logArg10, MCExprSymbolicOp.MCOP_MUL, logArg10, logXterm.arg);
            }
            else
            {
              doOperation(out logArg10, MCExprSymbolicOp.MCOP_DIV, logArg10, logXterm.arg);
            }
          }
        }
        // An argument that is still "1" means no log10 term was found, and then nothing is added.
        if (string.Compare(logArg10, "1") != 0)
        {
          // When both log10 and natural logs of x occur, the log10 product is turned into a
          // natural-log argument raised to 1/log(10), so that everything merges into one log. For
          // example, log10(x)+log(y) becomes log(x^(1/log(10))*y).
          if (log10XtermInSum && logXtermInSum)
          {
            // switch base10 log to natural log to represent the term in arbitrary base: log_a(x) = ln(x)/ln(a), a = 10
            // Picking ln(a) instead of log10(a) is no matter of expression complexity, but rather of mathematically better representation for model optimizer functionality
            logArgN = getPowerFunctionString(logArg10, "1/log(10)");
          }
          else
          {
            logArg10 = "log10(" + logArg10 + ")";
            doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_PLUS, mcLogCheckResult.str, logArg10);
          }
        }
        // Handle natural logarithms and powered logs
        foreach (var logXterm in logXterms)
        {
          if (logXterm.fct.isNaturalLogFunction())
          {
            logTerms++;
            if (!logXterm.negative)
            {
              doOperation(out logArgN, MCExprSymbolicOp.MCOP_MUL, logArgN, logXterm.arg);
            }
            else
            {
              doOperation(out logArgN, MCExprSymbolicOp.MCOP_DIV, logArgN, logXterm.arg);
            }
          }
        }
        if (string.Compare(logArgN, "1") != 0)
        {
          logArgN = "log(" + logArgN + ")";
          doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_PLUS, mcLogCheckResult.str, logArgN);
        }
        // A change counts only when two or more logs were actually merged. A single log term is
        // passed through and counts as no change.
        if (logTerms > 1)
        {
          ++mcLogCheckResult.changesMade;
        }
        if (negative)
        {
          doOperation(out mcLogCheckResult.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcLogCheckResult.str);
        }
        return mcLogCheckResult;
      }
      public override MCEquTermType getTermType()
      {
        return MCEquTermType.SUM;
      }
      #endregion
    }
    /// <summary>
    /// Term equation function, consisting of a reference to a mathematical function and its argument (a string to be further interpreted, use getXN() for interpreted)
    /// </summary>
    public partial class MCEquTermFunction : MCEquTerm
    {
      /// <summary>
      /// The math function (pi, e, sin(x), log10(x), ...)
      /// </summary>
      public MCEquSymTab fct;

      /// <summary>
      /// The function argument for the given function (in infix notation). The types of pi and e don't expect indices. For other functions indices are possible (if XN_Variables are active).
      /// </summary>
      public string arg;
      public MCEquTermFunction(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSymTab mcEquSymTab, string strArg, bool negativeFlag) : base(mcTEE, mcEquation, negativeFlag)
      {
        fct = mcEquSymTab;
        arg = strArg;
      }

      /// <summary>
      /// This copy constructor copies references only. It shares the same MCEquSymTab and the same
      /// argument string.
      /// </summary>
      public MCEquTermFunction(MCEquTermFunction cp) : base(cp.T, cp.mcEqu, cp.negative)
      {
        fct = cp.fct;
        arg = cp.arg;
      }
      #region Public methods
      public override bool containsX(string xn)
      {
        // The function is supposed to containX if the variablename "xn" is found in the argument string
        // Never a function containes x, but can contain a variable, e.g. sin(x) or exp(LRATE*t)
        // Test if only an expression over sin(x) or exp(LRATE*x) is present without further x-dependencies
        return !T.isReallyIndependentOf(arg, xn);
      }

      public override string reAssemble()
      {
        // The argument string is appended directly after the function name, so it must already
        // include its parentheses.
        string termString = fct.name + arg;
        if (negative)
        {
          doOperation(out termString, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, termString);
        }
        return termString;
      }
      #endregion
    }
  }
}
