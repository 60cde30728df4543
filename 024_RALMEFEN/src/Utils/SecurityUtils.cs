using System;
using System.Security.Principal;

namespace RALMEFEN.Utils
{
	public static class SecurityUtils
	{
		/// <summary>
		/// True when the current Windows user is in the Administrators role.
		/// </summary>
		public static Boolean IsAdmin()
		{
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent()) {
				return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
			}
		}
	}
}
