/*
 * Tests that positions given through the app's "gps" command are stored on tickets, steer which
 * departure stop is selected, and are written to PozGPS by a timer. Start seeds routes, a fare and
 * a 16:00 trip on route 1 for today. It then either logs in or, when a register config is given,
 * waits for the driver name to appear. ExternalTicket double-taps button3 and waits until Bilete
 * holds the expected number of rows.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>GPS positions on tickets, the nearest departure stop, the position log.</summary>
public class GpsTests
{
	static App Start (string config = null)
	{
		var a = App.Start (config, x => {
			Data.Routes (x);
			x.Sql ("Insert Into Tarife Values(1, 3, 1, 20)", "Insert Into TraseeCurse Values(1, '16:00', '17:00', '', 30, 1, 1, 0)");
			x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, Upload) Values(1, 1, @p0, '16:00', @p0, 0)", Data.Today);
		});
		// Without a register config the driver has to come from Login; with one, no login happens
		// and the test waits until the driver field shows the name.
		if (config == null)
			a.Login ();
		else
			Assert.True (a.Until (() => a.Show ("textSofer").Contains ("Ion Sofer")));
		return a;
	}

	static void ExternalTicket (App a, int count)
	{
		a.DoubleTap ("button3");
		Assert.True (a.Until (() => a.Query ("Select * From Bilete").Count == count));
	}

	[Fact]
	public void ATicketKeepsTheLastFixAndNoneWithoutOne ()
	{
		using (var a = Start ()) {
			ExternalTicket (a, 1);
			a.Do ("gps 45.96 23.57");
			ExternalTicket (a, 2);
			// The first ticket was made before any position existed, so both of its columns are
			// null. The command takes latitude first ("gps 45.96 23.57"), while this query selects
			// Long before Lat, so the second row reads 23.57, 45.96.
			var rows = a.Query ("Select Long, Lat From Bilete Order By ID");
			Assert.Equal (new object[] { DBNull.Value, DBNull.Value }, rows [0]);
			Assert.Equal (new object[] { 23.57, 45.96 }, rows [1]);
		}
	}

	[Fact]
	public void TheDepartureIsTheStopNearestTheFixOnANewFixAndOnANewRoute ()
	{
		// No trip is seeded here, so the departure spinner starts at index 0 of its three stops;
		// each new position must move it to the nearest stop.
		using (var a = App.Start (data: x => { Data.Routes (x); x.Sql ("Insert Into Tarife Values(1, 3, 1, 20)"); })) {
			Assert.Contains ("selection=0 items=[Alba|Sebes|Cugir]", a.Show ("spLocPl"));
			a.Do ("gps 45.85 23.35");
			Assert.Contains ("selection=2", a.Show ("spLocPl"));
			a.Do ("gps 45.97 23.56");
			Assert.Contains ("selection=1", a.Show ("spLocPl"));
			a.Do ("select spinnerTrasee 1");
			// Switching to another route and back must choose the nearest stop again from the last
			// position, so the selection stays 1.
			a.Do ("select spinnerTrasee 0");
			Assert.Contains ("selection=1", a.Show ("spLocPl"));
		}
	}

	[Fact]
	public void TheGpsTimerLogsThePositionWithTheTripAndTheRegistersTime ()
	{
		using (var r = new Register ())
		using (var a = Start (App.Config (1, r.Port))) {
			a.Do ("gps 46.07 23.57");
			// Waits up to 25 seconds for at least two logged rows; the two rows' Data values must
			// then be 8 to 12 apart.
			Assert.True (a.Until (() => a.Query ("Select * From PozGPS").Count > 1, 25000));
			var rows = a.Query ("Select Long, Lat, SerieCasa, IdSof, IdT, IdG, OraPlecCursa, Data From PozGPS Order By rowid");
			// The first seven columns are longitude, latitude, register series, driver id, route,
			// group and the trip's departure time.
			Assert.Equal ("23.57 46.07 AB123 7 1 1 16:00", string.Join (" ", rows [0].Take (7)));
			Assert.InRange ((double) rows [1] [7] - (double) rows [0] [7], 8, 12);
		}
	}
}
