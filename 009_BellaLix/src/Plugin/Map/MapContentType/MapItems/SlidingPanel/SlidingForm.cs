/*
 * Keeps one borderless, top-most, semi-transparent form that lays out scenario buttons in a column
 * or a row inside a scrolling panel, and hides it when the mouse leaves unless it is pinned. The
 * static Instance getter creates the form on first use and, on each read, tries to attach it to
 * the client main window as its owner. The constructor reads orientation, pin state, location and,
 * when pinned, size from user settings. Those settings are saved again when the user toggles the
 * pin, flips orientation or drags the title area. Callers pass buttons to UpdateButtons, which
 * calls updateForm to rebuild the layout; in vertical mode, dragging a button over another
 * reorders the list, and dropping it raises scenarioButtonsOrderChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VideoOS.Platform.Messaging;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using System.Diagnostics;
using DrawingBrush = System.Drawing.Brush;
using System.Windows.Interop;
using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.MIPPlugin.SmartControlRoom.Properties;
using System.Reflection;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.SlidingPanel
{
    /// <summary>
    /// Auto-hiding form that shows the scenario buttons.
    /// </summary>
    public class SlidingForm : Form
    {
        /// <summary>
        /// When true, checkHideForm leaves the form visible; the pin icon and the
        /// ScenarioFormAlwaysVisible setting mirror this value.
        /// </summary>
        private bool autoHideDisabled = false;
        private Image pinHideImage;
        private Image pinLockedImage;
        private Image verticalImage;
        /// <summary>
        /// Backing field for Instance, so every caller shares this one form.
        /// </summary>
        private static SlidingForm _slidingForm;
        /// <summary>
        /// Cached owner window; tryAssignToMainForm keeps repeating the lookup until this holds the
        /// expected main window.
        /// </summary>
        private System.Windows.Window ownerMainWindow;
        private bool isVertical = true;
        /// <summary>
        /// Upper bound for the layout: the height caps a vertical column and the width caps a
        /// horizontal row.
        /// </summary>
        private Size maxSize = new Size(720, 720);

        private ToolTip toolTip = new System.Windows.Forms.ToolTip();
        private List<Button> scenarioButtons = new List<Button>();
        private Color defaultBorderColor = Color.Black;
        /// <summary>
        /// Set in DragEnter only for a Button payload with more than one button present; DragOver
        /// reorders only while this is set.
        /// </summary>
        private bool isDragging = false;

        /// <summary>
        /// Cursor offset inside the grabbed title control at mouse down, subtracted during the move
        /// so the form keeps the same grab point.
        /// </summary>
        private Point mouse_pos;
        private bool mouse_is_down;

        private System.ComponentModel.IContainer components = null;
        private Panel mainPanel;
        private PictureBox _picBoxPin;
        private Panel titelPanel;
        private PictureBox _picBoxHorVer;
        private Panel leftTitelPanel;

        public bool AutoHideDisabled
        {
            get { return autoHideDisabled; }
            set { autoHideDisabled = value; }
        }
        /// <summary>
        /// Raised after the orientation flips; the handler does not call updateForm, so the new
        /// orientation appears only once something calls it.
        /// </summary>
        public event EventHandler AppereanceNeedsChange;

        /// <summary>
        /// Every read, not just the first, re-runs the owner assignment, so an owner can still be
        /// attached if the main window appears later.
        /// </summary>
        public static SlidingForm Instance
        {
            get
            {
                if (_slidingForm == null)
                {
                    _slidingForm = new SlidingForm();
                }
                _slidingForm.tryAssignToMainForm();
                return _slidingForm;
            }
        }

        private void tryAssignToMainForm()
        {
            try
            {
                // The lookup is skipped once ownerMainWindow's ToString text matches the fixed
                // main window type name.
                if (ownerMainWindow == null || !ownerMainWindow.ToString().Equals("VideoOS.RemoteClient.MainApp.MainWindow", StringComparison.Ordinal))
                {
                    // Look up the client's main window and make it the owner of this form
                    IntPtr mainWindow = Process.GetCurrentProcess().MainWindowHandle;
                    // HwndSource.FromHwnd returns null when the handle is not a WPF window. Any
                    // exception that results is swallowed by the empty catch, and the lookup runs
                    // again on the next Instance read.
                    HwndSource hwndSource = HwndSource.FromHwnd(mainWindow);
                    System.Windows.Window w = hwndSource.RootVisual as System.Windows.Window;
                    if (w.ToString().Equals("VideoOS.RemoteClient.MainApp.MainWindow", StringComparison.Ordinal))
                    {
                        ownerMainWindow = w;
                        SmartControlRoomDefinition.SetOwner(_slidingForm, ownerMainWindow);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the form.
        /// </summary>
        private SlidingForm()
        {
            InitializeComponent();

            // Get hide pin icon
            Assembly assembly = Assembly.GetExecutingAssembly();
            string ns = assembly.GetName().Name;
            // Resource names are built from the assembly name plus a fixed path.
            pinHideImage = Image.FromStream(assembly.GetManifestResourceStream(ns + @".resources.MapContentType.PinHide.gif"));
            pinLockedImage = Image.FromStream(assembly.GetManifestResourceStream(ns + @".resources.MapContentType.PinLock.gif"));
            _picBoxPin.BackgroundImageLayout = ImageLayout.Zoom;
            _picBoxPin.BackgroundImage = pinHideImage;

            verticalImage = Resources.position_active;
            _picBoxHorVer.BackgroundImageLayout = ImageLayout.Zoom;
            _picBoxHorVer.BackgroundImage = verticalImage;

            // read settings
            isVertical = Settings.Default.ScenarioOrientationVertical;
            autoHideDisabled = Settings.Default.ScenarioFormAlwaysVisible;
            // Location is always restored, but size only when pinned, because updateForm sets the
            // size of an unpinned form.
            Location = Settings.Default.ScenarioFormLocation;
            if (autoHideDisabled)
            {
                _picBoxPin.BackgroundImage = pinLockedImage;
                Size = Settings.Default.ScenarioFormSize;
            }
            else
            {
                _picBoxPin.BackgroundImage = pinHideImage;
            }
        }

        /// <summary>
        /// Fills the form with a rounded shape in the theme gradient color. BackColor equals
        /// TransparencyKey, so the corners outside the path are see-through.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color bgrColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.GradientStopColor;
            Color fontColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.TitleBarTextColor;

            DrawingBrush brush = new SolidBrush(bgrColor);
            Pen pen = new Pen(brush);
            DrawRoundedRectangle(g, new Rectangle(0, 0, this.Width, this.Height), 20, pen, bgrColor);
        }

        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                // Shrinks the bounds by the pen width rounded up so the stroke stays inside; a
                // 1-pixel pen on 150x324 gives a 148x322 rectangle at (1,1).
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);
                DrawPen.EndCap = DrawPen.StartCap = LineCap.Round;

                GraphicsPath gfxPath = new GraphicsPath();
                // CornerRadius is passed as the arc width and height, so it acts as a diameter.
                // Four quarter arcs run clockwise from top-left, and CloseAllFigures joins them
                // with straight edges.
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                gfx.FillPath(new SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch (Exception) { }
        }

        private void SlidingForm_MouseLeave(object sender, EventArgs e)
        {
            checkHideForm();
        }

        /// <summary>
        /// Called from both this form's and the tab's MouseLeave. Moving from the tab into the form
        /// therefore keeps the form open, because the cursor is inside the client area.
        /// </summary>
        internal void checkHideForm()
        {
            if (!ClientRectangle.Contains(PointToClient(MousePosition)) && !AutoHideDisabled)
            {
                _slidingForm.Visible = false;
            }
        }

        /// <summary>
        /// Returns the live list, which reorganizeList reorders in place.
        /// </summary>
        public List<Button> ScenarioButtons
        {
            get { return scenarioButtons; }
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy. With an empty list, neither the border
        /// color nor the layout changes.
        /// </summary>
        internal void UpdateButtons(List<Button> scenarioButtons)
        {
            this.scenarioButtons = scenarioButtons;

            if (scenarioButtons.Count > 0)
            {
                // The first button's BackColor becomes the border color restored after a drag.
                defaultBorderColor = scenarioButtons[0].BackColor;
                updateForm();
            }
        }

        /// <summary>
        /// Clears the panel, sizes the form and panel from the button count, then places every
        /// button at a fixed 120x38 with 5-pixel gaps.
        /// </summary>
        public void updateForm()
        {
            mainPanel.Controls.Clear();

            if (isVertical)
            {
                //default values for button placement
                int newX = 5;
                int newY = 5;
                int pinX = 50;
                int height = 150;
                int btnH = 38;
                int btnW = 120;

                _picBoxPin.Location = new Point(30, 2);
                int btnAmount = scenarioButtons.Count;

                if (btnAmount > 0)
                {
                    // In this branch pinX holds the form height, count*(38+5)+35. For example, 4
                    // buttons give 207. 17 buttons give 766, which is clamped to 720 with a
                    // 175-wide form; the 685-high AutoScroll panel then scrolls the 736 pixels of
                    // buttons.
                    pinX = btnAmount * (btnH + 5) + 35;
                    if (pinX > this.maxSize.Height)
                    {
                        pinX = this.maxSize.Height;
                        height = 175;
                        this.Size = new Size(height, pinX);
                        mainPanel.Width = btnW + 35;
                        mainPanel.Height = pinX - 35;
                        mainPanel.Location = new Point(10, 20);
                    }
                    else
                    {
                        height = 150;
                        this.Size = new Size(height, pinX);
                        mainPanel.Width = btnW + 10;
                        mainPanel.Height = pinX - 35;
                        mainPanel.Location = new Point(10, 20);
                    }
                }

                foreach (Button btn in this.scenarioButtons)
                {
                    // Each button's Tag must be a TaggedItemShared whose Tag is a ScenarioView;
                    // otherwise the next line throws.
                    ScenarioView PrintView = (btn.Tag as TaggedItemShared).Tag as ScenarioView;
                    toolTip.SetToolTip(btn, PrintView.ScenarioDescription);

                    //update button position and next free space
                    btn.Location = new Point(newX, newY);
                    btn.AutoSize = false;
                    btn.Size = new Size(btnW, btnH);
                    newY = newY + btnH + 5;

                    //add to Panel
                    this.mainPanel.Controls.Add(btn);
                }
            }
            else
            {
                //default values for button placement
                int newX = 5;
                int newY = 3;
                int pinX = 80;
                int height = 150;
                int btnH = 38;
                int btnW = 120;

                int btnAmount = scenarioButtons.Count;

                _picBoxPin.Location = new Point(7, 25);
                if (btnAmount > 0)
                {
                    // In this branch height holds the form width, count*(120+5)+35. For example, 3
                    // buttons give 410, while 6 give 785, which is clamped to 720 with a 100-high
                    // form and a taller panel.
                    height = btnAmount * (btnW + 5) + 35;
                    if (height > maxSize.Width)
                    {
                        height = maxSize.Width;
                        pinX = 100;
                        this.Size = new Size(height, pinX);
                        mainPanel.Height = btnH + 35;
                        mainPanel.Width = height - 50;
                        mainPanel.Location = new Point(30, 16);
                    }
                    else
                    {
                        pinX = 75;
                        this.Size = new Size(height, pinX);
                        mainPanel.Height = btnH + 10;
                        mainPanel.Width = height - 20;
                        mainPanel.Location = new Point(20, 16);
                    }
                }
                // Buttons advance left to right at a fixed y of 3.
                foreach (Button btn in this.scenarioButtons)
                {
                    ScenarioView PrintView = (btn.Tag as TaggedItemShared).Tag as ScenarioView;
                    toolTip.SetToolTip(btn, PrintView.ScenarioDescription);

                    //update button position and next free space
                    btn.Location = new Point(newX, newY);
                    btn.AutoSize = false;
                    btn.Size = new Size(btnW, btnH);
                    newX = newX + btnW + 5;

                    //add to Panel
                    this.mainPanel.Controls.Add(btn);
                }
            }

            // Repaints so the rounded background matches the new size.
            this.Refresh();
        }

        /// <summary>
        /// When pinned, an assigned value is ignored and the limit becomes the current size plus
        /// 150 in each direction; SetMaxSize assigns without this rule.
        /// </summary>
        public Size MaxSize
        {
            get
            {
                return maxSize;
            }
            set
            {
                if (!autoHideDisabled)
                {
                    this.maxSize = value;
                }
                else
                {
                    this.maxSize = new Size(this.Size.Width + 150, this.Size.Height + 150);
                }
            }
        }

        internal void SetMaxSize(Size size)
        {
            this.maxSize = size;
        }

        /// <summary>
        /// Toggles the pin, swaps the icon and saves the state at once.
        /// </summary>
        private void _picBoxPin_Click(object sender, EventArgs e)
        {
            autoHideDisabled = !autoHideDisabled;
            if (autoHideDisabled)
            {
                _picBoxPin.BackgroundImage = pinLockedImage;
            }
            else
            {
                _picBoxPin.BackgroundImage = pinHideImage;
            }

            Settings.Default.ScenarioFormAlwaysVisible = autoHideDisabled;
            Settings.Default.Save();
        }

        /// <summary>
        /// Flips orientation and saves it, then raises AppereanceNeedsChange.
        /// </summary>
        private void _picBoxHorVer_Click(object sender, EventArgs e)
        {
            if (isVertical)
            {
                isVertical = false;
            }
            else
            {
                isVertical = true;
            }

            Settings.Default.ScenarioOrientationVertical = isVertical;
            Settings.Default.Save();
            if (AppereanceNeedsChange != null)
            {
                AppereanceNeedsChange(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shared by titelPanel, leftTitelPanel and _picBoxHorVer, so e.X and e.Y are relative to
        /// whichever of these was pressed.
        /// </summary>
        private void titelPanel_MouseDown(object sender, MouseEventArgs e)
        {
            mouse_pos.X = e.X;
            mouse_pos.Y = e.Y;
            mouse_is_down = true;
        }

        /// <summary>
        /// Keeps the grab offset; for example, a cursor at (500,300) with offset (20,5) puts the
        /// form at (480,295). Location and size are saved on every move event.
        /// </summary>
        private void titelPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouse_is_down)
            {
                Point pos = Control.MousePosition;
                pos.X = pos.X - mouse_pos.X;
                pos.Y = pos.Y - mouse_pos.Y;
                Location = pos;

                Settings.Default.ScenarioFormLocation = pos;
                Settings.Default.ScenarioFormSize = Size;
                Settings.Default.Save();
            }
        }

        private void titelPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse over a title control pins an unpinned form, so dragging it also
            // pins it.
            mouse_is_down = false;
            if (!autoHideDisabled)
            {
                _picBoxPin_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// The order was already changed during DragOver; the drop only restores the border and
        /// notifies listeners.
        /// </summary>
        private void mainPanel_DragDrop(object sender, DragEventArgs e)
        {
            isDragging = false;
            Button btn = (Button)e.Data.GetData(typeof(Button));
            btn.FlatAppearance.BorderColor = defaultBorderColor;

            if (scenarioButtonsOrderChangedEvent != null)
            {
                scenarioButtonsOrderChangedEvent(this, new EventArgs());
            }
        }
        public event EventHandler scenarioButtonsOrderChangedEvent;

        /// <summary>
        /// If the data is not a Button, or there is only one button, Effect is not set to Move.
        /// </summary>
        private void mainPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Button)))
            {
                if (scenarioButtons.Count > 1)
                {
                    isDragging = true;
                    e.Effect = DragDropEffects.Move;
                    Button btn = (Button)e.Data.GetData(typeof(Button));
                    btn.FlatAppearance.BorderColor = Color.Yellow;
                }
            }
        }

        private void mainPanel_DragOver(object sender, DragEventArgs e)
        {
            // Only the vertical layout reorders during a drag; horizontal drags change nothing.
            if (isDragging)
            {
                if (isVertical)
                {
                    Button btn = (Button)e.Data.GetData(typeof(Button));
                    // Both terms go through PointToScreen, so the form's client offset cancels
                    // out. That leaves the cursor minus the form location minus the panel
                    // location, compared against the buttons' panel-relative Bounds.
                    Point resizePoint = new Point((this.PointToScreen(Cursor.Position).X - this.PointToScreen(this.Location).X - mainPanel.Location.X),
                            this.PointToScreen(Cursor.Position).Y - this.PointToScreen(this.Location).Y - mainPanel.Location.Y);

                    reorganizeList(btn, resizePoint);
                }
            }
        }

        /// <summary>
        /// Moves the dragged button to the index of the first button under the point. [A,B,C] with
        /// C over A gives [C,A,B]; A over C takes index 2, removes A and inserts it to give
        /// [B,C,A].
        /// </summary>
        private void reorganizeList(Button draggingBtn, Point rP)
        {
            Button btnToBePlacedAt = draggingBtn;

            foreach (Button btn in scenarioButtons)
            {
                if (btn.Bounds.Contains(rP))
                {
                    btnToBePlacedAt = btn;
                    break;
                }
            }
            if (btnToBePlacedAt != draggingBtn)
            {
                int index = scenarioButtons.IndexOf(btnToBePlacedAt);
                scenarioButtons.Remove(draggingBtn);
                scenarioButtons.Insert(index, draggingBtn);
                updateForm();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// mainPanel needs AllowDrop for the drag handlers to fire; BackColor equals
        /// TransparencyKey, so unpainted areas show through, and Opacity is 0.8.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.Panel();
            this._picBoxPin = new System.Windows.Forms.PictureBox();
            this.titelPanel = new System.Windows.Forms.Panel();
            this._picBoxHorVer = new System.Windows.Forms.PictureBox();
            this.leftTitelPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._picBoxPin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picBoxHorVer)).BeginInit();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.AllowDrop = true;
            this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mainPanel.AutoScroll = true;
            this.mainPanel.BackColor = System.Drawing.Color.Transparent;
            this.mainPanel.Location = new System.Drawing.Point(10, 20);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(128, 290);
            this.mainPanel.TabIndex = 0;
            this.mainPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.mainPanel_DragDrop);
            this.mainPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.mainPanel_DragEnter);
            this.mainPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.mainPanel_DragOver);
            // 
            // _picBoxPin
            // 
            this._picBoxPin.BackColor = System.Drawing.Color.Transparent;
            this._picBoxPin.Location = new System.Drawing.Point(30, 2);
            this._picBoxPin.Name = "_picBoxPin";
            this._picBoxPin.Size = new System.Drawing.Size(16, 16);
            this._picBoxPin.TabIndex = 1;
            this._picBoxPin.TabStop = false;
            this._picBoxPin.Click += new System.EventHandler(this._picBoxPin_Click);
            // 
            // titelPanel
            // 
            this.titelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titelPanel.BackColor = System.Drawing.Color.Transparent;
            this.titelPanel.Location = new System.Drawing.Point(0, 2);
            this.titelPanel.Name = "titelPanel";
            this.titelPanel.Size = new System.Drawing.Size(149, 16);
            this.titelPanel.TabIndex = 2;
            this.titelPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseDown);
            this.titelPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseMove);
            this.titelPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseUp);
            // 
            // _picBoxHorVer
            // 
            this._picBoxHorVer.BackColor = System.Drawing.Color.Transparent;
            this._picBoxHorVer.Location = new System.Drawing.Point(7, 2);
            this._picBoxHorVer.Name = "_picBoxHorVer";
            this._picBoxHorVer.Size = new System.Drawing.Size(16, 16);
            this._picBoxHorVer.TabIndex = 3;
            this._picBoxHorVer.TabStop = false;
            this._picBoxHorVer.Click += new System.EventHandler(this._picBoxHorVer_Click);
            this._picBoxHorVer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseDown);
            this._picBoxHorVer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseMove);
            this._picBoxHorVer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseUp);
            // 
            // leftTitelPanel
            // 
            this.leftTitelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.leftTitelPanel.BackColor = System.Drawing.Color.Transparent;
            this.leftTitelPanel.Location = new System.Drawing.Point(0, 9);
            this.leftTitelPanel.Name = "leftTitelPanel";
            this.leftTitelPanel.Size = new System.Drawing.Size(10, 303);
            this.leftTitelPanel.TabIndex = 3;
            this.leftTitelPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseDown);
            this.leftTitelPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseMove);
            this.leftTitelPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.titelPanel_MouseUp);
            // 
            // SlidingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.ClientSize = new System.Drawing.Size(150, 324);
            this.ControlBox = false;
            this.Controls.Add(this._picBoxHorVer);
            this.Controls.Add(this._picBoxPin);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.titelPanel);
            this.Controls.Add(this.leftTitelPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SlidingForm";
            this.Opacity = 0.8D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SlidingForm";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.FromArgb(255, 192, 192);
            this.MouseLeave += new System.EventHandler(this.SlidingForm_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this._picBoxPin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picBoxHorVer)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
