/*
 * Base for user controls that render one OscillogramData and follow a shared scroll and zoom
 * position. Assigning OscillogramData, through binding or code, runs the subclass's
 * ApplyOscillogramData, while SetVisiblePosition lets a host move the visible range.
 */
using System.Windows;
using System.Windows.Controls;
using OscillogramCtrlWPF.Scale;
using PlayerTranscoder.OscillogramModule;

namespace OscillogramCtrlWPF
{
    public abstract class ScaledDataPresenter : UserControl, IScaledControl
    {
        public OscillogramData OscillogramData
        {
            get
            {
                return (OscillogramData) GetValue(OscillogramDataProperty);
            }
            set
            {
                SetValue(OscillogramDataProperty, value);
            }
        }
        
        public static readonly DependencyProperty OscillogramDataProperty =
         DependencyProperty.Register("OscillogramData",
         typeof(OscillogramData), 
         typeof(ScaledDataPresenter), 
         new UIPropertyMetadata(OscillogramData_Changed));

        /// <summary>
        /// WPF calls this only when the effective value changes, so assigning an equal value again
        /// does not rebuild the view.
        /// </summary>
        private static void OscillogramData_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = (d as ScaledDataPresenter);
            if (presenter == null)
            {
                return;
            }
            presenter.ApplyOscillogramData();
        }

        protected abstract void ApplyOscillogramData();

        public abstract void SetVisiblePosition(IScaleInfo info);
        
    }
}
