/*
 * Describes a coordinate system given by caller-supplied formulas for x, y and z in terms of named
 * coordinates. The main constructor stores the coordinate scalars and copies the three formulas,
 * but sets neither h_uvw nor e_uvw. calcAndAssignValues must be called afterwards: it derives each
 * scale factor and unit vector by differentiating the position vector, then runs the shared
 * calculations. Other constructors create an empty system, a named one, or a copy of an existing
 * VACoordSys.
 */
using System;

namespace SelvaVel
{
    public class VACoordSys_UserDefined : VACoordSys
    {
        public VACoordSys_UserDefined()
        {
        }

        public VACoordSys_UserDefined(string n)
            : base(n)
        {
        }


        /// <summary>
        /// Fills this instance from vaCs through vaCs.copyTo, not through any base constructor
        /// arguments.
        /// </summary>
        public VACoordSys_UserDefined(VACoordSys vaCs)
        {
            vaCs.copyTo(this);
        }

        public VACoordSys_UserDefined(string n, string[] uvw_Names, MCFct[] mcFct_xyz)
            : base(n, uvw_Names, VACoordSys_Id.USER_DEFINED)
        {
            label = "user-defined Koord.";
            // Three slots for x, y, z, followed by one slot per coordinate name; each coordinate
            // starts at 1.0.
            basicCoordScalars = new MCScalar[3 + uvw_Names.Length];
            basicCoordScalars[0] = new MCScalar("x", 1.0, MCScalar.MCScalarType.INTERMEDIATE);
            basicCoordScalars[1] = new MCScalar("y", 1.0, MCScalar.MCScalarType.INTERMEDIATE);
            basicCoordScalars[2] = new MCScalar("z", 1.0, MCScalar.MCScalarType.INTERMEDIATE);
            for (int i = 0; i < uvw_Names.Length; i++)
            {
                basicCoordScalars[3 + i] = new MCScalar(uvw_Names[i], 1.0, MCScalar.MCScalarType.INTERMEDIATE);
            }
            // A null or wrongly sized formula array is rejected after the scalars are stored. For
            // null, the ?. operator leaves the reported size blank instead of throwing.
            if ((mcFct_xyz == null) || (mcFct_xyz.Length != 3))
            {
                throw new Exception("Die Array-Größe [" + mcFct_xyz?.Length + "] der Koordinaten-Funktionen entspricht nicht der Vorgabe von [" + 3 + "] (der Anzahl der Dimensionen)!");
            }
            // Each formula is wrapped in a new MCFct built from the given one rather than stored
            // as the given array.
            xyz_von_uvw = new MCFct[3] { new MCFct(mcFct_xyz[0]), new MCFct(mcFct_xyz[1]), new MCFct(mcFct_xyz[2]) };
        }



        /// <summary>
        /// Reads u[0] to u[2], so it needs three coordinate names. It rebuilds h_uvw and e_uvw from
        /// the stored xyz_von_uvw each time it runs.
        /// </summary>
        public void calcAndAssignValues()
        {
            //
            // Die Berechnungen, die für alle Koordinatensystem-Objekte 
            // gleich ablaufen: 
            // 
            // Berechnungen:
            // - Transformationsmatrix und deren Inverse
            // - ds_x = h_x*d_x für alle (x, y, z) ds_x: Verschiebungsvektorkomponenten
            // - dA und dV
            //
            // werden in der zuerst abgeleiteten Klasse ausgeführt!
            //


            MCExpressionPlausibility expr_xyz_uvw = new MCExpressionPlausibility(new System.Collections.Generic.List<MCScalar>(basicCoordScalars), null, null, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            // The simplifier, the derivative engine and the plausibility checker all share the
            // context built from basicCoordScalars, so they see the same coordinate names.
            MCExpressionSimplify simplify_xyz_uvw = new MCExpressionSimplify(expr_xyz_uvw);
            MCExpressionDerivative der_xyz_uvw = new MCExpressionDerivative(expr_xyz_uvw);
            MCExpressionPlausibility plausibility = new MCExpressionPlausibility(expr_xyz_uvw, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

            h_uvw = new MCFct[3];
            e_uvw = new VAFieldVector[] {
                new VAFieldVector("e"+u[0], null),
                new VAFieldVector("e"+u[1], null),
                new VAFieldVector("e"+u[2], null) // die 3 Normalenvektoren zu den jeweiligen Raumsrichtungen mit ds_i = h_i*du_i:
            };

            // Must run before the loop, which differentiates r.r_kart and hands r to every unit
            // vector.
            assign_common_r_PosVector(); // vector

            for (int i = 0; i < 3; i++)
            {
                e_uvw[i].r_uvw = r.r_uvw; e_uvw[i].r_kart = r.r_kart; // Ortsvektor ist speziell und Bestandteil von VAFieldVector!
                e_uvw[i].vaCoordSys = this;
                e_uvw[i].v_uvw.m[0, 0] = new MCScalar("e_" + u[i] + "_" + u[0], ((i == 0) ? 1.0 : 0.0), MCScalar.MCScalarType.INTERMEDIATE); // die 3 uvw-Normalenvektoren
                e_uvw[i].v_uvw.m[1, 0] = new MCScalar("e_" + u[i] + "_" + u[1], ((i == 1) ? 1.0 : 0.0), MCScalar.MCScalarType.INTERMEDIATE);
                e_uvw[i].v_uvw.m[2, 0] = new MCScalar("e_" + u[i] + "_" + u[2], ((i == 2) ? 1.0 : 0.0), MCScalar.MCScalarType.INTERMEDIATE);

                // The derivative of the Cartesian position column by u[i] is the tangent along
                // coordinate i. For a cylindrical mapping and u[i] = phi, it is (-r*sin(phi),
                // r*cos(phi), 0).
                MCExpressionDerivative.MCDerResult odiff = der_xyz_uvw.derive(r.r_kart, u[i], true, true);

                // odiff: 3x1-Matrix mit den Ableitungen der Komponenten des Ortsvektors r nach u-Komponente: (In _einer_ Spalte!)

                // ermittele: der i-te Laufvektor mit der Komponente i-1 != 0 und den 2 weiteren Komponenten = 0

                MCScalar h_uvw_i = new MCScalar("dsdi", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
               
                
                // The tangent's length is the scale factor h_i; in the cylindrical example it is
                // mathematically r.
                MCMat.length3D(odiff.mcMat, ref h_uvw_i, simplify_xyz_uvw);

                h_uvw_i.str_value = plausibility.checkPlausibility(h_uvw_i.getStringValue(MCOptions.MCPrecision.HIGH));

                h_uvw[i] = new MCFct("h" + u[i], h_uvw_i.getStringValue(MCOptions.MCPrecision.HIGH));

                // Normieren des i-ten Laufvektors:

                MCScalar one_by_h_uvw_i = new MCScalar();

                // The unit vector is formed by multiplying the tangent by 1/h_i. This stage needs
                // h_i to be nonzero; in the example e_phi becomes (-sin(phi), cos(phi), 0).
                MCExpression.doOperation(out one_by_h_uvw_i.str_value, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", h_uvw_i.getStringValue(MCOptions.MCPrecision.HIGH));

                // Umrechnen der kartesischen Komponenten in die uvw-Komponenten:

                MCMat.scalarProduct3D(odiff.mcMat, one_by_h_uvw_i, e_uvw[i].v_kart, simplify_xyz_uvw);

                plausibility.checkPlausibility(e_uvw[i].v_kart);
            }

            // Runs only after the loop has set all three h_uvw and e_uvw entries.
            assign_TransformationMatrix();

            assign_common_dV_values();
            assign_common_dS_values();
        }



        /// <summary>
        /// The empty constructor sets no fields, so all of the copy's state comes from copyTo.
        /// </summary>
        public override VAElement getCopy()
        {
            VACoordSys_UserDefined newVACs = new VACoordSys_UserDefined();
            copyTo(newVACs);
            return newVACs;
        }

        /// <summary>
        /// Reports this system as USER_DEFINED.
        /// </summary>
        public override VACoordSys_Type getVACoordSysType()
        {
            return VACoordSys_Type.USER_DEFINED;
        }
    }
}
