/*
 * Replaces calls of a substituted one-argument function, when their argument matches the
 * substitution's recorded argument, with the substitution variable on both sides of an equation.
 * doStep runs exchangeFunctionCalls on the left and right strings. It accepts the result only when
 * the unknown has vanished from both, and then appends the substitution info to the equation's
 * substitution list. Copies keep the same plausibility checker and equation but take their own
 * copy of the substitution info.
 */
using System.Text.RegularExpressions;
namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        public class MCEquStep_substituteFunctions : MCExpressionEquation.MCEquStep
        {
            // ---------------------------------------------------------------------------
            MCExpressionPlausibility TPlb;
            MCEquation mcEqu; //where the evaluation steps are added to
            MCEquSideId sideIdForFct; //we account for plus or minus operator
            /// <summary>
            /// Holds the substitution to apply. exchangeFunctionCalls accepts only the TRIGFCT kind
            /// and reads the function symbol, alpha and zn name from it.
            /// </summary>
            MCEquSubstitutionInfo mcEquSubstInfo;

            public MCEquStep_substituteFunctions(
                MCExpressionEquation mcTEE, 
                string xnStr, 
                MCEquation equ, 
                MCEquSubstitutionInfo equSubstInfo, 
                MCExpressionPlausibility mcTPlb , 
                MCEquSideId sideIdFF = MCEquSideId.LEFT) 
                : base(mcTEE, xnStr)
            {
                this.TPlb = mcTPlb;
                this.mcEqu = equ;
                this.sideIdForFct = sideIdFF;
                this.mcEquSubstInfo = equSubstInfo;
            }

            public MCEquStep_substituteFunctions()
                : base(null, string.Empty)
            {
                this.TPlb = null;
                this.mcEqu = null;
                this.sideIdForFct = MCEquSideId.UNDEF;
                this.mcEquSubstInfo = null;
            }

            public MCEquStep_substituteFunctions(MCEquStep_substituteFunctions cp) { cp.copyTo(this); }
            public override MCEquStep getCopy()   //typical overloaded method to create a copy --> always required
            {
                MCEquStep_substituteFunctions cp = new MCEquStep_substituteFunctions();
                this.copyTo(cp);
                return (cp);
            }
            public void copyTo(MCEquStep_substituteFunctions cp)
            {
                base.copyTo(cp);
                cp.TPlb = this.TPlb;
                cp.mcEqu = this.mcEqu;
                cp.sideIdForFct = this.sideIdForFct;
                cp.mcEquSubstInfo = (this.mcEquSubstInfo == null ? (null) : this.mcEquSubstInfo.getCopy()); //we need to retain creation historie
            }

            /// <summary>
            /// Returns the number of calls replaced and writes the rewritten text to resultStr.
            /// Only the local str is rebuilt; the caller's string is not modified.
            /// </summary>
            public int exchangeFunctionCalls(string str, out string resultStr)
            {
                string mcFctName; string checkArg; string replacementStr;
                MCEquSymTab mcSym;
                if (this.mcEquSubstInfo.getSubstType() == MCEquSubstitutionInfo.MCSubstType.TRIGFCT)
                {
                    mcSym = ((MCEquTrigSubstitution)mcEquSubstInfo).mcEquSymTab;
                    mcFctName = mcSym.name;
                    checkArg = ((MCEquTrigSubstitution)mcEquSubstInfo).alpha;
                    replacementStr = mcEquSubstInfo.zn.name;
                }
                else { throw new System.Exception("Interner Fehler! Es wurde versucht im Schritt der Funktions-Substitutionen einen Substitutions-Typ [" + mcEquSubstInfo.getSubstType().ToString() + "] zu bearbeiten!"); }
                // Only single-argument functions are handled, because the match check looks at the
                // first argument only.
                if (mcSym.equId != MCEquSymTab.MCEquExprId.MCFct1) { throw new System.Exception("Funktionen, wie [" + mcFctName + "()], mit mehr als einem Argument zu substituieren ist noch nicht möglich!"); }
                int changeCount = 0;
                MatchCollection oriMatchColl = MCExpression.rxSymbol.Matches(str);
                // Walks the matches from last to first. Each replacement changes the string only
                // from its own position onward, so the positions of earlier matches, found on the
                // original string, stay valid.
                for (int signIt = oriMatchColl.Count - 1; signIt >= 0; signIt--)
                {
                    if (string.Compare(oriMatchColl[signIt].Value, mcFctName) == 0 && mcSym.equId == MCEquSymTab.MCEquExprId.MCFct1)
                    {//fct Names do match, now check arg in case of fct1            
                        string fctParamStr;
                        string restStr = MCExpression.getFirstFctArg(mcSym, str.Substring(oriMatchColl[signIt].Index + oriMatchColl[signIt].Value.Length), out fctParamStr);
                        // A matching name is not enough: the argument must also pass
                        // isEqualMathExpression against alpha, otherwise the call is left
                        // unchanged.
                        if (TPlb.isEqualMathExpression(checkArg, fctParamStr))
                        {//then arguments matched, and we can exchange the function call here
                            // The cut span is the name plus restStr.Length plus 2 more characters.
                            // With restStr "x" for "sin(x)+1" and zn "z", this removes "sin(x)"
                            // and yields "z+1".
                            str = str.Substring(0, oriMatchColl[signIt].Index) + replacementStr + str.Substring(oriMatchColl[signIt].Index + oriMatchColl[signIt].Value.Length + restStr.Length + 2);
                            changeCount++;
                        }
                    }
                }
                resultStr = str;
                return (changeCount); //number of changes made
            }

            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
            {
                throw new System.Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                int changesMade = 0;
                string leftSubst;
                changesMade += exchangeFunctionCalls(fL.fctStr, out leftSubst);
                string rightSubst;
                changesMade += exchangeFunctionCalls(fR.fctStr, out rightSubst);
                // No step is produced when nothing was replaced or when either side still depends
                // on xn after substitution. In both cases substitutionList is left unchanged.
                if (changesMade == 0 || T.isReallyIndependentOf(leftSubst, xn) == false || T.isReallyIndependentOf(rightSubst, xn) == false) { return (null); } //then no evaluation was done, but this is legal
                MCEquStepDescription stepDesc = new MCEquStepDescription(this);
                // No swapLR is needed here, because each side is substituted where it stands.
                stepDesc.fL = new MCEquLRInfo(TPlb.checkPlausibility(leftSubst));
                stepDesc.fR = new MCEquLRInfo(TPlb.checkPlausibility(rightSubst));
                infoStr += "Insgesamt [" + changesMade.ToString() + "] Substitutionen von [" + mcEquSubstInfo.getSubstInfoStr() + "] vorgenommen";
                mcEqu.substitutionList.Add(mcEquSubstInfo);
                return (stepDesc);
            }

            public override MCEquStepType getEquationStepType() { return (MCEquStepType.SUBSTITUTE_FUNCTIONS); }
        }
    }
}
