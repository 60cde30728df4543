/*
 * Runs Render on a worker dispatcher with at most one render in flight, merging requests that
 * overlap. _free guards the running job, _pendingTask records requests made in the meantime, and
 * the base _dirty flag skips the work when nothing has changed.
 */
using System;
using System.ComponentModel;
using log4net;
using LogLib;
using ThreadingTools;

namespace OscillogramCtrlWPF.Render
{
	public abstract class AsyncRenderable<RenderedObjT, RenderResultT> : Renderable<RenderedObjT, RenderResultT> 
		where RenderedObjT : IRenderedData, INotifyPropertyChanged, new()
	{
		protected AsyncRenderable(IDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}

		public void BeginRender()
		{
			_pendingTask.Set();
			// Another render is running. The pending flag stays set for that render's loop or
			// finally block to pick up.
			if (!_free.Try()) return;
			_pendingTask.Clear();
			if (!_dirty.Try())
			{
				_free.Set();
				return;
			}
			_dispatcher.Dispatch(() =>
			{
				try
				{
					this.RenderResult = Render();
					RisePropertyChanged("RenderResult");
					// Repeats while new requests have arrived and the data has changed, and each
					// Try consumes its flag.
					while (_pendingTask.Try() && _dirty.Try())
					{
						this.RenderResult = Render();
						RisePropertyChanged("RenderResult");
					}
				}
				catch (Exception e)
				{
					_logger.DebugFormat("Error rendering: {0}\n{1}", e.Message, e.StackTrace);
				}
				finally
				{
					_free.Set();
					// A request that came in after the loop's last check is started here.
					if (_pendingTask.Try()) BeginRender();
				}
			});
		}

		private IDispatcher _dispatcher;
		private ILog _logger = Logger.GetLogger();
		private readonly AtomicStateFlag _free = new AtomicStateFlag(true);
		private readonly AtomicStateFlag _pendingTask = new AtomicStateFlag(false);
	}
}
