using System;

namespace QuadeVik.SmartRCController.RestServer.Model
{
    public class RoleResponse
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsAdmin { get; set; }
    }
}
