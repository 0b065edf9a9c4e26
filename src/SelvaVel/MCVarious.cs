/*
 * Holds shared helpers: a process-wide random generator and core count, the lazily built list of
 * coordinate systems, and a family of deltaPrecision overloads that measure or test how far two
 * values differ. The measure is the relative difference 2·|x1−x2|/(|x1|+|x2|), which for finite
 * reals lies between 0 and 2; any NaN or infinite outcome of that formula is replaced by
 * Const_MaxDeltaPrecision. The double-returning overloads give that measure, and the bool
 * overloads report whether two values differ beyond a tolerance. The matrix and MCSymTab overloads
 * apply the bool test and return null when the two values cannot be compared.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// SelvaVel
/// </summary>
namespace SelvaVel {
    /*
     * Class Header:
     * MCVarious
     * Klasse mit diversen Funktionen und Konstanten
     * 
     */

    public static class MCVarious {
        public const double Const_MaxDeltaPrecision = 2.00F;

        public const int Const_MaxErrorsInUpdateValuesList = 12;

        public const double Const_zero_Tolerance_For_ValueUpdate = 0.00d;

        /// <summary>
        /// Seeded from the current tick count cast to int; every caller shares this one instance.
        /// </summary>
        public static Random rdm = new Random((int)DateTime.Now.Ticks);

        /// <summary>
        /// Never less than 1.
        /// </summary>
        public static int nrOfProcessorCores = Math.Max(1, Environment.ProcessorCount);

        private static List<VACoordSys> vaCoordSys_BuiltIn = null;
        private static readonly object vaCoordSys_Lock = new object();

        /// <summary>
        /// The registered coordinate systems: one built-in system for every VACoordSys_Id above
        /// zero, followed by the user-defined systems added while loading. It is built on first
        /// use, because every system already runs symbolic calculations in its constructor.
        /// </summary>
        public static List<VACoordSys> vaCoordSys_List {
            get {
                // The lock covers only the null check and the first build, so concurrent first
                // calls create the list once; later reads and changes of the returned list happen
                // outside the lock.
                lock (vaCoordSys_Lock) {
                    if (vaCoordSys_BuiltIn == null) {
                        vaCoordSys_BuiltIn = new List<VACoordSys> {
                            new VACoordSys_Kartesian("Kartesisch", new string[] { "x", "y", "z" }, VACoordSys.VACoordSys_Id.KARTESIAN),
                            new VACoordSys_Cylindrical("ZylindrischGriechisch", new string[] { "ρ", "φ", "z" }, VACoordSys.VACoordSys_Id.CYLINDER_GREEK),
                            new VACoordSys_Cylindrical("Zylindrisch", new string[] { "rho", "phi", "z" }, VACoordSys.VACoordSys_Id.CYLINDER_WRITTEN),
                            new VACoordSys_Spherical("SphaerischGriechisch", new string[] { "r", "θ", "φ" }, VACoordSys.VACoordSys_Id.SPHERICAL_GREEK),
                            new VACoordSys_Spherical("Sphaerisch", new string[] { "r", "theta", "phi" }, VACoordSys.VACoordSys_Id.SPHERICAL_WRITTEN),
                            new VACoordSys_Elliptic("Elliptisch", new string[] { "u", "v", "z" }, VACoordSys.VACoordSys_Id.ELLIPTIC),
                            new VACoordSys_Torus("Torus", new string[] { "r", "theta", "phi" }, VACoordSys.VACoordSys_Id.TORUS),
                            new VACoordSys_RotParabolisch("RotParabolisch", new string[] { "u", "v", "phi" }, VACoordSys.VACoordSys_Id.ROT_PARABOLISCH),
                            new VACoordSys_Parabolisch("Parabolisch", new string[] { "u", "v", "z" }, VACoordSys.VACoordSys_Id.PARABOLISCH)
                        };
                    }
                    return vaCoordSys_BuiltIn;
                }
            }
        }

        /// <summary>
        /// The registered Cartesian system, used for the Cartesian copies of vectors.
        /// </summary>
        public static VACoordSys vaCoordSys_Kartesian {
            get {
                // Returns the first registered system with the Kartesian id, or null if none is in
                // the list.
                return vaCoordSys_List.Find(x => x.id == VACoordSys.VACoordSys_Id.KARTESIAN);
            }
        }

        //
        // Functions
        //
        public static double deltaPrecision(double x1, double x2) {
            double d = double.NaN;

            // Two infinities: opposite signs give the maximum 2, equal signs count as equal.
            if (double.IsInfinity(x1) && double.IsInfinity(x2)) {
                if ((double.IsNegativeInfinity(x1) && double.IsPositiveInfinity(x2)) ||
                   (double.IsPositiveInfinity(x1) && double.IsNegativeInfinity(x2))) {
                    return MCVarious.Const_MaxDeltaPrecision;
                } else {
                    return 0.00d;
                }
            }

            // Relative difference; e.g. 1 and 3 give 2*2/4 = 1. Two zeros count as equal.
            if (x1 == 0.00d && x2 == 0.00d) {
                return 0.00d;
            }
            // A finite value against an infinity, or any NaN, makes d NaN, which is mapped to 2
            // below. x1 = 0 and x2 = 5 give 2·5/5 = 2, the largest finite result.
            d = (2.00d * Math.Abs(x1 - x2)) / (Math.Abs(x1) + Math.Abs(x2));

            if (double.IsNaN(d) || double.IsInfinity(d)) {
                d = MCVarious.Const_MaxDeltaPrecision;
            } // if

            return d;
        } // deltaPrecision()

        public static double deltaPrecision(MCScalar x1, MCScalar x2) {
            double d = double.NaN;

            if (x1.isReal() && x2.isReal()) {
                return MCVarious.deltaPrecision(x1.d_value, x2.d_value);
            } else if (x1.isInfinity() && x2.isInfinity()) {
                return 0.00d;
            } else if (MCScalar.abs(x1) == 0.00d && MCScalar.abs(x2) == 0.00d) {
                return 0.00d;
            }

            // Otherwise the same formula runs on scalars through MCScalar subtraction and
            // MCScalar.abs.
            d = (2.00d * MCScalar.abs(x1 - x2)) / (MCScalar.abs(x1) + MCScalar.abs(x2));

            if (double.IsNaN(d) || double.IsInfinity(d)) {
                d = MCVarious.Const_MaxDeltaPrecision;
            } // if

            return d;
        } // deltaPrecision()

        public static bool deltaPrecision(double x1, double x2, double minPrecision) {
            double d = double.NaN;

            // Opposite infinities count as different (true), equal infinities as not different
            // (false).
            if (double.IsInfinity(x1) && double.IsInfinity(x2)) {
                if ((double.IsNegativeInfinity(x1) && double.IsPositiveInfinity(x2)) ||
                   (double.IsPositiveInfinity(x1) && double.IsNegativeInfinity(x2))) {
                    return true;
                } else {
                    return false;
                }
            }

            // There is no zero guard here: two zeros give NaN, which is mapped to 2, but the size
            // test below then returns false.
            d = (2.00d * Math.Abs(x1 - x2)) / (Math.Abs(x1) + Math.Abs(x2));

            if (double.IsNaN(d) || double.IsInfinity(d)) {
                d = MCVarious.Const_MaxDeltaPrecision;
            } // if

            // True only if the relative difference exceeds minPrecision and at least one value is
            // larger in size than minPrecision. With 0.01, the values 1 and 1.02 give d ≈ 0.0198
            // and true, while 0.001 and 0.005 give d ≈ 1.33 but both are smaller than 0.01, so the
            // result is false.
            return d > minPrecision &&
                    (Math.Abs(x1) > minPrecision || Math.Abs(x2) > minPrecision);
        } // deltaPrecision()

        public static bool deltaPrecision(MCScalar x1, MCScalar x2, double minPrecision) {
            double d = double.NaN;

            if (x1.isReal() && x2.isReal()) {
                return MCVarious.deltaPrecision(x1.d_value, x2.d_value, minPrecision);
            } else if (x1.isInfinity() && x2.isInfinity()) {
                // Any two scalars that both report isInfinity count as not different.
                return false;
            }

            d = (2.00d * MCScalar.abs(x1 - x2)) / (MCScalar.abs(x1) + MCScalar.abs(x2));

            if (double.IsNaN(d) || double.IsInfinity(d)) {
                d = MCVarious.Const_MaxDeltaPrecision;
            } // if

            return d > minPrecision &&
                    (MCScalar.abs(x1) > minPrecision || MCScalar.abs(x2) > minPrecision);
        } // deltaPrecision()

        public static bool? deltaPrecision(MCMat A1, MCMat A2, double minPrecision) {
            // Matrices of different shape cannot be compared and give null.
            if (A1.rows != A2.rows || A1.columns != A2.columns) {
                return null;
            } // if

            for (int i = 0; i < A1.rows; i++) {
                for (int j = 0; j < A1.columns; j++) {
                    // Stops at the first element pair that differs; a matrix with no elements
                    // gives false.
                    if (MCVarious.deltaPrecision(A1.m[i, j], A2.m[i, j], minPrecision)) {
                        return true;
                    }
                } // for j
            } // for i

            return false;
        } // deltaPrecision(MCMat, MCMat, double)

        public static bool? deltaPrecision(MCSymTab mcSymTab_org, MCSymTab mcSymTab_evaledResult, double minPrecision) {
            // Null when either side is missing; it is also null when the two are not both scalars
            // or both matrices, or when two matrices differ in shape.
            if (mcSymTab_org == null || mcSymTab_evaledResult == null) {
                return null;
            }
            if (mcSymTab_org.isScalar() && mcSymTab_evaledResult.isScalar()) {
                return MCVarious.deltaPrecision(mcSymTab_org.mcScalar, mcSymTab_evaledResult.mcScalar, minPrecision);
            }
            else if (mcSymTab_org.isMatrix() && mcSymTab_evaledResult.isMatrix()) {
                return MCVarious.deltaPrecision(mcSymTab_org.mcMat, mcSymTab_evaledResult.mcMat, minPrecision);
            }
            return null;
        } // deltaPrecision(MCSymTab, MCSymTab, double)
    } // class MCVarious
} // nsp
