/*
 * Manages the native side of the C++ module while it runs inside the managed runtime. It tracks
 * the recorded DllMain reason, runs startup steps under a load-failure message, counts initialized
 * domains, and runs exit callbacks and process cleanup on unload. InitializeNativeModule stores a
 * step message in a GC handle slot, raises InitializedDomainCount and runs RunStartupSteps; on
 * failure it lowers the count again and throws a ModuleLoadException carrying the latest message.
 * Unload goes through UnloadEventHandler or ExitAppDomainSafely, which decrement the same count so
 * that only the last domain calls CleanUpProcess. A lock object with a depth count backs the exit
 * lists that _initatexit_m and _initatexit_app_domain allocate, and two helpers reach into native
 * wave file objects.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;
using CrtImplementationDetails;
using ModuleUnloadSupport;

internal partial class Module1
{
	/// <summary>
	/// Every static here carries FixedAddressValueType, so the runtime keeps it at one address that
	/// native code can hold a pointer to; the Progress.State fields are set back to state 0 by the
	/// Reset methods below.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State LoadProgress;

	[FixedAddressValueType]
	internal static bool ExitPending;

	[FixedAddressValueType]
	internal static Progress.State StartupProgress;

	[FixedAddressValueType]
	internal static Progress.State ShutdownProgress;

	[FixedAddressValueType]
	internal static int ExitHandled;

	[FixedAddressValueType]
	internal static int ExitEventsEnabled;

	[FixedAddressValueType]
	internal static Progress.State UnloadProgress;

	/// <summary>
	/// Capacity of the per-domain exit list in entries; _initatexit_app_domain sets it to 32 for a
	/// 256-byte block, so each entry takes 8 bytes.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start and end of that list as stored by _initatexit_app_domain: the start is passed through
	/// EncodePointer, and an end equal to the start means no entries yet.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Nesting count for the lock object; EnterLockDepth raises it, and ExitLockDepth lowers it and
	/// frees the object when it reaches zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int LockDepth;

	[FixedAddressValueType]
	internal static unsafe void* ValueHandle;

	/// <summary>
	/// Reads the first pointer-sized field of the native wave file object and returns it as the
	/// pointer to its format block.
	/// </summary>
	internal static unsafe tWAVEFORMATEX* WaveFileGetFormat(CWaveFile* t)
	{
		return *(tWAVEFORMATEX**)t;
	}

	/// <summary>
	/// The destructor always runs, but the memory is freed only when bit 0 of A_0 is set, e.g. 1
	/// destroys and frees while 0 only destroys; the same pointer is returned either way.
	/// </summary>
	internal static unsafe void* WaveFileDestroyAndFree(CWaveFile* t, uint A_0)
	{
        WaveFileDestruct(t);
		if ((A_0 & 1) != 0)
		{
            delete(t);
		}
		return t;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NativeDllMainIsAttached()
	{
		int num;
		// uint.MaxValue marks that no DllMain reason has been recorded; any other value, including
		// 0, counts as attached.
		if (__native_dllmain_reason == uint.MaxValue)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool NativeDllMainIsProcessAttach()
	{
		return (byte)((__native_dllmain_reason == 1) ? 1 : 0) != 0;
	}

    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool NativeDllMainIsProcessDetach()
	{
		return (byte)((__native_dllmain_reason == 0) ? 1 : 0) != 0;
	}

    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool NativeRuntimeIsShuttingDown()
	{
		int num;
		if (__native_dllmain_reason == uint.MaxValue)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		// No recorded reason counts as shutting down.
		if ((byte)num == 0)
		{
			return true;
		}

        int num2;
        // With a reason recorded, the result is true only for values other than 1 and 0; for
        // example 3 gives true, while 1 or 0 gives false.
        if ((byte)((__native_dllmain_reason == 1) ? 1 : 0) == 0 && (byte)((__native_dllmain_reason == 0) ? 1 : 0) == 0)
        {
            num2 = 1;
        }
        else
        {
            num2 = 0;
        }
        return (byte)num2 != 0;
	}

	internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadFailure(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadFailure(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal static unsafe int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunExitCallback()
	{
		int num;
		// True when per-domain initializers exist but have not run, or when per-process
		// initializers exist, have not run and the native startup state is still 0.
		if ((HasPerDomainInitializers() && !PerDomainInitialized) || (HasPerProcessInitializers() && !PerProcessInitialized && (int)__native_startup_state == 0))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		return (byte)num != 0;
	}

    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsExitCallbackRegistered()
	{
		return ExitCallbackRegistered;
	}

	internal static void ResetExitEventsEnabled()
	{
		ExitEventsEnabled = 0;
	}

	internal static void ResetExitHandled()
	{
		ExitHandled = 0;
	}

	internal static void ResetExitPending()
	{
		ExitPending = false;
	}

	internal static void ResetLoadProgress()
	{
        LoadProgress = (Progress.State)0;
	}

	internal static void ResetShutdownProgress()
	{
        ShutdownProgress = (Progress.State)0;
	}

	internal static void ResetUnloadProgress()
	{
        UnloadProgress = (Progress.State)0;
	}

	internal static void ResetStartupProgress()
	{
        StartupProgress = (Progress.State)0;
	}

	[SecurityCritical]
	internal static unsafe void ThrowDefaultAppDomainLoadFailure(LanguageSupport* t)
	{
		// The message is stored before the call, so a failure inside InitializeDefaultAppDomain is
		// reported with it by the catch in InitializeNativeModule.
		GcHandleSetString((GcHandleSlot*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultAppDomain();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void RegisterUnloadEventsOrThrow(LanguageSupport* t)
	{
		GcHandleSetString((GcHandleSlot*)t, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUninitializer(UnloadEventHandler);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
        _app_exit_callback();
	}

	[SecurityCritical]
	internal static unsafe int ExitCallbackHandler(void* cookie)
	{
        // The domain exit callback runs before the per-domain flag is cleared; _cexit runs and the
        // startup state goes back to 0 only when this domain started the native runtime.
        _exit_callback();
		PerDomainInitialized = false;
		if (NativeStartedByDomain)
		{
			_cexit();
			__native_startup_state = (__enative_startup_state)0;
			NativeStartedByDomain = false;
		}
		PerProcessInitialized = false;
		return 0;
	}

	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void UnloadEventHandler(object source, EventArgs arguments)
	{
		// The exchange makes the handler run its body at most once even if several unload events
		// arrive; ExitEventsEnabled must be set first.
		if (ExitEventsEnabled != 0 && Interlocked.Exchange(ref ExitHandled, 1) == 0)
		{
			// Only the last domain to leave, when the shared count falls to zero, runs the
			// process-wide cleanup in CleanUpProcess.
			bool num = Interlocked.Decrement(ref InitializedDomainCount) == 0;
			RunAppExitCallback();
			if (num)
			{
				CleanUpProcess();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void ExitAppDomainSafely(LanguageSupport* t, Exception innerException)
	{
		try
		{
			// Same decrement-and-cleanup path as UnloadEventHandler but without the ExitHandled
			// guard; any exception from it is thrown together with the original load failure as a
			// nested failure.
			bool num = Interlocked.Decrement(ref InitializedDomainCount) == 0;
			RunAppExitCallback();
			if (num)
			{
				CleanUpProcess();
			}
		}
		catch (Exception ex)
		{
			ThrowNestedLoadFailure(innerException, ex);
		}
	}

	[SecurityCritical]
	internal static unsafe LanguageSupport* ImHandleInit(LanguageSupport* t)
	{
		GcHandleAllocate((GcHandleSlot*)t);
		return t;
	}

	[SecurityCritical]
	internal static unsafe void ImHandleRelease(LanguageSupport* t)
	{
		GcHandleFree((GcHandleSlot*)t);
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void InitializeNativeModule(LanguageSupport* t)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			GcHandleSetString((GcHandleSlot*)t, "The C++ module failed to load.\n");
			// The increment and the flag sit in the finally of an empty try inside a constrained
			// region, so they happen together; the flag then tells the catch whether the count
			// must be undone.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref InitializedDomainCount);
				flag = true;
			}
			// Startup steps can replace the message in the slot, so the error thrown below names
			// the step that failed.
			RunStartupSteps(t);
		}
		catch (Exception innerException)
		{
			// The domain count is rolled back only when it was raised, so a failure before the
			// increment leaves it untouched.
			if (flag)
			{
				ExitAppDomainSafely(t, innerException);
			}
			ThrowModuleLoadFailure(GcHandleGetString((GcHandleSlot*)t), innerException);
		}
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe GcHandleSlot* GcHandleAllocate(GcHandleSlot* t)
	{
        // The slot holds a GCHandle with no target; GcHandleSetString later replaces the target with
        // the message describing the current load step.
        GCHandle gCHandle = GCHandle.Alloc(null);
		*(IntPtr*)t = GCHandle.ToIntPtr(gCHandle);
		return t;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcHandleFree(GcHandleSlot* t)
	{
        // The slot is read as 64 bits and zeroed after the free, so a later read finds no handle.
        GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)t));
		gCHandle.Free();
		*(long*)t = 0L;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe GcHandleSlot* GcHandleSetString(GcHandleSlot* t, string message)
	{
        GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)t));
		gCHandle.Target = message;
		return t;
	}

	[SecuritySafeCritical]
	internal static unsafe string GcHandleGetString(GcHandleSlot* t)
	{
        GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)t));
		return (string)gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ValueType GetValueHandleTarget()
	{
		// A null ValueHandle means nothing is stored, and null is returned.
		if (ValueHandle != null)
		{
			return (ValueType)GCHandle.FromIntPtr(new IntPtr(ValueHandle));
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SetValueHandleTarget(object value)
	{
		ValueHandle = null;
		SetLockObject(value);
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasLockObject()
	{
		int num;
		if (GetLockObject() == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterLockDepth()
	{
		// The first entry creates the lock object and resets the depth; each later entry only
		// raises the depth that ExitLockDepth lowers.
		if (!HasLockObject())
		{
			SetValueHandleTarget(new object());
			LockDepth = 0;
		}
		LockDepth++;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLockDepth()
	{
		// When the depth returns to zero the lock object is released through FreeLockObject.
		LockDepth--;
		if (LockDepth == 0)
		{
			FreeLockObject();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void MonitorEnterLock()
	{
		Monitor.Enter(GetLockObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void MonitorExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryMonitorEnter()
	{
		bool result = false;
		// Without a lock object both Try methods do nothing and return false, telling the caller
		// that no monitor is held.
		if (HasLockObject())
		{
			MonitorEnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryMonitorExit()
	{
		bool result = false;
		if (HasLockObject())
		{
			MonitorExitLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureLockObject()
	{
		EnterLockDepth();
		return HasLockObject();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLockDepth()
	{
		ExitLockDepth();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		// EnsureLockObject raises the lock depth and reports whether a lock object exists; the
		// list is set up and 1 returned only in that case, otherwise 0.
		if (EnsureLockObject() == flag)
		{
            // 256 bytes hold 32 entries of 8 bytes; the start is stored encoded by EncodePointer,
            // and an end equal to it means the list is empty.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_m = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32uL;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_app_domain()
	{
		bool flag = true;
		if (EnsureLockObject() == flag)
		{
            IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		// Unlike _initatexit_m, this returns 1 even when no lock object exists and the list is
		// left unset.
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
        // The value passed in is used as the metadata token of a method in this module, resolved
        // to a method handle and then to its native entry address.
        IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
