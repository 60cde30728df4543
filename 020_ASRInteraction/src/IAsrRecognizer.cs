/*
 * Declares the contract between a speech recognizer and its consumer. The recognizer is prepared
 * with either a stream data provider or a file path, together with a theme and an output writer,
 * and is then asked to recognize. It pushes phrases, errors, progress and per-channel steps back
 * through the writer.
 */
using System.Collections.Generic;
using ASRInteraction.CustomEventArgs;
using ASRInteraction.DataProviders;

namespace ASRInteraction
{
  public interface IAsrRecognizer
  {
    void Cancel();
    void PrepareForRecognition(IStreamDataProvider dataProvider, ThemeSelection theme, IOutputWriter writer);
    /// <summary>
    /// fileLength is passed by reference, so an implementation can both read the caller's value and
    /// overwrite it.
    /// </summary>
    void PrepareForRecognition(string filePath, ThemeSelection theme, IOutputWriter writer, ref long fileLength);
    void Recognize();
    List<ThemeSelection> GetThemesList();
    List<ThemeSelection> ReloadThemesList();
    ThemeSelection GetTheme(int selectedThemeIndex);
    long GetFileLengthInMs();
    void Quit();
    int FilesCount { get; }
    double PartPosition { get; set; }
    double PartLength { get; set; }
    void Recognize(int[] _channels);
  }

  public interface IOutputWriter
  {
    void WriteOutput(ITranscriberResult[] phrase, int dictorNumber);
    void WriteError(string text, bool fatal);
    void ReportProgress(object state, int progress);
    void ReportFirstChannelStep(int timeInMilliseconds);
    void ReportSecondChannelStep(int timeInMilliseconds);
    void PrepareForNewSession();
  }
}
