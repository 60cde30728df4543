using ralmefen.asr.SDK;



namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// File names for configuration are incapsulated for structure ProductFileSystemConfig.
    /// </summary>
    public class ProductFileSystemConfig
    {
        private string m_productName;
        private string m_IniDir;
        private string m_LogDir;
        private string m_TempDir;

        /// <summary>
        /// Directories start null, meaning none has been set yet; only the product name is
        /// required.
        /// </summary>
        public ProductFileSystemConfig(string _productName)
        {
            m_productName = _productName;
            IniDir = null;
            LogDir = null;
            TempDir = null;
        }

        /// <summary>
        /// Product Name. 
        /// </summary>
        public string ProductName
        {
            get { return m_productName; }
            set { m_productName = value; }
        }

        /// <summary>
        /// Directory for product ini-file search
        /// </summary>
        public string IniDir
        {
            get { return m_IniDir; }
            set { m_IniDir = value; }
        }

        /// <summary>
        /// Directory for product log-file generation and search
        /// </summary>
        public string LogDir
        {
            get { return m_LogDir; }
            set { m_LogDir = value; }
        }

        /// <summary>
        /// Directory for product temp-file generation and search
        /// </summary>
        public string TempDir
        {
            get { return m_TempDir; }
            set { m_TempDir = value; }
        }
    }
}
