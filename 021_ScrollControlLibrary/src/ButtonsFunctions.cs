namespace ScrollControlLibrary{

    /// <summary>
    /// ChangeValue is 0 and so is the default for an unset field.
    /// </summary>
    public enum ButtonsFunctions{
        ChangeValue,
        Other,
        /// <summary>
        /// The buttons step the value by SmallChange: the name ExScrollBar tests for ChangeValue.
        /// </summary>
        Incremental = ChangeValue
    }
}
