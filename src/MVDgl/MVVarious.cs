/*
 * Builds a static list of eleven MVDglMethod descriptors, one for each MVMethodType used here.
 * Each descriptor has a named color, a numeric third argument, a dash style, a label containing
 * "$y", and a last argument running from 1 to 11. mvDglMethodList exposes them in that same order.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace MVDgl
{
    public static class MVVarious
    {
        /// <summary>
        /// Only the direction field passes 3 as the third argument; every other entry passes 1.
        /// </summary>
        static MVDglMethod dgl_directionFieldMethod = new MVDglMethod(MVDglMethod.MVMethodType.DIRECTION_FIELD, "DarkGray", 3, DashStyle.Solid, "$y Richtungsfeld", 1);
        static MVDglMethod dgl_eulerMethod = new MVDglMethod(MVDglMethod.MVMethodType.EULER, "LightBlue", 1, DashStyle.Solid, "$y Euler", 2);
        static MVDglMethod dgl_eulerImprovedMethod = new MVDglMethod(MVDglMethod.MVMethodType.EULER_IMPROVED, "LightGreen", 1, DashStyle.Solid, "$y verb. Euler", 3);
        static MVDglMethod dgl_heunMethod = new MVDglMethod(MVDglMethod.MVMethodType.HEUN, "Green", 1, DashStyle.Solid, "$y Heun", 4);
        static MVDglMethod dgl_rungeKuttaMethod = new MVDglMethod(MVDglMethod.MVMethodType.RUNGE_KUTTA, "OrangeRed", 1, DashStyle.Solid, "$y Runge-Kutta", 5);
        /// <summary>
        /// LightGreen, Green and OrangeRed each appear once solid and once dashed, so for those
        /// pairs the dash style is the only visual difference.
        /// </summary>
        static MVDglMethod dgl_midPointMethod = new MVDglMethod(MVDglMethod.MVMethodType.MIDPOINT, "LightGreen", 1, DashStyle.Dash, "$y Mittelpunkt", 6);
        static MVDglMethod dgl_milneSimpsonMethod = new MVDglMethod(MVDglMethod.MVMethodType.MILNE_SIMPSON, "Green", 1, DashStyle.Dash, "$y Milne-Simpson", 7);
        static MVDglMethod dgl_adamsBashforthMethod = new MVDglMethod(MVDglMethod.MVMethodType.ADAMS_BASHFORTH, "OrangeRed", 1, DashStyle.Dash, "$y Adams-Bashforth", 8);
        static MVDglMethod dgl_symbolicAddMethod = new MVDglMethod(MVDglMethod.MVMethodType.SYMBOLIC, "Blue", 1, DashStyle.Solid, "$y symbolisch exakt", 9);
        static MVDglMethod dgl_numericAddMethod = new MVDglMethod(MVDglMethod.MVMethodType.NUMERIC_ADDFCT, "LightBlue", 1, DashStyle.Solid, "$y numerisch", 10);
        static MVDglMethod dgl_symbolicAddFullSolution = new MVDglMethod(MVDglMethod.MVMethodType.SYMBOLIC_FULL_SOLUTION, "Blue", 1, DashStyle.Solid, "$y vollst. Lsg.", 11);

        /// <summary>
        /// Static field initializers run in textual order, so the fields above are already set when
        /// this list is built; declared above them, the list would hold nulls.
        /// </summary>
        public static List<MVDglMethod> mvDglMethodList = new List<MVDglMethod>
        {
            dgl_directionFieldMethod, dgl_eulerMethod, dgl_eulerImprovedMethod, dgl_heunMethod, dgl_rungeKuttaMethod,
            dgl_midPointMethod, dgl_milneSimpsonMethod, dgl_adamsBashforthMethod,
            dgl_symbolicAddMethod, dgl_numericAddMethod, dgl_symbolicAddFullSolution
        };
    }
}
