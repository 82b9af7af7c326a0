namespace Brarario.Random.Noise {
  /// <summary>
  /// Noise of values MeanValue ± Amplitude whose features are about Period units apart.
  /// </summary>
  public readonly struct SimplexNoise2dParams {
    public readonly Fix32 MeanValue;
    public readonly Fix32 Amplitude;
    public readonly Fix32 Period;

    public SimplexNoise2dParams(Fix32 meanValue, Fix32 amplitude, Fix32 period) {
      MeanValue = meanValue;
      Amplitude = amplitude;
      Period = period;
    }
  }

  /// <summary>
  /// Where in the noise a user samples: an offset added to the coordinates.
  /// </summary>
  public readonly struct SimplexNoise2dSeed {
    public readonly Fix32 X;
    public readonly Fix32 Y;

    public SimplexNoise2dSeed(Fix32 x, Fix32 y) {
      X = x;
      Y = y;
    }
  }

  /// <summary>
  /// Octaves of noise summed: each has its frequency times FrequencyMult and its amplitude times
  /// AmplitudeMult of the previous one.
  /// </summary>
  public readonly struct NoiseTurbulenceParams {
    public readonly int Octaves;
    public readonly Percent FrequencyMult;
    public readonly Percent AmplitudeMult;

    public NoiseTurbulenceParams(int octaves, Percent frequencyMult, Percent amplitudeMult) {
      Octaves = octaves;
      FrequencyMult = frequencyMult;
      AmplitudeMult = amplitudeMult;
    }
  }

  /// <summary>
  /// Rounds noise values down to steps of StepSize (shifted by Offset), which terraces them; a zero
  /// step leaves them smooth.
  /// </summary>
  public readonly struct SteppedNoiseParams {
    public readonly Fix32 StepSize;
    public readonly Fix32 Offset;

    public SteppedNoiseParams(Fix32 stepSize, Fix32 offset) {
      StepSize = stepSize;
      Offset = offset;
    }

    public Fix32 Apply(Fix32 value) {
      if (StepSize <= Fix32.Zero) {
        return value;
      }
      return StepSize * (int)System.Math.Floor((value - Offset).ToDouble() / StepSize.ToDouble()) + Offset;
    }
  }
}
