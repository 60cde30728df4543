/*
 * Declares managed views of Office command bar and ribbon COM types so the add-in can call them
 * through COM interop. The ComImport interfaces bind to existing Office COM objects by their
 * GUIDs, and the enums supply the integer codes those objects take and return. A CommandBar
 * exposes its Controls collection, whose Add creates CommandBarControl objects and whose
 * enumerator yields them. CommandBarPopup extends a control with its own nested Controls, so menus
 * can be built as a tree. The ribbon interfaces work the other way round: Office asks an
 * IRibbonExtensibility object for its UI markup, passes IRibbonControl to callbacks, and hands
 * back an IRibbonUI that refreshes or switches the ribbon.
 */
namespace Microsoft.Office.Core
{
    using Accessibility;

    #region comimport interface CommandBar

    /// <summary>
    /// ComImport with a Guid makes the runtime treat this as an existing COM interface identified
    /// by that IID rather than a managed one. In a ComImport interface the declaration order of
    /// members sets the vtable slots that early-bound calls use, so members must not be reordered
    /// or inserted.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C0304-0000-0000-C000-000000000046")]
    public interface CommandBar : _IMsoOleAccDispObj, IAccessible
    {
        /// <summary>
        /// DispId pins the dispatch ID used when the member is reached through IDispatch, and every
        /// property here repeats the same ID on its accessors. MarshalAs Interface returns the
        /// collection as a COM interface pointer wrapped in a runtime callable wrapper.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        CommandBarControls Controls
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Delete takes no arguments on a command bar, unlike the Delete on CommandBarPopup, which
        /// accepts an optional Temporary variant.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874884)]
        void Delete();
        
        /// <summary>
        /// Each search criterion travels as a VARIANT (UnmanagedType.Struct) and is marked
        /// Optional, so a caller omits one by passing Type.Missing. An enum such as MsoControlType
        /// is boxed into the variant when passed as Type.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874887)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        CommandBarControl FindControl(
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.OptionalAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Type, 
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.OptionalAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Id, 
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.OptionalAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Tag, 
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.OptionalAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Visible, 
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.OptionalAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Recursive);
        
        /// <summary>
        /// Name crosses the boundary as a BSTR in both directions; the setter's In attribute means
        /// the string is only copied from caller to Office.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874894)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Name
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874894)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874894)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Protection is carried as the integer value of MsoBarProtection, so several protection
        /// flags can be combined in one assignment.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874903)]
        MsoBarProtection Protection
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874903)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874903)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// Visible maps a managed bool onto the COM property through one shared dispatch ID for
        /// getter and setter.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874910)]
        bool Visible
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874910)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874910)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }

    #endregion
    #region comimport interface CommandBarControl

    /// <summary>
    /// Only Caption is declared on the base control interface; nested Controls and the other popup
    /// members come from CommandBarPopup, which a control is cast to through QueryInterface.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C0308-0000-0000-C000-000000000046")]
    public interface CommandBarControl : _IMsoOleAccDispObj, IAccessible
    {
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Caption
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }

    #endregion
    #region comimport interface CommandBarControls

    /// <summary>
    /// DefaultMember names Item as the default member that late-bound and reflection-based callers
    /// use. Implementing IEnumerable lets managed code run foreach over the controls.
    /// </summary>
    [global::System.Reflection.DefaultMemberAttribute("Item")]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C0306-0000-0000-C000-000000000046")]
    public interface CommandBarControls : _IMsoDispObj, global::System.Collections.IEnumerable
    {
        /// <summary>
        /// All five arguments are optional VARIANTs, so Type.Missing may be passed for any of them.
        /// The new control is returned as a CommandBarControl interface and belongs to this
        /// collection.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610809344)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        CommandBarControl Add(
                        [global::System.Runtime.InteropServices.InAttribute()]
                        [global::System.Runtime.InteropServices.OptionalAttribute()]
                        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Type, 
                        [global::System.Runtime.InteropServices.InAttribute()]
                        [global::System.Runtime.InteropServices.OptionalAttribute()]
                        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Id, 
                        [global::System.Runtime.InteropServices.InAttribute()]
                        [global::System.Runtime.InteropServices.OptionalAttribute()]
                        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Parameter, 
                        [global::System.Runtime.InteropServices.InAttribute()]
                        [global::System.Runtime.InteropServices.OptionalAttribute()]
                        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Before, 
                        [global::System.Runtime.InteropServices.InAttribute()]
                        [global::System.Runtime.InteropServices.OptionalAttribute()]
                        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Temporary);
        
        /// <summary>
        /// Count is read-only and reflects the collection at the moment it is read through COM.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610809345)]
        int Count
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610809345)]
            get;
        }
        
        /// <summary>
        /// Dispatch ID -4 is the standard COM DISPID_NEWENUM. The custom marshaler turns the
        /// IEnumVARIANT that Office returns into a managed IEnumerator. Its type name is split
        /// across two literals that the compiler joins, and it must stay an exact
        /// assembly-qualified name, or marshaling fails when the call is made.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshale" +
            "rs, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new global::System.Collections.IEnumerator GetEnumerator();
    }

    #endregion
    #region comimport interface CommandBarPopup

    /// <summary>
    /// Members are redeclared with new so that they carry this interface's own dispatch IDs. C#
    /// callers holding a CommandBarPopup bind to these versions, while callers holding a
    /// CommandBarControl bind to the base Caption.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C030A-0000-0000-C000-000000000046")]
    public interface CommandBarPopup : CommandBarControl, _IMsoOleAccDispObj, IAccessible
    {
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string Caption
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874883)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Temporary is an optional VARIANT, so Delete(Type.Missing) is a valid call.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874887)]
        new void Delete(
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.OptionalAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Temporary);
        
        /// <summary>
        /// DescriptionText is read and written as a BSTR, like every string property in these
        /// interfaces.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874888)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string DescriptionText
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874888)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874888)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Enabled is a plain bool property with one dispatch ID shared by its accessors.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874890)]
        bool Enabled
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874890)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874890)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// TooltipText is marshaled as a BSTR in both directions.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874917)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string TooltipText
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874917)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874917)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// This Visible uses a different dispatch ID from CommandBar.Visible, so the two must not
        /// be confused when editing IDs.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610874921)]
        new bool Visible
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874921)]
            get;
            
            [global::System.Runtime.InteropServices.DispIdAttribute(1610874921)]
            [param: global::System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The popup's own Controls returns the nested collection, so calling Add on it creates
        /// items inside this popup rather than on the bar.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1610940417)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        CommandBarControls Controls
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1610940417)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }

    #endregion
    #region comimport interface IRibbonControl

    /// <summary>
    /// Office passes objects of this interface to ribbon callbacks. Id is the control's id from the
    /// ribbon markup, and Context is returned as a raw IDispatch, so callers must cast it to the
    /// concrete host type they expect.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Id
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object Context
        {
            [global::System.Runtime.InteropServices.DispIdAttribute(2)]
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
    }

    #endregion
    #region comimport interface IRibbonExtensibility

    /// <summary>
    /// An object implementing this interface lets Office call GetCustomUI with a ribbon ID and
    /// receive the ribbon markup back as a BSTR.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetCustomUI(
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string RibbonID);
    }

    #endregion
    #region comimport interface IRibbonUI

    /// <summary>
    /// Invalidate makes Office query the custom ribbon's callbacks again, and ActivateTab switches
    /// to the tab whose control id is passed as a BSTR.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        void Invalidate();
        
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        void ActivateTab(
                    [global::System.Runtime.InteropServices.InAttribute()]
                    [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string ControlID);
    }

    #endregion
    #region enum Microsoft.Office.Core.MsoBarProtection

    /// <summary>
    /// Values must stay identical to the Office type's.
    /// </summary>
    public enum MsoBarProtection
    {
        
        /// <summary>
        /// Apart from zero, each value is a distinct power of two, so values can be OR-ed:
        /// msoBarNoResize | msoBarNoMove gives 6, and msoBarNoProtection clears them all.
        /// </summary>
        msoBarNoProtection = 0,
        
        msoBarNoCustomize = 1,
        
        msoBarNoResize = 2,
        
        msoBarNoMove = 4,
        
        msoBarNoChangeVisible = 8,
        
        msoBarNoChangeDock = 16,
        
        msoBarNoVerticalDock = 32,
        
        msoBarNoHorizontalDock = 64,
    }

    #endregion
    #region enum Microsoft.Office.Core.MsoButtonState

    /// <summary>
    /// msoButtonDown is -1 rather than 1, so code must compare states against the named members and
    /// not treat "down" as a positive number.
    /// </summary>
    public enum MsoButtonState
    {
        
        msoButtonUp = 0,
        
        msoButtonDown = -1,
        
        msoButtonMixed = 2,
    }

    #endregion
    #region enum Microsoft.Office.Core.MsoButtonStyle

    /// <summary>
    /// The values are not contiguous: msoButtonIconAndCaption (3) equals msoButtonIcon (1) |
    /// msoButtonCaption (2), and the larger styles are other bit combinations. A style must
    /// therefore be matched by exact value rather than by range.
    /// </summary>
    public enum MsoButtonStyle
    {
       
        msoButtonAutomatic = 0,
        
        msoButtonIcon = 1,
        
        msoButtonCaption = 2,
        
        msoButtonIconAndCaption = 3,
        
        msoButtonIconAndWrapCaption = 7,
        
        msoButtonIconAndCaptionBelow = 11,
        
        msoButtonWrapCaption = 14,
        
        msoButtonIconAndWrapCaptionBelow = 15,
    }

    #endregion
    #region enum Microsoft.Office.Core.MsoControlType

    /// <summary>
    /// The values run contiguously from 0 to 26; one of them is passed, boxed, as the Type variant
    /// of CommandBarControls.Add or CommandBar.FindControl.
    /// </summary>
    public enum MsoControlType
    {
        
        msoControlCustom = 0,
        
        msoControlButton = 1,
        
        msoControlEdit = 2,
        
        msoControlDropdown = 3,
        
        msoControlComboBox = 4,
        
        msoControlButtonDropdown = 5,
        
        msoControlSplitDropdown = 6,
        
        msoControlOCXDropdown = 7,
        
        msoControlGenericDropdown = 8,
        
        msoControlGraphicDropdown = 9,
        
        msoControlPopup = 10,
        
        msoControlGraphicPopup = 11,
        
        msoControlButtonPopup = 12,
        
        msoControlSplitButtonPopup = 13,
        
        msoControlSplitButtonMRUPopup = 14,
        
        msoControlLabel = 15,
        
        msoControlExpandingGrid = 16,
        
        msoControlSplitExpandingGrid = 17,
        
        msoControlGrid = 18,
        
        msoControlGauge = 19,
        
        msoControlGraphicCombo = 20,
        
        msoControlPane = 21,
        
        msoControlActiveX = 22,
        
        msoControlSpinner = 23,
        
        msoControlLabelEx = 24,
        
        msoControlWorkPane = 25,
        
        msoControlAutoCompleteCombo = 26,
    }

    #endregion
    #region enum Microsoft.Office.Core.MsoDocProperties

    /// <summary>
    /// Numbering starts at 1, so default(MsoDocProperties), which is 0, matches no named member,
    /// and an unset field of this type holds no valid property type.
    /// </summary>
    public enum MsoDocProperties
    {
        
        msoPropertyTypeNumber = 1,
        
        msoPropertyTypeBoolean = 2,
        
        msoPropertyTypeDate = 3,
        
        msoPropertyTypeString = 4,
        
        msoPropertyTypeFloat = 5,
    }
    #endregion
}
