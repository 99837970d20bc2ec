/*
 * Runs a second copy of the game as a mono child process, sends it one text command per stdin
 * line, and gathers its stdout into a buffer filled on a background reader thread. WaitFor polls
 * by clearing that buffer, asking for a screen and object dump, and checking a quarter second
 * later. LogIn builds on WaitFor to register and sign in, and Dispose closes stdin, killing the
 * process if it does not exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace GO.Tests
{
	/// <summary>A second game, started as the README starts it, driven through its standard input.</summary>
	sealed class Peer : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();

		public Peer()
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe");
			process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
			// OutputDataReceived fires on another thread, so every access to output takes the same
			// lock.
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
		}

		public void Do(params string[] commands)
		{
			foreach (string c in commands) process.StandardInput.WriteLine(c);
		}

		/// <summary>Asks for the screen and the objects until they show the text; returns what they showed.</summary>
		public string WaitFor(string text, int seconds = 20)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (true)
			{
				// Clearing before each request means a match comes only from the dump answering
				// this poll, not from older output.
				lock (output) output.Clear();
				Do("screen", "objects");
				Thread.Sleep(250);
				string seen;
				lock (output) seen = output.ToString();
				if (seen.Contains(text)) return seen;
				// The timeout message carries the last dump to show what was on screen.
				if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException("no '" + text + "' in:\n" + seen);
			}
		}

		public void LogIn(string name)
		{
			Do("click REGISTER", "type 1 " + name, "type 2 pw", "click REGISTER");
			WaitFor("registered");
			Do("click BACK", "type 1 " + name, "type 2 pw", "click LOGIN");
			WaitFor("[PLAY AGAINST AI]");
		}

		public void Dispose()
		{
			try
			{
				process.StandardInput.Close();
				// Closing stdin lets the game end on its own; after 5 seconds it is killed, and
				// InvalidOperationException covers a process that has already gone.
				if (!process.WaitForExit(5000)) process.Kill();
			}
			catch (InvalidOperationException) { }
		}
	}
}
