using System;
using System.Linq;
using UnityEngine;

namespace Brarario.Unity.Utils {
  public static class LodUtils {
    private const float LOD0_PIXELS_PER_METER = 64f;

    /// <summary>
    /// LOD 0 has 64 px/m and each further level halves it.
    /// </summary>
    public static float GetPixelsPerMeterForLodLevel(int lod) => LOD0_PIXELS_PER_METER * MathF.Pow(0.5f, lod);

    /// <summary>
    /// The distance at which one meter at the center of a perspective view covers pxPerMeter of the
    /// camera's pixel height.
    /// </summary>
    public static float GetCameraDistanceForPpm(float pxPerMeter, UnityEngine.Camera cam) =>
      cam.pixelHeight / (2 * pxPerMeter * MathF.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad));
  }

  public static class LodExtensions {
    /// <summary>
    /// The bounds enclosing the renderers of the objects and their active children; the first
    /// object's position when there is no renderer.
    /// </summary>
    public static Bounds ComputeMaxBounds(this GameObject[] gos) {
      Bounds? result = null;
      foreach (Renderer r in gos.SelectMany(x => x.GetComponentsInChildren<Renderer>())) {
        Bounds b = result ?? r.bounds;
        b.Encapsulate(r.bounds);
        result = b;
      }
      return result ?? new Bounds(gos[0].transform.position, Vector3.zero);
    }

    public static int ComputeTriangleCount(this GameObject go) =>
      go.GetComponentsInChildren<MeshFilter>().Sum(f => f.sharedMesh ? f.sharedMesh.triangles.Length / 3 : 0);
  }
}
