/*
 * The main window ties the sidebar, the downloads control and the search results together. OnLoad
 * hands the form to the downloads control, initializes the controls, builds the bandwidth menus,
 * resumes the saved torrents and then adds the paths from the command line. A search stops the
 * previous one, loads the providers and counts them in _RunningProviders. Each provider's results
 * arrive in Provider_Complete on the UI thread, which lowers the count so ShowSearchState can show
 * progress or the final total. Result rows carry their TorrentInfo in Tag, which is handed to the
 * downloads control for download. Closing stops the search, hides the tray icon and saves the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalbeRa.Torrent;
using TalbeRa.Torrent.Search;
using TalbeRa.Torrent.Search.Providers;
using UltraTorrent.Controls;
using UltraTorrent.DownloadControls;
using UltraTorrent.SidebarControls;

namespace UltraTorrent
{
    /// <summary>
    /// The main window: the sidebar, the downloads and the search results.
    /// </summary>
    internal class GUITorrent : Form
    {
        #region Private Fields

        /// <summary>
        /// Paths given on the command line, added at start.
        /// </summary>
        private readonly string[] _Args;

        /// <summary>
        /// Providers of the running search.
        /// </summary>
        private IList<TorrentSearchProvider> _Providers = new List<TorrentSearchProvider>();

        /// <summary>
        /// Providers of the running search that have not completed.
        /// </summary>
        private int _RunningProviders;

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addTorrentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createTorrentToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Panel searchBarPanel;
        private System.Windows.Forms.TextBox tbSearch;
        private System.Windows.Forms.Button btnSearch;
        private SidebarControl sidebarControl;
        private DownloadsControl downloadsControl;
        private System.Windows.Forms.Panel searchPanel;
        private System.Windows.Forms.ListView lvResults;
        private System.Windows.Forms.ColumnHeader descriptionColumnHeader;
        private System.Windows.Forms.ColumnHeader sizeColumnHeader;
        private System.Windows.Forms.ColumnHeader seedsColumnHeader;
        private System.Windows.Forms.ColumnHeader leechersColumnHeader;
        private System.Windows.Forms.ColumnHeader dateColumnHeader;
        private System.Windows.Forms.ColumnHeader sourceColumnHeader;
        private System.Windows.Forms.ToolStrip searchToolStrip;
        private System.Windows.Forms.ToolStripButton downloadToolStripButton;
        private System.Windows.Forms.ToolStripLabel lbSearchState;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.NotifyIcon notifyIcon;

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

        /// <summary>
        /// searchPanel and downloadsControl fill the same area, and only one is visible at a time.
        /// StartNewSearch and SwitchToDownloads switch between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUITorrent));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTorrentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createTorrentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchBarPanel = new System.Windows.Forms.Panel();
            this.tbSearch = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.sidebarControl = new SidebarControl();
            this.downloadsControl = new DownloadsControl();
            this.searchPanel = new System.Windows.Forms.Panel();
            this.lvResults = new System.Windows.Forms.ListView();
            this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.sizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.seedsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.leechersColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.dateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.sourceColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.searchToolStrip = new System.Windows.Forms.ToolStrip();
            this.downloadToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.lbSearchState = new System.Windows.Forms.ToolStripLabel();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.menuStrip.SuspendLayout();
            this.searchBarPanel.SuspendLayout();
            this.searchPanel.SuspendLayout();
            this.searchToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1070, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addTorrentToolStripMenuItem,
            this.createTorrentToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // addTorrentToolStripMenuItem
            // 
            this.addTorrentToolStripMenuItem.Name = "addTorrentToolStripMenuItem";
            this.addTorrentToolStripMenuItem.Text = "Add torrent...";
            this.addTorrentToolStripMenuItem.Click += new System.EventHandler(this.addTorrentToolStripMenuItem_Click);
            // 
            // createTorrentToolStripMenuItem
            // 
            this.createTorrentToolStripMenuItem.Name = "createTorrentToolStripMenuItem";
            this.createTorrentToolStripMenuItem.Text = "Create torrent...";
            this.createTorrentToolStripMenuItem.Click += new System.EventHandler(this.createTorrentToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // searchBarPanel
            // 
            this.searchBarPanel.Controls.Add(this.tbSearch);
            this.searchBarPanel.Controls.Add(this.btnSearch);
            this.searchBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchBarPanel.Location = new System.Drawing.Point(0, 24);
            this.searchBarPanel.Name = "searchBarPanel";
            this.searchBarPanel.Size = new System.Drawing.Size(1070, 32);
            this.searchBarPanel.TabIndex = 4;
            // 
            // tbSearch
            // 
            this.tbSearch.Location = new System.Drawing.Point(8, 5);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(300, 22);
            this.tbSearch.TabIndex = 0;
            this.tbSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbSearch_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(314, 4);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(90, 24);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "Search";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // sidebarControl
            // 
            this.sidebarControl.BackColor = System.Drawing.Color.White;
            this.sidebarControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.sidebarControl.Location = new System.Drawing.Point(0, 56);
            this.sidebarControl.Name = "sidebarControl";
            this.sidebarControl.Size = new System.Drawing.Size(200, 504);
            this.sidebarControl.TabIndex = 1;
            // 
            // downloadsControl
            // 
            this.downloadsControl.BackColor = System.Drawing.Color.White;
            this.downloadsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downloadsControl.Location = new System.Drawing.Point(200, 56);
            this.downloadsControl.Name = "downloadsControl";
            this.downloadsControl.Size = new System.Drawing.Size(870, 504);
            this.downloadsControl.TabIndex = 2;
            // 
            // searchPanel
            // 
            this.searchPanel.Controls.Add(this.lvResults);
            this.searchPanel.Controls.Add(this.searchToolStrip);
            this.searchPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchPanel.Location = new System.Drawing.Point(200, 56);
            this.searchPanel.Name = "searchPanel";
            this.searchPanel.Size = new System.Drawing.Size(870, 504);
            this.searchPanel.TabIndex = 3;
            this.searchPanel.Visible = false;
            // 
            // lvResults
            // 
            this.lvResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.descriptionColumnHeader,
            this.sizeColumnHeader,
            this.seedsColumnHeader,
            this.leechersColumnHeader,
            this.dateColumnHeader,
            this.sourceColumnHeader});
            this.lvResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvResults.FullRowSelect = true;
            this.lvResults.HideSelection = false;
            this.lvResults.Location = new System.Drawing.Point(0, 25);
            this.lvResults.Name = "lvResults";
            this.lvResults.Size = new System.Drawing.Size(870, 479);
            this.lvResults.TabIndex = 0;
            this.lvResults.UseCompatibleStateImageBehavior = false;
            this.lvResults.View = System.Windows.Forms.View.Details;
            this.lvResults.DoubleClick += new System.EventHandler(this.lvResults_DoubleClick);
            // 
            // descriptionColumnHeader
            // 
            this.descriptionColumnHeader.Text = "Description";
            this.descriptionColumnHeader.Width = 400;
            // 
            // sizeColumnHeader
            // 
            this.sizeColumnHeader.Text = "Size";
            this.sizeColumnHeader.Width = 90;
            // 
            // seedsColumnHeader
            // 
            this.seedsColumnHeader.Text = "Seeds";
            this.seedsColumnHeader.Width = 60;
            // 
            // leechersColumnHeader
            // 
            this.leechersColumnHeader.Text = "Leechs";
            this.leechersColumnHeader.Width = 60;
            // 
            // dateColumnHeader
            // 
            this.dateColumnHeader.Text = "Date";
            this.dateColumnHeader.Width = 90;
            // 
            // sourceColumnHeader
            // 
            this.sourceColumnHeader.Text = "Source";
            this.sourceColumnHeader.Width = 120;
            // 
            // searchToolStrip
            // 
            this.searchToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.searchToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadToolStripButton,
            this.lbSearchState});
            this.searchToolStrip.Location = new System.Drawing.Point(0, 0);
            this.searchToolStrip.Name = "searchToolStrip";
            this.searchToolStrip.Size = new System.Drawing.Size(870, 25);
            this.searchToolStrip.TabIndex = 1;
            // 
            // downloadToolStripButton
            // 
            this.downloadToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.downloadToolStripButton.Name = "downloadToolStripButton";
            this.downloadToolStripButton.Text = "Download";
            this.downloadToolStripButton.Click += new System.EventHandler(this.downloadToolStripButton_Click);
            // 
            // lbSearchState
            // 
            this.lbSearchState.Name = "lbSearchState";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Torrent (*.torrent)|*.torrent";
            this.openFileDialog.Multiselect = true;
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.notifyIcon.Text = "UltraTorrent";
            this.notifyIcon.Visible = true;
            // 
            // GUITorrent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1070, 560);
            this.Controls.Add(this.downloadsControl);
            this.Controls.Add(this.searchPanel);
            this.Controls.Add(this.sidebarControl);
            this.Controls.Add(this.searchBarPanel);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "GUITorrent";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UltraTorrent";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.searchBarPanel.ResumeLayout(false);
            this.searchBarPanel.PerformLayout();
            this.searchToolStrip.ResumeLayout(false);
            this.searchToolStrip.PerformLayout();
            this.searchPanel.ResumeLayout(false);
            this.searchPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Constructor

        public GUITorrent(string[] args)
        {
            // Kept for OnLoad, which adds these paths once the downloads control is ready.
            _Args = args;

            InitializeComponent();

            // These run after InitializeComponent so the localized texts overwrite the designer's
            // English ones.
            fileToolStripMenuItem.Text = Program.LanguageManager.GetElement("file", "File").Value;
            addTorrentToolStripMenuItem.Text = Program.LanguageManager.GetElement("addTorrent", "Add torrent...").Value;
            createTorrentToolStripMenuItem.Text = Program.LanguageManager.GetElement("createTorrent", "Create torrent...").Value;
            exitToolStripMenuItem.Text = Program.LanguageManager.GetElement("exit", "Exit").Value;
            btnSearch.Text = Program.LanguageManager.GetElement("search", "Search").Value;
            downloadToolStripButton.Text = Program.LanguageManager.GetElement("download", "Download").Value;
            descriptionColumnHeader.Text = Program.LanguageManager.GetElement("description", "Description").Value;
            sizeColumnHeader.Text = Program.LanguageManager.GetElement("size", "Size").Value;
            seedsColumnHeader.Text = Program.LanguageManager.GetElement("seeds", "Seeds").Value;
            leechersColumnHeader.Text = Program.LanguageManager.GetElement("leechs", "Leechs").Value;
            dateColumnHeader.Text = Program.LanguageManager.GetElement("date", "Date").Value;
            sourceColumnHeader.Text = Program.LanguageManager.GetElement("source", "Source").Value;
        }

        #endregion

        #region Properties

        public SidebarControl SidebarControl
        {
            get { return sidebarControl; }
        }

        public DownloadsControl DownloadControl
        {
            get { return downloadsControl; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the speeds in the title and the tray icon's text; called from the refresh timer's thread.
        /// </summary>
        public void SetTextForm(string text)
        {
            // BeginInvoke needs a window handle. Without one, this update is dropped.
            if (IsHandleCreated)
            {
                // BeginInvoke does not wait, so the timer's thread is not held up by the UI
                // thread.
                BeginInvoke((MethodInvoker)delegate
                {
                    Text = text;
                    notifyIcon.Text = DownloadControl.DownloadsInfos;
                });
            }
        }

        /// <summary>
        /// Tells that a download is complete; called from the engine's threads.
        /// </summary>
        public void ShowTooltipDownload(string torrentName)
        {
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)delegate
                {
                    // The balloon is shown with a 5000 millisecond timeout.
                    notifyIcon.ShowBalloonTip(5000, "UltraTorrent", string.Format("{0}: {1}", Program.LanguageManager.GetElement("downloadComplete", "Download complete").Value, torrentName), ToolTipIcon.Info);
                });
            }
        }

        /// <summary>
        /// Stops the running search, then searches the keywords with every provider and lists the
        /// results in place of the downloads.
        /// </summary>
        public void StartNewSearch(string keywords)
        {
            // The old providers are unhooked first, so late results of the previous search do not
            // land in the new list.
            StopSearch();

            tbSearch.Text = keywords;
            SidebarControl.AddSearch(keywords);
            lvResults.Items.Clear();

            _Providers = TorrentSearchProviderFactory.Load(TorrentSearchProviderFactory.AvailableProviders);
            // The count is set before any search starts, so each completion counts down from the
            // full total. With 3 providers the label shows (0/3), then (1/3) and (2/3), and
            // finally the number of results.
            _RunningProviders = _Providers.Count;

            foreach (TorrentSearchProvider provider in _Providers)
            {
                // The handler is attached before StartSearch, so no completion is raised before it
                // is hooked up.
                provider.Complete += Provider_Complete;
                provider.StartSearch(keywords);
            }

            ShowSearchState();

            // The results replace the downloads in the same area.
            downloadsControl.Visible = false;
            searchPanel.Visible = true;
        }

        /// <summary>
        /// Shows the downloads in place of the search results.
        /// </summary>
        public void SwitchToDownloads()
        {
            searchPanel.Visible = false;
            downloadsControl.Visible = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Stops the providers of the running search; their results are no longer listed.
        /// </summary>
        private void StopSearch()
        {
            // The handler is detached before stopping, so anything the provider still raises is
            // not listed.
            foreach (TorrentSearchProvider provider in _Providers)
            {
                provider.Complete -= Provider_Complete;
                provider.StopSearch();
            }

            // With the list empty, a second call, as from OnFormClosed, has nothing left to stop.
            _Providers.Clear();
            _RunningProviders = 0;
        }

        private void ShowSearchState()
        {
            // While providers are still running, the label shows completed/total. Once none run,
            // it shows the number of rows listed.
            if (_RunningProviders > 0)
            {
                lbSearchState.Text = string.Format("{0} ({1}/{2})", Program.LanguageManager.GetElement("searching", "Searching...").Value, _Providers.Count - _RunningProviders, _Providers.Count);
            }
            else
            {
                lbSearchState.Text = string.Format("{0} {1}", lvResults.Items.Count, Program.LanguageManager.GetElement("results", "results").Value);
            }
        }

        private void DownloadSelectedResults()
        {
            // Every selected row is passed on. Each row's Tag was set to its TorrentInfo in
            // Provider_Complete.
            foreach (ListViewItem item in lvResults.SelectedItems)
            {
                DownloadControl.AddDownload(item.Tag as TorrentInfo);
            }
        }

        #endregion

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Paths from the command line are added only after the controls are set up and the
            // saved torrents are resumed.
            DownloadControl.RegisterForm(this);
            SidebarControl.Initialize();
            DownloadControl.Initialize();
            DownloadControl.GenerateDownloadBandwidthMenu();
            DownloadControl.GenerateUploadBandwidthMenu();
            DownloadControl.ResumeTorrents();
            SidebarControl.SetFiltersAll();

            foreach (string path in _Args)
            {
                DownloadControl.AddDownloadExternal(path);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The search is stopped and the tray icon hidden before the settings are saved.
            StopSearch();
            notifyIcon.Visible = false;
            Program.AppSettings.Save();

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Lists the results of a provider; raised on the thread that started the search.
        /// </summary>
        private void Provider_Complete(TorrentSearchProvider sender, IList<TorrentInfo> results)
        {
            // When raised off the UI thread, the handler posts itself again with the same
            // arguments and returns. The list and the counter are therefore only touched on the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(new TorrentSearchProvider.SearchCompleteEvent(Provider_Complete), sender, results);
                return;
            }

            foreach (TorrentInfo info in results)
            {
                // The cells follow the order of the column headers, and Tag keeps the TorrentInfo
                // for downloading.
                ListViewItem item = new ListViewItem(new string[] { info.Description, info.SizeFormatted, info.Seeds.ToString(), info.Leechers.ToString(), info.Date, info.SourceName });
                item.Tag = info;
                lvResults.Items.Add(item);
            }

            // The count drops after the rows are added, so the final state includes these results.
            _RunningProviders--;
            ShowSearchState();
        }

        private void addTorrentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // The dialog allows several files, and each one is added as its own download.
                foreach (string path in openFileDialog.FileNames)
                {
                    DownloadControl.AddDownloadExternal(path);
                }
            }
        }

        private void createTorrentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The form is modeless and owned by the main window.
            FormCreateTorrent formCreateTorrent = new FormCreateTorrent();
            formCreateTorrent.Owner = this;
            formCreateTorrent.Show();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // The key is suppressed so the text box does not handle Enter itself.
                e.SuppressKeyPress = true;
                btnSearch_Click(sender, e);
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // An empty box searches nothing.
            if (tbSearch.Text.Trim().Length > 0)
            {
                // The trimmed text is used as the keywords.
                StartNewSearch(tbSearch.Text.Trim());
            }
        }

        private void lvResults_DoubleClick(object sender, EventArgs e)
        {
            // A double-click downloads the whole selection, the same as the Download button.
            DownloadSelectedResults();
        }

        private void downloadToolStripButton_Click(object sender, EventArgs e)
        {
            DownloadSelectedResults();
        }

        #endregion
    }
}
