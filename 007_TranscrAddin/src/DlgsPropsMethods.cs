/*
 * Reads and writes Word built-in dialog settings by name through late-bound reflection on the
 * Dialog interop type. This is needed because each dialog exposes different settings.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;

namespace TranscrAddin
{
    [ComVisible (false)]
    class DlgsPropsMethods
    {
        /// <summary>
        /// Set a property of dialog box
        /// </summary>
        /// <param name="dlg">the Dialog object itself</param>
        /// <param name="dlgPropertyName">property name</param>
        /// <param name="dlgValue">property's value</param>
        public static void DlgSetProperty(Dialog dlg, string dlgPropertyName, string dlgValue)
        {
            Type dlgType = typeof(Dialog);
            // Any binding failure or COM error propagates to the caller. A null dlgValue throws at
            // the ToString call, before the dialog is touched.
            dlgType.InvokeMember(dlgPropertyName,
                System.Reflection.BindingFlags.SetProperty |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public, null, dlg, new object[] { dlgValue.ToString() });
        }

        public static string DlgGetProperty(Dialog dlg, string dlgPropertyName)
        {
            Type dlgType = typeof(Dialog);
            // The result is cast to string, so a non-string setting throws InvalidCastException,
            // while a null result comes back as null.
            return (string)dlgType.InvokeMember(dlgPropertyName,
                System.Reflection.BindingFlags.GetProperty |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public, null, dlg, null);
        }
    }
}
