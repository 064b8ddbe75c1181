/*
 * Holds Windows and network helpers. One resolves a path on a mapped drive to its UNC form through
 * mpr's WNetGetUniversalName with a size-query-then-fetch call pair. Others pick a network adapter
 * by predicate, falling back to the first adapter, and format its MAC address or read its first
 * IPv4 address. The last opens a TCP connection by trying each address DNS returns for a host
 * until one connects.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Linq;
using System.ComponentModel;

namespace ValviVik.CribMaster.Util
{
    public static class Network
    {
        #region // for map network volume to UNC
        
        private const Int32 NO_ERROR = 0x0;
        private const Int32 ERROR_MORE_DATA = 0xEA;
        private const Int32 ERROR_NOT_CONNECTED = 0x8CA;
        private const Int32 UNIVERSAL_NAME_INFO_LEVEL = 0x00000001;
        [DllImport("mpr.dll")]
        private static extern Int32 WNetGetUniversalName(
            string lpLocalPath,
            Int32 dwInfoLevel,
            ref UNIVERSAL_NAME_INFO lpBuffer,
            ref Int32 lpBufferSize);

        /// <summary>
        /// This overload takes a raw buffer, so the caller can allocate exactly the size reported
        /// by the first call.
        /// </summary>
        [DllImport("mpr", CharSet = CharSet.Auto)]
        private static extern int WNetGetUniversalName(
            string lpLocalPath,
            int dwInfoLevel,
            IntPtr lpBuffer, 
            ref int lpBufferSize);
        
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct UNIVERSAL_NAME_INFO
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpUniversalName;
        }
        
        /// <summary>
        /// The first call passes a zero size to learn the needed size, which comes back in
        /// dwBufferSize with ERROR_MORE_DATA. The second call fills a buffer of that size. Any
        /// other nonzero result ends in a Win32Exception.
        /// </summary>
        public static string ConvertLocalPathToUnc(string mappedDrive)
        {
            UNIVERSAL_NAME_INFO universalNameInfo = new UNIVERSAL_NAME_INFO();
            Int32 dwBufferSize = 0;
            Int32 result = WNetGetUniversalName(mappedDrive, UNIVERSAL_NAME_INFO_LEVEL, 
                                    (IntPtr)IntPtr.Size, ref dwBufferSize);
            if (ERROR_MORE_DATA == result)
            {
                IntPtr pBuffer = Marshal.AllocHGlobal(dwBufferSize);
                try
                {
                    result = WNetGetUniversalName(mappedDrive, UNIVERSAL_NAME_INFO_LEVEL, pBuffer, ref dwBufferSize);
                    if (NO_ERROR == result)
                    {
                        // The structure's string points into pBuffer, so it has to be marshalled
                        // into a managed string here, before the finally block frees the buffer.
                        universalNameInfo = (UNIVERSAL_NAME_INFO)Marshal.PtrToStructure(pBuffer, typeof(UNIVERSAL_NAME_INFO));
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pBuffer);
                }
            }
            if (result == 0)
                return universalNameInfo.lpUniversalName;

            // The exception carries the Win32 code from WNetGetUniversalName and the system
            // message for it.
            throw new Win32Exception(result);
        }


        #endregion

        public static NetworkInterface GetDefaultNetwork()
        {
            return GetNetwork(DefaultNetworkFilter, true);
            
        }
        public static Boolean DefaultNetworkFilter(NetworkInterface adapter)
        {
            return adapter.OperationalStatus == OperationalStatus.Up;
        }
        /// <summary>
        /// Returns the first adapter that passes decide, in GetAllNetworkInterfaces order. If none
        /// passes and bFirstAsDefault is true, the first adapter is returned even though it failed
        /// the filter, e.g. one that is down. Null results only when there are no adapters or the
        /// flag is false.
        /// </summary>
        public static NetworkInterface GetNetwork(Func<NetworkInterface, Boolean> decide, Boolean bFirstAsDefault)
        {
            NetworkInterface[] adapters
                = NetworkInterface.GetAllNetworkInterfaces();

            NetworkInterface adapter = null;

            foreach (NetworkInterface it in adapters)
            {
                if (decide(it))
                {
                    adapter = it;
                    break;
                }
            }

            if ((adapter == null && adapters.Length > 0 && bFirstAsDefault))
                adapter = adapters[0];
            
            return adapter;
        }


        /// <summary>
        /// Because the fallback flag is true, an empty string comes back only when the machine has
        /// no adapters.
        /// </summary>
        public static String GetMACAddress(Func<NetworkInterface, Boolean> decide)
        {
            NetworkInterface adapter = GetNetwork(decide, true);
            if (adapter != null)
            {
                return GetFormattedMACAddress(adapter);
            }

            return String.Empty;

        }
        public static String GetDefaultMACAddress()
        {
            return GetMACAddress(DefaultNetworkFilter);
        }


        /// <summary>
        /// The adapter can be a down one chosen by the fallback, and null comes back when it has no
        /// IPv4 unicast address.
        /// </summary>
        public static IPAddress GetDefaultIPAddress()
        {
            NetworkInterface adapter = GetDefaultNetwork();
            if (adapter != null)
            {
                return GetDefaultIPAddress(adapter);
            }

            return null;
        }
        /// <summary>
        /// Joins the bytes as two-digit uppercase hex separated by '-', e.g. {0x00,0x1A,0x2B} gives
        /// "00-1A-2B". An empty physical address gives an empty string.
        /// </summary>
        public static String GetFormattedMACAddress(NetworkInterface adapter)
        {
            StringBuilder sbuilder = new StringBuilder();
            var address = adapter.GetPhysicalAddress();
            var bytes = address.GetAddressBytes();
            foreach (var it in bytes)
            {
                sbuilder.Append(it.ToString("X2") + "-");
            }
            return sbuilder.ToString().TrimEnd('-');
        }

        /// <summary>
        /// IPv6 entries are skipped, so an adapter with only IPv6 addresses yields null.
        /// </summary>
        public static IPAddress GetDefaultIPAddress(NetworkInterface ifc)
        {
            var gateway = ifc.GetIPProperties();
            foreach (var address in gateway.UnicastAddresses)
            {
                if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address.Address; // just get the first Internet address.
                }
            }

            return null;
        }

        // DnsEndPoint's don't work in all cases so this shows
        // how to properly connect to a host with Multiple-Ip-Addresses
        // (such as www.microsoft.com)
        public static Socket ConnectSocket(string server, int port)
        {
            // Stays null, and null is returned, when DNS gives no addresses or none of them
            // accepts the connection.
            Socket s = null;
            // Dns.GetHostEntry throws for a name it cannot resolve, and that exception reaches the
            // caller.
            IPHostEntry hostEntry = null;

            // Get host related information.
            hostEntry = Dns.GetHostEntry(server);

            // Loop through the AddressList to obtain the supported AddressFamily. This is to avoid
            // an exception that occurs when the host IP Address is not compatible with the address family
            // (typical in the IPv6 case).
            foreach (IPAddress address in hostEntry.AddressList)
            {
                // Each socket is created with the address family of its endpoint, so IPv4 and IPv6
                // addresses each get a matching socket.
                IPEndPoint ipe = new IPEndPoint(address, port);
                Socket tempSocket =
                    new Socket(ipe.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                try
                {
                    tempSocket.Connect(ipe);
                }
                catch (SocketException)
                {
                    // A refused or unreachable address closes its socket, and the next address is
                    // tried.
                    tempSocket.Close();
                    continue;
                }

                // The first connected socket is returned, and the caller owns it and must close
                // it.
                if (tempSocket.Connected)
                {
                    s = tempSocket;
                    break;
                }
            }
            return s;
        }
    }
}
