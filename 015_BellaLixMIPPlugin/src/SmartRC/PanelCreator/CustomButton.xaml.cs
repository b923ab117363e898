/*
 * Loads the XAML layout, then adds a trash image that fills PlayGround. The image is exposed
 * through DeleteBtn for other code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// Interaktionslogik für CustomButton.xaml
    /// </summary>
    public partial class CustomButton : UserControl
    {
        private Image deleteBtn;
        private ImageSource _trash;
        public CustomButton()
        {

            // Built before InitializeComponent; it is needed only when the image is created
            // afterwards.
            _trash = WPFImageHelper.CreateImageSourceFromImage(Properties.Resources.trash);
            InitializeComponent();
            deleteBtn = new Image();
            deleteBtn.Source = _trash;
            deleteBtn.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            deleteBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // NaN width and height mean automatic size, so with stretch alignment the image fills
            // PlayGround.
            deleteBtn.Width = Double.NaN;
            deleteBtn.Height = Double.NaN;
            // PlayGround exists only after InitializeComponent, so this must come after it.
            PlayGround.Children.Add(deleteBtn);
        }

        /// <summary>
        /// The setter only replaces the field; the image already placed in PlayGround stays.
        /// </summary>
        public Image DeleteBtn
        {
            get { return deleteBtn; }
            set { deleteBtn = value; }
        }
    }
}
