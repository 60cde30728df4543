namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Тип комментария, в зависимости от закладки в которой он появился
  /// </summary>
  public enum LabelTypeEnum
  {
    /// <summary>
    /// Numbered explicitly so that the stored integer values stay stable.
    /// </summary>
    Emo=0,
    Asr=1
  }
}
