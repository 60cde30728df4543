namespace OscillogramCtrlWPF.Layers
{
    /// <summary>
    /// Типы поддерживаемых Контролом Осциллограммы слоев данных
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// Слой Осциллограммы
        /// </summary>
        Oscillogram = 0,

        /// <summary>
        /// Слой обозначения сегментов разметки
        /// </summary>
        Segmentation = 1,

        /// <summary>
        /// Слой обозначения выделения пользователем
        /// </summary>
        Selection = 2,

        /// <summary>
        /// Слой позиционирования
        /// </summary>
        Position = 3,

        /// <summary>
        /// Общий слой, к примеру, фона
        /// </summary>
        Common = 4,
    }
}
