namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Делегат события об изменении состава меток комментария
  /// </summary>
  public delegate void TextLabelTagsChangedEventHandler(object sender, TextLabelTagsChangedEventArgs e);
}
