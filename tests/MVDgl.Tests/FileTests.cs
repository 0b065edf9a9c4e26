using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    // Jobs 1-4, 6, 30, 31: new, open, load, save, the comment at open, drag and drop.
    public class FileTests
    {

        // A model with a constant, every kind of plot on a second page "Grafik_2" (the first page, the current one, is empty,
        // so what is opened or loaded computes nothing that could fail), and a comment flagged to open at load.
        static MVModel SampleModel()
        {
            MVModel m = NewModel();   // its options made the main ones, which the plots' constructors read
            m.mcScalarList.Add(new MCScalar("k", 2.5, MCScalar.MCScalarType.INTERMEDIATE));
            MVFctDefinition f = new MVFctDefinition("f_1") { variable = "x", xmin = -2, xmax = 3, steps = 40 };
            f.mcFct.fctStr = "sin(x)*k";
            MVParameterFct p = new MVParameterFct("p_1") { variable_t = "t", tmin = 0, tmax = 6, steps = 50 };
            p.mcFctXt.fctStr = "cos(t)"; p.mcFctYt.fctStr = "sin(t)";
            MVDatasetDefinition d = new MVDatasetDefinition("d_1") { path = "data.txt", total_columns = 2, x_column = 1, y_column = 2 };
            MVDgl1Gew g1 = new MVDgl1Gew("y") { y0 = 1.5 };
            g1.mcYFct.name = "y"; g1.mcDglFct.fctStr = "-y";
            g1.mvMethodList.Add(new MVDglMethod(MVDglMethod.MVMethodType.EULER, "Blue", 2f, System.Drawing.Drawing2D.DashStyle.Dash, "Euler", 1));
            MVAddDglFct af = new MVAddDglFct("yA") { mvAddFctType = MVAddDglFct.MVAddFctType.PRIM_NUM_ADDFCT };
            af.mcFct.fctStr = "exp(-x)"; af.mcScalarList.Add(new MCScalar("c1", 3.0));
            g1.mvAddFctList.Add(af);
            MVDglNGew gn = new MVDglNGew("w", 3);
            gn.mcDglFct_F.fctStr = "-w";
            MVDglSysGew gs = new MVDglSysGew("s");
            MVDglSysGew.MVDglSysFct sf = new MVDglSysGew.MVDglSysFct("v"); sf.resizeOrder(2);
            gs.mvDglSysFctList.Add(sf);
            gs.A = new MCMat("A", 2, 2); MCMat.emptyFill(gs.A);
            gs.rt = new MCMat("r", 2, 1); MCMat.emptyFill(gs.rt);
            MVGraphics g = new MVGraphics("Grafik_2");
            g.cs.xmin = -7; g.cs.yStyle = MVCoordSys.mvCSStyle.LOGARITHM; g.mvSettings.legendVisible = false;
            foreach (MVSinglePlot pl in new MVSinglePlot[] { f, p, d, g1, new MVDgl2Gew("u"), gn, gs })
            {
                m.mvSinglePlotList.Add(pl);
                g.mvPlotNamesList.Add(pl.name);
            }
            m.mvGraphicsList.Add(g);
            m.adjustPlotsGraphicsNames();
            m.mvComment.commentsText = "note";
            m.mvComment.openCommentDialogAtLoad = true;
            return m;
        }

        static byte[] ModelBytes(MVModel m)
        {
            MemoryStream ms = new MemoryStream();
            m.writeToFile(new BinaryWriter(ms));
            return ms.ToArray();
        }

        internal static string TempPath(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

        // Runs the message loop until the window's calculation is done, its task ended too (its continuation can run before
        // the task has ended, and a click then asks whether to cancel the calculation); no box may open.
        internal static void Settle(MVFormMain f)
        {
            bool done = false;
            Form box = Answer(() => done = Pump(() => Field<TabControl>(f, "tabControlMain").Enabled
                                                      && Field<System.Threading.Tasks.Task>(f, "calculationActionWorker_Task")?.IsCompleted != false));
            Assert.True(box == null, "unexpected box " + box?.Text + ": " + BoxText(box));
            Assert.True(done);
        }

        // A shown main window; given a model it takes it with its pages as tabs, its current page selected.
        internal static MVFormMain Window(MVModel m = null)
        {
            MVFormMain f = new MVFormMain();
            f.Show();
            Settle(f);
            if (m != null)
            {
                MVGraphics current = m.mvGraphics;
                typeof(MVFormMain).GetProperty("mvModel", Any).SetValue(f, m);
                Call(f, "tabControlBuildModelGraphics");
                Field<TabControl>(f, "tabControlMain").SelectedIndex = m.mvGraphicsList.IndexOf(current);
                Settle(f);
                Assert.Same(current, m.mvGraphics);
            }
            return f;
        }

        // Datei > Speichern with the window's file path set to path.
        static void Save(MVFormMain f, string path)
        {
            SetField(f, "fPath", path);
            Assert.Null(Answer(() => Field<ToolStripItem>(f, "saveMenuItem").PerformClick()));
        }

        // Clicks the menu item of f that asks for a file through the dialog field named dialog (Mono's file dialog), enters
        // path in its file name box and presses its open button; returns the first box the handler shows after it (closed),
        // or null if none. A further box fails the call.
        internal static Form OpenThroughFileDialog(MVFormMain f, string item, string dialog, string path)
        {
            FileDialog fd = Field<FileDialog>(f, dialog);
            Form fileForm = null, box = null;
            string further = null;
            Exception failure = null;
            int before = Application.OpenForms.Count;
            using (Timer t = new Timer { Interval = 50 })
            {
                t.Tick += (s, e) =>
                {
                    if (Application.OpenForms.Count <= before) return;
                    Form top = Application.OpenForms[before];
                    if (top == fileForm) return;
                    try
                    {
                        if (fileForm == null)
                        {
                            fileForm = top;
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(fd)).Text = path;
                            ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(fd)).PerformClick();
                            return;
                        }
                        if (box == null) box = top;
                        else further = further ?? top.Text;
                    }
                    catch (Exception ex) { failure = failure ?? ex; }
                    for (int i = Application.OpenForms.Count - 1; i >= before; i--) Application.OpenForms[i].Close();
                };
                t.Start();
                Field<ToolStripItem>(f, item).PerformClick();
            }
            if (failure != null) throw failure;
            Assert.Equal(fd.Title, fileForm?.Text);
            Assert.True(further == null, "further box " + further);
            return box;
        }

        // The message of a box (Mono's MessageBoxForm).
        internal static string BoxText(Form box) => (string)box?.GetType().GetField("msgbox_text", Any)?.GetValue(box);

        // Job 1: Datei > Neu replaces the model by an empty one with one page "Grafik_1" and forgets the file path.
        [Fact]
        public void NewGivesOneEmptyPageGrafik_1()
        {
            using (MVFormMain f = Window(SampleModel()))
            {
                SetField(f, "fPath", "/tmp/x.mvdgl");
                Assert.Null(Answer(() => Field<ToolStripItem>(f, "newMenuItem").PerformClick()));
                Settle(f);
                MVModel m = Model(f);
                MVGraphics page = Assert.Single(m.mvGraphicsList);
                Assert.Equal("Grafik_1", page.name);
                Assert.Same(page, m.mvGraphics);
                Assert.Empty(page.mvPlotNamesList);
                Assert.False(m.hasSinglePlots() || m.hasConstants());
                Assert.Equal(new[] { "Grafik_1" }, Field<TabControl>(f, "tabControlMain").TabPages.Cast<TabPage>().Select(x => x.Text));
                Assert.Equal("MVDgl", f.Text);
            }
        }

        // Jobs 3 and 2: Speichern writes the file afresh, so a smaller model saved over a larger file leaves none of the old
        // tail; a file that Öffnen refuses does not become the one that Speichern writes; Öffnen reads the saved model
        // back, and as its comment is flagged to open at load it queues the comment dialog, whose WPF fails under Mono
        // into the handler's error box, and the window goes on with the model.
        [Fact]
        public void SaveOverLargerFileThenOpenGivesSavedModel()
        {
            string path = TempPath(".mvdgl"), fresh = TempPath(".mvdgl");
            MVModel saved = SampleModel();
            using (MVFormMain f = Window(saved))
            {
                Save(f, path);
                saved.mvSinglePlotList.RemoveAll(x => x.name == "p_1");
                saved.mvGraphicsList[1].mvPlotNamesList.Remove("p_1");
                Save(f, path);
                File.WriteAllBytes(fresh, BitConverter.GetBytes(12345));
                Assert.Contains("Unbekanntes Datenelement", BoxText(OpenThroughFileDialog(f, "openMenuItem", "openFileDialog1", fresh)));
                Assert.Null(Answer(() => Field<ToolStripItem>(f, "saveMenuItem").PerformClick()));
                Assert.Equal(BitConverter.GetBytes(12345), File.ReadAllBytes(fresh));
                Save(f, fresh);
                Assert.Equal(File.ReadAllBytes(fresh), File.ReadAllBytes(path));
            }
            using (MVFormMain f = Window())
            {
                Assert.Null(OpenThroughFileDialog(f, "openMenuItem", "openFileDialog1", path));
                Assert.Equal("Exception!", Answer(() => Pump())?.Text);
                Assert.True(f.Visible);
                Assert.Equal(ModelBytes(saved), ModelBytes(Model(f)));
                Assert.Equal(new[] { "Grafik_1", "Grafik_2" }, Field<TabControl>(f, "tabControlMain").TabPages.Cast<TabPage>().Select(x => x.Text));
                Assert.Equal("MVDgl - " + path, f.Text);
            }
            File.Delete(path);
            File.Delete(fresh);
        }

        // A saved model with a constant k = 9 and q, a dataset f_1, a page "Grafik_1" and a comment, as Laden reads it.
        static string LoadedFile()
        {
            MVModel loaded = new MVModel();
            loaded.initMVGraphics();
            loaded.mcScalarList.Add(new MCScalar("k", 9.0));
            loaded.mcScalarList.Add(new MCScalar("q", 1.0));
            loaded.mvSinglePlotList.Add(new MVDatasetDefinition("f_1") { path = "new.txt" });
            loaded.mvComment.commentsText = "more";
            string path = TempPath(".mvdgl");
            using (MVFormMain f = Window(loaded)) Save(f, path);
            return path;
        }

        // Job 4: Laden merges the file into the model: equal names are replaced (or kept, by the option), an equal page
        // name is renamed, the comments are joined.
        [Fact]
        public void LoadMergesByNameAndRenamesEqualPages()
        {
            string path = LoadedFile();
            using (MVFormMain f = Window(SampleModel()))
            {
                Assert.Null(OpenThroughFileDialog(f, "loadMenuItem", "openFileDialog1", path));
                Settle(f);
                MVModel current = Model(f);
                Assert.Equal(new[] { "k", "q" }, current.mcScalarList.Select(x => x.name));
                Assert.Equal(9.0, MCScalar.Re(current.mcScalarList[0]));
                Assert.Equal("new.txt", Assert.IsType<MVDatasetDefinition>(current.mvSinglePlotList.Last()).path);
                Assert.Single(current.mvSinglePlotList, x => x.name == "f_1");
                Assert.Equal(new[] { "Grafik_1", "Grafik_2", "Grafik_1 (2)" }, current.mvGraphicsList.Select(x => x.name));
                Assert.Equal(new[] { "Grafik_1", "Grafik_2", "Grafik_1 (2)" }, Field<TabControl>(f, "tabControlMain").TabPages.Cast<TabPage>().Select(x => x.Text));
                Assert.Equal("note\r\nmore", current.mvComment.commentsText);
                Assert.StartsWith("MVDgl*", f.Text);
            }
            using (MVFormMain f = Window(SampleModel()))
            {
                Model(f).mvOptions.replaceElementsAtLoad = false;
                Assert.Null(OpenThroughFileDialog(f, "loadMenuItem", "openFileDialog1", path));
                Settle(f);
                Assert.Equal(2.5, MCScalar.Re(Model(f).mcScalarList[0]));
                Assert.IsType<MVFctDefinition>(Model(f).mvSinglePlotList[0]);
            }
            File.Delete(path);
        }

        // Constants beyond the limit are not taken over by Laden, and its info box reports how many.
        [Fact]
        public void LoadBeyondTheLimitCountsAndReportsDroppedConstants()
        {
            MVModel loaded = new MVModel();
            loaded.initMVGraphics();
            loaded.mcScalarList.Add(new MCScalar("extra", 1.0));
            string path = TempPath(".mvdgl");
            using (MVFormMain f = Window(loaded)) Save(f, path);

            MVModel current = SampleModel();
            for (int i = current.mcScalarList.Count; i < MVModel.Const_MaxConstantsCount; i++)
                current.mcScalarList.Add(new MCScalar("c" + i, 1.0));
            using (MVFormMain f = Window(current))
            {
                Form box = OpenThroughFileDialog(f, "loadMenuItem", "openFileDialog1", path);
                Assert.Equal("Hinweis!", box?.Text);
                Assert.Contains("[1] Konstanten nicht übernommen", BoxText(box));
                Settle(f);
                Assert.Equal(MVModel.Const_MaxConstantsCount, Model(f).mcScalarList.Count);
                Assert.DoesNotContain(Model(f).mcScalarList, x => x.name == "extra");
            }
            File.Delete(path);
        }

        // What a drop onto the main window does: DragOver accepts the file drop, DragDrop merges the stream it names.
        // Returns the box the drop shows, if any.
        static Form Drop(MVFormMain f, string path)
        {
            DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            Form box = Answer(() =>
            {
                typeof(Control).GetMethod("OnDragOver", Any).Invoke(f, new object[] { e });
                Assert.Equal(DragDropEffects.Copy, e.Effect);
                typeof(Control).GetMethod("OnDragDrop", Any).Invoke(f, new object[] { e });
            });
            File.Delete(path);
            return box;
        }

        // MVDgl's own drag stream (MVFormMain.dragMVModel writes it to the drag temp file).
        static string WriteDragStream(MVModel payload)
        {
            string path = TempPath(".tmp");
            Assert.True((bool)Call(typeof(MVFormMain), "dragAndDrop_FileSave", path, payload));
            return path;
        }

        // Job 31: a plot dragged from MVFormGraphicsAdmin and dropped on the window joins the current page only.
        [Fact]
        public void DropOfOwnDragStreamMerges()
        {
            // As MVFormGraphicsAdmin drags a plot row: a fresh model holding that plot.
            MVModel payload = new MVModel();
            payload.mvSinglePlotList.Add(SampleModel().mvSinglePlotList[3]);
            MVModel target = new MVModel();
            target.initMVGraphics();
            target.mvGraphicsList.Add(new MVGraphics("other"));
            target.mvGraphics = target.mvGraphicsList[1];
            using (MVFormMain f = Window(target))
            {
                Assert.Null(Drop(f, WriteDragStream(payload)));
                Settle(f);
                MVDgl1Gew plot = Assert.IsType<MVDgl1Gew>(Assert.Single(target.mvSinglePlotList));
                Assert.Equal("-y", plot.mcDglFct.fctStr);
                Assert.Equal(new[] { "other" }, plot.mvGraphicNamesList);
                Assert.Equal(new[] { "y" }, target.mvGraphicsList[1].mvPlotNamesList);
                Assert.Empty(target.mvGraphicsList[0].mvPlotNamesList);
                Assert.StartsWith("MVDgl*", f.Text);
            }
        }

        // A page dragged from MVFormGraphicsAdmin comes as a copy with its plot list; dropped on the window with a page of
        // the same name it is added renamed, keeping that list, and its plots name both pages.
        [Fact]
        public void DropOfPageKeepsItsPlots()
        {
            MVModel target = new MVModel();
            target.initMVGraphics();
            MVFctDefinition plot = new MVFctDefinition("f_1") { variable = "x" };
            plot.mcFct.fctStr = "x";
            target.mvSinglePlotList.Add(plot);
            target.mvGraphics.mvPlotNamesList.Add("f_1");
            target.adjustPlotsGraphicsNames();
            MVModel payload = new MVModel();
            payload.mvGraphicsList.Add(target.mvGraphics.getCopy());
            using (MVFormMain f = Window(target))
            {
                Assert.Null(Drop(f, WriteDragStream(payload)));
                Settle(f);
                Assert.Equal(new[] { "Grafik_1", "Grafik_1 (2)" }, target.mvGraphicsList.Select(x => x.name));
                Assert.Equal(new[] { "f_1" }, target.mvGraphicsList[1].mvPlotNamesList);
                Assert.Equal(new[] { "Grafik_1", "Grafik_1 (2)" }, plot.mvGraphicNamesList);
                Assert.Equal(new[] { "Grafik_1", "Grafik_1 (2)" }, Field<TabControl>(f, "tabControlMain").TabPages.Cast<TabPage>().Select(x => x.Text));
            }
        }

        // SelvaVel's drag stream: -3 drag-and-drop version (application id 9600-9799), 1 model, 999.
        static string WriteSelvaVelStream(MCAnaModel m)
        {
            string path = Path.GetTempFileName();
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(-3); new MCVersionNumber(1, 0, 0, 0).writeToFile(w);
                w.Write(1); m.writeToTempFileForDragAndDrop(w);
                w.Write(999);
            }
            return path;
        }

        // Job 30: SelvaVel content dropped on the window joins the current page, with its range.
        static MVModel DropSelvaVel(MCAnaModel m)
        {
            MVModel target = new MVModel();
            target.initMVGraphics();
            target.mvGraphics.cs.xmin = -3;
            using (MVFormMain f = Window(target))
            {
                Assert.Null(Drop(f, WriteSelvaVelStream(m)));
                Settle(f);
            }
            return target;
        }

        [Fact]
        public void DropOfSelvaVelFunctionAddsPlot()
        {
            MCAnaModel ana = new MCAnaModel();
            ana.mcFctList.Add(new MCFct("g", "t*t+1"));
            MVModel target = DropSelvaVel(ana);
            MVFctDefinition f = Assert.IsType<MVFctDefinition>(Assert.Single(target.mvSinglePlotList));
            Assert.Equal("g", f.name);
            Assert.Equal("t*t+1", f.mcFct.fctStr);
            Assert.Equal("t", f.variable);
            Assert.Equal(-3, f.xmin);
            Assert.Equal(new[] { "g" }, target.mvGraphics.mvPlotNamesList);
        }

        [Fact]
        public void DropOfSelvaVelRealScalarAddsConstant()
        {
            MCAnaModel ana = new MCAnaModel();
            ana.mcScalarList.Add(new MCScalar("c", 4.25));
            MCScalar c = Assert.Single(DropSelvaVel(ana).mcScalarList);
            Assert.Equal("c", c.name);
            Assert.Equal(4.25, MCScalar.Re(c));
        }

        // SelvaVel content that MVDgl cannot take over is refused with a box naming the reason, and nothing is merged.
        [Fact]
        public void SelvaVelContentThatCannotBeTakenOverIsRefused()
        {
            MCAnaModel two = new MCAnaModel(); two.mcFctList.Add(new MCFct("g", "x")); two.mcFctList.Add(new MCFct("h", "x"));
            MCAnaModel abs = new MCAnaModel(); abs.mcFctList.Add(new MCFct("g", "x") { mcFctAbstract = MCFct.MCFctAbstract.IS_ABSTRACT });
            MCAnaModel cpx = new MCAnaModel(); cpx.mcScalarList.Add(new MCScalar("c", new System.Numerics.Complex(1, 2)));
            MCAnaModel ds = new MCAnaModel(); ds.mcDatasetList.Add(new MCDataset("d"));
            MCAnaModel mat = new MCAnaModel(); mat.mcMatList.Add(new MCMat("M", 2, 2)); MCMat.emptyFill(mat.mcMatList[0]);
            var cases = new (MCAnaModel, ImportMCAna_TransferBridge.ImportMCAnaError, string)[] {
                (two, ImportMCAna_TransferBridge.ImportMCAnaError.MULTIPLE_FCTS_NOT_SUPPORTED, "nur eine Funktion"),
                (abs, ImportMCAna_TransferBridge.ImportMCAnaError.ABSTRACT_FCTS_NOT_SUPPORTED, "abstrakt"),
                (cpx, ImportMCAna_TransferBridge.ImportMCAnaError.COMPLEX_SCALARS_NOT_SUPPORTED, "reelle Skalare"),
                (ds, ImportMCAna_TransferBridge.ImportMCAnaError.MCANA_DATASETS_NOT_SUPPORTED, "Datenreihen"),
                (mat, ImportMCAna_TransferBridge.ImportMCAnaError.MCANA_MATRICES_NOT_SUPPORTED, "Matrizen") };
            using (MVFormMain f = Window())
                foreach (var c in cases)
                {
                    Form box = Drop(f, WriteSelvaVelStream(c.Item1));
                    Assert.Equal("Hinweis", box?.Text);
                    Assert.Contains("Transferfehler [" + c.Item2 + "]", BoxText(box));
                    Assert.Contains(c.Item3, BoxText(box));
                    Assert.False(Model(f).hasSinglePlots() || Model(f).hasConstants());
                }
        }
    }
}
