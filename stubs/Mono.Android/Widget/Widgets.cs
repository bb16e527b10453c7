// Stand-in for Android.Widget: text, buttons, check and radio buttons (one checked per RadioGroup),
// images, progress bars, layouts, adapters and spinners.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using StandIn;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = "";
		internal Color TextColor;

		public TextView (Context context) : base (context) { }

		public virtual string Text { get { return text; } set { text = value ?? ""; } }

		public virtual void SetTextColor (Color color) { TextColor = color; }
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton (Context context) : base (context) { }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual bool Checked {
			get { return isChecked; }
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				var h = CheckedChange;
				if (h != null)
					h (this, new CheckedChangeEventArgs (value));
				if (value && Parent is RadioGroup && this is RadioButton)
					foreach (var other in Parent.Children)
						if (other != this && other is RadioButton)
							((RadioButton) other).Checked = false;
			}
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox (Context context) : base (context) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton (Context context) : base (context) { }
	}

	public class ImageView : View
	{
		internal string Image;

		public ImageView (Context context) : base (context) { }

		public virtual void SetImageResource (int resId) { Image = Resources.Name (resId, "Drawable"); }
	}

	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public virtual int Progress { get; set; }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup (Context context) : base (context) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
	}

	public interface ISpinnerAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		View GetDropDownView (int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent) { return GetView (position, convertView, parent); }
	}

	public abstract class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource, textViewResourceId;

		protected ArrayAdapter (Context context, int resource, int textViewResourceId)
		{
			this.context = context;
			this.resource = resource;
			this.textViewResourceId = textViewResourceId;
		}

		internal abstract string Text (int position);

		public override long GetItemId (int position) { return position; }
		/// <summary>
		/// Returns null in this stub, unlike Android, whose getItem gives the item at the position;
		/// ArrayAdapter&lt;T&gt;.GetItem hides it with the typed item.
		/// </summary>
		public override Java.Lang.Object GetItem (int position) { return null; }

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var v = convertView ?? new LayoutInflater (context).Inflate (resource, parent, false);
			((TextView) v.FindViewById (textViewResourceId)).Text = Text (position);
			return v;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		readonly IList<T> objects;

		public ArrayAdapter (Context context, int resource, int textViewResourceId, IList<T> objects)
			: base (context, resource, textViewResourceId)
		{
			this.objects = objects;
		}

		public override int Count { get { return objects.Count; } }
		public new T GetItem (int position) { return objects [position]; }
		internal override string Text (int position) { return Convert.ToString (objects [position]); }
	}

	/// <summary>
	/// As on Android, a change of selection (a new adapter with items, or SetSelection) is reported
	/// once, posted to the UI thread, when the position differs from the one last reported.
	/// </summary>
	public abstract class AdapterView : ViewGroup
	{
		int selected = -1, reported = -1;
		bool pending;

		protected AdapterView (Context context) : base (context) { }

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal abstract ISpinnerAdapter Items { get; }

		public virtual int Count { get { return Items == null ? 0 : Items.Count; } }
		public virtual int SelectedItemPosition { get { return selected; } }

		public virtual void SetSelection (int position)
		{
			if (position < 0 || position >= Count || position == selected)
				return;
			selected = position;
			Changed ();
		}

		internal void Reset ()
		{
			reported = -1;
			selected = Count > 0 ? 0 : -1;
			Changed ();
		}

		void Changed ()
		{
			if (pending)
				return;
			pending = true;
			Looper.Post (() => {
				pending = false;
				if (selected == reported)
					return;
				reported = selected;
				var h = ItemSelected;
				// A selection of -1 raises nothing here, where Android calls onNothingSelected.
				if (selected >= 0 && h != null)
					h (this, new ItemSelectedEventArgs (this, selected));
			});
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			/// <summary>
			/// Id is always the position here, whatever the adapter's GetItemId returns, where
			/// Android passes the adapter's item id.
			/// </summary>
			public ItemSelectedEventArgs (AdapterView parent, int position) { Parent = parent; Position = position; Id = position; }
			public AdapterView Parent { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsSpinner : AdapterView
	{
		ISpinnerAdapter adapter;

		protected AbsSpinner (Context context) : base (context) { }

		internal override ISpinnerAdapter Items { get { return adapter; } }

		public virtual ISpinnerAdapter Adapter {
			get { return adapter; }
			set {
				adapter = value;
				Reset ();
			}
		}
	}

	public class Spinner : AbsSpinner
	{
		public Spinner (Context context) : base (context) { }
	}
}
