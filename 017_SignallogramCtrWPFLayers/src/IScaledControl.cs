/*
 * A control that can be handed the shared scale information.
 */
namespace SignallogramCtrWPF.Layers
{
    internal interface IScaledControl
    {
        void SetVisiblePosition(SignalloScaleInfo info);
    }
}
