/*
 * Wraps Dictionary and forwards each member to it, so the indexer getter throws on a missing key
 * and Add throws on a duplicate, while the setter overwrites.
 */
using System.Collections;
using System.Collections.Generic;

namespace Brarario.Collections {
  public class Dict<K, V> : IEnumerable<KeyValuePair<K, V>> {
    private readonly Dictionary<K, V> m_items = new Dictionary<K, V>();

    public int Count => m_items.Count;

    public bool IsNotEmpty => m_items.Count != 0;

    public IEnumerable<V> Values => m_items.Values;

    public IEnumerable<K> Keys => m_items.Keys;

    public V this[K key] {
      get => m_items[key];
      set => m_items[key] = value;
    }

    public void Add(K key, V value) => m_items.Add(key, value);

    public bool TryGetValue(K key, out V value) => m_items.TryGetValue(key, out value);

    public bool ContainsKey(K key) => m_items.ContainsKey(key);

    public bool Remove(K key) => m_items.Remove(key);

    public void Clear() => m_items.Clear();

    /// <summary>
    /// Returning the struct enumerator lets foreach over a Dict run without boxing an enumerator.
    /// </summary>
    public Dictionary<K, V>.Enumerator GetEnumerator() => m_items.GetEnumerator();

    IEnumerator<KeyValuePair<K, V>> IEnumerable<KeyValuePair<K, V>>.GetEnumerator() => m_items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();
  }
}
