/*
 * Named integer codes zero to four, held as static fields rather than constants, for map send
 * actions.
 */
using System;

namespace BellaLix.Plugin.Map.Action
{
    public struct AlertActions
    {
        public static int MAP_SEND_HANDLE_ALL = 0;
        public static int MAP_SEND_NEW_ALARM = 1;
        public static int MAP_SEND_SHOW_CAMERA = 2;
        public static int MAP_SEND_RESTORE_ALARMVIEW = 3;
        static int MAP_SEND_INITIALIZE_STATE_ACTIVE = 4;
    }
}
