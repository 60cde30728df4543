using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;
using b;
using ModuleUnloadSupport;

internal partial class Module1
{
	[FixedAddressValueType]
	internal static Progress.State bd;

	[FixedAddressValueType]
	internal static bool bf;

	[FixedAddressValueType]
	internal static Progress.State bi;

	[FixedAddressValueType]
	internal static Progress.State bl;

	[FixedAddressValueType]
	internal static int bo;

	[FixedAddressValueType]
	internal static int bq;

	[FixedAddressValueType]
	internal static Progress.State bt;

	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal static int eb;

	[FixedAddressValueType]
	internal static unsafe void* ec;

	internal static unsafe tWAVEFORMATEX* ft(CWaveFile* t)
	{
		return *(tWAVEFORMATEX**)t;
	}

	/// <summary>
	/// Bit 0 of the flags decides whether the memory is freed as well; the returned pointer must
	/// not be used when it was set.
	/// </summary>
	internal static unsafe void* fu(CWaveFile* t, uint A_0)
	{
        fj(t);
		if ((A_0 & 1) != 0)
		{
            delete(t);
		}
		return t;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool fv()
	{
		int num;
		// uint.MaxValue marks that no native DLL entry reason was recorded, which means the module
		// was not loaded through DllMain.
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
	internal static bool fw()
	{
		return (byte)((__native_dllmain_reason == 1) ? 1 : 0) != 0;
	}

    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool fx()
	{
		return (byte)((__native_dllmain_reason == 0) ? 1 : 0) != 0;
	}

    /// <summary>
    /// True when there is no DllMain reason, or when the reason is neither attach (1) nor detach
    /// (0).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool fy()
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
		if ((byte)num == 0)
		{
			return true;
		}

        int num2;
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

	internal static void fz(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ga(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ga(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void gb(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal static unsafe int gf(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool gi()
	{
		int num;
		// Initialization runs when a domain's setup flag is not yet set, and the native part only
		// while the native startup state is still zero.
		if ((gg() && !bs) || (gh() && !bv && (int)__native_startup_state == 0))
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
	internal static bool gj()
	{
		return bu;
	}

	internal static void gl()
	{
		bq = 0;
	}

	internal static void gm()
	{
		bo = 0;
	}

	internal static void gn()
	{
		bf = false;
	}

	internal static void go()
	{
        bd = (Progress.State)0;
	}

	internal static void gp()
	{
        bl = (Progress.State)0;
	}

	internal static void gq()
	{
        bt = (Progress.State)0;
	}

	internal static void gr()
	{
        bi = (Progress.State)0;
	}

	[SecurityCritical]
	internal static unsafe void gt(LanguageSupport* t)
	{
		hj((aa*)t, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		gk();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void gx(LanguageSupport* t)
	{
		hj((aa*)t, "The C++ module failed to load during registration for the unload events.\n");
		gb(hc);
	}

	[SecurityCritical]
	internal static void gz()
	{
        _app_exit_callback();
	}

	[SecurityCritical]
	internal static unsafe int ha(void* cookie)
	{
        // Native runtime exit runs only if this domain did the native startup, and the startup
        // state is reset so it can be started again.
        _exit_callback();
		bs = false;
		if (cf)
		{
			_cexit();
			__native_startup_state = (__enative_startup_state)0;
			cf = false;
		}
		bv = false;
		return 0;
	}

	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void hc(object source, EventArgs arguments)
	{
		// The exchange makes the handler run its body at most once even if several unload events
		// arrive; bq must be set first.
		if (bq != 0 && Interlocked.Exchange(ref bo, 1) == 0)
		{
			// Only the last domain to leave, when the shared count falls to zero, runs the
			// process-wide cleanup in hb.
			bool num = Interlocked.Decrement(ref bw) == 0;
			gz();
			if (num)
			{
				hb();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void hd(LanguageSupport* t, Exception innerException)
	{
		try
		{
			bool num = Interlocked.Decrement(ref bw) == 0;
			gz();
			if (num)
			{
				hb();
			}
		}
		catch (Exception ex)
		{
			fz(innerException, ex);
		}
	}

	[SecurityCritical]
	internal static unsafe LanguageSupport* he(LanguageSupport* t)
	{
		hh((aa*)t);
		return t;
	}

	[SecurityCritical]
	internal static unsafe void hf(LanguageSupport* t)
	{
		hi((aa*)t);
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void hg(LanguageSupport* t)
	{
		// The counter is raised inside a finally of a constrained region so that an asynchronous
		// abort cannot leave it unraised; the flag records whether it must be undone.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			hj((aa*)t, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref bw);
				flag = true;
			}
			gy(t);
		}
		catch (Exception innerException)
		{
			// The count is rolled back only when it was raised, then a load exception carrying the
			// last stored message is thrown.
			if (flag)
			{
				hd(t, innerException);
			}
			ga(hk((aa*)t), innerException);
		}
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe aa* hh(aa* t)
	{
        // The slot holds a GCHandle with no target; hj later replaces the target with the message
        // describing the current load step.
        GCHandle gCHandle = GCHandle.Alloc(null);
		*(IntPtr*)t = GCHandle.ToIntPtr(gCHandle);
		return t;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void hi(aa* t)
	{
        // Frees the handle and zeroes the slot so a later read cannot reach a freed handle.
        GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)t));
		gCHandle.Free();
		*(long*)t = 0L;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe aa* hj(aa* t, string message)
	{
        GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)t));
		gCHandle.Target = message;
		return t;
	}

	[SecuritySafeCritical]
	internal static unsafe string hk(aa* t)
	{
        GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)t));
		return (string)gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ValueType hl()
	{
		if (ec != null)
		{
			return (ValueType)GCHandle.FromIntPtr(new IntPtr(ec));
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void hm(object value)
	{
		ec = null;
		hn(value);
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
    internal static bool hq()
	{
		int num;
		if (ho() == null)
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
	internal static void hr()
	{
		// The first entry creates the lock object and resets the depth; each later entry only
		// raises the depth that hs lowers.
		if (!hq())
		{
			hm(new object());
			eb = 0;
		}
		eb++;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void hs()
	{
		// When the depth returns to zero the lock object is released through hp.
		eb--;
		if (eb == 0)
		{
			hp();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ht()
	{
		Monitor.Enter(ho());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void hu()
	{
		Monitor.Exit(ho());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
    internal static bool hv()
	{
		bool result = false;
		if (hq())
		{
			ht();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
	internal static bool hw()
	{
		bool result = false;
		if (hq())
		{
			hu();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool hx()
	{
		hr();
		return hq();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void hy()
	{
		hs();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (hx() == flag)
		{
            // 256 bytes hold 32 eight-byte function pointers, which is why the list size is set to
            // 32.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
			// Begin and end start equal, meaning the exit list is empty.
			dz = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			ea = dz;
			dy = 32uL;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_app_domain()
	{
		bool flag = true;
		if (hx() == flag)
		{
            // 256 bytes give room for 32 eight-byte entries; begin equals end while nothing is
            // registered.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		// Success is reported even if the lock was not obtained and no list was allocated.
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle hz()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> ia(delegate*<void*> methodToken)
	{
        // The token is a metadata method token of this module, resolved to a native entry point
        // that can be called directly.
        IntPtr functionPointer = hz().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
