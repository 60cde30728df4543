/*
 * Property attribute holding localized category text loaded by tag, optionally prefixed with
 * invisible zero-width spaces so that categories can be ordered while looking unchanged.
 */
using System;
using NetUIResources;

namespace PropertyGridUtils
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayCategoryAttribute : Attribute
    {
        string _sText;

        public DisplayCategoryAttribute(string tag)
        {
            _sText = ResStringLoader.LoadString(tag);

        }

        public DisplayCategoryAttribute(string tag, int order)
        {
            // Order 2 builds two zero-width spaces plus "{0}", so the text is prefixed by two. An
            // order of zero or less adds nothing.
            string addOrder="";
            for (;order>0;order--){
                addOrder+="\u200B";
            }
            addOrder+="{0}";
            _sText = string.Format(addOrder, ResStringLoader.LoadString(tag) );

        }
        public override string ToString()
        {
            return _sText;
        }
    }
}
