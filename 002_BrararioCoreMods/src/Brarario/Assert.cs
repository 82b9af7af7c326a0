/*
 * Fluent checks: Assert.That wraps a value, and IsNotNull throws InvalidOperationException naming
 * the type when the value is null. For a non-nullable value type, the check never throws.
 */
using System;

namespace Brarario {
  public static class Assert {
    public static AssertedValue<T> That<T>(T value) => new AssertedValue<T>(value);
  }

  public readonly struct AssertedValue<T> {
    private readonly T m_value;

    public AssertedValue(T value) {
      m_value = value;
    }

    public void IsNotNull() {
      if (m_value == null) {
        throw new InvalidOperationException($"Expected a non-null {typeof(T).Name}.");
      }
    }
  }
}
