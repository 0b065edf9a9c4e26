/*
 * Drives the program's own dialogs without showing them modally, then checks both their grids and
 * the model they hand back. It covers the data table and export, coordinate systems and log axes,
 * drawing styles, the legend, the plot overview, local constants, page management, input
 * validation, the calculator, EMF export and the about box. Each fact builds its model with
 * NewModel or takes it from a fresh main window, adds plots through AddFct, sets controls and
 * calls handlers by name through Call. Background calculations need a window handle first, and
 * Pump then waits for their posted continuation. Drawing checks render into a white 600x400 bitmap
 * through Setup and Draw and probe pixel colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    /// <summary>
    /// Each fact makes its own model or main window. The only shared state is the static method
    /// list in MVVarious, which the facts read and copy but never change.
    /// </summary>
    public class PlotTests
    {
        // ---------------------------------------------------------------- helpers

        private static MVFctDefinition AddFct(MVModel m, string name, string fct, double xmin, double xmax, int steps, bool onPage = true)
        {
            // steps counts intervals, not points: xmin 0, xmax 2 and steps 4 give the five rows 0,
            // 0.5, 1, 1.5 and 2 in the export test.
            MVFctDefinition f = new MVFctDefinition(name) { variable = "x", xmin = xmin, xmax = xmax, steps = steps };
            f.mcFct.fctStr = fct;
            // With onPage false the plot names no page, which is why the appearance dialog lists
            // f_2 after the separator.
            if (onPage) f.mvGraphicNamesList.Add(m.mvGraphics.name);
            m.mvSinglePlotList.Add(f);
            // Runs after every addition so the model's page-side name lists take in the new plot
            // before any dialog reads them.
            m.adjustGraphicsPlotNames();
            return f;
        }

        // The handle lets the worker post its continuation. The window is placed at 0,0: Mono
        // cascades every new default-placed window, moving later ones off the screen.
        private static void CreateHandleAtOrigin(Form f)
        {
            // A Location set by code is only honoured when StartPosition is Manual.
            f.StartPosition = FormStartPosition.Manual;
            f.Location = Point.Empty;
            // Reading Handle creates the window handle without showing the form; only that side
            // effect matters, and the local stays unused.
            IntPtr h = f.Handle;
        }

        // ---------------------------------------------------------------- data evaluation and export (job 21)

        // The dialog's own calculation as buttonUpdateOrExport_Click starts it and its continuation
        // ends it, only that the export file is handed in instead of asked for.
        private static string[] ExportLines(MVFormPlotDataAndExportTable dlg, MVModel m, bool header)
        {
            // The calculation object is a private nested type, so it is looked up by name with
            // NonPublic. If it were renamed, GetNestedType would return null and CreateInstance
            // would throw.
            Type objType = dlg.GetType().GetNestedType("MVCalculationObjPassed", BindingFlags.NonPublic);
            // The dialog's currentPlot is the plot chosen in its combo box; it goes to the
            // calculation object through getCopy, in the constructor order model, plot, purpose.
            MVSinglePlot current = Field<MVSinglePlot>(dlg, "currentPlot");
            object obj = Activator.CreateInstance(objType, m, current.getCopy(), MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.EXPORT_TABLE);
            MVFormGraphics.MVCalculationObjPassed_Base b = (MVFormGraphics.MVCalculationObjPassed_Base)obj;
            bool log = Field<CheckBox>(dlg, "checkBoxLogScale").Checked;
            // Only a function can have a log x axis; every other plot kind is calculated on a
            // linear x. The style must be set before calcDataForPlots, which reads it from the
            // passed parameters.
            b.mvCalcParams.cs.xStyle = (current.isFunction() && log) ? MVCoordSys.mvCSStyle.LOGARITHM : MVCoordSys.mvCSStyle.LINEAR;
            // Runs the dialog's calculation on the test thread, so no handle and no pumping are
            // needed for the export path.
            Call(dlg, "calcDataForPlots", obj);
            // A failed calculation leaves its message in excStr. The assertion then throws with
            // that text, which DialogsRefuseInvalidInput matches against the error codes.
            Assert.True(b.excStr.Length == 0, b.excStr);
            // The temp file is deleted in finally even when writing the table fails.
            string path = Path.GetTempFileName();
            try
            {
                using (StreamWriter w = File.CreateText(path))
                {
                    // mvSp is read from the nested object by name. The header flag decides whether
                    // the first line is the column titles, for example "x\tf(x)".
                    Call(dlg, "updateDataGridAndExportData", objType.GetField("mvSp").GetValue(obj), b.mvPlotList, w, header);
                }
                // The file is read only after the writer is disposed, so all written text has been
                // flushed.
                return File.ReadAllLines(path);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void DataExportWritesTableOfFunction()
        {
            // The grid and the export format numbers with the current culture. Invariant culture
            // makes the decimal point a '.' for the expected strings such as "2.25", and finally
            // restores the old culture.
            CultureInfo orgCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                MVModel m = NewModel();
                AddFct(m, "f_1", "x*x", 0, 2, 4);
                // With no plot name handed in (null), the combo box starts on the first plot, f_1.
                using (MVFormPlotDataAndExportTable dlg = new MVFormPlotDataAndExportTable(null, m, m.mvSinglePlotList, null))
                {
                    Assert.Equal("f_1", Field<ComboBox>(dlg, "comboBoxName").SelectedItem);
                    // "berechnen": calculated in the background, shown in the grid
                    CreateHandleAtOrigin(dlg);
                    // The handler serves both buttons; the update button is passed as sender, as a
                    // real click on it would pass it.
                    Call(dlg, "buttonUpdateOrExport_Click", Field<Button>(dlg, "buttonUpdate"), EventArgs.Empty);
                    DataGridView grid = Field<DataGridView>(dlg, "dataGridView");
                    // The rows appear only when the posted continuation has run, so the messages
                    // are pumped until the grid fills.
                    Pump(() => grid.Rows.Count > 0);
                    // Four intervals give five rows.
                    Assert.Equal(5, grid.Rows.Count);
                    // Row 3 is x = 1.5, and column 1 holds 1.5·1.5 = 2.25.
                    Assert.Equal("2.25", grid.Rows[3].Cells[1].Value);
                    Assert.Equal(new[] { "x\tf(x)", "0\t0", "0.5\t0.25", "1\t1", "1.5\t2.25", "2\t4" }, ExportLines(dlg, m, true));
                }

                // 3 digits, log scale from 1 to 100 in two steps, values in dB, no header
                MVFctDefinition f = (MVFctDefinition)m.mvSinglePlotList[0];
                // On a log axis the two steps are spaced by factor, not by distance: 1 to 100
                // gives 1, 10 and 100, because 10 is the geometric mean of 1 and 100.
                f.xmin = 1; f.xmax = 100; f.steps = 2; f.mcFct.fctStr = "x/3";
                // Handing in "f_1" preselects that plot by name.
                using (MVFormPlotDataAndExportTable dlg = new MVFormPlotDataAndExportTable(null, m, m.mvSinglePlotList, "f_1"))
                {
                    // Digits count significant figures: 20·log10(10/3) = 10.457 is written as
                    // 10.5, and 20·log10(1/3) = -9.542 as -9.54.
                    Field<NumericUpDown>(dlg, "numericUpDownDigits").Value = 3;
                    Field<CheckBox>(dlg, "checkBoxLogScale").Checked = true;
                    Field<CheckBox>(dlg, "checkBoxdB").Checked = true;
                    // 20*log10(1/3) = -9.54, 20*log10(10/3) = 10.5, 20*log10(100/3) = 30.5
                    Assert.Equal(new[] { "1\t-9.54", "10\t10.5", "100\t30.5" }, ExportLines(dlg, m, false));
                }
            }
            finally { Thread.CurrentThread.CurrentCulture = orgCulture; }
        }

        // "berechnen": calculated in the background under the wait cursor, which the continuation
        // resets once it has filled the grid.
        private static void UpdateTable(Form dlg)
        {
            // PerformClick only raises Click while the button is enabled and visible on a form
            // that has a handle.
            Field<Button>(dlg, "buttonUpdate").PerformClick();
            // The wait cursor is the only sign that the background calculation and its
            // continuation have ended.
            Pump(() => dlg.Cursor != Cursors.WaitCursor);
        }

        // "Daten/Export...": the table of an equation has one column per checked method; "Definition..."
        // opens the chosen plot's own dialog, what is set there is calculated, and OK hands it to the model.
        [Fact]
        public void DataTableOfDglHasOneColumnPerCheckedMethodAndEditsThePlotInItsDialog()
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                // The main window's own model, so the menu items below work on the same object
                // that the asserts read.
                MVModel m = Model(main);
                // y'' = 2, y(0) = 1, y'(0) = 0
                MVDgl2Gew dgl = new MVDgl2Gew("dgl_1") { xmin = 0, xmax = 1, h = 0.5, x0 = 0 };
                dgl.mcYFct.name = "y";
                // The start values carry the names of y and its first derivative, "y" and "yd1".
                dgl.y0[0] = new MCScalar("y", 1.0);
                dgl.y0[1] = new MCScalar("yd1", 0.0);
                dgl.mcDglFct_px.fctStr = "0";
                dgl.mcDglFct_qx.fctStr = "0";
                dgl.mcDglFct_rx.fctStr = "2";
                // Only Euler is in the equation's method list, so only the Euler check box starts
                // checked.
                dgl.mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isEuler()).getCopy());
                dgl.mvGraphicNamesList.Add(m.mvGraphics.name);
                m.mvSinglePlotList.Add(dgl);
                m.mvSinglePlotList.Add(new MVDatasetDefinition("d_1") { path = "data.txt", total_columns = 3, x_column = 1, y_column = 2 });
                // Answer is given the click that opens "Daten/Export..." and runs the callback on
                // the dialog it opens.
                Form table = Answer(() => Field<ToolStripItem>(main, "calcDataAndExportMenuItem").PerformClick(), dlg =>
                {
                    Assert.True(Field<CheckBox>(dlg, "checkBoxEuler").Checked);
                    // Checking Runge-Kutta in the table adds its column without adding the method
                    // to the equation.
                    Field<CheckBox>(dlg, "checkBoxRungeKutta").Checked = true;
                    UpdateTable(dlg);
                    DataGridView grid = Field<DataGridView>(dlg, "dataGridView");
                    Assert.Equal(new[] { "x", "y Euler", "y Runge-Kutta" }, new[] { grid.Columns[0].HeaderText, grid.Columns[1].HeaderText, grid.Columns[2].HeaderText });
                    // Euler 1, 1, 1.5; Runge-Kutta is exact for it: 1 + x*x
                    Assert.Equal(3, grid.Rows.Count);
                    // Euler with h = 0.5 on y'' = 2: y(0.5) = 1 + 0.5·0 = 1 and y'(0.5) = 0 +
                    // 0.5·2 = 1, then y(1) = 1 + 0.5·1 = 1.5. Runge-Kutta gives 1 + 1·1 = 2.
                    Assert.Equal(new object[] { "1", "1.5", "2" }, new[] { grid.Rows[2].Cells[0].Value, grid.Rows[2].Cells[1].Value, grid.Rows[2].Cells[2].Value });
                    // Runge-Kutta at x = 0.5 gives 1 + 0.25.
                    Assert.Equal("1.25", grid.Rows[1].Cells[2].Value);

                    // the equation opens in "2. Ordnung..."; y'' = 4 set there gives Euler 1, 1, 2
                    Form editor = Answer(() => Field<Button>(dlg, "buttonDefView").PerformClick(), d2 =>
                    {
                        // With r = 4, Euler gives y'(0.5) = 0.5·4 = 2 and y(1) = 1 + 0.5·2 = 2.
                        Field<TextBox>(d2, "textBox_rx").Text = "4";
                        // The edit reaches the model only after both Add and OK; the asserts after
                        // the table dialog closes check the result.
                        Field<Button>(d2, "buttonAdd").PerformClick();
                        Field<Button>(d2, "buttonOk").PerformClick();
                    });
                    Assert.IsType<MVFormDgl2Gew>(editor);
                    // Recalculating in the still-open table picks up the edited equation without
                    // reopening it.
                    UpdateTable(dlg);
                    Assert.Equal("2", grid.Rows[2].Cells[1].Value);

                    // a data series opens in "Datenreihen..."
                    Field<ComboBox>(dlg, "comboBoxName").SelectedItem = "d_1";
                    editor = Answer(() => Field<Button>(dlg, "buttonDefView").PerformClick(), ds =>
                    {
                        Field<TextBox>(ds, "textBoxYColumn").Text = "3";
                        Field<Button>(ds, "buttonAdd").PerformClick();
                        Field<Button>(ds, "buttonOk").PerformClick();
                    });
                    Assert.IsType<MVFormDataset>(editor);
                    // The table's OK is what leaves the edited plots in the model, as the two
                    // asserts below check.
                    Field<Button>(dlg, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormPlotDataAndExportTable>(table);
                Assert.Equal("4", ((MVDgl2Gew)m.mvSinglePlotList[0]).mcDglFct_rx.fctStr);
                Assert.Equal(3, ((MVDatasetDefinition)m.mvSinglePlotList[1]).y_column);
            }
        }

        // ---------------------------------------------------------------- coordinate system (job 25)

        // The page's trafo as MVFormMain.drawingSetup builds it for a 600x400 box, no menu strip.
        private static float[] ToScreen(MVFormGraphics fg, double x, double y)
        {
            // mvTrafo is private and only known here as object, so realToScreen is called by name.
            // It writes the screen coordinates into the passed float array.
            object trafo = Field<object>(fg, "mvTrafo");
            float[] sc = new float[2];
            Call(trafo, "realToScreen", new double[] { x, y }, sc);
            return sc;
        }

        /// <summary>
        /// The box is disposed on return; the tests use only the transformation that drawingSetup
        /// has already built for 600x400.
        /// </summary>
        private static MVFormGraphics Setup(MVGraphics page)
        {
            using (PictureBox box = new PictureBox { Width = 600, Height = 400 })
            {
                MVFormGraphics fg = new MVFormGraphics(page, box);
                fg.drawingSetup(0);
                return fg;
            }
        }

        // What draw paints with the page's setup for a 600x400 box, on a white bitmap (the caller disposes it).
        private static Bitmap Draw(MVGraphics page, Action<MVFormGraphics, Graphics> draw)
        {
            // The bitmap is cleared to white, so any other colour found in it was drawn by the
            // callback.
            Bitmap bmp = new Bitmap(600, 400);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // Each call builds a fresh MVFormGraphics from the page's current settings, so
                // changes to the page made between draws take effect.
                draw(Setup(page), g);
            }
            return bmp;
        }

        [Fact]
        public void CoordSysGoesToChosenPagesAndLogAxisMapsDecadesEvenly()
        {
            MVModel m = NewModel();
            // With the default page there are three pages, in the order the grid rows show them.
            m.mvGraphicsList.Add(new MVGraphics("Grafik_2"));
            m.mvGraphicsList.Add(new MVGraphics("Grafik_3"));
            // MVFormCosys starts with the current page and lets MVFormPlotGraphics pick more
            List<string> checkedGraphics = new List<string> { m.mvGraphics.name };
            // The dialog changes checkedGraphics in place; after OK it holds only the pages left
            // checked.
            using (MVFormPlotGraphics pick = new MVFormPlotGraphics(m.mvGraphicsList, string.Empty, checkedGraphics))
            {
                DataGridView grid = Field<DataGridView>(pick, "dataGridView");
                // Only the current page, which MVFormCosys starts with, is checked at the start.
                Assert.Equal(new object[] { true, false, false }, new[] { grid.Rows[0].Cells[0].Value, grid.Rows[1].Cells[0].Value, grid.Rows[2].Cells[0].Value });
                grid.Rows[0].Cells[0].Value = false;
                grid.Rows[2].Cells[0].Value = true;
                // The handler is called directly because the dialog is never shown; it still sets
                // DialogResult.
                Call(pick, "buttonOk_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, pick.DialogResult);
            }
            Assert.Equal(new[] { "Grafik_3" }, checkedGraphics);

            // what MVFormCosys.buttonOk_Click hands to each chosen page
            MVCoordSys csNew = new MVCoordSys { xmin = 1, xmax = 100, ymin = -1, ymax = 1, grid_xstart = 1, xStyle = MVCoordSys.mvCSStyle.LOGARITHM };
            csNew.x0[0] = 1;
            foreach (string grName in checkedGraphics)
            {
                MVGraphics gr = m.mvGraphicsList.Find(x => x.name == grName);
                // A page whose system already equals csNew is not written at all.
                if (csNew.differsFrom(gr.cs)) csNew.copyTo(gr.cs);
            }
            // The first page was unchecked, so it keeps its linear x axis.
            Assert.Equal(MVCoordSys.mvCSStyle.LINEAR, m.mvGraphicsList[0].cs.xStyle);
            Assert.False(csNew.differsFrom(m.mvGraphicsList[2].cs));
            // copyTo gives the page its own x0 array, so a later change to csNew's array leaves
            // the page alone.
            Assert.NotSame(csNew.x0, m.mvGraphicsList[2].cs.x0);

            // box 600 wide: margins 50, so 1 -> 50, 10 -> 300, 100 -> 550; y -1..1 over 400-2*50
            MVFormGraphics fg = Setup(m.mvGraphicsList[2]);
            Assert.Equal(new[] { 50f, 350f }, ToScreen(fg, 1, -1));
            Assert.Equal(new[] { 300f, 200f }, ToScreen(fg, 10, 0));
            Assert.Equal(new[] { 550f, 50f }, ToScreen(fg, 100, 1));
            // There is no logarithm of -1, so the x coordinate comes back as NaN.
            Assert.True(float.IsNaN(ToScreen(fg, -1, 0)[0]));
            // 20 grid lines for two decades: ten per decade (delta only switches the grid on)
            Assert.Equal(20.0, m.mvGraphicsList[2].cs.getNrOfGrid_xLines(), 9);

            // grid: on log x a line at every 1..9 of each decade, on dB y one every 10 dB (factor √10)
            MVGraphics page = m.mvGraphicsList[2];
            // Two decades on y as well, over 300 pixels: 150 pixels per decade.
            page.cs.ymin = 1; page.cs.ymax = 100; page.cs.grid_ystart = 1; page.cs.x0[1] = 1;
            page.cs.yStyle = MVCoordSys.mvCSStyle.LOGARITHM;
            page.cs.yStyle_dB = true;
            using (Bitmap bmp = Draw(page, (pg, g) => pg.drawCoordinateSystem(g)))
            {
                // DarkGray is compared by exact ARGB, so only pixels of that exact colour count,
                // not blends of it.
                Func<Rectangle, bool> grid = r => HasColorInRect(bmp, r, Color.DarkGray);
                // looked at between the lines of the other axis: x = 2 -> 50 + 250*log10(2) = 125,
                // nothing between 5 (225) and 6 (244); y: 1 -> 350, √10 -> 275, nothing at 2 (305)
                Assert.True(grid(new Rectangle(124, 210, 3, 60)));
                // The lines for 5 and 6 fall at 224.7 and 244.5; 230..239 lies between them.
                Assert.False(grid(new Rectangle(230, 210, 10, 60)));
                // √10 is half a decade: 350 - 150·0.5 = 275, inside 274..276.
                Assert.True(grid(new Rectangle(380, 274, 35, 3)));
                // 2 would be at 350 - 150·0.301 = 304.8; with dB there is no line there, so
                // 290..319 stays clear.
                Assert.False(grid(new Rectangle(380, 290, 35, 30)));
            }

            // the default page stays linear: -2..10 over 500 pixels
            fg = Setup(m.mvGraphicsList[0]);
            // x -2..10 over 500 pixels. y = 1 at 200 and y = 4 at 50 give 50 pixels per unit, so
            // the default y range runs from -2 to 4.
            Assert.Equal(new[] { 50f, 200f }, ToScreen(fg, -2, 1));
            Assert.Equal(new[] { 550f, 50f }, ToScreen(fg, 10, 4));
        }

        // ---------------------------------------------------------------- drawing styles (job 23), legend (job 24)

        private static MVSinglePlot.MVSinglePlotError Prepare(MVModel m, MVSinglePlot p)
        {
            // The error text is discarded; callers check only the returned code.
            return p.prepareSinglePlot(new MVSinglePlot.MVCalcParams(m, m.mvGraphics), out string _);
        }

        /// <summary>
        /// Right and Bottom are exclusive, so a rectangle of width 3 probes exactly three columns.
        /// </summary>
        private static bool HasColorInRect(Bitmap bmp, Rectangle r, Color c)
        {
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb()) return true;
            return false;
        }

        [Fact]
        public void StyleSetInAppearanceDialogIsThePenDrawn()
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                MVModel m = Model(main);
                // f_1 and f_2 each draw a constant line over -2..10 in 12 steps.
                AddFct(m, "f_1", "1", -2, 10, 12);
                AddFct(m, "f_2", "2", -2, 10, 12, onPage: false);
                Form opened = Answer(() => Field<ToolStripItem>(main, "graphicsApperanceMenuItem").PerformClick(), dlg =>
                {
                    ComboBox names = Field<ComboBox>(dlg, "comboBoxName");
                    // plots of the current page first, then the separator, then the others
                    Assert.Equal(new object[] { "f_1", "--------------------", "f_2" }, new[] { names.Items[0], names.Items[1], names.Items[2] });
                    Assert.Equal("Blue", Field<ComboBox>(dlg, "comboBoxColor").SelectedItem);
                    Field<ComboBox>(dlg, "comboBoxColor").SelectedItem = "Red";
                    // The width is read as an expression, so "1+2" becomes 3.
                    Field<TextBox>(dlg, "textBoxWidth").Text = "1+2";
                    Field<Button>(dlg, "buttonSet").PerformClick();
                    // Set changes only the dialog's working copy; the model still has Blue until
                    // OK.
                    Assert.Equal("Blue", m.mvSinglePlotList[0].mvPen.color);
                    Field<Button>(dlg, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormAppearance>(opened);
                MVPen pen = m.mvSinglePlotList[0].mvPen;
                Assert.Equal("Red", pen.color);
                Assert.Equal(3f, pen.width);

                // y = 1 on the default page lies on row 200 of a 600x400 box
                Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, Prepare(m, m.mvSinglePlotList[0]));
                using (Bitmap bmp = Draw(m.mvGraphics, (pg, g) => pg.drawSinglePlot(g, m.mvSinglePlotList[0])))
                {
                    // From the default page's mapping, y = 1 is row 200. A width of 3 covers rows
                    // 200 and 201 but not 205.
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(300, 200).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(300, 201).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(300, 205).ToArgb());
                }
            }
        }

        [Fact]
        public void PlotStyleOfMethodAndAdditionalFunctionReachesTheDrawnCurves()
        {
            MVModel m = NewModel();
            MVDgl1Gew dgl = new MVDgl1Gew("dgl_1");
            dgl.mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isEuler()).getCopy());
            dgl.mvMethodList.Add(MVVarious.mvDglMethodList.Find(x => x.isRungeKutta()).getCopy());
            // yH is of the computed homogeneous solution type and so does not appear in the method
            // combo box below; z does.
            dgl.mvAddFctList.Add(new MVAddDglFct("yH") { mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_HOM_SOL });
            dgl.mvAddFctList.Add(new MVAddDglFct("z") { mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT });
            m.mvSinglePlotList.Add(dgl);

            // as MVFormPlotOverview.callAddFctsAppearanceDialog opens it for the function "z"
            MVSinglePlot[] slot = { dgl };
            using (MVFormAppearancePlot dlg = new MVFormAppearancePlot(null, m, slot, "z"))
            {
                ComboBox methods = Field<ComboBox>(dlg, "comboBoxMethod");
                // methods, separator, then only the drawable additional functions
                Assert.Equal(new object[] { "Euler Polygonzug", "Runge-Kutta", "--------------------", "z" }, methods.Items.Cast<object>().ToArray());
                // Opened for "z", the dialog starts at index 3, the entry after the two methods
                // and the separator.
                Assert.Equal(3, methods.SelectedIndex);
                Field<ComboBox>(dlg, "comboBoxColor").SelectedItem = "Green";
                Call(dlg, "buttonSet_Click", null, EventArgs.Empty);
                // Index 1 is Runge-Kutta; the next Set gives that method's pen crosses and width
                // 2.
                methods.SelectedIndex = 1;
                Field<ComboBox>(dlg, "comboBoxCurve").SelectedItem = "crosses";
                Field<TextBox>(dlg, "textBoxWidth").Text = "2";
                Call(dlg, "buttonSet_Click", null, EventArgs.Empty);
                // the plot handed in stays as it is until OK
                Assert.Equal(MVPen.MVCurveStyle.MVLINEAR, dgl.mvMethodList[1].mvPen.curveStyle);
                Call(dlg, "buttonOk_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            MVDgl1Gew changed = (MVDgl1Gew)slot[0];
            // OK put a new plot into the slot instead of changing dgl.
            Assert.NotSame(dgl, changed);
            Assert.Equal("Green", changed.mvAddFctList[1].mvPen.color);
            // MVFormMain.createLocalPlotList draws each method through a copy carrying its pen
            MVDgl1Gew rk = new MVDgl1Gew(changed, MVDglMethod.MVMethodType.RUNGE_KUTTA);
            Assert.Equal(MVPen.MVCurveStyle.MVCROSSES, rk.mvPen.curveStyle);
            Assert.Equal(2f, rk.mvPen.width);
            Assert.Equal("Green", rk.mvAddFctList.Single().mvPen.color);
            // Euler was never set, so its pen is the same as the one it had before the dialog.
            Assert.False(new MVDgl1Gew(changed, MVDglMethod.MVMethodType.EULER).mvPen.isDifferentFrom(dgl.mvMethodList[0].mvPen));

            // only an array of exactly one plot is accepted
            Assert.Throws<Exception>(() => new MVFormAppearancePlot(null, m, new MVSinglePlot[0], string.Empty));
        }

        [Fact]
        public void LegendIsDrawnOnlyWhenShownOnThePageAndActiveForThePlot()
        {
            MVModel m = NewModel();
            MVFctDefinition f = AddFct(m, "f_1", "1", -2, 10, 12);
            // Green marks the line sample, which is the only thing the probe below looks for.
            f.mvPen.color = "Green";
            Prepare(m, f);
            List<MVSinglePlot> plots = new List<MVSinglePlot> { f };
            // box 600x400: the legend's top right corner sits 10 pixels inside (xmax, ymax) = (550, 50);
            // its line sample starts 7 pixels inside the 170 wide box
            Rectangle sample = new Rectangle(550 - 10 - 170 + 7, 60, 20, 40);
            // Each call renders anew, so every assert sees the page and legend settings as they
            // are at that moment.
            Func<bool> drawn = () =>
            {
                using (Bitmap bmp = Draw(m.mvGraphics, (pg, g) => pg.drawLegend(g, plots)))
                    return HasColorInRect(bmp, sample, Color.Green);
            };

            // what the legend dialogs' OK handlers set: the page's settings and the plot's legend data
            f.mvLegend = new MVLegendData(true, "$y von x", 0);
            Assert.False(drawn());
            m.mvGraphics.mvSettings.legendVisible = true;
            Assert.True(drawn());
            f.mvLegend.active = false;
            Assert.False(drawn());
        }

        // ---------------------------------------------------------------- plot overview (job 18)

        private static void EditCell(Form dlg, string gridName, int row, int col, object value)
        {
            // Setting Value by code does not end an edit, so the grid's CellEndEdit handler is
            // called by hand to apply the new value.
            DataGridView grid = Field<DataGridView>(dlg, gridName);
            grid.Rows[row].Cells[col].Value = value;
            Call(dlg, gridName + "_CellEndEdit", grid, new DataGridViewCellEventArgs(col, row));
        }

        private static string[] Column(DataGridView grid, int col)
        {
            string[] s = new string[grid.Rows.Count];
            // An empty cell gives null rather than an empty string.
            for (int i = 0; i < s.Length; i++) s[i] = grid.Rows[i].Cells[col].Value?.ToString();
            return s;
        }

        // "Plot-Übersicht...": a double-click opens a plot's own dialog, a data series in "Datenreihen...";
        // plots are copied, moved, renamed, hidden and deleted on copies, and OK hands them to the model.
        [Fact]
        public void PlotOverviewCopiesRenamesMovesHidesDeletesAndHandsBackOnOk()
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                MVModel m = Model(main);
                // The constant k is what makes the function's cell read "f(x)=k*x".
                m.mcScalarList.Add(new MCScalar("k", 2.0));
                AddFct(m, "f_1", "k*x", 0, 1, 1);
                m.mvSinglePlotList.Add(new MVDatasetDefinition("d_1") { path = "data.txt", total_columns = 2, x_column = 1, y_column = 2 });
                // The dialog swaps in its own copy of the constants while it is open; this
                // reference is used to check that the original comes back.
                List<MCScalar> orgScalars = m.mcScalarList;
                Form opened = Answer(() => Field<ToolStripItem>(main, "defPlotOverviewMenuItem").PerformClick(), dlg =>
                {
                    DataGridView grid = Field<DataGridView>(dlg, "dataGridViewPlots");
                    Assert.Equal(new[] { "f_1", "d_1" }, Column(grid, 0));
                    Assert.Equal(new[] { "f(x)=k*x", "file: data.txt" }, Column(grid, 3));
                    // sub-dialogs opened from here see the dialog's copy of the constants
                    Assert.NotSame(orgScalars, m.mcScalarList);

                    // The event arguments take column, then row: row 1 is the data series d_1.
                    Form editor = Answer(() => Call(dlg, "dataGridViewPlots_CellDoubleClick", grid, new DataGridViewCellEventArgs(0, 1)), ds =>
                    {
                        Field<TextBox>(ds, "textBoxFilename").Text = "other.txt";
                        Field<Button>(ds, "buttonAdd").PerformClick();
                        Field<Button>(ds, "buttonOk").PerformClick();
                    });
                    Assert.IsType<MVFormDataset>(editor);
                    // The overview's row shows the dataset edit at once.
                    Assert.Equal("file: other.txt", grid.Rows[1].Cells[3].Value);

                    SelectRow(grid, 0);
                    // The copy is inserted below the selected row, named with " - Kopie", and
                    // becomes the current row.
                    Call(dlg, "contextMenuItemPlotOverview_Click", Field<ToolStripMenuItem>(dlg, "contextMenuItemPlotCopy"), EventArgs.Empty);
                    Assert.Equal(new[] { "f_1", "f_1 - Kopie", "d_1" }, Column(grid, 0));
                    Assert.Equal(1, grid.CurrentRow.Index);
                    Call(dlg, "buttonMovePlotUpOrDown_Click", Field<Button>(dlg, "buttonMoveDownPlot"), EventArgs.Empty);
                    Assert.Equal(new[] { "f_1", "d_1", "f_1 - Kopie" }, Column(grid, 0));
                    // Row 1 is d_1; the name "  g " is trimmed to "g".
                    EditCell(dlg, "dataGridViewPlots", 1, 0, "  g ");
                    // Column 1 is visibility: the copy is hidden.
                    EditCell(dlg, "dataGridViewPlots", 2, 1, false);
                    SelectRow(grid, 0);
                    // Delete removes the selected f_1. The model still holds two plots with f_1
                    // first, because every change so far was made on copies.
                    Call(dlg, "MVFormPlotOverview_KeyDown", grid, new KeyEventArgs(Keys.Delete));
                    Assert.Equal(new[] { "g", "f_1 - Kopie" }, Column(grid, 0));
                    Assert.Equal(2, m.mvSinglePlotList.Count);
                    Assert.Equal("f_1", m.mvSinglePlotList[0].name);

                    Field<Button>(dlg, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormPlotOverview>(opened);
                // After OK the model holds its original constants list again.
                Assert.Same(orgScalars, m.mcScalarList);
                Assert.Equal(new[] { "g", "f_1 - Kopie" }, m.mvSinglePlotList.ConvertAll(x => x.name));
                Assert.Equal("other.txt", ((MVDatasetDefinition)m.mvSinglePlotList[0]).path);
                Assert.True(m.mvSinglePlotList[0].visible);
                Assert.False(m.mvSinglePlotList[1].visible);
                // The copy keeps the function string of f_1.
                Assert.Equal("k*x", ((MVFctDefinition)m.mvSinglePlotList[1]).mcFct.fctStr);
                // the main window then brings the page's plot names in line: the copy, not f_1
                Assert.Equal(new[] { "f_1 - Kopie" }, m.mvGraphics.mvPlotNamesList);
            }
        }

        [Fact]
        public void PlotOverviewEditsTheAdditionalFunctionsOfTheSelectedEquation()
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                MVModel m = Model(main);
                AddFct(m, "f_1", "x", 0, 1, 1);
                MVDgl1Gew dgl = new MVDgl1Gew("dgl_1");
                dgl.mvAddFctList.Add(new MVAddDglFct("u") { mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT });
                // u starts visible by default, while v of the computed type is hidden explicitly.
                dgl.mvAddFctList.Add(new MVAddDglFct("v") { mvAddFctType = MVAddDglFct.MVAddFctType.COMPUTED_HOM_SOL, visible = false });
                dgl.mvAddFctList[0].mcFct.fctStr = "2*y";
                m.mvSinglePlotList.Add(dgl);
                Form opened = Answer(() => Field<ToolStripItem>(main, "defPlotOverviewMenuItem").PerformClick(), dlg =>
                {
                    DataGridView plots = Field<DataGridView>(dlg, "dataGridViewPlots");
                    DataGridView adds = Field<DataGridView>(dlg, "dataGridViewAddFcts");
                    // Selecting the equation's row fills the second grid with its additional
                    // functions.
                    SelectRow(plots, 1);
                    Assert.Equal(new[] { "u", "v" }, Column(adds, 0));
                    Assert.Equal(new[] { "True", "False" }, Column(adds, 1));
                    Assert.Equal("2*y", adds.Rows[0].Cells[3].Value);

                    SelectRow(adds, 0);
                    Call(dlg, "contextMenuItemAddFctOverview_Click", Field<ToolStripMenuItem>(dlg, "contextMenuItemAddFctCopy"), EventArgs.Empty);
                    Assert.Equal(new[] { "u", "u - Kopie", "v" }, Column(adds, 0));
                    Call(dlg, "buttonMoveAddFctUpOrDown_Click", Field<Button>(dlg, "buttonMoveDownAddFct"), EventArgs.Empty);
                    Assert.Equal(new[] { "u", "v", "u - Kopie" }, Column(adds, 0));
                    // Row 2 is "u - Kopie", renamed to w; row 1 is v, now made visible.
                    EditCell(dlg, "dataGridViewAddFcts", 2, 0, "w");
                    EditCell(dlg, "dataGridViewAddFcts", 1, 1, true);
                    SelectRow(adds, 0);
                    // Deleting u leaves v and w.
                    Call(dlg, "MVFormPlotOverview_KeyDown", adds, new KeyEventArgs(Keys.Delete));
                    Assert.Equal(new[] { "v", "w" }, Column(adds, 0));
                    // a plain function has no additional functions to show
                    SelectRow(plots, 0);
                    Assert.Equal(0, adds.Rows.Count);
                    // The equation in the model is unchanged until OK.
                    Assert.Equal(new[] { "u", "v" }, dgl.mvAddFctList.ConvertAll(x => x.name));

                    Field<Button>(dlg, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormPlotOverview>(opened);
                List<MVAddDglFct> result = ((MVDglGew)m.mvSinglePlotList[1]).mvAddFctList;
                Assert.Equal(new[] { "v", "w" }, result.ConvertAll(x => x.name));
                Assert.True(result[0].visible);
                // w came from copying u, so it keeps u's function "2*y".
                Assert.Equal("2*y", result[1].mcFct.fctStr);
            }
        }

        [Fact]
        public void LocalConstantsOfAnAdditionalFunctionAreEditedOnCopiesAndHandedBackOnOk()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("g", 9.81));
            MVDgl1Gew dgl = new MVDgl1Gew("dgl_1");
            MVAddDglFct add = new MVAddDglFct("z") { mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT };
            add.mcFct.fctStr = "a*y+x";
            // x is also the equation's variable, which matters for the in-use rule below.
            add.mcScalarList.Add(new MCScalar("a", 3.0));
            add.mcScalarList.Add(new MCScalar("b", 5.0));
            add.mcScalarList.Add(new MCScalar("x", 1.0));
            dgl.mvAddFctList.Add(add);
            // Kept to check that after OK the function still holds this same list object.
            List<MCScalar> addScalars = add.mcScalarList;

            // as MVFormPlotOverview.callAddFctsConstantsDefinitionsDialog opens it
            List<MVSinglePlot> mvSPorg = new List<MVSinglePlot> { add, dgl };
            using (MVFormConstantsLocal dlg = new MVFormConstantsLocal(null, m, mvSPorg, add.mcScalarList, m.mcScalarList))
            {
                Assert.Equal("lokale Liste von z", dlg.Text);
                // Load fills the grid; it is called directly since the dialog is not shown.
                Call(dlg, "MVConstantsForm_Load", null, EventArgs.Empty);
                DataGridView grid = Field<DataGridView>(dlg, "dataGridView");
                // The built-in pi and e come first and are read-only; the function's own constants
                // follow.
                Assert.Equal(new[] { "pi, π", "e", "a", "b", "x" }, Column(grid, 0));
                Assert.Equal("3", grid.Rows[2].Cells[1].Value);
                Assert.True(grid.Rows[0].ReadOnly);
                // rows are coloured by use: a is used by the function, b is not, and x is the
                // equation's own variable (Mono shares one row style, so the rule is checked itself)
                Assert.Equal(new[] { true, false, false }, new[] { "a", "b", "x" }.Select(k => add.isAsLocalConstantInUse(k, dgl)));

                SelectRow(grid, 3);
                // Row 3 is b, which is deleted from the grid.
                Call(dlg, "buttonDelete_Click", null, EventArgs.Empty);
                // the built-in constants cannot be deleted
                SelectRow(grid, 1);
                // Row 1 is the built-in e; the delete leaves it in place.
                Call(dlg, "buttonDelete_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "pi, π", "e", "a", "x" }, Column(grid, 0));
                // The function's list still has three entries, since deletions apply only on OK.
                Assert.Equal(3, add.mcScalarList.Count);

                Call(dlg, "buttonOk_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            // the overview then takes the function back but keeps the new constants list
            List<MCScalar> sdl = add.mcScalarList;
            ((MVAddDglFct)mvSPorg[0]).copyTo(add);
            // Restoring the list keeps the constants the dialog changed while the rest of the
            // function comes from the copy.
            add.mcScalarList = sdl;
            Assert.Same(addScalars, add.mcScalarList);
            Assert.Equal(new[] { "a", "x" }, add.mcScalarList.ConvertAll(x => x.name));
            Assert.Equal("a*y+x", add.mcFct.fctStr);
            // Only the global g is in the model's list; local constants never go there.
            Assert.Single(m.mcScalarList);

            // a constants list for anything but (additional function, its equation) is refused
            Exception e = Assert.Throws<Exception>(() => new MVFormConstantsLocal(null, m, new List<MVSinglePlot> { dgl, add }, add.mcScalarList, null));
            // The refusal names the number of plots handed in.
            Assert.Contains("ListCount: [2]", e.Message);
        }

        // ---------------------------------------------------------------- pages (job 26)

        private static void SelectRow(DataGridView grid, int row)
        {
            // Setting CurrentCell makes that row the grid's current, selected row.
            grid.CurrentCell = grid.Rows[row].Cells[0];
        }

        [Fact]
        public void DeletedPageTakesItsPlotAssignmentsWithIt()
        {
            MVModel m = NewModel();
            AddFct(m, "f_1", "1", 0, 1, 1);
            AddFct(m, "f_2", "2", 0, 1, 1);
            using (MVFormGraphicsAdmin dlg = new MVFormGraphicsAdmin(null, m))
            {
                // Load fills both grids; called without showing the form, since Mono raises
                // SelectionChanged for a new row before its values are set
                Call(dlg, "MVFormGraphicsAdmin_Load", null, EventArgs.Empty);
                DataGridView pages = Field<DataGridView>(dlg, "dataGridViewGraphics");
                DataGridView plots = Field<DataGridView>(dlg, "dataGridViewPlots");
                // Both functions start on the one page, so both rows are checked.
                Assert.Equal(new object[] { true, true }, new[] { plots.Rows[0].Cells[0].Value, plots.Rows[1].Cells[0].Value });

                // insert "Grafik_2" below the current page, show f_2 there, insert "Grafik_3"
                Call(dlg, "buttonInsert_Click", null, EventArgs.Empty);
                Assert.Equal("Grafik_2", pages.Rows[1].Cells[0].Value);
                Assert.Equal(new object[] { false, false }, new[] { plots.Rows[0].Cells[0].Value, plots.Rows[1].Cells[0].Value });
                plots.Rows[1].Cells[0].Value = true;
                // Grafik_3 goes below Grafik_2, at row 2, and f_1 is checked for it.
                Call(dlg, "buttonInsert_Click", null, EventArgs.Empty);
                Assert.Equal("Grafik_3", pages.Rows[2].Cells[0].Value);
                plots.Rows[0].Cells[0].Value = true;

                // move Grafik_3 to the top, then delete Grafik_1 (now second)
                Call(dlg, "buttonMoveGraphicsUpOrDown_Click", Field<Button>(dlg, "buttonMoveUpGraphics"), EventArgs.Empty);
                // Two moves up take Grafik_3 from row 2 to row 0.
                Call(dlg, "buttonMoveGraphicsUpOrDown_Click", Field<Button>(dlg, "buttonMoveUpGraphics"), EventArgs.Empty);
                Assert.Equal(new object[] { "Grafik_3", "Grafik_1", "Grafik_2" }, new[] { pages.Rows[0].Cells[0].Value, pages.Rows[1].Cells[0].Value, pages.Rows[2].Cells[0].Value });
                SelectRow(pages, 1);
                // Mono raises SelectionChanged for a selected row before removing it, when the page
                // is already gone from the list (.NET raises it afterwards, for the new current row)
                pages.ClearSelection();
                Call(dlg, "buttonDelete_Click", null, EventArgs.Empty);
                // Now Grafik_2 is at row 1: only f_2 is checked for it.
                SelectRow(pages, 1);
                Assert.Equal(new object[] { false, true }, new[] { plots.Rows[0].Cells[0].Value, plots.Rows[1].Cells[0].Value });
                // (Close disposes a form not shown modally; Mono's grid then clears its selection)
                pages.ClearSelection();
                Call(dlg, "buttonOk_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            // what MVFormMain.GraphicsManagementMenuItem_Click does after OK
            m.adjustPlotsGraphicsNames();
            Assert.Equal(new[] { "Grafik_3", "Grafik_2" }, m.mvGraphicsList.ConvertAll(x => x.name));
            // The page selected last becomes the current page.
            Assert.Equal("Grafik_2", m.mvGraphics.name);
            Assert.Equal(new[] { "Grafik_3" }, m.mvSinglePlotList[0].mvGraphicNamesList);
            Assert.Equal(new[] { "Grafik_2" }, m.mvSinglePlotList[1].mvGraphicNamesList);
        }

        // ---------------------------------------------------------------- error paths the dialogs check

        private static string Validate(Form dlg)
        {
            // validationCheck returns its message through an out parameter, which reflection
            // writes back into args[0].
            object[] args = { null };
            Call(dlg, "validationCheck", args);
            return (string)args[0];
        }

        [Fact]
        public void DialogsRefuseInvalidInput()
        {
            using (MVFormMain main = new MVFormMain())
            {
                main.Show();
                MVModel m = Model(main);
                MVFctDefinition f = AddFct(m, "f_1", "x", 0, 10, 10);

                // drawing style: a width outside [0, 25] or unreadable, no colour chosen
                Form opened = Answer(() => Field<ToolStripItem>(main, "graphicsApperanceMenuItem").PerformClick(), dlg =>
                {
                    // An empty message means every input is valid.
                    Assert.Equal(string.Empty, Validate(dlg));
                    Field<TextBox>(dlg, "textBoxWidth").Text = "26";
                    Assert.Equal("- Breite nicht im gültigen Bereich [0, 25]!\r\n", Validate(dlg));
                    Field<TextBox>(dlg, "textBoxWidth").Text = "2*q";
                    // Only the start is fixed; the text after the error code can vary.
                    Assert.StartsWith("- Formatfehler bei der Breite! \t- ErrorCode [NOT_READABLE]", Validate(dlg));
                    Field<TextBox>(dlg, "textBoxWidth").Text = "1";
                    // Index -1 leaves no colour chosen.
                    Field<ComboBox>(dlg, "comboBoxColor").SelectedIndex = -1;
                    Assert.Equal("- Keine gültige Farbe!\r\n", Validate(dlg));
                });
                Assert.IsType<MVFormAppearance>(opened);

                // table: a log scale needs xmin > 0, and at most 5000 steps are calculated
                using (MVFormPlotDataAndExportTable dlg = new MVFormPlotDataAndExportTable(null, m, m.mvSinglePlotList, "f_1"))
                {
                    Field<CheckBox>(dlg, "checkBoxLogScale").Checked = true;
                    // f_1 starts at xmin 0, which is not allowed on a log axis. The failure
                    // surfaces through the excStr assertion inside ExportLines.
                    Exception e = Assert.ThrowsAny<Exception>(() => ExportLines(dlg, m, true));
                    Assert.Contains("Fehler [LOG_SCALE_BUT_NEGATIVE_DATA] in Plot [f_1]", e.Message);
                }
                // One step above the 5000 limit.
                f.steps = 5001;
                using (MVFormPlotDataAndExportTable dlg = new MVFormPlotDataAndExportTable(null, m, m.mvSinglePlotList, "f_1"))
                {
                    Exception e = Assert.ThrowsAny<Exception>(() => ExportLines(dlg, m, true));
                    Assert.Contains("Fehler [TOO_MANY_STEPS_ERROR] in Plot [f_1]", e.Message);
                }
            }

            // names given in the overview and the page management
            string rc = string.Empty;
            // The separator the combo boxes use cannot be a plot name, so it cannot be taken for a
            // plot.
            Assert.False(MVExpression.isValidPlotName("--------------------", ref rc));
            // Plot names may be at most 36 characters long, page names at least 48.
            Assert.False(MVExpression.isValidPlotName(new string('a', 37), ref rc));
            Assert.True(MVExpression.isValidPlotName(new string('a', 36), ref rc));
            Assert.False(MVExpression.isValidGraphicsName(string.Empty, ref rc));
            Assert.True(MVExpression.isValidGraphicsName(new string('a', 48), ref rc));

            // coordinate system: no grid without a positive delta or on a log axis ending at or below 0
            MVCoordSys cs = new MVCoordSys { grid_xdelta = 0 };
            // -1 signals that no grid is drawn.
            Assert.Equal(-1.0, cs.getNrOfGrid_xLines());
            cs = new MVCoordSys { yStyle = MVCoordSys.mvCSStyle.LOGARITHM, ymax = -1 };
            Assert.Equal(-1.0, cs.getNrOfGrid_yLines());
        }

        // ---------------------------------------------------------------- calculator (job 22)

        // MVFormCalculator (WPF): getDataItem evaluates the variable's value with the model's
        // constants, buttonDoCalculation_Click puts it into a copy of them and evaluates the function.
        private static MCSymTab Calculate(MVModel m, string fct, string variable, string value)
        {
            // Works on copies so the model's constants keep their values, as checked after the
            // first calculation.
            List<MCScalar> local = m.mcScalarList.ConvertAll(x => x.getCopy());
            // The variable's value is evaluated with the model's constants: "k+1" with k = 2 gives
            // 3.
            MCScalar x0 = new MCExpressionEval(m.mcScalarList, null, null).eval(MVExpression.prepareForProcessing(value)).mcScalar;
            // The name is trimmed, so " x " becomes "x".
            x0.name = MVExpression.getPreparedNameString(variable);
            MCScalar found = local.Find(x => x.name == x0.name);
            // An existing constant of that name, here x = 100, is overwritten in the copy;
            // otherwise the variable is added.
            if (found != null) x0.copyTo(found); else local.Add(x0);
            // With x = 3 and k = 2: 2·3·3 + 1 = 19.
            return new MCExpressionEval(local, null, null).eval(new MCFct("calc", MVExpression.prepareForProcessing(fct)));
        }

        [Fact]
        public void CalculatorEvaluatesWithConstantsAndVariable()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("k", 2.0));
            m.mcScalarList.Add(new MCScalar("x", 100.0));
            // the variable's value may use the constants and hides a constant of the same name
            MCSymTab r = Calculate(m, "k * x*x + 1", " x ", "k+1");
            Assert.True(r.isRealScalar());
            Assert.Equal("19", MVExpression.getValueString(r.mcScalar.d_value, null));
            Assert.Equal(100.0, m.mcScalarList[1].d_value);
            // a complex result is shown as real and imaginary part
            r = Calculate(m, "sqrt(x)", "x", "-4");
            Assert.True(r.isComplexScalar());
            Assert.Equal(0.0, MCScalar.Re(r.mcScalar), 12);
            Assert.Equal(2.0, MCScalar.Im(r.mcScalar), 12);
        }

        // ---------------------------------------------------------------- EMF export (job 8)

        [Fact]
        public void EmfExportCalculatesThePageAndWritesTheChosenFile()
        {
            // A new Guid in "N" format keeps the name unique, so parallel or earlier runs cannot
            // collide.
            string path = Path.Combine(Path.GetTempPath(), "hT9_export_" + Guid.NewGuid().ToString("N") + ".emf");
            using (MVFormMain main = new MVFormMain())
            {
                // The handle lets the worker post its continuation without showing the window.
                CreateHandleAtOrigin(main);
                // The main window's model is in a private field, read by name.
                MVModel m = Field<MVModel>(main, "_mvModel");
                AddFct(m, "f_1", "x", -2, 10, 12);
                // what EditExportEmfMenuItem_Click_Start hands to the worker once the file is chosen
                Type objType = main.GetType().GetNestedType("MVCalculationObjPassed", BindingFlags.NonPublic);
                MVFormGraphics.MVCalculationObjPassed_Base obj = (MVFormGraphics.MVCalculationObjPassed_Base)Activator.CreateInstance(
                    objType, m, MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFFILE);
                obj.fileName = path;
                // The worker runs on the test thread here; the file name was set beforehand, as
                // the chosen file would be.
                Call(main, "dataCalculationActionWorker", obj);
                Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, obj.rc);
                // The page's one plot must have data, or there would be nothing to draw into the
                // metafile.
                Assert.True(Assert.Single(obj.mvPlotList).hasDrawableData);
                // the worker posts EditExportEmfMenuItem_Click_Continued, which draws into the metafile
                Pump(() => File.Exists(path));
                // Runs any messages still posted, so the continuation ends before the window is
                // disposed.
                Application.DoEvents();
            }
            try
            {
                Assert.True(File.Exists(path));
                // libgdiplus creates the file but does not record into it; Windows writes the EMF
                if (new FileInfo(path).Length > 0)
                {
                    using (System.Drawing.Imaging.Metafile mf = new System.Drawing.Imaging.Metafile(path))
                    {
                        // A header of type EmfPlusDual holds both EMF+ and plain EMF records.
                        Assert.True(mf.GetMetafileHeader().IsEmfPlusDual());
                    }
                }
            }
            finally { File.Delete(path); }
        }

        // ---------------------------------------------------------------- about (job 28)

        [Fact]
        public void AboutBoxOpensWithVersionAndClosesOnOk()
        {
            using (MVFormAbout about = new MVFormAbout())
            {
                string text = Field<TextBox>(about, "textBoxAbout").Text;
                // The text shows the version of the current code as getVersionString formats it.
                Assert.Contains("Version " + MVUpwardPortables.mvVersionNumber_currentCode.getVersionString(), text);
                Call(about, "buttonOk_Click", null, EventArgs.Empty);
                // The OK handler closes the box, and since it was not shown modally, closing also
                // disposes it.
                Assert.True(about.IsDisposed);
            }
        }
    }
}
