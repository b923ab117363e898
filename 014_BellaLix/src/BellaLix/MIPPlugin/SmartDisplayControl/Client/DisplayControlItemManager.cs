/*
 * Stores an image path for a view item. The path is loaded from the item's saved properties and
 * written back and saved each time it is set.
 */
namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{
    #region Using directives


    using VideoOS.Platform.Client;

    #endregion

    public class DisplayControlItemManager : ViewItemManager
    {
        private string imagePath;

        public DisplayControlItemManager()
            : base("DisplayControlItemManager")
        { }

        public override void PropertiesLoaded()
        {
            // Runs once the saved properties are available, so the field is empty until then.
            imagePath = GetProperty("ImagePath");
        }

        public string ImagePath
        {
            get
            {
                return imagePath;
            }

            set
            {
                imagePath = value;
                SetProperty("ImagePath", imagePath.ToString());
                // Saving in the setter makes each assignment persist at once.
                SaveProperties();
            }
        }
    }
}
