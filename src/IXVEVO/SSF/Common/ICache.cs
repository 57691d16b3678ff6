namespace IXVEVO.SSF.Common
{
    public interface ICache<T>
    {
        /// <summary>
        /// The value stored under the key, or the default of T when there is none.
        /// </summary>
        T Get(string key);

        void Set(string key, T value);
    }
}
