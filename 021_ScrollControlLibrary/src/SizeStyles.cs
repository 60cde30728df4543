namespace ScrollControlLibrary{

    /// <summary>
    /// Background is 0 and so is the default; the order sets the stored numbers.
    /// </summary>
    public enum SizeStyles{
        Background,
        Control,
        Manual,
        /// <summary>
        /// An ExPanel takes the size of its background image.
        /// </summary>
        Child
    }
}
