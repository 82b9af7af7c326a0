/*
 * Checks core types of the Brarario library: Fix32 fixed-point arithmetic and rounding, Percent
 * conversion and string rounding, Lyst building and its handoff to ImmutableArray, and an Option
 * built from null.
 */
using Brarario;
using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;
using Xunit;

namespace BrararioTests.Base {
  public class BaseLibraryTests {
    [Fact]
    public void Fix32_arithmetic_keeps_fractions_and_rounds_half_away_from_zero() {
      Fix32 half = 1.ToFix32() / 2;
      Assert.Equal(0.5, half.ToDouble());
      Assert.Equal(2.5, ((Fix32)5 * half).ToDouble());
      Assert.Equal(1.25, (2.5.ToFix32() / (Fix32)2).ToDouble());
      Assert.Equal(3, 2.5.ToFix32().ToIntRounded());
      Assert.Equal(-3, (-2.5).ToFix32().ToIntRounded());
      // 250 * 2 / 1000 is compared to 0.5 only to 3 decimal places, since a fixed-point division
      // need not come out exact.
      Assert.Equal(0.5, ((250 * 2).ToFix32() / 1000).ToDouble(), 3);
    }

    [Fact]
    public void Percent_converts_and_rounds() {
      Assert.Equal("50%", Percent.FromFloat(0.5f).ToStringRounded());
      Assert.Equal("0%", Percent.FromFloat(0.0001f).ToStringRounded());
      // 0.125 is 12.5%, which rounds half away from zero to "13%", the same rule Fix32 uses for
      // 2.5 and -2.5.
      Assert.Equal("13%", Percent.FromFloat(0.125f).ToStringRounded());
      Assert.Equal(Percent.FromRaw(-20000), -20.Percent());
      // FromRaw(-20000) equals -20 percent, so one percent is 1000 raw units, and raw 192000 gives
      // 192.
      Assert.Equal(192, Percent.FromRaw(192000).ToIntPercentRounded());
    }

    [Fact]
    public void Lyst_and_ImmutableArray_operations() {
      var lyst = new Lyst<int> { };
      lyst.Add(3);
      // The list is now 3, 1, 2, 5, and Reverse makes it 5, 2, 1, 3, the order the array keeps
      // after the list is cleared.
      lyst.Add(1, 2, 5);
      lyst.Reverse();
      Assert.Equal(5, lyst.First);
      ImmutableArray<int> array = lyst.ToImmutableArrayAndClear();
      Assert.True(lyst.IsEmpty);
      Assert.Equal(new[] { 5, 2, 1, 3 }, array);
      Assert.Equal(2, array.IndexOf(1));
      Assert.Equal(-1, array.IndexOf(7));
      Assert.Equal(new[] { "5", "2", "1", "3" }, array.Map(x => x.ToString()));
      Assert.True(default(ImmutableArray<int>).IsEmpty);
      Assert.False(default(ImmutableArray<int>).Any(x => true));
    }

    [Fact]
    public void Option_from_null_is_none() {
      Option<string> none = (string)null;
      Option<string> some = "a";
      Assert.False(none.HasValue);
      Assert.Null(none.ValueOrNull);
      Assert.Equal("a", some.Value);
      Assert.Throws<System.InvalidOperationException>(() => none.Value);
    }
  }
}
