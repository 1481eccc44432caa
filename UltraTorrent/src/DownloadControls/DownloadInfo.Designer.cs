using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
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
    partial class DownloadInfo
    {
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
            PureComponents.EntrySet.Lists.LightGridImageResources lightGridImageResources2 = new PureComponents.EntrySet.Lists.LightGridImageResources();
            PureComponents.EntrySet.Lists.LightGridLocalization lightGridLocalization2 = new PureComponents.EntrySet.Lists.LightGridLocalization();
            PureComponents.EntrySet.Lists.LightGridLocalizationEditorValidation lightGridLocalizationEditorValidation2 = new PureComponents.EntrySet.Lists.LightGridLocalizationEditorValidation();
            PureComponents.EntrySet.Lists.LightGridLocalizationFilterMenu lightGridLocalizationFilterMenu2 = new PureComponents.EntrySet.Lists.LightGridLocalizationFilterMenu();
            PureComponents.EntrySet.Lists.LightGridLocalizationFilterRow lightGridLocalizationFilterRow2 = new PureComponents.EntrySet.Lists.LightGridLocalizationFilterRow();
            PureComponents.EntrySet.Lists.LightGridLocalizationListNavigatorRow lightGridLocalizationListNavigatorRow2 = new PureComponents.EntrySet.Lists.LightGridLocalizationListNavigatorRow();
            PureComponents.EntrySet.Lists.LightGridLocalizationTotalRow lightGridLocalizationTotalRow2 = new PureComponents.EntrySet.Lists.LightGridLocalizationTotalRow();
            PureComponents.EntrySet.Lists.LightGridStyle lightGridStyle2 = new PureComponents.EntrySet.Lists.LightGridStyle();
            PureComponents.EntrySet.Lists.LightGridBackgroundStyle lightGridBackgroundStyle2 = new PureComponents.EntrySet.Lists.LightGridBackgroundStyle();
            PureComponents.EntrySet.Lists.LightGridBandStyle lightGridBandStyle2 = new PureComponents.EntrySet.Lists.LightGridBandStyle();
            PureComponents.EntrySet.Lists.LightGridColumnHeaderStyle lightGridColumnHeaderStyle2 = new PureComponents.EntrySet.Lists.LightGridColumnHeaderStyle();
            PureComponents.EntrySet.Lists.LightGridFilterStyle lightGridFilterStyle2 = new PureComponents.EntrySet.Lists.LightGridFilterStyle();
            PureComponents.EntrySet.Lists.LightGridFxRowStyle lightGridFxRowStyle2 = new PureComponents.EntrySet.Lists.LightGridFxRowStyle();
            PureComponents.EntrySet.Lists.LightGridHeaderStyle lightGridHeaderStyle2 = new PureComponents.EntrySet.Lists.LightGridHeaderStyle();
            PureComponents.EntrySet.Lists.LightGridInsertStyle lightGridInsertStyle2 = new PureComponents.EntrySet.Lists.LightGridInsertStyle();
            PureComponents.EntrySet.Lists.LightGridListNavigatorStyle lightGridListNavigatorStyle2 = new PureComponents.EntrySet.Lists.LightGridListNavigatorStyle();
            PureComponents.EntrySet.Lists.LightGridListStyle lightGridListStyle2 = new PureComponents.EntrySet.Lists.LightGridListStyle();
            PureComponents.EntrySet.Lists.LightGridRowHeaderStyle lightGridRowHeaderStyle2 = new PureComponents.EntrySet.Lists.LightGridRowHeaderStyle();
            PureComponents.EntrySet.Lists.LightGridStatusRowStyle lightGridStatusRowStyle2 = new PureComponents.EntrySet.Lists.LightGridStatusRowStyle();
            PureComponents.EntrySet.Lists.LightGridTotalRowStyle lightGridTotalRowStyle2 = new PureComponents.EntrySet.Lists.LightGridTotalRowStyle();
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
            PureComponents.EntrySet.Controls.GroupBoxStyle groupBoxStyle1 = new PureComponents.EntrySet.Controls.GroupBoxStyle();
            PureComponents.EntrySet.Controls.GroupBoxHeaderStyle groupBoxHeaderStyle1 = new PureComponents.EntrySet.Controls.GroupBoxHeaderStyle();
            PureComponents.EntrySet.Controls.TabControlStyle tabControlStyle1 = new PureComponents.EntrySet.Controls.TabControlStyle();
            PureComponents.EntrySet.Controls.TabButtonStyle tabButtonStyle1 = new PureComponents.EntrySet.Controls.TabButtonStyle();
            PureComponents.EntrySet.Controls.TabControlStyle tabControlStyle2 = new PureComponents.EntrySet.Controls.TabControlStyle();
            PureComponents.EntrySet.Controls.TabButtonStyle tabButtonStyle2 = new PureComponents.EntrySet.Controls.TabButtonStyle();
            PureComponents.EntrySet.Controls.GroupBoxStyle groupBoxStyle2 = new PureComponents.EntrySet.Controls.GroupBoxStyle();
            PureComponents.EntrySet.Controls.GroupBoxHeaderStyle groupBoxHeaderStyle2 = new PureComponents.EntrySet.Controls.GroupBoxHeaderStyle();
            PureComponents.EntrySet.Controls.GroupBoxStyle groupBoxStyle3 = new PureComponents.EntrySet.Controls.GroupBoxStyle();
            PureComponents.EntrySet.Controls.GroupBoxHeaderStyle groupBoxHeaderStyle3 = new PureComponents.EntrySet.Controls.GroupBoxHeaderStyle();
            PureComponents.EntrySet.Controls.TabControlStyle tabControlStyle3 = new PureComponents.EntrySet.Controls.TabControlStyle();
            PureComponents.EntrySet.Controls.TabButtonStyle tabButtonStyle3 = new PureComponents.EntrySet.Controls.TabButtonStyle();
            PureComponents.EntrySet.Controls.TabControlStyle tabControlStyle4 = new PureComponents.EntrySet.Controls.TabControlStyle();
            PureComponents.EntrySet.Controls.TabButtonStyle tabButtonStyle4 = new PureComponents.EntrySet.Controls.TabButtonStyle();
            this.lgTrackers = new PureComponents.EntrySet.Lists.LightGrid();
            this.nameColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.statusColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.updateInColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.completeColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.incompleteColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.downloadedColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.lgFiles = new PureComponents.EntrySet.Lists.LightGrid();
            this.pathColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.sizeColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.downSizeColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.progressColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.priorityColumn = new PureComponents.EntrySet.Lists.LightGridColumn();
            this.groupBox2 = new PureComponents.EntrySet.Controls.GroupBox();
            this.lbPieces = new System.Windows.Forms.Label();
            this.lbComment = new System.Windows.Forms.Label();
            this.lbHash = new System.Windows.Forms.Label();
            this.lbCreatedOn = new System.Windows.Forms.Label();
            this.lbSaveAs = new System.Windows.Forms.Label();
            this.lbTotalSize = new System.Windows.Forms.Label();
            this.tabDownloadInfo = new PureComponents.EntrySet.Controls.TabControl();
            this.tabDownloadGeneral = new PureComponents.EntrySet.Controls.TabPage();
            this.groupBox3 = new PureComponents.EntrySet.Controls.GroupBox();
            this.lbUploadSpeedLimit = new System.Windows.Forms.Label();
            this.lbUploadedSize = new System.Windows.Forms.Label();
            this.lbUploadSpeed = new System.Windows.Forms.Label();
            this.groupBox1 = new PureComponents.EntrySet.Controls.GroupBox();
            this.lbDownloadSpeedLimit = new System.Windows.Forms.Label();
            this.lbDownloadSpeed = new System.Windows.Forms.Label();
            this.lbDownloadedSize = new System.Windows.Forms.Label();
            this.tabDownloadFiles = new PureComponents.EntrySet.Controls.TabPage();
            this.tabDownloadTrackers = new PureComponents.EntrySet.Controls.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.lgTrackers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgFiles)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabDownloadInfo)).BeginInit();
            this.tabDownloadInfo.SuspendLayout();
            this.tabDownloadGeneral.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabDownloadFiles.SuspendLayout();
            this.tabDownloadTrackers.SuspendLayout();
            this.SuspendLayout();
            // 
            // lgTrackers
            // 
            this.lgTrackers.AllowColumnWidthChange = false;
            this.lgTrackers.AllowDeleting = false;
            this.lgTrackers.AllowEditing = false;
            this.lgTrackers.AllowFixedColumnChange = false;
            this.lgTrackers.AllowRowHeightChange = false;
            this.lgTrackers.AllowSorting = false;
            this.lgTrackers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lgTrackers.ColumnHeaderExtend = true;
            this.lgTrackers.Columns.AddRange(new PureComponents.EntrySet.Lists.LightGridColumn[] {
            this.nameColumn,
            this.statusColumn,
            this.updateInColumn,
            this.completeColumn,
            this.incompleteColumn,
            this.downloadedColumn});
            this.lgTrackers.HeaderText = "LightGrid";
            this.lgTrackers.ImageResources = lightGridImageResources1;
            lightGridLocalization1.EditorValidation = lightGridLocalizationEditorValidation1;
            lightGridLocalizationFilterMenu1.FxRow = "Fx Row";
            lightGridLocalization1.FilterMenu = lightGridLocalizationFilterMenu1;
            lightGridLocalization1.FilterRow = lightGridLocalizationFilterRow1;
            lightGridLocalization1.ListNavigatorRow = lightGridLocalizationListNavigatorRow1;
            lightGridLocalization1.TotalRow = lightGridLocalizationTotalRow1;
            this.lgTrackers.Localization = lightGridLocalization1;
            this.lgTrackers.Location = new System.Drawing.Point(0, 6);
            this.lgTrackers.Name = "lgTrackers";
            this.lgTrackers.SelectionMode = PureComponents.EntrySet.Lists.LightGridSelectionMode.Single;
            this.lgTrackers.ShadowMode = PureComponents.EntrySet.Lists.LightGridShadowMode.Full;
            this.lgTrackers.ShowAlternateRows = false;
            this.lgTrackers.ShowFilterRow = false;
            this.lgTrackers.ShowFocusRectangle = false;
            this.lgTrackers.ShowFxText = false;
            this.lgTrackers.ShowGridHeader = false;
            this.lgTrackers.ShowInsertRow = false;
            this.lgTrackers.ShowListNavigator = false;
            this.lgTrackers.ShowRowHeader = false;
            this.lgTrackers.ShowSelectedCellBorder = false;
            this.lgTrackers.ShowStatusRow = false;
            this.lgTrackers.ShowTotalRow = false;
            this.lgTrackers.Size = new System.Drawing.Size(724, 221);
            this.lgTrackers.StatusRowText = "PureComponents LightGrid Status Row";
            lightGridBackgroundStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            lightGridBackgroundStyle1.BorderColor = System.Drawing.Color.Transparent;
            lightGridStyle1.BackgroundStyle = lightGridBackgroundStyle1;
            lightGridStyle1.BandStyle = lightGridBandStyle1;
            lightGridColumnHeaderStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(189)))), ((int)(((byte)(215)))));
            lightGridColumnHeaderStyle1.FadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(160)))), ((int)(((byte)(190)))));
            lightGridColumnHeaderStyle1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lightGridColumnHeaderStyle1.ForeColor = System.Drawing.Color.White;
            lightGridColumnHeaderStyle1.Height = 20;
            lightGridColumnHeaderStyle1.LineColor = System.Drawing.Color.White;
            lightGridStyle1.ColumnHeaderStyle = lightGridColumnHeaderStyle1;
            lightGridStyle1.FilterStyle = lightGridFilterStyle1;
            lightGridFxRowStyle1.FxForeColor = System.Drawing.Color.LightSlateGray;
            lightGridStyle1.FxRowStyle = lightGridFxRowStyle1;
            lightGridStyle1.GridHeaderStyle = lightGridHeaderStyle1;
            lightGridInsertStyle1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            lightGridStyle1.InsertStyle = lightGridInsertStyle1;
            lightGridStyle1.ListNavigatorStyle = lightGridListNavigatorStyle1;
            lightGridListStyle1.AlternatingRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            lightGridListStyle1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lightGridListStyle1.RowHeight = 20;
            lightGridListStyle1.TrackingBackColor = System.Drawing.Color.Transparent;
            lightGridStyle1.ListStyle = lightGridListStyle1;
            lightGridStyle1.RowHeaderStyle = lightGridRowHeaderStyle1;
            lightGridStyle1.StatusRowStyle = lightGridStatusRowStyle1;
            lightGridTotalRowStyle1.Width = 90;
            lightGridStyle1.TotalRowStyle = lightGridTotalRowStyle1;
            this.lgTrackers.Style = lightGridStyle1;
            this.lgTrackers.TabIndex = 1;
            this.lgTrackers.SizeChanged += new System.EventHandler(this.LightGrid_SizeChanged);
            // 
            // nameColumn
            // 
            this.nameColumn.AllowFilterMenu = false;
            lightGridColumnBinding1.DisplayMember = "Name";
            lightGridColumnBinding1.Parent = this.lgTrackers;
            this.nameColumn.ColumnBinding = lightGridColumnBinding1;
            this.nameColumn.Filter = "";
            this.nameColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.nameColumn.ListBoxBinding = lightGridListBoxBinding1;
            this.nameColumn.Parent = this.lgTrackers;
            this.nameColumn.ProgressBar = lightGridProgressBarStyle1;
            this.nameColumn.Style = lightGridColumnStyle1;
            this.nameColumn.Text = "Name";
            this.nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.nameColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.nameColumn.Width = 300;
            // 
            // statusColumn
            // 
            this.statusColumn.AllowFilterMenu = false;
            lightGridColumnBinding2.DisplayMember = "Status";
            lightGridColumnBinding2.Parent = this.lgTrackers;
            this.statusColumn.ColumnBinding = lightGridColumnBinding2;
            this.statusColumn.Filter = "";
            this.statusColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.statusColumn.ListBoxBinding = lightGridListBoxBinding2;
            this.statusColumn.Parent = this.lgTrackers;
            this.statusColumn.ProgressBar = lightGridProgressBarStyle2;
            this.statusColumn.Style = lightGridColumnStyle2;
            this.statusColumn.Text = "Status";
            this.statusColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.statusColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.statusColumn.Width = 80;
            // 
            // updateInColumn
            // 
            this.updateInColumn.AllowFilterMenu = false;
            lightGridColumnBinding3.DisplayMember = "UpdateIn";
            lightGridColumnBinding3.Parent = this.lgTrackers;
            this.updateInColumn.ColumnBinding = lightGridColumnBinding3;
            this.updateInColumn.Filter = "";
            this.updateInColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.updateInColumn.ListBoxBinding = lightGridListBoxBinding3;
            this.updateInColumn.Parent = this.lgTrackers;
            this.updateInColumn.ProgressBar = lightGridProgressBarStyle3;
            this.updateInColumn.Style = lightGridColumnStyle3;
            this.updateInColumn.Text = "Update In";
            this.updateInColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.updateInColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.updateInColumn.Width = 80;
            // 
            // completeColumn
            // 
            this.completeColumn.AllowFilterMenu = false;
            lightGridColumnBinding4.DisplayMember = "Complete";
            lightGridColumnBinding4.Parent = this.lgTrackers;
            this.completeColumn.ColumnBinding = lightGridColumnBinding4;
            this.completeColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Int32;
            this.completeColumn.Filter = "";
            this.completeColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.completeColumn.ListBoxBinding = lightGridListBoxBinding4;
            this.completeColumn.Parent = this.lgTrackers;
            this.completeColumn.ProgressBar = lightGridProgressBarStyle4;
            this.completeColumn.Style = lightGridColumnStyle4;
            this.completeColumn.Text = "Complete";
            this.completeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.completeColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.completeColumn.Width = 80;
            // 
            // incompleteColumn
            // 
            this.incompleteColumn.AllowFilterMenu = false;
            lightGridColumnBinding5.DisplayMember = "Incomplete";
            lightGridColumnBinding5.Parent = this.lgTrackers;
            this.incompleteColumn.ColumnBinding = lightGridColumnBinding5;
            this.incompleteColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Int32;
            this.incompleteColumn.Filter = "";
            this.incompleteColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.incompleteColumn.ListBoxBinding = lightGridListBoxBinding5;
            this.incompleteColumn.Parent = this.lgTrackers;
            this.incompleteColumn.ProgressBar = lightGridProgressBarStyle5;
            this.incompleteColumn.Style = lightGridColumnStyle5;
            this.incompleteColumn.Text = "Incomplete";
            this.incompleteColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.incompleteColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.incompleteColumn.Width = 90;
            // 
            // downloadedColumn
            // 
            this.downloadedColumn.AllowFilterMenu = false;
            lightGridColumnBinding6.DisplayMember = "Downloaded";
            lightGridColumnBinding6.Parent = this.lgTrackers;
            this.downloadedColumn.ColumnBinding = lightGridColumnBinding6;
            this.downloadedColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Int32;
            this.downloadedColumn.Filter = "";
            this.downloadedColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downloadedColumn.ListBoxBinding = lightGridListBoxBinding6;
            this.downloadedColumn.Parent = this.lgTrackers;
            this.downloadedColumn.ProgressBar = lightGridProgressBarStyle6;
            this.downloadedColumn.Style = lightGridColumnStyle6;
            this.downloadedColumn.Text = "Downloaded";
            this.downloadedColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downloadedColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downloadedColumn.Width = 90;
            // 
            // lgFiles
            // 
            this.lgFiles.AllowColumnWidthChange = false;
            this.lgFiles.AllowDeleting = false;
            this.lgFiles.AllowEditing = false;
            this.lgFiles.AllowFixedColumnChange = false;
            this.lgFiles.AllowRowHeightChange = false;
            this.lgFiles.AllowSorting = false;
            this.lgFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lgFiles.ColumnHeaderExtend = true;
            this.lgFiles.Columns.AddRange(new PureComponents.EntrySet.Lists.LightGridColumn[] {
            this.pathColumn,
            this.sizeColumn,
            this.downSizeColumn,
            this.progressColumn,
            this.priorityColumn});
            this.lgFiles.HeaderText = "LightGrid";
            this.lgFiles.ImageResources = lightGridImageResources2;
            lightGridLocalization2.EditorValidation = lightGridLocalizationEditorValidation2;
            lightGridLocalizationFilterMenu2.FxRow = "Fx Row";
            lightGridLocalization2.FilterMenu = lightGridLocalizationFilterMenu2;
            lightGridLocalization2.FilterRow = lightGridLocalizationFilterRow2;
            lightGridLocalization2.ListNavigatorRow = lightGridLocalizationListNavigatorRow2;
            lightGridLocalization2.TotalRow = lightGridLocalizationTotalRow2;
            this.lgFiles.Localization = lightGridLocalization2;
            this.lgFiles.Location = new System.Drawing.Point(0, 6);
            this.lgFiles.Name = "lgFiles";
            this.lgFiles.SelectionMode = PureComponents.EntrySet.Lists.LightGridSelectionMode.Single;
            this.lgFiles.ShadowMode = PureComponents.EntrySet.Lists.LightGridShadowMode.Full;
            this.lgFiles.ShowAlternateRows = false;
            this.lgFiles.ShowFilterRow = false;
            this.lgFiles.ShowFocusRectangle = false;
            this.lgFiles.ShowFxText = false;
            this.lgFiles.ShowGridHeader = false;
            this.lgFiles.ShowInsertRow = false;
            this.lgFiles.ShowListNavigator = false;
            this.lgFiles.ShowRowHeader = false;
            this.lgFiles.ShowSelectedCellBorder = false;
            this.lgFiles.ShowStatusRow = false;
            this.lgFiles.ShowTotalRow = false;
            this.lgFiles.Size = new System.Drawing.Size(724, 221);
            this.lgFiles.StatusRowText = "PureComponents LightGrid Status Row";
            lightGridBackgroundStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            lightGridBackgroundStyle2.BorderColor = System.Drawing.Color.Transparent;
            lightGridStyle2.BackgroundStyle = lightGridBackgroundStyle2;
            lightGridStyle2.BandStyle = lightGridBandStyle2;
            lightGridColumnHeaderStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(189)))), ((int)(((byte)(215)))));
            lightGridColumnHeaderStyle2.FadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(160)))), ((int)(((byte)(190)))));
            lightGridColumnHeaderStyle2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lightGridColumnHeaderStyle2.ForeColor = System.Drawing.Color.White;
            lightGridColumnHeaderStyle2.LineColor = System.Drawing.Color.White;
            lightGridStyle2.ColumnHeaderStyle = lightGridColumnHeaderStyle2;
            lightGridStyle2.FilterStyle = lightGridFilterStyle2;
            lightGridFxRowStyle2.FxForeColor = System.Drawing.Color.LightSlateGray;
            lightGridStyle2.FxRowStyle = lightGridFxRowStyle2;
            lightGridStyle2.GridHeaderStyle = lightGridHeaderStyle2;
            lightGridInsertStyle2.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            lightGridStyle2.InsertStyle = lightGridInsertStyle2;
            lightGridStyle2.ListNavigatorStyle = lightGridListNavigatorStyle2;
            lightGridListStyle2.AlternatingRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            lightGridListStyle2.RowHeight = 20;
            lightGridListStyle2.TrackingBackColor = System.Drawing.Color.Transparent;
            lightGridStyle2.ListStyle = lightGridListStyle2;
            lightGridStyle2.RowHeaderStyle = lightGridRowHeaderStyle2;
            lightGridStyle2.StatusRowStyle = lightGridStatusRowStyle2;
            lightGridTotalRowStyle2.Width = 90;
            lightGridStyle2.TotalRowStyle = lightGridTotalRowStyle2;
            this.lgFiles.Style = lightGridStyle2;
            this.lgFiles.TabIndex = 0;
            this.lgFiles.SizeChanged += new System.EventHandler(this.LightGrid_SizeChanged);
            // 
            // pathColumn
            // 
            this.pathColumn.AllowFilterMenu = false;
            lightGridColumnBinding7.DisplayMember = "Path";
            lightGridColumnBinding7.Parent = this.lgFiles;
            this.pathColumn.ColumnBinding = lightGridColumnBinding7;
            this.pathColumn.Filter = "";
            this.pathColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.pathColumn.ListBoxBinding = lightGridListBoxBinding7;
            this.pathColumn.Parent = this.lgFiles;
            this.pathColumn.ProgressBar = lightGridProgressBarStyle7;
            this.pathColumn.Style = lightGridColumnStyle7;
            this.pathColumn.Text = "Path";
            this.pathColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.pathColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.pathColumn.Width = 300;
            // 
            // sizeColumn
            // 
            this.sizeColumn.AllowFilterMenu = false;
            lightGridColumnBinding8.DisplayMember = "TotalSizeFormatted";
            lightGridColumnBinding8.Parent = this.lgFiles;
            lightGridColumnBinding8.ValueMember = "TotalSize";
            this.sizeColumn.ColumnBinding = lightGridColumnBinding8;
            this.sizeColumn.Filter = "";
            this.sizeColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sizeColumn.ListBoxBinding = lightGridListBoxBinding8;
            this.sizeColumn.Parent = this.lgFiles;
            this.sizeColumn.ProgressBar = lightGridProgressBarStyle8;
            this.sizeColumn.Style = lightGridColumnStyle8;
            this.sizeColumn.Text = "Size";
            this.sizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sizeColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sizeColumn.Width = 80;
            // 
            // downSizeColumn
            // 
            this.downSizeColumn.AllowFilterMenu = false;
            lightGridColumnBinding9.DisplayMember = "DownloadedSizeFormatted";
            lightGridColumnBinding9.Parent = this.lgFiles;
            lightGridColumnBinding9.ValueMember = "DownloadedSize";
            this.downSizeColumn.ColumnBinding = lightGridColumnBinding9;
            this.downSizeColumn.Filter = "";
            this.downSizeColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downSizeColumn.ListBoxBinding = lightGridListBoxBinding9;
            this.downSizeColumn.Parent = this.lgFiles;
            this.downSizeColumn.ProgressBar = lightGridProgressBarStyle9;
            this.downSizeColumn.Style = lightGridColumnStyle9;
            this.downSizeColumn.Text = "Downloaded size";
            this.downSizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downSizeColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.downSizeColumn.Width = 120;
            // 
            // progressColumn
            // 
            this.progressColumn.AllowFilterMenu = false;
            lightGridColumnBinding10.Parent = this.lgFiles;
            lightGridColumnBinding10.ProgressBarValueMember = "Progress";
            this.progressColumn.ColumnBinding = lightGridColumnBinding10;
            this.progressColumn.DataType = PureComponents.EntrySet.Lists.LightGridColumnDataType.Int32;
            this.progressColumn.Filter = "";
            this.progressColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressColumn.ListBoxBinding = lightGridListBoxBinding10;
            this.progressColumn.Parent = this.lgFiles;
            lightGridProgressBarStyle10.BackColor = System.Drawing.Color.White;
            lightGridProgressBarStyle10.FadeColor = System.Drawing.Color.White;
            lightGridProgressBarStyle10.FillBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(240)))), ((int)(((byte)(118)))));
            lightGridProgressBarStyle10.FillFadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(174)))), ((int)(((byte)(52)))));
            lightGridProgressBarStyle10.FillStyle = PureComponents.EntrySet.FillStyle.VerticalFading;
            lightGridProgressBarStyle10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            lightGridProgressBarStyle10.Visible = true;
            this.progressColumn.ProgressBar = lightGridProgressBarStyle10;
            this.progressColumn.Style = lightGridColumnStyle10;
            this.progressColumn.Text = "Progress";
            this.progressColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // priorityColumn
            // 
            this.priorityColumn.AllowFilterMenu = false;
            lightGridColumnBinding11.DisplayMember = "Priority";
            lightGridColumnBinding11.Parent = this.lgFiles;
            this.priorityColumn.ColumnBinding = lightGridColumnBinding11;
            this.priorityColumn.Filter = "";
            this.priorityColumn.FxTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.priorityColumn.ListBoxBinding = lightGridListBoxBinding11;
            this.priorityColumn.Parent = this.lgFiles;
            this.priorityColumn.ProgressBar = lightGridProgressBarStyle11;
            this.priorityColumn.Style = lightGridColumnStyle11;
            this.priorityColumn.Text = "Priority";
            this.priorityColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.priorityColumn.TextCellAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.priorityColumn.Width = 80;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lbPieces);
            this.groupBox2.Controls.Add(this.lbComment);
            this.groupBox2.Controls.Add(this.lbHash);
            this.groupBox2.Controls.Add(this.lbCreatedOn);
            this.groupBox2.Controls.Add(this.lbSaveAs);
            this.groupBox2.Controls.Add(this.lbTotalSize);
            this.groupBox2.Location = new System.Drawing.Point(176, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(545, 216);
            groupBoxStyle1.BackColor = System.Drawing.Color.White;
            groupBoxStyle1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(165)))), ((int)(((byte)(23)))));
            groupBoxStyle1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupBoxHeaderStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            groupBoxHeaderStyle1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(165)))), ((int)(((byte)(23)))));
            groupBoxHeaderStyle1.FadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(103)))), ((int)(((byte)(148)))));
            groupBoxStyle1.HeaderStyle = groupBoxHeaderStyle1;
            this.groupBox2.Style = groupBoxStyle1;
            this.groupBox2.TabIndex = 1;
            this.groupBox2.Text = "Info";
            // 
            // lbPieces
            // 
            this.lbPieces.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPieces.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbPieces.Location = new System.Drawing.Point(3, 120);
            this.lbPieces.Name = "lbPieces";
            this.lbPieces.Size = new System.Drawing.Size(539, 16);
            this.lbPieces.TabIndex = 16;
            this.lbPieces.Text = "Pieces : ";
            this.lbPieces.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbComment
            // 
            this.lbComment.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbComment.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbComment.Location = new System.Drawing.Point(3, 142);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new System.Drawing.Size(539, 16);
            this.lbComment.TabIndex = 15;
            this.lbComment.Text = "Comment : ";
            this.lbComment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbHash
            // 
            this.lbHash.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbHash.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbHash.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbHash.Location = new System.Drawing.Point(3, 54);
            this.lbHash.Name = "lbHash";
            this.lbHash.Size = new System.Drawing.Size(539, 16);
            this.lbHash.TabIndex = 14;
            this.lbHash.Text = "Hash : ";
            this.lbHash.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbCreatedOn
            // 
            this.lbCreatedOn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCreatedOn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbCreatedOn.Location = new System.Drawing.Point(3, 76);
            this.lbCreatedOn.Name = "lbCreatedOn";
            this.lbCreatedOn.Size = new System.Drawing.Size(539, 16);
            this.lbCreatedOn.TabIndex = 13;
            this.lbCreatedOn.Text = "Created on : ";
            this.lbCreatedOn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSaveAs
            // 
            this.lbSaveAs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbSaveAs.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSaveAs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbSaveAs.Location = new System.Drawing.Point(3, 32);
            this.lbSaveAs.Name = "lbSaveAs";
            this.lbSaveAs.Size = new System.Drawing.Size(539, 16);
            this.lbSaveAs.TabIndex = 11;
            this.lbSaveAs.Text = "Save as : ";
            this.lbSaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbTotalSize
            // 
            this.lbTotalSize.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTotalSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbTotalSize.Location = new System.Drawing.Point(3, 98);
            this.lbTotalSize.Name = "lbTotalSize";
            this.lbTotalSize.Size = new System.Drawing.Size(539, 16);
            this.lbTotalSize.TabIndex = 12;
            this.lbTotalSize.Text = "Total size : ";
            this.lbTotalSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabDownloadInfo
            // 
            this.tabDownloadInfo.Controls.Add(this.tabDownloadGeneral);
            this.tabDownloadInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabDownloadInfo.Location = new System.Drawing.Point(0, 0);
            this.tabDownloadInfo.Name = "tabDownloadInfo";
            this.tabDownloadInfo.Pages.AddRange(new PureComponents.EntrySet.Controls.TabPage[] {
            this.tabDownloadGeneral,
            this.tabDownloadTrackers,
            this.tabDownloadFiles});
            this.tabDownloadInfo.Size = new System.Drawing.Size(726, 250);
            tabControlStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            tabControlStyle1.BorderColor = System.Drawing.Color.Transparent;
            tabControlStyle1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            tabControlStyle1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            tabControlStyle1.HeaderFillStyle = PureComponents.EntrySet.FillStyle.Solid;
            tabControlStyle1.HeaderForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(221)))));
            tabControlStyle1.SelectedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(246)))));
            tabControlStyle1.SelectedHeaderFillStyle = PureComponents.EntrySet.FillStyle.Solid;
            tabControlStyle1.SelectedHeaderForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            tabControlStyle1.TabButtonStyle = tabButtonStyle1;
            this.tabDownloadInfo.Style = tabControlStyle1;
            this.tabDownloadInfo.TabIndex = 3;
            // 
            // tabDownloadGeneral
            // 
            this.tabDownloadGeneral.Controls.Add(this.groupBox3);
            this.tabDownloadGeneral.Controls.Add(this.groupBox1);
            this.tabDownloadGeneral.Controls.Add(this.groupBox2);
            this.tabDownloadGeneral.Location = new System.Drawing.Point(1, 22);
            this.tabDownloadGeneral.Name = "tabDownloadGeneral";
            this.tabDownloadGeneral.Size = new System.Drawing.Size(724, 227);
            tabControlStyle2.TabButtonStyle = tabButtonStyle2;
            this.tabDownloadGeneral.Style = tabControlStyle2;
            this.tabDownloadGeneral.TabIndex = 0;
            this.tabDownloadGeneral.Text = "General";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lbUploadSpeedLimit);
            this.groupBox3.Controls.Add(this.lbUploadedSize);
            this.groupBox3.Controls.Add(this.lbUploadSpeed);
            this.groupBox3.Location = new System.Drawing.Point(3, 114);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(167, 105);
            groupBoxStyle2.BackColor = System.Drawing.Color.White;
            groupBoxStyle2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(165)))), ((int)(((byte)(23)))));
            groupBoxStyle2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupBoxHeaderStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            groupBoxHeaderStyle2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(165)))), ((int)(((byte)(23)))));
            groupBoxHeaderStyle2.FadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(103)))), ((int)(((byte)(148)))));
            groupBoxStyle2.HeaderStyle = groupBoxHeaderStyle2;
            this.groupBox3.Style = groupBoxStyle2;
            this.groupBox3.TabIndex = 9;
            this.groupBox3.Text = "Upload";
            // 
            // lbUploadSpeedLimit
            // 
            this.lbUploadSpeedLimit.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUploadSpeedLimit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbUploadSpeedLimit.Location = new System.Drawing.Point(3, 77);
            this.lbUploadSpeedLimit.Name = "lbUploadSpeedLimit";
            this.lbUploadSpeedLimit.Size = new System.Drawing.Size(161, 16);
            this.lbUploadSpeedLimit.TabIndex = 7;
            this.lbUploadSpeedLimit.Text = "Speed limit : ";
            this.lbUploadSpeedLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbUploadedSize
            // 
            this.lbUploadedSize.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUploadedSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbUploadedSize.Location = new System.Drawing.Point(3, 33);
            this.lbUploadedSize.Name = "lbUploadedSize";
            this.lbUploadedSize.Size = new System.Drawing.Size(161, 16);
            this.lbUploadedSize.TabIndex = 5;
            this.lbUploadedSize.Text = "Size : ";
            this.lbUploadedSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbUploadSpeed
            // 
            this.lbUploadSpeed.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUploadSpeed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbUploadSpeed.Location = new System.Drawing.Point(3, 55);
            this.lbUploadSpeed.Name = "lbUploadSpeed";
            this.lbUploadSpeed.Size = new System.Drawing.Size(161, 16);
            this.lbUploadSpeed.TabIndex = 6;
            this.lbUploadSpeed.Text = "Speed : ";
            this.lbUploadSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbDownloadSpeedLimit);
            this.groupBox1.Controls.Add(this.lbDownloadSpeed);
            this.groupBox1.Controls.Add(this.lbDownloadedSize);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(167, 105);
            groupBoxStyle3.BackColor = System.Drawing.Color.White;
            groupBoxStyle3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(165)))), ((int)(((byte)(23)))));
            groupBoxStyle3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupBoxHeaderStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(97)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            groupBoxHeaderStyle3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(165)))), ((int)(((byte)(23)))));
            groupBoxHeaderStyle3.FadeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(103)))), ((int)(((byte)(148)))));
            groupBoxStyle3.HeaderStyle = groupBoxHeaderStyle3;
            this.groupBox1.Style = groupBoxStyle3;
            this.groupBox1.TabIndex = 3;
            this.groupBox1.Text = "Download";
            // 
            // lbDownloadSpeedLimit
            // 
            this.lbDownloadSpeedLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbDownloadSpeedLimit.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownloadSpeedLimit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbDownloadSpeedLimit.Location = new System.Drawing.Point(3, 77);
            this.lbDownloadSpeedLimit.Name = "lbDownloadSpeedLimit";
            this.lbDownloadSpeedLimit.Size = new System.Drawing.Size(161, 16);
            this.lbDownloadSpeedLimit.TabIndex = 3;
            this.lbDownloadSpeedLimit.Text = "Speed limit : ";
            this.lbDownloadSpeedLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbDownloadSpeed
            // 
            this.lbDownloadSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbDownloadSpeed.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownloadSpeed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbDownloadSpeed.Location = new System.Drawing.Point(3, 55);
            this.lbDownloadSpeed.Name = "lbDownloadSpeed";
            this.lbDownloadSpeed.Size = new System.Drawing.Size(161, 16);
            this.lbDownloadSpeed.TabIndex = 2;
            this.lbDownloadSpeed.Text = "Speed : ";
            this.lbDownloadSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbDownloadedSize
            // 
            this.lbDownloadedSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbDownloadedSize.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDownloadedSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(65)))));
            this.lbDownloadedSize.Location = new System.Drawing.Point(3, 33);
            this.lbDownloadedSize.Name = "lbDownloadedSize";
            this.lbDownloadedSize.Size = new System.Drawing.Size(161, 16);
            this.lbDownloadedSize.TabIndex = 1;
            this.lbDownloadedSize.Text = "Size : ";
            this.lbDownloadedSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabDownloadFiles
            // 
            this.tabDownloadFiles.Controls.Add(this.lgFiles);
            this.tabDownloadFiles.Location = new System.Drawing.Point(1, 22);
            this.tabDownloadFiles.Name = "tabDownloadFiles";
            this.tabDownloadFiles.Size = new System.Drawing.Size(724, 227);
            tabControlStyle3.TabButtonStyle = tabButtonStyle3;
            this.tabDownloadFiles.Style = tabControlStyle3;
            this.tabDownloadFiles.TabIndex = 3;
            this.tabDownloadFiles.Text = "Files";
            // 
            // tabDownloadTrackers
            // 
            this.tabDownloadTrackers.Controls.Add(this.lgTrackers);
            this.tabDownloadTrackers.Location = new System.Drawing.Point(1, 22);
            this.tabDownloadTrackers.Name = "tabDownloadTrackers";
            this.tabDownloadTrackers.Size = new System.Drawing.Size(724, 227);
            tabControlStyle4.TabButtonStyle = tabButtonStyle4;
            this.tabDownloadTrackers.Style = tabControlStyle4;
            this.tabDownloadTrackers.TabIndex = 2;
            this.tabDownloadTrackers.Text = "Trackers";
            // 
            // DownloadInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tabDownloadInfo);
            this.Name = "DownloadInfo";
            this.Size = new System.Drawing.Size(726, 250);
            ((System.ComponentModel.ISupportInitialize)(this.lgTrackers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgFiles)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabDownloadInfo)).EndInit();
            this.tabDownloadInfo.ResumeLayout(false);
            this.tabDownloadGeneral.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabDownloadFiles.ResumeLayout(false);
            this.tabDownloadTrackers.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Declarations

        private IContainer components;
        private LightGrid lgFiles;
        private LightGridColumn pathColumn;
        private LightGridColumn sizeColumn;
        private LightGridColumn downSizeColumn;
        private LightGridColumn progressColumn;
        private LightGridColumn priorityColumn;
        private LightGrid lgTrackers;
        private LightGridColumn nameColumn;
        private LightGridColumn statusColumn;
        private LightGridColumn updateInColumn;
        private LightGridColumn completeColumn;
        private LightGridColumn incompleteColumn;
        private LightGridColumn downloadedColumn;
        private PureComponents.EntrySet.Controls.GroupBox groupBox2;
        private global::System.Windows.Forms.Label lbPieces;
        private global::System.Windows.Forms.Label lbComment;
        private global::System.Windows.Forms.Label lbHash;
        private global::System.Windows.Forms.Label lbCreatedOn;
        private global::System.Windows.Forms.Label lbSaveAs;
        private global::System.Windows.Forms.Label lbTotalSize;
        private PureComponents.EntrySet.Controls.TabControl tabDownloadInfo;
        private PureComponents.EntrySet.Controls.TabPage tabDownloadGeneral;
        private PureComponents.EntrySet.Controls.TabPage tabDownloadTrackers;
        private PureComponents.EntrySet.Controls.TabPage tabDownloadFiles;
        private PureComponents.EntrySet.Controls.GroupBox groupBox3;
        private global::System.Windows.Forms.Label lbUploadSpeedLimit;
        private global::System.Windows.Forms.Label lbUploadedSize;
        private global::System.Windows.Forms.Label lbUploadSpeed;
        private PureComponents.EntrySet.Controls.GroupBox groupBox1;
        private global::System.Windows.Forms.Label lbDownloadSpeedLimit;
        private global::System.Windows.Forms.Label lbDownloadSpeed;
        private global::System.Windows.Forms.Label lbDownloadedSize;
        private InfoTorrentForGroupBox _ItemBox;
        private System.Timers.Timer _Timer;

        private delegate void RowDataBindDelegate(LightGridRow row);
        private delegate void SetLabelTextDelegate(global::System.Windows.Forms.Label label, string text);
        private static object lockClear = new object();
        private static object lockSet = new object();

        #endregion
    }
}
