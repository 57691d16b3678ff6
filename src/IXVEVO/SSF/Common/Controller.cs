using System;
using System.Net;
using System.Web;

namespace IXVEVO.SSF.Common
{
    /// <summary>
    /// Base of the scan controllers: Param holds the request's query, and each key's progress and
    /// result are kept in the shared cache.
    /// </summary>
    public abstract class Controller<T> where T : new()
    {
        private readonly ICache<ScanResult> _cache;

        /// <summary>
        /// Each string property of Param takes the query value of the same name, ignoring case.
        /// </summary>
        protected Controller(string queryString, ICache<ScanResult> cache, HttpListenerRequest request)
        {
            _cache = cache;
            Param = new T();
            var query = HttpUtility.ParseQueryString(queryString);
            foreach (var property in typeof(T).GetProperties())
                if (property.PropertyType == typeof(string))
                    property.SetValue(Param, query[property.Name]);
        }

        protected T Param { get; private set; }

        public abstract void Run();

        protected abstract string GetKey();

        protected bool IsScanInProgress()
        {
            var results = GetResults();
            return results != null && results.Progress < 100;
        }

        protected void ResetResults(DateTime time)
        {
            SetResults(0, time, null);
        }

        protected void SetResults(int progress, DateTime time, object result)
        {
            _cache.Set(GetKey(), new ScanResult { Progress = progress, Time = time, Result = result });
        }

        /// <summary>
        /// The key's current results, or null before its first scan.
        /// </summary>
        public ScanResult GetResults()
        {
            return _cache.Get(GetKey());
        }
    }
}
