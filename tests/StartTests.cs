/*
 * Tests of startup and the main screen on seeded data. They cover database creation and upgrade,
 * the route, trip and stop lists with their move buttons, and ticket pricing by discount and
 * quantity. They also cover the login and config screens, the calendar's choice of timetable, and
 * preselected favourite stops. Trips builds the expected trip list, which differs between weekdays
 * and weekends as Data.Weekday reports.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>The app starts, chooses route, trip and stops, prices, and opens its screens.</summary>
public class StartTests
{
	static string Trips (string weekday, string weekend)
	{
		// Gives the weekday list on weekdays and the weekend list otherwise, wrapped as Show
		// prints spinner items.
		return "items=[" + (Data.Weekday ? weekday : weekend) + "]";
	}

	[Fact]
	public void StartCreatesTheDatabaseReadsTheSettingsAndListsTheRoutes ()
	{
		using (var a = App.Start (data: Data.Routes)) {
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Alba - Cugir|Sebes - Alba]")));
			// A newly created database must be at version 23.
			Assert.Equal (23L, a.Query ("Select vers From Params") [0] [0]);
			Assert.Contains ("\"50 %\"", a.Show ("radioButton1"));
			Assert.True (a.Until (() => a.Show ("txtSerieCasa").Contains ("\"AB123\"")));
		}
	}

	[Fact]
	public void ARouteListsTodaysTripsAndItsStopsThatTheButtonsMove ()
	{
		using (var a = App.Start (data: Data.Routes)) {
			Assert.True (a.Until (() => a.Show ("spLocSos").Contains ("items=[Sebes|Cugir|Local]")));
			Assert.Contains (Trips ("07:00|09:30", "10:00"), a.Show ("spCurse"));
			Assert.Contains ("items=[Alba|Sebes]", a.Show ("spLocPl"));
			// Moving the departure down one stop leaves only the stops after it in the arrival
			// list.
			a.Do ("click btLocPlecDn");
			Assert.Contains ("items=[Cugir|Local]", a.Show ("spLocSos"));
			a.Do ("click btLocal");
			// btLocal selects Local, and btLocSosDn then moves the arrival selection from index 1
			// to 0.
			Assert.Contains ("selection=1", a.Show ("spLocSos"));
			a.Do ("click btLocSosDn");
			Assert.Contains ("selection=0", a.Show ("spLocSos"));
			// button4 saves the current route and stops as the favourite row: route 1, from stop 2
			// to stop 3.
			a.Do ("click button4");
			Assert.Equal (new object[] { 1L, 2L, 3L }, a.Query ("Select IdTras, LocIdPlec, LocIdSos From TraseeShortCut").Single ());
			// Moving past the last trip goes to the next route, with Sebes and 08:15. A second
			// move brings the route spinner back to index 0.
			a.Do ("click btCursaDn");
			Assert.Contains ("items=[Sebes]", a.Show ("spLocPl"));
			Assert.Contains ("items=[08:15]", a.Show ("spCurse"));
			a.Do ("click btCursaDn");
			Assert.Contains ("selection=0", a.Show ("spinnerTrasee"));
		}
	}

	[Fact]
	public void DiscountAndQuantityPriceTheTicket ()
	{
		using (var a = App.Start (data: x => {
			Data.Routes (x);
			x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, Upload) Values(1, 1, @p0, '10:00', @p0, 0)", Data.Today);
		})) {
			// Full price 12.50; the 50 % discount gives 6.25; two quantity clicks make three
			// tickets, 3 × 6.25 = 18.75; removing the discount gives 3 × 12.50 = 37.50.
			Assert.True (a.Until (() => a.Show ("butPrintBon").Contains ("\"EMITE BILET: 12.50 LEI\"")));
			a.Do ("check radioButton1");
			Assert.Contains ("\"EMITE BILET: 6.25 LEI\"", a.Show ("butPrintBon"));
			a.Do ("click ButtonCantitate");
			a.Do ("click ButtonCantitate");
			Assert.Contains ("\"EMITE BILET: 18.75 LEI\"", a.Show ("butPrintBon"));
			a.Do ("check RadioButtonDisc0");
			Assert.Contains ("\"EMITE BILET: 37.50 LEI\"", a.Show ("butPrintBon"));
		}
	}

	[Fact]
	public void LoginAndConfigReturnTheirResults ()
	{
		using (var a = App.Start (data: Data.Routes)) {
			a.Do ("click btLogin");
			// A wrong password leaves tvInv visible; 1234 logs the driver in.
			a.Do ("text EdPwd 999");
			a.Do ("click btnok");
			Assert.DoesNotContain ("invisible", a.Show ("tvInv"));
			a.Do ("text EdPwd 1234");
			a.Do ("click btnok");
			Assert.True (a.Until (() => a.Show ("textSofer").Contains ("\"Ion Sofer\"")));
			a.Do ("click btConfig");
			a.Do ("text edIdGrup 2");
			a.Do ("click btConfOK");
			Assert.True (a.Until (() => a.Show ("btConfig") != null));
			// config.txt uses CRLF line endings, holds the new IdG=2, and keeps the api, token and
			// IdFirma lines unchanged.
			var saved = System.IO.File.ReadAllText (System.IO.Path.Combine (a.Storage, "BusTickets", "config.txt"));
			Assert.Contains ("IdG=2\r\n", saved);
			Assert.Contains ("api=http://127.0.0.1:1/api\r\ntoken=DEMO-TOKEN\r\nIdFirma=1\r\n", saved);
			a.Do ("click btConfig");
			// Leaving config with back must return to the main screen.
			a.Do ("back");
			Assert.NotNull (a.Show ("btConfig"));
		}
	}

	[Fact]
	public void TheCalendarChoosesTheDaysTimetable ()
	{
		// The first calendar setting gives only the 10:00 trip on any day. The second gives the
		// day's usual list, with 12:00 added on weekdays.
		using (var a = App.Start (data: x => { Data.Routes (x); Data.Calendar (x, 1, 0); }))
			Assert.True (a.Until (() => a.Show ("spCurse").Contains ("items=[10:00]")));
		using (var a = App.Start (data: x => { Data.Routes (x); Data.Calendar (x, 0, 1); }))
			Assert.True (a.Until (() => a.Show ("spCurse").Contains (Trips ("07:00|09:30|12:00", "10:00"))));
	}

	[Fact]
	public void TheFavouriteStopsArePreselectedOnlyWhenTheyHaveAFare ()
	{
		// A favourite with stops 2 to 3 has a fare, so departure index 1 is preselected. A
		// favourite with stops 3 to 1 has none, so the selection stays at 0.
		using (var a = App.Start (data: x => { Data.Routes (x); x.Sql ("Insert Into TraseeShortCut Values(1, 2, 3, -1, -1)"); })) {
			Assert.True (a.Until (() => a.Show ("spLocSos").Contains ("items=[Cugir|Local]")));
			Assert.Contains ("selection=1", a.Show ("spLocPl"));
		}
		using (var a = App.Start (data: x => { Data.Routes (x); x.Sql ("Insert Into TraseeShortCut Values(1, 3, 1, -1, -1)"); })) {
			Assert.True (a.Until (() => a.Show ("spLocSos").Contains ("items=[Sebes|Cugir|Local]")));
			Assert.Contains ("selection=0", a.Show ("spLocPl"));
		}
	}

	[Fact]
	public void ADatabaseOfVersion22IsUpgradedAndOneOfVersion20MadeAnew ()
	{
		Action<App> v22 = x => {
			Data.Routes (x);
			// A version 22 database loses column CF; the upgrade must add CF back as null and move
			// vers to 23.
			x.Sql ("Alter Table Params Drop Column CF", "Update Params SET vers=22");
		};
		using (var a = App.Start (data: v22)) {
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Alba - Cugir|Sebes - Alba]")));
			Assert.Equal (new object[] { 23L, DBNull.Value }, a.Query ("Select vers, CF From Params").Single ());
		}
		// A version 20 database is rebuilt rather than upgraded: dbname is empty and Trasee holds
		// no routes.
		using (var a = App.Start (data: x => { Data.Routes (x); x.Sql ("Update Params SET vers=20"); })) {
			Assert.Equal (new object[] { 23L, "" }, a.Query ("Select vers, dbname From Params").Single ());
			Assert.Empty (a.Query ("Select * From Trasee"));
		}
	}
}
