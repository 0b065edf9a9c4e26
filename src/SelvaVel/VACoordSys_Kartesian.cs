/*
 * Describes Cartesian coordinates as a VACoordSys in which x, y and z equal u[0], u[1] and u[2]
 * and every scale factor is 1. The constructor fills the mapping, h, the position vector r and
 * constant unit vectors, then runs the shared calculations. Because h = 1, grad, div, rot and the
 * Laplacians are plain partial-derivative strings. Unlike the other systems in this file set, the
 * class also overrides the vector Laplacian.
 */
namespace SelvaVel
{
    public class VACoordSys_Kartesian : VACoordSys
    {
        public VACoordSys_Kartesian()
        {
        }

        /// <summary>
        /// Fills every formula from the coordinate names in u; with u = {"x","y","z"} the mapping
        /// is the identity.
        /// </summary>
        public VACoordSys_Kartesian(string n, string[] uvw_Names, VACoordSys_Id CS_Id)
            : base(n, uvw_Names, CS_Id)
        {
            label = "kartesische Koord.";

            // Registers x, y, z and the three coordinate names as scalars, all starting at 1.0.
            basicCoordScalars = new MCScalar[]
            {
                new MCScalar("x",    1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar("y",    1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar("z",    1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar(u[0],   1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar(u[1],   1.0, MCScalar.MCScalarType.INTERMEDIATE), 
                new MCScalar(u[2],   1.0, MCScalar.MCScalarType.INTERMEDIATE) 
            };

            xyz_von_uvw = new MCFct[] { new MCFct("x", u[0]), new MCFct("y", u[1]), new MCFct("z", u[2]) };
            // All scale factors are the constant "1", since ds_i = du_i along straight axes.
            h_uvw = new MCFct[]
            {
                new MCFct("h" + u[0], "1"), 
                new MCFct("h" + u[1], "1"), 
                new MCFct("h" + u[2], "1")
            };

            // Must precede the e_uvw block, whose entries take r.r_uvw and r.r_kart.
            assign_common_r_PosVector(); // vector

            e_uvw = new VAFieldVector[]
            {
                new VAFieldVector("e" + u[0], null),
                new VAFieldVector("e" + u[1], null),
                new VAFieldVector("e" + u[2], null) // die 3 Richtungsvektoren zu den jeweiligen Raumsrichtungen mit ds_i = h_i*du_i:
            };

            // The unit vectors have the same columns in uvw and Cartesian form, (1,0,0), (0,1,0)
            // and (0,0,1), because the axes do not turn with position.
            e_uvw[0].r_uvw = r.r_uvw;
            e_uvw[0].r_kart = r.r_kart;
            e_uvw[0].vaCoordSys = this;

            e_uvw[0].v_uvw.m[0, 0] = new MCScalar("e_x_x", 1.0, MCScalar.MCScalarType.INTERMEDIATE); //  der Laufvektor
            e_uvw[0].v_uvw.m[1, 0] = new MCScalar("e_x_y", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar("e_x_z", 0.0, MCScalar.MCScalarType.INTERMEDIATE);

            e_uvw[0].v_kart.m[0, 0] = new MCScalar("e_x_x", "1");
            e_uvw[0].v_kart.m[1, 0] = new MCScalar("e_x_y", "0");
            e_uvw[0].v_kart.m[2, 0] = new MCScalar("e_x_z", "0");

            e_uvw[1].r_uvw = r.r_uvw;
            e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;

            e_uvw[1].v_uvw.m[0, 0] = new MCScalar("e_y_x", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar("e_y_y", 1.0,  MCScalar.MCScalarType.INTERMEDIATE); //  der Laufvektor
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar("e_y_z", 0.0, MCScalar.MCScalarType.INTERMEDIATE);

            e_uvw[1].v_kart.m[0, 0] = new MCScalar("e_y_x", "0");
            e_uvw[1].v_kart.m[1, 0] = new MCScalar("e_y_y", "1");
            e_uvw[1].v_kart.m[2, 0] = new MCScalar("e_y_z", "0");

            e_uvw[2].r_uvw = r.r_uvw;
            e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;

            e_uvw[2].v_uvw.m[0, 0] = new MCScalar("e_z_x", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar("e_z_y", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar("e_z_z", 1.0, MCScalar.MCScalarType.INTERMEDIATE); //  der Laufvektor

            e_uvw[2].v_kart.m[0, 0] = new MCScalar("e_z_x", "0");
            e_uvw[2].v_kart.m[1, 0] = new MCScalar("e_z_y", "0");
            e_uvw[2].v_kart.m[2, 0] = new MCScalar("e_z_z", "1");


            // Berechnungen:
            assign_TransformationMatrix();

            // These run only after the mapping, h, r and e_uvw have been assigned above.
            assign_common_dV_values();
            assign_common_dS_values();
        }

        /// <summary>
        /// The parameterless constructor leaves all fields unset, so the copy's state comes only
        /// from copyTo.
        /// </summary>
        public override VAElement getCopy()
        {
            VACoordSys_Kartesian newVACs = new VACoordSys_Kartesian();
            copyTo(newVACs);
            return newVACs;
        }


        /// <summary>
        /// With h = 1 the gradient is just the three partial derivatives; for fctStr "x*y" it
        /// yields {"Diff(x*y,x)", "Diff(x*y,y)", "Diff(x*y,z)"}.
        /// </summary>
        public override string[] getGrad(string fctStr)
        {
            return new string[]
            {
                "Diff(" + fctStr + "," + u[0] + ")", 
                "Diff(" + fctStr + "," + u[1] + ")",
                "Diff(" + fctStr + "," + u[2] + ")"
            };
        }

        /// <summary>
        /// Each component is differentiated by its own coordinate and the three terms are summed
        /// pairwise through MCExpression. No braces are added, because components appear only as
        /// Diff arguments.
        /// </summary>
        public override string getDiv(MCMat v_uvw) 
        {
            // v_uvw entspricht v_u1v_u2v_u3 !  bzw hier v_xv_yv_z
            string[] operandForPart = new string[]
            {
                "Diff(" + v_uvw.m[0, 0].getStringValue(MCOptions.MCPrecision.HIGH) + "," + u[0] + ")",
                "Diff(" + v_uvw.m[1, 0].getStringValue(MCOptions.MCPrecision.HIGH) + "," + u[1] + ")",
                "Diff(" + v_uvw.m[2, 0].getStringValue(MCOptions.MCPrecision.HIGH) + "," + u[2] + ")"
            };

            string divStr;

            MCExpression.doOperation(out divStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, operandForPart[0], operandForPart[1]);
            MCExpression.doOperation(out divStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, divStr, operandForPart[2]);

            return divStr;
        }

        /// <summary>
        /// Components follow the cyclic pattern (dvz/dy - dvy/dz, dvx/dz - dvz/dx, dvy/dx -
        /// dvx/dy), with each vi used only inside Diff.
        /// </summary>
        public override string[] getRot(MCMat v_uvw) // dreidimensionale rot-Formel
        {
            // Hirsch/Lesky: Technische Elektrodynamik: S.124 Formeln c)-e)
            // Hinweis(Hirsch/Lesky): Hier wurde allerdings für den Strom u der Strom I statt u_1 * h_1 eingeführt.   Siehe auch 1894 Maxwell: 
            // the Curl is a vector whose components are Pz-Qy, Qx-Rz, and Ry-Px

            string[] ret = new string[3];

            string vx = v_uvw.m[0, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string vy = v_uvw.m[1, 0].getStringValue(MCOptions.MCPrecision.HIGH);
            string vz = v_uvw.m[2, 0].getStringValue(MCOptions.MCPrecision.HIGH);

            ret[0] = "Diff(" + vz + "," + u[1] + ")-Diff(" + vy + "," + u[2] + ")";
            ret[1] = "Diff(" + vx + "," + u[2] + ")-Diff(" + vz + "," + u[0] + ")";
            ret[2] = "Diff(" + vy + "," + u[0] + ")-Diff(" + vx + "," + u[1] + ")";

            return ret;
        }

        /// <summary>
        /// Sum of the three second derivatives, each of fctStr twice by the same coordinate.
        /// </summary>
        public override string getLaplace(string fctStr)
        {
            string[] zCoordSummand = new string[]
            {
                "Diff2(" + fctStr + "," + u[0] + "," + u[0] + ")", 
                "Diff2(" + fctStr + "," + u[1] + "," + u[1] + ")",
                "Diff2(" + fctStr + "," + u[2] + "," + u[2] + ")"
            };

            string zCoordSum;

            MCExpression.doOperation(out zCoordSum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, zCoordSummand[0], zCoordSummand[1]);
            MCExpression.doOperation(out zCoordSum, MCExpression.MCExprSymbolicOp.MCOP_PLUS, zCoordSum, zCoordSummand[2]);

            return zCoordSum;
        }

        /// <summary>
        /// Applies the scalar Laplacian to each row of the 3x1 column. Component by component, this
        /// equals the vector Laplacian only because the Cartesian unit vectors are constant.
        /// </summary>
        public override string[] getLaplace(MCMat v_uvw)
        {
            string[] lapStr = new string[3];

            for (int i = 0; i < 3; i++)
            {
                lapStr[i] = getLaplace(v_uvw.m[i, 0].getStringValue(MCOptions.MCPrecision.HIGH));
            }

            return lapStr;
        }


        /// <summary>
        /// Reports this system as KARTESIAN.
        /// </summary>
        public override VACoordSys_Type getVACoordSysType()
        {
            return VACoordSys_Type.KARTESIAN;
        }
    }
}
