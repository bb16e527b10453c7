// Stand-in for the BusTickets web service and REST API, on 127.0.0.1 at the port it is given:
// - the SOAP contract IBusTickets (basicHttpBinding: SOAP 1.1, namespace http://tempuri.org/), the
//   operations the app calls, answered from the folder it is given: DB/params.txt, DB/blackwhite.txt,
//   DB/calendar.txt, DB/footer-ID.txt and, per route group, DB/GROUP/trasee.txt, localitati.txt,
//   tarife.txt and curse.txt, in the line formats the app parses. A call needs the token of a user of
//   users.txt (the uppercase hex SHA-1 of user and password); a wrong one gets a MyServiceFault. Each
//   uploaded row goes on a line of DB/uploads/OPERATION.txt, and the answer is "SaveBileteIDS" and the
//   rows' IDs, one a line.
// - the REST calls ListaUsers and ListaCaseMarcat (any path ending in them) with the query parameters
//   token and idFirma, a pair of api.txt, answering api/IDFIRMA/NAME.json, or "eroare: ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

static class Program
{
	static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
	static readonly XNamespace tempuri = "http://tempuri.org/";
	static readonly XNamespace web = "http://schemas.datacontract.org/2004/07/BusTicketsWeb";
	static readonly object store = new object ();
	static string dir;

	static int Main (string[] args)
	{
		if (args.Length < 2) {
			Console.Error.WriteLine ("usage: BusTicketsServer PORT DATA-FOLDER");
			return 2;
		}
		dir = args [1];
		var listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + args [0] + "/");
		listener.Start ();
		Console.WriteLine ("BusTickets server on port " + args [0]);
		while (true) {
			var ctx = listener.GetContext ();
			ThreadPool.QueueUserWorkItem (o => Handle (ctx));
		}
	}

	static void Handle (HttpListenerContext ctx)
	{
		string reply, type = "text/xml; charset=utf-8";
		int status = 200;
		try {
			if (ctx.Request.HttpMethod == "GET") {
				type = "application/json; charset=utf-8";
				reply = Rest (ctx.Request.Url.AbsolutePath.TrimEnd ('/'), ctx.Request.QueryString ["token"], ctx.Request.QueryString ["idFirma"]);
			} else {
				var body = XDocument.Load (ctx.Request.InputStream).Root.Element (soap + "Body").Elements ().First ();
				string op = body.Name.LocalName;
				Func<string, string> arg = n => (string) body.Element (tempuri + n);
				try {
					reply = Envelope (new XElement (tempuri + (op + "Response"), new XElement (tempuri + (op + "Result"), Soap (op, arg))));
				} catch (ArgumentException e) {
					status = 500;
					reply = Envelope (new XElement (soap + "Fault",
						new XElement ("faultcode", "s:Client"), new XElement ("faultstring", e.Message),
						new XElement ("detail", new XElement (web + "MyServiceFault",
							new XElement (web + "Cod", 1), new XElement (web + "Details", e.Message), new XElement (web + "Message", e.Message),
							new XElement (web + "Method", op), new XElement (web + "Time", DateTime.Now.ToString ("s"))))));
				}
			}
		} catch (Exception e) {
			status = 500;
			reply = "eroare: " + e.Message;
		}
		var bytes = Encoding.UTF8.GetBytes (reply);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write (bytes, 0, bytes.Length);
		ctx.Response.Close ();
	}

	static string Envelope (XElement content)
	{
		return new XDocument (new XElement (soap + "Envelope", new XAttribute (XNamespace.Xmlns + "s", soap),
			new XElement (soap + "Body", content))).ToString (SaveOptions.DisableFormatting);
	}

	static string Sha1 (string s)
	{
		using (var sha = SHA1.Create ())
			return string.Concat (sha.ComputeHash (Encoding.ASCII.GetBytes (s)).Select (b => b.ToString ("X2")));
	}

	static string Read (string path)
	{
		if (!File.Exists (path))
			throw new ArgumentException ("Date inexistente: " + Path.GetFileName (path));
		return File.ReadAllText (path).TrimEnd ('\n', '\r').Replace ("\r\n", "\n");
	}

	static string Soap (string op, Func<string, string> arg)
	{
		string token = arg ("token");
		if (!File.ReadAllLines (Path.Combine (dir, "users.txt")).Any (l => l.Contains ("\t") && Sha1 (l.Replace ("\t", "")) == token))
			throw new ArgumentException ("Token invalid");
		string db = Path.Combine (dir, Path.GetFileName (arg ("dbname") ?? ""));
		if (!Directory.Exists (db))
			throw new ArgumentException ("Baza de date necunoscuta: " + arg ("dbname"));
		switch (op) {
		case "GetParams": return Read (Path.Combine (db, "params.txt"));
		case "GetBlackAndWhite": return Read (Path.Combine (db, "blackwhite.txt"));
		case "GetBiletFooter": return Read (Path.Combine (db, "footer-" + int.Parse (arg ("pId")) + ".txt"));
		case "GetTrasee": return Read (Path.Combine (db, int.Parse (arg ("idgrup")).ToString (), "trasee.txt"));
		case "GetLocalitati": return Read (Path.Combine (db, int.Parse (arg ("idgrup")).ToString (), "localitati.txt"));
		case "GetTarife": return Read (Path.Combine (db, int.Parse (arg ("idgrup")).ToString (), "tarife.txt"));
		case "GetTraseeCurse": return Read (Path.Combine (db, int.Parse (arg ("idgrup")).ToString (), "curse.txt"));
		case "GetCalendarCurse":
			// the calendar from the given day on; a line is yy mm dd SL CS, the year counted from 2000
			var from = DateTime.Parse (arg ("ds")).Date;
			return string.Join ("\n", Read (Path.Combine (db, "calendar.txt")).Split ('\n').Where (l => {
				var f = l.Split ('\t');
				return new DateTime (2000 + int.Parse (f [0]), int.Parse (f [1]), int.Parse (f [2])) >= from;
			}));
		case "SaveGPS": return Store (db, op, arg ("sGPS"));
		case "SaveBilete": return Store (db, op, arg ("sBil"));
		case "SaveAbonament": return Store (db, op, arg ("sAbon"));
		case "SaveCursa": return Store (db, op, arg ("sCursa"));
		case "SaveRapoZ": return Store (db, op, arg ("sRapoz"));
		default: throw new ArgumentException ("Operatie necunoscuta: " + op);
		}
	}

	static string Store (string db, string op, string rows)
	{
		var lines = (rows ?? "").Split ('\n').Where (l => l.Length > 0).ToList ();
		lock (store) {
			Directory.CreateDirectory (Path.Combine (db, "uploads"));
			File.AppendAllLines (Path.Combine (db, "uploads", op + ".txt"), lines);
		}
		return "SaveBileteIDS\n" + string.Join ("\n", lines.Select (l => l.Split ('\t') [0]));
	}

	static string Rest (string path, string token, string idFirma)
	{
		string name = path.Substring (path.LastIndexOf ('/') + 1);
		if (name != "ListaUsers" && name != "ListaCaseMarcat")
			return "eroare: functie necunoscuta " + name;
		if (!File.ReadAllLines (Path.Combine (dir, "api.txt")).Contains (token + "\t" + idFirma))
			return "eroare: token invalid";
		return Read (Path.Combine (dir, "api", idFirma, name + ".json"));
	}
}
