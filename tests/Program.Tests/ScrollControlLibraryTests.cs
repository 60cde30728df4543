/*
 * Exercises the custom scroll bar through its properties, its button parts and keyboard messages,
 * without showing a form. Click raises a part's Click handlers by invoking the protected OnClick
 * through reflection. Key routes a key through PreProcessMessage.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ScrollControlLibrary;
using Xunit;

public class ScrollControlLibraryTests
{
    [Fact]
    public void ExScrollBarClampsItsValueAndRaisesValueChangedFromButtonsAndKeys()
    {
        using (var bar = new ExScrollBar())
        {
            var changes = 0;
            var upClicks = 0;
            bar.ValueChanged += delegate { changes++; };
            bar.ButtonUpClicked += delegate { upClicks++; };

            // Values outside 0 to 100 are clamped to the nearest bound.
            bar.Value = 150;
            Assert.Equal(100, bar.Value);
            bar.Value = -5;
            Assert.Equal(0, bar.Value);

            // Starting from 0, up, up and down end at 1; PageDown then adds 10 and Left takes 1
            // away.
            Click(bar.buttonUp);
            Click(bar.buttonUp);
            Click(bar.buttonDown);
            Assert.Equal(1, bar.Value);
            Key(bar, Keys.PageDown);
            Assert.Equal(11, bar.Value);
            Key(bar, Keys.Left);
            Assert.Equal(10, bar.Value);
            Key(bar, Keys.End);
            Assert.Equal(100, bar.Value);
            // One ValueChanged per change: the two clamped sets, three clicks and three keys make
            // 8.
            Assert.Equal(8, changes);

            bar.ButtonsFunction = ButtonsFunctions.Other;
            Click(bar.buttonUp);
            Assert.Equal(100, bar.Value);
            // ButtonUpClicked counts all three up clicks, in either button mode.
            Assert.Equal(3, upClicks);

            // Lowering Maximum below the value pulls the value down to it.
            bar.Maximum = 50;
            Assert.Equal(50, bar.Value);
        }
    }

    [Fact]
    public void ExScrollBarTurnedVerticalKeepsItsLengthAndTurnsItsImages()
    {
        using (var bar = new ExScrollBar())
        {
            Assert.Equal(new Size(70, 17), bar.Size);
            Assert.Equal(new Size(9, 17), bar.panelStick.Size);

            // Turning vertical swaps width and height and sets the style to Rigth.
            bar.Orientation = Orientation.Vertical;
            Assert.Equal(ScrollBarStyle.Rigth, bar.ScrollBarStyle);
            Assert.Equal(new Size(17, 70), bar.Size);
            Assert.Equal(new Size(17, 9), bar.ScrollerImage.Size);
            bar.SizeStyle = SizeStyles.Background;
            Assert.Equal(new Size(17, 9), bar.panelStick.Size);
            bar.Value = 100;
            // At the maximum value the stick sits 17 pixels from the top.
            Assert.Equal(17, bar.panelStick.Top);
        }
        // a part with a background image and no hover or pressed image turns it once
        using (var part = new ExPanel { BackgroundImage = new Bitmap(9, 17) })
        {
            part.ScrollBarStyle = ScrollBarStyle.Bottom;
            part.ScrollBarStyle = ScrollBarStyle.Rigth;
            Assert.Equal(new Size(17, 9), part.BackgroundImage.Size);
        }
    }

    private static void Click(Control part)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(part, new object[] { EventArgs.Empty });
    }

    private static void Key(ExScrollBar bar, Keys key)
    {
        // The key code travels as the message's wParam; reading Handle creates the window if it
        // does not exist yet.
        var msg = Message.Create(bar.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
        bar.PreProcessMessage(ref msg);
    }
}
