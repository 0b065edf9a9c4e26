/*
 * Sets up parabolic cylinder coordinates: x = c(u²−v²)/2, y = c·u·v, and z passes through
 * unchanged. The construction order matches the elliptic and torus systems: named scalars,
 * Cartesian terms, scale factors, position vector, the three unit field vectors in both component
 * sets, then the base transformation matrix and the volume and surface elements. Terms are strings
 * with the coordinate names u[0..2] spliced in literally.
 */
namespace SelvaVel {
    public class VACoordSys_Parabolisch : VACoordSys {
        public VACoordSys_Parabolisch() : base() { }

        public VACoordSys_Parabolisch( string n, string[] uvw_Names, VACoordSys_Id CS_Id )
            : base( n, uvw_Names, CS_Id ) {
            label = "parabolisches Koord.";

            // u[0] and u[1] start at 1.0, where the shared root below is √2 rather than 0; u[2]
            // starts at 0.
            basicCoordScalars = new MCScalar[] {
                new MCScalar( "x", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "y", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "z", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[0], 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[1], 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[2], 0.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "c", 1.0, MCScalar.MCScalarType.INTERMEDIATE ) };

            // Example at the starting values u[0]=u[1]=1: x = c(1−1)/2 = 0 and y = c.
            xyz_von_uvw = new MCFct[] {
                new MCFct( "x", "c*(sqr("+u[0]+")-sqr("+u[1]+"))/2" ),
                new MCFct( "y", "c*"+u[0]+"*"+u[1] ),
                new MCFct( "z", u[2] ) };

            // hxye = sqrt(u²+v²) is the length of the derivative of (x,y) by either coordinate,
            // divided by c. Both scale factors are c·hxye, and it is 0 only at u[0]=u[1]=0, where
            // the unit vectors below divide by zero.
            string hxye = "sqrt(sqr(" + u[0] + ")+sqr(" + u[1] + "))";
            h_uvw = new MCFct[] {
                new MCFct( "h"+u[0], "c*"+hxye ),
                new MCFct( "h"+u[1], "c*"+hxye ),
                new MCFct( "h"+u[2], "1" ) };

            // The field vectors below read r.r_uvw and r.r_kart, so this call comes before them.
            assign_common_r_PosVector();

            // ---- Feldvektoren
            e_uvw = new VAFieldVector[3] { 
                new VAFieldVector( "e" + u[0], null ),
                new VAFieldVector( "e" + u[1], null ),
                new VAFieldVector( "e" + u[2], null ) };

            // e_u

            e_uvw[0].r_uvw = r.r_uvw;
            e_uvw[0].r_kart = r.r_kart;
            e_uvw[0].vaCoordSys = this;

            e_uvw[0].v_uvw.m[0, 0] = new MCScalar( "e_u_u", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[0].v_uvw.m[1, 0] = new MCScalar( "e_u_v", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar( "e_u_z", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // The derivative of (x,y) by u[0] is c·(u[0], u[1]); divided by c·hxye it has length
            // 1, e.g. (1/√2, 1/√2, 0) at u[0]=u[1]=1.
            e_uvw[0].v_kart.m[0, 0] = new MCScalar( "e_u_x", u[0] + "/" + hxye );
            e_uvw[0].v_kart.m[1, 0] = new MCScalar( "e_u_y", u[1] + "/" + hxye );
            e_uvw[0].v_kart.m[2, 0] = new MCScalar( "e_u_z", "0" );


            // e_v

            e_uvw[1].r_uvw = r.r_uvw;
            e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;

            e_uvw[1].v_uvw.m[0, 0] = new MCScalar( "e_v_u", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar( "e_v_u", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar( "e_v_z", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // The derivative by u[1] is c·(−u[1], u[0]), which is orthogonal to the first vector;
            // at u[0]=u[1]=1 it gives (−1/√2, 1/√2, 0).
            e_uvw[1].v_kart.m[0, 0] = new MCScalar( "e_v_x", "-" + u[1] + "/" + hxye );
            e_uvw[1].v_kart.m[1, 0] = new MCScalar( "e_v_y", u[0] + "/" + hxye );
            e_uvw[1].v_kart.m[2, 0] = new MCScalar( "e_v_z", "0" );


            // e_z

            e_uvw[2].r_uvw = r.r_uvw;
            e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;

            e_uvw[2].v_uvw.m[0, 0] = new MCScalar( "e_z_u", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar( "e_z_v", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar( "e_z_z", 1.0, MCScalar.MCScalarType.INTERMEDIATE );

            // The z unit vector is constant, matching the scale factor 1 for u[2].
            e_uvw[2].v_kart.m[0, 0] = new MCScalar( "e_z_x", "0" );
            e_uvw[2].v_kart.m[1, 0] = new MCScalar( "e_z_y", "0" );
            e_uvw[2].v_kart.m[2, 0] = new MCScalar( "e_z_z", "1" );

            assign_TransformationMatrix();

            assign_common_dV_values();
            assign_common_dS_values();

        }

        public override VAElement getCopy() {
            // Only the fields that copyTo transfers reach the copy, since this constructor builds
            // no terms.
            VACoordSys_Parabolisch va = new VACoordSys_Parabolisch();
            copyTo( va );

            return va;
        }

        public override VACoordSys_Type getVACoordSysType() {
            return VACoordSys_Type.PARABOLISCH;
        }
    }
}
