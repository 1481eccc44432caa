/*
 * Holds the settings for a registration dialog: a base URL and three fixed suffix strings, an app
 * id, a title, an icon, three boolean switches and a maximum date. Every field is a plain
 * read-write property except the suffixes, and the constructor fills in defaults.
 */
using System;

namespace TalbeRa.Component.Dialogs
{
    public class RegistrationParams
    {
        private string _Url;

        /// <summary>
        /// Get-only with a literal value, so callers can read these suffixes but never change them.
        /// </summary>
        public string RegistrationSuffix
        {
            get { return "Registration"; }
        }

        public string EmailSuffix
        {
            get { return "CheckEmail"; }
        }

        public string UsernameSuffix
        {
            get { return "CheckUsername"; }
        }

        /// <summary>
        /// No default is given, so this stays null until a caller sets it, as does AppId.
        /// </summary>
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

        public string FormIcon
        {
            get { return _FormIcon; }
            set { _FormIcon = value; }
        }

        private bool _DateYes;

        public bool DateYes
        {
            get { return _DateYes; }
            set { _DateYes = value; }
        }

        private bool _GenderYes;

        public bool GenderYes
        {
            get { return _GenderYes; }
            set { _GenderYes = value; }
        }


        private bool _LocationYes;

        public bool LocationYes
        {
            get { return _LocationYes; }
            set { _LocationYes = value; }
        }

        /// <summary>
        /// Local time is taken once, in the constructor. It does not advance for a long-lived
        /// instance.
        /// </summary>
        private DateTime _MaxDate;

        public DateTime MaxDate
        {
            get { return _MaxDate; }
            set { _MaxDate = value; }
        }

        public RegistrationParams()
        {
            DateYes = true;
            GenderYes = true;
            LocationYes = true;
            MaxDate = DateTime.Now;
            Title = "Registration";
            // Empty rather than null, unlike Url and AppId.
            FormIcon = "";
        }
    }
}
