using System;
using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// The properties of an Active Image tile: the image file and its layout.
    /// </summary>
    public class ActiveImageViewPropertiesUserControl : VideoOS.Platform.Client.PropertiesUserControl
    {
        private readonly ActiveImageViewItemManager _viewItemManager;
        private readonly TextBox _TxtImagePath = new TextBox { Dock = DockStyle.Top };
        private readonly ComboBox _CmbImageLayout = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public ActiveImageViewPropertiesUserControl(ActiveImageViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;
            _CmbImageLayout.Items.AddRange(Enum.GetNames(typeof(ImageLayout)));
            Controls.Add(_CmbImageLayout);
            Controls.Add(new Label { Text = "Image layout:", Dock = DockStyle.Top });
            Controls.Add(_TxtImagePath);
            Controls.Add(new Label { Text = "Image file:", Dock = DockStyle.Top });
        }

        public override void Init()
        {
            _TxtImagePath.Text = _viewItemManager.ImagePath ?? string.Empty;
            _CmbImageLayout.SelectedItem = _viewItemManager.ImgLayout == null ? ImageLayout.Center.ToString() : _viewItemManager.ImageLayout.ToString();
        }

        public override void Close()
        {
            _viewItemManager.ImagePath = _TxtImagePath.Text;
            _viewItemManager.ImgLayout = (string)_CmbImageLayout.SelectedItem ?? ImageLayout.Center.ToString();
        }
    }
}
