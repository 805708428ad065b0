// Stand-in for Java.Interop's Java.Interop.JavaTypeParametersAttribute (shipped with Xamarin.Android), which NuGet does not serve.
using System;

namespace Java.Interop
{
    /// <summary>Records the Java generic type parameters that the binding erased.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method |
                    AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters)
        {
            TypeParameters = typeParameters ?? throw new ArgumentNullException(nameof(typeParameters));
        }

        public string[] TypeParameters { get; }
    }
}
