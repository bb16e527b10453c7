/*
 * Binds the Java class registered as com/ralnono/smartcard/Reader so managed code can open a USB
 * reader, power a card in a slot, choose its protocol, exchange commands and hear of slot state
 * changes. Every call resolves its JNI method ID through Method, which caches the ID in a static
 * field shared by all instances. The call then goes to Handle, virtually when the object is
 * exactly a Reader and non-virtually on ThresholdClass when it is a managed subclass. A Reader
 * needs a Java object behind Handle, made by a constructor, before any method is called.
 */
using System;
using Android.Runtime;
using Android.Hardware.Usb;

namespace Com.Ralnono.Smartcard {
	/// <summary>The USB smart card reader class. Referer:com.ralnono.smartcard.Reader</summary>
	[Register("com/ralnono/smartcard/Reader", DoNotGenerateAcw = true)]
	public class Reader : Java.Lang.Object {
		/// <summary>Slot state: no card in the slot.</summary>
		public const int CardAbsent = 1;

		/// <summary>
		/// Filled on first use of class_ref by JNIEnv.FindClass and reused after that by every
		/// instance.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Each ID starts as IntPtr.Zero and is looked up once, by the constructor or by Method,
		/// then reused for all later calls.
		/// </summary>
		static IntPtr id_ctor_Landroid_hardware_usb_UsbManager_;
		static IntPtr id_open;
		static IntPtr id_close;
		static IntPtr id_isOpened;
		static IntPtr id_getState_I;
		static IntPtr id_power_II;
		static IntPtr id_setProtocol_II;
		static IntPtr id_transmit;
		static IntPtr id_setOnStateChangeListener;

		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass("com/ralnono/smartcard/Reader", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Method compares GetType() with this type to choose between a virtual and a non-virtual
		/// Java call.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof(Reader); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the given reference.
		/// </summary>
		protected Reader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
		}

		/// <summary>Listener of slot state changes. Referer:com.ralnono.smartcard.Reader.OnStateChangeListener</summary>
		[Register("com/ralnono/smartcard/Reader$OnStateChangeListener", "", "")]
		public interface IOnStateChangeListener : IJavaObject {
			/// <summary>
			/// The three ints are the slot number, the previous state and the current state, with
			/// state values such as CardAbsent.
			/// </summary>
			[Register("onStateChange", "(III)V", "")]
			void OnStateChange(int slotNum, int prevState, int currState);
		}

		[Register(".ctor", "(Landroid/hardware/usb/UsbManager;)V", "")]
		public unsafe Reader(UsbManager manager) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// A non-zero Handle means a Java object already backs this wrapper, so no second one
			// is created.
			if (Handle != IntPtr.Zero)
				return;

			const string signature = "(Landroid/hardware/usb/UsbManager;)V";
			JValue* args = stackalloc JValue[1];
			args[0] = new JValue(manager);
			// A managed subclass is created through its own Java type, found from GetType(), and
			// not through the cached constructor ID of this class.
			if (GetType() != typeof(Reader)) {
				SetHandle(JNIEnv.StartCreateInstance(GetType(), signature, args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance(Handle, signature, args);
				return;
			}

			if (id_ctor_Landroid_hardware_usb_UsbManager_ == IntPtr.Zero)
				id_ctor_Landroid_hardware_usb_UsbManager_ = JNIEnv.GetMethodID(class_ref, "<init>", signature);
			// The local reference returned by StartCreateInstance is handed over to this wrapper,
			// which then owns it.
			SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor_Landroid_hardware_usb_UsbManager_, args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Landroid_hardware_usb_UsbManager_, args);
		}

		/// <summary>
		/// Looks the method ID up once for the exact type; a managed subclass calls the Java
		/// implementation non-virtually, with the ID looked up on ThresholdClass.
		/// </summary>
		IntPtr Method(ref IntPtr methodId, string javaName, string signature, out bool exact) {
			if (methodId == IntPtr.Zero)
				methodId = JNIEnv.GetMethodID(class_ref, javaName, signature);
			// For a class MyReader : Reader, exact is false and the ID is looked up again on
			// ThresholdClass for a non-virtual call, so Java does not dispatch back into a managed
			// override that is itself calling this base method.
			exact = GetType() == ThresholdType;
			return exact ? methodId : JNIEnv.GetMethodID(ThresholdClass, javaName, signature);
		}

		[Register("open", "(Landroid/hardware/usb/UsbDevice;)V", "")]
		public virtual unsafe void Open(UsbDevice device) {
			bool exact;
			IntPtr m = Method(ref id_open, "open", "(Landroid/hardware/usb/UsbDevice;)V", out exact);
			JValue* args = stackalloc JValue[1];
			args[0] = new JValue(device);
			// Each wrapper below follows the same pattern: a virtual call for an exact Reader,
			// otherwise a non-virtual call on ThresholdClass.
			if (exact)
				JNIEnv.CallVoidMethod(Handle, m, args);
			else
				JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, m, args);
		}

		[Register("close", "()V", "")]
		public virtual unsafe void Close() {
			bool exact;
			IntPtr m = Method(ref id_close, "close", "()V", out exact);
			if (exact)
				JNIEnv.CallVoidMethod(Handle, m, null);
			else
				JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, m, null);
		}

		public virtual bool IsOpened {
			[Register("isOpened", "()Z", "")]
			get {
				bool exact;
				IntPtr m = Method(ref id_isOpened, "isOpened", "()Z", out exact);
				return exact ? JNIEnv.CallBooleanMethod(Handle, m) : JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, m);
			}
		}

		[Register("getState", "(I)I", "")]
		public virtual unsafe int GetState(int slotNum) {
			bool exact;
			IntPtr m = Method(ref id_getState_I, "getState", "(I)I", out exact);
			JValue* args = stackalloc JValue[1];
			args[0] = new JValue(slotNum);
			return exact ? JNIEnv.CallIntMethod(Handle, m, args) : JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, m, args);
		}

		/// <summary>Powers the card in a slot; the answer is its ATR.</summary>
		[Register("power", "(II)[B", "")]
		public virtual unsafe byte[] Power(int slotNum, int action) {
			bool exact;
			IntPtr m = Method(ref id_power_II, "power", "(II)[B", out exact);
			JValue* args = stackalloc JValue[2];
			args[0] = new JValue(slotNum);
			args[1] = new JValue(action);
			IntPtr result = exact ? JNIEnv.CallObjectMethod(Handle, m, args) : JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, m, args);
			// GetArray copies the Java byte array into a new managed array and takes over the
			// local reference returned by the call.
			return (byte[])JNIEnv.GetArray(result, JniHandleOwnership.TransferLocalRef, typeof(byte));
		}

		[Register("setProtocol", "(II)I", "")]
		public virtual unsafe int SetProtocol(int slotNum, int preferredProtocols) {
			bool exact;
			IntPtr m = Method(ref id_setProtocol_II, "setProtocol", "(II)I", out exact);
			JValue* args = stackalloc JValue[2];
			args[0] = new JValue(slotNum);
			args[1] = new JValue(preferredProtocols);
			return exact ? JNIEnv.CallIntMethod(Handle, m, args) : JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, m, args);
		}

		/// <summary>
		/// Sends a command to the card; the answer is written into recvBuffer, whose Java copy is
		/// copied back before its local reference is released. Returns the answer's length.
		/// </summary>
		[Register("transmit", "(I[BI[BI)I", "")]
		public virtual unsafe int Transmit(int slotNum, byte[] sendBuffer, int sendBufferLength, byte[] recvBuffer, int recvBufferLength) {
			bool exact;
			IntPtr m = Method(ref id_transmit, "transmit", "(I[BI[BI)I", out exact);
			// Both buffers are copied into new Java arrays, so Java sees the initial bytes of
			// recvBuffer too; the lengths travel as separate arguments.
			IntPtr native_send = JNIEnv.NewArray(sendBuffer);
			IntPtr native_recv = JNIEnv.NewArray(recvBuffer);
			try {
				JValue* args = stackalloc JValue[5];
				args[0] = new JValue(slotNum);
				args[1] = new JValue(native_send);
				args[2] = new JValue(sendBufferLength);
				args[3] = new JValue(native_recv);
				args[4] = new JValue(recvBufferLength);
				return exact ? JNIEnv.CallIntMethod(Handle, m, args) : JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, m, args);
			} finally {
				// The null checks skip any buffer that was passed as null; the copy back must come
				// before DeleteLocalRef, since the Java array can no longer be read after it.
				if (recvBuffer != null) {
					JNIEnv.CopyArray(native_recv, recvBuffer);
					JNIEnv.DeleteLocalRef(native_recv);
				}
				if (sendBuffer != null)
					JNIEnv.DeleteLocalRef(native_send);
			}
		}

		[Register("setOnStateChangeListener", "(Lcom/ralnono/smartcard/Reader$OnStateChangeListener;)V", "")]
		public virtual unsafe void SetOnStateChangeListener(IOnStateChangeListener listener) {
			bool exact;
			IntPtr m = Method(ref id_setOnStateChangeListener, "setOnStateChangeListener", "(Lcom/ralnono/smartcard/Reader$OnStateChangeListener;)V", out exact);
			JValue* args = stackalloc JValue[1];
			args[0] = new JValue(listener);
			if (exact)
				JNIEnv.CallVoidMethod(Handle, m, args);
			else
				JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, m, args);
		}
	}
}
