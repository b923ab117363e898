// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform
{
    /// <summary>The kinds of the site's items; the names are the ones Site.xml uses.</summary>
    public static class Kind
    {
        public static readonly Guid Server = new Guid("0A000000-0000-4000-8000-000000000001");
        public static readonly Guid Camera = new Guid("0A000000-0000-4000-8000-000000000002");
        public static readonly Guid Microphone = new Guid("0A000000-0000-4000-8000-000000000003");
        public static readonly Guid Speaker = new Guid("0A000000-0000-4000-8000-000000000004");
        public static readonly Guid Metadata = new Guid("0A000000-0000-4000-8000-000000000005");
        public static readonly Guid InputEvent = new Guid("0A000000-0000-4000-8000-000000000006");
        public static readonly Guid Output = new Guid("0A000000-0000-4000-8000-000000000007");
        public static readonly Guid TriggerEvent = new Guid("0A000000-0000-4000-8000-000000000008");
        public static readonly Guid Preset = new Guid("0A000000-0000-4000-8000-000000000009");
        public static readonly Guid View = new Guid("0A000000-0000-4000-8000-00000000000A");
        public static readonly Guid Screen = new Guid("0A000000-0000-4000-8000-00000000000B");
        public static readonly Guid Window = new Guid("0A000000-0000-4000-8000-00000000000C");
        public static readonly Guid User = new Guid("0A000000-0000-4000-8000-00000000000D");
        public static readonly Guid Folder = new Guid("0A000000-0000-4000-8000-00000000000E");
    }
}
