using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MonoTorrent.Common;
using PureComponents.EntrySet.Lists;
using UltraTorrent.SettingsControls;

namespace UltraTorrent.Tests
{
    /// <summary>
    /// The real main window on its own UI thread, with its settings and data in a temporary
    /// folder. Open message boxes are recorded and closed by a timer, so they never block.
    /// </summary>
    internal sealed class UltraTorrentApp : IDisposable
    {
        private static readonly List<Exception> _UiErrors = new List<Exception>();
        private readonly Thread _Thread;
        private readonly List<string> _Messages = new List<string>();

        static UltraTorrentApp()
        {
            Application.ThreadException += (s, e) => { lock (_UiErrors) _UiErrors.Add(e.Exception); };
        }

        /// <summary>
        /// Points HOME and XDG_CONFIG_HOME (the application-data folder) at a new temporary
        /// folder and reads the settings from there, as a first start does.
        /// </summary>
        public static string NewHome()
        {
            string home = Path.Combine(Path.GetTempPath(), "ut-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Program.Initialize();
            return home;
        }

        public UltraTorrentApp(params string[] args)
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            _Thread = new Thread(() =>
            {
                Form = new GUITorrent(args);
                Form.Shown += delegate { shown.Set(); };
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += delegate { CloseMessageBoxes(); };
                closer.Start();
                Application.Run(Form);
                closer.Dispose();
            });
            _Thread.SetApartmentState(ApartmentState.STA);
            _Thread.IsBackground = true;
            _Thread.Start();
            if (!shown.WaitOne(30000))
                throw new TimeoutException("The main window did not open");
        }

        public GUITorrent Form { get; private set; }

        public LightGrid Grid
        {
            get { return Field<LightGrid>(Form.DownloadControl, "lgDownloads"); }
        }

        public string[] Messages
        {
            get { lock (_Messages) return _Messages.ToArray(); }
        }

        /// <summary>
        /// Runs on the UI thread as an event handler does: Invoke would run it with the calling
        /// thread's (empty) synchronization context, and background workers started from it
        /// would then complete on pool threads.
        /// </summary>
        public T Get<T>(Func<T> func)
        {
            return (T)Form.Invoke((Func<T>)delegate
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                return func();
            });
        }

        public void Do(Action action)
        {
            Get(() => { action(); return 0; });
        }

        /// <summary>
        /// Waits, polling on the UI thread, until the condition holds.
        /// </summary>
        public void WaitUntil(Func<bool> condition, string what, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Get(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Waited for: " + what);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The download rows, each as its cell texts.
        /// </summary>
        public string[][] Rows()
        {
            return Get(() => Grid.Rows.Cast<LightGridRow>().Select(r => r.Cells.Select(c => c.Text).ToArray()).ToArray());
        }

        /// <summary>
        /// Selects the row of the torrent with that name, as a click on it does.
        /// </summary>
        public void Select(string name)
        {
            Do(() =>
            {
                foreach (LightGridRow row in Grid.Rows)
                    row.GetType().GetField("IsSelected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row, row.Cells[0].Text == name);
                Grid.GetType().GetField("_CurrentRow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Grid, Grid.Rows.Cast<LightGridRow>().First(r => r.Cells[0].Text == name));
            });
        }

        /// <summary>
        /// Opens the downloads context menu and clicks one of its items.
        /// </summary>
        public void ClickMenu(string item)
        {
            Do(() =>
            {
                ContextMenuStrip menu = Field<ContextMenuStrip>(Form.DownloadControl, "downloadsContextMenuStrip");
                typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { new System.ComponentModel.CancelEventArgs() });
                ToolStripMenuItem menuItem = Field<ToolStripMenuItem>(Form.DownloadControl, item);
                if (!menuItem.Enabled)
                    throw new InvalidOperationException(item + " is disabled");
                menuItem.PerformClick();
            });
        }

        /// <summary>
        /// Raises Click on a control, as a mouse click does.
        /// </summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Writes files of the given sizes under the folder and makes a .torrent of the file (one
        /// path) or of the folder (several), with the program's TorrentCreator.
        /// </summary>
        public static string MakeTorrent(string folder, string torrentPath, params string[] files)
        {
            foreach (string file in files)
            {
                string path = Path.Combine(folder, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, Enumerable.Range(0, 40000 + file.Length).Select(i => (byte)(i * 7 + file.Length)).ToArray());
            }

            TorrentCreator creator = new TorrentCreator();
            creator.Path = files.Length == 1 ? Path.Combine(folder, files[0]) : Path.Combine(folder, Path.GetDirectoryName(files[0]));
            creator.PieceLength = creator.RecommendedPieceSize();
            creator.Create(torrentPath);
            return torrentPath;
        }

        private void CloseMessageBoxes()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (form.Name == "MsgBox")
                {
                    lock (_Messages) _Messages.Add(Texts(form));
                    form.Close();
                }
            }
        }

        private static string Texts(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(Texts));
        }

        /// <summary>
        /// Closes the window as the user does and fails on any error the UI thread raised.
        /// </summary>
        public void Dispose()
        {
            if (Form.IsHandleCreated)
                Form.BeginInvoke((MethodInvoker)Form.Close);
            _Thread.Join(20000);
            lock (_UiErrors)
            {
                Exception[] errors = _UiErrors.ToArray();
                _UiErrors.Clear();
                if (errors.Length > 0)
                    throw new AggregateException("Errors on the UI thread", errors);
            }
        }
    }
}
