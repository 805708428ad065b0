namespace Evvatra.Infrastructure.Renderers
{
    /// <summary>The scanner's view of recognised plates; drawing it is the platform's.</summary>
    public class OcrRenderView
    {
        /// <summary>
        /// The flags stored in Location.PlateMode: the values of PlateModeType, so a stored mode
        /// reads back as a PlateModeType.
        /// </summary>
        public static class Mode
        {
            public const int Normal = (int)PlateModeType.None;
            public const int Wanted = (int)PlateModeType.InBlackList;
            public const int NotWhitelisted = (int)PlateModeType.NotInWhiteList;
        }
    }
}
