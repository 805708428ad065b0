// Part of the stand-ins for the phone plug-ins: where a phone would ring, vibrate, copy or notify,
// the stand-ins print an event line through here. The host prints it; a test may listen.
using System;

namespace Stubs
{
    public static class HostEvents
    {
        public static event Action<string> Raised;

        public static void Raise(string text)
        {
            var handler = Raised;
            if (handler != null)
                handler(text);
            else
                Console.WriteLine("> " + text);
        }
    }
}
