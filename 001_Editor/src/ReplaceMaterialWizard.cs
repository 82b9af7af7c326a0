/*
 * Editor wizard that swaps one material for another on the selected objects and, when
 * RunRecursively is set, on all their descendants. Only renderers whose shared material is exactly
 * the replaced one are changed. Both chosen materials are remembered in static fields to prefill
 * the next opening.
 */
using UnityEditor;
using UnityEngine;

public sealed class ReplaceMaterialWizard : ScriptableWizard
{
  public bool RunRecursively = true;
  private static Material s_prevReplacedMaterial;
  private static Material s_prevNewMaterial;
  public Material ReplacedMaterial;
  public Material NewMaterial;

  [MenuItem("BraraRio/Replace material recursively", isValidateFunction: false, 4)]
  private static void replaceMaterialRecursively()
  {
    var wizard =
      (ReplaceMaterialWizard)DisplayWizard("Replace material recursively",
        typeof(ReplaceMaterialWizard), "Replace");
    wizard.ReplacedMaterial = s_prevReplacedMaterial;
    wizard.NewMaterial = s_prevNewMaterial;
    wizard.OnWizardUpdate();
  }

  private void OnWizardUpdate()
  {
    helpString = "Select material";
    // The Replace button needs both materials chosen.
    isValid = ReplacedMaterial != null && NewMaterial != null;
  }

  private void OnWizardCreate()
  {
    foreach (GameObject go in Selection.gameObjects)
    {
      replaceMaterial(go);
    }

    s_prevReplacedMaterial = ReplacedMaterial;
    s_prevNewMaterial = NewMaterial;
  }

  private void replaceMaterial(GameObject go)
  {
    var r = go.GetComponent<Renderer>();
    // sharedMaterial is the first material slot, so further slots on multi-material renderers are
    // left untouched.
    if (r && r.sharedMaterial == ReplacedMaterial)
    {
      r.sharedMaterial = NewMaterial;
    }

    if (!RunRecursively)
    {
      return;
    }

    // Children are visited whether or not this object's material matched.
    for (var i = 0; i < go.transform.childCount; i++)
    {
      replaceMaterial(go.transform.GetChild(i).gameObject);
    }
  }
}
