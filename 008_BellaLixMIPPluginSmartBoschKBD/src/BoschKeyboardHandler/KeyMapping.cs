namespace BellaLix.MIPPlugin.SmartRC.BoschKeyboardHandler
{
    /// <summary>
    /// Key numbers give the key's place on the keyboard: tens are the row (1 to 8), units the
    /// column (1 to 9). In reverse mode the numbers are used as the keyboard sends them. Otherwise
    /// the keyboard is taken as turned round: row r, column c becomes row 9 - r, column 10 - c, so
    /// the playback keys 13 to 17 and the monitor keys 87 to 83 swap places. The mapping is its own
    /// inverse, so it serves for keys received and for LEDs sent alike.
    /// </summary>
    public static class KeyMapping
    {
        public static int reverseModeKey(int key, bool reverseMode)
        {
            // Numbers outside the key grid (column 0 or not two digits) are never mapped.
            if (reverseMode || key < 11 || key > 89 || key % 10 == 0)
            {
                return key;
            }
            return (9 - key / 10) * 10 + (10 - key % 10);
        }
    }
}
