/*
 * Runs the service on a background thread of the test process, with the registry redirected to a
 * new folder and seeded with installer and harvested records for the items. The static constructor
 * finishes the seeding and waits until the listener accepts connections, so every test finds the
 * service ready. Tests then scan over HTTP or call SoftwareChecker directly. WithLookup runs the
 * external lookup script only around the tests that need it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Script.Serialization;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.Controllers.Pit;
using Microsoft.Win32;
using SolutionsFrameworkService.Models;
using Xunit;

namespace SolutionsFrameworkService.Tests
{
    /// <summary>
    /// Drives the service as a caller does, against the lookup stand-in of stubs/swls and products
    /// recorded in a temporary registry folder.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Main listens on App.config's ListenerPrefix while the constructor polls port 8192, so
        /// the two must agree.
        /// </summary>
        private const string Service = "http://localhost:8192/";
        private const string Lookup = "http://localhost:8193";
        private const string Installer = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\";
        /// <summary>
        /// Harvested records sit under the friendly name, so scans must send FriendlyName "Office
        /// &amp; Printer", URL-encoded as Office+%26+Printer.
        /// </summary>
        private const string Harvested = @"SOFTWARE\Fusion\Office & Printer\";

        static ServiceTests()
        {
            // Set before the first Record call, so the test's writes and the service's reads share
            // the new folder under the temp directory.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            // Item 1: the installer registered 1.5 under the packed form of its upgrade code.
            Record(Installer + @"UpgradeCodes\87654321CBA90FED21436587A9CBED0F", "PRODUCT1", "");
            Record(Installer + @"UserData\S-1-5-18\Products\PRODUCT1\InstallProperties", "DisplayVersion", "1.5");
            // Item 2: the harvested record is of another type, so the installer's 3.1 decides.
            Record(Harvested + "{22222222-2222-2222-2222-222222222222}", "Type", "Driver");
            Record(Harvested + "{22222222-2222-2222-2222-222222222222}", "InstanceVersion", "1.0");
            Record(Installer + @"UpgradeCodes\22222222222222222222222222222222", "PRODUCT2", "");
            Record(Installer + @"UserData\S-1-5-18\Products\PRODUCT2\InstallProperties", "DisplayVersion", "3.1");
            // Item 4: only harvested, its type differing in case from the item's.
            Record(Harvested + "{44444444-4444-4444-4444-444444444444}", "Type", "DRIVER");
            Record(Harvested + "{44444444-4444-4444-4444-444444444444}", "InstanceVersion", "5.0");

            // A background thread, so the endless listener loop does not keep the test process
            // alive.
            new Thread(Program.Main) { IsBackground = true }.Start();
            while (true)
            {
                try
                {
                    // Connecting succeeds only once listener.Start has bound the port; until then
                    // each SocketException leads to another try after 50 ms.
                    new TcpClient("localhost", 8192).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
        }

        [Fact]
        public void ScanReportsEachItemsStatusFromTheRegistry()
        {
            WithLookup(() =>
            {
                // ConvertToType rebuilds SwlsObject items from the dictionaries that JSON
                // deserialization produced for Result.
                var items = new JavaScriptSerializer().ConvertToType<List<SwlsObject>>(
                    Scan("ProductNumber=zx100&FriendlyName=Office+%26+Printer&LC=en&CC=us")["Result"]);

                // The actual lines are sorted, so the expected ones are listed in sorted order;
                // item 3 has no record anywhere, so its empty OldVersion leaves a trailing space.
                Assert.Equal(
                    new[] { "1 out of date 1.5", "2 current 3.1", "3 not installed ", "4 current 5.0" },
                    items.Select(i => i.SoftwareId + " " + i.Status + " " + i.OldVersion).OrderBy(s => s));
            });
        }

        [Fact]
        public void CheckerWithoutCallbackSetsEachStatus()
        {
            WithLookup(() =>
            {
                // Calls the checker directly at the Lookup address, bypassing the service;
                // GetSoftware gets no callback, and all four items must still get a Status.
                var software = new SoftwareChecker(Lookup)
                    .GetSoftware(new PitArgs { ProductNumber = "ZX100", FriendlyName = "Office Printer" });

                Assert.Equal(4, software.Count(i => i.Status != null));
            });
        }

        [Fact]
        public void ScanWhoseLookupFailsEndsWithPitError()
        {
            // Runs without WithLookup, so nothing answers at the lookup address, and the scan must
            // still reach Progress 100 with an error Result.
            var result = (Dictionary<string, object>)Scan("ProductNumber=ZX100&FriendlyName=Unreachable")["Result"];

            Assert.Equal(ErrorCodes.PitError, result["Message"]);
            Assert.NotNull(result["InnerMessage"]);
        }

        private static void Record(string key, string name, string value)
        {
            // CreateSubKey opens an existing key, so repeated calls add values to the same key.
            using (var subKey = Registry.LocalMachine.CreateSubKey(key))
                subKey.SetValue(name, value);
        }

        /// <summary>
        /// Runs the test while the lookup stand-in listens at the address of App.config.
        /// </summary>
        private static void WithLookup(Action test)
        {
            // The path climbs from the test output directory to the repository root, so it depends
            // on how deep the build output sits.
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/swls/swls.py");
            var lookup = Process.Start(new ProcessStartInfo("python3", script + " " + new Uri(Lookup).Port) { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Blocks until the script prints its first line, taken as the sign that it is
                // listening; if the script exits first, ReadLine returns null and the test runs
                // anyway.
                lookup.StandardOutput.ReadLine();
                test();
            }
            finally
            {
                // Killing and waiting frees the port before the next test starts the script again.
                lookup.Kill();
                lookup.WaitForExit();
            }
        }

        /// <summary>
        /// Starts a scan and polls it until it reports 100.
        /// </summary>
        private static Dictionary<string, object> Scan(string query)
        {
            var client = new WebClient();
            // The start response is ignored; the loop polls /pit with the same query, so the
            // controller gets the same Param values.
            client.DownloadString(Service + "pit/start?" + query);
            while (true)
            {
                var results = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(client.DownloadString(Service + "pit?" + query));
                // Integers deserialize as int, so the cast holds; the polling has no timeout and
                // waits until Progress reaches 100.
                if ((int)results["Progress"] == 100)
                    return results;
                Thread.Sleep(50);
            }
        }
    }
}
