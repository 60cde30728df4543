/*
 * Holds the server address and a pending replacement address; assigning VNUrl always clears
 * VNNewUrl.
 */
using System;

namespace VNWAgent.Data
{
    public class UrlData : BaseNotifier
    {
        public string VNUrl
        {
            get { return _vnUrl; }
            set { _vnUrl = value; VNNewUrl = String.Empty; NotifyPropertyChanged("VNUrl"); }
        }

        public string VNNewUrl
        {
            get { return _vnNewUrl; }
            set { _vnNewUrl = value; NotifyPropertyChanged("VNNewUrl"); }
        }

        public UrlData(string wsUrl, string wsNewUrl = "")
        {
            // VNUrl is set first because its setter clears VNNewUrl; the reverse order would
            // discard wsNewUrl.
            VNUrl = wsUrl;
            VNNewUrl = wsNewUrl;
        }

        string _vnUrl;
        string _vnNewUrl;
    }
}
