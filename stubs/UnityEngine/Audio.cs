// Stand-in for Unity's AudioSource: keeps its volume; playing makes no sound.
namespace UnityEngine {
  public sealed class AudioSource : Behaviour {
    public float volume { get; set; } = 1f;

    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
  }
}
