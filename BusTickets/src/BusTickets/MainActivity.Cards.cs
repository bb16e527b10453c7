/*
 * Handles the main activity's card and configuration actions: saving a route's start/end shortcut,
 * opening the Login and Config screens, applying their results, and checking an NFC card before a
 * ticket is issued for it. CardStateChanged reads the card and runs a chain of checks (issuer CIF
 * or partner, validity dates, route, remaining trips, holidays and school terms, blacklist, reuse
 * in the current trip). If all pass, it starts CardAbo with request code 1. OnActivityResult then
 * writes or refreshes the card's Abonamente row and calls AbonToBilet, which saves the ticket
 * through SaveBon and refreshes the trip counters. CardActivity and NfcPrevState are shared flags
 * that block new card reads while CardAbo or a card message is open. All dates go to SQLite as
 * seconds since 1970-01-01.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.NFC.Tech;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Bluetooth;
using Java.Util;
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Json;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mono.Data.Sqlite;

namespace BusTickets
{
    public partial class MainActivity : Activity, ILocationListener
    {
        /// <summary>
        /// Reads the route, start-locality and end-locality spinners, and returns without touching
        /// the database if any of them has no valid selection. The label of button4 then chooses
        /// whether the pair is stored as the route's shortcut or cleared.
        /// </summary>
        private void Click_Favorit(object sender, EventArgs e)
        {
            Spinner lspm = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
            int isel = lspm.SelectedItemPosition;
            if (isel < 0 || isel >= lspm.Count)
                return;
            // The spinner position indexes TrasAd.Items directly, so the adapter's item order must
            // match the spinner's positions; the same holds for the two locality adapters below.
            byte tras = (byte)TrasAd.Items[isel].Id;

            Spinner lspp = CurActv.FindViewById<Spinner>(Resource.Id.spLocPl);            
            isel = lspp.SelectedItemPosition;
            if (isel < 0 || isel >= lspp.Count)
                return;
            byte locpl = (byte)LocPlecAdapter.Items[isel].Id;

            Spinner lsps = CurActv.FindViewById<Spinner>(Resource.Id.spLocSos);            
            isel = lsps.SelectedItemPosition;
            if (isel < 0 || isel >= lsps.Count)
                return;
            byte locso = (byte)LocSosAdapter.Items[isel].Id;

            Button bt = this.FindViewById<Button>(Resource.Id.button4);
            SqliteConnection conn = null;

            try
            {
                conn = ConnOpen();
                // A "+" label saves the selected localities as the route's shortcut; any other
                // label clears them.
                if (bt.Text == "+")
                {
                    SqliteCommand cmd = new SqliteCommand(" Update TraseeShortCut SET LocIdPlec=@LocIdPlec, LocIdSos=@LocIdSos Where IdTras=" + tras.ToString(), conn);
                    cmd.Parameters.AddWithValue("@LocIdPlec", locpl);
                    cmd.Parameters.AddWithValue("@LocIdSos", locso);
                    cmd.ExecuteNonQuery();

                    // SQLite's changes() counts the rows changed by the most recent statement on
                    // this connection, so it must run on the same connection right after the
                    // update. Example: the first save for route 7 updates 0 rows, so a row for
                    // route 7 is inserted with PreIdPlec and PreIdSos set to -1.
                    SqliteDataAdapter dap = new SqliteDataAdapter("Select changes()", conn);
                    DataTable dt = new DataTable();
                    dap.Fill(dt);
                    long ln = (long)dt.Rows[0][0];
                    if (ln == 0)
                    {
                        cmd = new SqliteCommand("Insert Into TraseeShortCut (IdTras, LocIdPlec, LocIdSos, PreIdPlec, PreIdSos) Values(" + tras.ToString() + ", @LocIdPlec, @LocIdSos, -1, -1)", conn);
                        cmd.Parameters.AddWithValue("@LocIdPlec", locpl);
                        cmd.Parameters.AddWithValue("@LocIdSos", locso);
                        cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    // -1 is the value the shortcut columns hold when no locality is set.
                    SqliteCommand cmd = new SqliteCommand(" Update TraseeShortCut SET LocIdPlec=-1, LocIdSos=-1 Where IdTras=" + tras.ToString(), conn);
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception e1)
            {
                // Any database error is shown to the user; the finally block still passes the
                // connection to ConnClose on every path.
                MsgBox(e1.Message);
                if (conn != null) conn.Close();
            }
            finally
            {
                ConnClose(conn);
            }
        }

        /// <summary>
        /// Opens Login only when last32 was never set (a year before 2000, such as DateTime's
        /// default) or is more than 5 minutes old. The result comes back to OnActivityResult with
        /// request code 5.
        /// </summary>
        void Click_Login()
        {
            if (last32.Year < 2000 || ( DateTime.Now - last32).TotalMinutes > 5)
            {
                Intent intent = new Intent(this, typeof(Login));
                StartActivityForResult(intent, 5);
            }
        }

        /// <summary>
        /// Opens Config only when primary external storage is mounted or shared and
        /// BusTickets/config.txt exists on it. The file's full path goes in the "path" extra, and
        /// the result returns with request code 0. An exception leaves only its message in the
        /// local sError.
        /// </summary>
        void Click_Config()
        {
            string sError;
            try
            {
                // sError first holds the storage state and is then reused for the config file
                // path.
                sError = Android.OS.Environment.ExternalStorageState;
                if (string.Compare(sError, Android.OS.Environment.MediaMounted, true) != 0 && string.Compare(sError, Android.OS.Environment.MediaShared, true) != 0)
                {
                    MsgBox("Primary external storage: " + sError);
                    return;
                }

                Java.IO.File mPath = Android.OS.Environment.ExternalStorageDirectory;
                sError = mPath.AbsolutePath + "/BusTickets/config.txt";
                // Disposing the Java File wrapper is done after its AbsolutePath has been copied
                // into the string.
                mPath.Dispose();

                if (!System.IO.File.Exists(sError))
                {
                    MsgBox(string.Format("Nu exista {0}", sError));
                    return;
                }

                Intent intent = new Intent(this, typeof(Config));
                intent.PutExtra("path", sError);
                StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
        }

        /// <summary>
        /// Awaits AcsRd.WriteCard for the current reader, the static IdTras route and the day value
        /// pzi, and returns its result string.
        /// </summary>
        public static async Task<string> WriteCard(bool pDecNrCal, byte pzi)
        {
            return await AcsRd.WriteCard(AcsRd.CurReader, false, true, IdTras, pzi);
        }

        /// <summary>
        /// Compares Controlor with "Da" ignoring case. In this mode CardStateChanged skips the
        /// cash-register/login check, the started-trip check, the same-trip reuse check and the
        /// final series check.
        /// </summary>
        public static bool ControlorMode
        {
            get { return string.Compare(Controlor, "Da", true) == 0; }
        }

        /// <summary>
        /// The request codes match the StartActivityForResult calls in this class: 0 is Config, 1
        /// is CardAbo and 5 is Login. Only Ok results are applied. For code 1 the card flags are
        /// still reset at the end, so a cancelled CardAbo also frees the reader flow.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            string s;
            string[] words;
            char[] delchVal = new char[] { ';' };
            int i;

            if (resultCode == Result.Ok)
            {
                if (requestCode == 0) // Start Config
                {
                    // Snapshots the group, footer and Bluetooth serial before ReadConfig reloads
                    // them, so each change can be detected afterwards.
                    s = IdGrupConfig;
                    string s0 = IdBiletFooter;
                    string s2 = BlueSN;
                    
                    ReadConfig(false);

                    // A changed Bluetooth serial drops an existing GATT connection and shows the
                    // sync-problem icon on the UI thread.
                    if (string.Compare(s2, BlueSN, true) != 0)
                    {
                        if (BlueDeviceGatt != null && BlueDevFound)
                        {
                            BlueDeviceGatt.Disconnect();
                            BlueDeviceGatt = null;
                            RunOnUiThread(() => {
                                ImageButton ibBlue = CurActv.FindViewById<ImageButton>(Resource.Id.FabBtDev);
                                ibBlue.SetImageResource(Resource.Drawable.ic_sync_problem_deepskyBlue_48dp);
                            });
                        }
                    }

                    // The Bluetooth button is shown only while a serial is configured.
                    RunOnUiThread(() => {
                        ImageButton ibBlue = CurActv.FindViewById<ImageButton>(Resource.Id.FabBtDev);                        
                        if (BlueSN.Length > 0)
                            ibBlue.Visibility = ViewStates.Visible;
                        else
                            ibBlue.Visibility = ViewStates.Gone;
                    });

                    // A group change is applied only when the configured text changed, is
                    // non-empty, parses as an int and differs from IdGrup. It also needs last98 to
                    // be unset or more than 5 minutes old; otherwise IdGrup stays unchanged.
                    // CheckDownload(true) then runs on the UI thread.
                    if (string.Compare(s, IdGrupConfig, true) != 0 && IdGrupConfig.Length > 0)
                    {
                        if (Int32.TryParse(IdGrupConfig, out i))
                        {
                            if (IdGrup != i)
                            {
                                DateTime dt1 = DateTime.Now;
                                if (last98.Year < 2000 ||
                                   (dt1 - last98).TotalMinutes > 5)
                                {
                                    IdGrup = i;
                                    RunOnUiThread(() =>
                                    {
                                        CheckDownload(true);
                                    });
                                }
                            }
                        }
                    }

                    // A changed footer id that parses as an int starts an async fetch through
                    // datacli. An empty or non-numeric id clears BiletFooter and updates the
                    // stored parameters instead.
                    if (string.Compare(s0, IdBiletFooter, true) != 0)
                    {
                        if (IdBiletFooter != "" && Int32.TryParse(IdBiletFooter, out i))
                            datacli.GetBiletFooterAsync(dbname, i, Sha1());
                        else
                        {
                            BiletFooter = "";
                            UpdateParamsBiletFooter();
                        }
                    }

                    byte[] ba;
                    string[] vals = new string[] {};
                    // The "res" extra is split on ';': field 0 may be "TVA=n", field 1 may be
                    // "Da", and field 2 is the cash-register series. Example: "TVA=19;Nu;XY" sends
                    // 19, skips the "Da" command and sets SerieCasa to "XY". A missing extra
                    // leaves the array empty, so nothing below runs.
                    s = data.GetStringExtra("res");
                    if (s != null)
                        vals = s.Split(';');
                    if (vals.Length > 1)
                    {
                        if (string.Compare(vals[1], "Da", true) == 0)
                        {
                            // When the second field is "Da", command 6 is sent with the ASCII
                            // bytes of "A0," followed by Text95. A non-empty return string is
                            // shown as a message.
                            s = "A0," + Text95;
                            ba = System.Text.Encoding.ASCII.GetBytes(s);
                            s = SendComanda(6, ref ba, true);
                            if (s != "")
                                MsgBox(s);
                        }
                    }
                    if (vals.Length > 0)
                    {
                        s = vals[0];
                        if (s != null)
                            if (s.Length > 4)
                                if (s.IndexOf("TVA=", StringComparison.InvariantCultureIgnoreCase) >= 0)
                                {
                                    // Substring(4) keeps everything after the first four
                                    // characters, so the value is read correctly when "TVA="
                                    // starts the field. Convert.ToByte needs a number from 0 to
                                    // 255.
                                    s = s.Substring(4);
                                    // The 9-byte payload holds the value in byte 0 and 1 in byte
                                    // 8, with zeros in between, and is sent as command 4.
                                    ba = new byte[9];
                                    for (i = 0; i < 9; i++)
                                        ba[i] = 0;
                                    ba[0] = Convert.ToByte(s);
                                    ba[8] = 1;
                                    s = SendComanda(4, ref ba, true);
                                    if (s != "")
                                        MsgBox(s);

                                }
                    }

                    if (vals.Length >= 3)
                    {
                        // SerieCasa updates the label text (or "Serie Casa = ?" when blank) and is
                        // written to every row of Params. A database error here is ignored, so the
                        // in-memory value can differ from the stored one.
                        SerieCasa = vals[2];
                        if (!String.IsNullOrWhiteSpace(SerieCasa))
                            textSerieCasa = SerieCasa;
                        else
                            textSerieCasa = "Serie Casa = ?";

                        SqliteConnection conn = null;
                        try
                        {
                            conn = ConnOpen();
                            s = "Update Params SET SerieCasa=@SerieCasa";
                            SqliteCommand cmd = conn.CreateCommand();
                            cmd.CommandText = s;
                            cmd.Parameters.AddWithValue("@SerieCasa", SerieCasa);
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn != null)
                                ConnClose(conn);
                        }
                    }                    
                }
                else if (requestCode == 1)
                {
                    // The CardAbo result comes in the "Res" extra (capital R) as "IdPl;IdSos".
                    // Each part must convert to a byte, and both are passed to the ticket.
                    s = data.GetStringExtra("Res");
                    words = s.Split(delchVal);
                    byte IdPl = Convert.ToByte(words[0]);
                    byte IdSos = Convert.ToByte(words[1]);

                    for (i = 0; i < LocPlecAdapter.Count; i++)
                    {
                        if (LocPlecAdapter.Items[i].Id == IdPl)
                        {
                            s = LocPlecAdapter.Items[i].Denumire;
                        }
                        else if (LocPlecAdapter.Items[i].Id == IdSos)
                        {
                            s = LocPlecAdapter.Items[i].Denumire;
                        }
                    }

                    // A price is taken only when the card has a legitimation type (IdTipLeg is not
                    // DBNull). In that case leg becomes 1 and the price is the Tarif of the
                    // matching IdTras entry in CurrTrasList, parsed with the invariant culture so
                    // "3.50" becomes 3.50. Otherwise the price and leg stay 0.
                    decimal pret = 0;
                    byte leg = 0;
                    if (NfcAcs.IdTipLeg != System.DBNull.Value) leg = 1;
                    if (leg == 1)
                    {
                        if (AcsRd.CurrTrasList != null)
                        {
                            for (i = 0; i < AcsRd.CurrTrasList.Count; i++)
                            {
                                if (AcsRd.CurrTrasList[i].Id == IdTras)
                                {
                                    if (AcsRd.CurrTrasList[i].Tarif.Trim() != "")
                                        pret = Convert.ToDecimal(AcsRd.CurrTrasList[i].Tarif, CultureInfo.InvariantCulture);
                                    break;
                                }
                            }
                        }
                    }

                    // Epoch for all stored dates. Example: 2016-01-01 00:00 becomes 1451606400
                    // seconds.
                    DateTime dt0 = new DateTime(1970, 1, 1);

                    bool bok = false;
                    SqliteConnection conn = null;
                    try
                    {
                        conn = ConnOpen();
                        // Looks through the card's rows for one whose CF equals the card CIF,
                        // ignoring case. If the loop ends with i equal to the row count, a new row
                        // is inserted. Otherwise row i is updated by its Id. Both paths set Upload
                        // to 0.
                        SqliteDataAdapter dap = new SqliteDataAdapter("Select CF, Id, Upload From Abonamente where IdCard=" + AcsRd.IdCard.ToString(), conn);
                        var dt = new DataTable();
                        dap.Fill(dt);
                        for (i = 0; i < dt.Rows.Count; i++)
                            if (string.Compare(NfcAcs.CardCIF, Convert.ToString(dt.Rows[i][0]), true) == 0)
                                break;
                        if (i >= dt.Rows.Count)
                        {
                            s = "Insert Into Abonamente (IdCard, CF, Nume, Prenume, Anulat, CI, CNP, IdTipLeg, DataNasterii, DeLa, PanaLa, Valoare, TVA, Upload, DataRec) \n";
                            s += " Values (@Id, @CF, @Nume, @Prenume, @Anulat, @CI, @CNP, @IdTipLeg, @DataNasterii, @DeLa, @PanaLa, @Valoare, @TVA, 0, @sec)";
                            SqliteCommand cmd = new SqliteCommand(s, conn);
                            cmd.Parameters.AddWithValue("@Id", AcsRd.IdCard);
                            cmd.Parameters.AddWithValue("@CF", NfcAcs.CardCIF);
                            cmd.Parameters.AddWithValue("@Nume", NfcAcs.Nume);
                            cmd.Parameters.AddWithValue("@Prenume", NfcAcs.Prenume);
                            cmd.Parameters.AddWithValue("@Anulat", AcsRd.Anulat);
                            Object a1;
                            // Empty CI or CNP values are stored as NULL rather than as empty
                            // strings.
                            if (NfcAcs.CI == "") a1 = System.DBNull.Value;
                            else a1 = NfcAcs.CI;
                            cmd.Parameters.Add("@CI", DbType.String).Value = a1;
                            if (NfcAcs.CNP == "") a1 = System.DBNull.Value;
                            else a1 = NfcAcs.CNP;
                            cmd.Parameters.Add("@CNP", DbType.String).Value = a1;
                            cmd.Parameters.Add("@IdTipLeg", DbType.Int32).Value = NfcAcs.IdTipLeg;
                            if (NfcAcs.DataNasterii == System.DBNull.Value) a1 = System.DBNull.Value;
                            else
                            {
                                DateTime da1 = Convert.ToDateTime(NfcAcs.DataNasterii);
                                a1 = (da1 - dt0).TotalSeconds;
                            }
                            cmd.Parameters.Add("@DataNasterii", DbType.Double).Value = a1;
                            a1 = (NfcAcs.DeLa11 - dt0).TotalSeconds;
                            cmd.Parameters.Add("@DeLa", DbType.Double).Value = a1;
                            a1 = (NfcAcs.PanaLa11 - dt0).TotalSeconds;
                            cmd.Parameters.Add("@PanaLa", DbType.Double).Value = a1;
                            cmd.Parameters.Add("@Valoare", DbType.Double).Value = NfcAcs.Valoare1;
                            cmd.Parameters.Add("@TVA", DbType.Double).Value = NfcAcs.TVA1;
                            // DataRec gets the current time from GetCurTime. If it reports an
                            // error through s, the fixed date 2016-01-01 is used instead.
                            DateTime dt1 = GetCurTime(ref s);
                            if (s.Length > 0)
                                dt1 = new DateTime(2016, 1, 1);

                            a1 = (dt1 - dt0).TotalSeconds;
                            cmd.Parameters.Add("@sec", DbType.Double).Value = a1;
                            cmd.ExecuteNonQuery();
                            bok = true;
                        }
                        else
                        {
                            // The update refreshes the name, legitimation, dates and cancelled
                            // flag. It leaves CF, CI, CNP, Valoare and TVA as they were first
                            // inserted.
                            s = "Update Abonamente SET Nume=@Nume, Prenume=@Prenume, IdTipLeg=@IdTipLeg, DataNasterii=@DataNasterii, DeLa=@DeLa, PanaLa=@PanaLa, Anulat=@Anulat, Upload=0 Where Id=" + Convert.ToString(dt.Rows[i]["Id"]);
                            SqliteCommand cmd = new SqliteCommand(s, conn);
                            cmd.Parameters.AddWithValue("@Nume", NfcAcs.Nume);
                            cmd.Parameters.AddWithValue("@Prenume", NfcAcs.Prenume);
                            // Anulat is written here as 1 or 0, while the insert passes the bool
                            // through AddWithValue.
                            cmd.Parameters.Add("@Anulat", DbType.Byte).Value = (AcsRd.Anulat ? 1 : 0);
                            cmd.Parameters.Add("@IdTipLeg", DbType.Int32).Value = NfcAcs.IdTipLeg;
                            Object a1;
                            if (NfcAcs.DataNasterii == System.DBNull.Value) a1 = System.DBNull.Value;
                            else
                            {
                                DateTime da1 = Convert.ToDateTime(NfcAcs.DataNasterii);
                                a1 = (da1 - dt0).TotalSeconds;
                            }
                            cmd.Parameters.Add("@DataNasterii", DbType.Double).Value = a1;
                            a1 = (NfcAcs.DeLa11 - dt0).TotalSeconds;
                            cmd.Parameters.Add("@DeLa", DbType.Double).Value = a1;
                            a1 = (NfcAcs.PanaLa11 - dt0).TotalSeconds;
                            cmd.Parameters.Add("@PanaLa", DbType.Double).Value = a1;
                            cmd.ExecuteNonQuery();
                            bok = true;
                        }
                    }
                    catch (Exception e)
                    {
                        s = e.Message;
                    }
                    finally
                    {
                        ConnClose(conn);
                    }
                    // A ticket is created only after the pass row was written. A database error
                    // skips the ticket and is shown.
                    if (bok)
                    {
                        // The ticket uses the card id and CIF, the localities chosen in CardAbo,
                        // and the price and leg worked out above.
                        AbonToBilet(AcsRd.IdCard, NfcAcs.CardCIF, IdPl, IdSos, pret, leg);
                    }
                    else
                        MsgBox(s);
                }
                else if (requestCode == 5)
                {
                    // The Login result is "IdSof;name". IdSof is the out target of TryParse, so a
                    // failed parse sets it to 0 and leaves the displayed name unchanged.
                    s = data.GetStringExtra("res");
                    if (!String.IsNullOrWhiteSpace(s))
                    {
                        words = s.Split(new char[] { ';' });
                        if (words.Length >= 2)
                        {
                            if (Int32.TryParse(words[0], out IdSof))
                            {
                                textSofText = words[1];
                            }
                        }
                    }
                }
            }

            // Runs for any result of request 1. It clears CardActivity and sets NfcPrevState to 2,
            // so CardStateChanged reads the next card normally.
            if (requestCode == 1)
            {
                CardActivity = false;
                NfcPrevState = 2;
            }
        }

        /// <summary>
        /// Takes the route from the current spinner selection, or 0 if there is none; this local
        /// IdTras hides the class member of the same name. The time comes from GetCurTime, with its
        /// error string ignored. After SaveBon stores the ticket with the card data, the trip's
        /// ticket count and passenger display are refreshed.
        /// </summary>
        private void AbonToBilet(int pIdCard, string pCF, byte idp, byte ids, decimal pPret, byte pLeg)
        {
            Spinner lspm = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
            byte IdTras = 0;
            string ss = "";
            int isel = lspm.SelectedItemPosition;
            if (isel >= 0 && isel < lspm.Count)
                IdTras = (byte)TrasAd.Items[isel].Id;


            DateTime dt0 = new DateTime(1970, 1, 1);
            DateTime dt1 = GetCurTime(ref ss);
            double timpcurent = (dt1 - dt0).TotalSeconds;

            ss = SaveBon(3, timpcurent, 0, IdTras, idp, ids, pPret, 
                           0, 1, 0, 0, pIdCard, pCF, pLeg, 0);

            GetNrBileteCursa(true);
            UpdateCalatori();
        }

        /// <summary>
        /// Resets the card flags the same way as request code 1. CardMsgBox stays true while the
        /// dialog is open, and both buttons set it back to false. An exception while building the
        /// dialog is caught and only kept in a local.
        /// </summary>
        public void MsgCardBox(string s)
        {
            try
            {
                CardActivity = false;
                NfcPrevState = 2;
                CardMsgBox = true;
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetMessage(s);

                alert.SetPositiveButton("OK", (a, b) =>
                {
                    CardMsgBox = false;
                });

                alert.SetNegativeButton("Cancel", (a, b) => {
                    CardMsgBox = false;
                });
                alert.Show();
            }
            catch (Exception e)
            {
                string s0 = e.Message;
            }
        }

        /// <summary>
        /// Both flags start false. bsl (holiday) is also set for any Saturday or Sunday. The
        /// CalendarCurse row for today's date, truncated to midnight and given in epoch seconds,
        /// can then set bcs from CS and, on weekdays only, bsl from SL. Example: on a Saturday bsl
        /// stays true even if SL is false. With no row or a failed query, bcs stays false.
        /// </summary>
        void GetCalendar(SqliteConnection conn, out bool bcs, out bool bsl)
        {
            string s1 = "";
            var dt = new DataTable();
            bcs = false;
            bsl = false;
            DateTime cur = GetCurTime(ref s1);
            DateTime dt0 = new DateTime(1970, 1, 1);
            // Truncating to midnight makes the key match the whole-day values stored in
            // CalendarCurse.Data.
            cur = new DateTime(cur.Year, cur.Month, cur.Day);
            // Weekends count as legal holidays.
            if (cur.DayOfWeek == DayOfWeek.Saturday || cur.DayOfWeek == DayOfWeek.Sunday)
                bsl = true;
            try
            {
                SqliteDataAdapter dap = new SqliteDataAdapter("Select * FROM CalendarCurse Where Data=@d", conn);
                dap.SelectCommand.Parameters.AddWithValue("@d", (cur - dt0).TotalSeconds);
                dap.Fill(dt);
            }
            catch (Exception e)
            {
                s1 = e.Message;
            }
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["CS"] != System.DBNull.Value)
                    bcs = Convert.ToBoolean(dt.Rows[0]["CS"]);
                if (!bsl && dt.Rows[0]["SL"] != System.DBNull.Value)
                    bsl = Convert.ToBoolean(dt.Rows[0]["SL"]);
            }
        }

        /// <summary>
        /// st 2 means a card is present and st 1 means no card. The method returns at once, without
        /// touching the semaphores, while AcsRd is already reading. Each check below can clear
        /// binvalid and leave its reason in s1. The reason is shown on the label, and in a dialog
        /// unless doshow was cleared.
        /// </summary>
        public async Task CardStateChanged(int pReader, int st)
        {
            int std = -1;
            string s1 = "";
            bool doshow = true;
            SqliteConnection conn = null;
            byte zi = 100;

            if (AcsRd.ReadCardBusy)
                return;

            if (st == 2)
            {
                try
                {
                    DateTime dt0 = new DateTime(1970, 1, 1);
                    bool binvalid = true;

                    // While CardAbo is open the card is not read. std 99 only puts "Card Inserat"
                    // on the label.
                    if (CardActivity)
                    {
                        std = 99;              // card activity
                        doshow = false;
                    }
                    else
                    {
                        // Outside controller mode a cash-register series and a logged-in driver
                        // (IdSof >= 0) are required. std 90 with binvalid false falls through to
                        // the final else, where the non-empty s1 is kept and shown.
                        if (!ControlorMode && (SerieCasa.Length == 0 || IdSof < 0))
                        {
                            std = 90;
                            if (SerieCasa.Length == 0)
                                s1 = "Lipseste casa de marcat. Setati in configurare.";
                            else
                                s1 = "Casier/Sofer lipsa. Dati Login";
                            binvalid = false;
                        }
                        else if (!CursaStarted && !ControlorMode)
                        {
                            s1 = "Dati Start cursa";
                            std = 98;// Dati Start Cursa
                        }
                        else
                        {
                            // A parse error from the reader replaces the result text and stops
                            // validation, even when std is 0.
                            std = await AcsRd.ReadCard(pReader, CurActv.progbarhnd);
                            if (AcsRd.ParseError.Length > 0)
                            {
                                binvalid = false;
                                s1 = AcsRd.ParseError;
                            }
                        }
                    }

                    if (std == 0 && AcsRd.Anulat && binvalid)
                    {
                        s1 = "Card Anulat";
                    }
                    else if (std == 0 && binvalid)
                    {
                        // Takes the operator's CIF, or ParamCF when it is empty, and strips a
                        // leading "RO" ignoring case. Example: "RO12345" becomes "12345", which is
                        // compared with the card's CIF. On a mismatch the card is accepted only if
                        // its CIF is listed in Parteneri.
                        s1 = CIF;
                        if (s1.Length == 0)
                            s1 = ParamCF;

                        if (s1.Length > 2 && string.Compare(s1.Substring(0, 2), "RO", true) == 0)
                            s1 = s1.Substring(2);

                        if (string.Compare(s1, NfcAcs.CardCIF, true) != 0)
                        {
                            s1 = "";
                            try
                            {
                                conn = ConnOpen();
                                SqliteDataAdapter dap = new SqliteDataAdapter("Select CF FROM Parteneri", conn);
                                var dt = new DataTable();
                                dap.Fill(dt);
                                binvalid = false;
                                for (int i = 0; i < dt.Rows.Count; i++)
                                    if (string.Compare(Convert.ToString(dt.Rows[i][0]), NfcAcs.CardCIF, true) == 0)
                                    {
                                        binvalid = true;
                                        break;
                                    }
                                if (!binvalid)
                                    s1 = "Card invalid (CF)";
                            }
                            catch (Exception e)
                            {
                                s1 = e.Message;
                                // Only the generic table message is kept; the exception text is
                                // overwritten.
                                s1 = "Eroare table Parteneri";
                            }
                            finally
                            {
                                ConnClose(conn);
                            }
                        }
                        else
                            s1 = "";

                        if (binvalid)
                        {
                            // A GetCurTime error marks the card invalid and leaves that error as
                            // the message. Otherwise the time is truncated to midnight for the
                            // date checks.
                            DateTime dt1 = GetCurTime(ref s1);
                            if (s1.Length > 0)
                                binvalid = false;
                            else
                            {
                                dt1 = new DateTime(dt1.Year, dt1.Month, dt1.Day);
                            }

                            if (binvalid)
                            {
                                // The day of the month feeds the route check and the "Zi" extra
                                // for CardAbo. zi keeps 100 when this step is not reached.
                                zi = (byte)dt1.Day;
                                // Only DataOK passes. DataNOTOK reports the validity interval, and
                                // any negative result reports the trip count.
                                int dres = NfcAcs.DateValidate(dt1);
                                if (dres != (int)E_DateValid.DataOK)
                                    binvalid = false;
                                if (dres == (int)E_DateValid.DataNOTOK)
                                    s1 = "Card invalid: Interval valabilitate";
                                else if (dres < 0)
                                    s1 = "Card invalid: Nr calatorii";
                            }

                            if (binvalid)
                            {
                                // Checks the card against the static IdTras route for today. A
                                // result of NrCalatoriiPeTraseuNOK gets its own message, and any
                                // other failure reports the route.
                                int res = AcsRd.TraseuValidate(IdTras, zi);
                                if (res != (int)E_TraseuValid.TraseuValid)
                                {
                                    binvalid = false;
                                    s1 = "Card invalid: Traseu";
                                    if (res == (int)E_TraseuValid.NrCalatoriiPeTraseuNOK)
                                        s1 = "Card invalid: nr calatorii epuizate pe acest traseu";
                                }
                            }

                            if (binvalid && NfcAcs.NrCalatorii() == 0)
                            {
                                s1 = "Card invalid: Nr calatorii";
                                binvalid = false;
                            }

                            if (binvalid)
                            {
                                try
                                {
                                    conn = ConnOpen();
                                    bool bcs, bsl;
                                    // The holiday calendar is loaded only when the card is not
                                    // valid on weekends and holidays, or is valid only during
                                    // school terms.
                                    if (!AcsRd.ValidSambDum() || AcsRd.ValidCursScol())
                                    {
                                        GetCalendar(conn, out bcs, out bsl);
                                        if (!AcsRd.ValidSambDum() && bsl)
                                        {
                                            s1 = "NU este valabil in sarbatori legale.";
                                            binvalid = false;
                                        }
                                        else if (AcsRd.ValidCursScol() && !bcs)
                                        {
                                            s1 = "Abonament invalid: NU este in perioada cursurilor scolare.";
                                            binvalid = false;
                                        }
                                    }

                                    if (binvalid)
                                    {
                                        // The card is rejected if any BlackList row with its
                                        // IdCard carries the same CF, ignoring case.
                                        SqliteDataAdapter dap = new SqliteDataAdapter("Select CF FROM BlackList where Id=" +
                                                  AcsRd.IdCard.ToString(), conn);
                                        var dt = new DataTable();
                                        dap.Fill(dt);
                                        for (int i = 0; i < dt.Rows.Count; i++)
                                            if (string.Compare(Convert.ToString(dt.Rows[i][0]), NfcAcs.CardCIF, true) == 0)
                                            {
                                                binvalid = false;
                                                break;
                                            }
                                        if (!binvalid)
                                            s1 = "Card invalid (Blacklist)";
                                    }
                                }
                                catch (Exception e)
                                {
                                    s1 = e.Message;
                                    s1 = "Eroare table blacklist";
                                }
                                finally
                                {
                                    ConnClose(conn);
                                }
                            }

                            // Rejects a card that already has a ticket in Bilete for this trip,
                            // meaning the same DataCursa in epoch seconds, the same OraPlecCursa
                            // and the same CF. The check runs only when a departure time is set
                            // and not in controller mode, and a query error also rejects the card.
                            if (binvalid && OraPlecCursa.Length > 0 && !ControlorMode)
                            {
                                try
                                {
                                    conn = ConnOpen();
                                    SqliteDataAdapter dap = new SqliteDataAdapter("Select CF FROM Bilete where IdAb=" +
                                                  AcsRd.IdCard.ToString() + " And DataCursa=@DataCursa And OraPlecCursa=@Ora", conn);
                                    double d1 = (DataCursa - dt0).TotalSeconds;
                                    dap.SelectCommand.Parameters.Add("@DataCursa", DbType.Double).Value = d1;
                                    dap.SelectCommand.Parameters.Add("@Ora", DbType.String).Value = OraPlecCursa;
                                    var dt = new DataTable();
                                    dap.Fill(dt);
                                    for (int i = 0; i < dt.Rows.Count; i++)
                                        if (string.Compare(Convert.ToString(dt.Rows[i]["CF"]), NfcAcs.CardCIF, true) == 0)
                                        {
                                            s1 = "Cardul a mai fost folosit in aceasta cursa.";
                                            binvalid = false;
                                            break;
                                        }
                                }
                                catch (Exception e)
                                {
                                    s1 = e.Message;
                                    s1 = "Eroare table bilete";
                                    binvalid = false;
                                }
                                finally
                                {
                                    ConnClose(conn);
                                }
                            }

                            // The series is checked again, since validation reaches this point
                            // after the earlier checks.
                            if (binvalid && !ControlorMode && string.IsNullOrWhiteSpace(SerieCasa))
                            {
                                s1 = "Tableta nu are configurata seria casei de marcat";
                                binvalid = false;
                            }
                        }

                        if (binvalid)
                        {
                            // CardAbo receives ';'-joined locality names in "Localitati" and their
                            // ids in "LocId". The defaults are the first start locality and the
                            // last end locality, with "?" and an empty id for an empty spinner.
                            // Example: "A;B" and "3;8".
                            Intent intent = new Intent(this, typeof(CardAbo));
                            Spinner sp = this.FindViewById<Spinner>(Resource.Id.spLocPl);
                            string s2, s3 = "";
                            string sloc, s4;
                            Localitate loc;
                            if (sp.Count > 0)
                            {
                                loc = LocPlecAdapter.Items[0];
                                s1 = loc.Denumire;
                                s3 = loc.Id.ToString();
                            }
                            else
                                s1 = "?";


                            sp = this.FindViewById<Spinner>(Resource.Id.spLocSos);
                            if (sp.Count > 0)
                            {
                                // The end locality is indexed with the spLocSos spinner's count,
                                // so the adapter must hold at least that many items.
                                loc = LocSosAdapter.Items[sp.Count - 1];
                                s1 = s1 + ";" + loc.Denumire;
                                s3 = s3 + ";" + loc.Id.ToString();
                            }
                            else
                            {
                                s1 += ";?";
                                s3 += ";";
                            }

                            Spinner lspm = CurActv.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
                            int isel = lspm.SelectedItemPosition;
                            // When the selected route appears in the card's route list and both of
                            // its ends resolve through GetTraseuLocalitate, those names and ids
                            // replace the defaults. Any empty lookup keeps the defaults.
                            if (isel >= 0 && isel < TrasAd.Count &&
                                    AcsRd.CurrTrasList != null)
                            {
                                for (int i = 0; i < AcsRd.CurrTrasList.Count; i++)
                                    if (AcsRd.CurrTrasList[i].Id == TrasAd.Items[isel].IdTras)
                                    {
                                        NfcAcs.Traseu Tr = AcsRd.CurrTrasList[i];
                                        if (Tr.CardPlec == null || Tr.CardSos == null)
                                            break;
                                        sloc = GetTraseuLocalitate(Tr.CardPlec, out s2);
                                        if (sloc == "")
                                            break;
                                        sloc = sloc + ";" + GetTraseuLocalitate(Tr.CardSos, out s4);
                                        // An empty end lookup leaves sloc ending with ';', so the
                                        // card route's values are dropped.
                                        if (sloc.EndsWith(";"))
                                            break;
                                        s1 = sloc;
                                        s3 = s2 + ";" + s4;
                                        break;
                                    }
                            }

                            intent.PutExtra("Localitati", s1);
                            intent.PutExtra("LocId", s3);
                            intent.PutExtra("Zi", zi.ToString());

                            // CardActivity is set right after the launch and blocks new reads
                            // until OnActivityResult code 1 or MsgCardBox clears it; only the
                            // label is updated.
                            StartActivityForResult(intent, 1);
                            CardActivity = true;
                            s1 = "Card Inserat";
                            doshow = false;
                        }
                    }
                    else if (std == (int)eStatCitireCard.citire_key1_EROARE)
                    {
                        s1 = "Eroare Card load key 1";
                    }
                    else if (std == (int)eStatCitireCard.citire_key2_EROARE)
                    {
                        s1 = "Eroare Card load key 2";
                    }
                    else if (std == (int)eStatCitireCard.citire_EROARE)
                    {
                        s1 = "Eroare citire Card";
                    }
                    else if (std == (int)eStatCitireCard.citire_EROARE_CIF)
                    {
                        s1 = "Eroare Card: CIF";
                    }
                    else if (std == 99) // card activity
                    {
                        s1 = "Card Inserat";
                    }
                    else if (std == 98) // Dati Start Cursa
                    {
                        std = 98;
                    }
                    else
                    {
                        // Any other code, or a failed check that left no reason, ends as "Card
                        // INVALID"; a reason already set is kept.
                        if (binvalid || s1.Length == 0)
                            s1 = "Card INVALID";
                    }
                }
                catch (Exception e)
                {
                    s1 = e.Message;
                    // The exception text is replaced by a generic card error.
                    s1 = "Eroare Card";
                }
            }
            else if (st == 1)
            {
                s1 = "Card NOT Found";
                doshow = false;
            }
         
            // Every path after the busy check records the new state and releases NfcSem and
            // PrintBonSem with Interlocked.Exchange, an atomic write that other threads see. A
            // non-empty message always goes to the label, and also to a dialog when doshow is
            // still set.
            NfcPrevState = st;
            System.Threading.Interlocked.Exchange(ref NfcSem, 0);
            System.Threading.Interlocked.Exchange(ref PrintBonSem, 0);

            if (s1.Length > 0)
                NfcLabel(s1);
            if (doshow && s1.Length > 0)
                MsgCardBox(s1);
        }

    }
}
