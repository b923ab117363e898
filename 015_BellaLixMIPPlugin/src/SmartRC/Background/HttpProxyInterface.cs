/*
 * Sends an HTTP GET to a URL and returns the response body as a string, or a message starting with
 * "NOK failed" when the URL is malformed, the host has no IPv4 or IPv6 address, DNS lookup throws,
 * the request fails or it times out. The host is resolved first and the request goes to the first
 * address found instead of the name.
 */
using BellaLix.MIPPlugin.SmartRC.Logging;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class HttpProxyInterface
    {
        public static async Task<string> CallProxyHTTPClient(string url, string user, string pass, bool needAuthentication)
        {
            Uri uri;
            try
            {
                uri = new Uri(url);
            }
            catch (UriFormatException e)
            {
                return "NOK failed: Invalid URL format: " + e.Message;
            }

            HttpClientHandler httpClientHandler = new HttpClientHandler();
            if (needAuthentication)
            {
                // Credentials are attached only when needAuthentication is true; otherwise user
                // and pass are ignored.
                httpClientHandler.Credentials = new NetworkCredential(user, pass);
            }

            // Only certificates with no policy errors are accepted; any other result is logged and
            // rejected, which then fails the request.
            httpClientHandler.ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, cetChain, policyErrors) =>
            {
                if (policyErrors == System.Net.Security.SslPolicyErrors.None)
                {
                    return true;
                }
                else
                {
                    Logging.Logging.getLoggingInstance().printOut("Http Proxy interface connection failed with certification validation issue.", false, true);
                    return false;
                }
            };

            // Attempt to resolve DNS and handle both IPv4 and IPv6
            string resolvedUrl = url;
            try
            {
                var ipv4Addresses = Dns.GetHostAddresses(uri.Host).Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray();
                if (ipv4Addresses.Length > 0)
                {
                    resolvedUrl = $"{uri.Scheme}://{ipv4Addresses[0]}:{uri.Port}{uri.PathAndQuery}";
                }
                else
                {
                    // IPv6 is tried only when no IPv4 address exists; the literal needs square
                    // brackets inside a URL.
                    var ipv6Addresses = Dns.GetHostAddresses(uri.Host).Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6).ToArray();
                    if (ipv6Addresses.Length > 0)
                    {
                        resolvedUrl = $"{uri.Scheme}://[{ipv6Addresses[0]}]:{uri.Port}{uri.PathAndQuery}";
                    }
                    else
                    {
                        return "NOK failed: No valid addresses found (neither IPv4 nor IPv6).";
                    }
                }
            }
            catch (System.Net.Sockets.SocketException e)
            {
                return "NOK failed: DNS resolution failed: " + e.Message;
            }

            HttpClient client = new HttpClient(httpClientHandler);
            // Ten seconds; a timeout surfaces as TaskCanceledException, caught below.
            client.Timeout = new TimeSpan(0,0,10);

            try
            {
                using (HttpResponseMessage response = await client.GetAsync(resolvedUrl))
                {
                    // The status code is not checked, so an error page body is returned like
                    // normal content.
                    string responseContent = await response.Content.ReadAsStringAsync();
                    return responseContent;
                }
            }
            catch (HttpRequestException e)
            {
                return "NOK failed:" + e.Message;
            }
            catch (TaskCanceledException e)
            {
                return "NOK failed:" + e.Message;
            }
        }
    }
}
