/*
 * Connects a map view item manager to its user control, to Smart Client messages and to the status
 * request service, and takes these links down again at shutdown. registerAllContentHolderEvents
 * subscribes to everything and keeps the receiver handles that unregisterAllHolderEvents later
 * passes back to UnRegisterReceiver. Status changes from SystemStatusRequest arrive in small
 * handlers that pass them to the updateCamera*State methods. Those methods move the call onto the
 * control's UI thread and set the flag on each matching MapCamera in every map. Logoff and
 * application close both reach shutDownEverything, which unregisters first and then sets
 * isClosing, so updates still queued do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom.MapAction;
using BellaLix.Plugin.Map.Licensing;
using BellaLix.Plugin.Map.MapContentType.MapContent;
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback;
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.SlidingPanel;
using BellaLix.Plugin.Map.MapHandler;
using BellaLix.Plugin.Map.StatusApi;
using StatusEventHandler = BellaLix.Plugin.Map.StatusApi.StatusEventHandler;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
	public partial class ControlRoomViewItemManager : ViewItemManager
	{
		/// <summary>
		/// The handle returned by each RegisterReceiver call is kept in a field, because
		/// UnRegisterReceiver needs that exact object later; a second call without unregistering
		/// would overwrite a handle and leave the earlier receiver registered.
		/// </summary>
		private void registerAllContentHolderEvents()
		{
			viewItemUserControl.ClickEvent += MapContentHolder_ClickEvent;
			viewItemUserControl.DoubleClickEvent += MapContentHolder_DoubleClickEvent;
			viewItemUserControl.MapChangedHandler += MapContentControl_MapChangedEvent;
			viewItemUserControl.SettingsChangedHandler += MapContentHolder_SettingsChangedHandler;
			viewItemUserControl.ItemSizeChangedHandler+=ViewItemUserControl_ItemSizeChangedHandler;
			viewItemUserControl.CameraOrientationChangedHandler += MapPropertiesControl_CamOrientationChanged;
			viewItemUserControl.ViewSelectedHandler += _CameraOrViewPointSelectedEvent;
            viewItemUserControl.StartRecordingSelectedHandler += _StartRecordingSelected;
            viewItemUserControl.StopRecordingSelectedHandler += _StopRecordingSelected;
			viewItemUserControl.OutputSelectHandler += _OutputSelectedEvent;
			viewItemUserControl.EventSelectHandler += _EventSelectedEvent;
			viewItemUserControl.CommandSelectHandler += _CommandSelectHandler;
			viewItemUserControl.RemoveItemSelectedHandler += _RemoveItemEvent;
			viewItemUserControl.ModifyItemSelectedHandler += _ModifyItemEvent;
			viewItemUserControl.MapOnMapSelectHandler += _MapOnMapSelectedEvent;
			viewItemUserControl.PresetOnCameraSelectedHandler += _PresetOnCameraSelectedHandler;
			viewItemUserControl.PasteMapItemHandler += MapContentHolder_PasteMapItemHandler;
			viewItemUserControl.ToolStripMapCombo.KeyUp += MapContentHolder_KeyUp;
			viewItemUserControl.ItemIconChangedHandler += _IconItemChangedEvent;
			viewItemUserControl.ItemInactiveIconChangedHandler += _IconInactiveItemChangedEvent;
			viewItemUserControl.DragDrop += dropHere_DragDrop;
			viewItemUserControl.DragEnter += dropHere_DragEnter;
			viewItemUserControl.DragLeave += dropHere_DragLeave;
			viewItemUserControl.DragOver += ViewItemUserControl_DragOver;
			viewItemUserControl.CreateViewpoint += _createViewpoint;
			viewItemUserControl.CreateScenario += _createScenario;
			viewItemUserControl.CreateCommand += _createCommand;
			viewItemUserControl.RepaintHandler += resizeRepaint;
			viewItemUserControl.LocationRepaintHandler += locationRepaint;
			PropertyChangedEvent += _viewItem_PropertyChangedEvent;
			_mapViewItem.updateForm+=updateContentFormEvent;
			// The MessageIdFilter limits each receiver to one message id, so ModeChangedHandler
			// sees only mode-change indications.
			_ApplicationModeChanged = VideoOS.Platform.EnvironmentManager.Instance.RegisterReceiver(ModeChangedHandler, new MessageIdFilter(MessageId.System.ModeChangedIndication));

			_selectedViewChanged = VideoOS.Platform.EnvironmentManager.Instance.RegisterReceiver(ViewChangedHandler, new MessageIdFilter("SmartClient.SelectedViewChangedIndication"));
			_viewGroupModified = VideoOS.Platform.EnvironmentManager.Instance.RegisterReceiver(ViewGroupModifiedHandler, new MessageIdFilter("SmartClient.ViewGroupModifiedIndication"));
			VideoOS.Platform.Client.ClientControl.Instance.ApplicationCloseEvent += Instance_ApplicationCloseEvent;
			_logedOutEventChanged = VideoOS.Platform.EnvironmentManager.Instance.RegisterReceiver(LoginChangedHandler, new MessageIdFilter(MessageId.System.ApplicationLoggedOffIndication));
			SlidingForm.Instance.scenarioButtonsOrderChangedEvent += Instance_scenarioButtonsOrderChangedEvent;

            _ThemeChanged = EnvironmentManager.Instance.RegisterReceiver(ThemeChangedHandler, new MessageIdFilter(MessageId.SmartClient.ThemeChangedIndication));
        }

        /// <summary>
        /// Redraws the form when the Smart Client theme changes; MIP receivers return an object,
        /// and null is returned because there is no reply.
        /// </summary>
        private object ThemeChangedHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            updateForm();

            return null;
        }
		/// <summary>
		/// Mirrors registerAllContentHolderEvents and also drops the Paint handler finishedInit;
		/// removing a handler that was never added does nothing in C#, so calling this more than
		/// once is harmless for the events.
		/// </summary>
		private void unregisterAllHolderEvents()
		{
			if(viewItemUserControl!=null)
			{
				viewItemUserControl.ClickEvent -= MapContentHolder_ClickEvent;
				viewItemUserControl.DoubleClickEvent -= MapContentHolder_DoubleClickEvent;
				viewItemUserControl.MapChangedHandler -= MapContentControl_MapChangedEvent;
				viewItemUserControl.SettingsChangedHandler -= MapContentHolder_SettingsChangedHandler;
				viewItemUserControl.ItemSizeChangedHandler -= ViewItemUserControl_ItemSizeChangedHandler;
				viewItemUserControl.CameraOrientationChangedHandler -= MapPropertiesControl_CamOrientationChanged;
				viewItemUserControl.ViewSelectedHandler -= _CameraOrViewPointSelectedEvent;
                viewItemUserControl.StartRecordingSelectedHandler -= _StartRecordingSelected;
                viewItemUserControl.StopRecordingSelectedHandler -= _StopRecordingSelected;
                viewItemUserControl.OutputSelectHandler -= _OutputSelectedEvent;
				viewItemUserControl.EventSelectHandler -= _EventSelectedEvent;
				viewItemUserControl.CommandSelectHandler -= _CommandSelectHandler;
				viewItemUserControl.RemoveItemSelectedHandler -= _RemoveItemEvent;
				viewItemUserControl.ModifyItemSelectedHandler -= _ModifyItemEvent;
				viewItemUserControl.MapOnMapSelectHandler -= _MapOnMapSelectedEvent;
				viewItemUserControl.PresetOnCameraSelectedHandler -= _PresetOnCameraSelectedHandler;
				viewItemUserControl.PasteMapItemHandler -= MapContentHolder_PasteMapItemHandler;
				viewItemUserControl.ToolStripMapCombo.KeyUp -= MapContentHolder_KeyUp;
				viewItemUserControl.ItemIconChangedHandler -= _IconItemChangedEvent;
				viewItemUserControl.ItemInactiveIconChangedHandler -= _IconInactiveItemChangedEvent;
				viewItemUserControl.DragDrop -= dropHere_DragDrop;
				viewItemUserControl.DragEnter -= dropHere_DragEnter;
				viewItemUserControl.DragLeave -= dropHere_DragLeave;
				viewItemUserControl.DragOver -= ViewItemUserControl_DragOver;
				viewItemUserControl.CreateViewpoint -= _createViewpoint;
				viewItemUserControl.CreateScenario -= _createScenario;
				viewItemUserControl.CreateCommand -= _createCommand;
				viewItemUserControl.Paint -= finishedInit;
				viewItemUserControl.RepaintHandler -= resizeRepaint;
				viewItemUserControl.LocationRepaintHandler -= locationRepaint;
				// UseStatusAPI is copied to the control before initHandlers runs, so that the
				// control rebuilds its handlers for the current setting.
				viewItemUserControl.UseStatusAPI = _mapViewItem.UseStatusAPI;
				viewItemUserControl.initHandlers();
			}
            VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_ThemeChanged);
			PropertyChangedEvent -= _viewItem_PropertyChangedEvent;
			_mapViewItem.updateForm-=updateContentFormEvent;
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_ApplicationModeChanged);
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_selectedViewChanged);
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_viewGroupModified);
			VideoOS.Platform.Client.ClientControl.Instance.ApplicationCloseEvent -= Instance_ApplicationCloseEvent;
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_logedOutEventChanged);
            VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_ThemeChanged);
            AlertMessages.Instance.incomingAlertHandler -= incomingAlertNotification;
			AlertMessages.Instance.incomingAlertPlaybackHandler -= incomingAlertPlayback;

			// Status events were subscribed only if initSystemStatusRequest created the request,
			// so they are removed only when it exists.
			if (systemStatusRequest != null)
			{
				systemStatusRequest.recordingServerStatusChanged -= systemStatusRequest_recordingServerStatusChanged;
				systemStatusRequest.errorStatusOnCameraChanged -= systemStatusRequest_errorStatusOnCameraChanged;
				systemStatusRequest.recordingStatusOnCameraChanged -= systemStatusRequest_recordingStatusOnCameraChanged;
                systemStatusRequest.liveRequestOnCameraChanged-=systemStatusRequest_liveRequestOnCameraChanged;
                systemStatusRequest.startedStatusOnCameraChanged -= systemStatusRequest_startedStatusOnCameraChanged;
				systemStatusRequest.ptzSessionOnCameraChanged -= systemStatusRequest_ptzSessionOnCameraChanged;
				systemStatusRequest.motionOnCameraChanged -= systemStatusRequest_motionOnCameraChanged;
				systemStatusRequest.outputStatusChanged -= systemStatusRequest_outputStatusChanged;
				systemStatusRequest.inputStatusChanged -= systemStatusRequest_inputStatusChanged;
			}
			SlidingForm.Instance.scenarioButtonsOrderChangedEvent -= Instance_scenarioButtonsOrderChangedEvent;

			// Any exception here is swallowed; this block is the last step, so shutDownEverything
			// still goes on to set isClosing and release monitors.
			try
			{
				EventServerMapServiceMultiServer.Instance.DeviceIOOutputChanged -= viewItemUserControl.Instance_DeviceIOOutputChanged;
				EventServerMapServiceMultiServer.Instance.DeviceIOStatusChanged -= viewItemUserControl.Instance_DeviceIOStatusChanged;
				EventServerMapServiceMultiServer.Instance.DeviceIOInputChanged -= viewItemUserControl.Instance_DeviceIOInputChanged;
				EventServerMapServiceMultiServer.Instance.AbstractItemChanged -= viewItemUserControl.Instance_AbstractItemChanged;
				EventServerMapServiceMultiServer.Instance.AbstractItemStatusChanged -= viewItemUserControl.Instance_AbstractItemStatusChanged;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Rebuilds ScenarioViews in the order the buttons now have on the sliding form. A button
		/// whose inner Tag is not a ScenarioView adds null, and a Tag that is not a
		/// TaggedItemShared throws InvalidCastException.
		/// </summary>
		private void Instance_scenarioButtonsOrderChangedEvent(object sender, EventArgs e)
		{
			List<ScenarioView> scenarioViews=new List<ScenarioView>();
			foreach (Button btn in SlidingForm.Instance.ScenarioButtons)
			{
				scenarioViews.Add(((TaggedItemShared)btn.Tag).Tag as ScenarioView);
			}
			_mapViewItem.ScenarioViews = scenarioViews;
			// Called after the list is replaced, so the deploy button reflects the new scenario
			// list.
			SetDeployButtonVisible();
		}

		private void smartLicense_xDisplayLicenseActivationChanged(object sender, EventArgs e)
		{
			updateMonitors();
		}

		private object PtzChangedHandler(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID destination, FQID source)
		{
			if(message!=null)
			{
			}
			return null;
		}

		/// <summary>
		/// Three cases: with no request yet and UseStatusAPI on, the shared instance is fetched,
		/// subscribed once and started. With a request and UseStatusAPI on, it is only restarted
		/// with the current interval, which avoids subscribing the handlers twice. With a request
		/// and UseStatusAPI off, it is closed, but the field and subscriptions stay, so turning it
		/// on again restarts it without resubscribing. With no request and UseStatusAPI off,
		/// nothing happens.
		/// </summary>
		public void initSystemStatusRequest()
		{
			viewItemUserControl.UseStatusAPI = _mapViewItem.UseStatusAPI;
			if(systemStatusRequest==null && _mapViewItem.UseStatusAPI)
			{
				systemStatusRequest=SystemStatusRequest.getInstance();

				systemStatusRequest.recordingServerStatusChanged += systemStatusRequest_recordingServerStatusChanged;
				systemStatusRequest.errorStatusOnCameraChanged += systemStatusRequest_errorStatusOnCameraChanged;
				systemStatusRequest.recordingStatusOnCameraChanged += systemStatusRequest_recordingStatusOnCameraChanged;
				systemStatusRequest.liveRequestOnCameraChanged += systemStatusRequest_liveRequestOnCameraChanged;
				systemStatusRequest.startedStatusOnCameraChanged += systemStatusRequest_startedStatusOnCameraChanged;
				systemStatusRequest.ptzSessionOnCameraChanged += systemStatusRequest_ptzSessionOnCameraChanged;
				systemStatusRequest.motionOnCameraChanged += systemStatusRequest_motionOnCameraChanged;
				systemStatusRequest.outputStatusChanged += systemStatusRequest_outputStatusChanged;
				systemStatusRequest.inputStatusChanged += systemStatusRequest_inputStatusChanged;
				systemStatusRequest.startSystemStatusRequest(_mapViewItem.StatusRequestInterval, isCorporate);
			}
			else if (_mapViewItem.UseStatusAPI)
			{
				systemStatusRequest.startSystemStatusRequest(_mapViewItem.StatusRequestInterval, isCorporate);
			}
			else if (systemStatusRequest != null && !_mapViewItem.UseStatusAPI)
			{
				systemStatusRequest.closeSystemStatusRequest(isCorporate);
			}
		}

		/// <summary>
		/// Runs on logoff. The close is wrapped because systemStatusRequest is null when the status
		/// API was never used, and the exception is swallowed.
		/// </summary>
		private object LoginChangedHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
		{
			try
			{
				systemStatusRequest.closeSystemStatusRequest(isCorporate);
			}
			catch (Exception)
			{
				
			}
			try
			{
				if (viewItemUserControl.MonitorControl!=null)
				{
					viewItemUserControl.removeMonitorControl(false);	
				}
			}
			catch (Exception)
			{
				
			}
			// Part of these subscriptions are removed here and again by unregisterAllHolderEvents
			// inside shutDownEverything; the repeats have no effect on C# events.
			viewItemUserControl.DragDrop -= dropHere_DragDrop;
			viewItemUserControl.DragEnter -= dropHere_DragEnter;
			viewItemUserControl.DragLeave -= dropHere_DragLeave;
			viewItemUserControl.DragOver -= ViewItemUserControl_DragOver;
			viewItemUserControl.CreateViewpoint -= _createViewpoint;
			viewItemUserControl.CreateScenario -= _createScenario;
			viewItemUserControl.CreateCommand -= _createCommand;
			PropertyChangedEvent -= _viewItem_PropertyChangedEvent;
			_mapViewItem.updateForm-=updateContentFormEvent;
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_ApplicationModeChanged);
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_selectedViewChanged);
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_viewGroupModified);
			VideoOS.Platform.Client.ClientControl.Instance.ApplicationCloseEvent -= Instance_ApplicationCloseEvent;
			VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_logedOutEventChanged);
			viewItemUserControl.Paint -= finishedInit;
			viewItemUserControl.RepaintHandler -= resizeRepaint;
			viewItemUserControl.LocationRepaintHandler -= locationRepaint;
			shutDownEverything();
			
			return null;
		}

		/// <summary>
		/// Monitor licenses are not rechecked while a monitor configuration is running, since the
		/// view group is expected to change during it.
		/// </summary>
		private object ViewGroupModifiedHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
		{
			if (!_mapViewItem.isMonitorConfigurationInProgress)
			{
				refreshMonitorLicensesIfNeeded();	
			}
			return null;
		}

		/// <summary>
		/// Order matters: events are unregistered first so no new callbacks arrive, then isClosing
		/// is set so that updates already queued through BeginInvoke return without touching the
		/// maps.
		/// </summary>
		private void shutDownEverything()
		{
			unregisterAllHolderEvents();
			isClosing = true;

			// With the handlers gone, this still releases this item's video wall monitors if no
			// view shows it any longer.
			refreshMonitorLicensesIfNeeded();

			foreach (var spb in _mapViewItem.DisplayMonitors)
			{
				// The exact type is compared, so a subclass of X_Display is not shut down here.
				if (spb.GetType() == typeof(X_Display))
				{
					(spb as X_Display).shutDown();
				}
			}
			ExportBackgroundPlugin.Instance().Close();
			SlidingForm.Instance.Close();
			// Passes true, unlike the logoff and refresh paths, which pass false.
			if (viewItemUserControl.MonitorControl != null)
			{
				viewItemUserControl.removeMonitorControl(true);	
			}
		}

		/// <summary>
		/// Application close and logoff can both reach shutDownEverything, so it may run twice in
		/// one session.
		/// </summary>
		private void Instance_ApplicationCloseEvent(object sender, EventArgs e)
		{
			shutDownEverything();
		}

		/// <summary>
		/// Searches the views for one that shows this item; the flag is tested at the top of the
		/// loop, so the scan stops just after the first hit. For views A, B and C with the item in
		/// B, A and B are checked and the loop breaks before C.
		/// </summary>
		private void refreshMonitorLicensesIfNeeded()
		{
			try
			{
				bool viewFound = false;
				foreach (TaggedItemOwn tih in ControllerManagerExtension.Instance.getViewList())
				{
					if (viewFound)
					{
						break;
					}
					viewFound = getItemIsShownInView(tih.Value as VideoOS.Platform.Client.ViewAndLayoutItem);
				}
				// When no view shows the item, every video wall monitor licensed to this ViewID is
				// freed, and the monitor control is removed and its saved location deleted.
				if (!viewFound)
				{
					SmartMapLicense smartLicense = SmartMapLicense.getSmartMapLicense();
					smartLicense.removeAllVideoWallMonitorOfViewItem(_mapViewItem.ViewID.ToString());
					if (viewItemUserControl.MonitorControl != null)
					{
						viewItemUserControl.removeMonitorControl(false);
						viewItemUserControl.MonitorControl.deleteSavedLocation();
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Saves the changed settings and sends them on, with true as the single argument.
		/// </summary>
		private void MapContentHolder_SettingsChangedHandler(object sender, EventArgs e)
		{
			_mapViewItem.SaveAndTransmitProperties(true);
		}

		/// <summary>
		/// One server status applies to every camera whose FQID has that ServerId, so a server
		/// error marks all of them as disconnected; no frame rate is known here, so an empty string
		/// is passed.
		/// </summary>
		private void systemStatusRequest_recordingServerStatusChanged(object sender, StatusEventHandler.RecordingServerStatusChangedEvent e)
		{
			foreach (TaggedItemOwn cam in ControllerManagerExtension.Instance.GetCameraList())
			{
				if (cam.Value.FQID.ServerId.Equals(e.RecordingServer.FQID.ServerId))
				{
					updateCameraConnectionState(cam.Value.FQID.ObjectId, !e.HasError,"");
				}
			}
		}

		private void systemStatusRequest_outputStatusChanged(object sender, StatusEventHandler.OutputStatusChangedEvent e)
		{
			updateOutputState(e.OutputId, e.IsActivated);
		}

		/// <summary>
		/// The input id and state are read from the OutputId and IsActivated fields of the event
		/// type this handler shares with outputs.
		/// </summary>
		private void systemStatusRequest_inputStatusChanged(object sender, StatusEventHandler.OutputStatusChangedEvent e)
		{
			updateInputState(e.OutputId, e.IsActivated);
		}

		private void systemStatusRequest_motionOnCameraChanged(object sender, StatusEventHandler.MotionStatusOnCameraChangedEvent e)
		{
			updateCameraMotionState(e.CameraId, e.MotionStarted);
		}

		private void systemStatusRequest_ptzSessionOnCameraChanged(object sender, StatusEventHandler.PTZSessionOnCameraChangedEvent e)
		{
			updateCameraPTZSessionState(e.CameraId, e.PTZSessionStarted);
		}

		private void systemStatusRequest_liveRequestOnCameraChanged(object sender, StatusEventHandler.LiveRequestOnCameraChangedEvent e)
		{

		}

		/// <summary>
		/// The camera's started state is read from Started and stored as IsLiveRequest.
		/// </summary>
		private void systemStatusRequest_startedStatusOnCameraChanged(object sender, StatusEventHandler.StartedStatusOnCameraChangedEvent e)
		{
			updateCameraStartedState(e.CameraId, e.Started);
		}

		private void systemStatusRequest_recordingStatusOnCameraChanged(object sender, StatusEventHandler.RecordingStatusOnCameraChangedEvent e)
		{
			updateCameraRecordingState(e.CameraId, e.RecordingStatus);
		}

		private void systemStatusRequest_errorStatusOnCameraChanged(object sender, StatusEventHandler.ErrorStatusOnCameraChangedEvent e)
		{
			// The error flag is inverted: HasError true gives Connected false.
			updateCameraConnectionState(e.CameraId, !e.HasError,"");
		}

		private void incomingObserverNotification(object sender, IncomingObserverNotificationEvents e)
		{
			updateCameraConnectionState(e.CameraId, e.ConnectionState, e.FrameRate);
		}
		
		/// <summary>
		/// When called from a worker thread, it queues itself on the control's UI thread with the
		/// same arguments and returns at once; the queued call runs this method again, checks
		/// isClosing again and then takes the else branch.
		/// </summary>
		private void updateCameraConnectionState(Guid cameraId, bool connectionState, string frameRate)
		{
			if (!isClosing)
			{
				if (viewItemUserControl.InvokeRequired)
				{
					updateCameraConnectionStateDelegate updateCameraConnectin_delegate = new updateCameraConnectionStateDelegate(updateCameraConnectionState);
					viewItemUserControl.BeginInvoke(updateCameraConnectin_delegate, new object[] { cameraId, connectionState, frameRate });
				}
				else
				{
					List<MapItem> maps = _mapViewItem.Maps;
					for (int j = 0; j < maps.Count; j++)
					{
						for (int i = 0; i < maps[j].MapCameras.Count; i++)
						{
							// The ids are compared as strings. The break stops at the first match
							// inside one map only, so a camera placed on two maps is updated on
							// both, but a second copy on the same map is left unchanged.
							if (maps[j].MapCameras[i].CameraId.ToString().Equals(cameraId.ToString()))
							{
								maps[j].MapCameras[i].Connected = connectionState;
								viewItemUserControl.updateCameraState(maps[j].MapCameras[i]);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works the same way as updateCameraConnectionState, but sets IsRecording and has no frame
		/// rate argument.
		/// </summary>
		private void updateCameraRecordingState(Guid cameraId, bool recordingState)
		{
			if (!isClosing)
			{
				if (viewItemUserControl.InvokeRequired)
				{
					updateCameraRecordingStateDelegate updateCameraConnectin_delegate = new updateCameraRecordingStateDelegate(updateCameraRecordingState);
					viewItemUserControl.BeginInvoke(updateCameraConnectin_delegate, new object[] { cameraId, recordingState });
				}
				else
				{
					List<MapItem> maps = _mapViewItem.Maps;
					for (int j = 0; j < maps.Count; j++)
					{
						for (int i = 0; i < maps[j].MapCameras.Count; i++)
						{
							if (maps[j].MapCameras[i].CameraId.ToString().Equals(cameraId.ToString()))
							{
								maps[j].MapCameras[i].IsRecording = recordingState;
								viewItemUserControl.updateCameraState(maps[j].MapCameras[i]);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works the same way as the other camera updates; the value ends up in IsLiveRequest, and
		/// the control is asked to redraw that camera.
		/// </summary>
		private void updateCameraStartedState(Guid cameraId, bool cameraStartedState)
		{
			if (!isClosing)
			{
				if (viewItemUserControl.InvokeRequired)
				{
					updateCameraStartedStateDelegate updateCameraConnectin_delegate = new updateCameraStartedStateDelegate(updateCameraStartedState);
					viewItemUserControl.BeginInvoke(updateCameraConnectin_delegate, new object[] { cameraId, cameraStartedState });
				}
				else
				{
					List<MapItem> maps = _mapViewItem.Maps;
					for (int j = 0; j < maps.Count; j++)
					{
						for (int i = 0; i < maps[j].MapCameras.Count; i++)
						{
							if (maps[j].MapCameras[i].CameraId.ToString().Equals(cameraId.ToString()))
							{
								maps[j].MapCameras[i].IsLiveRequest = cameraStartedState;
								viewItemUserControl.updateCameraState(maps[j].MapCameras[i]);
								break;
							}
						}
					}
				}
			}
		}
	}
}
