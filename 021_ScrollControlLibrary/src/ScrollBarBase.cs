/*
 * Adds tick marks to the image-backed ExPanel for a scroll bar, along with the part sizes the
 * ticks are placed by. ValueRange and TickFrequency depend on each other: setting ValueRange
 * re-applies the stored tick count to recompute tickFrequency. OnPaint draws the ticks over the
 * background that ExPanel.OnPaintBackground has drawn. DrawTicks picks the axis from
 * ScrollBarStyle and the edge from TickLocation. ScrollWidth is measured along the bar and
 * scrollHeight across it for every style, so vertical styles use scrollHeight as their horizontal
 * extent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ScrollControlLibrary
{
    /// <summary>
    /// ToolboxItem(false) keeps this type out of the Windows Forms designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class ScrollBarBase:ExPanel
    {
        /// <summary>
        /// The long of scroll bar.
        /// </summary>
        protected Int32 valueRange;

        #region Ticket属性
        /// <summary>
        /// The long of scroll bar.
        /// </summary>
        public Int32 ValueRange
        {
            get
            {
                return this.valueRange;
            }

            // Re-applying TickFrequency with the stored count recomputes tickFrequency for the new
            // range. For example, with a count of 4, moving ValueRange from 100 to 200 moves
            // tickFrequency from 25 to 50.
            set
            {
                this.valueRange = value;
                TickFrequency = tickFrequencyS;
            }
        }

        /// <summary>
        /// 间距
        /// </summary>
        protected Int32 tickDistance;

        /// <summary>
        /// 间距
        /// </summary>
        public Int32 TickDistance
        {
            get
            {
                return this.tickDistance;
            }

            // Only stores the value and does not invalidate, so a new gap shows at the next
            // repaint.
            set
            {
                this.tickDistance = value;
            }
        }

        /// <summary>
        /// The tick frequency.
        /// </summary>
        protected int tickFrequency;
        /// <summary>
        /// Holds the count last given to TickFrequency, which its getter returns. tickFrequency
        /// holds valueRange divided by that count, and DrawTicks uses this quotient as the number
        /// of ticks it draws.
        /// </summary>
        protected int tickFrequencyS;
        /// <summary>
        /// 细分个数
        /// </summary>
        public int TickFrequency
        {
            get
            {
                return tickFrequencyS;
            }
            // Stores both the given count and valueRange divided by it; ValueRange recomputes it
            // when it changes.
            set
            {
                // A zero range or a zero count gives zero, and then no tick is drawn. Integer
                // division drops the remainder, so a range of 100 with a count of 3 gives 33.
                if (valueRange == 0)
                    tickFrequency = 0;
                else if (value != 0)
                    tickFrequency = this.valueRange / value;
                else
                    tickFrequency = 0;
                tickFrequencyS = value;
                Invalidate(false);
            }
        }

        /// <summary>
        /// 刻度显示位置
        /// </summary>
        protected TickLocations tickLocation;

        /// <summary>
        /// 刻度显示位置
        /// </summary>
        public TickLocations TickLocation
        {
            get
            {
                return this.tickLocation;
            }

            set
            {
                this.tickLocation = value;
                Invalidate(false);
            }
        }

        /// <summary>
        /// Tick Height
        /// </summary>
        protected Int32 tickHeight;

        /// <summary>
        /// Tick Height
        /// </summary>
        public Int32 TickHeight
        {
            get
            {
                return this.tickHeight;
            }

            set
            {
                this.tickHeight = value;
                Invalidate(false);
            }
        }
        #endregion

        #region 滚动条部位属性
        /// <summary>
        /// The -1 part of the scroll bar.
        /// </summary>
        protected Int32 upWidth;

        /// <summary>
        /// The -1 part of the scroll bar.
        /// </summary>
        public Int32 UpWidth
        {
            get
            {
                return this.upWidth;
            }

            set
            {
                this.upWidth = value;
                Invalidate(false);
            }
        }

        /// <summary>
        /// The width of the -1 and +1 part.
        /// </summary>
        protected Int32 scrollWidth;

        /// <summary>
        /// The width of the -1 and +1 part.
        /// </summary>
        public Int32 ScrollWidth
        {
            get
            {
                return this.scrollWidth;
            }

            // ScrollWidth, ScrollHeight, StickWidth and DownWidth only store their value; the tick
            // layout picks up the new sizes at the next paint.
            set
            {
                this.scrollWidth = value;
            }
        }

        /// <summary>
        /// The height of the -1 and +1 part.
        /// </summary>
        protected Int32 scrollHeight;

        /// <summary>
        /// The height of the -1 and +1 part.
        /// </summary>
        public Int32 ScrollHeight
        {
            get
            {
                return this.scrollHeight;
            }

            set
            {
                // Thickness across the bar: DrawTicks measures the tick rows from it for every
                // style, Left and Right included.
                this.scrollHeight = value;
            }
        }

        /// <summary>
        /// The width of the stick part.
        /// </summary>
        protected Int32 stickWidth;

        /// <summary>
        /// The stick width.
        /// </summary>
        public Int32 StickWidth
        {
            get
            {
                return this.stickWidth;
            }

            set
            {
                this.stickWidth = value;
            }
        }

        /// <summary>
        /// The +1 part of the scroll bar.
        /// </summary>
        protected Int32 downWidth;

        /// <summary>
        /// The +1 part of the scroll bar.
        /// </summary>
        public Int32 DownWidth
        {
            get
            {
                return this.downWidth;
            }

            set
            {
                this.downWidth = value;
            }
        }
        #endregion

        /// <summary>
        /// TickLocation is set through its property, so the panel is invalidated. The other fields
        /// start at zero, so no tick is drawn until ValueRange and TickFrequency are both nonzero.
        /// </summary>
        public ScrollBarBase()
        {
            TickLocation = TickLocations.BottomLeft;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// ExPanel's OnPaint draws nothing, so the ticks are all this paint adds over the
        /// background image; TickLocations.None skips them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (TickLocation != TickLocations.None)
                DrawTicks(e);
            base.OnPaint(e);
        }

        private void DrawTicks(PaintEventArgs e)
        {
            float x;
            // y is an extra offset from the default edge. It is zero for BottomLeft; for TopRight
            // and Both it moves the first row of ticks to the opposite edge. For example,
            // scrollHeight 30, TickDistance 2 and TickHeight 5 give y=21, so Bottom ticks run from
            // 7 up to 2 instead of from 28 up to 23.
            int y = 0;
            switch (TickLocation)
            {
                case TickLocations.BottomLeft:
                    y = 0;
                    break;
                case TickLocations.TopRight:
                    y = scrollHeight - (2 * TickDistance + TickHeight);
                    break;
                case TickLocations.Both:
                    y = scrollHeight - (2 * TickDistance + TickHeight);
                    break;
            }
            Pen p = new Pen(Color.Black, 1);
            // Spacing of ticks across the track not covered by buttons and stick; with one tick
            // the divisor is held at one.
            x = (float)(this.ScrollWidth - this.DownWidth - this.UpWidth - this.StickWidth) / (float)Math.Max(tickFrequency - 1, 1);
            // Example: ScrollWidth 200, DownWidth and UpWidth 20, StickWidth 10 and six ticks give
            // a spacing of 150/5 = 30. Bottom ticks then sit at 25, 55 … 175, that is, from
            // DownWidth plus half of StickWidth to ScrollWidth minus UpWidth minus half of
            // StickWidth. Half of StickWidth is cut to an int.
            switch (scrollBarStyle)
            {
                // Vertical lines spaced along the width, starting after DownWidth; each runs up by
                // TickHeight from Y1. The first loop draws at the edge chosen by y, and Both adds
                // a second row at the bottom edge with y left out.
                case ScrollBarStyle.Bottom:
                    for (float i = 0; i < tickFrequency; i++)
                    {
                        float X = this.DownWidth + (x * i) + this.StickWidth / 2;
                        float Y1 = scrollHeight - this.TickDistance - y;
                        float X2 = X;
                        float Y2 = Y1 - this.TickHeight;
                        e.Graphics.DrawLine(p, X, Y1, X2, Y2);
                    }
                    if (tickLocation == TickLocations.Both)
                    {
                        for (float i = 0; i < tickFrequency; i++)
                        {
                            float X = this.DownWidth + (x * i) + this.StickWidth / 2;
                            float Y1 = scrollHeight - this.TickDistance;
                            float X2 = X;
                            float Y2 = Y1 - this.TickHeight;
                            e.Graphics.DrawLine(p, X, Y1, X2, Y2);
                        }
                    }
                    break;
                // Mirror of Bottom measured from the top edge: X starts after UpWidth and the
                // lines run down from TickDistance plus y. BottomLeft therefore puts the ticks at
                // the top edge and TopRight at the bottom; Both adds the top-edge row.
                case ScrollBarStyle.Top:
                    for (float i = 0; i < tickFrequency; i++)
                    {
                        float X = this.UpWidth + (x * i) + this.StickWidth / 2;
                        float Y1 = this.TickDistance + y;
                        float X2 = X;
                        float Y2 = Y1 + this.TickHeight;
                        e.Graphics.DrawLine(p, X, Y1, X2, Y2);
                    }
                    if (tickLocation == TickLocations.Both)
                    {
                        for (float i = 0; i < tickFrequency; i++)
                        {
                            float X = this.UpWidth + (x * i) + this.StickWidth / 2;
                            float Y1 = this.TickDistance;
                            float X2 = X;
                            float Y2 = Y1 + this.TickHeight;
                            e.Graphics.DrawLine(p, X, Y1, X2, Y2);
                        }
                    }
                    break;
                // Horizontal lines stacked along Y from DownWidth, running right from TickDistance
                // plus y, with scrollHeight serving as the bar's width. BottomLeft puts them on
                // the left side and TopRight on the right; Both adds the left-side row.
                case ScrollBarStyle.Left:
                    for (float i = 0; i < tickFrequency; i++)
                    {
                        float Y = this.DownWidth + (x * i) + this.StickWidth / 2;
                        float X1 = this.TickDistance + y;
                        float Y2 = Y;
                        float X2 = X1 + this.TickHeight;
                        e.Graphics.DrawLine(p, X1, Y, X2, Y2);
                    }
                    if (tickLocation == TickLocations.Both)
                    {
                        for (float i = 0; i < tickFrequency; i++)
                        {
                            float Y = this.DownWidth + (x * i) + this.StickWidth / 2;
                            float X1 = this.TickDistance;
                            float Y2 = Y;
                            float X2 = X1 + this.TickHeight;
                            e.Graphics.DrawLine(p, X1, Y, X2, Y2);
                        }
                    }
                    break;
                case ScrollBarStyle.Rigth:
                    // This side draws as many ticks as the others.
                    for (float i = 0; i < tickFrequency; i++)
                    {
                        // Lines stacked from UpWidth that run left from scrollHeight minus
                        // TickDistance minus y. BottomLeft puts them on the right side and
                        // TopRight on the left; Both adds the right-side row.
                        float Y = this.UpWidth + (x * i) + this.StickWidth / 2;
                        float X1 = scrollHeight - this.TickDistance - y;
                        float Y2 = Y;
                        float X2 = X1 - this.TickHeight;
                        e.Graphics.DrawLine(p, X1, Y, X2, Y2);
                    }
                    if (tickLocation == TickLocations.Both)
                    {
                        for (float i = 0; i < tickFrequency; i++)
                        {
                            float Y = this.UpWidth + (x * i) + this.StickWidth / 2;
                            float X1 = scrollHeight - this.TickDistance;
                            float Y2 = Y;
                            float X2 = X1 - this.TickHeight;
                            e.Graphics.DrawLine(p, X1, Y, X2, Y2);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
