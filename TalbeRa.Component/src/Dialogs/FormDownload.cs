/*
 * Downloads one URL into the temp folder inside a dialog that shows progress. The download starts
 * only from the Shown handler, and only when StartDownload was called or AutoStartDownload is set.
 * DownloadFileAsync is started on the UI thread, so WebClient raises its progress and completion
 * events there and the handlers update controls directly. Closing the form cancels a running
 * download, and the completion handler then returns without starting anything. On success the file
 * can be started and the whole process ended.
 */
namespace TalbeRa.Component.Dialogs
{
    #region using

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Windows.Forms;

    using TalbeRa.Formatting;
    #endregion using

    /// <summary>
    /// Modal download of the file at Url into the temp folder, with its progress; when the file is
    /// complete it is started (AutoStartProcess) and the application ends (AutoCloseApp).
    /// </summary>
    public class FormDownload : Form
    {
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar pgbDownload;
        private WebClient _Client;
        private Style _Style;
        private string _Url;
        private string _FilePath;
        private bool _AutoStartDownload;
        private bool _AutoStartProcess;
        private bool _AutoCloseApp;
        private bool _StartRequested;

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.pgbDownload = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Text = "Connecting...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pgbDownload
            // 
            this.pgbDownload.Name = "pgbDownload";
            this.pgbDownload.Maximum = 100;
            // 
            // FormDownload
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pgbDownload);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDownload";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.FormDownload_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDownload_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion InitializeComponent

        public FormDownload(Style style)
        {
            InitializeComponent();

            // A null style falls back to the default Style, so the layout below always has sizes
            // and colours.
            this._Style = style == null ? new Style() : style;
            this.initialize();
        }

        /// <summary>
        /// Address of the file to download
        /// </summary>
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        /// <summary>
        /// Starts the download as soon as the form is shown, without StartDownload
        /// </summary>
        public bool AutoStartDownload
        {
            get { return _AutoStartDownload; }
            set { _AutoStartDownload = value; }
        }

        /// <summary>
        /// Starts the downloaded file
        /// </summary>
        public bool AutoStartProcess
        {
            get { return _AutoStartProcess; }
            set { _AutoStartProcess = value; }
        }

        /// <summary>
        /// Ends the application once the download is complete
        /// </summary>
        public bool AutoCloseApp
        {
            get { return _AutoCloseApp; }
            set { _AutoCloseApp = value; }
        }

        private void initialize()
        {
            BackColor = this._Style.PrimaryBackColor;
            ForeColor = this._Style.ForeColor;
            Font = this._Style.SelectedFont;

            int width = this._Style.MinWidth;
            lblStatus.Font = this._Style.SelectedFont;
            lblStatus.ForeColor = this._Style.ForeColor;
            // The label sits one Space in from the top-left corner, is MinWidth wide and is one
            // font height plus 4 pixels tall.
            lblStatus.Bounds = new Rectangle(this._Style.Space.Width, this._Style.Space.Height, width, this._Style.SelectedFont.Height + 4);
            pgbDownload.Bounds = new Rectangle(lblStatus.Left, lblStatus.Bottom + this._Style.Space.Height / 2, width, 20);
            // With Space 10×10 and MinWidth 300, the label spans x 10–310 and the client area is
            // 320 wide.
            ClientSize = new Size(lblStatus.Right + this._Style.Space.Width, pgbDownload.Bottom + this._Style.Space.Height);
        }

        /// <summary>
        /// Shows the form and downloads the file; returns when the form closes
        /// </summary>
        public void StartDownload()
        {
            // Set before ShowDialog because Shown fires inside that call and checks this flag.
            this._StartRequested = true;
            this.ShowDialog();
        }

        private void FormDownload_Shown(object sender, EventArgs e)
        {
            // A form shown by other means without either flag stays idle, showing "Connecting...".
            if (!this._AutoStartDownload && !this._StartRequested) return;

            Uri uri = new Uri(this._Url);
            this._FilePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(uri.LocalPath));
            this._Client = new WebClient();
            this._Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.client_DownloadProgressChanged);
            this._Client.DownloadFileCompleted += new AsyncCompletedEventHandler(this.client_DownloadFileCompleted);
            this._Client.DownloadFileAsync(uri, this._FilePath);
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressBar.Value throws outside its 0–100 range, so the percentage is clamped
            // before it is assigned.
            pgbDownload.Value = Math.Min(Math.Max(e.ProgressPercentage, 0), 100);
            // The {0:fs} format is handled by SizeFormatProvider; WebClient reports
            // TotalBytesToReceive as -1 when the server sends no length.
            lblStatus.Text = string.Format(new SizeFormatProvider(), "{0:fs} / {1:fs}", e.BytesReceived, e.TotalBytesToReceive);
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Cancelled: the user closed the form, nothing is started.
            if (e.Cancelled) return;

            // A failed download is reported and the form closes without starting the file or
            // ending the application.
            if (e.Error != null)
            {
                MsgBox.Show(this, "Download failed: " + e.Error.Message, Text, MsgBox.Buttons.OK, "Error", null, this._Style);
                this.Close();
                return;
            }

            if (this._AutoStartProcess) Process.Start(this._FilePath);
            this.Close();
            // The form is closed first; Environment.Exit then ends the process with exit code 0,
            // whatever other windows are open.
            if (this._AutoCloseApp) Environment.Exit(0);
        }

        private void FormDownload_FormClosing(object sender, FormClosingEventArgs e)
        {
            // CancelAsync makes WebClient raise DownloadFileCompleted with Cancelled set, which
            // the completion handler ignores.
            if (this._Client != null && this._Client.IsBusy) this._Client.CancelAsync();
        }
    }
}
