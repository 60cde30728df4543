namespace ScrollControlLibrary{

    /// <summary>
    /// ChangeValue is 0 and so is the default for an unset field.
    /// </summary>
    public enum ButtonsFunctions{
        ChangeValue,
        Other
    }
}
