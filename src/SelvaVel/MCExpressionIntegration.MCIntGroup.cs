/*
 * Classifies one integration part by the group ids of its operands and picks a single group id in
 * a fixed order of priority. It also rebuilds the part's factor strings and merges a solved part
 * into the total integration result. Each group solver derives from MCIntGroup, and its solve runs
 * the steps in a required order. It adds symbols to symbolList, renderSymbolList gives them
 * internal names and builds kbrList, and createLocalSymbolList copies the symbol table and builds
 * mcExpressionEval. It then tests the group's patterns in table order through the validators named
 * by each pattern's isValidFctIndex, and the first pattern that passes becomes the result.
 * attachPoles and then substituteSymbols turn that pattern's integral string into the final
 * simplified result for the variable t.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace SelvaVel {
    //
    // Post Integration class
    //
    public partial class MCExpressionIntegration : MCExpression {

        /* Part operand class */
        public partial class MCIntegrationPart {

            /// <summary>
            /// Returns the first group id whose test matches, so the order of the checks below is
            /// the priority. hasGroupId yields the matching operand or null, which is why its
            /// result can feed the ?? chains further down.
            /// </summary>
            public MCIntPattern.MCIntGroupId getFinalGroupId() {
                // With no fx operands the part is constant if k holds anything, and undefined if
                // both lists are empty.
                if (fx.Count == 0) {
                    if (k.Count > 0) {
                        return MCIntPattern.MCIntGroupId.MCConst;
                    } else {
                        return MCIntPattern.MCIntGroupId.MCUndef;
                    }
                }
                //
                // totally undef being integrated?
                //
                if (hasGroupId(MCIntPattern.MCIntGroupId.MCUndef) != null) {
                    return MCIntPattern.MCIntGroupId.MCUndef;
                }
                //
                // integral class branch: xdaHyp
                //
                MCIntPattern.MCIntGroupId groupId_ext;
                // Special integrals win over every group checked below; groupId_ext is only read
                // when the call returns true.
                bool b = isSpecialTreatedIntegral(out groupId_ext);
                if (b == true) {
                    return groupId_ext;
                }
                //
                // special groups that McExpressionIntegrationGroupsee
                //
                if (hasFunctionalGroupId()) {
                    // In this branch the functional ids are tried in the order shown. If none of
                    // them matches, control skips the square-root tests of the else branch and
                    // goes on to the sqrt(a*x+b) scan.
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCHvs) != null) {
                        return MCIntPattern.MCIntGroupId.MCHvs;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCDirac) != null) {
                        return MCIntPattern.MCIntGroupId.MCDirac;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCAreaHypxdA) != null) {
                        return MCIntPattern.MCIntGroupId.MCAreaHypxdA;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCArcxdA) != null) {
                        return MCIntPattern.MCIntGroupId.MCArcxdA;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCLnx) != null) {
                        return MCIntPattern.MCIntGroupId.MCLnx;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCExpAx) != null) {
                        return MCIntPattern.MCIntGroupId.MCExpAx;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCHypAx) != null) {
                        return MCIntPattern.MCIntGroupId.MCHypAx;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCCotAx) != null) {
                        return MCIntPattern.MCIntGroupId.MCCotAx;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCTanAx) != null) {
                        return MCIntPattern.MCIntGroupId.MCTanAx;
                    }
                    // Sine and cosine together map to the combined id. Because this test comes
                    // before the lone cosine and sine tests, a part holding both MCSinAx and
                    // MCCosAx returns MCSinAxCosAx and never MCCosAx.
                    if ((hasGroupId(MCIntPattern.MCIntGroupId.MCSinAxCosAx) != null)
                        || ((hasGroupId(MCIntPattern.MCIntGroupId.MCSinAx) != null) && (hasGroupId(MCIntPattern.MCIntGroupId.MCCosAx) != null))) {
                        return MCIntPattern.MCIntGroupId.MCSinAxCosAx;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCCosAx) != null) {
                        return MCIntPattern.MCIntGroupId.MCCosAx;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCSinAx) != null) {
                        return MCIntPattern.MCIntGroupId.MCSinAx;
                    }
                } else {
                    // Square-root forms are only considered when the part has no functional group
                    // id.
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC) != null) {
                        return MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtx2mA2) != null) {
                        return MCIntPattern.MCIntGroupId.MCSqrtx2mA2;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtx2pA2) != null) {
                        return MCIntPattern.MCIntGroupId.MCSqrtx2pA2;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtA2mx2) != null) {
                        return MCIntPattern.MCIntGroupId.MCSqrtA2mx2;
                    }
                }
                //
                // Test if there specials weith sqrt(a*x+b)
                //
                bool wasFndSqrtAxpB = false;
                // Counts MCSqrtAxpB operands in list order, and a second one ends the method at
                // once. For example, ids [MCSqrtAxpB, MCPower, MCSqrtAxpB] return
                // MCSqrtAxpBSqrtFxpG when the third element is reached.
                foreach (MCIntFxOperand intFxOp in fx) {
                    // This test runs before the flag is set for the current operand, so the first
                    // MCSqrtAxpB cannot match itself.
                    if ((wasFndSqrtAxpB == true) && (intFxOp.groupId == MCIntPattern.MCIntGroupId.MCSqrtAxpB)) {
                        return MCIntPattern.MCIntGroupId.MCSqrtAxpBSqrtFxpG;
                    }
                    if (intFxOp.groupId == MCIntPattern.MCIntGroupId.MCSqrtAxpB) {
                        wasFndSqrtAxpB = true;
                    }
                }
                // Exactly one MCSqrtAxpB operand was found.
                if (wasFndSqrtAxpB == true) {
                    return MCIntPattern.MCIntGroupId.MCSqrtAxpB;
                }
                //
                // all three sqrt arguments of a^2 +- x^2 I consider as one group, but noted if one of it was present
                //
                // Only one of theses groups can be present here !
                //
                bool hasSqrtAA_mxx = (hasGroupId(MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll) != null)
                                || (hasGroupId(MCIntPattern.MCIntGroupId.MCA2px2) != null)
                                || (hasGroupId(MCIntPattern.MCIntGroupId.MCA2mx2) != null)
                                ;
                // Any one of the three a^2±x^2 forms sends the part into this block, which returns
                // unless none of its inner tests match.
                if (hasSqrtAA_mxx == true) {
                    // When a power-with-root operand is also present, the result depends on the
                    // sign of the first x element's coefficient. That coefficient is evaluated
                    // against T's symbol table. A value of -4 gives MCA4mx2Sqrtx, and 0 or 4 give
                    // MCA4px2Sqrtx.
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCPowerSqrt) != null) {
                        //
                        // In this group the coefficients are squared - pull positive or negative root!
                        //
                        MCIntFxOperand rtGrp = hasGroupId(MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll) ?? hasGroupId(MCIntPattern.MCIntGroupId.MCA2px2) ?? hasGroupId(MCIntPattern.MCIntGroupId.MCA2mx2);
                        string rtGrp_coeffStr = rtGrp.X_elements[0].coeffStr;
                        MCExpressionEval mcEval = new MCExpressionEval(T.mcSymTabList);
                        MCSymTab mcSt = mcEval.eval(rtGrp_coeffStr);
                        // Only a real scalar coefficient can be sign-tested. Anything else falls
                        // through to the exception, whose message includes the operand text.
                        if (true == mcSt.isRealScalar()) {
                            return mcSt.mcScalar.d_value < 0.0 ? MCIntPattern.MCIntGroupId.MCA4mx2Sqrtx : MCIntPattern.MCIntGroupId.MCA4px2Sqrtx;
                        }
                        throw new Exception($"Das Integral kann nicht gelöst werden! In der Integrationsgruppe a^2-b^2*x ist b^2 kein reller Skalar!\r\nOperand: [{rtGrp.getOperand()}]");
                    }
                    // The remaining tests return the specific a^2±x^2 id, with the collected form
                    // checked first.
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll) != null) {
                        return MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCA2px2) != null) {
                        return MCIntPattern.MCIntGroupId.MCA2px2;
                    }
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCA2mx2) != null) {
                        return MCIntPattern.MCIntGroupId.MCA2mx2;
                    }
                }
                //
                // all linear ones
                //
                if ((hasGroupId(MCIntPattern.MCIntGroupId.MCAx2pBxpC) != null) || (hasGroupId(MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll) != null)) {
                    return MCIntPattern.MCIntGroupId.MCAx2pBxpC;
                }
                //
                // all three linear groups I collect into one group, but noted if one of it was present
                //
                bool hasAxpB_Coll = (hasGroupId(MCIntPattern.MCIntGroupId.MCAxpB) != null) || (hasGroupId(MCIntPattern.MCIntGroupId.MCAxpB_Coll) != null);
                if (hasAxpB_Coll == true) {
                    // The same sign rule as above applies, but it is taken from the linear
                    // operand's first coefficient. A negative value gives MCA2mB2xSqrtx, and any
                    // other real value gives MCA2pB2xSqrtx.
                    if (hasGroupId(MCIntPattern.MCIntGroupId.MCPowerSqrt) != null) {
                        //
                        // In this group the coefficients are squared - pull positive or negative root!
                        //
                        MCIntFxOperand rtGrp = hasGroupId(MCIntPattern.MCIntGroupId.MCAxpB) ?? hasGroupId(MCIntPattern.MCIntGroupId.MCAxpB_Coll);
                        string rtGrp_coeffStr = rtGrp.X_elements[0].coeffStr;
                        MCExpressionEval mcEval = new MCExpressionEval(T.mcSymTabList);
                        MCSymTab mcSt = mcEval.eval(rtGrp_coeffStr);
                        if (true == mcSt.isRealScalar()) {
                            return mcSt.mcScalar.d_value < 0.0 ? MCIntPattern.MCIntGroupId.MCA2mB2xSqrtx : MCIntPattern.MCIntGroupId.MCA2pB2xSqrtx;
                        }
                        throw new Exception($"Das Integral kann nicht gelöst werden! In der Integrationsgruppe a^2-b^2*x ist b^2 kein reller Skalar!\r\nOperand: [{rtGrp.getOperand()}]");
                    }
                    // MCAxpB_Coll on its own also returns MCAxpB.
                    return MCIntPattern.MCIntGroupId.MCAxpB;
                }
                //
                // polynomes of higher order
                //
                if (hasGroupId(MCIntPattern.MCIntGroupId.MCA4mx4) != null) {
                    return MCIntPattern.MCIntGroupId.MCA4mx4;
                }
                if (hasGroupId(MCIntPattern.MCIntGroupId.MCA4px4) != null) {
                    return MCIntPattern.MCIntGroupId.MCA4px4;
                }
                if (hasGroupId(MCIntPattern.MCIntGroupId.MCA3mx3) != null) {
                    return MCIntPattern.MCIntGroupId.MCA3mx3;
                }
                if (hasGroupId(MCIntPattern.MCIntGroupId.MCA3px3) != null) {
                    return MCIntPattern.MCIntGroupId.MCA3px3;
                }
                // A power-with-root operand that met no linear or a^2±x^2 operand above is treated
                // as a plain power.
                if ((hasGroupId(MCIntPattern.MCIntGroupId.MCPower) != null) || (hasGroupId(MCIntPattern.MCIntGroupId.MCPowerSqrt) != null)) {
                    return MCIntPattern.MCIntGroupId.MCPower;
                }

                // None of the known ids matched.
                return MCIntPattern.MCIntGroupId.MCUndef;
            }
            //
            //
            public string reassemble_k() {
                // Builds the product of all k operands starting from "1". An operand with a
                // denominator divides the running string by that denominator, and any other
                // operand multiplies it by its numerator. For example, k = [numerator a, then one
                // with denominator b] gives 1*a, then that result divided by b. An empty k gives
                // "1".
                string pStr = "1";
                foreach (MCIntSumOperand intSumOp in k) {
                    if (intSumOp.hasDenominator() == true) {
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_DIV, pStr, intSumOp.denominator);
                    }
                    else {
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_MUL, pStr, intSumOp.numerator);
                    }
                }
                return pStr;
            }
            //
            //
            public string reassemble_fx()
            {
                // Same accumulation as reassemble_k, applied to the fx list. An empty fx gives
                // "1".
                string pStr = "1";
                foreach (MCIntSumOperand intSumOp in fx) {
                    if (intSumOp.hasDenominator() == true) {
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_DIV, pStr, intSumOp.denominator);
                    }
                    else
                    {
                        doOperation(out pStr, MCExprSymbolicOp.MCOP_MUL, pStr, intSumOp.numerator);
                    }
                }
                return pStr;
            }
            //
            //
            public string reassembleComplete()
            {
                // Multiplies the k part by the fx part, so a part whose lists are both empty
                // yields the product of "1" and "1".
                string rStr;
                doOperation(out rStr, MCExprSymbolicOp.MCOP_MUL, reassemble_k(), reassemble_fx());
                return rStr;
            }
            //
            //
            public void mergeResultToTotalResult(
                MCIntegrationParameters mcIntParams,
                MCIntegrationResult mcTotalIntegrationResult,
                ref MCIntegration.MCIntegrationReturnCode rc,
                bool bestimmtesIntegralResultStr_Only
            ) {
                // Each return path appends exactly one new MCIntegrationResult to the total
                // result's list.
                MCIntegrationResult mcResult = new MCIntegrationResult();
                //
                // We never be here with mc MCIntPattern.MCIntGroupId.MCUndef!
                //
                if (this.mcIntResult == null) {
                    rc = MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION;
                    mcResult.termUnsolved = this.orgExprStr;
                    mcTotalIntegrationResult.mcResultList.Add(mcResult);
                    return;
                }
                //
                // Append the pure k's to it
                //
                string kPureStr = reassemble_k();
                doOperation(out mcResult.solvedResultStr, MCExprSymbolicOp.MCOP_MUL, kPureStr, this.mcIntResult.str);
                //
                // Append Poles to this part result and add it to the total result
                //
                mcResult.mcPoleList = this.mcIntResult.mcPoleList;
                // The result is added before the definite-integral step, so it stays in the list
                // even when that step returns early or throws.
                mcTotalIntegrationResult.mcResultList.Add(mcResult);

                //
                // The "bestimmt" result for one integration operand part can give specific definite results
                //  with possible positive poles in the integration range.
                //
                if (mcIntParams.isBestimmt == true) {
                    string resultPoleText; // Ignore here!
                    // If the pole check fails, the method returns and bestimmtesIntegralResultStr
                    // and resultValue are left unset.
                    if (mcResult.poleCheck(this.T, mcIntParams, out resultPoleText) == false) {
                        return;
                    }
                    // The flag chooses between the bare solved string and the string that
                    // buildResult produces from the parameters and this part.
                    mcResult.bestimmtesIntegralResultStr = bestimmtesIntegralResultStr_Only == true ? mcResult.solvedResultStr : mcResult.buildResult(mcIntParams, this);
                    // The definite result must evaluate to a scalar. Otherwise the method throws
                    // with the part's expression shortened by limitedOnEPSL.
                    MCExpressionEval mcExpressionEvalLocal = new MCExpressionEval(this.T);
                    MCSymTab mcSt = mcExpressionEvalLocal.eval(mcResult.bestimmtesIntegralResultStr);
                    if (false == mcSt.isScalar()) {
                        throw new Exception($"Die Integration von [{limitedOnEPSL(this.orgExprStr)}] liefert keinen Skalar!");
                    }
                    //
                    // Save numeric result
                    //
                    mcResult.resultValue = mcSt.mcScalar;
                }
            }
        }

        /* Integration group base class for integration evaluation */
        public abstract class MCIntGroup {
            //
            // Data members
            //
            protected MCExpressionIntegration T;
            /// <summary>
            /// Holds the integration variable passed to the constructor, and substituteSymbols
            /// writes it wherever the pattern uses x.
            /// </summary>
            protected string t;
            protected MCIntegrationPart mcIntPart;
            /// <summary>
            /// Maps pattern symbol names such as "n" or "x" to expressions. After renderSymbolList,
            /// each item's fctStr holds its internal symbol name instead.
            /// </summary>
            protected List<MCIntTableSymbol> symbolList;
            /// <summary>
            /// Stays null until renderSymbolList runs, and createLocalSymbolList iterates it, so
            /// render must come first.
            /// </summary>
            protected List<MCIntTableSymbol> kbrList; // complete list for user defined integration parameters application
            /// <summary>
            /// Set by createLocalSymbolList as a copy of T's symbol table extended with the
            /// internal symbols.
            /// </summary>
            protected List<MCSymTab> localSymTabList;
            /// <summary>
            /// Evaluator over localSymTabList. Validators and attachPoles evaluate the renamed
            /// symbols through it, so they can only run after createLocalSymbolList.
            /// </summary>
            protected MCExpressionEval mcExpressionEval;
            //
            protected delegate bool isValidFctDelegate(MCIntPattern mcPattern, ref string errorText);
            /// <summary>
            /// Addressed by the integers in each pattern's isValidFctIndex, so an index refers to a
            /// position in this array.
            /// </summary>
            protected isValidFctDelegate[] isValidFcts; // For the patterns selection in intPattern
            /// <summary>
            /// Candidate poles that attachPoles may add to a result.
            /// </summary>
            protected MCIntPole[] mcIntPoleArray;
            //
            // Abstract methods
            //
            protected abstract void attachPoles(MCIntResult result);
            //
            public abstract MCIntResult solve(
                out string errorText
            );
            /// <summary>
            /// Each concrete group returns the fixed id it handles.
            /// </summary>
            public abstract MCIntPattern.MCIntGroupId getIntGroupType();

            //
            // Methods
            //
            protected MCIntGroup(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) {
                // kbrList, isValidFcts and mcIntPoleArray start as null, and derived constructors
                // may replace the last two. localSymTabList and mcExpressionEval are set later by
                // createLocalSymbolList.
                this.T = mcTEI;
                this.t = tIntVar;
                mcIntPart = mcIP;
                symbolList = new List<MCIntTableSymbol>();
                kbrList = null;
                isValidFcts = null;
                mcIntPoleArray = null;
            }
            //
            //
            public List<MCIntTableSymbol> getSymbolList() {
                // Returns the live list rather than a copy, so callers see the renamed fctStr
                // values after renderSymbolList.
                return symbolList;
            }
            //
            //
            public List<MCSymTab> getLocalSymTabList() {
                // Returns null until createLocalSymbolList has run.
                return localSymTabList;
            }
            //
            //
            protected bool checkValidFcts(
                MCIntPattern mcPattern,
                ref string errorText
            ) {
                // A pattern without validator indexes, or a group without validators, is accepted
                // as it is.
                if ((mcPattern.isValidFctIndex == null) || (isValidFcts == null)) {
                    return true;
                }
                // Every listed validator must pass, and the first failure stops the loop with that
                // validator's errorText. For example, isValidFctIndex {0} with isValidFcts
                // {isValidPowered_n} runs only that one check.
                foreach (int i in mcPattern.isValidFctIndex) {
                    if (isValidFcts[i](mcPattern, ref errorText) == false) {
                        return false;
                    }
                }
                return true;
            }
            //
            //
            protected void renderSymbolList() {
                //
                // Stage 1 : substitute table entries for their indices into symbols of type [z*]
                //
                int zi = T.mcSymTabList.Count;
                // Creates a fresh kbrList on each call. The counter zi starts at the size of T's
                // table and is passed by ref, so each item gets a different free name.
                kbrList = new List<MCIntTableSymbol>();
                foreach (MCIntTableSymbol symItem in symbolList) {
                    // The copy takes the new internal name, and the original item's fctStr is
                    // pointed at that name. Later lookups by pattern symbol in symbolList
                    // therefore yield the internal name.
                    MCIntTableSymbol kItem = new MCIntTableSymbol(symItem);
                    kItem.mcFct.name = T.getFreeInternalSymbolName(ref zi);
                    symItem.mcFct.fctStr = kItem.mcFct.name;
                    kbrList.Add(kItem);
                }
                //
                // Stage 2 : substitute symbols within the currently created table index symbols for their character strings
                //
                foreach (MCIntTableSymbol kItem in kbrList) {
                    // Only items flagged as application table symbols have their inner symbols
                    // expanded.
                    if (kItem.isOfAppTableSymbols == true) {
                        MatchCollection mColl = MCExpression.rxSymbol.Matches(kItem.mcFct.fctStr);
                        // Matches are replaced from last to first, so splicing one match leaves
                        // the indexes of the earlier matches valid. In "a*x+b", replacing b at
                        // index 4 first keeps x at 2 and a at 0 correct.
                        for (int i = mColl.Count - 1; i >= 0; i--) {
                            // Finds the symbolList item with the matched name. Its fctStr, which
                            // by now is the internal name, replaces the match.
                            MCFct mcTargetFct = symbolList.Find(x => (0 == string.Compare(x.mcFct.name, mColl[i].Value)))?.mcFct;
                            if (mcTargetFct == null) {
                                // An unknown symbol is accepted only if it is an integration
                                // application symbol. Any other unknown symbol throws, and
                                // accepted ones stay in the text as they are.
                                if (null == MCExpressionIntegration.isIntegrationApplicationSymbol(mColl[i].Value)) {
                                    throw new Exception($"Fehler in der Integration!:\r\n" + $"\n" + $"Zu dem internen Symbol [{mColl[i].Value}] konnte kein Eintrag gefunden werden!");
                                }
                            }
                            else {
                                string srcStr = kItem.mcFct.fctStr;
                                // Splices the replacement into place of the match's exact index
                                // and length.
                                kItem.mcFct.fctStr = srcStr.Substring(0, mColl[i].Index) + mcTargetFct.fctStr + srcStr.Substring(mColl[i].Index + mColl[i].Length);
                            }
                        }
                    }
                }
            }
            //
            // This method creates the local symbols list with local symbols used instead of pattern symbols for renaming.
            //  After completion only the renamed symbols are used for integral evaluation, i.e. substituteSymbols().
            //
            protected void createLocalSymbolList() {
                //
                // Stage 3 : Generate a copy of the initial symTabList
                //
                localSymTabList = new List<MCSymTab>(T.mcSymTabList);
                //
                // Stage 4 : Add index symbols for KBR i.e. z0..zN symbols
                //
                foreach (MCIntTableSymbol kbrItem in kbrList) {
                    // Each internal name becomes a user-function entry in the copied list, and the
                    // entries are added to the copy and not to T.mcSymTabList.
                    MCSymTab mcSymEntry = new MCSymTab(kbrItem.mcFct.name);
                    mcSymEntry.mcFct = kbrItem.mcFct;
                    // Marks the new entry as a user function so the evaluator can resolve the
                    // internal name through its mcFct.
                    mcSymEntry.id = MCSymTab.MCExprId.MCFctUser;
                    localSymTabList.Add(mcSymEntry);
                }
                //
                // Stage 5: Create an mcEval from the internal temp list with ordered index symbols for KBR
                //
                this.mcExpressionEval = new MCExpressionEval(localSymTabList);
            }
            //
            //
            protected void substituteSymbols(MCIntResult result) {
                //
                // Now, all formula structures are dissolved into single symbols. It's time to resubstitute themm into the result.
                //  For this the z-symbols are used.
                //
                string tmpStr = result.mcPattern.integral;
                // Scans the chosen pattern's integral string for symbols. The loop below walks
                // them backwards so that splices keep earlier indexes valid.
                MatchCollection mColl = MCExpression.rxSymbol.Matches(tmpStr);
                MCFct mcTargetFct;
                for (int i = mColl.Count - 1; i >= 0; i--) {
                    //
                    // Sonderbehandlung x
                    if (0 == string.Compare(mColl[i].Value, "x")) {
                        // Every standalone x in the pattern becomes the actual integration
                        // variable.
                        tmpStr = tmpStr.Substring(0, mColl[i].Index) + this.t + tmpStr.Substring(mColl[i].Index + mColl[i].Length);
                        continue;
                    }
                    //
                    // Sonderbehandlung logabs( ... )
                    if (0 == string.Compare(mColl[i].Value, "logabs")) {
                        // determineInnerRoundBrackets gets the text after "logabs". The +2 in the
                        // splice covers the bracket pair, so str is taken as the inner text. For
                        // example, "logabs(z1)" gives str "z1" and becomes "log(abs(z1))",
                        // removing 6+2+2 = 10 characters.
                        string str = determineInnerRoundBrackets(tmpStr.Substring(mColl[i].Index + mColl[i].Value.Length));
                        //
                        // change to "log(abs()..."
                        tmpStr = tmpStr.Substring(0, mColl[i].Index) + "log(abs(" + str + "))" + tmpStr.Substring(mColl[i].Index + mColl[i].Value.Length + str.Length + 2);
                        continue;
                    }
                    //
                    mcTargetFct = symbolList.Find(x => (0 == string.Compare(x.mcFct.name, mColl[i].Value)))?.mcFct;
                    if (mcTargetFct != null) {
                        tmpStr = tmpStr.Substring(0, mColl[i].Index) + mcTargetFct.fctStr + tmpStr.Substring(mColl[i].Index + mColl[i].Length);
                        continue;
                    }
                }
                //
                //  Now we simplify it here at the source without special config settings.
                //  The simplification config settings are applied globally in the integration body.
                //
                MCExpressionSimplify mcExpressionSimplify = new MCExpressionSimplify(localSymTabList);
                // Simplifies with the local table so the internal names resolve. A result that is
                // not a scalar throws.
                MCSymTab mcSt = mcExpressionSimplify.simplify(tmpStr);
                if (true == mcSt.isScalar()) {
                    result.str = mcSt.simplified_Str;
                }
                else {
                    throw new Exception("Bei der Integration konnte das Zwischenergebnis des Integrals nicht nach den User-Vorgaben umgeformt werden! - keine Skalar-Funktion als Ergebnis!");
                }
                //
                // Substitute symbols in poles
                //
                if (result.mcPoleList?.Count > 0) {
                    foreach (MCIntPole mcPole in result.mcPoleList) {
                        mcPole.exchangeAndEvalValues(symbolList, mcExpressionEval);
                    }
                }
            }
        }

        /* MCIntGroupMCConst */
        private class MCIntGroupMCConst : MCIntGroup {
            //
            // Data members
            //
            private static List<MCIntPattern> mcIntPatternList;
            //
            // Static constructor
            //
            static MCIntGroupMCConst() {
                // Runs once per type and keeps only the MCConst patterns of the integration table,
                // in table order, which is the order solve tries them in.
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern intPat in MCExpressionIntegration.mcIntegrationTable) {
                    if (intPat.mcGroupId == MCIntPattern.MCIntGroupId.MCConst) {
                        mcIntPatternList.Add(intPat);
                    }
                }
            }
            //
            // Methods
            //
            public MCIntGroupMCConst(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar) {
                //
                // Check and calculation list for validating currently created patterns
                //
                isValidFcts = null;
                //
                // List of eventually existing singularities (Polstellen) to avoid
                //
                mcIntPoleArray = null;
            }
            //
            //
            protected override void attachPoles(
                MCIntResult result
            ) {
                // Constant integrals add no poles.
                return;
            }
            //
            //
            public override MCIntResult solve(
                out string errorText
            ) {
                //
                // Falls dieser Zweig durchlaufen wird, ist das Integral so einfach, dass da eben ein C hingeschrieben wird!
                //
                MCIntTableSymbol mcSymbolEntry;
                // Stays null, and is returned as null, when no pattern is accepted.
                MCIntResult mcIntResult = null;
                errorText = string.Empty;
                //
                // Add symbol definitions to list
                //
                mcSymbolEntry = new MCIntTableSymbol("x", this.t, false);
                symbolList.Add(mcSymbolEntry);
                //
                // Stage1: List -> table substitution to get an list of type "a*x+b" - renaming of body expression happens here too!
                //  Stage2: all mcSymbolEntry-z0/k0, ki, kN and corresponding z0, zi, zN substitution for all symbols in the initial spec athout const definition
                //
                renderSymbolList();
                //
                // Stage 3+4+5
                //
                createLocalSymbolList();
                //
                // Stage 6
                // run through shifted int_table with single pattern cell only
                //  Stage 7.1: check valid right hand side, if yes we found a valid pattern match!
                //
                foreach (MCIntPattern mcIntPattern in mcIntPatternList) {
                    // With isValidFcts null, checkValidFcts accepts every pattern, so the first
                    // MCConst pattern in the list is used. An empty list returns null with an
                    // empty errorText.
                    if (this.checkValidFcts(mcIntPattern, ref errorText) == true) {
                        //
                        // Keeping its signed content
                        //
                        mcIntResult = new MCIntResult(mcIntPattern);
                        break;
                    }
                }
                if (mcIntResult != null) {
                    // Poles are attached before substitution so that substituteSymbols can rewrite
                    // them as well.
                    attachPoles(mcIntResult);
                    //  Stage 8
                    this.substituteSymbols(mcIntResult);
                }
                // The caller gets null or a result whose str has already been simplified.
                return mcIntResult;
            }
            //
            //
            public override MCIntPattern.MCIntGroupId getIntGroupType() {
                // Fixed id of this group.
                return MCIntPattern.MCIntGroupId.MCConst;
            }
        }

        /* MCIntGroupMCPower */
        private class MCIntGroupMCPower : MCIntGroup
        {
            //
            // Data members
            //
            private static List<MCIntPattern> mcIntPatternList;
            //
            // Static Construcotr
            //
            static MCIntGroupMCPower() {
                //
                // inits the integration group only relevant patterns
                //
                mcIntPatternList = new List<MCIntPattern>();
                // Runs once per type and keeps the MCPower patterns in table order.
                foreach (MCIntPattern mcIntPattern in MCExpressionIntegration.mcIntegrationTable) {
                    if (mcIntPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCPower) {
                        mcIntPatternList.Add(mcIntPattern);
                    }
                }
                //
                // Adds the checkup methods here for misconfigured solutions settings which cause infinities
                //
                        mcIntPatternList.Find(x => x.mcBrIntNr == 1).isValidFctIndex = new int[] {0 };
                        // Patterns 1 and 2 both use validator 0, which is isValidPowered_n. The
                        // index is written onto the pattern objects themselves, once, in this
                        // static constructor.
                        mcIntPatternList.Find(x => x.mcBrIntNr == 2).isValidFctIndex = new int[] {0 };
            }
            //
            // Methods
            //
            //
            //
            private bool isValidPowered_n(MCIntPattern mcPattern, ref string errorText) {
                // Decides between the two power patterns from the numeric value of n.
                bool rc = false;
                //
                // Test part result of temporary 'n' for -1
                //
                MCIntTableSymbol mcSymbolEntry = this.symbolList.Find(x => (0 == String.Compare(x.mcFct.name, "n")));
                if (mcSymbolEntry == null) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'n' nicht gefunden werden!");
                }
                //
                // One more eval step in a used local symbol table list containing all symbols and their index permutations eventually used
                //  in symbolList .... >:-}
                //
                MCSymTab mcSt = this.mcExpressionEval.eval(mcSymbolEntry.mcFct.fctStr);
                // Only a real value can be compared. Complex or non-scalar values throw below.
                if (mcSt.isRealScalar() == true) {
                    double pa_n = mcSt.mcScalar.d_value;
                    // The exact comparison with -1.0 selects the form. For x^2·x^-3, n = 0+2+(-3)
                    // = -1, so pattern 1 is rejected and pattern 2 is accepted. For n = 2, pattern
                    // 1 is accepted instead.
                    switch (mcPattern.mcBrIntNr) {
                        case 1:
                            rc = pa_n != -1.0;
                            break;
                        case 2:
                            rc = pa_n == -1.0;
                            break;
                        default:
                            // Any other pattern number pointing at this validator is a
                            // configuration error.
                            throw new Exception($"Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [{mcPattern.mcBrIntNr.ToString()}]");
                    }
                }
                else {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'n' nicht als reeller Skalar berechnet werden!");
                }
                //
                // error text construction on demand
                //
                if ((rc == false) && (mcPattern.mcBrIntNr == 1)) {
                    errorText = $"Das Zwischenergebnis 'n' wurde zu n=-1 berechnet. Für n=-1 ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [{mcPattern.initialForm}]";
                }
                if ((rc == false) && (mcPattern.mcBrIntNr == 2)) {
                    errorText = $"Das Zwischenergebnis 'n' wurde nicht zu n=-1 berechnet. Für n ungleich -1 ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [{mcPattern.initialForm}]";
                }
                return rc;
            }
            //
            //
            public MCIntGroupMCPower(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar) {
                //
                // Check and calculation list for validating currently created patterns
                //
                isValidFcts = new isValidFctDelegate[]{ isValidPowered_n };
                //
                // List of eventually existing singularities (Polstellen) to avoid
                //
                mcIntPoleArray = new MCIntPole[]{new MCIntPoleSingle("0") };
            }
            //
            //
            protected override void attachPoles(MCIntResult result) {
                // Returns early when no poles are configured or the result has no pole list. This
                // method never creates that list.
                if ((this.mcIntPoleArray == null) || (result?.mcPoleList == null)) {
                    return;
                }
                // Only patterns 1 and 2 have a pole rule here, and idx 0 selects the single pole
                // at "0".
                int nr = result.mcPattern.mcBrIntNr;
                int idx = 0;
                //
                if ((nr >= 1) && (nr <= 2)) {
                    MCIntTableSymbol mcSymbolEntry = this.symbolList.Find(x => (0 == String.Compare(x.mcFct.name, "n")));
                    if (mcSymbolEntry == null) {
                        throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'n' für die Polstellen-Berechnung nicht gefunden werden!");
                    }
                    // n is evaluated again the same way as in the validator.
                    MCSymTab mcSt = this.mcExpressionEval.eval(mcSymbolEntry.mcFct.fctStr);
                    //
                    if ((mcSt.isRealScalar() == true) && (mcSt.mcScalar.d_value < 0.0)) {
                        result.mcPoleList.Add(this.mcIntPoleArray[idx]);
                    }
                }
            }
            //
            //
            public override MCIntResult solve(
                out string errorText
            ) {
                // The exponents of all fx operands are summed, starting from "0". For x^2 and x^3,
                // n becomes the sum 0+2+3 as doOperation renders it.
                string k0Str = "0";
                MCIntTableSymbol mcSymbolEntry;
                MCIntResult mcIntResult = null;
                errorText = string.Empty;
                foreach (MCIntFxOperand intFxOp in this.mcIntPart.fx) {
                    // Every operand must be a power of x. The first one that is not ends solve
                    // with null and an error text, before any symbol is added.
                    if (intFxOp.is_xPowered() == true) {
                        doOperation(out k0Str, MCExprSymbolicOp.MCOP_PLUS, k0Str, intFxOp.power_Str);
                    }
                    else {
                        errorText = $"Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\nHier in der Integrationsgruppe x_Power ist ein unbekannter Operand aufgetreten!\r\n\r\nOperand = [{intFxOp.getOperand()}]";
                        return null;
                    }
                }
                //
                // Add symbol definitions to list
                //
                mcSymbolEntry = new MCIntTableSymbol("n", k0Str, false);
                // n carries the summed exponent for the validator and attachPoles, and x maps to
                // the integration variable.
                symbolList.Add(mcSymbolEntry);
                mcSymbolEntry = new MCIntTableSymbol("x", this.t, false);
                symbolList.Add(mcSymbolEntry);
                //
                // Stage1: List -> table substitution to get an list of type "a*x+b" - renaming of body expression happens here too!
                renderSymbolList();
                //
                // Stage 3+4+5
                createLocalSymbolList();
                //
                // Stage 6
                // run through shifted int_table with single pattern cell only
                //  Stage 7.1: check valid right hand side, if yes we found a valid pattern match!
                //
                foreach (MCIntPattern mcIntPattern in mcIntPatternList) {
                    // The first pattern whose validator accepts n is used, so pattern order
                    // decides which of 1 and 2 is tried first.
                    if (this.checkValidFcts(mcIntPattern, ref errorText) == true) {
                        //
                        // Keeping its signed content
                        mcIntResult = new MCIntResult(mcIntPattern);
                        break;
                    }
                }
                if (mcIntResult != null) {
                    // Runs before substitution so that any pole added here is rewritten too.
                    attachPoles(mcIntResult); // attach poles to result if requested in result table entry
                    //  Stage 8:
                    //  Final right hand symbols substitution.
                    this.substituteSymbols(mcIntResult);
                }
                // Null when neither power pattern is accepted, in which case errorText holds the
                // last rejection text.
                return mcIntResult;
            }
            //
            //
            public override MCIntPattern.MCIntGroupId getIntGroupType() {
                // Fixed id of this group.
                return MCIntPattern.MCIntGroupId.MCPower;
            }
        }

        /* MCIntGroupMCPowerSqrt */
        private class MCIntGroupMCPowerSqrt
        {
            /// <summary>
            /// The type has only an empty constructor and does not derive from MCIntGroup.
            /// </summary>
            public MCIntGroupMCPowerSqrt() {
            }
        }

        /* MCIntGroupMCAxpB */
        private partial class MCIntGroupMCAxpB : MCIntGroup
        {
            //
            // Data members
            //
            private static List<MCIntPattern> mcIntPatternList;
            //
            // Static Construcotr
            //
            static MCIntGroupMCAxpB() {
                // Runs once per type. Every MCAxpB pattern is kept in table order, and a validator
                // index is written onto some of them by number. Numbers 31–34 use index 0, 35–39
                // use index 1, and the numbers listed under 1 to 30 use index 2. Any other pattern
                // keeps the isValidFctIndex it already had.
                mcIntPatternList = new List<MCIntPattern>();
                foreach (MCIntPattern mcIntPattern in MCExpressionIntegration.mcIntegrationTable) {
                    if (mcIntPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCAxpB) {
                        switch (mcIntPattern.mcBrIntNr) {
                            case 31:
                            case 32:
                            case 33:
                            case 34:
                                mcIntPattern.isValidFctIndex = new int[] { 0 };
                                break;
                            case 35:
                            case 36:
                            case 37:
                            case 38:
                            case 39:
                                mcIntPattern.isValidFctIndex = new int[] { 1 };
                                break;
                            case 1:
                            case 3:
                            case 4:
                            case 8:
                            case 12:
                            case 17:
                            case 21:
                            case 25:
                            case 29:
                            case 30:
                                mcIntPattern.isValidFctIndex = new int[] { 2 };
                                break;
                        }
                        mcIntPatternList.Add(mcIntPattern);
                    }
                }
            }
            //
            // Methods
            //
            private bool isValidDelta(MCIntPattern mcPattern, ref string errorText) {
                // Rejects a pattern when the intermediate symbol delta evaluates to exactly zero.
                bool rc = false;
                //
                // Test part result of temporary 'delta'
                //
                MCIntTableSymbol mcSymbolEntry = this.symbolList.Find(x => (0 == String.Compare(x.mcFct.name, "delta")));
                if (mcSymbolEntry == null) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'delta' nicht gefunden werden!");
                }
                //
                // One more eval step in a used local symbol table list containing all symbols and their index permutations eventually used
                //  in symbolList .... >:-}
                //
                MCSymTab mcSt = this.mcExpressionEval.eval(mcSymbolEntry.mcFct.fctStr);
                if (mcSt.isRealScalar() == true) {
                    // The comparison is exact. 0 rejects, while a tiny nonzero value such as 1e-17
                    // is accepted.
                    rc = mcSt.mcScalar.d_value != 0.0;
                }
                else {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'delta' nicht als reeller Skalar berechnet werden!");
                }
                //
                // error text construction on demand
                //
                if (rc == false) {
                    // The message gives the formula for delta so the user can see which
                    // coefficients to change.
                    errorText = $"Das Zwischenergebnis 'delta' wurde zu delta=0 berechnet. Für delta=0 ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [{mcPattern.initialForm}]\r\nmit delta = [ b*f-a*g ]";
                }
                return rc;
            }
            //
            //
            private bool isValidabfg(MCIntPattern mcPattern, ref string errorText) {
                //
                // Test part results of temporary 'a', 'b', 'f' and 'g'
                //
                MCIntTableSymbol mcSymbolEntry_a = this.symbolList.Find(x => (0 == string.Compare(x.mcFct.name, "a")));
                if (mcSymbolEntry_a == null) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
                }
                MCIntTableSymbol mcSymbolEntry_b = this.symbolList.Find(x => (0 == string.Compare(x.mcFct.name, "b")));
                if (mcSymbolEntry_b == null) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
                }
                MCIntTableSymbol mcSymbolEntry_f = this.symbolList.Find(x => (0 == string.Compare(x.mcFct.name, "f")));
                if (mcSymbolEntry_f == null) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'f' nicht gefunden werden!");
                }
                MCIntTableSymbol mcSymbolEntry_g = this.symbolList.Find(x => (0 == string.Compare(x.mcFct.name, "g")));
                if (mcSymbolEntry_g == null) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'g' nicht gefunden werden!");
                }
                //
                // One more eval step in a used local symbol table list containing all symbols and their index permutations eventually used
                //  in symbolList .... >:-}
                //
                MCSymTab mcSt_a = this.mcExpressionEval.eval(mcSymbolEntry_a.mcFct.fctStr);
                if (mcSt_a.isRealScalar() == false) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab mcSt_b = this.mcExpressionEval.eval(mcSymbolEntry_b.mcFct.fctStr);
                if (mcSt_b.isRealScalar() == false) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab mcSt_f = this.mcExpressionEval.eval(mcSymbolEntry_f.mcFct.fctStr);
                if (mcSt_f.isRealScalar() == false) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
                }
                MCSymTab mcSt_g = this.mcExpressionEval.eval(mcSymbolEntry_g.mcFct.fctStr);
                if (mcSt_g.isRealScalar() == false) {
                    throw new Exception($"Bei der Integration konnte das Zwischenergebnis 'g' nicht als reeller Skalar berechnet werden!");
                }
                //
                // error text construction on demand.
                //
                bool rc = ((mcSt_a.mcScalar.d_value == 1.0) && (mcSt_f.mcScalar.d_value == 1.0) && (mcSt_b.mcScalar.d_value != mcSt_g.mcScalar.d_value));
                if (rc == false) {
                    errorText = $"Für die Koeffizienten b und g mit b=g ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [{mcPattern.initialForm}]\r\nnur gültig mit b!=g und den beiden Koeffizienten von x gleich 1!";
                }
                return rc;
            }
        }
    }
}
