/*
 * Lays editing controls over the value column of a PropertyGrid's rows and keeps them in step with
 * the selected object. Setting SelectedObject tears down the old controls and handler. It then
 * creates one control for each property carrying PropertyControlAttribute, keyed by its descriptor
 * in m_controls. Values flow both ways: the object's PropertyChanged refreshes the control, and
 * the control's OnValueChanged writes back through the descriptor. Positions are recomputed on
 * selection change, resize and clicks in the grid view. The grid view, its entries and the row
 * height are reached through reflection on non-public PropertyGrid members.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Drawing;
using RALMEFEN.BindingListExtensions;

namespace RALMEFEN.PropertyGridExtensions
{
	/// <summary>
	/// Provides a property grid with embedded controls to modify values.
	/// </summary>
	public partial class ControlledPropertyGrid : PropertyGrid
	{
		/// <summary>
		/// Holds at most one control per descriptor; these keys drive positioning and both
		/// directions of value syncing, and DestroyControls empties it.
		/// </summary>
		private Dictionary<PropertyDescriptor, Control> m_controls = new Dictionary<PropertyDescriptor, Control>();

		/// <summary>
		/// Initializes new instance of ControlledPropertyGrid
		/// </summary>
		public ControlledPropertyGrid()
		{
			InitializeComponent();

            // The inner grid view is a non-public field. If it is absent, GetField returns null
            // and the constructor throws.
            object gridView = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            // Hooks the grid view's public MouseClick event through its add accessor, because the
            // grid view object is not reachable otherwise.
            gridView.GetType().GetEvent("MouseClick", BindingFlags.Public | BindingFlags.Instance).GetAddMethod().Invoke(gridView, new object[] { (MouseEventHandler)PropertyGridView_MouseClick });
        }
		/// <seealso cref="PropertyGrid.SelectedObject"/>
		public new object SelectedObject
		{
			get { return base.SelectedObject; }
			set
			{
                // The getter here still returns the outgoing object. Unhooking it first stops it
                // from pushing values into controls that are about to be disposed.
                if (SelectedObject != null)
                {
                    if (SelectedObject is INotifyChanges)
                    {
                        var npc = SelectedObject as INotifyChanges;
                        npc.PropertyChanged -= object_PropertyChanged;
                    }

                    DestroyControls();
                }

                // The base grid must build entries for the new object before GetPropEntries is
                // read to create its controls.
                base.SelectedObject = value;

                if (value!=null)
                {
                    // GetPropEntries is a non-public PropertyGrid method returning the top-level
                    // entries; InitializeControls recurses into their children.
                    InitializeControls((GridItemCollection)GetType().GetMethod("GetPropEntries", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null));
                    UpdatePositions();
                    if (value is INotifyChanges)
                    {
                        var npc = value as INotifyChanges;
                        // Subscribing only after the controls exist means every change
                        // notification finds its control already loaded.
                        npc.PropertyChanged += object_PropertyChanged;
                    }
                }
			}
		}

        /// <summary>
        /// Synchronizes data with embedded controls when item property changes
        /// </summary>
        private void object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every embedded control whose descriptor name equals the changed property name is
            // refreshed; other properties are ignored.
            foreach (var desc in m_controls.Keys)
            {
                if (desc.Name == e.PropertyName)
                {
                    UpdateControlValue(desc);
                }
            }
        }

		/// <seealso cref="PropertyGrid.OnSelectedGridItemChanged"/>
		protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
		{
			// Only rows that own an embedded control hand focus to it and raise it above the grid
			// view.
			if ((e.NewSelection != null) &&
				(e.NewSelection.PropertyDescriptor != null) &&
				(m_controls.ContainsKey(e.NewSelection.PropertyDescriptor) == true)
				)
			{
				this.ActiveControl = m_controls[e.NewSelection.PropertyDescriptor];
				m_controls[e.NewSelection.PropertyDescriptor].BringToFront();
			}

			// Runs for every selection change, whether or not the new row has a control.
			UpdatePositions();
			base.OnSelectedGridItemChanged(e);
		}

		/// <seealso cref="PropertyGrid.OnSizeChanged"/>
		protected override void OnSizeChanged(EventArgs e)
		{
			// The base handler runs first so the grid view has its new size before row bounds are
			// measured.
			base.OnSizeChanged(e);
			UpdatePositions();
		}
		/// <summary>
		/// Position the controls.
		/// </summary>
		private void UpdatePositions()
		{
			Rectangle itemRect;
			foreach (KeyValuePair<PropertyDescriptor, Control> kvp in m_controls)
			{
				// A descriptor with no grid entry gets an empty rectangle, which shrinks its
				// control to zero size at the origin.
				itemRect = GetItemRect(kvp.Key);
				kvp.Value.Location = itemRect.Location;
				kvp.Value.Size = itemRect.Size;
			}
		}
		/// <summary>
		/// Embeds the sutable controls into the GridItems for modifying it's values.
		/// </summary>
		private void InitializeControls(GridItemCollection _gridItems)
		{
			// Category rows have no PropertyDescriptor and are only recursed into. Expandable
			// properties are handled at every depth.
			foreach (GridItem gi in _gridItems)
			{
				Control c = null;
				if (gi.PropertyDescriptor != null)
				{
					foreach (Attribute a in gi.PropertyDescriptor.Attributes)
					{
						PropertyControlAttribute pca = a as PropertyControlAttribute;
						if (pca != null)
						{
							// Passing false requires a public parameterless constructor. The type
							// must derive from Control, or the cast throws InvalidCastException.
							c = (Control)Activator.CreateInstance(pca.ControlType, false);
							// Dictionary.Add throws ArgumentException if this descriptor already
							// has a control.
							m_controls.Add(gi.PropertyDescriptor, c);
							c.Parent = this;
							c.BringToFront();
							c.Show();
							// The descriptor kept in Tag lets controls_OnValueChanged find the
							// property to write when the control reports a change.
							c.Tag = gi.PropertyDescriptor;
						}
					}

					if (c != null)
					{
						foreach (Attribute a in gi.PropertyDescriptor.Attributes)
						{
							if (a is DynamicBoundsAttribute)
							{
								// Looks up a public companion property named after the property
								// plus "DynamicBounds", e.g. "Speed" gives "SpeedDynamicBounds".
								// If it is absent, pi is null and GetValue throws.
								PropertyInfo pi = SelectedObject.GetType().GetProperty(gi.PropertyDescriptor.Name + "DynamicBounds", BindingFlags.Public | BindingFlags.Instance);
								if (c is IValuePresentation)
								{
                                    (c as IValuePresentation).SetPresentationParameter(pi.GetValue(SelectedObject, null));
								}
							}
							if (a is DynamicValueListAttribute)
							{
								// Same convention with the suffix "DynamicValueList", passing that
								// property's value to the control as its presentation parameter.
								PropertyInfo pi = SelectedObject.GetType().GetProperty(gi.PropertyDescriptor.Name + "DynamicValueList", BindingFlags.Public | BindingFlags.Instance);
                                if (c is IValuePresentation)
								{
                                    (c as IValuePresentation).SetPresentationParameter(pi.GetValue(SelectedObject, null));
								}
							}
							if (a is ReadOnlyAttribute)
							{
								if ((a as ReadOnlyAttribute).IsReadOnly)
								{
									// A property marked ReadOnly(true) gets a disabled control; it
									// is still created, loaded and positioned.
									c.Enabled = false;
								}
							}
						}
						// The initial value is loaded before the OnValueChanged handler is
						// attached, so any event raised while loading is not handled.
						UpdateControlValue(gi.PropertyDescriptor);
                        IValuePresentation vp = c as IValuePresentation;
                        if (vp != null)
						{
							vp.OnValueChanged += controls_OnValueChanged;
						}
					}
				}
				if (gi.GridItems != null)
				{
					InitializeControls(gi.GridItems);
				}
			}
		}

		/// <summary>
		/// Returns GridItem, associated with a given PropertyDescriptor, 
		/// so no new PropertyGrid-s have to be used to display one component/property.
		/// </summary>
		private GridItem FindItem(PropertyDescriptor _desc)
		{
			// gridView is an internal variable, so the information is extracted through reflection. 
			object gridView = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
			// allGridEntries is a non-public field of the grid view. The search compares
			// descriptor references and returns null when no entry holds this descriptor.
			GridItemCollection collection = (GridItemCollection)gridView.GetType().GetField("allGridEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gridView);
			foreach (GridItem gi in collection)
			{
				if (_desc == gi.PropertyDescriptor)
				{
					return gi;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs the action on the control's thread when needed, otherwise directly.
		/// </summary>
		private static void RunOnControl(Control _control, MethodInvoker _action)
		{
			// Invoke blocks the calling thread until the UI thread has run the action. This lets
			// PropertyChanged raised on a worker thread update controls.
			if (_control.InvokeRequired)
			{
				_control.Invoke(_action);
			}
			else
			{
				_action();
			}
		}

		/// <summary>
		/// Updates values of embedded controls.
		/// </summary>
		private void UpdateControlValue(PropertyDescriptor _desc)
		{
			// Properties without an embedded control are skipped silently.
			if (m_controls.ContainsKey(_desc) == false)
			{
				return;
			}
			Control control = m_controls[_desc];
            // The value is read on the calling thread; only the assignment to the control is
            // marshalled to the UI thread.
            object value = _desc.GetValue(SelectedObject);
            IValuePresentation present = control as IValuePresentation;
            if (present != null)
            {
                RunOnControl(control, new MethodInvoker(delegate()
                {
                    present.Value = value;
                }));
            }
            else
            {
                // Plain controls show the value as text through the property's TypeConverter; a
                // converter that cannot produce a string raises ApplicationException.
                if (!_desc.Converter.CanConvertTo(typeof(string)))
                {
                    throw new System.ApplicationException("Cannot load value to a control!");
                }
                RunOnControl(control, new MethodInvoker(delegate()
                {
                    control.Text = (string)_desc.Converter.ConvertTo(value, typeof(string));
                }));
            }
		}

		/// <summary>
		/// Updates values from embedded controls.
		/// </summary>
		private void UpdateValueFromControl(PropertyDescriptor _desc)
		{
			if (m_controls.ContainsKey(_desc) == false)
			{
				return;
			}
			Control control = m_controls[_desc];
            IValuePresentation present = control as IValuePresentation;
			
			if (present != null)
			{
				// Setting the property may raise PropertyChanged, which comes back through
				// object_PropertyChanged and reloads this same control.
				_desc.SetValue(SelectedObject, present.Value);
			}
			else
			{
				if (_desc.Converter.CanConvertFrom(typeof(String)) == false)
				{
					throw new System.ApplicationException("Cannot save value from control!");
				}
				// Parses the control's text with the property's converter; any parse exception
				// from the converter propagates to the caller.
				object value = _desc.Converter.ConvertFrom(control.Text);
				_desc.SetValue(SelectedObject, value);
			}
		}
		/// <summary>
		/// Updates values from embedded controls.
		/// </summary>
		private void SaveToValues()
		{
			// Writes every control back to its property, in dictionary enumeration order.
			foreach (PropertyDescriptor desc in m_controls.Keys)
			{
				UpdateValueFromControl(desc);
			}
		}
		/// <summary>
		/// Destroys embedded controls.
		/// </summary>
		private void DestroyControls()
		{
			foreach (Control c in m_controls.Values)
			{
                IValuePresentation value = c as IValuePresentation;
				if (value != null)
				{
					// The handler is removed before disposal so a disposed control cannot write to
					// the object.
					value.OnValueChanged -= controls_OnValueChanged;
				}

				// Clearing Parent removes the control from the grid's Controls collection before
				// it is disposed.
				c.Parent = null;
				c.Dispose();
			}
			m_controls.Clear();
		}

		/// <summary>
		/// Handler for value's change in embedded controls.
		/// </summary>
		private void controls_OnValueChanged(Control sender, object _newValue)
		{
			// The new value argument is ignored; UpdateValueFromControl rereads it from the
			// control found through the descriptor in Tag.
			this.UpdateValueFromControl((PropertyDescriptor)sender.Tag);
		}

		/// <summary>
		/// Calculates bounds for embedded control.
		/// </summary>
		private Rectangle GetItemRect(PropertyDescriptor _desc)
		{
			GridItem gi = FindItem(_desc);
			if (gi == null)
			{
				return new Rectangle(0, 0, 0, 0);
			}
			// gridView is an internal variable, so the information is extracted through reflection. 
			object gridView = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
			// GetLabelWidth is a public method on the non-public grid view type and gives the
			// width of the name column.
			int labelWidth = (int)gridView.GetType().GetMethod("GetLabelWidth", BindingFlags.Public | BindingFlags.Instance).Invoke(gridView, null);
			// The entry's accessibility object reports the row's bounds in screen coordinates,
			// which RectangleToClient maps into this grid.
			AccessibleObject ao = (AccessibleObject)gi.GetType().GetProperty("AccessibilityObject", BindingFlags.Public | BindingFlags.Instance).GetValue(gi, null);
			Rectangle r = ao.Bounds;
			r = RectangleToClient(r);
			// Starts the control just past the splitter. E.g. a row 300 wide with labelWidth 120
			// gives X = gridView.Left + 121 and Width = 300 - 119 = 181.
			r.X = labelWidth + ((Control)gridView).Left + 1;
			r.Width -= labelWidth - 1;
			return r;
		}

		/// <summary>
		/// Repositions the embedded controls on a click in the grid.
		/// </summary>
		private void PropertyGridView_MouseClick(object sender, MouseEventArgs e)
		{
			// Clicks can expand or collapse rows and shift the rows below, so every control is
			// placed again.
			UpdatePositions();
		}

		/// <summary>
		/// Gets and sets RowHeight to be displayed in PropertyGrid.
		/// </summary>
		public int RowHeight
		{
			get
			{	// once again no public interface
				object gridView = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
				// Reads the grid view's non-public cachedRowHeight field.
				int height = (int)gridView.GetType().GetField("cachedRowHeight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gridView);
				return height;
			}
			set
			{	// once again no public interface
				object gridView = typeof(PropertyGrid).GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
				// Only the field is written; nothing here repaints the grid or moves the embedded
				// controls.
				gridView.GetType().GetField("cachedRowHeight", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gridView, value);
			}
		}
	}
}
