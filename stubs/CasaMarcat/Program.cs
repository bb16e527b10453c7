// Stand-in for the fiscal cash register: a TCP server on 127.0.0.1 at the port it is given, with the
// settings of a key=value file (series, cif, vat, driver, driverId, group, z, receipt, maxReceipts, and
// optionally clock and lastZ, "yyyy-MM-dd HH:mm:ss"; the clock then runs from there). A request is
// 0x01, NB = 2 + n, NC, CMD, n data bytes, CRCL, CRCH, 0x03, the checksum the sum of the bytes from NB to
// the last data byte; one with a wrong checksum gets no reply. The reply is 0x01, NB = 8 + n, NC, CMD,
// six status bytes (the fifth the state code: 4 after more than 24 hours without a Z report, bit value
// 2 at the most receipts), n data bytes, CRCL, CRCH, 0x03. It prints on standard output what it is sent
// to print; a line "z" on standard input runs the daily Z report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
	static readonly object sync = new object ();
	static Dictionary<string, string> set;
	static TimeSpan clockOffset;
	static DateTime lastZ;
	static int z, receipts, vat;
	static bool zDone;

	static DateTime Now { get { return DateTime.Now + clockOffset; } }

	static int Main (string[] args)
	{
		if (args.Length < 2) {
			Console.Error.WriteLine ("usage: CasaMarcat PORT SETTINGS-FILE");
			return 2;
		}
		set = new Dictionary<string, string> ();
		foreach (var l in File.ReadAllLines (args [1]).Where (l => l.Contains ("=")))
			set [l.Substring (0, l.IndexOf ('=')).Trim ()] = l.Substring (l.IndexOf ('=') + 1).Trim ();
		string v;
		if (set.TryGetValue ("clock", out v) && v.Length > 0)
			clockOffset = Time (v) - DateTime.Now;
		lastZ = set.TryGetValue ("lastZ", out v) && v.Length > 0 ? Time (v) : Now.AddHours (-1);
		z = int.Parse (set ["z"]);
		receipts = int.Parse (set ["receipt"]);
		vat = int.Parse (set ["vat"]);
		var listener = new TcpListener (IPAddress.Loopback, int.Parse (args [0]));
		listener.Start ();
		Console.WriteLine ("Cash register " + set ["series"] + " on port " + args [0]);
		new Thread (() => {
			string line;
			while ((line = Console.ReadLine ()) != null)
				if (line.Trim () == "z")
					lock (sync) {
						z++;
						receipts = 0;
						zDone = true;
						lastZ = Now;
						Console.WriteLine ("PRINT Z report " + z);
					}
		}) { IsBackground = true }.Start ();
		while (true) {
			var c = listener.AcceptTcpClient ();
			new Thread (() => Serve (c)) { IsBackground = true }.Start ();
		}
	}

	static DateTime Time (string s)
	{
		return DateTime.ParseExact (s, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	static void Serve (TcpClient c)
	{
		var s = c.GetStream ();
		var buf = new List<byte> ();
		var chunk = new byte[512];
		int n;
		try {
			while ((n = s.Read (chunk, 0, chunk.Length)) > 0) {
				buf.AddRange (chunk.Take (n));
				while (buf.Count > 0) {
					int st = buf.IndexOf (1);
					buf.RemoveRange (0, st < 0 ? buf.Count : st);
					if (buf.Count < 2 || buf.Count < buf [1] + 5)
						break;
					var frame = buf.Take (buf [1] + 5).ToArray ();
					buf.RemoveRange (0, frame.Length);
					int nb = frame [1], sum = frame.Skip (1).Take (nb + 1).Sum (b => b);
					if (frame [nb + 2] != (sum & 255) || frame [nb + 3] != (sum >> 8 & 255) || frame [nb + 4] != 3) {
						Console.WriteLine ("bad checksum, command " + frame [3] + " not taken");
						continue;
					}
					byte[] reply;
					lock (sync)
						reply = Reply (frame [2], frame [3], frame.Skip (4).Take (nb - 2).ToArray ());
					s.Write (reply, 0, reply.Length);
				}
			}
		} catch (IOException) {
		}
		c.Close ();
	}

	static byte Bcd (int v) { return (byte) (v / 10 * 16 + v % 10); }

	static byte[] Clock (DateTime t)
	{
		return new[] { Bcd (t.Second), Bcd (t.Minute), Bcd (t.Hour), Bcd (t.Day), Bcd (t.Month), Bcd (t.Year - 2000) };
	}

	static byte[] Text (string s, int length)
	{
		return Encoding.ASCII.GetBytes (s.PadRight (length).Substring (0, length));
	}

	static byte[] Reply (byte nc, byte cmd, byte[] data)
	{
		byte state = (byte) ((Now - lastZ).TotalHours > 24 ? 4 : 0);
		if (receipts >= int.Parse (set ["maxReceipts"]))
			state |= 2;
		var d = new List<byte> ();
		int id;
		switch (cmd) {
		case 98:
			int group = int.Parse (set ["group"]);
			d.AddRange (new byte[] { 0, 0, (byte) (group >> 8), (byte) group });
			break;
		case 99:
			id = int.Parse (set ["driverId"]);
			d.AddRange (set ["driver"].Length == 0 ? new byte[16] : Text (set ["driver"], 16));
			d.AddRange (Text (set ["series"], 16));
			d.AddRange (new byte[] { 0, 1, (byte) (id >> 8), (byte) id });
			break;
		case 32:
			d.AddRange (Clock (Now));
			break;
		case 15:
			d.AddRange (new byte[] { (byte) vat, 0, 0 });
			break;
		case 44:
			d.AddRange (Encoding.ASCII.GetBytes (set ["series"]));
			break;
		case 47:
			d.AddRange (Encoding.ASCII.GetBytes (set ["cif"]));
			break;
		case 49:
			int period = zDone ? z : z + 1;
			d.AddRange (Clock (lastZ));
			d.AddRange (new byte[] { (byte) (zDone ? 1 : 0), (byte) (period >> 8), (byte) period, (byte) (receipts >> 8), (byte) receipts });
			break;
		case 88:
			if (state != 0)
				break;
			receipts++;
			zDone = false;
			Console.WriteLine ("PRINT ticket {0} Z {1}: route {2}, stop {3} to {4}, discount {5}, quantity {6}", receipts, z + 1,
				data [0], data [1], data [2], data [3], data [4]);
			d.AddRange (Encoding.ASCII.GetBytes (string.Format ("{0},{1},{2:dd/MM/yyyy HH:mm:ss},", receipts, z + 1, Now)));
			break;
		case 118:
			Console.WriteLine ("PRINT footer " + Encoding.ASCII.GetString (data).TrimEnd ('\n'));
			break;
		case 6:
			Console.WriteLine ("PRINT header " + Encoding.ASCII.GetString (data));
			break;
		case 4:
			vat = data [0];
			Console.WriteLine ("VAT " + vat + "%");
			break;
		}
		var f = new List<byte> { 1, (byte) (8 + d.Count), nc, cmd, 0, 0, 0, 0, state, 0 };
		f.AddRange (d);
		int sum = f.Skip (1).Sum (b => b);
		f.AddRange (new byte[] { (byte) sum, (byte) (sum >> 8), 3 });
		return f.ToArray ();
	}
}
