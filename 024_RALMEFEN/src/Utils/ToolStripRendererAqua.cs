/*
 * Paints a tool strip's background as an upper and a lower band, each with its own top-to-bottom
 * gray gradient, and draws no border; drop-down strips keep only the base rendering.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System;


namespace RALMEFEN.Utils
{
	/// <summary>
    /// Limitation: works only on vertical strips.
    /// </summary>
    public class ToolStripRendererAqua : ToolStripProfessionalRenderer
    {
        #region Fields
		/// <summary>
		/// Static, so one pair of brushes built from the first strip painted is reused by every
		/// renderer and strip.
		/// </summary>
		private static Brush backgroundBrush1 = null;
		private static Brush backgroundBrush2 = null;
		#endregion

        #region Methods
        
        /// <summary>
        /// Computes color offset.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="coef"></param>
        /// <returns></returns>
        protected Color offsetColor( Color c, double coef )
        {
            // Scales each channel by coef and caps it at 255; e.g. R 200 with coef 1.5 gives 255.
            // Alpha is not carried over.
            int r = Math.Min( 255, (int)( coef * c.R ) );
            int g = Math.Min( 255, (int)( coef * c.G ) );
            int b = Math.Min( 255, (int)( coef * c.B ) );
            
            return Color.FromArgb( r, g, b );
        }

        #endregion

        #region Renderers

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
       	protected override void OnRenderToolStripBackground( ToolStripRenderEventArgs e )
        {
        	base.OnRenderToolStripBackground(e);
			if ( e.ToolStrip.IsDropDown )
				return;        	
        	
        	Rectangle r = e.ToolStrip.ClientRectangle;
        	r.Width-=1;
        	r.Height-=1;
        	Rectangle r1 = r;
            // Upper band height: a 25-pixel client area gives 24 after the shrink, so 24/2+1 = 13,
            // and the lower band starts 13 pixels down.
            r.Size	= new Size(r.Width, r.Height/2+1);
            if(backgroundBrush1==null || backgroundBrush2== null)
            {
	            Color  c1 = Color.FromArgb(255, 255, 255);
	            Color  c2 = Color.FromArgb(225, 225, 225);
	            Color  c3 = Color.FromArgb(215, 215, 215);
	            Color  c4 = Color.FromArgb(200, 200, 200);	            
	            backgroundBrush1 = new LinearGradientBrush(r, c1,c2, 90f, true);
	            backgroundBrush2 = new LinearGradientBrush(r, c3,c4, 90f, true);
            }
    		
            r1 = r; 
    		r1.Offset( 0, r.Height );
    		e.Graphics.FillRectangle( backgroundBrush1, r );
    		e.Graphics.FillRectangle( backgroundBrush2, r1 );
        }
        
        #endregion

        #region Constructors
        #endregion
    }


}
