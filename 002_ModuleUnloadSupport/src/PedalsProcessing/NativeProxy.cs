using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace PedalsProcessing
{
    /// <summary>
    /// Pedal information structure
    /// </summary>
    public class PedalInformation
    {
        /// <summary>
        /// Type of pedal
        /// </summary>
        public PedalType Type;
        /// <summary>
        /// Device vendor string
        /// </summary>
        public string VendorString;
        /// <summary>
        /// Device product string
        /// </summary>
        public string ProductString;
        /// <summary>
        /// Device vendor ID
        /// </summary>
        public ushort VendorID;
        /// <summary>
        /// Device product ID
        /// </summary>
        public ushort ProductID;
        /// <summary>
        /// COM port name
        /// </summary>
        public string PortName;
        /// <summary>
        /// System device path
        /// </summary>
        public string DevicePath;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PedalInformation()
        {
            // COM is the default pedal type, so a default instance describes a serial pedal on the
            // port named below until the caller fills in USB details.
            Type = PedalType.COM;

            VendorString = string.Empty;
            ProductString = string.Empty;

            // 0xFFFF is the largest ushort value and fills the vendor and product IDs until real
            // values are set.
            VendorID = 0xFFFF;
            ProductID = 0xFFFF;

            // A port name is always present, so a COM pedal built with defaults opens the first
            // serial port.
            PortName = "COM1";

            DevicePath = string.Empty;
        }
    }

    /// <summary>
    /// Class for processing pedals
    /// </summary>
    public partial class FootPedalsProcessor : IDisposable
    {
        /// <summary>
        /// Null means the native service is gone; every public call checks this first and throws
        /// instead of using a dangling pointer.
        /// </summary>
        private unsafe PedalsProcessing.Service* m_nativePedals = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe FootPedalsProcessor()
        {
            // The native service gets this managed object so it can call back into the Set*
            // methods when a pedal changes.
            m_nativePedals = PedalsProcessing.Service.create(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~FootPedalsProcessor()
        {
            // The finalizer passes false, so only native cleanup runs and managed objects that may
            // already be finalized are not touched.
            Dispose(false);
        }

        /// <summary>
        /// Starts processing
        /// </summary>
        public unsafe ErrorCodes Start()
        {
            // Start, Stop and IsActive all throw ApplicationException after disposal rather than
            // returning an error code.
            if (m_nativePedals == null)
                throw new ApplicationException("Object disposed!");

            return m_nativePedals->start();
        }

        /// <summary>
        /// Stops processing
        /// </summary>
        public unsafe ErrorCodes Stop()
        {
            if (m_nativePedals == null)
                throw new ApplicationException("Object disposed!");

            return m_nativePedals->stop();
        }

        /// <summary>
        /// Gets current state
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsActive()
        {
            if (m_nativePedals == null)
                throw new ApplicationException("Object disposed!");

            // The U1 marshalling on the return makes the bool travel as one byte, matching a
            // native one-byte bool.
            return m_nativePedals->isActive();
        }

        /// <summary>
        /// Raises event about left pedal changed
        /// </summary>
        public void SetOnLeftPedalStateChanged([MarshalAs(UnmanagedType.U1)]bool _state)
        {
            // The null check skips the call when no handler is attached; raising a null event
            // would throw NullReferenceException.
            if (OnLeftPedalStateChanged != null)
                OnLeftPedalStateChanged(_state);
        }

        /// <summary>
        /// Raises event about middle pedal changed
        /// </summary>
        public void SetOnMiddlePedalStateChanged([MarshalAs(UnmanagedType.U1)]bool _state)
        {
            if (OnMiddlePedalStateChanged != null)
                OnMiddlePedalStateChanged(_state);
        }

        /// <summary>
        /// Raises event about right pedal changed
        /// </summary>
        public void SetOnRightPedalStateChanged([MarshalAs(UnmanagedType.U1)]bool _state)
        {
            if (OnRightPedalStateChanged != null)
                OnRightPedalStateChanged(_state);
        }

        /// <summary>
        /// Raises event about some pedal changed
        /// </summary>
        public void SetOnPedalStateChanged(int _pedalID, [MarshalAs(UnmanagedType.U1)]bool _state)
        {
            // Pedal IDs are passed through unchecked, so handlers must accept any integer the
            // native side reports.
            if (OnPedalStateChanged != null)
                OnPedalStateChanged(_pedalID, _state);
        }

        /// <summary>
        /// Event about changes in left pedal
        /// </summary>
        public event PedalStateChangedHandler OnLeftPedalStateChanged;
        /// <summary>
        /// Event about changes in middle pedal
        /// </summary>
        public event PedalStateChangedHandler OnMiddlePedalStateChanged;
        /// <summary>
        /// Event about changes in right pedal
        /// </summary>
        public event PedalStateChangedHandler OnRightPedalStateChanged;
        /// <summary>
        /// Event about changes in some pedal
        /// </summary>
        public event SomePedalStateChangedHandler OnPedalStateChanged;

        #region IDisposable Members

        /// <summary>
        /// This attribute lets a corrupted-state exception thrown during native cleanup reach
        /// managed handlers instead of ending the process at once.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                // Both branches free the native object; only the explicit path also suppresses
                // finalization.
                DisposeNative(); 
                GC.SuppressFinalize(this);
            }
            else
            {
                DisposeNative(); 
            }
        }

        /// <summary>
        /// Calling Dispose twice suppresses finalization twice, which is harmless.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
