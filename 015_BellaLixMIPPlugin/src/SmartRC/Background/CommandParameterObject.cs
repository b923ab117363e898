/*
 * Mutable bag of parameters for one command. It holds target screen, window and view as FQIDs, a
 * rectangle, a command string, a speed, a layout index and an Executed flag. X, Y, Width and
 * Height start at -1, FQIDs at null and strings empty.
 */
using System;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class CommandParameterObject
    {
        private string multiWindowCommand = "";
        private FQID screen = null;
        private FQID window = null;
        private FQID view = null;
        private int x = -1;
        private int y = -1;
        private int width = -1;
        private int height = -1;
        private string cmd = "";
        private double speed = 0;
        private bool executed = false;
        /// <summary>
        /// Set to local time when the object is constructed, not when the command runs.
        /// </summary>
        private DateTime dateTime = DateTime.Now;
        /// <summary>
        /// ScreenIndex has no initializer and starts at 0.
        /// </summary>
        private int screenIndex;
        private int viewItemLayoutIndex = 0;

        public string MultiWindowCommand { get => multiWindowCommand; set => multiWindowCommand = value; }
        public FQID Screen { get => screen; set => screen = value; }
        public FQID Window { get => window; set => window = value; }
        public FQID View { get => view; set => view = value; }
        public int X { get => x; set => x = value; }
        public int Y { get => y; set => y = value; }
        public int Width { get => width; set => width = value; }
        public int Height { get => height; set => height = value; }
        public string Cmd { get => cmd; set => cmd = value; }
        public int ScreenIndex { get => screenIndex; set => screenIndex = value; }
        public double Speed { get => speed; set => speed = value; }
        public bool Executed { get => executed; set => executed = value; }
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
        public int ViewItemLayoutIndex { get => viewItemLayoutIndex; set => viewItemLayoutIndex = value; }
    }
}
