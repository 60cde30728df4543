/*
 * Keeps text-label tags in a SortedList keyed by the tag text in lower case, so lookups by name
 * ignore case and enumeration follows key order. The index and name indexers return null rather
 * than throwing when nothing matches. Adds, removes and clears lock the list's SyncRoot. The
 * string overloads wrap each string in a new TextLabelTag and then take the same add path.
 */
using System.Collections;
using System.Collections.Generic;

namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  ///  Коллекция меток текстовых комментариев
  /// </summary>
  class TextLabelTagCollection : IEnumerable<TextLabelTag> 
  {
    public TextLabelTag this[int _index] 
    { get 
      {
        TextLabelTag element = null;
        lock(SyncRoot)
        {
          if(_index > -1 && _index < m_elements.Count)
          {
            // The index follows sorted key order, so 0 is the tag whose lower-cased text sorts
            // first.
            element = m_elements.Values[_index];
          }
        } 
        return element;
      } 
    }
    
    public TextLabelTag this[string _key] 
    { get
      {
        TextLabelTag element = null;
        // Keys are stored lower-cased, so the lookup key is lowered too; a null key throws here.
        _key = _key.ToLower();
        lock(SyncRoot)
        {
          if(m_elements.ContainsKey(_key))
          {
            element = m_elements[_key];
          }
        }
        return element;
      }
    }
   
    public int Count
    {
      get { return m_elements.Count; }
    }

    /// <summary>
    /// Filters lazily on each enumeration, yielding only tags whose Active flag is set at that
    /// moment.
    /// </summary>
    public IEnumerable<TextLabelTag> Active
    {
      get
      {
        foreach(TextLabelTag descriptor in m_elements.Values)
        {
          if (descriptor.Active)
            yield return descriptor;
        }
      }
    }

    private object SyncRoot 
    {
      get
      {
        return ((ICollection)m_elements).SyncRoot;
      }
    }

    public TextLabelTagCollection()
    {
      m_elements = new SortedList<string, TextLabelTag>();
    }

    public void Add(params string[] _tags)
    {
      Add((IEnumerable<string>)_tags);
    }

    public void Add(IEnumerable<string> _tags)
    {
      if (_tags != null)
      {
        List<TextLabelTag> descriptors = new List<TextLabelTag>();
        foreach (string tag in _tags)
        {
          descriptors.Add(new TextLabelTag(tag));
        }
        Add(descriptors);
      }
    }

    public void Add(params TextLabelTag[] _descriptors)
    { 
      Add((IEnumerable<TextLabelTag>)_descriptors);
    }

    public void Add(IEnumerable<TextLabelTag> _descriptors)
    {
      if(_descriptors != null)
      {
        lock(SyncRoot)
        {
          foreach(TextLabelTag agentInfo in _descriptors)
          {
            // The duplicate check compares values through TextLabelTag equality, but the insert is
            // by key, so a different tag whose lower-cased text is already present makes
            // SortedList.Add throw ArgumentException.
            if(!m_elements.ContainsValue(agentInfo))
            {  
              m_elements.Add(agentInfo.Text.ToLower(),agentInfo);
            }
          }
        }
      }
    }

    public void Remove(params TextLabelTag[] _descriptors)
    {
      Remove((IEnumerable<TextLabelTag>)_descriptors);
    }

    public void Remove(IEnumerable<TextLabelTag> _descriptors)
    {
      if(_descriptors != null)
      {
        lock(SyncRoot)
        { 
          string key = string.Empty;
          foreach(TextLabelTag descriptor in _descriptors)
          {
            // Removal matches by lower-cased text, so any stored tag with the same text is
            // removed, not only this instance; absent ones are ignored.
            if(m_elements.ContainsKey(key = descriptor.Text.ToLower()))
            {
              m_elements.Remove(key);
            }
          }
        }
      }
    }

    public void Clear()
    { 
      lock(SyncRoot)
      {
        m_elements.Clear();
      }
    }

    public IEnumerator<TextLabelTag> GetEnumerator()
    {
      return m_elements.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_elements.Values.GetEnumerator();
    }

    private SortedList<string, TextLabelTag> m_elements;
  }
}
