// Stand-in for Xam.Plugin.Geolocator (the phone's GPS), which NuGet does not serve. The position is
// the one given to the host (--position lat,lon); without one, location is unavailable.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance);
        Task<bool> StopListeningAsync();
        Task<Position> GetLastKnownLocationAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public class Geolocator : IGeolocator
    {
        /// <summary>Set by the host from --position; null means no fix can be had.</summary>
        public static Position GivenPosition { get; set; }

        public double DesiredAccuracy { get; set; }
        public bool IsGeolocationAvailable => GivenPosition != null;
        public bool IsGeolocationEnabled => GivenPosition != null;

        /// <summary>
        /// Listening starts nothing here, where the real plugin goes on reporting new fixes.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance) => Task.FromResult(IsGeolocationAvailable);

        public Task<bool> StopListeningAsync() => Task.FromResult(true);

        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(Copy());

        /// <summary>
        /// Timeout, token, heading and DesiredAccuracy are ignored; the given position comes back
        /// at once, where the real plugin waits for a fix from the device.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (GivenPosition == null)
                throw new InvalidOperationException("Location is unavailable.");
            return Task.FromResult(Copy());
        }

        static Position Copy() => GivenPosition == null ? null : new Position(GivenPosition.Latitude, GivenPosition.Longitude);
    }

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new Geolocator();
    }
}
