namespace OscillogramBuilder.Properties {
    
    
    /// <summary>
    /// Strings and images of Resources.resx (manifest name OscillogramBuilder.Properties.Resources).
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OscillogramBuilder.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap ShadowArrowLeft {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("ShadowArrowLeft")));
            }
        }
        
        internal static global::System.Drawing.Bitmap ShadowArrowRight {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("ShadowArrowRight")));
            }
        }
        
        internal static string text_add_label {
            get {
                return ResourceManager.GetString("text_add_label");
            }
        }
        
        internal static string text_default_tag {
            get {
                return ResourceManager.GetString("text_default_tag");
            }
        }
        
        internal static string text_delete_label {
            get {
                return ResourceManager.GetString("text_delete_label");
            }
        }
        
        internal static string text_delete_label_warning {
            get {
                return ResourceManager.GetString("text_delete_label_warning");
            }
        }
        
        internal static string text_edit_label {
            get {
                return ResourceManager.GetString("text_edit_label");
            }
        }
    }
}
