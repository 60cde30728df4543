namespace RALMEFEN.Utils
{
    /// <summary>
    /// Resource service.
    /// </summary>
    public static class ResourceServices
    {
        /// <summary>
        /// Stays null until assigned. One value is shared by the whole process.
        /// </summary>
        private static IResourceLoader m_loader;

        /// <summary>
        /// Resource loader.
        /// </summary>
        public static IResourceLoader Loader
        {
            get { return m_loader; }
            set { m_loader = value; }
        }
    }
}
