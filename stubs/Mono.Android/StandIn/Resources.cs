// Stand-in for the app's packaged resources: the Resource class that the app compiles in (named by
// its ResourceDesigner attribute) and its layout files, embedded in the app as layout/NAME.axml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace StandIn
{
	public static class Resources
	{
		static Assembly app;
		static Type designer;

		public static void Load (Assembly application)
		{
			app = application;
			var a = app.GetCustomAttribute<ResourceDesignerAttribute> ();
			designer = app.GetType (a.FullName, true);
		}

		static IEnumerable<FieldInfo> Fields (string kind)
		{
			var t = designer == null ? null : designer.GetNestedType (kind);
			return t == null ? Enumerable.Empty<FieldInfo> () : t.GetFields ();
		}

		/// <summary>The name of a resource id of a kind ("Id", "Layout", "Drawable").</summary>
		public static string Name (int id, string kind)
		{
			var f = Fields (kind).FirstOrDefault (x => (int) x.GetValue (null) == id);
			return f == null ? null : f.Name;
		}

		public static int Id (string name, string kind)
		{
			var f = Fields (kind).FirstOrDefault (x => x.Name == name);
			if (f == null)
				throw new ArgumentException ("No " + kind.ToLowerInvariant () + " named " + name);
			return (int) f.GetValue (null);
		}

		public static XElement Layout (int id)
		{
			string name = Name (id, "Layout");
			var res = name == null ? null : app.GetManifestResourceNames ()
				.FirstOrDefault (r => string.Equals (r, "layout/" + name + ".axml", StringComparison.OrdinalIgnoreCase));
			if (res == null)
				throw new InvalidOperationException ("android.content.res.Resources$NotFoundException: layout 0x" + id.ToString ("x"));
			using (var s = app.GetManifestResourceStream (res))
				return XElement.Load (s);
		}
	}
}

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute (string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}
}
