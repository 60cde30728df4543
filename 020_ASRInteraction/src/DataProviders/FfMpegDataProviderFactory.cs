/*
 * Supplies FFMpegInterop with data sources: Make opens the given url as a local file through
 * FFMpegDataProvider.
 */
using FFMpegInterop;

namespace ASRInteraction.DataProviders
{
    public class StreamDataProviderFactory
    {
        private IStreamDataProvider GetDataProvider()
        {
            return null;
        }
    }
#region IFFMpegDataFactory Members
    public class FfMpegDataProviderFactory : IFFMpegDataFactory
    {
        public IFFMpegDataProvider Make(string url)
        {
            return new FFMpegDataProvider(url);
        }
    }
#endregion
}
