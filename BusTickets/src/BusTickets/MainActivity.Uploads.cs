/*
 * Handles the start/finish trip button and uploads unsent trips (Curse), tickets (Bilete),
 * subscriptions (Abonamente) and GPS positions from the local SQLite database to the remote
 * service. Each static Upload method reads a bounded batch of pending rows, turns each row into
 * tab-separated fields joined by newlines, and calls an async save on datacli. Its matching
 * Completed handler finds the "SaveBileteIDS" marker in the reply, marks or deletes the listed
 * IDs, and clears the shared Uploading flag. A caller must set Uploading from 0 to 1 before
 * calling an Upload method. That method clears the flag itself when it sends nothing, fails, or
 * has no DbFilePath, and otherwise leaves it to the handler. The ticket path hands off to
 * UploadRapoZ instead of clearing the flag directly.
 */
using System;
using System.IO;
using System.Threading;
using System.Security.Cryptography;

using System.Data;
using Mono.Data.Sqlite;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Locations;
using Android.Hardware;
using Android.Hardware.Usb;


namespace BusTickets
{
	public partial class MainActivity : Activity, ILocationListener
	{
		/// <summary>
		/// Runs on a thread-pool thread after a trip ends, so its sleeps (up to about 63 seconds)
		/// never block the UI. It tries trips, then tickets, then subscriptions, each at most once.
		/// It gives up on any not yet started after 60 seconds.
		/// </summary>
		private void UploadCurseAbBilete()
		{
			// Waits up to 3 seconds for NrComSent to reach 0. If it is still non-zero, no upload
			// is attempted.
			DateTime t1=System.DateTime.Now;
			while(NrComSent!=0 && (System.DateTime.Now-t1).TotalSeconds<3)
				Thread.Sleep(100);
			if(NrComSent!=0)
				return;
			bool stop1=false;
			bool stop2=false;
			bool stop3=false;
			t1=DateTime.Now;
			// Each pass tries to take the Uploading flag for each pending upload in turn. An
			// upload that starts an async call keeps the flag until its handler runs, so the later
			// uploads usually start on later one-second passes. An upload that finds nothing to
			// send releases the flag at once, so the next one can start in the same pass.
			while((DateTime.Now-t1).TotalSeconds<60 && (stop1==false || stop2==false || stop3==false))
			{
				if(!stop1 && Interlocked.CompareExchange(ref Uploading,1,0)==0)
				{
					stop1=true;
					UploadTime3=DateTime.Now;
					UploadCurse();
				}
				if(!stop2 && Interlocked.CompareExchange(ref Uploading,1,0)==0)
				{
					stop2=true;
					UploadTime=DateTime.Now;
					UploadBilete();
				}
				if(!stop3 && Interlocked.CompareExchange(ref Uploading,1,0)==0)
				{
					stop3=true;
					UploadTime5=DateTime.Now;
					UploadAbonamente("20");
				}
				Thread.Sleep(1000);
			}
		}
		/// <summary>
		/// While a trip is running, route and trip selection is locked so the open trip cannot be
		/// switched; ControlorMode keeps it unlocked.
		/// </summary>
		private void SpinnersCursaEnable()
		{
			Spinner cbTrasee=this.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
			cbTrasee.Enabled=!CursaStarted || ControlorMode;
			Spinner cbCurse=this.FindViewById<Spinner>(Resource.Id.spCurse);
			cbCurse.Enabled=!CursaStarted || ControlorMode;
			Button btCautaCursa=this.FindViewById<Button>(Resource.Id.button6);
			Button btCopiaCursa=this.FindViewById<Button>(Resource.Id.button7);
			btCautaCursa.Enabled=!CursaStarted || ControlorMode;
			btCopiaCursa.Enabled=!CursaStarted || ControlorMode;
		}
		/// <summary>
		/// Uses the device clock when last32 is unset (year before 2000) or more than 5 minutes
		/// old, otherwise TimpCasa. If the device clock reports a year before 2017, s is set to an
		/// error message, and callers abort when s is non-empty.
		/// </summary>
		private DateTime GetCurTime(ref string s)
		{
			DateTime curTime;
			s="";
		if(last32.Year<2000 || (DateTime.Now-last32).TotalMinutes>5)
		{
			curTime=System.DateTime.Now;
			if(curTime.Year<2017) s="Data/ora neinitializata.";
		}
		else
		{
			curTime=TimpCasa;
		}
		return curTime;
		}
		/// <summary>
		/// Starts a trip when none is open and finishes the open one otherwise. Acting needs two
		/// taps within 1500 ms: tap at 0 ms arms, tap at 900 ms acts, while a tap at 2000 ms only
		/// arms again. Database times are stored as seconds since 1970-01-01 in local time, so
		/// 1970-01-02 00:00 becomes 86400.
		/// </summary>
		private void Click_Start(object sender, EventArgs eventArgs)
		{
			string sqlerr="";
			if(ControlorMode) return;
			if(IdGrup<0)
			{
				MsgBox("Lipseste grupul de trasee.");
				return;
			}
			// Login and register checks apply only when starting, so an open trip can still be
			// finished without them.
			if(IdSof<0 && !CursaStarted)
			{
				MsgBox("Casier/Sofer lipsa. Dati Login.");
				return;
			}
			if(SerieCasa.Length==0 && !CursaStarted)
			{
				MsgBox("Lipseste casa de marcat. Setati in configurare."); 
				return;
			}
			Spinner cbTrasee=this.FindViewById<Spinner>(Resource.Id.spinnerTrasee);
			if(cbTrasee.SelectedItemPosition<0)
			{
				MsgBox("Nu este selectat nici un traseu.");
				return;
			}
			if(cbTrasee.SelectedItemPosition>=Trasee.Count)
			{
				MsgBox("Eroare pozitionare traseu.");
				return;
			}
			Traseu tr=Trasee[cbTrasee.SelectedItemPosition];
			Spinner cbCurse=this.FindViewById<Spinner>(Resource.Id.spCurse);
			if(!CursaStarted)
			{
				// The trip index is later used as a row index into tbTraseeCurse, so the spinner
				// items must be in the same order as that table's rows.
				if(cbCurse.SelectedItemPosition<0 || cbCurse.SelectedItemPosition>=cbCurse.Count)
				{
					MsgBox("Nu este selectata cursa.");
					return;
				}
			}
			if(CursaStarted && DataCursa.Year<2000)
			{
				MsgBox("Data cursa eronata.");
				return;
			}
			bool b;
			// A clickStart year before 2000 is the disarmed sentinel, so the next tap arms.
			if(clickStart.Year<2000)
				b=true;
			else if((System.DateTime.Now-clickStart).TotalMilliseconds>1500)
				b=true;
			else
				b=false;
			Button btStart=this.FindViewById<Button>(Resource.Id.btStart);
			if(b)
			{
				clickStart=System.DateTime.Now;
				btStart.SetBackgroundColor(Android.Graphics.Color.Lime);
				// One-shot timer: StartTimed restores the normal colour after 1.5 s, showing the
				// tap window has expired.
				System.Timers.Timer tm=new System.Timers.Timer(1500);
				tm.Elapsed += new System.Timers.ElapsedEventHandler(StartTimed);
				tm.Enabled=true;
			}
			else
			{
				// This tap acts and disarms the button, so a third tap only arms it again.
				clickStart=new DateTime(1900,1,1);
				// Disabled during the database work so repeated taps cannot run it twice; it is
				// re-enabled on every exit path below.
				btStart.Enabled=false;
				DateTime startDT=new DateTime(1970,1,1);
				DateTime curTime=GetCurTime(ref sqlerr);
				if(sqlerr.Length>0)
				{
					this.RunOnUiThread(delegate() {BiletExternEnd(sqlerr,true);});
					btStart.Enabled=true;
					return;
				}
				string cursql="";
				string s="";
				SqliteConnection conn=null;
				try
				{
					conn=ConnOpen(); 
					if(!CursaStarted)
					{
						// Before inserting, every trip still open (DataFin null) is closed at the
						// current time and queued for upload again. This leaves at most one open
						// trip.
						cursql="Update Curse SET DataFin=@DataFin, Upload=0 Where (DataFin Is Null)";
						SqliteCommand cmd1=new SqliteCommand(cursql, conn);
						cmd1.Parameters.AddWithValue("@DataFin",(curTime-startDT).TotalSeconds);
						cmd1.ExecuteNonQuery();
						cursql="Insert Into Curse (IdT, IdG, Data, OraPlec, DataStart, Upload, IdSof,"+
							" SerieCasa, LV, SL, CS) Values("+
							tr.Id.ToString()+", "+IdGrup.ToString()+", @Data, @OraPlec,"+
							" @DataStart, 0, @IdSof, @SerieCasa, @LV, @SL, @CS)";
						SqliteCommand cmd=new SqliteCommand(cursql,conn);
						cmd.Parameters.AddWithValue("@DataStart",(curTime-startDT).TotalSeconds);
						// Data is the date only, while DataStart keeps the full time. For 08:30 on
						// day N, DataStart is midnight-of-N seconds plus 30600, and Data is
						// midnight of N.
						curTime=new DateTime(curTime.Year,curTime.Month,curTime.Day);
						cmd.Parameters.AddWithValue("@Data",(curTime-startDT).TotalSeconds);
						cursql=(string)tbTraseeCurse.Rows[cbCurse.SelectedItemPosition]["OraPlec"];
						cmd.Parameters.AddWithValue("@OraPlec",cursql);
						// LV, SL and CS are copied from the selected trip row as bytes, and DBNull
						// is kept as NULL.
						SqliteParameter param=cmd.Parameters.Add("@LV", DbType.Byte);
						object o2=tbTraseeCurse.Rows[cbCurse.SelectedItemPosition]["LV"];
						if(o2==System.DBNull.Value) { param.Value=o2; }
						else param.Value=System.Convert.ToByte(o2);
						param=cmd.Parameters.Add("@SL", DbType.Byte);
						o2=tbTraseeCurse.Rows[cbCurse.SelectedItemPosition]["SL"];
						if(o2==System.DBNull.Value) { param.Value=o2; }
						else param.Value=System.Convert.ToByte(o2);
						param=cmd.Parameters.Add("@CS", DbType.Byte);
						o2=tbTraseeCurse.Rows[cbCurse.SelectedItemPosition]["CS"];
						if(o2==System.DBNull.Value) { param.Value=o2; }
						else param.Value=System.Convert.ToByte(o2);

						cmd.Parameters.AddWithValue("@IdSof",IdSof);
						cmd.Parameters.AddWithValue("@SerieCasa",SerieCasa);
						cmd.ExecuteNonQuery();
						// DataCursa holds the date-only value, which is the key used to find this
						// trip again when finishing.
						DataCursa=curTime;
					}
					else
					{
						// Closes only the open trip matching the selected route, group and
						// DataCursa. Setting Upload=0 makes UploadCurse resend the row with its
						// end time.
						cursql="Update Curse SET DataFin=@DataFin, Upload=0 Where "+
							"IdT="+tr.Id.ToString()+" And IdG="+IdGrup.ToString()+
							" And Data=@Data And (DataFin Is Null)";
						SqliteCommand cmd=new SqliteCommand(cursql, conn);
						cmd.Parameters.AddWithValue("@Data",(DataCursa-startDT).TotalSeconds);
						cmd.Parameters.AddWithValue("@DataFin",(curTime-startDT).TotalSeconds);
						cmd.ExecuteNonQuery();
						// The 1900 date marks no open trip; the year-before-2000 check above
						// rejects finishing with it.
						DataCursa=new DateTime(1900,1,1);
						// SQLite changes() returns the row count of the last statement on this
						// connection, so 0 means no matching open trip was found.
						SqliteDataAdapter adap=new SqliteDataAdapter("Select changes()", conn);
						DataTable tbx=new DataTable();
						adap.Fill(tbx);
						Spinner curcb=CurActv.FindViewById<Spinner>(Resource.Id.spCurse);
						int nrc1=curcb.SelectedItemPosition;
						// Moves the trip selection to the next trip, unless the last one is
						// already selected.
						if(nrc1<curcb.Count-1)
							curcb.SetSelection(nrc1+1);
						if(tbx.Rows.Count==0 || (long)tbx.Rows[0][0]==0)
						{
							MsgBox("Eroare: Cursa nu a fost actualizata");
						}
					}
					// Only reached when every statement succeeded; on an exception the trip state
					// stays as it was.
					CursaStarted=!CursaStarted;
				}
				catch(Exception er1)
				{
					s=er1.Message;
				}
				finally
				{
					ConnClose(conn);
				}
				btStart.Enabled=true;
				// On a database error the message is shown and the UI refresh and upload below are
				// skipped.
				if(s.Length>0)
				{
					MsgBox(s);
					return;
				}
				if(!CursaStarted)
				{
					CheckDataChanged();
					PreparePrintBilet(false);
				}
				CheckBtBileteEnable();
				SpinnersCursaEnable();
				btStartColor();
				// Uploads are queued only after finishing a trip.
				if(!CursaStarted)
					ThreadPool.QueueUserWorkItem(delegate(object o) {UploadCurseAbBilete();});
			}
		}//Click_Start

		/// <summary>
		/// Runs on a timer thread, so the timer is stopped and disposed on its first tick and the
		/// UI change is posted to the UI thread.
		/// </summary>
		private void StartTimed(object sender, System.Timers.ElapsedEventArgs e)
		{
			System.Timers.Timer tm=(System.Timers.Timer)sender;
			tm.Enabled=false;
			tm.Dispose();
			this.RunOnUiThread(delegate() {btStartColor();});
		}
		/// <summary>
		/// Text and colour follow CursaStarted. A disabled button is always grey, overriding both.
		/// </summary>
		private void btStartColor()
		{
			Button btStart=this.FindViewById<Button>(Resource.Id.btStart);
			Android.Graphics.Color col;
			if(CursaStarted)
			{
				btStart.Text="FINALIZARE";
				col=Android.Graphics.Color.Cyan;
			}
			else
			{
				btStart.Text=" START ";
				col=Android.Graphics.Color.Yellow;
			}
			if(!btStart.Enabled) 
				col=Android.Graphics.Color.Gray;
			btStart.SetBackgroundColor(col);
			btStart.SetTextColor(Android.Graphics.Color.Black);
		}

		/// <summary>
		/// Sends the 16 oldest GPS rows. There is no Upload column filter, because confirmed rows
		/// are deleted, so whatever remains in PozGPS is the queue.
		/// </summary>
		private static void UploadPozGPS()
		{
			bool releaseIsUploading=true;
			if(DbFilePath.Length==0)
			{
				Interlocked.Exchange(ref Uploading,0);
				return;
			}
			SqliteConnection conn=null;
			// Sha1() is computed before any database work and sent with every batch.
			string serial=Sha1();
			string sr="";
			string s="";
			try
			{
				conn=ConnOpen();
				SqliteDataAdapter adap=new SqliteDataAdapter("Select * FROM PozGPS Order By Data limit 16", conn);
				int nrc;
				DataTable tbx=new DataTable();
				adap.Fill(tbx);
				for(nrc=0;nrc<tbx.Rows.Count;nrc++)
				{
					DataRow row=tbx.Rows[nrc];
					s=row["ID"]+"\t";
					s+=System.Convert.ToString(row["Data"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";
					s+=row["SerieCasa"]+"\t";
					// Null columns still emit their tab so every line keeps the same column count
					// for the receiver.
					if(row["IdSof"]!=System.DBNull.Value) { s+=row["IdSof"]+"\t";}
					else { s+="\t";}
					if(row["Long"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["Long"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";}
					else { s+="\t";}
					if(row["Lat"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["Lat"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";}
					else { s+="\t";}
					if(row["Nrc"]!=System.DBNull.Value) { s+=row["Nrc"]+"\t";}
					else { s+="\t";}
					if(row["IdG"]!=System.DBNull.Value) { s+=row["IdG"]+"\t";}
					else { s+="\t";}
					if(row["IdT"]!=System.DBNull.Value) { s+=row["IdT"]+"\t";}
					else { s+="\t";}
					if(row["OraPlecCursa"]!=System.DBNull.Value) { s+=row["OraPlecCursa"];}
					if(sr.Length>0)
						sr+="\n";
					sr+=s;
				}
				if(sr.Length>0)
				{
					datacli.SaveGPSAsync(dbname, serial, sr);
					// From here the completion handler owns releasing Uploading. If the call
					// itself throws, the flag is still released below.
					releaseIsUploading=false;
				}
			}
			catch(Exception er1)
			{
				sr=er1.Message;
			}
			finally
			{
				ConnClose(conn);
			}
			if(releaseIsUploading)
			{
				Interlocked.Exchange(ref Uploading,0);
			}
		}
		/// <summary>
		/// If the call failed or was cancelled, result stays empty or lacks the marker. Nothing is
		/// deleted, so the same rows are sent on the next attempt.
		/// </summary>
		private static void UploadPozGPSCompleted(object sender, SaveGPSCompletedEventArgs e)
		{
			string result="";
			string s="";
			if(e.Error!=null)
			{
				s=e.Error.Message;
			}
			else if(e.Cancelled)
			{
				s="Canceled";
			}
			try
			{
				result=e.Result;
			}
			catch(Exception er)
			{
				s=er.Message;
			}
			s="";
			// Reply format: the marker line, then one ID per line; e.g. "SaveBileteIDS\n12\n15"
			// deletes rows 12 and 15.
			int i1=result.IndexOf("SaveBileteIDS");
			if(i1>=0)
			{
				StringReader strReader;
				strReader=new StringReader(result.Substring(i1));
				SqliteConnection conn=null;
				try
				{
					conn=ConnOpen(); 
					// The first ReadLine returns the marker line itself and is discarded; the
					// second reads the first ID.
					s=strReader.ReadLine();
					s=strReader.ReadLine();
					while(s!=null)
					{
						SqliteCommand cmd=new SqliteCommand("Delete from PozGPS where Id=@Id", conn);
						cmd.Parameters.AddWithValue("@Id",s);
						cmd.ExecuteNonQuery();
						s=strReader.ReadLine();
					}
				}
				catch(Exception er1)
				{
					s=er1.Message;
				}
				finally
				{
					ConnClose(conn);
					strReader.Close();
				}
			}
			// The flag is cleared whatever the outcome, so a failed reply does not block later
			// uploads.
			Interlocked.Exchange(ref Uploading,0);
		}

		/// <summary>
		/// The default batch is 10, while UploadCurseAbBilete passes "20". An empty pLimit sends
		/// every pending row. pLimit is appended to the SQL text as given.
		/// </summary>
		private static void UploadAbonamente(string pLimit="10")
		{
			if(DbFilePath.Length==0)
			{
				Interlocked.Exchange(ref Uploading,0);
				return;
			}
			bool releaseIsUploading=true;
			string sql;
			string sr="";
			SqliteConnection conn=null;
			string serial=Sha1();
			try
			{
				string s="";
				conn=ConnOpen(); 
				// Oldest records by DataRec go first, so a backlog drains in creation order across
				// calls.
				sql="Select * FROM Abonamente Where Upload=0 Order By DataRec ";
				if(pLimit.Length>0)
					sql+=" limit " + pLimit;
				SqliteDataAdapter adap=new SqliteDataAdapter(sql, conn);
				int nrc;
				DataTable tbx=new DataTable();
				adap.Fill(tbx);
				for(nrc=0;nrc<tbx.Rows.Count;nrc++)
				{
					DataRow row=tbx.Rows[nrc];
					s=row["Id"]+"\t";
					s+=row["IdCard"]+"\t";
					s+=row["CF"]+"\t";
					if(row["IdTipLeg"]!=System.DBNull.Value) { s+=row["IdTipLeg"]+"\t";}
					else { s+="\t";}
					s+=row["Nume"]+"\t";
					s+=row["Prenume"]+"\t";
					if(row["CI"]!=System.DBNull.Value) { s+=row["CI"]+"\t";}
					else { s+="\t";}
					if(row["CNP"]!=System.DBNull.Value) { s+=row["CNP"]+"\t";}
					else { s+="\t";}
					if(row["DataNasterii"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["DataNasterii"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";}
					else { s+="\t";}
					// DeLa and PanaLa are written without a null check; Convert.ToString turns
					// DBNull into an empty string.
					s+=System.Convert.ToString(row["DeLa"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";
					s+=System.Convert.ToString(row["PanaLa"],System.Globalization.NumberFormatInfo.InvariantInfo);
					if(sr.Length>0) sr+="\n";
					sr+=s;
				}
				if(sr.Length>0)
				{
					datacli.SaveAbonamentAsync(dbname, serial, sr);
					releaseIsUploading=false;
				}
			}
			catch(Exception er1)
			{
				sr=er1.Message;
			}
			finally
			{
				ConnClose(conn);
			}
			if(releaseIsUploading)
			{
				Interlocked.Exchange(ref Uploading,0);
			}
		}
		/// <summary>
		/// Marks the confirmed subscriptions as sent (Upload=1). Unconfirmed ones stay at 0 and are
		/// picked up again by the next batch.
		/// </summary>
		private static void UploadAbonamenteCompleted(object sender, SaveAbonamentCompletedEventArgs e)
		{
			string result="";
			string s="";
			if(e.Error!=null)
			{
				s=e.Error.Message;
			}
			else if(e.Cancelled)
			{
				s="Canceled";
			}
			try
			{
				result=e.Result;
			}
			catch(Exception er)
			{
				s=er.Message;
			}
			s="";
			// The subscription reply uses the same "SaveBileteIDS" marker as the other uploads.
			int i1=result.IndexOf("SaveBileteIDS");
			if(i1>=0)
			{
				StringReader strReader;
				strReader=new StringReader(result.Substring(i1));
				SqliteConnection conn=null;
				try
				{
					conn=ConnOpen(); 
					s=strReader.ReadLine();
					s=strReader.ReadLine();
					while(s!=null)
					{
						SqliteCommand cmd=new SqliteCommand("Update Abonamente SET Upload=1 where Id=@Id", conn);
						cmd.Parameters.AddWithValue("@Id",s);
						cmd.ExecuteNonQuery();
						s=strReader.ReadLine();
					}
				}
				catch(Exception er1)
				{
					s=er1.Message;
				}
				finally
				{
					ConnClose(conn);
					strReader.Close();
				}
			}
			Interlocked.Exchange(ref Uploading,0);
		}

		/// <summary>
		/// Sends up to 20 pending trips, oldest date and start first. A trip closed after it was
		/// sent is resent, because closing sets Upload back to 0.
		/// </summary>
		private static void UploadCurse(string pLimit="20")
		{
			if(DbFilePath.Length==0)
			{
				Interlocked.Exchange(ref Uploading,0);
				return;
			}
			bool releaseIsUploading=true;
			string sql;
			string sr="";
			SqliteConnection conn=null;
			string serial=Sha1();
			try
			{
				string s="";
				conn=ConnOpen(); 
				sql="Select * FROM Curse Where Upload=0 Order By Data, DataStart ";
				if(pLimit.Length>0)
					sql+=" limit " + pLimit;
				SqliteDataAdapter adap=new SqliteDataAdapter(sql, conn);
				int nrc;
				DataTable tbx=new DataTable();
				adap.Fill(tbx);
				for(nrc=0;nrc<tbx.Rows.Count;nrc++)
				{
					DataRow row=tbx.Rows[nrc];
					s=row["ID"]+"\t";
					s+=System.Convert.ToString(row["Data"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";
					s+=row["OraPlec"]+"\t";
					s+=row["SerieCasa"]+"\t";
					if(row["IdSof"]!=System.DBNull.Value) { s+=row["IdSof"]+"\t";}
					else { s+="\t";}
					if(row["IdG"]!=System.DBNull.Value) { s+=row["IdG"]+"\t";}
					else { s+="\t";}
					if(row["IdT"]!=System.DBNull.Value) { s+=row["IdT"]+"\t";}
					else { s+="\t";}
					if(row["DataStart"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["DataStart"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";}
					else { s+="\t";}
					if(row["DataFin"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["DataFin"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";}
					else { s+="\t";}
					if(row["LV"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["LV"])+"\t";}
					else { s+="\t";}
					if(row["SL"]!=System.DBNull.Value) { s+=System.Convert.ToString(row["SL"])+"\t";}
					else { s+="\t";}
					// CS is the last field and has no trailing tab, so an empty CS leaves the line
					// ending after the SL tab.
					if(row["CS"]!=System.DBNull.Value) {s+=System.Convert.ToString(row["CS"]);}
					if(sr.Length>0) sr+="\n";
					sr+=s;
				}
				if(sr.Length>0)
				{
					datacli.SaveCursaAsync(dbname,serial,sr);
					releaseIsUploading=false;
				}
			}
			catch(Exception er1)
			{
				sr=er1.Message;
			}
			finally
			{
				ConnClose(conn);
			}
			if(releaseIsUploading)
			{
				Interlocked.Exchange(ref Uploading,0);
			}
		}
		/// <summary>
		/// Marks confirmed trips as sent. If a trip is closed again later, Click_Start resets it to
		/// 0.
		/// </summary>
		private static void UploadCursaCompleted(object sender, SaveCursaCompletedEventArgs e)
		{
			string result="";
			string s="";
			if(e.Error!=null)
			{
				s=e.Error.Message;
			}
			else if(e.Cancelled)
			{
				s="Canceled";
			}
			try
			{
				result=e.Result;
			}
			catch(Exception er)
			{
				s=er.Message;
			}
			s="";
			int i1=result.IndexOf("SaveBileteIDS");
			if(i1>=0)
			{
				StringReader strReader;
				strReader=new StringReader(result.Substring(i1));
				SqliteConnection conn=null;
				try
				{
					conn=ConnOpen(); 
					s=strReader.ReadLine();
					s=strReader.ReadLine();
					while(s!=null)
					{
						SqliteCommand cmd=new SqliteCommand("Update Curse SET Upload=1 where Id=@Id", conn);
						cmd.Parameters.AddWithValue("@Id",s);
						cmd.ExecuteNonQuery();
						s=strReader.ReadLine();
					}
				}
				catch(Exception er1)
				{
					s=er1.Message;
				}
				finally
				{
					ConnClose(conn);
					strReader.Close();
				}
			}
			Interlocked.Exchange(ref Uploading,0);
		}
		/// <summary>
		/// Sends tickets that are not errors (Er=0) and have either no NrZ or Tiparit=1, oldest
		/// first, 30 at a time. When nothing is sent, it hands off to UploadRapoZ rather than
		/// clearing Uploading itself.
		/// </summary>
		private static void UploadBilete(string pLimit="30")
		{
			if(DbFilePath.Length==0)
			{
				Interlocked.Exchange(ref Uploading,0);
				return;
			}
			bool releaseIsUploading=true;
			string sql;
			string sr="";
			SqliteConnection conn=null;
			string serial=Sha1();
			try
			{
				string s="";
				conn=ConnOpen(); 
				sql="Select * FROM Bilete Where UpLoad=0 And Er=0 And (NrZ Is Null Or Tiparit=1) Order By Data ";
				if(pLimit.Length>0)
					sql+=" limit " + pLimit;
				SqliteDataAdapter adap=new SqliteDataAdapter(sql, conn);
				int nrc;
				DataTable tbx=new DataTable();
				adap.Fill(tbx);
				for(nrc=0;nrc<tbx.Rows.Count;nrc++)
				{
					DataRow row=tbx.Rows[nrc];
					s=row["ID"]+"\t"+row["SerieCasa"]+"\t"+row["IdSof"]+"\t";
					if(row["NrZ"]!=System.DBNull.Value) { s+=row["NrZ"];}
					s+="\t";
					// The double tab leaves one empty column between Data and IdG.
					s+=System.Convert.ToString(row["Data"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t"+"\t";
					s+=row["IdG"]+"\t"+row["IdT"]+"\t"+row["IdPlec"]+"\t"+row["IdSos"]+"\t";
					if(row["IdAb"]!=System.DBNull.Value) { s+=row["IdAb"];}
					s+="\t"+row["Nrb"]+"\t"+System.Convert.ToString(row["Pret"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";
					if(row["CotaTVA"]!=System.DBNull.Value) s+=System.Convert.ToString(row["CotaTVA"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";
					else s+="\t";
					s+=row["Disc"]+"\t"+row["Anulat"]+"\t"+row["Extern"]+"\t"+row["Nr"]+"\t";
					s+=row["Ab"]+"\t"+row["Legitimatie"]+"\t";
					// Long and Lat are sent together or not at all; either way two fields follow,
					// because the tab added just after this closes the second field.
					if(row["Long"]==System.DBNull.Value || row["Lat"]==System.DBNull.Value) { s+="\t";}
					else { s+=System.Convert.ToString(row["Long"],System.Globalization.NumberFormatInfo.InvariantInfo)+"\t";
							s+=System.Convert.ToString(row["Lat"],System.Globalization.NumberFormatInfo.InvariantInfo);}
					s+="\t";
					if(row["DataCursa"]!=System.DBNull.Value) s+=System.Convert.ToString(row["DataCursa"],System.Globalization.NumberFormatInfo.InvariantInfo);
					s+="\t";
					if(row["OraPlecCursa"]!=System.DBNull.Value) { s+=row["OraPlecCursa"];}
					s+="\t";
					if(row["CF"]!=System.DBNull.Value) {s+=row["CF"];}
					if(sr.Length>0) sr+="\n";
					sr+=s;
				}
				if(sr.Length>0)
				{
					datacli.SaveBileteAsync(dbname,serial,sr);
					releaseIsUploading=false;
				}
			}
			catch(Exception er1)
			{
				sr=er1.Message;
			}
			finally
			{
				ConnClose(conn);
			}
			if(releaseIsUploading)
			{
				// Skipped when an async save started, because SaveBileteCompleted makes this same
				// call.
				UploadRapoZ();
			}
		}
		/// <summary>
		/// Marks confirmed tickets as sent and then continues with UploadRapoZ, whether or not the
		/// reply could be parsed.
		/// </summary>
		private static void SaveBileteCompleted(object sender, SaveBileteCompletedEventArgs e)
		{
			string result="";
			string s="";
			if(e.Error!=null)
			{
				s=e.Error.Message;
			}
			else if(e.Cancelled)
			{
				s="Canceled";
			}
			try
			{
				result=e.Result;
			}
			catch(Exception er)
			{
				s=er.Message;
			}
			s="";
			int i1=result.IndexOf("SaveBileteIDS");
			if(i1>=0)
			{
				StringReader strReader;
				strReader=new StringReader(result.Substring(i1));
				SqliteConnection conn=null;
				try
				{
					conn=ConnOpen(); 
					s=strReader.ReadLine();
					s=strReader.ReadLine();
					while(s!=null)
					{
						// IDs not listed in the reply keep Upload=0 and are retried by the next
						// UploadBilete.
						SqliteCommand cmd=new SqliteCommand("Update Bilete SET Upload=1 Where ID=@Id", conn);
						cmd.Parameters.AddWithValue("@Id",s);
						cmd.ExecuteNonQuery();
						s=strReader.ReadLine();
					}
				}
				catch(Exception er1)
				{
					s=er1.Message;
				}
				finally
				{
					ConnClose(conn);
					strReader.Close();
				}
			}
			UploadRapoZ();
		}
	}
}
