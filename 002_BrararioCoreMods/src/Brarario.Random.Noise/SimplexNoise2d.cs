using System;

namespace Brarario.Random.Noise {
  /// <summary>
  /// 2D simplex noise: smooth noise in [-1, 1] with features about one unit apart.
  /// </summary>
  public static class SimplexNoise2d {
    private static readonly double F2 = 0.5 * (Math.Sqrt(3) - 1);
    private static readonly double G2 = (3 - Math.Sqrt(3)) / 6;
    private static readonly int[] s_gradX = { 1, -1, 1, -1, 1, -1, 1, -1, 0, 0, 0, 0 };
    private static readonly int[] s_gradY = { 1, 1, -1, -1, 0, 0, 0, 0, 1, -1, 1, -1 };
    private static readonly int[] s_perm = createPermutation();

    /// <summary>
    /// A fixed shuffle, so the noise is the same in every run.
    /// </summary>
    private static int[] createPermutation() {
      var p = new int[512];
      for (int i = 0; i < 256; i++) {
        p[i] = i;
      }
      uint state = 2463534242;
      for (int i = 255; i > 0; i--) {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;
        int j = (int)(state % (uint)(i + 1));
        (p[i], p[j]) = (p[j], p[i]);
      }
      Array.Copy(p, 0, p, 256, 256);
      return p;
    }

    public static double Noise(double x, double y) {
      double s = (x + y) * F2;
      int i = (int)Math.Floor(x + s);
      int j = (int)Math.Floor(y + s);
      double t = (i + j) * G2;
      double x0 = x - (i - t);
      double y0 = y - (j - t);
      int i1 = x0 > y0 ? 1 : 0;
      int j1 = 1 - i1;
      int ii = i & 255;
      int jj = j & 255;
      return 70 * (corner(s_perm[ii + s_perm[jj]], x0, y0)
        + corner(s_perm[ii + i1 + s_perm[jj + j1]], x0 - i1 + G2, y0 - j1 + G2)
        + corner(s_perm[ii + 1 + s_perm[jj + 1]], x0 - 1 + 2 * G2, y0 - 1 + 2 * G2));
    }

    private static double corner(int hash, double x, double y) {
      double t = 0.5 - x * x - y * y;
      if (t < 0) {
        return 0;
      }
      int g = hash % 12;
      t *= t;
      return t * t * (s_gradX[g] * x + s_gradY[g] * y);
    }

    /// <summary>
    /// The noise of the params at (x, y), summing the octaves of the turbulence (one octave when
    /// it is default). A zero period gives the mean.
    /// </summary>
    public static Fix32 Sample(SimplexNoise2dParams p, SimplexNoise2dSeed seed, double x, double y, NoiseTurbulenceParams turbulence) {
      if (p.Period == Fix32.Zero) {
        return p.MeanValue;
      }
      double freq = 1 / p.Period.ToDouble();
      double amp = 1;
      double sum = 0;
      double norm = 0;
      for (int o = 0; o < Math.Max(1, turbulence.Octaves); o++) {
        sum += amp * Noise((x + seed.X.ToDouble()) * freq, (y + seed.Y.ToDouble()) * freq);
        norm += amp;
        freq *= turbulence.FrequencyMult.RawValue / (double)Percent.RAW_100_PERCENT;
        amp *= turbulence.AmplitudeMult.RawValue / (double)Percent.RAW_100_PERCENT;
      }
      return p.MeanValue + Fix32.FromDouble(p.Amplitude.ToDouble() * sum / norm);
    }
  }
}
