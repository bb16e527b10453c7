/*
 * Drives the app's USB reader with sample MIFARE card dumps. Each test seeds the database, logs
 * in, attaches the reader and waits for its no-card text. It then taps cards and checks the
 * screen, the dialogs, the rows stored and the bytes written back to the card file. Card gives
 * each tap a fresh temporary copy unless a test reuses one path. Tap first takes off whatever card
 * lies on the reader, so one tap never runs into the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>Pass cards on the USB reader.</summary>
public class CardTests
{
	/// <summary>A copy of a sample card, with a piece of its text replaced when asked.</summary>
	public static string Card (string name, string from = null, string to = null)
	{
		var b = File.ReadAllBytes (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "cards", name));
		if (from != null) {
			// to overwrites to.Length bytes from the first match, so a to of the same length keeps
			// the rest of the file in place; a text not found gives index -1, and Array.Copy
			// throws.
			int i = Encoding.ASCII.GetString (b).IndexOf (from);
			Array.Copy (Encoding.ASCII.GetBytes (to), 0, b, i, to.Length);
		}
		var f = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N") + ".mfd");
		File.WriteAllBytes (f, b);
		return f;
	}

	static void Trips (App x, int route)
	{
		Data.Routes (x);
		// Two more timetable rows for route 1, on top of those Data.Routes adds.
		x.Sql ("Insert Into TraseeCurse Values(1, '16:00', '17:00', '', 30, 1, 1, 0), (1, '18:00', '19:00', '', 30, 1, 1, 0)");
		// With route 0 no trip is open and the driver must start one; otherwise a trip on that
		// route is open today.
		if (route > 0)
			x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, Upload) Values(@p0, 1, @p1, '08:15', @p1, 0)", route, Data.Today);
	}

	static App Start (Action<App> data)
	{
		var a = App.Start (data: data);
		a.Login ();
		a.Do ("usb attach");
		Assert.True (a.Until (() => a.Show ("textViewNfcDevice").Contains ("\"Card NOT Found\"")));
		return a;
	}

	/// <summary>Puts the card on the reader; true when the pass screen opens, else the message is dismissed.</summary>
	static bool Tap (App a, string card, string message = null)
	{
		a.Do ("card none");
		// Waits until the reader reports no card, so that the next card counts as a new tap.
		Assert.True (a.Until (() => a.Show ("textViewNfcDevice") == null || a.Show ("textViewNfcDevice").Contains ("\"Card NOT Found\"")));
		int dialogs = a.Log.Count (l => l.StartsWith ("DIALOG: "));
		a.Do ("card " + card);
		// Dialogs are counted before the tap, so only a new one ends the wait.
		Assert.True (a.Until (() => a.Show ("tvAboNume") != null || a.Log.Count (l => l.StartsWith ("DIALOG: ")) > dialogs));
		if (message == null)
			return a.Show ("tvAboNume") != null;
		// Dialog searches the whole log, not only the lines since this tap.
		Assert.True (a.Dialog (message));
		a.Do ("dialog OK");
		return false;
	}

	[Fact]
	public void APassIsReadShownWrittenWithOneTripLessAndStored ()
	{
		using (var a = Start (x => Trips (x, 1))) {
			Assert.True (Tap (a, Card ("pass.mfd")));
			Assert.Equal (new[] { "Popescu Ion", "01/01/2026 - 31/12/2027", "Calatorii: 10", "Alba", "Cugir" },
				new[] { "tvAboNume", "tvAboInterval", "tvAboCalatorii", "tvAboPlec", "tvAboSos" }.Select (v => a.Show (v).Split ('"') [1]));
			a.Do ("click btAboOk");
			Assert.True (a.Until (() => a.Show ("txtNrBil") != null && a.Show ("txtNrBil").Contains ("\"1\"")));
			Assert.Equal ("1001 12345678 Popescu Ion AB123456 0", string.Join (" ", a.Query ("Select IdCard, CF, Nume, Prenume, CI, Upload From Abonamente").Single ()));
			// Departure 1 and arrival 3 are Alba and Cugir in Data.Routes; IdAb is the card id
			// 1001 and IdT the open trip's route 1.
			Assert.Equal ("1001 1 3 1 12345678 1 1", string.Join (" ", a.Query ("Select IdAb, IdPlec, IdSos, Nrb, CF, Ab, IdT From Bilete").Single ()));
		}
	}

	[Fact]
	public void ACardIsRefusedWithTheReasonWhileThereIsNoTripOrItIsCancelledOutOfTripsOrBlacklisted ()
	{
		using (var a = Start (x => Trips (x, 0))) {
			// No trip is open yet; the double tap then starts one.
			Tap (a, Card ("pass.mfd"), "Dati Start cursa");
			a.DoubleTap ("btStart");
			Tap (a, Card ("cancelled.mfd"), "Card Anulat");
			// Replacing the semicolon before the company code with a space breaks that field.
			Tap (a, Card ("pass.mfd", ";12345678", " 12345678"), "Eroare Card: CIF");
			Tap (a, Card ("no-trips.mfd"), "Card invalid: Nr calatorii");
			a.Sql ("Insert Into BlackList Values(1001, '12345678')");
			Tap (a, Card ("pass.mfd"), "Card invalid (Blacklist)");
			a.Sql ("Delete From BlackList");
			Assert.True (Tap (a, Card ("pass.mfd")));
			// Cancelling the pass screen stores no pass.
			a.Do ("click btAboCancel");
			Assert.Empty (a.Query ("Select * From Abonamente"));
			a.Do ("card none");
			Assert.True (a.Until (() => a.Show ("textViewNfcDevice").Contains ("\"Card NOT Found\"")));
			a.Do ("usb detach");
			Assert.True (a.Until (() => a.Show ("textViewNfcDevice").Contains ("\"No Card Reader\"")));
		}
	}

	[Fact]
	public void ACardNeedsTheRegisterSeriesAndTheCompanysOrAPartnersCf ()
	{
		// The register series is unset and the company code differs from the card's 12345678,
		// which only a Parteneri row then admits.
		using (var a = Start (x => { Trips (x, 1); x.Sql ("Update Params SET SerieCasa=Null, CF='99999999'"); })) {
			Tap (a, Card ("pass.mfd"), "Lipseste casa de marcat. Setati in configurare.");
			a.Do ("click btConfig");
			a.Do ("text txtCasa AB123");
			a.Do ("click btConfOK");
			Tap (a, Card ("pass.mfd"), "Card invalid (CF)");
			a.Sql ("Insert Into Parteneri Values('12345678')");
			Assert.True (Tap (a, Card ("pass.mfd")));
		}
	}

	[Fact]
	public void ACardIsValidOnlyOnItsRoutesInItsIntervalsAndOnItsKindOfDays ()
	{
		// A trip is open on route 2, and today is marked as a holiday that is not a school day.
		using (var a = Start (x => { Trips (x, 2); Data.Calendar (x, 1, 0); })) {
			a.Do ("select spinnerTrasee 1");
			// Index 1 of the list is route 2, where this card is not valid; the two double taps
			// then end that trip and start one on route 1.
			Tap (a, Card ("pass.mfd"), "Card invalid: Traseu");
			a.DoubleTap ("btStart");
			a.Do ("select spinnerTrasee 0");
			a.DoubleTap ("btStart");
			Tap (a, Card ("pass.mfd", "20260101;20271231", "20200101;20201231"), "Card invalid: Interval valabilitate");
			// Turning the 1 after 30 into 0 makes the card refuse today's holiday.
			Tap (a, Card ("pass.mfd", "30:1:0:2", "30:0:0:2"), "NU este valabil in sarbatori legale.");
			// Turning the next 0 into 1 makes the card need a school day, which today is not.
			Tap (a, Card ("pass.mfd", "30:1:0:2", "30:1:1:2"), "Abonament invalid: NU este in perioada cursurilor scolare.");
			Assert.True (Tap (a, Card ("renewed.mfd")));
			Assert.Contains ("\"01/01/2026 - 31/12/2027\"", a.Show ("tvAboInterval"));
		}
	}

	[Fact]
	public void ACardIsWrittenOnlyInItsTripAndDayCountsAndServesTwoTripsADayOnARoute ()
	{
		string card = Card ("pass.mfd");
		var before = File.ReadAllBytes (card);
		using (var a = Start (x => Trips (x, 0))) {
			// Trips 0 and 1 each use one trip, shown first as 10 and then as 9; in trip 2 the card
			// is refused because its count for this route is used up.
			for (int trip = 0; trip < 3; trip++) {
				a.DoubleTap ("btStart");
				if (trip == 2) {
					Tap (a, card, "Card invalid: nr calatorii epuizate pe acest traseu");
					break;
				}
				Assert.True (Tap (a, card));
				Assert.Contains ("\"Calatorii: " + (10 - trip) + "\"", a.Show ("tvAboCalatorii"));
				a.Do ("click btAboOk");
				Assert.True (a.Until (() => a.Show ("btStart") != null));
				// A second tap within the same trip is refused.
				Tap (a, card, "Cardul a mai fost folosit in aceasta cursa.");
				a.DoubleTap ("btStart");
			}
			// Both trips on the same card leave a single pass row.
			Assert.Equal (1L, a.Query ("Select Count(*) From Abonamente") [0] [0]);
		}
		var after = File.ReadAllBytes (card);
		// The 1024 bytes are a MIFARE Classic 1K dump; i / 16 % 4 == 3 marks each sector's trailer
		// block, which must stay unchanged.
		var changed = Enumerable.Range (0, 1024).Where (i => before [i] != after [i]).ToList ();
		Assert.InRange (changed.Count, 2, 4);
		Assert.All (changed, i => Assert.NotEqual (3, i / 16 % 4));
		// The first changed byte is the trip count: 10 less the 2 trips taken gives 8.
		Assert.Equal (8, after [changed [0]]);
	}
}
