/*
 * Runs install-management commands in two phases over XML documents. Public methods build a
 * command element with a name attribute and parameter children, and ExecuteCommand runs the
 * matching Start handler while it holds a machine-wide named mutex, and it refuses work while the
 * manager window's event is set. A Start handler checks the input and saves the document under a
 * tick-based id in the commands folder. ActionDone later loads and deletes that file and, on "ok",
 * runs the Do handler that changes DownloadEngine and rewrites the config. Status messages and a
 * suppress count live in messages.dat and are accessed through paired ReadMessages/WriteMessages
 * calls.
 */
using System;
using System.Xml;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using SSCM.Interface;
using System.Diagnostics;
using System.Globalization;
using SSCM.GUI;
using System.Drawing;
using SSCMStringLibrary;

namespace SSCM
{
    /// <summary>
    /// Implements both interface versions on one object. The only per-instance state is
    /// ApplicationName; paths, language, messages and the suppress count are static and shared by
    /// every instance in the process. The named mutex and event are shared with every process on
    /// the machine that opens the same names.
    /// </summary>
    public class PublicInterface : ISSCM_1_1, ISSCM_1_0
    {
        /// <summary>
        /// Default wait, in milliseconds, used by ExecuteCommand when the command document carries
        /// no waittimeout element.
        /// </summary>
        private static readonly Int32 MutexTimeoutMs = 5000;
        /// <summary>
        /// Created without initial ownership. Because it is named, every process that opens this
        /// name shares it, so at most one command handler runs at a time machine-wide. Each
        /// successful wait in ExecuteCommand must be matched by ReleaseMutex on the same thread,
        /// which its finally block does.
        /// </summary>
        private static Mutex ThreadSynchronization = new Mutex(false, "SSCM.Interface.Mutex");
        /// <summary>
        /// Manual-reset event that stays signalled while the manager dialog is open. ExecuteCommand
        /// waits on it together with the mutex, so any command arriving during that time wakes on
        /// index 1 and is refused at once instead of queueing behind the dialog.
        /// </summary>
        private static EventWaitHandle ThreadSynchronizationManagerEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "SSCM.Interface.Manager.Event");

        /// <summary>
        /// The config and messages file paths are derived from InstalledPath only when the
        /// constructor initialises the language, which happens once per process.
        /// </summary>
        internal static string SSCMXmlPath;
        internal static string MessagesPath;
        /// <summary>
        /// Null until the first constructor reads it from the registry; StoreCommand,
        /// RetrieveCommand and GetUniqueString build the commands folder path from it.
        /// </summary>
        internal static string InstalledPath = null;
        /// <summary>
        /// The empty string doubles as the "not yet initialised" flag that the constructor tests;
        /// GetCulture may replace an unusable value with "en-US".
        /// </summary>
        internal static string UILanguage = "";
        /// <summary>
        /// Rewritten by ExecuteCommand before every handler runs, from this instance's
        /// ApplicationName or a default program name.
        /// </summary>
        internal static string CurrentApplicationName;
        /// <summary>
        /// Shape of every command handler: it reads the request document and must add exactly one
        /// response root element through RespondSuccess or RespondFailure.
        /// </summary>
        internal delegate void CommandExecuteDelegate(XmlDocument doc, XmlDocument response);
        /// <summary>
        /// Set only by SetApplicatinName; left null, ExecuteCommand falls back to the default
        /// program name.
        /// </summary>
        private string ApplicationName; // The Application

        /// <summary>
        /// Null whenever the message file is not loaded. ReadMessages fills it and WriteMessages
        /// saves and nulls it again, so the two must alternate.
        /// </summary>
        internal static List<string> Messages;
        /// <summary>
        /// Number of open suppress requests, read from the first line of the messages file; -1
        /// marks the unloaded state between calls.
        /// </summary>
        internal static int SuppressCount = -1;

        /// <summary>
        /// The error codes are returned as the errorcode element of a failure response. Code 1 is
        /// used both for a wait timeout and for a refusal while the manager is open.
        /// </summary>
        public static readonly Int32 ErrorCodeTimeoutOnMutex = 1;

        // System.Exception
        public static readonly Int32 ErrorCodeUnhandledException = 2;
        public static readonly Int32 ErrorCodeInvalidDownloadPagePath = 3;
        public static readonly Int32 ErrorCodeInvalidParameters = 4;
        public static readonly Int32 ErrorCodeShowManagerException = 5;
        public static readonly Int32 ErrorCodeAlreadyInstalled = 6;
        public static readonly Int32 ErrorCodeRemoveSystemDoesNotExist = 7;
        public static readonly Int32 ErrorCodeUnableToFindRegistryKey = 8;
        public static readonly Int32 ErrorCodeRemoveElementDoesNotExist = 9;
        /// <summary>
        /// Reported when a waittimeout element is present but its text is not an integer.
        /// </summary>
        public static readonly Int32 ErrorCodeInvalidTimeoutValue = 10;
        public static readonly Int32 ErrorCodeActionDoneCommandNotImplemented = 11;
        public static readonly Int32 ErrorCodeRemovePageDoesNotExist = 12;
        public static readonly Int32 ErrorCode13 = 13;
        public static readonly Int32 ErrorCode14 = 14;
        public static readonly Int32 ErrorCode15 = 15;
        public static readonly Int32 ErrorCode16 = 16;
        public static readonly Int32 ErrorCode17 = 17;
        public static readonly Int32 ErrorCode18 = 18;

        /// <summary>
        /// The registry is read through the 64-bit view of HKLM whatever the bitness of the
        /// process. If the key or the InstalledPath value is missing, the null result makes
        /// ToString throw, and the outer catch rethrows that as the localized registry error.
        /// </summary>
        public PublicInterface()
        {
            try
            {
                string CultureName = "";
                // Only the first construction in a process does the registry work, because
                // UILanguage is non-empty after it. Later instances only set the thread culture.
                if (UILanguage == "")
                {
                    using (RegistryKey BaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        using (RegistryKey SSCMKey = BaseKey.OpenSubKey("SOFTWARE\\VideoOS\\SSCM"))
                        {
                            InstalledPath = SSCMKey.GetValue("InstalledPath").ToString();
                            // LanguageHint and Language are each read inside their own try, so a
                            // missing value (GetValue returns null and ToString throws) just
                            // leaves that variable unchanged.
                            if (string.IsNullOrEmpty(UILanguage))
                            {
                                // Read language hint
                                try { CultureName = SSCMKey.GetValue("LanguageHint").ToString(); } catch (Exception) { }
                                try { UILanguage = SSCMKey.GetValue("Language").ToString(); } catch (Exception) { }

                                // A hint that differs from the stored language wins and is written
                                // back. For example, hint "da-DK" with stored "en-US" makes
                                // UILanguage "da-DK" and stores "da-DK" as Language. A failure to
                                // open the key for writing reaches the outer catch.
                                if (!string.IsNullOrEmpty(CultureName) && UILanguage != CultureName)
                                {
                                    UILanguage = CultureName;
                                    using (RegistryKey SSCMKeyWriteable = BaseKey.OpenSubKey("SOFTWARE\\VideoOS\\SSCM", true))
                                    {
                                        SSCMKeyWriteable.SetValue("Language", UILanguage);
                                    }
                                }

                                // Neither value present: fall back to "en-US".
                                if (string.IsNullOrEmpty(UILanguage))
                                {
                                    UILanguage = "en-US";
                                }
                            }
                        }
                    }
                    // Both files sit directly in the install folder that the registry names.
                    SSCMXmlPath = Path.Combine(InstalledPath, "sscm.config.xml");
                    MessagesPath = Path.Combine(InstalledPath, "messages.dat");
                }
                // Runs on every construction, so resource strings and forms created on the calling
                // thread use the configured language. GetCulture falls back to "en-US" for a name
                // that CultureInfo rejects.
                Thread.CurrentThread.CurrentUICulture = GetCulture();
            }
            catch (Exception ex)
            {
                // Any failure above, the culture step included, surfaces with the registry error
                // message and keeps the original exception as the inner one.
                throw new Exception(String.Format(SSCM.Properties.Resources.UnableToReadRegistryKey, ex.Message), ex);
            }
        }

        /// <summary>
        /// Builds a new Icon from the located resource file on each access, so each form that gets
        /// it owns a separate icon object.
        /// </summary>
        public static System.Drawing.Icon FormIcon
        {
            get
            {
                var resfileLocator = new ResourcesFolderLocator("logo-48x48.ico");
                var resfilePath = resfileLocator.GetResourceFilePath;
                return new Icon(resfilePath);
            }
        }

        /// <summary>
        /// The internal entry points each hand their request document and the matching handler to
        /// ExecuteCommand, so validation and storage run under the mutex with a fresh config.
        /// </summary>
        internal XmlDocument StartAddSystem(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartAddSystem);
        }

        internal XmlDocument StartAddElement(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartAddElement);
        }

        internal XmlDocument StartRemoveSystem(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartRemoveSystem);
        }

        internal XmlDocument StartRemoveElement(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartRemoveElement);
        }

        internal XmlDocument StartSuppress(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartSuppress);
        }

        /// <summary>
        /// Second phase: finishes or cancels a command that an earlier Start call stored.
        /// </summary>
        internal XmlDocument ActionDone(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoActionDone);
        }

        internal XmlDocument ShowManager(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoShowManager);
        }

        internal XmlDocument StartAddPage(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartAddPage);
        }

        internal XmlDocument StartRemovePage(XmlDocument parameters)
        {
            return ExecuteCommand(parameters, DoStartRemovePage);
        }

        // --------------------------------
        // Add System - Start
        // --------------------------------
        internal static void DoStartAddSystem(XmlDocument doc, XmlDocument response)
        {
            // Validates a new system and stores the request; nothing changes in DownloadEngine
            // until ActionDone confirms it.
            XmlElement parameters = doc.DocumentElement;

            // A missing element makes SelectSingleNode return null and InnerText throw.
            // ExecuteCommand turns that into an unhandled-exception failure with code 2.
            string id = parameters.SelectSingleNode("id").InnerText;
            string Name = parameters.SelectSingleNode("name").InnerText;

            // The download page folder must already exist when the command is started. DoAddSystem
            // does not test it again.
            if (!Directory.Exists(parameters.SelectSingleNode("downloadpagepath").InnerText))
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidDownloadPagePath, String.Format(SSCM.Properties.Resources.DownloadPathDoesNotExists, parameters.SelectSingleNode("downloadpagepath").InnerText));
                return;
            }

            // Systems are keyed by name, so a duplicate name is refused whatever the id.
            if (DownloadEngine.Engine.Systems.ContainsKey(Name))
            {
                StatusMessage(String.Format(SSCM.Properties.Resources.SystemAlreadyExists, Name));
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeAlreadyInstalled, String.Format(SSCM.Properties.Resources.SystemAlreadyExists, Name));
                return;
            }

            // StoreCommand tags the document with "AddSystem" and saves it; the returned id is
            // what the caller later passes to ActionDone.
            string requestID = StoreCommand("AddSystem", doc);
            PublicInterface.RespondSuccess(response, "commandid", requestID);
        }

        // Internal command called while executing the AddSystem command
        internal static void DoAddSystem(XmlDocument doc, XmlDocument response)
        {
            // Runs from DoActionDone on the stored document and relies on the checks made when the
            // command was started. WriteConfig persists the in-memory change to the config file.
            XmlElement parameters = doc.DocumentElement;

            DownloadEngine.Engine.AddSystem(parameters.SelectSingleNode("id").InnerText, parameters.SelectSingleNode("downloadpagepath").InnerText, parameters.SelectSingleNode("name").InnerText);
            DownloadEngine.Engine.WriteConfig();

            // Queued or shown according to the suppress count; see StatusMessage.
            StatusMessage(String.Format(SSCM.Properties.Resources.Added, parameters.SelectSingleNode("name").InnerText));

            RespondSuccess(response);
        }

        // --------------------------------
        // Add Element - Start
        // --------------------------------
        internal static void DoStartAddElement(XmlDocument doc, XmlDocument response)
        {
            // Validates an element request, stores it, and returns the folder where the element's
            // files belong.
            XmlElement parameters = doc.DocumentElement;
            parameters.SelectSingleNode("installerpath");
            parameters.SelectSingleNode("uninstallercommand");
            string displayname = parameters.SelectSingleNode("displayname").InnerText;
            // Display name, group name, version and language become folder names below, so each
            // must be non-empty and free of backslashes to stay exactly one path segment.
            if (displayname == string.Empty || displayname.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "displayname"));
                return;
            }
            // The page name is only checked for emptiness; it is not part of the returned path.
            string pageName = parameters.SelectSingleNode("pagename").InnerText;
            if (pageName == string.Empty)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "pagename"));
                return;
            }
            string groupname = parameters.SelectSingleNode("groupname").InnerText;
            if (groupname == string.Empty || groupname.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "groupname"));
                return;
            }
            string version = parameters.SelectSingleNode("version").InnerText;
            if (version == string.Empty || version.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "version"));
                return;
            }
            string language = parameters.SelectSingleNode("language").InnerText;
            if (language == string.Empty || language.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "language"));
                return;
            }
            bool ShowalllanguageS;
            // TryParse accepts "True" or "False" in any letter case. The parsed value is not kept
            // here; DoAddElement parses the text again with bool.Parse, which depends on this
            // check.
            if (!bool.TryParse(parameters.SelectSingleNode("showalllanguages").InnerText, out ShowalllanguageS))
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.SomethingNotFound, "showalllanguages", "True|False"));
                return;
            }

            // Each localized dictionary is optional. It fails the request only when it appears
            // more than once or cannot be parsed, and in that case the failure is already written
            // to the response.
            if (IsDictionaryInvalid("localizeddisplaynames", parameters, response)) return;
            if (IsDictionaryInvalid("localizedgroupnames", parameters, response)) return;
            if (IsDictionaryInvalid("localizeddescriptions", parameters, response)) return;
            if (IsDictionaryInvalid("localizedversionnames", parameters, response)) return;

            // Example: group "Cams", version "2.0", display name "Client", language "en-US" give
            // InstalledPath\Cams\2.0\Client\en-US. The path is only reported; no folder is created
            // here.
            string FullSubPath = Path.Combine(InstalledPath, groupname);
            FullSubPath = Path.Combine(FullSubPath, version);
            FullSubPath = Path.Combine(FullSubPath, displayname);
            FullSubPath = Path.Combine(FullSubPath, language);

            // The success reply carries both the command id and the computed path.
            var requestId = StoreCommand("AddElement", doc);
            PublicInterface.RespondSuccess(response, "commandid", requestId, "path", FullSubPath);
        }

        // Internal command called while executing the AddElement command
        internal static void DoAddElement(XmlDocument doc, XmlDocument response)
        {
            XmlElement parameters = doc.DocumentElement;
            if (parameters == null)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.SomethingNotFound, "parameters", "True|False"));
            }
            // These reads repeat the elements checked in DoStartAddElement, since the stored
            // document is all that survives between the two phases.
            var installerpath = parameters.SelectSingleNode("installerpath").InnerText;
            var uninstallercommand = parameters.SelectSingleNode("uninstallercommand").InnerText;
            string displayname = parameters.SelectSingleNode("displayname").InnerText;
            string pagename = parameters.SelectSingleNode("pagename").InnerText;
            string groupname = parameters.SelectSingleNode("groupname").InnerText;
            string version = parameters.SelectSingleNode("version").InnerText;
            string language = parameters.SelectSingleNode("language").InnerText;
            // bool.Parse throws on text other than true or false; the start phase already accepted
            // this text with TryParse.
            bool bShowWithAllLanguages = bool.Parse(parameters.SelectSingleNode("showalllanguages").InnerText);

            // A dictionary whose element is absent stays empty.
            Dictionary<string, string> localizeddisplaynames = new Dictionary<string, string>();
            ReadDictionary("localizeddisplaynames", parameters, localizeddisplaynames);

            Dictionary<string, string> localizeddescriptions = new Dictionary<string, string>();
            ReadDictionary("localizeddescriptions", parameters, localizeddescriptions);

            Dictionary<string, string> localizedgroupnames = new Dictionary<string, string>();
            ReadDictionary("localizedgroupnames", parameters, localizedgroupnames);

            Dictionary<string, string> localizedversionnames = new Dictionary<string, string>();
            ReadDictionary("localizedversionnames", parameters, localizedversionnames);

            // Do cleanup of temp extracted zip file...
            var tempPathAttribute = parameters.GetAttributeNode("temppath");
            // Optional temppath attribute on the root of the stored document. When present, that
            // folder is deleted recursively before the element is registered.
            if (tempPathAttribute != null)
            {
                var fullPath = tempPathAttribute.Value;
                // Failures are swallowed so a leftover temp folder never stops the element from
                // being added.
                try
                {
                    // Clear any read only attribute(s) that may be set on the files in the temp folder
                    File.SetAttributes(fullPath, FileAttributes.Normal);
                    Directory.Delete(fullPath, true);
                }
                catch
                {
                }
            }

            // The in-memory engine is updated first and then written out, so the config file
            // reflects the new element.
            DownloadEngine.Engine.AddElement(displayname, localizeddisplaynames, installerpath, pagename, groupname, localizedgroupnames, localizeddescriptions, version, localizedversionnames, uninstallercommand, bShowWithAllLanguages, language);
            DownloadEngine.Engine.WriteConfig();

            // Example: group "Cams", version "2.0", display name "Client" yield the text "Cams 2.0
            // Client" in the Added message.
            StatusMessage(String.Format(SSCM.Properties.Resources.Added, groupname + " " + version + " " + displayname));
            RespondSuccess(response);
        }


        // --------------------------------
        // Remove System - Start
        // --------------------------------
        internal static void DoStartRemoveSystem(XmlDocument doc, XmlDocument response)
        {
            // Only a system that currently exists under this name can be queued for removal.
            XmlElement parameters = doc.DocumentElement;

            parameters.SelectSingleNode("name");
            string Name = parameters.SelectSingleNode("name").InnerText;

            if (!DownloadEngine.Engine.Systems.ContainsKey(Name))
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemoveSystemDoesNotExist, String.Format(SSCM.Properties.Resources.UnableToRemoveSystem, parameters.SelectSingleNode("name").InnerText));
                return;
            }

            // The id returned here must come back through ActionDone before the system is removed.
            string requestID = StoreCommand("RemoveSystem", doc);
            PublicInterface.RespondSuccess(response, "commandid", requestID);
        }

        // Internal command called while executing the RemoveSystem command
        internal static void DoRemoveSystem(XmlDocument doc,XmlDocument response)
        {
            // Runs from DoActionDone with the stored document; the existence check was made when
            // the command was started.
            XmlElement parameters = doc.DocumentElement;

            string Name = parameters.SelectSingleNode("name").InnerText;

            DownloadEngine.Engine.RemoveSystem(Name);
            DownloadEngine.Engine.WriteConfig();

            StatusMessage(String.Format(SSCM.Properties.Resources.Removed, parameters.SelectSingleNode("name").InnerText));

            RespondSuccess(response);
        }


        // --------------------------------
        // Remove Element - Start
        // --------------------------------
        internal static void DoStartRemoveElement(XmlDocument doc, XmlDocument response)
        {
            // Handles two request shapes: removing a whole group, or removing one element
            // identified by group, version and installer path.
            XmlElement parameters = doc.DocumentElement;

            parameters.SelectSingleNode("installerpath");
            parameters.SelectSingleNode("groupname");

            parameters.SelectSingleNode("version");
            parameters.SelectSingleNode("language");

            var installerPath = parameters.SelectSingleNode("installerpath").InnerText;
            string groupname = parameters.SelectSingleNode("groupname").InnerText;
            string version = parameters.SelectSingleNode("version").InnerText;
            string language = parameters.SelectSingleNode("language").InnerText;

            // Group mode is chosen when installer path, version and language are all null, empty
            // or whitespace. For example, installerpath "", groupname "Cams", version " ",
            // language "" selects removal of group "Cams".
            if (string.IsNullOrWhiteSpace(installerPath) && string.IsNullOrWhiteSpace(version) && string.IsNullOrWhiteSpace(language))
            {
                if (groupname == string.Empty || groupname.IndexOf(@"\") >= 0)
                {
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "groupname"));
                    return;
                }

                if (!DownloadEngine.Engine.DownloadGroups.ContainsKey(groupname) )
                {
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemoveElementDoesNotExist, String.Format(SSCM.Properties.Resources.SomethingNotFound, "Group", groupname));
                    return;
                }
                // The group's own Name is stored in the document as __displayname__ so
                // DoRemoveGroup can put it in its status message.
                var removeGroup = DownloadEngine.Engine.DownloadGroups[groupname];
                XmlElement elem = doc.CreateElement("__displayname__");
                elem.InnerText = removeGroup.Name;
                parameters.AppendChild(elem);
                // Stored under "RemoveGroup", a command name that only this branch creates.
                var commandIdForGroup = StoreCommand("RemoveGroup", doc);
                PublicInterface.RespondSuccess(response, "commandid", commandIdForGroup);
                return;
            }

            // Element mode checks in this order: installer path, group name, version, group
            // existence, language, version existence, then the element itself. The first failing
            // check decides the error code.
            if (installerPath == string.Empty || installerPath.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "installerpath"));
                return;
            }
            if (groupname == string.Empty || groupname.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "groupname"));
                return;
            }
            if (version == string.Empty || version.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "version"));
                return;
            }

            if (!DownloadEngine.Engine.DownloadGroups.ContainsKey(groupname) )
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemoveElementDoesNotExist, String.Format(SSCM.Properties.Resources.SomethingNotFound, "Group", groupname));
                return;
            }

            if (language == string.Empty || language.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InvalidName, "language"));
                return;
            }

            // Safe to index because the group's existence was confirmed above while the mutex is
            // held.
            DownloadGroup group = DownloadEngine.Engine.DownloadGroups[groupname];

            if (!group.DownloadGroupVersions.ContainsKey(version) )
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemoveElementDoesNotExist, String.Format(SSCM.Properties.Resources.SomethingNotFound, "Version", version));
                return;
            }
            DownloadGroupVersion groupVersion = group.DownloadGroupVersions[version];

            DownloadElement elementToRemove = null;
            // The first element in the version whose InstallerPath equals the request exactly
            // (ordinal, case-sensitive) is chosen. Language takes no part in the match; it is only
            // passed on to RemoveElement.
            foreach (DownloadElement element in groupVersion.AllElements())
            {
                if (element.InstallerPath == installerPath)
                {
                    elementToRemove = element;
                    break;
                }
            }
            if (elementToRemove == null)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemoveElementDoesNotExist, String.Format(SSCM.Properties.Resources.SomethingNotFound, "Element", installerPath));
                return;
            }
            else
            {
                // Enrich document with extra information
                XmlElement elem = doc.CreateElement("__displayname__");
                // The element's name travels in the stored document beside the original
                // parameters.
                elem.InnerText = elementToRemove.Name;
                parameters.AppendChild(elem);
            }

            // Saved under "RemoveElement" and completed later through ActionDone.
            var requestID = StoreCommand("RemoveElement", doc);
            PublicInterface.RespondSuccess(response, "commandid", requestID);
        }

        // Internal command called while executing the RemoveElement command
        internal static void DoRemoveElement(XmlDocument doc,XmlDocument response)
        {
            // Passes the stored identifying values to the engine and then persists the config.
            XmlElement parameters = doc.DocumentElement;

            string InstallerPath = parameters.SelectSingleNode("installerpath").InnerText;
            string Version = parameters.SelectSingleNode("version").InnerText;
            string Language = parameters.SelectSingleNode("language").InnerText;
            string GroupName = parameters.SelectSingleNode("groupname").InnerText;

            DownloadEngine.Engine.RemoveElement(InstallerPath, GroupName, Version, Language);
            DownloadEngine.Engine.WriteConfig();

            // The status message names the group, not the element.
            StatusMessage(String.Format(SSCM.Properties.Resources.Removed, GroupName));
            RespondSuccess(response);
        }

        internal static void DoRemoveGroup(XmlDocument doc, XmlDocument response)
        {
            // Runs for the "RemoveGroup" commands created in DoStartRemoveElement's group mode and
            // removes every element of the group.
            XmlElement parameters = doc.DocumentElement;
            string groupname = parameters.SelectSingleNode("groupname").InnerText;

            DownloadEngine.Engine.RemoveGroupElements(groupname);
            DownloadEngine.Engine.WriteConfig();

            // The group name and the stored __displayname__ are joined with no separator between
            // them.
            StatusMessage(String.Format(SSCM.Properties.Resources.Removed, groupname + parameters.SelectSingleNode("__displayname__").InnerText));
            RespondSuccess(response);
        }

        // --------------------------------
        // Suppress - Start
        // --------------------------------
        internal static void DoStartSuppress(XmlDocument doc, XmlDocument response)
        {
            // Starts a suppress window: status messages accumulate in the messages file instead of
            // being shown until the matching ActionDone.
            XmlElement parameters = doc.DocumentElement;

            // The command is stored before the count changes, so a failed save leaves the count
            // untouched.
            string requestID = StoreCommand("Suppress", doc);

            // Update suppress count
            ReadMessages();
            // Example: a count of 0 becomes 1, so later StatusMessage calls see a non-zero count
            // and only queue their text.
            SuppressCount++;
            WriteMessages();

            PublicInterface.RespondSuccess(response, "commandid", requestID);
        }

        // Internal command called while executing the Suppress command
        internal static void DoSuppress(XmlDocument doc, XmlDocument response, bool Silent)
        {
            // Silent is true when ActionDone was given status "silent", compared without regard to
            // case.
            XmlElement parameters = doc.DocumentElement;

            // Update suppress count, if a non-silent suppress command has run before, and decrease it by one
            ReadMessages();
            // The count is lowered only when positive, so this path never takes it below zero.
            // With a count of 1 it drops to 0; a silent finish also discards the queued messages.
            if (SuppressCount > 0)
            {
                SuppressCount--;
                if (Silent)
                    PublicInterface.Messages.Clear(); // Clear messages on a silent request
            }
            // The messages must be written, which unloads them, before StatusMessage runs, because
            // StatusMessage calls ReadMessages, which throws when they are still loaded.
            WriteMessages();

            // An empty message adds nothing but still flushes. For a non-silent finish that brings
            // the count to 0, every queued message is shown together in one dialog.
            StatusMessage("");
            PublicInterface.RespondSuccess(response);
        }

        // --------------------------------
        // ActionDone - Complete (internal) commands
        // --------------------------------
        internal static void DoActionDone(XmlDocument doc, XmlDocument response)
        {
            // Dispatches a stored command by the __command__ name it was saved under and passes
            // along the caller's status.
            XmlElement parameters = doc.DocumentElement;

            string CommandId = parameters.SelectSingleNode("commandid").InnerText;

            // RetrieveCommand returns null only for an id that resolves outside the commands
            // folder. An id whose file is missing makes Load throw, which ExecuteCommand reports
            // as an unhandled exception.
            XmlDocument doc2 = RetrieveCommand(CommandId);
            if (doc2 == null)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.SomethingUnknown, "commandid", CommandId));
                return;
            }

            // Read after the id check, so a request with a bad id fails on the id even when status
            // is missing.
            string Status = parameters.SelectSingleNode("status").InnerText;

            // __command__ was appended by StoreCommand when the command was started.
            string Command = doc2.DocumentElement.SelectSingleNode("__command__").InnerText;
            // Any status other than "ok" cancels the change. Because RetrieveCommand has already
            // deleted the stored command, cancelling only discards it. A Suppress command is ended
            // by any status, so its count is always lowered: "silent" also drops the held
            // messages, any other status shows them.
            if (Status.Equals("ok", StringComparison.OrdinalIgnoreCase) || (Command == "Suppress"))
            {
                if (Command == "AddElement")
                {
                    DoAddElement(doc2, response);
                }
                else if (Command == "RemoveElement")
                {
                    DoRemoveElement(doc2, response);
                }
                else if (Command == "RemoveGroup")
                {
                    DoRemoveGroup(doc2, response);
                }
                else if (Command == "AddSystem")
                {
                    DoAddSystem(doc2, response);
                }
                else if (Command == "RemoveSystem")
                {
                    DoRemoveSystem(doc2, response);
                }
                else if (Command == "Suppress")
                {
                    // Only "silent" gets the message-dropping behaviour; "ok" and any other status
                    // end the suppress window and show the queued messages.
                    DoSuppress(doc2, response, Status.Equals("silent", StringComparison.OrdinalIgnoreCase));
                }
                else if (Command == "AddPage")
                {
                    DoAddPage(doc2, response);
                }
                else if (Command == "RemovePage")
                {
                    DoRemovePage(doc2, response);
                }
                else
                {
                    // Not implemented
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.SomethingNotImplemented, "DoActionDone", CommandId));
                }
            }
            else
            {
                // A cancelled command replies with result success plus the same commandid element,
                // while a completed command's success reply carries no extra elements.
                PublicInterface.RespondSuccess(response, "commandid", CommandId);
            }
        }

        // --------------------------------
        // Add Page - Start
        // --------------------------------
        internal static void DoStartAddPage(XmlDocument doc, XmlDocument response)
        {
            // Validates a page request. The page name, file name and system name must be non-empty
            // single path segments without backslashes.
            XmlElement parameters = doc.DocumentElement;

            parameters.SelectSingleNode("name");
            parameters.SelectSingleNode("filename");
            parameters.SelectSingleNode("systemname");
            parameters.SelectSingleNode("path");

            string name = parameters.SelectSingleNode("name").InnerText;
            if (name == "" || name.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.InvalidName, "name"));
                return;
            }
            string filename = parameters.SelectSingleNode("filename").InnerText;
            if (filename == "" || filename.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.InvalidName, "filename"));
                return;
            }
            string systemname = parameters.SelectSingleNode("systemname").InnerText;
            if (systemname == "" || systemname.IndexOf(@"\") >= 0)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.InvalidName, "systemname"));
                return;
            }
            // The download path is stored as given and is not validated.
            string path = parameters.SelectSingleNode("path").InnerText;

            // localizedheaders is optional but may appear only once and must parse.
            if (IsDictionaryInvalid("localizedheaders", parameters, response)) return;

            string requestID = StoreCommand("AddPage", doc);
            PublicInterface.RespondSuccess(response, "commandid", requestID);
        }

        // Internal command called while executing the AddPage command
        internal static void DoAddPage(XmlDocument doc, XmlDocument response)
        {
            // Runs from DoActionDone on the stored document and registers the page under the named
            // system.
            XmlElement parameters = doc.DocumentElement;

            string name = parameters.SelectSingleNode("name").InnerText;
            // localizedname has no check in the start phase; the public StartAddPage always writes
            // this element, even when its value is empty.
            string localizedname = parameters.SelectSingleNode("localizedname").InnerText;
            string systemname = parameters.SelectSingleNode("systemname").InnerText;
            string filename = parameters.SelectSingleNode("filename").InnerText;
            string path = parameters.SelectSingleNode("path").InnerText;

            Dictionary<string, string> localizedheaders = new Dictionary<string, string>();
            // Stays empty when the request had no localizedheaders element.
            ReadDictionary("localizedheaders", parameters, localizedheaders);

            DownloadEngine.Engine.AddPage(systemname, name, filename, path, localizedheaders, localizedname);
            DownloadEngine.Engine.WriteConfig();

            StatusMessage(String.Format(SSCM.Properties.Resources.Added, name));

            RespondSuccess(response);
        }


        // --------------------------------
        // Remove Page - Start
        // --------------------------------
        internal static void DoStartRemovePage(XmlDocument doc, XmlDocument response)
        {
            // Checks that both the system and the page exist before storing a removal request.
            XmlElement parameters = doc.DocumentElement;

            parameters.SelectSingleNode("pagename");
            parameters.SelectSingleNode("systemname");

            string pagename = parameters.SelectSingleNode("pagename").InnerText;
            string systemname = parameters.SelectSingleNode("systemname").InnerText;

            // A missing system is reported with the system-missing error code but with the
            // page-removal message.
            DownloadServerSystem system = DownloadEngine.Engine.Systems.ContainsKey(systemname) ? DownloadEngine.Engine.Systems[systemname] : null;
            if (system == null)
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemoveSystemDoesNotExist, String.Format(SSCM.Properties.Resources.UnableToRemovePage, pagename));
                return;
            }

            // Pages are looked up by name within the chosen system only.
            if (!system.DownloadPages.ContainsKey(pagename))
            {
                PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeRemovePageDoesNotExist, String.Format(SSCM.Properties.Resources.UnableToRemovePage, pagename));
                return;
            }

            string requestID = StoreCommand("RemovePage", doc);
            PublicInterface.RespondSuccess(response, "commandid", requestID);
        }

        // Internal command called while executing the RemovePage command
        internal static void DoRemovePage(XmlDocument doc, XmlDocument response)
        {
            // Removes the page from the engine and persists the config; existence was checked only
            // when the command was started.
            XmlElement parameters = doc.DocumentElement;

            string systemname = parameters.SelectSingleNode("systemname").InnerText;
            string pagename = parameters.SelectSingleNode("pagename").InnerText;

            DownloadEngine.Engine.RemovePage(systemname, pagename);
            DownloadEngine.Engine.WriteConfig();

            StatusMessage(String.Format(SSCM.Properties.Resources.Removed, parameters.SelectSingleNode("pagename").InnerText));

            RespondSuccess(response);
        }

        // --------------------------------
        // ShowManager
        // --------------------------------
        internal static void DoShowManager(XmlDocument doc, XmlDocument response)
        {
            // Shows the manager dialog modally. This handler still holds the mutex from
            // ExecuteCommand until the dialog closes.
            XmlElement parameters = doc.DocumentElement;

            try
            {
                // Setting the event first makes every other command in any process wake on index 1
                // of WaitAny and be refused immediately, rather than waiting out its full timeout
                // on the mutex.
                ThreadSynchronizationManagerEvent.Set();
                try
                {
                    // ShowDialog blocks until the user closes the window; disposal follows at the
                    // end of the using block.
                    using (SSCM.GUI.ManagerForm form = new SSCM.GUI.ManagerForm())
                    {
                        form.Icon = PublicInterface.FormIcon;
                        form.ShowDialog();
                    }
                    PublicInterface.RespondSuccess(response);
                }
                finally
                {
                    // The event is reset on every exit path, including exceptions, so commands are
                    // not refused after the dialog is gone.
                    ThreadSynchronizationManagerEvent.Reset();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog are reported with code 4 and the InternalException
                // text rather than reaching ExecuteCommand's generic handler.
                RespondFailure(response, ErrorCodeInvalidParameters, string.Format(SSCM.Properties.Resources.InternalException, "DoShowManager", ex.Message));
            }
        }

        // --------------------------------------------------------------------------
        // Helpful functions
        // --------------------------------------------------------------------------
        private static void StatusMessage(string DisplayedMessage)
        {
            // Loads the message file on entry and writes it back in the finally below, so the
            // loaded state is saved and released even if the dialog throws.
            ReadMessages();
            try
            {
                // An empty message adds nothing but still lets queued messages be shown.
                if (DisplayedMessage != "")
                {
                    Messages.Add(DisplayedMessage);
                }
                // Messages are shown only when no suppress window is open; with a positive count
                // they stay queued in the file.
                if (SuppressCount == 0)
                {
                    if (Messages.Count > 0)
                    {
                        StringBuilder combinedMessage = new StringBuilder();

                        foreach (string Message in Messages)
                        {
                            combinedMessage.AppendLine(Message);
                        }

                        // Whether or not a dialog appears, the finally empties the queue, so
                        // messages are dropped when the process has no main window.
                        try
                        {
                            // Only show the notification dialog when the current process has a main window
                            if (Process.GetCurrentProcess().MainWindowHandle != IntPtr.Zero)
                            {
                                using (var notificationDialog = new InstallationNotificationDialog())
                                {
                                    notificationDialog.Icon = PublicInterface.FormIcon;
                                    notificationDialog.ShowMessages(Messages, SSCM.Properties.Resources.OpenManagerText);
                                }
                            }
                        }
                        finally
                        {
                            // The cleared list is what WriteMessages saves, so shown messages are
                            // not shown again.
                            Messages.Clear(); // Remove messages
                        }
                    }
                }
            }
            finally
            {
                // Always saves the count and the remaining messages, then returns the statics to
                // their unloaded state.
                WriteMessages();
            }
        }

        /// <summary>
        /// Precondition: ReadMessages ran before this, since Messages is enumerated here and must
        /// not be null.
        /// </summary>
        private static void WriteMessages()
        {
            // FileMode.Create truncates an existing file, so the file holds exactly the current
            // count and list.
            using (FileStream fs = new FileStream(MessagesPath, FileMode.Create))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                // Format: the first line holds the suppress count and each later line holds one
                // message. A message containing a line break is read back as several messages.
                sw.WriteLine(SuppressCount.ToString()); // Write number of Suppress(es) first line
                foreach (string Message in Messages)
                {
                    sw.WriteLine(Message);
                }
            }
            // Marks the state unloaded so the next ReadMessages is allowed.
            Messages = null;
            SuppressCount = -1;
        }

        /// <summary>
        /// Loads the count and queued messages from the file into the statics. It throws when the
        /// previous load has not yet been written back.
        /// </summary>
        private static void ReadMessages()
        {
            if (Messages != null)
            {
                // Should not be called twice without a WriteMessages() between
                throw new Exception("Invalid use of ReadMessages, called twice in a row.");
            }
            // No file yet means no queued messages and no open suppress window.
            if (File.Exists(MessagesPath))
            {
                using (FileStream fs = new FileStream(MessagesPath, FileMode.Open))
                using (StreamReader sr = new StreamReader(fs))
                {
                    Messages = new List<string>();
                    // int.Parse throws on a file whose first line is missing or not a number; each
                    // caller's exception handling reports that.
                    SuppressCount = int.Parse(sr.ReadLine()); // First line == number of suppress requests
                    while (!sr.EndOfStream)
                    {
                        Messages.Add(sr.ReadLine());
                    }
                }
            }
            else
            {
                Messages = new List<string>();
                SuppressCount = 0;
            }
        }

        /// <summary>
        /// Resolves the id to commands\&lt;id&gt;.xml, loads it and deletes it, so each id can be
        /// completed once. A second ActionDone with the same id finds no file and fails in Load.
        /// </summary>
        private static XmlDocument RetrieveCommand(string requestID)
        {
            XmlDocument doc2 = new XmlDocument();
            // Full, normalised commands folder without a trailing separator, the reference for the
            // containment check below.
            var commandsPath = Path.GetFullPath(Path.Combine(InstalledPath, @"commands")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fileName = Path.GetFullPath(Path.Combine(InstalledPath, @"commands\" + requestID + ".xml"));
            var fileDirectory = Path.GetDirectoryName(fileName);
            // The id must not lead outside the folder. For example, "..\sscm.config" resolves to a
            // file directly in InstalledPath, whose directory differs from the commands folder, so
            // the method returns null; "sub\x" also fails because its directory is commands\sub.
            if (fileDirectory == null || !string.Equals(fileDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), commandsPath, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            doc2.Load(fileName);
            // Deleted right after loading, before the command is executed; if execution then
            // fails, the stored request is already gone.
            File.Delete(fileName);
            return doc2;
        }

        /// <summary>
        /// Tags the caller's document with a __command__ element naming the operation, then saves
        /// it under a fresh id. The document passed in is modified.
        /// </summary>
        private static string StoreCommand(string command, XmlDocument parameters)
        {
            // DoActionDone reads this element to choose the Do handler.
            XmlElement cmd = parameters.CreateElement("__command__");
            cmd.InnerText = command;
            parameters.DocumentElement.AppendChild(cmd);

            string requestID = GetUniqueString();

            // The commands folder is created on first use.
            if (!Directory.Exists(Path.Combine(InstalledPath, @"commands")))
            {
                Directory.CreateDirectory(Path.Combine(InstalledPath, @"commands"));
            }
            // Saved as InstalledPath\commands\<id>.xml, the same path RetrieveCommand rebuilds
            // from the id.
            parameters.Save(Path.Combine(InstalledPath, @"commands\" + requestID + ".xml"));
            return requestID;
        }

        /// <summary>
        /// Produces an id from the current local time in ticks that no existing command file uses
        /// yet. When called from handlers run by ExecuteCommand, the mutex is held, so two callers
        /// cannot pick the same free name.
        /// </summary>
        private static string GetUniqueString()
        {
            DateTime Now = DateTime.Now;
            Random RandomFactory = null;
            // Each collision moves the candidate forward by a random 0 to 100 ms; for example,
            // 37.5 ms adds 375,000 ticks. The Random object is created only when a collision
            // happens.
            while (File.Exists(Path.Combine(InstalledPath, @"commands\" + Now.Ticks + ".xml")))
            {
                if (RandomFactory == null)
                {
                    RandomFactory = new Random();
                }
                // AddMilliseconds rounds to whole milliseconds in older runtimes; the loop keeps
                // going until a free file name is found either way.
                Now = Now.AddMilliseconds(RandomFactory.NextDouble() * 100);
            }
            return Now.Ticks.ToString();
        }

        /// <summary>
        /// Returns true after writing a failure response, so the caller must return immediately
        /// because the response root already exists. An absent element counts as valid.
        /// </summary>
        static bool IsDictionaryInvalid(string NodeName, XmlElement parameters, XmlDocument response)
        {
            // The node name is evaluated as a relative XPath against the command element, so only
            // direct children with this name are found.
            XmlNodeList list = parameters.SelectNodes(NodeName);
            if (list.Count != 0)
            {
                // A second copy is refused so ReadDictionary, which takes only the first, cannot
                // silently ignore one.
                if (list.Count > 1)
                {
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.TooManyXmlElements, NodeName));
                    return true;
                }

                // Parsing into a throwaway dictionary validates the element; any exception from
                // ReadLanguageDictionary becomes a parse-error failure.
                try
                {
                    // Parse into a throw-away dictionary to validate the element
                    DownloadEngine.ReadLanguageDictionary(list[0] as XmlElement, new Dictionary<string, string>());
                }
                catch
                {
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidParameters, String.Format(SSCM.Properties.Resources.ParseErrorXmlElements, NodeName));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the supplied dictionary from the first matching child and leaves it unchanged when
        /// none exists; the start phase already ensured there is at most one.
        /// </summary>
        static void ReadDictionary(string NodeName, XmlElement parameters, Dictionary<string, string> LanguageDictionary)
        {
            XmlNodeList list = parameters.SelectNodes(NodeName);
            if (list.Count != 0)
            {
                DownloadEngine.ReadLanguageDictionary(list[0] as XmlElement, LanguageDictionary);
            }
        }

        /// <summary>
        /// Common wrapper for every command. It waits for the mutex or the manager event, reloads
        /// the config, runs the handler and converts any exception into a failure response. The
        /// returned document always carries a response root unless writing the failure itself
        /// fails.
        /// </summary>
        internal XmlDocument ExecuteCommand(XmlDocument doc, CommandExecuteDelegate Command)
        {
            XmlDocument response = new XmlDocument();
            try
            {
                XmlElement parameters = doc.DocumentElement;
                // Starts at the default and is replaced only by a valid waittimeout. The public
                // wrappers in this class never add waittimeout, so they wait up to 5000 ms.
                int MutexTimeoutMs2 = MutexTimeoutMs;
                try
                {
                    // A missing waittimeout element throws inside this try and the catch keeps the
                    // default. Text that is present but not an integer fails the command with code
                    // 10.
                    if (Int32.TryParse(parameters.SelectSingleNode("waittimeout").InnerText, out MutexTimeoutMs2) == false)
                    {
                        PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeInvalidTimeoutValue, string.Format(SSCM.Properties.Resources.InvalidWaitTimeout));
                        return response;
                    }
                }
                catch
                {
                    // no-op... Not specified is OK
                }

                // WaitAny returns the lowest signalled index: 0 means this thread now owns the
                // mutex, 1 means the manager is open. A timeout of -1 waits forever; other
                // negative values throw and are reported as code 2.
                var retarrayval = WaitHandle.WaitAny(new WaitHandle[] { ThreadSynchronization, ThreadSynchronizationManagerEvent }, MutexTimeoutMs2, false);
                // No handle was signalled in time; the mutex is not owned, so nothing is released.
                if (retarrayval == WaitHandle.WaitTimeout)
                {
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeTimeoutOnMutex, String.Format(SSCM.Properties.Resources.MutexTimeout, MutexTimeoutMs2.ToString()));
                }
                else if (retarrayval == 1)
                {
                    // The refusal text is chosen by the command's name attribute, and the timeout
                    // value is formatted into it.
                    string managerBlockedMessage = string.Empty;
                    switch (doc.DocumentElement.Attributes["name"].Value)
                    {
                        case "ActionDone": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenActionDone; break;
                        case "ShowManager": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenShowManager; break;
                        case "StartAddElement": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenStartAddElement; break;
                        case "StartAddSystem": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenStartAddSystem; break;
                        case "StartRemoveElement": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenStartRemoveElement; break;
                        case "StartRemoveSystem": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenStartRemoveSystem; break;
                        case "StartSuppress": managerBlockedMessage = SSCM.Properties.Resources.ManagerOpenStartSuppress; break;
                    }
                    // The mutex is not owned on this path either, so no release follows.
                    PublicInterface.RespondFailure(response, PublicInterface.ErrorCodeTimeoutOnMutex, string.Format(managerBlockedMessage, MutexTimeoutMs2.ToString()));
                }
                else{
                    // Reached only with the mutex owned; the finally releases it whatever the
                    // handler does.
                    try
                    {                        
                        // Reload sscm.config.xml and rewrite it when its version differs from the current version (DownloadEngine.Engine.SSCMVersion)
                        XmlDocument SSCMXml = new XmlDocument();
                        // The config is reloaded before every command, so changes saved by other
                        // processes are seen. A missing file leaves the engine as it is.
                        if (File.Exists(SSCMXmlPath))
                        {    
                            SSCMXml.Load(SSCMXmlPath);
                            // The version attribute on the sscm root tells ReadFromXmlDom which
                            // format it is reading.
                            string xmlVersion = (SSCMXml.SelectSingleNode("sscm") as XmlElement).Attributes["version"].InnerText;
                            string currentVersion = DownloadEngine.Engine.SSCMVersion;
                            DownloadEngine.Engine.ReadFromXmlDom(SSCMXml.SelectSingleNode("sscm") as XmlElement, xmlVersion);
                            // A file written by a different version is rewritten at once in the
                            // current format.
                            if (xmlVersion != currentVersion)
                            {
                                // Update the file with the current version
                                DownloadEngine.Engine.WriteConfig();
                            }
                        }
                        
                        // A static is used, so the name set on this instance applies while this
                        // command's handler runs.
                        if( string.IsNullOrEmpty(ApplicationName))
                        {
                            CurrentApplicationName = OemResources.ProgramName;
                        }
                        else 
                        {
                            CurrentApplicationName = ApplicationName;
                        }

                        // The handler writes its own success or failure into the response.
                        Command(doc, response);
                    }
                    finally
                    {
                        // Released on the same thread that acquired it, after the handler returns
                        // or throws.
                        ThreadSynchronization.ReleaseMutex();
                    }
                }
            }
            catch (Exception ex)
            {
                // Code 2 carries the full exception text, stack trace included, in the
                // description.
                PublicInterface.RespondFailure(response, ErrorCodeUnhandledException, String.Format(SSCM.Properties.Resources.UnhandledException, ex.ToString()));
            }
            return response;
        }


        /// <summary>
        /// Writes &lt;response&gt; with result "failure", errorcode and errordescription children.
        /// A document can have only one root, so each response gets one Respond call.
        /// </summary>
        private static void RespondFailure(XmlDocument response, Int32 ErrorCode, string ErrorDescription)
        {
            XmlElement parameters;

            // The root element is appended first and its children are added to it afterwards.
            XmlElement respos = response.CreateElement("response");
            response.AppendChild(respos);

            parameters = response.CreateElement("result");
            parameters.InnerText = "failure";
            respos.AppendChild(parameters);

            parameters = response.CreateElement("errorcode");
            parameters.InnerText = ErrorCode.ToString();
            respos.AppendChild(parameters);

            parameters = response.CreateElement("errordescription");
            parameters.InnerText = ErrorDescription;
            respos.AppendChild(parameters);

            return;
        }

        // Called with a even list of strings (key1,value1,key2,value2...)
        private static void RespondSuccess(XmlDocument response, params string[] KeyValuePairs)
        {
            // Writes <response> with result "success" followed by one element per key/value pair.
            // For example, ("commandid", "123", "path", "C:\x") yields
            // <commandid>123</commandid><path>C:\x</path>.
            XmlElement respos = response.CreateElement("response");
            response.AppendChild(respos);

            XmlElement parameters = response.CreateElement("result");
            parameters.InnerText = "success";
            respos.AppendChild(parameters);
            // Null now means "expecting a key"; a non-null value is a created key element waiting
            // for its value text.
            parameters = null;

            // Even positions name an element and odd positions become its text; an element is
            // appended only once its value arrives.
            foreach (string str in KeyValuePairs)
            {
                if (parameters == null)
                {
                    parameters = response.CreateElement(str);
                }
                else
                {
                    parameters.InnerText = str;
                    respos.AppendChild(parameters);
                    parameters = null;
                }
            }

            // A key left without a value means an odd argument count. The exception is raised
            // after the complete pairs have been appended.
            if (parameters != null)
            {
                // Someone called this method wrong
                throw new Exception("RespondSuccess was called with invalid number of parameters. KeyValuePairs must come in pairs.");
            }

            return;
        }

        /// <summary>
        /// Builds a StartRemoveElement request from the arguments. Empty installer path, version
        /// and language select removal of the whole group, and the returned result carries the
        /// command id for ActionDone.
        /// </summary>
        public SSCM.Interface.ISSCMResult1_0 StartRemoveElement(string InstallerPath, string GroupName, string Version, string Language)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartRemoveElement";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters = doc.CreateElement("installerpath");
            parameters.InnerText = InstallerPath;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("groupname");
            parameters.InnerText = GroupName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("version");
            parameters.InnerText = Version;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("language");
            parameters.InnerText = Language;
            command.AppendChild(parameters);

            // The internal overload runs the request under the lock, and the XML reply is wrapped
            // for the caller.
            return new Interface1_0_Response(StartRemoveElement(doc));
        }

        /// <summary>
        /// Queues removal of the system with this name; the change happens only when ActionDone
        /// confirms the returned id.
        /// </summary>
        public ISSCMResult1_0 StartRemoveSystem(string Name)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartRemoveSystem";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters = doc.CreateElement("name");
            parameters.InnerText = Name;
            command.AppendChild(parameters);

            return new Interface1_0_Response(StartRemoveSystem(doc));
        }

        /// <summary>
        /// Older signature: the element goes on the default page with no localized descriptions,
        /// through the full overload below.
        /// </summary>
        public ISSCMResult1_0 StartAddElement(string InstallerPath, string UninstallerCommand, string DisplayName, string GroupName, string Version, string Language, IDictionary<string, string> localizedgroupnames, IDictionary<string, string> localizedversionnames, IDictionary<string, string> localizeddisplaynames, bool bShowWithAllLanguages)
        {
            // The same default the full overload substitutes for a null or empty page name.
            string defaultPageName = SSCM.Properties.PageTemplate.DefaultPageName;
            
            Dictionary<string, string> localizeddescriptions = new Dictionary<string,string>();

            return StartAddElement(InstallerPath, UninstallerCommand, DisplayName, defaultPageName, GroupName, Version, Language, localizedgroupnames, localizedversionnames, localizeddisplaynames, localizeddescriptions, bShowWithAllLanguages);
        }

        public ISSCMResult1_0 StartAddSystem(string DownloadpagePath, string Name)
        {
            // Left here for backward compatibility

            string Id = string.Empty;

            // The system is added with an empty id.
            return StartAddSystem(Id, DownloadpagePath, Name);
        }


        /// <summary>
        /// Opens a suppress window and returns its command id. Messages stay queued until
        /// ActionDone is called with that id and any status.
        /// </summary>
        public ISSCMResult1_0 StartSuppress()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartSuppress";
            command.Attributes.Append(nameAttribute);

            // The stored request has no parameters beyond the command name.
            return new Interface1_0_Response(StartSuppress(doc));
        }

        /// <summary>
        /// Blocks until the manager dialog closes; while it is open, other commands are refused
        /// through the manager event.
        /// </summary>
        public ISSCMResult1_0 ShowManager()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "ShowManager";
            command.Attributes.Append(nameAttribute);

            // Returns only after the dialog has closed.
            return new Interface1_0_Response(ShowManager(doc));
        }

        /// <summary>
        /// Status "ok" (any case) applies the stored change. Any other value cancels it, except
        /// that for a suppress request "silent" drops the queued messages and other values show
        /// them.
        /// </summary>
        public ISSCMResult1_0 ActionDone(string CommandId, string Status)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "ActionDone";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters = doc.CreateElement("commandid");
            parameters.InnerText = CommandId;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("status");
            parameters.InnerText = Status;
            command.AppendChild(parameters);

            // The command document is consumed either way: a cancelled command cannot be completed
            // later.
            return new Interface1_0_Response(ActionDone(doc));
        }

        /// <summary>
        /// Turns the configured language into a CultureInfo. CultureInfo throws for a name it does
        /// not recognise, and the catch then uses "en-US".
        /// </summary>
        public CultureInfo GetCulture()
        {
            CultureInfo cultureInfo = null;
            try
            {
                cultureInfo = new CultureInfo(UILanguage);
            }
            catch(Exception)
            {
                // The fallback overwrites the static for every later instance in the process but
                // is not written to the registry.
                UILanguage = "en-US";
                cultureInfo = new CultureInfo(UILanguage);
            }

            return cultureInfo;
        }

        /// <summary>
        /// The stored name is copied into CurrentApplicationName by ExecuteCommand at the start of
        /// each command made through this instance.
        /// </summary>
        public void SetApplicatinName(string _ApplicationName)
        {
            ApplicationName = _ApplicationName;
        }

        /// <summary>
        /// Builds a StartAddPage request. DownloadPath goes into the path element, which the start
        /// phase stores without checking.
        /// </summary>
        public ISSCMResult1_0 StartAddPage(string SystemName, string PageName, string FileName, string DownloadPath, IDictionary<string, string> localizedHeaders, string localizedPageName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartAddPage";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters;

            parameters = doc.CreateElement("name");
            parameters.InnerText = PageName;
            command.AppendChild(parameters);

            // Always written, because DoAddPage reads this element without checking for it.
            parameters = doc.CreateElement("localizedname");
            parameters.InnerText = localizedPageName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("filename");
            parameters.InnerText = FileName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("systemname");
            parameters.InnerText = SystemName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("path");
            parameters.InnerText = DownloadPath;
            command.AppendChild(parameters);

            // Null headers leave the element out, and the page then gets an empty header
            // dictionary.
            if (localizedHeaders != null)
            {
                DownloadEngine.WriteLanguageDictionary(doc, command, "localizedheaders", localizedHeaders);
            }

            return new Interface1_0_Response(StartAddPage(doc));
        }

        /// <summary>
        /// Builds a StartRemovePage request; both the system and the page must exist when it is
        /// started.
        /// </summary>
        public ISSCMResult1_0 StartRemovePage(string SystemName, string PageName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartRemovePage";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters;

            parameters = doc.CreateElement("systemname");
            parameters.InnerText = SystemName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("pagename");
            parameters.InnerText = PageName;
            command.AppendChild(parameters);

            return new Interface1_0_Response(StartRemovePage(doc));
        }

        /// <summary>
        /// Builds a full StartAddElement request. The returned result carries the command id and
        /// the element folder path.
        /// </summary>
        public ISSCMResult1_0 StartAddElement(string InstallerPath, string UninstallerCommand, string DisplayName, string PageName, string GroupName, string Version, string Language, IDictionary<string, string> localizedgroupnames, IDictionary<string, string> localizedversionnames, IDictionary<string, string> localizeddisplaynames, IDictionary<string, string> localizeddescriptions, bool bShowWithAllLanguages)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartAddElement";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters;

            parameters = doc.CreateElement("installerpath");
            parameters.InnerText = InstallerPath;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("uninstallercommand");
            parameters.InnerText = UninstallerCommand;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("displayname");
            parameters.InnerText = DisplayName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("showalllanguages");
            // bool.ToString gives "True" or "False", which the start phase's TryParse accepts.
            parameters.InnerText = bShowWithAllLanguages.ToString();
            command.AppendChild(parameters);

            // A null or empty page name becomes the default page name, so the start-phase
            // emptiness check only sees a non-empty value.
            string pageName = (PageName == null || PageName == string.Empty) ? SSCM.Properties.PageTemplate.DefaultPageName : PageName;
            parameters = doc.CreateElement("pagename");
            parameters.InnerText = pageName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("groupname");
            parameters.InnerText = GroupName;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("version");
            parameters.InnerText = Version;
            command.AppendChild(parameters);

            parameters = doc.CreateElement("language");
            parameters.InnerText = Language;
            command.AppendChild(parameters);

            // Each null dictionary leaves its element out; the handlers then treat it as empty.
            if (localizedgroupnames != null)
            {
                DownloadEngine.WriteLanguageDictionary(doc, command, "localizedgroupnames", localizedgroupnames);
            }
            if (localizedversionnames != null)
            {
                DownloadEngine.WriteLanguageDictionary(doc, command, "localizedversionnames", localizedversionnames);
            }
            if (localizeddisplaynames != null)
            {
                DownloadEngine.WriteLanguageDictionary(doc, command, "localizeddisplaynames", localizeddisplaynames);
            }
            if (localizeddescriptions != null)
            {
                DownloadEngine.WriteLanguageDictionary(doc, command, "localizeddescriptions", localizeddescriptions);
            }

            return new Interface1_0_Response(StartAddElement(doc));
        }

        /// <summary>
        /// Builds a StartAddSystem request. The id is stored without checks; only the name must be
        /// unused and the download page folder must exist.
        /// </summary>
        public ISSCMResult1_0 StartAddSystem(string Id, string DownloadpagePath, string Name)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("command");
            doc.AppendChild(command);

            XmlAttribute nameAttribute = doc.CreateAttribute("name");
            nameAttribute.Value = "StartAddSystem";
            command.Attributes.Append(nameAttribute);

            XmlElement parameters;

            parameters = doc.CreateElement("name");
            parameters.InnerText = Name;
            command.AppendChild(parameters);

            // The id element is written even when empty, as the two-argument overload passes it.
            XmlElement _id = doc.CreateElement("id");
            _id.InnerText = Id;
            command.AppendChild(_id);

            parameters = doc.CreateElement("downloadpagepath");
            parameters.InnerText = DownloadpagePath;
            command.AppendChild(parameters);

            return new Interface1_0_Response(StartAddSystem(doc));
        }
    }
}
