// Stand-in for the word processor that loads the add-in (stubs/WordHost): it does the host's part
// and no more. It creates the add-in's Connect, connects it at start-up, builds the ribbon from its
// custom UI, opens a text file as a document (with the template attached by name when one is
// given), presses the ribbon controls named on the command line, ends (Quit, OnBeginShutdown,
// OnDisconnection) and prints what the add-in did to the document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Extensibility;
using Microsoft.Office.Interop.Word;
using TranscrAddin;

namespace WordHost
{
    public static class Program
    {
        private const string Usage = "WordHost.exe [--template ИМЯ_ШАБЛОНА] документ.txt [элемент_ленты ...]";

        [STAThread]
        public static int Main(string[] args)
        {
            string template = null, file = null;
            var controls = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--template" && i + 1 < args.Length)
                    template = args[++i];
                else if (file == null)
                    file = args[i];
                else
                    controls.Add(args[i]);
            }
            if (file == null)
            {
                Console.WriteLine(Usage);
                return 2;
            }

            var word = new WordApplication();
            var addIn = new Connect();
            Array custom = new object[0];
            Call("OnConnection", () => addIn.OnConnection(word, ext_ConnectMode.ext_cm_Startup, new ComAddIn(addIn), ref custom));
            WordRibbon ribbon = null;
            Call("GetCustomUI", () => ribbon = new WordRibbon(addIn, addIn.GetCustomUI("Microsoft.Word.Document"),
                () => word.Documents.Count > 0 ? word.ActiveWindow : null));
            if (ribbon != null)
                Console.WriteLine("Лента надстройки: {0} элементов", ribbon.Controls.Count());
            Call("OnStartupComplete", () => addIn.OnStartupComplete(ref custom));

            var document = word.Open(file, template);
            Console.WriteLine("Открыт документ {0}, шаблон {1}", document.Name, ((Template)document.AttachedTemplate).Name);

            foreach (var id in controls)
            {
                var control = ribbon?.Find(id);
                if (control == null)
                {
                    Console.WriteLine("На ленте нет элемента {0}", id);
                    continue;
                }
                string label = null;
                Call(id, () =>
                {
                    label = ribbon.Label(control);
                    Console.WriteLine(ribbon.Press(control) ? "Нажата кнопка {0} «{1}»" : "Кнопку {0} «{1}» сейчас нажать нельзя", id, label);
                });
            }

            // Exit only raises Quit and leaves the documents open, so Print can still read them
            // after disconnection; Word closes its documents when it quits.
            word.Exit();
            Call("OnBeginShutdown", () => addIn.OnBeginShutdown(ref custom));
            Call("OnDisconnection", () => addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom));

            Print(word, document);
            return 0;
        }

        /// <summary>An add-in's failure is reported and the host goes on, as the host does.</summary>
        private static void Call(string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("{0}: надстройка завершилась с ошибкой {1}: {2}", what, error.GetType().Name, error.Message);
            }
        }

        private static void Print(WordApplication word, WordDocument document)
        {
            Console.WriteLine();
            Console.WriteLine("Документ {0}: шаблон {1}, {2}", document.Name, ((Template)document.AttachedTemplate).Name, document.Saved ? "сохранён" : "изменён");
            Console.WriteLine("Текст:");
            foreach (var paragraph in document.Text.Split('\r'))
                Console.WriteLine("  " + paragraph);
            Console.WriteLine("Закладки:");
            foreach (Bookmark bookmark in document.Bookmarks)
                Console.WriteLine("  {0} [{1}..{2}]", bookmark.Name, bookmark.Start, bookmark.End);
            Console.WriteLine("Свойства документа:");
            foreach (DocumentProperty property in (DocumentProperties)document.CustomDocumentProperties)
                Console.WriteLine("  {0} = {1}", property.Name, property.Value);
            Console.WriteLine("Защита: {0}", document.ProtectionType == WdProtectionType.wdNoProtection ? "нет" : "только чтение");
            Console.WriteLine("Показ закладок: {0}", document.ActiveWindow.View.ShowBookmarks ? "да" : "нет");
            Console.WriteLine("Сочетания клавиш:");
            foreach (WordKeyBinding binding in (WordKeyBindings)word.KeyBindings)
                Console.WriteLine("  {0} -> {1} ({2})", binding.KeyString, binding.Command == "" ? "отключено" : binding.Command, ((Template)binding.Context).Name);
        }
    }

    /// <summary>The host's record of a loaded add-in, handed to OnConnection.</summary>
    public class ComAddIn
    {
        public ComAddIn(object connect)
        {
            // ProgId is this fixed string whatever object is passed in.
            ProgId = "TranscrAddin.Connect";
            Connect = connect;
        }

        public string ProgId { get; }
        /// <summary>
        /// Connect holds the add-in object here, whereas Office's COMAddIn.Connect is a Boolean
        /// that tells, and sets, whether the add-in is connected.
        /// </summary>
        public object Connect { get; }
        public object Object { get; set; }
    }
}
