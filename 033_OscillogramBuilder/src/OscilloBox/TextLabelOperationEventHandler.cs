/*
 * Declares the handler signature for text-label operation events, taking sender and event args.
 */
namespace OscillogramBuilder.OscilloBox
{
  public delegate void TextLabelOperationEventHandler(object sender, TextLabelOperationEventArgs e);
}
