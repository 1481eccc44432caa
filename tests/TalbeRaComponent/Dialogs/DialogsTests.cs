/*
 * Drives the login, registration and update dialogs on DialogsHost's single UI thread against a
 * StandInServer on a free local port. A MessageAnswerer presses the message-box buttons and
 * records their texts. Each test starts its own server and runs its whole body through
 * DialogsHost.Run, so a failed assertion is rethrown on the test thread. Pump lets
 * BackgroundWorker completions run until the dialog reaches the state being waited for. The saved
 * login keys are blanked before each login form is shown, so the settings read afterwards come
 * only from that test.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using TalbeRa.Component;
using TalbeRa.Component.Dialogs;
using TalbeRa.Config.AppSettings;
using WebServices;
using Xunit;

namespace UltraTorrent.Tests.TalbeRaComponent.Dialogs
{
    /// <summary>
    /// The login, registration and update dialogs against the web-service stand-in on 127.0.0.1.
    /// </summary>
    public class DialogsTests
    {
        private static string Url(StandInServer server)
        {
            return "http://127.0.0.1:" + server.Port + "/ws/";
        }

        /// <summary>
        /// Blanks the saved username, password and autologin keys first, so values stored by an
        /// earlier test are not what later assertions read. DoEvents lets the newly shown form
        /// handle its pending messages before the caller looks up its controls.
        /// </summary>
        private static FormLogin ShowLogin(string url, Form mainForm)
        {
            foreach (string key in new[] { "username", "password", "autologin" }) AppSettingsHelper.SaveKey(key, "");
            LoginParams lParams = new LoginParams();
            lParams.Url = url;
            lParams.Title = "Test";
            lParams.MainForm = mainForm;
            FormLogin login = new FormLogin(lParams);
            login.Show();
            Application.DoEvents();
            return login;
        }

        /// <summary>
        /// Fills and submits the form by control name. The outcome arrives later on the UI thread,
        /// so every caller pumps messages afterwards.
        /// </summary>
        private static void LogIn(FormLogin login, string username, string password, bool remember)
        {
            DialogsHost.Find<TextBox>(login, "txtUsername").Text = username;
            DialogsHost.Find<TextBox>(login, "txtPassword").Text = password;
            DialogsHost.Find<CheckBox>(login, "ckbRemember").Checked = remember;
            DialogsHost.Find<Button>(login, "btnLogin").PerformClick();
        }

        [Fact]
        public void ANewUserRegistersThenLogsInToTheMainFormAndIsRemembered()
        {
            // An eight-hex-character slice of a fresh Guid gives a username such as "user3f9a0c12"
            // that is unique to this run.
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (StandInServer server = new StandInServer(TestEnvironment.FreePort()))
            {
                DialogsHost.Run(() =>
                {
                    Form main = new Form();
                    FormLogin login = ShowLogin(Url(server), main);
                    // OK is pressed on every message box in the flow. The answerer's timer ticks
                    // on this UI thread, so it acts only while Pump or a modal loop is handling
                    // messages.
                    using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
                    {
                        // The click hides the login form and opens exactly one registration form,
                        // which Single finds among the open forms.
                        DialogsHost.Find<Button>(login, "btnRegister").PerformClick();
                        FormRegistration registration = TestEnvironment.OpenForms().OfType<FormRegistration>().Single();
                        Assert.False(login.Visible);
                        DialogsHost.Find<TextBox>(registration, "txtUsername").Text = user;
                        DialogsHost.Find<TextBox>(registration, "txtPassword").Text = "secret1";
                        DialogsHost.Find<TextBox>(registration, "txtEmail").Text = user + "@example.com";
                        DialogsHost.Find<ComboBox>(registration, "cmbGender").SelectedIndex = 1;
                        DialogsHost.Find<Button>(registration, "Register").PerformClick();
                        // The login form reappears only after the registration's completion
                        // message has been shown and answered.
                        DialogsHost.Pump(() => login.Visible);
                        Assert.Equal(new[] { "Registration completed, you can log in now." }, answerer.Texts);
                        // Once registration has completed, the registration form is disposed, not
                        // merely hidden.
                        Assert.True(registration.IsDisposed);

                        // Remember is checked so the credentials get saved. Success shows the main
                        // form, and the unchanged texts prove that no further message box
                        // appeared.
                        LogIn(login, user, "secret1", true);
                        DialogsHost.Pump(() => main.Visible);
                        Assert.Equal(new[] { "Registration completed, you can log in now." }, answerer.Texts);
                    }
                    Assert.False(login.Visible);
                    // A remembered login stores the username, the password and "true" for
                    // autologin.
                    Assert.Equal(user, AppSettingsHelper.ReadKey("username", ""));
                    Assert.Equal("secret1", AppSettingsHelper.ReadKey("password", ""));
                    Assert.Equal("true", AppSettingsHelper.ReadKey("autologin", ""));
                    main.Dispose();
                    login.Dispose();
                });
            }
        }

        [Theory]
        [InlineData("wrong password", "Invalid username or password")]
        [InlineData("inactive", "User not active")]
        [InlineData("unreachable", "Problems contacting the server, try again later.")]
        public void AFailedLoginShowsItsMessageAndKeepsTheLoginForm(string kind, string message)
        {
            string user = (kind == "inactive" ? "inactive" : "user") + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (StandInServer server = new StandInServer(TestEnvironment.FreePort()))
            {
                NameValueCollection form = new NameValueCollection { { "Username", user }, { "Password", "secret1" }, { "Email", user + "@example.com" } };
                // The account is registered with a plain HTTP post before the form is shown, so
                // the dialog exercises only the login path.
                new WebClient().UploadValues(Url(server) + "Registration", form);
                // For the unreachable case a second free port is taken on which nothing listens,
                // so the connection fails.
                string url = kind == "unreachable" ? "http://127.0.0.1:" + TestEnvironment.FreePort() + "/ws/" : Url(server);

                DialogsHost.Run(() =>
                {
                    Form main = new Form();
                    FormLogin login = ShowLogin(url, main);
                    Button btnLogin = DialogsHost.Find<Button>(login, "btnLogin");
                    using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
                    {
                        LogIn(login, user, kind == "wrong password" ? "secret2" : "secret1", false);
                        // Waits both for a message and for the login button to be enabled again,
                        // so the form is back in its idle state before the checks.
                        DialogsHost.Pump(() => answerer.Texts.Count > 0 && btnLogin.Enabled);
                        Assert.Equal(new[] { message }, answerer.Texts);
                    }
                    // A failed login leaves the login form open and never shows the main form.
                    Assert.True(login.Visible);
                    Assert.False(main.Visible);
                    main.Dispose();
                    login.Dispose();
                });
            }
        }

        [Theory]
        [InlineData("", "someone@example.com", "Username empty!")]
        [InlineData("someone", "someone@example", "Invalid email address!")]
        public void RegistrationRejectsABadFieldWithoutARequest(string username, string email, string message)
        {
            using (StandInServer server = new StandInServer(TestEnvironment.FreePort()))
            {
                DialogsHost.Run(() =>
                {
                    // The manager is driven directly, without its form, to check the validation
                    // that runs before any request.
                    RegistrationManager manager = new RegistrationManager();
                    manager.WebServiceUrl = Url(server) + "Registration";
                    manager.Username = username;
                    manager.Password = "secret1";
                    manager.Email = email;
                    bool executed = false;
                    // The flag stays false unless a registration actually ran.
                    manager.RegistrationExecuted += delegate { executed = true; };
                    using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
                    {
                        manager.StartRegistration();
                        // A rejection raises no event to wait for, so messages are pumped for a
                        // fixed 500 ms while the message box appears and is answered.
                        DateTime until = DateTime.Now.AddMilliseconds(500);
                        DialogsHost.Pump(() => DateTime.Now > until);
                        Assert.Equal(new[] { message }, answerer.Texts);
                    }
                    Assert.False(executed);
                });
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnOptionalUpdateAnsweredNoStartsNoDownload(bool windowOwner)
        {
            using (StandInServer server = new StandInServer(TestEnvironment.FreePort()))
            {
                // The test host is version 1.0.0.0: a newer minor version is an optional update ("405").
                Services.LatestVersion = "1.5.0.0";
                try
                {
                    DialogsHost.Run(() =>
                    {
                        SoftwareUpdater updater = new SoftwareUpdater();
                        updater.WebServiceUrl = Url(server);
                        updater.ApplicationTitle = "Test";
                        // The owner may be any window, e.g. a wrapper of a window's handle.
                        Form main = new Form();
                        // In the windowOwner case the owner is a bare handle rather than a Form.
                        if (windowOwner)
                            updater.Owner = new WindowWrapper { Handle = main.Handle };
                        // Answering No declines the optional update.
                        using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.No))
                        {
                            // CheckVersion returns only after the question has been answered,
                            // since the texts are checked right away without pumping.
                            updater.CheckVersion();
                            Assert.Equal(new[] { "Your application is outdated, download the new version now?" }, answerer.Texts);
                            // No other modal form, such as a download window, was opened or had to
                            // be closed.
                            Assert.Empty(answerer.Forms);
                        }
                        main.Dispose();
                    });
                }
                finally
                {
                    Services.LatestVersion = null;
                }
            }
        }

        /// <summary>
        /// A window that is not a Form: its handle alone.
        /// </summary>
        private sealed class WindowWrapper : IWin32Window
        {
            /// <summary>
            /// Settable so a test can wrap any existing window's handle.
            /// </summary>
            public IntPtr Handle { get; set; }
        }
    }
}
