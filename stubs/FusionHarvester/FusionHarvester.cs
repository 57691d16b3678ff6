// Stand-in for the install-record library: reads one record per printer and upgrade code from
// the registry key SOFTWARE\Fusion\<friendly name>\<upgrade code> (values Type, InstanceVersion).
using Microsoft.Win32;

namespace FusionHarvester
{
    public class FusionHarvester
    {
        /// <summary>
        /// The record of that product on that printer, or null when none is recorded.
        /// </summary>
        public FusionInstallInformation HarvestLaserJetInformation(string upgradeCode, string friendlyName)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Fusion\" + friendlyName + @"\" + upgradeCode))
            {
                if (key == null)
                    return null;

                return new FusionInstallInformation
                    {
                        Type = (string)key.GetValue("Type"),
                        InstanceVersion = (string)key.GetValue("InstanceVersion")
                    };
            }
        }
    }
}
