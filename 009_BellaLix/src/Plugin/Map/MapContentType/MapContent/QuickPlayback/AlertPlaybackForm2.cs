/*
 * Shows a single playback window for an alert: recorded video from several cameras, a timeline and
 * the alert's details, with a time range that can be exported. Callers get the form from
 * getInstance, then call setPlaybackParameters to build the viewers, timeline and labels, and then
 * showControls to connect the viewers, jump to the alert time and set the selection. The timeline
 * selection and the two time pickers are kept in step both ways. Picker edits write into the
 * timeline, and time messages from this form's playback controller copy the timeline back into the
 * pickers. Export queues a background job for the selected range and reports its progress on the
 * UI thread, and disposing the form releases the controller, viewers and message receiver.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;
using System.Web.Services.Protocols;
using System.Collections.ObjectModel;

using VideoOS.Platform;
using VideoOS.Platform.Client;

using VideoOS.Platform.Login;
using VideoOS.Platform.Messaging;

using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export;
using BellaLix.Plugin.Map.MapContentType.MapItems;

namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback
{
	public class AlertPlaybackForm2 : System.Windows.Forms.Form
	{
		
		/// <summary>
		/// Viewers built in setPlaybackParameters, laid out by _videoControl, connected in
		/// showControls and disposed in closeForm.
		/// </summary>
		private List<System.Windows.Forms.Control> viewerList = new List<System.Windows.Forms.Control>();
		/// <summary>
		/// Camera identities passed to the timeline in showControls so it can show their
		/// recordings.
		/// </summary>
		private List<FQID> cameraFQIDs = new List<FQID>();
		/// <summary>
		/// Camera items that become the export job's items.
		/// </summary>
		private List<Item> _cameraItems = new List<Item>();

		private DateTime gotoTime; // The local time the image viewer was positioned at the time of creation
		
		private AlertOccurenceItem _alert;
		/// <summary>
		/// Seconds of selection before and after the alert time; these defaults apply until
		/// setPlaybackParameters replaces them.
		/// </summary>
		private int beforeTime = 120, afterTime = 60;
		private VideoControl _videoControl;

		private PlaybackUserControl _playbackUserControl;

		/// <summary>
		/// Playback controller shared by every viewer and the timeline; it is also the only sender
		/// whose time messages are acted on.
		/// </summary>
		private FQID _playbackFQID;

		private List<Guid> _cameraIds;
        /// <summary>
        /// Token from RegisterReceiver, kept so closeForm can unregister the same receiver.
        /// </summary>
        private object messageReceiverObject;

        /// <summary>
        /// The one shared form, created lazily by getInstance.
        /// </summary>
        private static AlertPlaybackForm2 alertPlaybackForm;

		#region Private delegates and Methods

		/// <summary>
		/// Replaces the designer's default texts with resource strings; the constructor calls it
		/// once.
		/// </summary>
		void updateCulture()
		{
			
			alarmDetailsGroup.Text = AlertPlaybackControlRessources.AlertDetailsGrp;
			groupLabel.Text = AlertPlaybackControlRessources.GroupLbl;
			nameLabel.Text = AlertPlaybackControlRessources.NameLbl;
			priorityLabel.Text = AlertPlaybackControlRessources.PriorityLbl;
			dateTimeLabel.Text = AlertPlaybackControlRessources.DateLbl;
			stateLabel.Text = AlertPlaybackControlRessources.StateLbl;

			fromLabel.Text = AlertPlaybackControlRessources.FromLbl;
			toLabel.Text = AlertPlaybackControlRessources.ToLbl;

			exportBtn.Text = AlertPlaybackControlRessources.ExportBtn;
		}

		#endregion


        /// <summary>
        /// Private so that instances come only from getInstance.
        /// </summary>
        private AlertPlaybackForm2()
		{

			InitializeComponent();
			updateCulture();
		
		}

        /// <summary>
        /// Creates the form on the first call and returns that same object on every later call.
        /// </summary>
        public static AlertPlaybackForm2 getInstance()
        
        {
            if (AlertPlaybackForm2.alertPlaybackForm == null) 
            {
                AlertPlaybackForm2.alertPlaybackForm = new AlertPlaybackForm2();
            }

            return AlertPlaybackForm2.alertPlaybackForm;        
        }

		/// <summary>
		/// Prepares the form for one alert; showControls must follow, because it relies on the
		/// controller and viewers made here.
		/// </summary>
		internal void setPlaybackParameters(List<Guid> cameras, AlertOccurenceItem alert, string alertState, int secondsBefore, int secondsAfter)
		{
			// The progress display is reset and hidden until an export is started.
			_LblProgress.Text = ExportControlRessources.nExportStatus;
			progressBar.Value = 0;

			_LblProgress.Visible = false;
			progressBar.Visible = false;

			
			beforeTime = secondsBefore;
			afterTime = secondsAfter;
			_cameraIds = cameras;
			_alert = alert;
		
			
			gotoTime = _alert.AlertTime;
			
#region Public MIP playback user control

			// The timeline control is created and docked once per form and reused for later
			// alerts.
			if (_playbackUserControl == null)
			{
				_playbackUserControl = VideoOS.Platform.Client.ClientControl.Instance.GeneratePlaybackUserControl(null);

				_PanelTimeLine.Controls.Add(_playbackUserControl);
				
				
				_playbackUserControl.Dock = DockStyle.Fill;


                _playbackUserControl.ShowTallUserControl = true;
				

				
				
				_playbackUserControl.ShowTimeSpanControl = true;
			}
#endregion

			// Create a video feed pane to hold and dispaly the cameras
            if (_videoControl == null) {
                _videoControl = new VideoControl();
                _videoControl.Dock = DockStyle.Fill; // Fill the entire parent window
                _PanelVideo.Controls.Add(_videoControl);
            }

			// A new playback controller is generated on each call; the timeline and, in
			// showControls, the viewers are bound to it.
			_playbackFQID = ClientControl.Instance.GeneratePlaybackController();
			
			// Set video
			_playbackUserControl.Init(_playbackFQID);

			VideoOS.Platform.Client.ClientControl.Instance.RegisterUIControlForAutoTheming(this);


			// The lists are emptied so that they describe only this call's cameras.
			viewerList.Clear();
			_cameraItems.Clear();
			cameraFQIDs.Clear();

            // Each viewer is added to viewerList before its camera item is looked up. If the
            // lookup throws, the exception is swallowed, and that viewer stays in viewerList
            // without a matching entry in _cameraItems or cameraFQIDs.
            for (int i = 0; i < _cameraIds.Count; i++)
            {
                try
                {
                    ImageViewerControl cameraControl = VideoOS.Platform.Client.ClientControl.Instance.GenerateImageViewerControl(null);
                    cameraControl.Dock = DockStyle.Fill;
                    cameraControl.EnableDigitalZoom = true;
                    cameraControl.EnableMousePtzEmbeddedHandler = true;
                    cameraControl.EnableMouseControlledPtz = true;
                    cameraControl.EnableScrollWheel = true;
                    cameraControl.ClickEvent += new System.EventHandler(this._imageViewerControl_Click);
                    cameraControl.DoubleClickEvent += new EventHandler(this._imageViewerControl_DoubleClick);

                    viewerList.Add(cameraControl);

                    Item cameraItem = Configuration.Instance.GetItem(_cameraIds[i], VideoOS.Platform.Kind.Camera);
                    cameraControl.CameraFQID = cameraItem.FQID;
                    _cameraItems.Add(cameraItem);
                    cameraFQIDs.Add(cameraItem.FQID);
                }
                catch (Exception)
                {

                }
            }



			// VideoControl takes the viewers and arranges them inside _PanelVideo.
			_videoControl.addControlList(viewerList);
            _videoControl.reorderViewers();

			groupText.Text = alert.AlertGroup;
			nameText.Text = alert.AlertName;
			// A null priority is shown as an empty label.
			priorityText.Text = alert.AlertPriority != null ? alert.AlertPriority : "";
			dateText.Text = alert.AlertTime.ToString();
			
            stateText.Text = alertState;
		}

		
		/// <summary>
		/// Binds every viewer to the controller before Initialize and Connect. If viewerList is
		/// empty, viewerList[0] throws.
		/// </summary>
		internal void showControls()
		{
			foreach (Control imageViewerControl in viewerList)
			{
				((imageViewerControl as ImageViewerControl)).PlaybackControllerFQID = _playbackFQID;
				((imageViewerControl as ImageViewerControl)).Initialize();
				((imageViewerControl as ImageViewerControl)).Connect();
			}
            
			((viewerList[0] as ImageViewerControl)).Selected = true;
			

			_playbackUserControl.SetCameras(cameraFQIDs);
			// The timeline shows a 20-minute span.
			_playbackUserControl.TimeSpan = new TimeSpan(0, 20, 0);
			
			// Sends a Goto command to this form's controller only, so playback jumps to the alert
			// time.
			PlaybackCommandData data = new PlaybackCommandData();
			data.Command = @"Goto";
			data.DateTime = _alert.AlertTime;
			EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.SmartClient.PlaybackCommand, data), _playbackFQID);

			// Example: an alert at 10:00:00 with 120 seconds before and 60 after gives a selection
			// from 09:58:00 to 10:01:00. The UTC round trip returns a Local-kind value; a Utc
			// alert time is shifted to local time.
			DateTime selectionFrom = _alert.AlertTime.AddSeconds(-beforeTime).ToUniversalTime().ToLocalTime();
			DateTime selectionTo = _alert.AlertTime.AddSeconds(afterTime).ToUniversalTime().ToLocalTime();

			_playbackUserControl.SelectionFromTime = selectionFrom;
			// The picker handlers are attached here, so each assignment also runs its ValueChanged
			// handler, which writes the value back into the timeline.
			exBeginTime.Value = _playbackUserControl.SelectionFromTime.ToLocalTime();
			_playbackUserControl.SelectionToTime = selectionTo;
			exEndTime.Value = _playbackUserControl.SelectionToTime.ToLocalTime();



            // The null filter delivers every message, and messageReceiver picks out the ones it
            // needs.
            messageReceiverObject = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(messageReceiver), null);
		}

		delegate object MessageReceiverDelegate(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender);
		/// <summary>
		/// Re-enters itself on the UI thread with a blocking Invoke. It reacts only to current-time
		/// indications sent by this form's controller and always returns null.
		/// </summary>
		private object messageReceiver(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
		{
			if (this.InvokeRequired)
			{
				return this.Invoke(new MessageReceiverDelegate(messageReceiver), new object[] { message, dest, sender });
			}

			if (message.MessageId == MessageId.SmartClient.PlaybackCurrentTimeIndication)
			{
				if (sender == _playbackFQID)
					updateSelection();
			}

			return null;
		}

		/// <summary>
		/// The handlers are detached while the pickers are written, so the copy does not feed back
		/// into the timeline or trigger the 2-minute correction.
		/// </summary>
		private void updateSelection()
		{
			exBeginTime.ValueChanged -= new EventHandler(exBeginTime_ValueChanged);
			exEndTime.ValueChanged -= new EventHandler(exEndTime_ValueChanged);

			exBeginTime.Value = _playbackUserControl.SelectionFromTime.ToLocalTime();
			exEndTime.Value = _playbackUserControl.SelectionToTime.ToLocalTime();

			exBeginTime.ValueChanged += new EventHandler(exBeginTime_ValueChanged);
			exEndTime.ValueChanged += new EventHandler(exEndTime_ValueChanged);
		}

		delegate void StringMethod(string s, int p);
		/// <summary>
		/// Calls from other threads are posted with BeginInvoke and return at once. The percent
		/// becomes progressBar.Value, which must lie between the bar's Minimum and Maximum (0 to
		/// 100 by default).
		/// </summary>
		internal void ShowStatus(string status, int percent)
		{
			if (this.InvokeRequired)
				this.BeginInvoke(new StringMethod(ShowStatus), new object[] { status, percent });
			else
			{
				// For example, status "Exporting" with 45 shows "Exporting 45 %".
				_LblProgress.Text = status + " " + percent.ToString() + " %";
				progressBar.Value = percent;
			}
		}

		

		#region Export in main form

		
		/// <summary>
		/// Each click queues a further job for the current selection. CreateDirectory does nothing
		/// if the folder already exists.
		/// </summary>
		private void exportBtn_Click(object sender, EventArgs e)
		{
		
			_LblProgress.Visible = true;
			progressBar.Visible = true;


            string path = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\Smart Alarm Export";
			System.IO.Directory.CreateDirectory(path);
            
			ExportJob job = new ExportJob();
			job.Items = _cameraItems;
			// "HH" is the 24-hour clock, so 03:15 and 15:15 give "03.15" and "15.15" in the name.
			job.ExportName = _alert.AlertTime.ToString("yyyy-MM-dd_HH.mm") + "_A_" + _alert.AlertName;
			job.StartTime = _playbackUserControl.SelectionFromTime;
			job.EndTime = _playbackUserControl.SelectionToTime;
			job.Path = path; //Path to export destination,
			job.includePlayer = true;
			job.AVIexport = false;
			

			// Event Handling for updates about export progress status to be used in progressbar or similar...
			job.progressEventHandler += new ExportProgressEventHandler(job_progressEventHandler);

			ExportBackgroundPlugin.Instance().AddJob(job);
		}

		
		delegate void mediaExporter_ProgressEventHandler_Delegate(object sender, ExportProgressEvent e);
		/// <summary>
		/// Runs on the export's thread and re-posts itself to the UI thread; exceptions from
		/// BeginInvoke are ignored.
		/// </summary>
		void job_progressEventHandler(object sender, ExportProgressEvent e)
		{
			if (this.InvokeRequired)
			{
				try
				{
					 mediaExporter_ProgressEventHandler_Delegate d = new mediaExporter_ProgressEventHandler_Delegate(job_progressEventHandler);

					
					this.BeginInvoke(d, new object[] { sender, e });
				}
				catch (Exception)
				{
				}
			}
			else
			{
				// After an error or at 100% the handler detaches itself, so a finished job sends
				// no more updates to this form.
				if (e.ErrorCode || e.Progress >= 100)
				{
					

					(sender as ExportJob).progressEventHandler -= new ExportProgressEventHandler(job_progressEventHandler);
				}
				

				// A negative progress that comes with an error is shown as 0 %. A negative
				// progress without an error matches no branch and shows nothing.
				if (e.ErrorCode)
				{
					// visa error i progress bar
					ShowStatus(e.ErrorMessage, Math.Max(0, e.Progress));
				}
				else if (e.Progress >= 0 && e.Progress < 100)
				{
					// Visa progress i progress bar
					ShowStatus(e.Message, e.Progress);
				}
				else if (e.Progress >= 100)
				{
					// visa done i progress bar
					ShowStatus(e.Message, e.Progress);
				}
			}
		}

		#endregion



		#region ImageViewerMouseEvents

		/// <summary>
		/// Asks the controller for the current playback time and uses the first reply as the start.
		/// If the end is not after the start, the end moves to start plus 2 minutes. Example: a
		/// start of 10:05 with an end of 10:03 gives an end of 10:07. Any exception, such as no
		/// reply or a non-DateTime reply, ends the handler silently.
		/// </summary>
		private void _BtnSetStartTime_Click(object sender, EventArgs e)
		{
			try
			{
				
				Collection<object> data = EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.SmartClient.GetCurrentPlaybackTimeRequest), _playbackFQID);
				
				_playbackUserControl.SelectionFromTime = (DateTime)data[0];
				exBeginTime.Value = _playbackUserControl.SelectionFromTime.ToLocalTime();

				if (_playbackUserControl.SelectionToTime <= _playbackUserControl.SelectionFromTime)
				{
					_playbackUserControl.SelectionToTime = _playbackUserControl.SelectionFromTime.AddMinutes(2);
					exEndTime.Value = _playbackUserControl.SelectionToTime.ToLocalTime();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Mirror of the start button: if the new end is not after the start, the start moves to
		/// end minus 2 minutes. Example: an end of 09:50 with a start of 09:55 gives a start of
		/// 09:48.
		/// </summary>
		private void _BtnSetEndTime_Click(object sender, EventArgs e)
		{
			try
			{
				// Update local time in selection panel
				Collection<object> data = EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.SmartClient.GetCurrentPlaybackTimeRequest), _playbackFQID);

				_playbackUserControl.SelectionToTime = (DateTime)data[0];
				exEndTime.Value = _playbackUserControl.SelectionToTime.ToLocalTime();

				if (_playbackUserControl.SelectionToTime <= _playbackUserControl.SelectionFromTime)
				{
					_playbackUserControl.SelectionFromTime = _playbackUserControl.SelectionToTime.AddMinutes(-2);
					exBeginTime.Value = _playbackUserControl.SelectionFromTime.ToLocalTime();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Writes a picker edit into the timeline start and keeps the end at least 2 minutes later
		/// when the range would be empty or reversed.
		/// </summary>
		private void exBeginTime_ValueChanged(object sender, EventArgs e)
		{
			_playbackUserControl.SelectionFromTime = exBeginTime.Value;

			if (_playbackUserControl.SelectionToTime <= _playbackUserControl.SelectionFromTime)
			{
				_playbackUserControl.SelectionToTime = _playbackUserControl.SelectionFromTime.AddMinutes(2);
				exEndTime.Value = _playbackUserControl.SelectionToTime.ToLocalTime();
			}
		}

		/// <summary>
		/// Writes a picker edit into the timeline end and moves the start to 2 minutes earlier when
		/// the range would be empty or reversed.
		/// </summary>
		private void exEndTime_ValueChanged(object sender, EventArgs e)
		{
			_playbackUserControl.SelectionToTime = exEndTime.Value;
			
			if (_playbackUserControl.SelectionToTime <= _playbackUserControl.SelectionFromTime)
			{
				_playbackUserControl.SelectionFromTime = _playbackUserControl.SelectionToTime.AddMinutes(-2);
				exBeginTime.Value = _playbackUserControl.SelectionFromTime.ToLocalTime();
			}
		}

		/// <summary>
		/// Toggles the viewer's parent between filling the video area and its own layout. When it
		/// fills, it is brought to the front so it covers the other viewers.
		/// </summary>
		private void _imageViewerControl_DoubleClick(object sender, EventArgs e)
		{
			if ((sender as ImageViewerControl).Parent.Dock == DockStyle.Fill)
			{
				(sender as ImageViewerControl).Parent.Dock = DockStyle.None;
			}
			else
			{
				(sender as ImageViewerControl).Parent.Dock = DockStyle.Fill;
				(sender as ImageViewerControl).Parent.BringToFront();
			}
		}
		private void _imageViewerControl_Click(object sender, EventArgs e)
		{
			(sender as ImageViewerControl).Selected = true;
		}

		/// <summary>
		/// Resize can fire before setPlaybackParameters has created _videoControl, hence the null
		/// check.
		/// </summary>
		private void AlertPlaybackForm2_Resize(object sender, EventArgs e)
		{
			if (_videoControl != null) {
				_videoControl.reorderViewers();
			}
		}
		#endregion

        /// <summary>
        /// Releases the timeline and controller first, then detaches, disconnects, closes and
        /// disposes each viewer, then unregisters the receiver and hides the form.
        /// </summary>
        private void closeForm()
        {
            // Release
            if (_playbackUserControl != null) _playbackUserControl.Close();
            ClientControl.Instance.ReleasePlaybackController(_playbackFQID);

            // Disconnect from cameras
            for (int i = 0; i < viewerList.Count; i++)
            {
                ((viewerList[i] as ImageViewerControl)).ClickEvent -= new EventHandler(_imageViewerControl_Click);
                ((viewerList[i] as ImageViewerControl)).DoubleClickEvent -= new EventHandler(_imageViewerControl_DoubleClick);

                ((viewerList[i] as ImageViewerControl)).Disconnect();
                ((viewerList[i] as ImageViewerControl)).Close();
                ((viewerList[i] as ImageViewerControl)).Dispose();
                viewerList[i] = null;
            }

            // The receiver is registered only in showControls, so it is null if showControls never
            // ran.
            if (messageReceiverObject != null)
            {
                EnvironmentManager.Instance.UnRegisterReceiver(messageReceiverObject);
            }

            this.Visible = false;
        }

		/// <summary>
		/// Disposing the form runs closeForm's release sequence.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            closeForm();
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox alarmDetailsGroup;
		/// <summary>
		/// Hosts the VideoControl that lays out the viewers.
		/// </summary>
		private System.Windows.Forms.Panel _PanelVideo;
		/// <summary>
		/// Hosts the timeline control created in setPlaybackParameters.
		/// </summary>
		private System.Windows.Forms.Panel _PanelTimeLine;
		private System.Windows.Forms.Label _LblProgress;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button _BtnSetEndTime;
		private System.Windows.Forms.Button exportBtn;
		private System.Windows.Forms.Button _BtnSetStartTime;
		/// <summary>
		/// The start and end pickers mirror the timeline selection and are the range shown to the
		/// user.
		/// </summary>
		private System.Windows.Forms.DateTimePicker exBeginTime;
		private System.Windows.Forms.DateTimePicker exEndTime;
		private System.Windows.Forms.Label toLabel;
		private System.Windows.Forms.Label fromLabel;
		private System.Windows.Forms.Label stateText;
		private System.Windows.Forms.Label dateText;
		private System.Windows.Forms.Label groupText;
		private System.Windows.Forms.Label nameText;
		private System.Windows.Forms.Label priorityText;
		private System.Windows.Forms.Label stateLabel;
		private System.Windows.Forms.Label dateTimeLabel;
		private System.Windows.Forms.Label priorityLabel;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label groupLabel;
		/// <summary>
		/// Holds the alert detail labels and the export progress display.
		/// </summary>
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.alarmDetailsGroup = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this._LblProgress = new System.Windows.Forms.Label();
			this.groupLabel = new System.Windows.Forms.Label();
			this.stateText = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.dateText = new System.Windows.Forms.Label();
			this.priorityLabel = new System.Windows.Forms.Label();
			this.groupText = new System.Windows.Forms.Label();
			this.dateTimeLabel = new System.Windows.Forms.Label();
			this.nameText = new System.Windows.Forms.Label();
			this.stateLabel = new System.Windows.Forms.Label();
			this.priorityText = new System.Windows.Forms.Label();
			this._BtnSetEndTime = new System.Windows.Forms.Button();
			this.exportBtn = new System.Windows.Forms.Button();
			this._BtnSetStartTime = new System.Windows.Forms.Button();
			this.exBeginTime = new System.Windows.Forms.DateTimePicker();
			this.exEndTime = new System.Windows.Forms.DateTimePicker();
			this.toLabel = new System.Windows.Forms.Label();
			this.fromLabel = new System.Windows.Forms.Label();
			this._PanelVideo = new System.Windows.Forms.Panel();
			this._PanelTimeLine = new System.Windows.Forms.Panel();
			this.alarmDetailsGroup.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// alarmDetailsGroup
			// 
			this.alarmDetailsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.alarmDetailsGroup.BackColor = System.Drawing.Color.Transparent;
			this.alarmDetailsGroup.Controls.Add(this.panel1);
			this.alarmDetailsGroup.Controls.Add(this._BtnSetEndTime);
			this.alarmDetailsGroup.Controls.Add(this.exportBtn);
			this.alarmDetailsGroup.Controls.Add(this._BtnSetStartTime);
			this.alarmDetailsGroup.Controls.Add(this.exBeginTime);
			this.alarmDetailsGroup.Controls.Add(this.exEndTime);
			this.alarmDetailsGroup.Controls.Add(this.toLabel);
			this.alarmDetailsGroup.Controls.Add(this.fromLabel);
			this.alarmDetailsGroup.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.alarmDetailsGroup.ForeColor = System.Drawing.Color.Black;
			this.alarmDetailsGroup.Location = new System.Drawing.Point(6, 12);
			this.alarmDetailsGroup.Name = "alarmDetailsGroup";
			this.alarmDetailsGroup.Size = new System.Drawing.Size(833, 104);
			this.alarmDetailsGroup.TabIndex = 5;
			this.alarmDetailsGroup.TabStop = false;
			this.alarmDetailsGroup.Text = " Details: ";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.progressBar);
			this.panel1.Controls.Add(this._LblProgress);
			this.panel1.Controls.Add(this.groupLabel);
			this.panel1.Controls.Add(this.stateText);
			this.panel1.Controls.Add(this.nameLabel);
			this.panel1.Controls.Add(this.dateText);
			this.panel1.Controls.Add(this.priorityLabel);
			this.panel1.Controls.Add(this.groupText);
			this.panel1.Controls.Add(this.dateTimeLabel);
			this.panel1.Controls.Add(this.nameText);
			this.panel1.Controls.Add(this.stateLabel);
			this.panel1.Controls.Add(this.priorityText);
			this.panel1.Location = new System.Drawing.Point(6, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(616, 79);
			this.panel1.TabIndex = 21;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(445, 8);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(156, 13);
			this.progressBar.Step = 2;
			this.progressBar.TabIndex = 6;
			// 
			// _LblProgress
			// 
			this._LblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._LblProgress.AutoSize = true;
			this._LblProgress.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._LblProgress.Location = new System.Drawing.Point(442, 27);
			this._LblProgress.Name = "_LblProgress";
			this._LblProgress.Size = new System.Drawing.Size(94, 13);
			this._LblProgress.TabIndex = 9;
			this._LblProgress.Text = "Export status...";
			// 
			// groupLabel
			// 
			this.groupLabel.AutoSize = true;
			this.groupLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupLabel.Location = new System.Drawing.Point(17, 7);
			this.groupLabel.Name = "groupLabel";
			this.groupLabel.Size = new System.Drawing.Size(47, 13);
			this.groupLabel.TabIndex = 11;
			this.groupLabel.Text = "Group:";
			// 
			// stateText
			// 
            this.stateText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.stateText.AutoSize = true;
			this.stateText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.stateText.Location = new System.Drawing.Point(327, 30);
			this.stateText.Name = "stateText";
			this.stateText.Size = new System.Drawing.Size(17, 13);
			this.stateText.TabIndex = 20;
			this.stateText.Text = "--";
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nameLabel.Location = new System.Drawing.Point(17, 53);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(45, 13);
			this.nameLabel.TabIndex = 12;
			this.nameLabel.Text = "Name:";
			// 
			// dateText
			// 
            this.dateText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dateText.AutoSize = true;
			this.dateText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dateText.Location = new System.Drawing.Point(327, 7);
			this.dateText.Name = "dateText";
			this.dateText.Size = new System.Drawing.Size(17, 13);
			this.dateText.TabIndex = 19;
			this.dateText.Text = "--";
			// 
			// priorityLabel
			// 
			this.priorityLabel.AutoSize = true;
			this.priorityLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.priorityLabel.Location = new System.Drawing.Point(17, 30);
			this.priorityLabel.Name = "priorityLabel";
			this.priorityLabel.Size = new System.Drawing.Size(53, 13);
			this.priorityLabel.TabIndex = 13;
			this.priorityLabel.Text = "Priority:";
			// 
			// groupText
			// 
			this.groupText.AutoSize = true;
			this.groupText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupText.Location = new System.Drawing.Point(81, 7);
			this.groupText.Name = "groupText";
			this.groupText.Size = new System.Drawing.Size(17, 13);
			this.groupText.TabIndex = 18;
			this.groupText.Text = "--";
			// 
			// dateTimeLabel
			// 
            this.dateTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dateTimeLabel.AutoSize = true;
			this.dateTimeLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dateTimeLabel.Location = new System.Drawing.Point(281, 7);
			this.dateTimeLabel.Name = "dateTimeLabel";
			this.dateTimeLabel.Size = new System.Drawing.Size(39, 13);
			this.dateTimeLabel.TabIndex = 14;
			this.dateTimeLabel.Text = "Date:";
			// 
			// nameText
			// 
			this.nameText.AutoSize = true;
			this.nameText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nameText.Location = new System.Drawing.Point(81, 53);
			this.nameText.Name = "nameText";
			this.nameText.Size = new System.Drawing.Size(17, 13);
			this.nameText.TabIndex = 17;
			this.nameText.Text = "--";
			// 
			// stateLabel
			// 
            this.stateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.stateLabel.AutoSize = true;
			this.stateLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.stateLabel.Location = new System.Drawing.Point(281, 30);
			this.stateLabel.Name = "stateLabel";
			this.stateLabel.Size = new System.Drawing.Size(42, 13);
			this.stateLabel.TabIndex = 15;
			this.stateLabel.Text = "State:";
			// 
			// priorityText
			// 
			this.priorityText.AutoSize = true;
			this.priorityText.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.priorityText.Location = new System.Drawing.Point(81, 30);
			this.priorityText.Name = "priorityText";
			this.priorityText.Size = new System.Drawing.Size(17, 13);
			this.priorityText.TabIndex = 16;
			this.priorityText.Text = "--";
			// 
			// _BtnSetEndTime
			// 
            this._BtnSetEndTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._BtnSetEndTime.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._BtnSetEndTime.Location = new System.Drawing.Point(787, 43);
			this._BtnSetEndTime.Name = "_BtnSetEndTime";
			this._BtnSetEndTime.Size = new System.Drawing.Size(39, 23);
			this._BtnSetEndTime.TabIndex = 8;
			this._BtnSetEndTime.Text = "Set";
			this._BtnSetEndTime.UseVisualStyleBackColor = true;
			this._BtnSetEndTime.Click += new System.EventHandler(this._BtnSetEndTime_Click);
			// 
			// exportBtn
			// 
            this.exportBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.exportBtn.BackColor = System.Drawing.Color.Transparent;
			this.exportBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.exportBtn.ForeColor = System.Drawing.Color.Black;
			this.exportBtn.Location = new System.Drawing.Point(678, 72);
			this.exportBtn.Name = "exportBtn";
			this.exportBtn.Size = new System.Drawing.Size(148, 23);
			this.exportBtn.TabIndex = 1;
			this.exportBtn.Text = "Export DB";
			this.exportBtn.UseVisualStyleBackColor = false;
			this.exportBtn.Click += new System.EventHandler(this.exportBtn_Click);
			// 
			// _BtnSetStartTime
			// 
            this._BtnSetStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._BtnSetStartTime.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._BtnSetStartTime.Location = new System.Drawing.Point(787, 14);
			this._BtnSetStartTime.Name = "_BtnSetStartTime";
			this._BtnSetStartTime.Size = new System.Drawing.Size(39, 23);
			this._BtnSetStartTime.TabIndex = 7;
			this._BtnSetStartTime.Text = "Set";
			this._BtnSetStartTime.UseVisualStyleBackColor = true;
			this._BtnSetStartTime.Click += new System.EventHandler(this._BtnSetStartTime_Click);
			// 
			// exBeginTime
			// 
            this.exBeginTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.exBeginTime.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.exBeginTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.exBeginTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.exBeginTime.Location = new System.Drawing.Point(711, 14);
			this.exBeginTime.Name = "exBeginTime";
			this.exBeginTime.ShowUpDown = true;
			this.exBeginTime.Size = new System.Drawing.Size(70, 23);
			this.exBeginTime.TabIndex = 2;
			this.exBeginTime.ValueChanged += new System.EventHandler(this.exBeginTime_ValueChanged);
			// 
			// exEndTime
			// 
            this.exEndTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.exEndTime.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.exEndTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.exEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.exEndTime.Location = new System.Drawing.Point(711, 43);
			this.exEndTime.Name = "exEndTime";
			this.exEndTime.ShowUpDown = true;
			this.exEndTime.Size = new System.Drawing.Size(70, 23);
			this.exEndTime.TabIndex = 3;
			this.exEndTime.ValueChanged += new System.EventHandler(this.exEndTime_ValueChanged);
			// 
			// toLabel
			// 
            this.toLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toLabel.AutoSize = true;
			this.toLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.toLabel.ForeColor = System.Drawing.Color.Black;
			this.toLabel.Location = new System.Drawing.Point(678, 48);
			this.toLabel.Name = "toLabel";
			this.toLabel.Size = new System.Drawing.Size(16, 13);
			this.toLabel.TabIndex = 5;
			this.toLabel.Text = "to";
			this.toLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fromLabel
			// 
            this.fromLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fromLabel.AutoSize = true;
			this.fromLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.fromLabel.ForeColor = System.Drawing.Color.Black;
			this.fromLabel.Location = new System.Drawing.Point(675, 19);
			this.fromLabel.Name = "fromLabel";
			this.fromLabel.Size = new System.Drawing.Size(30, 13);
			this.fromLabel.TabIndex = 4;
			this.fromLabel.Text = "From";
			this.fromLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _PanelVideo
			// 
            this._PanelVideo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._PanelVideo.Location = new System.Drawing.Point(6, 122);
			this._PanelVideo.Name = "_PanelVideo";
			this._PanelVideo.Size = new System.Drawing.Size(833, 452);
			this._PanelVideo.TabIndex = 6;
			// 
			// _PanelTimeLine
			// 
            this._PanelTimeLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._PanelTimeLine.Location = new System.Drawing.Point(6, 573);
			this._PanelTimeLine.Name = "_PanelTimeLine";
			this._PanelTimeLine.Size = new System.Drawing.Size(833, 88);
			this._PanelTimeLine.TabIndex = 7;
			// 
			// AlertPlaybackForm2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(844, 667);
			this.Controls.Add(this._PanelTimeLine);
			this.Controls.Add(this._PanelVideo);
			this.Controls.Add(this.alarmDetailsGroup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "AlertPlaybackForm2";
			this.Text = "Smart Alarm Playback";
			this.TopMost = true;
			this.Resize += new System.EventHandler(this.AlertPlaybackForm2_Resize);
			this.alarmDetailsGroup.ResumeLayout(false);
			this.alarmDetailsGroup.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
