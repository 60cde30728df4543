using System;
using System.Runtime.InteropServices;
using CrtImplementationDetails;

/// <summary>
/// The start-up state of this module that Module1.CrtStartup.cs reads and writes. No initializers
/// are compiled into the module, and nothing adds to its exit lists.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// uint.MaxValue: the module was not loaded through DllMain.
	/// </summary>
	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static __enative_startup_state __native_startup_state;

	/// <summary>
	/// Per-domain start-up done, exit callback registered, per-process start-up done, and the
	/// native runtime started by this domain.
	/// </summary>
	internal static bool PerDomainInitialized, ExitCallbackRegistered, PerProcessInitialized, NativeStartedByDomain;

	/// <summary>
	/// Domains whose start-up has run.
	/// </summary>
	internal static int InitializedDomainCount;

	/// <summary>
	/// The module's exit list: begin and end, encoded, and its capacity.
	/// </summary>
	internal static unsafe delegate*<void>* __onexitbegin_m, __onexitend_m;

	internal static ulong __exit_list_size;

	/// <summary>
	/// Whether per-domain initializers are present.
	/// </summary>
	internal static bool HasPerDomainInitializers()
	{
		return false;
	}

	/// <summary>
	/// Whether per-process initializers are present.
	/// </summary>
	internal static bool HasPerProcessInitializers()
	{
		return false;
	}

	/// <summary>
	/// Initializes the default domain: there are no initializers to run.
	/// </summary>
	internal static void InitializeDefaultAppDomain()
	{
	}

	/// <summary>
	/// The start-up steps: the default domain, then the unload handler.
	/// </summary>
	internal static unsafe void RunStartupSteps(LanguageSupport* t)
	{
		ThrowDefaultAppDomainLoadFailure(t);
		RegisterUnloadEventsOrThrow(t);
	}

	/// <summary>
	/// Process-wide clean-up when the last domain leaves: there is no native state to release.
	/// </summary>
	internal static void CleanUpProcess()
	{
	}

	internal static unsafe void SetLockObject(object value)
	{
		ValueHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe object GetLockObject()
	{
		return ValueHandle == null ? null : GCHandle.FromIntPtr(new IntPtr(ValueHandle)).Target;
	}

	internal static unsafe void FreeLockObject()
	{
		GCHandle.FromIntPtr(new IntPtr(ValueHandle)).Free();
		ValueHandle = null;
	}

	internal static unsafe void _app_exit_callback()
	{
		RunExitList(__onexitbegin_app_domain, __onexitend_app_domain);
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList(__onexitbegin_m, __onexitend_m);
	}

	/// <summary>
	/// Calls the functions of an encoded exit list, the last added first.
	/// </summary>
	private static unsafe void RunExitList(delegate*<void>* begin, delegate*<void>* end)
	{
		if (begin == null)
		{
			return;
		}
		delegate*<void>* first = (delegate*<void>*)DecodePointer(begin);
		for (delegate*<void>* entry = (delegate*<void>*)DecodePointer(end) - 1; entry >= first; entry--)
		{
			if (*entry != null)
			{
				((delegate*<void>)DecodePointer(*entry))();
			}
		}
	}
}
