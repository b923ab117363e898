using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    partial class ControlRoomViewItemUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ContextMenuStrip buttonContextMenuSetup;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem modifyMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem changeIconMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendToMonitorItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem changeIconInactiveMenuItem;
        private BellaLix.Plugin.Map.MapContentType.MapContent.MapControls.ControlSizeControl controlSizeControl;
        private System.Windows.Forms.ContextMenuStrip deviceIOButtonContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deviceIOButtonActivateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceIOButtonDeactivateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceIOButtonResetCounterMenuItem;
        private System.Windows.Forms.ContextMenuStrip abstractItemButtonContextMenu;
        private System.Windows.Forms.ToolStripMenuItem abstractItemButtonActivateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem abstractItemButtonDeactivateMenuItem;
        private System.Windows.Forms.ContextMenuStrip camButtonContextMenu;
        private System.Windows.Forms.ToolStripMenuItem startStopRecordingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recordForDefaultMinutesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem goToPresetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private ComboBox toolStripMapCombo;
    }
}
