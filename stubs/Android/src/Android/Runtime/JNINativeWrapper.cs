// Stand-in for Xamarin.Android's Android.Runtime.JNINativeWrapper (Mono.Android), which NuGet does not serve.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate Java would call for a native method. The real runtime wraps it to
        /// pass managed exceptions on to Java; with no JVM here there is no one to pass them to,
        /// so the delegate is returned as given.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg ?? throw new ArgumentNullException(nameof(dlg));
        }
    }
}
