/*
 * Editor wizard that puts one chosen material on the Renderer of each selected object and, when
 * RunRecursively is set, on all of its descendants. The last material applied is kept in a static
 * field to prefill the wizard the next time it opens.
 */
using UnityEditor;
using UnityEngine;

public sealed class AssignMaterialWizard : ScriptableWizard
{
  public bool RunRecursively = true;
  private static Material s_lastUsedMaterial;
  public Material Material;

  [MenuItem("BraraRio/Assign material recursively", isValidateFunction: false, 4)]
  private static void assignMaterial()
  {
    var wizard = (AssignMaterialWizard)DisplayWizard("Assign material recursively", typeof(AssignMaterialWizard), "Assign");
    wizard.Material = s_lastUsedMaterial;
    // Called directly so the Assign button state matches the prefilled material straight away.
    wizard.OnWizardUpdate();
  }

  private void OnWizardUpdate()
  {
    helpString = "Select material";
    // The Assign button stays disabled until a material is chosen.
    isValid = Material != null;
  }

  private void OnWizardCreate()
  {
    foreach (GameObject go in Selection.gameObjects)
    {
      changeMaterial(go);
    }

    s_lastUsedMaterial = Material;
  }

  private void changeMaterial(GameObject go)
  {
    // Objects without a Renderer are skipped, but their children are still visited.
    var r = go.GetComponent<Renderer>();
    if (r)
    {
      r.sharedMaterial = Material;
    }

    if (!RunRecursively)
    {
      return;
    }

    for (var i = 0; i < go.transform.childCount; i++)
    {
      changeMaterial(go.transform.GetChild(i).gameObject);
    }
  }
}
