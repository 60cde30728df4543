using System.Windows.Forms;
namespace OscillogramBuilder.OscilloBox
{
	/// <summary>
	/// Класс для представления сигнала.
	/// </summary>
	public class PhonogramContext
	{
		/// <summary>
		/// Описатель сигнала.
		/// </summary>
		public readonly PhonogramDescriptor PhonoDescriptor;
		private SignalManager m_signal = null;
		/// <summary>
		/// Сигнал для отображения. 
		/// Внимание! 
		/// Значения могут быть равны null.
		/// </summary>
		internal SignalManager Signal
		{
			get
			{
				return m_signal;
			}
		}

		/// <summary>
		/// Replaces the reference without disposing the previous manager; use SetSignalSafe when
		/// the old one is no longer needed elsewhere.
		/// </summary>
		internal void SetSignal(SignalManager _signal)
		{
			m_signal = _signal;
		}

		/// <summary>
		/// Disposes the current manager (if any) before storing the new one, so the old one must
		/// not be used afterwards; null clears the signal.
		/// </summary>
		internal void SetSignalSafe(SignalManager _signal)
		{
			if (m_signal != null)
			{
				m_signal.Dispose();
			}
			m_signal = _signal;
		}
		/// <summary>
		/// Заккрытый объект для синхронизации доступа к сигналу.
		/// </summary>
		internal readonly object SignalLocker = new object();

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="_phonoDesc"></param>
		public PhonogramContext(PhonogramDescriptor _phonoDesc)
		{
			PhonoDescriptor = _phonoDesc;
		}

	}
}
