namespace OscillogramBuilder
{
  /// <summary>
  /// Делегат обработки элемента
  /// </summary>
  /// <param name="_element">Элемент</param>
  public delegate void ElementFinalizer(short _element);
}
