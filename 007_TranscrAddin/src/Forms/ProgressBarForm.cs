/*
 * Shows a fixed dialog with a progress bar, a status label and a Cancel button for a running task.
 * Callers push percentages through SetProgress and text through SetState, and clicking Cancel
 * calls every handler subscribed to Cancelled.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace TranscrAddin.Forms
{
    #region Класс для отображения прогресса выполнения задачи
    public partial class ProgressBarForm : Form
    {
        public ProgressBarForm()
        {
            InitializeComponent();
        }

        event EventHandler cancelledHandlers;
        internal event EventHandler Cancelled
        {
            // Retries the compare-and-swap until no other thread changed the handler list
            // meanwhile, so concurrent subscriptions are not lost.
            add { for (; ; ) { EventHandler _current = cancelledHandlers; EventHandler _combined = (EventHandler)Delegate.Combine(_current, value); if (Interlocked.CompareExchange(ref cancelledHandlers, _combined, _current) == _current) break; } }
            remove { for (; ; ) { EventHandler _current = cancelledHandlers; EventHandler _combined = (EventHandler)Delegate.Remove(_current, value); if (Interlocked.CompareExchange(ref cancelledHandlers, _combined, _current) == _current) break; } }
        }

        internal void SetProgress(int percent)
        {
            // Progress only moves forward, except that 0 resets it: at 40, a call with 30 is
            // ignored and a call with 0 sets 0.
            if (percent == 0 || percent > progressBar.Value)
            {
                progressBar.Value = percent;
                progressBar.Invalidate(true);
            }
        }

        internal void SetState(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                // Null or empty text restores the label's resource-defined text.
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressBarForm));
                resources.ApplyResources(statusLabel, "statusLabel");
            }
            else
                statusLabel.Text = state;

            statusLabel.Invalidate(true);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The local copy keeps a concurrent unsubscribe from nulling the handler after the
            // check.
            EventHandler h = cancelledHandlers;
            if (h != null)
                h(sender, e);
        }
    }
    #endregion
}
