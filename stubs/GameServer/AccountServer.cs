// Stand-in for the game's account server: register, login and the item line, over HTTP POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class AccountServer
	{
		private const string KEY = "YOUR-32-CHARACTER-ENCRYPTION-KEY";
		private const string IV = "YOUR-32-CHARACTER-INIT-VECTOR-IV";

		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, string> users = new Dictionary<string, string>();  // one request at a time: no lock

		public AccountServer(string prefix)
		{
			listener.Prefixes.Add(prefix);
		}

		public void Start()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string answer;
				try
				{
					answer = Answer(ReadForm(context.Request));
				}
				catch (Exception e)
				{
					Console.WriteLine("account server: " + e.Message);
					answer = "server error";
				}
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			string text;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				text = reader.ReadToEnd();

			Dictionary<string, string> form = new Dictionary<string, string> { { "action", "" }, { "username", "" }, { "password", "" } };
			foreach (string pair in text.Split('&'))
			{
				string[] nv = pair.Split(new char[] { '=' }, 2);
				form[Decode(nv[0])] = nv.Length > 1 ? Decode(nv[1]) : "";
			}
			return form;
		}

		private static string Decode(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		private string Answer(Dictionary<string, string> form)
		{
			string action = form["action"], username = form["username"], password = form["password"], known;
			if (action == "register")
			{
				if (username.Length == 0 || password.Length == 0)
					return "username and password are required";
				if (users.ContainsKey(username))
					return "username already taken";
				users[username] = password;
				return "OK";
			}
			if (action == "login")
				return users.TryGetValue(username, out known) && known == password ? "OK" : "wrong username or password";
			if (action == "items")
			{
				string encrypted = Encrypt(ItemLine() + "\n");
				return "OK" + Md5(encrypted) + encrypted;
			}
			return "unknown action";
		}

		private static string ItemLine()
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "items.txt");
			List<string> records = new List<string>();
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim().Length > 0 && !line.Trim().StartsWith("#"))
					records.Add(line.Trim());
			}
			return string.Join(";", records.ToArray());
		}

		private static string Encrypt(string input)
		{
			using (RijndaelManaged rj = new RijndaelManaged
			{
				KeySize = 256,
				BlockSize = 256,
				Mode = CipherMode.CBC,
				Padding = PaddingMode.Zeros,
				Key = Encoding.UTF8.GetBytes(KEY),
				IV = Encoding.UTF8.GetBytes(IV)
			})
			using (MemoryStream memory = new MemoryStream())
			{
				using (CryptoStream stream = new CryptoStream(memory, rj.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] bytes = Encoding.UTF8.GetBytes(input);
					stream.Write(bytes, 0, bytes.Length);
				}
				return Convert.ToBase64String(memory.ToArray());
			}
		}

		private static string Md5(string text)
		{
			StringBuilder builder = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)))
				builder.Append(b.ToString("x2"));
			return builder.ToString();
		}
	}
}
