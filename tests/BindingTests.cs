/*
 * Checks the C# binding of the smartcard classes. Values set through its properties come back
 * unchanged, and ToByteArray gives the expected bytes. Exceptions keep their message and cause,
 * and a managed subclass's override still reaches the Java object. Each expected byte string lists
 * the fields in structure order, one byte each, with words low byte first.
 */
using System;
using Com.Ralnono.Smartcard;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class BindingTests
{
	/// <summary>
	/// Taken as dynamic so the same assignments run on a PinVerify or a PinModify, bound at run
	/// time; only prologue slot 1 is set, and SetData keeps just the first 4 of the 5 bytes.
	/// </summary>
	static void SetCommon (dynamic p)
	{
		p.TimeOut = 30; p.TimeOut2 = 5; p.FormatString = 0x82; p.PinBlockString = 0x08;
		p.PinLengthFormat = 0x01; p.PinMaxExtraDigit = 0x0408; p.EntryValidationCondition = 0x02;
		p.NumberMessage = 1; p.LangId = 0x0409;
		p.SetTeoPrologue (1, 7);
		p.SetData (new byte[] { 0x00, 0x20, 0x00, 0x80, 0x09 }, 4);
	}

	[Fact]
	public void PinVerifyKeepsItsValuesAndBuildsTheVerifyStructure ()
	{
		var v = new PinVerify ();
		SetCommon (v);
		v.MsgIndex = 3;
		Assert.Equal (new object[] { 30, 5, 0x82, 0x08, 0x01, 0x0408, 0x02, 1, 0x0409, 3, 7 },
			new object[] { v.TimeOut, v.TimeOut2, v.FormatString, v.PinBlockString, v.PinLengthFormat, v.PinMaxExtraDigit,
				v.EntryValidationCondition, v.NumberMessage, v.LangId, v.MsgIndex, v.GetTeoPrologue (1) });
		Assert.Equal (new byte[] { 0x00, 0x20, 0x00, 0x80 }, v.GetData ());
		// 1E is the time-out 30, 08-04 is 0x0408 low byte first, 09-04 the language, 03 the
		// message index, 00-07-00 the prologue, 04-00-00-00 the data length and 00-20-00-80 the
		// four kept bytes.
		Assert.Equal ("1E-05-82-08-01-08-04-02-01-09-04-03-00-07-00-04-00-00-00-00-20-00-80",
			BitConverter.ToString (v.ToByteArray ()));
	}

	[Fact]
	public void PinModifyKeepsItsValuesAndBuildsTheModifyStructure ()
	{
		var m = new PinModify ();
		SetCommon (m);
		m.InsertionOffsetOld = 0; m.InsertionOffsetNew = 8; m.ConfirmPin = 3;
		m.MsgIndex1 = 4; m.MsgIndex2 = 5; m.MsgIndex3 = 6;
		Assert.Equal (new object[] { 0, 8, 3, 4, 5, 6, 0x0408, 0x0409 },
			new object[] { m.InsertionOffsetOld, m.InsertionOffsetNew, m.ConfirmPin, m.MsgIndex1, m.MsgIndex2, m.MsgIndex3,
				m.PinMaxExtraDigit, m.LangId });
		// Same head and tail as the verify bytes, with the offsets 00 and 08 after the length
		// format, 03 after the max-extra-digit word, and the three message indexes 04-05-06 before
		// the prologue.
		Assert.Equal ("1E-05-82-08-01-00-08-08-04-03-02-01-09-04-04-05-06-00-07-00-04-00-00-00-00-20-00-80",
			BitConverter.ToString (m.ToByteArray ()));
	}

	[Fact]
	public void ReadKeyOptionTakesItsValuesFromEitherConstructor ()
	{
		var r = new ReadKeyOption (30, 0x0408, 1, 2, 3);
		Assert.Equal (new[] { 30, 0x0408, 1, 2, 3 },
			new[] { r.TimeOut, r.PinMaxExtraDigit, r.KeyReturnCondition, r.EchoLcdStartPosition, r.EchoLcdMode });
		Assert.Equal ("1E-08-04-01-02-03", BitConverter.ToString (r.ToByteArray ()));
		var e = new ReadKeyOption ();
		e.EchoLcdMode = 9; e.TimeOut = 10;
		// Fields the parameterless constructor leaves unset stay zero: 0A is the time-out 10 and
		// 09 the echo mode.
		Assert.Equal ("0A-00-00-00-00-09", BitConverter.ToString (e.ToByteArray ()));
	}

	[Fact]
	public void RemovedCardExceptionCarriesMessageAndCauseToTheCatcher ()
	{
		var cause = new RemovedCardException ("slot 0");
		var e = Assert.Throws<RemovedCardException> ((Action) (() => { throw new RemovedCardException ("removed", cause); }));
		Assert.Equal ("removed", e.Message);
		Assert.Same (cause, e.Cause);
		// The cause-only constructor takes the cause's class name and message as its own message,
		// as Java's Throwable does.
		Assert.Equal ("com.ralnono.smartcard.RemovedCardException: slot 0", new RemovedCardException (cause).Message);
		Assert.Equal ("gone", new RemovedCardException ("gone").Message);
		Assert.Null (new RemovedCardException ().Cause);
	}

	class LoggingPinVerify : PinVerify
	{
		/// <summary>
		/// The setter adds 1 before passing the value on, so reading it back shows whether the
		/// stored value went through this override.
		/// </summary>
		public override int LangId { get { return base.LangId; } set { base.LangId = value + 1; } }
	}

	[Fact]
	public void ManagedSubclassTakesTheNonVirtualPathToTheSameJavaValues ()
	{
		var v = new LoggingPinVerify ();
		v.LangId = 0x0408;
		v.SetData (new byte[] { 1, 2, 3 }, 3);
		Assert.Equal (0x0409, v.LangId);
		Assert.Equal (new byte[] { 1, 2, 3 }, v.GetData ());
		// The 09-04 in the language slot shows that the override's 0x0409 reached the bytes the
		// Java object builds; every other field is zero, then come the length 03-00-00-00 and the
		// data 01-02-03.
		Assert.Equal ("00-00-00-00-00-00-00-00-00-09-04-00-00-00-00-03-00-00-00-01-02-03", BitConverter.ToString (v.ToByteArray ()));
	}
}
