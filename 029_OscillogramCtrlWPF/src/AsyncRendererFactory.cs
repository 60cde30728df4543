/*
 * Builds a renderer through reflection. RendererT must declare a public constructor that takes the
 * two dispatchers.
 */
using System.Windows.Threading;
using ThreadingTools;

namespace OscillogramCtrlWPF
{
	public class AsyncRendererFactory<RendererT>
	{
		public static RendererT Make(IDispatcher disp, Dispatcher ui_disp)
		{
			var res = (RendererT) System.Activator.CreateInstance(typeof(RendererT), disp, ui_disp);
			return res;
		}
	}
}
