// Stand-in for Android.App: activities with their lifecycle on the one UI thread, results handed back
// to the caller, alert dialogs and pending intents.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using StandIn;

namespace Android.App
{
	/// <summary>
	/// Each call adds another button here, while Android's builder keeps a single positive button
	/// and a later call replaces it.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
	}

	public enum Result { Canceled = 0, Ok = -1 }

	public class Activity : ContextWrapper
	{
		internal static readonly List<Activity> Stack = new List<Activity> ();
		internal static Activity Top { get { return Stack.LastOrDefault (); } }

		Activity caller;
		int requestCode = -1;
		Result result = Result.Canceled;
		Intent resultData;
		bool finishing;
		internal View Content;

		public virtual Intent Intent { get; set; }
		public virtual LayoutInflater LayoutInflater { get { return new LayoutInflater (this); } }

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }

		public virtual void SetContentView (int layoutResID)
		{
			Content = LayoutInflater.Inflate (layoutResID, null, false);
		}

		public T FindViewById<T> (int id) where T : View
		{
			return (T) FindViewById (id);
		}

		public virtual View FindViewById (int id)
		{
			return Content == null ? null : Content.FindViewById (id);
		}

		public void RunOnUiThread (Action action) { Looper.Run (action); }

		public void SetResult (Result resultCode, Intent data)
		{
			result = resultCode;
			resultData = data;
		}

		public virtual void StartActivityForResult (Intent intent, int requestCode)
		{
			var a = Create (intent);
			a.caller = this;
			a.requestCode = requestCode;
			Looper.Post (() => Launch (a));
		}

		public virtual void Finish ()
		{
			if (finishing)
				return;
			finishing = true;
			Looper.Post (() => Close (this));
		}

		internal static Activity Create (Intent intent)
		{
			var a = (Activity) Activator.CreateInstance (intent.ComponentType);
			a.Intent = intent;
			return a;
		}

		internal static void Launch (Activity a)
		{
			// The covered activity only gets OnPause here; Android also calls OnStop on an
			// activity that a full-screen one covers, and restarts it later.
			if (Top != null)
				Top.OnPause ();
			Stack.Add (a);
			a.OnCreate (null);
			a.OnStart ();
			a.OnResume ();
		}

		static void Close (Activity a)
		{
			bool top = a == Top;
			if (top)
				a.OnPause ();
			Stack.Remove (a);
			if (a.caller != null && a.requestCode >= 0)
				a.caller.OnActivityResult (a.requestCode, a.result, a.resultData);
			if (top && Top != null)
				Top.OnResume ();
			a.OnStop ();
			a.OnDestroy ();
			foreach (var d in Dialogs.Open.Where (d => d.Owner == a).ToList ())
				d.Dismiss ();
		}
	}

	public class Dialog : Java.Lang.Object
	{
		internal Context Owner;

		public virtual void Dismiss () { Dialogs.Close (this); }
	}

	public class AlertDialog : Dialog
	{
		internal string Message;
		internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons =
			new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> ();

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog = new AlertDialog ();

			public Builder (Context context) { dialog.Owner = context; }

			public Builder SetMessage (string message)
			{
				dialog.Message = message;
				return this;
			}

			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.Buttons.Add (new KeyValuePair<string, EventHandler<DialogClickEventArgs>> (text, handler));
				return this;
			}

			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				// Android keeps the negative button in its own slot and passes -2
				// (BUTTON_NEGATIVE) to its listener; here it is one more entry in the same list,
				// and Dialogs.Press gives -1 to the first button and -2 to every other.
				return SetPositiveButton (text, handler);
			}

			/// <summary>
			/// Each call shows the same dialog object here, while Android's builder makes a new
			/// dialog on each show.
			/// </summary>
			public AlertDialog Show ()
			{
				Dialogs.Show (dialog);
				return dialog;
			}
		}
	}

	public sealed class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent;

		/// <summary>
		/// The request code and flags are ignored, and each call makes a new object; Android
		/// matches an existing pending intent by intent and request code and applies flags such as
		/// UpdateCurrent to it.
		/// </summary>
		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent { Intent = intent };
		}
	}

	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }
}

namespace StandIn
{
	/// <summary>The dialogs on screen, newest last; Opened tells the host.</summary>
	public static class Dialogs
	{
		internal static readonly List<Android.App.AlertDialog> Open = new List<Android.App.AlertDialog> ();
		public static event Action<string> Opened;

		internal static void Show (Android.App.AlertDialog d)
		{
			lock (Open)
				Open.Add (d);
			var h = Opened;
			if (h != null)
				h (Describe (d));
		}

		internal static void Close (Android.App.Dialog d)
		{
			lock (Open)
				Open.Remove ((Android.App.AlertDialog) d);
		}

		public static string Describe (Android.App.AlertDialog d)
		{
			return d.Message + " " + string.Join (" ", d.Buttons.Select (b => "[" + b.Key + "]"));
		}

		public static IEnumerable<string> All ()
		{
			lock (Open)
				return Open.Select (Describe).ToList ();
		}

		/// <summary>Presses the button of the newest dialog that has one so named; false when none has.</summary>
		public static bool Press (string button)
		{
			Android.App.AlertDialog d;
			lock (Open)
				d = Open.LastOrDefault (x => x.Buttons.Any (b => b.Key == button));
			if (d == null)
				return false;
			var k = d.Buttons.FindIndex (b => b.Key == button);
			d.Dismiss ();
			if (d.Buttons [k].Value != null)
				d.Buttons [k].Value (d, new Android.Content.DialogClickEventArgs (k == 0 ? -1 : -2));
			return true;
		}
	}
}
