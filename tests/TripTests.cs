/*
 * Tests of trips. They cover starting and ending a trip with double taps, finding an open trip
 * again after a restart, and trip times taken from the register clock. They also cover the count
 * of tickets in a trip, the load at each stop, and the day's cash. Trips adds 16:00 and 18:00
 * entries to route 1 and a route 3 that has a fare but no trips. Tickets adds an open 16:00 trip
 * with four tickets and one cancelled ticket.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Starting and finishing trips, the trip's counts and load, the day's cash.</summary>
public class TripTests
{
	/// <summary>Routes, with a 16:00 trip on route 1 every day and a route 3 that has no trips.</summary>
	static void Trips (App x)
	{
		Data.Routes (x);
		x.Sql ("Insert Into TraseeCurse Values(1, '16:00', '17:00', 'Dupa-amiaza', 30, 1, 1, 0), (1, '18:00', '19:00', '', 30, 1, 1, 0)",
			"Insert Into Trasee Values(3, 'Cugir - Alba', 103, 0)", "Insert Into Tarife Values(3, 3, 1, 20)");
	}

	[Fact]
	public void ADoubleTapStartsATripThatTheNextEndsAndARestartFindsAgain ()
	{
		string storage;
		using (var a = App.Start (data: Trips)) {
			// The second App reuses this storage, so it finds the trip left open here.
			storage = a.Storage;
			a.DoubleTap ("btStart");
			Assert.True (a.Dialog ("Casier/Sofer lipsa. Dati Login."));
			a.Login ();
			// Route index 2 has no trips, so starting is refused.
			a.Do ("select spinnerTrasee 2");
			a.DoubleTap ("btStart");
			Assert.True (a.Dialog ("Nu este selectata cursa."));
			a.Do ("select spinnerTrasee 0");
			// The count of '|' separators is the last index; the entry before it must be the 16:00
			// trip that the query below checks.
			int last = a.Show ("spCurse").Count (c => c == '|');
			a.Do ("select spCurse " + (last - 1));
			a.Do ("click btStart");
			a.DoubleTap ("btStart");
			Assert.Contains ("\"FINALIZARE\"", a.Show ("btStart"));
			Assert.Contains ("disabled", a.Show ("spinnerTrasee"));
			Assert.Equal ("1 1 16:00 7 AB123", string.Join (" ", a.Query ("Select IdT, IdG, OraPlec, IdSof, SerieCasa From Curse Where DataFin Is Null").Single ()));
		}
		// After a restart, the open trip is shown as running with the same entry selected. Ending
		// it moves the selection to the next entry and leaves no row with a null DataFin.
		using (var a = App.Start (storage: storage)) {
			Assert.True (a.Until (() => a.Show ("btStart").Contains ("\"FINALIZARE\"")));
			Assert.Contains ("selection=" + (a.Show ("spCurse").Count (c => c == '|') - 1), a.Show ("spCurse"));
			a.DoubleTap ("btStart");
			Assert.Contains ("\" START \"", a.Show ("btStart"));
			Assert.Contains ("selection=" + a.Show ("spCurse").Count (c => c == '|'), a.Show ("spCurse"));
			Assert.Empty (a.Query ("Select * From Curse Where DataFin Is Null"));
			Assert.DoesNotContain ("disabled", a.Show ("spinnerTrasee"));
		}
	}

	[Fact]
	public void ATripTakesItsTimesFromTheRegistersClockAndATripClosedTwiceIsReported ()
	{
		using (var r = new Register ())
		using (var a = App.Start (App.Config (1, r.Port), Trips)) {
			Assert.True (a.Until (() => a.Show ("textSofer").Contains ("Ion Sofer")));
			a.DoubleTap ("btStart");
			// The trip is ended 5 seconds after it starts; the stored start and end must be 5 to
			// 10 apart, taken from the register's clock.
			a.Do ("wait 5000");
			a.DoubleTap ("btStart");
			var times = a.Query ("Select DataStart, DataFin From Curse").Single ();
			Assert.InRange ((double) times [1] - (double) times [0], 5, 10);
			a.DoubleTap ("btStart");
			// The reopened trip is marked finished behind the app's back, so ending it must report
			// that the trip was not updated.
			a.Sql ("Update Curse SET DataFin=1");
			a.DoubleTap ("btStart");
			Assert.True (a.Dialog ("Eroare: Cursa nu a fost actualizata"));
		}
	}

	static void Tickets (App x)
	{
		Trips (x);
		x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, Upload, IdSof, SerieCasa) Values(1, 1, @p0, '16:00', @p0, 0, 7, 'AB123')", Data.Today);
		// Each tuple holds IdPlec, IdSos, Nrb and IdAb; the last ticket has an IdAb, so it counts
		// as a pass. The cancelled row is inserted below with Anulat 1.
		foreach (var t in new[] { "1, 2, 3, Null", "2, 3, 2, Null", "1, 3, 1, Null", "1, 2, 1, 1001" })
			x.Query ("Insert Into Bilete (SerieCasa, Data, IdSof, IdG, IdT, IdPlec, IdSos, Nrb, IdAb, Pret, Disc, Anulat, Extern, UpLoad, Er, DataCursa, OraPlecCursa)" +
				" Values('AB123', @p0, 7, 1, 1, " + t + ", 10, 0, 0, 0, 0, 0, @p1, '16:00')", Data.Today + 3600, Data.Today);
		// a cancelled ticket counts nowhere
		x.Query ("Insert Into Bilete (Data, IdT, IdPlec, IdSos, Nrb, Anulat, UpLoad, DataCursa, OraPlecCursa) Values(@p0, 1, 1, 2, 4, 1, 0, @p1, '16:00')", Data.Today + 3600, Data.Today);
	}

	[Fact]
	public void TheTripsTicketsAndTheLoadAlongTheRouteAreCounted ()
	{
		using (var a = App.Start (data: Tickets)) {
			// 3 + 2 + 1 + 1 = 7 seats; the cancelled row's 4 is left out.
			Assert.True (a.Until (() => a.Show ("txtNrBil").Contains ("\"7\"")));
			// Each stop shows load arriving, leaving, boarding and load after. At Sebes, 5 arrive,
			// the 3 + 1 bound there leave, 2 board and 3 ride on.
			Assert.Contains ("items=[Alba 0 0 5 5|Sebes 5 4 2 3|Cugir 3 3 0 0|Local 0 0 0 0]", a.Show ("spBileteCursa"));
			// Minus from index 0 wraps to the last stop, and plus from there wraps back to 0.
			a.Do ("click btSpinBilMinus");
			Assert.Contains ("selection=3", a.Show ("spBileteCursa"));
			a.Do ("click btSpinBilPlus");
			Assert.Contains ("selection=0", a.Show ("spBileteCursa"));
			a.Do ("click txtNrBil");
			// The dialog counts 6 tickets without the pass, and the log counts the one pass. The
			// log reports 5 rows in total, all still to be sent.
			Assert.True (a.Dialog ("Nr bilete in cursa: 6"));
			Assert.Contains ("Nr abonamente/legitimatii in cursa: 1", a.Log);
			Assert.Contains ("Bilete: total=5, ramase de trimis=5", a.Log);
			a.Login ();
			a.DoubleTap ("button3");
			Assert.True (a.Until (() => a.Show ("txtNrBil").Contains ("\"8\"")));
		}
	}

	[Fact]
	public void TheCashButtonShowsTheDaysCashOfTheDriversPrintedTickets ()
	{
		using (var r = new Register ())
		using (var a = App.Start (App.Config (1, r.Port), x => {
			Data.Routes (x);
			// Tuples hold IdSof, Nrb, Pret, Disc, Extern and IdAb. For driver 7: 2 × 12.5 at 50 %
			// gives 12.50, plus 20, makes 32.50. The external row, driver 8's row, the pass and
			// the cancelled row all count for nothing.
			foreach (var t in new[] { "7, 2, 12.5, 50, 0, Null", "7, 1, 20, 0, 0, Null", "7, 1, 9, 0, 1, Null", "8, 1, 9, 0, 0, Null", "7, 1, 9, 0, 0, 1001" })
				x.Query ("Insert Into Bilete (Data, IdSof, Nrb, Pret, Disc, Extern, IdAb) Values(@p0, " + t + ")", Data.Today + 60);
			x.Sql ("Update Bilete SET Anulat=0");
			x.Query ("Insert Into Bilete (Data, IdSof, Nrb, Pret, Disc, Extern, Anulat) Values(@p0, 7, 1, 9, 0, 0, 1)", Data.Today + 60);
		})) {
			Assert.True (a.Until (() => a.Show ("textSofer").Contains ("Ion Sofer")));
			a.Do ("click imgCash");
			Assert.Contains ("\"32.50\"", a.Show ("textView1872"));
			Assert.Contains ("image=cashontranspsmaller", a.Show ("imgCash"));
			// A second click switches the image back and clears the amount.
			a.Do ("click imgCash");
			Assert.Contains ("image=cashofftranspsmaller", a.Show ("imgCash"));
			Assert.Contains ("\"\"", a.Show ("textView1872"));
		}
	}
}
