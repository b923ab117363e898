using System;
using System.Collections.Generic;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class UserResponse
    {
        public string Name { get; set; }
        public string Sid { get; set; }
        public bool IsAdmin { get; set; }
        public List<Guid> Roles { get; set; }
    }
}
