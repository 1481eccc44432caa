using System.ComponentModel;
using TalbeRa.Net;

namespace TalbeRa.Component
{
    [Description("User Login Component")]
    public class LoginManager : AppManager
    {
        private string _WebServiceUrl;
        private string _Username;
        private string _Password;

        private string _Response;
        private BackgroundWorker _Worker;
        private LoginExecutedEventHandler loginExecutedEvent;

        [Description("Web Service address")]
        [Category("WebService")]
        public string WebServiceUrl
        {
            get { return _WebServiceUrl; }
            set { _WebServiceUrl = value; }
        }

        [Description("Username")]
        [Category("User")]
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        [Description("Password")]
        [Category("User")]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        #region Functions
        public void StartLogin()
        {
            // The parameters are captured when StartLogin is called, so changing Username or
            // Password afterwards does not affect a login already running.
            HttpRequestCaller request = new HttpRequestCaller(_WebServiceUrl, null);
            request.Parameters.Add(new HttpRequestParameter("AppId", base.AppId));
            request.Parameters.Add(new HttpRequestParameter("Username", _Username));
            request.Parameters.Add(new HttpRequestParameter("Password", _Password));

            _Worker = new BackgroundWorker();
            _Worker.DoWork += new DoWorkEventHandler(_Worker_DoWork);
            _Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_Worker_RunWorkerCompleted);

            _Worker.RunWorkerAsync(request);
        }
        private void _Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted is raised on the thread that called StartLogin when that thread
            // has a synchronization context, as a Windows Forms UI thread does, so handlers can
            // touch controls. The handler list is checked for null because no subscriber may be
            // attached. A call that threw is reported as "", the reply of a server not reached.
            if (loginExecutedEvent != null)
            {
                loginExecutedEvent(this, new StatusCodeEventArgs(e.Error != null ? "" : _Response));
            }
        }
        private void _Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            HttpRequestCaller request = e.Argument as HttpRequestCaller;

            // The response is stored in a field rather than e.Result, so a second StartLogin
            // before this completes can overwrite it. If Call throws, _Response keeps its old
            // value and the completed handler raises LoginExecuted with "" instead.
            _Response = request.Call();
        }
        #endregion

        #region Event section

        public event LoginExecutedEventHandler LoginExecuted
        {
            add { loginExecutedEvent += value; }
            remove { loginExecutedEvent -= value; }
        }
        public delegate void LoginExecutedEventHandler(object sender, StatusCodeEventArgs e);

        #endregion
    }

}
