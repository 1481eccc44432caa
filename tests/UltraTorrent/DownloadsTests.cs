/*
 * Tests the download list of the main window: adding torrents and refusing a duplicate, stop and
 * start, the Completed filter, saving and restoring the list, torrent creation, the active-torrent
 * queue and the two delete actions. Remote writes a torrent's data outside the downloads folder so
 * it keeps downloading. Local writes the data into the downloads folder so the check finds it
 * complete and it seeds. Each test drives the window through UltraTorrentApp and polls the
 * displayed state with WaitUntil, because the engine changes states in the background. Message
 * boxes are read back from app.Messages.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using MonoTorrent.Common;
using PureComponents.EntrySet.Lists;
using TalbeRa.Formatting;
using UltraTorrent.Controls;
using UltraTorrent.SettingsControls;
using Xunit;
using Label = PureComponents.EntrySet.Controls.Label;

namespace UltraTorrent.Tests
{
    [Collection("UltraTorrent")]
    public class DownloadsTests
    {
        /// <summary>
        /// xUnit creates the class for each test, so every test starts with its own data folder and
        /// newly read settings.
        /// </summary>
        private readonly string _Home = UltraTorrentApp.NewHome();

        /// <summary>
        /// A torrent whose data is elsewhere: it starts downloading and never completes.
        /// </summary>
        private string Remote(string file)
        {
            // The data is written under _Home/remote, outside the downloads folder, so the torrent
            // finds none of it locally.
            return UltraTorrentApp.MakeTorrent(Path.Combine(_Home, "remote"), Path.Combine(_Home, file + ".torrent"), file);
        }

        /// <summary>
        /// A torrent whose data is in the downloads folder: it is complete and seeds.
        /// </summary>
        private string Local(string name, params string[] files)
        {
            return UltraTorrentApp.MakeTorrent(Program.AppSettings.DownloadsFolder, Path.Combine(_Home, name + ".torrent"), files);
        }

        private static string State(UltraTorrentApp app, string name)
        {
            // Column 4 holds the state text. First throws when no row has that name, and inside
            // WaitUntil that exception ends the wait instead of retrying, so callers make sure the
            // row exists first.
            return app.Rows().First(r => r[0] == name)[4];
        }

        [Fact]
        public void AddedTorrentGetsARowWithItsNameAndSize_ASecondAddIsRefused()
        {
            string path = Remote("movie.avi");
            Torrent torrent;
            // The loaded torrent gives the size that the row must show.
            Torrent.TryLoad(path, out torrent);

            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                app.Do(() => app.Form.DownloadControl.AddDownloadExternal(path));
                app.WaitUntil(() => app.Grid.Rows.Cast<LightGridRow>().Any(), "a row");
                string[] row = app.Rows().Single();
                Assert.Equal("movie.avi", row[0]);
                Assert.Equal(string.Format(new SizeFormatProvider(), "{0:fs}", torrent.Size), row[1]);
                // The added .torrent is also stored in TorrentsFolder under the torrent's name.
                Assert.True(File.Exists(Path.Combine(Program.AppSettings.TorrentsFolder, "movie.avi.torrent")));

                app.Do(() => app.Form.DownloadControl.AddDownloadExternal(path));
                // The refusal shows a message box; the UI thread's timer closes it and records its
                // texts, which Messages returns.
                app.WaitUntil(() => app.Messages.Any(m => m.Contains("This torrent is already in download!")), "the duplicate message");
                Assert.Single(app.Rows());
            }
        }

        [Fact]
        public void StopAndStartChangeTheStateAndTheSidebarCounts()
        {
            string path = Remote("song.mp3");
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                Label downloading = UltraTorrentApp.Field<Label>(app.Form.SidebarControl, "lbDownloading");
                Label inactive = UltraTorrentApp.Field<Label>(app.Form.SidebarControl, "lbInactive");
                app.Do(() => app.Form.DownloadControl.AddDownloadExternal(path));
                // Both sidebar counters must match together: one downloading, none inactive.
                app.WaitUntil(() => downloading.Text == "Downloading (1)" && inactive.Text == "Inactive (0)", "one downloading");
                app.WaitUntil(() => State(app, "song.mp3") == "Downloading", "the Downloading state");

                app.Select("song.mp3");
                // ClickMenu throws when the item is disabled, so this also checks that Stop is
                // enabled for the selected row.
                app.ClickMenu("stopToolStripMenuItem");
                app.WaitUntil(() => State(app, "song.mp3") == "Stopped" && inactive.Text == "Inactive (1)" && downloading.Text == "Downloading (0)", "stopped");

                app.ClickMenu("startToolStripMenuItem");
                app.WaitUntil(() => State(app, "song.mp3") == "Downloading" && downloading.Text == "Downloading (1)", "started again");
            }
        }

        [Fact]
        public void CompletedFilterShowsOnlySeedingRows()
        {
            string seeding = Local("seed", "seed.iso");
            string downloading = Remote("leech.iso");
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                app.Do(() => app.Form.DownloadControl.AddDownloadExternal(seeding));
                app.Do(() => app.Form.DownloadControl.AddDownloadExternal(downloading));
                // State is read only after the count reaches 2, since && stops before a missing
                // row can make First throw.
                app.WaitUntil(() => app.Rows().Length == 2 && State(app, "seed.iso") == "Seeding" && State(app, "leech.iso") == "Downloading", "one seeding, one downloading");

                app.Do(() => UltraTorrentApp.Click(UltraTorrentApp.Field<Label>(app.Form.SidebarControl, "lbCompleted")));
                // Grid.Rows keeps every row whatever the filter, so the shown rows come from
                // LightGrid's private VisibleRows method.
                string[] shown = app.Get(() => ((System.Collections.Generic.List<LightGridRow>)typeof(LightGrid).GetMethod("VisibleRows", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(app.Grid, null)).Select(r => r.Cells[0].Text).ToArray());
                Assert.Equal(new[] { "seed.iso" }, shown);
            }
        }

        [Fact]
        public void ClosingAndStartingAgainRestoresTheListAndTheColumnWidths()
        {
            string path = Remote("restored.bin");
            string album = Local("album", "album/one.mp3", "album/two.mp3");
            // Captured before the folder setting changes below; the restored torrents must keep
            // this folder.
            string folder = Program.AppSettings.DownloadsFolder;
            using (UltraTorrentApp app = new UltraTorrentApp(path, album))
            {
                app.WaitUntil(() => app.Rows().Length == 2, "the torrents of the command line");
                // A width that the restore must bring back.
                app.Do(() => app.Grid.Columns[0].Width = 321);
                // A new downloads folder is for the torrents added from now on.
                Program.AppSettings.DownloadsFolder = Path.Combine(_Home, "new");
            }

            // The first torrent listed twice in the saved list.
            XDocument saved = XDocument.Load(Settings.TorrentsDataPath);
            // Puts a copy of the first saved torrent at the front, so the list names one torrent
            // twice; the restore must still make just two rows.
            saved.Root.AddFirst(saved.Root.Elements().First());
            saved.Save(Settings.TorrentsDataPath);
            // Reads the settings again from the same data folder, as a new start does.
            Program.Initialize();
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                app.WaitUntil(() => app.Rows().Length == 2, "the saved torrents");
                // Names are sorted because the test does not rely on the order of the restored
                // rows.
                Assert.Equal(new[] { "album", "restored.bin" }, app.Rows().Select(r => r[0]).OrderBy(n => n));
                // Sorted by torrent name, album comes before restored.bin: album saves into its
                // own folder under the old downloads folder and the single file straight into it,
                // and neither follows the new setting.
                Assert.Equal(new[] { Path.Combine(folder, "album"), folder }, app.Get(() => app.Grid.Rows.Cast<LightGridRow>().Select(r => ((DownloadControls.TorrentListItem)r.DataItem).TorrentManager)
                    .OrderBy(m => m.Torrent.Name).Select(m => m.SavePath).ToArray()));
                Assert.Equal(321, app.Get(() => app.Grid.Columns[0].Width));
            }
        }

        [Fact]
        public void CreatedTorrentLoadsBackAndSeeds_AnEmptyNameIsInvalid()
        {
            // 70000 bytes placed in the downloads folder, so the created torrent can seed them
            // without downloading.
            string source = Path.Combine(Program.AppSettings.DownloadsFolder, "made.dat");
            File.WriteAllBytes(source, new byte[70000]);
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                // The form is built on the UI thread through Get and is owned by the main window.
                FormCreateTorrent form = app.Get(() => new FormCreateTorrent { Owner = app.Form });
                app.Do(() =>
                {
                    form.Show();
                    UltraTorrentApp.Field<TextBoxBase>(form, "tbSource").Text = source;
                    UltraTorrentApp.Field<TextBoxBase>(form, "tbName").Text = "made";
                    UltraTorrentApp.Field<System.Windows.Forms.CheckBox>(form, "chkStartSeeding").Checked = true;
                    // No wait follows this click, so the .torrent must be written by the time Do
                    // returns.
                    UltraTorrentApp.Click(UltraTorrentApp.Field<System.Windows.Forms.PictureBox>(form, "pictureBox1"));
                });
                Torrent torrent;
                Assert.True(Torrent.TryLoad(Path.Combine(Settings.TorrentsCreatedPath, "made.torrent"), out torrent));
                // The torrent takes the data file's name, made.dat, while tbName names the
                // .torrent file, made.torrent.
                Assert.Equal("made.dat", torrent.Name);
                app.WaitUntil(() => app.Rows().Length == 1 && State(app, "made.dat") == "Seeding", "the created torrent seeding");

                app.Do(() =>
                {
                    // A name of a single space is refused with a message box, on the same form
                    // that is still open.
                    UltraTorrentApp.Field<TextBoxBase>(form, "tbName").Text = " ";
                    UltraTorrentApp.Click(UltraTorrentApp.Field<System.Windows.Forms.PictureBox>(form, "pictureBox1"));
                });
                app.WaitUntil(() => app.Messages.Any(m => m.Contains("Invalid input parameters")), "the invalid parameters message");
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QueueHoldsATorrentBackUntilASlotFrees(bool complete)
        {
            // One download slot and one seeding slot.
            Program.AppSettings.MaxActiveTorrents = 2;
            // With 2 active torrents and 1 active download allowed, the torrent added second must
            // wait in both cases.
            Program.AppSettings.MaxActiveDownloads = 1;
            // The state text of a running torrent: Seeding when complete, Downloading otherwise.
            string running = complete ? "Seeding" : "Downloading";
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                foreach (string name in new[] { "a.bin", "b.bin" })
                {
                    // Each torrent's row is waited for before the next one is added, so a.bin is
                    // added first and takes the slot.
                    string path = complete ? Local(name, name) : Remote(name);
                    app.Do(() => app.Form.DownloadControl.AddDownloadExternal(path));
                    app.WaitUntil(() => app.Rows().Any(r => r[0] == name), name);
                }
                // A complete torrent is held back only once it has been checked and reached Seeding.
                app.WaitUntil(() => State(app, "a.bin") == running && app.Grid.Rows.Cast<LightGridRow>().Select(r => ((DownloadControls.TorrentListItem)r.DataItem).TorrentManager)
                    .Any(m => m.Torrent.Name == "b.bin" && m.State == TorrentState.Stopped && m.Progress == (complete ? 100 : 0)), "b.bin queued");

                app.Select("a.bin");
                app.ClickMenu("stopToolStripMenuItem");
                // Stopping a.bin frees its slot, and b.bin starts from the queue in the same
                // running state.
                app.WaitUntil(() => State(app, "a.bin") == "Stopped" && State(app, "b.bin") == running, "b.bin started from the queue");
            }
        }

        [Fact]
        public void DeleteWithDataRemovesTheTorrentsFilesOnly()
        {
            string path = Local("album", "album/one.mp3", "album/two.mp3");
            string other = Path.Combine(Program.AppSettings.DownloadsFolder, "other.txt");
            File.WriteAllText(other, "kept");
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                app.Do(() => app.Form.DownloadControl.AddDownloadExternal(path));
                app.WaitUntil(() => app.Rows().Length == 1 && State(app, "album") == "Seeding", "the album seeding");

                app.Select("album");
                // Removes the torrent together with its data; other.txt in the same folder must
                // survive.
                app.ClickMenu("deleteAllToolStripMenuItem");
                app.WaitUntil(() => !Directory.Exists(Path.Combine(Program.AppSettings.DownloadsFolder, "album")), "the album's files deleted");
                Assert.Empty(app.Rows());
                Assert.True(File.Exists(other));
            }
        }

        [Fact]
        public void DeleteAllCompletedMovesTheirDataToTheDownloadedFolder()
        {
            string album = Local("album", "album/one.mp3", "album/two.mp3");
            string single = Local("song.mp3", "song.mp3");
            string remote = Remote("c.bin");
            using (UltraTorrentApp app = new UltraTorrentApp(album, single, remote))
            {
                // c.bin has no local data, so it keeps downloading while the other two seed.
                app.WaitUntil(() => app.Rows().Length == 3 && State(app, "album") == "Seeding" && State(app, "song.mp3") == "Seeding", "two seeding");

                app.Select("c.bin");
                // c.bin, the one incomplete torrent, is the selected row, yet the action takes the
                // completed torrents and leaves c.bin's row.
                app.ClickMenu("deleteAllCompletedToolStripMenuItem");
                string downloaded = Program.AppSettings.DownloadedFolder;
                // The data moves to DownloadedFolder, keeping album's subfolder and placing
                // song.mp3 directly in it.
                app.WaitUntil(() => File.Exists(Path.Combine(downloaded, "album", "two.mp3")) && File.Exists(Path.Combine(downloaded, "song.mp3")), "the data moved");
                app.WaitUntil(() => !Directory.Exists(Path.Combine(Program.AppSettings.DownloadsFolder, "album")), "the old folder deleted");
                Assert.False(File.Exists(Path.Combine(Program.AppSettings.DownloadsFolder, "song.mp3")));
                Assert.Equal("c.bin", app.Rows().Single()[0]);
            }
        }
    }
}
