using System;

namespace IXVEVO.SSF.Common
{
    /// <summary>
    /// Progress of one scan; Result is its list of SwlsObject, or the Exception of a failed scan.
    /// </summary>
    public class ScanResult
    {
        public int Progress { get; set; }
        public DateTime Time { get; set; }
        public object Result { get; set; }
    }
}
