namespace OscillogramBuilder.Delegates
{
  /// <summary>
  /// Обобщенный делегат с одним параметром
  /// </summary>
  public delegate void TDelegate<T>(T param);

  /// <summary>
  /// Обобщенный делегат с двумя параметрами
  /// </summary>
  public delegate void TDelegate<T1, T2>(T1 param1, T2 param2);
}
