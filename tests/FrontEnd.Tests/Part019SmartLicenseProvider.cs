using System.Linq;
using SELRANO.Generic.Util.Licensing;
using SmartLicenseProvider.Lic;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("VideoOS host")]
    public class Part019SmartLicenseProvider
    {
        [Fact]
        public void ProviderReadsTheStoredLicenceThroughTheSharedSmartLic()
        {
            Part003ProductManager.ClearStore();
            ProductDefinition map = ProductDefinition.defintions.Single(p => p.ReadableProductName == "Smart CR Map");
            Assert.Equal("Unlicensed", new SmartProductLic(null, map).LicenseType);

            Part003ProductManager.StoreForeignLicence(map, "0BADC0DE", "<license lictype='Time' comment='c' company='Example AG' name='Ops' expiration='31.01.2031'><displaylic amount='3'><videowall id='VW1'/></displaylic></license>");
            var lic = new SmartProductLic(null, map);

            Assert.Equal((3, "Example AG", "0BADC0DE"), (lic.LicenseAmount, lic.LicensedToCompany, lic.ProductKey));
            Assert.Equal(new[] { "VW1" }, lic.LicensedHostnames);
            Assert.Equal(2031, lic.LicenseExpirationDate.Year);
        }
    }
}
