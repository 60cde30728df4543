/*
 * Pairs a byte buffer with a separate length, keeping the array reference itself rather than a
 * copy.
 */
namespace TranscrAddin.MicRecording
{
    class MicRecordData
    {
        internal MicRecordData( byte[] array, int length)
        {
            MicData = array;
            DataLength = length;
        }

        public byte[] MicData{ get; private set; }
        public int DataLength { get; private set; }
    }
}
