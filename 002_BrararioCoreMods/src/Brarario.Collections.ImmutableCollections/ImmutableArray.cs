/*
 * A read-only array wrapper and a factory for it. Every member reads through items, which turns a
 * null backing array into an empty one, so a default struct acts like Empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Brarario.Collections.ImmutableCollections {
  /// <summary>
  /// A read-only array. default(ImmutableArray&lt;T&gt;) behaves as an empty array.
  /// </summary>
  public readonly struct ImmutableArray<T> : IEnumerable<T> {
    public static readonly ImmutableArray<T> Empty = new ImmutableArray<T>(Array.Empty<T>());

    private readonly T[] m_items;

    internal ImmutableArray(T[] items) {
      m_items = items;
    }

    private T[] items => m_items ?? Array.Empty<T>();

    public int Length => items.Length;

    /// <summary>Whether this is default(ImmutableArray&lt;T&gt;) rather than an array, empty or not.</summary>
    public bool IsDefault => m_items == null;

    public bool IsEmpty => Length == 0;

    public bool IsNotEmpty => Length != 0;

    public T this[int index] => items[index];

    public bool Any(Func<T, bool> predicate) => Array.Exists(items, x => predicate(x));

    /// <summary>
    /// Map returns an array that is never default, even when this one is.
    /// </summary>
    public ImmutableArray<R> Map<R>(Func<T, R> map) => new ImmutableArray<R>(Array.ConvertAll(items, x => map(x)));

    public int IndexOf(T item) => Array.IndexOf(items, item);

    public bool Contains(T item) => IndexOf(item) >= 0;

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
  }

  public static class ImmutableArray {
    /// <summary>
    /// Create copies the arguments, so later changes to a passed array do not show through; the
    /// internal constructor, which Lyst uses, keeps the array it is given.
    /// </summary>
    public static ImmutableArray<T> Create<T>(params T[] items) => new ImmutableArray<T>((T[])items.Clone());
  }
}
