/*
 * Wraps a Java object of class com/ralnono/smartcard/PinModify so that managed code can read and
 * write its int properties, its byte-array data and its per-index prologue values through JNI.
 * Java can also call back into managed subclasses that override these members. Outgoing calls look
 * up a JNI method ID once, cache it in a static field, and invoke the Java method on Handle. The
 * call is virtual when the runtime type is PinModify itself and non-virtual otherwise. Incoming
 * calls go the other way: a lazily built delegate, named in each Register attribute, maps the Java
 * object back to its managed wrapper with GetObject and runs the managed member. Every method ID
 * lookup depends on the class reference in java_class_handle, which class_ref resolves on first
 * use.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Content;
namespace Com.Ralnono.Smartcard
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']"
	[global::Android.Runtime.Register ("com/ralnono/smartcard/PinModify", DoNotGenerateAcw=true)]
	public partial class PinModify : global::Java.Lang.Object {
		/// <summary>
		/// Java class reference for com/ralnono/smartcard/PinModify, shared by the whole class and
		/// filled lazily. class_ref passes it by ref to FindClass, which stores the result here so
		/// the search runs only once. The new modifier hides the field of the same name in
		/// Java.Lang.Object.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Every method ID lookup in this class starts from this property. The Java class is
		/// therefore resolved before GetMethodID runs, whichever member happens to be used first.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/ralnono/smartcard/PinModify", ref java_class_handle);
			}
		}
		/// <summary>
		/// Java class that the non-virtual branches dispatch to. Members compare GetType() with
		/// ThresholdType, and for a managed subclass they call this class's Java method directly.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		/// <summary>
		/// Managed counterpart of ThresholdClass. When GetType() equals this type, the object is a
		/// plain PinModify and ordinary virtual JNI calls are used.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (PinModify); }
		}
		/// <summary>
		/// Wraps a Java object that already exists instead of creating one. transfer tells the base
		/// class whether it takes over javaReference or only borrows it, so the value must match
		/// whoever is responsible for freeing that reference.
		/// </summary>
		protected PinModify (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		/// <summary>
		/// Method ID of the Java no-argument constructor. It is looked up the first time a plain
		/// PinModify is built and reused afterwards; the subclass path below never reads it.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/constructor[@name='PinModify' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe PinModify () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A Handle that is already set means a Java object is already bound to this wrapper.
			// Creating a second one is skipped and the existing binding is kept.
			if (Handle != IntPtr.Zero)
				return;
			// JNI signature of the constructor (no parameters, void result), passed on both
			// creation paths below.
			const string __id = "()V";
			try {
				// A managed subclass needs a Java object of its own Java type so that its
				// overrides can be reached from Java. Creation therefore starts from GetType()
				// rather than class_ref, and id_ctor is not touched.
				if (GetType () != typeof (PinModify)) {
					// StartCreateInstance yields a local reference, and TransferLocalRef makes
					// this wrapper its owner. SetHandle must come before FinishCreateInstance
					// because that call receives Handle.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), __id),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, __id);
					// The subclass path ends here. Falling through would create a second Java
					// object from class_ref and overwrite Handle.
					return;
				}
				// The first direct construction of a plain PinModify fills id_ctor; later
				// constructions reuse it.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Completes the creation begun by StartCreateInstance, using the same class and
				// constructor ID.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to getConfirmPin on a managed subclass. It stays null
		/// until GetGetConfirmPinHandler first runs; after that the same instance is handed out on
		/// every call.
		/// </summary>
		static Delegate cb_getConfirmPin;
		/// <summary>
		/// Named by the Register attribute on ConfirmPin. The cast to Func&lt;IntPtr, IntPtr,
		/// int&gt; fixes the native shape (JNI environment, Java this, int result) before
		/// JNINativeWrapper wraps it.
		/// </summary>
		static Delegate GetGetConfirmPinHandler ()
		{
			if (cb_getConfirmPin == null)
				cb_getConfirmPin = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetConfirmPin);
			return cb_getConfirmPin;
		}

		/// <summary>
		/// Java-to-managed path: GetObject maps native__this to its managed wrapper without taking
		/// ownership, because the reference belongs to the calling Java frame. The virtual
		/// ConfirmPin getter then runs any managed override.
		/// </summary>
		static int n_GetConfirmPin (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ConfirmPin;
		}

		static Delegate cb_setConfirmPin_I;
		/// <summary>
		/// Setter counterpart of GetGetConfirmPinHandler. It uses Action instead of Func because
		/// setConfirmPin returns void, and the extra int slot carries the new value.
		/// </summary>
		static Delegate GetSetConfirmPin_IHandler ()
		{
			if (cb_setConfirmPin_I == null)
				cb_setConfirmPin_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetConfirmPin_I);
			return cb_setConfirmPin_I;
		}

		static void n_SetConfirmPin_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigning through the virtual property lets a managed override see the value Java
			// passed in p0.
			__this.ConfirmPin = p0;
		}

		/// <summary>
		/// Method IDs for getConfirmPin and setConfirmPin, zero until the matching accessor first
		/// runs. Only the virtual branch uses them; the non-virtual branch looks its ID up again on
		/// each call.
		/// </summary>
		static IntPtr id_getConfirmPin;
		static IntPtr id_setConfirmPin_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getConfirmPin' and count(parameter)=0]"
		[Register ("getConfirmPin", "()I", "GetGetConfirmPinHandler")]
		public virtual unsafe int ConfirmPin {
			get {
				// On a cold start this also triggers class_ref, so the first read costs two
				// lookups and later reads cost none.
				if (id_getConfirmPin == IntPtr.Zero)
					id_getConfirmPin = JNIEnv.GetMethodID (class_ref, "getConfirmPin", "()I");
				try {

					// For a plain PinModify the virtual call is correct. For a subclass, a virtual
					// call could land back on the managed override, so an override that calls
					// base.ConfirmPin would recurse. The non-virtual call on ThresholdClass
					// reaches PinModify's own Java getConfirmPin instead.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getConfirmPin);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getConfirmPin", "()I"));
				} finally {
				}
			}
			// Links the Java setter setConfirmPin to GetSetConfirmPin_IHandler so that Java writes
			// reach a managed override.
			[Register ("setConfirmPin", "(I)V", "GetSetConfirmPin_IHandler")]
			set {
				if (id_setConfirmPin_I == IntPtr.Zero)
					id_setConfirmPin_I = JNIEnv.GetMethodID (class_ref, "setConfirmPin", "(I)V");
				try {
					// JNI takes arguments as a JValue array. stackalloc puts the single slot on
					// the stack, so it lives only for this call and must not be stored.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					// Same dispatch rule as the getter: virtual for PinModify, non-virtual for
					// subclasses. This keeps base.ConfirmPin = x inside an override from looping.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setConfirmPin_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setConfirmPin", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Handler cache for getEntryValidationCondition, built lazily like the ConfirmPin
		/// handlers. If two threads both see null, each builds a delegate and the last assignment
		/// is kept.
		/// </summary>
		static Delegate cb_getEntryValidationCondition;
		static Delegate GetGetEntryValidationConditionHandler ()
		{
			if (cb_getEntryValidationCondition == null)
				cb_getEntryValidationCondition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetEntryValidationCondition);
			return cb_getEntryValidationCondition;
		}

		static int n_GetEntryValidationCondition (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed getter's int to Java unchanged; nothing checks its range or sign
			// in between.
			return __this.EntryValidationCondition;
		}

		static Delegate cb_setEntryValidationCondition_I;
		static Delegate GetSetEntryValidationCondition_IHandler ()
		{
			if (cb_setEntryValidationCondition_I == null)
				cb_setEntryValidationCondition_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetEntryValidationCondition_I);
			return cb_setEntryValidationCondition_I;
		}

		static void n_SetEntryValidationCondition_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// p0 arrives from Java as a 32-bit int and is stored through the property without
			// validation.
			__this.EntryValidationCondition = p0;
		}

		/// <summary>
		/// Cached IDs for the EntryValidationCondition accessors. Nothing in this class resets them
		/// once set, just as class_ref is never cleared.
		/// </summary>
		static IntPtr id_getEntryValidationCondition;
		static IntPtr id_setEntryValidationCondition_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getEntryValidationCondition' and count(parameter)=0]"
		[Register ("getEntryValidationCondition", "()I", "GetGetEntryValidationConditionHandler")]
		public virtual unsafe int EntryValidationCondition {
			get {
				if (id_getEntryValidationCondition == IntPtr.Zero)
					id_getEntryValidationCondition = JNIEnv.GetMethodID (class_ref, "getEntryValidationCondition", "()I");
				try {

					// Example: for new PinModify() the types match and CallIntMethod uses
					// id_getEntryValidationCondition. For an instance of a managed subclass they
					// differ, and the ID is fetched again from ThresholdClass on every read.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getEntryValidationCondition);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getEntryValidationCondition", "()I"));
				} finally {
				}
			}
			[Register ("setEntryValidationCondition", "(I)V", "GetSetEntryValidationCondition_IHandler")]
			set {
				if (id_setEntryValidationCondition_I == IntPtr.Zero)
					id_setEntryValidationCondition_I = JNIEnv.GetMethodID (class_ref, "setEntryValidationCondition", "(I)V");
				try {
					// The JValue wraps value as a JNI int. It must agree with the "(I)V" signature
					// used to look up the method ID.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setEntryValidationCondition_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setEntryValidationCondition", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for Java calls to getFormatString. The "()I" signature makes the value an int,
		/// so no string conversion happens on either path.
		/// </summary>
		static Delegate cb_getFormatString;
		static Delegate GetGetFormatStringHandler ()
		{
			if (cb_getFormatString == null)
				cb_getFormatString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFormatString);
			return cb_getFormatString;
		}

		static int n_GetFormatString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FormatString;
		}

		static Delegate cb_setFormatString_I;
		static Delegate GetSetFormatString_IHandler ()
		{
			if (cb_setFormatString_I == null)
				cb_setFormatString_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFormatString_I);
			return cb_setFormatString_I;
		}

		static void n_SetFormatString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The override receives the int exactly as Java passed it.
			__this.FormatString = p0;
		}

		/// <summary>
		/// IDs for getFormatString and setFormatString, filled independently. Reading FormatString
		/// never fills the setter's ID, and writing it never fills the getter's.
		/// </summary>
		static IntPtr id_getFormatString;
		static IntPtr id_setFormatString_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getFormatString' and count(parameter)=0]"
		[Register ("getFormatString", "()I", "GetGetFormatStringHandler")]
		public virtual unsafe int FormatString {
			get {
				if (id_getFormatString == IntPtr.Zero)
					id_getFormatString = JNIEnv.GetMethodID (class_ref, "getFormatString", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getFormatString);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFormatString", "()I"));
				} finally {
				}
			}
			[Register ("setFormatString", "(I)V", "GetSetFormatString_IHandler")]
			set {
				if (id_setFormatString_I == IntPtr.Zero)
					id_setFormatString_I = JNIEnv.GetMethodID (class_ref, "setFormatString", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setFormatString_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFormatString", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getInsertionOffsetNew;
		static Delegate GetGetInsertionOffsetNewHandler ()
		{
			if (cb_getInsertionOffsetNew == null)
				cb_getInsertionOffsetNew = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetInsertionOffsetNew);
			return cb_getInsertionOffsetNew;
		}

		static int n_GetInsertionOffsetNew (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InsertionOffsetNew;
		}

		static Delegate cb_setInsertionOffsetNew_I;
		static Delegate GetSetInsertionOffsetNew_IHandler ()
		{
			if (cb_setInsertionOffsetNew_I == null)
				cb_setInsertionOffsetNew_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetInsertionOffsetNew_I);
			return cb_setInsertionOffsetNew_I;
		}

		static void n_SetInsertionOffsetNew_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InsertionOffsetNew = p0;
		}

		/// <summary>
		/// IDs for getInsertionOffsetNew and setInsertionOffsetNew. They are separate from the
		/// InsertionOffsetOld pair below, which calls different Java methods.
		/// </summary>
		static IntPtr id_getInsertionOffsetNew;
		static IntPtr id_setInsertionOffsetNew_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getInsertionOffsetNew' and count(parameter)=0]"
		[Register ("getInsertionOffsetNew", "()I", "GetGetInsertionOffsetNewHandler")]
		public virtual unsafe int InsertionOffsetNew {
			get {
				if (id_getInsertionOffsetNew == IntPtr.Zero)
					id_getInsertionOffsetNew = JNIEnv.GetMethodID (class_ref, "getInsertionOffsetNew", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getInsertionOffsetNew);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInsertionOffsetNew", "()I"));
				} finally {
				}
			}
			[Register ("setInsertionOffsetNew", "(I)V", "GetSetInsertionOffsetNew_IHandler")]
			set {
				if (id_setInsertionOffsetNew_I == IntPtr.Zero)
					id_setInsertionOffsetNew_I = JNIEnv.GetMethodID (class_ref, "setInsertionOffsetNew", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					// The value goes to Java unchanged. This wrapper does not compare it with
					// InsertionOffsetOld or with the length of any data array.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setInsertionOffsetNew_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setInsertionOffsetNew", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getInsertionOffsetOld;
		static Delegate GetGetInsertionOffsetOldHandler ()
		{
			if (cb_getInsertionOffsetOld == null)
				cb_getInsertionOffsetOld = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetInsertionOffsetOld);
			return cb_getInsertionOffsetOld;
		}

		static int n_GetInsertionOffsetOld (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InsertionOffsetOld;
		}

		static Delegate cb_setInsertionOffsetOld_I;
		static Delegate GetSetInsertionOffsetOld_IHandler ()
		{
			if (cb_setInsertionOffsetOld_I == null)
				cb_setInsertionOffsetOld_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetInsertionOffsetOld_I);
			return cb_setInsertionOffsetOld_I;
		}

		static void n_SetInsertionOffsetOld_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InsertionOffsetOld = p0;
		}

		/// <summary>
		/// IDs for the InsertionOffsetOld accessors. Their lazy fill follows the same order as the
		/// other properties: class_ref first, then the method ID.
		/// </summary>
		static IntPtr id_getInsertionOffsetOld;
		static IntPtr id_setInsertionOffsetOld_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getInsertionOffsetOld' and count(parameter)=0]"
		[Register ("getInsertionOffsetOld", "()I", "GetGetInsertionOffsetOldHandler")]
		public virtual unsafe int InsertionOffsetOld {
			get {
				if (id_getInsertionOffsetOld == IntPtr.Zero)
					id_getInsertionOffsetOld = JNIEnv.GetMethodID (class_ref, "getInsertionOffsetOld", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getInsertionOffsetOld);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInsertionOffsetOld", "()I"));
				} finally {
				}
			}
			[Register ("setInsertionOffsetOld", "(I)V", "GetSetInsertionOffsetOld_IHandler")]
			set {
				if (id_setInsertionOffsetOld_I == IntPtr.Zero)
					id_setInsertionOffsetOld_I = JNIEnv.GetMethodID (class_ref, "setInsertionOffsetOld", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setInsertionOffsetOld_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setInsertionOffsetOld", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for Java calls to getLangId, created on first request of GetGetLangIdHandler
		/// and kept for reuse.
		/// </summary>
		static Delegate cb_getLangId;
		static Delegate GetGetLangIdHandler ()
		{
			if (cb_getLangId == null)
				cb_getLangId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetLangId);
			return cb_getLangId;
		}

		static int n_GetLangId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LangId;
		}

		static Delegate cb_setLangId_I;
		static Delegate GetSetLangId_IHandler ()
		{
			if (cb_setLangId_I == null)
				cb_setLangId_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetLangId_I);
			return cb_setLangId_I;
		}

		static void n_SetLangId_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LangId = p0;
		}

		static IntPtr id_getLangId;
		static IntPtr id_setLangId_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getLangId' and count(parameter)=0]"
		[Register ("getLangId", "()I", "GetGetLangIdHandler")]
		public virtual unsafe int LangId {
			get {
				if (id_getLangId == IntPtr.Zero)
					id_getLangId = JNIEnv.GetMethodID (class_ref, "getLangId", "()I");
				try {

					// LangId is read afresh from the Java object on every access; nothing is
					// cached on the managed side except the method ID.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getLangId);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLangId", "()I"));
				} finally {
				}
			}
			[Register ("setLangId", "(I)V", "GetSetLangId_IHandler")]
			set {
				if (id_setLangId_I == IntPtr.Zero)
					id_setLangId_I = JNIEnv.GetMethodID (class_ref, "setLangId", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setLangId_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLangId", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// MsgIndex1, MsgIndex2 and MsgIndex3 are independent properties, each with its own
		/// delegates and method IDs. Setting one touches none of the others in managed code.
		/// </summary>
		static Delegate cb_getMsgIndex1;
		static Delegate GetGetMsgIndex1Handler ()
		{
			if (cb_getMsgIndex1 == null)
				cb_getMsgIndex1 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMsgIndex1);
			return cb_getMsgIndex1;
		}

		static int n_GetMsgIndex1 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex1;
		}

		static Delegate cb_setMsgIndex1_I;
		static Delegate GetSetMsgIndex1_IHandler ()
		{
			if (cb_setMsgIndex1_I == null)
				cb_setMsgIndex1_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMsgIndex1_I);
			return cb_setMsgIndex1_I;
		}

		static void n_SetMsgIndex1_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex1 = p0;
		}

		static IntPtr id_getMsgIndex1;
		static IntPtr id_setMsgIndex1_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getMsgIndex1' and count(parameter)=0]"
		[Register ("getMsgIndex1", "()I", "GetGetMsgIndex1Handler")]
		public virtual unsafe int MsgIndex1 {
			get {
				if (id_getMsgIndex1 == IntPtr.Zero)
					id_getMsgIndex1 = JNIEnv.GetMethodID (class_ref, "getMsgIndex1", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getMsgIndex1);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMsgIndex1", "()I"));
				} finally {
				}
			}
			[Register ("setMsgIndex1", "(I)V", "GetSetMsgIndex1_IHandler")]
			set {
				if (id_setMsgIndex1_I == IntPtr.Zero)
					id_setMsgIndex1_I = JNIEnv.GetMethodID (class_ref, "setMsgIndex1", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setMsgIndex1_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMsgIndex1", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Handler cache for getMsgIndex2, separate from the MsgIndex1 and MsgIndex3 caches.
		/// </summary>
		static Delegate cb_getMsgIndex2;
		static Delegate GetGetMsgIndex2Handler ()
		{
			if (cb_getMsgIndex2 == null)
				cb_getMsgIndex2 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMsgIndex2);
			return cb_getMsgIndex2;
		}

		static int n_GetMsgIndex2 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex2;
		}

		static Delegate cb_setMsgIndex2_I;
		static Delegate GetSetMsgIndex2_IHandler ()
		{
			if (cb_setMsgIndex2_I == null)
				cb_setMsgIndex2_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMsgIndex2_I);
			return cb_setMsgIndex2_I;
		}

		static void n_SetMsgIndex2_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex2 = p0;
		}

		static IntPtr id_getMsgIndex2;
		static IntPtr id_setMsgIndex2_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getMsgIndex2' and count(parameter)=0]"
		[Register ("getMsgIndex2", "()I", "GetGetMsgIndex2Handler")]
		public virtual unsafe int MsgIndex2 {
			get {
				if (id_getMsgIndex2 == IntPtr.Zero)
					id_getMsgIndex2 = JNIEnv.GetMethodID (class_ref, "getMsgIndex2", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getMsgIndex2);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMsgIndex2", "()I"));
				} finally {
				}
			}
			[Register ("setMsgIndex2", "(I)V", "GetSetMsgIndex2_IHandler")]
			set {
				if (id_setMsgIndex2_I == IntPtr.Zero)
					id_setMsgIndex2_I = JNIEnv.GetMethodID (class_ref, "setMsgIndex2", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setMsgIndex2_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMsgIndex2", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Handler cache for getMsgIndex3, built on first request of GetGetMsgIndex3Handler.
		/// </summary>
		static Delegate cb_getMsgIndex3;
		static Delegate GetGetMsgIndex3Handler ()
		{
			if (cb_getMsgIndex3 == null)
				cb_getMsgIndex3 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMsgIndex3);
			return cb_getMsgIndex3;
		}

		static int n_GetMsgIndex3 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex3;
		}

		static Delegate cb_setMsgIndex3_I;
		static Delegate GetSetMsgIndex3_IHandler ()
		{
			if (cb_setMsgIndex3_I == null)
				cb_setMsgIndex3_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMsgIndex3_I);
			return cb_setMsgIndex3_I;
		}

		static void n_SetMsgIndex3_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex3 = p0;
		}

		static IntPtr id_getMsgIndex3;
		static IntPtr id_setMsgIndex3_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getMsgIndex3' and count(parameter)=0]"
		[Register ("getMsgIndex3", "()I", "GetGetMsgIndex3Handler")]
		public virtual unsafe int MsgIndex3 {
			get {
				if (id_getMsgIndex3 == IntPtr.Zero)
					id_getMsgIndex3 = JNIEnv.GetMethodID (class_ref, "getMsgIndex3", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getMsgIndex3);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMsgIndex3", "()I"));
				} finally {
				}
			}
			[Register ("setMsgIndex3", "(I)V", "GetSetMsgIndex3_IHandler")]
			set {
				if (id_setMsgIndex3_I == IntPtr.Zero)
					id_setMsgIndex3_I = JNIEnv.GetMethodID (class_ref, "setMsgIndex3", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setMsgIndex3_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMsgIndex3", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getNumberMessage;
		static Delegate GetGetNumberMessageHandler ()
		{
			if (cb_getNumberMessage == null)
				cb_getNumberMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetNumberMessage);
			return cb_getNumberMessage;
		}

		static int n_GetNumberMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NumberMessage;
		}

		static Delegate cb_setNumberMessage_I;
		static Delegate GetSetNumberMessage_IHandler ()
		{
			if (cb_setNumberMessage_I == null)
				cb_setNumberMessage_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetNumberMessage_I);
			return cb_setNumberMessage_I;
		}

		static void n_SetNumberMessage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NumberMessage = p0;
		}

		/// <summary>
		/// IDs for getNumberMessage and setNumberMessage. The wrapper does not relate this count to
		/// the three MsgIndex properties; any such link lies in the Java methods.
		/// </summary>
		static IntPtr id_getNumberMessage;
		static IntPtr id_setNumberMessage_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getNumberMessage' and count(parameter)=0]"
		[Register ("getNumberMessage", "()I", "GetGetNumberMessageHandler")]
		public virtual unsafe int NumberMessage {
			get {
				if (id_getNumberMessage == IntPtr.Zero)
					id_getNumberMessage = JNIEnv.GetMethodID (class_ref, "getNumberMessage", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getNumberMessage);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNumberMessage", "()I"));
				} finally {
				}
			}
			[Register ("setNumberMessage", "(I)V", "GetSetNumberMessage_IHandler")]
			set {
				if (id_setNumberMessage_I == IntPtr.Zero)
					id_setNumberMessage_I = JNIEnv.GetMethodID (class_ref, "setNumberMessage", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setNumberMessage_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setNumberMessage", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getPinBlockString;
		static Delegate GetGetPinBlockStringHandler ()
		{
			if (cb_getPinBlockString == null)
				cb_getPinBlockString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPinBlockString);
			return cb_getPinBlockString;
		}

		static int n_GetPinBlockString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinBlockString;
		}

		static Delegate cb_setPinBlockString_I;
		static Delegate GetSetPinBlockString_IHandler ()
		{
			if (cb_setPinBlockString_I == null)
				cb_setPinBlockString_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPinBlockString_I);
			return cb_setPinBlockString_I;
		}

		static void n_SetPinBlockString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinBlockString = p0;
		}

		/// <summary>
		/// IDs for the PinBlockString accessors. The "()I" and "(I)V" signatures make this an int
		/// property despite its name.
		/// </summary>
		static IntPtr id_getPinBlockString;
		static IntPtr id_setPinBlockString_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getPinBlockString' and count(parameter)=0]"
		[Register ("getPinBlockString", "()I", "GetGetPinBlockStringHandler")]
		public virtual unsafe int PinBlockString {
			get {
				if (id_getPinBlockString == IntPtr.Zero)
					id_getPinBlockString = JNIEnv.GetMethodID (class_ref, "getPinBlockString", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getPinBlockString);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPinBlockString", "()I"));
				} finally {
				}
			}
			[Register ("setPinBlockString", "(I)V", "GetSetPinBlockString_IHandler")]
			set {
				if (id_setPinBlockString_I == IntPtr.Zero)
					id_setPinBlockString_I = JNIEnv.GetMethodID (class_ref, "setPinBlockString", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setPinBlockString_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPinBlockString", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getPinLengthFormat;
		static Delegate GetGetPinLengthFormatHandler ()
		{
			if (cb_getPinLengthFormat == null)
				cb_getPinLengthFormat = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPinLengthFormat);
			return cb_getPinLengthFormat;
		}

		static int n_GetPinLengthFormat (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinLengthFormat;
		}

		static Delegate cb_setPinLengthFormat_I;
		static Delegate GetSetPinLengthFormat_IHandler ()
		{
			if (cb_setPinLengthFormat_I == null)
				cb_setPinLengthFormat_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPinLengthFormat_I);
			return cb_setPinLengthFormat_I;
		}

		static void n_SetPinLengthFormat_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinLengthFormat = p0;
		}

		/// <summary>
		/// IDs for getPinLengthFormat and setPinLengthFormat, cached on first use of each accessor.
		/// </summary>
		static IntPtr id_getPinLengthFormat;
		static IntPtr id_setPinLengthFormat_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getPinLengthFormat' and count(parameter)=0]"
		[Register ("getPinLengthFormat", "()I", "GetGetPinLengthFormatHandler")]
		public virtual unsafe int PinLengthFormat {
			get {
				if (id_getPinLengthFormat == IntPtr.Zero)
					id_getPinLengthFormat = JNIEnv.GetMethodID (class_ref, "getPinLengthFormat", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getPinLengthFormat);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPinLengthFormat", "()I"));
				} finally {
				}
			}
			[Register ("setPinLengthFormat", "(I)V", "GetSetPinLengthFormat_IHandler")]
			set {
				if (id_setPinLengthFormat_I == IntPtr.Zero)
					id_setPinLengthFormat_I = JNIEnv.GetMethodID (class_ref, "setPinLengthFormat", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setPinLengthFormat_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPinLengthFormat", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getPinMaxExtraDigit;
		static Delegate GetGetPinMaxExtraDigitHandler ()
		{
			if (cb_getPinMaxExtraDigit == null)
				cb_getPinMaxExtraDigit = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPinMaxExtraDigit);
			return cb_getPinMaxExtraDigit;
		}

		static int n_GetPinMaxExtraDigit (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinMaxExtraDigit;
		}

		static Delegate cb_setPinMaxExtraDigit_I;
		static Delegate GetSetPinMaxExtraDigit_IHandler ()
		{
			if (cb_setPinMaxExtraDigit_I == null)
				cb_setPinMaxExtraDigit_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPinMaxExtraDigit_I);
			return cb_setPinMaxExtraDigit_I;
		}

		static void n_SetPinMaxExtraDigit_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinMaxExtraDigit = p0;
		}

		/// <summary>
		/// IDs for the PinMaxExtraDigit accessors. The value passes through as a plain int, with no
		/// limit applied here.
		/// </summary>
		static IntPtr id_getPinMaxExtraDigit;
		static IntPtr id_setPinMaxExtraDigit_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getPinMaxExtraDigit' and count(parameter)=0]"
		[Register ("getPinMaxExtraDigit", "()I", "GetGetPinMaxExtraDigitHandler")]
		public virtual unsafe int PinMaxExtraDigit {
			get {
				if (id_getPinMaxExtraDigit == IntPtr.Zero)
					id_getPinMaxExtraDigit = JNIEnv.GetMethodID (class_ref, "getPinMaxExtraDigit", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getPinMaxExtraDigit);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPinMaxExtraDigit", "()I"));
				} finally {
				}
			}
			[Register ("setPinMaxExtraDigit", "(I)V", "GetSetPinMaxExtraDigit_IHandler")]
			set {
				if (id_setPinMaxExtraDigit_I == IntPtr.Zero)
					id_setPinMaxExtraDigit_I = JNIEnv.GetMethodID (class_ref, "setPinMaxExtraDigit", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setPinMaxExtraDigit_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPinMaxExtraDigit", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getTimeOut;
		static Delegate GetGetTimeOutHandler ()
		{
			if (cb_getTimeOut == null)
				cb_getTimeOut = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTimeOut);
			return cb_getTimeOut;
		}

		static int n_GetTimeOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeOut;
		}

		static Delegate cb_setTimeOut_I;
		static Delegate GetSetTimeOut_IHandler ()
		{
			if (cb_setTimeOut_I == null)
				cb_setTimeOut_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTimeOut_I);
			return cb_setTimeOut_I;
		}

		static void n_SetTimeOut_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeOut = p0;
		}

		/// <summary>
		/// IDs for getTimeOut and setTimeOut. No unit conversion happens in this wrapper; the int
		/// goes to Java as given.
		/// </summary>
		static IntPtr id_getTimeOut;
		static IntPtr id_setTimeOut_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getTimeOut' and count(parameter)=0]"
		[Register ("getTimeOut", "()I", "GetGetTimeOutHandler")]
		public virtual unsafe int TimeOut {
			get {
				if (id_getTimeOut == IntPtr.Zero)
					id_getTimeOut = JNIEnv.GetMethodID (class_ref, "getTimeOut", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getTimeOut);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTimeOut", "()I"));
				} finally {
				}
			}
			[Register ("setTimeOut", "(I)V", "GetSetTimeOut_IHandler")]
			set {
				if (id_setTimeOut_I == IntPtr.Zero)
					id_setTimeOut_I = JNIEnv.GetMethodID (class_ref, "setTimeOut", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setTimeOut_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTimeOut", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getTimeOut2;
		static Delegate GetGetTimeOut2Handler ()
		{
			if (cb_getTimeOut2 == null)
				cb_getTimeOut2 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTimeOut2);
			return cb_getTimeOut2;
		}

		static int n_GetTimeOut2 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeOut2;
		}

		static Delegate cb_setTimeOut2_I;
		static Delegate GetSetTimeOut2_IHandler ()
		{
			if (cb_setTimeOut2_I == null)
				cb_setTimeOut2_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTimeOut2_I);
			return cb_setTimeOut2_I;
		}

		static void n_SetTimeOut2_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeOut2 = p0;
		}

		/// <summary>
		/// IDs for getTimeOut2 and setTimeOut2, Java methods distinct from getTimeOut and
		/// setTimeOut. Writing TimeOut2 does not change TimeOut on the managed side.
		/// </summary>
		static IntPtr id_getTimeOut2;
		static IntPtr id_setTimeOut2_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getTimeOut2' and count(parameter)=0]"
		[Register ("getTimeOut2", "()I", "GetGetTimeOut2Handler")]
		public virtual unsafe int TimeOut2 {
			get {
				if (id_getTimeOut2 == IntPtr.Zero)
					id_getTimeOut2 = JNIEnv.GetMethodID (class_ref, "getTimeOut2", "()I");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getTimeOut2);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTimeOut2", "()I"));
				} finally {
				}
			}
			[Register ("setTimeOut2", "(I)V", "GetSetTimeOut2_IHandler")]
			set {
				if (id_setTimeOut2_I == IntPtr.Zero)
					id_setTimeOut2_I = JNIEnv.GetMethodID (class_ref, "setTimeOut2", "(I)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setTimeOut2_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTimeOut2", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Handler delegate for getData. It is typed Func&lt;IntPtr, IntPtr, IntPtr&gt; because a
		/// Java byte[] crosses JNI as an object reference.
		/// </summary>
		static Delegate cb_getData;
		static Delegate GetGetDataHandler ()
		{
			if (cb_getData == null)
				cb_getData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetData);
			return cb_getData;
		}

		static IntPtr n_GetData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed override's byte[] is copied into a new Java array, and that array's
			// local reference is returned to Java. Later changes to the managed array are not seen
			// by Java.
			return JNIEnv.NewArray (__this.GetData ());
		}

		/// <summary>
		/// ID for getData. The "()[B" signature means no arguments and a Java byte[] result.
		/// </summary>
		static IntPtr id_getData;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getData' and count(parameter)=0]"
		[Register ("getData", "()[B", "GetGetDataHandler")]
		public virtual unsafe byte[] GetData ()
		{
			if (id_getData == IntPtr.Zero)
				id_getData = JNIEnv.GetMethodID (class_ref, "getData", "()[B");
			try {

				// CallObjectMethod returns a local reference to the Java array. GetArray with
				// TransferLocalRef copies it into a new managed byte[] and releases that
				// reference, so each call yields a fresh copy, and writing into it leaves the Java
				// object's data unchanged.
				if (GetType () == ThresholdType)
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_getData), JniHandleOwnership.TransferLocalRef, typeof (byte));
				else
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getData", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
			}
		}

		/// <summary>
		/// Delegate for getTeoPrologue. Its shape Func&lt;IntPtr, IntPtr, int, int&gt; adds one int
		/// argument before the int result.
		/// </summary>
		static Delegate cb_getTeoPrologue_I;
		static Delegate GetGetTeoPrologue_IHandler ()
		{
			if (cb_getTeoPrologue_I == null)
				cb_getTeoPrologue_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetTeoPrologue_I);
			return cb_getTeoPrologue_I;
		}

		static int n_GetTeoPrologue_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// p0 from Java passes straight to the managed method, so an override receives the same
			// index Java used.
			return __this.GetTeoPrologue (p0);
		}

		/// <summary>
		/// ID for getTeoPrologue, whose "(I)I" signature takes one int and returns one int.
		/// </summary>
		static IntPtr id_getTeoPrologue_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='getTeoPrologue' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getTeoPrologue", "(I)I", "GetGetTeoPrologue_IHandler")]
		public virtual unsafe int GetTeoPrologue (int p0)
		{
			if (id_getTeoPrologue_I == IntPtr.Zero)
				id_getTeoPrologue_I = JNIEnv.GetMethodID (class_ref, "getTeoPrologue", "(I)I");
			try {
				// Example: GetTeoPrologue(2) puts 2 into the single JValue slot and returns
				// whatever int the Java getTeoPrologue yields for it. This wrapper checks no range
				// on p0.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getTeoPrologue_I, __args);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTeoPrologue", "(I)I"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate for setData. Its "([BI)V" signature carries a Java byte[] reference followed by
		/// an int.
		/// </summary>
		static Delegate cb_setData_arrayBI;
		static Delegate GetSetData_arrayBIHandler ()
		{
			if (cb_setData_arrayBI == null)
				cb_setData_arrayBI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_SetData_arrayBI);
			return cb_setData_arrayBI;
		}

		static void n_SetData_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java array is copied into a new managed byte[]. DoNotTransfer is used because
			// native_p0 still belongs to the calling Java frame and must not be released here.
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetData (p0, p1);
			// The copy-back makes edits by the managed override visible in the Java caller's
			// array. When p0 is null, the copy is skipped.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		/// <summary>
		/// ID for setData, looked up on the first managed call and reused afterwards.
		/// </summary>
		static IntPtr id_setData_arrayBI;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setData' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
		[Register ("setData", "([BI)V", "GetSetData_arrayBIHandler")]
		public virtual unsafe void SetData (byte[] p0, int p1)
		{
			if (id_setData_arrayBI == IntPtr.Zero)
				id_setData_arrayBI = JNIEnv.GetMethodID (class_ref, "setData", "([BI)V");
			// Java cannot read managed memory, so NewArray creates a Java array holding a copy of
			// p0 before the call.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				// Two JValue slots: the array reference first, then p1, matching the order in the
				// "([BI)V" signature.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setData_arrayBI, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setData", "([BI)V"), __args);
			} finally {
				// This runs even if the Java call throws, so the local reference is not left
				// behind. Example: with p0 = {1,2,3,4}, if Java writes 9 into element 0, CopyArray
				// brings that back and p0 reads {9,2,3,4} afterwards. When p0 is null there is
				// nothing to copy or delete.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					// The local reference is deleted only after the copy, because CopyArray still
					// needs native_p0 to be valid.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		/// <summary>
		/// Delegate for setTeoPrologue. Its Action&lt;IntPtr, IntPtr, int, int&gt; shape carries
		/// two ints and returns nothing.
		/// </summary>
		static Delegate cb_setTeoPrologue_II;
		static Delegate GetSetTeoPrologue_IIHandler ()
		{
			if (cb_setTeoPrologue_II == null)
				cb_setTeoPrologue_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_SetTeoPrologue_II);
			return cb_setTeoPrologue_II;
		}

		static void n_SetTeoPrologue_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both ints from Java pass to the managed SetTeoPrologue in the same order.
			__this.SetTeoPrologue (p0, p1);
		}

		static IntPtr id_setTeoPrologue_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='setTeoPrologue' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("setTeoPrologue", "(II)V", "GetSetTeoPrologue_IIHandler")]
		public virtual unsafe void SetTeoPrologue (int p0, int p1)
		{
			if (id_setTeoPrologue_II == IntPtr.Zero)
				id_setTeoPrologue_II = JNIEnv.GetMethodID (class_ref, "setTeoPrologue", "(II)V");
			try {
				// Example: SetTeoPrologue(1, 5) fills slot 0 with 1 and slot 1 with 5. JNI matches
				// arguments by position, so swapping the slots would swap the Java parameters.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setTeoPrologue_II, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTeoPrologue", "(II)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate for toByteArray, shaped like the getData handler because both return a Java
		/// byte[].
		/// </summary>
		static Delegate cb_toByteArray;
		static Delegate GetToByteArrayHandler ()
		{
			if (cb_toByteArray == null)
				cb_toByteArray = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToByteArray);
			return cb_toByteArray;
		}

		static IntPtr n_ToByteArray (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinModify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinModify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result is copied into a new Java array whose local reference becomes the
			// return value.
			return JNIEnv.NewArray (__this.ToByteArray ());
		}

		static IntPtr id_toByteArray;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinModify']/method[@name='toByteArray' and count(parameter)=0]"
		[Register ("toByteArray", "()[B", "GetToByteArrayHandler")]
		public virtual unsafe byte[] ToByteArray ()
		{
			if (id_toByteArray == IntPtr.Zero)
				id_toByteArray = JNIEnv.GetMethodID (class_ref, "toByteArray", "()[B");
			try {

				// Same copy rule as GetData: the result is a new managed array built from the Java
				// return value. Changing it leaves this object unchanged on the Java side.
				if (GetType () == ThresholdType)
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_toByteArray), JniHandleOwnership.TransferLocalRef, typeof (byte));
				else
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toByteArray", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
			}
		}
	}
}
