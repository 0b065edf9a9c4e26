/*
 * Collects a product of ansatz terms into one trial-function description and renders it as
 * symbolic strings. First fill productOfTerms, which only the two-argument constructor creates.
 * Then call getCommonParameters, which copies the polynomial, exponential, sine/cosine and rest
 * parameters into fields and sets mcAnsatzType. assembleAnsatzStr and assembleYpStr then read
 * those fields rather than productOfTerms. hasPolynom, hasExp and hasSinCos derive only from
 * mcAnsatzType, so before getCommonParameters all three report false.
 */
using System;
using System.Collections.Generic;
using SelvaVel;

namespace MVDgl
{
    public class MCDglSingleAnsatz
    {
        public enum MCDglAnsatzType { UNDEF = 0, POLYNOM = 1, POLYNOM_EXP = 2, POLYNOM_SINCOS = 3, POLYNOM_EXP_SINCOS = 4, 
                                           EXP = 5, SINCOS = 6, EXP_SINCOS = 7, REST=8}
        /// <summary>
        /// Used only by isBasicallyEqual. The parameterless constructor leaves it null, so
        /// comparing needs an object from the two-argument constructor or a copy of one.
        /// </summary>
        private MCExpressionPlausibility T;
        public List<MCDglAnsatzTerm> productOfTerms;
        /// <summary>
        /// Variable string placed into the exponential, sine/cosine and power expressions built
        /// below.
        /// </summary>
        public string t;
        public MCDglAnsatzType mcAnsatzType;
        /// <summary>
        /// copyTo never carries this link over, so a copy starts with null here.
        /// </summary>
        public MCDglSingleAnsatz mcSinCosLink;

        public string alpha;
        public string beta;

        public string omega;
        public string phi;
        public MCDglAnsatzTermSinCos.MCSINCOSType mcSinCosType;
        public MCPolynom mcPoly;
        /// <summary>
        /// Both constructors set "0", which differs from Const_InitialNoRestStr, so hasRest reports
        /// true until getCommonParameters resets it to "1".
        /// </summary>
        public string restStr;
        public int counter;
        /// <summary>
        /// Neutral value of restStr; hasRest treats exactly this string as having no rest factor.
        /// </summary>
        public const string Const_InitialNoRestStr = "1";

        public MCDglSingleAnsatz()
        {  T = null; t = string.Empty; productOfTerms = null;
            mcAnsatzType = MCDglAnsatzType.UNDEF; mcSinCosLink = null;
           alpha = "0"; beta = "0";
           omega = "0"; phi = "0"; mcSinCosType = MCDglAnsatzTermSinCos.MCSINCOSType.UNDEF;
           mcPoly = null;
           restStr = "0"; counter = 0;
        }
        public MCDglSingleAnsatz(MCExpressionPlausibility mcEP, string tx)
        {  T = mcEP; t = tx; productOfTerms = new List<MCDglAnsatzTerm>();
            mcAnsatzType = MCDglAnsatzType.UNDEF; mcSinCosLink = null;
           alpha = "0"; beta = "0";
           omega = "0"; phi = "0"; mcSinCosType = MCDglAnsatzTermSinCos.MCSINCOSType.UNDEF;
           mcPoly = null;
           restStr = "0"; counter = 0;
        }
        public MCDglSingleAnsatz getCopy() { MCDglSingleAnsatz cp = new MCDglSingleAnsatz(); copyTo(cp); return cp; }
        /// <summary>
        /// Deep-copies the terms and the polynomial, but T is shared with the source and
        /// mcSinCosLink is dropped.
        /// </summary>
        public void copyTo(MCDglSingleAnsatz cp)
        {  cp.T = T; cp.t = t; cp.mcAnsatzType = mcAnsatzType; cp.mcSinCosLink = null;
           if (productOfTerms != null)
           { cp.productOfTerms = new List<MCDglAnsatzTerm>();
               // Each term's virtual getCopy keeps its subclass, so Exp, Polynom, Rest and SinCos
               // terms keep their parameters in the copy.
               foreach (var term0 in productOfTerms) { cp.productOfTerms.Add(term0.getCopy()); }
           }
           else cp.productOfTerms = null;
           cp.alpha = alpha; cp.beta = beta; cp.omega = omega; cp.phi = phi; cp.mcSinCosType = mcSinCosType;
            cp.mcPoly = (mcPoly != null) ? mcPoly.getCopy() : null;
           cp.restStr = restStr; cp.counter = counter;
        }
        public void makeNegative()
        {
            // Negating only the first factor's coefficient negates the whole product. A null or
            // empty list changes nothing, because null > 0 is false.
            if (productOfTerms?.Count > 0) productOfTerms[0].makeNegative();
        }

        public bool hasPolynom()
        {
            return (mcAnsatzType == MCDglAnsatzType.POLYNOM_EXP || mcAnsatzType == MCDglAnsatzType.POLYNOM_EXP_SINCOS ||
                     mcAnsatzType == MCDglAnsatzType.POLYNOM || mcAnsatzType == MCDglAnsatzType.POLYNOM_SINCOS);
        }
        public bool hasExp()
        {
            return (mcAnsatzType == MCDglAnsatzType.POLYNOM_EXP || mcAnsatzType == MCDglAnsatzType.POLYNOM_EXP_SINCOS ||
                      mcAnsatzType == MCDglAnsatzType.EXP || mcAnsatzType == MCDglAnsatzType.EXP_SINCOS);
        }
        public bool hasSinCos()
        {
            return (mcAnsatzType == MCDglAnsatzType.POLYNOM_SINCOS || mcAnsatzType == MCDglAnsatzType.POLYNOM_EXP_SINCOS ||
                   mcAnsatzType == MCDglAnsatzType.SINCOS || mcAnsatzType == MCDglAnsatzType.EXP_SINCOS);
        }
        public bool hasRest()
        {
            // This is an exact string comparison, so an equivalent form such as "1.0" would still
            // count as a rest.
            return (String.Compare(restStr, Const_InitialNoRestStr) != 0);
        }

        public Boolean isBasicallyEqual(MCDglSingleAnsatz mcSAnsatz2)
        {
            // Compares only the exponential, sine/cosine and rest parameters symbolically;
            // mcAnsatzType, mcSinCosType and mcPoly are not tested.
            return (T.isEqualMathExpression(alpha, mcSAnsatz2.alpha) && T.isEqualMathExpression(beta, mcSAnsatz2.beta) &&
                     T.isEqualMathExpression(omega, mcSAnsatz2.omega) && T.isEqualMathExpression(phi, mcSAnsatz2.phi) &&
                     T.isEqualMathExpression(restStr, mcSAnsatz2.restStr));
        }
        public Boolean getCommonParameters(ref string rc_str)
        {
            // Resetting everything first keeps values from an earlier call out of the result.
            rc_str = string.Empty;
            alpha = "0"; beta = "0";
            omega = "0"; phi = "0"; mcSinCosType = MCDglAnsatzTermSinCos.MCSINCOSType.UNDEF;
            mcPoly = null;
            restStr = Const_InitialNoRestStr; // no rest string
            this.mcAnsatzType = MCDglAnsatzType.UNDEF;
            Boolean hasPoly = false, hasExp = false, hasSinCos = false;

            // Precondition: productOfTerms must not be null, and the parameterless constructor
            // leaves it null.
            foreach (MCDglAnsatzTerm term in productOfTerms)
            {
                if (term.getTermType() == MCDglAnsatzTerm.MCTermBaseType.POLYNOM)
                {   if (hasPoly) { rc_str += "Es wurden zwei Polynome in einem Ansatz festgestellt!\r\n"; }
                    // A second polynomial overwrites the first, and the duplicate shows up only in
                    // rc_str. mcPoly refers to the term's own polynomial object, not a copy of it.
                    hasPoly = true; mcPoly = (term as MCDglAnsatzTermPolynom).mcPoly;
                }
                else if (term.getTermType() == MCDglAnsatzTerm.MCTermBaseType.EXP)
                {
                    if (hasExp) { rc_str += "Es wurden zwei exp()-Terme in einem Ansatz festgestellt!\r\n"; }
                    hasExp = true; MCDglAnsatzTermExp mcExp = term as MCDglAnsatzTermExp;
                    alpha = mcExp.alpha; beta = mcExp.beta;
                }
                else if (term.getTermType() == MCDglAnsatzTerm.MCTermBaseType.SINCOS)
                {
                    if (hasSinCos) { rc_str += "Es wurden zwei SinCos-Terme in einem Ansatz festgestellt!\r\n"; }
                    hasSinCos = true; MCDglAnsatzTermSinCos mcSinCos = term as MCDglAnsatzTermSinCos;
                    omega = mcSinCos.omega; phi = mcSinCos.phi; mcSinCosType = mcSinCos.mcSinCosType;
                }
                else if (term.getTermType() == MCDglAnsatzTerm.MCTermBaseType.REST)
                {
                    // Rest factors accumulate by multiplication: rest terms "a" and "b" give
                    // 1·a·b, in whatever form the expression helper returns.
                    MCExpression.doOperation(out restStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, restStr,(term as MCDglAnsatzTermRest).restStr);
                }
            }
            // The type follows from which kinds of factor were present; for example a polynomial
            // plus an exp term gives POLYNOM_EXP. Only rest or constant terms, or none at all,
            // leave UNDEF, and REST is never assigned here.
            if (hasPoly && !hasExp && !hasSinCos) mcAnsatzType = MCDglAnsatzType.POLYNOM;
            else if (hasPoly && hasExp && !hasSinCos) mcAnsatzType = MCDglAnsatzType.POLYNOM_EXP;
            else if (hasPoly && !hasExp && hasSinCos) mcAnsatzType = MCDglAnsatzType.POLYNOM_SINCOS;
            else if (hasPoly && hasExp && hasSinCos) mcAnsatzType = MCDglAnsatzType.POLYNOM_EXP_SINCOS;
            else if (!hasPoly && hasExp && !hasSinCos) mcAnsatzType = MCDglAnsatzType.EXP;
            else if (!hasPoly && !hasExp && hasSinCos) mcAnsatzType = MCDglAnsatzType.SINCOS;
            else if (!hasPoly && hasExp && hasSinCos) mcAnsatzType = MCDglAnsatzType.EXP_SINCOS;

            // Returns true only when no duplicate message was appended.
            return (rc_str.Length == 0);
        }
        public string assembleAnsatzStr()
        {
            // Without a polynomial the product starts from the neutral factor "1".
            string rc = ((mcPoly != null) ? mcPoly.str : "1");
            if (hasExp())
            {
                string ExpArgStr;
                // Builds e^(alpha·t+beta) and multiplies it in. For example, alpha "2", beta "0"
                // and polynomial "t" give t·e^(2·t+0), before any simplification the helper does.
                MCExpression.doOperation(out ExpArgStr, MCExpression.MCExprSymbolicOp.MCOP_MUL,alpha, t);
                MCExpression.doOperation(out ExpArgStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, ExpArgStr, beta);
                string ExpTermStr = MCExpression.getPowerFunctionString("e", ExpArgStr);
                MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_MUL,rc, ExpTermStr);
            }
            if (hasSinCos())
            {
                string OmegaT;
                MCExpression.doOperation(out OmegaT, MCExpression.MCExprSymbolicOp.MCOP_MUL, omega, t);
                string OmegaTPhi;
                MCExpression.doOperation(out OmegaTPhi , MCExpression.MCExprSymbolicOp.MCOP_PLUS, OmegaT, phi);
                // An UNDEF mcSinCosType leaves this placeholder text in the result.
                String sinCosTermStr = "Sin_Cos_Undef";
                if (mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.SIN) sinCosTermStr = "sin(" + OmegaTPhi + ")";
                else if (mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.COS) sinCosTermStr = "cos(" + OmegaTPhi + ")";
                MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc, sinCosTermStr);
            }
            // Relies on restStr being "1" when there is no rest, so call getCommonParameters
            // first; otherwise a constructor's "0" is multiplied in.
            if (hasRest())
            {   MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc, restStr);
            }
            return rc;
        }
        /// <summary>
        /// Builds a trial function with unknown coefficients: a polynomial of degree qGrade whose
        /// powers start at t^tMultiplier, multiplied by e^(alpha·t). When a sine/cosine is present,
        /// a second polynomial with its own coefficients is added for the cos part. Coefficient
        /// names come from MCDglAnsatzVerf.getCiName, given CiStart, k and a running index.
        /// </summary>
        public string assembleYpStr(MCDglGew mcDglGew, int qGrade, int tMultiplier, int CiStart, int k)
        {
            string rc = "0";

            // With qGrade 1 and tMultiplier 1, this loop yields c(0)·t^1 + c(1)·t^2, where c(i) is
            // the name getCiName returns for index i.
            for (int i = 0; i <= qGrade; i++)
            {
                string ciStr = MCDglAnsatzVerf.getCiName(mcDglGew, CiStart, k, i);
                string tPowStr = MCExpression.getPowerFunctionString(t, i + tMultiplier);
                string tmpStr;
                MCExpression.doOperation(out tmpStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, ciStr, tPowStr);
                MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_PLUS, rc, tmpStr);
            }
            if (hasExp())
            {
                string ExpArgStr;
                MCExpression.doOperation(out ExpArgStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, alpha, t);
                // Unlike assembleAnsatzStr, beta is left out of the exponent; a constant factor
                // e^beta would only rescale the unknown coefficients.
                string ExpTermStr = MCExpression.getPowerFunctionString("e", ExpArgStr);
                MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc, ExpTermStr);
            }
            if (hasSinCos())
            {
                // (A1 + A2 t + ... G1 + G2 t + ...) sin(a  t+b) ( + (B1 + B2 t + ... H1 + H2 t + ...) cos(a t + b))
                string tmpStr0;
                string OmegaT;
                MCExpression.doOperation(out OmegaT , MCExpression.MCExprSymbolicOp.MCOP_MUL, omega, t);
                string OmegaTPhi;
                MCExpression.doOperation(out OmegaTPhi, MCExpression.MCExprSymbolicOp.MCOP_PLUS, OmegaT , phi);
                String sinTermStr = "sin(" + OmegaTPhi + ")";
                // The sin part is kept in tmpStr0 and rc is reset, so the same loop can build the
                // cos polynomial.
                MCExpression.doOperation(out tmpStr0, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc , sinTermStr);
                rc = "0";
                for (int i = 0; i <= qGrade; i++)
                {
                    // Indices continue after the sin coefficients: with qGrade 1 the sin part uses
                    // 0 and 1 and the cos part uses 2 and 3.
                    string ciStr = MCDglAnsatzVerf.getCiName(mcDglGew, CiStart, k, i + qGrade + 1);
                    string tPowStr = MCExpression.getPowerFunctionString(t, i + tMultiplier);
                    string tmpStr;
                    MCExpression.doOperation(out tmpStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, ciStr, tPowStr);
                    MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_PLUS, rc, tmpStr);
                }
                if (hasExp())
                {
                    string ExpArgStr;
                    MCExpression.doOperation(out ExpArgStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, alpha, t);
                    string ExpTermStr = MCExpression.getPowerFunctionString("e", ExpArgStr);
                    MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc, ExpTermStr);
                }
                MCExpression.doOperation(out OmegaT, MCExpression.MCExprSymbolicOp.MCOP_MUL, omega, t);
                MCExpression.doOperation(out OmegaTPhi, MCExpression.MCExprSymbolicOp.MCOP_PLUS, OmegaT, phi);
                // mcSinCosType is not consulted here; the result always holds both a sin part and
                // a cos part.
                sinTermStr = "cos(" + OmegaTPhi + ")";
                string tmpStr1;
                MCExpression.doOperation(out tmpStr1, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc, sinTermStr);
                MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_PLUS, tmpStr0, tmpStr1);
            }
            if (hasRest())
            {   MCExpression.doOperation(out rc, MCExpression.MCExprSymbolicOp.MCOP_MUL, rc,restStr);
            }
            return rc;
        }
    }
}
