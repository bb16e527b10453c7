/*
 * Links the app to a cash register over TCP and keeps the local SQLite ticket store in step with
 * it and with a remote service. SendComanda frames a command and either blocks until the matching
 * ReceivedComNN handler clears NrComSent or writes asynchronously through OnCmdBufWrite. The
 * handlers decode replies into shared fields (register series, driver, group, VAT rate, register
 * clock, Z and receipt counters) that SaveBon then writes into each new Bilete row. UploadRapoZ
 * sends pending RapoZ rows, and SaveRapoZCompleted deletes the IDs the reply confirms; the
 * Uploading flag is held from the send until that reply. NotUploaded and DeleteUploaded share the
 * InNotUploaded flag to report and prune rows already uploaded.
 */
using System;
using System.Text;
using System.IO;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Locations;
using Android.Print;
using System.Net.NetworkInformation;
using System.Threading;
using System.Globalization;
using System.Data;
using System.Linq;
using Android.Preferences;
using Java.Text;
using Mono.Data.Sqlite;
using System.Json;


namespace BusTickets
{
	public partial class MainActivity : Activity, ILocationListener
  {
       //Upload to VPS service (call rapoz)
       private static void UploadRapoZ()
       {
           // With no database path there is nothing to read, so the Uploading flag is released at
           // once; every exit that does not start a send releases it.
           if (DbFilePath == "")
           {
               Interlocked.Exchange(ref Uploading, 0);
               return;
           }

           // Stays true unless the asynchronous send is started, so the Uploading flag stays held
           // only while a SaveRapoZCompleted reply is still due.
           bool exitnow = true;
           //connect to db
           string cs, rs = "";
           SqliteConnection dc = null;
           string hash = Sha1();

           try
           {
               dc = ConnOpen();

               // UpLoad=0 picks rows not yet sent, and ordering by Data sends them oldest first.
               cs = "Select * FROM RapoZ Where UpLoad=0 Order By Data ";
               SqliteDataAdapter da = new SqliteDataAdapter(cs, dc);
               DataTable dt = new DataTable();
               da.Fill(dt);
               for (int i = 0; i < dt.Rows.Count; i++)
               {
                   DataRow dr = dt.Rows[i];
                   // Builds one tab-separated record of six fields: ID, SerieCasa, Nr, Data,
                   // IdSof, CotaTVA; the invariant format keeps '.' as the decimal mark, so a rate
                   // reads as 0.19 and not 0,19.
                   cs = dr["ID"] + "\t" + dr["SerieCasa"] + "\t" + dr["Nr"] + "\t" +
                       Convert.ToString(dr["Data"], NumberFormatInfo.InvariantInfo) + "\t";
                   // A null IdSof or CotaTVA leaves its field empty, but the tab before CotaTVA is
                   // still added, so every record keeps six fields.
                   if (dr["IdSof"] != DBNull.Value)
                   {
                       cs += dr["IdSof"];
                   }
                   cs += "\t";
                   if (dr["CotaTVA"] != DBNull.Value)
                   {
                       cs += Convert.ToString(dr["CotaTVA"], NumberFormatInfo.InvariantInfo);
                   }
                   // Records are joined by newlines with no trailing newline; for example, two
                   // rows give "r1\nr2".
                   if (rs != "")
                   {
                       rs += "\n";
                   }
                   rs += cs;
               }//i

               if (rs != "")
               {
                   // Rows are not marked as sent here; they stay in RapoZ until SaveRapoZCompleted
                   // deletes them by ID, so a lost reply only means they are sent again on the
                   // next run.
                   datacli.SaveRapoZAsync(dbname, hash, rs);
                   exitnow = false;
               }
           }
           catch (System.Exception e)
           {
               // The message only replaces rs; exitnow is still true in this case, so the flag is
               // released below.
               rs = e.Message;
           }
           finally
           {
               ConnClose(dc);
           }

           if (exitnow)
           {
               Interlocked.Exchange(ref Uploading, 0);
           }
       }

       //event handler cand se primeste raspunsul de la VPS
       private static void SaveRapoZCompleted(object sender, SaveRapoZCompletedEventArgs e)
       {
           string res = "", err = "";

           if (e.Error != null)
           {
               err = e.Error.Message;
           }
           else if (e.Cancelled == true)
           {
               err = "Canceled";
           }
           try
           {
               // Reading Result can throw when the call failed or was cancelled; res then stays
               // "", IndexOf returns -1 and no row is deleted.
               res = e.Result;
           }
           catch (System.Exception ee)
           {
               err= ee.Message;
           }
           err = "";

           // Everything before the marker is skipped, and parsing starts at the marker line.
           int i = res.IndexOf("SaveBileteIDS");
           if (i >= 0)
           {
               //this is my result
               StringReader sr = new StringReader(res.Substring(i));
               SqliteConnection dc = null;

               try
               {
                    dc = ConnOpen();

                   //read all rows
                   err = sr.ReadLine();
                   // The first ReadLine consumed the marker line itself, so this one reads the
                   // first acknowledged ID.
                   err = sr.ReadLine();

                   // Each remaining line is taken as one RapoZ ID; an ID that is no longer in the
                   // table deletes nothing.
                   while (err != null)
                   {
                      //id in tabela 
                      SqliteCommand cmd = new SqliteCommand("Delete From RapoZ Where ID=@ID", dc);
                      cmd.Parameters.AddWithValue("@ID", err);

                      cmd.ExecuteNonQuery();

                      err = sr.ReadLine();
                   }

               }
               catch (System.Exception ee)
               {
                   err = ee.Message;
               }
               finally
               {
                   ConnClose(dc);
                   sr.Close();
               }
			} //i>=0

          // Released on every path, whether or not the reply parsed, so the next UploadRapoZ can
          // run.
          Interlocked.Exchange(ref Uploading, 0);
       }

       private void DeleteUploaded()
       {
           if (DbFilePath == "")
           {
               Interlocked.Exchange(ref InNotUploaded, 0);
               return;
           }

           // Data columns hold seconds since this base date, so the cutoff is converted to the
           // same scale.
           DateTime beginningOfTime = new DateTime(1970, 01, 01);
           string s = "";
           // A non-empty s from GetCurTime is treated as failure, and the method stops without
           // deleting anything.
           DateTime crtTime = GetCurTime(ref s);
           if (s.Length > 0)
           {
               Interlocked.Exchange(ref InNotUploaded, 0);
               return;
           }

           // Keeps five days of uploaded history; for example, if now is 1,000,000 s after the
           // base date, the cutoff is 1,000,000 - 432,000 = 568,000.
           DateTime dt = crtTime.AddDays(-5);

           //convert dt to double          
           double d = (dt - beginningOfTime).TotalSeconds;

           SqliteConnection dc = null;

           // If the open fails, the flag is released and nothing is deleted.
           try
           {
               dc = ConnOpen();
           }
           catch (System.Exception e)
           {
               s = e.Message;
               ConnClose(dc);
               Interlocked.Exchange(ref InNotUploaded, 0);
               return;
           }

           try
           {
               // Each table is pruned in its own try, so a failed delete on one table does not
               // skip the others unless the connection is found closed.
               SqliteCommand cmd;

               //stergem bilet
               cmd = new SqliteCommand("Delete From Bilete Where Upload=1 And Data<@Data", dc);
               cmd.Parameters.AddWithValue("@Data", d);
               cmd.ExecuteNonQuery();
           }
           catch (System.Exception e)
           {
               s = e.Message;
               if (dc.State == ConnectionState.Closed)
               {
                   Interlocked.Exchange(ref InNotUploaded, 0);
                   return;
               }
           }
           
           try
           {
               SqliteCommand cmd;

               //stergem curse
               cmd = new SqliteCommand("Delete From Curse Where Upload=1 And DataStart<@Data And (DataFin Is Not Null)", dc);
               cmd.Parameters.AddWithValue("@Data", d);
               cmd.ExecuteNonQuery();
           }
           catch (System.Exception e)
           {
               s = e.Message;
           }
           
           try
           {
               SqliteCommand cmd;

               //stergem abonamente
               cmd = new SqliteCommand("Delete From Abonamente Where Upload=1 And DataRec<@Data", dc);
               cmd.Parameters.AddWithValue("@Data", d);
               cmd.ExecuteNonQuery();
           }
           catch (System.Exception e)
           {
               s = e.Message;
               if (dc.State == ConnectionState.Closed)
               {
                   Interlocked.Exchange(ref InNotUploaded, 0);
                   return;
               }
           }
           
           ConnClose(dc);

           // Clears the same flag NotUploaded takes, so the two never work on the tables at once.
           Interlocked.Exchange(ref InNotUploaded, 0);
       }

       /// <summary>
       /// Maps a SQL NULL to 0; SUM over an empty table returns NULL, so an empty Bilete gives
       /// "ramase de trimis=0".
       /// </summary>
       private int ValToInt(object val)
       {
           if (val == DBNull.Value)
           {
               return 0;
           }
           return Convert.ToInt32(val);
       }
       //retun true if in not
       private bool NotUploaded(out string sBil, out string sCurse, out string sAbo, out string sGps)
       {
           // The outputs are cleared first, so every false return leaves all four strings empty.
           sBil = "";
           sCurse = "";
           sAbo = "";
           sGps = "";

           if (DbFilePath == "")
           {
               return false;
           }

           // Takes the flag only if it is 0; when another holder has it, the call returns false at
           // once instead of waiting.
           if (Interlocked.CompareExchange(ref InNotUploaded, 1, 0) != 0)
           {
               return false;
           }

           SqliteConnection dc = null;

           try
           {
               dc = ConnOpen();
           }
           catch (System.Exception e)
           {
               // A failed open leaves dc null; the method still returns true, with all four
               // strings empty.
               string s = e.Message;
               dc = null;
           }

           if (dc != null)
           {
               //bilete
               try
               {
                   SqliteCommand cmd;
                   // One row: column 0 is the total count, and column 1 counts rows with Upload=0
                   // (NULL when the table is empty).
                   cmd = new SqliteCommand("Select count(*), sum(case when Upload=0 then 1 else 0 end) From Bilete", dc);
                   SqliteDataAdapter da = new SqliteDataAdapter(cmd);
                   DataTable dt = new DataTable();
                   da.Fill(dt);
                   sBil = "Bilete: total=" + dt.Rows[0][0] + ", ramase de trimis=" + ValToInt(dt.Rows[0][1]);
               }
               catch (System.Exception e)
               {
                   string s = e.Message;
                   sBil = "Bilete: Eroare acces baza de date.";
               }

               //curse
               try
               {
                   SqliteCommand cmd;
                   cmd = new SqliteCommand("Select count(*), sum(case when Upload=0 then 1 else 0 end) From Curse", dc);
                   SqliteDataAdapter da = new SqliteDataAdapter(cmd);
                   DataTable dt = new DataTable();
                   da.Fill(dt);
                   sCurse = "Curse: total=" + dt.Rows[0][0] + ", ramase de trimis=" + ValToInt(dt.Rows[0][1]);
               }
               catch (System.Exception e)
               {
                   string s = e.Message;
                   sCurse = "Curse: Eroare acces baza de date.";
               }

               //gps
               try
               {
                   SqliteCommand cmd;
                   // Every row in PozGPS counts as pending; no Upload column is checked.
                   cmd = new SqliteCommand("Select Count(*) From PozGPS ", dc);
                   SqliteDataAdapter da = new SqliteDataAdapter(cmd);
                   DataTable dt = new DataTable();
                   da.Fill(dt);
                   sGps = "Pozitii GPS ramase de trimis:" + Convert.ToString(dt.Rows[0][0]);
               }
               catch (System.Exception e)
               {
                   string s = e.Message;
                   sGps = "Pozitii GPS: Eroare acces baza de date.";
               }

               //abonamente/legitimatii
               try
               {
                   SqliteCommand cmd;
                   cmd = new SqliteCommand("Select Count(*), sum(case when Upload=0 then 1 else 0 end) From Abonamente ", dc);
                   SqliteDataAdapter da = new SqliteDataAdapter(cmd);
                   DataTable dt = new DataTable();
                   da.Fill(dt);
                   sAbo = "Abonamente/legitimatii: total=" + dt.Rows[0][0] + ", ramase de trimis=" + ValToInt(dt.Rows[0][1]);
               }
               catch (System.Exception e)
               {
                   string s = e.Message;
                   sAbo = "Abonamente/legitimatii: Eroare acces baza de date.";
               }
           }

           ConnClose(dc);

           Interlocked.Exchange(ref InNotUploaded, 0);

           // True means the counts were attempted; a failure on one table shows up only as the
           // error text in its string.
           return true;
       }


       /// <summary>
       /// Sends one framed command to the register; with psync it blocks until a reply handler
       /// clears NrComSent or a timeout marks the link closed, otherwise it returns after starting
       /// the write. An empty result means success.
       /// </summary>
       private string SendComanda( byte cmd, ref byte[] date, bool psync)
       {
           string res = "";
           // CommStatus below 1 means no link, so nothing is framed or sent.
           if (CommStatus < 1)
           {
               return "WiFi not ready";
           } 
           try
           {
               int ib;
               int n = date.Length;
               // The frame is START, NB, NC, CMD, then n data bytes, CRCL, CRCH, STOP, which is 7
               // + n bytes; NB holds 2 + n in one byte, so data must stay within 253 bytes.
               byte[] buf = new byte[4 + n + 3];
               buf[0] = 1;                          //START
               buf[1] = (Byte)(2 + n);                             //NB
               buf[2] = 1;                          //NC
               buf[3] = cmd;                  //CMD
               Array.Copy(date, 0, buf, 4, n);
               int v = 0;
               // The checksum adds bytes 1 through 3+n, leaving out START; for command 98 with no
               // data, 2 + 1 + 98 = 101, so CRCL = 101 and CRCH = 0.
               for (ib = 1; ib < 4 + n; ib++)
               { //calculam suma
                   v += buf[ib];
               }
               // The sum is reduced modulo 65536 and stored low byte first; a sum of 300 gives
               // CRCL 44 and CRCH 1.
               ushort cs = (ushort)(v % 65536);  //CRC
               buf[4 + n] = (Byte)(cs & 255);         //CRCL
               buf[4 + n + 1] = (Byte)(cs >> 8 & 255);  //CRCH
               buf[4 + n + 2] = 3; //STOP

               TcpSendErr = "";
               // NrComSent is set before the write starts, so a reply handled at once still clears
               // it; each ReceivedComNN handler clears it to 0, which is what ends the wait loop below.
               NrComSent = cmd;
               NrComSentTime = DateTime.Now;

               if (psync)
               {
                   TcpCli.GetStream().Write(buf, 0, buf.Length);
                   TcpSendErr = "";
               }
               else
               {
                   // sendanum counts asynchronous writes in flight; OnCmdBufWrite decrements it
                   // when the write completes.
                   Interlocked.Increment(ref sendanum);
                   TcpCli.GetStream().BeginWrite(
                       buf, 0, buf.Length, new AsyncCallback(OnCmdBufWrite), this);
               }
           }
           catch (System.Exception e)
           {
               TcpSendErr = e.Message;
               res = TcpSendErr;
               // Cleared so the wait loop below does not wait for a reply to a frame that never
               // went out.
               NrComSent = 0;

               // Link state is reset only when the socket reports it is disconnected; other write
               // errors leave the link up.
               if (TcpCli != null && TcpCli.Connected == false)
               {
                   CommStatus = 0;
                   CRCWiFi = 0;
                   csockDnum = 0;
                   csocknum = 0;
                   TcpCliClose = true;
               }
           }

           // Only synchronous sends wait, and not once the link has been marked for closing.
           if (psync && TcpCli != null && !TcpCliClose)
           {
               double seconds = 4;
               // Command 88 is allowed 8 seconds instead of 4.
               if (cmd == 88)
               {
                   seconds = 8;
               }
               DateTime st = DateTime.Now;
               // Polls every 100 ms; with a 4 second limit that is about 40 polls before the
               // timeout branch runs.
               while (NrComSent != 0)
			   { //wait
				        Thread.Sleep(100);

                   // A missing reply is treated as a dead link, and the same state is reset as for
                   // a write failure.
                   if ((DateTime.Now - st).TotalSeconds > seconds)
                   {
                       res = string.Format("Timeout comanda {0}", cmd);
                       CommStatus = 0;
                       CRCWiFi = 0;
                       csockDnum = 0;
                       csocknum = 0;
                       TcpCliClose = true;
                       break;
                   }
               }

               if (res.Length == 0)
               {
                   // For these three commands the reply handler records its parse error in Err99,
                   // and that error becomes the result even though a reply arrived.
                   switch(cmd)
                   {
                       case 32: 
                       case 99: 
                       case 98: 
                       {
                           if (Err99.Length > 0)
                           {
                               res = Err99;
                           }
                           break;
                       }
                   }//switch
               }//if length==0

           }

           return res;
       }

       /// <summary>
       /// Completion callback for the asynchronous path of SendComanda; it runs on a pool thread
       /// and so touches only static state.
       /// </summary>
       private static void OnCmdBufWrite(IAsyncResult ar)
       {
           try
           {
               // Decremented before EndWrite, so the in-flight count drops even when EndWrite
               // throws.
               Interlocked.Decrement(ref sendanum);
               TcpCli.GetStream().EndWrite(ar);
               TcpSendErr = "";
           }
           catch (System.Exception e)
           {
                TcpSendErr = e.Message;
                NrComSent = 0;
                // The 1900 value marks that no command is outstanding.
                NrComSentTime = new DateTime(1900, 1, 1);
				FirstPing = 0;

               if (TcpCli != null && TcpCli.Connected == false)
               {
                   CommStatus = 0;
                   CRCWiFi = 0;
                   csockDnum = 0;
                   csocknum = 0;
                   TcpCliClose = true;
               }
           }
       }

       private void ReceivedCom98(byte[] buf)
       {
            string val = "";
            // Cleared first, so an error left by an earlier reply is not reported for this one.
            Err99 = "";

             try
             {
                // These reads only force the index checks; a reply shorter than 14 bytes throws
                // and its message lands in Err99.
                val = buf[9].ToString();
                val = buf[10].ToString();
                val = buf[11].ToString();

				// Big-endian group id; bytes 0x01, 0x2C give 256 + 44 = 300.
				int idg = (ushort)(buf[12] * 256 + buf[13]);
                last98 = DateTime.Now;

                // A new group id flags the route of the open trip to be reloaded.
                if (idg != IdGrup)
                {
                    IdGrup = idg;
                    CallTraseuCursaDeschisa = true;
                }
                IdGrupFirst = false;

                // A mismatch with the locally loaded group or database starts CheckDownload on a
                // pool thread, so the reply handler does not block on it; a negative group id
                // starts nothing.
                if (IdGrupLocal != IdGrup || dbname != dbnamelocal)
                {
                    if (IdGrup > -1)
                    {
                        ThreadPool.QueueUserWorkItem(o => CheckDownload(false));
                    }
                }
             }
             catch (System.Exception e)
             {
                 Err99 = e.Message;
             }

             // Clearing this ends the wait loop in SendComanda.
             NrComSent = 0;

       }//receive 98

       //receive serie casa
       private void ReceivedCom44(byte[] buf)
       {
           string val = "";
           int len;
           bool skip=false;
           
           try
            {
                // Takes up to 15 ASCII bytes from offset 10, so a 20-byte reply gives 10
                // characters; a reply under 10 bytes makes len negative, GetString throws, and
                // skip is set.
                len = Math.Min(15, buf.Length - 10);
                val = Encoding.ASCII.GetString(buf, 10, len);
            }
            catch (System.Exception e)
            {
                string s = e.Message;
                skip = true;
            }

           NrComSent = 0;

           if (!skip)
           {
               // Compared ignoring case; only a real change is written to the database.
               if (String.Compare(val, SerieCasa, true) != 0)
               { //change
                   SerieCasa = val;


                   SqliteConnection dc = null;

                   //actualizare parametru local
                   try
                   {
                       dc = ConnOpen();

                       SqliteCommand cmd = dc.CreateCommand();
                       // There is no WHERE clause, so every row of Params gets the new series.
                       cmd.CommandText = "Update Params SET SerieCasa=@s";
                       cmd.CommandType = CommandType.Text;
                       cmd.Parameters.AddWithValue("@s", SerieCasa);
                       cmd.ExecuteNonQuery();

                   }
                   catch (System.Exception e)
                   {
                        string s = e.Message;
                   }
                   finally
                   {
                       ConnClose(dc);
                   }
               }
           }

           // Set even when the reply was skipped, so the display shows the last known series.
           textSerieCasa = SerieCasa;
       }

       //receive nume sofer
       private void ReceivedCom99(byte[] buf)
       {	
	   	    string s = "";
            int   b, nrPOS;

            Err99 = "";

            try
            { 
                b = buf[9];
			    // The name is a 16-byte field at offset 10, kept with its padding; NumeSofer is
			    // compared and stored untrimmed.
			    textSofText = Encoding.ASCII.GetString(buf, 10, 16);
                // A zero first byte means no driver is set on the register.
                if (buf[10] == 0)
                {
                    NumeSofer = "";
                    textSofText = "Sofer ?";
                }
                else
                {
                    // The name "manager", trimmed and compared ignoring case, still shows in
                    // textSofText but leaves NumeSofer empty.
                    if (String.Compare(textSofText.Trim(), "manager", true) == 0)
                    {
                        NumeSofer = "";
                    }
                    else
                    {
                        NumeSofer = textSofText;
                    }

                }
                s = Encoding.ASCII.GetString(buf, 26, 16);

                b = buf[42];
				nrPOS = buf[43];
				// Driver id is big-endian in bytes 44 and 45.
				IdSof = (ushort)(buf[44] * 256 + buf[45]);
                last99 = DateTime.Now;

                // Params is written only when the name or id differs from the copies last stored.
                if (NumeSofer != NumeSoferLocal || IdSof != IdSofLocal)
                {
                    // It is also skipped when there is no database, the id is zero, or the name is
                    // empty.
                    if ((DbFilePath.Length > 0) && (IdSof > 0) && (NumeSofer.Length > 0))
                    {
                        SqliteConnection dc = null;

                        //actualizare parametru local
                        try
                        {
                            dc = ConnOpen();
                            SqliteCommand cmd = dc.CreateCommand();
                            cmd.CommandText = "Update Params SET IdSof=@IdSof, Sofer=@Sof";
                            cmd.CommandType = CommandType.Text;
                            cmd.Parameters.AddWithValue("@IdSof", IdSof);
                            cmd.Parameters.AddWithValue("@Sof", NumeSofer);
                            cmd.ExecuteNonQuery();

							// The local copies change only after the update succeeds, so a failed
							// write is retried on the next reply.
							NumeSoferLocal = NumeSofer;
							IdSofLocal = IdSof;
                        }
                        catch (System.Exception e)
                        {
                            s = e.Message;
                        }
                        finally
                        {
                            ConnClose(dc);
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                // SendComanda returns Err99 for command 99, so a short or bad reply fails the
                // caller.
                Err99 = e.Message;
            }

            NrComSent = 0;
        } //ReceivedCom99


       //primire ora casa
       private void ReceivedCom32(byte[] buf)
       {
           int se = 0;
           int mi = 0;
           int ho = 0;
           int dd = 0;
           int mm = 0;
           int yy = 0;
           int b;

           Err99 = "";

           try
           {

               b = buf[9];

               // Each byte holds two BCD digits: 0x59 gives 9 + 5 * 10 = 59 seconds.
               se = (buf[10] & 15) + (((buf[10] >> 4) & 15) * 10);
               mi = (buf[11] & 15) + (((buf[11] >> 4) & 15) * 10);
               ho = (buf[12] & 15) + (((buf[12] >> 4) & 15) * 10);
               dd = (buf[13] & 15) + (((buf[13] >> 4) & 15) * 10);
               mm = (buf[14] & 15) + (((buf[14] >> 4) & 15) * 10);
               // The register sends a two-digit year, which is added to 2000.
               yy = 2000 + (buf[15] & 15) + (((buf[15] >> 4) & 15) * 10);

               // Digits that form no valid date, such as month byte 0x13 giving 13, make DateTime
               // throw; TimpCasa and last32 then keep their old values and Err99 takes the
               // message.
               TimpCasa = new DateTime(yy, mm, dd, ho, mi, se);
               last32 = DateTime.Now;
               NrComSent = 0;
           }
           catch (System.Exception e)
           {
               Err99 = e.Message;
               NrComSent = 0;
           }

       }//ReceivedCom32

       //primire cota tva
       private void ReceivedCom15(byte[] buf)
       {
           Err99 = "";
           try
           {
               last15 = DateTime.Now;
               int b = buf[9];
               // Only the status byte came back, so the rate is set to -1; SaveBon stores NULL for
               // any negative rate.
               if (buf.Length <= 10)
               { //nu s-a citit
                   CotaTVA = decimal.MinusOne;
                   textCotaTVA = "Cota TVA = ?";
               }
               else
               {
                   // Whole percent from byte 10 and hundredths of a percent from byte 12: 19 and 0
                   // give 0.19.
                   CotaTVA = (decimal)buf[10] / new decimal(100) + (decimal)buf[12] / new decimal(10000);
                   // The format rounds to a whole percent, so 0.19 shows as "TVA: 19%".
                   textCotaTVA = string.Format("TVA: {0:0%}", CotaTVA);
               }
           }
           catch (System.Exception e)
           {
               Err99 = e.Message;
           }
           
           NrComSent = 0;
       }

       //receive 29
       private void ReceivedCom29(byte[] buf)
       {
            int num = buf[9];
            if (buf.Length >= 12)
            {
                // Two bytes combined as tens and units; 3 and 4 give 34.
                NrBon29 = buf[10] * 10 + buf[11];
            }
            NrComSent = 0;
       }

       //receive cd 49 (status)
       private void ReceivedCom49(byte[] buf)
       {
           int se, mi, ho, dd, mm, yy, b;
           try
           {
               b = buf[9];
               if (buf.Length >= 17)
               {
                   se = (RecBuf[10] & 15) + (((RecBuf[10] >> 4) & 15) * 10);
                   mi = (RecBuf[11] & 15) + (((RecBuf[11] >> 4) & 15) * 10);
                   ho = (RecBuf[12] & 15) + (((RecBuf[12] >> 4) & 15) * 10);
                   dd = (RecBuf[13] & 15) + (((RecBuf[13] >> 4) & 15) * 10);
                   mm = (RecBuf[14] & 15) + (((RecBuf[14] >> 4) & 15) * 10);
                   yy = 2000 + (RecBuf[15] & 15) + (((RecBuf[15] >> 4) & 15) * 10);

                   Data49 = new DateTime(yy, mm, dd, ho, mi, se);
                   Data49Z = RecBuf[16];
                   NrZ49 = RecBuf[17] * 256 + RecBuf[18];
                   NrBon49 = RecBuf[19] * 256 + RecBuf[20];
                   // A flag of 1 makes the stored counters refer to the next Z: a Z number of 42
                   // becomes 43 and the receipt number restarts at 0.
                   if (Data49Z == 1)
                   { //refa
                        NrZ49 = NrZ49 + 1;
                        NrBon49 = 0;
                   }
               }
               else
               {
                   // 255 together with the 1900 date marks the status as unread.
                   Data49Z = 255;
                   Data49 = new DateTime(1900, 1, 1);
               }
           }
           catch (System.Exception e)
           {
               string s = e.Message;
               Data49Z = 255;
               Data49 = new DateTime(1900, 1, 1);
           }

           NrComSent = 0;
       }

       //receive CIF
       private void ReceivedCom47(byte[] buf)
       {
            int b;

            b = buf[9];
            if (buf.Length >= 10)
            {
                // Everything after offset 10 is the CIF; a reply of exactly 10 bytes gives an
                // empty CIF.
                CIF = Encoding.ASCII.GetString(buf, 10, buf.Length - 10);
                textCIF = "CIF: " + CIF;
            }
       } //receivedCom47

       //casa not responding or respond with error
       private void ReceivedCom45(byte[] buf)
       {
            int b;

            b = buf[9];
            string s = Encoding.ASCII.GetString(buf, 10, 25) + "\n";
       }

       //receive check product
       private void ReceivedCom48(byte[] buf)
       {
            int b;

            b = buf[9];
       }

       //cod index
       private void ReceivedCom7(byte[] buf)
       {
           int num;

           num = buf[9];
           if (buf.Length >= 11)
           {
               num = buf[10];
           }
       }

       //tip bilet
       private void ReceivedCom10(byte[] buf)
       {
           int i;
           string tip;

           i = buf[9];
           tip = Convert.ToChar(buf[10]).ToString();
       }

        //Refresh status and timer
       private void Click_RefreshStat(object sender, EventArgs e)
       {
           // A non-zero FirstPing means a refresh is already in progress, so repeated taps do
           // nothing.
           if (FirstPing != 0) { return; }
           FirstPing = 6;
           PingCmd = 98;
           IdGrupFirst = true;
           // Placeholders stay on screen until replies refill the fields; last32 is set to year 1
           // so it is older than any real reply time.
           textSofText = "Sofer = ?";
           textSerieCasa = "Serie Casa = ?";
           textCotaTVA = "Cota TVA = ?";
           textCIF = "CIF = ?";
           last32 = new DateTime(1, 1, 1);
       }

       // avertisment
       public void MsgBox(string s)
       {
           // Errors while building or showing the dialog are swallowed, so a message never breaks
           // the caller.
           try
           {
               AlertDialog.Builder builder1 = new AlertDialog.Builder(this);
               builder1.SetMessage(s);
               builder1.SetPositiveButton("OK", delegate { return; });
               builder1.Show();
           }
           catch (System.Exception ex)
           {
               string s1=ex.Message;
           }
       }//MsgBox

       //actually store a bon
       // returneaza diferit de "" la eroare
       private string SaveBon(int pTip, double sec, int nrb, byte pIdt, byte pIdPlec, byte pIdSos, decimal pPret,
           byte idDis, byte c, byte pAn, byte pTiparit, object pIdAb, object pCF, byte pLeg, byte pEr)
       {
           // Empty data payload for the query commands below.
           byte[] b = new byte[0];
           string s;

           if (pTip == 1)
           {
               // Year below 2000 catches both the default value and the 1900 marker; a reply
               // received 5 minutes ago is also refreshed, since the limit is 4 minutes.
               if (last98.Year < 2000 || ((DateTime.Now - last98).TotalMinutes > 4))
               {
                   // Any failed query returns its message before anything is written, so no ticket
                   // is stored against stale register data.
                   s = SendComanda(98, ref b, true);
                   if (s.Length > 0)
                   {
                       return s;
                   }
               }
               if (last99.Year < 2000 || ((DateTime.Now - last99).TotalMinutes > 4))
               {
                   s = SendComanda(99, ref b, true);
                   if (s.Length > 0)
                   {
                       return s;
                   }
               }
               if (last15.Year < 2000 || ((DateTime.Now - last15).TotalMinutes > 4))
               {
                   s = SendComanda(15, ref b, true);
                   if (s.Length > 0)
                   {
                       return s;
                   }
               }
           }

           SqliteCommand cmd;
           int dd = 0;
           object numr = DBNull.Value;
           byte ext = 0;

           // Type 1 records the current Z number; type 2 is flagged Extern with no Z; any other
           // type stores neither.
           if (pTip == 1)
           {
               numr = NrZ49;
           }
           else if (pTip == 2)
           {
               ext = 1;
               numr = DBNull.Value;
           }


           object objCotaTVA;
            SqliteConnection dc=null;

            try
            {
                dc = ConnOpen();

                s = "Insert Into Bilete (SerieCasa, Data, IdSof, IdG, NrZ, Nr, IdT, IdPlec, IdSos, Nrb, Pret, Disc, CotaTVA, Anulat, Tiparit, Extern, Ab, Legitimatie, Long, Lat, UpLoad, DataCursa, OraPlecCursa, IdPlecIdx, IdAb, CF, Er) ";
                s += @" Values (@SerieCasa, @Data, @IdSof, @IdG, @NrZ, @Nr, @IdT, @IdPlec, @IdSos, @Nrb, @Pret, @Disc, @CotaTVA, @Anulat, @Tiparit, @Extern, @Ab, @Leg, @Long, @Lat, 0, @DataCursa, @OraPlecCursa, @IdPlecIdx, @IdAb, @CF, @Er)";

                cmd = new SqliteCommand(s, dc);
                cmd.Parameters.AddWithValue("@SerieCasa", SerieCasa);
                // Seconds since the base date, truncated to whole seconds.
                cmd.Parameters.Add("@Data", DbType.Int64).Value = (long)sec;
                cmd.Parameters.AddWithValue("@IdSof", IdSof);
                cmd.Parameters.AddWithValue("@IdG", IdGrup);
                cmd.Parameters.Add("@NrZ", System.Data.DbType.Int32).Value = numr;
                cmd.Parameters.AddWithValue("@Nr", nrb);
                cmd.Parameters.AddWithValue("@IdT", pIdt);
                cmd.Parameters.AddWithValue("@IdPlec", pIdPlec);
                // IdLocal is compared as a byte, so only its low 8 bits count; when it matches the
                // arrival stop, the arrival is stored as the departure.
                if ((IdLocal >= 0) && (byte)IdLocal == pIdSos)
                { //in traseu sat=plecare
                    pIdSos = pIdPlec;
                }
                cmd.Parameters.AddWithValue("@IdSos", pIdSos);
                //indicele in tabela traseu: pIdPlec
                int i;
                // Linear search for the departure stop in LocTraseu; when it is not found the
                // index falls back to 0, the same value as a real first stop.
                for (i = 0; i < LocTraseu.Count; i++)
                {
                    if (LocTraseu[i].Id == pIdPlec) { break; }
                }
                if (i >= LocTraseu.Count)
                { //nu l-a gasit
                    i = 0;
                }
                cmd.Parameters.Add("@IdPlecIdx", DbType.Int32).Value = i;

                cmd.Parameters.AddWithValue("@Nrb", c);
                cmd.Parameters.AddWithValue("@Pret", pPret);
                cmd.Parameters.AddWithValue("@Extern", ext);
                // Selectors 1 to 3 pick the configured discount; any other value stores 0.
                if (idDis == 1)
                {
                    dd = Disc1;
                }
                else if (idDis == 2)
                {
                    dd = Disc2;
                }
                else if (idDis == 3)
                {
                    dd = Disc3;
                }
                cmd.Parameters.AddWithValue("@Disc", dd);
                // A negative rate marks it as unknown and is stored as NULL.
                if (CotaTVA < decimal.Zero)
                {
                    objCotaTVA = DBNull.Value;
                }
                else
                {
                    objCotaTVA = CotaTVA;
                }
                cmd.Parameters.Add("@CotaTVA", DbType.Decimal).Value = objCotaTVA;

                cmd.Parameters.AddWithValue("@Anulat", pAn);
                cmd.Parameters.AddWithValue("@Tiparit", pTiparit);
                // Placeholders that the location check below always overwrites.
                cmd.Parameters.Add("@Long", DbType.Double).Value = null;
                cmd.Parameters.Add("@Lat", DbType.Double).Value = null;
                cmd.Parameters.Add("@DataCursa", DbType.Double).Value = (DataCursa - new DateTime(1970,1,1)).TotalSeconds;

                Spinner spinnerTraseuCurs = FindViewById<Spinner>(Resource.Id.spCurse);
                // The spinner position is used directly as a row index into tbTraseeCurse, so both
                // must list trips in the same order.
                s = (string)MainActivity.tbTraseeCurse.Rows[spinnerTraseuCurs.SelectedItemPosition]["OraPlec"];
                cmd.Parameters.AddWithValue("@OraPlecCursa", s);
                cmd.Parameters.Add("@IdAb", DbType.Int32).Value = pIdAb;
                cmd.Parameters.Add("@CF", DbType.String).Value = pCF;
                // Ab is 1 only when a subscription id is given and pLeg is 0.
                cmd.Parameters.Add("@Ab", DbType.Byte).Value = (pIdAb == DBNull.Value || pLeg != 0) ? 0 : 1;
                cmd.Parameters.AddWithValue("@Leg", pLeg);
                cmd.Parameters.AddWithValue("@Er", pEr);

                    if (MainActivity.lastLocation)
                    {
                        cmd.Parameters["@Long"].Value = MainActivity.lastLong;
                        cmd.Parameters["@Lat"].Value = MainActivity.lastLat;
                    }
                    else
                    {
                        cmd.Parameters["@Long"].Value = DBNull.Value;
                        cmd.Parameters["@Lat"].Value = DBNull.Value;
                    }

                //run insert query
                cmd.ExecuteNonQuery();

                if (pTip == 1)
                { //Pentru a afla ID-ul noului bilet introdus
                    // last_insert_rowid is per connection, so it must run on the same dc before
                    // ConnClose.
                    cmd = new SqliteCommand("select last_insert_rowid()", dc);
                    MainActivity.IdBilete = Convert.ToInt32(cmd.ExecuteScalar());
                }
                // An empty string tells the caller the ticket was stored.
                s = "";
            }
            catch (System.Exception e)
            {
                s = e.Message;
            }
            finally
            {
                ConnClose(dc);
            }

            return s;
        } //SaveBon (in base locala)


       private void TiparesteBonEnd(string s, bool pExchange = true)
       {
           // With pExchange false the print semaphore stays held, leaving its release to the
           // caller.
           if (pExchange)
           { Interlocked.Exchange(ref PrintBonSem, 0); }//permite comanda imediata
 
           // On error the message is shown and the quantity and discount keep their values so the
           // ticket can be retried; on success they reset to 1 and no discount.
           if (s.Length > 0)
             {
                MsgBox(s);
             }
             else
             {
                    Cant = 1;
                    DiscCur = 0;
             }

            
         //restaurare
         FindViewById<Button>(Resource.Id.ButtonCantitate).Text = Cant.ToString();
         // The UI is restored on both paths, so the print button is re-enabled even after a
         // failure.
         FindViewById<RadioButton>(Resource.Id.RadioButtonDisc0).Checked = true;
         Button b = FindViewById<Button>(Resource.Id.butPrintBon);
         b.Enabled = true;
         b.SetBackgroundColor(Color.Gold);
         butPrintBon_text();
         FindViewById<Button>(Resource.Id.ButtonCantitate).Text = Cant.ToString();
         FindViewById<RadioButton>(Resource.Id.RadioButtonDisc0).Checked = true;
       }
           
   }//MainActivity
}//namespace
