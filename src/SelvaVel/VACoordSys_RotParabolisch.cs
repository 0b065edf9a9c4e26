/*
 * Sets up rotational parabolic coordinates by turning the parabolic pair about the z axis through
 * the angle u[2]: x = u·v·cos φ, y = u·v·sin φ, z = (u²−v²)/2. This system has no scale constant,
 * so only six named scalars are set. The rest of the construction order matches the other systems:
 * Cartesian terms, scale factors, position vector, three unit field vectors, then the base matrix
 * and the volume and surface setup.
 */
namespace SelvaVel {
    public class VACoordSys_RotParabolisch : VACoordSys {
        public VACoordSys_RotParabolisch() : base() { }

        public VACoordSys_RotParabolisch( string n, string[] uvw_Names, VACoordSys_Id CS_Id )
            : base( n, uvw_Names, CS_Id ) {
            label = "rotations-parabolisch";

            // The starting values u=v=1, φ=0 give the point x=1, y=0, z=0.
            basicCoordScalars = new MCScalar[] {
                new MCScalar( "x", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "y", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( "z", 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[0], 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[1], 1.0, MCScalar.MCScalarType.INTERMEDIATE ),
                new MCScalar( u[2], 0.0, MCScalar.MCScalarType.INTERMEDIATE ) };

            xyz_von_uvw = new MCFct[] {
                new MCFct( "x", u[0]+"*"+u[1]+"*cos("+u[2]+")" ),
                new MCFct( "y", u[0]+"*"+u[1]+"*sin("+u[2]+")" ),
                new MCFct( "z", "(sqr("+u[0]+")-sqr("+u[1]+"))/2" ) };

            // hxye = sqrt(u²+v²) is the scale factor of both u[0] and u[1]. For u[2] the factor is
            // u[0]·u[1], the distance from the z axis; for example, it is 1 at u=v=1.
            string hxye = "sqrt(sqr(" + u[0] + ")+sqr(" + u[1] + "))";

            h_uvw = new MCFct[] {
                new MCFct( "h"+u[0], hxye ),
                new MCFct( "h"+u[1], hxye ),
                new MCFct( "h"+u[2], u[0]+"*"+u[1] ) };

            // The field vectors read r.r_uvw and r.r_kart, so this call precedes them.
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
            e_uvw[0].v_uvw.m[2, 0] = new MCScalar( "e_u_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // e_u is (v·cosφ, v·sinφ, u)/hxye, the derivative by u[0] over its scale factor; at
            // u=v=1, φ=0 it is (1,0,1)/√2.
            e_uvw[0].v_kart.m[0, 0] = new MCScalar( "e_u_x", u[1]+"*cos("+u[2]+")/"+hxye );
            e_uvw[0].v_kart.m[1, 0] = new MCScalar( "e_u_y", u[1]+"*sin("+u[2]+")/"+hxye );
            e_uvw[0].v_kart.m[2, 0] = new MCScalar( "e_u_z", u[0]+"/"+hxye );


            // e_v

            e_uvw[1].r_uvw = r.r_uvw;
            e_uvw[1].r_kart = r.r_kart;
            e_uvw[1].vaCoordSys = this;

            e_uvw[1].v_uvw.m[0, 0] = new MCScalar( "e_v_u", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[1, 0] = new MCScalar( "e_v_u", 1.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[1].v_uvw.m[2, 0] = new MCScalar( "e_v_phi", 0.0, MCScalar.MCScalarType.INTERMEDIATE );

            // e_v is (u·cosφ, u·sinφ, −v)/hxye; at the same point it is (1,0,−1)/√2, and its dot
            // product with e_u is 0.
            e_uvw[1].v_kart.m[0, 0] = new MCScalar( "e_v_x", u[0]+"*cos("+u[2]+")/"+hxye );
            e_uvw[1].v_kart.m[1, 0] = new MCScalar( "e_v_y", u[0]+"*sin("+u[2]+")/"+hxye );
            e_uvw[1].v_kart.m[2, 0] = new MCScalar( "e_v_z", "-"+u[1]+"/"+hxye );


            // e_phi

            e_uvw[2].r_uvw = r.r_uvw;
            e_uvw[2].r_kart = r.r_kart;
            e_uvw[2].vaCoordSys = this;

            e_uvw[2].v_uvw.m[0, 0] = new MCScalar( "e_phi_u", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[1, 0] = new MCScalar( "e_phi_v", 0.0, MCScalar.MCScalarType.INTERMEDIATE );
            e_uvw[2].v_uvw.m[2, 0] = new MCScalar( "e_phi_phi", 1.0, MCScalar.MCScalarType.INTERMEDIATE );

            // This depends only on the angle, (0,1,0) at φ=0, and needs no division.
            e_uvw[2].v_kart.m[0, 0] = new MCScalar( "e_phi_x", "-sin("+u[2]+")" );
            e_uvw[2].v_kart.m[1, 0] = new MCScalar( "e_phi_y", "cos("+u[2]+")" );
            e_uvw[2].v_kart.m[2, 0] = new MCScalar( "e_phi_z", "0" );

            assign_TransformationMatrix();

            assign_common_dV_values();
            assign_common_dS_values();
        }

        public override VAElement getCopy() {
            // Only what copyTo transfers reaches the copy; the parameterless constructor builds no
            // terms.
            VACoordSys_RotParabolisch va = new VACoordSys_RotParabolisch();
            copyTo( va );

            return va;
        }

        public override VACoordSys_Type getVACoordSysType() {
            return VACoordSys_Type.ROT_PARABOLISCH;
        }
    }
}
