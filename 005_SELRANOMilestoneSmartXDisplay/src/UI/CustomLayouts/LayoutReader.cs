/*
 * Reads custom video-wall layouts from an XML file whose path comes from the
 * LayoutConfigurationPath setting, or from Configuration/VideoLayouts.xml under the startup
 * folder. getLayoutsFromXml turns each VideoLayout element and its rect children into a
 * CustomLayout, and getLayoutXmlFromFile returns the raw document instead. CustomLayout holds an
 * id, name, camera count, aspect and screen rectangles. Its getAutoCalculatedLayout builds a
 * near-square grid on a 1000x750 canvas.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts
{
    public class LayoutReader
    {
        /// <summary>
        /// Load errors are swallowed, so a missing or malformed file yields an empty XmlDocument
        /// with no root element instead of an exception.
        /// </summary>
        public static XmlDocument getLayoutXmlFromFile()
        {
            string layoutConfigPath = getConfigPath();

            XmlDocument layoutsConfiguration = new XmlDocument();
            try
            {
                layoutsConfiguration.Load(layoutConfigPath);
            }
            catch (Exception) { }

            return layoutsConfiguration;
        }

        private static string getConfigPath()
        {
            string layoutConfigPath = Properties.Settings.Default.LayoutConfigurationPath;
            // A setting that begins with "Default" or is empty selects the file shipped beside the
            // executable.
            if (layoutConfigPath.StartsWith("Default") || layoutConfigPath.Equals(string.Empty))
            {
                layoutConfigPath = System.Windows.Forms.Application.StartupPath + @"/Configuration/VideoLayouts.xml";
            }

            return layoutConfigPath;
        }

        /// <summary>
        /// The count attribute is stored as given and is not checked against the number of rect
        /// children.
        /// </summary>
        public static List<CustomLayout> getLayoutsFromXml()
        {
            string layoutConfigPath = getConfigPath();

            List<CustomLayout> layouts = new List<CustomLayout>();

            XmlDocument layoutsConfiguration = new XmlDocument();
            // Any failure ends parsing, whether a missing file, root or attribute, or a
            // non-integer value. Layouts finished before it are still returned; the failing one
            // and all after it are dropped.
            try
            {
                layoutsConfiguration.Load(layoutConfigPath);
                XmlNodeList videoLayouts = layoutsConfiguration.SelectSingleNode("VideoWallLayouts").SelectNodes("VideoLayout");
                foreach (XmlNode layout in videoLayouts)
                {

                    int id = Int32.Parse(layout.Attributes["id"].InnerText);
                    string name = layout.Attributes["name"].InnerText;
                    int count = Int32.Parse(layout.Attributes["count"].InnerText);
                    int aspect = Int32.Parse(layout.Attributes["aspect"].InnerText);

                    XmlNodeList rectangles = layout.SelectNodes("rect");
                    System.Drawing.Rectangle[] drawingRectangles = new System.Drawing.Rectangle[rectangles.Count];
                    int i = 0;
                    foreach (XmlNode rect in rectangles)
                    {
                        int posx = Int32.Parse(rect.Attributes["posx"].InnerText);
                        int posy = Int32.Parse(rect.Attributes["posy"].InnerText);
                        int width = Int32.Parse(rect.Attributes["width"].InnerText);
                        int height = Int32.Parse(rect.Attributes["height"].InnerText);
                        drawingRectangles[i] = new System.Drawing.Rectangle(posx, posy, width, height);
                        i++;
                    }
                    layouts.Add(new CustomLayout(id, name, count, aspect, drawingRectangles));
                }
            }
            catch (Exception) { return layouts; }
            return layouts;
        }
    }

    public class CustomLayout
    {
        private int _id;
        private string _layoutName;
        private int _cameraCount;
        private int _aspect;
        private System.Drawing.Rectangle[] _rectangles;

        public CustomLayout(int id, string layoutName, int cameraCount, int aspect, System.Drawing.Rectangle[] rectangles)
        {
            _id = id;
            _layoutName = layoutName;
            _cameraCount = cameraCount;
            _aspect = aspect;
            _rectangles = rectangles;
        }

        public int ID { get { return _id; } set { _id = value; } }

        public string LayoutName { get { return _layoutName; } set { _layoutName = value; } }

        public int CameraCount { get { return _cameraCount; } set { _cameraCount = value; } }

        public int Aspect { get { return _aspect; } set { _aspect = value; } }

        public System.Drawing.Rectangle[] Rectangles { get { return _rectangles; } set { _rectangles = value; } }

        /// <summary>
        /// The do-while raises aCount until its square root is whole, so firstSqrt is the side of
        /// the smallest square grid with room for cameraCount cells. For 5 cameras it tests 5, 6, 7
        /// and 8 and stops at 9, giving 3.
        /// </summary>
        public static CustomLayout getAutoCalculatedLayout(int cameraCount)
        {
            System.Drawing.Rectangle[] rectangles = new System.Drawing.Rectangle[cameraCount];
            try
            {
                double firstSqrt = 1.0;
                int aCount = cameraCount;

                if (cameraCount > 1)
                {
                    do
                    {
                        firstSqrt = Math.Sqrt(aCount);
                        aCount++;
                    }
                    while (firstSqrt != (int)firstSqrt);
                }

                int x = (int)firstSqrt;
                int y = (int)firstSqrt;
                // A row is dropped when one fewer row still fits every camera. For 5 cameras,
                // 3*2=6 >= 5, so the grid is 3 columns by 2 rows, each cell 333x375.
                if (x * (y - 1) >= cameraCount)
                {
                    y--; // you can only decrease y. because the aspect ratio is 4:3
                }

                int width = 1000;
                int height = 750;

                // For 0 cameras y has fallen to 0 here, so this division throws and the caught
                // layout keeps an empty rectangle array.
                int elementWidth = width / x;
                int elementHeight = height / y;

                // Cells are filled row by row, left to right. When x*y exceeds cameraCount, as
                // with 6 cells for 5 cameras, the write past the array throws and the catch ends
                // the fill with every slot already set.
                int rectanglesIndex = 0;
                for (int i = 0; i < y; i++)
                {
                    for (int j = 0; j < x; j++)
                    {
                        rectangles[rectanglesIndex] = new System.Drawing.Rectangle(j * elementWidth, i * elementHeight, elementWidth, elementHeight);
                        rectanglesIndex++;
                    }
                }
            }
            catch (Exception) { }
            return new CustomLayout(-1, "auto layout", cameraCount, 4, rectangles);
        }
    }
}
