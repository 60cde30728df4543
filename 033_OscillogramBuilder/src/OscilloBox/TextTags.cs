using System.Collections;
using System.Collections.Generic;

namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Метки текстового комментария
  /// </summary>
  public class TextTags : IEnumerable<string>
  {
    /// <summary>
    /// Обобщенные метки текстового комментария
    /// </summary>
    internal List<string> Tags
    {
      get { return m_tags; }
    }

    private List<string> m_tags = new List<string>();
    
    #region constructor/destructor
    /// <summary>
    /// Конструктор класса TextTags
    /// </summary> 
    public TextTags(List<string> tags)
    {
      // A null list throws here; repeated tags collapse into one entry because Add removes any
      // earlier copy.
      foreach (string tested in tags)
      {
        Add(tested);
      }
    }

    /// <summary>
    /// Конструктор класса TextTags
    /// </summary> 
    public TextTags(string tag)
    {
      if(tag != null)
        Add(tag);
    }

    /// <summary>
    /// Конструктор класса TextTags
    /// </summary> 
    public TextTags()
    {
    }
    #endregion

    /// <summary>
    /// Removing first keeps each tag unique and moves a re-added tag to the end of the list.
    /// </summary>
    internal void Add(string tag)
    {
      Remove(tag);
      m_tags.Add(tag);
    }

    internal bool Remove(string tag)
    {
      // Uses Equals on the stored strings, so the match is case-sensitive; a null stored tag would
      // throw.
      int tagIndex = m_tags.FindIndex(param => param.Equals(tag));
      if (tagIndex >= 0)
      {
        m_tags.RemoveAt(tagIndex);
        return true;
      }
      return false;
    }

    internal bool IsExist(string tag)
    {
      int tagIndex = m_tags.FindIndex(param => param.Equals(tag));
      if (tagIndex >= 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Возвращает итератор по коллекции
    /// </summary>
    public IEnumerator<string> GetEnumerator()
    {
      return m_tags.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_tags.GetEnumerator();
    }
  }
}
