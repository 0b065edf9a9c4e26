/*
 * Implements three equation-solving steps: back-substitution, sec/cosec exchange and trigonometric
 * merging. Each one overrides doStep and throws from doStepOnOneSide. The back-substitution step
 * copies the step history of a solved substituted equation into mcEqu. For each true solution it
 * writes that value into the substitution variable zn, passes a rebuilt equation to T.solve one
 * level deeper and collects the results, then restores zn and removes the substitution entry. The
 * sec/cosec step rewrites both sides through T.exchangeSecCosecFunctions and returns null when
 * nothing changed. The merge step's helpers list top-level trigonometric calls with their string
 * positions, check that they share one group, normalize their arguments to small multiples of a
 * common alpha and rewrite them from lookup tables, patching the string from the last call
 * backwards.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        #region Calc-Step BackSubstitution

        public partial class MCEquStep_BackSubstitution : MCEquStep
        {
            #region Konstruktoren

            /// <summary>
            /// Stores everything doStep needs. rc is the result already obtained for equSubst,
            /// level is the current recursion depth and is passed on as level + 1, and sideIdFF
            /// decides whether the returned description has its sides swapped.
            /// </summary>
            public MCEquStep_BackSubstitution(
                MCExpressionEquation mcTEE,
                string xnStr,
                MCEquation.MCEquError rc,
                MCEquation equ,
                MCEquation equSubst,
                MCEquSubstitutionInfo substInfo,
                MCExpressionPlausibility mcTPlb,
                int level,
                MCEquSideId sideIdFF = MCEquSideId.LEFT)
                : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mcEqu = equ;
                sideIdForFct = sideIdFF;
                rcOfSolvedEqu = rc;
                mcEquSubstituted = equSubst;
                mcEquSubstInfo = substInfo;
                nrOfLevel = level;
            } // MCEquStep_BackSubstitution(MCExpressionEquation mcTEE, string xnStr, ... )

            /// <summary>
            /// Leaves every field null, zero or UNDEF; getCopy builds an instance this way and then
            /// fills it through copyTo.
            /// </summary>
            public MCEquStep_BackSubstitution()
                : base(null, string.Empty)
            {
                TPlb = null;
                mcEqu = null;
                sideIdForFct = MCEquSideId.UNDEF;
                mcEquSubstituted = null;
                rcOfSolvedEqu = MCEquation.MCEquError.UNDEF;
                mcEquSubstInfo = null;
                nrOfLevel = 0;
            } // MCEquStep_BackSubstitution()

            /// <summary>
            /// Takes all state from cp through copyTo, so the new step refers to the same equations
            /// and substitution info as cp.
            /// </summary>
            public MCEquStep_BackSubstitution(MCEquStep_BackSubstitution cp)
            {
                cp.copyTo(this);
            } // MCEquStep_BackSubstitution(MCEquStep_BackSubstitution cp)

            #endregion

            #region copy-store()-method

            /// <summary>
            /// Builds an empty instance and fills it with copyTo, so the copy works on the same
            /// mcEqu and the same substitution list entry as this step.
            /// </summary>
            public override MCEquStep getCopy()
            {
                MCEquStep_BackSubstitution tmp = new MCEquStep_BackSubstitution();
                this.copyTo(tmp);

                return tmp;
            } // MCEquStep getCopy()

            public void copyTo(MCEquStep_BackSubstitution cp)
            {
                base.copyTo(cp);

                cp.TPlb = TPlb;
                cp.mcEqu = mcEqu;
                cp.sideIdForFct = sideIdForFct;
                cp.mcEquSubstituted = mcEquSubstituted;
                cp.rcOfSolvedEqu = rcOfSolvedEqu;
                // Substitution info is shared because doStep removes that instance from the
                // equation's list, and it restores zn afterwards. The
                // equations and plausibility object are shared references.
                cp.mcEquSubstInfo = mcEquSubstInfo;
                cp.nrOfLevel = nrOfLevel;
            } // copyTo(MCEquStep_BackSubstitution cp)

            #endregion

            #region Methods

            public override MCEquLRInfo doStepOnOneSide(
                MCEquLRInfo f,
                MCEquSideId mcSideId)
            {
                // Back-substitution needs both sides and the substitution context at once, so this
                // single-side entry point always throws; the step must be run through doStep.
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            } // doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)

            /// <summary>
            /// Runs the whole back-substitution and returns a description whose sides are fL and fR
            /// unchanged. Solutions are added to mcEqu as a side effect, mcEqu.rc reports whether
            /// any were found, and mcEquSubstInfo is removed from mcEqu.substitutionList. Because
            /// that removal throws when the entry is already gone, a second doStep with the same
            /// substitution info, from this step or from a copy of it, throws.
            /// </summary>
            public override MCEquStepDescription doStep(
                MCEquLRInfo fL,
                MCEquLRInfo fR)
            {
                // Counts every solution added to mcEqu; the total is reported in infoStr at the
                // end.
                int nrOfLoopsSolved = 0;

                // ------------------------------------------
                //    hier ist die Besonderheit, dass in der equSubst.mcSolution - Struktur 
                //  alle gelösten Ergebnisse von z oder sin(x) oder cos(x) stehen.
                //    Wenn evrwendet werden tun jedoch nur die mit isSolutionFoundTrue() aus der
                //  jeweiligen xnTempEqu heraus
                //    Diese werden hier eingesetzt
                foreach (MCEquation xnTempEqu in mcEquSubstituted.mcEquationList)
                {
                    // Step descriptions of every equation in the substituted set are appended to
                    // mcEqu, whether or not that equation yielded a true solution.
                    foreach (MCEquStepDescription stepDescr in xnTempEqu.mcEquStepDescrList)
                    {
                        mcEqu.AddStep(stepDescr);
                    }
                }
                // Preset to NO_SOLUTION so mcEqu only reports success when at least one solution
                // is actually added below. If rcOfSolvedEqu is not NO_ERROR, or no recursive solve
                // succeeds, it stays NO_SOLUTION.
                mcEqu.rc = MCEquation.MCEquError.NO_SOLUTION;
                if (rcOfSolvedEqu == MCEquation.MCEquError.NO_ERROR)
                {
                    MCEquStepDescription sdInfo;
                    #region add intermediate Info Information

                    MCEquStep_ForInformation BackSubstStep
                        = new MCEquStep_ForInformation(
                            T,
                            xn,
                            "Zwischenrechnung", // rcCalcStep
                            MCEquStep_ForInformation.MCInfoCode.INTERMEDIATE_INFO,
                            MCEquSideId.LEFT);

                    // The info text reports how many of the substituted equation's solutions are
                    // true and the total count, with the substitution text shortened by
                    // limitedOnEPSL to 64.
                    sdInfo
                        = BackSubstStep.doInformationStep(
                            fL,
                            fR,
                            "Rücksubstitution aller [" + mcEquSubstituted.getNrOfTrueSolutions().ToString()
                            + "] richtigen von insgesamt [" + mcEquSubstituted.getNrOfAllSolutions().ToString()
                            + "] gefundenen Lösungen in [" + limitedOnEPSL(mcEquSubstInfo.getSubstInfoStr(), 64) + "]");
                    mcEqu.AddStep(sdInfo);
                    #endregion

                    // zn is overwritten once per true solution in the loop below, so its original
                    // value is saved here and written back afterwards.
                    MCScalar oldZn = mcEquSubstInfo.zn.getCopy();
                    foreach (MCEquation xnEqu in mcEquSubstituted.mcEquationList)
                    {
                        foreach (MCEquSolution sol in xnEqu.mcSolutions)
                        {
                            // Only solutions for which isTrueSolution returns true against their
                            // own equation are substituted back; the others are skipped.
                            if (sol.isTrueSolution(xnEqu))
                            {
                                // The solution value is written into zn, and zn's name is then set
                                // back to the saved one, so zn keeps the same symbol name during
                                // the whole loop.
                                sol.xn.copyTo(mcEquSubstInfo.zn);
                                mcEquSubstInfo.zn.name = oldZn.name;

                                // The recursive equation is built after zn has been set, so each
                                // pass produces an equation for the current zn value.
                                MCEquation xnRecEqu = mcEqu.getEquationForFurtherRecursiveUse(mcEqu.xn, fL, fR);
                                // Solved one level deeper than this step. Results are taken only
                                // when T.solve returns NO_ERROR; a failing pass adds nothing and
                                // does not stop the other passes.
                                if (T.solve(xnRecEqu, nrOfLevel + 1) == MCEquation.MCEquError.NO_ERROR)
                                {
                                    foreach (MCEquation solEqu in xnRecEqu.mcEquationList)
                                    {
                                        foreach (MCEquSolution solutions in solEqu.mcSolutions)
                                        {
                                            if (solutions.isTrueSolution(solEqu))
                                            {
                                                // Worked example: a symbolic solution "2*z+1", with
                                                // zn named "z" and holding "3", becomes "2*(3)+1".
                                                // The parentheses keep the inserted value's
                                                // precedence. The string is only run through
                                                // checkPlausibility and written back when at least
                                                // one symbol was exchanged.
                                                if (solutions.xn.isSymbolic())
                                                {
                                                    string xnFctStrSol = solutions.xn.getStringValue(MCOptions.MCPrecision.HIGH);
                                                    string prevSymbolZn = mcEquSubstInfo.zn.name;
                                                    string newSymbolZn = "(" + mcEquSubstInfo.zn.getStringValue(MCOptions.MCPrecision.HIGH) + ")";
                                                    if (MCExpression.exchangeSymbols(ref xnFctStrSol, prevSymbolZn, newSymbolZn) > 0)
                                                    {
                                                        solutions.xn.str_value = TPlb.checkPlausibility(xnFctStrSol);
                                                    }
                                                }

                                                // Each result is added with mcEqu's main conditions
                                                // attached, not the conditions of the recursive
                                                // equation.
                                                mcEqu.AddSolution(new MCEquSolution(solutions.xn, mcEqu.mcEquMainConditions));
                                                mcEqu.rc = MCEquation.MCEquError.NO_ERROR;
                                                nrOfLoopsSolved++;
                                            }
                                        }
                                    }
                                } // if (Equ Backsubst OK)
                            } // if (TrueSolutionFound)
                        } // foreach sol
                    } // Backsubst of all possible zn
                    // Restores zn to the value and name it had before the loop, so the
                    // substitution info leaves this step unchanged apart from being removed from
                    // the list.
                    oldZn.copyTo(mcEquSubstInfo.zn);
                } // if (rcOfSolvedEqu == NO_ERROR)
                // infoStr gets the total number of solutions added across all passes, which may be
                // zero.
                infoStr += "Insgesamt [" + nrOfLoopsSolved.ToString() + "] Lösungen für [" + xn + "] aus der Rücksubstitution von [" + limitedOnEPSL(mcEquSubstInfo.getSubstInfoStr(), 64) + "] gefunden";

                // The substitution is consumed by this step; a missing entry throws instead of
                // being ignored.
                if (mcEqu.substitutionList.Remove(mcEquSubstInfo) == false)
                {
                    throw new Exception("Fehler in der Rücksubstitution!\r\nDie Substitution [" + limitedOnEPSL(mcEquSubstInfo.getSubstInfoStr(), 64) + "] konnte nicht aus der Liste gelöscht werden!");
                }

                MCEquStepDescription sd = new MCEquStepDescription(this);
                sd.fL = fL;
                sd.fR = fR;
                // The description is built left-to-right; when the step was created for the right
                // side, fL and fR are swapped through swapLR.
                if (sideIdForFct == MCExpressionEquation.MCEquSideId.RIGHT) sd.swapLR();

                return sd;
            } // doStep(MCEquLRInfo fL, MCEquLRInfo fR)

            public override MCExpressionEquation.MCEquStepType getEquationStepType()
            {
                return MCEquStepType.BACK_SUBSTITUTION;
            } // MCEquStepType getEquationStepType()

            #endregion
        } // public class MCEquStep_BackSubstitution : MCEquStep

        #endregion

        #region Calc-Step Mng Trig Fcts

        /// <summary>
        /// Step that rewrites the sec/cosec family on both sides through
        /// T.exchangeSecCosecFunctions; it holds no state beyond the constructor arguments.
        /// </summary>
        public class MCEquStep_exchangeSecCosecFunctions : MCEquStep
        {
            #region Variable Deklaration
            private MCExpressionPlausibility TPlb;
            private MCEquation mcEqu;
            private MCExpressionEquation.MCEquSideId sideIdForFct;
            #endregion

            #region Konstruktoren

            public MCEquStep_exchangeSecCosecFunctions(
                MCExpressionEquation mcTEE,
                string xnStr,
                MCEquation equ,
                MCExpressionPlausibility mcTPlb,
                MCEquSideId sideIdFF = MCEquSideId.LEFT)
                : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mcEqu = equ;
                sideIdForFct = sideIdFF;
            } // MCEquStep_exchangeSecCosecFunctions(MCExpressionEquation mcTEE, string xnStr, ... )

            /// <summary>
            /// Empty instance with null fields and UNDEF side, filled by copyTo from getCopy.
            /// </summary>
            public MCEquStep_exchangeSecCosecFunctions()
                : base(null, string.Empty)
            {
                TPlb = null;
                mcEqu = null;
                sideIdForFct = MCEquSideId.UNDEF;
            } // MCEquStep_exchangeSecCosecFunctions()

            public MCEquStep_exchangeSecCosecFunctions(MCEquStep_exchangeSecCosecFunctions cp)
            {
                cp.copyTo(this);
            } // MCEquStep_exchangeSecCosecFunctions(MCEquStep_exchangeSecCosecFunctions cp)

            #endregion

            #region copy-store()-method

            /// <summary>
            /// Returns a new instance filled by copyTo, sharing mcEqu and TPlb with this one.
            /// </summary>
            public override MCEquStep getCopy()
            {
                MCEquStep_exchangeSecCosecFunctions tmp = new MCEquStep_exchangeSecCosecFunctions();
                this.copyTo(tmp);

                return tmp;
            } // MCEquStep getCopy()

            public void copyTo(MCEquStep_exchangeSecCosecFunctions cp)
            {
                base.copyTo(cp);

                cp.TPlb = TPlb;
                cp.mcEqu = mcEqu;
                cp.sideIdForFct = sideIdForFct;
            } // copyTo(MCEquStep_exchangeSecCosecFunctions cp)

            #endregion

            #region Methods

            public override MCEquLRInfo doStepOnOneSide(
                MCEquLRInfo f,
                MCEquSideId mcSideId)
            {
                // Only doStep is supported, because both sides are rewritten and counted together;
                // this entry point always throws.
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            } // doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)

            public override MCEquStepDescription doStep(
                MCEquLRInfo fL,
                MCEquLRInfo fR)
            {
                int nrOfLoops = 0;
                string manageSecCosecFctStrL;
                string manageSecCosecFctStrR;
                // Each call returns the number of exchanges it made on one side; the two counts
                // are summed, so one side may stay unchanged while the other is rewritten.
                nrOfLoops += T.exchangeSecCosecFunctions(fL.fctStr, xn, out manageSecCosecFctStrL);
                nrOfLoops += T.exchangeSecCosecFunctions(fR.fctStr, xn, out manageSecCosecFctStrR);

                // Returns null when neither side changed, so callers must treat null as "step not
                // applicable" rather than as an empty description.
                if (nrOfLoops == 0) return null;

                MCEquStepDescription sd = new MCEquStepDescription(this);
                // Both rewritten sides go through checkPlausibility before they are stored,
                // including a side on which no exchange took place.
                sd.fL = new MCEquLRInfo(TPlb.checkPlausibility(manageSecCosecFctStrL));
                sd.fR = new MCEquLRInfo(TPlb.checkPlausibility(manageSecCosecFctStrR));
                infoStr += "Insgesamt [" + nrOfLoops.ToString() + "] Umwandlungen von sec()-, cosec()- ...  zu cos()-, sin()-Funktionen vorgenommen";
                return sd;
            } // doStep(MCEquLRInfo fL, MCEquLRInfo fR)

            public override MCExpressionEquation.MCEquStepType getEquationStepType()
            {
                return MCEquStepType.EXCHANGE_SEC_COSEC_FCTS;
            } // MCEquStepType getEquationStepType()

            #endregion
        } // public class MCEquStep_exchangeSecCosecFunctions : MCEquStep

        #endregion

        #region Calc-Step Check Trig Functions

        public partial class MCEquStep_mergeTrigFunctions : MCEquStep
        {
            #region Variable Deklaration

            /// <summary>
            /// Fields of the merge step; mcEquTrigSubstitution is public and starts as null in both
            /// constructors.
            /// </summary>
            private MCExpressionPlausibility TPlb;
            private MCEquation mcEqu;
            private MCEquSideId sideIdForFct;
            public MCEquTrigSubstitution mcEquTrigSubstitution;

            #endregion

            #region Konstruktoren

            public MCEquStep_mergeTrigFunctions(
                MCExpressionEquation mcTEE,
                string xnStr,
                MCEquation equ,
                MCExpressionPlausibility mcTPlb,
                MCEquSideId sideIdFF = MCEquSideId.LEFT)
                : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mcEqu = equ;
                sideIdForFct = sideIdFF;
                mcEquTrigSubstitution = null;
            } // MCEquStep_mergeTrigFunctions(MCExpressionEquation mcTEE, string xnStr, ... )

            public MCEquStep_mergeTrigFunctions()
                : base(null, string.Empty)
            {
                TPlb = null;
                mcEqu = null;
                sideIdForFct = MCEquSideId.UNDEF;
                mcEquTrigSubstitution = null;
            } // MCEquStep_mergeTrigFunctions()

            /// <summary>
            /// Copies cp through copyTo, which deep-copies mcEquTrigSubstitution.
            /// </summary>
            public MCEquStep_mergeTrigFunctions(MCEquStep_mergeTrigFunctions cp)
            {
                cp.copyTo(this);
            } // MCEquStep_mergeTrigFunctions(MCEquStep_mergeTrigFunctions cp)

            #endregion

            #region copy-store()-method

            /// <summary>
            /// Returns a new instance filled by copyTo; unlike the other fields, the trig
            /// substitution is copied, not shared.
            /// </summary>
            public override MCEquStep getCopy()
            {
                MCEquStep_mergeTrigFunctions tmp = new MCEquStep_mergeTrigFunctions();
                this.copyTo(tmp);

                return tmp;
            } // MCEquStep getCopy()

            public void copyTo(MCEquStep_mergeTrigFunctions cp)
            {
                base.copyTo(cp);

                cp.TPlb = TPlb;
                cp.mcEqu = mcEqu;
                cp.sideIdForFct = sideIdForFct;
                // The null-conditional call leaves the copy's mcEquTrigSubstitution null when this
                // one is null; otherwise the copy gets its own instance from getCopy.
                cp.mcEquTrigSubstitution = (MCEquTrigSubstitution)this.mcEquTrigSubstitution?.getCopy();
            } // copyTo(MCEquStep_mergeTrigFunctions cp)

            #endregion

            #region Hilfsmethoden

            /// <summary>
            /// Maps a trig function to its family column: 0 for the sin family, 1 for cos, 2 for
            /// tan, 3 for cot, including the hyperbolic, arcus and area variants. The same numbers
            /// index the lookup tables and are cast to MCEquTrigFctIndex in determineMainTrigFct.
            /// Any other function throws.
            /// </summary>
            private int getTrigFctFieldArrayIndex(MCEquSymTab mcEquSymTab)
            {
                switch (mcEquSymTab.mcTrigFunction)
                {
                    case MCSymTab.MCTrigFct.MCSin:
                    case MCSymTab.MCTrigFct.MCSinh:
                    case MCSymTab.MCTrigFct.MCASin:
                    case MCSymTab.MCTrigFct.MCArSinh:
                        return 0;
                    case MCSymTab.MCTrigFct.MCCos:
                    case MCSymTab.MCTrigFct.MCCosh:
                    case MCSymTab.MCTrigFct.MCACos:
                    case MCSymTab.MCTrigFct.MCArCosh:
                        return 1;
                    case MCSymTab.MCTrigFct.MCTan:
                    case MCSymTab.MCTrigFct.MCTanh:
                    case MCSymTab.MCTrigFct.MCATan:
                    case MCSymTab.MCTrigFct.MCArTanh:
                        return 2;
                    case MCSymTab.MCTrigFct.MCCot:
                    case MCSymTab.MCTrigFct.MCCoth:
                    case MCSymTab.MCTrigFct.MCACot:
                    case MCSymTab.MCTrigFct.MCArCoth:
                        return 3;
                    default:
                        throw new Exception("Interner Fehler in der Trig-ArrayIndex-Suche für [" + mcEquSymTab.name + "] aufgetreten!");
                } // switch(...)
            } // getTrigFctFieldArrayIndex(MCEquSymTab mcEquSymTab)

            /// <summary>
            /// Maps the absolute multiplier to the second table index. STANDARD allows 0.5, 1, 2, 3
            /// and 4 (indices 0 to 4) and HYP allows 0.5, 1 and 2 (indices 0 to 2). Example:
            /// multiplier -2.0 gives 2.0 and index 2; the sign is handled by the caller.
            /// </summary>
            private int getMultipleAlphaArrayIndex(MCEquTrigGroup mcTrigGroup, MCTrigStepFctInfo mcFctInfo)
            {
                if (mcTrigGroup == MCEquTrigGroup.STANDARD)
                {
                    double abs_alphaMultiplier = Math.Abs(mcFctInfo.multiplier);

                    // Exact double comparison; this works because
                    // getMultipleAlphasOutOfStdTrigArgs replaces each multiplier with a value
                    // taken from its allowed list, not with the computed ratio.
                    if (abs_alphaMultiplier == 0.5) return 0;
                    else if (abs_alphaMultiplier == 1.0) return 1;
                    else if (abs_alphaMultiplier == 2.0) return 2;
                    else if (abs_alphaMultiplier == 3.0) return 3;
                    else if (abs_alphaMultiplier == 4.0) return 4;

                }
                else if (mcTrigGroup == MCEquTrigGroup.HYP)
                {
                    double abs_alphaMultiplier = Math.Abs(mcFctInfo.multiplier);

                    if (abs_alphaMultiplier == 0.5) return 0;
                    else if (abs_alphaMultiplier == 1.0) return 1;
                    else if (abs_alphaMultiplier == 2.0) return 2;
                } // if (mcTrigGroup == STANDARD)
                // Reached for any other multiplier or group, including the arcus and area groups.
                throw new Exception("Interner Fehler in der TrigArray-MultipleAlphaIndex-Suche für [" + mcFctInfo.mcEquSymTab.name + "] mit dem Argument [" + mcFctInfo.alpha + "]=[" + MCExpression.getValueString(mcFctInfo.multiplier) + "*alpha] aufgetreten!");
            } // getMultipleAlphaArrayIndex(MCTrigFctInfo mcFctInfo)

            /// <summary>
            /// Scans fctStr for symbols and returns the trig calls whose argument text depends on
            /// xn, in order of their position in the string. Each entry keeps its start index and
            /// length so the rewrite helpers can splice replacements into the same string.
            /// </summary>
            private List<MCTrigStepFctInfo> getTopTrigFctList(string fctStr)
            {
                List<MCTrigStepFctInfo> mcFctInfoList = new List<MCTrigStepFctInfo>();

                MatchCollection mc = rxSymbol.Matches(fctStr);
                for (int i = 0; i < mc.Count; i++)
                {
                    MCEquSymTab mcEquSymTab = isEquationApplicationSymbol(mc[i].Value);

                    if ((mcEquSymTab != null) && (mcEquSymTab.isTrigFunction() == true))
                    {
                        string fctArg, strAfterArgMinusSpace;
                        // The text after the function name is passed to getFirstFctArg, which
                        // returns the argument and an out string; the out string is both the
                        // dependency test input and the value stored in the entry.
                        fctArg = getFirstFctArg(mcEquSymTab, fctStr.Substring(mc[i].Index + mc[i].Value.Length), out strAfterArgMinusSpace);
                        if (T.isReallyIndependentOf(strAfterArgMinusSpace, xn) == false)
                        {
                            // The length covers the matched name, the argument and two more
                            // characters, so a later splice from pos to pos + len replaces the
                            // whole call.
                            MCTrigStepFctInfo tmpFctInfo = new MCTrigStepFctInfo(mcEquSymTab, mc[i].Index, mc[i].Length + fctArg.Length + 2, strAfterArgMinusSpace);
                            // A new entry is only compared with the last one kept; it is dropped
                            // when that entry's isFctDepInDep returns true for it.
                            if ((mcFctInfoList.Count == 0) || (mcFctInfoList.Last().isFctDepInDep(tmpFctInfo) == false)) mcFctInfoList.Add(tmpFctInfo);
                        } // Fct-Arg is depending on the variable[s] of this selected equation
                    } // if ((tmpOb.typeofObj == enumEquSymTab) && ((MCEquSymTab)tmpOb.symTabPtr).isTrigFunction())
                } // for (mcSubStr[i])

                return mcFctInfoList;
            } // getTopTrigFctList(string fctStr)

            /// <summary>
            /// Returns the one group shared by all listed functions, or UNDEF when the list is
            /// empty, when a function fits none of the four groups, or when groups are mixed.
            /// Example: sin and cos give STANDARD; sin and sinh give UNDEF.
            /// </summary>
            private MCEquTrigGroup getEquationsTrigGroup(List<MCTrigStepFctInfo> topTrigFctList)
            {
                MCEquTrigGroup mcTrigGroup = MCEquTrigGroup.UNDEF;
                foreach (MCTrigStepFctInfo fctInfo in topTrigFctList)
                {
                    MCEquTrigGroup tmpTrigGroup;
                    if (fctInfo.mcEquSymTab.isStdTrigFunction())
                        tmpTrigGroup = MCEquTrigGroup.STANDARD;
                    else if (fctInfo.mcEquSymTab.isHypTrigFunction())
                        tmpTrigGroup = MCEquTrigGroup.HYP;
                    else if (fctInfo.mcEquSymTab.isATrigFunction())
                        tmpTrigGroup = MCEquTrigGroup.ARCUS_STD;
                    else if (fctInfo.mcEquSymTab.isArTrigFunction())
                        tmpTrigGroup = MCEquTrigGroup.AREA_HYP;
                    else
                        tmpTrigGroup = MCEquTrigGroup.UNDEF;

                    // The first classified entry fixes the group; any later entry with a different
                    // group ends the search with UNDEF.
                    if (mcTrigGroup == MCEquTrigGroup.UNDEF)
                        mcTrigGroup = tmpTrigGroup;
                    else if (tmpTrigGroup != mcTrigGroup)
                        return MCEquTrigGroup.UNDEF;
                } // foreach
                return mcTrigGroup;
            } // getEquationsTrigGroup(List<MCTrigStepFctInfo> topTrigFctList)

            /// <summary>
            /// Finds a common alpha such that every listed argument is a small allowed multiple of
            /// it, storing each entry's multiplier in topTrigFctList. Returns false, with alpha
            /// possibly already changed, when an argument cannot be related to the others, when a
            /// factor is not a real scalar or when no allowed set fits.
            /// </summary>
            private bool getMultipleAlphasOutOfStdTrigArgs(MCEquTrigGroup trigGroup, List<MCTrigStepFctInfo> topTrigFctList, out string alpha)
            {
                bool retVal = true;
                alpha = string.Empty;

                // Needs at least two entries; fewer is treated as a calling error and throws.
                if (topTrigFctList.Count < 2) throw new Exception("Es wurde versucht Vielfache von alpha zu berechnen bei aber nur [" + topTrigFctList.Count + "] Vorkommen in der TopTrig-Liste!");

                // Check whether Fct-Arguments are multiple periodic ones
                MCExpressionEval mcEval = new MCExpressionEval(T);
                string baseAlpha = topTrigFctList[0].alpha;

                // The first argument must evaluate to a scalar, otherwise the method throws rather
                // than returning false.
                MCSymTab tmpObj = mcEval.eval(baseAlpha);
                if (!tmpObj.isScalar())
                {
                    throw new Exception("In der Berechnung des Arguments [" +
                        baseAlpha + "] der ersten Trig-Funktion [" + topTrigFctList[0].mcEquSymTab.name +
                        "] ist das Ergebnis kein Skalar!");
                } // if (baseArgObj == 0)

                // Each further argument is related to the current base through getEqualWithFactor.
                // The match only counts when fctArgL and factorStr are both independent of xn; the
                // base then becomes fctArgR, so it is narrowed one entry at a time.
                for (int j = 1; j < topTrigFctList.Count; j++)
                {
                    string fctArgL, fctArgR, factorStr;
                    if (TPlb.getEqualWithFactor(baseAlpha, topTrigFctList[j].alpha, out fctArgL, out fctArgR, out factorStr, true)
                            && T.isReallyIndependentOf(fctArgL, xn) && T.isReallyIndependentOf(factorStr, xn))
                    {
                        baseAlpha = fctArgR;
                    }
                    else
                    {
                        return false;
                    }
                } // for (int j = 1; j < topTrigFctList.Count; j++)

                alpha = baseAlpha;

                // Second pass: each argument is compared with the final alpha, and factorStr
                // divided by fctArgL is evaluated to a real number that becomes that entry's
                // multiplier. A non-scalar result throws; a non-real scalar returns false.
                for (int j = 0; j < topTrigFctList.Count; j++)
                {
                    string fctArgL, fctArgR, factorStr;
                    if (TPlb.getEqualWithFactor(
                            alpha,
                            topTrigFctList[j].alpha,
                            out fctArgL, out fctArgR, out factorStr, true))
                    {
                        string factorStrArg;
                        doOperation(out factorStrArg, MCExpression.MCExprSymbolicOp.MCOP_DIV, factorStr, fctArgL);

                        tmpObj = mcEval.eval(factorStrArg);
                        if (!tmpObj.isScalar())
                        {
                            throw new Exception("In der Berechnung des factors vom Basis-Argument [" +
                                alpha + "] und [" + topTrigFctList[j].alpha + "] der Trig-Funktion [" +
                                topTrigFctList[j].mcEquSymTab.name + "] ist das Ergebnis kein Skalar!");
                        } // if (baseArgObj == 0)

                        if (!tmpObj.isRealScalar()) return false;

                        topTrigFctList[j].multiplier = tmpObj.mcScalar.d_value;
                    }
                    else
                    {
                        return false;
                    } // if .... Filter2 (fctArgL) - ok
                } // for (int j = 0; j < topTrigFctList.Count; j++)

                // Pass 0 uses only the whole multiples; pass 1 also allows 0.5. Because 0.5 is
                // last in its list, whole multiples are still tried first in pass 1.
                for (int j = 0; j < 2; j++)    // first try with n = 1, 2, 3, 4, else try with n = 0.5, 1, 2, 3, 4
                {
                    double[] fctMultipliers = new double[topTrigFctList.Count];
                    double[] mulAlphasAllowed;

                    if (trigGroup == MCEquTrigGroup.STANDARD)
                        mulAlphasAllowed = (j == 0) ? new double[] { 1.0, 2.0, 3.0, 4.0 }
                            : new double[] { 1.0, 2.0, 3.0, 4.0, 0.5 };
                    else if (trigGroup == MCEquTrigGroup.HYP)
                        mulAlphasAllowed = (j == 0) ? new double[] { 1.0, 2.0 }
                            : new double[] { 1.0, 2.0, 0.5 };
                    else
                        throw new Exception("Falscher Aufruf der Methode [getMultipleAlphas...] im TrigCheck, dem EquationStep!\r\n\r\nDie Methode soll auf die Gruppe [" + trigGroup + "] angewendet werden, was nicht geht!");

                    bool exit = true;
                    for (int i = 0; i < mulAlphasAllowed.Length; i++)
                    {
                        // Each allowed value in turn is assumed to be the first entry's multiple,
                        // which gives a candidate unit tmpDouble. Every entry must then be within
                        // Const_TrigCheckAlphaMultiplier_Tolerance of an allowed multiple of that
                        // unit. Example with multipliers [2, 4]: unit 2/1 = 2 gives 1 and 2, both
                        // allowed, so the result is [1, 2].
                        double tmpDouble = Math.Abs(topTrigFctList[0].multiplier / mulAlphasAllowed[i]);

                        for (int k = 0; k < topTrigFctList.Count; k++)
                        {
                            double tmpHelpDbl = Math.Abs(topTrigFctList[k].multiplier / tmpDouble);
                            exit = true;
                            for (int l = 0; l < mulAlphasAllowed.Length; l++)
                            {
                                if (Math.Abs(mulAlphasAllowed[l] - tmpHelpDbl) < Const_TrigCheckAlphaMultiplier_Tolerance)
                                {
                                    // The stored multiple keeps the entry's own sign, so a
                                    // negative argument factor survives for the odd/even handling
                                    // in exchangeMultipleAlphasTrigFcts.
                                    fctMultipliers[k] = Math.Sign(topTrigFctList[k].multiplier) * mulAlphasAllowed[l];

                                    exit = false;
                                    break;
                                } // if fAbs(1.0-relMultiplier)
                            } // for l (mulAlphasAllowed)
                            // Stops checking entries as soon as one has no allowed multiple, and
                            // moves on to the next candidate unit.
                            if (exit == true) break;
                        } // for k (fctMultipliers)

                        if (exit == false)
                        {
                            // Rescales alpha to the chosen unit: in the [2, 4] example alpha
                            // becomes alpha*2 and the multipliers become [1, 2].
                            doOperation(out alpha, MCExpression.MCExprSymbolicOp.MCOP_MUL, alpha, MCExpression.getValueString(topTrigFctList[0].multiplier / fctMultipliers[0]));
                            for (int k = 0; k < topTrigFctList.Count; k++) topTrigFctList[k].multiplier = fctMultipliers[k];

                            return retVal;
                        } // if (noError)
                    } // for i
                } // for j

                // retVal is true throughout, so this returns false when no candidate unit fits in
                // either pass.
                return !retVal;
            } // getMultipleAlphasOutOfStdTrigArgs(List<MCTrigStepFctInfo> topTrigFctList)

            /// <summary>
            /// Splits each listed argument into a part that depends on xn (alpha) and a constant
            /// part (beta). Calls with both parts non-zero are replaced by the group's addition
            /// formula from stdTrigSumAlphaBeta or hypTrigSumAlphaBeta. Returns the number of
            /// replacements; resultStr goes through checkPlausibility only when at least one was
            /// made.
            /// </summary>
            private int filterAlphaAndBetaFromTrigFcts(
                MCEquTrigGroup trigGroup,
                List<MCTrigStepFctInfo> topTrigFctList,
                string fctStr, out string resultStr)
            {
                resultStr = string.Empty;

                int nrOfTrigExchanges = 0;
                string[] usedArray;
                if (trigGroup == MCEquTrigGroup.STANDARD)
                    usedArray = stdTrigSumAlphaBeta;
                else if (trigGroup == MCEquTrigGroup.HYP)
                    usedArray = hypTrigSumAlphaBeta;
                else
                    throw new Exception("Falscher Aufruf der Methode [filterAlphaAndBeta...] im TrigCheck, dem EquationStep!\r\n\r\nDie Methode soll auf die Gruppe [" + trigGroup + "] angewendet werden, was nicht geht!");

                string subFctStr = fctStr;
                MCExpressionSimplify mcExprSimplify = new MCExpressionSimplify((MCExpression)T);

                // Runs backwards so that replacing a later call, which changes the string length,
                // does not move the stored positions of earlier calls.
                for (int i = topTrigFctList.Count - 1; i >= 0; i--)  // rückwärts only!!, damit die Position im String stimmt
                {
                    int fieldArrayIndex = getTrigFctFieldArrayIndex(topTrigFctList[i].mcEquSymTab);
                    string arraySubstStr = usedArray[fieldArrayIndex];

                    string alphaSummand = "0";
                    string betaSummand = "0";

                    // Polynomial path. Example: argument "2*x+3" with the polynomial taken in xn =
                    // x. The power-0 element 3 is removed and becomes beta, and the remaining
                    // "2*x" is reassembled as alpha. An argument with no constant element, or with
                    // a single element, is skipped.
                    MCPolynom tmpPolynom = new MCPolynom(T, topTrigFctList[i].alpha, xn);
                    if (tmpPolynom.isPolynom(true))
                    {
                        if (tmpPolynom.elements.Count >= 2)
                        {
                            for (int k = 0; k < tmpPolynom.elements.Count; k++)
                            {
                                if (tmpPolynom.elements[k].isOfPower(0.0))
                                {
                                    betaSummand = tmpPolynom.elements[k].coefficient.getStringValue(MCOptions.MCPrecision.HIGH);
                                    tmpPolynom.elements.RemoveAt(k--);
                                    break;
                                } // if(erstes Element is of the Power 0)
                            } // for (int k = 0; k <;,,,

                            // Compared as a string, so only a constant written exactly as "0"
                            // counts as absent.
                            if (string.Compare(betaSummand, "0") == 0) continue;

                            alphaSummand = tmpPolynom.reAssemble();
                        }
                        else
                        {
                            if (tmpPolynom.elements.Count == 1)
                            {
                                continue;
                            }
                            else
                            {
                                // A polynomial with zero elements is treated as inconsistent and
                                // throws.
                                throw new Exception("Unstimmigkeit in der Auswertung des " + topTrigFctList[i].mcEquSymTab.name +
                                    "()-Arguments [" + topTrigFctList[i].alpha + "]:\r\nEs wurde als Polynom mit 0 Elementen erkannt!");
                            }
                        }
                    } // if argument is a ploynom
                    else
                    {
                        // Non-polynomial path: the simplified argument must be a scalar. When its
                        // term type is a sum, each summand, divided by its denominator if it has
                        // one, goes to beta when independent of xn and to alpha otherwise. Other
                        // term types leave both parts "0", so the call is not replaced.
                        MCSymTab argSimpObj = mcExprSimplify.simplify(topTrigFctList[i].alpha, 0);
                        if (!argSimpObj.isScalar())
                        {
                            throw new Exception("Das " + topTrigFctList[i].mcEquSymTab.name +
                                "()-Funktionsargument [" + topTrigFctList[i].alpha + "] liefert keinen Skalar!");
                        }

                        MCEquTerm argTrmObj = T.getTermTypeData(mcEqu, argSimpObj.simplified_Str, xn);
                        if (argTrmObj.getTermType() == MCEquTermType.SUM)
                        {
                            foreach (MCEquSumDetailOperand mcSmdOp in ((MCEquTermSum)argTrmObj).sumList)
                            {
                                string tmpFctOpStr = mcSmdOp.numerator;
                                if (mcSmdOp.hasDenominator()) doOperation(out tmpFctOpStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, tmpFctOpStr, mcSmdOp.denominator);

                                if (T.isReallyIndependentOf(tmpFctOpStr, xn))
                                    doOperation(out betaSummand, MCExpression.MCExprSymbolicOp.MCOP_PLUS, betaSummand, tmpFctOpStr);
                                else
                                    doOperation(out alphaSummand, MCExpression.MCExprSymbolicOp.MCOP_PLUS, alphaSummand, tmpFctOpStr);
                            }
                        } // if (alpha)
                    } // else .... if argument is a ploynom

                    // Only arguments with both a non-zero alpha and a non-zero beta are rewritten;
                    // a purely constant or purely dependent argument is left as it is.
                    if ((string.Compare(alphaSummand, "0") != 0) &&
                            (string.Compare(betaSummand, "0") != 0))
                    {
                        // The template's "_a" is replaced before "_b", so an alpha that itself
                        // contains "_b" would have that symbol replaced again by beta; such input
                        // throws instead.
                        if (MCExpression.containsSymbol("_b", alphaSummand))
                        {
                            throw new Exception("Das im TrigCheck auszuwertende Funktionsargument alpha=[" +
                                limitedOnEPSL(alphaSummand, 64) + "] beinhaltet das intern verwendete Symbol \"_b\"!\r\n" +
                                "Damit können in der Gleichung keine Trig-Funktionen bearbeitet werden!");
                        } // if ("_b")

                        string arrayFctStr = arraySubstStr;
                        exchangeSymbols(ref arrayFctStr, "_a", alphaSummand);
                        exchangeSymbols(ref arrayFctStr, "_b", betaSummand);

                        // The filled template is wrapped in parentheses and replaces the whole
                        // call between pos and pos + len.
                        subFctStr = subFctStr.Substring(0, topTrigFctList[i].pos) +
                                    '(' + arrayFctStr + ')' +
                                    subFctStr.Substring(topTrigFctList[i].pos + topTrigFctList[i].len);

                        nrOfTrigExchanges++;
                    } // if (hier muss ersetzt werden)
                } // for (unsigned int i = 0; i < topTrigFctList.Count; i++)

                if (nrOfTrigExchanges > 0)
                    resultStr = TPlb.checkPlausibility(subFctStr);
                else
                    resultStr = subFctStr;

                return nrOfTrigExchanges;
            } // filterAlphaAndBetaFromTrigFcts(...)

            /// <summary>
            /// Rewrites every listed call with the multiple-angle template found in a
            /// two-dimensional table by family index and multiplier index, with "a" replaced by
            /// alpha. It expects the normalized multipliers from getMultipleAlphasOutOfStdTrigArgs.
            /// Only calls whose multiplier is not 1 or whose argument text differs from alpha are
            /// counted, although every call is spliced.
            /// </summary>
            private int exchangeMultipleAlphasTrigFcts(
                MCEquTrigGroup trigGroup,
                List<MCTrigStepFctInfo> topTrigFctList,
                string fctStr, string alpha,
                out string resultStr)
            {
                resultStr = string.Empty;
                string[,] usedArray;
                int nrOfTrigExchanges = 0;

                if (trigGroup == MCEquTrigGroup.STANDARD)
                    usedArray = stdTrigOfMultipleArgs;
                else if (trigGroup == MCEquTrigGroup.HYP)
                    usedArray = hypTrigOfMultipleArgs;
                else
                    throw new Exception("Falscher Aufruf der Methode [exchangeMultipleAlphas...] im TrigCheck, dem EquationStep!\r\n\r\nDie Methode soll auf die Gruppe [" + trigGroup + "] angewendet werden, was nicht geht!");

                string argFctStr = fctStr;
                for (int i = topTrigFctList.Count - 1; i >= 0; i--)  // rückwärts only!!, damit die Position im String stimmt
                {
                    int fieldArrayIndex = getTrigFctFieldArrayIndex(topTrigFctList[i].mcEquSymTab);
                    int mulAlphaArrayIndex = getMultipleAlphaArrayIndex(trigGroup, topTrigFctList[i]);
                    string arraySubstStr = usedArray[fieldArrayIndex, mulAlphaArrayIndex];

                    exchangeSymbols(ref arraySubstStr, "a", alpha);
                    // The table is indexed by the absolute multiplier, so a negative one is
                    // corrected through the function's symmetry from the plausibility table. An
                    // odd function gets a leading minus, an even one stays unchanged, and any
                    // other symmetry throws. Example: sin with multiplier -2 gives the negated
                    // 2-alpha entry.
                    if (topTrigFctList[i].multiplier < 0.0)
                    {
                        MCPlbSymTab plbTabObj = topTrigFctList[i].getPlbSymTab();
                        // Negative multipliers need the symmetry entry, so a missing plausibility
                        // entry throws.
                        if (plbTabObj == null) throw new Exception("Interner Fehler!: Keinen Funktionseintrag zu [" + topTrigFctList[i].mcEquSymTab.name + "()] in der Plausibility gefunden!");

                        if (plbTabObj.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD)
                        {
                            doOperation(out arraySubstStr, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, arraySubstStr, null);
                        }
                        else if (plbTabObj.symmetry != MCPlbSymTab.MCPlbSymmetry.MCEVEN)
                        {
                            throw new Exception("Falscher Aufruf der Methode [exchangeMultipleAlphas...] im TrigCheck, dem EquationStep!\r\n\r\nDie Methode soll unter anderem auf die Funktion [" + topTrigFctList[i].mcEquSymTab.name + "] mit negativem alpha-multiplier [" + MCExpression.getValueString(topTrigFctList[i].multiplier) + "] angewendet werden und ist weder eine ODD oder EVEN Funktion!\r\n\r\nKonfigurations- oder allg. Logik-Fehler!:\r\nsymmetry=[" + plbTabObj.symmetry.ToString() + "]");
                        }
                    } // if (multiplier < 0.0)

                    // Parentheses keep the substituted formula together inside its surrounding
                    // expression; the backwards loop keeps the earlier positions valid.
                    argFctStr = argFctStr.Substring(0, topTrigFctList[i].pos) +
                                '(' + arraySubstStr + ')' +
                                argFctStr.Substring(topTrigFctList[i].pos + topTrigFctList[i].len);

                    // Counts only real changes. A call that already has multiplier 1 and exactly
                    // the alpha text is still spliced into the string but not counted.
                    if ((topTrigFctList[i].multiplier != 1.0) || (string.Compare(alpha, topTrigFctList[i].alpha) != 0))
                    {
                        nrOfTrigExchanges++;
                    } // if (wirklich Substitution)
                } // for (int i = 0; i < topTrigFctList.Count; i++)

                resultStr = argFctStr;

                return nrOfTrigExchanges;
            } // exchangeMultipleAlphasTrigFcts(...)

            /// <summary>
            /// Picks the family that occurs most often among the listed calls by comparing sin with
            /// cos, tan with cot, and then the two winners. Ties go to the lower index. Example:
            /// counts sin 2, cos 3, tan 0, cot 1 give cos (3) over cot (1), so index 1. Equal
            /// counts for sin and cos give sin.
            /// </summary>
            private MCEquTrigFctIndex determineMainTrigFct(List<MCTrigStepFctInfo> topTrigFctList, string leftStr)
            {
                int[] maxArray = new int[4];

                foreach (MCTrigStepFctInfo sfInfo in topTrigFctList) maxArray[getTrigFctFieldArrayIndex(sfInfo.mcEquSymTab)]++;
                int maxIndexL = (maxArray[0] < maxArray[1]) ? 1 : 0;
                int maxIndexR = (maxArray[2] < maxArray[3]) ? 3 : 2;
                int maxIndex = (maxArray[maxIndexL] < maxArray[maxIndexR]) ? maxIndexR : maxIndexL;

                return (MCEquTrigFctIndex)maxIndex;
            } // determineMainTrigFct()

            /// <summary>
            /// Rewrites every call whose family differs from the main one with the table entry for
            /// that pair, replacing "a" with the call's own argument. Calls already in the main
            /// family are left unchanged and not counted.
            /// </summary>
            private int exchangeTrigFctsToMainTrigFct(MCEquTrigFctIndex mainTrigFctIndex, MCEquTrigGroup trigGroup, List<MCTrigStepFctInfo> topTrigFctList, string fctStr, out string resultStr)
            {
                resultStr = string.Empty;
                string[,] usedArray;
                int nrOfTrigExchanges = 0;

                if (trigGroup == MCEquTrigGroup.STANDARD)
                    usedArray = stdTrigExchange;
                else if (trigGroup == MCEquTrigGroup.HYP)
                    usedArray = hypTrigExchange;
                else
                    throw new Exception("Falscher Aufruf der Methode [exchangeTrigFctsToMainTrigFct] im TrigCheck, dem EquationStep!\r\n\r\nDie Methode soll auf die Gruppe [" + trigGroup + "] angewendet werden, was nicht vorgesehen ist!");

                string argFctStr = fctStr;
                for (int i = topTrigFctList.Count - 1; i >= 0; i--)  // rückwärts only!!, damit die Position im String stimmt
                {
                    int fieldArrayIndex = getTrigFctFieldArrayIndex(topTrigFctList[i].mcEquSymTab);
                    // Skipping the main family keeps its calls as they are, so the count returned
                    // is the number of calls actually converted.
                    if (fieldArrayIndex != (int)mainTrigFctIndex) // only then there is something to be done!
                    {
                        string arraySubstStr = usedArray[fieldArrayIndex, (int)mainTrigFctIndex];
                        exchangeSymbols(ref arraySubstStr, "a", topTrigFctList[i].alpha);

                        argFctStr = argFctStr.Substring(0, topTrigFctList[i].pos) +
                                    '(' + arraySubstStr + ')' +
                                    argFctStr.Substring(topTrigFctList[i].pos + topTrigFctList[i].len);

                        nrOfTrigExchanges++;
                    } // if not to exchange
                } // for (int i = 0; i < topTrigFctList.Count; i++)

                resultStr = argFctStr;
                return nrOfTrigExchanges;
            } // exchangeTrigFctsToMainTrigFct(...)

            #endregion
        } // public class MCEquStep_mergeTrigFunctions : MCEquStep

        #endregion

    }
}
