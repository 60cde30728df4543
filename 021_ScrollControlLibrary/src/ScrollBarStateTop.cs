/*
 * Lays out a horizontal bar with buttonUp on the left, buttonDown on the right and the stick
 * starting just left of buttonDown. Sizes come from Size.Height, the bar's thickness. Values map
 * to offsets from the far end, as in the Right state.
 */
using System.Drawing;

namespace ScrollControlLibrary
{
    public class ScrollBarStateTop : ScrollBarState
    {
        /// <summary>
        /// Width and Size.Width read the same field; buttonUp.Width stands in for buttonDown's
        /// width, since base.Relocate sized both alike.
        /// </summary>
        public override void Relocate()
        {
            base.Relocate();
            owner.buttonUp.Location = new Point(0, 0);
            owner.buttonDown.Location = new Point(Size.Width - owner.buttonUp.Width, 0);
            owner.panelStick.Location = new Point(Width - owner.buttonDown.Width - owner.panelStick.Width, 0);
        }

        /// <summary>
        /// Control mode makes square buttons of the bar's height and a full-height stick a third of
        /// it wide, so a height of 24 gives 24x24 buttons and an 8x24 stick. Manual mode keeps
        /// nonzero button sizes and stickWidth. ButtonsBreak zeros the buttons, and other size
        /// styles change nothing.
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
                        buttonsWidth = Size.Height;
                        buttonsHeight = Size.Height;
                    }
                    stickWidth = Size.Height / 3;
                    stickHeight = Size.Height;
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
                            buttonsWidth = Size.Height;
                        if (buttonsHeight == 0)
                            buttonsHeight = Size.Height;
                    }
                    if (stickWidth == 0)
                        stickWidth = Size.Height / 3;
                    stickHeight = Size.Height;
                    break;
            }
        }

        /// <summary>
        /// Counts back from length minus c as in the Right state, in int arithmetic. For example,
        /// range 100, length 200, a and c 20, stickWidth 10 and x=95 give 100*85/150 = 56.
        /// </summary>
        public override int ReflectPosition(int a, int c, int length, int stickWidth, int x)
        {
            int m = (owner.r_value.Maximum - owner.r_value.Minimum);
            int n = length - (a + c) - stickWidth;
            int o = (length - (c)) - (x);
            return m * o / n;
        }

        /// <summary>
        /// With Minimum zero, value 0 maps to travel plus a and a value equal to the range maps to
        /// a; a zero range also gives travel plus a.
        /// </summary>
        public override int ReflectValue(int a, int c, int length, int stickWidth)
        {
            if ((owner.r_value.Maximum - owner.r_value.Minimum) != 0)
                return (int)(((long)(length - (a + c) - stickWidth)
                    * (long)(owner.r_value.Maximum - owner.r_value.Minimum - owner.r_value.m_Value))
                    / (owner.r_value.Maximum - owner.r_value.Minimum) + a);
            else
                return (int)((long)(length - (a + c) - stickWidth) + a);
        }

        public ScrollBarStateTop(Size _sz, ExScrollBar _owner)
            : base(_sz)
        {
            style = ScrollBarStyle.Top;
            owner = _owner;
        }
    }
}
