using System;

namespace Brarario {
  /// <summary>
  /// A value that may be missing. default(Option&lt;T&gt;) is none, and so is a null converted to it.
  /// </summary>
  public readonly struct Option<T> {
    public static readonly Option<T> None = default;

    private readonly T m_value;

    public bool HasValue { get; }

    public bool IsNone => !HasValue;

    public T Value => HasValue ? m_value : throw new InvalidOperationException($"Option<{typeof(T).Name}> has no value.");

    /// <summary>
    /// The value, or default (null for reference types) when there is none.
    /// </summary>
    public T ValueOrNull => m_value;

    private Option(T value) {
      m_value = value;
      HasValue = true;
    }

    public static implicit operator Option<T>(T value) => value == null ? None : new Option<T>(value);

    public override string ToString() => HasValue ? $"Some({m_value})" : "None";
  }
}
