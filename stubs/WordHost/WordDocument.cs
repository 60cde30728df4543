// Part of the word-processor stand-in (stubs/WordHost): an in-memory document that implements the
// host's interop interfaces the add-in uses (stubs/Office). The text is one string; bookmarks, the
// selection and the custom properties follow edits as in the host: text inserted where a bookmark
// starts goes after it, a replaced span takes its bookmarks to its start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

namespace WordHost
{
    public class WordDocument : Document
    {
        private readonly StringBuilder _text = new StringBuilder();
        private DocumentEvents2_CloseEventHandler _close;

        public WordDocument(string name, string text = "")
        {
            Name = name;
            _text.Append(text);
            Saved = true;
            Bookmarks = new WordBookmarks(this);
            CustomDocumentProperties = new DocumentProperties();
            BuiltInDocumentProperties = new DocumentProperties();
            ActiveWindow = new WordWindow(this);
            ProtectionType = WdProtectionType.wdNoProtection;
        }

        public string Text => _text.ToString();
        public string Name { get; internal set; }
        public object BuiltInDocumentProperties { get; }
        public object CustomDocumentProperties { get; }
        public Bookmarks Bookmarks { get; }
        /// <summary>
        /// Words are counted as runs of non-whitespace, unlike Word, whose Words collection also
        /// counts punctuation marks and paragraph marks as words.
        /// </summary>
        public Words Words => new WordCount(Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length);
        public Characters Characters => new WordCount(_text.Length);
        public Windows Windows => new WordWindows(ActiveWindow);
        public bool Saved { get; set; }
        public Range Content => new WordRange(this, 0, _text.Length);
        public Window ActiveWindow { get; }
        public CommandBars CommandBars { get; set; }
        public WdProtectionType ProtectionType { get; private set; }

        /// <summary>The template: set by name or path, read as a Template named by its file.</summary>
        public object AttachedTemplate
        {
            get => _attachedTemplate;
            set => _attachedTemplate = value as Template ?? new WordTemplate(Path.GetFileName(value.ToString().Replace('\\', '/')));
        }
        private Template _attachedTemplate = new WordTemplate("Normal.dotm");

        object _Document.get_AttachedTemplate() => AttachedTemplate;
        void _Document.set_AttachedTemplate(ref object prop) => AttachedTemplate = prop;

        event DocumentEvents2_CloseEventHandler DocumentEvents2_Event.Close
        {
            add => _close += value;
            remove => _close -= value;
        }

        /// <summary>
        /// Only raises the Close event and ignores its arguments, unlike Word, which also saves or
        /// discards changes as SaveChanges says and removes the document from Documents.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            _close?.Invoke();
        }

        /// <summary>
        /// Only marks the document saved and writes no file, unlike Word's Save.
        /// </summary>
        public void Save() => Saved = true;

        public Range Range(ref object Start, ref object End)
        {
            int start = Start is int s ? s : 0;
            int end = End is int e ? e : _text.Length;
            return new WordRange(this, start, end);
        }

        /// <summary>
        /// Does nothing, unlike Word's Document.Activate, which makes this the active document;
        /// WordApplication.Activate does that here.
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// The password is ignored, so Unprotect always succeeds; Word refuses a wrong password for
        /// a document protected with one.
        /// </summary>
        public void Unprotect(ref object Password) => ProtectionType = WdProtectionType.wdNoProtection;

        public void Protect(WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock)
            => ProtectionType = Type;

        public int Length => _text.Length;

        public string GetText(int start, int end) => _text.ToString(start, end - start);

        /// <summary>
        /// Replaces [start, end) with text; every tracked position moves with the edit.
        /// </summary>
        internal void Replace(int start, int end, string text)
        {
            // Only read-only protection blocks edits here; in Word the other protection types,
            // such as comments only, also stop ordinary editing.
            if (ProtectionType == WdProtectionType.wdAllowOnlyReading)
                throw new InvalidOperationException("This method or property is not available because the document is locked for editing.");
            _text.Remove(start, end - start).Insert(start, text);
            Saved = false;
            int shift = text.Length - (end - start);
            Func<int, int> move = pos => pos <= start ? pos : pos >= end ? pos + shift : start;
            ((WordBookmarks)Bookmarks).Move(move);
            ((WordSelection)ActiveWindow.Selection).Move(move);
        }

        internal int Clamp(int pos) => Math.Max(0, Math.Min(pos, _text.Length));
    }

    public class WordRange : Range
    {
        private readonly WordDocument _document;

        public WordRange(WordDocument document, int start, int end)
        {
            _document = document;
            Start = document.Clamp(start);
            End = Math.Max(Start, document.Clamp(end));
        }

        public int Start { get; }
        public int End { get; }

        public void Select()
        {
            var selection = _document.ActiveWindow.Selection;
            selection.Start = Start;
            selection.End = End;
        }
    }

    public class WordSelection : Selection
    {
        private readonly WordDocument _document;
        private int _start, _end;

        public WordSelection(WordDocument document)
        {
            _document = document;
            Font = new WordFont();
        }

        /// <summary>Moving the start past the end moves the end too, and the other way round.</summary>
        public int Start
        {
            get => _start;
            set { _start = _document.Clamp(value); _end = Math.Max(_start, _end); }
        }

        public int End
        {
            get => _end;
            set { _end = _document.Clamp(value); _start = Math.Min(_start, _end); }
        }

        /// <summary>Setting the text replaces the selection and selects the new text.</summary>
        public string Text
        {
            get => _document.GetText(_start, _end);
            set
            {
                int start = _start;
                _document.Replace(_start, _end, value);
                _start = start;
                _end = start + value.Length;
            }
        }

        public Range Range => new WordRange(_document, _start, _end);
        public Font Font { get; }

        public void Collapse(ref object Direction)
        {
            if (Direction is WdCollapseDirection direction && direction == WdCollapseDirection.wdCollapseEnd)
                _start = _end;
            else
                _end = _start;
        }

        public void InsertAfter(string Text)
        {
            int start = _start, end = _end;
            _document.Replace(end, end, Text);
            _start = start;
            _end = end + Text.Length;
        }

        public void InsertBefore(string Text)
        {
            int start = _start, end = _end;
            _document.Replace(start, start, Text);
            _start = start;
            _end = end + Text.Length;
        }

        public void InsertParagraphAfter() => InsertAfter("\r");

        /// <summary>
        /// Unit is ignored and Count moves the end by characters, unlike Word, which moves by the
        /// given unit, such as a word or a paragraph.
        /// </summary>
        public int MoveEnd(ref object Unit, ref object Count)
        {
            int old = _end;
            End = _end + (Count is int count ? count : 1);
            return _end - old;
        }

        public void TypeParagraph() => TypeText("\r");

        public void TypeText(string Text)
        {
            Text = Text ?? "";
            this.Text = Text;
            _start = _end;
        }

        internal void Move(Func<int, int> move)
        {
            _start = move(_start);
            _end = move(_end);
        }
    }

    public class WordFont : Font
    {
        public int Bold { get; set; }
        public float Size { get; set; } = 12;
        public WdColor Color { get; set; }
    }

    public class WordBookmarks : Bookmarks
    {
        private readonly WordDocument _document;
        private readonly List<WordBookmark> _bookmarks = new List<WordBookmark>();

        public WordBookmarks(WordDocument document)
        {
            _document = document;
        }

        public int Count => _bookmarks.Count;
        public WdBookmarkSortBy DefaultSorting { get; set; }

        public bool Exists(string Name) => _bookmarks.Any(b => b.Name == Name);

        /// <summary>Adding an existing name moves that bookmark to the range.</summary>
        public Bookmark Add(string Name, ref object Range)
        {
            var range = (Range)Range;
            _bookmarks.RemoveAll(b => b.Name == Name);
            var bookmark = new WordBookmark(this, Name, range.Start, range.End);
            _bookmarks.Add(bookmark);
            return bookmark;
        }

        /// <summary>By location or by name, as DefaultSorting says.</summary>
        public IEnumerator GetEnumerator()
        {
            var sorted = DefaultSorting == WdBookmarkSortBy.wdSortByLocation
                ? _bookmarks.OrderBy(b => b.Start).ThenBy(b => b.Name, StringComparer.Ordinal)
                : _bookmarks.OrderBy(b => b.Name, StringComparer.Ordinal);
            return sorted.ToList().GetEnumerator();
        }

        internal void Remove(WordBookmark bookmark) => _bookmarks.Remove(bookmark);

        internal void Move(Func<int, int> move)
        {
            foreach (var bookmark in _bookmarks)
                bookmark.Move(move);
        }

        internal int Clamp(int pos) => _document.Clamp(pos);
    }

    public class WordBookmark : Bookmark
    {
        private readonly WordBookmarks _owner;
        private int _start, _end;
        private bool _deleted;

        public WordBookmark(WordBookmarks owner, string name, int start, int end)
        {
            _owner = owner;
            Name = name;
            _start = start;
            _end = end;
        }

        public string Name { get; }

        /// <summary>A deleted bookmark throws when used, as in the host.</summary>
        public int Start
        {
            get { CheckDeleted(); return _start; }
            set { CheckDeleted(); _start = _owner.Clamp(value); _end = Math.Max(_start, _end); }
        }

        public int End
        {
            get { CheckDeleted(); return _end; }
            set { CheckDeleted(); _end = _owner.Clamp(value); _start = Math.Min(_start, _end); }
        }

        public void Delete()
        {
            CheckDeleted();
            _deleted = true;
            _owner.Remove(this);
        }

        internal void Move(Func<int, int> move)
        {
            _start = move(_start);
            _end = move(_end);
        }

        private void CheckDeleted()
        {
            if (_deleted)
                throw new InvalidOperationException("The object has been deleted.");
        }
    }

    public class WordWindow : Window
    {
        public WordWindow(WordDocument document)
        {
            Document = document;
            Selection = new WordSelection(document);
            View = new WordView();
        }

        public Document Document { get; }
        public Selection Selection { get; }
        /// <summary>
        /// Setting the caption is ignored; Word shows the new caption.
        /// </summary>
        public string Caption { get => Document.Name; set { } }
        public WdWindowState WindowState { get; set; }
        public View View { get; }

        /// <summary>
        /// Does nothing, unlike Word, which brings this window to the front.
        /// </summary>
        public void Activate()
        {
        }

        public void SetFocus()
        {
        }

        /// <summary>
        /// Does nothing: no window scrolls, unlike Word.
        /// </summary>
        public void ScrollIntoView(object obj, ref object Start)
        {
        }
    }

    public class WordWindows : Windows
    {
        private readonly Window[] _windows;

        public WordWindows(params Window[] windows)
        {
            _windows = windows;
        }

        public int Count => _windows.Length;
        public Window this[object Index] => _windows[(int)Index - 1];
        public IEnumerator GetEnumerator() => _windows.GetEnumerator();
    }

    public class WordView : View
    {
        public bool ShowBookmarks { get; set; }
    }

    public class WordTemplate : Template
    {
        public WordTemplate(string name)
        {
            Name = name;
            Saved = true;
        }

        public string Name { get; }
        public bool Saved { get; set; }
        public void Save() => Saved = true;
    }

    /// <summary>Characters and Words, of which the add-in reads only the count.</summary>
    public class WordCount : Characters, Words
    {
        public WordCount(int count)
        {
            Count = count;
        }

        public int Count { get; }
        /// <summary>
        /// Enumerates nothing, unlike Word's Characters and Words, which yield one Range per item.
        /// </summary>
        public IEnumerator GetEnumerator() => Enumerable.Empty<object>().GetEnumerator();
    }
}
