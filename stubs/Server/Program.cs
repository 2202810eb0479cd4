// Stand-in for the publisher's servers, reached through http_proxy: the analytics server (log.php and
// report_device.php append each posted form as one line to a log file and answer 200) and the koin register, a
// licence server, which always refuses (403). Usage: Server <port> <log file>
using System;
using System.IO;
using System.Net;

class Program
{
	static void Main(string[] args)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + args[0] + "/");
		listener.Start();
		Console.WriteLine("server on port " + args[0] + ", log " + args[1]);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string page = Path.GetFileName(context.Request.Url.AbsolutePath);
			if (page == "log.php" || page == "report_device.php")
			{
				using (var reader = new StreamReader(context.Request.InputStream))
					File.AppendAllText(args[1], context.Request.Url.Host + "/" + page + " " + reader.ReadToEnd() + Environment.NewLine);
				context.Response.StatusCode = 200;
			}
			else
				context.Response.StatusCode = 403;
			context.Response.Close();
		}
	}
}
