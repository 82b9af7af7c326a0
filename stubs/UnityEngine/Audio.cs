// Stand-in for Unity's AudioSource: keeps its clip name and volume, plays nothing (Play counts).
namespace UnityEngine {
  public sealed class AudioSource : Behaviour {
    public float volume { get; set; } = 1f;

    public int PlayCount { get; private set; }

    public void Play() => PlayCount++;
  }
}
