using System.IO;
using Xunit;

namespace MVDgl.Tests
{
    public class MVs2FileTests
    {
        // The header that MVFormMain.FileImportMVs2MenuItem_Click reads: -1 file version, -2 code version, 1 model, 999.
        internal static byte[] WriteMVs2File(MVs2.MVModel model, MVs2.MVVersionNumber fileVersion)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(-1); fileVersion.writeToFile(w);
            w.Write(-2); MVs2.MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(w);
            w.Write(1); model.writeToFile(w);
            w.Write(999);
            return ms.ToArray();
        }

        internal static MVs2.MVModel SampleModel()
        {
            MVs2.MVModel m = new MVs2.MVModel();
            m.mvFctList.Add(new MVs2.MVFctDefinition { name = "f_1", fctStr = "sin(x)", variable = "x", xmin = 0, xmax = 3, steps = 30, visible = true });
            m.mvConstList.Add(new MVs2.MVConstDefinition { name = "k", d_value = 2.5 });
            m.mvDatasetList.Add(new MVs2.MVDatasetDefinition { name = "d_1", path = "data.txt", total_columns = 2, x_column = 1, y_column = 2 });
            return m;
        }

        [Fact]
        public void ModelWrittenWithHeaderReadsBack()
        {
            BinaryReader r = new BinaryReader(new MemoryStream(WriteMVs2File(SampleModel(), MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat)));
            Assert.Equal(-1, r.ReadInt32());
            MVs2.MVVersionNumber v = new MVs2.MVVersionNumber();
            Assert.True(v.readFromFile(r));
            Assert.True(v.isThisApplication());
            Assert.True(MVs2.MVVersionNumber.VersionCompare(v, MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat) <= 0);
            Assert.Equal(-2, r.ReadInt32());
            Assert.True(new MVs2.MVVersionNumber().readFromFile(r));
            Assert.Equal(1, r.ReadInt32());
            MVs2.MVModel m = new MVs2.MVModel();
            Assert.True(m.readFromFile(r));
            Assert.Equal(999, r.ReadInt32());
            Assert.Equal("sin(x)", Assert.Single(m.mvFctList).fctStr);
            Assert.Equal(2.5, Assert.Single(m.mvConstList).d_value);
            Assert.Equal(2, Assert.Single(m.mvDatasetList).y_column);
        }

        [Fact]
        public void NewerFileFormatIsRefused()
        {
            BinaryReader r = new BinaryReader(new MemoryStream(WriteMVs2File(SampleModel(), new MVs2.MVVersionNumber(9, 0, 0, 0))));
            r.ReadInt32();
            MVs2.MVVersionNumber v = new MVs2.MVVersionNumber();
            Assert.True(v.readFromFile(r));
            Assert.True(MVs2.MVVersionNumber.VersionCompare(v, MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0);
        }
    }
}
