using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("registry")]
    public class Part004DownloadManager
    {
        internal static string Args(string file) =>
            "<args><group>Tools</group><product>Product</product><language>en-US</language><version>1.0</version>" +
            "<referencedfile></referencedfile><sourcefiles>" + file + "</sourcefiles><showwithalllanguages>true</showwithalllanguages>" +
            "<pluginconfiguration/></args>";

        internal static string RunMain(string folder)
        {
            var main = Assembly.Load("SELRANO.Milestone.DownloadManager").EntryPoint;
            string old = Environment.CurrentDirectory;
            var oldOut = Console.Out;
            var output = new StringWriter();
            try
            {
                Environment.CurrentDirectory = folder;
                Console.SetOut(output);
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(oldOut);
                Environment.CurrentDirectory = old;
            }
            return output.ToString();
        }

        [Fact]
        public void InstallerReadsNumberedFilesThroughNineteenAndSkipsBrokenOnes()
        {
            using (var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                rk.DeleteSubKeyTree("SOFTWARE\\VideoOS\\SSCM", false);
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p004-" + Guid.NewGuid())).FullName;
            File.WriteAllText(Path.Combine(dir, "args_1.xml"), Args("a.exe"));
            File.WriteAllText(Path.Combine(dir, "args_3.xml"), Args("b.exe").Replace("<version>1.0</version>", ""));
            File.WriteAllText(Path.Combine(dir, "args_7.xml"), Args("c.exe"));
            File.WriteAllText(Path.Combine(dir, "args_20.xml"), Args("d.exe"));

            // Files 1 and 7 reach the engine lookup; 3 lacks an element, 20 lies past the missing 19.
            string output = RunMain(dir);
            Assert.Equal(2, output.Split(new[] { "Internal error. Missing DLLs?" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void MainRegistersEachInstallerWithTheEngineAndThePageListsThem()
        {
            Part012Engine.Install();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p004-" + Guid.NewGuid())).FullName;
            File.WriteAllText(Path.Combine(dir, "a.exe"), "a");
            File.WriteAllText(Path.Combine(dir, "b.msi"), "b");
            File.WriteAllText(Path.Combine(dir, "args_1.xml"), Args(Path.Combine(dir, "a.exe")));
            File.WriteAllText(Path.Combine(dir, "args_2.xml"), Args(Path.Combine(dir, "b.msi")).Replace("<product>Product</product>", "<product>Other</product>"));

            Assert.Equal("", RunMain(dir));
            string page = Part012Engine.Page("en-US");
            Assert.Contains("<a href=\"Tools/1.0/Product/en-US/a.exe\">Product</a>", page);
            Assert.Contains("<a href=\"Tools/1.0/Other/en-US/b.msi\">Other</a>", page);
            Assert.True(File.Exists(Path.Combine(Part012Engine.Pages, "Tools", "1.0", "Other", "en-US", "b.msi")));
        }
    }
}
