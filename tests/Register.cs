/*
 * Two registers for the tests. Register runs CasaMarcat.exe under mono on a free port, with a
 * temporary settings file made from casa.txt plus extra lines, and collects every line it writes
 * to stdout so tests can check what it printed. FakeRegister is an in-process TCP server that
 * reads framed requests and answers each command byte from a given table, optionally with a wrong
 * sum. Dispose kills the process or stops the listener.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>The cash register stand-in (stubs/CasaMarcat) on a free port, with the sample settings and changes.</summary>
sealed class Register : IDisposable
{
	public readonly int Port = Server.FreePort ();
	readonly Process process;
	public readonly List<string> Printed = new List<string> ();

	public Register (string settings = "")
	{
		// The caller's settings text is appended after the full contents of the shipped casa.txt.
		string bin = AppDomain.CurrentDomain.BaseDirectory, file = Path.GetTempFileName ();
		File.WriteAllText (file, File.ReadAllText (Path.Combine (bin, "casa.txt")) + settings);
		process = Process.Start (new ProcessStartInfo ("mono", $"\"{Path.Combine (bin, "CasaMarcat.exe")}\" {Port} \"{file}\"") {
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
		});
		var up = new ManualResetEventSlim ();
		// This handler runs on a reader thread, so Printed is locked. Every event sets the signal,
		// including the final one where Data is null at end of stream.
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Printed) Printed.Add (e.Data); up.Set (); };
		process.BeginOutputReadLine ();
		// Waits at most 10 seconds for the first output line; on timeout the constructor returns
		// anyway.
		up.Wait (10000);
	}

	/// <summary>
	/// Sends the line "z" to the program's standard input; RegisterTests calls it once a Z report
	/// is due.
	/// </summary>
	public void Z () { process.StandardInput.WriteLine ("z"); }

	/// <summary>
	/// Takes the same lock as the output handler, because lines can arrive while a test is checking
	/// them.
	/// </summary>
	public bool Has (string line) { lock (Printed) return Printed.Contains (line); }

	public void Dispose ()
	{
		if (!process.HasExited)
			process.Kill ();
	}
}

/// <summary>A register that answers each command with the data given for it (a bad checksum when corrupt).</summary>
sealed class FakeRegister : IDisposable
{
	public readonly int Port = Server.FreePort ();
	readonly TcpListener listener;
	/// <summary>
	/// Counts accepted connections, incremented atomically on the accept thread; a reconnect shows
	/// up as a count of 2 or more.
	/// </summary>
	public int Connections;

	public FakeRegister (Dictionary<byte, byte[]> data, byte corrupt = 0)
	{
		listener = new TcpListener (IPAddress.Loopback, Port);
		listener.Start ();
		new Thread (() => {
			while (true) {
				TcpClient c;
				// Stopping the listener in Dispose makes AcceptTcpClient throw, which ends this
				// loop.
				try { c = listener.AcceptTcpClient (); } catch (Exception) { return; }
				Interlocked.Increment (ref Connections);
				new Thread (() => {
					var s = c.GetStream ();
					var b = new byte[1024];
					try {
						// A request is a 4-byte head followed by b[1] + 1 more bytes. b[2] is
						// echoed back and b[3] is the command key. A command missing from the
						// table gets no reply at all.
						while (s.Read (b, 0, 4) == 4) {
							s.Read (b, 4, b [1] + 1);
							if (!data.ContainsKey (b [3]))
								continue;
							// Reply layout: 1, a length of 8 plus the data length, the echoed
							// b[2], the command, six zero bytes, the data, then a little-endian
							// 16-bit sum and a final 3. For example, the 5-byte reply to 44 has
							// length byte 13.
							var f = new List<byte> { 1, (byte) (8 + data [b [3]].Length), b [2], b [3], 0, 0, 0, 0, 0, 0 };
							f.AddRange (data [b [3]]);
							// The sum covers every byte after the first; it is one too high when
							// the command equals corrupt.
							int sum = f.Skip (1).Sum (x => x) + (b [3] == corrupt ? 1 : 0);
							f.AddRange (new byte[] { (byte) sum, (byte) (sum >> 8), 3 });
							s.Write (f.ToArray (), 0, f.Count);
						}
					} catch (IOException) {
					}
				}) { IsBackground = true }.Start ();
			}
		}) { IsBackground = true }.Start ();
	}

	public void Dispose () { listener.Stop (); }
}
