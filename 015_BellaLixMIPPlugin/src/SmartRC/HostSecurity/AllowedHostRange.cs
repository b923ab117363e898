/*
 * Parses and checks an allowed-host list held in one string. Entries are separated by '|', and
 * each is either 'HN:' followed by a host name or 'start-end' IP addresses.
 * getHostRangesFromConfiguration turns the string into AllowedHostRange objects, and
 * getAllowedHostsFromConfiguration expands them into host names plus every address of each range.
 * CheckCredentialsOfIP compares a caller's address against that list and resolves names through
 * DNS. Setting a real IP bound through the properties switches the entry to the USEIPRANGE marker,
 * and setting a real host name resets both bounds to 0.0.0.0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BellaLix.MIPPlugin.SmartRC.HostSecurity
{
    public class AllowedHostRange
    {
        /// <summary>
        /// Inclusive range bounds; for host-name entries they hold 0.0.0.0.
        /// </summary>
        IPAddress startIpAddress;
        IPAddress endIPAddress;
        private bool useHostname = true;
        /// <summary>
        /// When hostEntry holds USEIPRANGE, the IP bounds define the entry rather than a name.
        /// </summary>
        private string hostEntry = USEIPRANGE;

        public static string USEIPRANGE = "USE IP RANGE";

        public AllowedHostRange(string host, IPAddress startIP, IPAddress endIP)
        {
            this.startIpAddress = startIP;
            this.endIPAddress = endIP;
            this.hostEntry = host;
        }

        public string StartIpAddressString
        {
            get
            {
                if (startIpAddress != null)
                {
                    return startIpAddress.ToString();
                }
                else
                {
                    return "0.0.0.0";
                }
            }

            set
            {
                IPAddress outAddress;
                // Text that cannot be parsed is ignored and the old address is kept. A valid
                // address goes through StartIpAddress, which may switch the entry into range mode.
                if (IPAddress.TryParse(value, out outAddress))
                {
                    StartIpAddress = outAddress;
                }
            }
        }
        public string EndIPAddressString
        {
            get
            {
                if (endIPAddress != null)
                {
                    return endIPAddress.ToString();
                }
                else
                {
                    return "0.0.0.0";
                }
            }

            set
            {
                IPAddress outAddress;
                if (IPAddress.TryParse(value, out outAddress))
                {
                    EndIPAddress = outAddress;
                }
            }
        }

        public IPAddress StartIpAddress
        {
            get
            {
                return startIpAddress;
            }

            set
            {
                startIpAddress = value;
                if (!startIpAddress.ToString().Equals("0.0.0.0"))
                {
                    hostEntry = USEIPRANGE;
                }
            }
        }

        public IPAddress EndIPAddress
        {
            get
            {
                return endIPAddress;
            }

            set
            {
                endIPAddress = value;
                if (!endIPAddress.ToString().Equals("0.0.0.0"))
                {
                    hostEntry = USEIPRANGE;
                }
            }
        }

        public string HostEntry
        {
            get
            {
                if (hostEntry == null)
                {
                    return USEIPRANGE;
                }
                else
                {
                    return hostEntry;
                }
            }
            set
            {
                hostEntry = value;
                if (!hostEntry.Equals(String.Empty) && !hostEntry.Equals(AllowedHostRange.USEIPRANGE))
                {
                    StartIpAddress = IPAddress.Parse("0.0.0.0");
                    EndIPAddress = IPAddress.Parse("0.0.0.0");
                }
            }
        }

        public bool UseHostname
        {
            get => useHostname;
            set => useHostname = value;
        }

        public static List<string> getAllowedHostsFromConfiguration(string allowedHostString)
        {
            List<string> retList = new List<string>();
            List<AllowedHostRange> hostRanges = getHostRangesFromConfiguration(allowedHostString);
            foreach (var hostRange in hostRanges)
            {
                // Host-name entries pass through unresolved; only range entries are expanded into
                // addresses.
                if (!hostRange.hostEntry.Equals(String.Empty) && !hostRange.hostEntry.Equals(AllowedHostRange.USEIPRANGE))
                {
                    retList.Add(hostRange.hostEntry);
                    continue;
                }

                uint ipRangeStartDecimal = ipToUint(hostRange.StartIpAddress.GetAddressBytes());
                uint ipRangeEndDecimal = ipToUint(hostRange.EndIPAddress.GetAddressBytes());
                for (; ipRangeStartDecimal <= ipRangeEndDecimal; ipRangeStartDecimal++)
                {
                    // The IPAddress(long) constructor wants the first octet in the lowest byte, so
                    // the value is byte-reversed first: 0xC0A8010A becomes 0x0A01A8C0, which reads
                    // back as 192.168.1.10.
                    IPAddress outIP = new IPAddress(reverseBytesArray(ipRangeStartDecimal));
                    // Drops duplicates from overlapping ranges; Contains scans the whole list each
                    // time.
                    if (!retList.Contains(outIP.ToString()))
                    {
                        retList.Add(outIP.ToString());
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Swaps the order of the four bytes whatever the machine's endianness; 0x0A0B0C0D becomes
        /// 0x0D0C0B0A.
        /// </summary>
        private static uint reverseBytesArray(uint ip)
        {
            byte[] bytes = BitConverter.GetBytes(ip);
            Array.Reverse(bytes);
            return (uint)BitConverter.ToInt32(bytes, 0);
        }

        private static uint ipToUint(byte[] ipBytes)
        {
            ByteConverter converter = new ByteConverter();
            uint ip = 0;
            int shift = 24;
            foreach (var ipByte in ipBytes)
            {
                if (ip == 0)
                {
                    ip = (uint)converter.ConvertTo(ipByte, typeof(uint)) << shift;
                    shift = shift - 8;
                    continue;
                }

                if (shift >= 8)
                {
                    ip = ip + ((uint)converter.ConvertTo(ipByte, typeof(uint)) << shift);
                }
                else
                {
                    ip = ip + ((uint)converter.ConvertTo(ipByte, typeof(uint)));
                }
                shift = shift - 8;
            }
            return ip;
        }

        public static HostCredentials CheckCredentialsOfIP(IPAddress iPEndPoint, string allowedHosts)
        {
            // Dual-stack sockets report IPv4 callers as ::ffff:a.b.c.d; mapping them back to IPv4
            // lets them equal IPv4 entries.
            if (iPEndPoint.IsIPv4MappedToIPv6)
            {
                iPEndPoint = iPEndPoint.MapToIPv4();
            }
            List<string> allowedIpList = getAllowedHostsFromConfiguration(allowedHosts);
            foreach (var allowedIp in allowedIpList)
            {
                // Entries that parse as addresses are compared directly. Any other entry is
                // treated as a host name and resolved through DNS on every check.
                if (IPAddress.TryParse(allowedIp, out IPAddress allowedAddress))
                {
                    if (allowedAddress.Equals(iPEndPoint))
                    {
                        return HostCredentials.fullAccess;
                    }
                }
                else
                {
                    try
                    {
                        System.Net.IPHostEntry ip4Entry = System.Net.Dns.GetHostEntry(allowedIp);
                        foreach (IPAddress address in ip4Entry.AddressList)
                        {
                            IPAddress outIP = address;
                            if (outIP.IsIPv4MappedToIPv6)
                            {
                                outIP = outIP.MapToIPv4();
                            }
                            if (outIP.Equals(iPEndPoint))
                            {
                                return HostCredentials.fullAccess;
                            }
                        }
                    }
                    catch (Exception e) { }
                }
            }
            // When nothing matches, the result is blocked; this includes an empty allowed list.
            return HostCredentials.blocked;
        }

        public static List<AllowedHostRange> getHostRangesFromConfiguration(string hostRangeString)
        {
            List<AllowedHostRange> retList = new List<AllowedHostRange>();
            // An empty string gives an empty list; a null string throws.
            if (!hostRangeString.Equals(string.Empty))
            {
                string[] hostRanges = hostRangeString.Split('|');
                foreach (string range in hostRanges)
                {
                    if (range.StartsWith("HN:"))
                    {
                        // Host-name entries keep the name with every 'HN:' removed and use
                        // IPAddress.Any for both bounds.
                        retList.Add(new AllowedHostRange(range.Replace("HN:", ""), IPAddress.Any, IPAddress.Any));
                        continue;
                    }
                    // An entry without '-' makes Substring throw before the try, so that exception
                    // leaves this method; an invalid address inside the try only drops that entry.
                    int idx = range.IndexOf("-");
                    string startIP = range.Substring(0, idx);
                    string endIP = range.Substring(idx + 1);
                    try
                    {
                        retList.Add(new AllowedHostRange(AllowedHostRange.USEIPRANGE, IPAddress.Parse(startIP), IPAddress.Parse(endIP)));
                    }
                    catch (Exception e) { }
                }
            }
            return retList;
        }

    }
}
