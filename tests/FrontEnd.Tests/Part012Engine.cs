using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using SSCM.Interface;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("registry")]
    public class Part012Engine
    {
        // The engine reads its installed path once a process, so every test uses these folders.
        internal static readonly string Installed = Path.Combine(Path.GetTempPath(), "sscm-tests", "installed");
        internal static readonly string Pages = Path.Combine(Path.GetTempPath(), "sscm-tests", "pages");

        /// <summary>Names the engine under the registry key 018's Factory reads, with an empty catalogue.</summary>
        internal static void Register()
        {
            foreach (string dir in new[] { Installed, Pages })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(Path.Combine(Installed, "sscm.config.xml"), "<sscm version=\"1.1\"><systems/><groups/></sscm>");
            using (var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = rk.CreateSubKey("SOFTWARE\\VideoOS\\SSCM"))
            {
                key.SetValue("InstalledPath", Installed);
                key.SetValue("AssemblyName", Assembly.Load("VideoOS.SSCM").Location);
            }
        }

        /// <summary>The engine from the Factory, holding system "Site" with its "Default" page.</summary>
        /// <summary>Answers the engine's notice dialog with OK, as a user would, wherever this process shows it.</summary>
        static Part012Engine()
        {
            new System.Threading.Thread(() =>
            {
                while (true)
                {
                    System.Threading.Thread.Sleep(200);
                    foreach (System.Windows.Forms.Form open in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                        if (open.Name == "InstallationNotificationDialog" && open.IsHandleCreated)
                            open.BeginInvoke(new Action(open.Close));
                }
            }) { IsBackground = true }.Start();
        }

        internal static ISSCM_1_1 Install()
        {
            // A window another test left open makes this process one with a main window, where the engine shows its notices in a dialog.
            foreach (System.Windows.Forms.Form open in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                open.Invoke(new Action(open.Dispose));
            Register();
            var engine = Factory.Retrieve11Interface("tests");
            Done(engine, engine.StartAddSystem("site", Pages, "Site"));
            Done(engine, engine.StartAddPage("Site", "Default", "default-{0}.htm", Pages, null, "Installation"));
            return engine;
        }

        internal static void Done(ISSCM_1_0 engine, ISSCMResult1_0 started, string status = "ok")
        {
            Assert.True(started.Success, started.ErrorDescription);
            var done = engine.ActionDone(started.CommandId, status);
            Assert.True(done.Success, done.ErrorDescription);
        }

        /// <summary>Registers an installer as 004 does: start, copy it into the returned folder, confirm.</summary>
        internal static void AddElement(ISSCM_1_0 engine, string group, string name, string file)
        {
            var started = engine.StartAddElement(file, "", name, group, "1.0", "en-US", null, null, null, true);
            Directory.CreateDirectory(started.Path);
            File.WriteAllText(Path.Combine(started.Path, file), name);
            Done(engine, started);
        }

        internal static string Page(string language) => File.ReadAllText(Path.Combine(Pages, "default-" + language + ".htm"));

        static string Config() => File.ReadAllText(Path.Combine(Installed, "sscm.config.xml"));

        [Fact]
        public void AddedElementIsPublishedOnItsPageInItsLanguage()
        {
            var engine = Install();
            var started = engine.StartAddElement("setup.exe", "", "Viewer", "Default", "Clients", "2.0", "de-DE", null, null,
                new Dictionary<string, string> { { "de-DE", "Betrachter" } }, new Dictionary<string, string> { { "de-DE", "Für Arbeitsplätze" } }, false);
            Assert.Equal(Path.Combine(Installed, "Clients", "2.0", "Viewer", "de-DE"), started.Path);
            Directory.CreateDirectory(started.Path);
            File.WriteAllText(Path.Combine(started.Path, "setup.exe"), "x");
            Done(engine, started);

            Assert.Contains("<a href=\"Clients/2.0/Viewer/de-DE/setup.exe\">Betrachter</a>", Page("de-DE"));
            Assert.Contains("<p>Für Arbeitsplätze</p>", Page("de-DE"));
            Assert.DoesNotContain("setup.exe", Page("en-US"));
            Assert.True(File.Exists(Path.Combine(Pages, "Clients", "2.0", "Viewer", "de-DE", "setup.exe")));
            Assert.Equal(Config(), File.ReadAllText(Path.Combine(Pages, "sscm.config.xml")));
            Assert.False(File.Exists(Path.Combine(Installed, "sscm.config.new.xml")));
        }

        [Fact]
        public void CancelledRequestChangesNothingAndItsIdIsSpent()
        {
            var engine = Install();
            var started = engine.StartAddElement("a.exe", "", "Tool", "Tools", "1.0", "en-US", null, null, null, true);
            var cancelled = engine.ActionDone(started.CommandId, "failure");
            Assert.True(cancelled.Success);
            Assert.Equal(started.CommandId, cancelled.CommandId);
            Assert.False(engine.ActionDone(started.CommandId, "ok").Success);
            Assert.DoesNotContain("Tools", Config());
        }

        [Fact]
        public void RequestsWithMistakesAreRefusedWithTheEngineAnswer()
        {
            var engine = Install();
            var refused = engine.StartRemoveSystem("Nowhere");
            Assert.Equal((7, "Unable to remove system Nowhere: it does not exist"), (refused.ErrorCode, refused.ErrorDescription));
            refused = engine.StartRemovePage("Nowhere", "Default");
            Assert.Equal((7, "Unable to remove page Default"), (refused.ErrorCode, refused.ErrorDescription));
            refused = engine.StartAddElement("a.exe", "", "", "Tools", "1.0", "en-US", null, null, null, true);
            Assert.Equal((4, "\"displayname\" is not a valid name"), (refused.ErrorCode, refused.ErrorDescription));
            refused = engine.StartAddSystem(Path.Combine(Pages, "missing"), "Other");
            Assert.Equal(3, refused.ErrorCode);
            refused = engine.StartAddSystem(Pages, "Site");
            Assert.Equal((6, "System Site already exists"), (refused.ErrorCode, refused.ErrorDescription));
            refused = engine.StartRemoveElement("a.exe", "Tools", "1.0", "en-US");
            Assert.Equal((9, "Group Tools not found"), (refused.ErrorCode, refused.ErrorDescription));
        }

        [Fact]
        public void RemovedElementGroupPageAndSystemLeaveThePages()
        {
            var engine = Install();
            AddElement(engine, "Tools", "Tool", "tool.exe");
            AddElement(engine, "Tools", "Helper", "helper.exe");

            Done(engine, engine.StartRemoveElement("tool.exe", "Tools", "1.0", "en-US"));
            Assert.DoesNotContain("tool.exe", Page("en-US"));
            Assert.Contains("helper.exe", Page("en-US"));
            Assert.False(Directory.Exists(Path.Combine(Installed, "Tools", "1.0", "Tool")));
            Assert.False(Directory.Exists(Path.Combine(Pages, "Tools", "1.0", "Tool")));

            // Blank installer, version and language remove the whole group.
            Done(engine, engine.StartRemoveElement("", "Tools", "", ""));
            Assert.Contains("No features available", Page("en-US"));

            Done(engine, engine.StartRemovePage("Site", "Default"));
            Done(engine, engine.StartRemoveSystem("Site"));
            Assert.DoesNotContain("Site", Config());
        }

        [Fact]
        public void ElementIsRemovedAfterItsPageWas()
        {
            var engine = Install();
            AddElement(engine, "Tools", "Tool", "tool.exe");
            Done(engine, engine.StartRemovePage("Site", "Default"));

            Done(engine, engine.StartRemoveElement("tool.exe", "Tools", "1.0", "en-US"));
            Assert.DoesNotContain("tool.exe", Config());
        }

        [Fact]
        public void AnInstallerDeletedFromDiskLeavesTheOtherElementsOnThePage()
        {
            var engine = Install();
            AddElement(engine, "Tools", "Tool", "tool.exe");
            AddElement(engine, "Tools", "Helper", "helper.exe");
            File.Delete(Path.Combine(Installed, "Tools", "1.0", "Tool", "en-US", "tool.exe"));

            AddElement(engine, "Tools", "Viewer", "viewer.exe");
            Assert.Contains("helper.exe", Page("en-US"));
            Assert.Contains("viewer.exe", Page("en-US"));
        }

        [Fact]
        public void SuppressedMessagesWaitForTheConfirm()
        {
            var engine = Install();
            string messages = Path.Combine(Installed, "messages.dat");
            var suppress = engine.StartSuppress();
            AddElement(engine, "Tools", "Tool", "tool.exe");
            Assert.Equal(new[] { "1", "Added: Tools 1.0 Tool" }, File.ReadAllLines(messages));

            Done(engine, suppress, "silent");
            Assert.Equal(new[] { "0" }, File.ReadAllLines(messages));
        }

        [Fact]
        public void CancelledSuppressLetsLaterMessagesThrough()
        {
            var engine = Install();
            string messages = Path.Combine(Installed, "messages.dat");
            Done(engine, engine.StartSuppress(), "failure");
            AddElement(engine, "Tools", "Tool", "tool.exe");
            Assert.Equal(new[] { "0" }, File.ReadAllLines(messages));
        }
    }
}
