/*
 * Builds the sign-up form at run time from RegistrationParams. Optional fields are appended to two
 * parallel lists, one of labels and one of fields, and these are laid out as rows in the order
 * they were added. Register copies the field values into RegistrationManager and starts the
 * request; RegistrationExecuted later hands back a status code, which picks the message and, on
 * success, closes the form. The username and email boxes each run an availability check on a
 * BackgroundWorker when the user leaves them. Both checks write to the same message label.
 */
namespace TalbeRa.Component.Dialogs
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using TalbeRa.Component;
    using TalbeRa.Net;
    #endregion using

    /// <summary>
    /// Sign-up dialog opened by FormLogin, which it shows again when it closes. Username, password
    /// and email are always asked, birth date, gender and location when the params ask for them.
    /// Leaving the username or email field asks Url + UsernameSuffix / EmailSuffix whether it is
    /// free ("200"); Register sends the fields through RegistrationManager ("200" = registered).
    /// </summary>
    public class FormRegistration : Form
    {
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblBornDate;
        private System.Windows.Forms.Label lblGender;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.DateTimePicker dtpBornDate;
        private System.Windows.Forms.ComboBox cmbGender;
        private System.Windows.Forms.ComboBox cmbLocation;
        private System.Windows.Forms.Button btnRegister;
        /// <summary>
        /// Created in InitializeComponent, which also subscribes its RegistrationExecuted event;
        /// initialize must set its WebServiceUrl before any Register click.
        /// </summary>
        private RegistrationManager registrationManager;
        private RegistrationParams _RParams;
        private Style _Style;
        /// <summary>
        /// Message boxes use this style; when no separate msgboxStyle is given, it is the dialog's
        /// own style.
        /// </summary>
        private Style _MsgboxStyle;

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.dtpBornDate = new System.Windows.Forms.DateTimePicker();
            this.cmbGender = new System.Windows.Forms.ComboBox();
            this.cmbLocation = new System.Windows.Forms.ComboBox();
            this.registrationManager = new TalbeRa.Component.RegistrationManager();
            this.SuspendLayout();
            // 
            // txtUsername, txtPassword, txtEmail
            // 
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.MaxLength = 32;
            this.txtUsername.Leave += new System.EventHandler(this.txtUsername_Leave);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.MaxLength = 16;
            this.txtPassword.PasswordChar = '*';
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Leave += new System.EventHandler(this.txtEmail_Leave);
            // 
            // dtpBornDate: unchecked = no birth date sent
            // 
            this.dtpBornDate.Name = "dtpBornDate";
            this.dtpBornDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpBornDate.ShowCheckBox = true;
            this.dtpBornDate.Checked = false;
            // 
            // cmbGender, cmbLocation: no selection = nothing sent
            // 
            this.cmbGender.Name = "cmbGender";
            this.cmbGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGender.Items.AddRange(new object[] { "Male", "Female" });
            this.cmbLocation.Name = "cmbLocation";
            this.cmbLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocation.DisplayMember = "Region";
            // 
            // registrationManager
            // 
            this.registrationManager.RegistrationExecuted += new TalbeRa.Component.RegistrationManager.RegistrationExecutedEventHandler(this.registrationManager_RegistrationExecuted);
            // 
            // FormRegistration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegistration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormRegistration_FormClosed);
            this.ResumeLayout(false);
        }
        #endregion InitializeComponent

        public FormRegistration(RegistrationParams rParams, Style style, Style msgboxStyle)
        {
            InitializeComponent();

            this._RParams = rParams;
            this._Style = style == null ? new Style() : style;
            this._MsgboxStyle = msgboxStyle == null ? this._Style : msgboxStyle;
            this.initialize();
        }

        private void initialize()
        {
            this.registrationManager.WebServiceUrl = this._RParams.Url + this._RParams.RegistrationSuffix;

            this.SuspendLayout();

            BackColor = this._Style.PrimaryBackColor;
            ForeColor = this._Style.ForeColor;
            // A Title of "Example" gives "Example - Registration"; an empty Title gives just
            // "Registration".
            Text = this._RParams.Title + (this._RParams.Title == "" ? "" : " - ") + "Registration";
            if (!string.IsNullOrEmpty(this._RParams.FormIcon))
            {
                ShowIcon = true;
                Icon = this._Style.GetIconResource(this._RParams.FormIcon);
            }

            // Entry i of labels and entry i of fields belong together; the layout loop pairs them
            // by index, so each label must be added together with its field.
            List<Label> labels = new List<Label>();
            List<Control> fields = new List<Control>();
            labels.Add(lblUsername = MsgBox.CreateLabel("Username", this._Style));
            fields.Add(txtUsername);
            labels.Add(lblPassword = MsgBox.CreateLabel("Password", this._Style));
            fields.Add(txtPassword);
            labels.Add(lblEmail = MsgBox.CreateLabel("Email", this._Style));
            fields.Add(txtEmail);
            if (this._RParams.DateYes)
            {
                // The picker starts at the latest allowed birth date and cannot be moved past it.
                dtpBornDate.Value = this._RParams.MaxDate;
                dtpBornDate.MaxDate = this._RParams.MaxDate;
                labels.Add(lblBornDate = MsgBox.CreateLabel("Birth date", this._Style));
                fields.Add(dtpBornDate);
            }
            if (this._RParams.GenderYes)
            {
                labels.Add(lblGender = MsgBox.CreateLabel("Gender", this._Style));
                fields.Add(cmbGender);
            }
            if (this._RParams.LocationYes)
            {
                // The combo shows each Location through its Region property, as set by
                // DisplayMember, and SelectedItem returns the Location object itself.
                foreach (Location location in TalbeRa.Component.Location.InstalledLocations) cmbLocation.Items.Add(location);
                labels.Add(lblLocation = MsgBox.CreateLabel("Location", this._Style));
                fields.Add(cmbLocation);
            }

            int labelWidth = 0;
            // The label column is as wide as the widest label, so every field starts at the same
            // x.
            foreach (Label l in labels) labelWidth = Math.Max(labelWidth, l.Width);

            int top = this._Style.Space.Height;
            for (int i = 0; i < fields.Count; i++)
            {
                fields[i].Font = this._Style.SelectedFont;
                fields[i].ForeColor = this._Style.ForeColor;
                // Fields start two Spaces plus the label width from the left and are 200 wide;
                // with Space 10 and a widest label of 60, each field spans x 80–280.
                fields[i].Bounds = new Rectangle(this._Style.Space.Width * 2 + labelWidth, top, 200, fields[i].Height);
                // Each label is centred vertically on the height of its field.
                labels[i].Location = new Point(this._Style.Space.Width, top + (fields[i].Height - labels[i].Height) / 2);
                Controls.Add(labels[i]);
                Controls.Add(fields[i]);
                // The next row starts half a Space below this field.
                top = fields[i].Bottom + this._Style.Space.Height / 2;
            }

            btnRegister = MsgBox.CreateButton("Register", DialogResult.None, this._Style);
            // All fields share the same right edge, so the button is right-aligned with the field
            // column.
            btnRegister.Location = new Point(txtUsername.Right - btnRegister.Width, top + this._Style.Space.Height / 2);
            btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            lblMessage = MsgBox.CreateLabel("", this._Style);
            lblMessage.AutoSize = false;
            lblMessage.ForeColor = this._Style.ForeErrorColor;
            // The message label fills the button's row, from the left margin up to one Space
            // before the button.
            lblMessage.Bounds = new Rectangle(this._Style.Space.Width, btnRegister.Top, btnRegister.Left - this._Style.Space.Width * 2, btnRegister.Height);
            Controls.Add(btnRegister);
            Controls.Add(lblMessage);
            // Pressing Enter in any field starts the registration.
            AcceptButton = btnRegister;

            ClientSize = new Size(txtUsername.Right + this._Style.Space.Width, btnRegister.Bottom + this._Style.Space.Height);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            this.registrationManager.Username = this.txtUsername.Text;
            this.registrationManager.Password = this.txtPassword.Text;
            this.registrationManager.Email = this.txtEmail.Text;
            // An unchecked picker sends no birth date; a checked one sends only its date part.
            this.registrationManager.BornDate = this.dtpBornDate.Checked ? this.dtpBornDate.Value.Date : (DateTime?)null;
            // The index maps to a code by the order of the items: "Male" (0) becomes 'M' and
            // "Female" (1) becomes 'F', so the item list and this string must stay in the same
            // order.
            this.registrationManager.Gender = this.cmbGender.SelectedIndex < 0 ? (char?)null : "MF"[this.cmbGender.SelectedIndex];
            // With no selection, SelectedItem is null and the as-cast sends no location.
            this.registrationManager.Location = this.cmbLocation.SelectedItem as Location;
            // The result does not come back here; it arrives through RegistrationExecuted.
            this.registrationManager.StartRegistration();
        }

        private void registrationManager_RegistrationExecuted(object sender, StatusCodeEventArgs e)
        {
            // "200" means registered and closes the form, which shows the owner again. An empty
            // code means no reply from the server. Every other code is reported as a duplicate
            // username or email.
            switch (e.StatusCode)
            {
                case "200":
                    MsgBox.Show(this, "Registration completed, you can log in now.", this._RParams.Title, MsgBox.Buttons.OK, "Info", "Icon", this._MsgboxStyle);
                    this.Close();
                    break;
                case "":
                    MsgBox.Show(this, "Problems contacting the server, try again later.", this._RParams.Title, MsgBox.Buttons.OK, "Info", "Icon", this._MsgboxStyle);
                    break;
                default:
                    MsgBox.Show(this, "Username or email already registered", this._RParams.Title, MsgBox.Buttons.OK, "Error", "Icon", this._MsgboxStyle);
                    break;
            }
        }

        private void txtUsername_Leave(object sender, EventArgs e)
        {
            this.CheckFree(this._RParams.UsernameSuffix, "Username", this.txtUsername, "Username already registered");
        }

        private void txtEmail_Leave(object sender, EventArgs e)
        {
            this.CheckFree(this._RParams.EmailSuffix, "Email", this.txtEmail, "Email already registered");
        }

        /// <summary>
        /// Asks the service whether the value of the field is free; a taken one turns the field to
        /// the error colour and shows the message. No reply ("") shows nothing.
        /// </summary>
        private void CheckFree(string suffix, string name, TextBox field, string message)
        {
            // An empty box is not checked, and the field colour and message are left as they are.
            if (field.Text == "") return;

            HttpRequestCaller caller = new HttpRequestCaller(this._RParams.Url + suffix, null);
            caller.Parameters.Add(new HttpRequestParameter("AppId", this._RParams.AppId));
            caller.Parameters.Add(new HttpRequestParameter(name, field.Text));

            BackgroundWorker worker = new BackgroundWorker();
            // The HTTP call runs on a worker thread. RunWorkerCompleted runs on the UI thread
            // because the worker is started from it, so the completion handler can touch controls.
            worker.DoWork += delegate(object s, DoWorkEventArgs a) { a.Result = caller.Call(); };
            worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs a)
            {
                // A value counts as taken only when the call did not throw and the reply is
                // neither "200" nor "". Every other outcome restores the normal colour and clears
                // the shared message, even one set by the other field's check.
                bool taken = a.Error == null && (string)a.Result != "200" && (string)a.Result != "";
                field.ForeColor = taken ? this._Style.ForeErrorColor : this._Style.ForeColor;
                this.lblMessage.Text = taken ? message : "";
            };
            worker.RunWorkerAsync();
        }

        private void FormRegistration_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Brings the owning form (the login dialog) back when this one closes, whether or not
            // registration succeeded.
            if (this.Owner != null) this.Owner.Show();
        }
    }
}
