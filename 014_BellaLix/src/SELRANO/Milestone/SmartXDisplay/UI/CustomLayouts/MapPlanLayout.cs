/*
 * Describes video wall layouts as sets of rectangles, built either from XML or by a square-grid
 * calculation. CustomLayout holds a layout's id, name, camera count, aspect value and rectangles,
 * and its static getAutoCalculatedLayout fits a camera count into a grid on a 1000 by 1000 area.
 * LayoutReader parses a VideoWallLayouts root whose VideoLayout elements carry id, name, count and
 * aspect attributes and rect children with posx, posy, width and height. A parse failure ends
 * reading early and returns the layouts read so far.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts
{
    public class CustomLayout
    {
        private int _id;
        private string _layoutName;
        private int _cameraCount;
        private int _aspect;
        private System.Drawing.Rectangle[] _rectangles;

        /// <summary>
        /// Stores the values as given; the number of rectangles is not checked against cameraCount.
        /// </summary>
        public CustomLayout(int id, string layoutName, int cameraCount, int aspect, System.Drawing.Rectangle[] rectangles)
        {
            _id = id;
            _layoutName = layoutName;
            _cameraCount = cameraCount;
            _aspect = aspect;
            _rectangles = rectangles;
        }

        #region public accessors

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }

        public int CameraCount
        {
            get { return _cameraCount; }
            set { _cameraCount = value; }
        }

        public int Aspect
        {
            get { return _aspect; }
            set { _aspect = value; }
        }

        public System.Drawing.Rectangle[] Rectangles
        {
            get { return _rectangles; }
            set { _rectangles = value; }
        }
        #endregion

        #region public member functions

        /// <summary>
        /// Returns a layout with id -1, name "auto layout" and aspect 4 whose cells tile a 1000 by
        /// 1000 area. For a count of zero or less the row count drops to 0, the division by row
        /// throws and is caught, and the rectangle array is empty.
        /// </summary>
        public static CustomLayout getAutoCalculatedLayout(int cameraCount)
        {
            System.Drawing.Rectangle[] rectangles = null;
            try
            {
                double sqrt = 1.0;
                int testCount = cameraCount;
                if (cameraCount > 1)
                {
                    // Raises testCount until its square root is whole, so the grid side becomes
                    // the smallest n with n*n >= cameraCount; for 5 cameras it stops at 9, giving
                    // 3. Counts of 0 or 1 skip the loop and keep a side of 1.
                    do
                    {
                        sqrt = Math.Sqrt(testCount);
                        testCount++;
                    } while (sqrt != (int)sqrt);
                }
                int column = (int)sqrt;
                int row = (int)sqrt;
                // Drops a row when one fewer still holds every camera: for 5 cameras 3*2 = 6 >= 5
                // gives 3 columns and 2 rows, while for 4 cameras 2*1 = 2 < 4 keeps a 2 by 2 grid.
                if ((column * (row - 1)) >= cameraCount)
                    row--;
                rectangles = new System.Drawing.Rectangle[column * row];
                int width = 1000;
                int height = 1000;
                // Integer division leaves the remainder unused: with 3 columns each cell is 333
                // wide, covering 999 of the 1000 units.
                int wCount = width / column;
                int hCount = height / row;
                int index = 0;
                for (int r = 0; r < row; r++)
                {
                    for (int c = 0; c < column; c++)
                    {
                        System.Drawing.Point point = new System.Drawing.Point(c * wCount, r * hCount);
                        System.Drawing.Size size = new System.Drawing.Size(wCount, hCount);
                        // Cells taller than wide are cut to squares and the block is centred
                        // vertically: for 5 cameras cells are 333 by 500, area is 2*500 - 333*2 =
                        // 334, so the rows start at y = 167 and 500 with height 333.
                        if (hCount > wCount)
                        {
                            int area = row * hCount - wCount * row;
                            size.Height = wCount;
                            point.Y = r * wCount + area / 2;
                        }
                        rectangles[index] = new System.Drawing.Rectangle(point, size);
                        index++;
                    }
                }
            }
            catch (Exception)
            {

            }
            return new CustomLayout(-1, @"auto layout", cameraCount, 4, rectangles);
        }
        #endregion
    }

    /// <summary>
    /// Both overloads parse the same way; one first loads the document from a file path. A missing
    /// element or attribute or a non-numeric value throws and is caught, and the list built so far
    /// is returned, so the failing layout and all layouts after it are left out.
    /// </summary>
    class LayoutReader
    {
        public static List<CustomLayout> getLayoutsFromXml(String configPath)
        {
            List<CustomLayout> layouts = new List<CustomLayout>();
            XmlDocument doc = new XmlDocument();
            try
            {
                // An unreadable or malformed file throws here, and the caller gets an empty list.
                doc.Load(configPath);

                XmlNodeList layoutNodeList = doc.SelectSingleNode(@"VideoWallLayouts").SelectNodes(@"VideoLayout");
                foreach (XmlNode layoutNode in layoutNodeList)
                {
                    int id = int.Parse(layoutNode.Attributes[@"id"].InnerText);
                    String layoutName = layoutNode.Attributes[@"name"].InnerText;
                    int cameraCount = int.Parse(layoutNode.Attributes[@"count"].InnerText);
                    int aspect = int.Parse(layoutNode.Attributes[@"aspect"].InnerText);

                    XmlNodeList rectNodeList = layoutNode.SelectNodes(@"rect");
                    int index = 0;
                    // The array is sized from the rect elements found, not from the count
                    // attribute, so the two can differ.
                    System.Drawing.Rectangle[] rectangles = new System.Drawing.Rectangle[rectNodeList.Count];
                    foreach (XmlNode rectNode in rectNodeList)
                    {
                        int x = int.Parse(rectNode.Attributes[@"posx"].InnerText);
                        int y = int.Parse(rectNode.Attributes[@"posy"].InnerText);
                        int width = int.Parse(rectNode.Attributes[@"width"].InnerText);
                        int height = int.Parse(rectNode.Attributes[@"height"].InnerText);
                        rectangles[index] = new System.Drawing.Rectangle(x, y, width, height);
                        index++;
                    }
                    layouts.Add(new CustomLayout(id, layoutName, cameraCount, aspect, rectangles));
                }
            }
            catch (Exception)
            {
                return layouts;
            }
            return layouts;
        }

        /// <summary>
        /// Same parsing for a document that is already loaded; a null doc throws inside the try and
        /// gives an empty list.
        /// </summary>
        public static List<CustomLayout> getLayoutsFromXml(XmlDocument doc)
        {
            List<CustomLayout> layouts = new List<CustomLayout>();
            try
            {
                XmlNodeList layoutNodeList = doc.SelectSingleNode(@"VideoWallLayouts").SelectNodes(@"VideoLayout");
                foreach (XmlNode layoutNode in layoutNodeList)
                {
                    int id = int.Parse(layoutNode.Attributes[@"id"].InnerText);
                    String layoutName = layoutNode.Attributes[@"name"].InnerText;
                    int cameraCount = int.Parse(layoutNode.Attributes[@"count"].InnerText);
                    int aspect = int.Parse(layoutNode.Attributes[@"aspect"].InnerText);

                    XmlNodeList rectNodeList = layoutNode.SelectNodes(@"rect");
                    int index = 0;
                    System.Drawing.Rectangle[] rectangles = new System.Drawing.Rectangle[rectNodeList.Count];
                    foreach (XmlNode rectNode in rectNodeList)
                    {
                        int x = int.Parse(rectNode.Attributes[@"posx"].InnerText);
                        int y = int.Parse(rectNode.Attributes[@"posy"].InnerText);
                        int width = int.Parse(rectNode.Attributes[@"width"].InnerText);
                        int height = int.Parse(rectNode.Attributes[@"height"].InnerText);
                        rectangles[index] = new System.Drawing.Rectangle(x, y, width, height);
                        index++;
                    }
                    layouts.Add(new CustomLayout(id, layoutName, cameraCount, aspect, rectangles));
                }
            }
            catch (Exception)
            {
                return layouts;
            }
            return layouts;
        }
    }
}
