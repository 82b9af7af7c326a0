/*
 * Builds the audio settings tab, with one volume slider per audio channel, each headed by a title
 * in the left column. Every slider change is pushed straight into the audio database, and a click
 * sound cloned onto that slider's channel is then played. The base tab calls BuildSettingUi once
 * to create the sliders. It calls RefreshValues after building and each time the tab is shown,
 * copying the stored channel volumes back into the sliders.
 */
using Brarario.Unity.Audio;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu;

internal class AudioTab : BaseSettingsTab
{
  private Slidder m_masterVolume;
  private Slidder m_musicVolume;
  private Slidder m_effectsVolume;
  private Slidder m_uiVolume;
  private Slidder m_weatherVolume;
  private Slidder m_factoryVolume;

  internal AudioTab()
    : base("AudioTab")
  {
  }

  /// <summary>
  /// Each title goes into the titles column just before its slider goes into the controls column,
  /// which keeps the two stacks row-aligned. The order of calls here is the on-screen order.
  /// </summary>
  protected override void BuildSettingUi()
  {
    this.AddSuperTitle(Tr.AudioEffectsVolume__Master);
    this.m_masterVolume = this.addVolumeSlider(AudioChannel.Master);
    this.AddSuperTitle(Tr.AudioEffectsVolume__Music);
    this.m_musicVolume = this.addVolumeSlider(AudioChannel.Music);
    this.AddSuperTitle(Tr.AudioEffectsVolume__EffectsGroup);
    this.m_effectsVolume = this.addVolumeSlider(AudioChannel.EffectsGroup);
    this.AddTitle(Tr.AudioEffectsVolume__UI);
    this.m_uiVolume = this.addVolumeSlider(AudioChannel.UserInterface);
    this.AddTitle(Tr.AudioEffectsVolume__Ambient);
    this.m_weatherVolume = this.addVolumeSlider(AudioChannel.Weather);
    this.AddTitle(Tr.AudioEffectsVolume__Entities);
    this.m_factoryVolume = this.addVolumeSlider(AudioChannel.Machines);
  }

  private Slidder addVolumeSlider(AudioChannel channel)
  {
    // The test sound is cloned once per slider at build time and reused on every value change, so
    // each slider plays feedback through the channel it controls.
    var testSound = this.Builder.AudioDb.GetClonedAudio("Assets/Unity/UserInterface/Audio/ButtonClick.prefab", channel);
    var volumeLabel = this.Builder.NewTxt("").SetTextStyle(this.Builder.Style.Global.TextControls).SetAlignment(TextAnchor.MiddleLeft);
    // The range starts at 0.0001 rather than 0, so the lowest volume a slider can store is never
    // exactly zero. The first callback only rewrites the label text from the value; the second
    // stores the volume and plays the test sound.
    Slidder volumeSlider = this.Builder.NewSlider(channel.ToString()).SimpleSlider(this.Builder.Style.Panel.Slider).SetValuesRange(0.0001f, 1f).OnValueChange((val => volumeLabel.SetText(Percent.FromFloat(val).ToStringRounded()))
                              ,val => this.onVolumeChanged(channel, testSound, val))
      .AppendTo(this.ControlsContainer, new Vector2(BaseSettingsTab.CONTROL_WIDTH, 28f));
    volumeLabel.PutToRightOf(volumeSlider, 90f, Offset.Right(-110f));
    return volumeSlider;
  }

  private void onVolumeChanged(AudioChannel channel, AudioSource testSound, float newValue)
  {
    this.Builder.AudioDb.SetChannelVolume(channel, newValue);
    testSound.Play();
  }

  protected override void RefreshValues()
  {
    this.m_masterVolume.SetValue(this.Builder.AudioDb.GetChannelVolume(AudioChannel.Master));
    this.m_musicVolume.SetValue(this.Builder.AudioDb.GetChannelVolume(AudioChannel.Music));
    this.m_effectsVolume.SetValue(this.Builder.AudioDb.GetChannelVolume(AudioChannel.EffectsGroup));
    this.m_uiVolume.SetValue(this.Builder.AudioDb.GetChannelVolume(AudioChannel.UserInterface));
    this.m_weatherVolume.SetValue(this.Builder.AudioDb.GetChannelVolume(AudioChannel.Weather));
    this.m_factoryVolume.SetValue(this.Builder.AudioDb.GetChannelVolume(AudioChannel.Machines));
  }
}
