// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
// The site's configuration as the Configuration API shows it: camera groups are the site's Folder
// items (with the cameras and folders below them); layout groups and alarm definitions are the
// optional layoutgroup/layout and alarmdefinition elements of Site.xml; roles are its role elements
// (id, name, type), their users the site users whose property Role names them.
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform.ConfigurationItems
{
    public class ManagementServer
    {
        public ManagementServer(FQID fqid) : this(fqid.ServerId)
        {
        }

        public ManagementServer(ServerId serverId)
        {
            foreach (Item folder in SiteStore.MasterItem.GetChildren().Where(i => i.FQID.Kind == Kind.Folder))
                CameraGroupFolder.CameraGroups.Add(Group(folder));
            foreach (XElement g in SiteStore.Site.Elements("layoutgroup"))
            {
                LayoutGroup group = new LayoutGroup { Name = (string)g.Attribute("name") };
                foreach (XElement l in g.Elements("layout"))
                {
                    Layout layout = new Layout { Id = (string)l.Attribute("id"), Name = (string)l.Attribute("name") };
                    XElement definition = l.Element("DefinitionXml");
                    if (definition != null)
                        layout.Values["DefinitionXml"] = definition.Elements().First().ToString();
                    group.LayoutFolder.Layouts.Add(layout);
                }
                LayoutGroupFolder.LayoutGroups.Add(group);
            }
            foreach (XElement r in SiteStore.Site.Elements("role"))
            {
                Role role = new Role { Id = (string)r.Attribute("id"), Name = (string)r.Attribute("name"), RoleType = (string)r.Attribute("type") };
                foreach (Item user in Configuration.Instance.GetItemsByKind(Kind.User).Where(u => u.Properties.ContainsKey("Role") && u.Properties["Role"] == role.Name))
                {
                    role.Users.Add(user.Properties.ContainsKey("Sid") ? user.Properties["Sid"] : user.FQID.ObjectId.ToString());
                    role.UserFolder.Users.Add(new User { AccountName = user.Name, Sid = user.Properties.ContainsKey("Sid") ? user.Properties["Sid"] : user.FQID.ObjectId.ToString() });
                }
                RoleFolder.Roles.Add(role);
            }
            foreach (XElement a in SiteStore.Site.Elements("alarmdefinition"))
                AlarmDefinitionFolder.AlarmDefinitions.Add(new AlarmDefinition { Id = (string)a.Attribute("id"), Name = (string)a.Attribute("name") });
        }

        private static CameraGroup Group(Item folder)
        {
            CameraGroup group = new CameraGroup { Name = folder.Name };
            foreach (Item child in folder.GetChildren())
            {
                if (child.FQID.Kind == Kind.Folder)
                    group.CameraGroupFolder.CameraGroups.Add(Group(child));
                else if (child.FQID.Kind == Kind.Camera)
                    group.CameraFolder.Cameras.Add(new Camera(child.FQID));
            }
            return group;
        }

        public CameraGroupFolder CameraGroupFolder { get; } = new CameraGroupFolder();
        public LayoutGroupFolder LayoutGroupFolder { get; } = new LayoutGroupFolder();
        public AlarmDefinitionFolder AlarmDefinitionFolder { get; } = new AlarmDefinitionFolder();
        public RoleFolder RoleFolder { get; } = new RoleFolder();
    }
}
