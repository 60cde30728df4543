using System;
using System.Drawing;

namespace ScrollControlLibrary
{
    /// <summary>
    /// Base for the orientation classes: holds the bar size and the part sizes and lays out the
    /// owner's child panels; subclasses convert between value and position.
    /// </summary>
    public class ScrollBarState
    {
        public delegate void ScrollSizeChangedEventHandler(object sender, EventArgs e);

        protected Size size;
        protected ExScrollBar owner;
        protected ScrollBarStyle style;

        public int buttonsWidth;
        public int buttonsHeight;
        public int stickWidth;
        public int stickHeight;

        public virtual void ButtonRecount()
        {

        }

        public virtual void Relocate()
        {
            // Sizes are set before subclasses place the parts, since their positions use these
            // widths.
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
        /// Base returns its input unchanged; subclasses map the current value to a stick offset.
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
            set { size.Height = value; OnScrollSizeChanged(new EventArgs()); }
        }

        public int Width
        {
            get { return size.Width; }
            set { size.Width = value; OnScrollSizeChanged(new EventArgs()); }
        }

        protected ScrollBarState(Size _sz)
        {
            Size = _sz;
            // The Size setter has already raised the event, so the event fires twice here.
            OnScrollSizeChanged(new EventArgs());
        }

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
        /// Builds a state for the new side, swapping width and height when moving between vertical
        /// and horizontal so the bar length stays the same.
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
                    // The plain base state gets no owner and keeps the current size.
                    return new ScrollBarState(Size);
            }
        }

        private Size RotateToVertical()
        {
            // Compares against types found by full name, so renaming these classes or the
            // namespace changes which branch runs.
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

        public void SizeChanged(Size _sz)
        {
            // Skips equal sizes so no extra ScrollSizeChanged event is raised.
            if (Size != _sz)
                Size = _sz;
        }
    }
}
