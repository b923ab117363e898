/*
 * Turns an XML layout configuration into a list of CustomLayout objects. Both getLayoutsFromXml
 * overloads walk the same structure: VideoLayout elements under the VideoWallLayouts root, each
 * with id, name, count and aspect attributes and rect children carrying posx, posy, width and
 * height. One overload loads a file from a path first, and the other takes an already loaded
 * XmlDocument. Any exception ends parsing, and the caller gets the layouts completed so far
 * instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

namespace SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts
{
    /// <summary>
    /// Reads XML configuration file and parses Layout Information to a list of CustomLayouts
    /// </summary>
    class LayoutReader
    {

        /// <summary>
        /// Parses XML file and creates list of custom layouts
        /// </summary>
        /// <param name="configPath">Configuration file path</param>
        /// <returns>List of custom layouts</returns>
        public static List<CustomLayout> getLayoutsFromXml(string configPath)
        {
            List<CustomLayout> result = new List<CustomLayout>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file refers
            // to.
            doc.XmlResolver = null;
            try
            {
                // A missing file or malformed XML throws here, so the method returns an empty
                // list.
                doc.Load(configPath);
                // If the root element is absent, rootNode is null and the next line throws. That
                // is caught, and the result is an empty list.
                XmlNode rootNode = doc.SelectSingleNode("VideoWallLayouts");
                XmlNodeList nodeList = rootNode.SelectNodes("VideoLayout");

                foreach (XmlNode node in nodeList)
                {
                    // A missing attribute makes the indexer yield null and throws, and a
                    // non-numeric value throws in int.Parse. Either way parsing stops and only the
                    // earlier layouts are kept.
                    int id = int.Parse(node.Attributes["id"].InnerText);
                    string layoutName = node.Attributes["name"].InnerText;
                    // The count is stored as read and never compared with the number of rect
                    // children.
                    int count = int.Parse(node.Attributes["count"].InnerText);
                    int aspect = int.Parse(node.Attributes["aspect"].InnerText);

                    XmlNodeList rectList = node.SelectNodes("rect");
                    // The array is sized to the rect children found. A layout with no rect
                    // elements gets an empty array.
                    Rectangle[] rectangles = new Rectangle[rectList.Count];

                    int rectCount = 0;
                    foreach (XmlNode rectNode in rectList)
                    {
                        int posx = int.Parse(rectNode.Attributes["posx"].InnerText);
                        int posy = int.Parse(rectNode.Attributes["posy"].InnerText);

                        int width = int.Parse(rectNode.Attributes["width"].InnerText);
                        int height = int.Parse(rectNode.Attributes["height"].InnerText);

                        // Attributes map to Rectangle(x, y, width, height) in that order.
                        rectangles[rectCount] = new Rectangle(posx, posy, width, height);
                        rectCount++;
                    }

                    // A layout is added only after all its rectangles parse, so the list never
                    // holds a half-read layout.
                    result.Add(new CustomLayout(id, layoutName, count, aspect, rectangles));
                }
            }
            catch (Exception)
            {                
                // Returns whatever layouts were fully parsed before the failure.
                return result;
            }

            return result;
        }

        /// <summary>
        /// Parses XML Document and creates list of custom layouts
        /// </summary>
        /// <param name="doc">Configuration XML Document</param>
        /// <returns>List of custom layouts</returns>
        public static List<CustomLayout> getLayoutsFromXml(XmlDocument doc)
        {
            // This overload parses exactly as the path overload does, but skips loading and
            // resolver setup.
            List<CustomLayout> result = new List<CustomLayout>();

            try
            {                
                // A null doc or a missing root throws here, and the method returns an empty list.
                XmlNode rootNode = doc.SelectSingleNode("VideoWallLayouts");
                XmlNodeList nodeList = rootNode.SelectNodes("VideoLayout");

                foreach (XmlNode node in nodeList)
                {
                    int id = int.Parse(node.Attributes["id"].InnerText);
                    string layoutName = node.Attributes["name"].InnerText;
                    int count = int.Parse(node.Attributes["count"].InnerText);
                    int aspect = int.Parse(node.Attributes["aspect"].InnerText);

                    // Only direct rect children of this VideoLayout are read.
                    XmlNodeList rectList = node.SelectNodes("rect");
                    Rectangle[] rectangles = new Rectangle[rectList.Count];

                    int rectCount = 0;
                    foreach (XmlNode rectNode in rectList)
                    {
                        int posx = int.Parse(rectNode.Attributes["posx"].InnerText);
                        int posy = int.Parse(rectNode.Attributes["posy"].InnerText);

                        int width = int.Parse(rectNode.Attributes["width"].InnerText);
                        int height = int.Parse(rectNode.Attributes["height"].InnerText);

                        rectangles[rectCount] = new Rectangle(posx, posy, width, height);
                        rectCount++;
                    }

                    // As above, a layout is appended only after all its rectangles parsed.
                    result.Add(new CustomLayout(id, layoutName, count, aspect, rectangles));
                }
            }
            catch (Exception)
            {
                // Layouts parsed before the failing element are returned, and the rest are
                // dropped.
                return result;
            }

            return result;
        }

    }
}
