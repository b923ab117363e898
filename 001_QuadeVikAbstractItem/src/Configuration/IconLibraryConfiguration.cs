/*
 * Keeps one shared list of icon sets and converts it to and from XML. Each set holds a name plus a
 * normal image and an activated image, each with its own GUID. LoadIconConfiguration reads the XML
 * from a file under the common application data folder or from the server's custom settings store,
 * and createIconLibraryFromXml builds IconSet objects from it. Save goes the other way, through
 * getIconConfigurationXml. Only a load from the file fills the second list that
 * IconAvailableForMap checks, so that check returns false until such a load has happened.
 */
using QuadeVik.AbstractItem.IconHelper;
using SELRANO.Util.ServerService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace QuadeVik.AbstractItem.Configuration
{
    public class IconLibraryConfiguration
    {
        /// <summary>
        /// Created on first access through Instance, so every caller shares the same two lists.
        /// </summary>
        private static IconLibraryConfiguration instance;
        private List<IconSet> _IconSetList = new List<IconSet>();
        /// <summary>
        /// Assigned only by a load from the file; a load from custom settings leaves it unchanged.
        /// </summary>
        private List<IconSet> _MapAvailableIconSet = new List<IconSet>();

        /// <summary>
        /// Built by plain string concatenation, so the file read and written is this folder
        /// followed by iconlibrary.xml.
        /// </summary>
        private static string iconLibraryDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\QuadeVik.AbstractItem\IconLibrary\";
        private static string iconLibraryFile = "iconlibrary.xml";

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private IconLibraryConfiguration()
        {

        }

        public static IconLibraryConfiguration Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IconLibraryConfiguration();
                }
                return instance;
            }
        }

        public List<IconSet> IconSetList
        {
            get
            {
                return _IconSetList;
            }
            set
            {
                // Replacing the list changes what the next Save writes, but not what
                // IconAvailableForMap checks.
                _IconSetList = value;
            }
        }

        /// <summary>
        /// True when the GUID equals either the normal or the activated GUID of any set in the map
        /// list; an empty list gives false.
        /// </summary>
        public bool IconAvailableForMap(System.Guid imageGuid)
        {
            foreach (IconSet iconSet in _MapAvailableIconSet)
            {
                if (iconSet.GuidNormal.Equals(imageGuid) || iconSet.GuidActivated.Equals(imageGuid))
                {
                    return true;
                }
            }
            return false;
        }

        internal void LoadIconConfiguration(bool fromFile)
        {
            if (fromFile)
            {
                XmlNode configurationNode = readConfigurationDataNodeFromFileSettings();
                _IconSetList = createIconLibraryFromXml(configurationNode);
                // The node is parsed a second time, so the two lists hold separate IconSet and
                // Image objects, and edits to IconSetList do not reach this list.
                _MapAvailableIconSet = createIconLibraryFromXml(configurationNode);
            }
            else
            {
                _IconSetList = createIconLibraryFromXml(readConfigurationDataNodeFromCustomSettings());
            }
        }

        public static List<IconSet> createIconLibraryFromXml(XmlNode driverNode)
        {
            List<IconSet> ret = new List<IconSet>();
            // A null node, which is what both readers return on failure, yields an empty list.
            if (driverNode != null)
            {
                XmlNodeList iconSetNodes = driverNode.SelectNodes("iconset");
                foreach (XmlNode iconSetNode in iconSetNodes)
                {
                    // Read outside the try, so a missing setname attribute throws out of the
                    // method instead of skipping the set.
                    string iconSetName = iconSetNode.Attributes["setname"].InnerText;
                    System.Guid normalGuid = System.Guid.Empty;
                    Image imageNormal = null;
                    System.Guid activatedGuid = System.Guid.Empty;
                    Image imageActivated = null;

                    // The first parse or decode error abandons the remaining attributes of this
                    // set, and the check below then drops the set.
                    try
                    {
                        if (iconSetNode.Attributes["normalguid"] != null)
                        {
                            normalGuid = System.Guid.Parse(iconSetNode.Attributes["normalguid"].InnerText);
                        }
                    
                        if (iconSetNode.Attributes["normalimagedata"] != null)
                        {
                            // The stream stays open for the lifetime of the image, as Image.FromStream requires.
                            imageNormal = System.Drawing.Image.FromStream(new System.IO.MemoryStream(System.Convert.FromBase64String(iconSetNode.Attributes["normalimagedata"].InnerText)));
                        }

                        if (iconSetNode.Attributes["activatedguid"] != null)
                        {
                            activatedGuid = System.Guid.Parse(iconSetNode.Attributes["activatedguid"].InnerText);
                        }

                        if (iconSetNode.Attributes["activatedimagedata"] != null)
                        {
                            // The stream stays open for the lifetime of the image, as Image.FromStream requires.
                            imageActivated = System.Drawing.Image.FromStream(new System.IO.MemoryStream(System.Convert.FromBase64String(iconSetNode.Attributes["activatedimagedata"].InnerText)));
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // A set is kept only with all four parts; for example, a set with a normal
                    // GUID and image but no activatedguid is silently skipped.
                    if ((imageNormal != null) && (!normalGuid.Equals(System.Guid.Empty)) && (imageActivated != null) && (!activatedGuid.Equals(System.Guid.Empty)))
                    {
                        ret.Add(new IconSet(iconSetName, normalGuid, imageNormal, activatedGuid, imageActivated));
                    }
                }
            }
            else
            {
                return ret;
            }
            return ret;
        }

        private XmlNode readConfigurationDataNodeFromCustomSettings()
        {
            try
            {
                // Any error while reading becomes null, which createIconLibraryFromXml turns into
                // an empty list.
                return CustomServerCommandService.ReadCustomSettingsData(AbstractItemDeviceDefinition.SmartAbstractItemIconConfigurationID);
            }
            catch (Exception)
            {
            }
            return null;
        }

        private XmlNode readConfigurationDataNodeFromFileSettings()
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(iconLibraryDirectory + iconLibraryFile);
                // Two root element names are accepted, with the first preferred, but Save always
                // writes the first name.
                if (doc.SelectSingleNode("IconLibraryConfiguration") != null)
                {
                    return doc.SelectSingleNode("IconLibraryConfiguration");
                }
                else if (doc.SelectSingleNode("MoxaIconLibraryConfiguration") != null)
                {
                    return doc.SelectSingleNode("MoxaIconLibraryConfiguration");
                }
            }
            catch (Exception)
            {
                // A missing file or malformed XML ends up here and yields null.
                return null;
            }
            return null;
        }

        internal bool Save(bool fromFile)
        {
            if (fromFile)
            {
                // The file path sends no change message, unlike the custom settings path below.
                return writeIconConfigurationDataToFileSettings(getIconConfigurationXml(_IconSetList));
            }
            else
            {
                // The root element name is passed so that
                // writeIconConfigurationDataToCustomSettings can pick that node out of the new
                // document.
                bool ret = writeIconConfigurationDataToCustomSettings(getIconConfigurationXml(_IconSetList), "IconLibraryConfiguration");
                if (ret)
                {
                    // Sent only after the write succeeded.
                    ConfigurationChangedMessage.Instance.sendIconConfigurationChangedMessage();
                }
                return ret;
            }
        }

        public static System.Xml.XmlDocument getIconConfigurationXml(List<IconSet> iconSetList)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement configNode = doc.CreateElement("IconLibraryConfiguration");
            foreach (IconSet iconSet in iconSetList)
            {
                System.Xml.XmlElement iconSetNode = doc.CreateElement("iconset");
                iconSetNode.SetAttribute("setname", iconSet.IconSetName);
                iconSetNode.SetAttribute("normalguid", iconSet.GuidNormal.ToString());
                // The Image type converter turns each image into bytes, and these are stored as
                // Base64 so that createIconLibraryFromXml can reverse them with FromBase64String
                // and Image.FromStream.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Image));
                string imageNormalBase64DataString = System.Convert.ToBase64String((byte[])converter.ConvertTo(iconSet.ImageNormal, typeof(byte[])));
                iconSetNode.SetAttribute("normalimagedata", imageNormalBase64DataString);

                iconSetNode.SetAttribute("activatedguid", iconSet.GuidActivated.ToString());
                string imageActivatedBase64DataString = System.Convert.ToBase64String((byte[])converter.ConvertTo(iconSet.ImageActivated, typeof(byte[])));
                iconSetNode.SetAttribute("activatedimagedata", imageActivatedBase64DataString);

                configNode.AppendChild(iconSetNode);
            }
            // The root is attached after all set elements are added; an empty list produces a root
            // with no children.
            doc.AppendChild(configNode);
            return doc;
        }

        private bool writeIconConfigurationDataToCustomSettings(System.Xml.XmlDocument settingsDoc, string nodeString)
        {
            try
            {
                // Only the selected root node is stored, not the whole document.
                CustomServerCommandService.WriteCustomSettingsData(AbstractItemDeviceDefinition.SmartAbstractItemIconConfigurationID, settingsDoc.SelectSingleNode(nodeString));
                return true;
            }
            catch (Exception)
            {
                // Any error from the service is reported as false, and Save then sends no message.
                return false;
            }
        }

        private bool writeIconConfigurationDataToFileSettings(System.Xml.XmlDocument xmlDocument)
        {
            try
            {
                // CreateDirectory also creates any missing parent folders, so the first save can
                // run on a machine where the folder does not exist yet.
                if (!System.IO.Directory.Exists(iconLibraryDirectory))
                {
                    System.IO.Directory.CreateDirectory(iconLibraryDirectory);
                }
                xmlDocument.Save(iconLibraryDirectory + iconLibraryFile);
                return true;
            }
            catch (Exception)
            {
            }
            // Reached only after an exception, so false means the file may not have been written.
            return false;
        }
    }
}
