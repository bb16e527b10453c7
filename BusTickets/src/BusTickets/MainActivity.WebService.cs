/*
 * Keeps the local SQLite reference tables in step with a web service and polls a USB card reader
 * from timer callbacks. A new service client is built with a large-message HTTP binding, and its
 * completion handlers are wired to it; each handler splits the tab-separated reply into fields,
 * empties its table, refills it row by row, puts most errors in DataErr, then raises a Data* flag
 * so the caller knows the reply was handled. The timer ticks run off the UI thread, use
 * Interlocked flags to skip overlapping work, and post view and card work back with RunOnUiThread.
 * UsbPermission and CardReader carry the reader's connection state between the USB tick and reader
 * creation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Android.Util;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Hardware.Usb;
using Android.Bluetooth;
using Mono.Data.Sqlite;
using System.Data;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;

namespace BusTickets
{
    public partial class MainActivity : Activity, ILocationListener
    {
        /// <summary>
        /// Looks up place names for a comma-separated list of ids and returns the Denumire of the
        /// first row the query yields, with its Id in s3; the query has no ORDER BY, so which match
        /// comes first is not fixed by this code.
        /// </summary>
        private String GetTraseuLocalitate(String s, out String s3)
        {
            SqliteConnection dbConn = null;
            // Set before the try so that s3 is "" on every failure path, not only on an empty
            // result.
            s3 = "";
            try
            {
                dbConn = ConnOpen();
                List<String> ids = new List<String>();
                foreach (String id in s.Split(','))
                {
                    // Each id is parsed and written back as an invariant integer, so " 3, 7"
                    // becomes "3,7" in the IN clause; an empty or non-numeric entry throws here,
                    // and the method returns "".
                    ids.Add(Convert.ToInt32(id.Trim()).ToString(CultureInfo.InvariantCulture));
                }

                SqliteDataAdapter da1 = new SqliteDataAdapter("Select * FROM Localitati Where Id In (" + String.Join(",", ids) + ")", dbConn);//Localitati
                DataTable dt1 = new DataTable();
                da1.Fill(dt1);

                if (dt1.Rows.Count > 0)
                {
                    s3 = Convert.ToString(dt1.Rows[0]["Id"]);
                    return ((string)(dt1.Rows[0]["Denumire"]));
                }
                else
                { return ""; }
            }
            catch (Exception e)
            {
                string er = e.Message;
                return "";
            }
            finally
            {
                // Runs on every return path, including after an exception thrown by ConnOpen
                // itself, when dbConn is still null.
                ConnClose(dbConn);
            }
        }

        /// <summary>
        /// Writes to a view, so it has to run on the UI thread; the timer callbacks reach it
        /// through RunOnUiThread.
        /// </summary>
        void NfcLabel(string str)
        {
            TextView v = FindViewById<TextView>(Resource.Id.textViewNfcDevice);
            v.Text = str;
        }

        /// <summary>
        /// Runs on a timer thread and does nothing unless a reader object exists, the activity is
        /// active and the USB link is open.
        /// </summary>
        static void TimerNfcState_Tick(Object state)
        {
            if (AcsRd == null || !CurActvActive)
            { return; }
            if (AcsRd.rdUsb == null || !AcsRd.rdUsb.IsOpened)
            { return; }
            // PrintBonSem is taken before NfcSem and released after it; if either flag is already
            // 1, this tick is skipped without waiting.
            if (Interlocked.CompareExchange(ref PrintBonSem, 1, 0) == 0)
            {
                if (Interlocked.CompareExchange(ref NfcSem, 1, 0) == 0)
                {
                    if (CurActv != null && !CardMsgBox)
                    {
                        try
                        {
                            int cs = AcsRd.GetState(0);
                            // A state is acted on only when it differs from the previous poll and
                            // no card activity is open, so a card left on the reader fires once,
                            // not once per tick.
                            if (cs != NfcPrevState && !CurActv.CardActivity)
                            {
                                // Only states 1 and 2 start card handling; any other value just
                                // falls through and updates NfcPrevState.
                                if (cs == 2 || cs == 1)
                                {
                                    if (cs == 2)
                                    {   //metoda aceasta de a porni si opri in cazul cartelei Mifare cu MemSize=0 care nu suporta cmd 0 aka ChipInfo
                                        AcsRd.rdUsb.Power(0, 2);
                                        AcsRd.rdUsb.SetProtocol(0, 3);
                                    }
                                    // The awaited handler runs later on the UI thread, so
                                    // exceptions it throws are not caught by the try around this
                                    // call.
                                    CurActv.RunOnUiThread(async delegate
                                    {
                                        await CurActv.CardStateChanged(1, cs);
                                    });
                                    // Returning here skips the NfcPrevState update and both
                                    // releases below, so both flags stay at 1 and later ticks do
                                    // nothing until something resets them to 0.
                                    return;
                                }
                            }
                            // Stored so the next tick compares against this reading.
                            NfcPrevState = cs;
                        }
                        catch (Exception e) { string s = e.Message; }
                    }
                    Interlocked.Exchange(ref NfcSem, 0);
                }
                Interlocked.Exchange(ref PrintBonSem, 0);
            }
        }

        /// <summary>
        /// Timer callback that watches for a USB reader being plugged in or removed and starts
        /// permission or reader creation when one appears.
        /// </summary>
        static void TimerUSB_Tick(Object state)
        {
            // Read once into a local so that the whole tick uses the same activity even if CurActv
            // changes meanwhile.
            MainActivity CurAct = CurActv;
            if (CurAct == null)
            { return; }

            try
            {
                // Increment-then-check lets only one tick proceed; a second caller sees 2, undoes
                // its increment and leaves.
                if (Interlocked.Increment(ref TmUsbSem) > 1)
                {
                    Interlocked.Decrement(ref TmUsbSem);
                    return;
                }

                UsbManager manager = (UsbManager)CurAct.GetSystemService(Context.UsbService);
                UsbDevice device = null;

                // Only the first device in the list is used; any others are ignored.
                foreach (var pair in manager.DeviceList)
                {
                    device = pair.Value;
                    break;
                }
                if (device == null)
                {
                    // The label is changed only on the transition away from a nonzero state, so
                    // repeated empty ticks don't keep posting UI work.
                    if (UsbPermission != 0)
                    {
                        UsbPermission = 0;
                        CurAct.RunOnUiThread(() => CurAct.NfcLabel("No Card Reader"));
                    }
                    // Reset to -1 so that whatever state the next reader reports counts as a
                    // change in TimerNfcState_Tick.
                    NfcPrevState = -1;
                    if ((CardReader & 1) == 1)
                    {
                        AcsRd.UsbClose();
                        // Clears bit 0 and keeps only bit 1: a value of 3 becomes 2, and a value
                        // of 1 becomes 0.
                        CardReader &= 2;   //am avut reader, s-a decuplat ?
                        CurAct.RunOnUiThread(() => CurAct.NfcLabel("No Card Reader"));
                    }
                }
                // Because the no-device branch sets UsbPermission to 0, a reader that is plugged
                // back in goes through the permission step again.
                if (UsbPermission == 0 && device != null)
                {
                    UsbPermission = 1;  // permission request was sent                    
                    // Without permission the request is sent and nothing else happens on this
                    // tick; with permission, the reader is built on the UI thread.
                    if (!manager.HasPermission(device))
                    { manager.RequestPermission(device, CurAct.mPermissionIntent); }
                    else CurAct.RunOnUiThread(() => CurAct.CreateReaderUsb(manager, device));
                }
            }
            catch (Exception e) { string s1 = e.Message; }
            // Reached after the catch as well, so the counter is released even when the tick
            // throws.
            Interlocked.Decrement(ref TmUsbSem);
        }
        /// <summary>
        /// Opens the reader on the chosen device unless one is already open, and records success in
        /// bit 0 of CardReader.
        /// </summary>
        public void CreateReaderUsb(UsbManager usbManager, UsbDevice device)
        {
            string s;
            bool b = false;
            // Marked -1 during the attempt; it is raised to 2 either because a reader is already
            // open or just before creation.
            UsbPermission = -1;
            try
            {
                if (AcsRd != null && AcsRd.UsbIsOpened)
                {
                    UsbPermission = 2;
                }
                if (UsbPermission != 2)
                {
                    if (usbManager == null)
                    {
                        usbManager = (UsbManager)GetSystemService(Context.UsbService);
                    }
                    // Set before the create call, so a failed or throwing attempt leaves it at 2,
                    // and TimerUSB_Tick won't retry until the device disappears and resets it to
                    // 0.
                    UsbPermission = 2;
                    s = AcsRd.CreateReaderUsb(usbManager, device);

                    // An empty string from the reader wrapper means success; any other text is
                    // shown after "Card:".
                    if (s.Length == 0)
                    {
                        CardReader |= 1;
                        b = true;
                    }
                    else
                    { NfcLabel("Card:" + s); }
                }
            }
            catch (Exception e)
            {
                s = e.Message;
                NfcLabel("Card:" + s);
            }

        }
        /// <summary>
        /// Builds a new service client for endpointadr, closing any previous one, and returns "" on
        /// success or the exception message on failure; it has to run before any service call is
        /// issued through datacli.
        /// </summary>
        private String InitializeDataClientService()
        {
            string er = "";
            try
            {
                EndPoint = new EndpointAddress(endpointadr);
                if (EndPoint == null)
                { return "Invalid service address"; }
                BasicHttpBinding b = CreateBasicHttp();

                if (datacli != null)
                { datacli.Close(); }
                datacli = new BusTicketsClient(b, EndPoint);
                // The handlers are attached to the fresh client, so calling this again doesn't
                // subscribe them twice on one instance.
                datacli.GetParamsCompleted += new EventHandler<GetParamsCompletedEventArgs>(GetParamsCompleted);
                datacli.GetTraseeCompleted += new EventHandler<GetTraseeCompletedEventArgs>(GetTraseeCompleted);
                datacli.GetLocalitatiCompleted += new EventHandler<GetLocalitatiCompletedEventArgs>(GetLocalitatiCompleted);
                datacli.GetTarifeCompleted += new EventHandler<GetTarifeCompletedEventArgs>(GetTarifeCompleted);

                datacli.SaveBileteCompleted += new EventHandler<SaveBileteCompletedEventArgs>(SaveBileteCompleted);
                datacli.GetTraseeCurseCompleted += new EventHandler<GetTraseeCurseCompletedEventArgs>(GetTraseeCurseCompleted);
                datacli.SaveGPSCompleted += new EventHandler<SaveGPSCompletedEventArgs>(UploadPozGPSCompleted);
                datacli.SaveCursaCompleted += new EventHandler<SaveCursaCompletedEventArgs>(UploadCursaCompleted);
                datacli.GetBlackAndWhiteCompleted += new EventHandler<GetBlackAndWhiteCompletedEventArgs>(GetBlackAndWhiteCompleted);
                datacli.SaveAbonamentCompleted += new EventHandler<SaveAbonamentCompletedEventArgs>(UploadAbonamenteCompleted);

                datacli.GetBiletFooterCompleted += new EventHandler<GetBiletFooterCompletedEventArgs>(GetBiletFooterCompleted);
                datacli.GetCalendarCurseCompleted += new EventHandler<GetCalendarCurseCompletedEventArgs>(GetCalendarCurseCompleted);

                datacli.SaveRapoZCompleted += new EventHandler<SaveRapoZCompletedEventArgs>(SaveRapoZCompleted);
            }
            catch (Exception e)
            {
                er = e.Message;
            }
            return er;
        }
        /// <summary>
        /// Builds the binding used by every service call.
        /// </summary>
        static BasicHttpBinding CreateBasicHttp()
        {
            BasicHttpBinding result = new BasicHttpBinding();
            result.Name = "basicHttpBinding";
            // Both size limits are set to int.MaxValue so that large table replies are not
            // rejected for size.
            result.MaxBufferSize = int.MaxValue;
            result.MaxReceivedMessageSize = Int32.MaxValue;
            // A single 90-second limit applies to send, open and receive.
            TimeSpan timeout = new TimeSpan(0, 0, 90);
            result.SendTimeout = timeout;
            result.OpenTimeout = timeout;
            result.ReceiveTimeout = timeout;
            return result;
        }
        /// <summary>
        /// Splits a line on tabs, trims each field and keeps empty fields: "A\t 5\t\t" gives "A",
        /// "5", "", "". A line with no tab gives one field, and a null line throws.
        /// </summary>
        List<String> LineToList(String s)
        {
            List<String> l = new List<String>();
            int pos;
            int indx = 0;
            pos = s.IndexOf('\t', indx);
            while (pos >= 0)
            {
                l.Add(s.Substring(indx, pos - indx).Trim());
                indx = pos + 1;
                pos = s.IndexOf('\t', indx);
            }
            l.Add(s.Substring(indx).Trim());
            return l;
        }
        /// <summary>
        /// Stores the discount and VAT parameters from the first reply line into Params; DataParams
        /// is set on every outcome, so it marks completion, not success, and DataErr tells the two
        /// apart.
        /// </summary>
        void GetParamsCompleted(object sender, GetParamsCompletedEventArgs args)
        {
            string er = null;
            if (args.Error != null)
            {
                er = args.Error.Message;
                // The inner exception's message is preferred because it usually carries the
                // transport cause.
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
                DataErr = er;
            }
            else
                if (args.Cancelled)
            {
                er = "Request was cancelled.";
                DataErr = er;
            }
            else
            {
                // er is reused to hold the reply text, not an error.
                er = args.Result;
                String s;
                StringReader sr = new StringReader(er);
                SqliteConnection dbConn = null;
                try
                {
                    dbConn = ConnOpen();
                    // Only the first line is read; an empty reply gives a null line, LineToList
                    // throws, and the message lands in DataErr.
                    List<String> val = LineToList(sr.ReadLine());
                    // No WHERE clause, so every row of Params receives these values.
                    s = "Update Params SET Disc1=@Disc1, Disc2=@Disc2, Disc3=@Disc3, CotaTVA=@CotaTVA";
                    // The CF column exists only from database version 23, and CF is set only when
                    // the reply has a fifth field.
                    if (versDB >= 23 && val.Count > 4)
                    {
                        s += ", CF=@CF";
                    }
                    SqliteCommand cmdUpDate = new SqliteCommand(s, dbConn);
                    cmdUpDate.CommandType = CommandType.Text;
                    // Converted with the current culture to Int16, so a value outside
                    // -32768..32767 throws and nothing is updated.
                    cmdUpDate.Parameters.Add("@Disc1", DbType.Int32).Value = Convert.ToInt16(val[0]);
                    cmdUpDate.Parameters.Add("@Disc2", DbType.Int32).Value = Convert.ToInt16(val[1]);
                    cmdUpDate.Parameters.Add("@Disc3", DbType.Int32).Value = Convert.ToInt16(val[2]);
                    // Parsed with the invariant culture, so "19.5" means 19.5 whatever the device
                    // locale.
                    cmdUpDate.Parameters.Add("@CotaTVA", DbType.Decimal).Value = Convert.ToDecimal(val[3], CultureInfo.InvariantCulture);
                    // ParamCF is updated in memory whenever a fifth field arrives, even on a
                    // database version where the column isn't written.
                    if (val.Count > 4) {
                        cmdUpDate.Parameters.Add("@CF", DbType.String).Value = val[4];
                        ParamCF = val[4];
                    }
                    cmdUpDate.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    DataErr = e.Message;
                }
                finally
                {
                    ConnClose(dbConn);
                    sr.Close();                    
                }
            }
            DataParams = true;
        }
        /// <summary>
        /// Replaces the whole Localitati table with the reply, one line per place: name, id,
        /// longitude, latitude.
        /// </summary>
        void GetLocalitatiCompleted(object sender, GetLocalitatiCompletedEventArgs args)
        {
            string er = null;
            if (args.Error != null)
            {
                er = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
                DataErr = er;
            }
            else
                                if (args.Cancelled)
            {
                er = "Request was cancelled.";
                DataErr = er;
            }
            else
            {
                String s;
                SqliteConnection dbConn = null;
                StringReader sr = null;
                try
                {
                    dbConn = ConnOpen();
                    // Deleting first means an empty reply leaves the table empty, and a bad line
                    // partway through leaves only the rows inserted before it.
                    SqliteCommand cmd1 = new SqliteCommand("Delete From Localitati", dbConn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.ExecuteNonQuery();

                    s = "Insert Into Localitati (Denumire, Id, Long, Lat) Values(@Denumire, @Id, @Long, @Lat)";
                    cmd1 = new SqliteCommand(s, dbConn);
                    cmd1.Parameters.Add("@Denumire", DbType.String);
                    cmd1.Parameters.Add("@Id", DbType.Int32);
                    cmd1.Parameters.Add("@Long", DbType.Double);
                    cmd1.Parameters.Add("@Lat", DbType.Double);

                    // One prepared command is reused, and only its parameter values change per
                    // line.
                    sr = new StringReader(args.Result);
                    s = sr.ReadLine();
                    while (s != null)
                    {
                        List<String> val = LineToList(s);

                        cmd1.Parameters["@Denumire"].Value = val[0];
                        // The parameter is Int32, but the value passes through Int16, so ids above
                        // 32767 throw.
                        cmd1.Parameters["@Id"].Value = Convert.ToInt16(val[1]);
                        // Coordinates use the invariant culture, so the decimal point is always
                        // '.'.
                        cmd1.Parameters["@Long"].Value = Convert.ToDouble(val[2], CultureInfo.InvariantCulture);
                        cmd1.Parameters["@Lat"].Value = Convert.ToDouble(val[3], CultureInfo.InvariantCulture);
                        cmd1.ExecuteNonQuery();
                        s = sr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    DataErr = e.Message;
                }
                finally
                {
                    ConnClose(dbConn);
                    if (sr != null) { sr.Close(); }
                }
            }
            DataLoc = true;
        }
        /// <summary>
        /// Replaces the whole Tarife table: route id, departure id, arrival id and price per line,
        /// following the same delete-then-insert pattern as the place table.
        /// </summary>
        void GetTarifeCompleted(object sender, GetTarifeCompletedEventArgs args)
        {
            string er = null;
            if (args.Error != null)
            {
                er = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
                DataErr = er;
            }
            else
                                if (args.Cancelled)
            {
                er = "Request was cancelled.";
                DataErr = er;
            }
            else
            {
                String s;
                SqliteConnection dbConn = null;
                StringReader sr = null;
                try
                {
                    dbConn = ConnOpen();
                    SqliteCommand cmd1 = new SqliteCommand("Delete From Tarife", dbConn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.ExecuteNonQuery();

                    s = "Insert Into Tarife (IdTras, IdPlec, IdSos, Pret) Values(@IdTras, @IdPlec, @IdSos, @Pret)";
                    cmd1 = new SqliteCommand(s, dbConn);
                    cmd1.Parameters.Add("@IdTras", DbType.Int32);
                    cmd1.Parameters.Add("@IdPlec", DbType.Int32);
                    cmd1.Parameters.Add("@IdSos", DbType.Int32);
                    cmd1.Parameters.Add("@Pret", DbType.Decimal);

                    sr = new StringReader(args.Result);
                    s = sr.ReadLine();
                    while (s != null)
                    {
                        List<String> val = LineToList(s);

                        // Ids pass through Int16, so each must lie within -32768..32767.
                        cmd1.Parameters["@IdTras"].Value = Convert.ToInt16(val[0]);
                        cmd1.Parameters["@IdPlec"].Value = Convert.ToInt16(val[1]);
                        cmd1.Parameters["@IdSos"].Value = Convert.ToInt16(val[2]);
                        // Prices use the invariant culture, so "12.50" parses the same on any
                        // locale.
                        cmd1.Parameters["@Pret"].Value = Convert.ToDecimal(val[3], CultureInfo.InvariantCulture);
                        cmd1.ExecuteNonQuery();
                        s = sr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    DataErr = e.Message;
                }
                finally
                {
                    ConnClose(dbConn);
                    if (sr != null) { sr.Close(); }
                }
            }
            DataTarife = true;
        }
        /// <summary>
        /// Stores the ticket footer text and pushes it to the database and the printer; unlike the
        /// other handlers, it sets no completion flag.
        /// </summary>
        void GetBiletFooterCompleted(object sender, GetBiletFooterCompletedEventArgs args)
        {
            string er = null;
            if (args.Error != null)
            {
                er = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
                // On a transport error, the message stays in the local er and DataErr is left
                // unchanged.
                return;
            }
            else
                                if (args.Cancelled)
            {
                DataErr = "Request was cancelled." ;
                return;
            }
            else
            {
                BiletFooter = args.Result;
                // Runs on whatever thread raised the completion event, and may block there for up
                // to about 8 seconds while waiting for the printer.
                UpdateParamsBiletFooter();
            }
        }

        /// <summary>
        /// Saves BiletFooter into Params and then sends it to the printer as command 118.
        /// </summary>
        void UpdateParamsBiletFooter()
        {
            string er;
            SqliteConnection dbConn = null;
            try
            {
                dbConn = ConnOpen();
                SqliteCommand cmd1 = dbConn.CreateCommand();
                cmd1.CommandText = "Update Params SET BiletFooter=@s";
                cmd1.CommandType = CommandType.Text;
                object so;
                // An empty footer is stored as NULL rather than as an empty string.
                if (BiletFooter.Length > 0)
                { so = BiletFooter; }
                else { so = DBNull.Value; }
                cmd1.Parameters.Add("@s", DbType.String).Value = so;
                cmd1.ExecuteNonQuery();
                
                String strBu = BiletFooter + "\n\n\n\n\n";
                byte[] data;
                // ASCII encoding turns every non-ASCII character into '?'.
                data = ASCIIEncoding.ASCII.GetBytes(strBu);
                DateTime dt = DateTime.Now;
                // Polls every 100 ms while another command is in flight; once more than 8 seconds
                // have passed, it shows a message and returns without sending, although the
                // database update has already been made.
                while (NrComSent != 0) // printerul este folosit deja de alta comanda
                {
                    Thread.Sleep(100);
                    double f = (DateTime.Now - dt).TotalSeconds;
                    if (f > 8)
                    {
                        RunOnUiThread(()=>{MsgBox("Casa este ocupata, repetati operatia.");});
                        return;
                    }
                }
                er = SendComanda(118, ref data, true);
            }
            catch (Exception e)
            {
                er = e.Message;
            }
            finally
            {
                ConnClose(dbConn);
            }
        }

        /// <summary>
        /// Rebuilds Parteneri and BlackList from the reply; field 0 chooses the table, field 1 is
        /// the blacklist id and field 2 is the CF value.
        /// </summary>
        void GetBlackAndWhiteCompleted(object sender, GetBlackAndWhiteCompletedEventArgs args)
        {
            string er = null;
            // Only cancellation reaches DataErr here; transport and parsing errors stay in the
            // local er.
            if (args.Error != null)
            {
                er = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
            }
            else
                                if (args.Cancelled)
            {
                DataErr="Request was cancelled.";
            }
            else
            {
                String s;
                SqliteConnection dbConn = null;
                StringReader sr = null;
                try
                {
                    dbConn = ConnOpen();

                    SqliteCommand cmd1 = new SqliteCommand("Delete From Parteneri", dbConn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.ExecuteNonQuery();
                    cmd1 = new SqliteCommand("Delete From BlackList", dbConn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.ExecuteNonQuery();

                    cmd1 = new SqliteCommand("Insert Into BlackList (Id, CF) Values(@Id, @CF)", dbConn);
                    cmd1.Parameters.Add("@Id", DbType.Int32);
                    cmd1.Parameters.Add("@CF", DbType.String);

                    SqliteCommand cmd3 = new SqliteCommand("Insert Into Parteneri (CF) Values(@CF)", dbConn);
                    cmd3.Parameters.Add("@CF", DbType.String);

                    sr = new StringReader(args.Result);
                    s = sr.ReadLine();
                    object dbNull = DBNull.Value;
                    while (s != null)
                    {
                        List<String> val = LineToList(s);
                        // Rows with 0 in field 0 go to Parteneri, and field 1 is ignored for them;
                        // any other value adds a BlackList row.
                        if (Convert.ToInt16(val[0]) == 0)
                        {
                            // A blank CF is stored as NULL, so "  " and "" both become NULL.
                            cmd3.Parameters["@CF"].Value = (val[2].Trim() == "" ? dbNull : val[2].Trim());
                            cmd3.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd1.Parameters["@Id"].Value = Convert.ToInt32(val[1]);
                            cmd1.Parameters["@CF"].Value = (val[2].Trim() == "" ? dbNull : val[2].Trim());
                            cmd1.ExecuteNonQuery();
                        }
                        s = sr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    er = e.Message;
                }
                finally
                {
                    ConnClose(dbConn);
                    if (sr != null) { sr.Close(); }
                }
            }
            // Counts Uploading down but never below zero: 2 becomes 1, and 0 stays 0.
            if (Uploading > 0)
            { Interlocked.Exchange(ref Uploading, Uploading - 1); }
            DataBlackAndWhite = true;
        }

        /// <summary>
        /// Replaces the Trasee table: id, name, optional route id and a byte day value per line.
        /// </summary>
        void GetTraseeCompleted(object sender, GetTraseeCompletedEventArgs args)
        {
            string er = null;
            if (args.Error != null)
            {
                er = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
                DataErr = er;
            }
            else
                if (args.Cancelled)
            {
                er = "Request was cancelled.";
                DataErr = er;
            }
            else
            {
                String s;
                SqliteConnection dbConn = null;
                StringReader sr = null;
                try
                {
                    dbConn = ConnOpen();
                    SqliteCommand cmd1 = new SqliteCommand("Delete From Trasee", dbConn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.ExecuteNonQuery();

                    s = "Insert Into Trasee (Id, Denumire, IdTras, CareZi) Values(@Id, @Denumire, @IdTras, @CareZi)";
                    cmd1 = new SqliteCommand(s, dbConn);
                    cmd1.Parameters.Add("@Id", DbType.Int32);
                    cmd1.Parameters.Add("@Denumire", DbType.String);
                    cmd1.Parameters.Add("@IdTras", DbType.Int32);
                    cmd1.Parameters.Add("@CareZi", DbType.Byte);

                    sr = new StringReader(args.Result);
                    s = sr.ReadLine();
                    while (s != null)
                    {
                        List<String> val = LineToList(s);

                        cmd1.Parameters["@Id"].Value = Convert.ToInt16(val[0]);
                        cmd1.Parameters["@Denumire"].Value = val[1];
                        // A blank route id is stored as NULL instead of failing to parse.
                        if (val[2].Trim() != "") { cmd1.Parameters["@IdTras"].Value = Convert.ToInt32(val[2]); }
                        else { cmd1.Parameters["@IdTras"].Value = DBNull.Value; }
                        // Convert.ToByte accepts only 0..255, and anything else aborts the rest of
                        // the import.
                        cmd1.Parameters["@CareZi"].Value = Convert.ToByte(val[3]);
                        cmd1.ExecuteNonQuery();
                        s = sr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    DataErr = e.Message;
                }
                finally
                {
                    ConnClose(dbConn);
                    if (sr != null) { sr.Close(); }
                }
            }
            DataTrasee = true;
        }

        /// <summary>
        /// Reloads CalendarCurse and stamps Params.DataCalendar with the current time; if
        /// GetCurTime reports an error, the tables are left untouched, and errors are kept in the
        /// local er rather than DataErr.
        /// </summary>
        void GetCalendarCurseCompleted(object sender, GetCalendarCurseCompletedEventArgs args)
        {
            string er = "";
            DateTime dtut = GetCurTime(ref er);
            if (args.Error != null)
            {
                er = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    er = args.Error.InnerException.Message;
            }
            else
                                if (args.Cancelled)
            {
                er = "Request was cancelled.";
            }
            else
            if (er.Length <= 0)
            {
                String s;
                SqliteConnection dbConn = null;
                StringReader sr = null;
                try
                {
                    // The base for every stored time: values are seconds since this 1970 date, so
                    // a whole day is 86400.
                    DateTime dt = new DateTime(1970, 1, 1);
                    
                    dbConn = ConnOpen();
                    SqliteCommand cmd1 = new SqliteCommand("Delete From CalendarCurse", dbConn);
                    cmd1.CommandType = CommandType.Text;
                    cmd1.ExecuteNonQuery();
                    // The same command is reused with new text; without a WHERE clause, every
                    // Params row gets the timestamp.
                    cmd1.CommandText = "Update Params SET DataCalendar = @d";
                    // TotalSeconds is a double, so the fraction of a second in the current time is
                    // kept.
                    cmd1.Parameters.AddWithValue("@d", (dtut- dt).TotalSeconds);
                    cmd1.ExecuteNonQuery();

                    s = "Insert Into CalendarCurse (Data, SL, CS) Values(@Data, @SL, @CS)";
                    cmd1 = new SqliteCommand(s, dbConn);
                    cmd1.Parameters.Add("@Data", DbType.Double);
                    cmd1.Parameters.Add("@SL", DbType.Byte);
                    cmd1.Parameters.Add("@CS", DbType.Byte);

                    sr = new StringReader(args.Result);
                    s = sr.ReadLine();
                    while (s != null)
                    {
                        List<String> val = LineToList(s);
                        // The year is 2000 plus field 0, and fields 1 and 2 are the month and the
                        // day; an invalid combination throws and ends the import.
                        dtut = new DateTime(2000 + Convert.ToInt32(val[0]), Convert.ToInt32(val[1]), Convert.ToInt32(val[2]));
                        // Each calendar date is stored at midnight, so its Data value is a
                        // multiple of 86400.
                        cmd1.Parameters["@Data"].Value = (dtut - dt).TotalSeconds;
                        
                        // Blank SL or CS fields become NULL, and nonblank ones must fit in a byte.
                        if (val[3].Trim() != "") { cmd1.Parameters["@SL"].Value = Convert.ToByte(val[3]); }
                        else { cmd1.Parameters["@SL"].Value = DBNull.Value; }

                        if (val[4].Trim() != "") { cmd1.Parameters["@CS"].Value = Convert.ToByte(val[4]); }
                        else { cmd1.Parameters["@CS"].Value = DBNull.Value; }
                        cmd1.ExecuteNonQuery();
                        s = sr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    er = e.Message;
                }
                finally
                {
                    ConnClose(dbConn);
                    if (sr != null) { sr.Close(); }
                }
            }
            // Reset on every outcome, including errors and cancellation, before the completion
            // flag is raised.
            CalCurseTimePeriod = 4860;
            if (Uploading > 0)
            { Interlocked.Exchange(ref Uploading, Uploading - 1); }            
            DataCalendarCurse = true;
        }
    }
}
