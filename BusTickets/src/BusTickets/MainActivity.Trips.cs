/*
 * Drives the route and trip part of a bus ticketing screen from a local SQLite database. Picking a
 * route loads its fares from Tarife, builds the departure and arrival lists and the ordered stop
 * list LocTraseu, and reloads the day's scheduled trips from CalendarCurse and TraseeCurse. Trip,
 * departure and arrival spinner handlers then narrow the arrival choices, recount tickets per stop
 * and refresh the print button text. Shared fields hold the restore indices spinTi, spinCi, spinPi
 * and spinSi and the flags IniPlec, IniSos and IniSpo, so saved selections are reapplied once
 * after the screen restarts. Dates are stored as seconds since 1970-01-01 at midnight.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Data;
using Mono.Data.Sqlite;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Android.Locations;

using System.Runtime.Serialization.Json;
using System.ServiceModel;



using Android.Util;

namespace BusTickets
{ 
    public partial class MainActivity : Activity, ILocationListener
    {
        /// <summary>
        /// Looks for a table row with this name in sqlite_master and returns true when
        /// ExecuteScalar yields a first column, which is null when no row matches. A failed
        /// connection or any exception also returns false, so an error reads the same as a missing
        /// table.
        /// </summary>
        public static Boolean TableExists(String tableName)
        {
            SqliteConnection cn = null;
            try
            {
                cn = ConnOpen();
                if (cn == null) { return false; }
                SqliteCommand cmd = cn.CreateCommand();
                cmd.CommandText = "SELECT * FROM sqlite_master WHERE type = 'table' AND name = @name";
                cmd.Parameters.Add("@name", DbType.String, 50).Value = tableName;
                object s = cmd.ExecuteScalar();
                return s != null;
            }
            catch (System.Exception ex) { String s = ex.Message; return false; }
            finally { if (cn != null) ConnClose(cn); }
        }

        /// <summary>
        /// Labels only the first three discount radio buttons, from Disc1..Disc3 plus " %". The
        /// fourth button, handled by rb4_CheckChanged, is not relabelled here.
        /// </summary>
        static void RefreshDiscounturi(Activity a)
        {
            a.FindViewById<RadioButton>(Resource.Id.radioButton1).Text = Disc1.ToString() + " %";
            a.FindViewById<RadioButton>(Resource.Id.radioButton2).Text = Disc2.ToString() + " %";
            a.FindViewById<RadioButton>(Resource.Id.radioButton3).Text = Disc3.ToString() + " %";
        }

        /// <summary>
        /// Builds fresh adapters for the departure and arrival spinners and attaches them through
        /// RunOnUiThread, so it may be called off the UI thread. The departure selection is
        /// restored from spinPi only while CurActv.IniPlec is set and the index is in range.
        /// </summary>
        static void SpinnerLocsAdapters(List<Localitate> locp, List<Localitate> locs)
        {
            LocPlecAdapter = new LocAdapter(CurActv, locp);
            CurActv.RunOnUiThread(delegate() 
                              {
                                  Spinner spLocPl = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);
                                  spLocPl.Adapter = LocPlecAdapter;
                                  if (CurActv.IniPlec)
                                  {     // spin plecare. aici fac setarea unica la lansarea activitatii
                                      if (spinPi >= 0 && spinPi < spLocPl.Count)
                                          spLocPl.SetSelection(spinPi);
                                  }
                              });

            LocSosAdapter = new LocAdapter(CurActv, locs);
            CurActv.RunOnUiThread(delegate() { CurActv.FindViewById<Spinner>(Resource.Id.spLocSos).Adapter =LocSosAdapter; });
        }

        /// <summary>
        /// Linear search of Localitati by Id that returns null when nothing matches; spinnerTraseu
        /// adds this result to LocTraseu without a null check.
        /// </summary>
        Localitate GetLocById(int id)
        {
            foreach (Localitate l in Localitati)
                if (l.Id == id) return l;
            return null;
        }

        /// <summary>
        /// Route selection handler that rebuilds all route-dependent state: fares, departure and
        /// arrival lists, stop list, scheduled trips and the preferred departure/arrival pair. It
        /// ends by attaching the spinner adapters even when a database step failed.
        /// </summary>
        void spinnerTraseu_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // LocPlecare is cleared in place and aliased as locplm below, so the departure list
            // filled here is the field's own list object.
            LocPlecare.Clear(); // lista pt spinner plecare
            List<Localitate> locsos = new List<Localitate>(); // lista pt spinner sosire
            LocTraseu = new List<Localitate>(); // lista de sosiri pentru toate gariile de plecare de pe traseu

            List<Localitate> locplm = LocPlecare;

            spinTi = e.Position; TrasAd.SetSelection(e.Position);
            Tarife.Clear();

            int i;
            Button b = FindViewById<Button>(Resource.Id.btStart);
            // Resets the running-trip state; CurseRefresh sets it again further down if an
            // unfinished trip exists for this route.
            CursaStarted = false; DataCursa = new DateTime(1900, 1, 1);

            SqliteConnection cn = null;
            try
            {
                cn = ConnOpen();

                Traseu tr = Trasee[e.Position];
                IdTrasb = (int)tr.Id; IdTras = (int)tr.IdTras; OraPlecCursa = "";

                // Fares are keyed by tr.Id, not tr.IdTras.
                SqliteDataAdapter da = new SqliteDataAdapter("Select * FROM Tarife Where IdTras=" + tr.Id.ToString(), cn);

                System.Data.DataTable tbRes = new System.Data.DataTable();
                // The stop list is the first fare row's departure followed by every arrival from
                // that same departure, in the order rows come back. For example, rows A→B, A→C,
                // B→C give LocTraseu [A, B, C].
                int idplecch = -1;
                da.Fill(tbRes);
                if (tbRes.Rows.Count > 0)
                {
                    idplecch = System.Convert.ToInt32(tbRes.Rows[0]["IdPlec"]);
                    LocTraseu.Add(GetLocById(idplecch));
                }

                // completare lista de tarife traseu si lista de localitati sosire 1 pt fiecare localitate de plecare de pe traseu
                for (i = 0; i < tbRes.Rows.Count; i++)
                {
                    Tarif t = new Tarif();

                    // The unboxing casts require the ids to come back as Int64 and Pret as
                    // decimal; any other stored type throws, and the catch below shows it in a
                    // message box.
                    t.IdTras = (long)tbRes.Rows[i]["IdTras"]; t.IdPlec = (long)tbRes.Rows[i]["IdPlec"]; t.IdSos = (long)tbRes.Rows[i]["IdSos"];
                    decimal tarif = (decimal)tbRes.Rows[i]["Pret"];
                    t.Pret = tarif;

                    Tarife.Add(t);

                    if (System.Convert.ToInt32(tbRes.Rows[i]["IdPlec"]) == idplecch)
                        LocTraseu.Add(GetLocById(System.Convert.ToInt32(tbRes.Rows[i]["IdSos"])));
                }

                // completare liste de localitati pt spinner plecare si sosire traseu
                for (int j = 0; j < Tarife.Count; ++j)
                {
                    bool flnew = true;
                    foreach (Localitate l in locplm)
                        if (l.Id == Tarife[j].IdPlec) { flnew = false; break; }
                    if (flnew)
                        foreach (Localitate l in Localitati)
                            if (l.Id == Tarife[j].IdPlec) { locplm.Add(l); break; }

                    flnew = true;
                    foreach (Localitate l in locsos)
                        if (l.Id == Tarife[j].IdSos) { flnew = false; break; }
                    if (flnew)
                        foreach (Localitate l in Localitati)
                            if (l.Id == Tarife[j].IdSos) { locsos.Add(l); break; }
                }

                // refresh cb curse traseu coresp. datei curente
                CurseRefresh(tr.Id, cn);

                // These run after CurseRefresh, which may already have set CursaStarted for an
                // unfinished trip.
                b.Enabled = true;

                SpinnersCursaEnable();
                btStartColor();

                // preselectii preferinte plecare/sosire

                 da = new SqliteDataAdapter("Select * FROM TraseeShortCut Where IdTras=" + tr.Id.ToString(), cn);
                tbRes = new System.Data.DataTable(); bool flprefok = false;
                da.Fill(tbRes);
                if (tbRes.Rows.Count > 0)
                {
                    PreIdPlec = (int)(long)tbRes.Rows[0]["LocIdPlec"];
                    PreIdSos = (int)(long)tbRes.Rows[0]["LocIdSos"];

                    for (i = 0; i < Tarife.Count; i++)
                        if (!flprefok && Tarife[i].IdPlec == PreIdPlec && Tarife[i].IdSos == PreIdSos)
                            flprefok = true;

                    if (!flprefok) { PreIdPlec = -1; PreIdSos = -1; }
                }
                else { PreIdPlec = -1; PreIdSos = -1; }            
            }
            catch (System.Exception ex) { MsgBox(ex.Message); }
            finally { ConnClose(cn); }

            // Runs after the connection is closed and also after an exception, using whatever
            // lists were filled by then.
            SpinnerLocsAdapters(locplm, locsos);

            LocationChanged();           
        }

        /// <summary>
        /// Reloads the trip spinner for route tr on today's date. A negative tr means the route is
        /// read from spinnerTrasee, and then nothing happens while a trip is running. When cn is
        /// null it opens its own connection and closes it in finally; a passed connection stays
        /// open for the caller.
        /// </summary>
        void CurseRefresh(long tr , SqliteConnection cn)
        {
            int i;
            string s="";

            if (tr < 0)
            {
                if (CursaStarted == true) return;
                i = FindViewById<Spinner>(Resource.Id.spinnerTrasee).SelectedItemPosition;
                if (i < 0 || i >= Trasee.Count) return;
                tr = Trasee[i].Id;
            }

            SqliteConnection cn1 = null;
            try
            {
                if (cn != null) cn1 = cn; 
                    else cn1 = ConnOpen();
            
                string[] curse = { };
                // Any message GetCurTime writes into s is ignored here, because s is overwritten
                // below.
                DateTime d = GetCurTime(ref s);
                // Truncates to midnight so the date key matches CalendarCurse.Data in seconds
                // since 1970; for example, 2 Jan 1970 gives 86400.
                DateTime rootTime = new DateTime(1970, 01, 01); d = new DateTime(d.Year, d.Month, d.Day);
                SqliteDataAdapter daC = new SqliteDataAdapter("Select * FROM CalendarCurse Where Data=@d", cn1);
                daC.SelectCommand.Parameters.AddWithValue("@d", (d - rootTime).TotalSeconds);
                System.Data.DataTable tbCC = new System.Data.DataTable();
                daC.Fill(tbCC);
                // Picks the schedule filter. On a weekday it is LV=1, with OR CS=1 added when the
                // calendar sets CS; if the calendar sets SL on a weekday, or on Saturday and
                // Sunday, it is SL=1. For example, a Wednesday with SL set uses "SL=1".
                bool flcs = false, flsl = false;
                if (tbCC.Rows.Count > 0)
                {
                    if (tbCC.Rows[0]["CS"] != DBNull.Value) flcs = System.Convert.ToBoolean(tbCC.Rows[0]["CS"]);
                    if (tbCC.Rows[0]["SL"] != DBNull.Value) flsl = System.Convert.ToBoolean(tbCC.Rows[0]["SL"]);
                }

                s = "";
                if (d.DayOfWeek >= DayOfWeek.Monday && d.DayOfWeek <= DayOfWeek.Friday) 
                { if (flsl) s = "SL=1"; else { s = "LV=1"; if (flcs) s = s + " OR CS=1"; } }
                else s = "SL=1";
                SqliteDataAdapter da = new SqliteDataAdapter("Select * FROM TraseeCurse Where IdT=" + tr.ToString() + " And (" + s + ") ORDER BY OraPlec", cn1);               
                tbTraseeCurse = new System.Data.DataTable();
                da.Fill(tbTraseeCurse);
                if (tbTraseeCurse.Rows.Count > 0)
                {
                    // With no rows curse stays an empty array, so the spinner gets an empty
                    // adapter.
                    curse = new string[tbTraseeCurse.Rows.Count];
                    for (i = 0; i < tbTraseeCurse.Rows.Count; i++)
                        curse[i] = (string)tbTraseeCurse.Rows[i]["OraPlec"];
                }

                CurAd = new CurseAdapter(this, Resource.Layout.MyListView, Resource.Id.txtView, curse);
                Spinner spCurse = FindViewById<Spinner>(Resource.Id.spCurse);
                spCurse.Adapter = CurAd;
                // spinCi is applied only during initialisation; IniSpo is cleared near the end of
                // this method.
                if (IniSpo)
                {     // spin curse. refresh chemat din 2 locuri: 1 din select pe traseu si al doilea din onresume
                    if (spinCi >= 0 && spinCi < spCurse.Count)
                        spCurse.SetSelection(spinCi);
                }

                // daca e cursa in desfasurare sa o setez
                SqliteDataAdapter da1 = new SqliteDataAdapter("Select * FROM Curse Where IdT=" + tr.ToString() + " And IdG=" + IdGrup.ToString()+
                                                              " And (DataFin Is Null) Order By Data DESC, OraPlec DESC", cn1);
                System.Data.DataTable tbCurse = new System.Data.DataTable();
                da1.Fill(tbCurse);
                if (tbCurse.Rows.Count > 0 && tbCurse.Rows[0]["DataFin"] == DBNull.Value)
                {
                    CursaStarted = true;
                    DataCursa = new DateTime(1970, 1, 1).AddSeconds(System.Convert.ToInt64(tbCurse.Rows[0]["Data"]));

                    for (i = 0; i < tbTraseeCurse.Rows.Count; i++)
                        if (String.Compare((string)tbTraseeCurse.Rows[i]["OraPlec"], (string)tbCurse.Rows[0]["OraPlec"],
                                           true) == 0)
                        {
                            spinCi = i;
                            spCurse.SetSelection(spinCi);
                            break;
                        }
                }

                // mate pt initializarile
                IniSpo = false;
            }
            catch (System.Exception ex) { s = ex.Message; return; }
            finally { if (cn == null) ConnClose(cn1); }
        }
        /// <summary>
        /// The date is DataCursa while a trip runs; otherwise it is today at midnight, with an
        /// early return if GetCurTime reported a message. The variable me is then reused for the
        /// selected departure time, and counts are recomputed only when a time, a year after 2000
        /// and a route are all present.
        /// </summary>
        void UpdateCalatori() // updadeteaza nr calatori dupa data, tr si ora curente
        {
            DateTime d;
            string me = "";
            if (CursaStarted) d = DataCursa;
            else
            {
                d = GetCurTime(ref me);
                if (me.Length > 0) return;

                d = new DateTime(d.Year, d.Month, d.Day);
            }
            
            // ora curs/cureenta
            Spinner spsc = FindViewById<Spinner>(Resource.Id.spCurse); int i = spsc.SelectedItemPosition;
            if (tbTraseeCurse != null && i >= 0 && i < tbTraseeCurse.Rows.Count)
                me = (string)tbTraseeCurse.Rows[i]["OraPlec"];

            spsc = FindViewById<Spinner>(Resource.Id.spinnerTrasee);
            if (me.Length > 0 && d.Year > 2000 && spsc.SelectedItemPosition>=0)
            {
                Traseu t = Trasee[spsc.SelectedItemPosition];
                GetBileteCursa(d, me, (int)t.Id);

                spsc = FindViewById<Spinner>(Resource.Id.spBileteCursa); 
                int j = spsc.SelectedItemPosition;
                // Detaching and reattaching BileteAd makes the spinner rebuild its rows from the
                // counts GetBileteCursa just wrote into LocTraseu; the previous position j is then
                // reselected.
                spsc.Adapter = null; spsc.Adapter = BileteAd;
                spsc.SetSelection(j);
            }
        }
        /// <summary>
        /// Trip selection handler. Outside initialisation it records spinCi and shows the trip's
        /// Obs text as the title, or an empty title when Obs is null. It always replaces the ticket
        /// spinner adapter with a new one over LocTraseu, recounts passengers and updates the total
        /// ticket count for the chosen departure time.
        /// </summary>
        void spinnerCurse_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string me = "";
            if (CurAd != null) CurAd.SetSelection(e.Position);

            if (!IniSpo && tbTraseeCurse != null)
            {
                spinCi = e.Position;
                if (spinCi >= 0 && spinCi < tbTraseeCurse.Rows.Count)
                    if (tbTraseeCurse.Rows[spinCi]["Obs"] != DBNull.Value)
                        me = ((string)tbTraseeCurse.Rows[spinCi]["Obs"]);
                FindViewById<TextView>(Resource.Id.txtTit).Text = me;

            }
            BileteAd = new BileteAdapter(this, LocTraseu);
            FindViewById<Spinner>(Resource.Id.spBileteCursa).Adapter = BileteAd;
            
            UpdateCalatori(); 

            Spinner spinner = (Spinner)sender; OraPlecCursa = "";
            if (spinner.SelectedItemPosition >= 0)
            {
                OraPlecCursa = (string)tbTraseeCurse.Rows[spinner.SelectedItemPosition]["OraPlec"];
                GetNrBileteCursa();
            }
        }

        void Click_txtNrBil(object sender , EventArgs e)
        {
            GetNrBileteCursa(false);
        }

        /// <summary>
        /// Counts non-cancelled tickets for today and OraPlecCursa. When pTot is true it writes the
        /// total to txtNrBil. When pTot is false it splits tickets (IdAb null) from passes (IdAb
        /// set) and shows them in a message box together with the four NotUploaded lines, or with
        /// an upload-in-progress note when NotUploaded returns false.
        /// </summary>
        void GetNrBileteCursa(Boolean pTot = true)
        {
            if (OraPlecCursa.Length == 0) return;
            string s=""; DateTime d = GetCurTime(ref s);
            DateTime rootTime = new DateTime(1970, 01, 01);
            if (s.Length > 0) return;
            d = new DateTime(d.Year, d.Month, d.Day);

            SqliteConnection cn = null;
            try {
                cn = ConnOpen();
                double dsec = (d-rootTime).TotalSeconds;
                // Sum over no rows is NULL, and Convert.ToString of DBNull gives "", which the
                // finally block turns into "0".
                if (pTot) s = "select Sum(Nrb) from Bilete where DataCursa=@sec And OraPlecCursa=@Ora And Anulat<>1";
                else      s = "select Sum(case when (IdAb Is Null) then Nrb else 0 end) As NrBil, Sum(case when (IdAb Is Null) then 0 else Nrb end) As NrAb from Bilete where DataCursa=@sec And OraPlecCursa=@Ora And Anulat<>1";
                SqliteDataAdapter da =
                    new SqliteDataAdapter(s, cn);
                da.SelectCommand.Parameters.AddWithValue("@sec", dsec);
                da.SelectCommand.Parameters.AddWithValue("@ora", OraPlecCursa);

                System.Data.DataTable tbRes = new System.Data.DataTable();

                s = "";
                da.Fill(tbRes);
                if (tbRes.Rows.Count > 0)
                    if (pTot) s = System.Convert.ToString(tbRes.Rows[0][0]);
                    else
                    {
                        s = "Nr bilete in cursa: "+System.Convert.ToString(ValToInt(tbRes.Rows[0][0]));
                        s = s + "\nNr abonamente/legitimatii in cursa: " + System.Convert.ToString(ValToInt(tbRes.Rows[0][1]));
                    }
            }
            catch (System.Exception ex) { s = "Eroare acces bilete/abonamente din cursa: "+ ex.Message; }
            finally { ConnClose(cn);
                      // The UI update sits in finally, so it also runs after an error; the error
                      // text is then shown in place of the count.
                      if (pTot) { if (s.Trim() == "") s = "0"; FindViewById<TextView>(Resource.Id.txtNrBil).Text = s; }
                      else 
                      {
                          if (s.Length == 0) s = "Nr bilete/abonamente in cursa: 0";
                          string ls1, ls2, ls3, ls4;
                          if (NotUploaded(out ls1, out ls2, out ls3, out ls4)) 
                          {
                              s = s + "\n\n" + ls1; s = s + "\n" + ls2;
                              s = s + "\n" + ls3; s = s + "\n" + ls4; 
                          }
                          else s += "\nOperatie de upload in curs...";                          
                          MsgBox(s);
                      }
                    }                  
        }

        /// <summary>
        /// Departure selection handler. pi is the chosen locality id, or -1 when the position is
        /// out of range. The ticket spinner is moved to the same stop only when its item count
        /// equals LocTraseu's, meaning it is bound to the stop list.
        /// </summary>
        void spinnerPlec_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            long pi = -1;
            if (LocPlecAdapter != null && e.Position >= 0 && e.Position < LocPlecAdapter.Items.Count)
            { 
                pi = LocPlecAdapter.Items[e.Position].Id;
            }

            if (LocPlecAdapter != null) LocPlecAdapter.SetSelection(e.Position);

            int i;
            Spinner spbil = FindViewById<Spinner>(Resource.Id.spBileteCursa);
            if (spbil.Count == LocTraseu.Count)
                for (i = 0; i < LocTraseu.Count; ++i)
                    if (LocTraseu[i].Id == pi)
                    {
                        spbil.SetSelection(i);
                        break;
                    }

            // While IniPlec is set, any other position is forced back to spinPi, and the handler
            // returns until the event arrives for spinPi itself.
            if (IniPlec && spinPi != e.Position) // dupa resume
            { ((Spinner)sender).SetSelection(spinPi); return; }

            // Reselecting the same departure is ignored unless a local click or arrival restore is
            // pending.
            if (!IniPlec && spinPi == e.Position && !localclick && !IniSos) return;

            IniPlec = false; spinPi = e.Position;

            // textul de buton
            butPrintBon_text();

            // recompletare lista spinnerului de sosire
            for (i = 0; i < Tarife.Count; ++i)
                if (Tarife[i].IdPlec == pi) break;

            // With no fare for this departure the arrival spinner keeps its previous list.
            if (i >= Tarife.Count) return;
            
            List<Localitate> locsos = new List<Localitate>();

            for (; i < Tarife.Count; ++i)
            {
                if (Tarife[i].IdPlec != pi) break;

                // caut in lista pt sosiri, daca nu e o adaug
                bool fl = true;
                foreach (Localitate l in locsos)
                    if (l.Id == Tarife[i].IdSos) { fl = false; break; }
                if (fl)
                {
                    foreach (Localitate l in Localitati)
                        if (l.Id == Tarife[i].IdSos) { locsos.Add(l); break; }
                }
            }

            LocSosAdapter = new LocAdapter(CurActv, locsos);
            Spinner sp = FindViewById<Spinner>(Resource.Id.spLocSos); 
            sp.Adapter = LocSosAdapter;
            
            if (IniSos) // aici fac sattarea buna dupa initializare
            {     // spin local sos. setatre la initializare / in caz de reluare dupa onresume
                if (spinSi >= 0 && spinSi < sp.Count)
                    sp.SetSelection(spinSi);
            }

            // After a local click the arrival spinner jumps to PreIdSos when it is in the new
            // list, and the flag is cleared.
            if (localclick)
            {
                localclick = false;
                for (i = 0; i < LocSosAdapter.Count; ++i)
                    if (LocSosAdapter.Items[i].Id == PreIdSos) { sp.SetSelection(i); return; }
            }
        }

        /// <summary>
        /// Steps the ticket spinner forward, wrapping from the last item to the first;
        /// Click_SpinBilMinus below is the mirror image.
        /// </summary>
        void Click_SpinBilPlus(object sender , EventArgs eventArgs)
        {
            Spinner s = FindViewById<Spinner>(Resource.Id.spBileteCursa);
            if (s.SelectedItemPosition < (s.Count - 1)) s.SetSelection(s.SelectedItemPosition + 1);
            else s.SetSelection(0);
        }

        void Click_SpinBilMinus(object sender , EventArgs eventArgs)
        {
            Spinner s = FindViewById<Spinner>(Resource.Id.spBileteCursa);
            if (s.SelectedItemPosition > 0) s.SetSelection(s.SelectedItemPosition - 1);
             else s.SetSelection(s.Count - 1);
        }

        /// <summary>
        /// Fills per-stop passenger figures on LocTraseu for one trip. Nru is the number of tickets
        /// boarding at the stop, Nrc the number alighting there, Soldi the load on arrival and Sold
        /// the load on leaving. Example with stops A, B, C and tickets 3 A→C, 2 A→B, 1 B→C: A gives
        /// 0,5,0,5; B gives 5,1,2,4; C gives 4,0,4,0 (Soldi, Nru, Nrc, Sold).
        /// </summary>
        void GetBileteCursa(DateTime d, string po, int pt)
        {
            System.Data.DataTable tbRes = new System.Data.DataTable();
            DateTime rootTime = new DateTime(1970, 01, 01); Localitate l = null;

            List<BileteSos> SS = new List<BileteSos>();
            
            int i = 0;
            for (; i < LocTraseu.Count; ++i)
            {
                l = LocTraseu[i];
                // Counters are zeroed before the query, so a failed query leaves zeros rather than
                // the previous trip's figures.
                l.Sold = 0; l.Soldi = 0; l.Nrc = 0; l.Nru = 0;
            }
            SqliteConnection cn = null;
            try
            {
                cn = ConnOpen();
                 SqliteDataAdapter da = 
                     new SqliteDataAdapter("select IdPlec, IdSos, Sum(Nrb) As Nrb from bilete where (DataCursa=@d And OraPlecCursa=@ora And Anulat<>1 And IdT=" + pt.ToString() +
                                           ") Group By IdPlec, IdSos ", cn);
                 da.SelectCommand.Parameters.Add("@d", DbType.Double).Value = (d - rootTime).TotalSeconds;
                 da.SelectCommand.Parameters.AddWithValue("@ora", po);
                 da.Fill(tbRes);

                 for (i = 0; i < tbRes.Rows.Count; ++i)
                 {
                     l = null;
                     int j = 0;
                     for (; j < LocTraseu.Count; ++j)
                         if (LocTraseu[j].Id == System.Convert.ToInt32(tbRes.Rows[i]["IdPlec"])) 
                         { l = LocTraseu[j]; break; }

                     // Rows whose departure is not on LocTraseu are skipped entirely, so their
                     // arrivals are not counted either.
                     if (l != null)
                     {
                         l.Nru += System.Convert.ToInt32(tbRes.Rows[i]["Nrb"]);

                         int ids = System.Convert.ToInt32(tbRes.Rows[i]["IdSos"]);
                         j = 0;
                         for (; j < SS.Count; ++j)
                             if (SS[j].IdSos == ids)
                             {
                                 SS[j].Nr += System.Convert.ToInt32(tbRes.Rows[i]["Nrb"]); break;
                             }

                         if (j >= SS.Count)
                         {
                             BileteSos bs = new BileteSos(ids, System.Convert.ToInt32(tbRes.Rows[i]["Nrb"]));
                             SS.Add(bs);
                         }
                     }
                 }

                 // s carries each stop's Sold forward as the next stop's Soldi, making the load a
                 // running total in stop order.
                 int s = 0;
                 for (i = 0; i < LocTraseu.Count; ++i)
                 {
                     l = LocTraseu[i]; 
                     l.Soldi = s;

                     int j = 0;
                     for (; j < SS.Count; ++j)
                         if (SS[j].IdSos == l.Id) { l.Nrc = SS[j].Nr; break; }

                     l.Sold = l.Soldi + l.Nru - l.Nrc; s = l.Sold;
                 }
            }
            catch (System.Exception ex) { String ex1 = ex.Message; }
            finally { ConnClose(cn);}
        }

        /// <summary>
        /// The first arrival event after initialisation is forced back to spinSi and clears IniSos;
        /// later events record the new position and refresh the button text.
        /// </summary>
        void spinnerSos_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (LocSosAdapter != null) LocSosAdapter.SetSelection(e.Position);

            if (IniSos) { ((Spinner)sender).SetSelection(spinSi); IniSos = false; return; }

            spinSi = e.Position;

            // textul de buton
            butPrintBon_text();
        }

        /// <summary>
        /// DiscCur holds the index 0..3 of the checked discount button; rb2 to rb4 below set 1, 2
        /// and 3.
        /// </summary>
        void rb1_CheckChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked) { DiscCur=0; butPrintBon_text(); }
        }

        void rb2_CheckChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked) { DiscCur = 1; butPrintBon_text(); }
        }

        void rb3_CheckChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked) { DiscCur = 2; butPrintBon_text(); }
        }

        void rb4_CheckChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked) { DiscCur = 3; butPrintBon_text(); }
        }

        /// <summary>
        /// Selects the local destination IdLocal as the arrival. It first checks that a departure
        /// is selected and that a fare from that departure to IdLocal exists, and shows a message
        /// at the first failed check.
        /// </summary>
        void Click_Local(object sender, EventArgs e)
        {
            if (IdLocal < 0) { MsgBox("Nu exista localitatea local"); return; }

            int i;

            Spinner plecare = FindViewById<Spinner>(Resource.Id.spLocPl);
            if (plecare.SelectedItemPosition < 0 || plecare.SelectedItemPosition>=plecare.Count) 
            { MsgBox("Nu este selectata localitatea de plecare"); return; }
            
            int idp = (int)LocPlecAdapter.Items[plecare.SelectedItemPosition].Id;

            for (i = 0; i < Tarife.Count; ++i)
                if (Tarife[i].IdPlec == idp && Tarife[i].IdSos==IdLocal) break;
            if (i >= Tarife.Count) { MsgBox("Nu exista tarif de local pt aceasta localitate de plecare."); return; }
            
            if (LocSosAdapter == null) { MsgBox("Nu exista localitati de sosire"); return; }

            Spinner sos = FindViewById<Spinner>(Resource.Id.spLocSos);
            for (i = 0; i < LocSosAdapter.Count; ++i)
                if (LocSosAdapter.Items[i].Id == IdLocal)
                { sos.SetSelection(i); break; }
            if (i >= LocSosAdapter.Count) { MsgBox("Eroare localizare local in lista de localitati de sosire."); return; }
        }

        void Click_Cant(object sender, EventArgs e)
        {
            // Cycles the quantity 1, 2, 3, 4 and back to 1.
            if (Cant == 4) Cant = 1; else Cant++;
            FindViewById<TextView>(Resource.Id.ButtonCantitate).Text = Cant.ToString();
            butPrintBon_text();
        }

        void Click_CashOff(object sender, EventArgs eventArgs)
        {
            ImageButton iv = (ImageButton)sender;
            // Toggling is refused while no database path or driver name is set.
            if (DbFilePath.Length == 0) return;
            if (NumeSofer.Length == 0) return;
            CashOn = !CashOn;
            if (CashOn)
                iv.SetImageResource(Resource.Drawable.cashontranspsmaller);
            else
                iv.SetImageResource(Resource.Drawable.cashofftranspsmaller);

            TextView tx = (TextView)FindViewById(Resource.Id.textView1872);
            if (CashOn) ShowCash();
            else tx.Text = "";
        }

        /// <summary>
        /// Shows today's cash total for driver IdSof. Each ticket's price after its percentage
        /// discount is rounded to 2 decimals and multiplied by Nrb, counting only Extern=0,
        /// non-cancelled, non-pass tickets with Data in [midnight, midnight+86400). For example,
        /// Pret 10, Disc 15 and Nrb 2 give 8.50 × 2 = 17.00.
        /// </summary>
        void ShowCash()
        {
            string s = "";
            SqliteConnection cn = null;
            try
            {
                cn = ConnOpen();
                TextView tx = (TextView)FindViewById(Resource.Id.textView1872);
                SqliteDataAdapter da = 
                    new SqliteDataAdapter("select sum(Nrb * Round(Pret * (1-Disc/100.0), 2)) from bilete where Extern=0 And Anulat<>1 And IdSof=@IdSof And Data>=@sec And Data<@sec2 And (IdAb is Null)", 
                                          cn);
                da.SelectCommand.Parameters.AddWithValue("@IdSof", IdSof);
                DateTime rootTime = new DateTime(1970, 01, 01);
                DateTime d = GetCurTime(ref s);
                d = new DateTime(d.Year, d.Month, d.Day);
                double dsec = (d - rootTime).TotalSeconds, dsec2 = dsec + 3600 * 24;

                da.SelectCommand.Parameters.AddWithValue("@sec", dsec);
                da.SelectCommand.Parameters.AddWithValue("@sec2", dsec2);

                System.Data.DataTable tbRes = new System.Data.DataTable();
                da.Fill(tbRes);
                // When no ticket matches, the sum is NULL and the text shows s as GetCurTime left
                // it.
                if (tbRes.Rows.Count > 0 && tbRes.Rows[0][0] != DBNull.Value)
                {
                    decimal dac = System.Convert.ToDecimal(tbRes.Rows[0][0]);
                    // Uses the current culture's separators; 1234.5 formats as "1,234.50" under an
                    // English culture.
                    s = string.Format("{0:#,##0.00}", dac);
                }

                tx.Text = s;
            }
            catch (System.Exception ex) { s = ex.Message; return; }
            finally { ConnClose(cn); }
        }
    }
}
