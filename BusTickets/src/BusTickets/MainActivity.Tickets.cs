/*
 * Sells bus tickets. It checks the selected route and stops and asks for a second tap within 1.5
 * seconds to confirm a sale. It then does one of two things on a background thread: prints fiscal
 * receipts through the cash register, or records an external ticket in the local SQLite database.
 * For a printed receipt, TiparesteBon takes the PrintBonSem flag and waits for NrComSent to reach
 * zero. Then, per ticket, it runs PreparePrintBilet, saves a row with SaveBon, sends command 88
 * and stores the register's reply with TiparitOK. Results and UI resets go back to the UI thread
 * through TiparesteBonEnd or BiletExternEnd. Click handlers, worker threads and the timer callback
 * all share the fields clickBon, clickBonSt, Cant, DiscCur, IdBilete and NrZ.
 */
namespace BusTickets{
  using System;
  using System.Data;
  using Android.App;
  using Android.OS;
  using Android.Widget;
  using Mono.Data.Sqlite;
  using System.Security;
  using System.Security.Cryptography;
  using System.Text;
  using System.Threading;
  using System.Linq;
  using Android.Content;
  using System.Json;
  using System.Data.Common;
  using Android.Views;
  using Android.Graphics;
  using System.Globalization;
  using Android.Locations;
  using Android.Content.PM;
  using System.ServiceModel;
  using System.Timers;
  using Android.Runtime;

  public partial class MainActivity : Activity, ILocationListener
  {
  /// <summary>
  /// Queries the register with command 49 and tidies the database before a receipt. It returns
  /// false on any failure, and shows a message only when pPrint is true. Without pPrint the
  /// register-state checks are skipped, so only a failed command 49, Data49Z == 255 or a database
  /// exception blocks.
  /// </summary>
  private bool PreparePrintBilet(bool pPrint) {
      SqliteConnection conn = null;
      byte[] pData = new byte[0];

      string s49 = SendComanda(49, ref pData, true);
      // Any text returned by SendComanda is replaced by one generic message, so the underlying
      // detail is not shown.
      if (s49.Length > 0) s49 = "Casa nu raspunde";
      else if (Data49Z == 255) s49 = "Eroare functie 49";
      if (s49 == "" & pPrint) {
        // Bit value 2 of bstare[4] takes priority over the generic state error. For example,
        // bstare[4] == 6 gives the daily-report message, while 4 is accepted and 1 gives the
        // fiscal-data message.
        if ((bstare[4] & 2) != 0) s49 = "Trebuie rulat raportul Z.\nAu trecut mai mult de 24 de ore sau nr maxim bonuri.";
        else if ((bstare[4] != 0) && (bstare[4] != 4)) s49 = "Eroare casa: date fiscale eronate.";
      }
      if (s49.Length > 0) {
        if (pPrint) RunOnUiThread(() => TiparesteBonEnd(s49, true));
        return false;
    	}

        string s;
        double d49;
        DataTable dt;
        DateTime rootTime = new DateTime(1970, 1, 1);

        // Data49 becomes seconds since 1970-01-01, with no time-zone conversion. RapoZ stores this
        // value.
        d49 = (Data49 - rootTime).TotalSeconds;

        try {
          conn = ConnOpen();

        // When Data49Z is 1, a row for report number NrZ49 - 1 is added for this SerieCasa unless
        // one already exists. Running this again therefore does not create duplicates.
        if (Data49Z == 1) {
          SqliteDataAdapter da1 = new SqliteDataAdapter("Select * FROM RapoZ Where Nr=@Nr And SerieCasa=@SerieCasa", conn);
          da1.SelectCommand.Parameters.AddWithValue("@Nr", NrZ49 - 1);
          da1.SelectCommand.Parameters.AddWithValue("@SerieCasa", SerieCasa);
          dt = new DataTable();
          da1.Fill(dt);
          if (dt.Rows.Count == 0) {
            SqliteCommand cmd1 = new SqliteCommand("Insert Into RapoZ (SerieCasa, Nr, Data, IdSof, CotaTVA, Upload) Values(@SerieCasa, @Nr, @Data, @IdSof, @CotaTVA, 0)", conn);
            cmd1.Parameters.AddWithValue("@SerieCasa", SerieCasa);
            cmd1.Parameters.AddWithValue("@Nr", NrZ49 - 1);
            cmd1.Parameters.AddWithValue("@Data", d49);
            cmd1.Parameters.AddWithValue("@IdSof", IdSof);
            object va;
            // A negative CotaTVA is stored as NULL instead of a number.
            if (CotaTVA < 0) va = DBNull.Value; else va = CotaTVA;
            cmd1.Parameters.Add("@CotaTVA", DbType.Decimal).Value = va;
            cmd1.ExecuteNonQuery();
          }
        }

        // Only the first row with Er = 1 is handled. It is kept (Er reset to 0) only if Data49Z is
        // not 1 and its NrZ and Nr equal the register's NrZ49 and NrBon49. Otherwise the row is
        // deleted.
        SqliteDataAdapter da = new SqliteDataAdapter("Select Id, NrZ, Nr FROM Bilete Where Er = 1", conn);
        dt = new DataTable();
        da.Fill(dt);
        s = "";
        if (dt.Rows.Count > 0) {
          bool b = true;
          if (Data49Z == 1) b = false;
          else if ((Convert.ToInt32(dt.Rows[0]["NrZ"]) != NrZ49) || (Convert.ToInt32(dt.Rows[0]["Nr"]) != NrBon49)) b = false;
          if (b) s = "Update Bilete SET Er=0 Where Id=@Id";
          else s = "Delete From Bilete Where Id = @Id";
          var cmd = new SqliteCommand(s, conn);
          cmd.Parameters.AddWithValue("@Id", Convert.ToInt32(dt.Rows[0]["Id"]));
          cmd.ExecuteNonQuery();
        }
      } catch (Exception ex) {
        // s is reused to carry the exception text into the UI-thread callback.
        s = ex.Message;
        RunOnUiThread(() => TiparesteBonEnd(s, true));
        return false;
      } finally {
        ConnClose(conn);
      }
      return true;
    }

    /// <summary>
    /// Marks the current ticket row (IdBilete) as printed. It stores the register's time in
    /// seconds, its report number NrZ and the receipt number nrb. It returns an empty string on
    /// success or the exception message.
    /// </summary>
    string TiparitOK(int nrb, double sec) {
      string r;
      SqliteConnection conn = null;

      try {
        conn = ConnOpen();
        r = "Update Bilete SET Data=@d, Er=0, NrZ=@Nrz, Nr=@nr Where Id=@Id";
        var cmd = new SqliteCommand(r, conn);
        cmd.Parameters.AddWithValue("@d", sec);
        cmd.Parameters.AddWithValue("@Nrz", NrZ);
        cmd.Parameters.AddWithValue("@nr", nrb);
        cmd.Parameters.AddWithValue("@Id", IdBilete);
        cmd.ExecuteNonQuery();
        r = "";
      } catch (Exception ex) {
        r = ex.Message;
      } finally {
        ConnClose(conn);
      }
      return r;
    }

    /// <summary>
    /// Runs on a worker thread. Any early return reports through TiparesteBonEnd on the UI thread.
    /// </summary>
    void TiparesteBon(byte pIdt, byte pIdPlec, byte pIdSos, decimal pPret, byte idDis, byte c) {
      clickBon = 0;
      RunOnUiThread(() => {
        var button = FindViewById<Button>(Resource.Id.butPrintBon);
        button.Enabled = false;
        button.SetBackgroundColor(Color.Red);
      });
      var baseStartTime = DateTime.Now;
      // Spins every 100 ms to take PrintBonSem from 0 to 1, giving up after about 6 seconds. The
      // final argument is false here because this call never took the flag.
      while (Interlocked.CompareExchange(ref PrintBonSem, 1, 0) == 1) {
        Thread.Sleep(100);
        if ((DateTime.Now - baseStartTime).TotalSeconds > 6) {
          RunOnUiThread(() => TiparesteBonEnd("Canal comunicatie ocupat.", false));
          return;
        }
      }
      baseStartTime = DateTime.Now;
      // Once the flag is held, also waits up to about 6 seconds for NrComSent to drop to zero
      // before sending commands.
      while (NrComSent != 0) {
        Thread.Sleep(100);
        if ((DateTime.Now - baseStartTime).TotalSeconds > 6) {
          RunOnUiThread(() => TiparesteBonEnd("Canal comunicatie ocupat.", true));
          return;
        }
      }

      string s = "", s2 = "";
      byte[] pData;

      // The register reply's date field is parsed with this exact pattern and culture.
      CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");
      string _cultureFormat = "dd/MM/yyyy HH:mm:ss";
      double d;
      DateTime dt;
      int nrb;
      DateTime rootTime = new DateTime(1970, 1, 1);

      // The requested quantity becomes the loop count and c is forced to 1. For example, c = 3
      // prints three separate receipts, each for one ticket.
      int Cnt = c;
      c = 1;

      for (int i = 0; i < Cnt; i++) {

        if (!PreparePrintBilet(true)) return;
		    // The expected next receipt number is saved with the row first, then replaced by the
		    // number the register reports.
		    nrb = NrBon49 + 1;
    
        dt = GetCurTime(ref s);
        if (s.Length > 0) {
          RunOnUiThread(() => TiparesteBonEnd(s, true));
          return;
        }

        // IdBilete is cleared before SaveBon, so TiparitOK later updates whatever row id is set
        // after saving.
        IdBilete = -1;
        d = (dt - rootTime).TotalSeconds;

        s = SaveBon(1, d, nrb, pIdt, pIdPlec, pIdSos, pPret, idDis, c, 0, 1, DBNull.Value, DBNull.Value, 0, 1);
        if (s.Length > 0) {
          RunOnUiThread(() => TiparesteBonEnd(s, true));
          return;
        }

          // The payload for command 88 is five bytes: ticket type, departure, destination,
          // discount id and a count of 1.
          pData = new byte[5];
          pData[0] = pIdt;
          pData[1] = pIdPlec; 
          pData[2] = pIdSos;
		      pData[3] = idDis;
		      pData[4] = c;
          
          s = SendComanda(88, ref pData, true);
          if (s.Length > 0) {
              RunOnUiThread(() => TiparesteBonEnd(s, true));
              return;
          }

          // A nonzero state byte after printing is an error. For state 4, a fresh command 49 with
          // Data49Z == 0 and at least 1440 minutes between TimpCasa and Data49 swaps in the
          // daily-report message.
          if (bstare[4] != 0) {
			      s = "Eroare casa de marcat: " + Convert.ToString(bstare[4]);
            if ((bstare[4] == 4) && (SendComanda(49, ref pData, true).Length == 0) && (Data49Z == 0)) {
              TimeSpan tsz = TimpCasa - Data49;
              if (tsz.TotalMinutes >= 1440) s = "Dati raportul zilnic (au trecut mai mult de 24 ore).";
            }
			      RunOnUiThread(() => TiparesteBonEnd(s, true));
			      return;
			    }

          try {
            string[] cf = new string[4];
            cf[0] = "";
            cf[1] = "";
            cf[2] = "";
            cf[3] = "";
            // The reply text starts at byte 10 of RecBuf.
            if (RecBuf.Length > 10) s = System.Text.Encoding.UTF8.GetString(RecBuf, 10, RecBuf.Length - 10); else s = "";
            int fp, p;
            fp = 0;
            p = 0;
            // Splits on commas into cf. Text after the last comma is kept only when it is the
            // fourth field. For example, "7,15,<timestamp>,X" gives cf = {"7", "15",
            // "<timestamp>", "X"}.
            while (true) {
              int index2 = s.IndexOf(",", fp);
              if (index2 >= 0) {
                cf[p] = s.Substring(fp, index2 - fp).Trim();
              } else {
                if (p == 3) {
                  cf[p] = (s.Substring(fp)).Trim();
                }
                break;
              }
              fp = index2 + 1;
              p++;
            }
            // The receipt number, report number and a non-empty date are all required. The date
            // must match dd/MM/yyyy HH:mm:ss, or ParseExact throws and the catch reports a format
            // error.
            if (int.TryParse(cf[0], out nrb) && ushort.TryParse(cf[1], out NrZ) && (cf[2].Length > 0)) {
              nrb = Convert.ToInt16(cf[0]);
              NrZ = Convert.ToUInt16(cf[1]);
              dt = System.DateTime.ParseExact(cf[2], _cultureFormat, culture);
              d = (dt - rootTime).TotalSeconds;
              s = TiparitOK(nrb, d);
              // Only the first TiparitOK error is kept in s2. Later tickets still print, and s2 is
              // reported once at the end.
              if ((s.Length > 0) && (s2.Length == 0)) s2 = s;
            } else {
              RunOnUiThread(() => TiparesteBonEnd("Eroare raspuns casa la comanda tiparire bon.", true));
              return;
            }
          }
          catch (Exception e) {
            s2 = e.Message;
            RunOnUiThread(() => TiparesteBonEnd("Eroare format date raspuns casa:" + s2, true));
            return;
          }
      }

      // After all receipts print, quantity and discount reset and PingCmdTime restarts.
      DiscCur = 0;
      Cant = 1;
      PingCmdTime = DateTime.Now;
      RunOnUiThread(() => {
        var tv = FindViewById<TextView>(Resource.Id.txtNrBil);
        var s1 = tv.Text; int n1 = 0;
        if (s1.Trim() != "") int.TryParse(s1, out n1);
        // Adds the tickets printed to the on-screen count. Because c is 1 here, Cnt * c equals
        // Cnt, and empty or non-numeric text counts as 0.
        tv.Text = Convert.ToString(n1 + (Cnt * c));
        UpdateCalatori();
        if (CashOn) ShowCash();
      });
      RunOnUiThread(() => TiparesteBonEnd(s2, true));
    }

    /// <summary>
    /// Reads up to five bytes from offset 10 of RecBuf as ASCII digits (byte minus 48). For
    /// example, "00123" gives 123.
    /// </summary>
    long NrBon() {
      long v = 0;
      int c;
      for (int i = 10; i < RecBuf.Length; i++) {
        if (i - 10 >= 5) break;
        c = RecBuf[i] - 48;
        v = v * 10 + c;
      }
      return(v);
    }

    /// <summary>
    /// Builds the print button label. The price is added only when a trip is started, all three
    /// spinners have valid selections and a tariff matches the stops.
    /// </summary>
    void butPrintBon_text() {
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
      var i1 = s1.SelectedItemPosition;
      string s;

      s = "EMITE BILET";
      if (!CursaStarted) s = "bon casa";
      else {
        // An invalid selection jumps to the end, leaving the label without a price.
        i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) goto no_select;
        byte trasa = (byte)(TrasAd.Items[i1].Id);

        s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);
        i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) goto no_select;
        byte lp = (byte)(LocPlecAdapter.Items[i1].Id);

        s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocSos);
        i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) goto no_select;
        byte ls = (byte)(LocSosAdapter.Items[i1].Id);

        decimal pret;
        pret = 0;
        for (i1 = 0; i1 < Tarife.Count; i1++) {
          if ((Tarife[i1].IdPlec == lp) && (Tarife[i1].IdSos == ls)) {
            pret = Tarife[i1].Pret;
            // Applies the selected discount percentage, rounded to 2 decimals, then multiplies by
            // quantity. For example, Pret 10.00 with Disc1 = 15 gives 8.50, and Cant = 2 gives
            // 17.00.
            switch (DiscCur) {
              case 1: pret = Math.Round(pret * (1 - (Disc1 / 100m)),2); break;
              case 2: pret = Math.Round(pret * (1 - (Disc2 / 100m)),2); break;
              case 3: pret = Math.Round(pret * (1 - (Disc3 / 100m)),2); break;
            }
            pret = pret * Cant;
            break;
          }
        }
        // The loop breaks at the match, so i1 < Tarife.Count means a tariff was found.
        if (i1 < Tarife.Count) s = s + ": " + string.Format("{0:N2}", pret) + " LEI";
      }
no_select:
      var btn = FindViewById<Button>(Resource.Id.butPrintBon);
      btn.Text = s;
    }

    /// <summary>
    /// Handles the external-ticket button with the same two-tap confirmation as printing, using
    /// clickBon = 2.
    /// </summary>
    void Click_BiletExtern(object sender, EventArgs e) {
      // Ignored until a trip is started or while a print holds PrintBonSem.
      if (!CursaStarted || PrintBonSem != 0) return;

      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
      var i1 = s1.SelectedItemPosition;
      if ((i1 < 0) || (i1 >= s1.Count)) { MsgBox("Nu ati selectat traseul."); return; }
      byte trasa = (byte)(TrasAd.Items[i1].Id);

      s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);
      i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) { MsgBox("Nu ati selectat localitatea de plecare."); return; }
      byte lp = (byte)(LocPlecAdapter.Items[i1].Id);

      s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocSos);
      i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) { MsgBox("Nu ati selectat localitatea de sosire."); return; }
      byte ls = (byte)(LocSosAdapter.Items[i1].Id);

      var button = FindViewById<Button>(Resource.Id.button3);
      bool va;
      // A click arms confirmation when nothing is armed (clickBonSt reset to year 1900) or when
      // the print button is armed. Arming here also restores the print button's colour. Otherwise
      // a second tap within 1500 ms confirms.
      if ((clickBonSt.Year < 2000) || (clickBon == 1)) {
        va = true;
        if (clickBon == 1) {
          button = FindViewById<Button>(Resource.Id.butPrintBon);
          button.SetBackgroundColor(Color.Gold);
          button = FindViewById<Button>(Resource.Id.button3);
        }
      }
      else {
        TimeSpan ts = DateTime.Now - clickBonSt;
        if (ts.TotalMilliseconds > 1500) va = true; else va = false;
      }

      if (va) {
        clickBonSt = DateTime.Now;
        clickBon = 2;
        button.SetBackgroundColor(Color.Lime);
        var timer = new System.Timers.Timer();
        timer.Interval = 1500;                     //in miliseconds here
        timer.Elapsed += new ElapsedEventHandler(TiparesteBonTimedEvent);
        timer.Enabled = true;
      }
      else {
        // Clearing clickBonSt to 1900 makes the next click arm again instead of confirming.
        clickBonSt = new DateTime(1900, 1, 1);
        new Thread(delegate() {
        BiletExtern(trasa, lp, ls);
      }).Start();      
      }
    }

    /// <summary>
    /// Runs on the UI thread. It releases PrintBonSem only if the caller took it, shows any error,
    /// and re-enables the external-ticket button.
    /// </summary>
    void BiletExternEnd(string s, bool pExchange) {
      if (pExchange) Interlocked.Exchange(ref PrintBonSem, 0);
      if (s.Length > 0) MsgBox(s);
      else {
        Cant = 1;
        FindViewById<Button>(Resource.Id.ButtonCantitate).Text = Cant.ToString();
        DiscCur = 0;
        FindViewById<RadioButton>(Resource.Id.RadioButtonDisc0).Checked = true;
      }
      var button = FindViewById<Button>(Resource.Id.button3);
      button.Enabled = true;
      button.SetBackgroundColor(Color.Yellow);
      FindViewById<Button>(Resource.Id.ButtonCantitate).Text = Cant.ToString();
      FindViewById<RadioButton>(Resource.Id.RadioButtonDisc0).Checked = true;
    }

    /// <summary>
    /// Records an external ticket without talking to the register. It saves with receipt number 0,
    /// price 0 and quantity Cant, then refreshes the trip counters.
    /// </summary>
    void BiletExtern(byte t, byte p, byte ss) {
      clickBon = 0;
      RunOnUiThread(() => {
        var button = FindViewById<Button>(Resource.Id.button3);
        button.Enabled = false;
        button.SetBackgroundColor(Color.Red);
      });
      var baseStartTime = DateTime.Now;
      // Same 6-second wait for PrintBonSem as printing, so external tickets and receipts never
      // overlap.
      while(Interlocked.CompareExchange(ref PrintBonSem, 1, 0) == 1) {
        Thread.Sleep(100);
        if ((DateTime.Now - baseStartTime).TotalSeconds > 6) {
          RunOnUiThread(() => BiletExternEnd("Canal comunicatie ocupat.", false));
          return;
        }
      }

      string s = "";
      DateTime dt = GetCurTime(ref s);
      if (s.Length > 0) {
        RunOnUiThread(() => BiletExternEnd(s, true));
        return;
      }

      DateTime rootTime = new DateTime(1970, 1, 1);
      double d;
      d = (dt - rootTime).TotalSeconds;
      // Any error text from SaveBon goes to BiletExternEnd, which shows it and keeps Cant and
      // DiscCur unchanged.
      s = SaveBon(2, d, 0, t, p, ss, 0, 0, Cant, 0, 0, DBNull.Value, DBNull.Value, 0, 0);

      RunOnUiThread(() => { GetNrBileteCursa(true); UpdateCalatori(); });
      RunOnUiThread(() => BiletExternEnd(s, true));
    }

    /// <summary>
    /// Validates the register series, driver, route and stops, then requires a second tap within
    /// 1500 ms before printing on a new thread.
    /// </summary>
    void Click_TiparesteBon(object sender, EventArgs e) {
      if (SerieCasa.Length == 0) {
        MsgBox("Cardul nu contine o serie de casa valida.");
        return;
      }
      if (NumeSofer.Length == 0) {
        MsgBox("Casa nu are card sofer.");
        return;
      }
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
      var i1 = s1.SelectedItemPosition;
      if ((i1 < 0) || (i1 >= s1.Count)) { MsgBox("Nu ati selectat traseul."); return; }
      byte trasa = (byte)(TrasAd.Items[i1].Id);

      s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);
      i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) { MsgBox("Nu ati selectat localitatea de plecare."); return; }
      byte lp = (byte)(LocPlecAdapter.Items[i1].Id);

      s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocSos);
      i1 = s1.SelectedItemPosition; if ((i1 < 0) || (i1 >= s1.Count)) { MsgBox("Nu ati selectat localitatea de sosire."); return; }
      byte ls = (byte)(LocSosAdapter.Items[i1].Id);

      decimal pv;
      pv = 0;
      // Looks up the undiscounted tariff for the chosen stops. Having no matching tariff stops the
      // sale.
      for (i1 = 0; i1 < Tarife.Count; i1++) {
        if ((Tarife[i1].IdPlec == lp) && (Tarife[i1].IdSos == ls)) {
          pv = Tarife[i1].Pret;
          break;
        }
      }
      if (i1 >= Tarife.Count) {
        MsgBox("Eroare: Nu exista tarif pentru cursa selectata.");
        return;
      }

      var button = FindViewById<Button>(Resource.Id.butPrintBon);
      bool va;

      // Mirrors Click_BiletExtern with clickBon = 1. Arming here restores the external button's
      // colour if that button was armed.
      if ((clickBonSt.Year<2000) || (clickBon == 2)) {
        va = true;
        if (clickBon == 2) {
          button = FindViewById<Button>(Resource.Id.button3);
          button.SetBackgroundColor(Color.Yellow);
        }
      }
      else {
        TimeSpan ts = DateTime.Now - clickBonSt;
        if (ts.TotalMilliseconds > 1500) va = true; else va = false;
      }

      button = FindViewById<Button>(Resource.Id.butPrintBon);
      if (va) {
        clickBonSt = DateTime.Now;
        clickBon = 1;
        button.SetBackgroundColor(Color.Lime);
        var timer = new System.Timers.Timer();
        timer.Interval = 1500;                     //in miliseconds here
        timer.Elapsed += new ElapsedEventHandler(TiparesteBonTimedEvent);
        timer.Enabled = true;
      }
      else {
        clickBonSt = new DateTime(1900, 1, 1);
        byte iddis = 0;
        // A negative DiscCur is sent as discount id 0.
        if (DiscCur >= 0) iddis = (byte)DiscCur;
        new Thread(delegate() {
          TiparesteBon(trasa, lp, ls, pv, iddis, Cant);
          }
        ).Start();
      }
    }

    /// <summary>
    /// Fires 1500 ms after arming. It disposes its timer, disarms confirmation and restores the
    /// armed button's colour on the UI thread.
    /// </summary>
    void TiparesteBonTimedEvent(Object sender, System.Timers.ElapsedEventArgs e) {
      ((System.Timers.Timer)sender).Dispose();
      RunOnUiThread(() => {
        clickBonSt = new DateTime(1900, 1, 1);
        if (clickBon == 1) FindViewById<Button>(Resource.Id.butPrintBon).SetBackgroundColor(Color.Gold);
        else if (clickBon == 2) FindViewById<Button>(Resource.Id.button3).SetBackgroundColor(Color.Yellow);
        clickBon = 0;
      }
      );
    }

    /// <summary>
    /// Moves the route spinner forward one item, wrapping from the last item to the first. With 3
    /// items, position 2 goes to 0. An empty spinner is left unchanged.
    /// </summary>
    void Click_CursaDn(object sender, EventArgs e) {
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
      var i1 = s1.SelectedItemPosition;
      if (i1 < s1.Count - 1) s1.SetSelection(i1 + 1);
      else if (s1.Count > 0) s1.SetSelection(0);
    }

    void Click_LocPlecDn(object sender, EventArgs e) {
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);
      var i1 = s1.SelectedItemPosition;
      if (i1 < s1.Count - 1) s1.SetSelection(i1 + 1);
      else if (s1.Count > 0) s1.SetSelection(0);
    }

    /// <summary>
    /// Moves backward one item, wrapping from the first item to the last.
    /// </summary>
    void Click_LocPlecUp(object sender, EventArgs e) {
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);
      var i1 = s1.SelectedItemPosition;
      if (i1 > 0) s1.SetSelection(i1 - 1);
      else if (s1.Count > 0) s1.SetSelection(s1.Count - 1);
    }

    void Click_LocSosDn(object sender, EventArgs e) {
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocSos);
      var i1 = s1.SelectedItemPosition;
      if (i1 < s1.Count - 1) s1.SetSelection(i1 + 1);
      else if (s1.Count > 0) s1.SetSelection(0);
    }

    void Click_LocSosUp(object sender, EventArgs e) {
      var s1 = CurActv.FindViewById<Spinner>(Resource.Id.spLocSos);
      var i1 = s1.SelectedItemPosition;
      if (i1 > 0) s1.SetSelection(i1 - 1);
      else if (s1.Count > 0) s1.SetSelection(s1.Count - 1);
    }

    /// <summary>
    /// Hashes the configured endpoint user and password.
    /// </summary>
    static string Sha1() {
      return (Sha1(endpointuser, endpointpwd));
    }

    /// <summary>
    /// Concatenates u and p, takes their ASCII bytes and SHA-1 hashes them.
    /// </summary>
    static string Sha1(string u, string p) {
      var r = u + p;

      SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider();
      byte[] data = Encoding.ASCII.GetBytes(r);
      data = provider.ComputeHash(data);
      r = string.Empty;
      // Each of the 20 hash bytes becomes two uppercase hex digits, giving a 40-character string.
      foreach (byte num in data) r = r + num.ToString("X2");
      return r;
    }
  }

}
