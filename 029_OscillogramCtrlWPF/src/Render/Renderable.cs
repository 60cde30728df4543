/*
 * Base for objects that render a RenderedObjT into a result. Any PropertyChanged from the data
 * marks the object dirty, and the render methods consume that flag. RisePropertyChanged is
 * virtual, so a subclass can raise notifications on another thread.
 */
using System;
using System.ComponentModel;

namespace OscillogramCtrlWPF.Render
{
	public abstract class Renderable<RenderedObjT, RenderResultT> : IDisposable, INotifyPropertyChanged where RenderedObjT : IRenderedData, new()
	{
		private RenderResultT _r;

		public RenderResultT RenderResult
		{
			get { return _r; }
			protected set { _r = value; }
		}

		protected abstract RenderResultT Render();

		public RenderedObjT RenderedData { get; private set; }

		protected readonly AtomicStateFlag _dirty = new AtomicStateFlag(true);

		protected Renderable()
		{
			this.RenderedData = new RenderedObjT();
			((INotifyPropertyChanged)this.RenderedData).PropertyChanged += RenderedData_PropertyChanged;
			// _dirty already starts set, so this raises no "Dirty" notification. One is raised
			// only when a change follows a render.
			SetDirty();
		}

		private void SetDirty()
		{
			if (_dirty.Set()) RisePropertyChanged("Dirty");
		}

		private void RenderedData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SetDirty();
		}

		protected bool RenderIfNeeded()
		{
			// The flag is cleared before rendering, so a change that arrives during Render marks
			// the object dirty again for the next call.
			if (!_dirty.Try()) return false;
			RenderResult = Render();
			return true;
		}

		public RenderResultT RenderIfDirty()
		{
			if (this.RenderIfNeeded()) this.RisePropertyChanged("RenderResult");
			return RenderResult;
		}

		public RenderResultT ForceRender()
		{
			RenderResult = Render();
			_dirty.Clear();
			RisePropertyChanged("RenderResult");
			return RenderResult;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void RisePropertyChanged(string info)
		{
			var handler = PropertyChanged;
			if (handler == null) return;
			handler(this, new PropertyChangedEventArgs(info));
		}

		public virtual void Dispose()
		{
			((INotifyPropertyChanged)RenderedData).PropertyChanged -= RenderedData_PropertyChanged;
		}
	}
}
