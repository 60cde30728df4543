/*
 * Hides itself instead of closing unless ForceClose was called, so the play bar keeps reusing one
 * instance. When its handle is created, it is passed to WindowHelper.NoActivate. The step-back box
 * accepts only typed or pasted text that parses as a non-negative integer. A hyperlink opens a
 * single properties window, owned by this one, that shares its DataContext and closes with it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoundPlayer.Helpers;

namespace SoundPlayer.Views.Components
{
    /// <summary>
    /// Interaction logic for VocoPlayerBarSettings.xaml
    /// </summary>
    public partial class VocoPlayerBarSettings
    {
        private VocoAudioPropertiesWindow PropertiesWindow;
            /// <summary>
            /// Set only by ForceClose; once true, Closing is no longer cancelled.
            /// </summary>
            private bool _forceClose;
        public VocoPlayerBarSettings()
        {
            InitializeComponent();
            // NoActivate needs the window handle, which exists from SourceInitialized onward.
            SourceInitialized += (sender, args) => WindowHelper.NoActivate(this);
        }

        private void VocoPlayerBarSettings_OnClosing(object sender, CancelEventArgs e)
        {
            if (!_forceClose)
            {
                e.Cancel = true;
                Hide();
            }
        }

        public void ForceClose()
        {
            _forceClose = true;
            // The owned properties window is force-closed first, because its own Closing would
            // otherwise just hide it.
            if (PropertiesWindow != null)
            {
                PropertiesWindow.ForceClose();
                PropertiesWindow = null;
            }
            Close();

        }

        private void VocoPlayerBarSettings_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var visible = (bool) e.NewValue;
        }

        /// <summary>
        /// Each typed fragment is checked alone, so "7" passes while "-" or "." is rejected.
        /// </summary>
        private void StepBackInput_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }
        /// <summary>
        /// Non-text data is refused. Text must parse whole: "15" pastes, while "1.5" or "-3"
        /// cancels.
        /// </summary>
        private void StepBackInput_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Values beyond int.MaxValue fail to parse and are rejected.
        /// </summary>
        private bool IsTextAllowed(string text)
        {
            int result;
            bool success = int.TryParse(text, out result);
            return success && (result >= 0 );
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
        }


        private void StepBackInput_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selecting everything lets the next keystroke replace the old value.
            StepBackInput.SelectAll();
        }

        private void StepBackInput_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.UndoAction == UndoAction.Clear)
            {
                // The index is clamped to the text length, so this puts the caret at the end.
                StepBackInput.CaretIndex = int.MaxValue;
            }
        }

        private void Hyperlink_OnRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {

        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            if (PropertiesWindow == null)
            {
                // Created lazily on first click and then kept, so later clicks reuse it.
                PropertiesWindow = new VocoAudioPropertiesWindow
                {
                    DataContext = DataContext,
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
            }

            if (PropertiesWindow.IsVisible)
            {
                PropertiesWindow.Activate();
                return;
            }
            PropertiesWindow.Show();
        }

        private void VocoPlayerBarSettings_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (PropertiesWindow != null)
            {
                PropertiesWindow.DataContext = e.NewValue;
            }
        }
    }
}
