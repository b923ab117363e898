/*
 * The control lists client registrations that arrive over the platform's message communication and
 * keeps that list current. The constructor binds six grid columns to a BindingList and then calls
 * Start, which connects to the master site's message communication and registers a filter for
 * registration response messages. Each matching message goes to LicenseResponseReceivedHandler,
 * which passes its data to updateRegDataGrid. That method moves onto the UI thread, replaces or
 * appends the entry with the same process id, and drops entries that
 * SmartDeskMessaging.RemoveRequired flags. When the connection drops, the subscriptions are
 * removed and communication starts again; Close does the same removal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using SELRANO.SmartDesk.Alarm.Util;

using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;

using VideoOS.Platform.Util;

namespace QuadeVik.SmartDesk.Admin
{
    public partial class ConfigruationItemNodeUserControl : ItemNodeUserControl
    {
        #region constructor

        /// <summary>
        /// This list is the grid's DataSource, so any change to it shows in the grid at once;
        /// updateRegDataGrid makes those changes on the UI thread.
        /// </summary>
        private readonly BindingList<SmartDeskMessaging.RegistrationData> registredUsers = new BindingList<SmartDeskMessaging.RegistrationData>();

        public ConfigruationItemNodeUserControl()
        {
            InitializeComponent();
            if ((this.Site == null || !this.Site.DesignMode))
            {
                Init(null);
            }
            this.dataGridViewRegistred.Columns.Clear();
            // With auto generation off, only the six columns below appear, each bound through
            // DataPropertyName to a property of RegistrationData.
            this.dataGridViewRegistred.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn col1 = new DataGridViewTextBoxColumn();
            col1.DataPropertyName = "ProcessId";
            col1.HeaderText = @"ID:";
            col1.Width = 80;
            DataGridViewTextBoxColumn col2 = new DataGridViewTextBoxColumn();
            col2.DataPropertyName = "User";
            col2.HeaderText = @"User:";
            col2.Width = 120;
            DataGridViewTextBoxColumn col3 = new DataGridViewTextBoxColumn();
            col3.DataPropertyName = "IPAddress";
            col3.HeaderText = @"Host:";
            col3.Width = 120;
            DataGridViewTextBoxColumn col4 = new DataGridViewTextBoxColumn();
            col4.DataPropertyName = "RegDate";
            col4.HeaderText = @"Registration Date:";
            col4.Width = 150;
            DataGridViewTextBoxColumn col5 = new DataGridViewTextBoxColumn();
            col5.DataPropertyName = "IsRegistred";
            col5.HeaderText = @"Licensed:";
            col5.Width = 80;
            DataGridViewTextBoxColumn col6 = new DataGridViewTextBoxColumn();
            col6.DataPropertyName = "Reason";
            col6.HeaderText = @"Reason for License issue:";
            col6.Width = 500;
            this.dataGridViewRegistred.Columns.Add(col1);
            this.dataGridViewRegistred.Columns.Add(col2);
            this.dataGridViewRegistred.Columns.Add(col3);
            this.dataGridViewRegistred.Columns.Add(col4);
            this.dataGridViewRegistred.Columns.Add(col5);
            this.dataGridViewRegistred.Columns.Add(col6);
            this.dataGridViewRegistred.DataSource = registredUsers;
            // Start runs from the constructor, so the control subscribes to messages as soon as it
            // is created; Close is what unregisters.
            Start();
        }

        #endregion constructor

        #region override ItemNodeUserControl

        public override void Init(Item item)
        {
        }

        public override void Close()
        {
            // This relies on Start having set _messageCommunication and the filter object in the
            // constructor.
            cleanUpMessageCommunication();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        #endregion override ItemNodeUserControl

        #region Controler actions and events

        private void ConfigruationItemNodeUserControl_VisibleChanged(object sender, EventArgs e)
        {
        }

        #endregion Controler actions and events

        #region public methods

        public void Start()
        {
            startMessagingCommunication();
        }

        #endregion public methods

        #region IPevent communication

        private MessageCommunication _messageCommunication;

        private void startMessagingCommunication()
        {
            // MessageCommunicationManager.Start is called before Get with the same server id, and
            // the filter registered afterwards only passes messages whose id is
            // SmartDeskMessaging.RegistrationResponseMessage.
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            this._messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            this._messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;
            // The returned object is kept because cleanUpMessageCommunication needs it to
            // unregister the filter.
            this._eventRecieverLicenseResponseReceived = _messageCommunication.RegisterCommunicationFilter(new MessageReceiver(LicenseResponseReceivedHandler), new CommunicationIdFilter(SmartDeskMessaging.RegistrationResponseMessage));
        }

        void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            // Only a lost connection triggers a restart. The cleanup first removes this handler
            // and the old filter, so restarting does not leave duplicate subscriptions.
            if (!this._messageCommunication.IsConnected)
            {
                cleanUpMessageCommunication();
                this.startMessagingCommunication();
            }
        }

        private object _eventRecieverLicenseResponseReceived;

        private void cleanUpMessageCommunication()
        {
            this._messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;
            this._messageCommunication.UnRegisterCommunicationFilter(_eventRecieverLicenseResponseReceived);
        }

        #endregion IPevent communication

        #region Messaging

        private object LicenseResponseReceivedHandler(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {
            SmartDeskMessaging.RegistrationData data = message.Data as SmartDeskMessaging.RegistrationData;
            updateRegDataGrid(data);
            // No reply object is sent back for the message.
            return null;
        }

        #endregion Messaging

        private delegate void updateRegDelegate(SmartDeskMessaging.RegistrationData data);
        private void updateRegDataGrid(SmartDeskMessaging.RegistrationData data)
        {
            // Messages can arrive off the UI thread. Invoke reruns this method on the UI thread
            // with the same data and waits for it, and the return stops the original call from
            // touching the list.
            if (InvokeRequired)
            {
                updateRegDelegate d = updateRegDataGrid;
                this.Invoke(d, new object[] { data });
                return;
            }

            bool knownRegistration = false;
            SmartDeskMessaging.RegistrationData oldData = null;
            List<SmartDeskMessaging.RegistrationData> removeDatas = new List<SmartDeskMessaging.RegistrationData>();
            // One pass finds the entry with the same ProcessId and collects other entries that
            // RemoveRequired flags. Removal waits until after the loop because changing the list
            // while enumerating it throws.
            foreach (SmartDeskMessaging.RegistrationData regData in this.registredUsers)
            {
                if (regData.ProcessId == data.ProcessId)
                { // update
                    oldData = regData;
                    knownRegistration = true;
                }
                else if (SmartDeskMessaging.RemoveRequired(regData))
                {
                    removeDatas.Add(regData);
                }
            }
            if (!knownRegistration)
            {
                this.registredUsers.Add(data);
            }
            else
            {
                // Replacing at the same index keeps the row's position. For example, with entries
                // for ids 5, 7 and 9 and new data for 7, index 1 is removed and the new data is
                // inserted at 1, giving 5, new 7, 9.
                int indx = this.registredUsers.IndexOf(oldData);
                registredUsers.RemoveAt(indx);
                registredUsers.Insert(indx, data);
            }
            // Flagged entries go after the add or replace. The entry matching the incoming id is
            // never in this list, because the else-if skips it.
            foreach (SmartDeskMessaging.RegistrationData regData in removeDatas)
            {
                this.registredUsers.Remove(regData);
            }
        }
    }
}
