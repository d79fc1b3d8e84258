// Stand-in for the game's ranking server, which can't be had: memory only, on 127.0.0.1, the port from the first argument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

class GameServer
{
	class Player
	{
		public string Id, Name, Creation;
		public int Floor;
	}

	static readonly List<Player> players = new List<Player>();

	static void Main(string[] args)
	{
		string prefix = "http://127.0.0.1:" + args[0] + "/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("GameServer listening on " + prefix);
		Console.Out.Flush();
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			HttpListenerResponse response = context.Response;
			try
			{
				Handle(context.Request, response);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				response.StatusCode = 500;
			}
			finally
			{
				response.Close();
			}
		}
	}

	static void Handle(HttpListenerRequest request, HttpListenerResponse response)
	{
		string path = request.Url.AbsolutePath;
		if (request.HttpMethod == "POST" && path == "/rank")
		{
			Dictionary<string, string> form;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				form = ParseForm(reader.ReadToEnd());
			string id = Field(form, "id"), creation = Field(form, "creation");
			if (creation != "")
			{
				int floor;
				int.TryParse(Field(form, "floor"), out floor);
				Player player = new Player { Id = id, Name = Field(form, "name"), Floor = floor, Creation = creation };
				int index = players.FindIndex(p => p.Id == id);
				if (index < 0)
					players.Add(player);
				else if (floor >= players[index].Floor)
					players[index] = player;
			}
			StringBuilder ranking = new StringBuilder();
			foreach (Player p in players.OrderByDescending(x => x.Floor))
				ranking.Append(p.Id + "|" + p.Name + "|" + p.Floor + "|0+");
			Reply(response, 200, ranking.ToString());
		}
		else if (request.HttpMethod == "GET" && path == "/creation")
		{
			string id = request.QueryString["id"];
			Player player = players.Find(p => p.Id == id);
			if (player == null)
				Reply(response, 404, "");
			else
			{
				string[] fields = player.Creation.Split(new[] { '|' }, 3);
				Reply(response, 200, player.Id + "|" + player.Name + "|" + (fields.Length > 2 ? fields[2] : ""));
			}
		}
		else
			Reply(response, 404, "");
	}

	static Dictionary<string, string> ParseForm(string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			string[] kv = pair.Split(new[] { '=' }, 2);
			form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
		}
		return form;
	}

	static string Field(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : "";
	}

	static void Reply(HttpListenerResponse response, int status, string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		response.StatusCode = status;
		response.ContentType = "text/plain; charset=utf-8";
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
	}
}
