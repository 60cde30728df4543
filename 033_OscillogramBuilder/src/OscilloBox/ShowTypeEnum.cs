namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Способ показа
  /// </summary>
  public enum ShowTypeEnum
  {
    /// <summary>
    /// Numbered explicitly so that the stored integer values stay stable.
    /// </summary>
    Alone = 0,
    List = 1,
    Group = 2
  }
}
