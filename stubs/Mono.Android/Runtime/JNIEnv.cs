// Stand-in for Mono.Android's Android.Runtime JNI glue, over the JavaVM stand-in: only the members
// that the binding library and the app call.
using System;
using System.Runtime.InteropServices;
using StandIn;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

	public interface IJavaObject
	{
		IntPtr Handle { get; }
	}

	[StructLayout (LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset (0)] internal bool z;
		[FieldOffset (0)] internal int i;
		[FieldOffset (0)] internal long j;
		[FieldOffset (0)] internal IntPtr l;

		public JValue (int value) : this () { i = value; }
		public JValue (IntPtr value) : this () { l = value; }
		public JValue (IJavaObject value) : this () { l = value == null ? IntPtr.Zero : value.Handle; }
	}

	[AttributeUsage (AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; }
		public string Connector { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Gives the delegate back unchanged in this stub, unlike Mono.Android, which wraps it so
		/// that a managed exception thrown in a callback from Java is caught at the JNI boundary.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg) { return dlg; }
	}

	public static unsafe class JNIEnv
	{
		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = JavaVM.FindClass (classname).Handle;
			return cachedJniClassHandle;
		}

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature)
		{
			return JavaVM.GetMethodID (kls, name, signature);
		}

		static JValue[] Args (string signature, JValue* p)
		{
			string ret;
			var a = new JValue [JavaVM.ParseArgs (signature, out ret).Length];
			for (int k = 0; k < a.Length; k++)
				a [k] = p [k];
			return a;
		}

		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return JavaVM.AllocObject (JavaVM.ClassOf (type).Handle);
		}

		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, JValue* constructorParameters)
		{
			return StartCreateInstance (type, jniCtorSignature);
		}

		public static IntPtr StartCreateInstance (IntPtr jniClass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			return JavaVM.AllocObject (jniClass);
		}

		public static IntPtr StartCreateInstance (IntPtr jniClass, IntPtr constructorId, JValue* constructorParameters)
		{
			return JavaVM.AllocObject (jniClass);
		}

		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
		{
			var ctor = JavaVM.GetMethodID (JavaVM.ClassOfObject (instance).Handle, "<init>", jniCtorSignature);
			JavaVM.Invoke (instance, ctor, constructorParameters);
		}

		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, JValue* constructorParameters)
		{
			FinishCreateInstance (instance, jniCtorSignature, Args (jniCtorSignature, constructorParameters));
		}

		public static void FinishCreateInstance (IntPtr instance, IntPtr jniClass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			JavaVM.Invoke (instance, constructorId, constructorParameters);
		}

		public static void FinishCreateInstance (IntPtr instance, IntPtr jniClass, IntPtr constructorId, JValue* constructorParameters)
		{
			JavaVM.Invoke (instance, constructorId, JavaVM.Args (constructorId, constructorParameters));
		}

		static object Call (IntPtr jobject, IntPtr jmethod, JValue* parms)
		{
			return JavaVM.Invoke (jobject, jmethod, JavaVM.Args (jmethod, parms));
		}

		static IntPtr Ref (object o)
		{
			return JavaVM.NewRef (o);
		}

		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod) { return (int) Call (jobject, jmethod, null); }
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { return (int) Call (jobject, jmethod, parms); }
		/// <summary>
		/// jclass is ignored and the method runs through reflection, which dispatches virtually, so
		/// an override still runs, unlike JNI's CallNonvirtual functions, which run the given
		/// class's implementation.
		/// </summary>
		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return (int) Call (jobject, jmethod, null); }
		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return (int) Call (jobject, jmethod, parms); }
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) { return (bool) Call (jobject, jmethod, null); }
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return (bool) Call (jobject, jmethod, null); }
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { Call (jobject, jmethod, parms); }
		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { Call (jobject, jmethod, parms); }
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) { return Ref (Call (jobject, jmethod, null)); }
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { return Ref (Call (jobject, jmethod, parms)); }
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return Ref (Call (jobject, jmethod, null)); }
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return Ref (Call (jobject, jmethod, parms)); }

		public static IntPtr NewString (string text) { return Ref (text); }

		public static void DeleteLocalRef (IntPtr jobject) { JavaVM.DeleteRef (jobject); }

		public static IntPtr NewArray (byte[] array) { return array == null ? IntPtr.Zero : Ref (array.Clone ()); }

		/// <summary>
		/// element_type is ignored and the array must hold bytes, unlike Mono.Android, which
		/// converts the Java array by its element type.
		/// </summary>
		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			var a = (byte[]) JavaVM.Deref (array_ptr);
			if (transfer == JniHandleOwnership.TransferLocalRef)
				JavaVM.DeleteRef (array_ptr);
			return a == null ? null : (Array) a.Clone ();
		}

		/// <summary>
		/// Both overloads copy only as many bytes as the shorter array holds, where Mono.Android
		/// copies the whole source (or fills the whole destination) and fails on a Java array too
		/// short for that.
		/// </summary>
		public static void CopyArray (byte[] src, IntPtr dest)
		{
			var d = (byte[]) JavaVM.Deref (dest);
			Array.Copy (src, d, Math.Min (src.Length, d.Length));
		}

		public static void CopyArray (IntPtr src, byte[] dest)
		{
			var s = (byte[]) JavaVM.Deref (src);
			Array.Copy (s, dest, Math.Min (s.Length, dest.Length));
		}
	}
}
