/*
 * Property attribute whose ToString returns description text loaded by tag, which
 * MyPropDesc.Description prefers over the wrapped description.
 */
using System;

namespace PropertyGridUtils
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayDescriptionAttribute : Attribute
    {
        string _sText;

        public DisplayDescriptionAttribute(string tag)
        {
            _sText = NetUIResources.ResStringLoader.LoadString(tag);

        }
        public override string ToString()
        {
            return _sText;
        }

    }
}
