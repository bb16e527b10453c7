/*
 * Wraps a Java smartcard option object that holds five integer settings and can serialize itself
 * to a byte array, with every C# member forwarding to that Java peer over JNI. Each property
 * getter or setter goes through GetIntProperty or SetIntProperty. These look up the Java method ID
 * once, cache it in a static field, then call it virtually, or nonvirtually when the runtime type
 * is a managed subclass. The static n_ methods handle the reverse direction: Java calls them
 * through delegates that the Get...Handler methods build lazily, and each one resolves the managed
 * wrapper and calls its virtual member so that a managed override answers calls made from Java.
 */
using System;
using Android.Runtime;

namespace Com.Ralnono.Smartcard {
	/// <summary>The read key option class. Referer:com.ralnono.smartcard.ReadKeyOption</summary>
	[Register("com/ralnono/smartcard/ReadKeyOption", DoNotGenerateAcw = true)]
	public class ReadKeyOption : Java.Lang.Object {
		/// <summary>
		/// Cache for the Java class reference; FindClass fills it the first time class_ref is read
		/// and reuses it afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// JNI method IDs, each zero until its first use, then looked up once against class_ref and
		/// reused by later calls.
		/// </summary>
		static IntPtr id_ctor;
		static IntPtr id_ctor_IIIII;
		static IntPtr id_getEchoLcdMode;
		static IntPtr id_setEchoLcdMode_I;
		static IntPtr id_getEchoLcdStartPosition;
		static IntPtr id_setEchoLcdStartPosition_I;
		static IntPtr id_getKeyReturnCondition;
		static IntPtr id_setKeyReturnCondition_I;
		static IntPtr id_getPinMaxExtraDigit;
		static IntPtr id_setPinMaxExtraDigit_I;
		static IntPtr id_getTimeOut;
		static IntPtr id_setTimeOut_I;
		static IntPtr id_toByteArray;

		/// <summary>
		/// Delegates handed to the Java runtime for the registered native callbacks; each is
		/// created on first request and held in a static field so the same instance is returned
		/// every time.
		/// </summary>
		static Delegate cb_getEchoLcdMode;
		static Delegate cb_setEchoLcdMode_I;
		static Delegate cb_getEchoLcdStartPosition;
		static Delegate cb_setEchoLcdStartPosition_I;
		static Delegate cb_getKeyReturnCondition;
		static Delegate cb_setKeyReturnCondition_I;
		static Delegate cb_getPinMaxExtraDigit;
		static Delegate cb_setPinMaxExtraDigit_I;
		static Delegate cb_getTimeOut;
		static Delegate cb_setTimeOut_I;
		static Delegate cb_toByteArray;

		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass("com/ralnono/smartcard/ReadKeyOption", ref java_class_handle); }
		}

		/// <summary>
		/// Compared with GetType() by the accessors to decide between a virtual call and a
		/// nonvirtual call on this exact Java class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof(ReadKeyOption); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer states whether this wrapper takes over the JNI
		/// reference or leaves it with the caller.
		/// </summary>
		protected ReadKeyOption(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
		}

		[Register(".ctor", "()V", "")]
		public ReadKeyOption() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// A handle that is already set means a Java peer was attached before this body ran, so
			// creating another one would replace it.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass needs a Java instance of its own registered Java type, so
			// creation goes by that type and signature instead of the cached constructor ID of
			// this class.
			if (GetType() != typeof(ReadKeyOption)) {
				SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
			// The handle is bound between the start and finish steps, so the Java constructor runs
			// on an object that is already tied to this wrapper.
			SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor, new JValue[0]), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, new JValue[0]);
		}

		[Register(".ctor", "(IIIII)V", "")]
		public unsafe ReadKeyOption(int p0, int p1, int p2, int p3, int p4) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			if (Handle != IntPtr.Zero)
				return;

			// The five ints are passed in order as p0 to p4; the Java constructor alone decides
			// which setting each one fills.
			JValue* args = stackalloc JValue[5];
			args[0] = new JValue(p0);
			args[1] = new JValue(p1);
			args[2] = new JValue(p2);
			args[3] = new JValue(p3);
			args[4] = new JValue(p4);

			if (GetType() != typeof(ReadKeyOption)) {
				SetHandle(JNIEnv.StartCreateInstance(GetType(), "(IIIII)V", args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance(Handle, "(IIIII)V", args);
				return;
			}

			if (id_ctor_IIIII == IntPtr.Zero)
				id_ctor_IIIII = JNIEnv.GetMethodID(class_ref, "<init>", "(IIIII)V");
			SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor_IIIII, args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_IIIII, args);
		}

		/// <summary>
		/// Returns the value of a no-argument Java int getter. The ID for class_ref is cached
		/// through the ref argument. For a subclass, the ID is fetched from ThresholdClass on every
		/// call and invoked nonvirtually, so a base call such as base.EchoLcdMode from an override
		/// reaches the Java implementation instead of dispatching back into the override.
		/// </summary>
		int GetIntProperty(ref IntPtr methodId, string javaName) {
			if (methodId == IntPtr.Zero)
				methodId = JNIEnv.GetMethodID(class_ref, javaName, "()I");
			if (GetType() == ThresholdType)
				return JNIEnv.CallIntMethod(Handle, methodId);
			return JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, javaName, "()I"));
		}

		/// <summary>
		/// Setter counterpart of GetIntProperty: it boxes the single int in a one-slot JValue
		/// buffer and uses the same virtual-or-nonvirtual choice, with the same per-call ID lookup
		/// on the subclass path.
		/// </summary>
		unsafe void SetIntProperty(ref IntPtr methodId, string javaName, int value) {
			if (methodId == IntPtr.Zero)
				methodId = JNIEnv.GetMethodID(class_ref, javaName, "(I)V");
			JValue* args = stackalloc JValue[1];
			args[0] = new JValue(value);
			if (GetType() == ThresholdType)
				JNIEnv.CallVoidMethod(Handle, methodId, args);
			else
				JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, javaName, "(I)V"), args);
		}

		/// <summary>
		/// Named in the Register attribute on the EchoLcdMode getter; the runtime asks for this
		/// delegate when wiring the Java getEchoLcdMode callback of a managed subclass, and every
		/// other Get...Handler below follows the same lazy pattern.
		/// </summary>
		static Delegate GetGetEchoLcdModeHandler() {
			if (cb_getEchoLcdMode == null)
				cb_getEchoLcdMode = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetEchoLcdMode);
			return cb_getEchoLcdMode;
		}

		/// <summary>
		/// Resolves the wrapper for the Java object without taking ownership of the reference, then
		/// reads through the virtual property so a subclass override supplies the value that Java
		/// receives.
		/// </summary>
		static int n_GetEchoLcdMode(IntPtr jnienv, IntPtr native__this) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return option.EchoLcdMode;
		}

		static Delegate GetSetEchoLcdMode_IHandler() {
			if (cb_setEchoLcdMode_I == null)
				cb_setEchoLcdMode_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetEchoLcdMode_I);
			return cb_setEchoLcdMode_I;
		}

		static void n_SetEchoLcdMode_I(IntPtr jnienv, IntPtr native__this, int p0) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigning through the virtual property lets a managed override of the setter handle
			// a value written from Java.
			option.EchoLcdMode = p0;
		}

		/// <summary>
		/// Each accessor is registered under its Java name and signature, so Java calls and C#
		/// calls meet at the same virtual member.
		/// </summary>
		public virtual int EchoLcdMode {
			[Register("getEchoLcdMode", "()I", "GetGetEchoLcdModeHandler")]
			get { return GetIntProperty(ref id_getEchoLcdMode, "getEchoLcdMode"); }
			[Register("setEchoLcdMode", "(I)V", "GetSetEchoLcdMode_IHandler")]
			set { SetIntProperty(ref id_setEchoLcdMode_I, "setEchoLcdMode", value); }
		}

		static Delegate GetGetEchoLcdStartPositionHandler() {
			if (cb_getEchoLcdStartPosition == null)
				cb_getEchoLcdStartPosition = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetEchoLcdStartPosition);
			return cb_getEchoLcdStartPosition;
		}

		static int n_GetEchoLcdStartPosition(IntPtr jnienv, IntPtr native__this) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same callback route as n_GetEchoLcdMode; an override of EchoLcdStartPosition decides
			// what Java sees.
			return option.EchoLcdStartPosition;
		}

		static Delegate GetSetEchoLcdStartPosition_IHandler() {
			if (cb_setEchoLcdStartPosition_I == null)
				cb_setEchoLcdStartPosition_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetEchoLcdStartPosition_I);
			return cb_setEchoLcdStartPosition_I;
		}

		static void n_SetEchoLcdStartPosition_I(IntPtr jnienv, IntPtr native__this, int p0) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			option.EchoLcdStartPosition = p0;
		}

		/// <summary>
		/// Reads and writes go to the Java peer each time; no value is cached on the managed side.
		/// </summary>
		public virtual int EchoLcdStartPosition {
			[Register("getEchoLcdStartPosition", "()I", "GetGetEchoLcdStartPositionHandler")]
			get { return GetIntProperty(ref id_getEchoLcdStartPosition, "getEchoLcdStartPosition"); }
			[Register("setEchoLcdStartPosition", "(I)V", "GetSetEchoLcdStartPosition_IHandler")]
			set { SetIntProperty(ref id_setEchoLcdStartPosition_I, "setEchoLcdStartPosition", value); }
		}

		static Delegate GetGetKeyReturnConditionHandler() {
			if (cb_getKeyReturnCondition == null)
				cb_getKeyReturnCondition = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetKeyReturnCondition);
			return cb_getKeyReturnCondition;
		}

		static int n_GetKeyReturnCondition(IntPtr jnienv, IntPtr native__this) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns through the virtual property, so overrides apply to Java callers as well.
			return option.KeyReturnCondition;
		}

		static Delegate GetSetKeyReturnCondition_IHandler() {
			if (cb_setKeyReturnCondition_I == null)
				cb_setKeyReturnCondition_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetKeyReturnCondition_I);
			return cb_setKeyReturnCondition_I;
		}

		static void n_SetKeyReturnCondition_I(IntPtr jnienv, IntPtr native__this, int p0) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			option.KeyReturnCondition = p0;
		}

		/// <summary>
		/// Backed by the Java getKeyReturnCondition and setKeyReturnCondition methods through the
		/// shared int helpers.
		/// </summary>
		public virtual int KeyReturnCondition {
			[Register("getKeyReturnCondition", "()I", "GetGetKeyReturnConditionHandler")]
			get { return GetIntProperty(ref id_getKeyReturnCondition, "getKeyReturnCondition"); }
			[Register("setKeyReturnCondition", "(I)V", "GetSetKeyReturnCondition_IHandler")]
			set { SetIntProperty(ref id_setKeyReturnCondition_I, "setKeyReturnCondition", value); }
		}

		static Delegate GetGetPinMaxExtraDigitHandler() {
			if (cb_getPinMaxExtraDigit == null)
				cb_getPinMaxExtraDigit = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetPinMaxExtraDigit);
			return cb_getPinMaxExtraDigit;
		}

		static int n_GetPinMaxExtraDigit(IntPtr jnienv, IntPtr native__this) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads through the virtual property so a managed override of PinMaxExtraDigit answers
			// Java callers.
			return option.PinMaxExtraDigit;
		}

		static Delegate GetSetPinMaxExtraDigit_IHandler() {
			if (cb_setPinMaxExtraDigit_I == null)
				cb_setPinMaxExtraDigit_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetPinMaxExtraDigit_I);
			return cb_setPinMaxExtraDigit_I;
		}

		static void n_SetPinMaxExtraDigit_I(IntPtr jnienv, IntPtr native__this, int p0) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			option.PinMaxExtraDigit = p0;
		}

		/// <summary>
		/// Forwards to the Java getPinMaxExtraDigit and setPinMaxExtraDigit; any limits on the
		/// value are checked only on the Java side.
		/// </summary>
		public virtual int PinMaxExtraDigit {
			[Register("getPinMaxExtraDigit", "()I", "GetGetPinMaxExtraDigitHandler")]
			get { return GetIntProperty(ref id_getPinMaxExtraDigit, "getPinMaxExtraDigit"); }
			[Register("setPinMaxExtraDigit", "(I)V", "GetSetPinMaxExtraDigit_IHandler")]
			set { SetIntProperty(ref id_setPinMaxExtraDigit_I, "setPinMaxExtraDigit", value); }
		}

		static Delegate GetGetTimeOutHandler() {
			if (cb_getTimeOut == null)
				cb_getTimeOut = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetTimeOut);
			return cb_getTimeOut;
		}

		static int n_GetTimeOut(IntPtr jnienv, IntPtr native__this) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads through the virtual property so a managed override of TimeOut answers Java
			// callers.
			return option.TimeOut;
		}

		static Delegate GetSetTimeOut_IHandler() {
			if (cb_setTimeOut_I == null)
				cb_setTimeOut_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_SetTimeOut_I);
			return cb_setTimeOut_I;
		}

		static void n_SetTimeOut_I(IntPtr jnienv, IntPtr native__this, int p0) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			option.TimeOut = p0;
		}

		/// <summary>
		/// The int goes to setTimeOut unchanged; no unit conversion or range check happens here.
		/// </summary>
		public virtual int TimeOut {
			[Register("getTimeOut", "()I", "GetGetTimeOutHandler")]
			get { return GetIntProperty(ref id_getTimeOut, "getTimeOut"); }
			[Register("setTimeOut", "(I)V", "GetSetTimeOut_IHandler")]
			set { SetIntProperty(ref id_setTimeOut_I, "setTimeOut", value); }
		}

		static Delegate GetToByteArrayHandler() {
			if (cb_toByteArray == null)
				cb_toByteArray = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_ToByteArray);
			return cb_toByteArray;
		}

		/// <summary>
		/// Converts the managed result into a new Java byte array whose reference is returned to
		/// the Java caller.
		/// </summary>
		static IntPtr n_ToByteArray(IntPtr jnienv, IntPtr native__this) {
			ReadKeyOption option = Java.Lang.Object.GetObject<ReadKeyOption>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray(option.ToByteArray());
		}

		[Register("toByteArray", "()[B", "GetToByteArrayHandler")]
		public virtual byte[] ToByteArray() {
			// Cached like the int accessors, though this call returns an object reference instead
			// of an int.
			if (id_toByteArray == IntPtr.Zero)
				id_toByteArray = JNIEnv.GetMethodID(class_ref, "toByteArray", "()[B");

			IntPtr result;
			if (GetType() == ThresholdType)
				result = JNIEnv.CallObjectMethod(Handle, id_toByteArray);
			else
				result = JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "toByteArray", "()[B"));
			// The Java call returns a local reference; GetArray copies the bytes into a managed
			// array and, because of TransferLocalRef, releases that reference.
			return (byte[])JNIEnv.GetArray(result, JniHandleOwnership.TransferLocalRef, typeof(byte));
		}
	}
}
