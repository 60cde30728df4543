/*
 * Orders MyPropDesc items by the Position of their DisplayNameAttribute, for use by non-generic
 * sorts such as ArrayList.Sort. Items without the attribute are compared using a
 * default-constructed instance in its place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PropertyGridUtils
{
    public class MyPropertyDescriptorComparer : System.Collections.IComparer
    {
        public MyPropertyDescriptorComparer()
		{
		}
        public int Compare(Object x, Object y)
		{
            // Both arguments must be MyPropDesc; anything else throws InvalidCastException.
            MyPropDesc d1 = (MyPropDesc)x;
            MyPropDesc d2 = (MyPropDesc)y;

            DisplayNameAttribute attrDisplayName = (DisplayNameAttribute)d1.Attributes[typeof(DisplayNameAttribute)];
            if (attrDisplayName == null)
            {
                attrDisplayName = new DisplayNameAttribute();
            }

            DisplayNameAttribute attrDisplayName2 = (DisplayNameAttribute)d2.Attributes[typeof(DisplayNameAttribute)];
            if (attrDisplayName2 == null)
            {
                attrDisplayName2 = new DisplayNameAttribute();
            }

            // A negative result puts x before y, so a lower Position sorts first.
            return attrDisplayName.Position.CompareTo(attrDisplayName2.Position);
		}
    }
}
