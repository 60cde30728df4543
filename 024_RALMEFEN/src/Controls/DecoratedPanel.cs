/*
 * Draws a white header strip inside a panel that fills the control: a vertical light-gray-to-white
 * gradient over the top third and a one-pixel light gray border, under a bold label at the left.
 * Resizing the control makes the inner panel repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RALMEFEN.Controls
{
    public partial class DecoratedPanel : UserControl
    {
        public DecoratedPanel()
        {
            InitializeComponent();
        }

        private void panel_Paint(object sender, PaintEventArgs e)
        {
            Brush brush = null;
            Rectangle wholeRect = panel.ClientRectangle;
            Rectangle firstRect = wholeRect;
            Rectangle secondRect = wholeRect;
 
            // With the designer height of 28, the gradient band is 9 pixels high.
            firstRect.Height /= 3;
            secondRect.Height /= 4;
            // With height 28, secondRect becomes 7 high and moves down to Y = 23.
            secondRect.Offset(0, 3 * secondRect.Height + 2);

            brush = new LinearGradientBrush(firstRect, Color.FromArgb(225, 225, 225), Color.White, LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(brush, firstRect);

            brush = new LinearGradientBrush(secondRect, Color.White, Color.FromArgb(235, 235, 235), LinearGradientMode.Vertical);             
            secondRect.Offset(0, 1);
            // DrawRectangle draws a pixel wider and taller than the rectangle, so shrinking it by
            // one keeps the right and bottom edges visible.
            wholeRect.Width -= 1;
            wholeRect.Height -= 1;
            e.Graphics.DrawRectangle(new Pen(Color.LightGray), wholeRect);
            brush.Dispose();
        }

        private void DecoratedPanel_SizeChanged(object sender, EventArgs e)
        {
            // The panel is docked to fill the control. Invalidating the whole panel redraws the
            // gradient for the new size, not just the newly exposed strip.
            panel.Invalidate();
        }
    }
}
