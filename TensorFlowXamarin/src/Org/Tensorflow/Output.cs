/*
 * Binds the Java class org.tensorflow.Output, whose generic parameter T is erased in C#. It
 * declares no members of its own, and its instances are made only from existing Java handles, such
 * as the one AsOutput returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Org.Tensorflow {

	// Metadata.xml XPath class reference: path="/api/package[@name='org.tensorflow']/class[@name='Output']"
	[global::Android.Runtime.Register ("org/tensorflow/Output", DoNotGenerateAcw=true)]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public sealed partial class Output : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new JniPeerMembers ("org/tensorflow/Output", typeof (Output));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// The constructor is internal, so only code in this assembly wraps a handle, and ownership
		// of the reference passes as transfer says.
		internal Output (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
