/*
 * Builds a camera-to-abstract-item lookup that is shared across the process. On first use,
 * Instance collects every abstract item under each abstract device of the plugin and sorts them by
 * name. It then reads the custom settings XML from the server and turns each outputregister entry
 * into links between cameras and items. Items linked to at least one camera are passed to the map
 * service as observable items, after that service's existing items of the device kind are removed.
 * GetItemsForCamera answers later lookups from the dictionary built during loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Util;

using SELRANO.Util.ServerService;

using BellaLix.SmartAbstractItemOverlay;

namespace BellaLix.AbstractItemOverlay.Configuration
{
    public class AbstractItemDeviceConfiguration
    {
        private static AbstractItemDeviceConfiguration instance;
        /// <summary>
        /// Keyed by camera ObjectId. Each list holds one entry per link found in the XML, so a
        /// camera linked to two output registers gets two items.
        /// </summary>
        private Dictionary<Guid, List<Item>> cameraAbstractItemDictionary = new Dictionary<Guid, List<Item>>();

        internal static Guid SmartAbstractItemConfigID = new Guid("2b10e712-abcd-4d7e-a900-573edb8a9123");

        public List<VideoOS.Platform.Item> _AllAbstractItems = new List<Item>();
        public List<VideoOS.Platform.Item> _AbstractItemsWithCameras = new List<Item>();

        /// <summary>
        /// Empty private constructor, so none is accidentally created
        /// </summary>
        private AbstractItemDeviceConfiguration()
        {
        }

        /// <summary>
        /// Returns a singleton instance of this class.
        /// </summary>
        public static AbstractItemDeviceConfiguration Instance()
        {
            if (instance == null)
			{
				// The instance is kept only after loading succeeds, so a failed load is
				// retried on the next call.
				AbstractItemDeviceConfiguration newInstance = new AbstractItemDeviceConfiguration();
                try
                {
                    newInstance.getAllAbstractItems();
                    newInstance.LoadConfiguration();
                    instance = newInstance;
                }
                catch (Exception ex)
                {
                    EnvironmentManager.Instance.Log(true, "AbstractItemDeviceConfiguration.Instance", ex.Message);
                    // The returned object holds whatever was loaded before the exception, possibly
                    // nothing, so callers still get a usable instance.
                    return newInstance;
                }
			}
            return instance;
        }

        private void getAllAbstractItems()
        {
            _AllAbstractItems.Clear();
            // This is a two-level walk. The outer loop gets the plugin's device items at top level
            // (null parent), and the inner loop gets the abstract items under each device.
            foreach(Item serverItem in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartAbstractItemOverlayDefinition.SmartAbstractItemPluginID, null, SmartAbstractItemOverlayDefinition.SmartAbstractDeviceKind))
            {
                foreach(Item camItem in VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartAbstractItemOverlayDefinition.SmartAbstractItemPluginID, serverItem, SmartAbstractItemOverlayDefinition.SmartAbstractItemKind))
                {
                    _AllAbstractItems.Add(camItem);
                }
            }
            // Sorts by name using ordinal comparison that ignores case, so "alpha" comes before
            // "Beta".
            _AllAbstractItems.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));
        }


        private void LoadConfiguration()
        {
            // Clears the service's earlier items of the device kind so that it holds only the set
            // registered below.
            StatusAPI.EventServerMapServiceMultiServer.Instance.RemoveObservalbeItems(SmartAbstractItemOverlayDefinition.SmartAbstractDeviceKind);

            updateRelationFromXml(readConfigurationDataNode());

            StatusAPI.EventServerMapServiceMultiServer.Instance.initializeObservableItems(_AbstractItemsWithCameras);
        }

        internal List<Item> GetItemsForCamera(Item camera)
        {
            List<Item> ret = new List<Item>();
            // When the camera has no entry, TryGetValue sets ret to null, so callers receive null
            // rather than the empty list created above.
            cameraAbstractItemDictionary.TryGetValue(camera.FQID.ObjectId, out ret);
            return ret;
        }

        private XmlNode readConfigurationDataNode()
        {
            try
            {
                // Any failure while reading the settings yields null, which updateRelationFromXml
                // treats as having no configuration.
                return CustomServerCommandService.ReadCustomSettingsData(SmartAbstractItemConfigID);
            }
            catch (Exception)
            {
            }
            return null;
        }

        private void updateRelationFromXml(XmlNode driverNode)
        {
            cameraAbstractItemDictionary.Clear();

            // A null node or one without device children leaves the dictionary empty.
            XmlNodeList driverItemNodeList = driverNode?.SelectNodes("device");
            if (driverItemNodeList == null)
                return;
            foreach (var driverItemNodeObj in driverItemNodeList)
            {
                XmlNodeList outputRegisterNodeList = ((XmlNode)driverItemNodeObj).SelectNodes("outputregister");
                if (outputRegisterNodeList == null)
                    continue;
                foreach (XmlNode outputregisterNode in outputRegisterNodeList)
                {
                    try
                    {
                        Guid outputItemId = Guid.Empty;
                        // A missing or unparseable outputitemid leaves Guid.Empty, so that output
                        // register is skipped.
                        if ((outputregisterNode.Attributes["outputitemid"] != null))
                            Guid.TryParse(outputregisterNode.Attributes["outputitemid"].InnerText, out outputItemId);
                        if (outputItemId == Guid.Empty)
                            continue;

                        List<Item> linkedCameraList = new List<Item>();
                        XmlNodeList linkedCameraNodeList = outputregisterNode.SelectNodes("camera");
                        if (linkedCameraNodeList != null)
                        {
                            foreach (XmlNode cameraNode in linkedCameraNodeList)
                            {
                                try
                                {
                                    Guid camId;
                                    // Unreadable IDs and IDs that do not resolve to a camera are
                                    // dropped. The catch around each camera node keeps one bad
                                    // node from discarding the rest of that register's cameras.
                                    if ((cameraNode.Attributes["id"] != null)
                                        && (Guid.TryParse(cameraNode.Attributes["id"].InnerText, out camId)))
                                    {
                                        Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(camId, Kind.Camera);
                                        if (camItem != null)
                                            linkedCameraList.Add(camItem);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        foreach (Item camItem in linkedCameraList)
                        {
                            // An outputitemid that matches none of the loaded abstract items
                            // produces no links, so getAbstractItems must run before this method.
                            Item abstractItem = getAbstractItem(outputItemId);
                            if (abstractItem != null)
                            {
                                if (cameraAbstractItemDictionary.ContainsKey(camItem.FQID.ObjectId))
                                    cameraAbstractItemDictionary[camItem.FQID.ObjectId].Add(abstractItem);
                                else
                                    cameraAbstractItemDictionary.Add(camItem.FQID.ObjectId, new List<Item> { abstractItem });

                                // Checks by ObjectId so that each abstract item is handed to the
                                // map service once, even when it is linked to several cameras.
                                if(!_AbstractItemsWithCameras.Any(x => x != null && x.FQID.ObjectId == abstractItem.FQID.ObjectId) )
                                    _AbstractItemsWithCameras.Add(abstractItem);
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private Item getAbstractItem(Guid outputItemId)
        {
            // Uses a linear search over the sorted list and returns the first item whose ObjectId
            // matches, or null if none does.
            foreach(Item item in _AllAbstractItems)
            {
                if (item.FQID.ObjectId.Equals(outputItemId))
                    return item;
            }
            return null;
        }

    }
}
