using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    partial class ControlRoomViewItemUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.buttonContextMenuSetup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.changeIconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeIconInactiveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.controlSizeControl = new BellaLix.Plugin.Map.MapContentType.MapContent.MapControls.ControlSizeControl();
            this.toolStripMapCombo = new ToolStripComboBox();
            this.deviceIOButtonContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deviceIOButtonActivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceIOButtonDeactivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceIOButtonResetCounterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.abstractItemButtonContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.abstractItemButtonActivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.abstractItemButtonDeactivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.camButtonContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sendToMonitorItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startStopRecordingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recordForDefaultMinutesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToPresetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonContextMenuSetup.SuspendLayout();
            this.deviceIOButtonContextMenu.SuspendLayout();
            this.abstractItemButtonContextMenu.SuspendLayout();
            this.camButtonContextMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // toolStrip1
            //
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(100, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            //
            // buttonContextMenuSetup
            //
            this.buttonContextMenuSetup.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.modifyMenuItem,
            this.toolStripSeparator3,
            this.changeIconMenuItem,
            this.changeIconInactiveMenuItem,
            this.toolStripSeparator5,
            this.copyToolStripMenuItem,
            this.toolStripSeparator2});
            this.buttonContextMenuSetup.Name = "buttonContextMenuSetup";
            this.buttonContextMenuSetup.Size = new System.Drawing.Size(146, 192);
            //
            // toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(145, 6);
            //
            // toolStripMenuItem2
            //
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(145, 6);
            //
            // modifyMenuItem
            //
            this.modifyMenuItem.Name = "modifyMenuItem";
            this.modifyMenuItem.Size = new System.Drawing.Size(145, 6);
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(142, 6);
            //
            // changeIconMenuItem
            //
            this.changeIconMenuItem.Name = "changeIconMenuItem";
            this.changeIconMenuItem.Size = new System.Drawing.Size(145, 14);
            //
            // changeIconInactiveMenuItem
            //
            this.changeIconInactiveMenuItem.Name = "changeIconInactiveMenuItem";
            this.changeIconInactiveMenuItem.Size = new System.Drawing.Size(145, 6);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(142, 6);
            //
            // copyToolStripMenuItem
            //
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(145, 30);
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(145, 6);
            //
            // controlSizeControl
            //
            this.controlSizeControl.Location = new System.Drawing.Point(0, 0);
            this.controlSizeControl.Name = "controlSizeControl";
            this.controlSizeControl.Size = new System.Drawing.Size(100, 100);
            this.controlSizeControl.TabIndex = 0;
            //
            // toolStripMapCombo
            //
            this.toolStripMapCombo.Name = "toolStripMapCombo";
            this.toolStripMapCombo.Size = new System.Drawing.Size(180, 16);
            //
            // deviceIOButtonContextMenu
            //
            this.deviceIOButtonContextMenu.Items.AddRange(new ToolStripItem[] {
            this.deviceIOButtonActivateMenuItem,
            this.deviceIOButtonDeactivateMenuItem,
            this.deviceIOButtonResetCounterMenuItem});
            this.deviceIOButtonContextMenu.Name = "deviceIOButtonContextMenu";
            this.deviceIOButtonContextMenu.Size = new System.Drawing.Size(167, 68);
            //
            // deviceIOButtonActivateMenuItem
            //
            this.deviceIOButtonActivateMenuItem.Name = "deviceIOButtonActivateMenuItem";
            this.deviceIOButtonActivateMenuItem.Size = new System.Drawing.Size(166, 6);
            //
            // deviceIOButtonDeactivateMenuItem
            //
            this.deviceIOButtonDeactivateMenuItem.Name = "deviceIOButtonDeactivateMenuItem";
            this.deviceIOButtonDeactivateMenuItem.Size = new System.Drawing.Size(166, 6);
            //
            // deviceIOButtonResetCounterMenuItem
            //
            this.deviceIOButtonResetCounterMenuItem.Name = "deviceIOButtonResetCounterMenuItem";
            this.deviceIOButtonResetCounterMenuItem.Size = new System.Drawing.Size(166, 6);
            //
            // abstractItemButtonContextMenu
            //
            this.abstractItemButtonContextMenu.Items.AddRange(new ToolStripItem[] {
            this.abstractItemButtonActivateMenuItem,
            this.abstractItemButtonDeactivateMenuItem});
            this.abstractItemButtonContextMenu.Name = "abstractItemButtonContextMenu";
            this.abstractItemButtonContextMenu.Size = new System.Drawing.Size(158, 48);
            //
            // abstractItemButtonActivateMenuItem
            //
            this.abstractItemButtonActivateMenuItem.Name = "abstractItemButtonActivateMenuItem";
            this.abstractItemButtonActivateMenuItem.Size = new System.Drawing.Size(157, 6);
            //
            // abstractItemButtonDeactivateMenuItem
            //
            this.abstractItemButtonDeactivateMenuItem.Name = "abstractItemButtonDeactivateMenuItem";
            this.abstractItemButtonDeactivateMenuItem.Size = new System.Drawing.Size(157, 6);
            //
            // camButtonContextMenu
            //
            this.camButtonContextMenu.Items.AddRange(new ToolStripItem[] {
            this.sendToMonitorItem,
            this.startStopRecordingsToolStripMenuItem,
            this.goToPresetToolStripMenuItem});
            this.camButtonContextMenu.Name = "camButtonContextMenu";
            this.camButtonContextMenu.Size = new System.Drawing.Size(153, 70);
            //
            // sendToMonitorItem
            //
            this.sendToMonitorItem.Name = "sendToMonitorItem";
            this.sendToMonitorItem.Size = new System.Drawing.Size(152, 6);
            //
            // startStopRecordingsToolStripMenuItem
            //
            this.startStopRecordingsToolStripMenuItem.Name = "startStopRecordingsToolStripMenuItem";
            this.startStopRecordingsToolStripMenuItem.Size = new System.Drawing.Size(152, 6);
            //
            // recordForDefaultMinutesToolStripMenuItem
            //
            this.recordForDefaultMinutesToolStripMenuItem.Name = "recordForDefaultMinutesToolStripMenuItem";
            this.recordForDefaultMinutesToolStripMenuItem.Size = new System.Drawing.Size(152, 6);
            //
            // stopRecordingToolStripMenuItem
            //
            this.stopRecordingToolStripMenuItem.Name = "stopRecordingToolStripMenuItem";
            this.stopRecordingToolStripMenuItem.Size = new System.Drawing.Size(152, 6);
            //
            // goToPresetToolStripMenuItem
            //
            this.goToPresetToolStripMenuItem.Name = "goToPresetToolStripMenuItem";
            this.goToPresetToolStripMenuItem.Size = new System.Drawing.Size(152, 6);
            //
            // ControlRoomViewItemUserControl
            //
            this.Name = "ControlRoomViewItemUserControl";
            this.Size = new System.Drawing.Size(541, 526);
            this.DoubleClick += new System.EventHandler(this.MapContentHolderForm_DoubleClick);
            this.Click += new System.EventHandler(this.MapContentHolderForm_Click);
            this.buttonContextMenuSetup.ResumeLayout(false);
            this.deviceIOButtonContextMenu.ResumeLayout(false);
            this.abstractItemButtonContextMenu.ResumeLayout(false);
            this.camButtonContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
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
        private ToolStripComboBox toolStripMapCombo;
    }
}
