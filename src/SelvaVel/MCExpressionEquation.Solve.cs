/*
 * Solves an equation for its unknown by rewriting it step by step and recording each rewrite as a
 * step description on the working equation. solve normalizes the input, then visits the
 * sub-equations in mcEquationList. Products or fractions with two or more operands that depend on
 * the unknown are split into secondary equations, one per factor and denominator, which are solved
 * and merged back. All other sub-equations go to solveEquationToZero, which can call solve
 * recursively at a raised level. Finally selfCheckOfSolutions evaluates both sides for each
 * solution, and the return code reports whether any sub-equation succeeded.
 */
using SelvaVel;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Linq;

namespace SelvaVel {
    public partial class MCExpressionEquation : MCExpression {


        /// <summary>
        /// Lösung der (eine) Gleichung.
        /// </summary>
        /// <param name="mcEquation"></param>
        /// <param name="nrOfLevel"></param>
        /// <returns>gibt 0, wenn eine Gleichung gelöst ist und die Lösung vorliegt, ansonsten eine der MCEquation.MCEquError-Nummern != 0 (NO_ERROR)</returns>
        /// <exception cref="Exception"></exception>
        public MCEquation.MCEquError solve(MCEquation mcEquation, int nrOfLevel = 0) {
            // Guards the mutual recursion. solveEquationToZero calls solve with nrOfLevel + 1 for
            // substituted equations and for the main denominator, while solve passes its own level
            // unchanged to solveEquationToZero. Once the level passes
            // Const_MaxRecursiveLoopsForSolving, the whole calculation is aborted by an exception
            // rather than a return code.
            if (nrOfLevel > Const_MaxRecursiveLoopsForSolving) {
                throw new Exception("Abbruch der Berechnung!\r\n\n" +
                    "Es sind [" + nrOfLevel.ToString() + "] rekursive Loops aufgetreten! - und damit mehr als das vorgegebene zulässige Maximum von [" + Const_MaxRecursiveLoopsForSolving.ToString() + "]!");
            }
            MCOptions mcOptions = MCOptions.getMainOptionElement();

            // Name of the unknown; every step below is built for this name, and the dependence
            // checks compare against it.
            string xn = mcEquation.getXnName();
            MCEquStepDescription mcStepDescription;
            MCEquLRInfo fL, fR;
            // One plausibility checker, set for solving, is shared by normalize and by every step
            // built in this method.
            MCExpressionPlausibility mcPlausibility = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.SOLVING_EQUATION);
            MCExpressionEval mcTEE = new MCExpressionEval(this);
            MCExpressionSimplify mcTS = new MCExpressionSimplify(this);

            // normalize runs on the whole equation, with the simplifier and plausibility checker
            // created above, before the loop reads mcEquationList.
            normalize(mcEquation, mcTS, mcPlausibility);

            /// Hauptschleife über alle (Teil-)Gleichungen:
            /// - die rechte Seite wird auf null gebracht,
            /// - liegt ein Produkt oder ein Bruch vor, wird jeder xn-abhängige Faktor bzw. Nenner in einer Untergleichung gelöst,
            /// - ansonsten wird die Gleichung direkt nach null aufgelöst.

            for (int i = 0; i < mcEquation.mcEquationList.Count; i++) {
                // The loop re-reads Count on each pass, so any equation added to mcEquationList
                // during a pass is visited as well.
                var worklist = mcEquation.mcEquationList[i];
                // Only a sub-equation without product/fraction state gets this preparation; copies
                // that already carry that state skip it. A nonzero right side is moved to the left
                // so the equation reads f = 0; when it is already zero, a plausibility step is
                // recorded instead.
                if (worklist.mcEquProductOrFraction == null) {
                    if (!worklist.getLatestRightInfo().isZero()) {
                        fL = worklist.getLatestLeftInfo();
                        fR = worklist.getLatestRightInfo();
                        mcStepDescription = new MCEquStep_AllOnLeftSide(this, xn, mcPlausibility, MCEquSideId.LEFT).doStep(fL, fR);
                        worklist.AddStep(mcStepDescription);
                    }
                    else {
                        fL = worklist.getLatestLeftInfo();
                        fR = worklist.getLatestRightInfo();
                        mcStepDescription = new MCEquStep_Plausibility(this, xn, mcPlausibility).doStep(fL, fR);
                        worklist.AddStep(mcStepDescription);
                    }
                }

                fL = worklist.getLatestLeftInfo();
                fR = worklist.getLatestRightInfo();
                // The term type is taken from the latest left side, after the right side has been
                // brought to zero, so x*(x-2)=0 yields a PRODUCT here.
                MCEquTerm term = getTermTypeData(worklist, fL.fctStr, xn);

                /// - zuerst erkundigen, ob Product oder Fraction vorliegt (oder nicht!): 
                ///     es wird in (die) Primitive aufgelöst.
                ///     existieren beim Produkt oder bei der Fraction noch xn-abhängige Items dann wird eine Untergleichung für diesen Teil aufgebaut.

                bool productOrFractionTreated = false;

                // Entered for a fresh product or fraction, or for a sub-equation whose
                // product/fraction state was set earlier; in the second case the operand list is
                // reused and not rebuilt.
                if (worklist.mcEquProductOrFraction != null || term.getTermType() == MCEquTermType.PRODUCT || term.getTermType() == MCEquTermType.FRACTION) {
                    //  es können noch xn-abhängige Items existieren oder auch keine mehr (xn-indep)!
                    List<MCEquProductOrFraction.MCPrFrOpInfo> PrFrOpList;

                    if (worklist.mcEquProductOrFraction == null) {
                        //  Es gibt auf der linken Seite eines oder mehrere unbearbeitete Operanden:
                        //  ... sie müssen in diesem Block abgearbeitet werden!

                        worklist.mcEquProductOrFraction = new MCEquProductOrFraction();
                        // Inside this branch the term is known to be PRODUCT or FRACTION, so
                        // exactly one of the two casts applies; both types expose the operand list
                        // under the same name.
                        var prFrList = (term.getTermType() == MCEquTermType.FRACTION) ? ((MCEquTermFraction)term).productOrFractionList : ((MCEquTermProduct)term).productOrFractionList;

                        foreach (var mcEquSumOperand in prFrList) {
                            // Operands with a numerator are taken over as they are; pure
                            // denominator operands are inspected further.
                            if (mcEquSumOperand.hasNumerator()) {
                                var mcPrFrOpInfo = new MCEquProductOrFraction.MCPrFrOpInfo(mcEquSumOperand, MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET);
                                worklist.mcEquProductOrFraction.mcPrFrOpList.Add(mcPrFrOpInfo);
                            }
                            else {
                                MCEquTerm denTerm = getTermTypeData(worklist, mcEquSumOperand.denominator, xn);
                                // A denominator that is itself a product is split, so 1/(x*(x-1))
                                // gives two items for x and x-1. Each is wrapped as a new operand
                                // built from an empty string and the factor's numerator text. Any
                                // other denominator stays one item.
                                if (denTerm.getTermType() == MCEquTermType.PRODUCT) {
                                    foreach (var mcEquSumOperand2 in ((MCEquTermProduct)denTerm).productOrFractionList) {
                                        // die Faktoren eines Produkts im Nenner werden einzeln als Nenner-Items aufgenommen
                                        var mcPrFrOpInfo = new MCEquProductOrFraction.MCPrFrOpInfo(new MCEquSumOperand(string.Empty, mcEquSumOperand2.numerator), MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET);
                                        worklist.mcEquProductOrFraction.mcPrFrOpList.Add(mcPrFrOpInfo);
                                    }
                                }
                                else {
                                    var mcPrFrOpInfo = new MCEquProductOrFraction.MCPrFrOpInfo(mcEquSumOperand, MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET);
                                    worklist.mcEquProductOrFraction.mcPrFrOpList.Add(mcPrFrOpInfo);
                                }
                            }
                        }

                        // ermittle die nichtabhängigen Items
                        foreach (var mcPrFr in worklist.mcEquProductOrFraction.mcPrFrOpList) {
                            // Operands free of the unknown are marked INDEPENDENT and skipped
                            // later; every other one raises nrOfOperandsToTreat. For 3*x*(x-2)=0
                            // the 3 is independent and the count ends at 2.
                            if (isReallyIndependentOf(mcPrFr.sumOp.getOperand(), xn)) {
                                mcPrFr.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.INDEPENDENT;
                            }
                            else {
                                worklist.mcEquProductOrFraction.nrOfOperandsToTreat++;
                            }
                        }
                    }
                    PrFrOpList = worklist.mcEquProductOrFraction.mcPrFrOpList;

                    // Splitting into secondary equations happens only for two or more dependent
                    // operands. With 0 or 1 the flag stays false, and the whole sub-equation goes
                    // to solveEquationToZero below.
                    if (worklist.mcEquProductOrFraction.nrOfOperandsToTreat >= 2) {
                        MCEquation mcSecondaryEquation;
                        // Neutral start for the product of the untreated dependent denominators
                        // collected during the numerator pass.
                        string denTmpStr = "1";
                        productOrFractionTreated = true;

                        // erst die Zähler-Abarbeitung erledigen, die Nenner werden dabei zu einem Gesamtnenner zusammengefasst
                        foreach (var mcPrFr in PrFrOpList) {
                            // Each operand moves from NOT_TREATED_YET to IN_PROGRESS to
                            // READY_DONE. READY_DONE and INDEPENDENT operands are skipped, so an
                            // operand is solved once even when this state is met again.
                            if (mcPrFr.state != MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.INDEPENDENT && mcPrFr.state != MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.READY_DONE) {
                                if (mcPrFr.sumOp.hasNumerator()) {
                                    // Every numerator factor is solved on its own prepared copy of
                                    // the sub-equation, so its roots are found apart from the
                                    // other factors.
                                    mcSecondaryEquation = worklist.getCopy();
                                    mcSecondaryEquation.prepareSecondaryEquationForFurtherCalculation(worklist);

                                    // The information step naming the factor is added only on the
                                    // first treatment; a factor already IN_PROGRESS is resumed
                                    // without it.
                                    if (mcPrFr.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET) {
                                        // The factor is posed as factor = 0; for the factor x-2
                                        // the secondary equation starts from x-2 = 0.
                                        fL = new MCEquLRInfo(mcPrFr.sumOp.numerator);
                                        fR = new MCEquLRInfo("0");
                                        mcStepDescription = new MCEquStep_ForInformation(this, xn, "Zwischenrechnung", MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO, MCEquSideId.LEFT).
                                            doInformationStep(fL, fR, "Untersuchung des Multiplikanden [" + limitedOnEPSL(fL.fctStr, 64) + "]");

                                        mcSecondaryEquation.AddStep(mcStepDescription);
                                    }

                                    mcPrFr.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.IN_PROGRESS;
                                    solveEquationToZero(mcSecondaryEquation, nrOfLevel);

                                    // The numerator flag passed here is true, since this branch
                                    // handles only operands with a numerator.
                                    worklist.mergeSecondaryEquationToMainEquation(mcSecondaryEquation, mcPrFr.sumOp.hasNumerator());
                                    mcPrFr.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.READY_DONE;
                                }
                                else {
                                    // Pure denominators are not solved in this pass. They are
                                    // multiplied into denTmpStr, but only while the combined
                                    // denominator is still NOT_TREATED_YET. With denominators x
                                    // and x-1 the string becomes the product of "1", x and x-1 in
                                    // the form doOperation produces.
                                    if ((mcPrFr.sumOp.hasDenominator()) && (worklist.mcEquProductOrFraction.denOpInfo.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET)) {
                                        doOperation(out denTmpStr, MCExprSymbolicOp.MCOP_MUL, denTmpStr, mcPrFr.sumOp.denominator);
                                    }
                                }
                            }
                        }

                        // The combined denominator is stored as the operand 1/denTmpStr. If no
                        // dependent denominator was collected, denTmpStr is still exactly "1" and
                        // the entry is marked READY_DONE, so no 1/denominator = 0 equation is
                        // built.
                        if (worklist.mcEquProductOrFraction.denOpInfo.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET) {
                            worklist.mcEquProductOrFraction.denOpInfo.sumOp = new MCEquSumOperand("1", denTmpStr);
                            worklist.mcEquProductOrFraction.denOpInfo.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET;
                            if (string.Compare(denTmpStr, "1") == 0) {
                                worklist.mcEquProductOrFraction.denOpInfo.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.READY_DONE;
                            }
                        }

                        if (worklist.mcEquProductOrFraction.denOpInfo.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET ||
                            worklist.mcEquProductOrFraction.denOpInfo.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.IN_PROGRESS) {
                            // A further copy solves 1/denominator = 0 for the combined
                            // denominator; an IN_PROGRESS state resumes this without a new
                            // information step.
                            mcSecondaryEquation = worklist.getCopy();
                            mcSecondaryEquation.prepareSecondaryEquationForFurtherCalculation(worklist);

                            if (worklist.mcEquProductOrFraction.denOpInfo.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET) {
                                fL = new MCEquLRInfo();
                                // The left side is built as 1 divided by the combined denominator,
                                // and the right side is 0.
                                doOperation(out fL.fctStr, MCExprSymbolicOp.MCOP_DIV, "1", worklist.mcEquProductOrFraction.denOpInfo.sumOp.denominator);
                                fR = new MCEquLRInfo("0");
                                mcStepDescription = new MCEquStep_ForInformation(this, xn, "Zwischenrechnung", MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO, MCEquSideId.LEFT).
                                    doInformationStep(fL, fR, "Untersuchung von 1/Nenner=0=[" + limitedOnEPSL(fL.fctStr, 64) + "]");

                                mcSecondaryEquation.AddStep(mcStepDescription);
                            }
                            worklist.mcEquProductOrFraction.denOpInfo.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.IN_PROGRESS;
                            solveEquationToZero(mcSecondaryEquation, nrOfLevel);

                            // The result of 1/denominator=0 is merged with sec_isInNumerator true, whereas
                            // the single denominators below are merged with sec_isInNumerator false.
                            worklist.mergeSecondaryEquationToMainEquation(mcSecondaryEquation, sec_isInNumerator: true);
                            worklist.mcEquProductOrFraction.denOpInfo.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.READY_DONE;
                        }
                        foreach (var mcPrFr in PrFrOpList) {
                            // Second pass over the same list: each remaining dependent denominator
                            // gets its own secondary equation, denominator = 0. Numerator operands
                            // are READY_DONE by now and are skipped.
                            if (mcPrFr.sumOp.hasDenominator() && mcPrFr.state != MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.INDEPENDENT && mcPrFr.state != MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.READY_DONE) {
                                // Untergleichung für diesen Nenner anweisen!
                                mcSecondaryEquation = worklist.getCopy();
                                mcSecondaryEquation.prepareSecondaryEquationForFurtherCalculation(worklist);

                                if (mcPrFr.state == MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.NOT_TREATED_YET) {
                                    // The denominator itself is set to zero here, unlike the
                                    // combined step above, which used its reciprocal.
                                    fL = new MCEquLRInfo(mcPrFr.sumOp.denominator);
                                    fR = new MCEquLRInfo("0");
                                    mcStepDescription = new MCEquStep_ForInformation(this, xn, "Zwischenrechnung", MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO, MCEquSideId.LEFT).
                                        doInformationStep(fL, fR, "Untersuchung des Nenners=0=[" + limitedOnEPSL(fL.fctStr, 64) + "]");
                                    mcSecondaryEquation.AddStep(mcStepDescription);
                                }

                                mcPrFr.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.IN_PROGRESS;
                                solveEquationToZero(mcSecondaryEquation, nrOfLevel);

                                // With sec_isInNumerator false the roots of a denominator are handed to the
                                // main equation by a path other than the factor roots, since a
                                // zero denominator cannot yield a valid solution.
                                worklist.mergeSecondaryEquationToMainEquation(mcSecondaryEquation, sec_isInNumerator: false);
                                mcPrFr.state = MCEquProductOrFraction.MCPrFrOpInfo.MCPrFrState.READY_DONE;
                            }
                        }
                    }
                }

                // Sub-equations that were not split are solved as a whole, including products with
                // fewer than two dependent operands.
                if (!productOrFractionTreated) {
                    solveEquationToZero(worklist, nrOfLevel);
                }
            }

            // Runs once after all sub-equations, on the sides held in mcEquation.fL and
            // mcEquation.fR.
            selfCheckOfSolutions(mcEquation);   // Lösungen auswerten: beide Seiten werden mit den Lösungen berechnet und die Bedingungen geprüft

            // One successful sub-equation is enough for NO_ERROR. Otherwise a single sub-equation
            // reports its own code, while several failing ones are summed up as
            // SOLUTION_NOT_FOUND.
            if (mcEquation.mcEquationList.Find(x => x.hasNoError_rc()) != null) {
                return MCEquation.MCEquError.NO_ERROR;
            }
            else {
                if (mcEquation.mcEquationList.Count == 1)
                    return mcEquation.mcEquationList[0].getRcToShow();  // bei genau einer Gleichung wird deren Fehlernummer zurückgegeben
                else
                    return MCEquation.MCEquError.SOLUTION_NOT_FOUND;

            }
        }



        /// <summary>
        /// Als Hilfsprogramm aus solve() heraus gerufen, um die Gleichung einseitig auf die linke Seite zu bringen und nach null aufzulösen.
        /// xn-abhängige Funktionen werden invertiert, zusammengefasst oder substituiert; substituierte Gleichungen werden rekursiv über solve() gelöst.
        /// Danach wird ein Hauptnenner gebildet, ggf. quadriert, ein Polynom erstellt und gelöst.
        /// Enthält der Hauptnenner xn, werden dessen Nullstellen in einer Untergleichung bestimmt und damit die Lösungen gefiltert.
        /// </summary>
        private void solveEquationToZero(MCEquation mcEqu, int nrOfLevel) {
            // mcOptions supplies the precision used when filtering solutions against the roots of
            // the main denominator at the end.
            MCOptions mcOptions = MCOptions.getMainOptionElement();
            string xn = mcEqu.getXnName();
            MCEquLRInfo fL, fR;
            MCEquStepDescription mcStepDescription;
            // Each call builds its own plausibility checker and evaluator, so secondary equations
            // do not share them with the caller.
            MCExpressionPlausibility mcPlausibility = new MCExpressionPlausibility(this, MCExpressionPlausibility.MCPlbPurpose.SOLVING_EQUATION);
            MCExpressionEval mcTEE = new MCExpressionEval(this);
            List<MCEquFctDependence> mcFctDependencies;
            int nrOfLoops = 0;
            // The loop runs while the equation still depends on a function of the unknown, at most
            // 250 times. The counter rises only after isFctDependent returns true, so it passes
            // 250 only when dependence persists at a 251st check. That triggers the exception
            // after the loop; leaving by break or return never does.
            while (isFctDependent(mcEqu, out mcFctDependencies) && (++nrOfLoops) <= 250) {
                // rc records the state reached: dependent on a function, upgraded when the
                // equation is judged to have a chance of being solved.
                mcEqu.rc = MCEquation.MCEquError.IS_FCT_DEPENDENT;
                if (hasChanceToBeSolved(mcEqu, mcFctDependencies, null)) {
                    mcEqu.rc = MCEquation.MCEquError.IS_FCT_DEPENDENT_AND_HAS_CHANCE;
                    // hier wird getTermType auf Funktion geprüft und eine xn-abhängige Funktion auf der linken Seite invertiert, wenn die rechte Seite keine xn-abhängige Funktion enthält
                    fL = mcEqu.getLatestLeftInfo();
                    fR = mcEqu.getLatestRightInfo();
                    fL.term = getTermTypeData(mcEqu, fL.fctStr, xn);
                    // Inversion is tried only when three things hold: the left side is a single
                    // function term, the dependence lies on the left, and the right side holds no
                    // dependent function.
                    if (fL.term.getTermType() == MCEquTermType.FUNCTION) {
                        if (mcFctDependencies.Find(x => x.mcEquSideId == MCEquSideId.LEFT) != null) {
                            if (mcFctDependencies.Find(x => x.mcEquSideId == MCEquSideId.RIGHT) == null) {
                                // x-abhängige Fkt auf linker Seite gefunden - aber nicht auf rechter Seite
                                if (((MCEquTermFunction)fL.term).fct.isPowerFunction()) {
                                    // The right side is evaluated numerically and the left side is
                                    // tested as a polynomial in the unknown. Both results decide
                                    // whether a power function is left to the polynomial path
                                    // after the loop.
                                    var tmpResult = mcTEE.eval(fR.fctStr, 0);
                                    var mcPoly = new MCPolynom(this, fL.fctStr, xn);
                                    bool isPoly = mcPoly.isPolynom(true);

                                    // sqrt(x)=3 - wird nach der Schleife als Polynom behandelt
                                    if (tmpResult.isScalar() & isPoly && ((MCEquTermFunction)fL.term).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr) {
                                        break;
                                    }

                                    // x^2=3 - bei ganzzahligem Exponenten wird nach der Schleife als Polynom behandelt
                                    if (tmpResult.isRealScalar() & isPoly && ((MCEquTermFunction)fL.term).fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow) {
                                        // For pow the exponent is the second argument. If it is
                                        // free of the unknown and evaluates to a whole real
                                        // number, as the 2 in x^2 = 3, the loop is left and the
                                        // equation is solved as a polynomial. A non-integer
                                        // exponent such as in x^0.5 = 3 falls through to
                                        // inversion.
                                        string arg1, arg2;
                                        MCExpression.getFirstAndSecondFctArg(((MCEquTermFunction)fL.term).fct, ((MCEquTermFunction)fL.term).arg, out arg1, out arg2);
                                        if (isReallyIndependentOf(arg2, xn)) {
                                            var result = mcTEE.eval(arg2, 0);
                                            // An exponent that evaluates to something other than a
                                            // scalar aborts the whole solution with an exception.
                                            if (!result.isScalar()) {
                                                throw new Exception("Berechnung des Exponenten [" + arg2 + "] ergibt keinen Skalar!");
                                            }
                                            if (result.isRealScalar() && MCScalar.isGanzZahl(result.mcScalar.d_value)) {
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Any other function on the left is inverted onto the right side.
                                // continue restarts the loop, so the new form is checked for
                                // dependence again.
                                mcStepDescription = new MCEquStep_InvertFunction(this, xn, mcEqu, ((MCEquTermFunction)fL.term), mcPlausibility, MCEquSideId.LEFT).doStep(fL, fR);
                                mcEqu.AddStep(mcStepDescription);
                                continue;                   // nach dem Invertieren der Funktion beginnt die Schleife von vorn
                            }
                        }
                    }
                    fL = mcEqu.getLatestLeftInfo();
                    fR = mcEqu.getLatestRightInfo();
                    // When inversion does not apply, the functions are re-sorted across the sides,
                    // and the loop starts over with the sorted equation.
                    mcStepDescription = new MCEquStep_SortForFunctions(this, xn, mcEqu, mcPlausibility, MCEquSideId.LEFT).
                        doStep(fL, fR);

                    mcEqu.AddStep(mcStepDescription);
                    continue;
                }

                else {
                    // hier sind die xn-abhängigen Funktionen abzuarbeiten:
                    // gleichartige Funktionen (log bzw. trig) werden zusammengefasst, ansonsten werden triviale Lösungen gesucht
                    mcStepDescription = null;
                    // Without a chance for direct solving, the kinds of functions present decide
                    // between merging log functions, merging trig functions, or searching for
                    // trivial solutions.
                    MCEquFctDependence.MCEquFctCheckPromising checkPromising = determineFctCheckPromising(mcEqu, mcFctDependencies);

                    if (checkPromising == MCEquFctDependence.MCEquFctCheckPromising.LOG_CHECK) {
                        fL = mcEqu.getLatestLeftInfo();
                        fR = mcEqu.getLatestRightInfo();
                        // If doStep returns a description, a log merge leaves mcStepDescription
                        // set. The trivial search below is then skipped, and the while loop checks
                        // the merged equation again.
                        mcStepDescription = new MCEquStep_mergeLogFunctions(this, xn, mcEqu, mcPlausibility, MCEquSideId.LEFT).
                            doStep(fL, fR);

                        mcEqu.AddStep(mcStepDescription);
                    }

                    if (checkPromising == MCEquFctDependence.MCEquFctCheckPromising.TRIG_CHECK) {
                        fL = mcEqu.getLatestLeftInfo();
                        fR = mcEqu.getLatestRightInfo();
                        mcStepDescription = new MCEquStep_mergeTrigFunctions(this, xn, mcEqu, mcPlausibility, MCEquSideId.LEFT).
                            doStep(fL, fR);

                        mcEqu.AddStep(mcStepDescription);

                        // The null-conditional check allows doStep to return no description. Only
                        // a SUBSTITUTE_FUNCTIONS step leads to recursion, and it uses the
                        // substitution added last.
                        if (mcStepDescription?.mcEquationStepType == MCEquStepType.SUBSTITUTE_FUNCTIONS) {
                            MCEquSubstitutionInfo mcSubst = mcEqu.substitutionList.Last();

                            // die substituierte Gleichung wird rekursiv gelöst, danach wird rücksubstituiert
                            fL = mcEqu.getLatestLeftInfo();
                            fR = mcEqu.getLatestRightInfo();

                            MCEquStep_ForInformation mcEquStep_ForInformation = new MCEquStep_ForInformation(this, xn, "Zwischenrechnung", MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO, MCEquSideId.LEFT);
                            mcStepDescription = mcEquStep_ForInformation.doInformationStep(fL, fR, "Lösen der Gleichung für [" + mcSubst.zn.name + "] nach Substitution von [" +
                                limitedOnEPSL(mcSubst.getSubstInfoStr(), 64) + "]");
                            mcEqu.AddStep(mcStepDescription);

                            // A new equation in the substitute variable zn is built from the
                            // current sides and solved one level deeper; this counts toward the
                            // recursion limit checked at the start of solve.
                            MCEquation mcNewEqu = mcEqu.getEquationForFurtherRecursiveUse(mcSubst.zn, fL, fR);
                            MCEquation.MCEquError rcOfRecursiveCall = this.solve(mcNewEqu, nrOfLevel + 1); // <=== rekursiver Aufruf
                            if (rcOfRecursiveCall == MCEquation.MCEquError.NO_ERROR) {
                                // Back-substitution starts from the equation substStr = zn, and
                                // the step receives both the outer and the recursive equation.
                                // After it the method returns, so the polynomial path below is
                                // skipped for this equation.
                                fL = new MCEquLRInfo(mcSubst.substStr);
                                fR = new MCEquLRInfo(mcSubst.zn.name);

                                mcStepDescription = new MCEquStep_BackSubstitution(this, xn, rcOfRecursiveCall, mcEqu, mcNewEqu, mcSubst, mcPlausibility, nrOfLevel, MCEquSideId.LEFT).doStep(fL, fR);

                                mcEqu.AddStep(mcStepDescription);
                                return;
                            }
                            else {
                                var mcEqStepDescr = new MCEquStep_ForInformation(this, xn, "Zwischenrechnung", MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO, MCEquSideId.LEFT);
                                mcStepDescription = mcEqStepDescr.doInformationStep(fL, fR, "Keine Lösung für [" + mcSubst.zn.name + "] gefunden und somit auch keine Lösung für [" + xn + "]");
                                mcEqu.AddStep(mcStepDescription);
                            }
                        }
                        // Resetting the description sends each trig case that did not return on to
                        // the trivial-solution search, whether it was unsubstituted or its
                        // recursive solve failed.
                        mcStepDescription = null;
                    }

                    // keine der Funktionen abgearbeitet - es wird nach trivialen Lösungen gesucht
                    if (mcStepDescription == null) {
                        // The trivial search works on copies of mcEqu.fL and mcEqu.fR, not on the
                        // latest step's sides. It ends the method, so the denominator and
                        // polynomial steps are not reached on this path.
                        fL = mcEqu.fL.getCopy();
                        fR = mcEqu.fR.getCopy();
                        mcStepDescription = new MCEquStep_goForTrivialSolutions(this, xn, mcEqu, mcTEE, MCEquSideId.LEFT).doStep(fL, fR);
                        mcEqu.AddStep(mcStepDescription);
                        return;
                    }
                }
            }
            // Reached only when the counter exceeded 250 in the loop condition.
            if (nrOfLoops > 250) {
                throw new Exception("Anscheinend Fehler in Gleichungsumformungen aufgetreten:\r\n\n" +
                    "Die maximale Anzahl von Schleifendurchläufen [" + nrOfLoops.ToString() + "] > [" + 250.ToString() + "] ist bei der Behandlung von xn-abhängigen " +
                    "Funktionen überschritten worden!\r\n\nDer Vorgang wurde abgebrochen!");
            }

            // Arrives here after a break in the sqrt or integer-power case, or when no function
            // dependence remains. The equation is again brought to f = 0.
            if (!mcEqu.getLatestRightInfo().isZero()) {
                fL = mcEqu.getLatestLeftInfo();
                fR = mcEqu.getLatestRightInfo();
                mcStepDescription = new MCEquStep_AllOnLeftSide(this, xn, mcPlausibility, MCEquSideId.LEFT).
                    doStep(fL, fR);
                mcEqu.AddStep(mcStepDescription);
            }

            fL = mcEqu.getLatestLeftInfo();
            fR = mcEqu.getLatestRightInfo();
            // The step object is kept because its denMainStr is needed twice: to decide on the
            // multiplication step here and to check the main denominator's roots at the end.
            MCEquStep_formOneDenominatorFraction mcEquStep_FormOneDenominatorFraction = new MCEquStep_formOneDenominatorFraction(this, xn, mcEqu, MCEquSideId.LEFT);
            mcStepDescription = mcEquStep_FormOneDenominatorFraction.doStep(fL, fR);
            if (mcStepDescription != null) {
                mcEqu.AddStep(mcStepDescription);
                // A non-empty main denominator is followed by a Multiplication step, built from
                // that step object and starting from the sides the fraction step produced.
                if (mcEquStep_FormOneDenominatorFraction.denMainStr.Length > 0) {
                    fL = mcStepDescription.fL;
                    fR = mcStepDescription.fR;
                    mcStepDescription = new MCEquStep_Multiplication(this, xn, mcPlausibility, mcEquStep_FormOneDenominatorFraction, MCEquSideId.LEFT).
                        doStep(fL, fR);
                    mcEqu.AddStep(mcStepDescription);
                }
            }

            fL = mcEqu.getLatestLeftInfo();
            fR = mcEqu.getLatestRightInfo();
            // This step decides how square roots are treated. An INFORMATION_STEP result ends the
            // method, which also skips the denominator check below. A null result skips squaring,
            // and any other result is followed by squaring both sides.
            mcStepDescription = new MCEquStep_prepareSquareRootedPolynom(this, xn, mcEqu, mcPlausibility, MCEquSideId.LEFT).
               doStep(fL, fR);
            mcEqu.AddStep(mcStepDescription);

            // ist der Schritt nur ein Informationsschritt, wird die Bearbeitung hier beendet; ansonsten werden beide Seiten quadriert
            if (mcStepDescription != null && mcStepDescription.mcEquStep.getEquationStepType() == MCEquStepType.INFORMATION_STEP) {
                return;
            }
            else {
                if (mcStepDescription != null) {
                    fL = mcEqu.getLatestLeftInfo();
                    fR = mcEqu.getLatestRightInfo();
                    mcStepDescription = new MCEquStep_squareLeftAndRight(this, xn, mcEqu, mcPlausibility, MCEquSideId.LEFT).
                        doStep(fL, fR);
                    mcEqu.AddStep(mcStepDescription);
                }

                // Squaring can leave a nonzero right side: sqrt(x) = x-2 becomes x = (x-2)^2.
                // Everything is therefore moved to the left again.
                if (!mcEqu.getLatestRightInfo().isZero()) {
                    fL = mcEqu.getLatestLeftInfo();
                    fR = mcEqu.getLatestRightInfo();
                    mcStepDescription = new MCEquStep_AllOnLeftSide(this, xn, mcPlausibility, MCEquSideId.LEFT).
                        doStep(fL, fR);
                    mcEqu.AddStep(mcStepDescription);
                }

                fL = mcEqu.getLatestLeftInfo();
                fR = mcEqu.getLatestRightInfo();
                MCEquStep_makePolynom mcEquStep_MakePolynom = new MCEquStep_makePolynom(this, xn, MCEquSideId.LEFT);
                mcStepDescription = mcEquStep_MakePolynom.doStep(fL, fR);

                // The left side before the polynomial step is kept without braces so that it can
                // be compared with the step's result.
                var fLIstr = deBraceExpression(fL.fctStr);
                fL = mcStepDescription.fL;
                fR = mcStepDescription.fR;

                MCPolynom mcPoly = mcEquStep_MakePolynom.mcPoly;

                // The polynomial is solved only when the step produced a polynomial and both
                // sides; otherwise no solutions are added here.
                if (mcPoly != null && fL != null && fR != null) {
                    // der Polynom-Schritt wird nur angezeigt, wenn sich der Term geändert hat
                    if (string.Compare(fLIstr, fL.fctStr) != 0) {
                        mcEqu.AddStep(mcStepDescription);
                    }
                    mcStepDescription = new MCEquStep_solvePolynom(this, xn, mcEqu, mcPoly, MCEquSideId.LEFT).doStep(fL, fR);
                    mcEqu.AddStep(mcStepDescription);
                }
            }

            // Enthält der Hauptnenner xn, so werden seine Nullstellen in einer Untergleichung bestimmt und die Lösungen damit abgeglichen

            var denMainStr = mcEquStep_FormOneDenominatorFraction.denMainStr;
            // If the main denominator depends on the unknown, it is solved as denominator = 0 one
            // recursion level deeper, with the same unknown.
            if (denMainStr.Length > 0 && !isReallyIndependentOf(denMainStr, xn)) {
                // Untergleichung für dieses Item anweisen!
                fL = new MCEquLRInfo(denMainStr);
                fR = new MCEquLRInfo("0");
                MCEquStep_ForInformation mcEquStep_ForInformation = new MCEquStep_ForInformation(this, xn, "Zwischenrechnung", MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO, MCEquSideId.LEFT);
                mcStepDescription = mcEquStep_ForInformation.doInformationStep(fL, fR, "Untersuchung des vorherigen Hauptnenners=0=[" + limitedOnEPSL(fL.fctStr, 64) + "]");
                mcEqu.AddStep(mcStepDescription);
                MCEquation mcNewEqu = mcEqu.getEquationForFurtherRecursiveUse(mcEqu.xn, fL, fR);
                MCEquation.MCEquError rcOfRecursiveCall = this.solve(mcNewEqu, nrOfLevel + 1);
                // The recursive steps are copied into this equation's step list whether or not the
                // recursive solve succeeded.
                foreach (var equ in mcNewEqu.mcEquationList) {
                    foreach (var mcDescr in equ.mcEquStepDescrList) {
                        mcEqu.AddStep(mcDescr);
                    }
                }
                if (rcOfRecursiveCall == MCEquation.MCEquError.NO_ERROR) {
                    foreach (var equ in mcNewEqu.mcEquationList) {
                        foreach (var solution in equ.mcSolutions) {
                            // Each solution of this equation is compared against every true root
                            // of the denominator equation. A solution for which
                            // MCVarious.deltaPrecision returns false at
                            // equationMinPrecisionForReducing is removed, and i-- keeps the index
                            // on the element that moved into the freed slot.
                            if (solution.isTrueSolution(equ)) {
                                for (int i = 0; i < mcEqu.mcSolutions.Count; i++) {
                                    if (!MCVarious.deltaPrecision(mcEqu.mcSolutions[i].xn, solution.xn, mcOptions.equationMinPrecisionForReducing)) {
                                        mcEqu.mcSolutions.RemoveAt(i--);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setzt die gefundenen Lösungen in beide Seiten der Gleichung ein, speichert die Ergebnisse und prüft die Bedingungen der Lösungen.
        /// </summary>

        private void selfCheckOfSolutions(MCEquation mcEquation) {
            // A null list and an empty list both end the check, since the lifted comparison with
            // null yields false.
            if (!(mcEquation.mcEquationList?.Count > 0)) {
                return;
            }

            MCOptions mcOptions = MCOptions.getMainOptionElement();

            /// Auswertung der Lösungen: sukzessiv die Lösungen wieder einsetzen und schauen, was rauskommt.
            MCScalar MCXn;
            MCScalar dummyScalar;
            // The unknown is swapped for an intermediate scalar of the same name. Each solution's
            // value is copied into it so that the sides can be evaluated at that point. The
            // finally block swaps back even when evaluation throws.
            MCXn = mcEquation.xn;
            dummyScalar = new MCScalar(MCXn.name, 0, MCScalar.MCScalarType.INTERMEDIATE);
            exchangeScalars(MCXn, dummyScalar);

            try {
                MCExpressionEval mcTEE = new MCExpressionEval(this);
                foreach (var worklist in mcEquation.mcEquationList) {
                    foreach (var solution in worklist.mcSolutions) {
                        dummyScalar.getNumericValueFrom(solution.xn);
                        // fxn_data holds the left-side result at index 0 and the right-side result
                        // at index 1.
                        solution.fxn_data = new MCScalar[2];      // left and right
                        MCSymTab res;
                        try {
                            // A failed evaluation, including a non-scalar result, is caught and
                            // leaves that slot null; the other side and the conditions are still
                            // evaluated.
                            res = mcTEE.eval(mcEquation.fL.fctStr, 0);
                            if (!res.isScalar()) {
                                throw new Exception("Bei der Lösungsauswertung von Lösung [" + solution.xn.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] ist auf der linken Seite kein skalares Ergebnis berechnet worden!");
                            }
                            solution.fxn_data[0] = res.mcScalar.getCopy();
                        }
                        catch (Exception) { }
                        try {
                            res = mcTEE.eval(mcEquation.fR.fctStr, 0);
                            if (!res.isScalar()) {
                                throw new Exception("Bei der Lösungsauswertung von Lösung [" + solution.xn.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY) + "] ist auf der rechten Seite kein skalares Ergebnis berechnet worden!");
                            }
                            solution.fxn_data[1] = res.mcScalar.getCopy();
                        }
                        catch (Exception) { }
                        // Each condition attached to a solution is checked with the same evaluator
                        // while the unknown still holds this solution's value. An exception in one
                        // condition does not stop the others.
                        if (solution.mcEquConditions != null) {
                            foreach (var cond in solution.mcEquConditions) {
                                try {
                                    cond.checkForOk(mcTEE);
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                }
            }
            finally {
                exchangeScalars(dummyScalar, MCXn);  // und gleich wieder zurück setzen!
            }

        }


        #region DescriptionClasses

        /// <summary>
        /// A normalized expression string with an optional list of inequalities; null means that no
        /// inequality is attached.
        /// </summary>
        public class MCEquNormalizedItem {
            public string str;
            public List<MCInEquality> mcInEqualities;
            public MCEquNormalizedItem() {
                str = string.Empty;
                mcInEqualities = null;
            }
            public MCEquNormalizedItem(string inStr) {
                str = inStr;
                mcInEqualities = null;
            }

            /// <summary>
            /// Combines two items with op via doOperation and gathers both inequality lists into a
            /// new list, first's entries before second's, leaving the inputs' lists unchanged. For
            /// example, "a" with [c1] and "b" with [c2] under MUL give doOperation's product of a
            /// and b, with [c1, c2].
            /// </summary>
            public static MCEquNormalizedItem merge(MCEquNormalizedItem first, MCEquNormalizedItem second, MCExprSymbolicOp op) {
                MCEquNormalizedItem merged = new MCEquNormalizedItem();
                MCExpression.doOperation(out merged.str, op, first.str, second.str);
                if (first.mcInEqualities?.Count > 0) {
                    merged.mcInEqualities = new List<MCInEquality>(first.mcInEqualities);
                }
                if (second.mcInEqualities?.Count > 0) {
                    if (merged.mcInEqualities == null) {
                        merged.mcInEqualities = new List<MCInEquality>(second.mcInEqualities);
                    }
                    else {
                        merged.mcInEqualities.AddRange(second.mcInEqualities);
                    }
                }
                return merged;
            }
        }

        /// <summary>
        /// Holds a list of normalized items; the string constructor starts the list with exactly
        /// one item.
        /// </summary>
        public class MCEquNormalizeResult {
            public List<MCEquNormalizedItem> normalizedItemList;
            public MCEquNormalizeResult() {
                normalizedItemList = new List<MCEquNormalizedItem>();
            }
            public MCEquNormalizeResult(string inStr) {
                normalizedItemList = new List<MCEquNormalizedItem>() { new MCEquNormalizedItem(inStr) };
            }

            /// hier wird die Vorzeichenumkehr für Terme generell angewendet!
            public void negate() {
                // The sign is flipped in place on every item by applying a preceding minus to its
                // string.
                foreach (var item in this.normalizedItemList) {
                    MCExpression.doOperation(out item.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, item.str, null);
                }

            }

            /// <summary>
            /// Builds every combination of items across the given results. The start item is the
            /// neutral element: "0" for plus and minus, "1" for multiplication and division. Any
            /// other operation throws.
            /// </summary>
            public static MCEquNormalizeResult crossMultiply(List<MCEquNormalizeResult> tmpIntermediateList, MCExprSymbolicOp op) {
                string startStr;
                if (op == MCExprSymbolicOp.MCOP_PLUS || op == MCExprSymbolicOp.MCOP_MINUS) {
                    startStr = "0";
                }
                else if (op == MCExprSymbolicOp.MCOP_MUL || op == MCExprSymbolicOp.MCOP_DIV) {
                    startStr = "1";
                }
                else {
                    throw new Exception("In der Bearbeitung der Gleichung ist eine für diese Methode unbekannte Operation [" + op.ToString() + "] aufgetreten!\r\n" +
                        "Methode: [crossMultiply()]");
                }

                MCEquNormalizeResult first = new MCEquNormalizeResult(startStr), second;
                // Each result multiplies the item count. Starting from ["1"] with MUL, results [a,
                // b] and [c] give [1·a, 1·b] and then [1·a·c, 1·b·c]. An empty input list returns
                // only the start item, and a result with no items empties the outcome.
                foreach (var equ in tmpIntermediateList) {
                    second = first;
                    first = new MCEquNormalizeResult();
                    for (int i = 0; i < second.normalizedItemList.Count; i++) {
                        foreach (var itemSecond in equ.normalizedItemList) {
                            var mergedItem = MCEquNormalizedItem.merge(second.normalizedItemList[i], itemSecond, op);
                            first.normalizedItemList.Add(mergedItem);
                        }
                    }
                }
                return first;

            }

        }

        /// <summary>
        /// Base of the term types built for a side of an equation. T is the owning expression whose
        /// helpers the subclasses call, and negative records the sign given at construction.
        /// </summary>
        public abstract class MCEquTerm {
            protected MCExpressionEquation T;
            protected MCEquation mcEqu;
            public bool negative;

            public abstract bool containsX(string xn);
            public abstract string reAssemble();
            public abstract MCEquNormalizeResult normalize();
            public abstract MCEquLogCheckResult logCheck();
            public abstract MCEquTermType getTermType();
            protected MCEquTerm(MCExpressionEquation mcTEE, MCEquation mcEquation, bool negativeFlag) {
                T = mcTEE;
                mcEqu = mcEquation;
                negative = negativeFlag;
            }
        }

        /// <summary>
        /// Pairs a resulting string with a count of changes made; the default is an empty string
        /// and zero changes.
        /// </summary>
        public class MCEquLogCheckResult {
            public string str;
            public int changesMade;

            public MCEquLogCheckResult() {
                str = String.Empty;
                changesMade = 0;
            }
            public MCEquLogCheckResult(string s, int chMade) {
                str = s;
                changesMade = chMade;
            }
        }


        public partial class MCEquTermProduct : MCEquTerm {
            public string num;
            public List<MCEquSumOperand> productOrFractionList;
            /// <summary>
            /// Keeps the numerator of the given operand and the caller's factor list itself, not a
            /// copy.
            /// </summary>
            public MCEquTermProduct(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSumOperand sum, List<MCEquSumOperand> pOFList) : base(mcTEE, mcEquation, false) {
                num = sum.numerator;
                productOrFractionList = pOFList;
            }

            /// <summary>
            /// Checks each factor by its numerator or, when it has none, by its denominator. It
            /// returns true at the first factor that depends on xn; an empty list yields false.
            /// </summary>
            public override bool containsX(string xn) {
                // Faktoren auf xn prüfen:
                foreach (var mulOper in productOrFractionList) {
                    if (!T.isReallyIndependentOf(mulOper.hasNumerator() ? mulOper.numerator : mulOper.denominator, xn)) {
                        return true;
                    }
                }
                return false;
            }
        }

#endregion
    }
}
