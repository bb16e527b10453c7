// Stand-in for the host's part of starting an Android app: it loads the app assembly, starts the
// activity marked [Activity(MainLauncher = true)] and runs one command a line from standard input on
// the UI thread, answering "ok" or "error: ...". It knows views only by the id names in commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

static class Program
{
	static readonly object console = new object ();
	static View focused;

	static void Print (string s)
	{
		lock (console)
			Console.WriteLine (s);
	}

	static int Main (string[] args)
	{
		if (args.Length < 2) {
			Console.Error.WriteLine ("usage: AndroidHost APP.dll EXTERNAL-STORAGE-FOLDER");
			return 2;
		}
		Directory.CreateDirectory (args [1]);
		Device.ExternalStorage = Path.GetFullPath (args [1]);
		var app = Assembly.LoadFrom (args [0]);
		Resources.Load (app);
		Dialogs.Opened += d => Print ("DIALOG: " + d);
		Looper.Crash = e => { Print ("EXCEPTION: " + e.GetType ().Name + ": " + e.Message); Console.Error.WriteLine (e); };
		Looper.Start ();
		var main = app.GetTypes ().First (t => t.GetCustomAttributes<ActivityAttribute> ().Any (a => a.MainLauncher));
		Looper.Invoke (() => Activity.Launch (Activity.Create (new Intent (null, main))));
		string line;
		while ((line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line.Length == 0 || line.StartsWith ("#"))
				continue;
			if (line == "quit")
				break;
			try {
				Run (line);
				Print ("ok");
			} catch (Exception e) {
				Print ("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
		}
		Looper.Invoke (() => Activity.Stack.ToList ().ForEach (a => a.Finish ()));
		Looper.Invoke (() => { });
		return 0;
	}

	static View Find (string name)
	{
		var a = Activity.Top;
		var v = a == null ? null : a.FindViewById (Resources.Id (name, "Id"));
		if (v == null)
			throw new ArgumentException ("no view " + name + " on this screen");
		return v;
	}

	static void Run (string line)
	{
		var w = line.Split (new[] { ' ' }, 3);
		string arg = w.Length > 1 ? w [1] : "", rest = w.Length > 2 ? w [2] : "";
		switch (w [0]) {
		case "wait":
			Thread.Sleep (int.Parse (arg));
			Looper.Invoke (() => { });
			return;
		case "usb":
			// Attaching always reports the one device name /dev/bus/usb/001/002, whatever bus
			// address a real USB device would get.
			if (arg == "attach")
				Device.AttachUsb ("/dev/bus/usb/001/002");
			else
				Device.DetachUsb ();
			return;
		case "ble":
			if (arg == "gone")
				Device.BleGone (rest);
			else
				Device.Ble (arg, rest);
			return;
		case "card":
			if (arg == "none")
				MifareCard.Take ();
			else
				MifareCard.Put (arg);
			return;
		case "gps":
			Device.Gps (double.Parse (arg, CultureInfo.InvariantCulture), double.Parse (rest, CultureInfo.InvariantCulture));
			return;
		}
		Looper.Invoke (() => OnUi (w [0], arg, rest));
	}

	static void OnUi (string cmd, string arg, string rest)
	{
		var v = cmd == "back" || cmd == "show" || cmd == "dialog" ? null : Find (arg);
		if ((cmd == "click" || cmd == "select") && (!v.Enabled || v.Visibility != ViewStates.Visible))
			throw new InvalidOperationException (arg + " is " + (v.Enabled ? "not visible" : "disabled"));
		switch (cmd) {
		case "click":
			v.PerformClick ();
			break;
		case "select":
			((AdapterView) v).SetSelection (int.Parse (rest));
			break;
		case "text":
			((TextView) v).Text = rest;
			break;
		case "check":
			var c = (CompoundButton) v;
			c.Checked = c is RadioButton || !c.Checked;
			break;
		case "focus":
			if (focused != null)
				focused.Focus (false);
			focused = v;
			focused.Focus (true);
			break;
		case "blur":
			v.Focus (false);
			focused = null;
			break;
		case "dialog":
			if (!Dialogs.Press ((arg + " " + rest).Trim ()))
				throw new ArgumentException ("no dialog with a button " + arg);
			break;
		case "back":
			// Back calls Finish on the top activity directly, whereas on Android the back key goes
			// to the activity's OnBackPressed, which finishes it only by default.
			Activity.Top.Finish ();
			break;
		case "show":
			Print ("SCREEN " + Activity.Top.GetType ().Name);
			Show (Activity.Top.Content);
			foreach (var d in Dialogs.All ())
				Print ("DIALOG: " + d);
			break;
		default:
			throw new ArgumentException ("unknown command " + cmd);
		}
	}

	static string Texts (View v)
	{
		var t = v as TextView;
		var g = v as ViewGroup;
		if (t != null)
			return t.Text;
		return g == null ? "" : string.Join (" ", g.Children.Select (Texts).Where (s => s.Length > 0));
	}

	static void Show (View v)
	{
		if (v == null)
			return;
		if (v.Id != 0) {
			string s = Resources.Name (v.Id, "Id") + " " + v.GetType ().Name;
			var sp = v as AbsSpinner;
			if (v is TextView)
				s += " \"" + ((TextView) v).Text + "\"";
			if (!v.Enabled)
				s += " disabled";
			if (v.Visibility != ViewStates.Visible)
				s += " " + v.Visibility.ToString ().ToLowerInvariant ();
			if (v is CompoundButton && ((CompoundButton) v).Checked)
				s += " checked";
			if (v is ProgressBar)
				s += " progress=" + ((ProgressBar) v).Progress;
			if (v is ImageView && ((ImageView) v).Image != null)
				s += " image=" + ((ImageView) v).Image;
			if (sp != null && sp.Adapter != null) {
				var items = Enumerable.Range (0, sp.Count).Select (i => Texts (sp.Adapter.GetView (i, null, sp)));
				s += " selection=" + sp.SelectedItemPosition + " items=[" + string.Join ("|", items) + "]";
			}
			Print (s);
		}
		var g = v as ViewGroup;
		if (g != null && !(v is AbsSpinner))
			foreach (var c in g.Children)
				Show (c);
	}
}
