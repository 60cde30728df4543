/*
 * Maps signed 16-bit samples to display values scaled against a maximum set in Init.
 */
namespace OscillogramCtrlWPF
{
    public interface ISampleScaller
    {
        void Init(double maxVaue);
        
        double GetRescaledValue(short sample);

    }
}
