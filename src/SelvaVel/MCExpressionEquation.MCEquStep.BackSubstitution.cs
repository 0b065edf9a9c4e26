/* Considers the following step of the PreEquation-Conversion to our final form
-> find all fct-calls, that use substitutions
 -> sin() cos() tan() cot() 
-> insert solutions into the position where it belongs
-> add all steps, that are consequently needed to get out of the trig to substitution and back
-> fill in the preceeding and succeeding steps into the equation

  Example Equation Part:    1.6837837... = q+2*cos(270)*sin(194*t*pi-0.89153*pi)-b
 -> we find cos() and sin() calls which we process as [part] solution to an equation with substitutions
 -> we have to get the solutions for both functions from the function-equation map
 -> the solution for q+2*cos(270)*sin(194*t*pi-0.89153*pi)-b looks like this = 1 - t ..., 0.0374... - t, q - 1.0374..., 0.5149876.. - t, q - 0.0374..., q - 0.5149...
 -> we add these solutions as a new equation as a child (as a variant) to THIS equation - looks something like this:  1.6837837 = 1 - t, 0.0374... - t, q - 1.0374..., 0.5149876.. - t, q - 0.0374..., q - 0.5149...
 -> we have than to find out besides the intermediate steps, if there is a subsequent substitution or not to make
 
 to evaluate if variant is true or false, it would be necessary to find all solutions of: q+2*cos(270)*sin(194*t*pi-0.89153*pi)-1.8737887838-b = 1 - t  // so at this point it is way better to throw out the wrong branches, leaving two options left to find
 */

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        public partial class MCEquStep_BackSubstitution : MCExpressionEquation.MCEquStep
        {
            MCExpressionPlausibility TPlb;
            MCEquation mcEqu; //where the evaluation steps are added to
            MCEquSideId sideIdForFct; //we account for plus or minus operator
            MCEquation mcEquSubstituted;  //the result of the last MCEquStep_Algebraic operation
            MCEquation.MCEquError rcOfSolvedEqu;
            MCEquSubstitutionInfo mcEquSubstInfo;  //the info we have about trig function substitution history
            /// <summary>
            /// Each level is one "x = solution" step to undo, applied in order from the innermost
            /// substitution outward.
            /// </summary>
            int nrOfLevel;    //how many times we have to go back by x = substitutionFktSolution / x = substitutionFctSolution / ... / x=...
        }
    }
}
