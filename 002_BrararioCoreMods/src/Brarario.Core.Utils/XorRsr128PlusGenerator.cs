/*
 * Produces a repeatable 64-bit random stream from two ulong seeds. The constructor mixes the seeds
 * into a two-word state, NextUlong advances that state and returns a value from it, and Jump
 * rebuilds the state from the states seen while stepping it 128 times.
 */
namespace Brarario.Core.Utils {
  /// <summary>
  /// The xorshift128+ generator (shifts 23, 17, 26).
  /// </summary>
  public class XorRsr128PlusGenerator : IRandom {
    private static readonly ulong[] s_jump = { 0x8a5cd789635d2dffUL, 0x121fd2155c472f96UL };

    public readonly RandomGeneratorType Type;
    private ulong m_s0;
    private ulong m_s1;

    /// <summary>
    /// The two seeds are spread by splitmix64, so any seeds (even zeros) give a good state.
    /// </summary>
    public XorRsr128PlusGenerator(RandomGeneratorType type, ulong seed0, ulong seed1) {
      Type = type;
      m_s0 = splitMix(seed0);
      // The second word is mixed from seed1 XORed with the already mixed first word, so it depends
      // on both seeds.
      m_s1 = splitMix(seed1 ^ m_s0);
    }

    private static ulong splitMix(ulong x) {
      x += 0x9e3779b97f4a7c15UL;
      x = (x ^ (x >> 30)) * 0xbf58476d1ce4e5b9UL;
      x = (x ^ (x >> 27)) * 0x94d049bb133111ebUL;
      return x ^ (x >> 31);
    }

    public ulong NextUlong() {
      ulong s1 = m_s0;
      ulong s0 = m_s1;
      m_s0 = s0;
      s1 ^= s1 << 23;
      m_s1 = s1 ^ s0 ^ (s1 >> 17) ^ (s0 >> 26);
      // The result is the new second word plus the old second word, wrapping on overflow. The old
      // second word becomes the new first word.
      return m_s1 + s0;
    }

    public void Jump() {
      ulong s0 = 0;
      ulong s1 = 0;
      // For each set bit of the jump table, the current state is XORed into the running sums.
      // NextUlong runs for every bit, set or not, so the loop always steps 128 times before the
      // sums replace the state.
      foreach (ulong jump in s_jump) {
        for (int b = 0; b < 64; b++) {
          if ((jump & (1UL << b)) != 0) {
            s0 ^= m_s0;
            s1 ^= m_s1;
          }
          NextUlong();
        }
      }
      m_s0 = s0;
      m_s1 = s1;
    }
  }
}
