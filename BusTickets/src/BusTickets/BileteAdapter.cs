/*
 * Binds a list of Localitate records to an Android list or spinner. Each row reuses a recycled
 * view or inflates BileteLayout, then fills five text views with the record's Denumire, Soldi,
 * Nrc, Nru and Sold. Normal and drop-down rows both go through the same private builder, so they
 * look the same.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace BusTickets
{
	public class BileteAdapter : BaseAdapter
	{
		private List<Localitate> _locs;
		private Activity _activity;

		public BileteAdapter (Activity activity, List<Localitate> locs) : base()
		{
			_activity = activity;
			_locs = locs;
		}
		public List<Localitate> Items
		{
			get{ return _locs; }
		}

		/// <summary>
		/// Always returns null, so callers reach records through Items by position.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		public override long GetItemId (int id)
		{
			return id;
		}

		public override int Count {
			// A null list counts as zero rows rather than throwing.
			get { return _locs == null? 0 : _locs.Count; }
		}

		private View GetCustomView(int position, View convertView, ViewGroup parent, bool dropdown)
		{
			var localitate = _locs[position];
			var inflater = _activity.LayoutInflater;
			// A recycled convertView is refilled rather than inflated again.
			var view = convertView ?? inflater.Inflate(Resource.Layout.BileteLayout, parent, false);

			// The layout's root must be a LinearLayout for this cast to succeed.
			var view3 = (LinearLayout)view;
			if (view3 != null)
			{
				view.FindViewById<TextView>(Resource.Id.localitateTextView).Text = localitate.Denumire;
				view.FindViewById<TextView>(Resource.Id.soldTextView).Text = localitate.Soldi.ToString();
				view.FindViewById<TextView>(Resource.Id.soldNrcTextView).Text = localitate.Nrc.ToString();
				view.FindViewById<TextView>(Resource.Id.soldNruTextView).Text = localitate.Nru.ToString();
				view.FindViewById<TextView>(Resource.Id.soldTotalTextView).Text = localitate.Sold.ToString();
			}

			return view;
		}

		public override View GetDropDownView (int position, View convertView,
			ViewGroup parent)
		{
			// Drop-down rows reuse the normal row layout.
			return this.GetCustomView(position, convertView, parent, true);
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			return this.GetCustomView(position, convertView, parent, false);
		}
	}
}
