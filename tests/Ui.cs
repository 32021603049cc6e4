using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OrpiCom.Tests
{
    /// <summary>Runs the program's main form on a session file and acts as a person at its dialog.</summary>
    static class Ui
    {
        public static string WriteSession(AppSession session)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, JsonConvert.SerializeObject(session));
            return file;
        }

        public static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);

        /// <summary>Opens the form as Program does, clicks the button, hands the first dialog that opens to
        /// atDialog and closes it, then closes the form.</summary>
        public static void Run(FrmOrpiCom form, string button, Action<Form> atDialog)
        {
            // As in the program, awaits resume on the form's thread, not on the test runner's context.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Exception failure = null;
            var handled = false;
            var deadline = DateTime.Now.AddSeconds(60);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                if (dialog != null && !handled)
                {
                    handled = true;
                    try { atDialog(dialog); } catch (Exception ex) { failure = ex; }
                    dialog.Close();
                }
                else if (dialog == null && handled || DateTime.Now > deadline)
                {
                    timer.Stop();
                    dialog?.Close();
                    form.Close();
                }
            };
            form.Shown += (s, e) => { timer.Start(); form.BeginInvoke(new Action(Field<Button>(form, button).PerformClick)); };
            Application.Run(form);
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.True(handled, "no dialog opened");
        }
    }
}
