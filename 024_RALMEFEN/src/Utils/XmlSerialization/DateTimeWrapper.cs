using System;
using System.Globalization;
using System.Xml.Serialization;

namespace RALMEFEN.Utils.XmlSerialization
{
	/// <summary>
	/// Abstract class for wrapping DateTime values during
	/// XML serialization/deserialization.
	/// </summary>
	public abstract class DateTimeWrapper
	{
		#region Properties
		/// <summary>
		/// Date time format.
		/// </summary>
		protected abstract string DateFormat { get; }

		/// <summary>
		/// String representation of date time.
		/// </summary>
		[XmlText]
		public string StringValue
		{
			get
			{
				// Formatting and parsing both use the invariant culture.
				return m_value.ToString( DateFormat, CultureInfo.InvariantCulture );
			}
			set
			{
				m_value = DateTime.ParseExact( value, DateFormat, CultureInfo.InvariantCulture );
			}
		}

		/// <summary>
		/// Value in real Date time format.
		/// </summary>
		private DateTime Value
		{
			get
			{
				// Reading drops anything below whole seconds.
				return FormatDateTime( m_value );
			}
			set
			{
				m_value = value;
			}
		}
		#endregion

		#region Fields
		
		/// <summary>
		/// Holds current value.
		/// </summary>
		private DateTime m_value = DateTime.MinValue;
		
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DateTimeWrapper()
		{

		}

		/// <summary>
		/// Constructor initializes date time value.
		/// </summary>
		/// <param name="_value"></param>
		public DateTimeWrapper( DateTime _value )
		{
			m_value = _value;
		}

		/// <summary>
		/// Converts value to DateTime.
		/// </summary>
		/// <param name="_value"></param>
		/// <returns></returns>
		public static DateTime FormatDateTime( DateTime _value )
		{
			return new DateTime( _value.Year, _value.Month, _value.Day,
			                     _value.Hour, _value.Minute, _value.Second );
		}

		/// <summary>
		/// Implicitly converts value to Date time.
		/// </summary>
		/// <param name="_value"></param>
		/// <returns></returns>
		public static implicit operator DateTime(DateTimeWrapper _value) 
		{
			if ( _value != null )
				return _value.Value;
			// A null wrapper converts to tick 0, which equals DateTime.MinValue.
			return new DateTime( 0 );
		}

		#region Object Overrides
		public override string ToString()
		{
			return StringValue;
		} 
		#endregion

	}
}
