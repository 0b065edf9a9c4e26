using System;
using System.Collections.Generic;
using System.Numerics;


namespace SelvaVel
{
  public partial class MCExpressionPlausibility : MCExpression
  {

    public partial class MCPlausibilityTermFraction : MCPlausibilityTerm
    {

      /*********************************************************       static: Trig-Vor-Checks     *****************************************************/
      

      public static int trigCheck(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOp)     // setzt in Produkt bzw Zaehler und Nenner
      { int nChange = 0;   // => Anzahl der Aenderungen 
      
      // The cap is the square of the element count, limited by Const_MaxTrigChangesALoop; with 3
      // elements at most 9 changes are made before the method returns early.
      double mcMaxNChanges = Math.Min( Math.Pow(mcRedOp.trgElementList.Count,2.0) , Const_MaxTrigChangesALoop);
        
      // Schar holds e1's exponent as a number; both steps and the re-check inside the inner loop
      // reuse it.
      double Schar;
        
        // Schritt 1: den trigCheck auf dem InTermRedOp ausführen:
        // ------------------------------
        // indem man die InTerm-Liste der Trigonom. Funktionen durchläuft:
        for( int k=0; k<mcRedOp.trgElementList.Count; k++)     // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden können !!!
        { MCTrgElement e1 = mcRedOp.trgElementList[k];
          // Only elements whose exponent is a single integer number take part; any other e1 is
          // skipped.
          if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))   // i.e. sin°(x)^n°  => n° muss Ganzzahl sein  !!
            continue;

          // Both loops walk the same list, so every ordered pair (k, l) with k != l is tried and a
          // pair may be met from either side.
          for( int l = 0; l < mcRedOp.trgElementList.Count; l++)    // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden können !!!
          { if( nChange >=  mcMaxNChanges)
              return nChange;

            // An element is never paired with itself.
            if(k!=l)
            { MCTrgElement e2 = mcRedOp.trgElementList[l];
              double Schar2; 
              // A partner with a non-integer or non-numeric exponent is skipped, not merged.
              if( !MCExpression.isSingleNumber(e2.exponent, out Schar2) || !MCScalar.isGanzZahl(Schar2))   // i.e. sin°(y)^n2°  => n2° muss Ganzzahl sein  !!
                continue;

              // e1.exponent can be rewritten inside this loop, so it is checked again here; if it
              // is no longer an integer, the search for partners of e1 stops.
              if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))      // <= == falsche Festkomma-Rundung???
                break;

            // begin: e1, e2 checken ...

              bool bHypPrecedingMinus;
              
              // asymetr. Fall: 
              if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec   // sin/cosec-Form (nicht hyperbolisch)
			    || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSec     // cos/sec-Form    (nicht hyperbolisch)
			    || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTan    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCot     // tan/cot-Form    (nicht hyperbolisch)
			
                || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech  // sinh/cosech-Form (hyperbolisch)
			    || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSech    // cosh/sech-Form   (hyperbolisch)
			    || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTanh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCoth    // tanh/coth-Form   (hyperbolisch)
			  )   
			  )
              { if( e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
                { string s;
                  // A reciprocal pair cancels by exponent difference: sin^a * cosec^b = sin^(a-b);
                  // z is a-b.
                  MCExpression.doOperation(out s, MCExprSymbolicOp.MCOP_MINUS, e1.exponent, e2.exponent);

                  double z;
                  // The return value is not checked; with integer exponents on both sides the
                  // difference is expected to be a number.
                  MCExpression.isSingleNumber(s, out z);
                  if( z==0.0)
                  { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);

                    // The higher index is removed first so the lower index still points at the
                    // right element; both indices step back so the loops resume at the right
                    // place.
                    if(l > k)
                    { mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen    ... die Ganzzahl-Pruefung fuer Schar2 wird davon nicht beeinflusst
                      mcRedOp.trgElementList.RemoveAt(k--);    // e1 entsorgen  
                    }
                    else
                    { mcRedOp.trgElementList.RemoveAt(k--);    // e1 entsorgen   
                      mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen   
                    }

                    // sin^3 * cosec^3 leaves 1: both elements are gone and e1 no longer exists, so
                    // the inner loop ends.
                    nChange++;
                    break;
                  }
                  else if( z > 0.0)
                  { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);

                    // sin^3 * cosec^1 gives sin^2: e1 takes the difference and e2 is dropped.
                    e1.exponent = s;
                    mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen

                    nChange++;

                    // When e2 sat before e1, e1 has moved one place left; k -= 2 followed by the
                    // outer k++ lands on e1 again at its new index.
                    if( l < k)    // wenn e2 vor e1 stand
                    { k-=2;      // ansonst wird eins zu viel ausgelassen
                      break;
                    }
                    // l was stepped back, so the next l++ reaches the element that followed the
                    // removed e2.
                    continue;
                  }
                  else  // z < 0.0
                  { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar);

                    // sin^1 * cosec^3 gives cosec^2: e2 keeps b-a, the negated difference, and e1
                    // is dropped.
                    MCExpression.doOperation(out s, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                    e2.exponent = s;
                    mcRedOp.trgElementList.RemoveAt(k--);    // e1 entsorgen
      
                    nChange++;
                    break;
                  }
                  
                }

              }   // end if 




                  // symmetr. Fall:
              if( e1.fct.mcTrigFunction == e2.fct.mcTrigFunction
                 && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { string s;
                // The same function with the same (or negated) argument multiplies by adding
                // exponents: sin^2 * sin^3 = sin^5.
                MCExpression.doOperation(out s, MCExprSymbolicOp.MCOP_PLUS, e1.exponent, e2.exponent);

                double z;
                MCExpression.isSingleNumber(s, out z);
                
                // Exponents of opposite sign, such as sin^2 * sin^-2, sum to zero and the pair
                // vanishes.
                if( z==0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);

                  // Again the higher index goes first so the second RemoveAt still hits the
                  // intended element.
                  if(l > k)
                  { mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen    ... die Ganzzahl-Pruefung fuer Schar2 wird davon nicht beeinflusst
                    mcRedOp.trgElementList.RemoveAt(k--);    // e1 entsorgen  
                  }
                  else
                  { mcRedOp.trgElementList.RemoveAt(k--);    // e1 entsorgen 
                    mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen   
                  }

                  nChange++;
                  break;
                }
                else
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);

                  // The merged exponent stays on e1 and e2 is removed.
                  e1.exponent = s;
                  mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen

                  nChange++;

                  // If e2 preceded e1, e1 shifted left; k -= 2 plus the outer increment revisits
                  // e1. Otherwise the inner loop goes on with the merged e1.
                  if( l < k)    // wenn e2 vor e1 stand
                  { k-=2;      // ansonst wird eins zu viel ausgelassen ???
                    break;
                  }
                }

              }   // end if 
              



              // end .. e1, e2 checken.

            }   // end if

          }   //  for( int l = 0 .. 
		}   // for( int k=0 .. 







        // Schritt 2: Paare im Produkt zusammenfassen:
        //   tan*cos => sin,  cot*sin => cos,  sin*sec => tan,  cos*cosec => cot   (jeweils auch hyperbolisch)
        // ------------------------------
        // indem man die InTerm-Liste der Trigonom. Funktionen durchläuft:
        for( int k=0; k<mcRedOp.trgElementList.Count; k++)     // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden können !!!
        { MCTrgElement e1 = mcRedOp.trgElementList[k];
          // Step 2 applies the same integer-exponent filter as step 1, since step 1 may have
          // changed exponents.
          if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))   // i.e. sin°(x)^n°  => n° muss Ganzzahl sein  !!
            continue;

          // Again every ordered pair within the one list is tried.
          for( int l = 0; l < mcRedOp.trgElementList.Count; l++)    // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden können !!!
          { if( nChange >=  mcMaxNChanges)
              return nChange;

            if(k!=l)
            { MCTrgElement e2 = mcRedOp.trgElementList[l];
              double Schar2; 
              if( !MCExpression.isSingleNumber(e2.exponent, out Schar2) || !MCScalar.isGanzZahl(Schar2))   // i.e. sin°(y)^n2°  => n2° muss Ganzzahl sein  !!
                continue;

              if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))      // <= == falsche Festkomma-Rundung???
                break;

            // begin: e1, e2 checken ...

              bool bHypPrecedingMinus; 

              string s;
              // With both exponents integer, their difference must also be an integer number; the
              // exception marks a state that should not occur.
              MCExpression.doOperation(out s, MCExprSymbolicOp.MCOP_MINUS, e1.exponent, e2.exponent);
              double E1MinusE2Exponent;
              if( !MCExpression.isSingleNumber(s, out E1MinusE2Exponent) || !MCScalar.isGanzZahl(E1MinusE2Exponent))
                throw new Exception("Interner Fehler im (Product-) TrigCheck: Die Differenz der Exponenten von den Trig-Funktionen " + e1.fct.name 
                                     + "() und " + e2.fct.name + "() [" + limitedOnEPSL(s)+ "] ist an dieser Stelle kein reeller ganzzahliger Skalar!");

              // tan*cos => sin
              if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTan    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos      // tan/cos-Form    (nicht hyperbolisch)
                   || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTanh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh)   // tanh/cosh-Form   (hyperbolisch)
                  && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E1MinusE2Exponent==0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);
                  // tan^a * cos^a = sin^a: e1 becomes sin (or sinh) and keeps its exponent, and e2
                  // is removed.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "sinh" : "sin");
                  mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen
                  // k-- together with break makes the outer loop look at the new sin element
                  // again, so it can pair further.
                  k--;
                  nChange++;

                  // A removed e2 before e1 shifts e1 one more place left.
                  if( l < k)    // wenn e2 vor e1 stand
                    k--;
                  break;
                }
                else if( E1MinusE2Exponent > 0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar2);
                  e1.exponent = s;
                  // tan^3 * cos^1 = tan^2 * sin^1: e1 keeps the rest a-b, and e2 keeps b but
                  // becomes sin. e1.fct is still tan or tanh here, so it picks the hyperbolic
                  // form.
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "sinh" : "sin");
                  nChange++;
                  // Both elements remain in place, so the search for further partners of e1 goes
                  // on.
                  continue;
                }
                else  // E1MinusE2Exponent < 0.0
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);
                  // tan^1 * cos^3 = sin^1 * cos^2: e1 becomes sin with exponent a, and e2 stays
                  // cos with b-a.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "sinh" : "sin");
                  // Negating s = a-b gives b-a, which is positive in this branch.
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                  k--;
                  nChange++;
                  break;
                }
              }

              // cot*sin => cos
              if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCot    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin      // cot/sin-Form    (nicht hyperbolisch)
                   || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCoth   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)   // coth/sinh-Form   (hyperbolisch)
                  && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E1MinusE2Exponent==0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);
                  // cot^a * sin^a = cos^a, built the same way as the tan*cos case.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "cosh" : "cos");
                  mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen
                  k--;
                  nChange++;

                  if( l < k)    // wenn e2 vor e1 stand
                    k--;
                  break;
                }
                else if( E1MinusE2Exponent > 0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);
                  e1.exponent = s;
                  // cot^3 * sin^1 = cot^2 * cos^1.
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "cosh" : "cos");
                  nChange++;
                  continue;
                }
                else  // E1MinusE2Exponent < 0.0
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar);
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "cosh" : "cos");
                  // cot^1 * sin^3 = cos^1 * sin^2.
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                  k--;
                  nChange++;
                  break;
                }
              }

              // sin*sec => tan
              if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSec      // sin/sec-Form    (nicht hyperbolisch)
                   || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSech)   // sinh/sech-Form   (hyperbolisch)
                  && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E1MinusE2Exponent==0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,null,Schar2);
                  // sin^a * sec^a = tan^a.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "tanh" : "tan");
                  mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen
                  k--;
                  nChange++;

                  if( l < k)    // wenn e2 vor e1 stand
                    k--;
                  break;
                }
                else if( E1MinusE2Exponent > 0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar2);
                  e1.exponent = s;
                  // sin^3 * sec^1 = sin^2 * tan^1.
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "tanh" : "tan");
                  nChange++;
                  continue;
                }
                else  // E1MinusE2Exponent < 0.0
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,null,Schar2);
                  // sin^1 * sec^3 = tan^1 * sec^2.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "tanh" : "tan");
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                  k--;
                  nChange++;
                  break;
                }
              }

              // cos*cosec => cot
              if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosec      // cos/cosec-Form    (nicht hyperbolisch)
                   || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosech)   // cosh/cosech-Form   (hyperbolisch)
                  && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E1MinusE2Exponent==0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);
                  // cos^a * cosec^a = cot^a.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "coth" : "cot");
                  mcRedOp.trgElementList.RemoveAt(l--);    // e2 entsorgen
                  k--;
                  nChange++;

                  if( l < k)    // wenn e2 vor e1 stand
                    k--;
                  break;
                }
                else if( E1MinusE2Exponent > 0.0)
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,null,Schar2);
                  e1.exponent = s;
                  // cos^3 * cosec^1 = cos^2 * cot^1. There is no continue here, but nothing
                  // follows in the loop body, so the inner loop simply goes on.
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "coth" : "cot");
                  nChange++;
                }
                else  // E1MinusE2Exponent < 0.0
                { mcRedOp.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2 - E1MinusE2Exponent);
                  // cos^1 * cosec^3 = cot^1 * cosec^2.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "coth" : "cot");
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                  k--;
                  nChange++;
                  break;
                }
              }

              // end .. e1, e2 checken.

            }   // end if

          }   //  for( int l = 0 .. 
		}   // for( int k=0 .. 

        // The returned count tells the caller whether anything changed in this pass.
        return nChange;
      }   // public static int trigCheck









      /// <summary>
      /// Works across a fraction: e1 comes from the numerator list and e2 from the denominator
      /// list, so a removal in one list never shifts indices in the other.
      /// </summary>
      public static int crossTrigCheck(MCExpressionPlausibility mcEP, MCPlbReducingOperand mcRedOpNum, MCPlbReducingOperand mcRedOpDen)     // setzt in Produkt bzw Zaehler und Nenner
      { int nChange = 0;   // => Anzahl der Aenderungen 
      
        // The cap is the product of the two list sizes, limited by the constant; 2 numerator and 3
        // denominator elements allow 6. The checks below return only once the count exceeds the
        // cap.
        double mcMaxNChanges = Math.Min( (((double)mcRedOpNum.trgElementList.Count)*((double)mcRedOpDen.trgElementList.Count)) , Const_MaxTrigChangesALoop);

        double Schar;
        
        // Schritt 1: den trigCheck auf dem InTermRedOp ausf端hren:
        // ------------------------------
        // indem man die InTerm-Liste der Trigonom. Funktionen durchl칛uft:
        for( int k=0; k<mcRedOpNum.trgElementList.Count; k++)     // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden k칬nnen !!!
        { MCTrgElement e1 = mcRedOpNum.trgElementList[k];
          // Only integer numeric exponents in the numerator are considered.
          if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))   // i.e. sin쨿齽)^n쨿齽  => n쨿齽 muss Ganzzahl sein  !!
            continue;

          for( int l = 0; l < mcRedOpDen.trgElementList.Count; l++)    // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden k칬nnen !!!
          { if( nChange >  mcMaxNChanges)
              return nChange;

            // No k != l test is needed because the two elements come from different lists.
            MCTrgElement e2 = mcRedOpDen.trgElementList[l];
            double Schar2; 
            if( !MCExpression.isSingleNumber(e2.exponent, out Schar2) || !MCScalar.isGanzZahl(Schar2))   // i.e. sin쨿齖)^n2쨿齖  => n2쨿齖 muss Ganzzahl sein  !!
              continue;

            // e1.exponent may have been rewritten during this inner loop, so it is re-checked.
            if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))      // <= == falsche Festkomma-Rundung???
              break;

            // begin: e1, e2 checken ...

            bool bHypPrecedingMinus; 
              
            // symetr. Fall:
            if( e1.fct.mcTrigFunction == e2.fct.mcTrigFunction
                && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
            { string s;
              // The same function above and below divides by exponent difference: sin^a / sin^b =
              // sin^(a-b).
              MCExpression.doOperation(out s, MCExprSymbolicOp.MCOP_MINUS, e1.exponent, e2.exponent);

              double z;
              if( !MCExpression.isSingleNumber(s, out z) || !MCScalar.isGanzZahl(z))
                throw new Exception("Interner Fehler: Der zusammengeführte " + e1.fct.name + "()-Exponent [" + limitedOnEPSL(s)+ "] ist an dieser Stelle kein reeller ganzzahliger Skalar!");

              // sin^2 / sin^2 cancels completely: both elements are removed.
              if( z==0.0)
              { mcRedOpNum.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);

                mcRedOpNum.trgElementList.RemoveAt(k--);    // e1 entsorgen
                mcRedOpDen.trgElementList.RemoveAt(l--);    // e2 entsorgen   

                nChange++;
                break;   /* die innere for-Schleife ist beendet und die 
                            Klammerung der for-Statements stimmen anschlie襤nd nicht mehr:
                            deshalb sicherheitshalber die innere for-Schleife verlassen !!!
                         */
              }
              else if( z > 0.0)
              { mcRedOpNum.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);

                // sin^3 / sin^1 = sin^2 in the numerator, and the denominator element is dropped.
                e1.exponent = s;
                mcRedOpDen.trgElementList.RemoveAt(l--);    // e2 entsorgen

                nChange++;
              }
              else  // z < 0.0
              { mcRedOpNum.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar);

                // sin^1 / sin^3 = 1 / sin^2: the denominator keeps b-a and the numerator element
                // is dropped.
                MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                mcRedOpNum.trgElementList.RemoveAt(k--);    // e1 entsorgen
      
                nChange++;
                break;   /* die innere for-Schleife ist beendet und die 
                            Klammerung der for-Statements stimmen anschlie襤nd nicht mehr:
                            deshalb sicherheitshalber die innere for-Schleife verlassen !!!
                         */
              }

            }   // end if 






            // end .. e1, e2 checken.

          }   //  for( int l = 0 .. 
		}   // for( int k=0 .. 




        
        // Schritt 1, 2: 
        for( int cnt=0; cnt<2; cnt++)
        { 
          // Pass 0 pairs numerator with denominator and pass 1 the reverse, so each rule below
          // also covers the reciprocal fraction.
          MCPlbReducingOperand rd = cnt==0 ? mcRedOpNum : mcRedOpDen;
          MCPlbReducingOperand rdInv = cnt==0 ? mcRedOpDen : mcRedOpNum;
          for( int k=0; k<rd.trgElementList.Count; k++)     // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden k칬nnen !!!
          { MCTrgElement e1 = rd.trgElementList[k];
            if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))   // i.e. sin쨿齽)^n쨿齽  => n쨿齽 muss Ganzzahl sein  !!
              continue;

            for( int l = 0; l < rdInv.trgElementList.Count; l++)    // bei einem KollektivOp den Index-Bereich begrenzen, weil weiter unten Reihenfolgen umgeschaltet werden k칬nnen !!!
            { if( nChange >  mcMaxNChanges)
                return nChange;

              MCTrgElement e2 = rdInv.trgElementList[l];
              double Schar2; 
              if( !MCExpression.isSingleNumber(e2.exponent, out Schar2) || !MCScalar.isGanzZahl(Schar2))   // i.e. sin쨿齖)^n2쨿齖  => n2쨿齖 muss Ganzzahl sein  !!
                continue;

              if( !MCExpression.isSingleNumber(e1.exponent, out Schar) || !MCScalar.isGanzZahl(Schar))      // <= == falsche Festkomma-Rundung???
                break;

              // begin: e1, e2 checken ...

              bool bHypPrecedingMinus; 
                
              string s;
              // s = a - b, the exponent of e1 minus the exponent of e2, despite the variable name.
              MCExpression.doOperation (out s, MCExprSymbolicOp.MCOP_MINUS, e1.exponent, e2.exponent);
              double E2MinusE1Exponent;
              if( !MCExpression.isSingleNumber(s, out E2MinusE1Exponent) || !MCScalar.isGanzZahl(E2MinusE1Exponent))
                throw new Exception("Interner Fehler im crossTrigCheck: Die Differenz der Exponenten von den Trig-Funktionen " + e1.fct.name 
                                     + "() und " + e2.fct.name + "() [" + limitedOnEPSL(s)+ "] ist an dieser Stelle kein reeller ganzzahliger Skalar!");
 
              // asymetr. Fall:
              if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos     // sin/cos-Form    (nicht hyperbolisch)
                   || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh)    // sinh/cosh-Form   (hyperbolisch)
                  && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E2MinusE1Exponent==0.0)
                { e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "tanh" : "tan");
                  rd.alterByNegTrigArg(bHypPrecedingMinus,null,Schar );     
                  rdInv.trgElementList.RemoveAt(l--);    // e2 entsorgen   
                  nChange++;
                }
                else if( E2MinusE1Exponent > 0.0)
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar2);   // <== ???
                  // sin^3 / cos^1 = sin^2 * tan^1: e1 keeps a-b, and e2 becomes tan^b and moves
                  // next to e1 in this operand.
                  e1.exponent = s;
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "tanh" : "tan");
                  rdInv.trgElementList.RemoveAt(l--);    // e2 entsorgen

                  // das entsorgte e2-Element bildet nun im anderen Operanden ein neues Element:
                  rd.trgElementList.Insert(k+1,e2);
                  nChange++;
                }
                else  // E2MinusE1Exponent < 0  =>  E1MinusE2Exponent > 0.0
                { rd.alterByNegTrigArg(bHypPrecedingMinus,null,Schar2);
                  // sin^1 / cos^3 = tan^1 / cos^2: e1 becomes tan^a, and e2 stays cos with b-a.
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "tanh" : "tan");
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);
                  nChange++;  
                }
                  
              }
              else if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTan    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSin      // tan/sin-Form    (nicht hyperbolisch)
                        || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCTanh   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSinh)   // tanh/sinh-Form   (hyperbolisch)
                       && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E2MinusE1Exponent==0.0)
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar);
                  // tan^a / sin^a = 1 / cos^a: e1 is removed, and e2 turns into cos in the other
                  // operand.
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "cosh" : "cos");
                  rd.trgElementList.RemoveAt(k--);    // e1 entsorgen   
                  nChange++;
                  break;   /* die innere for-Schleife ist beendet und die 
                              Klammerung der for-Statements stimmen anschlie襤nd nicht mehr:
                              deshalb sicherheitshalber die innere for-Schleife verlassen !!!
                           */
                }
                else if( E2MinusE1Exponent > 0.0)
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar2);
                  // tan^3 / sin^1 = tan^2 / cos^1: e1 keeps a-b, and e2 becomes cos.
                  e1.exponent = s;
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "cosh" : "cos");
                  // k-- and break make the outer loop re-examine e1 with its new exponent.
                  k--;
                  nChange++;
                  break;
                }
                else  // E2MinusE1Exponent < 0  =>  E1MinusE2Exponent > 0.0
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e2,Schar);
                  // tan^1 / sin^3 = 1 / (cos^1 * sin^2): e1 leaves this operand as cos^a, and e2
                  // keeps b-a.
                  rd.trgElementList.RemoveAt(k--);    // e1 entsorgen
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "cosh" : "cos");
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);

                  // das entsorgte e1-Element bildet nun im anderen Operanden ein neues Element:
                  rdInv.trgElementList.Insert(l,e1);

                  nChange++;
                  break;   /* die innere for-Schleife ist beendet und die 
                              Klammerung der for-Statements stimmen anschlie襤nd nicht mehr:
                              deshalb sicherheitshalber die innere for-Schleife verlassen !!!
                           */
                }
                  
              }

              else if( (e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCot    && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCos     // cot/cos-Form    (nicht hyperbolisch)
                        || e1.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCoth   && e2.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCCosh)    // coth/cosh-Form   (hyperbolisch)
                       && e2.hasSameOrNegArgAs(mcEP, e1, out bHypPrecedingMinus))
              { if( E2MinusE1Exponent==0.0)
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar);
                  // cot^a / cos^a = 1 / sin^a: e1 is removed, and e2 becomes sin.
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "sinh" : "sin");
                  rd.trgElementList.RemoveAt(k--);    // e1 entsorgen   
                  nChange++;
                  break;   /* die innere for-Schleife ist beendet und die 
                              Klammerung der for-Statements stimmen anschlie襤nd nicht mehr:
                              deshalb sicherheitshalber die innere for-Schleife verlassen !!!
                           */
                }
                else if( E2MinusE1Exponent > 0.0)
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e1,Schar2); // <== ???
                  // cot^3 / cos^1 = cot^2 / sin^1.
                  e1.exponent = s;
                  e2.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "sinh" : "sin");
                  k--;
                  nChange++;
                  break;
                }
                else  // E2MinusE1Exponent < 0  =>  E1MinusE2Exponent > 0.0
                { rd.alterByNegTrigArg(bHypPrecedingMinus,e2,-E2MinusE1Exponent);
                  // cot^1 / cos^3 = 1 / (sin^1 * cos^2): e1 moves to the other operand as sin^a,
                  // and e2 keeps b-a.
                  rd.trgElementList.RemoveAt(k--);    // e1 entsorgen
                  e1.fct = mcEP.plausibilitySymLook(e1.fct.isHypTrigFunction() ? "sinh" : "sin");
                  MCExpression.doOperation(out e2.exponent, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s);

                  // das entsorgte e1-Element bildet nun im anderen Operanden ein neues Element:
                  rdInv.trgElementList.Insert(l,e1);

                  nChange++;
                  break;   /* die innere for-Schleife ist beendet und die 
                              Klammerung der for-Statements stimmen anschlie襤nd nicht mehr:
                              deshalb sicherheitshalber die innere for-Schleife verlassen !!!
                           */
                }
                  
              }

              // end .. e1, e2 checken.

            }   //  for( int l = 0; l < rdInv.trgElementList.Count; l++)  .. 
          }   // for( K=0 .. rd.trgElementList.Count .. 

        }   // for( int cnt=0; cnt<2; cnt++)

        // This count is the sum of changes from both steps.
        return nChange;


    } 
    /******************************************************          static: Ende  Trig-Vor-Checks     *************************************************
        */





    public override List< MCPlbSumOperand > getProductOrFractionList()
    { return productOrFractionList;
    }


    /// <summary>
    /// A fraction term always reports the FRACTION type.
    /// </summary>
    public override MCPlausibilityTermType getTermType()
    { return MCPlausibilityTermType.FRACTION;
    }

    /// <summary>
    /// invert swaps the numerator and denominator strings and each operand's sides, so the term
    /// stands for its reciprocal.
    /// </summary>
    public void invert()
    { string tmp = num;
      num = den;
      den = tmp;

      foreach( MCPlbSumOperand s in productOrFractionList)
        s.swapOperands();
    }


  } // public class MCPlausibilityTermFraction : MCPlausibilityTerm



  public partial class MCPlausibilityTermSum : MCPlausibilityTerm
  { public List< MCPlbSumDetailOperand > sumList;

    private bool activatedTrigCheckToSumAngles;
    private bool activatedTrigCheckSqrTo2A;



    public MCPlausibilityTermSum( MCExpressionPlausibility mcTEP, List< MCPlbSumDetailOperand > sList)
    { sumList = sList;
      negative = false;
      T = mcTEP;

      // A feature counts as active unless it is explicitly set to OFF; a missing feature list or a
      // missing entry yields null, which is not OFF, so it is on.
      activatedTrigCheckToSumAngles = T.mcPlbFeatureList?.Find( x=>x.mcFeature==MCPlbFeatureData.MCFeature.TRIGS_PRODUCT_TO_SUM_OF_ANGLES)?.mcActivation != MCPlbFeatureData.MCActivation.OFF;
      activatedTrigCheckSqrTo2A      = T.mcPlbFeatureList?.Find( x=>x.mcFeature==MCPlbFeatureData.MCFeature.TRIGS_SQR_TO_2A                      )?.mcActivation != MCPlbFeatureData.MCActivation.OFF;
    }



  }   // class public MCPlausibilityTermSum
  }
}
