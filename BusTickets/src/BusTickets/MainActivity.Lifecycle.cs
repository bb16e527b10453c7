using System;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Ralnono.Bluetooth;
using Mono.Data.Sqlite;

namespace BusTickets
{
	[Activity(Label = "BusTickets", MainLauncher = true)]
	public partial class MainActivity : Activity, ILocationListener
	{
		static NfcAcs AcsRd;
		static MainActivity CurActv;
		static bool CurActvActive;
		static BusTicketsClient datacli;
		static EndpointAddress EndPoint;
		static DataTable tbTraseeCurse;
		static TraseeAdapter TrasAd;
		static CurseAdapter CurAd;
		static BileteAdapter BileteAd;
		static LocAdapter LocPlecAdapter, LocSosAdapter;

		static Semaphore BlueDevFoundSem = new Semaphore(1, 1);
		static Semaphore BlueDevAuthSem = new Semaphore(1, 1);
		static System.Timers.Timer TimerBlueAuth;
		static BluetoothReaderManager mBluetoothReaderManager;
		static BluetoothAdapter.ILeScanCallback bsCallback;
		static DateTime LastBlueScan;

		static TcpClient TcpCli;
		static DateTime NrComSentTime, TcpConnectTime;
		static int TimerCasaSem;
		static readonly byte[] PingCmds = { 98, 99, 32, 15, 44, 47, 49 };

		static int IdBilete;
		static double lastLong, lastLat;
		static int IdFirma;
		static ushort NrZ;
		static int NrZ49, NrBon49, NrBon29;
		static bool IniSos, IniSpo, CashOn, BileteOn;
		static DateTime DataCursa, TimpCasa, Data49, last15, last32, last98, last99;
		static DateTime clickStart, clickBonSt, PingCmdTime, Ping32Time;
		static DateTime UploadTime, UploadTime2, UploadTime3, UploadTime4, UploadTime5;
		static Timer TimerCasa, TimerNfc, TimerUsb, TimerUpload, TimerGps;

		bool CardActivity;
		bool IniPlec;
		ReadCardProgress progbarhnd;
		PendingIntent mPermissionIntent;
		UsbReciever usbReceiver;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Main);
			CurActv = this;
			// the saved spinner positions are set again once, when the lists are filled
			IniPlec = spinPi >= 0;
			IniSos = spinSi >= 0;

			CheckLocalDbFile();
			ReadConfig(true);
			InitializeDataClientService();
			TrasAd = new TraseeAdapter(this, Trasee);
			AcsRd = new NfcAcs();
			progbarhnd = new MyReadCardProgress();
			mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
			bsCallback = new BlueScan();
			mBluetoothReaderManager = new BluetoothReaderManager();
			usbReceiver = new UsbReciever(this);
			RegisterReceiver(usbReceiver, new IntentFilter(ACTION_USB_PERMISSION));
			mPermissionIntent = PendingIntent.GetBroadcast(this, 0, new Intent(ACTION_USB_PERMISSION), 0);

			FindViewById<Spinner>(Resource.Id.spinnerTrasee).ItemSelected += spinnerTraseu_ItemSelected;
			FindViewById<Spinner>(Resource.Id.spCurse).ItemSelected += spinnerCurse_ItemSelected;
			FindViewById<Spinner>(Resource.Id.spLocPl).ItemSelected += spinnerPlec_ItemSelected;
			FindViewById<Spinner>(Resource.Id.spLocSos).ItemSelected += spinnerSos_ItemSelected;
			FindViewById<Button>(Resource.Id.btStart).Click += Click_Start;
			FindViewById<Button>(Resource.Id.butPrintBon).Click += Click_TiparesteBon;
			FindViewById<Button>(Resource.Id.button3).Click += Click_BiletExtern;
			FindViewById<Button>(Resource.Id.ButtonCantitate).Click += Click_Cant;
			FindViewById<RadioButton>(Resource.Id.RadioButtonDisc0).CheckedChange += rb1_CheckChanged;
			FindViewById<RadioButton>(Resource.Id.radioButton1).CheckedChange += rb2_CheckChanged;
			FindViewById<RadioButton>(Resource.Id.radioButton2).CheckedChange += rb3_CheckChanged;
			FindViewById<RadioButton>(Resource.Id.radioButton3).CheckedChange += rb4_CheckChanged;
			FindViewById<TextView>(Resource.Id.txtNrBil).Click += Click_txtNrBil;
			FindViewById<Button>(Resource.Id.button4).Click += Click_Favorit;
			FindViewById<Button>(Resource.Id.btCursaDn).Click += Click_CursaDn;
			FindViewById<Button>(Resource.Id.btLocPlecDn).Click += Click_LocPlecDn;
			FindViewById<Button>(Resource.Id.btLocPlecUp).Click += Click_LocPlecUp;
			FindViewById<Button>(Resource.Id.btLocSosDn).Click += Click_LocSosDn;
			FindViewById<Button>(Resource.Id.btLocSosUp).Click += Click_LocSosUp;
			FindViewById<Button>(Resource.Id.btLocal).Click += Click_Local;
			FindViewById<Button>(Resource.Id.btSpinBilPlus).Click += Click_SpinBilPlus;
			FindViewById<Button>(Resource.Id.btSpinBilMinus).Click += Click_SpinBilMinus;
			FindViewById<ImageButton>(Resource.Id.imgCash).Click += Click_CashOff;
			FindViewById<Button>(Resource.Id.buttonTraseu).Click += Click_DataDownload;
			FindViewById<Button>(Resource.Id.btRefreshStat).Click += Click_RefreshStat;
			FindViewById<Button>(Resource.Id.btLogin).Click += (s, e) => Click_Login();
			FindViewById<Button>(Resource.Id.btConfig).Click += (s, e) => Click_Config();
			FindViewById<ImageButton>(Resource.Id.FabBtDev).Click += btBlueScan_click;
			FindViewById<ImageButton>(Resource.Id.FabBtDev).Visibility = BlueSN.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
			btStartColor();
			CheckBtBileteEnable();

			LocationManager lm = (LocationManager)GetSystemService(LocationService);
			_locationProvider = LocationManager.GpsProvider;
			lm.RequestLocationUpdates(_locationProvider, 2000, 1, this);
			locationManagerReq = true;

			TimerCasa = new Timer(TimerCasa_Tick, null, 200, 200);
			TimerUsb = new Timer(TimerUSB_Tick, null, 1000, 1000);
			TimerNfc = new Timer(TimerNfcState_Tick, null, 1000, 500);
			TimerUpload = new Timer(TimerUpload_Tick, null, 2000, 2000);
			TimerGps = new Timer(TimerGps_Tick, null, 10000, 10000);
			ThreadPool.QueueUserWorkItem(o => CheckDownload(false));
		}

		protected override void OnResume()
		{
			base.OnResume();
			CurActvActive = true;
			// the day's trips are listed again, keeping the trip chosen before
			IniSpo = true;
			CurseRefresh(-1, null);
		}

		protected override void OnPause()
		{
			base.OnPause();
			CurActvActive = false;
		}

		protected override void OnDestroy()
		{
			foreach (Timer t in new[] { TimerCasa, TimerUsb, TimerNfc, TimerUpload, TimerGps })
				t.Dispose();
			UnregisterReceiver(usbReceiver);
			if (locationManagerReq)
				((LocationManager)GetSystemService(LocationService)).RemoveUpdates(this);
			locationManagerReq = false;
			TcpCliClose = true;
			TimerCasa_Tick(null);
			base.OnDestroy();
		}

		/// <summary>
		/// Reads BusTickets/config.txt on external storage, one key=value a line, the keys as Config
		/// writes them and api, token and IdFirma for the REST API. At start (pStart) the configured
		/// route group stands until the register reports one. After the Config screen a new service
		/// address makes a new service client, and a new register address a new link.
		/// </summary>
		void ReadConfig(bool pStart)
		{
			string web = endpointadr, ip = TcpIP;
			int port = TcpPort;
			try
			{
				string cf = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/BusTickets/config.txt";
				if (!File.Exists(cf))
				{
					configStatus = string.Format("Nu exista {0}", cf);
					return;
				}
				// Config leaves out an empty BlueSN
				BlueSN = "";
				foreach (string line in File.ReadAllLines(cf))
				{
					int p = line.IndexOf("=");
					if (p < 0)
						continue;
					string sval = line.Substring(p + 1).Trim();
					switch (line.Substring(0, p).Trim())
					{
						case "web": endpointadr = sval; break;
						case "database": dbname = sval; break;
						case "user": endpointuser = sval; break;
						case "password": endpointpwd = sval; break;
						case "TcpIP": TcpIP = sval; break;
						case "TcpPort": int.TryParse(sval, out TcpPort); break;
						case "NrCalBilet": NrCalBilet = sval; break;
						case "IdG": IdGrupConfig = sval; break;
						case "IdBiletFooter": IdBiletFooter = sval; break;
						case "TimerAb": TimerAb = sval; break;
						case "Text95": Text95 = sval; break;
						case "Control": Controlor = sval; break;
						case "BlueSN": BlueSN = sval; break;
						case "api": UriApi = sval; break;
						case "token": token = sval; break;
						case "IdFirma": int.TryParse(sval, out IdFirma); break;
					}
				}
			}
			catch (Exception e)
			{
				configStatus = e.Message;
			}
			int g;
			if (pStart && IdGrup < 0 && int.TryParse(IdGrupConfig, out g))
				IdGrup = g;
			if (pStart)
				return;
			if (web != endpointadr)
				InitializeDataClientService();
			if (ip != TcpIP || port != TcpPort)
				TcpCliClose = true;
		}

		static SqliteConnection ConnOpen()
		{
			if (DbFilePath.Length == 0)
				return null;
			SqliteConnection cn = new SqliteConnection("Data Source=" + DbFilePath);
			cn.Open();
			return cn;
		}

		static void ConnClose(SqliteConnection cn)
		{
			if (cn != null)
			{
				cn.Close();
				cn.Dispose();
			}
		}

		/// <summary>
		/// Fills Trasee and TrasAd from the Trasee table; with pSetAdapter (on the UI thread) the
		/// route spinner shows them.
		/// </summary>
		void ReadTrasee(bool pSetAdapter)
		{
			SqliteConnection cn = null;
			try
			{
				cn = ConnOpen();
				SqliteDataAdapter da = new SqliteDataAdapter("Select * FROM Trasee Order By Id", cn);
				DataTable dt = new DataTable();
				da.Fill(dt);
				Trasee.Clear();
				foreach (DataRow r in dt.Rows)
				{
					Traseu t = new Traseu();
					t.Id = Convert.ToInt64(r["Id"]);
					t.Denumire = Convert.ToString(r["Denumire"]);
					if (r["IdTras"] != DBNull.Value)
						t.IdTras = Convert.ToInt64(r["IdTras"]);
					Trasee.Add(t);
				}
			}
			catch (Exception e)
			{
				configStatus = e.Message;
			}
			finally
			{
				ConnClose(cn);
			}
			TrasAd = new TraseeAdapter(this, Trasee);
			if (pSetAdapter)
				FindViewById<Spinner>(Resource.Id.spinnerTrasee).Adapter = TrasAd;
		}

		/// <summary>The ticket buttons work only while a trip runs; the print button shows the price then.</summary>
		void CheckBtBileteEnable()
		{
			BileteOn = CursaStarted;
			FindViewById<Button>(Resource.Id.butPrintBon).Enabled = CursaStarted;
			FindViewById<Button>(Resource.Id.button3).Enabled = CursaStarted;
			butPrintBon_text();
		}

		/// <summary>After a trip: a route group or database other than the local data's is downloaded.</summary>
		void CheckDataChanged()
		{
			if (IdGrup >= 0 && (IdGrup != IdGrupLocal || dbname != dbnamelocal))
				ThreadPool.QueueUserWorkItem(o => CheckDownload(false));
		}

		/// <summary>The route's departure stop nearest the last GPS fix, or -1.</summary>
		int NearestLoc()
		{
			int best = -1;
			double dmin = double.MaxValue;
			for (int i = 0; lastLocation && LocPlecAdapter != null && i < LocPlecAdapter.Count; i++)
			{
				Localitate l = LocPlecAdapter.Items[i];
				double dx = (l.Long - lastLong) * Math.Cos(lastLat * Math.PI / 180), dy = l.Lat - lastLat;
				if (dx * dx + dy * dy < dmin)
				{
					dmin = dx * dx + dy * dy;
					best = i;
				}
			}
			return best;
		}

		/// <summary>
		/// Chooses the departure stop: the one nearest the last fix or, with no fix, the route's
		/// favourite departure, whose arrival is then chosen too (localclick).
		/// </summary>
		void LocationChanged()
		{
			int i = NearestLoc();
			if (i >= 0)
				LastIdLoc = (int)LocPlecAdapter.Items[i].Id;
			else
				for (int j = 0; LocPlecAdapter != null && j < LocPlecAdapter.Count; j++)
					if (LocPlecAdapter.Items[j].Id == PreIdPlec)
					{
						i = j;
						localclick = true;
					}
			if (i >= 0)
				FindViewById<Spinner>(Resource.Id.spLocPl).SetSelection(i);
		}

		/// <summary>A fix that brings another stop nearest moves the departure to it.</summary>
		public void OnLocationChanged(Location location)
		{
			lastLocation = true;
			lastLat = location.Latitude;
			lastLong = location.Longitude;
			int i = NearestLoc();
			if (i >= 0 && LocPlecAdapter.Items[i].Id != LastIdLoc)
				LocationChanged();
		}

		public void OnProviderDisabled(string provider)
		{
			lastLocation = false;
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}

		/// <summary>
		/// The register link, every 200 ms: connects to TcpIP:TcpPort, takes the replies that came,
		/// drops a link whose command went unanswered for 5 s (10 s for a print, 88), and sends the
		/// status commands in turn after a connect and after Click_RefreshStat, then again every
		/// minute, and between the rounds reads the register's clock (32) every second. The screen
		/// shows the register's status.
		/// </summary>
		static void TimerCasa_Tick(object state)
		{
			MainActivity a = CurActv;
			if (a == null || Interlocked.Exchange(ref TimerCasaSem, 1) == 1)
				return;
			try
			{
				a.RunOnUiThread(a.ShowStatus);
				if (TcpCliClose)
				{
					if (TcpCli != null)
						TcpCli.Close();
					TcpCli = null;
					TcpCliClose = false;
					CommStatus = 0;
					NrComSent = 0;
					CliBufLen = 0;
				}
				if (CommStatus == 0 && TcpIP.Length > 0 && TcpPort > 0 && (DateTime.Now - TcpConnectTime).TotalSeconds >= 3)
				{
					TcpConnectTime = DateTime.Now;
					TcpClient c = new TcpClient();
					try
					{
						if (!c.ConnectAsync(TcpIP, TcpPort).Wait(2000))
							throw new TimeoutException();
						TcpCli = c;
						CommStatus = 1;
						FirstPing = 6;
						PingCmd = 98;
					}
					catch (Exception e)
					{
						TcpServErr = e.Message;
						c.Close();
					}
				}
				if (CommStatus < 1)
					return;
				a.ReadCasa();
				bool round = FirstPing != 0 || (DateTime.Now - PingCmdTime).TotalSeconds >= 60;
				if (NrComSent != 0 && (DateTime.Now - NrComSentTime).TotalSeconds > (NrComSent == 88 ? 10 : 5))
					TcpCliClose = true;
				else if (NrComSent == 0 && (round || (DateTime.Now - Ping32Time).TotalSeconds >= 1)
					&& Interlocked.CompareExchange(ref PrintBonSem, 1, 0) == 0)
				{
					byte cmd = 32;
					if (round)
					{
						cmd = (byte)PingCmd;
						int k = Array.IndexOf(PingCmds, cmd);
						FirstPing = k >= 0 && k < PingCmds.Length - 1 ? PingCmds.Length - 1 - k : 0;
						PingCmd = FirstPing != 0 ? PingCmds[k + 1] : 98;
						PingCmdTime = DateTime.Now;
					}
					if (cmd == 32)
						Ping32Time = DateTime.Now;
					byte[] b = new byte[0];
					a.SendComanda(cmd, ref b, false);
					Interlocked.Exchange(ref PrintBonSem, 0);
				}
			}
			catch (Exception e)
			{
				TcpServErr = e.Message;
			}
			finally
			{
				Interlocked.Exchange(ref TimerCasaSem, 0);
			}
		}

		/// <summary>
		/// Takes what the register sent into CliBuf, and each whole reply out of it: 0x01, NB, NC,
		/// CMD, six status bytes, the data, CRCL, CRCH, 0x03, the checksum the sum of the bytes from
		/// NB to the last data byte. A reply whose checksum or end is wrong is dropped; a good one
		/// goes, without checksum and end, to RecBuf and bstare and to the handler of its command.
		/// </summary>
		void ReadCasa()
		{
			NetworkStream ns = TcpCli.GetStream();
			while (ns.DataAvailable)
			{
				if (CliBuf.Length < CliBufLen + 512)
					Array.Resize(ref CliBuf, CliBufLen + 512);
				CliBufLen += ns.Read(CliBuf, CliBufLen, 512);
			}
			while (CliBufLen > 0)
			{
				int st = Array.IndexOf(CliBuf, (byte)1, 0, CliBufLen);
				if (st < 0)
					st = CliBufLen;
				Array.Copy(CliBuf, st, CliBuf, 0, CliBufLen - st);
				CliBufLen -= st;
				if (CliBufLen < 2 || CliBufLen < CliBuf[1] + 5)
					return;
				int nb = CliBuf[1], sum = 0;
				byte[] fr = new byte[nb + 2];
				Array.Copy(CliBuf, fr, fr.Length);
				for (int i = 1; i < fr.Length; i++)
					sum += fr[i];
				bool good = nb >= 8 && CliBuf[nb + 2] == (sum & 255) && CliBuf[nb + 3] == (sum >> 8 & 255) && CliBuf[nb + 4] == 3;
				CliBufLen -= nb + 5;
				Array.Copy(CliBuf, nb + 5, CliBuf, 0, CliBufLen);
				if (!good)
				{
					CRCWiFi++;
					continue;
				}
				Array.Copy(fr, 4, bstare, 0, 6);
				RecBuf = fr;
				switch (fr[3])
				{
					case 98: ReceivedCom98(fr); break;
					case 99: ReceivedCom99(fr); break;
					case 32: ReceivedCom32(fr); break;
					case 15: ReceivedCom15(fr); break;
					case 44: ReceivedCom44(fr); break;
					case 47: ReceivedCom47(fr); break;
					case 49: ReceivedCom49(fr); break;
					case 29: ReceivedCom29(fr); break;
					case 45: ReceivedCom45(fr); break;
					case 48: ReceivedCom48(fr); break;
					case 7: ReceivedCom7(fr); break;
					case 10: ReceivedCom10(fr); break;
				}
				NrComSent = 0;
			}
		}

		/// <summary>The register's status on screen; the ticket buttons follow a trip found or ended.</summary>
		void ShowStatus()
		{
			FindViewById<TextView>(Resource.Id.textSofer).Text = textSofText;
			FindViewById<TextView>(Resource.Id.txtSerieCasa).Text = textSerieCasa;
			FindViewById<TextView>(Resource.Id.txtCotaTVA).Text = textCotaTVA;
			FindViewById<TextView>(Resource.Id.txtCIF).Text = textCIF;
			if (BileteOn != CursaStarted)
				CheckBtBileteEnable();
			// the register reported another route group: its routes, and its open trip, are listed
			if (CallTraseuCursaDeschisa && DataDown == 0)
			{
				CallTraseuCursaDeschisa = false;
				ReadTrasee(true);
			}
		}

		/// <summary>
		/// Every 2 s, when no other upload runs, the next upload that is due: tickets (then Z
		/// reports), trips, passes and GPS points, each first at start and then every minute; once an
		/// hour the confirmed rows older than five days are deleted.
		/// </summary>
		static void TimerUpload_Tick(object state)
		{
			if (CurActv == null || datacli == null || DbFilePath.Length == 0 || DataDown != 0)
				return;
			if (Interlocked.CompareExchange(ref Uploading, 1, 0) != 0)
				return;
			DateTime now = DateTime.Now;
			if (FirstUpload || (now - UploadTime).TotalSeconds >= 60)
			{
				FirstUpload = false;
				UploadTime = now;
				UploadBilete();
			}
			else if (FirstUpload3 || (now - UploadTime3).TotalSeconds >= 60)
			{
				FirstUpload3 = false;
				UploadTime3 = now;
				UploadCurse();
			}
			else if (FirstUpload5 || (now - UploadTime5).TotalSeconds >= 60)
			{
				FirstUpload5 = false;
				UploadTime5 = now;
				UploadAbonamente();
			}
			else if (FirstUpload2 || (now - UploadTime2).TotalSeconds >= 60)
			{
				FirstUpload2 = false;
				UploadTime2 = now;
				UploadPozGPS();
			}
			else
			{
				Interlocked.Exchange(ref Uploading, 0);
				if ((FirstUpload4 || (now - UploadTime4).TotalHours >= 1) && Interlocked.CompareExchange(ref InNotUploaded, 1, 0) == 0)
				{
					FirstUpload4 = false;
					UploadTime4 = now;
					CurActv.DeleteUploaded();
				}
			}
		}

		/// <summary>
		/// Every 10 s with a GPS fix, a PozGPS row: the time, the position, the register series, the
		/// driver and, during a trip, its route, group and departure.
		/// </summary>
		static void TimerGps_Tick(object state)
		{
			MainActivity a = CurActv;
			if (a == null || !lastLocation || DbFilePath.Length == 0 || Interlocked.Exchange(ref LocSem, 1) == 1)
				return;
			SqliteConnection cn = null;
			try
			{
				string s = "";
				DateTime t = a.GetCurTime(ref s);
				cn = ConnOpen();
				SqliteCommand cmd = new SqliteCommand("Insert Into PozGPS (Data, Long, Lat, SerieCasa, IdSof, IdT, IdG, OraPlecCursa, Upload)" +
					" Values(@Data, @Long, @Lat, @SerieCasa, @IdSof, @IdT, @IdG, @Ora, 0)", cn);
				cmd.Parameters.AddWithValue("@Data", (t - new DateTime(1970, 1, 1)).TotalSeconds);
				cmd.Parameters.AddWithValue("@Long", lastLong);
				cmd.Parameters.AddWithValue("@Lat", lastLat);
				cmd.Parameters.AddWithValue("@SerieCasa", SerieCasa);
				cmd.Parameters.AddWithValue("@IdSof", IdSof >= 0 ? (object)IdSof : DBNull.Value);
				cmd.Parameters.AddWithValue("@IdT", CursaStarted ? (object)IdTrasb : DBNull.Value);
				cmd.Parameters.AddWithValue("@IdG", CursaStarted ? (object)IdGrup : DBNull.Value);
				cmd.Parameters.AddWithValue("@Ora", CursaStarted ? (object)OraPlecCursa : DBNull.Value);
				cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				configStatus = e.Message;
			}
			finally
			{
				ConnClose(cn);
				Interlocked.Exchange(ref LocSem, 0);
			}
		}
	}
}
