using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Collections.Generic;
using System.Windows.Forms;
using System;
using SSCMStringLibrary;


namespace SSCM.GUI
{
    partial class ManagerForm
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagerForm));
            this.DownloadPageTree = new NewTreeView();
            this.label2 = new System.Windows.Forms.Label();
            this.DialogCancelButton = new System.Windows.Forms.Button();
            this.DialogOkButton = new System.Windows.Forms.Button();
            this.DownloadPageTreePopupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.setDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UninstallFeaturesButton = new System.Windows.Forms.Button();
            this.ApplicationMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadGroupMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DialogApplyButton = new System.Windows.Forms.Button();
            this.DownloadPageTreePopupMenu.SuspendLayout();
            this.ApplicationMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // DownloadPageTree
            // 
            this.DownloadPageTree.AllowDrop = true;
            resources.ApplyResources(this.DownloadPageTree, "DownloadPageTree");
            this.DownloadPageTree.CheckBoxes = true;
            this.DownloadPageTree.FullRowSelect = true;
            this.DownloadPageTree.HideSelection = false;
            this.DownloadPageTree.HotTracking = true;
            this.DownloadPageTree.Name = "DownloadPageTree";
            this.DownloadPageTree.ShowNodeToolTips = true;
            this.DownloadPageTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.DownloadPageTree_AfterCheck);
            this.DownloadPageTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.DownloadPageTree_DragDrop);
            this.DownloadPageTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DownloadPageTree_MouseDown);
            this.DownloadPageTree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.DownloadPageTree_BeforeCheck);
            this.DownloadPageTree.DragOver += new System.Windows.Forms.DragEventHandler(this.DownloadPageTree_DragOver);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // DialogCancelButton
            // 
            resources.ApplyResources(this.DialogCancelButton, "DialogCancelButton");
            this.DialogCancelButton.Name = "DialogCancelButton";
            this.DialogCancelButton.UseVisualStyleBackColor = true;
            this.DialogCancelButton.Click += new System.EventHandler(this.DialogCancelButton_Click);
            // 
            // DialogOkButton
            // 
            resources.ApplyResources(this.DialogOkButton, "DialogOkButton");
            this.DialogOkButton.Name = "DialogOkButton";
            this.DialogOkButton.UseVisualStyleBackColor = true;
            this.DialogOkButton.Click += new System.EventHandler(this.DialogOkButton_Click);
            // 
            // DownloadPageTreePopupMenu
            // 
            this.DownloadPageTreePopupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setDefaultToolStripMenuItem,
            this.clearDefaultToolStripMenuItem});
            this.DownloadPageTreePopupMenu.Name = "DownloadPageTreePopupMenu";
            resources.ApplyResources(this.DownloadPageTreePopupMenu, "DownloadPageTreePopupMenu");
            // 
            // setDefaultToolStripMenuItem
            // 
            this.setDefaultToolStripMenuItem.Name = "setDefaultToolStripMenuItem";
            resources.ApplyResources(this.setDefaultToolStripMenuItem, "setDefaultToolStripMenuItem");
            this.setDefaultToolStripMenuItem.Click += new System.EventHandler(this.setDefaultToolStripMenuItem_Click);
            // 
            // clearDefaultToolStripMenuItem
            // 
            this.clearDefaultToolStripMenuItem.Name = "clearDefaultToolStripMenuItem";
            resources.ApplyResources(this.clearDefaultToolStripMenuItem, "clearDefaultToolStripMenuItem");
            this.clearDefaultToolStripMenuItem.Click += new System.EventHandler(this.clearDefaultToolStripMenuItem_Click);
            // 
            // UninstallFeaturesButton
            // 
            resources.ApplyResources(this.UninstallFeaturesButton, "UninstallFeaturesButton");
            this.UninstallFeaturesButton.Name = "UninstallFeaturesButton";
            this.UninstallFeaturesButton.UseVisualStyleBackColor = true;
            this.UninstallFeaturesButton.Click += new System.EventHandler(this.UninstallFeaturesButton_Click);
            // 
            // ApplicationMenuStrip
            // 
            resources.ApplyResources(this.ApplicationMenuStrip, "ApplicationMenuStrip");
            this.ApplicationMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem});
            this.ApplicationMenuStrip.Name = "ApplicationMenuStrip";
            this.ApplicationMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem,
            this.exitToolStripMenuItem1});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem1
            // 
            this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            resources.ApplyResources(this.exitToolStripMenuItem1, "exitToolStripMenuItem1");
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem,
            this.toolStripMenuItem1});
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            // 
            // viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem
            // 
            this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem.Name = "viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem";
            resources.ApplyResources(this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem, "viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem");
            this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem.Click += new System.EventHandler(this.viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // downloadGroupMenuStrip
            // 
            this.downloadGroupMenuStrip.Name = "GroupMenuStrip";
            resources.ApplyResources(this.downloadGroupMenuStrip, "downloadGroupMenuStrip");
            // 
            // DialogApplyButton
            // 
            resources.ApplyResources(this.DialogApplyButton, "DialogApplyButton");
            this.DialogApplyButton.Name = "DialogApplyButton";
            this.DialogApplyButton.UseVisualStyleBackColor = true;
            this.DialogApplyButton.Click += new System.EventHandler(this.DialogApplyButton_Click);
            // 
            // ManagerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DownloadPageTree);
            this.Controls.Add(this.ApplicationMenuStrip);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.UninstallFeaturesButton);
            this.Controls.Add(this.DialogOkButton);
            this.Controls.Add(this.DialogApplyButton);
            this.Controls.Add(this.DialogCancelButton);
            this.MainMenuStrip = this.ApplicationMenuStrip;
            this.Name = "ManagerForm";
            this.Load += new System.EventHandler(this.ManagerForm_Load);
            this.DownloadPageTreePopupMenu.ResumeLayout(false);
            this.ApplicationMenuStrip.ResumeLayout(false);
            this.ApplicationMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        
        private System.Windows.Forms.TreeView DownloadPageTree;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button DialogCancelButton;
        private System.Windows.Forms.Button DialogOkButton;
        private System.Windows.Forms.ContextMenuStrip DownloadPageTreePopupMenu;
        private System.Windows.Forms.ToolStripMenuItem setDefaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearDefaultToolStripMenuItem;
        private System.Windows.Forms.Button UninstallFeaturesButton;
        private System.Windows.Forms.MenuStrip ApplicationMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip downloadGroupMenuStrip;
        private System.Windows.Forms.Button DialogApplyButton;
    }
}
