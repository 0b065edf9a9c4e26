/*
 * Evaluates a cubic Hermite curve at t from endpoint values Gh[0], Gh[1] and tangents Gh[2],
 * Gh[3], expanding the Hermite basis polynomials directly.
 */
namespace SelvaVel
{
    public static class MCSplineHermite
    {
        private static double[,] Mh = { { 2, -2, 1, 1 }, { -3, 3, -2, -1 }, { 0, 0, 1, 0 }, { 1, 0, 0, 0 } };

        public static double compute(double[] Gh, double t)
        {
            double t2 = t * t;
            double t3 = t2 * t;

            return (2.0 * t3 - 3.0 * t2 + 1.0) * Gh[0] + (-2.0 * t3 + 3.0 * t2) * (Gh[1]) + (t3 - 2.0 * t2 + t) * Gh[2] + (t3 - t2) * Gh[3];
        }
    }
}
