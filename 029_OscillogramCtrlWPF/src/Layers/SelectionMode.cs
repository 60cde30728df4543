namespace OscillogramCtrlWPF.Layers
{
    /// <summary>
    /// Тип, указывающий на тип изменения выделения
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// Добавлено
        /// </summary>
        Added,

        /// <summary>
        /// Удалено
        /// </summary>
        Removed,
    }
}
