/*
 * Shows the list of torrents in a grid, backed by a MonoTorrent ClientEngine, with a details pane
 * below it and a context menu for start, stop, delete, priority and per-torrent bandwidth.
 * Initialize must run first: it builds the engine, the two-second refresh timer and the
 * fast-resume dictionary. ResumeTorrents then reloads the saved torrent list, registers every
 * entry and starts or queues each one by its saved state. Two QueueingManager instances hold
 * torrents waiting for a download or seeding slot, and TorrentManager_TorrentStateChanged frees
 * and fills those slots as states change, calling SaveTorrentInfos under a shared lock each time.
 * When the parent form registered through RegisterForm closes, the column widths, the torrent
 * list, the fast-resume data and the DHT nodes are written out, and every torrent is stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using TalbeRa.Component.Dialogs;
using TalbeRa.Exception;
using TalbeRa.Formatting;
using TalbeRa.Serialization;
using TalbeRa.Torrent;
using MonoTorrent.BEncoding;
using MonoTorrent.Client;
using MonoTorrent.Client.Encryption;
using MonoTorrent.Common;
using PureComponents.EntrySet.Lists;
using UltraTorrent.SettingsControls;
using UltraTorrent.SidebarControls;

namespace UltraTorrent.DownloadControls
{
    internal class DownloadsControl : UserControl
    {
        /// <summary>
        /// Casts _ParentForm to GUITorrent on every read. Before RegisterForm has run, or with any
        /// other form type, the cast gives null and reading SidebarControl throws; RefreshSidebar
        /// swallows that exception.
        /// </summary>
        private SidebarControl Sidebar
        {
            get { return (_ParentForm as GUITorrent).SidebarControl; }
        }

        #region Controls

        private delegate void SetTextFormDelegate(string text);

        #endregion

        #region Private Fields

        /// <summary>
        /// Null until Initialize creates it. RefreshSidebar tests for null, but most other members
        /// use it directly, so they need Initialize to have run.
        /// </summary>
        private ClientEngine _ClientEngine;
        /// <summary>
        /// Set only by RegisterForm. It is the owner of the message boxes and preview forms, its
        /// window state decides whether the timer refreshes rows, and it is cast to GUITorrent for
        /// the title, sidebar and tooltip.
        /// </summary>
        private Form _ParentForm;
        /// <summary>
        /// Holds downloads waiting for a free download slot. BindTorrent fills it, the state-change
        /// handler takes one entry out each time a slot frees, and the delete handlers remove the
        /// torrents they delete from it.
        /// </summary>
        private QueueingManager _DownloadQueue;
        /// <summary>
        /// Holds seeders waiting for a free seeding slot. It is filled on reload or when a torrent
        /// reaches Seeding with no slot free, and it is drained by the Stopped and Paused branch of
        /// the state-change handler.
        /// </summary>
        private QueueingManager _SeedingQueue;
        /// <summary>
        /// LoadFastResume fills it once in Initialize and ResumeTorrents reads it by info hash.
        /// SaveFastResume replaces it with a freshly built dictionary during closing.
        /// </summary>
        private BEncodedDictionary _FastResume;
        /// <summary>
        /// One-shot timer whose Elapsed handler rebinds the rows and the title. ResumeTorrents
        /// starts it for the first time, and each run restarts it.
        /// </summary>
        private System.Timers.Timer _Timer;

        /// <summary>
        /// A copy of the deserialized list that exists only while ResumeTorrents runs. It is
        /// cleared and set to null when that method finishes normally.
        /// </summary>
        private IList<TorrentManagerInfo> _LoadedManagerInfos;
        /// <summary>
        /// Stays false until ResumeTorrents reaches its end. SaveTorrentInfos returns early while
        /// it is false, so state changes raised during the reload cannot overwrite the stored list.
        /// </summary>
        private bool _LoadedAllTorrents;
        /// <summary>
        /// Set once in ParentForm_FormClosing and never cleared. From then on SaveTorrentInfos does
        /// nothing.
        /// </summary>
        private bool _InClosing;

        #endregion

        #region Components

        /// <summary>
        /// The designer container. The context menu strip is created into it, so Dispose releases
        /// that menu along with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Each row's DataItem is a TorrentListItem, and the handlers below cast it back without
        /// checks. Column index 4 is the State column, which ResumeTorrents and FilterGrid address
        /// by index.
        /// </summary>
        private PureComponents.EntrySet.Lists.LightGrid lgDownloads;
        private PureComponents.EntrySet.Lists.LightGridColumn descriptionColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn totalSizeColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn downloadedSizeColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn progressColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn stateColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn priorityColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn seedsColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn leechsColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn downSpeedColumn;
        private PureComponents.EntrySet.Lists.LightGridColumn upSpeed;
        private PureComponents.EntrySet.Lists.LightGridColumn etaColumn;
        private System.Windows.Forms.ContextMenuStrip downloadsContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem openFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem priorityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem immediateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem highestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem highToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem normaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lowestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bandwidthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem illimitataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uploadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unlimitedToolStripMenuItem;

        private PureComponents.EntrySet.Controls.ContainerPanel containerPanel1;
        /// <summary>
        /// Details pane for the selected torrent. It is filled on a background thread when a row is
        /// selected and cleared after any delete action.
        /// </summary>
        private DownloadInfo downloadInfo;
        private PureComponents.EntrySet.Controls.Label lbGridHeader;
        private System.Windows.Forms.ToolStripMenuItem deleteAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteFromGridToolStripMenuItem;
        private ToolStripMenuItem deleteAllCompletedToolStripMenuItem;
        private PureComponents.EntrySet.Lists.LightGridColumn peersColumn;

        #endregion

        #region WinApi

        /// <summary>
        /// Win32 call used by AddDownload(Torrent) to read the free space on the target drive. It
        /// returns false on failure, and in that case the space prompt is skipped.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetDiskFreeSpaceEx(
            string lpDirectoryName,
            out ulong lpFreeBytesAvailable,
            out ulong lpTotalNumberOfBytes,
            out ulong lpTotalNumberOfFreeBytes);

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Releases only the designer container. The engine's torrents are stopped in
        /// ParentForm_FormClosing, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The order passed to Columns.AddRange, with Peers at index 8 even though
        /// it is created last, is the order Initialize relies on for texts and widths. The
        /// row-selection, drag-and-drop and menu-opening handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            PureComponents.EntrySet.Lists.LightGridImageResources lightGridImageResources1 = new PureComponents.EntrySet.Lists.LightGridImageResources();
            PureComponents.EntrySet.Lists.LightGridLocalization lightGridLocalization1 = new PureComponents.EntrySet.Lists.LightGridLocalization();
            PureComponents.EntrySet.Lists.LightGridLocalizationEditorValidation lightGridLocalizationEditorValidation1 = new PureComponents.EntrySet.Lists.LightGridLocalizationEditorValidation();
            PureComponents.EntrySet.Lists.LightGridLocalizationFilterMenu lightGridLocalizationFilterMenu1 = new PureComponents.EntrySet.Lists.LightGridLocalizationFilterMenu();
            PureComponents.EntrySet.Lists.LightGridLocalizationFilterRow lightGridLocalizationFilterRow1 = new PureComponents.EntrySet.Lists.LightGridLocalizationFilterRow();
            PureComponents.EntrySet.Lists.LightGridLocalizationListNavigatorRow lightGridLocalizationListNavigatorRow1 = new PureComponents.EntrySet.Lists.LightGridLocalizationListNavigatorRow();
            PureComponents.EntrySet.Lists.LightGridLocalizationTotalRow lightGridLocalizationTotalRow1 = new PureComponents.EntrySet.Lists.LightGridLocalizationTotalRow();
            PureComponents.EntrySet.Lists.LightGridStyle lightGridStyle1 = new PureComponents.EntrySet.Lists.LightGridStyle();
            PureComponents.EntrySet.Lists.LightGridBackgroundStyle lightGridBackgroundStyle1 = new PureComponents.EntrySet.Lists.LightGridBackgroundStyle();
            PureComponents.EntrySet.Lists.LightGridBandStyle lightGridBandStyle1 = new PureComponents.EntrySet.Lists.LightGridBandStyle();
            PureComponents.EntrySet.Lists.LightGridColumnHeaderStyle lightGridColumnHeaderStyle1 = new PureComponents.EntrySet.Lists.LightGridColumnHeaderStyle();
            PureComponents.EntrySet.Lists.LightGridFilterStyle lightGridFilterStyle1 = new PureComponents.EntrySet.Lists.LightGridFilterStyle();
            PureComponents.EntrySet.Lists.LightGridFxRowStyle lightGridFxRowStyle1 = new PureComponents.EntrySet.Lists.LightGridFxRowStyle();
            PureComponents.EntrySet.Lists.LightGridHeaderStyle lightGridHeaderStyle1 = new PureComponents.EntrySet.Lists.LightGridHeaderStyle();
            PureComponents.EntrySet.Lists.LightGridInsertStyle lightGridInsertStyle1 = new PureComponents.EntrySet.Lists.LightGridInsertStyle();
            PureComponents.EntrySet.Lists.LightGridListNavigatorStyle lightGridListNavigatorStyle1 = new PureComponents.EntrySet.Lists.LightGridListNavigatorStyle();
            PureComponents.EntrySet.Lists.LightGridListStyle lightGridListStyle1 = new PureComponents.EntrySet.Lists.LightGridListStyle();
            PureComponents.EntrySet.Lists.LightGridRowHeaderStyle lightGridRowHeaderStyle1 = new PureComponents.EntrySet.Lists.LightGridRowHeaderStyle();
            PureComponents.EntrySet.Lists.LightGridStatusRowStyle lightGridStatusRowStyle1 = new PureComponents.EntrySet.Lists.LightGridStatusRowStyle();
            PureComponents.EntrySet.Lists.LightGridTotalRowStyle lightGridTotalRowStyle1 = new PureComponents.EntrySet.Lists.LightGridTotalRowStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding1 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding1 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle1 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle1 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding2 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding2 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle2 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle2 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding3 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding3 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle3 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle3 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding4 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding4 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle4 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle4 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding5 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding5 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle5 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle5 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding6 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding6 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle6 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle6 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding7 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding7 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle7 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle7 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding8 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding8 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle8 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle8 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding9 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding9 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle9 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle9 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding10 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding10 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle10 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle10 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding11 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding11 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle11 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle11 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            PureComponents.EntrySet.Controls.ContainerPanelStyle containerPanelStyle1 = new PureComponents.EntrySet.Controls.ContainerPanelStyle();
            PureComponents.EntrySet.Controls.LabelStyle labelStyle1 = new PureComponents.EntrySet.Controls.LabelStyle();
            PureComponents.EntrySet.Lists.LightGridColumnBinding lightGridColumnBinding12 = new PureComponents.EntrySet.Lists.LightGridColumnBinding();
            PureComponents.EntrySet.Lists.LightGridListBoxBinding lightGridListBoxBinding12 = new PureComponents.EntrySet.Lists.LightGridListBoxBinding();
            PureComponents.EntrySet.Lists.LightGridProgressBarStyle lightGridProgressBarStyle12 = new PureComponents.EntrySet.Lists.LightGridProgressBarStyle();
            PureComponents.EntrySet.Lists.LightGridColumnStyle lightGridColumnStyle12 = new PureComponents.EntrySet.Lists.LightGridColumnStyle();
            this.lgDownloads = new PureComponents.EntrySet.Lists.LightGrid();
            this.descriptionColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.totalSizeColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.downloadedSizeColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.progressColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.stateColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.priorityColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.seedsColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.leechsColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.downSpeedColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.upSpeed = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.etaColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.downloadsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllCompletedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFromGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.priorityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.immediateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lowestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bandwidthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.illimitataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unlimitedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.containerPanel1 = new PureComponents.EntrySet.Controls.ContainerPanel();
            this.downloadInfo = new DownloadInfo();
            this.lbGridHeader = new PureComponents.EntrySet.Controls.Label();
            this.peersColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.lgDownloads)).BeginInit();
            this.downloadsContextMenuStrip.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.containerPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbGridHeader)).BeginInit();
            this.SuspendLayout();
            // 
            // lgDownloads
            // 
            this.lgDownloads.AllowDataItem = true;
            this.lgDownloads.AllowDeleting = false;
            this.lgDownloads.AllowDrop = true;
            this.lgDownloads.AllowEditing = false;
            this.lgDownloads.AllowRowHeightChange = false;
            this.lgDownloads.BindingSynchronization = false;
            this.lgDownloads.CausesValidation = false;
            this.lgDownloads.ColumnHeaderExtend = true;
            this.lgDownloads.Columns.AddRange(new PureComponents.EntrySet.Lists.LightGridColumn[] {
            this.descriptionColumn,
            this.totalSizeColumn,
            this.downloadedSizeColumn,
            this.progressColumn,
            this.stateColumn,
            this.priorityColumn,
            this.seedsColumn,
            this.leechsColumn,
            this.peersColumn,
            this.downSpeedColumn,
            this.upSpeed,
            this.etaColumn});
            this.lgDownloads.ContextMenuStrip = this.downloadsContextMenuStrip;
            this.lgDownloads.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lgDownloads.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lgDownloads.HeaderText = "LightGrid";
            this.lgDownloads.ImageResources = lightGridImageResources1;
            lightGridLocalization1.EditorValidation = lightGridLocalizationEditorValidation1;
            lightGridLocalizationFilterMenu1.FxRow = "Fx Row";
            lightGridLocalization1.FilterMenu = lightGridLocalizationFilterMenu1;
            lightGridLocalization1.FilterRow = lightGridLocalizationFilterRow1;
            lightGridLocalization1.ListNavigatorRow = lightGridLocalizationListNavigatorRow1;
            lightGridLocalization1.TotalRow = lightGridLocalizationTotalRow1;
            this.lgDownloads.Localization = lightGridLocalization1;
            this.lgDownloads.Location = new System.Drawing.Point(0, 0);
            this.lgDownloads.Name = "lgDownloads";
            this.lgDownloads.SelectionMode = PureComponents.EntrySet.Lists.LightGridSelectionMode.MultiExtended;
            this.lgDownloads.ShadowMode = PureComponents.EntrySet.Lists.LightGridShadowMode.Standard;
            this.lgDownloads.ShowFilterRow = false;
            this.lgDownloads.ShowFocusRectangle = false;
            this.lgDownloads.ShowFxText = false;
            this.lgDownloads.ShowGridHeader = false;
            this.lgDownloads.ShowInsertRow = false;
            this.lgDownloads.ShowListNavigator = false;
            this.lgDownloads.ShowRowHeader = false;
            this.lgDownloads.ShowSelectedCellBorder = false;
            this.lgDownloads.ShowStatusRow = false;
            this.lgDownloads.ShowTotalRow = false;
            this.lgDownloads.Size = new System.Drawing.Size(894, 172);
            this.lgDownloads.StatusRowText = "PureComponents LightGrid Status Row";
            lightGridBackgroundStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
            lightGridBackgroundStyle1.BorderColor = System.Drawing.Color.Transparent;
            lightGridStyle1.BackgroundStyle = lightGridBackgroundStyle1;
            lightGridStyle1.BandStyle = lightGridBandStyle1;
            lightGridColumnHeaderStyle1.BackColor = System.Drawing.Color.FromArgb(98, 189, 215);
            lightGridColumnHeaderStyle1.FadeColor = System.Drawing.Color.FromArgb(22, 95, 140);
            lightGridColumnHeaderStyle1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            lightGridColumnHeaderStyle1.ForeColor = System.Drawing.Color.White;
            lightGridColumnHeaderStyle1.LineColor = System.Drawing.Color.FromArgb(76, 180, 207);
            lightGridStyle1.ColumnHeaderStyle = lightGridColumnHeaderStyle1;
            lightGridStyle1.FilterStyle = lightGridFilterStyle1;
            lightGridFxRowStyle1.FxForeColor = System.Drawing.Color.LightSlateGray;
            lightGridStyle1.FxRowStyle = lightGridFxRowStyle1;
            lightGridHeaderStyle1.Height = 20;
            lightGridStyle1.GridHeaderStyle = lightGridHeaderStyle1;
            lightGridInsertStyle1.LineColor = System.Drawing.Color.FromArgb(224, 224, 224);
            lightGridStyle1.InsertStyle = lightGridInsertStyle1;
            lightGridStyle1.ListNavigatorStyle = lightGridListNavigatorStyle1;
            lightGridListStyle1.AlternatingRowBackColor = System.Drawing.Color.FromArgb(215, 234, 184);
            lightGridListStyle1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lightGridListStyle1.RowBackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            lightGridListStyle1.RowHeight = 20;
            lightGridListStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(84, 184, 209);
            lightGridListStyle1.SelectionBorderColor = System.Drawing.Color.Transparent;
            lightGridListStyle1.SelectionFadeColor = System.Drawing.Color.FromArgb(220, 241, 246);
            lightGridListStyle1.TrackingBackColor = System.Drawing.Color.FromArgb(113, 196, 217);
            lightGridStyle1.ListStyle = lightGridListStyle1;
            lightGridStyle1.RowHeaderStyle = lightGridRowHeaderStyle1;
            lightGridStyle1.StatusRowStyle = lightGridStatusRowStyle1;
            lightGridTotalRowStyle1.Width = 90;
            lightGridStyle1.TotalRowStyle = lightGridTotalRowStyle1;
            this.lgDownloads.Style = lightGridStyle1;
            this.lgDownloads.TabIndex = 0;
            this.lgDownloads.RowSelected += new PureComponents.EntrySet.Lists.LightGrid.SelectedEventHandler(this.lgDownloads_RowSelected);
            this.lgDownloads.DragDrop += new System.Windows.Forms.DragEventHandler(this.lgDownloads_DragDrop);
            this.lgDownloads.DragOver += new System.Windows.Forms.DragEventHandler(this.lgDownloads_DragOver);
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.AllowAutomaticColumnResizing = false;
            this.descriptionColumn.AllowFilterMenu = false;
            lightGridColumnBinding1.DisplayMember = "Description";
            lightGridColumnBinding1.Parent = this.lgDownloads;
            this.descriptionColumn.ColumnBinding = lightGridColumnBinding1;
            this.descriptionColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.descriptionColumn.Filter = "";
            this.descriptionColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.descriptionColumn.ListBoxBinding = lightGridListBoxBinding1;
            this.descriptionColumn.Parent = this.lgDownloads;
            this.descriptionColumn.ProgressBar = lightGridProgressBarStyle1;
            this.descriptionColumn.ReadOnly = true;
            this.descriptionColumn.ShowFxText = false;
            this.descriptionColumn.Style = lightGridColumnStyle1;
            this.descriptionColumn.Text = "Description";
            this.descriptionColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.descriptionColumn.Width = 200;
            // 
            // totalSizeColumn
            // 
            this.totalSizeColumn.AllowAutomaticColumnResizing = false;
            this.totalSizeColumn.AllowFilterMenu = false;
            lightGridColumnBinding2.DisplayMember = "TotalSizeFormatted";
            lightGridColumnBinding2.Parent = this.lgDownloads;
            lightGridColumnBinding2.ValueMember = "TotalSize";
            this.totalSizeColumn.ColumnBinding = lightGridColumnBinding2;
            this.totalSizeColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.totalSizeColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.totalSizeColumn.Filter = "";
            this.totalSizeColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.totalSizeColumn.ListBoxBinding = lightGridListBoxBinding2;
            this.totalSizeColumn.Parent = this.lgDownloads;
            this.totalSizeColumn.ProgressBar = lightGridProgressBarStyle2;
            this.totalSizeColumn.ReadOnly = true;
            this.totalSizeColumn.ShowFxText = false;
            this.totalSizeColumn.Style = lightGridColumnStyle2;
            this.totalSizeColumn.Text = "Total size";
            this.totalSizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.totalSizeColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.totalSizeColumn.Width = 83;
            // 
            // downloadedSizeColumn
            // 
            this.downloadedSizeColumn.AllowAutomaticColumnResizing = false;
            this.downloadedSizeColumn.AllowFilterMenu = false;
            lightGridColumnBinding3.DisplayMember = "DownloadedSizeFormatted";
            lightGridColumnBinding3.Parent = this.lgDownloads;
            lightGridColumnBinding3.ValueMember = "DownloadedSize";
            this.downloadedSizeColumn.ColumnBinding = lightGridColumnBinding3;
            this.downloadedSizeColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.downloadedSizeColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.downloadedSizeColumn.Filter = "";
            this.downloadedSizeColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downloadedSizeColumn.ListBoxBinding = lightGridListBoxBinding3;
            this.downloadedSizeColumn.Parent = this.lgDownloads;
            this.downloadedSizeColumn.ProgressBar = lightGridProgressBarStyle3;
            this.downloadedSizeColumn.ReadOnly = true;
            this.downloadedSizeColumn.ShowFxText = false;
            this.downloadedSizeColumn.Style = lightGridColumnStyle3;
            this.downloadedSizeColumn.Text = "Downloaded size";
            this.downloadedSizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downloadedSizeColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downloadedSizeColumn.Width = 120;
            // 
            // progressColumn
            // 
            this.progressColumn.AllowAutomaticColumnResizing = false;
            this.progressColumn.AllowFilterMenu = false;
            lightGridColumnBinding4.Parent = this.lgDownloads;
            lightGridColumnBinding4.ProgressBarValueMember = "Progress";
            lightGridColumnBinding4.ValueMember = "Progress";
            this.progressColumn.ColumnBinding = lightGridColumnBinding4;
            this.progressColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.progressColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.progressColumn.Filter = "";
            this.progressColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressColumn.ListBoxBinding = lightGridListBoxBinding4;
            this.progressColumn.Parent = this.lgDownloads;
            lightGridProgressBarStyle4.BackColor = System.Drawing.Color.White;
            lightGridProgressBarStyle4.FadeColor = System.Drawing.Color.White;
            lightGridProgressBarStyle4.FillBackColor = System.Drawing.Color.FromArgb(153, 200, 66);
            lightGridProgressBarStyle4.FillFadeColor = System.Drawing.Color.FromArgb(197, 231, 144);
            lightGridProgressBarStyle4.FillStyle = PureComponents.EntrySet.FillStyle.VerticalFading;
            lightGridProgressBarStyle4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            lightGridProgressBarStyle4.Visible = true;
            this.progressColumn.ProgressBar = lightGridProgressBarStyle4;
            this.progressColumn.ReadOnly = true;
            this.progressColumn.ShowFxText = false;
            this.progressColumn.Style = lightGridColumnStyle4;
            this.progressColumn.Text = "Progress";
            this.progressColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressColumn.Width = 80;
            // 
            // stateColumn
            // 
            this.stateColumn.AllowAutomaticColumnResizing = false;
            this.stateColumn.AllowFilterMenu = false;
            lightGridColumnBinding5.DisplayMember = "State";
            lightGridColumnBinding5.Parent = this.lgDownloads;
            this.stateColumn.ColumnBinding = lightGridColumnBinding5;
            this.stateColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.stateColumn.Filter = "";
            this.stateColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.stateColumn.ListBoxBinding = lightGridListBoxBinding5;
            this.stateColumn.Parent = this.lgDownloads;
            this.stateColumn.ProgressBar = lightGridProgressBarStyle5;
            this.stateColumn.ReadOnly = true;
            this.stateColumn.ShowFxText = false;
            this.stateColumn.Style = lightGridColumnStyle5;
            this.stateColumn.Text = "State";
            this.stateColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.stateColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // priorityColumn
            // 
            this.priorityColumn.AllowAutomaticColumnResizing = false;
            this.priorityColumn.AllowFilterMenu = false;
            lightGridColumnBinding6.DisplayMember = "Priority";
            lightGridColumnBinding6.Parent = this.lgDownloads;
            this.priorityColumn.ColumnBinding = lightGridColumnBinding6;
            this.priorityColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.priorityColumn.Filter = "";
            this.priorityColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.priorityColumn.ListBoxBinding = lightGridListBoxBinding6;
            this.priorityColumn.Parent = this.lgDownloads;
            this.priorityColumn.ProgressBar = lightGridProgressBarStyle6;
            this.priorityColumn.ReadOnly = true;
            this.priorityColumn.ShowFxText = false;
            this.priorityColumn.Style = lightGridColumnStyle6;
            this.priorityColumn.Text = "Priority";
            this.priorityColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.priorityColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.priorityColumn.Width = 80;
            // 
            // seedsColumn
            // 
            this.seedsColumn.AllowAutomaticColumnResizing = false;
            this.seedsColumn.AllowFilterMenu = false;
            lightGridColumnBinding7.DisplayMember = "Seeds";
            lightGridColumnBinding7.Parent = this.lgDownloads;
            this.seedsColumn.ColumnBinding = lightGridColumnBinding7;
            this.seedsColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.seedsColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.seedsColumn.Filter = "";
            this.seedsColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.seedsColumn.ListBoxBinding = lightGridListBoxBinding7;
            this.seedsColumn.Parent = this.lgDownloads;
            this.seedsColumn.ProgressBar = lightGridProgressBarStyle7;
            this.seedsColumn.ReadOnly = true;
            this.seedsColumn.ShowFxText = false;
            this.seedsColumn.Style = lightGridColumnStyle7;
            this.seedsColumn.Text = "Seeds";
            this.seedsColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.seedsColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.seedsColumn.Width = 60;
            // 
            // leechsColumn
            // 
            this.leechsColumn.AllowAutomaticColumnResizing = false;
            this.leechsColumn.AllowFilterMenu = false;
            lightGridColumnBinding8.DisplayMember = "Leechs";
            lightGridColumnBinding8.Parent = this.lgDownloads;
            this.leechsColumn.ColumnBinding = lightGridColumnBinding8;
            this.leechsColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.leechsColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.leechsColumn.Filter = "";
            this.leechsColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.leechsColumn.ListBoxBinding = lightGridListBoxBinding8;
            this.leechsColumn.Parent = this.lgDownloads;
            this.leechsColumn.ProgressBar = lightGridProgressBarStyle8;
            this.leechsColumn.ReadOnly = true;
            this.leechsColumn.ShowFxText = false;
            this.leechsColumn.Style = lightGridColumnStyle8;
            this.leechsColumn.Text = "Leechs";
            this.leechsColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.leechsColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.leechsColumn.Width = 60;
            // 
            // downSpeedColumn
            // 
            this.downSpeedColumn.AllowAutomaticColumnResizing = false;
            this.downSpeedColumn.AllowFilterMenu = false;
            lightGridColumnBinding9.DisplayMember = "DownloadSpeedFormatted";
            lightGridColumnBinding9.Parent = this.lgDownloads;
            lightGridColumnBinding9.ValueMember = "DownloadSpeed";
            this.downSpeedColumn.ColumnBinding = lightGridColumnBinding9;
            this.downSpeedColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.downSpeedColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.downSpeedColumn.Filter = "";
            this.downSpeedColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downSpeedColumn.ListBoxBinding = lightGridListBoxBinding9;
            this.downSpeedColumn.Parent = this.lgDownloads;
            this.downSpeedColumn.ProgressBar = lightGridProgressBarStyle9;
            this.downSpeedColumn.ReadOnly = true;
            this.downSpeedColumn.ShowFxText = false;
            this.downSpeedColumn.Style = lightGridColumnStyle9;
            this.downSpeedColumn.Text = "Download speed";
            this.downSpeedColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downSpeedColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // upSpeed
            // 
            this.upSpeed.AllowAutomaticColumnResizing = false;
            this.upSpeed.AllowFilterMenu = false;
            lightGridColumnBinding10.DisplayMember = "UploadSpeedFormatted";
            lightGridColumnBinding10.Parent = this.lgDownloads;
            lightGridColumnBinding10.ValueMember = "UploadSpeed";
            this.upSpeed.ColumnBinding = lightGridColumnBinding10;
            this.upSpeed.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.upSpeed.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.upSpeed.Filter = "";
            this.upSpeed.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.upSpeed.ListBoxBinding = lightGridListBoxBinding10;
            this.upSpeed.Parent = this.lgDownloads;
            this.upSpeed.ProgressBar = lightGridProgressBarStyle10;
            this.upSpeed.ReadOnly = true;
            this.upSpeed.ShowFxText = false;
            this.upSpeed.Style = lightGridColumnStyle10;
            this.upSpeed.Text = "Upload speed";
            this.upSpeed.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.upSpeed.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.upSpeed.Width = 80;
            // 
            // etaColumn
            // 
            this.etaColumn.AllowAutomaticColumnResizing = false;
            this.etaColumn.AllowFilterMenu = false;
            lightGridColumnBinding11.DisplayMember = "ETA";
            lightGridColumnBinding11.Parent = this.lgDownloads;
            this.etaColumn.ColumnBinding = lightGridColumnBinding11;
            this.etaColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.etaColumn.Filter = "";
            this.etaColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.etaColumn.ListBoxBinding = lightGridListBoxBinding11;
            this.etaColumn.Parent = this.lgDownloads;
            this.etaColumn.ProgressBar = lightGridProgressBarStyle11;
            this.etaColumn.ReadOnly = true;
            this.etaColumn.ShowFxText = false;
            this.etaColumn.Style = lightGridColumnStyle11;
            this.etaColumn.Text = "ETA";
            this.etaColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.etaColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.etaColumn.Width = 120;
            // 
            // downloadsContextMenuStrip
            // 
            this.downloadsContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFolderToolStripMenuItem,
            this.startToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.deleteAllCompletedToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.priorityToolStripMenuItem,
            this.bandwidthToolStripMenuItem});
            this.downloadsContextMenuStrip.Name = "downloadsContextMenuStrip";
            this.downloadsContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.downloadsContextMenuStrip.ShowItemToolTips = false;
            this.downloadsContextMenuStrip.Size = new System.Drawing.Size(183, 180);
            this.downloadsContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.downloadsContextMenuStrip_Opening);
            // 
            // openFolderToolStripMenuItem
            // 
            this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            this.openFolderToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.openFolderToolStripMenuItem.Text = "Open Folder";
            this.openFolderToolStripMenuItem.Click += new System.EventHandler(this.openFolderToolStripMenuItem_Click);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.startToolStripMenuItem.Text = "Start";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // deleteAllCompletedToolStripMenuItem
            // 
            this.deleteAllCompletedToolStripMenuItem.Name = "deleteAllCompletedToolStripMenuItem";
            this.deleteAllCompletedToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.deleteAllCompletedToolStripMenuItem.Text = "Delete all completed";
            this.deleteAllCompletedToolStripMenuItem.Click += new System.EventHandler(this.deleteAllCompletedToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteAllToolStripMenuItem,
            this.deleteFromGridToolStripMenuItem});
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            // 
            // deleteAllToolStripMenuItem
            // 
            this.deleteAllToolStripMenuItem.Name = "deleteAllToolStripMenuItem";
            this.deleteAllToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.deleteAllToolStripMenuItem.Text = "Delete torrent + data";
            this.deleteAllToolStripMenuItem.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
            // 
            // deleteFromGridToolStripMenuItem
            // 
            this.deleteFromGridToolStripMenuItem.Name = "deleteFromGridToolStripMenuItem";
            this.deleteFromGridToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.deleteFromGridToolStripMenuItem.Text = "Delete from grid";
            this.deleteFromGridToolStripMenuItem.Click += new System.EventHandler(this.deleteFromGridToolStripMenuItem_Click);
            // 
            // priorityToolStripMenuItem
            // 
            this.priorityToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.immediateToolStripMenuItem,
            this.highestToolStripMenuItem,
            this.highToolStripMenuItem,
            this.normaleToolStripMenuItem,
            this.lowToolStripMenuItem,
            this.lowestToolStripMenuItem});
            this.priorityToolStripMenuItem.Name = "priorityToolStripMenuItem";
            this.priorityToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.priorityToolStripMenuItem.Text = "Priority";
            // 
            // immediateToolStripMenuItem
            // 
            this.immediateToolStripMenuItem.Name = "immediateToolStripMenuItem";
            this.immediateToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.immediateToolStripMenuItem.Text = "Immediate";
            this.immediateToolStripMenuItem.Click += new System.EventHandler(this.immediateToolStripMenuItem_Click);
            // 
            // highestToolStripMenuItem
            // 
            this.highestToolStripMenuItem.Name = "highestToolStripMenuItem";
            this.highestToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.highestToolStripMenuItem.Text = "Highest";
            this.highestToolStripMenuItem.Click += new System.EventHandler(this.highestToolStripMenuItem_Click);
            // 
            // highToolStripMenuItem
            // 
            this.highToolStripMenuItem.Name = "highToolStripMenuItem";
            this.highToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.highToolStripMenuItem.Text = "High";
            this.highToolStripMenuItem.Click += new System.EventHandler(this.highToolStripMenuItem_Click);
            // 
            // normaleToolStripMenuItem
            // 
            this.normaleToolStripMenuItem.Name = "normaleToolStripMenuItem";
            this.normaleToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.normaleToolStripMenuItem.Text = "Normal";
            this.normaleToolStripMenuItem.Click += new System.EventHandler(this.normaleToolStripMenuItem_Click);
            // 
            // lowToolStripMenuItem
            // 
            this.lowToolStripMenuItem.Name = "lowToolStripMenuItem";
            this.lowToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.lowToolStripMenuItem.Text = "Low";
            this.lowToolStripMenuItem.Click += new System.EventHandler(this.lowToolStripMenuItem_Click);
            // 
            // lowestToolStripMenuItem
            // 
            this.lowestToolStripMenuItem.Name = "lowestToolStripMenuItem";
            this.lowestToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.lowestToolStripMenuItem.Text = "Lowest";
            this.lowestToolStripMenuItem.Click += new System.EventHandler(this.lowestToolStripMenuItem_Click);
            // 
            // bandwidthToolStripMenuItem
            // 
            this.bandwidthToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadToolStripMenuItem,
            this.uploadToolStripMenuItem});
            this.bandwidthToolStripMenuItem.Name = "bandwidthToolStripMenuItem";
            this.bandwidthToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.bandwidthToolStripMenuItem.Text = "Bandwidth";
            // 
            // downloadToolStripMenuItem
            // 
            this.downloadToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.illimitataToolStripMenuItem});
            this.downloadToolStripMenuItem.Name = "downloadToolStripMenuItem";
            this.downloadToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.downloadToolStripMenuItem.Text = "Download";
            // 
            // illimitataToolStripMenuItem
            // 
            this.illimitataToolStripMenuItem.Name = "illimitataToolStripMenuItem";
            this.illimitataToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.illimitataToolStripMenuItem.Text = "Unlimited";
            this.illimitataToolStripMenuItem.Click += new System.EventHandler(this.illimitataToolStripMenuItem_Click);
            // 
            // uploadToolStripMenuItem
            // 
            this.uploadToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.unlimitedToolStripMenuItem});
            this.uploadToolStripMenuItem.Name = "uploadToolStripMenuItem";
            this.uploadToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.uploadToolStripMenuItem.Text = "Upload";
            // 
            // unlimitedToolStripMenuItem
            // 
            this.unlimitedToolStripMenuItem.Name = "unlimitedToolStripMenuItem";
            this.unlimitedToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.unlimitedToolStripMenuItem.Text = "Unlimited";
            this.unlimitedToolStripMenuItem.Click += new System.EventHandler(this.unlimitedToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 49);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lgDownloads);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.containerPanel1);
            this.splitContainer1.Size = new System.Drawing.Size(894, 369);
            this.splitContainer1.SplitterDistance = 172;
            this.splitContainer1.TabIndex = 0;
            // 
            // containerPanel1
            // 
            this.containerPanel1.Border = PureComponents.EntrySet.Controls.ContainerPanelBorder.All;
            this.containerPanel1.Controls.Add(this.downloadInfo);
            this.containerPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.containerPanel1.Location = new System.Drawing.Point(0, 0);
            this.containerPanel1.Name = "containerPanel1";
            this.containerPanel1.Size = new System.Drawing.Size(894, 193);
            this.containerPanel1.Style = containerPanelStyle1;
            this.containerPanel1.TabIndex = 0;
            // 
            // downloadInfo
            // 
            this.downloadInfo.BackColor = System.Drawing.Color.White;
            this.downloadInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downloadInfo.Location = new System.Drawing.Point(0, 0);
            this.downloadInfo.Name = "downloadInfo";
            this.downloadInfo.Size = new System.Drawing.Size(894, 193);
            this.downloadInfo.TabIndex = 1;
            // 
            // lbGridHeader
            // 
            this.lbGridHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbGridHeader.BackColor = System.Drawing.Color.Transparent;
            this.lbGridHeader.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbGridHeader.Location = new System.Drawing.Point(0, 19);
            this.lbGridHeader.Name = "lbGridHeader";
            this.lbGridHeader.Size = new System.Drawing.Size(894, 30);
            labelStyle1.BackColor = System.Drawing.Color.FromArgb(198, 231, 144);
            labelStyle1.FadeColor = System.Drawing.Color.FromArgb(70, 178, 205);
            labelStyle1.FillStyle = PureComponents.EntrySet.FillStyle.VerticalFading;
            labelStyle1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelStyle1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 65);
            this.lbGridHeader.Style = labelStyle1;
            this.lbGridHeader.TabIndex = 11;
            this.lbGridHeader.TabStop = false;
            this.lbGridHeader.Text = "Downloads";
            this.lbGridHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // peersColumn
            // 
            this.peersColumn.AllowAutomaticColumnResizing = false;
            this.peersColumn.AllowFilterMenu = false;
            lightGridColumnBinding12.DisplayMember = "Peers";
            lightGridColumnBinding12.Parent = this.lgDownloads;
            lightGridColumnBinding12.ValueMember = "Peers";
            this.peersColumn.ColumnBinding = lightGridColumnBinding12;
            this.peersColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Number;
            this.peersColumn.EditControlType = PureComponents.EntrySet.Lists.LightGridEditControlType.TextBox;
            this.peersColumn.Filter = "";
            this.peersColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.peersColumn.ListBoxBinding = lightGridListBoxBinding12;
            this.peersColumn.Parent = this.lgDownloads;
            this.peersColumn.ProgressBar = lightGridProgressBarStyle12;
            this.peersColumn.ReadOnly = true;
            this.peersColumn.ShowFxText = false;
            this.peersColumn.Style = lightGridColumnStyle12;
            this.peersColumn.Text = "Peers";
            this.peersColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.peersColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.peersColumn.Width = 60;
            // 
            // DownloadsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbGridHeader);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DownloadsControl";
            this.Size = new System.Drawing.Size(894, 418);
            ((System.ComponentModel.ISupportInitialize)(this.lgDownloads)).EndInit();
            this.downloadsContextMenuStrip.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.containerPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lbGridHeader)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds only the controls and two empty queues. No engine exists until Initialize, so the
        /// owner must call Initialize, RegisterForm and ResumeTorrents before torrents can be
        /// added.
        /// </summary>
        public DownloadsControl()
        {
            InitializeComponent();
            _DownloadQueue = new QueueingManager();
            _SeedingQueue = new QueueingManager();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns whether one more torrent may enter the download state now. For example, with
        /// MaxActiveTorrents 5 and MaxActiveDownloads 3, three torrents downloading or hashing give
        /// 3 &lt; 3, which is false, and the caller queues.
        /// </summary>
        private bool EnsureDownloadTorrent()
        {
            // Queueing applies only when MaxActiveTorrents is non-zero. With 0, every torrent may
            // start at once.
            if (Program.AppSettings.MaxActiveTorrents != 0)
            {
                int downloadersCount = 0;

                // Scans every registered torrent on each call. Stopped, paused and seeding
                // torrents do not use a download slot.
                foreach (TorrentManager tm in _ClientEngine.Torrents)
                {
                    if (tm.State == TorrentState.Downloading
                        || tm.State == TorrentState.Hashing)
                    {
                        downloadersCount++;
                    }
                }

                // Counts Downloading and Hashing torrents, including the one being asked about if
                // it is already in one of those states. The answer stays true while the count is
                // below MaxActiveDownloads, so a free slot is left for one more.
                return (downloadersCount < Program.AppSettings.MaxActiveDownloads);
            }

            // Reached only when no active limit is set.
            return true;
        }

        /// <summary>
        /// alreadyCounted is taken off the seeder count so a torrent already counted as seeding does
        /// not block itself.
        /// </summary>
        private bool EnsureSeedingTorrent(int alreadyCounted)
        {
            // Applies the same rule as EnsureDownloadTorrent: a zero MaxActiveTorrents switches
            // seeding limits off.
            if (Program.AppSettings.MaxActiveTorrents != 0)
            {
                int seedersCount = 0;

                foreach (TorrentManager tm in _ClientEngine.Torrents)
                {
                    // Only torrents already in Seeding are counted. A torrent that is still
                    // hashing counts against the download slots instead.
                    if (tm.State == TorrentState.Seeding)
                    {
                        seedersCount++;
                    }
                }

                // Seeding slots are whatever MaxActiveTorrents leaves after MaxActiveDownloads.
                // With 5 and 3 there are 2 slots: two seeders with alreadyCounted 1 give 1 < 2, which is
                // true; three seeders give 2 < 2, which is false.
                return ((seedersCount - alreadyCounted) < (Program.AppSettings.MaxActiveTorrents - Program.AppSettings.MaxActiveDownloads));
            }

            return true;
        }

        /// <summary>
        /// With reload false, this adds a grid row and starts or queues the download. With reload
        /// true, the row already exists and the saved state string chooses between the download and
        /// seeding rules. Any other saved state leaves the torrent stopped.
        /// </summary>
        private void BindTorrent(TorrentManager torrentManager, bool reload, string state)
        {
            // A new torrent gets its grid row here. A reloaded one already received its row in the
            // first pass of ResumeTorrents.
            if (!reload)
            {
                // The row is added to the grid before binding. DataBind then reads the
                // TorrentListItem properties named in the column bindings, such as Description,
                // TotalSizeFormatted and Progress.
                LightGridRow row = new LightGridRow();
                lgDownloads.Rows.Add(row);

                TorrentListItem listItem = new TorrentListItem(torrentManager);

                row.DataItem = listItem;
                row.DataBind();
            }

            // The state handler is attached on both paths. Calling this twice for one manager
            // subscribes it twice, and every queue and save step would then run twice.
            torrentManager.TorrentStateChanged += TorrentManager_TorrentStateChanged;

            if (reload)
            {
                // The string is a TorrentState name that SaveTorrentInfos wrote with ToString, so
                // these labels must match the enum names exactly. A saved Stopped or Paused falls
                // through the switch and the torrent stays idle.
                switch (state)
                {
                    case "Downloading":
                    case "Hashing":
                        #region Downloading

                        // A torrent saved while downloading or hashing competes for a download
                        // slot again.
                        if (EnsureDownloadTorrent())
                        {
                            torrentManager.Start();
                        }
                        else
                        {
                            // A reloaded manager has not been started, so it only waits in the
                            // queue; no Stop call is needed here, unlike the new-download branch.
                            _DownloadQueue.Enqueue(torrentManager);
                        }

                        #endregion
                        break;
                    case "Seeding":
                        #region Seeding

                        // With 2 seeding slots and 2 torrents already seeding, 2 - 1 = 1 < 2, so
                        // this torrent still starts. With 3 already seeding, 2 < 2 is false and it
                        // is queued.
                        if (EnsureSeedingTorrent(1))
                        {
                            torrentManager.Start();
                        }
                        else
                        {
                            _SeedingQueue.Enqueue(torrentManager);
                        }

                        #endregion
                        break;
                }
            }
            else
            {
                #region Download

                // A new torrent always goes through the download rule, whatever its data on disk.
                if (EnsureDownloadTorrent())
                {
                    torrentManager.Start();
                }
                else
                {
                    _DownloadQueue.Enqueue(torrentManager);
                    // Stopping after enqueueing keeps the torrent idle until a Stopped or Paused
                    // event elsewhere dequeues and starts it.
                    torrentManager.Stop();
                }

                #endregion
            }

            // Updates the sidebar so its totals include the torrent just bound.
            RefreshSidebar();
        }

        /// <summary>
        /// Splits a limit into equal steps and returns count - 1 of them, so the full limit itself
        /// is never offered. With limit 500 and count 10 the step is 50, giving 50, 100, …, 450
        /// (nine entries). The division is integer division: a limit below count yields all zeros,
        /// and a count of 0 throws DivideByZeroException.
        /// </summary>
        private IList<int> GenerateBandwidth(int limit, int count)
        {
            IList<int> bandwidthList = new List<int>();
            int baseBandwidth = limit / count;

            // Starts at 1 so that 0 is never offered; the designer's Unlimited entry covers that
            // case.
            for (int i = 1; i < count; i++)
            {
                bandwidthList.Add(i * baseBandwidth);
            }

            return bandwidthList;
        }

        /// <summary>
        /// Builds only the label and the click hook. The caller must set a Tag of the form
        /// "&lt;TYPE&gt;_&lt;number&gt;", because item_Click parses it.
        /// </summary>
        private ToolStripMenuItem CreateToolStripItem(int band)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(string.Format("{0} KB/s", band));
            item.Click += item_Click;
            return item;
        }

        /// <summary>
        /// Appends speed entries after the designer's Unlimited entry in the Download submenu. The
        /// entries depend on the global download limit at the time of the call.
        /// </summary>
        public void GenerateDownloadBandwidthMenu()
        {
            // The Unlimited labels of both the upload and the download submenu are localized here,
            // so GenerateUploadBandwidthMenu leaves them alone.
            unlimitedToolStripMenuItem.Text = Program.LanguageManager.GetElement("unlimited", "Unlimited").Value;
            illimitataToolStripMenuItem.Text = Program.LanguageManager.GetElement("unlimited", "Unlimited").Value;

            ToolStripMenuItem menuItem;

            // A global limit of 0 means unlimited, so there is no figure to divide. A fixed ladder
            // from 25 to 500 KB/s is offered instead.
            if (Program.AppSettings.EngineSettings.GlobalMaxDownloadSpeed == 0)
            {
                menuItem = CreateToolStripItem(25);
                // The tag has the form "DOWNLOAD_<KB/s>". item_Click splits it on '_' to pick the
                // direction and speed, and the Opening handler compares it with the selected row's
                // limit to tick the matching entry. Both places depend on this exact format.
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 25);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(50);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 50);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(75);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 75);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(100);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 100);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(150);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 150);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(200);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 200);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(300);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 300);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(400);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 400);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(500);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", 500);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);

                return;
            }

            // The engine setting is in bytes per second and the menu works in KB/s, hence the
            // division by 1024. For example, 512000 B/s gives 500 KB/s, so the menu offers 50,
            // 100, …, 450.
            IList<int> bandwidthList = GenerateBandwidth(Program.AppSettings.EngineSettings.GlobalMaxDownloadSpeed / 1024, 10);

            // Each computed step becomes an entry tagged with the same "DOWNLOAD_<KB/s>" format as
            // the fixed ladder.
            foreach (int band in bandwidthList)
            {
                menuItem = CreateToolStripItem(band);
                menuItem.Tag = string.Format("DOWNLOAD_{0}", band);
                downloadToolStripMenuItem.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Called only while closing, before StoppingAll. Each manager's fast-resume data is
        /// therefore taken before the torrents are stopped.
        /// </summary>
        private void SaveFastResume()
        {
            // The dictionary is rebuilt from scratch, keyed by info hash. Torrents no longer
            // registered drop out of the saved file.
            _FastResume = new BEncodedDictionary();
            foreach (TorrentManager manager in _ClientEngine.Torrents)
            {
                _FastResume.Add(manager.Torrent.InfoHash, manager.SaveFastResume().Encode());
            }

            if (File.Exists(Settings.FastResumePath))
            {
                File.Delete(Settings.FastResumePath);
            }

            // The file holds one entry per registered torrent, keyed by info hash, which
            // ResumeTorrents matches against each reloaded torrent.
            File.WriteAllBytes(Settings.FastResumePath, _FastResume.Encode());

            // The DHT node list is saved next to the fast-resume data, and LoadDhtNodes reads it
            // back at the next start.
            File.WriteAllBytes(Settings.DhtNodesPath, _ClientEngine.DhtEngine.SaveNodes());
        }

        /// <summary>
        /// A missing or unreadable file leaves an empty dictionary, so every torrent is then built
        /// without fast-resume data.
        /// </summary>
        private void LoadFastResume()
        {
            try
            {
                // A missing file makes ReadAllBytes throw and bad content makes Decode throw. Both
                // end in the catch below.
                _FastResume = BEncodedDictionary.Decode<BEncodedDictionary>(File.ReadAllBytes(Settings.FastResumePath));
            }
            catch
            {
                _FastResume = new BEncodedDictionary();
            }
        }

        /// <summary>
        /// Returns the raw bytes SaveFastResume wrote to DhtNodesPath, for DhtEngine.Start in
        /// Initialize.
        /// </summary>
        private byte[] LoadDhtNodes()
        {
            try
            {
                return File.ReadAllBytes(Settings.DhtNodesPath);
            }
            catch
            {
                // null signals that there are no saved nodes. It is passed straight to
                // DhtEngine.Start.
                return null;
            }
        }

        /// <summary>
        /// Sums the full size of every registered torrent, ignoring bytes already on disk. If
        /// parsing fails part-way, the exception is swallowed and the partial sum is returned.
        /// </summary>
        private ulong GetTotalTorrentsSize()
        {
            // Kept as ulong so that many large torrents can be summed without the result going
            // negative.
            ulong totalSize = 0;

            try
            {
                foreach (TorrentManager manager in _ClientEngine.Torrents)
                {
                    // Size is converted to ulong through its text form. A value that will not
                    // parse throws and ends the loop early.
                    totalSize += ulong.Parse(manager.Torrent.Size.ToString());
                }
            }
            catch { }

            return totalSize;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Copies only the connection and speed limits from the app settings into the running
        /// engine. Other EngineSettings values are not applied by this method.
        /// </summary>
        public void UpdateClientEngineSettings()
        {
            _ClientEngine.Settings.GlobalMaxConnections = Program.AppSettings.EngineSettings.GlobalMaxConnections;
            _ClientEngine.Settings.GlobalMaxHalfOpenConnections = Program.AppSettings.EngineSettings.GlobalMaxHalfOpenConnections;
            // Speeds are in bytes per second, the unit the bandwidth menus divide by 1024.
            _ClientEngine.Settings.GlobalMaxDownloadSpeed = Program.AppSettings.EngineSettings.GlobalMaxDownloadSpeed;
            _ClientEngine.Settings.GlobalMaxUploadSpeed = Program.AppSettings.EngineSettings.GlobalMaxUploadSpeed;
        }

        /// <summary>
        /// With TorrentPreview on, the preview form is shown and its FormClosed handler re-enters
        /// AddDownload with the chosen torrent. With it off, the download starts at once through
        /// the form.
        /// </summary>
        public void AddDownload(TorrentInfo torrentInfo)
        {
            // A new form is created for each request. The FormClosed handler is attached before
            // Show or StartDownload, so the chosen torrent reaches formTorrent_FormClosed in
            // either mode.
            FormTorrent formTorrent = new FormTorrent();
            formTorrent.Height = 150;
            formTorrent.FormClosed += formTorrent_FormClosed;
            formTorrent.TorrentInfo = torrentInfo;
            if (Program.AppSettings.TorrentPreview)
            {
                formTorrent.Show(_ParentForm);
            }
            else
            {
                formTorrent.StartDownload();
            }
        }

        /// <summary>
        /// Reached through FormClosed in both preview modes. A null Torrent means nothing is added.
        /// </summary>
        private void formTorrent_FormClosed(object sender, FormClosedEventArgs e)
        {
            // sender is the FormTorrent that raised FormClosed, because this handler is attached
            // only to such forms.
            FormTorrent formTorrent = sender as FormTorrent;
            if (formTorrent.Torrent != null)
            {
                // Torrent is a Torrent, so this calls the AddDownload(Torrent) overload, which
                // runs the path, disk-space and duplicate checks before registering.
                AddDownload(formTorrent.Torrent);
            }
            // Returns focus to the main window after the preview or download form has closed.
            _ParentForm.BringToFront();
            _ParentForm.Activate();
            sender = null;
        }

        /// <summary>
        /// Must be called with the main GUITorrent window. Sidebar, SetTextForm and the Seeding
        /// tooltip cast this form to GUITorrent, and its FormClosing event drives all of the saving
        /// done at shutdown.
        /// </summary>
        public void RegisterForm(Form form)
        {
            _ParentForm = form;
            _ParentForm.FormClosing += ParentForm_FormClosing;
        }

        public void AddDownload(Torrent torrent)
        {
            // Each new torrent gets default TorrentSettings and saves under the current
            // DownloadsFolder.
            TorrentManager manager = new TorrentManager(torrent, Program.AppSettings.DownloadsFolder, new TorrentSettings());

            string torrentFilePath;
            // Every file path is checked before anything is registered, so a rejected torrent
            // leaves no trace in the engine or the grid.
            foreach (TorrentFile file in manager.Torrent.Files)
            {
                // 260 characters is the classic Windows MAX_PATH. One file at or over it rejects
                // the whole torrent before it is registered.
                torrentFilePath = manager.SavePath + "\\" + file.Path;
                if (torrentFilePath.Length >= 260)
                {
                    MsgBox.Show(_ParentForm, Program.LanguageManager.GetElement("msgPathLong", "Path of files are too long!\nChoose a valid Torrent!").Value, "UltraTorrent - Downloads",
                                MsgBox.Buttons.OK, MsgBox.Icon.Error, Settings.DialogStyle);
                    return;
                }
            }

            // The space required is the new torrent's size plus the
            // full size of every torrent already registered.
            ulong requiredSpace = ulong.Parse(torrent.Size.ToString()) + GetTotalTorrentsSize();
            bool allowedDownload = true;

            #region Calculate Free Disk Space
            try
            {
                ulong freeBytes;
                ulong totalBytes;
                ulong freeBytesStorage;

                // Substring(0, 3) takes a drive root such as "C:\", so a drive-letter path is
                // expected. The third out value (total free bytes on the volume) is compared, not
                // the per-user figure. Any exception here is swallowed and the download stays
                // allowed.
                if (GetDiskFreeSpaceEx(manager.SavePath.Substring(0, 3), out freeBytes, out totalBytes, out freeBytesStorage))
                {
                    // For example, a 4 GB torrent plus 10 GB already registered needs 14 GB. With
                    // 12 GB free on the volume, the user is asked whether to continue.
                    if (requiredSpace >= freeBytesStorage)
                    {
                        DialogResult choice = MsgBox.Show(_ParentForm, Program.LanguageManager.GetElement("msgFreeDiskSpace", "Not enough disk space.\nDo you add this torrent anyway?\n\nIf so, our advice is to free up disk space!").Value, "UltraTorrent - Downloads",
                                                          MsgBox.Buttons.YesNo, MsgBox.Icon.Question, Settings.DialogStyle);

                        // The user may go ahead despite low space. Only "No" cancels the add.
                        if (choice == DialogResult.No)
                        {
                            allowedDownload = false;
                        }
                    }
                }
            }
            catch { }

            requiredSpace = 0;
            #endregion

            if (allowedDownload)
            {
                // The duplicate check runs only after the path and disk checks, so a duplicate may
                // still trigger the disk-space prompt first.
                if (!_ClientEngine.Contains(manager))
                {
                    _ClientEngine.Register(manager);
                    // reload false makes BindTorrent add the grid row and start or queue the
                    // download.
                    BindTorrent(manager, false, null);
                }
                else
                {
                    MsgBox.Show(this, Program.LanguageManager.GetElement("msgTorrentPresent", "This torrent is already in download!").Value, "UltraTorrent - Downloads",
                                MsgBox.Buttons.OK, Settings.DialogStyle);
                }
            }
        }

        /// <summary>
        /// Path-based entry, used by drops and by AddDownloadExternal. The .torrent file is loaded
        /// by FormTorrent, and the result comes back through formTorrent_FormClosed to
        /// AddDownload(Torrent).
        /// </summary>
        public void AddDownload(string torrentPath)
        {
            FormTorrent formTorrent = new FormTorrent();
            formTorrent.Height = 150;
            formTorrent.FormClosed += formTorrent_FormClosed;
            if (Program.AppSettings.TorrentPreview)
            {
                formTorrent.TorrentPath = torrentPath;
                formTorrent.Show(_ParentForm);
            }
            else
            {
                formTorrent.StartDownload(torrentPath);
            }
        }

        /// <summary>
        /// Must run before ResumeTorrents: it creates the engine and timer and loads fast-resume
        /// data that the resume step reads.
        /// </summary>
        public void Initialize()
        {
            // Holds either the saved widths or the designer widths, as strings, so both sources go
            // through the same int.Parse calls below.
            string[] columns;
            try
            {
                columns = null;

                // The saved widths are "w|w|…|" written at closing, with a trailing '|', so Split
                // yields one extra empty element, which is ignored. The first twelve entries map
                // to the columns by index.
                if (!string.IsNullOrEmpty(Program.AppSettings.ColumnGridDownloads))
                {
                    columns = Program.AppSettings.ColumnGridDownloads.Split('|');
                }
                else
                {
                    // With nothing saved, the designer widths are turned into strings so that the
                    // code below sets them back unchanged.
                    columns = new string[lgDownloads.Columns.Count];
                    columns[0] = lgDownloads.Columns[0].Width.ToString();
                    columns[1] = lgDownloads.Columns[1].Width.ToString();
                    columns[2] = lgDownloads.Columns[2].Width.ToString();
                    columns[3] = lgDownloads.Columns[3].Width.ToString();
                    columns[4] = lgDownloads.Columns[4].Width.ToString();
                    columns[5] = lgDownloads.Columns[5].Width.ToString();
                    columns[6] = lgDownloads.Columns[6].Width.ToString();
                    columns[7] = lgDownloads.Columns[7].Width.ToString();
                    columns[8] = lgDownloads.Columns[8].Width.ToString();
                    columns[9] = lgDownloads.Columns[9].Width.ToString();
                    columns[10] = lgDownloads.Columns[10].Width.ToString();
                    columns[11] = lgDownloads.Columns[11].Width.ToString();
                }

                // Column order here must match the designer order. Index 4 is the State column,
                // which ResumeTorrents and FilterGrid also use by index.
                lgDownloads.Columns[0].Text = Program.LanguageManager.GetElement("description", "Description").Value;
                lgDownloads.Columns[0].Width = int.Parse(columns[0]);

                lgDownloads.Columns[1].Text = Program.LanguageManager.GetElement("totSize", "Total size").Value;
                lgDownloads.Columns[1].Width = int.Parse(columns[1]);

                lgDownloads.Columns[2].Text = Program.LanguageManager.GetElement("downSize", "Downloaded size").Value;
                lgDownloads.Columns[2].Width = int.Parse(columns[2]);

                lgDownloads.Columns[3].Text = Program.LanguageManager.GetElement("progress", "Progress").Value;
                lgDownloads.Columns[3].Width = int.Parse(columns[3]);

                lgDownloads.Columns[4].Text = Program.LanguageManager.GetElement("state", "State").Value;
                lgDownloads.Columns[4].Width = int.Parse(columns[4]);

                lgDownloads.Columns[5].Text = Program.LanguageManager.GetElement("priority", "Priority").Value;
                lgDownloads.Columns[5].Width = int.Parse(columns[5]);

                lgDownloads.Columns[6].Text = Program.LanguageManager.GetElement("seeds", "Seeds").Value;
                lgDownloads.Columns[6].Width = int.Parse(columns[6]);

                lgDownloads.Columns[7].Text = Program.LanguageManager.GetElement("leechs", "Leechs").Value;
                lgDownloads.Columns[7].Width = int.Parse(columns[7]);

                lgDownloads.Columns[8].Text = Program.LanguageManager.GetElement("peers", "Peers").Value;
                lgDownloads.Columns[8].Width = int.Parse(columns[8]);

                lgDownloads.Columns[9].Text = Program.LanguageManager.GetElement("downSpeed", "Download speed").Value;
                lgDownloads.Columns[9].Width = int.Parse(columns[9]);

                lgDownloads.Columns[10].Text = Program.LanguageManager.GetElement("upSpeed", "Upload speed").Value;
                lgDownloads.Columns[10].Width = int.Parse(columns[10]);

                lgDownloads.Columns[11].Text = Program.LanguageManager.GetElement("eta", "ETA").Value;
                lgDownloads.Columns[11].Width = int.Parse(columns[11]);

                // A missing or non-numeric width throws, and the catch then abandons the remaining
                // column texts and widths. The menu texts below are still set.
                columns = null;
            }
            catch
            {
            }

            openFolderToolStripMenuItem.Text = Program.LanguageManager.GetElement("openFolder", "Open Folder").Value;
            startToolStripMenuItem.Text = Program.LanguageManager.GetElement("start", "Start").Value;
            stopToolStripMenuItem.Text = Program.LanguageManager.GetElement("stop", "Stop").Value;
            deleteToolStripMenuItem.Text = Program.LanguageManager.GetElement("delete", "Delete").Value;
            priorityToolStripMenuItem.Text = Program.LanguageManager.GetElement("priority", "Priority").Value;
            immediateToolStripMenuItem.Text = Program.LanguageManager.GetElement("immediate", "Immediate").Value;
            highestToolStripMenuItem.Text = Program.LanguageManager.GetElement("highest", "Highest").Value;
            highToolStripMenuItem.Text = Program.LanguageManager.GetElement("high", "High").Value;
            normaleToolStripMenuItem.Text = Program.LanguageManager.GetElement("normal", "Normal").Value;
            lowToolStripMenuItem.Text = Program.LanguageManager.GetElement("low", "Low").Value;
            lowestToolStripMenuItem.Text = Program.LanguageManager.GetElement("lowest", "Lowest").Value;
            bandwidthToolStripMenuItem.Text = Program.LanguageManager.GetElement("bandwidth", "Bandwidth").Value;

            // The engine is built from the saved settings, so the listen port and the connection
            // and speed limits come from the previous session.
            EngineSettings engineSettings = Program.AppSettings.EngineSettings;

            _ClientEngine = new ClientEngine(engineSettings);
            // Listens on every local interface at the configured port.
            _ClientEngine.ChangeListenEndpoint(new IPEndPoint(IPAddress.Any, _ClientEngine.Settings.ListenPort));
            // Encrypted and plain connections are both accepted, and encryption is not preferred
            // when connecting.
            _ClientEngine.Settings.PreferEncryption = false;
            _ClientEngine.Settings.AllowedEncryption = EncryptionTypes.All;
            // DHT is started with the nodes saved at the last closing, or with null when that file
            // could not be read.
            _ClientEngine.DhtEngine.Start(LoadDhtNodes());
            _ClientEngine.Start();

            // These engine events are attached once for the engine's lifetime. Unregistering
            // disposes the manager, and critical engine exceptions are reported.
            _ClientEngine.TorrentUnregistered += _ClientEngine_TorrentUnregistered;
            _ClientEngine.CriticalException += _ClientEngine_CriticalException;

            // AutoReset is off and the handler restarts the timer at its end. Refreshes therefore
            // never overlap, and there are 2 seconds between the end of one and the start of the
            // next.
            _Timer = new System.Timers.Timer(2000);
            _Timer.AutoReset = false;
            _Timer.Elapsed += _Timer_Elapsed;

            // Runs last, and ResumeTorrents must follow it because it reads _FastResume.
            LoadFastResume();
        }

        /// <summary>
        /// Works in two passes. The first registers every saved torrent and gives it a row marked
        /// Pending; the second starts or queues each Pending row through BindTorrent with its saved
        /// state. Failures are swallowed throughout, and the timer start and _LoadedAllTorrents at
        /// the end run regardless.
        /// </summary>
        public void ResumeTorrents()
        {
            try
            {
                // A missing or empty data file gives an empty list, so nothing is resumed.
                List<TorrentManagerInfo> loadedList = new SerializationHelper().DeSerializeObject<List<TorrentManagerInfo>>(Settings.TorrentsDataPath);
                if (loadedList == null)
                {
                    loadedList = new List<TorrentManagerInfo>();
                }

                // The copy is kept in a field while the reload runs and is released at the end of
                // the method.
                _LoadedManagerInfos = new List<TorrentManagerInfo>(loadedList);

                foreach (TorrentManagerInfo managerInfo in loadedList)
                {
                    // An entry that throws, such as a torrent listed twice, is skipped too, and
                    // the entries after it still load.
                    try
                    {
                        Torrent torrent = null;

                        // A .torrent file that cannot be loaded is skipped silently, and that entry
                        // disappears at the next save.
                        Torrent.TryLoad(managerInfo.TorrentFilePath, out torrent);

                        if (torrent != null)
                        {
                            TorrentManager manager = null;

                            // The fast-resume data is used only when it holds the torrent's info hash.
                            // Otherwise the manager is built without it.
                            if (_FastResume.ContainsKey(torrent.InfoHash))
                            {
                                manager = new TorrentManager(torrent, managerInfo.SavePath, managerInfo.Settings, new FastResume((BEncodedDictionary)_FastResume[torrent.InfoHash]));
                            }
                            else
                            {
                                manager = new TorrentManager(torrent, managerInfo.SavePath, managerInfo.Settings);
                            }

                            // Registered before its row is created, so the engine's torrent list
                            // that the slot checks scan already includes every reloaded torrent.
                            _ClientEngine.Register(manager);

                            LightGridRow row = new LightGridRow();
                            lgDownloads.Rows.Add(row);

                            TorrentListItem listItem = new TorrentListItem(manager);
                            // The saved state is kept on the list item, because the State cell
                            // text is overwritten with "Pending" just below and the second pass
                            // needs the original.
                            listItem.InitialState = managerInfo.State;

                            row.DataItem = listItem;
                            row.DataBind();

                            // "Pending" in the State cell (index 4) marks rows created in this pass,
                            // so only they are started in the second loop.
                            row.Cells[4].Text = "Pending";
                        }
                    }
                    catch
                    {
                    }
                }

                // Every torrent is registered and given a row before any is started, so the slot
                // counts in EnsureDownloadTorrent and EnsureSeedingTorrent see all of them.
                foreach (LightGridRow row in lgDownloads.Rows)
                {
                    if (row.Cells[4].Text.Equals("Pending"))
                    {
                        TorrentListItem listItem = row.DataItem as TorrentListItem;

                        // reload true attaches the state handler and applies the download or
                        // seeding rule for the saved state, without adding a second row.
                        BindTorrent(listItem.TorrentManager, true, listItem.InitialState);
                        // Rebinding replaces the "Pending" marker in the State cell with the
                        // torrent's live values.
                        RowDataBindThread(row);

                        // Starts are spaced 100 ms apart on the calling thread. With 50 torrents
                        // this blocks for about 5 seconds.
                        Thread.Sleep(100);
                    }
                }

                _LoadedManagerInfos.Clear();
                _LoadedManagerInfos = null;
            }
            catch
            {
            }

            // Reached even if loading throws, so the refresh timer always starts and
            // SaveTorrentInfos is enabled from here on.
            _Timer.Start();
            _LoadedAllTorrents = true;
        }

        /// <summary>
        /// Raised by the engine for failures it cannot handle. The exception is wrapped with the
        /// program's id and reported.
        /// </summary>
        void _ClientEngine_CriticalException(object sender, CriticalExceptionEventArgs e)
        {
            // Engine failures are reported through GenericApplicationException.SendToWebService.
            GenericApplicationException ex = new GenericApplicationException(Program.ExceptionUrl, "UltraTorrent", Program.AppId, e.Exception);
            ex.SendToWebService();
        }

        /// <summary>
        /// Builds three lines: total download speed, total upload speed, and the number of torrents
        /// that are downloading, seeding or hashing. Paused and stopped torrents are not counted.
        /// </summary>
        public string DownloadsInfos
        {
            get
            {
                StringBuilder infos = new StringBuilder();
                infos.AppendLine(string.Format("DL speed: {0}", string.Format(new SpeedFormatProvider(), "{0:fs}", _ClientEngine.TotalDownloadSpeed)));
                infos.AppendLine(string.Format("UL speed: {0}", string.Format(new SpeedFormatProvider(), "{0:fs}", _ClientEngine.TotalUploadSpeed)));

                int activeTorrents = 0;

                foreach (TorrentManager manager in _ClientEngine.Torrents)
                {
                    switch (manager.State)
                    {
                        case TorrentState.Downloading:
                        case TorrentState.Seeding:
                        case TorrentState.Hashing:
                            activeTorrents++;
                            break;
                    }
                }

                infos.AppendLine(string.Format("Torrents: {0}", activeTorrents));

                string text = infos.ToString();

                // The text is capped at 63 characters, the tray icon's limit, so longer content is
                // cut mid-line.
                if (infos.Length > 63)
                {
                    text = text.Substring(0, 63);
                }

                return text;
            }
        }

        /// <summary>
        /// Mirrors the download generator for the Upload submenu. A limit of 0 gets a fixed ladder
        /// from 3 to 150 KB/s. Otherwise a limit of 102400 B/s becomes 100 KB/s and the submenu
        /// offers 10, 20, …, 90.
        /// </summary>
        public void GenerateUploadBandwidthMenu()
        {
            ToolStripMenuItem menuItem;

            if (Program.AppSettings.EngineSettings.GlobalMaxUploadSpeed == 0)
            {
                menuItem = CreateToolStripItem(3);
                menuItem.Tag = string.Format("UPLOAD_{0}", 3);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(10);
                menuItem.Tag = string.Format("UPLOAD_{0}", 10);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(15);
                menuItem.Tag = string.Format("UPLOAD_{0}", 15);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(20);
                menuItem.Tag = string.Format("UPLOAD_{0}", 20);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(30);
                menuItem.Tag = string.Format("UPLOAD_{0}", 30);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(40);
                menuItem.Tag = string.Format("UPLOAD_{0}", 40);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(50);
                menuItem.Tag = string.Format("UPLOAD_{0}", 50);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(100);
                menuItem.Tag = string.Format("UPLOAD_{0}", 100);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                menuItem = CreateToolStripItem(150);
                menuItem.Tag = string.Format("UPLOAD_{0}", 150);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);

                return;
            }

            // The same ten-way split as the download menu, so nine steps below the global upload
            // limit are offered.
            IList<int> bandwidthList = GenerateBandwidth(Program.AppSettings.EngineSettings.GlobalMaxUploadSpeed / 1024, 10);

            foreach (int band in bandwidthList)
            {
                menuItem = CreateToolStripItem(band);
                menuItem.Tag = string.Format("UPLOAD_{0}", band);
                uploadToolStripMenuItem.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Each string in filters becomes an unchecked entry in the State column's filter list,
        /// then the column's filter is switched on. The column's non-public members are reached by
        /// reflection by their exact names, so renaming them in LightGrid leaves null FieldInfo or
        /// PropertyInfo here and the call throws.
        /// </summary>
        public void FilterGrid(IList<string> filters)
        {
            // Index 4 is the State column, in the order set by InitializeComponent.
            LightGridColumn columnStatus = lgDownloads.Columns[4];

            FieldInfo checkedCollectionField = columnStatus.GetType().GetField("m_CheckedCollection", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo filterMenuActiveField = columnStatus.GetType().GetField("m_IsFilterMenuActive", BindingFlags.Instance | BindingFlags.NonPublic);
            PropertyInfo propertyInfo = columnStatus.GetType().GetProperty("IsFilterChanged", BindingFlags.Instance | BindingFlags.NonPublic);

            // The column's private checked-value table. It may be null if no filter has been
            // applied yet, which is handled below.
            Hashtable checkStatus = (Hashtable)checkedCollectionField.GetValue(columnStatus);

            if (checkStatus != null)
            {
                // The existing table is cleared and reused when present, so earlier filters are
                // replaced rather than added to.
                checkStatus.Clear();
            }
            else
            {
                checkStatus = new Hashtable();
            }

            #region Filter Column Status

            foreach (string filter in filters)
            {
                // Hashtable.Add throws on a duplicate key, so filters must not repeat.
                checkStatus.Add(filter, false);
            }

            checkedCollectionField.SetValue(columnStatus, checkStatus);

            var booleanConverter = TypeDescriptor.GetConverter(filterMenuActiveField.FieldType);
            // The boolean is produced through the field type's converter and is written to both
            // the field and the property.
            object trueValue = booleanConverter.ConvertFrom("true");

            filterMenuActiveField.SetValue(columnStatus, trueValue);

            propertyInfo.SetValue(columnStatus, trueValue, null);
            // Repaints the grid and its child controls so that the filter state just written takes
            // effect on screen.
            lgDownloads.Invalidate(true);

            #endregion
        }

        /// <summary>
        /// Passes the engine's current torrents to the sidebar. It is called from the UI thread and
        /// from engine events, and any exception, including one from the Sidebar cast before
        /// RegisterForm, is swallowed.
        /// </summary>
        public void RefreshSidebar()
        {
            try
            {
                if (_ClientEngine != null)
                {
                    Sidebar.RefreshSidebar(_ClientEngine.Torrents);
                }
            }
            catch
            {
            }
        }

        public void AddDownloadExternal(string torrentPath)
        {
            // Magnet links are ignored; only .torrent files are handled.
            if (torrentPath.StartsWith("magnet:?"))
            {
                return;
            }

            // Only the file name is kept for the copy. Two sources with the same name therefore
            // end up at the same TorrentsFolder path.
            FileInfo file = new FileInfo(torrentPath);
            string tempPath = Program.AppSettings.TorrentsFolder + "\\" + file.Name;
            try
            {
                // The file is copied into TorrentsFolder, overwriting any file of the same name.
                // If the copy fails, the original path is used instead.
                file.CopyTo(tempPath, true);
            }
            catch
            {
                tempPath = file.FullName;
            }

            // Goes through the path overload, so the TorrentPreview setting decides whether the
            // preview form appears.
            AddDownload(tempPath);
        }

        /// <summary>
        /// Static, so every instance shares one lock. State-change events arrive on engine threads
        /// and can run saves concurrently.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Writes one TorrentManagerInfo per registered torrent to TorrentsDataPath, the file
        /// ResumeTorrents reads at the next start. The lock keeps concurrent state-change events
        /// from writing the file at the same time.
        /// </summary>
        private void SaveTorrentInfos()
        {

            lock (locker)
            {
                try
                {
                    // Skips saving until ResumeTorrents has finished, so a partly rebuilt list
                    // never overwrites the stored one, and skips once closing has begun.
                    if (!_LoadedAllTorrents)
                    {
                        return;
                    }

                    if (_InClosing)
                    {
                        return;
                    }

                    // The list is rebuilt from the engine each time, so unregistered torrents drop
                    // out of the file.
                    List<TorrentManagerInfo> torrents = new List<TorrentManagerInfo>();

                    foreach (TorrentManager manager in _ClientEngine.Torrents)
                    {
                        TorrentManagerInfo managerInfo = new TorrentManagerInfo();
                        managerInfo.Settings = manager.Settings;
                        managerInfo.TorrentFilePath = manager.Torrent.TorrentPath;
                        managerInfo.StartTime = manager.StartTime;
                        // Stored as the enum name, which is the string the switch in BindTorrent
                        // matches on reload.
                        managerInfo.State = manager.State.ToString();
                        // The path recorded is the folder the torrent was added to, so a later
                        // change of DownloadsFolder leaves it where its data is: manager.SavePath,
                        // less the torrent's own folder for a multi-file torrent.
                        managerInfo.SavePath = manager.Torrent.Files.Length > 1 ? Path.GetDirectoryName(manager.SavePath) : manager.SavePath;

                        torrents.Add(managerInfo);
                    }

                    // Serialization errors end up in the empty catch below, and the previous file
                    // contents are then left as they were.
                    new SerializationHelper().SerializeObject(Settings.TorrentsDataPath, torrents);
                }
                catch
                { }

            }
        }

        /// <summary>
        /// The order matters. The torrent list is saved before _InClosing is set, because setting
        /// it first would make SaveTorrentInfos return early. The flag is set before stopping, so
        /// the Stopped events raised by StoppingAll do not overwrite the list with stopped states.
        /// </summary>
        void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The engine's live settings, including limits changed at runtime, are copied back
            // into the app settings.
            Program.AppSettings.EngineSettings = _ClientEngine.Settings;

            // Built as text such as "200|83|120|…|", with one entry per column in grid order, and
            // split again on '|' by Initialize.
            string columns = String.Empty;

            // Writes every width followed by '|', which is the format Initialize parses.
            foreach (LightGridColumn column in lgDownloads.Columns)
            {
                columns += string.Format("{0}|", column.Width);
            }

            Program.AppSettings.ColumnGridDownloads = columns;

            SaveTorrentInfos();

            _InClosing = true;
            SaveFastResume();
            // Stopping runs last, after both the torrent list and the fast-resume data have been
            // written.
            StoppingAll();
        }

        /// <summary>
        /// Stops every registered torrent, swallowing any exception from the loop, then closes the
        /// details pane. It is public, so it can also be called outside closing.
        /// </summary>
        public void StoppingAll()
        {
            try
            {
                foreach (TorrentManager manager in _ClientEngine.Torrents)
                {
                    manager.Stop();
                }
            }
            catch { }

            downloadInfo.CloseDownloadInfo();
        }

        #endregion

        #region Events

        private void _ClientEngine_TorrentUnregistered(object sender, TorrentEventArgs e)
        {
            // Each manager is disposed as soon as the engine unregisters it, so nothing may use it
            // after Unregister.
            e.TorrentManager.Dispose();

            // Refreshes the sidebar so that the unregistered torrent no longer counts.
            RefreshSidebar();
        }

        /// <summary>
        /// Puts the engine's total download and upload speeds, formatted with SpeedFormatProvider,
        /// into the main window's title. It is called from the timer on each refresh.
        /// </summary>
        private void SetTextForm()
        {
            string dwnSpeed = string.Format(new SpeedFormatProvider(), "{0:fs}", _ClientEngine.TotalDownloadSpeed);
            string upSpeed = string.Format(new SpeedFormatProvider(), "{0:fs}", _ClientEngine.TotalUploadSpeed);
            (_ParentForm as GUITorrent).SetTextForm(string.Format("UltraTorrent (DL Speed : {0} - UL Speed : {1})", dwnSpeed, upSpeed));
        }

        /// <summary>
        /// Same signature as RowDataBindThread's use, so Invoke can call the method again on the UI
        /// thread.
        /// </summary>
        delegate void RowDataBindDelegate(LightGridRow row);

        /// <summary>
        /// The timer and engine events run off the UI thread, so binding is marshalled through
        /// Invoke to the grid's thread.
        /// </summary>
        private void RowDataBindThread(object row)
        {
            // InvokeRequired is true off the grid's thread. Invoke then blocks the caller until
            // the bind has run on the UI thread.
            if (lgDownloads.InvokeRequired)
            {
                lgDownloads.Invoke(new RowDataBindDelegate(RowDataBindThread), new object[] { row });
            }
            else
            {
                (row as LightGridRow).DataBind();
            }
        }

        /// <summary>
        /// No SynchronizingObject is set, so System.Timers.Timer raises Elapsed on a thread-pool
        /// thread, and each row bind is marshalled through RowDataBindThread.
        /// </summary>
        void _Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Row and title refreshes are skipped while the window is minimized. Exceptions
                // are swallowed so the timer is always restarted.
                if (_ParentForm.WindowState != FormWindowState.Minimized)
                {
                    SetTextForm();

                    foreach (LightGridRow row in lgDownloads.Rows)
                    {
                        RowDataBindThread(row);
                    }
                }
            }
            catch
            { }

            // Restarted only after the whole refresh, which is what keeps refreshes from
            // overlapping.
            _Timer.Start();
        }

        /// <summary>
        /// Attached to each manager by BindTorrent. It keeps the active-slot limits by filling
        /// freed slots from the queues, then updates the sidebar and the saved list.
        /// </summary>
        private void TorrentManager_TorrentStateChanged(object sender, TorrentStateChangedEventArgs e)
        {
            switch (e.NewState)
            {
                // A stopped or paused torrent frees a download or seeding slot, so the next queued
                // download or seeder is started. The queues return null when they are empty.
                case TorrentState.Stopped:
                case TorrentState.Paused:
                    #region Stopped

                    // For example, with MaxActiveTorrents 5 and MaxActiveDownloads 3, a stop that
                    // leaves 2 torrents downloading gives 2 < 3, so one queued download starts. At
                    // most one torrent from each queue starts per event.
                    if (EnsureDownloadTorrent())
                    {
                        TorrentManager manager = _DownloadQueue.Dequeue();
                        if (manager != null)
                        {
                            manager.Start();
                        }
                    }

                    // The count passed is 0 because the torrent that stopped no longer counts as a
                    // seeder.
                    if (EnsureSeedingTorrent(0))
                    {
                        TorrentManager manager = _SeedingQueue.Dequeue();
                        if (manager != null)
                        {
                            manager.Start();
                        }
                    }

                    #endregion
                    break;
                case TorrentState.Seeding:
                    #region Seeding

                    (_ParentForm as GUITorrent).ShowTooltipDownload(e.TorrentManager.Torrent.Name);

                    // On reaching Seeding, the torrent is queued and stopped if seeding slots are
                    // full. That Stop raises Stopped again, which also runs the dequeue step
                    // above.
                    if (!EnsureSeedingTorrent(1))
                    {
                        _SeedingQueue.Enqueue(e.TorrentManager);
                        e.TorrentManager.Stop();
                    }

                    // Finishing a download frees a download slot whether or not the torrent keeps
                    // seeding.
                    if (EnsureDownloadTorrent())
                    {
                        // Only one queued download is started here, matching the single slot the
                        // finished torrent gave up.
                        TorrentManager manager = _DownloadQueue.Dequeue();
                        if (manager != null)
                        {
                            manager.Start();
                        }
                    }

                    #endregion
                    break;
            }

            // Runs for every state change, on whichever thread the engine raises the event, so the
            // saved list follows the latest states.
            RefreshSidebar();

            SaveTorrentInfos();
        }

        /// <summary>
        /// Loading the details off the UI thread keeps the grid responsive while the pane is
        /// filled.
        /// </summary>
        private void lgDownloads_RowSelected(object sender, LightGrid.RowSelectedEventArgs e)
        {
            // Details load only for a plain click: a Shift or Control selection does not reload
            // them. They are filled on a background STA thread at lowest priority.
            if (!Control.ModifierKeys.Equals(Keys.Shift) && !Control.ModifierKeys.Equals(Keys.Control))
            {
                // SetTorrentItem takes an object. The row's TorrentListItem is passed to it
                // through Start below.
                Thread thSetInfo = new Thread(new ParameterizedThreadStart(downloadInfo.SetTorrentItem));
                thSetInfo.IsBackground = true;
                thSetInfo.Priority = ThreadPriority.Lowest;
                thSetInfo.SetApartmentState(ApartmentState.STA);
                thSetInfo.Start(e.Row.DataItem);
            }
        }

        private void lgDownloads_DragDrop(object sender, DragEventArgs e)
        {
            // GetData returns null when the drop carries no file list, such as dragged text, and
            // the loop is then skipped.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (files != null)
            {
                foreach (string file in files)
                {
                    // Only names ending in ".torrent", ignoring case, are taken from the drop.
                    if (!string.IsNullOrEmpty(file) && file.ToLowerInvariant().EndsWith(".torrent"))
                    {
                        AddDownloadExternal(file);
                    }
                }
            }
        }

        private void lgDownloads_DragOver(object sender, DragEventArgs e)
        {
            // Every drag over the grid is accepted. Non-.torrent entries are filtered out only
            // when the drop happens.
            e.Effect = DragDropEffects.Move;
        }

        private void downloadsContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // State, priority and bandwidth ticks are shown only for a single selection. Otherwise
            // every action is enabled and no priority is ticked.
            if (lgDownloads.SelectedRows.Length == 1 && lgDownloads.SelectedRow != null)
            {
                // The single selected row's manager state decides which of Start and Stop are
                // enabled.
                TorrentState state = (lgDownloads.SelectedRow.DataItem as TorrentListItem).TorrentManager.State;

                switch (state)
                {
                    case TorrentState.Downloading:
                    case TorrentState.Hashing:
                        startToolStripMenuItem.Enabled = false;
                        stopToolStripMenuItem.Enabled = true;
                        break;
                    // A paused torrent can be resumed with Start or ended with Stop, so both stay
                    // enabled.
                    case TorrentState.Paused:
                        startToolStripMenuItem.Enabled = true;
                        stopToolStripMenuItem.Enabled = true;
                        break;
                    // A torrent that is stopped or still stopping can only be started.
                    case TorrentState.Stopped:
                    case TorrentState.Stopping:
                        startToolStripMenuItem.Enabled = true;
                        stopToolStripMenuItem.Enabled = false;
                        break;
                    case TorrentState.Seeding:
                        startToolStripMenuItem.Enabled = true;
                        stopToolStripMenuItem.Enabled = true;
                        break;
                }

                // The priority shown is the first file's only. Other files may differ.
                Priority priority = ((lgDownloads.SelectedRow.DataItem as TorrentListItem).TorrentManager.Torrent.Files[0]).Priority;

                switch (priority)
                {
                    case Priority.Immediate:
                        immediateToolStripMenuItem.Checked = true;
                        highestToolStripMenuItem.Checked = false;
                        highToolStripMenuItem.Checked = false;
                        normaleToolStripMenuItem.Checked = false;
                        lowToolStripMenuItem.Checked = false;
                        lowestToolStripMenuItem.Checked = false;
                        break;
                    case Priority.Highest:
                        immediateToolStripMenuItem.Checked = false;
                        highestToolStripMenuItem.Checked = true;
                        highToolStripMenuItem.Checked = false;
                        normaleToolStripMenuItem.Checked = false;
                        lowToolStripMenuItem.Checked = false;
                        lowestToolStripMenuItem.Checked = false;
                        break;
                    case Priority.High:
                        immediateToolStripMenuItem.Checked = false;
                        highestToolStripMenuItem.Checked = false;
                        highToolStripMenuItem.Checked = true;
                        normaleToolStripMenuItem.Checked = false;
                        lowToolStripMenuItem.Checked = false;
                        lowestToolStripMenuItem.Checked = false;
                        break;
                    case Priority.Normal:
                        immediateToolStripMenuItem.Checked = false;
                        highestToolStripMenuItem.Checked = false;
                        highToolStripMenuItem.Checked = false;
                        normaleToolStripMenuItem.Checked = true;
                        lowToolStripMenuItem.Checked = false;
                        lowestToolStripMenuItem.Checked = false;
                        break;
                    case Priority.Low:
                        immediateToolStripMenuItem.Checked = false;
                        highestToolStripMenuItem.Checked = false;
                        highToolStripMenuItem.Checked = false;
                        normaleToolStripMenuItem.Checked = false;
                        lowToolStripMenuItem.Checked = true;
                        lowestToolStripMenuItem.Checked = false;
                        break;
                    case Priority.Lowest:
                        immediateToolStripMenuItem.Checked = false;
                        highestToolStripMenuItem.Checked = false;
                        highToolStripMenuItem.Checked = false;
                        normaleToolStripMenuItem.Checked = false;
                        lowToolStripMenuItem.Checked = false;
                        lowestToolStripMenuItem.Checked = true;
                        break;
                }

                // Every tick is cleared first, including the designer's Unlimited entry, which
                // sits in the same drop-down list.
                foreach (ToolStripMenuItem item in downloadToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }

                foreach (ToolStripMenuItem item in uploadToolStripMenuItem.DropDownItems)
                {
                    item.Checked = false;
                }

                #region Bandwidths

                // The row limit is stored in bytes per second. Dividing by 1024 lines it up with
                // the KB/s tags, and 0 means unlimited. A limit that is not one of the offered
                // steps leaves every entry unticked.
                int dwnBand = (lgDownloads.SelectedRow.DataItem as TorrentListItem).DownloadSpeedLimit / 1024;
                if (dwnBand == 0)
                {
                    illimitataToolStripMenuItem.Checked = true;
                }
                else
                {
                    string tag = string.Format("DOWNLOAD_{0}", dwnBand);

                    foreach (ToolStripMenuItem item in downloadToolStripMenuItem.DropDownItems)
                    {
                        if (item.Tag != null)
                        {
                            // Tags are strings, so Equals compares text. "DOWNLOAD_150" ticks only
                            // the 150 KB/s entry, and the Unlimited entry has no Tag and falls to
                            // the else branch.
                            item.Checked = item.Tag.Equals(tag);
                        }
                        else
                        {
                            item.Checked = false;
                        }
                    }
                }

                // Same conversion as the download limit. 0 ticks "Unlimited"; any other value
                // ticks only the item whose tag matches exactly.
                int uplBand = (lgDownloads.SelectedRow.DataItem as TorrentListItem).UploadSpeedLimit / 1024;
                if (uplBand == 0)
                {
                    unlimitedToolStripMenuItem.Checked = true;
                }
                else
                {
                    string tag = string.Format("UPLOAD_{0}", uplBand);

                    foreach (ToolStripMenuItem item in uploadToolStripMenuItem.DropDownItems)
                    {
                        if (item.Tag != null)
                        {
                            item.Checked = item.Tag.Equals(tag);
                        }
                        else
                        {
                            item.Checked = false;
                        }
                    }
                }

                #endregion
            }
            else
            {
                immediateToolStripMenuItem.Checked = true;
                highestToolStripMenuItem.Checked = true;
                highToolStripMenuItem.Checked = true;
                normaleToolStripMenuItem.Checked = true;
                lowToolStripMenuItem.Checked = true;
                lowestToolStripMenuItem.Checked = true;

                #region Others Menu Items

                // With several rows selected, their states can differ, so every action is left
                // enabled.
                openFolderToolStripMenuItem.Enabled = true;
                startToolStripMenuItem.Enabled = true;
                stopToolStripMenuItem.Enabled = true;

                #endregion
                #region Priorities

                immediateToolStripMenuItem.Checked = false;
                highestToolStripMenuItem.Checked = false;
                highToolStripMenuItem.Checked = false;
                normaleToolStripMenuItem.Checked = false;
                lowToolStripMenuItem.Checked = false;
                lowestToolStripMenuItem.Checked = false;

                #endregion
            }
        }

        /// <summary>
        /// Opens the save folder of the focused row in the shell. Errors, including having no
        /// selected row, are swallowed.
        /// </summary>
        private void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start((lgDownloads.SelectedRow.DataItem as TorrentListItem).TorrentManager.SavePath);
            }
            catch
            { }
        }

        /// <summary>
        /// Starts each selected torrent directly, without the slot checks that BindTorrent and the
        /// state-change handler apply.
        /// </summary>
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.TorrentManager.Start();
            }
        }

        /// <summary>
        /// Each Stop later raises Stopped, which lets the state-change handler start queued
        /// torrents in the freed slots.
        /// </summary>
        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.TorrentManager.Stop();
            }
        }

        /// <summary>
        /// Rows leave the grid at once. Files are deleted either now, for a torrent already
        /// stopped, or when its Stopped event arrives.
        /// </summary>
        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Rows are collected first and removed only after the loop, so SelectedRows is never
            // changed while it is being enumerated.
            IList<LightGridRow> removeRows = new List<LightGridRow>();
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                TorrentManager manager = listItem.TorrentManager;

                // The handler stays attached after it runs. It unregisters the manager and deletes
                // its data once the torrent reports Stopped.
                manager.TorrentStateChanged += delegate (object o, TorrentStateChangedEventArgs tseDelAll)
                {
                    if (tseDelAll.NewState == TorrentState.Stopped)
                    {
                        // Unregistering raises TorrentUnregistered, whose handler disposes the
                        // manager. The file paths below read only SavePath, ToString and the
                        // Torrent data.
                        _ClientEngine.Unregister(manager);

                        try
                        {
                            if (manager.Torrent.Files.Length == 1)
                            {
                                // A single-file torrent is removed as SavePath plus
                                // manager.ToString(). A multi-file torrent removes the whole
                                // SavePath tree. Errors during deletion are swallowed.
                                File.Delete(manager.SavePath + "\\" + manager.ToString());
                            }
                            else
                            {
                                Directory.Delete(manager.SavePath, true);
                            }

                            File.Delete(manager.Torrent.TorrentPath);
                        }
                        catch
                        { }
                    }
                };

                // Removed from both queues so a later dequeue never restarts a torrent that is
                // being deleted.
                _DownloadQueue.Remove(listItem.TorrentManager);
                _SeedingQueue.Remove(listItem.TorrentManager);

                // A torrent that is already stopped raises no further Stopped event, so its files
                // are removed at once here.
                if (manager.State.Equals(TorrentState.Stopped))
                {
                    _ClientEngine.Unregister(manager);

                    try
                    {

                        if (manager.Torrent.Files.Length == 1)
                        {
                            File.Delete(manager.SavePath + "\\" + manager.ToString());
                        }
                        else
                        {
                            Directory.Delete(manager.SavePath, true);
                        }

                        File.Delete(manager.Torrent.TorrentPath);
                    }
                    catch { }
                }
                else
                {
                    // Stop leads to the Stopped event, which runs the deletion handler attached
                    // above as well as the queue handler from BindTorrent.
                    manager.Stop();
                }

                removeRows.Add(row);

                listItem = null;
            }

            foreach (LightGridRow row in removeRows)
            {
                lgDownloads.Rows.Remove(row);
            }

            removeRows.Clear();

            // The details pane may still show a torrent that was just removed, so it is cleared.
            downloadInfo.ClearInfo();
        }

        /// <summary>
        /// Like the delete above but keeps the data: the torrent is only unregistered, now or on
        /// Stopped.
        /// </summary>
        private void deleteFromGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Rows are gathered first and removed after the loop, as in the data-deleting handler.
            IList<LightGridRow> removeRows = new List<LightGridRow>();
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                TorrentManager manager = listItem.TorrentManager;

                manager.TorrentStateChanged += delegate (object o, TorrentStateChangedEventArgs tseFromGrid)
                {
                    if (tseFromGrid.NewState == TorrentState.Stopped)
                    {
                        _ClientEngine.Unregister(manager);
                    }
                };

                _DownloadQueue.Remove(manager);
                _SeedingQueue.Remove(manager);

                // An already stopped torrent is unregistered now because no Stopped event will
                // follow.
                if (manager.State.Equals(TorrentState.Stopped))
                {
                    _ClientEngine.Unregister(manager);
                }
                else
                {
                    manager.Stop();
                }

                removeRows.Add(row);

                listItem = null;
            }

            foreach (LightGridRow row in removeRows)
            {
                lgDownloads.Rows.Remove(row);
            }

            removeRows.Clear();

            downloadInfo.ClearInfo();
        }

        /// <summary>
        /// Each priority handler applies its level through TorrentListItem.SetPriority to every
        /// selected row. The menu ticks read back only the first file's priority.
        /// </summary>
        private void immediateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetPriority(Priority.Immediate);
            }
        }

        private void highestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetPriority(Priority.Highest);
            }
        }

        private void highToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetPriority(Priority.High);
            }
        }

        private void normaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetPriority(Priority.Normal);
            }
        }

        private void lowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetPriority(Priority.Low);
            }
        }

        private void lowestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetPriority(Priority.Lowest);
            }
        }

        /// <summary>
        /// 0 is the unlimited value, the same value the Opening handler tests in order to tick this
        /// entry.
        /// </summary>
        private void illimitataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetMaxDownloadSpeed(0);
            }
        }

        /// <summary>
        /// Clears the upload limit of every selected torrent by passing 0.
        /// </summary>
        private void unlimitedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (LightGridRow row in lgDownloads.SelectedRows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;
                listItem.SetMaxUploadSpeed(0);
            }
        }

        /// <summary>
        /// Shared by every generated speed entry in both submenus. The Tag alone decides the
        /// direction and the value.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null)
            {
                // The tag is "<TYPE>_<number>". The number is the KB/s figure from the label and
                // is passed unchanged to SetMaxDownloadSpeed or SetMaxUploadSpeed. An item with a
                // null Tag would throw here.
                string direction = item.Tag.ToString().Split('_')[0];
                // For example, a Tag of "DOWNLOAD_150" gives the direction "DOWNLOAD" and the
                // speed 150.
                int speed = int.Parse(item.Tag.ToString().Split('_')[1]);

                foreach (LightGridRow row in lgDownloads.SelectedRows)
                {
                    TorrentListItem listItem = row.DataItem as TorrentListItem;

                    // A direction other than DOWNLOAD or UPLOAD matches neither case and is
                    // ignored.
                    switch (direction)
                    {
                        case "DOWNLOAD":
                            listItem.SetMaxDownloadSpeed(speed);
                            break;
                        case "UPLOAD":
                            listItem.SetMaxUploadSpeed(speed);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// "Completed" here means the torrent is in the Seeding state. Each one is moved to
        /// DownloadedFolder, removed from the store, then unregistered.
        /// </summary>
        private void deleteAllCompletedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IList<LightGridRow> removeRows = new List<LightGridRow>();
            // Walks every row, not just the selection, so every seeding torrent is processed.
            foreach (LightGridRow row in lgDownloads.Rows)
            {
                TorrentListItem listItem = row.DataItem as TorrentListItem;

                if (listItem.TorrentManager.State.Equals(TorrentState.Seeding))
                {
                    TorrentManager manager = listItem.TorrentManager;

                    // Attached only to seeding torrents. It moves the files and unregisters once
                    // the Stop call below completes.
                    manager.TorrentStateChanged += delegate (object o, TorrentStateChangedEventArgs tseCompleted)
                    {
                        if (tseCompleted.NewState == TorrentState.Stopped)
                        {
                            try
                            {
                                string folderDownloaded = Program.AppSettings.DownloadedFolder;
                                string pathStore = manager.SavePath;

                                // A multi-file torrent moves into a subfolder named after the
                                // manager and its store folder is deleted. A single file moves
                                // straight into DownloadedFolder and its stored copy is deleted.
                                if (manager.Torrent.Files.Length > 1)
                                {
                                    // The subfolder is DownloadedFolder plus "\" plus
                                    // manager.ToString(), so a multi-file torrent keeps its files
                                    // together under one folder.
                                    folderDownloaded = folderDownloaded + "\\" + manager.ToString();
                                    manager.FileManager.MoveFiles(folderDownloaded, true);
                                    Directory.Delete(pathStore, true);
                                }
                                else
                                {
                                    pathStore = pathStore + "\\" + manager.ToString();
                                    manager.FileManager.MoveFiles(folderDownloaded, true);
                                    File.Delete(pathStore);
                                }

                                // The .torrent file is deleted too, so the torrent is not reloaded
                                // at the next start.
                                File.Delete(manager.Torrent.TorrentPath);
                            }
                            catch
                            {
                                MsgBox.Show(Program.LanguageManager.GetElement("msgAdminAuth", "Permission Denied!\nPlease add permission to folder or launch UltraTorrent as Administrator").Value, "UltraTorrent - Downloads",
                                            MsgBox.Buttons.OK, MsgBox.Icon.Error, Settings.DialogStyle);
                            }

                            // Unregistered even when moving fails, after the permission message
                            // has been shown.
                            _ClientEngine.Unregister(manager);
                        }
                    };

                    // Removed from both queues so that a queued slot cannot restart a torrent
                    // whose files are being moved.
                    _DownloadQueue.Remove(manager);
                    _SeedingQueue.Remove(manager);

                    if (manager.Equals(TorrentState.Stopped))
                    {
                        string folderDownloaded = Program.AppSettings.DownloadedFolder;
                        string pathStore = manager.SavePath;

                        try
                        {
                            if (manager.Torrent.Files.Length > 1)
                            {
                                folderDownloaded = folderDownloaded + "\\" + manager.ToString();
                                manager.FileManager.MoveFiles(folderDownloaded, true);
                                Directory.Delete(pathStore, true);
                            }
                            else
                            {
                                pathStore = pathStore + "\\" + manager.ToString();
                                manager.FileManager.MoveFiles(folderDownloaded, true);
                                File.Delete(pathStore);
                            }
                        }
                        catch
                        {
                            MsgBox.Show(_ParentForm, Program.LanguageManager.GetElement("msgAdminAuth", "Permission Denied!\nPlease add permission to folder or launch UltraTorrent as Administrator").Value, "UltraTorrent - Downloads",
                                        MsgBox.Buttons.OK, MsgBox.Icon.Error, Settings.DialogStyle);
                        }

                        _ClientEngine.Unregister(manager);
                    }
                    else
                    {
                        // The files are moved and the torrent unregistered by the handler above
                        // once this Stop produces Stopped.
                        manager.Stop();
                    }

                    // Every seeding row leaves the grid at once, whether its files move now or on
                    // Stopped.
                    removeRows.Add(row);
                }

                listItem = null;
            }

            foreach (LightGridRow row in removeRows)
            {
                lgDownloads.Rows.Remove(row);
            }

            removeRows.Clear();

            // Cleared because the details pane may have been showing one of the removed torrents.
            downloadInfo.ClearInfo();
        }

        #endregion
    }
}
