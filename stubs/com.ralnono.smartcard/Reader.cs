// Stand-in for the Java class com.ralnono.smartcard.Reader, the USB reader driver, on a UsbDevice the
// host attached. Slot 0 holds the card the host puts on the reader: state 1 no card, 2 card present.
// Each change is reported to the state listener on the reader's own thread.
using System.Threading.Tasks;
using Android.Hardware.Usb;
using StandIn;

namespace com.ralnono.smartcard
{
	public class Reader
	{
		readonly byte[][] keys = new byte[2][];
		UsbDevice device;
		object listener;

		public Reader (UsbManager manager)
		{
			MifareCard.Changed += present => {
				var l = listener;
				if (l != null && isOpened ())
					Task.Run (() => JavaVM.CallManaged (l, "onStateChange", "(III)V", 0, present ? 1 : 2, present ? 2 : 1));
			};
		}

		public void open (UsbDevice device)
		{
			if (!Device.UsbAttached (device))
				throw new ReaderException ("The device is not attached.");
			this.device = device;
		}

		public void close () { device = null; }

		public bool isOpened () { return device != null && Device.UsbAttached (device); }

		public int getState (int slotNum)
		{
			if (!isOpened ())
				throw new ReaderException ("The reader is not opened.");
			return MifareCard.Current == null ? 1 : 2;
		}

		public byte[] power (int slotNum, int action)
		{
			if (getState (slotNum) != 2)
				throw new RemovedCardException ("The card is not present.");
			return MifareCard.Atr;
		}

		public int setProtocol (int slotNum, int preferredProtocols)
		{
			if (getState (slotNum) != 2)
				throw new RemovedCardException ("The card is not present.");
			return preferredProtocols & 2;
		}

		public int transmit (int slotNum, byte[] sendBuffer, int sendBufferLength, byte[] recvBuffer, int recvBufferLength)
		{
			if (getState (slotNum) != 2)
				throw new RemovedCardException ("The card is not present.");
			var command = new byte[sendBufferLength];
			System.Array.Copy (sendBuffer, command, sendBufferLength);
			var answer = MifareCard.Transmit (keys, command);
			if (answer.Length > recvBufferLength)
				throw new ReaderException ("The receive buffer is too small.");
			System.Array.Copy (answer, recvBuffer, answer.Length);
			return answer.Length;
		}

		public void setOnStateChangeListener (object listener) { this.listener = listener; }
	}
}
