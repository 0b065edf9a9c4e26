using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    /// <summary>
    /// Jobs 19 and 20: "Lösungsfkt. berechnen" in the plot overview (MCDglNGew / MCDglSysGew →
    /// MCAddDglFct → MVAddDglFct in the ODE's list → drawn as MVDglGew(host, addFct)), and the
    /// user's own symbolic and numeric additional functions of an ODE.
    /// </summary>
    public class OdeSymbolicTests
    {
        readonly MVModel model;

        // As MVFormMain does when it takes a model: its options become the process-wide ones.
        public OdeSymbolicTests()
        {
            model = TestModel.NewModel();
        }

        #region the program's path, without its message boxes

        /// <summary>
        /// MVFormPlotOverview.actionWorkerSolvingDgl: the solver gets the host and the (local copy
        /// of the) model's scalars.
        /// </summary>
        MCDglGew.MCSolutionError Compute(MVDglGew host, out List<MCAddDglFct> mcAFL, out string rcStr)
        {
            List<MCScalar> localScalarList = model.mcScalarList.Select(s => s.getCopy()).ToList();
            if (host.isDgl1Gew() || host.isDgl2Gew() || host.isDglNGew())
                return new MCDglNGew(host, localScalarList).computeSolutions(out mcAFL, out rcStr);
            return new MCDglSysGew((MVDglSysGew)host, localScalarList).computeSolutions(out mcAFL, out rcStr);
        }

        /// <summary>
        /// MVFormPlotOverview.showActionWorkerResultOfSolvedDgl: each result becomes an MVAddDglFct,
        /// a full solution is made visible with the pen of the "full solution" method, and each is
        /// taken over into the host's list by the form's own takeoverOfAddFctInList.
        /// </summary>
        void TakeOver(MVDglGew host, List<MCAddDglFct> mcAFL)
        {
            List<MVAddDglFct> taken = new List<MVAddDglFct>();
            foreach (MCAddDglFct mcAF in mcAFL)
            {
                MVAddDglFct mvAddFct_td = new MVAddDglFct(mcAF);
                if (mvAddFct_td.isFullSolution())
                {
                    mvAddFct_td.visible = true;
                    MVDglMethod dglMeth = MVVarious.mvDglMethodList.Find(x => x.isSymbolicFullSolution());
                    mvAddFct_td.mvPen = dglMeth.mvPen.getCopy();
                    mvAddFct_td.mvLegend = dglMeth.mvLegend.getCopy();
                }
                taken.Add(mvAddFct_td);
            }
            FormTakeOver(host.mvAddFctList, true, taken.ToArray());
        }

        /// <summary>
        /// MVFormPlotOverview.takeoverOfAddFctInList, called for each function in turn on the overview
        /// that "Plot-Übersicht..." opens in a main window; each must be taken.
        /// </summary>
        static void FormTakeOver(List<MVAddDglFct> list, bool computed, params MVAddDglFct[] fs)
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                Form overview = Answer(() => Field<ToolStripItem>(main, "defPlotOverviewMenuItem").PerformClick(), ov =>
                {
                    foreach (MVAddDglFct f in fs) Assert.True((bool)Call(ov, "takeoverOfAddFctInList", list, f, computed));
                });
                Assert.IsType<MVFormPlotOverview>(overview);
            }
        }

        /// <summary>
        /// MVFormMain.createLocalPlotList + calcDataForPlots: a visible symbolic or full-solution
        /// additional function is drawn as its own MVDglGew, computed with the model's scalars.
        /// </summary>
        double[,] Draw(MVDglGew host, MVAddDglFct f)
        {
            Assert.True(f.visible && (f.isSymbolicUserFct() || f.isFullSolution()));
            MVDglGew plot = new MVDglGew(host, f);
            MVSinglePlot.MVSinglePlotError rc = plot.prepareSinglePlot(new MVSinglePlot.MVCalcParams(model, model.mvGraphics), out string rcStr);
            Assert.True(rc == MVSinglePlot.MVSinglePlotError.NO_ERROR, rc + " " + rcStr);
            Assert.True(plot.hasDrawableData);
            return plot.dataPt;
        }

        #endregion

        #region checking

        /// <summary>The function as the evaluator sees it: its own scalars before the model's.</summary>
        Func<double, double> Fn(MVAddDglFct f, string var)
        {
            List<MCScalar> l = model.mcScalarList.Select(s => s.getCopy()).ToList();
            foreach (MCScalar s in f.mcScalarList) { l.RemoveAll(x => x.name == s.name); l.Insert(0, s.getCopy()); }
            MCScalar x = new MCScalar(var, 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            l.Insert(0, x);
            MCExpressionEval ev = new MCExpressionEval(l, null, null);
            return v =>
            {
                x.d_value = v;
                MCSymTab st = ev.eval(f.mcFct.fctStr);
                Assert.True(st.isRealScalar(), f.name + " = " + f.mcFct.fctStr);
                return st.mcScalar.d_value;
            };
        }

        /// <summary>y, y', ..., y^(n) at x by central differences.</summary>
        static double[] Derivs(Func<double, double> f, double x, int n, double h = 1e-4)
        {
            double[] d = new double[n + 1];
            double h3 = 1e-2;
            d[0] = f(x);
            if (n >= 1) d[1] = (f(x + h) - f(x - h)) / (2 * h);
            if (n >= 2) d[2] = (f(x + h) - 2 * d[0] + f(x - h)) / (h * h);
            if (n >= 3) d[3] = (f(x + 2 * h3) - 2 * f(x + h3) + 2 * f(x - h3) - f(x - 2 * h3)) / (2 * h3 * h3 * h3);
            return d;
        }

        static void Near(double expected, double actual, double tol, string what)
        {
            Assert.True(Math.Abs(expected - actual) <= tol * Math.Max(1.0, Math.Abs(expected)), what + ": expected " + expected + ", got " + actual);
        }

        /// <summary>Every drawn point of yF lies on the closed form.</summary>
        static void DrawnOnClosedForm(double[,] dataPt, Func<double, double> closed, string what, double tol = 1e-8)
        {
            for (int i = 0; i < dataPt.GetLength(0); i++)
                Near(closed(dataPt[i, 0]), dataPt[i, 1], tol, what + " at x=" + dataPt[i, 0]);
        }

        /// <summary>The ODE's residual, relative to the size of the solution there.</summary>
        static void Residual(double r, double y, double tol, string what)
        {
            Assert.True(Math.Abs(r) <= tol * Math.Max(1.0, Math.Abs(y)), what + ": residual " + r + " at y=" + y);
        }

        // Bessel functions of order 0 by their series (x small).
        static double J0(double x)
        {
            double s = 0, t = 1; for (int k = 0; k < 40; k++) { if (k > 0) t *= -(x * x / 4) / (k * k); s += t; }
            return s;
        }
        static double Y0(double x)
        {
            double s = 0, t = 1, H = 0; for (int k = 1; k < 40; k++) { t *= -(x * x / 4) / (k * k); H += 1.0 / k; s -= t * H; }
            return 2 / Math.PI * ((Math.Log(x / 2) + 0.57721566490153286) * J0(x) + s);
        }

        #endregion

        #region model objects as the definition dialogs fill them

        static MVDgl1Gew Dgl1(string f, double x0, double y0)
        {
            MVDgl1Gew d = new MVDgl1Gew("dgl1");
            d.mcDglFct.fctStr = f; d.mcYFct.name = "y"; d.variable = "x"; d.x0 = x0; d.y0 = y0;
            d.xmin = x0 - 0.5; d.xmax = x0 + 2; d.h = 0.25;
            return d;
        }

        static MVDgl2Gew Dgl2(string s, string p, string q, string r, double x0, double y0, double yd0)
        {
            MVDgl2Gew d = new MVDgl2Gew("dgl2");
            d.mcYFct.name = "y"; d.variable = "x"; d.x0 = x0; d.xmin = x0 - 0.5; d.xmax = x0 + 2; d.h = 0.25;
            d.mcDglFct_sx.fctStr = s; d.mcDglFct_px.fctStr = p; d.mcDglFct_qx.fctStr = q; d.mcDglFct_rx.fctStr = r;
            d.y0[0] = new MCScalar(d.getDiff_N_name(0), y0, MCScalar.MCScalarType.INTERMEDIATE);
            d.y0[1] = new MCScalar(d.getDiff_N_name(1), yd0, MCScalar.MCScalarType.INTERMEDIATE);
            return d;
        }

        static MVDglNGew DglN(string f, double x0, params double[] y0)
        {
            MVDglNGew d = new MVDglNGew("dgln", y0.Length);
            d.mcYFct.name = "y"; d.variable = "x"; d.x0 = x0; d.xmin = x0 - 0.5; d.xmax = x0 + 2; d.h = 0.25;
            d.mcDglFct_F.fctStr = f;
            for (int i = 0; i < y0.Length; i++) d.y0[i] = new MCScalar(d.getDiff_N_name(i), y0[i], MCScalar.MCScalarType.INTERMEDIATE);
            return d;
        }

        /// <summary>Functions u, v (each of the given order, start values in order), A·y + r(t).</summary>
        static MVDglSysGew DglSys(string[][] a, string[] r, params double[][] y0)
        {
            MVDglSysGew d = new MVDglSysGew("sys");
            d.xmin = -0.5; d.xmax = 2; d.h = 0.25;
            string[] names = { "u", "v" };
            for (int i = 0; i < y0.Length; i++)
            {
                MVDglSysGew.MVDglSysFct f = new MVDglSysGew.MVDglSysFct(names[i]);
                f.resizeOrder(y0[i].Length);
                for (int k = 0; k < y0[i].Length; k++) f.y0[k] = new MCScalar(f.getDiff_N_name(k), y0[i][k], MCScalar.MCScalarType.INTERMEDIATE);
                d.mvDglSysFctList.Add(f);
            }
            int n = d.nth_order;
            d.A = new MCMat("A", n, n, false); MCMat.emptyFill(d.A);
            d.rt = new MCMat("rt", n, 1, false); MCMat.emptyFill(d.rt);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) d.A.m[i, j].str_value = a[i][j];
                d.rt.m[i, 0].str_value = r[i];
            }
            d.mcYFctSys = d.mvDglSysFctList.Select(f => new MCFct(f.name)).ToArray();
            return d;
        }

        #endregion

        #region job 19: computed solutions yH, yP, yF

        public static IEnumerable<object[]> FirstOrder()
        {
            // y' + a·y = 0 with the global constant a = 1, y(0) = 1: y = e^-x.
            yield return new object[] { "-a*y", 1.0, new[] { "yH", "yP", "yF" },
                (Func<double, double>)(x => Math.Exp(-x)), (Func<double, double[], double>)((x, d) => d[1] + d[0]) };
            // Bernoulli y' = y - y², y(0) = 1/2 (z = 1/y is linear): y = 1/(1 + e^-x); only yF, in y.
            yield return new object[] { "y-sqr(y)", 0.5, new[] { "yF" },
                (Func<double, double>)(x => 1 / (1 + Math.Exp(-x))), (Func<double, double[], double>)((x, d) => d[1] - d[0] + d[0] * d[0]) };
        }

        [Theory]
        [MemberData(nameof(FirstOrder))]
        public void FirstOrderSolutionIsTakenOverAndDrawn(string f, double y0, string[] names, Func<double, double> closed, Func<double, double[], double> ode)
        {
            model.mcScalarList.Add(new MCScalar("a", 1.0, MCScalar.MCScalarType.INTERMEDIATE));
            MVDgl1Gew host = Dgl1(f, 0, y0);

            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            TakeOver(host, l);

            Assert.Equal(names, host.mvAddFctList.Select(x => x.name).ToArray());
            Assert.All(host.mvAddFctList, x => Assert.Equal(!x.isFullSolution(), !x.visible));
            MVAddDglFct yF = host.mvAddFctList.Single(x => x.isFullSolution());
            DrawnOnClosedForm(Draw(host, yF), closed, f);
            Func<double, double> y = Fn(yF, "x");
            foreach (double x in new[] { -0.3, 0.7, 1.9 }) { double[] d = Derivs(y, x, 1); Residual(ode(x, d), d[0], 1e-6, "x=" + x); }
        }

        public static IEnumerable<object[]> SecondOrder()
        {
            // y'' + y = x, y(0)=1, y'(0)=0: y = cos x - sin x + x (roots ±i, polynomial ansatz).
            yield return new object[] { new[] { "1", "0", "1", "x" }, 0.0, 1.0, 0.0, new[] { "yH", "yP", "yF" },
                (Func<double, double>)(x => Math.Cos(x) - Math.Sin(x) + x), (Func<double, double[], double>)((x, d) => d[2] + d[0] - x) };
            // y'' - 3y' + 2y = 0, y(0)=2, y'(0)=3: y = e^x + e^2x (roots 1, 2).
            yield return new object[] { new[] { "1", "-3", "2", "0" }, 0.0, 2.0, 3.0, new[] { "yH", "yP", "yF" },
                (Func<double, double>)(x => Math.Exp(x) + Math.Exp(2 * x)), (Func<double, double[], double>)((x, d) => d[2] - 3 * d[1] + 2 * d[0]) };
            // resonance y'' + y = sin x, y(0)=0, y'(0)=0: y = (sin x - x·cos x)/2.
            yield return new object[] { new[] { "1", "0", "1", "sin(x)" }, 0.0, 0.0, 0.0, new[] { "yH", "yP", "yF" },
                (Func<double, double>)(x => (Math.Sin(x) - x * Math.Cos(x)) / 2), (Func<double, double[], double>)((x, d) => d[2] + d[0] - Math.Sin(x)) };
            // Euler x²y'' + xy' - y = x², y(1)=1, y'(1)=1: y = 1/(6x) + x/2 + x²/3.
            yield return new object[] { new[] { "sqr(x)", "x", "-1", "sqr(x)" }, 1.0, 1.0, 1.0, new[] { "yH", "yP", "yF" },
                (Func<double, double>)(x => 1 / (6 * x) + x / 2 + x * x / 3), (Func<double, double[], double>)((x, d) => x * x * d[2] + x * d[1] - d[0] - x * x) };
            // Bessel y'' + y'/x + y = 0, y(1)=1, y'(1)=0: y = C1·J0 + C2·Y0 with the Wronskian
            // J1·Y0 - J0·Y1 = 2/π at 1: C1 = -π/2·Y1(1) = 1.2271262301, C2 = π/2·J1(1) = 0.6912298437.
            // SelvaVel's Nn is a limit taken at n ± 1e-6 and good to about 1e-5 only.
            yield return new object[] { new[] { "1", "1/x", "1", "0" }, 1.0, 1.0, 0.0, new[] { "yF" },
                (Func<double, double>)(x => 1.2271262301 * J0(x) + 0.6912298437 * Y0(x)), (Func<double, double[], double>)((x, d) => d[2] + d[1] / x + d[0]), 2e-5 };
        }

        [Theory]
        [MemberData(nameof(SecondOrder))]
        public void SecondOrderSolutionIsTakenOverAndDrawn(string[] spqr, double x0, double y0, double yd0, string[] names, Func<double, double> closed, Func<double, double[], double> ode, double tol = 1e-8)
        {
            MVDgl2Gew host = Dgl2(spqr[0], spqr[1], spqr[2], spqr[3], x0, y0, yd0);

            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            TakeOver(host, l);

            Assert.Equal(names, host.mvAddFctList.Select(x => x.name).ToArray());
            MVAddDglFct yF = host.mvAddFctList.Single(x => x.isFullSolution());
            Assert.True(yF.visible);
            DrawnOnClosedForm(Draw(host, yF), closed, string.Join(",", spqr), tol);
            Func<double, double> y = Fn(yF, "x");
            // a coarser step where the values themselves are only good to tol
            foreach (double x in new[] { x0 + 0.3, x0 + 1.1, x0 + 1.9 }) { double[] d = Derivs(y, x, 2, tol > 1e-8 ? 1e-2 : 1e-4); Residual(ode(x, d), d[0], Math.Max(1e-5, 50 * tol), "x=" + x); }
        }

        [Fact]
        public void NthOrderSolutionIsTakenOverAndDrawn()
        {
            // y''' = y', y(0) = y'(0) = y''(0) = 1: roots -1, 0, 1 and y = e^x.
            MVDglNGew host = DglN("yd1", 0, 1, 1, 1);

            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            TakeOver(host, l);

            Assert.Equal(new[] { "yH", "yP", "yF" }, host.mvAddFctList.Select(x => x.name).ToArray());
            MVAddDglFct yF = host.mvAddFctList.Single(x => x.isFullSolution());
            DrawnOnClosedForm(Draw(host, yF), Math.Exp, "y'''=y'");
            Func<double, double> y = Fn(yF, "x");
            foreach (double x in new[] { 0.3, 1.2 }) { double[] d = Derivs(y, x, 3); Residual(d[3] - d[1], d[0], 1e-4, "x=" + x); }
        }

        public static IEnumerable<object[]> Systems()
        {
            // u' = u + 2v, v' = 2u + v, u(0)=2, v(0)=0: eigenvalues 3, -1 with (1,1), (1,-1):
            // u = e^3t + e^-t, v = e^3t - e^-t.
            yield return new object[] { new[] { "0", "0" },
                (Func<double, double>)(t => Math.Exp(3 * t) + Math.Exp(-t)), (Func<double, double>)(t => Math.Exp(3 * t) - Math.Exp(-t)),
                (Func<double, double>)(t => 0), (Func<double, double>)(t => 0) };
            // the same with r = (t, 1): particular u = t/3 - 11/9, v = 7/9 - 2t/3; then
            // C(-1) = 2, C(3) = 11/9.
            yield return new object[] { new[] { "t", "1" },
                (Func<double, double>)(t => 2 * Math.Exp(-t) + 11.0 / 9 * Math.Exp(3 * t) - 11.0 / 9 + t / 3),
                (Func<double, double>)(t => -2 * Math.Exp(-t) + 11.0 / 9 * Math.Exp(3 * t) + 7.0 / 9 - 2 * t / 3),
                (Func<double, double>)(t => t), (Func<double, double>)(t => 1) };
        }

        [Theory]
        [MemberData(nameof(Systems))]
        public void SystemSolutionsAreTakenOverAndDrawn(string[] r, Func<double, double> u, Func<double, double> v, Func<double, double> r1, Func<double, double> r2)
        {
            MVDglSysGew host = DglSys(new[] { new[] { "1", "2" }, new[] { "2", "1" } }, r, new[] { 2.0 }, new[] { 0.0 });

            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            TakeOver(host, l);

            Assert.Equal(new[] { "yH_u", "yH_v", "yP_u", "yP_v", "yF_u", "yF_v" }, host.mvAddFctList.Select(x => x.name).ToArray());
            MVAddDglFct yFu = host.mvAddFctList.Single(x => x.name == "yF_u"), yFv = host.mvAddFctList.Single(x => x.name == "yF_v");
            DrawnOnClosedForm(Draw(host, yFu), u, "u");
            DrawnOnClosedForm(Draw(host, yFv), v, "v");
            Func<double, double> fu = Fn(yFu, "t"), fv = Fn(yFv, "t");
            foreach (double t in new[] { -0.2, 0.5, 1.3 })
            {
                double[] du = Derivs(fu, t, 1), dv = Derivs(fv, t, 1);
                Residual(du[1] - (du[0] + 2 * dv[0] + r1(t)), du[0], 1e-6, "u' at t=" + t);
                Residual(dv[1] - (2 * du[0] + dv[0] + r2(t)), dv[0], 1e-6, "v' at t=" + t);
            }
        }

        [Fact]
        public void SystemWithComplexEigenvaluesIsSolved()
        {
            // u' = v, v' = -u, u(0)=1, v(0)=0: eigenvalues ±i, u = cos t, v = -sin t.
            MVDglSysGew host = DglSys(new[] { new[] { "0", "1" }, new[] { "-1", "0" } }, new[] { "0", "0" }, new[] { 1.0 }, new[] { 0.0 });

            Assert.Equal(MCDglGew.MCSolutionError.NO_ERROR, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            TakeOver(host, l);

            DrawnOnClosedForm(Draw(host, host.mvAddFctList.Single(x => x.name == "yF_u")), Math.Cos, "u");
            DrawnOnClosedForm(Draw(host, host.mvAddFctList.Single(x => x.name == "yF_v")), t => -Math.Sin(t), "v");
        }

        public static IEnumerable<object[]> Unsolvable()
        {
            yield return new object[] { Dgl1("sin(y)", 0, 1), MCDglGew.MCSolutionError.NO_SOLUTION_FOUND, "nicht-lineare" };
            // y'' + x·y = 0 (Airy): linear, neither constant coefficients nor Euler nor Bessel
            yield return new object[] { Dgl2("1", "0", "x", "0", 0, 1, 0), MCDglGew.MCSolutionError.NO_SOLUTION_FOUND, "nicht vom Euler- oder Bessel-Typ" };
            yield return new object[] { DglSys(new[] { new[] { "1", "t" }, new[] { "1", "1" } }, new[] { "0", "0" }, new[] { 1.0 }, new[] { 0.0 }),
                MCDglGew.MCSolutionError.NO_SOLUTION_FOUND, "mit nicht-konstanten Koeffizienten" };
            yield return new object[] { DglSys(new[] { new[] { "u", "1" }, new[] { "1", "1" } }, new[] { "0", "0" }, new[] { 1.0 }, new[] { 0.0 }),
                MCDglGew.MCSolutionError.NO_SOLUTION_FOUND, "nicht-lineares" };
            // u of order 2 whose helper row u' = u'' was changed into u' = u + u''
            yield return new object[] { DglSys(new[] { new[] { "1", "1" }, new[] { "1", "1" } }, new[] { "0", "0" }, new[] { 1.0, 0.0 }),
                MCDglGew.MCSolutionError.INCONSISTENT_DEFINITION_OF_HELPFCTS, "Inkonsistenz in den Reihen der Hilfsfunktionen" };
        }

        [Theory]
        [MemberData(nameof(Unsolvable))]
        public void UnsolvableOdeEndsWithItsMessage(MVDglGew host, MCDglGew.MCSolutionError expected, string message)
        {
            Assert.Equal(expected, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            Assert.Contains(message, rcStr);
            TakeOver(host, l);
            Assert.Empty(host.mvAddFctList);
        }

        // x²y'' + xy' - y = x² + x²·exp(x²): the ansatz solves the part x², the rest cannot be integrated, so only yH is
        // handed back.
        [Fact]
        public void EulerWithUnintegrableRestReportsNoParticularOrFullSolution()
        {
            MVDgl2Gew host = Dgl2("sqr(x)", "x", "-1", "sqr(x)+sqr(x)*exp(sqr(x))", 1.0, 1.0, 1.0);
            Assert.Equal(MCDglGew.MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL, Compute(host, out List<MCAddDglFct> l, out string rcStr));
            Assert.Equal(new[] { "yH" }, l.Select(x => x.yName).ToArray());
            Assert.Contains("Die partikuläre Lösung konnte nicht berechnet werden!", rcStr);
        }

        [Fact]
        public void RecomputingKeepsTheUsersVisibilityAndPenButTakesTheNewConstants()
        {
            MVDgl1Gew host = Dgl1("-y", 0, 1);
            Compute(host, out List<MCAddDglFct> l, out _);
            TakeOver(host, l);
            MVAddDglFct yF = host.mvAddFctList.Single(x => x.isFullSolution());
            yF.visible = false;
            yF.mvPen.color = "Red";

            host.y0 = 3;
            Compute(host, out l, out _);
            TakeOver(host, l);

            Assert.Equal(3, host.mvAddFctList.Count);
            Assert.Same(yF, host.mvAddFctList.Single(x => x.isFullSolution()));
            Assert.False(yF.visible);
            Assert.Equal("Red", yF.mvPen.color);
            Near(3 * Math.Exp(-1), Fn(yF, "x")(1), 1e-12, "yF(1) after y0 = 3");
        }

        #endregion

        #region job 20: the user's own additional functions

        /// <summary>MVFormDglAddFcts.getDataItem: a new entry from the edit controls.</summary>
        static MVAddDglFct UserAddFct(string name, string fct, MVAddDglFct.MVAddFctType type, bool visible)
        {
            MVAddDglFct f = new MVAddDglFct();
            f.name = MVExpression.getPreparedPlotNameString(name);
            f.mcFct.fctStr = MVExpression.prepareForProcessing(fct);
            f.mvAddFctType = type;
            f.visible = visible;
            MVDglMethod m = f.isSymbolicUserFct() ? MVVarious.mvDglMethodList.Find(x => x.isSymbolic())
                          : f.isNumericUserFct() ? MVVarious.mvDglMethodList.Find(x => x.isNumericAddFct()) : null;
            if (m != null) { f.mvPen = m.mvPen.getCopy(); f.mvLegend = m.mvLegend.getCopy(); }
            return f;
        }

        [Fact]
        public void OwnSymbolicFunctionIsDrawnWithItsLocalConstantBeforeTheGlobalOne()
        {
            model.mcScalarList.Add(new MCScalar("k", 5.0, MCScalar.MCScalarType.INTERMEDIATE));
            MVDgl1Gew host = Dgl1("-y", 0, 1);
            MVAddDglFct g = UserAddFct("g", "k * exp(-x)", MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT, true);
            FormTakeOver(host.mvAddFctList, false, g);
            DrawnOnClosedForm(Draw(host, g), x => 5 * Math.Exp(-x), "global k");

            // a local constant of the function (MVFormConstantsLocal) hides the global one
            g.mcScalarList.Add(new MCScalar("k", 2.0, MCScalar.MCScalarType.INTERMEDIATE));
            DrawnOnClosedForm(Draw(host, g), x => 2 * Math.Exp(-x), "local k");

            // setting it again by hand keeps its local constants
            FormTakeOver(host.mvAddFctList, false, UserAddFct("g", "k*exp(-2*x)", MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT, true));
            DrawnOnClosedForm(Draw(host, host.mvAddFctList.Single()), x => 2 * Math.Exp(-2 * x), "kept local k");
        }

        [Fact]
        public void OwnNumericFunctionIsEvaluatedAlongTheNumericSolution()
        {
            MVDgl1Gew host = Dgl1("-y", 0, 1);
            host.h = 0.1;
            host.mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isRungeKutta()).getCopy());
            host.mvAddFctList.Add(UserAddFct("err", "y - exp(-x)", MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT, true));
            host.mvAddFctList.Add(UserAddFct("slope", "yd1", MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT, false));
            host.mvAddFctList.Add(UserAddFct("g", "exp(-x)", MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT, true));

            // MVFormMain.createLocalPlotList: one copy per method; it carries the visible numeric functions only
            MVDgl1Gew plot = new MVDgl1Gew(host, MVDglMethod.MVMethodType.RUNGE_KUTTA);
            Assert.Equal(new[] { "err" }, plot.mvAddFctList.Select(x => x.name).ToArray());
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, plot.prepareSinglePlot(new MVSinglePlot.MVCalcParams(model, model.mvGraphics), out string rcStr));

            int col = plot.getAddFctArrayOffset();
            for (int i = 0; i < plot.dataPt.GetLength(0); i++)
            {
                double x = plot.dataPt[i, 0];
                Near(host.xmin + i * host.h, x, 1e-12, "x column");
                Near(plot.dataPt[i, 1] - Math.Exp(-x), plot.dataPt[i, col], 1e-12, "err = y - e^-x");
                Assert.True(Math.Abs(plot.dataPt[i, col]) < 1e-5, "Runge-Kutta error at " + x);
            }
        }

        #endregion
    }
}
