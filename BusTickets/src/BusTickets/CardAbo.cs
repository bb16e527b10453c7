using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace BusTickets
{
	/// <summary>
	/// The pass screen: the holder of the card just read and the two stops ("Localitati", ids in
	/// "LocId"). OK writes one trip less onto the card and returns "Res" = the stop ids; an error
	/// from the card is shown and the screen stays. Cancel returns Canceled.
	/// </summary>
	[Activity(Label = "CardAbo")]
	public class CardAbo : Activity
	{
		string locId;
		byte zi;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.CardAbo);
			string[] loc = (Intent.GetStringExtra("Localitati") ?? "").Split(';');
			locId = Intent.GetStringExtra("LocId");
			zi = Convert.ToByte(Intent.GetStringExtra("Zi"));
			FindViewById<TextView>(Resource.Id.tvAboNume).Text = NfcAcs.Nume + " " + NfcAcs.Prenume;
			FindViewById<TextView>(Resource.Id.tvAboInterval).Text = NfcAcs.IntervalText;
			FindViewById<TextView>(Resource.Id.tvAboCalatorii).Text = "Calatorii: " + NfcAcs.NrCalatorii().ToString();
			FindViewById<TextView>(Resource.Id.tvAboPlec).Text = loc[0];
			FindViewById<TextView>(Resource.Id.tvAboSos).Text = loc.Length > 1 ? loc[1] : "";
			FindViewById<Button>(Resource.Id.btAboOk).Click += Click_Ok;
			FindViewById<Button>(Resource.Id.btAboCancel).Click += Click_Cancel;
		}

		private async void Click_Ok(object sender, EventArgs e)
		{
			string s = await MainActivity.WriteCard(true, zi);
			if (s.Length > 0)
			{
				AlertDialog.Builder builder = new AlertDialog.Builder(this);
				builder.SetMessage(s);
				builder.SetPositiveButton("OK", delegate { });
				builder.Show();
				return;
			}
			Intent result = new Intent(this, typeof(MainActivity));
			result.PutExtra("Res", locId);
			SetResult(Result.Ok, result);
			Finish();
		}

		private void Click_Cancel(object sender, EventArgs e)
		{
			SetResult(Result.Canceled, new Intent(this, typeof(MainActivity)));
			Finish();
		}
	}
}
