using System.Collections;
using System.Collections.Generic;

namespace Fenrevel.RennoVex.Util
{
    /// <summary>
    /// A one-to-one map that can be looked up from either side: Forward by the first value,
    /// Reverse by the second.
    /// </summary>
    public class BidirectionalDictionary<T1, T2> : IEnumerable<KeyValuePair<T1, T2>>
    {
        private readonly Dictionary<T1, T2> _forward = new Dictionary<T1, T2>();
        private readonly Dictionary<T2, T1> _reverse = new Dictionary<T2, T1>();

        public BidirectionalDictionary()
        {
            Forward = new Indexer<T1, T2>(_forward);
            Reverse = new Indexer<T2, T1>(_reverse);
        }

        public Indexer<T1, T2> Forward { get; }

        public Indexer<T2, T1> Reverse { get; }

        public void Add(T1 first, T2 second)
        {
            _forward.Add(first, second);
            _reverse.Add(second, first);
        }

        public void Remove(T1 first)
        {
            if (_forward.Remove(first, out var second))
            {
                _reverse.Remove(second);
            }
        }

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator() => _forward.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public class Indexer<TKey, TValue>
        {
            private readonly Dictionary<TKey, TValue> _dictionary;

            public Indexer(Dictionary<TKey, TValue> dictionary)
            {
                _dictionary = dictionary;
            }

            public TValue this[TKey key] => _dictionary[key];

            public bool Contains(TKey key) => _dictionary.ContainsKey(key);
        }
    }
}
