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
    /// The real main window, with its settings and data in a temporary folder. Every window of
    /// the tests runs on one UI thread that lives as long as the tests, with a synchronization
    /// context that posts to it: under Mono, WindowsFormsSynchronizationContext posts to the
    /// first UI thread of the process, which may be another test's, so background workers would
    /// never complete. Open message boxes are recorded and closed by a timer, so they never block.
    /// </summary>
    internal sealed class UltraTorrentApp : IDisposable
    {
        private static readonly List<Exception> _UiErrors = new List<Exception>();
        private static readonly List<string> _Messages = new List<string>();
        private static readonly Control _Ui = StartUiThread();
        private readonly ManualResetEvent _Closed = new ManualResetEvent(false);

        private static Control StartUiThread()
        {
            Application.ThreadException += (s, e) => { lock (_UiErrors) _UiErrors.Add(e.Exception); };
            Control ui = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                ui = new Control();
                ui.CreateControl();
                SynchronizationContext.SetSynchronizationContext(new UiContext(ui));
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += delegate { CloseMessageBoxes(); };
                closer.Start();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            return ui;
        }

        /// <summary>
        /// Points the application-data folder (XDG_CONFIG_HOME) at a new folder in the run's
        /// folder and reads the settings from there, as a first start does.
        /// </summary>
        public static string NewHome()
        {
            string home = Path.Combine(TestEnvironment.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Program.Initialize();
            return home;
        }

        public UltraTorrentApp(params string[] args)
        {
            lock (_Messages) _Messages.Clear();
            ManualResetEvent shown = new ManualResetEvent(false);
            Do(() =>
            {
                Form = new GUITorrent(args);
                Form.Shown += delegate { shown.Set(); };
                Form.Disposed += delegate { _Closed.Set(); };
                Form.Show();
            });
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
        /// Runs on the UI thread, as an event handler does.
        /// </summary>
        public T Get<T>(Func<T> func)
        {
            return (T)_Ui.Invoke(func);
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

        private static void CloseMessageBoxes()
        {
            foreach (Form form in TestEnvironment.OpenForms())
            {
                // Only this thread's: other tests' dialogs run on their own UI thread.
                if (form.Name == "MsgBox" && !form.InvokeRequired)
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
            _Ui.BeginInvoke((MethodInvoker)Form.Close);
            _Closed.WaitOne(20000);
            lock (_UiErrors)
            {
                Exception[] errors = _UiErrors.ToArray();
                _UiErrors.Clear();
                if (errors.Length > 0)
                    throw new AggregateException("Errors on the UI thread", errors);
            }
        }

        /// <summary>
        /// Runs what is posted on the tests' UI thread.
        /// </summary>
        private sealed class UiContext : SynchronizationContext
        {
            private readonly Control _Control;

            public UiContext(Control control)
            {
                _Control = control;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _Control.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _Control.Invoke(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
