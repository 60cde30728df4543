using System;
using System.Windows.Forms;
using PedalsProcessing;
using TranscrAddin.Properties;
using TranscrAddin.Logic;
using System.Runtime.InteropServices;

namespace TranscrAddin
{
    [ComVisible(false)]
    class FootPedalManager : IDisposable
    {
        #region Attributes

        /// <summary>
        /// Created in the constructor and owned here. Dispose releases it and sets it to null, so
        /// Pedal returns null afterwards.
        /// </summary>
        private FootPedalsProcessor m_pedals;
      
        #endregion

        #region Constructors

        public FootPedalManager()
        {
            m_pedals = new FootPedalsProcessor();
         }
             

        #endregion

        #region Properties

        public FootPedalsProcessor Pedal
        {
            get { return m_pedals; }
        }
      
        #endregion

        #region Methods

        /// <summary>
        /// Builds a display name from PedalType.USBPedal and the product ID. 6212 gets the fixed
        /// suffix " 6212/2310/2320"; any other ID, such as 1234, is appended as-is, giving " 1234".
        /// </summary>
        public static string USBPedalString(uint _productID)
        {
            string pedalName = PedalType.USBPedal.ToString();
            if (_productID == 6212)
                pedalName += " 6212/2310/2320";
            else pedalName += (" " + _productID);
            return pedalName;
        }

        #endregion

        /// <summary>
        /// Not guarded against repeat calls: a second Dispose throws NullReferenceException because
        /// m_pedals is already null.
        /// </summary>
        public void Dispose()
        {
            m_pedals.Dispose();
            m_pedals = null;

        }
    }
}
