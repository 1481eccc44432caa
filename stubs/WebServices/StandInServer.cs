// Stand-in for the remote servers the code calls: the web services (see Services.cs) and the
// torrent index sites (see Site.cs and Sites/). A small HTTP/1.1 server on 127.0.0.1 that takes
// requests sent to it directly or through http_proxy (absolute URL in the request line).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;

namespace WebServices
{
	/// <summary>
	/// Listens on 127.0.0.1:port and answers each request through Services, else the Site of the host, else 404.
	/// </summary>
	public class StandInServer : IDisposable
	{
		#region Fields

		private readonly TcpListener _Listener;

		private readonly Dictionary<string, Site> _Sites;

		private volatile bool _Stopped;

		#endregion

		#region Constructors

		/// <summary>
		/// Starts listening; port 0 takes a free port (see Port).
		/// </summary>
		public StandInServer(int port)
		{
			_Sites = typeof(Site).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(Site)) && !t.IsAbstract)
				.Select(t => (Site) Activator.CreateInstance(t))
				.ToDictionary(s => s.Host, StringComparer.OrdinalIgnoreCase);

			_Listener = new TcpListener(IPAddress.Loopback, port);
			_Listener.Start();
			var thread = new Thread(Accept);
			thread.IsBackground = true;
			thread.Start();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The port listened on.
		/// </summary>
		public int Port
		{
			get { return ((IPEndPoint) _Listener.LocalEndpoint).Port; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Stops listening.
		/// </summary>
		public void Dispose()
		{
			_Stopped = true;
			_Listener.Stop();
		}

		private void Accept()
		{
			while (!_Stopped)
			{
				TcpClient client;
				try
				{
					client = _Listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				// A thread of its own for each connection: the callers' workers may fill the thread pool
				// while they wait for these answers.
				var serve = new Thread(() => Serve(client));
				serve.IsBackground = true;
				serve.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;

					string[] requestLine = ReadLine(stream).Split(' ');
					var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
					string line;
					while ((line = ReadLine(stream)) != "")
					{
						int colon = line.IndexOf(':');
						if (colon > 0)
							headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
					}

					string method = requestLine[0].ToUpperInvariant();
					string target = requestLine.Length > 1 ? requestLine[1] : "/";
					var url = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? new Uri(target) : new Uri("http://" + (headers["Host"] ?? "127.0.0.1") + target);

					var parameters = HttpUtility.ParseQueryString(url.Query);
					int length = Number(headers["Content-Length"]);
					if (length > 0)
					{
						if ((headers["Expect"] ?? "").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
							Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
						parameters.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(ReadBytes(stream, length))));
					}

					string contentType;
					byte[] body;
					Site site;
					if (!Services.TryAnswer(method, url, parameters, out contentType, out body))
						body = _Sites.TryGetValue(url.Host, out site) ? site.Answer(url, parameters, out contentType) : null;

					if (body == null)
					{
						contentType = "text/html";
						body = Encoding.ASCII.GetBytes("<html><body><h1>404 Not Found</h1></body></html>");
						Respond(stream, "404 Not Found", contentType, body);
					}
					else
						Respond(stream, "200 OK", contentType, body);
				}
				catch (Exception e)
				{
					Console.WriteLine("StandInServer: " + e.Message);
				}
			}
		}

		private static void Respond(Stream stream, string status, string contentType, byte[] body)
		{
			Write(stream, "HTTP/1.1 " + status + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(body, 0, body.Length);
			stream.Flush();
		}

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		private static string ReadLine(Stream stream)
		{
			var line = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) >= 0 && b != '\n')
			{
				if (b != '\r')
					line.Append((char) b);
			}
			return line.ToString();
		}

		private static byte[] ReadBytes(Stream stream, int length)
		{
			byte[] bytes = new byte[length];
			int read = 0, n;
			while (read < length && (n = stream.Read(bytes, read, length - read)) > 0)
				read += n;
			return bytes;
		}

		private static int Number(string text)
		{
			int number;
			return int.TryParse(text, out number) ? number : 0;
		}

		#endregion
	}
}
