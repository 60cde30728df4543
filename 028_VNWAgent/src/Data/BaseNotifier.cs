/*
 * Base for the bindable data classes: NotifyPropertyChanged raises PropertyChanged with the given
 * name, and does nothing when no one is subscribed.
 */
using System.ComponentModel;
namespace VNWAgent.Data
{
    public class BaseNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The default empty name tells listeners that all properties changed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
