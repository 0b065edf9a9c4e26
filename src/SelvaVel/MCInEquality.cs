/*
 * Stores a comparison between two expression strings and decides whether it holds. The instance
 * isOk evaluates both sides to real scalars and passes them to the static isOk, which compares
 * their difference under a tolerance. isSameAs treats the mirrored form as the same inequality,
 * and getInEqualityString renders it for display with each side shortened.
 */
using System;

namespace SelvaVel
{
    public class MCInEquality
    {
        public string left;
        public string right;

        public enum MCInEquOperand { UNDEF = 0, SMALLER = 1, SMALLER_OR_EQUAL = 2, EQUAL = 3, GREATER_OR_EQUAL = 4, GREATER = 5, UNEQUAL = 6 };
        public MCInEquOperand op;

        /// <summary>
        /// With this default of zero, EQUAL needs an exactly zero difference and SMALLER/GREATER
        /// need a strict sign.
        /// </summary>
        private const double Const_EquSolutionIsOk_Tolerance = 0.0;
        /// <summary>
        /// A complex difference is treated as real when its imaginary part is smaller than this
        /// fraction of the real part's magnitude.
        /// </summary>
        private const double Const_ReImFactorForGoingReal = 1e-4;

        public MCInEquality()
        {
            left = string.Empty;
            right = string.Empty;
            op = MCInEquOperand.UNDEF;
        }

        public MCInEquality(string l, string r, MCInEquOperand mcOp)
        {
            left = l;
            right = r;
            op = mcOp;
        }

        public MCInEquality(MCInEquality mcInEqu)
        {
            mcInEqu.copyTo(this);
        }

        public MCInEquality getCopy()
        {
            MCInEquality mcInEqu = new MCInEquality();
            copyTo(mcInEqu);
            return mcInEqu;
        }

        public void copyTo(MCInEquality cp)
        {
            cp.left = this.left;
            cp.right = this.right;
            cp.op = this.op;
        }

        /// <summary>
        /// Gives the operator that keeps the meaning when left and right are swapped: a &lt; b
        /// becomes b &gt; a, while EQUAL and UNEQUAL stay as they are.
        /// </summary>
        private MCInEquOperand OpAfterSideChanged(MCInEquOperand inEquOp)
        {
            switch (inEquOp)
            {
                case MCInEquOperand.UNDEF: return MCInEquOperand.UNDEF;
                case MCInEquOperand.SMALLER: return MCInEquOperand.GREATER;
                case MCInEquOperand.SMALLER_OR_EQUAL: return MCInEquOperand.GREATER_OR_EQUAL;
                case MCInEquOperand.EQUAL: return MCInEquOperand.EQUAL;
                case MCInEquOperand.GREATER_OR_EQUAL: return MCInEquOperand.SMALLER_OR_EQUAL;
                case MCInEquOperand.GREATER: return MCInEquOperand.SMALLER;
                case MCInEquOperand.UNEQUAL: return MCInEquOperand.UNEQUAL;
                default: return MCInEquOperand.UNDEF;
            }
        }
        /// <summary>
        /// Matches either the same sides with the same operator, or the swapped sides with the
        /// mirrored operator, so x &lt; 3 equals 3 &gt; x. Sides are compared as whole strings, so
        /// "x+1" and "1+x" differ.
        /// </summary>
        public bool isSameAs(MCInEquality r)
        {
            return (string.Compare(left, r.left) == 0 && string.Compare(right, r.right) == 0 && op == r.op)
                || (string.Compare(left, r.right) == 0 && string.Compare(right, r.left) == 0 && op == OpAfterSideChanged(r.op));
        }

        /// <summary>
        /// Each side is shortened to maxLength on its own; an operator not listed falls through to
        /// the OP_UNDEF text.
        /// </summary>
        public string getInEqualityString(int maxLength = 128)
        {
            string mcEqInString = MCExpression.limitedOnEPSL(left, maxLength);
            switch (op)
            {
                case MCInEquOperand.SMALLER: mcEqInString += " < "; break;
                case MCInEquOperand.SMALLER_OR_EQUAL: mcEqInString += " ≤ "; break;
                case MCInEquOperand.EQUAL: mcEqInString += " = "; break;
                case MCInEquOperand.GREATER: mcEqInString += " > "; break;
                case MCInEquOperand.GREATER_OR_EQUAL: mcEqInString += " ≥ "; break;
                case MCInEquOperand.UNEQUAL: mcEqInString += " ≠ "; break;
                default:
                case MCInEquOperand.UNDEF: mcEqInString += " OP_UNDEF "; break;
            }
            mcEqInString += MCExpression.limitedOnEPSL(right, maxLength);
            return mcEqInString;
        }

        public bool? isOk(MCExpressionEval mcExpressionEval, double tolerance = Const_EquSolutionIsOk_Tolerance)
        {
            // Throws when either side does not evaluate to a real scalar, with a message naming
            // that side, so only real values reach the comparison.
            MCSymTab evalRC = mcExpressionEval.eval(left, 0);
            if (!evalRC.isRealScalar())
            {
                throw new Exception("Bei der Auswertung der linken Seite [" + MCExpression.limitedOnEPSL(left, 64) + "] der Ungleichheit ist kein " + (evalRC.isScalar() ? "reelles " : string.Empty) + "skalares Ergebnis berechnet worden!");
            }
            MCScalar mcScLeft = evalRC.mcScalar.getCopy();

            evalRC = mcExpressionEval.eval(right, 0);
            if (!evalRC.isRealScalar())
            {
                throw new Exception("Bei der Auswertung der rechten Seite [" + MCExpression.limitedOnEPSL(right, 64) + "] der Ungleichheit ist kein " + (evalRC.isScalar() ? "reelles " : string.Empty) + "skalares Ergebnis berechnet worden!");
            }
            MCScalar mcScRight = evalRC.mcScalar.getCopy();

            return isOk(mcScLeft, mcScRight, op, tolerance);
        }

        /// <summary>
        /// Compares left minus right against tolerance: a delta within tolerance of zero counts as
        /// zero. With tolerance 0.1, SMALLER means delta &lt; -0.1 and SMALLER_OR_EQUAL delta &lt;= 0.1.
        /// </summary>
        public static bool? isOk(MCScalar mcScLeft, MCScalar mcScRight, MCInEquOperand mcOp, double tolerance)
        {
            MCScalar deltaSc = mcScLeft - mcScRight;

            // delta starts as the real part. For a complex difference, the block below either
            // keeps it, zeroes it or gives up.
            double delta = MCScalar.Re(deltaSc);
            if (deltaSc.isComplex())        // if is really complex - check for <,<=,>,>=: first switch it to real, then calculate
            {
                switch (mcOp)
                {
                    case MCInEquOperand.SMALLER:
                    case MCInEquOperand.SMALLER_OR_EQUAL:
                    case MCInEquOperand.GREATER_OR_EQUAL:
                    case MCInEquOperand.GREATER:
                        // For order operators, a difference within tolerance counts as zero, and a
                        // nearly real one uses its real part. For example, 2+0.0001i gives 0.0001
                        // < 2·1e-4 and so delta 2, while 2+0.001i returns null as undecidable.
                        if (MCScalar.abs(deltaSc) <= tolerance) delta = 0.0;
                        else if (Math.Abs(MCScalar.Im(deltaSc)) < Math.Abs(MCScalar.Re(deltaSc)) * Const_ReImFactorForGoingReal) delta = MCScalar.Re(deltaSc);
                        else return null;
                        break;
                    // Equality on a complex difference uses its full magnitude, so a nonzero
                    // imaginary part alone makes the sides unequal.
                    case MCInEquOperand.EQUAL:
                        return (MCScalar.abs(deltaSc) <= tolerance);
                    case MCInEquOperand.UNEQUAL:
                        return (MCScalar.abs(deltaSc) > tolerance);
                    default:
                        return null;
                }
            }

            // Tolerance widens the non-strict operators and narrows the strict ones. With
            // tolerance 0.1 and delta 0.05, SMALLER_OR_EQUAL, GREATER_OR_EQUAL and EQUAL hold,
            // while SMALLER and GREATER fail.
            switch (mcOp)
            {
                case MCInEquOperand.SMALLER: return (delta < -tolerance);
                case MCInEquOperand.SMALLER_OR_EQUAL: return (delta <= tolerance);
                case MCInEquOperand.GREATER: return (delta > tolerance);
                case MCInEquOperand.GREATER_OR_EQUAL: return (delta >= -tolerance);
                case MCInEquOperand.EQUAL: return (Math.Abs(delta) <= tolerance);
                case MCInEquOperand.UNEQUAL: return (Math.Abs(delta) > tolerance);
                default: return null;
            }
        }
    }
}
