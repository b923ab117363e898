/*
 * Stores the current video wall layout as XML in the CurrentDisplayed application setting and
 * reads it back. writeToFile turns a LiveViewingCommandItem's viewers into a videowallcommand
 * document. That document holds a systeminit and a matrixcommand with one viewItem per camera,
 * carroussel, label or HTML tile, and writeToFile then saves the setting. The reading side parses
 * that setting, falling back to InitCurrentDisplayed when it does not parse. It then either hands
 * the document to LiveViewingCommandItem or returns it raw. convertToOldProtocol rewrites the
 * camera and carroussel viewItems of such a document into plain camera elements, and the setting
 * is the only state the static members share.
 */
using System;
using System.Linq;
using System.Xml;
using SELRANO.Milestone.SmartXDisplay.Carroussel;
using SELRANO.Milestone.SmartXDisplay.CommandListener;
using SELRANO.Milestone.SmartXDisplay.UI;
using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;

namespace SELRANO.Milestone.SmartXDisplay.CurrentDisplayedControl
{
    /// <summary>
    /// Has no fields or instance members; callers use the static methods directly.
    /// </summary>
    public class CurrentDisplayedCameras
    {  
        #region Reading from file
        /// <summary>
        /// Despite the name, the source is the CurrentDisplayed application setting, not a file
        /// read here. Any exception from parsing it, such as on an empty string, leads to a second
        /// parse of InitCurrentDisplayed. That second parse is not inside a try, so if the default
        /// is also invalid its exception reaches the caller.
        /// </summary>
        private static XmlDocument getCurrentDisplayedXmlFromFile()
        {
            String commandAsXml = Properties.Settings.Default.CurrentDisplayed;
            XmlDocument commandAsXmlDoc = new XmlDocument();
            try
            {
                commandAsXmlDoc.LoadXml(commandAsXml);
            }
            catch (Exception e)
            {
                //If its the first time currentDisplayed.xml empty so load fromm init
                String defaultCommandAsXml = Properties.Settings.Default.InitCurrentDisplayed;
                commandAsXmlDoc.LoadXml(defaultCommandAsXml);
            }
            // A new document is built from the setting string on every call, so callers can change
            // the result without changing the stored setting.
            return commandAsXmlDoc;
        }

        /// <summary>
        /// Parsing is shared with getCommandItemAsXmlDocument; turning the XML into a command item
        /// is left to LiveViewingCommandItem.createCommandItemFromXml.
        /// </summary>
        public static LiveViewingCommandItem getCommandItemFromFile()
        {
            return LiveViewingCommandItem.createCommandItemFromXml(getCurrentDisplayedXmlFromFile());
        }

        /// <summary>
        /// Returns the same parsed document that getCommandItemFromFile uses, without converting it
        /// to a command item.
        /// </summary>
        public static XmlDocument getCommandItemAsXmlDocument()
        {
            return getCurrentDisplayedXmlFromFile();
            
        }

        /// <summary>
        /// Converts the current displayed from new protocol to old protocol.
        /// </summary>
        public static XmlDocument convertToOldProtocol(XmlDocument currentCommandDoc)
        {
            // The argument is changed in place and the same instance is returned, so the caller's
            // document ends up in the old format too.
            XmlDocument currentCommandDocument = currentCommandDoc;
            
            XmlNode videowallcommandNode = currentCommandDocument.SelectSingleNode("videowallcommand");
            XmlNode systeminitRequestNode = videowallcommandNode.SelectSingleNode("systeminit");
            // The lookups expect a videowallcommand root with a matrixcommand child, as
            // writeToFile produces; if either is absent, SelectSingleNode yields null and the next
            // call throws.
            XmlNode matrixCommandNode = videowallcommandNode.SelectSingleNode("matrixcommand");
            // SelectNodes returns a list that stays tied to the document, so replacing children
            // while looping can shift what the loop sees; the loop runs over a snapshot list.
            XmlNodeList viewItems = matrixCommandNode.SelectNodes("viewItem");
            foreach (XmlNode itemNode in viewItems.Cast<XmlNode>().ToList())
            {
                // Every viewItem must carry a type attribute, or the indexer yields null and this
                // line throws. Types other than camera and carroussel, such as label and html, are
                // left in place unchanged.
                String type = itemNode.Attributes["type"].InnerText;
                if (type.Equals("camera"))
                {
                    // The old camera element keeps only id and name, so index, audio, quality and
                    // all label attributes of the viewItem are dropped.
                    XmlElement camera = currentCommandDocument.CreateElement("camera");
                    camera.SetAttribute("id", itemNode.Attributes["id"].InnerText);
                    camera.SetAttribute("name", itemNode.Attributes["name"].InnerText);
                    matrixCommandNode.ReplaceChild(camera, itemNode);
                }
                else if (type.Equals("carroussel"))
                {
                    XmlNodeList carroussels = itemNode.SelectNodes("carrousselItem");
                    // The name lists every camera in the carroussel, one per line. For example,
                    // items named A and B give the text " Carroussel: " followed by "A " and "B ",
                    // with a newline after each of the three parts.
                    String cameraname = " Carroussel: \n";
                    foreach (XmlNode camnode in carroussels)
                    {
                        cameraname = cameraname + camnode.Attributes["name"].InnerText + " \n";
                    }
                    
                    XmlElement camera = currentCommandDocument.CreateElement("camera");
                    
                    // The camera element holds a single id, so the first carrousselItem's id
                    // stands for the whole carroussel. This needs at least one carrousselItem
                    // under the viewItem.
                    camera.SetAttribute("id", carroussels[0].Attributes["id"].InnerText);
                    camera.SetAttribute("name", cameraname);
                    // ReplaceChild puts the new element at the old viewItem's position, so the
                    // tile order inside matrixcommand is kept.
                    matrixCommandNode.ReplaceChild(camera, itemNode);
                }
            }
            return currentCommandDocument;
        }
        #endregion Reading from file

        #region Writing to configuration file
        /// <summary>
        /// Builds the whole document from scratch on each call, so the stored setting reflects only
        /// commandItem's current ViewItems. Locking on commandItem keeps this from running at the
        /// same time as other code that locks the same object.
        /// </summary>
        public static void writeToFile(LiveViewingCommandItem commandItem)
        {
            lock (commandItem)
            {
                XmlDocument xmlCommandDocument = new XmlDocument();
                XmlNode xmlDeclaration =
                    xmlCommandDocument.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                // The declaration is appended before the root element, because XML requires it to
                // come first.
                xmlCommandDocument.AppendChild(xmlDeclaration);
                XmlElement videowallcommandNode = xmlCommandDocument.CreateElement("videowallcommand");
                xmlCommandDocument.AppendChild(videowallcommandNode);

                //Create and append the <systeminit request="live" />
                XmlElement systeminitRequestNode = xmlCommandDocument.CreateElement("systeminit");
                systeminitRequestNode.SetAttribute("request", "live");
                videowallcommandNode.AppendChild(systeminitRequestNode);

                //Create and append the <matrixcommand />
                XmlElement matrixCommandNode = xmlCommandDocument.CreateElement("matrixcommand");
                // videolayout and viewname are the only layout-wide values written; everything
                // else below is per tile.
                matrixCommandNode.SetAttribute("videolayout", commandItem.VideoLayoutId.ToString());
                matrixCommandNode.SetAttribute("viewname", commandItem.ViewName);
                
                //Create and append the <viewItem />
                foreach (object item in commandItem.ViewItems)
                {
                    // Types are matched exactly with GetType, so a subclass of a viewer type
                    // matches no branch. Items of any other type write no viewItem at all.
                    if (item.GetType() == typeof(CameraViewer))
                    {
                        XmlElement viewItem = xmlCommandDocument.CreateElement("viewItem");
                        viewItem.SetAttribute("type", "camera");

                        viewItem.SetAttribute("id", ((CameraViewer)item).CameraId.ToString());
                        viewItem.SetAttribute("name", ((CameraViewer)item).CameraName.ToString());
                        viewItem.SetAttribute("index", ((CameraViewer)item).DisplayIndex.ToString());
                        // Audio is stored as 1 when HasAudio is true and as 0 otherwise, not as
                        // True or False.
                        String hasaudio = "0";
                        if (((CameraViewer)item).HasAudio)
                        {
                            hasaudio = "1";
                        }

                        viewItem.SetAttribute("audio", hasaudio);
                        viewItem.SetAttribute("quality", ((CameraViewer)item).Quality.ToString());

                        // Each label color is split into separate A, R, G and B attributes, so a
                        // reader has to rebuild the color from four numbers.
                        viewItem.SetAttribute("labeltext", ((CameraViewer)item).Label.LabelText);
                        viewItem.SetAttribute("labelfsize", ((CameraViewer)item).Label.FontSize.ToString());
                        viewItem.SetAttribute("labelftype", ((CameraViewer)item).Label.FontType);
                        viewItem.SetAttribute("labelfstyle", ((CameraViewer)item).Label.FontStyleString);
                        viewItem.SetAttribute("labelposx", ((CameraViewer)item).Label.LabelPosition.X.ToString());
                        viewItem.SetAttribute("labelposy", ((CameraViewer)item).Label.LabelPosition.Y.ToString());
                        viewItem.SetAttribute("labelwidth", ((CameraViewer)item).Label.LabelSize.Width.ToString());
                        viewItem.SetAttribute("labelheight", ((CameraViewer)item).Label.LabelSize.Height.ToString());
                        viewItem.SetAttribute("labelfgca", ((CameraViewer)item).Label.Forcolor.A.ToString());
                        viewItem.SetAttribute("labelfgcr", ((CameraViewer)item).Label.Forcolor.R.ToString());
                        viewItem.SetAttribute("labelfgcg", ((CameraViewer)item).Label.Forcolor.G.ToString());
                        viewItem.SetAttribute("labelfgcb", ((CameraViewer)item).Label.Forcolor.B.ToString());
                        viewItem.SetAttribute("labelbgca", ((CameraViewer)item).Label.LabelBackcolor.A.ToString());
                        viewItem.SetAttribute("labelbgcr", ((CameraViewer)item).Label.LabelBackcolor.R.ToString());
                        viewItem.SetAttribute("labelbgcg", ((CameraViewer)item).Label.LabelBackcolor.G.ToString());
                        viewItem.SetAttribute("labelbgcb", ((CameraViewer)item).Label.LabelBackcolor.B.ToString());
                        
                        matrixCommandNode.AppendChild(viewItem);

                    }
                    else if (item.GetType() == typeof(CarrousselViewer))
                    {
                        XmlElement viewItem = xmlCommandDocument.CreateElement("viewItem");
                        viewItem.SetAttribute("type", "carroussel");



                        // Each camera in the carroussel becomes a carrousselItem child carrying
                        // its id, its name and MsTimeToShow as time. Unlike camera tiles, a
                        // carroussel gets no index or label attributes.
                        foreach (CarrousselItem carrousselItem in ((CarrousselViewer)item).CarrousselItems)
                        {
                            XmlElement camItem = xmlCommandDocument.CreateElement("carrousselItem");
                            camItem.SetAttribute("id", carrousselItem.CameraId.ToString());
                            camItem.SetAttribute("name", carrousselItem.CameraName.ToString());
                            camItem.SetAttribute("time", carrousselItem.MsTimeToShow.ToString());
                            viewItem.AppendChild(camItem);
                        }

                        matrixCommandNode.AppendChild(viewItem);
                    }
                    else if (item.GetType() == typeof(EmptyLabelViewer))
                    {

                        //Add empty label extra information
                        //<videowallcommand><matrixcommand><viewItem type="label">
                        XmlElement viewItem = xmlCommandDocument.CreateElement("viewItem");
                        // Label tiles repeat the label attributes used for cameras and add back
                        // and border colors, again split into A, R, G and B.
                        viewItem.SetAttribute("type", "label");

                        // NEED this to be able to using the position for SmartX
                        viewItem.SetAttribute("index", ((EmptyLabelViewer)item).DisplayIndex.ToString());

                        // Label layout
                        viewItem.SetAttribute("labeltext", ((EmptyLabelViewer)item).Label.LabelText);
                        viewItem.SetAttribute("labelfsize", ((EmptyLabelViewer)item).Label.FontSize.ToString());
                        viewItem.SetAttribute("labelftype", ((EmptyLabelViewer)item).Label.FontType);
                        viewItem.SetAttribute("labelfstyle", ((EmptyLabelViewer)item).Label.FontStyleString);
                        viewItem.SetAttribute("labelposx", ((EmptyLabelViewer)item).Label.LabelPosition.X.ToString());
                        viewItem.SetAttribute("labelposy", ((EmptyLabelViewer)item).Label.LabelPosition.Y.ToString());
                        viewItem.SetAttribute("labelwidth", ((EmptyLabelViewer)item).Label.LabelSize.Width.ToString());
                        viewItem.SetAttribute("labelheight", ((EmptyLabelViewer)item).Label.LabelSize.Height.ToString());
                        viewItem.SetAttribute("labelfgca", ((EmptyLabelViewer)item).Label.Forcolor.A.ToString());
                        viewItem.SetAttribute("labelfgcr", ((EmptyLabelViewer)item).Label.Forcolor.R.ToString());
                        viewItem.SetAttribute("labelfgcg", ((EmptyLabelViewer)item).Label.Forcolor.G.ToString());
                        viewItem.SetAttribute("labelfgcb", ((EmptyLabelViewer)item).Label.Forcolor.B.ToString());
                        viewItem.SetAttribute("labelbgca", ((EmptyLabelViewer)item).Label.LabelBackcolor.A.ToString());
                        viewItem.SetAttribute("labelbgcr", ((EmptyLabelViewer)item).Label.LabelBackcolor.R.ToString());
                        viewItem.SetAttribute("labelbgcg", ((EmptyLabelViewer)item).Label.LabelBackcolor.G.ToString());
                        viewItem.SetAttribute("labelbgcb", ((EmptyLabelViewer)item).Label.LabelBackcolor.B.ToString());

                        viewItem.SetAttribute("backca", ((EmptyLabelViewer)item).Backcolor.A.ToString());
                        viewItem.SetAttribute("backcr", ((EmptyLabelViewer)item).Backcolor.R.ToString());
                        viewItem.SetAttribute("backcg", ((EmptyLabelViewer)item).Backcolor.G.ToString());
                        viewItem.SetAttribute("backcb", ((EmptyLabelViewer)item).Backcolor.B.ToString());

                        viewItem.SetAttribute("borderca", ((EmptyLabelViewer)item).Bordercolor.A.ToString());
                        viewItem.SetAttribute("bordercr", ((EmptyLabelViewer)item).Bordercolor.R.ToString());
                        viewItem.SetAttribute("bordercg", ((EmptyLabelViewer)item).Bordercolor.G.ToString());
                        viewItem.SetAttribute("bordercb", ((EmptyLabelViewer)item).Bordercolor.B.ToString());

                        // The image address and layout are written only when the tile names an
                        // image, so a reader has to treat both attributes as optional.
                        if (!((EmptyLabelViewer)item).BackImageUrl.Equals(string.Empty))
                        {
                            viewItem.SetAttribute("backimage", ((EmptyLabelViewer)item).BackImageUrl);
                            viewItem.SetAttribute("backimagelayout", ((EmptyLabelViewer)item).BackImageLayoutString);
                        }

                        // <videowallcommand><matrixcommand>
                        matrixCommandNode.AppendChild(viewItem);
                    }
                    else if (item.GetType() == typeof(HtmlViewer))
                    {
                        //Add HTML extra information
                        //<videowallcommand><matrixcommand><viewItem type="html">
                        XmlElement viewItem = xmlCommandDocument.CreateElement("viewItem");
                        // HTML tiles store only index, the Label value as labeltext and the
                        // address as websiteurl.
                        viewItem.SetAttribute("type", "html");
                        
                        // NEED this to be able to using the position for SmartX
                        viewItem.SetAttribute("index", ((HtmlViewer)item).DisplayIndex.ToString());

                        // Copy HTML viewer layout
                        viewItem.SetAttribute("labeltext", ((HtmlViewer)item).Label);
                        viewItem.SetAttribute("websiteurl", ((HtmlViewer)item).HttpUrlAddress);

                        // <videowallcommand><matrixcommand>
                        matrixCommandNode.AppendChild(viewItem);
                    }
                }

                // matrixcommand is attached to the root only after all its viewItems are added and
                // after systeminit, so it becomes the second child.
                videowallcommandNode.AppendChild(matrixCommandNode);


                // OuterXml includes the declaration. Save persists the setting, so
                // getCurrentDisplayedXmlFromFile finds this layout on the next run as well as in
                // this one.
                Properties.Settings.Default.CurrentDisplayed = xmlCommandDocument.OuterXml;
                Properties.Settings.Default.Save();
            }
        }
        #endregion Writing to configuration file
    }
}
