using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF.Layers
{
    /// <summary>
    /// Contract for one stacked layer of the control. Each layer keeps its own scale info, so zoom
    /// and offset must be pushed into every layer through SetVisiblePosition to keep them aligned.
    /// Input and size changes arrive as plain calls, not routed events, so a layer only reacts to
    /// what it is handed. Disposing a layer also disposes what it owns.
    /// </summary>
    public interface ILayer : IDisposable
    {
        /// <summary>
        /// Тип слоя
        /// </summary>
        LayerType LayerType { get; }

        /// <summary>
        /// События об изменении лежащих в слое данных
        /// </summary>
        event Action<ILayer> VisibleDataChanged;

        /// <summary>
        /// Собственная информация о масштабе
        /// </summary>
        IScaleInfo ScaleInfo { get; }

        /// <summary>
        /// Задает Canvas для отображения графической части слоя
        /// </summary>
        /// <param name="canvas"></param>
        void SetCanvas(Canvas canvas);

        /// <summary>
        /// Управляющее событие ширину слоя
        /// </summary>
        void SizeChanged(SizeChangedEventArgs e);

        /// <summary>
        /// Изменяет видимые позиции слоя по установленному масштабу
        /// </summary>
        void SetVisiblePosition(IScaleInfo info);

        /// <summary>
        /// Управляющее событие об изменении колесика мыши
        /// </summary>
        void MouseWheel(MouseWheelEventArgs mouseWheelEventArgs);

        /// <summary>
        /// Управляюзщее событие о клике
        /// </summary>
        void MouseDown(MouseButtonEventArgs mouseButtonEventArgs);

        /// <summary>
        /// Управляюзщее событие об отпускании кнопки мыши
        /// </summary>
        void MouseUp(MouseButtonEventArgs mouseButtonEventArgs);

        /// <summary>
        /// Управляющее событие об изменении позиции мыши
        /// </summary>
        void MouseMove(MouseEventArgs mouseEventArgs);

        /// <summary>
        /// Управляющее событие об ухода мыши с контрола
        /// </summary>
        void MouseLeave(MouseEventArgs mouseEventArgs);

        /// <summary>
        /// Удаляет в слое всю графическую информацию и данные как связанные с графикой.
        /// </summary>
        void Clear();
    }
}
