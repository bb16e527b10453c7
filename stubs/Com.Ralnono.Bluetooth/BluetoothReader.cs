// Stand-in for the Bluetooth smart card reader library: the reader manager detects a reader on a
// connected GATT, and the reader answers on its radio thread as a BLE reader does. It takes its
// master key (16 zero bytes, as delivered) before escape commands, card power and card commands;
// card commands go to the card the host puts on it, whose coming and going it reports: status 2 a
// card is present, 1 none. Once its link is down or it is out of radio range it answers nothing.
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Runtime;
using StandIn;

namespace Com.Ralnono.Bluetooth
{
	public class BluetoothReaderGattCallback : BluetoothGattCallback
	{
	}

	public class BluetoothReaderManager : Java.Lang.Object
	{
		IOnReaderDetectionListener listener;

		public interface IOnReaderDetectionListener : IJavaObject
		{
			void OnReaderDetection (BluetoothReader reader);
		}

		public virtual void SetOnReaderDetectionListener (IOnReaderDetectionListener listener) { this.listener = listener; }

		public virtual bool DetectReader (BluetoothGatt gatt, BluetoothReaderGattCallback gattCallback)
		{
			var l = listener;
			var reader = new BluetoothReader (gatt);
			if (l != null)
				Task.Run (() => l.OnReaderDetection (reader));
			return true;
		}
	}

	public class BluetoothReader : Java.Lang.Object
	{
		public const int ErrorSuccess = 0;
		public const int ErrorAuthenticationFailed = 1;
		public const int ErrorNotAuthenticated = 2;
		public const int ErrorCardNotPresent = 3;
		static readonly byte[] masterKey = new byte[16];

		readonly byte[][] keys = new byte[2][];
		readonly BluetoothGatt gatt;
		bool authenticated;
		IOnAtrAvailableListener atr;
		IOnAuthenticationCompleteListener auth;
		IOnCardStatusAvailableListener status;
		IOnCardStatusChangeListener change;
		IOnEscapeResponseAvailableListener escape;
		IOnResponseApduAvailableListener apdu;

		public interface IOnAtrAvailableListener : IJavaObject { void OnAtrAvailable (BluetoothReader bluetoothReader, byte[] atr, int errorCode); }
		public interface IOnAuthenticationCompleteListener : IJavaObject { void OnAuthenticationComplete (BluetoothReader bluetoothReader, int errorCode); }
		public interface IOnCardStatusAvailableListener : IJavaObject { void OnCardStatusAvailable (BluetoothReader bluetoothReader, int cardStatus, int errorCode); }
		public interface IOnCardStatusChangeListener : IJavaObject { void OnCardStatusChange (BluetoothReader bluetoothReader, int cardStatus); }
		public interface IOnEscapeResponseAvailableListener : IJavaObject { void OnEscapeResponseAvailable (BluetoothReader bluetoothReader, byte[] response, int errorCode); }
		public interface IOnResponseApduAvailableListener : IJavaObject { void OnResponseApduAvailable (BluetoothReader bluetoothReader, byte[] apdu, int errorCode); }

		internal BluetoothReader (BluetoothGatt gatt)
		{
			this.gatt = gatt;
			MifareCard.Changed += present => {
				var l = change;
				if (authenticated && l != null)
					Radio (() => l.OnCardStatusChange (this, present ? 2 : 1));
			};
		}

		void Radio (System.Action a)
		{
			if (Device.Linked (gatt))
				Task.Run (a);
		}

		static int Status { get { return MifareCard.Current == null ? 1 : 2; } }

		public virtual void SetOnAtrAvailableListener (IOnAtrAvailableListener listener) { atr = listener; }
		public virtual void SetOnAuthenticationCompleteListener (IOnAuthenticationCompleteListener listener) { auth = listener; }
		public virtual void SetOnCardStatusAvailableListener (IOnCardStatusAvailableListener listener) { status = listener; }
		public virtual void SetOnCardStatusChangeListener (IOnCardStatusChangeListener listener) { change = listener; }
		public virtual void SetOnEscapeResponseAvailableListener (IOnEscapeResponseAvailableListener listener) { escape = listener; }
		public virtual void SetOnResponseApduAvailableListener (IOnResponseApduAvailableListener listener) { apdu = listener; }

		public virtual bool EnableNotification (bool enable) { return true; }

		public virtual bool Authenticate (byte[] key)
		{
			authenticated = key != null && key.SequenceEqual (masterKey);
			var l = auth;
			if (l != null)
				Radio (() => l.OnAuthenticationComplete (this, authenticated ? ErrorSuccess : ErrorAuthenticationFailed));
			return true;
		}

		public virtual bool TransmitEscapeCommand (byte[] command)
		{
			var l = escape;
			if (l != null)
				Radio (() => l.OnEscapeResponseAvailable (this, authenticated ? new byte[] { 0xE1, 0x00, 0x00, 0x00, 0x00 } : null,
					authenticated ? ErrorSuccess : ErrorNotAuthenticated));
			return authenticated;
		}

		public virtual bool PowerOnCard ()
		{
			int s = Status;
			var a = atr;
			var l = status;
			Radio (() => {
				if (a != null)
					a.OnAtrAvailable (this, s == 2 ? MifareCard.Atr : null, !authenticated ? ErrorNotAuthenticated : s == 2 ? ErrorSuccess : ErrorCardNotPresent);
				if (l != null)
					l.OnCardStatusAvailable (this, s, authenticated ? ErrorSuccess : ErrorNotAuthenticated);
			});
			return authenticated;
		}

		public virtual bool TransmitApdu (byte[] command)
		{
			var l = apdu;
			int error = !authenticated ? ErrorNotAuthenticated : Status != 2 ? ErrorCardNotPresent : ErrorSuccess;
			Radio (() => {
				byte[] answer = error == ErrorSuccess ? MifareCard.Transmit (keys, command) : null;
				if (l != null)
					l.OnResponseApduAvailable (this, answer, error);
			});
			return authenticated;
		}
	}
}
