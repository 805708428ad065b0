// Stand-in for Java.Interop's JniPeerMembers, JniType and JniObjectReference (shipped with Xamarin.Android), which NuGet does not serve.
using System;

namespace Java.Interop
{
    /// <summary>The Java type a bound class stands for, and its managed type.</summary>
    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName ?? throw new ArgumentNullException(nameof(jniPeerTypeName));
            ManagedPeerType = managedPeerType ?? throw new ArgumentNullException(nameof(managedPeerType));
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        /// <summary>The loaded Java class; loading it needs a JVM.</summary>
        public JniType JniPeerType => throw new NotSupportedException("no JVM");
    }

    /// <summary>A loaded Java class.</summary>
    public sealed class JniType
    {
        JniType() { }

        public JniObjectReference PeerReference { get; }
    }

    /// <summary>A JNI reference to a Java object.</summary>
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }

        public IntPtr Handle { get; }
    }
}
