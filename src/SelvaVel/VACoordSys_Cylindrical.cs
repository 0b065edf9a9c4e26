/*
 * Describes cylindrical coordinates (u[0], u[1], u[2]) as a VACoordSys. The constructor fills, in
 * order, the mapping to x, y, z, the scale factors h, the position vector r and the three unit
 * vectors e_uvw, and only then runs the shared transformation, volume and surface calculations.
 * The operator methods build grad, div, rot and Laplace as formula strings of Diff/Diff2 terms
 * over the names in u. MCExpression combines the terms of div and Laplace, while grad and rot are
 * plain concatenation.
 */
using System;

namespace SelvaVel
{
    public class VACoordSys_Cylindrical : VACoordSys
    {
        public VACoordSys_Cylindrical()
        {
        }

        /// <summary>
        /// Builds a complete system from the coordinate names. Every formula below is built from
        /// the strings in u, so renaming the coordinates changes every generated expression.
        /// </summary>
        public VACoordSys_Cylindrical(string n, string[] uvw_Names, VACoordSys_Id CS_Id)
            : base(n, uvw_Names, CS_Id)
        {
            label = "zylindrische Koord.";

            // Registers x, y, z and the three coordinate names as scalars with start values; u[1]
            // and u[2] start at 0.0 here, not 1.0.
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

            // With u = {"r","phi","z"} these become x = r*cos(phi), y = r*sin(phi) and z = z.
            xyz_von_uvw = new MCFct[]
            {
                new MCFct("x", uComp1 + "*cos(" + uComp2 + ")"), 
                new MCFct("y", uComp1 + "*sin(" + uComp2 + ")"), 
                new MCFct("z", uComp3 )
            };

            // Scale factors with ds_i = h_i*du_i: only the angular coordinate gets h = u[0],
            // because an arc length is radius times angle; the other two are 1.
            h_uvw = new MCFct[]
            {
                new MCFct("h" + u[0], "1"),
                new MCFct("h" + u[1], uComp1),
                new MCFct("h" + u[2], "1")
            };

            // Called once xyz_von_uvw and h_uvw are set; the unit vectors below read r.r_uvw and
            // r.r_kart, so r has to exist before them.
            assign_common_r_PosVector(); // vector

            e_uvw = new VAFieldVector[]
            {
                new VAFieldVector("e" + u[0], null),
                new VAFieldVector("e" + u[1], null),
                new VAFieldVector("e" + u[2], null) // die 3 Richtungsvektoren zu den jeweiligen Raumsrichtungen mit ds_i = h_i*du_i:
            };

            // Each unit vector's uvw column is the unit column of its own index, (1,0,0), (0,1,0)
            // and (0,0,1); its Cartesian column depends on u[1].
            e_uvw[0].r_uvw = r.r_uvw;     e_uvw[0].r_kart = r.r_kart; // Ortsvektor ist speziell und Bestandteil von VAFieldVector!             
            e_uvw[0].vaCoordSys = this;
            e_uvw[0].v_uvw.m[0, 0] = new MCScalar("e_r_r",   1.0, MCScalar.MCScalarType.INTERMEDIATE); //   der Laufvektor
            e_uvw[0].v_uvw.m[1, 0] = new MCScalar("e_r_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar("e_r_z",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            // e_r in Cartesian components is (cos(phi), sin(phi), 0); at phi = 0 it is (1, 0, 0),
            // and e_phi from the next block is (0, 1, 0).
            e_uvw[0].v_kart.m[0, 0] = new MCScalar("e_r_x", "cos(" + u[1] + ")");
            e_uvw[0].v_kart.m[1, 0] = new MCScalar("e_r_y", "sin(" + u[1] + ")");
            e_uvw[0].v_kart.m[2, 0] = new MCScalar("e_r_z", "0");

            e_uvw[1].r_uvw = r.r_uvw;     e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;
            e_uvw[1].v_uvw.m[0, 0] = new MCScalar("e_phi_r",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar("e_phi_phi", 1.0, MCScalar.MCScalarType.INTERMEDIATE); //   der Laufvektor
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar("e_phi_z",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[1].v_kart.m[0, 0] = new MCScalar("e_phi_x", "-sin(" + u[1] + ")");
            e_uvw[1].v_kart.m[1, 0] = new MCScalar("e_phi_y",  "cos(" + u[1] + ")");
            e_uvw[1].v_kart.m[2, 0] = new MCScalar("e_phi_z", "0");

            e_uvw[2].r_uvw = r.r_uvw;     e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;
            e_uvw[2].v_uvw.m[0, 0] = new MCScalar("e_z_r",   0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar("e_z_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar("e_z_z",   1.0, MCScalar.MCScalarType.INTERMEDIATE); //   der Laufvektor

            e_uvw[2].v_kart.m[0, 0] = new MCScalar("e_z_x", "0");
            e_uvw[2].v_kart.m[1, 0] = new MCScalar("e_z_y", "0");
            e_uvw[2].v_kart.m[2, 0] = new MCScalar("e_z_z", "1");


            // Berechnungen:
            assign_TransformationMatrix();
            
            // These calculations come after xyz_von_uvw, h_uvw, r and e_uvw are all assigned in
            // this constructor.
            assign_common_dV_values();
            assign_common_dS_values();
        }



        /// <summary>
        /// The parameterless constructor sets no fields, so everything in the copy comes from
        /// copyTo.
        /// </summary>
        public override VAElement getCopy()
        {
            VACoordSys_Cylindrical newVACs = new VACoordSys_Cylindrical();
            copyTo(newVACs);
            return newVACs;
        }



        /// <summary>
        /// Each partial derivative is divided by its scale factor. Example: with u =
        /// {"r","phi","z"} and fctStr "r*z" the result is {"Diff(r*z,r)", "1/r*Diff(r*z,phi)",
        /// "Diff(r*z,z)"}.
        /// </summary>
        public override string[] getGrad(string fctStr)
        {
            return new string[]
            {
                "Diff(" + fctStr + "," + u[0] + ")", 
                "1/" + u[0] + "*Diff(" + fctStr + "," + u[1] + ")",
                "Diff(" + fctStr + "," + u[2] + ")"
            };
        }

        /// <summary>
        /// Builds 1/r*d(r*v_r)/dr + 1/r*dv_phi/dphi + dv_z/dz from the three rows of the 3x1 column
        /// v_uvw.
        /// </summary>
        public override string getDiv(MCMat v_uvw) 
        {
            // v_uvw entspricht v_u1v_u2v_u3 !  bzw hier v_rv_phiv_z
            string[] operandForPart = new string[3];

            string uvwComp0 = v_uvw.m[0, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string uvwComp1 = v_uvw.m[1, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string uvwComp2 = v_uvw.m[2, 0].getStringValue(MCOptions.MCPrecision.HIGH);

            // Braces needed?
            if (MCExpression.isToBraceableMulOperand(uvwComp0))
            {
                // Only the first component is multiplied, by u[0] inside Diff, so only it may need
                // parentheses: a component a+b left bare would read r*a+b.
                uvwComp0 = "(" + uvwComp0 + ")";
            }

            // Zylinderkoordinaten
            // Tabelle 2.5 (1. Auflage S.71 / 2. Auflage S.73)
            // Tabelle 2.6 (3. Auflage S.99)
            // Hirsch/Lesky: Technische Elektrodynamik @quote S.121: "..darin ist S der 3x1-Spaltenvektor, dessen Komponenten die Ko-
            // ordinatenfunktionen v1, v2, v3 sind. S wird auch vektorielle Komponentenfunktion genannt...."
            // 
            // Hinweis (Hirsch/Lesky): Hier wurde allerdings für den Strom u*dA1 der Strom I + dI eingeführt.

            operandForPart[0] = "1/" + u[0] + "*Diff(" + u[0] + "*" + uvwComp0 + "," + u[0] + ")";
            operandForPart[1] = "1/" + u[0] + "*Diff(" + uvwComp1 + "," + u[1] + ")";
            operandForPart[2] = "Diff(" + uvwComp2 + "," + u[2] + ")";

            string divStr;

            // The sum is formed pairwise, first part 0 plus part 1, then that result plus part 2.
            MCExpression.doOperation(out divStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, operandForPart[0], operandForPart[1]);
            MCExpression.doOperation(out divStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, divStr, operandForPart[2]);

            return divStr;
        }


        /// <summary>
        /// Returns the three components in the order r, phi, z. Only uvwComp1 appears as a factor
        /// (u[0]*uvwComp1 in the z component), so it is the only one that is braced; the others
        /// stand alone as Diff arguments.
        /// </summary>
        public override string[] getRot(MCMat v_uvw) 
        {
            // Hirsch/Lesky: Technische Elektrodynamik: S.124 Formeln c)-e) 
            // @ note (Hinweis in Hirsch/Lesky): Hier wurde allerdings für den Strom u der Strom I statt u_1 * h_1 eingeführt. Siehe auch 1894 Maxwell: 
            // the Curl is a vector whose components are Pz-Qy, Qx-Rz, and Ry-Px
            // Tabelle 2.5 (1. Auflage S.71 / 2. Auflage S.73)
            // Tabelle 2.6 (3. Auflage S.100)
            // Hirsch/Lesky: Technische Elektrodynamik @quote S.121: "..darin ist S der 3x1-Spaltenvektor, dessen Komponenten die Koordinatenfunktionen
            // v1, v2, v3 sind. S wird auch vektorielle Komponentenfunktion genannt...."

            string[] ret = new string[3];

            string uvwComp0 = v_uvw.m[0, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string uvwComp1 = v_uvw.m[1, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string uvwComp2 = v_uvw.m[2, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            
            // Braces needed?
            if (MCExpression.isToBraceableMulOperand(uvwComp1)) // ( throws op-Exception else..) 
            {
                uvwComp1 = "(" + uvwComp1 + ")"; // v * (v/h)
            }

            ret[0] = "1/" + u[0] + "*Diff(" + uvwComp2 + "," + u[1] + ")" + "-" + "Diff(" + uvwComp1 + "," + u[2] + ")";
            ret[1] = "Diff(" + uvwComp0 + "," + u[2] + ")" + "-" + "Diff(" + uvwComp2 + "," + u[0] + ")";
            // The z component: 1/r*(d(r*v_phi)/dr - dv_r/dphi).
            ret[2] = "1/" + u[0] + "*(Diff(" + u[0] + "*" + uvwComp1 + "," + u[0] + ")" + "-" + "Diff(" + uvwComp0 + "," + u[1] + "))";

            return ret;
        }

        /// <summary>
        /// Scalar Laplacian 1/r*d(r*df/dr)/dr + 1/r^2*d2f/dphi2 + d2f/dz2 as one string; fctStr is
        /// inserted verbatim into each term.
        /// </summary>
        public override string getLaplace(string fctStr)
        {
            string[] zCoordSummand = new string[]
            {
                "1/" + u[0] + "*Diff(" + u[0] + "*Diff(" + fctStr + "," + u[0] + ")," + u[0] + ")",
                "1/sqr(" + u[0] + ")*Diff2(" + fctStr + "," + u[1] + "," + u[1] + ")",
                "Diff2(" + fctStr + "," + u[2] + "," + u[2] + ")",
            };

            string zCoordSum;
            MCExpression.doOperation(out zCoordSum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, zCoordSummand[0], zCoordSummand[1]);
            MCExpression.doOperation(out zCoordSum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, zCoordSum, zCoordSummand[2]);

            return zCoordSum;
        }


        /// <summary>
        /// Reports this system as CYLINDER.
        /// </summary>
        public override VACoordSys_Type getVACoordSysType()
        {
            return VACoordSys_Type.CYLINDER;
        }
    }
}
