namespace QuadeVik.SmartRCController.RestServer.Model
{
    /// <summary>
    /// One cell of a monitor layout as the SmartRC reports it (x, y, w, h in the layout's
    /// coordinates); -1,-1,1,1 marks a hidden cell.
    /// </summary>
    public class RectangleInfo
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
    }
}
