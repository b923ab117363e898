// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// Rights come from the site's users (Site.xml): a user whose property Role is "Administrators" has
// every right; any other user has the security action ids listed in its property Rights (";"-separated,
// each optionally "@<item id>" for one item). In the Event Server the current context is the service,
// which has every right.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Platform.Util
{
    public static class SecurityAccess
    {
        private static readonly HashSet<Guid> _registered = new HashSet<Guid>();

        public static void RegisterItem(Item item)
        {
            lock (_registered) _registered.Add(item.FQID.ObjectId);
        }

        public static void UnregisterItem(Item item)
        {
            lock (_registered) _registered.Remove(item.FQID.ObjectId);
        }

        /// <summary>Checks the right for the current user; throws NotAuthorizedMIPException when not granted.</summary>
        public static void CheckPermission(Item item, string securityActionId)
        {
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Service)
                return;
            CheckPermission(item, securityActionId, VideoOS.Platform.Login.LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite).UserName);
        }

        /// <summary>Checks the right for the user named by its name, SID or id; throws NotAuthorizedMIPException when not granted.</summary>
        public static void CheckPermission(Item item, string securityActionId, string user)
        {
            if (!HasPermission(item, securityActionId, user))
                throw new NotAuthorizedMIPException("User '" + user + "' has no right '" + securityActionId + "' on '" + (item != null ? item.Name : "") + "'");
        }

        /// <summary>The items the current user has the right on.</summary>
        public static List<Item> BuildPermissionList(List<Item> items, string securityActionId)
        {
            List<Item> permitted = new List<Item>();
            foreach (Item item in items)
            {
                try
                {
                    CheckPermission(item, securityActionId);
                    permitted.Add(item);
                }
                catch (NotAuthorizedMIPException)
                {
                }
            }
            return permitted;
        }

        private static bool HasPermission(Item item, string securityActionId, string user)
        {
            Item userItem = FindUser(user);
            if (userItem == null)
                return false;
            string role;
            if (userItem.Properties.TryGetValue("Role", out role) && role == "Administrators")
                return true;
            string rights;
            if (!userItem.Properties.TryGetValue("Rights", out rights))
                return false;
            foreach (string right in rights.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = right.Trim().Split('@');
                if (parts[0] != securityActionId)
                    continue;
                if (parts.Length == 1 || (item != null && new Guid(parts[1]) == item.FQID.ObjectId))
                    return true;
            }
            return false;
        }

        internal static Item FindUser(string user)
        {
            if (string.IsNullOrEmpty(user))
                return null;
            return Configuration.Instance.GetItemsByKind(Kind.User).FirstOrDefault(u =>
                string.Equals(u.Name, user, StringComparison.OrdinalIgnoreCase)
                || u.FQID.ObjectId.ToString().Equals(user, StringComparison.OrdinalIgnoreCase)
                || (u.Properties.ContainsKey("Sid") && u.Properties["Sid"] == user));
        }
    }
}
