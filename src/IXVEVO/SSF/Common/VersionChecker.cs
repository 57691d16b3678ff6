using System;
using System.Linq;
using Microsoft.Win32;

namespace IXVEVO.SSF.Common
{
    public static class VersionChecker
    {
        private const string InstallerKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\";

        /// <summary>
        /// DisplayVersion of the product that Windows Installer registered for the upgrade code, or
        /// null when there is none.
        /// </summary>
        public static string GetInstallerVersion(string upgradeCode)
        {
            using (var upgrade = Registry.LocalMachine.OpenSubKey(InstallerKey + @"UpgradeCodes\" + Pack(upgradeCode)))
            {
                if (upgrade == null)
                    return null;

                foreach (var productCode in upgrade.GetValueNames())
                {
                    using (var properties = Registry.LocalMachine.OpenSubKey(
                        InstallerKey + @"UserData\S-1-5-18\Products\" + productCode + @"\InstallProperties"))
                    {
                        if (properties != null)
                            return (string)properties.GetValue("DisplayVersion");
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The installer's packed GUID: each byte of Guid.ToByteArray, whose first three groups are
        /// reversed, with its two digits swapped.
        /// </summary>
        private static string Pack(string guid)
        {
            return string.Concat(new Guid(guid).ToByteArray().Select(b => (b & 15).ToString("X") + (b >> 4).ToString("X")));
        }
    }
}
