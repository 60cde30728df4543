/*
 * Reflection helpers that construct objects through non-public constructors and assign non-public
 * static fields.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace RALMEFEN.Utils
{
    public static class Instance
    {
        #region Public Methods

        public static T Create<T>(params object[] _params)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;

            // The constructor is chosen by matching the runtime types of _params, public or not;
            // with no arguments the parameterless one is used.
            return (T)Activator.CreateInstance(typeof(T), flags, null, _params, CultureInfo.CurrentCulture);
        }

        #endregion

        #region Other Public Methods

        public static void SetPrivateStaticField<T>( this Type _type, string _name, T _value)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField;

            // A name matching no non-public static field of this type changes nothing and raises
            // no error.
            var field = _type.GetField(_name, flags);

            if (field != null)
            { field.SetValue(null, _value); }
        }

        #endregion
    }
}
