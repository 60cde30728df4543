/*
 * Plain holder for step number, step counter and progress percentage.
 */
namespace RALMEFEN.SpeechRecognition
{
    public class EventWrap
    {
        public uint StepNum { get; set; }

        public uint StepCounter { get; set; }

        public float ProgressPercent { get; set; }
    }
}
