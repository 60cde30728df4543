namespace RALMEFEN.Utils.Properties {
    
    
    /// <summary>
    /// Strings of Resources.resx (manifest name RALMEFEN.Utils.Properties.Resources).
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RALMEFEN.Utils.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string WWW_VALTANOR {
            get {
                return ResourceManager.GetString("WWW_VALTANOR");
            }
        }
    }
}
