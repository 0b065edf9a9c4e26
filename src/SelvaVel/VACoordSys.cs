/*
 * Holds a symbolic description of a three-dimensional coordinate system: the coordinate names u,
 * the Cartesian x, y, z as functions of them, the scale factors h_uvw, the vectors e_uvw, and
 * values derived from these (position vector r, transformation matrix, volume and surface element
 * characteristics). The protected assign_* helpers build the derived values from u, xyz_von_uvw,
 * h_uvw and e_uvw, and readFromFile calls them in that order after loading. Gradient, divergence,
 * curl and Laplace operators are assembled as expression strings with Diff(...) terms built from
 * h_uvw and u. Binary persistence uses int field tokens ended by FID_END, and loaded systems are
 * matched against or registered in the shared list MCVarious.vaCoordSys_List.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace SelvaVel
{
    // Speicherklasse für Koordinatensysteme, enthält Funktionen von uvw mit x,y,z,
    // ist selbst von VAElement abgeleitet

    public abstract class VACoordSys : VAElement
    {
        /// <summary>
        /// Number of spatial dimensions; both readers reject an FID_DIM record whose value differs
        /// from this, and all index arithmetic below is modulo 3.
        /// </summary>
        public const int Const_NrOfDim = 3;

        /// <summary>
        /// Relative tolerance used when the componentwise ratios of dr/dw to (dr/du x dr/dv) are
        /// compared in isOrthogonal.
        /// </summary>
        private const double Const_OrthogonalityTolerancePercentage = 0.001;

        /// <summary>
        /// Absolute threshold in isOrthogonal below which a numeric dot product or vector component
        /// counts as zero.
        /// </summary>
        private const double Const_OrthogonalityAbsZeroTolerance = 1E-15;

        /// <summary>
        /// Positive ids make isProducerType true and are matched by id alone in Equals; zero or
        /// negative ids are not treated as producer types, and negative ids also need a matching
        /// name.
        /// </summary>
        public VACoordSys_Id id;
        public string label;
        /// <summary>
        /// Parameter scalars of the system; they seed the scalar list for every plausibility check
        /// here, so the derived-value builders and isOrthogonal need this array to be non-null.
        /// </summary>
        public MCScalar[] basicCoordScalars;
        /// <summary>
        /// The three coordinate names; their order fixes the cyclic index pairs used for surface
        /// elements, the curl components and the handedness test.
        /// </summary>
        public string[] u;
        /// <summary>
        /// Cartesian x, y and z as functions of the coordinates; their function strings become the
        /// Cartesian components of r.
        /// </summary>
        public MCFct[] xyz_von_uvw;
        /// <summary>
        /// Scale factor functions, one per coordinate; their products give dV and the surface
        /// element lengths, and they appear in every differential operator below.
        /// </summary>
        public MCFct[] h_uvw;
        public VAPosVector r;
        /// <summary>
        /// One field vector per coordinate; their Cartesian components (v_kart) become the columns
        /// of T_VuvwToKart and the surface normals are scaled from them.
        /// </summary>
        public VAFieldVector[] e_uvw;
        /// <summary>
        /// Built by assign_TransformationMatrix; column y holds the Cartesian components of
        /// e_uvw[y].
        /// </summary>
        public MCMat T_VuvwToKart;
        /// <summary>
        /// Volume element data built by assign_common_dV_values.
        /// </summary>
        public VAVolume.VACharacteristics dVCh;
        /// <summary>
        /// Six surface element entries built by assign_common_dS_values, two per coordinate pair
        /// with opposite orientation.
        /// </summary>
        public VASurface.VACharacteristics[] dSCh;

        /// <summary>
        /// Identity of a coordinate system; built-in systems use positive values, while UNDEF (0)
        /// and USER_DEFINED (-1) are not producer types.
        /// </summary>
        public enum VACoordSys_Id
        {
            UNDEF = 0,
            KARTESIAN = 1,
            CYLINDER_GREEK = 2,
            CYLINDER_WRITTEN = 3,
            SPHERICAL_GREEK = 4,
            SPHERICAL_WRITTEN = 5,
            ELLIPTIC = 6,
            TORUS = 7,
            ROT_PARABOLISCH = 8,
            PARABOLISCH = 9,

            /// <summary>
            /// A negative id makes Equals compare the element names as well as the ids.
            /// </summary>
            USER_DEFINED = -1
        }

        /// <summary>
        /// Record tokens of the binary format; each record begins with its token written as an int,
        /// and FID_END closes the record list. writeToFile never emits FID_DIM, but both readers
        /// accept it.
        /// </summary>
        public enum VACoordSysFid
        {
            FID_DIM = 1,
            FID_COORDSYS_ID = 2,
            FID_LABEL = 3,
            FID_BASIC_SCALARS = 4,
            FID_UVW = 5,
            FID_XYZ_VON_UVW = 6,
            FID_H_UVW = 7,
            FID_E_FIELDVECTORS = 8,
            FID_END = 999
        }

        public enum VACoordSysError
        {
            UNDEF = -1,
            NO_ERROR = 0,
            CANCELLED_BY_USER = -2,

            EXCEPTION = 100
        }

        /// <summary>
        /// Result of isOrthogonal; handedness is only reported for systems that passed the
        /// orthogonality test.
        /// </summary>
        public enum VACoordSys_Orthogonal
        {
            UNDEF = -1,
            NOT_ORTHOGONAL = 0,
            LEFT_HANDED = 1,
            RIGHT_HANDED = 2
        }

        /// <summary>
        /// Category reported by getVACoordSysType; DEFAULT has the same value as KARTESIAN.
        /// </summary>
        public enum VACoordSys_Type
        {
            EMPTY_READ_DATA = -2,
            USER_DEFINED = -1,
            UNDEF = 0,
            KARTESIAN = 1,
            CYLINDER = 2,
            SPHERICAL = 3,
            ELLIPTIC = 4,
            TORUS = 5,
            ROT_PARABOLISCH = 6,
            PARABOLISCH = 7,
            DEFAULT = 1
        }

        #region Konstruktoren
        /// <summary>
        /// Leaves every geometric member null and the label empty; readFromFile fills them from a
        /// stream.
        /// </summary>
        public VACoordSys()
            : base()
        {
            this.id = VACoordSys_Id.UNDEF;
            this.label = string.Empty;
            this.basicCoordScalars = null;
            this.u = null;
            this.xyz_von_uvw = null;
            this.h_uvw = null;
            this.r = null;
            this.e_uvw = null;
            T_VuvwToKart = null;
            this.dVCh = null;
            this.dSCh = null;
        }

        /// <summary>
        /// Same empty state as the parameterless constructor, but passes the name on to VAElement.
        /// </summary>
        public VACoordSys(string n)
            : base(n)
        {
            this.id = VACoordSys_Id.UNDEF;
            this.label = string.Empty;
            this.basicCoordScalars = null;
            this.u = null;
            this.xyz_von_uvw = null;
            this.h_uvw = null;
            this.r = null;
            this.e_uvw = null;
            T_VuvwToKart = null;
            this.dVCh = null;
            this.dSCh = null;
        }

        /// <summary>
        /// Stores the id and copies only the first three entries of uvw_Names, so longer arrays are
        /// cut to three names; the other members keep their default values.
        /// </summary>
        public VACoordSys(string n, string[] uvw_Names, VACoordSys_Id CS_Id)
            : base(n)
        {
            this.id = CS_Id;
            if (uvw_Names != null && uvw_Names.Length < Const_NrOfDim)
            {
                throw new Exception("Die Array-Größe [" + uvw_Names?.Length +
                                    "] der Koordinaten-Parameter entspricht nicht der Vorgabe von mindestens [" +
                                    Const_NrOfDim + "] (der Anzahl der Dimensionen)!");
            }
            else
            {
                this.u = new string[] { uvw_Names[0], uvw_Names[1], uvw_Names[2] };
            }
        }

        /// <summary>
        /// VAElement's parameterless constructor runs first, then copyTo overwrites the base state
        /// and every member with copies taken from vaCs.
        /// </summary>
        public VACoordSys(VACoordSys vaCs) // Kopier-Konstruktor
        {
            vaCs.copyTo(this);
        }
        #endregion Konstruktoren


        public abstract VACoordSys_Type getVACoordSysType();

        /// <summary>
        /// Deep-copies every member into cp. Arrays are rebuilt element by element with getCopy,
        /// null entries stay null, and null arrays stay null. The copied r and e_uvw vectors get
        /// their vaCoordSys pointed at cp, so they refer to the copy and not to the source. u is
        /// cloned without a null check, so it must be set.
        /// </summary>
        public void copyTo(VACoordSys cp)
        {
            base.copyTo(cp);
            cp.id = this.id;
            cp.label = this.label;
            if (this.basicCoordScalars != null)
            {
                cp.basicCoordScalars = new MCScalar[this.basicCoordScalars.Length];
                for (int i = 0; i < cp.basicCoordScalars.Length; i++)
                {
                    cp.basicCoordScalars[i] = this.basicCoordScalars[i]?.getCopy();
                }
            }
            else
            {
                cp.basicCoordScalars = null;
            }
            cp.u = (string[])this.u.Clone();
            if (this.xyz_von_uvw != null)
            {
                cp.xyz_von_uvw = new MCFct[this.xyz_von_uvw.Length];
                for (int i = 0; i < cp.xyz_von_uvw.Length; i++)
                {
                    cp.xyz_von_uvw[i] = this.xyz_von_uvw[i]?.getCopy();
                }
            }
            else
            {
                cp.xyz_von_uvw = null;
            }
            if (this.h_uvw != null)
            {
                cp.h_uvw = new MCFct[this.h_uvw.Length];
                for (int i = 0; i < cp.h_uvw.Length; i++)
                {
                    cp.h_uvw[i] = this.h_uvw[i]?.getCopy();
                }
            }
            else
            {
                cp.h_uvw = null;
            }
            // The copied position vector must refer back to its new owner cp.
            cp.r = (VAPosVector)this.r?.getCopy();
            if (cp.r != null)
            {
                cp.r.vaCoordSys = cp;
            }
            if (this.e_uvw != null)
            {
                cp.e_uvw = new VAFieldVector[this.e_uvw.Length];
                for (int i = 0; i < cp.e_uvw.Length; i++)
                {
                    // Each copied basis vector likewise refers back to cp.
                    cp.e_uvw[i] = (VAFieldVector)this.e_uvw[i]?.getCopy();
                    if (cp.e_uvw[i] != null)
                    {
                        cp.e_uvw[i].vaCoordSys = cp;
                    }
                }
            }
            else
            {
                cp.e_uvw = null;
            }
            cp.T_VuvwToKart = this.T_VuvwToKart?.getCopy();
            cp.dVCh = this.dVCh?.getCopy();
            if (this.dSCh != null)
            {
                cp.dSCh = new VASurface.VACharacteristics[this.dSCh.Length];
                for (int i = 0; i < cp.dSCh.Length; i++)
                {
                    cp.dSCh[i] = this.dSCh[i]?.getCopy();
                }
            }
            else
            {
                cp.dSCh = null;
            }
        }

        /// <summary>
        /// Two systems with non-negative ids are equal when the ids match, whatever their names;
        /// this includes two UNDEF systems. Negative ids also need identical names (ordinal
        /// String.Compare). For example, two USER_DEFINED systems named "A" and "B" are different,
        /// while two KARTESIAN systems with different names are equal. This is an overload and not
        /// an override of object.Equals, so the list lookups below call it explicitly.
        /// </summary>
        public bool Equals(VACoordSys right)
        {
            if (right == null)
            {
                return false;
            }
            if ((this.id >= 0 && this.id == right.id) ||
                (this.id < 0 && this.id == right.id && String.Compare(this.name, right.name) == 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for ids above zero; UNDEF and negative ids return false.
        /// </summary>
        public bool isProducerType()
        {
            if (this.id > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Producer types are assumed right-handed without any calculation. Otherwise the tangent
        /// vectors dr/du_i are obtained by symbolically differentiating r.r_kart. Their pairwise
        /// dot products must evaluate to zero, and dr/dw must then be parallel to dr/du x dr/dv,
        /// with the sign of the ratio giving the handedness. Example: x=u, y=v, z=w gives
        /// cross=(0,0,1) and dr/dw=(0,0,1), ratio 1, so RIGHT_HANDED; with z=-w the ratio is -1, so
        /// LEFT_HANDED.
        /// </summary>
        public VACoordSys_Orthogonal isOrthogonal()
        {
            if (isProducerType())
            {
                return VACoordSys_Orthogonal.RIGHT_HANDED;
            }

            // basicCoordScalars must be non-null here, because the List constructor throws
            // ArgumentNullException on a null collection.
            List<MCScalar> pOSL = new List<MCScalar>(this.basicCoordScalars);
            List<MCMat> pOML = null;
            List<MCFct> pOFL = null;
            MCExpressionPlausibility pEPB =
                new MCExpressionPlausibility(pOSL, pOML, pOFL, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            MCExpressionSimplify mes = new MCExpressionSimplify(pEPB);
            MCExpressionDerivative ed = new MCExpressionDerivative(pEPB);
            MCExpressionEval ee = new MCExpressionEval(pEPB);

            MCScalar ds = new MCScalar();
            MCExpressionDerivative.MCDerResult[] res = new MCExpressionDerivative.MCDerResult[3];
            for (int i = 0; i < 3; i++)
            {
                // res[i] holds the Cartesian derivative vector of r with respect to coordinate
                // u[i].
                res[i] = ed.derive(this.r.r_kart, u[i], true);
            }

            // skalares Produkt der partiellen Abl. in Kartesischen Koordinaten
            for (int i = 0; i < 3; i++)
            {
                // j steps through 1, 2, 0, so the pairs (0,1), (1,2) and (2,0) cover every
                // distinct pair once.
                int j = (i + 1) % 3;
                MCMat.dotProduct3D(res[i].mcMat, res[j].mcMat, ref ds, mes, 0);
                // The symbolic dot product is plausibility-checked and evaluated numerically; a
                // non-real result aborts with an exception instead of a verdict.
                string sx = pEPB.checkPlausibility(ds.getStringValue());
                MCSymTab stCurr = ee.eval(sx, 0);
                if (!stCurr.isRealScalar())
                {
                    throw new Exception("Bei der Orthogonalitäts-Berechnung von\r\n\r\n[" + sx +
                                        "]\r\n\nist das Ergebnis kein reeller Skalar!");
                }
                if (MCScalar.abs(stCurr.mcScalar) > Const_OrthogonalityAbsZeroTolerance)
                {
                    return VACoordSys_Orthogonal.NOT_ORTHOGONAL;
                }
            }

            // Orientierung
            MCMat mcMat_cross_uv = new MCMat("cross_uv", 3, 1, true);
            // The cross product and dr/dw are both evaluated numerically, so that the d_value of
            // each component can be compared in the loop below.
            MCMat.crossProduct3D(res[0].mcMat, res[1].mcMat, mcMat_cross_uv, mes, 0);
            MCMatSymbolic.evalMat(ee, mcMat_cross_uv, 0);
            MCMatSymbolic.evalMat(ee, res[2].mcMat, 0);

            double lastRelation = 0.0;
            // Set once the first usable ratio drdw_i / cross_uv has been stored in lastRelation;
            // each later nonzero component must reproduce that ratio.
            bool firstRelation = false;
            for (int i = 0; i < 3; i++)
            {
                double drdw_i = res[2].mcMat.m[i, 0].d_value;
                double cross_uv = mcMat_cross_uv.m[i, 0].d_value;

                if (Math.Abs(cross_uv) > Const_OrthogonalityAbsZeroTolerance)
                {
                    // A nonzero cross component paired with a zero dr/dw component means the two
                    // vectors cannot be parallel.
                    if (Math.Abs(drdw_i) <= Const_OrthogonalityAbsZeroTolerance)
                    {
                        return VACoordSys_Orthogonal.NOT_ORTHOGONAL;
                    }
                    if (firstRelation)
                    {
                        // The difference between the stored ratio and the current ratio is
                        // measured by MCVarious.deltaPrecision and must stay within the relative
                        // tolerance.
                        if (MCVarious.deltaPrecision(lastRelation, drdw_i / cross_uv) > Const_OrthogonalityTolerancePercentage)
                        {
                            return VACoordSys_Orthogonal.NOT_ORTHOGONAL;
                        }
                    }
                    else
                    {
                        lastRelation = drdw_i / cross_uv;
                        firstRelation = true;
                    }
                }
                else
                {
                    // Where the cross product vanishes, dr/dw must vanish too, or the two vectors
                    // would not be parallel.
                    if (Math.Abs(drdw_i) > Const_OrthogonalityAbsZeroTolerance)
                    {
                        return VACoordSys_Orthogonal.NOT_ORTHOGONAL;
                    }
                }
            }
            // If every cross component was zero, dr/du and dr/dv are parallel or zero, so no
            // orientation can be derived.
            if (!firstRelation)
            {
                return VACoordSys_Orthogonal.NOT_ORTHOGONAL;
            }
            else
            {
                if (lastRelation > 0.0)
                {
                    return VACoordSys_Orthogonal.RIGHT_HANDED;
                }
                else
                {
                    return VACoordSys_Orthogonal.LEFT_HANDED;
                }
            }
        }

        /// <summary>
        /// Merges the basic scalars into the caller's symbol lists. A scalar whose name is not yet
        /// in pOSL is added as a copy, and same-named entries are removed from pOML and pOFL
        /// through List.Remove, so matching follows the equality that MCMat and MCFct define. An
        /// already present scalar with a fixed value is made a usable variable. With null
        /// basicCoordScalars nothing changes; pOML and pOFL must be non-null whenever a scalar gets
        /// added.
        /// </summary>
        public void registerScalars(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
        {
            if (basicCoordScalars == null)
            {
                return;
            }
            foreach (MCScalar t in basicCoordScalars)
            {
                // register Parameter von Scalar
                MCScalar found = pOSL.Find(delegate (MCScalar x)
                {
                    return (String.Compare(x.name, t.name) == 0);
                });
                if (found == null)
                {
                    pOSL.Add(new MCScalar(t));
                    pOML.Remove(new MCMat(t.name));
                    pOFL.Remove(new MCFct(t.name));
                }
                else
                {
                    if (found.isFixValue())
                    {
                        found.setToUsableVariable();
                    }
                }
            }
        }

        /// <summary>
        /// Builds r from the current u and xyz_von_uvw, both of which need three entries. The
        /// Cartesian components are scalars x, y and z holding the function strings, and each uvw
        /// component is a scalar whose name and value are both the coordinate name.
        /// </summary>
        protected void assign_common_r_PosVector()
        {
            r = new VAPosVector("r", this);
            r.r_kart.m[0, 0] = new MCScalar("x", xyz_von_uvw[0].fctStr);
            r.r_kart.m[1, 0] = new MCScalar("y", xyz_von_uvw[1].fctStr);
            r.r_kart.m[2, 0] = new MCScalar("z", xyz_von_uvw[2].fctStr);
            r.r_uvw.m[0, 0] = new MCScalar(this.u[0], this.u[0]);
            r.r_uvw.m[1, 0] = new MCScalar(this.u[1], this.u[1]);
            r.r_uvw.m[2, 0] = new MCScalar(this.u[2], this.u[2]);
        }

        /// <summary>
        /// Entry [x,y] is the x-th Cartesian component of e_uvw[y], so the three basis vectors form
        /// the columns; e_uvw needs three entries with 3x1 v_kart matrices.
        /// </summary>
        protected void assign_TransformationMatrix()
        {
            T_VuvwToKart = new MCMat("T_VuvwToKart", 3, 3, false);
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    T_VuvwToKart.m[x, y] = new MCScalar(e_uvw[y].v_kart.m[x, 0]);
                }
            }
        }

        /// <summary>
        /// Copies e_uvw into drdu, drdv and drdw and sets dV to h0*h1*h2 from getdV. The
        /// plausibility check uses basicCoordScalars as known symbols, and its returned string
        /// replaces the raw product.
        /// </summary>
        protected void assign_common_dV_values()
        {
            List<MCScalar> pOSL = new List<MCScalar>(basicCoordScalars);
            List<MCMat> pOML = null;
            List<MCFct> pOFL = null;
            MCExpressionPlausibility pEPB =
                new MCExpressionPlausibility(pOSL, pOML, pOFL, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

            dVCh = new VAVolume.VACharacteristics();

            dVCh.drdu = new VAFieldVector(e_uvw[0]);
            dVCh.drdv = new VAFieldVector(e_uvw[1]);
            dVCh.drdw = new VAFieldVector(e_uvw[2]);

            dVCh.dV = new MCScalar("dV", getdV());
            string sx = pEPB.checkPlausibility(dVCh.dV.getStringValue());
            dVCh.dV.str_value = sx;
        }

        /// <summary>
        /// Creates six surface entries. For k = 0..2, dSCh[k] uses the cyclic pair (u[k+1], u[k+2])
        /// mod 3, and dSCh[k+3] uses the same pair reversed, because i=(k+5)%3=(k+2)%3 and
        /// j=(k+4)%3=(k+1)%3. Example for k=0: dSCh[0] is (u1,u2) and dSCh[3] is (u2,u1). getdSVec
        /// gives the reversed pair a negated normal and getdSLen the same length, so both
        /// orientations of each surface can be looked up.
        /// </summary>
        protected void assign_common_dS_values()
        {
            List<MCScalar> pOSL = new List<MCScalar>(basicCoordScalars);
            List<MCMat> pOML = null;
            List<MCFct> pOFL = null;
            MCExpressionPlausibility pEPB =
                new MCExpressionPlausibility(pOSL, pOML, pOFL, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            dSCh = new VASurface.VACharacteristics[6];
            for (int dsch = 0; dsch < 3; dsch++)
            {
                int k = dsch;
                dSCh[k] = new VASurface.VACharacteristics();
                int i = (k + 1) % 3;
                int j = (k + 2) % 3;
                dSCh[k].u = u[i];
                dSCh[k].v = u[j];
                dSCh[k].drdu = new VAFieldVector(e_uvw[i]);
                dSCh[k].drdv = new VAFieldVector(e_uvw[j]);
                getdSVec(out dSCh[k].dSVec, u[i], u[j]);
                getdSLen(out dSCh[k].dSLen, u[i], u[j]);
                // The checks simplify the components of both vectors in place.
                pEPB.checkPlausibility(dSCh[k].dSVec.v_kart);
                pEPB.checkPlausibility(dSCh[k].dSVec.v_uvw);
                dSCh[k].dSLen.str_value = pEPB.checkPlausibility(dSCh[k].dSLen.getStringValue());

                k = dsch + 3;
                dSCh[k] = new VASurface.VACharacteristics();
                i = (k + 2) % 3;
                j = (k + 1) % 3;
                dSCh[k].u = u[i];
                dSCh[k].v = u[j];
                dSCh[k].drdu = new VAFieldVector(e_uvw[i]);
                dSCh[k].drdv = new VAFieldVector(e_uvw[j]);
                getdSVec(out dSCh[k].dSVec, u[i], u[j]);
                getdSLen(out dSCh[k].dSLen, u[i], u[j]);
                pEPB.checkPlausibility(dSCh[k].dSVec.v_kart);
                pEPB.checkPlausibility(dSCh[k].dSVec.v_uvw);
                dSCh[k].dSLen.str_value = pEPB.checkPlausibility(dSCh[k].dSLen.getStringValue());
            }
        }

        /// <summary>
        /// Ignores the order of the two names. It searches for the i whose other two coordinates
        /// u[j], u[k] match {para_v, para_w} and returns h_j*h_k. Example: (u1,u2) or (u2,u1) both
        /// hit i=0 and yield h1*h2. Unknown names return false and leave hvhw as an empty scalar.
        /// </summary>
        public bool getdSLen(out MCScalar hvhw, string para_v, string para_w)
        {
            hvhw = new MCScalar();

            for (int i = 0; i < 3; i++)
            {
                int j = (i + 1) % 3, k = (i + 2) % 3;

                if ((String.Compare(para_v, u[j]) == 0 && String.Compare(para_w, u[k]) == 0) ||
                    (String.Compare(para_v, u[k]) == 0 && String.Compare(para_w, u[j]) == 0))
                {
                    MCExpression.doOperation(out hvhw.str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                        h_uvw[j].fctStr, h_uvw[k].fctStr);
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Order matters here. The cyclic order (u[j], u[k]) gives +h_j*h_k, and the reversed order
        /// gives its negation through the preceding-minus operation. Only component i of v_uvw is
        /// set. Each Cartesian component is that factor times the matching component of e_uvw[i].
        /// Example: (u0,u1) hits i=2 with +h0*h1, while (u1,u0) gives -(h0*h1). Returns on the
        /// first match, or false if none matches.
        /// </summary>
        public bool getdSVec(out VAFieldVector eu_hvhw, string para_v, string para_w)
        {
            bool flag = true;

            eu_hvhw = new VAFieldVector("eu_hvhw", this);
            bool f_found = false;
            string sResult = String.Empty;

            for (int i = 0; i < 3; i++)
            {
                int j = (i + 1) % 3;
                int k = (i + 2) % 3;

                if (String.Compare(para_v, u[j]) == 0 && String.Compare(para_w, u[k]) == 0)
                {
                    MCExpression.doOperation(out sResult, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                        h_uvw[j].fctStr, h_uvw[k].fctStr);
                    f_found = true;
                }
                else if (String.Compare(para_v, u[k]) == 0 && String.Compare(para_w, u[j]) == 0)
                {
                    string s;
                    MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                        h_uvw[j].fctStr, h_uvw[k].fctStr);
                    MCExpression.doOperation(out sResult, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, s, null);
                    f_found = true;
                }

                if (f_found)
                {
                    eu_hvhw.v_uvw.m[i, 0].str_value = sResult;
                    MCExpression.doOperation(out eu_hvhw.v_kart.m[0, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                        sResult, e_uvw[i].v_kart.m[0, 0].getStringValue());
                    MCExpression.doOperation(out eu_hvhw.v_kart.m[1, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                    sResult, e_uvw[i].v_kart.m[1, 0].getStringValue());
                    MCExpression.doOperation(out eu_hvhw.v_kart.m[2, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_MUL,
                    sResult, e_uvw[i].v_kart.m[2, 0].getStringValue());
                    return flag;
                }
            }

            return false;
        }

        /// <summary>
        /// Volume element factor as the symbolic product (h0*h1)*h2, combined through doOperation
        /// rather than plain concatenation.
        /// </summary>
        public string getdV()
        {
            string strtmp, res;
            MCExpression.doOperation(out strtmp, MCExpression.MCExprSymbolicOp.MCOP_MUL, h_uvw[0].fctStr, h_uvw[1].fctStr);

            MCExpression.doOperation(out res, MCExpression.MCExprSymbolicOp.MCOP_MUL, strtmp, h_uvw[2].fctStr);
            return res;
        }

        /// <summary>
        /// Returns the first stored surface entry whose isOfParameters accepts the two names, or
        /// null. dSCh must already have been built by assign_common_dS_values.
        /// </summary>
        public VASurface.VACharacteristics getdSCh(string para_v, string para_w)
        {
            for (int i = 0; i < this.dSCh.Length; i++)
            {
                if (this.dSCh[i].isOfParameters(para_v, para_w))
                {
                    return this.dSCh[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Component i is 1/h_i*Diff(f,u_i). A scale factor gets parentheses when
        /// isToBraceableDivOperand asks for them, so that "1/" divides by the whole factor and not
        /// only by its first term.
        /// </summary>
        public virtual String[] getGrad(String fctStr)
        {
            String sh0, sh1, sh2, sy;
            String[] sx = new String[3];

            sh0 = MCExpression.isToBraceableDivOperand(h_uvw[0].fctStr) ? "(" + h_uvw[0].fctStr + ")" : h_uvw[0].fctStr;
            sh1 = MCExpression.isToBraceableDivOperand(h_uvw[1].fctStr) ? "(" + h_uvw[1].fctStr + ")" : h_uvw[1].fctStr;
            sh2 = MCExpression.isToBraceableDivOperand(h_uvw[2].fctStr) ? "(" + h_uvw[2].fctStr + ")" : h_uvw[2].fctStr;
            sy = fctStr;
            sx[0] = "1/" + sh0 + "*" + "Diff(" + sy + "," + u[0] + ")";
            sx[1] = "1/" + sh1 + "*" + "Diff(" + sy + "," + u[1] + ")";
            sx[2] = "1/" + sh2 + "*" + "Diff(" + sy + "," + u[2] + ")";
            return sx;
        }

        /// <summary>
        /// Builds 1/(h0*h1*h2) * (Diff(h1*h2*v0,u0) + Diff(h2*h0*v1,u1) + Diff(h0*h1*v2,u2)).
        /// Factors and components are bracketed as multiplication operands where needed. v_uvw must
        /// be a 3x1 matrix holding the components in the coordinate basis.
        /// </summary>
        public virtual String getDiv(MCMat v_uvw)
        {
            String sh0, sh1, sh2;
            String res;
            String[] sx = new String[3];

            sh0 = MCExpression.isToBraceableMulOperand(h_uvw[0].fctStr) ? "(" + h_uvw[0].fctStr + ")" : h_uvw[0].fctStr;
            sh1 = MCExpression.isToBraceableMulOperand(h_uvw[1].fctStr) ? "(" + h_uvw[1].fctStr + ")" : h_uvw[1].fctStr;
            sh2 = MCExpression.isToBraceableMulOperand(h_uvw[2].fctStr) ? "(" + h_uvw[2].fctStr + ")" : h_uvw[2].fctStr;
            string svu0 = (v_uvw.m[0, 0].getStringValue());
            if (MCExpression.isToBraceableMulOperand(svu0))
            {
                svu0 = "(" + svu0 + ")";
            }

            string svu1 = (v_uvw.m[1, 0].getStringValue());
            if (MCExpression.isToBraceableMulOperand(svu1))
            {
                svu1 = "(" + svu1 + ")";
            }

            string svu2 = (v_uvw.m[2, 0].getStringValue());
            if (MCExpression.isToBraceableMulOperand(svu2))
            {
                svu2 = "(" + svu2 + ")";
            }

            sx[0] = "Diff(" + sh1 + "*" + sh2 + "*" + svu0 + "," + u[0] + ")";
            sx[1] = "Diff(" + sh2 + "*" + sh0 + "*" + svu1 + "," + u[1] + ")";
            sx[2] = "Diff(" + sh0 + "*" + sh1 + "*" + svu2 + "," + u[2] + ")";
            String t = "1/(" + sh0 + "*" + sh1 + "*" + sh2 + ")";

            String s;
            MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sx[0], sx[1]);
            MCExpression.doOperation(out s, MCExpression.MCExprSymbolicOp.MCOP_PLUS, s, sx[2]);
            // Klammerung ist bereits erfolgt

            MCExpression.doOperation(out res, MCExpression.MCExprSymbolicOp.MCOP_MUL, t, s);
            return res;
        }

        /// <summary>
        /// Component i is 1/(h_j*h_k)*(Diff(h_k*v_k,u_j) - Diff(h_j*v_j,u_k)) with (i,j,k) cyclic.
        /// Example for i=0: 1/(h1*h2)*(Diff(h2*v2,u1)-Diff(h1*v1,u2)). The strings are concatenated
        /// directly, with their own parentheses around the difference.
        /// </summary>
        public virtual String[] getRot(MCMat v_uvw)
        {
            String sh0, sh1, sh2;
            String[] sx = new String[3];

            sh0 = MCExpression.isToBraceableMulOperand(h_uvw[0].fctStr) ? "(" + h_uvw[0].fctStr + ")" : h_uvw[0].fctStr;
            sh1 = MCExpression.isToBraceableMulOperand(h_uvw[1].fctStr) ? "(" + h_uvw[1].fctStr + ")" : h_uvw[1].fctStr;
            sh2 = MCExpression.isToBraceableMulOperand(h_uvw[2].fctStr) ? "(" + h_uvw[2].fctStr + ")" : h_uvw[2].fctStr;
            string svu0 = (v_uvw.m[0, 0].getStringValue());
            if (MCExpression.isToBraceableMulOperand(svu0))
            {
                svu0 = "(" + svu0 + ")";
            }

            string svu1 = (v_uvw.m[1, 0].getStringValue());
            if (MCExpression.isToBraceableMulOperand(svu1))
            {
                svu1 = "(" + svu1 + ")";
            }

            string svu2 = (v_uvw.m[2, 0].getStringValue());
            if (MCExpression.isToBraceableMulOperand(svu2))
            {
                svu2 = "(" + svu2 + ")";
            }

            sx[0] = "1/(" + sh1 + "*" + sh2 + ")" + "*(" + "Diff(" + sh2 + "*" + svu2 + "," + u[1] + ")" +
                    "-" + "Diff(" + sh1 + "*" + svu1 + "," + u[2] + "))";
            sx[1] = "1/(" + sh2 + "*" + sh0 + ")" + "*(" + "Diff(" + sh0 + "*" + svu0 + "," + u[2] + ")" +
                    "-" + "Diff(" + sh2 + "*" + svu2 + "," + u[0] + "))";
            sx[2] = "1/(" + sh0 + "*" + sh1 + ")" + "*(" + "Diff(" + sh1 + "*" + svu1 + "," + u[0] + ")" +
                    "-" + "Diff(" + sh0 + "*" + svu0 + "," + u[1] + "))";
            return sx;
        }

        /// <summary>
        /// Builds 1/(h0*h1*h2) times the sum over i of Diff(h_j*h_k/h_i*Diff(f,u_i),u_i), with
        /// (j,k) the other two indices in cyclic order. The function string is bracketed when
        /// isToBraceableMulOperand asks for it.
        /// </summary>
        public virtual String getLaplace(String fctStr)
        {
            String sh0, sh1, sh2;
            String res;
            String[] sx = new String[3];

            sh0 = MCExpression.isToBraceableDivOperand(h_uvw[0].fctStr) ? "(" + h_uvw[0].fctStr + ")" : h_uvw[0].fctStr;
            sh1 = MCExpression.isToBraceableDivOperand(h_uvw[1].fctStr) ? "(" + h_uvw[1].fctStr + ")" : h_uvw[1].fctStr;
            sh2 = MCExpression.isToBraceableDivOperand(h_uvw[2].fctStr) ? "(" + h_uvw[2].fctStr + ")" : h_uvw[2].fctStr;

            MCOptions.getMainOptionElement();
            sx[0] = "Diff(" + sh1 + "*" + sh2 + "/" + sh0 + "*" + "Diff(" +
                    (MCExpression.isToBraceableMulOperand(fctStr) ? "(" + fctStr + ")" : fctStr) +
                    "," + u[0] + ")," + u[0] + ")";
            sx[1] = "Diff(" + sh2 + "*" + sh0 + "/" + sh1 + "*" + "Diff(" +
                    (MCExpression.isToBraceableMulOperand(fctStr) ? "(" + fctStr + ")" : fctStr) +
                    "," + u[1] + ")," + u[1] + ")";
            sx[2] = "Diff(" + sh0 + "*" + sh1 + "/" + sh2 + "*" + "Diff(" +
                    (MCExpression.isToBraceableMulOperand(fctStr) ? "(" + fctStr + ")" : fctStr) +
                    "," + u[2] + ")," + u[2] + ")";
            String s = "1/(" + sh0 + "*" + sh1 + "*" + sh2 + ")";
            String s1;
            MCExpression.doOperation(out s1, MCExpression.MCExprSymbolicOp.MCOP_PLUS, sx[0], sx[1]);
            MCExpression.doOperation(out s1, MCExpression.MCExprSymbolicOp.MCOP_PLUS, s1, sx[2]);
            // Klammerung ist bereits erfolgt

            MCExpression.doOperation(out res, MCExpression.MCExprSymbolicOp.MCOP_MUL, s, s1);
            return res;
        }

        /// <summary>
        /// Vector Laplacian through the identity grad(div v) - rot(rot v). The inner curl strings
        /// are wrapped as scalars named "iR" in a 3x1 matrix, because getRot reads its input from
        /// such a matrix.
        /// </summary>
        public virtual String[] getLaplace(MCMat v_uvw)
        {
            String[] sx = new String[3];

            String[] crl_v_uvw = getRot(v_uvw);
            String div_v_uvw = getDiv(v_uvw);

            MCMat innerRotMat = new MCMat("innerRotMat", 3, 1, true);
            for (int i = 0; i < 3; i++)
            {
                innerRotMat.m[i, 0] = new MCScalar("iR", crl_v_uvw[i]);
            }

            String[] InnerCurl = getRot(innerRotMat);
            String[] gradDiv = getGrad(div_v_uvw);
            for (int i = 0; i < 3; i++)
            {
                MCExpression.doOperation(out sx[i], MCExpression.MCExprSymbolicOp.MCOP_MINUS, gradDiv[i], InnerCurl[i]);
            }
            return sx;
        }

        /// <summary>
        /// Writes only the base element record and the id, so readLinkFromFile can resolve a
        /// reference to an already registered system without the geometry being stored again.
        /// </summary>
        public void writeLinkToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            // id (remote)
            binWriter.Write((int)VACoordSysFid.FID_COORDSYS_ID);
            binWriter.Write((int)this.id);

            binWriter.Write((int)VACoordSysFid.FID_END);
        }

        /// <summary>
        /// Accepts only FID_DIM (which must equal 3) and FID_COORDSYS_ID; any other token makes the
        /// read fail with null. The result is the matching entry of MCVarious.vaCoordSys_List found
        /// by Equals, which for a negative id also compares the name read by the base class, or
        /// null when nothing matches. The returned object is never this instance unless it is
        /// itself in the list.
        /// </summary>
        public VACoordSys readLinkFromFile(BinaryReader binReader)
        {
            if (!base.readFromFile(binReader))
            {
                return null;
            }

            VACoordSysFid token = (VACoordSysFid)binReader.ReadInt32();
            while (token != VACoordSysFid.FID_END)
            {
                switch (token)
                {
                    case VACoordSysFid.FID_END:
                        break;

                    case VACoordSysFid.FID_DIM:
                        if (binReader.ReadInt32() != Const_NrOfDim)
                        {
                            return null;
                        }
                        break;

                    case VACoordSysFid.FID_COORDSYS_ID:
                        id = (VACoordSys_Id)binReader.ReadInt32();
                        break;

                    default:
                        return null;
                }
                token = (VACoordSysFid)binReader.ReadInt32();
            }
            return MCVarious.vaCoordSys_List.Find(delegate (VACoordSys x)
            {
                return (x.Equals(this));
            });
        }

        /// <summary>
        /// Producer types are left unchanged and report 0. Otherwise the symbol is replaced
        /// throughout the label, the scalars and their names, u, the functions, the vectors, the
        /// matrix and the element data, and the return value is the sum of all reported changes.
        /// The names of h_uvw and e_uvw are then rebuilt from the possibly renamed u, so h_uvw and
        /// e_uvw must not have more entries than u.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            if (isProducerType())
            {
                return 0;
            }
            int changedFlag = 0;
           changedFlag += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
            if (this.label?.Length > 0)
            {
                changedFlag += MCExpression.exchangeSymbols(ref this.label, oldSymbol, newSymbol);
            }
            if (this.basicCoordScalars != null)
            {
                for (int i = 0; i < this.basicCoordScalars.Length; i++)
                {
                    changedFlag += this.basicCoordScalars[i].exchangeSymbolFromTo(oldSymbol, newSymbol);
                    changedFlag += MCExpression.exchangeSymbols(ref this.basicCoordScalars[i].name, oldSymbol, newSymbol);
                }
            }
            // Counts coordinate names that changed; each one adds 1 for its h name and 4 for the
            // renamed e vector and its three components on top of the name change itself.
            int iUChange = 0; // u[i] have to be recalculated too
            if (this.u != null)
            {
                for (int i = 0; i < this.u.Length; i++)
                {
                    int AddUChange;
                    if (this.u[i]?.Length > 0)
                    {
                        AddUChange = MCExpression.exchangeSymbols(ref this.u[i], oldSymbol, newSymbol);
                    }
                    else
                    {
                        AddUChange = 0;
                    }
                    if (AddUChange > 0)
                    {
                        changedFlag += AddUChange;
                        iUChange++;
                    }
                }
            }
            if (this.h_uvw != null)
            {
                for (int i = 0; i < this.h_uvw.Length; i++)
                {
                    changedFlag += this.h_uvw[i].exchangeSymbolFromTo(oldSymbol, newSymbol);
                    // Example: u = {r, phi, z} with phi renamed to psi gives h_uvw[1] the name
                    // "hpsi".
                    this.h_uvw[i].name = "h" + this.u[i];
                }
                changedFlag += iUChange; // drei h_uvw[]
            }
            if (this.xyz_von_uvw != null)
            {
                for (int i = 0; i < this.xyz_von_uvw.Length; i++)
                {
                    changedFlag += this.xyz_von_uvw[i].exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
            }
            if (this.r != null)
            {
                changedFlag += this.r.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if (this.e_uvw != null)
            {
                for (int i = 0; i < this.e_uvw.Length; i++)
                {
                    changedFlag += this.e_uvw[i].exchangeSymbolFromTo(oldSymbol, newSymbol);
                    // Continuing the example, e_uvw[1] becomes "epsi" with components "e_psi_r",
                    // "e_psi_psi" and "e_psi_z".
                    this.e_uvw[i].name = "e"+this.u[i];
                    this.e_uvw[i].v_uvw.m[0,0].name = "e_" + this.u[i] + "_" + this.u[0];
                    this.e_uvw[i].v_uvw.m[1,0].name = "e_" + this.u[i] + "_" + this.u[1];
                    this.e_uvw[i].v_uvw.m[2,0].name = "e_" + this.u[i] + "_" + this.u[2];
                }
                changedFlag += 4 * iUChange; // drei e, jeweils 3 komponenten
            }
            if (this.T_VuvwToKart != null)
            {
                changedFlag += this.T_VuvwToKart.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if (this.dVCh != null)
            {
                changedFlag += this.dVCh.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if (this.dSCh != null)
            {
                for (int i = 0; i < this.dSCh.Length; i++)
                {
                    changedFlag += this.dSCh[i].exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
            }
            return changedFlag;
        }

        /// <summary>
        /// Writes the base record, then the id and the label, then each array section with its
        /// token and element count only when that array is non-null, and finally FID_END. r,
        /// T_VuvwToKart, dVCh and dSCh are not stored; readFromFile rebuilds them.
        /// </summary>
        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            // id
            binWriter.Write((int)VACoordSysFid.FID_COORDSYS_ID);
            binWriter.Write((int)this.id);

            // label
            binWriter.Write((int)VACoordSysFid.FID_LABEL);
            binWriter.Write(this.label);
            // basicCoordScalars; letztendlich uninteressant, denn die sind auch in der Symboltabelle
            // also ohnehin gespeichert
            if (this.basicCoordScalars != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_BASIC_SCALARS);
                binWriter.Write(this.basicCoordScalars.Length);
                for (int i = 0; i < this.basicCoordScalars.Length; i++)
                {
                    this.basicCoordScalars[i].writeToFile(binWriter);
                }
            }

            // u[3]
            if (this.u != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_UVW);
                binWriter.Write(this.u.Length);
                for (int i = 0; i < this.u.Length; i++)
                {
                    binWriter.Write(this.u[i]);
                }
            }

            // xyz_von_uvw[3]; soll ja gerade identifizieren!
            if (this.xyz_von_uvw != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_XYZ_VON_UVW);
                binWriter.Write(this.xyz_von_uvw.Length);
                for (int i = 0; i < this.xyz_von_uvw.Length; i++)
                {
                    this.xyz_von_uvw[i].writeToFile(binWriter);
                }
            }

            // h_uvw
            if (h_uvw != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_H_UVW);
                binWriter.Write(h_uvw.Length);
                for (int i = 0; i < h_uvw.Length; i++)
                {
                    h_uvw[i].writeToFile(binWriter);
                }
            }

            // e_uvw

            if (e_uvw != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_E_FIELDVECTORS);
                binWriter.Write(e_uvw.Length);
                for (int i = 0; i < e_uvw.Length; i++)
                {
                    e_uvw[i].writeToFile(binWriter);
                }
            }

            binWriter.Write((int)VACoordSysFid.FID_END);
            return;
        }

        /// <summary>
        /// Reads token records until FID_END. An unknown token or a failed element read returns
        /// null and leaves this object partly filled. The derived members are then rebuilt: r needs
        /// u and xyz_von_uvw, T needs e_uvw, dV needs h_uvw, e_uvw and basicCoordScalars, and dS
        /// needs u, h_uvw and e_uvw, so a stream lacking these sections fails here. The return
        /// value comes from the shared list and need not be this instance.
        /// </summary>
        public VACoordSys readFromFile(BinaryReader binReader, bool replaceAtLoad)
        {
            if (!base.readFromFile(binReader))
            {
                return null;
            }
            // Reused as the element count of every section and as the FID_DIM value; a negative
            // count makes the array allocation throw OverflowException.
            int iSzOfList = 0;

            VACoordSysFid token = (VACoordSysFid)binReader.ReadInt32();
            while (token != VACoordSysFid.FID_END)
            {
                switch (token)
                {
                    case VACoordSysFid.FID_END:
                        break;

                    case VACoordSysFid.FID_DIM:
                        iSzOfList = binReader.ReadInt32();
                        if (iSzOfList != Const_NrOfDim)
                        {
                            return null;
                        }
                        break;

                    case VACoordSysFid.FID_COORDSYS_ID:
                        id = (VACoordSys_Id)binReader.ReadInt32();
                        break;

                    case VACoordSysFid.FID_LABEL:
                        this.label = binReader.ReadString();
                        break;

                    case VACoordSysFid.FID_BASIC_SCALARS:
                        iSzOfList = binReader.ReadInt32();
                        this.basicCoordScalars = new MCScalar[iSzOfList];
                        for (int i = 0; i < iSzOfList; i++)
                        {
                            this.basicCoordScalars[i] = new MCScalar();
                            if (!this.basicCoordScalars[i].readFromFile(binReader))
                            {
                                return null;
                            }
                        }
                        break;

                    case VACoordSysFid.FID_UVW:
                        iSzOfList = binReader.ReadInt32();
                        this.u = new string[iSzOfList];
                        for (int i = 0; i < iSzOfList; i++)
                        {
                            this.u[i] = binReader.ReadString();
                        }
                        break;

                    case VACoordSysFid.FID_XYZ_VON_UVW:
                        iSzOfList = binReader.ReadInt32();
                        this.xyz_von_uvw = new MCFct[iSzOfList];
                        for (int i = 0; i < iSzOfList; i++)
                        {
                            this.xyz_von_uvw[i] = new MCFct();
                            if (!this.xyz_von_uvw[i].readFromFile(binReader))
                            {
                                return null;
                            }
                        }
                        break;

                    case VACoordSysFid.FID_H_UVW:
                        iSzOfList = binReader.ReadInt32();
                        this.h_uvw = new MCFct[iSzOfList];
                        for (int i = 0; i < iSzOfList; i++)
                        {
                            this.h_uvw[i] = new MCFct();
                            if (!this.h_uvw[i].readFromFile(binReader))
                            {
                                return null;
                            }
                        }
                        break;

                    case VACoordSysFid.FID_E_FIELDVECTORS:
                        iSzOfList = binReader.ReadInt32();
                        this.e_uvw = new VAFieldVector[iSzOfList];
                        for (int i = 0; i < iSzOfList; i++)
                        {
                            this.e_uvw[i] = new VAFieldVector();
                            if (!this.e_uvw[i].readFromFile(binReader))
                            {
                                return null;
                            }
                        }
                        break;
                    default:
                        return null;
                }
                token = (VACoordSysFid)binReader.ReadInt32();
            }

            /* only the following members are a must */
            assign_common_r_PosVector();
            assign_TransformationMatrix();
            assign_common_dV_values();
            assign_common_dS_values();

            return GetVACoordSysFromSystem(this, replaceAtLoad);
        }

        /// <summary>
        /// Looks up a list entry equal to the template. If there is none, a new
        /// VACoordSys_UserDefined built from the template is added and returned. If one exists and
        /// replaceAtLoad is set, a user-defined entry is swapped for a new one built from the
        /// template. Producer entries, and any entry when replaceAtLoad is false, are returned
        /// unchanged.
        /// </summary>
        public static VACoordSys GetVACoordSysFromSystem(VACoordSys vaCoordSysDataTemplate, bool replaceAtLoad)
        {
            VACoordSys vaCoordSys = null;

            vaCoordSys = MCVarious.vaCoordSys_List.Find(delegate (VACoordSys x)
            {
                if (x.Equals(vaCoordSysDataTemplate))
                {
                    return true;
                }
                return false;
            });

            if (vaCoordSys == null)
            {
                vaCoordSys = new VACoordSys_UserDefined(vaCoordSysDataTemplate);
                MCVarious.vaCoordSys_List.Add(vaCoordSys);
            }
            else
            {
                if (replaceAtLoad == true)
                {
                    if (vaCoordSys.getVACoordSysType() == VACoordSys_Type.USER_DEFINED)
                    {
                        MCVarious.vaCoordSys_List.Remove(vaCoordSys);
                        vaCoordSys = new VACoordSys_UserDefined(vaCoordSysDataTemplate);
                        MCVarious.vaCoordSys_List.Add(vaCoordSys);
                    }
                }
            }

            return vaCoordSys;
        }

        /// <summary>
        /// Tells VAElement code that this element is a coordinate system.
        /// </summary>
        public override VAElement.VAElement_Type getVAElementType()
        {
            return VAElement_Type.COORD_SYS;
        }
    }
}
