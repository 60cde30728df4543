/*
 * Converts integer properties to and from text supplied by IIndexedTextProvider objects, which are
 * reached through PropDispNameWrapper instances in the grid context. With a single selection,
 * context.Instance is one wrapper. With a multi-selection, it is an array of wrappers: conversions
 * use the first element, while the standard values list keeps only the values that every selected
 * provider offers, merged through MyArray.Merge. A null context or instance, a wrong element type,
 * or an empty selection raises ApplicationException with a resource message.
 */
using System;

using System.ComponentModel;

using System.Globalization;

using NetUIResources;



namespace PropertyGridUtils

{

	public class IndexedTextTypeConverter : TypeConverter

	{

		/// <summary>
		/// Set again from the current context on each use, since later contexts may hold
		/// other instances.
		/// </summary>
		private IIndexedTextProvider _IndexedTextProvider;



		public IndexedTextTypeConverter()

		{

		}



		/// <summary>
		/// Resolves the one provider used for text conversion. The type test is exact, so any
		/// instance that is not precisely PropDispNameWrapper is treated as an array.
		/// </summary>
		private IIndexedTextProvider GetIndexedTextProvider(ITypeDescriptorContext context)

		{

            if (context == null || context.Instance == null)
            {
                throw new ApplicationException(ResStringLoader.LoadString("ErrorIndexedTextTypeConverterNullContextOrInstance"));
            }

            _IndexedTextProvider = null;
            if (_IndexedTextProvider == null)
			{
                PropDispNameWrapper wrap;

                //get the instance that is being edited within the context
                object context_instance = context.Instance;

                //get the wrapper
                if (context_instance.GetType() == typeof(PropDispNameWrapper))
                {
                    wrap = (PropDispNameWrapper)context_instance;
                }
                else
                {
                    // In a multi-selection, only the first selected object's provider decides the
                    // text.
                    Array array = (Array)context_instance;
                    wrap = (PropDispNameWrapper)array.GetValue(0);
                }

                // get the ItemIndexedTextProvider for unwrapping in the propertygrid
                _IndexedTextProvider = (IIndexedTextProvider)wrap.Unwrap;
            }

			return _IndexedTextProvider;
		}
        /// <summary>
        /// Returns one provider per selected object, in selection order.
        /// </summary>
        private IIndexedTextProvider[] GetIndexedTextProviders(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null)
            {
                throw new ApplicationException(ResStringLoader.LoadString("ErrorIndexedTextTypeConverterNullContextOrInstance"));
            }

            Type type = context.Instance.GetType();
            if (type == typeof(PropDispNameWrapper))
            {
                PropDispNameWrapper wrap = (PropDispNameWrapper)context.Instance;
                IIndexedTextProvider[] providers = new IIndexedTextProvider[1];
                providers[0] = (IIndexedTextProvider)wrap.Unwrap;
                return providers;
            }
            else if (type.IsArray)
            {
                Array array = (Array)context.Instance;
                IIndexedTextProvider[] providers = new IIndexedTextProvider[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    // Each element is checked first, so a foreign object produces the resource
                    // error instead of an invalid cast.
                    if (array.GetValue(i).GetType() != typeof(PropDispNameWrapper))
                    {
                        throw new ApplicationException(ResStringLoader.LoadString("ErrorIndexedTextTypeConverterWrongArrayElementType"));
                    }

                    PropDispNameWrapper wrap = (PropDispNameWrapper)array.GetValue(i);
                    providers[i] = (IIndexedTextProvider)wrap.Unwrap;
                }

                return providers;
            }
            else
            {
                // An instance that is neither a wrapper nor an array ends here.
                throw new ApplicationException(ResStringLoader.LoadString("ErrorIndexedTextTypeConverterWrongArrayElementType"));
            }
        }
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)

		{

			if (destinationType == typeof(String))

			{

				return true;

			}



			return base.CanConvertTo(context, destinationType);

		}



		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)

		{

			if ((destinationType == typeof(String)) && context != null && context.Instance != null)

			{

                // A null value becomes empty text without consulting any provider.
                if (value == null)
                {
                    return "";
                }



                IIndexedTextProvider provider = GetIndexedTextProvider(context);

				// value must be a boxed int, which the provider's indexer turns into text.
				return provider[(int)value];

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



		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)

		{

			if ( (value.GetType() == typeof(string)) && context != null && context.Instance != null)

			{

				// Text goes back to an index through the same provider that produced it in
				// ConvertTo.
				return GetIndexedTextProvider(context).IndexOf((string)value);

			}



			return base.ConvertFrom(context, culture, value);

		}



		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)

		{

			return true;

		}

		

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)

		{

			if (context != null && context.Instance != null)
            {
                // The list holds only the values shared by all selected objects.
                return new TypeConverter.StandardValuesCollection(MergeValues(GetIndexedTextProviders(context)));
			}



			return base.GetStandardValues(context);

		}



		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)

		{

			// allow user to select from provided values only.

			return true;

		}

        //
        // return values that are defined in all providers.
        //
        private object[] MergeValues(IIndexedTextProvider[] providers)
        {
            // An empty selection array leads here.
            if (providers.Length == 0)
            {
                throw new ApplicationException(ResStringLoader.LoadString("ErrorIndexedTextTypeConverterNoProviders"));
            }

            object[] temp = providers[0].GetStandardValues();

            for (int i = 1; i < providers.Length; i++)
            {
                // The intersection is applied pairwise: for example, {0,1,2} and {1,2,3} give
                // {1,2}, and then {2,5} leaves {2}.
                temp = MyArray.Merge( temp, providers[i].GetStandardValues() );
            }

            return temp;
        }
	}
}
