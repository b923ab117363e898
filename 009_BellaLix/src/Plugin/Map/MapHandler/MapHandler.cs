/*
 * Declares the callback signatures for map interaction. They cover map and camera selection,
 * creating, pasting, changing and removing items, settings changes, incoming alerts and observer
 * notifications. Every delegate takes the sender plus one argument object of its own event type.
 */
using BellaLix.Plugin.Map.Action;
using System.Windows.Forms;
using BellaLix.Plugin.Map.MapContentType.MapItems;

namespace BellaLix.Plugin.Map.MapHandler
{
    /// <summary>
    /// A multicast event of any of these types runs its subscribers in subscription order on the
    /// raising thread. An exception in one subscriber stops the rest from running.
    /// </summary>
    public delegate void MapOnMapSelectedHandler(object sender, MapOnMapSelectedEvent e);
    public delegate void CameraOrientationChangedHandler(object sender, CameraOrientationChangedEvent e);
    public delegate void NewViewPointHandler(object sender, NewViewPointEvent e);
    public delegate void NewCarrousselHandler(object sender, NewCarrousselEvent e);
    public delegate void NewAlertMonitorHandler(object sender, NewAlertMonitorEvent e);
    public delegate void NewMapCommandHandler(object sender, NewMapCommandEvent e);
    public delegate void PresetOnCameraSelectedHandler(object sender, PresetOnCameraSelectedEvent e);
    public delegate void ViewSelectedHandler(object sender, ViewSelectedEvent e);
    public delegate void CommandSelectedHandler(object sender, CommandSelectedEvent e);
    public delegate void OutputSelectedHandler(object sender, OutputSelectedEvent e);
    public delegate void StartRecordingSelectedHandler(object sender, StartRecordingSelectedEvent e);
    public delegate void EventSelectedHandler(object sender, EventSelectedEvent e);
    public delegate void PasteMapItemHandler(object sender, PasteMapItemEvent e);
    public delegate void ModifyItemHandler(object sender, ModifyItemEvent e);
    public delegate void RemoveItemHandler(object sender, RemoveItemEvent e);
    public delegate void NewSpecialViewItemHandler(object sender, NewSpecialViewItemEvent e);
    public delegate void IconSizeChangedHandler(object sender, IconSizeChangedEvent e);
    /// <summary>
    /// The argument type names here and below do not always mirror the delegate name, for example
    /// CamSettingsEvent and the plural IncomingAlertEvents. Check the exact type when wiring up a
    /// handler.
    /// </summary>
    public delegate void CamSettingsChangedHandler(object sender, CamSettingsEvent e);
    public delegate void ShowItemLabelSettingsChangedHandler(object sender, ShowItemLabelSettingsChangedEvent e);
    public delegate void ConnectivitySettingsChangedHandler(object sender, ConnectivitySettingsChangedEvent e);
    public delegate void MapSettingsChangedHandler(object sender, MapSettingsEvent e);
    public delegate void MapChangedHandler(object sender, MapChangedEvent e);
    public delegate void IncomingAlertHandler(object sender, IncomingAlertEvents e);
    public delegate void IncomingAlertConfigHandler(object sender, IncomingAlertConfigEvents e);
    public delegate void IncomingAlertPlaybackHandler(object sender, IncomingAlertPlaybackEvent e);
    public delegate void IncomingObserverNotificationHandler(object sender, IncomingObserverNotificationEvents e);
    public delegate void NewScenarioViewHandler(object sender, NewScenarioViewEvent e);
    public delegate void StatusSettingsChangedHandler(object sender, StatusSettingsChangedEvent e);

    /// <summary>
    /// This delegate is named for view points, but its argument is the more general
    /// CreateNewItemOnLocationEvent.
    /// </summary>
    public delegate void CreateNewViewPointOntLocationHandler(object sender, CreateNewItemOnLocationEvent e);
}
