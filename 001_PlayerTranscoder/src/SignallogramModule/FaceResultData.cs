/*
 * Two name-and-probability records: the public one is read-only to callers, and the internal one
 * can be set freely inside the assembly.
 */
namespace PlayerTranscoder.SignallogramModule
{
    public class FaceResultData
    {
        public string EtalonName { get; private set; }
        public double Probability { get; private set; }
    }

    internal class InternalFaceResultData
    {
        public string EtalonName { get; set; }
        public double Probability { get; set; }
    }
}
