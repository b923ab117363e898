/*
 * Keeps a cached list of product versions, refreshed once a minute by fetching the installation
 * page from the current site's server and parsing it, and answers requests for latest versions
 * from that cache. Init starts the polling loop on the thread pool. The loop first subscribes the
 * request handler to the ProductInfoMessage instance, then alternates fetch, parse and replace
 * with a one-minute wait. Close shuts the message instance and stops the loop through the shared
 * flag and token source.
 */
using SELRANO.ProductInfoHelper;
using DalvoLia;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace QuadeVik.ProductManager.Background
{
    public class LicenseManagerBackgroundPlugin : BackgroundPlugin
    {
        Guid _serviceInstanceId = Guid.NewGuid();
        private object _eventReceiver;
        /// <summary>
        /// Close sets both this flag and cancels cts; either one ends the polling loop.
        /// </summary>
        private bool isRunning = true;
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// A successful poll replaces this list as a whole rather than editing it. It starts empty,
        /// so a request that arrives before the first successful fetch gets ProductNotFound for
        /// every entry.
        /// </summary>
        private List<ProductInfo> latestProdutInfoList = new List<ProductInfo>();

        public override Guid Id
        {
            get { return LicenseManagerDefinition.EventServerLicenseManagerBackgroundPlugin; }
        }

        public override string Name
        {
            get { return "ER.LicenseManager BackgroundPlugin"; }
        }
        public override void Init()
        {
            // The loop runs on the thread pool without being awaited, so Init returns at once and
            // errors that escape the loop are not observed here.
            _ = Task.Run(() => CollectDownloadManagerVersions(cts.Token));
        }

        /// <summary>
        /// The sender is an object array: element 0 is the FQID to reply to, and element 1 is the
        /// list of requested products. The reply has one entry per requested product, in request
        /// order. For example, requesting [A, B] when only "a" is cached yields [cached a,
        /// ProductNotFound].
        /// </summary>
        private void EventSenderBackgroundPlugin_GetLatestProductRequestReceived(object sender, EventArgs e)
        {
            object[] comm = sender as object[];
            FQID sendToFqid = comm[0] as FQID;
            List<ProductInfo> desiredProductList = comm[1] as List<ProductInfo>;
            List<ProductInfo> latestList = new List<ProductInfo>();

            foreach (ProductInfo desiredProduct in desiredProductList)
            {
                bool isFound = false;
                foreach (ProductInfo latestProduct in this.latestProdutInfoList)
                {
                    // Names are compared in lower case, and the first cached match wins.
                    if (latestProduct.Name.ToLower().Equals(desiredProduct.Name.ToLower()))
                    {
                        latestList.Add(latestProduct);
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    latestList.Add(ProductInfo.ProductNotFound);
                }
            }

            ProductInfoMessage.sendGetLatestProductVersionResponse(latestList, sendToFqid);
        }

        private async Task CollectDownloadManagerVersions(CancellationToken token)
        {
            // The subscription happens inside the loop task, so requests are answered only once
            // that task has started.
            ProductInfoMessage.CreateInstance(true, null, true, 500).GetLatestProductRequestReceived += EventSenderBackgroundPlugin_GetLatestProductRequestReceived;
            string baseUrl = EnvironmentManager.Instance.CurrentSite.ServerId.ServerHostname + ":" + EnvironmentManager.Instance.CurrentSite.ServerId.Serverport + "/Installation/";
            string url = baseUrl + "default-en-US.htm";
            if (EnvironmentManager.Instance.CurrentSite.ServerId.Serverport == 443)
            {
                url = "https://" + url;
                baseUrl = "https://" + baseUrl;
            }
            else
            {
                url = "http://" + url;
                baseUrl = "http://" + baseUrl;
            }
            // One client is reused for every poll until the loop ends.
            using (HttpClient client = new HttpClient())
            {
                while (isRunning)
                {
                    if (token.IsCancellationRequested)
                        break;
                    try
                    {
                        string response = await client.GetStringAsync(url);

                        // On a failed fetch or parse the previous list stays in place.
                        List<ProductInfo> mslList = ProductInfoParser.ParseProducts(baseUrl, response);

                        lock (latestProdutInfoList)
                        {
                            latestProdutInfoList = mslList;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore failed requests, timeouts and unparsable pages
                    }

                    try
                    {
                        // The token is passed to the delay so that cancelling ends the wait at
                        // once; the resulting TaskCanceledException ends the loop.
                        await Task.Delay(TimeSpan.FromMinutes(1), token);
                    }
                    catch (TaskCanceledException)
                    {
                        Console.WriteLine("Delay interrupted, stopping immediately.");
                        break;
                    }
                }
            }

        }

        public override void Close()
        {
            // The message instance is closed before the loop is signalled to stop.
            ProductInfoMessage msg = ProductInfoMessage.Instance();
            msg?.Close();
            isRunning = false;
            cts.Cancel();
            cts = null;
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            // The plugin is loaded only in the Administration environment.
            get { return new List<EnvironmentType>() { EnvironmentType.Administration }; }
        }
    }
}
