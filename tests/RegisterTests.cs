/*
 * Tests of the link to a cash register and of printing. They cover the status fields shown on
 * screen, tickets printed with the register's numbers, and refusals when the register has no
 * driver or a Z report is due. They also cover external tickets, settings sent from the config
 * screen, decoding of binary status replies, and reconnecting after an unanswered command. Most
 * tests run against Register and read its printed lines. The decoding and reconnect tests use
 * FakeRegister, with replies built by Status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>The register link and printing, on the cash register stand-in.</summary>
public class RegisterTests
{
	static void StartTrip (App a)
	{
		a.DoubleTap ("btStart");
		// The trip counts as started only once the button reads FINALIZARE.
		Assert.Contains ("FINALIZARE", a.Show ("btStart"));
	}

	static void Print (App a)
	{
		// Two single clicks in a row, which the app takes as the double tap that issues a ticket.
		a.Do ("click butPrintBon");
		a.Do ("click butPrintBon");
	}

	static App Start (int register, int web = 1)
	{
		var a = App.Start (App.Config (web, register), Data.Routes);
		// The driver name is matched padded to 16 characters and quoted, as the register returns
		// it.
		Assert.True (a.Until (() => a.Show ("textSofer").Contains ("\"Ion Sofer       \"")));
		return a;
	}

	[Fact]
	public void TheScreenShowsTheRegistersStatusAndItsRouteGroupsRoutes ()
	{
		using (var s = new Server ())
		using (var r = new Register ("group=2\n"))
		using (var a = Start (r.Port, s.Port)) {
			// The group=2 setting in the register must narrow the route list to the one route of
			// that group.
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Deva - Hunedoara]")));
			// Each Show text is split on spaces into at most three parts; the third part, the
			// quoted value, is what is compared.
			Assert.True (a.Until (() => new[] { "txtSerieCasa", "txtCotaTVA", "txtCIF" }.Select (v => a.Show (v).Split (new[] { ' ' }, 3) [2])
				.SequenceEqual (new[] { "\"AB123\"", "\"TVA: 19%\"", "\"CIF: RO12345678\"" })));
			// A status refresh must leave the CIF shown.
			a.Do ("click btRefreshStat");
			Assert.True (a.Until (() => a.Show ("txtCIF").Contains ("\"CIF: RO12345678\"")));
		}
	}

	[Fact]
	public void ADoubleTapPrintsTheTicketsWithTheRegistersNumbers ()
	{
		var r = new Register ();
		using (var a = Start (r.Port)) {
			StartTrip (a);
			// One quantity click makes this print issue two tickets, numbered 13 and 14 under Z
			// 42; the register's last print line is for 14 with quantity 1.
			a.Do ("click ButtonCantitate");
			Print (a);
			Assert.True (a.Until (() => r.Has ("PRINT ticket 14 Z 42: route 1, stop 1 to 2, discount 0, quantity 1")));
			Assert.True (a.Until (() => a.Query ("Select Nr, NrZ, Er, Tiparit From Bilete").Select (x => string.Join (" ", x))
				.SequenceEqual (new[] { "13 42 0 1", "14 42 0 1" })));
			Assert.True (a.Until (() => !a.Show ("butPrintBon").Contains ("disabled")));
			// txtNrBil shows the trip's ticket count, which is now 2.
			Assert.Contains ("\"2\"", a.Show ("txtNrBil"));
			// The register is gone before the next print, and the pause comes before it. That
			// print must end in the dialog for an unanswering register.
			r.Dispose ();
			a.Do ("wait 1600");
			Print (a);
			Assert.True (a.Until (() => a.Dialog ("Casa nu raspunde")));
		}
	}

	[Fact]
	public void ARegisterWithoutADriverIsRefused ()
	{
		using (var r = new Register ("driver=\n"))
		using (var a = App.Start (App.Config (1, r.Port), x => { Data.Routes (x); x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec) Values(1, 1, @p0, '10:00')", Data.Today); })) {
			// With an empty driver setting the driver field shows "Sofer ?", and printing is
			// refused with the no-driver-card dialog.
			Assert.True (a.Until (() => a.Show ("textSofer").Contains ("\"Sofer ?\"")));
			Print (a);
			Assert.True (a.Dialog ("Casa nu are card sofer."));
		}
	}

	[Fact]
	public void AZReportDueRefusesTheTicketThatTheNextStatusDeletesAndTheZIsRecordedOnce ()
	{
		// lastZ two days back makes a Z report due, so the first print is refused and its ticket
		// is kept as Nr 13 with Er 1.
		using (var r = new Register ("lastZ=" + DateTime.Now.AddDays (-2).ToString ("yyyy-MM-dd HH:mm:ss") + "\n"))
		using (var a = Start (r.Port)) {
			StartTrip (a);
			Print (a);
			Assert.True (a.Until (() => a.Dialog ("Dati raportul zilnic (au trecut mai mult de 24 ore).")));
			Assert.Equal ("13 1", string.Join (" ", a.Query ("Select Nr, Er From Bilete").Single ()));
			// After the Z and a pause, the refused ticket is gone and the new one is number 1
			// under Z 43. Ending the trip then leaves exactly one RapoZ row, series AB123, Nr 42.
			r.Z ();
			a.Do ("wait 1600");
			Print (a);
			Assert.True (a.Until (() => r.Has ("PRINT ticket 1 Z 43: route 1, stop 1 to 2, discount 0, quantity 1")));
			Assert.True (a.Until (() => a.Query ("Select Nr, Er From Bilete").Select (x => string.Join (" ", x)).SequenceEqual (new[] { "1 0" })));
			a.DoubleTap ("btStart");
			Assert.Equal ("AB123 42", string.Join (" ", a.Query ("Select SerieCasa, Nr From RapoZ").Single ()));
		}
	}

	[Fact]
	public void AnExternalTicketIsRecordedWithoutPrinting ()
	{
		using (var r = new Register ())
		using (var a = Start (r.Port)) {
			StartTrip (a);
			a.Do ("click button3");
			a.Do ("click button3");
			// An external ticket is stored with Extern 1, Tiparit 0 and Nr 0, and no line starting
			// "PRINT ticket" reaches the register.
			Assert.True (a.Until (() => a.Query ("Select Extern, Tiparit, Nr From Bilete").Select (x => string.Join (" ", x)).SequenceEqual (new[] { "1 0 0" })));
			Assert.DoesNotContain (r.Printed, l => l.StartsWith ("PRINT ticket"));
		}
	}

	[Fact]
	public void ConfigSendsVatHeaderAndSeriesAndANewFooterIsPrinted ()
	{
		using (var s = new Server ())
		using (var r = new Register ())
		using (var a = Start (r.Port, s.Port)) {
			a.Do ("click btConfig");
			// Checking VAT and header and changing the series must send the VAT and header lines
			// and print footer 1. The new series is saved in Params.
			a.Do ("check chkTVA");
			a.Do ("check chkAntet");
			a.Do ("text txtCasa CD456");
			a.Do ("text edIdBilFt 1");
			a.Do ("click btConfOK");
			Assert.True (a.Until (() => r.Has ("VAT 19%") && r.Has ("PRINT header A0,Demo")));
			Assert.True (a.Until (() => r.Has ("PRINT footer Va multumim! Calatorie placuta.")));
			Assert.Equal ("CD456", a.Query ("Select SerieCasa From Params") [0] [0]);
		}
	}

	static Dictionary<byte, byte[]> Status (DateTime clock, params byte[] vat)
	{
		// Packs two decimal digits into one byte, tens in the high nibble: 47 becomes 4*16 + 7 =
		// 0x47. The clock bytes run second, minute, hour, day, month, then year minus 2000.
		Func<int, byte> bcd = v => (byte) (v / 10 * 16 + v % 10);
		var bcdClock = new[] { bcd (clock.Second), bcd (clock.Minute), bcd (clock.Hour), bcd (clock.Day), bcd (clock.Month), bcd (clock.Year - 2000) };
		// Replies keyed by command byte; the 49 reply repeats the clock and adds five more bytes.
		return new Dictionary<byte, byte[]> {
			{ 98, new byte[] { 0, 0, 0, 1 } },
			{ 99, Encoding.ASCII.GetBytes ("Ion Sofer       AB123           ").Concat (new byte[] { 0, 1, 0, 7 }).ToArray () },
			{ 32, bcdClock }, { 15, vat }, { 44, Encoding.ASCII.GetBytes ("XY999") }, { 47, Encoding.ASCII.GetBytes ("RO12345678") },
			{ 49, bcdClock.Concat (new byte[] { 0, 0, 42, 0, 12 }).ToArray () }
		};
	}

	[Fact]
	public void TheBcdClockAndTheVatAreDecodedAndABadChecksumIsNotTaken ()
	{
		var clock = new DateTime (2026, 12, 19, 10, 0, 0);
		// Command 44, which carries series XY999, is answered with a wrong sum, so the series
		// shown must stay AB123.
		using (var r = new FakeRegister (Status (clock, 9, 0, 50), 44))
		using (var a = Start (r.Port)) {
			StartTrip (a);
			a.Do ("click button3");
			a.Do ("click button3");
			Assert.True (a.Until (() => a.Query ("Select * From Bilete").Count == 1));
			var row = a.Query ("Select Data, CotaTVA From Bilete").Single ();
			// The ticket's Data must be the register clock as seconds since 1970: the register's
			// time, not the machine's.
			Assert.Equal ((clock - new DateTime (1970, 1, 1)).TotalSeconds, row [0]);
			// VAT bytes 9, 0, 50 must be stored as 0.095 and shown rounded as "TVA: 10%".
			Assert.Equal (0.095, Convert.ToDouble (row [1]), 6);
			Assert.Contains ("\"TVA: 10%\"", a.Show ("txtCotaTVA"));
			Assert.Contains ("\"AB123\"", a.Show ("txtSerieCasa"));
		}
	}

	[Fact]
	public void ACommandLeftUnansweredClosesTheLink ()
	{
		// An empty table leaves every command unanswered; a second connection within 30 seconds
		// shows that the app dropped the link and reconnected.
		using (var r = new FakeRegister (new Dictionary<byte, byte[]> ()))
		using (var a = App.Start (App.Config (1, r.Port), Data.Routes))
			Assert.True (a.Until (() => r.Connections >= 2, 30000));
	}
}
