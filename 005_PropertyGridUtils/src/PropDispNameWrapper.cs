/*
 * Builds a fixed, sorted set of property descriptors for one object once, in the constructor, and
 * serves that set to a PropertyGrid through ICustomTypeDescriptor. The property queries return the
 * prebuilt set. Attributes, class and component names, converter, editor, events and defaults are
 * read straight from the wrapped object.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PropertyGridUtils
{
    /// <summary>
    /// Shows an object in a PropertyGrid: each browsable property becomes a MyPropDesc, so it gets
    /// the names, categories, editors and converters of its Display* attributes, ordered by
    /// DisplayName position. The grid edits the wrapper; Unwrap is the object itself.
    /// </summary>
    public class PropDispNameWrapper : ICustomTypeDescriptor
    {
        private object _Object;
        private PropertyDescriptorCollection _Properties;

        public PropDispNameWrapper(object obj)
        {
            _Object = obj;
            ArrayList list = new ArrayList();
            foreach (PropertyDescriptor desc in TypeDescriptor.GetProperties(obj))
            {
                // Non-browsable properties are dropped here, so the grid can never show them. Each
                // kept property starts read-only exactly when its original descriptor is.
                if (desc.IsBrowsable)
                {
                    MyPropDesc myDesc = new MyPropDesc(desc);
                    myDesc.ReadOnly = desc.IsReadOnly;
                    list.Add(myDesc);
                }
            }
            list.Sort(new MyPropertyDescriptorComparer());
            // The final true makes the collection itself read-only, so no descriptor can be added
            // or removed later; only each MyPropDesc's ReadOnly can still change.
            _Properties = new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)), true);
        }

        public object Unwrap
        {
            get { return _Object; }
        }

        /// <summary>
        /// The name must be one of the browsable properties kept above. For any other name the
        /// collection's indexer gives null, and setting ReadOnly then throws.
        /// </summary>
        public void SetPropertyDescriptorReadOnly(string name, bool readOnly)
        {
            ((MyPropDesc)_Properties[name]).ReadOnly = readOnly;
        }

        /// <summary>
        /// The attribute filter is ignored; the grid always gets the full prebuilt set.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return _Properties;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return _Properties;
        }

        /// <summary>
        /// Every property is reported as owned by the wrapper, never by _Object.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Passing true makes TypeDescriptor skip any ICustomTypeDescriptor that _Object
        /// implements, so these answers come from its type and attributes.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(_Object, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(_Object, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(_Object, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(_Object, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(_Object, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(_Object, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(_Object, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(_Object, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(_Object, true);
        }
    }
}
