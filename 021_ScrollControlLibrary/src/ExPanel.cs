using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

namespace ScrollControlLibrary
{
    /// <summary>
    /// Panel drawn from an image and cut to that image's shape; it swaps to a hover image or a
    /// pressed image and rotates all three images when the scroll-bar orientation changes.
    /// </summary>
    public class ExPanel : System.Windows.Forms.Panel, ISupportInitialize
    {
        /// <summary>
        /// The event for changing background.
        /// </summary>
        public event EventHandler BackgroundChanged;

        /// <summary>
        /// The handler of background changing.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBackgroundChanged(EventArgs e)
        {
            // Calls the base handler directly because this class overrides
            // OnBackgroundImageChanged to do nothing.
            base.OnBackgroundImageChanged(e);
            if (backgroundImage != null)
            {
                //设置控件长宽与图片一致
                if (sizeStyle == SizeStyles.Child)
                    this.Size = backgroundImage.Size;
                //设置控件形状
                this.Region = SetRegion();
            }
            
            if (BackgroundChanged != null)
            {
                BackgroundChanged(this, e);
            }
        }

        /// <summary>
        /// Control of Children and ButtonSize
        /// </summary>
        protected SizeStyles sizeStyle;
        public SizeStyles SizeStyle
        {
            get
            {
                return sizeStyle;
            }
            set
            {
                sizeStyle = value;
                if (value == SizeStyles.Child && backgroundImage != null)
                    this.Size = backgroundImage.Size;
            }
        }

        /// <summary>
        /// The old scroll bar style.
        /// </summary>
        protected ScrollBarStyle oldScrollBarStyle;

        /// <summary>
        /// The scroll bar style.
        /// </summary>
        protected ScrollBarStyle scrollBarStyle;

        /// <summary>
        /// The scroll bar style.
        /// </summary>
        public virtual ScrollBarStyle ScrollBarStyle
        {
            get
            {
                return scrollBarStyle;
            }
            set
            {
                // Images are rotated only when one is set; without an image the style is just
                // stored.
                if (BackgroundImage != null)
                {
                    oldScrollBarStyle = scrollBarStyle;
                    scrollBarStyle = value;
                    // These four turns are a quarter turn clockwise, so each image turns 90
                    // degrees.
                    if ( (oldScrollBarStyle == ScrollBarStyle.Top && scrollBarStyle == ScrollBarStyle.Rigth) ||
                        (oldScrollBarStyle == ScrollBarStyle.Bottom && scrollBarStyle == ScrollBarStyle.Left) ||
                        (oldScrollBarStyle == ScrollBarStyle.Rigth && scrollBarStyle == ScrollBarStyle.Bottom) ||
                        (oldScrollBarStyle == ScrollBarStyle.Left && scrollBarStyle == ScrollBarStyle.Top))
                    {
                        BackgroundImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        // The hover and pressed images are rotated through their fields, as their
                        // getters may give the background image, which is already turned.
                        shadowImage?.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        backgroundDownImage?.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                    // These four turns are a quarter turn counter-clockwise, so each image turns
                    // 270 degrees.
                    if ((oldScrollBarStyle == ScrollBarStyle.Bottom && scrollBarStyle == ScrollBarStyle.Rigth) ||
                        (oldScrollBarStyle == ScrollBarStyle.Top && scrollBarStyle == ScrollBarStyle.Left) ||
                        (oldScrollBarStyle == ScrollBarStyle.Rigth && scrollBarStyle == ScrollBarStyle.Top) ||
                        (oldScrollBarStyle == ScrollBarStyle.Left && scrollBarStyle == ScrollBarStyle.Bottom))
                    {
                        BackgroundImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        shadowImage?.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        backgroundDownImage?.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                    // Opposite sides need a half turn; setting the same style again matches no
                    // case and rotates nothing.
                    if ((oldScrollBarStyle == ScrollBarStyle.Bottom && scrollBarStyle == ScrollBarStyle.Top) ||
                        (oldScrollBarStyle == ScrollBarStyle.Top && scrollBarStyle == ScrollBarStyle.Bottom) )
                    {
                        BackgroundImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        shadowImage?.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        backgroundDownImage?.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    }
                    if ((oldScrollBarStyle == ScrollBarStyle.Rigth && scrollBarStyle == ScrollBarStyle.Left) ||
                        (oldScrollBarStyle == ScrollBarStyle.Left && scrollBarStyle == ScrollBarStyle.Rigth))
                    {
                        BackgroundImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        shadowImage?.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        backgroundDownImage?.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    }
                    if (sizeStyle == SizeStyles.Child)
                        this.Size = BackgroundImage.Size;
                    this.Region = SetRegion();
                }
                else
                {
                    scrollBarStyle = value;
                }
                this.Invalidate(false);
            }
        }

        /// <summary>
        /// draw the style.
        /// </summary>
        public InterpolationMode interpolation;

        /// <summary>
        /// draw the style.
        /// </summary>
        public InterpolationMode Interpolation
        {
            get
            {
                return interpolation;
            }
            set
            {
                interpolation = value;
            }
        }

        /// <summary>
        /// Background image.
        /// </summary>
        public Image backgroundImage = null;
        /// <summary>
        /// realBackgroundImage is the resting image; backgroundImage is the one currently painted,
        /// which the hover and press handlers swap.
        /// </summary>
        protected Image realBackgroundImage = null;

        /// <summary>
        /// Set control's background image.
        /// </summary>
        public override Image BackgroundImage
        {
            get
            {
                return realBackgroundImage;
            }
            set
            {
                // Both fields are set so the painted image returns to the resting one whenever a
                // new image is assigned.
                realBackgroundImage = value;
                backgroundImage = value;
                OnBackgroundChanged(new EventArgs());
                this.Invalidate(this.Region);
            }
        }

        /// <summary>
        /// Mouse press background image.
        /// </summary>
        protected Image backgroundDownImage = null;

        /// <summary>
        /// Mouse press background image.
        /// </summary>
        public Image BackgroundDownImage
        {
            get
            {
                // This tests shadowImage, not backgroundDownImage: without a hover image the
                // resting image comes back even if a pressed image is set.
                if (shadowImage != null)
                    return backgroundDownImage;
                return realBackgroundImage;
            }
            set
            {
                backgroundDownImage = value;
            }
        }

        /// <summary>
        /// Mouse hot tracking background image.
        /// </summary>
        protected Image shadowImage = null;

        /// <summary>
        /// Mouse hot tracking background image.
        /// </summary>
        [Browsable(false)]
        public Image ShadowImage
        {
            get
            {
                if (shadowImage != null)
                    return shadowImage;
                return realBackgroundImage;
            }
            set
            {
                shadowImage = value;
            }
        }

        /// <summary>
        /// Use button.
        /// </summary>
        protected bool buttonClicking;

        /// <summary>
        /// Use button.
        /// </summary>
        [Browsable(true)]
        public bool ButtonClicking
        {
            get
            {
                return buttonClicking;
            }
            set
            {
                // Pressing can only be turned on once a pressed image exists; otherwise the flag
                // is forced to false.
                if (backgroundDownImage != null)
                {
                    if (value == true)
                    {
                        buttonClicking = value;
                        return;
                    }
                }
                buttonClicking = false;
            }
        }

        /// <summary>
        /// Was hot tracking.
        /// </summary>
        protected bool hotTracking;

        /// <summary>
        /// Was hot tracking.
        /// </summary>
        [Browsable(true)]
        public bool HotTracking
        {
            get
            {
                return hotTracking;
            }
            set
            {
                // Hot tracking can only be turned on once a hover image exists; otherwise the flag
                // is forced to false.
                if (shadowImage != null)
                {
                    if (value == true)
                    {
                        hotTracking = value;
                        return;
                    }
                }
                hotTracking = false;
            }
        }

        /// <summary>
        /// Complex control's shape.
        /// </summary>
        protected bool complexRegion;

        /// <summary>
        /// Complex control's shape.
        /// </summary>
        [Description("complexRegion"), DefaultValue(false), Category("Appearance")]
        public bool ComplexRegion
        {
            get
            {
                return complexRegion;
            }

            set
            {
                complexRegion = value;
            }
        }

        private System.ComponentModel.Container components;

        /// <summary>
        /// Set contral region
        /// </summary>
        /// <returns>a region</returns>
        private Region SetRegion()
        {
            // Scales the image to the display area and uses its non-background pixels as the
            // control's shape; returns null, meaning no clipping, when there is no image or the
            // area is empty.
            if (backgroundImage != null && DisplayRectangle != Rectangle.Empty)
            {
                if (DisplayRectangle.Width != 0 && DisplayRectangle.Height != 0)
                {
                    //以图片为参照区域进行缩放
                    using (Bitmap copy = new Bitmap(backgroundImage))
                    using (Bitmap bg = (Bitmap)copy.GetThumbnailImage(
                        DisplayRectangle.Width, DisplayRectangle.Height,
                        null, IntPtr.Zero))
                    {
                        Region bmr = BitmapToRegion.Convert(bg);

                        return bmr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A System.Windows.Forms.Panel class for review.
        /// </summary>
        public ExPanel()
        {
            InitializeComponent();

            //初始化滚动条使用方向
            this.oldScrollBarStyle = ScrollBarStyle.Bottom;
            this.scrollBarStyle = ScrollBarStyle.Bottom;
            //启用object的绘制与双缓存特性
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            BorderStyle = BorderStyle.None;
            ResizeRedraw = true;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Override Mouse Entering method for enable user control.
        /// </summary>
        /// <param name="e">Ignore EventArgs</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            //设置鼠标停留时是否发生响应并启动
            if (hotTracking)
            {
                // ShadowImage falls back to the resting image, so entering never paints a null
                // image.
                backgroundImage = ShadowImage;
                this.Invalidate(this.Region);
            }
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Override Mouse Leaving method for enable user control.
        /// </summary>
        /// <param name="e">Ignore EventArgs</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            //设置鼠标停留时是否发生响应并启动
            if (hotTracking)
            {
                backgroundImage = realBackgroundImage;
                this.Invalidate(this.Region);
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// disable OnBackgroundImageChanged event.
        /// </summary>
        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            //use OnBackgroundChanged(EventArgs e) event.
        }

        /// <summary>
        /// Set control's mouse pressed icon if has.
        /// </summary>
        /// <param name="e">Ignore EventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            //设置鼠标按下图标
            if (e.Button == MouseButtons.Left && buttonClicking)
            {
                // backgroundDownImage is used directly; ButtonClicking can only be true once it
                // was set.
                backgroundImage = backgroundDownImage;
                this.Invalidate(this.Region);
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Set control's Unpressed icon if has.
        /// </summary>
        /// <param name="e">Ignore EventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            //设置鼠标释放图标
            if (e.Button == MouseButtons.Left && buttonClicking)
            {
                backgroundImage = realBackgroundImage;
                this.Invalidate(this.Region);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Paints the background image.
        /// </summary>
        /// <param name="pevent">The paint event args</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (backgroundImage != null)
            {
                pevent.Graphics.InterpolationMode = interpolation;
                // The image is stretched to DisplayRectangle using the chosen interpolation.
                pevent.Graphics.DrawImage(backgroundImage, DisplayRectangle);
            }
            else
            {
                base.OnPaintBackground(pevent);
            }
        }

        /// <summary>
        /// disable paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            //nothing to do
        }

        /// <summary>
        /// reset region if changed size.
        /// </summary>
        /// <param name="e">Ignore EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // In Child mode the size follows the image, so size changes raise no base event and
            // rebuild no region here.
            if (sizeStyle != SizeStyles.Child)
            {
                base.OnSizeChanged(e);
                // SetRegion returns null when there is no image, so ComplexRegion alone removes
                // any shape.
                if (backgroundImage != null || complexRegion)
                {
                    this.Region = SetRegion();
                }
            }
        }

        /// <summary>
        /// Display a Mouse Entering event.
        /// </summary>
        /// <param name="e">MouseEvenArgs</param>
        public void RaiseMouseEnter(MouseEventArgs e)
        {
            OnMouseEnter(e);
        }

        /// <summary>
        /// Display a Mouse Pressed event.
        /// </summary>
        /// <param name="e">MouseEvenArgs</param>
        public void RaiseMouseDown(MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        /// <summary>
        /// reset when init the control.
        /// </summary>
        public virtual void BeginInit()
        {
            init = true;
        }

        /// <summary>
        /// rest when end init the control.
        /// </summary>
        public virtual void EndInit()
        {
            init = false;
        }

        protected bool init;

        /// <summary>
        /// A null region (no image yet, or an empty panel) repaints the whole panel, as .NET does;
        /// Mono's Control.Invalidate(Region) throws on null.
        /// </summary>
        public new void Invalidate(Region region)
        {
            if (region == null)
                base.Invalidate();
            else
                base.Invalidate(region);
        }
    }
}
