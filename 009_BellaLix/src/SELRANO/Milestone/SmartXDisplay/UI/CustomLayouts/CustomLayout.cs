/*
 * Holds one video-wall layout: an id, a name, a camera count, an aspect value and the panel
 * rectangles, all settable after construction. LayoutReader builds these from XML. The static
 * getAutoCalculatedLayout builds one itself by laying cameraCount panels out on a near-square grid
 * inside a 1000 by 1000 coordinate area.
 */
using System;
using System.Drawing;

namespace SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts
{
    /// <summary>
    /// Class is used to contain custom layout information
    /// </summary>
    public class CustomLayout
    {
        private int _id;
        private string _layoutName;
        private int _cameraCount;
        private int _aspect;

        /// <summary>
        /// The constructor stores the array reference it is given, so the caller and this layout
        /// share the same array.
        /// </summary>
        private Rectangle[] _rectangles;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Layout ID</param>
        /// <param name="layoutName">Name of the Layout</param>
        /// <param name="cameraCount">Camera count of this layout</param>
        /// <param name="aspect">Aspect ratio of the video screen</param>
        /// <param name="rectangles">Video panel rectangles</param>
        public CustomLayout(int id, string layoutName, int cameraCount, int aspect, Rectangle[] rectangles)
        {
            _id = id;
            _layoutName = layoutName;
            _cameraCount = cameraCount;
            _aspect = aspect;

            _rectangles = rectangles;
        }

        /// <summary>
        /// Layout ID
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        
        /// <summary>
        /// Layout Name
        /// </summary>
        public string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }
        
        /// <summary>
        /// Camera count of this layout
        /// </summary>
        public int CameraCount
        {
            get { return _cameraCount; }
            set { _cameraCount = value; }
        }

        /// <summary>
        /// Aspect ratio of the video screen
        /// </summary>
        public int Aspect
        {
            get { return _aspect; }
            set { _aspect = value; }
        }
        
        /// <summary>
        /// Video panel rectangles
        /// </summary>
        public Rectangle[] Rectangles
        {
            get { return _rectangles; }
            set { _rectangles = value; }
        }

        /// <summary>
        /// Picks a grid with as many columns as the square root of the smallest perfect square not
        /// below cameraCount. Drops one row when the grid still fits without it, then fills every
        /// cell row by row, left to right.
        /// </summary>
        public static CustomLayout getAutoCalculatedLayout(int cameraCount)
        {
            Rectangle[] recs = null;

            try
            {
                double temp = 1;
                int j = cameraCount;

                // The loop finds the first j from cameraCount upward whose square root is whole.
                // For example, 5 tries 5, 6, 7, 8 and stops at 9, so temp is 3. For one camera or
                // fewer the loop is skipped and temp stays 1.
                if (cameraCount > 1)
                {
                    do
                    {
                        temp = Math.Sqrt(j);
                        j++;
                    } while (temp != (int)temp);
                }

                int amountOfCols = (int)temp;
                int amountOfRows = (int)temp;

                // This is the number of cells the grid has without its last row. For 5 cameras, 3
                // columns times 2 rows gives 6, which is at least 5, so only 2 rows are kept and 6
                // rectangles are made.
                int j2 = amountOfCols * (amountOfRows - 1);

                if (j2 >= cameraCount)
                {
                    amountOfRows--;
                }

                recs = new Rectangle[amountOfCols * amountOfRows];

                // Integer division can leave a strip unused at the right or bottom. With 3 columns
                // each cell is 333 wide, which covers only 999.
                int width = 1000;
                int height = 1000;
                int player_width = width / amountOfCols;
                int player_height = height / amountOfRows;

                int count = 0;

                for (int i = 0; i < amountOfRows; i++)
                {
                    for (int j3 = 0; j3 < amountOfCols; j3++)
                    {
                        Point location = new Point(j3 * player_width, i * player_height);
                        Size size = new Size(player_width, player_height);
                        // Cells taller than wide are shrunk to squares and moved down to centre
                        // the block vertically. For 2 cameras there are 2 columns and 1 row of 500
                        // by 1000 cells, so diff is 500, height becomes 500 and Y becomes 250.
                        if (player_height > player_width)
                        {
                            int diff = amountOfRows * player_height - player_width * amountOfRows;
                            size.Height = player_width;

                            location.Y = i * player_width + diff / 2;
                        }

                        recs[count] = new Rectangle(location, size);
                        count++;
                    }
                }


            }
            catch (Exception)
            {
            }

            // The id is always -1 and the aspect always 4. For cameraCount of zero or less the row
            // count drops to 0, so the empty array is already allocated when the division by zero
            // throws. That exception is swallowed, and the layout comes back with no rectangles.
            return new CustomLayout(-1, "auto layout", cameraCount, 4, recs);
        }
    }
}
