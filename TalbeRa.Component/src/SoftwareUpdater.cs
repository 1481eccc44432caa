/*
 * Checks an update web service for a newer build of the running application and, depending on the
 * status string it returns, offers or enforces downloading an installer. AppManager supplies the
 * entry assembly's GUID and version. SoftwareUpdater sends these, plus an optional file code, to
 * WebServiceUrl + "CheckVersion". On "405" or "400" it asks WebServiceUrl + "GetUrl" for the setup
 * address, confirms with the user and hands that address to a FormDownload. CheckVersion does all
 * of this synchronously, while the two _Worker handlers, which have BackgroundWorker signatures,
 * split the request from the dialog step.
 */
#region Referencias
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TalbeRa.Component.Dialogs;
using TalbeRa.Net;
#endregion

namespace TalbeRa.Component
{
    /// <summary>
    /// Carries a result string and a setup URL, both plain read/write values with no validation.
    /// </summary>
    public class SoftwareUpdaterEventArgs : EventArgs
    {
        private string _Result;
        private string _UrlSetup;

        public string Result 
        {
            get { return this._Result; }
            set { this._Result = value; }
        }

        public string UrlSetup 
        {
            get { return this._UrlSetup; }
            set { this._UrlSetup = value; }
        }
    }

    /// <summary>
    /// Base component that reads identity data from the entry assembly, so the values describe the
    /// host executable rather than this library.
    /// </summary>
    public abstract class AppManager : System.ComponentModel.Component
    {
        protected String AppId
        {
            get
            {
                // Takes the first GuidAttribute on the entry assembly; indexing [0] throws if the
                // executable declares none, so every request that sends AppId needs that attribute
                // present.
                return ((GuidAttribute)Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), true)[0]).Value;
            }
        }
        protected String Version
        {
            get
            {
                return Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }
    }
    [Description("Software Updater Component")]
    public class SoftwareUpdater : AppManager
    {
        #region Miembros de la clase

        /// <summary>
        /// Used as a prefix joined directly to the method name with no separator, so "base/" gives
        /// "base/CheckVersion"; it must end with whatever separator the service expects.
        /// </summary>
        private String _WebServiceUrl;    
        /// <summary>
        /// When null or empty, the FileCode parameter is left out of both requests. It also serves
        /// as the dialog caption when ApplicationTitle is empty.
        /// </summary>
        private String _ApplicationName;
        private String _ApplicationTitle;
        private Dialogs.Style _MsgBoxStyle;
        /// <summary>
        /// Parent window for the message boxes; CheckVersion and the completion handler may
        /// overwrite it with a visible form.
        /// </summary>
        private IWin32Window _Owner;

        [Description("Application Name")]
        [Category("Application")]
        public string ApplicationName 
        {
            get { return this._ApplicationName; }
            set { this._ApplicationName = value; }
        }

        [Category("Application")]
        [Description("Application Title")]
        public string ApplicationTitle 
        {
            get { return this._ApplicationTitle; }
            set { this._ApplicationTitle = value; }
        }


        [Category("WebService")]
        [Description("Web Service Address")]
        public string WebServiceUrl
        {
            get { return _WebServiceUrl; }
            set { _WebServiceUrl = value; }
        }

        public Dialogs.Style DialogStyle 
        {
            get { return _MsgBoxStyle; }
            set { _MsgBoxStyle = value; }
        }

        public IWin32Window Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }
        
        #endregion

        #region Metodos Privados

        /// <summary>
        /// Asks the service for the installer address, returned as plain text; callers check the
        /// value with Uri.IsWellFormedUriString before using it.
        /// </summary>
        private String GetUrlSetup() 
        {
            HttpRequestCaller caller = new HttpRequestCaller(String.Format("{0}{1}", _WebServiceUrl, "GetUrl"));
            caller.Parameters.Add(new HttpRequestParameter("AppId", AppId));
            if (!String.IsNullOrEmpty(_ApplicationName))
            {
                caller.Parameters.Add(new HttpRequestParameter("FileCode", _ApplicationName));
            }
            caller.ResponseFormat = HttpResponseFormat.Plain;
            return caller.Call();
        }

        public void CheckVersion()
        {
            HttpRequestCaller caller = new HttpRequestCaller(String.Format("{0}{1}", _WebServiceUrl, "CheckVersion"));
            caller.Parameters.Add(new HttpRequestParameter("AppId", AppId));
            caller.Parameters.Add(new HttpRequestParameter("Version", Version));
            if (!String.IsNullOrEmpty(_ApplicationName))
            {
                caller.Parameters.Add(new HttpRequestParameter("FileCode", _ApplicationName));
            }
            // Requests the Ini response format; the switch below only matches the exact strings
            // "405" and "400".
            caller.ResponseFormat = HttpResponseFormat.Ini;
            String result = caller.Call();

            Dialogs.FormDownload formDownload = new Dialogs.FormDownload(this.DialogStyle);
            formDownload.AutoStartDownload = false;
            // The download form does not start on its own. It only starts when StartDownload is
            // called after the user says yes, and it then launches the downloaded file.
            formDownload.AutoStartProcess = true;
            formDownload.Text = this._ApplicationTitle + " - Downloading update...";
            
            // When there is no owner, or the owner is a hidden Form, the first visible open form
            // is stored permanently in _Owner. If no form is visible, _Owner stays as it was.
            if (_Owner == null || (_Owner is Form && !(_Owner as Form).Visible))
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible == true)
                    {
                        _Owner = form;
                        break;
                    }
                }
            }
           
            switch (result)
            {
                // "405" means an optional update: declining, or a malformed setup URL, just
                // returns and the application keeps running.
                case "405":
                    {
                        formDownload.Url = this.GetUrlSetup();
                        // The && short-circuits, so a malformed or null URL skips the prompt
                        // entirely. The caption falls back to ApplicationName when the title is
                        // empty.
                        if (Uri.IsWellFormedUriString(formDownload.Url, UriKind.RelativeOrAbsolute)
                            && MsgBox.Show(_Owner, "Your application is outdated, download the new version now?", !String.IsNullOrEmpty(this.ApplicationTitle) ? this.ApplicationTitle : this._ApplicationName, Dialogs.MsgBox.Buttons.YesNo, "Question", "Icon", this._MsgBoxStyle) == DialogResult.Yes)
                        {
                            formDownload.AutoCloseApp = true;
                            formDownload.StartDownload();
                            break;                            
                        }
                        break;
                    }
                // "400" means a required update: unless the URL is well formed and the user
                // answers Yes, the process ends below.
                case "400":
                    {
                        formDownload.Url = this.GetUrlSetup();
                        if (Uri.IsWellFormedUriString(formDownload.Url, UriKind.RelativeOrAbsolute))
                        {
                            if (MsgBox.Show(_Owner, "Your application is outdated, download the REQUIRED new version now?", !String.IsNullOrEmpty(this.ApplicationTitle) ? this.ApplicationTitle : this._ApplicationName, Dialogs.MsgBox.Buttons.YesNo, "Question", "Icon", this._MsgBoxStyle) == DialogResult.Yes)
                            {
                                formDownload.AutoCloseApp = true;
                                formDownload.StartDownload();
                                break;
                            }
                        }
                        // Reached when the URL is malformed or the user declines, so the
                        // application terminates with exit code 0 and formDownload is never
                        // disposed.
                        Environment.Exit(0);
                        break;
                    }
                // Any other reply, including an empty or unexpected string, leaves the application
                // running with no dialog.
                default:
                    {
                        break;
                    }
            }
            // Runs on every path except the forced exit in the "400" case.
            formDownload.Dispose();
        }

        /// <summary>
        /// Runs only the network request, with no UI work, and passes the reply out through
        /// e.Result for the completion handler.
        /// </summary>
        private void _Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            HttpRequestCaller caller = new HttpRequestCaller(String.Format("{0}{1}", _WebServiceUrl, "CheckVersion"));
            caller.Parameters.Add(new HttpRequestParameter("AppId", AppId));
            caller.Parameters.Add(new HttpRequestParameter("Version", Version));
            if (!String.IsNullOrEmpty(_ApplicationName))
            {
                caller.Parameters.Add(new HttpRequestParameter("FileCode", _ApplicationName));
            }
            caller.ResponseFormat = HttpResponseFormat.Ini;
            e.Result = caller.Call();    
        }

        /// <summary>
        /// Does the same owner lookup and status dispatch as CheckVersion, but works on the reply
        /// produced by _Worker_DoWork.
        /// </summary>
        private void _Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dialogs.FormDownload formDownload = new Dialogs.FormDownload(this.DialogStyle);
            formDownload.AutoStartDownload = false;
            formDownload.AutoStartProcess = true;
            formDownload.Text = this._ApplicationTitle + " - Downloading update...";

            if (_Owner == null || (_Owner is Form && !(_Owner as Form).Visible))
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible == true)
                    {
                        _Owner = form;
                        break;
                    }
                }
            }

            // A failed request is mapped to "", which falls through to default, so a network error
            // never prompts the user or exits.
            switch (e.Error != null ? "" : e.Result.ToString())
            {
                case "405":
                    {
                        formDownload.Url = this.GetUrlSetup();
                        if (Uri.IsWellFormedUriString(formDownload.Url, UriKind.RelativeOrAbsolute) 
                            && MsgBox.Show(_Owner, "Your application is outdated, download the new version now?", !String.IsNullOrEmpty(this.ApplicationTitle) ? this.ApplicationTitle : this._ApplicationName, Dialogs.MsgBox.Buttons.YesNo, "Question", "Icon", this._MsgBoxStyle) == DialogResult.Yes)
                        {
                            formDownload.AutoCloseApp = true;
                            formDownload.StartDownload();
                            break;
                        }
                        break;
                    }
                case "400":
                    {
                        formDownload.Url = this.GetUrlSetup();
                        if (Uri.IsWellFormedUriString(formDownload.Url, UriKind.RelativeOrAbsolute))
                        {
                            if (MsgBox.Show(_Owner, "Your application is outdated, download the REQUIRED new version now?", !String.IsNullOrEmpty(this.ApplicationTitle) ? this.ApplicationTitle : this._ApplicationName, Dialogs.MsgBox.Buttons.YesNo, "Question", "Icon", this._MsgBoxStyle) == DialogResult.Yes)
                            {
                                formDownload.AutoCloseApp = true;
                                formDownload.StartDownload();
                                break;
                            }
                        }
                        // As in CheckVersion, declining a required update or receiving a malformed
                        // setup URL terminates the process.
                        Environment.Exit(0);                        
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            formDownload.Dispose();
        }

        #endregion
    }
}
