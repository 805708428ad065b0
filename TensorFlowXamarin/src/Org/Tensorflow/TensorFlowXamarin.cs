/*
 * Declares native callback delegate types and the IOperand binding, whose Register attributes tie
 * it to the Java interface org.tensorflow.Operand and its asOutput method returning an Output.
 */
using System;
using Java.Interop;
using Android.Runtime;

/// <summary>
/// Each delegate takes the JNI environment pointer and a class handle first, followed by its own
/// arguments, which are raw IntPtr handles except for one bool.
/// </summary>
internal delegate void _JniMarshal_PPLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);
internal delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate void _JniMarshal_PPLZ_V (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);
/// <summary>
/// The delegates returning IntPtr pass back a raw handle instead of a managed object.
/// </summary>
internal delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
internal delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);

namespace Org.Tensorflow {
	// Metadata.xml XPath interface reference: path="/api/package[@name='org.tensorflow']/interface[@name='Operand']"
	[Register ("org/tensorflow/Operand", "", "Org.Tensorflow.IOperandInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IOperand : global::Android.Runtime.IJavaObject, IDisposable, global::Java.Interop.IJavaPeerable {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='org.tensorflow']/interface[@name='Operand']/method[@name='asOutput' and count(parameter)=0]"
		[Register ("asOutput", "()Lorg/tensorflow/Output;", "GetAsOutputHandler:Org.Tensorflow.IOperandInvoker, TensorFlowXamarin")]
		Org.Tensorflow.Output AsOutput ();
		
	}

}
