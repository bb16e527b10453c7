/*
 * Keeps a local SQLite database on external storage and refreshes it, plus in-memory lists, from a
 * server. CheckLocalDbFile picks the file path and makes sure the schema matches versDB; it
 * upgrades the schema in place for two version steps and rebuilds the file otherwise.
 * Click_DataDownload asks for confirmation and runs CheckDownload on a background thread.
 * CheckDownload uses DataDown so that only one run works at a time, and it shares Uploading with
 * uploads. It sends the async datacli requests one after another, polling their completion flags,
 * and then reloads Params, routes and localities into memory. GetListaUsers and GetCaseMarcat
 * fetch JSON lists and copy them into their own tables.
 */
using System;
using System.IO;
using System.Data;
using System.Runtime.Serialization.Json;
using System.Json;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Bluetooth.LE;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.Provider;
using Android.Content.Res;

namespace BusTickets
{
	public partial class MainActivity : Activity, ILocationListener
	{
		/// <summary>
		/// Sets DbFilePath and decides whether to keep the existing file; lrec is true when the
		/// file is kept. An exception resets DbFilePath to empty, and CheckDownload then returns -1
		/// at once.
		/// </summary>
		private void CheckLocalDbFile() {
			Mono.Data.Sqlite.SqliteTransaction trTmp = null;
			DbFilePath = "";
			var state = Android.OS.Environment.ExternalStorageState;
			// The state check ignores case and accepts only mounted or shared storage; in any
			// other state DbFilePath stays empty and configStatus holds the reason.
			if( string.Compare( state, Android.OS.Environment.MediaMounted, true ) != 0
				&& string.Compare( state, Android.OS.Environment.MediaShared, true ) != 0 ) {
				configStatus = "Primary external storage Not Mounted";
				return;
			}
			SqliteConnection cn = null;
			bool lrec = false;
			DataTable dt;

			try {
				var extDir = Android.OS.Environment.ExternalStorageDirectory;
				string dirPath = extDir.AbsolutePath + "/BusTickets";
				if( !Directory.Exists( dirPath ) ) {
					Directory.CreateDirectory( dirPath );
				}
				dirPath = dirPath + "/BusTickets.db3";
				// The Java file object is released once its path has been copied into the string.
				extDir.Dispose();
				DbFilePath = dirPath;
				if( File.Exists( dirPath ) ) {
					cn = new SqliteConnection( "Data Source=" + DbFilePath );
					cn.Open();
					// Checking sqlite_master first means a file with no Params table is rebuilt
					// (lrec stays false) instead of throwing on the Select below.
					var da = new SqliteDataAdapter( "SELECT Count(*) FROM sqlite_master WHERE type='table' AND name='Params'", cn );
					dt = new DataTable();
					da.Fill( dt );
					// SQLite returns integers as Int64, so the boxed value is unboxed as long; an
					// int cast would throw.
					if( (System.Int64)dt.Rows[0][0] > 0 ) {
						da = new SqliteDataAdapter( "Select * From Params", cn );
						dt = new DataTable();
						da.Fill( dt );
						// An empty Params table also counts as stale, so the file is deleted and
						// rebuilt.
						if( dt.Rows.Count == 0 )
							lrec = false;
						else if( versDB == 21 && (System.Int64)dt.Rows[0]["vers"] == 20 ) {
							// In-place upgrade from 20 to 21: bumping vers and adding SerieCasa in
							// one transaction keeps the rows of every other table. Example: versDB
							// 21 with a stored vers of 20 keeps the file, while a stored vers of
							// 19 falls through to the mismatch branch and the file is deleted.
							lrec = true;
							trTmp = cn.BeginTransaction();
							SqliteCommand dbcmdtmp = cn.CreateCommand();
							dbcmdtmp.CommandText = "Update Params SET Vers=" + versDB.ToString();
							dbcmdtmp.CommandType = CommandType.Text;
							dbcmdtmp.ExecuteNonQuery();
							dbcmdtmp.CommandText = "ALTER TABLE Params ADD SerieCasa TEXT(30)";
							dbcmdtmp.ExecuteNonQuery();
							trTmp.Commit();
							// Clearing trTmp after commit stops the catch block from rolling back
							// a transaction that is already finished.
							trTmp = null;
						} else if( versDB == 23 && (System.Int64)dt.Rows[0]["vers"] == 22 ) {
							// The same single-step pattern for 22 to 23, adding CF; a gap of any
							// other size rebuilds the database.
							lrec = true;
							trTmp = cn.BeginTransaction();
							SqliteCommand dbcmdtmp = cn.CreateCommand();
							dbcmdtmp.CommandText = "Update Params SET Vers=" + versDB.ToString();
							dbcmdtmp.CommandType = CommandType.Text;
							dbcmdtmp.ExecuteNonQuery();
							dbcmdtmp.CommandText = "ALTER TABLE Params ADD CF TEXT(20)";
							dbcmdtmp.ExecuteNonQuery();
							trTmp.Commit();
							trTmp = null;
						} else if( (System.Int64)dt.Rows[0]["vers"] != versDB )
							lrec = false;
						else
							lrec = true;
					}
					// The connection is closed and disposed before File.Delete so the file is no
					// longer held open.
					cn.Close();
					cn.Dispose();
					cn = null;
					if( !lrec )
						File.Delete( dirPath );
				}
				if( !lrec ) {
					// In the fresh schema the Params INSERT comes after its CREATE in the list. It
					// seeds the single row with IdGrup and IdSof at -1 and an empty dbname, which
					// CheckDownload reads as no group downloaded yet.
					Mono.Data.Sqlite.SqliteConnection.CreateFile( DbFilePath );
					cn = new SqliteConnection( "Data Source=" + DbFilePath );
					cn.Open();
					string[] sb = new string[] {
					"CREATE TABLE Params(vers INTEGER(4), dbname TEXT(50), IdGrup INTEGER(2), Disc1 INTEGER(2), Disc2 INTEGER(2), Disc3 INTEGER(2), CotaTVA NUMERIC(5,2), IdSof INTEGER(2), Sofer TEXT(40), BiletFooter NVARCHAR(250), DataCalendar DOUBLE, SerieCasa TEXT(30), CF TEXT(20))",
					"CREATE TABLE Trasee (Id INTEGER (2), Denumire TEXT (40), IdTras INTEGER (4), CareZi INTEGER (2))",
					"CREATE TABLE Localitati(Denumire TEXT (40), Id INTEGER (2), Long DOUBLE, Lat DOUBLE)",
					"CREATE TABLE Tarife (IdTras INTEGER (2), IdPlec INTEGER (2), IdSos INTEGER (2), Pret NUMERIC(5,2))",
					"CREATE TABLE TraseeShortCut (IdTras INTEGER (2), LocIdPlec INTEGER (2), LocIdSos INTEGER (2), PreIdPlec INTEGER (2), PreIdSos INTEGER (2))",
					"CREATE TABLE Bilete (ID INTEGER PRIMARY KEY AUTOINCREMENT, SerieCasa TEXT(20), Data DOUBLE, IdSof INTEGER(2), IdG INTEGER(2), NrZ INTEGER, Nr INTEGER, IdT INTEGER(2), IdPlec INTEGER (2), IdSos INTEGER (2), Nrb INTEGER (2), Pret Real, Disc TINYINT, CotaTVA REAL, Anulat TINYINT, Tiparit TINYINT, Extern TINYINT, IdAb INTEGER, Ab TINYINT, Legitimatie TINYINT, Long DOUBLE, Lat DOUBLE, UpLoad TINYINT, DataCursa DOUBLE, OraPlecCursa CHAR (5), IdPlecIdx INTEGER (2), CF Text(20), Er TINYINT)",
					"CREATE TABLE Curse (ID INTEGER PRIMARY KEY AUTOINCREMENT, IdG INTEGER, IdT INTEGER, Data DOUBLE, OraPlec CHAR (5), DataStart DOUBLE, DataFin DOUBLE, Upload TINYINT, IdSof INTEGER (2), SerieCasa TEXT(20), LV TINYINT, SL TINYINT, CS TINYINT)",
					"CREATE TABLE TraseeCurse (IdT INTEGER, OraPlec CHAR (5), OraSos CHAR (5), Obs VARCHAR (50), Km DOUBLE, LV TINYINT, SL TINYINT, CS TINYINT)",
					"CREATE TABLE PozGPS (ID INTEGER PRIMARY KEY AUTOINCREMENT, Data DOUBLE, Long DOUBLE, Lat DOUBLE, SerieCasa TEXT (20), IdSof INTEGER (2), Nrc INTEGER, IdT INTEGER (2), IdG INTEGER (2), OraPlecCursa CHAR (5), Upload BOOLEAN)",
					"INSERT INTO Params (vers, dbname, IdGrup, Disc1, Disc2, Disc3, CotaTVA, IdSof, Sofer) Values(" + versDB.ToString() + ", '', -1, 0, 0, 0, 0, -1, '')",
					"CREATE TABLE Parteneri(CF TEXT(15))",
					"CREATE TABLE Abonamente(ID INTEGER PRIMARY KEY AUTOINCREMENT, IdCard INTEGER(4), CF TEXT(15), Nume Text(50), Prenume Text(50), Anulat TINYINT, CI Text(15), CNP Text(16), IdTipLeg INTEGER(2), DataNasterii DOUBLE, DeLa DOUBLE, PanaLa DOUBLE, Valoare DOUBLE, TVA DOUBLE, Upload TINYINT, DataRec double)",
					"CREATE TABLE BlackList(Id INTEGER, CF TEXT(15))",
					"CREATE TABLE CalendarCurse(Data DOUBLE, SL TINYINT, CS TINYINT)",
					"CREATE TABLE RapoZ(ID INTEGER PRIMARY KEY AUTOINCREMENT, SerieCasa TEXT(20), Nr INTEGER, Data DOUBLE, IdSof INTEGER, CotaTVA REAL, Upload TINYINT)" };

					// All statements run in one transaction, and the catch rolls it back if any of
					// them fails.
					trTmp = cn.BeginTransaction();
					foreach( string str in sb ) {
						SqliteCommand dbcmdtmp = cn.CreateCommand();
						dbcmdtmp.CommandText = str;
						dbcmdtmp.CommandType = CommandType.Text;
						dbcmdtmp.ExecuteNonQuery();
					}
					trTmp.Commit();
					cn.Close();
					cn.Dispose();
				}
			} catch( Exception e ) {
				// The error text stays in configStatus and is also shown; an empty DbFilePath
				// turns later downloads into no-ops.
				configStatus = e.Message;
				DbFilePath = "";
				if( trTmp != null )
					trTmp.Rollback();
				if( cn != null ) {
					cn.Close();
					cn.Dispose();
				}
				MsgBox( configStatus );
			}
		}

		/// <summary>
		/// On confirmation CheckDownload(true) runs on a thread-pool thread because its polling
		/// loops sleep, and its return value is not used.
		/// </summary>
		private void Click_DataDownload( object sender, EventArgs e ) {
			var builder = new AlertDialog.Builder( this );
			builder.SetMessage( "Se vor descarca de pe server traseele, localitatile, tarifele. \n  Continuati ?" );
			builder.SetPositiveButton( "DA", ( object sender2, DialogClickEventArgs args ) => {
				Task.Run( () => CheckDownload( true ) );
			} );
			builder.SetNegativeButton( "NU", ( object sender2, DialogClickEventArgs args ) => {
				return;
			} );
			builder.Show();
		}

		/// <summary>
		/// Returns -1 when there is no database or another run holds DataDown, 0 on failure and 1
		/// on success. pforce asks for a server download, but the Params comparison below can
		/// override it either way.
		/// </summary>
		private int CheckDownload( bool pforce ) {
			if( DbFilePath.Length == 0 )
				return -1;

			// DataDown is both the busy flag and the progress stage (2 to 10). The atomic exchange
			// claims it, and if it was already taken the previous value is put back; the busy
			// message is shown only when the caller passed pforce.
			int olddown = Interlocked.Exchange( ref DataDown, 1 );
			if( olddown != 0 ) {
				Interlocked.Exchange( ref DataDown, olddown );
				if( pforce )
					CurActv.RunOnUiThread( () => {
						CurActv.MsgBox( "Serviciul de comunicatie ocupat temporar." );
					}
					);
				return -1;
			}
			SqliteConnection cn = null;
			string serr = "";
			bool lok = false;
			// Clearing every completion flag before any request stops a true value left from an
			// earlier run from ending a wait loop early.
			DataParams = false;
			DataTrasee = false;
			DataLoc = false;
			DataTarife = false;
			DataTraseeCurse = false;
			DataCalendarCurse = false;
			DataBlackAndWhite = false;
			try {
				// The route button stays disabled for the whole run; the finally block enables it
				// again.
				CurActv.RunOnUiThread( () => {
					CurActv.FindViewById<Button>( Resource.Id.buttonTraseu ).Enabled = false;
				} );
				DataErr = "";
				cn = ConnOpen();
				var da = new SqliteDataAdapter( "Select * From Params", cn );
				DataTable dt = new DataTable();
				da.Fill( dt );
				ConnClose( cn );
				cn = null;
				// Params row 0 always exists because CheckLocalDbFile seeds it. An IdGrup of -1 in
				// memory means no group has been chosen, so the stored one is adopted.
				IdGrupLocal = (int)(System.Int64)dt.Rows[0]["IdGrup"];
				if( IdGrup == -1 )
					IdGrup = IdGrupLocal;
				dbnamelocal = (string)dt.Rows[0]["dbname"];
				// No valid group or an empty dbname cancels the download. A mismatch with the
				// stored values forces one. Example: IdGrup 5 and IdGrupLocal 3 give pforce true,
				// while 5 and 5 with the same dbname keep the caller's value.
				if( IdGrup < 0 || dbname.Length == 0 )
					pforce = false;
				else
					if( IdGrup != IdGrupLocal || dbname != dbnamelocal )
						pforce = true;
				if( dt.Rows[0]["IdSof"] != System.DBNull.Value)
					IdSofLocal = Convert.ToInt32( dt.Rows[0]["IdSof"]);
				if( dt.Rows[0]["Sofer"] != System.DBNull.Value )
					NumeSoferLocal = (string)dt.Rows[0]["Sofer"];
				if( NumeSofer.Length==0 && NumeSofer.Length > 0 )
					CurActv.RunOnUiThread( () => {
						CurActv.FindViewById<TextView>( Resource.Id.textSofer ).Text = NumeSofer;
					} );
				// The stored series fills SerieCasa only when the in-memory value is empty; a
				// blank stored value shows a placeholder label instead.
				if( SerieCasa == "" && dt.Rows[0]["SerieCasa"] != System.DBNull.Value ) {
					SerieCasa = (string)dt.Rows[0]["SerieCasa"];
					if( !string.IsNullOrWhiteSpace( SerieCasa ) )
						textSerieCasa = SerieCasa;
					else
						textSerieCasa = "Serie Casa = ?";
				}
				if( dt.Rows[0]["BiletFooter"] != System.DBNull.Value )
					BiletFooter = dt.Rows[0]["BiletFooter"].ToString();
				else
					BiletFooter = "";

				DataDown = 2;
				DateTime dtm = DateTime.Now;
				// Claims Uploading (0 to 1) before downloading, retrying every 100 ms for about 10
				// seconds. If the flag is still held, the download is dropped and the local-table
				// branch runs.
				if( pforce ) {
					int res = Interlocked.CompareExchange( ref Uploading, 1, 0 );
					while( res != 0 && (DateTime.Now - dtm).TotalSeconds <= 10 ) {
						Thread.Sleep( 100 );
						res = Interlocked.CompareExchange( ref Uploading, 1, 0 );
					}
					if( res != 0 ) {
						pforce = false;
						CurActv.RunOnUiThread( () => {
							CurActv.MsgBox( "Serviciul de comunicatie ocupat temporar." );
						} );
					}
				}

				// dtm now holds the time from GetCurTime; it dates the calendar request below.
				dtm = CurActv.GetCurTime( ref serr );
				if( pforce ) {
					DataDown = 2;
					// Each step sends one async request and then polls every 100 ms until its flag
					// turns true. A non-empty DataErr jumps to the eroare label, and DataDown
					// records which step was reached.
					datacli.GetParamsAsync( dbname, Sha1() );
					var tmini = DateTime.Now;
					while( true ) {
						if( DataParams )
							break;
						Thread.Sleep( 100 );
						if( DataErr.Length > 0 )
							goto eroare;
					}
					DataDown = 3;
					// one group from its first request to the Params row that this download writes
					int lIdGrup = IdGrup;
					datacli.GetTraseeAsync( dbname, lIdGrup, Sha1() );
					tmini = DateTime.Now;
					while( true ) {
						if( DataTrasee )
							break;
						Thread.Sleep( 100 );
						if( DataErr.Length > 0 )
							goto eroare;
					}
					DataDown = 4;
					datacli.GetLocalitatiAsync( dbname, lIdGrup, Sha1() );
					tmini = DateTime.Now;
					while( true ) {
						if( DataLoc )
							break;
						Thread.Sleep( 100 );
						if( DataErr.Length > 0 )
							goto eroare;
					}
					DataDown = 5;
					datacli.GetTarifeAsync( dbname, lIdGrup, Sha1() );
					tmini = DateTime.Now;
					while( true ) {
						if( DataTarife )
							break;
						Thread.Sleep( 100 );
						if( DataErr.Length > 0 )
							goto eroare;
					}
					// Users and cash registers are fetched synchronously here. Both methods handle
					// their own failures and do not set DataErr, so they never stop the download.
					GetListaUsers();
					GetCaseMarcat();
					DataDown = 6;
					datacli.GetTraseeCurseAsync( dbname, lIdGrup, Sha1() );
					tmini = DateTime.Now;
					while( true ) {
						if( DataTraseeCurse )
							break;
						Thread.Sleep( 100 );
						if( DataErr.Length > 0 )
							goto eroare;
					}
					DataDown = 7;
					// The calendar is requested only when the clock reads 2016 or later, and for
					// the current date with the time of day removed.
					if( dtm.Year >= 2016 ) {
						// calendar
						dtm = new DateTime( dtm.Year, dtm.Month, dtm.Day );
						Uploading = 2;
						datacli.GetCalendarCurseAsync( dbname, dtm, Sha1() );
						tmini = DateTime.Now;
						while( true ) {
							if( DataCalendarCurse )
								break;
							Thread.Sleep( 100 );
						}
					}
					//blackandwhite
					Uploading = 2;
					// Waits on DataBlackAndWhite; Uploading is held at 2 during these last
					// requests and then released to 0.
					datacli.GetBlackAndWhiteAsync( dbname, Sha1() );
					while( true ) {
						if( DataBlackAndWhite )
							break;
						Thread.Sleep( 100 );
					}
					Interlocked.Exchange( ref Uploading, 0 );
					cn = ConnOpen();
					SqliteCommand dbcmd = cn.CreateCommand();
					// Group and dbname are written only after every wait has finished. A run that
					// jumps to eroare leaves them unchanged, so the mismatch check above can force
					// a new download later.
					dbcmd.CommandText = "Update Params SET IdGrup=" + lIdGrup.ToString() + ", dbname=@dbn";
					dbcmd.CommandType = CommandType.Text;
					dbcmd.Parameters.Add( "@dbn", DbType.String ).Value = dbname;
					dbcmd.ExecuteNonQuery();
					IdGrupLocal=lIdGrup;
					dbnamelocal=dbname;
					DataDown = 8;
					ConnClose( cn );
					cn = null;
					int lidBon;
					// A numeric IdBiletFooter sends a footer request without waiting for it.
					// Otherwise an existing footer is cleared and saved through
					// UpdateParamsBiletFooter.
					if( IdBiletFooter != "" && int.TryParse( IdBiletFooter, out lidBon ) ) {
						datacli.GetBiletFooterAsync( dbname, lidBon, Sha1() );
					}else if( BiletFooter!="" ) {
						BiletFooter = "";
						CurActv.UpdateParamsBiletFooter();
					}
				}	// end if pforce
				else {
					// caut in tabela User
					if( TableExists( "Users" ) ) {
						// Without a download, users and cash registers are loaded from the tables
						// the last download filled. Read errors are ignored, and a list is cleared
						// only after its Fill succeeds.
						cn = null;
						try {
							cn = ConnOpen();
							var da1 = new SqliteDataAdapter( "Select * From Users Order By UserName", cn );
							DataTable dt1 = new DataTable();
							da1.Fill( dt1 );
							Soferi.Clear();
							for( int i = 0; i < dt1.Rows.Count; i++ ) {
								// Rows with no Id or UserName are skipped, and a null Pwd becomes
								// an empty string.
								if( dt1.Rows[i]["Id"] != System.DBNull.Value && dt1.Rows[i]["UserName"] != System.DBNull.Value ) {
									var u = new User();
									u.Id = Convert.ToInt32( dt1.Rows[i]["Id"] );
									u.UserName = (string)dt1.Rows[i]["UserName"];
									u.Pwd = "";
									if( dt1.Rows[i]["Pwd"] != System.DBNull.Value )
										u.Pwd = (string)dt1.Rows[i]["Pwd"];
									Soferi.Add( u );
								}
							}
						} catch( Exception ) {
						} finally {
							if( cn != null )
								ConnClose( cn );
						}
						cn = null;
					}
					if( TableExists( "CaseMarcat" ) ) {
						cn = null;
						try {
							cn = ConnOpen();
							var da1 = new SqliteDataAdapter( "Select * From CaseMarcat Order By Serie", cn );
							DataTable dt1 = new DataTable();
							da1.Fill( dt1 );
							CaseMarcat.Clear();
							for( int i = 0; i < dt1.Rows.Count; i++ ) {
								if( dt1.Rows[i]["Serie"] != System.DBNull.Value ) {
									var c = new CasaMarcat();
									c.Serie = (string)dt1.Rows[i]["Serie"];
									c.NrAuto = "";
									if( dt1.Rows[i]["NrAuto"] != System.DBNull.Value )
										c.NrAuto = (string)dt1.Rows[i]["NrAuto"];
									CaseMarcat.Add( c );
								}
							}
						} catch( Exception ) {
						} finally {
							if( cn != null )
								ConnClose( cn );
						}
						cn = null;
					}
				}
				// When exactly one cash register is known and no series is set, that register's
				// series is used.
				if( CaseMarcat.Count == 1 && string.IsNullOrWhiteSpace( SerieCasa ) )
					SerieCasa = CaseMarcat[0].Serie;
				
				// Reached by normal flow and by the goto. After a failed forced download,
				// Uploading is released and, if any of routes, localities, fares or schedules had
				// finished, those tables and TraseeShortCut are emptied.
				eroare:
				cn = ConnOpen();
				// caut erori
				if( DataErr.Length > 0 ) {
					if( pforce ) {
						Interlocked.Exchange( ref Uploading, 0 );
						if( DataTrasee || DataLoc || DataTarife || DataTraseeCurse ) {
							string[] sb = new string[] { "Delete From Trasee", "Delete From Localitati",
						"Delete From Tarife", "Delete From TraseeShortCut", "Delete From TraseeCurse" };
							foreach( string str in sb ) {
								SqliteCommand dbcmd = cn.CreateCommand();
								dbcmd.CommandText = str;
								dbcmd.CommandType = CommandType.Text;
								dbcmd.ExecuteNonQuery();
							}
						}
					}
				}
				// Params is read again so CF and the three discounts reflect anything written
				// during the download.
				var da2 = new SqliteDataAdapter( "Select * FROM Params", cn );
				dt = new DataTable();
				da2.Fill( dt );
				ConnClose( cn );
				cn = null;
				if( dt.Rows[0]["CF"] != System.DBNull.Value )
					ParamCF = (string)dt.Rows[0]["CF"];
				Disc1 = (int)(System.Int64)dt.Rows[0]["Disc1"];
				Disc2 = (int)(System.Int64)dt.Rows[0]["Disc2"];
				Disc3 = (int)(System.Int64)dt.Rows[0]["Disc3"];
				CurActv.RunOnUiThread( () => {
					RefreshDiscounturi( CurActv );
				} );
				// Routes are reloaded from the database; false is passed through to ReadTrasee.
				CurActv.ReadTrasee( false );

				DataDown = 9;
				cn = ConnOpen();
				var da3 = new SqliteDataAdapter( "Select * FROM Localitati", cn );
				dt = new DataTable();
				da3.Fill( dt );
				ConnClose( cn );
				cn = null;
				// Localitati is rebuilt from the table. IdLocal becomes the Id of the row named
				// "local" (case and outer spaces ignored), the last such row if there are several,
				// or -1 if there is none.
				Localitati.Clear();
				IdLocal = -1;
				for( int i = 0; i < dt.Rows.Count; i++ ) {
					Localitate l = new Localitate();
					l.Id = (System.Int64)dt.Rows[i]["Id"];
					l.Denumire = (string)dt.Rows[i]["Denumire"];
					l.Long = (double)dt.Rows[i]["Long"];
					l.Lat = (double)dt.Rows[i]["Lat"];
					Localitati.Add( l );
					if( string.Compare( l.Denumire.Trim(), "local", true ) == 0 )
						IdLocal = (int)l.Id;
				}

				// The fare cache is cleared and both spinner indexes go back to -1. The locality
				// spinners get empty adapters and the route spinner gets TrasAd again.
				Tarife.Clear();
				spinPi = -1;
				spinSi = -1;
				List<Localitate> noLocs = new List<Localitate>();
				SpinnerLocsAdapters( noLocs, noLocs );
				CurActv.RunOnUiThread( () => {
					CurActv.FindViewById<Spinner>( Resource.Id.spinnerTrasee ).Adapter = TrasAd;
				} );

				// Stage 10 and lok mark success; quantity 1 and discount 0 are shown in the UI by
				// the finally block.
				DataDown = 10;
				lok = true;
				DiscCur = 0;
				Cant = 1;
			} catch( Exception e ) {
				// Any exception is shown on the UI thread, and lok stays false, so the method
				// returns 0.
				serr = e.Message;
				CurActv.RunOnUiThread( () => {
					CurActv.MsgBox( serr );
				} );
			} finally {
				if( cn != null )
					ConnClose( cn );
				CurActv.RunOnUiThread( () => {
					CurActv.FindViewById<Button>( Resource.Id.buttonTraseu ).Enabled = true;
					if( lok ) {
						CurActv.FindViewById<Button>( Resource.Id.ButtonCantitate ).Text = Cant.ToString();
						CurActv.FindViewById<RadioButton>( Resource.Id.RadioButtonDisc0 ).Checked = true;
					}
				} );
			}

			// DataDown is released only after cleanup, so a new run cannot start earlier. Errors
			// collected in DataErr by background steps are shown only at this point.
			Interlocked.Exchange( ref DataDown, 0 );
			// mesageele terminate in backgroud se afiseaza aici
			if( DataErr.Length > 0 ) {
				CurActv.RunOnUiThread( () => {
					CurActv.MsgBox( DataErr );
				} );
			}

			if( lok )
				return 1;
			else
				return 0;
		}

		/// <summary>
		/// Fetches the cash register list as a JSON array; a reply starting with "eroare" (any
		/// case) counts as an error. A fetch or parse failure returns before the table is touched,
		/// but CaseMarcat in memory may already have been cleared.
		/// </summary>
		private void GetCaseMarcat() {
			string serr;
			try {
				HttpApi htpapi = new HttpApi();
				htpapi.AddParameter( "token", token );
				htpapi.AddParameter( "idFirma", IdFirma.ToString() );
				serr = htpapi.Get( UriApi, "ListaCaseMarcat" );
				if( serr.Length >= 6 && string.Compare( serr.Substring( 0, 6 ), "eroare", true ) == 0 )
					throw new Exception( serr );
				CaseMarcat.Clear();
				if( string.IsNullOrWhiteSpace( serr ) )
					return;
				// Items without Serie are skipped, and a missing or blank NrAuto is stored as an
				// empty string.
				foreach( var item in JsonValue.Parse( serr ) as JsonArray ) {
					JsonObject jo = item as JsonObject;
					if( !jo.ContainsKey( "Serie" ) )
						continue;
					CasaMarcat ci = new CasaMarcat();
					ci.Serie = (string)jo["Serie"];
					if( jo.ContainsKey( "NrAuto" ) )
						ci.NrAuto = (string)jo["NrAuto"];
					if( string.IsNullOrWhiteSpace( ci.NrAuto ) )
						ci.NrAuto = "";

					CaseMarcat.Add( ci );
				}
			} catch( Exception ) {
				return;
			}
			SqliteConnection cn = null;
			// The table is created the first time; creation errors are ignored, and the Delete
			// below then fails into its own catch.
			if( !TableExists( "CaseMarcat" ) ) {
				try {
					cn = ConnOpen();
					serr = "CREATE TABLE CaseMarcat (Serie TEXT (30), NrAuto TEXT (30))";
					SqliteCommand dbcmd = cn.CreateCommand();
					dbcmd.CommandText = serr;
					dbcmd.ExecuteNonQuery();
				} catch( Exception ) {
				} finally {
					if( cn != null )
						ConnClose( cn );
				}
			}
			cn = null;
			// The table is emptied and refilled from the list, reusing one parameterized command
			// for every row.
			try {
				cn = ConnOpen();
				SqliteCommand dbcmd = cn.CreateCommand();
				dbcmd.CommandText = "Delete From CaseMarcat";
				dbcmd.ExecuteNonQuery();
				serr = "Insert Into CaseMarcat (Serie, NrAuto) Values(@Serie, @NrAuto)";
				dbcmd = new SqliteCommand( serr, cn );
				dbcmd.Parameters.Add( "@Serie", DbType.String, 30 );
				dbcmd.Parameters.Add( "@NrAuto", DbType.String, 30 );
				for( int i = 0; i < CaseMarcat.Count; i++ ) {
					dbcmd.Parameters["@Serie"].Value = CaseMarcat[i].Serie;
					dbcmd.Parameters["@NrAuto"].Value = CaseMarcat[i].NrAuto;
					dbcmd.ExecuteNonQuery();
				}
				return;
			} catch( Exception e ) {
				serr = e.Message;
				return;
			} finally {
				if( cn != null )
					ConnClose( cn );
			}
		}

		/// <summary>
		/// Works like GetCaseMarcat for users. It keeps only entries with Actual and Personal true
		/// and at least one of Sofer or Casier. An exception on one item is caught inside the loop,
		/// so the remaining items are still read.
		/// </summary>
		private void GetListaUsers() {
			// cautare prin Union a casierilor si soferilor
			string serr;
			try {
				HttpApi htpapi = new HttpApi();
				htpapi.AddParameter( "token", token );
				htpapi.AddParameter( "idFirma", IdFirma.ToString() );
				serr = htpapi.Get( UriApi, "ListaUsers" );
				if( serr.Length >= 6 && string.Compare( serr.Substring( 0, 6 ), "eroare", true ) == 0 )
					throw new Exception( serr );
				Soferi.Clear();
				if( string.IsNullOrWhiteSpace( serr ) )
					return;
				foreach( var item in JsonValue.Parse( serr ) as JsonArray ) {
					string sret = "";
					try {
						int i;
						JsonObject jo = item as JsonObject;
						if( !jo.ContainsKey( "Actual" ) || !(bool)jo["Actual"] )
							continue;
						bool lSofer = false;
						bool lCasier = false;
						bool lPersonal = false;
						if( jo.ContainsKey( "Personal" ) )
							lPersonal = (bool)jo["Personal"];
						if( !lPersonal )
							continue;

						if( jo.ContainsKey( "Sofer" ) )
							lSofer = (bool)jo["Sofer"];
						if( jo.ContainsKey( "Casier" ) )
							lCasier = (bool)jo["Casier"];
						if( !lSofer && !lCasier )
							continue;

						if( jo.ContainsKey( "UserName" ) ) {
							// Example of the quote stripping: a value read as "abc" with its
							// quotes becomes abc. The length check leaves a single quote character
							// unchanged.
							sret = (string)jo["UserName"];
							// cu jsonvalue returneaza UserName cu "
							if( sret.Length >= 2 && sret[0] == '"' && sret[sret.Length - 1] == '"' )
								sret = sret.Substring( 1, sret.Length - 2 );
							// An entry is added only when it has both a non-empty name and an Id.
							if( sret.Length > 0 && jo.ContainsKey( "Id" ) ) {
								i = (int)jo["Id"];
								User u = new User();
								u.Id = i;
								u.UserName = sret;
								if( jo.ContainsKey( "Pwd" ) )
									u.Pwd = (string)jo["Pwd"];
								if( string.IsNullOrWhiteSpace( u.Pwd ) )
									u.Pwd = "";

								Soferi.Add( u );
							}
						}
					} catch( Exception e ) {
						sret = e.Message;
					}
				}
				SqliteConnection cn = null;
				if( !TableExists( "Users" ) ) {
					try {
						cn = ConnOpen();
						// The Users table is created the first time a list arrives; its Pwd column
						// is declared 16 wide, the same size as the @Pwd parameter below.
						serr = "CREATE TABLE Users (Id INTEGER (4), UserName TEXT (80), Pwd TEXT (16))";
						SqliteCommand dbcmd = cn.CreateCommand();
						dbcmd.CommandText = serr;
						dbcmd.ExecuteNonQuery();
					} catch( Exception ) {
					} finally {
						if( cn != null )
							ConnClose( cn );
					}
				}
				cn = null;
				// The same replace-all copy as for cash registers: every row is deleted, then one
				// row is inserted per entry in Soferi.
				try {
					cn = ConnOpen();
					SqliteCommand dbcmd = cn.CreateCommand();
					dbcmd.CommandText = "Delete From Users";
					dbcmd.ExecuteNonQuery();
					serr = "Insert Into Users (Id, UserName, Pwd) Values(@Id, @UserName, @Pwd)";
					dbcmd = new SqliteCommand( serr, cn );
					dbcmd.Parameters.Add( "@Id", DbType.Int32 );
					dbcmd.Parameters.Add( "@UserName", DbType.String, 80 );
					dbcmd.Parameters.Add( "@Pwd", DbType.String, 16 );
					for( int i = 0; i < Soferi.Count; i++ ) {
						dbcmd.Parameters["@Id"].Value = Soferi[i].Id;
						dbcmd.Parameters["@UserName"].Value = Soferi[i].UserName;
						dbcmd.Parameters["@Pwd"].Value = Soferi[i].Pwd;
						dbcmd.ExecuteNonQuery();
					}
				} catch( Exception e ) {
					serr = e.Message;
				} finally {
					if( cn != null )
						ConnClose( cn );
				}
			} catch( Exception e ) {
				serr = e.Message;
			}
		}
	}
}
