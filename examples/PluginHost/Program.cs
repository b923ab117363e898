// Does the host's part for plug-ins built against the VideoOS.Platform stand-in:
//   PluginHost <SmartClient|ManagementClient|EventServer> <plugin.dll> [<plugin.dll> ...] [--show <name>] [--seconds <n>]
// It loads each assembly, creates its PluginDefinition, calls Init, initialises the item nodes'
// managers, starts the background plug-ins meant for the environment, lists what the definitions
// hand the host, shows one WinForms control on request (--show), and calls Close on Enter or after
// the given seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;

namespace PluginHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            List<string> files = new List<string>();
            string show = null;
            int seconds = -1;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--show" && i + 1 < args.Length) show = args[++i];
                else if (args[i] == "--seconds" && i + 1 < args.Length) seconds = int.Parse(args[++i]);
                else files.Add(args[i]);
            }
            EnvironmentType environment;
            if (args.Length < 2 || !TryEnvironment(args[0], out environment) || files.Count == 0)
            {
                Console.Error.WriteLine("usage: PluginHost <SmartClient|ManagementClient|EventServer> <plugin.dll> [<plugin.dll> ...] [--show <name>] [--seconds <n>]");
                return 2;
            }

            // In the Smart Client, the client itself takes the command messages the plug-ins send it.
            if (environment == EnvironmentType.SmartClient)
                VideoOS.Platform.Client.SmartClientStandIn.Start();
            List<PluginDefinition> definitions = Load(environment, files);
            List<ItemManager> managers = InitItemManagers(definitions);
            List<BackgroundPlugin> started = StartBackground(definitions, environment);
            foreach (PluginDefinition definition in definitions)
                List(definition);

            Control control = show != null ? Create(definitions, show) : null;
            if (control != null)
                ShowWindow(control, show, seconds);
            else
                Wait(seconds);

            foreach (BackgroundPlugin plugin in started)
                plugin.Close();
            foreach (ItemManager manager in managers)
                manager.Close();
            foreach (PluginDefinition definition in definitions)
                definition.Close();
            Console.WriteLine("Closed.");
            return 0;
        }

        public static bool TryEnvironment(string name, out EnvironmentType environment)
        {
            switch (name.ToLowerInvariant())
            {
                case "smartclient": environment = EnvironmentType.SmartClient; return true;
                case "managementclient": case "administration": environment = EnvironmentType.Administration; return true;
                case "eventserver": case "service": environment = EnvironmentType.Service; return true;
                default: environment = EnvironmentType.Standalone; return false;
            }
        }

        /// <summary>Creates and initialises the PluginDefinition of each assembly in the given environment.</summary>
        public static List<PluginDefinition> Load(EnvironmentType environment, IEnumerable<string> files)
        {
            EnvironmentManager.Instance.EnvironmentType = environment;
            // As a host does, a plug-in's own dependencies are found in the plug-in's folder.
            List<string> folders = files.Select(f => System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(f))).Distinct().ToList();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string name = new AssemblyName(e.Name).Name + ".dll";
                string found = folders.Select(d => System.IO.Path.Combine(d, name)).FirstOrDefault(System.IO.File.Exists);
                return found != null ? Assembly.LoadFrom(found) : null;
            };
            ProbeWpf();
            List<PluginDefinition> definitions = new List<PluginDefinition>();
            foreach (string file in files)
            {
                Assembly assembly = Assembly.LoadFrom(file);
                foreach (Type type in Types(assembly).Where(IsDefinition))
                {
                    PluginDefinition definition = (PluginDefinition)Activator.CreateInstance(type);
                    lock (EnvironmentManager.Instance.AllPluginDefinitions)
                        EnvironmentManager.Instance.AllPluginDefinitions.Add(definition);
                    Console.WriteLine("Loaded {0} {1} ({2}) from {3}", definition.Name, definition.VersionString, definition.Manufacturer, file);
                    try
                    {
                        definition.Init();
                        definitions.Add(definition);
                    }
                    catch (Exception e)
                    {
                        // As a host does, a plug-in whose Init fails is left out.
                        Console.WriteLine("  Init failed, plug-in left out: " + e.Message);
                    }
                }
            }
            return definitions;
        }

        /// <summary>
        /// Asks once for the SDK's WPF view item base. Where WPF is missing (Mono) the first type
        /// that needs it fails to load and the runtime notes WPF as missing; the plug-ins' classes
        /// that only hold WPF members then load, and only making a WPF element fails.
        /// </summary>
        public static void ProbeWpf()
        {
            try { Type.GetType("VideoOS.Platform.Client.ViewItemWpfUserControl, VideoOS.Platform", true); }
            catch (Exception e) { Console.WriteLine("WPF is not available here: " + e.Message); }
        }

        /// <summary>The assembly's types that load here (types built on WPF do not load under Mono).</summary>
        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        private static bool IsDefinition(Type type)
        {
            try { return typeof(PluginDefinition).IsAssignableFrom(type) && !type.IsAbstract; }
            catch (TypeLoadException) { return false; }
        }

        /// <summary>Calls Init once on the ItemManager of every item node, children included, as the host does on loading.</summary>
        public static List<ItemManager> InitItemManagers(IEnumerable<PluginDefinition> definitions)
        {
            List<ItemManager> managers = definitions.SelectMany(d => Nodes(d.ItemNodes)).Select(n => n.ItemManager).ToList();
            foreach (ItemManager manager in managers)
                manager.Init();
            return managers;
        }

        /// <summary>Calls Init on the background plug-ins whose target environments hold the environment.</summary>
        public static List<BackgroundPlugin> StartBackground(IEnumerable<PluginDefinition> definitions, EnvironmentType environment)
        {
            List<BackgroundPlugin> started = new List<BackgroundPlugin>();
            foreach (PluginDefinition definition in definitions)
                foreach (BackgroundPlugin plugin in definition.BackgroundPlugins ?? new List<BackgroundPlugin>())
                {
                    if (!plugin.TargetEnvironments.Contains(environment))
                        continue;
                    plugin.Init();
                    started.Add(plugin);
                    Console.WriteLine("  background plug-in started: " + plugin.Name);
                }
            return started;
        }

        private static void List(PluginDefinition definition)
        {
            foreach (ItemNode node in Nodes(definition.ItemNodes))
                Console.WriteLine("  item node: " + node.NamePlural);
            Print("view item", definition.ViewItemPlugins, "Name");
            Print("options dialog", definition.OptionsDialogPlugins, "Name");
            Print("settings panel", definition.SettingsPanelPlugins, "Title");
            Print("side panel", definition.SidePanelPlugins, "Name");
            Print("toolbar plug-in", definition.WorkSpaceToolbarPlugins, "Name");
            Print("security action", definition.SecurityActions, "Name");
        }

        private static IEnumerable<ItemNode> Nodes(IEnumerable<ItemNode> nodes)
        {
            foreach (ItemNode node in nodes ?? new List<ItemNode>())
            {
                yield return node;
                foreach (ItemNode child in Nodes(node.Children))
                    yield return child;
            }
        }

        private static void Print(string what, IEnumerable list, string nameProperty)
        {
            foreach (object o in list ?? new object[0])
                Console.WriteLine("  {0}: {1}", what, o.GetType().GetProperty(nameProperty).GetValue(o, null));
        }

        /// <summary>Creates the WinForms control of the item node, options dialog, view item or plug-in of that name.</summary>
        public static Control Create(IEnumerable<PluginDefinition> definitions, string name)
        {
            foreach (PluginDefinition definition in definitions)
            {
                foreach (ItemNode node in Nodes(definition.ItemNodes).Where(n => n.Name == name || n.NamePlural == name))
                {
                    Control detail = node.ItemManager.GenerateDetailUserControl();
                    List<Item> items = node.ItemManager.GetItems();
                    if (detail != null && items != null && items.Count > 0)
                    {
                        node.ItemManager.FillUserControl(items[0]);
                        return detail;
                    }
                    ItemNodeUserControl overview = node.ItemManager.GenerateOverviewUserControl();
                    if (overview != null)
                        overview.Init(null);
                    return (Control)overview ?? detail;
                }
                foreach (var dialog in (definition.OptionsDialogPlugins ?? new List<VideoOS.Platform.Client.OptionsDialogPlugin>()).Where(d => d.Name == name))
                {
                    dialog.Init();
                    var control = dialog.GenerateUserControl();
                    control.Init();
                    return control;
                }
                foreach (var plugin in (definition.ViewItemPlugins ?? new List<VideoOS.Platform.Client.ViewItemPlugin>()).Where(v => v.Name == name))
                {
                    plugin.Init();
                    var manager = plugin.GenerateViewItemManager();
                    manager.PropertiesLoaded();
                    var control = manager.GenerateViewItemUserControl();
                    if (control == null)
                        Console.WriteLine("  view item '{0}' has only a WPF control; WPF is not shown here.", name);
                    else
                        control.Init();
                    return control;
                }
                if (definition.Name == name)
                    return definition.GenerateUserControl();
            }
            Console.WriteLine("  no WinForms control named '{0}'.", name);
            return null;
        }

        private static void ShowWindow(Control control, string title, int seconds)
        {
            Form form = new Form { Text = title, Width = 900, Height = 650 };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // Closed from a background thread once the window is up: under Mono a WinForms timer stops firing after a modal dialog.
            form.Load += (s, e) => new Thread(() =>
            {
                if (seconds >= 0) Thread.Sleep(seconds * 1000); else Console.ReadLine();
                form.BeginInvoke(new Action(form.Close));
            }) { IsBackground = true }.Start();
            Console.WriteLine(seconds >= 0 ? "Showing '" + title + "' for " + seconds + " s." : "Showing '" + title + "'; press Enter to close.");
            Application.Run(form);
        }

        private static void Wait(int seconds)
        {
            if (seconds >= 0)
            {
                Console.WriteLine("Running for {0} s.", seconds);
                Thread.Sleep(seconds * 1000);
            }
            else
            {
                Console.WriteLine("Running; press Enter to close.");
                Console.ReadLine();
            }
        }
    }
}
