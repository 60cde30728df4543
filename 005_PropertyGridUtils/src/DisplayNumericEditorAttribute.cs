/*
 * Property attribute carrying an integer range; MyPropDesc.GetEditor passes Minimum and Maximum to
 * a new SbNumericEditor for the tagged property.
 */
using System;

namespace PropertyGridUtils
{
	[AttributeUsage(AttributeTargets.Property)]
	public class DisplayNumericEditorAttribute : Attribute 
	{
		private int _Minimum;
		private int _Maximum;

		public DisplayNumericEditorAttribute(int minimum, int maximum)
		{
			_Minimum = minimum;
			_Maximum = maximum;
		}

		public int Minimum
		{
			get 
			{
				return _Minimum;
			}
		}

		public int Maximum 
		{
			get 
			{
				return _Maximum;
			}
		}
	}
}
