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

        /// <summary>Runs the window that makeForm builds on an STA thread with its own message loop.</summary>
        public static Form StartWindow(Func<Form> makeForm)
        {
            Form form = null;
            Thread ui = new Thread(() => { form = makeForm(); Application.Run(form); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            TestPaths.WaitFor(() => form != null && form.IsHandleCreated && form.Visible, 30000);
            return form;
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
                Form box = null;
                if (shown = TestPaths.WaitFor(() => (box = OpenForms().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible)) != null, 10000))
                    box.Invoke((Action)(() => { box.DialogResult = DialogResult.OK; box.Close(); }));
            });
            closer.IsBackground = true;
            closer.Start();
            if (owner == null) action(); else owner.Invoke(action);
            closer.Join(15000);
            return shown;
        }

        public static Process Run(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });
        }
    }
}
