/*
 * A minimal INotifyPropertyChanged base. OnPropertyChanged reads the event into a local once, so
 * the null check and the call see the same handlers.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OscillogramCtrlWPF
{
	public class BasePropertyChangeNotifier : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
