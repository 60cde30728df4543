namespace OscillogramBuilder.OscilloBox
{
  /// <summary> Типы зумирования под управлением статичных реперов </summary>
  public enum ZoomKind
  {
    /// <summary>
    /// Names which point stays fixed on screen while zooming.
    /// </summary>
    StaticCenter = 0,
    StaticCursor = 1,
    StaticMousePointer = 2
  }
}
