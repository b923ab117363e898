/*
 * Keeps an image path, an image layout text and a camera label object for a Smart Client view
 * item, stored as string properties of the base manager. PropertiesLoaded reads the three keys
 * with GetProperty, sets propertiesAreLoaded and raises PropertyChangedEvent. If a control is
 * generated before that has happened, UpdatePropertiesFromBaseClass reads the same keys straight
 * from _properties. The setters write back through SetProperty and SaveProperties. ImagePath and
 * ImgLayout also raise PropertyChangedEvent, while CameraLabel does not.
 */
using System;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartRC;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    public class ActiveImageViewItemManager : VideoOS.Platform.Client.ViewItemManager
    {
        public ActiveImageViewItemManager()
            : base("ActiveImageViewItemManager")
        {
        }

        private string _imagePath;
        private string _imageLayout;
        private Background.CameraLabel _cameraLabel;
        /// <summary>
        /// Set only by PropertiesLoaded. While it is false, each Generate...UserControl call first
        /// pulls the values from _properties.
        /// </summary>
        private bool propertiesAreLoaded = false;

        public override void PropertiesLoaded()
        {
            // Unlike the two reads below, this one is not inside a try, so a failure here leaves
            // the method before the flag is set and before the event is raised.
            _imagePath = GetProperty("imagepath");
            // A missing or failing layout or label read is ignored, which keeps the field's
            // previous value (null on the first load).
            try
            {
                _imageLayout = GetProperty("imagelayout");
            }
            catch (Exception)
            {
            }

            try
            {
                Background.XmlSerializationTask<Background.CameraLabel> serializer = new Background.XmlSerializationTask<Background.CameraLabel>();
                String x = GetProperty("label_object");
                // The label is kept as a string produced by XmlSerializationTask and is turned
                // back into an object here, matching the CameraLabel setter.
                _cameraLabel = serializer.DeserializeFromString(x);
            }
            catch (Exception)
            {
            }

            // The flag is set before the event, so a handler that generates a control will not
            // reload from _properties.
            propertiesAreLoaded = true;
            PropertyChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the properties have been (re)loaded or the image or its layout set, so the
        /// controls show them.
        /// </summary>
        public event EventHandler PropertyChangedEvent;

        /// <summary>
        /// Fallback loader that uses the same keys and the same error handling as PropertiesLoaded.
        /// It neither sets the loaded flag nor raises the event, so it runs again on every control
        /// generation until PropertiesLoaded has been called.
        /// </summary>
        public void UpdatePropertiesFromBaseClass()
        {
            // This read is outside any try, so a failure propagates to the Generate...UserControl
            // call that triggered it.
            _imagePath = _properties["imagepath"].ToString();
            try
            {
                _imageLayout = _properties["imagelayout"].ToString();
            }
            catch (Exception)
            {
            }

            try
            {
                Background.XmlSerializationTask<Background.CameraLabel> serializer = new Background.XmlSerializationTask<Background.CameraLabel>();
                String x = _properties["label_object"].ToString();
                _cameraLabel = serializer.DeserializeFromString(x);
            }
            catch (Exception)
            {
            }
        }

        public override VideoOS.Platform.Client.ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            // Loads the values here only when PropertiesLoaded has not yet run, so the control
            // reads current values in its constructor.
            if (!propertiesAreLoaded)
            {
                UpdatePropertiesFromBaseClass();
            }
            return new ActiveImageViewItemUserControlWPF(this);
        }

        public override VideoOS.Platform.Client.ViewItemUserControl GenerateViewItemUserControl()
        {
            if (!propertiesAreLoaded)
            {
                UpdatePropertiesFromBaseClass();
            }
            return new ActiveImageViewItemUserControl(this);
        }

        /// <summary>
        /// The properties control is created without any loading step and reads the manager as it
        /// stands.
        /// </summary>
        public override VideoOS.Platform.Client.PropertiesUserControl GeneratePropertiesUserControl()
        {
            return new ActiveImageViewPropertiesUserControl(this);
        }

        public string ImagePath
        {
            get { return _imagePath; }
            // A null value makes ToString throw after the field has already been assigned, so
            // nothing is saved and no event is raised.
            set
            {
                _imagePath = value;
                SetProperty("imagepath", _imagePath.ToString());
                SaveProperties();
                PropertyChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raw layout text as stored. The ImageLayout property below turns it into an enum value.
        /// </summary>
        public string ImgLayout
        {
            get { return _imageLayout; }
            set
            {
                _imageLayout = value;
                SetProperty("imagelayout", _imageLayout.ToString());
                SaveProperties();
                PropertyChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Matches the stored text against ImageLayout names, ignoring case. An unknown text falls
        /// back to Center, as does a null text.
        /// </summary>
        public ImageLayout ImageLayout
        {
            get
            {
                if (_imageLayout == null)
                {
                    return ImageLayout.Center;
                }
                // Each comparison lowercases both sides, so "zoom" and "ZOOM" both give Zoom,
                // while a text such as "centre" matches nothing and reaches the Center default.
                if (_imageLayout.ToLower().Equals(ImageLayout.None.ToString().ToLower()))
                {
                    return ImageLayout.None;
                }
                else if (_imageLayout.ToLower().Equals(ImageLayout.Stretch.ToString().ToLower()))
                {
                    return ImageLayout.Stretch;
                }
                else if (_imageLayout.ToLower().Equals(ImageLayout.Tile.ToString().ToLower()))
                {
                    return ImageLayout.Tile;
                }
                else if (_imageLayout.ToLower().Equals(ImageLayout.Zoom.ToString().ToLower()))
                {
                    return ImageLayout.Zoom;
                }
                return ImageLayout.Center;
            }
        }

        /// <summary>
        /// Unlike ImagePath and ImgLayout, setting this does not raise PropertyChangedEvent, so
        /// open controls are not told about the change.
        /// </summary>
        public Background.CameraLabel CameraLabel
        {
            get
            {
                return _cameraLabel;
            }
            // The object is kept in the field and its serialized form is stored as a property.
            set
            {
                _cameraLabel = value;
                Background.XmlSerializationTask<Background.CameraLabel> serializer = new Background.XmlSerializationTask<Background.CameraLabel>();
                // The string is what PropertiesLoaded and UpdatePropertiesFromBaseClass
                // deserialize under the same "label_object" key.
                String x = serializer.SerializeObjectToString(value);

                SetProperty("label_object", x);
                SaveProperties();
            }
        }
    }
}
