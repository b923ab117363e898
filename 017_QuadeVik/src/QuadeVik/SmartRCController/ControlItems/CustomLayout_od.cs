/*
 * Describes a camera layout as an ID, a name, a camera count, an aspect value and an array of
 * rectangles. It can also build an automatic layout on request. getAutoCalculatedLayout sizes a
 * near-square grid for a camera count and places its cells in a 1000-by-1000 coordinate space,
 * squaring cells that would be taller than wide.
 */
using System;
using System.Drawing;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class CustomLayout_od
    {
        private int _id;
        private string _layoutName;
        private int _cameraCount;
        private int _aspect;
        private Rectangle[] _rectangles;

        public CustomLayout_od(int id, string layoutName, int cameraCount, int aspect, Rectangle[] rectangles)
        {
            this._id = id;
            this._layoutName = layoutName;
            this._cameraCount = cameraCount;
            this._aspect = aspect;
            this._rectangles = rectangles;
        }

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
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

        public Rectangle[] Rectangles
        {
            get { return _rectangles; }
            set { _rectangles = value; }
        }

        /// <summary>
        /// Returns a layout with ID -1, name "auto layout" and aspect 4. The grid can hold more
        /// cells than cameras: 5 cameras give a 3x2 grid of 6 cells.
        /// </summary>
        public static CustomLayout_od getAutoCalculatedLayout(int cameraCount)
        {
            Rectangle[] rectangles = null;
            try
            {
                double count_h = 1;

                int test_count = cameraCount;
                // Finds the smallest perfect square at or above cameraCount by testing successive
                // counts. For 5 it tries 5 through 9 and stops at sqrt(9) = 3. Counts of 1 or less
                // skip the search and keep 1.
                if (cameraCount > 1)
                {
                    do
                    {
                        count_h = Math.Sqrt((double)test_count);
                        test_count++;
                    }
                    while (count_h != (int)count_h);
                }
                int horz_count = (int)count_h;
                int height_count = (int)count_h;
                // Drops the last row when the remaining rows still hold every camera. For 2
                // cameras, 2 x (2-1) = 2 >= 2, so the grid is 2 wide and 1 high. For 0 or fewer
                // cameras the height becomes 0.
                if ((horz_count * (height_count - 1)) >= cameraCount)
                    height_count--;

                rectangles = new Rectangle[horz_count * height_count];

                int basic_width = 1000;
                int basic_height = 1000;

                // Integer division leaves any remainder unused at the edge: 3 columns of 333 cover
                // 999. When height_count is 0 the next division throws, the catch swallows it, and
                // the layout keeps the empty array already created.
                int item_width = basic_width / horz_count;
                int item_height = basic_height / height_count;

                int index = 0;
                for (int y = 0; y < height_count; y++)
                {
                    for (int x = 0; x < horz_count; x++)
                    {
                        Rectangle rect;
                        Point start_point = new Point(x * item_width, y * item_height);
                        Size rect_size = new Size(item_width, item_height);

                        // Cells taller than wide are made square. Example: a 3x2 grid gives
                        // 333x500 cells, resized to 333x333, with rows stacked at y*333 and all
                        // moved down by (1000-666)/2 = 167.
                        if (item_height > item_width)
                        {
                            // make the items square and shift all rows down by half of the spare height
                            int rest_pixels = (height_count * item_height) - (item_width * height_count);
                            // For 2 cameras, the 500x1000 cell becomes 500x500, and rest_pixels =
                            // 1000 - 500 = 500, so the cell starts at y = 250.
                            rect_size.Height = item_width;
                            start_point.Y = y * item_width + rest_pixels / 2;
                        }
                        rect = new Rectangle(start_point, rect_size);
                        // Cells are filled row by row and left to right, so index = y * horz_count
                        // + x.
                        rectangles[index] = rect;
                        index++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return new CustomLayout_od(-1, "auto layout", cameraCount, 4, rectangles);
        }
    }
}
