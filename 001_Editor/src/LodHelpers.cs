/*
 * Editor tools that frame the scene-view camera for a texture density in pixels per meter, and
 * render the selected objects to PNG files per LOD level. LodHelpers moves the last active scene
 * view so that the selection, or the current pivot, appears at the requested density. It handles
 * orthographic and perspective cameras separately, and its menu items offer densities from 64 down
 * to 0.5. LodHelperWizard renders each selected object alone, for LOD 1 to 6, into a square render
 * texture and saves each image under the chosen folder. Afterwards it reactivates the selection
 * and leaves the camera at LOD 1.
 */
using System;
using System.IO;
using System.Reflection;
using Brarario;
using Brarario.Unity;
using Brarario.Unity.Utils;
using UnityEditor;
using UnityEngine;

public class LodHelpers : ScriptableObject
{
  public static void SetEditorCameraToLod(int lod, bool instant = false)
  {
    SetEditorCameraToPpm(LodUtils.GetPixelsPerMeterForLodLevel(lod), instant);
  }

  public static void SetEditorCameraToPpm(float pxPerMeter, bool instant = false)
  {
    SceneView sceneView = SceneView.lastActiveSceneView;
    Camera cam = sceneView.camera;
    Vector3 pivotPoint;
    if (Selection.gameObjects.Length == 0)
    {
      pivotPoint = sceneView.pivot;
    }
    else
    {
      // With a selection, the pivot moves to the centre of the combined bounds, and the view is
      // framed there.
      pivotPoint = sceneView.pivot = Selection.gameObjects.ComputeMaxBounds().center;
    }

    float width;
    float height;
    if (cam.orthographic)
    {
      // Half the viewport height in meters at this density. For example, 1080 px at 64 px/m gives
      // 1080 / 64 / 2 = 8.4375 m. For a portrait view, the value is scaled down by the aspect
      // ratio.
      width = (height = cam.pixelHeight / pxPerMeter / 2f);
      if (cam.aspect < 1)
      {
        width *= cam.aspect;
      }

      sceneView.LookAt(pivotPoint,
        cam.transform.rotation,
        width,
        true,
        instant);
      Debug.Log($"Optimal texture density set to {pxPerMeter} px/m, " +
                $"object size: {height * cam.aspect} x {height} m (dist {sceneView.cameraDistance}) " +
                $", camera {cam.pixelWidth} x {cam.pixelHeight} px");
    }
    else
    {
      float dist = LodUtils.GetCameraDistanceForPpm(pxPerMeter, cam);
      // Turns the distance from LodUtils into the size that LookAt expects. For example, a 60°
      // field of view at distance 10 gives 10 · sin 30° = 5.
      float newSize = dist * BrararioMath.Sin(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
      sceneView.LookAt(pivotPoint, cam.transform.rotation, newSize, false, instant);
      Debug.Log($"Optimal distance for {pxPerMeter} px/m is {dist} (dist {sceneView.cameraDistance}), " +
                $", camera {cam.pixelWidth} x {cam.pixelHeight}, fov {cam.fieldOfView} deg");
    }
  }

  /// <summary>
  /// Each item passes only its density, halving from 64 to 0.5; the LOD numbers exist only in the
  /// menu text.
  /// </summary>
  [MenuItem("BraraRio/Set camera for LOD 0, 64 PPM")]
  public static void SetCamToPpm64()
  {
    SetEditorCameraToPpm(64);
  }

  [MenuItem("BraraRio/Set camera for LOD 1, 32 PPM (old LOD 0)")]
  public static void SetCamToPpm32()
  {
    SetEditorCameraToPpm(32);
  }

  [MenuItem("BraraRio/Set camera for LOD 2, 16 PPM (old LOD 0.25)")]
  public static void SetCamToPpm16()
  {
    SetEditorCameraToPpm(16);
  }

  [MenuItem("BraraRio/Set camera for LOD 3, 8 PPM (old LOD 0.5)")]
  public static void SetCamToPpm8()
  {
    SetEditorCameraToPpm(8);
  }

  [MenuItem("BraraRio/Set camera for LOD 4, 4 PPM (old LOD 1)")]
  public static void SetCamToPpm4()
  {
    SetEditorCameraToPpm(4);
  }

  [MenuItem("BraraRio/Set camera for LOD 5, 2 PPM (old LOD 1.5)")]
  public static void SetCamToPpm2()
  {
    SetEditorCameraToPpm(2);
  }

  [MenuItem("BraraRio/Set camera for LOD 6, 1 PPM (old LOD 2)")]
  public static void SetCamToPpm1()
  {
    SetEditorCameraToPpm(1);
  }

  [MenuItem("BraraRio/Set camera for LOD 7, 0.5 PPM (old LOD 2)")]
  public static void SetCamToPpm05()
  {
    SetEditorCameraToPpm(0.5f);
  }
}

public sealed class LodHelperWizard : ScriptableWizard
{
  public string Path = "";

  [MenuItem("BraraRio/Render LODs", isValidateFunction: false, 6)]
  private static void renderLods()
  {
    var wizard =
      (LodHelperWizard)DisplayWizard("Render LODs", typeof(LodHelperWizard), "Render");
    // The default output folder "LODs" is resolved against the working directory.
    wizard.Path = System.IO.Path.GetFullPath("LODs");
  }

  private void OnWizardCreate()
  {
    if (Selection.gameObjects.Length == 0)
    {
      Debug.LogError("No objects selected.");
      return;
    }

    Bounds sceneBounds = Selection.gameObjects.ComputeMaxBounds();
    // Twice the largest extent of the combined bounds. For example, bounds of 3 × 1 × 2 m give 6
    // m.
    float maxSceneScale = 2 * BrararioMath.Max(BrararioMath.Max(sceneBounds.size.x, sceneBounds.size.y), sceneBounds.size.z);

    Directory.CreateDirectory(Path);
    // LOD 0 is not rendered.
    for (int lod = 1; lod <= 6; lod++)
    {
      renderLod(lod,
        maxSceneScale,
        Path);
    }

    // Returns the view to LOD 1 instantly after the last render.
    LodHelpers.SetEditorCameraToLod(1, true);
  }

  private static void renderLod(int lod, float sceneSize, string path)
  {
    // The texture edge is density times scene size, capped at 512 px. For example, 32 px/m over 6
    // m gives 192 px, while 64 px/m over 10 m would give 640 and is capped to 512.
    int sizePx = BrararioMath.Min((int)(LodUtils.GetPixelsPerMeterForLodLevel(lod) * sceneSize), 512);
    var tex = RenderTexture.GetTemporary(sizePx, sizePx, 32);

    SceneView sceneView = SceneView.lastActiveSceneView;
    Camera camera = sceneView.camera;

    // Looks up a non-public SceneView method by reflection. If it is absent, the Invoke below
    // throws, and the catch only logs the exception.
    MethodInfo camRenderMethod = sceneView.GetType().GetMethod("SetupCamera", BindingFlags.Instance | BindingFlags.NonPublic);
    try
    {
      camera.targetTexture = tex;

      LodHelpers.SetEditorCameraToLod(lod, true);
      camRenderMethod.Invoke(sceneView, null);

      foreach (GameObject go in Selection.gameObjects)
      {
        foreach (GameObject otherGo in Selection.gameObjects)
        {
          // Only the current object stays active, so each image shows it alone. Its file name
          // holds the LOD level, object name and triangle count.
          otherGo.SetActive(otherGo == go);
        }

        renderScene(camera,
          System.IO.Path.Combine(path, $"LOD{lod}_{go.name}_{go.ComputeTriangleCount()}_tris"));
      }
    }
    catch (Exception e)
    {
      Debug.LogException(e);
    }
    finally
    {
      // Re-activated here so that an exception does not leave objects inactive.
      foreach (GameObject go in Selection.gameObjects)
      {
        go.SetActive(true);
      }

      // The camera is detached before the temporary texture is released, so it never keeps a
      // released target.
      camera.targetTexture = null;
      RenderTexture.ReleaseTemporary(tex);
    }
  }

  private static void renderScene(Camera camera, string pathWithoutExt)
  {
    // Copy texture from scene.
    camera.Render();

    // ReadPixels copies from whichever render texture is active, so the camera's target is made
    // active first and reset afterwards.
    RenderTexture.active = camera.targetTexture;
    var renderedTexture = new Texture2D(RenderTexture.active.width, RenderTexture.active.height, TextureFormat.RGB24, false);
    renderedTexture.ReadPixels(new Rect(0, 0, renderedTexture.width, renderedTexture.height), 0, 0);
    renderedTexture.Apply();
    RenderTexture.active = null;

    // Save to png.
    string path = pathWithoutExt + ".png";
    System.IO.File.WriteAllBytes(path,
      renderedTexture.EncodeToPNG());
    // Destroyed right after saving, so repeated renders do not pile up textures in memory.
    DestroyImmediate(renderedTexture);
    Debug.Log("File saved to: " + path);
  }
}
