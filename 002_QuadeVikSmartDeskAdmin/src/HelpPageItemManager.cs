using VideoOS.Platform.Admin;

namespace QuadeVik.SmartDesk.Admin
{
    /// <summary>
    /// Item manager of the help node. The node holds no items; the host shows the license and
    /// help page for it.
    /// </summary>
    public class HelpPageItemManager : ItemManager
    {
        private HelpPage _overviewUserControl;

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
            _overviewUserControl = new HelpPage();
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
