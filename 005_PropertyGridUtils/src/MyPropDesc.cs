/*
 * Wraps a property descriptor for a property grid. It draws category, display name, description,
 * converter and editor from custom attributes, falling back to the wrapped descriptor. Value calls
 * expect the component to be a PropDispNameWrapper and forward to its unwrapped object. Read-only
 * state is set on this wrapper alone.
 */
using NetUIResources;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace PropertyGridUtils
{
    public class MyPropDesc : PropertyDescriptor
    {
        private PropertyDescriptor _PropDesc;
        private bool _ReadOnly;
        private object _UiEditor;

        public MyPropDesc(PropertyDescriptor PropDesc)
            : base(PropDesc)
        {
            _PropDesc = PropDesc;
        }

        public override string Category
        {
            get
            {
                // Attribute text wins, including any zero-width ordering prefix; otherwise the
                // wrapped category is used.
                DisplayCategoryAttribute attr = _PropDesc.Attributes[typeof(DisplayCategoryAttribute)] as DisplayCategoryAttribute;
                if (attr != null)
                {
                    return attr.ToString();
                }
                return _PropDesc.Category;
            }
        }

        public override string DisplayName
        {
            get
            {
                DisplayNameAttribute attr = _PropDesc.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;
                if (attr != null)
                {
                    return attr.ToString();
                }
                // The fallback is the raw property name, not the wrapped descriptor's DisplayName.
                return _PropDesc.Name;
            }
        }

        public override Type ComponentType
        {
            get
            {
                return _PropDesc.ComponentType;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // The wrapped descriptor's read-only state is ignored; only the ReadOnly flag set
                // on this wrapper counts.
                return ReadOnly;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return _PropDesc.PropertyType;
            }
        }


        public override bool CanResetValue(object component)
        {
            // Every value method casts the component to PropDispNameWrapper, so any other
            // component type throws InvalidCastException.
            return _PropDesc.CanResetValue(((PropDispNameWrapper)component).Unwrap);
        }

        public override object GetValue(object component)
        {
            return _PropDesc.GetValue(((PropDispNameWrapper)component).Unwrap);
        }

        public override void ResetValue(object component)
        {
            _PropDesc.ResetValue(((PropDispNameWrapper)component).Unwrap);
        }

        public override void SetValue(object component, object value)
        {
            _PropDesc.SetValue(((PropDispNameWrapper)component).Unwrap, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _PropDesc.ShouldSerializeValue(((PropDispNameWrapper)component).Unwrap);
        }

        public override object GetEditor(Type editorBaseType)
        {
            // The first editor built is cached and returned for every later call, whatever
            // editorBaseType is asked for.
            if (_UiEditor != null) 
            {
                return _UiEditor;
            }
            // Checks run in a fixed order: the MyProgressTrackValue type, then the track bar
            // attribute, then the numeric attribute, then the MyVoltage type. A property carrying
            // both range attributes therefore gets the track bar editor.
            if (PropertyType == typeof(MyProgressTrackValue)) 
            {
                _UiEditor = new MyProgressTrackValueEditor();
                DisplayTrackBarAttribute attrTrack = _PropDesc.Attributes[typeof(DisplayTrackBarAttribute)] as DisplayTrackBarAttribute;
                if (attrTrack != null)
                {
                    MyProgressTrackValueEditor ui = (MyProgressTrackValueEditor)_UiEditor;
                    ui.Minimum = attrTrack.Minimum;
                    ui.Maximum = attrTrack.Maximum;
                }
                return _UiEditor;
            }
            DisplayTrackBarAttribute attr = _PropDesc.Attributes[typeof(DisplayTrackBarAttribute)] as DisplayTrackBarAttribute;
            if (attr != null)
            {
               _UiEditor = new SbTrackBarEditor(attr.Minimum, attr.Maximum);
               return _UiEditor;
            }
            DisplayNumericEditorAttribute attr2 = _PropDesc.Attributes[typeof(DisplayNumericEditorAttribute)] as DisplayNumericEditorAttribute;
            if (attr2 != null)
            {
                _UiEditor = new SbNumericEditor(attr2.Minimum, attr2.Maximum);
                return _UiEditor;
            }
            if (PropertyType == typeof(MyVoltage))
            {
                _UiEditor = new SbVoltageEditor();
                return _UiEditor;
            }
            // The base editor is not cached, so it is looked up again on each call.
            return base.GetEditor(editorBaseType);
        }

        public override string Description
        {
            get
            {
                DisplayDescriptionAttribute attr = _PropDesc.Attributes[typeof(DisplayDescriptionAttribute)] as DisplayDescriptionAttribute;
                if (attr != null)
                {
                    return attr.ToString();
                }
                return _PropDesc.Description;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                // Only types whose direct base is Enum match, and each read creates a new
                // EnumTypeConverter.
                if (PropertyType.BaseType == typeof(Enum)) 
                {
                    return new EnumTypeConverter();
                }
                if (PropertyType == typeof(bool))
                {
                    // A bool property without DisplayBoolValuesAttribute falls through to the base
                    // converter.
                    DisplayBoolValuesAttribute attr = _PropDesc.Attributes[typeof(DisplayBoolValuesAttribute)] as DisplayBoolValuesAttribute;
                    if (attr != null)
                    {
                        return new BooleanTypeConverter(attr.True, attr.False);
                    }
                }
                return base.Converter;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                return base.IsLocalizable;
            }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                return base.Attributes;
            }
        }

    }
}
