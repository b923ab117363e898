/*
 * Handles mouse input on the map surface: a right-click in setup mode opens a context menu at the
 * click point, and otherwise starts a lasso. Mouse moves extend the lasso and mark the cameras
 * inside it, and releasing the button sends them on. The lasso handlers share `_LassoOn`,
 * `lastPoint`, `_lassoPath` and `_CamsInLasso`, so they must run in down, move, up order. Also in
 * this part are cursor snapping to other map controls while dragging, helper grid and guide-line
 * drawing, context-menu creation events, and hooking up the owner main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.Plugin.Map.MapContentType.MapContent.MapControls;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using BellaLix.Plugin.Map.MapHandler;
using VideoOS.Platform;
using Point = System.Drawing.Point;
using Application = System.Windows.Application;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client {
    public partial class ControlRoomViewItemUserControl : Control {

        #region Map events
        private void MapContentHolderForm_MouseDown(Object sender, MouseEventArgs e) {
            // In setup mode the right button opens the editing menu; outside setup mode it arms
            // the lasso instead.
            if (isSetupMode) {
                if (e.Button == MouseButtons.Right) {
                    // Paste is only enabled once something has been copied.
                    if (copiedObject != null) {
                        pasteToolStripMenuItem.Enabled = true;
                    } else {
                        pasteToolStripMenuItem.Enabled = false;
                    }
                    // Stored as a screen point and reused by the create-viewpoint and
                    // create-command menu handlers as the new item's location.
                    pointToPaste = new Point(PointToScreen(Location).X + e.X, PointToScreen(Location).Y + e.Y);
                    generalContextMenu.Show(pointToPaste);
                }
            } else {
                #region LASSO
                if (e.Button == MouseButtons.Right) {
                    // Only arms the lasso; points are collected in MouseMove, so a click with no
                    // movement leaves the path empty.
                    _LassoOn = true;
                }
                #endregion LASSO
            }
        }

        private void ControlRoomViewItemUserControl_MouseUp(object sender, MouseEventArgs e) {
            #region LASSO
            if (e.Button == MouseButtons.Right) {
                if (_LassoOn) {
                    // Closing the figure joins the last point back to the first, so the hit test
                    // covers the enclosed area.
                    _lassoPath.CloseFigure();
                    if (_lassoPath.PointCount > 0) {
                        drawLasso();
                        // The selection is sent before the path is cleared, while `_CamsInLasso`
                        // still holds the marked cameras.
                        sendCamsInLasso();
                        Thread.Sleep(500);
                        _lassoPath.Reset();
                        // Runs after Reset on an empty path, so no button hits the test: every
                        // camera button goes back to transparent and leaves `_CamsInLasso`.
                        checkForCamerasInLasso();
                    }
                    // Clearing `lastPoint` makes the next lasso start fresh instead of joining
                    // this one. Refresh then repaints, which erases the dotted outline drawn
                    // straight onto the screen.
                    lastPoint = Point.Empty;
                    Refresh();
                }
                _LassoOn = false;

            }
            #endregion LASSO
        }

        private void ControlRoomViewItemUserControl_MouseMove(object sender, MouseEventArgs e) {
            #region LASSO
            if (_LassoOn) {
                try {
                    // The first move only records a start point. Because `Point.Empty` is (0,0), a
                    // move exactly at (0,0) is also treated as a start point.
                    if (lastPoint == Point.Empty) {
                        lastPoint = e.Location;
                    } else {
                        // Each move adds one segment from the previous point, so the path follows
                        // the cursor as a polyline. Highlights are re-evaluated live on every
                        // move.
                        _lassoPath.AddLine(lastPoint, e.Location);
                        lastPoint = e.Location;
                        drawLasso();
                        checkForCamerasInLasso();
                    }
                } catch (Exception) {

                }
            }
            #endregion LASSO
        }
        /// <summary>
        /// Takes the cursor in screen coordinates. It nudges the cursor so the dragged control
        /// lines up with another map control on one or both axes.
        /// </summary>
        public void doCheckSnapToControlPosition(Point e) {
            if (DraggingObject != null && isDragging) { //snapping just works when isdragging
                Point p = PointToClient(e); //the first one is point to screen
                // x and y are the top-left corner the dragged control would have if it were
                // centred on the cursor.
                int x = p.X - (DraggingObject as Control).Width / 2;
                int y = p.Y - (DraggingObject as Control).Height / 2;
                Boolean posXnegative = false;
                Boolean posYnegative = false;
                List<Control> controlObjects = new List<Control>();
                controlObjects.AddRange(cameraButtons);
                controlObjects.AddRange(abstractItemButtons);
                controlObjects.AddRange(outputButtons);
                controlObjects.AddRange(eventButtons);
                controlObjects.AddRange(viewPointButtons);
                controlObjects.AddRange(mapButtons);
                controlObjects.AddRange(deviceIOButtons);
                controlObjects.AddRange(mapCommandButtons);
                controlObjects.AddRange(alertPictures);
                foreach (Control item in controlObjects) {
                    MapObjectItem mapObject = ((item.Tag as TaggedItemShared).Tag as MapObjectItem);
                    float mapOffsetX = e.X - (float)getMapLocation().X;
                    float mapOffsetY = e.Y - (float)getMapLocation().Y;
                    float x_prozent = mapOffsetX / (float)getMapWidth();
                    float y_prozent = mapOffsetY / (float)getMapHeight();
                    // Matches when x is within 2 px of the item's left edge. For example, x=100
                    // and item X=102 give 103>102 and 97<102, so it matches. Later matching items
                    // overwrite earlier candidates.
                    if (x + 3 > item.Location.X && x - 3 < item.Location.X) {
                        // Half the dragged width is added back because the cursor sits at the
                        // control's centre. With X=102 and width 40, the cursor goes to 122,
                        // putting the left edge at 102.
                        lastXCandidate = item.Location.X + (DraggingObject as Control).Width / 2;
                        posXnegative = true;
                    }
                    if (y + 3 > item.Location.Y && y - 3 < item.Location.Y) {
                        lastYCandidate = item.Location.Y + (DraggingObject as Control).Height / 2;
                        posYnegative = true;
                    }
                }

                if (posXnegative || posYnegative) {
                    // Any axis without a match stays 0 here and is replaced below by the current
                    // cursor position, so only the snapped axis moves.
                    Point forSetCursosPoint = new Point(0, 0);
                    if (posXnegative)
                        forSetCursosPoint.X = lastXCandidate;
                    if (posYnegative)
                        forSetCursosPoint.Y = lastYCandidate;
                    Point cursorPoint = PointToScreen(forSetCursosPoint); //nur relevanter Achse zurückgeben
                    if (!posXnegative) {
                        cursorPoint.X = Cursor.Position.X;
                    }
                    if (!posYnegative) {
                        cursorPoint.Y = Cursor.Position.Y;
                    }
                    Cursor.Position = cursorPoint;
                }
            }
        }

        #endregion

        /// <summary>
        /// Draws a 10 px grid straight onto the screen with CreateGraphics, so it lasts only until
        /// the next repaint. Lines start at 10 and stop before the far edge.
        /// </summary>
        public void drawHelpLineGrid(Boolean isPosition, Boolean repaintControlLines) {
            using (Graphics dc = this.CreateGraphics()) {

                for (int i = 10; i < Size.Height; i += 10) {
                    dc.DrawLine(helpLinePen, new Point(0, i), new Point(Size.Width, i));
                    
                }

                for (int i = 10; i < Size.Width; i += 10) {
                    dc.DrawLine(helpLinePen, new Point(i, 0), new Point(i, Size.Height));
                    
                }
            }
            // The guide lines are drawn after the grid so they show on top of it.
            if (repaintControlLines) drawMapOnMapHelpLines(isPosition);
        }

        /// <summary>
        /// With isPosition true, each control gets guide lines through its top-left corner; with
        /// false, through its right and bottom edges. Every control also gets an outline rectangle.
        /// </summary>
        public  void drawMapOnMapHelpLines(Boolean isPosition) {
            List<Control> controlList = new List<Control>();
            controlList.AddRange(cameraButtons);
            controlList.AddRange(abstractItemButtons);
            controlList.AddRange(outputButtons);
            controlList.AddRange(eventButtons);
            controlList.AddRange(viewPointButtons);
            controlList.AddRange(mapButtons);
            controlList.AddRange(deviceIOButtons);
            controlList.AddRange(mapCommandButtons);
            controlList.AddRange(alertPictures);

            if (controlList != null) {
                using (Graphics dc = this.CreateGraphics()) {
                    foreach (Control item in controlList) {
                        if (isPosition) {
                            dc.DrawLine(helpLineObjectPen, new Point(0, item.Location.Y), new Point(Size.Width, item.Location.Y));   //one horizontal line
                            dc.DrawLine(helpLineObjectPen, new Point(item.Location.X, 0), new Point(item.Location.X, Size.Height));   //one vertical line
                            dc.DrawLine(helpLineObjectPen, new Point(item.Location.X, 0), new Point(item.Location.X, Size.Height));   //one vertical line
                        } else {
                            dc.DrawLine(helpLineObjectPen, new Point(item.Location.X + item.Width, 0), new Point(item.Location.X + item.Width, Size.Height));  //one vertical line with Width offset
                            dc.DrawLine(helpLineObjectPen, new Point(0, item.Location.Y + item.Height), new Point(Size.Width, item.Location.Y + item.Height)); //one horizontal line With Height offset
                        }
                        dc.DrawRectangle(helpLineObjectPen, new Rectangle(item.Location, item.Size));
                    }
                }
            }
        }
        #region LASSO
        private void drawLasso() {
            using (Graphics g = this.CreateGraphics()) {
                using (Pen p = new Pen(Brushes.Red)) {
                    p.Width = 5f;
                    p.DashStyle = DashStyle.Dot;
                    g.DrawPath(p, _lassoPath);
                }
            }
        }
        private void checkForCamerasInLasso() {
            foreach (CameraButton item in cameraButtons) {
                // Only the button's top-left corner is tested. A camera counts as inside when that
                // single point lies in the path's interior.
                if (_lassoPath.IsVisible(item.Location)) {
                    item.BackColor = Color.Red;
                    // The check keeps each camera id in the list at most once, even though this
                    // runs on every mouse move.
                    if (!_CamsInLasso.Contains(item.Camera.FQID.ObjectId))
                        _CamsInLasso.Add(item.Camera.FQID.ObjectId);
                } else {
                    item.BackColor = Color.Transparent;
                    _CamsInLasso.Remove(item.Camera.FQID.ObjectId);
                }
            }
        }

        private void sendCamsInLasso() {
            try {
                // Nothing is sent when no camera was selected. The selection goes to the currently
                // selected monitor.
                if (ViewSelectedHandler != null && _CamsInLasso.Count > 0) {
                    ViewSelectedHandler.Invoke(this, new ViewSelectedEvent("LASSOVIEW", _CamsInLasso, MonitorControl.SelectedMonitor));
                }
            } catch (Exception) {

            }
        }
        #endregion LASSO

        #region Menu Item Clicked
        private void menuItemCreateViewPoint_Click(object sender, EventArgs e) {
            if (CreateViewpoint != null) {
                CreateViewpoint.Invoke(this, new CreateNewItemOnLocationEvent(pointToPaste.X, pointToPaste.Y));
            }
        }

        private void menuItemCreateNewScenario_Click(object sender, EventArgs e) {
            if (CreateScenario != null) {
                CreateScenario(this, new EventArgs());
            }
        }

        private void menuItemCreateCommand_Click(object sender, EventArgs e) {
            if (CreateCommand != null) {
                CreateCommand(this, new CreateNewItemOnLocationEvent(pointToPaste.X, pointToPaste.Y));
            }
        }

        #endregion

        #region Properties
        public bool WindowStateMinimized {
            get {
                return (ownerMainWindow.WindowState == WindowState.Minimized);
            }
        }

        public bool IsSetupMode {
            get { return isSetupMode; }
            set { isSetupMode = value; }
        }

        public void Close() {
            try {
                MonitorControlForm mondiCon = MonitorControl;
                if (mondiCon != null) {
                    // The monitor control is removed only when it is showing and not set to stay
                    // always shown.
                    if (mondiCon.Visible) {
                        if (!mondiCon.IsAlwaysShown) {
                            this.removeMonitorControl(false);
                        }
                    }
                }
            } catch (Exception) {

            }
        }

        #endregion

   
        #region events
        private void OnClick(object sender, EventArgs e) {
            FireClickEvent();
        }

        private void OnDoubleClick(object sender, EventArgs e) {
            FireDoubleClickEvent();
        }

        public void doFireClickEvent() {
            FireClickEvent();
        }

        public void doFireDoubleClickEvent() {
            FireDoubleClickEvent();
        }

        /// <summary>Occurs when the user does a right-click action on this control.</summary>
        public event EventHandler RightClickEvent;

        /// <summary>
        /// Raises the RightClickEvent event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void FireRightClickEvent(EventArgs e) {
            if (RightClickEvent != null) {
                RightClickEvent(this, e);
            }
        }
        #endregion

        internal void setOwnerWindow(MonitorControlForm monitorControl) {
            if (monitorControl != null) {
                #region Get Main Window - guaranties that it is not waiting to many tries
                try {
                    // The window is identified by its ToString type name. Until that name matches,
                    // each call tries again with the application's main window.
                    if (ownerMainWindow == null || !ownerMainWindow.ToString().Equals("VideoOS.RemoteClient.MainApp.MainWindow")) { // refresh main window, sometimes it was not possible to find correct mainwindow. hower only try once
                        Window tmp = Application.Current.MainWindow; // generic MIPPlugin solution, but sometimes it stops alot of time before loading main window. Need own solution
                        if (tmp.ToString().Equals("VideoOS.RemoteClient.MainApp.MainWindow")) { // if main window was found 
                            ownerMainWindow = tmp;
                            SmartControlRoomDefinition.SetOwner(monitorControl, ownerMainWindow);
                            // Clearing the flag makes the block below attach the move listener to
                            // the newly found window.
                            locationListenerReady = false; // initialize special handler to follow screen repaint problem
                            if (monitorControl.IsAlwaysShown) {
                                this.showMonitorControl(); // for the render idle solution when video was not live from startup
                                monitorControl.BringToFront();
                            }
                        }
                    }
                } catch (Exception) {
                }
                #endregion MainWindow guaranty
                #region map repaint listener
                try {
                    if (!locationListenerReady && ownerMainWindow != null) {
                        // Removing before adding keeps exactly one subscription of
                        // LocationChangedRepaint, even if this block runs again for the same
                        // window.
                        ownerMainWindow.LocationChanged -= LocationChangedRepaint; // remove generic listener 
                        ownerMainWindow.LocationChanged += LocationChangedRepaint; // add own listener for mainWindow when it moves
                        // Set after subscribing so later calls skip re-hooking until a new main
                        // window is found.
                        locationListenerReady = true;
                    }
                } catch (Exception) {
                }
                #endregion map repaint problem solver
            }
        }
        #region DelegateDeclarations
        private delegate void setCameraIconDelegate(MapCamera camera, CameraButton camButton);
        private delegate void updateAbstractItem_IconDelegate(string mapDeviceIOOutputId);
        private delegate void updateAbstractItem_OperationalStatusChangedDelegate(string mapDeviceId, bool status);
        private delegate void updateDeviceIO_InputIconDelegate(string mapDeviceIOInputId);
        private delegate void updateDeviceIO_OperationalStatusChangedDelegate(string mapDeviceId, bool status);
        private delegate void updateDeviceIO_OutputIconDelegate(string mapDeviceIOOutputId);
        #endregion DelegateDeclarations

    }
}
