// Stand-in for Xamarin.Android's Java.Lang.Object (Mono.Android), which NuGet does not serve.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>Base of every bound Java class: holds the JNI handle of its Java peer.</summary>
    public class Object : IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new JniPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        /// <summary>
        /// Wraps an existing Java object. The real runtime turns the handle into a global reference
        /// through JNI; with no JVM here the handle is only stored.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            this.handle = handle;
        }

        public IntPtr Handle => handle;

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        /// <summary>The managed peer of a Java handle: null for the null handle; otherwise it needs a JVM.</summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer)
            where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
                return null;
            throw new NotSupportedException("no JVM");
        }

        /// <summary>Overload used by native callbacks, which also receive the JNIEnv pointer.</summary>
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
            where T : class, IJavaObject
        {
            return GetObject<T>(handle, transfer);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Forgets the handle; there is no JVM reference to release here.</summary>
        protected virtual void Dispose(bool disposing)
        {
            handle = IntPtr.Zero;
        }
    }
}
