using System.Collections.Specialized;
using System.Configuration;

namespace IXVEVO.SSF.Common
{
    public static class SsfConfigurationManager
    {
        /// <summary>
        /// The appSettings of the process's configuration file.
        /// </summary>
        public static NameValueCollection AppSettings
        {
            get { return ConfigurationManager.AppSettings; }
        }
    }
}
