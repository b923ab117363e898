using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QuadeVik.SmartRCController.SystemItems;

namespace QuadeVik.AbstractItem.IconHelper
{
    /// <summary>
    /// A pair of map icons for an abstract item: the image for the normal state and the image for
    /// the activated state, each under its own id. The ids are the keys of the map icon dictionary.
    /// The icon library grid shows the name, the normal image and the activated image, in this
    /// order.
    /// </summary>
    public class IconSet
    {
        private static IconSet _DefaultOutputIconSet;

        private string _IconSetName;
        private Guid _GuidNormal;
        private Image _ImageNormal;
        private Guid _GuidActivated;
        private Image _ImageActivated;

        public IconSet(string iconSetName, Guid guidNormal, Image imageNormal, Guid guidActivated, Image imageActivated)
        {
            _IconSetName = iconSetName;
            _GuidNormal = guidNormal;
            _ImageNormal = imageNormal;
            _GuidActivated = guidActivated;
            _ImageActivated = imageActivated;
        }

        /// <summary>
        /// The switch icons of the plug-in under the item kind ids, the icons the map shows for an
        /// item without an icon set of its own.
        /// </summary>
        public static IconSet DefaultOutputIconSet
        {
            get
            {
                if (_DefaultOutputIconSet == null)
                {
                    _DefaultOutputIconSet = new IconSet("Default", AbstractItemDeviceDefinition.SmartAbstractItemKind, QuadeVik.AbstractItem.Properties.Resources.switch_off,
                        AbstractItemDeviceDefinition.SmartAbstractItemActiveKind, QuadeVik.AbstractItem.Properties.Resources.switch_on);
                }
                return _DefaultOutputIconSet;
            }
        }

        public string IconSetName
        {
            get { return _IconSetName; }
            set { _IconSetName = value; }
        }

        public Image ImageNormal
        {
            get { return _ImageNormal; }
            set { _ImageNormal = value; }
        }

        public Image ImageActivated
        {
            get { return _ImageActivated; }
            set { _ImageActivated = value; }
        }

        [Browsable(false)]
        public Guid GuidNormal
        {
            get { return _GuidNormal; }
        }

        [Browsable(false)]
        public Guid GuidActivated
        {
            get { return _GuidActivated; }
        }

        [Browsable(false)]
        public string ImageNormalBase64
        {
            get { return ToBase64Png(_ImageNormal); }
        }

        [Browsable(false)]
        public string ImageActivatedBase64
        {
            get { return ToBase64Png(_ImageActivated); }
        }

        /// <summary>
        /// Entry 0 is the normal icon, entry 1 the activated one, as the plug-in definition adds them
        /// to the map icon dictionary.
        /// </summary>
        [Browsable(false)]
        public List<KeyValuePair<Guid, Icon>> DictionaryEntries
        {
            get
            {
                return new List<KeyValuePair<Guid, Icon>>
                {
                    new KeyValuePair<Guid, Icon>(_GuidNormal, ImagingHelper.ConvertToIcon(_ImageNormal)),
                    new KeyValuePair<Guid, Icon>(_GuidActivated, ImagingHelper.ConvertToIcon(_ImageActivated))
                };
            }
        }

        public override string ToString()
        {
            return _IconSetName;
        }

        private static string ToBase64Png(Image image)
        {
            if (image == null)
                return string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                new Bitmap(image).Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
