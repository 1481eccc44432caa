/*
 * Builds a .torrent file from a chosen file or folder using MonoTorrent's TorrentCreator. The
 * constructor sets the captions from Program.LanguageManager, and the two pick buttons write the
 * chosen path into the source box. The OK image runs CreateTorrent, which checks the inputs with
 * EnsureFields, fills the creator from the form fields and writes the file under
 * Settings.TorrentsCreatedPath. If seeding is ticked, it then hands the file to the owner's
 * download control. The progress bar moves to 0, 50 and 100 between these steps and does not
 * follow the work itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TalbeRa.Component;
using TalbeRa.Component.Dialogs;

using MonoTorrent.Common;

using UltraTorrent.SettingsControls;


namespace UltraTorrent.Controls
{
  public class FormCreateTorrent : Form
  {
    private System.ComponentModel.IContainer components;
    private PureComponents.EntrySet.Controls.Label gbSelectSource;
    private PureComponents.EntrySet.Controls.ContainerPanel containerPanel1;
    private PureComponents.EntrySet.Controls.Label gbTorrProps;
    private PureComponents.EntrySet.Controls.ContainerPanel containerPanel2;
    private PureComponents.EntrySet.Controls.RichEditBox rebTrackers;
    private System.Windows.Forms.Label lbTrackers;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.PictureBox pictureBox2;
    private PureComponents.EntrySet.Controls.EditBox tbComments;
    private PureComponents.EntrySet.Controls.EditBox tbSource;
    private System.Windows.Forms.Label lbComments;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private PureComponents.EntrySet.Controls.Button btnOpenFolder;
    private PureComponents.EntrySet.Controls.Button btnOpenFile;
    private System.Windows.Forms.Label lbAuthor;
    private PureComponents.EntrySet.Controls.EditBox tbAuthor;
    private PureComponents.EntrySet.Controls.CheckBox chkStartSeeding;
    private PureComponents.EntrySet.Controls.CheckBox chkPreserveOrder;
    private PureComponents.EntrySet.Controls.CheckBox chkPrivate;
    private PureComponents.EntrySet.Controls.ContainerPanel containerPanel3;
    private PureComponents.EntrySet.Controls.Label gbOther;
    private TalbeRa.Component.PersonalizableProgressBar progressBar;
    private System.Windows.Forms.Label lbName;
    private PureComponents.EntrySet.Controls.EditBox tbName;

    public FormCreateTorrent()
    {
      InitializeComponent();

      // If any caption lookup throws, the catch skips every caption after it, and those controls
      // keep the English text set in InitializeComponent.
      try
      {
        Text = Program.LanguageManager.GetElement("createTorrentTitle", "Create Torrent").Value;
        gbSelectSource.Text = Program.LanguageManager.GetElement("selSource", "Select source").Value;
        btnOpenFile.Text = Program.LanguageManager.GetElement("chooseFile", "Choose file").Value;
        btnOpenFolder.Text = Program.LanguageManager.GetElement("chooseFolder", "Choose folder").Value;
        gbTorrProps.Text = Program.LanguageManager.GetElement("torrentProps", "Torrent properties").Value;
        lbName.Text = Program.LanguageManager.GetElement("name", "Name").Value;
        lbAuthor.Text = Program.LanguageManager.GetElement("author", "Author").Value;
        lbComments.Text = Program.LanguageManager.GetElement("comments", "Comments").Value;
        gbOther.Text = Program.LanguageManager.GetElement("other", "Other").Value;
        chkStartSeeding.Text = Program.LanguageManager.GetElement("startSeeding", "Start seeding").Value;
        chkPrivate.Text = Program.LanguageManager.GetElement("privateTorrent", "Private torrent").Value;
        chkPreserveOrder.Text = Program.LanguageManager.GetElement("preserveFileOrder", "Preserve file order").Value;
      }
      catch
      {
      }
    }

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
      PureComponents.EntrySet.Controls.LabelStyle labelStyle1 = new PureComponents.EntrySet.Controls.LabelStyle();
      PureComponents.EntrySet.Controls.ContainerPanelStyle containerPanelStyle1 = new PureComponents.EntrySet.Controls.ContainerPanelStyle();
      PureComponents.EntrySet.Controls.ButtonStyle buttonStyle1 = new PureComponents.EntrySet.Controls.ButtonStyle();
      PureComponents.EntrySet.Controls.ButtonStyle buttonStyle2 = new PureComponents.EntrySet.Controls.ButtonStyle();
      PureComponents.EntrySet.MarkStyle markStyle1 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.MarkStyle markStyle2 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.Controls.ScreenTip screenTip1 = new PureComponents.EntrySet.Controls.ScreenTip();
      PureComponents.EntrySet.Controls.StickyLabel stickyLabel1 = new PureComponents.EntrySet.Controls.StickyLabel();
      PureComponents.EntrySet.Controls.EditBoxStyle editBoxStyle1 = new PureComponents.EntrySet.Controls.EditBoxStyle();
      PureComponents.EntrySet.Controls.ControlProgressStyle controlProgressStyle1 = new PureComponents.EntrySet.Controls.ControlProgressStyle();
      PureComponents.EntrySet.Controls.LabelStyle labelStyle2 = new PureComponents.EntrySet.Controls.LabelStyle();
      PureComponents.EntrySet.Controls.ContainerPanelStyle containerPanelStyle2 = new PureComponents.EntrySet.Controls.ContainerPanelStyle();
      PureComponents.EntrySet.MarkStyle markStyle3 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.MarkStyle markStyle4 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.Controls.ScreenTip screenTip2 = new PureComponents.EntrySet.Controls.ScreenTip();
      PureComponents.EntrySet.Controls.StickyLabel stickyLabel2 = new PureComponents.EntrySet.Controls.StickyLabel();
      PureComponents.EntrySet.Controls.EditBoxStyle editBoxStyle2 = new PureComponents.EntrySet.Controls.EditBoxStyle();
      PureComponents.EntrySet.Controls.ControlProgressStyle controlProgressStyle2 = new PureComponents.EntrySet.Controls.ControlProgressStyle();
      PureComponents.EntrySet.MarkStyle markStyle5 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.MarkStyle markStyle6 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.Controls.ScreenTip screenTip3 = new PureComponents.EntrySet.Controls.ScreenTip();
      PureComponents.EntrySet.Controls.StickyLabel stickyLabel3 = new PureComponents.EntrySet.Controls.StickyLabel();
      PureComponents.EntrySet.Controls.EditBoxStyle editBoxStyle3 = new PureComponents.EntrySet.Controls.EditBoxStyle();
      PureComponents.EntrySet.Controls.ControlProgressStyle controlProgressStyle3 = new PureComponents.EntrySet.Controls.ControlProgressStyle();
      PureComponents.EntrySet.MarkStyle markStyle7 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.MarkStyle markStyle8 = new PureComponents.EntrySet.MarkStyle();
      PureComponents.EntrySet.Controls.ScreenTip screenTip4 = new PureComponents.EntrySet.Controls.ScreenTip();
      PureComponents.EntrySet.Controls.StickyLabel stickyLabel4 = new PureComponents.EntrySet.Controls.StickyLabel();
      PureComponents.EntrySet.Controls.EditBoxStyle editBoxStyle4 = new PureComponents.EntrySet.Controls.EditBoxStyle();
      PureComponents.EntrySet.Controls.ControlProgressStyle controlProgressStyle4 = new PureComponents.EntrySet.Controls.ControlProgressStyle();
      PureComponents.EntrySet.Controls.ScreenTip screenTip5 = new PureComponents.EntrySet.Controls.ScreenTip();
      PureComponents.EntrySet.Controls.StickyLabel stickyLabel5 = new PureComponents.EntrySet.Controls.StickyLabel();
      PureComponents.EntrySet.Controls.RichEditBoxStyle richEditBoxStyle1 = new PureComponents.EntrySet.Controls.RichEditBoxStyle();
      PureComponents.EntrySet.Controls.CheckBoxStyle checkBoxStyle1 = new PureComponents.EntrySet.Controls.CheckBoxStyle();
      PureComponents.EntrySet.Controls.CheckSignStyle checkSignStyle1 = new PureComponents.EntrySet.Controls.CheckSignStyle();
      PureComponents.EntrySet.Controls.CheckBoxLabelStyle checkBoxLabelStyle1 = new PureComponents.EntrySet.Controls.CheckBoxLabelStyle();
      PureComponents.EntrySet.Controls.CheckBoxStyle checkBoxStyle2 = new PureComponents.EntrySet.Controls.CheckBoxStyle();
      PureComponents.EntrySet.Controls.CheckSignStyle checkSignStyle2 = new PureComponents.EntrySet.Controls.CheckSignStyle();
      PureComponents.EntrySet.Controls.CheckBoxLabelStyle checkBoxLabelStyle2 = new PureComponents.EntrySet.Controls.CheckBoxLabelStyle();
      PureComponents.EntrySet.Controls.CheckBoxStyle checkBoxStyle3 = new PureComponents.EntrySet.Controls.CheckBoxStyle();
      PureComponents.EntrySet.Controls.CheckSignStyle checkSignStyle3 = new PureComponents.EntrySet.Controls.CheckSignStyle();
      PureComponents.EntrySet.Controls.CheckBoxLabelStyle checkBoxLabelStyle3 = new PureComponents.EntrySet.Controls.CheckBoxLabelStyle();
      PureComponents.EntrySet.Controls.ContainerPanelStyle containerPanelStyle3 = new PureComponents.EntrySet.Controls.ContainerPanelStyle();
      PureComponents.EntrySet.Controls.LabelStyle labelStyle3 = new PureComponents.EntrySet.Controls.LabelStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCreateTorrent));
      gbSelectSource = new PureComponents.EntrySet.Controls.Label();
      containerPanel1 = new PureComponents.EntrySet.Controls.ContainerPanel();
      btnOpenFolder = new PureComponents.EntrySet.Controls.Button();
      btnOpenFile = new PureComponents.EntrySet.Controls.Button();
      tbSource = new PureComponents.EntrySet.Controls.EditBox();
      gbTorrProps = new PureComponents.EntrySet.Controls.Label();
      containerPanel2 = new PureComponents.EntrySet.Controls.ContainerPanel();
      lbName = new System.Windows.Forms.Label();
      tbName = new PureComponents.EntrySet.Controls.EditBox();
      lbAuthor = new System.Windows.Forms.Label();
      tbAuthor = new PureComponents.EntrySet.Controls.EditBox();
      lbComments = new System.Windows.Forms.Label();
      tbComments = new PureComponents.EntrySet.Controls.EditBox();
      rebTrackers = new PureComponents.EntrySet.Controls.RichEditBox();
      lbTrackers = new System.Windows.Forms.Label();
      pictureBox1 = new System.Windows.Forms.PictureBox();
      pictureBox2 = new System.Windows.Forms.PictureBox();
      folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
      openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      chkStartSeeding = new PureComponents.EntrySet.Controls.CheckBox();
      chkPreserveOrder = new PureComponents.EntrySet.Controls.CheckBox();
      chkPrivate = new PureComponents.EntrySet.Controls.CheckBox();
      containerPanel3 = new PureComponents.EntrySet.Controls.ContainerPanel();
      gbOther = new PureComponents.EntrySet.Controls.Label();
      progressBar = new TalbeRa.Component.PersonalizableProgressBar();
      ((System.ComponentModel.ISupportInitialize)(gbSelectSource)).BeginInit();
      containerPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(btnOpenFolder)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(btnOpenFile)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(tbSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(gbTorrProps)).BeginInit();
      containerPanel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(tbName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(tbAuthor)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(tbComments)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(rebTrackers)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
      containerPanel3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(gbOther)).BeginInit();
      SuspendLayout();
      // 
      // gbSelectSource
      // 
      gbSelectSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbSelectSource.BackColor = Color.Transparent;
      gbSelectSource.ForeColor = Color.FromArgb(64, 64, 65);
      gbSelectSource.Location = new Point(12, 12);
      gbSelectSource.Name = "gbSelectSource";
      gbSelectSource.Size = new Size(515, 25);
      labelStyle1.BackColor = Color.FromArgb(198, 231, 144);
      labelStyle1.BorderColor = Color.FromArgb(255, 255, 255);
      labelStyle1.FadeColor = Color.FromArgb(70, 178, 205);
      labelStyle1.FillStyle = PureComponents.EntrySet.FillStyle.VerticalFading;
      labelStyle1.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      labelStyle1.ForeColor = Color.FromArgb(64, 64, 65);
      gbSelectSource.Style = labelStyle1;
      gbSelectSource.TabIndex = 19;
      gbSelectSource.TabStop = false;
      gbSelectSource.Text = "Select source";
      gbSelectSource.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // containerPanel1
      // 
      containerPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      containerPanel1.Border = PureComponents.EntrySet.Controls.ContainerPanelBorder.None;
      containerPanel1.Controls.Add(btnOpenFolder);
      containerPanel1.Controls.Add(btnOpenFile);
      containerPanel1.Controls.Add(tbSource);
      containerPanel1.Location = new Point(12, 37);
      containerPanel1.LockSubcontrols = true;
      containerPanel1.Name = "containerPanel1";
      containerPanel1.Size = new Size(515, 78);
      containerPanelStyle1.BackColor = Color.White;
      containerPanel1.Style = containerPanelStyle1;
      containerPanel1.TabIndex = 20;
      // 
      // btnOpenFolder
      // 
      btnOpenFolder.Description = null;
      btnOpenFolder.DialogResult = DialogResult.None;
      btnOpenFolder.Location = new Point(410, 46);
      btnOpenFolder.Name = "btnOpenFolder";
      btnOpenFolder.Size = new Size(90, 23);
      buttonStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      btnOpenFolder.Style = buttonStyle1;
      btnOpenFolder.TabIndex = 25;
      btnOpenFolder.Text = "Choose folder";
      btnOpenFolder.Click += new EventHandler(btnOpenFolder_Click);
      // 
      // btnOpenFile
      // 
      btnOpenFile.Description = null;
      btnOpenFile.DialogResult = DialogResult.None;
      btnOpenFile.Location = new Point(329, 46);
      btnOpenFile.Name = "btnOpenFile";
      btnOpenFile.Size = new Size(75, 23);
      buttonStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      btnOpenFile.Style = buttonStyle2;
      btnOpenFile.TabIndex = 24;
      btnOpenFile.Text = "Choose file";
      btnOpenFile.Click += new EventHandler(btnOpenFile_Click);
      // 
      // tbSource
      // 
      tbSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbSource.AutoCompleteMode = AutoCompleteMode.None;
      tbSource.AutoCompleteSource = AutoCompleteSource.None;
      tbSource.Description = null;
      tbSource.HintText = "";
      tbSource.LeftMark.Style = markStyle1;
      tbSource.Location = new Point(15, 15);
      tbSource.MaskInputChar = '\0';
      tbSource.MaxLength = 1;
      tbSource.Name = "tbSource";
      tbSource.ReadOnly = true;
      tbSource.RightMark.Style = markStyle2;
      screenTip1.BackColor = Color.WhiteSmoke;
      screenTip1.BorderColor = Color.DarkGray;
      screenTip1.FadeColor = Color.White;
      screenTip1.Font = new Font("Microsoft Sans Serif", 8.25F);
      screenTip1.ForeColor = Color.Black;
      tbSource.ScreenTip = screenTip1;
      tbSource.Size = new Size(485, 22);
      tbSource.StickyLabel = stickyLabel1;
      editBoxStyle1.BackColor = Color.FromArgb(221, 240, 247);
      editBoxStyle1.BorderColor = Color.FromArgb(88, 171, 201);
      editBoxStyle1.FillStyle = PureComponents.EntrySet.FillStyle.Flat;
      editBoxStyle1.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      editBoxStyle1.ForeColor = Color.FromArgb(64, 64, 65);
      controlProgressStyle1.BackColor = Color.FromArgb(187, 220, 187);
      controlProgressStyle1.FadeColor = Color.White;
      editBoxStyle1.ProgressStyle = controlProgressStyle1;
      tbSource.Style = editBoxStyle1;
      tbSource.TabIndex = 22;
      // 
      // gbTorrProps
      // 
      gbTorrProps.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbTorrProps.BackColor = Color.Transparent;
      gbTorrProps.ForeColor = Color.FromArgb(64, 64, 65);
      gbTorrProps.Location = new Point(12, 121);
      gbTorrProps.Name = "gbTorrProps";
      gbTorrProps.Size = new Size(515, 24);
      labelStyle2.BackColor = Color.FromArgb(198, 231, 144);
      labelStyle2.BorderColor = Color.FromArgb(255, 255, 255);
      labelStyle2.FadeColor = Color.FromArgb(70, 178, 205);
      labelStyle2.FillStyle = PureComponents.EntrySet.FillStyle.VerticalFading;
      labelStyle2.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      labelStyle2.ForeColor = Color.FromArgb(64, 64, 65);
      gbTorrProps.Style = labelStyle2;
      gbTorrProps.TabIndex = 21;
      gbTorrProps.TabStop = false;
      gbTorrProps.Text = "Torrent properties";
      gbTorrProps.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // containerPanel2
      // 
      containerPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      containerPanel2.Border = PureComponents.EntrySet.Controls.ContainerPanelBorder.None;
      containerPanel2.Controls.Add(lbName);
      containerPanel2.Controls.Add(tbName);
      containerPanel2.Controls.Add(lbAuthor);
      containerPanel2.Controls.Add(tbAuthor);
      containerPanel2.Controls.Add(lbComments);
      containerPanel2.Controls.Add(tbComments);
      containerPanel2.Controls.Add(rebTrackers);
      containerPanel2.Controls.Add(lbTrackers);
      containerPanel2.Location = new Point(12, 146);
      containerPanel2.Name = "containerPanel2";
      containerPanel2.Size = new Size(515, 200);
      containerPanelStyle2.BackColor = Color.White;
      containerPanel2.Style = containerPanelStyle2;
      containerPanel2.TabIndex = 22;
      // 
      // lbName
      // 
      lbName.AutoSize = true;
      lbName.BackColor = Color.White;
      lbName.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      lbName.ForeColor = Color.FromArgb(64, 64, 65);
      lbName.Location = new Point(13, 13);
      lbName.Name = "lbName";
      lbName.Size = new Size(42, 16);
      lbName.TabIndex = 28;
      lbName.Text = "Name";
      // 
      // tbName
      // 
      tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbName.AutoCompleteMode = AutoCompleteMode.None;
      tbName.AutoCompleteSource = AutoCompleteSource.None;
      tbName.Description = null;
      tbName.HintText = "";
      tbName.LeftMark.Style = markStyle3;
      tbName.Location = new Point(90, 10);
      tbName.MaskInputChar = '\0';
      tbName.MaxLength = 255;
      tbName.Name = "tbName";
      tbName.RightMark.Style = markStyle4;
      screenTip2.BackColor = Color.WhiteSmoke;
      screenTip2.BorderColor = Color.DarkGray;
      screenTip2.FadeColor = Color.White;
      screenTip2.Font = new Font("Microsoft Sans Serif", 8.25F);
      screenTip2.ForeColor = Color.Black;
      tbName.ScreenTip = screenTip2;
      tbName.Size = new Size(410, 22);
      tbName.StickyLabel = stickyLabel2;
      editBoxStyle2.BackColor = Color.FromArgb(221, 240, 247);
      editBoxStyle2.BorderColor = Color.FromArgb(88, 171, 201);
      editBoxStyle2.FillStyle = PureComponents.EntrySet.FillStyle.Flat;
      editBoxStyle2.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      editBoxStyle2.ForeColor = Color.FromArgb(64, 64, 65);
      controlProgressStyle2.BackColor = Color.FromArgb(187, 220, 187);
      controlProgressStyle2.FadeColor = Color.White;
      editBoxStyle2.ProgressStyle = controlProgressStyle2;
      tbName.Style = editBoxStyle2;
      tbName.TabIndex = 27;
      // 
      // lbAuthor
      // 
      lbAuthor.AutoSize = true;
      lbAuthor.BackColor = Color.White;
      lbAuthor.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      lbAuthor.ForeColor = Color.FromArgb(64, 64, 65);
      lbAuthor.Location = new Point(13, 41);
      lbAuthor.Name = "lbAuthor";
      lbAuthor.Size = new Size(46, 16);
      lbAuthor.TabIndex = 26;
      lbAuthor.Text = "Author";
      // 
      // tbAuthor
      // 
      tbAuthor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbAuthor.AutoCompleteMode = AutoCompleteMode.None;
      tbAuthor.AutoCompleteSource = AutoCompleteSource.None;
      tbAuthor.Description = null;
      tbAuthor.HintText = "";
      tbAuthor.LeftMark.Style = markStyle5;
      tbAuthor.Location = new Point(90, 38);
      tbAuthor.MaskInputChar = '\0';
      tbAuthor.MaxLength = 255;
      tbAuthor.Name = "tbAuthor";
      tbAuthor.RightMark.Style = markStyle6;
      screenTip3.BackColor = Color.WhiteSmoke;
      screenTip3.BorderColor = Color.DarkGray;
      screenTip3.FadeColor = Color.White;
      screenTip3.Font = new Font("Microsoft Sans Serif", 8.25F);
      screenTip3.ForeColor = Color.Black;
      tbAuthor.ScreenTip = screenTip3;
      tbAuthor.Size = new Size(410, 22);
      tbAuthor.StickyLabel = stickyLabel3;
      editBoxStyle3.BackColor = Color.FromArgb(221, 240, 247);
      editBoxStyle3.BorderColor = Color.FromArgb(88, 171, 201);
      editBoxStyle3.FillStyle = PureComponents.EntrySet.FillStyle.Flat;
      editBoxStyle3.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      editBoxStyle3.ForeColor = Color.FromArgb(64, 64, 65);
      controlProgressStyle3.BackColor = Color.FromArgb(187, 220, 187);
      controlProgressStyle3.FadeColor = Color.White;
      editBoxStyle3.ProgressStyle = controlProgressStyle3;
      tbAuthor.Style = editBoxStyle3;
      tbAuthor.TabIndex = 25;
      // 
      // lbComments
      // 
      lbComments.AutoSize = true;
      lbComments.BackColor = Color.White;
      lbComments.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      lbComments.ForeColor = Color.FromArgb(64, 64, 65);
      lbComments.Location = new Point(13, 170);
      lbComments.Name = "lbComments";
      lbComments.Size = new Size(71, 16);
      lbComments.TabIndex = 23;
      lbComments.Text = "Comments";
      // 
      // tbComments
      // 
      tbComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbComments.AutoCompleteMode = AutoCompleteMode.None;
      tbComments.AutoCompleteSource = AutoCompleteSource.None;
      tbComments.Description = null;
      tbComments.HintText = "";
      tbComments.LeftMark.Style = markStyle7;
      tbComments.Location = new Point(90, 167);
      tbComments.MaskInputChar = '\0';
      tbComments.MaxLength = 255;
      tbComments.Name = "tbComments";
      tbComments.RightMark.Style = markStyle8;
      screenTip4.BackColor = Color.WhiteSmoke;
      screenTip4.BorderColor = Color.DarkGray;
      screenTip4.FadeColor = Color.White;
      screenTip4.Font = new Font("Microsoft Sans Serif", 8.25F);
      screenTip4.ForeColor = Color.Black;
      tbComments.ScreenTip = screenTip4;
      tbComments.Size = new Size(410, 22);
      tbComments.StickyLabel = stickyLabel4;
      editBoxStyle4.BackColor = Color.FromArgb(221, 240, 247);
      editBoxStyle4.BorderColor = Color.FromArgb(88, 171, 201);
      editBoxStyle4.FillStyle = PureComponents.EntrySet.FillStyle.Flat;
      editBoxStyle4.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      editBoxStyle4.ForeColor = Color.FromArgb(64, 64, 65);
      controlProgressStyle4.BackColor = Color.FromArgb(187, 220, 187);
      controlProgressStyle4.FadeColor = Color.White;
      editBoxStyle4.ProgressStyle = controlProgressStyle4;
      tbComments.Style = editBoxStyle4;
      tbComments.TabIndex = 21;
      // 
      // rebTrackers
      // 
      rebTrackers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      rebTrackers.Cursor = Cursors.IBeam;
      rebTrackers.Description = null;
      rebTrackers.Location = new Point(90, 66);
      rebTrackers.Name = "rebTrackers";
      screenTip5.BackColor = Color.WhiteSmoke;
      screenTip5.BorderColor = Color.DarkGray;
      screenTip5.FadeColor = Color.White;
      screenTip5.Font = new Font("Microsoft Sans Serif", 8.25F);
      screenTip5.ForeColor = Color.Black;
      rebTrackers.ScreenTip = screenTip5;
      rebTrackers.Size = new Size(410, 95);
      rebTrackers.StickyLabel = stickyLabel5;
      richEditBoxStyle1.BackColor = Color.FromArgb(221, 240, 247);
      richEditBoxStyle1.BorderColor = Color.FromArgb(88, 171, 201);
      richEditBoxStyle1.FillStyle = PureComponents.EntrySet.FillStyle.Flat;
      richEditBoxStyle1.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      rebTrackers.Style = richEditBoxStyle1;
      rebTrackers.TabIndex = 19;
      rebTrackers.TextFormatted = "";
      // 
      // lbTrackers
      // 
      lbTrackers.AutoSize = true;
      lbTrackers.BackColor = Color.White;
      lbTrackers.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      lbTrackers.ForeColor = Color.FromArgb(64, 64, 65);
      lbTrackers.Location = new Point(12, 66);
      lbTrackers.Name = "lbTrackers";
      lbTrackers.Size = new Size(58, 16);
      lbTrackers.TabIndex = 7;
      lbTrackers.Text = "Trackers";
      // 
      // pictureBox1
      // 
      pictureBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      pictureBox1.BackColor = Color.Transparent;
      pictureBox1.Cursor = Cursors.Hand;
      pictureBox1.Image = UltraTorrent.Properties.Resources.ok;
      pictureBox1.Location = new Point(454, 491);
      pictureBox1.Name = "pictureBox1";
      pictureBox1.Size = new Size(73, 26);
      pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
      pictureBox1.TabIndex = 21;
      pictureBox1.TabStop = false;
      pictureBox1.Click += new EventHandler(pictureBox1_Click);
      // 
      // pictureBox2
      // 
      pictureBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      pictureBox2.BackColor = Color.Transparent;
      pictureBox2.Cursor = Cursors.Hand;
      pictureBox2.Image = UltraTorrent.Properties.Resources.cancel;
      pictureBox2.Location = new Point(375, 491);
      pictureBox2.Name = "pictureBox2";
      pictureBox2.Size = new Size(73, 26);
      pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
      pictureBox2.TabIndex = 25;
      pictureBox2.TabStop = false;
      pictureBox2.Click += new EventHandler(pictureBox2_Click);
      // 
      // folderBrowserDialog1
      // 
      folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
      folderBrowserDialog1.ShowNewFolderButton = false;
      // 
      // openFileDialog1
      // 
      openFileDialog1.FileName = "openFileDialog1";
      // 
      // chkStartSeeding
      // 
      chkStartSeeding.Description = null;
      chkStartSeeding.Location = new Point(11, 15);
      chkStartSeeding.Name = "chkStartSeeding";
      chkStartSeeding.Size = new Size(93, 20);
      checkSignStyle1.BackColor = Color.FromArgb(119, 229, 239);
      checkSignStyle1.BorderColor = Color.FromArgb(65, 195, 225);
      checkBoxStyle1.CheckStyle = checkSignStyle1;
      checkBoxLabelStyle1.Font = new Font("Arial", 8.25F);
      checkBoxLabelStyle1.ForeColor = Color.FromArgb(64, 64, 65);
      checkBoxStyle1.LabelStyle = checkBoxLabelStyle1;
      chkStartSeeding.Style = checkBoxStyle1;
      chkStartSeeding.TabIndex = 19;
      chkStartSeeding.Tag = "";
      chkStartSeeding.Text = "Start seeding";
      // 
      // chkPreserveOrder
      // 
      chkPreserveOrder.Description = null;
      chkPreserveOrder.Location = new Point(11, 41);
      chkPreserveOrder.Name = "chkPreserveOrder";
      chkPreserveOrder.Size = new Size(120, 20);
      checkSignStyle2.BackColor = Color.FromArgb(119, 229, 239);
      checkSignStyle2.BorderColor = Color.FromArgb(65, 195, 225);
      checkBoxStyle2.CheckStyle = checkSignStyle2;
      checkBoxLabelStyle2.Font = new Font("Arial", 8.25F);
      checkBoxLabelStyle2.ForeColor = Color.FromArgb(64, 64, 65);
      checkBoxStyle2.LabelStyle = checkBoxLabelStyle2;
      chkPreserveOrder.Style = checkBoxStyle2;
      chkPreserveOrder.TabIndex = 20;
      chkPreserveOrder.Tag = "";
      chkPreserveOrder.Text = "Preserve file order";
      // 
      // chkPrivate
      // 
      chkPrivate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      chkPrivate.Description = null;
      chkPrivate.Location = new Point(408, 15);
      chkPrivate.Name = "chkPrivate";
      chkPrivate.Size = new Size(92, 20);
      checkSignStyle3.BackColor = Color.FromArgb(119, 229, 239);
      checkSignStyle3.BorderColor = Color.FromArgb(65, 195, 225);
      checkBoxStyle3.CheckStyle = checkSignStyle3;
      checkBoxLabelStyle3.Font = new Font("Arial", 8.25F);
      checkBoxLabelStyle3.ForeColor = Color.FromArgb(64, 64, 65);
      checkBoxStyle3.LabelStyle = checkBoxLabelStyle3;
      chkPrivate.Style = checkBoxStyle3;
      chkPrivate.TabIndex = 21;
      chkPrivate.Tag = "";
      chkPrivate.Text = "Private torrent";
      // 
      // containerPanel3
      // 
      containerPanel3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      containerPanel3.Border = PureComponents.EntrySet.Controls.ContainerPanelBorder.None;
      containerPanel3.Controls.Add(chkPrivate);
      containerPanel3.Controls.Add(chkPreserveOrder);
      containerPanel3.Controls.Add(chkStartSeeding);
      containerPanel3.Location = new Point(12, 377);
      containerPanel3.LockSubcontrols = true;
      containerPanel3.Name = "containerPanel3";
      containerPanel3.Size = new Size(515, 76);
      containerPanelStyle3.BackColor = Color.White;
      containerPanel3.Style = containerPanelStyle3;
      containerPanel3.TabIndex = 24;
      // 
      // gbOther
      // 
      gbOther.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbOther.BackColor = Color.Transparent;
      gbOther.ForeColor = Color.FromArgb(64, 64, 65);
      gbOther.Location = new Point(12, 352);
      gbOther.Name = "gbOther";
      gbOther.Size = new Size(515, 25);
      labelStyle3.BackColor = Color.FromArgb(198, 231, 144);
      labelStyle3.BorderColor = Color.FromArgb(255, 255, 255);
      labelStyle3.FadeColor = Color.FromArgb(70, 178, 205);
      labelStyle3.FillStyle = PureComponents.EntrySet.FillStyle.VerticalFading;
      labelStyle3.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      labelStyle3.ForeColor = Color.FromArgb(64, 64, 65);
      gbOther.Style = labelStyle3;
      gbOther.TabIndex = 23;
      gbOther.TabStop = false;
      gbOther.Text = "Other";
      gbOther.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // progressBar
      // 
      progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      progressBar.ColorBackGround = Color.White;
      progressBar.ColorBarBorder = Color.FromArgb(198, 231, 144);
      progressBar.ColorBarCenter = Color.FromArgb(70, 178, 205);
      progressBar.ColorBorderIn = Color.FromArgb(239, 239, 239);
      progressBar.ColorBorderOut = Color.FromArgb(104, 104, 104);
      progressBar.ColorBorderShadow = Color.FromArgb(190, 190, 190);
      progressBar.ColorText = Color.Black;
      progressBar.GradientStyle = TalbeRa.Component.GradientMode.Vertical;
      progressBar.Location = new Point(12, 459);
      progressBar.Name = "progressBar";
      progressBar.Position = 0;
      progressBar.PositionMax = 100;
      progressBar.PositionMin = 0;
      progressBar.Size = new Size(515, 26);
      progressBar.SteepDistance = 0;
      progressBar.SteepWidth = 1;
      progressBar.TabIndex = 26;
      // 
      // FormCreateTorrent
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.White;
      ClientSize = new Size(539, 529);
      Controls.Add(progressBar);
      Controls.Add(pictureBox2);
      Controls.Add(pictureBox1);
      Controls.Add(gbOther);
      Controls.Add(containerPanel3);
      Controls.Add(gbTorrProps);
      Controls.Add(containerPanel2);
      Controls.Add(gbSelectSource);
      Controls.Add(containerPanel1);
      Icon = ((Icon)(resources.GetObject("$this.Icon")));
      MaximizeBox = false;
      MinimizeBox = false;
      MinimumSize = new Size(555, 505);
      Name = "FormCreateTorrent";
      StartPosition = FormStartPosition.CenterScreen;
      Text = "UltraTorrent - Create torrent";
      ((System.ComponentModel.ISupportInitialize)(gbSelectSource)).EndInit();
      containerPanel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(btnOpenFolder)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(btnOpenFile)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(tbSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(gbTorrProps)).EndInit();
      containerPanel2.ResumeLayout(false);
      containerPanel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(tbName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(tbAuthor)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(tbComments)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(rebTrackers)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
      containerPanel3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(gbOther)).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }

    void CreateTorrent()
    {
      if (EnsureFields())
      {
        try
        {
          progressBar.Position = 0;

          TorrentCreator torrentCreator = new TorrentCreator();
          torrentCreator.Comment = tbComments.Text.Trim();
          // For example, the author "tester" gives "tester (" plus VersionInfo.ClientVersion plus
          // ")". An empty author still produces the space and the version in parentheses.
          torrentCreator.CreatedBy = string.Format("{0} ({1})", tbAuthor.Text.Trim(), VersionInfo.ClientVersion);
          torrentCreator.Private = chkPrivate.Checked;
          torrentCreator.Path = tbSource.Text.Trim();
          // Path is set before this call because the recommended piece size is worked out from the
          // source's size.
          torrentCreator.PieceLength = torrentCreator.RecommendedPieceSize();
          
          // trackers list
          string trackersFmt = rebTrackers.TextFormatted;
          if (!string.IsNullOrEmpty(trackersFmt))
          {
            List<string> trackerList = new List<string>();
            // The split is on CR and LF as separate characters, so "a\r\nb" gives "a", "", "b".
            // The empty entry is dropped below, but lines are not trimmed, so a line holding only
            // spaces is kept as a tracker.
            string[] lines = trackersFmt.Split(Environment.NewLine.ToCharArray());
            foreach (string line in lines)
            {
              if (!string.IsNullOrEmpty(line)) trackerList.Add(line);
            }
            if (trackerList.Count > 0)
            {
              // All trackers go into one announce tier as a single list, so there is no per-line
              // tiering.
              torrentCreator.Announces.Add(trackerList);
            }
          }

          progressBar.Position = 50;
          // With a path of C:\T and the name "movie", the target is C:\T\movie.torrent. Unlike the
          // other fields, the name is not trimmed, so any spaces around it end up in the file
          // name.
          string target = string.Format("{0}\\{1}.torrent", Settings.TorrentsCreatedPath, tbName.Text);
          torrentCreator.Create(target);
          torrentCreator = null;

          progressBar.Position = 100;
          // Seeding depends on Owner being a GUITorrent. If it is not, the resulting exception is
          // shown by the catch below.
          if (chkStartSeeding.Checked)
          {
            (Owner as GUITorrent).DownloadControl.AddDownloadExternal(target);
          }

        }
        catch (Exception ex)
        {
          // Errors from creating, writing or adding the torrent are shown in a message box, and
          // the form stays open so the user can retry.
          MsgBox.Show(ex.Message, "UltraTorrent - Create torrent", MsgBox.Buttons.OK, Settings.DialogStyle);
        }
      }
      else
      {
        MsgBox.Show(Program.LanguageManager.GetElement("msgInvalidParams", "Invalid input parameters").Value, "UltraTorrent - Create torrent", MsgBox.Buttons.OK, Settings.DialogStyle);
      }
    }

    bool EnsureFields()
    {
      // Only the name and the source are required. Author, comments and trackers may be empty.
      if (tbName.Text.Trim().Length <= 0) // name is critical
      {
        return false;
      }
      if (tbSource.Text.Trim().Length <= 0) // source is critical
      {
        return false;
      }
      return true;
    }

    private void pictureBox2_Click(object sender, EventArgs e)
    {
      // Closes the form without creating anything.
      Close();
    }

    private void pictureBox1_Click(object sender, EventArgs e)
    {
      CreateTorrent();
    }

    private void btnOpenFolder_Click(object sender, EventArgs e)
    {
      if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
      {
        // The source box is read-only, so this handler and the file handler are how the source
        // path gets filled in.
        tbSource.Text = folderBrowserDialog1.SelectedPath;
      }
    }

    private void btnOpenFile_Click(object sender, EventArgs e)
    {
      if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
      {
        tbSource.Text = openFileDialog1.FileName;
      }
    }
  }
}
