/*
 * Builds a Region from a bitmap's shape by taking the colour of the top-left pixel as background
 * and joining every run of other-coloured pixels. Convert reads a locked 32-bit ARGB pixel buffer
 * through pointers and collects one-pixel-tall row runs in a GraphicsPath. ConvertNET does the
 * same with GetPixel, scanning columns and unioning one-pixel-wide rectangles. ExPanel uses
 * Convert to shape itself to its scaled background image. A bitmap of a single colour gives an
 * empty region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ScrollControlLibrary
{
    /// <summary>
    /// Converts a Bitmap to a Region
    /// </summary>
    public class BitmapToRegion
    {
        /// <summary>
        /// The class has only static members, and the private constructor keeps it from being
        /// created.
        /// </summary>
        private BitmapToRegion()
        {
        }
        /// <summary>
        /// Scans column by column, and the background is read at (0,0) before any comparison. A
        /// differing pixel starts a run that the inner while extends down the column; the run is
        /// added up to the first background pixel. For example, rows 5 to 8 differing in column 3
        /// give FromLTRB(3,5,4,9), one wide and four tall. The for loop's j++ then steps over that
        /// background pixel.
        /// </summary>
        public static Region ConvertNET(Bitmap bitmap)
        {
            Region region= new Region(Rectangle.Empty);  
            Color color=Color.Empty;  
            for(int i=0;i < bitmap.Width;i++)  
            {  
                for(int j=0;j < bitmap.Height;j++)  
                {  
                    Color color2=bitmap.GetPixel(i,j);  
                    if(i==0 && j==0)color=color2;  
                    if(color2 !=color)  
                    {  
                        int x=j;  
                        while(j < bitmap.Height && bitmap.GetPixel(i,j)!=color) j++;  
                        region.Union(Rectangle.FromLTRB(i,x,i+1,j));  
                    }  
                }  
            }
            return region;
        }

        /// <summary>
        /// Create Region based on a image
        /// </summary>
        /// <param name="bitmap">Bitmap Image</param>
        public unsafe static Region Convert(Bitmap bitmap)
        {
            if(bitmap==null)
                throw new ArgumentNullException("Bitmap","Bitmap cannot be null!");
    
            GraphicsUnit gu=GraphicsUnit.Pixel;
            // GetBounds in pixel units gives the image rectangle; its float edges are cut to ints
            // for LockBits and for the loop limits.
            RectangleF realBounds=bitmap.GetBounds(ref gu);
            Rectangle CtrlBounds=new Rectangle((int)realBounds.Left,(int)realBounds.Top,
                (int)realBounds.Width,(int)realBounds.Height);
            // Locking as Format32bppArgb gives one uint per pixel whatever the stored format, so
            // the comparisons below are on full ARGB values, alpha included.
            BitmapData bmd=bitmap.LockBits(CtrlBounds,
                ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
            uint* pixel=(uint*)bmd.Scan0.ToPointer();
            uint BackgroundColor=0;
            GraphicsPath gp=new GraphicsPath();
            for(int y = 0; y < (int)realBounds.Height; ++y)
            {
                // The row start is kept because the scan pointer can end one pixel past the row
                // after a run, so the next row is reached from this start plus Stride.
                byte *row = (byte*)pixel;
                for(int x = 0; x < (int)realBounds.Width; )
                {
                    if(x == 0 && y == 0 )
                    {
                        BackgroundColor = *pixel;
                    }
                    if(*pixel != BackgroundColor)
                    {
                        int rect_start=x;
                        while(x < (int)realBounds.Width && *pixel != BackgroundColor)
                        {
                            ++x;
                            pixel=(uint*)((byte*)pixel + 4);
                        }
                        // A run ends at the first background pixel or at the row end. For example,
                        // x 4 to 6 differing on row 2 stop at x=7 and add Rectangle(4,2,3,1); the
                        // ++x below skips that background pixel.
                        gp.AddRectangle(new Rectangle(rect_start,y,x-rect_start,1));
                    }
                    ++x;
                    pixel=(uint*)((byte*)pixel + 4);
                }
                pixel=(uint*)(row + bmd.Stride);
            }
            // The path is only needed to build the Region, so it is disposed at once, and the bits
            // are unlocked after reading ends.
            Region CtrlRegion=new Region(gp);
            gp.Dispose();
            bitmap.UnlockBits(bmd);
            return CtrlRegion;
        }
    }
}
