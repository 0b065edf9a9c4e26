using System;
using System.Collections.Generic;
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

        // Runs the message loop in 20 ms steps for half a second, or until done (at most five seconds); returns done.
        internal static bool Pump(Func<bool> done = null)
        {
            for (int i = 0; done == null ? i < 25 : i < 250 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            return done == null || done();
        }

        // The model a main window works on (its private property mvModel).
        internal static MVModel Model(MVFormMain f) => (MVModel)typeof(MVFormMain).GetProperty("mvModel", Any).GetValue(f);

        // Calls a method by name, also a private one, or a static one when target is a Type; what it throws is rethrown.
        internal static object Call(object target, string name, params object[] args)
        {
            Type t = target as Type ?? target.GetType();
            try { return t.GetMethod(name, Any).Invoke(target is Type ? null : target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        internal static void SetField(object o, string name, object value) => o.GetType().GetField(name, Any).SetValue(o, value);

        private static int waiting;                               // Answer calls whose dialog has not opened yet
        private static readonly List<Form> taken = new List<Form>();  // dialogs being answered

        // Runs click, which opens a modal dialog or message box, and answers it: a timer takes the first form that opens,
        // runs answer on it (answer may open a further dialog through Answer in turn) and then closes it if it is still
        // open. Until click returns it closes any other box that opens, as no Answer waits for it (Mono's DataGridView
        // reports a new row's selection before the row holds its values, so some grids raise a "not found" box).
        // Returns the first form, or null when none opened.
        internal static Form Answer(Action click, Action<Form> answer = null)
        {
            Form dlg = null;
            bool done = false;
            ExceptionDispatchInfo failure = null;
            int before = Application.OpenForms.Count;
            waiting++;
            using (Timer t = new Timer { Interval = 50 })
            {
                t.Tick += (s, e) =>
                {
                    if (dlg == null && Application.OpenForms.Count > before)
                    {
                        dlg = Application.OpenForms[before];
                        taken.Add(dlg);
                        waiting--;
                        dlg.BeginInvoke((Action)(() =>
                        {
                            try { answer?.Invoke(dlg); }
                            catch (Exception ex) { failure = ExceptionDispatchInfo.Capture(ex); }
                            done = true;
                        }));
                    }
                    else if (dlg != null && (done || waiting == 0))
                    {
                        for (int i = Application.OpenForms.Count - 1; i >= before; i--)
                            if (done || !taken.Contains(Application.OpenForms[i])) Application.OpenForms[i].Close();
                    }
                };
                t.Start();
                click();
            }
            if (dlg == null) waiting--;
            taken.Remove(dlg);
            failure?.Throw();
            return dlg;
        }
    }
}
