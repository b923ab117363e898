/*
 * Lays out a grid of black panels, one for each control passed to addControlList, and places each
 * control in its own panel. getAutoCalculatedLayout works out the cells in a fixed 1000 by 750
 * space. createControlBase builds one panel per cell, and setElementsOnPlace scales the cells to
 * the control's current size. The rectangles array and the panels list are matched index for
 * index, so they are always rebuilt together. reorderViewers fits the grid again after the parent
 * has been resized.
 */
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback
{
    public class VideoControl : Control
    {
        /// <summary>
        /// Cell bounds in the 1000 by 750 layout space rather than pixels; entry i belongs to
        /// panels[i].
        /// </summary>
        private Rectangle[] rectangles;
        private List<Panel> panels;
        private System.ComponentModel.IContainer components = null;

        public VideoControl()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

        }

        private void createControlBase(int cameraCount)
        {
            rectangles = getAutoCalculatedLayout(cameraCount);

            if (panels == null)
            {
                panels = new List<Panel>();
            }
            // Old panels, and the viewers inside them, are removed from the control before the new
            // grid is added.
            panels.Clear();
            Controls.Clear();
            for (int i = 0; i < rectangles.Length; ++i)
            {
                Panel panel = new System.Windows.Forms.Panel();
                panel.BackColor = Color.Black;
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.AutoSize = true;
                panel.AllowDrop = true;

                panels.Add(panel);
                this.Controls.Add(panel);
            }
            this.setElementsOnPlace();

        }

        public void reorderViewers()
        {
            // Takes its size from the parent, so the control must already have a parent.
            this.Size = this.Parent.Size;
            setElementsOnPlace();
        }

        private void setElementsOnPlace()
        {
            try
            { 
                Size parentSize = this.Size;
                if (rectangles != null)
                {
                    double xscale = 1.0, yscale = 1.0;
                    // The two steps reduce to width / 10 and height / 7.5, so on an 800 pixel wide
                    // control a cell X of 500 becomes 500 / 100 * 80 = 400 pixels.
                    xscale = (double)1000 / (double)(parentSize.Width);
                    yscale = (double)750 / (double)(parentSize.Height);
                    xscale = 100.0 / (double)xscale;
                    yscale = 100.0 / (double)yscale;
                    for (int i = 0; i < panels.Count; ++i)
                    {
                        panels[i].Size = new Size((int)(rectangles[i].Width / 100.0 * xscale), (int)(rectangles[i].Height / 100.0 * yscale));
                        panels[i].Location = new Point((int)(rectangles[i].X / 100.0 * xscale), (int)(rectangles[i].Y / 100.0 * yscale));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void addControlList(List<Control> imageViewerList)
        {
            this.createControlBase(imageViewerList.Count);

            try
            {

                for (int i = 0; i < panels.Count; ++i)
                {

                    // The grid can have more cells than viewers (three viewers give a 2 by 2
                    // grid), so the extra panels stay empty.
                    if (imageViewerList.Count > i)
                    {


                        panels[i].Controls.Add(imageViewerList[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        public static Rectangle[] getAutoCalculatedLayout(int cameraCount)
        {
            Rectangle[] cameraPlaces = null; ;
            try
            {
                double xy = 1;
                int corCameraCount = cameraCount;
                // Finds the smallest perfect square not below the count; for 5 cameras the loop
                // tries 5 through 9 and stops with xy = 3.
                if(cameraCount > 1)
                {
                    do
                    {
                        xy = Math.Sqrt(corCameraCount);
                        ++corCameraCount;
                    } while (xy != (int)xy);
                }
                int horizontalCount = (int)xy;
                int verticalCount = (int)xy;
                // A row is dropped when one row fewer still holds every camera, so 5 cameras get 3
                // x 2 = 6 cells instead of 9. With zero cameras the row count falls to 0, the
                // division by it throws, and the catch returns the empty array.
                int notUsed = (horizontalCount * (verticalCount - 1)); 
                if (notUsed >= cameraCount)
                {
                    verticalCount--;
                }
                cameraPlaces = new Rectangle[horizontalCount * verticalCount];
                int width = 1000;
                int height = 750;
                int cameraWidth = width / horizontalCount;
                int cameraHeight = height / verticalCount;
                int counter = 0;
                for (int y = 0; y < verticalCount; ++y)
                {
                    for (int x = 0; x < horizontalCount; ++x)
                    {
                        Point p = new Point(x * cameraWidth, y * cameraHeight);
                        Size s = new Size(cameraWidth, cameraHeight);
                        // Cells taller than wide are cut to squares, rows are stacked at the
                        // square height and all pushed down by half the spare height. For 3 x 2,
                        // the 333 x 375 cells become 333 x 333 and the rows start at 42 and 375.
                        if(cameraHeight > cameraWidth)
                        {
                            // Spare height of all rows together; for 2 cameras the single 500 x
                            // 750 cell leaves 250, so the 500 x 500 square starts at Y 125.
                            int h = (verticalCount * s.Height - cameraWidth * verticalCount);
                            s.Height = cameraWidth;
                            p.Y = y * cameraWidth + h / 2;
                        }
                        cameraPlaces[counter] = new Rectangle(p, s);

                        ++counter;
                    }
                }
            }
            catch (Exception)
            {
            }

            return cameraPlaces;
        }
        /// <summary>
        /// Disposes the designer container before the base control disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
