namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Делегат события об изменении выбранного диктора
  /// </summary>
  public delegate void AgentSelectionChangeDlg(PhonogramDescriptorCollection _agent);
}
