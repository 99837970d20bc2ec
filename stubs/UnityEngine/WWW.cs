// Stand-in for the engine's web request: a real HTTP POST of the form's fields, done on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
	}

	public class WWW
	{
		volatile bool done;
		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return done; } }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			text = "";
			string body = string.Join("&", form.fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")).ToArray());
			ThreadPool.QueueUserWorkItem(_ => Post(body));
		}

		void Post(string body)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				// Unity's WWW has no timeout; here, a connection or response that takes over ten
				// seconds ends with error set.
				request.Timeout = 10000;
				request.Proxy = null;
				byte[] data = Encoding.UTF8.GetBytes(body);
				using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream())) text = reader.ReadToEnd();
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			done = true;
		}
	}
}
