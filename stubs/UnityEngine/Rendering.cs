// Stand-in for Unity's meshes, renderers, materials and shaders: they hold their data, nothing is
// drawn.
using System;

namespace UnityEngine {
  public sealed class Mesh : Object {
    private Vector3[] m_vertices = Array.Empty<Vector3>();

    public Rendering.IndexFormat indexFormat { get; set; } = Rendering.IndexFormat.UInt16;

    public Vector3[] vertices {
      get => (Vector3[])m_vertices.Clone();
      set => m_vertices = (Vector3[])value.Clone();
    }

    public int vertexCount => m_vertices.Length;

    /// <summary>
    /// Assigning triangles here checks nothing and leaves bounds alone, unlike Unity, which rejects
    /// out-of-range indices and recalculates the bounds.
    /// </summary>
    public int[] triangles { get; set; } = Array.Empty<int>();

    public Vector3[] normals { get; private set; } = Array.Empty<Vector3>();

    public Bounds bounds { get; set; }

    public void Clear() {
      m_vertices = Array.Empty<Vector3>();
      triangles = Array.Empty<int>();
      normals = Array.Empty<Vector3>();
      bounds = default;
    }

    public void RecalculateBounds() {
      if (m_vertices.Length == 0) {
        bounds = default;
        return;
      }
      var b = new Bounds(m_vertices[0], Vector3.zero);
      foreach (Vector3 v in m_vertices) {
        b.Encapsulate(v);
      }
      bounds = b;
    }

    /// <summary>
    /// Every vertex gets the normal of the last triangle that uses it.
    /// </summary>
    public void RecalculateNormals() {
      // Unity instead blends the normals of all triangles sharing a vertex, so smooth meshes shade
      // differently here.
      var result = new Vector3[m_vertices.Length];
      int[] tris = triangles;
      for (int i = 0; i + 2 < tris.Length; i += 3) {
        Vector3 a = m_vertices[tris[i]];
        Vector3 e1 = m_vertices[tris[i + 1]] - a;
        Vector3 e2 = m_vertices[tris[i + 2]] - a;
        var n = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
        float len = n.magnitude;
        Vector3 unit = len > 0 ? n / len : Vector3.zero;
        result[tris[i]] = unit;
        result[tris[i + 1]] = unit;
        result[tris[i + 2]] = unit;
      }
      normals = result;
    }
  }

  public sealed class MeshFilter : Component {
    public Mesh sharedMesh { get; set; }

    public Mesh mesh {
      // Returns the shared mesh itself, unlike Unity, whose mesh getter makes this filter its own
      // copy on first access.
      get => sharedMesh;
      set => sharedMesh = value;
    }
  }

  public class Renderer : Component {
    public Material sharedMaterial { get; set; }

    /// <summary>
    /// The mesh's bounds moved and scaled into world space (rotation is not modelled).
    /// </summary>
    public Bounds bounds {
      get {
        Bounds local = GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? default;
        return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(transform.lossyScale, local.size));
      }
    }
  }

  public sealed class MeshRenderer : Renderer { }

  public sealed class Shader : Object {
    /// <summary>
    /// Any name gives a new shader here, unlike Unity, which returns null for a shader it cannot
    /// find.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
  }

  public class Material : Object {
    private readonly System.Collections.Generic.Dictionary<string, Color> m_colors = new System.Collections.Generic.Dictionary<string, Color>();

    public Material(Shader shader) {
      this.shader = shader;
      name = shader?.name ?? "";
    }

    public Shader shader { get; }

    public void SetColor(string propertyName, Color color) => m_colors[propertyName] = color;

    public Color GetColor(string propertyName) => m_colors.TryGetValue(propertyName, out Color c) ? c : Color.black;
  }
}

namespace UnityEngine.Rendering {
  public enum IndexFormat {
    UInt16,
    UInt32,
  }
}
