using System.IO;
using System.Linq;
using SelvaVel;
using Xunit;

namespace MVDgl.Tests
{
    // Job 5: Datei > Import *.mvs2-Datei (MVFormMain.FileImportMVs2MenuItem_Click).
    public class MVs2FileTests
    {
        // The header that FileImportMVs2MenuItem_Click reads: -1 file version, -2 code version, 1 model, 999.
        static byte[] WriteMVs2File(MVs2.MVModel model, MVs2.MVVersionNumber fileVersion)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(-1); fileVersion.writeToFile(w);
            w.Write(-2); MVs2.MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(w);
            w.Write(1); model.writeToFile(w);
            w.Write(999);
            return ms.ToArray();
        }

        // The file version record as the handler reads and checks it before its refusal messages.
        static MVs2.MVVersionNumber ReadFileVersion(BinaryReader r)
        {
            Assert.Equal(-1, r.ReadInt32());
            MVs2.MVVersionNumber v = new MVs2.MVVersionNumber();
            Assert.True(v.readFromFile(r));
            return v;
        }

        static MVs2.MVModel SampleModel()
        {
            MVs2.MVModel m = new MVs2.MVModel();
            MVs2.MVFctDefinition f = new MVs2.MVFctDefinition { name = "f_1", fctStr = "K*SIN(X)", variable = "x", xmin = 0, xmax = 3, steps = 30, visible = true };
            f.mvPen.color = "Green"; f.mvPen.width = 3f; f.mvPen.curveStyle = MVs2.MVPen.MVCurveStyle.MVCROSSES;
            f.mvLegend.active = true; f.mvLegend.text = "Sinus";
            m.mvFctList.Add(f);
            m.mvConstList.Add(new MVs2.MVConstDefinition { name = "k", d_value = 2.5 });
            m.mvDatasetList.Add(new MVs2.MVDatasetDefinition { name = "d_1", path = "data.txt", total_columns = 2, x_column = 1, y_column = 2 });
            m.cs.xmin = -4; m.cs.labelx = "t"; m.cs.yStyle = MVs2.MVCoordSys.mvCSStyle.LOGARITHM;
            m.mvSettings.legendVisible = true;
            m.mvComment.commentsText = "from MVs2";
            return m;
        }

        [Fact]
        public void ImportAddsPageWithItsFunctionConstantAndDataset()
        {
            BinaryReader r = new BinaryReader(new MemoryStream(WriteMVs2File(SampleModel(), MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat)));
            MVs2.MVVersionNumber v = ReadFileVersion(r);
            Assert.True(v.isThisApplication());
            Assert.True(MVs2.MVVersionNumber.VersionCompare(v, MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat) <= 0);
            Assert.Equal(-2, r.ReadInt32());
            Assert.True(new MVs2.MVVersionNumber().readFromFile(r));
            Assert.Equal(1, r.ReadInt32());
            MVs2.MVModel mvs2 = new MVs2.MVModel();
            Assert.True(mvs2.readFromFile(r));
            Assert.Equal(999, r.ReadInt32());

            MVModel model = new MVModel();
            MVOptions.setMainOptionElement(model.mvOptions);
            model.initMVGraphics();
            int[] counter = new int[3];
            Assert.Equal(ImportMVs2_TransferBridge.ImportMVs2Error.NO_ERROR,
                         ImportMVs2_TransferBridge.transfer(model, mvs2, MVOptions.getMainOptionElement().replaceElementsAtImport, counter, out string message));
            model.adjustPlotsGraphicsNames();

            MVGraphics page = model.mvGraphics;
            Assert.Equal(new[] { "Grafik_1", "MVs2Grafik_1" }, model.mvGraphicsList.Select(x => x.name));
            Assert.Same(page, model.mvGraphicsList[1]);
            Assert.Equal(-4, page.cs.xmin);
            Assert.Equal("t", page.cs.labelx);
            Assert.Equal(MVCoordSys.mvCSStyle.LOGARITHM, page.cs.yStyle);
            Assert.True(page.mvSettings.legendVisible);
            Assert.Equal(new[] { "f_1", "d_1" }, page.mvPlotNamesList);

            MVFctDefinition f = Assert.IsType<MVFctDefinition>(model.mvSinglePlotList[0]);
            Assert.Equal("k*sin(x)", f.mcFct.fctStr);   // case matched to constant, variable and built-in
            Assert.Equal(30, f.steps);
            Assert.Equal("Green", f.mvPen.color);
            Assert.Equal(MVPen.MVCurveStyle.MVCROSSES, f.mvPen.curveStyle);
            Assert.Equal("Sinus", f.mvLegend.text);
            Assert.Equal(new[] { "MVs2Grafik_1" }, f.mvGraphicNamesList);
            Assert.Equal("data.txt", Assert.IsType<MVDatasetDefinition>(model.mvSinglePlotList[1]).path);
            MCScalar k = Assert.Single(model.mcScalarList);
            Assert.Equal(2.5, MCScalar.Re(k));
            Assert.Equal("from MVs2", model.mvComment.commentsText);
            Assert.Equal(new int[3], counter);
        }

        [Fact]
        public void FileOfAnotherProgramOrNewerFormatIsRefused()
        {
            // An .mvdgl file starts with the same record, written by MVDgl's own version number.
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(-1); MVUpwardPortables.mvVersionNumber_currentFileFormat.writeToFile(w);
            Assert.False(ReadFileVersion(new BinaryReader(new MemoryStream(ms.ToArray()))).isThisApplication());

            MVs2.MVVersionNumber newer = ReadFileVersion(new BinaryReader(new MemoryStream(WriteMVs2File(SampleModel(), new MVs2.MVVersionNumber(9, 0, 0, 0)))));
            Assert.True(newer.isThisApplication());
            Assert.True(MVs2.MVVersionNumber.VersionCompare(newer, MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0);
        }
    }
}
