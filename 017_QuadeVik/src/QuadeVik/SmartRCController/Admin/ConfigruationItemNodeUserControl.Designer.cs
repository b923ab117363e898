using System.Windows.Forms;

using VideoOS.Platform;
using VideoOS.Platform.Admin;

using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;

using QuadeVik.SmartRCController.Configuration;

using QuadeVik.SmartRCController.Event;

namespace QuadeVik.SmartRCController.Admin
{
	public partial class ConfigruationItemNodeUserControl : ItemNodeUserControl
	{
		private class InstanceComboItem
		{
			public SmartRCControllerInstance Instance { get; }

			public InstanceComboItem(SmartRCControllerInstance instance)
			{
				Instance = instance;
			}

			public override string ToString()
			{
				return $"{Instance.Name} ({Instance.SmartRCAddress}:{Instance.SmartRCPort}) - {Instance.MonitorAmount} Monitor(s)";
			}
		}
	}
}
