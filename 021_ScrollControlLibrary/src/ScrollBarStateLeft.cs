/*
 * Lays out a vertical bar with buttonDown at the top, the stick starting just below it and
 * buttonUp at the bottom. Sizes come from Size.Width, the bar's thickness, and values map to
 * offsets as in the Bottom state, the offset growing with the value.
 */
using System;
using System.Drawing;

namespace ScrollControlLibrary
{
    public class ScrollBarStateLeft : ScrollBarState
    {
        /// <summary>
        /// buttonUp.Height stands in for the top button's height, since base.Relocate sized both
        /// buttons alike.
        /// </summary>
        public override void Relocate()
        {
            base.Relocate();
            owner.buttonDown.Location = new Point(0, 0);
            owner.buttonUp.Location = new Point(0, Height - owner.buttonDown.Height);
            owner.panelStick.Location = new Point(0, owner.buttonUp.Height);
        }

        /// <summary>
        /// Control mode makes square buttons of the bar's width and a full-width stick a third of
        /// it tall. A width of 24 gives 24x24 buttons and a 24x8 stick, and ButtonsBreak zeros the
        /// buttons. Size styles not listed change nothing.
        /// </summary>
        public override void ButtonRecount()
        {
            switch (owner.SizeStyle)
            {
                case SizeStyles.Control:
                    if (owner.ButtonsBreak)
                    {
                        buttonsWidth = 0;
                        buttonsHeight = 0;
                    }
                    else
                    {
                        buttonsWidth = Size.Width;
                        buttonsHeight = Size.Width;
                    }
                    stickWidth = Size.Width;
                    stickHeight = Size.Width / 3;
                    break;
                case SizeStyles.Manual:
                    if (owner.ButtonsBreak)
                    {
                        buttonsWidth = 0;
                        buttonsHeight = 0;
                    }
                    else
                    {
                        if (buttonsWidth == 0)
                            buttonsWidth = Size.Width;
                        if (buttonsHeight == 0)
                            buttonsHeight = Size.Width;
                    }
                    if (stickHeight == 0)
                        stickHeight = Size.Width / 3;
                    // In Manual mode stickHeight defaults to a third of the width and stickWidth
                    // takes the full width.
                    stickWidth = Size.Width;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the Bottom state, computed in long: x minus a, times the range, over the
        /// travel. For example, range 100, length 200, a and c 20, stickWidth 10 and x=95 give 50.
        /// </summary>
        public override int ReflectPosition(int a, int c, int length, int stickWidth, int x)
        {
            Int64 m = (Int64)owner.r_value.Maximum - (Int64)owner.r_value.Minimum;
            Int64 n = length - (a + c) - stickWidth;
            Int64 o = x - a;
            return (int)(m * o / n);
        }

        /// <summary>
        /// With Minimum zero, value 0 maps to a and a value equal to the range maps to travel plus
        /// a; a zero range gives a.
        /// </summary>
        public override int ReflectValue(int a, int c, int length, int stickWidth)
        {
            if ((owner.r_value.Maximum - owner.r_value.Minimum) != 0)
                return (int)(((long)(length - (a + c) - stickWidth)
                    * (long)(owner.r_value.m_Value)) / (owner.r_value.Maximum - owner.r_value.Minimum) + (long)a);
            else
                return (int)((long)a);
        }

        public ScrollBarStateLeft(Size _sz, ExScrollBar _owner)
            : base(_sz)
        {
            style = ScrollBarStyle.Left;
            owner = _owner;
        }
    }
}
