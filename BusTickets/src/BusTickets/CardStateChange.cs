using System;
using Android.App;
using Com.Ralnono.Smartcard;

namespace BusTickets
{
	/// <summary>
	/// Hands a slot state change of the USB reader to MainActivity.CardStateChanged on the UI
	/// thread.
	/// </summary>
	public class CardStateChange : Java.Lang.Object, Reader.IOnStateChangeListener
	{
		MainActivity activity;

		public CardStateChange(MainActivity a)
		{
			activity = a;
		}

		public void OnStateChange(int slotNum, int prevState, int currState)
		{
			activity.RunOnUiThread(async () => await activity.CardStateChanged(1, currState));
		}
	}

	/// <summary>Shows how far NfcAcs.ReadCard has read a card.</summary>
	public abstract class ReadCardProgress
	{
		public abstract void ProgressStart();
		public abstract void ProgressStop();
		public abstract void ProgressValue(double val);
	}

	/// <summary>NfcAcs.DateValidate: 1 in a validity interval; -1 there, but with no trips left.</summary>
	public enum E_DateValid { DataNOTOK = 0, DataOK = 1 }

	/// <summary>NfcAcs.TraseuValidate: 0 the route is not on the card.</summary>
	public enum E_TraseuValid { NrCalatoriiPeTraseuNOK = -1, TraseuValid = 1 }

	/// <summary>NfcAcs.ReadCard's errors; 0 is a card read, -1 an authentication refused.</summary>
	public enum eStatCitireCard { citire_key1_EROARE = 1, citire_key2_EROARE = 2, citire_EROARE = 3, citire_EROARE_CIF = 4 }
}
