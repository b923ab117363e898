/*
 * Supplies localized captions for the alert playback control's groups, labels and export button.
 * Each string property reads one fixed key through a shared ResourceManager that rm creates on
 * first use from this class's assembly, along with the UI culture captured at that moment; all
 * later lookups reuse both.
 */
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;


namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback
{
   // A strongly-typed resource class, for looking up localized strings, etc.
   internal class AlertPlaybackControlRessources
   {
      /// <summary>
      /// Null until rm is first read, then fixed to that moment's UI culture, so later changes to
      /// CurrentUICulture do not affect lookups.
      /// </summary>
      private static System.Globalization.CultureInfo culture;

      private static global::System.Resources.ResourceManager resmanager;

      internal AlertPlaybackControlRessources()
      {
      }

      internal static global::System.Resources.ResourceManager rm
      {
         get
         {
            // The manager and culture are set together only on the first access.
            if (object.ReferenceEquals(resmanager, null))
            {
               culture = CultureInfo.CurrentUICulture;
               // Resources are looked up under this base name in this class's assembly, not under
               // this class's own namespace.
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BellaLix.MIPPlugin.SmartControlRoom.Properties.ControlRoomRes", typeof(AlertPlaybackControlRessources).Assembly);
               resmanager = temp;
            }
            return resmanager;
         }
      }


      internal static string AlertExportGrp
      {
         get
         {
            // rm is evaluated before the culture argument, so culture is already set when passed;
            // GetString returns null if the key is absent.
            return rm.GetString("grpAlertPlayback_VideoExport", culture);
         }
      }

      internal static string AlertDetailsGrp
      {
         get
         {
            return rm.GetString("grpAlertPlayback_AlarmDetails", culture);
         }
      }

      internal static string PlayControlGrp
      {
         get
         {
            return rm.GetString("grpAlertPlayback_PlayControl", culture);
         }
      }

      internal static string GroupLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblGroup", culture);
         }
      }

      internal static string NameLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblName", culture);
         }
      }

      internal static string PriorityLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblPriority", culture);
         }
      }

      internal static string DateLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblDate", culture);
         }
      }

      internal static string StateLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblState", culture);
         }
      }

      internal static string FromLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblFrom", culture);
         }
      }

      internal static string ToLbl
      {
         get
         {
            return rm.GetString("grpAlertPlayback_lblTo", culture);
         }
      }

      internal static string ExportBtn
      {
         get
         {
            return rm.GetString("grpAlertPlayback_btnExport", culture);
         }
      }

      internal static string AlarmCamsLbl
      {
         get
         {
            // Unlike the other keys, this one starts with lbl, so it must match the resource entry
            // exactly.
            return rm.GetString("lblAlertPlayback_lblAlarmCams", culture);
         }
      }
   }
}
