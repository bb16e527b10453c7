/*
 * Wraps the Java exception class registered as com/ralnono/smartcard/ReaderException so that it
 * can be caught in managed code as a Java.Lang.Exception; its only constructor wraps a Java handle
 * that already exists.
 */
using System;
using Android.Runtime;

namespace Com.Ralnono.Smartcard {
	/// <summary>The reader exception class. Referer:com.ralnono.smartcard.ReaderException</summary>
	[Register("com/ralnono/smartcard/ReaderException", DoNotGenerateAcw = true)]
	public class ReaderException : Java.Lang.Exception {
		internal static IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass("com/ralnono/smartcard/ReaderException", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof(ReaderException); }
		}

		protected ReaderException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
		}
	}
}
