/*
 * Exposes a Duration value whose changes are announced through PropertyChanged.
 */
using System.ComponentModel;

namespace OscillogramCtrlWPF
{
    public interface IDurationProvider: INotifyPropertyChanged
    {
        double Duration { get; }
    }
}
