namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Интерфейс диалога для правки комментария
  /// </summary>
  public interface ITextLabelEditor
  {
    /// <summary>
    /// Вызов диалога для правки комментария
    /// </summary>
    bool EditLabel(TextLabel _label);
  }
}
