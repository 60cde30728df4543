using System;

namespace PedalsProcessing
{
    public partial class FootPedalsProcessor
    {
        /// <summary>
        /// Starts processing of the given pedal device
        /// </summary>
        public unsafe ErrorCodes Start(PedalInformation _info)
        {
            if (m_nativePedals == null)
                throw new ApplicationException("Object disposed!");

            return m_nativePedals->start(_info);
        }

        /// <summary>
        /// Lists the pedal devices present: COM ports and USB pedals
        /// </summary>
        public PedalInformation[] GetDeviceList()
        {
            return Service.getDeviceList();
        }

        private unsafe void DisposeNative()
        {
            if (m_nativePedals != null)
            {
                Service.destroy(m_nativePedals);
                m_nativePedals = null;
            }
        }
    }
}
