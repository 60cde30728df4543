/*
 * Makes an asynchronous renderer raise PropertyChanged on the WPF UI thread. Calls from other
 * threads are queued there with BeginInvoke and return at once, while calls on the UI thread raise
 * the event directly.
 */
using System;
using System.ComponentModel;
using ThreadingTools;
using OscillogramCtrlWPF.Render;
using System.Windows.Threading;

namespace OscillogramCtrlWPF
{
	public abstract class AsyncRenderableWPF<RenderedObjT, RenderResultT> : AsyncRenderable<RenderedObjT, RenderResultT>
		where RenderedObjT : IRenderedData, INotifyPropertyChanged, new()
	{
		protected AsyncRenderableWPF(IDispatcher dispatcher, Dispatcher ui_dispatcher)
			: base(dispatcher)
		{
			_ui_dispatcher = ui_dispatcher;
		}

		protected override void RisePropertyChanged(string info)
		{
			if (!_ui_dispatcher.CheckAccess())
			{
				_ui_dispatcher.BeginInvoke(new Action(() => base.RisePropertyChanged(info)));
				return;
			}
			base.RisePropertyChanged(info);
		}
		private Dispatcher _ui_dispatcher;
	}
}
