// Part of the word-processor stand-in (stubs/WordHost): a document's property collection. The
// add-in reaches it only late-bound (Item by name, Add, and Value and Delete on each property).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace WordHost
{
    public class DocumentProperties : IEnumerable
    {
        private readonly List<DocumentProperty> _properties = new List<DocumentProperty>();

        /// <summary>The property of this name; setting it sets the property's value. An unknown name throws.</summary>
        public object this[string name]
        {
            get => Find(name);
            set => Find(name).Value = value;
        }

        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value)
        {
            if (_properties.Any(p => p.Name == Name))
                throw new ArgumentException("A property with this name already exists: " + Name);
            var property = new DocumentProperty(this, Name, (MsoDocProperties)Type, Value);
            _properties.Add(property);
            return property;
        }

        public int Count => _properties.Count;

        public IEnumerator GetEnumerator() => _properties.ToList().GetEnumerator();

        internal void Remove(DocumentProperty property) => _properties.Remove(property);

        private DocumentProperty Find(string name)
            => _properties.FirstOrDefault(p => p.Name == name) ?? throw new ArgumentException("No document property named " + name);
    }

    public class DocumentProperty
    {
        private readonly DocumentProperties _owner;
        private object _value;

        public DocumentProperty(DocumentProperties owner, string name, MsoDocProperties type, object value)
        {
            _owner = owner;
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; }
        public MsoDocProperties Type { get; }

        /// <summary>Kept in the property's type: a number is an int, anything else a string.</summary>
        public object Value
        {
            get => _value;
            set => _value = Type == MsoDocProperties.msoPropertyTypeNumber ? Convert.ToInt32(value) : (object)Convert.ToString(value);
        }

        public void Delete() => _owner.Remove(this);
    }
}
