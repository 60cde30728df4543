/*
 * One detected region: two corner points, a frame brush, a matched name and its probability.
 */
using System.Windows;
using System.Windows.Media;

namespace SignallogramCtrWPF.Layers
{
    public interface ISignallogramData 
    {
        Point LeftTopPoint { get; }
        Point RightBottomPoint { get; }
        Brush BorderBrush { get; }
        string EtalonName { get; }
        double Probability { get;  }
    }
}
