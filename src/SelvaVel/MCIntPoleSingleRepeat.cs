/*
 * Models an endlessly repeating pole sequence at positions n*m1 + b1 for integer n.
 * exchangeAndEvalValues turns the slope and offset expression strings into numbers by substituting
 * function symbols and evaluating them. getPolesInBetween then uses those numbers to collect pole
 * positions in an interval. The evaluation must run first, since m1 and b1 start at 0.0.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SelvaVel
{
    public class MCIntPoleSingleRepeat : MCIntPole
    {
        public double m1;
        public double b1;
        public string m1Str;
        public string b1Str;

        /// <summary>
        /// Distance from an integer within which a pole index n still counts as whole, so float
        /// error at interval ends does not hide a pole.
        /// </summary>
        private const double Const_GanzzahlToleranceForN = 1e-5;

        public MCIntPoleSingleRepeat()
        {
            m1 = 0.0;
            b1 = 0.0;
            m1Str = string.Empty;
            b1Str = string.Empty;
        }

        public MCIntPoleSingleRepeat(string b, string m)
        {
            m1 = 0.0;
            b1 = 0.0;
            m1Str = m;
            b1Str = b;
        }

        public override void exchangeAndEvalValues(List<MCIntTableSymbol> symbolList, MCExpressionEval mcExpressionEval)
        {
            MatchCollection mColl;
            mColl = MCExpression.rxSymbol.Matches((string)m1Str);
            string mIstr = m1Str;
            // Matches are replaced from last to first so that the Index values of earlier matches
            // stay valid after a replacement changes the string length.
            for (int i = mColl.Count - 1; i >= 0; i--)
            {
                MCFct mfct = symbolList.Find((MCIntTableSymbol x) => string.Compare(x.mcFct.name, mColl[i].Value) == 0)?.mcFct;
                if (mfct != null)
                    mIstr = mIstr.Substring(0, mColl[i].Index) + mfct.fctStr + mIstr.Substring(mColl[i].Index + mColl[i].Length);
            }
            MCSymTab symres1 = mcExpressionEval.eval(mIstr, 0);
            // A null result or any result that is not a real scalar aborts evaluation with the
            // offending expression, shortened to 64 characters.
            if (symres1?.isRealScalar() != true) { throw new Exception("In der Polstellenberechnung und -Auswertung sind nicht-reell-skalare Ergebnisse aufgetreten!\r\n" + "PoleFct m1Str=[" + MCExpression.limitedOnEPSL(m1Str, 64) + "]\r\n"); }
            m1 = symres1.mcScalar.d_value;
            mIstr = b1Str;
            mColl = MCExpression.rxSymbol.Matches(mIstr);
            for (int i = mColl.Count - 1; i >= 0; i--)
            {
                MCFct mfct = symbolList.Find((MCIntTableSymbol x) => string.Compare(x.mcFct.name, mColl[i].Value) == 0)?.mcFct;
                if (mfct != null)
                    mIstr = mIstr.Substring(0, mColl[i].Index) + mfct.fctStr + mIstr.Substring(mColl[i].Index + mColl[i].Length);
            }
            symres1 = mcExpressionEval.eval(mIstr, 0);
            if (symres1?.isRealScalar() != true) { throw new Exception("In der Polstellenberechnung und -Auswertung sind nicht-reell-skalare Ergebnisse aufgetreten!\r\n" + "PoleFct b1Str=[" + MCExpression.limitedOnEPSL(b1Str, 64) + "]\r\n"); }
            b1 = (double)symres1.mcScalar.d_value;
        }

        public override bool getPolesInBetween(List<MCScalar> scList, double x1, double x2)
        {
            double pole;
            bool isPoleInBetween = false;
            // n1 and n2 are the interval ends expressed as pole indices; with m1=2, b1=1 and x1=5,
            // n1 is 2, so x1 is itself a pole.
            double n1 = (x1 - b1) / m1;
            double n2 = (x2 - b1) / m1;
            double n1Rounded = new MCScalar(n1).alterGanzzahlWithTolerance((double)Const_GanzzahlToleranceForN).d_value;
            if (MCScalar.isGanzZahl((double)n1Rounded))
            {
                pole = (double)(n1Rounded * m1 + b1);
                // scList may be null, in which case only the returned flag reports poles;
                // otherwise equal values are not added twice.
                if (scList != null && scList.Find((MCScalar x) => x.d_value == pole) == null)
                    scList.Add(new MCScalar(pole));
                isPoleInBetween = true;
            }
            double n2Rounded = new MCScalar(n2).alterGanzzahlWithTolerance((double)Const_GanzzahlToleranceForN).d_value;
            // The n2 != n1 check keeps a zero-width interval from handling the same endpoint
            // twice.
            if (MCScalar.isGanzZahl((double)n2Rounded) && n2 != n1)
            {
                pole = (double)(n2Rounded * m1 + b1);
                if (scList != null && scList.Find((MCScalar x) => x.d_value == pole) == null)
                    scList.Add(new MCScalar(pole));
                isPoleInBetween = true;
            }
            // Poles strictly after floor of the smaller index up to floor of the larger are added;
            // with n1=0.5 and n2=3.2 this gives intKl=0 and intGr=3, so n=1, 2 and 3.
            int intKl = Math.Min((int)Math.Floor(n1), (int)Math.Floor(n2));
            int intGr = Math.Max((int)Math.Floor(n1), (int)Math.Floor(n2));
            if (intKl != intGr)
            {
                for (int i = 0; i < intGr - intKl; i++)
                {
                    // Caps the added interior poles at 13 per call.
                    if (i > 12)
                        break;
                    pole = (double)((i + 1 + intKl) * m1 + b1);
                    if (scList != null)
                    {
                        if (scList.Find((MCScalar x) => x.d_value == pole) == null)
                            scList.Add(new MCScalar(pole));
                    }
                    isPoleInBetween = true;
                }
            }
            return isPoleInBetween;
        }

        public override MCIntPoleType getIntPoleType() { return MCIntPoleType.SINGLE_REPEATING; }
    }
}
