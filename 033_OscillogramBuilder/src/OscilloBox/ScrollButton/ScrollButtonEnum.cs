namespace OscillogramBuilder.OscilloBox.ScrollButton
{
  /// <summary> Направление кнопки прокрутки </summary>
  public enum ScrollButtonEnum
  {
    /// <summary>
    /// Values are numbered explicitly so that casts to and from int stay stable.
    /// </summary>
    Left = 0,
    Right = 1
  }
}
