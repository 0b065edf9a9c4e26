using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelvaVel;
using Xunit;

using static MVDgl.Tests.TestModel;

namespace MVDgl.Tests
{
    // Jobs 1-4, 6, 7, 30, 31: new, open, load, save, comment, exit, drag and drop.
    public class FileTests
    {

        // A model with a constant, every kind of plot, two pages, the second current, and a comment.
        static MVModel SampleModel()
        {
            MVModel m = new MVModel();
            MVOptions.setMainOptionElement(m.mvOptions);   // as MVFormMain's mvModel setter does
            m.initMVGraphics();
            m.mcScalarList.Add(new MCScalar("k", 2.5, MCScalar.MCScalarType.INTERMEDIATE));
            MVFctDefinition f = new MVFctDefinition("f_1") { variable = "x", xmin = -2, xmax = 3, steps = 40 };
            f.mcFct.fctStr = "sin(x)*k";
            MVParameterFct p = new MVParameterFct("p_1") { variable_t = "t", tmin = 0, tmax = 6, steps = 50 };
            p.mcFctXt.fctStr = "cos(t)"; p.mcFctYt.fctStr = "sin(t)";
            MVDatasetDefinition d = new MVDatasetDefinition("d_1") { path = "data.txt", total_columns = 2, x_column = 1, y_column = 2 };
            MVDgl1Gew g1 = new MVDgl1Gew("y") { y0 = 1.5 };
            g1.mcDglFct.fctStr = "-y";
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
            foreach (MVSinglePlot pl in new MVSinglePlot[] { f, p, d, g1, new MVDgl2Gew("u"), gn, gs })
            {
                m.mvSinglePlotList.Add(pl);
                m.mvGraphics.mvPlotNamesList.Add(pl.name);
            }
            MVGraphics g = new MVGraphics("Grafik_2");
            g.cs.xmin = -7; g.cs.yStyle = MVCoordSys.mvCSStyle.LOGARITHM; g.mvSettings.legendVisible = false;
            m.mvGraphicsList.Add(g);
            m.mvGraphics = g;
            m.mvComment.commentsText = "note";
            m.mvComment.openCommentDialogAtLoad = true;
            return m;
        }

        // What FileSaveMenuItem_Click writes: -1 file version, -2 code version, 1 model, 999.
        static byte[] Save(MVModel m)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(-1); MVUpwardPortables.mvVersionNumber_currentFileFormat.writeToFile(w);
            w.Write(-2); MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(w);
            w.Write(1); m.writeToFile(w);
            w.Write(999);
            return ms.ToArray();
        }

        // What FileOpenMenuItem_Click and FileLoadMenuItem_Click read, in their order.
        static MVModel Read(byte[] file, int[] counter)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(file));
            Assert.Equal(-1, r.ReadInt32());
            MVVersionNumber v = new MVVersionNumber();
            Assert.True(v.readFromFile(r));
            Assert.True(v.isThisApplication());
            Assert.True(MVVersionNumber.VersionCompare(v, MVUpwardPortables.mvVersionNumber_currentFileFormat) <= 0);
            Assert.Equal(-2, r.ReadInt32());
            Assert.True(new MVVersionNumber().readFromFile(r));
            Assert.Equal(1, r.ReadInt32());
            MVModel m = new MVModel();
            Assert.True(m.readFromFile(r, counter));
            Assert.Equal(999, r.ReadInt32());
            return m;
        }

        static byte[] ModelBytes(MVModel m)
        {
            MemoryStream ms = new MemoryStream();
            m.writeToFile(new BinaryWriter(ms));
            return ms.ToArray();
        }

        [Fact]
        public void NewGivesOneEmptyPageGrafik_1()
        {
            using (MVFormMain form = new MVFormMain())
            {
                Call(form, "FileNewMenuItem_Click", null, EventArgs.Empty);
                MVModel m = (MVModel)typeof(MVFormMain).GetField("_mvModel", Any).GetValue(form);
                MVGraphics page = Assert.Single(m.mvGraphicsList);
                Assert.Equal("Grafik_1", page.name);
                Assert.Same(page, m.mvGraphics);
                Assert.Empty(page.mvPlotNamesList);
                Assert.False(m.hasSinglePlots() || m.hasConstants());
            }
        }

        [Fact]
        public void SaveThenOpenGivesEqualModel()
        {
            MVModel saved = SampleModel();
            MVModel opened = Read(Save(saved), new int[3]);
            Assert.Equal(ModelBytes(saved), ModelBytes(opened));
            Assert.Equal(saved.mvSinglePlotList.Select(x => x.GetType()), opened.mvSinglePlotList.Select(x => x.GetType()));
            Assert.Equal("Grafik_2", opened.mvGraphics.name);
            Assert.Equal(MVCoordSys.mvCSStyle.LOGARITHM, opened.mvGraphics.cs.yStyle);
            Assert.True(opened.mvComment.openCommentDialogAtLoad);   // Open then shows the comment dialog
        }

        [Fact]
        public void LoadMergesByNameAndRenamesEqualPages()
        {
            MVModel loaded = new MVModel();
            loaded.initMVGraphics();
            loaded.mcScalarList.Add(new MCScalar("k", 9.0));
            loaded.mcScalarList.Add(new MCScalar("q", 1.0));
            loaded.mvSinglePlotList.Add(new MVDatasetDefinition("f_1") { path = "new.txt" });
            loaded.mvComment.commentsText = "more";
            int[] counter = new int[3];
            MVModel tmp = Read(Save(loaded), counter);

            MVModel current = SampleModel();
            current.AddAndMerge(tmp, counter, true);
            Assert.Equal(new[] { "k", "q" }, current.mcScalarList.Select(x => x.name));
            Assert.Equal(9.0, MCScalar.Re(current.mcScalarList[0]));
            Assert.Equal("new.txt", Assert.IsType<MVDatasetDefinition>(current.mvSinglePlotList.Last()).path);
            Assert.Single(current.mvSinglePlotList, x => x.name == "f_1");
            Assert.Equal(new[] { "Grafik_1", "Grafik_2", "Grafik_1 (2)" }, current.mvGraphicsList.Select(x => x.name));
            Assert.Equal("note\r\nmore", current.mvComment.commentsText);
            Assert.Equal(new int[3], counter);

            MVModel kept = SampleModel();
            kept.AddAndMerge(Read(Save(loaded), new int[3]), new int[3], false);
            Assert.Equal(2.5, MCScalar.Re(kept.mcScalarList[0]));
            Assert.IsType<MVFctDefinition>(kept.mvSinglePlotList[0]);
        }

        [Fact]
        public void LoadBeyondTheLimitCountsAndReportsDroppedConstants()
        {
            MVModel current = SampleModel();
            for (int i = current.mcScalarList.Count; i < MVModel.Const_MaxConstantsCount; i++)
                current.mcScalarList.Add(new MCScalar("c" + i, 1.0));
            MVModel loaded = new MVModel();
            loaded.initMVGraphics();
            loaded.mcScalarList.Add(new MCScalar("extra", 1.0));
            int[] counter = new int[3];
            current.AddAndMerge(Read(Save(loaded), counter), counter, true);
            Assert.Equal(new[] { 1, 0, 0 }, counter);
            Assert.Equal(MVModel.Const_MaxConstantsCount, current.mcScalarList.Count);
            Assert.Contains("[1] Konstanten nicht übernommen", MVModel.getReadInfoStringAboutDroppedObjects(counter));
        }

        [Fact]
        public void ExitDeletesTheDragTempFile()
        {
            using (MVFormMain form = new MVFormMain())
            {
                string tmp = (string)typeof(MVFormMain).GetField("mvDglDragAndDropTmpFilePath", Any).GetValue(null);
                Assert.True((bool)Call(typeof(MVFormMain), "dragAndDrop_FileSave", tmp, SampleModel()));
                Assert.True(File.Exists(tmp));
                FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                Call(form, "MVMainForm_FormClosing", form, e);   // saved model: no question
                Assert.False(e.Cancel);
                Assert.False(File.Exists(tmp));
            }
        }

        [Fact]
        public void DropOfOwnDragStreamMerges()
        {
            // As MVFormGraphicsAdmin drags a plot row: a fresh model holding that plot.
            MVModel source = SampleModel();
            MVModel payload = new MVModel();
            payload.mvSinglePlotList.Add(source.mvSinglePlotList[3]);
            string path = Path.GetTempFileName();
            Assert.True((bool)Call(typeof(MVFormMain), "dragAndDrop_FileSave", path, payload));

            MVModel target = new MVModel();
            target.initMVGraphics();
            target.mvGraphicsList.Add(new MVGraphics("other"));
            target.mvGraphics = target.mvGraphicsList[1];
            Assert.True(MVFormMain.dragAndDrop_FileLoad(path, target.mvGraphics, out MVModel dropped, out int[] counter));
            Assert.True(target.AddMergeAndCheckForDragAndDrop(dropped, counter, true));
            target.adjustPlotsGraphicsNames();
            File.Delete(path);

            MVDgl1Gew plot = Assert.IsType<MVDgl1Gew>(Assert.Single(target.mvSinglePlotList));
            Assert.Equal("-y", plot.mcDglFct.fctStr);
            Assert.Equal(new[] { "other" }, plot.mvGraphicNamesList);
            Assert.Equal(new[] { "y" }, target.mvGraphics.mvPlotNamesList);
            Assert.Empty(target.mvGraphicsList[0].mvPlotNamesList);
        }

        [Fact]
        public void DropOfPageKeepsItsPlots()
        {
            // As MVFormGraphicsAdmin drags a page row: a fresh model holding a copy of that page.
            MVModel target = TestModel.NewModel();
            target.mvSinglePlotList.Add(new MVFctDefinition("f_1") { mvGraphicNamesList = { "Grafik_1" } });
            target.mvGraphics.mvPlotNamesList.Add("f_1");
            MVModel payload = new MVModel();
            payload.mvGraphicsList.Add(target.mvGraphics.getCopy());
            string path = Path.GetTempFileName();
            Assert.True((bool)Call(typeof(MVFormMain), "dragAndDrop_FileSave", path, payload));

            Assert.True(MVFormMain.dragAndDrop_FileLoad(path, target.mvGraphics, out MVModel dropped, out int[] counter));
            File.Delete(path);
            target.AddMergeAndCheckForDragAndDrop(dropped, counter, true);
            target.adjustPlotsGraphicsNames();

            Assert.Equal(new[] { "Grafik_1", "Grafik_1 (2)" }, target.mvGraphicsList.Select(x => x.name));
            Assert.Equal(new[] { "f_1" }, target.mvGraphicsList[1].mvPlotNamesList);
            Assert.Equal(new[] { "Grafik_1", "Grafik_1 (2)" }, target.mvSinglePlotList[0].mvGraphicNamesList);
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

        static MVModel DropSelvaVel(MCAnaModel m)
        {
            MVModel target = new MVModel();
            target.initMVGraphics();
            target.mvGraphics.cs.xmin = -3;
            string path = WriteSelvaVelStream(m);
            Assert.True(MVFormMain.dragAndDrop_FileLoad(path, target.mvGraphics, out MVModel dropped, out int[] counter));
            File.Delete(path);
            target.AddMergeAndCheckForDragAndDrop(dropped, counter, true);
            target.adjustPlotsGraphicsNames();
            return target;
        }

        [Fact]
        public void DropOfSelvaVelFunctionAddsPlot()
        {
            MCAnaModel ana = new MCAnaModel();
            ana.mcFctList.Add(new MCFct("g", "t^2+1"));
            MVModel target = DropSelvaVel(ana);
            MVFctDefinition f = Assert.IsType<MVFctDefinition>(Assert.Single(target.mvSinglePlotList));
            Assert.Equal("g", f.name);
            Assert.Equal("t^2+1", f.mcFct.fctStr);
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

        [Fact]
        public void SelvaVelContentThatCannotBeTakenOverIsRefused()
        {
            MCAnaModel two = new MCAnaModel(); two.mcFctList.Add(new MCFct("g", "x")); two.mcFctList.Add(new MCFct("h", "x"));
            MCAnaModel abs = new MCAnaModel(); abs.mcFctList.Add(new MCFct("g", "x") { mcFctAbstract = MCFct.MCFctAbstract.IS_ABSTRACT });
            MCAnaModel cpx = new MCAnaModel(); cpx.mcScalarList.Add(new MCScalar("c", new System.Numerics.Complex(1, 2)));
            MCAnaModel ds = new MCAnaModel(); ds.mcDatasetList.Add(new MCDataset("d"));
            MCAnaModel mat = new MCAnaModel(); mat.mcMatList.Add(new MCMat("M", 2, 2));
            var cases = new (MCAnaModel, ImportMCAna_TransferBridge.ImportMCAnaError, string)[] {
                (two, ImportMCAna_TransferBridge.ImportMCAnaError.MULTIPLE_FCTS_NOT_SUPPORTED, "nur eine Funktion"),
                (abs, ImportMCAna_TransferBridge.ImportMCAnaError.ABSTRACT_FCTS_NOT_SUPPORTED, "abstrakt"),
                (cpx, ImportMCAna_TransferBridge.ImportMCAnaError.COMPLEX_SCALARS_NOT_SUPPORTED, "reelle Skalare"),
                (ds, ImportMCAna_TransferBridge.ImportMCAnaError.MCANA_DATASETS_NOT_SUPPORTED, "Datenreihen"),
                (mat, ImportMCAna_TransferBridge.ImportMCAnaError.MCANA_MATRICES_NOT_SUPPORTED, "Matrizen") };
            foreach (var c in cases)
            {
                MVModel target = new MVModel();
                target.initMVGraphics();
                Assert.Equal(c.Item2, ImportMCAna_TransferBridge.transfer(target.mvGraphics, target, c.Item1, out string message));
                Assert.Contains(c.Item3, message);
                Assert.False(target.hasSinglePlots() || target.hasConstants());
            }
        }
    }
}
