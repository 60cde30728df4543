// Stand-in for the native text normaliser behind Grammar.Transcriptor (004), compiled into that
// assembly. Open reads a rules file, one rule a line: a .NET regular expression, a tab, and its
// replacement, whose variants may be separated by '|'. Transcribe applies the enabled rules in
// order; with the variator on, a rule's variants all stay in the text, off, the first is used.
// The native object's memory holds a GCHandle of the managed engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

internal static unsafe class NativeMethods
{
    private class Engine
    {
        public readonly List<Regex> Patterns = new List<Regex>();
        public readonly List<string> Replacements = new List<string>();
        public readonly List<bool> Enabled = new List<bool>();
        public bool Variator;
    }

    private static Engine Of(NativeTranscriptor* _this)
    {
        return (Engine)GCHandle.FromIntPtr(*(IntPtr*)_this).Target;
    }

    public static void* New(ulong _size)
    {
        return Marshal.AllocHGlobal((IntPtr)(long)_size).ToPointer();
    }

    public static void Delete(void* _memory)
    {
        Marshal.FreeHGlobal((IntPtr)_memory);
    }

    public static NativeTranscriptor* Construct(NativeTranscriptor* _this)
    {
        *(IntPtr*)_this = GCHandle.ToIntPtr(GCHandle.Alloc(new Engine()));
        return _this;
    }

    public static void Destruct(NativeTranscriptor* _this)
    {
        GCHandle.FromIntPtr(*(IntPtr*)_this).Free();
    }

    public static void Open(NativeTranscriptor* _this, string _rulesFile)
    {
        Close(_this);
        Engine engine = Of(_this);
        foreach (string line in File.ReadAllLines(_rulesFile))
        {
            string[] rule = line.Split('\t');
            engine.Patterns.Add(new Regex(rule[0]));
            engine.Replacements.Add(rule.Length > 1 ? rule[1] : "");
            engine.Enabled.Add(true);
        }
    }

    public static void Close(NativeTranscriptor* _this)
    {
        Engine engine = Of(_this);
        engine.Patterns.Clear();
        engine.Replacements.Clear();
        engine.Enabled.Clear();
    }

    public static void EnableVariator(NativeTranscriptor* _this, bool _enable)
    {
        Of(_this).Variator = _enable;
    }

    public static void EnableRule(NativeTranscriptor* _this, byte _id, bool _enable)
    {
        Engine engine = Of(_this);
        if (_id < engine.Enabled.Count)
            engine.Enabled[_id] = _enable;
    }

    public static void EnableAll(NativeTranscriptor* _this, bool _enable)
    {
        Engine engine = Of(_this);
        for (int i = 0; i < engine.Enabled.Count; i++)
            engine.Enabled[i] = _enable;
    }

    public static uint RulesCount(NativeTranscriptor* _this)
    {
        return (uint)Of(_this).Patterns.Count;
    }

    public static string Transcribe(NativeTranscriptor* _this, string _text)
    {
        Engine engine = Of(_this);
        for (int i = 0; i < engine.Patterns.Count; i++)
        {
            if (!engine.Enabled[i])
                continue;
            string replacement = engine.Replacements[i];
            if (!engine.Variator && replacement.Contains("|"))
                replacement = replacement.Substring(0, replacement.IndexOf('|'));
            _text = engine.Patterns[i].Replace(_text, replacement);
        }
        return _text;
    }
}
