// Stand-in for the Java classes com.ralnono.smartcard.PinVerify and PinModify: they keep the values the
// binding sets, and toByteArray builds the structure a PIN-pad reader takes, the PC/SC v2 part 10
// PIN_VERIFY_STRUCTURE and PIN_MODIFY_STRUCTURE: one byte per field in the standard's order, words
// little-endian, then the 4-byte data length and the data.
using System;
using System.Collections.Generic;

namespace com.ralnono.smartcard
{
	public abstract class PinStructure
	{
		int timeOut, timeOut2, formatString, pinBlockString, pinLengthFormat, pinMaxExtraDigit;
		int entryValidationCondition, numberMessage, langId;
		readonly int[] teoPrologue = new int[3];
		byte[] data = new byte[0];

		public int getTimeOut () { return timeOut; }
		public void setTimeOut (int v) { timeOut = v; }
		public int getTimeOut2 () { return timeOut2; }
		public void setTimeOut2 (int v) { timeOut2 = v; }
		public int getFormatString () { return formatString; }
		public void setFormatString (int v) { formatString = v; }
		public int getPinBlockString () { return pinBlockString; }
		public void setPinBlockString (int v) { pinBlockString = v; }
		public int getPinLengthFormat () { return pinLengthFormat; }
		public void setPinLengthFormat (int v) { pinLengthFormat = v; }
		public int getPinMaxExtraDigit () { return pinMaxExtraDigit; }
		public void setPinMaxExtraDigit (int v) { pinMaxExtraDigit = v; }
		public int getEntryValidationCondition () { return entryValidationCondition; }
		public void setEntryValidationCondition (int v) { entryValidationCondition = v; }
		public int getNumberMessage () { return numberMessage; }
		public void setNumberMessage (int v) { numberMessage = v; }
		public int getLangId () { return langId; }
		public void setLangId (int v) { langId = v; }
		public int getTeoPrologue (int index) { return teoPrologue [index]; }
		public void setTeoPrologue (int index, int v) { teoPrologue [index] = v; }
		public byte[] getData () { return data; }

		public void setData (byte[] d, int length)
		{
			data = new byte[length];
			Array.Copy (d, data, length);
		}

		/// <summary>bTimerOut, bTimerOut2, bmFormatString, bmPINBlockString, bmPINLengthFormat.</summary>
		protected void Head (List<byte> b)
		{
			b.Add ((byte) timeOut);
			b.Add ((byte) timeOut2);
			b.Add ((byte) formatString);
			b.Add ((byte) pinBlockString);
			b.Add ((byte) pinLengthFormat);
		}

		/// <summary>wPINMaxExtraDigit.</summary>
		protected void MaxExtraDigit (List<byte> b) { Word (b, pinMaxExtraDigit); }

		/// <summary>bEntryValidationCondition, bNumberMessage, wLangId.</summary>
		protected void Messages (List<byte> b)
		{
			b.Add ((byte) entryValidationCondition);
			b.Add ((byte) numberMessage);
			Word (b, langId);
		}

		/// <summary>bTeoPrologue[3], ulDataLength, abData.</summary>
		protected byte[] Tail (List<byte> b)
		{
			foreach (int t in teoPrologue)
				b.Add ((byte) t);
			Word (b, data.Length);
			Word (b, data.Length >> 16);
			b.AddRange (data);
			return b.ToArray ();
		}

		protected static void Word (List<byte> b, int v)
		{
			b.Add ((byte) v);
			b.Add ((byte) (v >> 8));
		}
	}

	public class PinVerify : PinStructure
	{
		int msgIndex;

		public int getMsgIndex () { return msgIndex; }
		public void setMsgIndex (int v) { msgIndex = v; }

		public byte[] toByteArray ()
		{
			var b = new List<byte> ();
			Head (b);
			MaxExtraDigit (b);
			Messages (b);
			b.Add ((byte) msgIndex);
			return Tail (b);
		}
	}

	public class PinModify : PinStructure
	{
		int insertionOffsetOld, insertionOffsetNew, confirmPin, msgIndex1, msgIndex2, msgIndex3;

		public int getInsertionOffsetOld () { return insertionOffsetOld; }
		public void setInsertionOffsetOld (int v) { insertionOffsetOld = v; }
		public int getInsertionOffsetNew () { return insertionOffsetNew; }
		public void setInsertionOffsetNew (int v) { insertionOffsetNew = v; }
		public int getConfirmPin () { return confirmPin; }
		public void setConfirmPin (int v) { confirmPin = v; }
		public int getMsgIndex1 () { return msgIndex1; }
		public void setMsgIndex1 (int v) { msgIndex1 = v; }
		public int getMsgIndex2 () { return msgIndex2; }
		public void setMsgIndex2 (int v) { msgIndex2 = v; }
		public int getMsgIndex3 () { return msgIndex3; }
		public void setMsgIndex3 (int v) { msgIndex3 = v; }

		public byte[] toByteArray ()
		{
			var b = new List<byte> ();
			Head (b);
			b.Add ((byte) insertionOffsetOld);
			b.Add ((byte) insertionOffsetNew);
			MaxExtraDigit (b);
			b.Add ((byte) confirmPin);
			Messages (b);
			b.Add ((byte) msgIndex1);
			b.Add ((byte) msgIndex2);
			b.Add ((byte) msgIndex3);
			return Tail (b);
		}
	}
}
