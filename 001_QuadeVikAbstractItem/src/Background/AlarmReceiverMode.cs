/*
 * Declares the two alarm receiver modes, ALL and ONLY_ASSIGNED_TO_ME.
 */
namespace QuadeVik.AbstractItem.Background
{
    public enum AlarmReceiverMode
    {
        ALL, ONLY_ASSIGNED_TO_ME
    }
}
