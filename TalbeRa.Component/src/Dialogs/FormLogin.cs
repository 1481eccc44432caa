/*
 * A login dialog that restyles its designer-built controls from a Style, lays them out from
 * measured label and button sizes, and passes the entered credentials to a LoginManager. Each
 * constructor runs InitializeComponent and then initialize. initialize pre-fills the fields from
 * app settings, builds the service URL from the LoginParams and subscribes to LoginExecuted. A
 * login, started by the button or automatically on Shown, disables every control and calls
 * StartLogin. The LoginExecuted handler then saves or clears the stored credentials and shows the
 * main form, or shows a message box, and finally re-enables the controls.
 */
namespace TalbeRa.Component.Dialogs
{
    #region using

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using TalbeRa.Component;
    using TalbeRa.Config.AppSettings;
    #endregion using

    public class FormLogin : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnRegister;
        private System.Windows.Forms.CheckBox ckbRemember;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblUserName;
        private LoginManager loginManager;
        private System.Windows.Forms.CheckBox ckbAutologin;
        private Style _Style;
        private Style _MsgboxStyle;
        private LoginParams _LParams;
        /// <summary>
        /// Widest label width recorded by StylizeLabel; the text boxes' left edge is derived from
        /// it, so labels must be styled first.
        /// </summary>
        private int _MaxLabelWidth;
        /// <summary>
        /// Widest button width recorded by StylizeButton; both buttons are widened to it and the
        /// client width is computed from it.
        /// </summary>
        private int _MaxButtonWidth;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// initialize later overrides most fonts, colors, sizes and positions set here. btnLogin
        /// starts disabled until FieldsTextChanged sees enough text.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRegister = new System.Windows.Forms.Button();
            this.ckbRemember = new System.Windows.Forms.CheckBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.loginManager = new TalbeRa.Component.LoginManager();
            this.ckbAutologin = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnRegister
            // 
            this.btnRegister.BackColor = System.Drawing.Color.Transparent;
            this.btnRegister.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRegister.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnRegister.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.btnRegister.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRegister.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRegister.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnRegister.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnRegister.Location = new System.Drawing.Point(250, 43);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(76, 26);
            this.btnRegister.TabIndex = 13;
            this.btnRegister.TabStop = false;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = false;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // ckbRemember
            // 
            this.ckbRemember.AutoSize = true;
            this.ckbRemember.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.ckbRemember.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this.ckbRemember.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.ckbRemember.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.ckbRemember.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ckbRemember.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ckbRemember.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ckbRemember.Location = new System.Drawing.Point(12, 73);
            this.ckbRemember.Name = "ckbRemember";
            this.ckbRemember.Size = new System.Drawing.Size(144, 17);
            this.ckbRemember.TabIndex = 11;
            this.ckbRemember.Text = "Remember my credentials";
            this.ckbRemember.UseVisualStyleBackColor = true;
            this.ckbRemember.CheckedChanged += new System.EventHandler(this.ckbRemember_CheckedChanged);
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.Color.Transparent;
            this.btnLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLogin.Enabled = false;
            this.btnLogin.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnLogin.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.btnLogin.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLogin.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnLogin.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnLogin.Location = new System.Drawing.Point(250, 6);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(76, 26);
            this.btnLogin.TabIndex = 12;
            this.btnLogin.TabStop = false;
            this.btnLogin.Text = "Login";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtPassword.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPassword.Location = new System.Drawing.Point(87, 47);
            this.txtPassword.MaxLength = 16;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(157, 20);
            this.txtPassword.TabIndex = 10;
            this.txtPassword.TextChanged += new System.EventHandler(this.FieldsTextChanged);
            // 
            // txtUsername
            // 
            this.txtUsername.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtUsername.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtUsername.Location = new System.Drawing.Point(87, 10);
            this.txtUsername.MaxLength = 32;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(157, 20);
            this.txtUsername.TabIndex = 9;
            this.txtUsername.TextChanged += new System.EventHandler(this.FieldsTextChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblPassword.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPassword.Location = new System.Drawing.Point(12, 50);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 7;
            this.lblPassword.Text = "Password";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblUserName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUserName.Location = new System.Drawing.Point(12, 13);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(55, 13);
            this.lblUserName.TabIndex = 8;
            this.lblUserName.Text = "Username";
            // 
            // loginManager
            // 
            this.loginManager.Password = null;
            this.loginManager.Username = null;
            this.loginManager.WebServiceUrl = null;
            // 
            // ckbAutologin
            // 
            this.ckbAutologin.AutoSize = true;
            this.ckbAutologin.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.ckbAutologin.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this.ckbAutologin.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.ckbAutologin.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.ckbAutologin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ckbAutologin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ckbAutologin.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ckbAutologin.Location = new System.Drawing.Point(12, 91);
            this.ckbAutologin.Name = "ckbAutologin";
            this.ckbAutologin.Size = new System.Drawing.Size(70, 17);
            this.ckbAutologin.TabIndex = 14;
            this.ckbAutologin.Text = "Auto login";
            this.ckbAutologin.UseVisualStyleBackColor = true;
            // 
            // FormLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(336, 119);
            this.Controls.Add(this.ckbAutologin);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.ckbRemember);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUserName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormLogin";
            this.Shown += new System.EventHandler(this.FormLogin_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent

        public FormLogin(LoginParams lParams)
        {
            InitializeComponent();

            this._LParams = lParams;
            _Style = new Style();
            _MsgboxStyle = this._Style;
            this.initialize();
        }
        /// <summary>
        /// A null style falls back to a default Style, and message boxes share the form's style.
        /// </summary>
        public FormLogin(LoginParams lParams, Style style)
        {
            InitializeComponent();

            this._LParams = lParams;
            this._Style = style == null ? new Style() : style;
            this._MsgboxStyle = this._Style;
            this.initialize();
        }

        /// <summary>
        /// A null msgboxStyle falls back to the form style.
        /// </summary>
        public FormLogin(LoginParams lParams, Style style, Style msgboxStyle)
        {
            InitializeComponent();

            this._LParams = lParams;
            this._Style = style == null ? new Style() : style;
            this._MsgboxStyle = msgboxStyle == null ? this._Style : msgboxStyle;
            this.initialize();
        }

        /// <summary>
        /// Setting the text boxes raises TextChanged, so FieldsTextChanged already enables Login
        /// when both stored values are long enough.
        /// </summary>
        private void initialize()
        {
            txtUsername.Text = AppSettingsHelper.ReadKey("username", "");
            txtPassword.Text = AppSettingsHelper.ReadKey("password", "");
            this.txtUsername.Focus();
            this.txtUsername.SelectionStart = this.txtUsername.TextLength;

            // Checking Remember here raises CheckedChanged, which also checks Auto login;
            // FormLogin_Shown then replaces that with the stored autologin value.
            if ((txtUsername.Text != "") && (txtPassword.Text != ""))
            {
                this.ckbRemember.Checked = true;
            }

            this.loginManager.WebServiceUrl = this._LParams.Url + this._LParams.LoginSuffix;
            this.loginManager.LoginExecuted += new LoginManager.LoginExecutedEventHandler(this.loginManager_LoginExecuted);

            _MaxLabelWidth = 0;

            this.SuspendLayout();

            // Turning off autoscaling keeps the pixel positions computed below from being
            // rescaled.
            AutoScaleMode = AutoScaleMode.None;
            BackColor = this._Style.PrimaryBackColor;
            // A title of "App" gives "App - Login"; an empty title gives just "Login".
            Text = this._LParams.Title + (this._LParams.Title == "" ? "" : " - ") + "Login";
            ForeColor = this._Style.ForeColor;
            AcceptButton = btnLogin; 

            if (this._LParams.FormIcon != null)
            {
                ShowIcon = true;
                Icon = this._Style.GetIconResource(this._LParams.FormIcon);
            }
            
            StylizeLabel(lblUserName);
            StylizeLabel(lblPassword);
            StylizeText(txtUsername);
            StylizeText(txtPassword);

            // For example, Space.Width 6 and a widest label of 55 put both text boxes at x = 67.
            txtUsername.Left = txtPassword.Left = this._Style.Space.Width * 2 + _MaxLabelWidth;
            txtUsername.Top = this._Style.Space.Height;
            txtPassword.Top = txtUsername.Bottom + this._Style.Space.Height;
            // Centers the label on its text box: a 20-pixel box and a 13-pixel label give an
            // offset of 3 (integer division).
            lblUserName.Location = new Point(this._Style.Space.Width, txtUsername.Top + (txtUsername.Height - lblUserName.Height) / 2);
            lblPassword.Location = new Point(this._Style.Space.Width, txtPassword.Top + (txtPassword.Height - lblPassword.Height) / 2);

            StylizeButton(btnLogin);
            StylizeButton(btnRegister);
            btnLogin.Location = new Point(txtUsername.Right + this._Style.Space.Width, txtUsername.Top + (txtUsername.Height - btnLogin.Height) / 2);
            btnRegister.Location = new Point(txtPassword.Right + this._Style.Space.Width, txtPassword.Top + (txtPassword.Height - btnRegister.Height) / 2);
            // Locations are set after styling, so the Top = 4 set in StylizeButton does not
            // survive.
            btnLogin.Width = btnRegister.Width = _MaxButtonWidth;

            StylizeCheckbox(ckbRemember);
            ckbRemember.Location = new Point(this._Style.Space.Width + 3, lblPassword.Bottom + this._Style.Space.Height);
            StylizeCheckbox(ckbAutologin);
            ckbAutologin.Location = new Point(this._Style.Space.Width + 3, ckbRemember.Bottom + this._Style.Space.Height / 2);

            ClientSize = new Size(btnLogin.Left + _MaxButtonWidth + this._Style.Space.Width, ckbAutologin.Bottom + this._Style.Space.Height);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Disables AutoSize and sizes the label to its measured text in the selected font.
        /// </summary>
        private void StylizeLabel(System.Windows.Forms.Label l)
        {
            l.AutoSize = false;
            l.Font = _Style.SelectedFont;
            using (Graphics g = CreateGraphics())
                l.Size = TextRenderer.MeasureText(g, l.Text, _Style.SelectedFont);
            l.TabStop = false;
            l.ForeColor = _Style.ForeColor;
            l.TextAlign = ContentAlignment.MiddleLeft;
            _MaxLabelWidth = l.Width > _MaxLabelWidth ? l.Width : _MaxLabelWidth;
        }
        private void StylizeText(TextBox t)
        {
            t.Font = _Style.SelectedFont;
            t.ForeColor = _Style.ForeColor;
            t.AutoSize = true;
        }
        private void StylizeButton(Button b)
        {
            b.Cursor = Cursors.Hand;

            // The image is looked up by the button text with spaces turned into underscores; the
            // text is cleared afterwards so only the image shows.
            if (_Style.GraphicsButton && _Style.ResourceExist(b.Text.Replace(' ', '_')))
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.FlatAppearance.BorderColor = _Style.PrimaryBackColor;
                b.FlatAppearance.CheckedBackColor = _Style.PrimaryBackColor;
                b.FlatAppearance.MouseDownBackColor = _Style.PrimaryBackColor;
                b.FlatAppearance.MouseOverBackColor = _Style.PrimaryBackColor;
                b.Image = _Style.GetImageResource(b.Text.Replace(' ', '_'));
                // An empty Style.ButtonSize means the size is derived from the image itself.
                b.Size = _Style.ButtonSize.IsEmpty ? this.getButtonSize(b.Image) : _Style.ButtonSize;
                b.Text = "";
            }
            else
            {
                b.FlatStyle = FlatStyle.Standard;
                b.BackColor = _Style.PrimaryBackColor;
                b.ForeColor = _Style.ForeColor;
                b.Font = _Style.SelectedFont;
                b.Size = _Style.ButtonSize.IsEmpty ? this.getButtonSize(b.Text, _Style.SelectedFont) : _Style.ButtonSize;
            }

            b.UseVisualStyleBackColor = true;
            b.Top = 4;
            b.TabStop = false;
            // If the form is shown with ShowDialog, clicking either button also closes it with an
            // OK result.
            b.DialogResult = DialogResult.OK;
            this._MaxButtonWidth = b.Width > this._MaxButtonWidth ? b.Width : this._MaxButtonWidth;
        }
        private void StylizeCheckbox(CheckBox c)
        {
            c.AutoSize = true;
            c.ForeColor = this._Style.ForeColor;
            c.Font = this._Style.SelectedFont;
            c.FlatStyle = FlatStyle.Flat;
            c.FlatAppearance.BorderSize = 0;
            c.FlatAppearance.BorderColor = _Style.PrimaryBackColor;
            c.FlatAppearance.CheckedBackColor = _Style.PrimaryBackColor;
            c.FlatAppearance.MouseDownBackColor = _Style.PrimaryBackColor;
            c.FlatAppearance.MouseOverBackColor = _Style.PrimaryBackColor;
        }

        /// <summary>
        /// Pads the image by 3 pixels in each direction.
        /// </summary>
        private Size getButtonSize(Image image)
        {
            Size size = image.Size;

            return new Size(size.Width + 3, size.Height + 3);
        }
        /// <summary>
        /// Measures the text and pads it by 10 in each direction; text measuring 40 by 13 gives a
        /// 50 by 23 button.
        /// </summary>
        private Size getButtonSize(string text, Font font)
        {
            Graphics g = this.CreateGraphics();
            Size size = TextRenderer.MeasureText(g, text, font);
            g.Dispose();

            return new Size(size.Width + 10, size.Height + 10);
        }
        
        /// <summary>
        /// Status codes arrive as strings. "200" counts as success, "406" as an inactive user and
        /// an empty code as an unreachable server. Any other code is reported as invalid
        /// credentials.
        /// </summary>
        private void loginManager_LoginExecuted(object sender, StatusCodeEventArgs e)
        {
            switch (e.StatusCode)
            {
                case "200":
                    if (this.ckbRemember.Checked)
                    {
                        AppSettingsHelper.SaveKey("username", this.txtUsername.Text);
                        AppSettingsHelper.SaveKey("password", this.txtPassword.Text);

                        // The autologin flag is stored only alongside remembered credentials;
                        // otherwise it is reset to "false" below.
                        AppSettingsHelper.SaveKey("autologin", ckbAutologin.Checked ? "true" : "false");
                    }
                    else
                    {
                        AppSettingsHelper.SaveKey("username", "");
                        AppSettingsHelper.SaveKey("password", "");
                        AppSettingsHelper.SaveKey("autologin", "false");
                    }
                    // The dialog is hidden, not closed, and the main form from LoginParams is
                    // shown.
                    this.Hide();
                    this._LParams.MainForm.Show();
                    break;
                case "406":
                    MsgBox.Show("User not active", _LParams.Title, MsgBox.Buttons.OK, "Error", this._MsgboxStyle);
                    break;
                case "":
                    MsgBox.Show("Problems contacting the server, try again later.", _LParams.Title, MsgBox.Buttons.OK, "Info", "Icon", this._MsgboxStyle);
                    break;
                default:
                    MsgBox.Show("Invalid username or password", _LParams.Title, MsgBox.Buttons.OK, "Error", this._MsgboxStyle);
                    break;
            }

            // Undoes the disabling done in btnLogin_Click by enabling every top-level control,
            // whatever the result.
            foreach (Control c in Controls) c.Enabled = true;
        }

        /// <summary>
        /// Copies AppId, Url, Title and FormIcon into the registration parameters; LoginSuffix is
        /// not passed on. The registration form is shown with this hidden form as its owner.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            RegistrationParams rParams = new RegistrationParams();
            rParams.AppId = this._LParams.AppId;
            rParams.Url = this._LParams.Url;
            rParams.Title = this._LParams.Title;
            rParams.FormIcon = this._LParams.FormIcon;

            this.Hide();

            FormRegistration registration = new FormRegistration(rParams, this._Style, this._MsgboxStyle);
            registration.Show(this);
        }
        
        /// <summary>
        /// Also called directly with null arguments from FormLogin_Shown. Disabling every control
        /// keeps the user from starting another login while one is pending. The result comes back
        /// through loginManager_LoginExecuted.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            this.loginManager.Username = this.txtUsername.Text;
            this.loginManager.Password = this.txtPassword.Text;

            foreach (Control c in Controls) c.Enabled = false;

            loginManager.StartLogin();
        }

        private void FieldsTextChanged(object sender, EventArgs e)
        {
            // Both fields need at least four characters; for example, a three-character username
            // keeps Login disabled.
            btnLogin.Enabled = (txtUsername.TextLength > 3) && (txtPassword.TextLength > 3);
        }

        /// <summary>
        /// When credentials were remembered and the stored autologin flag is "true", login starts
        /// at once by calling the click handler directly. Otherwise Auto login is cleared and
        /// disabled.
        /// </summary>
        private void FormLogin_Shown(object sender, EventArgs e)
        {
            if (this.ckbRemember.Checked)
            {
                this.ckbAutologin.Checked = (AppSettingsHelper.ReadKey("autologin", "false") == "true");
                if (this.ckbAutologin.Checked == true) this.btnLogin_Click(null, null);
            }
            else
            {
                this.ckbAutologin.Checked = false;
                this.ckbAutologin.Enabled = false;
            }
        }

        /// <summary>
        /// Auto login follows Remember: unchecking Remember clears and disables it, and checking
        /// Remember enables and checks it.
        /// </summary>
        private void ckbRemember_CheckedChanged(object sender, EventArgs e)
        {
            this.ckbAutologin.Enabled = this.ckbRemember.Checked;
            this.ckbAutologin.Checked = this.ckbRemember.Checked;
        }
    }
}
