using System;

namespace OscillogramCtrlWPF.Layers
{
    /// <summary>
    /// Интерфейс слоя выделения
    /// </summary>
    public interface ISelectionLayer: ILayer
    {
        /// <summary>
        /// Событие об изменении выделения от пользователя
        /// </summary>
        event Action<SelectionSegmenatationChangedArgs> SelectionChanged;
    }
}
