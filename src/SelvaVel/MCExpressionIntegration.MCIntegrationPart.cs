/*
 * Classifies the factors of an integrand so they can be matched to integral table groups. For one
 * integration variable t, an MCIntegrationPart keeps a list k of factors that do not depend on t
 * and a list fx of MCIntFxOperand factors that do. Each operand holds a numerator or a denominator
 * string, plus a derived base (X_Str), exponent (power_Str), polynomial elements and group id.
 * determineTableGroups walks fx, moves signs and constant coefficients into k, splits products and
 * fractions into new fx entries, and gives each remaining operand a group, using
 * getPolynomialGroupId for polynomial bases. isSpecialTreatedIntegral reads those group ids
 * afterwards and can merge a square pair into the general quadratic-under-root group.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
    public partial class MCExpressionIntegration : MCExpression
    {
        public partial class MCIntFxOperand : MCIntSumOperand
        {
            /// <summary>
            /// Starts with no group, empty base and exponent strings and no polynomial elements;
            /// determineTableGroups fills these in later.
            /// </summary>
            public MCIntFxOperand (string num, string den) : base(num, den)
            {
                groupId = MCIntPattern.MCIntGroupId.MCUndef;
                power_Str = string.Empty;
                X_Str = string.Empty;
                X_elements = null;
            }

            /// <summary>
            /// Builds an empty operand and copies into it, so the copy carries both the inherited
            /// state and the fields of this class.
            /// </summary>
            public override MCIntSumOperand getCopy()
            {
                MCIntFxOperand mcIntFxOperand = new MCIntFxOperand();
                copyTo(mcIntFxOperand);
                return mcIntFxOperand;
            }

            public void copyTo(MCIntFxOperand cp)
            {
                // The state inherited from MCIntSumOperand is copied first, then the fields of
                // this class are set on top.
                base.copyTo(cp);
                // these are the specific assignments of an MCIntFxOperand-class:
                cp.groupId = groupId;
                cp.power_Str = power_Str;
                cp.X_Str = X_Str;
                // Each polynomial element is copied with getCopy into a new list, so changing the
                // copy's elements does not change this operand's list; a null list stays null,
                // which keeps isPolynomial false on the copy.
                if (X_elements != null)
                {
                    cp.X_elements = new List<MCPolynomialElement>();
                    foreach (MCPolynomialElement mcPolyelm in X_elements)
                    {
                        cp.X_elements.Add(mcPolyelm.getCopy());
                    }
                }
                else
                {
                    cp.X_elements = null;
                }
            }
            /// <summary>
            /// True only for MCPower and MCPowerSqrt, the groups getPolynomialGroupId gives a
            /// single-term polynomial base.
            /// </summary>
            public bool is_xPowered()
            {
                if (groupId == MCIntPattern.MCIntGroupId.MCPower || groupId == MCIntPattern.MCIntGroupId.MCPowerSqrt)
                    return true;
                return false;
            }
            /// <summary>
            /// An operand counts as polynomial once determineTableGroups has stored elements for
            /// it; null means the base was not recognized as a polynomial in t.
            /// </summary>
            public bool isPolynomial()
            {
                return (X_elements != null);
            }
        }

        public partial class MCIntegrationPart
        {
            /// <summary>
            /// Owning expression object; it evaluates strings, splits power functions and reports
            /// term types for this part.
            /// </summary>
            private MCExpressionIntegration T;

            public string orgExprStr;
            /// <summary>
            /// Name of the integration variable; every polynomial and independence test below is
            /// made with respect to it.
            /// </summary>
            public string t;
            /// <summary>
            /// Factors independent of t, each as numerator or denominator of an MCIntSumOperand;
            /// signs, coefficients and constant factors split off from fx are appended here.
            /// </summary>
            public List<MCIntSumOperand> k;
            /// <summary>
            /// Factors depending on t; determineTableGroups appends to and removes from this list
            /// while it walks it.
            /// </summary>
            public List<MCIntFxOperand> fx;

            public MCIntPattern.MCIntGroupId groupId;

            public MCIntGroup mcIntGroup;
            public MCIntResult mcIntResult;

            /// <summary>
            /// k and fx start empty; determineTableGroups returns at once while fx is still empty.
            /// </summary>
            public MCIntegrationPart(MCExpressionIntegration mcTEI, string x_var)
            {
                T = mcTEI;
                t = x_var;
                k = new List<MCIntSumOperand>();
                fx = new List<MCIntFxOperand>();
                mcIntGroup = null;
                mcIntResult = null;
            }
            /// <summary>
            /// Returns the first fx operand with the given group id, or null; callers use the null
            /// test as an existence check.
            /// </summary>
            private MCIntFxOperand hasGroupId(MCIntPattern.MCIntGroupId gId)
            {
                return fx.Find((MCIntFxOperand x) =>
                {
                    return x.groupId == gId;
                });
            }

            /// <summary>
            /// True if any fx operand's group id, taken as an integer, lies between 400 and 699
            /// inclusive.
            /// </summary>
            private bool hasFunctionalGroupId()
            {
                foreach (MCIntFxOperand fxOp in fx)
                {
                    if (400 <= (int)fxOp.groupId && (int)fxOp.groupId <= 699)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Takes an operand whose X_elements hold its base as a polynomial in t, and the
            /// exponent as written, not negated for a denominator. It may rewrite the elements,
            /// move a coefficient raised to powerValue into k and change power_Str, then returns
            /// the group id, which the caller stores. It throws when a coefficient is not a real
            /// scalar or when no group fits.
            /// </summary>
            private MCIntPattern.MCIntGroupId getPolynomialGroupId(MCIntFxOperand mcFxOp, double powerValue)
            {
                MCIntPattern.MCIntGroupId mcIGid = MCIntPattern.MCIntGroupId.MCUndef;

                MCSymTab mcSymTab;
                string str;

                MCPolynom mcPoly = new MCPolynom(T);
                mcPoly.elements = mcFxOp.X_elements;
                mcPoly.t = t;

                List<MCPolynomialElement> elements = mcPoly.elements;

                // isSqrt picks the square-root variant of each group below and changes how
                // negative coefficients are treated.
                bool isSqrt = isSquareRooted(powerValue);
                bool x_Negative = false;
                MCExpressionEval mcteeval = new MCExpressionEval(T);

                // Single term c*x^n: c raised to powerValue moves to k and n is folded into
                // power_Str, leaving base x with coefficient 1 and power 1. Example: base 3x^2
                // with exponent 0.5 puts 3 to the power 0.5 into k, and power_Str becomes 0.5
                // times 2.
                if (elements.Count == 1)
                {
                    str = elements[0].coefficient.str_value;
                    mcSymTab = mcteeval.eval(str);
                    if (!mcSymTab.isRealScalar())
                    {
                        throw new Exception(
                            "Bei der Koeffizientenbestimmung ist kein reeller Skalar berechnet worden!" +
                            "\noperand = [" + limitedOnEPSL(mcFxOp.getOperand()) + "]" +
                            "\nKoeff. = [" + limitedOnEPSL(str) + "]"
                            );
                    }

                    string pwFkt = getPowerFunctionString(str, powerValue, 0.0001);
                    // Under a square root, a negative coefficient gets a minus put in front of its
                    // powered string instead of a root of a negative number. Without a root, a
                    // negative coefficient with a non-integer exponent would give a complex result
                    // and is rejected.
                    if (mcSymTab.mcScalar.d_value < 0 & isSqrt)
                    {
                        doOperation(out pwFkt, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, pwFkt, null);
                    }
                    else if (mcSymTab.mcScalar.d_value < 0 && !MCScalar.isGanzZahl(powerValue))
                    {
                        throw new Exception(
                            "Bei der Koeffizientenbestimmung ist ein negativer Koeffizient berechnet worden, der mit seinem (krummen) Exponenten ein komplexes Integrations-Ergebnis verursacht!" +
                            "\noperand = [" + limitedOnEPSL(mcFxOp.getOperand()) + "]" +
                            "\nKoeff. = [" + limitedOnEPSL(str) + "]"
                            );
                    }
                    // The powered coefficient goes to the same side of k as the operand, so a
                    // denominator operand contributes it as a divisor.
                    if (mcFxOp.hasDenominator())
                    {
                        k.Add(new MCIntSumOperand(string.Empty, pwFkt));
                    }
                    else
                    {
                        k.Add(new MCIntSumOperand(pwFkt, string.Empty));
                    }
                    elements[0].coefficient = new MCScalar(string.Empty, "1");
                    // The element's power string must be folded into power_Str before its power is
                    // reset to 1.
                    doOperation(out mcFxOp.power_Str, MCExprSymbolicOp.MCOP_MUL, mcFxOp.power_Str, elements[0].powerStr);
                    elements[0].power = new MCScalar(string.Empty, "1");
                    mcIGid = MCIntPattern.MCIntGroupId.MCPower;
                }
                else if (elements.Count == 2 && elements[0].isOfPower(1) && elements[1].isOfPower(0))
                {
                    // Two terms A*x + B form a linear base, narrowed below to MCAxpB or
                    // MCSqrtAxpB.
                    mcIGid = MCIntPattern.MCIntGroupId.MCAxpB_Coll;
                }
                else if (elements.Count == 2 && elements[1].isOfPower(0))
                {
                    // detect x-Coefficient < 0:
                    mcSymTab = mcteeval.eval(elements[1].coeffStr);
                    if (!mcSymTab.isRealScalar())
                    {
                        throw new Exception(
                            "Bei der Koeffizientenbestimmung ist kein reeller Skalar berechnet worden!" +
                            "\noperand = [" + limitedOnEPSL(mcFxOp.getOperand()) + "]" +
                            "\nKoeff. = [" + limitedOnEPSL(elements[1].coeffStr) + "]"
                            );
                    }
                    // x_Negative records the sign of the constant term elements[1] and A_Negative
                    // that of the leading coefficient elements[0]; both steer the scaling and the
                    // group choice below.
                    x_Negative = mcSymTab.mcScalar.d_value < 0;
                    MCSymTab symTab = mcteeval.eval(elements[0].coeffStr);
                    if (!symTab.isRealScalar())
                    {
                        throw new Exception(
                            "Bei der Koeffizientenbestimmung ist kein reeller Skalar berechnet worden!" +
                            "\noperand = [" + limitedOnEPSL(mcFxOp.getOperand()) + "]" +
                            "\nKoeff. = [" + limitedOnEPSL(elements[0].coeffStr) + "]"
                            );
                    }
                    bool A_Negative = symTab.mcScalar.d_value < 0;
                    // Without a root, the base is scaled when the constant is negative or the
                    // leading coefficient is not ±1. The divisor is the leading coefficient,
                    // negated when exactly one of the two is negative, so the constant comes out
                    // positive; for 4x^2 - 9 the divisor is -4, leaving -x^2 + 9/4. The divisor
                    // raised to powerValue goes into k on the operand's side.
                    if (!isSqrt && (x_Negative || !elements[0].hasCoefficient(-1) && !elements[0].hasCoefficient(1)))
                    {
                        // add 1/A to g(x):
                        string coefficient = elements[0].coeffStr;
                        if (x_Negative ^ A_Negative)
                        {
                            doOperation(out coefficient, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, coefficient, null);
                        }
                        mcPoly.divideBy(coefficient);
                        if (mcFxOp.hasDenominator())
                        {
                            k.Add(new MCIntSumOperand(string.Empty, getPowerFunctionString(coefficient, powerValue, 0.0001)));
                        }
                        else
                        {
                            k.Add(new MCIntSumOperand(getPowerFunctionString(coefficient, powerValue, 0.0001), string.Empty));
                        }
                    }
                    else if (isSqrt && elements[0].isOfPower(2) && !(x_Negative & A_Negative) && !elements[0].hasCoefficient(-1) && !elements[0].hasCoefficient(1))
                    {
                        // add 1/A to g(x):
                        string coefficient2 = elements[0].coeffStr;
                        // Under a root, only a quadratic whose leading coefficient is not ±1 is
                        // scaled, and not when both coefficients are negative. The divisor is
                        // negated only for a negative leading coefficient, so that coefficient
                        // becomes ±1 with its own sign while the constant keeps its sign.
                        if (A_Negative)
                        {
                            doOperation(out coefficient2, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, coefficient2, null);
                        }
                        mcPoly.divideBy(coefficient2);
                        if (mcFxOp.hasDenominator())
                        {
                            k.Add(new MCIntSumOperand(string.Empty, getPowerFunctionString(coefficient2, powerValue, 0.0001)));
                        }
                        else
                        {
                            k.Add(new MCIntSumOperand(getPowerFunctionString(coefficient2, powerValue, 0.0001), string.Empty));
                        }
                    }
                    // This test reads elements[0] after any scaling above. Powers 4 and 3 with a
                    // leading ±1 get their own groups, power 2 with ±1 the collective square
                    // group, and any other power 2 the general quadratic. Other leading powers
                    // stay MCUndef and are rejected below.
                    if (elements[0].isOfPower(4) && elements[0].hasCoefficient(-1))
                        mcIGid = MCIntPattern.MCIntGroupId.MCA4mx4;
                    else if (elements[0].isOfPower(4) && elements[0].hasCoefficient(1))
                        mcIGid = MCIntPattern.MCIntGroupId.MCA4px4;
                    else if (elements[0].isOfPower(3) && elements[0].hasCoefficient(-1))
                        mcIGid = MCIntPattern.MCIntGroupId.MCA3mx3;
                    else if (elements[0].isOfPower(3) && elements[0].hasCoefficient(1))
                        mcIGid = MCIntPattern.MCIntGroupId.MCA3px3;
                    else if (elements[0].isOfPower(2) && (elements[0].hasCoefficient(1) || elements[0].hasCoefficient(-1)))
                        mcIGid = MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll;
                    else if (elements[0].isOfPower(2))
                        mcIGid = MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll;
                }
                else if (elements.Count == 2 && elements[0].isOfPower(2) && elements[1].isOfPower(1))
                {
                    // Powers 2 and 1 with no constant, and the full form with powers 2, 1 and 0,
                    // are both taken as general quadratics.
                    mcIGid = MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll;
                }
                else if (elements.Count == 3 && elements[0].isOfPower(2) && elements[1].isOfPower(1) && elements[2].isOfPower(0))
                {
                    mcIGid = MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll;
                }
                // if further "sub"Analysis
                if (mcIGid == MCIntPattern.MCIntGroupId.MCPower)
                {
                    // The _Coll ids are interim: each is narrowed by isSqrt to a square-root or
                    // plain variant, and MCPower becomes MCPowerSqrt under a root.
                    if (isSqrt)
                    {
                        mcIGid = MCIntPattern.MCIntGroupId.MCPowerSqrt;
                    }
                }
                else if (mcIGid == MCIntPattern.MCIntGroupId.MCAx2pBxpC_Coll)
                {
                    if (isSqrt)
                    {
                        mcIGid = MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC;
                    }
                    else
                    {
                        mcIGid = MCIntPattern.MCIntGroupId.MCAx2pBxpC;
                    }
                }
                else if (mcIGid == MCIntPattern.MCIntGroupId.MCpmA2pmx2_Coll)
                {
                    if (isSqrt)
                    {
                        // Under a root, a negative leading coefficient gives MCSqrtA2mx2;
                        // otherwise the constant decides, negative giving MCSqrtx2mA2 and
                        // non-negative MCSqrtx2pA2. The null-conditional test also rejects an eval
                        // that returns null.
                        mcSymTab = mcteeval.eval(elements[0].coeffStr);
                        if (mcSymTab?.isRealScalar() != true)
                            throw new Exception(
                                "Fehler bei Berechnung des Integrals!" +
                                "\r\n[" + limitedOnEPSL(elements[0].coeffStr) + "] ist kein reeller Skalar!"
                                );
                        if (mcSymTab.mcScalar.d_value < 0)
                        {
                            mcIGid = MCIntPattern.MCIntGroupId.MCSqrtA2mx2;
                        }
                        else
                        {
                            mcSymTab = mcteeval.eval(elements[1].coeffStr);
                            if (mcSymTab?.isRealScalar() != true)
                                throw new Exception(
                                    "Fehler bei Berechnung des Integrals!" +
                                    "\r\n[" + limitedOnEPSL(elements[1].coeffStr) + "] ist kein reeller Skalar!"
                                    );
                            if (mcSymTab.mcScalar.d_value < 0)
                            {
                                mcIGid = MCIntPattern.MCIntGroupId.MCSqrtx2mA2;
                            }
                            else
                            {
                                mcIGid = MCIntPattern.MCIntGroupId.MCSqrtx2pA2;
                            }
                        }
                    }
                    else
                    {
                        // Without a root, only the leading coefficient's sign matters: negative
                        // gives MCA2mx2, otherwise MCA2px2. Example: 4x^2 - 9, scaled above to
                        // -x^2 + 9/4, ends as MCA2mx2.
                        mcSymTab = mcteeval.eval(elements[0].coeffStr);
                        if (mcSymTab?.isRealScalar() != true)
                            throw new Exception(
                                "Fehler bei Berechnung des Integrals!" +
                                "\r\n[" + limitedOnEPSL(elements[0].coeffStr) + "] ist kein reeller Skalar!"
                                );
                        if (mcSymTab.mcScalar.d_value < 0)
                        {
                            mcIGid = MCIntPattern.MCIntGroupId.MCA2mx2;
                        }
                        else
                        {
                            mcIGid = MCIntPattern.MCIntGroupId.MCA2px2;
                        }
                    }
                }
                else if (mcIGid == MCIntPattern.MCIntGroupId.MCAxpB_Coll)
                {
                    if (isSqrt)
                    {
                        mcIGid = MCIntPattern.MCIntGroupId.MCSqrtAxpB;
                    }
                    else
                    {
                        mcIGid = MCIntPattern.MCIntGroupId.MCAxpB;
                    }
                }
                else if (mcIGid == MCIntPattern.MCIntGroupId.MCUndef)
                {
                    // Any polynomial shape not matched above ends here; the message shows the base
                    // raised to the exponent.
                    throw new Exception(
                        "Im Integranden wurde ein Polynom festgestellt, das nicht als integrierbar zugeordnet werden kann!" +
                        "\r\n[" + getPowerFunctionString(mcFxOp.X_Str, powerValue, 0.0001) + "]" +
                        "\r\n"
                        );
                }

                // Handles a linear base next to a square-root power of x elsewhere in fx.
                // hasGroupId only finds operands classified earlier, because the caller stores
                // this result after the method returns. fx4zeta is the linear operand, whether
                // that is this one or the earlier one.
                MCIntFxOperand fx4zeta = null;
                if (mcIGid == MCIntPattern.MCIntGroupId.MCAxpB && hasGroupId(MCIntPattern.MCIntGroupId.MCPowerSqrt) != null)
                {
                    fx4zeta = mcFxOp;
                }
                else if (mcIGid == MCIntPattern.MCIntGroupId.MCPowerSqrt && hasGroupId(MCIntPattern.MCIntGroupId.MCAxpB) != null)
                {
                    fx4zeta = hasGroupId(MCIntPattern.MCIntGroupId.MCAxpB);
                }
                if (fx4zeta != null)
                {
                    mcPoly = new MCPolynom(T);
                    mcPoly.elements = fx4zeta.X_elements;
                    mcPoly.t = t;

                    elements = mcPoly.elements;
                    mcSymTab = mcteeval.eval(elements[1].coeffStr);
                    if (!mcSymTab.isRealScalar())
                    {
                        throw new Exception(
                            "Bei der Koeffizientenbestimmung ist kein reeller Skalar berechnet worden!" +
                            "\noperand = [" + limitedOnEPSL(mcFxOp.getOperand()) + "]" +
                            "\nKoeff. = [" + limitedOnEPSL(elements[1].coeffStr) + "]"
                            );
                    }
                    x_Negative = mcSymTab.mcScalar.d_value < 0;

                    // elements[1] is the constant term of the linear base. With a negative
                    // constant and an integer exponent, the base is negated, and for an odd
                    // exponent -1 goes to k: (x - 2)^3 becomes -(-x + 2)^3, while exponent 2 needs
                    // no sign. Non-integer exponents leave the base unchanged.
                    if (x_Negative)
                    {
                        // apx0-term out of sqrt
                        MCSymTab symTab = mcteeval.eval(fx4zeta.power_Str);
                        if (!symTab.isRealScalar())
                        {
                            throw new Exception(
                                "Bei der Bestimmung des Exponenten ist kein reeller Skalar berechnet worden!" +
                                "\noperand = [" + limitedOnEPSL(fx4zeta.getOperand()) + "]" +
                                "\nExponent = [" + limitedOnEPSL(fx4zeta.power_Str) + "]"
                                );
                        }
                        if (MCScalar.isGanzZahl(symTab.mcScalar.d_value))
                        {
                            mcPoly.divideBy("-1");
                            if (!MCScalar.isGanzZahl(symTab.mcScalar.d_value / 2.0))
                            {
                                k.Add(new MCIntSumOperand("-1", string.Empty));
                            }
                        }
                    }
                }

                return mcIGid;
            }

            /// <summary>
            /// Succeeds only when fx has exactly two operands: one of MCA2mx2 or MCA2px2, and one
            /// of the three square-root square groups. Both group ids are then rewritten to the
            /// general quadratic forms and gid reports MCSqrtAx2pBxpC. Otherwise gid is MCUndef and
            /// nothing changes. When several ids match, ?? takes the first one tried.
            /// </summary>
            private bool isSpecialTreatedIntegral(out MCIntPattern.MCIntGroupId gid)
            {
                gid = MCIntPattern.MCIntGroupId.MCUndef;
                MCIntFxOperand fx_a = hasGroupId(MCIntPattern.MCIntGroupId.MCA2mx2) ?? hasGroupId(MCIntPattern.MCIntGroupId.MCA2px2);
                MCIntFxOperand fx_sqrt = hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtA2mx2) ?? hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtx2mA2) ?? hasGroupId(MCIntPattern.MCIntGroupId.MCSqrtx2pA2);
                if (fx.Count == 2 && fx_a != null && fx_sqrt != null)
                {
                    fx_a.groupId = MCIntPattern.MCIntGroupId.MCAx2pBxpC;
                    fx_sqrt.groupId = MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC;
                    gid = MCIntPattern.MCIntGroupId.MCSqrtAx2pBxpC;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Throws when either list is null, naming which one; an empty fx returns at once.
            /// Otherwise each operand has its sign and exponent split off and is then classified in
            /// place or replaced by its factors.
            /// </summary>
            public void determineTableGroups()
            {
                string errMsg;
                if (fx == null || k == null)
                {
                    errMsg = "Es wurde ein uninitialisiertes Zwischenergebnis zur Integralbestimmung weitergegeben!";
                    if (fx == null)
                        errMsg += "\r\n[fx] = null";
                    if (k == null)
                        errMsg += "\r\n[k] = null";
                    throw new Exception(errMsg);
                }
                if (fx.Count == 0)
                {
                    return;
                }
                // An index loop is needed because fx changes during the walk. Split factors are
                // appended and visited later in the same loop, and each removal is offset by
                // fxIdx-- so the next operand is not skipped.
                for (int fxIdx = 0; fxIdx < fx.Count; fxIdx++)
                {
                    MCIntFxOperand mcFxOp = fx[fxIdx];

                    string rec_fxBase, rec_fxPower;
                    string fxStr = mcFxOp.getOperand();

                    // A leading minus is stripped: -1 goes to k, and the stripped string replaces
                    // whichever of numerator or denominator the operand uses.
                    if (isNegative_extended(fxStr, out fxStr))
                    {
                        // add a "-1" to k sum operand:
                        k.Add(new MCIntSumOperand("-1", string.Empty));

                        if (mcFxOp.hasNumerator())
                        {
                            mcFxOp.numerator = fxStr;
                        }
                        else
                        {
                            mcFxOp.denominator = fxStr;
                        }
                    }

                    // rec_fxPower receives the base, stored as X_Str, and rec_fxBase receives the
                    // exponent, which is evaluated next and must be a real scalar.
                    T.isSinglePowerFunction(fxStr, out rec_fxPower, out rec_fxBase, false);
                    mcFxOp.X_Str = rec_fxPower;

                    MCSymTab mcSymTab = new MCExpressionEval(T).eval(rec_fxBase);
                    if (!mcSymTab.isRealScalar())
                    {
                        errMsg = "Exponent von Ausdruck [" + limitedOnEPSL(mcFxOp.getOperand()) + "] kann nicht bestimmt werden!";
                        errMsg += "\r\nIst entweder kein Skalar oder keine reelle Zahl.";
                        errMsg += "\r\nexponent = [" + limitedOnEPSL(rec_fxBase) + "]";
                        throw new Exception(errMsg);
                    }

                    // power_Str holds the signed exponent. It is negated for a denominator
                    // operand, so 1/x^2 gets power_Str -2 while its base stays x.
                    if (mcFxOp.hasDenominator())
                    {
                        doOperation(out mcFxOp.power_Str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false), null);
                    }
                    else
                    {
                        mcFxOp.power_Str = mcSymTab.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false);
                    }

                    // With exponent 0 the base is replaced by 1, so the factor is handled as the
                    // constant polynomial 1.
                    if (mcSymTab.mcScalar.d_value == 0)
                    {
                        rec_fxPower = "1";
                    }

                    MCPolynom mcPoly = new MCPolynom(T, rec_fxPower, t);
                    MCIntPattern.MCIntGroupId mcIGid;
                    // A polynomial base goes to getPolynomialGroupId with the unsigned exponent;
                    // that method reads the operand's numerator or denominator side itself.
                    if (mcPoly.isPolynom(true))
                    {
                        mcFxOp.X_elements = mcPoly.elements;
                        mcFxOp.groupId = getPolynomialGroupId(mcFxOp, mcSymTab.mcScalar.d_value);
                    }
                    else
                    {
                        // Non-polynomial base: a functional group id is kept, except MCPower,
                        // which is reset to MCUndef. If isFunctional fails, the group id stays as
                        // it was.
                        if (T.isFunctional(rec_fxPower, t, out mcIGid))
                        {
                            if (mcIGid == MCIntPattern.MCIntGroupId.MCPower)
                            {
                                mcFxOp.groupId = MCIntPattern.MCIntGroupId.MCUndef;
                            }
                            else
                            {
                                mcFxOp.groupId = mcIGid;
                            }
                        }
                        // With exponent 1 nothing more happens. Otherwise powerValue is the signed
                        // exponent, used to push signs and constant factors into k and to split
                        // products and fractions.
                        if (mcSymTab.mcScalar.d_value != 1)
                        {
                            double powerValue = mcFxOp.hasDenominator() ? -mcSymTab.mcScalar.d_value : mcSymTab.mcScalar.d_value;
                            MCIntegrationTerm mcIT = T.getTermTypeData(rec_fxPower, t);
                            // A negative term yields -1 raised to powerValue: in the numerator of
                            // k for powerValue ≥ 0, otherwise in the denominator with the power
                            // made positive. The base is then negated with negativeEach and stored
                            // as X_Str.
                            if (mcIT.negative)
                            {
                                if (powerValue >= 0)
                                {
                                    k.Add(new MCIntSumOperand(getPowerFunctionString("-1", powerValue, 0.0001), string.Empty));
                                }
                                else
                                {
                                    k.Add(new MCIntSumOperand(string.Empty, getPowerFunctionString("-1", -powerValue, 0.0001)));
                                }
                                mcIT.negative = false;
                                rec_fxPower = MCExpressionIntegration.negativeEach(rec_fxPower);
                                mcFxOp.X_Str = rec_fxPower;
                            }
                            // A product base is split, with each factor raised to powerValue.
                            // Factors free of t go to k, the rest become new fx operands, and the
                            // power's sign picks numerator or denominator. Example: (3*sin(x))^2
                            // gives 3^2 in k and sin(x)^2 as a new fx operand.
                            if (mcIT.getTermType() == MCIntegrationTermType.PRODUCT)
                            {
                                MCIntegrationTermProduct mcIT_prd = (MCIntegrationTermProduct)mcIT;

                                // Every part after the first must start with '*'; any other
                                // leading character throws. i advances by the part's length until
                                // the whole numerator string is consumed.
                                for (int i = 0, j = 0; i < mcIT_prd.num.Length; j++)
                                {
                                    string part = determineNextPartialExpression(mcIT_prd.num.Substring(i));
                                    if (part == null)
                                    {
                                        errMsg = "Unerwarteter Teilausdruck in Integration determinTableGroup-Product-Ermittlungsroutine!:\r\n" + limitedOnEPSL(mcIT_prd.num);
                                        throw new Exception(errMsg);
                                    }
                                    if (j == 0 || part[0] == '*')
                                    {
                                        string sub_part = deBraceExpression(part[0] == '*' ? part.Substring(1) : part);
                                        if (T.isReallyIndependentOf(sub_part, t))
                                        {
                                            if (powerValue >= 0)
                                                k.Add(new MCIntSumOperand(getPowerFunctionString(sub_part, powerValue, 0.0001), string.Empty));
                                            else
                                                k.Add(new MCIntSumOperand(string.Empty, getPowerFunctionString(sub_part, -powerValue, 0.0001)));
                                        }
                                        else if (powerValue >= 0)
                                            fx.Add(new MCIntFxOperand(getPowerFunctionString(sub_part, powerValue, 0.0001), string.Empty));
                                        else
                                            fx.Add(new MCIntFxOperand(string.Empty, getPowerFunctionString(sub_part, -powerValue, 0.0001)));
                                    }
                                    else
                                    {
                                        errMsg = "Unerwartetes Zeichen in Integration determinTableGroup-Product-Ermittlungsroutine!:" +
                                            "\nmultiplier = [" + limitedOnEPSL(rec_fxPower) + "]" +
                                            "\nnumerator = [" + limitedOnEPSL(mcIT_prd.num) + "]" +
                                            "\npartStr = [" + limitedOnEPSL(part) + "]"
                                            ;
                                        throw new Exception(errMsg);
                                    }
                                    i += part.Length;
                                }
                                // The original operand is removed and fxIdx stepped back, so the
                                // loop next visits the operand that moved into its place.
                                fx.RemoveAt(fxIdx--);
                            }
                            else if (mcIT.getTermType() == MCIntegrationTermType.FRACTION)
                            {
                                // Fraction base: numerator factors are handled as in the product
                                // case, denominator factors with the sides swapped. Example:
                                // (x/(3*sin(x)))^2 gives x^2 as a numerator fx operand, 3^2 in the
                                // denominator of k, and sin(x)^2 as a denominator fx operand.
                                MCIntegrationTermFraction mcIT_fra = (MCIntegrationTermFraction)mcIT;
                                // do Numerator

                                for (int i = 0, j = 0; i < mcIT_fra.num.Length; j++)
                                {
                                    string part = determineNextPartialExpression(mcIT_fra.num.Substring(i));
                                    if (part == null)
                                    {
                                        errMsg = "Unerwarteter Teilausdruck in Integration determinTableGroup-Fraction-Ermittlungsroutine! (numerator):\r\n" + limitedOnEPSL(mcIT_fra.num);
                                        throw new Exception(errMsg);
                                    }
                                    if (j == 0 || part[0] == '*')
                                    {
                                        string sub_part = deBraceExpression(part[0] == '*' ? part.Substring(1) : part);
                                        if (T.isReallyIndependentOf(sub_part, t))
                                        {
                                            if (powerValue >= 0)
                                                k.Add(new MCIntSumOperand(getPowerFunctionString(sub_part, powerValue, 0.0001), string.Empty));
                                            else
                                                k.Add(new MCIntSumOperand(string.Empty, getPowerFunctionString(sub_part, -powerValue, 0.0001)));
                                        }
                                        else if (powerValue >= 0)
                                            fx.Add(new MCIntFxOperand(getPowerFunctionString(sub_part, powerValue, 0.0001), string.Empty));
                                        else
                                            fx.Add(new MCIntFxOperand(string.Empty, getPowerFunctionString(sub_part, -powerValue, 0.0001)));
                                    }
                                    else
                                    {
                                        errMsg = "Unerwartetes Zeichen in Integration determinTableGroup-Fraction-Ermittlungsroutine!:" +
                                            "\nmultiplier = [" + limitedOnEPSL(rec_fxPower) + "]" +
                                            "\nnumerator = [" + limitedOnEPSL(mcIT_fra.num) + "]" +
                                            "\npartStr = [" + limitedOnEPSL(part) + "]";
                                        throw new Exception(errMsg);
                                    }
                                    i += part.Length;
                                }
                                // do Denominator
                                for (int i = 0, j = 0; i < mcIT_fra.den.Length; j++)
                                {
                                    string part = determineNextPartialExpression(mcIT_fra.den.Substring(i));
                                    if (part == null)
                                    {
                                        errMsg = "Unerwarteter Teilausdruck in Integration determinTableGroup-Fraction-Ermittlungsroutine (denominator)!:\r\n" + limitedOnEPSL(mcIT_fra.den);
                                        throw new Exception(errMsg);
                                    }
                                    if (j == 0 || part[0] == '*')
                                    {
                                        string sub_part = deBraceExpression(part[0] == '*' ? part.Substring(1) : part);
                                        // A constant denominator factor goes to the denominator of
                                        // k for a non-negative power, and to the numerator with
                                        // the power made positive for a negative one; dependent
                                        // factors swap sides the same way.
                                        if (T.isReallyIndependentOf(sub_part, t))
                                        {
                                            if (powerValue >= 0)
                                                k.Add(new MCIntSumOperand(string.Empty, getPowerFunctionString(sub_part, powerValue, 0.0001)));
                                            else
                                                k.Add(new MCIntSumOperand(getPowerFunctionString(sub_part, -powerValue, 0.0001), string.Empty));
                                        }
                                        else if (powerValue >= 0)
                                            fx.Add(new MCIntFxOperand(string.Empty, getPowerFunctionString(sub_part, powerValue, 0.0001)));
                                        else
                                            fx.Add(new MCIntFxOperand(getPowerFunctionString(sub_part, -powerValue, 0.0001), string.Empty));
                                    }
                                    else
                                    {
                                        errMsg = "Unerwartetes Zeichen in Integration determinTableGroup-Fraction-Ermittlungsroutine!:" +
                                            "\nmultiplier = [" + limitedOnEPSL(rec_fxPower) + "]" +
                                            "\ndenominator = [" + limitedOnEPSL(mcIT_fra.den) + "]" +
                                            "\npartStr = [" + limitedOnEPSL(part) + "]"
                                            ;
                                        throw new Exception(errMsg);
                                    }
                                    i += part.Length;
                                }
                                // As with products, the split operand is removed and the index
                                // stepped back so no operand is skipped.
                                fx.RemoveAt(fxIdx--);
                            }
                        }
                    }
                }
            }
        }
    }
}
