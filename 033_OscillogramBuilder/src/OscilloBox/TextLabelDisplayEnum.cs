namespace OscillogramBuilder.OscilloBox
{
  /// <summary> Сторона в которую должен смотреть комментарий </summary>
  public enum TextLabelDisplayEnum
  {
    /// <summary>
    /// Starts at 1, so a default 0 value matches neither member.
    /// </summary>
    InFrontOf = 1,
    Behind = 2
  }
}
