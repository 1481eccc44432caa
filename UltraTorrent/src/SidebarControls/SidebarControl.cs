/*
 * A WinForms sidebar that shows how many torrents are in each state under four clickable filter
 * labels, and lists up to five recent search queries. Initialize creates the four count items and
 * loads the stored queries from settings. It must be called before RefreshSidebar, AddSearch or
 * any click handler reads those fields. RefreshSidebar recounts torrent states and redraws the
 * count labels on the UI thread. A filter click builds a list of state names and passes it to the
 * hosting GUITorrent form's DownloadControl.FilterGrid, and _ClickedControl keeps that label
 * highlighted. AddSearch keeps the query list newest-first, redraws the search labels and writes
 * the list back to settings joined with "%%%"; clicking a search label reruns its full query
 * through the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace UltraTorrent.SidebarControls
{
    /// <summary>
    /// The Sidebar Control.
    /// </summary>
    internal class SidebarControl : UserControl
    {
        #region Variables

        /// <summary>
        /// Holds references to Torrents in All filter.
        /// </summary>
        private SidebarItem _ItemAll;

        /// <summary>
        /// Holds references to Torrents in Downloading filter.
        /// </summary>
        private SidebarItem _ItemDownloading;

        /// <summary>
        /// Holds references to Torrents in Completed filter.
        /// </summary>
        private SidebarItem _ItemCompleted;

        /// <summary>
        /// Holds references to Torrents in Inactive filter.
        /// </summary>
        private SidebarItem _ItemInactive;

        /// <summary>
        /// Holds last 5 search queries.
        /// </summary>
        private IList<string> _Last5Search;

        /// <summary>
        /// Holds filter control clicked.
        /// </summary>
        private Control _ClickedControl;

        #endregion

        #region Components

        /// <summary>
        /// The four filter labels lbAll, lbDownloading, lbCompleted and lbInactive share the lbSide
        /// handlers. The five lbSearch labels share the lbSearch handlers and sit inside cpSearch,
        /// next to label2, whose click clears the list. The picture boxes only show images.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox8;
        private PureComponents.EntrySet.Controls.Label lbCompleted;
        private PureComponents.EntrySet.Controls.Label lbInactive;
        private PureComponents.EntrySet.Controls.Label lbDownloading;
        private PureComponents.EntrySet.Controls.Label lbAll;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox7;
        private PureComponents.EntrySet.Controls.Label label1;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox5;
        private PureComponents.EntrySet.Controls.ContainerPanel cpSearch;
        private PureComponents.EntrySet.Controls.Label lbSearch5;
        private PureComponents.EntrySet.Controls.Label lbSearch4;
        private PureComponents.EntrySet.Controls.Label lbSearch3;
        private PureComponents.EntrySet.Controls.Label lbSearch2;
        private PureComponents.EntrySet.Controls.Label lbSearch1;
        private PureComponents.EntrySet.Controls.Label gbLast;
        private PureComponents.EntrySet.Controls.Label label2;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SidebarControl()
        {
            // InitializeComponent creates the labels and wires their handlers, but the count items
            // and the search list stay null until Initialize runs.
            InitializeComponent();

            // Saving on dispose writes the search list even when only Clear changed it.
            this.Disposed += new EventHandler(SidebarControl_Disposed);
        }

        #region Methods

        /// <summary>
        /// Shows updated sidebar numbers.
        /// </summary>
        private void BindItems()
        {
            // Initialize must run before this, because the items are created there.
            lbAll.Text = _ItemAll.ToString();
            // Each label shows whatever SidebarItem.ToString returns for its description and
            // count, which replaces designer text such as "All (0)".
            lbDownloading.Text = _ItemDownloading.ToString();
            lbCompleted.Text = _ItemCompleted.ToString();
            lbInactive.Text = _ItemInactive.ToString();
        }

        /// <summary>
        /// Shows updated search queries.
        /// </summary>
        private void BindSearches()
        {
            // Every slot is reset to the "..." placeholder first, so slots beyond the current
            // count do not keep old queries after a clear or a shorter list. lbSearch_Click treats
            // a "..." Tag as an empty slot.
            lbSearch1.Text = "...";
            lbSearch1.Tag = "...";
            lbSearch2.Text = "...";
            lbSearch2.Tag = "...";
            lbSearch3.Text = "...";
            lbSearch3.Tag = "...";
            lbSearch4.Text = "...";
            lbSearch4.Tag = "...";
            lbSearch5.Text = "...";
            lbSearch5.Tag = "...";

            // The list can hold more than five entries when it comes from settings, but only the
            // first five get a label.
            for (int i = 0; i < _Last5Search.Count; i++)
            {
                // Index i fills label i+1. Because AddSearch inserts at index 0, lbSearch1 always
                // shows the newest query. For ["new", "old"], lbSearch1 shows "new", lbSearch2
                // shows "old", and lbSearch3 to lbSearch5 keep "...".
                string labelName = string.Format("lbSearch{0}", i + 1);

                // Labels are found by their Name inside cpSearch, so renaming lbSearch1..5 or
                // moving them out of the panel silently leaves slots empty. A sixth or later entry
                // finds no label and is skipped.
                if (this.cpSearch.Controls[labelName] is PureComponents.EntrySet.Controls.Label searchLabel)
                {
                    string displayText = _Last5Search[i];

                    // Queries of 15 or more characters are cut to 12 characters plus "...", so the
                    // label never shows more than 15. A 20-character query shows its first 12
                    // characters and "...". A 14-character query is shown whole.
                    if (displayText.Length >= 15)
                        displayText = displayText.Substring(0, 12) + "...";

                    searchLabel.Text = displayText;
                    // Tag keeps the full query even when Text is cut short, because lbSearch_Click
                    // reruns the search from Tag.
                    searchLabel.Tag = _Last5Search[i];
                }
            }
        }

        /// <summary>
        /// Initialize Controls.
        /// </summary>
        public void Initialize()
        {
            // Get the text for the items.
            _ItemAll = new SidebarItem { Description = Program.LanguageManager.GetElement("all", "All").Value, Num = 0 };
            // All four items start at Num 0, so the labels read zero until the first
            // RefreshSidebar call. Calling Initialize again replaces the items and resets the
            // counts.
            _ItemDownloading = new SidebarItem { Description = Program.LanguageManager.GetElement("downloading", "Downloading").Value, Num = 0 };
            _ItemCompleted = new SidebarItem { Description = Program.LanguageManager.GetElement("completed", "Completed").Value, Num = 0 };
            _ItemInactive = new SidebarItem { Description = Program.LanguageManager.GetElement("inactive", "Inactive").Value, Num = 0 };

            // Binds items.
            BindItems();
            
            // Get last 5 search queries
            _Last5Search = new List<string>();
            // With nothing stored, the list stays empty and all five slots show the placeholder.
            var stringToParse = Program.AppSettings.Last5Search;

            // SaveLastSearch ends every entry with the separator, so the last part of the split is
            // empty. RemoveEmptyEntries drops it: "a%%%b%%%" becomes ["a", "b"], in the stored
            // newest-first order. Empty parts between two separators are dropped too.
            if (!string.IsNullOrEmpty(stringToParse))
                _Last5Search = new List<string>(stringToParse.Split(new[] { "%%%" }, StringSplitOptions.RemoveEmptyEntries));

            // Binds searches.
            BindSearches();

            // Set all other texts
            gbLast.Text = Program.LanguageManager.GetElement("last5Search", "Last 5 Search").Value;
            // These lookups replace the designer's English texts "Last 5 search" and "Clear" on
            // every Initialize call.
            label2.Text = Program.LanguageManager.GetElement("clear", "Clear").Value;
        }

        /// <summary>
        /// Refresh Sidebar info.
        /// </summary>
        /// <param name="torrents">Current Managed torrents list.</param>
        public void RefreshSidebar(IList<MonoTorrent.Client.TorrentManager> torrents)
        {
            // Reset items.
            _ItemAll.Num = 0;
            // Counts are rebuilt from zero on every call. A null list leaves all four at zero.
            _ItemDownloading.Num = 0;
            _ItemCompleted.Num = 0;
            _ItemInactive.Num = 0;

            // Scan for trrents.
            if (torrents != null)
            {
                foreach (var torrent in torrents)
                {
                    switch (torrent.State)
                    {
                        // Hashing counts as downloading, matching the states the Downloading
                        // filter selects.
                        case MonoTorrent.Common.TorrentState.Hashing:
                        case MonoTorrent.Common.TorrentState.Downloading:
                            _ItemDownloading.Num++;
                            break;
                        // Stopping counts as inactive along with Stopped and Paused, the same
                        // three states the Inactive filter in lbSide_Click selects.
                        case MonoTorrent.Common.TorrentState.Stopped:
                        case MonoTorrent.Common.TorrentState.Paused:
                        case MonoTorrent.Common.TorrentState.Stopping:
                            _ItemInactive.Num++;
                            break;
                        // Seeding is the only state counted as completed. Torrents in Downloading,
                        // Hashing and Seeding give Downloading 2, Completed 1, Inactive 0 and All
                        // 3.
                        case MonoTorrent.Common.TorrentState.Seeding:
                            _ItemCompleted.Num++;
                            break;
                    }
                }

                // All is the list size, not the sum of the other three. A torrent in a state not
                // listed above counts only in All.
                _ItemAll.Num = torrents.Count;
            }

            // Invoke runs the label update on the UI thread, so this method can be called from
            // other threads. It needs the control's handle to exist.
            this.Invoke((MethodInvoker)BindItems);
        }

        /// <summary>
        /// Adds new seach and stores it up to 5.
        /// </summary>
        /// <param name="keywords">Keywords to search.</param>
        public void AddSearch(string keywords)
        {
            // The check is ordinal and case-sensitive. A repeated query is neither moved to the
            // top nor saved again.
            if (!_Last5Search.Contains(keywords))
            {
                // The newest query goes first. Removing index 5 after the insert keeps the newest
                // five and drops the oldest.
                _Last5Search.Insert(0, keywords);

                if (_Last5Search.Count > 5)
                    _Last5Search.RemoveAt(5);

                BindSearches();
                SaveLastSearch();
            }
        }

        /// <summary>
        /// Sets Filters to all, default method.
        /// </summary>
        public void SetFiltersAll()
        {
            // Set filters.
            IList<string> filters = new List<string>();

            // This is the same state list as the All branch of lbSide_Click. The two must change
            // together.
            filters.Add("Hashing"); // queued for checking
            filters.Add("Downloading"); // downloading
            filters.Add("Stopping"); // queued for stopping.                       
            filters.Add("Stopped"); // stopped.
            filters.Add("Paused"); // paused.
            filters.Add("Seeding"); // download over.

            // The other three labels are reset to the designer's grey resting colour. lbAll is set
            // to the same RoyalBlue underline as a hover, so it looks selected even if the pointer
            // never touched it.
            lbCompleted.Underline = false;
            lbCompleted.Style.ForeColor = Color.FromArgb(64, 64, 65);

            lbDownloading.Underline = false;
            lbDownloading.Style.ForeColor = Color.FromArgb(64, 64, 65);

            lbInactive.Underline = false;
            lbInactive.Style.ForeColor = Color.FromArgb(64, 64, 65);

            lbAll.Underline = true;
            lbAll.Style.ForeColor = System.Drawing.Color.RoyalBlue;
            _ClickedControl = lbAll;

            (this.FindForm() as GUITorrent).DownloadControl.FilterGrid(filters);
        }

        #endregion

        #region Events

        /// <summary>
        /// This handler is shared by the four filter labels and tells them apart by Name.
        /// </summary>
        private void lbSide_Click(object sender, EventArgs e)
        {
            (this.FindForm() as GUITorrent).SwitchToDownloads();

            // Only the four filter labels are wired to this handler in InitializeComponent, so
            // sender is always one of them.
            Control control = sender as Control;

            // MouseLeave reads this to keep the clicked filter label highlighted.
            _ClickedControl = control;

            // Each label has a distinct Name, so exactly one of the four branches below matches,
            // and the list holds only that filter's states.
            IList<string> filters = new List<string>();

            // Filter strings are TorrentState names and must match what FilterGrid compares
            // against. Keep these lists the same as those in SetFiltersAll.
            if (control.Name.Equals(lbAll.Name))
            {
                filters.Add("Hashing"); // queued for checking
                filters.Add("Downloading"); // downloading
                filters.Add("Stopping"); // queued for stopping.                       
                filters.Add("Stopped"); // stopped.
                filters.Add("Paused"); // paused.
                filters.Add("Seeding"); // download over.
                (sender as PureComponents.EntrySet.Controls.Label).Underline = true;
                (sender as PureComponents.EntrySet.Controls.Label).Style.ForeColor = Color.RoyalBlue;

                lbCompleted.Underline = false;
                lbCompleted.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbDownloading.Underline = false;
                lbDownloading.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbInactive.Underline = false;
                lbInactive.Style.ForeColor = Color.FromArgb(64, 64, 65);
            }

            // Only the All branch styles its clicked label. Here the clicked label is still
            // underlined from lbSide_MouseEnter, and lbSide_MouseLeave leaves it that way because
            // _ClickedControl now matches its Name.
            if (control.Name.Equals(lbDownloading.Name))
            {
                filters.Add("Hashing"); // queued for checking
                filters.Add("Downloading"); // downloading

                lbCompleted.Underline = false;
                lbCompleted.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbAll.Underline = false;
                lbAll.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbInactive.Underline = false;
                lbInactive.Style.ForeColor = Color.FromArgb(64, 64, 65);
            }

            // Seeding only, the state RefreshSidebar counts as completed.
            if (control.Name.Equals(lbCompleted.Name))
            {
                filters.Add("Seeding"); // download over.

                lbAll.Underline = false;
                lbAll.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbDownloading.Underline = false;
                lbDownloading.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbInactive.Underline = false;
                lbInactive.Style.ForeColor = Color.FromArgb(64, 64, 65);
            }

            // The same three states RefreshSidebar counts as inactive.
            if (control.Name.Equals(lbInactive.Name))
            {
                filters.Add("Stopping"); // queued for stopping.                       
                filters.Add("Stopped"); // stopped.
                filters.Add("Paused"); // paused.

                lbCompleted.Underline = false;
                lbCompleted.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbDownloading.Underline = false;
                lbDownloading.Style.ForeColor = Color.FromArgb(64, 64, 65);

                lbAll.Underline = false;
                lbAll.Style.ForeColor = Color.FromArgb(64, 64, 65);
            }

            (this.FindForm() as GUITorrent).DownloadControl.FilterGrid(filters);
        }

        /// <summary>
        /// Hovering uses the same RoyalBlue underline as the selected filter, so a hovered label
        /// and the selected label look the same.
        /// </summary>
        private void lbSide_MouseEnter(object sender, EventArgs e)
        {
            (sender as PureComponents.EntrySet.Controls.Label).Underline = true;
            (sender as PureComponents.EntrySet.Controls.Label).Style.ForeColor = System.Drawing.Color.RoyalBlue;
        }

        /// <summary>
        /// FromArgb(64, 64, 65) is the designer's default ForeColor for these labels, so removing
        /// the highlight restores their resting look.
        /// </summary>
        private void lbSide_MouseLeave(object sender, EventArgs e)
        {
            // Until a filter is clicked or set to All, leaving any label removes its highlight.
            if (_ClickedControl != null)
            {
                Control control = sender as Control;

                // Labels are compared by Name, so the clicked filter stays underlined when the
                // pointer leaves it.
                if (!control.Name.Equals(_ClickedControl.Name))
                {
                    (control as PureComponents.EntrySet.Controls.Label).Underline = false;
                    (control as PureComponents.EntrySet.Controls.Label).Style.ForeColor = Color.FromArgb(64, 64, 65);
                }
            }
            else
            {
                (sender as PureComponents.EntrySet.Controls.Label).Underline = false;
                (sender as PureComponents.EntrySet.Controls.Label).Style.ForeColor = Color.FromArgb(64, 64, 65);
            }
        }

        private void lbSearch_Click(object sender, EventArgs e)
        {
            // Tag is always set by BindSearches or by the designer, so it holds either a query or
            // "...".
            string search = (sender as Control).Tag.ToString();

            // The placeholder marks an empty slot. A query that is literally "..." cannot be rerun
            // from here.
            if (!search.Equals("..."))
                (this.FindForm() as GUITorrent).StartNewSearch(search);
        }

        private void lbSearch_MouseEnter(object sender, EventArgs e)
        {
            (sender as PureComponents.EntrySet.Controls.Label).Underline = true;
            (sender as PureComponents.EntrySet.Controls.Label).Style.ForeColor = System.Drawing.Color.RoyalBlue;
        }

        /// <summary>
        /// Search labels have no selected state, so leaving one always restores the grey resting
        /// style, unlike lbSide_MouseLeave.
        /// </summary>
        private void lbSearch_MouseLeave(object sender, EventArgs e)
        {
            (sender as PureComponents.EntrySet.Controls.Label).Underline = false;
            (sender as PureComponents.EntrySet.Controls.Label).Style.ForeColor = Color.FromArgb(64, 64, 65);
        }

        private void label2_Click(object sender, EventArgs e)
        {
            // Clearing only updates the labels. The empty list is written to settings by
            // SaveLastSearch, at the latest when the control is disposed.
            _Last5Search.Clear();
            BindSearches();
        }

        /// <summary>
        /// The format written here is the one Initialize reads back: each query followed by "%%%".
        /// A query that itself contains "%%%" would be split into several entries on the next load.
        /// </summary>
        public void SaveLastSearch()
        {
            // Save last 5 searches.
            string toSave = string.Empty;

            foreach (var search in _Last5Search)
            {
                // Each entry is followed by the separator, so ["a", "b"] is saved as "a%%%b%%%".
                // An empty list saves an empty string.
                toSave += string.Format("{0}%%%", search);
            }

            // This overwrites the stored list and saves settings on every added search and on
            // dispose.
            Program.AppSettings.Last5Search = toSave;
            Program.AppSettings.Save();
        }

        #endregion

        /// <summary>
        /// This handler runs once the control is disposed, so it touches only the list and the
        /// settings, not the labels.
        /// </summary>
        private void SidebarControl_Disposed(object sender, EventArgs e)
        {
            SaveLastSearch();
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds only non-visual designer components. The child controls added to
            // Controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            PureComponents.EntrySet.Controls.LabelStyle labelStyle1 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle2 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle3 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle4 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle5 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle6 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle7 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle8 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle9 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle10 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle11 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle12 = new PureComponents.EntrySet.Controls.LabelStyle();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.lbCompleted = new PureComponents.EntrySet.Controls.Label();
            this.lbInactive = new PureComponents.EntrySet.Controls.Label();
            this.lbDownloading = new PureComponents.EntrySet.Controls.Label();
            this.lbAll = new PureComponents.EntrySet.Controls.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.label1 = new PureComponents.EntrySet.Controls.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.cpSearch = new PureComponents.EntrySet.Controls.ContainerPanel();
            this.label2 = new PureComponents.EntrySet.Controls.Label();
            this.lbSearch5 = new PureComponents.EntrySet.Controls.Label();
            this.lbSearch4 = new PureComponents.EntrySet.Controls.Label();
            this.lbSearch3 = new PureComponents.EntrySet.Controls.Label();
            this.lbSearch2 = new PureComponents.EntrySet.Controls.Label();
            this.lbSearch1 = new PureComponents.EntrySet.Controls.Label();
            this.gbLast = new PureComponents.EntrySet.Controls.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCompleted)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbInactive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDownloading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.cpSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.label2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLast)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox8
            // 
            this.pictureBox8.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox8.Image = global::UltraTorrent.Properties.Resources.linea;
            this.pictureBox8.Location = new System.Drawing.Point(8, 219);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(158, 12);
            this.pictureBox8.TabIndex = 22;
            this.pictureBox8.TabStop = false;
            // 
            // lbCompleted
            // 
            this.lbCompleted.BackColor = System.Drawing.Color.Transparent;
            this.lbCompleted.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbCompleted.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbCompleted.Location = new System.Drawing.Point(40, 136);
            this.lbCompleted.Name = "lbCompleted";
            this.lbCompleted.Size = new System.Drawing.Size(126, 18);
            labelStyle1.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle1.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle1.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbCompleted.Style = labelStyle1;
            this.lbCompleted.TabIndex = 21;
            this.lbCompleted.TabStop = false;
            this.lbCompleted.Text = "Completed (0)";
            this.lbCompleted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbCompleted.Click += new System.EventHandler(this.lbSide_Click);
            this.lbCompleted.MouseEnter += new System.EventHandler(this.lbSide_MouseEnter);
            this.lbCompleted.MouseLeave += new System.EventHandler(this.lbSide_MouseLeave);
            // 
            // lbInactive
            // 
            this.lbInactive.BackColor = System.Drawing.Color.Transparent;
            this.lbInactive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbInactive.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbInactive.Location = new System.Drawing.Point(40, 174);
            this.lbInactive.Name = "lbInactive";
            this.lbInactive.Size = new System.Drawing.Size(126, 18);
            labelStyle2.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle2.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle2.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbInactive.Style = labelStyle2;
            this.lbInactive.TabIndex = 20;
            this.lbInactive.TabStop = false;
            this.lbInactive.Text = "Inactive (0)";
            this.lbInactive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbInactive.Click += new System.EventHandler(this.lbSide_Click);
            this.lbInactive.MouseEnter += new System.EventHandler(this.lbSide_MouseEnter);
            this.lbInactive.MouseLeave += new System.EventHandler(this.lbSide_MouseLeave);
            // 
            // lbDownloading
            // 
            this.lbDownloading.BackColor = System.Drawing.Color.Transparent;
            this.lbDownloading.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbDownloading.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbDownloading.Location = new System.Drawing.Point(39, 96);
            this.lbDownloading.Name = "lbDownloading";
            this.lbDownloading.Size = new System.Drawing.Size(127, 18);
            labelStyle3.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle3.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle3.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbDownloading.Style = labelStyle3;
            this.lbDownloading.TabIndex = 19;
            this.lbDownloading.TabStop = false;
            this.lbDownloading.Text = "Downloading (0)";
            this.lbDownloading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbDownloading.Click += new System.EventHandler(this.lbSide_Click);
            this.lbDownloading.MouseEnter += new System.EventHandler(this.lbSide_MouseEnter);
            this.lbDownloading.MouseLeave += new System.EventHandler(this.lbSide_MouseLeave);
            // 
            // lbAll
            // 
            this.lbAll.BackColor = System.Drawing.Color.Transparent;
            this.lbAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbAll.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbAll.Location = new System.Drawing.Point(39, 55);
            this.lbAll.Name = "lbAll";
            this.lbAll.Size = new System.Drawing.Size(127, 18);
            labelStyle4.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle4.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle4.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbAll.Style = labelStyle4;
            this.lbAll.TabIndex = 15;
            this.lbAll.TabStop = false;
            this.lbAll.Text = "All (0)";
            this.lbAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbAll.Click += new System.EventHandler(this.lbSide_Click);
            this.lbAll.MouseEnter += new System.EventHandler(this.lbSide_MouseEnter);
            this.lbAll.MouseLeave += new System.EventHandler(this.lbSide_MouseLeave);
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox6.Image = global::UltraTorrent.Properties.Resources.bottone_inactive;
            this.pictureBox6.Location = new System.Drawing.Point(3, 166);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(33, 35);
            this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox6.TabIndex = 17;
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox7.Image = global::UltraTorrent.Properties.Resources.bottone_complete;
            this.pictureBox7.Location = new System.Drawing.Point(3, 129);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(31, 31);
            this.pictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox7.TabIndex = 18;
            this.pictureBox7.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.BackgroundImage = global::UltraTorrent.Properties.Resources.torrents_info;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.label1.Location = new System.Drawing.Point(7, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(158, 35);
            labelStyle5.BorderColor = System.Drawing.Color.Transparent;
            labelStyle5.FadeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            labelStyle5.Font = new System.Drawing.Font("Century Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle5.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.label1.Style = labelStyle5;
            this.label1.TabIndex = 13;
            this.label1.TabStop = false;
            this.label1.Text = "Torrents Info";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox4.Image = global::UltraTorrent.Properties.Resources.bottone_all;
            this.pictureBox4.Location = new System.Drawing.Point(3, 46);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(30, 36);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 14;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox5.Image = global::UltraTorrent.Properties.Resources.bottone_downloading;
            this.pictureBox5.Location = new System.Drawing.Point(3, 88);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(31, 35);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox5.TabIndex = 16;
            this.pictureBox5.TabStop = false;
            // 
            // cpSearch
            // 
            this.cpSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cpSearch.Border = PureComponents.EntrySet.Controls.ContainerPanelBorder.All;
            this.cpSearch.Controls.Add(this.label2);
            this.cpSearch.Controls.Add(this.lbSearch5);
            this.cpSearch.Controls.Add(this.lbSearch4);
            this.cpSearch.Controls.Add(this.lbSearch3);
            this.cpSearch.Controls.Add(this.lbSearch2);
            this.cpSearch.Controls.Add(this.lbSearch1);
            this.cpSearch.Location = new System.Drawing.Point(8, 273);
            this.cpSearch.Name = "cpSearch";
            this.cpSearch.Size = new System.Drawing.Size(158, 148);
            this.cpSearch.TabIndex = 24;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label2.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label2.Location = new System.Drawing.Point(73, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 18);
            labelStyle6.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle6.ForeColor = System.Drawing.Color.RoyalBlue;
            labelStyle6.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle6.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.label2.Style = labelStyle6;
            this.label2.TabIndex = 25;
            this.label2.TabStop = false;
            this.label2.Text = "Clear";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label2.Underline = true;
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // lbSearch5
            // 
            this.lbSearch5.BackColor = System.Drawing.Color.Transparent;
            this.lbSearch5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbSearch5.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbSearch5.Location = new System.Drawing.Point(12, 99);
            this.lbSearch5.Name = "lbSearch5";
            this.lbSearch5.Size = new System.Drawing.Size(131, 18);
            labelStyle7.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle7.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle7.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle7.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbSearch5.Style = labelStyle7;
            this.lbSearch5.TabIndex = 29;
            this.lbSearch5.TabStop = false;
            this.lbSearch5.Text = "...";
            this.lbSearch5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSearch5.Click += new System.EventHandler(this.lbSearch_Click);
            this.lbSearch5.MouseEnter += new System.EventHandler(this.lbSearch_MouseEnter);
            this.lbSearch5.MouseLeave += new System.EventHandler(this.lbSearch_MouseLeave);
            // 
            // lbSearch4
            // 
            this.lbSearch4.BackColor = System.Drawing.Color.Transparent;
            this.lbSearch4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbSearch4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbSearch4.Location = new System.Drawing.Point(12, 78);
            this.lbSearch4.Name = "lbSearch4";
            this.lbSearch4.Size = new System.Drawing.Size(131, 18);
            labelStyle8.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle8.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle8.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle8.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbSearch4.Style = labelStyle8;
            this.lbSearch4.TabIndex = 28;
            this.lbSearch4.TabStop = false;
            this.lbSearch4.Text = "...";
            this.lbSearch4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSearch4.Click += new System.EventHandler(this.lbSearch_Click);
            this.lbSearch4.MouseEnter += new System.EventHandler(this.lbSearch_MouseEnter);
            this.lbSearch4.MouseLeave += new System.EventHandler(this.lbSearch_MouseLeave);
            // 
            // lbSearch3
            // 
            this.lbSearch3.BackColor = System.Drawing.Color.Transparent;
            this.lbSearch3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbSearch3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbSearch3.Location = new System.Drawing.Point(12, 54);
            this.lbSearch3.Name = "lbSearch3";
            this.lbSearch3.Size = new System.Drawing.Size(131, 18);
            labelStyle9.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle9.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle9.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle9.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbSearch3.Style = labelStyle9;
            this.lbSearch3.TabIndex = 27;
            this.lbSearch3.TabStop = false;
            this.lbSearch3.Text = "...";
            this.lbSearch3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSearch3.Click += new System.EventHandler(this.lbSearch_Click);
            this.lbSearch3.MouseEnter += new System.EventHandler(this.lbSearch_MouseEnter);
            this.lbSearch3.MouseLeave += new System.EventHandler(this.lbSearch_MouseLeave);
            // 
            // lbSearch2
            // 
            this.lbSearch2.BackColor = System.Drawing.Color.Transparent;
            this.lbSearch2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbSearch2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbSearch2.Location = new System.Drawing.Point(12, 30);
            this.lbSearch2.Name = "lbSearch2";
            this.lbSearch2.Size = new System.Drawing.Size(131, 18);
            labelStyle10.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle10.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle10.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle10.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbSearch2.Style = labelStyle10;
            this.lbSearch2.TabIndex = 26;
            this.lbSearch2.TabStop = false;
            this.lbSearch2.Text = "...";
            this.lbSearch2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSearch2.Click += new System.EventHandler(this.lbSearch_Click);
            this.lbSearch2.MouseEnter += new System.EventHandler(this.lbSearch_MouseEnter);
            this.lbSearch2.MouseLeave += new System.EventHandler(this.lbSearch_MouseLeave);
            // 
            // lbSearch1
            // 
            this.lbSearch1.BackColor = System.Drawing.Color.Transparent;
            this.lbSearch1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbSearch1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbSearch1.Location = new System.Drawing.Point(12, 6);
            this.lbSearch1.Name = "lbSearch1";
            this.lbSearch1.Size = new System.Drawing.Size(131, 18);
            labelStyle11.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle11.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            labelStyle11.UnderlineColor = System.Drawing.Color.RoyalBlue;
            labelStyle11.UnderlineStyle = PureComponents.EntrySet.UnderlineStyle.Solid;
            this.lbSearch1.Style = labelStyle11;
            this.lbSearch1.TabIndex = 25;
            this.lbSearch1.TabStop = false;
            this.lbSearch1.Text = "...";
            this.lbSearch1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSearch1.Click += new System.EventHandler(this.lbSearch_Click);
            this.lbSearch1.MouseEnter += new System.EventHandler(this.lbSearch_MouseEnter);
            this.lbSearch1.MouseLeave += new System.EventHandler(this.lbSearch_MouseLeave);
            // 
            // gbLast
            // 
            this.gbLast.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLast.BackColor = System.Drawing.Color.Transparent;
            this.gbLast.BackgroundImage = global::UltraTorrent.Properties.Resources.torrents_results;
            this.gbLast.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.gbLast.Location = new System.Drawing.Point(8, 248);
            this.gbLast.Name = "gbLast";
            this.gbLast.Size = new System.Drawing.Size(158, 25);
            labelStyle12.BorderColor = System.Drawing.Color.Transparent;
            labelStyle12.FadeColor = System.Drawing.Color.Transparent;
            labelStyle12.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelStyle12.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.gbLast.Style = labelStyle12;
            this.gbLast.TabIndex = 23;
            this.gbLast.TabStop = false;
            this.gbLast.Text = "Last 5 search";
            this.gbLast.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SidebarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(237, 248, 252);
            this.Controls.Add(this.cpSearch);
            this.Controls.Add(this.gbLast);
            this.Controls.Add(this.pictureBox8);
            this.Controls.Add(this.lbCompleted);
            this.Controls.Add(this.lbInactive);
            this.Controls.Add(this.lbDownloading);
            this.Controls.Add(this.lbAll);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.pictureBox7);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.pictureBox5);
            this.Name = "SidebarControl";
            this.Size = new System.Drawing.Size(172, 455);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCompleted)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbInactive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDownloading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.cpSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.label2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbSearch1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLast)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
