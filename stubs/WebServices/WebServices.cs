// Stand-in for the two web services the program calls, on 127.0.0.1 at the port given as the
// argument: the POI service (/poi/index.cgi) and the friend-list service (/fbcallback/*.cgi).
// Start it with: dotnet run --project stubs/WebServices -- 8765
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public sealed class WebServices : IDisposable
{
	/// <summary>An upload to the POI service: its point and the parts it carried.</summary>
	public sealed class Upload
	{
		public double Lon, Lat;
		public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
	}

	public readonly List<Upload> Uploads = new List<Upload>();
	public readonly Dictionary<string, string> ShareListIds = new Dictionary<string, string>();
	public readonly Dictionary<string, Dictionary<string, string>> Users = new Dictionary<string, Dictionary<string, string>>();

	/// <summary>Points closer than this many metres count as the same place.</summary>
	private const double NEAR_METRES = 100;

	private readonly HttpListener listener = new HttpListener();

	public static WebServices Start(int port)
	{
		var s = new WebServices();
		s.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		s.listener.Start();
		s.listener.BeginGetContext(s.serve, null);
		return s;
	}

	public static void Main(string[] args)
	{
		using (Start(int.Parse(args[0])))
		{
			Console.WriteLine("listening on 127.0.0.1:" + args[0]);
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}

	public void Dispose() => listener.Close();

	private void serve(IAsyncResult ar)
	{
		HttpListenerContext ctx;
		try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(serve, null); }
		catch (Exception) { return; }
		int status = 200;
		string body = "";
		try
		{
			var form = parse(ctx.Request, out Dictionary<string, byte[]> files);
			lock (this)
			{
				switch (ctx.Request.Url.AbsolutePath)
				{
					case "/poi/index.cgi": body = poi(form, files, ref status); break;
					case "/fbcallback/updateShareListId.cgi": status = shareList(form); break;
					case "/fbcallback/updateme.cgi": status = updateMe(form); break;
					default: status = 404; break;
				}
			}
		}
		catch (Exception) { status = 400; }
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		ctx.Response.StatusCode = status;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	private string poi(Dictionary<string, string> form, Dictionary<string, byte[]> files, ref int status)
	{
		if (!form.TryGetValue("lon", out string lonText) || !form.TryGetValue("lat", out string latText)
			|| !double.TryParse(lonText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lon)
			|| !double.TryParse(latText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lat))
		{
			status = 400;
			return "";
		}
		if (files.Count > 0)
		{
			Uploads.Add(new Upload { Lon = lon, Lat = lat, Files = files });
			return "result=1\n";
		}
		bool near = Uploads.Any(u => metres(u.Lon, u.Lat, lon, lat) < NEAR_METRES);
		return "result=" + (near ? "0" : "1") + "\n";
	}

	private static double metres(double lon1, double lat1, double lon2, double lat2)
	{
		double dy = (lat2 - lat1) * 111320.0;
		double dx = (lon2 - lon1) * 111320.0 * Math.Cos(lat1 * Math.PI / 180.0);
		return Math.Sqrt(dx * dx + dy * dy);
	}

	private int shareList(Dictionary<string, string> form)
	{
		if (!has(form, "id", "key", "listid") || !long.TryParse(form["id"], out _) || !long.TryParse(form["listid"], out _)) return 400;
		ShareListIds[form["id"]] = form["listid"];
		return 200;
	}

	private int updateMe(Dictionary<string, string> form)
	{
		if (!has(form, "id", "expires", "json", "key") || !long.TryParse(form["id"], out _)) return 400;
		try { System.Text.Json.JsonDocument.Parse(form["json"]).Dispose(); }
		catch (System.Text.Json.JsonException) { return 400; }
		Users[form["id"]] = form;
		return 200;
	}

	private static bool has(Dictionary<string, string> form, params string[] keys) => keys.All(form.ContainsKey);

	/// <summary>The query, form or multipart fields of a request; file parts go to files.</summary>
	private static Dictionary<string, string> parse(HttpListenerRequest req, out Dictionary<string, byte[]> files)
	{
		var form = new Dictionary<string, string>();
		files = new Dictionary<string, byte[]>();
		foreach (string k in req.QueryString.AllKeys.Where(k => k != null)) form[k] = req.QueryString[k];
		var ms = new MemoryStream();
		req.InputStream.CopyTo(ms);
		byte[] data = ms.ToArray();
		string type = req.ContentType ?? "";
		if (type.StartsWith("application/x-www-form-urlencoded"))
		{
			foreach (string pair in Encoding.UTF8.GetString(data).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}
		else if (type.StartsWith("multipart/form-data"))
		{
			string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
			byte[] sep = Encoding.ASCII.GetBytes(boundary);
			int pos = indexOf(data, sep, 0);
			while (pos >= 0)
			{
				int start = pos + sep.Length + 2;
				int next = indexOf(data, sep, start);
				if (next < 0) break;
				int headerEnd = indexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				string headers = Encoding.UTF8.GetString(data, start, headerEnd - start);
				byte[] content = data.Skip(headerEnd + 4).Take(next - 2 - headerEnd - 4).ToArray();
				string name = attribute(headers, "name"), file = attribute(headers, "filename");
				if (file != null) files[name] = content;
				else form[name] = Encoding.UTF8.GetString(content);
				pos = next;
			}
		}
		return form;
	}

	private static string attribute(string headers, string key)
	{
		int i = headers.IndexOf("; " + key + "=");
		if (i < 0) return null;
		string rest = headers.Substring(i + key.Length + 3);
		return rest.StartsWith("\"") ? rest.Substring(1, rest.IndexOf('"', 1) - 1) : rest.Split(';', '\r')[0];
	}

	private static int indexOf(byte[] data, byte[] what, int from)
	{
		for (int i = from; i <= data.Length - what.Length; i++)
			if (data.AsSpan(i, what.Length).SequenceEqual(what)) return i;
		return -1;
	}
}
