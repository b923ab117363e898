// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>A view item of a view: the name it shows (the camera's name for a camera).</summary>
    internal class ClientViewItem
    {
        private readonly Item _item;

        internal ClientViewItem(Item item)
        {
            _item = item;
        }

        public string DisplayName
        {
            get
            {
                string cameraId;
                if (_item.Properties.TryGetValue("CameraId", out cameraId))
                {
                    Item camera = Platform.Configuration.Instance.GetItem(new System.Guid(cameraId), Kind.Camera);
                    if (camera != null)
                        return camera.Name;
                }
                return _item.Name;
            }
        }
    }
}
