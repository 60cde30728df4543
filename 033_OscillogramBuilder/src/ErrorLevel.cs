namespace OscillogramBuilder
{
  /// <summary>
  /// Уровень диагностического сообщения
  /// </summary>
  public enum ErrorLevel
  {
    /// <summary>
    /// Levels are ordered by severity, so a numeric comparison can filter messages below a
    /// threshold.
    /// </summary>
    Debug = 0,
    Info = 1,
    Warn = 2,
    Error = 3,
    Fatal = 4
  }
}
