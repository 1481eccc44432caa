/*
 * Collects user registration data, checks it and posts it to a web service on a background thread.
 * StartRegistration first runs EnsureParams, which stops at the first missing or malformed
 * required field and shows an error box. It then builds a POST request with AppId, the required
 * fields and whichever optional gender, birth date and location are set. A BackgroundWorker sends
 * the request and stores the reply in _Response, and the completion handler passes that reply, or
 * an empty string on error, to RegistrationExecuted subscribers.
 */
using TalbeRa.Globalization;
using TalbeRa.Net;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace TalbeRa.Component
{
    [Description("User Registration Component")]
    public class RegistrationManager : AppManager
    {
        #region Properties

        private string _WebServiceUrl;
        [Category("WebService"), Description("Web Service address")]
        public string WebServiceUrl
        {
            get { return _WebServiceUrl; }
            set { _WebServiceUrl = value; }
        }

        private string _Username;
        [Category("User"), Description("username")]
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        private string _Password;
        [Category("User"), Description("Password")]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        private string _Email;
        [Category("User"), Description("Email")]
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        /// <summary>
        /// Null means the Gender parameter is not sent at all.
        /// </summary>
        private char? _Gender = null;
        [Category("User"), Description("Gender")]
        public char? Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }

        /// <summary>
        /// Null means the BornDate parameter is not sent at all.
        /// </summary>
        private DateTime? _BornDate = null;
        [Category("User"), Description("Born Date")]
        public DateTime? BornDate
        {
            get { return _BornDate; }
            set { _BornDate = value; }
        }

        /// <summary>
        /// Only its Culture goes to the server; the Region label is for display.
        /// </summary>
        private Location _Location;
        [Category("User"), Description("Location")]
        public Location Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        #endregion

        private LanguageManager _LanguageManager;
        [Browsable(false)]
        public LanguageManager LanguageManager
        {
            get
            {
                // Created on first read with a null argument when none has been assigned, so the
                // message lookups below always have an instance.
                if(_LanguageManager == null) {
                    _LanguageManager = new LanguageManager(null);
                }
                return _LanguageManager;
            }
            set { _LanguageManager = value; }
        }

        /// <summary>
        /// Checks username, password, email presence, then email format, in that order. It returns
        /// false at the first failure, so the user sees at most one error box per attempt.
        /// </summary>
        private bool EnsureParams()
        {
            if (string.IsNullOrEmpty(_Username))
            {
                MessageBox.Show(LanguageManager.GetElement("usernameRequired", "Username empty!").Value, "Registration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrEmpty(_Password))
            {
                MessageBox.Show(LanguageManager.GetElement("passwordRequired", "Password empty!").Value, "Registration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (string.IsNullOrEmpty(_Email))
            {
                MessageBox.Show(LanguageManager.GetElement("emailRequired", "Email empty!").Value, "Registration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            string pattern = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex re = new Regex(pattern);
            if (!re.IsMatch(_Email))
            {
                MessageBox.Show(LanguageManager.GetElement("emailNotValid", "Invalid email address!").Value, "Registration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public void StartRegistration()
        {
            // When validation fails, nothing is sent and RegistrationExecuted is not raised.
            if (EnsureParams())
            {
                HttpRequestCaller caller = new HttpRequestCaller(_WebServiceUrl, null);
                caller.Method = HttpRequestMethod.HttpPost;
                // AppId comes from AppManager and identifies the calling application to the
                // service.
                caller.Parameters.Add(new HttpRequestParameter("AppId", AppId));
                caller.Parameters.Add(new HttpRequestParameter("Username", _Username));
                caller.Parameters.Add(new HttpRequestParameter("Password", _Password));
                caller.Parameters.Add(new HttpRequestParameter("Email", _Email));
                if (_Gender.HasValue)
                {
                    // A char becomes a one-character string, so 'M' is sent as "M".
                    caller.Parameters.Add(new HttpRequestParameter("Gender", _Gender.Value.ToString()));
                }
                if (_BornDate.HasValue)
                {
                    // Fixed pattern, so a birth date of 7 March 1990 is sent as "1990-03-07".
                    caller.Parameters.Add(new HttpRequestParameter("BornDate", _BornDate.Value.ToString("yyyy-MM-dd")));
                }
                if (_Location != null)
                {
                    // Sends the culture name, for example "de-DE".
                    caller.Parameters.Add(new HttpRequestParameter("Location", _Location.Culture));
                }

                // Each call creates a new worker, and the field keeps only the latest one.
                _Worker = new BackgroundWorker();
                _Worker.DoWork += new DoWorkEventHandler(_Worker_DoWork);
                _Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_Worker_RunWorkerCompleted);
                // The request object travels as the work argument and is read back in
                // _Worker_DoWork.
                _Worker.RunWorkerAsync(caller);
            }
        }

        #region Events

        /// <summary>
        /// When started from the UI thread, this runs back on that thread, so handlers may touch
        /// controls. A call that threw is reported as "", the reply of a server not reached.
        /// </summary>
        void _Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (RegistrationExecuted != null)
            {
                RegistrationExecuted(this, new StatusCodeEventArgs(e.Error != null ? "" : _Response));
            }
        }

        private BackgroundWorker _Worker;
        /// <summary>
        /// Written on the worker thread and read in the completion handler, which runs only after
        /// DoWork has returned.
        /// </summary>
        private string _Response;
        void _Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            HttpRequestCaller caller = e.Argument as HttpRequestCaller;
            // If Call throws, _Response keeps its old value and BackgroundWorker reports the
            // exception through e.Error.
            _Response = caller.Call();
        }

        public delegate void RegistrationExecutedEventHandler(object sender, StatusCodeEventArgs e);
        public event RegistrationExecutedEventHandler RegistrationExecuted;

        #endregion
    }
}
