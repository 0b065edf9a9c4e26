/*
 * Tests how definitions entered in dialogs become plot data: constants added, renamed or deleted
 * in the constants dialog, functions and parameter functions built the way their dialogs build
 * them, data series read from text files, and a page's calculation and drawing in the main window.
 * Each test starts from a new model, prepares plots through the same call a page calculation
 * makes, and checks the resulting point arrays, error codes and messages. Many handlers and fields
 * are reached by their private names as strings, so renaming them in the forms breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    public class DefinitionTests
    {
        // What each page calculation calls per plot (MVCalcParams as MVFormMain.MVCalculationObjPassed builds them).
        private static MVSinglePlot.MVSinglePlotError Prepare(MVSinglePlot p, MVModel m, out string rc) => p.prepareSinglePlot(new MVSinglePlot.MVCalcParams(m, m.mvGraphics), out rc);


        // What MVFormFunction.getDataItem builds from its fields (min/max evaluated against the model's constants).
        private static MVFctDefinition Function(MVModel m, string name, string fct, string min, string max, int steps)
        {
            // Only min and max are evaluated here, against the model's constants, so bounds like
            // "pi" or "2*a" are allowed; the function string is only prepared, not evaluated.
            MCExpressionEval eval = new MCExpressionEval(m.mcScalarList, null, null);
            MVFctDefinition f = new MVFctDefinition();
            f.name = MVExpression.getPreparedPlotNameString(name);
            f.mcFct.fctStr = MVExpression.prepareForProcessing(fct);
            f.variable = MVExpression.getPreparedNameString("x");
            // A bound that cannot be read fails the test here, during setup, rather than later in
            // the calculation.
            Assert.Equal(MVExpression.RCDouble.NO_ERROR, MVExpression.getDoubleFromStringWithErrorCode(min, out f.xmin, eval));
            Assert.Equal(MVExpression.RCDouble.NO_ERROR, MVExpression.getDoubleFromStringWithErrorCode(max, out f.xmax, eval));
            // steps counts intervals, not points: 2 steps over 0..2 gives three points at x = 0,
            // 1, 2.
            f.steps = steps;
            // The plot names the model's current page, the page that Prepare passes on in its
            // calculation parameters.
            f.mvGraphicNamesList = new List<string> { m.mvGraphics.name };
            return f;
        }

        [Fact]
        public void ConstantAddedInTheConstantsDialogIsUsedByAFunction()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("a", 1.5));
            // k does not exist yet; this works because Function only evaluates the bounds, not the
            // function string.
            m.mvSinglePlotList.Add(Function(m, "f_1", "k*x", "0", "2", 2));
            using (MVFormConstantsGlobal dlg = new MVFormConstantsGlobal(null, m, m.mvSinglePlotList, m.mcScalarList))
            {
                // MVFormAddConstGlobal's OK handler on the dialog's list: the value is evaluated against the other constants.
                List<MCScalar> local = Field<List<MCScalar>>(dlg, "localScalarList");
                // The padded name " k " is prepared to "k", as the check of the model's names
                // after OK shows.
                MCScalar k = new MCScalar { name = MVExpression.getPreparedNameString(" k ") };
                // With a = 1.5, "2*a" gives k = 3.
                Assert.Equal(MVExpression.RCDouble.NO_ERROR, MVExpression.getDoubleFromStringWithErrorCode("2*a", out k.d_value, new MCExpressionEval(local, null, null)));
                local.Add(k);
                SetField(dlg, "dialogDataChanged", true);
                Call(dlg, "buttonOk_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            Assert.Equal(new[] { "a", "k" }, m.mcScalarList.ConvertAll(x => x.name));
            // f_1 uses k, so k is not reported as unused.
            Assert.False(m.isUnusedConstant(m.mcScalarList[1]));
            MVSinglePlot f = m.mvSinglePlotList[0];
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(f, m, out _));
            // Trace: x = 0, 1, 2 with k = 3 gives k*x = 0, 3, 6.
            Assert.Equal(new double[,] { { 0, 0 }, { 1, 3 }, { 2, 6 } }, f.dataPt);
        }

        [Fact]
        public void ConstantsGridRenamesAndDeletesUserRowsOnly()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("a", 1.0));
            m.mcScalarList.Add(new MCScalar("b", 2.0));
            using (MVFormConstantsGlobal dlg = new MVFormConstantsGlobal(null, m, m.mvSinglePlotList, m.mcScalarList))
            {
                Call(dlg, "MVConstantsForm_Load", dlg, EventArgs.Empty);
                DataGridView grid = Field<DataGridView>(dlg, "dataGridView");
                Assert.Equal(4, grid.Rows.Count);                       // pi, e, a, b

                grid.Rows[0].Cells[0].Value = "q";                      // built-in row: name is put back
                Call(dlg, "dataGridView_CellEndEdit", grid, new DataGridViewCellEventArgs(0, 0));
                // Built-in rows show their display names, and an edit to one of them is undone.
                Assert.Equal("pi, π", grid.Rows[0].Cells[0].Value);
                grid.Rows[2].Cells[0].Value = "c";                      // a -> c
                Call(dlg, "dataGridView_CellEndEdit", grid, new DataGridViewCellEventArgs(0, 2));

                grid.CurrentCell = grid.Rows[1].Cells[0];               // built-in row: not deleted
                Call(dlg, "buttonDelete_Click", null, EventArgs.Empty);
                grid.CurrentCell = grid.Rows[3].Cells[0];               // b
                Call(dlg, "buttonDelete_Click", null, EventArgs.Empty);
                // After the renames and deletes, a survives as c with its value 1.0, and b is
                // gone.
                Call(dlg, "buttonOk_Click", null, EventArgs.Empty);
            }
            // The model's list holds only user constants; pi and e appear in the grid but are
            // never written back.
            MCScalar c = Assert.Single(m.mcScalarList);
            Assert.Equal("c", c.name);
            Assert.Equal(1.0, c.d_value);
        }

        [Fact]
        public void ConstantsDialogRefusesBadNamesAndValues()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("k", 2.0));
            m.mvSinglePlotList.Add(Function(m, "f_1", "sin(x)", "0", "1", 1));
            MCExpressionEval eval = new MCExpressionEval(m.mcScalarList, null, null);

            // Name (MVExpression.isValidName, max. 16 characters)
            string rc = string.Empty;
            // Four refusals: an empty name, a name starting with a digit, an internal symbol, and
            // a name of 17 characters against the maximum of 16.
            Assert.False(MVExpression.isValidName("", ref rc));
            Assert.False(MVExpression.isValidName("2a", ref rc));
            Assert.False(MVExpression.isValidName("pi", ref rc));
            Assert.False(MVExpression.isValidName("abcdefghijklmnopq", ref rc));
            // rc is passed by ref and accumulates, so the four calls leave one message line each,
            // in call order.
            Assert.Equal("- Es muss ein Bezeichner verwendet werden!\r\n" +
                         "- Der Bezeichner [2a] ist kein gültiger Name!\r\n" +
                         "- Der Bezeichner [pi] ist ein bereits vergebenes internes Symbol!\r\n" +
                         "- Der Bezeichner [abcdefghijklmnopq] ist zu lang! Das Maximum sind [16] Zeichen!\r\n", rc);
            rc = string.Empty;
            Assert.True(MVExpression.isValidName(MVExpression.getPreparedNameString(" k 2 "), ref rc));

            // Value (getDoubleFromStringWithErrorCode against the constants)
            Assert.Equal(MVExpression.RCDouble.STRING_EMPTY, MVExpression.getDoubleFromStringWithErrorCode("", out _, eval));
            Assert.Equal(MVExpression.RCDouble.NOT_READABLE, MVExpression.getDoubleFromStringWithErrorCode("k*", out _, eval));
            Assert.Equal(MVExpression.RCDouble.INFINITY, MVExpression.getDoubleFromStringWithErrorCode("k/0", out _, eval));
            Assert.Equal(MVExpression.RCDouble.NO_REAL_SCALAR, MVExpression.getDoubleFromStringWithErrorCode("sqrt(-k)", out double v, eval));
            // On NO_REAL_SCALAR the out value is left at 0.
            Assert.Equal(0.0, v);

            // Taken name: a plot's variable (asks first)
            rc = string.Empty;
            // x is f_1's variable, so it is refused as a name, and rc lists each plot that uses
            // it.
            Assert.False(m.checkForUsedVariable("x", ref rc));
            Assert.Equal("- f_1\r\n", rc);
        }

        [Fact]
        public void SineIsComputedOverItsRangeAtItsSteps()
        {
            MVModel m = NewModel();
            // 4 steps over 0..pi give x = i*pi/4 and y = 0, √0.5, 1, √0.5, 0.
            MVFctDefinition f = Function(m, "f_1", "sin( x )", "0", "pi", 4);
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(f, m, out string rc));
            Assert.Equal("", rc);
            Assert.True(f.hasDrawableData);
            double[] y = { 0, Math.Sqrt(0.5), 1, Math.Sqrt(0.5), 0 };
            // The number of rows is steps + 1.
            Assert.Equal(5, f.dataPt.GetLength(0));
            for (int i = 0; i <= 4; i++)
            {
                // The multiples of pi/4 are not exact in double, so values are compared to 12
                // decimal places.
                Assert.Equal(i * Math.PI / 4, f.dataPt[i, 0], 12);
                Assert.Equal(y[i], f.dataPt[i, 1], 12);
            }
        }

        [Fact]
        public void FunctionKeepsGapsAndChecksLogAxisAndSteps()
        {
            MVModel m = NewModel();
            // 3 steps over -1..2 give x = -1, 0, 1, 2; sqrt(-1) is not real, 1/(0-1) + 0 = -1, x =
            // 1 is the pole, and 1/1 + √2 at x = 2.
            MVFctDefinition f = Function(m, "f_1", "1/(x-1) + sqrt(x)", "-1", "2", 3);
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(f, m, out _));
            // Points that are not real are kept as NaN and poles as infinity, not dropped, so the
            // row count stays steps + 1.
            Assert.True(double.IsNaN(f.dataPt[0, 1]));                 // sqrt(-1): not real
            Assert.Equal(-1.0, f.dataPt[1, 1], 12);
            Assert.True(double.IsPositiveInfinity(f.dataPt[2, 1]));    // pole at x = 1
            Assert.Equal(1 + Math.Sqrt(2), f.dataPt[3, 1], 12);

            m.mvGraphics.cs.xStyle = MVCoordSys.mvCSStyle.LOGARITHM;
            // On a logarithmic x axis, f's range starting at -1 is refused as a whole.
            Assert.Equal(MVSinglePlot.MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA, Prepare(f, m, out _));
            MVFctDefinition g = Function(m, "g_1", "x", "1", "100", 2);
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(g, m, out _));
            // On a log axis the steps are spaced geometrically: 2 steps over 1..100 give 1, 10,
            // 100.
            Assert.Equal(new double[] { 1, 10, 100 }, new[] { g.dataPt[0, 0], g.dataPt[1, 0], g.dataPt[2, 0] });
            g.steps = MVSinglePlot.Const_MaxSteps + 1;
            // One step over Const_MaxSteps is refused.
            Assert.Equal(MVSinglePlot.MVSinglePlotError.TOO_MANY_STEPS_ERROR, Prepare(g, m, out _));
        }

        private static MVParameterFct ParameterFunction(MVModel m, string xt, string yt, string min, string max, int steps, MVParameterFct.MVtStyle style)
        {
            // What MVFormParameterFunction.getDataItem builds from its fields.
            MCExpressionEval eval = new MCExpressionEval(m.mcScalarList, null, null);
            // The name is fixed as "p_1", so each test builds at most one such plot per model.
            MVParameterFct p = new MVParameterFct { name = "p_1", variable_t = MVExpression.getPreparedNameString("t"), steps = steps, tStyle = style };
            p.mcFctXt.fctStr = MVExpression.prepareForProcessing(xt);
            p.mcFctYt.fctStr = MVExpression.prepareForProcessing(yt);
            Assert.Equal(MVExpression.RCDouble.NO_ERROR, MVExpression.getDoubleFromStringWithErrorCode(min, out p.tmin, eval));
            Assert.Equal(MVExpression.RCDouble.NO_ERROR, MVExpression.getDoubleFromStringWithErrorCode(max, out p.tmax, eval));
            p.mvGraphicNamesList = new List<string> { m.mvGraphics.name };
            return p;
        }

        [Fact]
        public void CircleAsParameterFunction()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("r", 2.0));
            // Radius 2 over 0..2π in 4 steps gives t = 0, π/2, π, 3π/2, 2π.
            MVParameterFct p = ParameterFunction(m, "r*cos(t)", "r*sin(t)", "0", "2*pi", 4, MVParameterFct.MVtStyle.LINEAR);
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(p, m, out _));
            // Each row holds x, y and then t.
            double[,] expected = { { 2, 0, 0 }, { 0, 2, Math.PI / 2 }, { -2, 0, Math.PI }, { 0, -2, 3 * Math.PI / 2 }, { 2, 0, 2 * Math.PI } };
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(expected[i, j], p.dataPt[i, j], 12);
        }

        [Fact]
        public void ParameterFunctionWithLogarithmicT()
        {
            MVModel m = NewModel();
            // A logarithmic t spaces 2 steps over 1..100 as t = 1, 10, 100, compared with Tol
            // because the middle value comes from log spacing.
            MVParameterFct p = ParameterFunction(m, "sqrt(t-5)", "t*t", "1", "100", 2, MVParameterFct.MVtStyle.LOGARITHM);
            Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(p, m, out _));
            Assert.Equal(new double[] { 1, 10, 100 }, new[] { p.dataPt[0, 2], p.dataPt[1, 2], p.dataPt[2, 2] }, new Tol());
            // At t = 1, sqrt(1-5) is not real, and the whole point is left out, including the real
            // y = 1.
            Assert.True(double.IsNaN(p.dataPt[0, 0]) && double.IsNaN(p.dataPt[0, 1]));  // x(1) not real: y left out too
            Assert.Equal(Math.Sqrt(5), p.dataPt[1, 0], 12);
            // At t = 100, y = t*t = 10000, compared to 8 places because of its size.
            Assert.Equal(10000, p.dataPt[2, 1], 8);

            p.tmin = 0;
            // tmin = 0 cannot lie on a logarithmic t scale and is reported as
            // LOG_SCALE_BUT_NEGATIVE_DATA.
            Assert.Equal(MVSinglePlot.MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA, Prepare(p, m, out _));
        }

        /// <summary>
        /// Relative tolerance of 1e-9, with an absolute floor for values below 1: at a = 100 any
        /// difference under 1e-7 counts as equal.
        /// </summary>
        private class Tol : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9 * Math.Max(1, Math.Abs(a));
            /// <summary>
            /// A constant hash puts every value in the same bucket, so Equals alone decides.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }

        // "Datenreihen..." in the main window: name, file and columns entered, "setzen" and OK; returns the window's model.
        private static MVModel DatasetThroughDialog(string path, string xCol, string yCol)
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                // The callback fills in and confirms the dialog that the menu click opens; Answer
                // returns that dialog.
                Form opened = Answer(() => Field<ToolStripItem>(main, "defDatasetsMenuItem").PerformClick(), dlg =>
                {
                    Field<ComboBox>(dlg, "comboBoxName").Text = "d_1";
                    Field<TextBox>(dlg, "textBoxFilename").Text = path;
                    // The file has three columns, and x and y are column numbers counted from 1.
                    Field<TextBox>(dlg, "textBoxColumns").Text = "3";
                    Field<TextBox>(dlg, "textBoxXColumn").Text = xCol;
                    Field<TextBox>(dlg, "textBoxYColumn").Text = yCol;
                    Field<Button>(dlg, "buttonAdd").PerformClick();
                    Field<Button>(dlg, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormDataset>(opened);
                // The model is taken while the window still exists, before the using block
                // disposes it.
                return Model(main);
            }
        }

        [Fact]
        public void DataSeriesIsReadFromATextFileOfThreeColumns()
        {
            // A unique directory per run lets tests run side by side and be removed completely in
            // finally.
            string dir = Path.Combine(Path.GetTempPath(), "hT6_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string path = Path.Combine(dir, "data.txt");
                // Tab, space and semicolon are all accepted as separators, even mixed in one file.
                File.WriteAllLines(path, new[] { "1\t10\t100", "2 20 -200", "3;30;300" });
                MVModel m = DatasetThroughDialog(path, "1", "3");
                Assert.Equal(new[] { "d_1" }, m.mvGraphics.mvPlotNamesList);
                MVDatasetDefinition d = (MVDatasetDefinition)Assert.Single(m.mvSinglePlotList);
                Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(d, m, out _));
                // Columns 1 and 3 are taken, so 10, 20 and 30 are skipped.
                Assert.Equal(new double[,] { { 1, 100 }, { 2, -200 }, { 3, 300 } }, d.dataPt);

                // The file is read again on each Prepare, so rewriting it changes the data.
                File.WriteAllLines(path, new[] { "  1    10   100", " 2;;-200" });
                Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(d, m, out _));
                // Runs of spaces do not count as extra columns, while " 2;;-200" still yields -200
                // as column 3.
                Assert.Equal(new double[,] { { 1, 100 }, { 2, -200 } }, d.dataPt);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void DataSeriesRefusesTextLinesRaggedColumnsAndMissingFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hT6_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                MVDatasetDefinition d = new MVDatasetDefinition("d_1") { path = Path.Combine(dir, "data.txt"), total_columns = 3, x_column = 1, y_column = 2 };
                MVModel m = NewModel();
                // Without a file the result is FILE_DOES_NOT_EXIST rather than an exception.
                Assert.Equal(MVSinglePlot.MVSinglePlotError.FILE_DOES_NOT_EXIST, Prepare(d, m, out _));

                File.WriteAllLines(d.path, new[] { "x y z", "1 2 3" });
                // A text line that cannot be read as numbers ends in EXCEPTION, with its message
                // in rc, and leaves no drawable data.
                Assert.Equal(MVSinglePlot.MVSinglePlotError.EXCEPTION, Prepare(d, m, out string rc));
                Assert.StartsWith("Exception: ", rc);
                Assert.False(d.hasDrawableData);

                File.WriteAllLines(d.path, new[] { "1 2 3", "4 5", "7 8 9" });
                // The second line has only two values; rows are counted from 1 in the message.
                Assert.Equal(MVSinglePlot.MVSinglePlotError.COLUMNS_IN_FILE_ERROR, Prepare(d, m, out rc));
                Assert.Equal("Anzahl der Spalten nicht konstant! - aufgetreten in Reihe [2]", rc);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void PageComputesItsVisiblePlotsAndDrawsThem()
        {
            using (MVFormMain main = new MVFormMain())
            {
                MVModel m = Model(main);
                // The constant 1 over -2..10 is drawn in red and later located in the bitmap by
                // its color.
                MVFctDefinition one = Function(m, "f_1", "1", "-2", "10", 12);
                one.mvPen.color = "Red";
                MVFctDefinition hidden = Function(m, "f_2", "2", "-2", "10", 12);
                hidden.visible = false;
                // A data series whose file is missing, used to check that one failing plot does
                // not stop the others.
                MVDatasetDefinition missing = new MVDatasetDefinition("d_1") { path = "/nonexistent/d.txt", total_columns = 2, x_column = 1, y_column = 2 };
                missing.mvGraphicNamesList = new List<string> { m.mvGraphics.name };
                m.mvSinglePlotList.AddRange(new MVSinglePlot[] { one, hidden, missing });
                m.adjustGraphicsPlotNames();

                // What a click on the page starts in the background
                Type objType = typeof(MVFormMain).GetNestedType("MVCalculationObjPassed", BindingFlags.NonPublic);
                MVFormGraphics.MVCalculationObjPassed_Base obj = (MVFormGraphics.MVCalculationObjPassed_Base)Activator.CreateInstance(objType,
                    m, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_PICTUREBOX);
                // Runs the page calculation on the test thread, not in the background.
                Call(main, "calcDataForPlots", obj);
                // The hidden f_2 is left out; the missing data series stays in the list but
                // without data, and its error is collected in excStr.
                Assert.Equal(new[] { "f_1", "d_1" }, obj.mvPlotList.ConvertAll(x => x.name));
                Assert.True(one.hasDrawableData);
                Assert.False(missing.hasDrawableData);
                Assert.StartsWith("Fehler [FILE_DOES_NOT_EXIST] in Plot [d_1]:", obj.excStr);

                // pBoxMain_PaintOnClick_Continued's drawing, on a bitmap of the picture box's size
                PictureBox pBox = Field<PictureBox>(main, "pBoxMain");
                int menuH = Field<MenuStrip>(main, "menuStrip1").Height;
                using (Bitmap bmp = new Bitmap(pBox.Width, pBox.Height))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    Call(main, "drawingSetup", g);
                    Call(main, "drawCoordinateSystem", g);
                    Call(main, "drawPlots", g, obj.mvPlotList);
                    Call(main, "drawLegend", g, obj.mvPlotList);
                    // y = 1 on the default axes (y from -2 to 4): yo = max(H/8, menu), 6 units over H - 2*yo
                    double yo = Math.Max(pBox.Height / 8.0, menuH);
                    // Example: H = 400 and menu height 24 give yo = 50 and 300 pixels for 6 units;
                    // y = 1 lies 3 units above -2, so row = 400 - 50 + 12 - 150 = 212.
                    int row = (int)Math.Round(pBox.Height - yo + menuH / 2.0 - 3 * (pBox.Height - 2 * yo) / 6);
                    Color c = bmp.GetPixel(pBox.Width / 2, row);
                    // The pixel in the middle column on that row belongs to the red line of f_1.
                    Assert.Equal(Color.Red.ToArgb(), c.ToArgb());
                }
            }
        }
    }
}
