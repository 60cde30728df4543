// Part of the word-processor stand-in (stubs/WordHost): the legacy command bars — the menu bar
// with its Tools menu, toolbars, and the buttons, combo boxes and popups on them — implementing the
// interop interfaces the add-in uses (stubs/Office). The host runs with no user at the screen, so
// no button is pressed and no box edited: their Click and Change events are only subscribed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Accessibility;
using Microsoft.Office.Core;

namespace WordHost
{
    /// <summary>The command bars' accessibility side, which the add-in never uses.</summary>
    public abstract class AccessibleObject : IAccessible
    {
        /// <summary>
        /// Every accessibility member throws here, whereas the command bars and controls in Office
        /// answer these calls with their names, roles and states.
        /// </summary>
        private static Exception Unsupported() => new NotSupportedException("The stand-in has no accessibility interface.");

        object IAccessible.accParent => throw Unsupported();
        int IAccessible.accChildCount => throw Unsupported();
        object IAccessible.accFocus => throw Unsupported();
        object IAccessible.accSelection => throw Unsupported();
        void IAccessible.accDoDefaultAction(object varChild) => throw Unsupported();
        object IAccessible.accHitTest(int xLeft, int yTop) => throw Unsupported();
        void IAccessible.accLocation(out int pxLeft, out int pyTop, out int pcxWidth, out int pcyHeight, object varChild) => throw Unsupported();
        object IAccessible.accNavigate(int navDir, object varStart) => throw Unsupported();
        void IAccessible.accSelect(int flagsSelect, object varChild) => throw Unsupported();
        object IAccessible.get_accChild(object varChild) => throw Unsupported();
        string IAccessible.get_accDefaultAction(object varChild) => throw Unsupported();
        string IAccessible.get_accDescription(object varChild) => throw Unsupported();
        string IAccessible.get_accHelp(object varChild) => throw Unsupported();
        int IAccessible.get_accHelpTopic(out string pszHelpFile, object varChild) => throw Unsupported();
        string IAccessible.get_accKeyboardShortcut(object varChild) => throw Unsupported();
        string IAccessible.get_accName(object varChild) => throw Unsupported();
        object IAccessible.get_accRole(object varChild) => throw Unsupported();
        object IAccessible.get_accState(object varChild) => throw Unsupported();
        string IAccessible.get_accValue(object varChild) => throw Unsupported();
        void IAccessible.set_accName(object varChild, string pszName) => throw Unsupported();
        void IAccessible.set_accValue(object varChild, string pszValue) => throw Unsupported();
    }

    public class WordCommandBars : CommandBars, IEnumerable
    {
        /// <summary>The id of the Tools menu on the menu bar.</summary>
        public const int ToolsMenuId = 30007;

        private readonly List<WordCommandBar> _bars = new List<WordCommandBar>();

        /// <summary>
        /// Only a menu bar holding an empty Tools popup is built here; in Word the collection also
        /// holds the built-in toolbars, and the menu bar carries all of Word's other menus.
        /// </summary>
        public WordCommandBars()
        {
            var menuBar = Add("Menu Bar", MsoBarPosition.msoBarTop, true, false);
            var tools = (WordCommandBarPopup)menuBar.Controls.Add(MsoControlType.msoControlPopup, Missing.Value, Missing.Value, Missing.Value, false);
            tools.Id = ToolsMenuId;
            tools.Caption = "Сервис";
        }

        public CommandBar ActiveMenuBar => _bars.First(bar => bar.IsMenuBar);

        /// <summary>By name or by 1-based number; an unknown one throws, as in the host.</summary>
        public CommandBar this[object Index]
            => (Index is int number ? _bars.ElementAtOrDefault(number - 1) : _bars.FirstOrDefault(bar => bar.Name == Index as string))
               ?? throw new ArgumentException("No command bar " + Index);

        /// <summary>
        /// Position and Temporary are ignored here; in Office they set where the bar docks and
        /// whether it is deleted when the application closes.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            var bar = new WordCommandBar(this, Name as string ?? "Custom " + (_bars.Count + 1), MenuBar is bool menu && menu);
            _bars.Add(bar);
            return bar;
        }

        public IEnumerator GetEnumerator() => _bars.ToList().GetEnumerator();

        internal void Remove(WordCommandBar bar) => _bars.Remove(bar);
    }

    public class WordCommandBar : AccessibleObject, CommandBar
    {
        private readonly WordCommandBars _owner;

        public WordCommandBar(WordCommandBars owner, string name, bool isMenuBar)
        {
            _owner = owner;
            Name = name;
            IsMenuBar = isMenuBar;
            Controls = new WordCommandBarControls(this);
        }

        public bool IsMenuBar { get; }
        public CommandBarControls Controls { get; }
        public string Name { get; set; }
        public MsoBarProtection Protection { get; set; }
        public bool Visible { get; set; }

        public void Delete() => _owner.Remove(this);

        /// <summary>The first control of this id (and type, when given), searched in popups too.</summary>
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
            => ((WordCommandBarControls)Controls).Find(control =>
                (!(Id is int id) || control.Id == id) &&
                (!(Type is MsoControlType type) || control.Type == type) &&
                (!(Tag is string tag) || control.Tag == tag));
    }

    public class WordCommandBarControls : CommandBarControls
    {
        private readonly List<WordCommandBarControl> _controls = new List<WordCommandBarControl>();

        public WordCommandBarControls(object parent)
        {
            Parent = parent;
        }

        public object Parent { get; }
        public int Count => _controls.Count;

        /// <summary>A button, an edit or drop-down box, or a popup, before the 1-based position Before or at the end.</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            var type = Type is MsoControlType t ? t : MsoControlType.msoControlButton;
            WordCommandBarControl control;
            switch (type)
            {
                case MsoControlType.msoControlButton:
                    control = new WordCommandBarButton();
                    break;
                case MsoControlType.msoControlEdit:
                case MsoControlType.msoControlDropdown:
                case MsoControlType.msoControlComboBox:
                    control = new WordCommandBarComboBox();
                    break;
                case MsoControlType.msoControlPopup:
                    control = new WordCommandBarPopup();
                    break;
                default:
                    throw new ArgumentException("Unsupported control type " + type);
            }
            control.Type = type;
            // A built-in Id only labels the control here, and Parameter and Temporary are ignored;
            // in Office a control added with a built-in Id runs that command and takes its
            // caption.
            control.Id = Id is int id ? id : 1;
            control.Owner = this;
            _controls.Insert(Before is int before ? Math.Max(0, Math.Min(before - 1, _controls.Count)) : _controls.Count, control);
            return control;
        }

        public IEnumerator GetEnumerator() => _controls.ToList().GetEnumerator();

        internal void Remove(WordCommandBarControl control) => _controls.Remove(control);

        internal WordCommandBarControl Find(Func<WordCommandBarControl, bool> match)
        {
            foreach (var control in _controls)
            {
                if (match(control))
                    return control;
                var inner = (control as WordCommandBarPopup)?.Find(match);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }

    public abstract class WordCommandBarControl : AccessibleObject, CommandBarControl
    {
        public MsoControlType Type { get; internal set; }
        public int Id { get; internal set; }
        internal WordCommandBarControls Owner { get; set; }

        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string Tag { get; set; }
        public string TooltipText { get; set; }

        /// <summary>The command bar the control stands on (for a control in a popup, the popup's bar).</summary>
        public CommandBar Parent => Owner.Parent as CommandBar ?? ((WordCommandBarControl)Owner.Parent).Parent;

        public void Delete(object Temporary) => Owner.Remove(this);
    }

    public class WordCommandBarButton : WordCommandBarControl, CommandBarButton
    {
        public MsoButtonState State { get; set; }
        public MsoButtonStyle Style { get; set; }
        public string ShortcutText { get; set; }
        public stdole.IPictureDisp Picture { get; set; }
        public stdole.IPictureDisp Mask { get; set; }

        /// <summary>Raised when the user presses the button.</summary>
        public event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    public class WordCommandBarComboBox : WordCommandBarControl, CommandBarComboBox
    {
        private readonly List<string> _items = new List<string>();
        private string _text = "";

        public string Text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public int ListIndex
        {
            get => _items.IndexOf(_text) + 1;
            set => _text = value >= 1 && value <= _items.Count ? _items[value - 1] : "";
        }

        public int ListCount => _items.Count;
        public int Width { get; set; } = 100;
        public string this[int Index] => _items[Index - 1];

        public void AddItem(string Text, object Index)
            => _items.Insert(Index is int index ? index - 1 : _items.Count, Text);

        public void Clear()
        {
            _items.Clear();
            _text = "";
        }

        /// <summary>Raised when the user changes the text.</summary>
        public event _CommandBarComboBoxEvents_ChangeEventHandler Change;
    }

    public class WordCommandBarPopup : WordCommandBarControl, CommandBarPopup
    {
        public WordCommandBarPopup()
        {
            Controls = new WordCommandBarControls(this);
        }

        public CommandBarControls Controls { get; }
        public string DescriptionText { get; set; }

        internal WordCommandBarControl Find(Func<WordCommandBarControl, bool> match)
            => ((WordCommandBarControls)Controls).Find(match);
    }
}
