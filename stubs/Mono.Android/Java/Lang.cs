// Stand-in for Mono.Android's Java.Lang wrappers and the JVM's own java.lang classes behind them.
using System;
using Android.Runtime;
using StandIn;

namespace Java.Lang
{
	/// <summary>
	/// A managed wrapper of a Java object. Made with new Object() in managed code it is its own Java
	/// object (as an Android callable wrapper is), and gets a handle the first time Java needs one.
	/// </summary>
	public class Object : IJavaObject, IDisposable
	{
		IntPtr handle;
		readonly bool self;

		public Object () { self = true; }

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		public IntPtr Handle {
			get {
				if (handle == IntPtr.Zero && self)
					handle = JavaVM.NewRef (this);
				return handle;
			}
		}

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			JavaVM.Bind (value, this);
		}

		protected virtual IntPtr ThresholdClass { get { return IntPtr.Zero; } }
		protected virtual Type ThresholdType { get { return typeof (Object); } }

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return JavaVM.GetObject<T> (handle, transfer);
		}

		/// <summary>
		/// Does nothing here; in Mono.Android, Dispose releases the JNI reference and unregisters
		/// the wrapper.
		/// </summary>
		public void Dispose () { }
	}

	[Register ("java/lang/Throwable", DoNotGenerateAcw = true)]
	public class Throwable : System.Exception, IJavaObject
	{
		IntPtr handle;
		static IntPtr class_handle;

		protected Throwable (IntPtr javaReference, JniHandleOwnership transfer)
		{
			if (javaReference != IntPtr.Zero)
				SetHandle (javaReference, transfer);
		}

		public IntPtr Handle { get { return handle; } }

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			JavaVM.Bind (value, this);
		}

		protected virtual IntPtr ThresholdClass { get { return JNIEnv.FindClass ("java/lang/Throwable", ref class_handle); } }
		protected virtual Type ThresholdType { get { return typeof (Throwable); } }

		object CallJava (string name, string sig)
		{
			return JavaVM.Invoke (handle, JNIEnv.GetMethodID (JNIEnv.FindClass ("java/lang/Throwable", ref class_handle), name, sig), new JValue [0]);
		}

		/// <summary>The Java detail message.</summary>
		public override string Message {
			get { return handle == IntPtr.Zero ? base.Message : (string) CallJava ("getMessage", "()Ljava/lang/String;"); }
		}

		/// <summary>The Java cause, as its managed wrapper.</summary>
		public Throwable Cause {
			get {
				var c = CallJava ("getCause", "()Ljava/lang/Throwable;");
				return c == null ? null : JavaVM.GetObject<Throwable> (JavaVM.NewRef (c), JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	[Register ("java/lang/Exception", DoNotGenerateAcw = true)]
	public class Exception : Throwable
	{
		protected Exception (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		/// <summary>
		/// GetFullPath also normalises the path, so ".." and "." parts are removed; Java's
		/// getAbsolutePath only prefixes the working directory and keeps them.
		/// </summary>
		public File (string path) { AbsolutePath = System.IO.Path.GetFullPath (path); }
		public virtual string AbsolutePath { get; }
	}
}

namespace java.lang
{
	/// <summary>The JVM's java.lang.Throwable: a detail message and a cause.</summary>
	public class Throwable : System.Exception
	{
		readonly string message;
		readonly Throwable cause;

		public Throwable () { }
		public Throwable (string message) { this.message = message; }
		public Throwable (string message, Throwable cause) { this.message = message; this.cause = cause; }
		public Throwable (Throwable cause) { this.cause = cause; message = cause == null ? null : cause.ToString (); }

		public string getMessage () { return message; }
		public Throwable getCause () { return cause; }
		public override string Message { get { return message; } }
		public override string ToString () { return GetType ().FullName + (message == null ? "" : ": " + message); }
	}

	public class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
		public Exception (string message, Throwable cause) : base (message, cause) { }
		public Exception (Throwable cause) : base (cause) { }
	}
}
