using System.Windows.Forms;

namespace TalbeRa.Component.Dialogs
{
    /// <summary>
    /// Settings for the login dialog, filled by the host program. After a successful login the
    /// dialog hides itself and shows MainForm.
    /// </summary>
    public class LoginParams
    {
        /// <summary>
        /// Fixed, like the suffixes of RegistrationParams: the login service is Url + "Login".
        /// </summary>
        public string LoginSuffix
        {
            get { return "Login"; }
        }

        private string _Url;

        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        private string _AppId;

        public string AppId
        {
            get { return _AppId; }
            set { _AppId = value; }
        }

        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private string _FormIcon;

        /// <summary>
        /// Name of the icon resource of the dialog style; null for no icon.
        /// </summary>
        public string FormIcon
        {
            get { return _FormIcon; }
            set { _FormIcon = value; }
        }

        private Form _MainForm;

        public Form MainForm
        {
            get { return _MainForm; }
            set { _MainForm = value; }
        }

        public LoginParams()
        {
            // The login caption is Title + " - Login", without the separator when Title is empty.
            Title = "";
        }
    }
}
