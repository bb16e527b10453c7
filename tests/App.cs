using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Data.Sqlite;

/// <summary>
/// The app as the README starts it: stubs/AndroidHost in its own process, on an external-storage
/// folder of the test's, driven by the host's commands.
/// </summary>
sealed class App : IDisposable
{
	static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
	readonly Process host;
	readonly BlockingCollection<string> output = new BlockingCollection<string> ();
	public readonly List<string> Log = new List<string> ();
	public readonly string Storage;

	public App (string storage, string config)
	{
		Storage = storage;
		Directory.CreateDirectory (Path.Combine (storage, "BusTickets"));
		if (config != null)
			File.WriteAllText (Path.Combine (storage, "BusTickets", "config.txt"), config);
		host = Process.Start (new ProcessStartInfo ("mono", $"\"{Path.Combine (Bin, "AndroidHost.exe")}\" \"{Path.Combine (Bin, "BusTickets.dll")}\" \"{storage}\"") {
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
		});
		host.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add (e.Data); };
		host.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Log) Log.Add ("stderr: " + e.Data); };
		host.BeginOutputReadLine ();
		host.BeginErrorReadLine ();
	}

	/// <summary>
	/// A new storage folder with the settings (ports of this machine) and, when given, data put in
	/// the database that a first start (with no route group, so no download) made.
	/// </summary>
	public static App Start (string config = null, Action<App> data = null, string storage = null)
	{
		storage = storage ?? Path.Combine (Path.GetTempPath (), "bt-" + Guid.NewGuid ().ToString ("N"));
		config = config ?? Config ();
		if (data != null) {
			using (var first = new App (storage, config + "IdG=\n"))
				first.Started ();
			data (new App (storage));
		}
		var app = new App (storage, config);
		app.Started ();
		return app;
	}

	/// <summary>Waits for the start's reading (or download) of the local data to end.</summary>
	void Started ()
	{
		Until (() => Show ("spinnerTrasee").Contains ("selection=") && !Show ("buttonTraseu").Contains ("disabled"));
	}

	App (string storage) { Storage = storage; }

	public static string Config (int web = 1, int register = 1, string more = "")
	{
		return $"web=http://127.0.0.1:{web}/BusTickets.svc\ndatabase=demo\nuser=tablet\npassword=secret\nTcpIP=127.0.0.1\n" +
			$"TcpPort={register}\nNrCalBilet=1\nIdG=1\nIdBiletFooter=\nTimerAb=1000\nText95=Demo\nControl=Nu\n" +
			$"api=http://127.0.0.1:{web}/api\ntoken=DEMO-TOKEN\nIdFirma=1\n" + more;
	}

	/// <summary>Sends a command; the lines up to its "ok" (dialogs included). An error fails the test.</summary>
	public List<string> Do (string command)
	{
		host.StandardInput.WriteLine (command);
		var got = new List<string> ();
		string line;
		do {
			if (!output.TryTake (out line, 60000))
				throw new TimeoutException ("no answer to " + command + "\n" + string.Join ("\n", Log));
			lock (Log)
				Log.Add (line);
			got.Add (line);
			if (line.StartsWith ("error:") || line.StartsWith ("EXCEPTION"))
				throw new InvalidOperationException (command + ": " + line);
		} while (line != "ok");
		return got;
	}

	/// <summary>The line "show" prints for a view, or null.</summary>
	public string Show (string id)
	{
		return Do ("show").FirstOrDefault (l => l.StartsWith (id + " "));
	}

	public bool Dialog (string text)
	{
		lock (Log)
			return Log.Any (l => l.StartsWith ("DIALOG: ") && l.Contains (text));
	}

	/// <summary>Waits, looking again every 200 ms, until the condition holds; false after the time-out.</summary>
	public bool Until (Func<bool> condition, int ms = 20000)
	{
		var sw = Stopwatch.StartNew ();
		while (!condition ()) {
			if (sw.ElapsedMilliseconds > ms)
				return false;
			Do ("wait 200");
		}
		return true;
	}

	/// <summary>Logs the sample driver in (password 1234).</summary>
	public void Login ()
	{
		Do ("click btLogin");
		Do ("text EdPwd 1234");
		Do ("click btnok");
	}

	/// <summary>Taps a button twice, then waits out the 1.5 s of the first tap's arming.</summary>
	public void DoubleTap (string button)
	{
		Do ("click " + button);
		Do ("click " + button);
		Do ("wait 1600");
	}

	public string Db { get { return Path.Combine (Storage, "BusTickets", "BusTickets.db3"); } }

	public List<object[]> Query (string sql, params object[] args)
	{
		using (var cn = new SqliteConnection ("Data Source=" + Db)) {
			cn.Open ();
			var cmd = new SqliteCommand (sql, cn);
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue ("@p" + i, args [i]);
			var rows = new List<object[]> ();
			using (var r = cmd.ExecuteReader ())
				while (r.Read ()) {
					var row = new object [r.FieldCount];
					r.GetValues (row);
					rows.Add (row);
				}
			return rows;
		}
	}

	public void Sql (params string[] statements)
	{
		foreach (var s in statements)
			Query (s);
	}

	public void Dispose ()
	{
		if (host == null)
			return;
		try {
			host.StandardInput.WriteLine ("quit");
			if (!host.WaitForExit (10000))
				host.Kill ();
		} catch (Exception) {
		}
	}
}
