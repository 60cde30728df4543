/*
 * Plain mutable structs holding cursor-following flags and drag-and-drop offset and positions; as
 * value types, any copies do not share later updates.
 */
using System.Windows.Forms;
using OscillogramBuilder.OscilloBox.ScrollButton;
using Timer = System.Windows.Forms.Timer;

namespace OscillogramBuilder.OscilloBox
{
  internal struct CoursorFolloingContext
  {
    public bool isFollowing;
    public bool freezeFollowing;
  }

  /// <summary>
  /// Вспомогательный параметры для соотношения направления и параметров драг-н-дропа
  /// </summary>
  internal struct DragNDropContext
  {
    public int DragPosOffset;
    public bool IsDnDInProcess;
    public double StartPosition;
    public double CurrentPosition;
  }
}
