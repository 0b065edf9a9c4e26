using MVDgl;
using SelvaVel;

namespace MVDgl.Tests
{
    internal static class TestModel
    {
        // What MVFormMain does when it takes a new model: one page "Grafik_1", its options made the main ones.
        internal static MVModel NewModel()
        {
            MVModel m = new MVModel();
            m.initMVGraphics();
            MCOptions.setMainOptionElement(m.mcOptions);
            MVOptions.setMainOptionElement(m.mvOptions);
            return m;
        }
    }
}
