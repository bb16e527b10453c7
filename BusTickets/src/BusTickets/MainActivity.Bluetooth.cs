/*
 * Holds the activity's shared static state and drives the Bluetooth smart-card reader, plus a few
 * helpers for the print button, progress overlay, a route-trip download and USB permission
 * replies. A scan starts from the button through TimerBlueScan, which lets one caller in at a time
 * and spaces scans at least 2.5 seconds apart. BlueScanning then runs an LE scan for up to about
 * seven seconds, and BlueScan flags a device whose name ends with BlueSN; after that a GATT
 * connection is opened. On connect, GattReaderCallback asks the reader manager to detect the
 * reader. ReaderDetectionListener hooks the listeners and starts a 400 ms authentication timer;
 * success leads to an escape command, then card power-on, then card-status updates on the UI
 * thread. BlueDevFoundSem guards the found flags and BlueDevAuthSem guards the reader and timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Timers;
using System.Diagnostics;
using System.Data;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Locations;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Hardware.Usb;
using Android.Bluetooth;
using Android.Content.PM;

using Mono.Data.Sqlite;
using Com.Ralnono.Bluetooth;
using Com.Ralnono.Smartcard;


namespace BusTickets
{
    public partial class MainActivity : Activity, ILocationListener
    {
        private int versDB = 23;

        private string token = "API_TOKEN_PLACEHOLDER";
        private string UriApi = "http://cloud.ticketing.example/cashregister/api/transportation/";

        static private string Controlor = "Nu";
        static private string configStatus = "";
        static private string endpointadr = "";
        static private string dbname = "";
        static private string dbnamelocal = "";
        static private string endpointuser = "";
        static private string endpointpwd = "";

        static private string TcpIP = "";
        static private int TcpPort = 0;

        static private string IdBiletFooter = "";
        static public string TimerAb = "";
        static public string Text95 = "";

        private static int CommStatus = 0;
        static private bool TcpCliClose = false;
        static byte[] CliBuf = new byte[0];
        static byte[] RecBuf = new byte[0];
        static private string TcpServErr = "";
        static private string TcpSendErr = "";
        static private int CRCWiFi = 0;
        static int CliBufLen = 0;
        static private int NrComSent = 0;
        static private int FirstPing = 6;
        static int PrintBonSem = 0;
        static int PingCmd = 98;

        static private byte[] bstare = new byte[8];

        static private int TmUsbSem = 0;

        static int UsbPermission = 0;
        static string ACTION_USB_PERMISSION = "com.android.example.USB_PERMISSION";

        static int CardReader = 0;

        // Blue >
        static private string BlueSN = "";

        /// <summary>
        /// Stays null until set elsewhere; btBlueScan_click and TimerBlueScan return at once while
        /// it is null or BlueSN is empty.
        /// </summary>
        static private BluetoothAdapter mBluetoothAdapter = null;

        /// <summary>
        /// While true, BlueCardStatusChanged does not forward card changes to CardStateChanged.
        /// </summary>
        static private bool CardMsgBox = false;

        /// <summary>
        /// A 0/1 flag taken with Interlocked.CompareExchange in BlueCardStatusChanged, so only one
        /// card-state handling runs at a time; a change that arrives while it is 1 is dropped.
        /// </summary>
        static private int NfcSem = 0;
        static private int NfcPrevState = -1;
        
        static private int IdGrup = -1;
        static private int IdGrupLocal = -1;
        static private bool IdGrupFirst = true;
        static private string IdGrupConfig = "";

        static private bool CallTraseuCursaDeschisa = false;

        static private decimal CotaTVA = -1;
        static private string textCotaTVA = "";
        static private string CIF = "";
        static private string textCIF = "";
        static private string ParamCF = "";

        static private string NumeSofer = "";
        static private string textSofText = "Sofer = ?";
        static private int IdSof = -1;
        static private string NumeSoferLocal = "";
        static private int IdSofLocal = -1;
        public static List<User> Soferi = new List<User>();
        public static List<CasaMarcat> CaseMarcat = new List<CasaMarcat>();
        public static string SerieCasa = "";
        static private string textSerieCasa = "Serie Casa = ?";
        static string BiletFooter = "";

        static private string Err99 = "";
        
        private static int DataDown = 0;
        static private char DataDownW = '|';
        static private bool DataParams = false;
        static private bool DataTrasee = false;
        /// <summary>
        /// Set by GetTraseeCurseCompleted when it finishes, whether the import worked or not;
        /// DataErr tells the two apart.
        /// </summary>
        static private bool DataTraseeCurse = false;
        static private bool DataCalendarCurse = false;
        static private bool DataBlackAndWhite = false;
        static private bool DataLoc = false;
        static private bool DataTarife = false;
        /// <summary>
        /// Last download error message; GetTraseeCurseCompleted overwrites it on each failure.
        /// </summary>
        static private string DataErr = "";

        static private string DbFilePath = "";

        static List<Traseu> Trasee = new List<Traseu>();
        static List<Localitate> Localitati = new List<Localitate>();
        static List<Localitate> LocTraseu = new List<Localitate>();
        static List<Tarif> Tarife = new List<Tarif>();

        static private int IdLocal = -1;
        static List<Localitate> LocPlecare = new List<Localitate>();
        static int IdTrasb = -1;
        static int IdTras = -1;
        static private string OraPlecCursa = "";

        static private int LastIdLoc = -1;

        static private int Disc1 = 0;
        static private int Disc2 = 0;
        static private int Disc3 = 0;
        static private int DiscCur = -1;

        static private int spinTi = -1;
        static private int spinPi = -1;
        static private int spinSi = -1;
        static private int spinCi = -1;

        private class BileteSos
        {
            public int IdSos;
            public int Nr;
            public BileteSos(int pIds, int pNr){ IdSos = pIds; Nr = pNr; }
        };

        static private int clickBon = 0;
        static private int PreIdPlec = -1;
        static private int PreIdSos = -1;

        static private bool localclick = false;
        
        static string NrCalBilet = "1";
        static private byte Cant = 1;
        static private byte Data49Z = 0xff;

        private static int Uploading = 0;
        private static int InNotUploaded = 0;
        private static bool FirstUpload = true;
        private static bool FirstUpload2 = true;
        private static bool FirstUpload3 = true;
        private static bool FirstUpload4 = true;
        private static bool FirstUpload5 = true;
        private static bool FirstUpload1 = true;
        private static int CalCurseTimePeriod = 40;

        private static bool lastLocation = false;
        private static bool locationManagerReq = false;
        private static string _locationProvider = "";
        private static int LocSem = 0;
        private static bool prevGPS = false;
        private static int LocTimerTicks = 0;
        private static bool CursaStarted = false;

        static bool lastcrc = true;
        static int csocknum = 0;
        static int csockDnum = 0;
        static int sendanum = 0;
        static int netnum = 0;

        static private int ScreenInc = 0;

        // Blue >
        static private string BlueDevName = "";
        static private string BlueDevAddress = "";
        // -1 - eroare
        // 0 - card negasit
        // 1 - card gasit
        // 2 - card inserat
        static private int BlueCardStatus = -1;
        // Blue <
        static private bool BlueDevFound = false;
        /// <summary>
        /// Set by the scan callback on the first matching name in the current scan and cleared at
        /// the start of each BlueScanning, so it means "seen in this scan", unlike BlueDevFound,
        /// which means connected and detected.
        /// </summary>
        static private bool BlueDevFound1 = false;
        /// <summary>
        /// Set by a successful authentication and cleared on GATT disconnect; once true, the next
        /// BlueAuthenticate tick stops the retry timer.
        /// </summary>
        static private bool BlueDevAuthenticated = false;
        /// <summary>
        /// Set when the user asks to disconnect; BlueScanning then reconnects the existing GATT
        /// object instead of building a new one, unless the scan found a different address, which
        /// clears it.
        /// </summary>
        static private bool BlueDevDisconnecting = false;
        static private BluetoothDevice BlueDevice = null;
        static private BluetoothGatt BlueDeviceGatt = null;
        static private BluetoothReader BlueDevReader = null;
        /// <summary>
        /// 0/1 entry guard for TimerBlueScan, so overlapping calls never run two scans.
        /// </summary>
        static private int TimerBlueScanSem = 0;
        /// <summary>
        /// Created once on the first connection and handed to the reader manager again on each
        /// later connect.
        /// </summary>
        static private ReaderDetectionListener rdDetect = null;

        private void DisableButPrintBon()
        {
            // Disables the print button and paints it red so the blocked state is visible.
            Button butPrintBon = FindViewById<Button>(Resource.Id.butPrintBon);
            butPrintBon.Enabled = false;
            butPrintBon.SetBackgroundColor(Color.Red);
            return;
        }

        private void TiparesteBonBusy()
        {
            // Same message as TiparesteBonBusyRelease; the two differ only in the flag passed to
            // TiparesteBonEnd (false here, true there).
            TiparesteBonEnd("Canal comunicatie ocupat.", false);
        }

        private void TiparesteBonBusyRelease()
        {
            TiparesteBonEnd("Canal comunicatie ocupat.", true);
        }

        private void TiparesteBonReplyError()
        {
            TiparesteBonEnd("Eroare raspuns casa la comanda tiparire bon.", true);
        }

        private void GetTraseeCurseCompleted(object sender, GetTraseeCurseCompletedEventArgs args)
        {
            string sret = null;

            // For a failed request the inner exception's message is preferred when there is one,
            // because it usually names the real cause.
            if (args.Error != null)
            {
                sret = args.Error.Message;
                if (args.Error.InnerException != null && args.Error.InnerException.Message != null)
                    sret = args.Error.InnerException.Message;
                DataErr = sret;
            }
            else if (args.Cancelled)
            {
                sret = "Request was cancelled.";
                DataErr = sret;
            }
            else
            {
                string s;
                SqliteConnection dbconn = null;
                StringReader sr = null;
                SqliteCommand cw;
                try
                {
                    dbconn = ConnOpen();
                    // The whole TraseeCurse table is cleared before the reply rows go in, so after
                    // a good run it holds exactly the downloaded rows. The delete and inserts are
                    // separate commands here, so an exception part way leaves only the rows
                    // inserted before it.
                    SqliteCommand cDel = new SqliteCommand("Delete From TraseeCurse", dbconn);
                    cDel.CommandType = CommandType.Text;
                    cDel.ExecuteNonQuery();
                    s = "Insert Into TraseeCurse (IdT, OraPlec, OraSos, Obs, Km, LV, SL, CS) Values(@IdT, @OraPlec, @OraSos, @Obs, @Km, @LV, @SL, @CS)";
                    // One prepared command is reused for every line; only parameter values change
                    // per row.
                    cw = new SqliteCommand(s, dbconn);
                    cw.Parameters.Add("@IdT", DbType.Int16);
                    cw.Parameters.Add("@OraPlec", DbType.String);
                    cw.Parameters.Add("@OraSos", DbType.String);
                    cw.Parameters.Add("@Obs", DbType.String);
                    cw.Parameters.Add("@Km", DbType.Double);
                    cw.Parameters.Add("@LV", DbType.Byte);
                    cw.Parameters.Add("@SL", DbType.Byte);
                    cw.Parameters.Add("@CS", DbType.Byte);
                    // The result is text with one record per line, split by LineToList into fields
                    // in the order shown below.
                    sr = new StringReader(args.Result);
                    s = sr.ReadLine();
                    // IdT,OraPlec,OraSos,Obs,Km,LV,SL,CS
                    while (s != null)
                    {
                        List<string> ls = LineToList(s);
                        cw.Parameters["@IdT"].Value = Convert.ToInt16(ls[0]);
                        cw.Parameters["@OraPlec"].Value = ls[1];
                        // A blank or whitespace-only field is stored as NULL rather than an empty
                        // string or zero; the same rule applies to each optional column below.
                        if (ls[2].Trim() != "")
                            cw.Parameters["@OraSos"].Value = ls[2];
                        else
                            cw.Parameters["@OraSos"].Value = System.DBNull.Value;
                        if (ls[3].Trim() != "")
                            cw.Parameters["@Obs"].Value = ls[3];
                        else
                            cw.Parameters["@Obs"].Value = System.DBNull.Value;
                        if (ls[4].Trim() != "")
                            cw.Parameters["@Km"].Value = Convert.ToDouble(ls[4], CultureInfo.InvariantCulture);
                        else
                            cw.Parameters["@Km"].Value = System.DBNull.Value;
                        if (ls[5].Trim() != "")
                            cw.Parameters["@LV"].Value = Convert.ToByte(ls[5]);
                        else
                            cw.Parameters["@LV"].Value = System.DBNull.Value;
                        if (ls[6].Trim() != "")
                            cw.Parameters["@SL"].Value = Convert.ToByte(ls[6]);
                        else
                            cw.Parameters["@SL"].Value = System.DBNull.Value;
                        if (ls[7].Trim() != "")
                            cw.Parameters["@CS"].Value = Convert.ToByte(ls[7]);
                        else
                            cw.Parameters["@CS"].Value = System.DBNull.Value;
                        // A non-numeric IdT or an out-of-range byte field throws here, which ends
                        // the loop and is reported through DataErr.
                        cw.ExecuteNonQuery();
                        s = sr.ReadLine();
                    }
                }
                catch (System.Exception ex)
                {
                    sret = ex.Message;
                    DataErr = sret;
                }
                finally
                {
                    ConnClose(dbconn);
                    if (sr != null)
                        sr.Close();
                }
            }
            // Runs on every path, including errors and cancellation, so whatever waits on this
            // flag is never left hanging.
            DataTraseeCurse = true;
        }

        private void ShowProgress(float p)
        {
            FrameLayout FrMain = FindViewById<FrameLayout>(Resource.Id.FrMain);
            LinearLayout ShowProg = FindViewById<LinearLayout>(Resource.Id.ShowProg);
            LinearLayout ShowProgTrLocked = FindViewById<LinearLayout>(Resource.Id.ShowProgTrLocked);
            // A negative value hides the bar frame and shows the two other layouts instead;
            // MyReadCardProgress sends -1 when reading stops.
            if (p < 0)
            {
                FrMain.Visibility = ViewStates.Gone;
                ShowProg.Visibility = ViewStates.Visible;
                ShowProgTrLocked.Visibility = ViewStates.Visible;
                return;
            }
            ShowProg.Visibility = ViewStates.Gone;
            ShowProgTrLocked.Visibility = ViewStates.Gone;
            ProgressBar ub = FindViewById<ProgressBar>(Resource.Id.pb);
            // Values of 1 or more are pinned to 100, and smaller ones are truncated: 0.376 gives a
            // bar of 37 while the "{0:0%}" label rounds to 38%.
            if (p >= 1)
                ub.Progress = 100;
            else
                ub.Progress = (int)(p * 100);
            (FindViewById<TextView>(Resource.Id.tPb)).Text = String.Format("{0:0%}", p);
            FrMain.Visibility = ViewStates.Visible;
        }

        void ForceDownload()
        {
            CheckDownload(true);
        }

        // Blue >
        private async void btBlueScan_click(object sender, EventArgs e)
        {
            if (BlueSN.Length == 0 || mBluetoothAdapter == null)
                return;
            var FabBtDev = FindViewById<ImageButton>(Resource.Id.FabBtDev);
            // When a reader is already connected, the tap means disconnect. BlueDevDisconnecting
            // keeps repeated taps from calling Disconnect again before the callback reports it.
            if (BlueDevFound)
            {
                if (BlueDeviceGatt != null && !BlueDevDisconnecting)
                {
                    BlueDevDisconnecting = true;
                    BlueDeviceGatt.Disconnect();
                    FabBtDev.SetImageResource(Resource.Drawable.bluedisc);
                }
                return;
            }
            // Disabled here and enabled again on the UI thread at the end of TimerBlueScan,
            // whether a scan ran or not.
            FabBtDev.Enabled = false;
            await TimerBlueScan();
        }

        private static async Task TimerBlueScan()
        {
            if (BlueSN.Length == 0 || mBluetoothAdapter == null)
                return;
            // Only the caller that moves the guard from 0 to 1 scans; others fall through to
            // re-enable the button.
            if (Interlocked.CompareExchange(ref TimerBlueScanSem, 1, 0) == 0)
            {
                BlueDevFoundSem.WaitOne();
                // A scan runs only when nothing is connected and at least 2500 ms have passed
                // since the end of the last scan. LastBlueScan is stamped after BlueScanning
                // returns, so the gap is measured from a scan's end.
                if (!BlueDevFound && (DateTime.Now - LastBlueScan).TotalMilliseconds >= 2500)
                {
                    // The semaphore is released before awaiting the scan, because the scan
                    // callback and the polling loop need to take it.
                    BlueDevFoundSem.Release();
                    await BlueScanning();
                    LastBlueScan = DateTime.Now;
                }
                else
                    BlueDevFoundSem.Release();
                Interlocked.Exchange(ref TimerBlueScanSem, 0);
            }
            CurActv.RunOnUiThread(delegate
            {
                CurActv.FindViewById<ImageButton>(Resource.Id.FabBtDev).Enabled = true;
            });
        }

        private static async Task BlueScanning()
        {
            CurActv.RunOnUiThread(delegate { CurActv.ShowBlueScanProgress(true); });
            // Cleared so that only a match from this scan counts.
            BlueDevFound1 = false;
            mBluetoothAdapter.StartLeScan(bsCallback);
            DateTime t = DateTime.Now;
            // Polls every 400 ms for about seven seconds, leaving early once the callback flags a
            // match or a connection appears.
            while ((DateTime.Now - t).TotalSeconds <= 7)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(400));
                BlueDevFoundSem.WaitOne();
                if (BlueDevFound || BlueDevFound1)
                {
                    BlueDevFoundSem.Release();
                    break;
                }
                BlueDevFoundSem.Release();
            }
            // The scan is stopped on every path out of the loop, including a timeout with no
            // match.
            mBluetoothAdapter.StopLeScan(bsCallback);
            // A GATT connection is made only for a fresh match while nothing is connected yet.
            if (BlueDevFound1 && !BlueDevFound)
            {
                // After a user disconnect to the same address, the old GATT object is reconnected
                // instead of opening a second one.
                if (BlueDevDisconnecting && BlueDeviceGatt != null)
                    BlueDeviceGatt.Connect();
                else
                {
                    // Any earlier GATT is disconnected before the new one replaces it. Callbacks
                    // from the old one are ignored later because their address no longer matches
                    // BlueDevAddress.
                    if (BlueDeviceGatt != null)
                        BlueDeviceGatt.Disconnect();
                    BlueDevice = mBluetoothAdapter.GetRemoteDevice(BlueDevAddress);
                    // Passes false for automatic connect, so the connection is attempted directly,
                    // and GattReaderCallback receives its state changes.
                    BlueDeviceGatt = BlueDevice.ConnectGatt(CurActv, false, new GattReaderCallback());
                }
            }
            CurActv.RunOnUiThread(delegate { CurActv.ShowBlueScanProgress(false); });
        }

        private void ShowBlueScanProgress(bool b)
        {
            ProgressBar pbBlueScan = CurActv.FindViewById<ProgressBar>(Resource.Id.pbBlueScan);
            ImageButton FabBtDev = FindViewById<ImageButton>(Resource.Id.FabBtDev);
            // While scanning, the spinner takes the button's place.
            if (b)
            {
                pbBlueScan.Visibility = ViewStates.Visible;
                FabBtDev.Visibility = ViewStates.Gone;
                return;
            }
            pbBlueScan.Visibility = ViewStates.Gone;
            // The plain icon is restored only when nothing is connected, so the connected icon set
            // by GattReaderCallback is kept.
            if (!BlueDevFound)
                FabBtDev.SetImageResource(Resource.Drawable.blue);
            FabBtDev.Visibility = ViewStates.Visible;
        }

        private void BlueAuthenticate(object sender, ElapsedEventArgs e)
        {
            BlueDevAuthSem.WaitOne();
            // The retry timer stops itself once the reader is gone, the device is no longer found,
            // or authentication has succeeded, and lets go of TimerBlueAuth before the semaphore,
            // so a reader detected meanwhile starts a new timer.
            if (BlueDevReader == null || !BlueDevFound || BlueDevAuthenticated)
            {
                ((System.Timers.Timer)sender).Enabled = false;
                ((System.Timers.Timer)sender).Dispose();
                TimerBlueAuth = null;
                BlueDevAuthSem.Release();
                return;
            }
            // The key is passed as it stands; each timer tick makes one attempt.
            byte[] authKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            try
            {
                // The result arrives later through AuthenticationCompleteListener, which sets
                // BlueDevAuthenticated so the next tick stops the timer. A thrown exception is
                // swallowed and the next tick simply retries.
                BlueDevReader.Authenticate(authKey);
            }
            catch (System.Exception) { }
            BlueDevAuthSem.Release();
        }

        class BlueScan : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
        {
            /// <summary>
            /// Runs on a Bluetooth thread for each advertisement seen while the scan is active.
            /// </summary>
            public void OnLeScan(BluetoothDevice pDevice, int rssi, byte[] scanRecord)
            {
                BlueDevFoundSem.WaitOne();
                // Results are ignored once a reader is connected or while the activity is
                // inactive.
                if (BlueDevFound || !CurActvActive)
                {
                    BlueDevFoundSem.Release();
                    return;
                }
                BlueDevFoundSem.Release();
                try
                {
                    // Matches by name suffix, so with BlueSN "1234" a device named "Reader-1234"
                    // qualifies. Only the first match in a scan is taken, and a device with no
                    // name throws inside the try and is skipped.
                    if (pDevice.Name.EndsWith(BlueSN) && !BlueDevFound1)
                    {
                        BlueDevFound1 = true;
                        BlueDevName = pDevice.Name;
                        // A different address clears BlueDevDisconnecting, so BlueScanning opens a
                        // new GATT connection instead of reconnecting the old one.
                        if (string.Compare(BlueDevAddress, pDevice.Address) != 0)
                        {
                            BlueDevAddress = pDevice.Address;
                            BlueDevDisconnecting = false;
                        }
                    }
                }
                catch (System.Exception) { }
            }
        }

        class ReaderDetectionListener : Java.Lang.Object, BluetoothReaderManager.IOnReaderDetectionListener
        {
            public void OnReaderDetection(BluetoothReader reader)
            {
                // A second detection of the current reader is ignored, so listeners are not
                // registered twice and no extra timer starts.
                if (reader == BlueDevReader)
                    return;
                // Notifications and the five listeners are set before the reader is published, so
                // no event from it goes unhandled.
                reader.EnableNotification(true);

                reader.SetOnAuthenticationCompleteListener(new AuthenticationCompleteListener());
                reader.SetOnEscapeResponseAvailableListener(new EscapeResponseAvailableListener());
                reader.SetOnAtrAvailableListener(new OnAtrAvailableListener());
                reader.SetOnCardStatusChangeListener(new OnCardStatusChangeListener());
                reader.SetOnCardStatusAvailableListener(new OnCardStatusAvailableListener());

                // Taken so this check and BlueAuthenticate's clearing of TimerBlueAuth never
                // interleave; a new timer is made only when none is running.
                BlueDevAuthSem.WaitOne();
                BlueDevReader = reader;
                if (TimerBlueAuth == null)
                {
                    TimerBlueAuth = new System.Timers.Timer();
                    TimerBlueAuth.Interval = 400;
                    TimerBlueAuth.Elapsed += new ElapsedEventHandler(CurActv.BlueAuthenticate);
                    TimerBlueAuth.Enabled = true;
                    TimerBlueAuth.Start();
                }
                BlueDevAuthSem.Release();
            }
        }
        class GattReaderCallback : BluetoothReaderGattCallback
        {
            public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
            {
                base.OnConnectionStateChange(gatt, status, newState);
                // Snapshot of the found flag, so the icon is updated only when this callback
                // changes it.
                bool t = BlueDevFound;
                // Drops events from an older GATT object whose device is no longer the chosen
                // address.
                if (BlueDevAddress != gatt.Device.Address)
                    return;
                switch (newState)
                {
                    case ProfileState.Connected:
                        if (mBluetoothReaderManager != null)
                        {
                            if (rdDetect == null)
                                rdDetect = new ReaderDetectionListener();
                            mBluetoothReaderManager.SetOnReaderDetectionListener(rdDetect);
                            // The reader counts as found only when the manager accepts detection
                            // on this connection; detection then arrives through
                            // ReaderDetectionListener.
                            if (mBluetoothReaderManager.DetectReader(gatt, this))
                            {
                                BlueDevFoundSem.WaitOne();
                                BlueDevFound = true;
                                BlueDevDisconnecting = false;
                                BlueDevFoundSem.Release();                                
                            }
                        } 
                        break;
                    case ProfileState.Disconnected:
                        // Status goes back to the error value until the reader reports again.
                        BlueCardStatus = -1;
                        // Taking and at once releasing the semaphore waits out any authentication
                        // tick in progress before the authenticated flag is cleared.
                        BlueDevAuthSem.WaitOne();
                        BlueDevAuthSem.Release();
                        BlueDevAuthenticated = false;
                        BlueDevFoundSem.WaitOne();
                        BlueDevFound = false;
                        BlueDevFoundSem.Release();
                        // Passing null unregisters the Bluetooth reader, so card operations no
                        // longer reach it.
                        AcsRd.CreateReaderBlue(null);
                        break;
                    default:
                        break;
                }
                // Icon changes are posted to the UI thread because this callback runs on a
                // Bluetooth thread.
                if(t != BlueDevFound)
                    CurActv.RunOnUiThread(delegate
                    {
                        var FabBtDev = CurActv.FindViewById<ImageButton>(Resource.Id.FabBtDev);
                        if (BlueDevFound)
                            FabBtDev.SetImageResource(Resource.Drawable.blue_conn);
                        else
                            FabBtDev.SetImageResource(Resource.Drawable.blue);
                    });
            }

            public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
            {
                base.OnServicesDiscovered(gatt, status);
            }

        }
        class AuthenticationCompleteListener : Java.Lang.Object, BluetoothReader.IOnAuthenticationCompleteListener
        {
            public void OnAuthenticationComplete(BluetoothReader bluetoothReader, int errorCode)
            {
                // Zero is the only code treated as success; other codes leave the flag false, and
                // the timer keeps retrying.
                if (errorCode == 0)
                {
                    BlueDevAuthenticated = true;
                    // Registers the authenticated reader, then sends the escape command as bytes
                    // given as they stand; its reply drives EscapeResponseAvailableListener.
                    AcsRd.CreateReaderBlue(BlueDevReader);
                    byte[] bt = { 0xE0, 0x00, 0x00, 0x40, 0x01 };
                    bluetoothReader.TransmitEscapeCommand(bt);
                }
            }
        }
        class EscapeResponseAvailableListener : Java.Lang.Object, BluetoothReader.IOnEscapeResponseAvailableListener
        {
            public void OnEscapeResponseAvailable(BluetoothReader bluetoothReader, byte[] response, int errorCode)
            {
                if (errorCode == 0)
                {
                    // Successful escape replies lead to card power-on, which ends the chain
                    // started by authentication.
                    bluetoothReader.PowerOnCard();
                }
            }
        }

        class OnAtrAvailableListener : Java.Lang.Object, BluetoothReader.IOnAtrAvailableListener
        {
            public void OnAtrAvailable(BluetoothReader bluetoothReader, byte[] atr, int errorCode)
            {
            }
        }
        class OnCardStatusChangeListener : Java.Lang.Object, BluetoothReader.IOnCardStatusChangeListener
        {
            public void OnCardStatusChange(BluetoothReader bluetoothReader, int cardStatus)
            {
                // Both status listeners store the raw value and pass it to the UI thread, where
                // BlueCardStatusChanged maps it.
                BlueCardStatus = cardStatus;
                CurActv.RunOnUiThread(async () =>
                { await CurActv.BlueCardStatusChanged(); });
            }
        }
        class OnCardStatusAvailableListener : Java.Lang.Object, BluetoothReader.IOnCardStatusAvailableListener
        {
            public void OnCardStatusAvailable(BluetoothReader bluetoothReader, int cardStatus, int errorCode)
            {
                BlueCardStatus = cardStatus;
                CurActv.RunOnUiThread(async () =>
                { await CurActv.BlueCardStatusChanged(); });
            }
        }
        // Blue <

        async Task BlueCardStatusChanged()
        {
            // Status 2 shows the card-in icon and state 2, status 1 the card icon and state 1; any
            // other status leaves the icon alone and sends state 0.
            var FabBtDev = CurActv.FindViewById<ImageButton>(Resource.Id.FabBtDev);
            int currstate = 0;
            if (BlueCardStatus == 2)
            {
                FabBtDev.SetImageResource(Resource.Drawable.bluecardIn);
            }
            else if (BlueCardStatus == 1)
            {
                FabBtDev.SetImageResource(Resource.Drawable.bluecard);
            }
            else
                currstate = 0;

            if (BlueCardStatus == 2)
                currstate = 2;
            else if (BlueCardStatus == 1)
                currstate = 1;
            // Card changes are forwarded only while a Bluetooth reader is registered, no message
            // box is open and the activity is active.
            if (AcsRd.rdBlue != null && !CardMsgBox && CurActvActive)
            {
                if (Interlocked.CompareExchange(ref NfcSem, 1, 0) == 0)
                {
                    // The first argument is always 2 on this path; currstate carries the mapped
                    // status.
                    await CurActv.CardStateChanged(2, currstate);
                }
                else
                    currstate = 0;
            }
        }

        class UsbReciever : BroadcastReceiver
        {
            MainActivity ma;
            public UsbReciever(MainActivity a)
            {
                ma = a;
            }
            public override void OnReceive(Context context, Intent intent)
            {
                string action = intent.Action;
                // Only replies for ACTION_USB_PERMISSION are handled; all other broadcasts are
                // ignored.
                if (ACTION_USB_PERMISSION.Equals(action))
                {
                    lock (this)
                    {
                        UsbDevice device = (UsbDevice)intent.GetParcelableExtra(UsbManager.ExtraDevice);

                        // Granted with a device opens the reader on the UI thread, granted without
                        // one resets UsbPermission to 0, and refusal sets it to -1.
                        if (intent.GetBooleanExtra(UsbManager.ExtraPermissionGranted, false))
                        {
                            if (device != null)
                            {
                                ma.RunOnUiThread(delegate {
                                    ma.CreateReaderUsb(null, device);
                                });
                            }
                            else
                                UsbPermission = 0;
                        }
                        else
                            UsbPermission = -1;
                    }
                }
            }
        }
        public class MyReadCardProgress : ReadCardProgress
        {
            public override void ProgressStart()
            {
                // Start shows an empty bar; stop passes -1, which hides the bar and brings back
                // the other two layouts.
                CurActv.ShowProgress(0f);
            }
            public override void ProgressStop()
            {
                CurActv.ShowProgress(-1);
            }
            public override void ProgressValue(double val)
            {
                // The reader's fractional progress goes straight to ShowProgress, which pins
                // values of 1 or more to 100%.
                CurActv.ShowProgress((float)val);
            }
        }
    }
}
