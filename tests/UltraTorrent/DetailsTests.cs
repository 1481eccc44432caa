/*
 * Tests the details panel, the torrent preview dialog and the per-torrent download limit menu of
 * the main window, each through an UltraTorrentApp that opens the real window on the shared UI
 * thread. Every test builds its own .torrent files under _Home and drives the window by calling
 * protected handlers or reading private fields through reflection. It polls with WaitUntil
 * wherever the window fills in after the action returns. Size, Text and Cells build the expected
 * size texts and read the displayed texts on the UI thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MonoTorrent.Common;
using PureComponents.EntrySet.Lists;
using TalbeRa.Formatting;
using UltraTorrent.DownloadControls;
using Xunit;
using Label = System.Windows.Forms.Label;

namespace UltraTorrent.Tests
{
    [Collection("UltraTorrent")]
    public class DetailsTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this initializer gives every test a fresh
        /// data folder and newly read settings before the test body changes any of them.
        /// </summary>
        private readonly string _Home = UltraTorrentApp.NewHome();

        private static string Size(long size)
        {
            // Formats an expected size with SizeFormatProvider's "fs" format, so assertions
            // compare against it instead of a hard-coded text of units and rounding.
            return string.Format(new SizeFormatProvider(), "{0:fs}", size);
        }

        private static string Text(UltraTorrentApp app, object owner, string label)
        {
            // Looks up a private Label field by name and reads its Text inside app.Get, so the
            // control is touched only on the UI thread; a wrong field name fails in reflection.
            return app.Get(() => UltraTorrentApp.Field<Label>(owner, label).Text);
        }

        /// <summary>
        /// A grid's rows as "first cell|second cell".
        /// </summary>
        private static string[] Cells(UltraTorrentApp app, object owner, string grid)
        {
            // Only the first two cells of each row are joined; a row with fewer than two cells
            // would throw here.
            return app.Get(() => UltraTorrentApp.Field<LightGrid>(owner, grid).Rows.Cast<LightGridRow>().Select(r => r.Cells[0].Text + "|" + r.Cells[1].Text).ToArray());
        }

        [Fact]
        public void ClickingARowFillsGeneralFilesAndTrackers()
        {
            string folder = Path.Combine(_Home, "pack");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "a.txt"), new byte[30000]);
            File.WriteAllBytes(Path.Combine(folder, "b.txt"), new byte[50000]);
            // 80000 bytes in 16384-byte pieces make five pieces, the last holding 14464 bytes
            // (80000 - 4 × 16384).
            TorrentCreator creator = new TorrentCreator { Path = folder, PieceLength = 16384 };
            creator.Announces.Add(new List<string> { "http://tracker.example/announce" });
            creator.Create(folder + ".torrent");
            Torrent torrent;
            // The return value is not checked; the loaded torrent only supplies the InfoHash that
            // the General tab must show.
            Torrent.TryLoad(folder + ".torrent", out torrent);

            using (UltraTorrentApp app = new UltraTorrentApp(folder + ".torrent"))
            {
                app.WaitUntil(() => app.Rows().Length == 1, "the row");
                // Calls the protected OnMouseDown through reflection with a single left-button
                // press, so the grid runs the handling that a real press would run.
                app.Do(() => typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(app.Grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 25, 0) }));

                DownloadInfo info = UltraTorrentApp.Field<DownloadInfo>(app.Form.DownloadControl, "downloadInfo");
                // Polls on the hash first because the panel fills after the click; once it
                // matches, the other labels are read once without waiting.
                app.WaitUntil(() => Text(app, info, "lbHash") == "Hash : " + torrent.InfoHash, "the hash in General");
                Assert.Equal("Total size : " + Size(80000), Text(app, info, "lbTotalSize"));
                Assert.Equal("Save as : " + Path.Combine(Program.AppSettings.DownloadsFolder, "pack"), Text(app, info, "lbSaveAs"));
                Assert.Equal(new[] { "a.txt|" + Size(30000), "b.txt|" + Size(50000) }, Cells(app, info, "lgFiles"));
                Assert.Equal(new[] { "http://tracker.example/announce|NotContacted" }, Cells(app, info, "lgTrackers"));
            }
        }

        /// <summary>
        /// Adds the torrent as the command line does and waits for its loaded preview.
        /// </summary>
        private FormTorrent Preview(UltraTorrentApp app, params string[] files)
        {
            // The .torrent is named after the file count, so the two previews in one test
            // (2.torrent, then 1.torrent) don't overwrite each other.
            string path = UltraTorrentApp.MakeTorrent(_Home, Path.Combine(_Home, files.Length + ".torrent"), files);
            app.Do(() => app.Form.DownloadControl.AddDownloadExternal(path));
            FormTorrent form = null;
            // The preview counts as loaded once its Add button is enabled; the lambda runs on the
            // UI thread and captures the found form.
            app.WaitUntil(() => (form = TestEnvironment.OpenForms().OfType<FormTorrent>().FirstOrDefault(f => UltraTorrentApp.Field<Button>(f, "btnAdd").Enabled)) != null, "the loaded preview");
            return form;
        }

        [Fact]
        public void PreviewShowsTheTorrent_AddAddsIt_CancelAddsNothing()
        {
            // Set before the window opens, so adding a torrent shows FormTorrent first; the empty
            // row list below confirms that nothing is added until Add.
            Program.AppSettings.TorrentPreview = true;
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                FormTorrent form = Preview(app, "clip/a.avi", "clip/b.srt");
                Assert.Equal("clip", Text(app, form, "lbName"));
                // MakeTorrent writes 40000 bytes + the name's length a file.
                Assert.Equal("Size : " + Size(80020), Text(app, form, "lbSize"));
                // Each path, clip/a.avi and clip/b.srt, has 10 characters, so each file is 40010
                // bytes and the pair is 80020 bytes.
                Assert.Equal(new[] { "a.avi (" + Size(40010) + ")", "b.srt (" + Size(40010) + ")" }, app.Get(() => UltraTorrentApp.Field<ListBox>(form, "lstFiles").Items.Cast<string>().ToArray()));
                Assert.Empty(app.Rows());
                app.Do(() => UltraTorrentApp.Click(UltraTorrentApp.Field<Button>(form, "btnAdd")));
                app.WaitUntil(() => app.Rows().Length == 1 && app.Rows()[0][0] == "clip", "the added row");

                form = Preview(app, "other.iso");
                app.Do(() => UltraTorrentApp.Click(UltraTorrentApp.Field<Button>(form, "btnCancel")));
                app.WaitUntil(() => form.IsDisposed, "the preview closed");
                Assert.Equal(new[] { "clip" }, app.Rows().Select(r => r[0]));
            }
        }

        /// <summary>
        /// Opens the downloads context menu as a right click does; returns the download bandwidth items.
        /// </summary>
        private static ToolStripMenuItem[] OpenMenu(UltraTorrentApp app)
        {
            return app.Get(() =>
            {
                ContextMenuStrip menu = UltraTorrentApp.Field<ContextMenuStrip>(app.Form.DownloadControl, "downloadsContextMenuStrip");
                // Raises the protected OnOpening through reflection, the event a menu gets before
                // it shows, so the handlers that prepare its items run as on a right click.
                typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { new System.ComponentModel.CancelEventArgs() });
                return UltraTorrentApp.Field<ToolStripMenuItem>(app.Form.DownloadControl, "downloadToolStripMenuItem").DropDownItems.Cast<ToolStripMenuItem>().ToArray();
            });
        }

        [Fact]
        public void DownloadBandwidthItemLimitsTheSelectedTorrentAndIsTickedNextTime()
        {
            Program.AppSettings.EngineSettings.GlobalMaxDownloadSpeed = 1000 * 1024;
            using (UltraTorrentApp app = new UltraTorrentApp(UltraTorrentApp.MakeTorrent(_Home, Path.Combine(_Home, "t.torrent"), "slow.bin")))
            {
                app.WaitUntil(() => app.Rows().Length == 1, "the row");
                app.Select("slow.bin");
                ToolStripMenuItem[] items = OpenMenu(app);
                // Index 0 is Unlimited, so items[3] below is the 300 KB/s item.
                Assert.Equal(new[] { "Unlimited", "100 KB/s", "200 KB/s", "300 KB/s" }, items.Take(4).Select(i => i.Text));

                app.Do(() => items[3].PerformClick());
                TorrentListItem item = app.Get(() => (TorrentListItem)app.Grid.Rows.Cast<LightGridRow>().Single().DataItem);
                // 300 KB/s is stored as 300 × 1024 = 307200 bytes per second in that torrent's own
                // settings.
                Assert.Equal(300 * 1024, item.TorrentManager.Settings.MaxDownloadSpeed);
                // Opening the menu again sets its check marks anew, and just the chosen limit is
                // ticked.
                Assert.Equal(new[] { "300 KB/s" }, OpenMenu(app).Where(i => i.Checked).Select(i => i.Text));
            }
        }
    }
}
