using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    /// <summary>
    /// Jobs 14-17: ordinary differential equations of order 1, 2, n and systems, solved
    /// numerically. Each definition is filled as its dialog's OK handler fills it and then
    /// computed as MVFormMain.createLocalPlotList and calcDataForPlots do: one copy per chosen
    /// method, each run through prepareSinglePlot with the page's MVCalcParams.
    /// </summary>
    public class OdeNumericTests
    {
        const double H = 0.1;


        static void Click(object o, string handler) => Call(o, handler, null, EventArgs.Empty);

        static MVDglMethod Template(MVDglMethod.MVMethodType t) => MVVarious.mvDglMethodList.Find(x => x.mvMethodType == t).getCopy();

        // MVFormDgl1Gew.getDataItem: y'=f(x,y) with the function named y and the variable x.
        static MVDgl1Gew Dgl1(string f)
        {
            MVDgl1Gew d = new MVDgl1Gew();
            d.name = "d1";
            d.mcDglFct.fctStr = MVExpression.prepareForProcessing(f);
            d.mcYFct.name = "y";
            d.variable = "x";
            d.xmin = -1; d.xmax = 1; d.h = H; d.x0 = 0; d.y0 = 1;
            return d;
        }

        // The dialogs' "Verfahren" button: MVFormDglGewVerfahren's OK puts the checked methods into
        // the definition it was given.
        static void ChooseMethod(MVModel model, MVDglGew dgl, string checkBox, Action<MVFormDglGewVerfahren> more = null)
        {
            using (MVFormDglGewVerfahren vF = new MVFormDglGewVerfahren(model, dgl, new List<MVDglMethod>()))
            {
                Field<CheckBox>(vF, checkBox).Checked = true;
                more?.Invoke(vF);
                Click(vF, "buttonOk_Click");
                Assert.Equal(DialogResult.OK, vF.DialogResult);
            }
        }

        // MVFormMain.createLocalPlotList (equation part) and the prepareSinglePlot call of
        // calcDataForPlots for the model's current page.
        static List<MVDglGew> CalcPage(MVModel model)
        {
            List<MVDglGew> runs = new List<MVDglGew>();
            MVSinglePlot.MVCalcParams p = new MVSinglePlot.MVCalcParams(model, model.mvGraphics);
            foreach (string plotName in model.mvGraphics.mvPlotNamesList)
            {
                MVSinglePlot plot = model.mvSinglePlotList.Find(x => string.Compare(x.name, plotName) == 0);
                foreach (MVDglMethod m in ((MVDglGew)plot).mvMethodList)
                {
                    MVDglGew run;
                    if (plot.isDgl1Gew()) run = new MVDgl1Gew((MVDgl1Gew)plot, m.mvMethodType);
                    else if (plot.isDgl2Gew()) run = new MVDgl2Gew((MVDgl2Gew)plot, m.mvMethodType);
                    else if (plot.isDglNGew()) run = new MVDglNGew((MVDglNGew)plot, m.mvMethodType);
                    else run = new MVDglSysGew((MVDglSysGew)plot, m.mvMethodType);
                    Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, run.prepareSinglePlot(p, out string rc));
                    Assert.Equal(string.Empty, rc);
                    Assert.True(run.hasDrawableData);
                    runs.Add(run);
                }
            }
            return runs;
        }

        // A new definition is set on the model's current page only (the dialogs' "setzen").
        static MVDglGew CalcOne(MVModel model, MVSinglePlot plot)
        {
            plot.mvGraphicNamesList = new List<string> { model.mvGraphics.name };
            model.mvSinglePlotList.Add(plot);
            model.adjustGraphicsPlotNames();
            return Assert.Single(CalcPage(model));
        }

        // Rows run from x=-1 to x=1 in steps of h; column col is compared with the closed form.
        static double MaxError(double[,] dataPt, int col, Func<double, double> exact)
        {
            Assert.Equal(21, dataPt.GetLength(0));
            double max = 0;
            for (int i = 0; i < 21; i++)
            {
                Assert.Equal(-1 + i * H, dataPt[i, 0], 12);
                max = Math.Max(max, Math.Abs(dataPt[i, col] - exact(dataPt[i, 0])));
            }
            return max;
        }

        // y'=y, y(0)=1, h=0.1: y_h(1) - e worked out by hand from each method's recurrence.
        // Single-step methods multiply by a fixed factor per step: Euler (1+h)^10, improved Euler
        // (1+h+h²/2)^10, Heun (Simpson weights 1,4,1) (1+h+h²/2+h³/6)^10, Runge-Kutta
        // (1+h+h²/2+h³/6+h⁴/24)^10. The multistep methods start with Runge-Kutta (option default)
        // on the x<0 side and then run y(k+1)=y(k-1)+2h·y(k) (midpoint), Euler predictor with the
        // Simpson corrector y(k+1)=y(k-1)+h/3·(y(k-1)+4y(k)+y*) (Milne-Simpson), and
        // y(k+1)=y(k)+h/24·(55y(k)-59y(k-1)+37y(k-2)-9y(k-3)) (Adams-Bashforth).
        public static IEnumerable<object[]> ExpMethods() => new[]
        {
            new object[] { "checkBoxEuler", MVDglMethod.MVMethodType.EULER, -0.12453936835904278 },
            new object[] { "checkBoxEulerImproved", MVDglMethod.MVMethodType.EULER_IMPROVED, -0.004200981850821073 },
            new object[] { "checkBoxHeun", MVDglMethod.MVMethodType.HEUN, -0.0001045659774359109 },
            new object[] { "checkBoxRungeKutta", MVDglMethod.MVMethodType.RUNGE_KUTTA, -2.084323882378669e-06 },
            new object[] { "checkBoxMidPoint", MVDglMethod.MVMethodType.MIDPOINT, -0.0046815594222446855 },
            new object[] { "checkBoxMilneSimpson", MVDglMethod.MVMethodType.MILNE_SIMPSON, -0.002379331962842901 },
            new object[] { "checkBoxAdamsBashforth", MVDglMethod.MVMethodType.ADAMS_BASHFORTH, -8.112512786340176e-05 },
        };

        // The error at x=1 is the largest on [-1,1]; the curve stays within it everywhere.
        static void AssertExpCurve(double[,] dataPt, double errAt1)
        {
            Assert.True(MaxError(dataPt, 1, Math.Exp) <= Math.Abs(errAt1) + 1e-12);
            Assert.Equal(errAt1, dataPt[20, 1] - Math.E, 10);
        }

        [Theory]
        [MemberData(nameof(ExpMethods))]
        public void FirstOrder_EachMethod_FollowsExpWithinItsError(string checkBox, MVDglMethod.MVMethodType t, double errAt1)
        {
            MVModel model = NewModel();
            MVDgl1Gew dgl = Dgl1("y");
            ChooseMethod(model, dgl, checkBox);
            Assert.Equal(t, Assert.Single(dgl.mvMethodList).mvMethodType);

            MVDglGew run = CalcOne(model, dgl);
            Assert.Equal(t, run.mvMethodType);
            Assert.Equal(1.0, run.dataPt[10, 1]);
            AssertExpCurve(run.dataPt, errAt1);
            // Column 2 holds the slope y'=y at each point.
            Assert.Equal(run.dataPt[20, 1], run.dataPt[20, 2], 12);
        }

        [Fact]
        public void FirstOrder_DirectionField_SpansThePageWithTheChosenSteps()
        {
            MVModel model = NewModel();
            MVDgl1Gew dgl = Dgl1("x*y");
            ChooseMethod(model, dgl, "checkBoxRichtungsfeld", vF =>
            {
                Field<TextBox>(vF, "textBoxRichtungsFeldXSteps").Text = "3";
                Field<TextBox>(vF, "textBoxRichtungsFeldYSteps").Text = "4";
            });
            Assert.Equal(3, dgl.nrOfDirFieldX);
            Assert.Equal(4, dgl.nrOfDirFieldY);

            double[,] d = CalcOne(model, dgl).dataPt;
            // Page x from -2 to 10 in 3 points (dx=6), y from -2 to 4 in 4 points (dy=2), rows
            // x-major; the third column is the slope x·y.
            Assert.Equal(12, d.GetLength(0));
            Assert.Equal(new[] { -2.0, -2.0, 4.0 }, new[] { d[0, 0], d[0, 1], d[0, 2] });
            Assert.Equal(new[] { 4.0, 2.0, 8.0 }, new[] { d[6, 0], d[6, 1], d[6, 2] });
            Assert.Equal(new[] { 10.0, 4.0, 40.0 }, new[] { d[11, 0], d[11, 1], d[11, 2] });
        }

        // The initial-conditions dialog as the n-th order and system dialogs open it: the values entered, then OK.
        private static void EnterInitialConditions(MVModel model, MCScalar[] y0, string xNameAndValue, params string[] values)
        {
            using (MVFormDglNGewInitialConditions ic = new MVFormDglNGewInitialConditions(model, y0, xNameAndValue))
            {
                ic.Show();
                TextBox[] boxes = Field<TextBox[]>(ic, "textBoxY0");
                for (int i = 0; i < values.Length; i++) boxes[i].Text = values[i];
                Field<Button>(ic, "buttonOk").PerformClick();
                Assert.Equal(DialogResult.OK, ic.DialogResult);
            }
        }

        [Theory]
        [MemberData(nameof(ExpMethods))]
        public void NthOrder_WithInitialConditions_FollowsExpForEachMethod(string checkBox, MVDglMethod.MVMethodType t, double errAt1)
        {
            MVModel model = NewModel();
            // MVFormDglNGew.buttonInitialConditions_Click: one start value per derivative, then
            // taken over on OK of the initial-conditions dialog.
            MCScalar[] start = new MCScalar[3];
            for (int i = 0; i < 3; i++) start[i] = new MCScalar(i == 0 ? "y" : "yd" + i, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            EnterInitialConditions(model, start, "x=0", "1", "1", "2-1");

            // MVFormDglNGew.getDataItem for y'''=y.
            MVDglNGew d = new MVDglNGew();
            d.name = "dn"; d.mcYFct.name = "y"; d.variable = "x";
            d.mcDglFct_F.fctStr = MVExpression.prepareForProcessing("y");
            d.xmin = -1; d.xmax = 1; d.h = H; d.x0 = 0;
            d.nth_order = 3;
            d.y0 = new MCScalar[3];
            for (int i = 0; i < 3; i++) d.y0[i] = new MCScalar(d.getDiff_N_name(i), start[i].d_value, MCScalar.MCScalarType.INTERMEDIATE);
            ChooseMethod(model, d, checkBox);

            // y=y'=y''=1 at 0: every method keeps the three equal, so it is y'=y again, e^x with
            // the same error per method as in the first-order case.
            AssertExpCurve(CalcOne(model, d).dataPt, errAt1);
        }

        // MVFormDglSystemGew: x'=v, v'=-x+t as A·y+r(t), x(0)=0, v(0)=2; closed form x=t+sin t,
        // v=1+cos t. Bounds: the error each method reaches on [-1,1] at h=0.1 (order 1: Euler,
        // 2: improved Euler, midpoint, Milne-Simpson with its Euler predictor, 3: Heun, 4:
        // Runge-Kutta, Adams-Bashforth).
        [Theory]
        [InlineData("checkBoxEuler", 5e-2)]
        [InlineData("checkBoxEulerImproved", 2e-3)]
        [InlineData("checkBoxHeun", 5e-5)]
        [InlineData("checkBoxRungeKutta", 1e-6)]
        [InlineData("checkBoxMidPoint", 2e-3)]
        [InlineData("checkBoxMilneSimpson", 1e-3)]
        [InlineData("checkBoxAdamsBashforth", 5e-5)]
        public void System_InMatrixForm_FollowsItsClosedForm(string checkBox, double bound)
        {
            MVModel model = NewModel();
            MVDglSysGew d = new MVDglSysGew();
            d.name = "ds"; d.variable = "t";
            d.xmin = -1; d.xmax = 1; d.h = H; d.x0 = 0;
            foreach (string n in new[] { "x", "v" })
            {
                MVDglSysGew.MVDglSysFct f = new MVDglSysGew.MVDglSysFct(n);
                f.y0 = new[] { new MCScalar(f.getDiff_N_name(0), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL) };
                d.mvDglSysFctList.Add(f);
            }
            // buttonInitialConditions_Click: the start values of all functions in one array.
            MCScalar[] y0 = { new MCScalar(d.mvDglSysFctList[0].y0[0]), new MCScalar(d.mvDglSysFctList[1].y0[0]) };
            EnterInitialConditions(model, y0, "t=0", "0", "2");
            for (int k = 0; k < 2; k++) d.mvDglSysFctList[k].y0[0] = y0[k].getCopy();
            d.mcYFctSys = new[] { new MCFct("x"), new MCFct("v") };
            // buttonMatrixA_Click builds A and r empty; MVFormDglSystemGewAypr's OK writes the cells.
            d.A = new MCMat("A", 2, 2, false); MCMat.emptyFill(d.A);
            d.rt = new MCMat("rt", 2, 1, false); MCMat.emptyFill(d.rt);
            string[] a = { "0", "1", "-1", "0" };
            for (int i = 0; i < 4; i++) d.A.m[i / 2, i % 2].str_value = a[i];
            d.rt.m[0, 0].str_value = "0"; d.rt.m[1, 0].str_value = "t";
            ChooseMethod(model, d, checkBox);

            double[,] data = CalcOne(model, d).dataPt;
            Assert.Equal(new[] { 0.0, 0.0, 2.0 }, new[] { data[10, 0], data[10, 1], data[10, 2] });
            Assert.True(MaxError(data, 1, t => t + Math.Sin(t)) < bound);
            Assert.True(MaxError(data, 2, t => 1 + Math.Cos(t)) < bound);
        }

        [Theory]
        [InlineData("logScale", MVSinglePlot.MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA, "logarithmischer x-Skala")]
        [InlineData("tooManySteps", MVSinglePlot.MVSinglePlotError.TOO_MANY_STEPS_ERROR, "[20000] Berechnungsschritte")]
        [InlineData("noMatrixA", MVSinglePlot.MVSinglePlotError.INCOMPLETE_DEFINITION_ERROR, "- Matrix A nicht definiert.")]
        [InlineData("wrongVectorR", MVSinglePlot.MVSinglePlotError.DIMENSION_DEFINITION_ERROR, "- Vektor r: (3, 1)")]
        public void Refusals_ReturnTheirCodeAndMessage(string what, MVSinglePlot.MVSinglePlotError expected, string message)
        {
            MVModel model = NewModel();
            MVDglGew plot;
            if (what == "logScale")
            {
                model.mvGraphics.cs.xStyle = MVCoordSys.mvCSStyle.LOGARITHM;
                plot = Dgl1("y");
            }
            else if (what == "tooManySteps")
            {
                MVDglNGew n = new MVDglNGew("dn", 1);
                n.mcYFct.name = "y"; n.mcDglFct_F.fctStr = "y";
                n.xmin = -1; n.xmax = 1; n.h = 1e-4; n.x0 = 0;
                plot = n;
            }
            else
            {
                MVDglSysGew s = new MVDglSysGew("ds");
                MVDglSysGew.MVDglSysFct f = new MVDglSysGew.MVDglSysFct("x");
                f.resizeOrder(2);
                s.mvDglSysFctList.Add(f);
                s.mcYFctSys = new[] { new MCFct("x") };
                s.A = new MCMat("A", 2, 2, false); MCMat.emptyFill(s.A);
                s.rt = new MCMat("rt", what == "noMatrixA" ? 2 : 3, 1, false); MCMat.emptyFill(s.rt);
                if (what == "noMatrixA") s.A = null;
                plot = s;
            }
            plot.mvMethodList.Add(Template(MVDglMethod.MVMethodType.RUNGE_KUTTA));

            MVDglGew run = plot.isDgl1Gew() ? new MVDgl1Gew((MVDgl1Gew)plot, MVDglMethod.MVMethodType.RUNGE_KUTTA)
                         : plot.isDglNGew() ? new MVDglNGew((MVDglNGew)plot, MVDglMethod.MVMethodType.RUNGE_KUTTA)
                         : (MVDglGew)new MVDglSysGew((MVDglSysGew)plot, MVDglMethod.MVMethodType.RUNGE_KUTTA);
            Assert.Equal(expected, run.prepareSinglePlot(new MVSinglePlot.MVCalcParams(model, model.mvGraphics), out string rc));
            Assert.Contains(message, rc);
            Assert.False(run.hasDrawableData);
        }
    }
}
