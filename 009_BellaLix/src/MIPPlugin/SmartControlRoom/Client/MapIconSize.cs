/*
 * Five icon sizes, ordered from 0 (smallest) to 4 (largest).
 */
namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    internal enum MapIconSize
    {
        VERYSMALL = 0,
        SMALL = 1,
        NORMAL = 2,
        BIG = 3,
        VERYBIG = 4
    }
}
