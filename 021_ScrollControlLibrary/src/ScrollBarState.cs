/*
 * Holds the size and layout rules of a scroll bar for one orientation, with one subclass per side;
 * the owning ExScrollBar's base panel, buttons and stick are sized and placed by it. Create picks
 * a subclass for a style. Rotate builds a new state for another style and swaps width and height
 * when the bar turns between horizontal and vertical. ButtonRecount works out the button and stick
 * sizes, and Relocate applies them to the owner's panels and sets their positions. ReflectValue
 * and ReflectPosition map between the owner's r_value and a pixel offset along the bar.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ScrollControlLibrary
{
    public class ScrollBarState
    {
        public delegate void ScrollSizeChangedEventHandler(object sender, EventArgs e);

        protected Size size;
        protected ExScrollBar owner;
        protected ScrollBarStyle style;

        /// <summary>
        /// Sizes worked out by ButtonRecount and copied onto the owner's buttons and stick by
        /// Relocate; in Manual mode a nonzero button size set beforehand is kept.
        /// </summary>
        public int buttonsWidth;
        public int buttonsHeight;
        public int stickWidth;
        public int stickHeight;

        /// <summary>
        /// Does nothing here; the four orientation subclasses fill the size fields.
        /// </summary>
        public virtual void ButtonRecount()
        {

        }

        /// <summary>
        /// Gives the owner's base panel this state's size, and gives the buttons and stick the
        /// sizes last stored by ButtonRecount, so ButtonRecount must run first for them to be
        /// current. Subclasses call this and then set positions that read the sizes set here.
        /// </summary>
        public virtual void Relocate()
        {
            owner.panelScrollBase.Width = Width;
            owner.panelScrollBase.Height = Height;
            owner.buttonUp.Width = buttonsWidth;
            owner.buttonUp.Height = buttonsHeight;
            owner.buttonDown.Width = buttonsWidth;
            owner.buttonDown.Height = buttonsHeight;
            owner.panelStick.Width = stickWidth;
            owner.panelStick.Height = stickHeight;
        }

        public virtual ScrollBarStyle getTypeCode()
        {
            return style;
        }

        /// <summary>
        /// Default that subclasses replace. ReflectValue turns the owner's value into a pixel
        /// offset, and ReflectPosition turns an offset x back into a value; a and c are taken off
        /// length together with stickWidth to give the travel.
        /// </summary>
        public virtual int ReflectValue(int a, int c, int length, int stickWidth)
        {
            return a;
        }

        public virtual int ReflectPosition(int a, int c, int length, int stickWidth, int x)
        {
            return 0;
        }

        public event ScrollSizeChangedEventHandler ScrollSizeChanged;

        protected virtual void OnScrollSizeChanged(EventArgs e)
        {
            if (ScrollSizeChanged != null)
            {
                ScrollSizeChanged(this, e);
            }
        }

        public Size Size
        {
            get { return size; }
            set { size = value; OnScrollSizeChanged(new EventArgs()); }
        }

        public int Height
        {
            get { return size.Height; }
            // Height and Width change one part of the size field in place. Each write raises
            // ScrollSizeChanged even if the value is unchanged; SizeChanged below checks first.
            set { size.Height = value; OnScrollSizeChanged(new EventArgs()); }
        }

        public int Width
        {
            get { return size.Width; }
            set { size.Width = value; OnScrollSizeChanged(new EventArgs()); }
        }

        /// <summary>
        /// Both the Size setter and the explicit call raise ScrollSizeChanged, but no handler can
        /// be attached while the constructor runs, so neither reaches a subscriber.
        /// </summary>
        protected ScrollBarState(Size _sz)
        {
            Size = _sz;
            OnScrollSizeChanged(new EventArgs());
        }

        /// <summary>
        /// Styles not listed fall back to a Bottom state, and the given size is used without
        /// swapping.
        /// </summary>
        public static ScrollBarState Create(Size _sz, ScrollBarStyle _style, ExScrollBar _owner)
        {
            switch (_style)
            {
                case ScrollBarStyle.Bottom:
                    return new ScrollBarStateBottom(_sz, _owner);
                case ScrollBarStyle.Top:
                    return new ScrollBarStateTop(_sz, _owner);
                case ScrollBarStyle.Left:
                    return new ScrollBarStateLeft(_sz, _owner);
                case ScrollBarStyle.Rigth:
                    return new ScrollBarStateRight(_sz, _owner);
                default:
                    return new ScrollBarStateBottom(_sz, _owner);
            }
        }

        /// <summary>
        /// Unlike Create, this takes the size from this state and turns it when needed. Any other
        /// style gives a base ScrollBarState of the same size, with no owner or style set.
        /// </summary>
        public ScrollBarState Rotate(ScrollBarStyle _newStyle, ExScrollBar _owner)
        {
            switch (_newStyle)
            {
                case ScrollBarStyle.Bottom:
                    return new ScrollBarStateBottom(RotateToHorizontal(), _owner);
                case ScrollBarStyle.Top:
                    return new ScrollBarStateTop(RotateToHorizontal(), _owner);
                case ScrollBarStyle.Left:
                    return new ScrollBarStateLeft(RotateToVertical(), _owner);
                case ScrollBarStyle.Rigth:
                    return new ScrollBarStateRight(RotateToVertical(), _owner);
                default:
                    return new ScrollBarState(Size);
            }
        }

        /// <summary>
        /// Compares the runtime type with types looked up by full name. For example, a Bottom state
        /// of 200x20 asked for Left returns 20x200, while a Right state keeps its size.
        /// </summary>
        private Size RotateToVertical()
        {
            if ((this.GetType() == System.Type.GetType("ScrollControlLibrary.ScrollBarStateLeft")) ||
                (this.GetType() == System.Type.GetType("ScrollControlLibrary.ScrollBarStateRight")))
                return Size;
            else
                return new Size(Height, Width);
        }

        private Size RotateToHorizontal()
        {
            if ((this.GetType() == System.Type.GetType("ScrollControlLibrary.ScrollBarStateTop")) ||
                (this.GetType() == System.Type.GetType("ScrollControlLibrary.ScrollBarStateBottom")))
                return Size;
            else
                return new Size(Height, Width);
        }

        /// <summary>
        /// Assigns only when the size differs, so repeating the same size raises no
        /// ScrollSizeChanged.
        /// </summary>
        public void SizeChanged(Size _sz)
        {
            if (Size != _sz)
                Size = _sz;
        }
    }
    /// <summary>
    /// Carries the ScrollBarStyle, fixed at construction, for handlers of a style change.
    /// </summary>
    public class ScrollBarStyleChangedEventArgs : EventArgs
    {
        protected readonly ScrollBarStyle style;
        public ScrollBarStyleChangedEventArgs(ScrollBarStyle _style)
        {
            style = _style;
        }
        public ScrollBarStyle Style
        {
            get
            {
                return style;
            }
        }
    }
    /// <summary>
    /// Отвечает за расположение кнопок и ползунка в случае, когда слайдер расположен в правой части
    /// </summary>
    public class ScrollBarStateRight : ScrollBarState
    {
        /// <summary>
        /// Travel is length less a, c and stickWidth. The offset is counted back from length minus
        /// c, so a larger x gives a smaller value. For example, range 100, length 200, a and c 20,
        /// stickWidth 10 give a travel of 150, and x=95 gives 100*85/150 = 56. The product is an
        /// int, and the travel must not be zero.
        /// </summary>
        public override int ReflectPosition(int a, int c, int length, int stickWidth, int x)
        {
            int y1 = owner.r_value.Maximum - owner.r_value.Minimum;
            int y2 = length - (a + c) - stickWidth;
            int y3 = length - c - x; 
            return y1 * y3 / y2;
        }

        /// <summary>
        /// buttonUp goes at the top, buttonDown at the bottom, and the stick just above buttonDown.
        /// buttonUp.Height stands in for buttonDown's height because base.Relocate gave both the
        /// same height.
        /// </summary>
        public override void Relocate()
        {
            base.Relocate();
            this.owner.buttonUp.Location = new System.Drawing.Point(0, 0);
            this.owner.buttonDown.Location = new System.Drawing.Point(0, Height - owner.buttonUp.Height);
            this.owner.panelStick.Location = new System.Drawing.Point(0, Height - owner.buttonDown.Height - owner.panelStick.Height);
        }

        /// <summary>
        /// Control mode makes the buttons squares of the bar's width and the stick full width and a
        /// third as tall; a width of 24 gives 24x24 buttons and a 24x8 stick, and ButtonsBreak
        /// zeros the buttons. Manual mode keeps nonzero button sizes and stickWidth and fills zeros
        /// the same way, but always resets stickHeight. Other size styles change nothing.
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
                        this.buttonsWidth = this.Size.Width;
                        this.buttonsHeight = this.Size.Width;
                    }
                    this.stickWidth = this.Size.Width;
                    this.stickHeight = this.Size.Width / 3;
                    break;
                case SizeStyles.Manual:
                    if (owner.ButtonsBreak)
                    {
                        buttonsWidth = 0;
                        buttonsHeight = 0;
                    }
                    else
                    {
                        if (this.buttonsWidth == 0)
                        {
                            this.buttonsWidth = this.Size.Width;
                        }
                        if (this.buttonsHeight == 0)
                        {
                            this.buttonsHeight = this.Size.Width;
                        }
                    }
                    if (this.stickWidth == 0)
                    {
                        this.stickWidth = this.Size.Width;
                    }
                    this.stickHeight = this.Size.Width / 3;
                    break;
                default: return;
            }
        }

        /// <summary>
        /// Uses Maximum minus Minimum minus the value, so offsets run from the far end. With travel
        /// 150, a 20 and range 0 to 100, value 0 gives 170 and value 100 gives 20. The long product
        /// keeps travel times range within bounds, and a zero range gives travel plus a.
        /// </summary>
        public override int ReflectValue(int a, int c, int length, int stickWidth)
        {
            if (owner.r_value.Maximum - owner.r_value.Minimum != 0)
            {
               return (int)((long)(length - (a + c) - stickWidth) * (long)(owner.r_value.Maximum - owner.r_value.Minimum - owner.r_value.m_Value) / (owner.r_value.Maximum - owner.r_value.Minimum) + a);
            }
            return (int)((long)(length - (a + c) - stickWidth) + (long)a);
        }

        public ScrollBarStateRight(Size _sz, ExScrollBar _owner):base(_sz)
        {
            style = ScrollBarStyle.Rigth;
            owner = _owner;
        }
    }
    /// <summary>
    /// Отвечает за расположение кнопок и ползунка в случае, когда слайдер расположен в нижней части
    /// </summary>
    public class ScrollBarStateBottom: ScrollBarState
    {
        /// <summary>
        /// buttonDown goes on the left, buttonUp on the right, and the stick just right of the left
        /// button, all centred across the height. For example, a height of 24 with parts 24 tall
        /// gives y 0.
        /// </summary>
        public override void Relocate()
        {
            base.Relocate();
            owner.buttonDown.Location = new System.Drawing.Point(0, (Size.Height - owner.buttonDown.Height) / 2);
            owner.buttonUp.Location = new System.Drawing.Point(Size.Width - owner.buttonDown.Width, (Size.Height - owner.buttonUp.Height) / 2);
            owner.panelStick.Location = new System.Drawing.Point(owner.buttonUp.Width, (Size.Height - owner.panelStick.Height) / 2);
        }

        /// <summary>
        /// Control mode makes the buttons squares of the bar's height, so a height of 24 gives
        /// 24x24 buttons and a stick 8 wide and 24 tall. The stick size is written to the owner's
        /// StickWidth and StickHeight, not to this state's stickWidth and stickHeight. Manual mode
        /// keeps a nonzero StickWidth. With any other size style, ButtonsBreak still zeros the
        /// buttons.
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
                        this.buttonsWidth = this.Size.Height;
                        this.buttonsHeight = this.Size.Height;
                    }
                    this.owner.StickWidth = this.Size.Height / 3;
                    this.owner.StickHeight = this.Size.Height;
                    break;
                case SizeStyles.Manual:
                    if (owner.ButtonsBreak)
                    {
                        buttonsWidth = 0;
                        buttonsHeight = 0;
                    }
                    else
                    {
                        if (this.buttonsWidth == 0)
                        {
                            this.buttonsWidth = this.Size.Height;
                        }
                        if (this.buttonsHeight == 0)
                        {
                            this.buttonsHeight = this.Size.Height;
                        }
                    }
                    if (this.owner.StickWidth == 0)
                    {
                        this.owner.StickWidth = this.Size.Height / 3;
                    }
                    this.owner.StickHeight = this.Size.Height;
                    break;
                default:
                    if (owner.ButtonsBreak)
                    {
                        buttonsWidth = 0;
                        buttonsHeight = 0;
                    }
                    return;
            }
        }

        /// <summary>
        /// The offset grows with the value: travel times m_Value over the range, plus a. For
        /// example, travel 150, a 20 and range 0 to 100 with value 50 give 95. A zero range returns
        /// a.
        /// </summary>
        public override int ReflectValue(int a, int c, int length, int stickWidth)
        {
            if (owner.r_value.Maximum - owner.r_value.Minimum != 0)
            {
                long x = (long)(length - (a + c) - stickWidth) * (long)owner.r_value.m_Value / (owner.r_value.Maximum - owner.r_value.Minimum) + a;
                return (int)x;
            }
            return a;
        }

        /// <summary>
        /// When Minimum is zero this undoes ReflectValue up to rounding: x=95 with the numbers
        /// above gives 100*75/150 = 50. It is computed in long, and a zero travel makes the
        /// division throw.
        /// </summary>
        public override int ReflectPosition(int a, int c, int length, int stickWidth, int x)
        {
            long r1 = (long)owner.r_value.Maximum - (long)owner.r_value.Minimum;
            long r2 = length - (a + c) - stickWidth;
            long r3 = x - a;
            int result = (int)(r1 * r3 / r2);
            return result;
        }
        

        public ScrollBarStateBottom(Size _sz, ExScrollBar _owner) : base(_sz)
        {
            style = ScrollBarStyle.Bottom;
            owner = _owner;
        }
    }
}
