// Stand-ins for the asset-manager server's MonitoringAPIService, PermissionAPIService and
// SystemAPIService: statistics of the location reads AssetManager took in, its gateways, itself
// as the one asset manager, the permissions it holds and its version.
using System;
using System.Linq;

namespace SelviRio.AssetManagerServer
{
    public class MonitoringService
    {
        const string Process = "location";
        readonly AssetManager server;

        internal MonitoringService(AssetManager server)
        {
            this.server = server;
        }

        /// <summary>The location reads over all gateways.</summary>
        public ProcessStatisticsDTO[] findAssetManagerStatistics()
        {
            lock (server.Sync) {
                long[] sum = new long[4];
                foreach (long[] counts in server.Reports.Values)
                    for (int i = 0; i < 4; i++) sum[i] += counts[i];
                return new[] { Statistics(sum) };
            }
        }

        /// <summary>Each gateway with the location reads seen through it.</summary>
        public GatewayInfoDTO[] findAllGateways()
        {
            lock (server.Sync)
                return server.Gateways.Values.OrderBy(g => g.id).Select(g => {
                    long[] counts;
                    server.Reports.TryGetValue(g.id, out counts);
                    return new GatewayInfoDTO {
                        gateway = g, engineIp = g.ipAddress, engineConnected = g.status == GatewayStatusDTO.ACTIVE,
                        uptime = (long)(DateTime.UtcNow - server.Started).TotalSeconds,
                        processStatistics = new[] { Statistics(counts ?? new long[4]) },
                    };
                }).ToArray();
        }

        public AssetManagerHeartbeatDTO[] findAllAssetManagers()
        {
            return new[] { new AssetManagerHeartbeatDTO { managerId = server.ManagerId, active = true, lastHeartbeat = DateTime.Now } };
        }

        static ProcessStatisticsDTO Statistics(long[] counts)
        {
            return new ProcessStatisticsDTO {
                processName = Process, totalNumber = counts[0], numberOfSuccess = counts[1], numberOfFailed = counts[2], numberOfIgnored = counts[3],
            };
        }
    }

    public class PermissionService
    {
        readonly AssetManager server;

        internal PermissionService(AssetManager server)
        {
            this.server = server;
        }

        public PermissionDTO[] finadAllPermissions()
        {
            lock (server.Sync)
                return server.Permissions.OrderBy(p => p.id).ToArray();
        }
    }

    public class SystemService
    {
        readonly AssetManager server;

        internal SystemService(AssetManager server)
        {
            this.server = server;
        }

        public string getMobileViewVersion()
        {
            return server.Version;
        }
    }
}
