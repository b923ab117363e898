namespace DalvoLia
{
    /// <summary>
    /// Values of ProductInfo.InstallerFunction: what a client does with the product it is sent.
    /// </summary>
    public static class InstallerFunctionality
    {
        public const int UnInstall = -1;
        public const int Update = 0;
        public const int Install = 1;
    }
}
