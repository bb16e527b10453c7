/*
 * Web service helpers for the tests. Server copies server-data into a new temporary directory,
 * runs BusTicketsServer.exe under mono on a free port over that copy, and reads back the uploads
 * the server writes there. FakeService is an HttpListener that answers every SOAP request with one
 * fixed result, wrapped in a response named after the requested operation. FreePort is shared by
 * all the test servers and registers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>The web service stand-in (stubs/BusTicketsServer) on a free port, on a copy of its sample data.</summary>
sealed class Server : IDisposable
{
	public readonly int Port = FreePort ();
	/// <summary>
	/// A new directory for each instance, so servers running at the same time never share data
	/// files.
	/// </summary>
	public readonly string Data = Path.Combine (Path.GetTempPath (), "bts-" + Guid.NewGuid ().ToString ("N"));
	readonly Process process;

	public Server ()
	{
		string bin = AppDomain.CurrentDomain.BaseDirectory;
		foreach (var f in Directory.GetFiles (Path.Combine (bin, "server-data"), "*", SearchOption.AllDirectories)) {
			// Keeps the path relative to server-data by cutting that prefix plus its separator,
			// then rebuilds it under Data.
			var to = Path.Combine (Data, f.Substring (Path.Combine (bin, "server-data").Length + 1));
			Directory.CreateDirectory (Path.GetDirectoryName (to));
			File.Copy (f, to);
		}
		process = Process.Start (new ProcessStartInfo ("mono", $"\"{Path.Combine (bin, "BusTicketsServer.exe")}\" {Port} \"{Data}\"") {
			UseShellExecute = false, RedirectStandardOutput = true
		});
		// Blocks until the server prints its first line, taken as the sign that it is listening;
		// there is no timeout.
		process.StandardOutput.ReadLine ();
	}

	public static int FreePort ()
	{
		// Port 0 lets the OS choose. The listener is stopped at once, so the port is only known to
		// be free at this moment.
		var l = new TcpListener (IPAddress.Loopback, 0);
		l.Start ();
		int port = ((IPEndPoint) l.LocalEndpoint).Port;
		l.Stop ();
		return port;
	}

	public string[] Uploads (string operation)
	{
		// Uploads are read from Data/demo/uploads/<operation>.txt; if no such file exists, an
		// empty array is returned.
		var f = Path.Combine (Data, "demo", "uploads", operation + ".txt");
		return File.Exists (f) ? File.ReadAllLines (f) : new string[0];
	}

	public void Dispose ()
	{
		if (!process.HasExited)
			process.Kill ();
	}
}

/// <summary>A web service that answers every SOAP call with the same text.</summary>
sealed class FakeService : IDisposable
{
	public readonly int Port = Server.FreePort ();
	readonly HttpListener listener = new HttpListener ();

	public FakeService (string answer)
	{
		listener.Prefixes.Add ("http://127.0.0.1:" + Port + "/");
		listener.Start ();
		new Thread (() => {
			while (listener.IsListening) {
				HttpListenerContext c;
				try { c = listener.GetContext (); } catch (Exception) { return; }
				// The body is split on '<', and the operation is taken from the first piece
				// declaring the tempuri namespace, up to its first space. For example, "Login
				// xmlns=..." gives Login.
				string op = new StreamReader (c.Request.InputStream).ReadToEnd ().Split ('<').First (t => t.Contains ("xmlns=\"http://tempuri.org/\"")).Split (' ') [0];
				// Names the elements <op>Response and <op>Result, putting answer inside them
				// without escaping.
				var body = Encoding.UTF8.GetBytes ("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + op +
					"Response xmlns=\"http://tempuri.org/\"><" + op + "Result>" + answer + "</" + op + "Result></" + op + "Response></s:Body></s:Envelope>");
				c.Response.ContentType = "text/xml; charset=utf-8";
				c.Response.OutputStream.Write (body, 0, body.Length);
				c.Response.Close ();
			}
		}) { IsBackground = true }.Start ();
	}

	/// <summary>
	/// Closing the listener makes GetContext throw, which ends the serving loop.
	/// </summary>
	public void Dispose () { listener.Close (); }
}
