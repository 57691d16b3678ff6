/*
 * Stores each key's latest value in a ConcurrentDictionary: Set replaces any earlier value, and
 * Get returns default(T), which is null for ScanResult, for a key never set.
 */
using System.Collections.Concurrent;

namespace IXVEVO.SSF.Common
{
    /// <summary>
    /// Thread-safe cache held in the process's memory.
    /// </summary>
    public class InMemoryCache<T> : ICache<T>
    {
        private readonly ConcurrentDictionary<string, T> _values = new ConcurrentDictionary<string, T>();

        public T Get(string key)
        {
            T value;
            _values.TryGetValue(key, out value);
            return value;
        }

        public void Set(string key, T value)
        {
            _values[key] = value;
        }
    }
}
