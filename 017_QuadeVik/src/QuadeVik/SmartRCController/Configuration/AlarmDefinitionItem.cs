/*
 * Plain data holder pairing a Guid identifier with a name.
 */
using System;

namespace QuadeVik.SmartRCController.Configuration
{
    public class AlarmDefinitionItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
