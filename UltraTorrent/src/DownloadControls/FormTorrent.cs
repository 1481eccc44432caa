/*
 * OnLoad sets the title and queues LoadTorrent on the thread pool. LoadTorrent gets a path, first
 * downloading the search result's file when TorrentInfo is set, and loads it there. BeginInvoke
 * then hands the result to TorrentLoaded on the UI thread. TorrentLoaded either closes at once for
 * an automatic add or fills the preview and enables Add. TorrentInfo or TorrentPath must be set
 * before the form is shown, since OnLoad reads them. After the form closes, the caller reads
 * Torrent.
 */
using System;
using System.Threading;
using System.IO;
using System.Net;
using System.Windows.Forms;
using MonoTorrent.Common;
using TalbeRa.Formatting;
using TalbeRa.Torrent;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// Loads a .torrent, from disk or from a search result's link, and gives it to the downloads
    /// when it closes. Shown by itself it lists the torrent and lets the user add or cancel it;
    /// started with StartDownload it closes as soon as the torrent is loaded.
    /// </summary>
    internal class FormTorrent : Form
    {
        #region Private Fields

        /// <summary>
        /// Written only in TorrentLoaded, on the UI thread.
        /// </summary>
        private Torrent _LoadedTorrent;
        /// <summary>
        /// Set by the Add button or by an automatic add. Torrent returns null while it is false, so
        /// Cancel or closing the window yields nothing.
        /// </summary>
        private bool _Accepted;
        /// <summary>
        /// Set by StartDownload before Show, so it is already in place when TorrentLoaded runs.
        /// </summary>
        private bool _AutoAdd;

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Label lbSize;
        private System.Windows.Forms.ListBox lstFiles;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCancel;

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbName = new System.Windows.Forms.Label();
            this.lbSize = new System.Windows.Forms.Label();
            this.lstFiles = new System.Windows.Forms.ListBox();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.AutoEllipsis = true;
            this.lbName.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbName.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lbName.Name = "lbName";
            this.lbName.Padding = new System.Windows.Forms.Padding(6, 6, 6, 0);
            this.lbName.Size = new System.Drawing.Size(450, 30);
            // 
            // lbSize
            // 
            this.lbSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbSize.Name = "lbSize";
            this.lbSize.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lbSize.Size = new System.Drawing.Size(450, 22);
            // 
            // lstFiles
            // 
            this.lstFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFiles.IntegralHeight = false;
            this.lstFiles.Name = "lstFiles";
            this.lstFiles.Visible = false;
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.progressBar);
            this.buttonsPanel.Controls.Add(this.btnAdd);
            this.buttonsPanel.Controls.Add(this.btnCancel);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(450, 40);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(8, 10);
            this.progressBar.MarqueeAnimationSpeed = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 20);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new System.Drawing.Point(282, 8);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 25);
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.Location = new System.Drawing.Point(365, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormTorrent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 112);
            this.Controls.Add(this.lstFiles);
            this.Controls.Add(this.buttonsPanel);
            this.Controls.Add(this.lbSize);
            this.Controls.Add(this.lbName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTorrent";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UltraTorrent - Torrent";
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Constructor

        public FormTorrent()
        {
            // The designer's English texts are replaced below by the language manager's elements.
            InitializeComponent();

            btnAdd.Text = Program.LanguageManager.GetElement("add", "Add").Value;
            btnCancel.Text = Program.LanguageManager.GetElement("cancel", "Cancel").Value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A search result whose .torrent is downloaded.
        /// </summary>
        public TorrentInfo TorrentInfo { get; set; }

        /// <summary>
        /// Path of a .torrent on disk.
        /// </summary>
        public string TorrentPath { get; set; }

        /// <summary>
        /// The torrent to add; null when it was not loaded or the user cancelled.
        /// </summary>
        public Torrent Torrent
        {
            get { return _Accepted ? _LoadedTorrent : null; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Loads the torrent and closes, so that it is added without being shown first.
        /// </summary>
        public void StartDownload()
        {
            _AutoAdd = true;
            // Showing the form raises OnLoad, which starts the load; the form closes itself once
            // the torrent is loaded.
            Show();
        }

        /// <summary>
        /// Loads the .torrent at the path and closes, so that it is added without being shown first.
        /// </summary>
        public void StartDownload(string torrentPath)
        {
            TorrentPath = torrentPath;
            // This overload only sets the path and then shares the other one.
            StartDownload();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Downloads the search result's .torrent into the torrents folder. A link that is not
        /// direct leads to a page of the provider, which gives the real link.
        /// </summary>
        private string DownloadTorrentFile()
        {
            string link = TorrentInfo.Link;
            // A link that is not direct is resolved synchronously through its provider. This call
            // runs on the pool thread, not the UI thread.
            if (!TorrentInfo.DirectLink)
            {
                link = TorrentInfo.Source.GetLinkSync(link);
            }

            // The file is named after the result's description and placed in the torrents folder.
            string path = Path.Combine(Program.AppSettings.TorrentsFolder, TorrentInfo.Description + ".torrent");
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(link, path);
            }

            return path;
        }

        #endregion

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Until the torrent is loaded, the title is the result's description or the file name
            // of the path.
            lbName.Text = TorrentInfo != null ? TorrentInfo.Description : Path.GetFileName(TorrentPath);
            // The download and parse run off the UI thread so the form stays responsive.
            ThreadPool.QueueUserWorkItem(LoadTorrent);
        }

        /// <summary>
        /// Loads the torrent off the UI thread, then shows it on the UI thread.
        /// </summary>
        private void LoadTorrent(object state)
        {
            Torrent torrent = null;
            // Any exception, from the link lookup, the download or the load, is swallowed here.
            // The torrent then stays null and TorrentLoaded shows the failure message.
            try
            {
                string path = TorrentInfo != null ? DownloadTorrentFile() : TorrentPath;
                Torrent.TryLoad(path, out torrent);
            }
            catch
            {
            }

            // The result goes back to the UI thread, because controls may only be touched there.
            BeginInvoke(new WaitCallback(TorrentLoaded), torrent);
        }

        private void TorrentLoaded(object torrent)
        {
            // The marquee is hidden whatever the outcome.
            progressBar.Visible = false;
            _LoadedTorrent = torrent as Torrent;

            // On failure the message replaces the size line and Add stays disabled, so only Cancel
            // closes the form and Torrent stays null.
            if (_LoadedTorrent == null)
            {
                lbSize.Text = Program.LanguageManager.GetElement("msgTorrentNotLoaded", "The torrent could not be loaded.").Value;
                return;
            }

            // An automatic add skips the preview and accepts the torrent at once.
            if (_AutoAdd)
            {
                _Accepted = true;
                Close();
                return;
            }

            // The preview: name, size and files of the torrent.
            lbName.Text = _LoadedTorrent.Name;
            lbSize.Text = string.Format("{0} : {1}", Program.LanguageManager.GetElement("size", "Size").Value, string.Format(new SizeFormatProvider(), "{0:fs}", _LoadedTorrent.Size));
            foreach (TorrentFile file in _LoadedTorrent.Files)
            {
                lstFiles.Items.Add(string.Format("{0} ({1})", file.Path, string.Format(new SizeFormatProvider(), "{0:fs}", file.Length)));
            }
            lstFiles.Visible = true;
            // The form grows from its small start size so the file list has room.
            Height = 350;
            // Add is enabled only here, so it cannot be pressed before a torrent has loaded.
            btnAdd.Enabled = true;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            _Accepted = true;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing leaves _Accepted false, so Torrent returns null.
            Close();
        }

        #endregion
    }
}
