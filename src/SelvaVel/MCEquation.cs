using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaVel
{
    /// <summary>
    /// Holds one equation with its steps, solutions, conditions and comments. Copies and secondary
    /// equations share some lists by reference, so changing a list in one object can change it in
    /// another.
    /// </summary>
    public class MCEquation
    {
        
        public List<MCEquation> mcEquationList;           // if not undefined, it is a list of complete MCEquations which still have to be considered separately
        public List<MCEquStepDescription> mcEquStepDescrList;
        public MCEquPurpose mcEquPurpose;      // Purpose of the Equation-Solving: "ZERO_DETECTION", "SOLVE_FOR_X", "INVERSE_FUNCTION", "EQUALS_CONSTANT", "SEPARATION_FOR_DGL"

        public MCScalar xn;                    // variable to be calculated for xn

        public MCFct mcAbFct;                      // Derviative or Integral info

        public MCEquLRInfo fL;
        public MCEquLRInfo fR;

        public MCEquProductOrFraction mcEquProductOrFraction;      // needed for  product and fraction (on current level)

        public MCEquation initial_mcEqu;       // needed for storing initial equation on multiple level equations (e.g. when calculating secondary equations)

        public List<MCEquSolution> mcSolutions; // list of last found solutions of the equation

        public List<MCEquCondition> mcEquMainConditions;

        public string sideValueVarName;        // the variable name to be used for Side Values. If set (even empty) it results in SideValue Mode: rearranged elements moved by one side are symbolized by eg. SV340434435 while the other side of the rearranged element is stored in SideValues with key "SV340434435"
        public bool solveWithSideValues;       // if =true, the equation SideValue Mode is used: Variables are replaced be SideValues: e.g. f(x)^(x), results in SV340434435^(x) with SideValue["SV340434435"]:="ALL_f(x)"
                                                            // allows a faster and more robust way of rearranging. Side Values found will then be handled as parameters for a second rearranging process
        public List<MCScalar> createdSideValueScalarList; // if solveWithSideValues=true: stores all created SideValue-Scalars as definied in MC-Scalar-Manager
        public List<MCEquSubstitutionInfo> substitutionList; // list of substituted variables needed further during solution of the equation
        public MCEquError rc;  // error code
        public string additionalRcString;      // string can be added in case or errors

        public List<MCEquComment> commentsList;         // if not undefined, it is a list of comments concerning the correctness too.

        public class MCEquComment
        {
            public enum MCConsequence { NONE, FL_FR_RESULT_PROBABLY_DIFFER, UNKNOWN_CORRECTNESS, PARTIALLY_CORRECT }

            public string commentStr;
            public MCConsequence mcConsequence;

            public MCEquComment()
            {
                commentStr = string.Empty;
                mcConsequence = MCConsequence.NONE;
            }
            public MCEquComment(string str, MCConsequence consequ)
            {
                commentStr = str;
                mcConsequence = consequ;
            }

            public MCEquComment getCopy()
            {
                MCEquComment equComment = new MCEquComment();
                copyTo(equComment);
                return equComment;
            }

            public void copyTo(MCEquComment cp)
            {
              cp.commentStr = commentStr;
              cp.mcConsequence = mcConsequence;
            }
        }

        private const int Const_MaxDescriptionsStepsPerEquation = 300;

        public enum MCEquError
        { 
            UNDEF = -3 , EXCEPTION = -2, CANCELLED_BY_USER = -1, NO_ERROR = 0, NO_SOLUTION = 1, ANY_SOLUTION = 2, TRIVIAL_SOLUTIONS_FOUND = 3, SOLUTION_NOT_FOUND = 4 ,
            ERROR_FORMING_POLYNOM = 12, ERROR_SOLVING_POLYNOM = 13, 
            IS_FCT_DEPENDENT = 101, IS_FCT_DEPENDENT_AND_HAS_CHANCE=102, IS_FCT_DEPENDENT_AND_HAS_NO_CHANCE=103, IS_NOT_FCT_DEPENDENT=104,
            LOG_CHECK_FAILED = 201      // need specific error handling to avoid infinite loops nad to deliver better user information
        }

        public enum MCEquPurpose { UNDEF = 0, ZERO_DETECTION, SOLVE_FOR_X, INVERSE_FUNCTION, EQUALS_CONSTANT, SEPARATION_FOR_DGL }    // Purpose of equation processing

        public MCEquation()
        {
            mcEquationList = new List<MCEquation>();
            mcEquStepDescrList = new List<MCEquStepDescription>();
            mcEquPurpose = MCEquPurpose.UNDEF;
            fL = null;
            fR = null;
            xn = null;
            mcAbFct = null;
            mcEquProductOrFraction = null;
            initial_mcEqu = null;
            mcSolutions = new List<MCEquSolution>();
            mcEquMainConditions = new List<MCEquCondition>();
            sideValueVarName = string.Empty;
            solveWithSideValues = false;

            createdSideValueScalarList = new List<MCScalar>();

            substitutionList = new List<MCEquSubstitutionInfo>();

            rc = MCEquError.UNDEF;
            additionalRcString = string.Empty;

            commentsList = new List<MCEquComment>();
        }

        /// <summary>
        /// Starts a new equation for other sides. mcEquationList and createdSideValueScalarList are
        /// shared with equ, not copied. Comments are deep-copied and steps, solutions and
        /// conditions start empty.
        /// </summary>
        public MCEquation(MCEquation equ, string fctStr_fL, string fctStr_fR)
        {
            mcEquationList = equ.mcEquationList;
            mcEquStepDescrList = new List<MCEquStepDescription>();
            mcEquPurpose = equ.mcEquPurpose;
            fL = new MCEquLRInfo(fctStr_fL);
            fR = new MCEquLRInfo(fctStr_fR);
            xn = equ.xn;
            mcAbFct = null;
            mcEquProductOrFraction = null;
            initial_mcEqu = null;
            mcSolutions = new List<MCEquSolution>();
            mcEquMainConditions = new List<MCEquCondition>();
            sideValueVarName = equ.sideValueVarName;
            solveWithSideValues = equ.solveWithSideValues;
            createdSideValueScalarList = equ.createdSideValueScalarList;    //needed for Equation Info and conditions     // could be null when not soveSideValues !

            substitutionList = new List<MCEquSubstitutionInfo>();

            rc = MCEquError.UNDEF;
            additionalRcString = string.Empty;

            commentsList = new List<MCEquComment>();
            if (equ.commentsList != null)
            {
                foreach (MCEquComment equComment in equ.commentsList) commentsList.Add(equComment.getCopy());
            }
        }

        /// <summary>
        /// Builds a bare equation for a recursive call. Side-value name and scalar list are passed
        /// on only when solveWithSideValues is set. Otherwise they keep the default empty values.
        /// </summary>
        public MCEquation getEquationForFurtherRecursiveUse(MCScalar zn, MCEquLRInfo left, MCEquLRInfo right)
        {
            MCEquation eq = new MCEquation();

            eq.xn = zn;
            eq.fL = left;
            eq.fR = right;
            eq.mcEquPurpose = mcEquPurpose;
            eq.solveWithSideValues = solveWithSideValues;
            if (eq.solveWithSideValues)
            {
                eq.sideValueVarName = sideValueVarName;
                eq.createdSideValueScalarList = createdSideValueScalarList;
            }

            return eq;
        }

        public MCEquation(MCEquation cp)
        {
            cp.copyTo(this);
        }

        public MCEquation getCopy()
        {
            MCEquation equ = new MCEquation();
            copyTo(equ);
            return equ;
        }

        /// <summary>
        /// Deep-copies steps, sides, solutions, conditions and comments. mcEquationList, xn and
        /// initial_mcEqu stay shared references. Side-value and substitution lists get new lists
        /// holding the same elements.
        /// </summary>
        public void copyTo(MCEquation cp)
        {
            cp.mcEquationList = this.mcEquationList;
            if (this.mcEquStepDescrList != null)
            {
                cp.mcEquStepDescrList = new List<MCEquStepDescription>();
                foreach (MCEquStepDescription st in this.mcEquStepDescrList) cp.mcEquStepDescrList.Add(st.getCopy());
            }
            else cp.mcEquStepDescrList = null;
            cp.mcEquPurpose = this.mcEquPurpose;
            cp.fL = this.fL == null ? null : this.fL.getCopy();
            cp.fR = this.fR == null ? null : this.fR.getCopy();
            cp.xn = this.xn;
            cp.mcAbFct = this.mcAbFct == null ? null : this.mcAbFct.getCopy();
            cp.mcEquProductOrFraction = this.mcEquProductOrFraction == null ? null : this.mcEquProductOrFraction.getCopy();
            cp.initial_mcEqu = this.initial_mcEqu ;
            if (this.mcSolutions != null)
            {
                cp.mcSolutions = new List<MCEquSolution>();
                foreach (MCEquSolution s in this.mcSolutions) cp.mcSolutions.Add(s.getCopy());
            }
            else cp.mcSolutions = null;
            if (this.mcEquMainConditions != null)
            {
                cp.mcEquMainConditions = new List<MCEquCondition>();
                foreach (MCEquCondition cond in this.mcEquMainConditions) cp.mcEquMainConditions.Add(cond.getCopy());
            }
            else cp.mcEquMainConditions = null;

            cp.sideValueVarName = sideValueVarName;
            cp.solveWithSideValues = solveWithSideValues;


            // Throws if createdSideValueScalarList is null, because the List constructor rejects a
            // null source.
            cp.createdSideValueScalarList = new List<MCScalar>(this.createdSideValueScalarList);

            cp.substitutionList = new List<MCEquSubstitutionInfo>(this.substitutionList);

            cp.rc = this.rc;
            cp.additionalRcString = this.additionalRcString;

            if (commentsList != null)
            {
                cp.commentsList = new List<MCEquComment>();
                foreach (MCEquComment equComment in this.commentsList) cp.commentsList.Add(equComment.getCopy());
            }
            else cp.commentsList = null;

        }

        public string getXnName()
        {
            return xn == null ? string.Empty: xn.name;
        }

        /// <summary>
        /// Counts NO_SOLUTION, ANY_SOLUTION and TRIVIAL_SOLUTIONS_FOUND as success as well. Only
        /// NO_ERROR and these three return true.
        /// </summary>
        public bool hasNoError_rc()
        {
            return (rc == MCEquError.NO_ERROR || rc == MCEquError.NO_SOLUTION || rc == MCEquError.ANY_SOLUTION || rc == MCEquError.TRIVIAL_SOLUTIONS_FOUND);
        }

        /// <summary>
        /// Counts only solutions in the sub-equations of mcEquationList, not this equation's own
        /// mcSolutions. An empty or null list gives 0.
        /// </summary>
        public int getNrOfAllSolutions()
        {
            int nr = 0;
            if (mcEquationList?.Count > 0)
            {
                foreach (MCEquation mcEqu in mcEquationList) nr += mcEqu.mcSolutions.Count;
            }
            return nr;
        }

        public int getNrOfTrueSolutions()
        {
            int nr = 0;
            if (mcEquationList?.Count > 0)
            {
                // A sub-equation with a null mcSolutions throws here.
                foreach (MCEquation mcEqu in mcEquationList) nr += mcEqu.mcSolutions.Count(x => x.isTrueSolution(mcEqu));       
            }
            return nr;
        }


        /// <summary>
        /// Counts sub-equations that accept any value, leaving out those marked
        /// UNKNOWN_CORRECTNESS.
        /// </summary>
        public int getNrOfAnySolutions()
        {
            return mcEquationList?.Count(x=> x.rc == MCEquError.ANY_SOLUTION && !x.isNotCorrect()) ?? 0;
        }

        /// <summary>
        /// True as soon as one UNKNOWN_CORRECTNESS comment exists. A null commentsList throws.
        /// </summary>
        public bool isNotCorrect()
        {
            return commentsList.Find(x=>x.mcConsequence == MCEquComment.MCConsequence.UNKNOWN_CORRECTNESS) != null;
        }

        /// <summary>
        /// Checks the limit before adding, so at most 300 steps are stored and the 301st call
        /// throws. A null step still counts against the check but is not added.
        /// </summary>
        public void AddStep(MCEquStepDescription mcEquStepDescr)
        {
            if (mcEquStepDescrList?.Count >= Const_MaxDescriptionsStepsPerEquation)
            {
                throw new Exception("Die maximale Anzahl von [" + Const_MaxDescriptionsStepsPerEquation.ToString() + "] dokumentierten Schritten in einem Gleichungsverlauf wurde erreicht!\r\nDer Vorgang wurde abgebrochen!");
            }

            if (mcEquStepDescr != null)     mcEquStepDescrList.Add(mcEquStepDescr);
        }

        public void AddComment(MCEquComment mcEquComment)
        {
            if (mcEquComment == null) return;
            // PARTIALLY_CORRECT is kept once only, because later checks just test whether it is
            // present. All other kinds may repeat.
            if (mcEquComment.mcConsequence == MCEquComment.MCConsequence.PARTIALLY_CORRECT)     // add only once
            {
                if (commentsList.Find(x=>x.mcConsequence == mcEquComment.mcConsequence) == null) commentsList.Add(mcEquComment);
            }
            else commentsList.Add(mcEquComment);
        }

        public void AddSolution(MCEquSolution mcEquSolution)
        {
            if (mcSolutions != null)        mcSolutions.Add(mcEquSolution);
        }

        /// <summary>
        /// Skips conditions equal to an existing one, including the same inequality with its sides
        /// swapped and the operator mirrored.
        /// </summary>
        public void AddCondition(MCEquCondition mcEquCondition)
        {
            if (mcEquMainConditions != null && mcEquMainConditions.Find(x=>x.isEqual(mcEquCondition)) == null) mcEquMainConditions.Add(mcEquCondition);
        }

        /// <summary>
        /// With no steps yet, falls back to the starting left side.
        /// </summary>
        public MCEquLRInfo getLatestLeftInfo()
        {
            return mcEquStepDescrList.Count > 0 ? mcEquStepDescrList.Last().fL : fL;
        }

        public MCEquLRInfo getLatestRightInfo()
        {
            return mcEquStepDescrList.Count > 0 ? mcEquStepDescrList.Last().fR : fR;
        }

        public MCEquError getRcToShow()
        {
            return getRcToShow(rc);
        }

        /// <summary>
        /// Internal dependency codes 101 to 104 and UNDEF are shown as SOLUTION_NOT_FOUND. The
        /// range check relies on these enum values being consecutive.
        /// </summary>
        public static MCEquError getRcToShow(MCEquError st_rc)
        {
            if (st_rc == MCEquError.UNDEF || (st_rc >= MCEquError.IS_FCT_DEPENDENT && st_rc <= MCEquError.IS_NOT_FCT_DEPENDENT)) return MCEquError.SOLUTION_NOT_FOUND;
            return st_rc;
        }

        /// <summary>
        /// Clears this equation's own solutions. Conditions, comments and side-value scalars become
        /// the same list objects as mcEqu's, so additions here show up in the main equation too.
        /// </summary>
        public void prepareSecondaryEquationForFurtherCalculation(MCEquation mcEqu)
        {
            mcSolutions.Clear();
            initial_mcEqu = mcEqu;
            mcEquMainConditions = mcEqu.mcEquMainConditions;
            commentsList = mcEqu.commentsList;
            createdSideValueScalarList = mcEqu.createdSideValueScalarList;
        }

        /// <summary>
        /// sec_isInNumerator: true means the sub-equation was a numerator and its roots are added.
        /// False means a denominator and its roots are removed. Null means no solution transfer.
        /// </summary>
        public void mergeSecondaryEquationToMainEquation(MCEquation sec_mcEqu, bool? sec_isInNumerator)
        {
            mcEquStepDescrList = sec_mcEqu.mcEquStepDescrList;

            MCOptions mcOpt = MCOptions.getMainOptionElement();

            if (!sec_mcEqu.isNotCorrect())
            {
                if (sec_isInNumerator == true) // zero search: common solutions or solutions with additional condition(s)
                {
                    List<MCEquSolution> remainingSolList = new List<MCEquSolution>();
                    foreach (MCEquSolution mcEquSol in sec_mcEqu.mcSolutions)    // searching for new found solutions and add it as real solutions 
                    {
                        // deltaPrecision returning false is treated as equal within precision. So
                        // a root is new only when no existing solution matches it. Example:
                        // existing {2} plus numerator roots {2, 5} adds only 5.
                        if (mcSolutions.Find(x => !MCVarious.deltaPrecision(x.xn, mcEquSol.xn, mcOpt.equationMinPrecisionForReducing)) == null)     // new unique solution
                        {
                            remainingSolList.Add(mcEquSol);
                        }
                    }
                    foreach (MCEquSolution mcEquSol in remainingSolList) AddSolution(mcEquSol.getCopy());
                }
                else if (sec_isInNumerator == false)    // solutions of demoniator represent an irritating solutions only => therefore they have to be removed in the main equation once found too
                {
                    // Each denominator root removes at most one matching main solution; break
                    // stops after the first match. Example: main {1, 3} minus denominator root 3
                    // leaves {1}.
                    for (int i = 0; i < sec_mcEqu.mcSolutions.Count; i++)
                    {
                        MCEquSolution mcEquSol = sec_mcEqu.mcSolutions[i];
                        for (int j = 0; j < mcSolutions.Count; j++)
                        {
                            if (!MCVarious.deltaPrecision(mcSolutions[j].xn, mcEquSol.xn, mcOpt.equationMinPrecisionForReducing))  // if same solution occurs => delete it
                            {
                                mcSolutions.RemoveAt(j);         // remove also from main equation
                                j--;
                                break;
                            }
                        }
                    }
                }
            }
            else if (sec_isInNumerator != null)        // otherwise deleting comment UNKNOWN_CORRECTNESS in sec_mcEqu, because it could come only from an irritating solution not present in main equation
            {
                // Drops the uncertainty mark so it does not pass into the main equation through
                // the comment list handed over below.
                sec_mcEqu.commentsList.RemoveAll(x=>x.mcConsequence == MCEquComment.MCConsequence.UNKNOWN_CORRECTNESS);
            }

            // A successful sub-equation result replaces any main rc other than NO_ERROR. A failing
            // one leaves rc unchanged.
            if (rc != MCEquError.NO_ERROR && sec_mcEqu.hasNoError_rc())     rc = sec_mcEqu.rc;

            // Takes over the sub-equation's lists by reference. Any main-only entries are
            // replaced.
            mcEquMainConditions = sec_mcEqu.mcEquMainConditions;            // conditions are more important then to keep that can occur in main equation
            commentsList = sec_mcEqu.commentsList;                          // comments are more important then to keep that can occur in main equation
            createdSideValueScalarList = sec_mcEqu.createdSideValueScalarList;
        }
    }
}
