using VideoOS.Platform.Admin;

namespace QuadeVik.SmartDesk.Admin
{
    /// <summary>
    /// Item manager of the clients node. The node holds no items; the host shows the overview of
    /// the registered Smart Desk clients for it.
    /// </summary>
    public class SmartDeskClientsItemManager : ItemManager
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
