/*
 * Reports whether a component runs inside a designer. A sited component answers from its site;
 * otherwise the call stack is scanned for any method declared by a type implementing
 * IDesignerHost.
 */
using System;

namespace RALMEFEN.Utils
{
	public sealed class DesignerDetector
	{
		private const int START_FRAME = 4;

		private DesignerDetector() {}

		#region Private static data members
    
		private static readonly Type sm_Interface_Match = typeof(System.ComponentModel.Design.IDesignerHost);
		#endregion

		public static bool IsComponentInDesignMode(System.ComponentModel.IComponent component) 
		{
			if (null != component.Site) 
			{
				return component.Site.DesignMode;
			}

			// Otherwise, traverse the callstack and evaluate all of the declaring types of all of the method definitions. 
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
			// The scan skips the first START_FRAME frames and stops before the last frame.
			for (int i = stackTrace.FrameCount-1, j=START_FRAME; j < i; j++) 
			{
				System.Reflection.MethodBase method = stackTrace.GetFrame(j).GetMethod();
				Type type = method.DeclaringType;
				if (sm_Interface_Match.IsAssignableFrom(type)) 
				{
					return true;
				}
			}

			return false;
		}
	}
}
