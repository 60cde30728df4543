/*
 * Lets a control be moved to the visible range described by an IScaleInfo.
 */
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF
{
    public interface IScaledControl
    {
        void SetVisiblePosition(IScaleInfo info);
    }
}
