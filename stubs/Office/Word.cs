// Stand-in for the part of the host's word-processor interop (Microsoft.Office.Interop.Word) that
// the add-in calls and that its embedded copy (007_TranscrAddin/src/Microsoft/Office/Interop/Word)
// does not declare. Compiled into TranscrAddin like the embedded types. Only the members the add-in
// calls are here; the host (or stubs/WordHost) implements them.
namespace Microsoft.Office.Interop.Word
{
    using System.Collections;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Core;

    public interface Application
    {
        string Version { get; }
        MsoLanguageID Language { get; }
        bool Visible { get; set; }
        /// <summary>
        /// Word's own Application lets Left, Top, Width and Height be set as well; this stub only
        /// reads them.
        /// </summary>
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Window ActiveWindow { get; }
        CommandBars CommandBars { get; }
        KeyBindings KeyBindings { get; }
        Dialogs Dialogs { get; }
        Template NormalTemplate { get; }
        object CustomizationContext { get; set; }
        int BuildKeyCode(WdKey Arg1, [Optional] ref object Arg2, [Optional] ref object Arg3, [Optional] ref object Arg4);
        float PixelsToPoints(float Pixels, [Optional] ref object fVertical);
        float PointsToPixels(float Points, [Optional] ref object fVertical);
        void Activate();
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    public interface Documents : IEnumerable
    {
        int Count { get; }
    }

    public delegate void DocumentEvents2_CloseEventHandler();

    public interface DocumentEvents2_Event
    {
        event DocumentEvents2_CloseEventHandler Close;
    }

    /// <summary>
    /// ComImport lets callers leave out `ref` on the VARIANT arguments (Range(start, end)).
    /// </summary>
    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document, DocumentEvents2_Event
    {
        /// <summary>The attached template: a Template when read; a template name or path when set.</summary>
        object AttachedTemplate { get; set; }
    }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046")]
    public interface Selection
    {
        int Start { get; set; }
        int End { get; set; }
        string Text { get; set; }
        Range Range { get; }
        Font Font { get; }
        void Collapse([Optional] ref object Direction);
        void InsertAfter(string Text);
        void InsertBefore(string Text);
        void InsertParagraphAfter();
        int MoveEnd([Optional] ref object Unit, [Optional] ref object Count);
        void TypeParagraph();
        void TypeText(string Text);
    }

    public interface Range
    {
        /// <summary>
        /// Word's Range lets Start and End be set as well; this stub only reads them.
        /// </summary>
        int Start { get; }
        int End { get; }
        void Select();
    }

    public interface Characters
    {
        int Count { get; }
    }

    public interface Font
    {
        int Bold { get; set; }
        float Size { get; set; }
        WdColor Color { get; set; }
    }

    public interface View
    {
        bool ShowBookmarks { get; set; }
    }

    public interface Bookmarks : IEnumerable
    {
        int Count { get; }
        WdBookmarkSortBy DefaultSorting { get; set; }
        bool Exists(string Name);
        Bookmark Add(string Name, [Optional] ref object Range);
    }

    public interface Bookmark
    {
        string Name { get; }
        int Start { get; set; }
        int End { get; set; }
        void Delete();
    }

    public interface Template
    {
        string Name { get; }
        bool Saved { get; set; }
        void Save();
    }

    public interface KeyBindings
    {
        KeyBinding Key(int KeyCode, [Optional] ref object KeyCode2);
        KeyBinding Add(WdKeyCategory KeyCategory, string Command, int KeyCode, [Optional] ref object KeyCode2, [Optional] ref object CommandParameter);
    }

    public interface KeyBinding
    {
        string KeyString { get; }
        string Command { get; }
        void Disable();
    }

    public interface Dialogs
    {
        Dialog this[WdWordDialog Type] { get; }
    }

    public interface Dialog
    {
        /// <summary>The file name a file dialog proposes; the add-in sets it late-bound by name.</summary>
        string Name { get; set; }
        int Show([Optional] ref object TimeOut);
    }

    public enum WdKey
    {
        wdKeyShift = 256,
        wdKeyControl = 512,
        wdKeyAlt = 1024,
    }

    public enum WdKeyCategory
    {
        wdKeyCategoryCommand = 1,
    }

    /// <summary>
    /// Word also allows only revisions, only comments or only form fields, 0 to 2; those values are
    /// not declared here.
    /// </summary>
    public enum WdProtectionType
    {
        wdNoProtection = -1,
        wdAllowOnlyReading = 3,
    }

    /// <summary>
    /// Word also has wdWindowStateMaximize, 1, which is not declared here.
    /// </summary>
    public enum WdWindowState
    {
        wdWindowStateNormal = 0,
        wdWindowStateMinimize = 2,
    }

    /// <summary>
    /// Word also sorts by name, wdSortByName, 0, which is not declared here.
    /// </summary>
    public enum WdBookmarkSortBy
    {
        wdSortByLocation = 1,
    }

    public enum WdWordDialog
    {
        wdDialogFileSaveAs = 84,
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1,
    }

    public enum WdUnits
    {
        wdCharacter = 1,
    }

    public enum WdColor
    {
        wdColorBlack = 0,
        wdColorBlueGray = 10053222,
    }
}
