/*
 * Defines equation-transformation steps nested in MCExpressionEquation: a base step that holds the
 * equation, the variable name and a display string, plus steps that move everything to one side
 * and that multiply through. A caller passes the left and right sides as MCEquLRInfo to doStep and
 * gets back an MCEquStepDescription carrying the new sides. The base doStep applies
 * doStepOnOneSide to each side, while the one-side step overrides doStep and rejects the per-side
 * call. getCopy and typed copyTo overloads duplicate a step. Copies share the equation and
 * plausibility references but get their own multiplication operand and fraction step.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        /// <summary>
        /// Base step whose type is BASE_CLASS_TYPE. Subclasses override getEquationStepType,
        /// getCopy and either doStep or doStepOnOneSide.
        /// </summary>
        public class MCEquStep
        {
            /*Available for general use when extended!*/
            protected MCExpressionEquation T;
            protected string xn;
            /// <summary>The string for information about the actual step...not actually part of the calculation algorithm.</summary>
            public string infoStr;
            /// <summary>
            /// Length cap handed to limitedOnEPSL whenever an expression is embedded in infoStr, so
            /// long terms do not bloat the step description.
            /// </summary>
            public const int Const_MaxStringLengthInInfoStr = 96;

            /// <summary>
            /// infoStr starts empty, so getSpecificDataInfoString returns an empty string until a
            /// subclass fills it.
            /// </summary>
            protected MCEquStep() { T = null; xn = string.Empty; infoStr = string.Empty; }
            protected MCEquStep(MCExpressionEquation mcTEE, string xnStr) { T = mcTEE; xn = xnStr; infoStr = string.Empty; }

            /// <summary>
            /// Creates a plain MCEquStep. Subclasses must override this, or copies lose their
            /// concrete type and extra fields.
            /// </summary>
            public virtual MCEquStep getCopy()
            {
                MCEquStep cp = new MCEquStep();
                copyTo(cp);
                return cp;
            }
            /// <summary>
            /// Shallow copy: T is the same equation object afterwards, and the strings are
            /// immutable.
            /// </summary>
            public void copyTo(MCEquStep cp)
            {
                cp.T = T; cp.xn = xn; cp.infoStr = infoStr;
            }

            public string getEquationStepName()
            {
                // Maps the virtual step type to a German display label. An unmapped enum value
                // falls through to the error label instead of throwing.
                switch (getEquationStepType())
                {
                    case MCEquStepType.UNDEFINED:
                        return "Undefined";
                    case MCEquStepType.BASE_CLASS_TYPE:
                        return "Base - no Step attached";
                    case MCEquStepType.ALL_ON_LEFT_SIDE:
                        return "Alles auf die linke Seite";
                    case MCEquStepType.MULTIPLICATION:
                        return "Multiplikation";
                    case MCEquStepType.SIMPLIFY:
                        return "Ausmultiplizieren";
                    case MCEquStepType.PLAUSIBILITY:
                        return "Zusammenfassen und Vereinfachen";
                    case MCEquStepType.MAKE_POLYNOM:
                        return "Polynombildung";
                    case MCEquStepType.SOLVE_POLYNOM:
                        return "Linearfaktorzerlegung";
                    case MCEquStepType.SORT_FOR_FUNCTIONS:
                        return "Sortieren nach funktionalem Ausdruck";
                    case MCEquStepType.INVERSE_FCT:
                        return "Inversfunktion";
                    case MCEquStepType.MERGE_LOG_FUNCTIONS:
                        return "Zusammenfassen von Log()-Funktionen";
                    case MCEquStepType.SUBSTITUTE_FUNCTIONS:
                        return "Substitution von Funktionen";
                    case MCEquStepType.BACK_SUBSTITUTION:
                        return "Rücksubstitution";
                    case MCEquStepType.EXCHANGE_SEC_COSEC_FCTS:
                        return "Sec()-Cosec()-Umformungen";
                    case MCEquStepType.MERGE_TRIG_FUNCTIONS:
                        return "Umformen von Trig()-Funktionen";
                    case MCEquStepType.PREPARE_SQUAREROOTED_POLYNOM:
                        return "Polynom-Vorbereitung";
                    case MCEquStepType.SQUARE_SIDES:
                        return "Quadrieren beider Seiten";
                    case MCEquStepType.TRIVIAL_SOLUTIONS:
                        return "Suche nach trivialen Lösungen";
                    case MCEquStepType.INFORMATION_STEP:
                        // This label is not fixed; it is read from the step itself. The cast
                        // throws InvalidCastException if a step reports INFORMATION_STEP without
                        // being an MCEquStep_ForInformation.
                        return ((MCEquStep_ForInformation)this).equationStepStr;
                    case MCEquStepType.FORM_ONE_FRACTION:
                        return "Auf einen Hauptnenner bringen";
                    default:
                        return "Fehler - Unbekannter Vorgang!";
                }
            }

            public virtual MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
            {
                // The base step changes nothing, so the default doStep returns a description whose
                // fL and fR are both null.
                return null;
            }
            public virtual MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                // Left is processed before right. Each call receives its side id so an override
                // can behave differently per side.
                return new MCEquStepDescription(this) { fL = doStepOnOneSide(fL, MCEquSideId.LEFT), fR = doStepOnOneSide(fR, MCEquSideId.RIGHT) };
            }
            public string getSpecificDataInfoString()
            {
                return infoStr;
            }

            public virtual MCEquStepType getEquationStepType()
            {
                return MCEquStepType.BASE_CLASS_TYPE;
            }
        }

        /// <summary>
        /// Rewrites l = r as (active − passive) = 0. sideIdForFct chooses which side is the active
        /// one and therefore which side keeps the result.
        /// </summary>
        public class MCEquStep_AllOnLeftSide : MCEquStep
        {
            /*Available for use in this class*/
            private MCExpressionPlausibility TPlb;
            private MCEquSideId sideIdForFct;

            public MCEquStep_AllOnLeftSide(MCExpressionEquation mcTEE, string xnStr, MCExpressionPlausibility mcTPlb, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                sideIdForFct = sideIdFF;
            }
            /// <summary>
            /// Uninitialised instance used as the target of getCopy. TPlb is null, so doStep must
            /// not run on it until copyTo has filled it.
            /// </summary>
            public MCEquStep_AllOnLeftSide() : base(null, string.Empty)
            {
                TPlb = null;
                sideIdForFct = MCEquSideId.UNDEF;
            }

            /// <summary>
            /// Runs the implicit protected base constructor, then pulls every field from cp through
            /// the typed copyTo overload.
            /// </summary>
            public MCEquStep_AllOnLeftSide(MCEquStep_AllOnLeftSide cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_AllOnLeftSide cp = new MCEquStep_AllOnLeftSide();
                copyTo(cp);
                return cp;
            }
            /// <summary>
            /// Overload rather than override. getCopy reaches it because cp has the derived static
            /// type, and base.copyTo handles the shared fields.
            /// </summary>
            public void copyTo(MCEquStep_AllOnLeftSide cp)
            {
                base.copyTo(cp);
                cp.TPlb = TPlb;
                cp.sideIdForFct = sideIdForFct;
            }
            public override MCEquLRInfo doStepOnOneSide(MCEquLRInfo f, MCEquSideId mcSideId)
            {
                // This step needs both sides at once, so the per-side entry point is blocked.
                throw new Exception("Fehlerhafter call der Methode doStepOnOneSide() in StepType [" + getEquationStepType().ToString() + "]! Es sollte die virtual overridden doStep()-Methode benutzt werden!");
            }
            public override MCEquStepDescription doStep(MCEquLRInfo fL, MCEquLRInfo fR)
            {
                // Example: fL "2x", fR "3" with LEFT gives active "2x" and passive "3"; with RIGHT
                // the roles swap.
                string activeStr = sideIdForFct == MCEquSideId.LEFT ? fL.fctStr : fR.fctStr;
                string passiveStr = sideIdForFct == MCEquSideId.LEFT ? fR.fctStr : fL.fctStr;
                // infoStr is set before the operation, so it describes the step even if
                // doOperation or the plausibility check throws.
                infoStr = "Subtrahieren von [" + limitedOnEPSL(passiveStr, Const_MaxStringLengthInInfoStr) + "]";
                MCEquStepDescription retVal = new MCEquStepDescription(this);
                // activeStr is overwritten with active − passive, e.g. "2x" minus "3".
                doOperation(out activeStr, MCExprSymbolicOp.MCOP_MINUS, activeStr, passiveStr);
                activeStr = TPlb.checkPlausibility(activeStr);
                // The result is always built on the left with "0" on the right; the swap below
                // moves it if needed.
                retVal.fL = new MCEquLRInfo(activeStr);
                retVal.fR = new MCEquLRInfo("0");

                // For RIGHT the description ends as fL "0" and fR holding the difference, so the
                // original side keeps the expression.
                if (sideIdForFct == MCEquSideId.RIGHT) { retVal.swapLR(); }
                return retVal;
            }
            public override MCEquStepType getEquationStepType()
            {
                return MCEquStepType.ALL_ON_LEFT_SIDE;
            }
        }/*Step_AllOnLeftSide*/

        public partial class MCEquStep_Multiplication : MCEquStep
        {
            /*Unique*/
            private MCExpressionPlausibility TPlb;
            /*Data: Operate over Left and Right Side*/
            public MCEquSumOperand mulOp;
            /*Integrate Fraction Operator*/
            MCEquStep_formOneDenominatorFraction mcEquStep_mainDen;
            /*This flag tells whether details for functional info string are connected to the section on the left hand side or right hand side*/
            private MCEquSideId sideIdForFct;

            /// <summary>
            /// Variant driven by a common-denominator step. mulOp stays null, so doStepOneFurther
            /// must not be used until an operand is set.
            /// </summary>
            public MCEquStep_Multiplication(MCExpressionEquation mcTEE, string xnStr, MCExpressionPlausibility mcTPlb, MCEquStep_formOneDenominatorFraction step_mainDen, MCEquSideId sideIdFF = MCEquSideId.LEFT) : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mulOp = null;
                mcEquStep_mainDen = step_mainDen;
                sideIdForFct = sideIdFF;
            }
            /// <summary>
            /// Variant with a known factor. mul must not be null because hasNumerator is called at
            /// once. An operand without a numerator is labelled as a division by its denominator.
            /// </summary>
            public MCEquStep_Multiplication(MCExpressionEquation mcTEE, string xnStr, MCExpressionPlausibility mcTPlb, MCEquSumOperand mul) : base(mcTEE, xnStr)
            {
                TPlb = mcTPlb;
                mulOp = mul;
                mcEquStep_mainDen = null;
                sideIdForFct = MCEquSideId.LEFT;
                if (mulOp.hasNumerator())
                {
                    infoStr = "Multiplikation mit [" + limitedOnEPSL(mulOp.numerator, Const_MaxStringLengthInInfoStr) + "]";
                }
                else
                {
                    infoStr = "Division durch [" + limitedOnEPSL(mulOp.denominator, Const_MaxStringLengthInInfoStr) + "]";
                }
            }
            /// <summary>
            /// Empty target for getCopy; all references stay null until copyTo.
            /// </summary>
            public MCEquStep_Multiplication() : base(null, string.Empty)
            {
                TPlb = null;
                mulOp = null;
                mcEquStep_mainDen = null;
                sideIdForFct = MCEquSideId.UNDEF;
            }

            public MCEquStep_Multiplication(MCEquStep_Multiplication cp)
            {
                cp.copyTo(this);
            }
            public override MCEquStep getCopy()
            {
                MCEquStep_Multiplication cp = new MCEquStep_Multiplication();
                copyTo(cp);
                return cp;
            }
            /// <summary>
            /// TPlb is shared, while mulOp and the fraction step are duplicated through getCopy. A
            /// null source field stays null thanks to ?. .
            /// </summary>
            public void copyTo(MCEquStep_Multiplication cp)
            {
                base.copyTo(cp);
                cp.TPlb = TPlb;
                cp.mulOp = mulOp?.getCopy();
                cp.mcEquStep_mainDen = (MCEquStep_formOneDenominatorFraction)mcEquStep_mainDen?.getCopy();
                cp.sideIdForFct = sideIdForFct;
            }
            /// <summary>
            /// Folds mulOp into one product list, modifying detailSumOp's list in place. It first
            /// tries to cancel against an element's denominator and otherwise appends the factor;
            /// the return value reports whether cancelling happened.
            /// </summary>
            private bool doStepOneFurther(MCEquSumDetailOperand detailSumOp, MCEquSideId mcSideId)
            {
                List<MCEquSumOperand> mySide = detailSumOp.productOrFractionList;
                bool multiplicationWasMerged = false;
                for (int i = 0; i < mySide.Count; i++)
                {
                    MCEquSumOperand opOnSideElem = mySide[i];
                    // Cancelling needs a numerator in the factor and a denominator in the element.
                    // Numerator-only elements are skipped.
                    if (mulOp.hasNumerator() && opOnSideElem.hasDenominator())
                    {
                        /*Kürzen*/
                        string newShortenedStr;
                        doOperation(out newShortenedStr, MCExprSymbolicOp.MCOP_DIV, mulOp.numerator, opOnSideElem.denominator);
                        newShortenedStr = TPlb.checkPlausibility(newShortenedStr);
                        // The quotient is accepted only if it is no longer a fraction. For
                        // example, a factor whose numerator and the element's denominator reduce
                        // to a plain term replaces that element, and that element's numerator is
                        // not carried over.
                        if (T.getTermTypeData(null, newShortenedStr, xn).getTermType() != MCEquTermType.FRACTION)
                        {
                            mySide[i] = new MCEquSumOperand(newShortenedStr, string.Empty);
                            multiplicationWasMerged = true;
                            // Only the first element that cancels is merged, so the factor is
                            // applied once.
                            break;
                        }
                    }
                }
                if (!multiplicationWasMerged)
                {
                    // The list now holds the mulOp object itself, not a copy, so later changes to
                    // mulOp show up in this side.
                    mySide.Add(mulOp);
                }
                return multiplicationWasMerged;
            }
        }/*Step_Multiplication*/
    }    /*MCExpressionEquation*/
}    /*namespace*/
