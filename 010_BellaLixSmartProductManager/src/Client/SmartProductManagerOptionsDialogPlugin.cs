/*
 * Adds the Smart Product Manager page to the Smart Client options dialog and launches an elevated
 * updater when the dialog closes. GenerateUserControl builds the WPF control from the saved
 * setting, and TrySaveChanges saves the checkbox and forwards it to the background plugin through
 * the shared communication object. On Close, if update-on-exit is armed and products are selected,
 * a thread copies the updater into a temp folder, starts it with the client's process name,
 * serialized product list and path, then shuts the client down.
 */
using System.IO;
using System.Reflection;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using BellaLix.SmartProductManager;
using System.Threading;
using System.Windows;

namespace BellaLix.SmartProductManager.Client
{

    public class SmartProductManagerOptionsDialogPlugin : SettingsPanelPlugin
    {
        private SmartProductManagerConfigUpdate _communicationObject;

        private SmartProductManagerOptionsDialogWPFControl _userControl;

        public override Guid Id
        {
            get
            {
                return new Guid("D8B8437C-B003-4983-90E4-854890EFCC9A");
            }
        }

        public override string Title
        {
            get
            {
                return "Smart Product Manager";
            }
        }

        public SmartProductManagerOptionsDialogPlugin(SmartProductManagerConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
        }

        public override void Close()
        {
            // The control exists only after GenerateUserControl, and UpdateProductItems is rebuilt
            // from the current selection on every read, including the second read inside the
            // thread two seconds later.
            if (_userControl != null && _userControl.UpdateOnExit && _userControl.UpdateProductItems != null && _userControl.UpdateProductItems.Count > 0)
            {
                // IsBackground lets the process exit without waiting for this thread.
                Thread updater = new Thread(() =>
                {
                    Thread.Sleep(2000);
                    try
                    {
                        doUpdates(_userControl.UpdateProductItems);
                    }
                    catch (Exception ex)
                    {
                        // The client keeps running when the updater cannot be prepared or started.
                        Debug.WriteLine("Smart Product Manager update could not be started: " + ex);
                    }
                })
                { IsBackground = true };

                updater.Start();
            }
        }

        private void doUpdates(List<SmartProductManagerLib.ProductInfo> productUpdateList)
        {
            // The updater receives the current process name and executable path; the files to copy
            // come from the folder of this plugin's assembly.
            string clientProc = Process.GetCurrentProcess().ProcessName;
            string clientPath = System.Windows.Forms.Application.ExecutablePath;
            string sourceFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string tempFolder = Path.Combine(Path.GetTempPath(), "BrateVikUpdater");

            // Temp-Ordner anlegen und Dateien darin löschen
            Directory.CreateDirectory(tempFolder);
            // Files that cannot be deleted stay behind; File.Copy with overwrite set to true still
            // replaces the two files needed below.
            foreach (var file in Directory.GetFiles(tempFolder))
            {
                try { File.Delete(file); } catch { /* Fehler ignorieren */ }
            }

            // Dateien kopieren
            string sourceExe = Path.Combine(sourceFolder, "BrateVikProductUpdater.exe");
            string sourceDll = Path.Combine(sourceFolder, "DalvoLia.dll");
            // The updater executable is copied under a different file name, with its DLL placed
            // next to it in the temp folder.
            string updaterExe = Path.Combine(tempFolder, "AlneNexUpdateApplication.exe");
            string dllCopy = Path.Combine(tempFolder, "DalvoLia.dll");

            File.Copy(sourceExe, updaterExe, true);
            File.Copy(sourceDll, dllCopy, true);

            string productUpdates = SmartProductManagerLib.SimpleXmlSerializer.Serialize(productUpdateList);
            
            if (File.Exists(updaterExe))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = updaterExe;
                // Each argument goes through QuoteArgument because the serialized XML and the
                // paths can hold spaces, quotes and backslashes; "runas" with UseShellExecute asks
                // Windows to start the updater elevated.
                startInfo.Arguments = $"{QuoteArgument(clientProc)} {QuoteArgument(productUpdates)} {QuoteArgument(clientPath)}";
                startInfo.Verb = "runas";
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);

                // Warte 2 Sek, dann Client final schließen
                Thread waiter = new Thread(() =>
                {
                    Thread.Sleep(2000);
                    // Shutdown has to run on the WPF dispatcher thread, so the waiter thread
                    // marshals it there with Invoke.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        System.Windows.Application.Current.Shutdown();
                    });
                });
                waiter.Start();
            }
        }

        /// <summary>
        /// Quotes one argument by the Windows command-line parsing rules: runs of backslashes are
        /// counted and doubled only before a quote or the closing quote. For example a\"b becomes
        /// "a\\\"b", C:\dir\ becomes "C:\dir\\", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // 2n+1 backslashes before a quote parse back as n literal backslashes followed
                    // by a literal quote.
                    quoted.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    quoted.Append('\\', backslashes);
                }
                quoted.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not read as escaped.
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        public override void CloseUserControl()
        {
            //
            // Called to close user control
        }

        //
        // Return the user control that should be shown in the options dialog
        public override System.Windows.Controls.UserControl GenerateUserControl()
        {
            _userControl = new SmartProductManagerOptionsDialogWPFControl(_communicationObject, this);
            // The checkbox is seeded from the saved setting each time the page is generated, not
            // from the background plugin's current flag.
            _userControl.DoAutoUpadate = Properties.Settings.Default.DoAutoUpdate;
            return _userControl;
        }

        //
        // Initialize the option dialog plugin
        // This will be called before any other method
        public override void Init()
        {
            //
            // Called after constructor
        }

        //
        // Called when ok button is pressed.
        public override bool TrySaveChanges(out string errorMessage)
        {
            //
            // Save configuration to the user settings
            Properties.Settings.Default.DoAutoUpdate = _userControl.DoAutoUpadate;
            Properties.Settings.Default.Save();

            //
            // Send change message to the background plugin (It must be running, or we won't detect it)
            _communicationObject.SendUpdateEvent(new SmartProductManagerConfigUpdateEventArgs(_userControl.DoAutoUpadate));

            //
            // Return sucess
            errorMessage = string.Empty;
            return true;
        }
    }
}
