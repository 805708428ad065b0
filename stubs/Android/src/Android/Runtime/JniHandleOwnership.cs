// Stand-in for Xamarin.Android's Android.Runtime.JniHandleOwnership (Mono.Android), which NuGet does not serve.
namespace Android.Runtime
{
    /// <summary>What a receiver of a JNI handle must do with it.</summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}
