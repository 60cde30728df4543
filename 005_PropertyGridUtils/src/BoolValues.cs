namespace PropertyGridUtils
{
    /// <summary>
    /// A yes/no choice shown through EnumTypeConverter; each member name is its resource tag.
    /// </summary>
    public enum BoolValues
    {
        BoolEnable,
        BoolDisable
    }
}
