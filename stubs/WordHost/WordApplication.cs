// Part of the word-processor stand-in (stubs/WordHost): the application object that the add-in is
// connected to — its documents, command bars, key bindings, dialogs and templates — implementing
// the interop interfaces the add-in uses (stubs/Office). Application events go to the sinks advised
// on its connection point, called by the events' dispatch ids as the host calls through IDispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Keys = System.Windows.Forms.Keys;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

#pragma warning disable 618 // UCOMIConnectionPoint*: the interfaces the add-in's event sink asks for

namespace WordHost
{
    public class WordApplication : Application, UCOMIConnectionPointContainer, UCOMIConnectionPoint
    {
        /// <summary>The application events' interface (DWordApplicationEvents9 with the add-in).</summary>
        public static readonly Guid ApplicationEvents = new Guid("000209FE-0000-0000-C000-000000000046");

        private const int DispQuit = 2, DispDocumentChange = 3, DispDocumentOpen = 4, DispDocumentBeforeClose = 6,
            DispDocumentBeforeSave = 8, DispWindowActivate = 10;

        private readonly Dictionary<int, object> _sinks = new Dictionary<int, object>();
        private int _nextCookie = 1;
        private readonly WordDocuments _documents = new WordDocuments();
        private readonly WordCommandBars _commandBars = new WordCommandBars();

        public WordApplication(string version = "16.0", MsoLanguageID language = MsoLanguageID.msoLanguageIDRussian)
        {
            Version = version;
            Language = language;
            Visible = true;
            NormalTemplate = new WordTemplate("Normal.dotm");
            CustomizationContext = NormalTemplate;
            KeyBindings = new WordKeyBindings(this);
            Dialogs = new WordDialogs(this);
        }

        public string Version { get; }
        public MsoLanguageID Language { get; }
        public bool Visible { get; set; }
        public int Left => 0;
        public int Top => 0;
        public int Width => 600;
        public int Height => 450;
        public Documents Documents => _documents;
        public CommandBars CommandBars => _commandBars;
        public KeyBindings KeyBindings { get; }
        public Dialogs Dialogs { get; }
        public Template NormalTemplate { get; }
        /// <summary>The template that key bindings go to.</summary>
        public object CustomizationContext { get; set; }
        public bool HasQuit { get; private set; }

        /// <summary>Throws when no document is open, as the host does.</summary>
        public Document ActiveDocument => _documents.Active ?? throw new COMException("This command is not available because no document is open.");
        public Window ActiveWindow => ActiveDocument.ActiveWindow;

        /// <summary>A key code is the key's code plus its modifiers' (WdKey values).</summary>
        public int BuildKeyCode(WdKey Arg1, ref object Arg2, ref object Arg3, ref object Arg4)
            => new[] { (object)Arg1, Arg2, Arg3, Arg4 }.Where(arg => arg is WdKey || arg is int).Sum(arg => Convert.ToInt32(arg));

        /// <summary>At 96 pixels to the inch, as the screen the host runs on.</summary>
        public float PixelsToPoints(float Pixels, ref object fVertical) => Pixels * 72f / 96f;
        public float PointsToPixels(float Points, ref object fVertical) => Points * 96f / 72f;

        public void Activate()
        {
        }

        /// <summary>The add-in asks the host to end: documents are closed without saving and Quit is raised.</summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (WordDocument document in _documents)
                Remove(document);
            Exit();
        }

        // What the host does for its user.

        /// <summary>Opens a text file as a document (lines become paragraphs), attaching the template when one is named.</summary>
        public WordDocument Open(string path, string template = null)
        {
            var document = new WordDocument(Path.GetFileName(path), File.ReadAllText(path).Replace("\r\n", "\r").Replace('\n', '\r'));
            if (template != null)
                document.AttachedTemplate = template;
            return Open(document);
        }

        /// <summary>Opens a document as it stands (its template and properties kept).</summary>
        public WordDocument Open(WordDocument document) => Show(document, DispDocumentOpen);

        /// <summary>The user saves; with saveAsUI the host would ask for a name. False when a handler cancels.</summary>
        public bool Save(WordDocument document, bool saveAsUI)
        {
            bool cancel = false;
            var args = Raise(DispDocumentBeforeSave, document, saveAsUI, cancel);
            if (args != null && (bool)args[2])
                return false;
            if ((bool)(args?[1] ?? saveAsUI))
                ((WordDialog)Dialogs[WdWordDialog.wdDialogFileSaveAs]).Perform(document);
            else
                document.Save();
            return true;
        }

        /// <summary>The user closes a document; false when a handler cancels.</summary>
        public bool Close(WordDocument document)
        {
            var args = Raise(DispDocumentBeforeClose, document, false);
            if (args != null && (bool)args[1])
                return false;
            Remove(document);
            return true;
        }

        /// <summary>The user switches to another open document.</summary>
        public void Activate(WordDocument document)
        {
            _documents.Activate(document);
            Raise(DispDocumentChange);
            Raise(DispWindowActivate, document, document.ActiveWindow);
        }

        /// <summary>The host ends: Quit is raised once.</summary>
        public void Exit()
        {
            if (HasQuit)
                return;
            HasQuit = true;
            Raise(DispQuit);
        }

        private WordDocument Show(WordDocument document, int dispId)
        {
            document.CommandBars = _commandBars;
            _documents.Add(document);
            Raise(dispId, document);
            if (_documents.Contains(document))
                Activate(document);
            return document;
        }

        private void Remove(WordDocument document)
        {
            object missing = Missing.Value;
            bool wasActive = _documents.Active == document;
            _documents.Remove(document);
            document.Close(ref missing, ref missing, ref missing);
            if (wasActive)
                Raise(DispDocumentChange);
        }

        /// <summary>Calls each advised sink's event method of this dispatch id; returns the arguments as the last sink left them.</summary>
        private object[] Raise(int dispId, params object[] args)
        {
            object[] result = null;
            foreach (var sink in _sinks.Values.ToList())
            {
                var method = sink.GetType().GetInterfaces()
                    .Where(type => type.GUID == ApplicationEvents)
                    .SelectMany(type => type.GetMethods())
                    .FirstOrDefault(m => m.GetCustomAttribute<DispIdAttribute>()?.Value == dispId);
                if (method == null)
                    continue;
                result = (object[])args.Clone();
                method.Invoke(sink, result);
            }
            return result;
        }

        // The connection point of the application events.

        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
        {
            if (riid != ApplicationEvents)
                throw new COMException("No such connection point", unchecked((int)0x80040200));
            ppCP = this;
        }

        public void GetConnectionInterface(out Guid pIID) => pIID = ApplicationEvents;

        public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) => ppCPC = this;

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = _nextCookie++;
            _sinks[pdwCookie] = pUnkSink;
        }

        public void Unadvise(int dwCookie) => _sinks.Remove(dwCookie);

        public void EnumConnections(out UCOMIEnumConnections ppEnum) => throw new NotSupportedException();
    }

    public class WordDocuments : Documents
    {
        private readonly List<WordDocument> _documents = new List<WordDocument>();

        public int Count => _documents.Count;
        public WordDocument Active { get; private set; }

        public IEnumerator GetEnumerator() => _documents.ToList().GetEnumerator();

        internal void Add(WordDocument document) => _documents.Add(document);

        internal bool Contains(WordDocument document) => _documents.Contains(document);

        internal void Activate(WordDocument document) => Active = document;

        internal void Remove(WordDocument document)
        {
            _documents.Remove(document);
            if (Active == document)
                Active = _documents.LastOrDefault();
        }
    }

    /// <summary>Key bindings; each keeps the template it was made in (the customization context).</summary>
    public class WordKeyBindings : KeyBindings, IEnumerable
    {
        private readonly Application _application;
        private readonly List<WordKeyBinding> _bindings = new List<WordKeyBinding>();

        public WordKeyBindings(Application application)
        {
            _application = application;
        }

        /// <summary>The binding of this key code in the customization context, or null.</summary>
        public KeyBinding Key(int KeyCode, ref object KeyCode2)
            => _bindings.FirstOrDefault(b => b.KeyCode == KeyCode && b.Context == _application.CustomizationContext);

        /// <summary>Binds the key to the command in the customization context, replacing its binding there.</summary>
        public KeyBinding Add(WdKeyCategory KeyCategory, string Command, int KeyCode, ref object KeyCode2, ref object CommandParameter)
        {
            var context = _application.CustomizationContext;
            _bindings.RemoveAll(b => b.KeyCode == KeyCode && b.Context == context);
            var binding = new WordKeyBinding(KeyCode, Command, context);
            _bindings.Add(binding);
            return binding;
        }

        public IEnumerator GetEnumerator() => _bindings.ToList().GetEnumerator();
    }

    public class WordKeyBinding : KeyBinding
    {
        public WordKeyBinding(int keyCode, string command, object context)
        {
            KeyCode = keyCode;
            Command = command;
            Context = context;
        }

        public int KeyCode { get; }
        public string Command { get; private set; }
        public object Context { get; }

        /// <summary>"Ctrl+Shift+F5": the modifiers, then the key.</summary>
        public string KeyString
        {
            get
            {
                var parts = new List<string>();
                if ((KeyCode & (int)WdKey.wdKeyControl) != 0) parts.Add("Ctrl");
                if ((KeyCode & (int)WdKey.wdKeyShift) != 0) parts.Add("Shift");
                if ((KeyCode & (int)WdKey.wdKeyAlt) != 0) parts.Add("Alt");
                var key = ((Keys)(KeyCode & 0xFF)).ToString();
                parts.Add(key.Length == 2 && key[0] == 'D' && char.IsDigit(key[1]) ? key.Substring(1) : key);
                return string.Join("+", parts);
            }
        }

        /// <summary>The key then does nothing.</summary>
        public void Disable() => Command = "";
    }

    public class WordDialogs : Dialogs
    {
        private readonly WordApplication _application;

        public WordDialogs(WordApplication application)
        {
            _application = application;
        }

        public Dialog this[WdWordDialog Type] => new WordDialog(_application, Type);
    }

    /// <summary>
    /// A built-in dialog. The host runs with no user at the screen, so a shown dialog is accepted
    /// as it stands: Save As saves the active document under the proposed name.
    /// </summary>
    public class WordDialog : Dialog
    {
        private readonly WordApplication _application;
        private readonly WdWordDialog _type;

        public WordDialog(WordApplication application, WdWordDialog type)
        {
            _application = application;
            _type = type;
        }

        public string Name { get; set; }

        /// <summary>-1: OK.</summary>
        public int Show(ref object TimeOut)
        {
            Perform((WordDocument)_application.ActiveDocument);
            return -1;
        }

        internal void Perform(WordDocument document)
        {
            if (_type == WdWordDialog.wdDialogFileSaveAs && !string.IsNullOrEmpty(Name))
                document.Name = Name;
            document.Save();
        }
    }
}
