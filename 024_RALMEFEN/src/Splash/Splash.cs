/*
 * Shows two kinds of splash form, each on its own background thread. The startup splash
 * (frmSplash) stays up for at least ShowTime ms and until Hide is called. The modal operation
 * dialog (frmOperationSplash) is closed through HideOperation. Splash is a lazily created
 * singleton reached through Instance, and OperationSplasher and Splasher are disposable wrappers
 * whose constructors start a form and whose Dispose hides it, so a using block can bracket the
 * work. Hiding goes through lock-guarded flags that the display threads poll while pumping
 * messages with Application.DoEvents. SplashMessage and SetVersion use m_FormSplash, so Show must
 * have run first or they throw NullReferenceException.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;

namespace RALMEFEN.Splash
{
    public class OperationSplasher : IDisposable
    {
        /// <summary>
        /// Shows the operation dialog only when no other is flagged as showing, and raises the flag
        /// before ShowOperation starts the display thread.
        /// </summary>
        public OperationSplasher(string _message)
        {
            if (!Splash.Instance.IsShowingOperationSplash)
            {
                Splash.Instance.IsShowingOperationSplash = true;
                Splash.Instance.ShowOperation(_message);
            }
        }

        public OperationSplasher(string _message, IWin32Window _owner)
        {
            if (!Splash.Instance.IsShowingOperationSplash)
            {
                Splash.Instance.IsShowingOperationSplash = true;
                Splash.Instance.ShowOperation(_message, _owner);
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Lowers the flag, then calls HideOperation, which waits for the dialog's handle before
        /// closing it and joining its thread.
        /// </summary>
        void IDisposable.Dispose()
        {
            Splash.Instance.IsShowingOperationSplash = false;
            Splash.Instance.HideOperation();
        }

        #endregion
    }

    public class Splash
    {
        /// <summary>
        /// Private fields: working thread and splash form itself,
        /// and also two sign variables. The first - time to hide,
        /// the second  - it is possible to hide self.
        /// </summary>
        private Thread m_Thread;
        /// <summary>
        /// Created on the calling thread in Show, but shown, polled and closed on m_Thread.
        /// </summary>
        private frmSplash m_FormSplash;
        private bool m_CanHideSplash = false;
        private bool m_CanHideOperationSplash = false;

        //Operation splashing
        private Thread m_ThreadOperation;
        /// <summary>
        /// Volatile because ShowOperation writes it and the operation thread reads it.
        /// </summary>
        private volatile IWin32Window m_ownerOperation = null;
        private frmOperationSplash m_FormOperationSplash;
        /// <summary>
        /// Only OperationSplasher sets and clears this flag; Splasher's operation constructors call
        /// ShowOperation without checking it.
        /// </summary>
        public volatile bool IsShowingOperationSplash = false;
        
        private static Splash m_Splash = null;
        private static object m_Lock = new object();

        private delegate void CloseDialogHandler();

        /// <summary>
        /// Creation happens under m_Lock, so concurrent first calls share one instance; the same
        /// lock also guards the two CanHide flags.
        /// </summary>
        public static Splash Instance
        {
            get
            {
                lock (m_Lock)
                {
                    if (m_Splash == null)
                    {
                        m_Splash = new Splash();
                    }
                    return m_Splash;
                }
            }
        }

        /// <summary>
        /// In milliseconds. The display threads sleep ShowTime/100 in each of 100 steps, so the
        /// default 5000 gives 50 ms steps; integer division makes any value below 100 a zero-length
        /// sleep.
        /// </summary>
        private int showTime = 5000; //Splash splash delay
        private string m_messageOperation = string.Empty;

        /// <summary>
        /// Private constructor
        /// </summary>
        private Splash()
        {
        }

        public int ShowTime
        {
            set
            {
                this.showTime = value;
            }
            get
            {
                return showTime;
            }
        }

        public bool CanHideSplash
        {
            get
            {
                lock (m_Lock)
                {
                    return m_CanHideSplash;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    m_CanHideSplash = value;
                }
            }
        }

        public bool CanHideOperationSplash
        {
            get
            {
                lock (m_Lock)
                {
                    return m_CanHideOperationSplash;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    m_CanHideOperationSplash = value;
                }
            }
        }

        /// <summary>
        /// Thread for displaying splash
        /// </summary>
        private void WorkThread()
        {
            // The first phase always waits about ShowTime, even if Hide was already called. The
            // second phase then polls CanHideSplash every 200 ms, and DoEvents keeps the form
            // painting on this thread.
            m_FormSplash.Show();
            Application.DoEvents();
            for (int i = 0; i < 100; i++)
            {
                Thread.Sleep(this.showTime / 100);
                Application.DoEvents();
            }
            while (!this.CanHideSplash)
            {
                Thread.Sleep(200);
                Application.DoEvents();
            }
            // Close is called only when the form has a window handle.
            if (m_FormSplash.IsHandleCreated)
            {
                this.m_FormSplash.Close();
            }
        }

        /// <summary>
        /// Show self in a thread's context
        /// </summary>
        public void Show()
        {
            //Splash splash thread
            this.m_FormSplash = new frmSplash();
            m_Thread = new Thread(new ThreadStart(WorkThread));
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public void Show(SetSplashFormHandler _setForm)
        {
            //Splash splash thread
            this.m_FormSplash = new frmSplash(_setForm);
            m_Thread = new Thread(new ThreadStart(WorkThread));
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        /// <summary>
        /// Hide splash form
        /// </summary>
        public void Hide()
        {
            // Only raises the flag, so this returns before the form is gone; the work thread
            // closes it on its next poll once the minimum time has passed.
            this.CanHideSplash = true;
        }


        /// <summary>
        /// Thread for displaying splash
        /// </summary>
        private void OperationWorkThread()
        {
            // The form is created on this thread so its handle belongs here. ShowDialog blocks in
            // its own message loop until the dialog closes, and HideOperation marshals AppClose
            // onto this thread with Invoke. The loops below run only after that and end as soon as
            // CanHideOperationSplash is true.
            this.m_FormOperationSplash = new frmOperationSplash(m_messageOperation);
            if (m_ownerOperation == null)
            {
                this.m_FormOperationSplash.ShowDialog();
            }
            else
            {
                this.m_FormOperationSplash.ShowDialog(m_ownerOperation);
            }

            Application.DoEvents();
            // Unlike the startup splash, this minimum-time loop also ends early once hiding is
            // allowed.
            for (int i = 0; i < 100 && !this.CanHideOperationSplash; i++)
            {
                Thread.Sleep(this.showTime / 100);
                Application.DoEvents();
                this.m_FormOperationSplash.Refresh();
            }

            while (!this.CanHideOperationSplash)
            {
                Thread.Sleep(200);
                Application.DoEvents();
                this.m_FormOperationSplash.Refresh();
            }

            if (m_FormOperationSplash.IsHandleCreated)
            {
                this.m_FormOperationSplash.Close();
            }
        }

        public void ShowOperation(string _message, IWin32Window _owner)
        {
            // Message and owner are read by the new thread, so they must be stored before Start.
            m_messageOperation = _message;
            m_ownerOperation = _owner;
            //Splash splash thread
            m_ThreadOperation = new Thread(new ThreadStart(OperationWorkThread));
            m_ThreadOperation.IsBackground = true;
            m_ThreadOperation.Start();
        }

        /// <summary>
        /// Resets m_ownerOperation, so the dialog is shown without an owner.
        /// </summary>
        public void ShowOperation(string _message)
        {
            m_messageOperation = _message;
            m_ownerOperation = null;
            m_ThreadOperation = new Thread(new ThreadStart(OperationWorkThread));
            m_ThreadOperation.IsBackground = true;
            m_ThreadOperation.Start();
        }

        /// <summary>
        /// Hide splash form
        /// </summary>
        public void HideOperation()
        {
            try
            {
                // Returns at once when no operation thread exists. Otherwise it spins in 50 ms
                // steps until the dialog has a handle, because Invoke needs one. The flag is set
                // before the Invoke so the poll loops after ShowDialog exit at once. The thread
                // gets up to 5 s to finish before Abort, and the fields are cleared so the next
                // ShowOperation starts fresh.
                if (m_ThreadOperation != null)
                {
                    while (m_FormOperationSplash == null || !m_FormOperationSplash.IsHandleCreated)
                    {
                        Thread.Sleep(50);
                    }
                    this.CanHideOperationSplash = true;
                    m_FormOperationSplash.Invoke(new CloseDialogHandler(this.m_FormOperationSplash.AppClose));
                    if (!m_ThreadOperation.Join(5000))
                    {
                        m_ThreadOperation.Abort();
                    }
                    m_FormOperationSplash = null;
                    m_ThreadOperation = null;
                }
            }
            catch
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// User message
        /// </summary>
        /// <param name="message">Message text</param>
        public void SplashMessage(string message)
        {
            // Forwards to the startup form created in Show.
            this.m_FormSplash.SetMessage(message);
        }

        public void SetVersion(string version)
        {
            this.m_FormSplash.SetVersion(version);
        }
    }

    /// <summary>
    /// The constructor chosen decides which splash is shown. Dispose calls both Hide and
    /// HideOperation, so one class covers both kinds; HideOperation does nothing when no operation
    /// thread is running.
    /// </summary>
    public class Splasher : IDisposable
    {
        public Splasher(SetSplashFormHandler _setFormHandler)
        {
            Splash.Instance.Show(_setFormHandler);
        }
        public Splasher()
        {
            Splash.Instance.Show();
        }
        public Splasher(string message)
        {
            Splash.Instance.ShowOperation(message);
        }

        public Splasher(string message, IWin32Window owner)
        {
            Splash.Instance.ShowOperation(message, owner);
        }

        public void SetSplashMessage(string message)
        {
            Splash.Instance.SplashMessage(message);
        }

        public void SetVersion(string version)
        {
            Splash.Instance.SetVersion(version);
        }
        #region IDisposable Members

        public void Dispose()
        {
            Splash.Instance.Hide();
            Splash.Instance.HideOperation();
        }

        #endregion
    }

}
