/*
 * Loads the view layouts defined on the management server into one shared list, created on first
 * use, and builds an automatic grid layout for a given camera count. The first read of Instance
 * runs the private constructor. It reads every layout of every layout group, parses each
 * definition XML into a display name, an icon and cell rectangles, and wraps the result in a
 * CustomViewLayout. ConstructIconForLayout and convertRectangle treat rectangles as lying in a
 * 1000 by 1000 space, which is the space getAutoCalculatedLayout fills. CustomViewLayout carries
 * one layout and can write it out as a viewlayout XML fragment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.ConfigurationItems;
using System.Drawing.Drawing2D;
using System.IO;

namespace QuadeVik.SmartRCController.ControlItems.Layout
{
    public class ViewLayoutsConfiguration
    {
        #region Singleton Management

        /// <summary>
        /// Created on the first read of Instance and kept in a static field from then on. The list
        /// is filled at that moment, and this class never refills it, since GetAllViewLayouts is
        /// private and only the constructor calls it.
        /// </summary>
        private static ViewLayoutsConfiguration instance;
        /// <summary>
        /// Filled by GetAllViewLayouts. The AllLayouts setter can replace it, and
        /// getCustomLayoutById searches whichever list is current.
        /// </summary>
        private List<CustomViewLayout> allLayouts = new List<CustomViewLayout>();

        /// <summary>
        /// Private, so instances come only through Instance. Constructing one queries the server
        /// synchronously.
        /// </summary>
        private ViewLayoutsConfiguration()
        {
            GetAllViewLayouts();
        }

        /// <summary>
        /// Creates the instance on first access, so the server query runs inside whichever caller
        /// touches Instance first.
        /// </summary>
        public static ViewLayoutsConfiguration Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ViewLayoutsConfiguration();
                }

                return instance;
            }
        }
        #endregion Singleton Management

        public List<CustomViewLayout> AllLayouts
        {
            get
            {
                return allLayouts;
            }

            set
            {
                allLayouts = value;
            }
        }

        #region Custom Layout

        /// <summary>
        /// Linear search that returns the first layout whose Id equals layoutId, or null when none
        /// matches. The result of getAutoCalculatedLayout, with its Guid.Empty id, is not part of
        /// this list.
        /// </summary>
        public CustomViewLayout getCustomLayoutById(Guid layoutId)
        {
            foreach (CustomViewLayout viewLayout in allLayouts)
            {
                if (layoutId.Equals(viewLayout.Id))
                {
                    return viewLayout;
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds allLayouts from the master site's management server, walking each layout group
        /// and each layout in it. A layout is skipped by the empty catch when its definition can't
        /// be read or parsed: for example a missing DefinitionXml, no ViewLayout root, no
        /// ViewLayoutIcon element, bad base64 or a malformed id. The list therefore holds only
        /// layouts that got as far as the Add.
        /// </summary>
        private void GetAllViewLayouts()
        {
            // Cleared first so that a repeated call does not duplicate entries.
            allLayouts.Clear();

            LayoutGroupFolder layoutGroupFolder = new ManagementServer(EnvironmentManager.Instance.MasterSite.ServerId).LayoutGroupFolder;
            foreach (LayoutGroup layoutGroup in layoutGroupFolder.LayoutGroups)
            {
                foreach (VideoOS.Platform.ConfigurationItems.Layout layout in layoutGroup.LayoutFolder.Layouts)
                {
                    try
                    {
                        string xml = ((VideoOS.Platform.ConfigurationItems.IConfigurationChildItem)layout).GetProperty("DefinitionXml");
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(xml);

                        XmlNode viewLayout = doc.SelectSingleNode("ViewLayout");
                        // The icon is stored as base64 text inside the ViewLayoutIcon element.
                        Image icon = Base64ToImage(viewLayout.SelectSingleNode("ViewLayoutIcon").InnerText);
                        // Never throws for a bad item list. It returns whatever cells parsed
                        // before the first failure, so a layout can load with fewer cells than it
                        // defines.
                        Rectangle[] rectArr = parseRectsFromXml(viewLayout.SelectSingleNode("ViewItems"));
                        String layoutName = ((VideoOS.Platform.ConfigurationItems.IConfigurationChildItem)layout).DisplayName;
                        // The configuration item's Id is a string and is parsed into a Guid here.
                        // A malformed id throws, and this layout is skipped.
                        this.allLayouts.Add(new CustomViewLayout(layoutName, icon, new Guid(layout.Id), rectArr));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reads each ViewItem's Position X/Y and Size Width/Height as integers. The first missing
        /// node or non-integer value stops parsing, and the rectangles gathered so far are
        /// returned. A null viewItemsNode yields an empty array.
        /// </summary>
        private static Rectangle[] parseRectsFromXml(XmlNode viewItemsNode)
        {
            List<Rectangle> rectangles = new List<Rectangle>();
            try
            {
                XmlNodeList nodes = viewItemsNode.SelectNodes("ViewItem");
                foreach (XmlNode node in nodes)
                {
                    XmlNode position = node.SelectSingleNode("Position");
                    string XPos = position.SelectSingleNode("X").InnerText;
                    string YPos = position.SelectSingleNode("Y").InnerText;
                    XmlNode size = node.SelectSingleNode("Size");
                    string width = size.SelectSingleNode("Width").InnerText;
                    string height = size.SelectSingleNode("Height").InnerText;
                    rectangles.Add(new Rectangle(Int32.Parse(XPos), Int32.Parse(YPos), Int32.Parse(width), Int32.Parse(height)));
                }
            }
            catch (Exception)
            {
            }

            return rectangles.ToArray();
        }

        /// <summary>
        /// Decodes the base64 text and copies the decoded image into a new Bitmap before the stream
        /// and the stream-backed image are disposed, because an image created from a stream needs
        /// that stream open for its whole lifetime. Invalid base64 or image data throws to the
        /// caller.
        /// </summary>
        private static Image Base64ToImage(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);
            using (var ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                using (Image streamImage = Image.FromStream(ms, true))
                {
                    return new Bitmap(streamImage);
                }
            }
        }

        #endregion Custom Layout


        #region Auto Layout

        /// <summary>
        /// Picks the smallest square grid that fits cameraCount, then drops one row if the
        /// remaining rows still hold every camera. The loop finds the first perfect square at or
        /// above cameraCount. For 5 it tries 5, 6, 7 and 8 and stops at 9, giving 3x3; since 3*2 =
        /// 6 &gt;= 5, the grid becomes 3 wide by 2 high. For 4 it stays 2x2, and for 1 it is a
        /// single 1000x1000 cell.
        /// </summary>
        public static CustomViewLayout getAutoCalculatedLayout(int cameraCount)
        {
            Rectangle[] rect = null;
            try
            {
                double doubleSqrt = 1;
                int newCount = cameraCount;
                if (cameraCount > 1)
                {
                    do
                    {
                        doubleSqrt = Math.Sqrt(newCount);
                        newCount++;
                    }
                    while (doubleSqrt != (int)doubleSqrt);
                }

                int width = (int)doubleSqrt;
                int height = (int)doubleSqrt;
                // For 0 cameras, 1*0 >= 0 holds and height becomes 0. The division below then
                // throws, and the caught exception leaves rect as the empty array already
                // assigned. For 2 cameras, 2x2 shrinks to 2x1, giving two 500x500 cells starting
                // at y = 250.
                bool remove = width * (height - 1) >= cameraCount;
                if (remove)
                    height--;

                // Cells are filled row by row and can outnumber the cameras: 5 cameras get the 6
                // cells of a 3x2 grid.
                rect = new Rectangle[width * height];

                const int defaultWidth = 1000;
                const int defaultHeight = 1000;

                // Integer division, so 1000 / 3 gives 333 and the last column ends at 999 rather
                // than 1000.
                var correctedWidth = defaultWidth / width;
                var correctedHeight = defaultHeight / height;

                var pos = 0;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Point startPoint = new Point(x * correctedWidth, y * correctedHeight);
                        Size size = new Size(correctedWidth, correctedHeight);

                        // Only when there are fewer rows than columns: cells become square, rows
                        // stack without gaps and all move down by half the spare height. For 3x2, cells
                        // of 333x500 become 333x333 and plus = 2*500 - 2*333 = 334. Row 0 then
                        // starts at 167 and row 1 at 500, ending at 833.
                        if (correctedHeight > correctedWidth)
                        {
                            var plus = height * correctedHeight - correctedWidth * height;
                            size.Height = correctedWidth;
                            startPoint.Y = y * correctedWidth + plus / 2;
                        }
                        rect[pos] = new Rectangle(startPoint, size);
                        pos++;
                    }
                }
            }
            catch (Exception)
            {
            }

            // The auto layout always carries Guid.Empty as its id and the name "Auto layout". Its
            // icon is built from the same rectangles.
            return new CustomViewLayout("Auto layout", ConstructIconForLayout(new List<Rectangle>(rect), true), Guid.Empty, rect);
        }

        /// <summary>
        /// Draws a preview on a 128x128 canvas, then shrinks the canvas to 32x32. The preview is a
        /// 127x74 light-blue panel with a thick black frame, every rectangle scaled from the
        /// 1000-unit space onto 128x74 and outlined, and a red "A" near the middle. The panel is
        /// placed at y = 27, leaving 27 pixels above and below it. An empty list gives just the
        /// framed panel.
        /// </summary>
        public static Image ConstructIconForLayout(List<Rectangle> rectangles, bool autoCalc)
        {
            Bitmap bitmap = null;
            Bitmap bmp = new Bitmap(128, 128);
            using (Graphics graph = Graphics.FromImage(bmp))
            {
                Bitmap backgroundmap = new Bitmap(127, 74);
                using (Graphics graph2 = Graphics.FromImage(backgroundmap))
                {
                    graph2.SmoothingMode = SmoothingMode.AntiAlias;
                    graph2.FillRectangle(brush: Brushes.LightBlue, rect: new Rectangle(0, 0, 127, 73));
                    using (Pen pen = new Pen(Color.Black, 8f))
                    {
                        // The 8-pixel pen is centred on the edge, so only its inner half lands
                        // inside the 127x74 bitmap and forms the frame.
                        graph2.DrawRectangle(pen, new Rectangle(0, 0, 128, 74));
                        foreach (Rectangle rect in rectangles)
                        {
                            var newRec = convertRectangle(rect, new Size(128, 74));
                            graph2.DrawRectangle(pen, newRec.X, newRec.Y, newRec.Width, newRec.Height);
                        }
                    }

                    graph2.DrawString("A", SystemFonts.DefaultFont, Brushes.Red, new Point(60, 35));
                }

                graph.DrawImage(backgroundmap, new Point(0, 27));
            }

            // Scaling 128 down to 32 quarters every dimension, so the 8-pixel outlines end up
            // about 2 pixels wide.
            bitmap = new Bitmap(bmp, 32, 32);
            return bitmap;
        }

        /// <summary>
        /// Maps a rectangle from the 1000x1000 space onto size using one factor per axis. With size
        /// 128x74, a cell at (500, 0) sized 500x1000 becomes (64, 0) sized 64x74.
        /// </summary>
        private static RectangleF convertRectangle(Rectangle rect, Size size)
        {
            var retValue = new RectangleF();
            float wFactor = size.Width / 1000.0f;
            float hFactor = size.Height / 1000.0f;
            retValue.X = rect.X * wFactor;
            retValue.Y = rect.Y * hFactor;
            retValue.Width = rect.Width * wFactor;
            retValue.Height = rect.Height * hFactor;

            return retValue;
        }

        #endregion Auto Layout
    }

    /// <summary>
    /// A layout held in plain fields (name, icon, id and cell rectangles), each of which stays
    /// settable after construction.
    /// </summary>
    public class CustomViewLayout : ViewLayout
    {
        private string _DisplayName;
        private Image _Icon;
        private Guid _Id;
        private Rectangle[] _rectangle;

        /// <summary>
        /// A null icon is replaced by one drawn from rect, so rect must not be null in that case.
        /// </summary>
        public CustomViewLayout(string name, Image icon, Guid id, Rectangle[] rect)
        {
            if (icon == null)
            {
                icon = ViewLayoutsConfiguration.ConstructIconForLayout(new List<Rectangle>(rect), true);
            }
            _DisplayName = name;
            _Icon = icon;
            _Id = id;
            _rectangle = rect;
        }

        public override string DisplayName
        {
            get
            {
                return _DisplayName;
            }

            set
            {
                _DisplayName = value;
            }
        }

        public override string ToString()
        {
            return _DisplayName;
        }

        public override Image Icon
        {
            get
            {
                return _Icon;
            }

            set
            {
                _Icon = value;
            }
        }

        public override Guid Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
            }
        }

        public override Rectangle[] Rectangles
        {
            get
            {
                return _rectangle;
            }

            set
            {
                _rectangle = value;
            }
        }

        /// <summary>
        /// Writes one tab-indented viewlayout element, with the escaped display name and the id as
        /// attributes, and one rect child per cell giving x, y, w and h, each on its own line. For
        /// one full cell in a layout named A&amp;B, the lines are the opening tag with
        /// name="A&amp;amp;B", a rect with x="0" y="0" w="1000" h="1000", and the closing tag.
        /// Rectangles must not be null.
        /// </summary>
        public string LayoutXmlString()
        {
            System.Text.StringBuilder layoutXmlString = new System.Text.StringBuilder();
            layoutXmlString.AppendLine("\t<viewlayout name=\"" + System.Security.SecurityElement.Escape(_DisplayName) + "\" guid=\"" + Id.ToString() + "\">");
            foreach (Rectangle rect in Rectangles)
            {
                layoutXmlString.AppendLine("\t\t<rect x=\"" + rect.X.ToString() + "\" y=\"" + rect.Y.ToString() + "\" w=\"" + rect.Width.ToString() + "\" h=\"" + rect.Height.ToString() + "\" />");
            }
            layoutXmlString.AppendLine("\t</viewlayout>");
            return layoutXmlString.ToString();
        }

        /// <summary>
        /// Re-indents an XML string by loading it into an XmlDocument, writing it through an
        /// indented writer into memory and reading the text back. Malformed input yields an empty
        /// string, and errors while closing the writer or stream are ignored.
        /// </summary>
        public static string PrintXML(string XML)
        {
            string result = "";

            MemoryStream mStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(mStream, System.Text.Encoding.Unicode);
            XmlDocument document = new XmlDocument();

            try
            {
                // Load the XmlDocument with the XML.
                document.LoadXml(XML);

                writer.Formatting = System.Xml.Formatting.Indented;

                // Write the XML into a formatting XmlTextWriter
                document.WriteContentTo(writer);
                writer.Flush();
                mStream.Flush();

                // Have to rewind the MemoryStream in order to read
                // its contents.
                mStream.Position = 0;

                // Read MemoryStream contents into a StreamReader.
                StreamReader sReader = new StreamReader(mStream);

                // Extract the text from the StreamReader.
                result = sReader.ReadToEnd();
            }
            catch (XmlException)
            {
            }
            try
            {
                mStream.Close();
                writer.Close();
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
