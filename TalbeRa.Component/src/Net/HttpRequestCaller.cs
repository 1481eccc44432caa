using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using TalbeRa.Net.Proxy;

namespace TalbeRa.Net
{
    /// <summary>
    /// How the parameters of a <see cref="HttpRequestCaller"/> are sent.
    /// </summary>
    public enum HttpRequestMethod
    {
        HttpGet,
        HttpPost
    }

    /// <summary>
    /// How the reply of the web service is read: Xml is a document whose root element holds the
    /// value, Plain is the body as it is, Ini is "key=value" lines whose first value is the reply.
    /// </summary>
    public enum HttpResponseFormat
    {
        Xml,
        Plain,
        Ini
    }

    /// <summary>
    /// A named value sent to the web service.
    /// </summary>
    public class HttpRequestParameter
    {
        private string _Name;
        private string _Value;

        public string Name
        {
            get { return _Name; }
        }

        public string Value
        {
            get { return _Value; }
        }

        public HttpRequestParameter(string name, string value)
        {
            _Name = name;
            _Value = value;
        }
    }

    /// <summary>
    /// Synchronous call to a web service address; the reply is returned as text.
    /// </summary>
    public class HttpRequestCaller
    {
        private string _Url;
        private BaseProxy _Proxy;
        private List<HttpRequestParameter> _Parameters = new List<HttpRequestParameter>();
        private HttpRequestMethod _Method = HttpRequestMethod.HttpGet;
        private HttpResponseFormat _ResponseFormat = HttpResponseFormat.Xml;

        public HttpRequestCaller(string url)
            : this(url, null)
        {
        }

        public HttpRequestCaller(string url, BaseProxy proxy)
        {
            _Url = url;
            _Proxy = proxy;
        }

        public List<HttpRequestParameter> Parameters
        {
            get { return _Parameters; }
        }

        public HttpRequestMethod Method
        {
            get { return _Method; }
            set { _Method = value; }
        }

        public HttpResponseFormat ResponseFormat
        {
            get { return _ResponseFormat; }
            set { _ResponseFormat = value; }
        }

        /// <summary>
        /// Sends the parameters and returns the reply, or "" when the server can't be reached or
        /// answers with an error.
        /// </summary>
        public string Call()
        {
            try
            {
                StringBuilder query = new StringBuilder();
                foreach (HttpRequestParameter parameter in _Parameters)
                {
                    if (query.Length > 0) query.Append('&');
                    query.Append(HttpUtility.UrlEncode(parameter.Name)).Append('=').Append(HttpUtility.UrlEncode(parameter.Value ?? ""));
                }

                string url = _Url;
                if (_Method == HttpRequestMethod.HttpGet && query.Length > 0)
                {
                    url += (url.Contains("?") ? "&" : "?") + query;
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (_Proxy != null)
                {
                    request.Proxy = _Proxy;
                }
                if (_Method == HttpRequestMethod.HttpPost)
                {
                    byte[] body = Encoding.UTF8.GetBytes(query.ToString());
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }

                string reply;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    reply = reader.ReadToEnd();
                }
                return ReadReply(reply);
            }
            catch (System.Exception)
            {
                return "";
            }
        }

        private string ReadReply(string reply)
        {
            switch (_ResponseFormat)
            {
                case HttpResponseFormat.Plain:
                    return reply.Trim();
                case HttpResponseFormat.Ini:
                    foreach (string line in reply.Split('\r', '\n'))
                    {
                        int equal = line.IndexOf('=');
                        if (equal >= 0) return line.Substring(equal + 1).Trim();
                    }
                    return "";
                default:
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(reply);
                    return document.DocumentElement.InnerText.Trim();
            }
        }
    }
}
