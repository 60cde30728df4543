/*
 * Reads, writes, adds and deletes a Word document's built-in and custom properties through
 * late-bound InvokeMember calls on the Office DocumentProperties collections. GetProperty is the
 * shared lookup: it returns null when the name cannot be resolved. The public getters turn that
 * null, or any error, into "" or -1. The setters use it to decide whether to assign through the
 * collection's Item or, for custom properties only, create the entry with Add. Errors are logged
 * through TranscriberLogic and not rethrown, so callers never see exceptions from these methods.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using TranscrAddin.Logic;

namespace TranscrAddin
{

    [ComVisible(false)]
    class DocPropMethods
    {
        #region Built in document properties

        /// <summary>
        /// Returns a built in Document property according to the property_name;
        /// </summary>
        /// <param name="oDoc">the document</param>
        /// <param name="strIndex">property name</param>
        internal static string GetBuiltInProperty(_Document oDoc, string strIndex)
        {
            // Yields "" when the name is missing or the value cannot be read; a missing name is
            // not reported as an error.
            return GetPropertyValue(oDoc.BuiltInDocumentProperties, strIndex);

        }      

        /// <summary>
        /// Get Custom Document property
        /// </summary>
        /// <param name="oDoc">document</param>
        /// <param name="strIndex">propetry name</param>
        /// <returns>string value</returns>
        internal static string GetCustomProperty(_Document oDoc, string strIndex)
        {
            return GetPropertyValue(oDoc.CustomDocumentProperties, strIndex);
        }

        internal static int GetCustomIntProperty(_Document oDoc, string strIndex)
        {
            // -1 is the result both for a missing property and for a stored value that is not an
            // int.
            return GetIntPropertyValue(oDoc.CustomDocumentProperties, strIndex);
        }

        /// <summary>
        /// Sets a Built In Document property according to the property_name;
        /// </summary>
        /// <param name="oDoc">document reference</param>
        /// <param name="strIndex">property name</param>
        /// <param name="strValue">value to set</param>
        internal static void SetBuiltInProperty(_Document oDoc, string strIndex, string strValue)
        {

            try
            {
                // Built-in properties cannot be created, so an unknown name is logged as an error
                // and nothing is written.
                if (GetProperty(oDoc.BuiltInDocumentProperties, strIndex) == null) 
                { 
                    TranscriberLogic.Error("BuiltInDocumentProperty " + strIndex + " doesn't exist!", "SetBuiltInProperty");
                    return;
                }
                object oDocProperties = oDoc.BuiltInDocumentProperties;
                SetPropertyValue(oDocProperties, strIndex, strValue);
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " SetBuiltInProperty(" + strIndex + ", " + strIndex + ") error", ex.Source);
            }

        }

        /// <summary>
        /// Adds and optionally sets a custom property
        /// If the property already exists, then only the value is changed
        /// </summary>
        /// <param name="oDoc">document reference</param>
        /// <param name="strIndex">the property name</param>
        /// <param name="strValue">the value</param>
        internal static void SetCustomProperty(_Document oDoc, string strIndex, string strValue)
        {
            try
            {
                object oDocProperties = oDoc.CustomDocumentProperties;
                object prop = GetProperty(oDocProperties, strIndex);
                // A missing custom property is created as a string-typed entry; an existing one is
                // overwritten in place through Item.
                if (prop == null)
                {
                    TranscriberLogic.Logger.Warn("CustomDocumentProperty " + strIndex + " doesn't exist!");
                    AddCustomProperty(oDocProperties, strIndex, strValue);
                }
                else SetPropertyValue(oDocProperties, strIndex, strValue);
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " SetCustomProperty(" + strIndex + ", " + strIndex + ") error", ex.Source);
            }
        }
        
        internal static void SetCustomIntProperty(_Document oDoc, string strIndex, int nValue)
        {
            try
            {
                object oDocProperties = oDoc.CustomDocumentProperties;
                object prop = GetProperty(oDocProperties, strIndex);
                // Same add-or-update flow as SetCustomProperty, but new entries are created
                // number-typed and the value is passed as an int.
                if (prop == null)
                { 
                    AddCustomIntProperty(oDocProperties, strIndex, nValue);
                }
                else SetIntPropertyValue(oDocProperties, strIndex, nValue);
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " SetCustomProperty error " + strIndex, ex.Source);
            }
        }

        /// <summary>
        /// Remove Custom Doc Property
        /// </summary>
        /// <param name="oDoc">document ref</param>
        /// <param name="strIndex">property name</param>
        internal static void RemoveCustomProperty(_Document oDoc, string strIndex)
        {
            try
            {
                
                object oDocProperties = oDoc.CustomDocumentProperties;
                oDocProperties.GetType();
                object prop = GetProperty(oDocProperties, strIndex);
                // A missing name returns silently, skipping the Info log below. After a caught
                // exception, the Info log still runs.
                if (prop == null) return;                 
                Type pType = prop.GetType();
                // Delete is called on the property object itself, which removes it from the
                // document's custom collection.
                pType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, prop, null);
            }
            catch (Exception ex)
            { 
                TranscriberLogic.Error(ex.Message + " RemoveCustomProperty error " + strIndex, ex.Source);
            }
            TranscriberLogic.Logger.Info("RemoveCustomProperty " + strIndex);
        }

        /// <summary>
        /// Returns the document property object
        /// </summary>
        /// <param name="oProperties">document properties</param>
        /// <param name="strIndex">property name</param>
        /// <returns>property object</returns>
        private static object GetProperty(object oProperties, string strIndex)
        {
            try
            {
                Type oProps = oProperties.GetType();
                // Item is resolved by name on the COM collection. An unknown name makes the call
                // throw, and that is turned into a warning and a null return.
                object oItems = oProps.InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, oProperties, 
                    new object[] { strIndex });
                return oItems;
            }
            catch (Exception ex)
            {
                TranscriberLogic.Logger.Warn(ex.Message + " - GetProperty error (" + strIndex + ") " + ex.Source);
            }
            return null;
        }
        /// <summary>
        /// Get a document property value
        /// </summary>
        /// <param name="oProperties">document properties</param>
        /// <param name="strIndex">property name</param>
        /// <returns>value of the property</returns>
        private static string GetPropertyValue(object oProperties, string strIndex)
        {
            try
            {
                Type oProps = oProperties.GetType();
                object oItems = GetProperty(oProperties, strIndex);                    
                // A missing property gives "". A null Value throws at ToString, which the catch
                // also turns into "".
                if (oItems == null) return "";
                Type oPropType = oItems.GetType();
                string oValue = oPropType.InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, oItems, null).ToString();
                return oValue;
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " GetPropertyValue error " + strIndex , ex.Source);
            }
            return "";
        }
        private static int GetIntPropertyValue(object oProperties, string strIndex)
        {
            try
            {
                Type oProps = oProperties.GetType();
                object oItems = GetProperty(oProperties, strIndex);
                if (oItems == null) return -1;
                Type oPropType = oItems.GetType();
                // The unboxing cast needs the COM value to be an Int32; anything else throws, is
                // logged as an error, and yields -1.
                int oValue = (int)(oPropType.InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, oItems, null));
                return oValue;
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " GetIntPropertyValue error" + strIndex, ex.Source);
            }
            return -1;
        }
        /// <summary>
        /// Set document property value 
        /// </summary>
        /// <param name="oProperties">document properties</param>
        /// <param name="strIndex">property name</param>
        /// <param name="strValue">value</param>
        private static void SetPropertyValue(object oProperties, string strIndex, string strValue)
        {
            Type oProps = oProperties.GetType();
            // Assigns through the indexed Item property with (name, value). Callers check first
            // that the name exists, because this path does not create entries.
            oProps.InvokeMember("Item", System.Reflection.BindingFlags.SetProperty, null, oProperties,
                   new object[] { strIndex, strValue });  
            
        }

        private static void SetIntPropertyValue(object oProperties, string strIndex, int nValue)
        {
            Type oProps = oProperties.GetType();
            oProps.InvokeMember("Item", System.Reflection.BindingFlags.SetProperty, null, oProperties,
                   new object[] { strIndex, nValue });

        }
        /// <summary>
        /// Add a string type document property
        /// </summary>
        /// <param name="oCustomProperties">custom properties</param>
        /// <param name="strIndex">new property name</param>
        /// <param name="strValue">value</param>
        private static void AddCustomProperty(object oCustomProperties, string strIndex, string strValue)
        {
            Type oPropType = oCustomProperties.GetType();
            // Positional arguments for DocumentProperties.Add: name, LinkToContent (false, so the
            // value is stored directly), property type, value.
            object[] aProperty = new object[4];

            aProperty[0] = strIndex;
            aProperty[1] = false;
            aProperty[2] = MsoDocProperties.msoPropertyTypeString;
            aProperty[3] = strValue;

            oPropType.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, oCustomProperties, aProperty);
            TranscriberLogic.Logger.Info("AddCustomProperty " + strIndex + " = " + strValue); 
        }
                /// <summary>
        /// Add a number type document property
        /// </summary>
        /// <param name="oCustomProperties">custom properties</param>
        /// <param name="strIndex">new property name</param>
        /// <param name="nValue">value</param>
        private static void AddCustomIntProperty(object oCustomProperties, string strIndex, int nValue)
        {
            Type oPropType = oCustomProperties.GetType();
            object[] aProperty = new object[4];

            aProperty[0] = strIndex;
            aProperty[1] = false;
            aProperty[2] = MsoDocProperties.msoPropertyTypeNumber;
            aProperty[3] = nValue;

            oPropType.InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, oCustomProperties, aProperty);
            TranscriberLogic.Logger.Info("AddCustomIntProperty " + strIndex + " = " + nValue); 
        }
        #endregion
    }
}
