/*
 * Sets up toroidal coordinates around a ring of radius R in the x-y plane. u[0] is the distance
 * from the ring's centre circle, u[1] the angle around the tube and u[2] the angle about the z
 * axis. The construction order matches the other systems: named scalars, Cartesian terms, scale
 * factors, position vector, three unit field vectors in both component sets, then the base matrix
 * and the volume and surface setup.
 */
namespace SelvaVel {
    public class VACoordSys_Torus : VACoordSys {
        public VACoordSys_Torus() : base() { }

        public VACoordSys_Torus( string n, string[] uvw_Names, VACoordSys_Id CS_Id )
            : base( n, uvw_Names, CS_Id ) {
            label = "Torus Koord.";

            // The starting values u[0]=1, u[1]=0, u[2]=0, R=1 give R − u[0]·cos(u[1]) = 0, so the
            // starting point lies on the z axis, where the scale factor of u[2] is 0.
            basicCoordScalars = new MCScalar[] {
                new MCScalar( "x", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "y", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "z", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[0], 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[1], 0.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[2], 0.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "R", 1.0, MCScalar.MCScalarType.INTERMEDIATE ) };

            // Example: R=3, u[0]=1, u[1]=0, u[2]=0 gives x=2 and z=0, the side of the tube facing
            // the axis; u[1]=π gives x=4.
            xyz_von_uvw = new MCFct[] {
                new MCFct( "x", "(R-"+u[0]+"*cos("+u[1]+"))*cos("+u[2]+")" ),
                new MCFct( "y", "(R-"+u[0]+"*cos("+u[1]+"))*sin("+u[2]+")" ),
                new MCFct( "z", u[0]+"*sin("+u[1]+")" ) };

            // The scale factors are 1 for the tube radius, u[0] for the tube angle, and the
            // distance from the z axis, R − u[0]·cos(u[1]), for the ring angle. The unit vectors
            // below do not divide by any of them.
            h_uvw = new MCFct[] {
                new MCFct( "h"+u[0], "1" ),
                new MCFct( "h"+u[1], u[0] ),
                new MCFct( "h"+u[2], "R-"+u[0]+"*cos("+u[1]+")" ) };

            // The field vectors below read r.r_uvw and r.r_kart, so this call comes first.
            assign_common_r_PosVector();

            // ---- Feldvektoren
            e_uvw = new VAFieldVector[3] { 
                new VAFieldVector( "e" + u[0], null ),
                new VAFieldVector( "e" + u[1], null ),
                new VAFieldVector( "e" + u[2], null ) };

            // e_r

            e_uvw[0].r_uvw = r.r_uvw;
            e_uvw[0].r_kart = r.r_kart;
            e_uvw[0].vaCoordSys = this;

            e_uvw[0].v_uvw.m[0, 0] = new MCScalar( "e_r_r", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[0].v_uvw.m[1, 0] = new MCScalar( "e_r_theta", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar( "e_r_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // e_r is the derivative of the position by u[0]; at u[1]=u[2]=0 it is (−1,0,0),
            // pointing from the tube centre toward the z axis.
            e_uvw[0].v_kart.m[0, 0] = new MCScalar( "e_r_x", "-cos(" + u[1] + ")*cos(" + u[2] + ")" );
            e_uvw[0].v_kart.m[1, 0] = new MCScalar( "e_r_y", "-cos(" + u[1] + ")*sin(" + u[2] + ")" );
            e_uvw[0].v_kart.m[2, 0] = new MCScalar( "e_r_z", "sin(" + u[1] + ")" );


            // e_theta

            e_uvw[1].r_uvw = r.r_uvw;
            e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;

            e_uvw[1].v_uvw.m[0, 0] = new MCScalar( "e_theta_r", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar( "e_theta_theta", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar( "e_theta_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // e_theta is the derivative by u[1] divided by u[0]; at u[1]=u[2]=0 it is (0,0,1).
            e_uvw[1].v_kart.m[0, 0] = new MCScalar( "e_theta_x", "sin(" + u[1] + ")*cos(" + u[2] + ")" );
            e_uvw[1].v_kart.m[1, 0] = new MCScalar( "e_theta_y", "sin(" + u[1] + ")*sin(" + u[2] + ")" );
            e_uvw[1].v_kart.m[2, 0] = new MCScalar( "e_theta_z", "cos(" + u[1] + ")" );


            // e_phi

            e_uvw[2].r_uvw = r.r_uvw;
            e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;

            e_uvw[2].v_uvw.m[0, 0] = new MCScalar( "e_phi_r", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar( "e_phi_theta", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar( "e_phi_phi", 1.0, MCScalar.MCScalarType.INTERMEDIATE );

            // This is the same as the cylindrical e_phi and depends only on u[2]. None of the
            // three vectors involves R or u[0], so they stay defined where a scale factor is 0.
            e_uvw[2].v_kart.m[0, 0] = new MCScalar( "e_phi_x", "-sin(" + u[2] + ")" );
            e_uvw[2].v_kart.m[1, 0] = new MCScalar( "e_phi_y", "cos(" + u[2] + ")" );
            e_uvw[2].v_kart.m[2, 0] = new MCScalar( "e_phi_z", "0" );

            assign_TransformationMatrix();

            assign_common_dV_values();
            assign_common_dS_values();
        }

        public override VAElement getCopy() {
            // The copy gets only what copyTo transfers, since this constructor builds no terms.
            VACoordSys_Torus va = new VACoordSys_Torus();
            copyTo( va );

            return va;
        }

        public override VACoordSys_Type getVACoordSysType() {
            return VACoordSys_Type.TORUS;
        }
    }
}
