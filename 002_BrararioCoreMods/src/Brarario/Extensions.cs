/*
 * Extension helpers used across the code: string joining, filtered and immutable collection
 * building, null and attribute checks, and conversions from numbers to Fix32 and Percent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;

namespace Brarario {
  public static class Extensions {
    public static string JoinStrings<T>(this IEnumerable<T> source, string separator = "") => string.Join(separator, source);

    /// <summary>
    /// The elements that pass the predicate.
    /// </summary>
    public static Lyst<T> ToLyst<T>(this IEnumerable<T> source, Func<T, bool> predicate) {
      var result = new Lyst<T>();
      foreach (T item in source) {
        if (predicate(item)) {
          result.Add(item);
        }
      }
      return result;
    }

    /// <summary>
    /// The source is copied into a List and then into a new array, so the immutable array is never
    /// built on the source itself.
    /// </summary>
    public static ImmutableArray<T> ToImmutableArray<T>(this IEnumerable<T> source) => new ImmutableArray<T>(new List<T>(source).ToArray());

    public static bool IsNotEmpty(this string str) => !string.IsNullOrEmpty(str);

    /// <summary>
    /// Returns the value itself so calls can chain. On null, the exception's parameter name is the
    /// type name, not the variable's name.
    /// </summary>
    public static T CheckNotNull<T>(this T value, string message = "Value is null.") where T : class =>
      value ?? throw new ArgumentNullException(typeof(T).Name, message);

    public static bool HasAttribute<TAttr>(this MemberInfo member) where TAttr : Attribute => member.IsDefined(typeof(TAttr), true);

    /// <summary>
    /// Anything within 0.00001 of zero counts as zero. NaN does not count.
    /// </summary>
    public static bool IsNearZero(this float value) => Math.Abs(value) < 1e-5f;

    public static Fix32 ToFix32(this int value) => Fix32.FromInt(value);

    public static Fix32 ToFix32(this double value) => Fix32.FromDouble(value);

    /// <summary>
    /// For example, 5.Percent() is 5000 raw units.
    /// </summary>
    public static Percent Percent(this int percent) => Brarario.Percent.FromInt(percent);

    /// <summary>
    /// Runs a lazy (time-sliced) sequence to its end.
    /// </summary>
    public static void EnumerateToTheEnd(this IEnumerable source) {
      // Only MoveNext is called, so the items are discarded and only the work of producing them
      // remains.
      IEnumerator enumerator = source.GetEnumerator();
      while (enumerator.MoveNext()) {
      }
    }
  }
}
