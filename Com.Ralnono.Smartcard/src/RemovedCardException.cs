/*
 * Wraps a Java exception type that derives from ReaderException and exposes the four usual
 * constructor shapes: message and cause, cause only, message only, and no arguments. Every
 * constructor funnels through CreateInstance, which builds the Java peer either for a managed
 * subclass's own Java type or through this class's cached constructor ID. Message strings become
 * JNI local references that are deleted in a finally block once construction returns or throws.
 */
using System;
using Android.Runtime;

namespace Com.Ralnono.Smartcard {
	/// <summary>The removed card exception class. Referer:com.ralnono.smartcard.RemovedCardException</summary>
	[Register("com/ralnono/smartcard/RemovedCardException", DoNotGenerateAcw = true)]
	public class RemovedCardException : ReaderException {
		internal static IntPtr java_class_handle;

		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_Throwable_;
		static IntPtr id_ctor_Ljava_lang_Throwable_;
		static IntPtr id_ctor_Ljava_lang_String_;
		static IntPtr id_ctor;

		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass("com/ralnono/smartcard/RemovedCardException", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof(RemovedCardException); }
		}

		protected RemovedCardException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
		}

		/// <summary>
		/// Shared creation path that fills the constructor ID through ref on first use; args may be
		/// null for the no-argument signature.
		/// </summary>
		unsafe void CreateInstance(string signature, ref IntPtr constructorId, JValue* args) {
			if (GetType() != typeof(RemovedCardException)) {
				SetHandle(JNIEnv.StartCreateInstance(GetType(), signature, args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance(Handle, signature, args);
				return;
			}

			if (constructorId == IntPtr.Zero)
				constructorId = JNIEnv.GetMethodID(class_ref, "<init>", signature);
			SetHandle(JNIEnv.StartCreateInstance(class_ref, constructorId, args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, class_ref, constructorId, args);
		}

		[Register(".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
		public unsafe RemovedCardException(string p0, Java.Lang.Throwable p1) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			if (Handle != IntPtr.Zero)
				return;

			// The local string reference is needed only for the duration of the constructor call;
			// the Java object keeps its own reference to the message.
			IntPtr message = JNIEnv.NewString(p0);
			try {
				JValue* args = stackalloc JValue[2];
				args[0] = new JValue(message);
				args[1] = new JValue(p1);
				CreateInstance("(Ljava/lang/String;Ljava/lang/Throwable;)V", ref id_ctor_Ljava_lang_String_Ljava_lang_Throwable_, args);
			} finally {
				JNIEnv.DeleteLocalRef(message);
			}
		}

		[Register(".ctor", "(Ljava/lang/Throwable;)V", "")]
		public unsafe RemovedCardException(Java.Lang.Throwable p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			if (Handle != IntPtr.Zero)
				return;

			JValue* args = stackalloc JValue[1];
			args[0] = new JValue(p0);
			CreateInstance("(Ljava/lang/Throwable;)V", ref id_ctor_Ljava_lang_Throwable_, args);
		}

		[Register(".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe RemovedCardException(string p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			if (Handle != IntPtr.Zero)
				return;

			IntPtr message = JNIEnv.NewString(p0);
			try {
				JValue* args = stackalloc JValue[1];
				args[0] = new JValue(message);
				CreateInstance("(Ljava/lang/String;)V", ref id_ctor_Ljava_lang_String_, args);
			} finally {
				JNIEnv.DeleteLocalRef(message);
			}
		}

		[Register(".ctor", "()V", "")]
		public unsafe RemovedCardException() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			if (Handle != IntPtr.Zero)
				return;

			// No arguments, so a null buffer is passed instead of an allocated one.
			CreateInstance("()V", ref id_ctor, null);
		}
	}
}
