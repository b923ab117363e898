namespace SmartXDisplayDriver.Configuration
{
    /// <summary>
    /// Indices of the view point form's tree images, in the order the form adds them: 0 map,
    /// 1 camera, 2 preset, 3 eye, 4 server, 5 carousel, 6 special view, 7 image, 8 web.
    /// </summary>
    public enum TreeViewImages
    {
        Camera = 1,
        Carroussel = 5,
        Special = 6,
        Image = 7,
        Website = 8
    }
}
