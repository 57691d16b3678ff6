/*
 * Holds one entry from the software lookup service's JSON. Most properties come from the service,
 * while SoftwareChecker writes Status and OldVersion after checking what is installed.
 */
namespace SolutionsFrameworkService.Models
{
    public class SwlsObject
    {
        public string SoftwareId { get; set; }
        public string PID { get; set; }
        public string ProductNumber { get; set; }
        public string FriendlyName { get; set; }
        public string LC { get; set; }
        public string CC { get; set; }
        public string Type { get; set; }
        public string UpgradeCode { get; set; }
        public string Version { get; set; }
        public string MinVersion { get; set; }
        public string Function { get; set; }
        public string FtpURL { get; set; }
        public string HelpURL { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Set to out of date, current, not installed, or empty when the installed version is
        /// newer.
        /// </summary>
        public string Status { get; set; }
        public string OldVersion { get; set; }
    }
}
