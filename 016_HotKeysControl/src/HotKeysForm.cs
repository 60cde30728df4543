/*
 * Lets the user rebind ten player commands by pressing keys in text boxes. Each box keeps its
 * current Keys value in Tag and shows it in Text through HotKeysOptions.ConvertToString. Setting
 * HotKeys loads every box. KeyDown assigns the pressed combination, KeyPress swallows typed
 * characters, and TextChanged resets a box whose text no longer matches its Tag. The OK click
 * writes all Tags back into the stored HotKeys. HotKeys must be set before any key is pressed,
 * because the handlers cast Tags to Keys and the designer leaves strings there.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace HotKeysControl
{
    public partial class HotKeysForm : Form
    {
        /// <summary>
        /// Exact KeyData values, a key together with its modifiers, that can never be assigned;
        /// pressing one leaves the box unchanged.
        /// </summary>
        Keys[] arrayBanHotKeys = {  Keys.Escape,
                                    Keys.Enter,
                                    Keys.Back,
                                    Keys.Delete,
                                    Keys.LButton | Keys.ShiftKey | Keys.Control,
                                    Keys.Apps,
                                    Keys.Tab,
                                    Keys.ShiftKey | Keys.Shift,
                                    Keys.RButton | Keys.ShiftKey | Keys.Alt,
                                    Keys.F2,
                                    Keys.F9,
                                    Keys.F11,
                                    Keys.T | Keys.Control | Keys.Alt,
                                    Keys.P | Keys.Control | Keys.Alt
                                };

        public HotKeysForm()
        {
            Application.EnableVisualStyles();  
            InitializeComponent();
        }

        public HotKeys HotKeys
        {
            get
            {
                return m_current_hotkeys;
            }
            set
            {
                setHotKeys(value);
            }
        }

        /// <summary>
        /// Tag is set before Text so that the TextChanged handler, fired by the Text change, finds
        /// the two matching and keeps the value. A null control is ignored.
        /// </summary>
        private void controlInit(Control _control, Keys _keys)
        {
            if (_control != null)
            {
                _control.Tag = _keys;
                _control.Text = HotKeysOptions.ConvertToString(_keys);
            }
        }

        /// <summary>
        /// Builds a new HotKeys from the argument and fills every box from it; the Default button
        /// reuses this with a fresh HotKeys.
        /// </summary>
        private void setHotKeys(HotKeys _hotkeys) 
        {
            m_current_hotkeys = new HotKeys(_hotkeys);           

            controlInit(textBoxPlayPause, m_current_hotkeys.PlayPause);
            controlInit(textBoxStop, m_current_hotkeys.Stop);
            controlInit(textBoxRewindBackward, m_current_hotkeys.RewindBackward);
            controlInit(textBoxRewindForward, m_current_hotkeys.RewindForward);
            controlInit(textBoxAccelerate, m_current_hotkeys.Accelerate);
            controlInit(textBoxDeaccelerate, m_current_hotkeys.Deaccelerate);
            controlInit(textBoxPlayFromLeftBm, m_current_hotkeys.PlayFromLeftBm);
            controlInit(textBoxPlayFromRightBm, m_current_hotkeys.PlayFromRightBm);
            controlInit(textBoxGoToText, m_current_hotkeys.GotoText);
            controlInit(textBoxRing, m_current_hotkeys.Ring);
        }

        /// <summary>
        /// Matches only the whole combination, so Ctrl+T alone is allowed even though Ctrl+Alt+T is
        /// banned.
        /// </summary>
        private bool checkBanHotKeys(Keys _keys)
        {
            foreach (Keys key in arrayBanHotKeys)
            {
                if (key == _keys)
                    return true;
            }
            return false;
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            if (checkBanHotKeys(e.KeyData))
                return;

            // Labels have a null Tag and are skipped. A box already holding the pressed keys takes
            // this box's old keys, so no two boxes share one: with Space on PlayPause and S on
            // Stop, pressing Space in the Stop box gives PlayPause S and Stop Space.
            foreach (Control c in groupBox.Controls)
            {
                if (c.Tag != null && (Keys)c.Tag == e.KeyData)
                {
                    controlInit(c, (Keys)control.Tag);
                }
            }
            
            controlInit(control, e.KeyData);
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marks every character as handled so the box never inserts typed text; only KeyDown
            // changes it.
            e.Handled = true;
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null && control.Tag != null)
            {
                // Text that differs from the formatted Tag, such as a paste, clears the binding to
                // Keys.None; controlInit then sets matching text, so the event does not loop.
                if (control.Text != HotKeysOptions.ConvertToString((Keys)control.Tag))
                {
                    controlInit(control, Keys.None);
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Tags reach the stored object only here; the Cancel button has no handler, so its
            // edits stay in the boxes.
            m_current_hotkeys.PlayPause = (Keys)textBoxPlayPause.Tag;
            m_current_hotkeys.Stop = (Keys)textBoxStop.Tag;
            m_current_hotkeys.RewindBackward = (Keys)textBoxRewindBackward.Tag;
            m_current_hotkeys.RewindForward = (Keys)textBoxRewindForward.Tag;            
            m_current_hotkeys.Accelerate = (Keys)textBoxAccelerate.Tag;
            m_current_hotkeys.Deaccelerate = (Keys)textBoxDeaccelerate.Tag;
            m_current_hotkeys.PlayFromLeftBm = (Keys)textBoxPlayFromLeftBm.Tag;
            m_current_hotkeys.PlayFromRightBm = (Keys)textBoxPlayFromRightBm.Tag;
            m_current_hotkeys.GotoText = (Keys)textBoxGoToText.Tag;
            m_current_hotkeys.Ring = (Keys)textBoxRing.Tag;
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            setHotKeys(new HotKeys());
        }

    }
}
