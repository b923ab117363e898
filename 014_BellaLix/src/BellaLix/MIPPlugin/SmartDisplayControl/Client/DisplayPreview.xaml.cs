/*
 * Draws a grid of monitor tiles from a list of Monitor objects and turns mouse actions on them
 * into events. updatePreview rebuilds the whole grid on each call. It puts each monitor's button,
 * visibility checkbox and trash icon in the cell given by its row and column indexes, and fills
 * empty cells with transparent rectangles. Dropping a dragged tile maps the drop point to a cell,
 * writes the new indexes into the Monitor and raises MonitorIndexChanged. Clicks raise
 * MonitorSelectionChanged or, after a confirmation, MonitorDeletedEvent, each with the Monitor as
 * sender.
 */
namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{
    #region Using directives

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using BellaLix.MIPPlugin.SmartDisplayControl.Display;
    using BellaLix.MIPPlugin.SmartDisplayControl.Display.UI;
    using BellaLix.MIPPlugin.SmartDisplayControl.DPIExtension;

    using ListBox = System.Windows.Controls.ListBox;
    using UserControl = System.Windows.Controls.UserControl;
    using ContextMenu = System.Windows.Controls.ContextMenu;

    using Color = System.Windows.Media.Color;
    using BellaLix.MIPPlugin.SmartDisplayControl;
    using System.Windows.Threading;
    using System.Linq;
    using MenuItem = System.Windows.Controls.MenuItem;

    #endregion

    public partial class DisplayPreview : UserControl
    {
        private int _DropRow = -1;
        private int _DropColumn = -1;
        /// <summary>
        /// Largest column and row index among the monitors, recomputed by updatePreview; the grid
        /// gets one row and one column beyond these so a tile can be dropped past the outermost
        /// one.
        /// </summary>
        private int _TotalRows;
        private int _TotalColumns;
        /// <summary>
        /// Converted once here and shared by every trash icon the preview creates.
        /// </summary>
        private ImageSource _trash;

        /// <summary>
        /// Raised with the moved Monitor as sender, only when a drop actually changes its row or
        /// column.
        /// </summary>
        public event EventHandler MonitorIndexChanged;

        /// <summary>
        /// Raised with the Monitor as sender from a tile press, a checkbox click or a trash press.
        /// </summary>
        public event EventHandler MonitorSelectionChanged;

        /// <summary>
        /// Raised with the Monitor as sender only after the user confirms the deletion dialog with
        /// Yes.
        /// </summary>
        public event EventHandler MonitorDeletedEvent;

        public DisplayPreview()
        {
            _trash = WPFImageHelper.CreateImageSourceFromImage(Properties.Resources.trash);
            this.InitializeComponent();
            // Drops are handled on the grid as a whole; the target cell is computed from the drop
            // position, not from the element under the mouse.
            tableGrid.Drop += TableGrid_Drop;
        }

        /// <summary>
        /// sizeFactor scales tiles, checkboxes and trash icons together; selectedMonitor is matched
        /// by reference to choose the highlighted tile.
        /// </summary>
        public void updatePreview(BindingList<Monitor> monitorList, Monitor selectedMonitor, float sizeFactor)
        {
            // Every call discards the previous tiles, so a change to the list or to a Monitor
            // shows only after updatePreview runs again.
            tableGrid.Children.RemoveRange(0, tableGrid.Children.Count);
            _TotalColumns = 0;
            _TotalRows = 0;
            // Example: monitors at (row 0, column 0) and (row 1, column 2) give _TotalRows 1 and
            // _TotalColumns 2; an empty list leaves both at 0.
            foreach (Monitor m in monitorList)
            {
                if (m.MonitorIndexColumn > _TotalColumns)
                {
                    _TotalColumns = m.MonitorIndexColumn;
                }
                if (m.MonitorIndexRow > _TotalRows)
                {
                    _TotalRows = m.MonitorIndexRow;
                }
            }
            // The loop bound Total+1 yields Total+2 definitions, for example 4 columns for
            // _TotalColumns 2. That covers indexes 0..Total plus one spare.
            for (int i = 0; i <= _TotalColumns+1; i++)
            {
                ColumnDefinition col1 = new ColumnDefinition();
                col1.Width = GridLength.Auto;
                tableGrid.ColumnDefinitions.Add(col1);
            }
            for (int i = 0; i <= _TotalRows+1; i++)
            {
                RowDefinition row1 = new RowDefinition();
                row1.Height = GridLength.Auto;
                tableGrid.RowDefinitions.Add(row1);
            }
            foreach (Monitor dp in monitorList)
            {
                CustomButton btn = new CustomButton();
                // The Monitor rides in Tag so the shared event handlers can tell which monitor was
                // hit.
                btn.Tag = dp;
                // With sizeFactor 1.5 a tile is 120 by 97.5; the padding rectangles below use the
                // same size.
                btn.Width = 80 * sizeFactor;
                btn.Height = 65 * sizeFactor;
                btn.Margin = new Thickness(1);
                btn.MonitorName.Text = dp.Name;
                btn.MonitorImage.Source = dp.TypeImageSource;
                btn.DoAdaptTextSize();
                btn.MouseMove += Btn_PreviewMouseMove;
                btn.MouseDown += Btn_MouseDown;
                btn.VerticalAlignment = VerticalAlignment.Top;
                btn.IsHitTestVisible = true;
                btn.MonitorName.Foreground = Brushes.Black;
                if (dp == selectedMonitor)
                {
                    btn.Background.Background = Brushes.LightBlue;
                }
                else
                {
                    btn.Background.Background = Brushes.White;
                }
                // Hidden monitors stay in the grid and can still be dragged, only faded.
                if (!dp.MonitorVisible)
                {
                    btn.Opacity = 0.2;
                }

                btn.Margin = new Thickness(2);
                Grid.SetColumn(btn, dp.MonitorIndexColumn);
                Grid.SetRow(btn, dp.MonitorIndexRow);
                tableGrid.Children.Add(btn);

                // The checkbox and trash icon share the tile's cell and overlay its top-right and
                // bottom-right corners.
                var checkBoxopacity = new CheckBox();
                checkBoxopacity.Tag = dp;
                checkBoxopacity.VerticalAlignment = VerticalAlignment.Top;
                checkBoxopacity.HorizontalAlignment = HorizontalAlignment.Right;
                checkBoxopacity.Content = "Visibility ";
                checkBoxopacity.FontSize = 6f;
                checkBoxopacity.FontWeight = FontWeights.Bold;
                checkBoxopacity.VerticalContentAlignment = VerticalAlignment.Center;
                checkBoxopacity.Margin = new Thickness(0, 13, 10, 0);
                // Right-to-left flow places the check box to the right of its label.
                checkBoxopacity.FlowDirection = FlowDirection.RightToLeft;
                checkBoxopacity.LayoutTransform = new ScaleTransform(sizeFactor, sizeFactor);
                // IsChecked is set before the handlers are attached, so building the grid does not
                // write MonitorVisible back.
                checkBoxopacity.IsChecked = dp.MonitorVisible;
                checkBoxopacity.Checked += ChkVisiblity_Checked;
                checkBoxopacity.Unchecked += ChkVisiblity_Checked;
                checkBoxopacity.Click += ChkVisiblity_Click;

                Grid.SetColumn(checkBoxopacity, dp.MonitorIndexColumn);
                Grid.SetRow(checkBoxopacity, dp.MonitorIndexRow);
                tableGrid.Children.Add(checkBoxopacity);



                var trashBin = new Image();
                trashBin.Tag = dp;
                trashBin.VerticalAlignment = VerticalAlignment.Bottom;
                trashBin.HorizontalAlignment = HorizontalAlignment.Right;
                trashBin.Width = 25;
                trashBin.Height = 25;
                trashBin.Source = _trash;
                trashBin.Margin = new Thickness(0, 0, 10, 13);
                // Half the tile factor: at sizeFactor 1 the 25-unit icon renders at 12.5.
                trashBin.LayoutTransform = new ScaleTransform(sizeFactor / 2, sizeFactor / 2);
                
                trashBin.MouseDown += BtnDelete_MouseDown;


                Grid.SetColumn(trashBin, dp.MonitorIndexColumn);
                Grid.SetRow(trashBin, dp.MonitorIndexRow);
                tableGrid.Children.Add(trashBin);
            }

            // Every cell without a monitor gets a tile-sized rectangle so Auto-sized rows and
            // columns keep their size and can receive a drop. Turning off hit testing keeps the
            // rectangles from taking mouse input.
            for (int row = 0; row <= _TotalRows+1; row++)
            {
                for (int column = 0; column <= _TotalColumns+1; column++)
                {
                    // The search also sees rectangles added earlier in this loop, but each cell is
                    // visited only once.
                    var existingChild = tableGrid.Children.Cast<UIElement>().FirstOrDefault(e => Grid.GetRow(e) == row && Grid.GetColumn(e) == column);
                    if (existingChild == null)
                    {
                        var w_emptyCell = new Rectangle();
                        w_emptyCell.Width = 80 * sizeFactor;
                        w_emptyCell.Height = 65 * sizeFactor;
                        w_emptyCell.Fill = Brushes.Transparent;
                        w_emptyCell.IsHitTestVisible = false;

                        Grid.SetRow(w_emptyCell, row);
                        Grid.SetColumn(w_emptyCell, column);
                        tableGrid.Children.Add(w_emptyCell);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the monitor whose checkbox was clicked; the visibility itself is written by
        /// ChkVisiblity_Checked.
        /// </summary>
        private void ChkVisiblity_Click(object sender, RoutedEventArgs e)
        {
            var checkBoxopacity = sender as CheckBox;
            var dp = checkBoxopacity.Tag as Monitor;

            if (MonitorSelectionChanged != null)
            {
                MonitorSelectionChanged(dp, new EventArgs());
            }
        }

        private void ChkVisiblity_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Handles both Checked and Unchecked, copying the box state into the Monitor without
        /// redrawing the grid.
        /// </summary>
        private void ChkVisiblity_Checked(object sender, RoutedEventArgs e)
        {
            var checkBoxopacity = sender as CheckBox;
            var dp = checkBoxopacity.Tag as Monitor;

            dp.MonitorVisible = checkBoxopacity.IsChecked == true ? true : false;
        }

        /// <summary>
        /// Selects the monitor before the dialog so the user sees which one is meant; No leaves
        /// everything unchanged.
        /// </summary>
        private void BtnDelete_MouseDown(object sender, MouseButtonEventArgs e)
        {

            var image = sender as Image;
            var dp = image.Tag as Monitor;

            if (MonitorSelectionChanged != null)
            {
                MonitorSelectionChanged(dp, new EventArgs());
            }

            if (MessageBox.Show("Do you really want to delete the Monitor\n\n"+dp.Name+"\n\nfrom the Configuration?\n\n", "Delete Monitor "+dp.Name+"?", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                if (MonitorDeletedEvent != null)
                {
                    MonitorDeletedEvent(dp, new EventArgs());
                }
            }
        }

        private void Btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as CustomButton;
            var dp = btn.Tag as Monitor;

            if (MonitorSelectionChanged != null)
            {
                MonitorSelectionChanged(dp, new EventArgs());
            }
        }

        /// <summary>
        /// DoDragDrop blocks until the drag ends. The flag keeps a MouseMove arriving meanwhile
        /// from starting a second, nested drag.
        /// </summary>
        private bool m_inMouseMove;

        private void Btn_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!m_inMouseMove)
            {
                m_inMouseMove = true;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Storing the button under its own type is what lets TableGrid_Drop fetch it
                    // with GetData(typeof(CustomButton)).
                    var data = new DataObject();
                    data.SetData(sender as CustomButton);
                    DragDrop.DoDragDrop(this, data, DragDropEffects.Move);

                    e.Handled = true;
                }

                m_inMouseMove = false;
            }
        }

        private void TableGrid_Drop(object sender, DragEventArgs e)
        {
            var container = e.Data.GetData(typeof(CustomButton)) as CustomButton;
            // The point is taken and translated relative to tableGrid itself, so it stays in the
            // grid's own coordinates.
            Point point = tableGrid.TranslatePoint(e.GetPosition(tableGrid), tableGrid);
            var grid = GetGridCellContainPoint(point, tableGrid);
            // Drops of other data, or points outside the grid's bounds, are ignored.
            if (container != null && grid != null)
            {
              
                var dp = container.Tag as Monitor;
                int gridcol = grid.GridCol;
                int gridrow = grid.GridRow;

                // Dropping a tile back on its own cell raises no event.
                if (dp.MonitorIndexColumn != gridcol
                    || dp.MonitorIndexRow != gridrow)
                {
                    //new display config is required ...

                    dp.MonitorIndexColumn = gridcol;
                    dp.MonitorIndexRow = gridrow;

                    if (MonitorIndexChanged != null)
                    {
                        MonitorIndexChanged(dp, new EventArgs());
                    }
                }
            }
        }

        //return the lasted target grid contain the point
        private Grid GetLastedGridContainPoint(Point relativePoint, Grid gridParent)
        {
            // Searches depth first through nested Grid children and returns the innermost one
            // containing the point. If no child contains it, the parent is returned when the point
            // lies inside it, otherwise null.
            Grid targetGrid = null;
            if (gridParent.Children.Count > 0)
            {
                foreach (UIElement ui in gridParent.Children)
                {
                    if (ui is Grid)
                    {
                        // Converts the point into the child's coordinates before recursing.
                        Point newPoint = gridParent.TranslatePoint(relativePoint, (ui as Grid));
                        targetGrid = GetLastedGridContainPoint(newPoint, ui as Grid);
                        if (targetGrid != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (targetGrid == null && IsPointInGrid(relativePoint, gridParent))
            {
                targetGrid = gridParent;
            }
            return targetGrid;
        }

        /// <summary>
        /// Returns null when the point lies outside the grid. Otherwise it returns the cell found
        /// by summing rendered column widths and row heights.
        /// </summary>
        private GridCell GetGridCellContainPoint(Point relativePoint, Grid gridTarget)
        {
           
            if (!IsPointInGrid(relativePoint, gridTarget))
            {
                return null;
            }
            // Both indexes start at 0, so a point past the last definition but still inside the
            // grid's bounds reports 0 for that axis.
            GridCell cellResult = new GridCell();
            double leftMinValue = 0;
            double leftMaxValue = 0;
            if (gridTarget.ColumnDefinitions.Count > 0)
            {
                for (int i = 0; i < gridTarget.ColumnDefinitions.Count; i++)
                {
                    leftMinValue = leftMaxValue;
                    leftMaxValue += gridTarget.ColumnDefinitions[i].ActualWidth;
                    // Example: three columns 84 wide form the ranges [0,84), [84,168) and
                    // [168,252), so X = 100 gives column 1.
                    if (relativePoint.X >= leftMinValue && relativePoint.X < leftMaxValue)
                    {
                        cellResult.GridCol = i;
                        break;
                    }
                }
            }
            leftMinValue = 0;
            leftMaxValue = 0;
            if (gridTarget.RowDefinitions.Count > 0)
            {
                for (int i = 0; i < gridTarget.RowDefinitions.Count; i++)
                {
                    leftMinValue = leftMaxValue;
                    leftMaxValue += gridTarget.RowDefinitions[i].ActualHeight;
                    if (relativePoint.Y >= leftMinValue && relativePoint.Y < leftMaxValue)
                    {
                        cellResult.GridRow = i;
                        break;
                    }
                }
            }
            return cellResult;
        }

        private bool IsPointInGrid(Point relativePoint, Grid grid)
        {
            // The bounds are inclusive, so a point exactly on the right or bottom edge counts as
            // inside.
            if (relativePoint.X < 0 || relativePoint.X > grid.ActualWidth || relativePoint.Y < 0 || relativePoint.Y > grid.ActualHeight)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Row and column result of GetGridCellContainPoint.
    /// </summary>
    public class GridCell
    {
        public int GridRow { get; set; }

        public int GridCol { get; set; }
    }
}
