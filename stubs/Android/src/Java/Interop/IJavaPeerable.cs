// Stand-in for Java.Interop's Java.Interop.IJavaPeerable (shipped with Xamarin.Android), which NuGet does not serve.
using System;

namespace Java.Interop
{
    /// <summary>A managed peer of a Java object.</summary>
    public interface IJavaPeerable : IDisposable
    {
        JniPeerMembers JniPeerMembers { get; }
    }
}
