using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Interop;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using BellaLix.MIPPlugin.SmartControlRoom.Properties;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartControlRoom
{
    /// <summary>
    /// The Smart Control Room plug-in: it hands the Smart Client its two view items, the map
    /// ("ER Smart Control Room") and the alarm list ("SELRANO Smart Control Room Alarm").
    /// </summary>
    public class SmartControlRoomDefinition : PluginDefinition
    {
        internal static Guid SmartControlRoom_PluginId = new Guid("5c3e6a10-8d2b-4f4e-9a61-7b0c2d3e4f51");
        internal static Guid SmartControlRoom_ClientViewItemId = new Guid("5c3e6a10-8d2b-4f4e-9a61-7b0c2d3e4f52");
        internal static Guid SmartControlRoomAlarm_ClientViewitemId = new Guid("5c3e6a10-8d2b-4f4e-9a61-7b0c2d3e4f53");

        // The items of the Smart IO Device and Smart Abstract Item plug-ins (the same ids as in
        // SmartRCControllerDefinition and AbstractItemDeviceDefinition).
        internal static Guid SmartAbstractDeviceKind = new Guid("62050d12-abcd-4226-8691-8cc48d8a3123");
        internal static Guid SmartAbstractItemKind = new Guid("62050d12-abcd-6215-6215-8cc48d8a3123");
        internal static Guid SmartAbstractItemPluginID = new Guid("2b10e712-abcd-4d7e-a912-573edb8a9123");

        internal static Guid SmartIODevicePluginID = new Guid("2b10e712-1234-4d7e-a912-573edb8a9123");
        internal static Guid SmartIODeviceKind = new Guid("62050d12-1234-4226-8691-8cc48d8a3123");
        internal static Guid SmartIODeviceInputKind = new Guid("62050d12-1234-4226-6215-8cc48d8a3123");
        internal static Guid SmartIODeviceOutputKind = new Guid("62050d12-4226-6215-6215-8cc48d8a3123");

        // IO devices and abstract items are offered on the map and in the alarm tree.
        internal static bool DEVICE_IO_ENABLED = true;
        internal static bool ABSTRACT_ITEM_ENABLED = true;

        internal static Image _treeNodeImage = Resources.View_16;
        internal static Image _treeNodeImageAlarm = Resources.Alert_16;

        private List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();

        #region PluginDefinition overridden members

        public override void Init()
        {
            _viewItemPlugins.Clear();
            _viewItemPlugins.Add(new ControlRoomViewItemPlugin());
            _viewItemPlugins.Add(new ControlRoomAlertViewitemPlugin());
        }

        public override void Close()
        {
            foreach (ViewItemPlugin viewItemPlugin in _viewItemPlugins)
            {
                viewItemPlugin.Close();
            }
            _viewItemPlugins.Clear();
        }

        public override Guid Id
        {
            get { return SmartControlRoom_PluginId; }
        }

        public override string Name
        {
            get { return "Smart Control Room"; }
        }

        public override string Manufacturer
        {
            get { return "BellaLix"; }
        }

        public override string VersionString
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public override Image Icon
        {
            get { return _treeNodeImage; }
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugins; }
        }

        #endregion

        #region Items of the IO device and abstract item plug-ins

        /// <summary>
        /// The IO device input or output (by kind) with this id, on whichever server holds it; null
        /// when none does.
        /// </summary>
        internal static Item GetDeviceIObyId(Guid kind, Guid id)
        {
            return getItemConfigurationById(SmartIODevicePluginID, kind, id);
        }

        /// <summary>
        /// The abstract item (or abstract device, by kind) with this id, on whichever server holds
        /// it; null when none does.
        /// </summary>
        internal static Item GetAbstractItembyId(Guid kind, Guid id)
        {
            return getItemConfigurationById(SmartAbstractItemPluginID, kind, id);
        }

        private static Item getItemConfigurationById(Guid pluginId, Guid kind, Guid id)
        {
            foreach (Item server in ControllerManagerExtension.Instance.GetAllServerItems())
            {
                Item item = Configuration.Instance.GetItemConfiguration(server.FQID.ServerId, pluginId, kind, id);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        #endregion

        #region Cursor and window owner

        [StructLayout(LayoutKind.Sequential)]
        private struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo);

        [DllImport("user32.dll")]
        private static extern IntPtr CreateIconIndirect(ref IconInfo icon);

        /// <summary>
        /// A cursor showing the bitmap with its hot spot at (hotX, hotY). Where the system cannot
        /// make one from a bitmap, the default cursor is returned.
        /// </summary>
        internal static Cursor CreateCursor(Bitmap bmp, int xHotSpot, int yHotSpot)
        {
            try
            {
                IconInfo tmp = new IconInfo();
                GetIconInfo(bmp.GetHicon(), ref tmp);
                tmp.xHotspot = xHotSpot;
                tmp.yHotspot = yHotSpot;
                tmp.fIcon = false;
                return new Cursor(CreateIconIndirect(ref tmp));
            }
            catch (Exception)
            {
                return Cursors.Default;
            }
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern int SetWindowLongPtr(HandleRef hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Makes the WPF window the owner of the form, so the form stays above it and minimizes
        /// with it.
        /// </summary>
        internal static void SetOwner(Form form, System.Windows.Window owner)
        {
            try
            {
                WindowInteropHelper helper = new WindowInteropHelper(owner);
                int GWL_HWNDPARENT = (-8);

                if (System.IntPtr.Size == 4)
                {
                    SetWindowLong(new HandleRef(form, form.Handle), GWL_HWNDPARENT, helper.Handle.ToInt32());
                }
                else if (System.IntPtr.Size == 8)
                {
                    SetWindowLongPtr(new HandleRef(form, form.Handle), GWL_HWNDPARENT, helper.Handle.ToInt32());
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
