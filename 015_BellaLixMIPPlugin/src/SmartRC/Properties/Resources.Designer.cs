namespace BellaLix.MIPPlugin.SmartRC.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   The bitmap embedded as Resources/name.png.
        /// </summary>
        private static System.Drawing.Bitmap GetBitmap(string name) {
            using (global::System.IO.Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("BellaLix.MIPPlugin.SmartRC.Resources." + name + ".png")) {
                return new System.Drawing.Bitmap(stream);
            }
        }
        
        internal static System.Drawing.Bitmap border_red {
            get {
                return GetBitmap("border_red");
            }
        }
        
        internal static System.Drawing.Bitmap icon {
            get {
                return GetBitmap("icon");
            }
        }
        
        internal static System.Drawing.Bitmap play {
            get {
                return GetBitmap("play");
            }
        }
        
        internal static System.Drawing.Bitmap repeat {
            get {
                return GetBitmap("repeat");
            }
        }
        
        internal static System.Drawing.Bitmap trash {
            get {
                return GetBitmap("trash");
            }
        }
    }
}
