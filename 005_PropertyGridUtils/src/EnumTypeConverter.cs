/*
 * Converts enum-typed properties in a property grid to and from display strings, which are loaded
 * from resources using each enum member's name as the key. CreateHashtable fills a single
 * value-to-text table for the converter instance, taking the enum type from the context's property
 * descriptor. ConvertTo and ConvertFrom both build that table before they use the indexer or
 * IndexOf. The drop-down list comes from an IEnumInfoProvider behind a PropDispNameWrapper when
 * one supplies values, and otherwise from every member of the enum.
 */
using System;

using System.ComponentModel;

using System.Collections;

using NetUIResources;



namespace PropertyGridUtils

{

	/// <summary>

	/// Summary description for EnumTypeConverter.

	/// </summary>

	//

	// Класс, реализующий операции конвертирования значений перечислимого типа и их строковых представлений (string)

	//

	public class EnumTypeConverter: TypeConverter

	{

		/// <summary>
		/// Boxed enum value to display text. It stays null until the first conversion and is never
		/// rebuilt afterwards, so one converter instance serves a single enum type.
		/// </summary>
		private	Hashtable	_Strings;



		private void CreateHashtable(Type enumType)

		{

			// The check inside the lock means two threads converting at once still build the table
			// only once.
			lock(this)

			{

				if (_Strings != null)

				{

					return;

				}



				// This code will create the hashtable 

				// with the display strings assigned to 

				// each of the enum types that is passed in.



				System.Array values = Enum.GetValues(enumType);



				_Strings = new Hashtable(values.Length);

				for (int i = 0; i < values.Length; i++)

				{

					// The key is the member name; for example, a member named Red is looked up
					// under the key "Red".
					string displayString = ResStringLoader.LoadString( values.GetValue(i).ToString() );

					// Hashtable.Add throws on a key it already holds, so an enum with two members
					// of the same numeric value fails here.
					_Strings.Add(values.GetValue(i), displayString);

				}

			}

		}



		/// <summary>
		/// Needs the table to be built first. It yields null for a value that is not in the table.
		/// </summary>
		public string this[Enum index]

		{

			// link to strings

			get { return (string)_Strings[index]; }

		}



        //
        // Перевод строкового представления (display/<xaption) в перечислимый тип.
        //

        public Enum IndexOf(string value)

        {

            // Linear scan with ordinal, case-sensitive matching. If two members share a display
            // text, whichever entry the table yields first is returned.
            foreach (DictionaryEntry de in _Strings)
            {
                if ((string)de.Value == value)
                {
                    return (Enum)de.Key;
                }
            }
			//
			// а как не найти переменную типа Enum по её строковому имени
			//
			throw new ApplicationException( ResStringLoader.LoadString("ErrorEnumTypeConverterCannotFindValue"));

        }



		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)

		{

			if (destinationType == typeof(String))

			{

				return true;

			}



			return base.CanConvertTo(context, destinationType);

		}



		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)

		{

			if ((destinationType == typeof(String)) && (context != null))

			{

				// Needs context.PropertyDescriptor, because the enum type comes from the declared
				// property type.
				CreateHashtable( context.PropertyDescriptor.PropertyType );



            	if (value == null)

				{

					return "";

				}



				return this[(Enum)value];

			}



			return base.ConvertTo(context, culture, value, destinationType);

		}



		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)

		{

			if (sourceType == typeof(string))

			{

				return true;

			}



			return base.CanConvertFrom(context, sourceType);

		}



		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)

		{

			// value must not be null, because GetType is called on it before anything else.
			if ( (value.GetType() == typeof(string)) && (context != null) )

			{

				CreateHashtable( context.PropertyDescriptor.PropertyType );

				return IndexOf((string)value);

			}



			return base.ConvertFrom(context, culture, value);

		}



		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)

		{

			return true;

		}



		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)

		{

            if (context != null)
            {
                // Lets the edited object narrow the choices for this property by name. A null
                // collection falls back to all members.
                if (context.Instance is PropDispNameWrapper)
                {
                    PropDispNameWrapper wrap = (PropDispNameWrapper)context.Instance;
                    if (wrap.Unwrap is IEnumInfoProvider)
                    {
                        IEnumInfoProvider provider = (IEnumInfoProvider)wrap.Unwrap;
                        System.Collections.ICollection collection = provider.GetEnabledValues(context.PropertyDescriptor.Name);
                        if (collection != null)
                        {
                            return new TypeConverter.StandardValuesCollection(collection);
                        }
                    }
                }

                return new TypeConverter.StandardValuesCollection(Enum.GetValues(context.PropertyDescriptor.PropertyType));
            }



			return base.GetStandardValues(context);

		}



		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)

		{

			// allow user to select from provided values only.

			return true;

		}

	}



}
