using System;
using Com.Ralnono.Smartcard;

// Builds the PIN-pad structures for a PIN of 4 to 8 digits and prints their bytes, then catches a
// RemovedCardException with its message and cause.
class Program
{
	static void Main ()
	{
		var verify = new PinVerify ();
		verify.TimeOut = 30;
		verify.FormatString = 0x82;           // byte units, ASCII digits
		verify.PinBlockString = 0x08;         // an 8-byte PIN block
		verify.PinMaxExtraDigit = 0x0408;     // 4 to 8 digits
		verify.EntryValidationCondition = 0x02;
		verify.NumberMessage = 1;
		verify.LangId = 0x0409;
		byte[] apdu = { 0x00, 0x20, 0x00, 0x80, 0x08, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
		verify.SetData (apdu, apdu.Length);
		Console.WriteLine ("PinVerify: " + BitConverter.ToString (verify.ToByteArray ()));

		var modify = new PinModify ();
		modify.TimeOut = 30;
		modify.FormatString = 0x82;
		modify.PinBlockString = 0x08;
		modify.InsertionOffsetOld = 0;
		modify.InsertionOffsetNew = 8;
		modify.PinMaxExtraDigit = 0x0408;
		modify.ConfirmPin = 0x03;
		modify.EntryValidationCondition = 0x02;
		modify.NumberMessage = 3;
		modify.LangId = 0x0409;
		modify.MsgIndex1 = 0;
		modify.MsgIndex2 = 1;
		modify.MsgIndex3 = 2;
		byte[] change = { 0x00, 0x24, 0x00, 0x80, 0x10 };
		modify.SetData (change, change.Length);
		Console.WriteLine ("PinModify: " + BitConverter.ToString (modify.ToByteArray ()));

		try {
			throw new RemovedCardException ("Card removed during PIN entry", new RemovedCardException ("slot 0"));
		} catch (RemovedCardException e) {
			Console.WriteLine ("Caught: " + e.Message + " (cause: " + e.Cause.Message + ")");
		}
	}
}
