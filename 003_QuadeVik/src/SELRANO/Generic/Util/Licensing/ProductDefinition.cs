/*
 * Describes each licensed product as a set of names and a settings id, and keeps the fixed
 * catalogue of products in the static defintions list. SmartLic takes one of these objects. It
 * builds its instance cache key from SmartPluginName plus ProductItemNodeName, mixes
 * SmartPluginName into the license key, and reads and writes the stored license through
 * SmartLicensePluginId. SmartLicenseForm uses SmartPluginNameShort to find the product's line in a
 * license file. The two static lookups search the list by ReadableProductName, so they depend on
 * those names staying exactly as listed.
 */
using SELRANO.Generic.Util.DomainHelp;
using SELRANO.Util.ServerService;
using System;
using System.Collections.Generic;

namespace SELRANO.Generic.Util.Licensing
{
	public class ProductDefinition
    {

        private string _ReadableProductName;
        /// <summary>
        /// Part of the key that decrypts a stored license, because getFirst in SmartLic appends it.
        /// Changing it for a product makes that product's already stored license fail to decrypt.
        /// </summary>
        private string _SmartPluginName;
        /// <summary>
        /// Line prefix that SmartLicenseForm looks for when it picks this product's entry out of a
        /// license file; the encrypted text starts one character after it.
        /// </summary>
        private string _SmartPluginNameShort;
        /// <summary>
        /// Combined with SmartPluginName to form the key under which SmartLic caches one instance
        /// per product.
        /// </summary>
        private string _ProductItemNodeName;
        private string _usedItemsNode;
        private bool _HasItemLicenses;
        /// <summary>
        /// Settings id under which SmartLic reads and writes the product's stored license data, so
        /// entries that share an id share that stored data.
        /// </summary>
        private Guid _SmartLicensePluginId;


        /// <summary>
        /// Arguments follow the same order as each row of defintions: readable name, item-license
        /// flag, plugin name, short name, item node name, used-items node and license plugin id.
        /// </summary>
        public ProductDefinition(String readableProductName, bool hasItemLicenses, String SmartPluginName,
            String SmartPluginNameShort, String SmartProductItemNodeName, String usedItemsNode, Guid SmartLicensePluginId)
        {
            _ReadableProductName = readableProductName;
            _HasItemLicenses = hasItemLicenses;
            _SmartPluginName = SmartPluginName;
            _SmartPluginNameShort = SmartPluginNameShort;
            _ProductItemNodeName = SmartProductItemNodeName;
            _usedItemsNode = usedItemsNode;
            _SmartLicensePluginId = SmartLicensePluginId;
        }

        public string SmartPluginName
        {
            get
            {
                return _SmartPluginName;
            }
            set
            {
                _SmartPluginName = value;
            }
        }
        public string SmartPluginNameShort
        {
            get
            {
                return _SmartPluginNameShort;
            }
            set
            {
                _SmartPluginNameShort = value;
            }
        }

        public Guid SmartLicensePluginId
        {
            get
            {
                return _SmartLicensePluginId;
            }
            set
            {
                _SmartLicensePluginId = value;
            }
        }

        public string ProductItemNodeName
        {
            get
            {
                return _ProductItemNodeName;
            }
            set
            {
                _ProductItemNodeName = value;
            }
        }
        public string UsedItemsNode
        {
            get
            {
                return _usedItemsNode;
            }
            set
            {
                _usedItemsNode = value;
            }
        }
        public string ReadableProductName
        {
            get
            {
                return _ReadableProductName;
            }
            set
            {
                _ReadableProductName = value;
            }
        }
        public bool HasItemLicenses
        {
            get
            {
                return _HasItemLicenses;
            }
            set
            {
                _HasItemLicenses = value;
            }
        }

        /// <summary>The map and video-wall product of Smart Control Room (its entry in defintions).</summary>
        public static ProductDefinition SmartMapProduct
        {
            // Matches the readable name exactly and returns null if no entry carries it, so
            // renaming that list entry makes this property return null.
            get { return defintions.Find(d => d.ReadableProductName == "Smart CR Map"); }
        }

        /// <summary>The alarm product of Smart Control Room (its entry in defintions).</summary>
        public static ProductDefinition SmartAlarmProduct
        {
            // Uses the same exact-name lookup as SmartMapProduct, so a null result means the
            // entry's readable name no longer matches.
            get { return defintions.Find(d => d.ReadableProductName == "Smart CR Alarm"); }
        }

        /// <summary>
        /// A public, mutable static list, so any item added, removed or edited here changes every
        /// later lookup. Several rows share both plugin name and plugin id, such as the last five,
        /// so each such group uses one stored settings slot. Their item node names still differ, so
        /// SmartLic gives each row its own cached instance.
        /// </summary>
        public static List<ProductDefinition> defintions = new List<ProductDefinition>
        {
            new ProductDefinition("Smart RC", true, "3fSmart RC","smartrc","rclic","client",new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19F7C")),
            new ProductDefinition("Smart CR Map", true, "3fSmart Map","smartmap","displaylic","videowall",new Guid("FF34e0d6-271a-4a4f-80b0-a841c14cb050")),
            new ProductDefinition("Smart CR Alarm", false, "3fSmart Alarm","smartalarm","serverlic",string.Empty,new Guid("1234e0d6-271a-4a4f-80b0-a841c14cb050")),
            new ProductDefinition("Smart Toolbox", false, "3fSmart Toolbox","smarttoolbox","smarttoolboxlic", string.Empty,new Guid("4569A9D2-E179-EEDD-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Smart Alarm Desk", true, "3fSmart Desk","smartdesk","smartdesklic", string.Empty,new Guid("00B9A9D2-E179-EEDD-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Smart Export Manager", false, "3fSmart Export Manager","smartexport","smartexportlic", string.Empty,new Guid("A8556BCD-E179-EEDD-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Smart Abstract Item", true, "3fSmart Connectivity","smartconnectivity","abstractlic",string.Empty,new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Smart Hikvision Analytics", true, "3fSmart Connectivity","smartconnectivity","hiklic","item",new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Smart Pelco Analytics", true, "3fSmart Connectivity","smartconnectivity","pelcolic","item",new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Siemens own integration", false, "3fSmart MoxaIoLogik","smartmoxa","smartmoxalic", string.Empty,new Guid("2b10e712-E179-5436-A5B7-ED32E3A19FAA")),
            new ProductDefinition("Zentalor Aeroscout", false, "3fPelratec Integration","pelratecgeneric","aeroscout", string.Empty,new Guid("9654A9D2-E189-AEDF-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Zentalor Fike", false, "3fPelratec Integration","pelratecgeneric","fike", string.Empty,new Guid("9654A9D2-E189-AEDF-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Zentalor DASPOS", false, "3fPelratec Integration","pelratecgeneric","daspos", string.Empty,new Guid("9654A9D2-E189-AEDF-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Zentalor Consilium", false, "3fPelratec Integration","pelratecgeneric","consilium", string.Empty,new Guid("9654A9D2-E189-AEDF-A5F9-ED32E3A19FAA")),
            new ProductDefinition("Zentalor Autronica", false, "3fPelratec Integration","pelratecgeneric","autronica", string.Empty,new Guid("9654A9D2-E189-AEDF-A5F9-ED32E3A19FAA"))
            };
    }
}
