/*
 * Starts a software lookup for one set of PIT arguments on a background thread. It hands the
 * lookup's progress and final list, or a wrapped error, to the base controller's SetResults. Run
 * starts nothing when a scan is already in progress, and it resets results before the thread
 * starts.
 */
using System;
using System.Net;
using System.Threading;
using IXVEVO.SSF.Common;
using SolutionsFrameworkService.Models;

namespace IXVEVO.SSF.Controllers.Pit
{
    public class PitController : Controller<PitArgs>
    {
        /// <summary>
        /// Read once for all instances. If the setting is missing it stays null, so new Uri in
        /// SoftwareChecker throws, and Worker reports that as a PIT error.
        /// </summary>
        static readonly string SwlsEnvironmentUri;

        static PitController()
        {
            SwlsEnvironmentUri = SsfConfigurationManager.AppSettings["SoftwareLookupServiceBaseUri"];
            if (SwlsEnvironmentUri == null)
                DebugLog.LogDebugMessage("No Software Lookup Service URL found in config file.");
        }

        public PitController(string queryString, ICache<ScanResult> cache, HttpListenerRequest request)
            : base(queryString, cache, request)
        {
        }

        public override void Run()
        {
            if (IsScanInProgress())
                return;

            ResetResults(DateTime.UtcNow);
            new Thread(Worker).Start();
        }

        private void Worker()
        {
            try
            {
                var checker = new SoftwareChecker(SwlsEnvironmentUri, SetResults);
                // Only the seven query fields are copied; SwlsResult stays null.
                checker.GetSoftware(new PitArgs
                    {
                        CC = Param.CC,
                        Client = Param.Client,
                        FriendlyName = Param.FriendlyName,
                        LC = Param.LC,
                        OS = Param.OS,
                        PID = Param.PID,
                        ProductNumber = Param.ProductNumber
                    });
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage(string.Format("Error in PIT: {0}", e.Message));

                SetResults(100, DateTime.UtcNow, new Exception(ErrorCodes.PitError, e));
            }
        }

        protected override string GetKey()
        {
            return Param.GetKey();
        }
    }
}
