/*
 * Keeps one settings window for the play bar. The window is created each time the control loads
 * and force-closed on unload, on Dispose or before a reload, so at most one instance exists. The
 * settings window gets the control's DataContext, and later DataContext changes follow it. The
 * settings button shows it above the top-right of the host window. Its owner is the parent WPF
 * window, or else the HWND of the control's presentation source. Setting IsDisposed to true runs
 * Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;
using SoundPlayer.Converters;
using SoundPlayer.Helpers;

namespace SoundPlayer.Views.Components
{
    // Interaction logic for VocoPlayBarControl.xaml
    public partial class VocoPlayBarControl : UserControl, IDisposable
    {
        /// <summary>
        /// Null before OnLoaded and after CloseSettings, so every use checks it first.
        /// </summary>
        public VocoPlayerBarSettings SettingsWindow;
        
        public VocoPlayBarControl()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            CloseSettings();
        }

        /// <summary>
        /// ForceClose is needed because the settings window's Closing handler otherwise only hides
        /// it. Clearing the field lets the next load build a fresh window.
        /// </summary>
        private void CloseSettings()
        {
            if (SettingsWindow!=null)
            {
                SettingsWindow.ForceClose();
                SettingsWindow = null;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // A control that is loaded again must not leave the earlier window alive.
            CloseSettings();
            SettingsWindow  =new VocoPlayerBarSettings();
            // Lets the modeless WPF window receive keyboard input when the message loop belongs to
            // Windows Forms.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(SettingsWindow);
            // A separate top-level window does not inherit the control's DataContext, so it is
            // copied.
            SettingsWindow.DataContext = DataContext;
        }

        private void ButtonSettingsOnClick(object sender, RoutedEventArgs e)
        {
            if (SettingsWindow == null)
            {
                return;
            }
            // A second click brings the open window to the front without moving it.
            if (SettingsWindow.IsVisible)
            {
                SettingsWindow.Activate();
                return;
            }

            Window parentWindow = Window.GetWindow(this);
            var parentHanlde = IntPtr.Zero;
            if (parentWindow!=null)
            {
                SettingsWindow.Owner = parentWindow;
                parentHanlde = new WindowInteropHelper(parentWindow).Handle;
            }
            else
            {
                // No WPF parent window exists, for example when the control is hosted in an
                // ElementHost, so the owner is set through the HWND instead.
                var source = (HwndSource) PresentationSource.FromVisual(this);
                if (source != null)
                {
                    parentHanlde = source.Handle;
                    // The helper is discarded at once; setting its Owner is what attaches
                    // SettingsWindow to that HWND.
                    new WindowInteropHelper(SettingsWindow) {Owner = parentHanlde};
                }
            }


            // Right edges are aligned and the window sits just above the parent, clamped to 0.
            // Example: Right=1200, Top=100 and a 300x250 window give Left=900 and
            // Top=max(0,-150)=0.
            var rect = WindowHelper.GetWindowSize(parentHanlde);
            SettingsWindow.Left = rect.Right - SettingsWindow.Width;
            SettingsWindow.Top = Math.Max(0,rect.Top - SettingsWindow.Height);
            SettingsWindow.Show();
        }

        #region IDisposable

        /// <summary>
        /// Only a change to true calls Dispose; setting it back to false does nothing.
        /// </summary>
        public static readonly DependencyProperty IsDisposedProperty = DependencyProperty.Register(
            "IsDisposed", typeof (bool), typeof (VocoPlayBarControl), new UIPropertyMetadata(IsDisposedChanged));

        public bool IsDisposed
        {
            get { return (bool) GetValue(IsDisposedProperty); }
            set { SetValue(IsDisposedProperty, value); }
        }

        private void VocoPlayBarControl_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SettingsWindow!=null)
            {
                SettingsWindow.DataContext = e.NewValue;
            }
        }

        private void VocoPlayBarControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Safe to repeat, since removing a handler that is not attached and CloseSettings with no
        /// window both do nothing.
        /// </summary>
        public void Dispose()
        {
            Unloaded -= VocoPlayBarControl_OnUnloaded;
            DataContextChanged -= VocoPlayBarControl_OnDataContextChanged;
            CloseSettings();
        }



        private static void IsDisposedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as VocoPlayBarControl;
            if (control == null)
            {
                return;
            }
            if ((bool) e.NewValue)
            {
                control.Dispose();
            }
        }

        #endregion
    }
}
