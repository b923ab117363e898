/*
 * Runs in the Smart Client background to report installed products and keep the auto-update flag
 * in sync. Init loads the saved flag, collects versions of recognised plugins and of the client
 * into _ProductInfoList, and hands that list and flag to the ProductInfoMessage singleton,
 * subscribing to its two events. Flag changes from the options dialog arrive through the shared
 * SmartProductManagerConfigUpdate object and are pushed to the singleton. Status changes raised by
 * the singleton are written back to the user settings, and Close shuts the singleton down.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Background;
using VideoOS.Platform.Login;
using DalvoLia;

namespace BellaLix.SmartProductManager.Background
{
    public class SmartProductManagerBackgroundPlugin : BackgroundPlugin
    {
        //
        // The plugins initialises this object
        // Used for communication between plugin parts
        // and the stuff running in background
        private SmartProductManagerConfigUpdate _communicationObject;

        public override string Name
        {
            get { return "Smart Product Manager Background Plugin"; }
        }

        //
        // This plugin runs in background
        // in the Smart Client
        public override List<EnvironmentType> TargetEnvironments
        {
            get
            {
                //
                // Background in Smart Client
                return new List<EnvironmentType> { EnvironmentType.SmartClient };
            }
        }

        public override Guid Id
        {
            get { return SmartProductManagerDefinition.SmartProductManagerBackgroundPlugin; }
        }

        /// <summary>
        /// Filled once by CheckProductVersionsOnServer during Init and only read afterwards: it is
        /// passed to the singleton and serialized again for every client info request.
        /// </summary>
        List<SmartProductManagerLib.ProductInfo> _ProductInfoList = new List<SmartProductManagerLib.ProductInfo>();
        private bool _DoAutoUpdate = true;

        public SmartProductManagerBackgroundPlugin(SmartProductManagerConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
            // Subscribing in the constructor, before Init, lets TrySaveChanges in the options
            // dialog reach this instance through the communication object that
            // SmartProductManagerDefinition gives to both plugins.
            _communicationObject.Update += _communicationObject_Update;
        }

        private void _communicationObject_Update(object sender, SmartProductManagerConfigUpdateEventArgs e)
        {
            ChangeSettings(e.DoAutoUpdate);
        }

        public void ChangeSettings(bool doAutoUpdate)
        {
            try
            {
                // The local flag is stored first, so it is kept even when Instance() returns null;
                // exceptions are swallowed and do not propagate back to the dialog's save call.
                _DoAutoUpdate = doAutoUpdate;
                var productInfo = ProductInfoMessage.Instance();
                if (productInfo != null)
                {
                    productInfo.DoAutoUpdate = _DoAutoUpdate;
                }
            }
            catch (Exception)
            {
            }
        }

        public override void Init()
        {
            //
            // Called after constructor, only once

            //
            // Do one time initialization here
            _DoAutoUpdate = Properties.Settings.Default.DoAutoUpdate;
            // Must follow the settings load above, because the flag is handed to the singleton
            // when it is created.
            CheckProductVersionsOnServer();
        }

        /// <summary>
        /// Get the installed plugin versions and put the in the _ProductInfoList 
        /// </summary>
        private void CheckProductVersionsOnServer()
        {
            foreach (PluginDefinition pd in EnvironmentManager.Instance.AllPluginDefinitions)
            {
                string sProductName = string.Empty;
                bool bAdd = true;
                try
                {
                    if (pd.Name.Equals("SmartRC") && new Version(pd.VersionString).Major < 2)
                    {
                        bAdd = false;
                    }
                }
                catch (Exception){ }
                if (bAdd == true)
                {
                    // Only plugins listed in WellKnownProductNames are reported, under the mapped
                    // product name rather than the plugin's own name.
                    if (SmartProductManagerLib.ProductInfo.WellKnownProductNames.TryGetValue(pd.Name, out sProductName))
                    {
                        SmartProductManagerLib.ProductInfo productInfo = new SmartProductManagerLib.ProductInfo();
                        productInfo.Name = sProductName;
                        productInfo.Version = pd.VersionString;
                        // Plugin entries carry RVersion "R00"; the client entries added below
                        // leave RVersion unset.
                        productInfo.RVersion = "R00"; // as long as we don't change the ProductInfo class to bring the version field, we add it as additional value here
                        _ProductInfoList.Add(productInfo);
                    }
                }
            }

            // At most one client entry is added, chosen by the license code prefix, with a
            // hard-coded name and the entry assembly's version, or an empty string when it has
            // none.
            if (EnvironmentManager.Instance.SystemLicense.SLC.StartsWith("M01"))// XProtect Smart Client 
            {
                SmartProductManagerLib.ProductInfo productInfo = new SmartProductManagerLib.ProductInfo();
                productInfo.Name = "XProtect Smart Client";
                var fileVersionInfo = System.Reflection.Assembly.GetEntryAssembly().GetName().Version?.ToString() ?? "";
                productInfo.Version = fileVersionInfo;
                _ProductInfoList.Add(productInfo);
            }
            else if (EnvironmentManager.Instance.SystemLicense.SLC.StartsWith("V05")) // Siveillance Video Client
            {
                SmartProductManagerLib.ProductInfo productInfo = new SmartProductManagerLib.ProductInfo();
                productInfo.Name = "Siveillance Video Client";
                var fileVersionInfo = System.Reflection.Assembly.GetEntryAssembly().GetName().Version?.ToString() ?? "";
                productInfo.Version = fileVersionInfo;
                _ProductInfoList.Add(productInfo);
            }
            // Creates the shared messaging instance; the later Instance() calls here and in the
            // options dialog read the list and flag given now.
            ProductInfoMessage pmi = ProductInfoMessage.CreateInstance(false, _ProductInfoList, _DoAutoUpdate, 10000);
            pmi.AutoUpdateStatusChangedHandler += Pmi_AutoUpdateStatusChangedHandler;
            pmi.ClientInfoRequestedEvent += Pmi_ClientInfoRequestedEvent;
        }

        private void Pmi_ClientInfoRequestedEvent(object data, EventArgs e)
        {
            // The event data is an object array: element 0 is the ClientInfoMessageData to fill,
            // element 1 the FQID of the requester the reply goes back to.
            ClientInfoMessageData clientInfoMessageData = (data as object[])[0] as ClientInfoMessageData;
            FQID sourceFQID = ((data as object[])[1] as FQID);
            clientInfoMessageData.ProductInfoList = SmartProductManagerLib.SimpleXmlSerializer.Serialize(_ProductInfoList);
            LoginSettings loginSettings = LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite);
            // Prefers the fully qualified user name and falls back to the plain one when it is
            // null or empty.
            if (loginSettings.FullyQualifiedUserName != null && !loginSettings.FullyQualifiedUserName.Equals(string.Empty))
            {
                clientInfoMessageData.UserName = loginSettings.FullyQualifiedUserName;
            }
            else
            {
                clientInfoMessageData.UserName = loginSettings.UserName;
            }
            Message msg = new Message(SmartProductManagerLib.ProductInfoMessage.ClientInfoResponse);
            msg.Data = clientInfoMessageData;
            SmartProductManagerLib.ProductInfoMessage.Instance().SendClientInfoResponse(msg, sourceFQID);
        }

        private void Pmi_AutoUpdateStatusChangedHandler(object sender, EventArgs e)
        {
            // The new status arrives as a boxed bool in sender; a null sender is ignored,
            // otherwise the value is kept and saved so the next Init starts with it.
            if (sender != null)
            {
                if ((bool)sender)
                {
                    _DoAutoUpdate = true;
                }
                else
                {
                    _DoAutoUpdate = false;
                }
                Properties.Settings.Default.DoAutoUpdate = _DoAutoUpdate;
                Properties.Settings.Default.Save();
            }
        }

        public override void Close()
        {
            //
            // Called when environment closes
            //
            // Do un-initialization (Terminate threads nicely)
            var productInfo = ProductInfoMessage.Instance();
            if (productInfo != null)
            {
                productInfo.Close();
            }

        }
    }
}
