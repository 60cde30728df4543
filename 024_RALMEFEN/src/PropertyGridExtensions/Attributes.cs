using System;

namespace RALMEFEN.PropertyGridExtensions
{
    /// <summary>
    /// Associates "Minimal Allowed value" value with property of (Int32, float, double) type.
    /// </summary>
    public struct Bounds
    {
        /// <summary>
        /// Held as object so one struct can carry Int32, float or double bounds.
        /// </summary>
        public Object Min;
        public Object Max;

        public Bounds(object _min, object _max)
        {
            Min = _min;
            Max = _max;
        }
    }
    public class CustomParameterAttribute : Attribute
    {
    }
    /// <summary>
    /// The grid reads a public instance property named after the marked property plus
    /// "DynamicBounds" and passes its value to the embedded control.
    /// </summary>
    public class DynamicBoundsAttribute : CustomParameterAttribute
    {
    }
    /// <summary>
    /// Same lookup as DynamicBoundsAttribute, with the suffix "DynamicValueList".
    /// </summary>
    public class DynamicValueListAttribute : CustomParameterAttribute
    {
    }

    /// <summary>
    /// Associates IDataPresentation implementation with a custom presentation of a property.
    /// </summary>
	[AttributeUsage(AttributeTargets.Property)]
    public class PropertyControlAttribute : Attribute
    {
        private readonly Type m_type;
        /// <param name="_type">
        /// An implementation of IValuePresentation used to modify a property of this class. 
        /// </param>
        public PropertyControlAttribute(Type _type)
        {
            // The type must derive from Control and have a public parameterless constructor, or
            // the grid fails when it creates it.
            m_type = _type;
        }
        public Type ControlType
        {
            get { return m_type; }
        }
    }
}
