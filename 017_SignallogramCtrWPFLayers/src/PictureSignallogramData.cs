/*
 * Pairs a bitmap with the regions detected in it. The constructor sets both as given, without null
 * checks, and they are only read afterwards.
 */
namespace SignallogramCtrWPF.Layers
{
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;

    public class PictureSignallogramData
    {
        public PictureSignallogramData(BitmapSource imageSource, IList<ISignallogramData> signallogramDatum)
        {
            PictureSource = imageSource;
            SignallogramDatum = signallogramDatum;
        }

        public BitmapSource PictureSource { get; private set; }
        public IList<ISignallogramData> SignallogramDatum { get; private set; }
    }
}
