/*
 * Builds a KeyValuePair and lets the compiler infer both type arguments.
 */
using System.Collections.Generic;

namespace Brarario {
  public static class Make {
    public static KeyValuePair<K, V> Kvp<K, V>(K key, V value) => new KeyValuePair<K, V>(key, value);
  }
}
