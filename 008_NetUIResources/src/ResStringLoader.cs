/*
 * Resolves UI text by tag, checking runtime overrides before the embedded "NetUIResources.main"
 * resources and falling back to the tag itself, and loads embedded images; one lock serializes
 * override edits with lookups.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Drawing;

namespace NetUIResources
{
    public class ResStringLoader
    {
        private static object Obj = new object();
        static Dictionary<string, string> _Replaces = new Dictionary<string,string>();
        static ResourceManager _ResourceManager;
        public static void AddReplace(string tag, string value)
        {
            lock (Obj)
            {
                // Dictionary.Add throws on a duplicate tag, so each tag can be overridden only
                // once.
                _Replaces.Add(tag, value);
            }
        }
        public static Image LoadImage(string filename)
        {
            // For example, "logo.png" is read from manifest resource "NetUIResources.logo.png".
            Image img = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("NetUIResources." + filename), true);
            return img;
        }
        public static string LoadString(string tag)
        {
            lock (Obj)
            {
                if (_ResourceManager == null)
                {
                    _ResourceManager = new ResourceManager("NetUIResources.main", System.Reflection.Assembly.GetExecutingAssembly());
                }
                // Overrides take precedence over the resource file.
                if (_Replaces.ContainsKey(tag))
                {
                    return _Replaces[tag];
                }
                try
                {
                    Object str = _ResourceManager.GetString(tag);
                    if (str == null)
                    {
                        // A missing entry yields the tag unchanged, e.g. unknown "Save" displays
                        // as "Save".
                        return tag;
                    }
                    return (string)str;
                }
                catch (Exception)
                {
                    return tag;
                }
            }
        }
    }
}
