// Stand-in for Xamarin.Android's Android.Runtime.RegisterAttribute (Mono.Android), which NuGet does not serve.
using System;

namespace Android.Runtime
{
    /// <summary>Names the Java type or member a managed binding stands for.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method |
                    AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field,
                    AllowMultiple = false, Inherited = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public RegisterAttribute(string name, string signature, string connector)
            : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        /// <summary>JNI type name (e.g. "org/tensorflow/Output") or Java member name.</summary>
        public string Name { get; }

        /// <summary>JNI signature of a member, e.g. "()Lorg/tensorflow/Output;".</summary>
        public string Signature { get; set; }

        /// <summary>"HandlerMethod:Type, Assembly" for members, or the invoker type name for interfaces.</summary>
        public string Connector { get; set; }

        /// <summary>True when no Android Callable Wrapper is generated for the type.</summary>
        public bool DoNotGenerateAcw { get; set; }
    }
}
