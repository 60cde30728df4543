namespace WaveFileLibWrap
{
    public partial class WaveFileChunkReaderWrap
    {
        ~WaveFileChunkReaderWrap()
        {
            Dispose(false);
        }
        /// <summary>
        /// Nothing in the code opens a chunk reader, so there is no native stream to release.
        /// </summary>
        protected virtual unsafe void Dispose(bool _disposing)
        {
            m_nativeStream = null;
        }
    }
}
