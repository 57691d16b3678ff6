// Stand-in for the install-record library's result: the harvested install type and version.
namespace FusionHarvester
{
    public class FusionInstallInformation
    {
        public string Type { get; set; }
        public string InstanceVersion { get; set; }
    }
}
