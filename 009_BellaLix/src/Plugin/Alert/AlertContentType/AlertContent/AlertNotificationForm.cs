/*
 * Keeps one shared pop-up window that queues alarm occurrences and shows one at a time. The queue
 * is ordered by priority, then newest first. setMessageBox and removeMessageBox bring changes from
 * outside. Per-alarm settings in the view item's CustomAlerts decide whether an alarm is queued or
 * only sent to the camera view. Each change of the shown alarm goes through updateAlertView, which
 * posts the camera/monitor event to the UI thread. Handle, keep open and delete first raise the
 * handle event, then drop the alarm from the local queue and pick a neighbour. Callers must
 * subscribe again after every getInstance, because it clears all three events.
 */
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using BellaLix.MIPPlugin.SmartControlRoom.Logging;
using BellaLix.Plugin.Alert.AlertContentType.AlertHandler;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertContent
{
    public class AlertNotificationForm : Form
    {
        /// <summary>
        /// Raised through handleAlertItem for handle, keep open and delete, with the shown alarm, a
        /// type constant and the comment text.
        /// </summary>
        public event AlertHandleHandler alertHandleHandler;
        /// <summary>
        /// Raised on the UI thread each time the shown alarm changes, and for new alarms whose type
        /// is set to camera only.
        /// </summary>
        public event AlertCameraMonitorChangedHandler alertCamMonChangedHandler;
        /// <summary>
        /// Raised by the playback button with the shown alarm; the alarm stays in the queue.
        /// </summary>
        public event AlertPlayHandler alertPlayHandler;
        /// <summary>
        /// The shared instance, created by the first getInstance call. The view item passed then
        /// stays for the form's lifetime, and later arguments are ignored.
        /// </summary>
        private static AlertNotificationForm alertNotificationForm;
        /// <summary>
        /// Pending alarms, re-sorted by sortAlertList after additions and removals;
        /// actualAlertIndex points into this list.
        /// </summary>
        private List<AlertOccurenceItem> actualAlerts;
        /// <summary>
        /// Zero-based position of the shown alarm; the status label shows it plus one, so index 0
        /// of 3 reads "Alarm 1 of 3".
        /// </summary>
        private int actualAlertIndex = 0;
        private AlertOccurenceItem previousAlert = null;
        private System.Drawing.Image arrowLeft_activ;
        private System.Drawing.Image arrowLeft_inactiv;
        private System.Drawing.Image arrowRight_activ;
        private System.Drawing.Image arrowRight_inactiv;
        private string handleText = "";
        /// <summary>
        /// Form heights in pixels with the comment box open (maxSize) and closed (minSize);
        /// _BtnNotice_Click compares the current height against maxSize.
        /// </summary>
        private int maxSize = 300;
        private int minSize = 218;
        /// <summary>
        /// Supplies CustomAlerts for the per-type show settings and IsEventServerVersion for
        /// enabling buttons.
        /// </summary>
        AlertViewItem viewItem;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button handleButton;
        private System.Windows.Forms.Button keepOpenButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel alertOfLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel backLabel;
        private System.Windows.Forms.ToolStripStatusLabel forLabel;
        private System.Windows.Forms.Label alertGroupLabel;
        private System.Windows.Forms.Label alertPriorityLabel;
        private System.Windows.Forms.Label alertDateLabel;
        private System.Windows.Forms.Label alertNameLabel;
        private System.Windows.Forms.Label alertPriorityText;
        private System.Windows.Forms.Label alertDateText;
        private System.Windows.Forms.Label alertNameText;
        private System.Windows.Forms.Label alertGroupText;
        private System.Windows.Forms.Button playbackButton;
        private System.Windows.Forms.ToolStripStatusLabel emptyLabel;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button _BtnNotice;
        private System.Windows.Forms.RichTextBox _TxtComment;

        /// <summary>
        /// Reached only through getInstance. InitializeComponent must run first, because
        /// updateCulture and the Enabled settings below use controls it creates.
        /// </summary>
        private AlertNotificationForm(AlertViewItem _viewItem)
        {
            viewItem = _viewItem;
            this.InitializeComponent();
            this.updateCulture();
            this.actualAlerts = new List<AlertOccurenceItem>();
            this.arrowLeft_inactiv = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.ArrowLeft_inactiv;
            this.arrowRight_inactiv = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.ArrowRight_inactiv;
            this.arrowLeft_activ = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.ArrowLeft_activ;
            this.arrowRight_activ = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.ArrowRight_activ;

            // With an event server, delete is disabled and the comment button enabled; otherwise
            // it is the other way round, so only one of the two is ever usable.
            if (viewItem.IsEventServerVersion)
            {
                deleteButton.Enabled = false;
                _BtnNotice.Enabled = true;
            }
            else
            {
                deleteButton.Enabled = true;
                _BtnNotice.Enabled = false;
            }
        }

        /// <summary>
        /// Sets all three events to null on every call, so any earlier subscriber is dropped and
        /// the caller must subscribe afterwards. The theme is reapplied each time, which also
        /// replaces the designer's Silver BackColor.
        /// </summary>
        public static AlertNotificationForm getInstance(AlertViewItem _viewItem)
        {
            if (alertNotificationForm == null)
            {
                alertNotificationForm = new AlertNotificationForm(_viewItem);
            }
            alertNotificationForm.alertHandleHandler = null;
            alertNotificationForm.alertCamMonChangedHandler = null;
            alertNotificationForm.alertPlayHandler = null;
            alertNotificationForm.updateFormTheme();
            return alertNotificationForm;
        }

        /// <summary>
        /// Takes background and text colours from the client theme but forces black text on the
        /// info panel and the buttons, whatever the theme's text colour is.
        /// </summary>
        private void updateFormTheme()
        {
            this.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            this.ForeColor = ClientControl.Instance.Theme.TextColor;
            panel1.ForeColor = System.Drawing.Color.Black;
            deleteButton.ForeColor = System.Drawing.Color.Black;
            handleButton.ForeColor = System.Drawing.Color.Black;
            keepOpenButton.ForeColor = System.Drawing.Color.Black;
            playbackButton.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// When the alarm type allows a pop-up, a new alarm is appended, the list re-sorted and
        /// index 0 (highest priority) shown. An update finds the alarm by AlarmIdOnEventServer and
        /// adds it if absent. Example: queue [(1,A),(2,B)] and an update for B gives index 1 and
        /// "Alarm 2 of 2". New alarms are not checked for duplicates.
        /// </summary>
        public void setMessageBox(AlertOccurenceItem alert, bool isNew)
        {
            if (this.shouldShowMessageBox(alert.AlertId))
            {
                if (isNew)
                {
                    this.actualAlerts.Add(alert);
                    this.sortAlertList();
                    this.actualAlertIndex = 0;
                }
                else
                {
                    // wird eine Aktualisierung durchgeführt dann finde das aktuelle Element und setze dessen Position in actualAlertIndex
                    Boolean alertExist = false;
                    foreach (AlertOccurenceItem item in actualAlerts)
                    {
                        if (item.AlarmIdOnEventServer.ToString().Equals(alert.AlarmIdOnEventServer.ToString()))
                        {
                            alertExist = true;
                            break;
                        }
                    }
                    if (alertExist == false)
                    {
                        this.actualAlerts.Add(alert);
                        this.sortAlertList();
                    }
                    this.sortAlertList();
                    this.actualAlertIndex = 0;
                    // Searched after sorting because the sort can move the alarm; the alarm was
                    // added above if missing, so a match is always found.
                    for (int i = 0; i < this.actualAlerts.Count; i++)
                    {
                        if (this.actualAlerts[i].AlarmIdOnEventServer.ToString().Equals(alert.AlarmIdOnEventServer.ToString()))
                        {
                            this.actualAlertIndex = i;
                            break;
                        }
                    }
                }
                this.updateAlertView(isNew, false);
            }
            else if (this.shouldShowCameraView(alert.AlertId) && isNew)
            {
                this.handleAlertMonitorChanged(alert, isNew, false);
            }
            // Every update opens the comment box, even when the alarm was not queued.
            if (!isNew)
            {
                this.showCommentBox();
            }
        }
        /// <summary>
        /// Number of queued alarms.
        /// </summary>
        public int AcutalAlerts
        {
            get { return this.actualAlerts.Count; }
        }
        /// <summary>
        /// Removes the queued alarm whose AlarmIdOnEventServer matches alertid and does nothing if
        /// none matches. The index is clamped to the new end. Example: showing index 2 of 3,
        /// removing it leaves 2 alarms and index 1. The redisplay passes isChangedFromExternal =
        /// true, and an empty queue hides the form. Only this method takes the lock on the form.
        /// </summary>
        internal void removeMessageBox(Guid alertid)
        {
            AlertOccurenceItem alert = null;
            lock (this)
            {
                foreach (AlertOccurenceItem item in actualAlerts)
                {
                    if (item.AlarmIdOnEventServer.ToString().Equals(alertid.ToString()))
                    {
                        alert = item;
                        break;
                    }
                }
                if (alert != null)
                {
                    this.actualAlerts.Remove(alert);
                    if (this.actualAlerts.Count > 0)
                    {
                        this.sortAlertList();
                        if (this.actualAlertIndex >= this.actualAlerts.Count)
                        {
                            this.actualAlertIndex = this.actualAlerts.Count - 1;
                        }
                        BellaLix.MIPPlugin.SmartControlRoom.Logging.Logging.Instance.printOut("AlertNotificationForm: removeMessageBox update AlertView called for alertItem: " + alert.AlertName.ToString() + " " + alert.AlertTime.ToShortTimeString(), false);
                        this.updateAlertView(false, true);
                    }
                    else
                    {
                        this.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// The list is ordered by AlertPriority ascending, compared as numbers, and alarms of equal
        /// priority are ordered newest first. For example, ("10", 10:00), ("1", 09:00), ("1", 09:30)
        /// sorts to ("1", 09:30), ("1", 09:00), ("10", 10:00).
        /// </summary>
        private void sortAlertList()
        {
            this.actualAlerts.Sort((x, y) =>
            {
                // int.Parse throws on a priority that is not a whole number, so every queued
                // AlertPriority must parse or Sort fails.
                var comp = int.Parse(x.AlertPriority).CompareTo(int.Parse(y.AlertPriority));
                return comp == 0 ? y.AlertTime.CompareTo(x.AlertTime) : comp;
            });
        }

        /// <summary>
        /// Requires a non-empty list and an index in range; otherwise the list indexers throw. The
        /// two flags are passed on to the camera event and otherwise only choose the log line.
        /// </summary>
        private void updateAlertView(bool isNewFromExternal, bool isChangedFromExternal)
        {
            this.alertOfLabel.Text = "Alarm " + (this.actualAlertIndex + 1).ToString() + " of " + this.actualAlerts.Count.ToString();
            this.alertGroupText.Text = this.actualAlerts[this.actualAlertIndex].AlertGroup;
            this.alertNameText.Text = this.actualAlerts[this.actualAlertIndex].AlertName;
            this.alertDateText.Text = this.actualAlerts[this.actualAlertIndex].AlertTime.ToString();
            this.alertPriorityText.Text = this.actualAlerts[this.actualAlertIndex].AlertPriority;

            if (this.previousAlert == null)
            {
                this.previousAlert = this.actualAlerts[this.actualAlertIndex];
            }
            if (isNewFromExternal)
            {
                BellaLix.MIPPlugin.SmartControlRoom.Logging.Logging.Instance.printOut("AlertNotificationForm: updateAlertView isNewFromExternal", false);
            }
            else
            {
                BellaLix.MIPPlugin.SmartControlRoom.Logging.Logging.Instance.printOut("AlertNotificationForm: updateAlertView is locally triggered should be updated by routine", false);
            }

            this.handleAlertMonitorChanged(this.actualAlerts[this.actualAlertIndex], isNewFromExternal, isChangedFromExternal);
            this.previousAlert = this.actualAlerts[this.actualAlertIndex];
        }
        /// <summary>
        /// Looks up the alarm type by AlertGuid; the first match decides. Types without a
        /// CustomAlerts entry default to true, so they show the camera.
        /// </summary>
        public bool shouldShowCameraView(Guid guid)
        {
            for (int i = 0; i < this.viewItem.CustomAlerts.Count; i++)
            {
                if (this.viewItem.CustomAlerts[i].AlertGuid.ToString().Equals(guid.ToString()))
                {
                    return this.viewItem.CustomAlerts[i].ShowPopCamera;
                }
            }
            return true;
        }
        /// <summary>
        /// Same lookup as shouldShowCameraView, but for the pop-up setting; unknown types also
        /// default to true.
        /// </summary>
        public bool shouldShowMessageBox(Guid guid)
        {
            for (int i = 0; i < this.viewItem.CustomAlerts.Count; i++)
            {
                if (this.viewItem.CustomAlerts[i].AlertGuid.ToString().Equals(guid.ToString()))
                {
                    return this.viewItem.CustomAlerts[i].ShowPopUpMessage;
                }
            }
            return true;
        }
        /// <summary>
        /// Wired to forLabel, the right arrow; steps forward and stops at the last alarm without
        /// wrapping.
        /// </summary>
        private void toolStripStatusLabel3_Click(object sender, EventArgs e)
        {
            if (this.actualAlertIndex < this.actualAlerts.Count - 1)
            {
                this.actualAlertIndex = this.actualAlertIndex + 1;
                this.updateAlertView(false, false);
            }
        }

        /// <summary>
        /// Wired to backLabel, the left arrow; steps back and stops at index 0.
        /// </summary>
        private void toolStripStatusLabel2_Click(object sender, EventArgs e)
        {
            if (this.actualAlertIndex > 0)
            {
                this.actualAlertIndex = this.actualAlertIndex - 1;
                this.updateAlertView(false, false);
            }
        }

        /// <summary>
        /// Runs after the shown alarm was removed at actualAlertIndex. It steps back one so the
        /// previous alarm shows, or at index 0 the alarm that moved into slot 0. Example: showing 3
        /// of 4 (index 2), handling gives index 1 and "Alarm 2 of 3". An empty queue hides the
        /// form.
        /// </summary>
        private void updateViewAfterHandle()
        {
            this.previousAlert = null;
            if (this.actualAlerts.Count > 0)
            {
                if (this.actualAlertIndex != 0)
                {
                    this.actualAlertIndex = this.actualAlertIndex - 1;
                }
                this.updateAlertView(false, false);
            }
            else
            {
                this.Visible = false;
            }
        }

        /// <summary>
        /// The event is raised before the local removal, and the alarm is removed whether or not
        /// anyone is subscribed. The comment box text goes along with it.
        /// </summary>
        private void handleButton_Click(object sender, EventArgs e)
        {
            BellaLix.MIPPlugin.SmartControlRoom.Logging.Logging.Instance.printOut("Notification Form: handle alarm initialized", false);
            this.handleAlertItem(this.actualAlerts[this.actualAlertIndex], AlertHandleEvent.TYPE_HANDLE, this._TxtComment.Text);
            this.actualAlerts.RemoveAt(this.actualAlertIndex);
            this.updateViewAfterHandle();
        }

        /// <summary>
        /// Keep open also drops the alarm from this queue; only the type sent to subscribers
        /// differs from handle.
        /// </summary>
        private void keepOpenButton_Click(object sender, EventArgs e)
        {
            this.handleAlertItem(this.actualAlerts[this.actualAlertIndex], AlertHandleEvent.TYPE_KEEPOPEN, this._TxtComment.Text);
            this.actualAlerts.RemoveAt(this.actualAlertIndex);
            this.updateViewAfterHandle();
        }

        private void playButton_Click(object sender, EventArgs e)
        {
            if (this.alertPlayHandler != null)
            {
                this.alertPlayHandler(this, new AlertPlayEvent(false, this.actualAlerts[this.actualAlertIndex]));
            }
        }

        /// <summary>
        /// Delete sends an empty comment, whatever is typed in the comment box.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            this.handleAlertItem(this.actualAlerts[this.actualAlertIndex], AlertHandleEvent.TYPE_DELETE, "");
            this.actualAlerts.RemoveAt(this.actualAlertIndex);
            this.updateViewAfterHandle();
        }

        /// <summary>
        /// Calls each subscriber on its own. A target that is an ISynchronizeInvoke needing invoke
        /// is called synchronously on its thread; others are called directly. An exception from one
        /// subscriber is written to the console and does not stop the rest.
        /// </summary>
        private void handleAlertItem(AlertOccurenceItem alert, int handleType, string text)
        {
            if (this.alertHandleHandler != null)
            {
                AlertHandleEvent alertHandleEvent = new AlertHandleEvent(alert, handleType, text);
                Delegate[] invocationList = this.alertHandleHandler.GetInvocationList();
                for (int i = 0; i < invocationList.Length; i++)
                {
                    AlertHandleHandler alertHandleHandler = (AlertHandleHandler)invocationList[i];
                    System.ComponentModel.ISynchronizeInvoke synchronizeInvoke = alertHandleHandler.Target as System.ComponentModel.ISynchronizeInvoke;
                    try
                    {
                        if (synchronizeInvoke != null && synchronizeInvoke.InvokeRequired)
                        {
                            synchronizeInvoke.Invoke(alertHandleHandler, new object[] { this, alertHandleEvent });
                        }
                        else
                        {
                            alertHandleHandler(this, alertHandleEvent);
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the event at once but raises it later through CallOnUiThread. The handler is
        /// checked again inside because getInstance may clear it between posting and running.
        /// </summary>
        private void handleAlertMonitorChanged(AlertOccurenceItem alert, bool isNew, bool isChangedFromExternal)
        {
            if (this.alertCamMonChangedHandler != null)
            {
                AlertCameraMonitorChangedEvent alertCameraMonitorChangedEvent = new AlertCameraMonitorChangedEvent(alert, isNew, isChangedFromExternal);
                ClientControl.Instance.CallOnUiThread(new Action(delegate
                {
                    if (this.alertCamMonChangedHandler != null)
                    {
                        BellaLix.MIPPlugin.SmartControlRoom.Logging.Logging.Instance.printOut("AlertNotificationForm: handleAlertMonitorChanged send Event isNew=" + isNew.ToString(), false);
                        this.alertCamMonChangedHandler(this, alertCameraMonitorChangedEvent);
                    }
                }));
            }
        }

        /// <summary>
        /// Only hides the form; the Dispose override calls it when the form is being closed.
        /// </summary>
        private void dispose(object sender, EventArgs e)
        {
            this.Visible = false;
        }

        /// <summary>
        /// The four mouse enter/leave handlers swap the arrow images kept by the constructor to
        /// show hover on the navigation labels.
        /// </summary>
        private void _forLabelEnter(object sender, EventArgs e)
        {
            this.forLabel.BackgroundImage = this.arrowRight_activ;
        }

        private void _forLabelLeave(object sender, EventArgs e)
        {
            this.forLabel.BackgroundImage = this.arrowRight_inactiv;
        }

        private void _backLabelEnter(object sender, EventArgs e)
        {
            this.backLabel.BackgroundImage = this.arrowLeft_activ;
        }

        private void _backLabelLeave(object sender, EventArgs e)
        {
            this.backLabel.BackgroundImage = this.arrowLeft_inactiv;
        }

        /// <summary>
        /// Toggles the comment box: any height below maxSize opens it, otherwise it closes.
        /// </summary>
        private void _BtnNotice_Click(object sender, EventArgs e)
        {
            if (this.Size.Height < this.maxSize)
            {
                this.showCommentBox();
            }
            else
            {
                this.hideCommentBox();
            }
        }

        /// <summary>
        /// Grows the form to maxSize and shows the comment box, keeping any text already typed.
        /// </summary>
        private void showCommentBox()
        {
            this.Size = new System.Drawing.Size(this.Size.Width, this.maxSize);
            this._TxtComment.Visible = true;
        }

        /// <summary>
        /// Shrinks the form to minSize, hides the box and clears its text, so the next handle or
        /// keep open sends an empty comment.
        /// </summary>
        private void hideCommentBox()
        {
            this.Size = new System.Drawing.Size(this.Size.Width, this.minSize);
            this._TxtComment.Visible = false;
            this._TxtComment.Text = "";
        }

        /// <summary>
        /// Replaces the designer's English captions with strings from AlertContentControlResources;
        /// run once in the constructor.
        /// </summary>
        private void updateCulture()
        {
            this.alertGroupLabel.Text = AlertContentControlResources.GroupLbl;
            this.alertNameLabel.Text = AlertContentControlResources.NameLbl;
            this.alertDateLabel.Text = AlertContentControlResources.DateLbl;
            this.alertPriorityLabel.Text = AlertContentControlResources.PriorityLbl;
            this.handleButton.Text = AlertContentControlResources.NotificationHandle;
            this.keepOpenButton.Text = AlertContentControlResources.NotificationKeepOpen;
            this.playbackButton.Text = AlertContentControlResources.NotificationPlayback;
            this.deleteButton.Text = AlertContentControlResources.NotificationDelete;
        }
        /// <summary>
        /// Set by FormClosing and read and reset by the next Dispose call.
        /// </summary>
        bool makeUnvisible = false;
        private void AlertNotificationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            makeUnvisible = true;
        }
        /// <summary>
        /// After a FormClosing, Dispose only clears the flag and hides the form. Components and the
        /// base form are not disposed, so the shared instance can be shown again. Any other call
        /// disposes normally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (makeUnvisible)
            {
                makeUnvisible = false;
                this.dispose(this, new EventArgs());
            }
            else
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds the controls and wires backLabel to toolStripStatusLabel2_Click and forLabel to
        /// toolStripStatusLabel3_Click. The designer BackColor Silver matches TransparencyKey, but
        /// updateFormTheme replaces BackColor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(AlertNotificationForm));
            this.handleButton = new System.Windows.Forms.Button();
            this.keepOpenButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.alertPriorityText = new System.Windows.Forms.Label();
            this.alertDateText = new System.Windows.Forms.Label();
            this.alertNameText = new System.Windows.Forms.Label();
            this.alertGroupText = new System.Windows.Forms.Label();
            this.alertPriorityLabel = new System.Windows.Forms.Label();
            this.alertDateLabel = new System.Windows.Forms.Label();
            this.alertNameLabel = new System.Windows.Forms.Label();
            this.alertGroupLabel = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.emptyLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.alertOfLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.backLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.forLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.playbackButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this._BtnNotice = new System.Windows.Forms.Button();
            this._TxtComment = new System.Windows.Forms.RichTextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // handleButton
            // 
            this.handleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.handleButton.BackColor = System.Drawing.SystemColors.Control;
            this.handleButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.handleButton.Location = new System.Drawing.Point(39, 124);
            this.handleButton.Name = "handleButton";
            this.handleButton.Size = new System.Drawing.Size(79, 25);
            this.handleButton.TabIndex = 3;
            this.handleButton.Text = "Handle";
            this.handleButton.UseVisualStyleBackColor = false;
            this.handleButton.Click += new System.EventHandler(this.handleButton_Click);
            // 
            // keepOpenButton
            // 
            this.keepOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.keepOpenButton.BackColor = System.Drawing.SystemColors.Control;
            this.keepOpenButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.keepOpenButton.Location = new System.Drawing.Point(121, 124);
            this.keepOpenButton.Name = "keepOpenButton";
            this.keepOpenButton.Size = new System.Drawing.Size(79, 25);
            this.keepOpenButton.TabIndex = 4;
            this.keepOpenButton.Text = "Keep open";
            this.keepOpenButton.UseVisualStyleBackColor = false;
            this.keepOpenButton.Click += new System.EventHandler(this.keepOpenButton_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.pictureBox3);
            this.panel1.Controls.Add(this.alertPriorityText);
            this.panel1.Controls.Add(this.alertDateText);
            this.panel1.Controls.Add(this.alertNameText);
            this.panel1.Controls.Add(this.alertGroupText);
            this.panel1.Controls.Add(this.alertPriorityLabel);
            this.panel1.Controls.Add(this.alertDateLabel);
            this.panel1.Controls.Add(this.alertNameLabel);
            this.panel1.Controls.Add(this.alertGroupLabel);
            this.panel1.Location = new System.Drawing.Point(9, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(355, 105);
            this.panel1.TabIndex = 5;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.Alert_16;
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox3.Location = new System.Drawing.Point(319, 66);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(29, 32);
            this.pictureBox3.TabIndex = 2;
            this.pictureBox3.TabStop = false;
            // 
            // alertPriorityText
            // 
            this.alertPriorityText.AutoSize = true;
            this.alertPriorityText.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertPriorityText.Location = new System.Drawing.Point(84, 69);
            this.alertPriorityText.Name = "alertPriorityText";
            this.alertPriorityText.Size = new System.Drawing.Size(22, 16);
            this.alertPriorityText.TabIndex = 9;
            this.alertPriorityText.Text = "\"\"";
            // 
            // alertDateText
            // 
            this.alertDateText.AutoSize = true;
            this.alertDateText.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertDateText.Location = new System.Drawing.Point(84, 49);
            this.alertDateText.Name = "alertDateText";
            this.alertDateText.Size = new System.Drawing.Size(22, 16);
            this.alertDateText.TabIndex = 8;
            this.alertDateText.Text = "\"\"";
            // 
            // alertNameText
            // 
            this.alertNameText.AutoSize = true;
            this.alertNameText.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertNameText.Location = new System.Drawing.Point(84, 30);
            this.alertNameText.Name = "alertNameText";
            this.alertNameText.Size = new System.Drawing.Size(22, 16);
            this.alertNameText.TabIndex = 7;
            this.alertNameText.Text = "\"\"";
            // 
            // alertGroupText
            // 
            this.alertGroupText.AutoSize = true;
            this.alertGroupText.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertGroupText.Location = new System.Drawing.Point(84, 11);
            this.alertGroupText.Name = "alertGroupText";
            this.alertGroupText.Size = new System.Drawing.Size(22, 16);
            this.alertGroupText.TabIndex = 6;
            this.alertGroupText.Text = "\"\"";
            // 
            // alertPriorityLabel
            // 
            this.alertPriorityLabel.AutoSize = true;
            this.alertPriorityLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertPriorityLabel.Location = new System.Drawing.Point(3, 69);
            this.alertPriorityLabel.Name = "alertPriorityLabel";
            this.alertPriorityLabel.Size = new System.Drawing.Size(65, 16);
            this.alertPriorityLabel.TabIndex = 5;
            this.alertPriorityLabel.Text = "Priority: ";
            // 
            // alertDateLabel
            // 
            this.alertDateLabel.AutoSize = true;
            this.alertDateLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertDateLabel.Location = new System.Drawing.Point(3, 49);
            this.alertDateLabel.Name = "alertDateLabel";
            this.alertDateLabel.Size = new System.Drawing.Size(87, 16);
            this.alertDateLabel.TabIndex = 4;
            this.alertDateLabel.Text = "Date/Time: ";
            // 
            // alertNameLabel
            // 
            this.alertNameLabel.AutoSize = true;
            this.alertNameLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertNameLabel.Location = new System.Drawing.Point(3, 30);
            this.alertNameLabel.Name = "alertNameLabel";
            this.alertNameLabel.Size = new System.Drawing.Size(55, 16);
            this.alertNameLabel.TabIndex = 3;
            this.alertNameLabel.Text = "Name: ";
            // 
            // alertGroupLabel
            // 
            this.alertGroupLabel.AutoSize = true;
            this.alertGroupLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertGroupLabel.Location = new System.Drawing.Point(3, 11);
            this.alertGroupLabel.Name = "alertGroupLabel";
            this.alertGroupLabel.Size = new System.Drawing.Size(57, 16);
            this.alertGroupLabel.TabIndex = 0;
            this.alertGroupLabel.Text = "Group: ";
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.Transparent;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.emptyLabel,
            this.alertOfLabel,
            this.toolStripStatusLabel1,
            this.backLabel,
            this.forLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 156);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(374, 22);
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // emptyLabel
            // 
            this.emptyLabel.Name = "emptyLabel";
            this.emptyLabel.Size = new System.Drawing.Size(13, 17);
            this.emptyLabel.Text = "  ";
            // 
            // alertOfLabel
            // 
            this.alertOfLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertOfLabel.Name = "alertOfLabel";
            this.alertOfLabel.Size = new System.Drawing.Size(83, 17);
            this.alertOfLabel.Text = "Alarm 1 of 3";
            this.alertOfLabel.ToolTipText = "Queued Alarms";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(13, 17);
            this.toolStripStatusLabel1.Text = ": ";
            // 
            // backLabel
            // 
            this.backLabel.BackgroundImage = ((System.Drawing.Image)(componentResourceManager.GetObject("backLabel.BackgroundImage")));
            this.backLabel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.backLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.backLabel.Name = "backLabel";
            this.backLabel.Size = new System.Drawing.Size(28, 17);
            this.backLabel.Text = "     ";
            this.backLabel.ToolTipText = "Show previous Alarm";
            this.backLabel.Click += new System.EventHandler(this.toolStripStatusLabel2_Click);
            this.backLabel.MouseEnter += new System.EventHandler(this._backLabelEnter);
            this.backLabel.MouseLeave += new System.EventHandler(this._backLabelLeave);
            // 
            // forLabel
            // 
            this.forLabel.BackgroundImage = ((System.Drawing.Image)(componentResourceManager.GetObject("forLabel.BackgroundImage")));
            this.forLabel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.forLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.forLabel.Name = "forLabel";
            this.forLabel.Size = new System.Drawing.Size(28, 17);
            this.forLabel.Text = "     ";
            this.forLabel.ToolTipText = "Show next Alarm";
            this.forLabel.Click += new System.EventHandler(this.toolStripStatusLabel3_Click);
            this.forLabel.MouseEnter += new System.EventHandler(this._forLabelEnter);
            this.forLabel.MouseLeave += new System.EventHandler(this._forLabelLeave);
            // 
            // playbackButton
            // 
            this.playbackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.playbackButton.BackColor = System.Drawing.SystemColors.Control;
            this.playbackButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.playbackButton.Location = new System.Drawing.Point(203, 124);
            this.playbackButton.Name = "playbackButton";
            this.playbackButton.Size = new System.Drawing.Size(79, 25);
            this.playbackButton.TabIndex = 9;
            this.playbackButton.Text = "Playback";
            this.playbackButton.UseVisualStyleBackColor = false;
            this.playbackButton.Click += new System.EventHandler(this.playButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteButton.BackColor = System.Drawing.SystemColors.Control;
            this.deleteButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.deleteButton.Location = new System.Drawing.Point(285, 124);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(79, 25);
            this.deleteButton.TabIndex = 10;
            this.deleteButton.Text = "Delete";
            this.deleteButton.UseVisualStyleBackColor = false;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // _BtnNotice
            // 
            this._BtnNotice.BackColor = System.Drawing.SystemColors.Control;
            this._BtnNotice.BackgroundImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.notice;
            this._BtnNotice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._BtnNotice.Location = new System.Drawing.Point(9, 124);
            this._BtnNotice.Name = "_BtnNotice";
            this._BtnNotice.Size = new System.Drawing.Size(28, 25);
            this._BtnNotice.TabIndex = 11;
            this._BtnNotice.UseVisualStyleBackColor = false;
            this._BtnNotice.Click += new System.EventHandler(this._BtnNotice_Click);
            // 
            // _TxtComment
            // 
            this._TxtComment.Location = new System.Drawing.Point(39, 125);
            this._TxtComment.Name = "_TxtComment";
            this._TxtComment.Size = new System.Drawing.Size(323, 75);
            this._TxtComment.TabIndex = 12;
            this._TxtComment.Text = " ";
            this._TxtComment.Visible = false;
            // 
            // AlertNotificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackColor = System.Drawing.Color.Silver;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(374, 178);
            this.Controls.Add(this._BtnNotice);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.playbackButton);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.keepOpenButton);
            this.Controls.Add(this.handleButton);
            this.Controls.Add(this._TxtComment);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
            this.Name = "AlertNotificationForm";
            this.Opacity = 0.85D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alarm Notification";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Silver;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AlertNotificationForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
