// Stand-in for Unity's Camera: keeps its settings; Render draws nothing.
namespace UnityEngine {
  public sealed class Camera : Behaviour {
    public bool orthographic { get; set; }

    public float orthographicSize { get; set; } = 5f;

    public float fieldOfView { get; set; } = 60f;

    /// <summary>
    /// The view's size on screen; a target texture's size replaces it.
    /// </summary>
    public Rect pixelRect { get; set; } = new Rect(0, 0, 1024, 768);

    public RenderTexture targetTexture { get; set; }

    public int pixelWidth => targetTexture != null ? targetTexture.width : (int)pixelRect.width;

    public int pixelHeight => targetTexture != null ? targetTexture.height : (int)pixelRect.height;

    public float aspect => (float)pixelWidth / pixelHeight;

    public void Render() { }
  }
}
