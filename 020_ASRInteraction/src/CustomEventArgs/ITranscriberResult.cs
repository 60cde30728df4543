/*
 * Defines the result kinds and the read-only shape of a timed text result.
 */
namespace ASRInteraction.CustomEventArgs
{
  public enum ResultType
  {
    ResultText = 0,
    ResultTextFinal,
    /// <summary>
    /// Aliases share values: Temp equals ResultText (0), Regular and Final equal ResultTextFinal
    /// (1), so BlockSeparator is 2.
    /// </summary>
    Temp = ResultText,
    Regular = ResultTextFinal,
    Final = ResultTextFinal,
    BlockSeparator
  }

  public interface ITranscriberResult
  {
    ResultType ResultType { get; }
    int Begin { get; }
    int End { get; }
    string Text { get; }
  }
}
