using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace UltraTorrent.Tests.TalbeRaComponent.Dialogs
{
    /// <summary>
    /// What the dialogs need from the process they run in, made ready once:
    /// - an entry assembly with a Guid and version 1.0.0.0 (AppManager.AppId/Version read it): in the
    ///   tests' AppDomain of xunit.console the entry assembly is null, and the first assembly run with
    ///   AppDomain.ExecuteAssembly becomes it, so a small emitted program is run there;
    /// - one UI thread: Mono posts every WindowsFormsSynchronizationContext callback (BackgroundWorker
    ///   completions) to the control kept in its static field invoke_control, so that control is made
    ///   one of this thread.
    /// </summary>
    internal static class DialogsHost
    {
        private static Control _Invoker;

        static DialogsHost()
        {
            TestEnvironment.Prepare();
            if (Assembly.GetEntryAssembly() == null)
            {
                string folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.Folder, "host")).FullName;
                AppDomain.CurrentDomain.ExecuteAssembly(TestEnvironment.WriteHostProgram(folder, "TestHost", "6d2b6f1e-3c57-4d0a-9a0e-1f4b8c2d7e90"));
            }

            // The thread must not touch this class's fields while this constructor waits for it.
            ManualResetEvent ready = new ManualResetEvent(false);
            Control invoker = null;
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                invoker = new Control();
                invoker.CreateControl();
                FieldInfo field = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
                if (field != null) field.SetValue(null, invoker);
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            _Invoker = invoker;
        }

        /// <summary>Runs body on the UI thread and throws what it throws.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            _Invoker.Invoke((MethodInvoker)delegate
            {
                try { body(); }
                catch (Exception e) { error = e; }
            });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Handles the UI thread's messages until done is true (15 s at most).</summary>
        public static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>The control of the form with the given name (at any depth).</summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    /// <summary>
    /// Answers the message boxes (MsgBox, and Mono's MessageBox) of the UI thread: keeps their text
    /// and presses the button of the given result (else the first). Any other modal form is kept by
    /// name and closed.
    /// </summary>
    internal sealed class MessageAnswerer : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public readonly List<string> Forms = new List<string>();
        private readonly DialogResult _Answer;
        private readonly System.Windows.Forms.Timer _Timer = new System.Windows.Forms.Timer();

        public MessageAnswerer(DialogResult answer)
        {
            _Answer = answer;
            _Timer.Interval = 50;
            _Timer.Tick += delegate { Answer(); };
            _Timer.Start();
        }

        private void Answer()
        {
            foreach (Form form in TestEnvironment.OpenForms().Where(f => f.Visible && f.Modal))
            {
                FieldInfo monoText = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (monoText == null && form.Name != "MsgBox")
                {
                    Forms.Add(form.Name);
                    form.Close();
                    continue;
                }
                Texts.Add(monoText != null ? (string)monoText.GetValue(form) : form.Controls.OfType<System.Windows.Forms.Label>().Single().Text);
                List<Button> buttons = Buttons(form).ToList();
                (buttons.FirstOrDefault(b => b.DialogResult == _Answer) ?? buttons.First()).PerformClick();
            }
        }

        private static IEnumerable<Button> Buttons(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => c is Button ? new[] { (Button)c } : Buttons(c));
        }

        public void Dispose()
        {
            _Timer.Dispose();
        }
    }
}
