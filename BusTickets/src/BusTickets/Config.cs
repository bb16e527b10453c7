/*
 * Edits a key=value settings file whose path arrives in the "path" Intent extra, then hands some
 * choices back to MainActivity. OnCreate parses the file into static strings, fills the form, and
 * finds the current cash register in MainActivity.CaseMarcat. Click_Ok validates the form,
 * rewrites the whole file from the static values and returns a semicolon-separated string under
 * "res". Click_Cancel returns an empty "res". Because the fields are static, values live on
 * between openings of the screen.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.IO;

namespace BusTickets
{
    [Activity(Label = "Config")]
    public class Config : Activity
    {
        /// <summary>
        /// These static fields outlive the activity. A key missing from the file keeps the value
        /// from the initializer or from an earlier opening of this screen, except NrCal, which
        /// OnCreate resets.
        /// </summary>
        static string NrCal = "1";
        static string cf, web, dbname, User, Pwd, TcpIP, TcpPort, Api, Token, IdFirma;
        static string IdGrup = "";
        static string IdBilFooter = "";
        static string TimerAb = "1000";
        static string Text95 = "";
        static string Controlor = "";
        static string BlueSN = "";
        /// <summary>
        /// Position of the shown register in MainActivity.CaseMarcat, or -1 when
        /// MainActivity.SerieCasa matches no entry.
        /// </summary>
        int indexcase;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Button bt;
            CheckBox chk;

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Config);

            bt = FindViewById<Button>(Resource.Id.btConfOK);
            // The same path is overwritten when OK succeeds.
            cf = Intent.Extras.GetString("path");

            // Reset before parsing, so a file without NrCalBilet selects the second radio button.
            NrCal = "2";
            try
            {
                if (File.Exists(cf))
                {
                    string[] lines = File.ReadAllLines(cf);
                    int i, p;
                    string snume, sval;

                    for (i = 0; i < lines.Length; i++)
                    {
                        // Splits at the first '=', so values may contain '='. Both sides are
                        // trimmed, lines without '=' are skipped and unknown keys are ignored.
                        // Keys match case-sensitively, e.g. "Web=x" is not read.
                        p = lines[i].IndexOf("=");
                        if (p >= 0)
                        {
                            snume = lines[i].Substring(0, p).Trim();
                            sval = lines[i].Substring(p + 1).Trim();

                            switch (snume)
                            {
                                case "web":
                                    // A web value containing this host suffix, in any letter case,
                                    // is replaced with a fixed service address. The replacement is
                                    // what the form shows and what OK writes back.
                                    p = sval.IndexOf(".cloudapp.net", 0, StringComparison.OrdinalIgnoreCase);
                                    if (p >= 0)
                                        sval = "http://tickets-server.example/BusTicketsWeb/BusTicketsWeb.BusTickets.svc";
                                    web = sval;
                                    break;
                                case "database":
                                    dbname = sval;
                                    break;
                                case "user":
                                    User = sval;
                                    break;
                                case "password":
                                    Pwd = sval;
                                    break;
                                case "api":
                                    Api = sval;
                                    break;
                                case "token":
                                    Token = sval;
                                    break;
                                case "IdFirma":
                                    IdFirma = sval;
                                    break;
                                case "TcpIP":
                                    TcpIP = sval;
                                    break;
                                case "TcpPort":
                                    TcpPort = sval;
                                    break;
                                case "NrCalBilet":
                                    NrCal = sval;
                                    break;
                                case "IdG":
                                    IdGrup = sval;
                                    break;
                                case "IdBiletFooter":
                                    IdBilFooter = sval.Trim();
                                    break;
                                case "TimerAb":
                                    TimerAb = sval.Trim();
                                    break;
                                case "Text95":
                                    Text95 = sval.Trim();
                                    break;
                                case "Control":
                                    Controlor = sval.Trim();
                                    break;
                                case "BlueSN":
                                    BlueSN = sval.Trim();
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // A missing file disables OK, and the editable fields below copy the button's
                    // state. A read error does the same after showing its message.
                    bt.Enabled = false;
                }
            }
            catch (Exception e)
            {
                MsgBox(e.Message);
                bt.Enabled = false;
            }

            EditText ed = FindViewById<EditText>(Resource.Id.edWeb);
            ed.Text = web;
            ed.Enabled = bt.Enabled;

            ed = FindViewById<EditText>(Resource.Id.edDb);
            ed.Text = dbname;
            ed.Enabled = bt.Enabled;

            ed = FindViewById<EditText>(Resource.Id.edTcpIP);
            ed.Text = TcpIP;
            ed.Enabled = bt.Enabled;

            ed = FindViewById<EditText>(Resource.Id.edTcpPort);
            ed.Text = TcpPort;
            ed.Enabled = bt.Enabled;

            ed = FindViewById<EditText>(Resource.Id.edIdGrup);
            ed.Text = IdGrup;
            ed.Enabled = bt.Enabled;

            ed = FindViewById<EditText>(Resource.Id.edIdBilFt);
            ed.Text = IdBilFooter;
            ed.Enabled = bt.Enabled;

            ed = FindViewById<EditText>(Resource.Id.edTimerAb);
            ed.Text = TimerAb;
            ed.Enabled = bt.Enabled;

            // The Text95 and BlueSN fields and the checkboxes are not tied to the button, so they
            // stay editable even when OK is disabled.
            ed = FindViewById<EditText>(Resource.Id.ed95);
            ed.Text = Text95;

            ed = FindViewById<EditText>(Resource.Id.edBlueSN);
            ed.Text = BlueSN;

            chk = FindViewById<CheckBox>(Resource.Id.chkControlor);
            // Only "Da", in any letter case, ticks the box. Any other value or a missing key
            // leaves it clear.
            if (string.Compare(Controlor, "Da", true) == 0)
                chk.Checked = true;
            else
                chk.Checked = false;

            // Configurare optiuni
            bt.Click += new EventHandler(Click_Ok);

            bt = FindViewById<Button>(Resource.Id.btConfCancel);
            bt.Click += new EventHandler(Click_Cancel);

            RadioButton rb1 = FindViewById<RadioButton>(Resource.Id.rbConf1);
            // Each radio handler sets NrCal only when its own button becomes checked, so the other
            // button being unchecked changes nothing.
            rb1.CheckedChange += (s, e) =>
             {
                 if (e.IsChecked)
                     NrCal = "1";
             };

            RadioButton rb2 = FindViewById<RadioButton>(Resource.Id.rbConf2);
            rb2.CheckedChange += (s, e) =>
             {
                 if (e.IsChecked)
                     NrCal = "2";
             };

            // Set after the handlers are attached, so checking a button also runs its handler,
            // which stores the same value again.
            if (NrCal == "2")
                rb2.Checked = true;
            else
                rb1.Checked = true;

            //Casa
            ed = FindViewById<EditText>(Resource.Id.txtCasa);
            ed.Text = MainActivity.SerieCasa;
                       
            bt = FindViewById<Button>(Resource.Id.btCasaMin);
            bt.Click += Bt_ClickCasaMin;
            bt = FindViewById<Button>(Resource.Id.btCasaPlus);
            bt.Click += Bt_ClickPlus;
            indexcase = -1;
            // Case-insensitive search over the register list. The first match wins.
            for (int i = 0; i < MainActivity.CaseMarcat.Count; i++)
                if (string.Compare(MainActivity.CaseMarcat[i].Serie, MainActivity.SerieCasa, true) == 0)
                {
                    indexcase = i;
                    break;
                }

        }

        private void Bt_ClickPlus(object sender, EventArgs e)
        {
            // From -1 the first press moves to entry 0. At the last entry the press is ignored.
            if (indexcase + 1 < MainActivity.CaseMarcat.Count)
            {
                indexcase++;
                EditText ed = FindViewById<EditText>(Resource.Id.txtCasa);
                ed.Text = MainActivity.CaseMarcat[indexcase].Serie;
            }
        }

        private void Bt_ClickCasaMin(object sender, EventArgs e)
        {
            // Stops at entry 0. From -1 nothing happens, so only the plus button leaves the
            // unmatched state.
            if (indexcase - 1 >= 0)
            {
                indexcase--;
                EditText ed = FindViewById<EditText>(Resource.Id.txtCasa);
                ed.Text = MainActivity.CaseMarcat[indexcase].Serie;
            }
        }
        /// <summary>
        /// builder.Show does not wait for OK, so each caller returns right after calling MsgBox to
        /// stop its own processing.
        /// </summary>
        public void MsgBox(string s)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            builder.SetMessage(s);
            builder.SetPositiveButton("OK", delegate { });
            builder.Show();
        }

        /// <summary>
        /// Reads the form into the static fields, writes the file, then builds the result. Each
        /// failed check shows a message and returns, leaving the activity open. Fields read before
        /// that point are already stored in the static values.
        /// </summary>
        private void Click_Ok(object sender, EventArgs e)
        {
            EditText ed;
            CheckBox chk;
            string sret;
            int sval;
            Intent result;

            ed = FindViewById<EditText>(Resource.Id.edWeb);
            web = ed.Text;
            if (web.Trim() == "")
            {
                MsgBox("Lipseste web");
                return;
            }

            ed = FindViewById<EditText>(Resource.Id.edDb);
            dbname = ed.Text;
            if (dbname.Trim() == "")
            {
                MsgBox("Lipseste database");
                return;
            }

            ed = FindViewById<EditText>(Resource.Id.edTcpIP);
            TcpIP = ed.Text;
            if (TcpIP.Trim() == "")
            {
                MsgBox("Lipseste Tcp IP");
                return;
            }

            ed = FindViewById<EditText>(Resource.Id.edTcpPort);
            TcpPort = ed.Text;

            ed = FindViewById<EditText>(Resource.Id.edIdGrup);
            IdGrup = ed.Text;

            ed = FindViewById<EditText>(Resource.Id.edIdBilFt);
            IdBilFooter = ed.Text;

            ed = FindViewById<EditText>(Resource.Id.edTimerAb);
            TimerAb = ed.Text;

            ed = FindViewById<EditText>(Resource.Id.ed95);
            Text95 = ed.Text;

            ed = FindViewById<EditText>(Resource.Id.edBlueSN);
            BlueSN = ed.Text.Trim();

            // The port is checked only after every text field has been read. int.TryParse accepts
            // surrounding spaces and a sign, so "-5" passes.
            if (TcpPort.Trim() == "")
            {
                MsgBox("Lipseste Tcp Port");
                return;
            }

            if (!int.TryParse(TcpPort, out sval))
            {
                MsgBox("Tcp Port: invalid value");
                return;
            }

            // The file is rebuilt from scratch with CRLF line ends. The reader in OnCreate matches
            // keys by name, so the order here does not matter to it.
            sret = "web=" + web + "\r\n";
            sret += "database=" + dbname + "\r\n";
            // User, password and the REST API's address, token and company have no fields on this
            // screen. They are written back as read, and null becomes an empty value.
            sret += "user=" + User + "\r\n";
            sret += "password=" + Pwd + "\r\n";
            sret += "api=" + Api + "\r\n";
            sret += "token=" + Token + "\r\n";
            sret += "IdFirma=" + IdFirma + "\r\n";
            sret += "TcpIP=" + TcpIP + "\r\n";
            sret += "TcpPort=" + TcpPort + "\r\n";
            sret += "NrCalBilet=" + NrCal + "\r\n";
            sret += "IdG=" + IdGrup + "\r\n";

            IdBilFooter = IdBilFooter.Trim();
            // A non-numeric footer id is written as an empty value, e.g. "12" is kept and "ab"
            // becomes "IdBiletFooter=".
            if (IdBilFooter.Length == 0 || int.TryParse(IdBilFooter, out sval))
                sret += "IdBiletFooter=" + IdBilFooter + "\r\n";
            else
                sret += "IdBiletFooter=" + "" + "\r\n";

            // TimerAb is saved as the parsed number, so " 500" is written as "500". Anything
            // unparsable saves an empty value, which the next read loads as an empty string.
            if (TimerAb.Length > 0 && int.TryParse(TimerAb, out sval))
                sret += "TimerAb=" + sval.ToString() + "\r\n";
            else
                sret += "TimerAb=" + "" + "\r\n";

            sret += "Text95=" + Text95.Trim() + "\r\n";

            chk = FindViewById<CheckBox>(Resource.Id.chkControlor);
            if (chk.Checked)
                sret += "Control=Da\r\n";
            else
                sret += "Control=Nu\r\n";

            // The BlueSN line is left out when empty, so the next read keeps the static value
            // instead of loading one from the file.
            if (BlueSN.Length > 0)
                sret += "BlueSN=" + BlueSN + "\r\n";

            try
            {
                // The old file is deleted before writing. A failure here shows the message, keeps
                // the screen open and returns no result.
                if (File.Exists(cf))
                    File.Delete(cf);
                File.WriteAllText(cf, sret);
            }
            catch (Exception ee)
            {
                MsgBox(ee.Message);
                return;
            }

            // The result joins the chkTVA part, the chkAntet flag and the register series with
            // ';'. E.g. both boxes clear with series "AB1" gives ";Nu;AB1", and both ticked with
            // an empty series gives "TVA=19;Da;".
            chk = FindViewById<CheckBox>(Resource.Id.chkTVA);
            // The Intent names MainActivity but only carries the result back through SetResult.
            result = new Intent(this, typeof(MainActivity));
            if (chk.Checked)
                sret = "TVA=19";
            else
                sret = "";

            chk = FindViewById<CheckBox>(Resource.Id.chkAntet);
            if (chk.Checked)
                sret += ";Da";
            else
                sret += ";Nu";
            sret += ";";
            ed = FindViewById<EditText>(Resource.Id.txtCasa);
            // Whitespace-only text counts as empty. Other text is appended untrimmed.
            if (!string.IsNullOrWhiteSpace(ed.Text))
                sret += ed.Text;

            result.PutExtra("res", sret);

            SetResult(Result.Ok, result);
            Finish();
        }

        private void Click_Cancel(object sender, EventArgs e)
        {
            Intent result;

            // Leaves the file untouched. The Canceled result still carries an empty "res" extra.
            result = new Intent(this, typeof(MainActivity));
            result.PutExtra("res", "");
            SetResult(Result.Canceled, result);

            Finish();
        }
    }
}
