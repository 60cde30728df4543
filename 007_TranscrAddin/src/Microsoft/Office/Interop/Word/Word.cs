/*
 * Hand-written COM interop declarations for part of Word's object model: the window collection, a
 * window, the word collection and the document interface. ComImport with a Guid lets a Word object
 * received at runtime be cast to these interfaces. Each DispId must equal Word's dispatch
 * identifier for that member, or the call reaches a different member or fails. Optional parameters
 * are declared as ref object VARIANTs. To omit one, pass a variable holding Type.Missing.
 */
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A COM type matched to Word's own by this GUID, so Word's objects can be cast to it. Changing
    /// the GUID breaks that match.
    /// </summary>
    [Guid("00020961-0000-0000-C000-000000000046")]
    [ComImport]
    public interface Windows : IEnumerable
    {
        /// <summary>
        /// The count of windows in this collection. Valid indexes for the indexer below run from 1
        /// to Count, so Count 3 allows indexes 1, 2 and 3.
        /// </summary>
        [DispId(2)]
        int Count { [DispId(2)] get; }
        /// <summary>
        /// Index is passed as a VARIANT: an int or a string. Word collections count from 1.
        /// </summary>
        [DispId(0)]
        Microsoft.Office.Interop.Word.Window this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// DispId 0 is the COM default member. DefaultMember("Caption") names that same property for
    /// late-bound .NET callers, so a window's default value is its caption.
    /// </summary>
    [DefaultMember("Caption")]
    [Guid("00020962-0000-0000-C000-000000000046")]
    [ComImport]
    public interface Window
    {
        [DispId(2)]
        Microsoft.Office.Interop.Word.Document Document { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        Microsoft.Office.Interop.Word.Selection Selection { [DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Caption is settable, so writing it changes the title shown for this window.
        /// </summary>
        [DispId(0)]
        string Caption { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] set; }
        [DispId(11)]
        Microsoft.Office.Interop.Word.WdWindowState WindowState { [DispId(11)] get; [DispId(11)] set; }
        [DispId(14)]
        Microsoft.Office.Interop.Word.View View { [DispId(14)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(100)]
        void Activate();
        [DispId(109)]
        void SetFocus();
        /// <summary>
        /// obj is marshalled as IDispatch, so it must be a COM object such as a Range. Start is
        /// optional and may be Type.Missing.
        /// </summary>
        [DispId(111)]
        void ScrollIntoView([In, MarshalAs(UnmanagedType.IDispatch)] object obj, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Start);
    }

    /// <summary>
    /// Only Count is declared here; the words themselves are reached by enumeration through
    /// IEnumerable.
    /// </summary>
    [Guid("0002095C-0000-0000-C000-000000000046"), DefaultMember("Item"), ComImport]
    public interface Words : IEnumerable
    {
        [DispId(2)]
        int Count { [DispId(2)] get; }
    }

    /// <summary>
    /// Name carries DispId 0, the default member, matching the DefaultMember("Name") attribute.
    /// </summary>
    [DefaultMember("Name")]
    [Guid("0002096B-0000-0000-C000-000000000046")]
    [ComImport]
    public interface _Document
    {
        [DispId(0)]
        string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Both property collections are typed as plain object marshalled as IDispatch, so reaching
        /// their items needs late binding or a cast.
        /// </summary>
        [DispId(1000)]
        object BuiltInDocumentProperties { [DispId(1000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(2)]
        object CustomDocumentProperties { [DispId(2)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(4)]
        Microsoft.Office.Interop.Word.Bookmarks Bookmarks { [DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(17)]
        Microsoft.Office.Interop.Word.Words Words { [DispId(17)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(19)]
        Microsoft.Office.Interop.Word.Characters Characters { [DispId(19)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(34)]
        Microsoft.Office.Interop.Word.Windows Windows { [DispId(34)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Saved is writable. Setting it to true marks the document as having no unsaved changes,
        /// which affects whether closing prompts the user.
        /// </summary>
        [DispId(40)]
        bool Saved { [DispId(40)] get; [DispId(40)] set; }
        [DispId(41)]
        Microsoft.Office.Interop.Word.Range Content { [DispId(41)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(42)]
        Microsoft.Office.Interop.Word.Window ActiveWindow { [DispId(42)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(57)]
        Microsoft.Office.Core.CommandBars CommandBars { [DispId(57)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(60)]
        Microsoft.Office.Interop.Word.WdProtectionType ProtectionType { [DispId(60)] get; }
        
        /// <summary>
        /// These two SpecialName methods share DispId 67 and form the get and put halves of one
        /// AttachedTemplate property, declared as explicit methods. The value travels as a VARIANT
        /// in both directions.
        /// </summary>
        [SpecialName]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(67)]
        object get_AttachedTemplate();
        /// <summary>
        /// The setter takes the value by reference, so the caller must pass a variable, not a
        /// literal.
        /// </summary>
        [SpecialName]
        [DispId(67)]
        void set_AttachedTemplate([In, MarshalAs(UnmanagedType.Struct)] ref object prop);
        
        /// <summary>
        /// All three arguments are optional VARIANTs passed by reference. Pass Type.Missing
        /// variables to keep Word's defaults.
        /// </summary>
        [DispId(1105)]
        void Close(
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
        [DispId(108)]
        void Save();
        /// <summary>
        /// Start and End are character positions. For example, Start 0 and End 10 select the first
        /// ten characters, and omitting both yields the whole main text.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2000)]
        Microsoft.Office.Interop.Word.Range Range(
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Start,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object End);
        [DispId(113)]
        void Activate();
        [DispId(121)]
        void Unprotect([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Password);
        /// <summary>
        /// Type is required; NoReset, Password, UseIRM and EnforceStyleLock are optional VARIANTs.
        /// The current state can be read back through ProtectionType.
        /// </summary>
        [DispId(467)]
        void Protect(
            [In] Microsoft.Office.Interop.Word.WdProtectionType Type,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object NoReset,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Password,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object UseIRM,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object EnforceStyleLock);
    }
}
