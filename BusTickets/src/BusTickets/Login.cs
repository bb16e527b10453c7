/*
 * Authenticates a driver by password alone. The typed password is looked up in the shared
 * MainActivity.Soferi list, and the matching user name is shown when the password field loses
 * focus. On OK, the user is returned to the caller. The result goes back through SetResult as an
 * Intent extra "res": it holds "Id;UserName" with Result.Ok on success, or an empty string with
 * Result.Canceled on cancel. A failed OK keeps the activity open and shows the tvInv label.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace BusTickets
{
    [Activity(Label = "Login")]
    public class Login : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "login" layout resource
            SetContentView(Resource.Layout.login);

            Button btOk = FindViewById<Button>(Resource.Id.btnok);
            btOk.Click += new EventHandler(this.bt_ClickOk);
            Button btCan = FindViewById<Button>(Resource.Id.btncan);
            btCan.Click += new EventHandler(this.bt_ClickCancel);
            TextView nm = FindViewById<TextView>(Resource.Id.EdUser);
            // The name field starts blank and is filled only by a successful password lookup.
            nm.Text = "";
            EditText pwd = FindViewById<EditText>(Resource.Id.EdPwd);
            pwd.FocusChange += new EventHandler<View.FocusChangeEventArgs>(this.edpwd_FocusChange);
        }

        /// <summary>
        /// cautare dupa pwd al userului
        /// </summary>
        private void edpwd_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            TextView tip = FindViewById<TextView>(Resource.Id.tvInv);
            // The label is hidden on every focus change, gained or lost, so a message left by a
            // failed OK disappears once the user returns to the password field.
            tip.Visibility = ViewStates.Invisible;
            if (!e.HasFocus)
            {
                User us = null;
                EditText nm = FindViewById<EditText>(Resource.Id.EdPwd);
                for (int i = 0; i < MainActivity.Soferi.Count; i++)
                {
                    // Users with an empty password are skipped, so an empty field never matches;
                    // if two users share a password, the first one in the list wins.
                    if (MainActivity.Soferi[i].Pwd.Length > 0 && MainActivity.Soferi[i].Pwd == nm.Text)
                    {
                        us = MainActivity.Soferi[i];
                        break;
                    }
                }
                TextView name = FindViewById<TextView>(Resource.Id.EdUser);
                // A wrong password clears any name left by an earlier match.
                if (us != null) name.Text = us.UserName;
                else name.Text = "";
            }
        }
        
        /// <summary>
        /// validarea parolei si returnarea userului gasit
        /// </summary>
        private void bt_ClickOk(object sender, EventArgs e)
        {
            User us = null;
            EditText nm = FindViewById<EditText>(Resource.Id.EdPwd);
            for (int i = 0; i < MainActivity.Soferi.Count; i++)
            {
                if (MainActivity.Soferi[i].Pwd.Length > 0 && MainActivity.Soferi[i].Pwd == nm.Text)
                {
                    us = MainActivity.Soferi[i];
                    break;
                }
            }
            TextView name = FindViewById<TextView>(Resource.Id.EdUser);
            // With no match, no result is set and the activity stays open so the user can retry.
            if (us == null)
            {
                name.Text = "";
                TextView tip1 = FindViewById<TextView>(Resource.Id.tvInv);
                tip1.Visibility = ViewStates.Visible;
                return;
            }
            else name.Text = us.UserName;
            Intent i1 = new Intent(this, typeof(MainActivity));
            // Example: Id 7 and UserName "abc" give "7;abc"; the caller has to split on ';' to
            // recover both parts.
            i1.PutExtra("res", us.Id + ";" + us.UserName);
            SetResult(Result.Ok, i1);
            Finish();
        }

        /// <summary>
        /// renuntare la login
        /// </summary>
        private void bt_ClickCancel(object sender, EventArgs e)
        {
            Intent ints = new Intent(this, typeof(MainActivity));
            ints.PutExtra("res", "");
            SetResult(Result.Canceled, ints);
            Finish();
        }
    }
}
