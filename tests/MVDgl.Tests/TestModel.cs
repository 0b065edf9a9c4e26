using System;
using System.Reflection;
using MVDgl;
using SelvaVel;

namespace MVDgl.Tests
{
    internal static class TestModel
    {
        internal const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        // What MVFormMain does when it takes a new model: one page "Grafik_1", its options made the main ones.
        internal static MVModel NewModel()
        {
            MVModel m = new MVModel();
            m.initMVGraphics();
            MCOptions.setMainOptionElement(m.mcOptions);
            MVOptions.setMainOptionElement(m.mvOptions);
            return m;
        }

        // Calls a method by name, also a private one, or a static one when target is a Type; what it throws is rethrown.
        internal static object Call(object target, string name, params object[] args)
        {
            Type t = target as Type ?? target.GetType();
            try { return t.GetMethod(name, Any).Invoke(target is Type ? null : target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        internal static void SetField(object o, string name, object value) => o.GetType().GetField(name, Any).SetValue(o, value);
    }
}
