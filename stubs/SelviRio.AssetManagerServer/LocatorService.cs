// Stand-in for the asset-manager server's LocatorAPIService: finds assets' current locations by area,
// zone, map, criteria or saved search, near a point or an asset, and their location and zone history,
// computed from what AssetManager holds. Method and parameter order follow the client proxy
// (in0, in1, ... there); the names here say what each parameter is taken to mean.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviRio.AssetManagerServer
{
    public class LocatorService
    {
        readonly AssetManager server;

        internal LocatorService(AssetManager server)
        {
            this.server = server;
        }

        /// <summary>Answers that take no layout carry the whole asset.</summary>
        static readonly AssetEntitiesLayout Whole = new AssetEntitiesLayout { department = true, tags = true };

        public LocationDTO findAssetCurrentLocation(long assetId)
        {
            lock (server.Sync) {
                AssetManager.Find(server.Assets, assetId, "asset");
                LocationDTO current = Current().FirstOrDefault(l => l.asset.id == assetId);
                return current == null ? null : Shape(current, Whole);
            }
        }

        public LocationDTO[] findAssetsCurrentLocation(long[] assetIds)
        {
            lock (server.Sync)
                return Current().Where(l => assetIds != null && assetIds.Contains(l.asset.id)).Select(l => Shape(l, Whole)).ToArray();
        }

        public LocatorQueryResultDTO findAssetsCurrentLocationByArea(long areaId, QueryDTO query)
        {
            lock (server.Sync) {
                AssetManager.Find(server.Areas, areaId, "area");
                return Page(Current().Where(l => InArea(l.map, areaId)), Whole, query);
            }
        }

        public LocatorQueryResultDTO findAssetsCurrentLocationByZone(long zoneId, QueryDTO query)
        {
            lock (server.Sync) {
                AssetManager.Find(server.Zones, zoneId, "zone");
                return Page(Current().Where(l => InZone(l, zoneId)), Whole, query);
            }
        }

        public LocatorQueryResultDTO findAssetsCurrentLocationByMap(long mapId, QueryDTO query)
        {
            lock (server.Sync) {
                AssetManager.Find(server.Maps, mapId, "map");
                return Page(Current().Where(l => l.map.id == mapId), Whole, query);
            }
        }

        public LocatorQueryResultDTO findAssetsCurrentLocationByCriteria(AssetCriteriaDTO criteria, QueryDTO query)
        {
            lock (server.Sync)
                return Page(Current().Where(l => Matches(l, criteria)), Whole, query);
        }

        public LocatorQueryResultDTO findAssetsCurrentLocationBySearchCriteria(AssetSearchCriteriaDTO criteria, AssetEntitiesLayout layout, QueryDTO query)
        {
            lock (server.Sync)
                return Page(Current().Where(l => Matches(l, criteria)), layout, query);
        }

        public LocatorQueryResultDTO findAssetsCurrentLocationBySavedSearch(long savedSearchId, AssetEntitiesLayout layout, QueryDTO query)
        {
            lock (server.Sync)
                return findAssetsCurrentLocationBySearchCriteria(AssetManager.Find(server.SavedSearches, savedSearchId, "saved search"), layout, query);
        }

        public LocatorQueryResultDTO findAssetsNearPoint(long mapId, PointDTO point, int distance, AssetCriteriaDTO criteria, QueryDTO query)
        {
            lock (server.Sync)
                return Near(mapId, point, distance, 0, l => Matches(l, criteria), Whole, query);
        }

        public LocatorQueryResultDTO findAssetsNearPointByCriteria(long mapId, PointDTO point, int distance, AssetSearchCriteriaDTO criteria, AssetEntitiesLayout layout, QueryDTO query)
        {
            lock (server.Sync)
                return Near(mapId, point, distance, 0, l => Matches(l, criteria), layout, query);
        }

        public LocatorQueryResultDTO findAssetsNearPointBySavedSearch(long mapId, PointDTO point, int distance, long savedSearchId, AssetEntitiesLayout layout, QueryDTO query)
        {
            lock (server.Sync)
                return findAssetsNearPointByCriteria(mapId, point, distance, AssetManager.Find(server.SavedSearches, savedSearchId, "saved search"), layout, query);
        }

        public LocatorQueryResultDTO findAssetsNearAsset(long assetId, int distance, AssetCriteriaDTO criteria, QueryDTO query)
        {
            lock (server.Sync) {
                LocationDTO here = Located(assetId);
                return Near(here.map.id, here.point, distance, assetId, l => Matches(l, criteria), Whole, query);
            }
        }

        public LocatorQueryResultDTO findAssetsNearAssetByCriteria(long assetId, int distance, AssetSearchCriteriaDTO criteria, AssetEntitiesLayout layout, QueryDTO query)
        {
            lock (server.Sync) {
                LocationDTO here = Located(assetId);
                return Near(here.map.id, here.point, distance, assetId, l => Matches(l, criteria), layout, query);
            }
        }

        public LocatorQueryResultDTO findAssetsNearAssetBySavedSearch(long assetId, int distance, long savedSearchId, AssetEntitiesLayout layout, QueryDTO query)
        {
            lock (server.Sync)
                return findAssetsNearAssetByCriteria(assetId, distance, AssetManager.Find(server.SavedSearches, savedSearchId, "saved search"), layout, query);
        }

        /// <summary>The asset's locations from 'from' to 'to' (either open), oldest first.</summary>
        public LocationDTO[] findAssetsHistoryLocation(DateTime? from, DateTime? to, long assetId)
        {
            lock (server.Sync)
                return Between(from, to, assetId).Select(l => Shape(l, Whole)).ToArray();
        }

        /// <summary>The zones the asset entered from 'from' to 'to', in the order it entered them.</summary>
        public ZoneDTO[] findAssetsHistoryZone(DateTime? from, DateTime? to, long assetId)
        {
            lock (server.Sync) {
                List<ZoneDTO> entered = new List<ZoneDTO>();
                ZoneDTO[] before = new ZoneDTO[0];
                foreach (LocationDTO l in Between(from, to, assetId)) {
                    entered.AddRange(l.zones.Where(z => !before.Contains(z)));
                    before = l.zones;
                }
                return entered.ToArray();
            }
        }

        /// <summary>The latest location of every asset that has one, by asset id.</summary>
        IEnumerable<LocationDTO> Current()
        {
            return server.History.Where(h => h.Value.Count > 0).OrderBy(h => h.Key).Select(h => h.Value[h.Value.Count - 1]);
        }

        LocationDTO Located(long assetId)
        {
            AssetManager.Find(server.Assets, assetId, "asset");
            LocationDTO here = Current().FirstOrDefault(l => l.asset.id == assetId);
            if (here == null) throw new ArgumentException("Asset " + assetId + " has no location");
            return here;
        }

        IEnumerable<LocationDTO> Between(DateTime? from, DateTime? to, long assetId)
        {
            AssetManager.Find(server.Assets, assetId, "asset");
            List<LocationDTO> history;
            if (!server.History.TryGetValue(assetId, out history)) return new LocationDTO[0];
            return history.Where(l => (from == null || l.dateCreated.ToUniversalTime() >= from.Value.ToUniversalTime())
                                   && (to == null || l.dateCreated.ToUniversalTime() <= to.Value.ToUniversalTime())).ToList();
        }

        /// <summary>Assets on the map within the distance of the point (but the one excluded), nearest first.</summary>
        LocatorQueryResultDTO Near(long mapId, PointDTO point, int distance, long excluded, Func<LocationDTO, bool> filter, AssetEntitiesLayout layout, QueryDTO query)
        {
            AssetManager.Find(server.Maps, mapId, "map");
            if (point == null) throw new ArgumentException("No point given");
            return Page(Current()
                .Where(l => l.map.id == mapId && l.asset.id != excluded && Distance(l.point, point) <= distance && filter(l))
                .OrderBy(l => Distance(l.point, point)), layout, query);
        }

        static double Distance(PointDTO a, PointDTO b)
        {
            return Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        static bool InArea(MapDTO map, long areaId)
        {
            for (AreaDTO area = map.area; area != null; area = area.parent)
                if (area.id == areaId) return true;
            return false;
        }

        static bool InZone(LocationDTO l, long zoneId)
        {
            return l.zones.Any(z => z.id == zoneId);
        }

        static bool Matches(LocationDTO l, AssetCriteriaDTO c)
        {
            AssetDTO a = l.asset;
            return c == null
                || (Contains(a.name, c.name)
                    && (c.departmentId == null || (a.department != null && a.department.id == c.departmentId))
                    && (c.activityStatus == null || a.activityStatus == c.activityStatus));
        }

        static bool Matches(LocationDTO l, AssetSearchCriteriaDTO c)
        {
            AssetDTO a = l.asset;
            return c == null
                || ((Contains(a.name, c.text) || (!string.IsNullOrEmpty(a.description) && Contains(a.description, c.text)))
                    && (c.areaIds == null || c.areaIds.Length == 0 || c.areaIds.Any(id => InArea(l.map, id)))
                    && (c.zoneIds == null || c.zoneIds.Length == 0 || c.zoneIds.Any(id => InZone(l, id)))
                    && (c.departmentIds == null || c.departmentIds.Length == 0 || (a.department != null && c.departmentIds.Contains(a.department.id))));
        }

        /// <summary>Case-blind substring test; no text asked for matches everything.</summary>
        static bool Contains(string value, string wanted)
        {
            return string.IsNullOrEmpty(wanted) || (value ?? "").IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The page the query asks for (numbered from 1; no query or size 0: everything).</summary>
        static LocatorQueryResultDTO Page(IEnumerable<LocationDTO> rows, AssetEntitiesLayout layout, QueryDTO query)
        {
            List<LocationDTO> all = rows.ToList();
            int size = query != null && query.pageSize > 0 ? query.pageSize : Math.Max(all.Count, 1);
            int number = query != null && query.pageNumber > 0 ? query.pageNumber : 1;
            return new LocatorQueryResultDTO {
                locations = all.Skip((number - 1) * size).Take(size).Select(l => Shape(l, layout)).ToArray(),
                page = new PageDTO { pageNumber = number, pageSize = size, totalElements = all.Count, totalPages = (all.Count + size - 1) / size },
            };
        }

        /// <summary>A copy of the location whose asset carries only the entities the layout asks for.</summary>
        static LocationDTO Shape(LocationDTO l, AssetEntitiesLayout layout)
        {
            AssetDTO a = l.asset;
            return new LocationDTO {
                id = l.id, dateCreated = l.dateCreated, map = l.map, point = l.point, gateway = l.gateway, zones = l.zones,
                tagDTO = l.tagDTO, batteryStatus = l.batteryStatus,
                asset = new AssetDTO {
                    id = a.id, name = a.name, description = a.description, activityStatus = a.activityStatus, version = a.version,
                    department = layout != null && layout.department ? a.department : null,
                    tags = layout != null && layout.tags ? a.tags : null,
                },
            };
        }
    }
}
