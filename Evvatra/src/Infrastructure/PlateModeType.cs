namespace Evvatra.Infrastructure
{
    /// <summary>
    /// Plate list outcomes; None is zero, so it is the default value.
    /// </summary>
    public enum PlateModeType
    {
        None,
        NotInWhiteList,
        InBlackList
    }
}
