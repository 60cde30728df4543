using System.Collections;

namespace PropertyGridUtils
{
    /// <summary>
    /// Implemented by an object shown through PropDispNameWrapper to narrow the values its enum
    /// properties offer; null offers them all.
    /// </summary>
    public interface IEnumInfoProvider
    {
        ICollection GetEnabledValues(string propertyName);
    }
}
