/*
 * Runs an updater window that first waits for a named process to exit, killing it after a timeout.
 * It then works through a product list read from the path given on the command line, uninstalling,
 * installing or updating each one in turn. Finally it relaunches an application and shuts down.
 * The Loaded handler fills the shared fields processName, appExePath and productInfo before
 * RunUpdate reads them. Each product owns an equal slice of the donut bar: the download fills the
 * first half of that slice, and the installer run eases the bar toward the end of the slice.
 */
using DalvoLia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace AlneNexUpdateApplication
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Starts as an empty list so it is never null, and is replaced by the deserialized list in
        /// MainWindow_Loaded.
        /// </summary>
        List<ProductInfo> productInfo = new List<ProductInfo>();
        /// <summary>
        /// Set from the command line in MainWindow_Loaded, and read later by RunUpdate, so
        /// RunUpdate must not run before that handler has assigned these fields.
        /// </summary>
        private string processName;
        private string appExePath;

        public MainWindow()
        {
            InitializeComponent();
            VersionText.Text = "V. " + Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            Loaded += MainWindow_Loaded;
        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves the window up by its own height, clamping at the top edge so it never goes
            // off-screen.
            Top -= Height;
            if (Top < 0)
            {
                Top = 0;
            }

            // Switching Topmost on and then off brings the window to the front without leaving it
            // pinned above other windows.
            Topmost = true;
            Topmost = false;

            var args = Environment.GetCommandLineArgs();
            // Index 0 of GetCommandLineArgs is the executable itself, so three user arguments need
            // a length of at least 4.
            if (args.Length < 4)
            {
                StatusText.Text = "Usage: Updater.exe <ProcessName> <DownloadUrl> <AppExePath>";
                return;
            }

            processName = args[1];
            string productInfoWebPath = args[2];
            appExePath = args[3];

            // If the product list cannot be read, the error stays visible for two seconds and the
            // app exits without touching any process.
            try
            {
                productInfo = SimpleXmlSerializer.Deserialize(productInfoWebPath);
            }
            catch (Exception ex)
            {
                UpdateStatus("Updater failed: " + ex.Message);
                await Task.Delay(2000);
                Application.Current.Shutdown();
                return;
            }
            await RunUpdate();
        }

        private async Task RunUpdate()
        {
            // The outer catch covers the process wait and the relaunch. Each product has its own
            // try/catch, so one failing product does not stop the rest.
            try
            {
                await WaitForProcessExitOrKill(processName);

                int totalProducts = productInfo.Count;
                int currentProductIndex = 0;
                // With 4 products, productSlice is 25 and halfSlice is 12.5. An empty list gives
                // Infinity here, but the loop body then never runs.
                double productSlice = 100.0 / totalProducts;
                double halfSlice = productSlice / 2;

                foreach (ProductInfo updateProduct in productInfo)
                {
                    currentProductIndex++;
                    // Start of this product's slice: the third of 4 products gives (3-1)/4*100 =
                    // 50, so its slice spans 50 to 75.
                    double productBase = (currentProductIndex - 1) / (double)totalProducts * 100.0;

                    if (updateProduct.InstallerFunction == InstallerFunctionality.UnInstall)
                    {
                        // --- UNINSTALL FLOW ---
                        try
                        {
                            // For uninstalls the Url field holds a local file path, and its folder
                            // is used both in the default arguments and in the cleanup step.
                            var uninstallerPath = updateProduct.Url; // Url is the path to the uninstaller
                            var installDir = System.IO.Path.GetDirectoryName(uninstallerPath);

                            string installArgs = "/S _?=" + installDir;
                            // TryGetValue overwrites installArgs, so on a miss the fallback has to
                            // be assigned again. That fallback is the silent switch plus the
                            // uninstaller's own folder.
                            if (!ProductInfo.InstallArguments.TryGetValue(updateProduct.Name, out installArgs))
                                installArgs = "/S _?=" + installDir;

                            int installDuration = 1;
                            // A per-product duration factor stretches the polling interval and
                            // also selects the longer status message; it defaults to 1 when the
                            // name is not listed.
                            if (!ProductInfo.InstallDuration.TryGetValue(updateProduct.Name, out installDuration))
                                installDuration = 1;

                            if (installDuration > 1)
                                UpdateStatus($"Uninstalling \n{updateProduct.Name}\nThis uninstallation may take a bit longer...");
                            else
                                UpdateStatus($"Uninstalling \n{updateProduct.Name}... ");

                            if (File.Exists(uninstallerPath))
                            {
                                ProcessStartInfo psi = new ProcessStartInfo
                                {
                                    FileName = uninstallerPath,
                                    Arguments = installArgs,
                                    UseShellExecute = true
                                };
                                Process installer = Process.Start(psi);

                                // Auto-close dialogs opened by the uninstaller
                                ProcessDialogCloser.AutoCloseDialogs(installer.Id, 30000);

                                // Polling runs on a thread-pool thread so Thread.Sleep does not
                                // freeze the UI, which is why each bar update goes through
                                // Dispatcher.Invoke.
                                await Task.Run(() =>
                                {
                                    while (!installer.HasExited)
                                    {
                                        Dispatcher.Invoke(() =>
                                        {
                                            double target = productBase + productSlice;
                                            double current = DonutBar.Value;
                                            // Each tick closes 5% of the remaining gap: from 62.5
                                            // toward 75, the bar moves to 63.125. The bar slows as
                                            // it nears the target but never reaches it while the
                                            // process runs.
                                            DonutBar.Value = current + (target - current) * 0.05;
                                        });
                                        System.Threading.Thread.Sleep(50 * installDuration);
                                    }
                                });
                                // Reached only after HasExited is true, so this returns without
                                // further blocking.
                                installer.WaitForExit();

                                // Shorter delay for faster feedback
                                await Task.Delay(200);

                                // Delete the uninstaller
                                try
                                {
                                    // A failed delete is ignored so that cleanup problems do not
                                    // mark the uninstall as failed.
                                    if (File.Exists(uninstallerPath))
                                        File.Delete(uninstallerPath);
                                }
                                catch (Exception)
                                {
                                }

                                // *** CLEANUP: Remove install directory if empty ***
                                await Task.Delay(200);

                                // Directory.Delete without recursion throws on a non-empty folder,
                                // so the folder is removed only once nothing is left in it.
                                if (Directory.Exists(installDir) && !Directory.EnumerateFileSystemEntries(installDir).Any())
                                {
                                    Directory.Delete(installDir);
                                }

                                // Short delay before statusbar/donutbar update
                                await Task.Delay(200);

                                // Snaps the bar to the end of the slice, whatever point the easing
                                // had reached.
                                Dispatcher.Invoke(() => DonutBar.Value = productBase + productSlice);
                                UpdateStatus(updateProduct.Name + " uninstalled.");
                                await Task.Delay(500); // Let user see it happened
                            }
                            else
                            {
                                // A missing uninstaller still completes this product's slice, so
                                // the overall progress stays consistent.
                                Dispatcher.Invoke(() => DonutBar.Value = productBase + productSlice);
                                UpdateStatus(updateProduct.Name + " Uninstaller file not found.");
                                await Task.Delay(500);
                            }
                        }
                        catch (Exception exUninst)
                        {
                            Dispatcher.Invoke(() => DonutBar.Value = productBase + productSlice);
                            UpdateStatus(updateProduct.Name + " Uninstaller failed!\n" + exUninst.Message);
                            await Task.Delay(500);
                        }
                    }
                    else
                    {
                        // --- INSTALL/UPDATE FLOW ---
                        try
                        {
                            string fileName = Path.GetFileName(new Uri(updateProduct.Url).LocalPath);
                            // Adds a 32-hex-digit GUID to the name in the temp folder: setup.exe
                            // becomes setup_<guid>.exe. This avoids clashes with earlier or
                            // parallel downloads.
                            string installerPath = Path.Combine(Path.GetTempPath(),
                                $"{Path.GetFileNameWithoutExtension(fileName)}_{Guid.NewGuid():N}{Path.GetExtension(fileName)}");

                            UpdateStatus($"[{currentProductIndex}/{totalProducts}] Downloading \n{updateProduct.Name} v{updateProduct.Version} {updateProduct.RVersion}");

                            // Moves the bar from productBase up to productBase + halfSlice while
                            // the download runs.
                            await DownloadFileAsync(updateProduct.Url, installerPath, productBase, halfSlice);

                            string installArgs = "/S";
                            // The fallback "/S" is reassigned on a miss because TryGetValue sets
                            // installArgs to null when the name is absent.
                            if (!ProductInfo.InstallArguments.TryGetValue(updateProduct.Name, out installArgs))
                                installArgs = "/S";

                            int installDuration = 1;
                            if (!ProductInfo.InstallDuration.TryGetValue(updateProduct.Name, out installDuration))
                                installDuration = 1;

                            // The dangling else pairs with the outer if, so the longer messages
                            // show only when installDuration is greater than 1.
                            if (installDuration > 1)
                                if (updateProduct.InstallerFunction == InstallerFunctionality.Update)
                                    UpdateStatus($"Updating \n{updateProduct.Name}\nThis update may take a bit longer...");
                                else
                                    UpdateStatus($"Installing \n{updateProduct.Name}\nThis installation may take a bit longer...");
                            else
                            if (updateProduct.InstallerFunction == InstallerFunctionality.Update)
                                UpdateStatus($"Updating \n{updateProduct.Name}... ");
                            else
                                UpdateStatus($"Installing \n{updateProduct.Name}... ");

                            ProcessStartInfo psi = new ProcessStartInfo
                            {
                                FileName = installerPath,
                                Arguments = installArgs,
                                UseShellExecute = true
                            };
                            Process installer = Process.Start(psi);

                            await Task.Run(() =>
                            {
                                while (!installer.HasExited)
                                {
                                    // Animate donut bar towards productBase + productSlice
                                    Dispatcher.Invoke(() =>
                                    {
                                        double target = productBase + productSlice;
                                        double current = DonutBar.Value;
                                        DonutBar.Value = current + (target - current) * 0.05; // Approach the target
                                    });
                                    // With installDuration 3, each tick waits 150 ms, so the bar
                                    // advances more slowly for installers listed as long-running.
                                    System.Threading.Thread.Sleep(50 * installDuration);
                                }
                            });

                            installer.WaitForExit();
                            Dispatcher.Invoke(() => DonutBar.Value = productBase + productSlice);
                            if (updateProduct.InstallerFunction == InstallerFunctionality.Update)
                                UpdateStatus(updateProduct.Name + " updated.");
                            else
                                UpdateStatus(updateProduct.Name + " installed.");
                            await Task.Delay(500); // Let user see it happened
                            try
                            {
                                // The downloaded installer is removed only after the status has
                                // been shown. Delete errors are swallowed so the product still
                                // counts as done.
                                if (File.Exists(installerPath))
                                    File.Delete(installerPath);
                            }
                            catch { }
                        }
                        catch (Exception exInst)
                        {
                            // On any download or install error, the bar jumps to the end of this
                            // slice and the loop carries on with the next product.
                            Dispatcher.Invoke(() => DonutBar.Value = productBase + productSlice);

                            UpdateStatus(updateProduct.Name + " Update or installation failed!\n" + exInst.Message);
                            await Task.Delay(500);
                        }
                    }
                }

                // Relaunch the application if it was closed
                if (File.Exists(appExePath))
                {
                    // Runs only after every product has been processed, and only if the executable
                    // path exists on disk.
                    UnelevatedProcessStarter.StartUnelevated(appExePath);
                    UpdateStatus($"Application restarting...");
                    await Task.Delay(1000);
                }

                UpdateStatus($"All updates complete.");
                await Task.Delay(2000);

                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                UpdateStatus("Updater failed: " + ex.Message);
                await Task.Delay(2000);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Polls once a second. After timeoutSeconds polls it kills every process with that name
        /// and leaves the loop, whether or not the kill succeeded.
        /// </summary>
        private async Task WaitForProcessExitOrKill(string processName, int timeoutSeconds = 30)
        {
            UpdateStatus($"Waiting for {processName} to exit...");
            int elapsed = 0;
            // GetProcessesByName takes the name without the .exe extension. The loop ends as soon
            // as no matching process remains.
            while (Process.GetProcessesByName(processName).Length > 0)
            {
                if (elapsed >= timeoutSeconds)
                {
                    UpdateStatus($"Process {processName} did not exit within {timeoutSeconds} seconds. Force shutdown...");
                    await Task.Delay(1000);
                    try
                    {
                        // A failed Kill on one process abandons the remaining ones, and the error
                        // is shown for half a second before the update continues anyway.
                        foreach (var proc in Process.GetProcessesByName(processName))
                            proc.Kill();
                    }
                    catch (Exception ex)
                    {
                        UpdateStatus($"Failed to Shutdown " + processName + ": " + ex.Message);
                        await Task.Delay(500);
                    }
                    break;
                }
                await Task.Delay(1000);
                // Counts loop passes, which roughly matches seconds because of the one-second
                // delay before it.
                elapsed += 1;
                UpdateStatus($"Waiting for {processName} to exit... " + elapsed.ToString() + " Sec.");
            }
            UpdateStatus($"{processName} exited or was shut down.");
            await Task.Delay(1000);
        }

        private async Task DownloadFileAsync(string url, string destination, double productBase, double halfSlice)
        {
            using (var client = new WebClient())
            {
                // Maps 0–100% of the download onto the first half of the slice. At 40% with base
                // 50 and halfSlice 12.5, the bar shows 55.
                client.DownloadProgressChanged += (s, e) =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        // DonutBar reaches halfSlice at download complete
                        DonutBar.Value = productBase + (e.ProgressPercentage / 100.0) * halfSlice;
                    });
                };
                // The await keeps the WebClient alive until the download finishes, and the using
                // block disposes it afterwards even when the download throws.
                await client.DownloadFileTaskAsync(new Uri(url), destination);
            }
            // Ensure DonutBar reaches halfSlice at end
            Dispatcher.Invoke(() => DonutBar.Value = productBase + halfSlice);
        }

        /// <summary>
        /// Dispatcher.Invoke blocks until the UI thread has applied the text, so this can be called
        /// from background threads as well.
        /// </summary>
        private void UpdateStatus(string message)
        {
            Dispatcher.Invoke(() => StatusText.Text = message);
        }
    }
}
