// Part of the word-processor stand-in (stubs/WordHost): the ribbon as the host builds it from an
// add-in's custom UI XML. Callbacks are the methods the XML names, called by name on the add-in
// object as the host calls them through IDispatch; a control is pressed only when it and its group
// are visible and it is enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace WordHost
{
    public class WordRibbon : IRibbonUI
    {
        private readonly object _addIn;
        private readonly XElement _customUI;
        private readonly Func<object> _context;

        public WordRibbon(object addIn, string customUI, Func<object> context)
        {
            _addIn = addIn;
            _customUI = XElement.Parse(customUI);
            _context = context;
            var onLoad = (string)_customUI.Attribute("onLoad");
            if (onLoad != null)
                Call(onLoad, this);
        }

        /// <summary>Nothing to redraw or switch to: the callbacks are asked whenever a control is read.</summary>
        public void Invalidate() { }

        public void ActivateTab(string ControlID) { }

        /// <summary>The tabs, groups and controls: every element with an id.</summary>
        public IEnumerable<XElement> Controls => _customUI.Descendants().Where(element => element.Attribute("id") != null);

        public XElement Find(string id) => Controls.FirstOrDefault(element => (string)element.Attribute("id") == id);

        /// <summary>The label as the ribbon shows it: from getLabel, else the label attribute.</summary>
        public string Label(XElement element)
            => element.Attribute("getLabel") != null ? (string)Get(element, "getLabel") : (string)element.Attribute("label") ?? "";

        public bool IsVisible(XElement element)
            => element.AncestorsAndSelf().Where(e => e.Attribute("id") != null).All(e => Get(e, "getVisible") as bool? ?? true);

        public bool IsEnabled(XElement element) => Get(element, "getEnabled") as bool? ?? true;

        /// <summary>A toggle button's state from getPressed.</summary>
        public bool IsPressed(XElement element) => Get(element, "getPressed") as bool? ?? false;

        /// <summary>Presses a control as the user does; false when it can't be pressed now.</summary>
        public bool Press(XElement element)
        {
            if (!IsVisible(element) || !IsEnabled(element))
                return false;
            var onAction = (string)element.Attribute("onAction");
            if (element.Name.LocalName == "toggleButton")
                Call(onAction, Control(element), !IsPressed(element));
            else
                Call(onAction, Control(element));
            return true;
        }

        private object Get(XElement element, string callback)
        {
            var name = (string)element.Attribute(callback);
            return name == null ? null : Call(name, Control(element));
        }

        private IRibbonControl Control(XElement element) => new WordRibbonControl((string)element.Attribute("id"), _context());

        private object Call(string method, params object[] args)
            => _addIn.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, _addIn, args);
    }

    public class WordRibbonControl : IRibbonControl
    {
        public WordRibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; }
        /// <summary>The window the ribbon belongs to.</summary>
        public object Context { get; }
    }
}
