namespace OscillogramBuilder.OscilloBox
{
  /// <summary> Положение комментария на таймлайне </summary>
  public enum VerticalPositionEnum
  {
    /// <summary>
    /// Numbered explicitly so that the stored integer values stay stable.
    /// </summary>
    Top=0,
    Bottom=1
  }
}
