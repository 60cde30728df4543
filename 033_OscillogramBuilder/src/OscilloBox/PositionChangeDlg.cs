namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Делегат события нажатия мыши на таймлайне
  /// </summary>
  /// <param name="_startPosition">Координата начала</param>
  /// <param name="_newPosition">Координата конца</param>
  public delegate void PositionChangeDlg(double _startPosition, double _newPosition);
}
