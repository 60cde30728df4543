using System;
using System.ComponentModel;

namespace OscillogramCtrlWPF.Render
{
	/// <summary>
	/// Data a Renderable draws: it reports its changes and is released with the renderer.
	/// </summary>
	public interface IRenderedData : INotifyPropertyChanged, IDisposable
	{
	}
}
