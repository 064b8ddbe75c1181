/*
 * Declares an updater contract. One method takes an update location with version and license data
 * and reports success as a bool. Others list available updates (all of them, or filtered by
 * release date or version) or download and apply them. Two events signal that downloading and
 * applying have finished.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    public interface IAutoUpdater
    {
        bool SetDownloadURL(string cmVersion, Uri updatesUri, Version currentVersion, DateTime licenseExpiration);

        List<SoftwareUpdateInfo> GetAvailableUpdatesByReleaseDate(DateTime releaseDate);

        List<SoftwareUpdateInfo> GetAvailableUpdatesByVersion(string releaseVersion);

        List<SoftwareUpdateInfo> ListAvailableUpdates();

        void DownloadAndApplyAllUpdates();

        void DownloadAndApplyUpdatesToReleaseDate(DateTime releaseDate);

        void DownloadAndApplyUpdatesToVersion(string minReleaseVersion);

        void DownloadAndApplyUpdates(List<SoftwareUpdateInfo> updatesToDownload);

        event EventHandler<AutoUpdaterEventArgs> DownloadUpdatesComplete;

        event EventHandler<AutoUpdaterEventArgs> ApplyingUpdatesComplete;
    }
}
