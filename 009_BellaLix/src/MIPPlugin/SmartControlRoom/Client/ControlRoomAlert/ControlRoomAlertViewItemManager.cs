/*
 * Shows a live alarm list in the Smart Client, fed by the shared AlertPullerMultiServer singleton,
 * and keeps its settings as XML in the view item properties. Loading goes from PropertiesLoaded or
 * GenerateViewItemWpfUserControl through UpdatePropertiesFromBaseClass to
 * createViewItemUserControl, and the licence computed in the constructor decides whether the
 * puller starts. Each row stores the alert type Guid in its Tag, the event-server alarm id in
 * SubItems[0].Tag, the source ServerId in SubItems[1].Tag and the numeric state in
 * SubItems[4].Tag. Operator actions rewrite those rows, push states to the event server and send
 * map actions.
 */
using BellaLix.Plugin.Alert.AlertContentType;
using BellaLix.Plugin.Alert.AlertContentType.AlertContent;
using BellaLix.Plugin.Alert.AlertContentType.AlertHandler;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
using BellaLix.Plugin.Map.Licensing;
using SELRANO.Generic.Util.Licensing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using MessageId = VideoOS.Platform.Messaging.MessageId;
using Rectangle = System.Drawing.Rectangle;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
	/// <summary>
	/// Summary description for ControlRoomAlertViewItemManager.
	/// </summary>
	public class ControlRoomAlertViewItemManager : ViewItemManager
    {
        /// <summary>
        /// Raw settings XML read from the "ControlRoomAlertSettings" property; null or empty here
        /// is what triggers the search for an older configuration to import.
        /// </summary>
        private string _ControlRoomAlertSettingsXmlString;

        /// <summary>
        /// The WinForms list control currently shown; it is rebuilt when null or disposed, and rows
        /// from the previous control are moved into it so the alarm history survives.
        /// </summary>
        private ControlRoomAlertViewItemUserControl _viewItemUserControl;
        private ControlRoomAlertPropertiesUserControl viewPropertiesUserControl;
        /// <summary>
        /// Holds the alert settings and, through AlertContentHolderForm, a link to the control that
        /// currently owns the rows; most methods dereference it without a null check, so it must
        /// exist before any control is built.
        /// </summary>
        private AlertViewItem _alertViewItem;

        /// <summary>
        /// Tokens returned by EnvironmentManager.RegisterReceiver; they are kept only so
        /// unregisterAllHolderEvents can pass them back to UnRegisterReceiver.
        /// </summary>
        private object _selectedViewChanged;
        private object _ThemeChanged;

		/// <summary>
		/// Plain labels for the non-event-server mode and for archived rows; ALERT_STATE_UNHANDLED
		/// doubles as a prefix test, since every unhandled label below also starts with
		/// "Unhandled".
		/// </summary>
		private const string ALERT_STATE_UNHANDLED = "Unhandled";
		private const string ALERT_STATE_HANDLED = "Handled";
		private const string ALERT_STATE_PRESTART = "From archive";
		/// <summary>
		/// Labels for the four event-server states the code recognises: 11 is shown as handled, 1
		/// as new, 4 as in progress and 9 as waiting; any other state leaves a row's label
		/// untouched.
		/// </summary>
		private const string EVENT_SERVER_ALERT_STATE_HANDLED = "Handled / closed";
        private const string EVENT_SERVER_ALERT_STATE_UNHANDLED_NEW = "Unhandled / New";
        private const string EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS = "Unhandled / In Progress...";
        private const string EVENT_SERVER_ALERT_STATE_UNHANDLED_RESET = "Unhandled / Waiting...";
        private const string ALERT_VIEW_NAME = "Alarm Camera live view";

        /// <summary>
        /// Row background per state, paired with the labels above; they are applied both when a row
        /// is created and whenever its state changes.
        /// </summary>
        private Color BG_COLOR_HANDLED = Color.FromArgb(180, 255, 180);
        private Color BG_COLOR_UNHANDLED_NEW = Color.FromArgb(255, 180, 180);
        private Color BG_COLOR_UNHANDLED_PROGRESS = Color.FromArgb(255, 220, 220);
        private Color BG_COLOR_UNHANDLED_RESET = Color.FromArgb(255, 255, 220);

        /// <summary>
        /// Action codes passed as the second argument of AlertMessages.sendAlertAction; the third
        /// argument is normally "state|alarm id in lower case", except deleteAllAlertsOfTypes,
        /// which puts MAP_SEND_HANDLE_ALL itself, "0", in the state slot.
        /// </summary>
        public static int MAP_SEND_HANDLE_ALL = 0;
        public static int MAP_SEND_NEW_ALARM = 1;
        public static int MAP_SEND_SHOW_CAMERA = 2;
        public static int MAP_SEND_RESTORE_ALARMVIEW = 3;
        /// <summary>
        /// Used only by initAlertsOnMap, for archived alarms that are still unhandled when first
        /// pulled.
        /// </summary>
        private static int MAP_SEND_INITIALIZE_STATE_ACTIVE = 4;
		

		/// <summary>
		/// Both forms come from static getInstance calls, so every manager that asks for them
		/// receives whatever instance those factories return.
		/// </summary>
		private AlertNotificationForm alertNotificationBox;
		private AlertSuspendForm alertSuspendBox;
		
		private ControlRoomAlertViewItemWpfUserControl wpfViewItemHostControl;

		/// <summary>
		/// Static, so its references to the WPF host, the list control and the notification box
		/// outlive this manager instance; three entries are added each time a manager creates its
		/// WPF host.
		/// </summary>
		private static List<object> STATIC_CONTROL_LIST = new List<object>();

        private bool _isBrowseViewFromAlertSelected = false;
        private ViewAndLayoutItem _LastSelectedView = null;

        /// <summary>
        /// Licence state written only by updateLicenseInformation; the starting values mean an
        /// unlicensed trial until the constructor has run it.
        /// </summary>
        private bool _IsTrial = true;
        private bool _TrialElapsed = true;
        private bool _IsLicenseOkey = false;
        /// <summary>
        /// True only for an unlimited licence or one expiring after today; it decides whether the
        /// puller is started and whether the list control is enabled.
        /// </summary>
        public bool IsLicenseOkey
        {
            get { return _IsLicenseOkey; }
            set { _IsLicenseOkey = value; }
        }
        private Color _LicenseTextColor = Color.LightSalmon;
        /// <summary>
        /// Colour chosen by updateLicenseInformation alongside LicenseText.
        /// </summary>
        public Color LicenseTextColor
        {
            get { return _LicenseTextColor; }
            set { _LicenseTextColor = value; }
        }
        private string _LicenseText = "";
		/// <summary>
		/// Human-readable licence summary; createViewItemUserControl prefixes it with "Information:
		/// " in the warning banner when the licence is not valid.
		/// </summary>
		public string LicenseText
        {
            get { return _LicenseText; }
            set { _LicenseText = value; }
        }

        /// <summary>
        /// The licence is evaluated here, before any properties are loaded, so
        /// createViewItemUserControl can rely on _IsLicenseOkey already being set.
        /// </summary>
        public ControlRoomAlertViewItemManager()
            : base("ControlRoomAlertViewItemManager")
        {
            updateLicenseInformation();
        }
        /// <summary>
        /// Called when ViewItemConfiguration is attached to the ViewItemManager instance.
        /// ViewItemConfiguration properties are available for example by accessing the Properties property of the ViewItemManager instance.
        /// </summary>
        public override void PropertiesLoaded()
        {
            // The platform attaches the stored configuration first; loading the settings and
            // building the control both happen in the shared routine below.
            UpdatePropertiesFromBaseClass();
        }
        /// <summary>
        /// Guards UpdatePropertiesFromBaseClass so the settings are parsed and the control created
        /// only once per manager, whichever of PropertiesLoaded or GenerateViewItemWpfUserControl
        /// runs first.
        /// </summary>
        bool propertiesAreLoaded = false;

        /// <summary>
        /// Copy the properties persisted in the ViewItemManager base class to the alert view item settings.
        /// </summary>
        public void UpdatePropertiesFromBaseClass()
        {
            // On a second call nothing is rebuilt; GenerateViewItemWpfUserControl handles a
            // control that has gone missing separately.
            if (!propertiesAreLoaded)
            {
                try
                {
                    // Any exception while reading or converting the property leaves the string as
                    // it was, which the next step treats as "no settings stored".
                    _ControlRoomAlertSettingsXmlString = _properties["ControlRoomAlertSettings"].ToString();
                }
                catch (Exception) 
                {
                }
                // The legacy search only runs when no new-format settings exist; if the operator
                // accepts an import, that search has already built _alertViewItem, so only saving
                // remains.
                bool foundLegacyLAlerts = false;
                if (String.IsNullOrEmpty(_ControlRoomAlertSettingsXmlString))
                {
                    foundLegacyLAlerts = SearchForLegacyConfigurations();
                }
                if (foundLegacyLAlerts == false)
                {
                    // Built from the stored XML, which may be null or empty here when nothing was
                    // stored and no import was accepted.
                    _alertViewItem = new AlertViewItem(this, _ControlRoomAlertSettingsXmlString);
                }
                else
                {
                    //Save found alert settings
                    DoSaveProperties();
                }
                // Must follow the creation of _alertViewItem, because createViewItemUserControl
                // reads and writes its properties straight away.
                createViewItemUserControl();
            }
            propertiesAreLoaded = true;
        }

        private List<System.Guid> windowGuids = new List<System.Guid>();
		/// <summary>
		/// Walks the client's older view items by reflection and returns true after the first item
		/// the operator agrees to import; declined items, items of other types and any exception
		/// all fall through, so the result is false unless an import was accepted.
		/// </summary>
		private bool SearchForLegacyConfigurations()
		{
            try
            {
				foreach (var videoItem in ControllerManagerExtension.Instance.GetAllOldViewItems())
				{
                
					// Properties are looked up by name at run time; a missing property gives null,
					// and a null ViewItems value makes the foreach below throw, which the outer
					// catch turns into a false result for the whole search.
					PropertyInfo viewItemsProperty = videoItem.GetType().GetProperty("ViewItems");
					object viewItemsValue = viewItemsProperty?.GetValue(videoItem) ;

                    PropertyInfo displayNameProperty = videoItem.GetType().GetProperty("DisplayName");
                    string displayName = displayNameProperty?.GetValue(videoItem) as string;
                    

                    foreach (var innerItem in viewItemsValue as IEnumerable)
					{
						// Only placeholders of this exact full type name carry the serialized
						// settings of older plugin items.
						var type = innerItem.GetType();
						if (type.FullName == "VideoOS.RemoteClient.Application.Data.Configuration.UnknownViewItem")
						{
							PropertyInfo serializeTypeStringProperty = type.GetProperty("SerializeTypeString");
							string serializeTypeStringValue = serializeTypeStringProperty?.GetValue(innerItem) as string;

                            // The serialize type string must match the older alert view item type
                            // exactly, assembly name included, for the item to be offered for
                            // import.
                            if (serializeTypeStringValue == "BellaLix.Plugin.Alert.AlertContentType.AlertViewItem, BellaLix.Plugin.Alert")
                            {
								try
								{
									// The older settings sit in a non-public instance field named
									// _node, so the lookup needs NonPublic and Instance binding
									// flags.
									FieldInfo fieldInfo = type.GetField("_node", BindingFlags.Instance | BindingFlags.NonPublic);
									var nodeValue = fieldInfo?.GetValue(innerItem) as System.Xml.XmlNode;
									var NodeInfo = string.Empty;
									if (nodeValue != null)
									{
										// Keeps only the "iteminfo" child as XML text; when the
										// node or that child is missing the string stays empty and
										// AlertViewItem is created from an empty configuration.
										NodeInfo = nodeValue.SelectSingleNode("iteminfo")?.OuterXml ?? "";
									}




									// One Yes/No prompt per matching item, naming the view it was
									// found in; the first Yes ends the search, and each No moves
									// on to the next candidate.
									var result = MessageBox.Show(_viewItemUserControl,
										$"Legacy ER Alarm Plugin ViewItem found in View:\n\n{displayName}\n\nDo you want to import this configuration into the new Control Room Alarm View item?",
										"ER Alarm Item configuration found",
										MessageBoxButtons.YesNo);
									if (result == System.Windows.Forms.DialogResult.Yes)
									{
										_alertViewItem = new AlertViewItem(this, NodeInfo);
										return true;
									}
								}
								catch
								{
								}
							}
						}
					}
				}

			}
			catch (Exception e)
			{

			}

            return false;
		}

        /// <summary>
        /// Reads any field, static or instance, public or not, by name from the given type;
        /// GetField returns null for an unknown name, and the following GetValue call then throws,
        /// so callers must pass a field that exists.
        /// </summary>
        internal static object GetInstanceField(Type type, object instance, string fieldName)
        {
            BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static
                | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = type.GetField(fieldName, bindFlags);
            return field.GetValue(instance);
        }

        /// <summary>
        /// Evaluates the product licence and sets the three flags, the banner text and its colour.
        /// The expiry is compared by date only: MinValue means unknown, MaxValue means unlimited,
        /// today or earlier means expired, later means valid until that date.
        /// </summary>
        public void updateLicenseInformation()
        {
            // Reset first so every path that does not explicitly grant the licence, including the
            // no-key branch, leaves it invalid.
            _IsLicenseOkey = false;
            SmartProductLic smartProductLic = new SmartProductLic(ProductDefinition.SmartAlarmProduct);
			// Both tests must pass: the product key must differ from the text "Unknown" and must
			// also pass the licence object's own check before any expiry is looked at.
			if (!smartProductLic.ProductKey.Equals("Unknown") && smartProductLic.SmartLic.checkPLC(smartProductLic.ProductKey))
			{
				string exDateStr = smartProductLic.LicenseExpirationDate.ToString();
				// Comparing Date.Ticks ignores the time of day, so only the calendar day of the
				// expiry matters in all four branches.
				if (DateTime.MinValue.Date.Ticks == smartProductLic.LicenseExpirationDate.Date.Ticks)
				{
					exDateStr = "Unknown / Expired";
					_LicenseTextColor = Color.LightGreen;
					_IsLicenseOkey = false;
					_IsTrial = true;
					_TrialElapsed = true;
				}
				else if (DateTime.MaxValue.Date.Ticks == smartProductLic.LicenseExpirationDate.Date.Ticks)
				{
					exDateStr = "Unlimited";
					_LicenseTextColor = Color.LightGreen;
					_IsLicenseOkey = true;
					_IsTrial = false;
					_TrialElapsed = false;
				}
				else if (smartProductLic.LicenseExpirationDate.Date.Ticks <= DateTime.Now.Date.Ticks)
				{
					exDateStr = "License has expired on " + smartProductLic.LicenseExpirationDate.ToShortDateString();
					_LicenseTextColor = Color.LightSalmon;
					_IsLicenseOkey = false;
					_IsTrial = true;
					_TrialElapsed = true;
				}
				else if (smartProductLic.LicenseExpirationDate.Date.Ticks >= DateTime.Now.Date.Ticks)
				{
					exDateStr = "Licensed till " + exDateStr;
					_LicenseTextColor = Color.DarkGreen;
					_IsLicenseOkey = true;
					_IsTrial = true;
					_TrialElapsed = false;
				}

				// Combines the licence type with the expiry wording chosen above, for example
				// "Control Room Alarm License: <type> -  Unlimited".
				_LicenseText = "Control Room Alarm License: " + smartProductLic.LicenseType + " -  " + exDateStr;

			}
            else
            {
                // No usable key: _IsLicenseOkey keeps the false set at the start, so the control
                // is disabled and the puller stopped later on.
                _LicenseText = "No Control Room Alarm Licenses was found!";
                _LicenseTextColor = Color.LightSalmon;
                _IsTrial = false;
                _TrialElapsed = false;
            }
            
        }//updateLicenseInformation

        /// <summary>
        /// Only used for WPF usercontrols
        /// Generate a wpf host usercontrol (i.e. a host control that can have WPF user controls as children).
        /// The reason for this method instead of using the WPF host control directly, e.g. as ElementHost or TabItem is that Milestone XProtect
        /// needs a System.Windows.Forms.Control instance returned by the ViewItemManager.GenerateViewItemUserControl method.
        /// The returned ViewItemWpfUserControl can be used to identify additional user controls to add when the WPF window is placed in the main Milestone
        /// XProtect view (with the help of a AddUserControl delegate passed in the ViewItemWpfUserControl constructor) and also to identify user controls to 
        /// remove (with the help of a RemoveUserControl delegate). Subclasses of ViewItemWpfUserControl can be used to identify WPF user controls that should
        /// be handled separately, such as camera screens in Milestone XProtect.
        /// </summary>
        /// <returns>ViewItemWpfUserControl object or null (normal user control is added).</returns>
        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            // The platform may ask for the control before PropertiesLoaded has run, so loading is
            // triggered here as well; once loaded, a missing control is rebuilt.
            if (!propertiesAreLoaded)
            {
                UpdatePropertiesFromBaseClass();
            }
            else
            {

                if (_viewItemUserControl == null) createViewItemUserControl();
            }

            // The WPF host is made once per manager and returned again on later calls; only its
            // creation adds entries to the static list.
            if (wpfViewItemHostControl == null)
            {

                wpfViewItemHostControl = new ControlRoomAlertViewItemWpfUserControl(this);

				// By now createViewItemUserControl has run registerContentEvents, so
				// alertNotificationBox holds the shared notification form rather than null.
				STATIC_CONTROL_LIST.Add(wpfViewItemHostControl);
				STATIC_CONTROL_LIST.Add(_viewItemUserControl);
				STATIC_CONTROL_LIST.Add(alertNotificationBox);
            }

            return wpfViewItemHostControl;

        }


        /// <summary>
        /// Creates or reuses the list control, moves rows from the previous holder, points the
        /// settings at the new holder, applies the theme, wires events, starts the puller on first
        /// use and applies the licence gate. It needs _alertViewItem to exist and may run several
        /// times per manager.
        /// </summary>
        private void createViewItemUserControl()
        {
            // A control closed by CloseDown or Close is disposed by WinForms, so it is replaced
            // rather than reused.
            if (_viewItemUserControl == null || _viewItemUserControl.IsDisposed)
            {
                _viewItemUserControl = new ControlRoomAlertViewItemUserControl(this);
			}

            //Move ListViewItems to the new UserControl (to fix issues with WPF isVisible and Manager Initiation)
            if (_alertViewItem.AlertContentHolderForm != null)
            {
                // A ListViewItem can belong to one ListView only, so rows are copied into an array
                // and cleared from the old list before being added to the new one; when the
                // control is being reused, the same rows are simply taken out and put back in
                // order.
                ListView.ListViewItemCollection listviewItems = _alertViewItem.AlertContentHolderForm.AlertDataList.Items;
                ListViewItem[] sceneItems = new ListViewItem[listviewItems.Count];
                listviewItems.CopyTo(sceneItems, 0);
                _alertViewItem.AlertContentHolderForm.AlertDataList.Items.Clear();
                _viewItemUserControl.AlertDataList.Items.AddRange(sceneItems);
                // Clearing the holder and detaching the shared subscriptions lets the notification
                // box, suspend box, theme receiver and close event, which are attached again
                // below, end up attached once rather than twice.
                _alertViewItem.AlertContentHolderForm = null;
                unregisterAllHolderEvents();
            }

            // From here the settings object and the suspend form position refer to this control.
            _alertViewItem.AlertContentHolderForm = _viewItemUserControl;


            // Cleared so state changes started from this control run again after a previous
            // application-close signal.
            isClosing = false;
            // Initial colours come from the current Smart Client theme; ThemeChangedHandler later
            // repaints only the control and list backgrounds.
            _viewItemUserControl.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            _viewItemUserControl.AlertDataList.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            _viewItemUserControl.AlertDataList.GridLines = false;
            _viewItemUserControl.StatusStrip.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            _viewItemUserControl.StatusStrip.ForeColor = ClientControl.Instance.Theme.TextColor;
            _viewItemUserControl.ToolStripStatusLabel.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            _viewItemUserControl.ToolStripStatusLabel.ForeColor = ClientControl.Instance.Theme.TextColor;

            // Event-server mode is forced on here whatever the saved settings hold, so the
            // event-server branches are the ones this control uses.
            _viewItemUserControl.StatusStrip.Visible = false;
            _alertViewItem.IsEventServerVersion = true;
            _viewItemUserControl.IsEventServerVersion = true;
            _alertViewItem.MustBeEventServerConnection = true;

            // Must run before IsLiveContentInit is set below: registerContentEvents attaches the
            // handle, play and suspend handlers only while that flag is still false, so only the
            // first control built for these settings gets them.
            registerContentEvents();

            _viewItemUserControl.AlertDataList.DoubleBuffered(true);

            // Done once per AlertViewItem: later rebuilds keep the puller and the suspend form
            // created here.
            if (!_alertViewItem.IsLiveContentInit)
            {
                _alertViewItem.IsLiveContentInit = true;
                _viewItemUserControl.AllowSuspendModeActivated = _alertViewItem.AllowSuspendMode;
				if (_alertViewItem.IsEventServerVersion)
				{
					// The puller is a shared singleton; this manager adds its status, new-alert
					// and changed-alert handlers to it, and unregisterAllHolderEvents removes them
					// again.
					AlertPullerMultiServer.Instance.eventStatusChangedHandler += new StatusChangedHandler(alertPuller_eventStatusChangedHandler);
					AlertPullerMultiServer.Instance.alertOccurenceHandler += new AlertOccurenceHandler(updateAlertDataListHandler);
					AlertPullerMultiServer.Instance.alertChangeHandler += new AlertChangeHandler(AlertPuller_alertChangeHandler);
					// The pullers call back through Invoke on the list, which needs its window handle first.
					_viewItemUserControl.CreateControl();
					// Without a valid licence the handlers stay attached but the puller is never
					// started, so no alerts arrive.
					if (_IsLicenseOkey)
						AlertPullerMultiServer.Instance.setEventServerAlertPuller(_alertViewItem, _alertViewItem.PullInterval, _alertViewItem.ArchivedDaysBefor, _alertViewItem.MaxArchivedEntries,_alertViewItem.IncludeCameraAlarms);
				}

				// Places the suspend form 25 pixels right of and below the screen point that
				// PointToScreen gives for the holder's Location; the same calculation runs again
				// on each suspend toggle.
				Point location = new Point(_alertViewItem.AlertContentHolderForm.PointToScreen(_alertViewItem.AlertContentHolderForm.Location).X + 25, _alertViewItem.AlertContentHolderForm.PointToScreen(_alertViewItem.AlertContentHolderForm.Location).Y + 25);
				alertSuspendBox = AlertSuspendForm.getInstance(location);

                // Stays hidden until AlertContentHolder_SuspendModeHandler switches suspend mode
                // on.
                alertSuspendBox.Visible = false;
			}

            // This runs on every call, including the first; a recreated control has had the earlier
            // attachment taken off by unregisterAllHolderEvents, so each click flips _IsSuspended once.
            alertSuspendBox.SuspendModeHandler += new EventHandler(AlertContentHolder_SuspendModeHandler);

            // Without a valid licence the control is disabled and no puller was started. An information
            // banner is also sent through the SmartClient message command, so the operator sees
            // LicenseText.
            if (!_IsLicenseOkey)
            {
                // A disabled control ignores operator input, and stopping the shared puller
                // affects every subscriber of that singleton, not just this view item.
                _viewItemUserControl.Enabled = false;
                AlertPullerMultiServer.Instance.stopAlarmPuller();

                VideoOS.Platform.Messaging.Message alertMessage = new VideoOS.Platform.Messaging.Message("SmartClient.SmartClientMessageCommand");

                SmartClientMessageData messageHeader = new SmartClientMessageData();
                messageHeader.MessageId = new Guid("00019772-0000-0000-0000-000000000000");
                messageHeader.Message = "Information: " + LicenseText;
                messageHeader.IsClosable = true;
                messageHeader.MessageType = SmartClientMessageDataType.Warning;
                alertMessage.Data = messageHeader;

                EnvironmentManager.Instance.SendMessage(alertMessage);

            }
            else
            {
                // Re-enabled so a control that was disabled before a licence became valid accepts
                // input again.
                _viewItemUserControl.Enabled = true;
            }


        }//createViewItemUserControl

        /// <summary>
        /// Here you define the usercontrol for configuration in the ViewItemManager.
        /// For later versions Milestone config will be saved when appropriate. For old versions the following method is used
        /// ensure changes are saved to configuration.
        /// </summary>
        public override PropertiesUserControl GeneratePropertiesUserControl()
        {
            // A new properties control is built on every call; the old one, if any, is simply
            // replaced in the field.
            viewPropertiesUserControl = new ControlRoomAlertPropertiesUserControl(this);

            // Fills the new control with the current settings and then subscribes to its change
            // events.
            registerAllPropertiesEvents();

            return viewPropertiesUserControl;
        }//generatePropertiesUserControl


        /// <summary>
        /// Disposes the settings and view controls. Each control's events are unregistered under
        /// that control's own check.
        /// </summary>
        public void CloseDown()
        {
            // Each control is detached from its events before Close and Dispose, and each field is
            // nulled so a later GenerateViewItemWpfUserControl builds a fresh list control.
            if (viewPropertiesUserControl != null)
            {
                unregisterAllPropertiesEvents();
                viewPropertiesUserControl.Close();
                viewPropertiesUserControl.Dispose();
                viewPropertiesUserControl = null;
            }
            if (_viewItemUserControl != null)
            {
                unregisterAllHolderEvents();
                _viewItemUserControl.Close();
                _viewItemUserControl.Dispose();
                _viewItemUserControl = null;
            }
        }//closeDown


        /// <summary>
        /// Here you can do any clean-up you need to do when the ViewItem is removed from the system
        /// </summary>
        public override void Close()
        {
            // Any exception, such as unregisterAllHolderEvents meeting a null list control, is
            // swallowed, and the remaining close steps in the try block are then skipped.
            try
            {
                unregisterAllPropertiesEvents();
                if (viewPropertiesUserControl != null) viewPropertiesUserControl.Close();
                unregisterAllHolderEvents();
                if (_viewItemUserControl != null) _viewItemUserControl.Close();
            }
            catch (Exception)
            {
            }

        }//close


        /// <summary>
        /// Use this method to save updated properties
        /// </summary>
       public void DoSaveProperties()
        {
            // Serializes the whole settings object under the same key
            // UpdatePropertiesFromBaseClass reads, then asks the base class to persist it.
            SetProperty("ControlRoomAlertSettings", _alertViewItem.SerializeViewItemConfig());
            SaveProperties();
        }//dosaveProperties

        #region Alert Settings Controls
        public AlertViewItem AlertViewItem
        {
            get { return _alertViewItem; }
            set { _alertViewItem = value; }
        }
        public ControlRoomAlertViewItemUserControl ViewItemUserControl
        {
            get { return _viewItemUserControl; }
            set { _viewItemUserControl = value; }
        }
        /// <summary>
        /// Copies every value from the properties control into the settings, resets
        /// AlertScreenIndex to 0, rebuilds CustomAlerts from the checked tree leaves and saves at
        /// once; it needs viewPropertiesUserControl to be set.
        /// </summary>
        public void ApplyAlertSettings()
        {
			_alertViewItem.IsEventServerVersion = viewPropertiesUserControl.IsEventServerVersion;
			_alertViewItem.MapPluginEnabled = viewPropertiesUserControl.MapEnabled;
            _alertViewItem.PullInterval = viewPropertiesUserControl.PullInterval;
			_alertViewItem.ArchivedDaysBefor = viewPropertiesUserControl.ArchivedDays;
			_alertViewItem.MaxArchivedEntries = viewPropertiesUserControl.ArchivedMaxEntries;
            _alertViewItem.AllowSuspendMode = viewPropertiesUserControl.AllowSuspendMode;
			_alertViewItem.IncludeCameraAlarms = viewPropertiesUserControl.IncludeCameraAlarms;
			_alertViewItem.AlertScreenIndex = 0;
			_alertViewItem.CustomAlerts = readTreeSettings();

            DoSaveProperties();
        }
        #endregion


        /// <summary>
        /// Here we register the events to handle/interprect that handles the on events on the settings tab in the config mode
        /// registered events : button to update selected treeItems with all their child-items
        /// </summary>
        void registerAllPropertiesEvents()
        {
            // Removing first keeps repeated calls from stacking handlers, and filling the controls
            // while detached keeps UpdateControls from firing SettingsChangedEvent, which would
            // save the settings during loading.
            viewPropertiesUserControl.SettingsChangedEvent -= new EventHandler(AlertPropertiesControl_SettingsChangedEvent);
            viewPropertiesUserControl.DisablePullerChangedEvent -= new EventHandler(AlertPropertiesControl_DisablePullerEvent);
            viewPropertiesUserControl.PropertiesTreeViewUpdateNeeded -= new EventHandler(ViewPropertiesUserControl_PropertiesTreeViewUpdateNeeded);
            UpdateControls();
            viewPropertiesUserControl.SettingsChangedEvent += new EventHandler(AlertPropertiesControl_SettingsChangedEvent);
            viewPropertiesUserControl.DisablePullerChangedEvent += new EventHandler(AlertPropertiesControl_DisablePullerEvent);
            viewPropertiesUserControl.PropertiesTreeViewUpdateNeeded += new EventHandler(ViewPropertiesUserControl_PropertiesTreeViewUpdateNeeded);


        }

        /// <summary>
        /// Safe to call before any properties control exists; it does nothing then.
        /// </summary>
        private void unregisterAllPropertiesEvents()
        {
            if (viewPropertiesUserControl != null)
            {
                viewPropertiesUserControl.SettingsChangedEvent -= new EventHandler(AlertPropertiesControl_SettingsChangedEvent);
                viewPropertiesUserControl.DisablePullerChangedEvent -= new EventHandler(AlertPropertiesControl_DisablePullerEvent);
                viewPropertiesUserControl.PropertiesTreeViewUpdateNeeded -= new EventHandler(ViewPropertiesUserControl_PropertiesTreeViewUpdateNeeded);
            }

        }

        void ViewPropertiesUserControl_PropertiesTreeViewUpdateNeeded(object sender, EventArgs e)
        {
            UpdateAlertSelectionTree();
        }

        /// <summary>
        /// The EnvironmentManager is done loading. E.g. used to update the TreeView with all available XProtect servers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ApplicationController_SystemInformationChangedEvent(object sender, EventArgs e)
        {
            if (EnvironmentManager.Instance != null)
            {
                UpdateAlertSelectionTree();

            }
        }//ApplicationController_SystemInformationChangedEvent

        /// <summary>
        /// Used to save the current alert settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AlertPropertiesControl_SettingsChangedEvent(object sender, EventArgs e)
        {
            // Every change in the properties control is applied and saved immediately; there is no
            // separate confirm step.
            ApplyAlertSettings();

        }//AlertPropertiesControl_SettingsChangedEvent

        void AlertPropertiesControl_DisablePullerEvent(object sender, EventArgs e)
        {
            // The checkbox is read inverted: checked means the puller is disabled, so
            // AlarmPullerRunning becomes false.
            if (((CheckBox)sender).Checked)
            {
                _alertViewItem.AlarmPullerRunning = false;
            }
            else
            {
                _alertViewItem.AlarmPullerRunning = true;
            }
        }//AlertPropertiesControl_DisablePullerEvent

        /// <summary>
        /// Update the alert settings in the alert properties userControl.
        /// </summary>
        void UpdateControls()
        {
            // The reverse of ApplyAlertSettings: it pushes the stored settings into the properties
            // control and rebuilds the selection tree.
            viewPropertiesUserControl.IsEventServerVersion = _alertViewItem.IsEventServerVersion;
            UpdateAlertSelectionTree();
            updateCameraList();
            viewPropertiesUserControl.SetPullDisabledCheck(_alertViewItem.AlarmPullerRunning);
            viewPropertiesUserControl.setMapDetected(_alertViewItem.MapPluginDetected);
            viewPropertiesUserControl.MapEnabled = _alertViewItem.MapPluginEnabled;
			viewPropertiesUserControl.PullInterval = _alertViewItem.PullInterval;
            viewPropertiesUserControl.AllowSuspendMode = _alertViewItem.AllowSuspendMode;
            viewPropertiesUserControl.ArchivedDays = _alertViewItem.ArchivedDaysBefor;
			viewPropertiesUserControl.ArchivedMaxEntries = _alertViewItem.MaxArchivedEntries;
			viewPropertiesUserControl.IncludeCameraAlarms = _alertViewItem.IncludeCameraAlarms;

        }//updateControls

        void updateCameraList()
        {
			List<TaggedItemOwn> tp = viewPropertiesUserControl.CameraList;
            tp = ControllerManagerExtension.Instance.GetCameraList();
        }//updateCameraList

        /// <summary>
        /// Update the TreeView in the Alert Settings tab with all cameras to pull alert from normally should be executed by menu event when a camera tree-item is selected.
        /// Called by updateControls as well
        /// </summary>
        void UpdateAlertSelectionTree()
        {
            // The tree is built only in event-server mode. Check-changed events are switched off
            // during the rebuild, so setting Checked from code does not run the control's own
            // check logic, and they are switched back on at the end.
            if (_alertViewItem.IsEventServerVersion)
            {
                viewPropertiesUserControl.DisableTreeViewCheckedChangedEvents();

                TreeView tv = viewPropertiesUserControl.AlertTreeView;

                tv.Scrollable = true;
                // BeginUpdate stops repainting until EndUpdate, since the tree is cleared and
                // refilled in one pass.
                tv.BeginUpdate();
                tv.Nodes.Clear();

                // Only a site whose server type is "XPCO" gets any entries; on other sites the
                // tree is left cleared but is still sorted and re-enabled below.
                if (EnvironmentManager.Instance.CurrentSite.ServerId.ServerType.Equals("XPCO"))
                {
                    // Event and input sources are always listed, while cameras appear only when
                    // IncludeCameraAlarms is set; the stored CustomAlerts are passed so saved
                    // selections can be shown.
                    tv.Nodes.AddRange(TreeViewCreator.BuildFlatAlertItemTreeByServer(_alertViewItem.CustomAlerts, VideoOS.Platform.Kind.TriggerEvent, "Events", true).ToArray()); //Filter out old/manufacter event categories
                    tv.Nodes.AddRange(TreeViewCreator.BuildFlatAlertItemTreeByServer(_alertViewItem.CustomAlerts, VideoOS.Platform.Kind.InputEvent, "Inputs", true).ToArray());
					
					if (_alertViewItem.IncludeCameraAlarms)
					{
						tv.Nodes.AddRange(TreeViewCreator.BuildFlatAlertItemTreeByServer(_alertViewItem.CustomAlerts, VideoOS.Platform.Kind.Camera, "Cameras", false).ToArray());
					}


                    // The same server list feeds both the IO device and the abstract item sections
                    // below.
                    List<Item> ioDeviceServers = ControllerManagerExtension.Instance.GetAllServerItems();
                    if (SmartControlRoomDefinition.DEVICE_IO_ENABLED)
                    {
                        foreach (Item item in ioDeviceServers)
                        {
                            // A server contributes IO nodes only when it has at least one IO
                            // device configured for this plugin kind.
                            List<Item> itemListx = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, null, SmartControlRoomDefinition.SmartIODeviceKind);
                            if (itemListx.Count > 0)//Only Add server if it has incomming connection
                            {
                                // Three levels are used: a folder per server (image 0, no tag), a
                                // node per device (image 1, object id tag) and a leaf per input
                                // (image 2, TaggedItemShared tag).
                                TreeNode categoryNode = new TreeNode();
                                categoryNode.Text = item.Name + " - IO DEVICE - INPUTS";
                                categoryNode.Tag = null;
                                categoryNode.ImageIndex = 0; //Folder
                                categoryNode.SelectedImageIndex = 0;

                                TreeNode outputCategoryNode;
                                foreach (Item innerItem in itemListx)
                                {
                                    TreeNode outerSubItem = new TreeNode();
                                    outerSubItem.Text = innerItem.Name;
                                    outerSubItem.Tag = innerItem.FQID.ObjectId;
                                    outerSubItem.ImageIndex = 1;
                                    outerSubItem.SelectedImageIndex = 1;

                                    List<Item> itemListSubITems = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, innerItem, SmartControlRoomDefinition.SmartIODeviceInputKind);
                                    // A device without inputs is left out, but the server folder
                                    // is added even if none of its devices qualify.
                                    if (itemListSubITems.Count > 0)//Only Add server if it has incomming connection
                                    {
                                        foreach (Item subItem in itemListSubITems)
                                        {
                                            TreeNode subTreeItem = new TreeNode();
                                            subTreeItem.Text = subItem.Name;
                                            subTreeItem.ImageIndex = 2;
                                            subTreeItem.SelectedImageIndex = 2;


                                            bool isAlertActive = false;
                                            // A leaf is checked when any saved CustomAlert has the
                                            // same Guid as its object id, compared as strings;
                                            // with duplicate entries the last match supplies the
                                            // tag.
                                            for (int i = 0; i < _alertViewItem.CustomAlerts.Count; i++)
                                            {
                                                if (_alertViewItem.CustomAlerts[i].AlertGuid.ToString().Equals(subItem.FQID.ObjectId.ToString()))
                                                {
                                                    isAlertActive = true;
                                                    subTreeItem.Tag = new TaggedItemShared(subItem.FQID.ObjectId.ToString(), _alertViewItem.CustomAlerts[i]);
                                                    subTreeItem.Checked = true;
                                                }
                                            }
                                            // An unselected leaf still gets a TaggedItemShared
                                            // with no alert, so ExtractAlertFromNode can build a
                                            // new CustomAlert from it if the operator checks it.
                                            if (!isAlertActive)
                                            {
                                                subTreeItem.Tag = new TaggedItemShared(subItem.FQID.ObjectId.ToString(), null);
                                                subTreeItem.Checked = false;
                                            }

                                            outerSubItem.Nodes.Add(subTreeItem);



                                        }
                                        categoryNode.Nodes.Add(outerSubItem);

                                    }

                                }
                                tv.Nodes.Add(categoryNode);



                                //OUTPUT
                                outputCategoryNode = new TreeNode();
                                // Outputs use the same three-level layout as inputs but query the
                                // output kind and go into a separate folder per server.
                                outputCategoryNode.Text = item.Name + " - IO DEVICE - OUTPUTS";
                                outputCategoryNode.Tag = null;
                                outputCategoryNode.ImageIndex = 0;
                                outputCategoryNode.SelectedImageIndex = 0;
                                foreach (Item innerItem in itemListx)
                                {
                                    TreeNode outerSubItem = new TreeNode();
                                    outerSubItem.Text = innerItem.Name;
                                    outerSubItem.Tag = innerItem.FQID.ObjectId;
                                    outerSubItem.ImageIndex = 1;
                                    outerSubItem.SelectedImageIndex = 1;

                                    List<Item> itemListSubITems = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, innerItem, SmartControlRoomDefinition.SmartIODeviceOutputKind);
                                    if (itemListSubITems.Count > 0)//Only Add server if it has incomming connection
                                    {
                                        foreach (Item subItem in itemListSubITems)
                                        {
                                            TreeNode subTreeItem = new TreeNode();
                                            subTreeItem.Text = subItem.Name;
                                            subTreeItem.ImageIndex = 2;
                                            subTreeItem.SelectedImageIndex = 2;

                                            bool isAlertActive = false;
                                            for (int i = 0; i < _alertViewItem.CustomAlerts.Count; i++)
                                            {
                                                if (_alertViewItem.CustomAlerts[i].AlertGuid.ToString().Equals(subItem.FQID.ObjectId.ToString()))
                                                {
                                                    isAlertActive = true;
                                                    subTreeItem.Tag = new TaggedItemShared(subItem.FQID.ObjectId.ToString(), _alertViewItem.CustomAlerts[i]);
                                                    subTreeItem.Checked = true;
                                                }
                                            }
                                            if (!isAlertActive)
                                            {
                                                subTreeItem.Tag = new TaggedItemShared(subItem.FQID.ObjectId.ToString(), null);
                                                subTreeItem.Checked = false;
                                            }
                                            outerSubItem.Nodes.Add(subTreeItem);



                                        }
                                        outputCategoryNode.Nodes.Add(outerSubItem);

                                    }

                                }
                                tv.Nodes.Add(outputCategoryNode);
                            }

                        }
                    }
                    // Abstract items follow the same pattern as IO devices, with their own plugin
                    // id and kinds.
                    if (SmartControlRoomDefinition.ABSTRACT_ITEM_ENABLED)
                    {
                        foreach (Item item in ioDeviceServers)
                        {
                            List<Item> itemListx = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, null, SmartControlRoomDefinition.SmartAbstractDeviceKind);
                            if (itemListx.Count > 0)//Only Add server if it has incomming connection
                            {
                                TreeNode categoryNode = new TreeNode();
                                categoryNode.Text = item.Name + " - Abstract Item - Items";
                                categoryNode.Tag = null;
                                categoryNode.ImageIndex = 0; //Folder
                                categoryNode.SelectedImageIndex = 0;

                                 foreach (Item innerItem in itemListx)
                                {
                                    TreeNode outerSubItem = new TreeNode();
                                    outerSubItem.Text = innerItem.Name;
                                    outerSubItem.Tag = innerItem.FQID.ObjectId;
                                    outerSubItem.ImageIndex = 1;
                                    outerSubItem.SelectedImageIndex = 1;

                                    List<Item> itemListSubITems = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, innerItem, SmartControlRoomDefinition.SmartAbstractItemKind);
                                    if (itemListSubITems.Count > 0)//Only Add server if it has incomming connection
                                    {
                                        foreach (Item subItem in itemListSubITems)
                                        {
                                            TreeNode subTreeItem = new TreeNode();
                                            subTreeItem.Text = subItem.Name;
                                            subTreeItem.ImageIndex = 2;
                                            subTreeItem.SelectedImageIndex = 2;


                                            bool isAlertActive = false;
                                            for (int i = 0; i < _alertViewItem.CustomAlerts.Count; i++)
                                            {
                                                if (_alertViewItem.CustomAlerts[i].AlertGuid.ToString().Equals(subItem.FQID.ObjectId.ToString()))
                                                {
												
                                                    isAlertActive = true;
                                                    subTreeItem.Tag = new TaggedItemShared(subItem.FQID.ObjectId.ToString(), _alertViewItem.CustomAlerts[i]);
                                                    subTreeItem.Checked = true;
                                                }
                                            }
                                            if (!isAlertActive)
                                            {
                                                subTreeItem.Tag = new TaggedItemShared(subItem.FQID.ObjectId.ToString(), null);
                                                subTreeItem.Checked = false;
                                            }

                                            outerSubItem.Nodes.Add(subTreeItem);



                                        }
                                        categoryNode.Nodes.Add(outerSubItem);

                                    }

                                }
                                tv.Nodes.Add(categoryNode);

                                
                            }

                        }

                    }


                    // Runs after every leaf has its Checked state, so the properties control's
                    // group routine sees final leaf values for each root.
                    foreach (TreeNode node in tv.Nodes)
                    {
                        ControlRoomAlertPropertiesUserControl.checkGroupNodesChecked(node);
                    }


                }
                // Sorting and EndUpdate run for any site type, matching the BeginUpdate above.
                tv.Sort();
                tv.EndUpdate();
                viewPropertiesUserControl.EnableTreeViewCheckedChangedEvents();
            }
        }//updateAlertSelectionTree

        /// <summary>
        /// Collects a CustomAlert for each checked leaf in the tree; checked folders and devices
        /// are not saved themselves, only leaves.
        /// </summary>
        List<CustomAlert> readTreeSettings()
        {
            TreeView tv = viewPropertiesUserControl.AlertTreeView;

            List<CustomAlert> tmpCustomAlerts = new List<CustomAlert>();
            foreach (TreeNode node in tv.Nodes)
            {
                ReadTreeNodeRecursive(node, tmpCustomAlerts);
            }

            return tmpCustomAlerts;
        }

        /// <summary>
        /// Depth-first walk: a node counts only when it is checked and has no children, and its
        /// children are visited either way.
        /// </summary>
        private void ReadTreeNodeRecursive(TreeNode node, List<CustomAlert> list)
        {
            // Sjekk om noden er huket
            if (node.Checked && node.Nodes.Count == 0)
            {
                CustomAlert alert = ExtractAlertFromNode(node);
                if (alert != null)
                {
                    list.Add(alert);
                }
            }

            // Gå gjennom subnodene
            foreach (TreeNode childNode in node.Nodes)
            {
                ReadTreeNodeRecursive(childNode, list);
            }
        }

        /// <summary>
        /// Returns the saved CustomAlert when the leaf already carries one, so its priority and
        /// popup flags are kept. Otherwise a new alert is built: the tag text gives its Guid, the
        /// parent's tag gives the parent Guid (Guid.Empty at the top), and names come from the node
        /// texts.
        /// </summary>
        private CustomAlert ExtractAlertFromNode(TreeNode node)
        {
            try
            {
                if (node.Tag is TaggedItemShared alert)
                {
                    if (alert.Tag is CustomAlert customAlert)
                    {
                        return customAlert;
                    }

                    // Hvis node.Tag ikke er CustomAlert, lag et nytt objekt basert på node.Tag
                    Guid alertGuid = new Guid(alert.Tag.ToString());
                    // For IO and abstract leaves the parent tag is the device's ObjectId, so
                    // parentAlertGuid is the device's object id.
                    Guid parentAlertGuid = node.Parent != null && node.Parent.Tag != null
                        ? new Guid(node.Parent.Tag.ToString())
                        : Guid.Empty;

                    // The earlier type test already failed, so this cast gives null and every ??
                    // below falls back: empty camera Guid, priority 0 and both popup flags false.
                    CustomAlert convertedAlert = alert.Tag as CustomAlert;

                    return new CustomAlert(
                        alertGuid,
                        parentAlertGuid,
                        convertedAlert?.AlertCameraGuid ?? Guid.Empty,
                        node.Parent?.Text ?? "",
                        node.Text,
                        convertedAlert?.AlertPriority ?? 0,
                        convertedAlert?.ShowPopUpMessage ?? false,
                        convertedAlert?.ShowPopCamera ?? false
                    );
                }
            }
            catch
            {
            }
            // Reached for a leaf whose tag is not TaggedItemShared or whose tag text is not a
            // Guid; such leaves are simply not saved.
            return null;
        }

		#region ControlRoomAlertViewItemUserControl Events


		/// <summary>
		/// This method registers the main events on the user-control used for viewing.
		/// </summary>
		void registerContentEvents()
        {
            // OwnerDraw makes the list raise the three draw events below instead of painting rows
            // itself.
            _viewItemUserControl.AlertDataList.OwnerDraw = true;
            _viewItemUserControl.AlertDataList.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(AlertDataList_DrawColumnHeader);
            _viewItemUserControl.AlertDataList.DrawItem += new DrawListViewItemEventHandler(AlertDataList_DrawItem);
            _viewItemUserControl.AlertDataList.DrawSubItem += new DrawListViewSubItemEventHandler(AlertDataList_DrawSubItem);

            // Operator-action handlers are attached only while IsLiveContentInit is false, which
            // is the first call for this AlertViewItem.
            if (!_alertViewItem.IsLiveContentInit)
            {
                _viewItemUserControl.alertHandleHandler += new AlertHandleHandler(handleAlertEvent);
                _viewItemUserControl.alertTypeHandleHandler += new AlertTypeHandleHandler(alertTypeHandleHandler);
                _viewItemUserControl.alertPlayHandler += new AlertPlayHandler(playAlertEvent);
                // Both the list control and the suspend form route to the same toggle, so either
                // one switches suspend mode.
                _viewItemUserControl.SuspendModeHandler += new EventHandler(AlertContentHolder_SuspendModeHandler);
            }
                
            _viewItemUserControl.ClickEvent += new EventHandler(AlertContentHolder_ClickEvent);

            _viewItemUserControl.DoubleClickEvent += new EventHandler(AlertContentHolder_DoubleClickEvent);

            // The receiver token is kept so unregisterAllHolderEvents can remove the registration.
            _selectedViewChanged = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(ViewChangedHandler), new MessageIdFilter("SmartClient.SelectedViewChangedIndication"));

            ClientControl.Instance.ApplicationCloseEvent += new EventHandler(Instance_ApplicationCloseEvent);

            // The notification form is looked up through the settings object, and its handle,
            // camera and play events route to the same handlers as the list control's.
            alertNotificationBox = AlertNotificationForm.getInstance(_alertViewItem);
            alertNotificationBox.alertHandleHandler += new AlertHandleHandler(handleAlertEvent);
            alertNotificationBox.alertCamMonChangedHandler += new AlertCameraMonitorChangedHandler(handleAlertCameraMonitorEvent);
            alertNotificationBox.alertPlayHandler += new AlertPlayHandler(playAlertEvent);


            _ThemeChanged = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(ThemeChangedHandler), new MessageIdFilter(VideoOS.Platform.Messaging.MessageId.SmartClient.ThemeChangedIndication));
        }//registerContentEvents

        /// <summary>
        /// Unregister/remove all events related to the user-control used for viewing.
        /// </summary>
        void unregisterAllHolderEvents()
        {
            // Removing new delegate instances works because delegate equality compares target and
            // method; this routine needs _viewItemUserControl to be non-null.
            _viewItemUserControl.AlertDataList.DrawColumnHeader -= new DrawListViewColumnHeaderEventHandler(AlertDataList_DrawColumnHeader);
            _viewItemUserControl.AlertDataList.DrawItem -= new DrawListViewItemEventHandler(AlertDataList_DrawItem);
            _viewItemUserControl.AlertDataList.DrawSubItem -= new DrawListViewSubItemEventHandler(AlertDataList_DrawSubItem);
            _viewItemUserControl.alertHandleHandler -= new AlertHandleHandler(handleAlertEvent);
            _viewItemUserControl.alertTypeHandleHandler -= new AlertTypeHandleHandler(alertTypeHandleHandler);
            _viewItemUserControl.alertPlayHandler -= new AlertPlayHandler(playAlertEvent);
            _viewItemUserControl.SuspendModeHandler -= new EventHandler(AlertContentHolder_SuspendModeHandler);

            _viewItemUserControl.ClickEvent -= new EventHandler(AlertContentHolder_ClickEvent);

            _viewItemUserControl.DoubleClickEvent -= new EventHandler(AlertContentHolder_DoubleClickEvent);

            EnvironmentManager.Instance.UnRegisterReceiver(_selectedViewChanged);

            ClientControl.Instance.ApplicationCloseEvent -= new EventHandler(Instance_ApplicationCloseEvent);

            // The notification form is fetched again through getInstance rather than taken from
            // the field before its handlers are removed.
            alertNotificationBox = AlertNotificationForm.getInstance(_alertViewItem);
            alertNotificationBox.alertHandleHandler -= new AlertHandleHandler(handleAlertEvent);
            alertNotificationBox.alertCamMonChangedHandler -= new AlertCameraMonitorChangedHandler(handleAlertCameraMonitorEvent);
            alertNotificationBox.alertPlayHandler -= new AlertPlayHandler(playAlertEvent);

            EnvironmentManager.Instance.UnRegisterReceiver(_ThemeChanged);

            // Puller handlers are removed inside a try, so an exception there does not stop the
            // suspend form from being detached below.
            try
            {

				AlertPullerMultiServer.Instance.eventStatusChangedHandler -= new StatusChangedHandler(alertPuller_eventStatusChangedHandler);
				AlertPullerMultiServer.Instance.alertOccurenceHandler -= new AlertOccurenceHandler(updateAlertDataListHandler);
				AlertPullerMultiServer.Instance.alertChangeHandler -= new AlertChangeHandler(AlertPuller_alertChangeHandler);
			}
			catch (Exception e)
            {
            }
			if (alertSuspendBox != null)
			{
				alertSuspendBox.SuspendModeHandler -= new EventHandler(AlertContentHolder_SuspendModeHandler);
			}


		}//unregisterAllHolderEvents

        /// <summary>
        /// Repaints the control and list backgrounds in the new theme; status strip colours are set
        /// only when the control is created.
        /// </summary>
        object ThemeChangedHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            _viewItemUserControl.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            _viewItemUserControl.AlertDataList.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            _viewItemUserControl.AlertDataList.GridLines = false;
            _viewItemUserControl.AlertDataList.Refresh();
            return null;
		}

		/// <summary>
		/// Per-manager suspend flag; AlertContentHolder_SuspendModeHandler flips it.
		/// </summary>
		private bool _IsSuspended = false;
		/// <summary>
		/// Each call toggles suspend mode. Stopping clears AlarmPullerRunning, and resuming
		/// restarts the puller with PullInterval.
		/// </summary>
		void AlertContentHolder_SuspendModeHandler(object sender, EventArgs e)
		{
            _IsSuspended = !_IsSuspended;
            if (_IsSuspended)
            {
                AlertPullerMultiServer.Instance.stopAlarmPuller();
                _alertViewItem.AlarmPullerRunning = false;
            }
            else
            {
                _alertViewItem.AlarmPullerRunning = true;
                AlertPullerMultiServer.Instance.startAlarmPuller(_alertViewItem.PullInterval);
            }
			// The suspend form is fetched again at the holder's current screen position, then
			// shown or hidden to match the new suspend state, and the list control is told the
			// same state.
			Point location = new Point(_alertViewItem.AlertContentHolderForm.PointToScreen(_alertViewItem.AlertContentHolderForm.Location).X + 25, _alertViewItem.AlertContentHolderForm.PointToScreen(_alertViewItem.AlertContentHolderForm.Location).Y + 25);
            alertSuspendBox = AlertSuspendForm.getInstance(location);
			alertSuspendBox.Visible = _IsSuspended;
			_viewItemUserControl.SuspendModeIsActivated = _IsSuspended;
		}

        /// <summary>
        /// Paints each header with a vertical gradient between the theme's title bar colours and
        /// bold Verdana 9 text three pixels below the top edge; the gradient brush is disposed
        /// after use.
        /// </summary>
        void AlertDataList_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            LinearGradientBrush headerBrush = new LinearGradientBrush(e.Bounds,
            ClientControl.Instance.Theme.TitleBarGradientStopColor,
            ClientControl.Instance.Theme.TitleBarGradientStartColor, 270.0f);
            e.Graphics.FillRectangle(headerBrush, e.Bounds);
            e.Graphics.DrawString(e.Header.Text, new System.Drawing.Font("Verdana", 9.0f, System.Drawing.FontStyle.Bold), new SolidBrush(ClientControl.Instance.Theme.TitleBarTextColor), new System.Drawing.Point(e.Bounds.X, e.Bounds.Y + 3));
            headerBrush.Dispose();
        }//AlertDataList_DrawColumnHeader

        /// <summary>
        /// Only selected rows get a dark grey gradient here; unselected rows are painted per cell
        /// in AlertDataList_DrawSubItem.
        /// </summary>
        void AlertDataList_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if (e.Item.Selected)
            {
                LinearGradientBrush itemBrush = new LinearGradientBrush(e.Bounds,
                Color.FromArgb(250, 50, 50, 50),
                Color.FromArgb(250, 100, 100, 100), 270.0f);
                e.Graphics.FillRectangle(itemBrush, e.Bounds);
                itemBrush.Dispose();
            }
        }//AlertDataList_DrawItem

        void AlertDataList_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Sums the theme background's red, green and blue to tell dark from light themes:
            // 30,30,30 gives 90, below 255, so it counts as dark; 240,240,240 gives 720, so it
            // counts as light.
            int rgb_sum = (ClientControl.Instance.Theme.BackgroundColor.R + ClientControl.Instance.Theme.BackgroundColor.G + ClientControl.Instance.Theme.BackgroundColor.B);

			// Dark theme: no fill is drawn, and the text takes the row's state colour so it stands
			// out on the dark background.
			if (rgb_sum < 255)
            {

                e.Graphics.DrawString(e.SubItem.Text, new Font("Verdana", 9.0f, FontStyle.Regular), new SolidBrush(e.Item.BackColor), e.Bounds);

            }
            else
            {
                // Light theme: unselected cells are filled with the state colour and use the theme
                // text colour, while selected cells keep DrawItem's dark gradient and draw text in
                // the state colour.
                if (!e.Item.Selected)
                {
                    e.Graphics.FillRectangle(new SolidBrush(e.Item.BackColor), e.Bounds);
                    e.Graphics.DrawString(e.SubItem.Text, new Font("Verdana", 9.0f, FontStyle.Regular), new SolidBrush(ClientControl.Instance.Theme.TextColor), e.Bounds);


                }
                else
                {
                    e.Graphics.DrawString(e.SubItem.Text, new Font("Verdana", 9.0f, FontStyle.Regular), new SolidBrush(e.Item.BackColor), e.Bounds);
                  
                }
            }
        }//AlertDataList_DrawSubItem

        private bool isClosing = false;
        void Instance_ApplicationCloseEvent(object sender, EventArgs e)
        {
            // Setting isClosing first makes queued setStatusToAllAlertsOfTypesAsync calls skip
            // their work once the application is closing.
            isClosing = true;

            closeAlarmPuller();
        }

        /// <summary>
        /// Stops and discards the shared puller and swallows any exception from doing so.
        /// </summary>
        void applicationController_SystemInformationChangedEvent(object sender, EventArgs e)
        {
            try
            {
                closeAlarmPuller();
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Stops the shared puller and then clears its static Instance property, affecting every
        /// subscriber of that singleton.
        /// </summary>
        void closeAlarmPuller()
        {
            AlertPullerMultiServer.Instance.stopAlarmPuller();
            AlertPullerMultiServer.Instance = null;
        }

        /// <summary>
        /// Registered for the selected-view change message; it does nothing and returns null.
        /// </summary>
        object ViewChangedHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            return null;
		}

        /// <summary>
        /// Fires when the content-holer user-control is clicked
        /// </summary>
        /// <param name="sender">this</param>
        /// <param name="e">event arguments</param>
        void AlertContentHolder_ClickEvent(object sender, EventArgs e)
        {
            // Forwards the click back to the list control so it raises its own click handling.
            _viewItemUserControl.doFireClickEvent();


        }//AlertContentHolder_ClickEvent

        /// <summary>
        /// Fires when the content-holer user-control is double-clicked
        /// </summary>
        /// <param name="sender">this</param>
        /// <param name="e">event arguments</param>
        void AlertContentHolder_DoubleClickEvent(object sender, EventArgs e)
        {
            _viewItemUserControl.doFireDoubleClickEvent();
        }//AlertContentHolder_DoubleClickEvent

        /// <summary>
        /// Applies the suspend-mode permission and restarts the shared puller with the current pull
        /// interval; any error is shown to the operator in a message box.
        /// </summary>
        void _viewItem_PropertyChangedEvent(object sender, EventArgs e)
        {
            try
            {
                _viewItemUserControl.AllowSuspendModeActivated = _alertViewItem.AllowSuspendMode;
                AlertPullerMultiServer.Instance.stopAlarmPuller();
                AlertPullerMultiServer.Instance.startAlarmPuller(_alertViewItem.PullInterval);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }



		#endregion
        
        /// <summary>
        /// Event Handler to initialize the EventServerConnection after an event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alertPuller_eventStatusChangedHandler(object sender, StatusChangedEvent e)
        {
            // Passes the server's host name and connection flag to the list control, which uses
            // them to show connection status; the console line only traces the change.
            _viewItemUserControl.SetConnectionStatus((e.Server as ServerId).ServerHostname.ToString(), (e.IsConnected));            
            Console.WriteLine(e.Server?.ToString() + " " + e.IsConnected.ToString());
        }//alertPuller_eventStatusChangedHandler

		/// <summary>
		/// Event Handler to handle alarm events on a third party event server. mostly used if IsEventServerVersion = True
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AlertPuller_alertChangeHandler(object sender, AlertChangeEvent e)
		{
			// Applies a state change reported by the puller to the row with the same event-server
			// alarm id, then stops at that row. For example, a row with state 4 receiving state 11
			// is relabelled handled and recoloured; with the map enabled it sends
			// MAP_SEND_HANDLE_ALL when no row of that type still reads "Unhandled", otherwise
			// MAP_SEND_NEW_ALARM, with "11|<alarm id>". Exceptions are swallowed.
			try
			{
				// Locks on the manager, the same lock updateAlertDataList takes, so a state change
				// and a list update for this manager do not interleave.
				lock (this)
				{
					ListView lv = _viewItemUserControl.AlertDataList;
					for (int i = 0; i < lv.Items.Count; i++)
					{
						if (lv.Items[i].SubItems[0].Tag.ToString().Equals(e.AlarmId.ToString()))
						{
							// Compares with the state stored on the row, so map messages for a
							// handled alarm go out only when the state really changed, not on
							// repeated reports.
							bool isNewState = (int)lv.Items[i].SubItems[4].Tag != e.State;

							Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: AlertPuller_alertChangeHandler state has changed: " + isNewState.ToString());

                            // 11 and 1 are exclusive branches; 4 and 9 are tested on their own.
                            // Any state outside these four changes nothing on the row.
                            if (e.State == 11)
							{
								lv.Items[i].SubItems[4].Tag = 11;
								lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_HANDLED;
								lv.Items[i].BackColor = BG_COLOR_HANDLED;
								Guid alertTypeId = new Guid(lv.Items[i].Tag.ToString());
								if (_alertViewItem.MapPluginEnabled)
								{
									if (isNewState)
									{
										if (allAlertsOfThisTypeHandled(alertTypeId))
										{
											Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: AlertPuller_alertChangeHandler send MAP_SEND_HANDLE_ALL type: " + alertTypeId.ToString());
											MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId, MAP_SEND_HANDLE_ALL, e.State.ToString() +"|" + e.AlarmId.ToString().ToLower());
										}
										else
										{
											Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: AlertPuller_alertChangeHandler send MAP_SEND_NEW_ALARM type: " + alertTypeId.ToString());
											MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId, MAP_SEND_NEW_ALARM, e.State.ToString() + "|" + e.AlarmId.ToString().ToLower());
										}
									}
								}
								// The notification is removed even when the state did not change.
								removeAlertNotification(e.AlarmId);
							}
							else if (e.State == 1)
							{
								lv.Items[i].SubItems[4].Tag = 1;
								lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_NEW;
								lv.Items[i].BackColor = BG_COLOR_UNHANDLED_NEW;
                            }
                            if (e.State == 4)
							{
								lv.Items[i].SubItems[4].Tag = 4;
								lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS;
								lv.Items[i].BackColor = BG_COLOR_UNHANDLED_PROGRESS;
                            }
                            if (e.State == 9)
							{
								lv.Items[i].SubItems[4].Tag = 9;
								lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_RESET;
								lv.Items[i].BackColor = BG_COLOR_UNHANDLED_RESET;
                            }
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
		}
		/// <summary>
		/// Puller callback; it hands the batch and the batch's initial-pull flag to
		/// updateAlertDataList.
		/// </summary>
		public void updateAlertDataListHandler(object sender, AlertOccurenceEvent e)
        {
            updateAlertDataList(e.Alerts, e.IsInitialPull);


        }//updateAlertDataListHandler

        /// <summary>
        /// When true, archived rows keep the "From archive" label and rows already listed are not
        /// updated from pulled states.
        /// </summary>
        bool No_AlarmUpdatePossible = false;

		/// <summary>
		/// Update the alert ListView in the main user-control
		/// </summary>
		/// <param name="alert">List of AlertOccurrence, items used to update the list-view</param>
		/// <param name="isInitialPull">used to indicate if this is the first time requests to the alert source is done</param>
		public void updateAlertDataList(List<AlertOccurenceItem> alert, bool isInitialPull)
        {
            // Merges one batch from the puller under the manager lock. Unknown live alerts go to
            // the top one at a time with a notification and sound; unknown archived alerts are
            // collected and appended together at the end; known alerts only get their state
            // refreshed.
            lock (this)
            {
                // Sized for the worst case and trimmed later: a batch of 10 with 3 new archived
                // alerts ends with x = 3 and an array resized to 3.
                ListViewItem[] lvia = new ListViewItem[alert.Count];
                int x = 0;
                for (int i = 0; i < alert.Count; i++)
                {
                    // In event-server mode a row is matched by alarm id, so the same alarm in the
                    // next batch updates its row instead of adding another.
                    if (isNewAlert(alert[i]))
                    {
                        ListViewItem lvi = new ListViewItem(alert[i].AlertGroup);
                        lvi.Tag = alert[i].AlertId;
						// Uses each item's own IsInitialPull; the method parameter only decides
						// whether the list is sorted by date at the end.
						if (!alert[i].IsInitialPull)
                        {
                            string state = ALERT_STATE_UNHANDLED;
                            Color colorAlarm = BG_COLOR_UNHANDLED_NEW;
                            if (_alertViewItem.IsEventServerVersion)
                            {
                                if (alert[i].AlertState == 11)
                                {
                                    state = EVENT_SERVER_ALERT_STATE_HANDLED;
                                    colorAlarm = BG_COLOR_HANDLED;
                                }
                                else if (alert[i].AlertState == 1)
                                {
                                    state = EVENT_SERVER_ALERT_STATE_UNHANDLED_NEW;
                                    colorAlarm = BG_COLOR_UNHANDLED_NEW;
                                }
                                if (alert[i].AlertState == 4)
                                {
                                    state = EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS;
                                    colorAlarm = BG_COLOR_UNHANDLED_PROGRESS;
                                }
                                if (alert[i].AlertState == 9)
                                {
                                    state = EVENT_SERVER_ALERT_STATE_UNHANDLED_RESET;
                                    colorAlarm = BG_COLOR_UNHANDLED_RESET;
                                }
                                

                            }
                            // Fixes the column layout the other methods depend on: sub-item 0 is
                            // the group (item text), then 1 priority, 2 name, 3 time text and 4
                            // state label.
                            lvi.SubItems.AddRange(new string[] { 
                                    alert[i].AlertPriority.ToString(), 
                                    alert[i].AlertName, 
                                    alert[i].AlertTime.ToString(),
                                    state
                                    });
                            lvi.BackColor = colorAlarm;
                            // The tags are the row's identity for later lookups: alarm id for
                            // matching, server for pushing state back, numeric state for change
                            // detection.
                            lvi.SubItems[0].Tag = alert[i].AlarmIdOnEventServer;
                            lvi.SubItems[1].Tag = alert[i].AlertServerSource;
                            lvi.SubItems[4].Tag = alert[i].AlertState;
                            // Live alerts are inserted at index 0, so the newest appears at the
                            // top.
                            _viewItemUserControl.AlertDataList.Items.Insert(0, lvi);
                            Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: updateAlertDataList send Show AlertNotification: " + alert[i].AlertName + " " + alert[i].AlertName);
                            // Each new live alert triggers the map message and the notification
                            // form, and then the sound.
                            showAlertNotification(alert[i]);
							playAkustikSignal(true);
						}
						else
						{
							string state = ALERT_STATE_PRESTART;
							// Archived alerts default to the "From archive" label with a pale
							// yellow background unless event-server mode maps their state.
							Color alarmColor = Color.FromArgb(0xFF, 0xFF, 150);
							bool stateChanged = false;
							if (_alertViewItem.IsEventServerVersion && !No_AlarmUpdatePossible)
							{
								if (alert[i].AlertState == 11)
								{
									state = EVENT_SERVER_ALERT_STATE_HANDLED;
									alarmColor = BG_COLOR_HANDLED;
								}
								else if (alert[i].AlertState == 1)
								{
									state = EVENT_SERVER_ALERT_STATE_UNHANDLED_NEW;
									alarmColor = BG_COLOR_UNHANDLED_NEW;
									// States 1, 4 and 9 mark an archived alarm as still open, so
									// the map is told to show it as active; a handled archived
									// alarm sends nothing.
									stateChanged = true;
								}
								if (alert[i].AlertState == 4)
								{
									state = EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS;
									alarmColor = BG_COLOR_UNHANDLED_PROGRESS;
									stateChanged = true;
								}
								if (alert[i].AlertState == 9)
								{
									state = EVENT_SERVER_ALERT_STATE_UNHANDLED_RESET;
									alarmColor = BG_COLOR_UNHANDLED_RESET;
									stateChanged = true;
								}



							}

							lvi.SubItems.AddRange(new string[] { alert[i].AlertPriority.ToString(), alert[i].AlertName, alert[i].AlertTime.ToString(), 
                                                                    state
                                                                    });
							lvi.BackColor = alarmColor;
							lvi.SubItems[0].Tag = alert[i].AlarmIdOnEventServer;
							lvi.SubItems[1].Tag = alert[i].AlertServerSource;
							lvi.SubItems[4].Tag = alert[i].AlertState;
							// Collected rather than inserted, so all archived rows are added in
							// one AddRange call after the loop.
							lvia[x] = lvi;
							x++;
							if (stateChanged)
							{
								initAlertsOnMap(alert[i]);
							}

						}
					}
					else
					{
						if (_alertViewItem.IsEventServerVersion && !No_AlarmUpdatePossible)
						{
							ListView lv = _viewItemUserControl.AlertDataList;
							for (int xx = 0; xx < lv.Items.Count; xx++)
							{
								if (lv.Items[xx].SubItems[0].Tag.ToString().Equals(alert[i].AlarmIdOnEventServer.ToString()))
								{
									// Only a differing state is written, so rows whose state has
									// not moved are left as they are.
									if ((int)lv.Items[xx].SubItems[4].Tag != alert[i].AlertState)
									{
										if (alert[i].AlertState == 11)
										{
											lv.Items[xx].SubItems[4].Tag = 11;
											lv.Items[xx].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_HANDLED;
											lv.Items[xx].BackColor = BG_COLOR_HANDLED;
											// The row's Tag holds the alert type Guid, which is
											// what the "all of this type handled" test and the map
											// message need.
											Guid alertTypeId = new Guid(lv.Items[xx].Tag.ToString());
											if (_alertViewItem.MapPluginEnabled)
											{
												if (allAlertsOfThisTypeHandled(alertTypeId))
												{
													Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: updateAlertDataList send MAP_SEND_HANDLE_ALL " + alert[i].AlertName + " " + alert[i].AlertName);
													MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId, MAP_SEND_HANDLE_ALL, alert[i].AlertState.ToString() + "|" + alert[i].AlarmIdOnEventServer.ToString().ToLower());
                                                }
                                                else
												{
													Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: updateAlertDataList send MAP_SEND_NEW_ALARM " + alert[i].AlertName + " " + alert[i].AlertName);
													MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId, MAP_SEND_NEW_ALARM, alert[i].AlertState.ToString() + "|" + alert[i].AlarmIdOnEventServer.ToString().ToLower());
												}
											}
											removeAlertNotification(alert[i].AlertId);
										}
										else if (alert[i].AlertState == 1)
										{
											lv.Items[xx].SubItems[4].Tag = 1;
											lv.Items[xx].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_NEW;
											lv.Items[xx].BackColor = BG_COLOR_UNHANDLED_NEW;
                                    }
                                        if (alert[i].AlertState == 4)
										{
											lv.Items[xx].SubItems[4].Tag = 4;
											lv.Items[xx].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS;
											lv.Items[xx].BackColor = BG_COLOR_UNHANDLED_PROGRESS;
										}
                                        if (alert[i].AlertState == 9)
										{
											lv.Items[xx].SubItems[4].Tag = 9;
											lv.Items[xx].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_RESET;
											lv.Items[xx].BackColor = BG_COLOR_UNHANDLED_RESET;
                                    }
                                    }
                                }
                            }
                        }

                    }

                }
				
                // Nothing is added when the batch had no new archived alerts.
                if (x > 0)
                {
                    Array.Resize(ref lvia, x);
                    // The collected order is reversed only outside event-server mode, and
                    // event-server rows keep their batch order.
                    if (!_alertViewItem.IsEventServerVersion)
                    {
                        Array.Reverse(lvia);
                    }
					try
					{
						// A failure while adding the archived rows is swallowed, and the list
						// keeps whatever it already had.
						_viewItemUserControl.AlertDataList.Items.AddRange(lvia);
					}
					catch (Exception)
					{
					}
                    // Sorting by date only after the first pull keeps later rows in arrival order.
                    if (isInitialPull)
                    {
                        _viewItemUserControl.SortByDate();
                    }
                }
            }
        }//updateAlertDataList

        /// <summary>
        /// Plays the embedded notification sound, found by the assembly's name plus a fixed
        /// resource path; passing false does nothing, and SoundPlayer.Play returns without waiting
        /// for the sound to finish.
        /// </summary>
        public void playAkustikSignal(bool connect)
        {
            if (connect == true)
            {


				SoundPlayer audio;

				Assembly asm = Assembly.GetExecutingAssembly();
				string namespaceName = asm.GetName().Name;
				audio = new SoundPlayer(asm.GetManifestResourceStream(namespaceName + ".resource.MapContentType.notify.wav"));
				audio.Play();

			}
        }//playAkustikSignal


        #region IAlertContentHandle Events

        /// <summary>
        /// Routes an action on a single alert to its handler; handle types other than these four
        /// are ignored.
        /// </summary>
        private void handleAlertEvent(object sender, AlertHandleEvent e)
        {
            switch (e.HandleTyp)
            {
                case AlertContentType.HANDLED_EVENT:
                    handleAlertItem(e.AlertItem, e.HandleText);
                    break;
                case AlertContentType.IN_PROGRESS_EVENT:
                    keepOpenAlertItem(e.AlertItem, e.HandleText);
                    break;
                case AlertContentType.DELETE_EVENT:
                    deleteAlertItem(e.AlertItem);
                    break;
                case AlertContentType.ALERT_COMMENT_EVENT:
                    addCommentToItem(e.AlertItem);
                    break;
            }
        }//handleAlertEvent

        /// <summary>
        /// Loads the alert into the notification form with false as the second argument, whereas
        /// showAlertNotification passes true, and then shows the form.
        /// </summary>
        private void addCommentToItem(AlertOccurenceItem item)
        {
            alertNotificationBox.setMessageBox(item, false);
            alertNotificationBox.Show();
        }//addCommentToItem

        /// <summary>
        /// Applies an action to every row of the given alert types; IN_PROGRESS is passed on as
        /// UNHANDLED, which in event-server mode becomes state 4, in progress.
        /// </summary>
        private void alertTypeHandleHandler(object sender, AlertTypeHandleEvent e)
        {
            switch (e.HandleTyp)
            {
                case AlertContentType.HANDLED_EVENT:
                    setStatusToAllAlertsOfTypes(e.AlertTypeIds, AlertOccurenceItem.HANDLED);
                    break;
                case AlertContentType.IN_PROGRESS_EVENT:
                    setStatusToAllAlertsOfTypes(e.AlertTypeIds, AlertOccurenceItem.UNHANDLED);
                    break;
                case AlertContentType.DELETE_EVENT:
                    deleteAllAlertsOfTypes(e.AlertTypeIds);
                    break;
            }
        }//alertTypeHandleHandler

        /// <summary>
        /// Asks the map to show the alarm camera only when the notification form allows it: new
        /// alarms and changes from outside send "state|alarm id", and other changes send an empty
        /// payload.
        /// </summary>
        private void handleAlertCameraMonitorEvent(object sender, AlertCameraMonitorChangedEvent e)
        {


            if (alertNotificationBox.shouldShowCameraView(e.AlertItem.AlertId))
            {
					Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: handleAlertCameraMonitorEvent sendAlertAction state=MAP_SEND_SHOW_CAMERA");
					if (e.IsNew)
					{
						MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(e.AlertItem.AlertId, MAP_SEND_SHOW_CAMERA, e.AlertItem.AlertState.ToString() + "|" + e.AlertItem.AlarmIdOnEventServer.ToString().ToLower());
					}
					else
					{
						if (e.IsChangedFromExternal)
						{
							MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(e.AlertItem.AlertId, MAP_SEND_SHOW_CAMERA, e.AlertItem.AlertState.ToString() + "|" + e.AlertItem.AlarmIdOnEventServer.ToString().ToLower());
						}
						else
						{
							MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(e.AlertItem.AlertId, MAP_SEND_SHOW_CAMERA, string.Empty);
						}
					}
			}


		}//handleAlertCameraMonitorEvent

        /// <summary>
        /// In event-server mode an alert is new when no row has its alarm id. Otherwise it is new
        /// unless a row matches on group text, name and time text together, so the same name at a
        /// different time counts as new.
        /// </summary>
        private bool isNewAlert(AlertOccurenceItem alert)
        {
            if (_alertViewItem.IsEventServerVersion)
            {
                ListView lv = _viewItemUserControl.AlertDataList;
                for (int i = 0; i < lv.Items.Count; i++)
                {
                    if (lv.Items[i].SubItems[0].Tag.ToString().Equals(alert.AlarmIdOnEventServer.ToString()))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                ListView lv = _viewItemUserControl.AlertDataList;
                for (int i = 0; i < lv.Items.Count; i++)
                {
                    if (lv.Items[i].Text.ToString().Equals(alert.AlertGroup.ToString()))
                    {
                        if (lv.Items[i].SubItems[2].Text.ToString().Equals(alert.AlertName.ToString()) && lv.Items[i].SubItems[3].Text.ToString().Equals(alert.AlertTime.ToString()))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

        }//isNewAlert

        private bool allAlertsOfThisTypeHandled(AlertOccurenceItem alert)
        {
            return allAlertsOfThisTypeHandled(alert.AlertId);
        }//allAlertsOfThisTypeHandled

        /// <summary>
        /// Returns false as soon as any row of this alert type has a state label starting with
        /// "Unhandled", which covers all three event-server unhandled labels and the plain one.
        /// Handled and "From archive" rows count as handled, and a type with no rows returns true.
        /// </summary>
        private bool allAlertsOfThisTypeHandled(Guid alert)
        {
            ListView lv = _viewItemUserControl.AlertDataList;
            for (int i = 0; i < lv.Items.Count; i++)
            {
                if (lv.Items[i].Tag.ToString().Equals(alert.ToString()))
                {
                    if (lv.Items[i].SubItems[4].Text.StartsWith(ALERT_STATE_UNHANDLED))
                    {
                        return false;
                    }
                }
            }
            return true;
        }//allAlertsOfThisTypeHandled

        /// <summary>
        /// Removes the notification for the given Guid from the notification form.
        /// </summary>
        private void removeAlertNotification(Guid alert)
        {
            alertNotificationBox.removeMessageBox(alert);
        }//removeAlertNotification

        /// <summary>
        /// Tells the map that an archived alarm is still active, sending its state and alarm id.
        /// </summary>
        private void initAlertsOnMap(AlertOccurenceItem alert)
        {
            MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alert.AlertId, MAP_SEND_INITIALIZE_STATE_ACTIVE, alert.AlertState.ToString()+"|"+ alert.AlarmIdOnEventServer.ToString().ToLower());
        }//initAlertsOnMap

        /// <summary>
        /// The map message depends on the map setting, but the notification content is always
        /// updated; the form itself is shown only when its own rule allows it for this alert type.
        /// </summary>
        private void showAlertNotification(AlertOccurenceItem alert)
        {
            if (_alertViewItem.MapPluginEnabled)
            {
                MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alert.AlertId, MAP_SEND_NEW_ALARM, alert.AlertState.ToString() + "|" + alert.AlarmIdOnEventServer.ToString().ToLower());
            }
                alertNotificationBox.setMessageBox(alert, true);
                if (alertNotificationBox.shouldShowMessageBox(alert.AlertId))
                {
                    alertNotificationBox.Show();
                }
        }//showAlertNotification

        /// <summary>
        /// Finds a row by alert type and time text and returns its state label; with no matching
        /// row the alert is reported as "Unhandled".
        /// </summary>
        private string getAlertStateOf(AlertOccurenceItem alert)
        {
            ListView lv = _viewItemUserControl.AlertDataList;
            for (int i = 0; i < lv.Items.Count; i++)
            {
                if (lv.Items[i].Tag.ToString().Equals(alert.AlertId.ToString()))
                {
                    if (lv.Items[i].SubItems[3].Text.ToString().Equals(alert.AlertTime.ToString()))
                    {
                        return lv.Items[i].SubItems[4].Text;
                    }
                }
            }
            return ALERT_STATE_UNHANDLED;
        }//getAlertStateOf

        /// <summary>
        /// Sends a playback request to the map with the alert's details and its current state label
        /// from the list.
        /// </summary>
        private void playAlertEvent(object sender, AlertPlayEvent alertPlayEvent)
        {
                MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertPlaybackAction(alertPlayEvent.IsBrowsePlayback, alertPlayEvent.AlertItem.AlertId, alertPlayEvent.AlertItem.AlertGroup, alertPlayEvent.AlertItem.AlertName, alertPlayEvent.AlertItem.AlertTime, alertPlayEvent.AlertItem.AlertPriority, getAlertStateOf(alertPlayEvent.AlertItem));
        }//playAlertEvent


        /// <summary>
        /// Removes only the first row matching both type and time text; the row is gone before the
        /// "all handled" test, so it no longer counts as unhandled.
        /// </summary>
        private void deleteAlertItem(AlertOccurenceItem alert)
        {
            ListView lv = _viewItemUserControl.AlertDataList;
            for (int i = 0; i < lv.Items.Count; i++)
            {
                if (lv.Items[i].Tag.ToString().Equals(alert.AlertId.ToString()))
                {
                    if (lv.Items[i].SubItems[3].Text.ToString().Equals(alert.AlertTime.ToString()))
                    {
                        lv.Items[i].Remove();
                        if (_alertViewItem.MapPluginEnabled)
                        {
                            if (allAlertsOfThisTypeHandled(alert))
                            {
                                MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alert.AlertId, MAP_SEND_HANDLE_ALL, alert.AlertState.ToString() + "|" + alert.AlarmIdOnEventServer.ToString().ToLower());
                            }
                        }
                        break;
                    }
                }
            }
        }//deleteAlertItem

        /// <summary>
        /// Rows are collected first and removed afterwards, because removing while indexing forward
        /// would skip the row that moves into the freed slot.
        /// </summary>
        private void deleteAllAlertsOfTypes(List<Guid> alertsToDeleteList)
        {
            ListView lv = _viewItemUserControl.AlertDataList;
            List<Guid[]> affectedAlerts = new List<Guid[]>();

            List<ListViewItem> lvisToRemove = new List<ListViewItem>();

            for (int i = 0; i < lv.Items.Count; i++)
            {
                foreach (Guid alertToDelete in alertsToDeleteList)
                {
                    if (lv.Items[i].Tag.ToString().Equals(alertToDelete.ToString()))
                    {
                        lvisToRemove.Add(lv.Items[i]);
                        // Each removed row records its type and its alarm id; the alarm id tag
                        // must parse as a Guid or the whole call throws.
                        affectedAlerts.Add(new Guid[] { alertToDelete, new Guid(lv.Items[i].SubItems[0].Tag.ToString()) });
                    }
                }
            }
            for (int i = 0; i < lvisToRemove.Count; i++)
            {
                lv.Items.Remove(lvisToRemove[i]);
            }

            // After removal no rows of these types remain, so with the map enabled each removed
            // row sends MAP_SEND_HANDLE_ALL with "0|<alarm id>"; two removed rows of one type send
            // two messages.
            foreach (Guid[] alertTypeId in affectedAlerts)
            {
                if (_alertViewItem.MapPluginEnabled)
                {
                    if (allAlertsOfThisTypeHandled(alertTypeId[0]))
                    {
                        MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId[0], MAP_SEND_HANDLE_ALL, MAP_SEND_HANDLE_ALL.ToString() + "|" + alertTypeId[1].ToString().ToLower());
                    }
                }
            }
        }//deleteAllAlertsOfTypes

        /// <summary>
        /// Signature matches setStatusToAllAlertsOfTypesAsync, so the worker can hand the same call
        /// to the UI thread through Invoke.
        /// </summary>
        private delegate void setStatusToAllAlertsOfTypesDelegate(List<Guid> alertsToSetStateList, int alertState);

        /// <summary>
        /// set new state to an alert item
        /// </summary>
        /// <param name="alertsToSetStateList"></param>
        /// <param name="alertState">0=Handled, 1=Waiting and Alias unhandled but in progress</param>
        /// <returns></returns>
        private bool setStatusToAllAlertsOfTypes(List<Guid> alertsToSetStateList, int alertState)
        {
            // Starts a new thread for the update and returns true once it has started; false comes
            // only from an exception while creating or starting it.
            try
            {
                Thread t = new Thread(() => setStatusToAllAlertsOfTypesAsync(alertsToSetStateList, alertState));
                t.Start();
            }
            catch(Exception e)
            {
                return false;
            }

			return true;
        }//setStatusToAllAlertsOfTypes

        private void setStatusToAllAlertsOfTypesAsync(List<Guid> alertsToSetStateList, int alertState)
        {
			// Skips the work after the application close event has fired.
			if(!isClosing)
            {

				// Called from the worker thread, InvokeRequired is true, so the same method runs
				// again on the UI thread while the worker waits for it to finish.
				if (_viewItemUserControl.InvokeRequired)
				{
					setStatusToAllAlertsOfTypesDelegate d = new setStatusToAllAlertsOfTypesDelegate(setStatusToAllAlertsOfTypesAsync);
					_viewItemUserControl.Invoke(d, new object[] { alertsToSetStateList, alertState });
				}
				else
				{

					List<Guid[]> affectedAlerts = new List<Guid[]>();
					ListView lv = _viewItemUserControl.AlertDataList;
					for (int i = 0; i < lv.Items.Count; i++)
					{
						foreach (Guid alertToSetState in alertsToSetStateList)
						{
							if (lv.Items[i].Tag.ToString().Equals(alertToSetState.ToString()))
							{
								// Every fifth row index that matches lets the UI process pending
								// messages, keeping it responsive during long runs; the index
								// counts rows, not matches.
								if (i % 5 == 0)
								{
									Application.DoEvents();
								}
								if (alertState == AlertOccurenceItem.UNHANDLED)
								{
									if (_alertViewItem.IsEventServerVersion)
									{
										// Locks the ListView object itself, not the manager lock
										// that the puller handlers take.
										lock (_viewItemUserControl.AlertDataList)
										{
											lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS;
											lv.Items[i].BackColor = BG_COLOR_UNHANDLED_PROGRESS;
											Guid AlarmId = new Guid(lv.Items[i].SubItems[0].Tag.ToString());
											affectedAlerts.Add(new Guid[] { alertToSetState, AlarmId });
											// State 4 is the in-progress state; the row tag is set
											// before the server update, so a later puller report
											// of 4 is not seen as a change.
											int TARGET_STATE_UNHANDLED_INPROGRESS = 4;
											lv.Items[i].SubItems[4].Tag = TARGET_STATE_UNHANDLED_INPROGRESS;
											AlertPullerMultiServer.Instance.updateAlertOnEventServer(AlarmId, lv.Items[i].SubItems[1].Tag as ServerId, TARGET_STATE_UNHANDLED_INPROGRESS, "Ignored from SmartAlarm!\n--> Multiple alarms handled");
										}
									}
									else
									{
										// Outside event-server mode only the label and colour
										// change and nothing is sent to a server.
										lv.Items[i].SubItems[4].Text = ALERT_STATE_UNHANDLED;
										lv.Items[i].BackColor = Color.FromArgb(255, 150, 150);
									}
								}
								else if (alertState == AlertOccurenceItem.HANDLED)
								{
									if (_alertViewItem.IsEventServerVersion)
									{
										lock (_viewItemUserControl.AlertDataList)
										{
											lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_HANDLED;
											lv.Items[i].BackColor = BG_COLOR_HANDLED;
											Guid AlarmId = new Guid(lv.Items[i].SubItems[0].Tag.ToString());
											affectedAlerts.Add(new Guid[] { alertToSetState, AlarmId });
											int TARGET_STATE_HANDLED = 11;
											lv.Items[i].SubItems[4].Tag = TARGET_STATE_HANDLED;
											AlertPullerMultiServer.Instance.updateAlertOnEventServer(AlarmId, lv.Items[i].SubItems[1].Tag as ServerId, TARGET_STATE_HANDLED, "Handled from SmartAlarm!\n--> Multiple alarms handled");
										}
									}
									else
									{
										lv.Items[i].SubItems[4].Text = ALERT_STATE_HANDLED;
										lv.Items[i].BackColor = Color.FromArgb(150, 255, 150);
									}
								}
							}
						}
					}
					// Each affected row is reported to the map: "handle all" once its type is
					// fully handled, otherwise a refresh as still active.
					foreach (Guid[] alertTypeId in affectedAlerts)
					{
						if (_alertViewItem.MapPluginEnabled)
						{
							// Tested after every row has been updated, so the result reflects the
							// whole batch.
							if (allAlertsOfThisTypeHandled(alertTypeId[0]))
							{
								MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId[0], MAP_SEND_HANDLE_ALL, alertState.ToString() + "|" + alertTypeId[1].ToString().ToLower());
							}
							else
							{
								MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alertTypeId[0], MAP_SEND_NEW_ALARM, alertState.ToString() + "|" + alertTypeId[1].ToString().ToLower());
							}
						}
					}
				}



			}

		}//setStatusToAllAlertsOfTypesAsync

        /// <summary>
        /// Set the state of an alert to be In progress but not handled or cleared if not on an event-server.
        /// </summary>
        /// <param name="alert">The alert to modify</param>
        /// <param name="text">the text to embed in the external event server comment</param>
        private void keepOpenAlertItem(AlertOccurenceItem alert, string text)
        {
            // Acts only in event-server mode: the first row with the alarm id is set to state 4,
            // the operator's text goes to the event server as a comment, and the map gets
            // MAP_SEND_NEW_ALARM with "4|<alarm id>".
            if (_alertViewItem.IsEventServerVersion)
            {
                ListView lv = _viewItemUserControl.AlertDataList;
                for (int i = 0; i < lv.Items.Count; i++)
                {
                    if (lv.Items[i].SubItems[0].Tag.ToString().Equals(alert.AlarmIdOnEventServer.ToString()))
                    {
                        Guid AlarmId = new Guid(lv.Items[i].SubItems[0].Tag.ToString());
                        lock (_viewItemUserControl.AlertDataList)
                        {
                            lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_UNHANDLED_PROGRESS;
                            lv.Items[i].BackColor = BG_COLOR_UNHANDLED_PROGRESS;
                            int TARGET_STATE_UNHANDLED_INPROGRESS = 4;
                            lv.Items[i].SubItems[4].Tag = TARGET_STATE_UNHANDLED_INPROGRESS;
                            AlertPullerMultiServer.Instance.updateAlertOnEventServer(AlarmId, lv.Items[i].SubItems[1].Tag as ServerId, TARGET_STATE_UNHANDLED_INPROGRESS, text);
                        }
                        if (_alertViewItem.MapPluginEnabled)
                        {
                            MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alert.AlertId, MAP_SEND_NEW_ALARM, 4.ToString() + "|" + AlarmId.ToString().ToLower());
                        }

                        break;
                    }
                }
            }
        }//keepOpenAlertItem


        /// <summary>
        /// Set the state of an alert on the SmartAlarm and if there are only one alert of this type clear the map alarmIcon if this option are enabled
        /// </summary>
        /// <param name="alert">the alert item to modify</param>
        /// <param name="text">the text to embed in the external event server comment</param>
        private void handleAlertItem(AlertOccurenceItem alert, string text)
        {
            // In event-server mode the first row with the alarm id becomes state 11 and the
            // operator's text is sent to the event server. With the map enabled,
            // MAP_SEND_HANDLE_ALL is sent when no row of the type is still unhandled; otherwise
            // MAP_SEND_RESTORE_ALARMVIEW when the notification form counts exactly one alert.
            if (_alertViewItem.IsEventServerVersion)
            {
				Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: handleAlertItem " +alert.AlertId.ToString() + " " + alert.AlertState.ToString());
				ListView lv = _viewItemUserControl.AlertDataList;
                for (int i = 0; i < lv.Items.Count; i++)
                {
                    if (lv.Items[i].SubItems[0].Tag.ToString().Equals(alert.AlarmIdOnEventServer.ToString()))
                    {

                        Guid AlarmId = new Guid(lv.Items[i].SubItems[0].Tag.ToString());
                        lock (_viewItemUserControl.AlertDataList)
                        {

                            lv.Items[i].SubItems[4].Text = EVENT_SERVER_ALERT_STATE_HANDLED;
                            lv.Items[i].BackColor = BG_COLOR_HANDLED;
                            int TARGET_STATE_HANDLED = 11;
                            lv.Items[i].SubItems[4].Tag = TARGET_STATE_HANDLED;
                            AlertPullerMultiServer.Instance.updateAlertOnEventServer(AlarmId, lv.Items[i].SubItems[1].Tag as ServerId, TARGET_STATE_HANDLED, text);
                        }
                        if (_alertViewItem.MapPluginEnabled)
                        {
                            if (allAlertsOfThisTypeHandled(alert))
                            {
                                Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: handleAlertItem MAP_SEND_HANDLE_ALL");
                                MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alert.AlertId, MAP_SEND_HANDLE_ALL, 11.ToString() + "|" + AlarmId.ToString().ToLower());
                            }
                            else if (alertNotificationBox.AcutalAlerts == 1)
                            {
                                Logging.Logging.Instance.printOut("ControlRoomAlertViewItemManager: handleAlertItem MAP_SEND_RESTORE_ALARMVIEW");
                                MIPPlugin.SmartControlRoom.MapAction.AlertMessages.sendAlertAction(alert.AlertId, MAP_SEND_RESTORE_ALARMVIEW, 11.ToString() + "|" + AlarmId.ToString().ToLower());
                            }
                        }
                        break;
                    }
                }
            }
        }//handleAlertItem
        #endregion


    }
}
