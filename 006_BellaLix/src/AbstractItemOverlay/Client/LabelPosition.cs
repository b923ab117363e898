/*
 * Six label anchor positions, three along the top edge and three along the bottom.
 */
namespace BellaLix.AbstractItemOverlay.Client
{
    public enum LabelPosition
    {
        TOP_LEFT,
        TOP_CENTER,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_CENTER,
        BOTTOM_RIGHT
    }
}
