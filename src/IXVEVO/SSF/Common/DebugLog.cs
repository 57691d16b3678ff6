using System;

namespace IXVEVO.SSF.Common
{
    public static class DebugLog
    {
        /// <summary>
        /// True when the appSettings flag Debug is "true".
        /// </summary>
        public static bool IsDebug
        {
            get { return "true".Equals(SsfConfigurationManager.AppSettings["Debug"], StringComparison.OrdinalIgnoreCase); }
        }

        public static void LogDebugMessage(string message)
        {
            Console.WriteLine(message);
        }
    }
}
