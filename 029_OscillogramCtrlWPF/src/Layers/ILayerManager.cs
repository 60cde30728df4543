using System;
using System.Collections.ObjectModel;

namespace OscillogramCtrlWPF.Layers
{
    /// <summary>
    /// Disposing the manager is expected to dispose its layers.
    /// </summary>
    public interface ILayerManager: IDisposable
    {
        ObservableCollection<ILayer> Layers { get; }
        ScaleType ScaleType { get; set; }


    }
}
