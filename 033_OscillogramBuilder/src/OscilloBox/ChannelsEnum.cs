/*
 * Enumerates channel choices: both (0), left only (1) and right only (2).
 */
namespace OscillogramBuilder.OscilloBox
{
  public enum ChannelsEnum
  { 
    Both = 0,
    Left = 1,
    Right = 2
  }
}
