/*
 * Builds video-view layouts as grids of rectangles on a 1000 by 1000 plane, sized so that a given
 * number of cameras fits. CustomViewLayout holds a name, icon, id and rectangle array and hands
 * them out through the overridden ViewLayout properties. All three static builders pick the grid
 * the same way: the side of the smallest perfect square at or above the camera count, minus one
 * row when the remaining rows still hold every camera. GetLayoutRectangles returns only the array,
 * with an extra first entry, while the two factory methods turn the cells into squares and wrap
 * them in a layout; the helper layout gets a fixed id and an icon.
 */
using System;
using System.Drawing;
using VideoOS.Platform.Client;
using BellaLix.MIPPlugin.SmartControlRoom.Properties;

namespace BellaLix.MIPPlugin.SmartControlRoom
{
    public class CustomViewLayout : ViewLayout
    {
        private String _DisplayName = null;
        private Image _Icon = null;
        private Guid _Id;
        private Rectangle[] _rectangle = null;
        /// <summary>
        /// Id given to every layout that getHelperLayout creates.
        /// </summary>
        private static Guid HelperLayoutId = new Guid("844A7FDC-57B2-44B3-AA64-1F4C9C1C7875");

        /// <summary>
        /// Stores the arguments as given; rect is kept by reference, so changes to that array show
        /// through Rectangles.
        /// </summary>
        public CustomViewLayout(string name, Image icon, Guid id, Rectangle[] rect)
        {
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



        /// <summary>
        /// Makes the display name show wherever the object is turned into text, and gives null when
        /// no name was set.
        /// </summary>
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
        /// Returns XAXIS*YAXIS+1 rectangles: a fixed first entry, then the grid cells in row-major
        /// order, top row first.
        /// </summary>
        public static Rectangle[] GetLayoutRectangles(int cameraCount)
        {
            Rectangle[] RectanglesList = null;
            try
            {
                double sqrt = 1.0;
                int temp = cameraCount;
                // Walks temp upward from the count until its square root is whole; 5 cameras test
                // 5, 6, 7, 8 and 9, then stop at sqrt 3. Counts of 1 or less keep sqrt at 1.
                if (cameraCount > 1)
                {
                    do
                    {
                        sqrt = Math.Sqrt(temp);
                        temp++;
                    }
                    while (sqrt != (int)sqrt);
                }
                int XAXIS = (int)sqrt;
                int YAXIS = (int)sqrt;

                // Drops a row when the cells left still hold every camera: 5 cameras start at 3x3,
                // NY = 6 >= 5, so the grid is 3 columns by 2 rows; 4 cameras give NY = 2, so 2x2
                // stays. A count of 0 or less makes YAXIS 0, and the height division below throws.
                int NY = XAXIS * (YAXIS - 1);
                if (NY >= cameraCount)
                {
                    YAXIS -= 1;
                }
                RectanglesList = new Rectangle[XAXIS * YAXIS + 1];
                int width = 1000;
                int height = 1000;
                // Integer division, so 3 columns are 333 wide and the last unit on the right is
                // left uncovered.
                int xSize = width / XAXIS;
                int ySize = height / YAXIS;
                int count = 1;

                // Entry 0 lies outside the plane and is not a grid cell; the cells start at index
                // 1.
                RectanglesList[0] = new Rectangle(-1, -1, 1, 1);

                // colloop runs over rows along Y and rowLoop over columns along X.
                for (int colloop = 0; colloop < YAXIS; colloop++)
                {
                    for (int rowLoop = 0; rowLoop < XAXIS; rowLoop++)
                    {
                        Point location = new Point(rowLoop * xSize, colloop * ySize);
                        Size size = new Size(xSize, ySize);
                        RectanglesList[count] = new Rectangle(location, size);
                        count++;
                    }
                }
            }
            catch (Exception)
            {

            }
            // Any exception is swallowed and whatever was filled comes back; for a count of 0 that
            // is a one-element array holding an empty Rectangle.
            return RectanglesList;
        }


        /// <summary>
        /// Builds the same grid without the extra entry and wraps it in a new layout named "auto
        /// layout" with no icon and a fresh random id on each call.
        /// </summary>
        public static CustomViewLayout getAutoCalculatedLayout(int cameraCount)
        {
            Rectangle[] RectanglesList = null;
            try
            {
                double sqrt = 1.0;
                int temp = cameraCount;
                if (cameraCount > 1)
                {
                    do
                    {
                        sqrt = Math.Sqrt(temp);
                        temp++;
                    }
                    while (sqrt != (int)sqrt);
                }
                int XAXIS = (int)sqrt;
                int YAXIS = (int)sqrt;

                int NY = XAXIS * (YAXIS - 1);
                if (NY >= cameraCount)
                {
                    YAXIS -= 1;
                }
                // One slot per cell, so the array can hold more cells than cameras, such as 6
                // cells for 5 cameras.
                RectanglesList = new Rectangle[XAXIS * YAXIS];
                int width = 1000;
                int height = 1000;
                int xSize = width / XAXIS;
                int ySize = height / YAXIS;
                int count = 0;


                for (int colloop = 0; colloop < YAXIS; colloop++)
                {
                    for (int rowLoop = 0; rowLoop < XAXIS; rowLoop++)
                    {
                        Point location = new Point(rowLoop * xSize, colloop * ySize);
                        Size size = new Size(xSize, ySize);
                        // True only after a row was dropped, because otherwise both axes share the
                        // same count; the tiles are then cut to squares and centred as a block
                        // vertically.
                        if (ySize > xSize)
                        {
                            // Vertical space freed by squaring the tiles. For 3x2, it is 2*500 -
                            // 2*333 = 334, and every row moves down by 167. Rows are stacked at
                            // the squared tile height.
                            int diff = (YAXIS * ySize) - (xSize * YAXIS);
                            size.Height = xSize;
                            location.Y = colloop * xSize + diff / 2;
                        }
                        RectanglesList[count] = new Rectangle(location, size);
                        count++;
                    }
                }
            }
            catch (Exception)
            {

            }
            // Also reached after a swallowed exception, so a count of 0 yields a layout with an
            // empty array.
            CustomViewLayout layout = new CustomViewLayout("auto layout", null, Guid.NewGuid(), RectanglesList);
            return layout;
        }

        /// <summary>
        /// The geometry matches getAutoCalculatedLayout step for step; only the icon and the id
        /// differ.
        /// </summary>
        public static CustomViewLayout getHelperLayout(int cameraCount)
        {
            Rectangle[] RectanglesList = null;
            try
            {
                double sqrt = 1.0;
                int temp = cameraCount;
                if (cameraCount > 1)
                {
                    do
                    {
                        sqrt = Math.Sqrt(temp);
                        temp++;
                    }
                    while (sqrt != (int)sqrt);
                }
                int XAXIS = (int)sqrt;
                int YAXIS = (int)sqrt;

                int NY = XAXIS * (YAXIS - 1);
                if (NY >= cameraCount)
                {
                    YAXIS -= 1;
                }
                RectanglesList = new Rectangle[XAXIS * YAXIS];
                int width = 1000;
                int height = 1000;
                int xSize = width / XAXIS;
                int ySize = height / YAXIS;
                int count = 0;


                for (int colloop = 0; colloop < YAXIS; colloop++)
                {
                    for (int rowLoop = 0; rowLoop < XAXIS; rowLoop++)
                    {
                        Point location = new Point(rowLoop * xSize, colloop * ySize);
                        Size size = new Size(xSize, ySize);
                        if (ySize > xSize)
                        {
                            int diff = (YAXIS * ySize) - (xSize * YAXIS);
                            size.Height = xSize;
                            location.Y = colloop * xSize + diff / 2;
                        }
                        RectanglesList[count] = new Rectangle(location, size);
                        count++;
                    }
                }
            }
            catch (Exception)
            {

            }
            Image icon = Resources.View_16;
            // HelperLayoutId is shared by every call, so helper layouts built for different counts
            // carry the same Id.
            CustomViewLayout layout = new CustomViewLayout("auto layout", icon, HelperLayoutId, RectanglesList);
            return layout;
        }

    }
}
