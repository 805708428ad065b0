/*
 * Purpose codes with explicit values 1 and 2, so default zero matches neither.
 */
namespace Evvatra.Infrastructure
{
    //1 – Blacklist
    //2 – Whitelist
    public enum LprPurposeType
    {
        Blacklist = 1,
        Whitelist = 2
    }
}
