/*
 * Managed proxy for a Java object that implements org.tensorflow.Operand, so that the object can
 * be used through IOperand. Construction checks the handle against the Operand class and keeps a
 * global reference to the object's actual class. AsOutput uses that class to look up its method
 * ID, caches the ID and then calls into Java, and Dispose releases the class reference. n_AsOutput
 * is the reverse path, which lets Java call a managed IOperand's AsOutput.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Org.Tensorflow {

	[global::Android.Runtime.Register ("org/tensorflow/Operand", DoNotGenerateAcw=true)]
	internal partial class IOperandInvoker : global::Java.Lang.Object, IOperand {
		static readonly JniPeerMembers _members = new JniPeerMembers ("org/tensorflow/Operand", typeof (IOperandInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// This holds the concrete object's class, not Operand itself. ThresholdClass returns it,
		/// and it is reset to zero on dispose.
		/// </summary>
		IntPtr class_ref;

		public static IOperand GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IOperand> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "org.tensorflow.Operand"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOperandInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is promoted to a global one so it
			// outlives the current JNI frame; the local one is then freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_asOutput;
		static Delegate GetAsOutputHandler ()
		{
			// The delegate is built once and cached in the static field.
			if (cb_asOutput == null)
				cb_asOutput = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_AsOutput));
			return cb_asOutput;
		}

		static IntPtr n_AsOutput (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Org.Tensorflow.IOperand> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.AsOutput ());
		}

		IntPtr id_asOutput;
		public global::Org.Tensorflow.Output AsOutput ()
		{
			if (id_asOutput == IntPtr.Zero)
				id_asOutput = JNIEnv.GetMethodID (class_ref, "asOutput", "()Lorg/tensorflow/Output;");
			// TransferLocalRef passes the local reference returned by the call over to the new
			// Output wrapper.
			return global::Java.Lang.Object.GetObject<global::Org.Tensorflow.Output> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_asOutput), JniHandleOwnership.TransferLocalRef);
		}

	}

}
