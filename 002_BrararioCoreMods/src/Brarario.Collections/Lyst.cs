/*
 * A list wrapper that forwards each member to List<T>, with extras that turn its contents into an
 * ImmutableArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarario.Collections.ImmutableCollections;

namespace Brarario.Collections {
  /// <summary>
  /// A growable list.
  /// </summary>
  public class Lyst<T> : IEnumerable<T> {
    private readonly List<T> m_items;

    public Lyst() {
      m_items = new List<T>();
    }

    public Lyst(int capacity) {
      m_items = new List<T>(capacity);
    }

    public int Count => m_items.Count;

    public bool IsEmpty => m_items.Count == 0;

    public bool IsNotEmpty => m_items.Count != 0;

    /// <summary>
    /// First and Last throw on an empty list; Last reads index Count - 1.
    /// </summary>
    public T First => m_items[0];

    public T Last => m_items[m_items.Count - 1];

    public T this[int index] {
      get => m_items[index];
      set => m_items[index] = value;
    }

    public void Add(T item) => m_items.Add(item);

    public void Add(T item1, T item2, T item3) {
      m_items.Add(item1);
      m_items.Add(item2);
      m_items.Add(item3);
    }

    public bool Contains(T item) => m_items.Contains(item);

    public int IndexOf(T item) => m_items.IndexOf(item);

    public bool Remove(T item) => m_items.Remove(item);

    public void RemoveAt(int index) => m_items.RemoveAt(index);

    public void Clear() => m_items.Clear();

    public void Reverse() => m_items.Reverse();

    public T[] ToArray() => m_items.ToArray();

    /// <summary>
    /// ToArray copies, so the immutable array shares nothing with the list and later changes to the
    /// list do not reach it.
    /// </summary>
    public ImmutableArray<T> ToImmutableArray() => new ImmutableArray<T>(m_items.ToArray());

    /// <summary>
    /// The items as an immutable array; the list is left empty.
    /// </summary>
    public ImmutableArray<T> ToImmutableArrayAndClear() {
      // Clear keeps the list's capacity, so the emptied list can be refilled without regrowing.
      var result = ToImmutableArray();
      m_items.Clear();
      return result;
    }

    /// <summary>
    /// The public struct enumerator lets foreach avoid boxing.
    /// </summary>
    public List<T>.Enumerator GetEnumerator() => m_items.GetEnumerator();

    IEnumerator<T> IEnumerable<T>.GetEnumerator() => m_items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();
  }
}
