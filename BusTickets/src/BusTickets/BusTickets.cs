/*
 * Declares plain row types for routes, localities, fares, users and cash registers, and three
 * spinner adapters that draw rows from them. TraseeAdapter and LocAdapter hold a List and expose
 * it as Items. CurseAdapter leaves its strings to ArrayAdapter. Each adapter sends GetView and
 * GetDropDownView to one GetCustomView with a dropdown flag, so the closed spinner and the open
 * list share a layout but get different colours. The highlighted row is whichever position was
 * last passed to SetSelection, so callers must call it when the choice changes.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Locations;
using Android.Bluetooth;

namespace BusTickets
{
    #region Database tables
    /// <summary>
    /// Route row. TraseeAdapter shows only Denumire from it.
    /// </summary>
    public class Traseu
    {
        public long Id { get; set; }
        public string Denumire { get; set; }
        public long IdTras { get; set; }
        public Traseu() { }
    }

    /// <summary>
    /// Locality row with coordinates (Long, Lat) and the trip's ticket counters per stop, which
    /// GetBileteCursa fills and BileteAdapter shows.
    /// </summary>
    public class Localitate
    {
        public long Id { get; set; }
        public string Denumire { get; set; }
        public double Long { get; set; }
        public double Lat { get; set; }
        public int Soldi { get; set; }
        public int Nrc { get; set; }
        public int Nru { get; set; }
        public int Sold { get; set; }
        public Localitate() { }
    }

    /// <summary>
    /// Fare row keyed by three ids. Pret is a decimal, so amounts are held exactly, without binary
    /// rounding.
    /// </summary>
    public class Tarif
    {
        public long IdTras { get; set; }
        public long IdPlec { get; set; }
        public long IdSos { get; set; }
        public decimal Pret { get; set; }
        public Tarif() { }
    }

    public class User
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Pwd { get; set; }
        public User() { }
    }

    /// <summary>
    /// Config steps through a list of these by Serie, comparing without regard to letter case.
    /// </summary>
    public class CasaMarcat
    {
        public string Serie { get; set; }
        public string NrAuto { get; set; }
        public CasaMarcat() { }
    }
    #endregion

    #region Adapters
    public class TraseeAdapter : BaseAdapter
    {
        /// <summary>
        /// May be null. Count then reports zero and the spinner shows no rows.
        /// </summary>
        List<Traseu> _trasee;
        Activity _activity;
        /// <summary>
        /// Starts at 0, so the first dropdown row is drawn highlighted before any SetSelection
        /// call.
        /// </summary>
        int mIndex;

        public TraseeAdapter(Activity activity, List<Traseu> pTrasee)
        {
            _activity = activity;
            _trasee = pTrasee;
        }

        /// <summary>
        /// Rows inflated after this call use the new activity's LayoutInflater, so the same adapter
        /// and list can serve another activity.
        /// </summary>
        public void SetCurActivity(Activity activity)
        {
            _activity = activity;
        }

        public List<Traseu> Items { get { return _trasee; } }
        /// <summary>
        /// Always returns null, so callers must read the Traseu objects from Items by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Only stores the index, with no check against Count. The new highlight shows when the
        /// spinner next asks for views.
        /// </summary>
        public void SetSelection(int val)
        {
            mIndex = val;
        }

        /// <summary>
        /// The row id is the position itself, e.g. position 3 gives id 3.
        /// </summary>
        public override long GetItemId(int id)
        {
            return id;
        }

        /// <summary>
        /// This count bounds the positions passed to GetCustomView, which indexes the list
        /// directly.
        /// </summary>
        public override int Count
        {
            get
            {
                if (_trasee != null)
                    return _trasee.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Inflates a fresh row on every call and ignores convertView, so no colours from another
        /// position can carry over. The position must be below Count or the list indexer throws.
        /// </summary>
        private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            Traseu item_tras;
            View viewd;

            item_tras = _trasee[position];
            viewd = _activity.LayoutInflater.Inflate(Resource.Layout.TraseeSpinner, parent, false);

            // If the layout lacks tvTraseuSpinner, nothing is filled or coloured and the bare
            // inflated row is returned.
            TextView item_traseu = viewd.FindViewById<TextView>(Resource.Id.tvTraseuSpinner);
            LinearLayout col_select = viewd.FindViewById<LinearLayout>(Resource.Id.LayoutTraseu);

            // Add data to XML
            if (item_traseu != null)
            {
                item_traseu.Text = item_tras.Denumire;

                // Detect if dropdown item selected
                if (dropdown)
                {
                    // Only the open list marks the chosen row: a dark grey text background with
                    // light yellow text over a yellow layout. Every other row gets two light greys
                    // with black text.
                    if (position == mIndex)
                    {
                        // Highlight item
                        item_traseu.SetBackgroundColor(new Color(64, 64, 64));
                        col_select.SetBackgroundColor(new Android.Graphics.Color(255, 220, 0));
                        item_traseu.SetTextColor(new Android.Graphics.Color(250, 240, 64));
                    }
                    else
                    {
                        // Not highlighted
                        col_select.SetBackgroundColor(Android.Graphics.Color.LightGray);
                        item_traseu.SetBackgroundColor(Android.Graphics.Color.Gainsboro);
                        item_traseu.SetTextColor(Android.Graphics.Color.Black);
                    }
                }
                else
                {
                    // The closed spinner shows the chosen route on a plain Gainsboro layout
                    // background, without the highlight colours.
                    col_select.SetBackgroundColor(Android.Graphics.Color.Gainsboro);

                }
            }
            return viewd;
        }

        public override Android.Views.View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            // Both overrides go through GetCustomView. The only difference is the dropdown flag.
            return GetCustomView(position, convertView, parent, true);
        }
        public override Android.Views.View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }
    }

    /// <summary>
    /// Adapter over a plain string array. The base ArrayAdapter stores the strings and supplies
    /// Count and GetItem, and only the row drawing is replaced here.
    /// </summary>
    public class CurseAdapter : ArrayAdapter<string>
    {
        Activity _activity;
        /// <summary>
        /// Defaults to 0, so the first row is highlighted until SetSelection is called.
        /// </summary>
        int mIndex;

        public CurseAdapter(Activity activity, int res, int tvId, string[] val)
            : base(activity, res, tvId, val)
        {
            _activity = activity;
        }

        public void SetSelection(int val)
        {
            mIndex = val;
        }

        public override Android.Views.View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, true);

        }

        public override Android.Views.View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }

        /// <summary>
        /// Follows the TraseeAdapter scheme: the text comes from the base class, a new CurseSpin
        /// row is inflated on each call, and the selected dropdown row gets plain yellow text.
        /// </summary>
        public View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            string item_ora = this.GetItem(position);
            View viewd = _activity.LayoutInflater.Inflate(Resource.Layout.CurseSpin, parent, false);

            TextView item_cursa = viewd.FindViewById<TextView>(Resource.Id.CursaTextView);
            LinearLayout col_select = viewd.FindViewById<LinearLayout>(Resource.Id.LayoutCursa);

            // Add data to XML
            if (item_cursa != null)
            {
                item_cursa.Text = item_ora;

                // Detect if dropdown item selected
                if (dropdown)
                {
                    if (position == mIndex)
                    {
                        // Highlight item
                        item_cursa.SetBackgroundColor(new Color(64, 64, 64));
                        col_select.SetBackgroundColor(new Android.Graphics.Color(255, 220, 0));
                        item_cursa.SetTextColor(Android.Graphics.Color.Yellow);
                    }
                    else
                    {
                        // Not highlighted
                        col_select.SetBackgroundColor(Android.Graphics.Color.LightGray);
                        item_cursa.SetBackgroundColor(Android.Graphics.Color.Gainsboro);
                        item_cursa.SetTextColor(Android.Graphics.Color.Black);
                    }
                }
                else
                {
                    col_select.SetBackgroundColor(Android.Graphics.Color.Gainsboro);
                }
            }
            return viewd;
        }
    }

    public class LocAdapter : BaseAdapter
    {
        List<Localitate> _locs;
        Activity _activity;
        /// <summary>
        /// Starts at -1, which matches no position, so no dropdown row is highlighted until
        /// SetSelection is called.
        /// </summary>
        int mIndex = -1;

        public LocAdapter(Activity activity, List<Localitate> locs)
        {
            _activity = activity;
            _locs = locs;
        }

        public void SetCurActivity(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// The list is exposed as is. Adding or removing entries changes Count for the next redraw.
        /// </summary>
        public List<Localitate> Items { get { return _locs; } }
        /// <summary>
        /// Returns null like TraseeAdapter. Callers read Localitate objects from Items.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public void SetSelection(int val)
        {
            mIndex = val;
        }

        public override long GetItemId(int id)
        {
            return id;
        }

        public override int Count
        {
            get
            {
                if (_locs != null)
                    return _locs.Count;
                else
                    return 0;
            }
        }

        private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
        {
            Localitate item_loc;
            LayoutInflater inflater = _activity.LayoutInflater;

            item_loc = _locs[position];
            // Unlike the other two adapters, this one reuses the convertView the spinner passes
            // in. Only a null convertView causes a new LocSpinner row to be inflated.
            View view = convertView == null ? inflater.Inflate(Resource.Layout.LocSpinner, parent, false) : convertView;

            TextView item_locality = view.FindViewById<TextView>(Resource.Id.LocalitateSpinner);
            LinearLayout col_select = view.FindViewById<LinearLayout>(Resource.Id.LayoutLoc);

            // Add data to XML
            if (item_locality != null)
            {
                item_locality.Text = item_loc.Denumire;

                // Detect if dropdown item selected
                if (dropdown)
                {
                    // Both dropdown branches return at once. The closed spinner falls through to
                    // the final return after giving the layout a darker Gray background.
                    if (position == mIndex)
                    {
                        // Highlight item
                        item_locality.SetBackgroundColor(new Color(64, 64, 64));
                        col_select.SetBackgroundColor(new Android.Graphics.Color(255, 220, 0));
                        item_locality.SetTextColor(Android.Graphics.Color.Yellow);

                        return view;
                    }
                    else
                    {
                        // Not highlighted
                        col_select.SetBackgroundColor(Android.Graphics.Color.LightGray);
                        item_locality.SetBackgroundColor(Android.Graphics.Color.Gainsboro);
                        item_locality.SetTextColor(Android.Graphics.Color.Black);

                        return view;
                    }
                }
                else
                {
                    
                    col_select.SetBackgroundColor(Android.Graphics.Color.Gray);

                }

            }

            return view;
        }
        public override Android.Views.View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, true);
        }
        public override Android.Views.View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent, false);
        }
    }
        #endregion

}
