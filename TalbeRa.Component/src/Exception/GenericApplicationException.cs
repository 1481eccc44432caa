using TalbeRa.Net;

namespace TalbeRa.Exception
{
    /// <summary>
    /// An application failure that is not thrown but reported to the error-collection web service.
    /// </summary>
    public class GenericApplicationException : System.Exception
    {
        private string _ServiceUrl;
        private string _AppId;
        private string _AppVersion;

        public GenericApplicationException(string serviceUrl, string message, string appId, string appVersion, System.Exception inner)
            : base(message, inner)
        {
            _ServiceUrl = serviceUrl;
            _AppId = appId;
            _AppVersion = appVersion;
        }

        public GenericApplicationException(string serviceUrl, string appName, string appId, System.Exception inner)
            : this(serviceUrl, appName, appId, null, inner)
        {
        }

        /// <summary>
        /// Posts the report; a failure to deliver it is ignored (Call never throws), so it never throws.
        /// </summary>
        public void SendToWebService()
        {
            HttpRequestCaller caller = new HttpRequestCaller(_ServiceUrl);
            caller.Method = HttpRequestMethod.HttpPost;
            caller.Parameters.Add(new HttpRequestParameter("AppId", _AppId));
            caller.Parameters.Add(new HttpRequestParameter("Version", _AppVersion));
            caller.Parameters.Add(new HttpRequestParameter("Message", Message));
            caller.Parameters.Add(new HttpRequestParameter("Exception", InnerException != null ? InnerException.ToString() : ""));
            caller.Call();
        }
    }
}
