/*
 * Looks up the software listed for a product, then marks each entry with how its installed version
 * compares to the listed one. GetSoftware calls SwlsClient and reports progress 50 with the raw
 * list. It then fills Status and OldVersion on those same objects and reports 100 with the same
 * list before returning it. The installed version comes from FusionHarvester when its type matches
 * the entry's, otherwise from VersionChecker.
 */
using System;
using System.Collections.Generic;
using FusionHarvester;
using IXVEVO.SSF.Common;
using SolutionsFrameworkService.Models;

namespace IXVEVO.SSF.Controllers.Pit
{
    /// <summary>
    /// Used to generate new results. For controller use a worker thread.
    /// </summary>
    public class SoftwareChecker
    {
        private readonly string _swlsEnvironmentUri;
        private readonly Action<int, DateTime, object> _callback;

        /// <summary>
        /// Without a callback, progress reports are a no-op.
        /// </summary>
        public SoftwareChecker(string swlsEnvironmentUri)
            : this(swlsEnvironmentUri, null)
        {
        }

        public SoftwareChecker(string swlsEnvironmentUri, Action<int, DateTime, object> callback)
        {
            _swlsEnvironmentUri = swlsEnvironmentUri;
            _callback = callback ?? ((p, d, r) => { });
        }

        public List<SwlsObject> GetSoftware(PitArgs pitArgs)
        {
            var client = new SwlsClient(new Uri(_swlsEnvironmentUri));
            var software = client.CallSoftwareLookupService(new PitArgs
                {
                    CC = pitArgs.CC,
                    Client = pitArgs.Client,
                    FriendlyName = pitArgs.FriendlyName,
                    LC = pitArgs.LC,
                    OS = pitArgs.OS,
                    PID = pitArgs.PID,
                    ProductNumber = pitArgs.ProductNumber
                });

            // This list is the same instance that is updated in place below, so anyone holding it
            // sees Status and OldVersion change afterwards.
            _callback(50, DateTime.UtcNow, software);

            foreach (var swlsObject in software)
            {
                FusionHarvester.FusionHarvester fusionHarvester = new FusionHarvester.FusionHarvester();
                FusionInstallInformation installInfo = fusionHarvester.HarvestLaserJetInformation(swlsObject.UpgradeCode, swlsObject.FriendlyName);

                string installerVersion = "";
                // The Fusion version counts only when both types are set and match ignoring case;
                // in every other case it stays empty, so the fallback below runs.
                if (installInfo != null && installInfo.Type != null && swlsObject.Type != null)
                    installerVersion = installInfo.Type.Equals(swlsObject.Type, StringComparison.OrdinalIgnoreCase)
                                            ? installInfo.InstanceVersion : "";

                if (string.IsNullOrEmpty(installerVersion))
                    installerVersion = VersionChecker.GetInstallerVersion(swlsObject.UpgradeCode);

                swlsObject.Status = CompareVersion(installerVersion, swlsObject.Version);
                swlsObject.OldVersion = installerVersion ?? "";
            }

            _callback(100, DateTime.UtcNow, software);

            return software;
        }

        private static string CompareVersion(string installer, string swls)
        {
            string change = string.Empty;
            // Null and empty both mean not installed. Otherwise both strings go through Version,
            // which throws on a malformed or null value and so ends GetSoftware. A newer installed
            // version leaves the result empty. For example, "1.0" against "1.0.0" gives out of
            // date, because an absent build part counts as -1.
            if (!string.IsNullOrEmpty(installer))
            {
                Version iv = new Version(installer);
                Version sv = new Version(swls);
                var compared = iv.CompareTo(sv);
                if (compared < 0)
                {
                    change = "out of date";
                }
                else if (compared == 0)
                {
                    change = "current";
                }
            }
            else
            {
                change = "not installed";
            }
            return change;
        }
    }
}
