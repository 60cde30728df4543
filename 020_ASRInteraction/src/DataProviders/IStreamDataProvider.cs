/*
 * Declares a byte source that a consumer opens, checks for available data, reads in chunks into a
 * returned buffer, and then closes.
 */
namespace ASRInteraction.DataProviders
{
  public interface IStreamDataProvider
  {
    bool IsDataAvailable { get; }
    bool OpenStream();
    int ReadData(out byte[] buffer, int dataBufferAllocSize);
    void CloseStream();
  }
}
