using System;
using System.Runtime.InteropServices;

using PedalsProcessing;

namespace TranscrAddin
{
    /// <summary>
    /// Represents the settings for the control pedal.
    /// </summary>
    [ComVisible(false)]
    public class PedalSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PedalSettings"/> class.
        /// </summary>
        public PedalSettings()
        {
            // Defaults describe an installed pedal on port 1, so a fresh instance is usable before
            // any saved settings are applied.
            IsPedalInstalled = true;
            ComPortNum = 1;
            // PedalInfo starts as an empty object rather than null, so callers can read its
            // members without a null check.
            PedalInfo = new PedalInformation();
            // Default key map: left rewinds, middle fast-forwards, right plays. Any Operations
            // value may be assigned to any key, and two keys may share one operation.
            LeftOperation = Operations.GoBack;
            MiddleOperation = Operations.GoForward;
            RightOperation = Operations.Playback;

            TriggerModePlayback = true;
            // Rollback jumps two seconds by default. The value is a plain double with no range
            // check, so zero or negative values are stored as given.
            RollbackInterval = 2.0;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pedal is installed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is pedal installed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPedalInstalled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the com port num.
        /// </summary>
        /// <value>
        /// The com port num.
        /// </value>
        public int ComPortNum
        {
            // Holds a plain port number, not a port name; nothing here checks that the port exists
            // or is positive.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the pedal information.
        /// </summary>
        /// <value>
        /// The pedal information.
        /// </value>
        public PedalInformation PedalInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Defines supported operations for pedal keys.
        /// </summary>
        [ComVisible(false)]
        public enum Operations
        {
            /// <summary>
            /// Playback operation
            /// </summary>
            Playback,
            /// <summary>
            /// Rollback operation
            /// </summary>
            Rollback,
            /// <summary>
            /// Go back, quick rewind operation
            /// </summary>
            GoBack,
            /// <summary>
            /// Go forward, quick forward operation. 
            /// </summary>
            GoForward,
            /// <summary>
            /// Toggle ring GUI operation
            /// </summary>
            ToggleRing,
            /// <summary>
            /// Toggle AGC operation
            /// </summary>
            ToggleAGC,
            /// <summary>
            /// Toggle DENOISER operation
            /// </summary>
            ToggleDenoiser,
            /// <summary>
            /// Step back operation
            /// </summary>
            StepBack
        }

        /// <summary>
        /// Gets or sets the left operation.
        /// </summary>
        /// <value>
        /// The left operation.
        /// </value>
        public Operations LeftOperation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the middle operation.
        /// </summary>
        /// <value>
        /// The middle operation.
        /// </value>
        public Operations MiddleOperation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the right operation.
        /// </summary>
        /// <value>
        /// The right operation.
        /// </value>
        public Operations RightOperation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the mode for information of back and forth keys of the pedal.
        /// </summary>
        /// <value>
        /// The trigger mode playback.
        /// </value>
        public bool TriggerModePlayback
        {
            // Defaults to true in the constructor; this class only stores the flag and does not
            // act on it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the rollback interval.
        /// </summary>
        /// <value>
        /// The rollback interval.
        /// </value>
        public Double RollbackInterval
        {
            // Stored as a double, so fractional intervals such as 0.5 are kept as given.
            get;
            set;
        }
    }
}
