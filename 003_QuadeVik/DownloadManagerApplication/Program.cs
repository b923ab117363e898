using System;
using SSCM.Interface;

namespace DownloadManagerApplication
{
    internal class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // The engine, found under the name part 003 checks it with, opens its manager window.
            Factory.Retrieve11Interface("Download Manager Application").ShowManager();
        }
    }
}
