using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>Runs the program's start on its own UI thread and reaches into its windows.</summary>
    static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        static Control _uiThread;

        /// <summary>
        /// Builds and shows a window on the one UI thread of the test run (Mono's Windows Forms wants a single
        /// message loop), started on first use.
        /// </summary>
        public static Form StartWindow(Func<Form> makeForm)
        {
            return OnUiThread(() => { Form form = makeForm(); form.Show(); form.Activate(); return form; });
        }

        public static T OnUiThread<T>(Func<T> func)
        {
            lock (typeof(Ui))
            {
                if (_uiThread == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread ui = new Thread(() =>
                    {
                        _uiThread = new Control();
                        _uiThread.CreateControl();
                        ready.Set();
                        Application.Run();
                    });
                    ui.SetApartmentState(ApartmentState.STA);
                    ui.IsBackground = true;
                    ui.Start();
                    ready.WaitOne();
                }
            }
            return On(_uiThread, func);
        }

        public static Form[] OpenForms()
        {
            lock (Application.OpenForms) return Application.OpenForms.Cast<Form>().ToArray();
        }

        public static T On<T>(Control ctl, Func<T> func)
        {
            return (T)ctl.Invoke(func);
        }

        public static void On(Control ctl, Action action)
        {
            ctl.Invoke(action);
        }

        /// <summary>Runs action and answers the message box it opens with OK; true when one was shown.</summary>
        public static bool AnswerMessageBox(Control owner, Action action)
        {
            bool shown = false;
            Thread closer = new Thread(() =>
            {
                Func<Form> findBox = () => OpenForms().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible && f.IsHandleCreated);
                Form box = null;
                shown = TestPaths.WaitFor(() => (box = findBox()) != null, 10000);
                // answered only once its modal loop runs; answered too early, the loop would start on a closed box
                while (box != null && !box.IsDisposed)
                {
                    Thread.Sleep(300);
                    try { box.BeginInvoke((Action)(() => box.DialogResult = DialogResult.OK)); } catch (InvalidOperationException) { }
                    box = findBox();
                }
            });
            closer.IsBackground = true;
            closer.Start();
            if (owner == null) OnUiThread(() => { action(); return 0; }); else owner.Invoke(action);
            closer.Join(15000);
            return shown;
        }

        public static Process Run(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
        }
    }
}
