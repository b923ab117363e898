/*
 * Entry point that only constructs Installer, whose constructor performs every read and install.
 */
using System;
using SELRANO.Milestone.DownloadManager.Handler;

namespace SELRANO.Milestone.DownloadManager
{
    internal class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var installer = new Installer();
        }/*end Main()*/
    }
}
