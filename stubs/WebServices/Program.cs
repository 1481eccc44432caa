// Stand-in for the remote servers the code calls (web services and torrent sites): the console
// program that runs StandInServer until Enter is pressed or it is killed.
using System;
using System.Threading;

namespace WebServices
{
	/// <summary>
	/// Entry point: WebServices.exe port [latestVersion].
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = int.Parse(args[0]);
			if (args.Length > 1)
				Services.LatestVersion = args[1];

			using (var server = new StandInServer(port))
			{
				Console.WriteLine("Listening on 127.0.0.1:" + server.Port);
				// Without a console (started in the background) ReadLine returns null at once: wait to be killed.
				if (Console.ReadLine() == null)
					Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
