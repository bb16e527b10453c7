/*
 * Lets managed code create and drive instances of the Java class com/ralnono/smartcard/PinVerify
 * through JNI: nine int properties, a byte[] data pair, an indexed prologue pair and ToByteArray.
 * Each member looks up its JNI method ID on class_ref the first time it runs and keeps it in a
 * static field. It then calls Java virtually when the object is exactly PinVerify, and
 * non-virtually against ThresholdClass when it is a managed subclass. The static n_ callbacks,
 * built once by the matching Get...Handler factories named in each Register attribute, route
 * Java-side calls back into the virtual C# members so managed overrides run. All shared state is
 * static: the class handle, the method IDs and the delegates.
 */
using System;

using Android.Runtime;

namespace Com.Ralnono.Smartcard {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']"
	[global::Android.Runtime.Register ("com/ralnono/smartcard/PinVerify", DoNotGenerateAcw=true)]
	public partial class PinVerify : global::Java.Lang.Object {
		/// <summary>
		/// Cached JNI class reference. It is zero until the first class_ref read, when FindClass
		/// fills it through the ref parameter; later reads return the stored handle.
		/// </summary>
		static IntPtr java_class_handle;
		/// <summary>
		/// Every method ID lookup in this class resolves through this property, so the Java class
		/// is found once and then reused by all members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/ralnono/smartcard/PinVerify", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class used as the target of the non-virtual calls made when the runtime type is a
		/// subclass of PinVerify.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Every member compares GetType() with this value to choose between virtual and
		/// non-virtual dispatch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (PinVerify); }
		}

		/// <summary>
		/// Wraps an existing Java object. transfer tells the base class whether this wrapper takes
		/// over the given reference or leaves it with the caller.
		/// </summary>
		protected PinVerify (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached ID of the Java no-argument constructor. It is filled only on the exact-type path
		/// below.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/constructor[@name='PinVerify' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public PinVerify ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java object is already bound to this wrapper, so creating
			// another would leave two Java objects for one managed one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the instance is created from the subclass's own Java
				// type by signature, so Java dispatch can reach its overrides; the cached
				// PinVerify constructor ID would create the wrong class.
				if (GetType () != typeof (PinVerify)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// StartCreateInstance allocates the object and SetHandle binds it before
					// FinishCreateInstance runs the Java constructor. Keeping this order means the
					// wrapper already holds the handle while the constructor runs.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Exact-type path: the constructor ID is resolved once and reused by every later
				// new PinVerify().
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// TransferLocalRef hands the local reference returned by StartCreateInstance to
				// this wrapper, which then owns it.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Holds the JNI-callable delegate for the EntryValidationCondition getter once it has been
		/// created.
		/// </summary>
		static Delegate cb_getEntryValidationCondition;
#pragma warning disable 0169
		/// <summary>
		/// The getter's Register attribute names this factory. It wraps
		/// n_GetEntryValidationCondition once with JNINativeWrapper.CreateDelegate and returns the
		/// same delegate on every later call.
		/// </summary>
		static Delegate GetGetEntryValidationConditionHandler ()
		{
			if (cb_getEntryValidationCondition == null)
				cb_getEntryValidationCondition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetEntryValidationCondition);
			return cb_getEntryValidationCondition;
		}

		/// <summary>
		/// Entry point for Java calls into a managed object. It finds the wrapper for native__this
		/// without taking ownership of the reference and reads the virtual property, so a managed
		/// override's value is what Java receives.
		/// </summary>
		static int n_GetEntryValidationCondition (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EntryValidationCondition;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the setter callback. It stays null until the factory below first
		/// runs.
		/// </summary>
		static Delegate cb_setEntryValidationCondition_I;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy, build-once pattern as the getter factory, but with an Action signature
		/// because setEntryValidationCondition returns void.
		/// </summary>
		static Delegate GetSetEntryValidationCondition_IHandler ()
		{
			if (cb_setEntryValidationCondition_I == null)
				cb_setEntryValidationCondition_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetEntryValidationCondition_I);
			return cb_setEntryValidationCondition_I;
		}

		/// <summary>
		/// p0 is the int Java passed to setEntryValidationCondition. Assigning the virtual property
		/// runs any managed override of the setter.
		/// </summary>
		static void n_SetEntryValidationCondition_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.EntryValidationCondition = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Getter method ID, looked up on PinVerify's class and cached after the first read.
		/// </summary>
		static IntPtr id_getEntryValidationCondition;
		/// <summary>
		/// Setter method ID with signature (I)V, cached separately from the getter's ID.
		/// </summary>
		static IntPtr id_setEntryValidationCondition_I;
		/// <summary>
		/// Virtual, so subclasses can override it. The value itself lives in the Java object;
		/// nothing is cached on the managed side.
		/// </summary>
		public virtual unsafe int EntryValidationCondition {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getEntryValidationCondition' and count(parameter)=0]"
			[Register ("getEntryValidationCondition", "()I", "GetGetEntryValidationConditionHandler")]
			get {
				// The cached ID belongs to PinVerify's class and is used only on the virtual-call
				// path below.
				if (id_getEntryValidationCondition == IntPtr.Zero)
					id_getEntryValidationCondition = JNIEnv.GetMethodID (class_ref, "getEntryValidationCondition", "()I");
				try {

					// Exact type: a normal virtual call. Subclass: a non-virtual call on
					// ThresholdClass, so a managed subclass calling base reaches the Java
					// implementation instead of being dispatched back into its own override. The
					// non-virtual ID is looked up again on each call rather than cached.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getEntryValidationCondition);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getEntryValidationCondition", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setEntryValidationCondition' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setEntryValidationCondition", "(I)V", "GetSetEntryValidationCondition_IHandler")]
			set {
				// The setter resolves its own method ID with the same lazy check, independently of
				// the getter.
				if (id_setEntryValidationCondition_I == IntPtr.Zero)
					id_setEntryValidationCondition_I = JNIEnv.GetMethodID (class_ref, "setEntryValidationCondition", "(I)V");
				try {
					// JNI takes arguments as a JValue array. One stack slot holds the single int
					// and lasts only for this call.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					// Same dispatch rule as the getter: virtual for the exact type, non-virtual on
					// ThresholdClass for subclasses.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setEntryValidationCondition_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setEntryValidationCondition", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for the FormatString getter callback.
		/// </summary>
		static Delegate cb_getFormatString;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate on first use and returns the same one afterwards.
		/// </summary>
		static Delegate GetGetFormatStringHandler ()
		{
			if (cb_getFormatString == null)
				cb_getFormatString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFormatString);
			return cb_getFormatString;
		}

		/// <summary>
		/// Returns the managed property value to Java, so a managed override of FormatString
		/// decides what Java sees.
		/// </summary>
		static int n_GetFormatString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FormatString;
		}
#pragma warning restore 0169

		static Delegate cb_setFormatString_I;
#pragma warning disable 0169
		static Delegate GetSetFormatString_IHandler ()
		{
			if (cb_setFormatString_I == null)
				cb_setFormatString_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFormatString_I);
			return cb_setFormatString_I;
		}

		/// <summary>
		/// Forwards the int Java passed straight into the virtual setter.
		/// </summary>
		static void n_SetFormatString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.FormatString = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getFormatString;
		static IntPtr id_setFormatString_I;
		/// <summary>
		/// Same shape as EntryValidationCondition: a plain int read and written on the Java object.
		/// </summary>
		public virtual unsafe int FormatString {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getFormatString' and count(parameter)=0]"
			[Register ("getFormatString", "()I", "GetGetFormatStringHandler")]
			get {
				// The getter's ID is resolved once; until then id_getFormatString is zero.
				if (id_getFormatString == IntPtr.Zero)
					id_getFormatString = JNIEnv.GetMethodID (class_ref, "getFormatString", "()I");
				try {

					// Subclasses take the non-virtual branch, which looks up the method ID on
					// every call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getFormatString);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFormatString", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setFormatString' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setFormatString", "(I)V", "GetSetFormatString_IHandler")]
			set {
				// The setter looks up its (I)V ID lazily and separately from the getter.
				if (id_setFormatString_I == IntPtr.Zero)
					id_setFormatString_I = JNIEnv.GetMethodID (class_ref, "setFormatString", "(I)V");
				try {
					// One JValue slot carries the new value; it is not kept after the call.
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

		static Delegate cb_getLangId;
#pragma warning disable 0169
		/// <summary>
		/// The handler factory for getLangId builds its delegate only on the first request.
		/// </summary>
		static Delegate GetGetLangIdHandler ()
		{
			if (cb_getLangId == null)
				cb_getLangId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetLangId);
			return cb_getLangId;
		}

		/// <summary>
		/// Java to managed: the wrapper lookup uses DoNotTransfer, so the Java reference stays
		/// owned by the caller.
		/// </summary>
		static int n_GetLangId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.LangId;
		}
#pragma warning restore 0169

		static Delegate cb_setLangId_I;
#pragma warning disable 0169
		static Delegate GetSetLangId_IHandler ()
		{
			if (cb_setLangId_I == null)
				cb_setLangId_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetLangId_I);
			return cb_setLangId_I;
		}

		/// <summary>
		/// p0 goes unchanged into the LangId setter, which then calls back into Java for the exact
		/// type.
		/// </summary>
		static void n_SetLangId_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LangId = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getLangId;
		static IntPtr id_setLangId_I;
		/// <summary>
		/// An int stored on the Java object. Reads and writes each make one JNI call.
		/// </summary>
		public virtual unsafe int LangId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getLangId' and count(parameter)=0]"
			[Register ("getLangId", "()I", "GetGetLangIdHandler")]
			get {
				if (id_getLangId == IntPtr.Zero)
					id_getLangId = JNIEnv.GetMethodID (class_ref, "getLangId", "()I");
				try {

					// Chooses between a virtual call and a non-virtual call on ThresholdClass.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getLangId);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLangId", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setLangId' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setLangId", "(I)V", "GetSetLangId_IHandler")]
			set {
				if (id_setLangId_I == IntPtr.Zero)
					id_setLangId_I = JNIEnv.GetMethodID (class_ref, "setLangId", "(I)V");
				try {
					// A single-element argument array for the (I)V setter.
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

		static Delegate cb_getMsgIndex;
#pragma warning disable 0169
		/// <summary>
		/// Lazily built delegate for getMsgIndex callbacks from Java.
		/// </summary>
		static Delegate GetGetMsgIndexHandler ()
		{
			if (cb_getMsgIndex == null)
				cb_getMsgIndex = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMsgIndex);
			return cb_getMsgIndex;
		}

		/// <summary>
		/// Reads MsgIndex through the virtual property so subclass overrides apply.
		/// </summary>
		static int n_GetMsgIndex (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsgIndex;
		}
#pragma warning restore 0169

		static Delegate cb_setMsgIndex_I;
#pragma warning disable 0169
		static Delegate GetSetMsgIndex_IHandler ()
		{
			if (cb_setMsgIndex_I == null)
				cb_setMsgIndex_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMsgIndex_I);
			return cb_setMsgIndex_I;
		}

		/// <summary>
		/// Writes the Java-supplied int through the virtual setter.
		/// </summary>
		static void n_SetMsgIndex_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.MsgIndex = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getMsgIndex;
		static IntPtr id_setMsgIndex_I;
		/// <summary>
		/// Same get/set pattern over JNI; the managed side keeps no value of its own.
		/// </summary>
		public virtual unsafe int MsgIndex {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getMsgIndex' and count(parameter)=0]"
			[Register ("getMsgIndex", "()I", "GetGetMsgIndexHandler")]
			get {
				if (id_getMsgIndex == IntPtr.Zero)
					id_getMsgIndex = JNIEnv.GetMethodID (class_ref, "getMsgIndex", "()I");
				try {

					// For subclasses, the method ID used here comes from ThresholdClass on each
					// call, not from id_getMsgIndex.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getMsgIndex);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMsgIndex", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setMsgIndex' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setMsgIndex", "(I)V", "GetSetMsgIndex_IHandler")]
			set {
				if (id_setMsgIndex_I == IntPtr.Zero)
					id_setMsgIndex_I = JNIEnv.GetMethodID (class_ref, "setMsgIndex", "(I)V");
				try {
					// One stack-allocated argument slot holds the int passed to setMsgIndex.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setMsgIndex_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMsgIndex", "(I)V"), __args);
				} finally {
				}
			}
		}

		static Delegate cb_getNumberMessage;
#pragma warning disable 0169
		/// <summary>
		/// Builds the getNumberMessage delegate once and then reuses it.
		/// </summary>
		static Delegate GetGetNumberMessageHandler ()
		{
			if (cb_getNumberMessage == null)
				cb_getNumberMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetNumberMessage);
			return cb_getNumberMessage;
		}

		/// <summary>
		/// Routes a Java call to the managed NumberMessage getter.
		/// </summary>
		static int n_GetNumberMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NumberMessage;
		}
#pragma warning restore 0169

		static Delegate cb_setNumberMessage_I;
#pragma warning disable 0169
		static Delegate GetSetNumberMessage_IHandler ()
		{
			if (cb_setNumberMessage_I == null)
				cb_setNumberMessage_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetNumberMessage_I);
			return cb_setNumberMessage_I;
		}

		/// <summary>
		/// Routes a Java setNumberMessage call to the managed setter.
		/// </summary>
		static void n_SetNumberMessage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NumberMessage = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getNumberMessage;
		static IntPtr id_setNumberMessage_I;
		/// <summary>
		/// An int property held by the Java object and reached through JNI on each access.
		/// </summary>
		public virtual unsafe int NumberMessage {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getNumberMessage' and count(parameter)=0]"
			[Register ("getNumberMessage", "()I", "GetGetNumberMessageHandler")]
			get {
				if (id_getNumberMessage == IntPtr.Zero)
					id_getNumberMessage = JNIEnv.GetMethodID (class_ref, "getNumberMessage", "()I");
				try {

					// Virtual call for the exact type, non-virtual for subclasses.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getNumberMessage);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNumberMessage", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setNumberMessage' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setNumberMessage", "(I)V", "GetSetNumberMessage_IHandler")]
			set {
				if (id_setNumberMessage_I == IntPtr.Zero)
					id_setNumberMessage_I = JNIEnv.GetMethodID (class_ref, "setNumberMessage", "(I)V");
				try {
					// Argument array for the single int parameter.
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
#pragma warning disable 0169
		static Delegate GetGetPinBlockStringHandler ()
		{
			if (cb_getPinBlockString == null)
				cb_getPinBlockString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPinBlockString);
			return cb_getPinBlockString;
		}

		/// <summary>
		/// Returns the managed int property to the Java caller.
		/// </summary>
		static int n_GetPinBlockString (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinBlockString;
		}
#pragma warning restore 0169

		static Delegate cb_setPinBlockString_I;
#pragma warning disable 0169
		static Delegate GetSetPinBlockString_IHandler ()
		{
			if (cb_setPinBlockString_I == null)
				cb_setPinBlockString_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPinBlockString_I);
			return cb_setPinBlockString_I;
		}

		/// <summary>
		/// Forwards Java's int argument to the managed setter.
		/// </summary>
		static void n_SetPinBlockString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinBlockString = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getPinBlockString;
		static IntPtr id_setPinBlockString_I;
		public virtual unsafe int PinBlockString {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getPinBlockString' and count(parameter)=0]"
			[Register ("getPinBlockString", "()I", "GetGetPinBlockStringHandler")]
			get {
				if (id_getPinBlockString == IntPtr.Zero)
					id_getPinBlockString = JNIEnv.GetMethodID (class_ref, "getPinBlockString", "()I");
				try {

					// Chooses dispatch by runtime type, as in every other member.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getPinBlockString);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPinBlockString", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setPinBlockString' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPinBlockString", "(I)V", "GetSetPinBlockString_IHandler")]
			set {
				if (id_setPinBlockString_I == IntPtr.Zero)
					id_setPinBlockString_I = JNIEnv.GetMethodID (class_ref, "setPinBlockString", "(I)V");
				try {
					// One JValue slot for the new value.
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
#pragma warning disable 0169
		/// <summary>
		/// Builds the getPinLengthFormat callback delegate once.
		/// </summary>
		static Delegate GetGetPinLengthFormatHandler ()
		{
			if (cb_getPinLengthFormat == null)
				cb_getPinLengthFormat = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPinLengthFormat);
			return cb_getPinLengthFormat;
		}

		/// <summary>
		/// Java calls land here and read the possibly overridden managed property.
		/// </summary>
		static int n_GetPinLengthFormat (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinLengthFormat;
		}
#pragma warning restore 0169

		static Delegate cb_setPinLengthFormat_I;
#pragma warning disable 0169
		static Delegate GetSetPinLengthFormat_IHandler ()
		{
			if (cb_setPinLengthFormat_I == null)
				cb_setPinLengthFormat_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPinLengthFormat_I);
			return cb_setPinLengthFormat_I;
		}

		/// <summary>
		/// Java setPinLengthFormat calls land here and write through the managed setter.
		/// </summary>
		static void n_SetPinLengthFormat_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinLengthFormat = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getPinLengthFormat;
		static IntPtr id_setPinLengthFormat_I;
		/// <summary>
		/// An int on the Java object. Each get or set is one JNI call.
		/// </summary>
		public virtual unsafe int PinLengthFormat {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getPinLengthFormat' and count(parameter)=0]"
			[Register ("getPinLengthFormat", "()I", "GetGetPinLengthFormatHandler")]
			get {
				if (id_getPinLengthFormat == IntPtr.Zero)
					id_getPinLengthFormat = JNIEnv.GetMethodID (class_ref, "getPinLengthFormat", "()I");
				try {

					// For the exact type, uses the cached ID with a virtual call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getPinLengthFormat);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPinLengthFormat", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setPinLengthFormat' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPinLengthFormat", "(I)V", "GetSetPinLengthFormat_IHandler")]
			set {
				if (id_setPinLengthFormat_I == IntPtr.Zero)
					id_setPinLengthFormat_I = JNIEnv.GetMethodID (class_ref, "setPinLengthFormat", "(I)V");
				try {
					// A single stack argument holds the int for setPinLengthFormat.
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
#pragma warning disable 0169
		/// <summary>
		/// Builds the getPinMaxExtraDigit delegate lazily.
		/// </summary>
		static Delegate GetGetPinMaxExtraDigitHandler ()
		{
			if (cb_getPinMaxExtraDigit == null)
				cb_getPinMaxExtraDigit = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPinMaxExtraDigit);
			return cb_getPinMaxExtraDigit;
		}

		/// <summary>
		/// Returns the managed property so an override's value reaches Java.
		/// </summary>
		static int n_GetPinMaxExtraDigit (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PinMaxExtraDigit;
		}
#pragma warning restore 0169

		static Delegate cb_setPinMaxExtraDigit_I;
#pragma warning disable 0169
		static Delegate GetSetPinMaxExtraDigit_IHandler ()
		{
			if (cb_setPinMaxExtraDigit_I == null)
				cb_setPinMaxExtraDigit_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPinMaxExtraDigit_I);
			return cb_setPinMaxExtraDigit_I;
		}

		/// <summary>
		/// Passes Java's int into the virtual setter.
		/// </summary>
		static void n_SetPinMaxExtraDigit_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PinMaxExtraDigit = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getPinMaxExtraDigit;
		static IntPtr id_setPinMaxExtraDigit_I;
		/// <summary>
		/// Same JNI get/set pattern as the other int properties.
		/// </summary>
		public virtual unsafe int PinMaxExtraDigit {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getPinMaxExtraDigit' and count(parameter)=0]"
			[Register ("getPinMaxExtraDigit", "()I", "GetGetPinMaxExtraDigitHandler")]
			get {
				if (id_getPinMaxExtraDigit == IntPtr.Zero)
					id_getPinMaxExtraDigit = JNIEnv.GetMethodID (class_ref, "getPinMaxExtraDigit", "()I");
				try {

					// The subclass branch resolves getPinMaxExtraDigit on ThresholdClass each
					// time.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getPinMaxExtraDigit);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPinMaxExtraDigit", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setPinMaxExtraDigit' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPinMaxExtraDigit", "(I)V", "GetSetPinMaxExtraDigit_IHandler")]
			set {
				if (id_setPinMaxExtraDigit_I == IntPtr.Zero)
					id_setPinMaxExtraDigit_I = JNIEnv.GetMethodID (class_ref, "setPinMaxExtraDigit", "(I)V");
				try {
					// One-slot argument array for the setter call.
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
#pragma warning disable 0169
		/// <summary>
		/// Builds the getTimeOut delegate once.
		/// </summary>
		static Delegate GetGetTimeOutHandler ()
		{
			if (cb_getTimeOut == null)
				cb_getTimeOut = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTimeOut);
			return cb_getTimeOut;
		}

		/// <summary>
		/// Reads the managed TimeOut for a Java caller.
		/// </summary>
		static int n_GetTimeOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeOut;
		}
#pragma warning restore 0169

		static Delegate cb_setTimeOut_I;
#pragma warning disable 0169
		static Delegate GetSetTimeOut_IHandler ()
		{
			if (cb_setTimeOut_I == null)
				cb_setTimeOut_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTimeOut_I);
			return cb_setTimeOut_I;
		}

		/// <summary>
		/// Writes the Java-supplied value through the managed TimeOut setter.
		/// </summary>
		static void n_SetTimeOut_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeOut = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getTimeOut;
		static IntPtr id_setTimeOut_I;
		/// <summary>
		/// Distinct from TimeOut2: each uses its own Java method pair and its own cached IDs.
		/// </summary>
		public virtual unsafe int TimeOut {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getTimeOut' and count(parameter)=0]"
			[Register ("getTimeOut", "()I", "GetGetTimeOutHandler")]
			get {
				if (id_getTimeOut == IntPtr.Zero)
					id_getTimeOut = JNIEnv.GetMethodID (class_ref, "getTimeOut", "()I");
				try {

					// Virtual call for the exact type, non-virtual for subclasses.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getTimeOut);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTimeOut", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setTimeOut' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setTimeOut", "(I)V", "GetSetTimeOut_IHandler")]
			set {
				if (id_setTimeOut_I == IntPtr.Zero)
					id_setTimeOut_I = JNIEnv.GetMethodID (class_ref, "setTimeOut", "(I)V");
				try {
					// The int argument is passed through a one-element JValue array.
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
#pragma warning disable 0169
		/// <summary>
		/// Builds the getTimeOut2 delegate once.
		/// </summary>
		static Delegate GetGetTimeOut2Handler ()
		{
			if (cb_getTimeOut2 == null)
				cb_getTimeOut2 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTimeOut2);
			return cb_getTimeOut2;
		}

		/// <summary>
		/// Returns TimeOut2 through the virtual property.
		/// </summary>
		static int n_GetTimeOut2 (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeOut2;
		}
#pragma warning restore 0169

		static Delegate cb_setTimeOut2_I;
#pragma warning disable 0169
		static Delegate GetSetTimeOut2_IHandler ()
		{
			if (cb_setTimeOut2_I == null)
				cb_setTimeOut2_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTimeOut2_I);
			return cb_setTimeOut2_I;
		}

		/// <summary>
		/// Writes TimeOut2 through the virtual property.
		/// </summary>
		static void n_SetTimeOut2_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeOut2 = p0;
		}
#pragma warning restore 0169

		static IntPtr id_getTimeOut2;
		static IntPtr id_setTimeOut2_I;
		/// <summary>
		/// A separate int property backed by getTimeOut2 and setTimeOut2.
		/// </summary>
		public virtual unsafe int TimeOut2 {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getTimeOut2' and count(parameter)=0]"
			[Register ("getTimeOut2", "()I", "GetGetTimeOut2Handler")]
			get {
				if (id_getTimeOut2 == IntPtr.Zero)
					id_getTimeOut2 = JNIEnv.GetMethodID (class_ref, "getTimeOut2", "()I");
				try {

					// Same dispatch rule as TimeOut.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getTimeOut2);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTimeOut2", "()I"));
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setTimeOut2' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setTimeOut2", "(I)V", "GetSetTimeOut2_IHandler")]
			set {
				if (id_setTimeOut2_I == IntPtr.Zero)
					id_setTimeOut2_I = JNIEnv.GetMethodID (class_ref, "setTimeOut2", "(I)V");
				try {
					// One argument slot for setTimeOut2.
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
		/// Delegate cache for the getData callback. It uses an IntPtr return because the result is
		/// a Java array reference.
		/// </summary>
		static Delegate cb_getData;
#pragma warning disable 0169
		static Delegate GetGetDataHandler ()
		{
			if (cb_getData == null)
				cb_getData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetData);
			return cb_getData;
		}

		/// <summary>
		/// Calls the managed GetData and copies the resulting byte[] into a new Java array whose
		/// handle is returned to Java.
		/// </summary>
		static IntPtr n_GetData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetData ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Callback delegate cache for getTeoPrologue, which takes one int and returns one int.
		/// </summary>
		static Delegate cb_getTeoPrologue_I;
#pragma warning disable 0169
		static Delegate GetGetTeoPrologue_IHandler ()
		{
			if (cb_getTeoPrologue_I == null)
				cb_getTeoPrologue_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetTeoPrologue_I);
			return cb_getTeoPrologue_I;
		}

		/// <summary>
		/// p0 is passed unchanged to the virtual GetTeoPrologue, and its int result goes straight
		/// back to Java.
		/// </summary>
		static int n_GetTeoPrologue_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetTeoPrologue (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for setData, whose Java signature ([BI)V takes a byte array and an int.
		/// </summary>
		static Delegate cb_setData_arrayBI;
#pragma warning disable 0169
		static Delegate GetSetData_arrayBIHandler ()
		{
			if (cb_setData_arrayBI == null)
				cb_setData_arrayBI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_SetData_arrayBI);
			return cb_setData_arrayBI;
		}

		/// <summary>
		/// Copies the Java array into a managed byte[], calls the virtual SetData, then copies p0
		/// back into the Java array. Any changes a managed override makes to the bytes are
		/// therefore visible to the Java caller.
		/// </summary>
		static void n_SetData_arrayBI (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetData (p0, p1);
			// A null Java array gives a null p0, and then there is nothing to copy back.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static Delegate cb_setTeoPrologue_II;
#pragma warning disable 0169
		static Delegate GetSetTeoPrologue_IIHandler ()
		{
			if (cb_setTeoPrologue_II == null)
				cb_setTeoPrologue_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_SetTeoPrologue_II);
			return cb_setTeoPrologue_II;
		}

		/// <summary>
		/// Forwards both ints from Java to the virtual SetTeoPrologue, in the same order.
		/// </summary>
		static void n_SetTeoPrologue_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTeoPrologue (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getData, whose signature is ()[B.
		/// </summary>
		static IntPtr id_getData;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getData' and count(parameter)=0]"
		[Register ("getData", "()[B", "GetGetDataHandler")]
		public virtual unsafe byte[] GetData ()
		{
			if (id_getData == IntPtr.Zero)
				id_getData = JNIEnv.GetMethodID (class_ref, "getData", "()[B");
			try {

				// CallObjectMethod returns a local reference to a Java byte array.
				// TransferLocalRef lets GetArray release it after copying the contents into the
				// returned managed array. Later changes to that array do not reach the Java
				// object.
				if (GetType () == ThresholdType)
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_getData), JniHandleOwnership.TransferLocalRef, typeof (byte));
				else
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getData", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
			}
		}

		static IntPtr id_getTeoPrologue_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='getTeoPrologue' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getTeoPrologue", "(I)I", "GetGetTeoPrologue_IHandler")]
		public virtual unsafe int GetTeoPrologue (int p0)
		{
			if (id_getTeoPrologue_I == IntPtr.Zero)
				id_getTeoPrologue_I = JNIEnv.GetMethodID (class_ref, "getTeoPrologue", "(I)I");
			try {
				// One slot carries the int argument p0 into the Java call.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getTeoPrologue_I, __args);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTeoPrologue", "(I)I"), __args);
			} finally {
			}
		}

		static IntPtr id_setData_arrayBI;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setData' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
		[Register ("setData", "([BI)V", "GetSetData_arrayBIHandler")]
		public virtual unsafe void SetData (byte[] p0, int p1)
		{
			// The setData ID is looked up lazily, like every other member.
			if (id_setData_arrayBI == IntPtr.Zero)
				id_setData_arrayBI = JNIEnv.GetMethodID (class_ref, "setData", "([BI)V");
			// NewArray copies p0 into a fresh Java array before the call. Java therefore works on
			// a copy, not on the managed memory.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				// Two JValue slots: the array handle first, then p1, matching ([BI)V.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setData_arrayBI, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setData", "([BI)V"), __args);
			} finally {
				// After the call, even if it throws, any changes Java made to the array are copied
				// back into p0 and the local reference is freed. For example, if Java overwrites
				// element 0 of {1,2,3}, p0[0] holds the new byte after return. With a null p0,
				// both steps are skipped.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		/// <summary>
		/// Cached ID for setTeoPrologue(II)V.
		/// </summary>
		static IntPtr id_setTeoPrologue_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='setTeoPrologue' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("setTeoPrologue", "(II)V", "GetSetTeoPrologue_IIHandler")]
		public virtual unsafe void SetTeoPrologue (int p0, int p1)
		{
			if (id_setTeoPrologue_II == IntPtr.Zero)
				id_setTeoPrologue_II = JNIEnv.GetMethodID (class_ref, "setTeoPrologue", "(II)V");
			try {
				// Two int arguments, passed in the order p0 then p1.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				// Exact type: virtual call. Subclass: non-virtual on ThresholdClass.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setTeoPrologue_II, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTeoPrologue", "(II)V"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the toByteArray callback.
		/// </summary>
		static Delegate cb_toByteArray;
#pragma warning disable 0169
		static Delegate GetToByteArrayHandler ()
		{
			if (cb_toByteArray == null)
				cb_toByteArray = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToByteArray);
			return cb_toByteArray;
		}

		/// <summary>
		/// Calls the managed ToByteArray and returns a new Java array holding a copy of its bytes.
		/// </summary>
		static IntPtr n_ToByteArray (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Ralnono.Smartcard.PinVerify __this = global::Java.Lang.Object.GetObject<global::Com.Ralnono.Smartcard.PinVerify> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.ToByteArray ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of toByteArray, whose signature is ()[B.
		/// </summary>
		static IntPtr id_toByteArray;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.ralnono.smartcard']/class[@name='PinVerify']/method[@name='toByteArray' and count(parameter)=0]"
		[Register ("toByteArray", "()[B", "GetToByteArrayHandler")]
		public virtual unsafe byte[] ToByteArray ()
		{
			if (id_toByteArray == IntPtr.Zero)
				id_toByteArray = JNIEnv.GetMethodID (class_ref, "toByteArray", "()[B");
			try {

				// Same marshalling as GetData: the returned local reference is handed to GetArray,
				// which copies the bytes into a new managed array.
				if (GetType () == ThresholdType)
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_toByteArray), JniHandleOwnership.TransferLocalRef, typeof (byte));
				else
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toByteArray", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
			}
		}

	}
}
