/*
 * Exposes a read-only bool dialog result, not a WinForms DialogResult.
 */
namespace TranscrAddin.ViewModels {
    public interface ISpeechTextRecognizeChooseChannelViewModel {
        bool DialogResult { get; }
    }
}
