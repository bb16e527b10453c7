// Stand-in for the Java VM that Mono.Android talks to through JNI. Java objects live in a handle
// table; a Java class is a stand-in C# class whose namespace is the Java package
// ("com/ralnono/smartcard/Reader$Listener" is com.ralnono.smartcard.Reader+Listener), found in the
// loaded assemblies or in a "*.Java.dll" beside them, as a jar on the class path. Methods are found by
// Java name and signature; "<init>" is a constructor. A managed Java.Lang.Object handed to Java stays
// that object, and Java calls it through the [Register] names of its interfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using Android.Runtime;

namespace StandIn
{
	public static class JavaVM
	{
		static readonly object sync = new object ();
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object> ();
		static readonly ConditionalWeakTable<object, object> peers = new ConditionalWeakTable<object, object> ();
		static readonly Dictionary<string, JClass> classes = new Dictionary<string, JClass> ();
		static long next = 0x1000;
		static bool classPathLoaded;

		internal class JClass { public string Name; public Type Type; public IntPtr Handle; }
		internal class JMethod { public string Name, Sig; public MethodBase Member; public string[] Args; }

		/// <summary>
		/// Every handle made here stays valid until DeleteRef, with no local or global kind, unlike
		/// JNI, where local references are freed when the native frame returns.
		/// </summary>
		public static IntPtr NewRef (object o)
		{
			if (o == null)
				return IntPtr.Zero;
			lock (sync) {
				var h = new IntPtr (next++);
				handles [h] = o;
				return h;
			}
		}

		public static object Deref (IntPtr h)
		{
			if (h == IntPtr.Zero)
				return null;
			lock (sync) {
				object o;
				if (!handles.TryGetValue (h, out o))
					throw new ArgumentException ("Invalid JNI reference 0x" + h.ToString ("x"));
				return o;
			}
		}

		public static void DeleteRef (IntPtr h)
		{
			lock (sync)
				handles.Remove (h);
		}

		internal static void Bind (IntPtr h, object managed)
		{
			var o = Deref (h);
			if (o != null && o != managed) {
				peers.Remove (o);
				peers.Add (o, managed);
			}
		}

		internal static T GetObject<T> (IntPtr h, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (h == IntPtr.Zero)
				return null;
			var o = Deref (h);
			object peer;
			if (o is T)
				return (T) o;
			if (peers.TryGetValue (o, out peer) && peer is T)
				return (T) peer;
			var t = Binding (o.GetType ());
			return (T) Wrap (t != null && typeof (T).IsAssignableFrom (t) ? t : typeof (T), h, transfer);
		}

		/// <summary>The managed binding registered for a Java class or its nearest base.</summary>
		static Type Binding (Type java)
		{
			for (var jt = java; jt != null && jt != typeof (object) && jt != typeof (System.Exception); jt = jt.BaseType) {
				string name = jt.FullName.Replace ('.', '/').Replace ('+', '$');
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies ()) {
					Type[] types;
					try { types = a.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types.Where (x => x != null).ToArray (); }
					foreach (var mt in types) {
						var r = mt.GetCustomAttribute<RegisterAttribute> (false);
						if (r != null && r.Name == name && !mt.IsInterface)
							return mt;
					}
				}
			}
			return null;
		}

		static object Wrap (Type t, IntPtr h, JniHandleOwnership transfer)
		{
			return Activator.CreateInstance (t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new object[] { h, transfer }, null);
		}

		static Type FindType (string clrName)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies ()) {
				var t = a.GetType (clrName);
				if (t != null)
					return t;
			}
			return null;
		}

		internal static JClass FindClass (string name)
		{
			lock (sync) {
				JClass c;
				if (classes.TryGetValue (name, out c))
					return c;
			}
			string clr = name.Replace ('/', '.').Replace ('$', '+');
			var t = FindType (clr);
			if (t == null && !classPathLoaded) {
				classPathLoaded = true;
				var path = AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic && a.Location.Length > 0)
					.Select (a => Path.GetDirectoryName (a.Location)).Concat (new[] { AppDomain.CurrentDomain.BaseDirectory });
				foreach (var f in path.Distinct ().SelectMany (d => Directory.GetFiles (d, "*.Java.dll")))
					Assembly.LoadFrom (f);
				t = FindType (clr);
			}
			if (t == null)
				throw new TypeLoadException ("java.lang.NoClassDefFoundError: " + name + " (no stand-in Java class)");
			lock (sync) {
				JClass c;
				if (!classes.TryGetValue (name, out c)) {
					c = new JClass { Name = name, Type = t };
					c.Handle = NewRef (c);
					classes [name] = c;
				}
				return c;
			}
		}

		internal static JClass ClassOf (Type managed)
		{
			for (var t = managed; t != null; t = t.BaseType) {
				var r = t.GetCustomAttribute<RegisterAttribute> (false);
				if (r != null)
					return FindClass (r.Name);
			}
			throw new TypeLoadException ("No Java class registered for " + managed.FullName);
		}

		internal static string[] ParseArgs (string sig, out string ret)
		{
			var args = new List<string> ();
			int i = 1;
			while (sig [i] != ')') {
				int s = i;
				while (sig [i] == '[')
					i++;
				if (sig [i] == 'L')
					i = sig.IndexOf (';', i);
				i++;
				args.Add (sig.Substring (s, i - s));
			}
			ret = sig.Substring (i + 1);
			return args.ToArray ();
		}

		static bool Fits (string d, Type t)
		{
			switch (d) {
			case "V": return t == typeof (void);
			case "I": return t == typeof (int);
			case "Z": return t == typeof (bool);
			case "J": return t == typeof (long);
			case "B": return t == typeof (byte) || t == typeof (sbyte);
			case "[B": return t == typeof (byte[]);
			case "Ljava/lang/String;": return t == typeof (string);
			default:
				// a Java class: a parameter of that class's simple name, or any object
				string simple = d.Substring (d.LastIndexOfAny (new[] { '/', '$' }) + 1).TrimEnd (';');
				return t == typeof (object) || (d [0] == 'L' && t.Name == simple);
			}
		}

		/// <summary>
		/// Parameter and return types match by primitive code, by string, or by the simple name of
		/// a class (any object parameter also fits), and the first public member that fits wins,
		/// unlike JNI, which resolves the exact descriptor and also finds non-public methods.
		/// </summary>
		internal static IntPtr GetMethodID (IntPtr kls, string name, string sig)
		{
			var c = (JClass) Deref (kls);
			string ret;
			var args = ParseArgs (sig, out ret);
			IEnumerable<MethodBase> found = name == "<init>"
				? (IEnumerable<MethodBase>) c.Type.GetConstructors ()
				: c.Type.GetMethods ().Where (m => m.Name == name && Fits (ret, m.ReturnType));
			var member = found.FirstOrDefault (m => {
				var p = m.GetParameters ();
				return p.Length == args.Length && p.Select ((x, k) => Fits (args [k], x.ParameterType)).All (b => b);
			});
			if (member == null)
				throw new MissingMethodException ("java.lang.NoSuchMethodError: " + c.Name + "." + name + sig + " (no stand-in Java method)");
			return NewRef (new JMethod { Name = name, Sig = sig, Member = member, Args = args });
		}

		static object[] Convert (JMethod m, JValue[] args)
		{
			var p = m.Member.GetParameters ();
			var r = new object[m.Args.Length];
			for (int k = 0; k < r.Length; k++) {
				var v = args [k];
				switch (m.Args [k]) {
				case "I": r [k] = v.i; break;
				case "Z": r [k] = v.z; break;
				case "J": r [k] = v.j; break;
				case "B": r [k] = p [k].ParameterType == typeof (byte) ? (object) (byte) v.i : (sbyte) v.i; break;
				default: r [k] = Deref (v.l); break;
				}
			}
			return r;
		}

		internal static unsafe JValue[] Args (IntPtr method, JValue* p)
		{
			var m = (JMethod) Deref (method);
			var a = new JValue [m.Args.Length];
			for (int k = 0; k < a.Length; k++)
				a [k] = p [k];
			return a;
		}

		internal static object Invoke (IntPtr obj, IntPtr method, JValue[] args)
		{
			var m = (JMethod) Deref (method);
			try {
				if (m.Member is ConstructorInfo)
					return ((ConstructorInfo) m.Member).Invoke (Deref (obj), Convert (m, args));
				return m.Member.Invoke (Deref (obj), Convert (m, args));
			} catch (TargetInvocationException e) {
				var t = e.InnerException as java.lang.Throwable;
				if (t != null)
					throw ToManaged (t);
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}

		internal static IntPtr AllocObject (IntPtr kls)
		{
			var c = (JClass) Deref (kls);
			return NewRef (FormatterServices.GetUninitializedObject (c.Type));
		}

		internal static JClass ClassOfObject (IntPtr obj)
		{
			var t = Deref (obj).GetType ();
			return FindClass (t.FullName.Replace ('.', '/').Replace ('+', '$'));
		}

		/// <summary>A Java exception surfaces as the managed binding registered for its class.</summary>
		static Exception ToManaged (java.lang.Throwable t)
		{
			return JavaVM.GetObject<Java.Lang.Throwable> (NewRef (t), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Java calling a managed object that it was handed (a listener): the member whose [Register]
		/// name and signature match, on the object or its interfaces.
		/// </summary>
		public static object CallManaged (object target, string name, string sig, params object[] args)
		{
			var t = target.GetType ();
			foreach (var i in t.GetInterfaces ()) {
				var map = t.GetInterfaceMap (i);
				for (int k = 0; k < map.InterfaceMethods.Length; k++) {
					var r = map.InterfaceMethods [k].GetCustomAttribute<RegisterAttribute> ();
					if (r != null && r.Name == name && r.Signature == sig)
						try {
							return map.TargetMethods [k].Invoke (target, args);
						} catch (TargetInvocationException e) {
							ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
						}
				}
			}
			throw new MissingMethodException ("java.lang.AbstractMethodError: " + t.FullName + "." + name + sig);
		}
	}
}
