/*
 * Lists the mods recorded in one save file, followed by the installed extra mods that save does
 * not contain, each as a ModToggle. SetSaveFile rebuilds the list and records any read failure in
 * FailOnFileLoad. Toggling calls updateLoadButton, which recomputes IsLoadingBlockedOnMods and
 * resizes the list. The load menu reads FailOnFileLoad, IsLoadingBlockedOnMods and
 * HasModsToConfigure after each SetSaveFile. GetExtraModsToLoad turns the ticked toggles back into
 * mod types.
 */
using System;
using System.Collections.Generic;
using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Mods;
using Brarario.Core.SaveGame;
using Brarario.Unity.UiFramework;
using Brarario.Unity.UiFramework.Components;
using Brarario.Unity.UserInterface;
using Brarario.Unity.UserInterface.Components;
using UnityEngine;

namespace Brarario.Unity.InputControl.GameMenu;

internal partial class ModConfigurationDialog : DialogView {
  /// <summary>
  /// Read once at construction, so a later change of the preference is not reflected in this
  /// dialog.
  /// </summary>
  private readonly bool AreModsEnabled;
  private readonly IFileSystemHelper m_fileSystemHelper;
  private readonly IMain m_main;
  private readonly ViewsCacheHomogeneous<ModToggle> m_togglesCache;
  private readonly StackContainer m_modsContainer;
  private readonly TextWithIcon m_saveName;
  private readonly Btn m_loadBtn;
  private readonly Tooltip m_loadBtnTooltip;
  private readonly Txt m_modsAvailableTitle;
  private readonly Txt m_modsInSaveFileTitle;
  /// <summary>
  /// Keyed by the mod's type string: TypeStr for mods from the save, AssemblyQualifiedName for
  /// installed extra mods.
  /// </summary>
  private readonly Dict<string, ModToggle> m_togglesMap;
  public Option<LoadFailInfo> FailOnFileLoad;
  public bool IsLoadingBlockedOnMods;

  public bool HasModsToConfigure => m_togglesMap.IsNotEmpty;

  /// <summary>
  /// onLoad loads the save with the ticked mods.
  /// </summary>
  public ModConfigurationDialog(UiBuilder builder, IFileSystemHelper fileSystemHelper, IMain main, Action onLoad) : base(builder) {
    AreModsEnabled = GlobalPlayerPrefs.EnableMods;
    m_fileSystemHelper = fileSystemHelper;
    m_main = main;
    m_togglesMap = new Dict<string, ModToggle>();
    // Toggle views are pooled and reused across SetSaveFile calls; each one calls updateLoadButton
    // when the user flips it.
    m_togglesCache = new ViewsCacheHomogeneous<ModToggle>(() => new ModToggle(builder, updateLoadButton));
    SetMessage(Tr.ModConfig__Message);
    m_saveName = new TextWithIcon(builder, "Assets/Unity/UserInterface/General/Save.svg", Tr.ModConfig__Save.TranslatedString).AppendTo(Container, 25f);
    m_modsContainer = builder.NewStackContainer("Mods").SetSizeMode(StackContainer.SizeMode.Dynamic).AppendTo(Container, 0f);
    m_modsInSaveFileTitle = builder.NewTxt("ModsInSave").SetText(Tr.ModConfig__InSave).SetTextStyle(builder.Style.Global.Title).AppendTo(m_modsContainer, 25f);
    m_modsAvailableTitle = builder.NewTxt("ModsAvailable").SetText(Tr.ModConfig__Available).SetTextStyle(builder.Style.Global.Title).AppendTo(m_modsContainer, 25f);
    // Hides first, then runs the load callback given by the owner.
    m_loadBtn = AppendBtnGeneral(Tr.Load_Action).OnClick(() => {
      Hide();
      onLoad();
    });
    m_loadBtnTooltip = m_loadBtn.AddToolTipAndReturn();
    m_loadBtnTooltip.SetErrorTextStyle();
    AppendBtnGeneral(Tr.Cancel).OnClick(Hide);
  }

  /// <summary>
  /// Loading is blocked while a ticked mod is not installed. Also fits the dialog to its toggles.
  /// </summary>
  private void updateLoadButton() {
    IsLoadingBlockedOnMods = false;
    foreach (KeyValuePair<string, ModToggle> pair in m_togglesMap) {
      // If the save lists a mod that is not installed, it starts ticked and loading is blocked.
      // Unticking it clears the block, provided no other ticked toggle is missing.
      IsLoadingBlockedOnMods |= pair.Value.IsSelected() && pair.Value.ModState != ModToggle.State.Installed;
    }
    m_loadBtn.SetEnabled(!IsLoadingBlockedOnMods);
    m_loadBtnTooltip.SetText(IsLoadingBlockedOnMods ? Tr.LoadBlocked__MissingMods.TranslatedString : "");
    Container.UpdateItemHeight(m_modsContainer, m_modsContainer.GetDynamicHeight());
  }

  /// <summary>
  /// Rebuilds every toggle for one save. FailOnFileLoad is written through out, and the load menu
  /// checks it before loading. Mods recorded in the save are listed first, then installed extra
  /// mods that the save does not contain.
  /// </summary>
  public void SetSaveFile(SaveFileInfo saveFileInfo) {
    // FailOnFileLoad is overwritten on every call, so it always describes the most recently set
    // save.
    ImmutableArray<LoadedModInfo> loadedModsInSave = ModHelper.LoadModsFromSaveFile(m_fileSystemHelper, saveFileInfo, out FailOnFileLoad);
    m_togglesMap.Clear();
    m_togglesCache.ReturnAll();
    m_modsContainer.ClearAll();
    bool hasModsInSave = false;
    bool hasModsAvailable = false;
    
    // Each title is appended before its group so that it sits above the group's toggles; a title
    // is hidden below if its group is empty.
    m_modsContainer.Append(m_modsInSaveFileTitle, 25f);
    foreach (LoadedModInfo modInfo in loadedModsInSave) {
      Type? modTypeMaybe = ModHelper.GetModTypeMaybe(modInfo.TypeStr);
      // Core, DLC and optional-DLC mods are not configurable here, so only extra mods get a
      // toggle.
      if (m_main.CoreMods.Any(x => x.ModType == modTypeMaybe) || m_main.DlcMods.Any(x => x.ModType == modTypeMaybe) || m_main.IsOptionalDlc(modInfo)) {
        continue;
      }
      bool isModInstalled = modTypeMaybe != null && m_main.ExtraMods.Any(x => x.ModType == modTypeMaybe);
      var toggleView = m_togglesCache.GetView();
      // Installed only when the type resolves and is among the extra mods; otherwise NotInstalled,
      // or ModsLoadingDisabled when mods are turned off. Mods from the save start ticked.
      toggleView.SetMod(modInfo.Name ?? "", isModInstalled ? ModToggle.State.Installed : (AreModsEnabled ? ModToggle.State.NotInstalled : ModToggle.State.ModsLoadingDisabled), true);
      toggleView.AppendTo(m_modsContainer, 25f);
      m_togglesMap.Add(modInfo.TypeStr, toggleView);
      hasModsInSave = true;
    }
    
    m_modsContainer.Append(m_modsAvailableTitle, 25f);
    foreach (AvailableModData extraMod in m_main.ExtraMods) {
      // Skips an extra mod whose assembly-qualified name is already a key from the save list, so
      // it is not listed twice.
      if (!m_togglesMap.TryGetValue(extraMod.ModType.AssemblyQualifiedName, out ModToggle _)) {
        var toggleView = m_togglesCache.GetView();
        toggleView.SetMod(extraMod.Name ?? "", ModToggle.State.Installed, false);
        toggleView.AppendTo(m_modsContainer, 25f);
        hasModsAvailable = true;
        m_togglesMap.Add(extraMod.ModType.AssemblyQualifiedName, toggleView);
      }
    }
    m_modsContainer.SetItemVisibility(m_modsInSaveFileTitle, hasModsInSave);
    m_modsContainer.SetItemVisibility(m_modsAvailableTitle, hasModsAvailable);
    updateLoadButton();
    m_saveName.SetSuffixText(" " + saveFileInfo.NameNoExtension);
  }

  /// <summary>
  /// Unticked toggles are ignored. A ticked key whose type cannot be resolved is logged and left
  /// out of the result.
  /// </summary>
  public ImmutableArray<Type> GetExtraModsToLoad() {
    Lyst<Type> extraModsToLoad = new Lyst<Type>();
    
    foreach (KeyValuePair<string, ModToggle> keyValuePair in m_togglesMap) {
      if (keyValuePair.Value.IsSelected()) {
        Type? modTypeMaybe = ModHelper.GetModTypeMaybe(keyValuePair.Key);
        if (modTypeMaybe == null) {
          Log.Error("Failed to resolve type for mod " + keyValuePair.Key);
        }
        else
          extraModsToLoad.Add(modTypeMaybe);
      }
    }
    return extraModsToLoad.ToImmutableArray();
  }
}
