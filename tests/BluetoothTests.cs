/*
 * Drives the app's Bluetooth card reader through the host. The ble command shows a device by name
 * and address, card puts a card file on the reader or takes it off, and the FabBtDev image tells
 * the connection state. Each test starts with the two sample routes, a trip open today on route 1,
 * serial 4711 in the settings and the sample driver logged in.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Pass cards on the Bluetooth reader.</summary>
public class BluetoothTests
{
	const string Reader = "12:34:56:78:9A:BC";

	static App Start ()
	{
		var a = App.Start (App.Config (more: "BlueSN=4711\n"), x => {
			Data.Routes (x);
			x.Query ("Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, Upload) Values(1, 1, @p0, '08:15', @p0, 0)", Data.Today);
		});
		a.Login ();
		return a;
	}

	static bool Image (App a, string image)
	{
		// Asks for the show line until the button's image is the given one; false after Until's
		// default 20 s.
		return a.Until (() => a.Show ("FabBtDev").EndsWith ("ImageButton image=" + image));
	}

	[Fact]
	public void TheButtonConnectsTheReaderWhoseNameEndsInTheSerialAndDisconnectsIt ()
	{
		using (var a = Start ()) {
			a.Do ("ble ACR-1234 AA:BB:CC:DD:EE:FF");
			a.Do ("click FabBtDev");
			// The scan's progress bar is visible after the click.
			Assert.DoesNotContain (" gone", a.Show ("pbBlueScan"));
			// The only device seen is ACR-1234, whose name does not end in 4711, so after 7.5 s
			// the icon is still blue.
			a.Do ("wait 7500");
			Assert.True (Image (a, "blue"));
			a.Do ("wait 2600");
			a.Do ("ble ACR-4711 " + Reader);
			a.Do ("click FabBtDev");
			Assert.True (Image (a, "bluecard"));
			a.Do ("click FabBtDev");
			Assert.True (Image (a, "blue"));
			// With the reader disconnected by the second click, a card gives no pass screen.
			a.Do ("card " + CardTests.Card ("pass.mfd"));
			a.Do ("wait 1000");
			Assert.Null (a.Show ("tvAboNume"));
			a.Do ("card none");
			a.Do ("wait 2600");
			a.Do ("click FabBtDev");
			Assert.True (Image (a, "bluecard"));
			a.Do ("click btConfig");
			// Clearing the serial hides the button, leaving its image blue.
			a.Do ("text edBlueSN ");
			a.Do ("click btConfOK");
			Assert.True (a.Until (() => a.Show ("FabBtDev").EndsWith ("ImageButton gone image=blue")));
		}
	}

	[Fact]
	public void APassOnTheBluetoothReaderIsReadAndWritten ()
	{
		string card = CardTests.Card ("pass.mfd");
		using (var a = Start ()) {
			a.Do ("ble ACR-4711 " + Reader);
			a.Do ("click FabBtDev");
			Assert.True (Image (a, "bluecard"));
			a.Do ("card " + card);
			Assert.True (a.Until (() => a.Show ("tvAboNume") != null));
			Assert.Contains ("\"Calatorii: 10\"", a.Show ("tvAboCalatorii"));
			a.Do ("click btAboOk");
			Assert.True (a.Until (() => a.Show ("txtNrBil") != null && a.Show ("txtNrBil").Contains ("\"1\"")));
			// After the pass is accepted and counted as ticket 1, the icon shows bluecardIn.
			Assert.True (Image (a, "bluecardIn"));
			Assert.Equal ("1001 1", string.Join (" ", a.Query ("Select IdCard, Count(*) From Abonamente").Single ()));
			a.Do ("card none");
			a.Do ("card " + card);
			// Lifting the same card and putting it back within the same trip is refused with the
			// already-used message.
			Assert.True (a.Until (() => a.Dialog ("Cardul a mai fost folosit in aceasta cursa.")));
		}
	}

	[Fact]
	public void ACommandTheReaderNeverAnswersTimesOut ()
	{
		using (var a = Start ()) {
			a.Do ("ble ACR-4711 " + Reader);
			a.Do ("click FabBtDev");
			Assert.True (Image (a, "bluecard"));
			a.Do ("card " + CardTests.Card ("pass.mfd"));
			Assert.True (a.Until (() => a.Show ("tvAboNume") != null));
			// From here the reader at this address answers nothing, so the write after OK times
			// out; the pass screen stays and no pass row is stored.
			a.Do ("ble gone " + Reader);
			a.Do ("click btAboOk");
			Assert.True (a.Until (() => a.Dialog ("Timeout acces card."), 10000));
			Assert.NotNull (a.Show ("tvAboNume"));
			Assert.Empty (a.Query ("Select * From Abonamente"));
		}
	}
}
