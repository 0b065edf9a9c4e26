/*
 * Starts the main window and its dialogs on a real desktop and checks what they show or write
 * back: the first page and menus, pixels painted on the page, the dialog each menu item opens, and
 * the plots and start values that end up in the model. TestModel supplies the shared helpers.
 * Answer is given the action that opens a modal dialog, plus optionally a callback that works that
 * dialog. The tests treat its result as the form that opened, or null when nothing opened.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    /// <summary>
    /// Each test builds its own MVFormMain or dialog and disposes it, so no window state carries
    /// over between tests.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Scans every column and, within it, every row with GetPixel, so the count runs from 0 to
        /// Width*Height; a 100x50 page is 5000 calls.
        /// </summary>
        private static int CountPixels(Bitmap bmp, Func<Color, bool> match)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++) for (int y = 0; y < bmp.Height; y++) if (match(bmp.GetPixel(x, y))) n++;
            return n;
        }

        /// <summary>
        /// All three channels must be below 80: black (0,0,0) counts, while a blue curve pixel such
        /// as (0,0,255) does not.
        /// </summary>
        private static bool Dark(Color c) => c.R < 80 && c.G < 80 && c.B < 80;

        // Jobs 1 and 27: Program runs new MVFormMain(); it shows one page "Grafik_1", the menus, and paints its axes.
        [Fact]
        public void MainWindowStartsWithFirstPageMenusAndDrawnAxes()
        {
            using (MVFormMain f = new MVFormMain())
            {
                f.Show();
                Pump();
                // Controls are looked up by their field names on the form, so renaming a designer
                // field breaks these lookups.
                TabControl tc = Field<TabControl>(f, "tabControlMain");
                Assert.Equal(new[] { "Grafik_1" }, tc.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.True(tc.Enabled);
                Assert.Equal("MVDgl", f.Text);
                Assert.Equal(new[] { "Datei", "Bearbeiten", "Definitionen", "Berechnungen", "Grafik", "Hilfe" },
                             Field<MenuStrip>(f, "menuStrip1").Items.Cast<ToolStripItem>().Select(i => i.Text));

                // Takes the page's first control as its drawing surface; the cast throws
                // InvalidCastException if another control comes first.
                PictureBox pb = (PictureBox)tc.SelectedTab.Controls[0];
                using (Bitmap bmp = new Bitmap(pb.Width, pb.Height))
                {
                    // DrawToBitmap renders the PictureBox off-screen, so this check does not
                    // depend on the window being visible on screen.
                    pb.DrawToBitmap(bmp, new Rectangle(Point.Empty, pb.Size));
                    // More than 500 dark pixels is taken as proof that the axes were painted and
                    // the page is not blank.
                    Assert.True(CountPixels(bmp, Dark) > 500, "axes drawn");
                }
            }
        }

        // Job 27: a click on the page computes its plots in the background and draws them on the page.
        [Fact]
        public void ClickOnPageComputesAndDrawsItsPlots()
        {
            // In the screen's corner (windows shown before are cascaded), so the whole page can be copied from the screen.
            using (MVFormMain f = new MVFormMain { StartPosition = FormStartPosition.Manual, Location = Point.Empty })
            {
                f.Show();
                Pump();
                MVModel m = Model(f);
                // sin(x) on [-1, 10] with 200 steps, tied to the page "Grafik_1" so the page has
                // one plot to compute.
                MVFctDefinition fd = new MVFctDefinition("f_1") { variable = "x", xmin = -1, xmax = 10, steps = 200 };
                fd.mcFct.fctStr = "sin(x)";
                fd.mvGraphicNamesList.Add("Grafik_1");
                m.mvSinglePlotList.Add(fd);
                m.adjustGraphicsPlotNames();

                TabControl tc = Field<TabControl>(f, "tabControlMain");
                PictureBox pb = (PictureBox)tc.SelectedTab.Controls[0];
                // OnClick is protected, so it is called by reflection; this raises the
                // PictureBox's Click as a user's click would.
                typeof(Control).GetMethod("OnClick", Any).Invoke(pb, new object[] { EventArgs.Empty });
                // The test goes on once the tab control is enabled again, which the next assertion
                // treats as the end of the background computation.
                Pump(() => tc.Enabled);

                Assert.True(tc.Enabled);
                Assert.True(fd.hasDrawableData);
                using (Bitmap bmp = new Bitmap(pb.Width, pb.Height))
                {
                    // Copies from the screen rather than DrawToBitmap, so it sees what was really
                    // painted; this is why the window sits in the screen's corner.
                    using (Graphics g = Graphics.FromImage(bmp)) g.CopyFromScreen(pb.PointToScreen(Point.Empty), Point.Empty, pb.Size);
                    // Mostly blue pixels (B above 150, R and G below 100) count as the curve; more
                    // than 100 of them must appear.
                    Assert.True(CountPixels(bmp, c => c.B > 150 && c.R < 100 && c.G < 100) > 100, "blue curve drawn");
                }
            }
        }

        // Job 7: with nothing changed the window closes without a question and removes the drag temp file.
        [Fact]
        public void UnchangedWindowClosesAndDeletesDragTempFile()
        {
            // The file is created first, so its absence after Close shows that closing deleted it.
            string tmp = Path.GetTempPath() + "gdf94rz84nksxa84trnf.tmp";
            File.WriteAllText(tmp, "x");
            MVFormMain f = new MVFormMain();
            f.Show();
            Pump();
            // No changes were made, so Close must finish without a dialog; IsDisposed shows the
            // form really closed.
            f.Close();
            Assert.True(f.IsDisposed);
            Assert.False(File.Exists(tmp));
        }


        // Every menu item opens its dialog, also those whose handler names a WPF dialog as well; an item whose dialog
        // hosts WPF shows the handler's error box under Mono, and the window goes on.
        [Fact]
        public void EachMenuItemOpensItsDialogOrTheErrorBox()
        {
            using (MVFormMain f = new MVFormMain())
            {
                f.Show();
                Pump();
                // Pairs of menu-item field name and expected result: the type name for the
                // program's own dialogs, the window title for any other form, "Exception!" where
                // the error box is expected.
                string[] itemAndOpened =
                {
                    "openMenuItem", "Öffnen Konfigurationsdatei", "loadMenuItem", "Öffnen Konfigurationsdatei",
                    "saveMenuItem", "Speichern Konfigurationsdatei", "saveAsMenuItem", "Speichern Konfigurationsdatei",
                    "importMVs2MenuItem", "Import Konfigurationsdatei", "commentMenuItem", "Exception!",
                    "editExportEmfMenuItem", "Export Enhanced Meta File",
                    "defConstantsMenuItem", "MVFormConstantsGlobal", "defFunctionsMenuItem", "Exception!",
                    "defParameterFctMenuItem", "Exception!", "defDatasetsMenuItem", "MVFormDataset",
                    "defOrdinaryDgl1OrderMenuItem", "Exception!", "defOrdinaryDgl2OrderMenuItem", "MVFormDgl2Gew",
                    "defOrdinaryDglnOrderMenuItem", "Exception!", "defOrdinaryDglSystemMenuItem", "Exception!",
                    "defPlotOverviewMenuItem", "MVFormPlotOverview", "contextMenuItemPlotOverview", "MVFormPlotOverview",
                    "calcDataAndExportMenuItem", "MVFormPlotDataAndExportTable", "calcCalculatorMenuItem", "Exception!",
                    "graphicsApperanceMenuItem", "MVFormAppearance", "contextMenuItemAppearance", "MVFormAppearance",
                    "graphicsLegendMenuItem", "Exception!", "contextMenuItemLegend", "Exception!",
                    "graphicsCosysMenuItem", "Exception!", "contextMenuItemCoordSys", "Exception!",
                    "graphicsManagementMenuItem", "MVFormGraphicsAdmin", "contextMenuItemGraphicsAdmin", "MVFormGraphicsAdmin",
                    "helpAboutMenuItem", "MVFormAbout",
                };
                for (int i = 0; i < itemAndOpened.Length; i += 2)
                {
                    Form d = Answer(() => Field<ToolStripItem>(f, itemAndOpened[i]).PerformClick());
                    // A form from the MVDgl namespace is named by its type; file dialogs and
                    // message boxes are named by their title.
                    string opened = d == null ? "nothing" : d.GetType().Namespace == "MVDgl" ? d.GetType().Name : d.Text;
                    // The item name is part of both strings, so a failing assertion shows which
                    // menu item went wrong.
                    Assert.Equal(itemAndOpened[i] + " " + itemAndOpened[i + 1], itemAndOpened[i] + " " + opened);
                }
                Assert.True(f.Visible);
            }
        }

        /// <summary>
        /// Takes pairs of field name and text; an odd count runs past the end of the array at i +
        /// 1.
        /// </summary>
        private static void Enter(Form dlg, params string[] fieldAndText)
        {
            for (int i = 0; i < fieldAndText.Length; i += 2) Field<Control>(dlg, fieldAndText[i]).Text = fieldAndText[i + 1];
        }

        // Job 15: s, p, q, r and the start values entered in "2. Ordnung..." end, after "setzen" and OK, as an MVDgl2Gew
        // in the plot list and on the page, which computes (as MVFormMain.createLocalPlotList copies it per method) y''+4y=0 -> cos(2x).
        [Fact]
        public void Dgl2DialogPutsEnteredEquationIntoPlotList()
        {
            using (MVFormMain f = new MVFormMain())
            {
                f.Show();
                Pump();
                MVModel m = Model(f);
                // With w2 = 4, q(x) = "w2" means 4 and y'(0) = "w2-4" evaluates to 0, giving y'' +
                // 4y = 0 with y(0) = 1.
                m.mcScalarList.Add(new MCScalar("w2", 4.0, MCScalar.MCScalarType.CONSTANT));
                Form opened = Answer(() => Field<ToolStripItem>(f, "defOrdinaryDgl2OrderMenuItem").PerformClick(), dlg =>
                {
                    Enter(dlg, "comboBoxName", "schwingung", "textBox_sx", "1", "textBox_px", "0", "textBox_qx", "w2", "textBox_rx", "0",
                          "textBox_xmin", "0", "textBox_xmax", "2", "textBox_h", "0.01", "textBox_x0", "0", "textBox_y0", "1", "textBox_yd0", "w2-4");
                    // "setzen" (buttonAdd) has to come before OK; the model assertions below check
                    // what ends up there after both clicks.
                    Field<Button>(dlg, "buttonAdd").PerformClick();
                    Field<Button>(dlg, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormDgl2Gew>(opened);
                MVDgl2Gew d = Assert.IsType<MVDgl2Gew>(Assert.Single(m.mvSinglePlotList));
                Assert.Equal("schwingung", d.name);
                Assert.Equal(new[] { "1", "0", "w2", "0" }, new[] { d.mcDglFct_sx.fctStr, d.mcDglFct_px.fctStr, d.mcDglFct_qx.fctStr, d.mcDglFct_rx.fctStr });
                Assert.Equal(new[] { "y", "yd1" }, d.y0.Select(s => s.name));
                Assert.Equal(new[] { 1.0, 0.0 }, d.y0.Select(s => s.d_value));
                Assert.Equal(new[] { "Grafik_1" }, d.mvGraphicNamesList);
                Assert.Equal(new[] { "schwingung" }, m.mvGraphics.mvPlotNamesList);

                // A copy is made for the single method type, the way the main window builds its
                // local plot list.
                MVDgl2Gew run = new MVDgl2Gew(d, Assert.Single(d.mvMethodList).mvMethodType);
                Assert.Equal(MVSinglePlot.MVSinglePlotError.NO_ERROR, run.prepareSinglePlot(new MVSinglePlot.MVCalcParams(m, m.mvGraphics), out string rc_str));
                // Row 100 lies at x = 0 + 100 * 0.01 = 1.0, where y = cos(2 * 1.0); four digits
                // allow for the numeric solver's error.
                Assert.Equal(1.0, run.dataPt[100, 0], 6);
                Assert.Equal(Math.Cos(2.0), run.dataPt[100, 1], 4);
            }
        }

        // Editing a 2nd-order equation from "Plot-Übersicht...": a double-click on its row opens its dialog with its values;
        // "setzen", OK there and OK in the overview update it in the model and keep its pen.
        [Fact]
        public void Dgl2DialogUpdatesOpenedEquationKeepingItsPen()
        {
            using (MVFormMain f = new MVFormMain())
            {
                f.Show();
                Pump();
                MVModel m = Model(f);
                MVDgl2Gew old = new MVDgl2Gew("d2");
                old.mcYFct.name = "y";
                old.mcDglFct_qx.fctStr = "4";
                old.y0[0] = new MCScalar("y", 3.0);
                old.y0[1] = new MCScalar("yd1", 0.0);
                // The red pen must still be there after the edit, which shows that editing kept
                // the plot's pen.
                old.mvPen.color = "Red";
                old.mvGraphicNamesList.Add("Grafik_1");
                m.mvSinglePlotList.Add(old);
                Form overview = Answer(() => Field<ToolStripItem>(f, "defPlotOverviewMenuItem").PerformClick(), ov =>
                {
                    DataGridView grid = Field<DataGridView>(ov, "dataGridViewPlots");
                    // Row 0, column 0 is the only plot; the handler is invoked by name with the
                    // grid as sender, as a double-click would call it.
                    Form editor = Answer(() => Call(ov, "dataGridViewPlots_CellDoubleClick", grid, new DataGridViewCellEventArgs(0, 0)), dlg =>
                    {
                        // The dialog must show the plot's current values ("4" and "3") before the
                        // edit.
                        Assert.Equal("4", Field<TextBox>(dlg, "textBox_qx").Text);
                        Assert.Equal("3", Field<TextBox>(dlg, "textBox_y0").Text);
                        Enter(dlg, "textBox_qx", "9");
                        Field<Button>(dlg, "buttonAdd").PerformClick();
                        Field<Button>(dlg, "buttonOk").PerformClick();
                    });
                    Assert.IsType<MVFormDgl2Gew>(editor);
                    // The overview's OK is the step that writes the edit back into the model.
                    Field<Button>(ov, "buttonOk").PerformClick();
                });
                Assert.IsType<MVFormPlotOverview>(overview);
                MVDgl2Gew d = Assert.IsType<MVDgl2Gew>(Assert.Single(m.mvSinglePlotList));
                Assert.Equal("9", d.mcDglFct_qx.fctStr);
                Assert.Equal(3.0, d.y0[0].d_value);
                Assert.Equal("Red", d.mvPen.color);
            }
        }

        // Cancel discards every edit: the main window's plot list keeps its original plots.
        [Fact]
        public void Dgl2DialogCancelLeavesPlotListUnchanged()
        {
            using (MVFormMain f = new MVFormMain())
            {
                f.Show();
                Pump();
                Answer(() => Field<ToolStripItem>(f, "defOrdinaryDgl2OrderMenuItem").PerformClick(), dlg =>
                {
                    // The entry is added with "setzen" and then cancelled, so the model must not
                    // see it.
                    Enter(dlg, "comboBoxName", "neu", "textBox_sx", "1", "textBox_px", "0", "textBox_qx", "1", "textBox_rx", "0", "textBox_xmin", "0", "textBox_xmax", "1", "textBox_h", "0.1", "textBox_x0", "0", "textBox_y0", "0", "textBox_yd0", "0");
                    Field<Button>(dlg, "buttonAdd").PerformClick();
                    Field<Button>(dlg, "buttonCancel").PerformClick();
                });
                Assert.Empty(Model(f).mvSinglePlotList);
            }
        }

        /// <summary>
        /// Start values for y, y' and y''; the third is created without a numeric value.
        /// </summary>
        private static MCScalar[] StartValues() => new[] { new MCScalar("y", 0.5), new MCScalar("yd1", 0.0), new MCScalar("yd2", MCScalar.MCScalarType.INTERMEDIATE) };

        // Job 16: the initial-conditions dialog shows the given values; on OK the entered ones, also over model constants, replace them.
        [Fact]
        public void InitialConditionsDialogWritesEnteredValuesOnOk()
        {
            MVModel m = NewModel();
            m.mcScalarList.Add(new MCScalar("g", 9.81, MCScalar.MCScalarType.CONSTANT));
            MCScalar[] y0 = StartValues();
            using (MVFormDglNGewInitialConditions dlg = new MVFormDglNGewInitialConditions(m, y0, "x=0"))
            {
                dlg.Show();
                TextBox[] boxes = Field<TextBox[]>(dlg, "textBoxY0");
                Assert.Equal("0.5", boxes[0].Text);
                // "g*2" uses the model constant g = 9.81 and must give 19.62.
                boxes[0].Text = "1"; boxes[1].Text = "g*2"; boxes[2].Text = "-0.5";
                Field<Button>(dlg, "buttonOk").PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            Assert.Equal(new[] { "y", "yd1", "yd2" }, y0.Select(s => s.name));
            // The caller's own array is checked, so the dialog must write its results into y0 and
            // keep the names.
            Assert.Equal(new[] { 1.0, 19.62, -0.5 }, y0.Select(s => s.d_value));
        }

        // A value that does not evaluate is refused with the error box, and no start value changes.
        [Fact]
        public void InitialConditionsBadValueIsRefusedAndArrayUnchanged()
        {
            MCScalar[] y0 = StartValues();
            // The clone holds the same element references, so the comparison below shows that no
            // element of y0 was replaced.
            MCScalar[] before = (MCScalar[])y0.Clone();
            using (MVFormDglNGewInitialConditions dlg = new MVFormDglNGewInitialConditions(NewModel(), y0, "x=0"))
            {
                dlg.Show();
                TextBox[] boxes = Field<TextBox[]>(dlg, "textBoxY0");
                boxes[0].Text = "2"; boxes[1].Text = "unbekannt*3"; boxes[2].Text = "1";
                // "unbekannt" is no symbol of the model, so evaluation fails and the box titled
                // "Fehler" must appear instead of closing with OK.
                Assert.Equal("Fehler", Answer(() => Field<Button>(dlg, "buttonOk").PerformClick()).Text);
                Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
            }
            Assert.Equal(before, y0);
            // Also checks that the first element was not changed in place to the entered 2.
            Assert.Equal(0.5, y0[0].d_value);
        }
    }
}
