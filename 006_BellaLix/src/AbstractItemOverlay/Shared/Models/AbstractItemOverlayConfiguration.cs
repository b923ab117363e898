/*
 * Model type that adds no members to the Configuration base it inherits from.
 */
using ER.Common.EntityService;
using ER.RecorderAPI;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using VideoOS.Platform;

namespace BellaLix.AbstractItemOverlay.Shared.Models
{
    public class AbstractItemOverlayConfiguration : Configuration
    {
        
    }
}
