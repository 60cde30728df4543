using System.ComponentModel;
using System.Windows.Forms;

namespace RALMEFEN.BindingListExtensions
{
	public delegate void ValueChangedHandler(Control sender, object newValue);

	/// <summary>
	/// A control that ControlledPropertyGrid embeds to show and edit one property's value
	/// (see PropertyControlAttribute).
	/// </summary>
	public interface IValuePresentation
	{
		object Value { get; set; }

		/// <summary>
		/// Receives the property's "...DynamicBounds" or "...DynamicValueList" value.
		/// </summary>
		void SetPresentationParameter(object _parameter);

		/// <summary>
		/// Raised when the user changes the value in the control.
		/// </summary>
		event ValueChangedHandler OnValueChanged;
	}

	/// <summary>
	/// An object shown in ControlledPropertyGrid that reports its property changes.
	/// </summary>
	public interface INotifyChanges
	{
		event PropertyChangedEventHandler PropertyChanged;
	}
}
