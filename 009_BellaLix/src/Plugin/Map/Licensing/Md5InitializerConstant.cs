namespace BellaLix.Plugin.Map.Licensing
{
    /// <summary>
    /// The four standard MD5 starting words; the values must not change or every hash computed from
    /// them changes.
    /// </summary>
    enum Md5InitializerConstant : uint
    {
        /// <summary>
        /// (A) = 67452301
        /// </summary>
        A = 0x67452301,
        /// <summary>
        /// (B) = Ef <br/> cd <br/> ab <br/> 89
        /// </summary>
        B = 0xEFCDAB89,
        /// <summary>
        /// (C) = 98 <br/> ba <br/> dc <br/> fe
        /// </summary>
        C = 0x98BADCFE,
        /// <summary>
        /// (D) = 10 <br/> 32 <br/> 54 <br/> 76
        /// </summary>
        D = 0x10325476
    }
}
