/*
 * Describes a disposable, observable owner of a layer collection together with the scale it draws
 * at.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace OscillogramCtrlWPF.Layers
{
    public interface ILayerManager : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Слои данных
        /// </summary>
        ObservableCollection<ILayer> Layers { get; }

        /// <summary>
        /// Тип масштабирования
        /// </summary>
        ScaleType ScaleType { get; }
    }

    /// <summary>
    /// Real marks the main-view managers and Mini the mini-map copies.
    /// </summary>
    public enum ScaleType
    {
        Real = 0,
        Mini = 1
    }
}
