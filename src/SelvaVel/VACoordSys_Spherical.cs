/*
 * Describes spherical coordinates as a VACoordSys, with u[0] the radius, u[1] the angle from the z
 * axis and u[2] the angle around it. The constructor sets, in order, the mapping to x, y, z, the
 * scale factors 1, u[0] and u[0]*sin(u[1]), the position vector r and the unit vectors, and then
 * runs the shared calculations. The operator methods emit grad, div, rot and Laplace as Diff/Diff2
 * strings. These formulas divide by u[0] and sin(u[1]), so they hold only where neither is zero.
 */
namespace SelvaVel
{
    public class VACoordSys_Spherical : VACoordSys
    {
        public VACoordSys_Spherical()
        {
        }

        /// <summary>
        /// Every formula is built from the names in u. Swapping u[1] and u[2] would exchange the
        /// roles of the polar and azimuthal angles throughout.
        /// </summary>
        public VACoordSys_Spherical(string n, string[] uvw_Names, VACoordSys_Id CS_Id)
            : base(n, uvw_Names, CS_Id)
        {
            label = "sphärische Koord.";

            // Registers x, y, z and the coordinate names as scalars; the two angles start at 0.0
            // and the radius at 1.0.
            basicCoordScalars = new MCScalar[]
            {
                new MCScalar("x",    1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar("y",    1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar("z",    1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar(u[0],   1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar(u[1],   0.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar(u[2],   0.0, MCScalar.MCScalarType.INTERMEDIATE) 
            };

            string uComp1 = u[0];
            string uComp2 = u[1];
            string uComp3 = u[2];

            // With u = {"r","theta","phi"}: x = r*sin(theta)*cos(phi), y = r*sin(theta)*sin(phi),
            // z = r*cos(theta).
            xyz_von_uvw = new MCFct[]
            {
                new MCFct("x", uComp1 + "*sin(" + uComp2 + ")*cos(" + uComp3 + ")"), 
                new MCFct("y", uComp1 + "*sin(" + uComp2 + ")*sin(" + uComp3 + ")"), 
                new MCFct("z", uComp1 + "*cos(" + uComp2 + ")")
            };

            // Arc lengths give h_theta = r and h_phi = r*sin(theta), since the circle traced by
            // phi has radius r*sin(theta).
            h_uvw = new MCFct[]
            {
                new MCFct("h" + u[0], "1"),
                new MCFct("h" + u[1], uComp1),
                new MCFct("h" + u[2], uComp1 + "*sin(" + uComp2 + ")"),
            };

            // Has to come before the unit vectors, which take r.r_uvw and r.r_kart.
            assign_common_r_PosVector(); // vector

            e_uvw = new VAFieldVector[]
            {
                new VAFieldVector("e" + u[0], null),
                new VAFieldVector("e" + u[1], null),
                new VAFieldVector("e" + u[2], null) // die 3 Richtungsvektoren zu den jeweiligen Raumsrichtungen mit ds_i = h_i*du_i:
            };

            e_uvw[0].r_uvw = r.r_uvw;
            e_uvw[0].r_kart = r.r_kart;
            e_uvw[0].vaCoordSys = this;
            e_uvw[0].v_uvw.m[0, 0] = new MCScalar("e_r_r",     1.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[0].v_uvw.m[1, 0] = new MCScalar("e_r_theta", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar("e_r_phi",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            // e_r in Cartesian form is the mapping above divided by r; at theta = pi/2 and phi = 0
            // it is (1, 0, 0).
            e_uvw[0].v_kart.m[0, 0] = new MCScalar("e_r_x", "sin(" + u[1] + ")*cos(" + u[2] + ")");
            e_uvw[0].v_kart.m[1, 0] = new MCScalar("e_r_y", "sin(" + u[1] + ")*sin(" + u[2] + ")");
            e_uvw[0].v_kart.m[2, 0] = new MCScalar("e_r_z", "cos(" + u[1] + ")");

            e_uvw[1].r_uvw = r.r_uvw;
            e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;
            e_uvw[1].v_uvw.m[0, 0] = new MCScalar("e_theta_r",     0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar("e_theta_theta", 1.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar("e_theta_phi",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            // e_theta points along increasing theta; at theta = pi/2 and phi = 0 it is (0, 0, -1).
            e_uvw[1].v_kart.m[0, 0] = new MCScalar("e_theta_x", "cos(" + u[1] + ")*cos(" + u[2] + ")");
            e_uvw[1].v_kart.m[1, 0] = new MCScalar("e_theta_y", "cos(" + u[1] + ")*sin(" + u[2] + ")");
            e_uvw[1].v_kart.m[2, 0] = new MCScalar("e_theta_z", "-sin(" + u[1] + ")");

            e_uvw[2].r_uvw = r.r_uvw;
            e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;
            e_uvw[2].v_uvw.m[0, 0] = new MCScalar("e_phi_r",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar("e_phi_theta",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar("e_phi_phi", 1.0, MCScalar.MCScalarType.INTERMEDIATE);
            // e_phi depends only on u[2]; at phi = 0 it is (0, 1, 0).
            e_uvw[2].v_kart.m[0, 0] = new MCScalar("e_phi_x", "-sin(" + u[2] + ")");
            e_uvw[2].v_kart.m[1, 0] = new MCScalar("e_phi_y", "cos(" + u[2] + ")");
            e_uvw[2].v_kart.m[2, 0] = new MCScalar("e_phi_z", "0");


            // Berechnungen:
            assign_TransformationMatrix();

            // These run only after the mapping, h, r and e_uvw are all set.
            assign_common_dV_values();
            assign_common_dS_values();
        }



        /// <summary>
        /// Because the empty constructor sets nothing, copyTo alone supplies the copy's contents.
        /// </summary>
        public override VAElement getCopy()
        {
            VACoordSys_Spherical newVACs = new VACoordSys_Spherical();
            copyTo(newVACs);
            return newVACs;
        }



        /// <summary>
        /// Each partial derivative is divided by its scale factor: 1, u[0] and u[0]*sin(u[1]). The
        /// parentheses in the third term keep both factors in the denominator.
        /// </summary>
        public override string[] getGrad(string fctStr)
        {
            return new string[]
            {
                "Diff(" + fctStr + "," + u[0] + ")", 
                "1/" + u[0] + "*Diff(" + fctStr + "," + u[1] + ")",
                "1/(" + u[0] + "*sin(" + u[1] + "))*" + "Diff(" + fctStr + "," + u[2] + ")"
            };
        }

        /// <summary>
        /// Builds 1/r^2*d(r^2*v_r)/dr + 1/(r*sin(theta))*d(sin(theta)*v_theta)/dtheta +
        /// 1/(r*sin(theta))*dv_phi/dphi.
        /// </summary>
        public override string getDiv(MCMat v_uvw) 
        {
            // v_uvw entspricht v_u1v_u2v_u3 !  bzw hier v_rv_thetav_phi
            string[] operandForPart = new string[3];

            string vu1 = v_uvw.m[0, 0].getStringValue(MCOptions.MCPrecision.HIGH);        
            // Braces needed?
            if (MCExpression.isToBraceableMulOperand(vu1))
            {
                // vu1 and vu2 are used as factors after sqr(r) and sin(theta), so a sum such as
                // a+b must become (a+b) to keep the product whole.
                vu1 = "(" + vu1 + ")";
            }

            string vu2 = v_uvw.m[1, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            if (MCExpression.isToBraceableMulOperand(vu2))
            {
                vu2 = "(" + vu2 + ")";
            }

            string vu3 = v_uvw.m[2, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            if (MCExpression.isToBraceableMulOperand(vu3))
            {
                vu3 = "(" + vu3 + ")";
            }

            operandForPart[0] = "1/sqr(" + u[0] + ")*Diff(sqr(" + u[0] + ")*" + vu1 + "," + u[0] + ")";
            operandForPart[1] = "1/(" + u[0] + "*sin(" + u[1] + "))" + "*Diff(sin(" + u[1] + ")*" + vu2 + "," + u[1] + ")";
            operandForPart[2] = "1/(" + u[0] + "*sin(" + u[1] + "))" + "*Diff(" + vu3 + "," + u[2] + ")";

            string divStr;

            // The three parts are added pairwise: part 0 plus part 1, then that sum plus part 2.
            MCExpression.doOperation(out divStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, operandForPart[0], operandForPart[1]);
            MCExpression.doOperation(out divStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, divStr, operandForPart[2]);

            return divStr;
        }

        /// <summary>
        /// Returns the components in the order r, theta, phi. vu2 and vu3 are braced because they
        /// appear as factors (r*vu2, sin(theta)*vu3, r*vu3); vu1 is used only as a Diff argument.
        /// </summary>
        public override string[] getRot(MCMat v_uvw) 
        {
            // Hirsch/Lesky: Technische Elektrodynamik: S.124 Formeln c)-e)
            // Hinweis (Hirsch/Lesky): Hier wurde allerdings für den Strom u der Strom I statt u_1 * h_1 eingeführt. Siehe auch 1894 Maxwell
            // the Curl is a vector whose components are Pz-Qy, Qx-Rz, and Ry-Px
                        // Hirsch/Lesky: Technische Elektrodynamik @quote S.121: "..darin ist S der 3x1-Spaltenvektor, dessen Komponenten die Koordinatenfunktionen
            // v1, v2, v3 sind. S wird auch vektorielle Komponentenfunktion genannt...."


            string[] ret = new string[3];

            string vu1 = v_uvw.m[0, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string vu2 = v_uvw.m[1, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string vu3 = v_uvw.m[2, 0].getStringValue(MCOptions.MCPrecision.HIGH);

            // Braces needed?
            if (MCExpression.isToBraceableMulOperand(vu2))
            {
                vu2 = "(" + vu2 + ")";
            }
            if (MCExpression.isToBraceableMulOperand(vu3))
            {
                vu3 = "(" + vu3 + ")";
            }

            ret[0] = "1/(" + u[0] + "*sin(" + u[1] + "))*(Diff(" + "sin(" + u[1] + ")*" + vu3 + "," + u[1] + ")" + "-" + "Diff(" + vu2 + "," + u[2] + "))";
            // The theta component is 1/(r*sin(theta))*dv_r/dphi - 1/r*d(r*v_phi)/dr. Each product
            // is bound to its own term by operator precedence, without extra parentheses.
            ret[1] = "1/(" + u[0] + "*sin(" + u[1] + "))*" + "Diff(" + vu1 + "," + u[2] + ")" + "-" + "1/" + u[0] + "*" + "Diff(" + u[0] + "*" + vu3 + "," + u[0] + ")";
            ret[2] = "1/" + u[0] + "*(Diff(" + u[0] + "*" + vu2 + "," + u[0] + ")" + "-" + "Diff(" + vu1 + "," + u[1] + "))";

            return ret;
        }

        /// <summary>
        /// Scalar Laplacian: a radial term with r^2 inside the derivative, a polar term with
        /// sin(theta) inside, and an azimuthal second derivative scaled by 1/(r^2*sin^2(theta)).
        /// </summary>
        public override string getLaplace(string fctStr)
        {
            string[] zCoordSummand = new string[]
            {
                "1/sqr(" + u[0] + ")*Diff(sqr(" + u[0] + ")*Diff(" + fctStr + "," + u[0] + ")," + u[0] + ")",
                "1/(sqr(" + u[0] + ")*sin(" + u[1] + "))" + "*Diff(sin(" + u[1] + ")*Diff(" + fctStr + "," + u[1] + ")," + u[1] + ")",
                "1/(sqr(" + u[0] + ")*sqr(sin(" + u[1] + ")))*Diff2(" + fctStr + "," + u[2] + "," + u[2] + ")",
            };

            string zCoordSum;
            MCExpression.doOperation(out zCoordSum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, zCoordSummand[0], zCoordSummand[1]);
            MCExpression.doOperation(out zCoordSum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, zCoordSum, zCoordSummand[2]);

            return zCoordSum;
        }


        /// <summary>
        /// Reports this system as SPHERICAL.
        /// </summary>
        public override VACoordSys_Type getVACoordSysType()
        {
            return VACoordSys_Type.SPHERICAL;
        }
    }
}
