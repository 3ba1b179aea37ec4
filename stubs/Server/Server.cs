// Stand-in for the Communicator API server: users as name:password arguments, its address as --url.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Communicator_Server;

public static class Server
{
	public static readonly ConcurrentDictionary<string, string> Tokens = new();

	public static void Main(string[] args)
	{
		Start(args);
		Thread.Sleep(Timeout.Infinite);
	}

	public static void Start(string[] args)
	{
		var url = args.SkipWhile(arg => arg != "--url").ElementAtOrDefault(1) ?? "http://localhost:5000/";
		var users = args.Except(new[] { "--url", url });
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				var context = await listener.GetContextAsync();
				var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				var user = form["user"] + ":";
				var isToken = context.Request.Url.AbsolutePath == "/token";
				var allowed = isToken ? users.Any(known => known.StartsWith(user)) : users.Contains(user + form["password"]);
				if (allowed && isToken)
					Console.WriteLine("token of " + form["user"] + ": " + (Tokens[form["user"]] = form["token"]));
				context.Response.StatusCode = allowed ? 200 : 401;
				context.Response.Close();
			}
		});
	}
}
