// Stand-in for Xamarin.Android's Android.Runtime.IJavaObject (Mono.Android), which NuGet does not serve.
using System;

namespace Android.Runtime
{
    /// <summary>A managed object that wraps a JNI object reference.</summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}
