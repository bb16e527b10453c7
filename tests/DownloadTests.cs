using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Downloading from and uploading to the web service and REST API stand-in.</summary>
public class DownloadTests
{
	/// <summary>
	/// Only Params is set, to the demo database and group 1; the data tables stay empty.
	/// </summary>
	static void Downloaded (App x)
	{
		x.Sql ("Update Params SET dbname='demo', IdGrup=1");
	}

	[Fact]
	public void DaOnTheDownloadQuestionFillsTheLocalDatabase ()
	{
		using (var s = new Server ())
		using (var a = App.Start (App.Config (s.Port, more: "IdG=\nIdBiletFooter=1\n").Replace ("DEMO-TOKEN", "DEMO&TOKEN 1%"), Downloaded)) {
			File.WriteAllText (Path.Combine (s.Data, "api.txt"), "DEMO&TOKEN 1%\t1\n");
			// Nothing is loaded yet; answering DA to the question starts the download.
			Assert.Contains ("items=[]", a.Show ("spinnerTrasee"));
			a.Do ("click buttonTraseu");
			a.Do ("dialog DA");
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Alba - Cugir|Sebes - Alba]")));
			Assert.True (a.Until (() => a.Query ("Select BiletFooter From Params") [0] [0].Equals ("Va multumim! Calatorie placuta.")));
			Assert.Contains ("\"25 %\"", a.Show ("radioButton2"));
			Assert.Equal (new[] { 4L, 6L, 5L, 2L, 2L, 1L, 1L }, new[] { "Localitati", "Tarife", "TraseeCurse", "Users", "CaseMarcat", "BlackList", "Parteneri" }
				.Select (t => (long) a.Query ("Select Count(*) From " + t) [0] [0]));
			Assert.NotEmpty (a.Query ("Select * From CalendarCurse"));
			Assert.Equal ("12345678", a.Query ("Select CF From Params") [0] [0]);
		}
	}

	[Fact]
	public void AWrongTokenOrAStoppedServerShowsTheErrorAndLeavesTheData ()
	{
		using (var s = new Server ())
		using (var a = App.Start (App.Config (s.Port).Replace ("password=secret", "password=wrong"), x => { Data.Routes (x); Downloaded (x); })) {
			a.Do ("click buttonTraseu");
			a.Do ("dialog DA");
			// The wrong password gives the invalid-token dialog.
			Assert.True (a.Until (() => a.Dialog ("Token invalid")));
			s.Dispose ();
			a.Do ("click buttonTraseu");
			a.Do ("dialog DA");
			// Four dialog lines in all: each try's question and its error.
			Assert.True (a.Until (() => a.Log.Count (l => l.StartsWith ("DIALOG: ")) >= 4));
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Alba - Cugir|Sebes - Alba]")));
			// The six tariffs from Data.Routes survive both failures.
			Assert.Equal (6L, a.Query ("Select Count(*) From Tarife") [0] [0]);
		}
	}

	[Fact]
	public void AFailedDownloadLeavesTheUploadsRunning ()
	{
		// The reply starts with SaveBileteIDS and names id 1, the ID of the only trip row, which
		// the start below creates.
		using (var f = new FakeService ("SaveBileteIDS\n1"))
		using (var a = App.Start (App.Config (f.Port), Data.Routes)) {
			a.Do ("click buttonTraseu");
			a.Do ("dialog DA");
			// The download question and the download's error.
			Assert.True (a.Until (() => a.Log.Count (l => l.StartsWith ("DIALOG: ")) >= 2));
			a.Login ();
			// The first double tap starts a trip and the second ends it; the ended trip is then
			// uploaded even though the download failed.
			a.DoubleTap ("btStart");
			a.DoubleTap ("btStart");
			Assert.True (a.Until (() => Convert.ToInt64 (a.Query ("Select Upload From Curse") [0] [0]) == 1, 10000));
		}
	}

	[Fact]
	public void AnotherRouteGroupIsDownloadedByItself ()
	{
		using (var s = new Server ())
		using (var a = App.Start (App.Config (s.Port))) {
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Alba - Cugir|Sebes - Alba]")));
			a.Do ("click btConfig");
			a.Do ("text edIdGrup 2");
			a.Do ("click btConfOK");
			// Group 2's route replaces group 1's instead of joining them.
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Deva - Hunedoara]")));
			Assert.Equal (2L, a.Query ("Select IdGrup From Params") [0] [0]);
		}
	}

	[Fact]
	public void AFirstStartWithARegisterOfAnotherGroupEndsWithThatGroupAlone ()
	{
		using (var s = new Server ())
		using (var r = new Register ("group=2\n"))
		using (var a = App.Start (App.Config (s.Port, r.Port))) {
			// The register's group=2 prevails over IdG=1 in the settings; the wait allows up to 90
			// s.
			Assert.True (a.Until (() => a.Show ("spinnerTrasee").Contains ("items=[Deva - Hunedoara]") && a.Show ("spLocPl").Contains ("items=[Deva|Simeria]"), 90000));
			Assert.Equal (2L, a.Query ("Select IdGrup From Params") [0] [0]);
		}
	}

	[Fact]
	public void RowsAreUploadedAndMarkedSentAndOldSentRowsPurged ()
	{
		// Seconds since 1970, now and six days earlier.
		double now = (DateTime.Now - new DateTime (1970, 1, 1)).TotalSeconds, old = now - 6 * 86400;
		using (var s = new Server ())
		using (var a = App.Start (App.Config (s.Port), x => {
			Data.Routes (x);
			x.Query ("Insert Into Bilete (SerieCasa, Data, IdSof, IdG, Nr, IdT, IdPlec, IdSos, Nrb, Pret, Disc, Anulat, Tiparit, Extern, Ab, Legitimatie, UpLoad, Er)" +
				" Values('AB123', @p0, 7, 1, 0, 1, 1, 2, 1, 12.5, 0, 0, 0, 1, 0, 0, @p1, 0)", now, 0);
			// The old row is already marked as sent (1), the recent one is not.
			x.Query ("Insert Into Bilete (SerieCasa, Data, IdSof, IdG, Nr, IdT, IdPlec, IdSos, Nrb, Pret, Disc, Anulat, Tiparit, Extern, Ab, Legitimatie, UpLoad, Er)" +
				" Values('AB123', @p0, 7, 1, 0, 1, 1, 2, 1, 12.5, 0, 0, 0, 1, 0, 0, @p1, 0)", old, 1);
			x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, DataFin, Upload, IdSof, SerieCasa) Values(1, 1, @p0, '10:00', @p0, @p0, 0, 7, 'AB123')", Data.Today);
			x.Query ("Insert Into Abonamente (IdCard, CF, Nume, Prenume, Anulat, DeLa, PanaLa, Upload, DataRec) Values(1001, '12345678', 'Popescu', 'Ion', 0, 0, 0, 0, @p0)", now);
			x.Query ("Insert Into PozGPS (Data, Long, Lat, SerieCasa, IdSof) Values(@p0, 23.5, 46.1, 'AB123', 7)", now);
			x.Query ("Insert Into RapoZ (SerieCasa, Nr, Data, IdSof, CotaTVA, Upload) Values('AB123', 41, @p0, 7, 0.19, 0)", now);
		})) {
			// Waits until the GPS row is sent and deleted and the old sent ticket is purged.
			Assert.True (a.Until (() => s.Uploads ("SaveGPS").Length == 1 && a.Query ("Select * From PozGPS").Count == 0
				&& a.Query ("Select * From Bilete").Count == 1, 30000));
			Assert.Equal (new[] { 1, 1, 1, 1 }, new[] { "SaveBilete", "SaveCursa", "SaveAbonament", "SaveRapoZ" }.Select (o => s.Uploads (o).Length));
			// The one ticket left is ID 1, the recent one, now sent; the trip and pass rows are
			// marked as sent too.
			Assert.Equal (new[] { 1L, 1L, 1L, 1L }, new[] { "ID", "UpLoad From Bilete", "Upload From Curse", "Upload From Abonamente" }
				.Select (c => Convert.ToInt64 (a.Query ("Select " + (c == "ID" ? "ID From Bilete" : c)) [0] [0])));
			// The sent Z report is deleted.
			Assert.Empty (a.Query ("Select * From RapoZ"));
			a.Do ("click txtNrBil");
			Assert.True (a.Dialog ("Nr bilete in cursa: 0"));
			// One ticket in all, none left to send.
			Assert.Contains ("Bilete: total=1, ramase de trimis=0", a.Log);
		}
	}

	[Fact]
	public void LoginFindsADownloadedDriverByPassword ()
	{
		using (var s = new Server ())
		using (var a = App.Start (App.Config (s.Port))) {
			Assert.Contains ("items=[Alba - Cugir|Sebes - Alba]", a.Show ("spinnerTrasee"));
			a.Do ("click btLogin");
			a.Do ("text EdPwd 5678");
			// Leaving the password field looks the driver up by password among the downloaded
			// users.
			a.Do ("blur EdPwd");
			Assert.Contains ("\"Maria Casier\"", a.Show ("EdUser"));
			a.Do ("click btnok");
			Assert.True (a.Until (() => a.Show ("textSofer").Contains ("\"Maria Casier\"")));
		}
	}

	[Fact]
	public void OnlyTheIdsAConfirmingReplyNamesAreMarkedSent ()
	{
		// Two trip rows, IDs 1 and 2, both unsent.
		Action<App> two = x => {
			Downloaded (x);
			for (int i = 0; i < 2; i++)
				x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, DataFin, Upload) Values(1, 1, @p0, '10:00', @p0, @p0, 0)", Data.Today);
		};
		using (var f = new FakeService ("SaveBileteIDS\n2"))
		using (var a = App.Start (App.Config (f.Port), two))
			Assert.True (a.Until (() => a.Query ("Select ID From Curse Where Upload=1").Select (r => r [0]).SequenceEqual (new object[] { 2L }), 10000));
		// Without the SaveBileteIDS line first, the same ids mark nothing as sent within 6 s.
		using (var f = new FakeService ("1\n2"))
		using (var a = App.Start (App.Config (f.Port), two)) {
			a.Do ("wait 6000");
			Assert.Empty (a.Query ("Select ID From Curse Where Upload=1"));
		}
	}
}
