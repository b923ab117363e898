using System;
using System.IO;
using Microsoft.Win32;
using SSCM.Interface;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("registry")]
    public class Part018Factory
    {
        [Fact]
        public void RetrieveReturnsNullWithoutTheRegistryKey()
        {
            using (var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                rk.DeleteSubKeyTree("SOFTWARE\\VideoOS\\SSCM", false);
            Assert.Null(Factory.Retrieve10Interface("test"));
            Assert.Null(Factory.Retrieve11Interface("test"));
        }

        [Fact]
        public void RetrieveLoadsTheEngineNamedInTheRegistry()
        {
            Part012Engine.Register();
            Assert.Equal("SSCM.PublicInterface", Factory.Retrieve11Interface("test").GetType().FullName);
            var engine = Factory.Retrieve10Interface("test");
            Assert.Equal("SSCM.PublicInterface", engine.GetType().FullName);
            Assert.Equal("en-US", engine.GetCulture().Name);
        }
    }
}
