/*
 * Four sides for a scroll bar, where Left is fixed at 3, so no member is 2 and Rigth is 4.
 */
using System.ComponentModel;

namespace ScrollControlLibrary{
    [Description("The bottom is:")]
    public enum ScrollBarStyle{
        Bottom, Top,
        Left = 3, Rigth
    }
}
