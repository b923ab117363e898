using QuadeVik.ProductManager.Admin;
using VideoOS.Platform.Admin;

namespace QuadeVik.ProductManager
{
    /// <summary>
    /// Item manager of the "Product Manager" node. The node holds no items; the host shows the
    /// two-tab overview control (licences and versions) for it.
    /// </summary>
    public class SmartProductManagerManager : ItemManager
    {
        private ConfigruationItemNodeUserControl _overviewUserControl;

        public override void Init()
        {
        }

        public override void Close()
        {
            ReleaseUserControl();
        }

        public override ItemNodeUserControl GenerateOverviewUserControl()
        {
            ReleaseUserControl();
            _overviewUserControl = new ConfigruationItemNodeUserControl();
            return _overviewUserControl;
        }

        public override void ReleaseUserControl()
        {
            if (_overviewUserControl != null)
            {
                _overviewUserControl.Close();
                _overviewUserControl = null;
            }
        }
    }
}
