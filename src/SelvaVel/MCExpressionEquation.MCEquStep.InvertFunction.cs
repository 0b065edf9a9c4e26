using System;
namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        public partial class MCEquStep_InvertFunction : MCExpressionEquation.MCEquStep      //to solve 'op(fct(?), A) = B' for ?   e.g. 'A-sin(x)=B' to 'sin(x)=A-B' with sin(x) beeing the sub term 
        {
            // ---------------------------------------------------------------------------

            private MCEquation prepareExtraSideValueSolution(string leftStr, string rightStr)
            {
                // Builds an extra solution branch "leftStr = rightStr" as a copy of the current
                // equation and files it behind the equation it came from, so both are solved in
                // parallel; the copy is returned so callers can attach conditions to it.
                MCEquStepDescription stepDesc = new MCEquStepDescription(this);
                MCEquation equCp = mcEqu.getCopy();
                stepDesc.fL = new MCEquLRInfo(leftStr);
                stepDesc.fR = new MCEquLRInfo(rightStr);
                stepDesc.fL.fctStr = TPlb.checkPlausibility(stepDesc.fL.fctStr);
                stepDesc.fR.fctStr = TPlb.checkPlausibility(stepDesc.fR.fctStr);
                // Both sides are built as if the function sat on the left, so a right-side
                // function needs the swap to keep the original orientation.
                if (this.sideIdForFct == MCEquSideId.RIGHT) stepDesc.swapLR();
                equCp.AddStep(stepDesc);
                // A non-null parent means this equation is already a child; the branch is merged
                // into a fresh copy of the parent so the new entry carries the full history.
                if (mcEqu.initial_mcEqu != null)
                { //then we are a child already, we have to merge this equation into the parent, before we can parallelly substitute
                    MCEquation mcNewParExtraSideValueEqu = mcEqu.initial_mcEqu.getCopy(); //a child of its parent
                    mcNewParExtraSideValueEqu.mergeSecondaryEquationToMainEquation(equCp, null);    //the new parallel equ holds now the merge result of parent and extra side value [k] solution.
                    // The new entry goes directly after this list position, so repeated calls file
                    // their branches in the order they are made.
                    int childPosInList = mcEqu.initial_mcEqu.mcEquationList.IndexOf(mcEqu.initial_mcEqu);
                    mcEqu.initial_mcEqu.mcEquationList.Insert((childPosInList + 1), (mcNewParExtraSideValueEqu)); //add the new [child or parent] which is the merged result of parent/child and extraSideVal, as children to parent
                }
                else
                {   //the deal is to add the extra side value sol to mcEqu and all it's children since mcEqu is the substituted parent            
                    int childPosInList = mcEqu.mcEquationList.IndexOf(mcEqu);
                    mcEqu.mcEquationList.Insert((childPosInList + 1), (equCp)); //add the new parallel extra side value solution equ behind self, as child to parent 
                }
                return (equCp);
            }

            /// <summary>
            /// Isolates the argument of the outer function by applying its inverse to the opposite
            /// side, for example "sin(x) = B" becomes "x = asin(B)". It throws when no single
            /// inverse exists or none is registered. Extra branches for periodic or symmetric
            /// solutions may be added to the equation list.
            /// </summary>
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                MCEquStepDescription stepDesc = new MCEquStepDescription(this);
                if (termFct.fct.property == MCEquSymTab.MCEquFctProperty.NOT_TREATABLE)
                {
                    throw new System.Exception("Es ist nicht möglich die Funktion [" + termFct.fct.name + "] eindeutig zu invertieren, um so eine Lösung zu erhalten! - was aber für das Lösen der Gleichung notwendig ist.");
                }
                MCEquSymTab fctInverse = MCExpressionEquation.isEquationApplicationSymbol(termFct.fct.inverse);
                if (fctInverse == null)
                {
                    if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum || termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                    {
                        throw new System.Exception("Es wird von einer Summe oder einem Produkt die inverse Funktion benötigt, die es so nicht gibt. In diesem Fall muss die Summe oder das Produkt \"entpackt\" werden, damit eine weitere Verarbeitung möglich ist. Diese Option lässt sich in den \"Einstellungen\" aktivieren!");
                    }
                    throw new System.Exception("Interner Fehler: Zur Funktion [" + termFct.fct.name + "] konnte die inverse Funktion [" + termFct.fct.inverse + "] nicht gefunden werden!");
                }
                //-----------------------------------------------------------------------------------------------------------------
                infoStr = ("Anwenden der Inversfunktion [" + termFct.fct.inverse + "] von [" + termFct.fct.name + "]");
                // calcSide is the side without the unknown; the inverse is applied to it.
                string calcSide = this.sideIdForFct == MCEquSideId.LEFT ? fR.fctStr : fL.fctStr;
                if (termFct.negative) //we keep track of a negative term
                {
                    doOperation(out calcSide, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, calcSide);
                }
                // Keeps the opposite side before any inverse is wrapped around it; the log10 case
                // and the numeric branch check below need this raw value.
                string negativeResCp = calcSide;
                MCOptions mainOptElem = MCOptions.getMainOptionElement();
                string newSide = string.Empty;
                string outerSide = (this.sideIdForFct == MCEquSideId.LEFT ? fL.fctStr : fR.fctStr);
                string xa = string.Empty; //in case of prp we get the parameter a of prp(b,a)
                MCInEquality inEqu; string str;
                if (termFct.fct.isPowerFunction())
                {
                    bool isParam1XOdependent = false;
                    bool isParam2XOdependent = false;
                    if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                    {
                        string firstPowParam, secondPowParam;
                        getFirstAndSecondFctArg(termFct.fct, termFct.arg, out firstPowParam, out secondPowParam);
                        // isReallyIndependentOf returns true when the parameter does not contain
                        // xn, so a false value means that parameter holds the unknown.
                        isParam1XOdependent = T.isReallyIndependentOf(firstPowParam, xn);
                        isParam2XOdependent = T.isReallyIndependentOf(secondPowParam, xn);
                        // Both parameters contain xn, for example pow(x, x); this cannot be
                        // inverted in closed form.
                        if (!isParam1XOdependent && !isParam2XOdependent)
                        {
                            throw new System.Exception("Im Argument der pow(,)-Funktion sind beide Parameter von [" + xn + "] abhängig. Das Auflösen der pow(,)-Funktion nach [" + xn + "] kann nicht durchgeführt werden!");
                        }
                        else if (!isParam2XOdependent) //y = pow(a*x, b) -> to log( y ) / log( a* x ) = b
                        {
                            infoStr = ("Anwenden der Inversfunktion [log] von [" + termFct.fct.name + "]");
                            newSide = secondPowParam;
                            string divLog = ("log(" + calcSide + ")");
                            string logParam1 = ("log(" + firstPowParam + ")");
                            doOperation(out calcSide, MCExprSymbolicOp.MCOP_DIV, divLog, logParam1);
                        }
                    }
                    if (!isParam1XOdependent)
                    {
                        // Any leading minus is removed from outerSide before the exponent is read.
                        MCExpression.isNegative(outerSide, out outerSide); //outer side should not be negative, to avoid imaginary numbers.
                        //we now check also if there is possibly a 1/sqrt(..) result, because it is not possible to solve that one for, make a new work-around then.
                        string divExpo;
                        // Splits outerSide into base and exponent, and the exponent is inverted.
                        // For example, with an exponent of 2 the right side is raised to 1/2.
                        T.isSinglePowerFunction(outerSide, out newSide, out divExpo, true);
                        string invDivExpo;
                        doOperation(out invDivExpo, MCExprSymbolicOp.MCOP_DIV, "1", divExpo);
                        calcSide = getPowerFunctionString(calcSide, invDivExpo, 0.0001);
                        double drr;
                        // An inverse exponent of +-0.5 is an even root, so -y^(1/2) is a second
                        // solution and gets its own branch.
                        if (isSingleNumber(invDivExpo, out drr) && Math.Abs(drr) == 0.5)
                        {//we found [1/sqrt(..)] = [..]^{-.5} ]  as the only possibility for an overall 2nd root, since we closed here
                            doOperation(out str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, calcSide);
                            prepareExtraSideValueSolution(newSide, str);
                        }
                    }
                }
                else if (termFct.fct.id == MCSymTab.MCExprId.MCFct1)
                {
                    string fctParam1;
                    getFirstFctArg(termFct.fct, termFct.arg, out fctParam1);
                    newSide = fctParam1;
                    calcSide = (termFct.fct.inverse + "(" + calcSide + ")");
                    // log10 is inverted to a base-10 power of the raw value, replacing the generic
                    // "inverse(...)" string built above.
                    if (termFct.fct.isLog10Function()) { calcSide = ("pow(10," + negativeResCp + ")"); }
                    if (fctInverse.property == MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES && mcEqu.solveWithSideValues)
                    {//the time is running to determine, if we could come up with side values here for acos or asin
                        // xa is a fresh integer parameter k that numbers the periodic solution
                        // branches.
                        xa = T.getNextFreeSideValueName(mcEqu);
                        if (fctInverse.mcTrigFunction == MCSymTab.MCTrigFct.MCASin)//at this point this means asin() got inverted to sin()
                        {
                            string pw; string pw2;
                            // For asin inverted to sin: x = k*pi + (-1)^k*asin(B). This covers
                            // both sine branches in one formula.
                            doOperation(out pw2, MCExprSymbolicOp.MCOP_MUL, getPowerFunctionString("-1", xa, 0.0001), calcSide);
                            doOperation(out pw, MCExprSymbolicOp.MCOP_MUL, xa, "pi");
                            doOperation(out calcSide, MCExprSymbolicOp.MCOP_PLUS, pw, pw2);
                        }
                        else if (fctInverse.mcTrigFunction == MCSymTab.MCTrigFct.MCACos) //at this point this means acos() got inverted to cos()
                        {
                            // For acos inverted to cos: x = 2*k*pi +- acos(B). The plus form
                            // becomes an extra branch, and the main equation keeps the minus form.
                            string pw; doOperation(out pw, MCExprSymbolicOp.MCOP_MUL, xa, "2*pi");
                            doOperation(out str, MCExprSymbolicOp.MCOP_PLUS, pw, calcSide);
                            prepareExtraSideValueSolution(newSide, str);
                            doOperation(out calcSide, MCExprSymbolicOp.MCOP_MINUS, pw, calcSide);
                        }
                        else if (fctInverse.mcTrigFunction == MCSymTab.MCTrigFct.MCATan)//at this point this means substitute atan() got inverted to tan()
                        {
                            // tan has period pi, so x = k*pi + atan(B) covers all solutions with a
                            // single branch.
                            string ls; doOperation(out ls, MCExprSymbolicOp.MCOP_MUL, xa, "pi");
                            doOperation(out calcSide, MCExprSymbolicOp.MCOP_PLUS, ls, calcSide);
                        }
                        else if (fctInverse.mcTrigFunction == MCSymTab.MCTrigFct.MCACot)//at this point this means substitute acot() got inverted to cot()
                        {
                            string ls; doOperation(out ls, MCExprSymbolicOp.MCOP_MUL, xa, "pi");
                            doOperation(out calcSide, MCExprSymbolicOp.MCOP_PLUS, ls, calcSide);
                        }
                        else
                        {
                            throw new System.Exception("Inversfunktion [" + fctInverse.name + "] von [" + termFct.fct.name + "] fehlerhaft konfiguriert! Es wurden Nebenwerte konfiguriert, aber nicht behandelt!");
                        }
                    }
                    // This function is itself one of the periodic ones. The code looks for the
                    // integer k that links the computed value to the principal one, so the user
                    // can be warned that a non-principal branch was used.
                    if (termFct.fct.property == MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES)
                    {//we file to resolve it to  e.g. acos(p) = acos(..) + k*2*pi, or we file asin(p) = asin(..) + k*2*pi
                        MCExpressionEval mcEA = new MCExpressionEval(T);
                        MCSymTab sT = mcEA.eval(negativeResCp); //need to know the result of outerSide
                        if (!sT.isScalar()) { throw new System.Exception("Die Berechnung der [" + termFct.fct.name + "()] gegenüberliegenden Seite [" + limitedOnEPSL(negativeResCp, 64) + "] ergab keinen Skalar!"); }
                        MCScalar fxpt;
                        // fxpt = f(f^-1(y)) is the value that the principal branch gives back. The
                        // difference y - fxpt, measured in multiples of pi, shows which branch y
                        // lies on.
                        if (sT.isComplexScalar()) { fxpt = new MCScalar(string.Empty, termFct.fct.funcC1_ptr.Invoke(fctInverse.funcC1_ptr(sT.mcScalar.z_value)), MCScalar.MCScalarType.INTERMEDIATE); }   //we calculate f(fi(z)) here to know where we are after the coordinate transformation
                        else if (sT.isRealScalar()) { fxpt = new MCScalar(string.Empty, termFct.fct.func1_ptr.Invoke(fctInverse.func1_ptr(sT.mcScalar.d_value)), MCScalar.MCScalarType.INTERMEDIATE); }     //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                        else { throw new System.Exception("Bei der Berechnung des Nebenwerts von [" + termFct.fct.name + "()] mit der gegenüberliegenden Seite [" + limitedOnEPSL(negativeResCp, 64) + "] berechnete sich der Skalar weder zu einem reellen noch zu einem komplexen Skalar!"); }
                        MCScalar k = null; bool kfound = false;
                        if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCASin)
                        {
                            // asin case: when (y - fxpt)/pi rounds to an even integer, the branch
                            // is fxpt + 2m*pi. Otherwise the mirrored form y = (2m+1)*pi - fxpt is
                            // tried, which needs (y + fxpt)/pi to be odd.
                            k = new MCScalar((MCScalar.Re(sT.mcScalar) - MCScalar.Re(fxpt)) / Math.PI);
                            if (MCScalar.isGanzZahl(k.alterGanzzahlWithTolerance(Const_SideValuesGanzzahl_k_Tolerance).d_value / 2.0))
                            { kfound = true; }
                            else
                            {
                                k = new MCScalar((MCScalar.Re(sT.mcScalar) + MCScalar.Re(fxpt)) / Math.PI);
                                if (MCScalar.isGanzZahl((k.alterGanzzahlWithTolerance(Const_SideValuesGanzzahl_k_Tolerance).d_value + 1.0) / 2.0))
                                { kfound = true; }
                            }
                        }
                        else if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCACos)
                        {
                            k = new MCScalar((MCScalar.Re(sT.mcScalar) - MCScalar.Re(fxpt)) / Math.PI);
                            if (MCScalar.isGanzZahl(k.alterGanzzahlWithTolerance(Const_SideValuesGanzzahl_k_Tolerance).d_value / 2.0))
                            { kfound = true; }
                            else
                            {
                                // For acos the mirrored branch is 2m*pi - fxpt. The "-1" shifts k
                                // so that the same "(k + 1)/2 is whole" test is used as in the
                                // sine case.
                                k = new MCScalar((MCScalar.Re(sT.mcScalar) + MCScalar.Re(fxpt)) / Math.PI - 1);
                                if (MCScalar.isGanzZahl((k.alterGanzzahlWithTolerance(Const_SideValuesGanzzahl_k_Tolerance).d_value + 1.0) / 2.0))
                                { kfound = true; }
                            }
                        }
                        else if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCATan || termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCACot)
                        {
                            k = new MCScalar((MCScalar.Re(sT.mcScalar) - MCScalar.Re(fxpt)) / Math.PI);
                            // tan and cot repeat every pi, so any integer k is valid here.
                            if (MCScalar.isGanzZahl(k.alterGanzzahlWithTolerance(Const_SideValuesGanzzahl_k_Tolerance).d_value))
                            { kfound = true; }
                        }
                        // A branch with k = 0 is the principal value and needs no note. When no
                        // valid k exists, the correctness is marked unknown.
                        if (kfound && MCScalar.abs(k) != 0)
                        {
                            mcEqu.AddComment(new MCEquation.MCEquComment("Zur Lösung der Gleichung musste bei der Funktion [" + termFct.fct.name + "()] der [" + k.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]-te Nebenwert angewendet werden!",
                            MCEquation.MCEquComment.MCConsequence.FL_FR_RESULT_PROBABLY_DIFFER));
                        }
                        else if (!kfound)
                        {
                            mcEqu.AddComment(new MCEquation.MCEquComment("Bei der Berechnung des k-ten Nebenwerts der Funktion [" + termFct.fct.name + "()] ist eine Unstimmigkeit aufgetreten. Es konnte kein gültiger Wert für k bestimmt werden!",
                             MCEquation.MCEquComment.MCConsequence.UNKNOWN_CORRECTNESS));
                        }
                    }
                    else if (termFct.fct.property != MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES && fctInverse.property != MCEquSymTab.MCEquFctProperty.HAS_SIDEVALUES)
                    {  //we can use the normal inversFctName to invert this, if function is even
                        MCPlbSymTab plausRec = MCExpressionPlausibility.isPlausibilityApplicationSymbol(termFct.fct.name);
                        if (plausRec?.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN)
                        {
                            doOperation(out str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, calcSide);
                            prepareExtraSideValueSolution(newSide, str);
                        }
                    }
                }
                else if (termFct.fct.id == MCSymTab.MCExprId.MCFct2)
                {
                    string fctParam1; string fctParam2;
                    getFirstAndSecondFctArg(termFct.fct, termFct.arg, out fctParam1, out fctParam2);
                    newSide = fctParam1;
                    if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                    {
                        calcSide = termFct.fct.inverse + "(" + calcSide + "," + fctParam2 + ")";//this is okay
                    }
                    else if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                    {
                        calcSide = termFct.fct.inverse + "(" + calcSide + "," + fctParam2 + ")"; //this is okay, calcSide is done
                    }
                    else if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCATan2)
                    {
                        // atan2(a, b) is solved through tan(newSide) = B with newSide = a/b. The
                        // quadrant must then come from the signs of a and b.
                        doOperation(out newSide, MCExprSymbolicOp.MCOP_DIV, fctParam1, fctParam2);//this our new function for the next solver iteration step || we want to solve for newSide now
                                                                                                  //we need evaluator for   tan(newSide) to check the 2nd parameter value - depending on the real result
                        MCExpressionEval mcEA = new MCExpressionEval(T);
                        bool isParam2XOdependent = T.isReallyIndependentOf(fctParam2, xn);
                        bool isParam1XOdependent = T.isReallyIndependentOf(fctParam1, xn);
                        // Both parameters contain xn, so the a/b substitution cannot separate out
                        // the unknown.
                        if (!isParam2XOdependent && !isParam1XOdependent)
                        {
                            throw new System.Exception("Im Argument der atan2(,)-Funktion sind beide Parameter von [" + xn + "] abhängig. Das Auflösen der atan2(,)-Funktion nach [" + xn + "] kann nicht durchgeführt werden!");
                        }
                        // Only the parameter that does not contain xn is evaluated; its sign picks
                        // the quadrant used in the check below.
                        MCSymTab optNr2 = null; if (isParam2XOdependent)
                        {
                            optNr2 = mcEA.eval(fctParam2);  //evaluates to a known value or not non MCSymTab =null
                            if (!optNr2.isRealScalar()) { throw new System.Exception("Die Berechnung des zweiten Parameters A=[" + limitedOnEPSL(fctParam2, 64) + "] der [" + termFct.fct.name + "()]-Funktion ergab keinen reellen Skalar!"); }
                        }
                        MCSymTab optNr1 = null; if (isParam1XOdependent)
                        {
                            optNr1 = mcEA.eval(fctParam1);  //evaluates to a known value or not non MCSymTab =null
                            if (!optNr1.isRealScalar()) { throw new System.Exception("Die Berechnung des ersten Parameters B=[" + limitedOnEPSL(fctParam1, 64) + "] der [" + termFct.fct.name + "()]-Funktion ergab keinen reellen Skalar!"); }
                        }
                        MCScalar fxpt1st = null;
                        MCSymTab sT = mcEA.eval(negativeResCp); //need to know the result of outerSide
                        if (!sT.isScalar()) { throw new System.Exception("Die Berechnung der [" + termFct.fct.name + "()] gegenüberliegenden Seite [" + limitedOnEPSL(negativeResCp, 64) + "] ergab keinen Skalar!"); }
                        // atan2 has only a real form, so a complex value on the opposite side
                        // cannot be placed in a quadrant.
                        if (sT.isComplexScalar())
                            throw new System.Exception("Bei der Berechnung des Nebenwerts von [" + termFct.fct.name + "()] berechnete sich die gegenüberliegende Seite [" + limitedOnEPSL(negativeResCp, 64) + "] zu einem komplexen Skalar! Die [" + termFct.fct.name + "()]-Funktion kann aber nicht komplex ausgewertet werden. Es sollte hier daher die normale tan()-Funktion verwendet werden!");
                        if (sT.isRealScalar())
                        {
                            if (isParam2XOdependent)
                            {   //we calculate f(fi(y)) here to know where we are after the coordinate transformation, we should keep the signess of X1 and X2, though
                                // Rebuilds the atan2 arguments from tan^-1(y) while keeping the
                                // known sign. For example, a negative b gives atan2(-t, -1), which
                                // lands in the left half-plane.
                                if (optNr2.mcScalar.d_value > 0)   //X2 > 0 should be the x or positive result here
                                {
                                    fxpt1st = new MCScalar(string.Empty, termFct.fct.func2_ptr.Invoke(fctInverse.func1_ptr(sT.mcScalar.d_value), 1), MCScalar.MCScalarType.INTERMEDIATE);   //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                                }
                                else if (optNr2.mcScalar.d_value < 0)
                                {
                                    fxpt1st = new MCScalar(string.Empty, termFct.fct.func2_ptr.Invoke(-fctInverse.func1_ptr(sT.mcScalar.d_value), -1), MCScalar.MCScalarType.INTERMEDIATE);   //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                                }
                                else
                                {
                                    fxpt1st = new MCScalar(string.Empty, termFct.fct.func2_ptr.Invoke(fctInverse.func1_ptr(sT.mcScalar.d_value), 0), MCScalar.MCScalarType.INTERMEDIATE);   //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                                }
                            }
                            else if (isParam1XOdependent)
                            {
                                if (optNr1.mcScalar.d_value > 0)   //X1 > 0 should be the x or positive result here
                                {
                                    // Here a is the known parameter, so b = 1/t is rebuilt with
                                    // the sign of a.
                                    fxpt1st = new MCScalar(string.Empty, termFct.fct.func2_ptr.Invoke(1, 1 / fctInverse.func1_ptr(sT.mcScalar.d_value)), MCScalar.MCScalarType.INTERMEDIATE);   //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                                }
                                else if (optNr1.mcScalar.d_value < 0)
                                {
                                    fxpt1st = new MCScalar(string.Empty, termFct.fct.func2_ptr.Invoke(-1, -1/fctInverse.func1_ptr(sT.mcScalar.d_value)), MCScalar.MCScalarType.INTERMEDIATE);   //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                                }
                                else
                                {
                                    fxpt1st = new MCScalar(string.Empty, termFct.fct.func2_ptr.Invoke(0, 1 / fctInverse.func1_ptr(sT.mcScalar.d_value)), MCScalar.MCScalarType.INTERMEDIATE);   //we calculate f(fi(y)) here to know where we are after the coordinate transformation
                                }
                            }
                        }
                        else { throw new System.Exception("Bei der Berechnung des Nebenwerts von [" + termFct.fct.name + "()] mit der gegenüberliegenden Seite [" + limitedOnEPSL(negativeResCp, 64) + "] berechnete sich der Skalar weder zu einem reellen noch zu einem komplexen Skalar!"); }
                        if (fxpt1st == null)
                        { throw new System.Exception("Interner Datenfehler bei der atan2(,)-Analyse! scalar=null!\r\narg=[" + limitedOnEPSL(termFct.arg, 64) + "]"); }
                        //for the solution, no matter which, we need to calculate k ourselfs to check if a valid solution is available
                        MCScalar k; bool kfound = false;
                        // atan2 repeats every 2*pi, so (y - fxpt)/(2*pi) must come out as an
                        // integer.
                        k = new MCScalar((MCScalar.Re(sT.mcScalar) - MCScalar.Re(fxpt1st)) / (2*Math.PI));
                        if (MCScalar.isGanzZahl(k.alterGanzzahlWithTolerance(Const_SideValuesGanzzahl_k_Tolerance).d_value))
                        { kfound = true; }

                        if (kfound && MCScalar.abs(k) != 0)
                        {
                            mcEqu.AddComment(new MCEquation.MCEquComment("Zur Lösung der Gleichung musste bei der Funktion [" + termFct.fct.name + "()] der [" + k.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]-te Nebenwert der atan2()-Funktion angewendet werden!",
                             MCEquation.MCEquComment.MCConsequence.FL_FR_RESULT_PROBABLY_DIFFER));
                        }
                        else if (!kfound)
                        {
                            mcEqu.AddComment(new MCEquation.MCEquComment("Bei der Berechnung des k-ten Nebenwerts der Funktion [" + termFct.fct.name + "()] ist eine Unstimmigkeit aufgetreten. Es konnte kein gültiger Wert für k bestimmt werden!",
                             MCEquation.MCEquComment.MCConsequence.UNKNOWN_CORRECTNESS));
                        }
                        //using the inverse function on the regular fct.
                        calcSide = (termFct.fct.inverse + "(" + calcSide + ")");
                        // One branch is created for each of the three sign quadrants. Each branch
                        // has the same right side, and its conditions on a and b pick the region
                        // where that branch is valid.
                        MCEquation fZeroEqu = prepareExtraSideValueSolution(newSide, calcSide);
                        inEqu = new MCInEquality(fctParam2, "0", MCInEquality.MCInEquOperand.SMALLER);
                        fZeroEqu.AddCondition(new MCEquCondition(inEqu));
                        inEqu = new MCInEquality(fctParam1, "0", MCInEquality.MCInEquOperand.SMALLER);
                        fZeroEqu.AddCondition(new MCEquCondition(inEqu));                        //for the 2nd save condition
                        MCEquation fPiHalfEqu = prepareExtraSideValueSolution(newSide, calcSide);
                        inEqu = new MCInEquality(fctParam2, "0", MCInEquality.MCInEquOperand.SMALLER);
                        fPiHalfEqu.AddCondition(new MCEquCondition(inEqu));
                        inEqu = new MCInEquality(fctParam1, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL);
                        fPiHalfEqu.AddCondition(new MCEquCondition(inEqu));                          //for the 3rd save condition
                        MCEquation f2PiPiHalfEqu = prepareExtraSideValueSolution(newSide, calcSide);
                        inEqu = new MCInEquality(fctParam2, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL);
                        f2PiPiHalfEqu.AddCondition(new MCEquCondition(inEqu));
                        inEqu = new MCInEquality(fctParam1, "0", MCInEquality.MCInEquOperand.SMALLER);
                        f2PiPiHalfEqu.AddCondition(new MCEquCondition(inEqu));
                        // The main equation keeps the quadrant where both a and b are greater than
                        // or equal to 0.
                        inEqu = new MCInEquality(fctParam2, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL);//for the overall main equation
                        mcEqu.AddCondition(new MCEquCondition(inEqu));
                        inEqu = new MCInEquality(fctParam1, "0", MCInEquality.MCInEquOperand.GREATER_OR_EQUAL);//for the overall main equation
                        mcEqu.AddCondition(new MCEquCondition(inEqu));
                    }
                }
                else if (termFct.fct.id == MCSymTab.MCExprId.MCFct3)
                {
                    string fctParam1; string fctParam2; string fctParam3;
                    getFirstToThirdFctArg(termFct.fct, termFct.arg, out fctParam1, out fctParam2, out fctParam3);
                    newSide = fctParam1;
                    if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2)
                    {   //can use default way here, but we have to use Diff2 Def. on inverse
                        calcSide = termFct.fct.inverse + "(" + calcSide + "," + fctParam3 + ")";
                        calcSide = termFct.fct.inverse + "(" + calcSide + "," + fctParam2 + ")";
                    }
                    if (termFct.fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                    {   //We have to use DiffN(,,) on inverse, but we have to re-arrange the arguments order, to 1st arg, 3rd arg, deriv
                        MCExpressionEval mcEA = new MCExpressionEval(T);
                        MCSymTab sT = mcEA.eval(fctParam3);
                        // The order of differentiation must be a whole number of at least 0. It is
                        // used as a loop count, so each derivative is undone by one application of
                        // the inverse.
                        if (!sT.isRealScalar() || !MCScalar.isGanzZahl(sT.mcScalar.d_value) || sT.mcScalar.d_value < 0) { throw new Exception("3. Parameter [" + fctParam3 + "] der DiffN(,,)-Funktion ist keine ganze Zahl größer oder gleich 0!"); }
                        int deriv = (int)sT.mcScalar.d_value;
                        // A deriv value of 0 applies the inverse zero times, so calcSide is left
                        // unchanged.
                        for (int i = 0; i < deriv; i++) { calcSide = termFct.fct.inverse + "(" + calcSide + "," + fctParam2 + ")"; }//for DiffN(,,) we make it deriv times
                    }
                }
                else { throw new System.Exception("Unerwarteter Parameter-Fall in der Anwendung der Inversfunktion von [" + termFct.fct.name + "] in [" + limitedOnEPSL(outerSide, 64) + "]"); }
                //---------------------- assemble our answer	
                stepDesc.fL = new MCEquLRInfo(newSide);
                stepDesc.fR = new MCEquLRInfo(calcSide);
                stepDesc.fL.fctStr = TPlb.checkPlausibility(stepDesc.fL.fctStr);
                stepDesc.fR.fctStr = TPlb.checkPlausibility(stepDesc.fR.fctStr);
                if (this.sideIdForFct == MCEquSideId.RIGHT) stepDesc.swapLR();
                return (stepDesc);
            }

            public override MCEquStepType getEquationStepType() { return (MCEquStepType.INVERSE_FCT); }
        }
    }
}
