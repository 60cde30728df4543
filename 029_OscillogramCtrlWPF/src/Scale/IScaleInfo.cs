using System.ComponentModel;

namespace OscillogramCtrlWPF.Scale
{
    /// <summary>
    /// Shared zoom and offset model. Init computes samples per window width and resets visibility,
    /// while Update keeps the current zoom and only refreshes position for a new width. Apply
    /// copies these settings onto another instance. OffsetSample counts samples hidden left of the
    /// control, while OffsetWidth is the same shift in pixels.
    /// </summary>
    public interface IScaleInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Производит поиск количества сэмплов в окне с заданной шириной и устанавливает значения видимости информации
        /// </summary>
        /// <param name="winLen">Ширина окна, для которого производится вычисление количества сэмплов</param>
        void Init(int winLen);

        /// <summary>
        /// Обновляет информацию о позиции без изменениия масштаба
        /// </summary>
        /// <param name="winLen">Ширина отрисовычного поля или контрола</param>
        void Update(int winLen);

        /// <summary>
        /// Распространяет свои настройки масштаба на заданный
        /// </summary>
        /// <param name="dst">Целевой объект для распространения</param>
        void Apply(IScaleInfo dst);

        /// <summary>
        /// Производит смещение значения
        /// </summary>
        /// <param name="offset">Количество сэмплов смещения</param>
        void SetSampleOffset(int offset);

        /// <summary>
        /// Производит смещение с ограничением крайними положенями
        /// </summary>
        /// <param name="width"></param>
        void SetOffsetWidth(int width);

        /// <summary>
        /// Ширина графического отображения всей информации до возможного шага масштаба
        /// </summary>
        int TotalWidth { get; }

        /// <summary>
        /// Шаг масштабирования при скроллинге в долях
        /// </summary>
        double WheelScaleStep { get; }

        /// <summary>
        /// Количество тиков прокрутки мыши
        /// </summary>
        int MouseWeelCount { get; set; }

        /// <summary>
        /// Количество Сэмплов, которые скрыты под левой границей контрола
        /// </summary>
        int OffsetSample { get; }

        /// <summary>
        /// Смещение в пикселях до насыщения
        /// </summary>
        int OffsetWidth { get; }
    }
}
