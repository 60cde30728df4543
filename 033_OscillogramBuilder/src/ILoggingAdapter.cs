using System;

namespace OscillogramBuilder
{
  /// <summary>
  /// Интерфейс вывода диагностических сообщений
  /// </summary>
  public interface ILoggingAdapter
  {
    /// <summary>
    /// Вывод диагностического сообщения с уровнем
    /// </summary>
    /// <param name="_errLevel">Уровень диагностического сообщения</param>
    /// <param name="_ex">Исключение, содержащее информацию</param>
    /// <param name="_formattedMsg">Отформатированное сообщение <see cref="string.Format"/></param>
    /// <param name="_formatParams">Параметры форматирования <see cref="string.Format"/></param> 
    void Print(ErrorLevel _errLevel, Exception _ex, string _formattedMsg, params object[] _formatParams);

    /// <summary>
    /// Вывод диагностического сообщения с уровнем
    /// </summary>
    /// <param name="_errLevel">Уровень диагностического сообщения</param>
    /// <param name="_formattedMsg">Отформатированное сообщение <see cref="string.Format"/></param>
    /// <param name="_formatParams">Параметры форматирования <see cref="string.Format"/></param> 
    void Print(ErrorLevel _errLevel, string _formattedMsg, params object[] _formatParams);
  }
}
