/*
 * Plain data holder pairing a string identifier with a name.
 */
namespace BellaLix.AbstractItemOverlay.Shared.Models
{
    public class AbstractItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
