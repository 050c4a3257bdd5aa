// Stand-in for the game's score server: listens on http://127.0.0.1:PORT/ and keeps the scores it
// is sent in memory. Every request is a POST of form fields checked against the user and password:
//   action=insert, name, id, score, level  -> "OK"
//   action=scores, level, count            -> {"data":[{"name":..,"score":..},..]}, best first
// A wrong user or password answers 401, any other bad request 400.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class ScoreServer {
	class Score { public string Name; public long Value; public int Level; }

	readonly List<Score> scores = new List<Score>();
	HttpListener listener;
	string user, password;

	/// <summary>Starts listening on the port (0 takes a free one) and returns the address.</summary>
	public string Start(int port, string user, string password) {
		if (port == 0) {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		this.user = user;
		this.password = password;
		string url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		return url;
	}

	public void Stop() {
		listener.Close();
	}

	void Serve() {
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return; // stopped
			}
			int status = 200;
			string body;
			try {
				body = Answer(context.Request, ref status);
			} catch (Exception e) {
				status = 400;
				body = e.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = status == 200 && body != "OK" ? "application/json" : "text/plain";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Answer(HttpListenerRequest request, ref int status) {
		if (request.HttpMethod != "POST") {
			status = 400;
			return "POST form fields";
		}
		string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		var form = System.Web.HttpUtility.ParseQueryString(text);
		if (form["user"] != user || form["password"] != password) {
			status = 401;
			return "wrong user or password";
		}
		int level = int.Parse(form["level"]);
		switch (form["action"]) {
		case "insert":
			string name = form["name"];
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("no name");
			scores.Add(new Score { Name = name, Value = long.Parse(form["score"]), Level = level });
			return "OK";
		case "scores":
			var best = scores.Where(s => s.Level == level).OrderByDescending(s => s.Value)
				.Take(int.Parse(form["count"])).Select(s => new { name = s.Name, score = s.Value });
			return JsonSerializer.Serialize(new { data = best });
		default:
			status = 400;
			return "unknown action";
		}
	}

	/// <summary>Runs the server from the command line: port, user, password; stops when killed.</summary>
	public static void Main(string[] args) {
		if (args.Length != 3) {
			Console.Error.WriteLine("usage: ScoreServer PORT USER PASSWORD");
			Environment.Exit(2);
		}
		Console.WriteLine("Score server on " + new ScoreServer().Start(int.Parse(args[0]), args[1], args[2]));
		Thread.Sleep(Timeout.Infinite);
	}
}
