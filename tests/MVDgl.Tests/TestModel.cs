using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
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

        // Runs click, which opens a modal dialog or message box, and answers it: a timer takes the newest open form once it
        // shows, runs answer on it (answer may open a further dialog through Answer in turn) and closes it if it is still
        // open. Returns that form, or null when none opened.
        internal static Form Answer(Action click, Action<Form> answer = null)
        {
            Form dlg = null;
            ExceptionDispatchInfo failure = null;
            int before = Application.OpenForms.Count;
            using (Timer t = new Timer { Interval = 50 })
            {
                t.Tick += (s, e) =>
                {
                    if (Application.OpenForms.Count <= before) return;
                    t.Stop();
                    dlg = Application.OpenForms[before];
                    try { answer?.Invoke(dlg); }
                    catch (Exception ex) { failure = ExceptionDispatchInfo.Capture(ex); }
                    for (int i = Application.OpenForms.Count - 1; i >= before; i--) Application.OpenForms[i].Close();
                };
                t.Start();
                click();
            }
            failure?.Throw();
            return dlg;
        }
    }
}
