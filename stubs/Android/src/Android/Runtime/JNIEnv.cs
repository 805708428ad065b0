// Stand-in for Xamarin.Android's Android.Runtime.JNIEnv (Mono.Android), which NuGet does not serve.
// Only the calls the generated invoker makes; every one needs a JVM, which does not exist here.
using System;

namespace Android.Runtime
{
    public static class JNIEnv
    {
        static NotSupportedException NoJvm() => new NotSupportedException("no JVM");

        public static bool IsInstanceOf(IntPtr handle, IntPtr klass) => throw NoJvm();

        public static string GetClassNameFromInstance(IntPtr handle) => throw NoJvm();

        public static IntPtr GetObjectClass(IntPtr handle) => throw NoJvm();

        public static IntPtr NewGlobalRef(IntPtr handle) => throw NoJvm();

        public static void DeleteLocalRef(IntPtr handle) => throw NoJvm();

        public static void DeleteGlobalRef(IntPtr handle) => throw NoJvm();

        public static IntPtr GetMethodID(IntPtr klass, string name, string signature) => throw NoJvm();

        public static IntPtr CallObjectMethod(IntPtr handle, IntPtr methodId) => throw NoJvm();

        /// <summary>A null object is the null handle; anything else needs a new JNI local reference.</summary>
        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            if (value == null)
                return IntPtr.Zero;
            throw NoJvm();
        }
    }
}
