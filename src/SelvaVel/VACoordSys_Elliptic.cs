/*
 * Sets up elliptic coordinates in the x-y plane, with a straight z axis and a scale constant c.
 * The constructor fills, in order, the named scalars, the Cartesian terms x, y, z as functions of
 * the three coordinates, the scale factors, the position vector and the three unit field vectors
 * in both component sets. It then hands over to the base setup for the transformation matrix and
 * the volume and surface elements. All geometry is held as term strings, with the coordinate names
 * u[0..2] spliced in literally.
 */
namespace SelvaVel {
    public class VACoordSys_Elliptic : VACoordSys {
        public VACoordSys_Elliptic() : base() { }

        public VACoordSys_Elliptic( string n, string[] uvw_Names, VACoordSys_Id CS_Id ) : base( n, uvw_Names, CS_Id ) {
            label = "elliptische Koord.";

            // The starting values are 1.0 for x, y, z and c and 0.0 for the three coordinates; at
            // u[0]=0, u[1]=0 the shared root hx below is 0.
            basicCoordScalars = new MCScalar[] {
                new MCScalar( "x", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "y", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "z", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[0], 0.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[1], 0.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[2], 0.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "c", 1.0, MCScalar.MCScalarType.INTERMEDIATE ) };

            xyz_von_uvw = new MCFct[] {
                new MCFct( "x", "c*cosh(" + u[0] + ")*cos(" + u[1] + ")" ),
                new MCFct( "y", "c*sinh(" + u[0] + ")*sin(" + u[1] + ")" ),
                new MCFct( "z", u[2] ) };

            // hx = sqrt(sqr(sinh·cos)+sqr(cosh·sin)) is the length of the derivative of (x,y) by
            // either coordinate, divided by c, so both scale factors share it. Example: u[0]=0,
            // u[1]=π/2 gives sqrt(0+1)=1, so both factors equal c.
            string hx = "sqrt(sqr(sinh(" + u[0] + ")*cos(" + u[1] + "))+sqr(cosh(" + u[0] + ")*sin(" + u[1] + ")))";
            h_uvw = new MCFct[] {
                new MCFct( "h"+u[0], "c*"+hx ),
                new MCFct( "h"+u[1], "c*"+hx ),
                new MCFct( "h"+u[2], "1" ) };

            // The field vectors below read r.r_uvw and r.r_kart, so this call stays ahead of them
            // and after the term arrays.
            assign_common_r_PosVector();

            // ---- Feldvektoren
            e_uvw = new VAFieldVector[3] { 
                new VAFieldVector( "e" + u[0], null ),
                new VAFieldVector( "e" + u[1], null ),
                new VAFieldVector( "e" + u[2], null ) };

            // e_xi

            e_uvw[0].r_uvw = r.r_uvw;
            e_uvw[0].r_kart = r.r_kart;
            e_uvw[0].vaCoordSys = this;

            // In its own coordinates each unit vector is the matching unit column, here (1,0,0).
            e_uvw[0].v_uvw.m[0, 0] = new MCScalar( "e_xi_xi", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[0].v_uvw.m[1, 0] = new MCScalar( "e_xi_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar( "e_xi_z", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // The Cartesian components are the derivative of (x,y) by u[0] divided by c·hx, so c
            // cancels. At u[0]=0, u[1]=π/2 they give (0,1,0); where hx is 0 (u[0]=0, u[1]=0) the
            // quotient is undefined.
            e_uvw[0].v_kart.m[0, 0] = new MCScalar( "e_xi_x", 
                "sinh(" + u[0] + ")*cos(" + u[1] + ")/" + hx );
            e_uvw[0].v_kart.m[1, 0] = new MCScalar( "e_xi_y", 
                "cosh(" + u[0] + ")*sin(" + u[1] + ")/" + hx );
            e_uvw[0].v_kart.m[2, 0] = new MCScalar( "e_xi_z", "0" );


            // e_eta

            e_uvw[1].r_uvw = r.r_uvw;
            e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;

            e_uvw[1].v_uvw.m[0, 0] = new MCScalar( "e_phi_xi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar( "e_phi_phi", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar( "e_phi_z", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // The result is (−b, a) for the first vector's (a, b), which is the derivative by u[1]
            // over c·hx; at u[0]=0, u[1]=π/2 it is (−1,0,0).
            e_uvw[1].v_kart.m[0, 0] = new MCScalar( "e_phi_x", 
                "-cosh(" + u[0] + ")*sin(" + u[1] + ")/" + hx );
            e_uvw[1].v_kart.m[1, 0] = new MCScalar( "e_phi_y", 
                "sinh(" + u[0] + ")*cos(" + u[1] + ")/" + hx );
            e_uvw[1].v_kart.m[2, 0] = new MCScalar( "e_phi_z", "0" );


            // e_z

            e_uvw[2].r_uvw = r.r_uvw;
            e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;

            e_uvw[2].v_uvw.m[0, 0] = new MCScalar( "e_z_xi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar( "e_z_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar( "e_z_z", 1.0, MCScalar.MCScalarType.INTERMEDIATE );

            // The z unit vector is constant (0,0,1), matching the scale factor 1 for u[2].
            e_uvw[2].v_kart.m[0, 0] = new MCScalar( "e_z_x", "0" );
            e_uvw[2].v_kart.m[1, 0] = new MCScalar( "e_z_y", "0" );
            e_uvw[2].v_kart.m[2, 0] = new MCScalar( "e_z_z", "1" );

            // This runs once every term, scale factor and field vector above is in place.
            assign_TransformationMatrix();

            assign_common_dV_values();
            assign_common_dS_values();
        }

        public override VAElement getCopy() {
            // The parameterless constructor builds no terms, so the copy holds only what copyTo
            // transfers.
            VACoordSys_Elliptic va = new VACoordSys_Elliptic();
            copyTo( va );

            return va;
        }

        public override VACoordSys_Type getVACoordSysType() {
            return VACoordSys_Type.ELLIPTIC;
        }
    }
}
