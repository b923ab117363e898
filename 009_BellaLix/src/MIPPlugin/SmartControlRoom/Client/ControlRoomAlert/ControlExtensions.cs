/*
 * Adds an extension method that uses reflection to set a control's non-public DoubleBuffered
 * property, so code outside the control can toggle double buffering.
 */
using System.Windows.Forms;
using System.Reflection;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
    public static class ControlExtensions
    {
        public static void DoubleBuffered(this Control control, bool enable)
        {
            var doubleBufferPropertyInfo = control.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            doubleBufferPropertyInfo.SetValue(control, enable, null);
        }
    }
}
