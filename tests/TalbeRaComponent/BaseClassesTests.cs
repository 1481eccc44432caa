/*
 * Tests for the TalbeRa component classes, each using a real local listener, real files or real
 * drawing instead of mocks. OneReplyServer stands in for a web service: a test starts it with a
 * canned reply, makes exactly one call to its Url, and then checks the Method and Received
 * parameters that the server captured. The file-based tests write under TestEnvironment.Folder.
 * The settings test calls TestEnvironment.Prepare first and then checks that ApplicationData
 * points inside that folder, so saved keys stay out of the user's real profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using TalbeRa.Component;
using TalbeRa.Config.AppSettings;
using TalbeRa.Exception;
using TalbeRa.Formatting;
using TalbeRa.Globalization;
using TalbeRa.Net;
using TalbeRa.Serialization;
using Xunit;

namespace UltraTorrent.Tests.TalbeRaComponent
{
    /// <summary>
    /// A web service on 127.0.0.1 that answers one request with the given body and keeps what it was sent.
    /// </summary>
    internal sealed class OneReplyServer : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();
        private readonly Thread _Thread;
        /// <summary>
        /// Method and Received are set on the listener thread before the reply is written, so they
        /// are filled in by the time the caller has its answer.
        /// </summary>
        public string Url;
        public string Method;
        public NameValueCollection Received;

        public OneReplyServer(string reply)
        {
            // HttpListener prefixes must end in a slash; tests append a method name such as
            // "Login" to this Url, and the result still falls under the prefix.
            Url = string.Format("http://127.0.0.1:{0}/ws/", TestEnvironment.FreePort());
            _Listener.Prefixes.Add(Url);
            _Listener.Start();
            // The thread serves a single GetContext, so any second request to the same server gets
            // no answer.
            _Thread = new Thread(() =>
            {
                HttpListenerContext context = _Listener.GetContext();
                Method = context.Request.HttpMethod;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // POST parameters come from the body and other methods' parameters from the query
                // string, so the tests see the parameters the same way whichever method the caller
                // uses.
                Received = HttpUtility.ParseQueryString(Method == "POST" ? body : context.Request.Url.Query);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        public void Dispose()
        {
            // The join waits up to five seconds for the reply to be sent, so the listener is not
            // closed while a response is still going out.
            _Thread.Join(5000);
            _Listener.Close();
        }
    }

    public class HttpRequestCallerTests
    {
        [Fact]
        public void GetSendsTheParametersAndReadsTheXmlReply()
        {
            using (OneReplyServer server = new OneReplyServer("<?xml version=\"1.0\"?><string xmlns=\"http://tempuri.org/\">200</string>"))
            {
                HttpRequestCaller caller = new HttpRequestCaller(server.Url + "Login", null);
                // "jo & co" and "p=1" contain '&' and '=', so they arrive intact only if the
                // caller URL-encodes each value.
                caller.Parameters.Add(new HttpRequestParameter("Username", "jo & co"));
                caller.Parameters.Add(new HttpRequestParameter("Password", "p=1"));

                Assert.Equal("200", caller.Call());
                Assert.Equal("GET", server.Method);
                Assert.Equal("jo & co", server.Received["Username"]);
                Assert.Equal("p=1", server.Received["Password"]);
            }
        }

        [Fact]
        public void PostSendsTheParametersInTheBody()
        {
            using (OneReplyServer server = new OneReplyServer("http://127.0.0.1/setup.exe\r\n"))
            {
                HttpRequestCaller caller = new HttpRequestCaller(server.Url + "GetUrl");
                caller.Method = HttpRequestMethod.HttpPost;
                caller.ResponseFormat = HttpResponseFormat.Plain;
                caller.Parameters.Add(new HttpRequestParameter("AppId", "42"));

                Assert.Equal("http://127.0.0.1/setup.exe", caller.Call());
                Assert.Equal("POST", server.Method);
                Assert.Equal("42", server.Received["AppId"]);
            }
        }

        [Fact]
        public void IniReplyGivesTheFirstValue()
        {
            using (OneReplyServer server = new OneReplyServer("Result=405\nMessage=update"))
            {
                HttpRequestCaller caller = new HttpRequestCaller(server.Url + "CheckVersion");
                caller.ResponseFormat = HttpResponseFormat.Ini;
                // From "Result=405\nMessage=update", the Ini format gives 405, the value of the
                // first line.
                Assert.Equal("405", caller.Call());
            }
        }

        [Fact]
        public void UnreachableServerGivesEmptyReply()
        {
            // The port from FreePort is not served here, so the call fails, and Call is expected
            // to give "" rather than throw.
            HttpRequestCaller caller = new HttpRequestCaller(string.Format("http://127.0.0.1:{0}/Login", TestEnvironment.FreePort()));
            Assert.Equal("", caller.Call());
        }
    }

    public class GenericApplicationExceptionTests
    {
        [Fact]
        public void SendToWebServicePostsTheReport()
        {
            using (OneReplyServer server = new OneReplyServer("<string>ok</string>"))
            {
                // The message argument arrives as Message, the id as AppId, and the exception's
                // text inside Exception.
                new GenericApplicationException(server.Url + "exception/", "UltraTorrent", "app-1", new InvalidOperationException("engine down")).SendToWebService();
                Assert.Equal("POST", server.Method);
                Assert.Equal("app-1", server.Received["AppId"]);
                Assert.Equal("UltraTorrent", server.Received["Message"]);
                Assert.Contains("engine down", server.Received["Exception"]);
            }
        }

        [Fact]
        public void SendToWebServiceNeverThrows()
        {
            // Both an unreachable URL and a null URL are tried; the test passes only if neither
            // call throws.
            new GenericApplicationException(string.Format("http://127.0.0.1:{0}/exception/", TestEnvironment.FreePort()), "parse", "app", "1.0", null).SendToWebService();
            new GenericApplicationException(null, "parse", "app", "1.0", null).SendToWebService();
        }
    }

    public class SettingsAndTextsTests
    {
        [Fact]
        public void LanguageFileGivesItsTextsAndDefaultsElsewhere()
        {
            string file = Path.Combine(TestEnvironment.Folder, "it.xml");
            File.WriteAllText(file, "<language><all>Tutti</all></language>");

            Assert.Equal("Tutti", new LanguageManager(file).GetElement("all", "All").Value);
            Assert.Equal("Clear", new LanguageManager(file).GetElement("clear", "Clear").Value);
            Assert.Equal("All", new LanguageManager(null).GetElement("all", "All").Value);
        }

        [Fact]
        public void SavedKeyIsReadBackAndMissingKeyGivesDefault()
        {
            TestEnvironment.Prepare();
            AppSettingsHelper.SaveKey("username", "first");
            // Saving the same key twice keeps only the second value.
            AppSettingsHelper.SaveKey("username", "jo");
            Assert.Equal("jo", AppSettingsHelper.ReadKey("username", ""));
            Assert.Equal("false", AppSettingsHelper.ReadKey("never-saved", "false"));
            // Asserts that ApplicationData starts with the test folder, so the keys above were
            // saved inside it.
            Assert.StartsWith(TestEnvironment.Folder, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
        }

        [Fact]
        public void SizesAndSpeedsAreReadable()
        {
            // 12898426 / 1048576 = 12.30 gives "12.30 MB"; 512 is below 1024 and stays whole
            // bytes; a negative size gives ""; and 1536 / 1024 = 1.50 gives "1.50 KB/s".
            Assert.Equal("12.30 MB", string.Format(new SizeFormatProvider(), "{0:fs}", 12898426L));
            Assert.Equal("512 B", string.Format(new SizeFormatProvider(), "{0:fs}", 512));
            Assert.Equal("", string.Format(new SizeFormatProvider(), "{0:fs}", -1L));
            Assert.Equal("1.50 KB/s", string.Format(new SpeedFormatProvider(), "{0:fs}", 1536));
        }

        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void ListIsSavedAndReadBack()
        {
            string file = Path.Combine(TestEnvironment.Folder, "items.xml");
            SerializationHelper helper = new SerializationHelper();
            helper.SerializeObject(file, new List<Item> { new Item { Name = "a", Count = 2 } });

            List<Item> items = helper.DeSerializeObject<List<Item>>(file);
            Assert.Equal("a", Assert.Single(items).Name);
            Assert.Equal(2, items[0].Count);
            // Reading a file that does not exist gives null instead of throwing.
            Assert.Null(helper.DeSerializeObject<List<Item>>(Path.Combine(TestEnvironment.Folder, "none.xml")));
        }
    }

    public class PersonalizableProgressBarTests
    {
        [Fact]
        public void BarIsPaintedUpToThePosition()
        {
            using (PersonalizableProgressBar bar = new PersonalizableProgressBar())
            using (Bitmap bitmap = new Bitmap(200, 20))
            {
                bar.Size = new Size(200, 20);
                bar.ColorText = Color.White;
                bar.ColorBarBorder = bar.ColorBarCenter = Color.Blue;
                bar.Position = 50;
                // DrawToBitmap paints the control into the bitmap without showing it on screen.
                bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 20));

                // On the middle row y = 10, x = 20 lies inside the part filled for Position 50,
                // and x = 180 lies past it.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(180, 10).ToArgb());
            }
        }
    }
}
