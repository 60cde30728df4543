namespace PropertyGridUtils
{
    /// <summary>
    /// Implemented by an object shown through PropDispNameWrapper whose int properties use
    /// IndexedTextTypeConverter: the text of each index, the index of a text and the indexes
    /// offered.
    /// </summary>
    public interface IIndexedTextProvider
    {
        string this[int index] { get; }

        int IndexOf(string text);

        object[] GetStandardValues();
    }
}
