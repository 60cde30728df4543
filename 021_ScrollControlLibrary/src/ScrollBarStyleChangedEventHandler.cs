/*
 * Declares a handler whose second argument is ScrollBarStyleChangedEventArgs rather than plain
 * EventArgs.
 */
namespace ScrollControlLibrary{

public delegate void ScrollBarStyleChangedEventHandler(object sender, ScrollBarStyleChangedEventArgs e);
}
