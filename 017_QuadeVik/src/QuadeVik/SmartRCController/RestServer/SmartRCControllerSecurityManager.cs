using QuadeVik.SmartRCController.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.RestAPIServer
{
    /// <summary>
    /// Authenticates the REST API's Basic credentials against the VMS users (a basic-user login to
    /// the management server) or the internal API accounts from the configuration, and keeps the
    /// VMS roles (synchronised at start) to tell administrators and role members apart.
    /// Authenticated users are cached by name, so later lookups need no new login.
    /// </summary>
    public class SmartRCControllerSecurityManager
    {
        /// <summary>
        /// The pseudo-SIDs of the internal API accounts; scenario actions replace them with a real
        /// administrator SID before they send a command.
        /// </summary>
        public const string InternalAdminSID = "INTERNAL_ADMIN_SID";
        public const string InternalStandardSID = "INTERNAL_STD_SID";

        public class CachedUser
        {
            public string SID { get; set; }
            public string UserName { get; set; }
            public bool IsAdmin { get; set; }
            internal string Password { get; set; }
            internal List<Guid> Roles { get; set; } = new List<Guid>();
        }

        public class UserInfo
        {
            public string Name { get; set; }
            public string Sid { get; set; }
            public bool IsAdmin { get; set; }
            public List<Guid> Roles { get; set; }
        }

        public class RoleInfo
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public bool IsAdmin { get; set; }
            internal List<string> UserSids { get; set; } = new List<string>();
        }

        private readonly ConcurrentDictionary<string, CachedUser> _cachedUsers = new ConcurrentDictionary<string, CachedUser>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, CachedUser> _internalUsers = new ConcurrentDictionary<string, CachedUser>(StringComparer.OrdinalIgnoreCase);
        private List<RoleInfo> _roles = new List<RoleInfo>();
        private readonly object _rolesLock = new object();

        /// <summary>
        /// Reads the VMS roles and their members. An administrative role makes its members
        /// administrators of the API.
        /// </summary>
        public void SyncRolesFromMilestone()
        {
            try
            {
                var ms = new VideoOS.Platform.ConfigurationItems.ManagementServer(EnvironmentManager.Instance.MasterSite);
                List<RoleInfo> roles = ms.RoleFolder.Roles.Select(r => new RoleInfo
                {
                    Id = new Guid(r.Id),
                    Name = r.Name,
                    IsAdmin = r.RoleType == "Adminstrative",
                    UserSids = new List<string>(r.Users)
                }).ToList();
                lock (_rolesLock)
                {
                    _roles = roles;
                }
                Logging.Logging.getLoggingInstance().printOut("Security Manager - " + roles.Count + " roles synchronised.");
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Security Manager - Error synchronising roles: " + ex.Message);
            }
        }

        public void AddInternalAdminUsers(string username, string password)
        {
            AddInternalUser(username, password, InternalAdminSID, true);
        }

        public void AddInternalUsers(string username, string password)
        {
            AddInternalUser(username, password, InternalStandardSID, false);
        }

        private void AddInternalUser(string username, string password, string sid, bool isAdmin)
        {
            if (string.IsNullOrEmpty(username))
                return;
            // A changed configuration replaces the account and drops what was cached for the name.
            _internalUsers[username] = new CachedUser { SID = sid, UserName = username, IsAdmin = isAdmin, Password = password };
            _cachedUsers.TryRemove(username, out _);
        }

        /// <summary>
        /// Returns the user for the credentials, null when they are wrong. Internal accounts are
        /// checked first; otherwise the credentials log in to the management server as a basic
        /// user. A cached user is only returned with the password it was cached with.
        /// </summary>
        public CachedUser AuthenticateAndCacheUser(string username, string password)
        {
            if (string.IsNullOrEmpty(username))
                return null;

            CachedUser internalUser;
            if (_internalUsers.TryGetValue(username, out internalUser))
                return internalUser.Password == password ? internalUser : null;

            CachedUser cached;
            if (_cachedUsers.TryGetValue(username, out cached) && cached.Password == password)
                return cached;

            try
            {
                VideoOS.Platform.SDK.Environment.Login(EnvironmentManager.Instance.MasterSite.ServerId.Uri, new NetworkCredential(username, password));
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Security Manager - Login refused for " + username + ": " + ex.Message);
                return null;
            }

            Item userItem = FindVmsUser(username);
            string sid = userItem != null ? SidOf(userItem) : username;
            CachedUser user = new CachedUser { SID = sid, UserName = username, Password = password, Roles = GetRolesForUser(sid) };
            user.IsAdmin = IsUserAdmin(sid);
            _cachedUsers[username] = user;
            return user;
        }

        public bool IsUserAdmin(string sid)
        {
            if (sid == InternalAdminSID)
                return true;
            lock (_rolesLock)
            {
                return _roles.Any(r => r.IsAdmin && r.UserSids.Contains(sid));
            }
        }

        public List<Guid> GetRolesForUser(string sid)
        {
            lock (_rolesLock)
            {
                return _roles.Where(r => r.UserSids.Contains(sid)).Select(r => r.Id).ToList();
            }
        }

        public List<UserInfo> GetAllUsers()
        {
            return VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.User).Select(u =>
            {
                string sid = SidOf(u);
                return new UserInfo { Name = u.Name, Sid = sid, IsAdmin = IsUserAdmin(sid), Roles = GetRolesForUser(sid) };
            }).ToList();
        }

        public List<RoleInfo> GetAllRoles()
        {
            lock (_rolesLock)
            {
                return new List<RoleInfo>(_roles);
            }
        }

        /// <summary>
        /// The user known by that name: an internal account, an authenticated (cached) user or a
        /// VMS user; null for an empty or unknown name.
        /// </summary>
        public CachedUser GetCachedUserByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            CachedUser user;
            if (_internalUsers.TryGetValue(name, out user) || _cachedUsers.TryGetValue(name, out user))
                return user;
            Item userItem = FindVmsUser(name);
            if (userItem == null)
                return null;
            string sid = SidOf(userItem);
            return new CachedUser { SID = sid, UserName = userItem.Name, IsAdmin = IsUserAdmin(sid), Roles = GetRolesForUser(sid) };
        }

        /// <summary>The SID of the first VMS user in an administrative role, null when there is none.</summary>
        public string GetFirstAvailableAdminSID()
        {
            lock (_rolesLock)
            {
                return _roles.Where(r => r.IsAdmin).SelectMany(r => r.UserSids).FirstOrDefault();
            }
        }

        private static Item FindVmsUser(string name)
        {
            return VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.User).FirstOrDefault(u =>
                string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase) || SidOf(u) == name);
        }

        private static string SidOf(Item userItem)
        {
            string sid;
            return userItem.Properties.TryGetValue("Sid", out sid) ? sid : userItem.FQID.ObjectId.ToString();
        }
    }
}
