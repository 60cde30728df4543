using System;

namespace OscillogramCtrlWPF.Layers
{
    /// <summary>
    /// Интерфейс Слоя Позиционирования.
    /// Данный слой обязательно встравивается в силу своего предназначени
    /// </summary>
    public interface IPositionLayer : ILayer
    {
        /// <summary>
        /// Устанавливает позицию для воспроизведения
        /// </summary>
        /// <param name="position"></param>
        void SetPlayPosition(double position);

        /// <summary>
        /// Событие об изменении позиции воспроизведения пользователем
        /// </summary>
        event Action<double> UserPlayPositionChanged;
    }
}
