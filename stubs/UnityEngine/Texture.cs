// Stand-in for Unity's textures. Nothing is rendered, so a render texture is blank (black) and a
// Texture2D read from it stays blank; EncodeToPNG writes a real PNG of the texture's pixels.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
  public enum TextureFormat {
    RGB24 = 3,
    RGBA32 = 4,
  }

  public enum TextureWrapMode {
    Repeat,
    Clamp,
    Mirror,
    MirrorOnce,
  }

  public abstract class Texture : Object {
    public int width { get; protected set; }

    public int height { get; protected set; }
  }

  public sealed class RenderTexture : Texture {
    public static RenderTexture active { get; set; }

    public static RenderTexture GetTemporary(int width, int height, int depthBuffer) =>
      new RenderTexture { width = width, height = height };

    public static void ReleaseTemporary(RenderTexture temp) => DestroyImmediate(temp);
  }

  public sealed class Texture2D : Texture {
    private readonly byte[] m_pixels;
    private readonly int m_channels;

    public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
      this.width = width;
      this.height = height;
      m_channels = format == TextureFormat.RGB24 ? 3 : 4;
      m_pixels = new byte[width * height * m_channels];
    }

    /// <summary>
    /// The active render texture is black, as nothing is rendered, and so are this texture's pixels.
    /// </summary>
    public void ReadPixels(Rect source, int destX, int destY) {
      if (RenderTexture.active == null) {
        throw new InvalidOperationException("ReadPixels needs an active RenderTexture.");
      }
    }

    public void Apply() { }

    public byte[] EncodeToPNG() {
      var raw = new MemoryStream();
      using (var z = new ZLibStream(raw, CompressionLevel.Optimal, leaveOpen: true)) {
        int stride = width * m_channels;
        // PNG rows go top to bottom, Unity's go bottom to top; each row starts with filter 0.
        for (int y = height - 1; y >= 0; y--) {
          z.WriteByte(0);
          z.Write(m_pixels, y * stride, stride);
        }
      }
      var png = new MemoryStream();
      png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
      var header = new byte[13];
      writeInt(header, 0, width);
      writeInt(header, 4, height);
      header[8] = 8;
      header[9] = (byte)(m_channels == 3 ? 2 : 6);
      writeChunk(png, "IHDR", header);
      writeChunk(png, "IDAT", raw.ToArray());
      writeChunk(png, "IEND", Array.Empty<byte>());
      return png.ToArray();
    }

    private static void writeChunk(Stream s, string type, byte[] data) {
      var buf = new byte[data.Length + 12];
      writeInt(buf, 0, data.Length);
      Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
      data.CopyTo(buf, 8);
      uint crc = 0xFFFFFFFF;
      for (int i = 4; i < buf.Length - 4; i++) {
        crc ^= buf[i];
        for (int k = 0; k < 8; k++) {
          crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
      }
      writeInt(buf, buf.Length - 4, (int)~crc);
      s.Write(buf);
    }

    private static void writeInt(byte[] buf, int at, int v) {
      buf[at] = (byte)(v >> 24);
      buf[at + 1] = (byte)(v >> 16);
      buf[at + 2] = (byte)(v >> 8);
      buf[at + 3] = (byte)v;
    }
  }
}
