using System.Threading;

namespace System.Collections.Concurrent
{
    /// <summary>
    /// Runs each key's factory once, even when threads race; a null value is kept like any other.
    /// </summary>
    internal class LazyConcurrentDictionary<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> _dictionary = new ConcurrentDictionary<TKey, Lazy<TValue>>();

        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
        {
            return _dictionary.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k), LazyThreadSafetyMode.ExecutionAndPublication)).Value;
        }
    }
}
