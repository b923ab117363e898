// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    public class ReferenceList : List<Reference>
    {
    }
}
