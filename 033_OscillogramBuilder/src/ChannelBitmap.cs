using System.Drawing;

namespace OscillogramBuilder
{
  /// <summary>
  /// Параметры изображения одного канала
  /// </summary>
  public struct ChannelBitmap
  {
    /// <summary>
    /// Graphics surface the channel is drawn on; the struct holds it but does not dispose it.
    /// </summary>
    public Graphics ImageForChan;
    public Point LeftUpperCorner;
    public ushort Width;
    public ushort Height;
    public Color PenColor;
  }
}
