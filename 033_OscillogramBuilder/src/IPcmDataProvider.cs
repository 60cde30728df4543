namespace OscillogramBuilder
{
  /// <summary>
  /// Интерфейс источника PCM-данных
  /// </summary>
  public interface IPcmDataProvider
  {
    /// <summary>
    /// Признак успешной инициализации источника
    /// </summary>
    bool InitSuccessfully { get; }

    /// <summary>
    /// Описание ошибки инициализации
    /// </summary>
    string ErrorDescription { get; }

    /// <summary>
    /// Перемещение позиции чтения
    /// </summary>
    /// <param name="_sampleIndex">Позиция чтения</param>
    void SetPosition(int _sampleIndex);

    /// <summary>
    /// Чтение семплов в буфер
    /// </summary>
    /// <param name="_targetBuff">Буфер для семплов</param>
    /// <param name="_startIndex">Индекс начала записи в буфер</param>
    /// <param name="_toReadSamples">Количество семплов для чтения</param>
    /// <returns>Количество прочитанных семплов</returns>
    int GetData(short[] _targetBuff, int _startIndex, int _toReadSamples);

    /// <summary>
    /// Количество каналов
    /// </summary>
    byte Channels { get; }

    /// <summary>
    /// Количество семплов в одном канале
    /// </summary>
    int SamplesPerChannel { get; }

    /// <summary>
    /// Частота дискретизации
    /// </summary>
    int SampleRate { get; }

    /// <summary>
    /// Длительность записи
    /// </summary>
    double Duration { get; }

    /// <summary>
    /// Имя источника данных
    /// </summary>
    string SourceName { get; }
  }
}
