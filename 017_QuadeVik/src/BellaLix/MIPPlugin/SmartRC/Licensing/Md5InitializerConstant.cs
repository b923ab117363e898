namespace BellaLix.MIPPlugin.SmartRC.Licensing
{
    /// <summary>Initial values of the MD5 state words.</summary>
    internal enum Md5InitializerConstant : uint
    {
        /// <summary>
        /// Fixed MD5 starting words; any change alters every digest.
        /// </summary>
        A = 1732584193U,
        B = 4023233417U,
        C = 2562383102U,
        D = 271733878U
    }
}
