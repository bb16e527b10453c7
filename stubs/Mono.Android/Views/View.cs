// Stand-in for Android.Views: the view tree and the layout inflater that builds it from the app's
// layout files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using StandIn;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public class View : Java.Lang.Object
	{
		public View (Context context) { Context = context; Enabled = true; }

		public Context Context { get; }
		/// <summary>
		/// Defaults to 0 here, where Android starts a view at NO_ID (-1), so FindViewById (0) can
		/// match a view that was given no id.
		/// </summary>
		public virtual int Id { get; set; }
		public ViewGroup Parent { get; internal set; }
		public virtual bool Enabled { get; set; }
		public virtual ViewStates Visibility { get; set; }
		internal Color Background;

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public virtual void SetBackgroundColor (Color color) { Background = color; }

		public T FindViewById<T> (int id) where T : View { return (T) FindViewById (id); }

		public virtual View FindViewById (int id) { return Id == id ? this : null; }

		internal bool PerformClick ()
		{
			var h = Click;
			if (h != null)
				h (this, EventArgs.Empty);
			return h != null;
		}

		internal void Focus (bool hasFocus)
		{
			var h = FocusChange;
			if (h != null)
				h (this, new FocusChangeEventArgs (hasFocus));
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs (bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }

		/// <summary>
		/// A child that already has a parent is taken without complaint here, where Android throws
		/// IllegalStateException.
		/// </summary>
		public virtual void AddView (View child)
		{
			child.Parent = this;
			Children.Add (child);
		}

		public override View FindViewById (int id)
		{
			return base.FindViewById (id) ?? Children.Select (c => c.FindViewById (id)).FirstOrDefault (v => v != null);
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		readonly Context context;

		internal LayoutInflater (Context context) { this.context = context; }

		public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var v = Build (Resources.Layout (resource));
			if (root != null && attachToRoot)
				root.AddView (v);
			return v;
		}

		View Build (XElement e)
		{
			string kind = e.Name.LocalName;
			var type = typeof (View).Assembly.GetType ("Android.Widget." + kind) ?? typeof (View).Assembly.GetType ("Android.Views." + kind);
			if (type == null)
				throw new InvalidOperationException ("android.view.InflateException: no view " + kind);
			var v = (View) Activator.CreateInstance (type, context);
			var a = (Func<string, string>) (n => (string) e.Attribute (android + n));
			if (a ("id") != null)
				v.Id = Resources.Id (a ("id").Substring (a ("id").IndexOf ('/') + 1), "Id");
			if (a ("enabled") == "false")
				v.Enabled = false;
			if (a ("visibility") != null)
				v.Visibility = a ("visibility") == "gone" ? ViewStates.Gone : a ("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			var tv = v as Android.Widget.TextView;
			if (tv != null && a ("text") != null)
				tv.Text = a ("text");
			var iv = v as Android.Widget.ImageView;
			if (iv != null && a ("src") != null)
				iv.SetImageResource (Resources.Id (a ("src").Substring (a ("src").IndexOf ('/') + 1), "Drawable"));
			foreach (var c in e.Elements ())
				((ViewGroup) v).AddView (Build (c));
			var cb = v as Android.Widget.CompoundButton;
			if (cb != null && a ("checked") == "true")
				cb.Checked = true;
			return v;
		}
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;

		public Color (int r, int g, int b) { argb = unchecked ((int) 0xFF000000) | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

		public static Color Black { get { return new Color (0, 0, 0); } }
		public static Color Cyan { get { return new Color (0, 255, 255); } }
		public static Color Gainsboro { get { return new Color (220, 220, 220); } }
		public static Color Gold { get { return new Color (255, 215, 0); } }
		public static Color Gray { get { return new Color (128, 128, 128); } }
		public static Color LightGray { get { return new Color (211, 211, 211); } }
		public static Color Lime { get { return new Color (0, 255, 0); } }
		public static Color Red { get { return new Color (255, 0, 0); } }
		public static Color Yellow { get { return new Color (255, 255, 0); } }
	}
}
