/*
 * Shows details of one selected torrent in three tabs: general labels, a tracker grid and a file
 * grid. SetTorrentItem clears the view, fills both grids with one row per file and per tracker,
 * keeps a summary object in _ItemBox and starts a one-second timer. Each tick refreshes only the
 * tab currently selected and moves label and row updates onto the UI thread, then rearms the
 * timer. Column widths are read from the app settings as a '|'-separated list in the constructor
 * and written back by CloseDownloadInfo. A resize of either grid stretches its first column to
 * fill the width.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Timers;

using MonoTorrent;
using MonoTorrent.Client;
using MonoTorrent.Client.Tracker;
using MonoTorrent.Common;
using PureComponents.EntrySet;
using PureComponents.EntrySet.Lists;
using PureComponents.EntrySet.Controls;
using TalbeRa.Torrent.Settings;

namespace UltraTorrent.DownloadControls
{
    partial class DownloadInfo : UserControl
    {
        public DownloadInfo()
        {
            InitializeComponent();

            try
            {
                this.tabDownloadGeneral.Text = Program.LanguageManager.GetElement("general", "General").Value;
                this.tabDownloadFiles.Text = Program.LanguageManager.GetElement("files", "Files").Value;

                // The timer must exist before ClearInfo below, because ClearInfo stops it. With
                // AutoReset off, Elapsed fires once and the handler restarts the timer, so a slow
                // refresh delays the next tick instead of running alongside it.
                this._Timer = new System.Timers.Timer(1000);
                this._Timer.AutoReset = false;
                this._Timer.Elapsed += new ElapsedEventHandler(_Timer_Elapsed);

                //設定預設值
                this.ClearInfo();

                // Saved widths come from CloseDownloadInfo, which leaves a trailing '|'. So
                // "300|80|80|80|90|90|" splits into seven parts, and the empty last part is never
                // read. With nothing saved, the designer widths are turned into strings so both
                // paths share the parsing below.
                string[] trackerWidths = null;
                if (!String.IsNullOrEmpty(Program.AppSettings.ColumnGridInfoTrackers))
                {
                    trackerWidths = Program.AppSettings.ColumnGridInfoTrackers.Split('|');
                }
                else
                {
                    trackerWidths = new string[lgTrackers.Columns.Count];
                    trackerWidths[0] = lgTrackers.Columns[0].Width.ToString();
                    trackerWidths[1] = lgTrackers.Columns[1].Width.ToString();
                    trackerWidths[2] = lgTrackers.Columns[2].Width.ToString();
                    trackerWidths[3] = lgTrackers.Columns[3].Width.ToString();
                    trackerWidths[4] = lgTrackers.Columns[4].Width.ToString();
                    trackerWidths[5] = lgTrackers.Columns[5].Width.ToString();
                }

                // Indexes follow the designer column order: name, status, update in, complete,
                // incomplete, downloaded. A saved list with fewer than six parts, or a part that
                // is not a number, throws here. The empty catch then ends the constructor, and the
                // later columns keep their designer text and widths.
                lgTrackers.Columns[0].Text = Program.LanguageManager.GetElement("name", "Name").Value;
                lgTrackers.Columns[0].Width = int.Parse(trackerWidths[0]);
                lgTrackers.Columns[1].Text = Program.LanguageManager.GetElement("status", "Status").Value;
                lgTrackers.Columns[1].Width = int.Parse(trackerWidths[1]);
                lgTrackers.Columns[2].Text = Program.LanguageManager.GetElement("updateIn", "Update In").Value;
                lgTrackers.Columns[2].Width = int.Parse(trackerWidths[2]);
                lgTrackers.Columns[3].Text = Program.LanguageManager.GetElement("complete", "Complete").Value;
                lgTrackers.Columns[3].Width = int.Parse(trackerWidths[3]);
                lgTrackers.Columns[4].Text = Program.LanguageManager.GetElement("incomplete", "Incomplete").Value;
                lgTrackers.Columns[4].Width = int.Parse(trackerWidths[4]);
                lgTrackers.Columns[5].Text = Program.LanguageManager.GetElement("downloaded", "Downloaded").Value;
                lgTrackers.Columns[5].Width = int.Parse(trackerWidths[5]);

                trackerWidths = null;

                string[] fileWidths = null;
                if (!String.IsNullOrEmpty(Program.AppSettings.ColumnGridInfoFiles))
                {
                    fileWidths = Program.AppSettings.ColumnGridInfoFiles.Split('|');
                }
                else
                {
                    fileWidths = new string[lgFiles.Columns.Count];
                    fileWidths[0] = lgFiles.Columns[0].Width.ToString();
                    fileWidths[1] = lgFiles.Columns[1].Width.ToString();
                    fileWidths[2] = lgFiles.Columns[2].Width.ToString();
                    fileWidths[3] = lgFiles.Columns[3].Width.ToString();
                    fileWidths[4] = lgFiles.Columns[4].Width.ToString();
                }

                // Same pattern for the five file columns, in designer order: path, size,
                // downloaded size, progress, priority.
                lgFiles.Columns[0].Text = Program.LanguageManager.GetElement("path", "Path").Value;
                lgFiles.Columns[0].Width = int.Parse(fileWidths[0]);
                lgFiles.Columns[1].Text = Program.LanguageManager.GetElement("size", "Size").Value;
                lgFiles.Columns[1].Width = int.Parse(fileWidths[1]);
                lgFiles.Columns[2].Text = Program.LanguageManager.GetElement("downSize", "Downloaded size").Value;
                lgFiles.Columns[2].Width = int.Parse(fileWidths[2]);
                lgFiles.Columns[3].Text = Program.LanguageManager.GetElement("progress", "Progress").Value;
                lgFiles.Columns[3].Width = int.Parse(fileWidths[3]);
                lgFiles.Columns[4].Text = Program.LanguageManager.GetElement("priority", "Priority").Value;
                lgFiles.Columns[4].Width = int.Parse(fileWidths[4]);

                fileWidths = null;
            }
            catch
            { }
        }

        /// <summary>
        /// Records the current width of every column of both grids, in column order, each followed
        /// by '|', so the constructor can restore them by index next time. Widths include any
        /// stretch applied by LightGrid_SizeChanged.
        /// </summary>
        public void CloseDownloadInfo()
        {
            string columnTrackerText = string.Empty;
            foreach (LightGridColumn item in this.lgTrackers.Columns)
            {
                columnTrackerText += string.Format("{0}|", item.Width);
            }
            Program.AppSettings.ColumnGridInfoTrackers = columnTrackerText;

            string columnFilesText = string.Empty;
            foreach (LightGridColumn item in this.lgFiles.Columns)
            {
                columnFilesText += string.Format("{0}|", item.Width);
            }
            Program.AppSettings.ColumnGridInfoFiles = columnFilesText;
            columnTrackerText = null;
            columnFilesText = null;
        }

        /// <summary>
        /// The timer raises Elapsed on a thread-pool thread, so this method re-enters itself on the
        /// grid's UI thread through a blocking Invoke. Only then does it call DataBind, so the row
        /// shows the current values of its bound object.
        /// </summary>
        private void RowTrackerDataBindThread(LightGridRow row)
        {
            if (this.lgTrackers.InvokeRequired)
            {
                lgTrackers.Invoke(new RowDataBindDelegate(RowTrackerDataBindThread), row);
                return;
            }
            row.DataBind();
        }

        /// <summary>
        /// Same marshalling as RowTrackerDataBindThread, checked against the file grid.
        /// </summary>
        private void RowFilesDataBindThread(LightGridRow row)
        {
            if (this.lgFiles.InvokeRequired)
            {
                lgFiles.Invoke(new RowDataBindDelegate(RowFilesDataBindThread), row);
                return;
            }
            row.DataBind();
        }

        private void _Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Refreshes only the visible tab: index 0 is General, 1 is Trackers and 2 is Files,
            // matching the order the pages were added in the designer. Any other index does
            // nothing but rearm the timer.
            switch (tabDownloadInfo.SelectedIndex)
            {
                case 0:
                    // _ItemBox is null until the first torrent item is set. Each label is rebuilt
                    // on every tick from its localized caption plus the current value.
                    if (this._ItemBox != null)
                    {
                        this.SetLabelText(this.lbDownloadedSize, Program.LanguageManager.GetElement("size", "Size").Value + " : " + this._ItemBox.DownloadedSize);
                        this.SetLabelText(this.lbDownloadSpeed, Program.LanguageManager.GetElement("speed", "Speed").Value + " : " + this._ItemBox.DownloadSpeed);
                        this.SetLabelText(this.lbDownloadSpeedLimit, Program.LanguageManager.GetElement("speedLimit", "Speed limit").Value + " : " + this._ItemBox.DownloadSpeedLimit);

                        this.SetLabelText(this.lbUploadedSize, Program.LanguageManager.GetElement("size", "Size").Value + " : " + this._ItemBox.UploadedSize);
                        this.SetLabelText(this.lbUploadSpeed, Program.LanguageManager.GetElement("speed", "Speed").Value + " : " + this._ItemBox.UploadSpeed);
                        this.SetLabelText(this.lbUploadSpeedLimit, Program.LanguageManager.GetElement("speedLimit", "Speed limit").Value + " : " + this._ItemBox.UploadSpeedLimit);

                        this.SetLabelText(this.lbSaveAs, Program.LanguageManager.GetElement("saveAs", "Save as").Value + " : " + this._ItemBox.SaveAs);
                        this.SetLabelText(this.lbTotalSize, Program.LanguageManager.GetElement("totalSize", "Total size").Value + " : " + this._ItemBox.TotalSize);
                        this.SetLabelText(this.lbCreatedOn, Program.LanguageManager.GetElement("createdOn", "Created on").Value + " : " + this._ItemBox.CreatedOn);
                        this.SetLabelText(this.lbHash, "Hash : " + this._ItemBox.Hash);
                        this.SetLabelText(this.lbComment, Program.LanguageManager.GetElement("comment", "Comment").Value + " : " + this._ItemBox.Comment);
                        this.SetLabelText(this.lbPieces, Program.LanguageManager.GetElement("pieces", "Pieces").Value + " : " + this._ItemBox.PiecesFormatted);
                    }
                    break;
                case 1:
                    foreach (LightGridRow row in lgTrackers.Rows)
                    {
                        RowTrackerDataBindThread(row);
                    }
                    break;
                case 2:
                    foreach (LightGridRow row in lgFiles.Rows)
                    {
                        RowFilesDataBindThread(row);
                    }
                    break;
            }
            // Rearms the one-shot timer; without this line, updates would stop after the first
            // tick.
            this._Timer.Start();
        }

        /// <summary>
        /// 清除列表資訊
        /// </summary>
        public void ClearInfo()
        {
            // Stops further ticks from being scheduled; SetTorrentItem starts the timer again once
            // a new item is loaded. Each label is then reset to its caption with an empty value,
            // for example "Size : ".
            _Timer.Stop();
            try
            {
                this.lgFiles.Rows.Clear();
                this.lgTrackers.Rows.Clear();

                this.SetLabelText(this.lbDownloadedSize, Program.LanguageManager.GetElement("size", "Size").Value + " : ");
                this.SetLabelText(this.lbDownloadSpeed, Program.LanguageManager.GetElement("speed", "Speed").Value + " : ");
                this.SetLabelText(this.lbDownloadSpeedLimit, Program.LanguageManager.GetElement("speedLimit", "Speed limit").Value + " : ");

                this.SetLabelText(this.lbUploadedSize, Program.LanguageManager.GetElement("size", "Size").Value + " : ");
                this.SetLabelText(this.lbUploadSpeed, Program.LanguageManager.GetElement("speed", "Speed").Value + " : ");
                this.SetLabelText(this.lbUploadSpeedLimit, Program.LanguageManager.GetElement("speedLimit", "Speed limit").Value + " : ");

                this.SetLabelText(this.lbSaveAs, Program.LanguageManager.GetElement("saveAs", "Save as").Value + " : ");
                this.SetLabelText(this.lbTotalSize, Program.LanguageManager.GetElement("totalSize", "Total size").Value + " : ");
                this.SetLabelText(this.lbCreatedOn, Program.LanguageManager.GetElement("createdOn", "Created on").Value + " : ");
                this.SetLabelText(this.lbHash, "Hash : ");
                this.SetLabelText(this.lbComment, Program.LanguageManager.GetElement("comment", "Comment").Value + " : ");
                this.SetLabelText(this.lbPieces, Program.LanguageManager.GetElement("pieces", "Pieces").Value + " : ");
            }
            catch
            { }
        }

        /// <summary>
        /// Loads a new torrent into the view, always clearing the previous one first. Anything that
        /// is not a TorrentListItem, including null, leaves the view empty with the timer stopped,
        /// while _ItemBox keeps its earlier value.
        /// </summary>
        public void SetTorrentItem(Object item)
        {
            this.ClearInfo();
            try
            {
                TorrentListItem torrentItem = item as TorrentListItem;

                if (torrentItem != null)
                {
                    #region Preencher grid com arquivos do torrent

                    foreach (TorrentFile file in torrentItem.TorrentManager.Torrent.Files)
                    {
                        // The row is added to the grid before its DataItem is set and bound.
                        // DataBind then fills the cells through the column bindings, such as Path
                        // and TotalSizeFormatted.
                        LightGridRow row = new LightGridRow();
                        lgFiles.Rows.Add(row);
                        row.DataItem = new FileForGrid(file);
                        row.DataBind();
                    }

                    #endregion

                    #region Preencher grid com trackers do torrent

                    // Trackers from every tier are flattened into one list, so the grid does not
                    // show tier boundaries.
                    foreach (TrackerTier tier in torrentItem.TorrentManager.TrackerManager.TrackerTiers)
                    {
                        foreach (Tracker track in tier.GetTrackers())
                        {
                            LightGridRow row = new LightGridRow();
                            lgTrackers.Rows.Add(row);
                            row.DataItem = new TrackerForGrid(track);
                            row.DataBind();
                        }
                    }

                    #endregion

                    #region Torrent Info

                    this._ItemBox = new InfoTorrentForGroupBox(torrentItem);
                    #endregion

                    // Started only after both grids and _ItemBox are filled, so the first tick,
                    // one second later, sees complete data.
                    this._Timer.Start();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Called from both the UI thread and the timer thread. Off the UI thread, it invokes
        /// itself on the label's thread and waits for it to finish.
        /// </summary>
        private void SetLabelText(global::System.Windows.Forms.Label label, string text)
        {
            if (label.InvokeRequired)
            {
                label.Invoke(new SetLabelTextDelegate(this.SetLabelText), label, text);
                return;
            }
            label.Text = text;
        }

        private void LightGrid_SizeChanged(object sender, EventArgs e)
        {
            LightGrid grid = sender as LightGrid;
            // Stretches or shrinks the first column so that all columns together fill the grid
            // width less 2. Example: the tracker grid at 724 wide has columns 300, 80, 80, 80, 90
            // and 90, which total 720 against 722, so the name column grows by 2 to 302. A
            // narrower grid gives a negative difference and narrows the first column.
            int widthControl = grid.Width - 2;
            int widthColumnNoAdjust = 0;
            foreach (LightGridColumn column in grid.Columns)
            {
                widthColumnNoAdjust += column.Width;
            }
            int widthDifference = widthControl - widthColumnNoAdjust;

            grid.Columns[0].Width += widthDifference;
        }
    }
}
