// Stand-in for the tablet's USB host, location and Bluetooth LE services. The host program puts
// devices in place (StandIn.Device); the app finds them through the Android managers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Hardware.Usb;
using Android.Locations;
using Android.OS;
using Android.Runtime;

namespace Android.Hardware.Usb
{
	public class UsbDevice : Java.Lang.Object
	{
		public UsbDevice (string deviceName) { DeviceName = deviceName; }
		public virtual string DeviceName { get; }
	}

	public class UsbManager : Java.Lang.Object
	{
		public const string ExtraDevice = "device";
		public const string ExtraPermissionGranted = "permission";
		internal static readonly UsbManager Instance = new UsbManager ();
		internal readonly Dictionary<string, UsbDevice> Devices = new Dictionary<string, UsbDevice> ();
		readonly HashSet<UsbDevice> granted = new HashSet<UsbDevice> ();

		public virtual IDictionary<string, UsbDevice> DeviceList {
			get { lock (Devices) return new Dictionary<string, UsbDevice> (Devices); }
		}

		public virtual bool HasPermission (UsbDevice device) { lock (granted) return granted.Contains (device); }

		/// <summary>The user grants it: the pending intent is broadcast with the device.</summary>
		public virtual void RequestPermission (UsbDevice device, PendingIntent pi)
		{
			lock (granted)
				granted.Add (device);
			var i = new Intent (pi.Intent.Action).Put (ExtraDevice, device).Put (ExtraPermissionGranted, true);
			new Context ().SendBroadcast (i);
		}
	}
}

namespace Android.Locations
{
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged (Location location);
		void OnProviderDisabled (string provider);
		void OnProviderEnabled (string provider);
		void OnStatusChanged (string provider, Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location (string provider) { Provider = provider; }
		public string Provider { get; }
		public virtual double Latitude { get; set; }
		public virtual double Longitude { get; set; }
		public virtual long Time { get; set; }
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		internal static readonly LocationManager Instance = new LocationManager ();
		internal readonly List<ILocationListener> Listeners = new List<ILocationListener> ();

		/// <summary>
		/// The provider, minTime and minDistance are ignored, and each call adds another entry, so
		/// a listener registered twice gets each fix twice. Android filters by provider, limits the
		/// rate by time and distance, and treats a listener it already has as an update of that
		/// registration.
		/// </summary>
		public virtual void RequestLocationUpdates (string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (Listeners)
				Listeners.Add (listener);
		}

		public virtual void RemoveUpdates (ILocationListener listener)
		{
			lock (Listeners)
				Listeners.Remove (listener);
		}
	}
}

namespace Android.Bluetooth
{
	public enum GattStatus { Success = 0, Failure = 257 }
	public enum ProfileState { Disconnected = 0, Connecting = 1, Connected = 2, Disconnecting = 3 }

	public class BluetoothAdapter : Java.Lang.Object
	{
		public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter ();
		internal readonly List<BluetoothDevice> InRange = new List<BluetoothDevice> ();
		readonly List<ILeScanCallback> scans = new List<ILeScanCallback> ();

		public interface ILeScanCallback : IJavaObject
		{
			void OnLeScan (BluetoothDevice device, int rssi, byte[] scanRecord);
		}

		/// <summary>Each device in range is reported on a radio thread, now and as it comes.</summary>
		public bool StartLeScan (ILeScanCallback callback)
		{
			lock (scans)
				scans.Add (callback);
			lock (InRange)
				foreach (var d in InRange)
					Report (callback, d);
			return true;
		}

		public void StopLeScan (ILeScanCallback callback)
		{
			lock (scans)
				scans.Remove (callback);
		}

		static void Report (ILeScanCallback callback, BluetoothDevice d)
		{
			// Every report carries an RSSI of -60 and an empty scan record; Android passes the
			// measured signal strength and the advertised bytes.
			Task.Run (() => callback.OnLeScan (d, -60, new byte[0]));
		}

		internal void Appear (BluetoothDevice d)
		{
			lock (InRange)
				InRange.Add (d);
			lock (scans)
				foreach (var s in scans)
					Report (s, d);
		}

		/// <summary>
		/// Any string gives a device here; Android throws IllegalArgumentException for an address
		/// that is not a valid colon-separated MAC address.
		/// </summary>
		public BluetoothDevice GetRemoteDevice (string address)
		{
			lock (InRange)
				return InRange.FirstOrDefault (d => d.Address == address) ?? new BluetoothDevice (null, address);
		}
	}

	public class BluetoothDevice : Java.Lang.Object
	{
		internal BluetoothDevice (string name, string address) { Name = name; Address = address; }
		public string Name { get; }
		public string Address { get; }

		/// <summary>
		/// autoConnect is ignored: a device out of range fails at once. Android, given autoConnect
		/// true, waits and connects when the device comes into range.
		/// </summary>
		public BluetoothGatt ConnectGatt (Context context, bool autoConnect, BluetoothGattCallback callback)
		{
			var g = new BluetoothGatt (this, callback);
			g.Connect ();
			return g;
		}
	}

	public class BluetoothGatt : Java.Lang.Object
	{
		readonly BluetoothGattCallback callback;

		internal BluetoothGatt (BluetoothDevice device, BluetoothGattCallback callback)
		{
			Device = device;
			this.callback = callback;
		}

		public BluetoothDevice Device { get; }
		internal bool Connected;

		/// <summary>Connects when the device is in range; the callback comes on a radio thread.</summary>
		public bool Connect ()
		{
			bool near = StandIn.Device.BleInRange (Device.Address);
			Connected = near;
			Task.Run (() => callback.OnConnectionStateChange (this, near ? GattStatus.Success : GattStatus.Failure,
				near ? ProfileState.Connected : ProfileState.Disconnected));
			return true;
		}

		public void Disconnect ()
		{
			Connected = false;
			Task.Run (() => callback.OnConnectionStateChange (this, GattStatus.Success, ProfileState.Disconnected));
		}
	}

	public abstract class BluetoothGattCallback : Java.Lang.Object
	{
		public virtual void OnConnectionStateChange (BluetoothGatt gatt, GattStatus status, ProfileState newState) { }
		public virtual void OnServicesDiscovered (BluetoothGatt gatt, GattStatus status) { }
	}
}

namespace StandIn
{
	public static partial class Device
	{
		public static void AttachUsb (string name)
		{
			lock (UsbManager.Instance.Devices)
				UsbManager.Instance.Devices [name] = new UsbDevice (name);
		}

		public static void DetachUsb ()
		{
			lock (UsbManager.Instance.Devices)
				UsbManager.Instance.Devices.Clear ();
		}

		public static bool UsbAttached (UsbDevice d)
		{
			lock (UsbManager.Instance.Devices)
				return UsbManager.Instance.Devices.ContainsValue (d);
		}

		/// <summary>A GPS fix reaches every registered listener on the UI thread.</summary>
		public static void Gps (double latitude, double longitude)
		{
			var l = new Location (LocationManager.GpsProvider) {
				Latitude = latitude, Longitude = longitude,
				Time = (long) (DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalMilliseconds
			};
			List<ILocationListener> to;
			lock (LocationManager.Instance.Listeners)
				to = LocationManager.Instance.Listeners.ToList ();
			foreach (var x in to)
				Looper.Post (() => x.OnLocationChanged (l));
		}

		public static void Ble (string name, string address)
		{
			BluetoothAdapter.DefaultAdapter.Appear (new BluetoothDevice (name, address));
		}

		/// <summary>The device leaves radio range: scans miss it and it can answer nothing.</summary>
		public static void BleGone (string address)
		{
			lock (BluetoothAdapter.DefaultAdapter.InRange)
				BluetoothAdapter.DefaultAdapter.InRange.RemoveAll (d => d.Address == address);
		}

		/// <summary>A link that is up, to a device in range.</summary>
		public static bool Linked (BluetoothGatt gatt)
		{
			return gatt.Connected && BleInRange (gatt.Device.Address);
		}

		public static bool BleInRange (string address)
		{
			lock (BluetoothAdapter.DefaultAdapter.InRange)
				return BluetoothAdapter.DefaultAdapter.InRange.Any (d => d.Address == address);
		}
	}
}
