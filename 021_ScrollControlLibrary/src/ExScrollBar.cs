/*
 * Builds a skinned scroll bar from four child panels (two end buttons, a track that fills the
 * control, and a draggable stick) and turns keyboard, wheel, click and drag input into an integer
 * value. Limits, steps and the current number live in r_value. Geometry (overall size, button and
 * stick sizes, layout) is handed to a ScrollBarState object. That object is replaced through
 * Rotate when the style changes, and its ScrollSizeChanged event resizes the control to match. A
 * new Value goes through the Value setter, which raises ValueChanged and moves the stick via
 * ReflectValue; drags and track clicks go the other way through ReflectPosition. The initialize
 * flag holds off relayout while several sizes are written in a row.
 */
namespace ScrollControlLibrary
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Security.Permissions;

/// <summary>
/// Summary description for ScrollBar.
/// </summary>
[ToolboxItem(true)]
	public class ExScrollBar : System.Windows.Forms.Control, ISupportInitialize
	{
		#region Events

		#region Value
		/// <summary>
		/// Occurs when the Value property has changed, either by
		/// moving the slider or by setting the Value property.
		/// </summary>
		public event ValueChangedEventHandler ValueChanged;
		/// <summary>
		/// Raises theValueChanged event. It also
		/// updates the position of the stick.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			// The stick is moved here only when a handler is attached, but the Value setter calls
			// UpdateScrollInfo right after this, so the stick follows the value either way.
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, e);
				UpdateScrollInfo();	
			}
		}
		#endregion Value

		#region Scroll
		///<summary>
		/// Raised when the Scroll event is fired.
		///</summary>
		public event EventHandler Scroll;

		///<summary>
		///Called when the Scroll event is fired.
		///</summary>
		protected virtual void OnScroll(EventArgs e)
		{
			// Scroll is raised after Value has already changed: by arrow and paging keys, the
			// wheel, incremental button clicks, track clicks, and every ninth drag move of the
			// stick.
			if (this.Scroll != null)
			{
				this.Scroll(this, e);
			}
		}
		#endregion Scroll

		#region ButtonDownMouseDown
		/// <summary>
		/// The ButtonDown events are re-raised from buttonDown's own mouse handlers, with this
		/// scroll bar as sender rather than the child panel, so subscribers never see the inner
		/// panels.
		/// </summary>
		public event ButtonDownMouseDownEventHandler ButtonDownMouseDown;
		protected virtual void OnButtonDownMouseDown(MouseEventArgs e)
		{
			if (this.ButtonDownMouseDown != null)
				this.ButtonDownMouseDown(this, e);				
		}
		#endregion ButtonDownMouseDown

		#region ButtonDownMouseUp
		public event ButtonDownMouseUpEventHandler ButtonDownMouseUp;
		protected virtual void OnButtonDownMouseUp(MouseEventArgs e)
		{
			if (this.ButtonDownMouseUp != null)
				this.ButtonDownMouseUp(this, e);				
		}
		#endregion ButtonDownMouseUp

		#region ButtonDownMouseMove
		public event ButtonDownMouseMoveEventHandler ButtonDownMouseMove;
		protected virtual void OnButtonDownMouseMove(MouseEventArgs e)
		{
			if (this.ButtonDownMouseMove != null)
				this.ButtonDownMouseMove(this, e);				
		}
		#endregion ButtonDownMouseMove

		#region ButtonDownMouseLeave
		public event ButtonDownMouseLeaveEventHandler ButtonDownMouseLeave;
		protected virtual void OnButtonDownMouseLeave(EventArgs e)
		{
			if (this.ButtonDownMouseLeave != null)
				this.ButtonDownMouseLeave(this, e);				
		}
		#endregion ButtonDownMouseLeave

		#region ButtonDownMouseEnter
		public event ButtonDownMouseEnterEventHandler ButtonDownMouseEnter;
		protected virtual void OnButtonDownMouseEnter(EventArgs e)
		{
			if (this.ButtonDownMouseEnter != null)
				this.ButtonDownMouseEnter(this, e);				
		}
		#endregion ButtonDownMouseEnter

		#region ButtonDownMouseHover
		public event ButtonDownMouseHoverEventHandler ButtonDownMouseHover;
		protected virtual void OnButtonDownMouseHover(EventArgs e)
		{
			if (this.ButtonDownMouseHover != null)
				this.ButtonDownMouseHover(this, e);				
		}
		#endregion ButtonDownMouseHover

		#region ButtonDownClicked
		public event ButtonDownClickedEventHandler ButtonDownClicked;
		protected virtual void OnButtonDownClicked(EventArgs e)
		{
			if (this.ButtonDownClicked != null)
				this.ButtonDownClicked(this, e);				
		}
		#endregion ButtonDownClicked

		#region ButtonUpMouseDown
		/// <summary>
		/// The ButtonUp events mirror the ButtonDown group, fed by buttonUp's handlers;
		/// ButtonUpClicked fires on every click, whether or not the value was changed.
		/// </summary>
		public event ButtonUpMouseDownEventHandler ButtonUpMouseDown;
		protected virtual void OnButtonUpMouseDown(MouseEventArgs e)
		{
			if (this.ButtonUpMouseDown != null)
				this.ButtonUpMouseDown(this, e);				
		}
		#endregion ButtonUpMouseDown

		#region ButtonUpMouseUp
		public event ButtonUpMouseUpEventHandler ButtonUpMouseUp;
		protected virtual void OnButtonUpMouseUp(MouseEventArgs e)
		{
			if (this.ButtonUpMouseUp != null)
				this.ButtonUpMouseUp(this, e);				
		}
		#endregion ButtonUpMouseUp

		#region ButtonUpMouseMove
		public event ButtonUpMouseMoveEventHandler ButtonUpMouseMove;
		protected virtual void OnButtonUpMouseMove(MouseEventArgs e)
		{
			if (this.ButtonUpMouseMove != null)
				this.ButtonUpMouseMove(this, e);				
		}
		#endregion ButtonUpMouseMove

		#region ButtonUpMouseLeave
		public event ButtonUpMouseLeaveEventHandler ButtonUpMouseLeave;
		protected virtual void OnButtonUpMouseLeave(EventArgs e)
		{
			if (this.ButtonUpMouseLeave != null)
				this.ButtonUpMouseLeave(this, e);				
		}
		#endregion ButtonUpMouseLeave

		#region ButtonUpMouseEnter
		public event ButtonUpMouseEnterEventHandler ButtonUpMouseEnter;
		protected virtual void OnButtonUpMouseEnter(EventArgs e)
		{
			if (this.ButtonUpMouseEnter != null)
				this.ButtonUpMouseEnter(this, e);				
		}
		#endregion ButtonUpMouseEnter

		#region ButtonUpMouseHover
		public event ButtonUpMouseHoverEventHandler ButtonUpMouseHover;
		protected virtual void OnButtonUpMouseHover(EventArgs e)
		{
			if (this.ButtonUpMouseHover != null)
				this.ButtonUpMouseHover(this, e);				
		}
		#endregion ButtonUpMouseHover

		#region ButtonUpClicked
		public event ButtonUpClickedEventHandler ButtonUpClicked;
		protected virtual void OnButtonUpClicked(EventArgs e)
		{
			if (this.ButtonUpClicked != null)
				this.ButtonUpClicked(this, e);				
		}
		#endregion ButtonUpClicked

		#region StickMouseDown
		/// <summary>
		/// The Stick events come from panelStick's handlers; a press on the track also raises
		/// StickMouseDown, because the track hands the press over to the stick.
		/// </summary>
		public event StickMouseDownEventHandler StickMouseDown;
		protected virtual void OnStickMouseDown(MouseEventArgs e)
		{
			if (this.StickMouseDown != null)
				this.StickMouseDown(this, e);				
		}
		#endregion StickMouseDown

		#region StickMouseUp
		public event StickMouseUpEventHandler StickMouseUp;
		protected virtual void OnStickMouseUp(MouseEventArgs e)
		{
			if (this.StickMouseUp != null)
			{
				base.OnMouseUp(e);
				this.StickMouseUp(this, e);
			}				
		}
		#endregion StickMouseUp

		#region StickMouseMove
		public event StickMouseMoveEventHandler StickMouseMove;
		protected virtual void OnStickMouseMove(MouseEventArgs e)
		{
			if (this.StickMouseMove != null)
				this.StickMouseMove(this, e);				
		}
		#endregion StickMouseMove

		#region StickMouseLeave
		public event StickMouseLeaveEventHandler StickMouseLeave;
		protected virtual void OnStickMouseLeave(EventArgs e)
		{
			if (this.StickMouseLeave != null)
				this.StickMouseLeave(this, e);				
		}
		#endregion StickMouseLeave

		#region StickMouseEnter
		public event StickMouseEnterEventHandler StickMouseEnter;
		protected virtual void OnStickMouseEnter(EventArgs e)
		{
			if (this.StickMouseEnter != null)
				this.StickMouseEnter(this, e);				
		}
		#endregion StickMouseEnter

		#region StickMouseHover
		public event StickMouseHoverEventHandler StickMouseHover;
		protected virtual void OnStickMouseHover(EventArgs e)
		{
			if (this.StickMouseHover != null)
				this.StickMouseHover(this, e);				
		}
		#endregion StickMouseHover

		#region StickClicked
		public event StickClickedEventHandler StickClicked;
		protected virtual void OnStickClicked(EventArgs e)
		{
			if (this.StickClicked != null)
				this.StickClicked(this, e);				
		}
		#endregion StickClicked

		#region ScrollBarBaseMouseDown
		/// <summary>
		/// The ScrollBarBase events come from the track panel; its handlers also raise the
		/// control's general MouseEnter, MouseMove and similar events before these.
		/// </summary>
		public event ScrollBarBaseMouseDownEventHandler ScrollBarBaseMouseDown;
		protected virtual void OnScrollBarBaseMouseDown(MouseEventArgs e)
		{
			if (this.ScrollBarBaseMouseDown != null)
				this.ScrollBarBaseMouseDown(this, e);				
		}
		#endregion ScrollBarBaseMouseDown

		#region ScrollBarBaseMouseUp
		public event ScrollBarBaseMouseUpEventHandler ScrollBarBaseMouseUp;
		protected virtual void OnScrollBarBaseMouseUp(MouseEventArgs e)
		{
			if (this.ScrollBarBaseMouseUp != null)
				this.ScrollBarBaseMouseUp(this, e);				
		}
		#endregion ScrollBarBaseMouseUp

		#region ScrollBarBaseMouseMove
		public event ScrollBarBaseMouseMoveEventHandler ScrollBarBaseMouseMove;
		protected virtual void OnScrollBarBaseMouseMove(MouseEventArgs e)
		{
			if (this.ScrollBarBaseMouseMove != null)
				this.ScrollBarBaseMouseMove(this, e);				
		}
		#endregion ScrollBarBaseMouseMove

		#region ScrollBarBaseMouseLeave
		public event ScrollBarBaseMouseLeaveEventHandler ScrollBarBaseMouseLeave;
		protected virtual void OnScrollBarBaseMouseLeave(EventArgs e)
		{
			if (this.ScrollBarBaseMouseLeave != null)
				this.ScrollBarBaseMouseLeave(this, e);				
		}
		#endregion ScrollBarBaseMouseLeave

		#region ScrollBarBaseMouseEnter
		public event ScrollBarBaseMouseEnterEventHandler ScrollBarBaseMouseEnter;
		protected virtual void OnScrollBarBaseMouseEnter(EventArgs e)
		{
			if (this.ScrollBarBaseMouseEnter != null)
				this.ScrollBarBaseMouseEnter(this, e);				
		}
		#endregion ScrollBarBaseMouseEnter

		#region ScrollBarBaseMouseHover
		public event ScrollBarBaseMouseHoverEventHandler ScrollBarBaseMouseHover;
		protected virtual void OnScrollBarBaseMouseHover(EventArgs e)
		{
			if (this.ScrollBarBaseMouseHover != null)
				this.ScrollBarBaseMouseHover(this, e);				
		}
		#endregion ScrollBarBaseMouseHover

		#region ScrollBarBaseClicked
		public event ScrollBarBaseClickedEventHandler ScrollBarBaseClicked;
		protected virtual void OnScrollBarBaseClicked(EventArgs e)
		{
			if (this.ScrollBarBaseClicked != null)
				this.ScrollBarBaseClicked(this, e);				
		}
		#endregion ScrollBarBaseClicked

		#region ScrollBarStyleChanged
		/// <summary>
		/// Raised from the ScrollBarStyle setter after the state has been rotated and every child
		/// has taken the new style.
		/// </summary>
		public event ScrollBarStyleChangedEventHandler ScrollBarStyleChanged;
		protected virtual void OnScrollBarStyleChanged(ScrollBarStyleChangedEventArgs e)
		{
			if (this.ScrollBarStyleChanged != null)
				this.ScrollBarStyleChanged(this, e);				
		}
		#endregion ScrollBarStyleChanged

		#endregion Events
		#region Atributy
		protected System.Windows.Forms.TickStyle tickStyle;
		protected int tickFrequency;
		protected TickLocations tickLocation;
		protected int tickDistance;
		/// <summary>
		/// Background makes the sizes follow the child images; this starting value also keeps
		/// autoSize true.
		/// </summary>
		protected SizeStyles sizeStyle = SizeStyles.Background;
		protected System.Drawing.Drawing2D.InterpolationMode interpolation;
		protected ButtonsFunctions buttonsFunction;
		protected bool buttonsBreak = false;
		protected System.Windows.Forms.Orientation orientation = Orientation.Horizontal;
		/// <summary>
		/// Holds all geometry; the size properties below read and write through it, and the style
		/// is derived from its type code.
		/// </summary>
		private ScrollBarState scrollBarState;
		protected bool autoSize = true;
		/// <summary>
		/// The constructor creates it with 100, 0, 10, 1, 0, the same numbers as the DefaultValue
		/// attributes of Maximum, Minimum, LargeChange, SmallChange and Value.
		/// </summary>
		public Value r_value;
		/// <summary>
		/// True while several sizes are set in a row (SetAllSizes, or between BeginInit and
		/// EndInit); the stick and button size setters then skip ReLocate.
		/// </summary>
		private bool initialize = false;
		/// <summary>
		/// Counts stick drag moves from 0 to 8, so repaint and the move and scroll events run once
		/// per nine moves.
		/// </summary>
		private int nummouseticks = 0;
		/// <summary>
		/// The four child panels are created in InitializeComponent and added to Controls in the
		/// constructor; Dispose frees the images they hold.
		/// </summary>
		public ScrollBarBase panelScrollBase;
		public ExPanel panelStick;
		public ExPanel buttonUp;
		public ExPanel buttonDown;
		private System.ComponentModel.Container components;
		#endregion Atributy
		#region Public Atributy

		// Buttons TickStyle
		/// <summary>
		/// Vers of the tickStyle
		/// Description type.
		/// Locations can be none,topLeft,bottomRight,both.
		/// </summary>
		public TickStyle TickStyle
		{
			get
			{
				return this.tickStyle;
			}
			set
			{
				this.tickStyle = value;
				// Setting TickStyle also overwrites tickLocation, so a TickLocation set earlier is
				// replaced by the value this switch picks.
				switch (value)
				{
					case System.Windows.Forms.TickStyle.None:
						this.tickLocation = TickLocations.None;
						break;
					case System.Windows.Forms.TickStyle.Both:
						this.tickLocation = TickLocations.Both;
						break;
					case System.Windows.Forms.TickStyle.BottomRight:
						this.tickLocation = TickLocations.BottomLeft;
						break;
					case System.Windows.Forms.TickStyle.TopLeft:
						this.tickLocation = TickLocations.TopRight;
						break;
				}
				SetTickParametres();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the tick frequency.
		/// </summary>
		public int TickFrequency
		{
			get
			{
				return this.tickFrequency;
			}
			set
			{
				this.tickFrequency = value;
			}
		}

		/// <summary>
		/// Gets or sets the tick location.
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
			}
		}

		public int TickHeight
		{
			set
			{
			}
		}

		public int TickDistance
		{
			get
			{
				return this.tickDistance;
			}
			set
			{
			}
		}

		[Browsable(true)]
		public SizeStyles SizeStyle
		{
			get
			{
				return this.sizeStyle;
			}
			set
			{
				// Manual turns autoSize off and every other style turns it on. Only Background
				// measures sizes again from the images; layout and repaint follow for every style.
				this.sizeStyle = value;
				if (value == SizeStyles.Manual)
				{
					this.autoSize = false;
				}
				else
				{
					this.autoSize = true;
				}
				if (value == SizeStyles.Background)
				{	
					this.SetAllSizes();
				}
					ButtonRecount();
					SetTickParametres();
					ReLocate();
					Invalidate();

			}
		}

		/// <summary>
		/// Sets the interpolation mode of the scroll bar.
		/// Interpolation modes are based on the 
		/// member in .NET framework for scaling images.
		/// </summary>
		public System.Drawing.Drawing2D.InterpolationMode Interpolation
		{
			get
			{
				return this.interpolation;
			}
			set
			{
				// The mode is pushed to all four children before it is stored, so each panel
				// scales its own image with it.
				this.buttonDown.Interpolation = value;
				this.buttonUp.Interpolation = value;
				this.panelScrollBase.Interpolation = value;
				this.panelStick.Interpolation = value;
				this.interpolation = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the function of the buttons.
		/// </summary>
		public ButtonsFunctions ButtonsFunction
		{
			get
			{
				return this.buttonsFunction;
			}
			set
			{
				this.buttonsFunction = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the buttons are breakable.
		/// </summary>
		public bool ButtonsBreak
		{
			get
			{
				return this.buttonsBreak;
			}
			set
			{
				// Changing break mode reruns button counting and layout at once, so the new
				// setting shows immediately.
				this.buttonsBreak = value;
				this.ButtonRecount();
				SetTickParametres();
				ReLocate();
				Invalidate();

			}
		}
		/// <summary>
		/// Gets or sets the orientation of the scroll bar.
		/// </summary>
		public System.Windows.Forms.Orientation Orientation
		{
			get
			{
				return this.orientation;
			}
			set
			{
				// Orientation is set through ScrollBarStyle, so Vertical always becomes Rigth and
				// Horizontal becomes Bottom; an earlier Top or Left choice is lost.
				// SetScrollBarStyle has already set the orientation before the assignment below.
				if (value == Orientation.Vertical)
				{
					this.ScrollBarStyle = ScrollControlLibrary.ScrollBarStyle.Rigth;
				}
				else
				{
					this.ScrollBarStyle = ScrollControlLibrary.ScrollBarStyle.Bottom;
				}
				this.orientation = value;
			}
		}

		/// <summary>
		/// The stick size lives in the state object; outside a sizing batch, each change moves the
		/// children at once.
		/// </summary>
		public int StickHeight
		{
			get
			{
				return this.ScrollBarState.stickHeight;
			}
			set
			{
				this.ScrollBarState.stickHeight = value;
				if (!initialize)
					ReLocate();
			}
		}
		public int StickWidth
		{
			get
			{
				return this.ScrollBarState.stickWidth;
			}
			set
			{
				this.ScrollBarState.stickWidth = value;
				if (!initialize)
					ReLocate();
			}
		}

		/// <summary>
		/// Gets or sets buttonsWidth of the scroll bar.
		/// </summary>
		public int ButtonsWidth
		{
			get
			{
				// Reads the field directly; this is the same object the ScrollBarState property
				// returns.
				return scrollBarState.buttonsWidth;
			}
			set
			{
				scrollBarState.buttonsWidth = value;
				if (!initialize) ReLocate();
			}
		}

		/// <summary>
		/// Gets or sets buttonsHeight of the scroll bar.
		/// </summary>
		public int ButtonsHeight
		{
			get
			{
				return this.ScrollBarState.buttonsHeight;
			}
			set
			{
				this.ScrollBarState.buttonsHeight = value;
				if (!initialize) ReLocate();
			}
		}

		/// <summary>
		/// Gets or sets ScrollBarState of the scroll bar.
		/// </summary>
		public ScrollBarState ScrollBarState
		{
			get
			{
				return this.scrollBarState;
			}
			set
			{
				this.scrollBarState = value;
				// Replacing the state resizes the control to the state's size, which in turn runs
				// OnResize and relayout. Both sides are set at once: OnResize hands the control's
				// size back to the state, so setting the height alone would lose the state's width.
				this.Size = this.scrollBarState.Size;
			}
		}

		/// <summary>
		/// Gets or sets the style of the scroll bar.
		/// </summary>
		public virtual ScrollBarStyle ScrollBarStyle
		{
			get
			{
				// No separate style field exists: the style is whatever type of state is current.
				return this.ScrollBarState.getTypeCode();
			}
			set
			{
				// The state is rotated first, so ButtonRecount and ReLocate inside
				// SetScrollBarStyle work on the state for the new style, not the old one.
				this.ChangeState(value);
				this.SetScrollBarStyle(value);

				ScrollBarStyleChangedEventArgs e = new ScrollBarStyleChangedEventArgs(value);
				OnScrollBarStyleChanged(e);
			}
		}
		/// <summary>
		/// Derives orientation from the style (Bottom/Top horizontal, Left/Rigth vertical), passes
		/// the style to each child so it can draw itself, then recounts buttons and lays out and
		/// repaints the control.
		/// </summary>
		private void SetScrollBarStyle(ScrollBarStyle value)
		{
			if (value == ScrollBarStyle.Bottom || value == ScrollBarStyle.Top)
			{
				this.orientation = Orientation.Horizontal;
			}
			if (value == ScrollBarStyle.Left || value == ScrollBarStyle.Rigth)
			{
				this.orientation = Orientation.Vertical;
			}
			this.buttonUp.ScrollBarStyle = value;
			this.buttonDown.ScrollBarStyle = value;
			this.panelScrollBase.ScrollBarStyle = value;
			this.panelStick.ScrollBarStyle = value;
			ButtonRecount();
			SetTickParametres();
			ReLocate();
			Invalidate();
			return;
		}
		/// <summary>
		/// false forces Manual; true switches back to Background only when the style is Manual, so
		/// any other style stays. The SizeStyle setter writes autoSize again with the same value,
		/// so the two stay in step.
		/// </summary>
		[Browsable(false)]
		public bool AutoSize
		{
			get
			{
				return this.autoSize;
			}
			set
			{
				this.autoSize = value;
				if (!this.autoSize)
				{
					this.SizeStyle = ScrollControlLibrary.SizeStyles.Manual;
				}
				if ((this.autoSize == true) && (this.SizeStyle == SizeStyles.Manual))
				{
					this.SizeStyle = ScrollControlLibrary.SizeStyles.Background;
				}
			}
		}

		///<summary>
		/// Описывает понятие "контекст состояния".
		///</summary>
		protected void ChangeState(ScrollBarStyle _style)
		{
			// Rotate builds the state for the new style from the current one. Assigning it through
			// the property also resizes the control to that state's size.
			this.ScrollBarState = this.ScrollBarState.Rotate(_style, this);
		}
		/// <summary>
		/// Sets all sizes of the scroll bar.
		/// The sizing is only possible in this function.
		/// </summary>
		private void SetAllSizes()
		{
			// The flag stops each size setter below from relaying out on its own. buttonDown's
			// image is read after buttonUp's, so when both exist the down button's size wins.
			this.initialize = true;
			if (this.buttonUp.BackgroundImage != null)
			{
				this.ButtonsHeight = this.buttonUp.BackgroundImage.Height;
				this.ButtonsWidth = this.buttonUp.BackgroundImage.Width;
			}
			if (this.buttonDown.BackgroundImage != null)
			{
				this.ButtonsHeight = this.buttonDown.BackgroundImage.Height;
				this.ButtonsWidth = this.buttonDown.BackgroundImage.Width;
			}
			this.SetStickSize();
			if (this.panelScrollBase.BackgroundImage != null)
			{
				// The track image sets the whole size. For a vertical bar its width and height are
				// swapped: a 100×16 image gives a bar 16 wide and 100 tall.
				if (orientation == Orientation.Horizontal)
				{
					this.ScrollBarState.Height = this.panelScrollBase.BackgroundImage.Height;
					this.ScrollBarState.Width = this.panelScrollBase.BackgroundImage.Width;
				}
				else
				{
					this.ScrollBarState.Height = this.panelScrollBase.BackgroundImage.Width;
					this.ScrollBarState.Width = this.panelScrollBase.BackgroundImage.Height;
				}
			}
			else
			{
				// Without a track image only the thickness across the bar is set from the buttons;
				// the length is kept.
				this.SetSize();
			}
			// The flag is cleared without a relayout of its own; SizeStyle, for one, calls
			// ReLocate after this.
			this.initialize = false;
		}
		/// <summary>
		/// Sets the stick size from its background image.
		/// </summary>
		private void SetStickSize()
		{
			// With no stick image the current stick size is kept. Outside a sizing batch, each of
			// the two setters relays out.
			if (this.panelStick.BackgroundImage != null)
			{
				this.StickHeight = this.panelStick.BackgroundImage.Height;
				this.StickWidth = this.panelStick.BackgroundImage.Width;
			}
		}

		/// <summary>
		/// Recounts the buttons through the current state.
		/// </summary>
		protected void ButtonRecount()
		{
			this.ScrollBarState.ButtonRecount();
		}
		protected void SetTickParametres()
		{
		}

		/// <summary>
		/// Converts the current value to a stick offset along the bar. a is the leading button's
		/// length, c the trailing one's, length the bar's length and stickWidth the stick's size;
		/// the state for the current style does the math.
		/// </summary>
		protected int ReflectValue(int a, int c, int length, int stickWidth)
		{
			return this.ScrollBarState.ReflectValue(a, c, length, stickWidth);
		}
		/// <summary>
		/// The reverse of ReflectValue: turns pixel position x along the bar into a value, with the
		/// same leading and trailing button lengths.
		/// </summary>
		protected int ReflectPosition(int a, int c, int length, int stickWidth, int x)
		{
			return this.ScrollBarState.ReflectPosition(a, c, length, stickWidth, x);
		}
		/// <summary>
		/// Moves the stick to match Value along the bar axis only and keeps the other coordinate.
		/// Bottom and Rigth pass buttonUp as the leading button, while Top and Left pass
		/// buttonDown, so the scale runs from the other end.
		/// </summary>
		protected void UpdateScrollInfo()
		{
			switch (this.ScrollBarStyle)
			{
				case ScrollBarStyle.Bottom:
					int a = this.ReflectValue(this.buttonUp.Width, this.buttonDown.Width, this.Width, this.panelStick.Width);
					this.panelStick.Location = new Point(a, this.panelStick.Location.Y);		
				break;
				case ScrollBarStyle.Top:
					this.panelStick.Location = new Point(this.ReflectValue(this.buttonDown.Width, this.buttonUp.Width, this.Width, this.panelStick.Width), this.panelStick.Location.Y);
				break;
				case ScrollBarStyle.Rigth:
					this.panelStick.Location = new Point(this.panelStick.Location.X, this.ReflectValue(this.buttonUp.Height, this.buttonDown.Height, this.Height, this.panelStick.Height));
				break;
				case ScrollBarStyle.Left:
					this.panelStick.Location = new Point(this.panelStick.Location.X, this.ReflectValue(this.buttonDown.Height, this.buttonUp.Height, this.Height, this.panelStick.Height));
				break;
			}
		}
		protected void ReLocate()
		{
			this.ScrollBarState.Relocate();
		}
		#endregion Public Atributy

		#region Btuctures

		#region Public Btuctures

		
		[RefreshProperties(RefreshProperties.Repaint),
		DefaultValue(10),
		Description("ScrollBarLargeChangeDescr"),
		Bindable(true),
		Category("CatBehavior")]
		public int LargeChange
		{
			get
			{
				return r_value.LargeChange;
			}
			set
			{
				// Each limit and step is stored in r_value and then the stick is placed again,
				// because the value-to-pixel mapping depends on them.
				r_value.LargeChange = value;
				UpdateScrollInfo();
			}
		}

		[RefreshProperties(RefreshProperties.Repaint),
		DefaultValue(100),
		Description("ScrollBarMaximumDescr"),
		Bindable(true),
		Category("CatBehavior")]
		public int Maximum
		{
			get
			{
				return r_value.Maximum;
			}
			set
			{
				r_value.Maximum = value;
				// The track gets the span of values; with the defaults 100 and 0 that is 100. No
				// order between Minimum and Maximum is checked here.
				this.panelScrollBase.ValueRange = this.Maximum - this.Minimum;
				UpdateScrollInfo();
			}
		}

		[RefreshProperties(RefreshProperties.Repaint),
		DefaultValue(0),
		Description("ScrollBarMinimumDescr"),
		Bindable(true),
		Category("CatBehavior")]
		public int Minimum
		{
			get
			{
				return r_value.Minimum;
			}
			set
			{
				r_value.Minimum = value;
				this.panelScrollBase.ValueRange = this.Maximum - this.Minimum;
				UpdateScrollInfo();
			}
		}

		[DefaultValue(1),
		Description("ScrollBarSmallChangeDescr"),
		Bindable(true),
		Category("CatBehavior")]
		public int SmallChange
		{
			get
			{
				return r_value.SmallChange;
			}
			set
			{
				r_value.SmallChange = value;
				UpdateScrollInfo();
			}
		}

		public Image BaseBackgroundImage
		{
			get
			{
				return this.panelScrollBase.BackgroundImage;
			}
			set
			{
				// Unlike ScrollerImage, this setter calls no sizing method itself; the track's
				// BackgroundChanged handler is what calls SetAllSizes.
				this.panelScrollBase.BackgroundImage = value;
			}
		}
		public Image ScrollerImage
		{
			get
			{
				return this.panelStick.BackgroundImage;
			}
			set
			{
				// Resizes the stick to the new image's size, and relays out unless inside a
				// BeginInit/EndInit batch.
				this.panelStick.BackgroundImage = value;
				this.SetStickSize();
			}
		}

		[Bindable(true),
		DefaultValue(0),
		Description("ScrollBarValueDescr"),
		Category("CatBehavior")]
		public int Value
		{
			get
			{
				return r_value.m_Value;
			}
			set
			{
				// The number is passed to r_value.m_Value without comparing it to Minimum or
				// Maximum here. ValueChanged is raised before UpdateScrollInfo, so handlers
				// already see the new Value.
				r_value.m_Value = value;
				OnValueChanged(EventArgs.Empty);
				UpdateScrollInfo();
			}
		}

		#endregion Public Btuctures

		#endregion Btuctures

		public ExScrollBar()
		{
			// The child panels must exist before anything below touches them.
			InitializeComponent();
			
			this.panelScrollBase.BackgroundChanged += new EventHandler(panelScrollBase_BackgroundChanged);
			this.panelScrollBase.BackgroundImageChanged += new EventHandler(panelScrollBase_BackgroundImageChanged);

			this.r_value = new Value(100, 0, 10, 1, 0);
			// Starts as a 70×30 bar styled Bottom; assigning the state through the property
			// resizes the control to that size.
			this.ScrollBarState = ScrollControlLibrary.ScrollBarState.Create(new Size(70,30), ScrollBarStyle.Bottom, this);
			// From here on, when the state's size changes, the control is resized to match.
			this.ScrollBarState.ScrollSizeChanged += new ScrollBarState.ScrollSizeChangedEventHandler(ScrollBarSize_ScrollSizeChanged);
			this.ButtonsBreak = false;
			this.TickFrequency = 10;

			// Children added earlier sit higher in the z-order, so the buttons and stick are drawn
			// over the track that is docked to fill the whole control.
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.panelStick);
			this.Controls.Add(this.panelScrollBase);
			// UserPaint with double buffering and AllPaintingInWmPaint cuts flicker. Selectable
			// with TabStop lets the bar take focus, which keyboard scrolling through ProcessCmdKey
			// needs.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.Selectable, true);
			this.TabStop = true;
			this.Visible = true;
			this.Enabled = true;
			this.TabIndex = 1;

			this.ButtonsBreak = false;
			this.AutoSize = true;
			// Written to the field, not the property, so the TickStyle setter's change of
			// tickLocation and its repaint do not run here.
			this.tickStyle = TickStyle.BottomRight;

			
			// The images are loaded first so that SetAllSizes can measure them.
			SetControlView();
			this.SetAllSizes();

			Invalidate();
		}
		private void panelScrollBase_BackgroundImageChanged(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// This function is to set views for the scroll bar.
		/// Should be changed, when new images has appeared.
		/// </summary>
		private void SetControlView()
		{
			// Loads bitmaps embedded in this assembly by manifest name, using their embedded
			// colour data. A missing name makes GetManifestResourceStream return null, and
			// Image.FromStream then throws.
			this.buttonUp.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.buttonUp.bmp"), true);
			this.buttonUp.ShadowImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.buttonUpShadow.bmp"), true);
			this.buttonUp.BackgroundDownImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.buttonUpPressed.bmp"), true);
			
			this.buttonDown.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.buttonDown.bmp"), true);
			this.buttonDown.ShadowImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.buttonDownShadow.bmp"), true);
			this.buttonDown.BackgroundDownImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.buttonDownPressed.bmp"), true);
			
			this.panelScrollBase.BackColor = SystemColors.Control;
			this.panelScrollBase.BackColor = SystemColors.ControlLight;
			this.panelScrollBase.Dock = DockStyle.Fill;

			// The stick uses the same bitmap for its normal and pressed looks, so pressing it does
			// not change how it is drawn.
			this.panelStick.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.stick.bmp"), true);
			this.panelStick.ShadowImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.stickShadow.bmp"), true);
			this.panelStick.BackgroundDownImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ScrollControlLibrary.stick.bmp"), true);
		}
		/// <summary>
		/// Corresponding with .Net's Framework help, this function disposes all resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes whatever images the children hold at this moment, including images assigned
			// through BaseBackgroundImage or ScrollerImage. An image handed to this control must
			// not be used elsewhere after it is disposed.
			if (disposing)
			{
				if (this.panelScrollBase.BackgroundImage != null)
				{ this.panelScrollBase.BackgroundImage.Dispose(); }
				if (this.panelScrollBase.ShadowImage != null)
				{ this.panelScrollBase.ShadowImage.Dispose(); }
				if (this.buttonUp.BackgroundImage != null)
				{ this.buttonUp.BackgroundImage.Dispose(); }
				if(this.buttonUp.ShadowImage != null)
				{	this.buttonUp.ShadowImage.Dispose(); }
				if (this.buttonUp.BackgroundDownImage != null)
				{ this.buttonUp.BackgroundDownImage.Dispose(); }
				if (this.buttonDown.BackgroundImage != null)
				{ this.buttonDown.BackgroundImage.Dispose(); }
				if (this.buttonDown.ShadowImage != null)
				{ this.buttonDown.ShadowImage.Dispose(); }
				if (this.buttonDown.BackgroundDownImage != null)
				{ this.buttonDown.BackgroundDownImage.Dispose(); }
				if (this.panelStick.BackgroundImage != null)
				{ this.panelStick.BackgroundImage.Dispose(); }
				if (this.panelStick.ShadowImage != null)
				{ this.panelStick.ShadowImage.Dispose(); }
				if (this.panelStick.BackgroundDownImage != null)
				{ this.panelStick.BackgroundDownImage.Dispose(); }
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Creates the four children and brackets their set-up with BeginInit/EndInit and
		/// SuspendLayout/ResumeLayout. It also wires each child's mouse events to the private
		/// handlers below; only the two buttons get Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelScrollBase = new ScrollBarBase();
			this.panelStick = new ExPanel();
			this.buttonUp = new ExPanel();
			this.buttonDown = new ExPanel();
			((System.ComponentModel.ISupportInitialize)(this.panelScrollBase)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelStick)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonUp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonDown)).BeginInit();
			this.SuspendLayout();
			// 
			// panelScrollBase
			// 
			this.panelScrollBase.BackgroundDownImage = null;
			this.panelScrollBase.ButtonClicking = false;
			this.panelScrollBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelScrollBase.DownWidth = 0;
			this.panelScrollBase.HotTracking = false;
			this.panelScrollBase.Interpolation = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			this.panelScrollBase.Location = new System.Drawing.Point(114, 17);
			this.panelScrollBase.Name = "panelScrollBase";
			this.panelScrollBase.ScrollBarStyle = ScrollControlLibrary.ScrollBarStyle.Bottom;
			this.panelScrollBase.ScrollHeight = 0;
			this.panelScrollBase.ScrollWidth = 0;
			this.panelScrollBase.ShadowImage = null;
			this.panelScrollBase.Size = new System.Drawing.Size(200, 100);
			this.panelScrollBase.SizeStyle = ScrollControlLibrary.SizeStyles.Background;
			this.panelScrollBase.StickWidth = 0;
			this.panelScrollBase.TabIndex = 0;
			this.panelScrollBase.TickDistance = 0;
			this.panelScrollBase.TickFrequency = 0;
			this.panelScrollBase.TickHeight = 0;
			this.panelScrollBase.TickLocation = ScrollControlLibrary.TickLocations.BottomLeft;
			this.panelScrollBase.UpWidth = 0;
			this.panelScrollBase.ValueRange = 0;
			this.panelScrollBase.MouseLeave += new System.EventHandler(this.panelScrollBase_MouseLeave);
			this.panelScrollBase.Paint += new System.Windows.Forms.PaintEventHandler(this.panelScrollBase_Paint);
			this.panelScrollBase.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelScrollBase_MouseMove);
			this.panelScrollBase.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelScrollBase_MouseDown);
			this.panelScrollBase.MouseHover += new System.EventHandler(this.panelScrollBase_MouseHover);
			this.panelScrollBase.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelScrollBase_MouseUp);
			this.panelScrollBase.MouseEnter += new System.EventHandler(this.panelScrollBase_MouseEnter);
			// 
			// panelStick
			// 
			this.panelStick.BackgroundDownImage = null;
			this.panelStick.ButtonClicking = false;
			this.panelStick.HotTracking = false;
			this.panelStick.Interpolation = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.panelStick.Location = new System.Drawing.Point(243, 17);
			this.panelStick.Name = "panelStick";
			this.panelStick.ScrollBarStyle = ScrollControlLibrary.ScrollBarStyle.Bottom;
			this.panelStick.ShadowImage = null;
			this.panelStick.Size = new System.Drawing.Size(200, 100);
			this.panelStick.SizeStyle = ScrollControlLibrary.SizeStyles.Background;
			this.panelStick.TabIndex = 0;
			this.panelStick.MouseLeave += new System.EventHandler(this.panelStick_MouseLeave);
			this.panelStick.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelStick_MouseMove);
			this.panelStick.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelStick_MouseDown);
			this.panelStick.MouseHover += new System.EventHandler(this.panelStick_MouseHover);
			this.panelStick.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelStick_MouseUp);
			this.panelStick.MouseEnter += new System.EventHandler(this.panelStick_MouseEnter);
			// 
			// buttonUp
			// 
			this.buttonUp.BackgroundDownImage = null;
			this.buttonUp.ButtonClicking = false;
			this.buttonUp.HotTracking = false;
			this.buttonUp.Interpolation = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.buttonUp.Location = new System.Drawing.Point(457, 17);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.ScrollBarStyle = ScrollControlLibrary.ScrollBarStyle.Bottom;
			this.buttonUp.ShadowImage = null;
			this.buttonUp.Size = new System.Drawing.Size(200, 100);
			this.buttonUp.SizeStyle = ScrollControlLibrary.SizeStyles.Background;
			this.buttonUp.TabIndex = 0;
			this.buttonUp.MouseLeave += new System.EventHandler(this.buttonUp_MouseLeave);
			this.buttonUp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonUp_MouseMove);
			this.buttonUp.Click += new System.EventHandler(this.onButtonUp_Click);
			this.buttonUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonUp_MouseDown);
			this.buttonUp.MouseHover += new System.EventHandler(this.buttonUp_MouseHover);
			this.buttonUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonUp_MouseUp);
			this.buttonUp.MouseEnter += new System.EventHandler(this.buttonUp_MouseEnter);
			// 
			// buttonDown
			// 
			this.buttonDown.BackgroundDownImage = null;
			this.buttonDown.ButtonClicking = false;
			this.buttonDown.HotTracking = false;
			this.buttonDown.Interpolation = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.buttonDown.Location = new System.Drawing.Point(17, 17);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.ScrollBarStyle = ScrollControlLibrary.ScrollBarStyle.Bottom;
			this.buttonDown.ShadowImage = null;
			this.buttonDown.Size = new System.Drawing.Size(200, 100);
			this.buttonDown.SizeStyle = ScrollControlLibrary.SizeStyles.Background;
			this.buttonDown.TabIndex = 0;
			this.buttonDown.MouseLeave += new System.EventHandler(this.buttonDown_MouseLeave);
			this.buttonDown.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonDown_MouseMove);
			this.buttonDown.Click += new System.EventHandler(this.onButtonDown_Click);
			this.buttonDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonDown_MouseDown);
			this.buttonDown.MouseHover += new System.EventHandler(this.buttonDown_MouseHover);
			this.buttonDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonDown_MouseUp);
			this.buttonDown.MouseEnter += new System.EventHandler(this.buttonDown_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(this.panelScrollBase)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelStick)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonUp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonDown)).EndInit();
			this.ResumeLayout(false);

		}

		#region Overriding Events
		/// <summary>
		/// base runs first so the Resize event is raised, then the new size goes to the state
		/// before buttons are recounted and children moved, since the layout reads the state's
		/// size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.ScrollBarState.SizeChanged(this.Size);
			this.ButtonRecount();
			SetTickParametres();
			ReLocate();
			Invalidate();
		}
		protected override void OnTextChanged(EventArgs e)
		{
			// The control's text is shown on the stick.
			this.panelStick.Text = this.Text;
			base.OnTextChanged(e);
		}
		protected override void OnFontChanged(EventArgs e)
		{
			// Font, ForeColor and BackColor are pushed to every child, because each child paints
			// itself.
			this.buttonUp.Font = this.Font;
			this.buttonDown.Font = this.Font;
			this.panelScrollBase.Font = this.Font;
			this.panelStick.Font = this.Font;
			base.OnFontChanged(e);
		}
		protected override void OnForeColorChanged(EventArgs e)
		{
			this.buttonUp.ForeColor = this.ForeColor;
			this.buttonDown.ForeColor = this.ForeColor;
			this.panelScrollBase.ForeColor = this.ForeColor;
			this.panelStick.ForeColor = this.ForeColor;
			base.OnForeColorChanged(e);
		}
		protected override void OnBackColorChanged(EventArgs e)
		{
			this.buttonUp.BackColor = this.BackColor;
			this.buttonDown.BackColor = this.BackColor;
			this.panelScrollBase.BackColor = this.BackColor;
			this.panelStick.BackColor = this.BackColor;
			base.OnBackColorChanged(e);
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		#region Navigation Keys
		/// <summary>
		/// Right and Up add SmallChange, Left and Down subtract it, PageUp subtracts LargeChange
		/// and PageDown adds it. With Value 50, SmallChange 1 and LargeChange 10, Up gives 51 and
		/// PageUp gives 40. Returning true marks the key as handled.
		/// </summary>
		protected override Boolean ProcessCmdKey(ref Message msg, Keys key)
		{
			switch (key)
			{
				case Keys.Right:
				{
					this.Value += SmallChange;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.Left:
				{
					this.Value -= SmallChange;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.Up:
				{
					this.Value += SmallChange;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.Down:
				{
					this.Value -= SmallChange;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.PageUp:
				{
					this.Value -= LargeChange;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.PageDown:
				{
					this.Value += LargeChange;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.Home:
				{
					this.Value = this.Minimum;
					OnScroll(new EventArgs());
					return true;
				}
				case Keys.End:
				{
					this.Value = this.Maximum;
					OnScroll(new EventArgs());
					return true;
				}
			}
			// Any other key goes on to the normal WinForms processing.
			return base.ProcessCmdKey(ref msg, key);
		}
		#endregion Navigation Keys
		#region Mouse Eents
		/// <summary>
		/// Only the sign of Delta counts, so each wheel message moves the value by exactly one
		/// SmallChange; a Delta of 240 still moves it by one step.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (e.Delta>0)
			{
				this.Value += r_value.SmallChange;
			}
			if (e.Delta<0)
			{
				this.Value -= r_value.SmallChange;
			}
			OnScroll(new EventArgs());
		}
		#endregion Mouse Eents

		#region Scroll Controls' Mouse Events
		private void onButtonUp_Click (object sender, EventArgs e)
		{
			// Taking focus on a click lets later key presses reach ProcessCmdKey.
			this.Focus();
			// Only the Incremental button function changes the value; ButtonUpClicked fires in
			// every case.
			if(this.ButtonsFunction == ButtonsFunctions.Incremental)
			{
				this.Value += this.SmallChange;
				OnScroll(new EventArgs());
			}	
			OnButtonUpClicked (e);
		}
		private void onButtonDown_Click (object sender, EventArgs e)
		{
			this.Focus();
			// Mirrors the up button, subtracting SmallChange.
			if(this.ButtonsFunction == ButtonsFunctions.Incremental)
			{
				this.Value -= this.SmallChange;
				OnScroll(new EventArgs());
			}
			OnButtonDownClicked (e);
		}

		/// <summary>
		/// Also called from panelScrollBase_MouseDown with the track's arguments when a track press
		/// is handed over to the stick.
		/// </summary>
		private void panelStick_MouseDown (object sender, MouseEventArgs e)
		{
			this.Focus();
			OnMouseDown(e);
			OnStickMouseDown (e);
		}
		private void panelStick_MouseEnter (object sender, EventArgs e)
		{
			OnStickMouseEnter (e);
		}
		private void panelStick_MouseHover (object sender, EventArgs e)
		{
			OnStickMouseHover (e);
		}
		private void panelStick_MouseMove (object sender, MouseEventArgs e)
		{
			// Dragging needs the left button held. e.X/e.Y are relative to the stick, so the
			// stick's Location is added to get a position in the control, then half the stick size
			// is added or subtracted depending on the side. For Bottom, e.X 5, stick at X 40 and
			// StickWidth 10 give 5 + 40 − 5 = 40.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				switch(this.ScrollBarStyle)
				{	
					case ScrollBarStyle.Bottom:
						this.Value = this.ReflectPosition(this.buttonUp.Width, this.buttonDown.Width, this.Width,this.StickWidth, (e.X)+this.panelStick.Location.X-this.StickWidth/2);
					break;
					case ScrollBarStyle.Top:
						this.Value = this.ReflectPosition(this.buttonDown.Width, this.buttonUp.Width, this.Width, this.StickWidth, (e.X)+this.panelStick.Location.X+this.StickWidth/2);
					break;
					case ScrollBarStyle.Rigth:
						this.Value = this.ReflectPosition(this.buttonUp.Height, this.buttonDown.Height, this.Height, this.StickWidth, (e.Y)+this.panelStick.Location.Y+this.StickWidth/2);
					break;	
					case ScrollBarStyle.Left:
						this.Value = this.ReflectPosition(this.buttonDown.Height, this.buttonUp.Height, this.Height, this.StickWidth, (e.Y)+this.panelStick.Location.Y-this.StickWidth/2);
					break;
				}
				
				// Value, and with it the stick position, is updated on every move. Repaint and the
				// MouseMove, StickMouseMove and Scroll events run only when the counter reaches 8,
				// that is, on every ninth move.
				if (this.nummouseticks !=8)
				{
					this.nummouseticks++;				
				}
				else
				{
					this.nummouseticks = 0;
					// Update paints any pending region at once, and Invalidate(false) then marks
					// the control for the next paint without its children.
					this.panelScrollBase.Update();
					this.panelScrollBase.Invalidate(false);
					Update();
					Invalidate(false);
					OnMouseMove (e);
					OnStickMouseMove (e);
					OnScroll(new EventArgs());
				}	
			}
		}

		private void panelStick_MouseUp (object sender, MouseEventArgs e)
		{
			// The release is raised as the control's MouseUp and then as StickMouseUp.
			OnMouseUp (e);
			OnStickMouseUp (e);
		}
		private void panelStick_MouseLeave (object sender, EventArgs e)
		{
			OnStickMouseLeave (e);
		}

		private void panelScrollBase_MouseDown (object sender, MouseEventArgs e)
		{
			this.Focus();
			// A press on the track jumps the value straight to the pressed point, using the same
			// per-side offsets as dragging, but with e already relative to the track.
			switch(this.ScrollBarStyle)
			{
				case ScrollBarStyle.Bottom:
					this.Value = this.ReflectPosition(this.buttonUp.Width, this.buttonDown.Width, this.panelScrollBase.Width, this.StickWidth, e.X-this.StickWidth/2);
				break;
				case ScrollBarStyle.Top:
					this.Value = this.ReflectPosition(this.buttonDown.Width, this.buttonUp.Width, this.panelScrollBase.Width, this.StickWidth, e.X+this.StickWidth/2);
				
				break;
				case ScrollBarStyle.Rigth:
					this.Value = this.ReflectPosition(this.buttonUp.Height, this.buttonDown.Height, this.panelScrollBase.Height, this.StickWidth, e.Y+this.StickWidth/2);
				
				break;
				case ScrollBarStyle.Left:
					this.Value = this.ReflectPosition(this.buttonDown.Height, this.buttonUp.Height, this.panelScrollBase.Height, this.StickWidth, e.Y-this.StickWidth/2);
				break;
			}
			this.Invalidate();
			// Hands the mouse to the stick: the track lets go of capture, the stick gets enter and
			// down events and then capture. Later moves then reach panelStick_MouseMove, so the
			// drag carries on without a second press.
			this.panelScrollBase.Capture = false;
			this.panelStick.RaiseMouseEnter(e);
			this.panelStick.RaiseMouseDown(e);
			this.panelStick.Capture = true;
			this.panelStick_MouseDown(sender, e);
			OnMouseDown(e);
			OnScrollBarBaseMouseDown (e);
			this.OnScroll(new EventArgs());
		}
		private void panelScrollBase_MouseEnter (object sender, EventArgs e)
		{
			// Track enter, hover, leave, move and up are raised first as the control's own events
			// and then as the ScrollBarBase events.
			OnMouseEnter (e);
			OnScrollBarBaseMouseEnter (e);
		}
		private void panelScrollBase_MouseHover (object sender, EventArgs e)
		{
			OnMouseHover (e);
			OnScrollBarBaseMouseHover (e);
		}
		private void panelScrollBase_MouseLeave (object sender, EventArgs e)
		{
			OnMouseLeave (e);
			OnScrollBarBaseMouseLeave (e);
		}
		private void panelScrollBase_MouseMove (object sender, MouseEventArgs e)
		{	
			
			OnMouseMove (e);
			OnScrollBarBaseMouseMove (e);
		}
		private void panelScrollBase_MouseUp (object sender, MouseEventArgs e)
		{
			OnMouseUp (e);
			OnScrollBarBaseMouseUp (e);
		}
		private void buttonUp_MouseDown (object sender, MouseEventArgs e)
		{
			// Pressing either button takes focus before its event is raised.
			this.Focus();
			OnButtonUpMouseDown (e);
		}
		private void buttonUp_MouseEnter (object sender, EventArgs e)
		{
			OnButtonUpMouseEnter (e);
		}
		private void buttonUp_MouseHover (object sender, EventArgs e)
		{
			OnButtonUpMouseHover(e);
		}
		private void buttonUp_MouseLeave (object sender, EventArgs e)
		{
			OnButtonUpMouseLeave(e);
		}
		private void buttonUp_MouseMove (object sender, MouseEventArgs e)
		{
			OnButtonUpMouseMove(e);
		}
		private void buttonUp_MouseUp (object sender, MouseEventArgs e)
		{
			OnButtonUpMouseUp(e);
		}

		private void buttonDown_MouseDown (object sender, MouseEventArgs e)
		{
			this.Focus();
			OnButtonDownMouseDown (e);
		}
		private void buttonDown_MouseEnter (object sender, EventArgs e)
		{
			OnButtonDownMouseEnter(e);
		}
		private void buttonDown_MouseHover (object sender, EventArgs e)
		{
			OnButtonDownMouseHover(e);
		}
		private void buttonDown_MouseLeave (object sender, EventArgs e)
		{
			OnButtonDownMouseLeave(e);
		}
		private void buttonDown_MouseMove (object sender, MouseEventArgs e)
		{

			OnButtonDownMouseMove(e);
		}
		private void buttonDown_MouseUp (object sender, MouseEventArgs e)
		{
			OnButtonDownMouseUp(e);
		}
		#endregion Scroll Controls' Mouse Events



		/// <summary>
		/// These overrides only forward to base; they are the calls the child handlers use to raise
		/// the control's own mouse events.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
		}
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
		}
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);
		}
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated (e);
		}
		/// <summary>
		/// Part of ISupportInitialize: the designer calls BeginInit before setting properties and
		/// EndInit after, so size setters skip relayout in between.
		/// </summary>
		public void BeginInit()
		{
			this.initialize = true;
		}
		/// <summary>
		/// Measures the stick from its image, clears the flag, then recounts buttons. No ReLocate
		/// is called here.
		/// </summary>
		public void EndInit()
		{
			this.SetStickSize();
			this.initialize = false;
			SetTickParametres();
			this.ButtonRecount();
		}
		#endregion Overriding Events

		#region Private Functions
		/// <summary>
		/// Sets only the thickness across the bar from the button size: a horizontal bar with
		/// 17-pixel-tall buttons becomes 17 tall, and its length is kept.
		/// </summary>
		private void SetSize()
		{
			if (this.orientation == Orientation.Horizontal)
			{
				this.ScrollBarState.Height = this.ButtonsHeight;
			}
			else
			{
				this.ScrollBarState.Width = this.ButtonsWidth;
			}
		}
		private void panelScrollBase_Paint(object sender, PaintEventArgs e)
		{

		}
		#endregion Private Functions
		#region Events Handling
		private void ScrollBarSize_ScrollSizeChanged(object sender, EventArgs e)
		{
			// Writes only when the sizes differ, so a state change that already matches the
			// control does not resize it again.
			if (this.Size != this.ScrollBarState.Size)
			{
				this.Height = this.ScrollBarState.Height;
				this.Width = this.ScrollBarState.Width;
			}
		}
		private void panelScrollBase_BackgroundChanged(object sender, EventArgs e)
		{	
			// Any change of the track's background measures all sizes again, so a new track image
			// also changes the bar's size.
			this.SetAllSizes();
		}
		#endregion Events Handling

	}
}
