/*
 * Base for map markers. It holds an id Guid, a position, a size and two icon paths, and loads the
 * active and inactive icon images from those paths. A path equal to the "DEFAULT" sentinel is not
 * loaded and leaves its image null, and a failed load is swallowed the same way, so callers must
 * handle null images. Setting either path property reloads its image, but setting the sentinel or
 * a failing path keeps the previous image.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapObjectItem
    {
        /// <summary>
        /// Public, static and writable, so changing them changes which path counts as the sentinel
        /// for every item created or updated afterwards.
        /// </summary>
        public static String DEFAULT_IMAGE_PATH_ACTIVE = "DEFAULT";
        public static String DEFAULT_IMAGE_PATH_INACTIVE = "DEFAULT";

        private Size mapObjectItemSize;
        private float positionX;
        private float positionY;
        private Image backgroundImage_Active = null;
        private Image backgroundImage_Inactive = null;
        private string imagePath_active;
        private string imagePath_inactive;
        private System.Guid mapItemObjectId;

        /// <summary>
        /// Leaves the id as Guid.Empty and the paths and images null, with the position at (1,1).
        /// </summary>
        public MapObjectItem()
        {
            positionX = 1;
            positionY = 1;
        }

        /// <summary>
        /// Both paths must be non-null, since Equals is called on them; a null path throws
        /// NullReferenceException out of the constructor.
        /// </summary>
        public MapObjectItem(Guid mapItemId, Size size, float posX, float posY, String imgPath_active, String imgPath_inactive)
       {
           mapItemObjectId = mapItemId;
           
           positionX = posX;
           positionY = posY;
           imagePath_active = imgPath_active;
           imagePath_inactive = imgPath_inactive;
           mapObjectItemSize = size;
           
            if (!imagePath_active.Equals(DEFAULT_IMAGE_PATH_ACTIVE))
            {
                try
                {
                     // Image.FromFile keeps the file open while the image exists.
                     backgroundImage_Active = Image.FromFile(imagePath_active);
                }
                catch (Exception)
                {
                }
            }

            if (!imagePath_inactive.Equals(DEFAULT_IMAGE_PATH_INACTIVE))
            {
                try
                {
                     backgroundImage_Inactive = Image.FromFile(imagePath_inactive);
                }
                catch (Exception)
                {
                }
            }
        }

        public Guid MapItemObjectId
        {
            get { return this.mapItemObjectId; }
            set { this.mapItemObjectId = value; }
        }

        public String IconImagePath_active
        {
            get { return this.imagePath_active; }
            set { 
                // The new path is kept even when its image fails to load, so IconImagePath_active
                // and BackgroundImage_Active can disagree.
                this.imagePath_active = value;
                if (!imagePath_active.Equals(DEFAULT_IMAGE_PATH_ACTIVE))
                {
                    try
                    {
                         backgroundImage_Active = Image.FromFile(imagePath_active);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public String IconImagePath_inactive
        {
            get { return this.imagePath_inactive; }
            set
            {
                this.imagePath_inactive = value;
                if (!imagePath_inactive.Equals(DEFAULT_IMAGE_PATH_INACTIVE))
                {
                    try
                    {
                         backgroundImage_Inactive = Image.FromFile(imagePath_inactive);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public float PositionX
        {
            get { return this.positionX; }
            set 
            {
                    this.positionX = value;
            }
        }

        public float PositionY
        {
            get { return this.positionY; }
            set 
            {
                    this.positionY = value;
            }
        }

        public Size MapObjectItemSize
        {
            get { return this.mapObjectItemSize; }
            set { this.mapObjectItemSize = value; }
        }

        /// <summary>
        /// Read-only, and changed only through the constructor or the path setters.
        /// </summary>
        public Image BackgroundImage_Active
        {
            get => backgroundImage_Active;
        }

        public Image BackgroundImage_Inactive
        {
            get => backgroundImage_Inactive;
        }

    }
}
