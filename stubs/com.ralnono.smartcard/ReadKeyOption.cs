// Stand-in for the Java class com.ralnono.smartcard.ReadKeyOption: five values, in constructor order
// timeOut, pinMaxExtraDigit, keyReturnCondition, echoLcdStartPosition, echoLcdMode; toByteArray lays
// them out in that order as bytes, with the PIN digit limits as a little-endian word.
namespace com.ralnono.smartcard
{
	public class ReadKeyOption
	{
		int timeOut, pinMaxExtraDigit, keyReturnCondition, echoLcdStartPosition, echoLcdMode;

		public ReadKeyOption () { }

		public ReadKeyOption (int timeOut, int pinMaxExtraDigit, int keyReturnCondition, int echoLcdStartPosition, int echoLcdMode)
		{
			this.timeOut = timeOut;
			this.pinMaxExtraDigit = pinMaxExtraDigit;
			this.keyReturnCondition = keyReturnCondition;
			this.echoLcdStartPosition = echoLcdStartPosition;
			this.echoLcdMode = echoLcdMode;
		}

		public int getTimeOut () { return timeOut; }
		public void setTimeOut (int v) { timeOut = v; }
		public int getPinMaxExtraDigit () { return pinMaxExtraDigit; }
		public void setPinMaxExtraDigit (int v) { pinMaxExtraDigit = v; }
		public int getKeyReturnCondition () { return keyReturnCondition; }
		public void setKeyReturnCondition (int v) { keyReturnCondition = v; }
		public int getEchoLcdStartPosition () { return echoLcdStartPosition; }
		public void setEchoLcdStartPosition (int v) { echoLcdStartPosition = v; }
		public int getEchoLcdMode () { return echoLcdMode; }
		public void setEchoLcdMode (int v) { echoLcdMode = v; }

		public byte[] toByteArray ()
		{
			return new byte[] { (byte) timeOut, (byte) pinMaxExtraDigit, (byte) (pinMaxExtraDigit >> 8),
				(byte) keyReturnCondition, (byte) echoLcdStartPosition, (byte) echoLcdMode };
		}
	}
}
