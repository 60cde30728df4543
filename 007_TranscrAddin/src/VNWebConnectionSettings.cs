/*
 * Holds the recognition server URL and proxy URL; ReadOptions fills both from application
 * settings.
 */
using System.Runtime.InteropServices;

namespace TranscrAddin
{
    [ComVisible(false)]
    public class VNWebConnectionSettings
    {
        public string ServerUrl { get; set; }
        
        public string ProxyUrl { get; set; }
    }
}
