namespace PedalsProcessing
{
    /// <summary>
    /// Type of pedal
    /// </summary>
    public enum PedalType
    {
        /// <summary>
        /// Pedal on a COM port
        /// </summary>
        COMPort,
        /// <summary>
        /// USB HID pedal
        /// </summary>
        USBPedal,
        COM = COMPort
    }

    /// <summary>
    /// Result of starting or stopping pedal processing
    /// </summary>
    public enum ErrorCodes
    {
        Success,
        DeviceNotFound,
        DeviceOpenError
    }

    public delegate void PedalStateChangedHandler(bool _state);

    public delegate void SomePedalStateChangedHandler(int _pedalID, bool _state);
}
