/*
 * Describes a product by name, dotted version, R-version and URL, orders products by numeric
 * version, and keeps static lookup tables keyed by exact display name. HasProductManager and
 * HasUninstallsymeRel look the Name up in the two bool tables, so a name missing from a table
 * reads as false. ProductUpdateViewModel pairs a current and a newest ProductInfo. It uses
 * CompareTo to decide whether an update is available and Newest's InstallerFunction to choose the
 * action text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalvoLia
{
    public class ProductInfo : IComparable<ProductInfo>
    {
        public static ProductInfo ProductNotFound = new ProductInfo
        {
            Name = "undefined",
            Version = "0.0.0.0",
            RVersion = "R00",
            Url = ""
        };

        /// <summary>
        /// Maps a short or alternate product name to the display name used as the key in the tables
        /// below.
        /// </summary>
        public static Dictionary<string, string> WellKnownProductNames { get; } = new Dictionary<string, string>
        {
            { "SmartRC", "SELRANO Smart Remote Control" },
            { "SELRANO Smart Control Room UI", "SELRANO Smart Control Room Client" },
            { "Smart Toolbox - Layout creator", "SELRANO Smart Layout Creator" },
            { "SELRANO Smart Audio Mixer", "SELRANO Smart Mic Audio Mixer" },
            { "SELRANO Smart RDP Client", "SELRANO Smart RDP Client" },
            { "SELRANO Smart Browser", "SELRANO Smart Browser Client" },
            { "Camera Name Overlay", "SELRANO Smart Camera Name, Time and Custom Label Overlays" },
            { "SELRANO Smart Snapshot Viewer", "SELRANO Smart Snapshot Viewer" },
            { "Event Trigger Overlay", "SELRANO Smart Event Trigger Overlay" },
            { "Smart Alarm List Exporter", "SELRANO Smart Alarm Exporter" },
            { "Smart Function Timers", "SELRANO Smart Function Timers" },
            { "User2Role receiver", "SELRANO Smart User2Role Receiver" },
            { "Smart Axis TU Keyboard", "SELRANO Smart Axis Keyboard TU 9001" },
            { "Delayed Playback", "SELRANO Smart Instant Rewind" },
            { "Smart Display Control", "Smart RC Display Controller" },
            { "Smart Product Manager", "SELRANO Smart Product Manager" },
            { "Hikvision Temperature trend", "Smart Hikvision Temperature Trend" },
            { "SmartFikeClient", "SELRANO Smart Fike Client (Fike Version 4.X and 5.X)" },
            { "AeroScoutAsset Management", "SELRANO Smart Aeroscout" },
            { "SELRANO Smart Audio Speaker Mixer", "SELRANO Smart Speaker Audio Mixer" },
            { "SELRANO Smart AbstractItem Client Overlay", "SELRANO Smart AbstractItem Client Overlay" }
        };

        /// <summary>
        /// Keys are display names matched exactly and case-sensitively, so a short name such as
        /// "SmartRC" is absent here and makes HasProductManager false unless it is first mapped
        /// through WellKnownProductNames.
        /// </summary>
        public static Dictionary<string, bool> UpdateManagerAvailable { get; } = new Dictionary<string, bool>
        {
            { "SELRANO Smart Remote Control", true },
            { "SELRANO Smart Control Room Client", true },
            { "SELRANO Smart Layout Creator", true },
            { "SELRANO Smart Mic Audio Mixer", true },
            { "SELRANO Smart RDP Client", true },
            { "SELRANO Smart Browser Client", true },
            { "SELRANO Smart Camera Name, Time and Custom Label Overlays", true },
            { "SELRANO Smart Snapshot Viewer", true },
            { "SELRANO Smart Event Trigger Overlay", true },
            { "SELRANO Smart Alarm Exporter", true },
            { "SELRANO Smart Function Timers", true },
            { "SELRANO Smart User2Role Receiver", true },
            { "SELRANO Smart Axis Keyboard TU 9001", true },
            { "SELRANO Smart Instant Rewind", true },
            { "Smart RC Display Controller", true },
            { "SELRANO Smart Product Manager", true },
            { "Smart Hikvision Temperature Trend", true },
            { "SELRANO Smart Fike Client (Fike Version 4.X and 5.X)", true },
            { "SELRANO Smart Aeroscout", true },
            { "XProtect Smart Client", true },
            { "Siveillance Video Client", true },
            { "SELRANO Smart Speaker Audio Mixer", true },
            { "SELRANO Smart AbstractItem Client Overlay", true }
        };
        /// <summary>
        /// Same keys as UpdateManagerAvailable. An entry with false and an absent entry both make
        /// HasUninstallsymeRel false.
        /// </summary>
        public static Dictionary<string, bool> UninstallerManagerAvailable { get; } = new Dictionary<string, bool>
        {
            { "SELRANO Smart Remote Control", true },
            { "SELRANO Smart Control Room Client", true },
            { "SELRANO Smart Layout Creator", true },
            { "SELRANO Smart Mic Audio Mixer", true },
            { "SELRANO Smart RDP Client", true },
            { "SELRANO Smart Browser Client", true },
            { "SELRANO Smart Camera Name, Time and Custom Label Overlays", true },
            { "SELRANO Smart Snapshot Viewer", true },
            { "SELRANO Smart Event Trigger Overlay", true },
            { "SELRANO Smart Alarm Exporter", true },
            { "SELRANO Smart Function Timers", true },
            { "SELRANO Smart User2Role Receiver", true },
            { "SELRANO Smart Axis Keyboard TU 9001", true },
            { "SELRANO Smart Instant Rewind", true },
            { "Smart RC Display Controller", true },
            { "SELRANO Smart Product Manager", true },
            { "Smart Hikvision Temperature Trend", true },
            { "SELRANO Smart Fike Client (Fike Version 4.X and 5.X)", true },
            { "SELRANO Smart Aeroscout", true },
            { "XProtect Smart Client", false },
            { "Siveillance Video Client", false },
            { "SELRANO Smart Speaker Audio Mixer", true },
            { "SELRANO Smart AbstractItem Client Overlay", true }
        };
    
        /// <summary>
        /// Per-product integer keyed by display name, present for four products only; any other
        /// name is absent, so reading it with the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, int> InstallDuration { get; } = new Dictionary<string, int>
        {
            { "SELRANO Smart Axis Keyboard TU 9001", 8},
            { "SELRANO Smart Browser Client", 10},
            { "XProtect Smart Client", 12},
            { "Siveillance Video Client", 12}
        };
        /// <summary>
        /// Extra argument string per product, present only for the two video client names, both
        /// "--quiet"; every other product has no entry.
        /// </summary>
        public static Dictionary<string, string> InstallArguments { get; } = new Dictionary<string, string>
        {
            { "XProtect Smart Client", "--quiet" },
            { "Siveillance Video Client", "--quiet" }
        };

        /// <summary>
        /// Backing field for InstallerFunction; it starts at 0, and ProductUpdateViewModel compares
        /// it with InstallerFunctionality.UnInstall and InstallerFunctionality.Install.
        /// </summary>
        private int _InstallerFunction;

        public string Name { get; set; }
        public string Version { get; set; }
        public string RVersion { get; set; }
        public string Url { get; set; }

        public int CompareTo(ProductInfo other)
        {
            // Any instance sorts after null.
            if (other == null) return 1;

            int[] thisParts = VersionStringToArray(this.Version);
            int[] otherParts = VersionStringToArray(other.Version);

            for (int i = 0; i < Math.Max(thisParts.Length, otherParts.Length); i++)
            {
                int p1 = i < thisParts.Length ? thisParts[i] : 0;
                int p2 = i < otherParts.Length ? otherParts[i] : 0;

                // The first differing part decides the order; later parts are not looked at.
                if (p1 != p2)
                    return p1.CompareTo(p2);
            }

            // Every part matched after padding.
            return 0;
        }

        public override string ToString()
        {
            return Name + " - " + Version  + " " + RVersion + " - " + Url;
        }

        /// <summary>
        /// A null or empty version becomes four zeros; otherwise each dot-separated piece that is
        /// not an integer becomes 0, so "2.x.5" gives [2, 0, 5].
        /// </summary>
        private static int[] VersionStringToArray(string version)
        {
            if (string.IsNullOrEmpty(version)) return new int[] { 0, 0, 0, 0 };

            return version.Split('.')
                         .Select(s => int.TryParse(s, out int n) ? n : 0)
                         .ToArray();
        }

        /// <summary>
        /// Reads the number after a leading "R" or "r": "R12" gives 12, while "12", "Rx" or an
        /// empty string give 0.
        /// </summary>
        private static int ParseRVersion(string rVer)
        {
            if (string.IsNullOrEmpty(rVer)) return 0;

            if (rVer.StartsWith("R", StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(rVer.Substring(1), out int rNumber))
            {
                return rNumber;
            }

            return 0;
        }

        public bool HasProductManager
        {
            get
            {
                // When the name is absent, TryGetValue leaves returnValue false. A null Name makes
                // TryGetValue throw ArgumentNullException.
                UpdateManagerAvailable.TryGetValue(this.Name, out bool returnValue);
                return returnValue;
            }
        }

        public bool HasUninstallsymeRel
        {
            get
            {
                // For example, "XProtect Smart Client" has a true update entry but reads false
                // here, because its uninstall entry is false.
                UninstallerManagerAvailable.TryGetValue(this.Name, out bool returnValue);
                return returnValue;
            }
        }
        public int InstallerFunction { get => _InstallerFunction; set => _InstallerFunction = value; }
    }
    /// <summary>
    /// One row of an update list, pairing the installed product with the newest one offered.
    /// </summary>
    public class ProductUpdateViewModel
    {
        public ProductInfo Current { get; set; }
        public ProductInfo Newest { get; set; }
        public bool IsSelected { get; set; }
        public bool IsUpdateAvailable => Current.CompareTo(Newest) < 0;
        public string InstallFunctionText
        {
            get
            {
                // UnInstall is tested before Install, and any value other than those two constants
                // yields "Update".
                if (Newest.InstallerFunction == InstallerFunctionality.UnInstall)
                {
                    return "Uninstall";
                }
                else if (Newest.InstallerFunction == InstallerFunctionality.Install)
                {
                    return "Install";
                }
                else
                {
                    return "Update";
                }
            }
        }
    }
}
