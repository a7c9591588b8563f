/*
 * Copies environment configuration into settable properties once, when the object is constructed,
 * from ConfigurationManager.GetEnvConfig(). If no configuration is returned, every property keeps
 * its default: null strings, false, zero and a null Infrastructure.
 */
using GalneRio.Core.Configuration;
using GalneRio.Core.Models;

namespace GalneRio.Configuration
{
    public class ConfigurationState
    {
        public bool applicationForceUpgrade { get; set; }
        public string latestAppVersion { get; set; }
        public string latestAppVersionURL { get; set; }

        public Infrastructure Infrastructure { get; set; }

        public int SessionTimeMins { get; set; }
        public string maintenanceMessage { get; set; }

        public string versionNumber { get; set; }
        public ConfigurationState()
        {
            var cfg = ConfigurationManager.GetEnvConfig();
            // Returning early skips every assignment below, so callers can see unset values.
            if (cfg is null)
                return;

            Infrastructure = cfg.Infrastructure;
            applicationForceUpgrade = cfg.ApplicationForceUpgrade;
            // This reads through cfg.Infrastructure, so it expects that object to be non-null.
            versionNumber = cfg.Infrastructure.VersionNumber;
            latestAppVersion = cfg.LatestAppVersion;
            latestAppVersionURL = cfg.LatestAppVersionURL;
            SessionTimeMins = cfg.SessionTimeMins;
            maintenanceMessage = cfg.MaintenanceMessage;
        }
    }
}
