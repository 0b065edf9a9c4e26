/*
 * Solves ordinary differential equations of any order symbolically, producing homogeneous (yH),
 * particular (yP) and full (yF) solution strings plus a German status text. The constructor loads
 * the equation and its initial values into mcScalarList and an evaluator. computeSolutions first
 * tries the first-order route (integrating factor, Bernoulli substitution); otherwise makeLinear
 * splits the equation into coefficients and a right side, which checkIfLinear and
 * hasConstantCoefficients classify. Constant coefficients go through characteristic roots, an
 * ansatz and buildFullSolution; non-constant ones go through the nested Euler or Bessel solvers.
 * mcExpressionEval is shared state: symbols such as _λ and _m are added to it, and some steps
 * replace it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelvaVel;


namespace MVDgl
{
    /// <summary>
    /// Holds one equation in mcDglFct. The nested solver classes reach its evaluator, scalar list,
    /// t and mcDglFct through a back reference T, so they read and change this instance's state,
    /// not a separate one.
    /// </summary>
    public class MCDglNGew : MCDglGew
    {
        /// <summary>
        /// The equation being solved; null only after the parameterless constructor. makeLinear
        /// fills its mcLinearDglFct, whose arrays put the highest derivative first, and y0 holds
        /// one initial value per order below the highest.
        /// </summary>
        public MCDglFct mcDglFct;
        /// <summary>
        /// Result of checkForBernoulli: with the stored function read as y' plus a rest, the
        /// negated rest equals fx*y + gx*y^n.
        /// </summary>
        private class MCBernoulli
        {
            /// <summary>
            /// Coefficient string of the linear term in y.
            /// </summary>
            public string fx;
            /// <summary>
            /// Coefficient string of the y^n term.
            /// </summary>
            public string gx;
            /// <summary>
            /// Exponent of the nonlinear term. computeSolutionsForDgl1 turns it into the
            /// substitution v = y^(1-n), which is why checkForBernoulli rejects 0 and 1.
            /// </summary>
            public double n;
            public MCBernoulli() { }
        }
        /// <summary>
        /// Solver for equations of Euler type as accepted by checkForEuler: an holds the constant
        /// factor of each coefficient, highest derivative first, where coefficient i had the form
        /// a_i*t^(-i). solveEulersHomogeneousEquation has to run before
        /// solveWithSeparateAnsatzEach, because the latter iterates solutions_m, which starts null.
        /// </summary>
        private class MCEuler
        {
            /// <summary>
            /// Owning solver, used for t, the order, the scalar list and the shared evaluator;
            /// solveRestWithWronski replaces T.mcExpressionEval.
            /// </summary>
            MCDglNGew T;
            public MCScalar[] an;
            /// <summary>
            /// Roots of the indicial polynomial in _m, kept for the resonance count in
            /// solveWithSeparateAnsatzEach.
            /// </summary>
            List<MCScalar> solutions_m;
            
            public MCEuler(MCDglNGew mcDNG,int nth_p1)
            {
                T = mcDNG;
                // nth_p1 is order + 1, one slot per derivative from y^(n) down to y.
                an = new MCScalar[nth_p1];
                solutions_m = null;
            }
            /// <summary>
            /// Builds yH from the indicial roots: a real root m gives _Ck*t^_λk, a complex pair
            /// α±iω gives t^α*(A*cos(ω*log(t)) + B*sin(ω*log(t))). Ci receives the free constants
            /// in the order they appear in the string (A and B per pair, C per real root), which
            /// solveRestWithWronski and buildFullSolution rely on. The ω, α and λ values go into
            /// the scalar list as named intermediates so the string can be evaluated.
            /// </summary>
            static MCAddDglFct buildHomogeneousSolution(List<MCScalar> lambdaSolutions,string t, out List<MCScalar> Ci)
            {
                MCAddDglFct mcAddFct_yh = new MCAddDglFct("yH");
                mcAddFct_yh.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_HOM_SOL;
                // ni numbers the constants and parameter names; it advances once per real root or
                // complex pair, not once per constant.
                int ni = 1;
                string homRcStr = "0", cosStr, sinStr;
                MCScalar lastSolution = null;
                // Counts how many roots in a row matched their predecessor.
                int logCounter = 0;
                Ci = new List<MCScalar>();
                foreach (MCScalar mcSc in lambdaSolutions)
                {
                    if (mcSc.isComplex() && mcSc.z_value.Imaginary < 0.0) continue; //solution shall only be included once
                    // Each complex root left here stands for its conjugate pair as well, so it
                    // contributes two constants.
                    if (mcSc.isComplex())
                    {
                        MCScalar Ai = new MCScalar("_A" + ni.ToString(), MCScalar.MCScalarType.INTERMEDIATE,MCScalar.MCScalarValueType.REAL);
                        MCScalar Bi = new MCScalar("_B" + ni.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                        // ω is stored as the absolute imaginary part, so the sign of the kept root
                        // doesn't matter.
                        MCScalar omi = new MCScalar("_ω" + ni.ToString(), Math.Abs(mcSc.z_value.Imaginary), MCScalar.MCScalarType.INTERMEDIATE);
                        MCScalar alpha_i=null;
                        string alpha_str = string.Empty;
                        // A real part of at most 1e-15 in magnitude counts as zero and no t^α
                        // factor is written; e.g. roots ±2i give only _A1*cos(_ω1*log(t)) +
                        // _B1*sin(_ω1*log(t)).
                        if (Math.Abs(mcSc.z_value.Real) > 1e-15)
                        {
                            alpha_i = new MCScalar("_α" + ni.ToString(), mcSc.z_value.Real, MCScalar.MCScalarType.INTERMEDIATE);
                            alpha_str = "*" + MCExpression.getPowerFunctionString(t, alpha_i.name, 0.0001);
                        }
                        // A root counts as a repeat of the one just before it when the two differ
                        // by less than 1e-10, or, for roots above 0.02 in magnitude, when
                        // MCVarious.deltaPrecision with 0.0002 returns false. && binds tighter
                        // than || here. Only the preceding root is compared, so equal roots must
                        // arrive next to each other.
                        if (lastSolution != null && ( (MCScalar.abs(mcSc) > 0.02) && !(MCVarious.deltaPrecision(mcSc, lastSolution, 0.0002)) || (MCScalar.abs(mcSc - lastSolution) < 1e-10)))
                        {
                            // logCounter counts consecutive repeats, so the k-th repeat gets an
                            // extra log(t)^k factor; it resets to 0 at the next distinct root.
                            // Example: roots 1, 1, 1 give C1*t^λ1, C2*log(t)*t^λ2,
                            // C3*log(t)^2*t^λ3.
                            logCounter++;
                            cosStr = Ai.name + "*" + MCExpression.getPowerFunctionString("log(" + t + ")", logCounter, 0.0001) + alpha_str +
                                "*cos(" + omi.name + "*log(" + t + "))";
                            sinStr = Bi.name + "*" + MCExpression.getPowerFunctionString("log(" + t + ")", logCounter, 0.0001) + alpha_str +
                                "*sin(" + omi.name + "*log(" + t + "))";
                        }
                        else
                        {
                            cosStr = Ai.name + alpha_str + "*cos(" + omi.name + "*log(" + t + "))";
                            sinStr = Bi.name + alpha_str + "*sin(" + omi.name + "*log(" + t + "))";
                            logCounter = 0;
                        }
                        MCExpression.doOperation(out string newStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, cosStr, sinStr);
                        // Each new term is added to the running sum homRcStr, which starts as "0".
                        MCExpression.doOperation(out homRcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, homRcStr, newStr);
                        mcAddFct_yh.mcScalarList.Add(Ai);
                        mcAddFct_yh.mcScalarList.Add(Bi);
                        if (alpha_i != null) mcAddFct_yh.mcScalarList.Add(alpha_i);
                        mcAddFct_yh.mcScalarList.Add(omi);
                        Ci.Add(Ai);
                        Ci.Add(Bi);
                        ni++;
                        lastSolution = mcSc;
                    }
                    else if (mcSc.isReal())
                    {
                        // For a real root, its value is kept as the scalar _λk, and the term is
                        // _Ck*t^_λk, written through getPowerFunctionString.
                        MCScalar Ci_Sc = new MCScalar("_C" + ni.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                        MCScalar mui = new MCScalar("_λ" + ni.ToString(), mcSc.d_value, MCScalar.MCScalarType.INTERMEDIATE);

                        if (lastSolution != null && ( (MCScalar.abs(mcSc) > 0.02) && !(MCVarious.deltaPrecision(mcSc, lastSolution, 0.0002)) || (MCScalar.abs(mcSc - lastSolution) < 1e-10)))
                        {
                            logCounter++;
                            cosStr = Ci_Sc.name + "*" + MCExpression.getPowerFunctionString("log(" + t + ")", logCounter, 0.0001) + "*" +
                                MCExpression.getPowerFunctionString(t, mui.name, 0.0001);
                        }
                        else
                        {
                            cosStr = Ci_Sc.name + "*" + MCExpression.getPowerFunctionString(t, mui.name, 0.0001);
                            logCounter = 0;
                        }
                        MCExpression.doOperation(out homRcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, homRcStr, cosStr);
                        mcAddFct_yh.mcScalarList.Add(Ci_Sc);
                        mcAddFct_yh.mcScalarList.Add(mui);
                        Ci.Add(Ci_Sc);
                        ni++;
                        lastSolution = mcSc;
                    }
                    else throw new Exception("Unexpected case! Lösungs-Skalar des charakteristischen Polynoms weder komplex noch reell!");
                }
                mcAddFct_yh.mcFct.fctStr = homRcStr;
                return mcAddFct_yh;
            }
            /// <summary>
            /// Forms the indicial polynomial by substituting y = t^m: the term a_k*t^k*y^(k)
            /// becomes a_k*m*(m-1)*...*(m-k+1)*t^m. The polynomial is therefore the sum of an[a]
            /// times the falling product with n-a factors. Example for order 2: an[0]*m*(m-1) +
            /// an[1]*m + an[2]. Its roots go to solutions_m and then to buildHomogeneousSolution.
            /// </summary>
            public MCSolutionError solveEulersHomogeneousEquation(out MCAddDglFct mcAddFct_yh,out List<MCScalar> Ci)
            {
                MCSolutionError mcSe = MCSolutionError.NO_ERROR;
                mcAddFct_yh = null;
                Ci = null;
                string s,rcStr = "0";
                // (b3) -> b2
                for (int a = 0; a < an.Length; a++)
                {
                    s = "1";
                    // The loop runs n-a times, so an[n], the factor of y itself, gets the empty
                    // product "1".
                    for (int i = 0; i < (T.mcDglFct.nth_order - a); i++)
                    {
                        MCExpression.doOperation(out string factorStr, MCExpression.MCExprSymbolicOp.MCOP_MINUS, "_m", MCExpression.getValueString(i));
                        MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_MUL, s, factorStr);
                    }
                    MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_MUL, an[a].getStringValue(), s);
                    MCExpression.doOperation(out rcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStr, s);
                }
                // b2 -> b
                bool found = false;
                MCScalar mcScSymbolM = new MCScalar("_m", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                // _m is registered in the shared evaluator so that MCPolynom can treat it as the
                // variable; it stays registered afterwards.
                T.mcExpressionEval.addToSymbolList(mcScSymbolM, true);
                MCPolynom mcPol_m = new MCPolynom(T.mcExpressionEval, rcStr, mcScSymbolM.name);
                // Root finding runs only if the sum is a polynomial in _m. Otherwise found stays
                // false, and the method reports an unsolved homogeneous equation with yh and Ci
                // still null.
                if(mcPol_m.isPolynom(true)) found = T.getSolutionsOfChPolynom(out solutions_m, mcPol_m);
                if (found) mcAddFct_yh = buildHomogeneousSolution(solutions_m, T.t, out Ci);

                if (mcAddFct_yh == null)
                {
                    return MCSolutionError.UNSOLVED_HOMOGENEOUS_DGL;
                }
                return mcSe;
            }
            /// <summary>
            /// Builds yP for the Euler form. rt times t^n is the right side of Σ a_k*t^k*y^(k).
            /// MCDglAnsatzVerf splits it into a part made of power terms, solved term by term in
            /// solveWithSeparateAnsatzEach, and a rest, solved by variation of parameters in
            /// solveRestWithWronski. The two results are added. Error text is appended to rcStr,
            /// which the caller passes by reference.
            /// </summary>
            public MCSolutionError solveEulersNonHomogeneousEquation(out MCAddDglFct mcAddFct_yp, MCAddDglFct mcAddFct_yh, List<MCScalar> Ci, ref String rcStr)
            {
                MCSolutionError mcSe = MCSolutionError.NO_ERROR;
                mcAddFct_yp = null;
                MCDglAnsatzVerf.MCAnsatzError mcAe;
                string ansStr=string.Empty;
                string valStr;
                MCExpression.doOperation(out valStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, T.mcDglFct.mcLinearDglFct.rt, MCExpression.getPowerFunctionString(T.t, T.mcDglFct.nth_order, 0.0001));
                valStr = new MCExpressionPlausibility(T.mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(valStr);
                // A zero right side means the equation is homogeneous: yP is the constant "0" with
                // an empty scalar list, and both solving paths are skipped.
                if (string.Compare(valStr, "0") == 0)
                {
                    mcAddFct_yp = new MCAddDglFct("yP");
                    mcAddFct_yp.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL;
                    mcAddFct_yp.mcFct.fctStr = "0";
                    mcAddFct_yp.mcScalarList = new List<MCScalar>();
                    return mcSe;
                }
                MCDglAnsatzVerf mcDav = new MCDglAnsatzVerf(T.mcExpressionEval, valStr, T.t, MCDglAnsatzVerf.MCAnsatzDglType.EULER);
                // buildAnsatzStructure decides whether the right side can be split; on error, any
                // ansatz text it produced is appended in brackets.
                mcAe = mcDav.buildAnsatzStructure(ref ansStr);
                if (mcAe != MCDglAnsatzVerf.MCAnsatzError.NO_ERROR)
                {
                    rcStr += "Ansatz-Fehler [" + mcAe.ToString() + "]!";
                    if (ansStr.Length > 0) rcStr += "\r\n["+ansStr+"]";
                    return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                }

                MCAddDglFct mcAddFct_yp_euler = null;
                // The power-term part is rebuilt into one string and must parse again as a
                // polynomial in t; otherwise it is reported as an internal ansatz error.
                valStr = mcDav.createSinglePolynomRtForEuler();
                if (string.Compare(valStr, "0") != 0)
                {
                    MCPolynom polynom = new MCPolynom(T.mcExpressionEval, valStr, T.t);
                    if (!polynom.isPolynom(true))
                    {
                        rcStr += "Interner Ansatzfehler: Die zuvor als Polynom gefilterte rechte Seite rt [" + MCExpression.limitedOnEPSL(valStr, 64) + "] konnte zusammengesetzt nicht wieder als Polynom erkannt werden!";
                        return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                    }
                    mcSe = solveWithSeparateAnsatzEach(out mcAddFct_yp_euler, polynom, ref ansStr);
                    if (mcSe == MCSolutionError.NO_ERROR && mcAddFct_yp_euler != null)
                    {
                        if (mcAddFct_yp == null) mcAddFct_yp = mcAddFct_yp_euler;
                        else MCExpression.doOperation(out mcAddFct_yp.mcFct.fctStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcAddFct_yp.mcFct.fctStr, mcAddFct_yp_euler.mcFct.fctStr);
                    }
                    else
                    {
                        if(ansStr.Length>0) rcStr += "(ReturnCode): rc=[" + mcSe.ToString() + "]";
                        return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                    }
                }

                MCAddDglFct mcAddFct_yp_wronski = null;
                valStr = mcDav.createSingleRestRtForEuler();
                // The rest is divided by t^n to undo the earlier scaling, since
                // solveRestWithWronski works with the Wronskian of yh against the unscaled right
                // side.
                MCExpression.doOperation(out valStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, valStr, MCExpression.getPowerFunctionString(T.t, T.mcDglFct.nth_order, 0.0001));
                valStr = new MCExpressionPlausibility(T.mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(valStr);
                if (string.Compare(valStr, "0") != 0)
                {
                    mcSe = solveRestWithWronski(out mcAddFct_yp_wronski, mcAddFct_yh, valStr, Ci);
                    if (mcSe == MCSolutionError.NO_ERROR && mcAddFct_yp_wronski != null)
                    {
                        if (mcAddFct_yp == null) mcAddFct_yp = mcAddFct_yp_wronski;
                        else MCExpression.doOperation(out mcAddFct_yp.mcFct.fctStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcAddFct_yp.mcFct.fctStr, mcAddFct_yp_wronski.mcFct.fctStr);
                    }
                    else
                    {
                        // A failed rest also discards any power-term part already found, so the
                        // caller gets no yP at all.
                        mcAddFct_yp = null;
                        if (ansStr.Length > 0) rcStr += "(ReturnCode): rc=[" + mcSe.ToString() + "]";
                        return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                    }
                }

                return mcSe;
            }
            /// <summary>
            /// Solves L[y] = Σ c_j*t^(p_j) one term at a time. The trial function is log(t)^s*t^p,
            /// where s counts indicial roots matching p. The Euler operator turns it into a
            /// constant times t^p, and log(1) = 0, so evaluating L at t = 1 yields that constant;
            /// the term's factor is c divided by it. Factors of ±1 are written inline; other
            /// factors are named constants whose values sit in the returned scalar list.
            /// </summary>
            public MCSolutionError solveWithSeparateAnsatzEach(out MCAddDglFct mcAddFct_yp, MCPolynom rightSidePoly, ref string rc_str)
            {
                MCSolutionError mcSe = MCSolutionError.NO_ERROR;
                mcAddFct_yp = null;
                string rcStr = "0";
                // Names start after the homogeneous constants, at order + 1, passed to getCiName.
                int Ci_beginIndex = T.mcDglFct.nth_order + 1;
                // A copy of the owner's scalars, so the temporary t = 1 substitution stays inside
                // this method's evaluator.
                List<MCScalar> yp_ScalarList = new List<MCScalar>(T.mcScalarList);
                List<MCScalar> Ci_scalarList = new List<MCScalar>();
                MCExpressionEval mcExprEval = new MCExpressionEval(yp_ScalarList, null, null);
                MCExpressionDerivative mcExprDeriv = new MCExpressionDerivative(mcExprEval);
                MCExpressionPlausibility mcPlbCheck = new MCExpressionPlausibility(mcExprEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                MCExpressionSimplify mcExprSimplify = new MCExpressionSimplify(mcExprEval);

                // Walks the polynomial elements from last to first; the name index is Count-1-ar,
                // so the last element gets index 0.
                for (int ar = rightSidePoly.elements.Count - 1; ar >= 0; ar--)
                {
                    int modifierForTheta = 0;
                    MCScalar mcScPolExpo = rightSidePoly.elements[ar].power;
                    foreach (MCScalar s_m in solutions_m)
                    {
                        // Same repeat test as the homogeneous builder, applied between each
                        // indicial root and the term's exponent; each match raises the log power
                        // by one. Example: roots 1, 1 and the term t^1 give the trial log(t)^2*t.
                        if ((MCScalar.abs(s_m) > 0.02) && !(MCVarious.deltaPrecision(s_m, mcScPolExpo, 0.0002)) || (MCScalar.abs(s_m - mcScPolExpo) < 1e-10))
                            modifierForTheta++;
                    }
                    string rtStr, cosStr;
                    rtStr = MCExpression.getPowerFunctionString(T.t, rightSidePoly.elements[ar].powerStr, 0.0001);
                    cosStr = MCExpression.getPowerFunctionString("log(" + T.t + ")", modifierForTheta, 0.0001);
                    MCExpression.doOperation(out rtStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, cosStr, rtStr);
                    // Entry i holds the i-th derivative of the trial function, up to order n, each
                    // derived from the previous entry.
                    MCFct[] mcFct_rtDiff = new MCFct[T.mcDglFct.nth_order + 1];
                    mcFct_rtDiff[0] = new MCFct(T.mcDglFct.getDiff_N_name(0), rtStr);
                    for (int i = 1; i < mcFct_rtDiff.Length; i++)
                    {
                        MCExpressionDerivative.MCDerResult mcDr = mcExprDeriv.derive(mcFct_rtDiff[i - 1], T.t, true, true);
                        if (!mcDr.isString())
                        {
                            throw new Exception("Fehler beim [" + i.ToString() + "]-ten Differenzieren der partikulären Lösung aufgetreten - das Ergebnis ist kein Skalar!");
                        }
                        mcFct_rtDiff[i] = new MCFct(T.mcDglFct.getDiff_N_name(i), mcDr.str);
                    }
                    string valStr = "0";
                    for (int i = 0; i < an.Length; i++)
                    {
                        // Term i is an[i]*t^(n-i)*y^(n-i), the Euler form with the highest
                        // derivative first, matching the order of an.
                        MCExpression.doOperation(out string opRcStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, an[i].getStringValue(), MCExpression.getPowerFunctionString(T.t, an.Length - i - 1, 0.0001));
                        MCExpression.doOperation(out opRcStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, opRcStr, mcFct_rtDiff[an.Length - i - 1].fctStr);
                        MCExpression.doOperation(out valStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, valStr, opRcStr);
                    }
                    valStr = mcExprSimplify.simplify(valStr).simplified_Str;
                    valStr = mcPlbCheck.checkPlausibility(valStr);
                    // t is swapped for a scalar of value 1 only for this evaluation; finally swaps
                    // the original back even when eval throws.
                    MCScalar mcSc_TtSubst = new MCScalar(T.t, 1d, MCScalar.MCScalarType.INTERMEDIATE);
                    MCScalar mcSc_TtOrg = yp_ScalarList.Find(x => string.Compare(x.name, T.t) == 0);
                    if(mcSc_TtOrg == null)
                        throw new Exception("In der Berechnung der partikulären Lösung wurde die Variable ["+T.t+"] nicht gefunden!");
                    MCSymTab st;
                    try
                    {
                        mcExprEval.exchangeScalars(mcSc_TtOrg, mcSc_TtSubst);
                        st = mcExprEval.eval(valStr);
                        if(!st.isScalar()) throw new Exception("In der Berechnung der partikulären Lösung ergab sich kein skalares Ergebnis für die linke Seite der Dgl.!");
                    }
                    finally
                    {
                        mcExprEval.exchangeScalars(mcSc_TtSubst, mcSc_TtOrg);
                    }
                    // Example: the term 6*t^2 with L evaluated to 3 at t = 1 gives the factor 2.
                    MCScalar mcSc_Ci = rightSidePoly.elements[ar].coefficient / st.mcScalar;
                    mcSc_Ci.name = MCDglAnsatzVerf.getCiName(T, Ci_beginIndex, 0, rightSidePoly.elements.Count - 1 - ar);
                    mcSc_Ci.alterGanzzahlWithTolerance(0);
                    // A factor of exactly zero adds nothing. A factor of ±1 is written as just its
                    // sign, so its named constant never enters rcStr.
                    if(MCScalar.abs(mcSc_Ci) != 0.0)
                    {
                        string recentStr = MCExpression.getPowerFunctionString(T.t, rightSidePoly.elements[ar].powerStr, 0.0001);
                        MCExpression.doOperation(out recentStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, cosStr, recentStr);
                        if (MCScalar.abs(mcSc_Ci) == 1d)
                        {
                            if (mcSc_Ci.d_value < 0d)
                            {
                                MCExpression.doOperation(out recentStr, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, recentStr, null);
                            }
                        }
                        else
                        {
                            MCExpression.doOperation(out recentStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcSc_Ci.name, recentStr);
                        }
                        MCExpression.doOperation(out rcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStr, recentStr);
                        Ci_scalarList.Add(mcSc_Ci);
                    }
                }

                // Drops constants whose names don't occur in rcStr (the ±1 cases) and renumbers
                // the rest consecutively through getCiName, renaming them inside rcStr too.
                // Example: factors 2, 1 and 0.5 at indices 0, 1 and 2 leave two constants, the
                // last renamed from index 2 to index 1. ar-- keeps the loop on the element that
                // moved into the removed slot.
                for (int ar = 0; ar < Ci_scalarList.Count; ar++)
                {
                    MCScalar mcScC = Ci_scalarList[ar];
                    if (!MCExpression.containsSymbol(mcScC.name, rcStr))
                    {
                        Ci_scalarList.RemoveAt(ar--);
                        continue;
                    }
                    string cdStr = MCDglAnsatzVerf.getCiName(T, Ci_beginIndex, 0, ar);
                    if (string.Compare(mcScC.name, cdStr) != 0)
                    {
                        MCExpression.exchangeSymbols(ref rcStr, mcScC.name, cdStr);
                        mcScC.name = cdStr;
                    }
                }
                mcAddFct_yp = new MCAddDglFct("yP");
                mcAddFct_yp.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL;
                mcAddFct_yp.mcFct.fctStr = rcStr;
                mcAddFct_yp.mcScalarList = Ci_scalarList;
                return mcSe;
            }
            /// <summary>
            /// Variation of parameters for the rest rt. It builds the Wronski matrix W of the basis
            /// functions in yh, replaces column i by the unit vector (0,…,0,1) to get W_i, and sets
            /// yp = Σ y_i*∫ det(W_i)/det(W)*rt dt, which is Cramer's rule for the parameters'
            /// derivatives. Example for order 2: det(W_0) = -y2, so the first term is y1*∫
            /// -y2*rt/det(W) dt.
            /// </summary>
            public MCSolutionError solveRestWithWronski(out MCAddDglFct mcAddFct_yp, MCAddDglFct mcAddFct_yh, string rt, List<MCScalar> Ci)
            {
                MCSolutionError mcSe = MCSolutionError.NO_ERROR;
                mcAddFct_yp = null;
                MCOptions mcOpts = MCOptions.getMainOptionElement();

                //
                // Erstelle eine neue FctScalarList für die partikuläre Lösung aus der homogenen (selbes Vorgehen wie bei der 
                // symbolischen Berechnung der Konstanten bei der vollständigen Lösung. Diesmal jedoch ohne Konstanten
                //

                mcAddFct_yp = new MCAddDglFct("yP");
                mcAddFct_yp.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL;
                mcAddFct_yp.mcScalarList = new List<MCScalar>();
                // yP starts from copies of yh's scalars with the constants Ci removed, so the ω, α
                // and λ values stay defined while the constants don't; substituteFlag is set on
                // each kept copy.
                foreach (MCScalar mcSc in mcAddFct_yh.mcScalarList)
                {
                    mcAddFct_yp.mcScalarList.Add(mcSc.getCopy());
                }
                foreach (MCScalar mcSc in Ci)
                {
                    mcAddFct_yp.mcScalarList.RemoveAll(x => string.Compare(x.name, mcSc.name) == 0);
                }
                foreach (MCScalar mcSc in mcAddFct_yp.mcScalarList)
                {
                    mcSc.substituteFlag = true;
                }
                // The evaluator's list is the owner's scalars, with same-named entries replaced by
                // these copies and by the Ci scalars themselves.
                List<MCScalar> w_ScalarList = new List<MCScalar>(T.mcScalarList);
                foreach (MCScalar mcSc in mcAddFct_yp.mcScalarList)
                {
                    w_ScalarList.RemoveAll(x => string.Compare(x.name, mcSc.name) == 0);
                    w_ScalarList.Add(mcSc);
                }
                foreach (MCScalar mcSc in Ci)
                {
                    w_ScalarList.RemoveAll(x => string.Compare(x.name, mcSc.name) == 0);
                    w_ScalarList.Add(mcSc);
                }
                string tmpStr;

                MCFct _yh = new MCFct("yh", mcAddFct_yh.mcFct.fctStr);
                // This replaces the owner's shared evaluator; later steps such as
                // buildFullSolution build their own from mcScalarList.
                T.mcExpressionEval = new MCExpressionEval(w_ScalarList, null, null);
                MCExpressionDerivative mcExprDer = new MCExpressionDerivative(T.mcExpressionEval);
                MCExpressionSimplify mcExprSimp = new MCExpressionSimplify(T.mcExpressionEval);

                //
                // Erstelle aus dieser homogenen Lösung die Wronski-Matrix und berechne die Determinante dieser
                //

                int order = Ci.Count;
                // The basis size is the number of constants, and it must equal the order for W to
                // be square.
                if (T.mcDglFct.nth_order != order) return MCSolutionError.INCONSISTENT_SIZE_OF_MATRIXDATA;
                MCMat mcMatW = new MCMat("W", order, order);
                MCMat.emptyFill(mcMatW);
                tmpStr = _yh.fctStr;
                for (int k = 0; k < mcMatW.columns; k++)
                {

                    // Peels yh as a polynomial in each constant, in Ci order: the coefficient of
                    // Ci[k] is the basis function y_k for row 0, and the constant part carries on
                    // to the next column. A constant that doesn't appear with power 1 throws.
                    MCPolynom mcPol = new MCPolynom(T.mcExpressionEval, tmpStr, Ci[k].name);
                    if (!mcPol.isPolynom(true) || !mcPol.elements[0].isOfPower(1d))
                        throw new Exception("Fehler in der Analyse der homogenen Lösung!\r\nKonstante [" + Ci[k].name + "] nicht gefunden!");
                    mcMatW.m[0, k] = new MCScalar("yh0" + k.ToString(), mcPol.elements[0].coeffStr);
                    tmpStr = mcPol.elements.Count > 1 ? mcPol.elements[1].coeffStr : "0";
                    // Row i is the derivative of row i-1, so W[i,k] = y_k^(i).
                    for (int i = 1; i < mcMatW.rows; i++)
                    {
                        MCExpressionDerivative.MCDerResult mcDr = mcExprDer.derive(mcMatW.m[i - 1, k].str_value, T.t, true, true);
                        if (!mcDr.isString())
                        {
                            throw new Exception("[" + i.ToString() + "]-te Ableitung der homogenen Lösung liefert keinen Funktions-String! - Spalte [" + k.ToString() + "]");
                        }
                        mcMatW.m[i, k] = new MCScalar("yh" + i.ToString() + k.ToString(), mcDr.str);
                    }
                }
                MCScalar mcSc_detW = new MCScalar("detW", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                // Symbolic determinant using the option tolerance, simplified through mcExprSimp;
                // any matrix error throws.
                MCMat.MCMatError mcRcMat = MCMat.determinant(mcMatW, ref mcSc_detW, MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC, mcOpts.toleranceForDeterminant, mcExprSimp);
                if (mcRcMat != MCMat.MCMatError.NOERROR) throw new Exception("Fehler [" + mcRcMat.ToString() + "] in Determinantenberechnung von W, der Wronski-Matrix!");

                //
                // Erstelle nun die Unterdeterminanten-Matrizen Wi aus W, berechne deren Determinanten und setze diese
                // in Ci=Ai berechnen formel ein
                //

                MCScalar[] mcSc_detWs = new MCScalar[order];
                // A copy is edited column by column. orgVec saves the current column and restores
                // it before the next one, so only one column is replaced at a time.
                MCMat mcMat_x = mcMatW.getCopy();
                MCMat orgVec;
                MCScalar mcSc_ONE = new MCScalar(1d);
                MCScalar mcSc_NULL = new MCScalar(0d);
                orgVec = new MCMat("orgVec", order, 1);
                MCMat.emptyFill(orgVec);
                for (int i = 0; i < mcMat_x.columns; i++)
                {
                    for (int k = 0; k < mcMat_x.rows; k++)
                    {
                        orgVec.m[k, 0] = mcMat_x.m[k, i];
                        // The 1 sits in the last row because rt is the right side of the equation
                        // for the highest derivative.
                        mcMat_x.m[k, i] = (k == mcMat_x.rows - 1) ? mcSc_ONE : mcSc_NULL;
                    }
                    mcSc_detWs[i] = new MCScalar("detW" + i.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    mcRcMat = MCMat.determinant(mcMat_x, ref mcSc_detWs[i], MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC, mcOpts.toleranceForDeterminant, mcExprSimp);
                    if (mcRcMat != MCMat.MCMatError.NOERROR) throw new Exception("Fehler [" + mcRcMat.ToString() + "] in Determinantenberechnung von W" + i.ToString() + ", der Unterdeterminante Nr. [" + i.ToString() + "] der Wronski-Matrix!");
                    for (int u = 0; u < mcMat_x.rows; u++) mcMat_x.m[u, i] = orgVec.m[u, 0];
                }

                //
                // Determinanten der Unterdeterminanten fertig, diese in Berechnungsformel einstezen
                // und schlußendliche Berechnung vornehmen!
                //
                MCExpressionPlausibility mcPlb = new MCExpressionPlausibility(T.mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                MCExpressionIntegration mcExprInt = new MCExpressionIntegration(T.mcExpressionEval);
                string[] Ici = new string[order];
                for (int i = 0; i < order; i++)
                {
                    // u_i' = det(W_i)/det(W)*rt is integrated without an added constant; if any
                    // part can't be integrated, the whole yP fails.
                    MCExpression.doOperation(out string rcStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, mcSc_detWs[i].getStringValue(), mcSc_detW.getStringValue());
                    MCExpression.doOperation(out rcStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, rcStr, rt);
                    MCIntegration.MCIntegrationReturnCode mcItc = MCIntegration.doSymbolicUnbestimmteSkalareIntegration(out string intStr, mcExprInt, rcStr, T.t);
                    if (mcItc == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                    {
                        mcAddFct_yp = null;
                        return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                    }
                    // Row 0 of column i is y_i itself, so each summand is y_i times ∫u_i'.
                    MCExpression.doOperation(out Ici[i], MCExpression.MCExprSymbolicOp.MCOP_MUL, mcMatW.m[0, i].getStringValue(), intStr);
                }
                mcAddFct_yp.mcFct = new MCFct("yp");
                string intResultStr = "0";
                for (int i = 0; i < order; i++)
                {
                    MCExpression.doOperation(out intResultStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, intResultStr, Ici[i]);
                }
                // The summands are added, simplified and plausibility-checked to form yP's
                // function string.
                intResultStr = mcExprSimp.simplify(intResultStr).simplified_Str;

                mcAddFct_yp.mcFct.fctStr = mcPlb.checkPlausibility(intResultStr);
                if (mcAddFct_yp == null)
                    return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;

                return mcSe;
            }
        }
        /// <summary>
        /// Solver for y'' + y'/t + (k2 - ν²/t²)*y = 0 as matched by checkForBessel, with ν in
        /// nthOrder and k2 the constant term. Unlike the other paths, it returns the full solution
        /// directly, fitting its two constants to the two initial values.
        /// </summary>
        private class MCBessel
        {
            MCDglNGew T;
            public double nthOrder;
            public MCScalar k2;
            public MCBessel(MCDglNGew mcDNG, double n, MCScalar kq2)
            {
                T = mcDNG;
                nthOrder = n;
                k2 = kq2;
            }
            /// <summary>
            /// Picks the Bessel pair by the sign of k2: positive real gives Jn and Nn, negative
            /// real gives In and Kn, and complex gives Jn and Nn with a complex argument. A real k2
            /// of zero matches none and returns UNSOLVED_COMPLETE_SOLUTION. The argument is _a*t
            /// with _a = sqrt(|k2|), written without _a when |k2| is 1. Example: k2 = 4 and ν = 3
            /// give _C1*Jn(_n,_a*t) + _C2*Nn(_n,_a*t) with _a = 2.
            /// </summary>
            public MCSolutionError solveBesselsHomogeneousEquation(out MCAddDglFct mcAddFct_yhp, out List<MCScalar> Ci)
            {
                MCSolutionError mcSe = MCSolutionError.NO_ERROR;
                mcAddFct_yhp = null;
                Ci = new List<MCScalar>();
                MCScalar alpha = null;
                MCScalar mcScN = new MCScalar("_n", nthOrder, MCScalar.MCScalarType.INTERMEDIATE);
                string bessel_1 = "0", bessel_2 = "0";
                if(k2.isReal() && k2.d_value > 0d)
                {
                    if (k2.d_value == 1d)
                    {
                        bessel_1 = "Jn(_n," + T.t + ")";
                        bessel_2 = "Nn(_n," + T.t + ")";
                    }
                    else
                    {
                        alpha = new MCScalar("_a", Math.Sqrt(k2.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                        bessel_1 = "Jn(_n,_a*" + T.t + ")";
                        bessel_2 = "Nn(_n,_a*" + T.t + ")";
                    }
                }
                else if (k2.isReal() && k2.d_value < 0d)
                {
                    if (k2.d_value == -1d)
                    {
                        bessel_1 = "In(_n," + T.t + ")";
                        bessel_2 = "Kn(_n," + T.t + ")";
                    }
                    else
                    {
                        alpha = new MCScalar("_a", Math.Sqrt(-k2.d_value), MCScalar.MCScalarType.INTERMEDIATE);
                        bessel_1 = "In(_n,_a*" + T.t + ")";
                        bessel_2 = "Kn(_n,_a*" + T.t + ")";
                    }
                }
                else if (k2.isComplex())
                {
                    // For complex k2, System.Numerics.Complex.Sqrt gives the principal square root
                    // as _a.
                    alpha = new MCScalar("_a", System.Numerics.Complex.Sqrt(k2.z_value), MCScalar.MCScalarType.INTERMEDIATE);
                    bessel_1 = "Jn(_n,_a*" + T.t + ")";
                    bessel_2 = "Nn(_n,_a*" + T.t + ")";
                }
                else
                {
                    return MCSolutionError.UNSOLVED_COMPLETE_SOLUTION;
                }
                // _n and _a are added to the shared evaluator so that the derivatives and the
                // matrix evaluation below can resolve them.
                if (mcScN != null) T.mcExpressionEval.addToSymbolList(mcScN, true);
                if (alpha != null) T.mcExpressionEval.addToSymbolList(alpha, true);
                MCExpressionDerivative mcExpressionDerivative = new MCExpressionDerivative(T.mcExpressionEval);
                MCExpressionDerivative.MCDerResult mcDrB1 = mcExpressionDerivative.derive(bessel_1, T.t, true, true);
                if (!mcDrB1.isString()) throw new Exception("Fehler beim Ableiten der 1. Bessel-Fkt. [" + MCExpression.limitedOnEPSL(bessel_1) + "] zwecks Bestimmung der Konstanten!");
                string dB1str = mcDrB1.str;

                MCExpressionDerivative.MCDerResult mcDrB2 = mcExpressionDerivative.derive(bessel_2, T.t, true, true);
                if (!mcDrB2.isString()) throw new Exception("Fehler beim Ableiten der 2. Bessel-Fkt. [" + MCExpression.limitedOnEPSL(bessel_2) + "] zwecks Bestimmung der Konstanten!");
                string dB2str = mcDrB2.str;

                MCMat.MCMatError mcRcMat;

                MCMat mcSolMat = new MCMat("BesselSolSystemMat", 2, 2);
                mcSolMat.m[0, 0] = new MCScalar("1.Bessel", bessel_1);
                mcSolMat.m[0, 1] = new MCScalar("2.Bessel", bessel_2);
                mcSolMat.m[1, 0] = new MCScalar("d/dx 1.Bessel", dB1str);
                mcSolMat.m[1, 1] = new MCScalar("d/dx 2.Bessel", dB2str);
                // evalMat evaluates both functions and their derivatives with the evaluator's
                // current values, so the two rows describe y and y' at the value stored for t.
                mcRcMat = MCMatSymbolic.evalMat(T.mcExpressionEval, mcSolMat);
                if (mcRcMat != MCMat.MCMatError.NOERROR) throw new Exception("Matrix-Fehler [" + mcRcMat.ToString() + "] beim Berechnen der Matrixwerte zur Konstantenbestimmung!");

                // Exactly two initial values are required, one per matrix row.
                if(T.mcDglFct.y0.Length!=2) throw new Exception("Fehler in der Anzahl der Anfangsbedingungen für die Besselsche Lösung: ["+ T.mcDglFct.y0.Length.ToString()+"]!=2");
                MCMat anfBed = new MCMat("AnfBed", 2, 1);
                anfBed.m[0, 0] = T.mcDglFct.y0[0];
                anfBed.m[1, 0] = T.mcDglFct.y0[1];

                MCMat xSol = new MCMat("xSol");
                // Solves [B1 B2; B1' B2'] * (C1, C2) = (y0[0], y0[1]) for the constants.
                mcRcMat = MCMat.solve(mcSolMat, xSol, anfBed);
                if (mcRcMat != MCMat.MCMatError.NOERROR) throw new Exception("Matrix-Fehler [" + mcRcMat.ToString() + "] beim Lösen des Gleichungssystems für die Konstantenbestimmung aus den Anfangswerten!");

                mcAddFct_yhp = new MCAddDglFct("yF");
                mcAddFct_yhp.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL;
                mcAddFct_yhp.mcScalarList = new List<MCScalar>();
                string param;
                int ni = 1;
                string homRcStr = "0";


                if (mcScN != null) mcAddFct_yhp.mcScalarList.Add(mcScN);
                if (alpha != null) mcAddFct_yhp.mcScalarList.Add(alpha);
                // Each constant is created with its solved value, so yF carries numbers rather
                // than free constants.
                MCScalar Ci_Sc = new MCScalar("_C" + ni.ToString(), xSol.m[0, 0]);
                param = Ci_Sc.name + "*" + bessel_1;

                MCExpression.doOperation(out homRcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, homRcStr, param);
                mcAddFct_yhp.mcScalarList.Add(Ci_Sc);
                Ci.Add(Ci_Sc);
                ni++;
                Ci_Sc = new MCScalar("_C" + ni.ToString(), xSol.m[1, 0]);
                param =  Ci_Sc.name + "*" + bessel_2;

                MCExpression.doOperation(out homRcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, homRcStr, param);
                mcAddFct_yhp.mcScalarList.Add(Ci_Sc);
                Ci.Add(Ci_Sc);
                ni++;
                mcAddFct_yhp.mcFct.fctStr = homRcStr;
                if (mcAddFct_yhp == null)
                {
                    return MCSolutionError.UNSOLVED_COMPLETE_SOLUTION;
                }
                return mcSe;
            }

        }
        public MCDglNGew() : base() { mcDglFct = null; }
        /// <summary>
        /// Copies a first-, second- or n-th order model into mcDglFct together with its initial
        /// values, and throws for any other type. A first-order model has a single y0 turned into a
        /// scalar; the others get a copy of each initial value.
        /// </summary>
        public MCDglNGew(MVDglGew mvDgl, List<MCScalar> scList) : base(mvDgl)
        {
            if (mvDgl.isDgl1Gew())
            { mcDglFct = new MCDglFct(mvDgl.getPlotYNameString(), mvDgl.nth_order, ((MVDgl1Gew)mvDgl).mcDglFct); mcDglFct.y0[0] = new MCScalar(((MVDgl1Gew)mvDgl).y0); }
            else if (mvDgl.isDgl2Gew()) { mcDglFct = new MCDglFct(mvDgl.getPlotYNameString(), mvDgl.nth_order,new MCFct(string.Empty, ((MVDgl2Gew)mvDgl).buildDglFctStr())); for (int i = 0; i < mvDgl.nth_order; i++) mcDglFct.y0[i] = ((MVDgl2Gew)mvDgl).y0[i].getCopy(); }
            else if (mvDgl.isDglNGew()) { mcDglFct = new MCDglFct(mvDgl.getPlotYNameString(), mvDgl.nth_order, ((MVDglNGew)mvDgl).mcDglFct_F); for (int i = 0; i < mvDgl.nth_order; i++) mcDglFct.y0[i] = ((MVDglNGew)mvDgl).y0[i].getCopy(); }
            else throw new Exception("Noncompatible Assignment! - Zuweisung eines anderen Objekts als eine Dgl. 1, 2 oder n-ter Ordnung!\r\n\nEs ist nicht möglich diese Daten auszuwerten!\r\n");

            // Seeds the scalar list with t set to x0, each derivative y..y^(n-1) set to its
            // initial value, and y^(n) set to 0, so expressions can be evaluated at the start
            // point. buildFullSolution and the Bessel solver read these values.
            mcScalarList.Add(new MCScalar(t, x0, MCScalar.MCScalarType.INTERMEDIATE));
            for (int i = 0; i < mvDgl.nth_order; i++)
                mcScalarList.Add(new MCScalar(mcDglFct.getDiff_N_name(i), mcDglFct.y0[i]));
            mcScalarList.Add(new MCScalar(mcDglFct.getDiff_N_name(mvDgl.nth_order), 0.0, MCScalar.MCScalarType.INTERMEDIATE));
            // Extra scalars are added as copies, skipping any that List.Contains already finds.
            foreach (MCScalar mcSc in scList)
                if (!mcScalarList.Contains(mcSc)) mcScalarList.Add(mcSc.getCopy());
            mcExpressionEval = new MCExpressionEval(mcScalarList, null, null);
        }
        public override MCDglGewType getDglGewType() { return MCDglGewType.DGLNGEW; }
        /// <summary>
        /// Splits the stored function into the linear form Σ coeff[i]*x[i] = rt, with x[0] the
        /// highest derivative. Each step views the remaining string as a polynomial in x[i]; it
        /// must be a*x + rest, a*x alone or a constant, and the rest carries on. Anything else,
        /// e.g. y^2, returns false. The final leftover is negated into rt. Example:
        /// y''+3*y'+2*y-sin(t) gives coeff 1, 3, 2 and rt sin(t).
        /// </summary>
        bool makeLinear()
        {
            bool bBackVal = true;
            mcDglFct.mcLinearDglFct = new MCLinearDglFct(mcDglFct.nth_order + 1);
            string[] strs = mcDglFct.mcLinearDglFct.coeff;
            string[] xStrs = mcDglFct.mcLinearDglFct.xik;
            // xik[i] is the name of derivative n-i, so index 0 is y^(n) and the last index is y.
            for (int i = 0; i < xStrs.Length; i++)
                xStrs[i] = mcDglFct.getDiff_N_name(xStrs.Length - (i + 1));

            string rcStr = mcDglFct.mcOrgFct.fctStr;
            for (int i = 0; i < xStrs.Length; i++)
            {
                // Once nothing is left, every lower derivative gets coefficient "0" without
                // building a polynomial.
                if (string.Compare(rcStr, "0") == 0) strs[i] = "0";
                else
                {
                    // Coefficients peeled here may still contain other derivatives or y;
                    // checkIfLinear tests for that afterwards.
                    MCPolynom mcPol = new MCPolynom(mcExpressionEval, rcStr, xStrs[i]);
                    if (mcPol.isPolynom(true))
                    {
                        if (mcPol.elements.Count == 2 && mcPol.elements[0].isOfPower(1) && mcPol.elements[1].isOfPower(0))
                        { strs[i] = mcPol.elements[0].coeffStr; rcStr = mcPol.elements[1].coeffStr; }
                        else if (mcPol.elements.Count == 1 && mcPol.elements[0].isOfPower(1d))
                        { strs[i] = mcPol.elements[0].coeffStr; rcStr = "0"; }
                        else if (mcPol.elements.Count == 1 && mcPol.elements[0].isOfPower(0d))
                        { strs[i] = "0"; rcStr = mcPol.elements[0].coeffStr; }
                        else return false;
                    }
                    else return false;
                }
            }
            MCExpression.doOperation(out mcDglFct.mcLinearDglFct.rt, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, rcStr, null);
            return bBackVal;
        }
        /// <summary>
        /// Rejects the form when any coefficient or rt still depends on y or one of its
        /// derivatives; e.g. y*y' leaves the coefficient y for y'. It reads mcLinearDglFct, so
        /// makeLinear must have run first.
        /// </summary>
        bool checkIfLinear()
        {
            bool linear = true;
            string[] strs = mcDglFct.mcLinearDglFct.coeff;
            string[] xStrs = mcDglFct.mcLinearDglFct.xik;
            for (int i = 0; i < strs.Length; i++)
                for (int j = 0; j < xStrs.Length; j++)
                    if (!mcExpressionEval.isReallyIndependentOf(strs[i], xStrs[j])) return false;
            for (int i = 0; i < xStrs.Length; i++)
                if (!mcExpressionEval.isReallyIndependentOf(mcDglFct.mcLinearDglFct.rt, xStrs[i])) return false;
            return linear;
        }
        /// <summary>
        /// Constant means independent of t only; rt may still depend on t.
        /// </summary>
        bool hasConstantCoefficients()
        {
            bool hcc = true;
            string[] strs = mcDglFct.mcLinearDglFct.coeff;
            for (int i = 0; i < strs.Length; i++)
                if (!mcExpressionEval.isReallyIndependentOf(strs[i], t)) return false;
            return hcc;
        }
        /// <summary>
        /// Gets karakteristic Polynom of 'this' Dgl
        /// </summary>
        /// <returns></returns>
        MCPolynom getCharacteristicPolynom()
        {
            // Replaces each derivative y^(k) by λ^k: coeff[i] belongs to derivative n-i, so it
            // gets λ^(n-i). Example: coeff 1, 3, 2 gives λ² + 3λ + 2. _λ is registered in the
            // shared evaluator, and null is returned when the sum isn't a polynomial in _λ.
            MCPolynom ch_Pol;
            string[] strs = mcDglFct.mcLinearDglFct.coeff;
            string _gesString = "0";
            for (int i = 0; i < strs.Length; i++)
            {
                MCExpression.doOperation(out string mulStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, strs[i], MCExpression.getPowerFunctionString("_λ", (double)(strs.Length - (i + 1)), MCDglGew.Const_BesselsN_GanzzahlTolerance));
                MCExpression.doOperation(out _gesString, MCExpression.MCExprSymbolicOp.MCOP_PLUS, _gesString, mulStr);
            }
            MCScalar mcScSymbolM = new MCScalar("_λ", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            mcExpressionEval.addToSymbolList(mcScSymbolM, true);
            ch_Pol = new MCPolynom(mcExpressionEval, _gesString, "_λ");
            if (!ch_Pol.isPolynom(true))
            { return null; }
            
            return ch_Pol;
        }
        /// <summary>
        /// True only when root finding reports no error and returns at least one root; its
        /// parameters come from the main option element.
        /// </summary>
        bool getSolutionsOfChPolynom(out List<MCScalar> solutions, MCPolynom mcPolynom)
        {
            MCPolynom.MCZeroDetectionParameters mcZDP = new MCPolynom.MCZeroDetectionParameters();
            mcZDP.getParamsForZeroDetection(MCOptions.getMainOptionElement());
            return ((mcPolynom.getNullstellen(out solutions,mcZDP)==MCPolynom.MCPolynomZeroDetectionError.NO_ERROR)&&solutions!=null&&solutions.Count>0);
        }
        /// <summary>
        /// Constant-coefficient counterpart of the Euler builder: a real root λ gives
        /// _Ck*exp(_λk*t), a complex pair α±iω gives exp(α*t)*(A*cos(ω*t) + B*sin(ω*t)), and
        /// repeats gain a factor t^k. Example: roots -1±2i give _A1*exp(α1*t)*cos(ω1*t) +
        /// _B1*exp(α1*t)*sin(ω1*t), with α1 = -1 and ω1 = 2 stored as scalars. Constants go into Ci
        /// in string order.
        /// </summary>
        MCAddDglFct buildHomogeneousSolution(List<MCScalar> lambdaSolutions, out List<MCScalar> Ci)
        {
            MCAddDglFct mcAddFct_yh = new MCAddDglFct("yH");
            mcAddFct_yh.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_HOM_SOL;
            int ni = 1;
            string homRcStr = "0", cosStr, sinStr;
            MCScalar lastSolution = null;
            int logCounter = 0;
            Ci = new List<MCScalar>();
            foreach (MCScalar mcSc in lambdaSolutions)
            {
                if (mcSc.isComplex() && mcSc.z_value.Imaginary < 0.0) continue; //solution shall only be included once
                if (mcSc.isComplex())
                {
                    MCScalar Ai = new MCScalar("_A" + ni.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    MCScalar Bi = new MCScalar("_B" + ni.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    // The ω and α names use the class constants Const_omHom and Const_alphaHom
                    // with the root index appended.
                    MCScalar omi = new MCScalar(Const_omHom + ni.ToString(), Math.Abs(mcSc.z_value.Imaginary), MCScalar.MCScalarType.INTERMEDIATE);
                    MCScalar alpha_i = null;
                    string alpha_str = string.Empty;
                    if (Math.Abs(mcSc.z_value.Real) > 1e-15)
                    {
                        alpha_i = new MCScalar(Const_alphaHom + ni.ToString(), mcSc.z_value.Real, MCScalar.MCScalarType.INTERMEDIATE);
                        alpha_str = "*exp("+alpha_i.name+"*"+t+")";
                    }
                    // Same repeat test as the Euler builder; only the previous root is compared,
                    // so equal roots must be adjacent in lambdaSolutions.
                    if (lastSolution != null && ((MCScalar.abs(mcSc) > 0.02) && !(MCVarious.deltaPrecision(mcSc, lastSolution, 0.0002)) || (MCScalar.abs(mcSc - lastSolution) < 1e-10)))
                    {
                        logCounter++;
                        cosStr = Ai.name + "*" + MCExpression.getPowerFunctionString(t, logCounter, Const_BesselsN_GanzzahlTolerance) + alpha_str +
                            "*cos(" + omi.name + "*" + t + ")";
                        sinStr = Bi.name + "*" + MCExpression.getPowerFunctionString(t, logCounter, Const_BesselsN_GanzzahlTolerance) + alpha_str +
                            "*sin(" + omi.name + "*" + t + ")";
                    }
                    else
                    {
                        cosStr = Ai.name + alpha_str + "*cos(" + omi.name + "*" + t + ")";
                        sinStr = Bi.name + alpha_str + "*sin(" + omi.name + "*" + t + ")";
                        logCounter = 0;
                    }
                    MCExpression.doOperation(out string newStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, cosStr, sinStr);
                    MCExpression.doOperation(out homRcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, homRcStr, newStr);
                    mcAddFct_yh.mcScalarList.Add(Ai);
                    mcAddFct_yh.mcScalarList.Add(Bi);
                    if (alpha_i != null) mcAddFct_yh.mcScalarList.Add(alpha_i);
                    mcAddFct_yh.mcScalarList.Add(omi);
                    Ci.Add(Ai);
                    Ci.Add(Bi);
                    ni++;
                    lastSolution = mcSc;
                }
                else if (mcSc.isReal())
                {
                    MCScalar Ci_Sc = new MCScalar("_C" + ni.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    MCScalar mui = new MCScalar("_λ" + ni.ToString(), mcSc.d_value, MCScalar.MCScalarType.INTERMEDIATE);

                    if (lastSolution != null && ((MCScalar.abs(mcSc) > 0.02) && !(MCVarious.deltaPrecision(mcSc, lastSolution, 0.0002)) || (MCScalar.abs(mcSc - lastSolution) < 1e-10)))
                    {
                        logCounter++;
                        // A repeated real root gets t^k times its exponential; e.g. roots 2, 2
                        // give _C1*exp(_λ1*t) + _C2*t*exp(_λ2*t).
                        cosStr = Ci_Sc.name + "*" + MCExpression.getPowerFunctionString(t, logCounter, Const_BesselsN_GanzzahlTolerance) + "*exp(" + 
                            mui.name + "*" + t + ")";
                    }
                    else
                    {
                        cosStr = Ci_Sc.name + "*exp(" + mui.name + "*" + t + ")";
                        logCounter = 0;
                    }
                    MCExpression.doOperation(out homRcStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, homRcStr, cosStr);
                    mcAddFct_yh.mcScalarList.Add(Ci_Sc);
                    mcAddFct_yh.mcScalarList.Add(mui);
                    Ci.Add(Ci_Sc);
                    ni++;
                    lastSolution = mcSc;
                }
                else throw new Exception("Unexpected case! Lösungs-Skalar des charakteristischen Polynoms weder komplex noch reell!");
            }
            mcAddFct_yh.mcFct.fctStr = homRcStr;
            return mcAddFct_yh;
        }
        /// <summary>
        /// Fits the constants Ci of yh + yp to the initial values. For row i, the i-th derivative
        /// of the sum is peeled as a polynomial in each constant: the factor of each constant goes
        /// into the matrix, and the leftover is evaluated into y0[i] minus that value. Solving
        /// gives numbers, written into copies of the constants in yF's scalar list, while the
        /// string keeps their names. Returns null if either input is null.
        /// </summary>
        MCAddDglFct buildFullSolution(MCAddDglFct mcAddFct_yh, List<MCScalar> Ci,  MCAddDglFct mcAddFct_yp)
        {
            if (mcAddFct_yh == null || mcAddFct_yp == null) return null;
            //
            // Erstelle eine neue FctScalarList für die vollständige Lösung aus der homogenen und partikulären
            // mit der berechneten Anzahl von zu bestimmenden Konstanten
            //

            MCAddDglFct mcAddFct_yF = new MCAddDglFct("yF");
            mcAddFct_yF.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL;
            mcAddFct_yF.mcScalarList = new List<MCScalar>();
            // yH's scalars are copied, and yP's scalars then replace any with the same name.
            foreach (MCScalar mcSc in mcAddFct_yh.mcScalarList)
            {
                mcAddFct_yF.mcScalarList.Add(mcSc.getCopy());
            }
            foreach (MCScalar mcSc in mcAddFct_yp.mcScalarList)
            {
                mcAddFct_yF.mcScalarList.RemoveAll(x => string.Compare(x.name, mcSc.name) == 0);
                mcAddFct_yF.mcScalarList.Add(mcSc.getCopy());
            }
            // The fitting evaluator uses the owner's scalars, so t and the derivative values come
            // from the constructor, with the solution's scalars replacing same-named entries. It
            // also becomes mcExpressionEval for later calls.
            List<MCScalar> fullAddDgl_YPS = new List<MCScalar>(mcScalarList);
            foreach (MCScalar mcSc in mcAddFct_yF.mcScalarList)
            {
                fullAddDgl_YPS.RemoveAll(x => string.Compare(x.name, mcSc.name) == 0);
                fullAddDgl_YPS.Add(mcSc);
            }
            MCExpression.doOperation(out string tmpStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcAddFct_yh.mcFct.fctStr, mcAddFct_yp.mcFct.fctStr);

            MCFct _yhp = new MCFct("yhp", tmpStr);
            mcExpressionEval = new MCExpressionEval(fullAddDgl_YPS, null, null);
            MCExpressionDerivative mcExprDer = new MCExpressionDerivative(mcExpressionEval);

            // Derivatives 0..n-1 only, one per initial value; the matrix uses the first Ci.Count
            // of them.
            MCFct[] fctDeriv = new MCFct[mcDglFct.nth_order];
            fctDeriv[0] = new MCFct("yhpdi0", tmpStr);
            MCExpressionDerivative.MCDerResult mcDr;
            for (int i = 1; i < fctDeriv.Length; i++)
            {
                fctDeriv[i] = new MCFct("yhpdi" + i.ToString());
                mcDr = mcExprDer.derive(fctDeriv[i - 1].fctStr, t, true, true);
                if (!mcDr.isString())
                    throw new Exception("Ableitung der vollständigen Lösung liefert keinen Funktions-String!");
                fctDeriv[i].fctStr = mcDr.str;
            }
            //
            // Erstelle aus dieser vollständigen Lösung die Koeffizientenmatrix für den Koeffizientenvergleich
            //
            MCMat mcMatWys;
            MCMat mcMatC;
            MCMat mcMatRightSide;
            mcMatWys = new MCMat("A", Ci.Count, Ci.Count, false);
            mcMatC = new MCMat("CVec", Ci.Count, 1, false);
            mcMatRightSide = new MCMat("rightVec", Ci.Count, 1, false);
            MCMat.emptyFill(mcMatWys);
            MCMat.emptyFill(mcMatC);
            MCMat.emptyFill(mcMatRightSide);
            string rowStr;
            for (int i = 0; i < mcMatWys.rows; i++)
            {
                rowStr = fctDeriv[i].fctStr;
                MCPolynom pol = null;
                for (int u = 0; u < mcMatWys.columns; u++)
                {
                    pol = new MCPolynom(mcExpressionEval, rowStr, Ci[u].name);
                    if (pol.isPolynom(true))
                    {
                        // More than two elements means a constant appears other than linearly,
                        // which the coefficient comparison can't handle.
                        if (pol.elements.Count > 2) throw new Exception("Fehler im Koeffizientenvergleich aufgetreten!\r\n\n" +
                            "Bei der [" + i.ToString() + "]-ten Ableitung," + "Koeffizient [" + Ci[u].name + "]\r\nfctStr=[" + MCExpression.limitedOnEPSL(fctDeriv[i].fctStr, 64) + "]\r\nrowStr=[" + MCExpression.limitedOnEPSL(rowStr, 64) +
                            "]\r\nCount=[" + pol.elements.Count +
                            "]\r\npower0=[" + pol.elements[0].powerStr + "]\r\npower1=[" + pol.elements[1].powerStr + "]\r\npower2=[" + pol.elements[2].powerStr + "]");
                        int polStart = 0;
                        // If the constant isn't in this row, its matrix entry keeps the emptyFill
                        // value, and the whole constant part carries on as the leftover.
                        if (pol.elements[0].isOfPower(1d)) { mcMatWys.m[i, u] = pol.elements[0].coefficient; polStart = 1; }
                        rowStr = pol.elements.Count > polStart ? pol.elements[polStart].coeffStr : "0";
                    }
                }
                // The leftover no longer holds constants, so with t at its start value it must
                // evaluate to a real number; otherwise this throws.
                MCSymTab mcST = mcExpressionEval.eval(rowStr);
                if (!mcST.isRealScalar()) throw new Exception("Berechnungsfehler beim Erstellen des Gleichungssystems für den Koeffizientenvergleich bei der Berechnung der vollständigen Lösung!\r\n\n" +
                        "Es ergibt sich ein nicht-reelles Zwischenergebnis!");
                // The right side is y0[i] minus that number; e.g. y(x0) = 3 with a leftover of 1
                // gives 2.
                mcMatRightSide.m[i, 0].getNumericValueFrom(mcDglFct.y0[i] - mcST.mcScalar);
            }

            MCMat.MCMatError mcRcMat = MCMat.solve(mcMatWys, mcMatC, mcMatRightSide);
            if (mcRcMat != MCMat.MCMatError.NOERROR)
            {
                throw new Exception("Matrix-Fehler [" + mcRcMat.ToString() + "] beim Lösen des Gleichungssystems für den Koeffizientenvergleich bei der Berechnung der vollständigen Lösung!");
            }
            for (int i = 0; i < Ci.Count; i++)
            {
                // Constants are looked up by name in yF's list, so the solved values land on the
                // copies there, not on the Ci scalars.
                MCScalar mcSc = mcAddFct_yF.mcScalarList.Find(x => string.Compare(x.name, Ci[i].name) == 0);
                if (mcSc == null)
                {
                    throw new Exception("Fehler nach Koeffizientenvergleich beim Wiederauffinden der Konstanten [" + Ci[i].name + "] aufgetreten!");
                }
                mcSc.getNumericValueFrom(mcMatC.m[i, 0].alterGanzzahlWithTolerance(0.0));
            }
            // The function string is yh + yp with the constant names; their values live only in
            // the scalar list.
            mcAddFct_yF.mcFct = _yhp;
            return mcAddFct_yF;
        }
        /// <summary>
        /// First-order route. A linear equation y' + p*y = rt, where the coefficient of y' is
        /// exactly "1", is solved with the integrating factor: yH = _A1*exp(-∫p), yP =
        /// exp(-∫p)*∫rt*exp(∫p), and yF = yH + yP with _A1 fitted to the initial value. A Bernoulli
        /// equation is first rewritten for v = y^(1-n), and only yF, raised back by 1/(1-n), is
        /// listed. isBernoulli tells computeSolutions not to try the general route.
        /// </summary>
        MCSolutionError computeSolutionsForDgl1(out List<MCAddDglFct> mcAddFctList, out String rcStr, out bool isBernoulli)
        {
            MCSolutionError mcSe = MCSolutionError.NO_ERROR;
            mcAddFctList = new List<MCAddDglFct>();
            MCAddDglFct mcAddFct = null;
            string valStr, exprStr, rightValStr;
            bool linear = false;
            bool hasConstCoeffs = false;
            int nthOrder=1;
            string param, rcStr2;
            isBernoulli = false;
            rcStr = "Die Differentialgleichung [" + name + "] ist eine Dgl. "+mcDglFct.nth_order.ToString()+".Ordnung.\r\n";
            linear = makeLinear();
            // checkIfLinear reads mcLinearDglFct, so it runs only after makeLinear succeeded.
            linear = linear ? checkIfLinear() : false;
            if (linear)
                hasConstCoeffs = hasConstantCoefficients();
            if (linear & hasConstCoeffs)
                rcStr += "\r\nSie ist\r\n\t- linear\r\n\t- mit konstanten Koeffizienten.\r\n";
            else if (linear && !hasConstCoeffs)
                rcStr += "\r\nSie ist\r\n\t- linear\r\n\t- mit nicht-konstanten Koeffizienten.\r\n";
            else if(!linear)
                rcStr += "\r\nSie ist\r\n\t- nicht linear";
            if (mcDglFct.isDgl1Gew())
            {
                MCBernoulli mcB = null;
                if (!linear)
                {
                    isBernoulli = checkForBernoulli(out mcB);
                    if (isBernoulli)
                    {
                        rcStr += "\r\n\t- aber vom Bernoulli-Typ.\r\n";
                        // From y' = f*y + g*y^n, v = y^(1-n) satisfies v' + (n-1)*f*v = (1-n)*g,
                        // and the coefficients and rt are overwritten with that linear form.
                        // Example: n = 3, f = 2, g = t give v' + 4*v = -2*t.
                        string [] ccs = mcDglFct.mcLinearDglFct.coeff;
                        ccs[0] = "1";
                        MCExpression.doOperation(out ccs[1], MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(mcB.n - 1), mcB.fx);
                        MCExpression.doOperation(out mcDglFct.mcLinearDglFct.rt, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(1.0 - mcB.n), mcB.gx);
                        linear = true;
                    }
                    else rcStr += ".\r\n";
                }
                if (linear)
                {
                    // Coefficients are compared as strings, so only a literal "1" passes.
                    if (string.Compare(mcDglFct.mcLinearDglFct.coeff[0], "1") != 0)
                        throw new Exception("Fehler in der ermittelten linearen Dgl.-Funktion. Der Koeffizient von " + mcDglFct.mcLinearDglFct.xik[0] + " ist nicht '1' sondern:\r\n\t["+mcDglFct.mcLinearDglFct.coeff[0]+"]!");
                    MCScalar mcScA = new MCScalar("_A"+nthOrder.ToString(),MCScalar.MCScalarType.INTERMEDIATE,MCScalar.MCScalarValueType.REAL);
                    // _A1 is registered so that integration and plausibility checks treat it as a
                    // symbol.
                    mcExpressionEval.addToSymbolList(mcScA, true);
                    MCExpressionIntegration mcExpressionIntegration = new MCExpressionIntegration(mcExpressionEval);
                    MCExpressionPlausibility mcPlb = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
                    string pos_valStr = mcDglFct.mcLinearDglFct.coeff[1];
                    // negCoeffStr is ∫p; its negation gives the factor exp(-∫p) used in yH and yP,
                    // while exp(∫p) multiplies rt.
                    if(MCIntegration.doSymbolicUnbestimmteSkalareIntegration(out string negCoeffStr, mcExpressionIntegration,pos_valStr, t) == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                    {
                        rcStr += "\r\n- Fehler in der Berechnung der homogenen Lösung!";
                        rcStr += "\r\n\nInformation dazu: Das für die homogene Lösung notwendige Integral von [" + pos_valStr + "] konnte nicht berechnet werden!";
                        return MCSolutionError.UNSOLVED_HOMOGENEOUS_DGL;
                    }
                    MCExpression.doOperation(out string valStrX2, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, negCoeffStr, null);
                    param = "exp(" + valStrX2 + ")";
                    param = mcPlb.checkPlausibility(param);
                    valStrX2 = "exp(" + negCoeffStr + ")";
                    valStrX2 = mcPlb.checkPlausibility(valStrX2);
                    
                    MCExpression.doOperation(out valStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcScA.name, param);
                    valStr = mcPlb.checkPlausibility(valStr);
                    mcAddFct = new MCAddDglFct("yH");
                    mcAddFct.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_HOM_SOL;
                    mcAddFct.mcFct.fctStr = valStr;
                    mcAddFct.mcScalarList.Add(mcScA);
                    // In the Bernoulli case yH and yP describe v, not y, so they are kept off the
                    // list.
                    if (!isBernoulli) mcAddFctList.Add(mcAddFct);

                    rcStr += "\r\n- Die homogene Lösung [" + mcAddFct.yName + "] der Dgl. wurde berechnet.";

                    rightValStr = mcDglFct.mcLinearDglFct.rt;
                    MCExpression.doOperation(out rightValStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, rightValStr, valStrX2);
                    rightValStr = mcPlb.checkPlausibility(rightValStr);
                    string intGStr;
                    if (MCIntegration.doSymbolicUnbestimmteSkalareIntegration(out intGStr, mcExpressionIntegration, rightValStr, t) == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                    {
                        rcStr += "\r\n- Fehler in der Berechnung der partikulären Lösung!";
                        rcStr += "\r\n\nInformation dazu: Das für die partikuläre Lösung notwendige Integral von [" + rightValStr + "] konnte nicht berechnet werden!";
                        return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                    }
                    // A result containing both Sum and Int is retried with sum expansion switched
                    // on in the global options. The saved copy is restored in finally on every
                    // path, including the early return.
                    if(MCExpression.containsSymbol("Sum", intGStr)&& MCExpression.containsSymbol("Int", intGStr))
                    {
                        // Wenn der Ausdruck noch immer ein Sum und ein Int-Ausdruck enthält, könnte ein
                        // einfaches Sum-Aufrufen helfen, den Output zu erhalten.
                        // Hilft es nicht, wird alle Variante wieder zurückgenommen, und intGStr
                        // bleibt wie es ist, wodurch die vorhandenen Fehlermeldungen weiter angewendet werden sollen
                        MCOptions mcOpts = MCOptions.getMainOptionElement();
                        MCOptions mcOptsCopy = mcOpts.getCopy();
                        try
                        {
                            mcOpts.sumExpandIfLimited = true;
                            mcOpts.sumExpandNrOfStepsThreshold = 25;
                            mcOpts.sumExpandIfInfinity = true;
                            mcOpts.sumExpandNrOfStepsIfInfinity = 25;
                            if (MCIntegration.doSymbolicUnbestimmteSkalareIntegration(out intGStr, mcExpressionIntegration, rightValStr, t) == MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION)
                            {
                                rcStr += "\r\n- Fehler in der Berechnung der partikulären Lösung!";
                                rcStr += "\r\n\nInformation dazu: Das für die partikuläre Lösung notwendige Integral von [" + rightValStr + "] konnte nicht berechnet werden!";
                                return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                            }
                        }
                        finally
                        {
                            mcOptsCopy.copyTo(mcOpts);
                        }
                    }
                    // yP is exp(-∫p) times the integral of rt*exp(∫p).
                    MCExpression.doOperation(out exprStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, intGStr, param);
                    exprStr =  mcPlb.checkPlausibility(exprStr);
                    mcAddFct = new MCAddDglFct("yP");
                    mcAddFct.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL;
                    mcAddFct.mcFct.fctStr = exprStr;
                    if (!isBernoulli) mcAddFctList.Add(mcAddFct);
                    rcStr += "\r\n- Die partikuläre Lösung [" + mcAddFct.yName + "] der Dgl. wurde berechnet.";

                    MCExpression.doOperation(out rcStr2, MCExpression.MCExprSymbolicOp.MCOP_PLUS, valStr, exprStr);
                    rcStr2 = mcPlb.checkPlausibility(rcStr2);

                    mcAddFct = new MCAddDglFct("yF");
                    mcAddFct.mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL;
                    mcAddFct.mcFct.fctStr = rcStr2;
                    // A fresh _A1 scalar receives the fitted value and goes into yF's list.
                    mcScA = new MCScalar("_A" + nthOrder.ToString(), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    
                    // yF - y is a polynomial in _A1; its single root makes yF match the initial
                    // value stored under y's name.
                    MCExpression.doOperation(out String fderYStr, MCExpression.MCExprSymbolicOp.MCOP_MINUS, rcStr2, mcDglFct.getDiff_N_name(0));
                    MCScalar detX2Sc = null,detXSc = null;
                    // For Bernoulli, the fit concerns v, so y's stored value y0 is swapped for
                    // y0^(1-n) during the root search and swapped back in finally. Example: n = 2
                    // and y0 = 4 give v0 = 0.25.
                    if (isBernoulli)
                    {
                        mcAddFct.mcFct.fctStr = mcPlb.checkPlausibility(MCExpression.getPowerFunctionString(rcStr2, 1d / (1.0 - mcB.n), Const_BesselsN_GanzzahlTolerance));
                        detXSc = mcScalarList.Find(x => string.Compare(x.name, mcDglFct.getDiff_N_name(0)) == 0);
                        if (detXSc == null || !detXSc.isReal()) throw new Exception("Für die Berechnug der Konstanten A unter der Anfangsbedingung konnte die Variable [" +
                            mcDglFct.getDiff_N_name(0) + "] entweder nicht gefunden werden oder sie ist nicht reell!");
                        detX2Sc = new MCScalar(detXSc.name, Math.Pow(detXSc.d_value,1d-mcB.n), MCScalar.MCScalarType.INTERMEDIATE);
                        mcExpressionEval.exchangeScalars(detXSc, detX2Sc);
                    }
                    try
                    {
                        MCPolynom polY = new MCPolynom(mcExpressionEval, fderYStr, mcScA.name);
                        if (polY.isPolynom(true))
                        {
                            MCPolynom.MCZeroDetectionParameters mcZDP = new MCPolynom.MCZeroDetectionParameters();
                            mcZDP.getParamsForZeroDetection(MCOptions.getMainOptionElement());
                            // Exactly one root is required; zero or several roots leave _A1
                            // without a value and report UNSOLVED_CONSTANTS_FOR_FULL_SOLUTION.
                            if (polY.getNullstellen(out List<MCScalar> rootScalarList, mcZDP) == MCPolynom.MCPolynomZeroDetectionError.NO_ERROR
                                && rootScalarList.Count == 1)
                            { mcScA.getNumericValueFrom(rootScalarList[0].alterGanzzahlWithTolerance(0.0)); }
                            else { mcSe = MCSolutionError.UNSOLVED_CONSTANTS_FOR_FULL_SOLUTION; }
                        }
                        mcAddFct.mcScalarList.Add(mcScA);
                    }
                    finally
                    {
                        if (isBernoulli)
                        {
                            mcExpressionEval.exchangeScalars(detX2Sc, detXSc);
                        }
                    }
                    mcAddFctList.Add(mcAddFct);
                    rcStr += "\r\n- Die vollständige Lösung [" + mcAddFct.yName + "] der Dgl. wurde berechnet.";
                }
                else if(!linear)
                {
                    // This is reached for a first-order equation that is neither linear nor of
                    // Bernoulli type.
                    rcStr += "\r\n\nDie Lösung für eine solche (nicht-lineare) Dgl. kann von MVDgl analytisch nicht berechnet werden!";
                    return MCSolutionError.NO_SOLUTION_FOUND;
                }
            }
            return mcSe;
        }
        /// <summary>
        /// Entry point: fills mcAddFctList with yH, yP and yF (or one full solution for Bessel) and
        /// returns status text in rcStr. For first order, computeSolutionsForDgl1's result is final
        /// when it succeeds or found Bernoulli; otherwise the list is cleared, and the general
        /// classification reruns makeLinear, overwriting the linear form. Each failing stage
        /// appends a message and returns its error code at once, keeping the earlier results in the
        /// list.
        /// </summary>
        public MCSolutionError computeSolutions(out List<MCAddDglFct> mcAddFctList, out String rcStr)
        {
            mcAddFctList = new List<MCAddDglFct>();
            rcStr = string.Empty;
            MCSolutionError mcSe;
            bool hasConstCoeffs, linear;
            if(mcDglFct.isDgl1Gew())
            {
                mcSe = computeSolutionsForDgl1(out mcAddFctList, out rcStr, out bool isBernoulli);
                // A non-short-circuit | on two bools that are already computed, so it acts as a
                // logical or.
                if (mcSe == MCSolutionError.NO_ERROR|isBernoulli)
                    return mcSe;
            }

            mcSe = MCSolutionError.NO_ERROR;
            mcAddFctList.Clear();
            rcStr = "Die Differentialgleichung [" + name + "] ist eine gewöhnliche Dgl. " +
                mcDglFct.nth_order.ToString() + ".Ordnung.\r\n";
            hasConstCoeffs = false;
            linear = makeLinear();
            linear = (linear) ? checkIfLinear() : false;
            if (linear)
                hasConstCoeffs = hasConstantCoefficients();
            string msg = string.Empty;
            if (mcDglFct.isDgl1Gew()||mcDglFct.isDgl2Gew()||mcDglFct.isDglNGew())
            {
                {
                    if (linear & hasConstCoeffs)
                    {
                        rcStr += "\r\nSie ist\r\n\t- linear\r\n\t- mit konstanten Koeffizienten.\r\n";
                        MCPolynom mcCharPol = getCharacteristicPolynom();
                        List<MCScalar> scalarList = null;
                        bool solClosed = false;
                        // The roots of the λ-polynomial feed both the homogeneous solution and,
                        // through solveWithAnsatz, the particular one.
                        if (mcCharPol != null) solClosed = getSolutionsOfChPolynom(out scalarList, mcCharPol);
                        MCAddDglFct mcAddFct_yh = null, mcAddFct_yP = null, mcAddFct_yF = null;
                        List<MCScalar> Ci=null;
                        if (solClosed) mcAddFct_yh = buildHomogeneousSolution(scalarList, out Ci);

                        if (mcAddFct_yh != null)
                        {
                            mcAddFctList.Add(mcAddFct_yh);
                            rcStr += "\r\n- Die homogene Lösung [" + mcAddFct_yh.yName + "] der Dgl. wurde berechnet.";
                        }
                        else
                        {
                            rcStr += "\r\n\nDie homogene Lösung konnte nicht berechnet werden!";
                            return MCSolutionError.UNSOLVED_HOMOGENEOUS_DGL;
                        }

                        MCDglAnsatzVerf.MCAnsatzError ansErr;
                        // The classic ansatz works on rt; the characteristic roots are handed to
                        // solveWithAnsatz below.
                        MCDglAnsatzVerf mcDglAnZerf = new MCDglAnsatzVerf(mcExpressionEval, mcDglFct.mcLinearDglFct.rt, t, MCDglAnsatzVerf.MCAnsatzDglType.CLASSIC_LINEAR);
                        ansErr = mcDglAnZerf.buildAnsatzStructure(ref msg);
                        if (ansErr != MCDglAnsatzVerf.MCAnsatzError.NO_ERROR)
                        {
                            rcStr += "\r\n\nBei der Berechnung der partikulären Lösung trat der Fehler [" + ansErr.ToString() + "] auf!";
                            if (msg.Length > 0) rcStr += "\r\n\nInformation dazu:\r\n["+msg+"]";
                            rcStr += "\r\n\nDie partikuläre Lösung konnte nicht berechnet werden!";
                            return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                        }
                        mcAddFct_yP = mcDglAnZerf.solveWithAnsatz(this, scalarList, ref msg);

                        if (mcAddFct_yP != null)
                        {
                            mcAddFctList.Add(mcAddFct_yP);
                            rcStr += "\r\n- Die partikuläre Lösung [" + mcAddFct_yP.yName + "] der Dgl. wurde berechnet.";
                        }
                        else
                        {
                            rcStr += "\r\n\nDie partikuläre Lösung konnte nicht berechnet werden!";
                            if (msg.Length > 0) rcStr += " Information dazu: " + msg;
                            return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                        }

                        // The constants are fitted only after yH and yP both exist;
                        // buildFullSolution also replaces mcExpressionEval.
                        mcAddFct_yF = buildFullSolution(mcAddFct_yh, Ci, mcAddFct_yP);

                        if (mcAddFct_yF != null)
                        {
                            mcAddFctList.Add(mcAddFct_yF);
                            rcStr += "\r\n- Die vollständige Lösung [" + mcAddFct_yF.yName + "] der Dgl. wurde berechnet.";
                        }
                        else
                        {
                            rcStr += "\r\n\nDie vollständige Lösung konnte nicht berechnet werden!";
                            return MCSolutionError.UNSOLVED_COMPLETE_SOLUTION;
                        }
                    }
                    else if (linear && !hasConstCoeffs)
                    {
                        rcStr += "\r\nSie ist\r\n\t- linear\r\n\t- mit nicht-konstanten Koeffizienten";
                        // Euler is tried before Bessel; checkForEuler needs each coefficient to be
                        // a single term a*t^(-i) or zero.
                        if (checkForEuler(out MCEuler mcEuler))
                        {
                            rcStr += "\r\n\t- und vom Euler-Typ.\r\n";
                            mcSe = mcEuler.solveEulersHomogeneousEquation(out MCAddDglFct mcAddFct_yh, out List<MCScalar> Ci);
                            if (mcAddFct_yh != null)
                            {
                                mcAddFctList.Add(mcAddFct_yh);
                                rcStr += "\r\n- Die homogene Lösung [" + mcAddFct_yh.yName + "] wurde berechnet.";
                            }
                            else
                            {
                                rcStr += "\r\n\nDie homogene Lösung konnte nicht berechnet werden!";
                                return MCSolutionError.UNSOLVED_HOMOGENEOUS_DGL;
                            }
                            mcSe = mcEuler.solveEulersNonHomogeneousEquation(out MCAddDglFct mcAddFct_yp, mcAddFct_yh, Ci,ref msg);
                            if (mcAddFct_yp != null)
                            {
                                mcAddFctList.Add(mcAddFct_yp);
                                rcStr += "\r\n- Die partikuläre Lösung [" + mcAddFct_yp.yName + "] wurde berechnet.";
                            }
                            else
                            {
                                rcStr += "\r\n\nDie partikuläre Lösung konnte nicht berechnet werden!";
                                if (msg.Length > 0) rcStr += "\r\n\nInformation dazu:\r\n[" + msg + "]";
                                return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                            }
                            MCAddDglFct mcAddFct_yF = buildFullSolution(mcAddFct_yh, Ci, mcAddFct_yp);

                            if (mcAddFct_yF != null)
                            {
                                mcAddFctList.Add(mcAddFct_yF);
                                rcStr += "\r\n- Die vollständige Lösung [" + mcAddFct_yF.yName + "] wurde berechnet.";
                            }
                            else
                            {
                                rcStr += "\r\n\nDie vollständige Lösung konnte nicht berechnet werden!";
                                return MCSolutionError.UNSOLVED_COMPLETE_SOLUTION;
                            }
                        }
                        else if(checkForBessel(out MCBessel mcBessel))
                        {
                            rcStr += "\r\n\t- und vom Bessel-Typ.\r\n";
                            // The Bessel path delivers yF directly, so no separate yH, yP or
                            // buildFullSolution step follows.
                            mcSe = mcBessel.solveBesselsHomogeneousEquation(out MCAddDglFct mcAddFct_yhp, out List<MCScalar> Ci);
                            if (mcAddFct_yhp != null && mcSe == MCSolutionError.NO_ERROR)
                            {
                                mcAddFctList.Add(mcAddFct_yhp);
                                rcStr += "\r\n- Die (homogene) vollständige Lösung [" + mcAddFct_yhp.yName + "] wurde berechnet.";
                                // The note about complex results is added when yF's list has a
                                // complex scalar named Const_Bessels_k.
                                if (mcAddFct_yhp.mcScalarList.Find(x => string.Compare(x.name, Const_Bessels_k) == 0)?.isComplex() == true)
                                    rcStr += "\r\n\nHinweis:\r\nDie berechnete Lösung ist eine komplexe Lösung mit auch komplexen Konstanten! Hier in MVDgl werden nur reelle Dgl.'s und Funktionen visualisiert. Mit den 4 komplexen Funktionen Re(), Im(), arg() und abs() ist es möglich den Real-Teil, den Imaginär-Teil, die Phase oder den Absolutbetrag der Lösung anzuzeigen.\r\nEinzelne Werte der komplexen Lösungsfunktion können Sie auch im Online-Rechner des Zusatzfunktionen-Dialogs berechnen lassen.";
                            }
                            else
                            {
                                rcStr += "\r\n\nDie (homogene und) vollständige Lösung konnte nicht berechnet werden!\r\nrc=[" +
                                    mcSe.ToString() + "]";
                                return MCSolutionError.UNSOLVED_COMPLETE_SOLUTION;
                            }
                        }
                        else
                        {
                            rcStr += ".";
                            rcStr += "\r\n\nDie Lösung für eine solche Dgl. (mit nicht-konstanten Koeffizienten und die nicht vom Euler- oder Bessel-Typ ist) kann von MVDgl analytisch nicht berechnet werden!";
                            return MCSolutionError.NO_SOLUTION_FOUND;
                        }
                    }
                    else if (!linear)
                    {
                        rcStr += "\r\nSie ist\r\n\t- nicht linear.";
                        rcStr += "\r\n\nDie Lösung für eine solche (nicht-lineare) Dgl. kann von MVDgl analytisch nicht berechnet werden!";
                        return MCSolutionError.NO_SOLUTION_FOUND;
                    }
                }
            }
            return mcSe;
        }

        /// <summary>
        /// Matches y' + rest, where y' has coefficient "1" and -rest is exactly two terms in y: one
        /// linear (f) and one of real power n (g*y^n), with n neither 0 nor 1. The element order is
        /// checked both ways. Example: y' - 2*y - t*y^3 gives f = 2, g = t and n = 3. The out
        /// object is always created, even when false is returned.
        /// </summary>
        bool checkForBernoulli(out MCBernoulli mcBernoulli)
        {
            mcBernoulli = new MCBernoulli();
            bool bBackVal = true;
            string[] strs = { mcDglFct.getDiff_N_name(1), mcDglFct.getDiff_N_name(0) };
            MCPolynom mcPolF;
            string rightStr = mcDglFct.mcOrgFct.fctStr;
            mcPolF = new MCPolynom(mcExpressionEval, rightStr, strs[0]);
            // Exactly two elements are required, so y' must come with a nonzero rest.
            if (mcPolF.isPolynom(true)&&mcPolF.elements.Count==2&&mcPolF.elements[0].isOfPower(1d)&&string.Compare(mcPolF.elements[0].coeffStr, "1")==0)
                rightStr = mcPolF.elements[1].coeffStr;
            else return false;
            MCExpression.doOperation(out string rightStrRed, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, rightStr, null);
            mcPolF = new MCPolynom(mcExpressionEval, rightStrRed, strs[1]);
            if(mcPolF.isPolynom(true))
            {
                if(mcPolF.elements.Count==2)
                {
                    if(mcPolF.elements[1].isOfPower(1d))
                    {
                        mcBernoulli.fx = mcPolF.elements[1].coeffStr;
                        mcBernoulli.gx = mcPolF.elements[0].coeffStr;
                        mcBernoulli.n = mcPolF.elements[0].power.d_value;
                        // A non-real exponent, or n of 0 or 1, makes the equation linear or
                        // unsupported, so the method falls through to false.
                        if (mcPolF.elements[0].power.isReal() && mcBernoulli.n != 0.0 && mcBernoulli.n != 1.0) return bBackVal;
                    }
                    else if (mcPolF.elements[0].isOfPower(1d))
                    {
                        mcBernoulli.fx = mcPolF.elements[0].coeffStr;
                        mcBernoulli.gx = mcPolF.elements[1].coeffStr;
                        mcBernoulli.n = mcPolF.elements[1].power.d_value;
                        if (mcPolF.elements[1].power.isReal() && mcBernoulli.n != 0.0 && mcBernoulli.n != 1.0) return bBackVal;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Accepts coefficient i only as a single term of power -i in t, or as the constant 0, and
        /// stores its factor in an[i]. Example: y'' + 3/t*y' + 1/t^2*y gives an = 1, 3, 1, i.e. the
        /// Euler form t²*y'' + 3t*y' + y.
        /// </summary>
        bool checkForEuler(out MCEuler mcEuler)
        {
            mcEuler = new MCEuler(this, mcDglFct.nth_order + 1);
            bool bBackVal = true;
            string[] bs = mcDglFct.mcLinearDglFct.coeff;
            string[] xs = mcDglFct.mcLinearDglFct.xik;
            MCPolynom mcPol;
            for (int i = 0; i < xs.Length; i++)
            {
                mcPol = new MCPolynom(mcExpressionEval, bs[i], t);
                if (mcPol.isPolynom(true) && mcPol.elements.Count == 1)
                {
                    // A missing derivative shows up as coefficient 0 of power 0 and is allowed.
                    if (mcPol.elements[0].isOfPower((double)-i) || (mcPol.elements[0].hasCoefficient(0.0) && mcPol.elements[0].isOfPower(0.0)))
                    {
                        mcEuler.an[i] = mcPol.elements[0].coefficient;
                    }
                    else return false;
                }
                else return false;
            }
            return bBackVal;
        }
        /// <summary>
        /// Second order only. The y' coefficient must be exactly 1*t^(-1). The y coefficient is
        /// either a constant k2 (ν = 0) or k2 plus c*t^(-2) with c real and not positive, giving ν
        /// = sqrt(-c), passed through alterGanzzahlWithTolerance with
        /// Const_BesselsN_GanzzahlTolerance. Example: 4 - 9/t^2 gives k2 = 4 and ν = 3. mcBessel
        /// stays null when false is returned.
        /// </summary>
        bool checkForBessel(out MCBessel mcBessel)
        {
            mcBessel = null;
            if (mcDglFct.nth_order != 2) return false;
            string[] bs = mcDglFct.mcLinearDglFct.coeff;
            MCPolynom mcPol;
            mcPol = new MCPolynom(mcExpressionEval, bs[1], t);
            if (mcPol.isPolynom(true) &&mcPol.elements.Count==1 && mcPol.elements[0].isOfPower(-1d))
            {
                MCScalar mcSc = mcPol.elements[0].coefficient;
                if (!mcSc.isReal() || mcSc.d_value != 1.0) return false;
            }
            else return false;
            // bs[2] is the coefficient of y; the coefficient of y'' is not examined here.
            mcPol = new MCPolynom(mcExpressionEval, bs[2], t);
            if (mcPol.isPolynom(true))
            {
                if (mcPol.elements.Count == 1 && mcPol.elements[0].isOfPower(0d))
                {
                    MCScalar mcSc = mcPol.elements[0].coefficient;
                    mcBessel = new MCBessel(this, 0.0, mcSc);
                    return true;
                }
                else if (mcPol.elements.Count == 2 && mcPol.elements[0].isOfPower(0d)&&mcPol.elements[1].isOfPower(-2d))                    
                {
                    MCScalar mcSc = mcPol.elements[1].coefficient;
                    if(!mcSc.isReal() || mcSc.d_value>0.0)
                        return false;
                    MCScalar mcSc2 = new MCScalar(Math.Sqrt(-mcSc.d_value));
                    mcSc2.alterGanzzahlWithTolerance(Const_BesselsN_GanzzahlTolerance);
                    MCScalar mcSc3 = mcPol.elements[0].coefficient;
                    mcBessel = new MCBessel(this, mcSc2.d_value, mcSc3);
                    return true;
                }
            }
            return false;
        }
    }
}
