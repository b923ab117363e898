using System;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// A named layout: its id, icon and the tile rectangles on a 1000 x 1000 canvas.
    /// </summary>
    public class CustomViewLayout
    {
        private Guid customId = Guid.Empty;
        private String name = string.Empty;
        private System.Drawing.Rectangle[] rectangles;
        private System.Drawing.Image _icon;

        public Guid CustomId
        {
            get { return customId; }
            set { customId = value; }
        }
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        public System.Drawing.Rectangle[] Rectangles
        {
            get { return rectangles; }
            set { rectangles = value; }
        }
        public System.Drawing.Image Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public CustomViewLayout(Guid customId, System.Drawing.Image icon, String name, System.Drawing.Rectangle[] rectangles)
        {
            this.customId = customId;
            this.name = name;
            this.rectangles = rectangles;
            _icon = icon;
        }

        /// <summary>
        /// A grid with at least tileCount tiles: columns as the next whole square root, and one row
        /// fewer where that still holds every tile (5 tiles: 3 x 2).
        /// </summary>
        public static CustomViewLayout getGridLayout(int tileCount)
        {
            int columns = (int)Math.Ceiling(Math.Sqrt(Math.Max(1, tileCount)));
            int rows = columns * (columns - 1) >= tileCount ? columns - 1 : columns;
            rows = Math.Max(1, rows);
            System.Drawing.Rectangle[] rects = new System.Drawing.Rectangle[columns * rows];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    rects[r * columns + c] = new System.Drawing.Rectangle(c * (1000 / columns), r * (1000 / rows), 1000 / columns, 1000 / rows);
                }
            }
            return new CustomViewLayout(Guid.NewGuid(), null, columns + "x" + rows, rects);
        }
    }
}
