using Brarario.Collections;
using UnityEngine;

namespace Brarario.Unity.Audio {
  /// <summary>
  /// The game's sounds and the volume of each channel.
  /// </summary>
  public class AudioDb {
    private readonly Dict<AudioChannel, float> m_volumes = new Dict<AudioChannel, float>();

    public AudioSource GetClonedAudio(string prefabPath, AudioChannel channel) {
      AudioSource source = new GameObject(prefabPath).AddComponent<AudioSource>();
      source.volume = GetChannelVolume(channel);
      return source;
    }

    public float GetChannelVolume(AudioChannel channel) => m_volumes.TryGetValue(channel, out float volume) ? volume : 1f;

    public void SetChannelVolume(AudioChannel channel, float volume) => m_volumes[channel] = volume;
  }
}
