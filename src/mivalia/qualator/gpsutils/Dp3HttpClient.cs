using System.Net.Http;

namespace jp.mivalia.qualator.gpsutils
{
	/// <summary>
	/// The program's HTTP client: GET, form POST and multipart upload, keeping the status code and
	/// the answer's "key=value" lines. The environment variable MIVALIA_SERVER (for example
	/// http://127.0.0.1:8765) sends every request to that origin with the URL's own path and query.
	/// </summary>
	public class Dp3HttpClient : java.lang.Object
	{
		private static readonly HttpClient client = new HttpClient();

		public string err = "";

		private int statusCode;

		private string response = "";

		private static string target(string url)
		{
			string server = System.Environment.GetEnvironmentVariable("MIVALIA_SERVER");
			if (string.IsNullOrEmpty(server))
			{
				return url;
			}
			System.Uri uri = new System.Uri(url);
			return server.TrimEnd('/') + uri.PathAndQuery;
		}

		private static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> fields(java.util.HashMap @params)
		{
			var list = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
			for (java.util.Iterator it = @params.keySet().iterator(); it.hasNext();)
			{
				string key = (string)it.next();
				list.Add(new System.Collections.Generic.KeyValuePair<string, string>(key, (string)@params.get(key)));
			}
			return list;
		}

		private string send(HttpRequestMessage request)
		{
			err = "";
			try
			{
				using (HttpResponseMessage answer = client.Send(request))
				{
					statusCode = (int)answer.StatusCode;
					response = answer.Content.ReadAsStringAsync().Result;
				}
			}
			catch (System.Exception e)
			{
				statusCode = 0;
				response = "";
				err = e.Message;
			}
			return response;
		}

		public virtual string get(string url)
		{
			return send(new HttpRequestMessage(HttpMethod.Get, target(url)));
		}

		public virtual void post(string url, java.util.HashMap @params)
		{
			send(new HttpRequestMessage(HttpMethod.Post, target(url)) { Content = new FormUrlEncodedContent(fields(@params)) });
		}

		/// <summary>Sends the params and the file (as the part named type) as multipart/form-data.</summary>
		public virtual void uploadFile(string path, string type, string url, java.util.HashMap @params)
		{
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (var field in fields(@params))
			{
				content.Add(new StringContent(field.Value), field.Key);
			}
			try
			{
				content.Add(new ByteArrayContent(System.IO.File.ReadAllBytes(path)), type, new java.io.File(path).getName());
			}
			catch (System.IO.IOException e)
			{
				err = e.Message;
				return;
			}
			send(new HttpRequestMessage(HttpMethod.Post, target(url)) { Content = content });
		}

		public virtual int getStatusCode()
		{
			return statusCode;
		}

		/// <summary>The value of a "key=value" line of the last answer, or null.</summary>
		public virtual string getResponseByKey(string key)
		{
			foreach (string line in response.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && line.Substring(0, eq).Trim() == key)
				{
					return line.Substring(eq + 1).Trim();
				}
			}
			return null;
		}
	}
}
