using System;
namespace TalbeRa.Component
{

    /// <summary>
    /// Carries the raw response text from the login or registration web service to LoginExecuted
    /// and RegistrationExecuted handlers; it may be null.
    /// </summary>
    public class StatusCodeEventArgs : EventArgs
    {
        private string _StatusCode;

        public string StatusCode
        {
            get { return _StatusCode; }
        }

        public StatusCodeEventArgs(string statusCode)
        {
            _StatusCode = statusCode;
        }
    }
}
