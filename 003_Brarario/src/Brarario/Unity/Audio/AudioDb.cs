using Brarario.Collections;
using UnityEngine;

namespace Brarario.Unity.Audio {
  /// <summary>
  /// Channel volumes are kept in PlayerPrefs. A cloned source plays at its channel's volume times
  /// the volumes of the channels above it (EffectsGroup, Master).
  /// </summary>
  public class AudioDb {
    private readonly Lyst<(AudioSource source, AudioChannel channel)> m_sources = new Lyst<(AudioSource, AudioChannel)>();

    /// <summary>
    /// There are no audio assets, so the clone of a prefab is a new source named after its path.
    /// </summary>
    public AudioSource GetClonedAudio(string prefabPath, AudioChannel channel) {
      var source = new GameObject(prefabPath).AddComponent<AudioSource>();
      source.volume = outputVolume(channel);
      m_sources.Add((source, channel));
      return source;
    }

    public float GetChannelVolume(AudioChannel channel) => PlayerPrefs.GetFloat("AudioVolume_" + channel, 1f);

    public void SetChannelVolume(AudioChannel channel, float volume) {
      PlayerPrefs.SetFloat("AudioVolume_" + channel, volume);
      foreach ((AudioSource source, AudioChannel sourceChannel) in m_sources) {
        if (source) {
          source.volume = outputVolume(sourceChannel);
        }
      }
    }

    private float outputVolume(AudioChannel channel) {
      float volume = GetChannelVolume(channel);
      switch (channel) {
        case AudioChannel.Master:
          return volume;
        case AudioChannel.UserInterface:
        case AudioChannel.Weather:
        case AudioChannel.Machines:
          return volume * outputVolume(AudioChannel.EffectsGroup);
        default:
          return volume * outputVolume(AudioChannel.Master);
      }
    }
  }
}
