/*
 * Tests for importing a binary .mvs2 model file through the main window's import menu item and its
 * open-file dialog. WriteMVs2File writes a SampleModel-based model as tagged records, and each
 * test imports the file into a fresh window and inspects the resulting model and tabs. A
 * successful import adds a new current page that holds the function, constant, dataset, coordinate
 * settings and comment. A file with another program's version record or a newer format version is
 * refused with an error box and leaves the model unchanged.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    // Job 5: Datei > Import *.mvs2-Datei (MVFormMain.FileImportMVs2MenuItem_Click).
    public class MVs2FileTests
    {
        // An .mvs2 file as MVs2 writes it: -1 file version, -2 code version, 1 model, 999.
        static string WriteMVs2File(MVs2.MVModel model, MVs2.MVVersionNumber fileVersion)
        {
            string path = FileTests.TempPath(".mvs2");
            // Disposing the writer closes the file before the import reads it, so every record,
            // including the closing 999, is on disk.
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(-1); fileVersion.writeToFile(w);
                w.Write(-2); MVs2.MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(w);
                w.Write(1); model.writeToFile(w);
                w.Write(999);
            }
            return path;
        }

        /// <summary>
        /// A null result means the import showed no box; on refusal the tests read the returned
        /// box's title and text.
        /// </summary>
        static Form Import(MVFormMain f, string path) => FileTests.OpenThroughFileDialog(f, "importMVs2MenuItem", "openFileDialog2", path);

        static MVs2.MVModel SampleModel()
        {
            MVs2.MVModel m = new MVs2.MVModel();
            // The upper-case expression lets the import test check that case is adapted to the
            // constant k, the variable x and the built-in sin, giving "k*sin(x)".
            MVs2.MVFctDefinition f = new MVs2.MVFctDefinition { name = "f_1", fctStr = "K*SIN(X)", variable = "x", xmin = 0, xmax = 3, steps = 30, visible = true };
            f.mvPen.color = "Green"; f.mvPen.width = 3f; f.mvPen.curveStyle = MVs2.MVPen.MVCurveStyle.MVCROSSES;
            f.mvLegend.active = true; f.mvLegend.text = "Sinus";
            m.mvFctList.Add(f);
            m.mvConstList.Add(new MVs2.MVConstDefinition { name = "k", d_value = 2.5 });
            m.mvDatasetList.Add(new MVs2.MVDatasetDefinition { name = "d_1", path = "data.txt", total_columns = 2, x_column = 1, y_column = 2 });
            // These three settings are checked on the imported page as xmin -4, label "t" and a
            // logarithmic y axis.
            m.cs.xmin = -4; m.cs.labelx = "t"; m.cs.yStyle = MVs2.MVCoordSys.mvCSStyle.LOGARITHM;
            m.mvSettings.legendVisible = true;
            m.mvComment.commentsText = "from MVs2";
            return m;
        }

        // The file chosen in the import dialog becomes a new current page "MVs2Grafik_1" with its coordinate system, and its
        // function, constant, dataset and comment join the model.
        [Fact]
        public void ImportAddsPageWithItsFunctionConstantAndDataset()
        {
            string data = FileTests.TempPath(".txt");
            File.WriteAllText(data, "0 1\n1 2\n");
            MVs2.MVModel mvs2 = SampleModel();
            // The dataset points to a real temporary file, and the import keeps this path
            // unchanged.
            mvs2.mvDatasetList[0].path = data;
            string path = WriteMVs2File(mvs2, MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat);
            using (MVFormMain form = FileTests.Window())
            {
                Assert.Null(Import(form, path));
                FileTests.Settle(form);
                MVModel model = Model(form);

                MVGraphics page = model.mvGraphics;
                // The window's own page "Grafik_1" stays first, and the imported page is appended
                // after it and becomes the current one.
                Assert.Equal(new[] { "Grafik_1", "MVs2Grafik_1" }, model.mvGraphicsList.Select(x => x.name));
                Assert.Same(page, model.mvGraphicsList[1]);
                Assert.Equal("MVs2Grafik_1", Field<TabControl>(form, "tabControlMain").SelectedTab.Text);
                Assert.Equal(-4, page.cs.xmin);
                Assert.Equal("t", page.cs.labelx);
                Assert.Equal(MVCoordSys.mvCSStyle.LOGARITHM, page.cs.yStyle);
                Assert.True(page.mvSettings.legendVisible);
                // The page lists its plots with the function before the dataset, in the same order
                // as mvSinglePlotList.
                Assert.Equal(new[] { "f_1", "d_1" }, page.mvPlotNamesList);

                MVFctDefinition f = Assert.IsType<MVFctDefinition>(model.mvSinglePlotList[0]);
                Assert.Equal("k*sin(x)", f.mcFct.fctStr);   // case matched to constant, variable and built-in
                Assert.Equal(30, f.steps);
                Assert.Equal("Green", f.mvPen.color);
                Assert.Equal(MVPen.MVCurveStyle.MVCROSSES, f.mvPen.curveStyle);
                Assert.Equal("Sinus", f.mvLegend.text);
                Assert.Equal(new[] { "MVs2Grafik_1" }, f.mvGraphicNamesList);
                Assert.Equal(data, Assert.IsType<MVDatasetDefinition>(model.mvSinglePlotList[1]).path);
                MCScalar k = Assert.Single(model.mcScalarList);
                Assert.Equal(2.5, MCScalar.Re(k));
                Assert.Equal("from MVs2", model.mvComment.commentsText);
                Assert.StartsWith("MVDgl*", form.Text);
            }
            File.Delete(path);
            File.Delete(data);
        }

        // An .mvdgl file (MVDgl's own version record) and an .mvs2 file of a newer format are refused with a box, and the
        // model stays as it was.
        [Fact]
        public void FileOfAnotherProgramOrNewerFormatIsRefused()
        {
            // This path is not written here; the Save click below fills it with this program's own
            // file.
            string mvdgl = FileTests.TempPath(".mvs2");
            string newer = WriteMVs2File(SampleModel(), new MVs2.MVVersionNumber(9, 0, 0, 0));
            using (MVFormMain form = FileTests.Window())
            {
                // Save writes the window's model to fPath in the window's own format, and Answer
                // returns null, so the save raised no box.
                SetField(form, "fPath", mvdgl);
                Assert.Null(Answer(() => Field<ToolStripItem>(form, "saveMenuItem").PerformClick()));
                // Each path is paired with a phrase that its refusal message must contain.
                foreach (var (path, refusal) in new[] { (mvdgl, "nicht für die Anwendung MVs2"), (newer, "neueren, höheren Version") })
                {
                    Form box = Import(form, path);
                    Assert.Equal("Fehler", box?.Text);
                    Assert.Contains(refusal, FileTests.BoxText(box));
                    MVModel model = Model(form);
                    Assert.Equal(new[] { "Grafik_1" }, model.mvGraphicsList.Select(x => x.name));
                    // The same empty state is checked on both passes, so the first refusal left
                    // nothing behind for the second one.
                    Assert.False(model.hasSinglePlots() || model.hasConstants());
                    Assert.Single(Field<TabControl>(form, "tabControlMain").TabPages);
                }
            }
            File.Delete(mvdgl);
            File.Delete(newer);
        }
    }
}
