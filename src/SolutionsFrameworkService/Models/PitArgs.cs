using System.Collections.Generic;

namespace SolutionsFrameworkService.Models
{
    public class PitArgs
    {
        public string ProductNumber { get; set; }
        public string FriendlyName { get; set; }
        public string Client { get; set; }
        public string LC { get; set; }
        public string CC { get; set; }
        public string PID { get; set; }
        public string OS { get; set; }
        public List<SwlsObject> SwlsResult { get; set; }

        /// <summary>
        /// Cache key joining every field with a leading dot; null fields become empty, so a null
        /// and an empty field give the same key. SwlsResult is not part of it.
        /// </summary>
        public string GetKey()
        {
            return
                string.Format(
                    ".{0}.{1}.{2}.{3}.{4}.{5}.{6}",
                    ProductNumber,
                    FriendlyName,
                    LC,
                    CC,
                    PID,
                    OS,
                    Client);
        }
    }
}
