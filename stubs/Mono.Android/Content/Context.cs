// Stand-in for Android.Content: contexts, intents with their extras, and broadcasts to the receivers
// registered for an action.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using StandIn;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string UsbService = "usb";
		public const string LocationService = "location";

		internal static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers =
			new List<KeyValuePair<BroadcastReceiver, IntentFilter>> ();

		/// <summary>
		/// Only the USB and location services are known here; Android returns a manager for each of
		/// its service names and null only for names it does not know.
		/// </summary>
		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case UsbService: return Android.Hardware.Usb.UsbManager.Instance;
			case LocationService: return Android.Locations.LocationManager.Instance;
			default: return null;
			}
		}

		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (Receivers)
				Receivers.Add (new KeyValuePair<BroadcastReceiver, IntentFilter> (receiver, filter));
			return null;
		}

		/// <summary>
		/// An unknown receiver is silently ignored here; Android throws IllegalArgumentException
		/// for a receiver that is not registered.
		/// </summary>
		public virtual void UnregisterReceiver (BroadcastReceiver receiver)
		{
			lock (Receivers)
				Receivers.RemoveAll (r => r.Key == receiver);
		}

		/// <summary>Delivers an intent to each receiver registered for its action, on the UI thread.</summary>
		internal void SendBroadcast (Intent intent)
		{
			List<BroadcastReceiver> to;
			lock (Receivers)
				to = Receivers.Where (r => r.Value.Actions.Contains (intent.Action)).Select (r => r.Key).ToList ();
			foreach (var r in to)
				Looper.Post (() => r.OnReceive (this, intent));
		}
	}

	public class ContextWrapper : Context
	{
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> Actions = new List<string> ();

		public IntentFilter (string action) { Actions.Add (action); }
	}

	public class Intent : Java.Lang.Object
	{
		readonly Bundle extras = new Bundle ();

		public Intent (string action) { Action = action; }
		public Intent (Context packageContext, Type type) { ComponentType = type; }

		public string Action { get; }
		internal Type ComponentType { get; }
		public Bundle Extras { get { return extras; } }

		internal Intent Put (string name, object value)
		{
			extras.Map [name] = value;
			return this;
		}

		public Intent PutExtra (string name, string value) { return Put (name, value); }
		public string GetStringExtra (string name) { return extras.GetString (name); }
		public Java.Lang.Object GetParcelableExtra (string name) { return extras.Get (name) as Java.Lang.Object; }

		public bool GetBooleanExtra (string name, bool defaultValue)
		{
			var v = extras.Get (name);
			return v is bool ? (bool) v : defaultValue;
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Map = new Dictionary<string, object> ();

		internal object Get (string key)
		{
			object v;
			return Map.TryGetValue (key, out v) ? v : null;
		}

		public string GetString (string key) { return Get (key) as string; }
	}

	public static class Environment
	{
		public const string MediaMounted = "mounted";
		public const string MediaShared = "shared";

		public static Java.IO.File ExternalStorageDirectory { get { return new Java.IO.File (Device.ExternalStorage); } }
		public static string ExternalStorageState { get { return Device.ExternalStorage == null ? "removed" : MediaMounted; } }
	}
}

namespace StandIn
{
	/// <summary>The tablet's storage: the folder given to the host stands for external storage.</summary>
	public static partial class Device
	{
		public static string ExternalStorage;
	}
}
