using System.Collections.Generic;
using DalvoLia;
using Xunit;

namespace FrontEnd.Tests
{
    public class Part020Updater
    {
        /// <summary>
        /// The settings page and the update window hand the selected products to the updater as its
        /// second argument; MainWindow reads them back with SimpleXmlSerializer.Deserialize.
        /// </summary>
        [Fact]
        public void ProductArgumentGivesTheUpdaterItsProductList()
        {
            var selected = new List<ProductInfo>
            {
                new ProductInfo { Name = "SELRANO Smart RDP Client", Version = "2.1.0.0", RVersion = "R02", Url = "http://server/Installation/rdp & \"client\".exe" },
                new ProductInfo { Name = "SELRANO Smart Snapshot Viewer", Version = "1.0", Url = "C:\\Plugins\\Snapshot\\uninst.exe", InstallerFunction = -1 },
            };
            string argument = SimpleXmlSerializer.Serialize(selected);

            List<ProductInfo> read = SimpleXmlSerializer.Deserialize(argument);

            Assert.Equal(2, read.Count);
            Assert.Equal("http://server/Installation/rdp & \"client\".exe", read[0].Url);
            Assert.Equal("R02", read[0].RVersion);
            Assert.Equal(0, read[0].InstallerFunction);
            Assert.Equal(-1, read[1].InstallerFunction);
            Assert.Equal("C:\\Plugins\\Snapshot\\uninst.exe", read[1].Url);
        }
    }
}
