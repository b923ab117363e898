/*
 * Shows a configured image and an optional text label inside a Smart Client view item. The
 * constructor subscribes to the manager's PropertyChangedEvent, each raise rebuilds both image and
 * label through setImage, and Close unsubscribes again. setImage loads a bitmap from the manager's
 * ImagePath and converts it to a WPF ImageSource with a PNG round trip in
 * CreateImageSourceFromImage. It then maps the WinForms ImageLayout onto a WPF Stretch and styles
 * and places the label from the manager's CameraLabel. Releasing the left button on the background
 * raises the view item's click or double-click event.
 */
using BellaLix.MIPPlugin.SmartRC.Background;
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Drawing.Imaging;
using Control = System.Windows.Controls.Control;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Image = System.Windows.Controls.Image;
using ImageLayout = System.Windows.Forms.ImageLayout;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    public partial class ActiveImageViewItemUserControlWPF : ViewItemWpfUserControl
	{
		/// <summary>
		/// Supplies the image path, layout and label settings for the control's whole lifetime; its
		/// event is attached in the constructor and must be detached in Close.
		/// </summary>
		private ActiveImageViewItemManager _viewItemManager;

		public ActiveImageViewItemUserControlWPF(ActiveImageViewItemManager activeImageViewItemManager)
		{
			_viewItemManager = activeImageViewItemManager;
			// InitializeComponent has to run before setImage, because setImage writes to _imageBox
			// and _label, which come from the XAML.
			InitializeComponent();
			SetUpApplicationEventListeners();
			// Set up UI
			setImage();
		}

		private void SetUpApplicationEventListeners()
		{
			// Every settings change on the manager leads to a full redraw through setImage.
			_viewItemManager.PropertyChangedEvent += new EventHandler(viewItemManager_PropertyChangedEvent);
		}

		private void RemoveApplicationEventListeners()
		{
			// A new delegate instance can remove the handler because delegate equality compares
			// the target object and method, not the instance.
			_viewItemManager.PropertyChangedEvent -= new EventHandler(viewItemManager_PropertyChangedEvent);
		}

		void viewItemManager_PropertyChangedEvent(object sender, EventArgs e)
		{
			setImage();
		}

        private void setImage()
        {
            try
            {
                // set image in background panel
                System.Drawing.Image image = null;
                // A missing or unreadable file, or a null path, leaves image null; the displayed
                // image is then cleared and the label update still runs.
                try 
                {
                    image = new System.Drawing.Bitmap(_viewItemManager.ImagePath);
                } catch(Exception e){}
                if (image == null)
                {
                    _imageBox.Source = null;
                }
                else
                {
                    // The using disposes the GDI+ bitmap right after conversion, because the
                    // converted frame no longer depends on it.
                    using (image) { _imageBox.Source = CreateImageSourceFromImage(image); }
                    // WinForms layouts map to WPF as follows: Stretch to Fill (aspect ratio
                    // ignored), Zoom to Uniform (aspect ratio kept), and Center or any other
                    // value, such as Tile, to None (native size).
                    if (_viewItemManager.ImageLayout == ImageLayout.Stretch)
                    {
                        _imageBox.Stretch = System.Windows.Media.Stretch.Fill;
                    }
                    else if (_viewItemManager.ImageLayout == ImageLayout.Zoom)
                    {
                        _imageBox.Stretch = System.Windows.Media.Stretch.Uniform;
                    }
                    else if (_viewItemManager.ImageLayout == ImageLayout.Center)
                    {
                        _imageBox.Stretch = System.Windows.Media.Stretch.None;
                    }
                    else
                    {
                        _imageBox.Stretch = System.Windows.Media.Stretch.None;
                    }
                }

                // The label is updated only when a CameraLabel with non-empty text exists;
                // otherwise the previous text and style stay on screen.
                if (_viewItemManager.CameraLabel != null)
                {
                    if (!_viewItemManager.CameraLabel.LabelText.Equals(String.Empty))
                    {
                        CameraLabel cameraLabel = _viewItemManager.CameraLabel;
                        // The GDI+ Font is built only to read its Italic and Bold flags, which
                        // come from the combined FontStyle bits.
                        Font font = new Font(cameraLabel.FontType, cameraLabel.FontSize, cameraLabel.FontStyle);
                        System.Windows.FontStyle fontStyle = (font.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal);
                        System.Windows.FontWeight fontWeight = (font.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Regular);

                        _label.Text = cameraLabel.LabelText;
                        _label.FontSize = cameraLabel.FontSize;
                        _label.FontFamily = new System.Windows.Media.FontFamily(cameraLabel.FontType);
                        _label.FontStyle = fontStyle;
                        _label.FontWeight = fontWeight;
                        _label.Foreground = cameraLabel.LabelBrush;
                        _label.Background = cameraLabel.LabelBackgroundBrush;
                        LabelPosition alignment = cameraLabel.Alignment;

                        // Only the offsets on the anchored sides are filled in, so LabelPosition
                        // becomes a distance from those edges. For example, BOTTOM_RIGHT with
                        // LabelPosition (10, 20) gives Margin (0, 0, 10, 20): 10 from the right
                        // edge and 20 from the bottom.
                        int offsetLeft = 0;
                        int offsetTop = 0;
                        int offsetRight = 0;
                        int offsetBottom = 0;


                        if (alignment == LabelPosition.BOTTOM_LEFT || alignment == LabelPosition.TOP_LEFT)
                        {
                            _label.HorizontalAlignment = HorizontalAlignment.Left;
                            offsetLeft = cameraLabel.LabelPosition.X;
                        }
                        else if (alignment == LabelPosition.BOTTOM_CENTER || alignment == LabelPosition.TOP_CENTER)
                        {
                            // Centred labels get no horizontal offset, so LabelPosition.X is
                            // ignored for them.
                            _label.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        else if (alignment == LabelPosition.BOTTOM_RIGHT || alignment == LabelPosition.TOP_RIGHT)
                        {
                            _label.HorizontalAlignment = HorizontalAlignment.Right;
                            offsetRight = cameraLabel.LabelPosition.X;
                        }
                        if (alignment == LabelPosition.BOTTOM_LEFT || alignment == LabelPosition.BOTTOM_CENTER || alignment == LabelPosition.BOTTOM_RIGHT)
                        {
                            _label.VerticalAlignment = VerticalAlignment.Bottom;
                            offsetBottom = cameraLabel.LabelPosition.Y;
                        }
                        else if (alignment == LabelPosition.TOP_RIGHT || alignment == LabelPosition.TOP_CENTER || alignment == LabelPosition.TOP_LEFT)
                        {
                            _label.VerticalAlignment = VerticalAlignment.Top;
                            offsetTop = cameraLabel.LabelPosition.Y;
                        }
                        // The whole margin is replaced on each update, so offsets from an earlier
                        // alignment do not linger.
                        _label.Margin = new System.Windows.Thickness(offsetLeft, offsetTop, offsetRight, offsetBottom);
                    }
                }
            }
            catch (Exception e) { }
        }

		/// <summary>
		/// Called when the ViewItem is closed (deleted)
		/// </summary>
		/// <remarks>
		/// Provides an opportunity to perform cleanup</remarks>
		public override void Close()
		{
			// Detaches from the manager so that later setting changes no longer reach this closed
			// control.
			RemoveApplicationEventListeners();
		}

		/// <summary>
		/// OPTIONAL - The ViewItem default toolbar can be hidden if .ShowToolbar is false;
		/// </summary>
		/// <returns>true(default) to show the ViewItem toolbar; otherwise false</returns>
		public override bool ShowToolbar
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// OPTIONAL - Some ViewItem's can not be maximized, for instance if that meaning is exclusive for the context the ViewItem serves
		/// </summary>
		/// <returns>true (default) if the ViewItem can be maximized; otherwise false</returns>
		public override bool Maximizable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// OPTIONAL - Indicates whether the ViewItem can be selected
		/// </summary>
		/// <returns>true if the ViewItem can be selected; otherwise false</returns>
		public override bool Selectable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// OPTIONAL - Context for the UserControl to indicate whether the user has chosen to maximize the control
		/// </summary>
		public override bool Maximized
		{
			set
			{
				if (base.Maximized != value)
				{
					// Store the new value
					base.Maximized = value;
				}
			}
		}

		/// <summary>
		/// OPTIONAL - Context for the UserControl to indicate whether it's selected.
		/// </summary>
		public override bool Selected
		{
			get
			{
				return base.Selected;
			}
			set
			{
				base.Selected = value;
			}
		}
        /// <summary>
        /// Encodes the bitmap as PNG into memory and decodes it as a BitmapFrame.
        /// BitmapCacheOption.OnLoad reads all pixels before the using disposes the stream, so the
        /// returned source stays valid afterwards.
        /// </summary>
        public static ImageSource CreateImageSourceFromImage(System.Drawing.Image source)
        {
            using (var ms = new MemoryStream())
            {
                source.Save(ms, ImageFormat.Png);
                // Rewinds the stream so the decoder starts at the first PNG byte instead of at the
                // end of what Save wrote.
                ms.Seek(0, SeekOrigin.Begin);

                return BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        private void Background_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // ClickCount counts rapid successive clicks. A double click therefore fires a click on
            // its first release and a double-click on its second, and a ClickCount of 0 fires
            // nothing.
            if (e.ClickCount > 1)
            {
                FireDoubleClickEvent();
            }
            else if (e.ClickCount == 1)
            {
                FireClickEvent();
            }
        }
	}
}
